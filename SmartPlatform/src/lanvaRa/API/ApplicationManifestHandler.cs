/*
 * Reads and writes rows of the ApplicationManifests table in the platform database and converts
 * ApplicationManifest objects to and from Json. Load and Loads return raw AdvData, and Open and
 * Opens wrap those rows in ApplicationManifest objects, so both pairs always apply the same
 * filters. Save maps every manifest field to a column, inserts or updates by whether the id is
 * positive, and on success re-runs ApplicationInitial.InitialAplicationManifest. An overload of
 * Loads taking an int reads from BusinessManifests rather than ApplicationManifests.
 */
using System;
using System.Linq;

namespace lanvaRa.API
{
    /// <summary>
    /// ApplicationManifest Handler
    /// Database object ApplicationManifests
    /// </summary>
    public static class ApplicationManifestHandler
    {
        /// <summary>
        /// Load by ApplicationManifestId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationManifestId">int</param>
        /// <returns>AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ApplicationManifestId)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // The id is an int, so only its digits reach the SQL text; "top 1" and the deleted
                // filter give at most one live row.
                return Application.Query.ExecSQL(User, RunOption, _option, "Select top 1 * from ApplicationManifests where (ApplicationManifestId=" + ApplicationManifestId.ToString()+ ")and(deleted=0)");
            }
        }
        /// <summary>
        /// Open by ApplicationManifestId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationManifestId">int</param>
        /// <returns>ApplicationManifest</returns>
        public static ApplicationManifest Open(AdvUser User, RunOption RunOption, int ApplicationManifestId)
        {
            // Delegates to Load, so the same deleted filter applies, and disposes the reader
            // before returning.
            using (AdvData _data = Load(User, RunOption, ApplicationManifestId))
            {
                if (_data.Read())
                {
                    return new ApplicationManifest(_data.RowToDetail());             
                }
                return null;
            }
        }
        /// <summary>
        /// Open by ApplicationManifestCode
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationManifestCode">string</param>
        /// <returns> ApplicationManifest</returns>
        public static ApplicationManifest LoadByCode(AdvUser User, RunOption RunOption, string ApplicationManifestCode)
        {
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationManifests"))
            {
                // Output limits the select to one row; the code and Deleted conditions follow.
                _select.Output = "top 1 *";
                _select.Append("ManifestCode", ApplicationManifestCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                        return new ApplicationManifest(_data.RowToDetail());
                    return null;
                }
            }
        }
        /// <summary>
        /// Load all
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                // All rows not marked deleted, returned open for the caller to dispose.
                return Application.Query.ExecSQL(User, RunOption, _option, "Select  * from ApplicationManifests where (deleted=0)");
            }
        }
        /// <summary>
        /// open all
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <returns>ApplicationManifests </returns>
        public static ApplicationManifests Opens(AdvUser User, RunOption RunOption)
        {
            // An empty result gives an empty list rather than null.
            using (AdvData _data = Loads(User, RunOption))
            {
                ApplicationManifests _list = new ApplicationManifests();
                while (_data.Read())
                {
                    _list.Add(new ApplicationManifest(_data.RowToDetail()));
                }
                return _list;
            }
        }
        /// <summary>
        /// save data
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Manifest">ApplicationManifest </param>
        /// <returns>SqlResult</returns>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationManifest Manifest)
        {
            using (JsonList _parameter = new JsonArray())
            {
                // A missing ManifestCode is generated and written back onto the manifest.
                if (string.IsNullOrEmpty(Manifest.ManifestCode))
                {
                    Manifest.ManifestCode = Code.GetGuid(0);
                }
                _parameter.Add("ManifestCode", Manifest.ManifestCode, FieldType.String);
                // The device is stored as the enum's integer value, so reordering the enum changes
                // what existing rows mean.
                _parameter.Add("ManifestDevice", (int)Manifest.ManifestDevice, FieldType.Int);
                _parameter.Add("ManifestName", Manifest.ManifestName, FieldType.String);
                _parameter.Add("ManifestShort", Manifest.ManifestShort, FieldType.String);
                _parameter.Add("ManifestDescription", Manifest.ManifestDescription, FieldType.String);
                _parameter.Add("ManifestDisplay", Manifest.ManifestDisplay, FieldType.String);
                _parameter.Add("ManifestUrl", Manifest.ManifestUrl, FieldType.String);
                _parameter.Add("ManifestTheme", Manifest.ManifestTheme, FieldType.String);
                _parameter.Add("ManifestBackground", Manifest.ManifestBackground, FieldType.String);
                _parameter.Add("ManifestDirectory", Manifest.ManifestDirectory, FieldType.String);
                _parameter.Add("ManifestIdentity", Manifest.ManifestIdentity, FieldType.String);
                _parameter.Add("ManifestLanguage", Manifest.ManifestLanguage, FieldType.String);
                _parameter.Add("ManifestOrientation", Manifest.ManifestOrientation, FieldType.String);
                _parameter.Add("ManifestPrefer", Manifest.ManifestPrefer, FieldType.String);
                _parameter.Add("ManifestRelated", Manifest.ManifestRelated, FieldType.String);
                _parameter.Add("ManifestScope", Manifest.ManifestScope, FieldType.String);
                // The ManifestShortcuts column takes its value from the lower-case shortcuts
                // member.
                _parameter.Add("ManifestShortcuts", Manifest.shortcuts, FieldType.String);
                
                // Every save writes Deleted as false, which also clears an existing Deleted mark.
                _parameter.Add("Deleted", "false", FieldType.Bool);
                using (SqlOption _option = new SqlOption(SqlSource.Platform))
                {
                    SqlResult _result;
                    // A positive id updates that row; otherwise a new row is inserted and the
                    // database assigns the id.
                    if (Manifest.ApplicationManifestId > 0)
                    {
                        _parameter.Add("ApplicationManifestId", Manifest.ApplicationManifestId, FieldType.Identity);
                        _result = Application.Query.ProUpdate(User, RunOption, _option, "ApplicationManifests", _parameter, "ApplicationManifestId");
                    }
                    else
                    {
                        _result = Application.Query.ProInsert(User, RunOption, _option, "ApplicationManifests", _parameter, "ApplicationManifestId");
                    }
                    if (_result.ResultType == ResultType.Success)
                    {
                        // Manifests are reloaded into the application only after a successful
                        // write.
                        ApplicationInitial.InitialAplicationManifest(User, RunOption);
                    }
                    return _result;
                }
            }
        }
        /// <summary>
        /// Load by BusinessManifestId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="BusinessManifestId"></param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessManifestId)
        {
           
            // This overload queries BusinessManifests by BusinessManifestId, not
            // ApplicationManifests, and returns at most one row that is not marked Deleted.
            using (AdvSql _data = new AdvSql(SqlSource.Platform, "BusinessManifests"))
            {
                _data.Output = "top 1 *";
                _data.Append("BusinessManifestId", BusinessManifestId, FieldType.Int,"=");
                _data.Append("Deleted", false, FieldType.Bool);
                return Application.Query.ExecSQL(User, RunOption, _data.SqlOption, _data.Create());
            }
        }
        /// <summary>
        /// Search by ManifestCode
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption"> RunOption</param>
        /// <param name="ManifestCode"> string</param>
        /// <returns> ApplicationManifest</returns>
        internal static ApplicationManifest GetByCode(AdvUser User, RunOption RunOption, string ManifestCode)
        {
            // Matches on ManifestCode without "top 1", so several rows may come back; only the
            // first is turned into an object.
            using (AdvSql _select = new AdvSql(SqlSource.Platform, "ApplicationManifests"))
            {
                _select.Append("ManifestCode", ManifestCode, FieldType.String, "=");
                _select.Append("Deleted", false, FieldType.Bool);
                using (AdvData _data = Application.Query.ExecSQL(User, RunOption, _select.SqlOption, _select.Create()))
                {
                    if (_data.Read())
                    {
                        return new ApplicationManifest(_data.RowToDetail());
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Delete by ApplicationManifestId
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="ApplicationManifestId">int</param>
        /// <returns>SqlResult</returns>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationManifestId)
        {
            using (SqlOption _option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList _parameter = new JsonArray())
                {
                    _parameter.Add("ApplicationManifestId", ApplicationManifestId, FieldType.Identity);
                    // Deletes by identity key and does not reload the manifests.
                    return Application.Query.ProDelete(User, RunOption, _option, "ApplicationManifests", _parameter, "ApplicationManifestId");
                }
            }
        }

        #region json
        /// <summary>
        /// json to ApplicationManifest
        /// </summary>
        /// <param name="User">AdvUser</param>
        /// <param name="RunOption">RunOption</param>
        /// <param name="Json">JsonList</param>
        /// <param name="Message">ActionMessage</param>
        /// <returns></returns>
        internal static ApplicationManifest LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
        {
            // Only null input fails, giving null and an ErrorNullValue message; anything else is
            // passed to the constructor.
            if (Json != null)
            {
                ApplicationManifest _data = new ApplicationManifest(Json);
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return _data;
            }
            Message = new ActionMessage(ResultType.ErrorNullValue, Messages.ErrorEmptyData, "input is null");
            return null;
        }
        /// <summary>
        /// ApplicationManifest to Json
        /// </summary>
        /// <param name="user">AdvUser</param>
        /// <param name="runOption">RunOption</param>
        /// <param name="manifest">ApplicationManifest</param>
        /// <param name="message">ActionMessage</param>
        /// <returns></returns>
        public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationManifest manifest, out ActionMessage message)
        {
            // Serialises without touching the database and always reports success.
            Json _data = manifest.ToJson();
            _data.Type = DataType.Object;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return _data;
        }
        #endregion json

    }
}
