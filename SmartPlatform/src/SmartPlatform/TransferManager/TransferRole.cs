/*
 * Imports application roles. Each JSON item in BaseDetail is loaded by ApplicationRoleHandler,
 * saved under its RoleName and disposed. The gathered results are folded into a single SqlResult.
 */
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
                if (Item == null)
                {
                    // A failed load is recorded under the key "Role" and skipped, so the remaining
                    // roles are still imported.
                    result.Add("Role", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    // Results are keyed by RoleName.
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
