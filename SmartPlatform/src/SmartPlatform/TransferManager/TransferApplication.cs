/*
 * Imports one application from JSON. ApplicationHandler loads it from BaseDetail for the user and
 * run option, Save writes it, and that result is stored under the application's name.
 */
namespace SmartPlatform.TransferManager;

internal class TransferApplication
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            // The whole BaseDetail is one application, not a list.
            var Item = ApplicationHandler.LoadFromJson(User, RunOption, BaseDetail, out ActionMessage action);
            if (Item == null)
                return new SqlResult(action.ResultType, action.Note);
            try
            {
                result.Add(Item.ApplicationName, ApplicationHandler.Save(User, RunOption, Item));
            }
            finally
            {
                Item?.Dispose();
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
