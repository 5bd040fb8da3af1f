/*
 * Treats rows whose Deleted column is 1 as trash and lets callers list them, return them to use,
 * remove them for good, and shrink the database. Every call goes through SelectQuery, which picks
 * the user's own query or the business query depending on ProgramId. SqlName bracket-quotes table
 * and column names and SqlValue quotes key values before they are joined into the statements.
 * DeleteFromAdvData empties the trash of the table named in the current row of
 * GetTableNamesFormInformationSchema's result.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;

using SmartPlatform.Compiler;

using SmartPlatform;

namespace SmartPlatform.DataControl.Trash
{
    public static class TrashHandler
    {
        /// <summary>
        /// Runs the caller's AdvSql with that AdvSql's own SqlOption; the caller keeps ownership of
        /// Sql and of the returned AdvData.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
        {
            return SelectQuery(User, RunOption).ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }

        public static AdvData Loads(AdvUser User, RunOption RunOption, string Query)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).ExecSQL(User, RunOption, SqlPalOption, Query);
            }
        }


        /// <summary>
        /// Returns the scalar in the ACount column, so the caller's query must alias its count as
        /// ACount.
        /// </summary>
        public static SqlResult GetAccount(AdvUser User, RunOption RunOption, AdvSql Sql)
        {
            return SelectQuery(User, RunOption).ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ACount");
        }

        /// <summary>
        /// The key value is read from BaseDetail under the same name as the key column, e.g.
        /// BaseName "UserId" uses BaseDetail["UserId"]; only a row still marked deleted matches.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, string TableName, string BaseName, JsonList BaseDetail)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).ExecSQL(User, RunOption, SqlPalOption, "Select top 1 * from " + SqlName(TableName) + " Where (" + SqlName(BaseName) + "=" + SqlValue(BaseDetail[BaseName].ToString()) + ")and(Deleted = 1)");
            }
        }

        public static AdvData Load(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).ExecSQL(User, RunOption, SqlPalOption, "Select top 1 * from " + SqlName(BaseDetail["Table"].ToString()) + " Where Deleted = 1");
            }
        }

        /// <summary>
        /// Clears the Deleted flag on at most one matching trashed row, returning it to normal use;
        /// rows that are already active are not touched.
        /// </summary>
        public static SqlResult DeleteByUpdate(AdvUser User, RunOption RunOption, Parameters BaseDetail, string BaseName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).RunSQL(User, RunOption, SqlPalOption, "Update top(1) " + SqlName(BaseDetail["Table"].ToString()) + " set Deleted = 0 Where (" + SqlName(BaseName) + "=" + SqlValue(BaseDetail[BaseName].ToString()) + ")and(Deleted = 1)");
            }
        }

        public static SqlResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, string BaseName)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).RunSQL(User, RunOption, SqlPalOption, "Delete from " + SqlName(BaseDetail["Table"].ToString()) + " Where (" + SqlName(BaseName) + "=" + SqlValue(BaseDetail[BaseName].ToString()) + ")and(Deleted=1)");
            }
        }

        /// <summary>
        /// Removes every trashed row of the table named by BaseDetail["Table"], with no key filter.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).RunSQL(User, RunOption, SqlPalOption, "Delete from " + SqlName(BaseDetail["Table"].ToString()) + " Where Deleted = 1");
            }
        }



        public static AdvData GetTableNamesFormInformationSchema(AdvUser User, RunOption RunOption)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                // Lists only base tables that have a Deleted column, which are the tables the
                // trash calls act on, with the same table-prefix filter as the trash listing.
                return SelectQuery(User, RunOption).ExecSQL(User, RunOption, SqlPalOption, "Select TABLE_NAME from information_schema.columns where column_name ='Deleted' and (TABLE_NAME in (select Name from sys.tables))" + (User.Program(RunOption).ProgramId != 0 ? " and (TABLE_NAME like " + SqlValue(User.Program(RunOption).DatabaseSetting.BeforeTableName + "%") + ")" : "") + " order by table_name");
            }
        }

        /// <summary>
        /// Expects a row from GetTableNamesFormInformationSchema, whose TABLE_NAME column names the
        /// table to empty of trashed rows.
        /// </summary>
        public static SqlResult DeleteFromAdvData(AdvUser User, RunOption RunOption, AdvData AData)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).RunSQL(User, RunOption, SqlPalOption, "Delete from " + SqlName(AData["TABLE_NAME"].ToString()) + " Where(Deleted = 1)");
            }
        }

        public static SqlResult Shrink(AdvUser User, RunOption RunOption)
        {
            // Runs DBCC SHRINKDATABASE on the current database with 10 percent target free space,
            // then selects the database name so the scalar call has a DataName value to return.
            string SQLQuery = """
                 declare @Name sysname 
                  set @Name = DB_NAME() 
                  DBCC SHRINKDATABASE(@Name, 10); 
                  Select @Name as DataName
                """;
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return SelectQuery(User, RunOption).ExecSQLScaler(User, RunOption, SqlPalOption, SQLQuery, "DataName");
            }
        }
        /// <summary>
        /// With ProgramId 0 the user's own query runs; any other id sends statements through the
        /// business query.
        /// </summary>
        private static AdvQueryBase SelectQuery(AdvUser User, RunOption RunOption)
        {
            if (User.Program(RunOption).ProgramId == 0)
            {
                return User.Query(RunOption);
            }
            else
                return User.Business(RunOption).Query();
        }

        /// <summary>
        /// Brackets each dotted part after stripping any brackets already present and doubling
        /// inner closing brackets: "dbo.[Orders]" gives [dbo].[Orders], and "a]b" gives [a]]b].
        /// Null or empty gives an empty string.
        /// </summary>
        private static string SqlName(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return "";
            return string.Join(".", Name.Split('.').Select(Part => "[" + Part.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Doubles single quotes inside an N'' literal, and reads null as empty.
        /// </summary>
        private static string SqlValue(string Value)
        {
            return "N'" + (Value ?? "").Replace("'", "''") + "'";
        }
    }
}
