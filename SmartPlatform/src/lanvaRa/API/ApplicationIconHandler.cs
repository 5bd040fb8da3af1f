/*
 * Reads and writes rows of the ApplicationIcons table in the platform database and converts
 * ApplicationIcon objects to and from Json. Load and Loads return raw AdvData, while Open, Opens,
 * LoadByCode and GetByCode wrap rows in ApplicationIcon objects. Every database read filters out
 * rows marked Deleted. Save inserts or updates by whether ApplicationIconId is positive, and on
 * success re-runs ApplicationInitial.InitialAplicationIcon so the running application reloads its
 * icons. Delete removes by identity without that reload.
 */
using System;
using System.Linq;

namespace lanvaRa.API
{
    /// <summary>
    ///  Handler
    /// Database object ApplicationIcons
    /// </summary>
    public static class ApplicationIconHandler
    {
        /// <summary>
        /// Load by Id
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationIconId">int</param>
        /// <returns>AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ApplicationIconId)
        {
            using (AdvSql _adv = new AdvSql(SqlSource.Platform, "ApplicationIcons"))
            {
                // The id is matched as an Int field, and the next condition drops rows marked
                // deleted.
                _adv.Append("ApplicationIconId", ApplicationIconId, FieldType.Int, "=");
                _adv.Append("deleted", false, FieldType.Bool);
                // The reader is returned open; the caller owns it and must dispose it.
                return Application.Query.ExecSQL(User, RunOption, _adv.SqlOption, _adv.Create());
            }
        }
        /// <summary>
        /// Load by Id
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationIconId">int</param>
        /// <returns> ApplicationIcon</returns>
        public static ApplicationIcon Open(AdvUser User, RunOption RunOption, int ApplicationIconId)
        {
            using (AdvSql _adv = new AdvSql(SqlSource.Platform, "ApplicationIcons"))
            {
                _adv.Append("ApplicationIconId", ApplicationIconId, FieldType.Int, "=");
                _adv.Append("deleted", false, FieldType.Bool);
                // Builds the same filter as Load but disposes the reader itself and returns only
                // the first row as an object, or null.
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _adv.SqlOption, _adv.Create()))
                {
                    if (_data.Read())
                        return new ApplicationIcon(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        ///  Search all 
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <returns>ApplicationIcons</returns>
        public static ApplicationIcons Opens(AdvUser User, RunOption RunOption)
        {
            // Reuses Loads, so the list holds only rows not marked deleted; an empty table gives
            // an empty list, never null.
            using (AdvData _data = Loads(User, RunOption))
            {
                ApplicationIcons _list = new ApplicationIcons();
                while (_data.Read())
                {
                    _list.Add(new ApplicationIcon(_data.RowToDetail()));
                }
                return _list;
            }
        }
        /// <summary>
        ///  Search all 
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // The filter is written into the SQL text here instead of being built with AdvSql
                // as in Load.
                return Application.Query.ExecSQL(User, RunOption, _option, "Select  * from ApplicationIcons where (deleted=0)");
            }
        }
        /// <summary>
        /// Open by IconCode
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="IconCode">string</param>
        /// <returns>ApplicationIcon</returns>
        public static ApplicationIcon LoadByCode(AdvUser User, RunOption RunOption, string IconCode)
        {
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationIcons"))
            {
                // Limits the result to one row, so the first live match for the code is returned.
                _select.Output = "top 1 *";
                _select.Append("IconCode", IconCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                        return new ApplicationIcon(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        ///Save data
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Icon">ApplicationIcon</param>
        /// <returns>SqlResult</returns>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationIcon Icon)
        {
            using (JsonList _parameter = new JsonArray())
            {
                // A missing code is generated and stored back onto the icon before it is saved.
                if(string.IsNullOrEmpty(Icon.IconCode)) 
                {
                    Icon.IconCode = Code.GetGuid(0);
                }
                _parameter.Add("IconCode", Icon.IconCode, FieldType.String);
                _parameter.Add("IconSource", Icon.IconSource, FieldType.String);
                _parameter.Add("IconSize", Icon.IconSize, FieldType.String);
                _parameter.Add("IconType", Icon.IconType, FieldType.String);
                // Deleted is always written as false, so saving also clears any Deleted mark on
                // the row.
                _parameter.Add("Deleted", "false", FieldType.Bool);
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {
                    SqlResult _result;
                    // A positive id updates that row; 0 or below inserts a new one, and the
                    // database fills ApplicationIconId.
                    if (Icon.ApplicationIconId > 0)
                    {
                        _parameter.Add("ApplicationIconId", Icon.ApplicationIconId, FieldType.Identity);
                        _result = Application.Query.ProUpdate(User, RunOption, _option, "ApplicationIcons", _parameter, "ApplicationIconId");
                    }
                    else
                    {
                        _result = Application.Query.ProInsert(User, RunOption, _option, "ApplicationIcons", _parameter, "ApplicationIconId");
                    }
                    if (_result.ResultType == ResultType.Success)
                    {
                        // Icons are reloaded only after a successful write.
                        ApplicationInitial.InitialAplicationIcon(User, RunOption);
                    }
                    return _result;
                }
            }
        }
        /// <summary>
        /// Delete by ApplicationIconId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationIconId">int </param>
        /// <returns>SqlResult</returns>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationIconId)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList _parameter = new JsonArray())
                {
                    _parameter.Add("ApplicationIconId", ApplicationIconId, FieldType.Identity);
                    // Deletes by ApplicationIconId and does not reload the icons.
                    return Application.Query.ProDelete(User, RunOption, _option, "ApplicationIcons", _parameter, "ApplicationIconId");
                }
            }
        }

        /// <summary>
        /// Same lookup as LoadByCode but without "top 1", so the database may return several rows,
        /// of which only the first is read.
        /// </summary>
        internal static ApplicationIcon GetByCode(AdvUser User, RunOption RunOption, string IconCode)
        {
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationIcons"))
            {
                _select.Append("IconCode", IconCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                    {
                        return new ApplicationIcon(_data.RowToDetail());
                    }
                    return null;
                }
            }
        }

        #region Json

        /// <summary>
        /// ApplicationIcon to Json
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="icon">ApplicationIcon</param>
        /// <param name="message">ActionMessage</param>
        /// <returns></returns>
        public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationIcon icon, out ActionMessage message)
        {
            // Serialises without touching the database and always reports success.
            Json _data = icon.ToJson();
            _data.Type = DataType.Object;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return _data;
        }

        /// <summary>
        /// json to ApplicationIcon
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="Json">JsonList</param>
        /// <param name="Message">ActionMessage</param>
        /// <returns></returns>
        internal static ApplicationIcon LoadFromJson(AdvUser user, RunOption runOption, JsonList Json, out ActionMessage Message)
        {
            // Only null input fails; it returns null with an ErrorNullValue message.
            if (Json != null)
            {
                ApplicationIcon _data = new ApplicationIcon(Json);
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return _data;
            }
            Message = new ActionMessage(ResultType.ErrorNullValue, Messages.ErrorEmptyData, "input is null");
            return null;
        }
        #endregion
    }
}
