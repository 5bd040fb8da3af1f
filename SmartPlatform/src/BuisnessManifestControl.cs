/// <summary>
/// 
/// </summary>
public static class BuisnessManifestControl
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BusinessManifestId"></param>
    /// <returns></returns>
    public static AdvData Load(AdvUser User, RunOption RunOption, string BusinessManifestId)
    {
        // A failed parse leaves the value at 0, so input such as "abc" looks up id 0.
        long.TryParse(BusinessManifestId, out long businessManifestIdValue);
        using (SqlOption sqlOption = new SqlOption())
        {
            // Only the parsed number enters the SQL text; rows flagged deleted are skipped and at
            // most one row comes back.
            return Application.Query.ExecSQL(User, RunOption, sqlOption, $"Select top 1 * from BusinessManifests where (BusinessManifestId={businessManifestIdValue})and(deleted=0)");
        }
    }
}
