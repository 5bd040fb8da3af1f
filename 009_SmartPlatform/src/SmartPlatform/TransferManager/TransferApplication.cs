namespace SmartPlatform.TransferManager;

internal class TransferApplication
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            // The whole BaseDetail is one application, not a list; the action message is ignored
            // here.
            var Item = ApplicationHandler.LoadFromJson(User, RunOption, BaseDetail, out ActionMessage action);
            try
            {
                // If loading returns null, Item.ApplicationName throws before Save runs, and the
                // finally block still disposes nothing.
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
