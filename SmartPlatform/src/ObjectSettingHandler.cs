/*
 * Reads, saves and deletes rows of the ObjectSettings table on the platform database, each row a
 * named setting tied to one object by ObjectId. Saves pins every item of a list to the target
 * object, then either reuses the id of an existing row with the same SettingCode or forces a fresh
 * insert with a new code, and passes each item to SaveObjectSetting. SaveObjectSetting checks the
 * name, the code and name uniqueness within the object before it updates or inserts.
 * DeleteExtraSettings removes stored rows whose code is absent from an incoming list.
 */
using System.Collections.Generic;

public static class ObjectSettingHandler
{
    #region Internal Methods

    /// <summary>
    /// Returns the id of the non-deleted setting with this code on the given object. It returns 0
    /// when the business can't be resolved, when the code is empty, when the query fails or when
    /// the result isn't an integer; Message reports the outcome in each case.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string SettingCode,out ActionMessage Message)
    {
        // A resolved business and a non-empty code are both required before any query runs;
        // otherwise Message reports a missing business, even when only the code is empty.
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(SettingCode))
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectSettings"))
            {
                Sql.Output = "ObjectSettingId";
                Sql.Append("ObjectId", ObjectId, FieldType.Number, "=");
                Sql.Append("SettingCode", SettingCode, FieldType.Text, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                // The scalar query returns the ObjectSettingId column of a row matching all three
                // conditions.
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectSettingId");
                if (Result.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    // A successful query with no matching row still leaves Success in Message but
                    // returns 0, and 0 is what makes Saves insert instead of update.
                    if (int.TryParse(Result.ToString(), out int ItemID))
                    {
                        return ItemID;
                    }
                    return 0;
                }
                Message = new ActionMessage(Result);
                return 0;
            }
        }
        else
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness);
        return 0;
    }

    /// <summary>
    /// Writes every setting in Settings under ObjectId. With ReplaceType.All each item is cleared
    /// to id 0 and given a new GUID code, so it is always inserted; otherwise an item whose code
    /// already exists on the object takes that row's id and is updated.
    /// </summary>
    internal static void Saves(AdvUser User, RunOption RunOption, AdvObjectSettings Settings, int ObjectId, ImportOption Option)
    {
        ResetObject(Settings, ObjectId);
        foreach (AdvObjectSetting Setting in Settings)
        {
            // The lookup's Message is not used, so a failed lookup simply yields id 0 and an
            // insert.
            if (Option.Replace != ReplaceType.All)
                Setting.ObjectSettingId = GetByCode(User, RunOption, ObjectId, Setting.SettingCode,out ActionMessage Message);
            else
            {
                Setting.ObjectSettingId = 0;
                Setting.SettingCode = Code.GetGuid();
            }
            Setting.ObjectId = ObjectId;
            // The save result is not checked, so an item that fails validation or has a duplicate
            // name does not stop the loop.
            SaveObjectSetting(User, RunOption, Setting);
        }
    }

    /// <summary>
    /// Validates and stores one setting, returning a failed SqlResult at the first check that
    /// doesn't pass; after a successful insert the new id is written back into
    /// ObjectSetting.ObjectSettingId.
    /// </summary>
    public static SqlResult SaveObjectSetting(AdvUser User, RunOption RunOption, AdvObjectSetting ObjectSetting)
    {
        SqlResult Result = new SqlResult();
        string Name = ObjectSetting.SettingName?.Trim();
        if (string.IsNullOrEmpty(ObjectSetting.SettingName))
        {
            Result.ResultType = ResultType.ErrorNameEmpty;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        else if (!Code.CheckName(ObjectSetting.SettingName))
        {
            Result.ResultType = ResultType.Error;
            Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        // Builds the extra WHERE clause for the duplicate-name check, compared case-insensitively
        // through lower(); for example a name of " Color " is trimmed and lowered to 'color'.
        System.Text.StringBuilder SWhere = new System.Text.StringBuilder(string.Format("and(lower(SettingName)={0})", Code.Quote(Name.ToLower())));
        // On an update the row's own id is excluded, so a setting can keep its current name.
        if (ObjectSetting.ObjectSettingId > 0)
            SWhere.Append("and(ObjectSettingId<>" + ObjectSetting.ObjectSettingId.ToString() + ")");
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The code must pass GuidCode.CheckExist for this id before anything is written; a
            // failure's result type and message become the returned result.
            using (GuidCode GuidCode = new GuidCode("ObjectSettings", ObjectSetting.SettingCode))
                if (!GuidCode.CheckExist(User, RunOption, "ObjectSettingId", ObjectSetting.ObjectSettingId, "SettingCode", out ActionMessage Message))
                {
                    Result.ResultType = Message.ResultType;
                    Result.Note = User.Message(Message.Message);
                    return Result;
                }
            // Any non-empty scalar means another live setting on the same object already has this
            // name, so names are unique only within one ObjectId.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectSettingId from ObjectSettings where (Deleted=0)" + "and(ObjectId="+ ObjectSetting.ObjectId.ToString()+")" + SWhere, "ObjectSettingId").Result.ToString()))
            {
                Result.ResultType = ResultType.ErrorDuplicatedData;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
            // Only updates record history, and the snapshot is taken from the incoming setting
            // before the row is written.
            if (ObjectSetting.ObjectSettingId > 0)
                ObjectHandler.SaveObjectHistory(User, RunOption, ObjectSetting.ObjectId, ObjectHistoryType.Setting, ObjectSetting.ObjectSettingId, ObjectSetting.SettingName, ObjectSetting.ToJson());

            using (JsonList Values = new JsonArray())
            {
                // A setting without a code gets a new GUID here, after the GuidCode check has
                // already run.
                if (string.IsNullOrEmpty(ObjectSetting.SettingCode))
                    ObjectSetting.SettingCode = Code.GetGuid();
                Values.Add("ObjectId", ObjectSetting.ObjectId, FieldType.Number);
                Values.Add("SettingCode", ObjectSetting.SettingCode);
                Values.Add("SettingName", ObjectSetting.SettingName);
                Values.Add("SettingTitle", ObjectSetting.SettingTitle);
                Values.Add("SettingType", ObjectSetting.SettingType, FieldType.Number);
                Values.Add("SettingValue", ObjectSetting.SettingValue);
                Values.Add("SettingNote", ObjectSetting.SettingNote, FieldType.Text);
                Values.Add("SettingDefault", ObjectSetting.SettingDefault, FieldType.Boolean);
                Values.Add("Deleted", false, FieldType.Boolean);
                // ObjectSettingId is added only for an update, as the key ProUpdate matches on; an
                // insert leaves the id to the table.
                if (ObjectSetting.ObjectSettingId > 0)
                {
                    Values.Add("ObjectSettingId", ObjectSetting.ObjectSettingId, FieldType.None);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectSettings", Values, "ObjectSettingId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ObjectSettings", Values, "ObjectSettingId");
                    if (Result.ResultType == ResultType.Success)
                        ObjectSetting.ObjectSettingId = (int)Result.ResultId;
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Deletes the row with this id through ProDelete, keyed on ObjectSettingId, with no business
    /// check made here.
    /// </summary>
    public static SqlResult DeleteObjectSetting(AdvUser User, RunOption RunOption, int ObjectSettingId)
    {
        SqlResult Result = new SqlResult();
        using (JsonList Wheres = new JsonArray())
        {
            Wheres.Add("ObjectSettingId", ObjectSettingId, FieldType.None);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                Result = Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectSettings", Wheres, "ObjectSettingId");
        }
        return Result;
    }

    /// <summary>
    /// Returns the non-deleted setting rows of one object as raw data; Opens runs the same query
    /// but builds AdvObjectSetting items from it.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectSettings where (ObjectId=" + ObjectId.ToString() + ")and(Deleted = 0)");
    }

    /// <summary>
    /// Returns at most one non-deleted row for this id.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectSettingId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectSettings where (ObjectSettingId=" + ObjectSettingId.ToString() + ")and(Deleted=0)");
    }

    /// <summary>
    /// Deletes each stored setting of ObjectId whose SettingCode is missing from Settings. For
    /// example, stored codes A, B, C and incoming A, C delete only B; a null Settings leaves the
    /// code set empty, so every stored setting with a code is deleted.
    /// </summary>
    internal static void DeleteExtraSettings(AdvUser User, RunOption RunOption, AdvObjectSettings Settings, int ObjectId)
    {
        using (AdvObjectSettings SettingsObject = Opens(User, RunOption, ObjectId))
        {
            HashSet<string> SettingCodes = new HashSet<string>();

            if (Settings != null)
                foreach (AdvObjectSetting EmlSetting in Settings)
                    if (!string.IsNullOrEmpty(EmlSetting.SettingCode))
                        SettingCodes.Add(EmlSetting.SettingCode);

            // Stored rows with an empty code are never deleted here.
            foreach (AdvObjectSetting ObjSetting in SettingsObject)
                if (!string.IsNullOrEmpty(ObjSetting.SettingCode) && !SettingCodes.Contains(ObjSetting.SettingCode))
                    DeleteByCode(User, RunOption, ObjSetting.SettingCode);
        }
    }

    /// <summary>
    /// The where list holds only SettingCode, not ObjectId, so the delete matches on the code
    /// alone.
    /// </summary>
    private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string SettingCode)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        using (JsonList Wheres = new JsonObject())
        {
            Wheres.Add("SettingCode", SettingCode, FieldType.Text);
            return Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectSettings", Wheres, "SettingCode");
        }
    }

    /// <summary>
    /// Reads the object's live rows and wraps each one in an AdvObjectSetting; the data is disposed
    /// by the using only after the list is filled.
    /// </summary>
    private static AdvObjectSettings Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectSettings where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
        {
            AdvObjectSettings ObjectSettings = new AdvObjectSettings();
            while (Data.Read())
                ObjectSettings.Add(new AdvObjectSetting(Data.RowToDetail()));
            return ObjectSettings;
        }
    }

    /// <summary>
    /// Prepares items to be stored as new rows: each one loses its id and gets a fresh GUID code,
    /// so later saves cannot match them to existing rows by code.
    /// </summary>
    internal static void ResetCode(AdvObjectSettings Items)
    {
        if (Items != null && Items.Count > 0)
            foreach (AdvObjectSetting Item in Items)
            {
                Item.ObjectSettingId = 0;
                Item.SettingCode = Code.GetGuid();
            }
    }

    /// <summary>
    /// Points every item at ObjectId; a null or empty list is left as it is.
    /// </summary>
    internal static void ResetObject(AdvObjectSettings Items,int ObjectId)
    {
        if (Items != null && Items.Count > 0)
            foreach (AdvObjectSetting Item in Items)
                Item.ObjectId = ObjectId;
    }

    #endregion
}
