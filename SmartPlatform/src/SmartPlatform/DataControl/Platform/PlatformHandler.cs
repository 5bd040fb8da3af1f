/*
 * Reads and writes the platform record in the Platforms table and passes schema lookups on, all
 * against the Platform SQL source. Both Load overloads read the first row whose Deleted flag is
 * false, optionally narrowed to one version, and wrap it in PlatformInfo. Save builds its field
 * list, then calls the parameterless Load to choose between updating that row and inserting a new
 * one. Each metadata method creates a Platform-source SqlOption and hands it to Application.Query
 * with the schema and name. It disposes the option when the call returns.
 */
using System;
using Microsoft.Data.SqlClient;
using System.IO;

using SmartPlatform.Compiler;


namespace SmartPlatform.DataControl.Platform
{
    public static class PlatformHandler
    {
        /// <summary>
        /// Returns the first non-deleted platform row, or null when there is none. If several rows
        /// qualify, the query's row order decides which one is returned. The AdvSql and the AdvData
        /// reader are both disposed before the method returns.
        /// </summary>
        public static PlatformInfo Load(AdvUser User, RunOption RunOption)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Platforms"))
            {
                Sql.Append("Deleted", false, FieldType.BLN);

                using (AdvData AData = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
                {
                    if (AData.Read())
                    {
                        return new PlatformInfo(AData.RowToDetail());
                    }
                    else
                        return null;
                }
            }
        }

        public static PlatformInfo Load(AdvUser User, RunOption RunOption, string PlatformVersion)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Platforms"))
            {
                // The version must match exactly through the = operator, alongside the Deleted
                // filter, so a version that is not stored yields null.
                Sql.Append("PlatformVersion", PlatformVersion, FieldType.NVR, "=");
                Sql.Append("Deleted", false, FieldType.BLN);

                using (AdvData AData = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
                {
                    if (AData.Read())
                    {
                        return new PlatformInfo(AData.RowToDetail());
                    }
                    else
                        return null;
                }
            }
        }




        public static BaseModelItems Fields(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.Fields(User, RunOption, SqlPalOption, ModelSchema, ModelName);
            }
        }
        public static BaseModels Tables(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.Tables(User, RunOption, SqlPalOption, ModelSchema, ModelName);
            }
        }

        /// <summary>
        /// Joins schema and name into one dotted name, e.g. "dbo" and "Platforms" give
        /// "dbo.Platforms"; a null schema gives ".Platforms" because C# concatenates null as empty.
        /// </summary>
        public static string ScriptHelper(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ScriptHelper(User, RunOption, SqlPalOption, ModelSchema + "." + ModelName);
            }
        }

        public static BaseModels Views(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.Views(User, RunOption, SqlPalOption, ModelSchema, ModelName);
            }
        }

        public static BaseModels Procedures(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.Procedures(User, RunOption, SqlPalOption, ModelSchema, ModelName);
            }
        }

        public static BaseModels Functions(AdvUser User, RunOption RunOption, string ModelSchema, string ModelName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.Functions(User, RunOption, SqlPalOption, ModelSchema, ModelName);
            }
        }

        #region Save and Delete


        /// <summary>
        /// When a non-deleted row already exists, it is overwritten in place and keyed by its
        /// PlatformId, so saving a new version replaces the previous one instead of adding a row.
        /// </summary>
        internal static SqlResult Save(AdvUser User, RunOption RunOption, PlatformInfo Info)
        {
            using (JsonList Params = new JsonArray())
            {
                Params.Add("PlatformCode", Code.Trim(Info.PlatformCode), FieldType.NVR);
                // A null version is stored as an empty string, not as a database null.
                if (Info.PlatformVersion != null)
                {
                    Params.Add("PlatformVersion", Code.Trim(Info.PlatformVersion), FieldType.NVR);
                }
                else
                {
                    Params.Add("PlatformVersion", "", FieldType.NVR);
                }
                Params.Add("PlatformVersionName", Code.Trim(Info.PlatformVersionName), FieldType.NVR);
                Params.Add("PlatformDate", Info.PlatformDate, FieldType.DTE);
                Params.Add("PlatformAssembly", Info.PlatformAssembly, FieldType.NVR);
                // Always written as false, which keeps the saved row visible to both Load
                // overloads, since they filter on Deleted.
                Params.Add("Deleted", false);

                using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
                {
                    // Uses the version-free Load, so any existing non-deleted row is found
                    // whatever its version; an id of zero or below counts as absent and leads to
                    // an insert.
                    PlatformInfo Pi = Load(User, RunOption);
                    if ((Pi != null) && (Pi.PlatformId > 0))
                    {
                        // PlatformId is added only on this path, as the key value ProUpdate
                        // matches on; the insert path leaves it out of the field list.
                        Params.Add("PlatformId", Pi.PlatformId.ToString(), FieldType.INT);
                        return Application.Query.ProUpdate(User, RunOption, SqlPalOption, "Platforms", Params, "PlatformId");
                    }
                    else
                        return Application.Query.ProInsert(User, RunOption, SqlPalOption, "Platforms", Params, "PlatformId");
                }
            }
        }
        #endregion
    }
}
