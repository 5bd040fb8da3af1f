/*
 * Reads and writes rows of the BusinessParameters table on the platform database. The read methods
 * build SQL text that filters out rows with Deleted set. Save validates the name and checks
 * ParameterCode through GuidCode. It then rejects a name already used by another live row of the
 * same business, and updates or inserts depending on whether BusinessParameterId is positive.
 * Delete hands the id to ProDelete, and SaveToJson turns an in-memory parameter into Json with a
 * success message without touching the database.
 */
using System;

public static class BusinessParameterHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        // The query runs only when ReadyQuery reports the database usable; otherwise the caller
        // gets an AdvData carrying CanNotOpenDatabase and -1 instead of rows.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select * from BusinessParameters where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)");
            }
        }
        else
            return new AdvData(ResultType.CanNotOpenDatabase, -1, "Cannot open Database");
    }
    /*
 * สำหรับนำไปแสดงที่หน้าจอ
 */
    public static BusinessParameter LoadById(AdvUser User, RunOption RunOption, string BusinessParameterId)
    {
        // Text that does not parse leaves ParameterId at 0, so "abc" becomes a lookup of id 0.
        long.TryParse(BusinessParameterId, out long ParameterId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessParameters where (BusinessParameterId=" + ParameterId.ToString() + ")and(Deleted=0)");
            // Only the first row is read. Deleted rows are excluded by the query, so a
            // soft-deleted parameter also yields null.
            if (Data.Read())
                return new BusinessParameter(Data.RowToDetail());
            else
                return null;
        }
    }
    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessParameter businessParameter, out ActionMessage message)
    {
        //create from current row
        Json Json = ((Disposable)businessParameter).ToJson();
        // The Json is marked as object data before it is returned, and the message is set to
        // Success unconditionally.
        Json.Type = DataType.ObjectData;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }
    public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessParameter Parameter)
    {
        string strCondition;
        // Validation runs in order: empty name, then Code.CheckName, then the base-parameter list.
        // The first failure returns before any query runs.
        if (string.IsNullOrEmpty(Parameter.ParameterName))
            return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorNameIsEmpty));
        if (!Code.CheckName(Parameter.ParameterName))
            return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorNameIsNotValid));
        // The lowercased name is looked up in ObjectBaseParameter with Array.IndexOf, which
        // compares exactly, so the name's casing is ignored only against lowercase entries.
        if (Array.IndexOf(ObjectParameterHandler.ObjectBaseParameter, Parameter.ParameterName.ToLower()) >= 0)
            return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorObjectIsBase));
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (GuidCode GuidCode = new GuidCode("BusinessParameters", Parameter.ParameterCode))
            {
                // When GuidCode rejects ParameterCode, its result type and message are returned as
                // they are and nothing is written.
                if (!GuidCode.CheckExist(User, RunOption, "BusinessParameterId", Parameter.BusinessParameterId, "ParameterCode", out ActionMessage message))
                    return new SqlResult(message.ResultType, User.Message(message.Message));
            }
            // Excluding the row's own id lets an update keep its own name. For a new row with id
            // 0, every live row of the business is compared.
            strCondition = "Select BusinessParameterId from BusinessParameters where (BusinessParameterId!=" + Parameter.BusinessParameterId.ToString() + ")and(BusinessId=" + Parameter.BusinessId.ToString() + ")and(ParameterName=" + Code.Quote(Parameter.ParameterName, "'") + ")and(Deleted=0)";
            using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, strCondition))
            {
                if (!AdvData.Empty())
                    return new SqlResult(ResultType.ProgramIsDuplicate, User.Message(Messages.ErrorExistData));
            }
            using (JsonList Values = new JsonArray())
            {
                // A missing code gets a new GUID without dashes. It is written back onto
                // Parameter, so the caller holds it after saving.
                if (string.IsNullOrEmpty(Parameter.ParameterCode))
                    Parameter.ParameterCode = Code.GetGuid(GuidType.NoMinus, "");
                Values.Add("BusinessId", Parameter.BusinessId, FieldType.Integer);
                Values.Add("ParameterCode", Parameter.ParameterCode);
                Values.Add("ParameterName", Parameter.ParameterName.Trim());
                // ParameterValue is trimmed like the name, so it must not be null when Save is
                // called.
                Values.Add("ParameterValue", Parameter.ParameterValue.Trim());
                Values.Add("ParameterType", (int)Parameter.ParameterType, FieldType.Integer);
                Values.Add("Deleted", "false", FieldType.Boolean);
                // A positive id means an existing row: the id is added as the AutoInc key and
                // ProUpdate targets it. Otherwise ProInsert creates the row keyed by
                // BusinessParameterId.
                if (Parameter.BusinessParameterId > 0)
                {
                    Values.Add("BusinessParameterId", Parameter.BusinessParameterId, FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessParameters", Values, "BusinessParameterId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessParameters", Values, "BusinessParameterId");
            }
        }
    }
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int BusinessParameterId)
    {
        using (JsonList ObjectName = new JsonArray())
        {
            // Only the id is passed; how the row is removed or marked is decided inside ProDelete.
            ObjectName.Add("BusinessParameterId", BusinessParameterId, FieldType.AutoInc);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, SqlOption, "BusinessParameters", ObjectName, "BusinessParameterId");
            }
        }
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, string BusinessParameterId)
    {
        // The parsing rule is the same as LoadById, so unparsable text becomes 0. Unlike LoadById,
        // the raw AdvData is returned for the caller to read.
        long.TryParse(BusinessParameterId, out long ParameterId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessParameters where (BusinessParameterId=" + ParameterId.ToString() + ")and(Deleted=0)");
        }
    }
}
