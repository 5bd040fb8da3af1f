/*
 * Keeps the settings of an object in the ObjectSettings table, each tied to an ObjectId and
 * identified by a SettingCode GUID and a SettingName. SaveObjectSettings runs SaveObjectSetting
 * over a collection. It either maps each SettingCode to an existing row through GetByName so that
 * row is updated, or clears ids and codes so every setting is inserted fresh. SaveObjectSetting
 * validates the name, checks for code and name clashes, writes history for existing settings and
 * then inserts or updates, all under one SqlOption. The lookups ignore deleted rows.
 */
using System.Text;

namespace ultra_library;

/// <summary>
///  مشخصات عمومی
/// </summary>
public static class ObjectSettingControl
{
    /// <summary>
    ///     دریافت
    /// </summary>
    public static int GetByName(AdvUser User, RunOption RunOption, int ObjectId, string SettingCode,
        out ActionMessage Message)
    {
        // With no business or an empty code the query is skipped: Message gets ErrorFindBusiness
        // and 0 is returned at the end.
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(SettingCode))
            using (var Sql = new AdvSql("ObjectSettings"))
            {
                Sql.Output = "ObjectSettingId";
                Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                Sql.Append("SettingCode", SettingCode);

                Sql.Append("Deleted", false, FieldType.Boolean);
                var SqlResult =
                    User.Business(RunOption)
                        .Query()
                        .ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectSettingId");
                if (SqlResult.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success);
                    int Id;
                    // Any scalar text that does not parse as an int gives 0, meaning no matching
                    // setting; 0 is also returned after a failed query, with its details in
                    // Message.
                    return int.TryParse(SqlResult.ToString(), out Id) ? Id : 0;
                }

                Message = new ActionMessage(SqlResult.ResultType, SqlResult.Message, SqlResult.ResultMessage);
            }
        else
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness);

        return 0;
    }

    internal static void SaveObjectSettings(AdvUser User, RunOption RunOption, AdvObjectSettings ObjectSettings,
        int ObjectId, bool Replace)
    {
        foreach (var ObjectSetting in ObjectSettings)
        {
            // Replace turns a code match into an update of that row; the lookup message is
            // dropped, so a failed lookup simply leads to an insert.
            if (Replace)
            {
                //گرفتن شماره باز داشت
                ActionMessage Message;
                ObjectSetting.ObjectSettingId = GetByName(User, RunOption, ObjectId, ObjectSetting.SettingCode, out Message);
            }
            else
            {
                // Without Replace, a new GUID code and id 0 force an insert of a fresh row.
                ObjectSetting.ObjectSettingId = 0;
                ObjectSetting.SettingCode = Code.GetGuid(0, "");
            }

            ObjectSetting.ObjectId = ObjectId;

            // The save result is not checked, so a setting that fails validation is skipped.
            SaveObjectSetting(User, RunOption, ObjectSetting);
        }
    }

    /// <summary>
    ///     ذخیره
    /// </summary>
    public static SqlResult SaveObjectSetting(AdvUser User, RunOption RunOption, AdvObjectSetting ObjectSetting)
    {
        var SqlResult = new SqlResult();
        var SettingName = ObjectSetting.SettingName.Trim();
        if (string.IsNullOrEmpty(ObjectSetting.SettingName))
        {
            SqlResult.ResultType = ResultType.NotValid;
            SqlResult.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return SqlResult;
        }

        if (!Code.CheckName(ObjectSetting.SettingName))
        {
            SqlResult.ResultType = ResultType.Error;
            SqlResult.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return SqlResult;
        }

        using (var sqlOption = new SqlOption())
        {
            //گرفتن کد در مورد وجود نداشتن
            using (var GuidCode = new GuidCode("ObjectSettings", ObjectSetting.SettingCode))
            {
                ActionMessage Message;
                // The code clash check runs before the name check; on failure its result type and
                // message are returned and nothing is written.
                if (!GuidCode.CheckExist(User, RunOption, "ObjectSettingId", ObjectSetting.ObjectSettingId, "SettingCode",
                        out Message))
                {
                    SqlResult.ResultType = Message.ResultType;
                    SqlResult.ResultMessage = User.Message(Message.Message);
                    return SqlResult;
                }
            }

            //همنام بودن
            var QueryStr = new StringBuilder("and(lower(SettingName)=" + Code.Quote(SettingName.ToLower()) + ")");
            // When updating, the setting's own row is excluded. Names compare lowercased, so
            // "Color" clashes with an existing "color" on the same object.
            if (ObjectSetting.ObjectSettingId > 0)
                QueryStr.Append("and(ObjectSettingId<>" + ObjectSetting.ObjectSettingId + ")");

            var ExistName = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption,
                "Select ObjectSettingId from ObjectSettings where (Deleted=0)and(ObjectId=" +
                ObjectSetting.ObjectId + ")" + QueryStr, "ObjectSettingId").Result.ToString();
            // A non-empty scalar means another non-deleted setting of the same ObjectId already
            // uses the name.
            if (!string.IsNullOrEmpty(ExistName))
            {
                SqlResult.ResultType = ResultType.Exist;
                SqlResult.ResultMessage = User.Message(Messages.ErrorExistData);
                return SqlResult;
            }

            // Only an existing setting gets a history entry with its JSON, written before the row
            // itself.
            if (ObjectSetting.ObjectSettingId > 0)
                AdvObjectControl.SaveObjectHistory(User, RunOption, ObjectSetting.ObjectId, ObjectHistoryType.Setting,
                    ObjectSetting.ObjectSettingId, ObjectSetting.SettingName, ObjectSetting.ToJson());

            //مقدار دهی جزئیات پایه
            using (var BaseDetail = new DetailList())
            {
                // A missing code gets its GUID only now, after validation has passed.
                if (string.IsNullOrEmpty(ObjectSetting.SettingCode))
                    ObjectSetting.SettingCode = Code.GetGuid(0, "");

                BaseDetail.Add("ObjectId", ObjectSetting.ObjectId);
                BaseDetail.Add("SettingCode", ObjectSetting.SettingCode);
                // Unlike rules, these values are stored untrimmed; the note is sent as nvarchar,
                // and Deleted is sent as false for both insert and update.
                BaseDetail.Add("SettingName", ObjectSetting.SettingName);
                BaseDetail.Add("SettingTitle", ObjectSetting.SettingTitle);
                BaseDetail.Add("SettingType", ObjectSetting.SettingType);
                BaseDetail.Add("SettingValue", ObjectSetting.SettingValue);
                BaseDetail.Add("SettingNote", ObjectSetting.SettingNote, FieldType.nvarchar);
                BaseDetail.Add("SettingDefault", ObjectSetting.SettingDefault, FieldType.Boolean);
                BaseDetail.Add("Deleted", false, FieldType.Boolean);

                if (ObjectSetting.ObjectSettingId > 0)
                {
                    // The id is included only on update, as the key ProUpdate uses to find the
                    // row.
                    BaseDetail.Add("ObjectSettingId", ObjectSetting.ObjectSettingId, FieldType.AutoInc);
                    SqlResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "ObjectSettings",
                        BaseDetail,
                        "ObjectSettingId");
                }
                else
                {
                    SqlResult = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "ObjectSettings",
                        BaseDetail,
                        "ObjectSettingId");
                    // A successful insert writes the new id back, so later saves of this instance
                    // update the row.
                    if (SqlResult.ResultType == ResultType.Success) ObjectSetting.ObjectSettingId = (int)SqlResult.ResultId;
                }
            }
        }

        return SqlResult;
    }


    /// <summary>
    ///     حذف
    /// </summary>
    public static SqlResult DeleteObjectSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var SqlResult = new SqlResult();
        using (var sqlDetail = new DetailList())
        {
            // If ObjectSettingId is empty, the delete is skipped and a default SqlResult is
            // returned.
            if (!BaseDetail.IsNullOrEmpty("ObjectSettingId"))
            {
                sqlDetail.Add("ObjectSettingId", BaseDetail["ObjectSettingId"].ToString(), FieldType.AutoInc);
                //مقدار دهی جزئیات پایه
                using (var sqlOption = new SqlOption())
                {
                    SqlResult = User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectSettings",
                        sqlDetail,
                        "ObjectSettingId");
                }
            }
        }

        return SqlResult;
    }

    public static SqlResult DeleteObjectSettings(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (var Sql = new AdvSql("ObjectSettings"))
        {
            // Targets all of the object's settings by ObjectId, with no Deleted condition.
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql.SqlOption, Sql.CreateDelete());
        }
    }
    
}
