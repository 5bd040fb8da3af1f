/*
 * Reads and writes rows of the ApplicationParameters table in the platform database and converts
 * ApplicationParameter objects to and from Json. Reads filter out rows marked Deleted, and Open
 * and Opens build objects on top of the raw readers from Load and Loads. Save is the only method
 * here that validates input: name present, name valid, not a reserved base name, code not already
 * taken and name not duplicated, in that order, stopping at the first failure. Both a successful
 * Save and a successful Delete re-run ApplicationInitial.InitialAplicationParameter so the running
 * application reloads its parameters.
 */
using System;
using System.Linq;
namespace lanvaRa.API
{
    /// <summary>
    /// ApplicationParameter Handler
    /// Database object ApplicationParameters
    /// </summary>
    public static class ApplicationParameterHandler
    {
        /// <summary>
        /// Load all
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            // With no other condition, the only filter is Deleted = false, so every live parameter
            // is returned.
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationParameters"))
            {
                _select.Append("Deleted", false, FieldType.Bool);
                return Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create());
            }
        }
        /// <summary>
        /// Load data by applicationParameterId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationParameterId"> int</param>
        /// <returns>AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ApplicationParameterId)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // The int id is written into the SQL text with a deleted filter and "top 1"; the
                // caller owns the returned reader.
                return Application.Query.ExecSQL(User, RunOption, _option, "Select top 1 * from ApplicationParameters where (ApplicationParameterId=" + ApplicationParameterId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Search by ParameterCode parameter
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ParameterCode"> string</param>
        /// <returns> ApplicationParameter</returns>
        internal static ApplicationParameter GetByCode(AdvUser User, RunOption RunOption, string ParameterCode)
        {
            // Matches on ParameterCode without "top 1"; only the first row read is turned into an
            // object.
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationParameters"))
            {
                _select.Append("ParameterCode", ParameterCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                    {
                        return new ApplicationParameter(_data.RowToDetail());
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// open data by applicationParameterId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ApplicationParameterId"> int</param>
        /// <returns> ApplicationParameter</returns>
        public static ApplicationParameter Open(AdvUser User, RunOption RunOption, int ApplicationParameterId)
        {
            // Built on Load, so a row marked Deleted or a missing id both give null.
            using (AdvData _data = Load(User, RunOption, ApplicationParameterId))
            {
                if (_data.Read())
                    return new ApplicationParameter(_data.RowToDetail());
                return null;
            }
        }
        /// <summary>
        /// Search all
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <returns> ApplicationParameters</returns>
        public static ApplicationParameters Opens(AdvUser User, RunOption RunOption)
        {
            // Always returns a list, empty when no live parameter exists.
            using (AdvData _data = Loads(User, RunOption))
            {
                ApplicationParameters _list = new ApplicationParameters();
                while (_data.Read())
                {
                    _list.Add(new ApplicationParameter(_data.RowToDetail()));
                }
                return _list;
            }
        }
        /// <summary>
        /// Save data ApplicationParameter
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationParameter">ApplicationParameter</param>
        /// <returns>SqlResult</returns>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationParameter ApplicationParameter)
        {
            // Checks stop at the first failure, and these checks return before any database call.
            if (string.IsNullOrEmpty(ApplicationParameter.ParameterName))
            {
                return new SqlResult(ResultType.WarningNullValue, User.Message(Messages.ErrorNameIsEmpty));
            }
            // Code.CheckName decides whether the name is acceptable; a rejected name gives a
            // warning result and nothing is written.
            if (!Code.CheckName(ApplicationParameter.ParameterName))
            {
                return new SqlResult(ResultType.WarningNullValue, User.Message(Messages.ErrorNameIsNotValid));
            }
            //检查是否系统保留名称；;
            if (Array.IndexOf(ObjectParameterHandler.ObjectBaseParameter, ApplicationParameter.ParameterName.ToLower()) >= 0)
            {
                // The reserved list is searched with the lower-cased name, so "Name" and "NAME"
                // both match an entry "name", but entries must themselves be lower case to match.
                return new SqlResult(ResultType.WarningNullValue, User.Message(Messages.ErrorObjectIsBase));
            }
            else
            {
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {

                    ActionMessage _Message;
                    // GuidCode checks whether the parameter's code is already used in
                    // ApplicationParameters, passing this row's id so the check can tell its own
                    // row apart.
                    using (GuidCode _code = new GuidCode("ApplicationParameters", ApplicationParameter.ParameterCode))
                    {
                        // When the code check fails, its result type and message are returned as
                        // the SqlResult.
                        if (!_code.CheckExist(User, RunOption, "ApplicationParameterId",ApplicationParameter.ApplicationParameterId, "ParameterCode", out _Message))
                            return new SqlResult(_Message.ResultType, User.Message(_Message.Message));
                    }

                            //检查是否重名？
                            using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _option, "Select ApplicationParameterId from ApplicationParameters where (ApplicationParameterId!=" + ApplicationParameter.ApplicationParameterId.ToString() + ")and(ParameterName=" + Code.Quote(ApplicationParameter.ParameterName, "'") + ")and(Deleted=0)"))
                            {
                                // Any row back means another live parameter has this name. With id
                                // 0 (an insert), "!=0" covers every row, so any live namesake
                                // blocks it; with id 7, row 7 itself is left out, so keeping the
                                // same name on update passes.
                                if (!_data.Empty())
                                {
                                    //ParameterName已经存在；;
                                    return new SqlResult(ResultType.ErrorExistData, User.Message(Messages.ErrorExistData));
                                }
                            }
                            using (JsonList _parameter = new JsonArray())
                            {
                                // The code is generated only after the checks above, so the
                                // existence check ran against the code as the caller supplied it.
                                if(string.IsNullOrEmpty(ApplicationParameter.ParameterCode)) 
                                    ApplicationParameter.ParameterCode = Code.GetGuid(0);
                                _parameter.Add("ParameterCode", ApplicationParameter.ParameterCode, FieldType.String);
                                // Name and value are trimmed before storage.
                                _parameter.Add("ParameterName", Code.Trim(ApplicationParameter.ParameterName), FieldType.String);
                                _parameter.Add("ParameterValue", Code.Trim(ApplicationParameter.ParameterValue), FieldType.String);
                                // The parameter type is stored as its integer enum value.
                                _parameter.Add("ParameterType", (int)ApplicationParameter.ParameterType, FieldType.Int);
                                _parameter.Add("Deleted", false, FieldType.Bool);
                                SqlResult _result;
                                // A positive id updates that row; otherwise a new row is inserted
                                // with a database-assigned id.
                                if (ApplicationParameter.ApplicationParameterId > 0)
                                {
                                    _parameter.Add("ApplicationParameterId", ApplicationParameter.ApplicationParameterId, FieldType.Identity);
                                    _result = Application.Query.ProUpdate(User, RunOption, _option, "ApplicationParameters", _parameter, "ApplicationParameterId");
                                }
                                else
                                {
                                    _result = Application.Query.ProInsert(User, RunOption, _option, "ApplicationParameters", _parameter, "ApplicationParameterId");
                                }
                                if (_result.ResultType == ResultType.Success)
                                {
                                    // Parameters are reloaded only after a successful write, so a
                                    // rejected or failed save leaves them unchanged.
                                    ApplicationInitial.InitialAplicationParameter(User, RunOption);
                                }
                                return _result;
                            }
                }
            }
        }
        /// <summary>
        /// Delete by applicationParameterId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ApplicationParameterId"> int</param>
        /// <returns> SqlResult</returns>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationParameterId)
        {
            // The id is the only parameter, tagged Identity so ProDelete uses it as the key.
            using (JsonList _parameter = new JsonArray())
            {
                _parameter.Add("ApplicationParameterId", ApplicationParameterId, FieldType.Identity);
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {
                    // The delete skips the reserved-name check; the parameter cache is rebuilt
                    // only after a successful delete.
                    SqlResult _result = Application.Query.ProDelete(User, RunOption, _option, "ApplicationParameters", _parameter, "ApplicationParameterId");
                    if (_result.ResultType == ResultType.Success)
                    {
                        ApplicationInitial.InitialAplicationParameter(User, RunOption);
                    }
                    return _result;
                }
            }
        }

        #region Json
        /// <summary>
        /// ApplicationParameter to Json
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="applicationParameter">ApplicationParameter</param>
        /// <param name="message">ActionMessage</param>
        /// <returns></returns>
        public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationParameter applicationParameter, out ActionMessage message)
        {
            // Serialises without touching the database and always reports success.
            Json _data = applicationParameter.ToJson();
            _data.Type = DataType.Object;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return _data;
        }
        /// <summary>
        /// json to ApplicationParameter
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Json">JsonList</param>
        /// <param name="Message">ActionMessage</param>
        /// <returns></returns>
        internal static ApplicationParameter LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
        {
            // Only null input fails, giving null and an ErrorNullValue message; any non-null
            // JsonList goes straight to the constructor.
            if (Json != null)
            {
                ApplicationParameter _data = new ApplicationParameter(Json);
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return _data;
            }
            Message = new ActionMessage(ResultType.ErrorNullValue, Messages.ErrorEmptyData, "input is null");
            return null;
        }
        #endregion
    }
}
