/*
 * Imports business defaults. Each JSON item is loaded by BusinessDefaultHandler, saved, and then
 * disposed. Each save result is keyed by the name of the item's application class, and all results
 * are folded into one SqlResult.
 */
namespace SmartPlatform.Transfers;

internal class TransferBusinessDefault
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = BusinessDefaultHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                if (Item == null)
                {
                    // Failed loads are recorded under "Default" and skipped, so later defaults are
                    // still saved.
                    result.Add("Default", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    // The key needs Item.ApplicationClass to be loaded, because it reads the class
                    // name.
                    result.Add(Item.ApplicationClass.ClassName, BusinessDefaultHandler.Save(User, RunOption, Item));
                }
                finally
                {
                    // The item is disposed after Save, even when Save throws.
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
