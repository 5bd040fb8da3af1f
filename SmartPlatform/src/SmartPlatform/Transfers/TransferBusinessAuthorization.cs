/*
 * Imports business authorizations. Each JSON item is loaded by BusinessAuthorizationHandler and
 * saved, and the outcome is keyed by the provider. The item is disposed in a finally block, and
 * the combined result is returned.
 */
namespace SmartPlatform.Transfers;

internal class TransferBusinessAuthorization
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                // The item's Items collection, not the JSON item itself, is passed to the loader.
                var Item = BusinessAuthorizationHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                if (Item == null)
                {
                    // A failed load adds an entry under "Authorization" and continues with the
                    // next item.
                    result.Add("Authorization", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    // Results are keyed by AuthorizationProvider.
                    result.Add(Item.AuthorizationProvider, BusinessAuthorizationHandler.Save(User, RunOption, Item));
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
