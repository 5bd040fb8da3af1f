/*
 * Serves dashboards as JSON through two hidden, protected services. The list service returns the
 * type-2 boards in the user's programs that belong to one owner: the user if they have any,
 * otherwise the value of the user's ParentId option. The single-board service stores that same
 * owner as UserId and then resolves a board id. It runs every non-deleted item of the board as a
 * service, in ItemOrder, and gathers each item's JSON output under Items. The same parameters are
 * passed to every item service.
 */
using System;

internal static class ServiceDashboard
{
    #region Initial
    public static void Initial()
    {
        // The list entries link to the path registered on the next line, so both registrations
        // have to be kept in step.
        Application.AddService("platform.ServiceDashboards", "ServiceDashboards", (BaseOnPage)Dashboards, new ActionType[] { ActionType.Base, ActionType.Hidden, ActionType.Protected }, "/services/dashboards/");
        Application.AddService("platform.ServiceDashboard", "ServiceDashboard", (BaseOnPage)_Dashboard, new ActionType[] { ActionType.Base, ActionType.Hidden, ActionType.Protected }, "/services/dashboard/");
    }
    #endregion

    #region Dash board
    /// <summary>
    /// The ids of the user's programs ("0,1"): his boards are those of his class in any of them.
    /// </summary>
    private static string Programs(AdvUser User, RunOption RunOption) => User.Programs(RunOption).ToList().TrimEnd(',');

    /// <summary>
    /// Picks the owner whose boards are shown: if the user has at least one non-deleted type-2
    /// board in their programs, the result holds the user's own id. Otherwise the ParentId option
    /// is returned, so a user with no boards sees their parent's boards.
    /// </summary>
    private static ActionResult CheckDashboard(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlCon = new SqlOption(SqlSource.Platform))
        {
            // The scalar count is compared as text, so only an exact "0" selects the ParentId
            // fallback.
            if (User.Business(RunOption)
                    .Query()
                        .ExecSQLScaler(User, RunOption, SqlCon, "Select Count(*)as Acount from Boards  where (ProgramId in (" + Programs(User, RunOption) + "))and(Deleted=0)and(BoardType=2)and(UserId =" + User.UserId.ToString() + ")", "Acount")
                            .Result.ToString() != "0")
            {
                return new(User.UserId.ToString());
            }
            return User.GetOption("ParentId");
        }
    }

    private static ActionResult Dashboards(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (JsonList jsonList = new JsonArray())
        {
            using (SqlOption SqlCon = new SqlOption(SqlSource.Platform))
            {
                // The owner chosen by CheckDashboard is concatenated in its string form as the
                // UserId filter.
                using (AdvData gData = User.Business(RunOption)
                                          .Query()
                                            .ExecSQL(User, RunOption, SqlCon, "Select * from Boards  where (ProgramId in (" + Programs(User, RunOption) + "))and(Deleted=0)and(BoardType=2)and(UserId =" + CheckDashboard(User, RunOption) + ")"))
                {
                    using (JsonList subJson = new JsonArray())
                    {
                        while (gData.Read())
                        {
                            using (JsonList infoList = new JsonArray())
                            {
                                infoList.Add("DashBoardId", gData["BoardId"].ToString());
                                infoList.Add("DashBoardName", gData["BoardTitle"].ToString());
                                infoList.Add("DashBoardAction", "/services/dashboard/?dashboardId=" + gData["BoardId"].ToString());
                                // Each board becomes an unnamed entry holding its id, its title
                                // and a link to the single-board service.
                                subJson.Append("", null).Items = new JsonArray(infoList);
                            }
                        }
                        jsonList.Add("Dashboards").Items = new JsonArray(subJson);
                    }
                }
            }
            return new(DetailCompiler.SaveToJson(jsonList, DataType.Json, '\"'));
        }
    }

    private static ActionResult _Dashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // AddReplace overwrites any UserId the caller sent, so every item service run below sees
        // the chosen owner.
        BaseDetail.AddReplace("UserId", CheckDashboard(User, RunOption).ToString());
        return DrawDashboard(User, RunOption, BaseDetail);
    }

    private static ActionResult DrawDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string BoardId = string.Empty;
        if (BaseDetail["DashBoardId"] != null)
        {
            BoardId = BaseDetail["DashBoardId"].ToString();
        }
        // BoardId is checked after DashBoardId, so it wins when both are supplied.
        if (BaseDetail["BoardId"] != null)
        {
            BoardId = BaseDetail["BoardId"].ToString();
        }
        using (SqlOption SqlCon = new SqlOption(SqlSource.Platform))
        {
            if (string.IsNullOrEmpty(BoardId))
            {
                // The fallback takes the first type-2 board in the user's programs and does not
                // filter on the owner.
                BoardId = User.Business(RunOption)
                            .Query()
                                .ExecSQLScaler(User, RunOption, SqlCon, "select top 1 BoardId from Boards where (ProgramId in (" + Programs(User, RunOption) + "))and(BoardType=2)", "BoardId")
                                    .Result.ToString();
            }
            if (string.IsNullOrEmpty(BoardId))
            {
                // Reached only when there is neither a supplied id nor any type-2 board in the
                // user's programs.
                return new(User.Message(Messages.ErrorFindBoard));
            }
            using (AdvData sData = User.Business(RunOption)
                                .Query()
                                    .ExecSQL(User, RunOption, SqlCon, "select top 1 * from Boards where BoardId=" + Code.Quote(BoardId, "'")))
            {
                // If no board row matches the id, the method skips the JSON and ends with a plain
                // Ok result.
                if (sData.Read())
                {
                    using (JsonList CurrentJson = new JsonArray())
                    {
                        CurrentJson.Add("PageType", "ServicePage");
                        CurrentJson.Add("PageTitle", sData["BoardTitle"].ToString());
                        // The help and boarding links are added only when the current action item
                        // enables them, and they point at the object's /help/ and /boarding/
                        // paths.
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None)
                        {
                            CurrentJson.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/help/"));
                        }
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None)
                        {
                            CurrentJson.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/boarding/"));
                        }
                        using (AdvData dData = User.Business(RunOption)
                                                .Query()
                                                    .ExecSQL(User, RunOption, SqlCon, "Select * from BoardItems where (Deleted=0)and(BoardId=" + Code.Quote(BoardId, "'") + ") Order by ItemOrder"))
                        {
                            using (JsonList subJson = new JsonArray())
                            {
                                while (dData.Read())
                                {
                                    // Builds a service path from the item value, for example
                                    // "[Action.Sales/Chart]" becomes "[action.sales/chart]", then
                                    // "/Services/sales/chart", then "/Services/sales/chart/".
                                    string actionName = dData["ItemValue"].ToString().ToLower();
                                    actionName = actionName
                                                    .Replace("[action.", "/Services/")
                                                    .Replace("]", "");
                                    if (!actionName.EndsWith("/"))
                                    {
                                        actionName += "/";
                                    }
                                    // Post-increment passes the current DeepLevel to the item
                                    // service and then raises it for the next item.
                                    string itemResult = Application.RunService(User, RunOption, actionName, RunOption.DeepLevel++, BaseDetail).ToString();
                                    // Only output that passes CheckJson is embedded raw as an
                                    // expression. Any other output is logged as a warning and
                                    // dropped, so Items can have fewer entries than the board has
                                    // rows.
                                    if (Code.CheckJson(itemResult))
                                    {
                                        subJson.Append("", itemResult, FieldType.Expression);
                                    }
                                    else
                                    {
                                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, actionName, "Output is not Json", "Output is not Json Start and End {}");
                                    }
                                }
                                CurrentJson.Add("Items").Items = new JsonArray(subJson);
                            }
                            return new(DetailCompiler.SaveToJson(CurrentJson, DataType.Json, '\"'));
                        }
                    }
                }
            }
        }
        return new(ResultType.Ok);
    }
    #endregion
}
