/*
 * Reads one row by ProgramShortcutId from the SettingPages table and returns the open AdvData for
 * the caller to dispose.
 */
using System;

public static class ProgramShortcutHandler
{
    public static AdvData Load(AdvUser User, RunOption RunOption, Int32 ProgramShortcutId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, Option, "select top 1 * from SettingPages where ProgramShortcutId=" + ProgramShortcutId.ToString());
        }
    }
}
