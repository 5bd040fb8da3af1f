/*
 * Runs a SQL Server BACKUP DATABASE statement on the platform connection for one database name and
 * target file path, returning the SqlResult from the query's RunSQL.
 */
using Microsoft.Data.SqlClient;
using System.Security.Cryptography;
public static class DatabaseHandler
{
    public static SqlResult Backup(AdvUser User, RunOption RunOption, AdvQueryBase Query, string DatabaseName, string RealAddress)
    {
        // The name is trimmed of surrounding brackets, any inner ] is doubled, and the result is
        // bracketed. "Sales" and "[Sales]" both give [Sales], a]b gives [a]]b], and null gives [].
        string SafeName = "[" + (DatabaseName ?? "").Trim('[', ']').Replace("]", "]]") + "]";
        // Single quotes are doubled because the path sits inside a quoted literal, so
        // D:\bak\it's.bak becomes D:\bak\it''s.bak; null becomes an empty path.
        string SafeAddress = (RealAddress ?? "").Replace("'", "''");
        using (var _Option = new SqlOption(SqlSource.Platform))
        {
            return Query.RunSQL(User, RunOption, _Option, "BACKUP DATABASE " + SafeName + " TO DISK='" + SafeAddress + "'");
        }
    }
}
