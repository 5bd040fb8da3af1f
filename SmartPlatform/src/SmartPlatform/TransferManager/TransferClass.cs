/*
 * Imports application classes from a JSON list. Each entry is loaded with ApplicationClassHandler
 * and saved, and its result is recorded under the class name. An entry that fails to load is
 * recorded under "Class" with the load message, and the summed type and note are returned.
 */
namespace SmartPlatform.TransferManager;

internal static class TransferClass
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        // A null list adds nothing, so the returned result comes from an empty SqlResults.
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationClassHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                try
                {
                    if (Item != null)
                    {
                        result.Add(Item.ClassName, ApplicationClassHandler.Save(User, RunOption, Item));
                    }
                    else
                    {
                        result.Add("Class", new SqlResult(action.ResultType, action.Note));
                    }
                }
                finally
                {
                    // Disposal sits in finally, so a Save that throws still releases the loaded
                    // item.
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
