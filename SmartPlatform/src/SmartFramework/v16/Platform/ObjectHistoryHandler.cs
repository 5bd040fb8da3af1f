/*
 * Queries the logs.ObjectHistories table for a count, single rows, paged lists and grouped
 * summaries, all limited to rows with Deleted=0 except Search. The methods that take
 * AdvObjectConditions add a Deleted=0 condition to the caller's collection and splice its
 * FilterQuery into the where clause. Those methods page with Application.MaxRowCount rows per
 * page.
 */
using System;
using System.Security.Cryptography;

namespace SmartFramework.v16.Platform
{
    /// <summary>
    /// Object History
    /// </summary>
    public static class ObjectHistoryHandler
    {
        /// <summary>
        /// Returns the count as text, or -1 as text when the query fails.
        /// </summary>
        public static string Count(AdvUser User, RunOption RunOption)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {


                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, "Select count(1) as Acount from logs.ObjectHistories where (Deleted=0)", "Acount");
                if (Result.ResultType == ResultType.Success)
                {
                    return Result.ToString();
                }
                else
                {
                    return "-1";
                }
            }
        }

        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectHistoryId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select top 1 * from logs.ObjectHistories where (ObjectHistoryId=" + ObjectHistoryId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Adds Deleted=0 to the caller's Condition, so reusing the same collection adds it again.
        /// Rows are grouped by object, history type, data id and name, and each group returns its
        /// highest ObjectHistoryId, its row count and its first and last HistoryDate.
        /// </summary>
        public static AdvData LoadLast(AdvUser User, RunOption RunOption, AdvObjectConditions Condition, int PageIndex)
        {

            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    Condition.Add(new AdvObjectCondition(null, "(Deleted=0)", "", "", ""));

                    return Application.Query.ExecSQL(User, RunOption, Sql, Paging, "Select ObjectId,HistoryType,HistoryDataId,HistoryName,Max(ObjectHistoryId) as ObjectHistoryId,Count(1) as LogCount, Min(HistoryDate) as StartDate, Max(HistoryDate) as EndDate from logs.ObjectHistories where " + Condition.FilterQuery + " Group by ObjectId,HistoryType,HistoryDataId,HistoryName");
                }
            }

        }
        /// <summary>
        /// The caller sets the page size here, and rows come newest first by ObjectHistoryId.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int PagingCount, int PageIndex)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (SqlPaging Paging = new SqlPaging(PageIndex,PagingCount))
                {
                    return Application.Query.ExecSQL(User, RunOption, Sql, Paging, "select * from logs.ObjectHistories where (Deleted=0) order by ObjectHistoryId desc");
                }
            }
        }

        /// <summary>
        /// Returns the latest 30 entries of the given type for the current user in the current
        /// program. User.Program(RunOption) must return a program, since its ProgramId is read.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvObjectActionType ActionType)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "select top 30 * from logs.ObjectHistories where (UserId=" + User.UserId.ToString() + ")and(HistoryType=" + ((int)ActionType).ToString() + ")and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(Deleted=0) order by ObjectHistoryId desc");
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvObjectConditions Condition, int PageIndex)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    Condition.Add(new AdvObjectCondition(null, "(Deleted=0)", "", "", ""));

                    return Application.Query.ExecSQL(User, RunOption, Sql, Paging, "Select * from logs.ObjectHistories where " + Condition.FilterQuery + " order by HistoryDate desc");
                }
            }
        }
        /// <summary>
        /// Joins each object from Objects to its history count and date range. The Deleted=0
        /// condition filters history rows only, and objects without matching history drop out of
        /// the inner join.
        /// </summary>
        public static AdvData LoadSummary(AdvUser User, RunOption RunOption, AdvObjectConditions Condition, int PageIndex)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    Condition.Add(new AdvObjectCondition(null, "(Deleted=0)", "", "", ""));
                    return Application.Query.ExecSQL(User, RunOption, Sql, Paging, "Select * from Objects join(Select ObjectId, Count(1) as LogCount, Min(historydate) as StartDate, Max(historydate) as EndDate from logs.ObjectHistories where " + Condition.FilterQuery + " Group by ObjectId) as Logs on Logs.ObjectId = Objects.ObjectId");
                }
            }
        }

        /// <summary>
        /// Matches Text in Subject, Des or ObjectTitle with no Deleted filter, so deleted rows are
        /// returned too. Single quotes are doubled for the N'...' literals, and a null Text matches
        /// every non-null value.
        /// </summary>
        public static AdvData Search(AdvUser User, RunOption RunOption, string Text)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "select * from logs.ObjectHistories where Subject like N'%" + Text?.Replace("'", "''") + "%' or Des Like N'%" + Text?.Replace("'", "''") + "%' or [ObjectTitle] Like N'%" + Text?.Replace("'", "''") + "%' ");
            }
        }
    }

}
