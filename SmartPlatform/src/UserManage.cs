/*
 * Implements the admin user-management area under BaseUrl. Initial registers ManageUser and the
 * hidden RegisterUser action plus the user policy settings pages. ManageUser takes the action
 * segment from the request and dispatches to one builder per sub-page. Builders assemble
 * AdvObjectItem trees (forms, grids, cards, toolbars) whose bracketed placeholders such as
 * [UserId] are filled from each data row, then render them through ElementCompiler and UltraPage.
 * Save paths check RunOption.Access first, write Users, UserGroups and UserRules with ProInsert,
 * ProUpdate or SQL text, and log through ClientLog.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Google.Authenticator;

public static class UserManage
{
    /// <summary>
    /// Initial User SetMenu
    /// </summary>
    public static void Initial()
    {
        // ManageUser is registered as a protected admin tool at BaseUrl. BaseUrl is a static field
        // initializer at the bottom of the class, so it is already set when Initial reads it.
        ActionItem act1 = Application.Add("Platform.ManageUser", "ManageUser", new BaseRun(ManageUser), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools, ActionType.Platform }, SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "user.png");
        act1.ActTitle = new AdvObjectPart("language.ManageUser");

        // RegisterUser is a hidden action with no theme on its own fixed URL; it returns only the
        // new user id or "-1", not a page.
        act1 = Application.Add("Platform.RegisterUser", "RegisterUser", new BaseRun(RegisterUser), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, SecurityType.Base, ThemesType.NoneThemes, "/platform/register/", "");
        act1.ActTitle = new AdvObjectPart("language.RegisterUser");

        // The settings pages are registered together with the actions, so they exist whenever
        // Initial has run.
        InitialUserSetting();
    }
    public static ActionResult ManageUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The action is the path segment after BaseUrl; an empty segment, "show" and "search" all
        // fall through to the list page below.
        String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (_ActionType)
        {
            case "":
            case "show": break;
            case "edit": return EditUser(User, RunOption, BaseDetail);
            case "base": return BaseUser(User, RunOption, BaseDetail);
            case "save": return SaveUser(User, RunOption, BaseDetail);
            case "menu": return UserMenu.Draw(User, RunOption, BaseDetail);
            case "note": return UserNote.Draw(User, RunOption, BaseDetail);
            case "rule": return RuleUser(User, RunOption, BaseDetail);
            case "search": break;
            case "member": return ShowMember(User, RunOption, BaseDetail);
            case "delete": return DeleteUser(User, RunOption, BaseDetail);
            case "insert": return InsertUser(User, RunOption, BaseDetail);
            case "change": return ChangeUser(User, RunOption, BaseDetail);
            case "online": return OnlineUser(User, RunOption, BaseDetail);
            case "import": return ImportUser(User, RunOption, BaseDetail);
            case "system": return SystemUser(User, RunOption, BaseDetail);
            case "password": return Password(User, RunOption, BaseDetail);
            case "userinfo": return Information(User, RunOption, BaseDetail);
            case "business": return UserBusiness.Draw(User, RunOption, BaseDetail);
            case "restrict": return UserRestrict.Draw(User, RunOption, BaseDetail);
            case "block": return BlockUser(User, RunOption, BaseDetail);
            case "quick": return QuickUser(User, RunOption, BaseDetail);
            case "summary": return UserSummary.SummaryUser(User, RunOption, BaseDetail);
            case "setting": return UserSetting.Draw(User, RunOption, BaseDetail);
            case "program": return UserProgram.Draw(User, RunOption, BaseDetail);
            case "message": return UserMessage.Draw(User, RunOption, BaseDetail);
            case "session": return UserSession.Draw(User, RunOption, BaseDetail);
            case "notification": return UserNotification.Draw(User, RunOption, BaseDetail);
            case "securitycode": return ShowSecurityCode(User, RunOption, BaseDetail);
            // Any segment not listed here ends with ErrorNotFindAction rather than a default page.
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
        int _ParentId = 0;
        // ParentId is optional; when it is missing or not an integer it stays 0, which means no
        // group filter.
        if (!BaseDetail.IsNullOrEmpty("ParentId", FieldType.Integer)) int.TryParse(BaseDetail["ParentId"].ToString(), out _ParentId);


        StringBuilder _Title = new StringBuilder(User.Title(Titles.ManageUser));
        // With a group selected, the title gets " Group:<name>" from GroupControl.GetName.
        if (_ParentId != 0) _Title.Append(" " + User.Title(Titles.Group) + ":" + GroupControl.GetName(User, RunOption, _ParentId));

        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            _Links.Items = new AdvObjectItems();
            ActionResult _Action = new ActionResult("/Admin/Application/");

            AdvObjectItem _Item = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            _Item.Action = _Action;
            _Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            _Item.Image = new AdvObjectImage("Back.png");

            // The Insert toolbar button appears only for callers with insert access; InsertUser
            // checks the same flag again.
            if (RunOption.Access.CanInsert)
            {
                _Item = _Links.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
                _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                _Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
                _Item.Image = new AdvObjectImage("Insert.png");
                _Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
            }

            String _Link = "";
            // Only admin-group users get the settings link, which points at the current program's
            // default settings page.
            if (User.IsAdminGroup) _Link = "/admin/program/setting/default/?ProgramId=" + User.Program(RunOption).ProgramId.ToString();
            ActionResult _Result;
            // The dashboard (Total) is shown only for the platform program (ProgramId 0) with an
            // empty action; "show" or "search", or any other program, gets the group and user
            // list.
            if (User.Program(RunOption).ProgramId == 0 && string.IsNullOrEmpty(_ActionType))
            {
                _Result = Total(User, RunOption, BaseDetail);
            }
            else
            {
                _Result = ShowGroupUser(User, RunOption, BaseDetail);
            }
            // Both views go through ShowPage under the admin user URL, with the toolbar built
            // above.
            return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "user/", _Title.ToString(), _Result, "User", _Link, "", "", _Links, BaseDetail);
        }


    }
    /// <summary>
    /// Builds the landing dashboard: four NoteLayout blocks for groups, users, settings and
    /// reports, each a label plus a row of link icons. The whole tree is compiled in one call at
    /// the end.
    /// </summary>
    private static ActionResult Total(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
        {
            _Layout.Items = new AdvObjectItems();

            AdvObjectItem _LayoutAction = _Layout.Items.Add("LayoutAction", LayoutElementType.NoteLayout);
            _LayoutAction.Items = new AdvObjectItems();
            AdvObjectItem _Title = _LayoutAction.Items.Add("Title", ComponentType.Label);
            _Title.Title = new AdvObjectPart(User.Title(Titles.Group));
            _Title.Value = new ActionResult(User.Title(Titles.GroupControl));

            AdvObjectItem _Buttons = _LayoutAction.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            AdvObjectItem _Item = _Buttons.Items.Add("Group", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Group));
            // Group links point at the separate /admin/group/ area, while the user links further
            // down are built from BaseUrl.
            _Item.Action = User.CreateUrl(RunOption, "/admin/group/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("insert", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            _Item.Action = User.CreateUrl(RunOption, "/admin/group/insert/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("Setting", SystemElementType.LinkIcon);
            _Item.Action = User.CreateUrl(RunOption, "/admin/group/default/");
            _Item.Title = new AdvObjectPart(User.Title(Titles.GroupSetting));
            _Item.Image = new AdvObjectImage("Setting.png");

            AdvObjectItem _LayoutUser = _Layout.Items.Add("LayoutUser", LayoutElementType.NoteLayout);
            _LayoutUser.Items = new AdvObjectItems();
            _Title = _LayoutUser.Items.Add("Title", ComponentType.Label);
            _Title.Title = new AdvObjectPart(User.Title(Titles.User));
            _Title.Value = new ActionResult(User.Title(Titles.GroupControl));

            _Buttons = _LayoutUser.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            _Item = _Buttons.Items.Add("User", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.User));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/search/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("insert", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("Import", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Import));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            AdvObjectItem _LayoutSetting = _Layout.Items.Add("LayoutSetting", LayoutElementType.NoteLayout);
            _LayoutSetting.Items = new AdvObjectItems();
            _Title = _LayoutSetting.Items.Add("Title", ComponentType.Label);
            _Title.Title = new AdvObjectPart(User.Title(Titles.Setting));
            _Title.Value = new ActionResult(User.Title(Titles.GroupAccess) + " " + User.Title(Titles.And) + " " + User.Title(Titles.GroupSetting));
            _Buttons = _LayoutSetting.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();

            // The access link appears only when the caller can view the ManageAccess action,
            // looked up by action name.
            if (User.GetAccess(RunOption, "ManageAccess").CanView)
            {
                _Item = _Buttons.Items.Add("Access", SystemElementType.LinkIcon);
                _Item.Action = User.CreateUrl(RunOption, "/admin/access/");
                _Item.Title = new AdvObjectPart(User.Title(Titles.ManageAccess));
                _Item.Image = new AdvObjectImage("Access.png");
            }

            AdvObjectItem _LayoutReport = _Layout.Items.Add("LayoutReport", LayoutElementType.NoteLayout);
            _LayoutReport.Items = new AdvObjectItems();
            _Title = _LayoutReport.Items.Add("Title", ComponentType.Label);
            _Title.Title = new AdvObjectPart(User.Title(Titles.Report));
            _Title.Value = new ActionResult(User.Title(Titles.UserReport));
            _Buttons = _LayoutReport.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();

            // The user log link likewise depends on view access to ManageUserLog; the other report
            // links are always shown.
            if (User.GetAccess(RunOption, "ManageUserLog").CanView)
            {
                _Item = _Buttons.Items.Add("userLog", SystemElementType.LinkIcon);
                _Item.Action = User.CreateUrl(RunOption, "/admin/userLog/");
                _Item.Title = new AdvObjectPart(User.Title(Titles.ManageUserLog));
                _Item.Image = new AdvObjectImage("List.png");
            }

            _Item = _Buttons.Items.Add("online", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Online));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/online/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("analyze", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Analyze));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/analyze/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("block", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserBlock));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/block/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("Session", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Session));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Session/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            _Item = _Buttons.Items.Add("system", SystemElementType.LinkIcon);
            _Item.Title = new AdvObjectPart(User.Title(Titles.System));
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/system/");
            _Item.AddAttribute(ItemAttribute.Ultra_Close, "true");

            return ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail);


        }
    }
    /// <summary>
    /// Builds the list page: a search form, a board of group cards for drilling into subgroups, and
    /// the user grid for the current group underneath.
    /// </summary>
    private static ActionResult ShowGroupUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int _ParentId = 0;
        if (!BaseDetail.IsNullOrEmpty("ParentId", FieldType.Integer)) int.TryParse(BaseDetail["ParentId"].ToString(), out _ParentId);
        // The form posts back to BaseUrl and keeps parentId in the query, so a search stays inside
        // the group being viewed.
        ActionResult _Action = new ActionResult(BaseUrl);
        if (_ParentId != 0) _Action.Append("?parentId=" + _ParentId.ToString());
        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
        {
            _Layout.Items = new AdvObjectItems();

            AdvObjectItem _SearchForm = _Layout.Items.Add("SearchForm", ComponentType.Form, HtmlFormType.Form);
            _SearchForm.Items = new AdvObjectItems();
            _SearchForm.Action = _Action;
            _SearchForm.AddAttribute(ItemAttribute.AutoTabIndex, true);

            AdvObjectItem _Item = _SearchForm.Items.Add("Text", ComponentType.TextBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Text));
            // Search text is limited to 70 characters in the form.
            _Item.ItemMaxLength = 70;
            if (BaseDetail["Text"] != null) _Item.Value = new ActionResult(BaseDetail["Text"].ToString());
            _Item.AddAttribute(ItemAttribute.ColCount, 8);

            AdvObjectItem _Button = _SearchForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
            _Button.Title = new AdvObjectPart(User.Title(Titles.Search));
            _Button.Action = new ActionResult("/search/");
            _Button.Class.Append("sp-btn-search");
            _Button.AddAttribute(ItemAttribute.ColCount, 4);

            AdvObjectItem _GroupList = _Layout.Items.Add("GroupList", ComponentType.Board);
            _GroupList.Items = new AdvObjectItems();
            // Right-to-left languages add the sp-rtl class to the group board.
            if (User.Language.IsRightToLeft) _GroupList.Class.Append("sp-rtl");

            // The "All" card links to /search/ with no ParentId, which clears the group filter.
            AdvObjectItem _AllGroup = _GroupList.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            _AllGroup.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Users/AllGroup.png"));
            _AllGroup.Footer = new AdvObjectPart(User.Title(Titles.All));
            _AllGroup.AddAttribute(ItemAttribute.Ultra_Action, BaseUrl + "/search/");
            _AllGroup.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());


            AdvObjectItem _Section = _GroupList.Items.Add("Section", ComponentType.Section);
            _Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
            _Section.Items = new AdvObjectItems();
            // The section repeats its card template once per child group of _ParentId, filling
            // [GroupTitle] and [GroupId] from each row.
            _Section.Data = User.Business(RunOption).Groups.ToData(User, RunOption, _ParentId, false);

            AdvObjectItem _Card = _Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            _Card.Items = new AdvObjectItems();
            _Card.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/unknown.png"));
            _Card.Footer = new AdvObjectPart("[GroupTitle]");
            // Clicking a group card reloads the search with that group as ParentId, so groups can
            // be browsed level by level.
            _Card.AddAttribute(ItemAttribute.Ultra_Action, BaseUrl + "/search/?ParentId=[GroupId]");
            _Card.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());

            // Each group card has a hover menu of links scoped by [GroupId]: permission, access,
            // restrict, rule, menu, program, business and dashboard.
            AdvObjectItem _Menu = _Card.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
            _Menu.Items = new AdvObjectItems();
            AdvObjectItem _MenuItem = _Menu.Items.Add("Permission", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Permission.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, "/admin/Permission/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Permission));

            _MenuItem = _Menu.Items.Add("Access", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, "/admin/access/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Access));

            _MenuItem = _Menu.Items.Add("Restrict", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Restrict.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Restrict/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Restrict));
            _MenuItem = _Menu.Items.Add("Rule", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Rule.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Rule/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Rule));

            _MenuItem = _Menu.Items.Add("Menu", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Menu.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Menu));
            _MenuItem = _Menu.Items.Add("Program", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
            _MenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/?GroupId=[GroupId]");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Program));

            // The business link is added only at the platform level (ProgramId 0).
            if (User.Program(RunOption).ProgramId == 0)
            {
                _MenuItem = _Menu.Items.Add("Business", ComponentType.Icon);
                _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Business.png"));
                _MenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Business/?GroupId=[GroupId]");
                _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Business));
            }
            _MenuItem = _Menu.Items.Add("Dashboard", ComponentType.Icon);
            _MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Dashboard.png"));
            // back=user is added to the dashboard link, unlike the other menu links.
            _MenuItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/?GroupId=[GroupId]&back=user");
            _MenuItem.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Dashboard));

            AdvObjectItem _UserList = _Layout.Items.Add("UserList", ComponentType.Division, HtmlDivisionType.NoTag);
            // The user grid is rendered right away and placed as the division's finished value, so
            // it shares the ParentId and Text filters of this request.
            _UserList.Value = ShowSearchUser(User, RunOption, BaseDetail);
            return ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Renders the paged user grid: it defines the columns, calls the SpSelectUsers procedure with
    /// business, group, text, order and paging parameters, and compiles the grid. When no rows come
    /// back it shows a note instead.
    /// </summary>
    private static ActionResult ShowSearchUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult _Action = new ActionResult(ResultType.Success);
        // The sort order comes from the request's OrderBy as given, and defaults to "UserId desc",
        // which puts the newest users first.
        String _OrderBy = BaseDetail["OrderBy"] == null ? "UserId desc" : BaseDetail["OrderBy"].ToString();
        // _Action gathers the current filters as a query string for the grid's click target.
        // ParentId always opens with '?', and Text with '?' or '&'. Example: ParentId 5 and Text
        // "ali" give "?ParentId=5&Text=ali".
        if (!BaseDetail.IsNullOrEmpty("ParentId", FieldType.Integer)) _Action.Append("?ParentId=" + BaseDetail["ParentId"].ToString());
        String _Text = "";
        // Single quotes in the search text are doubled before the text is used further.
        if (BaseDetail["Text"] != null) _Text = BaseDetail["Text"].ToString().Replace("'", "''");
        if (!String.IsNullOrEmpty(_Text))
        {
            if (_Action.Length == 0) _Action.Append("?Text=" + _Text);
            else _Action.Append("&Text=" + _Text);
        }


        using (AdvObjectItems _Columns = new AdvObjectItems())
        {
            AdvObjectItem _Item = _Columns.Add("Row", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            // [inc(_Index)] is a running row counter for the Row column, not a data column.
            _Item.Value = new ActionResult("[inc(_Index)]");
            _Item.ItemWidth = 35;

            AdvObjectItem _Button = _Columns.Add("Summary", ComponentType.Button, HtmlButtonType.Ultra);
            _Button.ItemMinWidth = 35;
            _Button.ItemWidth = 35;
            // Summary and SecurityCode are per-row buttons; [UserId] in their URLs is filled from
            // each row.
            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Summary));
            _Button.Image = new AdvObjectImage("Summary.png");

            _Button = _Columns.Add("SecurityCode", ComponentType.Button, HtmlButtonType.Ultra);
            _Button.ItemMinWidth = 35;
            _Button.ItemWidth = 35;
            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/securityCode/?UserId=[UserId]");
            _Button.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
            _Button.Image = new AdvObjectImage("SecurityCode.png");

            _Item = _Columns.Add("UserActive", ComponentType.CheckBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Active));
            _Item.ItemMinWidth = 35;
            _Item.ItemWidth = 35;

            _Item = _Columns.Add("UserId", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Code));
            _Item.ItemMinWidth = 50;
            _Item.ItemWidth = 75;

            _Item = _Columns.Add("UserName", ComponentType.Label);
            _Item.ItemMinWidth = 100;
            _Item.ItemWidth = 150;
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
            _Item.Value = new ActionResult("[UserName]");
            _Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            _Item = _Columns.Add("FullName", ComponentType.Label);
            _Item.ItemMinWidth = 100;
            _Item.ItemWidth = 150;
            _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
            _Item.Title = new AdvObjectPart(User.Title(Titles.FullName));
            _Item.Value = new ActionResult("[FullName]");
            _Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            _Item = _Columns.Add("UserEmail", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Email));
            _Item.ItemMinWidth = 100;
            _Item.ItemWidth = 150;

            _Item = _Columns.Add("UserMobile", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
            _Item.ItemMinWidth = 100;
            _Item.ItemWidth = 150;

            _Item = _Columns.Add("ParentTitle", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Group));
            _Item.ItemMinWidth = 75;
            _Item.ItemWidth = 100;
            // Password and group-membership buttons are added only with edit access; both open as
            // dialogs sized by the Ultra_Width and Ultra_Height fractions.
            if (RunOption.Access.CanEdit)
            {
                _Button = _Columns.Add("Password", ComponentType.Button, HtmlButtonType.Ultra);
                _Button.Title = new AdvObjectPart(User.Title(Titles.Password));
                _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/password/?UserId=[UserId]");
                _Button.Image = new AdvObjectImage("password.png");
                _Button.Title = new AdvObjectPart(User.Title(Titles.Password));
                _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                _Button.AddAttribute(ItemAttribute.Ultra_Width, "0.5");
                _Button.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                _Button.ItemMinWidth = 35;
                _Button.ItemWidth = 35;

                _Button = _Columns.Add("group", ComponentType.Button, HtmlButtonType.Ultra);
                _Button.ItemMinWidth = 35;
                _Button.ItemWidth = 35;
                _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/member/?UserId=[UserId]");
                _Button.Title = new AdvObjectPart(User.Title(Titles.Group));
                _Button.Image = new AdvObjectImage("group.png");
                _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                _Button.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                _Button.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            }
            // The Change button is offered only to administrators, the same condition that
            // ChangeUser checks.
            if (User.IsAdministrator)
            {
                _Button = _Columns.Add("Change", ComponentType.Button, HtmlButtonType.Ultra);
                _Button.ItemMinWidth = 35;
                _Button.ItemWidth = 35;
                _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?UserId=[UserId]");
                _Button.Title = new AdvObjectPart(User.Title(Titles.Change));
                _Button.Image = new AdvObjectImage("Change.png");
                _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                _Button.AddAttribute(ItemAttribute.Ultra_Width, 0.5);
                _Button.AddAttribute(ItemAttribute.Ultra_Height, 0.5);
            }



            // The page index comes from the request through Code.GetPageIndex, and the page size
            // is Application.MaxRowCount.
            int _PageIndex = Code.GetPageIndex(BaseDetail);
            using (SqlOption _Sql = new SqlOption())
            {
                using (SqlPaging _Paging = new SqlPaging(_PageIndex, Application.MaxRowCount))
                {
                    using (DetailList _Prams = new DetailList())
                    {
                        int _BusinessId = 0;
                        // The business filter is 0 unless business checking is on, in which case
                        // it is the caller's business id.
                        if (Application.IsCheckBusiness) _BusinessId = User.Business(RunOption).BusinessId;
                        _Prams.Add("BusinessId", _BusinessId, FieldType.Integer);
                        // When ParentId is missing the procedure gets null, which means no group
                        // filter.
                        if (!BaseDetail.IsNullOrEmpty("ParentId", FieldType.Integer)) _Prams.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Integer);
                        else _Prams.Add("ParentId", null, FieldType.Integer);
                        _Prams.Add("Text", _Text, FieldType.nvarchar);
                        _Prams.Add("OrderBy", _OrderBy, FieldType.nvarchar);
                        // The procedure takes a zero-based page index, so page 3 is sent as 2.
                        _Prams.Add("PageIndex", _Paging.PageIndex - 1, FieldType.Integer);
                        _Prams.Add("PagingCount", _Paging.PagingCount, FieldType.Integer);
                        using (AdvData _Data = User.Business(RunOption).Query().ExecPro(User, RunOption, _Sql, _Paging, "SpSelectUsers", _Prams))
                        {
                            if (!_Data.Empty())
                            {
                                using (AdvObjectItem _Result = new AdvObjectItem("Grid", ComponentType.Grid))
                                {
                                    _Result.Items = _Columns;
                                    _Result.ItemName = "User";
                                    _Result.Data = _Data;
                                    // Two OnClick events are attached: the search URL carrying the
                                    // current filters, and the quick view for the clicked row's
                                    // user id.
                                    _Result.AddEvent(ItemEvent.OnClick, BaseUrl + "/search/" + _Action);
                                    _Result.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                    // From page 2 on, _RowStart offsets the row numbers. Example:
                                    // page 3 with MaxRowCount 20 starts at 40, so rows show 41
                                    // onward.
                                    if (_PageIndex > 1) _Result.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (_PageIndex - 1));
                                    _Result.AddEvent(ItemEvent.OnClick, BaseUrl + "/quick/?userId=[userId]");
                                    _Result.AddAttribute(ItemAttribute.IsShowFooter, true);
                                    // Paging requests are directed at the divManageUser element.
                                    _Result.AddAttribute(ItemAttribute.PagingTarget, "divManageUser");
                                    return ElementCompiler.Compile(User, RunOption, _Result, RunOption.DrawOption, BaseDetail);
                                }

                            }
                            else return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Users), User.Message(Messages.ErrorFindUser), "", "", "");
                        }

                    }
                }
            }
        }

    }
    /// <summary>
    /// Handles the /member/ sub-area for one user: save toggles one group membership, reset clears
    /// them all, and anything else shows the user's group cards inside a toolbar page.
    /// </summary>
    private static ActionResult ShowMember(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        ActionResult _Result = new ActionResult(ResultType.Success);
        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            _Links.Items = new AdvObjectItems();
            AdvObjectItem _Button = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
            _Button.Image = new AdvObjectImage("Back.png");

            if (BaseDetail["UserId"] == null)
            {
                // A missing UserId gives a logged warning as the page body; the page wrapper is
                // still returned.
                _Result = Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Message(Messages.ErrorFindItem), User.Message(Messages.ErrorFindItem), "Base Parameter userId");
            }
            else
            {
                int _UserId;
                if (int.TryParse(BaseDetail["UserId"].ToString(), out _UserId))
                {
                    String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/member/");
                    switch (_ActionType)
                    {
                        // save and reset return their own result straight away and skip the page
                        // wrapper below.
                        case "save": return SaveMember(User, RunOption, BaseDetail, _UserId);
                        case "reset": return ResetMember(User, RunOption, BaseDetail, _UserId);
                        default:
                            _Result = ShowUserMember(User, RunOption, BaseDetail, _UserId);
                            // The second toolbar button posts /member/reset/ for this user and
                            // runs it in place; it reuses the Back title but shows the Reset
                            // image.
                            _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/member/reset/?UserId=" + _UserId.ToString());
                            _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                            _Button.Image = new AdvObjectImage("Reset.png");
                            _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                            break;
                    }
                }
                else _Result.Append(User.Message(Messages.ErrorConvertData));
            }
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/member/", User.Title(Titles.Member), _Result, "GroupMember", "", "", "", _Links, BaseDetail);
        }

    }
    /// <summary>
    /// Shows all groups as cards and highlights those the user currently belongs to. When the user
    /// row is not found, it falls through to the error note at the end.
    /// </summary>
    private static ActionResult ShowUserMember(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
    {
        using (SqlOption Option = new SqlOption())
        {
            using (AdvData _User = UserControl.GetData(User, RunOption, UserId))
            {
                if (_User.Read())
                {
                    // The card source is every group (ToData with parent 0 and true), and the
                    // membership rows from UserGroupsInfo are then merged into it.
                    using (AdvData _Groups = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
                    {
                        using (AdvData _GroupInfo = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select GroupId from UserGroupsInfo where (deleted=0)and(UserId=" + UserId.ToString() + ")"))
                        {
                            // Each membership row is compared against every group row, which costs
                            // memberships times groups. A match between the group row's UserId
                            // column and the membership's GroupId marks that row Selected.
                            foreach (AdvDataRow _Right in _GroupInfo)
                            {
                                foreach (AdvDataRow _Left in _Groups)
                                {
                                    if (_Left["UserId"] != null) if (_Left["UserId"].ToString() == _Right["GroupId"].ToString()) _Left.Add("Selected", "True");
                                }
                            }
                        }
                        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            _Layout.Items = new AdvObjectItems();
                            AdvObjectItem _Portlet = _Layout.Items.Add("Portlet", ComponentType.Portlet);
                            _Portlet.Items = new AdvObjectItems();
                            _Portlet.Title.Items = new AdvObjectItems();
                            AdvObjectItem _Name = _Portlet.Title.Items.Add("Member", ComponentType.Label);
                            _Name.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
                            _Name.Value = new ActionResult(User.Title(Titles.Members));
                            _Name = _Portlet.Title.Items.Add("Name", ComponentType.Label);
                            _Name.Value = new ActionResult("[FirstName] [LastName]");
                            _Name = _Portlet.Title.Items.Add("Name", ComponentType.Label);
                            // [Language.BaseGroup] and [ParentTitle] are placeholders that
                            // ElementCompiler fills when it renders.
                            _Name.Value = new ActionResult("([Language.BaseGroup]:[ParentTitle])");
                            AdvObjectItem _Section = _Portlet.Items.Add("Section", ComponentType.Section);
                            _Section.Items = new AdvObjectItems();
                            _Section.Data = _Groups;
                            _Section.Class.Append("sp-r");
                            AdvObjectItem _Card = _Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-4");
                            _Card.Image = new AdvObjectImage("[image(GroupImage)]");
                            _Card.Title = new AdvObjectPart("[GroupTitle]");
                            _Card.Footer = new AdvObjectPart("[GroupName]");
                            _Card.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());
                            // Rows marked Selected above get the sp-green class; other cards have
                            // no extra class.
                            _Card.Class.Append("[IF]Selected[THEN]sp-green[/IF]");
                            return ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail);

                        }

                    }

                }

            }
        }
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), User.Message(Messages.ErrorFindUser), "", "", "");

    }
    private static ActionResult SaveMember(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
    {

        // Every save path needs edit access; deleting an existing membership also needs delete
        // access below.
        if (!RunOption.Access.CanEdit) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SaveMember", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotEditAccess));
        long _GroupId;
        // A missing or non-numeric GroupId becomes 0 for the lookup.
        long.TryParse(BaseDetail["GroupId"].ToString(), out _GroupId);
        using (SqlOption Option = new SqlOption())
        {
            using (AdvData _Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select UserGroupId from UserGroups  where (UserId=" + UserId.ToString() + ")and(GroupId =" + _GroupId.ToString() + ")and(Deleted = 0)"))
            {
                // An active membership already exists, so this save acts as a removal: the row is
                // soft-deleted and the method returns without inserting.
                if (!_Data.Empty())
                {
                    if (!RunOption.Access.CanDelete) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteMember", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotDeleteAccess));
                    // top(1) limits the update to one matching row, and a ResultId of -1 is
                    // treated as failure.
                    long _Result = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update top(1) UserGroups set Deleted = 1" + "where (UserId=" + UserId.ToString() + ")and(GroupId =" + _GroupId.ToString() + ")and(Deleted = 0)").ResultId;
                    ActionResult _RE = new ActionResult(ResultType.Success);
                    if (_Result != -1) _RE.Append(JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Delete), User.Message(Messages.SuccessDelete), ""));
                    else _RE.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), ""));
                    // The notice script is placed before the re-rendered member view, so the reply
                    // shows both.
                    return new ActionResult(_RE.ToString() + ShowUserMember(User, RunOption, BaseDetail, UserId).ToString());

                }

            }
        }
        ActionResult _Result1 = new ActionResult(ResultType.Success);
        using (DetailList _Detail = new DetailList())
        {
            // The insert reuses the raw UserId and GroupId text from the request, which ProInsert
            // converts as Integer.
            _Detail.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
            _Detail.Add("GroupId", BaseDetail["GroupId"].ToString(), FieldType.Integer);
            _Detail.Add("Deleted", "0", FieldType.Boolean);
            using (SqlOption Option = new SqlOption())
            {
                SqlResult _Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserGroups", _Detail, "UserGroupId");
                if (_Result.ResultType == ResultType.Success) _Result1.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), ""));
                else _Result1.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), ""));
            }
        }

        // The insert outcome notice is followed by the refreshed member cards.
        return _Result1.Append(ShowUserMember(User, RunOption, BaseDetail, UserId));

    }
    private static ActionResult ResetMember(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
    {
        // Reset needs both edit and delete access, because it soft-deletes every membership of the
        // user.
        if (!RunOption.Access.CanEdit || !RunOption.Access.CanDelete) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "ResetMember", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotDeleteAccess));
        using (SqlOption Option = new SqlOption())
        {
            // All of the user's UserGroups rows get Deleted=1, including rows already deleted;
            // only a notice is returned, with no re-render.
            SqlResult _Result = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update UserGroups set Deleted=1 where UserId=" + UserId.ToString());
            if (_Result.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
            else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
        }
    }
    /// <summary>
    /// Builds the user form used for both new and existing users. Every field is prefilled from
    /// BaseDetail, which EditUser fills from the database row. The hidden UserId later decides in
    /// SaveUser whether the record is inserted or updated.
    /// </summary>
    private static ActionResult InsertUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Insert access is checked here, so editing through EditUser also needs insert access.
        if (!RunOption.Access.CanInsert) return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
        {
            _Layout.Items = new AdvObjectItems();
            AdvObjectItem _Form = _Layout.Items.Add("Form", ComponentType.Form);
            _Form.Items = new AdvObjectItems();
            _Form.Action = new ActionResult(BaseUrl);
            _Form.Class.Append("sp-f-flat");
            _Form.AddAttribute(ItemAttribute.AutoTabIndex, true);
            AdvObjectItem _Hidden = _Form.Items.Add("UserId", ComponentType.Hidden);
            _Hidden.Title = new AdvObjectPart(User.Title(Titles.UserId));
            // The hidden UserId stays empty for a new user, and SaveUser treats empty or "-1" as
            // an insert.
            if (BaseDetail["UserId"] != null) _Hidden.Value = new ActionResult(BaseDetail["UserId"].ToString());

            AdvObjectItem _Item = _Form.Items.Add("UserActive", ComponentType.CheckBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["UserActive"] != null) _Item.Value = new ActionResult(BaseDetail["UserActive"].ToString());
            _Item.AddAttribute(ItemAttribute.ColCount, 12);

            _Item = _Form.Items.Add("UserConfirm", ComponentType.CheckBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            if (BaseDetail["UserConfirm"] != null) _Item.Value = new ActionResult(BaseDetail["UserConfirm"].ToString());
            _Item.AddAttribute(ItemAttribute.ColCount, 4);

            _Item = _Form.Items.Add("UserConfirmMobile", ComponentType.CheckBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.ConfirmMobile));
            if (BaseDetail["UserConfirmMobile"] != null) _Item.Value = new ActionResult(BaseDetail["UserConfirmMobile"].ToString());
            _Item.AddAttribute(ItemAttribute.ColCount, 4);

            _Item = _Form.Items.Add("UserConfirmEmail", ComponentType.CheckBox);
            _Item.Title = new AdvObjectPart(User.Title(Titles.ConfirmEmail));
            if (BaseDetail["UserConfirmEmail"] != null) _Item.Value = new ActionResult(BaseDetail["UserConfirmEmail"].ToString());
            _Item.AddAttribute(ItemAttribute.ColCount, 4);

            AdvObjectItem _Select = _Form.Items.Add("ParentId", ComponentType.Select);
            _Select.Title = new AdvObjectPart(User.Title(Titles.Parent));
            // The parent select lists all groups, using GroupTitle as text and GroupId as value; a
            // ParentId in BaseDetail replaces the empty initial value.
            _Select.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            _Select.Value = new ActionResult(ResultType.Success);
            _Select.AddAttribute(ItemAttribute.Title, "GroupTitle");
            _Select.AddAttribute(ItemAttribute.Value, "GroupId");
            if (BaseDetail["ParentId"] != null) _Select.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            _Select.AddAttribute(ItemAttribute.ColCount, 6);

            AdvObjectItem _TextBox = _Form.Items.Add("UserName", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.UserName));
            if (BaseDetail["UserName"] != null) _TextBox.Value = new ActionResult(BaseDetail["UserName"].ToString());
            // The form's length limits are 100 for user name and email, 50 for first and last
            // name, 25 for mobile, 150 for image, 64 for security code and 250 for note.
            _TextBox.ItemMaxLength = 100;
            _TextBox.Class.Append("sp-html");
            _TextBox.ItemIsRequired = true;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("FirstName", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.FirstName));
            if (BaseDetail["FirstName"] != null) _TextBox.Value = new ActionResult(BaseDetail["FirstName"].ToString());
            _TextBox.ItemMaxLength = 50;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("LastName", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.LastName));
            if (BaseDetail["LastName"] != null) _TextBox.Value = new ActionResult(BaseDetail["LastName"].ToString());
            _TextBox.ItemMaxLength = 50;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("UserEmail", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.Email));
            if (BaseDetail["UserEmail"] != null) _TextBox.Value = new ActionResult(BaseDetail["UserEmail"].ToString());
            _TextBox.ItemMaxLength = 100;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("UserMobile", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.Mobile));
            if (BaseDetail["UserMobile"] != null) _TextBox.Value = new ActionResult(BaseDetail["UserMobile"].ToString());
            _TextBox.ItemMaxLength = 25;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("UserImg", ComponentType.Image);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.Image));
            if (BaseDetail["UserImg"] != null) _TextBox.Value = new ActionResult(BaseDetail["UserImg"].ToString());
            _TextBox.ItemMaxLength = 150;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("LoginMax", ComponentType.TextBox);
            // LoginMax is typed Integer; when left empty, SaveUser stores 1000.
            _TextBox.FieldType = FieldType.Integer;
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.Count));
            if (BaseDetail["LoginMax"] != null) _TextBox.Value = new ActionResult(BaseDetail["LoginMax"].ToString());
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _TextBox = _Form.Items.Add("SecurityCode", ComponentType.TextBox);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
            _TextBox.Items = new AdvObjectItems();
            if (BaseDetail["SecurityCode"] != null) _TextBox.Value = new ActionResult(BaseDetail["SecurityCode"].ToString());
            _TextBox.Class.Append("sp-html");
            _TextBox.ItemMaxLength = 64;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);
            // The Create button next to the security code calls the application SecurityCode
            // action.
            AdvObjectItem _Button = _TextBox.Items.Add("Create", ComponentType.Button, HtmlButtonType.Ultra);
            _Button.Action = User.CreateUrl(RunOption, "/admin/application/SecurityCode/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Create));

            _TextBox = _Form.Items.Add("UserNote", ComponentType.TextArea);
            _TextBox.Title = new AdvObjectPart(User.Title(Titles.Note));
            if (BaseDetail["UserNote"] != null) _TextBox.Value = new ActionResult(BaseDetail["UserNote"].ToString());
            _TextBox.ItemMaxLength = 250;
            _TextBox.AddAttribute(ItemAttribute.ColCount, 6);

            _Select = _Form.Items.Add("UserZone", ComponentType.Select);
            _Select.Title = new AdvObjectPart(User.Title(Titles.Zone));
            _Select.Data = Zones.ToData(User, RunOption);
            if (BaseDetail["UserZone"] != null) _Select.Value = new ActionResult(BaseDetail["UserZone"].ToString());
            _Select.AddAttribute(ItemAttribute.Title, "Title");
            _Select.AddAttribute(ItemAttribute.Value, "Id");
            // Each lookup select offers an empty option with value "0". SaveUser skips only empty
            // strings, so choosing it saves 0.
            _Select.AddAttribute(ItemAttribute.EmptyOption, "true");
            _Select.AddAttribute(ItemAttribute.EmptyTitle, "");
            _Select.AddAttribute(ItemAttribute.EmptyValue, "0");
            _Select.AddAttribute(ItemAttribute.ColCount, 6);

            _Select = _Form.Items.Add("UserCountry", ComponentType.Select);
            _Select.Title = new AdvObjectPart(User.Title(Titles.Country));
            _Select.Data = Countries.ToData(User, RunOption);
            if (BaseDetail["UserCountry"] != null) _Select.Value = new ActionResult(BaseDetail["UserCountry"].ToString());
            _Select.AddAttribute(ItemAttribute.Title, "Title");
            _Select.AddAttribute(ItemAttribute.Value, "Id");
            _Select.AddAttribute(ItemAttribute.EmptyOption, "true");
            _Select.AddAttribute(ItemAttribute.EmptyTitle, "");
            _Select.AddAttribute(ItemAttribute.EmptyValue, "0");
            _Select.AddAttribute(ItemAttribute.ColCount, 6);

            _Select = _Form.Items.Add("UserCurrency", ComponentType.Select);
            _Select.Title = new AdvObjectPart(User.Title(Titles.Currency));
            _Select.Data = Currencies.ToData(User, RunOption);
            if (BaseDetail["UserCurrency"] != null) _Select.Value = new ActionResult(BaseDetail["UserCurrency"].ToString());
            _Select.AddAttribute(ItemAttribute.Title, "Title");
            _Select.AddAttribute(ItemAttribute.Value, "Id");
            _Select.AddAttribute(ItemAttribute.EmptyOption, "true");
            _Select.AddAttribute(ItemAttribute.EmptyTitle, "");
            _Select.AddAttribute(ItemAttribute.EmptyValue, "0");
            _Select.AddAttribute(ItemAttribute.ColCount, 6);

            _Select = _Form.Items.Add("UserCalendarType", ComponentType.Select);
            _Select.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
            _Select.Data = CalendarTypes.ToData(User, RunOption);
            if (BaseDetail["UserCalendarType"] != null) _Select.Value = new ActionResult(BaseDetail["UserCalendarType"].ToString());
            _Select.AddAttribute(ItemAttribute.Title, "Title");
            _Select.AddAttribute(ItemAttribute.Value, "Id");
            _Select.AddAttribute(ItemAttribute.EmptyOption, "true");
            _Select.AddAttribute(ItemAttribute.EmptyTitle, "");
            _Select.AddAttribute(ItemAttribute.EmptyValue, "0");
            _Select.AddAttribute(ItemAttribute.ColCount, 6);

            _Button = _Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            // Save posts to /save/, runs in place and writes its reply into the divUserMessage
            // division defined below.
            _Button.Action = new ActionResult("/save/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Save));
            _Button.Class.Append("sp-btn-save");
            _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            _Button.AddAttribute(ItemAttribute.Ultra_Target, "divUserMessage");

            AdvObjectItem _Message = _Form.Items.Add("divUserMessage", ComponentType.Division);

            using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                _Links.Items = new AdvObjectItems();
                // When a UserId is present, the toolbar links to that user's summary and base
                // pages; a new user gets a plain link back to the list.
                if (BaseDetail["UserId"] != null && BaseDetail["UserId"].ToString(FieldType.Integer) != "")
                {
                    _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?userId=" + BaseDetail["UserId"].ToString());
                    _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _Button.Image = new AdvObjectImage("Back.png");

                    _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/base/?userId=" + BaseDetail["UserId"].ToString());
                    _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _Button.Image = new AdvObjectImage("Base.png");
                }
                else
                {
                    AdvObjectItem _Back = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                    _Back.Image = new AdvObjectImage("Back.png");
                }
                // The compiled form is shown under the /insert/ URL for both new and existing
                // users.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail), "user", "", "", _Links, BaseDetail);

            }
        }

    }
    private static ActionResult EditUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Without edit access the access page is shown, and the edit form is never built.
        if (!RunOption.Access.CanEdit) return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotEditAccess, "/admin/business/edit/", "/admin/business/", BaseDetail);
        else
        {
            long _UserId;
            // A missing or non-numeric id becomes 0, which matches no row, so InsertUser then
            // shows an empty form.
            long.TryParse(BaseDetail["UserId"].ToString(), out _UserId);
            using (SqlOption Option = new SqlOption())
            {
                // Only non-deleted users with UserModel=1 can be loaded for editing; the first
                // matching row becomes the form's detail list.
                using (DetailList _Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Users where (UserId=" + _UserId.ToString() + ")and(Deleted = 0)and(UserModel=1)").ToRowDetail())
                {
                    return InsertUser(User, RunOption, _Detail);
                }
            }
        }
    }
    /// <summary>
    /// Shows, and through its save sub-action stores, a user's LoginType on a small form; it first
    /// checks that UserId was supplied.
    /// </summary>
    private static ActionResult BaseUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionMessage _ErrMessage;
        if (!Application.CheckParam(BaseDetail, new String[] { "UserId" }, out _ErrMessage))
        {
            using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                _Links.Items = new AdvObjectItems();
                AdvObjectItem _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // BaseDetail["UserId"] is concatenated without ToString, so a missing id gives a
                // link ending in "UserId=".
                _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=" + BaseDetail["UserId"]);
                _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Button.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowWarning(User, RunOption, BaseUrl + "/summary/", "User.png", Titles.User, Messages.ErrorFindParameter, Suggestions.TryAgain, _ErrMessage.Note.ToString(), "", _Links, BaseDetail);

            }
        }
        else
        {
            String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/base/");
            // The save sub-action is handled before any lookup, so SaveBaseUser checks its own
            // parameters.
            if (_ActionType == "save") return SaveBaseUser(User, RunOption, BaseDetail);
            long _UserId;
            long.TryParse(BaseDetail["UserId"].ToString(), out _UserId);
            using (SqlOption Option = new SqlOption())
            {

                using (DetailList _Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Users where (UserId=" + _UserId.ToString() + ")and(Deleted = 0)and(UserModel=1)").ToRowDetail())
                {
                    // An id with no matching active UserModel=1 row gets a warning page instead of
                    // the form.
                    if (_Detail.Count == 0)
                    {
                        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            _Links.Items = new AdvObjectItems();
                            AdvObjectItem _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=" + BaseDetail["UserId"].ToString());
                            _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                            _Button.Image = new AdvObjectImage("Back.png");
                            return UltraPage.ShowWarning(User, RunOption, "", "User.png", Titles.User, Messages.ErrorFindUser, Suggestions.TryAgain, "", "", _Links, BaseDetail);
                        }
                    }
                    using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        _Layout.Items = new AdvObjectItems();
                        AdvObjectItem _Form = _Layout.Items.Add("Form", ComponentType.Form);
                        _Form.Items = new AdvObjectItems();
                        _Form.Action = new ActionResult(BaseUrl);
                        _Form.AddAttribute(ItemAttribute.AutoTabIndex, true);

                        AdvObjectItem _Hidden = _Form.Items.Add("UserId", ComponentType.Hidden);
                        if (_Detail["UserId"] != null) _Hidden.Value = new ActionResult(_Detail["UserId"].ToString());

                        // The LoginType select gets only its current value here; no option data is
                        // attached.
                        AdvObjectItem _Item = _Form.Items.Add("LoginType", ComponentType.Select);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                        if (_Detail["LoginType"] != null) _Item.Value = new ActionResult(_Detail["LoginType"].ToString());

                        // Save is a hidden item carrying the form action /save/, which runs in
                        // place and writes into divUserMessage.
                        _Hidden = _Form.Items.Add("Save", ComponentType.Hidden);
                        _Hidden.Title = new AdvObjectPart(User.Title(Titles.Save));
                        _Hidden.Action = new ActionResult("/save/");
                        _Hidden.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
                        _Hidden.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        _Hidden.AddAttribute(ItemAttribute.Ultra_Target, "divUserMessage");

                        AdvObjectItem _Message = _Form.Items.Add("divUserMessage", ComponentType.Division);


                        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            _Links.Items = new AdvObjectItems();
                            AdvObjectItem _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=" + BaseDetail["UserId"].ToString());
                            _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                            _Button.Image = new AdvObjectImage("Back.png");
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/base/", User.Title(Titles.User), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail), "user", "", "", "", _Links, BaseDetail);
                        }
                    }

                }
            }
        }



    }
    private static ActionResult SaveBaseUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionMessage _ErrMessage;
        // Both UserId and LoginType must be present, or a logged warning is returned.
        if (!Application.CheckParam(BaseDetail, new String[] { "UserId", "LoginType" }, out _ErrMessage)) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.User, Messages.ErrorFindParameter, _ErrMessage.Note.ToString());
        using (DetailList _Value = new DetailList())
        {
            // UserId is marked AutoInc so that ProUpdate uses it as the key column; only LoginType
            // is changed.
            _Value.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.AutoInc);
            _Value.Add("LoginType", BaseDetail["LoginType"].ToString(), FieldType.Integer);
            using (SqlOption Option = new SqlOption())
            {
                SqlResult _Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                if (_Result.ResultType == ResultType.Success)
                {
                    using (DetailList _User = new DetailList())
                    {
                        _User.Add("UserId", BaseDetail["UserId"].ToString());
                        _User.Add("LogTypeId", ((int)UserLogType.UpdateUserLoginType).ToString());
                        ClientLog _Log = new ClientLog();
                        _Log.SaveUserLog(User, RunOption, _User);
                    }
                    // On success the reply shows a notice and then navigates to the user's summary
                    // page.
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + BaseDetail["UserId"].ToString()), ""));
                }
                else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }

    }
    /// <summary>
    /// Deletes a user in two steps. Without Confirm it shows a read-only summary whose Delete
    /// button calls back with Confirm=True. With Confirm it soft-deletes the Users row and returns
    /// to the former group's list.
    /// </summary>
    private static ActionResult DeleteUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanDelete) return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        int _UserId;
        // A missing or non-integer UserId is logged together with the whole request, serialized to
        // JSON.
        if (BaseDetail["UserId"] == null || !int.TryParse(BaseDetail["UserId"].ToString(), out _UserId))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.DeleteUser), Application.Message(Messages.ErrorEnoughColumn), DetailCompiler.SaveToJson(BaseDetail, DetailType.Object, '"'));
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteUser), User.Message(Messages.ErrorEnoughColumn), "", "", "");
        }
        // Users cannot delete the account they are signed in with.
        if (User.UserId == _UserId)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.DeleteUser), Application.Message(Messages.ErrorNotDeleteAccess), "User:" + User.UserName);
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteUser), User.Message(Messages.ErrorDeleteCurrentUser), "", "", "");
        }
        // The default administrator cannot be deleted, whoever asks; the name is compared without
        // regard to case.
        if (IsDefaultAdministrator(User, RunOption, _UserId))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.DeleteUser), Application.Message(Messages.ErrorNotDeleteAccess), "User:" + User.UserName);
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteUser), User.Message(Messages.ErrorDeleteAdministrator), "", "", "");
        }
        if (BaseDetail["Confirm"] != null)
        {
            using (SqlOption Option = new SqlOption())
            {
                // The group id is read before deleting so that both the confirm and cancel paths
                // can go back to that group's list.
                String _ParentId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select ParentId From UsersInfo where UserId=" + _UserId.ToString(), "ParentId").Result.ToString();
                // Any Confirm value that CheckBoolean reads as false counts as a cancel: no
                // change, and the same navigation.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    using (DetailList _User = new DetailList())
                    {
                        _User.Add("UserId", _UserId, FieldType.Integer);
                        // The DeleteMe log entry is written before the update runs.
                        _User.Add("LogTypeId", ((int)UserLogType.DeleteMe).ToString());
                        ClientLog _Log = new ClientLog();
                        _Log.SaveUserLog(User, RunOption, _User);
                    }
                    // Deletion is soft: the row stays in place with Deleted = 1.
                    SqlResult _Result = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update Users Set Deleted = 1 where UserId=" + _UserId.ToString());
                    // The reply shows a notice, opens the list filtered by the former group, and
                    // closes the dialog.
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ParentId=" + _ParentId), "").Append(JavaScript.CloseDialog("")));
                }
                else return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.CancelSave), User.Message(Messages.UserCancel), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ParentId=" + _ParentId), "").Append(JavaScript.CloseDialog("")));
            }
        }
        else
        {
            using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Page))
            {
                using (SqlOption _Sql = new SqlOption())
                {
                    using (DetailList _Detail = UserControl.GetData(User, RunOption, _UserId).ToRowDetail())
                    {
                        String _ParentName = String.Empty;
                        int _ParentId;
                        // The parent label is filled only when the row's ParentId parses as an
                        // integer; otherwise it stays empty.
                        if (int.TryParse(_Detail["ParentId"].ToString(), out _ParentId)) _ParentName = UserControl.GetName(User, RunOption, _ParentId);
                        _Layout.Items = new AdvObjectItems();
                        AdvObjectItem _Item = _Layout.Items.Add("ParentName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Parent));
                        _Item.Value = new ActionResult(_ParentName);

                        _Item = _Layout.Items.Add("UserName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                        if (_Detail["UserName"] != null) _Item.Value = new ActionResult(_Detail["UserName"].ToString());

                        _Item = _Layout.Items.Add("FirstName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                        if (_Detail["FirstName"] != null) _Item.Value = new ActionResult(_Detail["FirstName"].ToString());

                        _Item = _Layout.Items.Add("LastName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.LastName));
                        if (_Detail["LastName"] != null) _Item.Value = new ActionResult(_Detail["LastName"].ToString());

                        _Item = _Layout.Items.Add("UserActive", ComponentType.CheckBox);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        _Item.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Icon.ToString());
                        if (_Detail["UserActive"] != null) _Item.Value = new ActionResult(_Detail["UserActive"].ToString());

                        _Item = _Layout.Items.Add("LoginMax", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Count));
                        if (_Detail["LoginMax"] != null) _Item.Value = new ActionResult(_Detail["LoginMax"].ToString());

                        _Item = _Layout.Items.Add("UserNote", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                        if (_Detail["UserNote"] != null) _Item.Value = new ActionResult(_Detail["UserNote"].ToString());

                        AdvObjectItem _Button = _Layout.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        _Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        _Button.Class.Append("sp-btn-delete");
                        // Confirm=True in the button URL is what selects the deleting branch above
                        // on the next request.
                        _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=True&UserId=[UserId]");
                        _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        _Button.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteUser");
                        AdvObjectItem _Message = _Layout.Items.Add("divDeleteUser", ComponentType.Division);
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", User.Title(Titles.Delete), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail), "", "", "", null, BaseDetail);
                    }
                }

            }
        }
    }
    /// <summary>
    /// True only when a row is found and its UserName equals Application.DefaultAdministrator,
    /// compared without regard to case.
    /// </summary>
    private static bool IsDefaultAdministrator(AdvUser User, RunOption RunOption, int UserId)
    {
        using (AdvData _Data = UserControl.GetData(User, RunOption, UserId))
        {
            return _Data.Read() && _Data["UserName"] != null && _Data["UserName"].ToString().ToLower() == Application.DefaultAdministrator.ToLower();
        }
    }
    /// <summary>
    /// Saves user data in one of two modes. With SpecialSave it updates one field group on the
    /// signed-in user's own row. Without it, it validates the submitted form and inserts or updates
    /// the user whose id was posted. Each mode checks its own access flags.
    /// </summary>
    private static ActionResult SaveUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        // SpecialSave checks fields in order (UserImg, UserEmail, UserMobile, UserActive), and
        // only the first one present is saved.
        if (BaseDetail["SpecialSave"] != null)
        {
            if (!RunOption.Access.CanEdit) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "ManageUser", User.Title(Titles.Result), User.Message(Messages.ErrorNotEditAccess));
            if (BaseDetail["UserImg"] != null)
            {
                using (DetailList _Value = new DetailList())
                {
                    // The key is always the signed-in user's UserId, whatever UserId the request
                    // carries.
                    _Value.Add("UserId", User.UserId.ToString(), FieldType.AutoInc);
                    _Value.Add("UserImg", BaseDetail["UserImg"].ToString());
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                        if (_R.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }
            }
            else if (BaseDetail["UserEmail"] != null)
            {
                using (DetailList _Value = new DetailList())
                {
                    _Value.Add("UserId", User.UserId.ToString(), FieldType.AutoInc);
                    _Value.Add("UserEmail", BaseDetail["UserEmail"].ToString());
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                        if (_R.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }
            }
            else if (BaseDetail["UserMobile"] != null)
            {

                using (DetailList _Value = new DetailList())
                {
                    _Value.Add("UserId", User.UserId.ToString(), FieldType.AutoInc);
                    // The mobile branch also saves FirstName and LastName from the request.
                    _Value.Add("FirstName", BaseDetail["FirstName"].ToString());
                    _Value.Add("LastName", BaseDetail["LastName"].ToString());
                    _Value.Add("UserMobile", BaseDetail["UserMobile"].ToString());
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                        if (_R.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }

            }
            else if (BaseDetail["UserActive"] != null)
            {
                // The UserActive branch writes a DeactiveMe log before updating, whatever value is
                // submitted.
                using (DetailList _Log = new DetailList())
                {
                    _Log.Add("UserId", User.UserId.ToString());
                    _Log.Add("LogTypeId", ((int)UserLogType.DeactiveMe).ToString());
                    ClientLog _CLogDeny = new ClientLog();
                    _CLogDeny.SaveUserLog(User, RunOption, _Log);
                }
                using (DetailList _Value = new DetailList())
                {
                    _Value.Add("UserId", User.UserId.ToString(), FieldType.AutoInc);
                    _Value.Add("UserActive", BaseDetail["UserActive"].ToString());
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                        if (_R.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }

            }
            else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
        }
        else
        {
            // ParentId is required for the full save, and its absence is logged.
            if (BaseDetail["ParentId"] == null) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SaveUser", User.Message(Messages.ErrorNotEnoughParam), "");
            // The user name "sysadmin" is refused in any letter case, on insert and on edit.
            if (BaseDetail["UserName", true].ToString().ToLower() == "sysadmin") return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SaveUser", User.Message(Messages.ErrorExist), "");
            ActionMessage _ErrMessage;
            // UserControl.CheckUser validates the request and supplies the message returned when
            // it fails.
            if (!UserControl.CheckUser(User, RunOption, BaseDetail, out _ErrMessage)) return new ActionResult(_ErrMessage);
            using (DetailList _Detail = new DetailList())
            {
                // UserId is added as the AutoInc key only when posted, so inserts let the database
                // assign it.
                if (BaseDetail["UserId"] != null) _Detail.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.AutoInc);
                // BusinessId is the caller's business when business checking is on, and 0
                // otherwise.
                if (Application.IsCheckBusiness) _Detail.Add("BusinessId", User.BusinessId, FieldType.Integer);
                else _Detail.Add("BusinessId", 0, FieldType.Integer);
                _Detail.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Integer);
                _Detail.Add("UserName", BaseDetail["UserName", true].ToString(), FieldType.nvarchar);
                _Detail.Add("UserModel", "1", FieldType.Integer);

                _Detail.Add("FirstName", BaseDetail["FirstName", true].ToString());
                _Detail.Add("LastName", BaseDetail["LastName", true].ToString());

                _Detail.Add("UserActive", BaseDetail["UserActive", true].ToString(), FieldType.Boolean);
                if (BaseDetail["UserEmail"] != null) _Detail.Add("UserEmail", BaseDetail["UserEmail"].ToString());
                if (BaseDetail["UserMobile"] != null) _Detail.Add("UserMobile", BaseDetail["UserMobile"].ToString());
                if (BaseDetail["UserImg"] != null) _Detail.Add("UserImg", BaseDetail["UserImg"].ToString());
                if (BaseDetail["UserNote"] != null) _Detail.Add("UserNote", BaseDetail["UserNote"].ToString());
                // LoginMax keeps the posted value only when it reads as an integer; otherwise, and
                // on edit too, 1000 is written.
                if (BaseDetail["LoginMax"] != null && BaseDetail["LoginMax"].ToString(FieldType.Integer) != "") _Detail.Add("LoginMax", BaseDetail["LoginMax"].ToString(), FieldType.Integer);
                else _Detail.Add("LoginMax", "1000", FieldType.Integer);
                if (BaseDetail["SecurityCode"] != null) _Detail.Add("SecurityCode", BaseDetail["SecurityCode"].ToString());
                else _Detail.Add("SecurityCode", Code.GetGuid(16, ""));
                // The confirm flags are written only when supplied with a value, so an edit that
                // omits them leaves the stored flags unchanged.
                if (!BaseDetail.IsNullOrEmpty("UserConfirm")) _Detail.Add("UserConfirm", BaseDetail["UserConfirm"].ToString(), FieldType.Boolean);
                if (BaseDetail["UserConfirmMobile"] != null && BaseDetail["UserConfirmMobile"].ToString() != "") _Detail.Add("UserConfirmMobile", BaseDetail["UserConfirmMobile"].ToString(), FieldType.Boolean);
                if (BaseDetail["UserConfirmEmail"] != null && BaseDetail["UserConfirmEmail"].ToString() != "") _Detail.Add("UserConfirmEmail", BaseDetail["UserConfirmEmail"].ToString(), FieldType.Boolean);



                // Locale columns follow the same rule: an empty value means "leave unchanged".
                // Zone and country are typed Integer, the rest are passed as text.
                if (BaseDetail["UserZone"] != null && BaseDetail["UserZone"].ToString() != "") _Detail.Add("UserZone", BaseDetail["UserZone"].ToString(), FieldType.Integer);
                if (BaseDetail["UserCountry"] != null && BaseDetail["UserCountry"].ToString() != "") _Detail.Add("UserCountry", BaseDetail["UserCountry"].ToString(), FieldType.Integer);
                if (BaseDetail["UserCurrency"] != null && BaseDetail["UserCurrency"].ToString() != "") _Detail.Add("UserCurrency", BaseDetail["UserCurrency"].ToString());
                if (BaseDetail["UserCalendarType"] != null && BaseDetail["UserCalendarType"].ToString() != "") _Detail.Add("UserCalendarType", BaseDetail["UserCalendarType"].ToString());
                if (BaseDetail["UserLanguage"] != null && BaseDetail["UserLanguage"].ToString() != "") _Detail.Add("UserLanguage", BaseDetail["UserLanguage"].ToString());

                _Detail.Add("Deleted", "false", FieldType.Boolean);
                // An empty UserId or "-1" selects the insert branch, matching UltraUser's unsaved
                // marker.
                if (BaseDetail.IsNullOrEmpty("UserId") || BaseDetail["UserId"].ToString() == "-1")
                {
                    #region " Insert "
                    // Insert and edit each check their own access flag, and only after the detail
                    // list has been built.
                    if (!RunOption.Access.CanInsert) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "Insert", User.Title(Titles.Result), User.Message(Messages.ErrorNotInsertAccess));
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "Users", _Detail, "UserId");
                        if (_Result.ResultType == ResultType.Success)
                        {
                            using (DetailList _User = new DetailList())
                            {
                                // The InsertUser log entry uses the new id returned in ResultId.
                                _User.Add("UserId", (decimal)_Result.ResultId, FieldType.Decimal);
                                _User.Add("LogTypeId", ((int)UserLogType.InsertUser).ToString());
                                ClientLog _Log = new ClientLog();
                                _Log.SaveUserLog(User, RunOption, _User);
                            }
                        }
                        if (_Result.ResultType != ResultType.Success) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                        else return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + _Result.ToString()), ""));
                    }
                    #endregion
                }
                else
                {
                    #region " Edit "
                    if (!RunOption.Access.CanEdit) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "Edit", User.Title(Titles.Result), User.Message(Messages.ErrorNotEditAccess));
                    long _UserId;
                    // The parsed id is used only for the log entry and the summary redirect; the
                    // update itself is keyed by the posted text.
                    long.TryParse(BaseDetail["UserId"].ToString(), out _UserId);
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Detail, "UserId");
                        if (_R.ResultType == ResultType.Success)
                        {
                            using (DetailList _User = new DetailList())
                            {
                                _User.Add("UserId", (decimal)_UserId, FieldType.Decimal);
                                _User.Add("LogTypeId", ((int)UserLogType.UpdateUser).ToString());
                                ClientLog _Log = new ClientLog();
                                _Log.SaveUserLog(User, RunOption, _User);
                            }
                        }
                        if (_R.ResultType != ResultType.Success) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                        else return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + _UserId.ToString()), ""));
                    }
                    #endregion
                }
            }
        }
    }
    /// <summary>
    /// Changes another user's password. Without Confirm it shows a form with the user's details and
    /// a password box; with Confirm it stores the hashed password. Edit access is always needed,
    /// and protected accounts need extra rights.
    /// </summary>
    private static ActionResult Password(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanEdit) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "ManageUser", User.Title(Titles.Result), User.Message(Messages.ErrorNotEditAccess));
        int _UserId;
        if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out _UserId))
        {
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData _Data = UserControl.GetData(User, RunOption, _UserId))
                {
                    if (_Data.Read())
                    {
                        // Only an administrator may change the default administrator's password.
                        if (_Data["UserName"].ToString().ToLower() == Application.DefaultAdministrator.ToLower() && !User.IsAdministrator)
                        {
                            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Password, Messages.ErrorNotAuthority, User.Message(Messages.CanNotChangePassword));
                        }
                        // Members of the default admin group can have their password changed only
                        // by admin-group users.
                        if (_Data["ParentName"].ToString().ToLower() == Application.DefaultAdminGroup.ToLower() && !User.IsAdminGroup)
                        {
                            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Password, Messages.ErrorNotAuthority, User.Message(Messages.CanNotChangePassword));
                        }
                        // The form's button action adds confirm=true, which is how the second
                        // request reaches the update branch.
                        if (BaseDetail["Confirm"] == null)
                        {
                            using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
                            {
                                _Layout.Items = new AdvObjectItems();
                                AdvObjectItem _Form = _Layout.Items.Add("Form", ComponentType.Form);
                                _Form.Items = new AdvObjectItems();
                                _Form.Action = User.CreateUrl(RunOption, BaseUrl, "/password/");
                                _Form.AddAttribute(ItemAttribute.AutoTabIndex, true);
                                AdvObjectItem _Item = _Form.Items.Add("UserId", ComponentType.Hidden);
                                _Item.Value = new ActionResult(_Data["UserId"].ToString());
                                _Item = _Form.Items.Add("UserActive", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                                if (_Data["UserActive"] != null) _Item.Value = new ActionResult(_Data["UserActive"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("UserName", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                                if (_Data["UserName"] != null) _Item.Value = new ActionResult(_Data["UserName"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("FirstName", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                                if (_Data["FirstName"] != null) _Item.Value = new ActionResult(_Data["FirstName"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("LastName", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.LastName));
                                if (_Data["LastName"] != null) _Item.Value = new ActionResult(_Data["LastName"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("UserEmail", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Email));
                                if (_Data["UserEmail"] != null) _Item.Value = new ActionResult(_Data["UserEmail"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("UserMobile", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                                if (_Data["UserMobile"] != null) _Item.Value = new ActionResult(_Data["UserMobile"].ToString());
                                _Item.AddAttribute(ItemAttribute.ColCount, 6);
                                _Item = _Form.Items.Add("UserImg", ComponentType.Picture);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Image));
                                if (_Data["UserImg"] != null) _Item.Image = new AdvObjectImage(_Data["UserImg"].ToString());
                                _Item = _Form.Items.Add("UserNote", ComponentType.Label);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                                if (_Data["UserNote"] != null) _Item.Value = new ActionResult(_Data["UserNote"].ToString());

                                _Item = _Form.Items.Add("UserPass", ComponentType.TextBox, HtmlTextType.Password);
                                _Item.Title = new AdvObjectPart(User.Title(Titles.Password));
                                _Item.ItemIsRequired = true;
                                AdvObjectItem _Button = _Form.Items.Add("UserSave", ComponentType.Button, HtmlButtonType.Form);
                                _Button.Title = new AdvObjectPart(User.Title(Titles.ChangePass));
                                // The result is written into divPasswordChange instead of
                                // replacing the page.
                                _Button.Action = new ActionResult("/?confirm=true");
                                _Button.Class.Append("sp-btn-password");
                                _Button.AddAttribute(ItemAttribute.Ultra_Target, "divPasswordChange");
                                _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AdvObjectItem _Message = _Form.Items.Add("divPasswordChange", ComponentType.Division);
                                return ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail);
                            }
                        }
                        else
                        {
                            using (DetailList _Value = new DetailList())
                            {
                                // The password goes through AdvHashing; the hash text gets a "0X"
                                // prefix and is passed as FieldType.binary for the update.
                                AdvHashing _Hash = new AdvHashing(HashingType.MD5);
                                _Value.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.AutoInc);
                                _Value.Add("UserPass", "0X" + _Hash.Encrypt(BaseDetail["UserPass"].ToString()), FieldType.binary);

                                if (!BaseDetail.IsNullOrEmpty("UserId"))
                                {
                                    SqlResult _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Value, "UserId");
                                    // On success the dialog is closed first, then the notice is
                                    // shown.
                                    if (_R.ResultType == ResultType.Success) return JavaScript.CloseDialog("").Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.ChangedPassword), ""));
                                    else return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.CanNotChangePassword), "").ToString());
                                }
                                else return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotFindUserName), "").ToString());
                            }
                        }
                    }
                    else return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Password, Messages.ErrorFindUser, "User Id" + BaseDetail["UserId"].ToString());
                }
            }
        }
        else return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Password, Messages.ErrorNotEnoughParam, DetailCompiler.SaveToJson(BaseDetail, DetailType.Object, '"'));
    }
    /// <summary>
    /// Shows the signed-in user's name, email and last login, using [User.*] placeholders that are
    /// filled when compiled; the compile uses its own page-type DrawOption.
    /// </summary>
    private static ActionResult Information(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Page))
        {
            _Layout.Items = new AdvObjectItems();
            AdvObjectItem _Item = _Layout.Items.Add("UserName", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
            _Item.Value = new ActionResult("[User.FirstName][User.LastName]");

            _Item = _Layout.Items.Add("UserEmail", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
            _Item.Value = new ActionResult("[User.UserEmail]");

            _Item = _Layout.Items.Add("LastLogin", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Date));
            _Item.Value = new ActionResult("[User.LastLogin]");


            using (DrawOption _Draw = new DrawOption(DrawType.Page))
            {
                return ElementCompiler.Compile(User, RunOption, _Layout, _Draw, BaseDetail);
            }
        }

    }
    /// <summary>
    /// Lets an administrator switch the current session over to another user. It logs the switch,
    /// refuses inactive users and users without a group, loads the target's identity and settings
    /// into the AdvUser, resolves the group's default program and start point, then redirects to
    /// the host.
    /// </summary>
    private static ActionResult ChangeUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!User.IsAdministrator) return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "ChangeUser", ResultType.NotAuthority.ToString(), "Not Authority");
        int _UserId;
        if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out _UserId))
        {
            using (SqlOption Option = new SqlOption())
            {

                using (AdvData _Data = UserControl.GetData(User, RunOption, _UserId))
                {
                    if (_Data.Read())
                    {
                        // The log entry is written as soon as the row is found, before the active
                        // and group checks.
                        Application.Savelog(User, RunOption, LogType.Information, ResultType.UnKnown, "ChangeUser", "New User:" + _Data["UserName"].ToString(), "");
                        // Activity is checked by the text "false", so a stored inactive value only
                        // matches when it reads that way.
                        if (_Data["UserActive"].ToString().ToLower() == "false")
                        {
                            return new ActionResult(User.Message(Messages.ErrorDisableUser));
                        }
                        //set AdvUser
                        String _ParentName = _Data["ParentName"] == null ? "" : _Data["ParentName"].ToString();
                        if (String.IsNullOrEmpty(_ParentName)) return new ActionResult(User.Message(Messages.ErrorFindGroup));
                        long _ParentId;
                        if (long.TryParse(_Data["ParentId"].ToString(), out _ParentId))
                        {
                            // From here on the current AdvUser is the target user, so a later
                            // failure leaves the session switched but without a start program.
                            User.SetUser(_UserId, _ParentId, _ParentName, true, true, _Data.RowToDetail());
                            if (User.Settings != null) User.Settings.Clear();
                            // Settings are cleared and refilled with every column of the target's
                            // row, by column index.
                            for (int r = 0; r < _Data.Columns.Count; r++) User.AddSettings(_Data.Columns[r], _Data[r].ToString());
                            AdvGroup _Group = User.Business(RunOption).Groups[_ParentName];
                            if (_Group != null)
                            {
                                ActionMessage _ProgramMessage;
                                ProgramBase _ProgramBase = UserControl.GetDefaultProgram(User, RunOption, _Group, User.ProgramId, out _ProgramMessage);
                                if (_ProgramBase == null)
                                {
                                    // Without a default program, a page request (ActType 0 or
                                    // Page) gets a full note page, and other requests get only the
                                    // message.
                                    if ((int)RunOption.ActType == 0 || RunOption.ActType == ActType.Page) return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.SetGroup, _ProgramMessage.Message, Suggestions.PleaseControlData, "", "");
                                    else return new ActionResult(User.Message(_ProgramMessage.Message));
                                }
                                ActionMessage _ErrMessage;
                                if (!User.SetBegin(RunOption, _ProgramBase, _Group, out _ErrMessage))
                                {
                                    return new ActionResult(User.Message(_ErrMessage.Message));
                                }
                                // Success ends in a redirect page to the current host, not in
                                // content.
                                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Application.CurrentHost(User, RunOption), BaseDetail);
                            }
                            else return new ActionResult(User.Message(Messages.ErrorFindGroup));
                        }
                        else return new ActionResult(User.Message(Messages.CanNotChange));
                    }
                }


            }
        }
        // A missing or non-integer id, or an id with no row, falls through to an empty success
        // result.
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Builds three tabs: the ten most recent online users, active guest IP addresses from AntiDos,
    /// and blocked IP addresses. Each grid is compiled into its tab's value, then the tab list is
    /// compiled and wrapped in a page.
    /// </summary>
    private static ActionResult OnlineUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult _Result = new ActionResult(ResultType.Success);
        using (AdvObjectItem _Tabs = new AdvObjectItem("TabList", ComponentType.TabList))
        {
            _Tabs.Items = new AdvObjectItems();
            AdvObjectItem _Tab = _Tabs.Items.Add("Online", ComponentType.Tab);
            _Tab.Title = new AdvObjectPart(User.Title(Titles.Online));
            using (AdvObjectItem _Result1 = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                _Result1.Items = new AdvObjectItems();
                using (SqlOption _Sql1 = new SqlOption())
                {
                    // Only the ten users with UserOnline=1 and the latest LoginDate are listed.
                    _Result1.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, _Sql1, "Select top 10 * from UsersInfo where (UserOnline=1)and(Deleted=0) order by LoginDate desc");
                }
                AdvObjectItem _Item = _Result1.Items.Add("Index", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Index));
                _Item = _Result1.Items.Add("UserName", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                _Item = _Result1.Items.Add("UserOnline", ComponentType.DateLabel);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Online));
                _Item.FieldType = FieldType.DateTime;
                _Item = _Result1.Items.Add("LoginDate", ComponentType.DateLabel);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                _Item.FieldType = FieldType.DateTime;
                _Tab.Value = ElementCompiler.Compile(User, RunOption, _Result1, RunOption.DrawOption, BaseDetail);
            }
            AdvObjectItem _Tab1 = _Tabs.Items.Add("Guest", ComponentType.Tab);
            _Tab1.Title = new AdvObjectPart(User.Title(Titles.ActiveGuest));
            using (AdvObjectItem _Result2 = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                _Result2.Items = new AdvObjectItems();
                // The guest and blocked tabs come from AntiDos in-memory data, not from the
                // database.
                _Result2.Data = AntiDos.IpAddress(User, RunOption);
                AdvObjectItem _Item = _Result2.Items.Add("Index", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Index));
                _Item = _Result2.Items.Add("IpAddress", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
                _Item = _Result2.Items.Add("Count", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Count));
                _Tab1.Value = ElementCompiler.Compile(User, RunOption, _Result2, RunOption.DrawOption, BaseDetail);
            }
            AdvObjectItem _Tab2 = _Tabs.Items.Add("Block", ComponentType.Tab);
            _Tab2.Title = new AdvObjectPart(User.Title(Titles.UserBlock));
            using (AdvObjectItem _Result3 = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                _Result3.Items = new AdvObjectItems();
                _Result3.Data = AntiDos.IpBlocked(User, RunOption);
                AdvObjectItem _Item = _Result3.Items.Add("Index", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Index));
                _Item = _Result3.Items.Add("IpAddress", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
                _Item = _Result3.Items.Add("Count", ComponentType.Label);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Count));
                _Tab2.Value = ElementCompiler.Compile(User, RunOption, _Result3, RunOption.DrawOption, BaseDetail);
            }

            _Result.Append(ElementCompiler.Compile(User, RunOption, _Tabs, RunOption.DrawOption, BaseDetail));
        }
        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            _Links.Items = new AdvObjectItems();
            AdvObjectItem _Back = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
            _Back.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/online/", User.Title(Titles.OnlineUser), _Result, "ManageUser", "", "", "", _Links, BaseDetail);
        }


    }
    private static ActionResult QuickUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A missing UserId is logged and returned as a warning.
        if (BaseDetail["UserId"] == null) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "QuickUser", User.Message(Messages.ErrorFindItem), User.Message(Messages.ErrorFindItem) + "Base Parameter userId");
        long _UserId;
        // The id is normalized through ToString(FieldType.Integer) before parsing.
        if (long.TryParse(BaseDetail["UserId"].ToString(FieldType.Integer), out _UserId))
        {
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData _Data = UserControl.GetData(User, RunOption, _UserId))
                {
                    if (_Data.Read())
                    {
                        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Page))
                        {
                            _Layout.Items = new AdvObjectItems();
                            AdvObjectItem _Item = _Layout.Items.Add("Icon", ComponentType.Picture);
                            // The stored image is used only if the file exists in the program's
                            // files; otherwise a default profile icon is shown.
                            if (_Data["UserImg"] != null && User.Program(RunOption).Files.Exists(User, RunOption, _Data["UserImg"].ToString())) _Item.Image = new AdvObjectImage(_Data["UserImg"].ToString());
                            else _Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/01.png"));

                            _Item = _Layout.Items.Add("UserName", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                            if (_Data["UserName"] != null) _Item.Value = new ActionResult(_Data["UserName"].ToString());

                            _Item = _Layout.Items.Add("FirstName", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                            if (_Data["FirstName"] != null) _Item.Value = new ActionResult(_Data["FirstName"].ToString());

                            _Item = _Layout.Items.Add("LastName", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.LastName));
                            if (_Data["LastName"] != null) _Item.Value = new ActionResult(_Data["LastName"].ToString());

                            _Item = _Layout.Items.Add("UserMobile", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            if (_Data["UserMobile"] != null) _Item.Value = new ActionResult(_Data["UserMobile"].ToString());

                            _Item = _Layout.Items.Add("UserEmail", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.UserEmail));
                            if (_Data["UserEmail"] != null) _Item.Value = new ActionResult(_Data["UserEmail"].ToString());

                            _Item = _Layout.Items.Add("UserActive", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.UserActive));
                            if (_Data["UserActive"] != null) _Item.Value = new ActionResult(_Data["UserActive"].ToString());

                            _Item = _Layout.Items.Add("UserZone", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Zone));
                            if (_Data["UserZone"] != null) _Item.Value = new ActionResult(_Data["UserZone"].ToString());

                            _Item = _Layout.Items.Add("UserCalendarType", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
                            if (_Data["UserCalendarType"] != null) _Item.Value = new ActionResult(_Data["UserCalendarType"].ToString());

                            _Item = _Layout.Items.Add("UserCountry", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Country));
                            if (_Data["UserCountry"] != null) _Item.Value = new ActionResult(_Data["UserCountry"].ToString());

                            _Item = _Layout.Items.Add("UserCurrency", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Currency));
                            if (_Data["UserCurrency"] != null) _Item.Value = new ActionResult(_Data["UserCurrency"].ToString());

                            _Item = _Layout.Items.Add("ParentName", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Parent));
                            if (_Data["ParentName"] != null) _Item.Value = new ActionResult(_Data["ParentName"].ToString());

                            _Item = _Layout.Items.Add("LoginDate", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                            if (_Data["LoginDate"] != null) _Item.Value = new ActionResult(_Data["LoginDate"].ToString());

                            _Item = _Layout.Items.Add("LoginAddress", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Address));
                            if (_Data["LoginAddress"] != null) _Item.Value = new ActionResult(_Data["LoginAddress"].ToString());

                            _Item = _Layout.Items.Add("LoginStatus", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Status));
                            if (_Data["LoginStatus"] != null) _Item.Value = new ActionResult(_Data["LoginStatus"].ToString());

                            _Item = _Layout.Items.Add("LoginMax", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Count));
                            if (_Data["LoginMax"] != null) _Item.Value = new ActionResult(_Data["LoginMax"].ToString());

                            _Item = _Layout.Items.Add("UserOnline", ComponentType.Label);
                            _Item.Title = new AdvObjectPart(User.Title(Titles.Online));
                            if (_Data["UserOnline"] != null) _Item.Value = new ActionResult(_Data["UserOnline"].ToString());

                            return ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail);
                        }
                    }
                    // A valid id with no row is logged and shown as a not-found warning.
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "QuickUser", User.Message(Messages.ErrorFindUser), User.Message(Messages.ErrorFindUser) + ":" + _UserId.ToString());
                    return UltraPage.ShowWarning(User, RunOption, "/user/quick/", "User.png", Titles.User, Messages.ErrorNotFindData, Suggestions.TryAgain, "", "", null, BaseDetail);
                }
            }
        }
        else
        {
            // In this branch the parse failed, so the logged id is 0.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "QuickUser", User.Message(Messages.ErrorFindUser), User.Message(Messages.ErrorFindUser) + ":" + _UserId.ToString());
            return UltraPage.ShowWarning(User, RunOption, "/user/quick/", "User.png", Titles.User, Messages.ErrorNotFindData, Suggestions.TryAgain, "", "", null, BaseDetail);
        }
    }
    /// <summary>
    /// Supplies data to named sections of a summary page: "logs" gives counts per LogTypeId,
    /// "group" gives the user's active memberships, and any other name gives null. The section name
    /// is matched without regard to case, and ParentData must carry UserId.
    /// </summary>
    public static AdvData SummaryDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow ParentData, DetailList BaseDetail)
    {
        using (SqlOption Option = new SqlOption())
        {
            String _U = ParentData["UserId"].ToString();
            if (UltraSection.Name.ToLower() == "logs")
            {
                // ShortCodes.Compile expands placeholders in the SQL text from ParentData and
                // BaseDetail before it runs.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, ShortCodes.Compile(User, RunOption, "Select LogTypeId,Count(*) as LogTypeCount from UserLogsInfo where (UserId=" + _U + ") Group by LogTypeId", ParentData, BaseDetail, 0, false));
            }
            else if (UltraSection.Name.ToLower() == "group")
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from UserGroupsInfo where (Deleted=0)and(UserId=" + _U + ")");
            }
            else return null;
        }

    }
    private static ActionResult RuleUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/rule/");
        // save goes straight to SaveRule; any other action shows the rule grid inside a page.
        if (_ActionType == "save") return SaveRule(User, RunOption, BaseDetail);
        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            _Links.Items = new AdvObjectItems();
            AdvObjectItem _Back = _Links.Items.Add("", BaseUrl, User.Title(Titles.Back));
            _Back.Image = new AdvObjectImage("Back.png");

            ActionResult _Result = ShowUserRule(User, RunOption, BaseDetail); ;
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/rule/", User.Title(Titles.Rules), _Result, "Rule.png", "", "", "", _Links, BaseDetail);
        }


    }
    /// <summary>
    /// Shows one checkbox per rule of the current program and marks those with a stored CanUse
    /// value for the given id. A GroupId, when present, overrides UserId and is copied into UserId,
    /// so the same view serves both users and groups.
    /// </summary>
    private static ActionResult ShowUserRule(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String _Id = "";
        if (BaseDetail["UserId"] != null) _Id = BaseDetail["UserId"].ToString();
        if (BaseDetail["GroupId"] != null) { _Id = BaseDetail["GroupId"].ToString(); BaseDetail.AddReplace("UserId", _Id); }
        ActionMessage _ErrMessage;
        // After the copy above, the UserId check also passes when only GroupId was given.
        if (!Application.CheckParam(BaseDetail, new String[] { "UserId" }, out _ErrMessage)) return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.UserRule), User.Message(Messages.ErrorNotEnoughParam) + _ErrMessage.Note.ToString(), "", "", "");
        long _IdValue;
        long.TryParse(_Id, out _IdValue);
        using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
        {
            _Layout.Items = new AdvObjectItems();
            using (SqlOption Option = new SqlOption())
            {
                // Only rules of the current program with ObjectId=0 and Deleted=0 are shown, and
                // the same filter limits the stored values read below.
                String _ProgramSql = "and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(ObjectId=0)";
                using (AdvData _Rule = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from ObjectRules where (Deleted=0)" + _ProgramSql))
                {
                    using (AdvData _Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from UserRules where (UserId=" + _IdValue.ToString() + ")and(ObjectRuleId in(select ObjectRuleId from ObjectRules where (Deleted=0)" + _ProgramSql + "))"))
                    {
                        // Each stored row sets Selected on its rule to CanUse, so a rule with no
                        // stored row stays unset.
                        while (_Data.Read())
                        {
                            foreach (AdvDataRow _Row in _Rule)
                            {
                                if (_Row["ObjectRuleId"] != null && _Row["ObjectRuleId"].ToString() == _Data["ObjectRuleId"].ToString()) _Row.AddReplace("Selected", _Data["CanUse"].ToString());
                            }
                        }
                        using (AdvObjectItem _Section = new AdvObjectItem("Rule", ComponentType.Section))
                        {
                            _Section.Items = new AdvObjectItems();
                            _Section.Data = _Rule;
                            // Item names follow the pattern Rule_[GroupId]_[ObjectRuleId], filled
                            // per rule row; the checkbox is three-state and bound to CanUse.
                            AdvObjectItem _Item = _Section.Items.AddByDivision("Rule_[GroupId]_[ObjectRuleId]", ComponentType.CheckBox, "sp-c-2");

                            _Item.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Triple.ToString());
                            _Item.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                            _Item.ItemMode = InputMode.Editable;
                            _Item.FieldName = "CanUse";
                            // The section is compiled by itself; the _Layout division created
                            // above is never used.
                            return ElementCompiler.Compile(User, RunOption, _Section, RunOption.DrawOption, BaseDetail);
                        }
                    }
                }
            }
        }


    }
    /// <summary>
    /// Saves one CanUse value for a user and rule: it updates the existing UserRules row when one
    /// is found and inserts otherwise. ProgramId is always the current program.
    /// </summary>
    private static ActionResult SaveRule(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanEdit) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SaveRule", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotEditAccess));

        using (DetailList _Detail = new DetailList())
        {
            _Detail.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
            _Detail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
            _Detail.Add("ObjectRuleId", BaseDetail["ObjectRuleId"].ToString(), FieldType.Integer);
            _Detail.Add("CanUse", BaseDetail["CanUse"].ToString(), FieldType.Boolean);
            using (SqlOption Option = new SqlOption())
            {
                long _UserId, _ObjectRuleId;
                long.TryParse(BaseDetail["UserId"].ToString(), out _UserId);
                long.TryParse(BaseDetail["ObjectRuleId"].ToString(), out _ObjectRuleId);
                // The lookup ignores ProgramId and Deleted, so any earlier row for the same user
                // and rule is the one updated.
                String _Id = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserRuleId from UserRules Where (UserId=" + _UserId.ToString() + ")and(ObjectRuleId=" + _ObjectRuleId.ToString() + ")", "UserRuleId").Result.ToString();
                SqlResult _R;
                // An empty id means no row was found, which selects the insert.
                if (!String.IsNullOrEmpty(_Id))
                {
                    _Detail.Add("UserRuleId", _Id, FieldType.AutoInc);
                    _R = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "UserRules", _Detail, "UserRuleId");
                }
                else _R = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserRules", _Detail, "UserRuleId");
                if (_R.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }
    }
    /// <summary>
    /// Lists the in-memory Application.UserBlock entries as a section. Each entry's name, value
    /// text and title become the webLogId, BlockType and UserName columns; when the list is null
    /// the section is empty.
    /// </summary>
    private static ActionResult BlockUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvData _Data = new AdvData())
        {
            if (Application.UserBlock != null) foreach (DetailItem _Row in Application.UserBlock)
                {
                    AdvDataRow _DataRow = new AdvDataRow();
                    _DataRow.Add("webLogId", _Row.DetailName);
                    _DataRow.Add("BlockType", _Row.ToString());
                    _DataRow.Add("UserName", _Row.DetailTitle);
                    _Data.Table.Add(_DataRow);
                }
            using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Division))
            {
                _Layout.Items = new AdvObjectItems();
                AdvObjectItem _Section = _Layout.Items.Add("Section", ComponentType.Section);
                _Section.Items = new AdvObjectItems();
                _Section.Data = _Data;
                AdvObjectItem _Item = _Section.Items.Add("", ComponentType.Division);
                _Item.Title = new AdvObjectPart("[WebLogId]");

                _Item = _Section.Items.Add("UserName", ComponentType.Division);
                _Item.Title = new AdvObjectPart("[UserName]");

                _Item = _Section.Items.Add("BlockType", ComponentType.Division);
                _Item.Title = new AdvObjectPart("[BlockType]");
                using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    _Links.Items = new AdvObjectItems();
                    AdvObjectItem _Back = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                    _Back.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/block/", User.Title(Titles.UserBlock), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail), "", "", "", _Links, BaseDetail);
                }
            }
        }

    }
    /// <summary>
    /// Self-registration: checks the requested group, builds the new Users row with defaults,
    /// validates it, inserts it, then stores the password and a NewUser log entry. It returns only
    /// the new id, or "-1" on any failure.
    /// </summary>
    private static ActionResult RegisterUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        try
        {
            int _ParentId;
            // A missing or non-integer ParentId is logged and refused.
            if (BaseDetail["ParentId"] == null || !int.TryParse(BaseDetail["ParentId"].ToString(), out _ParentId))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Set User Group");
                return new ActionResult("-1");
            }
            // Registering straight into the Administrators group is always refused.
            if (_ParentId == (int)LimUserGroup.Administrators)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Create Administrator User");
                return new ActionResult("-1");
            }
            long _Result = -1;
            using (DetailList _SqlValue = new DetailList())
            {
                if (Application.IsCheckBusiness) _SqlValue.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Integer);
                else _SqlValue.Add("BusinessId", "0", FieldType.Integer);
                // Names are converted with length limits: 50 for user name, 20 for first name, 30
                // for last name.
                _SqlValue.Add("UserName", BaseDetail["UserName", true].ToString(FieldType.nvarchar, 50));
                _SqlValue.Add("ParentId", BaseDetail["ParentId", true].ToString(), FieldType.Integer);
                _SqlValue.Add("FirstName", BaseDetail["FirstName", true].ToString(FieldType.nvarchar, 20));
                _SqlValue.Add("LastName", BaseDetail["LastName", true].ToString(FieldType.nvarchar, 30));

                // The email is kept only if it contains '@'.
                if (BaseDetail["UserEmail"] != null && BaseDetail["UserEmail"].ToString().Contains("@")) _SqlValue.Add("UserEmail", BaseDetail["UserEmail"].ToString());
                float _UserMobile;
                // The mobile is kept only if it parses as a number, and is stored as the original
                // text.
                if (BaseDetail["UserMobile"] != null && AdvNumber.TryParse(User, RunOption, BaseDetail["UserMobile"].ToString(), out _UserMobile)) _SqlValue.Add("UserMobile", BaseDetail["UserMobile"].ToString());
                // The submitted active flag is honored only when the requester is in the admin
                // group; otherwise the account starts inactive.
                if (BaseDetail["UserActive"] != null && User.IsAdminGroup) _SqlValue.Add("UserActive", BaseDetail["UserActive"].ToString(), FieldType.Boolean);
                else _SqlValue.Add("UserActive", "0", FieldType.Boolean);
                // Defaults for a new account: unknown profile image, LoginMax 1000, a 16-character
                // security code and UserModel 1.
                _SqlValue.Add("UserImg", User.GetIcon(RunOption, "/profile/unknown.jpg"), FieldType.nvarchar);
                _SqlValue.Add("LoginMax", "1000", FieldType.Integer);
                _SqlValue.Add("SecurityCode", Code.GetGuid(16, ""));
                _SqlValue.Add("UserModel", "1", FieldType.Integer);
                _SqlValue.Add("Deleted", "0", FieldType.Boolean);

                ActionMessage _ErrMessage;
                if (!UserControl.CheckUser(User, RunOption, _SqlValue, out _ErrMessage)) return new ActionResult(_ErrMessage);
                using (SqlOption Option = new SqlOption())
                {
                    // A failed insert leaves _Result at -1, which skips the password and log
                    // steps.
                    _Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "Users", _SqlValue, "UserId").ResultId;
                }
            }
            if (_Result != -1)
            {
                // The new id is written back into BaseDetail with Normal source type, so later
                // steps of the same request see it.
                BaseDetail.AddReplace("UserId", _Result.ToString()).SourceType = DetailSourceType.Normal;
                using (DetailList _Detail = new DetailList())
                {
                    _Detail.Add("UserId", _Result.ToString(), FieldType.AutoInc);
                    AdvHashing _Hash = new AdvHashing(HashingType.MD5);
                    // The password, limited to 32 characters, is hashed and set in a separate
                    // update after the insert.
                    _Detail.Add("UserPass", "0X" + _Hash.Encrypt(BaseDetail["UserPass", true].ToString(FieldType.nvarchar, 32)), FieldType.binary);
                    using (SqlOption Option = new SqlOption())
                    {
                        SqlResult _Re = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", _Detail, "UserId");
                    }

                }
                using (DetailList _Detail = new DetailList())
                {
                    _Detail.Add("UserId", _Result.ToString());
                    _Detail.Add("LogTypeId", ((int)UserLogType.NewUser).ToString());
                    ClientLog _Log = new ClientLog();
                    _Log.SaveUserLog(User, RunOption, _Detail);
                }
            }

            return new ActionResult(_Result.ToString());
        }
        catch (Exception Err)
        {
            // Any exception is logged with its message and reported as "-1".
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), Err.Message);
            return new ActionResult("-1");
        }
    }
    /// <summary>
    /// Handles the import sub-area: save imports a CSV, revise previews it, sample downloads a
    /// template, and anything else shows the upload form. Insert access is checked first for all of
    /// them.
    /// </summary>
    private static ActionResult ImportUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanInsert) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "ImportUser", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotInsertAccess));
        String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/import/");
        switch (_ActionType)
        {
            case "save": return SaveImport(User, RunOption, BaseDetail);
            case "revise": return ReviseImport(User, RunOption, BaseDetail);
            case "sample": return SampleImport(User, RunOption, BaseDetail);
            default:
                using (AdvObjectItem _Form = new AdvObjectItem("Form", ComponentType.Form))
                {
                    _Form.Items = new AdvObjectItems();
                    _Form.Action = User.CreateUrl(RunOption, BaseUrl, "/import/");
                    _Form.AddAttribute(ItemAttribute.AutoTabIndex, true);
                    AdvObjectItem _Text = _Form.Items.Add("FileName", ComponentType.File);
                    _Text.Title = new AdvObjectPart(User.Title(Titles.FileName));
                    _Text.ItemIsRequired = true;
                    // The chosen group is posted as ParentId, which SaveImport requires.
                    AdvObjectItem _Combo = _Form.Items.Add("ParentId", ComponentType.Select);
                    _Combo.Title = new AdvObjectPart(User.Title(Titles.Parent));
                    _Combo.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
                    _Combo.Value = new ActionResult(ResultType.Success);
                    _Combo.AddAttribute(ItemAttribute.Title, "GroupTitle");
                    _Combo.AddAttribute(ItemAttribute.Value, "GroupId");
                    _Combo = _Form.Items.Add("Type", ComponentType.Select);
                    _Combo.Title = new AdvObjectPart(User.Title(Titles.Type));

                    _Text = _Form.Items.Add("Sample", ComponentType.Label);
                    _Text.Action = new ActionResult("/sample/");
                    _Text.Title = new AdvObjectPart(User.Title(Titles.SampleFile));
                    AdvObjectItem _Buttons = _Form.Items.Add("Buttons", ComponentType.Buttons);
                    _Buttons.Items = new AdvObjectItems();
                    // Revise and Save post the same form, and both write their reply into
                    // divUserMessage.
                    AdvObjectItem _Button = _Buttons.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Form);
                    _Button.Action = new ActionResult("/Revise/");
                    _Button.Title = new AdvObjectPart(User.Title(Titles.Revise));
                    _Button.Class.Append("sp-btn-revise");
                    _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    _Button.AddAttribute(ItemAttribute.Ultra_Target, "divUserMessage");

                    _Button = _Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    _Button.Action = new ActionResult("/Save/");
                    _Button.Title = new AdvObjectPart(User.Title(Titles.Save));
                    _Button.Class.Append("sp-btn-save");
                    _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    _Button.AddAttribute(ItemAttribute.Ultra_Target, "divUserMessage");

                    AdvObjectItem _Message = _Form.Items.Add("divUserMessage", ComponentType.Division);
                    using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        _Links.Items = new AdvObjectItems();
                        _Button = _Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        _Button.Action = User.CreateUrl(RunOption, "/admin/");
                        _Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                        _Button.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/import/", "ImportUser", ElementCompiler.Compile(User, RunOption, _Form, RunOption.DrawOption, BaseDetail), "import", "", "", _Links, BaseDetail);
                    }
                }
        }



    }
    /// <summary>
    /// Imports users from an uploaded CSV. It needs a ParentId column, a ParentId in the request,
    /// and UserName, FirstName and LastName columns. Each row is passed to SaveUser's full-save
    /// path, so its validation and access checks apply per row. The reply is JSON mapping each
    /// UserName to that row's result text.
    /// </summary>
    private static ActionResult SaveImport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String _FileName = BaseDetail["FileName"].ToString();
        if (Application.Files.Exists(User, RunOption, _FileName))
        {
            using (AdvData _Data = new AdvCsv().ParseFile(User, RunOption, _FileName))
            {
                // A parse that does not report Success gives ErrorNoValidate, and nothing is
                // imported.
                if (_Data.SqlResult.ResultType == ResultType.Success)
                {
                    if (!_Data.ContainsKey("ParentId") || BaseDetail["ParentId"] == null) return new ActionResult("Cannot find ParentId");
                    if (!_Data.ContainsKey("UserName") || !_Data.ContainsKey("FirstName") || !_Data.ContainsKey("LastName")) return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
                    using (DetailList _Result = new DetailList())
                    {
                        while (_Data.Read())
                        {
                            using (DetailList _NewUser = new DetailList())
                            {
                                _NewUser.Add("Output", "true");
                                // A UserId column is honored only with edit access; otherwise
                                // every row is inserted as a new user.
                                if (_Data["UserId"] != null && RunOption.Access.CanEdit) _NewUser.Add("UserId", _Data["UserId"].ToString(), FieldType.AutoInc);
                                if (_Data.ContainsKey("ParentId")) _NewUser.Add("ParentId", _Data["ParentId"].ToString(), FieldType.Integer);
                                else _NewUser.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Integer);
                                _NewUser.Add("UserName", _Data["UserName"].ToString(), FieldType.nvarchar);
                                _NewUser.Add("UserModel", "1", FieldType.Integer);
                                _NewUser.Add("FirstName", _Data["FirstName"].ToString());
                                _NewUser.Add("LastName", _Data["LastName"].ToString());
                                // Rows without UserActive are imported as active.
                                if (_Data["UserActive"] != null) _NewUser.Add("UserActive", _Data["UserActive"].ToString(), FieldType.Boolean);
                                else _NewUser.Add("UserActive", "true", FieldType.Boolean);
                                if (_Data["UserEmail"] != null) _NewUser.Add("UserEmail", _Data["UserEmail"].ToString());
                                if (_Data["UserMobile"] != null) _NewUser.Add("UserMobile", _Data["UserMobile"].ToString());
                                // Each row is saved on its own, so rows before a failing row stay
                                // saved.
                                _Result.Add(_Data["UserName"].ToString(), SaveUser(User, RunOption, _NewUser).ToString());
                            }
                        }
                        return new ActionResult(DetailCompiler.SaveToJson(_Result, DetailType.Object, '"'));
                    }
                }
                else return new ActionResult(User.Message(Messages.ErrorNoValidate));
            }
        }
        else return new ActionResult(User.Message(Messages.ErrorFindFile));
    }
    /// <summary>
    /// Previews an uploaded CSV as a grid with one 70-wide column per file column. It checks the
    /// same required columns as SaveImport but saves nothing.
    /// </summary>
    private static ActionResult ReviseImport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String _FileName = BaseDetail["FileName"].ToString();
        if (Application.Files.Exists(User, RunOption, _FileName))
        {
            using (AdvData _Data = new AdvCsv().ParseFile(User, RunOption, _FileName))
            {
                if (_Data != null)
                {
                    if (!_Data.ContainsKey("ParentId") || BaseDetail["ParentId"] == null) return new ActionResult(User.Message(Messages.ErrorFindParent));
                    if (!_Data.ContainsKey("UserName") || !_Data.ContainsKey("FirstName") || !_Data.ContainsKey("LastName")) return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
                    using (AdvObjectItem _Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        _Grid.Items = new AdvObjectItems();
                        _Grid.Data = _Data;
                        foreach (String _Column in _Data.Columns)
                        {
                            AdvObjectItem _Item = _Grid.Items.Add(_Column, _Column, _Column);
                            _Item.ItemWidth = 70;
                        }
                        return ElementCompiler.Compile(User, RunOption, _Grid, RunOption.DrawOption, BaseDetail);
                    }
                }
                else return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, User.Title(Titles.Revise), User.Message(Messages.ErrorOpenFile), _FileName);
            }
        }
        else return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, User.Title(Titles.Revise), User.Message(Messages.ErrorFindFile), User.Message(Messages.ErrorFindFile));
    }
    /// <summary>
    /// Builds a table with the seven import columns and returns it as a spreadsheet named
    /// Import.xls with a Users sheet.
    /// </summary>
    private static ActionResult SampleImport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem _Table = new AdvObjectItem("Table", ComponentType.Table))
        {
            _Table.Items = new AdvObjectItems();
            AdvObjectItem _Item = _Table.Items.Add("ParentId", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.ParentId));
            _Item = _Table.Items.Add("UserName", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
            _Item = _Table.Items.Add("FirstName", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.FirstName));
            _Item = _Table.Items.Add("LastName", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.LastName));
            _Item = _Table.Items.Add("UserActive", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserActive));
            _Item = _Table.Items.Add("UserEmail", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserEmail));
            _Item = _Table.Items.Add("UserMobile", ComponentType.Label);
            _Item.Title = new AdvObjectPart(User.Title(Titles.UserMobile));
            _Table.Data = new AdvData();
            AdvDataRow _Row = new AdvDataRow();
            _Row.Add("ParentId", User.Title(Titles.ParentId));
            _Row.Add("UserName", User.Title(Titles.UserName));
            _Row.Add("FirstName", User.Title(Titles.FirstName));
            _Row.Add("LastName", User.Title(Titles.LastName));
            _Row.Add("UserActive", User.Title(Titles.UserActive));
            _Row.Add("UserEmail", User.Title(Titles.UserEmail));
            _Row.Add("UserMobile", User.Title(Titles.UserMobile));
            using (AdvExcel _Excel = new AdvExcel())
            {
                _Excel.Add("Users", ElementCompiler.Compile(User, RunOption, _Table, RunOption.DrawOption, BaseDetail).ToString());
                return _Excel.Create(User, RunOption, "Import.xls");
            }
        }
    }
    /// <summary>
    /// Shows the name, group and active state of the user configured as
    /// Application.DefaultSystemUser, or an error note when no such row exists.
    /// </summary>
    private static ActionResult SystemUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption Option = new SqlOption())
        {
            using (AdvData _Data = UserControl.GetData(User, RunOption, Application.DefaultSystemUser))
            {
                if (_Data.Read())
                {
                    using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        _Layout.Items = new AdvObjectItems();
                        AdvObjectItem _Item = _Layout.Items.Add("UserName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                        _Item.Value = new ActionResult(_Data["UserName"].ToString());
                        _Item = _Layout.Items.Add("ParentName", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Group));
                        _Item.Value = new ActionResult(_Data["ParentName"].ToString());
                        _Item = _Layout.Items.Add("ParentId", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Group));
                        _Item.Value = new ActionResult(_Data["ParentId"].ToString());
                        _Item = _Layout.Items.Add("UserActive", ComponentType.Label);
                        _Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        _Item.Value = new ActionResult(_Data["UserActive"].ToString());
                        using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            _Links.Items = new AdvObjectItems();
                            _Item = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                            _Item.Image = new AdvObjectImage("Back.png");
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/system/", User.Title(Titles.System), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, null, BaseDetail), "", "", "", _Links, BaseDetail);
                        }
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.User), User.Message(Messages.ErrorFindUser), "", "", "");
                }
            }
        }
    }
    /// <summary>
    /// Shows the security code computed for a user, with copy and check buttons. The check
    /// sub-action compares a submitted code using SecurityCode.Check and answers with a short
    /// message.
    /// </summary>
    private static ActionResult ShowSecurityCode(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String _UserId = BaseDetail["UserId"].ToString();
        int _Id;
        if (int.TryParse(_UserId, out _Id))
        {
            String _ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/securitycode/");
            if (_ActionType == "check")
            {
                // A match returns the Succussed message, and a mismatch returns only the Error
                // title.
                if (SecurityCode.Check(_Id, BaseDetail["SecurityCode"].ToString())) return new ActionResult(User.Message(Messages.Succussed));
                else return new ActionResult(User.Title(Titles.Error));
            }
            using (AdvObjectItem _Layout = new AdvObjectItem("Page", ComponentType.Page))
            {
                _Layout.Items = new AdvObjectItems();
                AdvObjectItem _Item = _Layout.Items.Add("SecurityCode", ComponentType.TextBox);
                _Item.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                // The shown value comes from SecurityCode.Calculate for the id, not from the
                // stored SecurityCode column.
                _Item.Value = new ActionResult(SecurityCode.Calculate(_Id));

                _Item = _Layout.Items.Add("Copy", ComponentType.Button, HtmlButtonType.Ultra);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Copy));
                _Item.AddAttribute(ItemAttribute.Ultra_Role, "copy");

                _Item = _Layout.Items.Add("Check", ComponentType.Button, HtmlButtonType.Ultra);
                _Item.Title = new AdvObjectPart(User.Title(Titles.Check));
                _Item.Action = User.CreateUrl(RunOption, BaseUrl, "/securitycode/check/?userId=" + _Id.ToString());
                // Ultra_Param names the SecurityCode field, which the check branch reads from
                // BaseDetail.
                _Item.AddAttribute(ItemAttribute.Ultra_Param, "SecurityCode");
                _Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                _Item.AddAttribute(ItemAttribute.Ultra_Target, "divCheck");

                _Item = _Layout.Items.Add("divCheck", ComponentType.Division);

                using (AdvObjectItem _Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    _Links.Items = new AdvObjectItems();
                    _Item = _Links.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                    _Item.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/system/", User.Title(Titles.System), ElementCompiler.Compile(User, RunOption, _Layout, RunOption.DrawOption, BaseDetail), "", "", "", _Links, BaseDetail);
                }
            }
        }
        // A UserId that is not an integer gets a conversion error page.
        return UltraPage.ShowError(User, RunOption, Messages.ErrorConvertData, "UserId");
    }
    /// <summary>
    /// Registers four application settings pages under Account/User: login policy, password policy,
    /// session policy and login page. Each item has an App-prefixed key, a title and an input type,
    /// and the notes state defaults that this code does not enforce.
    /// </summary>
    public static void InitialUserSetting()
    {
        SettingPage _SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Account, "User", "PolicyLogin", "PolicyLogin");
        // The login source can be DataBase, ActiveDirectory or WebService; the Active Directory
        // items below go with the second option.
        SettingPageItem _SettingPageItem = _SettingPage.Add("AppUserLoginType", Titles.UserLoginType, ComponentType.Select);
        _SettingPageItem.AddData("DataBase", "DataBase");
        _SettingPageItem.AddData("ActiveDirectory", "ActiveDirectory");
        _SettingPageItem.AddData("WebService", "WebService");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppActiveDirectoryDomain", Titles.ActiveDirectoryDomain, ComponentType.TextBox);
        _SettingPageItem.AddNote("Domain Name");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppActiveDirectoryCheck", Titles.ActiveDirectoryCheck, ComponentType.CheckBox).AddNote("Auto Insert User");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        // The Active Directory group select gets no option data here.
        _SettingPageItem = _SettingPage.Add("AppActiveDirectoryGroup", Titles.ActiveDirectoryGroup, ComponentType.Select);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Account, "User", "PolicyPassword", "PolicyPassword");

        _SettingPageItem = _SettingPage.Add("AppUserComplexPass", Titles.UserComplexPass, ComponentType.CheckBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppIsSelectUserGroup", Titles.IsSelectUserGroup, ComponentType.CheckBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppShowGroupAdmin", Titles.ShowGroupAdmin, ComponentType.CheckBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserRecoveryEmail", Titles.UserRecoveryEmail, ComponentType.CheckBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserRecoveryMobile", Titles.UserRecoveryMobile, ComponentType.CheckBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserExpireDay", Titles.UserExpireDay, ComponentType.TextBox).AddNote("Zero is not Expire");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserBlockCount", Titles.UserBlockCount, ComponentType.TextBox).AddNote("Six is Default");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserCaptchaCount", Titles.UserCaptchaCount, ComponentType.TextBox).AddNote("Two is Default");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserKeyLength", Titles.UserKeyLength, ComponentType.TextBox).AddNote("16 is Default");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUserDisableAction", Titles.UserDisableAction, ComponentType.TextBox).AddNote("User this Action When User Is Disabled or Not Active");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Account, "User", "PolicySession", "PolicySession");

        _SettingPageItem = _SettingPage.Add("AppUserKeyActive", Titles.UserKeyActive, ComponentType.CheckBox).AddNote("use User Key For authorize User");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUltraSessionActive", Titles.UltraSessionActive, ComponentType.CheckBox).AddNote("UltraSession");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppUltraSessionTime", Titles.UltraSessionTime, ComponentType.TextBox).AddNote("Ultra Session Time");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");



        _SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Account, "User", "LoginPage", "LoginPage");

        // The login page type is one of MainPage, InnerPage or NonePage.
        _SettingPageItem = _SettingPage.Add("AppLoginPageType", Titles.LoginPageType, ComponentType.Select);
        _SettingPageItem.AddData("MainPage", "MainPage");
        _SettingPageItem.AddData("InnerPage", "InnerPage");
        _SettingPageItem.AddData("NonePage", "NonePage");
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");

        _SettingPageItem = _SettingPage.Add("AppLoginPageThemes", Titles.LoginPageThemes, ComponentType.TextBox);
        _SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");
    }
    /// <summary>
    /// Every link and ShowPage URL in this class is built from this prefix, so changing it moves
    /// the whole area.
    /// </summary>
    static String BaseUrl = "/admin/user/";
}
