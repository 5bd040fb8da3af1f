using Microsoft.Data.SqlClient;
using System;
using System.Linq;
/// <summary>
/// Represents a collection of user dashboards.
/// </summary>
internal class UserDashboards : BaseDashboards
{

    /// <summary>
    /// Dashboards are cached per board id for the life of this collection.
    /// </summary>
    protected DisposableList<UserDashboard> Items = new DisposableList<UserDashboard>();

    /// <summary>
    /// Retrieves a user dashboard by its board ID.
    /// </summary>
    /// <param name="BoardId">The board ID of the user dashboard.</param>
    /// <returns>The user dashboard with the specified board ID, or null if not found.</returns>
    public UserDashboard GetById(Int32 BoardId)
    {
        return Items.Find(x => x != null && x.UserBoardId == BoardId);
    }
    /// <summary>
    /// Retrieves the user dashboard for the specified user.
    /// </summary>
    /// <param name="User">The user for whom to retrieve the dashboard.</param>
    /// <returns>The user dashboard for the specified user.</returns>
    public UserDashboard GetByUser(AdvUser User)
    {
        // Looks for the user's own dashboard first, then falls back to the one stored under the
        // user's ParentId.
        UserDashboard Dashboard = Items.Find(x => x != null && x.UserId == User.UserId);
        if (Dashboard == null)
        {
            Dashboard = Items.Find(x => x != null && x.UserId == User.ParentId);
        }
        return Dashboard;
    }
    /// <summary>
    /// Adds a user dashboard to the collection.
    /// </summary>
    /// <param name="UserDashboard">The user dashboard to add.</param>
    public void Add(UserDashboard UserDashboard)
    {
        // Add recreates the list if it was cleared to null.
        if (Items == null)
        {
            Items = new DisposableList<UserDashboard>();
        }
        Items.Add(UserDashboard);
    }
    /// <summary>
    /// Loads the user dashboard with the specified board ID, reading it from the database if it is not yet in the collection.
    /// </summary>
    /// <param name="User">The user for whom to load the dashboards.</param>
    /// <param name="RunOption">The option to run.</param>
    /// <param name="BoardId">The board ID of the dashboard to load.</param>
    public UserDashboard Load(AdvUser User, RunOption RunOption,Int32 BoardId)
    {
        // Cache hit returns the stored dashboard without touching the database.
        UserDashboard dash = GetById(BoardId);
        if (dash == null)
        {
            using (new SqlOption(SqlSource.Platform))
            using (AdvData dashboards = UserDashboardHandler.Loads(User, RunOption, BoardId))
            {
                // Only the first returned row is used; nothing is cached when no row comes back,
                // so the next call queries again.
                if (dashboards.Read())
                {
                    dash = new UserDashboard(dashboards.RowToDetail());
                    // Items are loaded before caching so a cached dashboard is always complete.
                    dash.LoadDashboard(User, RunOption);
                    Add(dash);
                }
            }
        }
        return dash;
    }
}
