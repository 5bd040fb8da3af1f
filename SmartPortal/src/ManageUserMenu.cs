/*
 * Serves the admin pages that edit one user's menus under /admin/user/menu/. Draw resolves a
 * positive UserId and a ProgramId, reads the platform, and dispatches on the action segment of the
 * URL to the list, insert, edit, delete, save, reset, wizard and setting handlers. Every handler
 * rebuilds its links with CreateUrl, so ProgramId, UserId and Platform travel as query parameters
 * from page to page. List and form handlers return rendered pages, while save, delete, reset and
 * wizard steps answer with script notices followed by a redirect. Delete and the wizard take two
 * requests: the first asks for confirmation and the second, carrying Confirm, does the work.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Primitives;
using SmartPlatform;

/// <summary>
/// Static and stateless apart from BaseUrl, so its methods share nothing between requests except
/// that path.
/// </summary>
public static class ManageUserMenu
{
    /// <summary>
    /// Root of every link and redirect built here; handlers append an action segment and a
    /// CreateUrl query, e.g. BaseUrl + "quick" + "/" + "?ProgramId=3&amp;UserId=12&amp;Platform=1".
    /// It is also the prefix Code.GetActionType strips to find the action segment.
    /// </summary>
    private static string BaseUrl = ("/admin/user/menu/");

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // -1 stands for no user; only values above zero pass the check below, so a missing,
        // non-numeric, zero or negative UserId all end in the same error path.
        int UserId = -1;

        // Reads UserId from the request; the next block parses the same key again under a plain
        // null test, and either success assigns the same parsed value.
        if (!BaseDetail.IsNullOrEmpty("UserId") && int.TryParse(BaseDetail["UserId"].ToString(), out int UId))
            UserId = UId;

        if (BaseDetail["UserId"] is not null && int.TryParse(BaseDetail["UserId"].ToString(), out int UserIdTemp))
        {
            UserId = UserIdTemp;
        }

        //Check User
        if (UserId > 0)
        {
            // Writes the parsed number back as an Int field, so later readers of BaseDetail get
            // the validated integer rather than the raw request text.
            BaseDetail.AddReplace("UserId", UserId, FieldType.Int);
        }
        else
        {
            // The rejection is logged before answering. View and Reset requests get a full page
            // with an error note wrapped by ShowPage; other act types get only a JavaScript
            // notice.
            Application.Savelog(User, RunOption, LogType.WebAccess, ResultType.InvalidParam, Titles.UserSetting, Messages.InvalidParam, "UserId|UserId");

            if (RunOption.ActType == ActType.View || RunOption.ActType == ActType.Reset)
            {
                return ShowPage(User, RunOption, UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.UserSetting), User.Message(Messages.InvalidUserNull), "", "", ""), BaseDetail, UserId);
            }
            else
            {
                return JavaScript.ShowNotice(User, LogType.WebAccess, Titles.UserSetting, Messages.InvalidUserNull, "", "");
            }
        }

        //Check ProgramId
        int ProgramId = User.Program(RunOption).ProgramId;
        // When the user's current program reports 0, the ProgramId is taken from the request
        // instead; a nonzero value here is kept and any ProgramId in the request is ignored.
        if (ProgramId == 0)
        {
            if (BaseDetail.IsNullOrEmpty("ProgramId"))
            {
                if (RunOption.ActType == ActType.View || RunOption.ActType == ActType.Reset)
                {
                    // With no ProgramId, page requests show the program picker; its return link
                    // carries UserId, so the chosen program comes back to this handler for the
                    // same user.
                    return ShowPage(User, RunOption, Platform.SelectProgram(User, RunOption, BaseUrl + "/?UserId=" + UserId.ToString(), BaseDetail.GetList()), BaseDetail, UserId);
                }
                else
                {
                    return JavaScript.ShowNotice(User, LogType.WebAccess, Titles.UserSetting, Messages.InvalidProgramNull, "", "");
                }
            }
            else
            {
                // A present but non-numeric ProgramId is logged together with the whole request
                // serialized by SaveToJson, then answered the same way as the missing-user case.
                if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int PId))
                {
                    ProgramId = PId;
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.WebAccess, ResultType.InvalidParam, Titles.UserSetting, Messages.InvalidProgramNull, RunOption.SaveToJson(User, BaseDetail));

                    if (RunOption.ActType == ActType.View || RunOption.ActType == ActType.Reset)
                    {
                        return ShowPage(User, RunOption, UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.UserSetting), User.Message(Messages.InvalidProgramNull), "", "", ""), BaseDetail, UserId);
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, LogType.WebAccess, Titles.UserSetting, Messages.InvalidProgramNull, "", "");
                    }
                }
            }
        }

        //Action
        PlatformType SelectedPlatform = 0;


        // Platform is optional; when absent or non-numeric SelectedPlatform stays at the enum's
        // zero value, and a number is converted by Code.ToEnum with Web given as its fallback.
        if (BaseDetail["Platform"] is not null && int.TryParse(BaseDetail["Platform"].ToString(), out int PlatformId))
        {
            SelectedPlatform = Code.ToEnum<PlatformType>(PlatformId, PlatformType.Web);
        }

        // The action is the path segment after BaseUrl; an empty segment shows the start page with
        // one board per platform.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (ActionType)
        {
            case "":
                return Show(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "insert":
                return Insert(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "save":
                return SaveUserMenu(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "wizard":
                return WizardUserMenu(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "view":
                return View(User, RunOption, BaseDetail, ProgramId, UserId);

            // The four menu-type segments share one handler, which reads the same segment again to
            // decide which menu to draw.
            case "main":
            case "quick":
            case "profile":
            case "application":
                return ShowUserMenu(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "reset":
                return ResetUserMenu(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            case "setting":
                return SettingUserMenu(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform);

            default:

                // Any other segment needs a numeric UserMenuId; only then is the segment checked
                // for edit or delete, and anything else returns the InvalidSiteAction message.
                if (BaseDetail["UserMenuId"] is not null && int.TryParse(BaseDetail["UserMenuId"].ToString(), out int MenuId))
                {
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return Edit(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform, MenuId);

                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ProgramId, UserId, SelectedPlatform, MenuId);

                        default:
                            return new ActionResult(User.Message(Messages.InvalidSiteAction));
                    }
                }
                else
                {
                    // A missing or non-numeric UserMenuId is logged and answered with a plain
                    // InvalidParam message, not a framed page.
                    Application.ShowProlog(User, RunOption, LogType.WebAccess, ResultType.InvalidParam, Titles.Designer, Messages.InvalidParam, "UserMenuId");
                    return new ActionResult(User.Message(Messages.InvalidParam));
                }
        }
    }

    /// <summary>
    /// Renders the start page: the View boards inside the standard page frame, with a back link to
    /// the parent of BaseUrl and the setting page linked for this program, user and platform.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.GroupBox);
        PageLinks.Items = new();

        AdvObjectItem BackButton = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        BackButton.Title = new(User.Title(Titles.Back));
        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

        if (BaseDetail["UserId"] is null && BaseDetail["UserId"] is not null)
        {
            BackButton = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
            BackButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Reset/" + CreateUrl(ProgramId, UserId, Platform));
            BackButton.Title = new(User.Title(Titles.Reset));
            BackButton.Image = new("Reset.png");
            BackButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);
        }

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuSetting), View(User, RunOption, BaseDetail, ProgramId, UserId), "", "/admin/user/menu/setting/" + CreateUrl(ProgramId, UserId, Platform), "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Builds the query string that carries context between pages. For ProgramId 3, UserId 12 and a
    /// platform whose numeric value is 1 it returns "?ProgramId=3&amp;UserId=12&amp;Platform=1";
    /// the platform goes out as its integer so Draw can parse it back.
    /// </summary>
    private static string CreateUrl(int ProgramId, int UserId, PlatformType Platform)
    {
        return "?ProgramId=" + ProgramId.ToString() + "&UserId=" + UserId.ToString() + "&Platform=" + ((int)Platform).ToString();
    }

    /// <summary>
    /// Wraps an already built result, such as an error note or the program picker, in the standard
    /// page with a back link; unlike Show it has no ProgramId or platform, so its setting link
    /// carries only UserId.
    /// </summary>
    private static ActionResult ShowPage(AdvUser User, RunOption RunOption, ActionResult Result, Parameters BaseDetail, int UserId)
    {
        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.GroupBox);
        PageLinks.Items = new();

        AdvObjectItem BackButton = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        BackButton.Title = new(User.Title(Titles.Back));
        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuSetting), Result, "", BaseUrl + "/setting/?UserId=" + UserId.ToString(), "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Shows the menu entry form. Edit also lands here with the loaded record passed as BaseDetail,
    /// so the form is prefilled from that record.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.GroupBox);
        PageLinks.Items = new();
        AdvObjectItem? BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, BaseUrl + CreateUrl(ProgramId, UserId, Platform));
        BackButton.Title = new(User.Title(Titles.Back));
        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

        // Quick is the default; a numeric MenuType is cast straight to the enum, so for an edit
        // the record's own type chooses the form.
        MenuType MenuType = MenuType.Quick;


        if (BaseDetail["MenuType"] is not null && int.TryParse(BaseDetail["MenuType"].ToString(), out int MenuTypeId))
        {
            MenuType = (MenuType)MenuTypeId;
        }

        // UserMenuHandler.EnterMenu builds the form from the platform, menu type, program, user
        // and request values; Insert only frames it and adds the back link.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuSetting), UserMenuHandler.EnterMenu(User, RunOption, BaseUrl, Platform, MenuType, ProgramId, UserId, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
    }

    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform, int UserMenuId)
    {
        // Both UserMenuId and UserId must be present in the request; otherwise the problem is
        // logged and an error page suggesting a check of the details is returned.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "UserMenuId", "UserId" }, out ActionMessage ErrorNote))
        {
            Application.ShowProlog(User, RunOption, LogType.WebAccess, ResultType.InvalidParam, Titles.UserSetting, Messages.InvalidParam, ErrorNote.Note.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.System, User.Message(Messages.InvalidParam), new Enum[] { Suggestions.CheckDetail });
        }

        // The stored entry is read into a detail object, and UserId from the route is added so the
        // form is tied to the same user.
        using var TargetMenuItems = UserMenuHandler.Load(User, RunOption, UserMenuId).ToDetailByRead();
        TargetMenuItems.Add("UserId", UserId);


        // ParentId is parsed as a long; when it parses, the name UserHandler.GetName returns for
        // it is added as ParentName. A record whose ParentId does not parse gets no ParentName.
        if (long.TryParse(TargetMenuItems["ParentId"].ToString(), out long ParentId))
        {
            TargetMenuItems.Add("ParentName", UserHandler.GetName(User, RunOption, ParentId));
        }

        // A new Parameters built from the record replaces the request values, so Insert reads
        // MenuType and the other fields from the stored entry.
        return Insert(User, RunOption, new(TargetMenuItems), ProgramId, UserId, Platform);
    }

    /// <summary>
    /// Deletes one entry in two steps: without Confirm it returns a small form; that form posts
    /// back with Confirm=true and the same UserId and UserMenuId, and only then is the entry
    /// deleted.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform, int UserMenuId)
    {
        // Without UserMenuId in the request the delete stops with a notice before any record is
        // loaded.
        if (BaseDetail["UserMenuId"] is null)
            return JavaScript.ShowNotice(User, LogType.WebAccess, Titles.UserSetting, Messages.InvalidParam, "", "");
        using var UserMenu = new UserMenu();
        // The entry is loaded before any confirmation, so a missing record is reported at once and
        // the redirect can use its stored platform and menu type.
        using var Menu = UserMenu.LoadMenu(User, RunOption, UserMenuId);

        if (Menu is null)
        {
            return JavaScript.ShowNotice(LogType.Database, User.Title(Titles.System), User.Message(Messages.InvalidRecordNull), "");
        }

        // The redirect uses the entry's own platform, not the Platform parsed from the request.
        string Url = CreateUrl(ProgramId, UserId, Menu.MenuPlatform);

        if (BaseDetail["Confirm"] is not null)
        {
            // Code.CheckBoolean decides the answer; a Confirm value it does not accept as true
            // leaves the entry in place and shows the unsuccessful-delete warning.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult ResultTemp = UserMenuHandler.DeleteMenu(User, RunOption, Menu);

                if (ResultTemp.ResultType == ResultType.Successful)
                {
                    // After a successful delete the notice is followed by a redirect to that
                    // entry's menu list, e.g. BaseUrl + "Main" + "/" + the query.
                    return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Notice), User.Message(Messages.SuccessfulDelete), "").Append(JavaScript.ShowPage(BaseUrl + Menu.MenuType.ToString() + "/" + Url, ""));

                }
                else
                {
                    return JavaScript.ShowNotice(User, RunOption, LogType.Database, Titles.System, ResultTemp);
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Notice), User.Message(Messages.UnSuccessfulDelete), "");
            }
        }
        else
        {
            // Builds the confirmation form posted back to BaseUrl; Confirm, UserId and UserMenuId
            // travel as inputs so the second request passes Draw's checks and reaches this method
            // with Confirm set.
            using var Page = new AdvObjectItem("Page", ComponentType.Page);
            Page.Items = new();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Input);
            Confirm.Value = new("true");
            AdvObjectItem UserId2 = Form.Items.Add("UserId", ComponentType.Input);
            UserId2.Value = new(UserId.ToString());
            AdvObjectItem UserMenuId2 = Form.Items.Add("UserMenuId", ComponentType.Input);
            UserMenuId2.Value = new(UserMenuId.ToString());
            AdvObjectItem DeleteButton = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
            DeleteButton.Title = new(User.Title(Titles.Delete));
            DeleteButton.Action = new("/delete/");
            DeleteButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);
            DeleteButton.AddAttribute(ItemAttribute.ConfirmMessage, "Message");
            AdvObjectItem MessageItem = Page.Items.Add("Message", ComponentType.Page);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Saves one entry from the posted fields. The object initializer sets UserId and ProgramId
    /// after the constructor has read the request, so the route values replace any posted UserId or
    /// ProgramId.
    /// </summary>
    public static ActionResult SaveUserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        using var MenuItem = new UserMenuItem(BaseDetail.GetList()) { UserId = UserId, ProgramId = ProgramId };

        SqlResult Result = UserMenuHandler.SaveMenuItem(User, RunOption, MenuItem);

        // When Output is present the caller gets only the ResultId as text, with no notice or
        // redirect, whatever the save returned.
        if (BaseDetail["Output"] is not null)
        {
            long UserMenuId = Result.ResultId;
            return new ActionResult(UserMenuId.ToString());
        }

        // A ResultId above zero counts as success: the notice is followed by closing the dialog
        // and reloading the list for the saved entry's menu type. Zero or a negative id shows the
        // database notice and the auto-redirect message.
        if (Result.ResultId > 0)
        {
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Notice, Messages.SuccessfulSave, "", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + MenuItem.MenuType.ToString() + "/" + CreateUrl(ProgramId, UserId, Platform), ""));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Database, Titles.System, Result).Append(User.Message(Messages.FiveSecondAutoRedirect));
        }
    }

    /// <summary>
    /// Builds the start page with one board per PlatformType value in enum order; each board holds
    /// a title from the language strings, four buttons linking to the quick, main, profile and
    /// application lists for that platform, and a separator.
    /// </summary>
    private static ActionResult View(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId)
    {
        using var Page = new AdvObjectItem("Page", ComponentType.Page);
        Page.Items = new();

        foreach (object PlatformValue in Enum.GetValues(typeof(PlatformType)))
        {
            AdvObjectItem DashboardBoard = Page.Items.Add("Board", LayoutElementType.DashboardBoard);
            DashboardBoard.Items = new();
            AdvObjectItem Titlee = DashboardBoard.Items.Add("Title", ComponentType.Title);
            Titlee.Title = new(User.Language.GetString(PlatformValue.ToString()));

            AdvObjectItem Buttons = DashboardBoard.Items.Add("Buttons", ComponentType.Card);
            Buttons.Items = new();

            AdvObjectItem Button = Buttons.Items.Add("QuickView", SystemElementType.ModuleBox);
            Button.Image = new(User.GetIcon(RunOption, "/images/QuickView.png"));
            // Each button's link carries the board's own platform, so choosing a board sets the
            // platform for every page that follows.
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/" + CreateUrl(ProgramId, UserId, (PlatformType)PlatformValue));
            Button.Title = new(User.Title(Titles.QuickMenu));

            Button = Buttons.Items.Add("MainMenu", SystemElementType.ModuleBox);
            Button.Image = new(User.GetIcon(RunOption, "/images/QuickView.png"));
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/main/" + CreateUrl(ProgramId, UserId, (PlatformType)PlatformValue));
            Button.Title = new(User.Title(Titles.MainMenu));

            Button = Buttons.Items.Add("ProfileMenu", SystemElementType.ModuleBox);
            Button.Image = new(User.GetIcon(RunOption, "/images/QuickView.png"));
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Profile/" + CreateUrl(ProgramId, UserId, (PlatformType)PlatformValue));
            Button.Title = new(User.Title(Titles.ProfileMenu));

            Button = Buttons.Items.Add("QuickView", SystemElementType.ModuleBox);
            Button.Image = new(User.GetIcon(RunOption, "/images/QuickView.png"));
            // The application button links to "/application/", the segment Draw dispatches on.
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/application/" + CreateUrl(ProgramId, UserId, (PlatformType)PlatformValue));
            Button.Title = new(User.Title(Titles.ApplicationMenu));

            // The separator is added inside the Buttons card; DashboardBoard is reused only as a
            // handle to set its title.
            DashboardBoard = Buttons.Items.Add("Board", ComponentType.Separator);
            DashboardBoard.Title = new(User.Title(Titles.Separator));
            DashboardBoard.Items = new();
        }
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
    }

    /// <summary>
    /// Shows one menu list. The menu type comes from the lowercased action segment, falling back to
    /// Quick; the stored items for program, user and platform are loaded with a parent of 0 and
    /// drawn by the matching type method.
    /// </summary>
    public static ActionResult ShowUserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.GroupBox);

        MenuType MenuType = Code.ToEnum<MenuType>(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower(), MenuType.Quick);
        using AdvData Data = UserMenuHandler.LoadMenu(User, RunOption, ProgramId, UserId, 0, Platform, MenuType);
        // Starts as a plain success result, which is what the page receives if the menu type
        // matches none of the four cases.
        ActionResult MenuResult = new(ResultType.Successful);
        switch (MenuType)
        {
            case MenuType.Quick:
                MenuResult = QuickMenu(User, RunOption, Platform, ProgramId, UserId, Data, BaseDetail.GetList());
                break;
            case MenuType.Main:
                MenuResult = MainMenu(User, RunOption, Platform, ProgramId, UserId, Data, BaseDetail.GetList());
                break;
            case MenuType.Profile:
                MenuResult = ProfileMenu(User, RunOption, Platform, ProgramId, UserId, Data, BaseDetail.GetList());
                break;
            case MenuType.Application:
                MenuResult = ApplicationMenu(User, RunOption, Platform, ProgramId, UserId, Data, BaseDetail.GetList());
                break;
        }
        // Besides the back link, the page offers the wizard and the reset for this menu type; both
        // require confirmation and carry the capitalised type name in the path, e.g.
        // "/wizard/Main/" followed by the query.
        PageLinks.Items = new();
        AdvObjectItem? BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, BaseUrl + CreateUrl(ProgramId, UserId, Platform));
        BackButton.Title = new(User.Title(Titles.Back));
        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

        BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, BaseUrl, "/wizard/" + MenuType.ToString() + "/" + CreateUrl(ProgramId, UserId, Platform));
        BackButton.Title = new(User.Title(Titles.Wizard));
        BackButton.Image = new("wizard.png");
        BackButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);

        BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
        BackButton.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/" + MenuType.ToString() + "/" + CreateUrl(ProgramId, UserId, Platform));
        BackButton.Title = new(User.Title(Titles.Reset));
        BackButton.Image = new("Reset.png");
        BackButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);

        // The page path and title key come from the type name; Main gives the path BaseUrl +
        // "Main/" and the language key "MAINMenu".
        return UltraPage.ShowPage(User, RunOption, BaseUrl + MenuType.ToString() + "/", User.Language.GetString(MenuType.ToString().ToUpperInvariant() + "Menu"), MenuResult, "Menu", "", "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Quick and profile menus are drawn as a single layer. The list URL adds the numeric MenuType
    /// to the context query, and EditUrlItem with its [UserMenuId] token is passed to MenuCompiler
    /// for the entries' edit links.
    /// </summary>
    private static ActionResult QuickMenu(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, AdvData Data, JsonList BaseDetail)
    {
        string Url = CreateUrl(ProgramId, UserId, Platform) + "&MenuType=" + ((int)MenuType.Quick).ToString();
        string EditUrlItem = "&UserMenuId=[UserMenuId]";
        return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, Url, EditUrlItem, Data, BaseDetail);
    }

    private static ActionResult ProfileMenu(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, AdvData Data, JsonList BaseDetail)
    {
        string Url = CreateUrl(ProgramId, UserId, Platform) + "&MenuType=" + ((int)MenuType.Profile).ToString();
        string EditUrlItem = "&UserMenuId=[UserMenuId]";
        return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, Url, EditUrlItem, Data, BaseDetail);
    }

    /// <summary>
    /// The main menu is drawn by DrawMultiLayer, which also receives "UserMenuId" as the key column
    /// name.
    /// </summary>
    private static ActionResult MainMenu(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, AdvData Data, JsonList BaseDetail)
    {
        string Url = CreateUrl(ProgramId, UserId, Platform) + "&MenuType=" + ((int)MenuType.Main).ToString();
        string EditUrlItem = "&UserMenuId=[UserMenuId]";
        return MenuCompiler.DrawMultiLayer(User, RunOption, BaseUrl, Url, EditUrlItem, Data, "UserMenuId", BaseDetail);
    }

    /// <summary>
    /// The application menu is drawn by DrawTwoLayer; the wizard fills this type with top-level
    /// headers and one level of items under them.
    /// </summary>
    private static ActionResult ApplicationMenu(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, AdvData Data, JsonList BaseDetail)
    {
        string Url = CreateUrl(ProgramId, UserId, Platform) + "&MenuType=" + ((int)MenuType.Application).ToString();
        string EditUrlItem = "&UserMenuId=[UserMenuId]";
        return MenuCompiler.DrawTwoLayer(User, RunOption, BaseUrl, Url, EditUrlItem, Data, BaseDetail);
    }

    /// <summary>
    /// The menu type is read from the segment after /reset/ and defaults to Quick. On success the
    /// notice is followed by a redirect to the refreshed list.
    /// </summary>
    private static ActionResult ResetUserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        // The links from ShowUserMenu put the capitalised type name after /reset/, e.g.
        // "/reset/Main/", and that name is what Code.ToEnum receives here.
        MenuType MenuType = Code.ToEnum<MenuType>(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/reset/"), MenuType.Quick);
        // WizardDeleteMenu calls the same UserMenuHandler.Reset before each wizard rebuild.
        SqlResult Result = UserMenuHandler.Reset(User, RunOption, ProgramId, UserId, MenuType, Platform);

        if (Result.ResultType == ResultType.Successful)
        {
            // The redirect lowercases the type name, e.g. BaseUrl + "main/" + the query.
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Notice, Messages.SuccessfulSave, "", "").Append(JavaScript.ShowPage(BaseUrl + MenuType.ToString().ToLower() + "/" + CreateUrl(ProgramId, UserId, Platform), ""));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Database, Titles.System, Result);
        }
    }

    /// <summary>
    /// Rebuilds one menu type in two requests: without Confirm it returns a confirmation that
    /// reopens this URL with &amp;Confirm=True appended; with Confirm it runs the reset and the
    /// builder for that type.
    /// </summary>
    private static ActionResult WizardUserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/wizard/");


        if (BaseDetail["Confirm"] is not null)
        {
            // Each case first runs WizardDeleteMenu for that type and then the matching builder;
            // the integer passed is cast to MenuType inside WizardDeleteMenu.
            switch (Action)
            {
                case "quick":
                    _ = WizardDeleteMenu(User, RunOption, Platform, ProgramId, UserId, 1);
                    _ = WizardQuick(User, RunOption, ProgramId, UserId, Platform);
                    break;
                case "main":
                    _ = WizardDeleteMenu(User, RunOption, Platform, ProgramId, UserId, 2);
                    _ = WizardMain(User, RunOption, ProgramId, UserId, Platform);
                    break;
                case "profile":
                    _ = WizardDeleteMenu(User, RunOption, Platform, ProgramId, UserId, 3);
                    _ = WizardProfile(User, RunOption, ProgramId, UserId, Platform);
                    break;
                case "application":
                    _ = WizardDeleteMenu(User, RunOption, Platform, ProgramId, UserId, 4);
                    _ = WizardApplication(User, RunOption, Platform, ProgramId, UserId);
                    break;
            }
            // The success notice and the redirect to the type's list follow the switch whatever
            // the steps return, and also when Action matched no case.
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Notice, Messages.SuccessfulSave, "", "").Append(JavaScript.ShowPage(BaseUrl + Action + "/" + CreateUrl(ProgramId, UserId, Platform), ""));
        }

        return JavaScript.ShowConfirm(BaseUrl + "/wizard/" + Action + "/" + CreateUrl(ProgramId, UserId, Platform) + "&Confirm=True");

    }


    /// <summary>
    /// Returns whether UserMenuHandler.Reset reported success for the type obtained by casting
    /// MenuTypeId.
    /// </summary>
    private static bool WizardDeleteMenu(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, int MenuTypeId)
    {
        SqlResult Result = UserMenuHandler.Reset(User, RunOption, ProgramId, UserId, (MenuType)MenuTypeId, Platform);
        return Result.ResultType == ResultType.Successful;
    }

    /// <summary>
    /// Adds top-level quick entries: the dashboard entry always, then the control panel entry only
    /// if the ManageApplication action is registered for the program and the user may view it.
    /// </summary>
    private static bool WizardQuick(AdvUser User, RunOption RunOption, int ProgramId, int UserId, PlatformType Platform)
    {
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Quick, 0, "[Language.Dashboard]", "", User.GetIcon(RunOption, "/Object/dashboard.png"), "/user/dashboard/"));

        ActionItem? ManageApplication = Application.Actions[ProgramId, "ManageApplication"];
        if (ManageApplication is not null)
        {
            if (User.GetAccess(RunOption, ManageApplication).CanView == true)
            {
                _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Quick, 0, "[Language.ControlPanel]", "", User.GetIcon(RunOption, "/Object/application.png"), "/admin/application/"));
            }

            // True means the ManageApplication action exists, even if the user could not view it;
            // false means it is not registered, and the dashboard entry has still been saved.
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the main menu from the program's object categories first and the Tools group second,
    /// so categories are saved before Tools.
    /// </summary>
    private static bool WizardMain(AdvUser User, RunOption RunOption, int ProgramId, int UserId, PlatformType Platform)
    {
        _ = WizardProgram(User, RunOption, Platform, ProgramId, UserId, MenuType.Main);
        _ = WizardTools(User, RunOption, Platform, ProgramId, UserId, MenuType.Main);
        return true;
    }

    /// <summary>
    /// Adds five top-level profile entries in a fixed order; the first is a heading built from the
    /// [User.FirstName] [User.LastName] tokens with no link, and the rest link to the profile,
    /// password, notification and logout pages.
    /// </summary>
    private static bool WizardProfile(AdvUser User, RunOption RunOption, int ProgramId, int UserId, PlatformType Platform)
    {
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Profile, 0, "[User.FirstName] [User.LastName]", "", "", ""));
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Profile, 0, "[Language.Profile]", "", "", "/user/profile/"));
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Profile, 0, "[Language.UpdatePassword]", "", "", "/user/password/"));
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Profile, 0, "[Language.NotificationSettings]", "", "", "/user/notification/"));
        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType.Profile, 0, "[Language.Logout]", "", "", "/user/logout/"));
        return true;
    }

    /// <summary>
    /// Same steps as WizardMain, with the entries stored under the application type.
    /// </summary>
    private static bool WizardApplication(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId)
    {
        _ = WizardProgram(User, RunOption, Platform, ProgramId, UserId, MenuType.Application);
        _ = WizardTools(User, RunOption, Platform, ProgramId, UserId, MenuType.Application);
        return true;
    }

    /// <summary>
    /// Makes one group per object category of the program, passing the category id and title as
    /// strings; the result is true in every case.
    /// </summary>
    private static bool WizardProgram(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, MenuType MenuType)
    {
        using AdvObjectCategories? objectCategories = ObjectCategoryHandler.Loads(User, RunOption, ProgramId);
        foreach (AdvObjectCategory ObjectCategory in objectCategories)
        {
            WizardProgramGroup(User, RunOption, Platform, ProgramId, UserId, MenuType, ObjectCategory.ObjectCategoryId.ToString(), ObjectCategory.CategoryTitle.ToString());
        }
        return true;
    }

    /// <summary>
    /// Saves a top-level header titled GroupTitle and then one child per object in the group, using
    /// the header's ResultId as their parent. An empty group writes nothing, and a header save
    /// returning -1 skips the children.
    /// </summary>
    private static bool WizardProgramGroup(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, MenuType MenuType, string ObjectGroup, string GroupTitle)
    {
        using AdvData Data = ObjectHandler.Load(User, RunOption, ObjectGroup, ProgramId, UserId);
        if (!Data.Empty())
        {
            SqlResult Result = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType, 0, GroupTitle, "", "", ""));

            if (Result.ResultId != -1)
            {
                while (Data.Read())
                {
                    string link = Data["ObjectName"].ToString();

                    if (Data["ObjectUrl"].ToString() != "" && Data["ObjectUrl"].ToString().StartsWith("/") && !Data["ObjectUrl"].ToString().Contains("*"))
                    {
                        link = Data["ObjectUrl"].ToString();
                    }

                    _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType, Result.ResultId, Data["ObjectTitle"].ToString(), "", Data["ObjectImg"].ToString(), link));
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Adds a Tools group holding each registered action whose ActType includes OpenInBrowser and
    /// that the user may view.
    /// </summary>
    private static bool WizardTools(AdvUser User, RunOption RunOption, PlatformType Platform, int ProgramId, int UserId, MenuType MenuType)
    {
        bool ToolsTitle = false;
        SqlResult ToolsResult = new();
        using var program = new Parameters();
        foreach (ActionItem ActionItem in Application.Actions)
        {
            if (ActionItem.ActType is not null && Array.IndexOf(ActionItem.ActType, ActionType.OpenInBrowser) > -1)
            {
                using var Access = ProgramAccessHandler.Load(User, RunOption, ActionItem);
                if (Access.CanView == true)
                {
                    // The header is written on the first qualifying action only, so no Tools
                    // header appears when none qualifies, and ToolsTitle keeps a second one from
                    // being saved.
                    if (!ToolsTitle)
                    {
                        using var layers = new JsonObject();
                        ToolsResult = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType, 0, User.Title(Titles.Tools), "", "", ""));
                        ToolsTitle = true;
                    }
                    // If the header save returned -1, every child is skipped, because ToolsResult
                    // is not saved again.
                    if (ToolsResult.ResultId != -1)
                    {
                        // ActUrl wins when non-empty, otherwise ActAction is the link; the title
                        // text and the icon path "/Object/" + ActAction + ".png" come from
                        // ActAction in both cases.
                        string liknUrl = ActionItem.ActAction;
                        if (!string.IsNullOrEmpty(ActionItem.ActUrl))
                        {
                            liknUrl = ActionItem.ActUrl;
                        }

                        _ = UserMenuHandler.SaveMenuItem(User, RunOption, new(Platform, UserId, MenuType, ToolsResult.ResultId, User.Language.GetString(ActionItem.ActAction), "", User.GetIcon(RunOption, "/Object/" + ActionItem.ActAction + ".png"), liknUrl));
                    }
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Handles the default-menu settings: the segment after /admin/user/menu/setting/ selects save,
    /// refresh or delete, and any other value shows the settings form.
    /// </summary>
    public static ActionResult SettingUserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int UserId, PlatformType Platform)
    {
        ActionResult Result;
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/user/menu/setting/");

        switch (Action)
        {
            case "save":
                return SaveSetting(User, RunOption, ProgramId, UserId, BaseDetail);
            case "refresh":
                return RefreshSetting(User, RunOption, ProgramId, BaseDetail);
            case "delete":
                return ClearSetting(User, RunOption, ProgramId, UserId, BaseDetail);

            default:
                Result = new ActionResult(ResultType.Successful);
                using (var Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new();
                    // The form posts to BaseUrl + "/setting/" with UserId as an input, four
                    // menu-type checkboxes and Save and Clear buttons whose "/save/" and
                    // "/delete/" actions lead back into the switch above.
                    AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/");
                    Form.Items = new();
                    Form.Class.Append(PlatformClass.FlexAlignCenter);

                    AdvObjectItem UserIdItem = Form.Items.Add("UserId", ComponentType.Input);
                    UserIdItem.Value = new(UserId.ToString());

                    AdvObjectItem DefaultQuickMenu = Form.Items.Add("DefaultQuickMenu", ComponentType.Checkbox);
                    DefaultQuickMenu.Title = new(User.Title(Titles.DefaultQuickMenu));
                    AdvObjectItem DefaultMainMenu = Form.Items.Add("DefaultMainMenu", ComponentType.Checkbox);
                    DefaultMainMenu.Title = new(User.Title(Titles.MainMenu));
                    AdvObjectItem DefaultProfileMenu = Form.Items.Add("DefaultProfileMenu", ComponentType.Checkbox);
                    DefaultProfileMenu.Title = new(User.Title(Titles.ProfileMenu));
                    AdvObjectItem DefaultApplicationMenu = Form.Items.Add("DefaultApplicationMenu", ComponentType.Checkbox);
                    DefaultApplicationMenu.Title = new(User.Title(Titles.ApplicationMenu));
                    AdvObjectItem SaveButton = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    SaveButton.Title = new(User.Title(Titles.Save));
                    SaveButton.Action = new("/save/");
                    SaveButton.Class.Append(PlatformClass.Danger);
                    SaveButton.Class.Append(PlatformClass.Success);
                    SaveButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);

                    AdvObjectItem ClearButton = Form.Items.Add("Clear", ComponentType.Button, HtmlButtonType.Submit);
                    ClearButton.Title = new(User.Title(Titles.ClearAll));
                    ClearButton.Action = new("/delete/");
                    ClearButton.AddAttribute(ItemAttribute.RequiredConfirm, Ultra_Type.One);
                    // The form is compiled before the stored defaults are loaded; those defaults,
                    // with the user's group fields added, are then applied to the compiled output
                    // by ShortCodes.Compile.
                    Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());

                    using (var UserSetting = ProgramDefaultHandler.Loads(User, RunOption).ToDetailByRead())
                    {
                        // The group is looked up by UserId; when none is found the compiled form
                        // is dropped and a failed note replaces it.
                        UserGroup CreatorGroups = User.Business(RunOption).Groups[UserId];
                        if (CreatorGroups is not null)
                        {
                            UserSetting.Add("UserId", CreatorGroups.UserId.ToString());
                            UserSetting.Add("GroupName", CreatorGroups.GroupName);
                            UserSetting.Add("GroupTitle", CreatorGroups.GroupTitle);
                            Result = ShortCodes.Compile(User, RunOption, Result, null, UserSetting);
                        }
                        else
                        {
                            Result = UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.UserSetting), User.Message(Messages.InvalidUserNull), "", "", "");
                        }

                    }
                }
                // Both outcomes are framed with a back link to BaseUrl.
                using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.GroupBox))
                {
                    PageLinks.Items = new();
                    AdvObjectItem? BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    BackButton.Action = User.CreateUrl(RunOption, BaseUrl);
                    BackButton.Title = new(User.Title(Titles.Back));
                    BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/setting/", User.Title(Titles.Setting), Result, "Setting", "", "", PageLinks, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Stores the posted fields as defaults through ProgramDefaultHandler.Save2, then
    /// re-initialises the user's current program rather than the one named by ProgramId; the notice
    /// appends the session message.
    /// </summary>
    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, int ProgramId, int UserId, Parameters BaseDetail)
    {
        SqlResult Result = ProgramDefaultHandler.Save2(User, RunOption, ProgramId, UserId, BaseDetail.GetList());
        if (Result.ResultType == ResultType.Successful)
        {
            _ = User.Program(RunOption).Initial(User, RunOption);
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Notice), User.Message(Messages.SuccessfulSave) + User.Message(Messages.SessionsMessage), "");
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Database, Titles.System, Result);
    }

    /// <summary>
    /// Re-initialises the program named by ProgramId and reports success or failure; ClearSetting
    /// also calls it after a delete.
    /// </summary>
    private static ActionResult RefreshSetting(AdvUser User, RunOption RunOption, int ProgramId, Parameters BaseDetail)
    {
        if (User.Program(RunOption, ProgramId).Initial(User, RunOption))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Notice), User.Message(Messages.SuccessfulInit), "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Database, User.Title(Titles.Notice), User.Message(Messages.UnSuccessfulUpdate), "");
        }
    }

    /// <summary>
    /// Clears the stored default for this program and user. When CheckDefault finds none, the
    /// InvalidPostArchived notice is returned and nothing is deleted.
    /// </summary>
    private static ActionResult ClearSetting(AdvUser User, RunOption RunOption, int ProgramId, int UserId, Parameters BaseDetail)
    {
        SqlResult Result = new();


        if (ProgramDefaultHandler.CheckDefault(User, RunOption, ProgramId, UserId, out string? DefaultId))
        {
            Result = ProgramDefaultHandler.ClearDefault(User, RunOption, DefaultId);
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Database, User.Title(Titles.System), User.Message(Messages.InvalidPostArchived), "");
        }

        if (Result.ResultType == ResultType.Successful)
        {
            // After a successful clear the program is re-initialised; the notice from
            // RefreshSetting is discarded and only the delete notice is returned.
            _ = RefreshSetting(User, RunOption, ProgramId, BaseDetail);

            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Notice), User.Message(Messages.SuccessfulDelete) + "\n" + User.Message(Messages.SessionsMessage), "");

        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Database, Titles.System, Result);
        }
    }
}
