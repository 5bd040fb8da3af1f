/*
 * Reads and writes named settings of a business in the BusinessSettings table. The read methods
 * build their queries with AdvSql and always require Deleted to be false. Load by name returns
 * null without querying when the name is empty. Save fills a missing SettingCode with a GUID, then
 * updates or inserts depending on whether BusinessSettingId is positive. Both Delete overloads
 * pass key values to ProDelete through the business's own Query object, and SaveToJson turns a
 * setting into Json without touching the database.
 */
using System;
using System.Data;

public static class BusinessSettingHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        if (Application.ReadyQuery(User, RunOption))
        {
            using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "BusinessSettings"))
            {
                AdvSql.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                AdvSql.Append("Deleted", false, FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                    return Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create());
            }
        }
        else
            return new AdvData(ResultType.CanNotOpenDatabase, -1, "Cannot open Database");
    }

    public static BusinessSetting Load(AdvUser User, RunOption RunOption, int BusinessId, string SettingName)
    {
        if (!string.IsNullOrEmpty(SettingName))
        {
            using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "BusinessSettings"))
            {
                // Output replaces the selected column list, limiting the result to the first
                // match.
                AdvSql.Output = "top 1 *";
                // Name, business and live flag must all match, so the same name in another
                // business is not found.
                AdvSql.Append("SettingName", SettingName, FieldType.VarChar, "=");
                AdvSql.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                AdvSql.Append("Deleted", false, FieldType.Boolean);
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create()))
                {
                    // A null AdvData and an empty result both give null.
                    if ((AdvData != null) && ((AdvData.Read())))
                        return new BusinessSetting(AdvData.RowToDetail());
                    else
                        return null;
                }
            }
        }
        else
            return null;
    }

    public static BusinessSetting Load(AdvUser User, RunOption RunOption, int BusinessSettingId)
    {
        using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "BusinessSettings"))
        {
            AdvSql.Output = "top 1 *";
            // The lookup uses the id alone, so a setting of any business can be returned.
            AdvSql.Append("BusinessSettingId", BusinessSettingId, FieldType.Integer, "=");
            AdvSql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create()))
            {
                if ((AdvData != null) && ((AdvData.Read())))
                    return new BusinessSetting(AdvData.RowToDetail());
                else
                    return null;
            }
        }
    }

    // Update and Insert 
    public static SqlResult Save(AdvUser User, RunOption RunOption, Business SelectBusiness, BusinessSetting Setting)
    {
        using (JsonList Values = new JsonArray())
        {
            // A missing code gets a GUID without dashes, written back onto Setting.
            if (string.IsNullOrEmpty(Setting.SettingCode))
                Setting.SettingCode = Code.GetGuid(GuidType.NoMinus, "");
            Values.Add("BusinessId", Setting.BusinessId, FieldType.Integer);
            Values.Add("ProgramId", Setting.ProgramId, FieldType.Integer);
            Values.Add("SettingCode", Setting.SettingCode, FieldType.VarChar);
            Values.Add("SettingName", Setting.SettingName, FieldType.VarChar);
            Values.Add("SettingValue", Setting.SettingValue, FieldType.VarChar);
            Values.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // A positive id updates that row through its AutoInc key; otherwise ProInsert adds
                // a new row.
                if (Setting.BusinessSettingId > 0)
                {
                    Values.Add("BusinessSettingId", Setting.BusinessSettingId, FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessSettings", Values, "BusinessSettingId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessSettings", Values, "BusinessSettingId");
            }
        }
    }

    /// <summary>
    /// SettingName carries the id of the setting row to delete (callers pass SettingId); ProDelete
    /// is keyed by BusinessSettingId.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int BusinessId, int SettingName)
    {
        // A BusinessId of zero or less is refused before any query, with the value in the message;
        // for example, 0 gives "BusinessId is 0".
        if (BusinessId > 0)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Values = new JsonArray())
                {
                    // BusinessId is sent along with the id; ProDelete is told that
                    // BusinessSettingId is the key column.
                    Values.Add("BusinessId", BusinessId);
                    Values.Add("BusinessSettingId", SettingName);
                    return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "BusinessSettings", Values, "BusinessSettingId");
                }
            }
        }
        else
            return new SqlResult(ResultType.Fail, -1, "BusinessId is " + BusinessId.ToString());
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, int BusinessSettingId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Values = new JsonArray())
            {
                // This overload has no business check and sends only the id.
                Values.Add("BusinessSettingId", BusinessSettingId);
                return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "BusinessSettings", Values, "BusinessSettingId");
            }
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessSetting businessSetting, out ActionMessage message)
    {
        //create from current row
        Json Json = ((Disposable)businessSetting).ToJson();
        // The Json is tagged as object data, and Success is reported without any query.
        Json.Type = DataType.ObjectData;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }
}
