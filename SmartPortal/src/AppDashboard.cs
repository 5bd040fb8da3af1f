/*
 * Draws the user's dashboard for the current program and routes dashboard sub-actions. The action
 * type picks one of three paths. platform renders a single dashboard item, and setting handles the
 * board setting actions. Any other value that names one of the user's programs first switches
 * RunOption to that program. The board is then chosen by DrawDashboard, either from an explicit
 * ProgramBoardId or as the user's default. Draw wraps the result with Update and Copy links and
 * board or user themes, and returns either a full page or bare markup.
 */
#region Using directives
using System;
using System.Text.RegularExpressions;
#endregion

public static class AppDashboard
{
    /// <summary>
    /// Built once from the web app and user base URLs. It is the base for action parsing, the setup
    /// link and the buttons' URLs.
    /// </summary>
    private static string BaseUrl = UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/dashboard/");  

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Read before the switch below, so it is the program active on arrival, even when the
        // default case then switches programs.
        int ProgramId = User.Program(RunOption).ProgramId;

        // ---------------------------------------------
        // Option
        // ---------------------------------------------
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // ---------------------------------------------
        // Action
        // ---------------------------------------------
        switch(ActionType)
        {
            // The action type is compared exactly as returned, with no lowercasing here.
            case "platform":
                return DrawDashboardItem(User, RunOption, ProgramId, BaseDetail.GetList());

            case "setting":
                return SettingDashboard(User, RunOption, ProgramId, BaseDetail.GetList());

            default:
                ProgramList Programs = User.Programs(RunOption);
                // An action type that names no program falls through, and the current program's
                // dashboard is drawn.
                if(Programs != null && Programs[ActionType] != null)
                {
                    ActionMessage SetProgramMessage;
                    // Only a failed switch stops here, with an error page built from the out
                    // message; on success drawing continues with the new program.
                    if (!RunOption.SetProgram(User, Programs[ActionType].ProgramId, out SetProgramMessage))
                    {
                        return UltraPage.ShowError(User, RunOption, SetProgramMessage.Message, SetProgramMessage.Note.ToString(), Suggestions.CheckLink);
                    }
                }
                break;
        }

        ActionResult Result;
        // The alert is rendered once and is passed to the page in both page paths, or prefixed to
        // the bare board markup.
        string Alert = UserHandler.ShowAlert(User, RunOption, BaseDetail).ToString();

        ProgramDashboard Board;
        // Board comes back null when no board was found, and Result then holds the setup note.
        Result = DrawDashboard(User, RunOption, BaseDetail, out Board);

        // ---------------------------------------------
        // Design
        // ---------------------------------------------
        if (Board != null)
        {
            AdvObjectItem Design;
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Group))
            {
                Links.Items = new AdvObjectItems();

                Design = Links.Items.Add("Update", ComponentType.Button, HtmlButtonType.Button);
                // The Update link points at the setting/Update action with the board id. For
                // example, ProgramBoardId 12 gives /setting/Update/?BoardId=12 under BaseUrl,
                // which SettingDashboard reads as BoardId.
                Design.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Update/" + "?BoardId=" + Board.ProgramBoardId.ToString());
                Design.Title = new AdvObjectPart(User.Title(Titles.Update));
                Design.Image = User.CreateIcon(RunOption, "/object/Update.png");

                // The Copy link is added only when access data is present and grants AddEdit;
                // Update is offered regardless.
                if (RunOption.Access != null && RunOption.CheckAccess(User, AccessRole.AddEdit))
                {
                    Design = Links.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    Design.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/design/copy/" + "?BoardId=" + Board.ProgramBoardId.ToString());
                    Design.Title = new AdvObjectPart(User.Title(Titles.Copy));
                    Design.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                }

                // A board's own themes take precedence and are marked Export; otherwise the user's
                // dashboard themes are used with the Dashboard type.
                if (!string.IsNullOrWhiteSpace(Board.BoardThemes))
                {
                    RunOption.Themes = Board.BoardThemes;
                    RunOption.ThemesType = ThemesType.Export;
                }
                else
                {
                    RunOption.Themes = User.Themes(RunOption, ThemesType.Dashboard);
                    RunOption.ThemesType = ThemesType.Dashboard;
                }

                if (Board.BoardShowPage)
                {
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), Result, "", "", "", Alert, Links, BaseDetail);
                }
                else
                {
                    // Without BoardShowPage the Links group built above is not used, and only the
                    // alert and board markup are returned.
                    return new ActionResult(Alert + Result);
                }
            }
        }
        // Reached only when no board was found, so the setup note is shown in a page without
        // links.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), Result, "", "", "", Alert, null, BaseDetail);
    }
    /// <summary>
    /// Chooses the board and draws it. Board is assigned on every path, because the caller tests it
    /// after the call.
    /// </summary>
    private static ActionResult DrawDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, out ProgramDashboard Board)
    { 
        // ---------------------------------------------
        // Set Option
        // ---------------------------------------------
        using (SqlOption Option = new SqlOption(SqlSource.Object))
        {
            // ---------------------------------------------
            // Board
            // ---------------------------------------------
            ProgramDashboards Dashboards = User.Program(RunOption).Dashboards;
            if (!BaseDetail.IsNullOrEmpty("ProgramBoardId"))
            {
                int Value;
                if (!BaseDetail.IsNullOrEmpty("ProgramBoardId") && int.TryParse(BaseDetail["ProgramBoardId"].ToString(), out Value))
                {
                    // A ProgramBoardId that parses, e.g. 5, selects board 5 of the current
                    // program. One that does not parse, e.g. abc, leaves Board null and yields the
                    // setup note instead of the user's default board.
                    Board = Dashboards.GetById(Value);
                }
                else
                {
                    Board = null;
                }
            }
            else
            {
                // With no ProgramBoardId, the user's board for the Admin platform type is used.
                Board = Dashboards.GetByUser(User, RunOption, PlatformType.Admin);
            }
        }

        if (Board != null)
        {
            return DashboardCompiler.Draw(User, RunOption, Board, BaseUrl, BaseDetail, false);
        }
        else
        {
            Board = null;
            return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Dashboard), "<a href=\"" + BaseUrl + "/design/" + "\">" + User.Title(Titles.Setup) + "</a>", "", "", "");
        }
    }

    /// <summary>
    /// Handles the setting sub-actions under BaseUrl/setting/. Its results are JavaScript notices
    /// or plain success results rather than pages.
    /// </summary>
    private static ActionResult SettingDashboard(AdvUser User, RunOption RunOption, int ProgramId, JsonList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(BaseUrl, "/setting/"));
        switch (ActionType)
        {
            case "update":
                if (!BaseDetail.IsNullOrEmpty("BoardId"))
                {
                    int BoardId;
                    if (int.TryParse(BaseDetail["BoardId"].ToString(), out BoardId))
                    {
                        ProgramDashboards Dashboards = User.Program(RunOption).Dashboards;
                        BaseDashboard Board = Dashboards.GetById(BoardId);
                        if (Board != null)
                        {
                            // The saved notice is returned once BoardId parses and names a board
                            // of the current program. A missing, non-numeric or unknown id gets
                            // the application-problem notice in each of the other three branches.
                            return JavaScript.ShowNotice(User, LogType.Setting, Titles.ApplicationSetting, Messages.SettingSaved, "", "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(User, LogType.Application, Titles.Application, Messages.ApplicationProblem, "", "");
                        }
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, LogType.Application, Titles.Application, Messages.ApplicationProblem, "", "");
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(User, LogType.Application, Titles.Application, Messages.ApplicationProblem, "", "");
                }

            // design and any unlisted action both return a plain success result.
            case "design":
                return new ActionResult(ResultType.Success);
        }
        
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Compiles one dashboard item on its own, addressed by BoardId and BoardItemId in the request.
    /// </summary>
    private static ActionResult DrawDashboardItem(AdvUser User, RunOption RunOption, int ProgramId, JsonList BaseDetail)
    {
        string BoardId = "";
        if (!BaseDetail.IsNullOrEmpty("BoardId"))
        {
            BoardId = BaseDetail["BoardId"].ToString();
        }

        string BoardItemId = "";
        if (!BaseDetail.IsNullOrEmpty("BoardItemId"))
        {
            BoardItemId = BaseDetail["BoardItemId"].ToString();
        }
        
        int Value, Value2;

        // Both ids must parse. An absent BoardItemId stays empty and fails TryParse, so BoardId=3
        // alone ends at the setup note, just like a missing board.
        if (!string.IsNullOrEmpty(BoardId) && int.TryParse(BoardId, out Value) && int.TryParse(BoardItemId, out Value2))
        {
            ProgramDashboards Dashboards = User.Program(RunOption).Dashboards;

            ProgramDashboard Board = Dashboards.GetById(Value);
            if (Board != null)
            {
                ProgramDashboardItem BoardItem = Board.GetById(Value2);
                if (BoardItem != null)
                {
                    // The item's stored ItemValue is compiled as markup with the request
                    // parameters; for example, BoardId=3 with BoardItemId=7 draws item 7 of board
                    // 3.
                    return UltraCompiler.Compile(User, RunOption, BoardItem.ItemValue.ToString(), null, BaseDetail, 0, false);
                }

                // A known board without that item gives the no-record message rather than the
                // setup note.
                return new ActionResult(User.Message(Messages.NoRecord));
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Dashboard), "<a href=\"" + BaseUrl + "/design/" + "\">" + User.Title(Titles.Setup) + "</a>", "", "", "");
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Dashboard), "<a href=\"" + BaseUrl + "/design/" + "\">" + User.Title(Titles.Setup) + "</a>", "", "", "");
        }
    }
}
