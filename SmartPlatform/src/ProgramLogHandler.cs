/*
 * Reads, writes and clears entries in the logs.ProgramLogs table and reads them back through the
 * logs.ProgramLogsInfo view. Loads and Clear scope themselves to the current program from
 * User.Program(RunOption) and cover all programs when its id is 0. Save inserts a title and note
 * through Application.Query after a connection check. SaveProgramLog builds a fuller entry for the
 * SpInsertProLogs procedure on the business query and returns the new id or -1. Each of the two
 * write methods sets a no-save log flag on its SqlOption before writing.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

public static class ProgramLogHandler
{
    /// <summary>
    /// Accepts a comma list of column names, each optionally bracketed and followed by asc or desc,
    /// such as "LogDate desc, [LogTitle]". Anything else, such as an expression or a trailing
    /// parenthesis, fails the match.
    /// </summary>
    private static readonly Regex OrderByPattern = new Regex(
        @"^\s*\[?[A-Za-z_][A-Za-z0-9_]*\]?(\s+(asc|desc))?\s*(,\s*\[?[A-Za-z_][A-Za-z0-9_]*\]?(\s+(asc|desc))?\s*)*$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    /// <summary>
    /// Counts the program's non-deleted rows with logType 0 and returns the count as text.
    /// </summary>
    public static string Count(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQLScaler(User, RunOption, pSqlOption,
            "Select Count(*)As ACount from logs.ProgramLogs where (ProgramId=" + ProgramId.ToString() + ")and(logType=0)and(Deleted=0)", "ACount").Result.ToString();
        }
    }

    /// <summary>
    /// Counts every row in logs.ProgramLogs, with no program or Deleted filter. It reads ResultId
    /// on success and returns -1 on failure.
    /// </summary>
    public static int Count(AdvUser User, RunOption RunOption)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlResult pResult = Application.Query.ExecSQLScaler(User, RunOption, pSqlOption, "Select Count(1) as ACount from logs.ProgramLogs", "ACount");
            if (pResult.ResultType == ResultType.Success)
                return (int)pResult.ResultId;
        }

        return -1;
    }

    /// <summary>
    /// Removes one entry by id with a real DELETE, unlike the deleted=1 flag used elsewhere. Single
    /// quotes in the id are doubled inside the literal.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ProgramLogId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, pSqlOption, "Delete From logs.ProgramLogs where ProgramLogId='" + ProgramLogId?.Replace("'", "''") + "'");
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, string LogTitle, string LogNote)
    {
        using (JsonList pList = new JsonArray())
        {
            pList.Add("LogTitle", LogTitle);
            pList.Add("LogNote", LogNote);

            using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
            {
                pSqlOption.LogSave = false;

                // Application.Query is null-checked before IsConnected is called. A missing or
                // unconnected query returns an Error result carrying "NotConnect" instead of
                // throwing.
                if (Application.Query != null && Application.Query.IsConnected(User, RunOption, false) == ConnectionType.Connect)
                    return Application.Query.ProInsert(User, RunOption, pSqlOption, "logs.ProgramLogs", pList, string.Empty);
                else
                    return new SqlResult(ResultType.Error, "NotConnect");
            }
        }
    }

    /// <summary>
    /// Returns one page of log rows, Application.MaxRowCount long, filtered by the current program
    /// unless its id is 0.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int PageIndex, string LogType, string LogText, string LogTitle, string OrderBy)
    {
        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "logs.ProgramLogsInfo"))
        using (SqlPaging pPaging = new SqlPaging(PageIndex, Application.MaxRowCount))
        {

            if (User.Program(RunOption).ProgramId != 0)
            {
                pSql.Append("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Int, "=");
            }

            if (!string.IsNullOrEmpty(LogType))
            {
                // LogType, LogText and LogTitle each filter by exact equality when given. Empty
                // values add no condition.
                pSql.Append("LogType", LogType.ToString(), FieldType.Int, "=");
            }

            if (!string.IsNullOrEmpty(LogText))
            {
                pSql.Append("LogText", LogText.ToString(), FieldType.Char, "=");
            }

            if (!string.IsNullOrEmpty(LogTitle))
            {
                pSql.Append("LogTitle", LogTitle, FieldType.Char, "=");
            }

            pSql.Append("Deleted", "0", FieldType.Bool, "=");
            // A missing or non-matching OrderBy gives newest first by ProgramLogId. For example,
            // "LogDate desc" is kept, but "LogDate desc)" is replaced.
            pSql.OrderBy = string.IsNullOrEmpty(OrderBy) || !OrderByPattern.IsMatch(OrderBy) ? "ProgramLogId desc" : OrderBy;

            return Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pPaging, pSql.Create());
        }
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, string ProgramLogId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            // Reads one entry from the ProgramLogsInfo view by id, with single quotes doubled.
            return Application.Query.ExecSQL(User, RunOption, pSqlOption, "Select top 1 * From logs.ProgramLogsInfo where ProgramLogId='" + ProgramLogId?.Replace("'", "''") + "'");
        }
    }

    /// <summary>
    /// Hard-deletes non-deleted logs of the current program, or of all programs when its id is 0;
    /// Week and Month keep the last 7 or 30 days, any other type deletes them all. A LogType of 0
    /// or more deletes only the logs of that level.
    /// </summary>
    public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType, int LogType = -1)
    {
        StringBuilder pWhere = new StringBuilder("where (Deleted=0)");

        if (User.Program(RunOption).ProgramId != 0)
        {
            pWhere.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
        }

        if (LogType >= 0)
        {
            pWhere.Append("and(LogType=" + LogType.ToString() + ")");
        }

        // Any ClearType other than the three cases below adds no date limit. The cutoffs use
        // getdate(), the database server's clock.
        switch (ClearType)
        {
            case ClearType.Week:
                pWhere.Append("and(logDate<DATEADD(day,-7,getdate()))");
                break;

            case ClearType.Month:
                pWhere.Append("and(logDate<DATEADD(day,-30,getdate()))");
                break;

            // Year keeps the last year, counted with DATEADD(year,-1) rather than a fixed number
            // of days.
            case ClearType.Year:
                pWhere.Append("and(logDate<DATEADD(year,-1,getdate()))");
                break;
        }

        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, pSqlOption, "Delete From logs.ProgramLogs " + pWhere);
        }
    }

    /// <summary>
    /// Writes a structured log entry through SpInsertProLogs and returns its id from ResultId. It
    /// returns -1 when nothing is written or writing fails.
    /// </summary>
    public static long SaveProgramLog(AdvUser User, RunOption RunOption, AdvLogItem LogItem)
    {
        try
        {
            bool pSave = true;
            // Outside SmartClient, an entry is written only when a connection string is set. In
            // every case the application source must also be DataBase; otherwise the method falls
            // through to -1.
            if (Application.ApplicationRoot != ApplicationRoot.SmartClient)
            {
                pSave = string.IsNullOrEmpty(Application.ConnectionString) == false;
            }

            if (pSave == true && Application.ApplicationSource == ApplicationSource.DataBase)
            {
                using (JsonList pList = new JsonArray())
                {
                    pList.Append("BusinessId", User.BusinessId, FieldType.Int);

                    // The program id comes from the action item when that item names a nonzero
                    // program, and from the user otherwise.
                    if (RunOption.ActionItem != null && RunOption.ActionItem.ActProgram != 0)
                    {
                        pList.Append("ProgramId", RunOption.ActionItem.ActProgram, FieldType.Int);
                    }
                    else
                    {
                        pList.Append("ProgramId", User.ProgramId, FieldType.Int);
                    }

                    // UserId is sent only for a user that passes CheckUser.
                    if (User.CheckUser())
                    {
                        pList.Append("UserId", User.UserId, FieldType.Int);
                    }

                    pList.Append("ProgramVersion", Application.ApplicationVersion, FieldType.Char);
                    pList.Append("WebLogId", User.WebLogId, FieldType.Int);

                    if (RunOption != null && !string.IsNullOrEmpty(RunOption.ActionName))
                    {
                        pList.Append("ObjectName", RunOption.ActionName, FieldType.Char);
                    }
                    else
                    {
                        pList.Append("ObjectName", "", FieldType.Char);
                    }

                    // ObjectAction prefers the run option's action and falls back to the log
                    // item's ActionType.
                    if (RunOption != null && !string.IsNullOrEmpty(RunOption.ObjectAction))
                    {
                        pList.Append("ObjectAction", RunOption.ObjectAction, FieldType.Char);
                    }
                    else
                    {
                        pList.Append("ObjectAction", LogItem.ActionType, FieldType.Char);
                    }

                    pList.Append("LogTypeId", (int)LogItem.LogType, FieldType.Int);

                    pList.Append("LogTitle", LogItem.LogTitle, FieldType.Char);
                    pList.Append("LogText", LogItem.LogText, FieldType.Char);
                    pList.Append("LogNote", LogItem.LogNote, FieldType.Char);

                    using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
                    {
                        pSqlOption.LogMode = LogMode.NoSave;

                        // Without a business, nothing is written: the action, title and text go to
                        // Application.ApplicationLog and -1 is returned. A failed procedure call
                        // is handled the same way, with its note added.
                        if (User.Business(RunOption) != null)
                        {
                            SqlResult pResult = User.Business(RunOption).Query().ExecProScaler(User, RunOption, pSqlOption, "SpInsertProLogs", pList);

                            if (pResult.ResultType != ResultType.Success)
                            {
                                Application.ApplicationLog.Append(LogType.UnExpectedError, "SaveProLog", RunOption.ActionName + ":" + LogItem.LogTitle + ":" + LogItem.LogText + ":" + pResult.Note);
                                return -1;
                            }
                            else
                                return pResult.ResultId;
                        }
                        else
                        {
                            Application.ApplicationLog.Append(LogType.UnExpectedError, "SaveProLog", RunOption.ActionName + ":" + LogItem.LogTitle + ":" + LogItem.LogText);
                            return -1;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception is recorded in ApplicationLog with the Code:11000 prefix, and the
            // method returns -1 rather than throwing.
            Application.ApplicationLog.Append(LogType.UnExpectedError, "SaveProLog", "Code:11000->" + ex.Message + RunOption.ActionName + ":" + LogItem.LogTitle + ":" + LogItem.LogText);

            return -1;
        }

        return -1;
    }
}
