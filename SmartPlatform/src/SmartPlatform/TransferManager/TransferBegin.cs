/*
 * Imports application "begin" records from a JSON list. Each entry is loaded through
 * ApplicationBeginHandler, matched by BeginCode to any record already stored, and saved. Every
 * outcome is collected into one SqlResults, and its overall type and note are returned.
 */
namespace SmartPlatform.TransferManager;

internal class TransferBegin
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationBeginHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);

                try
                {
                    if (Item != null)
                    {
                        //خواندن کش ایجاد قبلی کاربر
                        ApplicationBegin begin = ApplicationBeginHandler.GetByCode(User, RunOption, Item.BeginCode);
                        // When a record already exists under the same BeginCode, its id is copied
                        // onto the loaded item. Save then receives the stored record's
                        // ApplicationBeginId instead of the id that came from the JSON.
                        if (begin != null)
                        {
                            Item.ApplicationBeginId = begin.ApplicationBeginId;
                        }

                        result.Add(Item.BeginName, ApplicationBeginHandler.Save(User, RunOption, Item));
                    }
                    else
                    {
                        // An entry that fails to load is recorded under the fixed key "Begin" with
                        // the load message, and the loop goes on to the next entry.
                        result.Add("Begin", new SqlResult(action.ResultType, action.Note));
                    }
                }
                finally
                {
                    // The finally block disposes the item on both the save path and a thrown
                    // exception; a null item is skipped.
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
