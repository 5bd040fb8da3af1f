using DormeRo;
using SmartPlatform;
using SmartPortal;

/// <summary>
/// Builds the admin pages for the application record: a summary with links to its settings areas,
/// an edit form, and the save handler that the form posts back to.
/// </summary>
public static class ManageApplicationDetail
{
    /// <summary>
    /// Routes on the action segment under BaseUrl. An empty action draws the summary, "edit" and
    /// "save" go to their handlers, and any other value returns the generic message instead of a
    /// page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult _ar_ar_val;

        string xActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageApplicationDetail.BaseUrl);
        // The "" case follows default in the source. C# still matches it by value, so reordering
        // the cases does not change which one is chosen.
        switch (xActionType)
        {
            case "edit":
                return ManageApplicationDetail.Edit(User, RunOption, BaseDetail);
            case "save":
                return ManageApplicationDetail.Save(User, RunOption, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            case "":
                // The header result is assigned here but never returned. This branch always
                // returns the page built by ShowPage below.
                _ar_ar_val = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

                // The page tree is disposed when the using block ends. ShowPage is called inside
                // the block, so the tree is compiled before disposal.
                using (AdvObjectItem _ao_item = new AdvObjectItem("Page", ComponentType.HtmlDivision))
                {
                    _ao_item.Items = new AdvObjectItems();

                    // Summary Main.
                    AdvObjectItem _ao_child_child = _ao_item.Items.Add("Summary", ComponentType.Card   , HtmlCardType.Custom);
                    // Every container needs its Items collection assigned before children are
                    // added, because Add is called on that collection.
                    _ao_child_child.Items = new AdvObjectItems();
                    _ao_child_child.Class.Append("sp-mx-2");
                    _ao_child_child.Class.Append("sp-rp-2");

                    // Card Sub items.
                    AdvObjectItem _ao_child_main    = _ao_child_child.Items.Add("SummaryWrapper", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    _ao_child_main.Items            = new AdvObjectItems();

                    // The left column holds the four read-only summary fields. The right column is
                    // created empty, so new content can be added to it without changing the left
                    // side.
                    AdvObjectItem _ao_child1_page   = _ao_child_main.Items.Add("SummaryLeft", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    _ao_child1_page.Items           = new AdvObjectItems();
                    _ao_child1_page.Class.Append("sp-c-6");

                    AdvObjectItem _ao_child2_page   = _ao_child1_page.Items.Add("SummaryPage", ComponentType.Page);
                    _ao_child2_page.Items           = new AdvObjectItems();
                    _ao_child2_page.Class.Append("sp-p-flat");

                    // These read from Application.ApplicationInfo, but the edit form reads from
                    // Application directly. A change to how either one is populated can make the
                    // summary and the form disagree.
                    AdvObjectItem _ao_child3_child  = _ao_child2_page.Items.Add("ApplicationTitle");
                    _ao_child3_child.Title          = User.Title(Titles.Title);
                    _ao_child3_child.Value          = Application.ApplicationInfo.ApplicationTitle.Const();
                    // The same ObjectClass value 6 is used on each field, both here and in the
                    // edit form, so the fields render alike. Change it everywhere or nowhere.
                    _ao_child3_child.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem _ao_child4_child  = _ao_child2_page.Items.Add("ApplicationCode");
                    _ao_child4_child.Title          = User.Title(Titles.Code);
                    _ao_child4_child.Value          = Application.ApplicationInfo.ApplicationCode.Const();
                    _ao_child4_child.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem _ao_child5_child  = _ao_child2_page.Items.Add("ApplicationName");
                    _ao_child5_child.Title          = User.Title(Titles.Name);
                    _ao_child5_child.Value          = Application.ApplicationInfo.ApplicationName.Const();
                    _ao_child5_child.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem _ao_child6_child  = _ao_child2_page.Items.Add("ApplicationSlogon");
                    _ao_child6_child.Title          = User.Title(Titles.Slogan);
                    _ao_child6_child.Value          = Application.ApplicationInfo.ApplicationSlogon.Const();
                    _ao_child6_child.AddAttribute(ItemAttribute.ObjectClass, 6);

                    AdvObjectItem _ao_child7_page   = _ao_child_main.Items.Add("SummaryRight", ComponentType.HtmlDivision, HtmlDivisionType.Layout);
                    _ao_child7_page.Items           = new AdvObjectItems();
                    _ao_child7_page.Class.Append("sp-c-8");

                    // Each LayoutElementType.NoteLayout block pairs a Title item with a Buttons
                    // container, and the order of the blocks is the order on the page.
                    AdvObjectItem _ao_child8_items  = _ao_item.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                    _ao_child8_items.Items          = new AdvObjectItems();
                    AdvObjectItem _ao_child9_title  = _ao_child8_items.Items.Add("ActionTitle");
                    _ao_child9_title.Title          = User.Title(Titles.Action);
                    _ao_child9_title.Value          = "Application Control".Const();
                    AdvObjectItem _ao_child10_child = _ao_child8_items.Items.Add("Buttons", ComponentType.Buttons   );
                    _ao_child10_child.Items         = new AdvObjectItems();
                    AdvObjectItem _as_child11 = _ao_child10_child.Items.Add("Edit", SystemElementType.LinkIcon);
                    // This produces BaseUrl + "/edit/", which Code.GetActionType maps back to the
                    // "edit" case above.
                    _as_child11.Action  = User.CreateUrl(RunOption, ManageApplicationDetail.BaseUrl, "/edit/");
                    _as_child11.Title   = User.Title(Titles.Edit);
                    _as_child11.Image   = User.CreateIcon(RunOption, "/object/Edit.png");
                    // Only the Edit button is gated by the Edit access role. The other link
                    // buttons in this tree get no SetAccess call.
                    _as_child11.SetAccess(User, RunOption, AccessRole.Edit);

                    AdvObjectItem _ao_child12_items = _ao_item.Items.Add("BeginLayout", LayoutElementType.NoteLayout);
                    _ao_child12_items.Items         = new AdvObjectItems();
                    AdvObjectItem _ao_child13_title = _ao_child12_items.Items.Add("Title");
                    _ao_child13_title.Title         = User.Title(Titles.DefaultBegin);
                    _ao_child13_title.Value         = "Application Control".Const();
                    AdvObjectItem _ao_child14_child = _ao_child12_items.Items.Add("Buttons", ComponentType.Buttons   );
                    _ao_child14_child.Items         = new AdvObjectItems();
                    AdvObjectItem _as_child15 = _ao_child14_child.Items.Add("Parameter", SystemElementType.LinkIcon  );
                    // The settings links are built on Application.DefaultAdminUrl. The later links
                    // use the parent of BaseUrl, so they resolve to siblings such as
                    // "/admin/application/Begin/".
                    _as_child15.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Parameter/?_source=detail");
                    _as_child15.Title  = User.Title(Titles.Parameter);
                    _as_child15.Image  = User.CreateIcon(RunOption, "/object/Parameter.png");

                    AdvObjectItem _as_child16 = _ao_child14_child.Items.Add("Class", SystemElementType.LinkIcon  );
                    _as_child16.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Class/?_source=detail");
                    _as_child16.Title  = User.Title(Titles.Class);
                    _as_child16.Image  = User.CreateIcon(RunOption, "/object/Class.png");

                    AdvObjectItem _as_child17 = _ao_child14_child.Items.Add("Role", SystemElementType.LinkIcon  );
                    _as_child17.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Role/?_source=detail");
                    _as_child17.Title  = User.Title(Titles.Role);
                    _as_child17.Image  = User.CreateIcon(RunOption, "/object/Role.png");

                    AdvObjectItem _as_child18 = _ao_child14_child.Items.Add("Permission", SystemElementType.LinkIcon  );
                    _as_child18.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Permission/?_source=detail");
                    _as_child18.Title  = User.Title(Titles.Permission);
                    _as_child18.Image  = User.CreateIcon(RunOption, "/object/Permission.png");

                    AdvObjectItem _as_child19 = _ao_child14_child.Items.Add("Policy", SystemElementType.LinkIcon  );
                    _as_child19.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Policy/?_source=detail");
                    _as_child19.Title  = User.Title(Titles.Policy);
                    _as_child19.Image  = User.CreateIcon(RunOption, "/object/Policy.png");

                    AdvObjectItem _ao_child20_items = _ao_item.Items.Add("BaseLayout", LayoutElementType.NoteLayout);
                    _ao_child20_items.Items         = new AdvObjectItems();
                    AdvObjectItem _ao_child21_title = _ao_child20_items.Items.Add("Title");
                    _ao_child21_title.Title         = User.Title(Titles.Base);
                    _ao_child21_title.Value         = "Base Application".Const();
                    AdvObjectItem _ao_child22_child = _ao_child20_items.Items.Add("Buttons", ComponentType.Buttons   );
                    _ao_child22_child.Items         = new AdvObjectItems();
                    AdvObjectItem _as_child23 = _ao_child22_child.Items.Add("Begin", SystemElementType.LinkIcon  );
                    // The "?_source=detail" query string is added to every link in these groups,
                    // telling the target page where it was opened from.
                    _as_child23.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Begin/?_source=detail");
                    _as_child23.Title  = User.Title(Titles.Begin);
                    _as_child23.Image  = User.CreateIcon(RunOption, "/object/Begin.png");

                    AdvObjectItem _as_child24 = _ao_child22_child.Items.Add("Start", SystemElementType.LinkIcon  );
                    _as_child24.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Start/?_source=detail");
                    _as_child24.Title  = User.Title(Titles.Start);
                    _as_child24.Image  = User.CreateIcon(RunOption, "/object/Start.png");

                    AdvObjectItem _as_child25 = _ao_child22_child.Items.Add("Initial", SystemElementType.LinkIcon  );
                    _as_child25.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Initial/?_source=detail");
                    _as_child25.Title  = User.Title(Titles.Initial);
                    _as_child25.Image  = User.CreateIcon(RunOption, "/object/Initial.png");

                    AdvObjectItem _as_child26 = _ao_child22_child.Items.Add("manifest", SystemElementType.LinkIcon  );
                    _as_child26.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/manifest/?_source=detail");
                    _as_child26.Title  = User.Title(Titles.Manifest);
                    _as_child26.Image  = User.CreateIcon(RunOption, "/object/manifest.png");

                    AdvObjectItem _as_child27 = _ao_child22_child.Items.Add("Icon", SystemElementType.LinkIcon  );
                    _as_child27.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Icon/?_source=detail");
                    _as_child27.Title  = User.Title(Titles.Icon);
                    _as_child27.Image  = User.CreateIcon(RunOption, "/object/favicon.png");

                    AdvObjectItem _ao_child28_items = _ao_item.Items.Add("ObjectLayout", LayoutElementType.NoteLayout);
                    _ao_child28_items.Items         = new AdvObjectItems();
                    AdvObjectItem _ao_child29_title = _ao_child28_items.Items.Add("Title");
                    _ao_child29_title.Title         = User.Title(Titles.Reports);
                    _ao_child29_title.Value         = "Reports".Const();
                    AdvObjectItem _ao_child30_child = _ao_child28_items.Items.Add("Buttons", ComponentType.Buttons   );
                    _ao_child30_child.Items         = new AdvObjectItems();
                    AdvObjectItem _as_child31 = _ao_child30_child.Items.Add("object", SystemElementType.LinkIcon  );
                    _as_child31.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/object/?_source=detail");
                    _as_child31.Title  = User.Title(Titles.Object);
                    _as_child31.Image  = User.CreateIcon(RunOption, "/object/object.png");

                    AdvObjectItem _as_child32 = _ao_child30_child.Items.Add("setting", SystemElementType.LinkIcon  );
                    _as_child32.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/setting/?_source=detail");
                    _as_child32.Title  = User.Title(Titles.Setting);
                    _as_child32.Image  = User.CreateIcon(RunOption, "/object/setting.png");

                    AdvObjectItem _as_child33 = _ao_child30_child.Items.Add("Logs", SystemElementType.LinkIcon  );
                    _as_child33.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/Logs/?_source=detail");
                    _as_child33.Title  = User.Title(Titles.Logs);
                    _as_child33.Image  = User.CreateIcon(RunOption, "/object/Logs.png");

                    // The name "ObjectLayout" is used for two groups here. If lookups by name are
                    // ever needed, give them distinct names first.
                    AdvObjectItem _ao_child34_items = _ao_item.Items.Add("ObjectLayout", LayoutElementType.NoteLayout);
                    _ao_child34_items.Items         = new AdvObjectItems();
                    AdvObjectItem _ao_child35_title = _ao_child34_items.Items.Add("Title");
                    _ao_child35_title.Title         = User.Title(Titles.Export);
                    _ao_child35_title.Value         = "Export".Const();
                    AdvObjectItem _ao_child36_child = _ao_child34_items.Items.Add("Buttons", ComponentType.Buttons   );
                    _ao_child36_child.Items         = new AdvObjectItems();
                    AdvObjectItem _as_child37 = _ao_child36_child.Items.Add("export", SystemElementType.LinkIcon  );
                    _as_child37.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl), "/export/?_source=detail");
                    _as_child37.Title  = User.Title(Titles.Export);
                    _as_child37.Image  = User.CreateIcon(RunOption, "/object/export.png");

                    // The Back link points to the parent of BaseUrl, so it leaves the detail area
                    // and does not reload this page.
                    using (AdvObjectItem _ao_page_links = new AdvObjectItem("PageLinks", ComponentType.Toolbar   ))
                    {
                        _ao_page_links.Items        = new AdvObjectItems();
                        AdvObjectItem _ao_child38_child = _ao_page_links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        _ao_child38_child.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationDetail.BaseUrl));
                        _ao_child38_child.Title  = User.Title(Titles.Back);
                        _ao_child38_child.Image  = User.CreateIcon(RunOption, "/object/back.png");
                        // Compile runs while both using blocks are still open. Moving this return
                        // below either block would compile items that are already disposed.
                        return UltraPage.ShowPage(User, RunOption, ManageApplicationDetail.BaseUrl, User.Title(Titles.Detail, Titles.Application), ElementCompiler.Compile(User, RunOption, _ao_item, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", _ao_page_links, BaseDetail);
                    }
                }
        }
    }
    /// <summary>
    /// This one value builds the links, the routing, and the Edit/Back targets. Changing it moves
    /// all three together.
    /// </summary>
    static string BaseUrl = "/admin/application/detail/";

    /// <summary>
    /// Renders the edit form. The form posts through Ajax back to BaseUrl, and the Save button adds
    /// "/save/" so routing reaches Save.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem _ao_form = new AdvObjectItem("Form", ComponentType.Form   ))
        {
            _ao_form.Items       = new AdvObjectItems();
            _ao_form.Action      = User.CreateUrl(RunOption, BaseUrl);
            _ao_form.Class.Append(PlatformClass.Ajax);
            AdvObjectItem _ao_child  = _ao_form.Items.Add("ApplicationId"      , ComponentType.Hidden           );
            _ao_child.Value = new ActionResult(Application.ApplicationInfo.ApplicationId.ToString());
            // Code, name and title are prefilled here, and Save requires all three together with
            // ApplicationId. If one is dropped from this form, the save is always rejected.
            AdvObjectItem _ao_child1 = _ao_form.Items.Add("ApplicationCode"   , ComponentType.TextBox); _ao_child1.Title = User.Title(Titles.Code); _ao_child1.Value = Application.ApplicationCode.Const(); _ao_child1.AddAttribute(ItemAttribute.ObjectClass, 6);
            AdvObjectItem _ao_child2 = _ao_form.Items.Add("ApplicationName"   , ComponentType.TextBox); _ao_child2.Title = User.Title(Titles.Name); _ao_child2.Value = Application.ApplicationName.Const(); _ao_child2.AddAttribute(ItemAttribute.ObjectClass, 6);
            AdvObjectItem _ao_child3 = _ao_form.Items.Add("ApplicationTitle"  , ComponentType.TextBox); _ao_child3.Title = User.Title(Titles.Title); _ao_child3.Value = Application.ApplicationTitle.Const(); _ao_child3.AddAttribute(ItemAttribute.ObjectClass, 6);
            AdvObjectItem _ao_child4 = _ao_form.Items.Add("ApplicationVersion", ComponentType.TextBox); _ao_child4.Title = User.Title(Titles.Version ); _ao_child4.Value = Application.ApplicationVersion.Const(); _ao_child4.AddAttribute(ItemAttribute.ObjectClass, 6);
            // The version and slogan fields are posted but not checked by Save, so either can come
            // back empty.
            AdvObjectItem _ao_child5 = _ao_form.Items.Add("ApplicationSlogon" , ComponentType.TextBox); _ao_child5.Title = User.Title(Titles.Slogan); _ao_child5.Value = Application.ApplicationSlogon.Const();
            AdvObjectItem _ao_child6 = _ao_form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form   );
            _ao_child6.Action = "/save/".Const();
            _ao_child6.Title  = User.Title(Titles.Submit);
            _ao_child6.Class.Append(PlatformClass.Primary);
            _ao_child6.Class.Append(PlatformClass.PullRight);
            // The prompt attribute and the ObjectArray "divMessage" link the button to the
            // divMessage element added next. The Ajax reply is shown there, so both names must
            // match.
            _ao_child6.AddAttribute(ItemAttribute.ObjectPrompt, Ultra_Type.Run);
            _ao_child6.AddAttribute(ItemAttribute.ObjectArray, "divMessage");
            _ao_child6 = _ao_form.Items.Add("divMessage", ComponentType.Division);
            using (AdvObjectItem _ao_page_link = new AdvObjectItem("PageLinks", ComponentType.Toolbar   ))
            {
                _ao_page_link.Items = new AdvObjectItems();
                _ao_child6          = _ao_page_link.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // On this page Back returns to the summary at BaseUrl, not to the parent URL.
                _ao_child6.Action   = User.CreateUrl(RunOption, BaseUrl);
                _ao_child6.Title    = User.Title(Titles.Back);
                _ao_child6.Image    = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Edit, Titles.Application), ElementCompiler.Compile(User, RunOption, _ao_form, RunOption.DrawOption, BaseDetail.GetList()), "Application", "", "", _ao_page_link, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Checks the required posted fields, then saves. The result is a client-side notice, not a
    /// page, because the form submits through Ajax.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing required field stops here before anything is written. The warning adds the
        // checker's note to the message text.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "ApplicationId", "ApplicationCode", "ApplicationName", "ApplicationTitle" }, out ActionMessage _am_error))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + _am_error.Note.ToString(), "");

        SqlResult _sr_result = ApplicationHandler.Save(User, RunOption, new ApplicationInfo(BaseDetail.GetList()));

        // Only ResultType.Successful counts as success. Any other result is sent to the error notice
        // together with the SQL result.
        if (_sr_result.ResultType == ResultType.Successful)
            return JavaScript.ShowNotice(User, LogType.Normal, Titles.Result, Messages.SuccessSave, "", "");

        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, _sr_result);
    }
}
