/*
 * Imports application parameters one JSON item at a time. Each item is loaded by
 * ApplicationParameterHandler, saved, and disposed afterwards. Every outcome is gathered into one
 * SqlResults.
 */
namespace SmartPlatform.TransferManager;

internal class TransferParameter
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        // With a null BaseDetail nothing is loaded, and the empty SqlResults supplies the returned
        // type and note.
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationParameterHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                if (Item == null)
                {
                    // All failed loads share the key "Parameter", each carrying the action's own
                    // type and note.
                    result.Add("Parameter", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    // Results are keyed by ParameterName.
                    result.Add(Item.ParameterName, ApplicationParameterHandler.Save(User, RunOption, Item));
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
