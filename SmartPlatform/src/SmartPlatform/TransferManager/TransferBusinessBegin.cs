/*
 * Imports business begin entries. Each JSON item in BaseDetail is loaded by BusinessBeginHandler,
 * saved, recorded under its BeginName and then disposed. All outcomes are collected in one
 * SqlResults, whose type and note are returned.
 */
namespace SmartPlatform.TransferManager;

internal class TransferBusinessBegin
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = BusinessBeginHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                if (Item == null)
                {
                    // A failed load is recorded under the fixed key "Begin" and the loop moves on,
                    // so one bad entry does not stop the rest.
                    result.Add("Begin", new SqlResult(action.ResultType, action.Note));
                    continue;
                }

                try
                {
                    // Unlike TransferBegin, there is no lookup by code before
                    // Save.
                    result.Add(Item.BeginName, BusinessBeginHandler.Save(User, RunOption, Item));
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
