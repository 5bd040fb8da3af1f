/*
 * Loads and saves web-app manifest rows in the platform BusinessManifests table, either by
 * manifest id, for one business, or across all businesses. Load and both Loads overloads return
 * open AdvData that the caller disposes. LoadById turns one row into a BusinessManifest. Save
 * fills in a GUID code when none is given, converts enums and colours into storable values, and
 * then inserts or updates depending on the manifest id.
 */
using System;

namespace SmartPlatform
{
    public static class BusinessManifestHandler
    {
        /// <summary>
        /// Returns the open result with at most one undeleted row, and a deleted or missing id
        /// gives an empty result.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessManifestId)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from BusinessManifests where (BusinessManifestId=" +
                BusinessManifestId.ToString() + ")and(deleted=0)");

        }
        /// <summary>
        /// Returns null for an id that does not parse or a row that does not exist. As in the icon
        /// version, the reader here is disposed by this method.
        /// </summary>
        public static BusinessManifest LoadById(AdvUser User, RunOption RunOption, string BusinessManifestId)
        {
            if (!int.TryParse(BusinessManifestId, out int manifestId))
                return null;
            string Sql = "Select top 1 * from BusinessManifests where BusinessManifestId=" + manifestId.ToString() + " and Deleted=0";
            using var SqlOption = new SqlOption(SqlSource.Platform, -1);
            using var data = Application.Query.ExecSQL(User, RunOption, SqlOption, Sql);
            if (data.Read())
                return new BusinessManifest(data.RowToDetail());
            else
                return null;

        }
        /// <summary>
        /// Builds Json from the manifest and tags it DataType.Data without touching the database.
        /// The out message is always Success.
        /// </summary>
        public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessManifest businessManifest, out ActionMessage message)
        {
            var re = businessManifest.ToJson();
            re.Type = DataType.Data;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return re;
        }
        /// <summary>
        /// Returns the undeleted manifests of every business, with no business filter.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "SELECT * FROM BusinessManifests WHERE Deleted = 0");
        }
        /// <summary>
        /// When ReadyQuery is false, no query runs and the caller gets a Failed AdvData with id -1.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
        {
            AdvData execSQL;
            if (Application.ReadyQuery(User, RunOption))
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);

                execSQL =
                    Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from BusinessManifests where (BusinessId=" +
                    BusinessId.ToString() + ")and(deleted=0)");
            }
            else
                return new AdvData(ResultType.Failed, -1, "Cannot open Database");
            return execSQL;
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessManifest Manifest)
        {
            using var Parameter = new JsonArray();
            // A blank code is replaced with a generated GUID, so ManifestCode is always sent. The
            // new code is also written back into the Manifest object that the caller passed in.
            if (string.IsNullOrEmpty(Manifest.ManifestCode))
                Manifest.ManifestCode = Code.GetGuid(0, "");
            Parameter.Add("BusinessId", Manifest.BusinessId, FieldType.Int);
            Parameter.Add("ManifestCode", Manifest.ManifestCode, FieldType.Nvarchar);
            // ManifestDevice and ManifestDisplay are stored as their underlying int values, so
            // renumbering the enums would change how existing rows are read; colours as HTML text.
            Parameter.Add("ManifestDevice", (int)Manifest.ManifestDevice, FieldType.Int);
            Parameter.Add("ManifestName", Manifest.ManifestName, FieldType.Nvarchar);
            Parameter.Add("ManifestShort", Manifest.ManifestShort, FieldType.Nvarchar);
            Parameter.Add("ManifestDescription", Manifest.ManifestDescription, FieldType.Nvarchar);
            Parameter.Add("ManifestDisplay", (int)Manifest.ManifestDisplay, FieldType.Int);
            Parameter.Add("ManifestUrl", Manifest.ManifestUrl, FieldType.Nvarchar);
            // Theme and background are stored as the HTML colour text that Colors.ToHtml produces.
            Parameter.Add("ManifestTheme", Colors.ToHtml(Manifest.ManifestTheme), FieldType.Nvarchar);
            Parameter.Add("ManifestBackground", Colors.ToHtml(Manifest.ManifestBackground), FieldType.Nvarchar);
            Parameter.Add("ManifestDirectory", Manifest.ManifestDirectory, FieldType.Nvarchar);
            Parameter.Add("ManifestIdentity", Manifest.ManifestIdentity, FieldType.Nvarchar);
            Parameter.Add("ManifestLanguage", Manifest.ManifestLanguage, FieldType.Nvarchar);
            Parameter.Add("ManifestOrientation", Manifest.ManifestOrientation, FieldType.Nvarchar);
            Parameter.Add("ManifestPrefer", Manifest.ManifestPrefer, FieldType.Nvarchar);
            Parameter.Add("ManifestRelated", Manifest.ManifestRelated, FieldType.Nvarchar);
            Parameter.Add("ManifestScope", Manifest.ManifestScope, FieldType.Nvarchar);
            Parameter.Add("ManifestShortcuts", Manifest.shortcuts, FieldType.Nvarchar);
            // Every save writes the row as not deleted, so saving a deleted manifest by its id
            // also sets Deleted back to false.
            Parameter.Add("Deleted", "false", FieldType.Bit);
            using var SqlOption = new SqlOption(SqlSource.Platform);
            // A positive BusinessManifestId updates that row. Otherwise a new row is inserted, and
            // BusinessManifestId is the column that is returned.
            if (Manifest.BusinessManifestId > 0)
            {
                Parameter.Add("BusinessManifestId", Manifest.BusinessManifestId, FieldType.Id);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessManifests", Parameter, "BusinessManifestId");
            }
            else
                return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessManifests", Parameter, "BusinessManifestId");
        }
    }
}
