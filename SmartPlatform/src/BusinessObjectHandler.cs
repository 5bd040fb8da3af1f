/*
 * Reads and writes rows of the BusinessObjects table on the platform database, skipping rows
 * flagged Deleted. Load builds one BusinessObject and then asks BusinessObjectItemHandler.Loads
 * for its items, so a loaded object carries its item collection. Loads hands back the raw query
 * result for every object under one business id. Save fills a JsonArray of columns and chooses
 * update or insert by whether BusinessObjectId is positive.
 */
using Microsoft.Data.SqlClient;

internal static class BusinessObjectHandler
{
    /// <summary>
    /// Returns null when no non-deleted row has this id; only the first row read is used.
    /// </summary>
    internal static BusinessObject Load(AdvUser User, RunOption RunOption, int BusinessObjectId)
    {
        using (var _Option = new SqlOption(SqlSource.Platform))
        {
            using (var Data = Application.Query.ExecSQL(User, RunOption, _Option, "Select * from BusinessObjects where (BusinessObjectId=" + BusinessObjectId.ToString() + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    var Business = new BusinessObject(Data.RowToDetail());
                    // Items is null, not an empty collection, when the object has no non-deleted
                    // items, so callers must check for null before enumerating it.
                    Business.Items = BusinessObjectItemHandler.Loads(User, RunOption, BusinessObjectId);
                    return Business;
                }
                return null;
            }
        }
    }

    internal static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        using (var _Option = new SqlOption(SqlSource.Platform))
        {
            // The AdvData is returned unread and still open, so the caller must read and dispose
            // it; only the SqlOption is disposed when this method returns.
            return Application.Query.ExecSQL(User, RunOption, _Option, "Select * from BusinessObjects where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)");
        }
    }
    internal static SqlResult Save(AdvUser User, RunOption RunOption, BusinessObject SelectObject)
    {
        using (var JsonItems = new JsonArray())
        {
            // A missing ObjectCode is filled with a new GUID on the passed object itself, so the
            // caller sees the generated code after Save returns, even if the save then fails.
            if (string.IsNullOrEmpty(SelectObject.ObjectCode))
            {
                SelectObject.ObjectCode = Code.GetGuid();
            }
            JsonItems.Add("BusinessId", SelectObject.BusinessId, FieldType.Number);
            JsonItems.Add("ObjectCode", SelectObject.ObjectCode, FieldType.String);
            JsonItems.Add("ObjectName", SelectObject.ObjectName, FieldType.String);
            JsonItems.Add("ObjectDescription", SelectObject.ObjectDescription, FieldType.String);
            // Every save writes Deleted as false, whether it updates or inserts.
            JsonItems.Add("Deleted", false, FieldType.Boolean);
            using (var _Option = new SqlOption(SqlSource.Platform))
            {
                // A positive id means an existing row: the id is added as an Identity field and is
                // the key of the update. Zero or negative ids go to insert without it.
                if (SelectObject.BusinessObjectId > 0)
                {
                    //Update
                    JsonItems.Add("BusinessObjectId", SelectObject.BusinessObjectId, FieldType.Identity);
                    return Application.Query.ProUpdate(User, RunOption, _Option, "BusinessObjects", JsonItems, "BusinessObjectId");
                }
                return Application.Query.ProInsert(User, RunOption, _Option, "BusinessObjects", JsonItems, "BusinessObjectId");
            }
        }
    }
}
