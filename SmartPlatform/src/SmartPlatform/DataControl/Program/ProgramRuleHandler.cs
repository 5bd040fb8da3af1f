/*
 * Reads the CanUse value of one ProgramRules row, matched by rule id, group and program, as a
 * scalar through the user's business query on the Platform source.
 */
using System;

using SmartPlatform.DataControl.Platform;
namespace SmartPlatform.DataControl.Program
{
    public static class ProgramRuleHandler
    {
        public static SqlResult GetCanUse(AdvUser User, RunOption RunOption, string ObjectRuleId, int GroupId, int ProgramId)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlPalOption, "Select CanUse From ProgramRules where (ObjectRuleId=" + SqlValue(ObjectRuleId) + ")and(GroupId=" + GroupId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")", "CanUse");
            }
        }

        /// <summary>
        /// Quotes text as a Unicode literal and doubles its quotes: "a'b" becomes N'a''b', and null
        /// becomes N''.
        /// </summary>
        private static string SqlValue(string Value)
        {
            return "N'" + (Value ?? "").Replace("'", "''") + "'";
        }
    }
}
