/*
 * Returns one page of the user's log entries as JSON, in the order UserHandler.Logs gives them.
 * The page starts at zero and is capped at Application.MaxRowCount rows.
 */
using System;

internal static class ServiceLogs
{
    #region Initial
    public static void Initial()
    {
        // Unlike the other services here, this one is also registered as Systemic.
        Application.AddService("platform.ServiceLogs", "ServiceLogs", (BaseOnPage)_ServiceLogs, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, "/services/logs/");
    }
    #endregion

    #region Service Logs
    private static ActionResult _ServiceLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (JsonList currentJson = new JsonArray())
        {
            // Status is always Ok, even when no log rows come back.
            currentJson.Add("Status", "Ok");
            // The user's own log (logs.UserLogsInfo), newest first, one page.
            using (SqlPaging Paging = new SqlPaging(0, Application.MaxRowCount))
            using (AdvData Data = UserHandler.Logs(User, RunOption, Paging))
            using (JsonList subJson = new JsonArray())
            {
                while (Data.Read())
                {
                    using (JsonList infoList = new JsonObject())
                    {
                        // Convert.ToString turns null or DBNull column values into empty strings
                        // rather than throwing.
                        infoList.Add("LogId", Convert.ToString(Data["UserLogId"]));
                        infoList.Add("LogType", Convert.ToString(Data["LogTypeName"]));
                        infoList.Add("LogDate", Convert.ToString(Data["LogDate"]));
                        infoList.Add("LogNote", Convert.ToString(Data["LogNote"]));
                        infoList.Add("ProgramName", Convert.ToString(Data["ProgramName"]));
                        // Each row is appended as an unnamed object, so Logs is an array of
                        // objects.
                        subJson.Append("", null).Items = new JsonObject(infoList);
                    }
                }
                currentJson.Add("Logs").Items = new JsonArray(subJson);
            }
            return new(DetailCompiler.SaveToJson(currentJson, DataType.Json, '\"'));
        }
    }
    #endregion
}
