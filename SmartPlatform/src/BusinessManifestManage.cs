
/// <summary>
/// Runs the admin pages for the manifest records of a business, which are stored in the
/// BusinessManifests table. Every method receives the same User, RunOption and BaseDetail request
/// values and builds its links from the shared BaseUrl. Draw checks edit access and reads the
/// action type. It then sends the request to the save, insert, edit or delete handler, or builds
/// the list page itself around ShowManifest. InsertManifest and EditManifest both render the one
/// form built by FormManifest: insert fills it from the request, and edit fills it from the stored
/// row. That form's Save button posts back under BaseUrl to the save action, where SaveManifest
/// updates the row when it has a real id and inserts one otherwise. DetailManifest shows one record
/// read-only.
/// </summary>
internal static class BusinessManifestManage
{
    /// <summary>
    /// Route prefix used in three ways: Draw passes it when detecting the action, the links join it
    /// with sub-paths such as /insert/ and /Edit/, and FormManifest uses it as the form's action.
    /// </summary>
    private static string BaseUrl = "/admin/business/setting/manifest/";

    /// <summary>
    /// Checks access before it reads the action, so a user without CanEdit gets the warning page
    /// even for a save or insert request. Only the empty action builds a page here. The four named
    /// actions return their handler's result directly, and any other action returns a bare
    /// not-found message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanEdit)
        {
            // The warning has a single Back button to the business admin root. ShowWarning runs
            // inside the using block, so the toolbar is still alive while it is rendered and is
            // disposed once the call returns.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Back.Action = User.CreateUrl(RunOption, "/admin/business/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.EditBusiness, Messages.ErrorNotEditAccess, Suggestions.CheckAccess, "", "", PageLinks, BaseDetail);
            }
        }

        // Only the list branch and the default branch assign this; the other cases return early.
        ActionResult Output;

        // GetActionType works out the action from the request details and BaseUrl. The string
        // switch compares case-sensitively, so only these exact lowercase values reach a handler.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (ActionType)
        {
            case "save":
                return SaveManifest(User, RunOption, BaseDetail, BusinessId);

            case "insert":
                return InsertManifest(User, RunOption, BaseDetail, BusinessId);

            case "edit":
                return EditManifest(User, RunOption, BaseDetail, BusinessId);

            case "delete":
                return DeleteManifest(User, RunOption, BaseDetail, BusinessId);

            // An empty action means the bare BaseUrl was requested, so the manifest list page is
            // built.
            case "":

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back;
                    Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // A BusinessId of 0 means no business was chosen, so Back goes to the settings
                    // root. Otherwise it returns to that business's settings list; for example, 7
                    // gives /admin/business/setting/list/?BusinessId=7.
                    if (BusinessId == 0)
                    {
                        Back.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                    }
                    else
                    {
                        Back.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/?BusinessId=" + BusinessId.ToString());
                    }
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = new AdvObjectImage("Back.png");

                    // The second button reuses the Back variable and the item name "Back", but it
                    // is a separate toolbar item that links to the insert action for the same
                    // BusinessId, with the Insert title and icon.
                    Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Back.Image = new AdvObjectImage("Insert.png");

                    // ShowManifest builds and compiles the grid or the empty state first, and
                    // ShowPage then wraps that body with the Manifest title, the "manifest"
                    // argument and this toolbar.
                    Output = UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manifest), ShowManifest(User, RunOption, BaseDetail, BusinessId), "manifest", "", "", PageLinks, BaseDetail);
                }
                break;

            default:
                // Any action outside the five cases gets only a localized not-found message, with
                // no page, toolbar or back link.
                Output = new ActionResult(User.Message(Messages.ErrorNotFindAction));
                break;
        }
        return Output;
    }

    /// <summary>
    /// Lists the manifests of one business. Rows come from BusinessManifests filtered by BusinessId
    /// with deleted=0, so soft-deleted records are never shown. At least one row gives a grid with
    /// a Row counter column, one label column per field, and Edit and Delete buttons. No rows gives
    /// an empty-state panel whose only action is Insert. Either result is compiled and returned as
    /// the page body.
    /// </summary>
    public static ActionResult ShowManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (SqlOption Option = new SqlOption())
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Item;

                // The filter is built by joining text. For example, BusinessId 12 produces
                // "...where (BusinessId=12)and(deleted=0)". Data stays open until after Compile,
                // because the grid holds it as its data.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from BusinessManifests where (BusinessId=" + BusinessId.ToString() + ")and(deleted=0)"))
                {
                    if (!Data.Empty())
                    {
                        // Set Grid
                        Item = Page.Items.Add("Grid", ComponentType.Grid);
                        Item.Items = new AdvObjectItems();
                        // The whole result set is bound to the grid. The child items added below
                        // form its columns in order, and each is named after a column of the
                        // selected rows.
                        Item.Data = Data;

                        // Set Row Column
                        AdvObjectItem Row = Item.Items.Add("Row", ComponentType.Label);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                        // The Row column reads no table field. Its value is the literal token
                        // [inc(_Index)], handed to the grid as it is.
                        Row.Value = new ActionResult("[inc(_Index)]");

                        AdvObjectItem ManifestDevice = Item.Items.Add("ManifestDevice", ComponentType.Label);
                        ManifestDevice.Title = new AdvObjectPart(User.Title(Titles.Device));
                        AdvObjectItem ManifestName = Item.Items.Add("ManifestName", ComponentType.Label);
                        ManifestName.Title = new AdvObjectPart(User.Title(Titles.Name));
                        AdvObjectItem ManifestShort = Item.Items.Add("ManifestShort", ComponentType.Label);
                        ManifestShort.Title = new AdvObjectPart(User.Title(Titles.ShortName));
                        AdvObjectItem ManifestDescription = Item.Items.Add("ManifestDescription", ComponentType.Label);
                        ManifestDescription.Title = new AdvObjectPart(User.Title(Titles.Description));
                        AdvObjectItem ManifestDisplay = Item.Items.Add("ManifestDisplay", ComponentType.Label);
                        ManifestDisplay.Title = new AdvObjectPart(User.Title(Titles.Display));
                        AdvObjectItem ManifestUrl = Item.Items.Add("ManifestUrl", ComponentType.Label);
                        ManifestUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
                        // Theme and background use ColorLabel while the other columns use plain
                        // Label, so those two values go to a different component type.
                        AdvObjectItem ManifestTheme = Item.Items.Add("ManifestTheme", ComponentType.ColorLabel);
                        ManifestTheme.Title = new AdvObjectPart(User.Title(Titles.Name));
                        AdvObjectItem ManifestBackground = Item.Items.Add("ManifestBackground", ComponentType.ColorLabel);
                        ManifestBackground.Title = new AdvObjectPart(User.Title(Titles.Background));

                        AdvObjectItem Edit;
                        AdvObjectItem Deleted;
                        Edit = Item.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                        Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        // Every row gets the same URL text, because it holds the bracketed name
                        // [BusinessManifestId] rather than an actual id. A row's own record is
                        // reached only if the grid puts that column's value in place of the token
                        // for each row.
                        Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?BusinessId=" + BusinessId.ToString() + "&BusinessManifestId=[BusinessManifestId]");

                        Deleted = Item.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        Deleted.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        // Built the same way as the Edit link, with the same bracketed token, but
                        // it leads to the delete action.
                        Deleted.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=" + BusinessId.ToString() + "&BusinessManifestId=[BusinessManifestId]");
                    }
                    else
                    {
                        // Set Empty State
                        Item = Page.Items.Add("SuggestionPage", SystemElementType.EmptyState);
                        // The empty-state title and note are fixed English strings, while its
                        // button title is localized through Titles.
                        Item.Title = new AdvObjectPart("No Result Found");
                        Item.Note = new AdvObjectPart("Get Start by Create New Manifest ");
                        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertManifest.png"));

                        Item.Items = new AdvObjectItems();
                        AdvObjectItem MessageAction;
                        MessageAction = Item.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                        MessageAction.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        // Unlike the grid buttons above, this insert button sets Ultra_Type to
                        // Page.
                        MessageAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?businessId=" + BusinessId.ToString());
                        MessageAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                    }

                    // Compile runs inside both using blocks, so Page and Data are still alive
                    // while rendering. Page, Data and Option are disposed in that order after the
                    // result is returned.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Shows one manifest record read-only. A request without BusinessManifestId gets a NotValid
    /// note before any data is loaded. Each field becomes a titled label that gets a value only
    /// when the stored column is non-empty. Edit and Delete buttons follow, each gated by its own
    /// access role. If the id matches no row, Read fails, nothing is added, and an empty Page is
    /// compiled instead of an error.
    /// </summary>
    public static ActionResult DetailManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (BaseDetail.IsNullOrEmpty("BusinessManifestId"))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Manifest, Messages.ErrorNotEnoughParam, Suggestions.PleaseControlData, "", "");
        }

        using (SqlOption Option = new SqlOption())
        {
            // Loads the record by the id as text; only the first row is used below.
            using (AdvData Data = BuisnessManifestControl.Load(User, RunOption, BaseDetail["BusinessManifestId"].ToString()))
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Item;

                    // Everything below depends on finding a row; without one the page has no
                    // fields and no buttons.
                    if (Data.Read())
                    {
                        Item = Page.Items.Add("ManifestName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        // A value is set only when the column is non-empty, so a null or empty
                        // field shows its title with no value. Every field below follows this
                        // pattern.
                        if (!Data.IsNullOrEmpty("ManifestName")) { Item.Value = new ActionResult(Data["ManifestName"].ToString()); }
                        // Each field takes ColCount 6, half of the 12 that FormManifest gives its
                        // full-width description field.
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestShort", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.ShortName));
                        if (!Data.IsNullOrEmpty("ManifestShort")) { Item.Value = new ActionResult(Data["ManifestShort"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestDescription", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Description));
                        if (!Data.IsNullOrEmpty("ManifestDescription")) { Item.Value = new ActionResult(Data["ManifestDescription"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestDisplay", ComponentType.SelectLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Display));
                        if (!Data.IsNullOrEmpty("ManifestDisplay")) { Item.Value = new ActionResult(Data["ManifestDisplay"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        // The stored value is paired with option data that Code.ToData builds from
                        // the ManifestDisplay type, rather than being shown alone as a plain Label
                        // would.
                        Item.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));

                        Item = Page.Items.Add("ManifestUrl", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Url));
                        if (!Data.IsNullOrEmpty("ManifestUrl")) { Item.Value = new ActionResult(Data["ManifestUrl"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestTheme", ComponentType.ColorLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (!Data.IsNullOrEmpty("ManifestTheme")) { Item.Value = new ActionResult(Data["ManifestTheme"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestBackground", ComponentType.ColorLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Background));
                        if (!Data.IsNullOrEmpty("ManifestBackground")) { Item.Value = new ActionResult(Data["ManifestBackground"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestDirectory", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Directory));
                        if (!Data.IsNullOrEmpty("ManifestDirectory")) { Item.Value = new ActionResult(Data["ManifestDirectory"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestIdentity", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Identity));
                        if (!Data.IsNullOrEmpty("ManifestIdentity")) { Item.Value = new ActionResult(Data["ManifestIdentity"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestLanguage", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (!Data.IsNullOrEmpty("ManifestLanguage")) { Item.Value = new ActionResult(Data["ManifestLanguage"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestOrientation", ComponentType.SelectLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Orientation));
                        if (!Data.IsNullOrEmpty("ManifestOrientation")) { Item.Value = new ActionResult(Data["ManifestOrientation"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        // Orientation is paired with option data from the ManifestOrientation type
                        // in the same way.
                        Item.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));

                        Item = Page.Items.Add("ManifestPrefer", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Prefer));
                        if (!Data.IsNullOrEmpty("ManifestPrefer")) { Item.Value = new ActionResult(Data["ManifestPrefer"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestRelated", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Related));
                        if (!Data.IsNullOrEmpty("ManifestRelated")) { Item.Value = new ActionResult(Data["ManifestRelated"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestScope", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Scope));
                        if (!Data.IsNullOrEmpty("ManifestScope")) { Item.Value = new ActionResult(Data["ManifestScope"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("ManifestShortcuts", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Shortcuts));
                        if (!Data.IsNullOrEmpty("ManifestShortcuts")) { Item.Value = new ActionResult(Data["ManifestShortcuts"].ToString()); }
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        // Unlike the grid links, this URL contains the actual id from the request.
                        // For example, business 7 and manifest 15 give
                        // /Edit/?businessId=7&BusinessManifestId=15 under BaseUrl.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?businessId=" + BusinessId.ToString() + "&BusinessManifestId=" + BaseDetail["BusinessManifestId"].ToString());
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                        // SetAccess gates this button on CanEdit, and the Delete button below on
                        // CanDelete. The page itself checks no access, so it can be built for a
                        // user who holds neither role.
                        Item.SetAccess(User, RunOption, AccessRole.CanEdit);

                        Item = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?businessId=" + BusinessId.ToString() + "&BusinessManifestId=" + BaseDetail["BusinessManifestId"].ToString());
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                        // Built the same way as the Edit button, with the same ids, but it points
                        // to the delete action and needs CanDelete.
                        Item.SetAccess(User, RunOption, AccessRole.CanDelete);
                    }

                    // Compile runs while Data is still open; the result is returned after the
                    // record has been read.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Handles the form post. Each form field is copied from BaseDetail into a new DetailList with
    /// its SQL type, Deleted is forced to false, and the row is then updated or inserted through
    /// the business's query object. The result is script text, not a page: a success notice
    /// followed by navigation, or an error notice. That fits the form's Save button, which targets
    /// the divMessage division.
    /// </summary>
    public static ActionResult SaveManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (DetailList Detail = new DetailList())
        {
            // Set Data
            Detail.Add("BusinessId", BaseDetail["BusinessId"].ToString(), FieldType.Integer);
            // Every value is read with BaseDetail[...].ToString(), so each key is expected in the
            // post, and FormManifest's form supplies all of them. ManifestDevice is stored as
            // Integer like BusinessId. The select values ManifestDisplay and ManifestOrientation
            // and the checkbox ManifestPrefer are sent as nvarchar text.
            Detail.Add("ManifestDevice", BaseDetail["ManifestDevice"].ToString(), FieldType.Integer);
            Detail.Add("ManifestName", BaseDetail["ManifestName"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestShort", BaseDetail["ManifestShort"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestDescription", BaseDetail["ManifestDescription"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestDisplay", BaseDetail["ManifestDisplay"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestUrl", BaseDetail["ManifestUrl"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestTheme", BaseDetail["ManifestTheme"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestBackground", BaseDetail["ManifestBackground"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestDirectory", BaseDetail["ManifestDirectory"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestIdentity", BaseDetail["ManifestIdentity"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestLanguage", BaseDetail["ManifestLanguage"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestOrientation", BaseDetail["ManifestOrientation"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestPrefer", BaseDetail["ManifestPrefer"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestRelated", BaseDetail["ManifestRelated"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestScope", BaseDetail["ManifestScope"].ToString(), FieldType.nvarchar);
            Detail.Add("ManifestShortcuts", BaseDetail["ManifestShortcuts"].ToString(), FieldType.nvarchar);
            // Deleted is always written as false. New rows therefore start visible to
            // ShowManifest's deleted=0 filter, and an update through this path clears a
            // soft-delete flag.
            Detail.Add("Deleted", "false", FieldType.Boolean);

            SqlResult Result;
            using (SqlOption Option = new SqlOption())
            {
                // Updates only when an id is present and is not -1. A blank id, which the insert
                // form leaves in its hidden field, or an id of -1 both lead to an insert. For
                // example, id 15 updates row 15, while blank or -1 inserts a new row.
                if (!BaseDetail.IsNullOrEmpty("BusinessManifestId") && BaseDetail["BusinessManifestId"].ToString() != "-1")
                {
                    // Set Auto ID And Edit Command
                    Detail.Add("BusinessManifestId", BaseDetail["BusinessManifestId"].ToString(), FieldType.AutoInc);
                    // The id is added to the field list only on this path, typed AutoInc. Its
                    // column name is also passed as the key argument, so ProUpdate has both the
                    // key column and its value; the insert path never adds it.
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "BusinessManifests", Detail, "BusinessManifestId");
                }
                else
                {
                    // Run Command
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "BusinessManifests", Detail, "BusinessManifestId");
                }
            }
            // Only ResultType.Success counts as saved; any other result type shows the ErrorInSave
            // notice.
            if (Result.ResultType == ResultType.Success)
            {
                // On success the script shows a notice and then goes to /admin/business/setting/,
                // whatever the BusinessId was.
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage("/admin/business/setting/", ""));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }
    }

    /// <summary>
    /// Builds the form shared by insert and edit from the values in BaseDetail, which is the
    /// request on insert and the stored row on edit. A field is pre-filled only when its source
    /// value is non-empty. The form's action is BaseUrl and the Save button's action is /save/, so
    /// a submit is handled by Draw's save case. The hidden BusinessManifestId and BusinessId fields
    /// carry the record's identity to SaveManifest.
    /// </summary>
    private static ActionResult FormManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            AdvObjectItem Item;

            Item = Form.Items.Add("BusinessManifestId", ComponentType.Hidden);
            // On insert the source has no id, so this stays empty and SaveManifest inserts a new
            // row.
            if (!BaseDetail.IsNullOrEmpty("BusinessManifestId")) { Item.Value = new ActionResult(BaseDetail["BusinessManifestId"].ToString()); }

            Item = Form.Items.Add("BusinessId", ComponentType.Hidden);
            // Taken from the BusinessId argument rather than from BaseDetail, so the saved row
            // always carries the business the form was built for.
            Item.Value = new ActionResult(BusinessId.ToString());

            Item = Form.Items.Add("ManifestDevice", ComponentType.Select);
            // Unlike every other field, this title comes from User.Language.GetString rather than
            // from Titles.
            Item.Title = new AdvObjectPart(User.Language.GetString("Device"));
            if (!BaseDetail.IsNullOrEmpty("ManifestDevice")) { Item.Value = new ActionResult(BaseDetail["ManifestDevice"].ToString()); }
            // This is the only field marked as required.
            Item.ItemIsRequired = true;
            // The options come from the DeviceMode type through Code.ToData. SaveManifest stores
            // the chosen value as an Integer.
            Item.Data = Code.ToData(User, RunOption, typeof(DeviceMode));
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestName", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (!BaseDetail.IsNullOrEmpty("ManifestName")) { Item.Value = new ActionResult(BaseDetail["ManifestName"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestShort", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.ShortName));
            if (!BaseDetail.IsNullOrEmpty("ManifestShort")) { Item.Value = new ActionResult(BaseDetail["ManifestShort"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestDescription", ComponentType.TextArea);
            Item.Title = new AdvObjectPart(User.Title(Titles.Description));
            if (!BaseDetail.IsNullOrEmpty("ManifestDescription")) { Item.Value = new ActionResult(BaseDetail["ManifestDescription"].ToString()); }
            // The description is the only full-width field, with 12 columns against 6 for the
            // others.
            Item.AddAttribute(ItemAttribute.ColCount, 12);

            Item = Form.Items.Add("ManifestDisplay", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.Display));
            if (!BaseDetail.IsNullOrEmpty("ManifestDisplay")) { Item.Value = new ActionResult(BaseDetail["ManifestDisplay"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));
            // The Title and Value attributes name the Name and id columns of the option data; the
            // device select above sets neither.
            Item.AddAttribute(ItemAttribute.Title, "Name");
            Item.AddAttribute(ItemAttribute.Value, "id");

            Item = Form.Items.Add("ManifestUrl", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Url));
            if (!BaseDetail.IsNullOrEmpty("ManifestUrl")) { Item.Value = new ActionResult(BaseDetail["ManifestUrl"].ToString()); }
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestTheme", ComponentType.ColorSelector);
            Item.Title = new AdvObjectPart(User.Title(Titles.Themes));
            if (!BaseDetail.IsNullOrEmpty("ManifestTheme")) { Item.Value = new ActionResult(BaseDetail["ManifestTheme"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestBackground", ComponentType.ColorSelector);
            Item.Title = new AdvObjectPart(User.Title(Titles.Background));
            if (!BaseDetail.IsNullOrEmpty("ManifestBackground")) { Item.Value = new ActionResult(BaseDetail["ManifestBackground"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestDirectory", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Directory));
            if (!BaseDetail.IsNullOrEmpty("ManifestDirectory")) { Item.Value = new ActionResult(BaseDetail["ManifestDirectory"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestIdentity", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Identity));
            if (!BaseDetail.IsNullOrEmpty("ManifestIdentity")) { Item.Value = new ActionResult(BaseDetail["ManifestIdentity"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestLanguage", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            if (!BaseDetail.IsNullOrEmpty("ManifestLanguage")) { Item.Value = new ActionResult(BaseDetail["ManifestLanguage"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestOrientation", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.Orientation));
            if (!BaseDetail.IsNullOrEmpty("ManifestOrientation")) { Item.Value = new ActionResult(BaseDetail["ManifestOrientation"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));
            // Like the display select, this names Name and id as the columns for option text and
            // value.
            Item.AddAttribute(ItemAttribute.Title, "Name");
            Item.AddAttribute(ItemAttribute.Value, "id");

            // A checkbox here but a plain label in DetailManifest; SaveManifest stores its value
            // as nvarchar.
            Item = Form.Items.Add("ManifestPrefer", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Prefer));
            if (!BaseDetail.IsNullOrEmpty("ManifestPrefer")) { Item.Value = new ActionResult(BaseDetail["ManifestPrefer"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestRelated", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Related));
            if (!BaseDetail.IsNullOrEmpty("ManifestRelated")) { Item.Value = new ActionResult(BaseDetail["ManifestRelated"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestScope", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Scope));
            if (!BaseDetail.IsNullOrEmpty("ManifestScope")) { Item.Value = new ActionResult(BaseDetail["ManifestScope"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("ManifestShortcuts", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Shortcuts));
            if (!BaseDetail.IsNullOrEmpty("ManifestShortcuts")) { Item.Value = new ActionResult(BaseDetail["ManifestShortcuts"].ToString()); }
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            // A relative /save/ action under the form's BaseUrl. Ultra_Type Run with target
            // divMessage sends its output to the division added next.
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

            Item = Form.Items.Add("divMessage", ComponentType.Division);
            // The message division is typed NoContainer, as text of the HtmlDivisionType value.
            Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            // The compiled form is returned as markup; callers wrap it in a page themselves.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Checks CanInsert and builds the form from the request values, which are usually empty, so
    /// the form starts blank. The compiled form is parsed again before it is wrapped in a page.
    /// Draw has already required CanEdit, so reaching this form through Draw takes both rights.
    /// </summary>
    public static ActionResult InsertManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanInsert)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.InsertBusiness), User.Message(Messages.ErrorNotInsertAccess), "", "", "");
        }

        ActionResult Result = FormManifest(User, RunOption, BaseDetail, BusinessId);
        // The compiled form is re-parsed by Ultra against BaseDetail and then passed through
        // ShortCodes.ClearCode with false. EditManifest passes its form straight to ShowPage
        // without this step.
        using (Ultra UFormElement = new Ultra(Result.ToString()))
        {
            Result = ShortCodes.ClearCode(UFormElement.ParserHtml(User, RunOption, null, BaseDetail), false);
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back;
            Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            // BusinessId 0 goes to the settings root. Otherwise Back returns to this manifest
            // list; for example, 7 gives "/?BusinessId=7" under BaseUrl.
            if (BusinessId == 0)
            {
                Back.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
            }
            else
            {
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString());
            }
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = new AdvObjectImage("Back.png");
            // The page uses the Business title and the "Manifest" argument, with BaseUrl +
            // "/insert/" as its address.
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Business), Result, "Manifest", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Loads the record with an AdvSql query limited to top 1 that must match BusinessId,
    /// BusinessManifestId and Deleted false. A record of another business, or a soft-deleted one,
    /// is therefore reported as not found. The stored row, not the request, fills the form.
    /// </summary>
    public static ActionResult EditManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanEdit)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.EditBusiness), User.Message(Messages.ErrorNotEditAccess), "", "", "");
        }
        // Replaced by the form once a row is found; the no-row case returns before this value is
        // used.
        ActionResult Output = new ActionResult(ResultType.Success);

        using (AdvSql SQL = new AdvSql("BusinessManifests"))
        {
            SQL.Output = "top 1 *";
            SQL.Append("BusinessId", BusinessId, FieldType.Integer, "=");
            // The id is read from the request as text. Append here passes no operator, while the
            // BusinessId line passes "=".
            SQL.Append("BusinessManifestId", BaseDetail["BusinessManifestId"].ToString(), FieldType.Integer);
            SQL.Append("Deleted", false, FieldType.Boolean);

            // ToRowDetail turns the query result into a DetailList, and a Count of 0 means no
            // record matched.
            using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, SQL.SqlOption, SQL.Create()).ToRowDetail())
            {
                if (Detail.Count == 0)
                {
                    // A missing record returns a warning prolog whose detail names the business,
                    // for example "BusinessId:7" in the localized form.
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditBusiness", User.Message(Messages.ErrorFindBusiness), User.Title(Titles.BusinessId) + ":" + BusinessId.ToString());
                }

                // The stored row includes BusinessManifestId, so the hidden field carries the id
                // and saving updates this record instead of inserting a new one.
                Output = FormManifest(User, RunOption, Detail, BusinessId);
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back;
                Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);

                // Same Back rule as InsertManifest: BusinessId 0 goes to the settings root, and
                // any other id goes to this manifest list.
                if (BusinessId == 0)
                {
                    Back.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                }
                else
                {
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString());
                }
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = new AdvObjectImage("Back.png");

                // The page gets the EditBusiness title and the request BaseDetail, while the form
                // inside it was filled from the stored row.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.EditBusiness), Output, "Business", "", "", PageLinks, BaseDetail);
            }
        }
    }

    public static ActionResult DeleteManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Success);
    }
}
