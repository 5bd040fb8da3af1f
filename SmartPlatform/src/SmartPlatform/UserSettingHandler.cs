/*
 * Stores and reads per-user options, start-page records and scheduled tasks in platform database
 * tables, loads a fixed list of time zones into Application.Zones, and declares two table models.
 * Every database call runs through a SqlOption opened on SqlSource.Platform and disposed right
 * after the call. Most writes follow one upsert shape: look up the live row's key, then ProUpdate
 * with that key added or ProInsert without it. Reads skip rows whose Deleted flag is set, and
 * removal mostly sets that flag rather than deleting. LoadUserSetting applies stored JSON options
 * to an AdvObject and to the caller's query detail list.
 */
using System;
namespace SmartPlatform
{
    //****************************
    // UserSettingHandler
    // 個人選項處理物件
    //****************************
    public static class UserSettingHandler
    {
        // 取得某選項參數值
        public static SqlResult GetUserSetting(AdvUser User, RunOption RunOption, int ObjectId, string SettingName)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Returns a single scalar, the SettingValue of the caller's own live row for this
                // ObjectId and SettingName. Code.Quote wraps the name in single quotes, and the N
                // prefix makes it a Unicode literal so non-ASCII names still match.
                return Application.Query.ExecSQLScaler(User, RunOption, SqlOption,
                    "Select SettingValue from UserSettings where (UserId=" + User.UserId.ToString() + ")" +
                    "and(ObjectId=" + ObjectId.ToString() + ")and(SettingName=N" + Code.Quote(SettingName, "'") + ")and(Deleted=0)", "SettingValue");
            }
        }
        //***********************
        // Delete
        // 刪除選項參數值
        //***********************
        internal static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectId, long UserId, string SettingName)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Finds the key of the live row that matches. The UserId comes from the argument,
                // not from the caller, so this can target another user's option. The scalar is
                // turned into text, and the emptiness test below decides whether a row exists.
                string UserSettingId = Application.Query.ExecSQLScaler(User, RunOption, SqlOption,
                    "Select UserSettingId from UserSettings where (UserId=" + UserId.ToString() + ")" +
                    "and(ObjectId=" + ObjectId.ToString() + ")and(SettingName=N" + Code.Quote(SettingName, "'") + ")and(Deleted=0)", "UserSettingId").Result.ToString();

                // Without a matching key, nothing is deleted and the Nofind result below is
                // returned.
                if (!string.IsNullOrEmpty(UserSettingId))
                {
                    // The delete request carries only the key field, marked as FieldType.Keys, so
                    // ProDelete finds the row by UserSettingId alone.
                    using (JsonList JsonList = new JsonArray())
                    {
                        // 必要欄位
                        JsonList.Add("UserSettingId", UserSettingId, FieldType.Keys);
                        // Returns ProDelete's result unchanged. What "delete" means for this table
                        // (removing the row or flagging it) depends on ProDelete.
                        return Application.Query.ProDelete(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
                    }
                }
                // The "no data" case returns ResultType.Nofind with code -1 and the user's
                // localized ErrorExistData message instead of throwing.
                return new SqlResult(ResultType.Nofind, -1, User.Message(Messages.ErrorExistData));
            }
        }
        /// <summary>
        /// Looks an option up by ProgramId and SettingName, not by ObjectId. The per-user cache in
        /// User.Settings is checked first. The database is read only when the cache misses and all
        /// four gates pass: logged in, a business is present, the program allows user settings, and
        /// the user allows them.
        /// </summary>
        public static UserSettingItem GetSetting(AdvUser User, RunOption RunOption, int ProgramId, string SettingName)
        {
            // The cache indexer is called twice here, once to test for null and once to return the
            // value.
            if (User.Settings != null && User.Settings[ProgramId, SettingName] != null)
                return User.Settings[ProgramId, SettingName];
            else if (User.CheckLogin(RunOption) && User.Business(RunOption) != null && User.Program(RunOption, ProgramId).HasUserSetting && User.HasUserSetting)
            {
                // The gates are evaluated left to right, so User.Program is only asked for once
                // the login and business checks have passed.
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    // Reads at most one row. SettingName is quoted here without the N prefix that
                    // the other lookups use.
                    using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                        "Select top 1 * from UserSettings where (ProgramId=" + ProgramId.ToString() + ")and(UserId=" +
                        User.UserId.ToString() + ")and(SettingName=" + Code.Quote(SettingName, "'") + ")and(Deleted=0)"))
                    {
                        // A row found here is stored in the cache through AddSettings, and the
                        // item that call returns is handed back. Later calls with the same key are
                        // then answered from memory.
                        if (Data.Read())
                            return User.AddSettings(ProgramId, SettingName, Data["SettingValue"].ToString());
                    }
                }
            }
            // Null means one of three things: the cache missed and a gate failed, the cache missed
            // and no live row exists, or the stored value was never cached.
            return null;
        }
        //**************************
        // Clear
        // 清除選項資料
        //**************************
        public static SqlResult Clear(AdvUser User, RunOption RunOption, int ObjectId)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Soft-clears every live option the caller has for one ObjectId by setting
                // Deleted=1 in a single statement. It returns the RunSQL result, so clearing an
                // object that has no options is not treated as a failure here.
                return Application.Query.RunSQL(User, RunOption, SqlOption, "Update UserSettings set Deleted=1 where (UserId=" +
                    User.UserId.ToString() + ")and(ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)");
            }
        }
        //**************************
        // SaveUserSetting
        // 儲存個人化選項資料
        //**************************
        public static SqlResult SaveUserSetting(AdvUser User, RunOption RunOption, int ObjectId, string SettingName, string SettingValue)
        {
            // Creates or updates the caller's option for ObjectId and SettingName. ProgramId comes
            // from the user's current program, so saving the same option from another program
            // rewrites that column on the existing row.
            using (JsonList JsonList = new JsonArray())
            {
                // User.Program(RunOption) is dereferenced directly, so a current program must be
                // available before this is called.
                JsonList.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Number);
                JsonList.Add("ObjectId", ObjectId.ToString(), FieldType.Number);
                JsonList.Add("UserId", User.UserId.ToString(), FieldType.Number);
                JsonList.Add("SettingName", SettingName, FieldType.Text);
                JsonList.Add("SettingValue", SettingValue, FieldType.Text);
                // The saved row is always written as live. An update therefore also revives the
                // flag, although the lookup below only ever matches rows that are already live.
                JsonList.Add("Deleted", "false", FieldType.Boolean);
                // 必須有SmartPlatform的權限
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    // The existing row is matched on UserId, ObjectId and SettingName only.
                    // ProgramId is not part of the match, so one live row per user, object and
                    // name is kept.
                    string UserSettingId = Application.Query.ExecSQLScaler(User, RunOption, SqlOption,
                        "Select UserSettingId from UserSettings where (UserId=" + User.UserId.ToString() + ")" +
                        "and(ObjectId=" + ObjectId.ToString() + ")and(SettingName=N" + Code.Quote(SettingName, "'") + ")and(Deleted=0)", "UserSettingId").Result.ToString();

                    // The key field is added only on the update path. That way the insert never
                    // carries a UserSettingId, and ProInsert returns the new identity through the
                    // "UserSettingId" argument.
                    if (!string.IsNullOrEmpty(UserSettingId))
                    {
                        // 必要欄位
                        JsonList.Add("UserSettingId", UserSettingId, FieldType.Keys);
                        // Every field in the list is written, including ProgramId and Deleted, not
                        // just SettingValue.
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
                    }
                    // 建立功能資料
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
                }
            }
        }
        // 讀取UserSettings
        public static bool LoadUserSetting(AdvUser User, RunOption RunOption, AdvObject Object, JsonList BaseDetail)
        {
            // A UserId of zero or less returns false at once. In that case the Object and
            // BaseDetail are left as they were and no query runs.
            if (User.UserId <= 0)
                return false;

            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Loads every live name/value pair the caller has for this object in one query.
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select SettingName,SettingValue from UserSettings where (UserId=" + User.UserId.ToString() + ")and(ObjectId=" + Object.ObjectId.ToString() + ")and(Deleted=0)"))
                {
                    // Object.UserSetting is replaced only when at least one row exists. With no
                    // rows, any collection already on the object is kept and still applied below.
                    if (!AdvData.Empty())
                    {
                        // A fresh collection is created for each load, so rows from an earlier
                        // load do not mix with the new ones.
                        Object.UserSetting = new UserSettings();
                        // Names are added in the order the reader returns them. How a repeated
                        // name is handled is up to UserSettings.Add.
                        while (AdvData.Read())
                            Object.UserSetting.Add(AdvData["SettingName"].ToString(), AdvData["SettingValue"].ToString());
                    }
                }
            }
            // 更新型態資料
            if (Object.UserSetting != null)
            {
                // 預設查詢資料
                if (!Object.UserSetting.IsNullOrEmpty(0, "Default"))
                {
                    // The "Default" option is parsed as JSON using the user's number format, and
                    // any parse error output is discarded. A value that parses to null or to an
                    // empty list adds nothing.
                    using (JsonList JsonList = JsonParser.Parser(Object.UserSetting[0, "Default"].ToString(), User.NumberFormat(RunOption), out _))
                    {
                        // Default entries are appended to BaseDetail before Filter entries, so
                        // when both exist, BaseDetail ends up holding the defaults first and then
                        // the filters.
                        if (JsonList != null && JsonList.Count > 0)
                            BaseDetail.Append(JsonList);
                    }
                }
                // 查詢過瀘條件
                if (Object.UserSetting["Filter"] != null && !string.IsNullOrEmpty(Object.UserSetting["Filter"].ToString()))
                {
                    // The "Filter" option is read through the single-argument indexer, unlike
                    // "Default". It is checked for null and empty text before parsing.
                    using (JsonList JsonList = JsonParser.Parser(Object.UserSetting["Filter"].ToString(), User.NumberFormat(RunOption), out _))
                    {
                        if (JsonList != null && JsonList.Count > 0)
                            BaseDetail.Append(JsonList);
                    }
                }
                // 顯示條件
                if (Object.UserSetting["Show"] != null && !string.IsNullOrEmpty(Object.UserSetting["Show"].ToString()) && Object.Items != null && Object.Items.Count > 0)
                {
                    // "Show" is applied only when the object has items. Each parsed entry is
                    // matched to an object item by its Name, and entries whose name matches no
                    // item are skipped.
                    using (JsonList JsonList = JsonParser.Parser(Object.UserSetting["Show"].ToString(), User.NumberFormat(RunOption), out _))
                    {
                        if (JsonList != null && JsonList.Count > 0)
                        {
                            // Each attribute is optional and applied on its own. If Width is
                            // "120", ItemWidth becomes 120m. If Width is "abc", TryParse fails and
                            // the old width stays. The same holds for Order and ItemTabIndex.
                            foreach (JsonItem JsonItem in JsonList)
                            {
                                ObjectItem Item = Object.Items[JsonItem.Name];
                                if (Item != null)
                                {
                                    // 是否顯示
                                    if (JsonItem.Items["Hidden"] != null)
                                        Item.ItemIsHidden = Code.CheckBoolean(JsonItem.Items["Hidden"].ToString());
                                    // 欄位寬度
                                    if (JsonItem.Items["Width"] != null && decimal.TryParse(JsonItem.Items["Width"].ToString(), out decimal Width))
                                        Item.ItemWidth = Width;
                                    // TabIndex
                                    if (JsonItem.Items["Order"] != null && int.TryParse(JsonItem.Items["Order"].ToString(), out int Order))
                                        Item.ItemTabIndex = Order;
                                }
                            }
                        }
                    }
                }
            }
            // Returns true whenever the user id is positive, even when no option rows existed or
            // parsing yielded nothing.
            return true;
        }
        //***********************************
        // 讀取個人化選項參數
        //***********************************
        public static SqlResult LoadUserSetting(AdvUser User, RunOption RunOption, int ObjectId, string SettingName)
        {
            // This overload fetches the same scalar as GetUserSetting, but builds the SQL through
            // AdvSql instead of concatenating it. Values are passed with field types, so AdvSql
            // handles the quoting and formatting.
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "UserSettings"))
            {
                // Output names the single column the generated SELECT returns. The same name is
                // passed to ExecSQLScaler below to pick the scalar out.
                Sql.Output = "SettingValue";
                Sql.Append("SettingName", SettingName, FieldType.Text, "=");
                Sql.Append("UserId", User.UserId, FieldType.Number, "=");
                Sql.Append("ObjectId", ObjectId, FieldType.Number, "=");
                // No operator is given for Deleted, unlike the three conditions above. Whatever
                // default comparison AdvSql applies is used here.
                Sql.Append("Deleted", false, FieldType.Boolean);
                // 必須有SmartPlatform的權限
                return Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "SettingValue");
            }
        }
        //**********************
        // Load
        // 讀取資料表功能資料
        //**********************
        public static AdvData Load(AdvUser User, RunOption RunOption, string UserSettingId)
        {
            // If the text is not a valid long, TryParse leaves Id at 0, and the query then asks
            // for UserSettingId=0.
            long.TryParse(UserSettingId, out long Id);
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // The AdvData is returned to the caller, who owns it and must dispose it. Only the
                // SqlOption is disposed here.
                return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * " +
                    "from UserSettings where (UserSettingId=" + Id.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Returns all of one user's live options that are either global (ProgramId=0) or belong to
        /// this program, ordered by ascending UserSettingId. Text that cannot be parsed as a user
        /// id becomes 0.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, string UserId)
        {
            long.TryParse(UserId, out long Id);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Both global and program rows come back with the same columns, so callers tell
                // them apart by the ProgramId value.
                return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * " +
                    "from UserSettings where (Deleted=0)and(UserId=" + Id.ToString() +
                    ")and((ProgramId=0)or(ProgramId=" + ProgramId.ToString() + ")) Order by UserSettingId");
            }
        }
        //**************************
        // Save
        // 儲存個人化選項資料
        //**************************
        public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Writes a row built from caller-supplied parameters. Unlike SaveUserSetting, the
                // upsert choice depends only on whether BaseDetail carries a UserSettingId, not on
                // a database lookup.
                using (JsonList JsonList = new JsonArray())
                {
                    // Each value is read with ToString straight from BaseDetail, so every listed
                    // key is read by this method.
                    JsonList.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Number);
                    JsonList.Add("ObjectId", BaseDetail["ObjectId"].ToString(), FieldType.Number);
                    JsonList.Add("ProgramId", BaseDetail["ProgramId"].ToString(), FieldType.Number);
                    JsonList.Add("SettingPlatform", BaseDetail["SettingPlatform"].ToString(), FieldType.Text);
                    JsonList.Add("SettingName", BaseDetail["SettingName"].ToString(), FieldType.Text);
                    JsonList.Add("SettingValue", BaseDetail["SettingValue"].ToString(), FieldType.Text);
                    // Deleted is sent as "0" typed Boolean, whereas SaveUserSetting sends "false".
                    // Both forms go through the same FieldType.Boolean path.
                    JsonList.Add("Deleted", "0", FieldType.Boolean);
                    // 必要欄位
                    if (!string.IsNullOrEmpty(BaseDetail["UserSettingId"].ToString()))
                    {
                        // 必要欄位
                        JsonList.Add("UserSettingId", BaseDetail["UserSettingId"].ToString(), FieldType.Keys);
                        // A supplied key becomes the row key and the update is sent. With no key,
                        // the same field list is inserted and a new identity is produced.
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
                    }
                    else
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
                }
            }
        }
        //**************************************
        // Load (搜尋或Filter使用）
        //**************************************
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
        {
            // 使用User的Business執行
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.SqlPaging, Sql.Create());
        }
        //***********************
        // HasSetting
        // 程式是否有設定參數
        //***********************
        public static SqlResult HasSetting(AdvUser User, RunOption RunOption, int ProgramId)
        {
            // Application.ReadyQuery is checked first. If the platform query is not ready, the
            // method returns NoOpen with code -1 instead of running the count.
            if (Application.ReadyQuery(User, RunOption))
            {
                // 必須有SmartPlatform的權限
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    // Counts live option rows for the program across all users. The scalar is read
                    // by its alias ACount.
                    return Application.Query.ExecSQLScaler(User, RunOption, SqlOption,
                        "Select Count(1)as ACount From UserSettings where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)", "ACount");
                }
            }
            else
                return new SqlResult(ResultType.NoOpen, -1, "Cannot open Database");
        }
    }
    //****************************************
    // 啟始頁物件
    //****************************************
    public static class UserStartHandler
    {
        /// <summary>
        /// Upserts one start-page row for a GroupId and BusinessId pair. The GroupId is stored in
        /// the UserId column, and the same pair is what CheckStart uses to find an existing row.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, int GroupId, int BusinessId, GroupStart Start)
        {
            using (JsonList JsonList = new JsonArray())
            {
                // Every GroupStart field is copied into the field list with its field type, and
                // the row is always written as live.
                JsonList.Add("UserId", GroupId, FieldType.Number);
                JsonList.Add("BusinessId", BusinessId, FieldType.Number);
                // StartAction
                JsonList.Add("StartAction", Start.StartAction, FieldType.Text);
                // StartLogin
                JsonList.Add("StartLogin", Start.StartLogin, FieldType.Text);
                // StartProgram
                JsonList.Add("StartProgram", Start.StartProgram, FieldType.Number);
                // StartAppProgram
                JsonList.Add("StartAppProgram", Start.StartAppProgram, FieldType.Number);
                // StartProgramPage
                JsonList.Add("StartProgramPage", Start.StartProgramPage, FieldType.Text);
                // StartAppProgramPage
                JsonList.Add("StartAppProgramPage", Start.StartAppProgramPage, FieldType.Text);
                // StartBusiness
                JsonList.Add("StartBusiness", Start.StartBusiness, FieldType.Number);
                // StartAppBusiness
                JsonList.Add("StartAppBusiness", Start.StartAppBusiness, FieldType.Number);
                // StartBusinessPage
                JsonList.Add("StartBusinessPage", Start.StartBusinessPage, FieldType.Text);
                // StartAppBusinessPage
                JsonList.Add("StartAppBusinessPage", Start.StartAppBusinessPage, FieldType.Text);
                // StartKeyActive
                JsonList.Add("StartKeyActive", Start.StartKeyActive, FieldType.Boolean);
                // StartKeyTime
                JsonList.Add("StartKeyTime", Start.StartKeyTime, FieldType.Number);
                // StartService
                JsonList.Add("StartService", Start.StartService, FieldType.Text);
                // StartBegin
                JsonList.Add("StartBegin", Start.StartBegin, FieldType.Text);
                // StartSecurity
                JsonList.Add("StartSecurity", Start.StartSecurity, FieldType.Text);
                // StartNotification
                JsonList.Add("StartNotification", Start.StartNotification, FieldType.Text);
                // The key field is not added yet. Only the update branch below appends it, once
                // CheckStart has found one.
                JsonList.Add("Deleted", "0", FieldType.Boolean);
                // 必須有SmartPlatform的權限
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    // CheckStart runs inside this method, so the row can exist or not at the
                    // moment of the save. Whichever it finds decides between update and insert.
                    if (CheckStart(User, RunOption, GroupId, BusinessId, out string UserStartId))
                    {
                        // 必要欄位
                        JsonList.Add("UserStartId", UserStartId, FieldType.Keys);
                        // The update uses the found UserStartId as the key and rewrites every
                        // start field listed above.
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserStarts", JsonList, "UserStartId");
                    }
                    else
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "UserStarts", JsonList, "UserStartId");
                }
            }
        }
        //**********************
        // CheckStart
        // 檢查啟始頁資料
        //**********************
        public static bool CheckStart(AdvUser User, RunOption RunOption, int GroupId, int BusinessId, out string UserStartId)
        {
            // Looks up the live UserStarts key for a BusinessId and a value in the UserId column.
            // It returns true and sets UserStartId when a key is found. Otherwise it returns
            // false, with UserStartId holding the empty text.
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "UserStarts"))
            {
                Sql.Output = "UserStartId";
                Sql.Append("BusinessId", BusinessId, FieldType.Number, "=");
                // The group id argument is compared with the UserId column, which matches how Save
                // stores it.
                Sql.Append("UserId", GroupId, FieldType.Number, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                // 必須有SmartPlatform的權限
                UserStartId = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "UserStartId").Result.ToString();
                // The out value is assigned before this test, so callers get the id text whether
                // or not a row was found.
                return !string.IsNullOrEmpty(UserStartId);
            }
        }
        //********************
        // Get
        // 取得資料表的物件
        //********************
        public static GroupStart Get(AdvUser User, RunOption RunOption, int GroupId, int BusinessId)
        {
            // The lookup passes 0 for the UserId column, so only the BusinessId decides which
            // start row is found. The row is then loaded in full by its key.
            if (CheckStart(User, RunOption, 0, BusinessId, out string UserStartId))
                return Get(User, RunOption, UserStartId);
            // Null is returned when no live start row exists for that business.
            return null;
        }
        //**********************
        // Get
        // 取得入口啟始頁物件
        //**********************
        public static GroupStart Get(AdvUser User, RunOption RunOption, string UserStartId)
        {
            // Text that is not a valid number parses to 0, and the query then looks for
            // UserStartId=0.
            long.TryParse(UserStartId, out long Id);
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Only the first row is used. It is turned into a detail list and passed to the
                // GroupStart constructor.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select * from UserStarts where (Deleted=0)and(UserStartId=" + Id.ToString() + ")"))
                {
                    // No row yields null. The reader is disposed either way.
                    if (Data.Read())
                        return new GroupStart(Data.RowToDetail());
                }
            }
            // Reached both when the id matches nothing and when the row is flagged as deleted.
            return null;
        }
        //**************************
        // Load
        // 讀取資料表功能資料
        //**************************
        public static AdvData Load(AdvUser User, RunOption RunOption, long GroupId)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Returns at most one live start row whose UserId column equals GroupId. The
                // caller owns the returned AdvData.
                return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * " +
                    "From UserStarts where (UserId=" + GroupId.ToString() + ")and(Deleted=0)");
            }
        }
        //***************************
        // Loads
        // 讀取全部的啟始資料
        //***************************
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Returns every live start row for all groups and businesses, with no filter.
                return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * " +
                    "from UserStarts where (Deleted=0)");
            }
        }
    }
    //****************************
    // UserTaskHandler
    // 用戶排程處理物件
    //****************************
    public static class UserTaskHandler
    {
        /// <summary>
        /// Builds a UserTasks collection for the caller. Each row becomes a UserTask constructed
        /// from the row's detail. Null, not an empty collection, means the caller has no live
        /// tasks.
        /// </summary>
        public static UserTasks GetTasks(AdvUser User, RunOption RunOption)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Only the caller's own rows are read, because UserId comes from User, not from an
                // argument.
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * " +
                    "from UserTasks where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                {
                    // The collection is created only after Empty() reports rows, so callers must
                    // check for null before enumerating.
                    if (!AdvData.Empty())
                    {
                        UserTasks Tasks = new UserTasks();
                        while (AdvData.Read())
                            Tasks.Add(new UserTask(User, RunOption, AdvData.RowToDetail()));
                        return Tasks;
                    }
                }
            }
            return null;
        }
        //*******************
        // GetTask
        // 讀取某類型的排程
        //*******************
        public static UserTasks GetTask(AdvUser User, RunOption RunOption, TaskType TaskType)

        {
            // Same shape as GetTasks, with one extra filter: the TaskType enum is compared by its
            // integer value.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * " +
                    "from UserTasks where (UserId=" + User.UserId.ToString() + ")" +
                    "and(TaskType=" + ((int)TaskType).ToString() + ")and(Deleted=0)"))
                {
                    // Null again means no live tasks of this type, so a missing type and a missing
                    // user both look the same to the caller.
                    if (!AdvData.Empty())
                    {
                        UserTasks Tasks = new UserTasks();
                        while (AdvData.Read())
                            Tasks.Add(new UserTask(User, RunOption, AdvData.RowToDetail()));
                        return Tasks;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Saves a task header and then its items. The header goes through the SpSaveUserTask
        /// stored procedure, and items are saved only when that call reports ResultType.Result.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, UserTask Task)
        {
            // A null task returns an Error result with code -1 and the text "Task is Null". No
            // database call is made.
            if (Task != null)
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    using (JsonList JsonList = new JsonArray())
                    {
                        // The key is always sent, for new tasks and existing ones alike. How an
                        // insert is told apart from an update is up to the stored procedure.
                        JsonList.Add("UserTaskId", Task.UserTaskId, FieldType.Keys);
                        JsonList.Add("UserId", Task.UserId, FieldType.Number);
                        JsonList.Add("TaskCode", Task.TaskCode, FieldType.Text);
                        JsonList.Add("TaskName", Task.TaskName, FieldType.Text);
                        JsonList.Add("TaskType", (int)Task.TaskType, FieldType.Number);
                        // Start and end times are sent only when they have values, so the
                        // procedure receives no field at all for a missing date.
                        if (Task.TaskStart.HasValue) JsonList.Add("TaskStart", Task.TaskStart, FieldType.DateTime);
                        if (Task.TaskEnd.HasValue) JsonList.Add("TaskEnd", Task.TaskEnd, FieldType.DateTime);
                        SqlResult SqlResult = Application.Query.RunPro(User, RunOption, SqlOption, "SpSaveUserTask", JsonList);
                        // Any result other than Result is returned as-is, and the items are not
                        // touched.
                        if (SqlResult.ResultType == ResultType.Result)
                            return SaveItems(User, RunOption, Task, Task.Items);
                        return SqlResult;
                    }
                }
            }
            return new SqlResult(ResultType.Error, -1, "Task is Null");
        }
        //*****************
        // SaveItems
        // 儲存排程項目
        //*****************
        public static SqlResult SaveItems(AdvUser User, RunOption RunOption, UserTask Task, UserTaskItems TaskItems)
        {
            // 必須有SmartPlatform的權限
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Saves each item through SpSaveUserTaskItem, one call per item. The loop stops at
                // the first call that does not return Result and hands that failure back.
                SqlResult SqlResult = new SqlResult();
                foreach (UserTaskItem TaskItem in TaskItems)
                {
                    using (JsonList JsonList = new JsonArray())
                    {
                        // Each item carries its own key and its parent's UserTaskId, so it is
                        // written against the header saved just before.
                        JsonList.Add("UserTaskItemId", TaskItem.UserTaskItemId, FieldType.Keys);
                        JsonList.Add("UserTaskId", Task.UserTaskId, FieldType.Number);
                        JsonList.Add("ItemName", TaskItem.ItemName, FieldType.Text);
                        JsonList.Add("ItemAction", TaskItem.ItemAction, FieldType.Text);
                        JsonList.Add("ItemOption", TaskItem.ItemOption, FieldType.Text);
                        SqlResult = Application.Query.RunPro(User, RunOption, SqlOption, "SpSaveUserTaskItem", JsonList);
                        // Items saved before a failure are not rolled back here. A failure on the
                        // third item leaves the first two written.
                        if (SqlResult.ResultType != ResultType.Result) return SqlResult;
                    }
                }
                // Reached only when every item succeeded, or when there were no items. The last
                // result, or a new SqlResult for an empty list, is then marked as Result.
                SqlResult.ResultType = ResultType.Result;
                return SqlResult;
            }
        }
    }
    //****************************************
    // ZoneHandler
    // Zone的處理物件
    //****************************************
    public static class ZoneHandler
    {
        //***********************
        // Initial
        // 設定相關可用值
        //***********************
        public static void Initial()
        {
            // Name,GMT, Daylighting
            Application.Zones.Add(1, "International Date Line West", "", "", false, -12);
            // Each entry passes an id from 1 to 82, a display name, two texts, a daylight-saving
            // flag and the offset from GMT in hours.
            Application.Zones.Add(2, "Midway Island, Samoa", "", "", false, -11);
            Application.Zones.Add(3, "Hawaii", "", "", false, -10);
            Application.Zones.Add(4, "Alaska", "", "", true, -9);
            Application.Zones.Add(5, "Pacific Time (US & Canada)", "", "", true, -8);
            Application.Zones.Add(6, "Tijuana, Baja California", "", "", true, -8);
            Application.Zones.Add(7, "Arizona", "", "GMT - 07:00", false, -7);
            Application.Zones.Add(8, "Chihuahua, La Paz, Mazatlan", "", "GMT - 07:00", true, -7);
            Application.Zones.Add(9, "Mountain Time (US & Canada)", "", "GMT - 07:00", true, -7);
            Application.Zones.Add(10, "Central America", "", "GMT - 06:00", false, -6);
            Application.Zones.Add(11, "Central Time (US & Canada)", "", "GMT - 06:00", true, -6);
            Application.Zones.Add(12, "Guadalajara, Mexico City, Monterrey", "", "GMT - 06:00", true, -6);
            Application.Zones.Add(13, "Saskatchewan", "", "GMT - 06:00", false, -6);
            Application.Zones.Add(14, "Bogota, Lima, Quito, Rio Branco", "", "GMT - 05:00", false, -5);
            Application.Zones.Add(15, "Eastern Time (US & Canada)", "", "GMT - 05:00", true, -5);
            Application.Zones.Add(16, "Indiana(East)", "", "GMT - 05:00", true, -5);
            Application.Zones.Add(17, "Atlantic Time (Canada)", "", "GMT - 04:00", true, -4);
            Application.Zones.Add(18, "Caracas, La Paz", "", "GMT - 04:00", false, -4);
            Application.Zones.Add(19, "Manaus", "", "GMT - 04:00", false, -4);
            Application.Zones.Add(20, "Santiago", "", "GMT - 04:00", true, -4);
            // Offsets can be fractional. Here -3.5 stands for three and a half hours behind GMT,
            // and later entries use 5.5, 5.75 and 9.5.
            Application.Zones.Add(21, "Newfoundland", "", "GMT - 03:30", true, -3.5);
            Application.Zones.Add(22, "Brasilia", "", "GMT - 03:00", true, -3);
            Application.Zones.Add(23, "Buenos Aires, Georgetown", "", "GMT - 03:00", false, -3);
            Application.Zones.Add(24, "Greenland", "", "GMT - 03:00", true, -3);
            Application.Zones.Add(25, "MonteExercise", "", "GMT - 03:00", true, -3);
            Application.Zones.Add(26, "Mid - Atlantic", "", "GMT - 02:00", true, -2);
            Application.Zones.Add(27, "Cape Verde Is.", "", "GMT - 01:00", false, -1);
            Application.Zones.Add(28, "Azores", "", "GMT - 01:00", true, -1);
            Application.Zones.Add(29, "Casablanca, Monrovia, Reykjavik", "", "", false, 0);
            Application.Zones.Add(30, "Greenwich Mean Time: Dublin, Edinburgh, Lisbon, London", "", "", true, 0);
            Application.Zones.Add(31, "Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna", "", "GMT + 01:00", true, 1);
            Application.Zones.Add(32, "Belgrade, Bratislava, Budapest, Ljubljana, Prague", "", "GMT + 01:00", true, 1);
            Application.Zones.Add(33, "Brussels, Copenhagen, Madrid, Paris", "", "GMT + 01:00", true, 1);
            Application.Zones.Add(34, "Sarajevo, Skopje, Warsaw, Zagreb", "", "GMT + 01:00", true, 1);
            Application.Zones.Add(35, "West Central Africa", "", "GMT + 01:00", true, 1);
            Application.Zones.Add(36, "Amman", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(37, "Athens, Bucharest, Istanbul", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(38, "Beirut", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(39, "Cairo", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(40, "Harare, Pretoria", "", "GMT + 02:00", false, 2);
            Application.Zones.Add(41, "Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(42, "Jerusalem", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(43, "Minsk", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(44, "Windhoek", "", "GMT + 02:00", true, 2);
            Application.Zones.Add(45, "Kuwait, Riyadh, Baghdad", "", "GMT + 03:00", false, 3);
            Application.Zones.Add(46, "Moscow, St.Petersburg, Volgograd", "", "GMT + 03:00", true, 3);
            Application.Zones.Add(47, "Nairobi", "", "GMT + 03:00", false, 3);
            Application.Zones.Add(48, "Tbilisi", "", "", false, 3);
            Application.Zones.Add(49, "Tehran", "", "", true, 3.5);
            Application.Zones.Add(50, "Abu Dhabi, Muscat", "", "", false, 4);
            Application.Zones.Add(51, "Baku", "", "", true, 4);
            Application.Zones.Add(52, "Yerevan", "", "", true, 4);
            Application.Zones.Add(53, "Kabul", "", "", false, 4.5);
            Application.Zones.Add(54, "Yekaterinburg", "", "", true, 5);
            Application.Zones.Add(55, "Islamabad, Karachi, Tashkent", "", "", false, 5);
            Application.Zones.Add(56, "Sri Jayawardenapura", "", "", false, 5.5);
            Application.Zones.Add(57, "Chennai, Kolkata, Mumbai, New Delhi", "", "", false, 5.5);
            // 5.75 hours is 345 minutes, which Minute turns into an exact whole number of minutes.
            Application.Zones.Add(58, "Kathmandu", "", "", false, 5.75);
            Application.Zones.Add(59, "Almaty, Novosibirsk", "", "", true, 6);
            Application.Zones.Add(60, "Astana, Dhaka", "", "", false, 6);
            Application.Zones.Add(61, "Yangon(Rangoon)", "", "", false, 6.5);
            Application.Zones.Add(62, "Bangkok, Hanoi, Jakarta", "", "", false, 7);
            Application.Zones.Add(63, "Krasnoyarsk", "", "", true, 7);
            Application.Zones.Add(64, "Beijing, Chongqing, Hong Kong, Urumqi", "", "", false, 8);
            Application.Zones.Add(65, "Kuala Lumpur, Singapore", "", "", false, 8);
            Application.Zones.Add(66, "Irkutsk, Ulaan Bataar", "", "", false, 8);
            Application.Zones.Add(67, "Perth", "", "", false, 8);
            Application.Zones.Add(68, "Taipei", "", "", false, 8);
            Application.Zones.Add(69, "Osaka, Sapporo, Tokyo", "", "", false, 9);
            Application.Zones.Add(70, "Seoul", "", "", false, 9);
            Application.Zones.Add(71, "Yakutsk", "", "", true, 9);
            Application.Zones.Add(72, "Adelaide", "", "GMT + 09:30", false, 9.5);
            Application.Zones.Add(73, "Darwin", "", "GMT + 09:30", false, 9.5);
            Application.Zones.Add(74, "Brisbane", "", "", false, 10);
            Application.Zones.Add(75, "Canberra, Melbourne, Sydney", "", "", true, 10);
            Application.Zones.Add(76, "Hobart", "", "", true, 10);
            Application.Zones.Add(77, "Guam, Port Moresby", "", "", false, 10);
            Application.Zones.Add(78, "Vladivostok", "", "", true, 10);
            Application.Zones.Add(79, "Magadan, Solomon Is., New Caledonia", "", "", true, 11);
            Application.Zones.Add(80, "Auckland, Wellington", "", "", true, 12);
            Application.Zones.Add(81, "Fiji, Kamchatka, Marshall Is.", "", "", false, 12);
            Application.Zones.Add(82, "Nuku'alofa", "", "", false, 13);
        }
        //*****************
        // ToData
        // 轉換為AdvData
        //*****************
        public static AdvData ToData(AdvUser User, RunOption RunOption, Zones ZoneList)
        {
            // Turns a Zones collection into an AdvData table, one row per zone. The row number
            // starts at 0 and is stored as "index", while "Id" keeps the zone's own id.
            int Index = 0;
            // The AdvData is created outside the try block, so it is returned even when an
            // exception occurs.
            AdvData AdvData = new AdvData();
            try
            {
                foreach (Zone Zone in ZoneList)
                {
                    // 建立Row
                    AdvDataRow AdvDataRow = new AdvDataRow();
                    // 把資料寫入DataRow
                    AdvDataRow.Add("index", Index);
                    AdvDataRow.Add("Id", Zone.Id);
                    AdvDataRow.Add("Name", Zone.Name);
                    AdvDataRow.Add("Title", Zone.DisplayName);
                    AdvDataRow.Add("Iso", Zone.IsoName);
                    // "Iso" and "Code" both take IsoName, so the two columns always hold the same
                    // value.
                    AdvDataRow.Add("Code", Zone.IsoName);
                    // The daylight flag and the GMT offset are stored as text, formatted by their
                    // own ToString.
                    AdvDataRow.Add("DaylightTime", Zone.DaylightTime.ToString());
                    AdvDataRow.Add("GMTTime", Zone.GMTTime.ToString());
                    AdvData.Table.Add(AdvDataRow);
                    Index++;
                }
                // The result is marked successful only after every zone has been added.
                AdvData.SqlResult.ResultType = ResultType.Result;
            }
            catch (Exception e)
            {
                // A failure is logged with the ErrorConvertData message and the exception text.
                // The result then becomes NoOpen with code -1, and any rows added before the
                // failure stay in the table.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.NoOpen, "", Application.Message(Messages.ErrorConvertData), e.Message);
                AdvData.SqlResult = new SqlResult(ResultType.NoOpen, -1, e.Message);
            }
            return AdvData;
        }
        //*****************
        // Minute
        // 與系統時區的時差
        //*****************
        public static TimeSpan Minute(Zone Zone)
        {
            // The gap is found as the difference in hours times 60, converted to whole minutes.
            // For a zone at 5.75 and a system zone at 8: 60 × (5.75 − 8) = -135, which gives a
            // TimeSpan of -2:15. Zones ahead of the system zone give positive spans.
            return new TimeSpan(0, Convert.ToInt32(60 * (Zone.GMTTime - Application.Zone.GMTTime)), 0);
        }
    }
    /// <summary>
    /// Describes the Application table in schema dbo as a list of typed fields. ApplicationId is
    /// marked as the identity column with ItemIdentity = 1.
    /// </summary>
    public class ApplicationModel : PlatformModel
    {
        public ApplicationModel()
        {
            // The model is marked as a table, as opposed to any other DataModelType.
            ModelType = DataModelType.Table;
            // Model
            ModelName = "Application";
            ModelSchema = "dbo";
            // The boolean argument is false only for the identity field. Every other field here
            // passes true.
            Add("ApplicationId", FieldType.Number, false).ItemIdentity = 1;
            Add("ApplicationCode", FieldType.Asc, true);
            // For Text fields, the number is the declared length. Here names and titles get 50,
            // the version 15 and the slogon 150.
            Add("ApplicationName", FieldType.Text, 50, true);
            Add("ApplicationTitle", FieldType.Text, 50, true);
            Add("ApplicationVersion", FieldType.Text, 15, true);
            Add("ApplicationSlogon", FieldType.Text, 150, true);
            // Version is a Timestamp field, and the table carries the same Deleted flag that the
            // handlers above filter on.
            Add("Version", FieldType.Timestamp, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    //**************************************
    // ApplicationBeginModel
    // 出口進入點啟動視窗資料表
    //**************************************
    internal class ApplicationBeginModel : PlatformModel
    {
        /// <summary>
        /// Describes the ApplicationBegins table in schema dbo, with ApplicationBeginId as the
        /// identity column. It is internal, so it is usable only inside this assembly.
        /// </summary>
        public ApplicationBeginModel()
        {
            ModelType = DataModelType.Table;
            // Model
            ModelSchema = "dbo";
            ModelName = "ApplicationBegins";
            // The identity is set on the field that Add returns, in the same statement that adds
            // it.
            Add("ApplicationBeginId", FieldType.Number, false).ItemIdentity = 1;
            Add("LanguageId", FieldType.Number, true);
            Add("LanguageActive", FieldType.Boolean, true);
            Add("BeginCode", FieldType.Asc, true);
            Add("BeginName", FieldType.Text, 100, true);
            Add("BeginTitle", FieldType.Text, 100, true);
            // 啟動的程式
            Add("BeginProgram", FieldType.Number, true);
            Add("BeginThemes", FieldType.Text, 20, true);
            Add("BeginPage", FieldType.Text, 100, true);
            // Meta 資訊
            Add("BeginGenerator", FieldType.Text, 100, true);
            Add("BeginDescription", FieldType.Text, 1000, true);
            Add("BeginKeywords", FieldType.Text, 1000, true);
            Add("BeginStatistics", FieldType.Text, 1000, true);
            Add("BeginRobots", FieldType.Text, 20, true);
            Add("BeginEditor", FieldType.Text, 20, true);
            Add("BeginAccess", FieldType.Text, 20, true);
            // Each Is…Tag field is a Boolean column, one per page tag.
            Add("IsViewPortTag", FieldType.Boolean, true);
            Add("IsCompatibleEdge", FieldType.Boolean, true);
            Add("IsBaseTag", FieldType.Boolean, true);
            Add("IsCanonicalTag", FieldType.Boolean, true);
            Add("IsShortLinkTag", FieldType.Boolean, true);
            Add("IsKeywordTag", FieldType.Boolean, true);
            Add("IsLanguageTag", FieldType.Boolean, true);
            Add("IsRssTag", FieldType.Boolean, true);
            Add("IsCompatibleHTML5", FieldType.Boolean, true);
            Add("IsSearchTag", FieldType.Boolean, true);
            Add("IsOpenGraphTag", FieldType.Boolean, true);
            Add("IsTwitterTag", FieldType.Boolean, true);
            Add("IsGooglePlusTag", FieldType.Boolean, true);
            // SaveDate, the Version timestamp and Deleted close the field list, in the same order
            // as the other platform models.
            Add("SaveDate", FieldType.DateTime, true);
            Add("Version", FieldType.Timestamp, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
}
