/// <summary>
/// Reads the live rules of one permission item from the PermissionRulesInfo view, with the item id
/// passed in as quoted text.
/// </summary>
public static class ProgramPermissionRuleHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, string PermissionItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from PermissionRulesInfo where (PermissionItemId=" + Code.Quote(PermissionItemId, "'") + ")and(Deleted=0)");
        }
    }
}
