/*
 * Serves the admin pages for one business's manifest records. Draw is the entry point: it checks
 * access, reads the requested action and routes to the list, form, save, export or import
 * handlers. Show wraps ShowManifest's grid of the business's manifests in a page with back and
 * insert links. Insert and Edit both wrap the form built by FormManifest; Insert fills it from the
 * request parameters and Edit from the stored record. The form posts back to BaseUrl with a save
 * action, which reaches Save, and most links carry BusinessId or BusinessManifestId query values
 * so Draw can read them back on the next request.
 */
using System;

using SmartPlatform.Web;





static class ManageBusinessManifest
{
    /// <summary>
    /// Root route shared by the pages, links and form in this class, and ParentUrl(BaseUrl) serves
    /// as the way back to the enclosing admin area. Changing it moves all generated URLs together,
    /// including the /Edit/, /Delete/ and /insert/ sub-paths.
    /// </summary>
    static string BaseUrl = "/admin/business/manifest/";

    /// <summary>
    /// Entry point for requests under BaseUrl. Users without Update access get a warning page with
    /// only a back link. With access, the action type from Code.GetActionType picks the handler: an
    /// empty type lists, "save", "insert" and "import" go straight to their handlers, and any other
    /// value needs a BusinessManifestId that parses as an int before edit, delete or export are
    /// tried.
    /// </summary>
    public static ActionResult Draw(AdvUser User
        , RunOption RunOption
        , Parameters BaseDetail
        , int BusinessId
        ) {


        // Update is the gate for the whole class, so listing, saving and inserting are all refused
        // to a user without it, even though Insert checks Write on its own as well.
        if (!RunOption.CheckAccess(User, AccessRole.Update))
        {
            // The PageLinks item and its buttons are disposed when the using block ends, which is
            // after ShowWarning has built the page from them because the return sits inside the
            // block.
            using (AdvObjectItem PageActions = new AdvObjectItem("PageLinks",
                ComponentType.PageLinks))
            {
                PageActions.Items = new AdvObjectItems();


                AdvObjectItem actionBack = PageActions.Items.Add("Back",
                  ComponentType.Button,
                  HtmlButtonType.Button);
                // Only the text detail, in any letter case, sends the user back to the business
                // detail page; a missing or different _Source value makes string.Equals return
                // false and falls through to the parent URL.
                if (string.Equals(BaseDetail.Get("_Source"), "detail",
        StringComparison.OrdinalIgnoreCase))
                {
                    actionBack.Action = User.CreateUrl(RunOption, BaseUrl,"/Detail/?BusinessId="+ BusinessId.ToString());
                }
                else
                {
                    actionBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                }
                actionBack.Title = new AdvObjectPart(User.Title( Titles.PageBack));
                actionBack.Image = User.CreateIcon(RunOption,"/object/back.png");



                // The warning page carries the back link built above and a contact-administrator
                // suggestion; no other part of Draw runs for this user.
                return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.BusinessManifest, Messages.AccessFileDenied
              , new System.Enum[] { Suggestions.ContactAdmnistrator }
              , "", "", PageActions, BaseDetail);
            }
        }
        else
        {
            // The action type is derived from the request list and BaseUrl; the default branch
            // below calls GetActionType again with the same arguments and switches on that second
            // result.
            string strType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (strType)
            {
           
                // Any action not matched by the cases below lands here, including edit, delete and
                // export. C# allows default to appear first, and the later cases still match
                // normally.
                default:
                    int id;
                    // BusinessManifestId must be present and parse as an int: for example "42"
                    // gives id 42, while "" or "abc" fail TryParse and produce the Data404 error
                    // notice instead of reaching a handler.
                    if (!BaseDetail.IsNull("BusinessManifestId") && int.TryParse(BaseDetail["BusinessManifestId"].ToString(), out id))
                    {
                      
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case ("edit"):
                                return Edit(User, RunOption, BaseDetail, BusinessId, id);
                            case ("delete"):
                                return Delete(User, RunOption, BaseDetail, BusinessId, id);
                            case ("export"):
                                // Export receives only the manifest id; BusinessId is not passed
                                // on.
                                return Export(User, RunOption, BaseDetail, id);
                            default:
                                // An unrecognised action with a valid id returns a plain
                                // UndefinedAction message rather than a page.
                                return new ActionResult(User.Message(Messages.UndefinedAction));
                        }
                    }
                    else
                    {
                        // A missing or non-integer id is answered with a JavaScript error notice,
                        // not a full page.
                        return JavaScript.ShowNotice(LogType.ERROR,
                            User.Title(Titles.Save), User.Message(Messages.Data404), "");
                    }

                case ("import"):
                    return Import(User, RunOption, BaseDetail);


                // An empty action type shows the manifest list for BusinessId.
                case (""):
                    return Show(User, RunOption, BaseDetail, BusinessId);
                // Save handles the form's Save button, whose action is /save/. Insert handles the
                // insert-path links built in Show and ShowManifest.
                case ("save"):
                    return Save(User, RunOption, BaseDetail, BusinessId);
                case ("insert"):
                    return Insert(User, RunOption, BaseDetail, BusinessId);
            }
        }

    }
    /// <summary>
    /// Builds the list page for one business. The page gets a PageLinks bar with a back button and
    /// a new-manifest button, a title made of the localized Manifest label plus the business title,
    /// and ShowManifest's grid or empty-state panel as the body.
    /// </summary>
    public static ActionResult Show(AdvUser User
     , RunOption RunOption
     , Parameters BaseDetail
     , int BusinessId
        )
    {

        using (AdvObjectItem PageActions = new AdvObjectItem("PageLinks",
               ComponentType.PageLinks))
        {
            PageActions.Items = new AdvObjectItems();

            AdvObjectItem actionBack = PageActions.Items.Add("Back",
                  ComponentType.Button,
                  HtmlButtonType.Button);
            // Same _Source rule as in Draw, but here the detail path is appended to
            // ParentUrl(BaseUrl) rather than to BaseUrl.
            if (string.Equals(BaseDetail.Get("_Source"), "detail",
        StringComparison.OrdinalIgnoreCase))
            {
                actionBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl),"/Detail/?BusinessId="+BusinessId.ToString());
            }
            else
            {
                actionBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            }
            actionBack.Title = new AdvObjectPart( User.Title( Titles.PageBack));
            actionBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The actionBack variable is reused: this second item becomes the New Manifest button
            // pointing at the insert sub-path with the current BusinessId.
            actionBack = PageActions.Items.Add("Back",
                 ComponentType.Button,
                 HtmlButtonType.Button);
            actionBack.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId="+BusinessId.ToString());
            actionBack.Title = new AdvObjectPart(User.Title(Titles.NewManifest));
            actionBack.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            // SetAccess ties the insert button to Write access, the same role Insert checks before
            // showing its form.
            actionBack.SetAccess(User, RunOption, AccessRole.Write);


            // For example, a localized Manifest title and a business title of Shop give the page
            // title Manifest:Shop.
            string titleData = User.Title(Titles.Manifest) + ":" +Code.GetBusinessTitle(BusinessId);
            return UltraPage.ShowPage(User, RunOption, BaseUrl
                , titleData  ,
                ShowManifest(User, RunOption, BaseDetail, BusinessId),
                "manifest", "", "", PageActions, BaseDetail);
        }


    }
    /// <summary>
    /// Returns compiled markup, not a full page: a Division holding either a grid of the manifests
    /// loaded for BusinessId or, when none are loaded, a suggestion panel with an insert button.
    /// Show embeds this result as its page body.
    /// </summary>
    public static ActionResult ShowManifest(AdvUser User
, RunOption RunOption
, Parameters BaseDetail
, int BusinessId
)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page"
                , ComponentType.Division)
        )
        {
            Page.Items = new AdvObjectItems();


            // The compile call at the end sits inside this block, so the grid bound to Data is
            // compiled before Data is disposed.
            using (AdvData Data = BusinessManifestHandler.Loads(User,RunOption, BusinessId))
            {
                if (!Data.Empty()) {
                    // Column items without a Value, such as ManifestName and ManifestUrl, are
                    // named after fields of the loaded rows in Grid.Data.
                    AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = Data;

                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Any);
                    Row.Title = new AdvObjectPart(User.Title(Titles.R));
                    // The bracketed expression is stored as plain text; nothing here evaluates it,
                    // so it is left for the grid rendering to handle for each row.
                    Row.Value = new ActionResult("[inc(_Index)]");




                    AdvObjectItem DeviceLink = Grid.Items.Add("ManifestDevice", ComponentType.Any);
                    DeviceLink.Title = new AdvObjectPart(User.Title(Titles.Device));

                    AdvObjectItem ManifestName = Grid.Items.Add("ManifestName", ComponentType.Any);
                    ManifestName.Title = new AdvObjectPart(User.Title(Titles.Title));
                    AdvObjectItem ManifestShort = Grid.Items.Add("ManifestShort", ComponentType.Any);
                    ManifestShort.Title = new AdvObjectPart(User.Title(Titles.Short));
                    AdvObjectItem ManifestDescription = Grid.Items.Add("ManifestDescription", ComponentType.Any);
                    ManifestDescription.Title = new AdvObjectPart(User.Title(Titles.Description));
                    AdvObjectItem ManifestDisplay = Grid.Items.Add("ManifestDisplay", ComponentType.Any);
                    ManifestDisplay.Title = new AdvObjectPart(User.Title(Titles.Display));
                    AdvObjectItem ManifestUrl = Grid.Items.Add("ManifestUrl", ComponentType.Any);
                    ManifestUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
                    // ManifestTheme and ManifestBackground use the Color component instead of Any,
                    // unlike the text columns around them.
                    AdvObjectItem ManifestTheme = Grid.Items.Add("ManifestTheme", ComponentType.Color);
                    ManifestTheme.Title = new AdvObjectPart(User.Title(Titles.Title));
                    AdvObjectItem ManifestBackground = Grid.Items.Add("ManifestBackground", ComponentType.Color);
                    ManifestBackground.Title = new AdvObjectPart(User.Title(Titles.Background));


                    AdvObjectItem EditLink = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                    EditLink.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    // Only BusinessId is fixed in this URL. The [BusinessManifestId] token stays
                    // literal here, in the same bracketed template form as the row index column.
                    EditLink.Action = User.CreateUrl(RunOption,BaseUrl, "/Edit/?BusinessId=" + BusinessId.ToString()+ "&BusinessManifestId=[BusinessManifestId]");
                    // In the grid both Edit and Delete are tied to Write access, while
                    // DetailManifest ties its Edit link to Update and its Delete link to Delete.
                    EditLink.SetAccess(User, RunOption, AccessRole.Write);

                    AdvObjectItem DeleteLink = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    DeleteLink.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    DeleteLink.Action = User.CreateUrl(RunOption,BaseUrl, "/Delete/?BusinessId=" + BusinessId.ToString() + "&BusinessManifestId=[BusinessManifestId]");
                    DeleteLink.SetAccess(User, RunOption, AccessRole.Write);


                    // The delete button gets the Dialogbox type plus width and height attributes
                    // of 0.5, which the edit button does not have.
                    DeleteLink.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialogbox);
                    DeleteLink.AddAttribute(ItemAttribute.Width, 0.5);
                    DeleteLink.AddAttribute(ItemAttribute.Height, 0.5);
                }
                else
                {
                    // When nothing is loaded, no grid is added. Instead a suggestion panel with
                    // fixed English title and note texts offers an insert button.
                    AdvObjectItem Suggestion = Page.Items.Add("SuggestionPage",
                      SystemElementType.Suggestion);
                    Suggestion.Title = new AdvObjectPart("No Result Found");
                    Suggestion.Note = new AdvObjectPart("Get Start by Create New Manifest ");
                    Suggestion.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertManifest.png"));

                    Suggestion.Items = new AdvObjectItems();

                    AdvObjectItem InsertLink = Suggestion.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    InsertLink.Title = new AdvObjectPart(User.Title(Titles.NewManifest));
                    // The empty-state insert link carries only the business id, and SetAccess
                    // below restricts it to Write like the toolbar button in Show.
                    InsertLink.Action = User.CreateUrl(RunOption,BaseUrl, "/Insert/?businessId=" + BusinessId.ToString());
                    InsertLink.Class.Append(PlatformClass.HAction);
                    InsertLink.Class.Append(
                        "sp-btn-insert");
                    InsertLink.AddAttribute(ItemAttribute.Type
                         , Ultra_Type.Link.ToString());
                    InsertLink.SetAccess(User, RunOption, AccessRole.Write);
                }

                // The draw options and the request list from BaseDetail are passed to the compiler
                // along with the page tree.
                return ElementCompiler.Compile(User,RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Builds an EditPage for a single manifest record. When Load returns a row, each stored field
    /// becomes an item with its localized title, and only non-empty fields get a Value. If no row
    /// is read, the page is compiled with just its sp-p-flat class and no items.
    /// </summary>
    public static ActionResult DetailManifest(
  AdvUser User
, RunOption RunOption
, Parameters BaseDetail
, int BusinessId, int BusinessManifestId
)
    {
        // Data and Page are both disposed after the compile call at the end, which runs inside
        // both using blocks.
        using (AdvData Data = BusinessManifestHandler.Load(User, RunOption, BusinessManifestId))
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page"
                   , ComponentType.EditPage))
            {
                Page.Items = new AdvObjectItems();

                Page.Class.Append("sp-p-flat");

                // Only the first row is read. With zero rows the block is skipped, so no field
                // items and no edit or delete links are added.
                if (Data.Read())
                {
                    AdvObjectItem ManifestName = Page.Items.Add("ManifestName", ComponentType.Any);
                    ManifestName.Title = new AdvObjectPart(User.Title(Titles.Title));
                    // IsNullOrEmpty leaves Value unset for null or empty columns, so such items
                    // keep only their title; the same pattern repeats for every field below.
                    if (!Data.IsNullOrEmpty("ManifestName"))
                    {

                        ManifestName.Value = new ActionResult(Data["ManifestName"].ToString());
                    }
                    ManifestName.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    AdvObjectItem ManifestShort = Page.Items.Add("ManifestShort", ComponentType.Any);
                    ManifestShort.Title = new AdvObjectPart(User.Title(Titles.Short));
                    if (!Data.IsNullOrEmpty("ManifestShort"))
                    {

                        ManifestShort.Value = new ActionResult(Data["ManifestShort"].ToString());
                    }
                    ManifestShort.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    AdvObjectItem ManifestDescription = Page.Items.Add("ManifestDescription", ComponentType.Any);
                    ManifestDescription.Title = new AdvObjectPart(User.Title(Titles.Description));
                    if (!Data.IsNullOrEmpty("ManifestDescription"))
                    {

                        ManifestDescription.Value = new ActionResult(Data["ManifestDescription"].ToString());
                    }
                    ManifestDescription.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    // Display and Orientation use DropDownView bound to option data that
                    // Code.ToData builds from their enum types; the stored value is set as the
                    // item's Value.
                    AdvObjectItem aoiManifestDisplay = Page.Items.Add("ManifestDisplay", ComponentType.DropDownView);
                    aoiManifestDisplay.Title = new AdvObjectPart(User.Title(Titles.Display));
                    if (!Data.IsNullOrEmpty("ManifestDisplay"))
                    {

                        aoiManifestDisplay.Value = new ActionResult(Data["ManifestDisplay"].ToString());
                    }
                    aoiManifestDisplay.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    aoiManifestDisplay.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));



                    AdvObjectItem ManifestUrl = Page.Items.Add("ManifestUrl", ComponentType.Any);
                    ManifestUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
                    if (!Data.IsNullOrEmpty("ManifestUrl"))
                    {

                        ManifestUrl.Value = new ActionResult(Data["ManifestUrl"].ToString());
                    }
                    ManifestUrl.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);


                    AdvObjectItem ManifestTheme = Page.Items.Add("ManifestTheme", ComponentType.Color);
                    ManifestTheme.Title = new AdvObjectPart(User.Title(Titles.Title));
                    if (!Data.IsNullOrEmpty("ManifestTheme"))
                    {
                        ManifestTheme.Value = new ActionResult(Data["ManifestTheme"].ToString());
                    }
                    ManifestTheme.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    AdvObjectItem ManifestBackground = Page.Items.Add("ManifestBackground", ComponentType.Color);
                    ManifestBackground.Title = new AdvObjectPart(User.Title(Titles.Background));
                    if (!Data.IsNullOrEmpty("ManifestBackground"))
                    {
                        ManifestBackground.Value = new ActionResult(Data["ManifestBackground"].ToString());
                    }
                    ManifestBackground.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);


                    AdvObjectItem ManifestDirectory = Page.Items.Add("ManifestDirectory", ComponentType.Any);
                    ManifestDirectory.Title = new AdvObjectPart(User.Title(Titles.Directory));
                    if (!Data.IsNullOrEmpty("ManifestDirectory"))
                    {

                        ManifestDirectory.Value = new ActionResult(Data["ManifestDirectory"].ToString());
                    }
                    ManifestDirectory.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    AdvObjectItem ManifestIdentity = Page.Items.Add("ManifestIdentity", ComponentType.Any);
                    ManifestIdentity.Title = new AdvObjectPart(User.Title(Titles.Identity));
                    if (!Data.IsNullOrEmpty("ManifestIdentity"))
                    {

                        ManifestIdentity.Value = new ActionResult(Data["ManifestIdentity"].ToString());
                    }
                    ManifestIdentity.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    AdvObjectItem ManifestLanguage = Page.Items.Add("ManifestLanguage", ComponentType.Any);
                    ManifestLanguage.Title = new AdvObjectPart(User.Title(Titles.Language));
                    if (!Data.IsNullOrEmpty("ManifestLanguage"))
                    {

                        ManifestLanguage.Value = new ActionResult(Data["ManifestLanguage"].ToString());
                    }
                    ManifestLanguage.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    AdvObjectItem aoiManifestOrientation = Page.Items.Add("ManifestOrientation", ComponentType.DropDownView);
                    aoiManifestOrientation.Title = new AdvObjectPart(User.Title(Titles.Orientation));
                    if (!Data.IsNullOrEmpty("ManifestOrientation"))
                    {

                        aoiManifestOrientation.Value = new ActionResult(Data["ManifestOrientation"].ToString());
                    }
                    aoiManifestOrientation.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    aoiManifestOrientation.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));

                    AdvObjectItem ManifestPrefer = Page.Items.Add("ManifestPrefer", ComponentType.Any);
                    ManifestPrefer.Title = new AdvObjectPart(User.Title(Titles.Prefer));
                    if (!Data.IsNullOrEmpty("ManifestPrefer"))
                    {

                        ManifestPrefer.Value = new ActionResult(Data["ManifestPrefer"].ToString());
                    }
                    ManifestPrefer.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    AdvObjectItem ManifestRelated = Page.Items.Add("ManifestRelated", ComponentType.Any);
                    ManifestRelated.Title = new AdvObjectPart(User.Title(Titles.Related));
                    if (!Data.IsNullOrEmpty("ManifestRelated"))
                    {

                        ManifestRelated.Value = new ActionResult(Data["ManifestRelated"].ToString());
                    }
                    ManifestRelated.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    AdvObjectItem ManifestScope = Page.Items.Add("ManifestScope", ComponentType.Any);
                    ManifestScope.Title = new AdvObjectPart(User.Title(Titles.Scope));
                    if (!Data.IsNullOrEmpty("ManifestScope"))
                    {

                        ManifestScope.Value = new ActionResult(Data["ManifestScope"].ToString());
                    }
                    ManifestScope.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
                    AdvObjectItem ManifestShortcuts = Page.Items.Add("ManifestShortcuts", ComponentType.Any);
                    ManifestShortcuts.Title = new AdvObjectPart(User.Title(Titles.Shortcuts));
                    if (!Data.IsNullOrEmpty("ManifestShortcuts"))
                    {

                        ManifestShortcuts.Value = new ActionResult(Data["ManifestShortcuts"].ToString());
                    }
                    ManifestShortcuts.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

                    AdvObjectItem EditLink = Page.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                    EditLink.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    // These links carry businessId and BusinessManifestId, so Draw can pass its id
                    // check and reach the record-level action.
                    EditLink.Action = User.CreateUrl(RunOption,BaseUrl, "/Edit/?businessId=" + BusinessId.ToString() + "&BusinessManifestId=" + BusinessManifestId.ToString());
                    EditLink.AddAttribute(ItemAttribute.Type
                         , Ultra_Type.Link.ToString());
                    // Both links are of Link type, and SetAccess ties each one to its own role:
                    // Update for editing and Delete for deleting.
                    EditLink.SetAccess(User, RunOption, AccessRole.Update);

                    AdvObjectItem DeleteLink = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    DeleteLink.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    DeleteLink.Action = User.CreateUrl(RunOption,BaseUrl, "/Delete/?businessId=" + BusinessId.ToString() + "&BusinessManifestId=" + BusinessManifestId.ToString());
                    DeleteLink.AddAttribute(ItemAttribute.Type
                         , Ultra_Type.Link.ToString());
                    DeleteLink.SetAccess(User, RunOption, AccessRole.Delete);
                }

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Builds a BusinessManifest from the whole request list and hands it to
    /// BusinessManifestHandler.Save. BusinessId is not read directly; the form sends it as a hidden
    /// field inside that request list. On Success the reply is an info notice plus a script that
    /// opens ParentUrl(BaseUrl), and on any other ResultType it is an error notice.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var businessManifest = new BusinessManifest(BaseDetail.GetList()))
        {
            SqlResult saveResult = BusinessManifestHandler.Save(User,RunOption, businessManifest);
            if (saveResult.ResultType == ResultType.Success)
            {
                // Append joins the notice and the navigation script, so the client gets both in
                // one response.
                return JavaScript.ShowNotice(User
                  , LogType.INFO
                  , Titles.Save
                  , Messages.SuccessfullyEdit, "", "").Append(JavaScript.ShowPage(UltraUrl.ParentUrl(BaseUrl), ""));
            }
            else
            {

                // On failure the SqlResult itself is passed to ShowNotice under the StackTrace
                // title rather than a fixed message.
                return JavaScript.ShowNotice(User,RunOption
                    , LogType.ERROR
                   , Titles.StackTrace
                   , saveResult);

            }
        }
    }

    /// <summary>
    /// Builds and compiles the manifest form from BaseDetail: the request parameters when Insert
    /// calls it, the stored record when Edit calls it. The form posts to BaseUrl, and its Save
    /// button uses the /save/ action, so the submission returns through Draw to Save.
    /// </summary>
    static ActionResult FormManifest(
        AdvUser User
          , RunOption RunOption
        , Parameters BaseDetail
         , int BusinessId

        )
    {

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();

            // The form posts to BaseUrl itself, so submissions pass through Draw's access check
            // before Save runs.
            Form.Action = User.CreateUrl(RunOption,BaseUrl);
            Form.Class.Append(PlatformClass.SpFPage);




            // Hidden fields become part of the posted request list that Save turns into a
            // BusinessManifest. BusinessId is filled from the argument just below.
            AdvObjectItem aoiBusinessManifestId = Form.Items.Add("BusinessManifestId", ComponentType.Hidden);

            AdvObjectItem aoiBusinessId  = Form.Items.Add("BusinessId", ComponentType.Hidden);
            aoiBusinessId .Value = new ActionResult(BusinessId.ToString());


            // Device is the only field marked required, and no Value is taken from BaseDetail for
            // it here. Its options come from the DeviceMode enum, and its title is read through
            // User.Language.GetString rather than Titles.
            AdvObjectItem aoiManifestDevice = Form.Items.Add("ManifestDevice", ComponentType.DropDown);
            aoiManifestDevice.Title = new AdvObjectPart(User.Language.GetString( "Device" ));
            aoiManifestDevice.ItemIsRequired = true;
            aoiManifestDevice.Data = Code.ToData(User, RunOption, typeof(DeviceMode));
            aoiManifestDevice.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);




            AdvObjectItem aoiManifestName = Form.Items.Add("ManifestName", ComponentType.Text);
            aoiManifestName.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (!BaseDetail.IsNullOrEmpty( "ManifestName"))
            {
                aoiManifestName.Value = new ActionResult(BaseDetail["ManifestName"].ToString());
            }
            aoiManifestName.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestShort = Form.Items.Add("ManifestShort", ComponentType.Text);
            aoiManifestShort.Title = new AdvObjectPart(User.Title(Titles.Short));
            if (!BaseDetail.IsNullOrEmpty( "ManifestShort"))
            {
                aoiManifestShort.Value = new ActionResult(BaseDetail["ManifestShort"].ToString());
            }
            aoiManifestShort.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            // Description uses TextArea for both its component and its edit type, while the other
            // fields use EditType.Control.
            AdvObjectItem aoiManifestDescription = Form.Items.Add("ManifestDescription", ComponentType.TextArea);
            aoiManifestDescription.Title = new AdvObjectPart(User.Title(Titles.Description));
            if (!BaseDetail.IsNullOrEmpty( "ManifestDescription"))
            {
                aoiManifestDescription.Value = new ActionResult(BaseDetail["ManifestDescription"].ToString());
            }
            aoiManifestDescription.AddAttribute(ItemAttribute.EditType, (int)EditType.TextArea);

            AdvObjectItem aoiManifestDisplay = Form.Items.Add("ManifestDisplay", ComponentType.DropDown);
            aoiManifestDisplay.Title = new AdvObjectPart(User.Title(Titles.Display));
            if (!BaseDetail.IsNullOrEmpty( "ManifestDisplay"))
            {
                aoiManifestDisplay.Value = new ActionResult(BaseDetail["ManifestDisplay"].ToString());
            }
            aoiManifestDisplay.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
            aoiManifestDisplay.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));
            // Option is set to Name and OptionValue to id, the column names the drop-down takes
            // from the enum data for each entry's text and value; Orientation below uses the same
            // pair.
            aoiManifestDisplay.AddAttribute(ItemAttribute.Option, "Name");
            aoiManifestDisplay.AddAttribute(ItemAttribute.OptionValue, "id");
            AdvObjectItem aoiManifestUrl = Form.Items.Add("ManifestUrl", ComponentType.Text);
            aoiManifestUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
            if (!BaseDetail.IsNullOrEmpty( "ManifestUrl"))
            {
                aoiManifestUrl.Value = new ActionResult(BaseDetail["ManifestUrl"].ToString());
            }
            aoiManifestUrl.Class.Append("sp-ltr");
            aoiManifestUrl.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestTheme = Form.Items.Add("ManifestTheme", ComponentType.ColorPicker);
            aoiManifestTheme.Title = new AdvObjectPart(User.Title(Titles.Theme));
            if (!BaseDetail.IsNullOrEmpty( "ManifestTheme"))
            {
                aoiManifestTheme.Value = new ActionResult(BaseDetail["ManifestTheme"].ToString());
            }
            aoiManifestTheme.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestBackground = Form.Items.Add("ManifestBackground", ComponentType.ColorPicker);
            aoiManifestBackground.Title = new AdvObjectPart(User.Title(Titles.Background));
            if (!BaseDetail.IsNullOrEmpty( "ManifestBackground"))
            {
                aoiManifestBackground.Value = new ActionResult(BaseDetail["ManifestBackground"].ToString());
            }
            aoiManifestBackground.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestDirectory = Form.Items.Add("ManifestDirectory", ComponentType.Text);
            aoiManifestDirectory.Title = new AdvObjectPart(User.Title(Titles.Directory));
            if (!BaseDetail.IsNullOrEmpty( "ManifestDirectory"))
            {
                aoiManifestDirectory.Value = new ActionResult(BaseDetail["ManifestDirectory"].ToString());
            }
            aoiManifestDirectory.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestIdentity = Form.Items.Add("ManifestIdentity", ComponentType.Text);
            aoiManifestIdentity.Title = new AdvObjectPart(User.Title(Titles.Identity));
            if (!BaseDetail.IsNullOrEmpty( "ManifestIdentity"))
            {
                aoiManifestIdentity.Value = new ActionResult(BaseDetail["ManifestIdentity"].ToString());
            }
            aoiManifestIdentity.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestLanguage = Form.Items.Add("ManifestLanguage", ComponentType.Text);
            aoiManifestLanguage.Title = new AdvObjectPart(User.Title(Titles.Language));
            if (!BaseDetail.IsNullOrEmpty( "ManifestLanguage"))
            {
                aoiManifestLanguage.Value = new ActionResult(BaseDetail["ManifestLanguage"].ToString());
            }
            aoiManifestLanguage.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestOrientation = Form.Items.Add("ManifestOrientation", ComponentType.DropDown);
            aoiManifestOrientation.Title = new AdvObjectPart(User.Title(Titles.Orientation));
            if (!BaseDetail.IsNullOrEmpty( "ManifestOrientation"))
            {
                aoiManifestOrientation.Value = new ActionResult(BaseDetail["ManifestOrientation"].ToString());
            }
            aoiManifestOrientation.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);
            aoiManifestOrientation.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));
            aoiManifestOrientation.AddAttribute(ItemAttribute.Option, "Name");
            aoiManifestOrientation.AddAttribute(ItemAttribute.OptionValue, "id");
            // Prefer uses a Numeric component, and the stored text is placed in Value without
            // conversion.
            AdvObjectItem aoiManifestPrefer = Form.Items.Add("ManifestPrefer", ComponentType.Numeric);
            aoiManifestPrefer.Title = new AdvObjectPart(User.Title(Titles.Prefer));
            if (!BaseDetail.IsNullOrEmpty( "ManifestPrefer"))
            {
                aoiManifestPrefer.Value = new ActionResult(BaseDetail["ManifestPrefer"].ToString());
            }
            aoiManifestPrefer.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestRelated = Form.Items.Add("ManifestRelated", ComponentType.Text);
            aoiManifestRelated.Title = new AdvObjectPart(User.Title(Titles.Related));
            if (!BaseDetail.IsNullOrEmpty( "ManifestRelated"))
            {
                aoiManifestRelated.Value = new ActionResult(BaseDetail["ManifestRelated"].ToString());
            }
            aoiManifestRelated.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestScope = Form.Items.Add("ManifestScope", ComponentType.Text);
            aoiManifestScope.Title = new AdvObjectPart(User.Title(Titles.Scope));
            if (!BaseDetail.IsNullOrEmpty( "ManifestScope"))
            {
                aoiManifestScope.Value = new ActionResult(BaseDetail["ManifestScope"].ToString());
            }
            aoiManifestScope.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiManifestShortcuts = Form.Items.Add("ManifestShortcuts", ComponentType.Text);
            aoiManifestShortcuts.Title = new AdvObjectPart(User.Title(Titles.Shortcuts));
            if (!BaseDetail.IsNullOrEmpty( "ManifestShortcuts"))
            {
                aoiManifestShortcuts.Value = new ActionResult(BaseDetail["ManifestShortcuts"].ToString());
            }
            aoiManifestShortcuts.AddAttribute(ItemAttribute.EditType, (int)EditType.Control);

            AdvObjectItem aoiSave = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // Submitting uses the /save/ action, the path that corresponds to Draw's save case.
            aoiSave.Action = new ActionResult("/save/");
            aoiSave.Title = new AdvObjectPart(User.Title(Titles.SaveEdit));
            aoiSave.Class.Append(PlatformClass.HAction);
            aoiSave.Class.Append(PlatformClass.OBlock);
            aoiSave.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
            // Target names divMessage, the error-type division added just below, as the place for
            // the response.
            aoiSave.AddAttribute(ItemAttribute.Target, "divMessage");

            // This division is added after the Save button and gets HtmlDivisionType.Error as its
            // type attribute.
            AdvObjectItem aoiDivMessage = Form.Items.Add("divMessage", ComponentType.Division);
            aoiDivMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Error.ToString());

            return ElementCompiler.Compile(User,RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }

    }

    /// <summary>
    /// Shows the new-manifest page. Users without Write access get an access-denied note. Otherwise
    /// the method builds FormManifest from the request values, passes that markup through an Ultra
    /// compile and ShortCodes.ClearCode, and places it in a page with a back link.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {



        // Write is checked here on top of Draw's Update check, so reaching the insert page through
        // Draw needs both roles.
        if (!RunOption.CheckAccess(User, AccessRole.Write))
        {
            return UltraPage.ShowNote(User, RunOption,ResultType.AccessFileDenied,
               User.Title(Titles.AccessFileDenied),
               User.Message(Messages.AccessDenied)
               , "", "", "");
        }

        ActionResult formResult = FormManifest(User, RunOption, BaseDetail, BusinessId);



        // The compiled form text is fed into a new Ultra instance and compiled again with the
        // request list, then ClearCode with false is applied to that output. Edit does not do this
        // second pass and passes FormManifest's result directly.
        using (var ultra = new SmartPlatform.Ultra(formResult.ToString(), null))
        {
            formResult = ShortCodes.ClearCode(ultra.Compile(User, RunOption, null, null, BaseDetail.GetList()), false);
        }





        using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem actionBack = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // With BusinessId 0 the back link goes to the parent admin page; otherwise, for
            // example BusinessId 7, it points to BaseUrl with /?BusinessId=7.
            if (BusinessId == 0)
            {
                actionBack.Action = User.CreateUrl(RunOption,UltraUrl.ParentUrl(BaseUrl));
            }
            else
            {
                actionBack.Action = User.CreateUrl(RunOption,BaseUrl , "/?BusinessId=" + BusinessId.ToString());
            }


            actionBack.Title = new AdvObjectPart(User.Title(Titles.PageBack));
            actionBack.Image = User.CreateIcon(RunOption, "/object/back.png");



            // The page is placed under the insert sub-path of BaseUrl and titled with the
            // localized InsertNew text.
            return UltraPage.ShowPage(User,RunOption, BaseUrl + "/insert/", User.Title(Titles.InsertNew), formResult, "Manifest", "", "", Page, BaseDetail);
        }

    }

    /// <summary>
    /// Shows the edit form for one manifest after an Update check. The record is loaded by
    /// BusinessManifestId and converted to a JsonList. An empty list produces a DataNotExist
    /// warning through Application.ShowProlog; otherwise the form is filled from the record instead
    /// of the request.
    /// </summary>
    public static ActionResult Edit(AdvUser User
       , RunOption RunOption
       , Parameters BaseDetail
       , int BusinessId, int BusinessManifestId)
    {



        // Edit has its own Update check besides the one in Draw, so it stays guarded when called
        // directly.
        if (!RunOption.CheckAccess(User, AccessRole.Update))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessFileDenied,
              User.Title(Titles.BusinessManifest),
              User.Message(Messages.AccessFileDenied)
              , "", "", "");


        }

       


        // The JsonList is disposed when this block ends, after FormManifest has compiled the form
        // from it inside ShowPage's arguments.
        using (JsonList Detail = BusinessManifestHandler.Load(User, RunOption, BusinessManifestId).ToDetailByRead())
        {
            if (Detail.Count == 0)
            {
                // The extra warning text is the localized Category title, a colon and the business
                // id; for BusinessId 7 that ends in :7.
                return Application.ShowProlog(User, RunOption, LogType.WARNING
                    , ResultType.DataNotExist
                    , "EditBusiness"
                    , User.Message(Messages.DataNotExist), User.Title(Titles.Category)+":"+ BusinessId.ToString());
               
            }

            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem actionBack = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // The back-link rule is the same as in Insert: BusinessId 0 goes to the parent
                // admin page, any other value goes to BaseUrl filtered by that business.
                if (BusinessId == 0)
                {
                    actionBack.Action = User.CreateUrl(RunOption,UltraUrl.ParentUrl(BaseUrl));
                }
                else
                {
                    actionBack.Action = User.CreateUrl(RunOption,BaseUrl , "/?BusinessId=" + BusinessId.ToString());
                }


                actionBack.Title = new AdvObjectPart(User.Title(Titles.PageBack));
                actionBack.Image = User.CreateIcon(RunOption, "/object/back.png");




                // new Parameters(Detail) takes the place of the request values, so the fields show
                // the stored record, while the original BaseDetail is still passed to ShowPage.
                return UltraPage.ShowPage(User,RunOption, BaseUrl + "/edit/", User.Title(Titles.BusinessManifest), FormManifest(User, RunOption, new Parameters(Detail), BusinessId), "Business", "", "", Page, BaseDetail);
            }

        }

    }

    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessManifestId)
    {


        return new ActionResult(ResultType.Success);
    }


    /// <summary>
    /// Loads one manifest by its id, passed as a string, and turns it into JSON rows with
    /// BusinessManifestHandler.SaveToJson. It wraps those rows under a businessManifest key as a
    /// one-element array holding an object, then shows the text through PortalPage.ShowJson.
    /// </summary>
    static ActionResult Export(AdvUser User
    , RunOption RunOption
    , Parameters BaseDetail
    , int BusinessManifestId)
    {

        using (var businessManifest = BusinessManifestHandler.LoadById(User,RunOption, BusinessManifestId.ToString()))
        {
            ActionMessage message;
            using (Json rows = BusinessManifestHandler.SaveToJson(User,RunOption,businessManifest,out message))
            {
                using (var exportJson = new Json())
                {
                    // The top-level item is typed as an array, so the output has roughly the shape
                    // businessManifest: [ { rows } ].
                    JsonItem detailItem = exportJson.Add("businessManifest", "");
                    detailItem.Type = DataType.array;

                    detailItem.Items = new JsonArray();

                    // The empty name makes this an unnamed array entry, and its children are the
                    // rows from SaveToJson.
                    JsonItem detailRow = detailItem.Items.Add("", "");
                    detailRow.Type = DataType.json;
                    detailRow.Items = rows.ToArray();



                    // Serialization happens before the using blocks dispose rows and exportJson,
                    // so jsonData holds the full text when ShowJson receives it.
                    var jsonData = exportJson.ToString();

                    return PortalPage.ShowJson(User, RunOption, jsonData, Titles.InsertNew, BaseUrl, BaseUrl, BaseDetail);
                }
            }
          
        }

    }

    /// <summary>
    /// No import is processed here; the method returns the localized message for the
    /// ImportFeatureAvailableAndroid key as its result.
    /// </summary>
    static ActionResult Import(AdvUser User
     , RunOption RunOption
    , Parameters BaseDetail
    )
    {

        return new ActionResult(User.Message(Messages.ImportFeatureAvailableAndroid));
    }
}
