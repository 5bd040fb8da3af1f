/*
 * Provides the database operations on the UserPrograms table, which links users to programs. A row
 * is switched on or off by setting its Deleted flag instead of being removed: Deleted=0 marks the
 * link active and Deleted=1 marks it inactive. Every method opens its own platform SqlOption in a
 * using block and runs a single statement or an upsert, so callers need no setup and no particular
 * call order. Any id that arrives as a string is passed through SqlValue.Number before it is
 * placed in the SQL text. Loads merges the user's active links into the visible program list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalteLinlication
{
    internal static class SqlValue
    {
        /// <summary>
        /// Returns Value re-printed as a long, or the SQL word NULL when it does not parse. For
        /// example "007" gives "7", "-3" gives "-3", and "12a" or a value past long's range gives
        /// "NULL". A condition such as UserProgramId=NULL matches no rows under standard SQL null
        /// comparison, so a bad id makes the statement affect nothing.
        /// </summary>
        internal static string Number(string Value)
        {
            long Parsed;
            return long.TryParse(Value, out Parsed) ? Parsed.ToString() : "NULL";
        }
    }
    public static class UserProgramHandler
    {
        /// <summary>
        /// Reactivates one link by its UserProgramId. Because of top(1), at most one row changes.
        /// </summary>
        public static SqlResult Active(AdvUser User, RunOption RunOption, string UserProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, @"Update top(1) UserPrograms Set
Deleted=0 where (UserProgramId=" + SqlValue.Number(UserProgramId) + ")");
            }
        }
        /// <summary>
        /// Mirror of Active: it sets Deleted=1 on at most one row, matched by UserProgramId.
        /// </summary>
        public static SqlResult DisActive(AdvUser User, RunOption RunOption, string UserProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, @"Update top(1) UserPrograms Set
Deleted=1 where (UserProgramId=" + SqlValue.Number(UserProgramId) + ")");
            }
        }
        /// <summary>
        /// Upsert keyed on the UserId and ProgramId pair. The lookup runs first, and its id decides
        /// whether the same field list is written as an update or as an insert. Both paths leave
        /// Deleted false.
        /// </summary>
        internal static SqlResult Active(AdvUser User, RunOption RunOption, string UserId, string ProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                var Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, @"Select top(1) UserProgramId from UserPrograms
where (UserId=" + SqlValue.Number(UserId) + ")and(ProgramId=" + SqlValue.Number(ProgramId) + ")", "UserProgramId");
                using (var List = new JsonArray())
                {
                    List.Add("UserId", UserId, FieldType.Integer);
                    List.Add("ProgramId", ProgramId, FieldType.Integer);
                    List.Add("Deleted", "false", FieldType.Boolean);
                    // A positive ResultId is used as the existing row's key. Any other value,
                    // including a lookup that found nothing, leads to the insert branch.
                    if (Result.ResultId > 0)
                    {
                        List.Add("UserProgramId", Result.ResultId, FieldType.Integer);
                        return Application.Query.ProUpdate(User, RunOption, Sql, "UserPrograms", List, "UserProgramId");
                    }
                    else return Application.Query.ProInsert(User, RunOption, Sql, "UserPrograms", List, "UserProgramId");
                }
            }
        }
        /// <summary>
        /// True only when the query succeeds and finds at least one active link for the pair. A
        /// failed query also returns false, so callers cannot tell "no link" apart from an error.
        /// </summary>
        internal static bool Check(AdvUser User, RunOption RunOption, string UserId, string ProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                var Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, @"Select Count(1) as ACount from UserPrograms where (UserId=" + SqlValue.Number(UserId) + ")and(ProgramId =" + SqlValue.Number(ProgramId) + ")and(Deleted=0)", "ACount");
                if (Result.ResultType == ResultType.Successful) return (Result.ResultId > 0);
                else return false;
            }
        }
        /// <summary>
        /// Deactivates at most one link for the pair through Application.Query, not through the
        /// user's business query.
        /// </summary>
        internal static SqlResult DisActive(AdvUser User, RunOption RunOption, string UserId, string ProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, Sql, @"Update top(1) UserPrograms Set
Deleted=1 where (UserId=" + SqlValue.Number(UserId) + ")and(ProgramId=" + SqlValue.Number(ProgramId) + ")");
            }
        }
        /// <summary>
        /// Returns the pair's row whether it is active or deleted, so callers can read the Deleted
        /// column. UserId is an int and goes into the SQL directly.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, string ProgramId, int UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, @"Select UserProgramId,Deleted from UserPrograms where (UserId=" + UserId.ToString() + ")and(ProgramId =" + SqlValue.Number(ProgramId) + ")");
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId)
        {
            // A UserId of zero or less fails before any query runs.
            if (UserId <= 0) return new AdvData(ResultType.Failed, -1, User.Message(Messages.ErrorEnoughColumn));
            // The visible programs are loaded first and then annotated in place. A program the
            // user has not linked keeps no Selected, UserProgramId or ProgramOrder values.
            var Programs = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible);
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                using (var Results = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, @"Select UserProgramId,ProgramId,ProgramOrder from UserPrograms where (deleted=0)and(UserId=" + UserId.ToString() + ")"))
                {
                    // Every active link is checked against every program, so the cost is links
                    // times programs. A link to a program missing from the visible list is
                    // ignored. If one program has several active links, AddReplace makes the last
                    // one read win.
                    while (Results.Read())
                    {
                        foreach (AdvDataRow RowData in Programs)
                        {
                            if (RowData["ProgramId"] != null && RowData["ProgramId"].ToString() == Results["ProgramId"].ToString())
                            {
                                RowData.AddReplace("Selected", "true");
                                RowData.AddReplace("UserProgramId", Results["UserProgramId"].ToString());
                                RowData.AddReplace("ProgramOrder", Results["ProgramOrder"].ToString());
                            }
                        }
                    }
                }
            }

            return Programs;
        }
        /// <summary>
        /// Deactivates every link of the user in one statement, with no top(1) limit.
        /// </summary>
        public static SqlResult Reset(AdvUser User, RunOption RunOption, int UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, Sql, @" Update UserPrograms set Deleted=1 where UserId=" + UserId.ToString());
            }
        }
        /// <summary>
        /// Always inserts a new active link with ProgramOrder 0. Unlike the internal Active, it
        /// does not look for an existing row first.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var Data = new JsonArray())
            {
                Data.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
                Data.Add("ProgramId", BaseDetail["ProgramId"].ToString(), FieldType.Integer);
                Data.Add("ProgramOrder", "0", FieldType.Integer);
                Data.Add("Deleted", "false", FieldType.Boolean);

                using (var Sql = new SqlOption(SqlSource.Platform))
                {

                    return Application.Query.ProInsert(User, RunOption, Sql, "UserPrograms", Data, "UserProgramId");
                }
            }
        }
        /// <summary>
        /// Reads a link's ProgramOrder as a scalar. An unparsable id turns into NULL and matches
        /// nothing.
        /// </summary>
        public static SqlResult Load(AdvUser User, RunOption RunOption, string UserProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql, @"Select top 1 ProgramOrder from UserPrograms where UserProgramId=" + SqlValue.Number(UserProgramId), "ProgramOrder");
            }
        }
        /// <summary>
        /// Writes ProgramOrder to at most one link, chosen by its UserProgramId.
        /// </summary>
        public static SqlResult Update(AdvUser User, RunOption RunOption, int ProgramOrder, string UserProgramId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, @"Update top(1) UserPrograms 
set ProgramOrder=" + ProgramOrder.ToString() + @"
where UserProgramId=" + SqlValue.Number(UserProgramId));
            }
        }
        /// <summary>
        /// Runs a statement built by the caller's AdvSql, together with that object's own SqlOption
        /// and paging.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.SqlPaging, Sql.Create());
        }
    }
}
