/*
 * Builds the user's application dashboard page. Draw either reuses cached markup for the current
 * user and program, or builds a board from notifications, the menu, program categories, an
 * optional module hook, tools and settings. In both cases it then wraps the result in a page with
 * a search toolbar and header metadata. The category, tool and setting sections each fill an
 * AdvData with rows keyed by ObjectName, ObjectTitle, ObjectUrl and ObjectImg and hand it to
 * ShowItems. ShowItems renders those rows through a theme template when one exists, or as a card
 * of link icons otherwise. BaseUrl is shared by the cache key, the page header and the status
 * link.
 */
using System;



public static class AccountApplication
{
    /// <summary>
    /// Returns the full page. The board markup in Resulterf comes either from Application.Cache or
    /// from a fresh build, and everything after the if/else (toolbar, header, ShowPage) runs on
    /// both paths.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Resulterf = new ActionResult(ResultType.Success);
        // The cache key joins BaseUrl with the user and program ids: UserId 7 and ProgramId 3 give
        // BaseUrl + "?UserId=7&ProgramId=3". It is lowercased for every cache lookup and insert,
        // but passed to ShowPage unlowered.
        String Cacheport = BaseUrl + "?UserId=" + User.UserId.ToString() + "&ProgramId=" + User.Program(RunOption).ProgramId.ToString();
        // A non-empty cache entry skips the whole board build, so changes to notifications, tools
        // or settings are not picked up while that entry is present.
        if (!Application.Cache.IsNullOrEmpty(Cacheport.ToLower()))
        {
            Resulterf.Append((Application.Cache[Cacheport.ToLower()]).ToString());
        }
        else
        {
            using (AdvObjectItem Board = new AdvObjectItem("Board", ComponentType.Board))
            {
                // Notifications come first and supply the ActionResult that every later section is
                // appended to, so the order of these calls is the order of the board's markup.
                Board.Value = ShowNotification(User, RunOption, BaseDetail);
                Board.Value.Append(ShowMenu(User, RunOption, BaseDetail));

                Board.Value.Append(ShowProgram(User, RunOption, BaseDetail));

                // The module hook is optional. Any exception it throws is caught and its message
                // is appended to the board instead of failing the page, so the tools and settings
                // sections still render.
                try
                {
                    if (Application.ShowModule != null)
                    {
                        Board.Value.Append(Application.ShowModule(User, RunOption, BaseDetail.GetList()));
                    }
                }
                catch (Exception ex)
                {
                    Board.Value.Append(ex.Message);
                }

                Board.Value.Append(ShowTools(User, RunOption, BaseDetail));

                Board.Value.Append(ShowSetting(User, RunOption, BaseDetail));

                // Stored under the same lowercased key that the lookup above reads, with Resulterf
                // as the value.
                Application.Cache.Add(RunOption, null, Cacheport.ToLower(), Resulterf);

                // The board is compiled with the request's DrawOption and the caller's parameter
                // list, and the output is appended to Resulterf.
                Resulterf.Append(ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }

        // Set on both the cached and the fresh path, before the page is built.
        RunOption.Page.IsMinify = true;

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            #region BrowseSearch
            PageLinks.Items = new AdvObjectItems();

            // The search button points to /admin/search/ through User.CreateUrl and carries both
            // the platform button class and its own sp-btn-search class.
            AdvObjectItem Edit = PageLinks.Items.Add("Search", ComponentType.Button, HtmlButtonType.Ultra);
            Edit.Action = User.CreateUrl(RunOption, "/admin/search/");
            Edit.Title = new AdvObjectPart(User.Title(Titles.Search));
            Edit.Image = User.CreateIcon(RunOption, "/object/search.png");
            Edit.Class.Append(PlatformClass.sp_btn);
            Edit.Class.Append("sp-btn-search");
            #endregion

            // The alert markup is taken as a string and handed to ShowPage alongside the board;
            // the header fields below describe the page, with BaseUrl as its URL.
            String AlertMassage = UserHandler.ShowAlert(User, RunOption, BaseDetail).ToString();
            RunOption.Page.Header.Url = BaseUrl;
            RunOption.Page.Header.Image = User.GetIcon(RunOption, "/object/application.png");
            RunOption.Page.Header.Description = User.Title(Titles.Application);
            RunOption.Page.Header.Keywords = User.Title(Titles.Application);
            return UltraPage.ShowPage(User, RunOption, Cacheport, User.Title(Titles.ManageApplication), Resulterf, "", BaseUrl + "/status/", "", AlertMassage, PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Renders up to two portlets: one for the application-wide notifications and one for the
    /// current business's notifications. Each holds one card per notification, with a title
    /// division and a text division. When neither list has entries it returns an empty success
    /// result.
    /// </summary>
    private static ActionResult ShowNotification(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        if (Application.Notifications != null && Application.Notifications.Count > 0)
        {
            using (AdvObjectItem Board = new AdvObjectItem("Portlet", ComponentType.Portlet))
            {
                Board.Items = new AdvObjectItems();
                foreach (BaseNotification Item in Application.Notifications)
                {
                    AdvObjectItem Card = Board.Items.Add("Card", ComponentType.Card, HtmlCardType.Custom);
                    Card.Items = new AdvObjectItems();
                    Card.Items.Add("Title", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Item.NotificationTitle);
                    Card.Items.Add("Text", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Item.NotificationText);
                }
                Result.Append(ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        Business BusineMenu = User.Business(RunOption);
        // When User.Business returns null, only the application-wide portlet, if any, is produced.
        if (BusineMenu != null)
        {
            if (BusineMenu.Notifications != null && BusineMenu.Notifications.Count > 0)
            {
                using (AdvObjectItem Board = new AdvObjectItem("Portlet", ComponentType.Portlet))
                {
                    Board.Items = new AdvObjectItems();
                    foreach (BaseNotification Item in BusineMenu.Notifications)
                    {
                        AdvObjectItem Card = Board.Items.Add("Card", ComponentType.Card, HtmlCardType.Custom);
                        Card.Items = new AdvObjectItems();
                        Card.Items.Add("Title", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Item.NotificationTitle);
                        Card.Items.Add("Text", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Item.NotificationText);
                    }
                    Result.Append(ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail.GetList()));
                }
            }
        }
        return Result;
    }

    private static ActionResult ShowMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        UserGroup UserGroup = User.GetGroup(RunOption);
        if (UserGroup != null)
        {
            using (UserMenu UserMenu = UserMenuHandler.Load(User, RunOption, User.Program(RunOption).ProgramId, User.UserId, UserGroup.GroupId, PlatformType.Web, MenuType.Main))
            {

            }
        }
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Loads the object categories of the user's current program and concatenates one rendered
    /// group per category, in the order the loader returns them. With no categories the result
    /// stays an empty success.
    /// </summary>
    private static ActionResult ShowProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Resulterf = new ActionResult(ResultType.Success);
        using (AdvObjectCategories AdvProgramCategories = ObjectCategoryHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId))
        {
            foreach (AdvObjectCategory ProgramCategory in AdvProgramCategories)
            {
                Resulterf.Append(AccountApplication.ShowProgramGroup(User, RunOption, BaseDetail, ProgramCategory.ObjectCategoryId, ProgramCategory.CategoryTitle.ToString()));
            }
        }
        return Resulterf;
    }


    private static ActionResult ShowProgramGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectCategoryId, string CategoryTitle)
    {
        // A title containing both a '[' and a ']' anywhere, such as "[Reports]", goes through the
        // short-code compiler; every other title is treated as a language key. The two characters
        // only need to be present, not paired or in order.
        if (CategoryTitle.Contains('[') && CategoryTitle.Contains(']'))
        {
            CategoryTitle = ShortCodes.Compile(User, RunOption, CategoryTitle, null, BaseDetail.GetList());
        }
        else
        {
            CategoryTitle = User.Language.GetString(CategoryTitle);
        }

        using (AdvData PlatfromObjects = UserHandler.GetObjects(User, RunOption, ObjectPlatform.Web, ObjectCategoryId))
        {
            // Rewrites each row in place so ShowItems receives translated titles, URLs resolved
            // through User.GetUrl, and icons. Rows without an ObjectTitle key are left as they
            // are.
            while (PlatfromObjects.Read())
            {
                if (PlatfromObjects.ContainsKey("ObjectTitle"))
                {
                    String Value = (PlatfromObjects["ObjectTitle"]).ToString();
                    // Unlike the category title, an object title without brackets is translated
                    // only when Code.IsLanguageTitle accepts it; otherwise it is kept verbatim.
                    if (Value.Contains('[') && Value.Contains(']'))
                    {
                        PlatfromObjects["ObjectTitle"] = ShortCodes.Compile(User, RunOption, Value, null, BaseDetail.GetList());
                    }
                    else if (Code.IsLanguageTitle(Value))
                    {
                        PlatfromObjects["ObjectTitle"] = User.Language.GetString(Value);
                    }

                    // An empty ObjectUrl falls back to DefaultPlatformUrl followed by ObjectName,
                    // and both cases are then resolved through User.GetUrl.
                    if ((PlatfromObjects["ObjectUrl"]).ToString().Length == 0)
                    {
                        PlatfromObjects["ObjectUrl"] = User.GetUrl(RunOption, Application.DefaultPlatformUrl + (PlatfromObjects["ObjectName"]).ToString());
                    }
                    else
                    {
                        PlatfromObjects["ObjectUrl"] = User.GetUrl(RunOption, (PlatfromObjects["ObjectUrl"]).ToString());
                    }

                    // ObjectImg is replaced by Application.DefaultIcon's result for the stored
                    // image value and the object name.
                    PlatfromObjects["ObjectImg"] = Application.DefaultIcon(User, RunOption, (PlatfromObjects["ObjectImg"]).ToString(), (PlatfromObjects["ObjectName"]).ToString());
                }
            }
            // The same AdvData, already read to its end by the loop above, is passed on; ShowItems
            // calls Data.First() before its own read loop.
            return AccountApplication.ShowItems(User, RunOption, PlatfromObjects, CategoryTitle, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Collects each registered action whose ActType array includes Tools and that the user may
    /// view, as one row per action, and renders them under the Tools title. Returns an empty
    /// success when none qualify.
    /// </summary>
    static ActionResult ShowTools(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData ActionTools = new AdvData())
        {
            foreach (ActionItem Action in Application.Actions)
            {
                if (Action.ActType != null && Array.IndexOf(Action.ActType, ActionType.Tools) > -1)
                {
                    Boolean CanView = true;
                    // Admin-group users skip the access check; for everyone else a null CanView
                    // counts as not allowed.
                    if (!User.IsAdminGroup)
                    {
                        CanView = ProgramAccessHandler.Load(User, RunOption, Action).CanView ?? false;
                    }

                    if (CanView == true)
                    {
                        AdvDataRow Tool = new AdvDataRow();
                        Tool.Add("ObjectName", Action.ActAction);
                        Tool.Add("ObjectTitle", User.Language.GetString(Action.ActAction));
                        // With an ActUrl, the row's value is the lowercased URL and the link is
                        // the URL as given. Without one, the value is the action name and the link
                        // is DefaultPlatformUrl + ActAction.
                        if (!String.IsNullOrEmpty(Action.ActUrl))
                        {
                            Tool.Add("ObjectValue", (Action.ActUrl).ToLower());
                            Tool.Add("ObjectUrl", Action.ActUrl);
                        }
                        else
                        {
                            Tool.Add("ObjectValue", Action.ActAction);
                            Tool.Add("ObjectUrl", Application.DefaultPlatformUrl + Action.ActAction);
                        }
                        // ObjectImg is added only when ActIcon is set, so ShowItems' IsNullOrEmpty
                        // check leaves such buttons without an image.
                        if (!String.IsNullOrEmpty(Action.ActIcon))
                        {
                            Tool.Add("ObjectImg", Application.DefaultIcon(User, RunOption, Action.ActIcon, Action.ActName));
                        }
                        ActionTools.Table.Add(Tool);
                    }
                }
            }

            if (ActionTools.Count > 0)
            {
                return AccountApplication.ShowItems(User, RunOption, ActionTools, User.Title(Titles.Tools), BaseDetail.GetList());
            }
            return new ActionResult(ResultType.Success);
        }
    }

    /// <summary>
    /// Uses the same filtering, access rule and row layout as ShowTools, but for actions tagged
    /// ActionType.Setting, rendered under the Setting title.
    /// </summary>
    static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData ActionSetting = new AdvData())
        {
            foreach (ActionItem Action in Application.Actions)
            {
                if (Action.ActType != null && Array.IndexOf(Action.ActType, ActionType.Setting) > -1)
                {
                    Boolean CanView = true;
                    if (!User.IsAdminGroup)
                    {
                        CanView = ProgramAccessHandler.Load(User, RunOption, Action).CanView ?? false;
                    }

                    if (CanView == true)
                    {
                        AdvDataRow Setting = new AdvDataRow();
                        Setting.Add("ObjectName", Action.ActAction);
                        Setting.Add("ObjectTitle", User.Language.GetString(Action.ActAction));
                        if (!String.IsNullOrEmpty(Action.ActUrl))
                        {
                            Setting.Add("ObjectValue", (Action.ActUrl).ToLower());
                            Setting.Add("ObjectUrl", Action.ActUrl);
                        }
                        else
                        {
                            Setting.Add("ObjectValue", Action.ActAction);
                            Setting.Add("ObjectUrl", Application.DefaultPlatformUrl+ Action.ActAction);
                        }
                        if (!String.IsNullOrEmpty(Action.ActIcon))
                        {
                            Setting.Add("ObjectImg", Application.DefaultIcon(User, RunOption, Action.ActIcon, Action.ActName));
                        }
                        ActionSetting.Table.Add(Setting);
                    }
                }
            }

            if (ActionSetting.Count > 0)
            {
                return ShowItems(User, RunOption, ActionSetting, User.Title(Titles.Setting), BaseDetail.GetList());
            }
            return new ActionResult(ResultType.Success);
        }
    }

    /// <summary>
    /// A static field, so it is computed once from Application.DefaultUserUrl when the class is
    /// initialized; later changes to DefaultUserUrl are not reflected.
    /// </summary>
    private static String BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/application/");

    /// <summary>
    /// Renders a titled group of rows. A theme-provided Pages/Program.htm template takes priority,
    /// and a card of link-icon buttons is the fallback.
    /// </summary>
    private static ActionResult ShowItems(AdvUser User, RunOption RunOption, AdvData Data, String CategoryTitle, JsonList BaseDetail)
    {

        if (Application.Files.Exists(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "Pages/Program.htm"))
        {
            // The template is opened with full memory caching, then parsed by Ultra with a copy of
            // the caller's parameters plus GroupTitle set to the category title.
            using (ActionResult HtmlFile = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "Pages/Program.htm", ActionCache.Full_Memory, out ActionMessage FileMassage))
            {
                // Any exception while building or compiling the template is swallowed, and control
                // falls through to the built-in rendering below.
                try
                {
                    using (JsonList Code = new JsonArray(BaseDetail))
                    {

                        Code.Add("GroupTitle", CategoryTitle);
                        using (Ultra Parser = new Ultra(HtmlFile.ToString(), null, 1, 1))
                        {
                            return Parser.Compile(User, RunOption, Data, null, Code);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            // For right-to-left languages the button container gets the sp-rtl class.
            if (User.Language.IsRightToLeft)
            {
                Buttons.Class.Append("sp-rtl");
            }
            Buttons.Items = new AdvObjectItems();
            // Called before the read loop because callers may pass an AdvData that has already
            // been read through, as ShowProgramGroup does.
            Data.First();
            while (Data.Read())
            {
                AdvObjectItem Button = Buttons.Items.Add((Data["ObjectName"]).ToString(), SystemElementType.LinkIcon);
                Button.Title = new AdvObjectPart((Data["ObjectTitle"]).ToString());
                Button.Action = User.CreateUrl(RunOption, (Data["ObjectUrl"]).ToString());
                // A button gets an image only when ObjectImg is present and non-empty.
                if (!Data.IsNullOrEmpty("ObjectImg"))
                {
                    Button.Image = new AdvObjectImage((Data["ObjectImg"]).ToString());
                }
            }
            // A group with no rows yields an empty success result rather than an empty card;
            // otherwise the compiled buttons become the value of a card titled with CategoryTitle.
            if (Buttons.Items.Count > 0)
            {
                using (AdvObjectItem Card = new AdvObjectItem("Card", ComponentType.Card))
                {
                    Card.Title = new AdvObjectPart(CategoryTitle);
                    Card.Value = ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail);
                    return ElementCompiler.Compile(User, RunOption, Card, RunOption.DrawOption, BaseDetail);
                }
            }
            return new ActionResult(ResultType.Success);
        }
    }

}
