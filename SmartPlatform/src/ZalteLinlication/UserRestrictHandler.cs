/*
 * Stores per-user restrictions on a program in the UserRestricts table, each with a name, active
 * and status flags, a device value, and optional IP, date and hour ranges. Every read filters on
 * Deleted=0. HasRestrict counts the live rows for a program, Load and Loads fetch one row or a
 * user's rows for a program, and Delete passes the id to the platform delete routine. SaveRestrict
 * validates its input, refuses a second live restriction with the same name for the same user when
 * creating, and then builds one field list that is used for either an insert or an update.
 */
using System;
using System.Linq;

namespace ZalteLinlication
{
    public static class UserRestrictHandler
    {
        /// <summary>
        /// Returns the scalar from the ACount column. When the query layer is not ready, it returns
        /// Failed with -1 and does not query the database.
        /// </summary>
        public static SqlResult HasRestrict(AdvUser User, RunOption RunOption, int ProgramId)
        {
            if (Application.ReadyQuery(User, RunOption))
            {
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    // Counts every live restriction on the program, whatever user it belongs to.
                    return Application.Query.ExecSQLScaler(User, RunOption, Sql,
@"Select Count(1)as ACount 
From UserRestricts where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)", "ACount");
                }
            }
            else
            {
                return new SqlResult(ResultType.Failed, (-1), "Cannot open Database");
            }
        }
        /// <summary>
        /// The id is added as a string detail, and ProDelete acts on the row keyed by
        /// UserRestrictId.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, string UserRestrictId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                using (var Detail = new JsonArray())
                {
                    Detail.Add("UserRestrictId", UserRestrictId);
                    return Application.Query.ProDelete(User, RunOption, Sql, "UserRestricts", Detail, "UserRestrictId");
                }
            }
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, string UserRestrictId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                // Returns at most one row; a restriction whose Deleted flag is set is not found.
                return Application.Query.ExecSQL(User, RunOption, Sql, @"Select top 1 * from UserRestricts where (deleted=0)and(UserRestrictId =" + SqlValue.Number(UserRestrictId) + ")");
            }
        }
        /// <summary>
        /// Returns all live restrictions that one user has on one program.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, string ProgramId, string UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select * from UserRestricts where (UserId=" + SqlValue.Number(UserId) + ")and(ProgramId=" + SqlValue.Number(ProgramId) + ")and(deleted=0)");
            }
        }
        /// <summary>
        /// Checks run in this order: UserId, ProgramId, RestrictName, then the duplicate-name
        /// check. The first failure returns LackData with its message, and nothing is written.
        /// </summary>
        public static SqlResult SaveRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["UserId"] == null || BaseDetail["UserId"].ToString() == "")
            {
                return new SqlResult(ResultType.LackData, "Select User");
            }
            else if (BaseDetail["ProgramId"] == null || BaseDetail["ProgramId"].ToString() == "")
            {
                return new SqlResult(ResultType.LackData, User.Message(Messages.PleaseSelectProgram));
            }
            else if (BaseDetail["RestrictName"] == null || BaseDetail["RestrictName"].ToString() == "")
            {
                return new SqlResult(ResultType.LackData, "Enter Restrict Name");
            }
            else if (BaseDetail["UserRestrictId"].ToString() == "")
            {
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    // Looks for an existing live restriction with this name for the user across
                    // all programs, not only the one being saved.
                    var Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, @"Select UserRestrictId from UserRestricts
where (UserId=" + SqlValue.Number(BaseDetail["UserId"].ToString()) + ")and(RestrictName=" + Code.Quote(BaseDetail["RestrictName"].ToString(), "'") + ")and(Deleted=0)", "UserRestrictId");
                    // Any non-empty id means the name is already taken, so a new record stops here
                    // with Exist Restrict.
                    if (!string.IsNullOrEmpty(Result.Result.ToString())) return new SqlResult(ResultType.LackData, "Exist Restrict");

                }

            }
            using (var Data = new JsonArray())
            {
                Data.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
                Data.Add("ProgramId", BaseDetail["ProgramId"].ToString(), FieldType.Integer);
                Data.Add("RestrictName", BaseDetail["RestrictName"].ToString(), FieldType.NVarChar);
                Data.Add("RestrictActive", BaseDetail["RestrictActive"].ToString(), FieldType.Boolean);
                Data.Add("RestrictStatus", BaseDetail["RestrictStatus"].ToString(), FieldType.Boolean);
                Data.Add("RestrictDevice", BaseDetail["RestrictDevice"].ToString(), FieldType.NVarChar);
                // Each optional bound is written as its typed value when present, or as an
                // explicit NULL. This way an update clears any bound the caller left blank instead
                // of keeping the old value.
                if (!BaseDetail.IsNullOrEmpty("RestrictStartIp"))
                {
                    Data.Add("RestrictStartIp", BaseDetail["RestrictStartIp"].ToString(), FieldType.NVarChar);
                }
                else
                {
                    Data.Add("RestrictStartIp", "NULL", FieldType.NULL);
                }
                if (!BaseDetail.IsNullOrEmpty("RestrictEndIp"))
                {
                    Data.Add("RestrictEndIp", BaseDetail["RestrictEndIp"].ToString(), FieldType.NVarChar);
                }
                else
                {
                    Data.Add("RestrictEndIp", "NULL", FieldType.NULL);
                }
                if (!BaseDetail.IsNullOrEmpty("RestrictStartDate"))
                {
                    Data.Add("RestrictStartDate", BaseDetail["RestrictStartDate"].ToString(), FieldType.Date);
                }
                else
                {
                    Data.Add("RestrictStartDate", "NULL", FieldType.NULL);
                }
                if (!BaseDetail.IsNullOrEmpty("RestrictEndDate"))
                {
                    Data.Add("RestrictEndDate", BaseDetail["RestrictEndDate"].ToString(), FieldType.Date);
                }
                else
                {
                    Data.Add("RestrictEndDate", "NULL", FieldType.NULL);
                }
                if (!BaseDetail.IsNullOrEmpty("RestrictStartHour"))
                {
                    Data.Add("RestrictStartHour", BaseDetail["RestrictStartHour"].ToString(), FieldType.Time);
                }
                else
                {
                    Data.Add("RestrictStartHour", "NULL", FieldType.NULL);
                }
                if (!BaseDetail.IsNullOrEmpty("RestrictEndHour"))
                {
                    Data.Add("RestrictEndHour", BaseDetail["RestrictEndHour"].ToString(), FieldType.Time);
                }
                else
                {
                    Data.Add("RestrictEndHour", "NULL", FieldType.NULL);
                }
                // Deleted is written as false on both insert and update.
                Data.Add("Deleted", "false", FieldType.Boolean);

                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    // The id decides the path: when present it is added last and the row is
                    // updated by UserRestrictId; when absent a new row is inserted and its id is
                    // returned.
                    if (!BaseDetail.IsNullOrEmpty("UserRestrictId"))
                    {
                        Data.Add("UserRestrictId", BaseDetail["UserRestrictId"].ToString());
                        return Application.Query.ProUpdate(User, RunOption, Sql, "UserRestricts", Data, "UserRestrictId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User, RunOption, Sql, "UserRestricts", Data, "UserRestrictId");
                    }
                }
            }
        }
    }
}
