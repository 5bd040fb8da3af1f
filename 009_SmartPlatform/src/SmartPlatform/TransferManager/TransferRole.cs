namespace SmartPlatform.TransferManager;

internal class TransferRole
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationRoleHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                try
                {
                    // Results are keyed by RoleName, and this path has no null guard.
                    result.Add(Item.RoleName, ApplicationRoleHandler.Save(User, RunOption, Item));
                }
                finally
                {
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
