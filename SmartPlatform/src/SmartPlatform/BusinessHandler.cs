/*
 * Reads and writes rows of the platform database's Businesses table and flags related rows in
 * other Business tables. Each method builds a SqlOption for SqlSource.Platform, runs one query or
 * stored procedure, and returns the raw AdvData/SqlResult or wraps rows in Business objects. Save
 * checks that the code and name are unique before it inserts or updates. SaveToken also refreshes
 * the matching entry in Application.Businesses, so that entry stays in step with the table.
 * Readers returned as AdvData, not disposed here, are owned by the caller.
 */
using System;

namespace SmartPlatform
{
    public static class BusinessHandler
    {
        /// <summary>
        /// Reads every undeleted business in row order and disposes the reader before returning.
        /// The counter i hands each Business its position in the result, so the first row gets 0,
        /// the second 1, and so on. An empty table gives an empty collection.
        /// </summary>
        public static Businesses Loads(AdvUser User, RunOption RunOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var execSQL = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * From Businesses where (Deleted=0)");
            var result = new Businesses();
            int i = 0;
            while (execSQL.Read())
            {
                result.Add(new Business(User, RunOption, i++, execSQL.RowToDetail()));
            }
            return result;
        }

        /// <summary>
        /// Calls SpSelectBusinesses with a fixed ParentId of 0, so this overload always asks for
        /// top-level entries with the given name filter. The AdvData is returned open, not
        /// disposed, so the caller reads and releases it.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, string BusinessNames)
        {
            using var Parameter = new JsonArray();
            Parameter.Add("BusinessName", BusinessNames, FieldType.Nvarchar);
            Parameter.Add("ParentId", 0, FieldType.Int);
            using var SqlOption = new SqlOption(SqlSource.Platform, -1);
            return Application.Query.ExecPro(User, RunOption, SqlOption, "SpSelectBusinesses", Parameter);
        }
        /// <summary>
        /// The ParentId argument is passed on to the procedure typed Int, unlike the overload
        /// above, which always sends 0.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, string BusinessName, int ParentId)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var Parameter = new JsonArray();
            Parameter.Add("BusinessName", BusinessName, FieldType.Nvarchar);
            Parameter.Add("ParentId", ParentId, FieldType.Int);
            return Application.Query.ExecPro(User, RunOption, SqlOption, "SpSelectBusinesses", Parameter);
        }
        /// <summary>
        /// Returns -1 when the scalar query does not succeed. That keeps a failed query apart from
        /// a real count of zero undeleted businesses.
        /// </summary>
        public static int Count(AdvUser User, RunOption RunOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            var re = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(*) from Businesses where Deleted=0", "");
            if (re.ResultType == ResultType.Success)
            {
                return (int)re.ResultId;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// The integer is written into the SQL as a literal inside count(). Counting a constant
        /// counts every row, so for any int the ACount value is the number of undeleted businesses.
        /// </summary>
        public static SqlResult CountByNumber(AdvUser User, RunOption RunOption, int count)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQLScaler(User, RunOption, SqlOption, $"select count({count}) as ACount from Businesses where Deleted = 0", "ACount");
        }
        public static SqlResult ServerName(AdvUser User, RunOption RunOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "SELECT @@SERVERNAME as ServerName", "ServerName");
        }
        /// <summary>
        /// Returns the name of the current database, read from DB_NAME() into the DataName column.
        /// </summary>
        public static SqlResult DatabaseName(AdvUser User, RunOption RunOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "SELECT DB_NAME() as DataName", "DataName");
        }
        /// <summary>
        /// Takes only the first matching row and returns null when no row has this code. The row is
        /// not filtered on Deleted, so a deleted business can still be returned.
        /// </summary>
        public static Business GetByCode(AdvUser User, RunOption RunOption, string BusinessCode)
        {
            using var Sql = new AdvSql(SqlSource.Platform, "Businesses");
            Sql.Append("BusinessCode", BusinessCode, FieldType.Nvarchar, "=");
            using var Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
            if (Data.Read())
            {
                return new Business(User, RunOption, 0, Data.RowToDetail());
            }
            return null;
        }
        /// <summary>
        /// The checks run in order before any write: the code must be unused by another BusinessId,
        /// then no other undeleted business may have the same name. Each failure returns early with
        /// a message from User.Message, and nothing is written.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessInfo Select)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            // A blank code is replaced with a generated GUID before it is checked (the copy page
            // sends none), so BusinessCode is always sent.
            if (string.IsNullOrEmpty(Select.BusinessCode))
                Select.BusinessCode = Code.GetGuid(0, "");
            using (var guidCode = new GuidCode("Businesses", Select.BusinessCode))
            {
                // CheckExist looks up BusinessCode in Businesses while leaving out the row whose
                // BusinessId matches. An existing business can keep its own code, while a new one
                // must not reuse another's.
                if (!guidCode.CheckExist(User, RunOption, "BusinessId", Select.BusinessId, "BusinessCode", out ActionMessage actionMessage))
                {
                    return new SqlResult(actionMessage.ResultType, User.Message(actionMessage.Message));
                }
            }
            using (var Sql = new AdvSql(SqlSource.Platform, "Businesses"))
            {
                Sql.Output = "BusinessId";
                // The name is lowercased before it is compared. This lookup returns only
                // BusinessId, which is enough to test for a non-empty result.
                Sql.Append("BusinessName", Select.BusinessName.ToLower(), FieldType.Nvarchar, "=");
                Sql.Append("Deleted", false, FieldType.Bit);
                // For an existing business its own row is left out of the search, so saving it
                // unchanged is not reported as a duplicate. With BusinessId 12 the filter adds
                // (BusinessId<>12).
                if (Select.BusinessId != -1)
                    Sql.AppendQuery("(BusinessId<>" + Select.BusinessId.ToString() + ")", "and");
                using var Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
                if (!Data.Empty())
                {
                    return new SqlResult(ResultType.Duplicate, null, User.Message(Messages.ErrorExistBusiness));
                }
            }
            // Only the fields that are set are sent. Strings left null and integer fields left at
            // -1 are omitted from the parameter list, while LanguageId, ParentId and Deleted are
            // always included.
            using var Parameter = new JsonArray();
            Parameter.Add("LanguageId", Select.LanguageId, FieldType.Int);
            Parameter.Add("ParentId", Select.ParentId, FieldType.Int);
            if (Select.BusinessCode != null)
            {
                Parameter.Add("BusinessCode", Code.Trim(Select.BusinessCode), FieldType.Nvarchar);
            }
            if (Select.BusinessCentral.HasValue)
            {
                Parameter.Add("BusinessCentral", Select.BusinessCentral, FieldType.Bit);
            }
            if (Select.BusinessName != null)
            {
                Parameter.Add("BusinessName", Code.Trim(Select.BusinessName), FieldType.Nvarchar);
            }
            if (Select.BusinessTitle != null)
            {
                Parameter.Add("BusinessTitle", Select.BusinessTitle, FieldType.Nvarchar);
            }
            if (Select.BusinessLogo != null)
            {
                Parameter.Add("BusinessLogo", Select.BusinessLogo, FieldType.Nvarchar);
            }
            if (Select.BusinessWebsite != null)
            {
                Parameter.Add("BusinessWebsite", Code.Trim(Select.BusinessWebsite), FieldType.Nvarchar);
            }
            if (Select.BusinessEmail != null)
            {
                Parameter.Add("BusinessEmail", Code.Trim(Select.BusinessEmail), FieldType.Nvarchar);
            }
            if (Select.BusinessTaxId != null)
            {
                Parameter.Add("BusinessTaxId", Select.BusinessTaxId, FieldType.Nvarchar);
            }
            if (Select.BusinessTel != null)
            {
                Parameter.Add("BusinessTel", Select.BusinessTel, FieldType.Nvarchar);
            }
            if (Select.BusinessPost != null)
            {
                Parameter.Add("BusinessPost", Select.BusinessPost, FieldType.Nvarchar);
            }
            if (Select.BusinessAddress != null)
            {
                Parameter.Add("BusinessAddress", Select.BusinessAddress, FieldType.Nvarchar);
            }
            if (Select.BusinessDataBase != null)
            {
                Parameter.Add("BusinessDataBase", Select.BusinessDataBase, FieldType.Nvarchar);
            }
            if (Select.BusinessDomain != null)
            {
                Parameter.Add("BusinessDomain", Select.BusinessDomain, FieldType.Nvarchar);
            }
            if (Select.BusinessDirectory != null)
            {
                Parameter.Add("BusinessDirectory", Select.BusinessDirectory, FieldType.Nvarchar);
            }
            if (Select.BusinessZone != -1)
            {
                Parameter.Add("BusinessZone", Select.BusinessZone, FieldType.Int);
            }
            if (Select.BusinessCountry != -1)
            {
                Parameter.Add("BusinessCountry", Select.BusinessCountry, FieldType.Int);
            }
            if (Select.BusinessCurrency != -1)
            {
                Parameter.Add("BusinessCurrency", Select.BusinessCurrency, FieldType.Int);
            }
            if (Select.BusinessCalendar != -1)
            {
                Parameter.Add("BusinessCalendar", Select.BusinessCalendar, FieldType.Int);
            }
            if (Select.BusinessOrder != -1)
            {
                Parameter.Add("BusinessOrder", Select.BusinessOrder, FieldType.Int);
            }
            // Deleted is sent as the string "false" typed Bit, so every save writes the row as not
            // deleted.
            Parameter.Add("Deleted", "false", FieldType.Bit);
            if (Select.BusinessToken != null)
            {
                Parameter.Add("BusinessToken", Code.Trim(Select.BusinessToken), FieldType.Nvarchar);
            }
            // An id of 0 or below means insert, and ProInsert is told to return BusinessId. Any
            // positive id adds BusinessId as the key and updates that row.
            if (Select.BusinessId <= 0)
                return Application.Query.ProInsert(User, RunOption, SqlOption, "Businesses", Parameter, "BusinessId");
            else
            {
                Parameter.Add("BusinessId", Select.BusinessId.ToString(), FieldType.Id);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", Parameter, "BusinessId");
            }
        }
        /// <summary>
        /// A missing BusinessId entry becomes 0 and falls through to the Failed result. A value
        /// that does not parse makes int.Parse throw, and a missing BusinessToken entry throws
        /// before any query runs. The update is only sent when the id is above 0 and the token is
        /// not empty.
        /// </summary>
        public static SqlResult SaveBusinessToken(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            int businessId = BaseDetail["BusinessId"] == null ? 0 : int.Parse(BaseDetail["BusinessId"]?.ToString() ?? throw new Exception("BusinessId is not valid"));
            string businessToken = BaseDetail["BusinessToken"]?.ToString() ?? throw new Exception("BusinessToken is empty");
            if (businessId > 0 && !string.IsNullOrEmpty(businessToken))
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                using var Parameter = new JsonArray();
                Parameter.Add("BusinessId", businessId, FieldType.Id);
                Parameter.Add("BusinessToken", businessToken, FieldType.Nvarchar);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", Parameter, "BusinessId");
            }
            return new SqlResult(ResultType.Failed, "BusinessId is -1");
        }
        /// <summary>
        /// Keys that are absent or empty are left out. For example, a BaseDetail with only
        /// BusinessData updates that column and leaves BusinessConnection as it is stored.
        /// </summary>
        public static SqlResult SaveConnection(AdvUser User, RunOption RunOption, Business SelectBusiness, JsonList BaseDetail)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var Parameter = new JsonArray();
            Parameter.Add("BusinessId", SelectBusiness.BusinessId.ToString(), FieldType.Id);
            if (!BaseDetail.IsNullOrEmpty("BusinessConnection"))
            {
                // The stored value is the output of Application.GetEncryptConnection, not the text
                // the caller passed in.
                Parameter.Add("BusinessConnection",
                    Application.GetEncryptConnection(BaseDetail["BusinessConnection"].ToString()), FieldType.Nvarchar);
            }
            if (!BaseDetail.IsNullOrEmpty("BusinessData"))
            {
                Parameter.Add("BusinessData",
                    Application.GetEncryptConnection(BaseDetail["BusinessData"].ToString()), FieldType.Nvarchar);
            }
            return Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", Parameter, "BusinessId");
        }
        /// <summary>
        /// When ReadyQuery is false, the method returns a Failed AdvData with id -1 and runs no
        /// query. Otherwise it returns the open result, which holds at most one undeleted row.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessId)
        {
            AdvData execSQL;
            if (Application.ReadyQuery(User, RunOption))
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                execSQL =
                    Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Businesses where (BusinessId=" +
                    BusinessId.ToString() + ")and(Deleted=0)");
            }
            else
                return new AdvData(ResultType.Failed, -1, "Cannot connect database");
            return execSQL;
        }
        /// <summary>
        /// Returns null both when the database is not ready and when no undeleted row has this id,
        /// so a caller cannot tell these cases apart from the return value.
        /// </summary>
        public static Business Open(AdvUser User, RunOption RunOption, int BusinessId)
        {
            if (Application.ReadyQuery(User, RunOption))
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                using var execSQL = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select top 1 * from Businesses where (BusinessId=" + BusinessId.ToString() +
                    ")and(Deleted=0)");
                if (execSQL.Read())
                    return new Business(User, RunOption, 0, execSQL.RowToDetail());
                else
                    return null;
            }
            return null;
        }
        /// <summary>
        /// An id of 0 or below returns Empty without touching the database. The delete and the
        /// follow-up updates go through the current user's business Query(), not Application.Query.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int BusinessId)
        {
            if (BusinessId > 0)
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                using var Parameters = new JsonArray();
                Parameters.Add("BusinessId", BusinessId);
                var business = User.Business(RunOption);
                var re = business.Query().ProDelete(User, RunOption, SqlOption, "Businesses", Parameters, "BusinessId");
                // Child tables are flagged Deleted=1 only after the main delete succeeds. The
                // results of those six updates are not checked, so one that fails still leaves re
                // as Success.
                if (re.ResultType == ResultType.Success)
                {
                    // mark as deleted for all sub tables
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessBackups set deleted=1 where BusinessId=" + BusinessId.ToString());
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessStarts set deleted=1 where BusinessId=" + BusinessId.ToString());
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessIcons set deleted=1 where BusinessId=" + BusinessId.ToString());
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessManifests set deleted=1 where BusinessId=" + BusinessId.ToString());
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessPrograms set deleted=1 where BusinessId=" + BusinessId.ToString());
                    business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessRules set deleted=1 where BusinessId=" + BusinessId.ToString());
                }
                return re;
            }
            else
            {
                return new SqlResult(ResultType.Empty, -1, "BusinessId is " + BusinessId.ToString());
            }
        }
        /// <summary>
        /// Wraps one BusinessInfo as a single-row AdvData. A null input gives EmptyData with no
        /// rows. An exception while building the row is logged as an error and turned into a Failed
        /// result that carries the exception message.
        /// </summary>
        public static AdvData ToData(AdvUser User, RunOption RunOption, BusinessInfo BusinessInfo)
        {
            var Re = new AdvData();
            try
            {
                if (BusinessInfo != null)
                {
                    Re.Table.Add(ToDataRow(BusinessInfo));
                    Re.SqlResult.ResultType = ResultType.Success;
                }
                else
                {
                    Re.SqlResult.ResultType = ResultType.EmptyData;
                }
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "", Application.Message(Messages.ErrorConvertData, null), e.Message);
                Re.SqlResult = new SqlResult(ResultType.Failed, -1, e.Message);
            }
            return Re;
        }
        /// <summary>
        /// Copies a fixed set of display and connection fields into a row keyed by column name. The
        /// id, zone, country, currency, calendar, language and parent fields are not included.
        /// </summary>
        public static AdvDataRow ToDataRow(BusinessInfo BusinessInfo)
        {
            var re = new AdvDataRow();
            re.Add("BusinessActive", BusinessInfo.BusinessActive);
            re.Add("BusinessCentral", BusinessInfo.BusinessCentral);
            re.Add("BusinessCode", BusinessInfo.BusinessCode);
            re.Add("BusinessName", BusinessInfo.BusinessName);
            re.Add("BusinessTitle", BusinessInfo.BusinessTitle);
            re.Add("BusinessLogo", BusinessInfo.BusinessLogo);
            re.Add("BusinessWebsite", BusinessInfo.BusinessWebsite);
            re.Add("BusinessEmail", BusinessInfo.BusinessEmail);
            re.Add("BusinessTaxId", BusinessInfo.BusinessTaxId);
            re.Add("BusinessTel", BusinessInfo.BusinessTel);
            re.Add("BusinessPost", BusinessInfo.BusinessPost);
            re.Add("BusinessAddress", BusinessInfo.BusinessAddress);
            re.Add("BusinessDataBase", BusinessInfo.BusinessDataBase);
            re.Add("BusinessConnection", BusinessInfo.BusinessConnection);
            re.Add("BusinessDomain", BusinessInfo.BusinessDomain);
            re.Add("BusinessDirectory", BusinessInfo.BusinessDirectory);
            re.Add("BusinessOrder", BusinessInfo.BusinessOrder);
            re.Add("BusinessToken", BusinessInfo.BusinessToken);
            return re;
        }
        /// <summary>
        /// Differs from SaveBusinessToken in that it takes typed arguments and, on success, also
        /// updates the entry in Application.Businesses for this id. It then calls InitialToken on
        /// that entry, so it works with the new token without being loaded again.
        /// </summary>
        public static SqlResult SaveToken(AdvUser User, RunOption RunOption, int BusinessId, string BusinessToken)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var param = new JsonArray();
            param.Add("BusinessId", BusinessId.ToString(), FieldType.Id);
            param.Add("BusinessToken", BusinessToken, FieldType.Nvarchar);
            var r = Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", param, "BusinessId");
            if (r.ResultType == ResultType.Success)
            {
                var ba = Application.Businesses[BusinessId];
                // No entry exists when the business has not been loaded into
                // Application.Businesses. In that case only the table is changed.
                if (ba != null)
                {
                    ba.BusinessToken = BusinessToken;
                    ba.InitialToken(User, RunOption);
                }
            }
            return r;
        }
        /// <summary>
        /// With empty or null text only the Deleted filter is applied, so every undeleted business
        /// is returned.
        /// </summary>
        public static AdvData Search(AdvUser User, RunOption RunOption, string Text)
        {
            using var Sql = new AdvSql(SqlSource.Platform, "Businesses");
            if (!string.IsNullOrEmpty(Text))
            {
                // Doubling each single quote keeps the text inside the N'...' literal. For
                // example, O'Neil becomes O''Neil in all three LIKE patterns.
                string safeText = Text.Replace("'", "''");
                Sql.AppendQuery("(BusinessName like N'%" + safeText + "%')", "or");
                Sql.AppendQuery("(BusinessTitle like N'%" + safeText + "%')", "or");
                Sql.AppendQuery("(BusinessDomain like N'%" + safeText + "%')", "or");
            }
            Sql.Append("Deleted", false, FieldType.Bit);
            return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
        /// <summary>
        /// Returns -1 when the query fails and 0 when the result is empty or not an integer. For
        /// example, when there are no undeleted rows, MAX is NULL.
        /// </summary>
        public static int GetMaxOrder(AdvUser user, RunOption runOption)
        {
            using var Sql = new AdvSql(SqlSource.Platform, "Businesses");
            Sql.Output = "Max(BusinessOrder) + 1 as AMax";
            Sql.Append("Deleted", false, FieldType.Bit);
            var result = Application.Query.ExecSQLScaler(user, runOption, Sql.SqlOption, Sql.Create(), "AMax");
            if (result.ResultType == ResultType.Success)
            {
                if (!string.IsNullOrEmpty(result.Result.ToString()) && int.TryParse(result.Result.ToString(), out int maxOrder))
                    return maxOrder + 1;
                else
                    return 0;
            }
            return -1;
        }
    }
}
