/*
 * Imports application start records from a JSON list. Each entry is loaded with
 * ApplicationStartHandler and saved against the id of the application class attached to it.
 * Results are collected by class code, and their combined type and note are returned.
 */
namespace SmartPlatform.TransferManager;

internal class TransferStart
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationStartHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                try
                {
                    if (Item != null)
                    {
                        // Save needs Item.ApplicationClass to be set by LoadFromJson. If it is
                        // null, the exception leaves the loop after finally disposes the item, and
                        // entries not yet processed are not imported.
                        result.Add(Item.ClassCode, ApplicationStartHandler.Save(User, RunOption, Item.ApplicationClass.ApplicationClassId, Item));
                    }
                    else
                    {
                        // An entry that fails to load is recorded under "Start" with the load
                        // message, and processing goes on with the next entry.
                        result.Add("Start", new SqlResult(action.ResultType, action.Note));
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
