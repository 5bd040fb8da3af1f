/*
 * Serves the admin studio pages for the items of one object element: a list grid and a tree,
 * insert and edit forms, a delete confirmation, quick saves from grid checkboxes and order
 * buttons, copying, and a per-type option list. ElementItems is the single entry point. It asks
 * Code.GetActionType for the action under BaseUrl and passes the request Parameters and the
 * element id on to one private handler. The rendering handlers build AdvObjectItem trees and hand
 * them to ElementCompiler or UltraPage, and the links and forms they emit post back to BaseUrl
 * routes that return to ElementItems, mostly to Save. Edit and Save share a contract: Edit lifts
 * Type and data-index out of the stored ItemOption into EditorType and ItemDataIndex, and Save
 * writes those two fields back as attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Holds no state apart from BaseUrl. Every handler receives the user, run options and request
/// parameters as arguments.
/// </summary>
static class ComponentItem
{
    /// <summary>
    /// Route prefix for every link and form this class emits, and the base given to
    /// Code.GetActionType when the action is resolved. Changing it moves all generated URLs
    /// together.
    /// </summary>
    private static String BaseUrl = "/admin/studio/component/item/";

    /// <summary>
    /// Dispatches on the action name. Actions that need no item id are matched first. Any other
    /// action needs an ObjectElementItemId that parses as Int32, or a note asking the user to
    /// select a detail is shown. With a valid id the action is resolved again, and only edit,
    /// delete, copy and event are accepted. Any other name yields the point-not-found message.
    /// </summary>
    public static ActionResult ElementItems(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // An empty action renders the full page with tabs and link buttons. The show action
            // returns only the grid built by Search, which is the route the List tab points to.
            case "":
                return Show(User, RunOption, BaseDetail, ObjectElementId);
            case "show":
                return Search(User, RunOption, BaseDetail, ObjectElementId);
            case "tree":
                return Tree(User, RunOption, BaseDetail, ObjectElementId);
            case "insert":
                return Enter(User, RunOption, StudioType, BaseDetail, ObjectElementId);
            case "save":
                return Save(User, RunOption, StudioType, BaseDetail, ObjectElementId);
            case "option":
                return Option(User, RunOption, BaseDetail);
            case "type":
                return ObjectBase.DetailType(User, RunOption, BaseDetail);
            default:
                Int32 ObjectElementItemId;
                // IsNullOrEmpty is checked before TryParse, so a missing, blank or non-numeric id
                // such as 'x' falls through to the note below instead of throwing.
                if (!BaseDetail.IsNullOrEmpty("ObjectElementItemId") && Int32.TryParse(BaseDetail["ObjectElementItemId"].ToString(), out ObjectElementItemId))
                {
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return Edit(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                        case "delete":
                            return Delete(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                        case "copy":
                            return Copy(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                        case "event":
                            return ComponentEvents.Draw(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
                        default:
                            return new ActionResult(User.Message(Messages.PointNotFound));
                    }
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Prolog, Titles.AdminStudio,
                    Messages.DetailPropertyRequire, new Enum[] { Suggestions.SelectObjectDetail }, "", "");
        }
    }

    /// <summary>
    /// Builds the management page. ParentId defaults to '0'. At that top level the grid is wrapped
    /// in a List tab next to a Tree tab; for a nested parent only the bare grid from Search is
    /// used. Either way the result is shown together with Back, Insert, Order, wizard and Copy
    /// links that carry the element id and the same ParentId.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail,
        Int32 ObjectElementId)
    {
        // Starts as an empty success; one of the two branches below replaces it.
        ActionResult BackAction = new ActionResult(ResultType.Successful);
        String ParentId = "0";
        if (!BaseDetail.IsNullOrEmpty("ParentId"))
            ParentId = BaseDetail["ParentId"].ToString();
        if (ParentId == "0")
        {
            using (AdvObjectItem ObjectItem = new AdvObjectItem("TabList", ComponentType.TabItem))
            {
                ObjectItem.Items = new AdvObjectItems();
                AdvObjectItem TabItem = ObjectItem.Items.Add("ListTab", ComponentType.TabButton);
                TabItem.Title = new AdvObjectPart(User.Title(Titles.List));
                TabItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectElementId=" + ObjectElementId.ToString());
                // Only the List tab gets content up front. The Tree tab has just an Action
                // pointing at the tree route.
                TabItem.Value = Search(User, RunOption, BaseDetail, ObjectElementId);
                TabItem = ObjectItem.Items.Add("TreeTab", ComponentType.TabButton);
                TabItem.Title = new AdvObjectPart(User.Title(Titles.Tree));
                TabItem.Action = User.CreateUrl(RunOption, BaseUrl, "/tree/?ObjectElementId=" + ObjectElementId.ToString());
                // Compile runs inside the using block, before ObjectItem and its tab items are
                // disposed.
                BackAction = ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        else
            BackAction = Search(User, RunOption, BaseDetail, ObjectElementId);
        using (AdvObjectItem PageItem = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            PageItem.Items = new AdvObjectItems();
            AdvObjectItem LinkItem = PageItem.Items.Add("Back", ComponentType.UltraValidateButton, HtmlButtonType.button);
            // Back points to the parent of BaseUrl as computed by UltraUrl.ParentUrl, not to a
            // fixed route.
            LinkItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            LinkItem.Title = new AdvObjectPart(User.Language.GetString("Back"));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/Back.png");
            LinkItem = PageItem.Items.Add("Insert", ComponentType.UltraValidateButton, HtmlButtonType.button);
            // Insert, Order, wizard and Copy all pass the current ParentId ('0' at top level), so
            // a new item is created under the parent being viewed.
            LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectElementId=" + ObjectElementId.ToString() + "&ParentId=" + ParentId);
            LinkItem.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            // With the OpenDialog style, width and height are given as fractions, here 0.8 and
            // 0.7.
            LinkItem.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            LinkItem.AddAttribute(ItemAttribute.Width, 0.8);
            LinkItem.AddAttribute(ItemAttribute.Height, 0.7);
            LinkItem = PageItem.Items.Add("Order", ComponentType.UltraValidateButton, HtmlButtonType.button);
            LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?ObjectElementId=" + ObjectElementId.ToString() + "&ParentId=" + ParentId);
            LinkItem.Title = new AdvObjectPart(User.Language.GetString("Order"));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/Order.png");
            LinkItem.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            LinkItem.AddAttribute(ItemAttribute.Width, 0.8);
            LinkItem.AddAttribute(ItemAttribute.Height, 0.7);
            LinkItem = PageItem.Items.Add("wizard", ComponentType.UltraValidateButton, HtmlButtonType.button);
            LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/wizard/detail/?ObjectElementId=" + ObjectElementId.ToString() + "&ParentId=" + ParentId);
            LinkItem.Title = new AdvObjectPart(User.Language.GetString("wizard"));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/wizard.png");
            LinkItem.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            LinkItem.AddAttribute(ItemAttribute.Width, 0.8);
            LinkItem.AddAttribute(ItemAttribute.Height, 0.7);

            LinkItem = PageItem.Items.Add("Copy", ComponentType.UltraValidateButton, HtmlButtonType.button);
            LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectElementId=" + ObjectElementId.ToString() + "&ParentId=" + ParentId);
            LinkItem.Title = new AdvObjectPart(User.Language.GetString("Copy"));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/Copy.png");

            // Both the body in BackAction (tabs or grid) and the link bar in PageItem go to
            // UltraPage.ShowPage under the page name ManageComponent.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageComponent", BackAction, "", "", "", PageItem, BaseDetail);
        }
    }

    /// <summary>
    /// Defines the grid columns, reads the sort input, filters by parent and loads this element's
    /// rows. URLs in the columns carry row field names in brackets, such as [ObjectElementItemId],
    /// instead of concrete ids, so one definition serves every row. Returns the compiled grid, or a
    /// placeholder div when no rows match.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail,
        Int32 ObjectElementId)
    {
        String ParentId;
        using (AdvObjectItems ObjectItems = new AdvObjectItems())
        {
            AdvObjectItem Item = ObjectItems.Add("Row", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column shows the expression [inc(_Index)] rather than a stored field.
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = new Decimal(35);
            Item.Class.Append(PlatformClass.Numeric);
            Item = ObjectItems.Add("ItemIsRequired", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart("Required");
            // Changing the checkbox posts a SpecialSave to the Save route with only ItemIsRequired
            // set. Save checks ItemIsRequired before Order and ItemIsHidden, so this request
            // reaches its own branch.
            Item.AddEvent(ItemEvent.OnChange, "ShowRun('" + BaseUrl + "/Save/?SpecialSave=True&ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ItemIsRequired=[ItemIsRequired]','divScript');return false");
            Item.ItemWidth = new Decimal(35);
            Item = ObjectItems.Add("ItemIsHidden", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart("Hidden");
            // Same pattern for ItemIsHidden. Save reaches that branch only when neither
            // ItemIsRequired nor Order is present.
            Item.AddEvent(ItemEvent.OnChange, "ShowRun('" + BaseUrl + "/Save/?SpecialSave=True&ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ItemIsHidden=[ItemIsHidden]','divScript');return false");
            Item.ItemWidth = new Decimal(35);
            Item = ObjectItems.Add("ItemCount", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart("Sub Detail");
            Item.ItemWidth = new Decimal(35);
            Item.Class.Append(PlatformClass.Numeric);
            Item = ObjectItems.Add("ItemName", ComponentType.LinkButton);
            Item.ItemWidth = new Decimal(150);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ParentId=[ParentId]");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.7);
            Item.ItemIsCompiled = false;
            Item = ObjectItems.Add("ItemTitle", ComponentType.LinkButton);
            Item.ItemWidth = new Decimal(150);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ParentId=[ParentId]");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.7);
            Item.ItemIsCompiled = false;
            Item = ObjectItems.Add("FieldName", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart("FieldName");
            Item.ItemWidth = new Decimal(150);
            Item.ItemIsCompiled = false;
            Item = ObjectItems.Add("ItemType", ComponentType.ComboBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Type));
            // ItemType is shown as the Name whose Id matches, taken from Elements.ToData called
            // with an empty category array.
            Item.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
            Item.AddAttribute(ItemAttribute.ValueField, "Id");
            Item.AddAttribute(ItemAttribute.TextField, "Name");
            Item.ItemWidth = new Decimal(50);
            Item = ObjectItems.Add("FieldType", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.DetailClassification));
            Item.ItemWidth = new Decimal(50);
            // EditorType is not a stored column. OnDrawRow fills it for each row from the Type
            // entry in ItemOption.
            Item = ObjectItems.Add("EditorType", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.DetailEditorType));
            Item.ItemWidth = new Decimal(50);
            Item = ObjectItems.Add("ItemMatter", ComponentType.ComboBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DetailMatter));
            Item.Data = Code.ToData(User, RunOption, typeof(InputMatter));
            Item.AddAttribute(ItemAttribute.ValueField, "Id");
            Item.AddAttribute(ItemAttribute.TextField, "Name");
            Item.ItemWidth = new Decimal(50);
            Item = ObjectItems.Add("ItemLocation", ComponentType.ComboBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Location));
            Item.Data = Code.ToData(User, RunOption, typeof(DrawPosition));
            Item.AddAttribute(ItemAttribute.ValueField, "Id");
            Item.AddAttribute(ItemAttribute.TextField, "Name");
            Item.ItemWidth = new Decimal(50);
            Item = ObjectItems.Add("ItemWidth", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.Width));
            Item.ItemWidth = new Decimal(35);
            Item.Class.Append(PlatformClass.Numeric);
            Item = ObjectItems.Add("ItemOrder", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.Order));
            Item.ItemWidth = new Decimal(35);
            Item.Class.Append(PlatformClass.Numeric);
            Item = ObjectItems.Add("Detail", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            // Detail reopens this route with the row's own id as ParentId. This is how nested
            // items are browsed, because Show and Search then filter on that parent.
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectElementId=[ObjectElementId]&ParentId=[ObjectElementItemId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Detail"));
            Item.Image = User.CreateIcon(RunOption, "/object/Detail.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.7);
            Item = ObjectItems.Add("Edit", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ParentId=[ParentId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.9);
            Item.AddAttribute(ItemAttribute.Height, 0.7);
            Item = ObjectItems.Add("Delete", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ParentId=[ParentId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.6);
            Item.AddAttribute(ItemAttribute.Height, 0.6);
            Item = ObjectItems.Add("Up", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            // Up and Down post a SpecialSave with Order=Up or Order=Down, and Save shifts
            // ItemOrder by one step.
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&SpecialSave=true&Order=Up");
            Item.Title = new AdvObjectPart(User.Language.GetString("Up"));
            Item.Image = User.CreateIcon(RunOption, "/object/Up.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.Refresh);
            Item = ObjectItems.Add("Down", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?SpecialSave=true&Order=Down&ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]");

            Item.Title = new AdvObjectPart(User.Language.GetString("Down"));
            Item.Image = User.CreateIcon(RunOption, "/object/DownOrder.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.Refresh);
            Item = ObjectItems.Add("Event", ComponentType.UltraValidateButton, HtmlButtonType.button);
            Item.ItemWidth = new Decimal(35);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Event/?ObjectElementId=[ObjectElementId]&ObjectElementItemId=[ObjectElementItemId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Event"));
            Item.Image = User.CreateIcon(RunOption, "/object/Event.png");
            Item.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.7);
            // Page defaults to 0 when it is absent. Convert.ToInt32 throws FormatException on a
            // non-numeric value.
            Int32 PageIndex = BaseDetail["Page"] == null ? 0 : Convert.ToInt32(BaseDetail["Page"].ToString());
            String OrderBy = BaseDetail["OrderBy"] == null ? "ItemOrder" : BaseDetail["OrderBy"].ToString();
            // OrderBy is kept only when it consists of letters, digits, underscores, spaces and
            // commas, for example 'ItemName desc, ItemOrder'. Any other text, such as text with
            // parentheses or quotes, falls back to ItemOrder.
            if (!Regex.IsMatch(OrderBy, "^[A-Za-z0-9_ ,]+$"))
                OrderBy = "ItemOrder";
            ParentId = "0";
            // The default filter selects top-level items, stored with ParentId 0 or null. A
            // ParentId that parses, such as '12', becomes 'and(ParentId=12)'. One that does not
            // parse, such as 'abc', keeps the top-level filter but is still put into the grid's
            // OnClick URL.
            String ItemWhere = "and(ParentId=0 or ParentId is null)";
            if (!BaseDetail.IsNullOrEmpty("ParentId"))
            {
                ParentId = BaseDetail["ParentId"].ToString();
                Int32 ParentValue;
                if (Int32.TryParse(ParentId, out ParentValue))
                    ItemWhere = "and(ParentId=" + ParentValue.ToString() + ")";
            }
            using (AdvData Data = ObjectElementItemHandler.Loads(User, RunOption, ObjectElementId, ItemWhere, OrderBy))
            {
                // Without rows no grid is built.
                if (!(Data.Empty()))
                {
                    using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        // The grid takes the column list built above. The compiled result is
                        // returned before the using blocks dispose the grid, the data and the
                        // columns.
                        ObjectItem.Items = ObjectItems;
                        ObjectItem.Data = Data;
                        ObjectItem.AddAttribute(ItemAttribute.DrawTitle, true);
                        ObjectItem.AddEvent(ItemEvent.OnClick, BaseUrl + "/show/?ParentId=" + ParentId);
                        // The number of rows drawn is capped by Application.MaxRowCount.
                        ObjectItem.AddAttribute(ItemAttribute.Limit, Application.MaxRowCount);
                        ObjectItem.ItemName = "DetailObject";
                        // OnDrawRow is registered as the row handler. It receives one AdvDataRow
                        // and returns the row's fields with EditorType added.
                        ObjectItem.AddEvent(ItemEvent.OnDrawRow, OnDrawRow);
                        return ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                // The empty divDeleteScript container takes the place of the grid.
                return new ActionResult("<div id='divDeleteScript'></div>");
            }
        }
    }

    /// <summary>
    /// Builds a new JsonArray from BaseDetail, appends the row's fields and derives EditorType.
    /// When ItemOption parses to attributes with a Type entry, that text becomes EditorType. With
    /// no ItemOption or no Type entry, EditorType is an empty string, so the key is always present
    /// for the column.
    /// </summary>
    private static JsonList OnDrawRow(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonList BackDetail = new JsonArray(BaseDetail);
        // A null or empty row adds no row fields.
        if (DataRow != null && DataRow.Count > 0)
            BackDetail.Append(DataRow.ToDetailList());
        String EditorType="";
        if (!BackDetail.IsNullOrEmpty("ItemOption"))
        {
            JsonList Properties = Code.ParserAttribute(BackDetail["ItemOption"].ToString());
            if (Properties["Type"] != null)
                EditorType = Properties["Type"].ToString();
        }
        BackDetail.Add("EditorType", EditorType);
        return BackDetail;
    }

    /// <summary>
    /// Renders every item of the element as a tree linked through ParentId, without the parent
    /// filter that Search applies. Each node links to the edit route in a dialog, using the same
    /// bracketed row placeholders as the grid.
    /// </summary>
    private static ActionResult Tree(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 ObjectElementId)
    {
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Tree", ComponentType.TreeView))
        {
            // The using disposes the loaded data once the tree has been compiled.
            using (ObjectItem.Data = ObjectElementItemHandler.Loads(User, RunOption, ObjectElementId))
            {
                ObjectItem.AddAttribute(ItemAttribute.ValueField, "ObjectDetailId");
                ObjectItem.AddAttribute(ItemAttribute.TextField, "DetailTitle");
                ObjectItem.AddAttribute(ItemAttribute.ParentField, "ParentId");
                ObjectItem.AddAttribute(ItemAttribute.ExtraField,
                                                     BaseUrl + "/edit/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=[ObjectElementItemId]&ParentId=[ParentId]");
                ObjectItem.AddAttribute(ItemAttribute.Style, Ultra_Type.OpenDialog);
                ObjectItem.AddAttribute(ItemAttribute.Width, "0.9");
                ObjectItem.AddAttribute(ItemAttribute.Height, 0.7);
                return ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Returns a new successful result whatever the arguments. Callers append their own scripts to
    /// it, or in Save turn it into text that is put in front of the success output.
    /// </summary>
    private static ActionResult RenewNotice(AdvUser User, RunOption RunOption, String DetailRule)
    {
        return new ActionResult(ResultType.Successful);
    }

    /// <summary>
    /// Opens the item form with defaults for a new item: not hidden, not read-only, not required,
    /// ItemMatter 1, FieldType string, ItemType 1, and ParentId from the request or '0'.
    /// FormObjectItem.Show receives 0 as the record id together with the key field names
    /// ObjectElementItemId and ObjectElementId.
    /// </summary>
    public static ActionResult Enter(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId)
    {
        using (JsonList BaseValue = new JsonArray())
        {
            BaseValue.Add("ObjectElementId", ObjectElementId);
            // ParentId stays a string, so a value like '12' passes through without parsing. A
            // blank or missing value becomes '0', the top level.
            if (BaseDetail["ParentId"] != null && BaseDetail["ParentId"].ToString() != "")
                BaseValue.Add("ParentId", BaseDetail["ParentId"].ToString(),
                                    FieldType.String);
            else
                BaseValue.Add("ParentId", "0", FieldType.String);
            BaseValue.Add("ItemIsHidden", "false");
            BaseValue.Add("ItemReadOnly", "false");
            BaseValue.Add("ItemIsRequired", "false");
            BaseValue.Add("ItemMatter", "1");
            BaseValue.Add("FieldType", "string");
            BaseValue.Add("ItemType", "1");
            return FormObjectItem.Show(User, RunOption, StudioType, BaseValue, 0, BaseUrl, "Item", "ObjectElementItemId", "ObjectElementId");
        }
    }

    /// <summary>
    /// Loads one item by id and shows it in the same form that Enter uses. Before that, the Type
    /// and data-index entries parsed from ItemOption are copied into EditorType and ItemDataIndex,
    /// the two fields Save reads to write those attributes back. A missing record gives an error
    /// prolog instead.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId, Int32 ObjectElementItemId)
    {
        using (JsonList TypeInfos = ObjectElementItemHandler.Load(User, RunOption, ObjectElementItemId.ToString()).ToDetailByRead())
        {
            if (TypeInfos != null)
            {
                String ItemOption = TypeInfos["ItemOption"].ToString();
                // An empty ItemOption skips parsing, so neither extra field is added.
                if (!String.IsNullOrEmpty(ItemOption))
                {
                    using (JsonList Properties = Code.ParserAttribute(ItemOption))
                    {
                        if (Properties["Type"] != null)
                            TypeInfos.Add("EditorType", Properties["Type"].ToString());
                        if (Properties["data-index"] != null)
                            TypeInfos.Add("ItemDataIndex", Properties["data-index"].ToString());
                    }                    
                }
                return FormObjectItem.Show(User, RunOption, StudioType, TypeInfos, 0, BaseUrl, "Item",
                    "ObjectElementItemId", "ObjectElementId");
            }
            else
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "EditComponentItem",
                                                            User.Message(Messages.FailAdminRuleAccess), User.Message(Messages.NoRecordToProcess));
        }
    }

    /// <summary>
    /// Runs across two requests. Without Modify access it refuses at once. With no Confirm
    /// parameter it renders a small form whose hidden fields carry both ids and Confirm=True.
    /// Posting that form returns here with Confirm set: a true value deletes through
    /// ObjectElementHandler.DeleteComponentItem, and any other value returns the canceled message.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId, Int32 ObjectElementItemId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Modify))
            return Application.ShowProlog(User, RunOption, LogType.Error,
                ResultType.AccessDenied, "DeleteComponentItem", User.Title(Titles.Save),
                User.Message(Messages.FailedAccessModify));
        else if (BaseDetail["Confirm"] != null)
        {
            // Code.CheckBoolean decides what counts as true; the form always sends 'True'.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult ProResult = ObjectElementHandler.DeleteComponentItem(User, RunOption, ObjectElementItemId);
                if (ProResult.ResultType == ResultType.Successful)
                {
                    // With ReturnURL present the caller gets just '1'. Otherwise the element's
                    // list page is reloaded and the dialog is closed.
                    if (BaseDetail["ReturnURL"] != null) return new ActionResult("1");
                    else return RenewNotice(User, RunOption, "").Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString(), ""))
                             .Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Information, User.Message(Messages.FailedData),
                                User.Message(Code.Message(ProResult.ResultType)), "");
            }
            else
                return new ActionResult(User.Message(Messages.Canceled));
        }
        else
        {
            using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Panel))
            {
                ObjectItem.Items = new AdvObjectItems();
                AdvObjectItem FormItem = ObjectItem.Items.Add("From", ComponentType.Form);
                FormItem.Items = new AdvObjectItems();
                FormItem.Action = new ActionResult(BaseUrl);

                AdvObjectItem TempItem = FormItem.Items.Add("ObjectElementId", ComponentType.Hidden);
                TempItem.Value = new ActionResult(ObjectElementId.ToString());
                TempItem = FormItem.Items.Add("ObjectElementItemId", ComponentType.Hidden);
                TempItem.Value = new ActionResult(ObjectElementItemId.ToString());
                TempItem = FormItem.Items.Add("Confirm", ComponentType.Hidden);
                TempItem.Value = new ActionResult("True");

                // The submit button's Action is /Delete/, and its DisplayId names the Message
                // panel added just after it.
                TempItem = FormItem.Items.Add("Delete", ComponentType.UltraValidateButton, HtmlButtonType.submit);
                TempItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                TempItem.Action = new ActionResult("/Delete/");
                TempItem.Class.Append(PlatformClass.Delete);
                TempItem.Class.Append(PlatformClass.Input);
                TempItem.AddAttribute(ItemAttribute.Style, Ultra_Type.Refresh);
                TempItem.AddAttribute(ItemAttribute.DisplayId, "Message");
                TempItem = FormItem.Items.Add("Message", ComponentType.Panel);

                // Compiled with an empty JsonObject rather than the request parameters.
                return ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// Handles both quick grid updates and full form saves. A SpecialSave request goes to exactly
    /// one branch, checked in the order ItemIsRequired, Order, ItemIsHidden, and ends with a
    /// warning when none of them is given. Otherwise the posted fields become an ObjectElementItem,
    /// the editor attributes are merged in, and SaveComponentItem writes it. The response then
    /// depends on StudioType, Next and ReturnURL.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId)
    {

        // Only presence is tested, so any SpecialSave value, including 'false', selects the
        // quick-update path.
        if (BaseDetail["SpecialSave"] != null)
        {
            if (BaseDetail["ItemIsRequired"] != null)
            {
                String DetailIsRequired = "1";
                if (BaseDetail["ItemIsRequired"].ToString().ToLower() == "true")
                    DetailIsRequired = "0";
                // The flag is written with a direct update statement on ObjectElements for this
                // ObjectElementId, and BaseUrl is then reloaded.
                using (SqlOption Option = new SqlOption(SqlSource.FrameworkConnection))
                {
                    Application.Query.ExecSQL(User, RunOption, Option, "update ObjectElements Set DetailIsRequired = " + DetailIsRequired + " where ObjectElementId=" + ObjectElementId.ToString());
                }

                return RenewNotice(User, RunOption, "").Append(JavaScript.ShowPage(BaseUrl, ""));
            }
            else
            {
                if (BaseDetail["Order"] != null)
                {
                    using (SqlOption Option = new SqlOption(SqlSource.FrameworkConnection))
                    {
                        // The row's current ItemOrder is read first. A missing row or a
                        // non-numeric value counts as 0.
                        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select ItemOrder from ObjectElements where (ObjectElementId=" + ObjectElementId.ToString() + ")and(deleted=0)"))
                        {
                            Int32 ItemOrder = 0;
                            if (Data.Read())
                                if (!Int32.TryParse(Data["ItemOrder"].ToString(), out ItemOrder))
                                    ItemOrder = 0;
                            // Order is compared case-insensitively. Down adds one and Up subtracts
                            // one: a stored 5 becomes 6 for Down and 4 for Up. Any other Order
                            // value writes the order back unchanged.
                            if (BaseDetail["Order"].ToString().ToLower() == "down")
                                ItemOrder += 1;
                            else if (BaseDetail["Order"].ToString().ToLower() == "up")
                                ItemOrder -= 1;
                            using (JsonList Items = new JsonArray())
                            {
                                // ProUpdate matches on ObjectElementId, here taken from the raw
                                // request value and typed as Integer.
                                Items.Add("ObjectElementId", BaseDetail["ObjectElementId"],
                                                        FieldType.Integer);
                                Items.Add("ItemOrder", ItemOrder);
                                SqlResult ProResult = Application.Query.ProUpdate(User, RunOption, Option, "ObjectElements",
                                                        Items, "ObjectElementId");
                                // On success the list page reloads and the dialog closes;
                                // otherwise a no-data notice is shown.
                                if (ProResult.ResultType == ResultType.Successful)
                                    return RenewNotice(User, RunOption, "").Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString(), "")).Append(JavaScript.CloseDialog("-1"));
                                else
                                    return JavaScript.ShowNotice(User, LogType.Information, Titles.FailedData, Messages.NoDataReturned, "", "");
                            }
                        }
                    }
                }
                // Sent by the hidden checkbox. The value is written through ProUpdate typed as
                // Boolean, followed by a page reload that does not close any dialog.
                if (BaseDetail["ItemIsHidden"] != null)
                {
                    using (SqlOption Option = new SqlOption(SqlSource.FrameworkConnection))
                    {
                        using (JsonList Items = new JsonArray())
                        {
                            String DetailIsHidden = "1";
                            if (BaseDetail["ItemIsHidden"].ToString().ToLower() == "true")
                                DetailIsHidden = "0";
                            Items.Add("ObjectElementId", ObjectElementId, FieldType.Integer);
                            Items.Add("ItemIsHidden", DetailIsHidden, FieldType.Boolean);
                            SqlResult ProResult = Application.Query.ProUpdate(User, RunOption, Option, "ObjectElements",
                                                    Items, "ObjectElementId");
                            if (ProResult.ResultType == ResultType.Successful)
                                return RenewNotice(User, RunOption, "").Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString(), ""));
                            else
                                return JavaScript.ShowNotice(User, LogType.Information, Titles.FailedData, Messages.NoDataReturned, "", "");
                        }
                    }
                }
                // A SpecialSave carrying none of the recognized fields is reported as an invalid
                // parameter.
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Save),
                    User.Message(Messages.InvalidParameter), "");
            }
        }

        // For ItemType 7, ItemValue is trimmed in place before any other use and refused if a
        // space remains. For example, ' a b ' becomes 'a b' and is rejected, while ' ab ' is saved
        // as 'ab'.
        if (BaseDetail["ItemType"].ToString() == "7")
        {
            BaseDetail["ItemValue"].Value = BaseDetail["ItemValue"].ToString().Trim();
            if(BaseDetail["ItemValue"].ToString().Contains(" "))
                return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.FailAdminRuleAccess), User.Language.GetString("Space in Url"), "");
        }
        // ObjectElementItem is built from all posted fields. The id assignments below override
        // what it read.
        using (ObjectElementItem ItemInfos = new ObjectElementItem(User,RunOption, BaseDetail.GetList()))
        {
            Int32 ObjectElementItemId;
            // A parsable ObjectElementItemId targets that item. Without one, ItemInfos keeps
            // whatever id its constructor set.
            if ((BaseDetail["ObjectElementItemId"] != null && Int32.TryParse(BaseDetail["ObjectElementItemId"].ToString(), out ObjectElementItemId)))            
                ItemInfos.ObjectElementItemId = ObjectElementItemId;              
            ItemInfos.ObjectElementId = ObjectElementId;

            // EditorType is written into the Type attribute unless it is empty or the marker
            // __COMPLEX__ in any letter case; in that case the Type in the posted attributes stays
            // as it is. An existing Type entry is overwritten and otherwise one is added, so Type
            // never appears twice.
            if (BaseDetail["EditorType"] != null && BaseDetail["EditorType"].ToString() != "" && !String.Equals(BaseDetail["EditorType"].ToString(), "__COMPLEX__", StringComparison.OrdinalIgnoreCase))
            {
                if (ItemInfos.Attributes != null && ItemInfos.Attributes["Type"] != null)
                    ItemInfos.Attributes["Type"].Value = BaseDetail["EditorType"].ToString();
                else
                    ItemInfos.AddAttribute(ItemAttribute.Type, BaseDetail["EditorType"].ToString());
            }

            // ItemDataIndex is mapped onto the data-index attribute the same way; a blank value
            // leaves it alone.
            if (BaseDetail["ItemDataIndex"] != null && BaseDetail["ItemDataIndex"].ToString() != "")
            {
                if (ItemInfos.Attributes != null && ItemInfos.Attributes["data-index"] != null)
                    ItemInfos.Attributes["data-index"].Value = BaseDetail["ItemDataIndex"].ToString();
                else
                    ItemInfos.AddAttribute(ItemAttribute.DataIndex, BaseDetail["ItemDataIndex"].ToString());
            }

            SqlResult ProResult = ObjectElementItemHandler.SaveComponentItem(User, RunOption, ItemInfos);
            // A negative ResultId counts as failure, and the message is derived from the result
            // type.
            if (ProResult.ResultId < 0)            
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.FailedData),
                    User.Message(Code.Message(ProResult.ResultType)), "");

            // ActionBack is the text of RenewNotice's empty success result and is put in front of
            // the success responses below.
            String ActionBack = RenewNotice(User, RunOption, "").ToString();
            // After a successful write, the user's program runs InitialElement again, before any
            // response is chosen.
            User.Program(RunOption).InitialElement(User, RunOption);
            // LowCode callers get only ActionBack, without the success message, dialogs or refresh
            // scripts.
            if (StudioType == StudioType.LowCode)
            {
                return new ActionResult(ActionBack);
            }

            // With Next=true, the insert dialog for the same element is opened and the current
            // dialog closed. When ReturnURL is present, only a refresh script is returned instead.
            if (BaseDetail["Next"] != null && BaseDetail["Next"].ToString().ToLower() == "true")
            {
                if (BaseDetail["ReturnURL"] != null)
                {
                    String Refresh = "refresh();";
                    // A non-empty isContainer swaps refresh() for refreshContainer().
                    if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "")
                        Refresh = "refreshContainer();";
                    return JavaScript.ShowScript(Refresh);
                }
                else 
                    return new ActionResult(User.Message(Messages.SaveSuccessful) + ActionBack
                                                    + (JavaScript.ShowDialog(BaseUrl + "/insert/?ObjectElementId=" + ObjectElementId.ToString(), "", "0.8", "0.7"))
                                                    + (JavaScript.CloseDialog("-1")));
            }

            // A plain save follows the same ReturnURL rule. Otherwise it returns the success
            // message, a reload of the element's list and a dialog close.
            if (BaseDetail["ReturnURL"] != null)
            {
                String Refresh = "refresh();";
                if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "")
                    Refresh = "refreshContainer();";
                return JavaScript.ShowScript(Refresh);
            }
            else
                return new ActionResult(User.Message(Messages.SaveSuccessful) + ActionBack
                                        + (JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString(), ""))
                                        + (JavaScript.CloseDialog("-1")));
        }
    }

    /// <summary>
    /// The save sub-action under /copy/ runs SaveCopyDetail. Any other action loads the
    /// CopyObjectElement.htm template and compiles it with the elements of the object named by
    /// BaseId, or with empty data when BaseId is missing or not numeric. The result is shown in a
    /// page with a Back link.
    /// </summary>
    public static ActionResult Copy(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId, Int32 ObjectElementItemId)
    {
        ActionResult BackResult;
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/copy/")))
        {
            case "save":
                return SaveCopyDetail(User, RunOption, StudioType, BaseDetail, ObjectElementId);
            default:
                ActionMessage Message;
                // The template is read through Application.Files with ActionCache.Memory. Message
                // receives any message from the open and is not checked here.
                BackResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/CopyObjectElement.htm", ActionCache.Memory, out Message);
                // Starts as empty data so the template still compiles without a BaseId. The using
                // below disposes whichever data ends up assigned.
                AdvData Data = new AdvData();
                Int32 BaseId;
                if (BaseDetail["BaseId"] != null && Int32.TryParse(BaseDetail["BaseId"].ToString(), out BaseId))
                {
                    using (SqlOption Option = new SqlOption(SqlSource.FrameworkConnection))
                    {
                        Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from ObjectElements where (ObjectId=" + BaseId.ToString() + ")and(deleted=0)");
                    }
                }
                using (Data)
                {
                    // Ultra parses the template text, and CompileUltra combines it with Data and
                    // the request parameters.
                    using (Ultra BackUltra = new Ultra(BackResult.ToString(), null, 1, 1))
                    {
                        BackResult = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, BackUltra, Data, null, BaseDetail.GetList()));
                    }
                }
                break;
        }
        using (AdvObjectItem PageItem = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            PageItem.Items = new AdvObjectItems();
            AdvObjectItem LinkItem = PageItem.Items.Add("Back", ComponentType.UltraValidateButton, HtmlButtonType.button);
            LinkItem.Action = new ActionResult(BaseUrl);
            LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/copy/"), "CopyDetail",
                BackResult, "", "", "", PageItem, BaseDetail);
        }
    }

    /// <summary>
    /// Scans request fields whose names start with 'chb' (compared case-insensitively) and whose
    /// value is 'true'. For each one it loads the ObjectElements row of the given ObjectElementId,
    /// blanks ObjectElementId in the loaded values and passes them to Save as an ordinary form
    /// post.
    /// </summary>
    static ActionResult SaveCopyDetail(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, Int32 ObjectElementId)
    {
        for (Int32 Inc = 0; Inc < BaseDetail.Count; Inc++)
        {
            if (BaseDetail[Inc].Name.ToLower().StartsWith("chb"))
                if (BaseDetail[Inc].ToString().ToLower() == "true")
                {
                    using (SqlOption Option = new SqlOption(SqlSource.FrameworkConnection))
                    {
                        using (JsonList Values = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ObjectElements where (ObjectElementId=" + ObjectElementId.ToString() + ")and(deleted=0)").ToDetailByRead())
                        {
                            Values["ObjectElementId"].Value = "";
                            // Save's result is discarded, so a failed copy neither stops the loop
                            // nor changes the final notice.
                            Save(User, RunOption, StudioType, new Parameters(Values), ObjectElementId);
                        }
                    }
                }
        }
        // Always ends with the same 'Copy Details' notice and a reload of BaseUrl, even when no
        // box was checked.
        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Save), "Copy Details", "").Append(JavaScript.ShowPage(BaseUrl ?? "", ""));
    }

    /// <summary>
    /// Lists the option names for an element type. ItemType must parse as Int32 and match an
    /// element from Elements.getById. Each name in that element's Options becomes a link whose
    /// value is the name followed by '|'. An element with null Options yields an empty successful
    /// result, while a missing or unknown type returns a message.
    /// </summary>
    public static ActionResult Option(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            Int32 DetailType;
            if (!BaseDetail.IsNullOrEmpty("ItemType") && Int32.TryParse(BaseDetail["ItemType"].ToString(), out DetailType))
            {
                Element Element = Elements.getById(DetailType);
                if (Element != null)
                {
                    ActionResult BackResult = new ActionResult(ResultType.Successful);
                    JsonList Options = Element.Options();
                    if (Options != null)
                    {
                        using (AdvObjectItem ObjectItem = new AdvObjectItem("Note", ComponentType.Panel))
                        {
                            ObjectItem.Items = new AdvObjectItems();
                            foreach (JsonItem item in Options)
                            {
                                AdvObjectItem TempItem = ObjectItem.Items.Add(item.Name, ComponentType.LinkButton);
                                TempItem.Value = new ActionResult(item.Name + "|");
                                // Each link gets an empty HtmlUltra template.
                                TempItem.Ultra = new HtmlUltra("");
                            }
                            BackResult.Append(ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                    return BackResult;
                }
                else
                    return new ActionResult(User.Message(Messages.NotFoundData));
            }
            else
                return new ActionResult(User.Message(Messages.DetailPropertyRequire));
        }
        catch (Exception ex)
        {
            // Any exception during lookup or compilation is logged with its message and reported
            // as a compile failure instead of propagating.
            Application.Savelog(User, RunOption, LogType.Information, ResultType.Failed, "", "Compile", ex.Message);
            return new ActionResult(User.Message(Messages.FailedCompile));
        }
    }

}
