
/// <summary>
/// Reads and writes single rows of ProgramModelItems, the items that belong to a stored program
/// model. Load returns one item by id, or null when it is missing or soft-deleted. Loads returns a
/// reader over a model's items that are not deleted, which ProgramModelHandler.Load walks and
/// disposes. Save checks that the item has a title and an owning model, then updates or inserts
/// depending on whether ProgramModelItemId is zero.
/// </summary>
public static class ProgramModelItemHandler
{
    public static ProgramModelItem Load(AdvUser User, RunOption RunOption, int ProgramModelItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData DataModelsTabel = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramModelItems where (ProgramModelItemId=" + ProgramModelItemId.ToString() + ")and(Deleted=0)"))
            {
                if(DataModelsTabel.Read())
                {
                    return new ProgramModelItem(DataModelsTabel.RowToDetail());
                }
                return null;
            }
        }
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramModelItem DataModelItem)
    {
        // An item with an empty title or a zero ProgramModelId is not written and gets a Failure
        // result with the not-found message.
        if (!string.IsNullOrEmpty(DataModelItem.ItemTitle) && DataModelItem.ProgramModelId != 0)
        {
            if (string.IsNullOrEmpty(DataModelItem.ItemCode))
            {
                // A missing ItemCode is filled with a new GUID on the passed object before it is
                // stored.
                DataModelItem.ItemCode = Code.GetGuid();
            }
            using (JsonList Form = new JsonArray())
            {
                Form.Add("ProgramModelId", DataModelItem.ProgramModelId,FieldType.Int);
                Form.Add("ItemCode", DataModelItem.ItemCode,FieldType.String);
                Form.Add("ItemName", DataModelItem.ItemName,FieldType.String);
                Form.Add("ItemTitle", DataModelItem.ItemTitle,FieldType.String);
                Form.Add("ItemScript", DataModelItem.ItemScript,FieldType.String);

                Form.Add("ItemKind",(int)DataModelItem.ItemKind,FieldType.Int);
                Form.Add("ItemType", DataModelItem.ItemType, FieldType.Int);
                Form.Add("ItemIsNull", DataModelItem.ItemIsNull,FieldType.Bool);
                Form.Add("ItemIdentity", DataModelItem.ItemIdentity,FieldType.Int);
                Form.Add("ItemPrimary", DataModelItem.ItemPrimary, FieldType.Bool);
                Form.Add("ItemActive", DataModelItem.ItemActive, FieldType.Bool);
                Form.Add("ItemLength", DataModelItem.ItemLength, FieldType.Int);
                Form.Add("ItemScale", DataModelItem.ItemScale, FieldType.Int);
                Form.Add("ItemDefault", DataModelItem.ItemDefault,FieldType.String);
                Form.Add("ItemOrder", DataModelItem.ItemOrder, FieldType.Int);
                Form.Add("ItemCollation", DataModelItem.ItemCollation,FieldType.String);
                Form.Add("Deleted", false, FieldType.Bool);

                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    SqlOption.LogSave = false;
                    // A non-zero id means the row already exists and is updated by that key; zero
                    // means insert, with ProgramModelItemId named as the key column to return.
                    if (DataModelItem.ProgramModelItemId != 0)
                    {
                        Form.Add("ProgramModelItemId", DataModelItem.ProgramModelItemId,FieldType.None);
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User,RunOption,SqlOption,"ProgramModelItems",Form,"ProgramModelItemId");
                    }
                }
            }
        }
        return new SqlResult(ResultType.Failure, User.Message(Messages.ErrorNotFindData));
    }

    /// <summary>
    /// 获取程序模型字段
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramModelId)
    {
        using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "ProgramModelItems"))
        {
            // Filters on ProgramModelId and Deleted=false; the disposal of the returned reader
            // passes to the caller.
            AdvSql.Append("ProgramModelId", ProgramModelId, FieldType.Int, "=");
            AdvSql.Append("Deleted", false, FieldType.Bool);
            return Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create());
        }
    }
}
