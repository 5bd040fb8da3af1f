using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Represents a collection of user dashboard items.
/// </summary>
public class UserDashboardItems : BaseDashboardItems
{
    /// <summary>
    /// Gets or sets the list of user dashboard items.
    /// </summary>
    public DisposableList<UserDashboardItem> Items = new DisposableList<UserDashboardItem>();

    /// <summary>
    /// Gets the count of user dashboard items.
    /// </summary>
    public override Int32 Count
    {
        get
        {
            return Items.Count;
        }
    }

    /// <summary>
    /// Gets the user dashboard item at the specified index.
    /// </summary>
    /// <param name="Index">The index of the user dashboard item to retrieve.</param>
    /// <returns>The user dashboard item at the specified index.</returns>
    public UserDashboardItem this[Int32 Index]
    {
        // No range check; an invalid index throws, unlike UserDashboard's indexer.
        get { return Items[Index]; }
    }

    /// <summary>
    /// Converts the collection of user dashboard items to an AdvData object.
    /// </summary>
    /// <param name="User">The user associated with the user dashboard items.</param>
    /// <param name="RunOption">The run option for the conversion.</param>
    /// <returns>The converted AdvData object.</returns>
    public override AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                // iIndex is never incremented, so every row is given index 0.
                Int32 iIndex = 0;
                foreach (UserDashboardItem item in this.Items)
                {
                    AdvDataRow Row = item.ToData(iIndex);
                    Data.Table.Add(Row);
                }
            }
            // Success is set only when every item converts; any exception becomes a Parser result
            // with -1 and is logged.
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception exception)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Parser, Titles.Dashboard, Messages.ErrorConvertData, exception.Message);
            Data.SqlResult = new SqlResult(ResultType.Parser, -1, exception.Message);
        }
        return Data;
    }
    /// <summary>
    /// Converts the user dashboard items to a JSON object.
    /// </summary>
    /// <returns>A JSON object representing the user dashboard items.</returns>
    public override Json ToJson()
    {
        Json Json = new Json();
        if (Items != null && Items.Count>0)
        {
            foreach (UserDashboardItem item in Items)
            {
                // Each item is keyed by an empty name and carries its ItemCode as value, so the
                // result is a list in the order of the items.
                JsonItem jsonItem=Json.Add("", item.ItemCode);
                jsonItem.Type = DataType.Item;
                jsonItem.Items = item.ToJson().ToArray();
            }
        }
        return Json;
    }
    /// <summary>
    /// Clears the user dashboard items.
    /// </summary>
    public void Clear()
    {
        if (Items!=null && Items.Count>0)
        {
            Items.Clear();
        }
    }
    /// <summary>
    /// Releases the unmanaged resources used by the UserDashboardItems object.
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    // Disposes the list and with it every contained item.
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    /// <summary>
    /// Returns an enumerator that iterates through the user dashboard items.
    /// </summary>
    /// <returns>An enumerator for the user dashboard items.</returns>
    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseDashboardItem>().GetEnumerator();
    }

    internal void Add(UserDashboardItem item)
    {
        Items.Add(item);
    }

    internal void Remove(UserDashboardItem userDashboardItem)
    {
        Items.Remove(userDashboardItem);
    }
}
