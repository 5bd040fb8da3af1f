/*
 * Serves the administrator pages for user accounts under BaseUrl. Initial registers Draw as the
 * handler for that route, together with the user policy setting pages. Draw reads the sub-action
 * from the request and passes it either to a private method here or to the Draw of a companion
 * class. Most methods build a tree of AdvObjectItem elements, fill it from request values or a
 * loaded user row, and compile it with ElementCompiler.Compile, usually inside UltraPage.ShowPage
 * with a back link. Writing actions check RunOption.CheckAccess first, call UserHandler or a
 * related handler, and log through UserLogHandler on success; they answer with JavaScript notices
 * that also navigate the page. The only shared state is BaseUrl, and every form depends on Draw
 * routing its '/save/', 'check' or confirm postback back to the method that drew it.
 */
using SmartPlatform.Web;
using System;
using System.Text;

namespace SmartPortal.Web.User
{
    /// <summary>
    ///  Manage All Role Actions by <see cref="SP.AdvanceUser"/>
    /// <para>Include Insert,Update,Delete,Selects Details.</para>
    /// </summary>
    public static class ManageUser
    {
        /// <summary>
        /// Route prefix for every page in this class. It ends with a slash, so plain concatenation
        /// such as BaseUrl + "rule/save/" gives /admin/user/rule/save/. Other calls hand it to
        /// User.CreateUrl with a separate sub-path. Draw and every nested GetActionType lookup
        /// resolve the request path against this value, so changing it moves every link, form
        /// action and ajax event built here.
        /// </summary>
        private static string BaseUrl = "/admin/user/";
        /// <summary>
        /// Registers ManageUser under its URL; its Draw routes the sub-pages.
        /// </summary>
        public static void Initial(AdvUser User, RunOption RunOption)
        {
            // Registers this module under the key platform.ManageUser with Draw as its handler.
            // The item accepts only the listed action types, requires a signed-in user
            // (SecurityType.Login), is drawn with the admin theme at BaseUrl and shows the user
            // icon. The returned ActionItem is configured in place by the next lines, so they must
            // run after Add.
            ActionItem itm = Application.Add("platform.ManageUser", "ManageUser", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete, ActionType.Import }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/user.png");
            itm.ActTitle = new AdvObjectPart("language.ManageUser");
            // Help is registered as the text type with empty content and no boarding steps, so the
            // help entry exists but carries no text.
            itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
            itm.ActionCategory = ActionCategory.USER;
            // The user policy setting pages are registered as part of Initial, so they exist
            // whenever this module does.
            InitialUserSetting(User, RunOption);
        }

        /// <summary>
        /// Read and Write User Actions by <see cref="SP.AdvanceUser"/>.
        /// </summary>
        /// <param name="User">Web Run User.</param>
        /// <param name="RunOption">Web Option By <see cref="Portal.RunOption"/>.</param>
        /// <param name="BaseDetail">Web Action Detail with <see cref="Text.Parameters"/>.</param>
        /// <returns></returns>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Resolves the sub-page relative to BaseUrl. For example, a request for
            // /admin/user/online/ yields online, and a bare /admin/user/ yields an empty string.
            // Each case below either calls a private method of this class or hands the unchanged
            // request to another class's Draw.
            string ActionType =  Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                case "": // a page not selected show all
                    return Show(User, RunOption, BaseDetail, ActionType);
                // The empty action and show/search all reach Show, but the action string is passed
                // along. Show needs it to tell a bare landing request, which may get the summary
                // tiles, from an explicit search, which always gets the group list.
                case "show":
                case "search":
                    return Show(User, RunOption, BaseDetail, ActionType);
                case "insert":
                    // insert only draws an empty UserForm; the filled form comes back through the
                    // save case.
                    return InsertUser(User, RunOption, BaseDetail);
                case "save":
                    // SaveUser takes the raw JsonList from GetList() rather than Parameters,
                    // because SaveImport also calls it with a JsonList built for each CSV row.
                    return SaveUser(User, RunOption, BaseDetail.GetList());
                case "userinfo":
                    // userinfo shows the signed-in caller's own details through placeholders, not
                    // a selected user.
                    return Information(User, RunOption, BaseDetail);
                case "change":
                    // change is where the grid's Change column points with ?UserId=. ChangeUser
                    // repeats its own administrator check.
                    return ChangeUser(User, RunOption, BaseDetail);
                case "online":
                    return OnlineUser(User, RunOption, BaseDetail);
                case "block":
                    return BlockUser(User, RunOption, BaseDetail);
                case "quick":
                    // quick is the target of the user grid's RowClick event and returns a compact
                    // profile.
                    return QuickUser(User, RunOption, BaseDetail);
                case "rule":
                    // rule handles both drawing the rule switches and, through a nested save
                    // action, storing each toggle.
                    return RuleUser(User, RunOption, BaseDetail);
                case "import":
                    // import has its own nested save, revise and sample actions, all behind one
                    // Insert access check.
                    return ImportUser(User, RunOption, BaseDetail);
                case "system":
                    return SystemUser(User, RunOption, BaseDetail);
                case "securitycode":
                    // securitycode also serves a nested check action that validates a typed code.
                    return ShowSecurityCode(User, RunOption, BaseDetail);
                //-------------- Advanced User Manage
                case "dashboard":
                    // These sub-pages are drawn entirely by the named classes. This class only
                    // routes to them and passes the request through unchanged.
                    return ManageGroupDashbord.Draw(User, RunOption, BaseDetail);
                case "member":
                    return ManageUserMember.Draw(User, RunOption, BaseDetail);
                case "summary":
                    return ManageUserSummary.Draw(User, RunOption, BaseDetail);
                case "menu":
                    return ManageUserMenu.Draw(User, RunOption, BaseDetail);
                //-------------- UltraPage
                case "setting":
                // setting and property are two route names for the same ManageUserSetting page.
                case "property":
                    return ManageUserSetting.Draw(User, RunOption, BaseDetail);
                case "business":
                    return ManageUserBusiness.Draw(User, RunOption, BaseDetail);
                case "restrict":
                    return ManageUserRestrict.Draw(User, RunOption, BaseDetail);
                case "message":
                    return ManageUserMessage.Draw(User, RunOption, BaseDetail);
                case "notification":
                    return ManageUserNotification.Draw(User, RunOption, BaseDetail);
                case "note":
                    return ManageUserNote.Draw(User, RunOption, BaseDetail);
                case "policy":
                    return ManageUserPolicy.Draw(User, RunOption, BaseDetail);
                case "default":
                    return ManageUserDefault.Draw(User, RunOption, BaseDetail);
                case "role":
                    return ManageUserRole.Draw(User, RunOption, BaseDetail);
                case "twofa":
                    return ManageUserTwoFactor.Draw(User, RunOption, BaseDetail);
                default://---------- ActionType not find by above list
                    // Every action not listed above needs a numeric UserId in the request. If
                    // UserId is missing or not an int, the request ends with an ErrorKeyField
                    // notice and none of the user-specific handlers run.
                    if (!BaseDetail.IsNull("UserId") && int.TryParse(BaseDetail["UserId"].ToString(), out int UserId))
                    {
                        // Load Known Action by UserId Search
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            // The action is resolved again with the same arguments, and only these
                            // user-specific actions are accepted. Each one receives the UserId
                            // parsed above, so it can rely on a valid int instead of parsing the
                            // request itself.
                            case "base":
                                return BaseUser(User, RunOption, BaseDetail, UserId);
                            case "edit":
                                return Edit(User, RunOption, BaseDetail, UserId);
                            case "delete":
                                return DeleteUser(User, RunOption, BaseDetail, UserId);
                            case "password":
                                return Password(User, RunOption, BaseDetail, UserId);
                            case "session":
                                // These companion classes receive the parsed UserId as an extra
                                // argument, unlike the routes in the outer switch.
                                return ManageUserSession.Draw(User, RunOption, BaseDetail, UserId);
                            case "access":
                                return ManageUserAccess.Draw(User, RunOption, BaseDetail, UserId);
                            case "start":
                                return ManageUserStart.Draw(User, RunOption, BaseDetail, UserId);
                            case "program":
                                return ManageUserProgram.Draw(User, RunOption, BaseDetail, UserId);
                            default:
                                // An action that matches neither list returns a bare Notification
                                // message rather than a page.
                                return new ActionResult(User.Message(Messages.Notification));
                        }
                    }
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Notification), User.Message(Messages.ErrorKeyField), "");
            }
        }

        /// <summary>
        /// Show User Default Object
        /// </summary>
        private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, string ActionType)
        {
            // Builds the main list page. ParentId narrows the view to one group. A missing or
            // empty value leaves it at 0, and so does a non-numeric one, because TryParse writes 0
            // on failure; 0 means no group filter and no group name in the title.
            int ParentId = 0;
            if (!BaseDetail.IsNullOrEmpty("ParentId"))
            {
                int.TryParse(BaseDetail["ParentId"].ToString(), out ParentId);
            }
            StringBuilder Title = new StringBuilder(User.Title(Titles.ManageUser));
            // Example: with ParentId 7 the title becomes the ManageUser title, a space, the Group
            // title, a colon, and the name GroupHandler returns for group 7.
            if (ParentId != 0)
            {
                Title.Append(" " + User.Title(Titles.Group) + ":" + GroupHandler.GetName(User, RunOption, ParentId));
            }
            // The links bar always carries Back to /Admin/Application/. Insert is added only when
            // the caller holds Insert access, and it loads the insert form by ajax on click
            // instead of a full page load.
            using (AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Buttons.Items = new AdvObjectItems();
                string LinkUrl = "/Admin/Application/";
                AdvObjectItem Button = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Button.Action = new ActionResult(LinkUrl);
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = User.CreateIcon(RunOption, "/object/back.png");
                if (RunOption.CheckAccess(User, AccessRole.Insert))
                {
                    Button = Buttons.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                    Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Button.Image = new AdvObjectImage("Insert.png");
                    Button.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Click);
                }
                string ProgramUrl = "";
                // Only callers in the admin group get a program link. Example: ProgramId 5 gives
                // /admin/program/default/?ProgramId=5. Everyone else passes an empty string to
                // ShowPage.
                if (User.IsAdminGroup)
                {
                    ProgramUrl = "/admin/program/default/?ProgramId=" + User.Program(RunOption).ProgramId.ToString();
                }
                ActionResult Result;
                // The summary tiles from Total appear only for the portal program (ProgramId 0)
                // and only when no sub-action was given. Another program, or an explicit show or
                // search, gets the group cards and user grid from ShowGroupUser.
                if (User.Program(RunOption).ProgramId == 0 && string.IsNullOrEmpty(ActionType))
                {
                    Result = Total(User, RunOption, BaseDetail);
                }
                else
                {
                    Result = ShowGroupUser(User, RunOption, BaseDetail);
                }
                // Both branches share one shell: ShowPage wraps the chosen body with the built
                // title, the program link and the links bar. The links tree is still alive here
                // because the using block ends only after ShowPage returns.
                return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "user/", Title.ToString(), Result, "User", ProgramUrl, "", "", Buttons, BaseDetail);
            }
        }

        /// <summary>
        /// Total User Summary.
        /// </summary>
        private static ActionResult Total(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Builds the landing summary of four tiles: Group, User, Setting and Report. Each tile
            // is a LayoutElementType.Group holding an Information line (title and value) and a
            // Buttons row of links. Links that stay inside these pages carry the Replace
            // attribute. The conditional Access and UserLog links carry an image instead.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Layout = Page.Items.Add("LayoutAction", LayoutElementType.Group);
                Layout.Items = new AdvObjectItems();
                AdvObjectItem Detail = Layout.Items.Add("Title", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Group));
                Detail.Value = new ActionResult(User.Title(Titles.Manage));
                // Group tile: both links lead outside BaseUrl, to the group list and group insert
                // form under /admin/group/.
                AdvObjectItem Buttons = Layout.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                AdvObjectItem Detail1 = Buttons.Items.Add("Group", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Group));
                Detail1.Action = User.CreateUrl(RunOption, "/admin/group/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("insert", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Detail1.Action = User.CreateUrl(RunOption, "/admin/group/insert/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                AdvObjectItem Layout1 = Page.Items.Add("LayoutUser", LayoutElementType.Group);
                Layout1.Items = new AdvObjectItems();
                Detail = Layout1.Items.Add("Title", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.User));
                Detail.Value = new ActionResult(User.Title(Titles.Manage));
                // User tile: search, insert and import all route back into this class through
                // Draw.
                Buttons = Layout1.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                Detail1 = Buttons.Items.Add("User", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.User));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/search/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("insert", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("Import", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Import));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                AdvObjectItem Layout2 = Page.Items.Add("LayoutSetting", LayoutElementType.Group);
                Layout2.Items = new AdvObjectItems();
                Detail = Layout2.Items.Add("Title", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Setting));
                // The Setting tile's value joins three localized titles with spaces: Account,
                // Permissions and Management.
                Detail.Value = new ActionResult(User.Title(Titles.Account) + " " + User.Title(Titles.Permissions) + " " + User.Title(Titles.Management));
                Buttons = Layout2.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                // The Access link appears only when GetAccess on ManageAccess reports CanView. The
                // System link after it is added for every caller, so the tile is never empty.
                if (User.GetAccess(RunOption, "ManageAccess").CanView == true)
                {
                    Detail1 = Buttons.Items.Add("Access", SystemElementType.Link);
                    Detail1.Action = User.CreateUrl(RunOption, "/admin/access/");
                    Detail1.Title = new AdvObjectPart(User.Title(Titles.ManageAccess));
                    Detail1.Image = new AdvObjectImage("Access.png");
                }
                Detail1 = Buttons.Items.Add("system", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.System));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/system/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                AdvObjectItem Layout3 = Page.Items.Add("LayoutReport", LayoutElementType.Group);
                Layout3.Items = new AdvObjectItems();
                Detail = Layout3.Items.Add("Title", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Report));
                Detail.Value = new ActionResult(User.Title(Titles.UserReport));
                Buttons = Layout3.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                // Same rule for the user log, which needs CanView on ManageUserLog. Online,
                // Analyze, Block and Session are added for every caller.
                if (User.GetAccess(RunOption, "ManageUserLog").CanView == true)
                {
                    Detail1 = Buttons.Items.Add("userLog", SystemElementType.Link);
                    Detail1.Action = User.CreateUrl(RunOption, "/admin/userLog/");
                    Detail1.Title = new AdvObjectPart(User.Title(Titles.UserLog));
                    Detail1.Image = new AdvObjectImage("List.png");
                }
                Detail1 = Buttons.Items.Add("online", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Online));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/online/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("analyze", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Analysis));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/analyze/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("block", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Block));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/block/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                Detail1 = Buttons.Items.Add("Session", SystemElementType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.ManageSession));
                Detail1.Action = User.CreateUrl(RunOption, BaseUrl, "/Session/");
                Detail1.AddAttribute(ItemAttribute.Replace, "true");
                // The whole tree is compiled in one call with the request values. Compile runs
                // before the using block disposes Page, because the return value is evaluated
                // first.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Show User Group Objects
        /// </summary>
        private static ActionResult ShowGroupUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Draws a search form, a strip of group cards and the matching users. ParentId is
            // parsed as in Show, so a bad value means 0 and no group filter.
            int ParentId = 0;
            if (!BaseDetail.IsNullOrEmpty("ParentId"))
            {
                int.TryParse(BaseDetail["ParentId"].ToString(), out ParentId);
            }
            // The search form posts to BaseUrl and keeps the selected group in the query string,
            // so a text search stays inside that group. Example: ParentId 7 appends ?parentId=7.
            ActionResult Url = User.CreateUrl(RunOption, BaseUrl);
            if (ParentId != 0)
            {
                Url.Append("?parentId=" + ParentId.ToString());
            }
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                // FormReplace makes the answer replace the form area rather than the whole page.
                AdvObjectItem Box = Page.Items.Add("SearchForm", ComponentType.Form, HtmlFormType.Default);
                Box.Items = new AdvObjectItems();
                Box.Action = Url;
                Box.AddAttribute(ItemAttribute.FormReplace, true);
                Box.Class.Append(PlatformClass.FormFlat);
                AdvObjectItem Detail = Box.Items.Add("Text", ComponentType.Text);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Text));
                Detail.ItemMaxLength = 70;
                // The previous search text is echoed back into the box, so a search can be refined
                // without retyping.
                if (BaseDetail["Text"] != null)
                {
                    Detail.Value = new ActionResult(BaseDetail["Text"].ToString());
                }
                // The text box takes 8 of the 12 columns and the Search button the remaining 4, so
                // both sit on one row.
                Detail.AddAttribute(ItemAttribute.ColumnNumber, 8);
                AdvObjectItem Button = Box.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                Button.Title = new AdvObjectPart(User.Title(Titles.Search));
                Button.Action = new ActionResult("/search/");
                Button.Class.Append(PlatformClass.ButtonLink);
                Button.Class.Append(PlatformClass.alignRight);
                Button.AddAttribute(ItemAttribute.ColumnNumber, 4);
                // The card strip is a fixed All Users card followed by one card per group. The
                // sp-rtl class flips the strip for right-to-left languages.
                AdvObjectItem Links = Page.Items.Add("GroupList", ComponentType.TilesSection);
                Links.Items = new AdvObjectItems();
                if (User.Language.IsRightToLeft)
                {
                    Links.Class.Append("sp-rtl");
                }
                AdvObjectItem Link = Links.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                Link.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Users/AllGroup.png"));
                Link.Footer = new AdvObjectPart(User.Title(Titles.AllUsers));
                // All Users runs search with no ParentId, which removes the group filter and lists
                // every user again.
                Link.AddAttribute(ItemAttribute.Action, BaseUrl + "/search/");
                Link.AddAttribute(ItemAttribute.Mode, HtmlCardType.Replace.ToString());
                AdvObjectItem Group = Links.Items.Add("Section", ComponentType.Section);
                Group.AddAttribute(ItemAttribute.Mode, HtmlSectionType.Replace.ToString());
                Group.Items = new AdvObjectItems();
                // Group rows come from the current business's groups below ParentId. The Section
                // repeats its child card once per row, filling [GroupTitle] and [GroupId] from
                // that row.
                Group.Data = User.Business(RunOption).Groups.ToData(User, RunOption, ParentId, false);
                AdvObjectItem Link1 = Group.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                Link1.Items = new AdvObjectItems();
                Link1.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/unknown.png"));
                Link1.Footer = new AdvObjectPart("[GroupTitle]");
                // Clicking a group card runs search again with that group as ParentId, which
                // narrows both the cards and the grid to that group.
                Link1.AddAttribute(ItemAttribute.Action, BaseUrl + "/search/?ParentId=[GroupId]");
                Link1.AddAttribute(ItemAttribute.Mode, HtmlCardType.Replace.ToString());
                // Each card carries an accordion of per-group administration links. Links under
                // BaseUrl pass GroupId, which ShowUserRule reads in place of a UserId.
                AdvObjectItem Menu = Link1.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.Accordion);
                Menu.Items = new AdvObjectItems();
                AdvObjectItem Link2 = Menu.Items.Add("Permission", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Permission.png"));
                // Permission and Access are separate modules under /admin/, so their links are
                // built from absolute paths rather than BaseUrl.
                Link2.Action = User.CreateUrl(RunOption, "/admin/Permission/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Permission));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Link2 = Menu.Items.Add("Access", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                Link2.Action = User.CreateUrl(RunOption, "/admin/access/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Access));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Link2 = Menu.Items.Add("Restrict", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Restrict.png"));
                Link2.Action = User.CreateUrl(RunOption, BaseUrl, "/Restrict/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Restrict));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Link2 = Menu.Items.Add("Rule", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Rule.png"));
                Link2.Action = User.CreateUrl(RunOption, BaseUrl, "/Rule/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Rule));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Link2 = Menu.Items.Add("Menu", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Menu.png"));
                Link2.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Menu));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                Link2 = Menu.Items.Add("Program", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                Link2.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/?GroupId=[GroupId]");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Program));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                // Groups outside the portal program never get the Business link.
                if (User.Program(RunOption).ProgramId == 0 ) // only for Portal Group
                {
                    Link2 = Menu.Items.Add("Business", ComponentType.Link);
                    Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Business.png"));
                    Link2.Action = User.CreateUrl(RunOption, BaseUrl, "/Business/?GroupId=[GroupId]");
                    Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group)  + " " + User.Title(Titles.Business));
                    Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                }
                Link2 = Menu.Items.Add("Dashboard", ComponentType.Link);
                Link2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Dashboard.png"));
                // The dashboard link adds back=user alongside the group id.
                Link2.Action = User.CreateUrl(RunOption, "/admin/dashboard/?GroupId=[GroupId]&back=user");
                Link2.Title = new AdvObjectPart("[GroupTitle] " + User.Title(Titles.Group) + " " + User.Title(Titles.Dashboard));
                Link2.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                // The user grid is compiled separately by ShowSearchUser and set as the value of
                // this division, so the page holds it as already-compiled output.
                AdvObjectItem View = Page.Items.Add("UserList", ComponentType.Division, HtmlDivisionType.Section);
                View.Value = ShowSearchUser(User, RunOption, BaseDetail);
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Show Search User Data
        /// </summary>
        private static ActionResult ShowSearchUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Runs the paged user query and returns either the compiled grid or a no-rows note.
            // UrlSearch collects the ParentId and Text filters so the grid's load-more event can
            // ask for later pages with the same filters.
            ActionResult UrlSearch = new ActionResult(ResultType.Successful);
            // With no OrderBy in the request the sort is UserId desc, newest users first. A
            // supplied value is passed unchanged as a text parameter to the stored procedure.
            string OrderBy = BaseDetail["OrderBy"] == null ? "UserId desc" : BaseDetail["OrderBy"].ToString();
            if (!BaseDetail.IsNullOrEmpty("ParentId"))
            {
                UrlSearch.Append("?ParentId=" + BaseDetail["ParentId"].ToString());
            }
            string Text = "";
            if (BaseDetail["Text"] != null)
            {
                // Single quotes in the search text are doubled, so O'Neil becomes O''Neil. The
                // doubled form is used both in the load-more URL and in the Text parameter.
                Text = BaseDetail["Text"].ToString().Replace("'", "''");
            }
            if (!string.IsNullOrEmpty(Text))
            {
                // The Text pair starts with ? while UrlSearch is still empty, and with & once a
                // ParentId has been appended.
                if (UrlSearch.Length == 0)
                {
                    UrlSearch.Append("?Text=" + Text);
                }
                else
                {
                    UrlSearch.Append("&Text=" + Text);
                }
            }
            // Grid columns in display order. Square-bracket values are placeholders filled from
            // each data row; [inc(_Index)] in the first column is the running row number.
            using (AdvObjectItems Columns = new AdvObjectItems())
            {
                AdvObjectItem Detail = Columns.Add("Row", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Row));
                Detail.Value = new ActionResult("[inc(_Index)]");
                Detail.ItemWidth = 35;
                Detail.Class.Append("sp-center");
                // Summary and SecurityCode are 35-wide icon buttons that open those sub-pages for
                // the row's UserId.
                Detail = Columns.Add("Summary", ComponentType.Button, HtmlButtonType.Link);
                Detail.ItemMinWidth = 35;
                Detail.ItemWidth = 35;
                Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
                Detail.Title = new AdvObjectPart(User.Title(Titles.Summary));
                Detail.Image = new AdvObjectImage("Summary.png");
                Detail = Columns.Add("SecurityCode", ComponentType.Button, HtmlButtonType.Link);
                Detail.ItemMinWidth = 35;
                Detail.ItemWidth = 35;
                Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/securityCode/?UserId=[UserId]");
                Detail.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                Detail.Image = new AdvObjectImage("SecurityCode.png");
                // UserActive is a per-row checkbox. UserClass below is a list box that resolves
                // the stored class id through ApplicationClassId to ClassTitle.
                Detail = Columns.Add("UserActive", ComponentType.CheckBox);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Column8));
                Detail.ItemMinWidth = 35;
                Detail.ItemWidth = 35;
                Detail = Columns.Add("UserId", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.ID));
                Detail.ItemMinWidth = 50;
                Detail.ItemWidth = 75;
                // The name cell links to the user summary, loads it by ajax, and holds a Copy link
                // whose CopyText is the row's own UserName.
                Detail = Columns.Add("UserName", ComponentType.Information);
                Detail.Items = new AdvObjectItems();
                Detail.ItemMinWidth = 100;
                Detail.ItemWidth = 150;
                Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserName));
                Detail.Value = new ActionResult("[UserName]");
                Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                AdvObjectItem Detail1 = Detail.Items.Add("CopyName", ComponentType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Copy));
                Detail1.Image = User.CreateIcon(RunOption, "/object/copy.png");
                Detail1.AddAttribute(ItemAttribute.Command, Ultra_Role.Copy);
                Detail1.AddAttribute(ItemAttribute.CopyText, "[UserName]");
                Detail = Columns.Add("FullName", ComponentType.Information);
                Detail.ItemMinWidth = 100;
                Detail.ItemWidth = 150;
                Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=[UserId]");
                Detail.Title = new AdvObjectPart(User.Title(Titles.FullName));
                Detail.Value = new ActionResult("[FullName]");
                Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                Detail = Columns.Add("UserEmail", ComponentType.Information);
                Detail.Items = new AdvObjectItems();
                Detail.Title = new AdvObjectPart(User.Title(Titles.Email));
                Detail.ItemMinWidth = 100;
                Detail.ItemWidth = 150;
                // Email and mobile repeat the copy pattern with their own placeholder, so each
                // copies only that field.
                Detail1 = Detail.Items.Add("CopyEmail", ComponentType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Copy));
                Detail1.Image = User.CreateIcon(RunOption, "/object/copy.png");
                Detail1.AddAttribute(ItemAttribute.Command, Ultra_Role.Copy);
                Detail1.AddAttribute(ItemAttribute.CopyText, "[UserEmail]");
                Detail = Columns.Add("UserMobile", ComponentType.Information);
                Detail.Items = new AdvObjectItems();
                Detail.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                Detail.ItemMinWidth = 100;
                Detail.ItemWidth = 150;
                Detail1 = Detail.Items.Add("CopyMobile", ComponentType.Link);
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Copy));
                Detail1.Image = User.CreateIcon(RunOption, "/object/copy.png");
                Detail1.AddAttribute(ItemAttribute.Command, Ultra_Role.Copy);
                Detail1.AddAttribute(ItemAttribute.CopyText, "[UserMobile]");
                Detail = Columns.Add("ParentTitle", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Group));
                Detail.ItemMinWidth = 75;
                Detail.ItemWidth = 100;
                Detail = Columns.Add("UserClass", ComponentType.ListBox);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Class));
                Detail.ItemMinWidth = 75;
                Detail.ItemWidth = 100;
                Detail.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
                Detail.AddAttribute(ItemAttribute.Value, "ApplicationClassId");
                Detail.AddAttribute(ItemAttribute.Text, "ClassTitle");
                // The Password and membership buttons are offered only with Edit access, the same
                // access Password itself requires before drawing its form.
                if (RunOption.CheckAccess(User, AccessRole.Edit))
                {
                    Detail = Columns.Add("Password", ComponentType.Button, HtmlButtonType.Link);
                    Detail.Title = new AdvObjectPart(User.Title(Titles.Password));
                    Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/password/?UserId=[UserId]");
                    Detail.Image = new AdvObjectImage("password.png");
                    Detail.Title = new AdvObjectPart(User.Title(Titles.Password));
                    Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Command.ToString());
                    Detail.AddAttribute(ItemAttribute.ImageRatio, "0.5");
                    Detail.AddAttribute(ItemAttribute.ImageSize, "0.5");
                    Detail.ItemMinWidth = 35;
                    Detail.ItemWidth = 35;
                    Detail = Columns.Add("group", ComponentType.Button, HtmlButtonType.Link);
                    Detail.ItemMinWidth = 35;
                    Detail.ItemWidth = 35;
                    // The group button opens the member page for the row's user; Draw routes
                    // member to ManageUserMember.
                    Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/member/?UserId=[UserId]");
                    Detail.Title = new AdvObjectPart(User.Title(Titles.Group));
                    Detail.Image = new AdvObjectImage("group.png");
                    Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Command.ToString());
                    Detail.AddAttribute(ItemAttribute.ImageRatio, 0.8);
                    Detail.AddAttribute(ItemAttribute.ImageSize, 0.8);
                }
                // Only administrators get the Change column. ChangeUser checks IsAdministrator
                // again, so hiding the column is not its only check.
                if (User.IsAdministrator)
                {
                    Detail = Columns.Add("Change", ComponentType.Button, HtmlButtonType.Link);
                    Detail.ItemMinWidth = 35;
                    Detail.ItemWidth = 35;
                    Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?UserId=[UserId]");
                    Detail.Title = new AdvObjectPart(User.Title(Titles.ChangeIdentity));
                    Detail.Image = new AdvObjectImage("Change.png");
                    Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Command.ToString());
                    Detail.AddAttribute(ItemAttribute.ImageRatio, 0.5);
                    Detail.AddAttribute(ItemAttribute.ImageSize, 0.5);
                }
                // The page index comes from the request, and SqlPaging pairs it with
                // Application.MaxRowCount as the page size.
                int PageIndex = Code.GetPageIndex(BaseDetail.GetList());
                using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    using (JsonList Parameters = new JsonArray())
                    {
                        int BusinessId = 0;
                        // Users are filtered by the caller's business only when
                        // Application.IsCheckBusiness is set. Otherwise BusinessId 0 is sent.
                        if (Application.IsCheckBusiness)
                        {
                            BusinessId = User.Business(RunOption).BusinessId;
                        }
                        Parameters.Add("BusinessId", BusinessId, FieldType.Numeric);
                        // Without a ParentId the parameter is still sent, with a null value, so
                        // the stored procedure always receives the same six parameters.
                        if (!BaseDetail.IsNullOrEmpty("ParentId"))
                        {
                            Parameters.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Numeric);
                        }
                        else
                        {
                            Parameters.Add("ParentId", null, FieldType.Numeric);
                        }
                        Parameters.Add("Text", Text, FieldType.Text);
                        Parameters.Add("OrderBy", OrderBy, FieldType.Text);
                        // PageIndex and PagingCount are read back from the paging object rather
                        // than from the request.
                        Parameters.Add("PageIndex", Paging.PageIndex, FieldType.Numeric);
                        Parameters.Add("PagingCount", Paging.PagingCount, FieldType.Numeric);
                        using (SqlOption SqlOption = new SqlOption(SqlSource.DataBase))
                        {
                            // SpSelectUsers runs against the current business's database with the
                            // paging object, so the returned data covers one page.
                            using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, Paging, "SpSelectUsers", Parameters))
                            {
                                if (!Data.Empty())
                                {
                                    using (AdvObjectItem BaseList = new AdvObjectItem("Grid", ComponentType.Grid))
                                    {
                                        BaseList.Items = Columns;
                                        BaseList.ItemName = "User";
                                        BaseList.Data = Data;
                                        // LoadMore fetches further pages from the search route
                                        // with the filters held in UrlSearch.
                                        BaseList.AddEvent(ItemEvent.LoadMore, BaseUrl + "/search/" + UrlSearch?.ToString());
                                        BaseList.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                                        // From the second page on, RecordCount holds the number of
                                        // rows on earlier pages. Example: MaxRowCount 20 and
                                        // PageIndex 3 give 20 × 2 = 40; on the first page the
                                        // attribute is left out.
                                        if (PageIndex > 1)
                                        {
                                            BaseList.AddAttribute(ItemAttribute.RecordCount, (Application.MaxRowCount * (PageIndex - 1)));
                                        }
                                        // Clicking a row loads QuickUser for that row's userId.
                                        BaseList.AddEvent(ItemEvent.RowClick, BaseUrl + "/quick/?userId=[userId]");
                                        BaseList.AddAttribute(ItemAttribute.NewRow, true);
                                        // The fixed id divManageUser names the grid's element in
                                        // the rendered page.
                                        BaseList.AddAttribute(ItemAttribute.Id, "divManageUser");
                                        return ElementCompiler.Compile(User, RunOption, BaseList, RunOption.DrawOption, BaseDetail.GetList());
                                    }
                                }
                                // When the query returns no rows, no grid is built and a NoRows
                                // note is returned instead.
                                return UltraPage.ShowNote(User, RunOption, ResultType.NoRows, User.Title(Titles.Users), User.Message(Messages.NoRows), "", "", "");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User Form Base 
        /// </summary>
        private static ActionResult UserForm(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            // Builds the user form shared by InsertUser, which passes the request values, and
            // Edit, which passes the loaded database row. Every field is prefilled only when its
            // key exists in BaseDetail, so a fresh insert starts empty. The names of the fields
            // are the keys SaveUser and UserInfo read back.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                // The form posts to BaseUrl. The Save button's /save/ action routes through Draw
                // to SaveUser, and the reply lands in divUserMessage at the end of the form.
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                Form.Class.Append(PlatformClass.FormFlat);
                Form.AddAttribute(ItemAttribute.FormReplace, true);
                // The hidden UserId decides insert versus update in SaveUser. Missing, empty or -1
                // means insert; any other value means edit.
                AdvObjectItem Detail = Form.Items.Add("UserId", ComponentType.HiddenKey);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserId));
                if (BaseDetail["UserId"] != null)
                {
                    Detail.Value = new ActionResult(BaseDetail["UserId"].ToString());
                }
                // Two columns, 8 and 4 wide: the left holds the tabs with account and option
                // fields, the right holds the profile image upload.
                AdvObjectItem Left = Form.Items.Add("Left", ComponentType.Division, HtmlDivisionType.Division);
                Left.Items = new AdvObjectItems();
                Left.AddAttribute(ItemAttribute.ColumnNumber, 8);
                AdvObjectItem MasterTab = Left.Items.Add("FormTab", ComponentType.Tab);
                MasterTab.Items = new AdvObjectItems();
                AdvObjectItem BaseDetail1 = MasterTab.Items.Add("GlobalTab", ComponentType.TabPage);
                BaseDetail1.Items = new AdvObjectItems();
                BaseDetail1.Title = new AdvObjectPart(User.Title(Titles.Column9));
                AdvObjectItem BaseDetail2 = BaseDetail1.Items.Add("GlobalFrame", ComponentType.Frame);
                BaseDetail2.Items = new AdvObjectItems();
                BaseDetail2.Class.Append("sp-f-flat");
                AdvObjectItem BaseDetail3 = BaseDetail2.Items.Add("UserActive", ComponentType.CheckBox);
                BaseDetail3.Title = new AdvObjectPart(User.Title(Titles.Column8));
                if (BaseDetail["UserActive"] != null)
                {
                    BaseDetail3.Value = new ActionResult(BaseDetail["UserActive"].ToString());
                }
                BaseDetail3.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // Class and group are required selects. The group list starts at group 0 and
                // passes true as its last argument, where ShowGroupUser passes false.
                AdvObjectItem BaseDetail4 = BaseDetail2.Items.Add("UserClass", ComponentType.Select);
                BaseDetail4.Title = new AdvObjectPart(User.Title(Titles.Class));
                BaseDetail4.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
                BaseDetail4.ItemIsRequired = true;
                BaseDetail4.AddAttribute(ItemAttribute.Text, "ClassTitle");
                BaseDetail4.AddAttribute(ItemAttribute.Value, "ApplicationClassId");
                if (BaseDetail["UserClass"] != null)
                {
                    BaseDetail4.Value = new ActionResult(BaseDetail["UserClass"].ToString());
                }
                BaseDetail4.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem BaseDetail5 = BaseDetail2.Items.Add("ParentId", ComponentType.Select);
                BaseDetail5.Title = new AdvObjectPart(User.Title(Titles.Group));
                BaseDetail5.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
                BaseDetail5.AddAttribute(ItemAttribute.Text, "GroupTitle");
                BaseDetail5.AddAttribute(ItemAttribute.Value, "GroupId");
                if (BaseDetail["ParentId"] != null)
                {
                    BaseDetail5.Value = new ActionResult(BaseDetail["ParentId"].ToString());
                }
                BaseDetail5.ItemIsRequired = true;
                BaseDetail5.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // UserName, FirstName and LastName are required, limited to 100, 50 and 50
                // characters. SaveUser additionally refuses the name sysadmin in any letter case.
                AdvObjectItem FrameGlobalUserName = BaseDetail2.Items.Add("UserName", ComponentType.Text);
                FrameGlobalUserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                if (BaseDetail["UserName"] != null)
                {
                    FrameGlobalUserName.Value = new ActionResult(BaseDetail["UserName"].ToString());
                }
                FrameGlobalUserName.ItemMaxLength = 100;
                FrameGlobalUserName.Class.Append("sp-html");
                FrameGlobalUserName.ItemIsRequired = true;
                FrameGlobalUserName.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameGlobalFirstName = BaseDetail2.Items.Add("FirstName", ComponentType.Text);
                FrameGlobalFirstName.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                if (BaseDetail["FirstName"] != null)
                {
                    FrameGlobalFirstName.Value = new ActionResult(BaseDetail["FirstName"].ToString());
                }
                FrameGlobalFirstName.ItemMaxLength = 50;
                FrameGlobalFirstName.ItemIsRequired = true;
                FrameGlobalFirstName.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameGlobalLastName = BaseDetail2.Items.Add("LastName", ComponentType.Text);
                FrameGlobalLastName.Title = new AdvObjectPart(User.Title(Titles.LastName));
                if (BaseDetail["LastName"] != null)
                {
                    FrameGlobalLastName.Value = new ActionResult(BaseDetail["LastName"].ToString());
                }
                FrameGlobalLastName.ItemMaxLength = 50;
                FrameGlobalLastName.ItemIsRequired = true;
                FrameGlobalLastName.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // SecurityCode accepts up to 64 characters and has a Generate link to
                // /admin/application/SecurityCode/ inside the same field.
                AdvObjectItem FrameGlobalSecurity = BaseDetail2.Items.Add("SecurityCode", ComponentType.Text);
                FrameGlobalSecurity.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                FrameGlobalSecurity.Items = new AdvObjectItems();
                if (BaseDetail["SecurityCode"] != null)
                {
                    FrameGlobalSecurity.Value = new ActionResult(BaseDetail["SecurityCode"].ToString());
                }
                FrameGlobalSecurity.Class.Append("sp-html");
                FrameGlobalSecurity.ItemMaxLength = 64;
                FrameGlobalSecurity.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem Detail1 = FrameGlobalSecurity.Items.Add("Create", ComponentType.Button, HtmlButtonType.Link);
                Detail1.Action = User.CreateUrl(RunOption, "/admin/application/SecurityCode/");
                Detail1.Title = new AdvObjectPart(User.Title(Titles.Generate));
                AdvObjectItem FrameGlobalEmail = BaseDetail2.Items.Add("UserEmail", ComponentType.Text);
                FrameGlobalEmail.Title = new AdvObjectPart(User.Title(Titles.Email));
                if (BaseDetail["UserEmail"] != null)
                {
                    FrameGlobalEmail.Value = new ActionResult(BaseDetail["UserEmail"].ToString());
                }
                FrameGlobalEmail.ItemMaxLength = 100;
                FrameGlobalEmail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameGlobalMobile = BaseDetail2.Items.Add("UserMobile", ComponentType.Text);
                FrameGlobalMobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                if (BaseDetail["UserMobile"] != null)
                {
                    FrameGlobalMobile.Value = new ActionResult(BaseDetail["UserMobile"].ToString());
                }
                FrameGlobalMobile.ItemMaxLength = 25;
                FrameGlobalMobile.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // The Option tab holds login limits, regional choices, confirmation flags and the
                // note.
                AdvObjectItem AdditionTab = MasterTab.Items.Add("AdditionTab", ComponentType.TabPage);
                AdditionTab.Items = new AdvObjectItems();
                AdditionTab.Title = new AdvObjectPart(User.Title(Titles.Option));
                AdvObjectItem AdditionFrame = AdditionTab.Items.Add("AdditionFrame", ComponentType.Frame);
                AdditionFrame.Items = new AdvObjectItems();
                AdditionFrame.Class.Append("sp-f-flat");
                // LoginMax is a numeric text field. Each select below adds an empty first item
                // with value 0, so leaving a select unset submits 0 rather than nothing.
                AdvObjectItem FrameAdditionMax = AdditionFrame.Items.Add("LoginMax", ComponentType.Text);
                FrameAdditionMax.FieldType = FieldType.Numeric;
                FrameAdditionMax.Title = new AdvObjectPart(User.Title(Titles.LoginMax));
                if (BaseDetail["LoginMax"] != null)
                {
                    FrameAdditionMax.Value = new ActionResult(BaseDetail["LoginMax"].ToString());
                }
                FrameAdditionMax.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameAdditionLanguage = AdditionFrame.Items.Add("UserLanguage", ComponentType.Select);
                FrameAdditionLanguage.Title = new AdvObjectPart(User.Title(Titles.Language));
                FrameAdditionLanguage.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
                if (BaseDetail["UserLanguage"] != null)
                {
                    FrameAdditionLanguage.Value = new ActionResult(BaseDetail["UserLanguage"].ToString());
                }
                FrameAdditionLanguage.AddAttribute(ItemAttribute.Text, "LanguageTitle");
                FrameAdditionLanguage.AddAttribute(ItemAttribute.Value, "LanguageId");
                FrameAdditionLanguage.AddAttribute(ItemAttribute.EmptyItem, "true");
                FrameAdditionLanguage.AddAttribute(ItemAttribute.EmptyText, "");
                FrameAdditionLanguage.AddAttribute(ItemAttribute.EmptyValue, "0");
                FrameAdditionLanguage.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameAdditionZone = AdditionFrame.Items.Add("UserZone", ComponentType.Select);
                FrameAdditionZone.Title = new AdvObjectPart(User.Title(Titles.Zone));
                FrameAdditionZone.Data = ZoneHandler.ToData(User, RunOption, Application.Zones);
                if (BaseDetail["UserZone"] != null)
                {
                    FrameAdditionZone.Value = new ActionResult(BaseDetail["UserZone"].ToString());
                }
                FrameAdditionZone.AddAttribute(ItemAttribute.Text, "Title");
                FrameAdditionZone.AddAttribute(ItemAttribute.Value, "Id");
                FrameAdditionZone.AddAttribute(ItemAttribute.EmptyItem, "true");
                FrameAdditionZone.AddAttribute(ItemAttribute.EmptyText, "");
                FrameAdditionZone.AddAttribute(ItemAttribute.EmptyValue, "0");
                FrameAdditionZone.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameAdditionCountry = AdditionFrame.Items.Add("UserCountry", ComponentType.Select);
                FrameAdditionCountry.Title = new AdvObjectPart(User.Title(Titles.Country));
                FrameAdditionCountry.Data = CountryHandler.ToData(User, RunOption, Application.Countries);
                if (BaseDetail["UserCountry"] != null)
                {
                    FrameAdditionCountry.Value = new ActionResult(BaseDetail["UserCountry"].ToString());
                }
                FrameAdditionCountry.AddAttribute(ItemAttribute.Text, "Title");
                FrameAdditionCountry.AddAttribute(ItemAttribute.Value, "Id");
                FrameAdditionCountry.AddAttribute(ItemAttribute.EmptyItem, "true");
                FrameAdditionCountry.AddAttribute(ItemAttribute.EmptyText, "");
                FrameAdditionCountry.AddAttribute(ItemAttribute.EmptyValue, "0");
                FrameAdditionCountry.AddAttribute(ItemAttribute.ColumnNumber, 6);
                AdvObjectItem FrameAdditionCurrency = AdditionFrame.Items.Add("UserCurrency", ComponentType.Select);
                FrameAdditionCurrency.Title = new AdvObjectPart(User.Title(Titles.Currency));
                FrameAdditionCurrency.Data = CurrencyHandler.ToData(User, RunOption, Application.Currencies);
                if (BaseDetail["UserCurrency"] != null)
                {
                    FrameAdditionCurrency.Value = new ActionResult(BaseDetail["UserCurrency"].ToString());
                }
                FrameAdditionCurrency.AddAttribute(ItemAttribute.Text, "Title");
                FrameAdditionCurrency.AddAttribute(ItemAttribute.Value, "Id");
                FrameAdditionCurrency.AddAttribute(ItemAttribute.EmptyItem, "true");
                FrameAdditionCurrency.AddAttribute(ItemAttribute.EmptyText, "");
                FrameAdditionCurrency.AddAttribute(ItemAttribute.EmptyValue, "0");
                FrameAdditionCurrency.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // The calendar type list comes from CalendarTypes and follows the same empty-item
                // convention as language, zone, country and currency.
                AdvObjectItem FrameAdditionDateType = AdditionFrame.Items.Add("UserCalendarType", ComponentType.Select);
                FrameAdditionDateType.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
                FrameAdditionDateType.Data = CalendarTypes.ToData(User, RunOption);
                if (BaseDetail["UserCalendarType"] != null)
                {
                    FrameAdditionDateType.Value = new ActionResult(BaseDetail["UserCalendarType"].ToString());
                }
                FrameAdditionDateType.AddAttribute(ItemAttribute.Text, "Title");
                FrameAdditionDateType.AddAttribute(ItemAttribute.Value, "Id");
                FrameAdditionDateType.AddAttribute(ItemAttribute.EmptyItem, "true");
                FrameAdditionDateType.AddAttribute(ItemAttribute.EmptyText, "");
                FrameAdditionDateType.AddAttribute(ItemAttribute.EmptyValue, "0");
                FrameAdditionDateType.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // Three confirmation checkboxes, 4 columns each, so they fill one row of 12.
                AdvObjectItem AdditionFrameUserConfirm = AdditionFrame.Items.Add("UserConfirm", ComponentType.CheckBox);
                AdditionFrameUserConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirmed));
                if (BaseDetail["UserConfirm"] != null)
                {
                    AdditionFrameUserConfirm.Value = new ActionResult(BaseDetail["UserConfirm"].ToString());
                }
                AdditionFrameUserConfirm.AddAttribute(ItemAttribute.ColumnNumber, 4);
                AdvObjectItem FrameAdditionConfirmEmail = AdditionFrame.Items.Add("UserConfirmEmail", ComponentType.CheckBox);
                FrameAdditionConfirmEmail.Title = new AdvObjectPart(User.Title(Titles.ConfirmedEmail));
                if (BaseDetail["UserConfirmEmail"] != null)
                {
                    FrameAdditionConfirmEmail.Value = new ActionResult(BaseDetail["UserConfirmEmail"].ToString());
                }
                FrameAdditionConfirmEmail.AddAttribute(ItemAttribute.ColumnNumber, 4);
                AdvObjectItem FrameAdditionConfirmMobile = AdditionFrame.Items.Add("UserConfirmMobile", ComponentType.CheckBox);
                FrameAdditionConfirmMobile.Title = new AdvObjectPart(User.Title(Titles.ConfirmedMobile));
                if (BaseDetail["UserConfirmMobile"] != null)
                {
                    FrameAdditionConfirmMobile.Value = new ActionResult(BaseDetail["UserConfirmMobile"].ToString());
                }
                FrameAdditionConfirmMobile.AddAttribute(ItemAttribute.ColumnNumber, 4);
                // The free note spans the full width and takes up to 250 characters.
                AdvObjectItem Note = AdditionFrame.Items.Add("UserNote", ComponentType.TextBox);
                Note.Title = new AdvObjectPart(User.Title(Titles.Column7));
                if (BaseDetail["UserNote"] != null)
                {
                    Note.Value = new ActionResult(BaseDetail["UserNote"].ToString());
                }
                Note.ItemMaxLength = 250;
                Note.AddAttribute(ItemAttribute.ColumnNumber, 12);
                AdvObjectItem Right = Form.Items.Add("Right", ComponentType.Division, HtmlDivisionType.Division);
                Right.Items = new AdvObjectItems();
                Right.AddAttribute(ItemAttribute.ColumnNumber, 4);
                // The profile image uploader sits alone in the right column; its stored value is
                // limited to 150 characters.
                AdvObjectItem ImgProfile = Right.Items.Add("UserImg", ComponentType.Image, HtmlImageType.Upload);
                ImgProfile.Title = new AdvObjectPart(User.Title(Titles.SelectImage));
                if (BaseDetail["UserImg"] != null)
                {
                    ImgProfile.Value = new ActionResult(BaseDetail["UserImg"].ToString());
                }
                ImgProfile.ItemMaxLength = 150;
                ImgProfile.AddAttribute(ItemAttribute.ColumnNumber, 6);
                // Save submits the whole form with action /save/ and loads the reply into
                // divUserMessage by ajax, so the form stays on screen and can be corrected after
                // an error.
                AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                Save.Action = new ActionResult("/save/");
                Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                Save.Class.Append(PlatformClass.ButtonLink);
                Save.Class.Append(PlatformClass.right);
                Save.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                Save.AddAttribute(ItemAttribute.AjaxId, "divUserMessage");
                AdvObjectItem divMessage = Form.Items.Add("divUserMessage", ComponentType.Division);
                // BaseDetail is also the value list for compiling, the same JsonList used to
                // prefill the fields.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
            }
        }

        /// <summary>
        /// Insert New User
        /// </summary>
        private static ActionResult InsertUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Insert requires Insert access. Without it, the access page is shown with this route
            // and a copy of the request parameters.
            if (!RunOption.CheckAccess(User, AccessRole.Insert))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Form, Titles.Access, Messages.AccessInsert, BaseUrl, BaseUrl + "/insert/", new Parameters(BaseDetail));
            }
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The form body is UserForm over the request values, so values passed in the query
                // string prefill the new user.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Insert), UserForm(User, RunOption, BaseDetail.GetList()), "user", "", "", PageLinks, BaseDetail);
            }
        }

        /// <summary>
        /// Edit Selected User
        /// </summary>
        private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            // Editing requires Edit access. The row is loaded by UserHandler.Load from the request
            // values; the UserId argument is used only for the Back and Base links.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Form, Titles.Access, Messages.AccessEdit, "/admin/business/edit/", "/admin/business/", BaseDetail);
            }
            using (AdvData Data = UserHandler.Load(User, RunOption, BaseDetail.GetList()))
            {
                // When no row is read, the SqlResult from the load is shown as the error instead
                // of a form.
                if (Data.Read())
                {
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?userId=" + UserId.ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // The second link opens BaseUser, the login type page for this user.
                        Back = PageLinks.Items.Add("Base", ComponentType.Button, HtmlButtonType.Link);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/base/?userId=" + UserId.ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.AuthenticationSettings));
                        Back.Image = new AdvObjectImage("Base.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.Insert), UserForm(User, RunOption, Data.RowToDetail()), "user", "", "", PageLinks, BaseDetail);
                    }
                }
                else
                {
                    return UltraPage.ShowError(User, RunOption, new ActionMessage(Data.SqlResult));
                }
            }
        }

        /// <summary>
        /// Shows and saves one user's login type. A nested /base/save/ request goes to
        /// SaveBaseUser; any other request reads the user row and draws a one-field form.
        /// </summary>
        private static ActionResult BaseUser(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/base/");
            if (ActionType == "save")
            {
                return SaveBaseUser(User, RunOption, BaseDetail);
            }
            using (SqlOption Option = new SqlOption(SqlSource.DataBase))
            {
                // The query takes the first row for this UserId that is not deleted and has
                // UserModel 1. UserId is the int parsed in Draw and is written into the text as a
                // number.
                using (JsonList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Users where (UserId=" + UserId.ToString() + ")and(Deleted = 0)and(UserModel=1)").ToDetailByRead())
                {
                    // No match, including a deleted user or one with another UserModel, gives a
                    // warning with a link back to the user summary.
                    if (Detail.Count == 0)
                    {
                        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            PageLink.Items = new AdvObjectItems();
                            AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=" + UserId.ToString());
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                            return UltraPage.ShowWarning(User, RunOption, "", "User.png", Titles.User, Messages.NoRows, new System.Enum[] { Suggestions.Appear }, "", "", PageLink, BaseDetail);
                        }
                    }
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();
                        AdvObjectItem Box = Page.Items.Add("Form", ComponentType.Form);
                        Box.Items = new AdvObjectItems();
                        Box.Action = User.CreateUrl(RunOption, BaseUrl, "/base/");
                        Box.AddAttribute(ItemAttribute.FormReplace, true);
                        Box.Class.Append(PlatformClass.FormFlat);
                        AdvObjectItem BoxItem = Box.Items.Add("UserId", ComponentType.HiddenKey);
                        BoxItem.Value = new ActionResult(UserId.ToString());
                        // The LoginType select lists the LoginType enum through UltraData.Create
                        // and is preselected from the row's value.
                        AdvObjectItem Detail1 = Box.Items.Add("LoginType", ComponentType.Select);
                        Detail1.Title = new AdvObjectPart(User.Title(Titles.Type));
                        if (Detail["LoginType"] != null)
                        {
                            Detail1.Value = new ActionResult(Detail["LoginType"].ToString());
                        }
                        Detail1.Data = UltraData.Create(User, RunOption, typeof(LoginType));
                        // Save posts to /base/ with action /save/, which Draw routes back here and
                        // from here to SaveBaseUser.
                        AdvObjectItem Detail2 = Box.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                        Detail2.Title = new AdvObjectPart(User.Title(Titles.Save));
                        Detail2.Action = new ActionResult("/save/");
                        Detail2.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                        Detail2.AddAttribute(ItemAttribute.AjaxId, "divUserMessage");
                        AdvObjectItem divMessage = Box.Items.Add("divUserMessage", ComponentType.Division);
                        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            PageLink.Items = new AdvObjectItems();
                            AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?UserId=" + UserId.ToString());
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // The page body is compiled here, inside both using blocks, so the
                            // form and links tree are still alive when ShowPage builds the result.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/base/", User.Title(Titles.User), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "user", "", "", "", PageLink, BaseDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the login type chosen on the BaseUser form. Both UserId and LoginType must be
        /// present; otherwise a warning shows the missing-key note from CheckParam.
        /// </summary>
        private static ActionResult SaveBaseUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "UserId", "LoginType" }, out ActionMessage Result))
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, Titles.User, Messages.ErrorParameters, Result.Note.ToString());
            }
            using (JsonList Parameters = new JsonArray())
            {
                // UserId goes as FieldType.Default and LoginType as Numeric. Only these two fields
                // are sent, so UpdateUser changes just LoginType for that user.
                Parameters.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Default);
                Parameters.Add("LoginType", BaseDetail["LoginType"].ToString(), FieldType.Numeric);
                using (SqlResult SqlResult = UserHandler.UpdateUser(User, RunOption, Parameters))
                {
                    // On success an Edit log entry is written for the user. The reply is the
                    // notice followed by a script that opens the user's summary.
                    if (SqlResult.ResultType == ResultType.Successful)
                    {
                        using (JsonList Parameter = new JsonArray())
                        {
                            Parameter.Add("UserId", BaseDetail["UserId"].ToString());
                            Parameter.Add("LogTypeId", ((int)UserLogType.Edit).ToString());
                            // UserLog
                            UserLogHandler.SaveUserLog(User, RunOption, Parameter);
                        }
                        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + BaseDetail["UserId"].ToString()), ""));
                    }
                    else
                    {
                        // A failed update reports the SqlResult through the ErrorUpdateFor notice
                        // and writes no log entry.
                        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a user in two steps. Without Confirm it shows the user's details and a Delete
        /// button; that button calls back with Confirm=True and the UserId, and that second request
        /// does the deletion.
        /// </summary>
        private static ActionResult DeleteUser(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Delete))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Form, Titles.Access, Messages.AccessDelete, BaseUrl, BaseUrl + "/delete/", BaseDetail);
            }

            // Two accounts are never deleted here: the default administrator, matched by UserName,
            // and the caller's own account. Each refusal writes a warning log naming the caller
            // before showing its note. If UserHandler.Get returns null, the ?. makes the name null
            // and this check does not refuse.
            if (UserHandler.Get(User, RunOption, UserId)?.UserName == Application.DefaultAdministrator)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.MissKey, Application.Title(Titles.Remove), Application.Message(Messages.AccessDelete), "User:" + User.UserName);
                return UltraPage.ShowNote(User, RunOption, ResultType.NoRows, User.Title(Titles.Remove), User.Message(Messages.DeleteAdministratorForbidden), "", "", "");
            }
            // Self-deletion is refused by comparing the caller's UserId with the target.
            if (User.UserId == UserId)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.MissKey, Application.Title(Titles.Remove), Application.Message(Messages.AccessDelete), "User:" + User.UserName);
                return UltraPage.ShowNote(User, RunOption, ResultType.NoRows, User.Title(Titles.Remove), User.Message(Messages.DeleteYourselfForbidden), "", "", "");
            }
            if (BaseDetail["Confirm"] != null)
            {
                // The group id is read before anything is deleted, so the list can be reopened on
                // that group afterwards whichever way the confirm goes.
                string ParentId = UserHandler.Get(User, RunOption, UserId).ParentId.ToString();
                // Confirm is read through Code.CheckBoolean. A value it treats as false cancels: a
                // notice and the same redirect, with no deletion.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    // The Delete log entry is saved before UserHandler.Delete is called.
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", UserId);
                        Parameters.Add("LogTypeId", ((int)UserLogType.Delete).ToString());
                        UserLogHandler.SaveUserLog(User, RunOption, Parameters);
                    }
                    SqlResult SqlResult = UserHandler.Delete(User, RunOption, UserId);
                    if (SqlResult.ResultType == ResultType.Successful)
                    {
                        // Success chains three scripts: the notice, a page load of the list
                        // filtered by the old ParentId, and CloseDialog with -1.
                        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.DeleteComplete), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ParentId=" + ParentId), "").Append(JavaScript.CloseDialog("-1")));
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorUpdateFor), User.Message(Messages.ErrorDeleteFrom), "");
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.ConfirmQuestion), User.Message(Messages.Cancel), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ParentId=" + ParentId), "").Append(JavaScript.CloseDialog("-1")));
                }
            }
            // Confirmation view: the row is loaded by UserId and a name is looked up for its
            // ParentId. An unparseable ParentId leaves that name empty.
            using (JsonList Detail = UserHandler.GetData(User, RunOption, (long)UserId).ToDetailByRead())
            {
                string ParentName = string.Empty;
                if (int.TryParse(Detail["ParentId"].ToString(), out int ParentId))
                {
                    ParentName = UserHandler.GetName(User, RunOption, ParentId);
                }
                using (AdvObjectItem Box = new AdvObjectItem("Page", ComponentType.Paragraph))
                {
                    Box.Items = new AdvObjectItems();
                    AdvObjectItem Row = Box.Items.Add("ParentName", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                    Row.Value = new ActionResult(ParentName);
                    Row = Box.Items.Add("UserName", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.UserName));
                    if (Detail["UserName"] != null)
                    {
                        Row.Value = new ActionResult(Detail["UserName"].ToString());
                    }
                    Row = Box.Items.Add("FirstName", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                    if (Detail["FirstName"] != null)
                    {
                        Row.Value = new ActionResult(Detail["FirstName"].ToString());
                    }
                    Row = Box.Items.Add("LastName", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.LastName));
                    if (Detail["LastName"] != null)
                    {
                        Row.Value = new ActionResult(Detail["LastName"].ToString());
                    }
                    // Active is shown as a read-only checkbox, so the confirmation page cannot
                    // change it.
                    Row = Box.Items.Add("UserActive", ComponentType.CheckBox);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Column8));
                    Row.AddAttribute(ItemAttribute.Mode, HtmlCheckBoxType.CheckBoxReadOnly.ToString());
                    if (Detail["UserActive"] != null)
                    {
                        Row.Value = new ActionResult(Detail["UserActive"].ToString());
                    }
                    Row = Box.Items.Add("LoginMax", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.LoginMax));
                    if (Detail["LoginMax"] != null)
                    {
                        Row.Value = new ActionResult(Detail["LoginMax"].ToString());
                    }
                    Row = Box.Items.Add("UserNote", ComponentType.Information);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Column7));
                    if (Detail["UserNote"] != null)
                    {
                        Row.Value = new ActionResult(Detail["UserNote"].ToString());
                    }
                    AdvObjectItem Button = Box.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
                    Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Button.Class.Append(PlatformClass.ButtonLink);
                    Button.Class.Append(PlatformClass.warning);
                    // The button sends Confirm=True with the row's UserId. The reply loads into
                    // divDeleteUser below it, so the outcome scripts run without leaving the page.
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=True&UserId=[UserId]");
                    Button.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                    Button.AddAttribute(ItemAttribute.AjaxId, "divDeleteUser");
                    AdvObjectItem DivMessage = Box.Items.Add("divDeleteUser", ComponentType.Division);
                    // No links bar is passed here, unlike the other pages.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", User.Title(Titles.Delete), ElementCompiler.Compile(User, RunOption, Box, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", null, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Save User Row From Database.
        /// </summary>
        /// <param name="User">Source Handle User:<see cref="AdvUser"/>.</param>
        /// <param name="RunOption">Web Option By <see cref="Portal.RunOption"/>.</param>
        /// <param name="BaseDetail">Save Detail As <see cref="JsonDoc"/>.</param>
        /// <returns>An <see cref="ActionResult"/> .</returns>
        private static ActionResult SaveUser(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            // Saves a user in one of two modes. SpecialSave marks a one-field update of the
            // signed-in user's own row: the first key present among UserImg, UserEmail, UserMobile
            // and UserActive decides what is written, and any later ones are ignored. Without
            // SpecialSave this is the full form save, either insert or edit.
            if (BaseDetail["SpecialSave"] != null)
            {
                if (!RunOption.CheckAccess(User, AccessRole.Edit))
                {
                    // SpecialSave requires Edit access even though it only touches the caller's
                    // own row.
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "ManageUser", User.Title(Titles.Notification), User.Message(Messages.AccessEdit));
                }

                // Property Active
                if (BaseDetail["UserImg"] != null)
                {
                    using (JsonList Parameters = new JsonArray())
                    {
                        // The row updated is always User.UserId, the caller, never a UserId from
                        // BaseDetail.
                        Parameters.Add("UserId", User.UserId.ToString(), FieldType.Default);
                        Parameters.Add("UserImg", BaseDetail["UserImg"].ToString());
                        SqlResult SqlResult = UserHandler.UpdateUser(User, RunOption, Parameters);
                        if (SqlResult.ResultType == ResultType.Successful)
                        {
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                        }
                    }
                }
                else if (BaseDetail["UserEmail"] != null)
                {
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", User.UserId.ToString(), FieldType.Default);
                        Parameters.Add("UserEmail", BaseDetail["UserEmail"].ToString());
                        SqlResult SqlResult = UserHandler.UpdateUser(User, RunOption, Parameters);
                        if (SqlResult.ResultType == ResultType.Successful)
                        {
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                        }
                    }
                }
                else if (BaseDetail["UserMobile"] != null)
                {
                    // The mobile branch also writes FirstName and LastName, so those keys are
                    // expected with UserMobile.
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", User.UserId.ToString(), FieldType.Default);
                        Parameters.Add("FirstName", BaseDetail["FirstName"].ToString());
                        Parameters.Add("LastName", BaseDetail["LastName"].ToString());
                        Parameters.Add("UserMobile", BaseDetail["UserMobile"].ToString());
                        SqlResult SqlResult = UserHandler.UpdateUser(User, RunOption, Parameters);
                        if (SqlResult.ResultType == ResultType.Successful)
                        {
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                        }
                    }
                }
                else if (BaseDetail["UserActive"] != null)
                {
                    // A change of the active flag is logged as an Account entry before the update
                    // runs.
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", User.UserId.ToString());
                        Parameters.Add("LogTypeId", ((int)UserLogType.Account).ToString());
                        UserLogHandler.SaveUserLog(User, RunOption, Parameters);
                    }
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", User.UserId.ToString(), FieldType.Default);
                        Parameters.Add("UserActive", BaseDetail["UserActive"].ToString());
                        SqlResult SqlResult = UserHandler.UpdateUser(User, RunOption, Parameters);
                        if (SqlResult.ResultType == ResultType.Successful)
                        {
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                        }
                    }
                }
                else
                {
                    // SpecialSave with none of the four keys is answered with the save error
                    // notice.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorUpdateFor), User.Message(Messages.ErrorSaveFor), "");
                }
            }
            else
            {
                // Full save: a group is required, and the name sysadmin in any letter case is
                // refused. Both checks run before any access check.
                if (BaseDetail["ParentId"] == null)
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "SaveUser", User.Message(Messages.SelectGroup), "");
                }
                if (BaseDetail["UserName"].ToString().ToLower() == "sysadmin")
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "SaveUser", User.Message(Messages.CannotCreateAdministratorUser), "");
                }
                // Insert when UserId is missing, empty or -1, which is what a new form's hidden
                // field sends; Insert access is then required. Any other UserId is an edit and
                // needs Edit access.
                if (BaseDetail.IsNullOrEmpty("UserId") || BaseDetail["UserId"].ToString() == "-1")
                {
                    if (!RunOption.CheckAccess(User, AccessRole.Insert))
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "Insert", User.Title(Titles.Notification), User.Message(Messages.AccessInsert));
                    }
                    using (UserInfo UserInfo = new UserInfo(BaseDetail))
                    {
                        // CheckUser validates the UserInfo built from BaseDetail. On failure, its
                        // result type and localized message are returned as they are, with nothing
                        // saved.
                        if (!UserHandler.CheckUser(User, RunOption, UserInfo, out ActionMessage Message))
                        {
                            return new ActionResult(Message.ResultType, User.Message(Message.Message));
                        }
                        SqlResult SqlResult = UserHandler.Save(User, RunOption, UserInfo);
                        if (SqlResult.ResultType == ResultType.Successful)
                        {
                            using (JsonList Parameters = new JsonArray())
                            {
                                // The insert log uses the new id that Save returned in ResultId.
                                Parameters.Add("UserId", SqlResult.ResultId);
                                Parameters.Add("LogTypeId", ((int)UserLogType.Insert).ToString());
                                UserLogHandler.SaveUserLog(User, RunOption, Parameters);
                            }
                        }
                        // An unsuccessful insert gets the generic save error notice rather than
                        // the SqlResult details.
                        if (SqlResult.ResultType != ResultType.Successful)
                        {
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorUpdateFor), User.Message(Messages.ErrorSaveFor), "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + SqlResult.ToString()), ""));
                        }
                    }
                }
                else
                {
                    if (!RunOption.CheckAccess(User, AccessRole.Edit))
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "Edit", User.Title(Titles.Notification), User.Message(Messages.AccessEdit));
                    }
                    // If UserId does not parse, it stays 0, and 0 is used for the log entry and
                    // the summary link. The save itself uses UserInfo built from BaseDetail.
                    long.TryParse(BaseDetail["UserId"].ToString(), out long UserId);
                    SqlResult SqlResult = UserHandler.Save(User, RunOption, new UserInfo(BaseDetail));
                    if (SqlResult.ResultType == ResultType.Successful)
                    {
                        using (JsonList Parameters = new JsonArray())
                        {
                            Parameters.Add("UserId", UserId);
                            Parameters.Add("LogTypeId", ((int)UserLogType.Edit).ToString());
                            UserLogHandler.SaveUserLog(User, RunOption, Parameters);
                        }
                    }
                    // A failed edit reports the SqlResult through the ErrorUpdateFor notice and
                    // writes no log entry.
                    if (SqlResult.ResultType != ResultType.Successful)
                    {
                        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + UserId.ToString()), ""));
                    }
                }
            }
        }

        /// <summary>
        /// Password for Selected User, work only for Programmer and User <see cref="AdvanceUser.UserName"/> in <see cref="ApplicationPolicy.DefaultAdminGroup"/>.
        /// </summary>
        private static ActionResult Password(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
        {
            // Shows and applies a password change for one user and requires Edit access. The form
            // and the update share this route: without Confirm the form is drawn; the submit adds
            // confirm=true and performs the update.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "ManageUser", User.Title(Titles.Notification), User.Message(Messages.AccessEdit));
            }
            using (AdvData Data = UserHandler.GetData(User, RunOption, UserId))
            {
                if (Data.Read())
                {
                    // The default administrator account, matched by UserName in any case, can be
                    // changed only by an administrator.
                    if (Data["UserName"].ToString().ToLower() == Application.DefaultAdministrator.ToLower() && !User.IsAdministrator)
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.MissKey, Titles.Password, Messages.ErrorRequirmentFor, User.Message(Messages.ErrorAdministratorUser));
                    }

                    // Any user in the default admin group, matched by group name in any case, can
                    // be changed only by a caller who is in the admin group.
                    if (Data["ParentName"].ToString().ToLower() == Application.DefaultAdminGroup.ToLower() && !User.IsAdminGroup)
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.MissKey, Titles.Password, Messages.ErrorRequirmentFor, User.Message(Messages.ErrorAdministratorUser));
                    }
                    // The form shows the user read-only and asks for one required password field.
                    if (BaseDetail["Confirm"] == null)
                    {
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            Page.Items = new AdvObjectItems();
                            AdvObjectItem Box = Page.Items.Add("Form", ComponentType.Form);
                            Box.Items = new AdvObjectItems();
                            Box.Action = User.CreateUrl(RunOption, BaseUrl, "/password/");
                            Box.AddAttribute(ItemAttribute.FormReplace, true);
                            Box.Class.Append(PlatformClass.FormFlat);
                            AdvObjectItem BoxItem = Box.Items.Add("UserId", ComponentType.HiddenKey);
                            BoxItem.Value = new ActionResult(Data["UserId"].ToString());
                            AdvObjectItem Detail = Box.Items.Add("UserActive", ComponentType.CheckBox, HtmlCheckBoxType.CheckBoxReadOnly);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Column8));
                            if (Data["UserActive"] != null)
                            {
                                Detail.Value = new ActionResult(Data["UserActive"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            Detail = Box.Items.Add("UserName", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.UserName));
                            if (Data["UserName"] != null)
                            {
                                Detail.Value = new ActionResult(Data["UserName"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            Detail = Box.Items.Add("FirstName", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                            if (Data["FirstName"] != null)
                            {
                                Detail.Value = new ActionResult(Data["FirstName"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            Detail = Box.Items.Add("LastName", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.LastName));
                            if (Data["LastName"] != null)
                            {
                                Detail.Value = new ActionResult(Data["LastName"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            Detail = Box.Items.Add("UserEmail", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Email));
                            if (Data["UserEmail"] != null)
                            {
                                Detail.Value = new ActionResult(Data["UserEmail"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            Detail = Box.Items.Add("UserMobile", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            if (Data["UserMobile"] != null)
                            {
                                Detail.Value = new ActionResult(Data["UserMobile"].ToString());
                            }
                            Detail.AddAttribute(ItemAttribute.ColumnNumber, 6);
                            // The picture shows the stored image path of the user, if any.
                            Detail = Box.Items.Add("UserImg", ComponentType.Picture);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.SelectImage));
                            if (Data["UserImg"] != null)
                            {
                                Detail.Image = new AdvObjectImage(Data["UserImg"].ToString());
                            }
                            Detail = Box.Items.Add("UserNote", ComponentType.Information);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Column7));
                            if (Data["UserNote"] != null)
                            {
                                Detail.Value = new ActionResult(Data["UserNote"].ToString());
                            }
                            Detail = Box.Items.Add("UserPass", ComponentType.Text, HtmlTextType.Password);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Password));
                            Detail.ItemIsRequired = true;
                            Detail = Box.Items.Add("UserSave", ComponentType.Button, HtmlButtonType.Submit);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Change));
                            // The submit action /?confirm=true makes the next request skip the
                            // form branch and reach the update below; its reply loads into
                            // divPasswordChange.
                            Detail.Action = new ActionResult("/?confirm=true");
                            Detail.Class.Append(PlatformClass.ButtonLink);
                            Detail.Class.Append("sp-btn-password");
                            Detail.AddAttribute(ItemAttribute.AjaxId, "divPasswordChange");
                            Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                            AdvObjectItem divMessage = Box.Items.Add("divPasswordChange", ComponentType.Division);
                            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                    using (JsonList Parameters = new JsonArray())
                    {
                        // UserId and UserPass come from the posted form and are passed to
                        // UpdatePassword as strings.
                        if (!BaseDetail.IsNullOrEmpty("UserId"))
                        {
                            SqlResult SqlResult = UserHandler.UpdatePassword(User, RunOption, BaseDetail["UserId"].ToString(), BaseDetail["UserPass"].ToString());
                            if (SqlResult.ResultType == ResultType.Successful)
                            {
                                // On success the dialog is closed first, then the done notice is
                                // shown.
                                return JavaScript.CloseDialog("-1").Append(JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.PasswordChangeDone), ""));
                            }
                            else
                            {
                                return new ActionResult(User.Message(Messages.ErrorSaveFor) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorUpdateFor), User.Message(Messages.ErrorAdministratorUser), ""));
                            }
                        }
                        else
                        {
                            return new ActionResult(User.Message(Messages.ErrorSaveFor) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorUpdateFor), User.Message(Messages.NoUserId), ""));
                        }
                    }
                }
                // Reached only when no user row was read for the requested UserId.
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, Titles.Password, Messages.NoRows, "User Id" + BaseDetail["UserId"].ToString());
            }
        }

        /// <summary>
        /// Show Information for Selected User. work only for Users by same <see cref="AdvanceUser.ParentId"/>.
        /// </summary>
        private static ActionResult Information(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Shows the signed-in user's name, email and last login through [User.Field]
            // placeholders, so no user needs to be selected.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Paragraph))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-p-flat");
                AdvObjectItem Detail = Page.Items.Add("UserName", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserName));
                Detail.Value = new ActionResult("[User.FirstName][User.LastName]");
                Detail = Page.Items.Add("UserEmail", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Column1));
                Detail.Value = new ActionResult("[User.UserEmail]");
                Detail = Page.Items.Add("LastLogin", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.LastLogin));
                Detail.Value = new ActionResult("[User.LastLogin]");
                // This page is compiled with its own DrawOption of DrawType.NoDatabase instead of
                // RunOption.DrawOption.
                using (DrawOption Option = new DrawOption(DrawType.NoDatabase))
                {
                    return ElementCompiler.Compile(User, RunOption, Page, Option, BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Change To User Only Administrator can change to User.
        /// </summary>
        private static ActionResult ChangeUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Makes the current session act as another user. Only callers with IsAdministrator get
            // past this check.
            if (!User.IsAdministrator)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.MissKey, "ChangeUser", ResultType.AccessDenied.ToString(), "Not Authority");
            }
            // A missing or non-int UserId, or a user that cannot be read, falls through to the
            // final line and returns an empty successful result.
            if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out int ToUserId))
            {
                using (AdvData Data = UserHandler.GetData(User, RunOption, ToUserId))
                {
                    if (Data.Read())
                    {
                        // The switch is logged with the target name before the active and group
                        // checks, so refused switches are logged too.
                        Application.Savelog(User, RunOption, LogType.Information, ResultType.MissKey, "ChangeUser", "New User:" + Data["UserName"].ToString(), "");
                        // An inactive target is refused when its UserActive text is false in any
                        // case.
                        if (Data["UserActive"].ToString().ToLower() == "false")
                        {
                            return new ActionResult(User.Message(Messages.ErrorNotActiveUser));
                        }
                        // A null or empty group name stops the switch with GroupNotFound.
                        string GroupName = Data["ParentName"] == null ? "" : Data["ParentName"].ToString();
                        if (string.IsNullOrEmpty(GroupName))
                        {
                            return new ActionResult(User.Message(Messages.GroupNotFound));
                        }
                        // The group id comes from ParentId. If it is not a long, the switch stops
                        // with InvalidGroup.
                        if (long.TryParse(Data["ParentId"].ToString(), out long GroupId))
                        {
                            // SetUser switches to the target's id, group and row details, and it
                            // runs before the group and program checks below. Settings are then
                            // cleared and refilled with one entry per column of the target row,
                            // using the column name as the key.
                            User.SetUser(ToUserId, GroupId, GroupName, true, true,Data.RowToDetail());
                            if (User.Settings != null)
                            {
                                User.Settings.Clear();
                            }
                            for (int Index = 0; Index < Data.Columns.Count; Index++)
                            {
                                User.AddSettings(Data.Columns[Index], Data[Index].ToString());
                            }
                            // The group is looked up by name in the business groups, and its
                            // default program is resolved for the user's ProgramId.
                            UserGroup Group = User.Business(RunOption).Groups[GroupName];
                            if (Group != null)
                            {
                                ProgramBase Program = UserHandler.GetDefaultProgram(User, RunOption, Group, User.ProgramId, out ActionMessage Message);
                                // Without a program, Normal and Page requests get a full
                                // ProgramNotFound note, and other request types get the plain
                                // message.
                                if (Program == null)
                                {
                                    if (RunOption.ActType == ActType.Normal || RunOption.ActType == ActType.Page)
                                    {
                                        return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.ProgramNotFound, Message.Message, new System.Enum[] { Suggestions.Back }, "", "");
                                    }
                                    return new ActionResult(User.Message(Message.Message));
                                }
                                // SetBegin prepares the session for the resolved program and
                                // group; if it fails, its message is returned.
                                if (!User.SetBegin(RunOption, Program, Group, out ActionMessage BeginMessage))
                                {
                                    return new ActionResult(User.Message(BeginMessage.Message));
                                }
                                // After a complete switch the browser is redirected to the current
                                // host, so the next request runs as the new user.
                                return UltraPage.ShowRedirect(User, RunOption, Titles.ChangeUser, Messages.ViewComplete, User.CurrentHost(RunOption), BaseDetail);
                            }
                            // A group name missing from the business groups ends with
                            // GroupNotFound.
                            return new ActionResult(User.Message(Messages.GroupNotFound));
                        }
                        return new ActionResult(User.Message(Messages.InvalidGroup));
                    }
                }
            }
            return new ActionResult(ResultType.Successful);
        }

        /// <summary>
        /// Online User Status and
        /// <para>List of Blocked By <see cref="ApplicationPolicy.IpDenyCount"/>.</para>
        /// </summary>
        private static ActionResult OnlineUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Builds three tabs: online users, guest IP addresses and blocked IP addresses. Each
            // grid is compiled on its own and stored as its tab's value. The tab set is then
            // compiled into Result and wrapped in a page with a back link.
            ActionResult Result = new ActionResult(ResultType.Successful);
            using (AdvObjectItem TabSection = new AdvObjectItem("TabList", ComponentType.Tab))
            {
                TabSection.Items = new AdvObjectItems();
                AdvObjectItem TabItem = TabSection.Items.Add("Online", ComponentType.TabPage);
                TabItem.Title = new AdvObjectPart(User.Title(Titles.Online));
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    // Online rows come from UserHandler.LoadOnline, and both date columns are
                    // typed DateTime for display.
                    Grid.Data = UserHandler.LoadOnline(User, RunOption);
                    AdvObjectItem Item = Grid.Items.Add("Index", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.RowIndex));
                    Item = Grid.Items.Add("UserName", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                    Item = Grid.Items.Add("UserOnline", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Online));
                    Item.FieldType = FieldType.DateTime;
                    Item = Grid.Items.Add("LoginDate", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.LastLogin));
                    Item.FieldType = FieldType.DateTime;
                    TabItem.Value = ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                }
                AdvObjectItem TabItem1 = TabSection.Items.Add("Guest", ComponentType.TabPage);
                TabItem1.Title = new AdvObjectPart(User.Title(Titles.Guest));
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    // Guest and blocked rows come from AntiDos. Their Count column reuses the
                    // LoginMax title.
                    Grid.Data = AntiDos.IpAddress(User, RunOption);
                    AdvObjectItem Item = Grid.Items.Add("Index", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.RowIndex));
                    Item = Grid.Items.Add("IpAddress", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Ip));
                    Item = Grid.Items.Add("Count", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.LoginMax));
                    TabItem1.Value = ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                }
                AdvObjectItem TabItem2 = TabSection.Items.Add("Block", ComponentType.TabPage);
                TabItem2.Title = new AdvObjectPart(User.Title(Titles.Block));
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = AntiDos.IpBlocked(User, RunOption);
                    AdvObjectItem Item = Grid.Items.Add("Index", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.RowIndex));
                    Item = Grid.Items.Add("IpAddress", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Ip));
                    Item = Grid.Items.Add("Count", ComponentType.Information);
                    Item.Title = new AdvObjectPart(User.Title(Titles.LoginMax));
                    TabItem2.Value = ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                }
                // Result starts as an empty successful result, and the compiled tabs are appended
                // to it as the page body.
                Result.Append(ElementCompiler.Compile(User, RunOption, TabSection, RunOption.DrawOption, BaseDetail.GetList()));
            }
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/online/", User.Title(Titles.OnlineUsers), Result, "ManageUser", "", "", "", PageLinks, BaseDetail);
            }
        }

        /// <summary>
        /// Quick Summary
        /// </summary>
        private static ActionResult QuickUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns a compact profile of one user for the grid's row click. A missing UserId
            // gives a warning. A non-numeric one is logged and gets the not-found warning.
            if (BaseDetail["UserId"] == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "QuickUser", User.Message(Messages.NoUser), User.Message(Messages.NoUser) + "Base Parameter userId");
            }
            if (long.TryParse(BaseDetail["UserId"].ToString(), out long UserId))
            {
                using (AdvData Data = UserHandler.GetData(User, RunOption, UserId))
                {
                    if (Data.Read())
                    {
                        using (AdvObjectItem Detail = new AdvObjectItem("Page", ComponentType.Paragraph))
                        {
                            Detail.Items = new AdvObjectItems();
                            AdvObjectItem Detail1 = Detail.Items.Add("Icon", ComponentType.Picture);
                            // The stored image is used only if the program's file store has that
                            // file; otherwise the default profile icon is shown.
                            if (Data["UserImg"] != null && (User.Program(RunOption).Files.Exists(User, RunOption, Data["UserImg"].ToString())))
                            {
                                Detail1.Image = new AdvObjectImage(Data["UserImg"].ToString());
                            }
                            else
                            {
                                Detail1.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/01.png"));
                            }
                            Detail1 = Detail.Items.Add("UserName", ComponentType.Information);
                            Detail1.Title = new AdvObjectPart(User.Title(Titles.UserName));
                            if (Data["UserName"] != null)
                            {
                                Detail1.Value = new ActionResult(Data["UserName"].ToString());
                            }
                            AdvObjectItem Detail2 = Detail.Items.Add("FirstName", ComponentType.Information);
                            Detail2.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                            if (Data["FirstName"] != null)
                            {
                                Detail2.Value = new ActionResult(Data["FirstName"].ToString());
                            }
                            AdvObjectItem Detail3 = Detail.Items.Add("LastName", ComponentType.Information);
                            Detail3.Title = new AdvObjectPart(User.Title(Titles.LastName));
                            if (Data["LastName"] != null)
                            {
                                Detail3.Value = new ActionResult(Data["LastName"].ToString());
                            }
                            AdvObjectItem Detail4 = Detail.Items.Add("UserMobile", ComponentType.Information);
                            Detail4.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            if (Data["UserMobile"] != null)
                            {
                                Detail4.Value = new ActionResult(Data["UserMobile"].ToString());
                            }
                            AdvObjectItem Detail5 = Detail.Items.Add("UserEmail", ComponentType.Information);
                            Detail5.Title = new AdvObjectPart(User.Title(Titles.UserEmail));
                            if (Data["UserEmail"] != null)
                            {
                                Detail5.Value = new ActionResult(Data["UserEmail"].ToString());
                            }
                            AdvObjectItem Detail6 = Detail.Items.Add("UserActive", ComponentType.Information);
                            Detail6.Title = new AdvObjectPart(User.Title(Titles.Active));
                            if (Data["UserActive"] != null)
                            {
                                Detail6.Value = new ActionResult(Data["UserActive"].ToString());
                            }
                            AdvObjectItem Detail7 = Detail.Items.Add("UserZone", ComponentType.Information);
                            Detail7.Title = new AdvObjectPart(User.Title(Titles.Zone));
                            if (Data["UserZone"] != null)
                            {
                                Detail7.Value = new ActionResult(Data["UserZone"].ToString());
                            }
                            AdvObjectItem Detail8 = Detail.Items.Add("UserCalendarType", ComponentType.Information);
                            Detail8.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
                            if (Data["UserCalendarType"] != null)
                            {
                                Detail8.Value = new ActionResult(Data["UserCalendarType"].ToString());
                            }
                            AdvObjectItem Detail9 = Detail.Items.Add("UserCountry", ComponentType.Information);
                            Detail9.Title = new AdvObjectPart(User.Title(Titles.Country));
                            if (Data["UserCountry"] != null)
                            {
                                Detail9.Value = new ActionResult(Data["UserCountry"].ToString());
                            }
                            AdvObjectItem Detail10 = Detail.Items.Add("UserCurrency", ComponentType.Information);
                            Detail10.Title = new AdvObjectPart(User.Title(Titles.Currency));
                            if (Data["UserCurrency"] != null)
                            {
                                Detail10.Value = new ActionResult(Data["UserCurrency"].ToString());
                            }
                            AdvObjectItem Detail11 = Detail.Items.Add("ParentName", ComponentType.Information);
                            Detail11.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                            if (Data["ParentName"] != null)
                            {
                                Detail11.Value = new ActionResult(Data["ParentName"].ToString());
                            }
                            AdvObjectItem Detail12 = Detail.Items.Add("LoginDate", ComponentType.Information);
                            Detail12.Title = new AdvObjectPart(User.Title(Titles.LastLogin));
                            if (Data["LoginDate"] != null)
                            {
                                Detail12.Value = new ActionResult(Data["LoginDate"].ToString());
                            }
                            AdvObjectItem Detail13 = Detail.Items.Add("LoginAddress", ComponentType.Information);
                            Detail13.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
                            if (Data["LoginAddress"] != null)
                            {
                                Detail13.Value = new ActionResult(Data["LoginAddress"].ToString());
                            }
                            AdvObjectItem Detail14 = Detail.Items.Add("LoginStatus", ComponentType.Information);
                            Detail14.Title = new AdvObjectPart(User.Title(Titles.Column5));
                            if (Data["LoginStatus"] != null)
                            {
                                Detail14.Value = new ActionResult(Data["LoginStatus"].ToString());
                            }
                            AdvObjectItem Detail15 = Detail.Items.Add("LoginMax", ComponentType.Information);
                            Detail15.Title = new AdvObjectPart(User.Title(Titles.LoginMax));
                            if (Data["LoginMax"] != null)
                            {
                                Detail15.Value = new ActionResult(Data["LoginMax"].ToString());
                            }
                            AdvObjectItem Detail16 = Detail.Items.Add("UserOnline", ComponentType.Information);
                            Detail16.Title = new AdvObjectPart(User.Title(Titles.Online));
                            if (Data["UserOnline"] != null)
                            {
                                Detail16.Value = new ActionResult(Data["UserOnline"].ToString());
                            }
                            // The profile is returned as a compiled fragment, not wrapped in a
                            // page, because it is loaded into the grid.
                            return ElementCompiler.Compile(User, RunOption, Detail, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                    else
                    {
                        // No row for a valid id: the id is logged and the not-found warning is
                        // returned.
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.MissKey, "QuickUser", User.Message(Messages.NoRows), User.Message(Messages.NoRows) + ":" + UserId.ToString());
                        return UltraPage.ShowWarning(User, RunOption, "/user/quick/", "User.png", Titles.User, Messages.NoUserFound, new System.Enum[] { Suggestions.Appear }, "", "", null, BaseDetail);
                    }
                }
            }
            else
            {
                // Here TryParse failed, so UserId is 0 and the log reads NoRows:0.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.MissKey, "QuickUser", User.Message(Messages.NoRows), User.Message(Messages.NoRows) + ":" + UserId.ToString());
                return UltraPage.ShowWarning(User, RunOption, "/user/quick/", "User.png", Titles.User, Messages.NoUserFound, new System.Enum[] { Suggestions.Appear }, "", "", null, BaseDetail);
            }
        }

        /// <summary>
        /// Get Details for Some Section in .
        /// </summary>
        public static AdvData SummaryDetail(AdvUser User, RunOption RunOption, SmartPlatform.Ultra UltraSection, AdvDataRow ParentData, JsonList BaseDetail)
        {
            // Supplies data for named sections of the user summary. logs returns the user's log
            // entries and group returns the user's groups; names match in any case, and any other
            // section gets null. ParentData must hold UserId.
            string UserId = ParentData["UserId"].ToString();
            if (UltraSection.Name.ToLower() == "logs")
            {
                return UserLogHandler.GetLogsByUserId(User, RunOption, UserId, ParentData, BaseDetail);
            }
            if (UltraSection.Name.ToLower() == "group")
            {
                return UserGroupHandler.Loads(User, RunOption, UserId);
            }
            return null;
        }

        /// <summary>
        /// Permission Rule Object for Selected User or group by <see cref="UserGroupHandler"/>.
        /// </summary>
        private static ActionResult RuleUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Permission Rule
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/rule/");
            // A nested /rule/save/ request, sent by a switch toggle, saves; any other request
            // shows the rules page.
            if (ActionType == "save")
            {
                return SaveRule(User, RunOption, BaseDetail);
            }
            using (AdvObjectItem TopLink = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                TopLink.Items = new AdvObjectItems();
                AdvObjectItem Back = TopLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The rules body is built by ShowUserRule and only placed in a page here.
                ActionResult Doc = ShowUserRule(User, RunOption, BaseDetail);
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/rule/", User.Title(Titles.Content), Doc, "Rule.png", "", "", "", TopLink, BaseDetail);
            }
        }

        /// <summary>
        /// Read Permission Rule.
        /// </summary>
        private static ActionResult ShowUserRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Reads the rules for a user or a group. If GroupId is present it wins over UserId and
            // is written back into BaseDetail as UserId, so the check below and the save links
            // treat a group id as the key.
            string UserId = "";
            if (BaseDetail["UserId"] != null)
            {
                UserId = BaseDetail["UserId"].ToString();
            }
            if (BaseDetail["GroupId"] != null)
            {
                UserId = BaseDetail["GroupId"].ToString();
                BaseDetail.AddReplace("UserId", UserId, FieldType.Text);
            }
            // If neither key is present, a note asks the user to select a group, with CheckParam's
            // detail appended.
            if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "UserId" }, out ActionMessage Result))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.NoRows, User.Title(Titles.Message), User.Message(Messages.SelectGroup) + Result.Note.ToString(), "", "", "");
            }
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                // Program Object Table.
                string Where = "and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(ObjectId=0)";
                // Where limits both queries to the current program and ObjectId 0. ProgramData
                // holds every rule defined for the program; Data holds only the rules stored for
                // this key.
                using (AdvData ProgramData = ObjectRuleHandler.LoadsByQuery(User, RunOption, Where))
                {
                    using (AdvData Data = UserRuleHandler.Loads(User, RunOption, UserId, Where))
                    {
                        // Each stored rule replaces CanUse on the program rule with the same
                        // ObjectRuleId. Program rules with no stored entry keep the CanUse they
                        // were loaded with. Every stored row is compared with every program row.
                        while (Data.Read())
                        {
                            foreach (AdvDataRow Row in ProgramData)
                            {
                                if (Row["ObjectRuleId"] != null && Row["ObjectRuleId"].ToString() == Data["ObjectRuleId"].ToString())
                                {
                                    Row.AddReplace("CanUse", Data["CanUse"].ToString());
                                }
                            }
                        }
                        using (AdvObjectItem Frame = new AdvObjectItem("Rule", ComponentType.Section))
                        {
                            Frame.Items = new AdvObjectItems();
                            Frame.Data = ProgramData;
                            // One switch is drawn per program rule, named from its GroupId and
                            // ObjectRuleId and bound to CanUse in update mode, so each reflects
                            // the merged value.
                            AdvObjectItem Frame1 = Frame.Items.AddByDivision("Rule_[GroupId]_[ObjectRuleId]", ComponentType.CheckBox, "sp-c-2");
                            Frame1.AddAttribute(ItemAttribute.Mode, HtmlCheckBoxType.Switch.ToString());
                            Frame1.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                            Frame1.ItemMode = InputMode.Update;
                            Frame1.FieldName = "CanUse";
                            Frame1.Title = new AdvObjectPart("[RuleTitle]");
                            // Each toggle immediately runs the save route with the key, the rule
                            // id and the new checked state. Because BaseUrl ends with a slash the
                            // URL is /admin/user/rule/save/?UserId=..&ObjectRuleId=..&CanUse=true
                            // or false.
                            Frame1.Ultra = new HtmlUltra("change(run('" + BaseUrl + "rule/save/?UserId=[UserId]&ObjectRuleId=[ObjectRuleId]&CanUse='+this.checked));");
                            return ElementCompiler.Compile(User, RunOption, Frame, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save Permission Rule.
        /// </summary>
        private static ActionResult SaveRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Saves one toggled rule. It requires Edit access and hands the whole request (UserId,
            // ObjectRuleId and CanUse) to UserRuleHandler.Save.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "SaveRule", ResultType.UserAccess.ToString(), User.Message(Messages.AccessEdit));
            }
            SqlResult SqlResult = UserRuleHandler.Save(User, RunOption, BaseDetail);
            if (SqlResult.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Notification), User.Message(Messages.EditComplete), "");
            }
            else
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorUpdateFor, SqlResult);
            }
        }

        /// <summary>
        /// Lists the entries of Application.UserBlock. Each item's Name, its string form and its
        /// Title become the webLogId, BlockType and UserName of a row. When UserBlock is null the
        /// table stays empty.
        /// </summary>
        private static ActionResult BlockUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvData Data = new AdvData())
            {
                if (Application.UserBlock != null)
                {
                    foreach (JsonItem Item in Application.UserBlock)
                    {
                        AdvDataRow Row = new AdvDataRow();
                        Row.Add("webLogId", Item.Name);
                        Row.Add("BlockType", Item.ToString());
                        Row.Add("UserName", Item.Title);
                        Data.Table.Add(Row);
                    }
                }
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Detail = Page.Items.Add("Section", ComponentType.Section);
                    Detail.Items = new AdvObjectItems();
                    Detail.Data = Data;
                    // The Section repeats these three divisions for every row; the first one reads
                    // [WebLogId].
                    AdvObjectItem Detail1 = Detail.Items.Add("", ComponentType.Division);
                    Detail1.Value = new ActionResult("[WebLogId]");
                    Detail1 = Detail.Items.Add("UserName", ComponentType.Division);
                    Detail1.Value = new ActionResult("[UserName]");
                    Detail1 = Detail.Items.Add("BlockType", ComponentType.Division);
                    Detail1.Value = new ActionResult("[BlockType]");
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl);
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/block/", User.Title(Titles.Block), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// For Register Page to Insert User <see cref="Register"/>.
        /// </summary>
        private static ActionResult RegisterUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Creates a user from registration values and returns the new id as text, or -1 on any
            // failure. Every exception is caught, logged and turned into -1, so callers only ever
            // see the id string.
            try
            {
                // ParentId must parse as an int. A ParentId of 1 is refused with a log entry about
                // administrator creation.
                if (BaseDetail["ParentId"] == null || !int.TryParse(BaseDetail["ParentId"].ToString(), out int ParentId))
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.MissKey, Application.Title(Titles.Register), Application.Message(Messages.ErrorRegister), "Can not Set User Group");
                    return new ActionResult("-1");
                }
                if (ParentId == 1)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.MissKey, Application.Title(Titles.Register), Application.Message(Messages.ErrorRegister), "Can not Create Administrator User");
                    return new ActionResult("-1");
                }
                long UserId = -1;
                using (UserInfo UserInfo = new UserInfo())
                {
                    // The new user belongs to the caller's business only when IsCheckBusiness is
                    // set; otherwise BusinessId is 0.
                    if (Application.IsCheckBusiness)
                    {
                        UserInfo.BusinessId = User.Business(RunOption).BusinessId;
                    }
                    else
                    {
                        UserInfo.BusinessId = 0;
                    }
                    UserInfo.UserName = BaseDetail["UserName"].ToString();
                    UserInfo.ParentId = ParentId;
                    UserInfo.FirstName = BaseDetail["FirstName"].ToString();
                    UserInfo.LastName = BaseDetail["LastName"].ToString();
                    if (BaseDetail["UserClass"] != null && int.TryParse(BaseDetail["UserClass"].ToString(), out int UserClass))
                    {
                        UserInfo.UserClass = UserClass;
                    }
                    // Email is kept only if it contains @. Mobile is kept only if it parses as a
                    // number under the user's number format. Otherwise both stay unset, and no
                    // error is raised.
                    if (BaseDetail["UserEmail"] != null && BaseDetail["UserEmail"].ToString().Contains("@"))
                    {
                        UserInfo.UserEmail = BaseDetail["UserEmail"].ToString();
                    }
                    if (BaseDetail["UserMobile"] != null && AdvNumber.TryParse(User.NumberFormat(RunOption), BaseDetail["UserMobile"].ToString(), out float Num))
                    {
                        UserInfo.UserMobile = BaseDetail["UserMobile"].ToString();
                    }
                    // A missing UserActive makes the account inactive.
                    if (BaseDetail["UserActive"] != null)
                    {
                        UserInfo.UserActive = Code.CheckBoolean(BaseDetail["UserActive"].ToString());
                    }
                    else
                    {
                        UserInfo.UserActive = false;
                    }
                    // Fixed defaults: the unknown profile image, LoginMax 1000, a fresh GUID as
                    // SecurityCode, and the User model.
                    UserInfo.UserImage = User.GetIcon(RunOption, "/profile/unknown.jpg");
                    UserInfo.LoginMax = 1000;
                    UserInfo.SecurityCode = Code.GetGuid(0, "");
                    UserInfo.UserModel = UserType.User;
                    if (!UserHandler.CheckUser(User, RunOption, UserInfo, out ActionMessage Result))
                    {
                        return new ActionResult(Result.ResultType, User.Message(Result.Message));
                    }
                    // UserId stays -1 unless Save succeeds, and the steps below depend on that.
                    SqlResult SqlResult = UserHandler.Save(User, RunOption, UserInfo);
                    if (SqlResult.ResultType == ResultType.Successful)
                    {
                        UserId = SqlResult.ResultId;
                    }
                }
                // After a successful save, the new id is written into BaseDetail with source
                // Medium, the UserPass value is set through ChangePassword, and an Insert log is
                // written. A failed save leaves UserId at -1 and skips all three.
                if (UserId != -1)
                {
                    BaseDetail.AddReplace("UserId", UserId.ToString(), FieldType.Text).SourceType = DataSource.Medium;
                    UserHandler.ChangePassword(User, RunOption, (int)UserId, BaseDetail["UserPass"].ToString());
                    using (JsonList Parameters = new JsonArray())
                    {
                        Parameters.Add("UserId", UserId.ToString());
                        Parameters.Add("LogTypeId", ((int)UserLogType.Insert).ToString());
                        UserLogHandler.SaveUserLog(User, RunOption, Parameters);
                    }
                }
                return new ActionResult(UserId.ToString());
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.MissKey, Application.Title(Titles.Register), Application.Message(Messages.ErrorRegister), ex.Message);
                return new ActionResult("-1");
            }
        }

        /// <summary>
        /// Import Users to Selected Group.
        /// </summary>
        private static ActionResult ImportUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Every import action requires Insert access. The nested action picks save, revise or
            // the sample file; anything else draws the upload form.
            if (!RunOption.CheckAccess(User, AccessRole.Insert))
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.MissKey, "ImportUser", ResultType.UserAccess.ToString(), User.Message(Messages.AccessInsert));
            }
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/import/");
            switch (ActionType)
            {
                case "save":
                    return SaveImport(User, RunOption, BaseDetail);
                case "revise":
                    return ReviseImport(User, RunOption, BaseDetail);
                case "sample":
                    return SampleImport(User, RunOption, BaseDetail);
                default:
                    using (AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Page.Items = new AdvObjectItems();
                        Page.Action = User.CreateUrl(RunOption, BaseUrl, "/import/");
                        Page.AddAttribute(ItemAttribute.FormReplace, true);
                        Page.Class.Append(PlatformClass.FormFlat);
                        // The form takes a file, a target group used when the file has no ParentId
                        // column, a type select with no options set here, and a link that
                        // downloads the sample file.
                        AdvObjectItem Detail = Page.Items.Add("FileName", ComponentType.File);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.File));
                        Detail.ItemIsRequired = true;
                        Detail = Page.Items.Add("ParentId", ComponentType.Select);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                        Detail.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
                        Detail.Value = new ActionResult(ResultType.Successful);
                        Detail.AddAttribute(ItemAttribute.Text, "GroupTitle");
                        Detail.AddAttribute(ItemAttribute.Value, "GroupId");
                        Detail = Page.Items.Add("Type", ComponentType.Select);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Detail = Page.Items.Add("Sample", ComponentType.Information);
                        Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/import/sample/");
                        Detail.Title = new AdvObjectPart(User.Title(Titles.ImportExample));
                        Detail.Value = new ActionResult(User.Title(Titles.ImportExample));
                        Detail.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Download);
                        AdvObjectItem Buttons = Page.Items.Add("Buttons", ComponentType.Buttons);
                        Buttons.Items = new AdvObjectItems();
                        // Revise previews the file and Save imports it. Both submit the same form
                        // and load their reply into divUserMessage.
                        Detail = Buttons.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Submit);
                        Detail.Action = new ActionResult("/Revise/");
                        Detail.Title = new AdvObjectPart(User.Title(Titles.Revise));
                        Detail.Class.Append(PlatformClass.ButtonLink);
                        Detail.Class.Append("sp-btn-revise");
                        Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                        Detail.AddAttribute(ItemAttribute.AjaxId, "divUserMessage");
                        Detail = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                        Detail.Action = new ActionResult("/Save/");
                        Detail.Title = new AdvObjectPart(User.Title(Titles.ImportData));
                        Detail.Class.Append(PlatformClass.ButtonLink);
                        Detail.Class.Append(PlatformClass.right);
                        Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                        Detail.AddAttribute(ItemAttribute.AjaxId, "divUserMessage");
                        AdvObjectItem divMessage = Page.Items.Add("divUserMessage", ComponentType.Division);
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            Detail = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            Detail.Action = User.CreateUrl(RunOption, BaseUrl);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Detail.Image = User.CreateIcon(RunOption, "/object/back.png");
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/import/", "ImportUser", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "import", "", "", PageLinks, BaseDetail);
                        }
                    }
            }
        }

        /// <summary>
        /// Imports users from an uploaded CSV file. Each row becomes a JsonList passed to SaveUser,
        /// so every row goes through the same group, name and access checks as a form save. The
        /// reply for each row is collected under its UserName and returned as JSON.
        /// </summary>
        private static ActionResult SaveImport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string FileName = BaseDetail["FileName"].ToString();
            if (Application.Files.Exists(User, RunOption, FileName))
            {
                using (AdvData Data = new AdvCsv().ParseFile(User, RunOption, FileName))
                {
                    if (Data.SqlResult.ResultType == ResultType.Successful)
                    {
                        // Rows need a group, either from a ParentId column or from the form. The
                        // file must also have UserName, FirstName and LastName columns.
                        if (!Data.ContainsKey("ParentId") && BaseDetail["ParentId"] == null)
                        {
                            return new ActionResult(User.Message(Messages.NoGroupId));
                        }
                        if (!Data.ContainsKey("UserName") || !Data.ContainsKey("FirstName") || !Data.ContainsKey("LastName"))
                        {
                            return new ActionResult(User.Message(Messages.SelectGroup));
                        }
                        using (Parameters Parameters = new Parameters())
                        {
                            while (Data.Read())
                            {
                                using (JsonList Parameter = new JsonArray())
                                {
                                    Parameter.Add("Output", "true");
                                    // A row's UserId is passed only when the caller has Edit
                                    // access. Without that access, or without the column, SaveUser
                                    // sees no UserId and inserts a new user.
                                    if (Data["UserId"] != null && RunOption.CheckAccess(User, AccessRole.Edit))
                                    {
                                        Parameter.Add("UserId", Data["UserId"].ToString(), FieldType.Default);
                                    }
                                    // A ParentId column in the file takes precedence over the
                                    // group chosen in the form.
                                    if (Data.ContainsKey("ParentId"))
                                    {
                                        Parameter.Add("ParentId", Data["ParentId"].ToString(), FieldType.Numeric);
                                    }
                                    else
                                    {
                                        Parameter.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Numeric);
                                    }
                                    Parameter.Add("UserName", Data["UserName"].ToString(), FieldType.Text);
                                    // Imported users always get UserModel 1. UserActive defaults
                                    // to true when the column is absent, unlike RegisterUser,
                                    // which defaults to inactive.
                                    Parameter.Add("UserModel", "1", FieldType.Numeric);
                                    Parameter.Add("FirstName", Data["FirstName"].ToString());
                                    Parameter.Add("LastName", Data["LastName"].ToString());
                                    if (Data["UserActive"] != null)
                                    {
                                        Parameter.Add("UserActive", Data["UserActive"].ToString(), FieldType.Logical);
                                    }
                                    else
                                    {
                                        Parameter.Add("UserActive", "true", FieldType.Logical);
                                    }
                                    if (Data["UserEmail"] != null)
                                    {
                                        Parameter.Add("UserEmail", Data["UserEmail"].ToString());
                                    }
                                    if (Data["UserMobile"] != null)
                                    {
                                        Parameter.Add("UserMobile", Data["UserMobile"].ToString());
                                    }
                                    // The reply of SaveUser for this row is stored under the row's
                                    // UserName.
                                    Parameters.Add(Data["UserName"].ToString(), SaveUser(User, RunOption, Parameter).ToString());
                                }
                            }
                            // All replies are written out as one JSON object whose values are text
                            // in double quotes.
                            return new ActionResult(DetailCompiler.SaveToJson(Parameters, DataType.AllText, '"'));
                        }
                    }
                    else
                    {
                        // A CSV that fails to parse gives the import error message and no rows are
                        // saved.
                        return new ActionResult(User.Message(Messages.ErrorImportExcel));
                    }
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.ErrorFileNotFound));
            }
        }

        /// <summary>
        /// Previews an uploaded CSV without saving. It applies the same group and column checks as
        /// SaveImport, then shows every column of the file as a 70-wide grid column.
        /// </summary>
        private static ActionResult ReviseImport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string FileName = BaseDetail["FileName"].ToString();
            if (Application.Files.Exists(User, RunOption, FileName))
            {
                using (AdvData Data = new AdvCsv().ParseFile(User, RunOption, FileName))
                {
                    if (Data != null)
                    {
                        if (!Data.ContainsKey("ParentId") && BaseDetail["ParentId"] == null)
                        {
                            return new ActionResult(User.Message(Messages.ErrorNoGroupIdRequire));
                        }
                        if (!Data.ContainsKey("UserName") || !Data.ContainsKey("FirstName") || !Data.ContainsKey("LastName"))
                        {
                            return new ActionResult(User.Message(Messages.SelectGroup));
                        }
                        using (AdvObjectItem Page = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            Page.Items = new AdvObjectItems();
                            Page.Data = Data;
                            foreach (string Column in Data.Columns)
                            {
                                // Each grid column shows its field through a placeholder of the
                                // same name, so the preview follows whatever columns the file has.
                                AdvObjectItem Detail = Page.Items.Add(Column, "[" + Column + "]", Column);
                                Detail.ItemWidth = 70;
                            }
                            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                    else
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unsuccessful, User.Title(Titles.Revise), User.Message(Messages.ErrorBody), FileName);
                    }
                }
            }
            else
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unsuccessful, User.Title(Titles.Revise), User.Message(Messages.ErrorFileNotFound), User.Message(Messages.ErrorFileNotFound));
            }
        }

        /// <summary>
        /// Builds the sample import file: a table with the seven import columns and their localized
        /// headers, compiled to markup and written as the Users sheet of Import.xls.
        /// </summary>
        private static ActionResult SampleImport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem Table = new AdvObjectItem("Table", ComponentType.Table))
            {
                Table.Items = new AdvObjectItems();
                AdvObjectItem Detail = Table.Items.Add("ParentId", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.ParentId));
                Detail = Table.Items.Add("UserName", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserName));
                Detail = Table.Items.Add("FirstName", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.FirstName));
                Detail = Table.Items.Add("LastName", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.LastName));
                Detail = Table.Items.Add("UserActive", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserActive));
                Detail = Table.Items.Add("UserEmail", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserEmail));
                Detail = Table.Items.Add("UserMobile", ComponentType.Information);
                Detail.Title = new AdvObjectPart(User.Title(Titles.UserMobile));
                Table.Data = new AdvData();
                AdvDataRow Row = new AdvDataRow();
                Row.Add("ParentId", User.Title(Titles.GroupId));
                Row.Add("UserName", User.Title(Titles.UserName));
                Row.Add("FirstName", User.Title(Titles.FirstName));
                Row.Add("LastName", User.Title(Titles.LastName));
                Row.Add("UserActive", User.Title(Titles.Active));
                Row.Add("UserEmail", User.Title(Titles.UserEmail));
                Row.Add("UserMobile", User.Title(Titles.UserMobile));
                using (AdvExcel Excel = new AdvExcel())
                {
                    // The compiled table's text becomes the contents of the Users sheet, and
                    // Create returns the file named Import.xls.
                    Excel.Add("Users", ElementCompiler.Compile(User, RunOption, Table, RunOption.DrawOption, BaseDetail.GetList()).ToString());
                    return Excel.Create(User, RunOption, "Import.xls");
                }
            }
        }

        /// <summary>
        /// System User Information View
        /// </summary>
        private static ActionResult SystemUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Shows the account named by Application.DefaultSystemUser: its name, group name,
            // group id and active flag, with a back link. If that account cannot be read, a NoRows
            // note is shown.
            using (AdvData Data = UserHandler.GetData(User, RunOption, Application.DefaultSystemUser))
            {
                if (Data.Read())
                {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Paragraph))
                    {
                        Page.Items = new AdvObjectItems();
                        AdvObjectItem Detail = Page.Items.Add("UserName", ComponentType.Information);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.UserName));
                        Detail.Value = new ActionResult(Data["UserName"].ToString());
                        Detail = Page.Items.Add("ParentName", ComponentType.Information);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.Group));
                        Detail.Value = new ActionResult(Data["ParentName"].ToString());
                        Detail = Page.Items.Add("ParentId", ComponentType.Information);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.Group));
                        Detail.Value = new ActionResult(Data["ParentId"].ToString());
                        Detail = Page.Items.Add("UserActive", ComponentType.Information);
                        Detail.Title = new AdvObjectPart(User.Title(Titles.Column8));
                        Detail.Value = new ActionResult(Data["UserActive"].ToString());
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            Detail = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Link);
                            Detail.Action = User.CreateUrl(RunOption, BaseUrl);
                            Detail.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Detail.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // This Compile call passes null before the request values, a different
                            // overload from the other pages here.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/system/", User.Title(Titles.System), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                        }
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.NoRows, User.Title(Titles.User), User.Message(Messages.NoRows), "", "", "");
                }
            }
        }

        /// <summary>
        /// خواندن کد امنیتی برای کاربر مربوطه
        /// </summary>
        private static ActionResult ShowSecurityCode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Shows or checks one user's security code. The nested check action tests the
            // submitted SecurityCode with SecurityCode.Check. Otherwise the page shows the code
            // from SecurityCode.Calculate with copy and check buttons. A non-int UserId gives the
            // ErrorUserId page.
            string UserIdVal = BaseDetail["UserId"].ToString();
            if (int.TryParse(UserIdVal, out int UserId))
            {
                string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/securitycode/");
                if (ActionType == "check")
                {
                    // A match answers with CheckTrue, and anything else with the ErrorUpdateFor
                    // title.
                    if (SecurityCode.Check(UserId, BaseDetail["SecurityCode"].ToString()))
                    {
                        return new ActionResult(User.Message(Messages.CheckTrue));
                    }
                    else
                    {
                        return new ActionResult(User.Title(Titles.ErrorUpdateFor));
                    }
                }
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Paragraph))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Detail = Page.Items.Add("SecurityCode", ComponentType.Text);
                    Detail.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                    Detail.Value = new ActionResult(SecurityCode.Calculate(UserId));
                    Detail = Page.Items.Add("Copy", ComponentType.Button, HtmlButtonType.Link);
                    Detail.Title = new AdvObjectPart(User.Title(Titles.Copy));
                    Detail.AddAttribute(ItemAttribute.Command, "copy");
                    Detail = Page.Items.Add("Check", ComponentType.Button, HtmlButtonType.Link);
                    Detail.Title = new AdvObjectPart(User.Title(Titles.Check));
                    Detail.Action = User.CreateUrl(RunOption, BaseUrl, "/securitycode/check/?userId=" + UserId.ToString());
                    // The Check button sends the current SecurityCode field value and loads the
                    // answer into divCheck, so a code can be typed and checked without leaving the
                    // page.
                    Detail.AddAttribute(ItemAttribute.Parameters, "SecurityCode");
                    Detail.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Load);
                    Detail.AddAttribute(ItemAttribute.AjaxId, "divCheck");
                    Detail = Page.Items.Add("divCheck", ComponentType.Division);
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        Detail = PageLinks.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                        Detail.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/system/", User.Title(Titles.System), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                    }
                }
            }
            return UltraPage.ShowError(User, RunOption, Messages.ErrorUserId, "UserId", new System.Enum[] { Suggestions.Back });
        }

        /// <summary>
        /// تنظیمات دسترسی های کاربران
        /// </summary>
        public static void InitialUserSetting(AdvUser User, RunOption RunOption)
        {
            // Registers the application-level user setting pages in one group: login policy,
            // password policy, session policy, login page, register page and verify. Each item is
            // a setting key with a title and a control type, mostly six columns wide, and the
            // attached notes are shown next to it.
            ProgramSettingPage SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "PolicyLogin", "PolicyLogin");
            ProgramSettingPageItem Detail = SettingPage.Add("AppUserLoginType", Titles.LoginType, ComponentType.Select);
            // The login type select is filled from the LoginType enum, the same enum BaseUser
            // offers for a single user.
            Detail.Data = Code.ToData(User, RunOption, typeof(LoginType));
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppActiveDirectoryDomain", Titles.DomainName, ComponentType.Text);
            Detail.AddNote("Domain Name");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppActiveDirectoryCheck", Titles.ActiveDirectoryCheck, ComponentType.CheckBox);
            Detail.AddNote("Auto Insert User");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppActiveDirectoryGroup", Titles.ActiveDirectoryGroup, ComponentType.Select);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            // Password policy: complexity, group choice on registration, the administrator
            // warning, the two recovery channels, expiry days (its note says zero means no
            // expiry), attempt and captcha counts, key length and the disabled-user action.
            SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "PolicyPassword", "PolicyPassword");
            Detail = SettingPage.Add("AppUserComplexPass", Titles.ComplexPassword, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppIsSelectUserGroup", Titles.SelectUserGroup, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppShowGroupAdmin", Titles.ShowAdministratorWarning, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserRecoveryEmail", Titles.RecoveryEmail, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserRecoveryMobile", Titles.RecoveryMobile, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserExpireDay", Titles.Expire, ComponentType.Text);
            Detail.AddNote("Zero is not Expire");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserBlockCount", Titles.Attempt, ComponentType.Text);
            Detail.AddNote("Six is Default");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserCaptchaCount", Titles.ActionCode, ComponentType.Text);
            Detail.AddNote("Two is Default");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserKeyLength", Titles.Length, ComponentType.Text);
            Detail.AddNote("16 is Default");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUserDisableAction", Titles.UserNotActive, ComponentType.Text);
            Detail.AddNote("User this Action When User Is Disabled or Not Active");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            // Session policy: whether a user key authorizes the user, plus the UltraSession switch
            // and its time.
            SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "PolicySession", "PolicySession");
            Detail = SettingPage.Add("AppUserKeyActive", Titles.UserKey, ComponentType.CheckBox);
            Detail.AddNote("use User Key For authorize User");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUltraSessionActive", Titles.ActiveSession, ComponentType.CheckBox);
            Detail.AddNote("UltraSession");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppUltraSessionTime", Titles.SessionTime, ComponentType.Text);
            Detail.AddNote("Ultra Session Time");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            // Login page: the page type from the LoginPageType enum, its theme source, and whether
            // authorization can be selected.
            SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "LoginPage", "LoginPage");
            Detail = SettingPage.Add("AppLoginPageType", Titles.LoginPageType, ComponentType.Select);
            Detail.Data = Code.ToData(User, RunOption, typeof(LoginPageType));
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppLoginPageThemes", Titles.Source, ComponentType.Text);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            Detail = SettingPage.Add("AppIsSelectAuthorization", Titles.Authorization, ComponentType.CheckBox);
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "Register", "RegisterPage");
            // The default register group select loads its list through the ItemAction directive
            // calling List(Groups), shows GroupTitle and stores GroupId.
            Detail = SettingPage.Add("AppRegisterDefaultGroup", Titles.LoginPageType, ComponentType.Select);
            Detail.ItemAction = "[DATABASE][TYPE]function[/TYPE][FUNCTION]List(Groups)[/FUNCTION][/DATABASE]";
            Detail.AddAttribute(ItemAttribute.Text, "GroupTitle");
            Detail.AddAttribute(ItemAttribute.Value, "GroupId");
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
            SettingPage = Application.SettingPages.Add(SettingType.Group, ActionCategory.Application, "User", "Verify", "Verify");
            // Verify has a single select filled from the UserVerifyType enum.
            Detail = SettingPage.Add("AppUserVerifyType", Titles.LoginPageType, ComponentType.Select);
            Detail.Data = Code.ToData(User, RunOption, typeof(UserVerifyType));
            Detail.AddAttribute(ItemAttribute.ColumnNumber, "6");
        }
    }
}
