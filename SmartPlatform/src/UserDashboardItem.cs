using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Represents an item in a user dashboard.
/// </summary>
public class UserDashboardItem : BaseDashboardItem
{
    /// <summary>
    /// Gets or sets the child items of this dashboard item.
    /// </summary>
    [LoadIgnore]
    public UserDashboardItems Items;

    /// <summary>
    /// Gets or sets the unique identifier for the user dashboard item.
    /// </summary>
    public Int32 UserBoardItemId { get => BoardItemId; set => BoardItemId = value; }
    /// <summary>
    /// Gets or sets the unique identifier for the user dashboard.
    /// </summary>
    public Int32 UserBoardId { get => BoardId; set => BoardId = value; }
    /// <summary>
    /// Gets the number of items in the dashboard.
    /// </summary>
    public override Int32 Count
    {
        // Zero when no child collection exists.
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserDashboardItem"/> class.
    /// </summary>
    public UserDashboardItem(UserDashboardItem Base)
    {
        // A null source leaves every field at its default.
        if (Base != null)
        {
            Copy(Base);
            // Children are copied deeply, so changing the copy's tree leaves the source tree
            // untouched.
            if (Base.Items != null && Base.Items.Count > 0)
            {
                Items = new UserDashboardItems();
                foreach (UserDashboardItem item in Base.Items)
                {
                    Items.Add(new UserDashboardItem(item));
                }
            }
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserDashboardItem"/> class.
    /// </summary>
    /// <param name="Id">The unique identifier for the user dashboard item.</param>
    /// <param name="BoardId">The unique identifier for the user dashboard.</param>
    /// <param name="ItemEvent">The event associated with the dashboard item.</param>
    /// <param name="ItemTitle">The title of the dashboard item.</param>
    public UserDashboardItem(Int32 Id, Int32 BoardId, DashboardEvent ItemEvent, String ItemTitle)
    {
        BoardItemId = Id;
        UserBoardId = BoardId;
        this.ItemTitle = ItemTitle;
        this.ItemEvent = ItemEvent;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserDashboardItem"/> class based on the provided <see cref="JsonList"/>.
    /// </summary>
    /// <param name="Base">The <see cref="JsonList"/> containing the data for the dashboard item.</param>
    public UserDashboardItem(JsonList Base)
    {
        if (Base != null)
        {
            // ItemValue and ItemClass are read separately after Load, each from its raw string.
            Load(Base);
            if (Base["ItemValue"] != null)
            {
                ItemValue = new ActionResult(Base["ItemValue"].ToString());
            }
            if (Base["ItemClass"] != null)
            {
                // Appends to the existing ItemClass value instead of replacing it.
                ItemClass.Append(Base["ItemClass"].ToString());
            }
        }
    }
    /// <summary>
    /// Retrieves a user dashboard item by its ID.
    /// </summary>
    /// <param name="Id">The ID of the user dashboard item.</param>
    /// <returns>The user dashboard item with the specified ID, or null if not found.</returns>
    public UserDashboardItem GetById(Int32 Id)
    {
        // Same depth-first order as UserDashboard.GetById: descendants are checked before the item
        // itself.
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
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override String ToString()
    {
        return ItemTitle;
    }
    /// <summary>
    /// Converts the user dashboard item to a JSON object.
    /// </summary>
    /// <returns>The JSON representation of the user dashboard item.</returns>
    public override Json ToJson()
    {
        // Fields are listed by hand, so a new property must be added here to reach the client.
        Json json = new Json();
        json.Add("ItemType", ItemType);
        json.Add("ItemOrder", ItemOrder);
        json.Add("ItemActive", ItemActive);
        json.Add("ItemTitle", ItemTitle);
        json.Add("ItemFooter", ItemFooter);
        json.Add("ItemImage", ItemImage);
        json.Add("ItemName", ItemName);
        json.Add("ItemStyle", ItemStyle);
        if (ItemClass != null)
        {
            json.Add("ItemClass", ItemClass.ToString());
        }
        if (ItemValue != null)
        {
            json.Add("ItemValue", ItemValue.ToString());
        }
        // "Wizard" is written only when true; clients must treat a missing key as false.
        if (ItemWizard)
        {
            json.Add("Wizard", ItemWizard);
        }
        // ItemCount is a number when children exist, but the string "0" when they do not.
        if (Items != null)
        {
            json.Add("ItemCount", Items.Count);
        }
        else
        {
            json.Add("ItemCount", "0");
        }
        // "Items" is written only when there are children; an empty collection gives just
        // ItemCount.
        if (Items != null && Items.Count > 0)
        {
            JsonItem jsonItem = json.Add("Items", "");
            jsonItem.Type = DataType.List;
            jsonItem.Items = Items.ToJson().ToArray();
        }
        return json;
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
                if (Items != null && Items.Count > 0)
                {
                    foreach (UserDashboardItem item in Items)
                    {
                        item.Dispose();
                    }
                }
                Items = null;
                if (ItemValue != null)
                {
                    ItemValue.Dispose();
                }
                ItemValue = null;
            }
            // These fields are cleared even when called without disposing.
            ItemFooter = null;
            ItemImage = null;
            ItemName = null;
            ItemStyle = null;
            ItemClass = null;

            disposed = true;
        }
        // The base is always called with true, whatever the disposing argument.
        base.Dispose(true);
    }
    /// <summary>
    /// Returns an enumerator that iterates through the items in the dashboard.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the dashboard items.</returns>
    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseDashboardItem>().GetEnumerator();
    }
}
