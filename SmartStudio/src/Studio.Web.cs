/*
 * Routes and renders the web studio's design screens, and edits the component rows stored in the
 * design database's ObjectDetails table. BaseRoute reads ObjectId from the request and looks up
 * that object's type. It then hands off to the matching wizard, or it shows a chooser page of
 * component categories. AddComponent, Save, Delete and Properties each work on one detail row of
 * an object. Refresh, RefreshList and Fields redraw the designer surface or list an object's
 * columns. Several methods share state through RunOption: they reset RunOption.ActionItem, store a
 * newly built AdvObject in RunOption.Object so the drawing code can read it, and dispose it in a
 * finally block. Query results and JSON lists are turned into markup by running them through Ultra
 * templates.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security;
using System.Text;
using System.Reflection.PortableExecutable;
using Microsoft.Win32;

/// <summary>
/// Web Design Platform Class
/// </summary>
public static class DesignWebObject
{

    /// <summary>
    /// Entry point for the web studio. It needs ObjectId in BaseDetail and otherwise starts object
    /// creation. It picks a wizard by the object's stored type and falls back to a component
    /// chooser page when the type matches no case. Only the form wizard receives the parsed
    /// ObjectId and the StudioType; the other wizards get the raw parameters.
    /// </summary>
    public static ActionResult BaseRoute(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        // With no object chosen yet, the user is sent to quick object creation for a detail form
        // on platform "0". ReturnURL brings them back to the form studio when that step ends.
        if (BaseDetail["ObjectId"] == null)
        {
            using (Parameters RedirectParameters = new Parameters())
            {
                // These four keys are everything the quick-create page receives, so the caller's
                // own BaseDetail values are not forwarded.
                RedirectParameters.Add("ObjectPlatform", "0");
                RedirectParameters.Add("ObjectType", "Form");
                RedirectParameters.Add("ObjectStructure", "Detail");
                RedirectParameters.Add("ReturnURL", "/admin/studio/web/form/");
                return Application.Run(User, RunOption, "/admin/object/quick/", RedirectParameters);
            }

        }

        // ObjectId must be an integer string. For example, "12" becomes 12. "abc" produces a
        // warning prolog, and no wizard is drawn.
        if (!int.TryParse(BaseDetail["ObjectId"].ToString(), out int ObjectId)) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "FormWizard", "Cannot set ObjectId", "");

        // Code.GetActionType derives an action from the request list, using BaseUrl as its root.
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // The null case has already returned above, so this lookup always runs. The stored type of
        // the object replaces the derived action and decides the branch.
        if (BaseDetail["ObjectId"] != null) ActionType = ObjectTypeHandler.GetObjectType(User, RunOption, BaseDetail["ObjectId"].ToString());

        // The type is lower-cased before matching, so "Form" and "FORM" both reach the form
        // wizard.
        switch (ActionType.ToLower())
        {
            case "page": return ObjectPageWizard.Draw(User, RunOption, BaseDetail);
            case "form": return ObjectFormWizard.Draw(User, RunOption, StudioType, BaseDetail, ObjectId);
            case "list": return ObjectListWizard.Draw(User, RunOption, StudioType, BaseDetail);
            case "profile": return ObjectProfileWizard.Draw(User, RunOption, BaseDetail);
            case "media": return ObjectMediaWizard.Draw(User, RunOption, BaseDetail);
            case "graphic": return WizardObjectGraphic.Draw(User, RunOption, BaseDetail);
            case "send": return WizardObjectSend.Draw(User, RunOption, BaseDetail);
            case "transfer": return WizardObjectTransfer.Draw(User, RunOption, BaseDetail);
            case "filter": return WizardObjectFilter.Draw(User, RunOption, BaseDetail);
            // Handled in this class. It lists the objects of the type named by the ObjectTypeName
            // request key.
            case "objectlist": return ObjectList(User, RunOption, BaseDetail);
            default:
                // Chooser page: a Layout101 layout with a two-line heading and four image tiles.
                // Each tile links to the objectlist route with a different ObjectTypeName: other,
                // page, list or form.
                using (AdvObjectItem Object = new AdvObjectItem("Layout", LayoutElementType.Layout101))
                {
                    Object.Items = new AdvObjectItems();
                    Object.Title.Items = new AdvObjectItems();
                    // The heading items go into Object.Title.Items, not into Object.Items, so they
                    // stay apart from the tiles.
                    ObjectItem Title = Object.Title.Items.Add("Title", ComponentType.Heading);
                    Title.Title = new AdvObjectPart("Create New Component");
                    ObjectItem Note = Object.Title.Items.Add("Note", ComponentType.Heading);
                    Note.Title = new AdvObjectPart("Create Your Component From Scratch");


                    // All four tiles are added under the same item name, "Other". Only their
                    // Action, Image and Title differ, and Item is reused for each new tile.
                    AdvObjectItem Item = Object.Items.Add("Other", ComponentType.Image);
                    // The ObjectTypeName values in these URLs are what ObjectList later passes to
                    // ObjectHandler.GetObjectType.
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=other");
                    Item.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/workflow-1.png");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Other));


                    Item = Object.Items.Add("Other", ComponentType.Image);
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=page");
                    Item.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/page-1.png");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Page));



                    Item = Object.Items.Add("Other", ComponentType.Image);
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=list");
                    Item.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/report-1.png");
                    Item.Title = new AdvObjectPart(User.Title(Titles.List));

                    Item = Object.Items.Add("Other", ComponentType.Image);
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=form");
                    Item.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/form-1.png");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Other));
                    // The back button goes in its own PageLinks item and links to the studio root.
                    // It is passed to ShowPage as a separate argument next to the compiled layout.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        Back.Action = User.CreateUrl(RunOption, "/admin/studio/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // The layout is compiled with the request's DrawOption and parameter list,
                        // then shown under the key "WebWizard". Both using blocks dispose Object
                        // and PageLinks only after ShowPage has returned.
                        return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "WebWizard", ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                    }
                }

        }
    }

    /// <summary>
    /// Root path of the web studio, used by BaseRoute when deriving the action type. It is set when
    /// the class is initialised, before any method here runs.
    /// </summary>
    static string BaseUrl = "/admin/studio/web/";

    /// <summary>
    /// Builds one button for each entry in Application.Objects. Each button links to /admin/object/
    /// with the object's name as Text and Back=Studio, and its title is the language string for
    /// that name. The buttons are wrapped in a portlet titled "Website" and the compiled markup is
    /// returned. An empty Objects collection gives a portlet with an empty button set.
    /// </summary>
    static ActionResult WebSiteStudio(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            Item.Items = new AdvObjectItems();
            foreach (UltraObjectItem Object in Application.Objects)
            {
                // The button's item name is the object name, so the buttons can be found by that
                // name inside Item.Items.
                AdvObjectItem Button = Item.Items.Add(Object.ObjectName, SystemElementType.Button);
                Button.Action = User.CreateUrl(RunOption, "/admin/object/?Text=" + Object.ObjectName + "&Back=Studio");
                Button.Title = new AdvObjectPart(User.Language.GetString(Object.ObjectName));
                // The icon comes straight from the object's ObjectIcon, not from User.CreateIcon
                // as on the other pages here.
                Button.Image = new AdvObjectImage(Object.ObjectIcon);

            }
            using (AdvObjectItem Portlet = new AdvObjectItem("Portlet", ComponentType.Portlet))
            {
                Portlet.Title = new AdvObjectPart(User.Language.GetString("Website"));
                Portlet.Items = new AdvObjectItems();
                Portlet.Items.Add(Item);
                return ElementCompiler.Compile(User, RunOption, Portlet, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }


    /// <summary>
    /// Draws the property editor for one detail of the object ObjectId. The work runs inside a
    /// scope built from RunOption with ActType.Parent, which is disposed when the method leaves.
    /// The detail is chosen by DetailName; if that is empty, it is chosen by its 1-based
    /// ColumnOrder.
    /// </summary>
    public static ActionResult Properties(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (new RunOption(RunOption, ActType.Parent))
        {
            // ActionId is set to ObjectId and the cached Object is cleared before AdvObject is
            // built from the request. The assignment also stores the new object in
            // RunOption.Object, which the rest of this method reads.
            RunOption.ActionItem.ActionId = ObjectId;
            RunOption.ActionItem.Object = null;
            var AdvObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
            try
            {
                ObjectItem DetailItem = null;
                // DetailName takes precedence: when it is present, ColumnOrder is not read.
                if (!BaseDetail.IsNullOrEmpty("DetailName"))
                {
                    // An unknown DetailName returns an error text naming the missing detail, and
                    // nothing is drawn.
                    if (RunOption.Object.Items[BaseDetail["DetailName"].ToString()] != null) DetailItem = RunOption.Object.Items[BaseDetail["DetailName"].ToString()];
                    else return new ActionResult("Cannot find DetailName:" + BaseDetail["DetailName"].ToString());
                }
                else if (BaseDetail["ColumnOrder"] != null)
                {
                    // ColumnOrder must parse as an integer. Any other value returns a message
                    // quoting the bad input.
                    if (int.TryParse(BaseDetail["ColumnOrder"].ToString(), out int ColumnOrder))
                    {
                        // ColumnOrder is 1-based: "1" selects Items[0] and "3" selects Items[2].
                        if (RunOption.Object.Items[ColumnOrder - 1] != null) DetailItem = RunOption.Object.Items[ColumnOrder - 1];
                        else return new ActionResult("Cannot find Detail Order:" + BaseDetail["ColumnOrder"].ToString());
                    }
                    else return new ActionResult("ColumnOrder is not integer : " + BaseDetail["ColumnOrder"].ToString());
                }
                // If neither key was given, DetailItem is still null here and the PropBoxNotSelect
                // message is returned.
                if (DetailItem != null)
                {
                    // The detail's ElementId is resolved to its element and cast to
                    // ComponentElement. That element's GetProperty then builds the property fields
                    // for the detail.
                    using (ComponentElement Element = (ComponentElement)Elements.getById(DetailItem.ElementId))
                    {

                        // The object's item list is replaced by those property fields. From here
                        // on, the form drawn below edits the detail's properties, not the object's
                        // own fields.
                        RunOption.Object.Items = Element.GetProperty(User, RunOption, DetailItem, RunOption.Object, BaseDetail.GetList());

                    }
                }
                else return new ActionResult(User.Message(Messages.PropBoxNotSelect));

                // ObjectUrl is set to the form studio path and becomes the Action of the form
                // built below.
                RunOption.Object.ObjectUrl = "/admin/studio/web/form/";
                // An empty JsonObject is given to Compile as the option parameter list, so the
                // request's parameters are not passed on to the form.
                using (JsonList OptionParameters = new JsonObject())
                {
                    using (AdvObjectItem Parent = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.Form8))
                    {

                        Parent.Items = RunOption.Object.Items;
                        Parent.Action = new ActionResult(RunOption.Object.ObjectUrl);
                        // PlatformClass.JsonForm is appended to the form's class list.
                        // AddComponent marks its form the same way.
                        Parent.Class.Append(PlatformClass.JsonForm);


                        // A separate DrawOption with Event "edit" is used here. AddComponent uses
                        // "insert", so the two screens compile the same Form8 in different modes.
                        using (DrawOption DrawOption = new DrawOption(DrawType.Default))
                        {
                            DrawOption.Event = "edit";
                            return ElementCompiler.Compile(User, RunOption, Parent, DrawOption, OptionParameters);
                        }
                    }
                }
            }
            finally
            {
                // The finally block runs after the Compile result is produced. AdvObject is
                // therefore disposed on every path, including the early error returns above.
                if (AdvObject != null) AdvObject.Dispose();
            }

        }
    }
    public static ActionResult Toolbox(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // No toolbox content is built; the caller always receives an OK result.
        return new ActionResult(ResultType.OK);
    }

    /// <summary>
    /// Add New Component
    /// </summary>
    public static ActionResult AddComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        // Holds the heading's save result. For forms, its ResultId becomes the new field's
        // ParentId. For other types it stays a fresh SqlResult and is not read.
        SqlResult TempResult = new SqlResult();

        //It is heading;

        if (BaseDetail["ObjectType"].ToString() == "form")
        {
            // For forms, a container heading named "divContainer_" plus ObjectName is saved first,
            // so the field below can be placed inside it. For example, ObjectName "Email" gives
            // "divContainer_Email", with fixed classes and a 500px width.
            using (AdvObjectItem Heading = new AdvObjectItem("divContainer_" + BaseDetail["ObjectName"].ToString(), ComponentType.Heading))
            {
                Heading.ObjectId = ObjectId;
                Heading.Id = 0;
                Heading.Class.Append("sp-c-12 sp-develop-panel");
                Heading.Style.Append("width:500px;");


                // SaveObjectItem gets the row kind "Detail", the table ObjectDetails, its key
                // ObjectDetailId and the parent key ObjectId. The field is saved below with the
                // same arguments.
                TempResult = ObjectItemHandler.SaveObjectItem(User, RunOption, Heading, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");

            }
        }
        // The new field starts as a Textbox with the class sp-disable. Its ElementId is
        // overwritten by the ObjectItemType switch below. A type name the switch does not list
        // keeps the element set by this constructor.
        using (AdvObjectItem Item = new AdvObjectItem(BaseDetail["ObjectName"].ToString(), ComponentType.Textbox))
        {
            Item.ObjectId = ObjectId;

            Item.Class.Append("sp-disable");
            Item.Id = 0;

            // Links the field to the heading saved above by casting the heading's ResultId. For
            // non-form types, 0 is used.
            Item.ParentId = BaseDetail["ObjectType"].ToString() == "form" ? (int)TempResult.ResultId : 0;

            if (BaseDetail["FieldName"] != null) Item.FieldName = BaseDetail["FieldName"].ToString();
            // When ObjectTitle is absent, the item name is used as the visible title.
            if (BaseDetail["ObjectTitle"] != null)
                Item.Title = new AdvObjectPart(BaseDetail["ObjectTitle"].ToString());
            else Item.Title = new AdvObjectPart(Item.ItemName);

            // FieldType is set only when it is supplied; the text is converted with
            // Code.StrToFieldType.
            if (BaseDetail["FieldType"] != null) Item.FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());


            // ColumnIndex gives the 1-based position for the new field. A missing or non-integer
            // value leaves ItemTabIndex at whatever the constructor set.
            if (BaseDetail["ColumnIndex"] != null && int.TryParse(BaseDetail["ColumnIndex"].ToString(), out int ColumnIndex))
                Item.ItemTabIndex = ColumnIndex;

            // Before the field is saved at position N, every detail of this object with
            // DetailOrder >= N moves up by one, and a null order counts as 0. For example,
            // inserting at 3 turns orders 3, 4 and 5 into 4, 5 and 6. This runs before the save
            // below.
            if (Item.ItemTabIndex > 0)
            {
                using (SqlOption Options = new SqlOption(SqlSource.Design))
                {
                    Application.Query.RunSQL(User, RunOption, Options,
                        "update ObjectDetails set DetailOrder=isnull(DetailOrder,0)+1 where (ObjectId=" + Item.ObjectId + ") and DetailOrder>=" + Item.ItemTabIndex
                        );

                }
            }

            // Maps the toolbox name to an element id. The name is trimmed but matched
            // case-sensitively, so "textbox" matches nothing, while "TextBox" matches. Some names
            // differ from their element: Panel gives Division, DateBox and TimeBox give the
            // pickers, Choice gives ListBox and Auto gives Suggest.
            switch (BaseDetail["ObjectItemType"].ToString().Trim())
            {
                case "Panel": Item.ElementId = (int)ComponentType.Division; break;
                case "TextBox": Item.ElementId = (int)ComponentType.TextBox; break;
                case "CheckBox": Item.ElementId = (int)ComponentType.CheckBox; break;
                case "Select": Item.ElementId = (int)ComponentType.Select; break;
                case "Radio": Item.ElementId = (int)ComponentType.Radio; break;
                case "TextArea": Item.ElementId = (int)ComponentType.TextArea; break;
                case "Barcode": Item.ElementId = (int)ComponentType.Barcode; break;
                case "Button": Item.ElementId = (int)ComponentType.Button; break;
                case "DateBox": Item.ElementId = (int)ComponentType.DatePicker; break;
                case "TimeBox": Item.ElementId = (int)ComponentType.TimePicker; break;
                // CheckGroup is given the literal id 76, not an enum member.
                case "CheckGroup": Item.ElementId = 76; break;
                case "Captcha": Item.ElementId = (int)ComponentType.Captcha; break;
                case "Image": Item.ElementId = (int)ComponentType.Image; break;
                case "File": Item.ElementId = (int)ComponentType.File; break;
                case "Editor": Item.ElementId = (int)ComponentType.Editor; break;
                case "SecurityCode": Item.ElementId = (int)ComponentType.SecurityCode; break;
                case "Choice": Item.ElementId = (int)ComponentType.ListBox; break;
                case "Location": Item.ElementId = (int)ComponentType.Location; break;
                case "Auto": Item.ElementId = (int)ComponentType.Suggest; break;
                case "Custom": Item.ElementId = (int)ComponentType.Custom; break;
            }

            // The field's save result is not kept. The redraw below loads the object again.
            ObjectItemHandler.SaveObjectItem(User, RunOption, Item, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
        }

        // After saving, the object is rebuilt from the request with ActionId reset to 0 and the
        // cached Object cleared. The new AdvObject is stored in RunOption.Object for the drawing
        // code below.
        RunOption.ActionItem.ActionId = 0;
        RunOption.ActionItem.Object = null;
        var AdvObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            // Defaults to OK, so object types other than form and list return an empty success.
            ActionResult TempActive = new ActionResult(ResultType.OK);

            using (JsonList OptionParameters = new JsonObject())
            {

                // "form" returns the compiled Form8 in insert mode straight away. "list" redraws
                // through UltraObjectList, and its result is returned after the switch.
                switch (BaseDetail["ObjectType"].ToString())
                {

                    case "form":
                        using (AdvObjectItem Parent = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.Form8))
                        {
                            Parent.Items = RunOption.Object.Items;
                            // The form's action comes from the rebuilt object's ObjectUrl, not
                            // from a fixed path as in Properties.
                            Parent.Action = new ActionResult(RunOption.Object.ObjectUrl);
                            Parent.Class.Append(PlatformClass.JsonForm);
                            using (DrawOption DrawOption = new DrawOption(DrawType.Default))
                            {
                                DrawOption.Event = "insert";
                                return ElementCompiler.Compile(User, RunOption, Parent, DrawOption, OptionParameters);
                            }
                        }
                    case "list": TempActive = ((UltraObject)new UltraObjectList()).Draw(User, RunOption, BaseDetail);
                        break;
                }
            }

            return TempActive;
        }
        finally
        {
            // Disposes the rebuilt object after either branch has produced its result, or if one
            // of them throws.
            if (AdvObject != null) AdvObject.Dispose();
        }
    }

    /// <summary>
    /// Delete Component
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        SqlResult Result = new SqlResult();
        AdvObjectItems Parents = new AdvObjectItems();

        // When ObjectName is given, the query is narrowed to that DetailName. Single quotes are
        // doubled inside the SQL literal, so O'Neil becomes O''Neil.
        string WhereString = "";
        if (BaseDetail["ObjectName"] != null) WhereString = " and DetailName='" + BaseDetail["ObjectName"].ToString().Replace("'", "''") + "'";

        using (SqlOption Options = new SqlOption(SqlSource.Design))
        {
            // Loads the object's non-deleted details ordered by DetailOrder, so positions in
            // Parents follow the display order.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Options,
                "Select * from ObjectDetails where (ObjectId=" + ObjectId + ")and(Deleted=0) " + WhereString + " order by DetailOrder"
                ))
            {
                while (Data.Read()) Parents.Add(new AdvObjectItem(User, RunOption, Data.RowToDetail(), "Detail"));
            }
        }

        // The branch follows ObjectType. For "form", it builds JSON for the first loaded detail,
        // then reloads the row whose ObjectDetailId equals that detail's ParentId. For "list", the
        // detail is picked by its 1-based ColumnOrder. Every branch returns OK.
        switch (BaseDetail["ObjectType"].ToString())
        {
            case "form":

                // Serialises the first matching detail so that its ParentId can be read from the
                // JSON.
                JsonList Nav = ObjectItemHandler.ToJson(User, RunOption, Parents[0], ObjectItemType.NormalColumn, "Detail", "ObjectDetailId", "ObjectId");

                // This first JSON gets an empty ReturnURL. Nav is then rebuilt from the parent row
                // below.
                Nav.Add("ReturnURL", string.Empty);

                using (SqlOption Options = new SqlOption(SqlSource.Design))
                {
                    // Queries the parent container by its ObjectDetailId. Each row read overwrites
                    // Parents[0].
                    using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Options,
                    "Select * from ObjectDetails where (ObjectDetailId=" + Nav["ParentId"].ToString() + ")"
                    ))
                    {
                        while (Data.Read()) Parents[0] = new AdvObjectItem(User, RunOption, Data.RowToDetail(), "Detail");
                    }
                }

                Nav = ObjectItemHandler.ToJson(User, RunOption, Parents[0], ObjectItemType.NormalColumn, "Detail", "ObjectDetailId", "ObjectId");
                // The parent's JSON is given the form studio as ReturnURL.
                Nav.Add("ReturnURL", "/admin/studio/web/form/");


                return new ActionResult(ResultType.OK);
            case "list":
                // ColumnOrder is 1-based: "2" selects Parents[1], the second detail in
                // DetailOrder.
                int.TryParse(BaseDetail["ColumnOrder"].ToString(), out int ColumnOrder);
                Nav = ObjectItemHandler.ToJson(User, RunOption, Parents[ColumnOrder - 1], ObjectItemType.NormalColumn, "Detail", "ObjectDetailId", "ObjectId");

                // List details get the list studio as ReturnURL.
                Nav.Add("ReturnURL", "/admin/studio/web/list/");
                return new ActionResult(ResultType.OK);
            default:
                return new ActionResult(ResultType.OK);
        }


    }
    /// <summary>
    /// Save Wizard
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        SqlResult Result = new SqlResult();
        using (SqlOption Options = new SqlOption(SqlSource.Design))
        {
            // Finds the non-deleted detail of this object whose DetailName equals Name, with
            // single quotes doubled. If no row matches, the method falls through to an OK result
            // and nothing is changed.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Options,
            "Select * from ObjectDetails where (ObjectId=" + ObjectId + ")and(Deleted=0) and DetailName='" + BaseDetail["Name"].ToString().Replace("'", "''") + "'"
            ))
            {
                if (Data.Read())
                {
                    // The stored row is loaded first, and request values are then written over it
                    // field by field.
                    using (AdvObjectItem Item = new AdvObjectItem(User, RunOption, Data.RowToDetail(), "Detail"))
                    {
                        Item.ItemName = BaseDetail["Name"].ToString();
                        Item.Title = new AdvObjectPart(BaseDetail["Title"].ToString());

                        // Width and Height change only when they parse as decimals, so a blank
                        // value keeps the stored size.
                        if (decimal.TryParse(BaseDetail["Width"].ToString(), out decimal Width)) Item.ItemWidth = Width;
                        if (decimal.TryParse(BaseDetail["Height"].ToString(), out decimal Height)) Item.ItemHeight = Height;

                        // Style and Class call Append on the values loaded from the row; they do
                        // not replace them.
                        Item.Style.Append(BaseDetail["Style"].ToString());
                        Item.Class.Append(BaseDetail["Class"].ToString());
                        // TabIndex and Matter change only when they parse as integers, in the same
                        // way as the sizes.
                        if (int.TryParse(BaseDetail["TabIndex"].ToString(), out int TabIndex)) Item.ItemTabIndex = TabIndex;

                        if (int.TryParse(BaseDetail["Matter"].ToString(), out int Matter)) Item.ItemMatter = Matter;
                        // The Hint text goes through Code.ParserHint, and Option goes through
                        // Code.ParserAttribute below; the other texts are stored as given.
                        Item.Hint = Code.ParserHint(User, RunOption, BaseDetail["Hint"].ToString());

                        Item.FieldName = BaseDetail["FieldName"].ToString();
                        Item.ItemFormat = BaseDetail["Format"].ToString();
                        // A missing FieldType resets the field to FieldType.None rather than
                        // keeping its stored type.
                        if (BaseDetail["FieldType"] != null) Item.FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());
                        else Item.FieldType = FieldType.None;


                        // Required, ReadOnly and Hidden change only when present, and are read
                        // through Code.CheckBoolean.
                        if (BaseDetail["Required"] != null) Item.ItemIsRequired = Code.CheckBoolean(BaseDetail["Required"].ToString());
                        if (BaseDetail["ReadOnly"] != null) Item.ItemIsReadOnly = Code.CheckBoolean(BaseDetail["ReadOnly"].ToString());
                        if (BaseDetail["Hidden"] != null) Item.ItemIsHidden = Code.CheckBoolean(BaseDetail["Hidden"].ToString());


                        Item.ItemDefault = BaseDetail["Default"].ToString();
                        Item.Action = new ActionResult(BaseDetail["Action"].ToString());
                        Item.Value = new ActionResult(BaseDetail["Value"].ToString());
                        Item.Attributes = Code.ParserAttribute(BaseDetail["Option"].ToString());


                        // ActionId and the cached Object are cleared before saving, as in the
                        // other methods that rebuild the object.
                        RunOption.ActionItem.ActionId = 0;
                        RunOption.ActionItem.Object = null;
                        // Only "textbox" has type-specific settings; the value is trimmed and
                        // lower-cased before matching. MinLength and MaxLength change only when
                        // they parse as integers.
                        switch (BaseDetail["Type"].ToString().Trim().ToLower())
                        {
                            case "textbox":
                                if (int.TryParse(BaseDetail["MinLength"].ToString(), out int MinLength)) Item.ItemMinLength = MinLength;
                                if (int.TryParse(BaseDetail["MaxLength"].ToString(), out int MaxLength)) Item.ItemMaxLength = MaxLength;
                                // Alignment codes: "1" is center, "2" left and "3" right. Any
                                // other value leaves the stored alignment.
                                switch (BaseDetail["Alignment"].ToString())
                                {
                                    case "1": Item.ItemAlignment = HtmlAlignment.Center; break;
                                    case "2": Item.ItemAlignment = HtmlAlignment.Left; break;
                                    case "3": Item.ItemAlignment = HtmlAlignment.Right; break;
                                }
                                Item.ItemPlaceHolder = BaseDetail["PlaceHolder"].ToString();
                                break;
                        }


                        // The edited item is turned into detail JSON with the form studio as
                        // ReturnURL, then passed to ManageObjectItem.SaveObjectDetail. Its result
                        // is returned to the caller.
                        using (JsonList Parameters = ObjectItemHandler.ToJson(User, RunOption, Item, ObjectItemType.NormalColumn, "Detail", "ObjectDetailId", "ObjectId"))
                        {
                            Parameters.Add("ReturnURL", "/admin/studio/web/form/");
                            StudioType StudioType = StudioType.Classic;

                            // Saved with the Classic studio type, 0 and DrawPosition.Before,
                            // whatever studio sent the request.
                            return ManageObjectItem.SaveObjectDetail(User, RunOption, StudioType, Parameters, ObjectId, 0, DrawPosition.Before);

                        }
                    }


                }
                return new ActionResult(ResultType.OK);
            }
        }
    }

    /// <summary>
    /// Redraws the designer surface for object ObjectId. The object is opened with both flags
    /// false, its items go into a Form8 inside a Design element, and the result is compiled. Any
    /// exception becomes an error prolog with the ObjectSaveError message and the exception text.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        try
        {

            using (AdvObject AdvObject = ObjectHandler.Open(User, RunOption, ObjectId, false,false))
            {

                using (Parameters Parameters = new Parameters())
                {
                    // TempOption is built from RunOption.DrawOption and switched to
                    // DesignType.Design. RunOption.DrawOption itself is never assigned here.
                    using (DrawOption TempOption = new DrawOption(RunOption.DrawOption))
                    {

                        using (AdvObjectItem Design = new AdvObjectItem("Design", SystemElementType.Design))
                        {
                            TempOption.DesignType = DesignType.Design;
                            Design.Items = new AdvObjectItems();
                            AdvObjectItem ObjectForm = Design.Items.Add("ObjectForm", OrganismType.Form8);
                            // The form uses the opened object's own item list. The object stays
                            // open until compilation finishes, because the using blocks close only
                            // afterwards.
                            ObjectForm.Items = AdvObject.Items;
                            return ElementCompiler.Compile(User, RunOption, Design, TempOption, BaseDetail.GetList());
                        }
                    }
                }
            }
        }

        catch (Exception Error)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "ReGenerateForm", User.Message(Messages.ObjectSaveError), Error.Message);
        }
    }

    static ActionResult PageRoute(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }

    #region TableManager
    /// <summary>
    /// return the select fields
    /// </summary>
    public static ActionResult Fields(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        // ObjectTable is passed as the SQL text of the query below.
        string ObjectTable = "";

        ActionResult Result = new ActionResult(ResultType.OK);
        using (SqlOption Options = new SqlOption(SqlSource.Design))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Options, ObjectTable
                ))
            {
                // If no data or no column list comes back, Result keeps its initial OK value.
                if (Data != null && Data.Columns != null)
                {
                    using (JsonList Fields = new JsonArray())
                    {
                        for (int i = 0; i < Data.Columns.Count; i++)
                        {
                            // Every column except "deleted" becomes a tool entry. The check is
                            // case-insensitive, so "Deleted" is skipped as well.
                            if (Data.Columns[i].ToLower() != "deleted")
                            {
                                using (JsonList Temp = new JsonArray())
                                {

                                    // Each entry has four keys: ColumnName, ColumnType, ColumnIcon
                                    // and ObjectType. These are the bracketed names used in the
                                    // template below.
                                    Temp.Add("ColumnName", Data.Columns[i]);
                                    Temp.Add("ColumnType", Data.Table.GetColumnType(i));
                                    // Maps the SQL column type to a studio type. Integer and
                                    // numeric types, and any type not listed, give TextBox. Date
                                    // types give DateBox and time gives TimeBox. These ObjectType
                                    // names match the ObjectItemType cases in AddComponent.
                                    switch (Data.Table.GetColumnType(i))
                                    {
                                        case "int":
                                        case "bigint":
                                        case "numeric":
                                        case "float":
                                        case "smallint":
                                        case "tinyint":
                                            // A temporary control is created only to read its
                                            // Icon, and it is disposed immediately.
                                            using (HtmlTextBox Box = new HtmlTextBox()) { Temp.Add("ColumnIcon", Box.Icon); }
                                            Temp.Add("ObjectType", "TextBox");
                                            break;
                                        case "datetime":
                                        case "date":
                                        case "smalldatetime":
                                            using (HtmlDatePicker Box = new HtmlDatePicker())
                                            {
                                                Temp.Add("ColumnIcon", Box.Icon);
                                            }
                                            Temp.Add("ObjectType", "DateBox");
                                            break;
                                        case "time":
                                            using (HtmlTimePicker Box = new HtmlTimePicker())
                                            {
                                                Temp.Add("ColumnIcon", Box.Icon);
                                            }
                                            Temp.Add("ObjectType", "TimeBox");
                                            break;
                                        default:
                                            using (HtmlTextBox Box = new HtmlTextBox())
                                            {
                                                Temp.Add("ColumnIcon", Box.Icon);
                                            }
                                            Temp.Add("ObjectType", "TextBox");
                                            break;
                                    }

                                    // The entry is appended under an empty key, with a JsonObject
                                    // built from Temp as its content.
                                    Fields.Append("", string.Empty).Items = new JsonObject(Temp);
                                }
                            }
                        }

                        // Template for the tool palette: the [DATA] block is filled from each
                        // entry's keys. Every column becomes a draggable div whose id and
                        // data-field are the column name and whose data-type is its ObjectType.
                        Result = new ActionResult(@"[SECTION][DATA]
                                        <div class='sp-c-5 sp-tool' data-type='[ObjectType]' data-Title='[ColumnName]' 
                                              data-field='[ColumnName]' 
                                              id='[ColumnName]' 
                                              data-field-type='[ColumnType]' 
                                              draggable='true'>
                                            <img src= '[ColumnIcon]'/> [ColumnName]
                                         </div>[/DATA][/SECTION]");
                        using (Ultra Box = new Ultra(Result.ToString(), null))
                        {
                            // JsonCompiler.ToData turns the entries into data of Fields.Count
                            // rows, and the compiled template replaces Result.
                            Result = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Box, JsonCompiler.ToData(User, RunOption, Fields, Fields.Count), null, BaseDetail.GetList()));
                        }

                    }

                }
            }
        }
        return Result;


    }
    #endregion
    /// <summary>
    /// Rebuilds the object from the request, with ActionId reset and the cached Object cleared, and
    /// redraws it through UltraObjectList. The inner finally disposes the object. The outer catch
    /// turns any failure into an error prolog that uses the ReGenerateForm key, as Refresh does.
    /// </summary>
    public static ActionResult RefreshList(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        try
        {
            RunOption.ActionItem.ActionId = 0;
            RunOption.ActionItem.Object = null;
            var AdvObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
            try
            {


                using (Parameters Parameters = new Parameters())
                {

                    return ((UltraObject)new UltraObjectList()).Draw(User, RunOption, BaseDetail);

                }
            }
            finally
            {
                if (AdvObject != null) AdvObject.Dispose();
            }

        }
        catch (Exception Error)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "ReGenerateForm", User.Message(Messages.ObjectSaveError), Error.Message);
        }


    }

    private static ActionResult ObjectList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Loads the list.htm page template from the plugin folder, with caching turned off.
        ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Web/list.htm", ActionCache.None, out ActionMessage Message);
        using (SqlOption Options = new SqlOption(SqlSource.Design))
        {
            // Selects the non-deleted objects of the type resolved from ObjectTypeName, with "1"
            // passed as the fallback, within the current user's program. ObjectTypeName, with
            // quotes doubled, is also echoed as a column so the template can read it on every row.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Options,
              "Select *,'" + BaseDetail["ObjectTypeName"].ToString().Replace("'", "''") + "' as ObjectTypeName from Objects where (Deleted=0)" +
              "and(ObjectType=" + ObjectHandler.GetObjectType(User, RunOption, BaseDetail["ObjectTypeName"].ToString(), "1").ToString() + ")" +
              "and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")"
              ))
            {
                using (Ultra TempUltra = new Ultra(Result.ToString(), null))
                {
                    // The template is compiled against the query rows, and the result replaces the
                    // raw template text in Result.
                    Result = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, TempUltra, Data, null, BaseDetail.GetList()));
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        // The back button returns to the wizard route, not to the studio root used
                        // on the chooser page.
                        Back.Action = User.CreateUrl(RunOption, "/admin/studio/web/wizard/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/page/", "EnterWizard", Result, "Studio", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }
}
/// <summary>
/// Drawer for the "graphic" branch of BaseRoute. Its Draw always returns an OK result with no
/// content.
/// </summary>
internal static class WizardObjectGraphic
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        return new ActionResult(ResultType.OK);
    }

}
