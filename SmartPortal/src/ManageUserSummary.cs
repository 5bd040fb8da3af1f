/*
 * Builds the administrator's summary screen for one user record, chosen by a numeric UserId in the
 * request. Draw checks the id, reads the user row and resolves an action type under the summary
 * path. A recognised tab name returns only that tab's compiled content; any other value returns a
 * full page with five tabs, where the overview is filled in advance and the rest load from their
 * own URLs. Each Summary method builds a tree of AdvObjectItem nodes with data or bracketed
 * placeholders and passes the root to ElementCompiler.Compile with the request list. SettingDetail
 * turns program defaults into grid rows for the setting tab.
 */
using SmartPlatform;
using SmartPortal.Model;
using System.Web;

/// <summary>
/// Keeps no per-request state: every method receives the current User, RunOption and request data
/// as arguments, so calls for different users share only BaseUrl.
/// </summary>
internal static class ManageUserSummary
{
    /// <summary>
    /// Serves as the prefix in two ways: by direct concatenation, for the action-type path and the
    /// page path given to ShowPage, and as a separate CreateUrl argument for the tab, back and
    /// action links.
    /// </summary>
    private static string BaseUrl = "/admin/user/";
    /// <summary>
    /// Returns either one tab's compiled content or a complete tabbed page. Both handled failures,
    /// an unusable id and a missing record, return a logged ShowProlog result. BaseDetail goes
    /// whole to SummaryOverview and UltraPage.ShowPage, and in its GetList() form to the other tabs
    /// and the compiler.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Assigned only through the out argument of TryParse; the else branch runs only after that
        // parse succeeded, so there it always holds the parsed value.
        long UserId;
        // The id must be present and parse as a 64-bit integer; anything else ends here with a
        // logged ActionDenied result before any data is read.
        if (BaseDetail["UserId"] == null || !Int64.TryParse(BaseDetail["UserId"].ToString(), out UserId))
        {
            // Int64.TryParse with its default style accepts surrounding whitespace, so " 42 " gets
            // through to the data read, while "42a" or any value above 9223372036854775807 ends
            // here. Both messages start with the localised format-error text; the second adds the
            // parameter name.
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ActionDenied, "SummaryUser"
                , User.Message(Messages.FormatError) + "Base Parameter"
                , User.Message(Messages.FormatError) + "Base Parameter userId");

        }
        else
        {
            using AdvData Dv = UserHandler.GetData(User, RunOption, UserId);
            // Only the first row is read; if none comes back the switch is skipped and the NoData
            // result after it is returned with the id appended.
            if (Dv.Read())
            {
                // A missing or non-numeric ParentId leaves ParentId at 0, which is then passed on
                // to every tab as the parent.
                long.TryParse(Dv["ParentId"].ToString(), out long ParentId);
                // The action type is resolved from the request list under the summary path; any
                // value not in the switch, including an empty one, falls to the full tabbed page.
                string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/summary/");
                // Dv comes from a using declaration, so it stays open until the method returns.
                // Each case's return disposes it only after the tab builder has finished, and
                // SummaryOverview makes its own second read while this one is still held.
                switch (ActionType)
                {
                    case "overview":
                        // Each named tab returns just that tab's content, so the tab actions below
                        // can load one panel at a time without the page frame.
                        return SummaryOverview(User, RunOption, UserId, ParentId, BaseDetail);
                    // Only the overview receives the Parameters object itself; the setting,
                    // program, access and mobile builders receive BaseDetail.GetList(), which is
                    // all they pass on to the compiler.
                    case "setting":
                        return SummarySetting(User, RunOption, UserId, ParentId, BaseDetail.GetList());
                    // The program tab is the one tab that uses both ids, listing programs for
                    // UserId together with ParentId.
                    case "program":
                        return SummaryProgram(User, RunOption, UserId, ParentId, BaseDetail.GetList());
                    case "access":
                        return SummaryAccess(User, RunOption, UserId, ParentId, BaseDetail.GetList());
                    case "mobile":
                        return SummaryMobile(User, RunOption, UserId, ParentId, BaseDetail.GetList());
                    default:
                        // The tab container and the page links are disposed by their using blocks
                        // only after ShowPage has returned, because the compiled tab markup and
                        // the PageLinks item are both produced and used inside these blocks.
                        using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.Tab))
                        {
                            // Every container in this file gets a fresh AdvObjectItems before any
                            // child is added; Add on the collection returns the new child so that
                            // its properties can be set next.
                            TabList.Items = new AdvObjectItems();

                            // The braces after each Add are plain scope blocks, not conditions, so
                            // all five tabs are always added, in the order overview, setting,
                            // programs, access, mobile.
                            AdvObjectItem OverViewTab = TabList.Items.Add("OverViewTab", ComponentType.TabItem);
                            {
                                // The overview tab is filled in advance by calling SummaryOverview
                                // directly; the other tabs only carry an action and are loaded
                                // from that URL when opened.
                                OverViewTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/overview/?UserId=" + UserId);
                                OverViewTab.Title = new AdvObjectPart(User.Title(Titles.OverView));
                                // Because this value is computed here, every full-page request
                                // makes a second user read and also loads group memberships. If
                                // SummaryOverview takes its program-object branch, the opened
                                // object becomes this tab's content.
                                OverViewTab.Value = ManageUserSummary.SummaryOverview(User, RunOption, UserId, ParentId, BaseDetail);
                            }

                            AdvObjectItem SettingTab = TabList.Items.Add("SettingTab", ComponentType.TabItem);
                            {
                                // The path case differs between tabs (Setting, Program, Access
                                // here, overview and mobile in lower case); the switch above
                                // matches lower-case values, so this only works if GetActionType
                                // ignores case.
                                SettingTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Setting/?UserId=" + UserId);
                                SettingTab.Title = new AdvObjectPart(User.Title(Titles.Setting));
                            }

                            AdvObjectItem ProgramsTab = TabList.Items.Add("ProgramsTab", ComponentType.TabItem);
                            {
                                // Loads through the "program" case of Draw's switch, which calls
                                // SummaryProgram with both ids.
                                ProgramsTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Program/?UserId=" + UserId);
                                ProgramsTab.Title = new AdvObjectPart(User.Title(Titles.Programs));
                            }

                            AdvObjectItem AccessTab = TabList.Items.Add("AccessTab", ComponentType.TabItem);
                            {
                                // Loads through the "access" case of Draw's switch.
                                AccessTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Access/?UserId=" + UserId);
                                AccessTab.Title = new AdvObjectPart(User.Title(Titles.Access));
                            }

                            AdvObjectItem MobileTab = TabList.Items.Add("MobileTab", ComponentType.TabItem);
                            {
                                // Loads through the "mobile" case, whose grid lists the current
                                // program's web services.
                                MobileTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/mobile/?UserId=" + UserId);
                                MobileTab.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            }


                            // PageLinks is given to ShowPage separately from the compiled tabs, so
                            // the Back button sits outside the tab content.
                            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                            {
                                PageLinks.Items = new AdvObjectItems();
                                AdvObjectItem PageLinksItem;
                                PageLinksItem = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                                // With no extra path, the Back link is just the user admin root
                                // given by BaseUrl.
                                PageLinksItem.Action = User.CreateUrl(RunOption, BaseUrl);
                                PageLinksItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                                PageLinksItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                                // The page title joins first and last name with one space, so an
                                // empty first name still yields a leading space.
                                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/summary/"
                                , Dv["FirstName"].ToString() + " " + Dv["LastName"].ToString()
                                , ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList())
                                , "ManageUser"
                                , ""
                                , ""
                                , ""
                                , PageLinks, BaseDetail);
                            }
                        }
                }
            }
            // Reached only when Dv.Read() returns false, because every branch of the switch
            // returns. For UserId 999 with no record, the logged detail reads the no-data message
            // followed by ":999".
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ActionDenied, "SummaryUser"
                 , User.Message(Messages.NoData)
                 , User.Message(Messages.NoData) + ":" + UserId.ToString());
        }
    }
    /// <summary>
    /// Reads the user record again instead of reusing the reader held by Draw, so this method also
    /// works when called on its own for the overview tab.
    /// </summary>
    private static ActionResult SummaryOverview(AdvUser User, RunOption RunOption, long UserId, long ParentId, Parameters BaseDetail)
    {
        using JsonList Dr = UserHandler.GetData(User, RunOption, UserId).ToDetailByRead();
        // When the program object check passes, the program object is opened instead and none of
        // the overview below is built.
        if (Application.CheckObject(User, RunOption, PlatformObject.Program))
        {
            // The record read at the top has already been made before this check, and the using
            // declaration disposes it on this early return as well.
            return Application.OpenObject(User, RunOption, PlatformObject.Program, true, BaseDetail.GetList());
        }

        // The page root receives five portlets in this order: the user panel, Actions, Groups, the
        // confirm-and-security panel and Note. Each is added to Page.Items, so moving these Add
        // calls changes the order of that collection.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Portlet = Page.Items.Add("Portlet", ComponentType.Portlet);
            {
                Portlet.Items = new AdvObjectItems();
                // The title is built piecewise so that a missing first or last name drops out;
                // with only a last name the title starts with a space.
                System.Text.StringBuilder UserTitle = new System.Text.StringBuilder();
                // For FirstName "First" and LastName "Last" the title is "First Last". With only
                // FirstName it is "First" with no trailing space, because the separator is
                // appended together with the last name.
                if (Dr["FirstName"] != null)
                    UserTitle.Append(Dr["FirstName"].ToString());
                if (Dr["LastName"] != null)
                    UserTitle.Append(" " + Dr["LastName"].ToString());
                Portlet.Title = new AdvObjectPart(UserTitle.ToString());
            }

            // PortletPage goes into the user panel's items, Row into PortletPage, and Left and
            // Right into Row, so the field grid and the picture both sit inside the user panel.
            AdvObjectItem PortletPage = Portlet.Items.Add("PortletPage", ComponentType.Page, HtmlDivisionType.FullWidthWrapper);
            {
                PortletPage.Items = new AdvObjectItems();
                AdvObjectItem Row = PortletPage.Items.Add("Row", ComponentType.Page, HtmlDivisionType.FullWidthWrapper);
                {
                    Row.Items = new AdvObjectItems();
                    AdvObjectItem Left = Row.Items.Add("Left", ComponentType.Division, HtmlDivisionType.FullWidthWrapper);
                    {
                        Left.Items = new AdvObjectItems();
                        // sp-c-9 here and sp-c-3 on the right split the row into a nine-to-three
                        // layout with the picture on the right.
                        Left.Class.Append("sp-p-flat sp-c-9");
                        // Each field follows the same steps: add the item, set a localised title,
                        // set Value only when the record's entry is not null, then set size 4. A
                        // null entry leaves Value unset, so the field shows its title with no
                        // value; any other entry is shown as whatever its ToString yields.
                        AdvObjectItem UserName = Left.Items.Add("UserName", ComponentType.Column);
                        UserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                        if (Dr["UserName"] != null)
                        {
                            UserName.Value = new ActionResult(Dr["UserName"].ToString());
                        }
                        // Every field in the left column is given size 4, which places three
                        // fields per line if the grid is twelve wide.
                        UserName.AddAttribute(ItemAttribute.Size, 4);
                        AdvObjectItem UserMobile = Left.Items.Add("UserMobile", ComponentType.Column);
                        UserMobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                        if (Dr["UserMobile"] != null)
                        {
                            UserMobile.Value = new ActionResult(Dr["UserMobile"].ToString());
                        }
                        UserMobile.AddAttribute(ItemAttribute.Size, 4);
                        // Disabled check boxes show the flag read-only. The value is passed as the
                        // text form of the stored field, so whether the box appears ticked depends
                        // on how the check box reads that text.
                        AdvObjectItem TwoFacator = Left.Items.Add("TwoFactorEnabled", ComponentType.CheckBox, HtmlCheckBoxType.Disabled);
                        TwoFacator.Title = new AdvObjectPart(User.Title(Titles.Twofacator));
                        if (Dr["TwoFactorEnabled"] != null)
                        {
                            TwoFacator.Value = new ActionResult(Dr["TwoFactorEnabled"].ToString());
                        }
                        TwoFacator.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem UserEmail = Left.Items.Add("UserEmail", ComponentType.Column);
                        UserEmail.Title = new AdvObjectPart(User.Title(Titles.Email));
                        if (Dr["UserEmail"] != null)
                        {
                            UserEmail.Value = new ActionResult(Dr["UserEmail"].ToString());

                        }
                        UserEmail.AddAttribute(ItemAttribute.Size, 4);

                        // Uses the same read-only check-box form as the two-factor flag, driven by
                        // the record's UserActive entry.
                        AdvObjectItem UserActive = Left.Items.Add("UserActive", ComponentType.CheckBox, HtmlCheckBoxType.Disabled);
                        UserActive.Title = new AdvObjectPart(User.Title(Titles.Active));
                        if (Dr["UserActive"] != null)
                        {
                            UserActive.Value = new ActionResult(Dr["UserActive"].ToString());
                        }
                        UserActive.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem UserZone = Left.Items.Add("UserZone", ComponentType.Column);
                        UserZone.Title = new AdvObjectPart(User.Title(Titles.Zone));
                        if (Dr["UserZone"] != null)
                        {
                            UserZone.Value = new ActionResult(Dr["UserZone"].ToString());
                        }
                        UserZone.AddAttribute(ItemAttribute.Size, 4);
                        AdvObjectItem UserCalendarType = Left.Items.Add("UserCalendarType", ComponentType.Column);
                        UserCalendarType.Title = new AdvObjectPart(User.Title(Titles.Calendar));
                        if (Dr["UserCalendarType"] != null)
                        {
                            UserCalendarType.Value = new ActionResult(Dr["UserCalendarType"].ToString());
                        }
                        UserCalendarType.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem UserCountry = Left.Items.Add("UserCountry", ComponentType.Column);
                        UserCountry.Title = new AdvObjectPart(User.Title(Titles.Country));
                        if (Dr["UserCountry"] != null)
                        {
                            UserCountry.Value = new ActionResult(Dr["UserCountry"].ToString());
                        }
                        UserCountry.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem UserCurrency = Left.Items.Add("UserCurrency", ComponentType.Column);
                        UserCurrency.Title = new AdvObjectPart(User.Title(Titles.Currency));
                        if (Dr["UserCurrency"] != null)
                        {
                            UserCurrency.Value = new ActionResult(Dr["UserCurrency"].ToString());
                        }
                        UserCurrency.AddAttribute(ItemAttribute.Size, 4);

                        // The parent's display name is read from this record under ParentName; it
                        // is not looked up through the ParentId that Draw parsed and passes on to
                        // the tabs.
                        AdvObjectItem UserParent = Left.Items.Add("ParentName", ComponentType.Column);
                        UserParent.Title = new AdvObjectPart(User.Title(Titles.Parent));
                        if (Dr["ParentName"] != null)
                        {
                            UserParent.Value = new ActionResult(Dr["ParentName"].ToString());
                        }
                        UserParent.AddAttribute(ItemAttribute.Size, 4);

                        // LoginDate and UserOnline are the only DateBox fields. They still receive
                        // the ToString form of the stored value, so the text they start from
                        // depends on that value's type and on the current culture.
                        AdvObjectItem LoginDate = Left.Items.Add("LoginDate", ComponentType.DateBox);
                        LoginDate.Title = new AdvObjectPart(User.Title(Titles.LastDateLogin));
                        if (Dr["LoginDate"] != null)
                        {
                            LoginDate.Value = new ActionResult(Dr["LoginDate"].ToString());
                        }
                        LoginDate.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem LoginAddress = Left.Items.Add("LoginAddress", ComponentType.Column);
                        LoginAddress.Title = new AdvObjectPart(User.Title(Titles.LastIpLogin));
                        if (Dr["LoginAddress"] != null)
                        {
                            LoginAddress.Value = new ActionResult(Dr["LoginAddress"].ToString());

                        }
                        LoginAddress.AddAttribute(ItemAttribute.Size, 4);

                        AdvObjectItem LoginStatus = Left.Items.Add("LoginStatus", ComponentType.Column);
                        LoginStatus.Title = new AdvObjectPart(User.Title(Titles.LoginStatus));
                        if (Dr["LoginStatus"] != null)
                        {
                            LoginStatus.Value = new ActionResult(Dr["LoginStatus"].ToString());

                        }
                        LoginStatus.AddAttribute(ItemAttribute.Size, 4);
                        // The record's LoginMax entry is shown under the failed-login-count title.
                        AdvObjectItem LoginMax = Left.Items.Add("LoginMax", ComponentType.Column);
                        LoginMax.Title = new AdvObjectPart(User.Title(Titles.FailedLoginCount));
                        if (Dr["LoginMax"] != null)
                        {
                            LoginMax.Value = new ActionResult(Dr["LoginMax"].ToString());
                        }
                        LoginMax.AddAttribute(ItemAttribute.Size, 4);
                        AdvObjectItem UserOnline = Left.Items.Add("UserOnline", ComponentType.DateBox);
                        UserOnline.Title = new AdvObjectPart(User.Title(Titles.LastSeen));
                        if (Dr["UserOnline"] != null)
                        {
                            UserOnline.Value = new ActionResult(Dr["UserOnline"].ToString());

                        }
                        // With UserOnline the left column holds fifteen fields of size 4, which at
                        // three per line fill five lines.
                        UserOnline.AddAttribute(ItemAttribute.Size, 4);
                    }

                    // Unlike Left, which is a Division, Right is added as a Page item; it carries
                    // the sp-c-3 share of the row and the sp-center class.
                    AdvObjectItem Right = Row.Items.Add("Right", ComponentType.Page, HtmlDivisionType.FullWidthWrapper);
                    {
                        Right.Items = new AdvObjectItems();
                        Right.Class.Append("sp-c-3");
                        Right.Class.Append("sp-center");
                        AdvObjectItem Icon = Right.Items.Add("Icon", ComponentType.Picture);
                        Icon.AddAttribute(ItemAttribute.Type, HtmlPictureType.Representational);
                        // The stored image is shown only when the program's file store reports it
                        // exists; otherwise the default profile picture is used, so a stale path
                        // never breaks the page.
                        if (Dr["UserImg"] != null && User.Program(RunOption).Files.Exists(User, RunOption, Dr["UserImg"].ToString()))
                            Icon.Image = new AdvObjectImage(Dr["UserImg"].ToString());
                        else
                            Icon.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/01.png"));
                        // Centring is set twice, once as a class on Right and once as a CssClass
                        // attribute on the picture, next to the picture's own sp-logo class.
                        Icon.Class.Append("sp-logo");
                        Icon.AddAttribute(ItemAttribute.CssClass, "sp-center");
                    }
                }
                // Actions is added to Page, not to Portlet, so it renders as a separate panel
                // after the user panel.
                AdvObjectItem Actions = Page.Items.Add("Actions", ComponentType.Portlet);

                // Every button in this panel is a SystemElementType.CommandButton. Its URL has
                // "summary" as the last CreateUrl argument and a [UserId] placeholder rather than
                // the numeric id.
                Actions.Items = new AdvObjectItems();
                Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));

                // Edit is gated by the Report role, not an edit role; the Group, Program, Business
                // and Password links further down share the same check.
                if (RunOption.CheckAccess(User, AccessRole.Report))
                {
                    // Viewers without the Report role get no Edit button, but the buttons from Log
                    // to TwoFactorAuthentication still appear for them.
                    AdvObjectItem Edit = Actions.Items.Add("Edit", SystemElementType.CommandButton);
                    // [UserId] is left as a placeholder for the element compiler to fill from the
                    // bound record, unlike the tab URLs which concatenate the id directly.
                    Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?UserId=[UserId]", "summary");
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Edit.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));
                }
                // Delete is the only button under the Delete role. It sets button mode but, unlike
                // Group or Session, no Travel values.
                if (RunOption.CheckAccess(User, AccessRole.Delete))
                {
                    AdvObjectItem Delete = Actions.Items.Add("Delete", SystemElementType.CommandButton);
                    Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserId=[UserId]", "summary");
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                    Delete.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                }
                // Log, Menu, Dashboard, Setting and TwoFactorAuthentication are added for every
                // viewer and come between the two Report-gated groups.
                AdvObjectItem Log = Actions.Items.Add("Log", SystemElementType.CommandButton);
                // This call passes the full path with no BaseUrl, so the log link points outside
                // /admin/user/.
                Log.Action = User.CreateUrl(RunOption, "/admin/UserLog/?UserId=[UserId]", "summary");
                Log.Title = new AdvObjectPart(User.Title(Titles.Login));
                Log.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Log.png"));
                AdvObjectItem Menu = Actions.Items.Add("Menu", SystemElementType.CommandButton);
                Menu.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?UserId=[UserId]", "summary");
                Menu.Title = new AdvObjectPart(User.Title(Titles.MenuItems));
                Menu.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Menu.png"));
                AdvObjectItem Dashboard = Actions.Items.Add("Dashboard", SystemElementType.CommandButton);
                // Dashboard is the only link that adds a second query value, back=User, beside the
                // UserId placeholder.
                Dashboard.Action = User.CreateUrl(RunOption, BaseUrl, "/dashboard/?UserId=[UserId]&back=User", "summary");
                Dashboard.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
                Dashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Dashboard.png"));
                AdvObjectItem Setting = Actions.Items.Add("Setting", SystemElementType.CommandButton);
                Setting.Action = User.CreateUrl(RunOption, BaseUrl, "/property/?UserId=[UserId]", "summary");
                Setting.Title = new AdvObjectPart(User.Title(Titles.Setting));
                Setting.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Setting.png"));
                // The item name TwoFactorAuthentication differs from its twoFa path segment; the
                // title comes from Titles.Twofacator, as on the overview's check box.
                AdvObjectItem twoFaVerify = Actions.Items.Add("TwoFactorAuthentication", SystemElementType.CommandButton);
                twoFaVerify.Action = User.CreateUrl(RunOption, BaseUrl, "/twoFa/?UserId=[UserId]", "summary");
                twoFaVerify.Title = new AdvObjectPart(User.Title(Titles.Twofacator));
                twoFaVerify.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Setting.png"));

                // A viewer with the Report role sees Edit before the ungated buttons, and Group,
                // Program, the optional Business and Password after them. Without the role all of
                // these are missing together.
                if (RunOption.CheckAccess(User, AccessRole.Report))
                {
                    AdvObjectItem UserGroup = Actions.Items.Add("Group", SystemElementType.CommandButton);
                    UserGroup.Action = User.CreateUrl(RunOption, BaseUrl, "/member/?UserId=[UserId]", "summary");
                    UserGroup.Title = new AdvObjectPart(User.Title(Titles.Group));
                    UserGroup.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Group.png"));
                    UserGroup.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                    // Travel 0.8 and TravelOnProcess 0.6 are set on every button-mode action
                    // except Password, which uses 0.6 for both.
                    UserGroup.AddAttribute(ItemAttribute.Travel, 0.8f);
                    UserGroup.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);
                    AdvObjectItem UserProgram = Actions.Items.Add("Program", SystemElementType.CommandButton);
                    UserProgram.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?UserId=[UserId]", "summary");
                    UserProgram.Title = new AdvObjectPart(User.Title(Titles.Program));
                    UserProgram.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
                    UserProgram.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                    UserProgram.AddAttribute(ItemAttribute.Travel, 0.8f);
                    UserProgram.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);
                  
                    // The Business link appears only when the current program id is 0.
                    if (User.Program(RunOption).ProgramId == 0)
                    {
                        // Business sits inside the Report check as well, so it needs both the
                        // Report role and a current program id of 0.
                        AdvObjectItem UserBusiness = Actions.Items.Add("Business", SystemElementType.CommandButton);
                        UserBusiness.Action = User.CreateUrl(RunOption, BaseUrl,"/Business/?UserId=[UserId]", "summary");
                        UserBusiness.Title = new AdvObjectPart(User.Title(Titles.Business));
                        UserBusiness.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Business.png"));
                        UserBusiness.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                        UserBusiness.AddAttribute(ItemAttribute.Travel, 0.8f);
                        UserBusiness.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);

                    }
                    AdvObjectItem UserPassword = Actions.Items.Add("Password", SystemElementType.CommandButton);
                    UserPassword.Action = User.CreateUrl(RunOption, BaseUrl,"/password/?UserId=[UserId]", "summary");
                    UserPassword.Title = new AdvObjectPart(User.Title(Titles.Password));
                    UserPassword.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Password.png"));
                    UserPassword.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                    UserPassword.AddAttribute(ItemAttribute.Travel, 0.6f);
                    UserPassword.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);


                }
                // Role through Note are added for every viewer with no access check.
                AdvObjectItem UserRole = Actions.Items.Add("Role", SystemElementType.CommandButton);
                // From Role on, four items set button mode with Travel 0.8 and TravelOnProcess
                // 0.6: Session, Access, Policy and securityCode. Role, Start, Message,
                // notification and Note set no attributes.
                UserRole.Action = User.CreateUrl(RunOption, BaseUrl,"/Role/?UserId=[UserId]", "summary");
                UserRole.Title = new AdvObjectPart(User.Title(Titles.Role));
                UserRole.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Role.png"));
                AdvObjectItem UserStart = Actions.Items.Add("Start", SystemElementType.CommandButton);
                UserStart.Action = User.CreateUrl(RunOption, BaseUrl,"/Start/?UserId=[UserId]", "summary");
                UserStart.Title = new AdvObjectPart(User.Title(Titles.Start));
                UserStart.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Start.png"));
                AdvObjectItem UserSession = Actions.Items.Add("Session", SystemElementType.CommandButton);
                UserSession.Action = User.CreateUrl(RunOption, BaseUrl,"/Session/?UserId=[UserId]", "summary");
                UserSession.Title = new AdvObjectPart(User.Title(Titles.Session));
                UserSession.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Session.png"));
                UserSession.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                UserSession.AddAttribute(ItemAttribute.Travel, 0.8f);
                UserSession.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);
                AdvObjectItem UserAccess = Actions.Items.Add("Access", SystemElementType.CommandButton);
                UserAccess.Action = User.CreateUrl(RunOption, BaseUrl,"/Access/?UserId=[UserId]", "summary");
                UserAccess.Title = new AdvObjectPart(User.Title(Titles.Access));
                UserAccess.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));

                UserAccess.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                UserAccess.AddAttribute(ItemAttribute.Travel, 0.8f);
                UserAccess.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);

                AdvObjectItem UserPolicy = Actions.Items.Add("Policy", SystemElementType.CommandButton);
                UserPolicy.Action = User.CreateUrl(RunOption, BaseUrl,"/Policy/?UserId=[UserId]", "summary");
                UserPolicy.Title = new AdvObjectPart(User.Title(Titles.Policy));
                UserPolicy.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Policy.png"));
                UserPolicy.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                UserPolicy.AddAttribute(ItemAttribute.Travel, 0.8f);
                UserPolicy.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);

                AdvObjectItem UserSecurityCode = Actions.Items.Add("securityCode", SystemElementType.CommandButton);
                UserSecurityCode.Action = User.CreateUrl(RunOption, BaseUrl,"/securityCode/?UserId=[UserId]", "summary");
                UserSecurityCode.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                UserSecurityCode.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/securityCode.png"));
                UserSecurityCode.AddAttribute(ItemAttribute.Mode, Ultra_Type.Button);
                UserSecurityCode.AddAttribute(ItemAttribute.Travel, 0.8f);
                UserSecurityCode.AddAttribute(ItemAttribute.TravelOnProcess, 0.6f);

                AdvObjectItem UserMessage = Actions.Items.Add("Message", SystemElementType.CommandButton);
                UserMessage.Action = User.CreateUrl(RunOption, BaseUrl,"/Message/?UserId=[UserId]", "summary");
                UserMessage.Title = new AdvObjectPart(User.Title(Titles.Messages));
                UserMessage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Message.png"));
                AdvObjectItem UserNotification = Actions.Items.Add("notification", SystemElementType.CommandButton);
                UserNotification.Action = User.CreateUrl(RunOption, BaseUrl,"/notification/?UserId=[UserId]", "summary");
                UserNotification.Title = new AdvObjectPart(User.Title(Titles.Notification));
                UserNotification.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/notification.png"));
                AdvObjectItem UserNote = Actions.Items.Add("Note", SystemElementType.CommandButton);
                UserNote.Action = User.CreateUrl(RunOption, BaseUrl,"/Note/?UserId=[UserId]", "summary");
                UserNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                UserNote.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Note.png"));

                // The Groups panel itself has no data; only its repeater child carries rows.
                AdvObjectItem Groups = Page.Items.Add("Groups", ComponentType.Portlet);
                Groups.Title = new AdvObjectPart(User.Title(Titles.GroupsSettings));
                Groups.Items = new AdvObjectItems();
                // A blank-named column is placed ahead of the repeater in the groups panel.
                AdvObjectItem GroupBlank = Groups.Items.Add("", ComponentType.Column);
                // The repeater's Data is the membership list loaded below, and the single
                // GroupName column defined under it is the content of each repeated row.
                AdvObjectItem GroupSection = Groups.Items.Add("Section", ComponentType.Repeater);

                // Group memberships are loaded by the id as text; each repeated row shows its
                // [GroupTitle].
                GroupSection.Data = UserGroupHandler.Loads(User, RunOption, UserId.ToString());
                GroupSection.Items = new AdvObjectItems();
                AdvObjectItem GroupName = GroupSection.Items.Add("GroupName", ComponentType.Column);
                GroupName.Value = new ActionResult("[GroupTitle]");

                // The variable is Authenticate, but the item's name is "Confirm"; the first check
                // box inside it is named "UserConfirm".
                AdvObjectItem Authenticate = Page.Items.Add("Confirm", ComponentType.Portlet);
                Authenticate.Items = new AdvObjectItems();

                // The bracketed language keys are resolved at render time, so this title follows
                // the viewer's language.
                Authenticate.Title = new AdvObjectPart("[language.Confirm] & [language.Security]");
                // These three check boxes are added without HtmlCheckBoxType.Disabled, unlike the
                // two flags in the left column.
                AdvObjectItem Confirm = Authenticate.Items.Add("UserConfirm", ComponentType.CheckBox);
                Confirm.Title = new AdvObjectPart(User.Title(Titles.AllConfirm));
                if (Dr["UserConfirm"] != null)
                {
                    Confirm.Value = new ActionResult(Dr["UserConfirm"].ToString());
                }

                AdvObjectItem ConfirmMobile = Authenticate.Items.Add("UserConfirmMobile", ComponentType.CheckBox);
                ConfirmMobile.Title = new AdvObjectPart(User.Title(Titles.ConfirmMobile));
                if (Dr["UserConfirmMobile"] != null)
                {
                    ConfirmMobile.Value = new ActionResult(Dr["UserConfirmMobile"].ToString());
                }

                AdvObjectItem ConfirmEmail = Authenticate.Items.Add("UserConfirmEmail", ComponentType.CheckBox);
                ConfirmEmail.Title = new AdvObjectPart(User.Title(Titles.ConfirmEmail));
                if (Dr["UserConfirmEmail"] != null)
                {
                    ConfirmEmail.Value = new ActionResult(Dr["UserConfirmEmail"].ToString());
                }

                // The security code is shown as plain column text from the record's SecurityCode
                // entry, with the same null check as the other fields.
                AdvObjectItem SecurityCode = Authenticate.Items.Add("SecurityCode", ComponentType.Column);
                SecurityCode.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
                if (Dr["SecurityCode"] != null)
                {
                    SecurityCode.Value = new ActionResult(Dr["SecurityCode"].ToString());
                }

                // The UpdatePassword entry appears under the last-password-date title as a plain
                // column, not as a DateBox like the login dates.
                AdvObjectItem UpdatePassword = Authenticate.Items.Add("UpdatePassword", ComponentType.Column);
                UpdatePassword.Title = new AdvObjectPart(User.Title(Titles.LastDatePassword));
                if (Dr["UpdatePassword"] != null)
                {
                    UpdatePassword.Value = new ActionResult(Dr["UpdatePassword"].ToString());
                }

                // The Note panel holds one untitled column with the record's UserNote text, left
                // without a value when that entry is null.
                AdvObjectItem Note = Page.Items.Add("Note", ComponentType.Portlet);
                Note.Title = new AdvObjectPart(User.Title(Titles.Note));
                Note.Items = new AdvObjectItems();
                AdvObjectItem UserNoteItem = Note.Items.Add("UserNote", ComponentType.Column);
                if (Dr["UserNote"] != null)
                {
                    UserNoteItem.Value = new ActionResult(Dr["UserNote"].ToString());
                }
                // Returning here leaves the Page using block, which disposes Page, and also ends
                // the scope of the using declaration that holds the record read at the top.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

    }

    /// <summary>
    /// Builds one grid row for a named inherited default; returns null when the program yields no
    /// default for the user's and parent's group classes. UserId and ParentId are looked up as
    /// group keys, not user records, and ParentName is accepted but never read.
    /// </summary>
    public static AdvDataRow SettingDetail(AdvUser User, RunOption RunOption, long UserId, long ParentId, string ParentName, string SettingName)
    {

        // Groups is indexed by the numeric id twice per lookup, once for the null test and once to
        // read GroupClass. For ParentId 0, which Draw passes when the record has no numeric
        // ParentId, the result depends on whether Groups has an entry under 0.
        ApplicationClass SourceClass = null;
        // A missing group leaves SourceClass null, which is passed on as is; the same holds for
        // ParentClass below, so Default receives nulls rather than this method failing early.
        if (User.Business(RunOption).Groups[UserId] != null)
        {
            SourceClass = User.Business(RunOption).Groups[UserId].GroupClass;
        }
        ApplicationClass ParentClass = null;
        if (User.Business(RunOption).Groups[ParentId] != null)
        {
            ParentClass = User.Business(RunOption).Groups[ParentId].GroupClass;
        }
        string SettingSource;
        // SettingSource is filled by Default and is shown, after language lookup, as the origin of
        // every value in this row.
        ProgramDefault ProgramDefault = User.Program(RunOption).Default(SourceClass, ParentClass, out SettingSource);
        // When Default returns null no row is built, and the caller receives null.
        if (ProgramDefault != null)
        {
            AdvDataRow Row = new AdvDataRow();
            // Three columns are always present: the raw SettingName, its language lookup as
            // SettingTitle, and the language lookup of SettingSource.
            Row.Add("SettingName", SettingName);
            Row.Add("SettingTitle", User.Language.GetString(SettingName));
            Row.Add("SettingSource", User.Language.GetString(SettingSource));
            // An unrecognised SettingName falls through with no SettingValue column, so the grid
            // cell for [SettingValue] has nothing to bind for that row.
            switch (SettingName)
            {
                // Default receives no setting name, so the seven rows built by SummarySetting
                // differ only in which property of the returned ProgramDefault each one reads.
                case "DefaultPage":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultPage);
                        break;
                    }
                case "DefaultService":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultService);
                        break;
                    }
                case "DefaultDirectory":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultDirectory);
                        break;
                    }
                case "DefaultThemes":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultThemes);
                        break;
                    }
                case "DefaultBrowse":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultBrowse);
                        break;
                    }
                case "DefaultComplete":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultComplete);
                        break;
                    }
                case "DefaultAlert":
                    {
                        Row.Add("SettingValue", ProgramDefault.DefaultAlert);
                        break;
                    }
            }

            // The row has four columns for a name matched by the switch and three otherwise.
            return Row;
        }
        return null;
    }
    /// <summary>
    /// Builds the setting tab as a grid of inherited defaults. A seven-row in-memory table is
    /// filled only when the parent record exists; four columns then bind the row number, name,
    /// value and source.
    /// </summary>
    private static ActionResult SummarySetting(AdvUser User, RunOption RunOption, long UserId, long ParentId, JsonList BaseDetail)
    {
        using AdvData Data = new AdvData();
        // ParentId is narrowed to int here, so an id above Int32.MaxValue wraps to a different
        // number before the lookup; for example 2147483648 becomes -2147483648.
        UserInfo Parent = UserHandler.Get(User, RunOption, (int)ParentId);
        // With no parent record the table stays empty and SqlResult.ResultType is left unset, so
        // the grid below is drawn from an empty data set.
        if (Parent != null)
        {
            // The parent's user name is looked up and forwarded, and the seven rows below are
            // added in a fixed order, which is the table's row order.
            string ParentName = Parent.UserName;
            // Each call can return null when no program default exists, and that null is added to
            // the table as a row; the seven names must match the cases in SettingDetail or their
            // value is blank.
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultPage"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultService"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultDirectory"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultThemes"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultBrowse"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultComplete"));
            Data.Table.Add(ManageUserSummary.SettingDetail(User, RunOption, UserId, ParentId, ParentName, "DefaultAlert"));
            // Success is recorded only after all seven rows have been added.
            Data.SqlResult.ResultType = ResultType.Success;
        }
        // Unlike the access and mobile grids, this grid sits inside a Section, and its Type
        // attribute is given as the text of HtmlSectionType.Wrapper rather than as the enum value.
        using (AdvObjectItem Board = new AdvObjectItem("Board", ComponentType.Section))
        {
            Board.Items = new AdvObjectItems();
            AdvObjectItem Setting = Board.Items.Add("Grid", ComponentType.DataGrid);
            Setting.AddAttribute(ItemAttribute.Type, HtmlSectionType.Wrapper.ToString());
            Setting.Data = Data;
            Setting.Items = new AdvObjectItems();
            // The Row column shows [inc(_Index)], the same per-row expression used by the other
            // grids in this file.
            AdvObjectItem Id = Setting.Items.Add("Row", ComponentType.Column);
            Id.Class.Append("sp-c-4");
            Id.Title = new AdvObjectPart(User.Title(Titles.Row));
            Id.Value = new ActionResult("[inc(_Index)]");

            AdvObjectItem Title = Setting.Items.Add("Title", ComponentType.Column);
            Title.Class.Append("sp-c-4");
            Title.Title = new AdvObjectPart(User.Title(Titles.Title));
            // The Title column binds SettingName, not the translated SettingTitle that
            // SettingDetail also stores.
            Title.Value = new ActionResult("[SettingName]");

            AdvObjectItem Value = Setting.Items.Add("Value", ComponentType.Column);
            Value.Class.Append("sp-c-4");
            Value.Title = new AdvObjectPart(User.Title(Titles.TypeValue));
            Value.Value = new ActionResult("[SettingValue]");

            AdvObjectItem Source = Setting.Items.Add("Source", ComponentType.Column);
            Source.Class.Append("sp-c-4");
            Source.Title = new AdvObjectPart(User.Title(Titles.CodeSource));
            // Shows the translated origin text that SettingDetail stored under SettingSource.
            Source.Value = new ActionResult("[SettingSource]");
            // BaseDetail is already the request list here, so it goes straight to the compiler.
            return ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail);
        }
    }
    private static ActionResult SummaryAccess(AdvUser User, RunOption RunOption, long UserId, long ParentId, JsonList BaseDetail)
    {
        // The grid lists actions for the current program, not for the user being viewed; UserId
        // and ParentId are not used here.
        using (AdvData DR = Application.Actions.ToData(User, RunOption, (User.Program(RunOption)).ProgramId, true))
        {
            // Columns is owned by a using block and then set as Grid.Items. Both are disposed when
            // their blocks exit, after Compile has returned.
            using (AdvObjectItems Columns = new AdvObjectItems())
            {
                AdvObjectItem Row = Columns.Add("Row", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                Row.Value = new ActionResult("[inc(_Index)]");
                // The counter column is 35 wide and each of the nine other columns is 75, so the
                // widths add up to 35 + 9 × 75 = 710.
                Row.ItemWidth = 35;

                // The same Row variable is reused for each new column, and every Add keeps the
                // earlier columns in Columns. ObjectName and ObjectTitle set no Value, unlike the
                // counter column.
                Row = Columns.Add("ObjectName", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Name));
                Row.ItemWidth = 75;

                Row = Columns.Add("ObjectTitle", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Title));
                Row.ItemWidth = 75;
                // The four permission columns are CheckBox items of type CheckBox, not the
                // Disabled type used on the overview.
                Row = Columns.Add("CanView", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemRead));
                Row.ItemWidth = 75;
                Row = Columns.Add("CanInsert", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemInsert));
                Row.ItemWidth = 75;

                Row = Columns.Add("CanEdit", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemEdit));
                Row.ItemWidth = 75;

                Row = Columns.Add("CanDelete", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemDelete));
                Row.ItemWidth = 75;
                Row = Columns.Add("SourceId", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.CodeSource));
                Row.ItemWidth = 75;
                Row = Columns.Add("SourcePlatform", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Platform));
                Row.ItemWidth = 75;

                // The last column is a button, not a data column; its action is built per row.
                Row = Columns.Add("Access", ComponentType.Button, HtmlButtonType.Default);
                Row.Title = new AdvObjectPart(User.Title(Titles.Access));
                Row.ItemWidth = 75;
                // [ObjectName] is filled per row, so each Access button opens quick access for
                // that row's object.
                Row.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");

                // The grid is compiled on its own, with no Section around it as in the setting and
                // program tabs.
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.DataGrid))
                {
                    Grid.Items = Columns;
                    Grid.Data = DR;
                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    private static ActionResult SummaryMobile(AdvUser User, RunOption RunOption, long UserId, long ParentId, JsonList BaseDetail)
    {
        // Same columns as the access tab but fed from web services of the current program; the
        // user being viewed again does not affect the rows.
        using (AdvData DR = Application.WebServices.ToData(User, RunOption, (User.Program(RunOption)).ProgramId, true))
        {
            using (AdvObjectItems Columns = new AdvObjectItems())
            {
                // These columns repeat the access tab's ten columns item for item, with the same
                // widths; a change to one grid's columns does not reach the other.
                AdvObjectItem Row = Columns.Add("Row", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                Row.Value = new ActionResult("[inc(_Index)]");
                Row.ItemWidth = 35;

                Row = Columns.Add("ObjectName", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Name));
                Row.ItemWidth = 75;

                Row = Columns.Add("ObjectTitle", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Title));
                Row.ItemWidth = 75;
                Row = Columns.Add("CanView", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemRead));
                Row.ItemWidth = 75;
                Row = Columns.Add("CanInsert", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemInsert));
                Row.ItemWidth = 75;

                Row = Columns.Add("CanEdit", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemEdit));
                Row.ItemWidth = 75;

                Row = Columns.Add("CanDelete", ComponentType.CheckBox, HtmlCheckBoxType.CheckBox);
                Row.Title = new AdvObjectPart(User.Title(Titles.ItemDelete));
                Row.ItemWidth = 75;
                Row = Columns.Add("SourceId", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.CodeSource));
                Row.ItemWidth = 75;
                Row = Columns.Add("SourcePlatform", ComponentType.Column);
                Row.Title = new AdvObjectPart(User.Title(Titles.Platform));
                Row.ItemWidth = 75;

                Row = Columns.Add("Access", ComponentType.Button, HtmlButtonType.Default);
                Row.Title = new AdvObjectPart(User.Title(Titles.Access));
                Row.ItemWidth = 75;
                // The Access button leads to the same quick-access page as in the access tab, with
                // the row's [ObjectName].
                Row.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");

                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.DataGrid))
                {
                    Grid.Items = Columns;
                    Grid.Data = DR;
                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    private static ActionResult SummaryProgram(AdvUser User, RunOption RunOption, long UserId, long ParentId, JsonList BaseDetail)
    {
        using (AdvObjectItem Board = new AdvObjectItem("Board", ComponentType.Section))
        {
            Board.Items = new AdvObjectItems();
            // The grid sits in a Section named Board, as in the setting tab.
            AdvObjectItem GridView = Board.Items.Add("Grid", ComponentType.DataGrid);
            // Programs are listed for both the user and its parent id, in browse mode with all
            // visibility states included.
            GridView.Data = UserHandler.GetPrograms(User, RunOption, UserId, ParentId).ToData(User, RunOption
                , ProgramChoice.Browse, ProgramVisible.All);
            GridView.Items = new AdvObjectItems();
            AdvObjectItem Row = GridView.Items.Add("Row", ComponentType.Column);
            Row.Value = new ActionResult("[inc(_Index)]");
            // The row number and the title take class sp-c-4, and the other four columns take
            // sp-c-2.
            Row.Class.Append("sp-c-4");
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));

            AdvObjectItem ProgramTitle = GridView.Items.Add("ProgramTitle", ComponentType.Column);
            ProgramTitle.Value = new ActionResult("[ProgramTitle]");
            ProgramTitle.Class.Append("sp-c-4");
            ProgramTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            AdvObjectItem ProgramName = GridView.Items.Add("ProgramName", ComponentType.Column);
            ProgramName.Value = new ActionResult("[ProgramName]");
            ProgramName.Class.Append("sp-c-2");
            ProgramName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem Active = GridView.Items.Add("Active", ComponentType.Column);
            // boolimage renders the flag as a 20-unit image rather than text.
            Active.Value = new ActionResult("[boolimage(ProgramActive,20)]");
            Active.Class.Append("sp-c-2");
            Active.Title = new AdvObjectPart(User.Title(Titles.Status));

            AdvObjectItem Visible = GridView.Items.Add("Visible", ComponentType.Column);
            // ProgramVisible is shown the same way as ProgramActive, as a boolean image of size
            // 20.
            Visible.Value = new ActionResult("[boolimage(ProgramVisible,20)]");
            Visible.Class.Append("sp-c-2");
            Visible.Title = new AdvObjectPart(User.Title(Titles.Visible));

            // ProgramSource is bound as plain text from the program list.
            AdvObjectItem ProgramSource = GridView.Items.Add("ProgramSource", ComponentType.Column);
            ProgramSource.Value = new ActionResult("[ProgramSource]");
            ProgramSource.Class.Append("sp-c-2");
            ProgramSource.Title = new AdvObjectPart(User.Title(Titles.CodeSource));

            // Compiled with the request list, as every other tab is.
            return ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail);
        }
    }

}
