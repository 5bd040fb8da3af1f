/*
 * Reads and writes the per-user rule rows in UserRules, each of which ties a user to an object
 * rule with a CanUse flag. Save performs an upsert, taking the program id from the user's current
 * program and the other fields from the request. The other methods look up a single rule id or
 * CanUse value, soft-delete the rules of an object through its ObjectRules, or list rules joined
 * through an ObjectRules subquery.
 */
using System;
using System.Linq;

namespace ZalteLinlication
{
    public static class UserRuleHandler
    {
        /// <summary>
        /// The existing row is matched on UserId and ObjectRuleId only, not on ProgramId. A match
        /// is updated in place with the current program's id, and no match leads to an insert.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var Data = new JsonArray())
            {
                Data.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
                Data.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
                Data.Add("ObjectRuleId", BaseDetail["ObjectRuleId"].ToString(), FieldType.Integer);
                Data.Add("CanUse", BaseDetail["CanUse"].ToString(), FieldType.Boolean);

                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    string UserRuleId = Application.Query.ExecSQLScaler(User, RunOption, Sql, @"
Select UserRuleId from UserRules
Where (UserId=" + SqlValue.Number(BaseDetail["UserId"].ToString()) + ")and(ObjectRuleId=" + SqlValue.Number(BaseDetail["ObjectRuleId"].ToString()) + ")", "UserRuleId").Result.ToString();
                    // When the scalar returns an empty string, no row exists and the code falls
                    // through to the insert.
                    if (!string.IsNullOrEmpty(UserRuleId))
                    {
                        Data.Add("UserRuleId", UserRuleId);
                        return Application.Query.ProUpdate(User, RunOption, Sql, "UserRules", Data, "UserRuleId");
                    }
                    return Application.Query.ProInsert(User, RunOption, Sql, "UserRules", Data, "UserRuleId");
                }
            }
        }
        /// <summary>
        /// Looks the rule up by ApplicationRoleId, not by UserId, together with the program and the
        /// object rule.
        /// </summary>
        public static SqlResult GetUserRuleId(AdvUser User, RunOption RunOption, int ApplicationRoleId, string ProgramId, string ObjectRuleId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQLScaler(User, RunOption, Sql, @"Select UserRuleId
from UserRules 
where (ApplicationRoleId=" + ApplicationRoleId.ToString() + ")and(ProgramId=" + SqlValue.Number(ProgramId) + ")and ObjectRuleId=" + SqlValue.Number(ObjectRuleId), "UserRuleId");
            }
        }
        /// <summary>
        /// Sets Deleted=1 on every still-active user rule whose object rule belongs to ObjectId.
        /// Rows that are already deleted are not touched again.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, string ObjectId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, @"
update UserRules set Deleted = 1 where (ObjectRuleId in (select ObjectRuleId from ObjectRules where ObjectId=
" + SqlValue.Number(ObjectId) + "))and(deleted=0)");
            }
        }
        /// <summary>
        /// Query is appended right after (Deleted=0) inside the ObjectRules subquery. It must
        /// therefore be empty or start with a conjunction, such as and(ProgramId=5), to keep the
        /// SQL valid.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, string UserId, string Query)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, @"Select * from UserRules 
where (UserId=" + SqlValue.Number(UserId) + ")and(ObjectRuleId in(select ObjectRuleId from ObjectRules where (Deleted=0)" + Query + "))");
            }
        }
        /// <summary>
        /// Reads CanUse for one user, object rule and program. The two int ids are written into the
        /// SQL directly.
        /// </summary>
        public static SqlResult GetCanUse(AdvUser User, RunOption RunOption, string ObjectRuleId, int UserId, int ProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql, @"Select CanUse From UserRules
where 
 (ObjectRuleId=" + SqlValue.Number(ObjectRuleId) + ")and(UserId=" + UserId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")", "CanUse");
            }
        }
        /// <summary>
        /// Reads UserRulesInfo rows for the program's active object rules whose ObjectId is 0.
        /// </summary>
        internal static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, @"Select * from UserRulesInfo
where 
 (ObjectRuleId in(select ObjectRuleId from ObjectRules where 
(ProgramId="+ ProgramId.ToString() + ")and(ObjectId=0)and(Deleted=0)))");
            }
        }
    }


}
