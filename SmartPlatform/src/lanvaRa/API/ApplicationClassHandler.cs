/*
 * Reads and writes rows of the ApplicationClasses table in the platform database through
 * Application.Query, and converts ApplicationClass objects to and from Json. Lookups build their
 * filter with AdvSql or a SQL string, run it, and turn only the first row read into an
 * ApplicationClass, returning null when no row comes back. Save inserts or updates depending on
 * whether the class already has a positive id, and after a successful write it re-runs
 * ApplicationInitial.InitialApplicationClass so the running application picks up the change.
 * Delete removes by identity and does not re-run that initialisation. The Json helpers never touch
 * the database.
 */
using System;
using System.Linq;
namespace lanvaRa.API
{
    /// <summary>
    /// ApplicationClass Handler
    /// Database object ApplicationClasses
    /// </summary>
    public static class ApplicationClassHandler
    {
        /// <summary>
        /// Delete by applicationClassId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ApplicationClassId"> int</param>
        /// <returns> SqlResult</returns>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationClassId)
        {
            // Starts as an empty SqlResult; the value returned is the one ProDelete reports, which
            // replaces it.
            SqlResult _result = new SqlResult();
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList _parameter = new JsonArray())
                {
                    // The id goes in as an Identity field, so ProDelete can match it against the
                    // key column named in its last argument.
                    _parameter.Add("ApplicationClassId", ApplicationClassId, FieldType.Identity);
                    // The same key name is passed as the final argument, so the delete is keyed on
                    // ApplicationClassId and removes at most the row with that id.
                    _result = Application.Query.ProDelete(User, RunOption, _option, "ApplicationClasses", _parameter, "ApplicationClassId");
                }
            }
            return _result;
        }
        /// <summary>
        /// Search by classCode
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="classCode"> string</param>
        /// <returns> ApplicationClass</returns>
        public static ApplicationClass GetByCode(AdvUser User, RunOption RunOption, string classCode)
        {
            // AdvSql targets ApplicationClasses on the platform source and supplies both the
            // SqlOption and the generated statement for ExecSQL.
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationClasses"))
            {
                // Each Append adds one condition, here an exact match on ClassCode, and the next
                // adds Deleted = false, so rows marked Deleted are never returned.
                _select.Append("ClassCode", classCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    // Only the first row is read; if several live rows share the code, the others
                    // are ignored.
                    if (_data.Read()) return new ApplicationClass(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Search by applicationClassName
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ClassName"> string</param>
        /// <returns> ApplicationClass</returns>
        public static ApplicationClass GetByName(AdvUser User, RunOption RunOption, string ClassName)
        {
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationClasses"))
            {
                _select.Append("ClassName", ClassName, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    // Same shape as GetByCode but matching ClassName; a name shared by two live
                    // rows yields whichever row the database returns first.
                    if (_data.Read()) return new ApplicationClass(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Load data by applicationClassId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationClassId">string</param>
        /// <returns> ApplicationClass</returns>
        public static ApplicationClass LoadById(AdvUser User, RunOption RunOption, string ApplicationClassId)
        {
            // A string that does not parse leaves _id at 0, so "12" queries id 12 while "abc" or
            // null queries id 0.
            int.TryParse(ApplicationClassId, out int _id);
            // The id is rebuilt from the parsed int rather than the raw string, so only digits and
            // a sign reach the SQL text.
            string _sql = "Select * from ApplicationClasses where ApplicationClassId=" + _id.ToString() + " and Deleted=0";
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // This reader is disposed here, like the other lookups.
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _option, _sql))
                {
                    if (_data.Read())
                        return new ApplicationClass(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Load data by applicationClassId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationClassId">string</param>
        /// <returns> AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption, string ApplicationClassId)
        {
            // Parsing works as in LoadById: unparsable input becomes 0.
            int.TryParse(ApplicationClassId, out int _id);
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Unlike LoadById, this query has no Deleted filter, so rows marked Deleted are
                // returned as well; the caller owns the returned AdvData and must dispose it.
                return Application.Query.ExecSQL(User, RunOption, _option, "Select * from ApplicationClasses where ApplicationClassId=" + _id.ToString());
            }
        }
        /// <summary>
        /// Search All
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="Message">ActionMessage</param>
        /// <returns> ApplicationClasses</returns>
        public static ApplicationClasses Loads(AdvUser User, RunOption RunOption, out ActionMessage Message)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _option, "Select * from ApplicationClasses"))
                {
                    // Any result other than Success logs the SQL note and returns null, with the
                    // failure carried out through Message.
                    if (_data.SqlResult.ResultType != ResultType.Success)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Application.Message(Messages.ErrorEmptyData), "Application DataBase Error", _data.SqlResult.Note);
                        Message = new ActionMessage(_data.SqlResult);
                        return null;
                    }
                    // On success the list can be empty, which is different from the null returned
                    // on error; every row is included, with no Deleted filter.
                    ApplicationClasses _list = new ApplicationClasses();
                    while (_data.Read())
                        _list.Add(new ApplicationClass(_data.RowToDetail()));
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    return _list;
                }
            }
        }

        /// <summary>
        /// Save data ApplicationClass
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Class">ApplicationClass</param>
        /// <returns> SqlResult</returns>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationClass Class)
        {
            using (JsonList _parameter = new JsonArray())
            {
                // A missing code is filled with a new value from Code.GetGuid before the
                // parameters are built, and the object itself is changed so the caller sees the
                // code that was stored.
                if(string.IsNullOrEmpty(Class.ClassCode)) 
                {
                    Class.ClassCode = Code.GetGuid(0,"");
                }
                _parameter.Add("ClassCode", Class.ClassCode, FieldType.String);
                _parameter.Add("ClassName", Class.ClassName, FieldType.String);
                _parameter.Add("ClassTitle", Class.ClassTitle, FieldType.String);
                // Deleted is always written as false, so saving a row also clears any Deleted mark
                // it had.
                _parameter.Add("Deleted", false, FieldType.Bool);
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {
                    SqlResult _result;
                    // An id above 0 means the row exists and is updated by that key; 0 or a
                    // negative id inserts a new row.
                    if (Class.ApplicationClassId > 0)
                    {
                        _parameter.Add("ApplicationClassId", Class.ApplicationClassId, FieldType.Identity);
                        _result = Application.Query.ProUpdate(User, RunOption, _option, "ApplicationClasses", _parameter, "ApplicationClassId");
                    }
                    else
                    {
                        // On insert no id parameter is added; the key column name tells ProInsert
                        // which identity column the database fills.
                        _result = Application.Query.ProInsert(User, RunOption, _option, "ApplicationClasses", _parameter, "ApplicationClassId");
                    }
                    if (_result.ResultType == ResultType.Success)
                    {
                        // Initialisation runs only after a successful write, so a failed save
                        // leaves the application's loaded classes as they were.
                        ApplicationInitial.InitialApplicationClass(User, RunOption);
                    }
                    return _result;
                }
            }
        }
        /// <summary>
        /// ApplicationClass to Json
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="applicationClass">ApplicationClass</param>
        /// <param name="message">ActionMessage</param>
        /// <returns></returns>
        public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationClass applicationClass, out ActionMessage message)
        {
            // The database is not touched; the object's Json is marked as an Object type and
            // success is always reported.
            Json _data = applicationClass.ToJson();
            _data.Type = DataType.Object;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return _data;
        }
        /// <summary>
        /// json to ApplicationClass
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="Json">JsonList</param>
        /// <param name="Message">ActionMessage</param>
        /// <returns></returns>
        internal static ApplicationClass LoadFromJson(AdvUser user, RunOption runOption, JsonList Json, out ActionMessage Message)
        {
            // A null input is the only case that fails; any non-null JsonList is passed straight
            // to the ApplicationClass constructor.
            if (Json != null)
            {
                ApplicationClass _data = new ApplicationClass(Json);
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return _data;
            }
            // The null case returns null together with an ErrorNullValue message, so callers
            // should check Message before using the result.
            Message = new ActionMessage(ResultType.ErrorNullValue, Messages.ErrorEmptyData, "input is null");
            return null;
        }
    }
}
