
/// <summary>
/// Summary description for ManageApplicationPermission
/// </summary>
internal static class ManageApplicationPermission
{
    #region "Variables"
    /// <summary>
    /// Root route for every page and button in this class; the action segments such as /list/,
    /// /insert/ and /item/ are appended to it, so changing it moves every link built here.
    /// </summary>
    private static string BaseUrl = "/admin/studio/permission/application/";
    #endregion

    #region "Action"
    /// <summary>
    /// Entry point for this admin area. It reads the action name from the request and sends it to
    /// one handler. Actions that take no id are dispatched first; the rest go through the
    /// id-checked branch below.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // An empty action means the bare root URL, which shows the landing page of buttons. Each
        // id-free action returns here, so none of them ever needs ApplicationPermissionId.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageApplicationPermission.BaseUrl))
        {
            case "": return ManageApplicationPermission.Show(User, RunOption, BaseDetail);
            case "list": return ManageApplicationPermission.Search(User, RunOption, BaseDetail);
            case "insert": return ManageApplicationPermission.Enter(User, RunOption, BaseDetail);
            case "save": return ManageApplicationPermission.Save(User, RunOption, BaseDetail);
            case "exportall": return ManageApplicationPermission.ExportAll(User, RunOption, BaseDetail);
        }
        // Only the id-bound actions (edit, item, detail, delete, export, script) reach this branch. They need
        // ApplicationPermissionId to be present and to parse as an int. A missing or non-numeric
        // id falls through to the summary note below instead of the page-not-exist message.
        if (BaseDetail.IsNullOrEmpty("ApplicationPermissionId") == false && int.TryParse(BaseDetail["ApplicationPermissionId"].ToString(), out int ApplicationPermissionId))
        {
            // The action type is worked out a second time with the same arguments, so it matches
            // the value switched on above.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageApplicationPermission.BaseUrl))
            {
                case "edit":
                case "item":
                // Edit, item and detail all open the same editable form for the parsed id; the
                // list's double-click and Detail button depend on this shared path.
                case "detail": return ManageApplicationPermission.Edit(User, RunOption, BaseDetail, ApplicationPermissionId);
                case "delete": return ManageApplicationPermission.Delete(User, RunOption, BaseDetail, ApplicationPermissionId);
                case "export": return ManageApplicationPermission.Export(User, RunOption, BaseDetail, ApplicationPermissionId);
                case "script": return ManageApplicationPermission.Script(User, RunOption, BaseDetail, ApplicationPermissionId);
                // Reached only when the id parsed but the action is not a known id-bound one, for
                // example /analyze/ from the landing page or a mistyped path.
                default:return new ActionResult(User.Message(Messages.PageIsNotExist));
            }
        }
        return UltraPage.ShowNote(User, RunOption, ResultType.NotEnter, Titles.Summary, Messages.Summary, new Enum[] { Suggestions.Summary }, "", "");
    }
    #endregion

    #region "Layout"
    /// <summary>
    /// Builds the landing page: a settings section with List and Insert buttons, and a second
    /// section with an analyze button. ShowPage wraps them with a Back link to the parent URL.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The outer item is created with ComponentType.Splited, and each child added as
        // LayoutElementType.Page becomes one section of that split layout.
        using (AdvObjectItem ItemPage = new AdvObjectItem("Page", ComponentType.Splited))
        {
            ItemPage.Items = new AdvObjectItems();

            AdvObjectItem Split = ItemPage.Items.Add("Split", LayoutElementType.Page);
            Split.Items = new AdvObjectItems();

            AdvObjectItem Title = Split.Items.Add("Title", ComponentType.Title);
            Title.Title = new AdvObjectPart(User.Title(Titles.Setting));
            Title.Value = new ActionResult("Permission and Set Object Permission");

            AdvObjectItem Menu = Split.Items.Add("Buttons", ComponentType.Popup);
            Menu.Items = new AdvObjectItems();

            AdvObjectItem Button = Menu.Items.Add("List", SystemElementType.Popup);
            Button.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/List/");
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Image = User.CreateIcon(RunOption, "/object/List.png");
            Button.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Layout.ToString());

            Button = Menu.Items.Add("Insert", SystemElementType.Popup);
            Button.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/insert/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Enter));
            Button.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            Button.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Layout.ToString());

            // The second section reuses the child name "Split", the same name as the first
            // section; the two are separate objects added in order.
            AdvObjectItem Groupt = ItemPage.Items.Add("Split", LayoutElementType.Page);
            Groupt.Items = new AdvObjectItems();

            AdvObjectItem TitleActive = Groupt.Items.Add("Title", ComponentType.Title);
            TitleActive.Title = new AdvObjectPart(User.Title(Titles.Active));
            TitleActive.Value = new ActionResult("Analyze Permission");

            AdvObjectItem ActiveButton = Groupt.Items.Add("Buttons", ComponentType.Popup);
            ActiveButton.Items = new AdvObjectItems();

            // This button points at /analyze/. Draw has no id-free case for that action, so a
            // request to it takes the id-checked path in Draw.
            Button = ActiveButton.Items.Add("analyze", SystemElementType.Popup);
            Button.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/analyze/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Install));
            Button.Image = User.CreateIcon(RunOption, "/object/analyze.png");
            Button.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Layout.ToString());

            // The Back link leaves this area by going to the parent of BaseUrl. Other pages here
            // instead go back to BaseUrl itself.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Links = PageLinks.Items.Add("Back", ComponentType.Button_HTML, HtmlButtonType.Button);
                Links.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageApplicationPermission.BaseUrl));
                Links.Title = new AdvObjectPart(User.Title(Titles.Back));
                Links.Image = User.CreateIcon(RunOption, "/object/Back.png");

                // The page tree is compiled against the request parameters before ShowPage wraps
                // it, so any bracketed placeholders are resolved from BaseDetail at this point.
                return UltraPage.ShowPage(User, RunOption, ManageApplicationPermission.BaseUrl, User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, ItemPage, RunOption.DrawOption, BaseDetail.GetList()), "Permission", ManageApplicationPermission.BaseUrl + "/setting/", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Renders the permission list as a grid. There is one text column per field, plus per-row
    /// Detail, Edit, Delete, Export and Script buttons whose URLs carry the row's id. When no
    /// permissions exist, a not-exist note is shown instead, inside the same page frame with Back
    /// and Insert links.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult act;
        using (AdvObjectItems Columns = new AdvObjectItems())
        {
            // The columns are built first and only attached to the grid when data exists. The
            // using block disposes them once the grid or the note has been compiled.
            AdvObjectItem Column = Columns.Add("Row", ComponentType.Text);
            Column.Title = new AdvObjectPart(User.Title(Titles.No));
            // "[inc(_Index)]" is a template expression in the row value, not literal text; it
            // produces the running row number for each grid row.
            Column.Value = new ActionResult("[inc(_Index)]");
            Column.ItemMinWidth = 50;
            Column.ItemWidth = 35;

            Column = Columns.Add("PermissionActive", ComponentType.CheckBox);
            Column.Title = new AdvObjectPart(User.Title(Titles.Status));
            Column.ItemMinWidth = 50;
            Column.ItemWidth = 35;

            Column = Columns.Add("PermissionName", ComponentType.Text);
            Column.Title = new AdvObjectPart(User.Title(Titles.Name));
            Column.ItemMinWidth = 100;
            Column.ItemWidth = 150;

            Column = Columns.Add("PermissionTitle", ComponentType.Text);
            Column.Title = new AdvObjectPart(User.Title(Titles.Title));
            Column.ItemMinWidth = 100;
            Column.ItemWidth = 150;

            Column = Columns.Add("PermissionNote", ComponentType.Text);
            Column.Title = new AdvObjectPart(User.Title(Titles.Note));
            Column.ItemMinWidth = 200;
            Column.ItemWidth = 250;

            // Each button column puts the bracketed [ApplicationPermissionId] in its URL. With
            // DataRowUse set, the grid fills this from the current row, so a row with id 7 links
            // to /item/?ApplicationPermissionId=7.
            Column = Columns.Add("Detail", ComponentType.Button_HTML, HtmlButtonType.Button);
            Column.ItemMinWidth = 35;
            Column.ItemWidth = 35;
            // The /item/ action goes to Edit through Draw, the same as /edit/ and /detail/, so
            // Detail and Edit open the same form.
            Column.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/item/?ApplicationPermissionId=[ApplicationPermissionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Detail));
            Column.Image = User.CreateIcon(RunOption, "/object/Detail.png");
            Column.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Column.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Column.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);

            Column = Columns.Add("Edit", ComponentType.Button_HTML, HtmlButtonType.Button);
            Column.ItemMinWidth = 35;
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/edit/?ApplicationPermissionId=[ApplicationPermissionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Column.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Column.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Column.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Column.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);
            // SetAccess ties the Edit button to the Edit role. The Delete button below is tied to
            // the Delete role, while the Detail, Export and Script buttons carry no role check of
            // their own.
            Column.SetAccess(User, RunOption, AccessRole.Edit);

            Column = Columns.Add("Delete.png", ComponentType.Button_HTML, HtmlButtonType.Button);
            Column.ItemMinWidth = 35;
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/delete/?ApplicationPermissionId=[ApplicationPermissionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Column.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Column.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Column.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);
            Column.SetAccess(User, RunOption, AccessRole.Delete);

            Column = Columns.Add("Export.png", ComponentType.Button_HTML, HtmlButtonType.Button);
            Column.ItemMinWidth = 35;
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/Export/?ApplicationPermissionId=[ApplicationPermissionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.ExportOut));
            Column.Image = User.CreateIcon(RunOption, "/object/Export.png");
            Column.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Column.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Column.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);

            Column = Columns.Add("Script.png", ComponentType.Button_HTML, HtmlButtonType.Button);
            Column.ItemMinWidth = 35;
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/Script/?ApplicationPermissionId=[ApplicationPermissionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.DatabaseModel));
            Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Column.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Column.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Column.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);

            // Page defaults to 0 when the parameter is missing or does not parse, because
            // int.TryParse leaves 0 in the out variable on failure.
            int Page = 0;
            if (BaseDetail["Page"] != null)
                int.TryParse(BaseDetail["Page"].ToString(), out Page);

            // All permission rows are loaded in a single call with no page filter; only the grid
            // attributes below reflect the requested page.
            using (AdvData Datas = ApplicationPermissionHandler.Loads(User, RunOption))
            {
                if (Datas.Empty() == false)
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.ContentTemplate))
                    {
                        Grid.AddAttribute(ItemAttribute.DataRowUse, true);
                        Grid.AddEvent(ItemEvent.OnLoad, ManageApplicationPermission.BaseUrl + "/List/");
                        // RowCount caps the rows drawn to Application.MaxRowCount, and the grid
                        // reloads itself from /List/ through the OnLoad event.
                        Grid.AddAttribute(ItemAttribute.RowCount, Application.MaxRowCount);
                        // TotalRow is set only from page 2 onward, as the number of rows on the
                        // earlier pages. If MaxRowCount were 20, page 3 gives 20 × (3 − 1) = 40.
                        // Pages 0 and 1 leave it unset.
                        if (Page > 1)
                            Grid.AddAttribute(ItemAttribute.TotalRow, Application.MaxRowCount * (Page - 1));
                        // Double-clicking a row opens the detail action for that row's id, which
                        // Draw sends to Edit.
                        Grid.AddEvent(ItemEvent.OnDoubleClick, ManageApplicationPermission.BaseUrl + "/detail/?ApplicationPermissionId=[ApplicationPermissionId]");
                        Grid.Items = Columns;
                        Grid.Data = Datas;
                        act = ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                {
                    // An empty result is shown as a not-exist note in place of the grid, so the
                    // page frame below still renders with its Back and Insert links.
                    act = UltraPage.ShowNote(User, RunOption, ResultType.NotExist, User.Title(Titles.Setting), User.Message(Messages.NotExists), "", "", "");
                }
            }
        }

        // The page links are built after the data block so that act is assigned on both branches
        // before ShowPage uses it.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Links = PageLinks.Items.Add("Back", ComponentType.Button_HTML, HtmlButtonType.Button);
            // This Back link uses the raw BaseUrl without CreateUrl, so it goes back to the
            // landing page built by Show.
            Links.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
            Links.Title = new AdvObjectPart(User.Title(Titles.Back));
            Links.Image = User.CreateIcon(RunOption, "/object/Back.png");

            Links = PageLinks.Items.Add("Insert", ComponentType.Button_HTML, HtmlButtonType.Button);
            Links.Action = User.CreateUrl(RunOption, ManageApplicationPermission.BaseUrl, "/insert/");
            Links.Title = new AdvObjectPart(User.Title(Titles.Enter));
            Links.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            Links.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Links.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            Links.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);
            // The page is registered under BaseUrl plus /list/, with act (the grid or the note) as
            // its body.
            return UltraPage.ShowPage(User, RunOption, ManageApplicationPermission.BaseUrl + "/list/", User.Title(Titles.Setting), act, "Permission", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the edit form for one permission from whatever fields BaseDetail holds. Insert passes
    /// request parameters, and Edit passes a loaded row. Fields that are missing stay blank, except
    /// code and order, which get defaults. The form submits to /save/ and shows the reply in
    /// divMessage.
    /// </summary>
    private static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Container_Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
            Form.Class.Append(PlatformClass.Row);

            // The id travels as a hidden field so that Save receives it. When BaseDetail has no
            // id, as on a fresh insert, the field is posted with no value.
            AdvObjectItem IayoutItem = Form.Items.Add("ApplicationPermissionId", ComponentType.Hidden);
            if (BaseDetail["ApplicationPermissionId"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["ApplicationPermissionId"].ToString());

            // Each field copies its value only when the key is present; a null entry leaves the
            // control at its default rather than writing the text "null".
            IayoutItem = Form.Items.Add("PermissionActive", ComponentType.CheckBox);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Status));
            if (BaseDetail["PermissionActive"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 12);

            IayoutItem = Form.Items.Add("PermissionName", ComponentType.Text);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Name));
            // Name and Title are both marked required, which matches the names Save checks with
            // CheckParam before it writes anything.
            IayoutItem.ItemIsRequired = true;
            IayoutItem.ItemIsCompiled = false;
            if (BaseDetail["PermissionName"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionName"].ToString());
            IayoutItem.Class.Append("sp-html");
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);
            IayoutItem.AddAttribute(ItemAttribute.DataType, "English");

            IayoutItem = Form.Items.Add("PermissionTitle", ComponentType.Text);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Title));
            IayoutItem.ItemIsRequired = true;
            IayoutItem.ItemIsCompiled = false;
            if (BaseDetail["PermissionTitle"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionTitle"].ToString());
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);
            IayoutItem.Items = new AdvObjectItems();

            // A child button on the Title field opens the language wizard. The
            // ?Result=PermissionTitle query names the field that the wizard's result is written
            // back to.
            AdvObjectItem TitleButton = IayoutItem.Items.Add("SelectLanguage", ComponentType.Button_HTML, HtmlButtonType.Button);
            TitleButton.Title = new AdvObjectPart("Lang");
            TitleButton.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=PermissionTitle");
            TitleButton.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            TitleButton.AddAttribute(ItemAttribute.OpacityNormal, (double)0.8);
            TitleButton.AddAttribute(ItemAttribute.OpacityCursor, (double)0.8);

            IayoutItem = Form.Items.Add("PermissionCode", ComponentType.Text);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Code));
            // An existing code is shown read-only, so a saved permission keeps its code. A new
            // permission gets a fresh value from Code.GetGuid that the user may still change
            // before the first save.
            if (BaseDetail["PermissionCode"] != null)
            {
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionCode"].ToString());
                IayoutItem.ItemIsReadOnly = true;
            }
            else
            {
                IayoutItem.Value = new ActionResult(Code.GetGuid());
            }
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);

            IayoutItem = Form.Items.Add("PermissionOrder", ComponentType.Text);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Order));
            // With no order supplied, the default comes from
            // ApplicationPermissionHandler.GetOrder, so a new entry is pre-filled with the value
            // the handler computes.
            if (BaseDetail["PermissionOrder"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionOrder"].ToString());
            else
                IayoutItem.Value = new ActionResult(ApplicationPermissionHandler.GetOrder(User, RunOption).ToString());
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);

            IayoutItem = Form.Items.Add("StartDate", ComponentType.Date);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            if (BaseDetail["StartDate"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["StartDate"].ToString());
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);

            IayoutItem = Form.Items.Add("EndDate", ComponentType.Date);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            if (BaseDetail["EndDate"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["EndDate"].ToString());
            IayoutItem.AddAttribute(ItemAttribute.ColumnSize, 6);

            IayoutItem = Form.Items.Add("PermissionNote", ComponentType.Memo);
            IayoutItem.Title = new AdvObjectPart(User.Title(Titles.Note));
            if (BaseDetail["PermissionNote"] != null)
                IayoutItem.Value = new ActionResult(BaseDetail["PermissionNote"].ToString());
            IayoutItem.ItemIsCompiled = false;

            // The submit button posts the form. Its /save/ action leads Draw to the Save handler.
            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button_HTML, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.Pill);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            // SubmitTo names divMessage, the popup added just below, so the JavaScript notice
            // returned by Save is shown there instead of replacing the page.
            Save.AddAttribute(ItemAttribute.SubmitTo, "divMessage");

            // The divMessage item has to exist in the form for the SubmitTo target above to
            // resolve, even though the local variable is never read.
            AdvObjectItem Message = Form.Items.Add("divMessage", ComponentType.Popup);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Shows an empty Detail form for a new permission, built from the current request parameters,
    /// under the /insert/ page with a Back link to BaseUrl.
    /// </summary>
    private static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Links = PageLinks.Items.Add("Back", ComponentType.Button_HTML, HtmlButtonType.Button);
            Links.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
            Links.Title = new AdvObjectPart(User.Title(Titles.Back));
            Links.Image = User.CreateIcon(RunOption, "/object/Back.png");

            // Detail is built with BaseDetail, so any field values already in the request are
            // pre-filled in the new form.
            return UltraPage.ShowPage(User, RunOption, ManageApplicationPermission.BaseUrl + "/insert/", User.Title(Titles.PermanentDelete), ManageApplicationPermission.Detail(User, RunOption, BaseDetail), "Permission", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the read-only confirmation form shown before a delete. Every field is plain text
    /// filled from the loaded record. Resubmitting the form with its hidden Confirm field makes
    /// Delete carry out the removal.
    /// </summary>
    private static ActionResult DetailDelete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Container_Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
            Form.Class.Append(PlatformClass.Row);

            AdvObjectItem Emlement = Form.Items.Add("ApplicationPermissionId", ComponentType.Hidden);
            if (BaseDetail["ApplicationPermissionId"] != null)
                Emlement.Value = new ActionResult(BaseDetail["ApplicationPermissionId"].ToString());

            Emlement = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null)
                Emlement.Value = new ActionResult(BaseDetail["ProgramId"].ToString());

            // Confirm is always posted as "true". Delete only checks that the key is present, not
            // what its value is, so this field alone moves the second request past the
            // confirmation step.
            Emlement = Form.Items.Add("Confirm", ComponentType.Hidden);
            Emlement.Value = new ActionResult("true");

            // Status is shown as text here, not as the checkbox used in Detail, so the raw stored
            // value is displayed.
            Emlement = Form.Items.Add("PermissionActive", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Status));
            if (BaseDetail["PermissionActive"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());

            Emlement = Form.Items.Add("PermissionOrder", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["PermissionOrder"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionOrder"].ToString());

            Emlement = Form.Items.Add("PermissionName", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["PermissionName"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionName"].ToString());
            Emlement.ItemIsCompiled = false;

            Emlement = Form.Items.Add("PermissionTitle", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["PermissionTitle"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionTitle"].ToString());
            Emlement.ItemIsCompiled = false;

            Emlement = Form.Items.Add("StartDate", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            if (BaseDetail["StartDate"] != null)
                Emlement.Value = new ActionResult(BaseDetail["StartDate"].ToString());
            Emlement.AddAttribute(ItemAttribute.ColumnSize, 6);

            Emlement = Form.Items.Add("EndDate", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            if (BaseDetail["EndDate"] != null)
                Emlement.Value = new ActionResult(BaseDetail["EndDate"].ToString());
            Emlement.AddAttribute(ItemAttribute.ColumnSize, 6);

            Emlement = Form.Items.Add("PermissionNote", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Note));
            if (BaseDetail["PermissionNote"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionNote"].ToString());

            Emlement = Form.Items.Add("PermissionSet", ComponentType.Text);
            Emlement.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["PermissionSet"] != null)
                Emlement.Value = new ActionResult(BaseDetail["PermissionSet"].ToString());

            // The submit button is stored in a variable named Save, but it posts to /Delete/,
            // which Draw routes back to Delete along with the hidden id and Confirm.
            AdvObjectItem Save = Form.Items.Add("Delete", ComponentType.Button_HTML, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Save.Action = new ActionResult("/Delete/");
            Save.Class.Append(PlatformClass.Pill);
            Save.Class.Append("sp-btn-delete");
            Save.AddAttribute(ItemAttribute.AccessLevel, Ultra_Type.Control);
            Save.AddAttribute(ItemAttribute.SubmitTo, "divMessage");

            AdvObjectItem Message = Form.Items.Add("divMessage", ComponentType.Popup);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Deletes one permission in two steps. The first request, without Confirm, loads the record
    /// and shows DetailDelete. The second, carrying Confirm, performs the delete. Both steps first
    /// require the Delete role and refuse while program items still reference the permission.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationPermissionId)
    {
        // The role check runs before anything is loaded, so a user without the Delete role never
        // sees the record's fields.
        if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
            return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, User.Title(Titles.Setting), User.Message(Messages.NotAccess), "", "", "");

        using (SqlOption Access = new SqlOption(SqlSource.Server))
        {

            // Program permission items are loaded by this permission's id. A single row is enough
            // to block the delete, on both the confirmation step and the final step.
            AdvData ProgramPermissionItems = ProgramPermissionItemHandler.Loads(User, RunOption, ApplicationPermissionId);
            if (ProgramPermissionItems.Read())
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, User.Title(Titles.Delete), "Can not Delete Permission because Exist Object", "", "", "");
            }

            // This is the first step: with no Confirm key, the record is shown for confirmation
            // and nothing is deleted.
            if (BaseDetail["Confirm"] == null)
            {
                using (JsonList Detail = ApplicationPermissionHandler.Load(User, RunOption, ApplicationPermissionId).ToDetailByRead())
                {
                    // An empty detail means no record has this id. That is logged through
                    // ShowProlog as an error rather than shown as a plain note.
                    if (Detail.Count == 0)
                        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotEnter, "DeletePermission", "Error", "Cannot find Permission");

                    // The loaded record is wrapped in new Parameters, so the confirmation form
                    // shows stored values and not the request's.
                    ActionResult Form = ManageApplicationPermission.DetailDelete(User, RunOption, new Parameters(Detail));
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Links = PageLinks.Items.Add("Back", ComponentType.Button_HTML, HtmlButtonType.Button);
                        Links.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
                        Links.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Links.Image = User.CreateIcon(RunOption, "/object/Back.png");

                        // The header is the Delete title plus the stored PermissionName. It reads
                        // Detail after the Count check, so the record exists at this point.
                        string Header = User.Title(Titles.Delete) + " " + Detail["PermissionName"].ToString();
                        return UltraPage.ShowPage(User, RunOption, ManageApplicationPermission.BaseUrl + "/delete/", Header, Form, "Program", "", "", PageLinks, BaseDetail);
                    }
                }
            }
            // This is the second step: the delete runs only after the Confirm key arrived and no
            // linked program items were found.
            SqlResult Output = ApplicationPermissionHandler.Delete(User, RunOption, ApplicationPermissionId);
            // On success, InitialPermission is called on the current program before the notice is
            // returned, so permission data held for the program reflects the delete. The notice
            // then sends the browser back to BaseUrl.
            if (Output.ResultType == ResultType.Successful)
            {
                ((ProgramInfo)User.Program(RunOption)).InitialPermission(User, RunOption);
                return JavaScript.ShowNotice(LogType.Dialog, User.Message(Messages.AccessToken), User.Message(Messages.AccessSuccessful), "").Append(JavaScript.ShowPage(ManageApplicationPermission.BaseUrl, ""));
            }
            else
            {
                // A failed delete maps the SQL result type to a message and shows it as an entry
                // notice without navigating away.
                return JavaScript.ShowNotice(LogType.Entry, User.Title(Titles.Summary), User.Message(Code.Message(Output.ResultType)), "");
            }
        }
    }

    /// <summary>
    /// Handles the form posted by Detail: checks the Edit role and the required fields, then builds
    /// an ApplicationPermission from the posted values and saves it. On success it refreshes the
    /// program's permissions and returns the user to the list.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Save answers with a JavaScript notice, not a page, because the form sends its reply to
        // the divMessage popup.
        if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Output), User.Message(Messages.NotAccess), "");

        // CheckParam fails when any of the three names is rejected, and its Message carries a note
        // that is appended to the ParameterIsNull text. The null-forgiving operator relies on
        // Message being set whenever the check fails.
        if (Application.CheckParam(BaseDetail.GetList(), new string[]{"PermissionName", "PermissionTitle", "ApplicationPermissionId"}, out ActionMessage? Message) == false)
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Output), User.Message(Messages.ParameterIsNull) + Message!.Note.ToString(), "");

        // The entity is built directly from the posted list and disposed once the handler returns.
        using (ApplicationPermission Permission = new ApplicationPermission(User, RunOption, BaseDetail.GetList()))
        {
            // A single call to ApplicationPermissionHandler.Save covers both new and existing
            // records; the form's id field is the only thing that tells them apart.
            SqlResult Out = ApplicationPermissionHandler.Save(User, RunOption, Permission);
            // On success, the program's permission data is rebuilt with InitialPermission before
            // the notice is sent. The appended ShowPage script then sends the browser to the list.
            if (Out.ResultType == ResultType.Successful)
            {
                ((ProgramInfo)User.Program(RunOption)).InitialPermission(User, RunOption);
                return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Search), User.Message(Messages.AccessToken), "").Append(JavaScript.ShowPage(ManageApplicationPermission.BaseUrl + "/List/", ""));
            }
            else
            {
                // On failure, the mapped result message becomes the notice title and the SQL
                // result's own Note its body, so handler errors reach the user as they are.
                return JavaScript.ShowNotice(LogType.Entry, User.Message(Code.Message(Out.ResultType)), Out.Note, "");
            }
        }
    }

    /// <summary>
    /// Loads one permission by id and shows it in the editable Detail form. If no row exists, a
    /// not-exist note takes the form's place, but the page frame and its Back link are still drawn.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationPermissionId)
    {
        // Only the first row is read, so if several rows came back for the id, the first one fills
        // the form.
        using (AdvData Datas = ApplicationPermissionHandler.Load(User, RunOption, ApplicationPermissionId))
        {
            ActionResult Form;
            // Read advances to that first row. RowToDetail then copies the row's columns into the
            // parameters that Detail reads by field name.
            if (Datas.Read())
            {
                Form = ManageApplicationPermission.Detail(User, RunOption, new Parameters(Datas.RowToDetail()));
            }
            else
            {
                // The note is placed where the form would go, so the user still gets the Edit
                // header and the Back link.
                Form = UltraPage.ShowNote(User, RunOption, ResultType.NotExist, User.Title(Titles.Setting), User.Message(Messages.NotExist), "", "", "");
            }

            // The page is registered under /edit/ for all three routes (edit, item and detail)
            // because Draw sends them all here.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Links = PageLinks.Items.Add("Back", ComponentType.Button_HTML, HtmlButtonType.Button);
                Links.Action = new ActionResult(ManageApplicationPermission.BaseUrl);
                Links.Title = new AdvObjectPart(User.Title(Titles.Back));
                Links.Image = User.CreateIcon(RunOption, "/object/Back.png");

                string Header = User.Title(Titles.Edit);
                return UltraPage.ShowPage(User, RunOption, ManageApplicationPermission.BaseUrl + "/edit/", Header, Form, "Permission", "", "", PageLinks, BaseDetail);
            }
        }
    }
    #endregion

    #region "Work flow"

    /// <summary>
    /// Returns a plain Successful result for the id-free exportall action; nothing is loaded from
    /// or written to the handlers.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Successful);
    }

    /// <summary>
    /// Called by Draw only after ApplicationPermissionId has parsed as an int, but the id is not
    /// used, and the result is a plain Successful value.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationPermissionId)
    {
        return new ActionResult(ResultType.Successful);
    }

    /// <summary>
    /// Reached from the list's Script column once Draw has parsed the id; it returns a plain
    /// Successful result without reading the permission.
    /// </summary>
    private static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationPermissionId)
    {
        return new ActionResult(ResultType.Successful);
    }
    #endregion
}
