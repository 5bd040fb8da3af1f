/*
 * Serves the admin pages for the items of one object option: listing them as a grid or a tree,
 * opening insert and edit forms, saving, deleting, moving items to another parent and renumbering.
 * Draw reads the action type from the request and sends control to one page builder or one save
 * handler. Page builders fill a tree of AdvObjectItem components and hand it to
 * ElementCompiler.Compile. Save handlers write to the ObjectOptionItems table and answer with
 * script that refreshes the option list in "divOptionValue" and closes the dialog. The static
 * BaseUrl is the one piece of state the methods share, so every URL built here and every route
 * matched in Draw use the same prefix. Grid rows feed their ids back into later requests through
 * bracketed placeholders such as [ObjectOptionItemId].
 */
using System;
using System.Text;

using ScriptDom = Microsoft.SqlServer.TransactSql.ScriptDom;

/// <summary>
/// Holds no state except BaseUrl. Each method takes the user, the run option and the request
/// parameters, and returns an ActionResult of markup or script. Nothing is cached between requests.
/// </summary>
internal static class ObjectOptionItem
{
    /// <summary>
    /// Used as the prefix for every CreateUrl and GetUrl call below, and passed to
    /// Code.GetActionType in Draw. The links built here and the routes matched there depend on this
    /// one value, so changing it moves both together.
    /// </summary>
    static string BaseUrl = "/admin/object/option/item/";

    /// <summary>
    /// ObjectId and ObjectOptionId arrive already parsed as integers. Only the item id is parsed
    /// here. StudioType is only passed on to the insert and edit forms.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        // Stays 0 for every action handled by the outer switch. Only the default branch fills it,
        // from the request's ObjectOptionItemId.
        int ObjectOptionItemId = 0;
        // An empty action type shows the main page with buttons, tabs and links.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
            // Returns only the grid, without buttons, tabs or page links. The list tab's URL in
            // Show points at this route.
            case "show":
                return ShowOptionItems(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
            // Reached from the tree tab's URL, so the tree is built only when that tab asks for
            // it.
            case "tree":
                return TreeOptionItems(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
            // Insert needs no item id. The new item's parent comes from the ParentId parameter,
            // which EnterOptionItem reads itself.
            case "insert":
                return EnterOptionItem(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectOptionId);
            // Sits in the outer switch because both the grid toggles and the full form reach it.
            // SaveOptionItem reads and parses ObjectOptionItemId on its own where it needs one.
            case "save":
                return SaveOptionItem(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
            // Handled in ObjectBase, with no option or item id passed along.
            case "type":
                return ObjectBase.DetailType(User, RunOption, BaseDetail);
            default:
                // Actions that need an item id are only reached when ObjectOptionItemId parses as
                // an integer. Otherwise a note is shown and no action runs.
                if (!BaseDetail.IsNullOrEmpty("ObjectOptionItemId") && int.TryParse(BaseDetail["ObjectOptionItemId"].ToString(), out ObjectOptionItemId))
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        // Edit receives the parsed item id and loads that row, which must not be
                        // deleted.
                        case "edit":
                            return EditOptionItem(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                        // Delete receives the parsed id. The confirmation form it builds posts the
                        // same id back under the same name, so the second request also passes the
                        // check above.
                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                        // Transfer and order do not receive the parsed id. TransferObjectElement
                        // reads ObjectOptionItemId from BaseDetail again as text.
                        case "transfer":
                            return TransferObjectElement(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
                        case "order":
                            return OrderObjectElement(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
                        // Event handling is passed to ObjectOptionEvent together with all three
                        // ids.
                        case "event":
                            return ObjectOptionEvent.Draw(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                        // An action name that is not known, even with a valid item id, returns
                        // message P00065 and changes nothing.
                        default:
                            return new ActionResult(User.Message(Messages.P00065));
                    }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.PagePack, Titles.T00019, Messages.P00267, new System.Enum[] { Suggestions.P00010 }, "", "");
        }
    }
    /// <summary>
    /// Builds the management page. Show always ends in UltraPage.ShowPage with the page links,
    /// whatever the level, while its body depends on ParentId.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        ActionResult Action = new ActionResult(ResultType.Ok);

        // ParentId is kept as raw text because it is only placed into query strings and compared
        // with "0". Any other text, such as "12", takes the child-level branch.
        string ParentId = "0";
        if (BaseDetail["ParentId"] != null)
            ParentId = BaseDetail["ParentId"].ToString();

        // The buttons and the list/tree tabs appear only at the root level. A child level shows
        // just the list of that parent's items.
        if (ParentId == "0")
        {
            // The buttons container is compiled and appended before the tab control. The order of
            // the Append calls sets the order on the page.
            using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Buttons", ComponentType.Container))
            {
                AdvObjectItem.Items = new AdvObjectItems();
                // This first button opens the insert form in a dialog. ParentId is carried along,
                // so EnterOptionItem puts the new item under the current level, which is the root
                // here.
                AdvObjectItem AdvOIsubMenu1 = AdvObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu1.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                AdvOIsubMenu1.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
                AdvOIsubMenu1.Class.Append(PlatformClass.Primary);
                AdvOIsubMenu1.Class.Append("sp-btn-new");
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Width, 0.8);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Height, 0.7);
                // Sends only the object and option ids. In Draw, the order route is matched inside
                // the branch that also needs a numeric ObjectOptionItemId.
                AdvOIsubMenu1 = AdvObjectItem.Items.Add("Order", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu1.Title = new AdvObjectPart(User.Language.GetString("Order"));
                AdvOIsubMenu1.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
                AdvOIsubMenu1.Class.Append(PlatformClass.Primary);
                AdvOIsubMenu1.Class.Append("sp-btn-order");
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Width, 0.8);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Height, 0.7);
                // The wizard URL is a full path outside BaseUrl. It therefore uses the CreateUrl
                // overload without the BaseUrl argument.
                AdvOIsubMenu1 = AdvObjectItem.Items.Add("wizard", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu1.Title = new AdvObjectPart(User.Language.GetString("wizard"));
                AdvOIsubMenu1.Action = User.CreateUrl(RunOption, "/admin/object/wizard/detail/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
                AdvOIsubMenu1.Class.Append(PlatformClass.Primary);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Width, 0.8);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Height, 0.7);
                AdvOIsubMenu1 = AdvObjectItem.Items.Add("Copy", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu1.Title = new AdvObjectPart(User.Language.GetString("Copy"));
                AdvOIsubMenu1.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
                AdvOIsubMenu1.Class.Append(PlatformClass.Primary);
                AdvOIsubMenu1.Class.Append("sp-btn-copy");
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Width, 0.8);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Height, 0.7);
                // Compiled with the request's detail list, so placeholders in the buttons can be
                // resolved against the current request.
                Action.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
            }
            using (AdvObjectItem AdvObjectItem = new AdvObjectItem("TabList", ComponentType.TabControl))
            {
                AdvObjectItem.Items = new AdvObjectItems();
                // The list tab calls ShowOptionItems directly below. Its Action URL gives a way to
                // reload the grid alone through Draw's show route.
                AdvObjectItem AdvOIListTab1 = AdvObjectItem.Items.Add("ListTab", ComponentType.TabPage);
                AdvOIListTab1.Title = new AdvObjectPart(User.Title(Titles.T00200));
                AdvOIListTab1.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString());
                // The list tab is rendered at once. The tree tab loads from its URL when it is
                // opened.
                AdvOIListTab1.Value = ShowOptionItems(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);

                // Reuses the same variable for the second tab page, which has an Action URL and no
                // Value.
                AdvOIListTab1 = AdvObjectItem.Items.Add("TreeTab", ComponentType.TabPage);
                AdvOIListTab1.Title = new AdvObjectPart(User.Title(Titles.T00199));
                AdvOIListTab1.Action = User.CreateUrl(RunOption, BaseUrl, "/tree/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString());

                // Appended after the buttons, so the tabs appear below them.
                Action.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        else
            Action.Append(ShowOptionItems(User, RunOption, BaseDetail, ObjectId, ObjectOptionId));

        // Page links are built at every level, the child level included. They repeat the insert,
        // order, wizard and copy actions as icon links next to the body.
        using (AdvObjectItem AdvObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            AdvObjectLinks.Items = new AdvObjectItems();

            // Carries the current ParentId like the button above, so at a child level an insert
            // from this link goes under that parent.
            AdvObjectItem AdvObjectlnkItem = AdvObjectLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Action);
            AdvObjectlnkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
            AdvObjectlnkItem.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            AdvObjectlnkItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Height, 0.7);
            AdvObjectlnkItem = AdvObjectLinks.Items.Add("Order", ComponentType.Button, HtmlButtonType.Action);
            AdvObjectlnkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
            AdvObjectlnkItem.Title = new AdvObjectPart(User.Language.GetString("Order"));
            AdvObjectlnkItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Order.png"));
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Height, 0.7);
            AdvObjectlnkItem = AdvObjectLinks.Items.Add("wizard", ComponentType.Button, HtmlButtonType.Action);
            AdvObjectlnkItem.Action = User.CreateUrl(RunOption, "/admin/Object/wizard/Option/detail/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
            AdvObjectlnkItem.Title = new AdvObjectPart(User.Language.GetString("wizard"));
            AdvObjectlnkItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/wizard.png"));
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectlnkItem.AddAttribute(ItemAttribute.Height, 0.7);
            // Unlike the other three links, Copy sets no dialog target or size attributes.
            AdvObjectlnkItem = AdvObjectLinks.Items.Add("Copy", ComponentType.Button, HtmlButtonType.Action);
            AdvObjectlnkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ParentId=" + ParentId);
            AdvObjectlnkItem.Title = new AdvObjectPart(User.Language.GetString("Copy"));
            AdvObjectlnkItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));

            // "ManageObjectOptionItem" names the page. Action, with its buttons, tabs or child
            // grid, becomes the body, and AdvObjectLinks is the link area.
            return UltraPage.ShowPage(User, RunOption, "ManageObjectOptionItem", "", Action, "", "", "", AdvObjectLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the item grid. Show calls it for the list tab and for child levels, and Draw calls it
    /// for the show route. Column names must match the fields returned by
    /// ObjectOptionItemHandler.Loads or added by OnDrawRow.
    /// </summary>
    static ActionResult ShowOptionItems(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        // A missing or rejected OrderBy always falls back to ItemOrder, so the grid has a stable
        // default sort.
        string OrderBy = (BaseDetail["OrderBy"] == null) ? "ItemOrder" : BaseDetail["OrderBy"].ToString();
        if (!IsColumnOrderBy(OrderBy))
            OrderBy = "ItemOrder";

        // ParentId defaults to "0", but with no ParentId in the request Where stays empty, so
        // items of every level are loaded and then arranged as a tree.
        string ParentId = "0";
        string Where = "";
        if (BaseDetail["ParentId"] != null)
        {
            // Example: ParentId "12" gives Where "and(ParentId=12)", and ParentId "12x" gives an
            // empty Where. Where starts with "and" so that it can follow the conditions Loads
            // already applies.
            ParentId = BaseDetail["ParentId"].ToString();
            int ParentIdValue;
            // The ParentId filter is rebuilt from the parsed integer, never from the raw text. A
            // non-numeric ParentId leaves Where empty, so all items of the option are listed.
            if (int.TryParse(ParentId, out ParentIdValue))
                Where = "and(ParentId=" + ParentIdValue.ToString() + ")";
        }
        // The grid is a select grid. Each column added to Items below is one column, in the order
        // added.
        using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid, HtmlGridType.Select))
        {
            AdvObjectItem.Items = new AdvObjectItems();

            // Rows are arranged into a tree keyed by ObjectOptionItemId with ParentId as the link,
            // so an item shows under its parent row.
            AdvObjectItem.Data = DataHandler.ToTree(ObjectOptionItemHandler.Loads(User, RunOption, ObjectOptionId, Where, OrderBy), "ObjectOptionItemId", "ParentId");
            // Collapsing lets the user fold the child rows that ToTree placed under each parent
            // row.
            AdvObjectItem.AddAttribute(ItemAttribute.AllowCollapsing, true);
            // The bracketed [ParentId] is a row placeholder, so a double click reopens the show
            // route filtered to that row's parent level.
            AdvObjectItem.AddEvent(ItemEvent.OnDblClick, User.GetUrl(RunOption, BaseUrl, "/show/?ObjectId=" + ObjectId.ToString() + "&ParentId=[ParentId]"));
            // Caps the rows shown by the application-wide Application.MaxRowCount.
            AdvObjectItem.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);
            AdvObjectItem.ItemName = "DetailObject";

            // OnDrawRow runs once per row before it is drawn. The EditorType column further down
            // gets its value only from this hook.
            AdvObjectItem.AddEvent(ItemEvent.OnDrawRow, OnDrawRow);

            // The Row column shows an expression evaluated per row, not a stored field.
            AdvObjectItem AdvOIDetail = AdvObjectItem.Items.Add("Row", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00029));
            AdvOIDetail.Value = new ActionResult("[inc(_Index)]");
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Class.Append(PlatformClass.CenterAlliagh);

            AdvOIDetail = AdvObjectItem.Items.Add("ItemIsRequired", ComponentType.CheckBox);
            AdvOIDetail.Title = new AdvObjectPart("Required");
            // The checkbox sends its value from before the click. SaveOptionItem stores the
            // opposite, so each click toggles the flag.
            AdvOIDetail.AddEvent(ItemEvent.OnClick, "ShowRun('/admin/Object/Option/Item/Save/?ObjectId=" + ObjectId.ToString() + "&SpecialSave=True&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]&ItemIsRequired=[ItemIsRequired]','divScript');return false");
            AdvOIDetail.ItemWidth = 35;

            // Hidden follows the same rule as Required: the value sent is the state before the
            // click, and the save inverts it.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemIsHidden", ComponentType.CheckBox);
            AdvOIDetail.Title = new AdvObjectPart("Hidden");
            AdvOIDetail.AddEvent(ItemEvent.OnClick, "ShowRun('/admin/Object/Option/Item/Save/?ObjectId=" + ObjectId.ToString() + "&SpecialSave=True&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]&ItemIsHidden=[ItemIsHidden]','divScript');return false");
            AdvOIDetail.ItemWidth = 35;

            // Shows ItemCount as the data row gives it. No value is computed here.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemCount", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart("Sub Detail");
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Class.Append(PlatformClass.CenterAlliagh);

            // The name and title cells both link to the edit route in a dialog, using the row's
            // option and item ids.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemName", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("ItemName"));
            AdvOIDetail.ItemWidth = 150;
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.8);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.7);

            AdvOIDetail = AdvObjectItem.Items.Add("ItemTitle", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("ItemTitle"));
            AdvOIDetail.ItemWidth = 150;
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.8);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.7);

            AdvOIDetail = AdvObjectItem.Items.Add("FieldName", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart("FieldName");
            AdvOIDetail.ItemWidth = 150;

            // ItemType is stored as a number. As a ListDetail, the cell shows the Name of the row
            // in Elements.ToData whose Id matches it.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemType", ComponentType.ListDetail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00392));
            AdvOIDetail.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
            AdvOIDetail.AddAttribute(ItemAttribute.ValueField, "Id");
            AdvOIDetail.AddAttribute(ItemAttribute.TextField, "Name");
            AdvOIDetail.ItemWidth = 50;

            AdvOIDetail = AdvObjectItem.Items.Add("FieldType", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00393));
            AdvOIDetail.ItemWidth = 50;

            // No query column feeds this directly. OnDrawRow adds EditorType to each row from the
            // Type inside ItemOption, and "" when there is none.
            AdvOIDetail = AdvObjectItem.Items.Add("EditorType", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00737));
            AdvOIDetail.ItemWidth = 50;

            // The lookup rows come from the InputMatter enum through Code.ToData, so the stored
            // number shows as the enum's name.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemMatter", ComponentType.ListDetail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00396));
            AdvOIDetail.Data = Code.ToData(User, RunOption, typeof(InputMatter));
            AdvOIDetail.AddAttribute(ItemAttribute.ValueField, "Id");
            AdvOIDetail.AddAttribute(ItemAttribute.TextField, "Name");
            AdvOIDetail.ItemWidth = 50;

            // Same lookup as ItemMatter, built from the DrawPosition enum.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemLocation", ComponentType.ListDetail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00507));
            AdvOIDetail.Data = Code.ToData(User, RunOption, typeof(DrawPosition));
            AdvOIDetail.AddAttribute(ItemAttribute.ValueField, "Id");
            AdvOIDetail.AddAttribute(ItemAttribute.TextField, "Name");
            AdvOIDetail.ItemWidth = 50;

            AdvOIDetail = AdvObjectItem.Items.Add("ItemWidth", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00394));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Class.Append(PlatformClass.CenterAlliagh);

            // The order value shown here is the one that the Up and Down buttons change by one.
            AdvOIDetail = AdvObjectItem.Items.Add("ItemOrder", ComponentType.Detail);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00397));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Class.Append(PlatformClass.CenterAlliagh);

            // Reopens this page with ParentId set to the row's own id. Show then takes its
            // child-level branch and lists that item's children without buttons or tabs.
            AdvOIDetail = AdvObjectItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("Detail"));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ParentId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.8);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.7);

            AdvOIDetail = AdvObjectItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00223));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.8);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.7);

            // The delete dialog is smaller, at 0.6 by 0.6, because it holds only the confirmation
            // form.
            AdvOIDetail = AdvObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Title(Titles.T00201));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.6);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.6);

            AdvOIDetail = AdvObjectItem.Items.Add("Up", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("Up"));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpOrder.png"));
            // Up and Down go through the SpecialSave path, which moves ItemOrder by one step
            // without renumbering the other items. Two items can therefore end up with the same
            // order value.
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?ObjectId=" + ObjectId.ToString() + "&SpecialSave=true&Order=Up&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            // Ajax target, so Up and Down run in the background and their answer script reloads
            // the list. No dialog opens.
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);

            AdvOIDetail = AdvObjectItem.Items.Add("Down", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("Down"));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownOrder.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?ObjectId=" + ObjectId.ToString() + "&SpecialSave=true&Order=Down&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);

            // Transfer opens a dialog with no size attributes.
            AdvOIDetail = AdvObjectItem.Items.Add("Transfer", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("Transfer"));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Transfer.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/Transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);

            // The Event column reuses the Detail icon. Its route is handled by ObjectOptionEvent
            // once Draw has parsed the item id.
            AdvOIDetail = AdvObjectItem.Items.Add("Event", ComponentType.Button, HtmlButtonType.Action);
            AdvOIDetail.Title = new AdvObjectPart(User.Language.GetString("Event"));
            AdvOIDetail.ItemWidth = 35;
            AdvOIDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
            AdvOIDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/Event/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ObjectOptionItemId=[ObjectOptionItemId]");
            AdvOIDetail.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
            AdvOIDetail.AddAttribute(ItemAttribute.Width, 0.8);
            AdvOIDetail.AddAttribute(ItemAttribute.Height, 0.7);

            // An empty result shows a "no data" note instead of an empty grid.
            if (!AdvObjectItem.Data.Empty())
                return ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            else
                return UltraPage.ShowNote(User, RunOption, ResultType.Data, "", User.Message(Messages.P00120), "", "", "");
        }
    }
    private static bool IsColumnOrderBy(string OrderBy)
    {
        // Null, empty or whitespace input fails here, so the caller falls back to "ItemOrder".
        if (string.IsNullOrWhiteSpace(OrderBy))
            return false;
        // The order-by text is only accepted after the T-SQL parser has checked it inside a dummy
        // "select 1 order by" statement, because the caller passes it straight into the item
        // query.
        ScriptDom.TSql160Parser Parser = new ScriptDom.TSql160Parser(true);
        // Errors is filled through the out parameter of Parse below. The parser is created with
        // true, which turns quoted identifiers on, so double-quoted names parse as identifiers.
        System.Collections.Generic.IList<ScriptDom.ParseError> Errors;
        // The prefix turns a bare column list into a full statement the parser can check. For
        // example, "ItemName desc, ItemOrder" becomes "select 1 order by ItemName desc,
        // ItemOrder".
        using (System.IO.StringReader Reader = new System.IO.StringReader("select 1 order by " + OrderBy))
        {
            // The "as" cast makes any result that is not a TSqlScript null, and the null check
            // that follows rejects it.
            ScriptDom.TSqlScript Script = Parser.Parse(Reader, out Errors) as ScriptDom.TSqlScript;
            // Any parse error, or more than one batch or statement, rejects the input. This keeps
            // out text that would end the order-by and start a second command.
            if (Errors.Count > 0 || Script == null || Script.Batches.Count != 1 || Script.Batches[0].Statements.Count != 1)
                return false;
            // Comment and semicolon tokens are rejected even when the statement parses, because
            // either one could cut off or split the text appended after the order-by.
            foreach (ScriptDom.TSqlParserToken Token in Script.ScriptTokenStream)
                if (Token.TokenType == ScriptDom.TSqlTokenType.SingleLineComment || Token.TokenType == ScriptDom.TSqlTokenType.MultilineComment || Token.TokenType == ScriptDom.TSqlTokenType.Semicolon)
                    return false;
            // Any statement that is not a SELECT becomes null here and is rejected in the next
            // check.
            ScriptDom.SelectStatement Select = Script.Batches[0].Statements[0] as ScriptDom.SelectStatement;
            // OFFSET and FOR clauses are rejected, so only sorting is accepted and the query keeps
            // its row count and result shape.
            if (Select == null || Select.QueryExpression == null || Select.QueryExpression.OrderByClause == null || Select.QueryExpression.OffsetClause != null || Select.QueryExpression.ForClause != null)
                return false;
            // Every sort element must be a plain column reference; expressions, subqueries,
            // function calls and constants all fail. ASC or DESC stays allowed because it belongs
            // to the element, not to its expression.
            foreach (ScriptDom.ExpressionWithSortOrder Element in Select.QueryExpression.OrderByClause.OrderByElements)
                if (!(Element.Expression is ScriptDom.ColumnReferenceExpression))
                    return false;
            // Examples: "ItemName desc, ItemOrder" passes; "len(ItemName)" fails as a function
            // call; "1" fails as a constant; "ItemOrder;x" fails on the semicolon or the extra
            // statement.
            return true;
        }
    }
    /// <summary>
    /// Runs for each grid row. It copies the shared detail list before adding row values, so one
    /// row's fields never carry over into the next row.
    /// </summary>
    static JsonList OnDrawRow(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A new JsonArray is built from the shared BaseDetail and then extended, so the shared
        // list passed in is not changed by what this row adds.
        JsonList NewBaseDetailList = new JsonArray(BaseDetail);
        // A null or empty row adds no fields. EditorType is then still added below as "".
        if (DataRow != null && DataRow.Count > 0)
            NewBaseDetailList.Append(DataRow.ToDetailList());

        // EditorType defaults to empty so the column always exists, even for rows without an
        // ItemOption or without a Type in it.
        string EditorType = "";
        if (!NewBaseDetailList.IsNullOrEmpty("ItemOption"))
        {
            // ItemOption holds attribute text. Code.ParserAttribute turns it into a list keyed by
            // attribute name, and only "Type" is read from it.
            JsonList ItemOption = Code.ParserAttribute(NewBaseDetailList["ItemOption"].ToString());
            if (ItemOption["Type"] != null)
                EditorType = ItemOption["Type"].ToString();
        }
        NewBaseDetailList.Add("EditorType", EditorType);

        return NewBaseDetailList;
    }
    /// <summary>
    /// Builds the tree view of the option's items. The SqlOption stays open until the page is
    /// compiled and is disposed when the method returns.
    /// </summary>
    static ActionResult TreeOptionItems(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
        {
            using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Page", ComponentType.Page))
            {
                AdvObjectItem.Items = new AdvObjectItems();
                AdvObjectItem AdvOIsubMenu1 = AdvObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Action);
                // This button always inserts at the root, with ParentId=0, whatever node is
                // selected. ObjectOptionId comes from Draw's argument, not from this URL.
                AdvOIsubMenu1.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ParentId=0");
                AdvOIsubMenu1.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                AdvOIsubMenu1.Class.Append(PlatformClass.Primary);
                AdvOIsubMenu1.Class.Append("sp-btn-new");
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu1.AddAttribute(ItemAttribute.Height, 0.7);

                AdvObjectItem AdvOITree = AdvObjectItem.Items.Add("Tree", ComponentType.Tree);
                AdvOITree.Items = new AdvObjectItems();
                // The tree lists every item of the option that is not deleted, ordered by
                // ItemOrder, and links nodes through ParentId.
                AdvOITree.Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select ObjectOptionItemId,ObjectOptionId,ItemName,ItemTitle,ParentId,ItemType from ObjectOptionItems where (ObjectOptionId=" + ObjectOptionId.ToString() + ")and(Deleted=0) Order By ItemOrder");
                // Each node's ParentId value is matched with another node's ObjectOptionItemId, so
                // nodes nest under their parent. Rows whose parent is not in the result are left
                // to the Tree component.
                AdvOITree.AddAttribute(ItemAttribute.ParentId, "ParentId");
                AdvOITree.AddAttribute(ItemAttribute.ValueField, "ObjectOptionItemId");
                // The node text joins name and title, for example "City-Home city".
                AdvOITree.AddAttribute(ItemAttribute.TextField, "[ItemName]-[ItemTitle]");

                AdvObjectItem AdvOIimgMenu = AdvOITree.Items.Add("Image", ComponentType.Image);
                AdvOIimgMenu.Title = new AdvObjectPart("[ItemName]-[ItemTitle]");
                // The icon is chosen per node from its ItemType through the element icon
                // expression.
                AdvOIimgMenu.Value = new ActionResult("[element(icon,[ItemType])]");
                // Source=Tree is added to the edit URL, so the save that follows can tell a tree
                // request from a grid request.
                AdvOIimgMenu.AddAttribute(ItemAttribute.Url, User.GetUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionItemId=[ObjectOptionItemId]&ParentId=[ParentId]&Source=Tree"));
                AdvOIimgMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog.ToString());
                AdvOIimgMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIimgMenu.AddAttribute(ItemAttribute.Height, 0.6);
                AdvOIimgMenu.AddAttribute(ItemAttribute.Type, HtmlButtonType.Action.ToString());

                AdvObjectItem AdvOILabel = AdvOITree.Items.Add("Label", ComponentType.Detail);
                AdvOILabel.Title = new AdvObjectPart("[ItemName]-[ItemTitle]");
                AdvOILabel.Value = new ActionResult("[ItemName]-[ItemTitle]");
                AdvOILabel.AddAttribute(ItemAttribute.Url, User.GetUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionItemId=[ObjectOptionItemId]&ParentId=[ParentId]&Source=Tree"));
                AdvOILabel.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog.ToString());
                AdvOILabel.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOILabel.AddAttribute(ItemAttribute.Height, 0.6);
                AdvOILabel.AddAttribute(ItemAttribute.Type, HtmlButtonType.Action.ToString());

                // A context menu on each node. Every entry opens a dialog at 0.9 by 0.6.
                AdvObjectItem AdvOIMenu = AdvOITree.Items.Add("Menu", ComponentType.Menu);
                AdvOIMenu.AddAttribute(ItemAttribute.Type, HtmlMenuType.Context.ToString());
                AdvOIMenu.Items = new AdvObjectItems();

                // Opens the management page at the node's own level, with the node's id as
                // ParentId, so its children are listed.
                AdvObjectItem AdvOIsubMenu = AdvOIMenu.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&ParentId=[ObjectOptionItemId]&Source=Tree");
                AdvOIsubMenu.Title = new AdvObjectPart(User.Title(Titles.T00211));
                AdvOIsubMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Height, 0.6);

                // Uses the node's own ParentId, so the new item becomes a sibling of the node, not
                // its child.
                AdvOIsubMenu = AdvOIMenu.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=[ObjectId]&ObjectOptionId=[ObjectOptionId]&ParentId=[ParentId]&Source=Tree");
                AdvOIsubMenu.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                AdvOIsubMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Height, 0.6);

                // Transfer from the tree carries Source=Tree. SaveTransferDetail then reopens the
                // page at the new parent instead of only showing a notice.
                AdvOIsubMenu = AdvOIMenu.Items.Add("transfer", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionItemId=[ObjectOptionItemId]&ParentId=[ParentId]&Source=Tree");
                AdvOIsubMenu.Title = new AdvObjectPart(User.Language.GetString("transfer"));
                AdvOIsubMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Height, 0.6);

                AdvOIsubMenu = AdvOIMenu.Items.Add("copy", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionItemId=[ObjectOptionItemId]&ParentId=[ParentId]&Source=Tree");
                AdvOIsubMenu.Title = new AdvObjectPart(User.Title(Titles.T00271));
                AdvOIsubMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Height, 0.6);

                AdvOIsubMenu = AdvOIMenu.Items.Add("Event", ComponentType.Button, HtmlButtonType.Action);
                AdvOIsubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/event/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionItemId=[ObjectOptionItemId]&Source=Tree");
                AdvOIsubMenu.Title = new AdvObjectPart(User.Language.GetString("Event"));
                AdvOIsubMenu.AddAttribute(ItemAttribute.Target, Ultra_Type.Dialog);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Width, 0.9);
                AdvOIsubMenu.AddAttribute(ItemAttribute.Height, 0.6);

                return ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Opens the insert form with default values. There is no item id yet, so the save that follows
    /// creates a row.
    /// </summary>
    static ActionResult EnterOptionItem(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Page", ComponentType.Page))
        {
            AdvObjectItem.Items = new AdvObjectItems();
            using (JsonList DetailList = new JsonArray())
            {
                // New items start visible, editable and optional, with ItemMatter 1, ItemType 1
                // and FieldType string. ParentId comes from the request and is 0 when absent.
                DetailList.Add("ObjectOptionId", ObjectOptionId);
                if (BaseDetail["ParentId"] != null)
                    DetailList.Add("ParentId", BaseDetail["ParentId"].ToString());
                else
                    DetailList.Add("ParentId", "0");
                DetailList.Add("ItemIsHidden", false);
                DetailList.Add("ItemIsReadOnly", false);
                DetailList.Add("ItemIsRequired", false);
                DetailList.Add("ItemMatter", "1", FieldType.Int);
                DetailList.Add("FieldType", "string");
                DetailList.Add("ItemType", "1", FieldType.Int);

                // The same FormObjectItem.Show call is used by EditOptionItem, so insert and edit
                // differ only in the DetailList passed in. The names "ObjectOptionItemId" and
                // "ObjectOptionId" tell the form which fields are the item and parent keys.
                return FormObjectItem.Show(User, RunOption, StudioType, DetailList, ObjectId, BaseUrl, "Item", "ObjectOptionItemId", "ObjectOptionId");
            }
        }
    }
    /// <summary>
    /// Loads one item that is not deleted and opens the shared form filled with its fields, plus
    /// fields taken out of ItemOption.
    /// </summary>
    static ActionResult EditOptionItem(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
        {
            // The id is an int, so only digits are placed into the query. "top 1" together with
            // ToDetailByRead gives the fields of at most one row.
            using (JsonList DetailList = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectOptionItems where (ObjectOptionItemId=" + ObjectOptionItemId.ToString() + ")and(Deleted=0)").ToDetailByRead())
            {
                // An id with no row that is not deleted shows a warning instead of an empty form.
                if (DetailList.Count != 0)
                {
                    // EditorType and ItemDataIndex are not stored columns. They are read out of
                    // the ItemOption attribute text, so the form can show them as separate fields.
                    string ItemOption = DetailList["ItemOption"].ToString();
                    if (!string.IsNullOrEmpty(ItemOption))
                    {
                        using (JsonList ItemOptionList = Code.ParserAttribute(ItemOption))
                        {
                            // These keys, EditorType and ItemDataIndex, are the ones
                            // SaveOptionItem reads back to rebuild the "Type" and data-index
                            // attributes.
                            if (ItemOptionList["Type"] != null)
                                DetailList.Add("EditorType", ItemOptionList["Type"].ToString());

                            if (ItemOptionList["data-index"] != null)
                                DetailList.Add("ItemDataIndex", ItemOptionList["data-index"].ToString());
                        }
                    }

                    // The form gets the stored row, with the two fields taken out of ItemOption
                    // added on top.
                    return FormObjectItem.Show(User, RunOption, StudioType, DetailList, ObjectId, BaseUrl, "Item", "ObjectOptionItemId", "ObjectOptionId");
                }
                else
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Bad, "EditObjectOptionItem", User.Message(Messages.P00003), User.Message(Messages.P00060));
            }
        }
    }
    static ActionResult SaveOptionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        // SpecialSave marks the one-field updates coming from the grid: the Required toggle, the
        // Up/Down order moves and the Hidden toggle. The full form save is handled in the else
        // branch.
        if (BaseDetail["SpecialSave"] != null)
        {
            // Only the presence of the key is checked. Its value then decides the stored bit.
            if (BaseDetail["ItemIsRequired"] != null)
            {
                // The value sent is the current state, so "true" stores 0 and any other value
                // stores 1.
                string DetailIsRequired = "1";
                // Example: "True" or "true" stores 0, and "false", "" or any other text stores 1.
                if (BaseDetail["ItemIsRequired"].ToString().ToLower() == "true")
                    DetailIsRequired = "0";
                int ObjectOptionItemId = 0;
                // An ObjectOptionItemId that does not parse leaves 0, so the update matches no row
                // unless an item with id 0 exists.
                int.TryParse(BaseDetail["ObjectOptionItemId"].ToString(), out ObjectOptionItemId);
                using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
                {
                    // Both values placed into this SQL are digits: DetailIsRequired is "0" or "1",
                    // and the id is a parsed int.
                    Application.Query.ExecSQL(User, RunOption, SqlOption, "update ObjectOptionItems Set ItemIsRequired = " + DetailIsRequired + " where ObjectOptionItemId=" + ObjectOptionItemId.ToString());
                }
                // Reloads the option list into "divOptionValue". No dialog is closed, because the
                // toggle was clicked in the grid.
                return RenewNotice(User, RunOption, ObjectId, "").Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue"));
            }
            else
            {
                if (BaseDetail["Order"] != null)
                {
                    int ObjectOptionItemId = 0;
                    // Same parse rule as the Required toggle: an id that does not parse stays 0.
                    int.TryParse(BaseDetail["ObjectOptionItemId"].ToString(), out ObjectOptionItemId);
                    using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
                    {
                        // The select skips deleted rows, so a deleted item reads as order 0 below.
                        using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select ItemOrder from ObjectOptionItems where (ObjectOptionItemId=" + ObjectOptionItemId.ToString() + ")and(deleted=0)"))
                        {
                            string DetailOrder = "";
                            if (AdvData.Read())
                                DetailOrder = AdvData["ItemOrder"].ToString();

                            // A missing item or an empty ItemOrder counts as order 0.
                            if (string.IsNullOrEmpty(DetailOrder))
                                DetailOrder = "0";

                            // Down adds one and Up subtracts one. Up from 0 gives -1, because
                            // there is no lower bound. Any other Order value rewrites the current
                            // order unchanged.
                            if (BaseDetail["Order"].ToString().ToLower() == "down")
                                DetailOrder = (Convert.ToInt32(DetailOrder) + 1).ToString();
                            else if (BaseDetail["Order"].ToString().ToLower() == "up")
                                DetailOrder = (Convert.ToInt32(DetailOrder) - 1).ToString();

                            using (JsonList DetailList = new JsonArray())
                            {
                                // The raw request text is sent as the key, marked FieldType.Key,
                                // and ProUpdate is told that ObjectOptionItemId is the key column
                                // for its update.
                                DetailList.Add("ObjectOptionItemId", BaseDetail["ObjectOptionItemId"].ToString(), FieldType.Key);
                                DetailList.Add("ItemOrder", DetailOrder);

                                SqlResult SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectOptionItems", DetailList, "ObjectOptionItemId");

                                // On success the list reloads into "divOptionValue" and the dialog
                                // closes. Any other result shows error notice P00036.
                                if (SqlResult.ResultType == ResultType.Ok)
                                    return RenewNotice(User, RunOption, ObjectId, "").Append(JavaScript.ShowRun(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue")).Append(JavaScript.CloseDialog("-1"));
                                else
                                    return JavaScript.ShowNotice(User, LogType.Error, Titles.T00227, Messages.P00036, "", "");
                            }
                        }
                    }
                }
                else if (BaseDetail["ItemIsHidden"] != null)
                {
                    using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
                    {
                        using (JsonList DetailList = new JsonArray())
                        {
                            // Same inversion as the Required toggle: "true" stores 0 and anything
                            // else stores 1.
                            string ItemIsHidden = "1";
                            if (BaseDetail["ItemIsHidden"].ToString().ToLower() == "true")
                                ItemIsHidden = "0";

                            DetailList.Add("ObjectOptionItemId", BaseDetail["ObjectOptionItemId"].ToString(), FieldType.Key);
                            // Sent as a Bit field, so ProUpdate receives the "0" or "1" from above
                            // as a boolean column value.
                            DetailList.Add("ItemIsHidden", ItemIsHidden, FieldType.Bit);
                            // Unlike the Required toggle, this goes through ProUpdate and checks
                            // its result before refreshing.
                            SqlResult SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectOptionItems", DetailList, "ObjectOptionItemId");

                            if (SqlResult.ResultType == ResultType.Ok)
                                return RenewNotice(User, RunOption, ObjectId, "").Append(JavaScript.ShowRun(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue"));
                            else
                                return JavaScript.ShowNotice(User, LogType.Error, Titles.T00227, Messages.P00036, "", "");
                        }
                    }
                }
                // Reached when SpecialSave has none of ItemIsRequired, Order or ItemIsHidden, or
                // when the Order branch did not return.
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.T00198), User.Message(Messages.P00031), "");
            }
        }
        else
        {
            // For ItemType 7 the value is trimmed first, and any space left inside it is refused.
            // "a b" is refused, while " ab " is saved as "ab".
            if (BaseDetail["ItemType"].ToString() == "7")
            {
                // The trimmed value is written back into BaseDetail, so the AdvObjectOptionItem
                // built below from BaseDetail gets the trimmed text.
                BaseDetail["ItemValue"].Value = BaseDetail["ItemValue"].ToString().Trim();
                if (BaseDetail["ItemValue"].ToString().Contains(" "))
                    return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.P00003), User.Language.GetString("Space in Url"), "");
            }
            // All request fields are turned into one item object. The attribute changes below are
            // made on this object before it is saved.
            using (AdvObjectOptionItem AdvObjectOptionItem = new AdvObjectOptionItem(User, RunOption, BaseDetail.GetList()))
            {
                // An empty EditorType or the "__COMPLEX__" marker keeps the stored Type attribute
                // unchanged. Any other value overwrites the existing Type or adds a new one.
                if (BaseDetail["EditorType"] != null && BaseDetail["EditorType"].ToString() != "" && !string.Equals(BaseDetail["EditorType"].ToString(), "__COMPLEX__", StringComparison.OrdinalIgnoreCase))
                {
                    if (AdvObjectOptionItem.Attributes != null && AdvObjectOptionItem.Attributes["Type"] != null)
                        AdvObjectOptionItem.Attributes["Type"].Value = BaseDetail["EditorType"].ToString();
                    else
                        AdvObjectOptionItem.AddAttribute(ItemAttribute.Type, BaseDetail["EditorType"].ToString());
                }
                // An empty ItemDataIndex leaves the data-index attribute untouched.
                if (BaseDetail["ItemDataIndex"] != null && BaseDetail["ItemDataIndex"].ToString() != "")
                {
                    if (AdvObjectOptionItem.Attributes != null && AdvObjectOptionItem.Attributes["ItemDataIndex"] != null)
                        AdvObjectOptionItem.Attributes["data-index"].Value = BaseDetail["ItemDataIndex"].ToString();
                    else
                        AdvObjectOptionItem.AddAttribute(ItemAttribute.ItemDataIndex, BaseDetail["ItemDataIndex"].ToString());
                }
                // The handler saves the whole object. For a successful save the code below relies
                // on ResultId being the id of the saved row.
                SqlResult SqlResult = ObjectOptionItemHandler.Save(User, RunOption, AdvObjectOptionItem);
                if (SqlResult.ResultType == ResultType.Ok)
                {
                    // An Ok result with no positive id is treated as a failure and reported with
                    // the message for that result type.
                    if (SqlResult.ResultId > 0)
                    {
                        // Computed once as text, because both answers below build their result by
                        // joining strings.
                        string RenewNoticeValue = RenewNotice(User, RunOption, ObjectId, "").ToString();
                        // "Next" opens a fresh edit dialog for the next item. Without it, the list
                        // is refreshed and the dialog closes.
                        if (BaseDetail["Next"] != null && BaseDetail["Next"].ToString().ToLower() == "true")
                        {
                            // When ReturnURL is present, the caller's page refreshes itself.
                            // "isContainer" chooses a container refresh instead of a full page
                            // refresh.
                            if (BaseDetail["ReturnURL"] != null)
                            {
                                string ReturnURLValue = "refresh();";
                                if (!BaseDetail.IsNullOrEmpty("isContainer"))
                                    ReturnURLValue = "refreshContainer();";

                                // Only the refresh script is returned. No message or dialog action
                                // is added.
                                return JavaScript.ShowScript(ReturnURLValue);
                            }
                            else
                                return new ActionResult(
                                    User.Message(Messages.P00007) + RenewNoticeValue +
                                    JavaScript.ShowDialog(User.GetUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "", "0.8", "0.7") +
                                    JavaScript.CloseDialog("-1")
                                );
                        }
                        else
                        {
                            // Same ReturnURL handling as in the Next branch.
                            if (BaseDetail["ReturnURL"] != null)
                            {
                                string ReturnURLValue = "refresh();";
                                if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "")
                                    ReturnURLValue = "refreshContainer();";

                                return JavaScript.ShowScript(ReturnURLValue);
                            }
                            else
                                return new ActionResult(
                                    User.Message(Messages.P00007) + RenewNoticeValue +
                                    JavaScript.ShowRun(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue") +
                                    JavaScript.CloseDialog("-1")
                                );
                        }
                    }
                    else
                        return new ActionResult(User.Message(Code.Message(SqlResult.ResultType)) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.T00227), User.Message(Code.Message(SqlResult.ResultType)), ""));
                }
                else
                    return new ActionResult(SqlResult.Note + JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.P00003), SqlResult.Note, ""));
            }
        }
    }
    static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
    {
        // Delete access is checked before anything else, so a user without it sees neither the
        // confirmation form nor the delete.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Bad, "DeleteOptionItem", User.Title(Titles.T00198), User.Message(Messages.P00078));

        else if (BaseDetail["Confirm"] != null)
        {
            // Only a true Confirm value deletes. Any other value returns a cancel message and
            // changes nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                // The handler receives only the parsed item id. What it removes beyond that row is
                // up to ObjectOptionItemHandler.Delete.
                SqlResult SqlResult = ObjectOptionItemHandler.Delete(User, RunOption, ObjectOptionItemId);
                if (SqlResult.ResultType == ResultType.Ok)
                {
                    // With ReturnURL, a bare "1" is returned, so the caller handles the refresh
                    // itself.
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");
                    else
                        return
                            BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.P00008)).
                                Append(JavaScript.ShowRun(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue")).
                                Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.P00004), User.Message(Code.Message(SqlResult.ResultType)), "");
            }
            else
                return new ActionResult(User.Message(Messages.P00032));
        }
        else
        {
            // Without Confirm, this builds the confirmation form. Its hidden fields post
            // Confirm=True and the ids back to the delete action.
            using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Page", ComponentType.Page))
            {
                // The form posts to BaseUrl, and the button adds "/Delete/", so the confirmed
                // request goes back through Draw's delete route with the same ids.
                AdvObjectItem.Items = new AdvObjectItems();
                AdvObjectItem AdvOIForm = AdvObjectItem.Items.Add("Form", ComponentType.Form);
                AdvOIForm.Items = new AdvObjectItems();
                AdvOIForm.Action = User.CreateUrl(RunOption, BaseUrl);
                // Message items carry fixed values: Confirm=True and the three ids. They post back
                // with the form.
                AdvObjectItem AdvOIitem1 = AdvOIForm.Items.Add("Confirm", ComponentType.Message);
                AdvOIitem1.Value = new ActionResult("True");
                AdvOIitem1 = AdvOIForm.Items.Add("ObjectId", ComponentType.Message);
                AdvOIitem1.Value = new ActionResult(ObjectId.ToString());
                AdvOIitem1 = AdvOIForm.Items.Add("ObjectOptionId", ComponentType.Message);
                AdvOIitem1.Value = new ActionResult(ObjectOptionId.ToString());
                AdvOIitem1 = AdvOIForm.Items.Add("ObjectOptionItemId", ComponentType.Message);
                AdvOIitem1.Value = new ActionResult(ObjectOptionItemId.ToString());
                AdvObjectItem AdvOIsubButton = AdvOIForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                AdvOIsubButton.Title = new AdvObjectPart(User.Title(Titles.T00201));
                AdvOIsubButton.Action = new ActionResult("/Delete/");
                AdvOIsubButton.Class.Append(PlatformClass.Primary);
                AdvOIsubButton.Class.Append(PlatformClass.Danger);
                // The Ajax submit places the answer in the "Message" page below, through RenewUrl,
                // instead of replacing the dialog.
                AdvOIsubButton.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
                AdvOIsubButton.AddAttribute(ItemAttribute.RenewUrl, "Message");

                AdvObjectItem AdvOImessage1 = AdvOIForm.Items.Add("Message", ComponentType.Page);
                AdvOImessage1.Class.Append(PlatformClass.Centered);

                return ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Has its own action switch under "/transfer/". A "save" posted from the form below goes to
    /// SaveTransferDetail, and anything else shows the form.
    /// </summary>
    static ActionResult TransferObjectElement(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl, "/transfer/")))
        {
            case "save":
                return SaveTransferDetail(User, RunOption, BaseDetail, ObjectId);
            default:
                using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Form", ComponentType.Form))
                {
                    AdvObjectItem.Items = new AdvObjectItems();
                    AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/transfer/");
                    AdvObjectItem.Class.Append(PlatformClass.BottonAlligh);
                    AdvObjectItem AdvOIMessage = AdvObjectItem.Items.Add("ObjectId", ComponentType.Message);
                    AdvOIMessage.ItemIsRequired = true;
                    AdvOIMessage.Value = new ActionResult(ObjectId.ToString());
                    AdvObjectItem AdvOIMessage2 = AdvObjectItem.Items.Add("ObjectOptionId", ComponentType.Message);
                    AdvOIMessage2.ItemIsRequired = true;
                    // When the request has no ObjectOptionId, this field is left with no value,
                    // even though it is marked required.
                    if (BaseDetail["ObjectOptionId"] != null)
                        AdvOIMessage2.Value = new ActionResult(BaseDetail["ObjectOptionId"].ToString());
                    AdvObjectItem AdvOIMessage3 = AdvObjectItem.Items.Add("ObjectOptionItemId", ComponentType.Message);
                    AdvOIMessage3.ItemIsRequired = true;
                    // Copied as raw request text. Draw has already checked that it parses as an
                    // integer.
                    AdvOIMessage3.Value = new ActionResult(BaseDetail["ObjectOptionItemId"].ToString());
                    // The drop-down lists the option's items by ObjectOptionItemId. The chosen
                    // item becomes the new ParentId.
                    AdvObjectItem AdvOISelectionBox = AdvObjectItem.Items.Add("ParentId", ComponentType.Listbox, HtmlListBoxType.DropDown);
                    AdvOISelectionBox.ItemIsRequired = true;
                    AdvOISelectionBox.AddAttribute(ItemAttribute.TextField, "[ItemName]([ItemTitle])");
                    AdvOISelectionBox.AddAttribute(ItemAttribute.ValueField, "ObjectOptionItemId");
                    AdvOISelectionBox.Data = ObjectOptionItemHandler.Loads(User, RunOption, ObjectOptionId);
                    AdvDataRow NewRow = new AdvDataRow();
                    NewRow.Add("ObjectOptionItemId", "0");
                    NewRow.Add("DetailTitle", "_Root_");
                    // A root row with id 0 is put first in the list, so an item can be moved back
                    // to the top level.
                    AdvOISelectionBox.Data.Table.Insert(0, NewRow);
                    // Posts to "/save/" under the transfer URL. The Ajax answer is placed in the
                    // "divTransferDetail" page added next.
                    AdvObjectItem AdvOIsubbutton1 = AdvObjectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    AdvOIsubbutton1.Title = new AdvObjectPart(User.Title(Titles.T00008));
                    AdvOIsubbutton1.Action = new ActionResult("/save/");
                    AdvOIsubbutton1.Class.Append(PlatformClass.Primary);
                    AdvOIsubbutton1.Class.Append("sp-btn-save");
                    AdvOIsubbutton1.AddAttribute(ItemAttribute.RenewUrl, "divTransferDetail");
                    AdvOIsubbutton1.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);

                    AdvObjectItem AdvOImessage11 = AdvObjectItem.Items.Add("divTransferDetail", ComponentType.Page);

                    using (AdvObjectItem AdvObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        AdvObjectLinks.Items = new AdvObjectItems();

                        AdvObjectItem AdvObjectlnkItem = AdvObjectLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Action);
                        // The Back link goes to the parent path of BaseUrl, as built by
                        // UltraUrl.ParentUrl.
                        AdvObjectlnkItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        AdvObjectlnkItem.Title = new AdvObjectPart(User.Title(Titles.T00213));
                        AdvObjectlnkItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));

                        // The page is named by the transfer URL, and the compiled form becomes its
                        // body next to the Back link.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/transfer/", "TransferDetail", ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", AdvObjectLinks, BaseDetail);
                    }
                }
        }
    }
    /// <summary>
    /// Moves one item under another parent by updating only its ParentId. A ParentId of "0", from
    /// the root row, moves it to the top level.
    /// </summary>
    public static ActionResult SaveTransferDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (JsonList DetailList = new JsonArray())
        {

            DrawPosition DetailLocation = DrawPosition.Top;
            // An unreadable DetailLocation falls back to Top. The value is only used in the reload
            // URL.
            if (BaseDetail["DetailLocation"] != null)
                DetailLocation = Code.ToEnum(BaseDetail["DetailLocation"].ToString(), DrawPosition.Top);

            // Only ParentId changes. ItemOrder keeps its old value, so the moved item takes its
            // old position number into the new parent.
            DetailList.Add("ObjectOptionItemId", BaseDetail["ObjectOptionItemId"].ToString());
            // Both ids are sent as raw request text. ProUpdate is told below that
            // ObjectOptionItemId is the key column.
            DetailList.Add("ParentId", BaseDetail["ParentId"].ToString());

            using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
            {
                SqlResult SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectOptionItems", DetailList, "ObjectOptionItemId");
                if (SqlResult.ResultType == ResultType.Ok)
                {
                    // When a Source is given, the view reopens at the new parent. Without it, only
                    // a notice is shown.
                    if (!BaseDetail.IsNullOrEmpty("Source"))
                    {
                        return
                            BaseStudio.RenewNotice(User, RunOption, ObjectId, "Transfer Details")
                            .Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + BaseDetail["ParentId"].ToString() + "&DetailLocation=" + ((int)DetailLocation).ToString()), "")).
                            Append(JavaScript.CloseDialog("-1"));
                    }
                    else
                        return
                            BaseStudio.RenewNotice(User, RunOption, ObjectId, "Transfer Details")
                            .Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.T00198), "Transfer Details", ""))
                            .Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.T00198), User.Message(Code.Message(SqlResult.ResultType)), "");
            }
        }
    }
    /// <summary>
    /// Renumbers DetailOrder of the object elements to 0, 1, 2 and so on, in their current order,
    /// with one update per row. The select reads elements of every option, while each update only
    /// touches rows of this ObjectOptionId.
    /// </summary>
    static ActionResult OrderObjectElement(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.AdvantageDataSource))
        {
            using (AdvData posData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select ObjectElementId from ObjectElements where (deleted=0) order by DetailOrder,ObjectElementId"))
            {
                // Order counts every row read, so this option's elements get increasing numbers
                // that need not be consecutive.
                int Order = 0;
                while (posData.Read())
                {
                    // The element id is converted to an int and back to text, so only digits are
                    // placed into the SQL.
                    Application.Query.RunSQL(User, RunOption, SqlOption, "Update ObjectElements set DetailOrder=" + Order.ToString() + " where (ObjectElementId=" + Convert.ToInt32(posData["ObjectElementId"].ToString()).ToString() + ")and(ObjectOptionId=" + ObjectOptionId.ToString() + ")and(Deleted=0)");
                    Order++;
                }
            }
        }
        // Ends like the grid toggles: a renew notice, then the option list reloaded into
        // "divOptionValue".
        return RenewNotice(User, RunOption, ObjectId, "Object orderd").Append(JavaScript.ShowRun(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()), "divOptionValue"));
    }
    /// <summary>
    /// DetailRule is not used, so every caller gets the same saved message.
    /// </summary>
    static ActionResult RenewNotice(AdvUser User, RunOption RunOption, int ObjectId, string DetailRule)
    {
        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.P00007));
    }
}
