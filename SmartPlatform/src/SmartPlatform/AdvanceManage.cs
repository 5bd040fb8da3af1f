/*
 * Builds the administration "advance" area as page markup: a hub page of link buttons, a
 * searchable, paged grid of rows from the Objects table, and a compact panel of per-object tools.
 * Initial registers ManageAdvance as the platform action for "/admin/advance/". Each request then
 * reaches ManageAdvance, which reads the sub-path and either draws the hub itself or hands off to
 * ReportObject or QuickObject. Every view follows the same pattern: build a tree of AdvObjectItem
 * components, turn it into markup with ElementCompiler.Compile, and collect the pieces in an
 * ActionResult. The hub and the grid are wrapped by UltraPage.ShowPage with a Back toolbar, while
 * the quick panel returns its markup unwrapped.
 */
using System;
using System.Data;
using System.Linq;
using System.Configuration;
using System.Text;
using System.Web;
using System.Globalization;
using System.DirectoryServices;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Drawing;
using System.Data.Odbc;
using System.Net.Mail;
using QRCoder;
using System.Text.RegularExpressions;

namespace SmartPlatform
{
    /// <summary>
    /// Stateless holder of the advance-area handlers; only Initial is public, and the handlers are
    /// reached through the delegate it registers.
    /// </summary>
    public static class AdvanceManage
    {
        /// <summary>
        /// Registers the advance action with the Application so requests under "/admin/advance/"
        /// reach ManageAdvance; until this runs, the handlers below have no entry point.
        /// </summary>
        public static void Initial()
        {
            // Registers the action with its names, handler delegate, the Systemic, Base, Protected
            // and Platform action types, High security, the admin theme, its URL and its icon
            // image.
            ActionItem act = Application.Add("platform.ManageAdvance", "ManageAdvance", ManageAdvance, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.High, ThemesType.AdminThemes, "/admin/advance/", "advance.png");
            // The title is a language key rather than literal text, so the displayed name follows
            // the user's language.
            act.ActTitle = new AdvObjectPart("language.ManageAdvance");
            act.ActionCategory = ActionCategory.Control;
        }
        /// <summary>
        /// Entry handler for the whole area; the remaining path segment picks the view, and only an
        /// empty segment draws the hub page in the body below.
        /// </summary>
        private static ActionResult ManageAdvance(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult res;
            // Yields the part of the requested path after "/admin/advance/", e.g. "objects" for
            // "/admin/advance/objects/".
            string sPath = Code.GetActionType(User, RunOption, BaseDetail, "/admin/advance/");
            switch (sPath)
            {
                case "objects":
                    return ReportObject(User, RunOption, BaseDetail);
                case "quick":
                    return QuickObject(User, RunOption, BaseDetail);
                // An empty segment leaves the switch and falls through to building the hub page.
                case "": break;
                // Any other segment, such as "foo", gets the not-found message instead of a page.
                default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }
            #region Page
            // Accumulates the compiled hub markup that ShowPage later places in the page body.
            res = new ActionResult(ResultType.Success);
            // The root division holds three NoteLayout sections (Update, Control, Report); each
            // section has a label and a button group.
            using (AdvObjectItem Object = new AdvObjectItem("Page", ComponentType.Division))
            {
                Object.Items = new AdvObjectItems();
                #region Update
                // The AdvObjectItem variables are reused from one section to the next; each is
                // pointed at a freshly added item before it is configured.
                AdvObjectItem Option = Object.Items.Add("Split", LayoutElementType.NoteLayout);
                Option.Items = new AdvObjectItems();
                AdvObjectItem Title = Option.Items.Add("Title", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.Action));
                Title.Value = new ActionResult("Update and Backup Application");
                AdvObjectItem Buttons = Option.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                AdvObjectItem Obj;
                // Each button is added only when Application.IsObject reports the named object, so
                // a section can end up with an empty button group.
                if (Application.IsObject("Update"))
                {
                    Obj = Buttons.Items.Add("Update", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageUpdate));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/update/");
                }
                if (Application.IsObject("Backup"))
                {
                    Obj = Buttons.Items.Add("Backup", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageBackup));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/backup/");
                }
                if (Application.IsObject("Security"))
                {
                    Obj = Buttons.Items.Add("Security", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageSecurity));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/security/");
                }
                #endregion

                #region Control
                Option = Object.Items.Add("Control", LayoutElementType.NoteLayout);
                Option.Items = new AdvObjectItems();
                Title = Option.Items.Add("Control", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.Control));
                Title.Value = new ActionResult("Control Application");
                Buttons = Option.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                if (Application.IsObject("Rewriting"))
                {
                    Obj = Buttons.Items.Add("ReWriting", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ReWriting));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/rewriting/");
                }
                if (Application.IsObject("Seo"))
                {
                    Obj = Buttons.Items.Add("seo", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageSeo));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/seo/");
                }
                if (Application.IsObject("Cache"))
                {
                    Obj = Buttons.Items.Add("Cache", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageCache));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/Cache/");
                }
                // Unlike the other links, the Javascript link has no IsObject check and always
                // appears.
                Obj = Buttons.Items.Add("Javascript", SystemElementType.LinkIcon);
                Obj.Title = new AdvObjectPart(User.Title(Titles.Javascript));
                Obj.Action = User.CreateUrl(RunOption, "/admin/javascript/");
                #endregion

                #region Report
                Option = Object.Items.Add("Report", LayoutElementType.NoteLayout);
                Option.Items = new AdvObjectItems();
                Title = Option.Items.Add("Title", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.Reports));
                Buttons = Option.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                // The "Objects" button targets this area's own "objects" sub-path, which routes
                // back through ManageAdvance to ReportObject.
                if (Application.IsObject("Action"))
                {
                    Obj = Buttons.Items.Add("Actions", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.Actions));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/action/");
                }
                if (Application.IsObject("object"))
                {
                    Obj = Buttons.Items.Add("Objects", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.Objects));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/advance/objects/");
                }
                if (Application.IsObject("objlog"))
                {
                    Obj = Buttons.Items.Add("objlog", SystemElementType.LinkIcon);
                    Obj.Title = new AdvObjectPart(User.Title(Titles.ManageObjectLog));
                    Obj.Action = User.CreateUrl(RunOption, "/admin/objlog/");
                }
                #endregion

                // Compiled inside the using block, because the item tree is disposed when the
                // block ends.
                res.Append(ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail));
            }
            #endregion

            #region Links
            // The Back toolbar returns to "/admin/application/"; ShowPage is called inside this
            // using block so the toolbar is still alive while the page is built.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Option = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Option.Action = User.CreateUrl(RunOption, "/admin/application/");
                Option.Title = new AdvObjectPart(User.Title(Titles.Back));
                Option.Image = new AdvObjectImage("Back.png");

                // Wraps the hub markup and the toolbar in the standard page with the ManageAdvance
                // title.
                return UltraPage.ShowPage(User, RunOption, "/admin/advanced/", User.Title(Titles.ManageAdvance), res, "", "Advance", "", Links, BaseDetail);
            }
            #endregion
        }

        /// <summary>
        /// Lists rows of the Objects table in a paged grid with a search form above it; the
        /// "detail" sub-path is passed on to DetailObject instead.
        /// </summary>
        private static ActionResult ReportObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The path is read again, this time relative to "/admin/advance/objects/", so the
            // grid's row-click URL ".../objects/detail/" lands here as "detail".
            string sPath = Code.GetActionType(User, RunOption, BaseDetail, "/admin/advance/objects/");
            if (sPath == "detail")
            {
                return DetailObject(User, RunOption, BaseDetail);
            }
            // res collects the grid markup, and Where collects the query string that carries the
            // current filters into the grid's Ajax paging URL.
            ActionResult res = new ActionResult(ResultType.Success), Where = new ActionResult(ResultType.Success);

            #region Column
            // Column definitions; the Items collection is disposed at the end of this block, so
            // the grid that uses it must be compiled inside it.
            using (AdvObjectItems Items = new AdvObjectItems())
            {
                AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The bracketed inc(_Index) expression stands in the Row column's value in place
                // of a data field.
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemWidth = 35.00M;

                Item = Items.Add("ObjectId", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                Item.ItemWidth = 50.00M;

                Item = Items.Add("ProgramId", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                Item.ItemWidth = 50.00M;

                Item = Items.Add("ObjectName", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                Item.ItemWidth = 75.00M;

                Item = Items.Add("ObjectTitle", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                Item.ItemWidth = 75.00M;

                Item = Items.Add("ObjectType", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                Item.ItemWidth = 50.00M;

                Item = Items.Add("ObjectModel", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Model));
                Item.ItemWidth = 50.00M;

                Item = Items.Add("UpdateDate", ComponentType.DatePicker);
                Item.Title = new AdvObjectPart(User.Title(Titles.Update));
                Item.ItemWidth = 100.00M;
                Item.FieldType = FieldType.DateTime;

                Item = Items.Add("ObjectUrl", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Url));
                Item.ItemWidth = 150.00M;

                // The Run button's action is the bracketed row field ObjectUrl, the same
                // bracketed-field form the grid's OnClick uses with [ObjectId]; the _Blank
                // Ultra_Type is set on it.
                Item = Items.Add("Run", ComponentType.Button, HtmlButtonType.Ultra);
                Item.ItemWidth = 35.00M;
                Item.Action = new ActionResult("[ObjectUrl]");
                Item.Title = new AdvObjectPart(User.Title(Titles.Run));
                Item.Image = new AdvObjectImage("Run.png");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);

                // The Edit column exists only in Develop mode and is further limited by SetAccess
                // to users with the CanEdit role.
                if (Application.ApplicationMode == ApplicationMode.Develop)
                {
                    Item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                    Item.ItemWidth = 35.00M;
                    Item.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=[ObjectId]");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Item.Image = new AdvObjectImage("Edit.png");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
                    Item.SetAccess(User, RunOption, AccessRole.CanEdit);
                }

                #endregion

                #region Data
                // Sort order comes from the request's OrderBy value and defaults to "ObjectId
                // desc".
                string OrderBy = BaseDetail["OrderBy"] == null ? "ObjectId desc" : BaseDetail["OrderBy"].ToString();
                // Accepts only a comma-separated list of identifiers, each optionally followed by
                // asc or desc, ignoring case; e.g. "ObjectName asc, ObjectId" passes, while
                // "ObjectId desc, 1" fails because "1" is not an identifier, and any failing value
                // falls back to "ObjectId desc".
                if (!Regex.IsMatch(OrderBy, @"^\s*[A-Za-z_][A-Za-z0-9_]*(\s+(asc|desc))?(\s*,\s*[A-Za-z_][A-Za-z0-9_]*(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
                {
                    OrderBy = "ObjectId desc";
                }
                // Starts from the always-true "where 1=1" so each optional filter can simply be
                // appended with a leading "and".
                StringBuilder Where1 = new StringBuilder("where 1=1");

                // The SQL condition is added only when ProgramId parses as an integer and is
                // written back in invariant culture, while the query string below keeps the raw
                // request value either way.
                if (!BaseDetail.IsNullOrEmpty("ProgramId"))
                {
                    int ProgramIdValue;
                    if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramIdValue))
                    {
                        Where1.Append("and(ProgramId=" + ProgramIdValue.ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    // ProgramId, when present, is always the first parameter, so it starts the
                    // query string with "?".
                    Where.Append("?ProgramId=" + BaseDetail["ProgramId"].ToString());
                }
                if (!BaseDetail.IsNullOrEmpty("Text"))
                {
                    // Single quotes are doubled before the text goes inside the N'...' literals;
                    // the same value is matched with LIKE against name, title and URL.
                    string Filter = BaseDetail["Text"].ToString().Replace("'", "''");
                    Where1.Append("and((ObjectName like N'%" + Filter + "%')or(ObjectTitle like N'%" + Filter + "%')or(ObjectUrl like N'%" + Filter + "%'))");
                    // Picks "?" or "&" depending on whether a parameter is already present; e.g.
                    // ProgramId=5 and Text=abc give "?ProgramId=5&Text=abc".
                    if (Where.IsNullOrEmpty())
                    {
                        Where.Append("?Text=" + Filter);
                    }
                    else
                    {
                        Where.Append("&Text=" + Filter);
                    }
                }

                // Page index from the request, used both by SqlPaging and for the row-start offset
                // below.
                int Page = Code.GetPageIndex(BaseDetail);
                #endregion

                #region Grid
                using (AdvObjectItem Control = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        // Paging is set to Application.MaxRowCount rows per page, the same size
                        // passed to the grid as PagingCount.
                        using (SqlPaging Paging = new SqlPaging(Page, Application.MaxRowCount))
                        {
                            // The query result is assigned to Control.Data and also held as Data
                            // so it is disposed once the grid has been compiled.
                            using (AdvData Data = Control.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, Paging, "Select * from Objects " + Where1 + " order by " + OrderBy))
                            {
                                Control.AddAttribute(ItemAttribute.IsShowFooter, true);
                                // The Ajax URL repeats the filters from Where, so a paging request
                                // rebuilds the same filtered query.
                                Control.AddEvent(ItemEvent.Ajax, "/admin/advance/objects/" + Where);
                                Control.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // From page 2 on, the row start is the number of rows on earlier
                                // pages; e.g. with MaxRowCount of 50, page 3 starts at 50 * (3 -
                                // 1) = 100.
                                if (Page > 1)
                                {
                                    Control.AddAttribute(ItemAttribute._RowStart, (Application.MaxRowCount * (Page - 1)));
                                }
                                // Clicking a row opens the "detail" sub-path with that row's
                                // ObjectId, which ReportObject routes to DetailObject.
                                Control.AddEvent(ItemEvent.OnClick, "/admin/advance/objects/detail/?ObjectId=[ObjectId]");
                                Control.ItemName = "Objects";
                                Control.Items = Items;
                                res.Append(ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail));
                            }
                        }
                    }
                }
                #endregion
            }
            #region Search
            // The search form posts back to this same grid page, and its Text and ProgramId fields
            // are the values read into the filters above.
            using (AdvObjectItem Search = new AdvObjectItem("Search", ComponentType.Form))
            {
                Search.Action = User.CreateUrl(RunOption, "/admin/advance/objects/");
                using (AdvObjectItems Items = Search.Items = new AdvObjectItems())
                {
                    AdvObjectItem Item = Search.Items.Add("Text", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Text));

                    Item = Search.Items.Add("ProgramId", ComponentType.Select);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                    // The program choices come from the current business layer's Programs list.
                    Item.Data = User.Business(RunOption).Programs.ToData(User, RunOption, false, false);
                    Item.AddAttribute(ItemAttribute.ColCount, "6");

                    // The Deleted checkbox is given "true" as its default value.
                    Item = Search.Items.Add("Deleted", ComponentType.CheckBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Item.ItemDefault = "true";
                    Item.AddAttribute(ItemAttribute.ColCount, "6");

                    Item = Search.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                    Item.Action = new ActionResult("/search/");
                    Item.Class.Append("sp-btn-search");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

                    // The search markup is compiled after the grid but placed in front of it, so
                    // the form is drawn above the grid.
                    res = ElementCompiler.Compile(User, RunOption, Search, RunOption.DrawOption, BaseDetail).Append(res);
                }
            }
            #endregion

            #region Links
            // Same Back toolbar and page wrapper as the hub page, so both views share one frame.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Option = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Option.Action = User.CreateUrl(RunOption, "/admin/application/");
                Option.Title = new AdvObjectPart(User.Title(Titles.Back));
                Option.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, "/admin/advanced/", User.Title(Titles.ManageAdvance), res, "", "Advance", "", Links, BaseDetail);
            }
            #endregion
        }
        private static ActionResult DetailObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }
        /// <summary>
        /// Builds the tool panel for one object named by the ObjectName request value: a title form
        /// followed by a row of dialog links.
        /// </summary>
        private static ActionResult QuickObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // Without ObjectName there is nothing to build, so an error note is returned instead.
            if (BaseDetail["ObjectName"] == null)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Quick), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

            string ObjectName = BaseDetail["ObjectName"].ToString();
            // Uses Code.UserProgram as the program unless the user has a current program, whose
            // ProgramId then takes its place.
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null) ProgramId = User.Program(RunOption).ProgramId;
            // The action lookup is keyed by program and object name; a missing action yields null,
            // which the title and the Setting button both handle.
            ActionItem Act = Application.Actions[ProgramId, ObjectName];
            ActionResult res = new ActionResult(ResultType.Success);
            using (AdvObjectItem Object = new AdvObjectItem("Page", ComponentType.Division))
            {
                Object.Items = new AdvObjectItems();
                // Right-to-left languages get the extra sp-rtl class next to sp-panel.
                if (User.Language.IsRightToLeft) Object.Class.Append("sp-panel sp-rtl");
                else Object.Class.Append("sp-panel");

                AdvObjectItem Form = Object.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();

                AdvObjectItem Item = Form.Items.Add("Title", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                // Shows the action's localized title when the action exists, otherwise the raw
                // ObjectName.
                Item.Value = new ActionResult(Act == null ? ObjectName : User.Language.GetString(Act.ActTitle.ToString()));

                res.Append(ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail));
            }
            // Second division holding the buttons; each one opens its target as a Dialog with
            // width and height attributes of 0.8.
            using (AdvObjectItem Object = new AdvObjectItem("Panel", ComponentType.Division))
            {
                Object.Items = new AdvObjectItems();
                if (User.Language.IsRightToLeft) Object.Class.Append("sp-panel sp-rtl");
                else Object.Class.Append("sp-panel");

                AdvObjectItem Buttons = Object.Items.Add(new AdvObjectItem("Buttons", ComponentType.Buttons));
                AdvObjectItem Item;

                Buttons.Items = new AdvObjectItems();

                // Access appears for AccessType None or AccessPermission, and Permission for
                // Permission or AccessPermission, so AccessPermission shows both buttons.
                if (Application.AccessType == AccessType.None || Application.AccessType == AccessType.AccessPermission)
                {
                    Item = Buttons.Items.Add("Access", SystemElementType.LinkIcon);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Access));
                    Item.Action = User.CreateUrl(RunOption, "/admin/Access/Quick/?ObjectName=" + ObjectName);
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                    Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");
                }
                if (Application.AccessType == AccessType.Permission || Application.AccessType == AccessType.AccessPermission)
                {
                    Item = Buttons.Items.Add("Permission", SystemElementType.LinkIcon);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Permission));
                    Item.Action = User.CreateUrl(RunOption, "/admin/Permission/Quick/?ObjectName=" + ObjectName);
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                    Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");
                }
                Item = Buttons.Items.Add("Help", SystemElementType.LinkIcon);
                Item.Title = new AdvObjectPart(User.Title(Titles.Help));
                Item.Action = User.CreateUrl(RunOption, "/admin/Help/?ObjectName=" + ObjectName);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                Item = Buttons.Items.Add("InsertHelp", SystemElementType.LinkIcon);
                Item.Title = new AdvObjectPart(User.Title(Titles.InsertHelp));
                Item.Action = User.CreateUrl(RunOption, "/admin/object/Help/?ObjectName=" + ObjectName);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                Item = Buttons.Items.Add("ObjLog", SystemElementType.LinkIcon);
                Item.Title = new AdvObjectPart(User.Title(Titles.UserLog));
                Item.Action = User.CreateUrl(RunOption, "/admin/ObjLog/Quick/?ObjectName=" + ObjectName);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                Item = Buttons.Items.Add("ProLog", SystemElementType.LinkIcon);
                Item.Title = new AdvObjectPart(User.Title(Titles.Log));
                Item.Action = User.CreateUrl(RunOption, "/admin/ProLog/Quick/?ObjectName=" + ObjectName);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                Item = Buttons.Items.Add("Dashboard", SystemElementType.LinkIcon);
                Item.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
                // The dashboard URL is passed as a plain ActionResult instead of going through
                // User.CreateUrl like the other links.
                Item.Action = new ActionResult("/user/dashboard/Quick/?ObjectName=" + ObjectName);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                // Setting is offered only when an action was found, since its URL comes from the
                // action.
                if (Act != null)
                {
                    Item = Buttons.Items.Add("setting", SystemElementType.LinkIcon);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Setting));
                    // Collapses the doubled slash that appears when ActUrl already ends with one;
                    // e.g. "/admin/foo/" becomes "/admin/foo//setting/" and then
                    // "/admin/foo/setting/".
                    Item.Action = new ActionResult((Act.ActUrl + "/setting/").Replace("//", "/"));
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                    Item.AddAttribute(ItemAttribute.Ultra_Height, "0.8");
                }

                res.Append(ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail));
            }
            // Returns the compiled title and button markup directly, without the ShowPage frame
            // that the other two views use.
            return res;
        }
    }
}
