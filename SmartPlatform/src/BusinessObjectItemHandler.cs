/*
 * Reads and writes rows of the BusinessObjectItems table on the platform database; each item
 * belongs to a business object through BusinessObjectId and carries a code, name, value, active
 * flag, position and size. Loads gathers all non-deleted items of one object and is what
 * BusinessObjectHandler.Load uses to fill Items. Load fetches one item by its own id. Save works
 * like BusinessObjectHandler.Save: it fills a missing ItemCode with a GUID and always writes
 * Deleted as false. It updates when BusinessObjectItemId is positive and inserts otherwise.
 */
using System.Numerics;

public static class BusinessObjectItemHandler
{

    /// <summary>
    /// Returns null rather than an empty collection when no rows match; the Empty check runs before
    /// any Read, so that case never builds a collection.
    /// </summary>
    internal static BusinessObjectItems Loads(AdvUser User, RunOption RunOption, int BusinessObjectId)
    {
        using (var _Option = new SqlOption(SqlSource.Platform))
        {
            using (var Data = Application.Query.ExecSQL(User, RunOption, _Option, "Select * from BusinessObjectItems where (BusinessObjectId=" + BusinessObjectId.ToString() + ")and(Deleted=0)"))
            {
                if (!Data.Empty())
                {
                    var Items = new BusinessObjectItems();
                    // Each row becomes one item in the order the query returns them; nothing here
                    // sorts them.
                    while (Data.Read())
                    {
                        Items.Add(new BusinessObjectItem(Data.RowToDetail()));
                    }
                    return Items;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Returns null when the id matches no non-deleted row.
    /// </summary>
    internal static BusinessObjectItem Load(AdvUser User, RunOption RunOption, int BusinessObjectItemId)
    {
        using (var _Option = new SqlOption(SqlSource.Platform))
        {
            using (var Data = Application.Query.ExecSQL(User, RunOption, _Option, "Select * from BusinessObjectItems where (BusinessObjectItemId=" + BusinessObjectItemId.ToString() + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return new BusinessObjectItem(Data.RowToDetail());
                }
                return null;
            }
        }
    }
    internal static SqlResult Save(AdvUser User, RunOption RunOption, BusinessObjectItem SelectItem)
    {
        using (var JsonItems = new JsonArray())
        {
            // The generated code is written back onto SelectItem, so the caller keeps it even if
            // the save fails.
            if (string.IsNullOrEmpty(SelectItem.ItemCode))
            {
                SelectItem.ItemCode = Code.GetGuid();
            }
            // BusinessObjectId is written on update as well as insert, so saving an existing item
            // with a different BusinessObjectId attaches it to that other object.
            JsonItems.Add("BusinessObjectId", SelectItem.BusinessObjectId, FieldType.Number);
            JsonItems.Add("ItemCode", SelectItem.ItemCode, FieldType.String);
            JsonItems.Add("ItemName", SelectItem.ItemName, FieldType.String);
            JsonItems.Add("ItemValue", SelectItem.ItemValue, FieldType.String);
            JsonItems.Add("ItemActive", SelectItem.ItemActive, FieldType.Boolean);
            // Position, width and height are stored as floats.
            JsonItems.Add("ItemLeft", SelectItem.ItemLeft, FieldType.Float);
            JsonItems.Add("ItemTop", SelectItem.ItemTop, FieldType.Float);
            JsonItems.Add("ItemWidth", SelectItem.ItemWidth, FieldType.Float);
            JsonItems.Add("ItemHeight", SelectItem.ItemHeight, FieldType.Float);
            JsonItems.Add("Deleted", false, FieldType.Boolean);
            using (var _Option = new SqlOption(SqlSource.Platform))
            {
                // A positive id selects an update keyed on BusinessObjectItemId, with the id added
                // as an Identity field; zero or below inserts a new row.
                if (SelectItem.BusinessObjectItemId > 0)
                {
                    //Update
                    JsonItems.Add("BusinessObjectItemId", SelectItem.BusinessObjectItemId, FieldType.Identity);
                    return Application.Query.ProUpdate(User, RunOption, _Option, "BusinessObjectItems", JsonItems, "BusinessObjectItemId");
                }
                return Application.Query.ProInsert(User, RunOption, _Option, "BusinessObjectItems", JsonItems, "BusinessObjectItemId");
            }
        }
    }
}
