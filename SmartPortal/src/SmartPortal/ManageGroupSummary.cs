/*
 * Builds the admin summary page for one user group, and the separate fragments shown in its tabs.
 * Draw gets an action name from Code.GetActionType. A known name returns only that fragment. Any
 * other value builds the full page: a header with the group's name, title, active switch and
 * image, a tab list whose overview tab is rendered up front, and a Back link, all passed to
 * UltraPage.ShowPage. Each fragment builds a tree of AdvObjectItem nodes, sometimes bound to
 * AdvData whose bracketed column names fill a repeated row, and compiles it with
 * ElementCompiler.Compile. SummaryDetail is a separate data source that returns log rows or group
 * rows for the user id in a parent row.
 */
using System;
namespace SmartPortal
{
    static class ManageGroupSummary
    {
        /// <summary>
        /// Route prefix shared by action detection, every tab URL, the Back link and the ShowPage
        /// call, so changing it moves all of them together.
        /// </summary>
        private static string BaseUrl = "/admin/group/summary/";
        /// <summary>
        /// BaseDetail.GetList() is called again for each use, so every fragment and the compiler
        /// get the list from this one Parameters object.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            // The action name is matched case-sensitively against the lowercase literals below.
            // Any other string, including null, falls through to the full page in the default
            // branch.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // Each named action returns only its fragment, with no header, tabs or page links
                // around it.
                case "overview":
                    return SummaryOverview(User, RunOption, Group, BaseDetail.GetList());
                case "setting":
                    return SummaryDefault(User, RunOption, Group, BaseDetail.GetList());
                case "program":
                    return SummaryProgram(User, RunOption, Group, BaseDetail.GetList());
                case "access":
                    return SummaryAccess(User, RunOption, Group, BaseDetail.GetList());
                case "mobile":
                    return SummaryMobile(User, RunOption, Group, BaseDetail.GetList());
                default:
                    // The full page is built inside using blocks and returned from inside them.
                    // Control and PageLinks are therefore disposed only after Compile and ShowPage
                    // have returned.
                    using(AdvObjectItem Control = new AdvObjectItem("Page", ComponentType.PageDivision))
                    {
                        Control.Items = new AdvObjectItems();
                        AdvObjectItem PageDivision = Control.Items.Add("Detail", ComponentType.PageDivision);
                        PageDivision.Items = new AdvObjectItems();
                        // The header division holds two sections side by side: PageLeft (Rows 8)
                        // for the text fields and switch, and PageRight (Rows 4) for the image.
                        PageDivision.Class.Append("sp-c-12");
                        AdvObjectItem PageLeft = PageDivision.Items.Add("PageLeft", ComponentType.PageSection);
                        PageLeft.Items = new AdvObjectItems();
                        PageLeft.AddAttribute(ItemAttribute.Rows, 8);
                        PageLeft.Class.Append("sp-f");
                        AdvObjectItem GroupName = PageLeft.Items.Add("GroupName", ComponentType.Text);
                        GroupName.Title = new AdvObjectPart(User.Title(Titles.Name));
                        GroupName.Value = new ActionResult(Group.GroupName);
                        AdvObjectItem GroupTitle = PageLeft.Items.Add("GroupTitle", ComponentType.Text);
                        GroupTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                        GroupTitle.Value = new ActionResult(Group.GroupTitle);
                        AdvObjectItem GroupActive = PageLeft.Items.Add("GroupActive", ComponentType.CheckBox, HtmlCheckBoxType.Switch);
                        GroupActive.Title = new AdvObjectPart(User.Title(Titles.Active));
                        // The switch receives the text form of GroupActive produced by ToString,
                        // not the value itself.
                        GroupActive.Value = new ActionResult(Group.GroupActive.ToString());
                        AdvObjectItem PageRight = PageDivision.Items.Add("PageRight", ComponentType.PageSection);
                        PageRight.Items = new AdvObjectItems();
                        PageRight.AddAttribute(ItemAttribute.Rows, 4);
                        PageRight.Class.Append("sp-f");
                        AdvObjectItem GroupImage = PageRight.Items.Add("GroupImage", ComponentType.Image);
                        GroupImage.Title = new AdvObjectPart(User.Title(Titles.Image));
                        GroupImage.Image = new AdvObjectImage(Group.GroupImage);
                        // TabList sits beside the header division, directly under Control, so tabs
                        // render below the group details.
                        AdvObjectItem TabList = Control.Items.Add("TabList", ComponentType.TabList);
                        TabList.Items = new AdvObjectItems();
                        AdvObjectItem OverView = TabList.Items.Add("OverView", ComponentType.Tab);
                        // Each tab URL is BaseUrl plus an action segment plus the GroupId query.
                        // For GroupId 7 the overview tab passes "/overview/?GroupId=7" to
                        // CreateUrl.
                        OverView.Action = User.CreateUrl(RunOption, BaseUrl, "/overview/?GroupId=" + Group.GroupId.ToString());
                        OverView.Title = new AdvObjectPart(User.Title(Titles.OverView));
                        // Only the overview tab gets a Value computed here, so the page opens with
                        // that content already compiled. The other tabs carry only a URL and a
                        // title.
                        OverView.Value = SummaryOverview(User, RunOption, Group, BaseDetail.GetList());
                        AdvObjectItem Setting = TabList.Items.Add("Setting", ComponentType.Tab);
                        Setting.Action = User.CreateUrl(RunOption, BaseUrl, "/Setting/?GroupId=" + Group.GroupId.ToString());
                        Setting.Title = new AdvObjectPart(User.Title(Titles.Setting));
                        AdvObjectItem Programs = TabList.Items.Add("Programs", ComponentType.Tab);
                        Programs.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/?GroupId=" + Group.GroupId.ToString());
                        Programs.Title = new AdvObjectPart(User.Title(Titles.Programs));
                        AdvObjectItem Access = TabList.Items.Add("Access", ComponentType.Tab);
                        Access.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?GroupId=" + Group.GroupId.ToString());
                        Access.Title = new AdvObjectPart(User.Title(Titles.Access));
                        AdvObjectItem Mobile = TabList.Items.Add("Mobile", ComponentType.Tab);
                        Mobile.Action = User.CreateUrl(RunOption, BaseUrl, "/Mobile/?GroupId=" + Group.GroupId.ToString());
                        Mobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                        // PageLinks is not added to Control's tree. It goes to ShowPage as its own
                        // argument, so it is rendered apart from the compiled body.
                        using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            // Back targets the parent of BaseUrl as computed by
                            // UltraUrl.ParentUrl, not a fixed path.
                            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");
                            // The page heading is the group name and title joined by one space,
                            // for example "Sales" and "Team" give "Sales Team". The body is
                            // Control compiled with the request list. The string arguments are
                            // passed in position as shown.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, Group.GroupName + " " + Group.GroupTitle, ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail.GetList()), "ManageUser", "", "", "", PageLinks, BaseDetail);
                        }
                    }
            }
        }
        /// <summary>
        /// Chooses rows by the lowercased section name: "logs" gives the user's log rows, "group"
        /// gives the user's group rows, and any other name gives null. The user id always comes
        /// from the UserId column of ParentData, read as text.
        /// </summary>
        public static AdvData SummaryDetail(AdvUser User, RunOption RunOption, SmartPlatform.Ultra UltraSection, AdvDataRow ParentData, JsonList BaseDetail)
        {
            string UserId = ParentData["UserId"].ToString();
            // The SqlOption for the main data source is created before the branch and disposed on
            // every exit, including the logs path, which does not receive it.
            using(SqlOption SqlOption = new SqlOption(SqlSource.MainData))
            {
                if ((UltraSection.Name.ToLower() == "logs"))
                    return UserLogHandler.GetLogsByUserId(User, RunOption, UserId, ParentData, BaseDetail);
                else if ((UltraSection.Name.ToLower() == "group"))
                {
                    // The text id must parse as a long. For example "42" becomes 42, while "abc"
                    // or an empty string returns null before any query runs.
                    long UserNumber;
                    if (!long.TryParse(UserId, out UserNumber))
                        return null;
                    // The parsed number is written back as text, so the statement reads "Select *
                    // from UserGroupsInfo where (Deleted=0)and(UserId=42)" for user 42. Only rows
                    // not marked deleted come back.
                    return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserGroupsInfo where (Deleted=" + 0.ToString() + ")" + "and(UserId=" + UserNumber.ToString() + ")");
                }
                // Reached for any section name other than "logs" or "group".
                return null;
            }
        }
        /// <summary>
        /// Builds the overview fragment as two full-width panels. The first is a detail portlet
        /// with the group's image, name, title and active switch. The second is an action portlet
        /// of links that change with the caller's access.
        /// </summary>
        public static ActionResult SummaryOverview(AdvUser User, RunOption RunOption, UserGroup Group, JsonList BaseDetail)
        {
            using (AdvObjectItem Control = new AdvObjectItem("Page", ComponentType.PageDivision))
            {
                Control.Items = new AdvObjectItems();
                AdvObjectItem GroupDetail = Control.Items.Add("GroupDetail", ComponentType.PageDivision);
                GroupDetail.Items = new AdvObjectItems();
                GroupDetail.Class.Append("sp-c-12");
                GroupDetail.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Panel.ToString());
                AdvObjectItem Portlet = GroupDetail.Items.Add("Portlet", ComponentType.Portlet);
                Portlet.Title = new AdvObjectPart(User.Title(Titles.Detail));
                Portlet.Items = new AdvObjectItems();
                AdvObjectItem PageDetail = Portlet.Items.Add("PageDetail", ComponentType.PageSection);
                PageDetail.Items = new AdvObjectItems();
                PageDetail.Class.Append("sp-p-flat");
                // Unlike the header in Draw, these items carry no titles, only values.
                AdvObjectItem GroupImage = PageDetail.Items.Add("GroupImage", ComponentType.Image);
                GroupImage.Image = new AdvObjectImage(Group.GroupImage);
                AdvObjectItem GroupName = PageDetail.Items.Add("GroupName", ComponentType.Text);
                GroupName.Value = new ActionResult(Group.GroupName);
                // The item named FirstName holds Group.GroupTitle.
                AdvObjectItem FirstName = PageDetail.Items.Add("FirstName", ComponentType.Text);
                FirstName.Value = new ActionResult(Group.GroupTitle);
                AdvObjectItem GroupActive = PageDetail.Items.Add("GroupActive", ComponentType.CheckBox, HtmlCheckBoxType.Switch);
                GroupActive.Value = new ActionResult(Group.GroupActive.ToString());
                AdvObjectItem GroupAction = Control.Items.Add("GroupAction", ComponentType.PageDivision);
                GroupAction.Items = new AdvObjectItems();
                GroupAction.Class.Append("sp-c-12");
                GroupAction.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Panel.ToString());
                AdvObjectItem Portlet2 = GroupAction.Items.Add("Portlet", ComponentType.Portlet);
                Portlet2.Title = new AdvObjectPart(User.Title(Titles.Action));
                Portlet2.Items = new AdvObjectItems();
                // Edit is always added and gets its access rule through SetAccess. Delete below is
                // added only when RunOption.CheckAccess passes for the Delete role.
                AdvObjectItem Edit = Portlet2.Items.Add("Edit", SystemElementType.Link);
                Edit.Action = User.CreateUrl(RunOption, @"/admin/Group/edit/?GroupId=" + Group.GroupId.ToString());
                Edit.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/edit.png"));
                Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                Edit.SetAccess(User, RunOption, AccessRole.Edit);
                if(RunOption.CheckAccess(User, AccessRole.Delete))
                {
                    AdvObjectItem delete = Portlet2.Items.Add("delete", SystemElementType.Link);
                    // Every action link passes the group through the same "?GroupId=" query suffix
                    // on its own admin path.
                    delete.Action = User.CreateUrl(RunOption, @"/admin/Group/delete/?GroupId=" + Group.GroupId.ToString());
                    delete.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/delete.png"));
                    delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                }

                // Menu and Dashboard links are added for every caller, with no access check.
                AdvObjectItem menu = Portlet2.Items.Add("delete", SystemElementType.Link);
                menu.Action = User.CreateUrl(RunOption, @"/admin/Group/Menu/?GroupId=" + Group.GroupId.ToString());
                menu.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/Menu.png"));
                menu.Title = new AdvObjectPart(User.Title(Titles.Menu));
                AdvObjectItem dashboard = Portlet2.Items.Add("dashboard", SystemElementType.Link);
                dashboard.Action = User.CreateUrl(RunOption, @"/admin/Group/dashboard/?GroupId=" + Group.GroupId.ToString());
                dashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/dashboard.png"));
                dashboard.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
                // The six links in this block, property, member, program, Start, Role and policy,
                // appear only when the caller passes the Edit check. Policy points at
                // /admin/policy/ rather than a path under /admin/Group/.
                if(RunOption.CheckAccess(User, AccessRole.Edit))
                {
                    AdvObjectItem property = Portlet2.Items.Add("property", SystemElementType.Link);
                    property.Action = User.CreateUrl(RunOption, @"/admin/Group/property/?GroupId=" + Group.GroupId.ToString());
                    property.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/property.png"));
                    property.Title = new AdvObjectPart(User.Title(Titles.Property));
                    AdvObjectItem Member = Portlet2.Items.Add("member", SystemElementType.Link);
                    Member.Action = User.CreateUrl(RunOption, @"/admin/Group/member/?GroupId=" + Group.GroupId.ToString());
                    Member.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/member.png"));
                    Member.Title = new AdvObjectPart(User.Title(Titles.Member));
                    AdvObjectItem program = Portlet2.Items.Add("program", SystemElementType.Link);
                    program.Action = User.CreateUrl(RunOption, @"/admin/Group/program/?GroupId=" + Group.GroupId.ToString());
                    program.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/program.png"));
                    program.Title = new AdvObjectPart(User.Title(Titles.Program));
                    AdvObjectItem Start = Portlet2.Items.Add("Start", SystemElementType.Link);
                    Start.Action = User.CreateUrl(RunOption, @"/admin/group/Start/?GroupId=" + Group.GroupId.ToString());
                    Start.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/Start.png"));
                    Start.Title = new AdvObjectPart(User.Title(Titles.Start));
                    AdvObjectItem Role = Portlet2.Items.Add("Role", SystemElementType.Link);
                    Role.Action = User.CreateUrl(RunOption, @"/admin/group/Role/?GroupId=" + Group.GroupId.ToString());
                    Role.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/Role.png"));
                    Role.Title = new AdvObjectPart(User.Title(Titles.Role));
                    AdvObjectItem policy = Portlet2.Items.Add("policy", SystemElementType.Link);
                    policy.Action = User.CreateUrl(RunOption, @"/admin/policy/?GroupId=" + Group.GroupId.ToString());
                    policy.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/policy.png"));
                    policy.Title = new AdvObjectPart(User.Title(Titles.Policy));
                }

                // Unlike the other fragments, this call passes null before BaseDetail to Compile.
                return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, null, BaseDetail);
            }
        }

        /// <summary>
        /// Returns one row with columns SettingName, SettingValue and SettingSource for a single
        /// named default. Defaults are resolved from the classes of the group and of its parent.
        /// </summary>
        public static AdvDataRow DefaultDetail(AdvUser User, RunOption RunOption, long GroupId, long ParentId, string ParentName, string SettingName)
        {
            AdvDataRow myRow = new AdvDataRow();
            ApplicationClass defClass = null;
            // A group id not found in Groups leaves its class null. The null is still passed to
            // Default, so an unknown group or parent does not stop the lookup.
            if(User.Business(RunOption).Groups[GroupId] != null)
            {
                defClass = User.Business(RunOption).Groups[GroupId].GroupClass;
            }

            ApplicationClass ParentClass = null;
            if(User.Business(RunOption).Groups[ParentId] != null)
            {
                ParentClass = User.Business(RunOption).Groups[ParentId].GroupClass;
            }

            string Source;
            // Default fills Source through its out parameter, and that value is written to the
            // SettingSource column.
            ProgramDefault ProgDef = User.Program(RunOption).Default(defClass, ParentClass, out Source);
            // When Default returns null, or SettingName matches no case below, the row stays
            // empty, and the caller still adds it to its table.
            if(ProgDef != null)
            {
                // SettingName is matched case-sensitively. Only these three names produce columns.
                switch (SettingName)
                {
                    case "DefaultLogin":
                    {
                        myRow.Add("SettingName", SettingName);
                        myRow.Add("SettingValue", ProgDef.DefaultLogin);
                        myRow.Add("SettingSource", Source);
                        break;
                    }
                    case "DefaultKeyActive":
                    {
                        myRow.Add("SettingName", SettingName);
                        myRow.Add("SettingValue", ProgDef.DefaultKeyActive);
                        myRow.Add("SettingSource", Source);
                        break;
                    }
                    case "DefaultKeyTime":
                    {
                        myRow.Add("SettingName", SettingName);
                        myRow.Add("SettingValue", ProgDef.DefaultKeyTime);
                        myRow.Add("SettingSource", Source);
                        break;
                    }
                }
            }

            return myRow;
        }

        /// <summary>
        /// Builds a three-row settings table and shows it through a row template on a board.
        /// </summary>
        public static ActionResult SummaryDefault(AdvUser User, RunOption RunOption, UserGroup Group, JsonList BaseDetail)
        {
            using (AdvData Data = new AdvData())
            {
                // The parent's name is looked up once and passed to all three DefaultDetail calls.
                string ParentName = GroupHandler.GetName(User, RunOption, Group.ParentId);
                // The rows are added in a fixed order, DefaultLogin, DefaultKeyActive, then
                // DefaultKeyTime, and that is the order they are displayed in.
                Data.Table.Add(DefaultDetail(User, RunOption, Group.GroupId, Group.ParentId, ParentName, "DefaultLogin"));
                Data.Table.Add(DefaultDetail(User, RunOption, Group.GroupId, Group.ParentId, ParentName, "DefaultKeyActive"));
                Data.Table.Add(DefaultDetail(User, RunOption, Group.GroupId, Group.ParentId, ParentName, "DefaultKeyTime"));
                // Marks the hand-built rows as a table result, so the section bound to this data
                // repeats its template once per row.
                Data.SqlResult.ResultType = ResultType.Table;
                using (AdvObjectItem Control = new AdvObjectItem("Board", ComponentType.Board))
                {
                    Control.Items = new AdvObjectItems();
                    AdvObjectItem Section = Control.Items.Add("Section", ComponentType.Section);
                    Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.Content.ToString());
                    Section.Data = Data;
                    Section.Items = new AdvObjectItems();
                    AdvObjectItem Row = Section.Items.Add("Row", ComponentType.PageDivision);
                    Row.Items = new AdvObjectItems();
                    Row.Class.Append("sp-r");
                    AdvObjectItem Title = Row.Items.Add("Title", ComponentType.PageDivision);
                    Title.Class.Append("sp-c-4");
                    // The bracketed names are the column names DefaultDetail writes, so each
                    // template row shows one setting's name, value and source.
                    Title.Value = new ActionResult("[SettingName]");
                    Title.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Panel.ToString());
                    AdvObjectItem Value = Row.Items.Add("Value", ComponentType.PageDivision);
                    Value.Class.Append("sp-c-4");
                    Value.Value = new ActionResult("[SettingValue]");
                    Value.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Panel.ToString());
                    AdvObjectItem Source = Row.Items.Add("Source", ComponentType.PageDivision);
                    Source.Class.Append("sp-c-4");
                    Source.Value = new ActionResult("[SettingSource]");
                    Source.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Panel.ToString());
                    return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Shows the actions of the current program, found through
        /// User.Program(RunOption).ProgramId, in a grid. The rows do not depend on which group is
        /// passed in.
        /// </summary>
        public static ActionResult SummaryAccess(AdvUser User, RunOption RunOption, UserGroup Group, JsonList BaseDetail)
        {
            using (AdvData ActionData = Application.Actions.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Data = ActionData;
                    Grid.Items = new AdvObjectItems();
                    // One variable is reused for each column. The grid's columns are one Access
                    // button followed by nine text columns, in the order they are added.
                    AdvObjectItem Access = Grid.Items.Add("Access", ComponentType.Button, HtmlButtonType.Button);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Access));
                    Access = Grid.Items.Add("Protected", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Protected));
                    Access = Grid.Items.Add("Title", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Title));
                    Access = Grid.Items.Add("Name", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Name));
                    Access = Grid.Items.Add("View", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.View));
                    Access = Grid.Items.Add("Insert", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Access = Grid.Items.Add("Edit", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Access = Grid.Items.Add("Delete", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Access = Grid.Items.Add("Source", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Source));
                    Access = Grid.Items.Add("Platform", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Platform));
                    // Compiles the grid alone, with no surrounding board or section.
                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Uses the same ten-column layout as SummaryAccess, but its rows come from
        /// Application.WebServices for the current program. A column change in one method needs the
        /// same change in the other to keep the two tabs alike.
        /// </summary>
        public static ActionResult SummaryMobile(AdvUser User, RunOption RunOption, UserGroup Group, JsonList BaseDetail)
        {
            using (AdvData ActionData = Application.WebServices.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Data = ActionData;
                    Grid.Items = new AdvObjectItems();
                    AdvObjectItem Access = Grid.Items.Add("Access", ComponentType.Button, HtmlButtonType.Button);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Access));
                    Access = Grid.Items.Add("Protected", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Protected));
                    Access = Grid.Items.Add("Title", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Title));
                    Access = Grid.Items.Add("Name", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Name));
                    Access = Grid.Items.Add("View", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.View));
                    Access = Grid.Items.Add("Insert", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Access = Grid.Items.Add("Edit", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Access = Grid.Items.Add("Delete", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Access = Grid.Items.Add("Source", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Source));
                    Access = Grid.Items.Add("Platform", ComponentType.Text);
                    Access.Title = new AdvObjectPart(User.Title(Titles.Platform));
                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Lists the programs available to the group as one template row per program, shown on a
        /// board.
        /// </summary>
        public static ActionResult SummaryProgram(AdvUser User, RunOption RunOption, UserGroup Group, JsonList BaseDetail)
        {
            using (AdvObjectItem Control = new AdvObjectItem("Board", ComponentType.Board))
            {
                Control.Items = new AdvObjectItems();
                AdvObjectItem Section = Control.Items.Add("Section", ComponentType.Section);
                Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.Content.ToString());
                // Programs are fetched for both the group id and its parent id, then converted
                // with the Relative choice and Visible filter. Only rows that ToData keeps under
                // those options are displayed.
                Section.Data = UserHandler.GetPrograms(User, RunOption, Group.GroupId, Group.ParentId).ToData(User, RunOption, ProgramChoice.Relative, ProgramVisible.Visible);
                Section.Items = new AdvObjectItems();
                AdvObjectItem Row = Section.Items.Add("Row", ComponentType.PageDivision);
                Row.Items = new AdvObjectItems();
                Row.Class.Append("sp-r");
                // Each template item names a data column in brackets. The widths add up to the
                // full row: 4 for the title and 2 each for the four other columns.
                AdvObjectItem Item = Row.Items.Add("ProgramTitle", ComponentType.Text);
                Item.Value = new ActionResult("[ProgramTitle]");
                Item.Class.Append("sp-c-4");
                Item = Row.Items.Add("ProgramName", ComponentType.Text);
                Item.Value = new ActionResult("[ProgramName]");
                Item.Class.Append("sp-c-2");
                Item = Row.Items.Add("ProgramActive", ComponentType.CheckBox, HtmlCheckBoxType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                Item.Class.Append("sp-c-2");
                Item = Row.Items.Add("Visible", ComponentType.Text);
                // The Visible column passes ProgramVisible through the boolimage template
                // expression with argument 20, instead of showing the raw column.
                Item.Value = new ActionResult("[boolimage(ProgramVisible,20)]");
                Item.Class.Append("sp-c-2");
                Item = Row.Items.Add("ProgramSource", ComponentType.Text);
                Item.Value = new ActionResult("[ProgramSource]");
                Item.Class.Append("sp-c-2");
                return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
            }
        }
    }
}
