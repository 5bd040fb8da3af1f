/*
 * Manages rows in UserSessions, whose Deleted flag ends a session instead of removing it. Count,
 * Load and the paged Loads read sessions, and the other three methods set Deleted=1 on one
 * session, on all of a user's sessions, or on all of them but one.
 */
using System.Linq;

namespace ZalteLinlication
{
    public static class UserSessionHandler
    {
        /// <summary>
        /// Counts sessions that are not deleted. It returns -1 when the query fails, so a caller
        /// can tell an error apart from zero sessions.
        /// </summary>
        public static int Count(AdvUser User, RunOption RunOption)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                var Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, @"Select 
count(1) as ACount
From 
UserSessions where Deleted=0", "ACount");
                if (Result.ResultType == ResultType.Successful)
                    return (int)Result.ResultId;
                else return -1;

            }
        }
        /// <summary>
        /// Reads one active session, selected by the UserSessionId in BaseDetail, from
        /// UserSessionsInfo.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, @"Select top 1
* 
from UserSessionsInfo where (UserSessionId=" + SqlValue.Number(BaseDetail["UserSessionId"].ToString()) + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Has no Deleted=0 filter, so calling it again on an ended session succeeds and changes
        /// nothing.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, "Update UserSessions Set Deleted = 1 where UserSessionId=" + SqlValue.Number(BaseDetail["UserSessionId"].ToString()));
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.SqlPaging, Sql.Create());
        }
        /// <summary>
        /// Ends every active session of the user.
        /// </summary>
        public static SqlResult Terminate(AdvUser User, RunOption RunOption, long UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, Sql, @"Update UserSessions set Deleted=1 where (UserId=" + UserId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Ends all of the user's active sessions except UserSessionId, so that one session stays
        /// open.
        /// </summary>
        public static SqlResult TerminateOther(AdvUser User, RunOption RunOption, long UserId, int UserSessionId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, Sql, @"Update UserSessions set Deleted=1 where (UserId=" + UserId.ToString() + ")and(UserSessionId!=" + UserSessionId.ToString() + ")and(Deleted=0)");
            }
        }
    }
}
