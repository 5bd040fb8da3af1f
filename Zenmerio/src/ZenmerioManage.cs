/// <summary>
/// Registers the Zenmerio admin page and draws it. Draw reads the action segment that follows
/// BaseUrl in the request. The values backup, desk and files go to their own page classes. Any
/// other value, including none, builds the main panel: a header with the controller title and links
/// to the Backup, Desk and Files sub-paths, plus a footer with a Back link. That panel is then
/// compiled and shown as a full page.
/// </summary>
public static class ZenmerioManage
{
    /// <summary>
    /// Used for registration, for parsing the action segment and for building the header links, so
    /// changing it moves all three together.
    /// </summary>
    private static string BaseUrl = "/admin/zenmerio/";
    /// <summary>
    /// Registers the Zenmerio admin page at BaseUrl under the ManageZenmerio action, the one the
    /// plugin's verification creates and grants access to.
    /// </summary>
    public static void Initial()
    {
        Application.Add("Zenmerio.ManageZenmerio", "ManageZenmerio", new BaseOnPage(Draw), new ActionType[] { ActionType.Normal, ActionType.Base, ActionType.Protected, ActionType.Tools }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "");
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result;
        // Only the three lowercase labels below leave the main page. Every other result, including
        // an empty one, falls through to default.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "backup":
                Result = ZenmerioBackup.Draw(User, RunOption, BaseDetail);
                break;
            case "desk":
                Result = ZenmerioDesk.Draw(User, RunOption, BaseDetail);
                break;
            case "files":
                Result = ZenmerioFile.Draw(User, RunOption, BaseDetail);
                break;
            default:
                using (AdvObjectItem main = new AdvObjectItem("Panel", ComponentType.ContentPanel))
                {
                    main.Items = new AdvObjectItems();
                    #region Page Header
                    AdvObjectItem header = main.Items.Add("Split", LayoutElementType.Split);
                    header.Items = new AdvObjectItems();
                    AdvObjectItem title = header.Items.Add("Title", ComponentType.Title);
                    title.Title = new AdvObjectPart(User.Title(Titles.ApplicationController));
                    title.Value = new ActionResult("Security Application Control");
                    AdvObjectItem headerButtons = header.Items.Add("Buttons", ComponentType.ButtonList);
                    // The right-to-left class is added only to the button list, not to the whole
                    // panel.
                    if (User.Language.IsRightToLeft) headerButtons.Class.Append("sp-rtl");
                    headerButtons.Items = new AdvObjectItems();
                    AdvObjectItem link = headerButtons.Items.Add("Backup", SystemElementType.Link);
                    link.Title = new AdvObjectPart(User.Title(Titles.Backup));
                    // Each header link points below BaseUrl, at the sub-path that one of the
                    // switch cases handles.
                    link.Action = User.CreateUrl(RunOption, BaseUrl, "/Backup/");
                    link = headerButtons.Items.Add("Desk", SystemElementType.Link);
                    link.Title = new AdvObjectPart(User.Title(Titles.Desk));
                    link.Action = User.CreateUrl(RunOption, BaseUrl, "/Desk/");
                    link = headerButtons.Items.Add("Files", SystemElementType.Link);
                    link.Title = new AdvObjectPart(User.Title(Titles.Files));
                    link.Action = User.CreateUrl(RunOption, BaseUrl, "/Files/");
                    #endregion
                    #region Page Footer
                    // The footer is built apart from main and passed to ShowPage separately, so it
                    // is not part of the compiled panel body.
                    using (AdvObjectItem formFooter = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                    {
                        formFooter.Items = new AdvObjectItems();
                        AdvObjectItem back = formFooter.Items.Add("Back", ComponentType.Html, HtmlButtonType.Button);
                        // Back leaves the Zenmerio area for the general admin root, not for
                        // BaseUrl.
                        back.Action = User.CreateUrl(RunOption, "/admin/");
                        back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        back.Image = new AdvObjectImage("Back.png");
                        // The main panel tree is compiled into the page body with the current draw
                        // option and request parameters. The page is shown under BaseUrl with the
                        // controller title.
                        Result = UltraPage
                            .ShowPage(
                                User,
                                RunOption,
                                BaseUrl,
                                User.Title(Titles.ApplicationController),
                                ElementCompiler.Compile(User, RunOption, main, RunOption.DrawOption, BaseDetail.GetList()),
                                "Zenmerio",
                                "", "",
                                formFooter,
                                BaseDetail
                            );
                    }
                    #endregion
                }
                break;
        }
        return Result;
    }
}
