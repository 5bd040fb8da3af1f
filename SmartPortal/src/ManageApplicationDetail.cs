/*
 * Builds the admin pages for viewing and editing the running application's own record, all under
 * one base path. Draw reads the action type from the request and routes: an empty action renders a
 * read-only summary card followed by grouped panels of link buttons, "edit" renders a prefilled
 * form, and "save" validates the posted fields and passes them to ApplicationHandler.Save. Each
 * page is built as a tree of AdvObjectItem nodes that ElementCompiler.Compile turns into content.
 * UltraPage.ShowPage then wraps that content with a separately built toolbar of back links. The
 * edit form targets the base path, and its Save button carries the "/save/" action that Draw sends
 * to Save.
 */
using DormeRo;
using SmartPlatform;
using SmartPortal;

/// <summary>
/// Stateless static class. BaseUrl is its only field and is shared by the routing, the self links
/// and the edit form's target.
/// </summary>
public static class ManageApplicationDetail
{
    /// <summary>
    /// Single entry point for the detail route. BaseDetail carries the request parameters, and its
    /// GetList result is passed to every helper that needs them.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Header;

        // The action is resolved relative to BaseUrl. The "edit" case pairs with the Edit button
        // below, whose link is built from BaseUrl and "/edit/".
        string xActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageApplicationDetail.BaseUrl);
        // In a C# switch the position of default does not matter: it runs only when no case label
        // matches, so an empty action still reaches the "" branch below it.
        switch (xActionType)
        {
            case "edit":
                return ManageApplicationDetail.Edit(User, RunOption, BaseDetail);
            case "save":
                return ManageApplicationDetail.Save(User, RunOption, BaseDetail);
            default:
                // Any other action text, for example "delete", returns the not-found-action
                // message as a plain result instead of a page.
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // An empty action is a plain visit to the base path and renders the read-only detail
            // page.
            case "":
                Header = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

                // Page is disposed when the branch returns, but only after the return expression
                // has run. Compile and ShowPage have therefore already used it by then.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlDivision))
                {
                    // Every container in this tree gets a fresh AdvObjectItems before any child is
                    // added through Items.Add on it. The same order is kept for every nested node
                    // below.
                    Page.Items = new AdvObjectItems();

                    // Summary Main.
                    AdvObjectItem SummaryCard = Page.Items.Add("Summary", ComponentType.Card   , HtmlCardType.Custom);
                    SummaryCard.Items = new AdvObjectItems();
                    SummaryCard.Class.Append("sp-mx-2");
                    SummaryCard.Class.Append("sp-rp-2");

                    // Card Sub items.
                    AdvObjectItem SummaryWrapper    = SummaryCard.Items.Add("SummaryWrapper", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    SummaryWrapper.Items            = new AdvObjectItems();

                    AdvObjectItem SummaryLeft   = SummaryWrapper.Items.Add("SummaryLeft", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    SummaryLeft.Items           = new AdvObjectItems();
                    SummaryLeft.Class.Append("sp-c-6");

                    // Four read-only fields go here: title, code, name and slogan. Each is read
                    // from Application.ApplicationInfo and wrapped with Const().
                    AdvObjectItem SummaryPage   = SummaryLeft.Items.Add("SummaryPage", ComponentType.Page);
                    SummaryPage.Items           = new AdvObjectItems();
                    SummaryPage.Class.Append("sp-p-flat");

                    // Item names match the parameter names the edit form posts, so the same keys
                    // appear on both pages.
                    AdvObjectItem TitleField  = SummaryPage.Items.Add("ApplicationTitle");
                    TitleField.Title          = User.Title(Titles.Title);
                    TitleField.Value          = Application.ApplicationInfo.ApplicationTitle.Const();
                    // Each summary field gets ObjectClass 6, the same value the edit form uses on
                    // most of its fields.
                    TitleField.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem CodeField  = SummaryPage.Items.Add("ApplicationCode");
                    CodeField.Title          = User.Title(Titles.Code);
                    CodeField.Value          = Application.ApplicationInfo.ApplicationCode.Const();
                    CodeField.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem NameField  = SummaryPage.Items.Add("ApplicationName");
                    NameField.Title          = User.Title(Titles.Name);
                    NameField.Value          = Application.ApplicationInfo.ApplicationName.Const();
                    NameField.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem SloganField  = SummaryPage.Items.Add("ApplicationSlogon");
                    SloganField.Title          = User.Title(Titles.Slogan);
                    SloganField.Value          = Application.ApplicationInfo.ApplicationSlogon.Const();
                    SloganField.AddAttribute(ItemAttribute.ObjectClass, 6);

                    // SummaryRight gets an empty item list and no children in this method.
                    AdvObjectItem SummaryRight   = SummaryWrapper.Items.Add("SummaryRight", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    SummaryRight.Items           = new AdvObjectItems();
                    SummaryRight.Class.Append("sp-c-8");

                    // Each LayoutElementType.NoteLayout block pairs a Title item with a Buttons
                    // container, and the order of the blocks is the order on the page.
                    AdvObjectItem ActionLayout  = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                    ActionLayout.Items          = new AdvObjectItems();
                    AdvObjectItem ActionTitle  = ActionLayout.Items.Add("ActionTitle");
                    ActionTitle.Title          = User.Title(Titles.Action);
                    ActionTitle.Value          = "Application Control".Const();
                    AdvObjectItem ActionButtons = ActionLayout.Items.Add("Buttons", ComponentType.Buttons   );
                    ActionButtons.Items         = new AdvObjectItems();
                    AdvObjectItem EditButton = ActionButtons.Items.Add("Edit", SystemElementType.LinkIcon);
                    // The Edit link is BaseUrl plus "/edit/", which brings the request back into
                    // Draw.
                    EditButton.Action  = User.CreateUrl(RunOption, ManageApplicationDetail.BaseUrl, "/edit/");
                    EditButton.Title   = User.Title(Titles.Edit);
                    EditButton.Image   = User.CreateIcon(RunOption, "/object/Edit.png");
                    // Only the Edit button is tied to an access role here; none of the other link
                    // buttons on this page call SetAccess.
                    EditButton.SetAccess(User, RunOption, AccessRole.Edit);

                    // Links to the sibling admin pages for Parameter, Class, Role, Permission and
                    // Policy, all built under Application.DefaultAdminUrl.
                    AdvObjectItem BeginLayout = Page.Items.Add("BeginLayout", LayoutElementType.NoteLayout);
                    BeginLayout.Items         = new AdvObjectItems();
                    AdvObjectItem BeginTitle = BeginLayout.Items.Add("Title");
                    BeginTitle.Title         = User.Title(Titles.DefaultBegin);
                    BeginTitle.Value         = "Application Control".Const();
                    AdvObjectItem BeginButtons = BeginLayout.Items.Add("Buttons", ComponentType.Buttons   );
                    BeginButtons.Items         = new AdvObjectItems();
                    AdvObjectItem ParameterButton = BeginButtons.Items.Add("Parameter", SystemElementType.LinkIcon  );
                    // Each of these links appends _source=detail, so the target page receives
                    // which page it was opened from.
                    ParameterButton.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Parameter/?_source=detail");
                    ParameterButton.Title  = User.Title(Titles.Parameter);
                    ParameterButton.Image  = User.CreateIcon(RunOption, "/object/Parameter.png");

                    AdvObjectItem ClassButton = BeginButtons.Items.Add("Class", SystemElementType.LinkIcon  );
                    ClassButton.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Class/?_source=detail");
                    ClassButton.Title  = User.Title(Titles.Class);
                    ClassButton.Image  = User.CreateIcon(RunOption, "/object/Class.png");

                    AdvObjectItem RoleButton = BeginButtons.Items.Add("Role", SystemElementType.LinkIcon  );
                    RoleButton.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Role/?_source=detail");
                    RoleButton.Title  = User.Title(Titles.Role);
                    RoleButton.Image  = User.CreateIcon(RunOption, "/object/Role.png");

                    AdvObjectItem PermissionButton = BeginButtons.Items.Add("Permission", SystemElementType.LinkIcon  );
                    PermissionButton.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Permission/?_source=detail");
                    PermissionButton.Title  = User.Title(Titles.Permission);
                    PermissionButton.Image  = User.CreateIcon(RunOption, "/object/Permission.png");

                    AdvObjectItem PolicyButton = BeginButtons.Items.Add("Policy", SystemElementType.LinkIcon  );
                    PolicyButton.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Policy/?_source=detail");
                    PolicyButton.Title  = User.Title(Titles.Policy);
                    PolicyButton.Image  = User.CreateIcon(RunOption, "/object/Policy.png");

                    // This group and the ones after it build links from
                    // UltraUrl.ParentUrl(BaseUrl), so they point beside this page rather than
                    // below it. If ParentUrl yields "/admin/application/", the Begin link becomes
                    // "/admin/application/Begin/?_source=detail".
                    AdvObjectItem BaseLayout = Page.Items.Add("BaseLayout", LayoutElementType.NoteLayout);
                    BaseLayout.Items         = new AdvObjectItems();
                    AdvObjectItem BaseTitle = BaseLayout.Items.Add("Title");
                    BaseTitle.Title         = User.Title(Titles.Base);
                    BaseTitle.Value         = "Base Application".Const();
                    AdvObjectItem BaseButtons = BaseLayout.Items.Add("Buttons", ComponentType.Buttons   );
                    BaseButtons.Items         = new AdvObjectItems();
                    AdvObjectItem BeginButton = BaseButtons.Items.Add("Begin", SystemElementType.LinkIcon  );
                    BeginButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Begin/?_source=detail");
                    BeginButton.Title  = User.Title(Titles.Begin);
                    BeginButton.Image  = User.CreateIcon(RunOption, "/object/Begin.png");

                    AdvObjectItem StartButton = BaseButtons.Items.Add("Start", SystemElementType.LinkIcon  );
                    StartButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Start/?_source=detail");
                    StartButton.Title  = User.Title(Titles.Start);
                    StartButton.Image  = User.CreateIcon(RunOption, "/object/Start.png");

                    AdvObjectItem InitialButton = BaseButtons.Items.Add("Initial", SystemElementType.LinkIcon  );
                    InitialButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Initial/?_source=detail");
                    InitialButton.Title  = User.Title(Titles.Initial);
                    InitialButton.Image  = User.CreateIcon(RunOption, "/object/Initial.png");

                    AdvObjectItem ManifestButton = BaseButtons.Items.Add("manifest", SystemElementType.LinkIcon  );
                    ManifestButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/manifest/?_source=detail");
                    ManifestButton.Title  = User.Title(Titles.Manifest);
                    ManifestButton.Image  = User.CreateIcon(RunOption, "/object/manifest.png");

                    AdvObjectItem IconButton = BaseButtons.Items.Add("Icon", SystemElementType.LinkIcon  );
                    IconButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Icon/?_source=detail");
                    IconButton.Title  = User.Title(Titles.Icon);
                    // The Icon button shows favicon.png rather than an image named after the
                    // button.
                    IconButton.Image  = User.CreateIcon(RunOption, "/object/favicon.png");

                    // Reports group with links to the object, setting and Logs pages, all under
                    // the parent path.
                    AdvObjectItem ObjectLayout = Page.Items.Add("ObjectLayout", LayoutElementType.NoteLayout);
                    ObjectLayout.Items         = new AdvObjectItems();
                    AdvObjectItem ObjectTitle = ObjectLayout.Items.Add("Title");
                    ObjectTitle.Title         = User.Title(Titles.Reports);
                    ObjectTitle.Value         = "Reports".Const();
                    AdvObjectItem ObjectButtons = ObjectLayout.Items.Add("Buttons", ComponentType.Buttons   );
                    ObjectButtons.Items         = new AdvObjectItems();
                    AdvObjectItem ObjectButton = ObjectButtons.Items.Add("object", SystemElementType.LinkIcon  );
                    ObjectButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/object/?_source=detail");
                    ObjectButton.Title  = User.Title(Titles.Object);
                    ObjectButton.Image  = User.CreateIcon(RunOption, "/object/object.png");

                    AdvObjectItem SettingButton = ObjectButtons.Items.Add("setting", SystemElementType.LinkIcon  );
                    SettingButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/setting/?_source=detail");
                    SettingButton.Title  = User.Title(Titles.Setting);
                    SettingButton.Image  = User.CreateIcon(RunOption, "/object/setting.png");

                    AdvObjectItem LogsButton = ObjectButtons.Items.Add("Logs", SystemElementType.LinkIcon  );
                    LogsButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Logs/?_source=detail");
                    LogsButton.Title  = User.Title(Titles.Logs);
                    LogsButton.Image  = User.CreateIcon(RunOption, "/object/Logs.png");

                    // Export group with a single link to the export page under the parent path.
                    AdvObjectItem ExportLayout = Page.Items.Add("ObjectLayout", LayoutElementType.NoteLayout);
                    ExportLayout.Items         = new AdvObjectItems();
                    AdvObjectItem ExportTitle = ExportLayout.Items.Add("Title");
                    ExportTitle.Title         = User.Title(Titles.Export);
                    ExportTitle.Value         = "Export".Const();
                    AdvObjectItem ExportButtons = ExportLayout.Items.Add("Buttons", ComponentType.Buttons   );
                    ExportButtons.Items         = new AdvObjectItems();
                    AdvObjectItem ExportButton = ExportButtons.Items.Add("export", SystemElementType.LinkIcon  );
                    // With a parent of "/admin/application/", this link lands on
                    // "/admin/application/export/", the prefix ManageApplicationExport uses.
                    ExportButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/export/?_source=detail");
                    ExportButton.Title  = User.Title(Titles.Export);
                    ExportButton.Image  = User.CreateIcon(RunOption, "/object/export.png");

                    // The toolbar is built apart from Page and passed to ShowPage as its own
                    // argument, not compiled into the page body.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar   ))
                    {
                        PageLinks.Items        = new AdvObjectItems();
                        AdvObjectItem BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back goes to the parent path with no extra segment.
                        BackButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl));
                        BackButton.Title  = User.Title(Titles.Back);
                        BackButton.Image  = User.CreateIcon(RunOption, "/object/back.png");
                        // The body is compiled from Page with the request's draw option and
                        // parameters. The page title combines the Detail and Application titles.
                        return UltraPage.ShowPage(User, RunOption, ManageApplicationDetail.BaseUrl, User.Title(Titles.Detail, Titles.Application), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", PageLinks, BaseDetail);
                    }
                }
        }
    }
    /// <summary>
    /// Route prefix for this page. Action lookup, the Edit link, the edit form target and the edit
    /// page's Back link are all built from it.
    /// </summary>
    static string BaseUrl = "/admin/application/detail/";

    /// <summary>
    /// Renders the edit form, prefilled from the current application values and posting back to
    /// BaseUrl.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form   ))
        {
            Form.Items       = new AdvObjectItems();
            // The form targets BaseUrl and carries the Ajax class.
            Form.Action      = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Ajax);
            // The hidden id is sent with the other fields. ApplicationId is one of the four names
            // Save requires.
            AdvObjectItem IdField  = Form.Items.Add("ApplicationId"      , ComponentType.Hidden           );
            IdField.Value = new ActionResult(Application.ApplicationInfo.ApplicationId.ToString());
            // The edit fields read the properties on Application itself, while the summary page
            // reads Application.ApplicationInfo.
            AdvObjectItem CodeField = Form.Items.Add("ApplicationCode"   , ComponentType.TextBox); CodeField.Title = User.Title(Titles.Code); CodeField.Value = Application.ApplicationCode.Const(); CodeField.AddAttribute(ItemAttribute.ObjectClass, 6);
            AdvObjectItem NameField = Form.Items.Add("ApplicationName"   , ComponentType.TextBox); NameField.Title = User.Title(Titles.Name); NameField.Value = Application.ApplicationName.Const(); NameField.AddAttribute(ItemAttribute.ObjectClass, 6);
            AdvObjectItem TitleField = Form.Items.Add("ApplicationTitle"  , ComponentType.TextBox); TitleField.Title = User.Title(Titles.Title); TitleField.Value = Application.ApplicationTitle.Const(); TitleField.AddAttribute(ItemAttribute.ObjectClass, 6);
            // Version is editable here but is not shown on the summary page and is not among the
            // fields Save requires.
            AdvObjectItem VersionField = Form.Items.Add("ApplicationVersion", ComponentType.TextBox); VersionField.Title = User.Title(Titles.Version ); VersionField.Value = Application.ApplicationVersion.Const(); VersionField.AddAttribute(ItemAttribute.ObjectClass, 6);
            // Slogan is the only text field without the ObjectClass 6 attribute.
            AdvObjectItem SloganField = Form.Items.Add("ApplicationSlogon" , ComponentType.TextBox); SloganField.Title = User.Title(Titles.Slogan); SloganField.Value = Application.ApplicationSlogon.Const();
            // The button's "/save/" action is the one Draw routes to Save.
            AdvObjectItem Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form   );
            Item.Action = "/save/".Const();
            Item.Title  = User.Title(Titles.Submit);
            Item.Class.Append(PlatformClass.Primary);
            Item.Class.Append(PlatformClass.PullRight);
            // ObjectArray names "divMessage", the division added next. The two names must stay
            // equal for the button to point at that element.
            Item.AddAttribute(ItemAttribute.ObjectPrompt, Ultra_Type.Run);
            Item.AddAttribute(ItemAttribute.ObjectArray, "divMessage");
            // Item is reused for the empty division that the Save button refers to.
            Item = Form.Items.Add("divMessage", ComponentType.Division);
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar   ))
            {
                PageLinks.Items = new AdvObjectItems();
                Item          = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // Back on the edit page returns to BaseUrl, which is the summary view.
                Item.Action   = User.CreateUrl(RunOption, BaseUrl);
                Item.Title    = User.Title(Titles.Back);
                Item.Image    = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Edit, Titles.Application), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Application", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Validates the posted fields, saves them and answers with a notice rather than a page.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only ApplicationId, code, name and title are required; version and slogan may be absent.
        // On failure, the not-enough-parameters message is followed by CheckMessage's note.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "ApplicationId", "ApplicationCode", "ApplicationName", "ApplicationTitle" }, out ActionMessage CheckMessage))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + CheckMessage.Note.ToString(), "");

        // The ApplicationInfo is built from the whole parameter list, not just the four checked
        // names.
        SqlResult SaveResult = ApplicationHandler.Save(User, RunOption, new ApplicationInfo(BaseDetail.GetList()));

        // Only ResultType.Successful counts as success. Any other result is sent to the error notice
        // together with the SQL result.
        if (SaveResult.ResultType == ResultType.Successful)
            return JavaScript.ShowNotice(User, LogType.Normal, Titles.Result, Messages.SuccessSave, "", "");

        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, SaveResult);
    }
}
