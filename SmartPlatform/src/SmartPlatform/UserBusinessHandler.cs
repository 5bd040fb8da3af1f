/*
 * Keeps the links between users and businesses in UserBusinesses on the platform database, and
 * only ever flips a link's Deleted flag instead of removing the row. Each method opens a platform
 * SqlOption and hands SQL text or a JsonList of fields to Application.Query. String ids pass
 * through SqlNumber before they are placed in SQL.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SmartPlatform
{
    static public class UserBusinessHandler
    {
        /// <summary>
        /// Turns a string id into a SQL integer literal. "42" gives 42, " 7 " gives 7, and null,
        /// empty or non-numeric text such as "abc" gives NULL. An equality test against NULL
        /// matches no row under standard SQL null semantics.
        /// </summary>
        static private String SqlNumber(String Value)
        {
            return long.TryParse(Value, out long Number) ? Number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        /// <summary>
        /// Restores one link by its own id by clearing Deleted; top(1) caps the update at a single
        /// row.
        /// </summary>
        static public SqlResult Active(AdvUser User, RunOption RunOption, String UserBusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {

                return Application.Query.RunSQL(User, RunOption, SqlOption, $"update top(1) UserBusinesses set Deleted = 0 where (UserBusinessId={SqlNumber(UserBusinessId)})");
            }
        }

        static public SqlResult Active(AdvUser User, RunOption RunOption, String UserId, String BusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // This lookup ignores Deleted, so a soft-deleted link for the pair is found and
                // revived instead of a second row being inserted.
                SqlResult CheckSqlResult = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, $"select top(1) UserBusinessId from UserBusinesses where (UserId={SqlNumber(UserId)})and(BusinessId={SqlNumber(BusinessId)})", "UserBusinessId");
                using (JsonList NewUserBusiness = new JsonArray())
                {
                    NewUserBusiness.Add("UserId", UserId, FieldType.Numeric);
                    NewUserBusiness.Add("BusinessId", BusinessId, FieldType.Numeric);
                    NewUserBusiness.Add("Deleted", "false", FieldType.Boolean);

                    // A positive ResultId is the existing row's id. For example, 15 updates row 15
                    // with the same UserId and BusinessId and Deleted false. Any other value falls
                    // through to an insert.
                    if (CheckSqlResult.ResultId > 0)
                    {
                        NewUserBusiness.Add("UserBusinessId", CheckSqlResult.ResultId, FieldType.Numeric);
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserBusinesses", NewUserBusiness, "UserBusinessId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "UserBusinesses", NewUserBusiness, "UserBusinessId");
                    }
                }
            }
        }

        /// <summary>
        /// Soft-deletes one link by its id; the row stays, so Active can bring it back.
        /// </summary>
        static public SqlResult DisActive(AdvUser User, RunOption RunOption, String UserBusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {

                return Application.Query.RunSQL(User, RunOption, SqlOption, $"update top(1) UserBusinesses set Deleted = 1 where (UserBusinessId={SqlNumber(UserBusinessId)})");
            }
        }

        /// <summary>
        /// top(1) limits this to one matching row even if the pair occurs several times.
        /// </summary>
        static public SqlResult DisActive(AdvUser User, RunOption RunOption, String UserId, String BusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, SqlOption, $"update top(1) UserBusinesses set Deleted = 1 where (UserId={SqlNumber(UserId)})and(BusinessId={SqlNumber(BusinessId)})");
            }
        }

        /// <summary>
        /// Returns null when no row has that id, otherwise wraps the first row in a UserBusiness.
        /// Only BusinessOrder is selected, so that detail carries just that column.
        /// </summary>
        static public UserBusiness Load(AdvUser User, RunOption RunOption, String UserBusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select top 1 BusinessOrder from UserBusinesses where UserBusinessId={SqlNumber(UserBusinessId)}"))
                {
                    if (AdvData.Read())
                    {
                        return new UserBusiness(AdvData.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        static public AdvData Loads(AdvUser User, RunOption RunOption, int UserId)
        {
            // A non-positive UserId ends here with a FatalError result (id -1), and no query is
            // run.
            if (UserId <= 0)
                return new AdvData(ResultType.FatalError, -1, User.Message(Messages.ErrorEnoughColumn));
            // The list comes from the calling User, not from UserId, so links of UserId to
            // businesses outside that list are dropped.
            AdvData BusinessData = User.Businesses(RunOption).ToData(User, RunOption);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (var AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select UserBusinessId,BusinessId,BusinessOrder from UserBusinesses where (deleted=0)and(UserId={UserId.ToString()})"))
                {
                    while (AdvData.Read())
                    {
                        // Each active link is matched to business rows by comparing BusinessId as
                        // strings. A match gets Selected True plus the link's id and order,
                        // replacing earlier values. Unmatched rows keep whatever fields they had,
                        // so Selected may be absent.
                        foreach (AdvDataRow Detail in BusinessData)
                        {
                            if ((Detail["BusinessId"] != null) && (Detail["BusinessId"].ToString() == AdvData["BusinessId"].ToString()))
                            {
                                Detail.AddReplace("Selected", "True");
                                Detail.AddReplace("UserBusinessId", AdvData["UserBusinessId"].ToString());
                                Detail.AddReplace("BusinessOrder", AdvData["BusinessOrder"].ToString());
                            }
                        }
                    }
                }
                return BusinessData;
            }
        }

        /// <summary>
        /// BusinessId comes before UserId here, unlike the other overloads. Deleted rows are
        /// returned too, with their Deleted flag, so the caller can tell them apart.
        /// </summary>
        static public AdvData Loads(AdvUser User, RunOption RunOption, String BusinessId, String UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select UserBusinessId,Deleted from UserBusinesses where (UserId={SqlNumber(UserId)})and(BusinessId ={SqlNumber(BusinessId)})");
            }
        }

        /// <summary>
        /// Soft-deletes every link of the user with no row limit.
        /// </summary>
        static public SqlResult Reset(AdvUser User, RunOption RunOption, String UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, SqlOption, $"Update UserBusinesses set Deleted=1 where UserId={SqlNumber(UserId)}");
            }
        }

        /// <summary>
        /// Always inserts a new active row from Select, without checking for an existing pair as
        /// the two-id Active overload does.
        /// </summary>
        static public SqlResult Save(AdvUser User, RunOption RunOption, UserBusiness Select)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {

                using (JsonList NewUserBusiness = new JsonArray())
                {
                    NewUserBusiness.Add("UserId", Select.UserId, FieldType.Numeric);
                    NewUserBusiness.Add("BusinessId", Select.BusinessId, FieldType.Numeric);
                    NewUserBusiness.Add("BusinessOrder", Select.BusinessOrder, FieldType.Numeric);
                    NewUserBusiness.Add("Deleted", "false", FieldType.Boolean);

                    return Application.Query.ProInsert(User, RunOption, SqlOption, "UserBusinesses", NewUserBusiness, "UserBusinessId");
                }
            }
        }

        static public bool Check(AdvUser User, RunOption RunOption, String UserId, String BusinessId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, $"Select Count(1) as ACount from UserBusinesses where (UserId={SqlNumber(UserId)})and(BusinessId ={SqlNumber(BusinessId)})and(Deleted=0)", "ACount");
                // True only when the count query succeeds and finds at least one active link; a
                // failed query reads as false.
                if (Result.ResultType == ResultType.SqlOk)
                    return (Result.ResultId > 0);
                return false;
            }
        }
    }
}
