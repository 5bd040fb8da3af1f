/*
 * Builds the admin summary views for one group as trees of AdvObjectItem nodes that
 * ElementCompiler.Compile turns into an ActionResult. Show reads GroupId from the request detail
 * and loads the group row through GroupControl.GetData. It then uses the action type under
 * "/admin/group/summary/" to pick one sub-view (overview, setting, program, access or mobile), or
 * builds the full page: a header, a tab list whose tabs link back to those sub-view URLs, and a
 * Back toolbar, wrapped by UltraPage.ShowPage. Each Summary method builds its own tree and
 * compiles it straight away, so no state is shared between calls. SummaryDetail returns query data
 * for sections named "logs" or "group".
 */
using System;

using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;

using System.Xml.Schema;
using System.Xml.Serialization;

using System.Web;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Claims;
using System.Net.Mail;
using Microsoft.IdentityModel.Tokens;
using Google.Authenticator;

/// <summary>
/// Stateless collection of view builders; every method takes the current user, the run option and
/// the request detail, and returns compiled output or data.
/// </summary>
internal static class GroupSummary
{

    /// <summary>
    /// Entry point for the group summary route; returns a message result when GroupId is absent or
    /// not an integer, an error page when no group row exists, and otherwise either a single
    /// sub-view or the full tabbed page.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Stays 0 unless TryParse succeeds; both a null field and text such as "abc" take the
        // early return below.
        long GroupId = 0;
        //---------------------------------------------
        if ((BaseDetail["GroupId"] == null) || (!long.TryParse(BaseDetail["GroupId"].ToString(FieldType.Integer), out GroupId)))
        {
            // Records a warning through ShowProlog before any data is loaded, so a bad request
            // never reaches GroupControl.GetData.
            Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Group, Messages.ErrorNotEnoughParam, "UserId");
            // Only the localized message is returned here; no page shell is built around it.
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
        //---------------------------------------------
        ActionResult Results;
        //---------------------------------------------
        long ParentId = 0;

        // The reader is disposed when this block ends, so every step that reads Data columns,
        // including the page title built from FirstName and LastName, has to stay inside it.
        using (AdvData Data = GroupControl.GetData(User, RunOption, GroupId))
        {
            // Read moves to the first row; false means no group matched GroupId and control goes
            // to the else branch.
            if (Data.Read())
            {
                // ParentId keeps 0 when the column does not parse, and that 0 is passed on to
                // every sub-view.
                long.TryParse(Data["ParentId"].ToString(), out ParentId);

                // The returned name selects the view; the switch below compares it with exact,
                // case-sensitive string matches.
                string PageName = Code.GetActionType(User, RunOption, BaseDetail, "/admin/group/summary/");

                switch (PageName)
                {
                    case "overview":
                        // Each named case returns only its fragment, which lets a tab URL load one
                        // tab's content without the page shell.
                        Results = GroupSummary.SummaryOverview(User, RunOption, GroupId, ParentId, BaseDetail);
                        break;

                    case "setting":
                        Results = GroupSummary.SummaryDefault(User, RunOption, GroupId, ParentId, BaseDetail);
                        break;

                    case "program":
                        Results = GroupSummary.SummaryProgram(User, RunOption, GroupId, ParentId, BaseDetail);
                        break;

                    case "access":
                        Results = GroupSummary.SummaryAccess(User, RunOption, GroupId, ParentId, BaseDetail);
                        break;

                    case "mobile":
                        Results = GroupSummary.SummaryMobile(User, RunOption, GroupId, ParentId, BaseDetail);
                        break;

                    // Any other action name, including an empty one, builds the full page.
                    default:
                        //---------------------------------
                        // Create Elements Object
                        //---------------------------------
                        using (AdvObjectItem RootObject = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            // Every container gets a fresh AdvObjectItems before Add is called on
                            // it; the same pattern repeats for each nested item.
                            RootObject.Items = new AdvObjectItems();
                            //------------------------------
                            AdvObjectItem Object = RootObject.Items.Add("Detail", ComponentType.Page);
                            Object.Items = new AdvObjectItems();

                            // The header values are bracketed field names such as "[GroupImage]",
                            // not values read from Data; they are handed to the compiler together
                            // with BaseDetail.
                            AdvObjectItem _O = Object.Items.Add("GroupImage", ComponentType.Picture);
                            _O.Image = new AdvObjectImage("[GroupImage]");

                            _O = Object.Items.Add("GroupName", ComponentType.Label);
                            _O.Value = new ActionResult("[GroupName]");

                            _O = Object.Items.Add("FirstName", ComponentType.Label);
                            _O.Value = new ActionResult("[FirstName]");

                            _O = Object.Items.Add("GroupActive", ComponentType.Label);
                            _O.Value = new ActionResult("[GroupActive]");

                            //------------------------------
                            AdvObjectItem Tabs = RootObject.Items.Add("TabList", ComponentType.TabList);
                            // Five tabs are added in a fixed order: overview, setting, programs,
                            // access, mobile.
                            Tabs.Items = new AdvObjectItems();

                            //---------------------------
                            Object = Tabs.Items.Add("OverView", ComponentType.Tab);
                            // The group id is appended as a query string, for example GroupId 42
                            // gives "...?GroupId=42".
                            Object.Action = User.CreateUrl(RunOption, "/admin/Group/summary/overview/?GroupId=" + GroupId.ToString());
                            Object.Title = new AdvObjectPart(User.Title(Titles.Overview));
                            // Only the overview tab gets its content rendered now; the other four
                            // carry just an Action URL and a title.
                            Object.Value = GroupSummary.SummaryOverview(User, RunOption, GroupId, ParentId, BaseDetail);

                            //---------------------------
                            Object = Tabs.Items.Add("Setting", ComponentType.Tab);
                            Object.Action = User.CreateUrl(RunOption, "/admin/Group/summary/Setting/?GroupId=" + GroupId.ToString());
                            Object.Title = new AdvObjectPart(User.Title(Titles.Setting));

                            //---------------------------
                            Object = Tabs.Items.Add("Programs", ComponentType.Tab);
                            Object.Action = User.CreateUrl(RunOption, "/admin/Group/summary/Program/?GroupId=" + GroupId.ToString());
                            Object.Title = new AdvObjectPart(User.Title(Titles.Programs));

                            //---------------------------
                            Object = Tabs.Items.Add("Access", ComponentType.Tab);
                            Object.Action = User.CreateUrl(RunOption, "/admin/Group/summary/Access/?GroupId=" + GroupId.ToString());
                            Object.Title = new AdvObjectPart(User.Title(Titles.Access));

                            //---------------------------
                            Object = Tabs.Items.Add("Mobile", ComponentType.Tab);
                            Object.Action = User.CreateUrl(RunOption, "/admin/Group/summary/Mobile/?GroupId=" + GroupId.ToString());
                            Object.Title = new AdvObjectPart(User.Title(Titles.Mobile));

                            //------------------------------
                            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                Links.Items = new AdvObjectItems();
                                //------------------------------
                                _O = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                // The Back button points to the group list route.
                                _O.Action = User.CreateUrl(RunOption, "/admin/group/");
                                _O.Title = new AdvObjectPart(User.Title(Titles.Back));
                                _O.Image = new AdvObjectImage("Back.png");

                                //------------------------------
                                Results = UltraPage.ShowPage(
                                    User,
                                    RunOption,
                                    "/admin/group/summary/",
                                    Data["FirstName"].ToString() + " " + Data["LastName"].ToString(),
                                    ElementCompiler.Compile(User, RunOption, RootObject, RunOption.DrawOption, BaseDetail),
                                    "ManageUser",
                                    "",
                                    "",
                                    "",
                                    Links,
                                    BaseDetail);
                            }
                        }
                        break;
                }
            }
            else
            {
                // The logged text has the group id appended after a colon, for example "...:42",
                // so the missing id can be found in the log.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Group, Messages.ErrorFindUser, User.Message(Messages.ErrorFindUser) + ":" + GroupId.ToString());
                // The result is assigned rather than returned so that the reader is disposed
                // before the single return at the end.
                Results = UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorFindUser));
            }
            //--------------------------
        }

        //--------------------------
        return Results;
    }

    /// <summary>
    /// Returns query data for the parent row's user, chosen by the section name, or null for any
    /// other section.
    /// </summary>
    public static AdvData SummaryDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow ParentData, DetailList BaseDetail)
    {
        // Reparsing the id and turning the number back into text means only digits, with an
        // optional minus sign, reach the SQL text; unparseable input becomes "0".
        string UserId = ParentData["UserId"].ToString();
        long UserIdNumber;
        long.TryParse(UserId, out UserIdNumber);
        UserId = UserIdNumber.ToString();
        // The same option object serves whichever query runs and is disposed after the query
        // returns.
        using (SqlOption Option = new SqlOption())
        {
            // The section name is lower-cased before comparing, so "Logs" and "LOGS" both match.
            // The logs query counts rows per LogTypeId and first goes through ShortCodes.Compile
            // with the parent row and base detail.
            if (UltraSection.Name.ToLower() == "logs")
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                    ShortCodes.Compile(User, RunOption, "Select LogTypeId,Count(*) as LogTypeCount from UserLogsInfo where (UserId=" + UserId + ") Group by LogTypeId", ParentData, BaseDetail, 0, false));

            else if (UltraSection.Name.ToLower() == "group")
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                    "Select * from UserGroupsInfo where (Deleted=0)and(UserId=" + UserId + ")");

            else
                return null;
        }

    }

    /// <summary>
    /// Renders two full-width portlets: one with the group's details read directly from its data
    /// row, and one with action links whose URLs keep the "[GroupId]" placeholder.
    /// </summary>
    public static ActionResult SummaryOverview(AdvUser User, RunOption RunOption, long GroupId, long ParentId, DetailList BaseDetail)
    {
        using (SqlOption Option = new SqlOption())
        {
            // The group is loaded again by id and converted to a DetailList, so the labels below
            // hold real values rather than the bracketed names used in Show.
            using (DetailList Detail = GroupControl.GetData(User, RunOption, GroupId).ToRowDetail())
            {
                using (AdvObjectItem RootObject = new AdvObjectItem("Page", ComponentType.Division))
                {
                    RootObject.Items = new AdvObjectItems();
                    //------------------------------
                    AdvObjectItem Object = RootObject.Items.Add("GroupDetail", ComponentType.Division);
                    Object.Items = new AdvObjectItems();
                    // "sp-c-12" spans the whole row, and the NoContainer type attribute is set on
                    // each outer division.
                    Object.Class.Append("sp-c-12");
                    Object.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    AdvObjectItem Portlet = Object.Items.Add("Portlet", ComponentType.Portlet);
                    Portlet.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    Portlet.Items = new AdvObjectItems();

                    AdvObjectItem Item = Portlet.Items.Add("PageDetail", ComponentType.Page);
                    Item.Items = new AdvObjectItems();

                    AdvObjectItem _O = Item.Items.Add("GroupImage", ComponentType.Picture);
                    _O.Image = new AdvObjectImage(Detail.Get("GroupImage"));

                    _O = Item.Items.Add("GroupName", ComponentType.Label);
                    _O.Value = new ActionResult(Detail.Get("GroupName"));

                    _O = Item.Items.Add("FirstName", ComponentType.Label);
                    _O.Value = new ActionResult(Detail.Get("FirstName"));

                    _O = Item.Items.Add("GroupActive", ComponentType.Label);
                    _O.Value = new ActionResult(Detail.Get("GroupActive"));

                    //------------------------------
                    Object = RootObject.Items.Add("GroupAction", ComponentType.Division);
                    Object.Items = new AdvObjectItems();
                    Object.Class.Append("sp-c-12");
                    Object.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    Portlet = Object.Items.Add("Portlet", ComponentType.Portlet);
                    Portlet.Title = new AdvObjectPart(User.Title(Titles.Actions));
                    Portlet.Items = new AdvObjectItems();

                    // The Edit link is always added, but SetAccess ties it to the CanEdit role.
                    Item = Portlet.Items.Add("Edit", SystemElementType.LinkIcon);
                    Item.Action = User.CreateUrl(RunOption, "/admin/Group/edit/?GroupId=[GroupId]");
                    Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));
                    Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Item.SetAccess(User, RunOption, AccessRole.CanEdit);

                    // The delete link exists only when the run option's access allows deletion.
                    if (RunOption.Access.CanDelete == true)
                    {
                        Item = Portlet.Items.Add("delete", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, "/admin/Group/delete/?GroupId=[GroupId]");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/delete.png"));
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    }

                    // The menu link is added whatever the access flags are.
                    Item = Portlet.Items.Add("delete", SystemElementType.LinkIcon);
                    Item.Action = User.CreateUrl(RunOption, "/admin/Group/Menu/?GroupId=[GroupId]");
                    Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Menu.png"));
                    Item.Title = new AdvObjectPart(User.Title(Titles.Menu));

                    // The dashboard link is also added whatever the access flags are.
                    Item = Portlet.Items.Add("dashboard", SystemElementType.LinkIcon);
                    Item.Action = User.CreateUrl(RunOption, "/admin/Group/dashboard/?GroupId=[GroupId]");
                    Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
                    Item.Title = new AdvObjectPart(User.Title(Titles.Dashboard));

                    // Property, member, program and access links appear only with edit access; the
                    // access link leads to "/admin/Access/" rather than a group route.
                    if (RunOption.Access.CanEdit == true)
                    {
                        Item = Portlet.Items.Add("property", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, "/admin/Group/property/?GroupId=[GroupId]");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/property.png"));
                        Item.Title = new AdvObjectPart(User.Title(Titles.Property));

                        Item = Portlet.Items.Add("member", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, "/admin/Group/member/?GroupId=[GroupId]");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/member.png"));
                        Item.Title = new AdvObjectPart(User.Title(Titles.Member));

                        Item = Portlet.Items.Add("program", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, "/admin/Group/program/?GroupId=[GroupId]");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/program.png"));
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));

                        Item = Portlet.Items.Add("Access", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, "/admin/Access/?GroupId=[GroupId]");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                        Item.Title = new AdvObjectPart(User.Title(Titles.Access));
                    }

                    //------------------------------------
                    return ElementCompiler.Compile(User, RunOption, RootObject, RunOption.DrawOption, null, BaseDetail);
                }

            }
        }

    }

    /// <summary>
    /// Builds one three-column row (name, value, source) for a single default setting. The row is
    /// empty when no default is resolved or the setting name is not one of the three handled below.
    /// </summary>
    public static AdvDataRow DefaultDetail(AdvUser User, RunOption RunOption, long GroupId, long ParentId, string ParentName, string SettingName)
    {
        // The row starts with no columns, and that empty row is what the caller receives when
        // nothing is added.
        AdvDataRow Detail = new AdvDataRow();
        string Source;
        // A group or parent that is not found passes a null class. Source receives where the value was taken from, and it is
        // shown in the third column.
        ProgramDefault Default = User.Program(RunOption).Default(User.Business(RunOption).Groups[GroupId]?.GroupClass, User.Business(RunOption).Groups[ParentId]?.GroupClass, out Source);
        // A null default leaves the row empty, and it is still added to the table by the caller.
        if (Default != null)
        {
            // Only "DefaultLogin", "DefaultKeyActive" and "DefaultKeyTime" are handled; any other
            // name adds nothing.
            switch (SettingName)
            {
                case "DefaultLogin":
                    Detail.Add("SettingName", SettingName);
                    Detail.Add("SettingValue", Default.DefaultLogin);
                    Detail.Add("SettingSource", Source);
                    break;

                case "DefaultKeyActive":
                    Detail.Add("SettingName", SettingName);
                    Detail.Add("SettingValue", Default.DefaultKeyActive);
                    Detail.Add("SettingSource", Source);
                    break;

                case "DefaultKeyTime":
                    Detail.Add("SettingName", SettingName);
                    Detail.Add("SettingValue", Default.DefaultKeyTime);
                    Detail.Add("SettingSource", Source);
                    break;
            }

        }
        return Detail;
    }

    /// <summary>
    /// Renders the three resolved defaults as rows of name, value and source. The UserId parameter
    /// is passed to DefaultDetail as the group id, and Show supplies GroupId here.
    /// </summary>
    public static ActionResult SummaryDefault(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
    {
        using (SqlOption Option = new SqlOption())
        {
            using (AdvData Data = new AdvData())
            {
                // The parent group's name is looked up once and passed to all three DefaultDetail
                // calls.
                String GroupName = GroupControl.GetName(User, RunOption, ParentId);

                // Rows are added in a fixed order (login, key active, key time), which is the
                // order they are shown.
                Data.Table.Add(DefaultDetail(User, RunOption, UserId, ParentId, GroupName, "DefaultLogin"));
                Data.Table.Add(DefaultDetail(User, RunOption, UserId, ParentId, GroupName, "DefaultKeyActive"));
                Data.Table.Add(DefaultDetail(User, RunOption, UserId, ParentId, GroupName, "DefaultKeyTime"));

                // The table is built in memory rather than queried, so its result type is set to
                // Success here by hand.
                Data.SqlResult.ResultType = ResultType.Success;

                using (AdvObjectItem RootObject = new AdvObjectItem("Board", ComponentType.Board))
                {
                    RootObject.Items = new AdvObjectItems();
                    //-----------------------------
                    AdvObjectItem _O = RootObject.Items.Add("Section", ComponentType.Section);
                    _O.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
                    // The section gets the three-row table, and the row below acts as the template
                    // that reads its SettingName, SettingValue and SettingSource columns.
                    _O.Data = Data;
                    _O.Items = new AdvObjectItems();
                    //-------------------------
                    AdvObjectItem _R = _O.Items.Add("Row", ComponentType.Division);
                    _R.Items = new AdvObjectItems();
                    // Three "sp-c-4" cells sit in one "sp-r" row.
                    _R.Class.Append("sp-r");
                    //---------------------
                    AdvObjectItem _L = _R.Items.Add("Title", ComponentType.Division);
                    _L.Class.Append("sp-c-4");
                    _L.Value = new ActionResult("[SettingName]");
                    _L.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    //---------------------
                    AdvObjectItem _V = _R.Items.Add("Value", ComponentType.Division);
                    _V.Class.Append("sp-c-4");
                    _V.Value = new ActionResult("[SettingValue]");
                    _V.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    //---------------------
                    _V = _R.Items.Add("Source", ComponentType.Division);
                    _V.Class.Append("sp-c-4");
                    _V.Value = new ActionResult("[SettingSource]");
                    _V.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    //---------------------

                    return ElementCompiler.Compile(User, RunOption, RootObject, RunOption.DrawOption, BaseDetail);
                }
            }
        }

    }

    /// <summary>
    /// Shows a grid of the actions registered for the current user's program, built from
    /// Application.Actions.ToData with true as its last argument.
    /// </summary>
    public static ActionResult SummaryAccess(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
    {
        #region Grid
        // The data is disposed after compilation because Compile runs inside this block.
        using (AdvData Data = Application.Actions.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
        {
            using (AdvObjectItem TableObject = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                TableObject.Data = Data;
                TableObject.Items = new AdvObjectItems();

                // The first of the ten columns is an Ultra-type button titled Access; the other
                // nine are labels.
                AdvObjectItem Column = TableObject.Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
                Column.Title = new AdvObjectPart(User.Title(Titles.Access));

                Column = TableObject.Items.Add("Protected", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Protected));

                Column = TableObject.Items.Add("Title", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Title));

                Column = TableObject.Items.Add("Name", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));

                Column = TableObject.Items.Add("View", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.View));

                Column = TableObject.Items.Add("Insert", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Insert));

                Column = TableObject.Items.Add("Edit", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Edit));

                Column = TableObject.Items.Add("Delete", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

                Column = TableObject.Items.Add("Source", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Source));

                Column = TableObject.Items.Add("Platform", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Platform));

                return ElementCompiler.Compile(User, RunOption, TableObject, RunOption.DrawOption, BaseDetail);
            }
        }
        #endregion
    }

    /// <summary>
    /// Builds the same ten-column grid as SummaryAccess, with data from Application.WebServices for
    /// the current user's program instead of actions.
    /// </summary>
    public static ActionResult SummaryMobile(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
    {
        using (AdvData Data = Application.WebServices.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
        {
            using (AdvObjectItem TableObject = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                TableObject.Data = Data;
                TableObject.Items = new AdvObjectItems();

                // Column order and kinds match SummaryAccess exactly, so a change to one grid's
                // layout is not applied to the other automatically.
                AdvObjectItem Column = TableObject.Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
                Column.Title = new AdvObjectPart(User.Title(Titles.Access));

                Column = TableObject.Items.Add("Protected", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Protected));

                Column = TableObject.Items.Add("Title", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Title));

                Column = TableObject.Items.Add("Name", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));

                Column = TableObject.Items.Add("View", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.View));

                Column = TableObject.Items.Add("Insert", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Insert));

                Column = TableObject.Items.Add("Edit", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Edit));

                Column = TableObject.Items.Add("Delete", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

                Column = TableObject.Items.Add("Source", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Source));

                Column = TableObject.Items.Add("Platform", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Platform));

                return ElementCompiler.Compile(User, RunOption, TableObject, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Lists the programs returned by UserControl.GetPrograms for the given id and parent id,
    /// converted with ProgramChoice.Program and ProgramVisible.All, as rows under one section.
    /// </summary>
    public static ActionResult SummaryProgram(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
    {
        using (AdvObjectItem RootObject = new AdvObjectItem("Board", ComponentType.Board))
        {
            RootObject.Items = new AdvObjectItems();
            //-----------------------------
            AdvObjectItem _O = RootObject.Items.Add("Section", ComponentType.Section);
            _O.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
            // The section's data comes from the program list converted to rows, and the row
            // template below is filled from it.
            _O.Data = UserControl.GetPrograms(User, RunOption, UserId, ParentId).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.All);
            _O.Items = new AdvObjectItems();
            //-------------------------
            AdvObjectItem _R = _O.Items.Add("Row", ComponentType.Division);
            _R.Items = new AdvObjectItems();
            // The cell widths add up to a full row: 4 for the title plus 2 each for the name,
            // active, visible and source cells makes 12.
            _R.Class.Append("sp-r");
            //---------------------
            AdvObjectItem Object = _R.Items.Add("ProgramTitle", ComponentType.Label);
            Object.Value = new ActionResult("[ProgramTitle]");
            Object.Class.Append("sp-c-4");

            Object = _R.Items.Add("ProgramName", ComponentType.Label);
            Object.Value = new ActionResult("[ProgramName]");
            Object.Class.Append("sp-c-2");

            // The active cell is an icon-style checkbox with a title but no Value.
            Object = _R.Items.Add("ProgramActive", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
            Object.Title = new AdvObjectPart(User.Title(Titles.Active));
            Object.Class.Append("sp-c-2");

            //------------------------------
            Object = _R.Items.Add("Visible", ComponentType.Label);
            // Unlike the plain field placeholders, this value is the bracketed expression
            // boolimage(ProgramVisible,20), passed as text to the compiler.
            Object.Value = new ActionResult("[boolimage(ProgramVisible,20)]");
            Object.Class.Append("sp-c-2");

            //------------------------------
            Object = _R.Items.Add("ProgramSource", ComponentType.Label);
            Object.Value = new ActionResult("[ProgramSource]");
            Object.Class.Append("sp-c-2");
            //---------------------

            return ElementCompiler.Compile(User, RunOption, RootObject, RunOption.DrawOption, BaseDetail);
        }

    }
}
