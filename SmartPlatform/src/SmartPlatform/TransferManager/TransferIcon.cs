/*
 * Imports application icons from a JSON list. Each entry is loaded and saved with
 * ApplicationIconHandler, and its result is recorded under its IconSize. Entries that fail to load
 * are recorded under "Icon", and the combined type and note are returned.
 */
namespace SmartPlatform.TransferManager;

internal static class TransferIcon
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationIconHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                try
                {
                    if (Item != null)
                    {
                        result.Add(Item.IconSize, ApplicationIconHandler.Save(User, RunOption, Item));
                    }
                    else
                    {
                        result.Add("Icon", new SqlResult(action.ResultType, action.Note));
                    }
                }
                finally
                {
                    // Runs after every entry, so the loaded icon is disposed even when Save
                    // throws.
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
