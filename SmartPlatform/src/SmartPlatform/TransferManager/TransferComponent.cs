/*
 * Imports components, which are object elements, from a JSON list. Each element is saved with
 * ObjectElementHandler and then each of its child items with ObjectElementItemHandler. The element
 * results are collected and returned as one SqlResult.
 */
namespace SmartPlatform.TransferManager;

public static class TransferComponent
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ObjectElementHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                // The load check comes before the try, so an entry that fails to load is recorded
                // under "Component" and skipped without reaching the disposal.
                if (Item == null)
                {
                    result.Add("Component", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    result.Add(Item.ElementName, ObjectElementHandler.Save(User, RunOption, Item));
                    if (Item.Items != null)
                    {
                        // The child items are saved after the element, whatever the element's save
                        // returned, and their results are not added to the collected outcome.
                        foreach (ObjectElementItem ElementItem in Item.Items)
                        {
                            ObjectElementItemHandler.SaveComponentItem(User, RunOption, ElementItem);
                        }
                    }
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
