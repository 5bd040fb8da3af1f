/*
 * Reads and writes the single Application record and its related collections in the platform
 * database. Open and LoadByCode turn the first row read into an ApplicationInfo. Save updates the
 * existing row if an ApplicationId can be read and inserts one otherwise, then refreshes or builds
 * Application.ApplicationInfo. Saves walks every child collection of an ApplicationInfo and hands
 * each item to its own handler's Save, gathering all results into one SqlResults. The
 * stored-procedure wrappers run task and service-log procedures through the user's business query
 * object instead of Application.Query.
 */
using System;
using System.Linq;


namespace lanvaRa.API
{
    /// <summary>
    /// Application Handler
    /// Database object Application
    /// </summary>
    public static class ApplicationHandler
    {
        /// <summary>
        /// Search All
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <returns> AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Returns every row of Application with no filter; the caller owns the AdvData and
                // must dispose it.
                return Application.Query.ExecSQL(User, RunOption, _option, "select * from Application"); 
            }
        }
        /// <summary>
        /// Search All
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <returns> ApplicationInfo</returns>
        public static ApplicationInfo Open(AdvUser User, RunOption RunOption)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Only the first row is turned into an ApplicationInfo, and there is no Deleted
                // filter, unlike LoadByCode.
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _option, "select * from Application"))
                {
                    if (_data.Read())
                        return new ApplicationInfo(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Search by ApplicationCode
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ApplicationCode"> string</param>
        /// <returns> ApplicationInfo</returns>
        public static ApplicationInfo LoadByCode(AdvUser User, RunOption RunOption, string ApplicationCode)
        {
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "Application"))
            {
                // Output replaces the select list, so the generated statement asks for at most one
                // row.
                _select.Output = "top 1 *";
                _select.Append("ApplicationCode", ApplicationCode, FieldType.String, "=");
                // Together with the code match, this keeps rows marked Deleted out of the lookup.
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                        return new ApplicationInfo(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Delete by ApplicationId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ApplicationId"> int</param>
        /// <returns> SqlResult</returns>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationId)
        {
            using (JsonList _parameter = new JsonArray())
            {
                _parameter.Add("ApplicationId", ApplicationId, FieldType.Identity);
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {
                    // Deletes by ApplicationId and does not refresh Application.ApplicationInfo
                    // afterwards.
                    return Application.Query.ProDelete(User, RunOption, _option, "Application", _parameter, "ApplicationId");
                }
            }
        }
        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Base">ApplicationInfo</param>
        /// <returns> SqlResult</returns>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationInfo Base)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList _parameter = new JsonArray())
                {
                    // A missing code is generated and written back onto Base before the parameters
                    // are built.
                    if(string.IsNullOrEmpty(Base.ApplicationCode)) 
                        Base.ApplicationCode = Code.GetGuid(0);
                    // These fields are added without an explicit FieldType, leaving the type to
                    // JsonList.Add's default.
                    _parameter.Add("ApplicationCode", Base.ApplicationCode);
                    _parameter.Add("ApplicationName", Base.ApplicationName);
                    _parameter.Add("ApplicationTitle", Base.ApplicationTitle);
                    _parameter.Add("ApplicationVersion", Base.ApplicationVersion);
                    _parameter.Add("ApplicationSlogon", Base.ApplicationSlogon);
                    _parameter.Add("Deleted", false, FieldType.Bool);
                    // The scalar query reads ApplicationId from the table with no filter, which is
                    // how Save decides whether an Application row already exists.
                    SqlResult _id = Application.Query.ExecSQLScaler(User, RunOption, _option, "select ApplicationId from Application", "ApplicationId");

                    SqlResult _result;
                    // Success means a row was found, so its id becomes the update key; any other
                    // result type, including no row, leads to an insert.
                    if (_id.ResultType == ResultType.Success)
                    {
                        // The id comes back from the scalar as an object and is passed as a
                        // string, tagged Identity so ProUpdate treats it as the key.
                        _parameter.Add("ApplicationId", _id.Result.ToString(), FieldType.Identity);
                        _result = Application.Query.ProUpdate(User, RunOption, _option, "Application", _parameter, "ApplicationId");
                    }
                    else
                    {
                        // With no existing row, a new one is inserted and the database assigns its
                        // ApplicationId.
                        _result = Application.Query.ProInsert(User, RunOption, _option, "Application", _parameter, "ApplicationId");
                    }
                    if (_result.ResultType == ResultType.Success)
                    {
                        // The record is read again into the running application's info, which
                        // keeps the classes, roles and lists that their own steps load.
                        if (Application.ApplicationInfo == null)
                            ApplicationInitial.InitialApplication(User, RunOption);
                        else
                            using (AdvData _row = Load(User, RunOption))
                                if (_row.Read()) Application.ApplicationInfo.Load(_row.RowToDetail());
                    }
                    return _result;
                }
            }
        }


        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Data">ApplicationInfo</param>
        /// <returns> SqlResult</returns>
        public static SqlResults Saves(AdvUser User, RunOption RunOption, ApplicationInfo Data)
        {
            // Saves children only; the Application row itself is not written here, and the order
            // below decides which handler runs first.
            SqlResults _results = new SqlResults();
            // Each collection is checked for null and skipped if absent, so a partly filled
            // ApplicationInfo saves only what it carries.
            ApplicationClasses _classes = Data.Classes;
            if (_classes != null)
            {
                foreach (ApplicationClass _class in _classes)
                {
                    // Each result is keyed by a readable field of the item, here the class name;
                    // each handler's Save may re-run its own initialisation step after succeeding.
                    _results.Add(_class.ClassName, ApplicationClassHandler.Save(User, RunOption, _class));
                }
            }
            ApplicationRoles _roles = Data.Roles;
            if (_roles != null)
            {
                foreach (ApplicationRole _role in _roles)
                {
                    _results.Add(_role.RoleName, ApplicationRoleHandler.Save(User, RunOption, _role));
                }
            }
            ApplicationBegins _shows = Data.Begins;
            if (_shows != null)
            {
                foreach (ApplicationBegin _show in _shows)
                {
                    // Begins are keyed by their language name, so each ApplicationBegin must carry
                    // a Language.
                    _results.Add(_show.Language.LanguageName, ApplicationBeginHandler.Save(User, RunOption, _show));
                }
            }
            FunctionList _functions = Data.Functions;
            if (_functions != null)
            {
                foreach (Function _function in _functions)
                {
                    _results.Add(_function.FunctionName, ApplicationFunctionHandler.Save(User, RunOption, _function));
                }
            }
            ApplicationSettings _settings = Data.Settings;
            if (_settings != null)
            {
                foreach (ApplicationSetting _setting in _settings)
                {
                    _results.Add(_setting.SettingName, ApplicationSettingHandler.Save(User, RunOption, _setting));
                }
            }

            ApplicationManifests _manifests = Data.Manifests;
            if (_manifests != null)
            {
                foreach (ApplicationManifest _manifest in _manifests)
                {
                    // The device enum is turned into text to serve as the key.
                    _results.Add(_manifest.ManifestDevice.ToString(), ApplicationManifestHandler.Save(User, RunOption, _manifest));
                }
            }
            ApplicationIcons _icons = Data.Icons;
            if (_icons != null)
            {
                foreach (ApplicationIcon _icon in _icons)
                {
                    // Icons are keyed by size rather than by name.
                    _results.Add(_icon.IconSize, ApplicationIconHandler.Save(User, RunOption, _icon));
                }
            }
            ApplicationParameters _parameters = Data.Parameters;
            if (_parameters != null)
            {
                foreach (ApplicationParameter _parameter in _parameters)
                {
                    _results.Add(_parameter.ParameterName, ApplicationParameterHandler.Save(User, RunOption, _parameter));
                }
            }
            ApplicationPermissions _permissions = Data.Permissions;
            if (_permissions != null)
            {
                foreach (ApplicationPermission _permission in _permissions)
                {
                    _results.Add(_permission.PermissionName, ApplicationPermissionHandler.Save(User, RunOption, _permission));
                }
            }
            return _results;
        }

        public static SqlResult SpInsertServiceLogs(AdvUser User, RunOption RunOption, JsonList SaveList)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Runs the stored procedure through the user's business query with the platform
                // source and returns its scalar result; SaveList supplies the procedure's
                // parameters.
                return User.Business(RunOption).Query().ExecProScaler(User, RunOption, _option, "SpInsertServiceLogs", SaveList);
            }
        }

        public static AdvData SpSelectTask(AdvUser User, RunOption RunOption, JsonList Param)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Returns the procedure's rows as AdvData, which the caller must dispose.
                return User.Business(RunOption).Query().ExecPro(User, RunOption, _option, "SpSelectTask", Param);
            }
        }

        public static AdvData SpSelectNextTask(AdvUser User, RunOption RunOption, JsonList Param)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // Same call pattern as SpSelectTask, but against SpSelectNextTask.
                return User.Business(RunOption).Query().ExecPro(User, RunOption, _option, "SpSelectNextTask", Param); 
            }
        }
        
        #region Json
        internal static ApplicationInfo LoadFromJson(AdvUser user, RunOption runOption, JsonList Json, out ActionMessage Message)
        {
            
            // Success is reported without checking Json, so null or incomplete input goes straight
            // to the ApplicationInfo constructor.
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return new ApplicationInfo(Json);
        }

        #endregion
    }
}
