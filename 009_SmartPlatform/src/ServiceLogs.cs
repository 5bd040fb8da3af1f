
internal static class ServiceLogs
{
    #region Initial
    public static void Initial()
    {
        Application.AddService("platform.ServiceLogs", "ServiceLogs", (BaseOnPage)_ServiceLogs, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, "/services/logs/");
    }
    #endregion

    #region Service Logs
    private static ActionResult _ServiceLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (JsonList currentJson = new JsonArray())
        {
            currentJson.Add("Status", "Ok");
            return new(DetailCompiler.SaveToJson(currentJson, DataType.Json, '\"'));
        }
    }
    #endregion
}
