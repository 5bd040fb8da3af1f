using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents a user's dashboard, containing items and layout information.
/// </summary>
public class UserDashboard : BaseDashboard
{
    /// <summary>
    /// Gets or sets the unique identifier for the user's dashboard board.
    /// </summary>
    [JsonIgnore]
    public int UserBoardId { get => BoardId; set => BoardId = value; }

    /// <summary>
    /// Gets or sets the unique identifier for the user associated with this dashboard.
    /// </summary>
    [JsonIgnore]
    public int UserId { get; set; }

    /// <summary>
    /// Gets or sets the collection of dashboard items for the user's dashboard.
    /// </summary>
    [JsonIgnore]
    public UserDashboardItems Items = new UserDashboardItems();


    /// <summary>
    /// Initializes a new instance of the <see cref="UserDashboard"/> class.
    /// </summary>
    public UserDashboard() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserDashboard"/> class from the specified JSON data.
    /// </summary>
    /// <param name="Base">The JSON data to load; its "GroupId" value sets the user ID.</param>
    public UserDashboard(JsonList Base)
    {
        if (Base != null)
        {
            // Load runs first, so the GroupId parse below overwrites whatever UserId it set.
            Load(Base);
            Int32 iResult;
            // UserId is taken from "GroupId"; a missing or non-numeric value leaves it unchanged.
            if (Base["GroupId"] != null && Int32.TryParse(Base["GroupId"].ToString(), out iResult))
            {
                UserId = iResult;
            }
        }
    }

    /// <summary>
    /// Gets the dashboard item at the specified index.
    /// </summary>
    /// <param name="Index">The zero-based index of the dashboard item to retrieve.</param>
    /// <returns>The dashboard item at the specified index, or null if the index is out of range.</returns>
    public BaseDashboardItem this[Int32 Index]
    {
        get
        {
            // Out-of-range indexes return null rather than throwing.
            if (Index >= 0 && Index < Items.Count)
            {
                return Items[Index];
            }
            return null;
        }
    }
    /// <summary>
    /// Gets the dashboard item with the specified ID.
    /// </summary>
    /// <param name="Id">The ID of the dashboard item.</param>
    /// <returns>The dashboard item with the specified ID, or null if not found.</returns>
    public UserDashboardItem GetById(Int32 Id)
    {
        // Depth-first search: children are searched before their own parent is compared, so a
        // nested item wins over a top-level item with the same id.
        if (Items != null && Items.Count > 0)
        {
            foreach (UserDashboardItem item in Items)
            {
                if (item.Items != null && item.Items.Count > 0)
                {
                    UserDashboardItem sub = item.GetById(Id);
                    if (sub != null)
                    {
                        return sub;
                    }
                }
                if (item.BoardItemId == Id)
                {
                    return item;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Adds a new dashboard item to the dashboard.
    /// </summary>
    /// <param name="Base">The base dashboard item to add.</param>
    /// <returns>The added dashboard item.</returns>
    public UserDashboardItem Add(UserDashboardItem Base)
    {
        // The argument is copied, including its child tree, so the dashboard never holds the
        // caller's instance.
        var item = new UserDashboardItem(Base);
        Items.Add(item);
        return item;
    }
    /// <summary>
    /// Adds a new dashboard item with the specified ID and title to the dashboard.
    /// </summary>
    /// <param name="Id">The ID of the dashboard item.</param>
    /// <param name="Title">The title of the dashboard item.</param>
    /// <returns>The added dashboard item.</returns>
    public UserDashboardItem Add(Int32 Id, String Title)
    {
        // New items take this dashboard's BoardId and the Action event.
        var item = new UserDashboardItem(Id, BoardId, DashboardEvent.Action, Title);
        Items.Add(item);
        return item;
    }
    /// <summary>
    /// Removes the specified dashboard item from the dashboard.
    /// </summary>
    /// <param name="Base">The dashboard item to remove.</param>
    public void Remove(UserDashboardItem Base)
    {
        if (Base != null)
        {
            Items.Remove(Base);
        }
    }
    /// <summary>
    /// Loads dashboard items for the specified user and run option.
    /// </summary>
    /// <param name="User">The user for whom to load the dashboard items.</param>
    /// <param name="RunOption">The run option to use.</param>
    public void LoadDashboard(AdvUser User, RunOption RunOption)
    {
        // Reloading always starts from an empty top level, so calling this twice does not
        // duplicate items.
        if (Items != null && Items.Count > 0)
        {
            Items.Clear();
        }
        using (new SqlOption(SqlSource.Platform))
        using (AdvData data = UserDashboardItemHandler.Loads(User, RunOption, UserBoardId.ToString()))
        {
            while (data.Read())
            {
                // A row with ParentId 0 is top level; otherwise it is attached under an already
                // loaded parent when one is found.
                var item = new UserDashboardItem(data.RowToDetail());
                if (item.ParentId != 0)
                {
                    UserDashboardItem parent = GetById(item.ParentId);
                    if (parent != null)
                    {
                        if (parent.Items == null)
                        {
                            parent.Items = new UserDashboardItems();
                        }
                        parent.Items.Add(item);
                        continue;
                    }
                }
                // Rows whose parent is not loaded yet are kept at the top level until the pass
                // below.
                Add(item);
            }
            // Fallback pass: move any still-unparented children into their parent.
            // This covers row-ordering cases where the child row arrived before its
            // parent in the data reader. We iterate with an index and remove in place.
            int i = 0;
            // This pass moves each item only once, so a parent that appears later in the list
            // still leaves earlier children attached under it.
            while (i < Items.Count)
            {
                if (Items[i].ParentId != 0)
                {
                    UserDashboardItem parent = GetById(Items[i].ParentId);
                    if (parent != null)
                    {
                        if (parent.Items == null)
                        {
                            parent.Items = new UserDashboardItems();
                        }
                        // A copy is attached and the original removed; any reference taken to the
                        // original during the first loop no longer points into the tree.
                        parent.Items.Add(new UserDashboardItem(Items[i]));
                        Items.Remove(Items[i]);
                        // i now points to the next element; don't increment
                        continue;
                    }
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Converts the current <see cref="UserDashboard"/> object into a JSON representation.
    /// </summary>
    /// <returns>A <see cref="Json"/> object representing the current <see cref="UserDashboard"/> instance.</returns>
    public override Json ToJson()
    {
        Json json = new Json(this);
        // Only top-level items are written here; each item writes its own children.
        if (Items != null)
        {
            JsonItem jsonItem = json.Add("Items", null);
            jsonItem.Type = DataType.List;
            jsonItem.Items = Items.ToJson().ToArray();
        }
        return json;
    }
    /// <summary>
    /// Converts the dashboard items to data for the specified user and run option.
    /// </summary>
    /// <param name="User">The user for whom to convert the data.</param>
    /// <param name="RunOption">The run option to use.</param>
    /// <returns>An <see cref="AdvData"/> object containing the converted data, or null if there are no items.</returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        if (Items != null)
        {
            return Items.ToData(User, RunOption);
        }
        return null;
    }
    /// <summary>
    /// Returns an enumerator that iterates through the collection of BaseDashboardItem objects.
    /// </summary>
    /// <returns>An enumerator for the collection of BaseDashboardItem objects.</returns>
    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseDashboardItem>().GetEnumerator();
    }
    /// <summary>
    /// Returns a string that represents the current dashboard entity.
    /// </summary>
    /// <returns>The title of the board.</returns>
    public override String ToString()
    {
        return BoardTitle;
    }
    /// <summary>
    /// Releases the unmanaged resources.
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                // Each item is disposed before the collection reference is dropped, so nested
                // items are released through their own Dispose.
                if (Items != null && Items.Count > 0)
                {
                    foreach (UserDashboardItem item in Items)
                    {
                        item.Dispose();
                    }
                }
                Items = null;
            }
            disposed = true;
        }
        // The base is always called with true, whatever the disposing argument.
        base.Dispose(true);
    }


}
