/*
 * Routes requests under the user dashboard address. A "platform" action renders one card of a
 * board, a "setting" action answers board settings calls, and any other action draws a whole board
 * page. For that page, Draw may first switch the current program by name. DrawDashboard then picks
 * a board and hands it back through an out parameter, so Draw can add a toolbar, choose themes and
 * fill the page header. When no board is found, the empty-state prompt is wrapped in a plain page
 * with no toolbar.
 */
using System;

namespace SmartPlatform
{
    internal static class AccountDashboard
    {
        /// <summary>
        /// Built once from Application.DefaultUserUrl. It is the base for reading the action word,
        /// for the toolbar links, for the header URL and for the empty-state Insert link.
        /// </summary>
        private static string BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/dashboard/");

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            int ProgramId = User.Program(RunOption).ProgramId;
            // Any value other than the two fixed words is treated as a program name in the default
            // branch.
            string Type = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Type)
            {
                case "platform":
                    return DrawDashboardItem(User, RunOption, ProgramId, BaseDetail.GetList());
                case "setting":
                    return SettingDashboard(User, RunOption, ProgramId, BaseDetail.GetList());
                default:
                    ProgramList Programs = User.Programs(RunOption);
                    // An empty type keeps the current program, and a name that matches no program
                    // is ignored in the same way.
                    if (Type != "" && Programs != null)
                    {
                        ProgramBase SelectProgram = Programs[Type];
                        if (SelectProgram != null)
                        {
                            ActionMessage ActionMessage;
                            // The switch runs before DrawDashboard, which reads the dashboards of
                            // User.Program(RunOption). On failure the error page shows the message
                            // and note from SetProgram, and nothing is drawn.
                            if (!RunOption.SetProgram(User, SelectProgram.ProgramId, out ActionMessage))
                            {
                                return UltraPage.ShowError(User, RunOption, ActionMessage.Message, ActionMessage.Note.ToString(), Suggestions.PleaseControlData);
                            }
                        }
                    }
                    string Alert = UserHandler.ShowAlert(User, RunOption, BaseDetail).ToString();
                    ActionResult Body = DrawDashboard(User, RunOption, BaseUrl, BaseDetail, false, out ProgramDashboard Board);
                    // Board is null only when DrawDashboard fell back to the empty-state prompt,
                    // which gets neither a toolbar nor board themes.
                    if (Board != null)
                    {
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLinks.Items = new AdvObjectItems();

                            AdvObjectItem Update = PageLinks.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ultra);
                            // Both links pass the board id as BoardId, the key that
                            // SettingDashboard reads for "update".
                            Update.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Update/?BoardId=" + Board.ProgramBoardId);
                            Update.Title = new AdvObjectPart(User.Title(Titles.Update));
                            Update.Image = User.CreateIcon(RunOption, "/object/Update.png");

                            // Insert is offered only when an access set exists and grants
                            // CanInsert; Update has no such check here.
                            if (RunOption.Access != null && RunOption.CheckAccess(User, AccessRole.CanInsert))
                            {
                                AdvObjectItem Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                                Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/design/copy/?BoardId=" + Board.ProgramBoardId);
                                Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                                Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                            }

                            // A board with its own themes also decides, through BoardShowPage,
                            // whether it is framed as a full page. Without board themes the admin
                            // themes are used and RunOption.ShowPage is left as it was.
                            if (!string.IsNullOrWhiteSpace(Board.BoardThemes))
                            {
                                RunOption.Themes = Board.BoardThemes;
                                RunOption.ThemesType = ThemesType.CustomThemes;
                                RunOption.ShowPage = Board.BoardShowPage;
                            }
                            else
                            {
                                RunOption.Themes = User.Themes(RunOption, ThemesType.AdminThemes);
                                RunOption.ThemesType = ThemesType.AdminThemes;
                            }

                            RunOption.Page.CacheType = CacheType.All;
                            RunOption.Page.Header.SetTitle(User.Title(Titles.Dashboard));
                            RunOption.Page.Header.Url = BaseUrl;
                            RunOption.Page.Header.Image = User.GetIcon(RunOption, "/object/board.png");
                            RunOption.Page.Header.Description = User.Title(Titles.Dashboard) + " " + Board.BoardTitle;
                            RunOption.Page.Header.Keywords = User.Title(Titles.Dashboard);
                            // With BoardShowPage off, the toolbar built above is not used: the
                            // answer is the alert text followed by the board body.
                            if (Board.BoardShowPage)
                            {
                                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), Body, "", "", "", Alert, PageLinks, BaseDetail);
                            }
                            else
                            {
                                return new ActionResult(Alert + Body);
                            }
                        }
                    }
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), Body, "", "", "", Alert, null, BaseDetail);
            }
        }
        /// <summary>
        /// Returns either the rendered board or an empty-state prompt, and reports the chosen board
        /// to the caller through Board.
        /// </summary>
        private static ActionResult DrawDashboard(AdvUser User, RunOption RunOption, string BaseUrl, Parameters BaseDetail, bool Wizard, out ProgramDashboard Board)
        {
            ProgramDashboards Boards = User.Program(RunOption).Dashboards;
            // A ProgramBoardId parameter overrides the user's own board. "7" loads board 7, while
            // a value such as "abc" leaves Board null and leads to the empty state rather than to
            // the user's web board.
            if (!BaseDetail.IsNullOrEmpty("ProgramBoardId"))
            {
                if (!BaseDetail.IsNullOrEmpty("ProgramBoardId") && int.TryParse(BaseDetail["ProgramBoardId"].ToString(), out int BoardId))
                {
                    Board = Boards.GetById(BoardId);
                }
                else
                {
                    Board = null;
                }
            }
            else
            {
                Board = Boards.GetByUser(User, RunOption, PlatformType.Web);
            }
            if (Board != null)
            {
                return DashboardCompiler.Draw(User, RunOption, Board, BaseUrl, BaseDetail, false);

            }
            // Set to null again so that the out parameter tells Draw that no board was drawn.
            Board = null;
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem SuggestionPage = Page.Items.Add("SuggestionPage", SystemElementType.EmptyState);
                SuggestionPage.Title = new AdvObjectPart("No Result Found");
                SuggestionPage.Note = new AdvObjectPart("Get Start by Create New Dashbaord ");
                SuggestionPage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertManifest.png"));
                SuggestionPage.Items = new AdvObjectItems();
                AdvObjectItem Insert = SuggestionPage.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/design/");
                Insert.Class.Append(PlatformClass.sp_btn);
                Insert.Class.Append("sp-btn-insert");
                Insert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                Insert.SetAccess(User, RunOption, AccessRole.CanInsert);
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }


        private static ActionResult SettingDashboard(AdvUser User, RunOption RunOption, int ProgramId, JsonList BaseDetail)
        {
            string Type = Code.GetActionType(User, RunOption, BaseDetail, "/user/dashboard/setting/");
            switch (Type)
            {
                case "update":
                    // "update" answers with the warning notice in three cases: BoardId is missing,
                    // is not an integer, or names no board of the current program. Only a board
                    // found by GetById yields the success notice.
                    if (BaseDetail.IsNullOrEmpty("BoardId"))
                    {
                        return JavaScript.ShowNotice(User, LogType.Result, Titles.Warning, Messages.ErrorConvertData);
                    }
                    if (int.TryParse(BaseDetail["BoardId"].ToString(), out int BoardId))
                    {
                        ProgramDashboard Board = User.Program(RunOption).Dashboards.GetById(BoardId);
                        if (Board != null)
                        {
                            return JavaScript.ShowNotice(User, LogType.Update, Titles.Result, Messages.SuccessUpdate);
                        }
                        return JavaScript.ShowNotice(User, LogType.Result, Titles.Warning, Messages.ErrorConvertData);
                    }
                    return JavaScript.ShowNotice(User, LogType.Result, Titles.Warning, Messages.ErrorConvertData);
                case "design":
                    return new ActionResult(ResultType.Success);
                default:
                    return new ActionResult(ResultType.Success);
            }
        }

        /// <summary>
        /// Renders a single card: for example, BoardId=3 and BoardItemId=12 compile the stored
        /// value of item 12 of board 3 as markup.
        /// </summary>
        private static ActionResult DrawDashboardItem(AdvUser User, RunOption RunOption, int ProgramId, JsonList BaseDetail)
        {

            string BoardId = "";
            if (!BaseDetail.IsNullOrEmpty("BoardId"))
            {
                BoardId = BaseDetail["BoardId"].ToString();

            }
            string ProgramBoardItemId = "";
            if (!BaseDetail.IsNullOrEmpty("BoardItemId"))
            {
                ProgramBoardItemId = BaseDetail["BoardItemId"].ToString();
            }
            // Both ids must parse as integers. A missing BoardItemId stays an empty string, fails
            // TryParse and leads to the wizard note at the end.
            if (!string.IsNullOrEmpty(BoardId) && int.TryParse(BoardId, out int ParseBoardId) && int.TryParse(ProgramBoardItemId, out int ParseBoardItemId))
            {
                // The card's address names its board only: the board is found among the user's programs.
                ProgramDashboard Board = null;
                foreach (ProgramBase Program in User.Programs(RunOption))
                    Board ??= User.Program(RunOption, Program.ProgramId).Dashboards.GetById(ParseBoardId);
                if (Board != null)
                {
                    ProgramDashboardItem Item = Board.GetById(ParseBoardItemId);
                    if (Item != null)
                    {
                        return UltraCompiler.Compile(User, RunOption, Item.ItemValue.ToString(), null, BaseDetail, 0, false);
                    }
                    else
                    {
                        return new ActionResult(User.Message(Messages.ErrorNotFindData));
                    }
                }
                // A board id found in none of the user's programs gets the same wizard note as ids
                // that do not parse.
                return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Dashboard), "<a href=\"/user/dashboard/design/\">" + User.Title(Titles.Wizard) + "</a>");
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Dashboard), "<a href=\"/user/dashboard/design/\">" + User.Title(Titles.Wizard) + "</a>");
        }
    }
}
