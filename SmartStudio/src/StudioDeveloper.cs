/// <summary>
/// Serves the admin pages for rows of the Developers table: a start page, an entry form, an edit
/// view loaded by id, a two-step delete and a paged grid. ManageDeveloper is the one handler
/// registered with Application. It takes the action from Code.GetActionType and hands off to
/// InsertDeveloper, EditDeveloper, DeleteDeveloper or ListDeveloper, or builds the start page
/// itself. Each page is a tree of AdvObjectItem elements compiled by ElementCompiler and wrapped by
/// UltraPage.ShowPage with a PageLinks bar. FormDeveloper and DeleteFrom build the shared forms,
/// and both post to BaseUrl, so every submit returns through ManageDeveloper. Every query here
/// filters on Deleted=0.
/// </summary>
internal class StudioDeveloper
{
    /// <summary>
    /// Ties the "studio.ManageDeveloper" key to the ManageDeveloper handler, its action flags,
    /// security level, admin theme, BaseUrl and icon; reading BaseUrl here is fine because static
    /// field initializers run before a static member first uses them.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageDeveloper", "ManageDeveloper", ManageDeveloper, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Developer.png");
    }
    /// <summary>
    /// Prefix for every URL built in this class; the form actions and back buttons point here so
    /// that requests return to ManageDeveloper.
    /// </summary>
    static string BaseUrl = "/admin/studio/developer/";

    /// <summary>
    /// Returns either the result of one of the action methods or, when the switch doesn't return, a
    /// start page with a header and Insert and List buttons.
    /// </summary>
    public static ActionResult ManageDeveloper(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Insert, edit, delete and list are routed from here. The save case, like an
        // empty action, falls through to the start page below.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                break;
            case "insert":
                return InsertDeveloper(User, RunOption, BaseDetail);
            case "edit":
                return EditDeveloper(User, RunOption, BaseDetail);
            case "delete":
                return DeleteDeveloper(User, RunOption, BaseDetail);
            case "save":
                break;
            case "list":
                return ListDeveloper(User, RunOption, BaseDetail);
        }

        // The start page is a Message component holding an Action block with a localized header
        // title and a group of two action buttons.
        using (AdvObjectItem PageContent = new AdvObjectItem("Page", ComponentType.Message))
        {
            PageContent.Items = new AdvObjectItems();
            {

                AdvObjectItem Action = PageContent.Items.Add("Action", LayoutElementType.Block);
                Action.Items = new AdvObjectItems();
                {
                    AdvObjectItem TitleAct = Action.Items.Add("Title", ComponentType.Header);
                    TitleAct.Title = new AdvObjectPart(User.Title(Titles.StudioDeveloper));
                    // The header's title is localized through User.Title, but its value is this
                    // fixed English text.
                    TitleAct.Value = new ActionResult("Studio Developer");

                    AdvObjectItem Buttons = Action.Items.Add("Buttons", ComponentType.Group);
                    {
                        Buttons.Items = new AdvObjectItems();
                        // The Insert button has an empty item name while the List button below is
                        // named "List"; the ButtonInsert variable is reused for that second
                        // button.
                        AdvObjectItem ButtonInsert = Buttons.Items.Add("", SystemElementType.ActionButton);
                        ButtonInsert.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                        // CreateUrl joins BaseUrl with the suffix, so these buttons name the
                        // insert and list actions routed by the switch above.
                        ButtonInsert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
                        ButtonInsert.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                        ButtonInsert = Buttons.Items.Add("List", SystemElementType.ActionButton);
                        ButtonInsert.Title = new AdvObjectPart(User.Language.GetString("List"));
                        ButtonInsert.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                        ButtonInsert.Image = User.CreateIcon(RunOption, "/object/List.png");
                    }
                }

                // The back link goes to "/admin/studio/", one level above this module, unlike the
                // sub-pages whose back buttons return to BaseUrl.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();
                    {
                        AdvObjectItem ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button);
                        ButtonBack.Action = User.CreateUrl(RunOption, "/admin/studio/");
                        ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ButtonBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // The return sits inside both using blocks, so Compile and ShowPage finish
                        // before PageContent and PageLinks are disposed; moving these calls after
                        // the blocks would hand disposed items to them.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl,
                            User.Language.GetString("shortcut"),
                            ElementCompiler.Compile(User, RunOption, PageContent, RunOption.DrawOption, BaseDetail.GetList()), "shortcut", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the developer entry form used by both insert and edit; the caller's JsonList goes
    /// straight to Compile, so on edit it is the database row and on insert the request parameters.
    /// </summary>
    public static ActionResult FormDeveloper(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvObjectItem PostForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            PostForm.Items = new AdvObjectItems();
            {
                // Posting to BaseUrl as an AjaxForm sends the submit back through ManageDeveloper
                // instead of to a separate endpoint.
                PostForm.Action = new ActionResult(BaseUrl);
                PostForm.Class.Append(PlatformClass.AjaxForm);

                // The hidden DeveloperId and the two text fields share their names with the
                // Developers columns that EditDeveloper reads and passes in as the row.
                PostForm.Items.Add("DeveloperId", ComponentType.HiddenInput);

                AdvObjectItem DeveloperCode = PostForm.Items.Add("DeveloperCode", ComponentType.TextLine);// Einzelner, nicht mehrzeiliger Text
                DeveloperCode.Title = new AdvObjectPart(User.Title(Titles.DeveloperCode));
                {
                    DeveloperCode.Items = new AdvObjectItems();//GuidButton
                    //Guid Button
                    AdvObjectItem Guid = DeveloperCode.Items.Add("Guid", ComponentType.ButtonAction, HtmlButtonType.Button);
                    Guid.Title = new AdvObjectPart("...");
                    Guid.Action = new ActionResult("/platform/Guid/");
                    Guid.AddAttribute(ItemAttribute.Type, Ultra_Type.Integer);
                    Guid.AddAttribute(ItemAttribute.Index, "DeveloperCode");
                }

                AdvObjectItem DeveloperName = PostForm.Items.Add("DeveloperName", ComponentType.TextLine);
                {
                    DeveloperName.Title = new AdvObjectPart(User.Title(Titles.DeveloperName));
                }

                // Submit button whose "/save/" action corresponds to the save case in
                // ManageDeveloper.
                AdvObjectItem Save = PostForm.Items.Add("DeveloperSave", ComponentType.ButtonAction, HtmlButtonType.Submit);
                Save.Title = new AdvObjectPart(User.Title(Titles.DeveloperSave));//Save Button
                Save.Action = new ActionResult("/save/");
                Save.AddAttribute(ItemAttribute.Type, Ultra_Type.Integer);
                // The Index value must stay equal to the name of the Message item added next,
                // since it names the item this button targets.
                Save.AddAttribute(ItemAttribute.Index, "DeveloperMessage");

                AdvObjectItem Messages = PostForm.Items.Add("DeveloperMessage", ComponentType.Message);//Response-Nachricht

                return ElementCompiler.Compile(User, RunOption, PostForm, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shows an empty-ish entry form: FormDeveloper gets the request parameters, so any values
    /// already in the request go to Compile along with the form.
    /// </summary>
    public static ActionResult InsertDeveloper(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinks.Items = new AdvObjectItems();
            {
                AdvObjectItem ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button);
                ButtonBack.Action = new ActionResult(BaseUrl);
                ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                ButtonBack.Image = User.CreateIcon(RunOption, "/object/Back.png");

                // The page path is BaseUrl plus "/insert/", and the back button returns to the
                // module start page.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/",
                            User.Title(Titles.StudioDevelop),
                            StudioDeveloper.FormDeveloper(User, RunOption, BaseDetail.GetList()), "Developer", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Loads one non-deleted developer by id and shows it in FormDeveloper, or a not-found note in
    /// the same page frame when no row matches.
    /// </summary>
    public static ActionResult EditDeveloper(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        long DeveloperId;
        // When the text doesn't parse, TryParse leaves DeveloperId at 0, so the lookup runs for id
        // 0; only the digits of a parsed long reach the SQL text.
        long.TryParse(BaseDetail["DeveloperId"].ToString(), out DeveloperId);

        using (SqlOption TakeProgram = new SqlOption(SqlSource.Default))
        {
            using (AdvData ProgramData = User.Business(RunOption).Query().ExecSQL(User, RunOption, TakeProgram, "Select * from Developers where (DeveloperId=" + DeveloperId.ToString() + ")and(deleted=0)"))
            {
                ActionResult PostForm;

                // Read advances to the first row; RowToDetail turns that row into the JsonList the
                // form compiles with, so column values fill the same-named form items.
                if (ProgramData.Read())
                    PostForm = FormDeveloper(User, RunOption, ProgramData.RowToDetail());
                else
                    PostForm = UltraPage.ShowNote(User, RunOption, ResultType.DoNotFindRecord, User.Title(Titles.StudioDevelop),
                        User.Message(Messages.DoNotFindRecord), "", "", "");

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();
                    {
                        AdvObjectItem ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button); //Zurueck
                        ButtonBack.Action = new ActionResult(BaseUrl);
                        ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ButtonBack.Image = User.CreateIcon(RunOption, "/object/Back.png");

                        // The title uses the raw request text, not the parsed number; a request
                        // with DeveloperId=42 gives "Edit 42" after the localized word.
                        string Title = User.Title(Titles.Edit) + " " + BaseDetail["DeveloperId"].ToString();

                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", Title, PostForm, "Developer", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Builds the delete confirmation form: the developer's code and name shown as Text items, a
    /// hidden id, a hidden Confirm flag and a danger-styled submit.
    /// </summary>
    public static ActionResult DeleteFrom(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvObjectItem PostForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            PostForm.Items = new AdvObjectItems();
            {
                PostForm.Action = new ActionResult(BaseUrl);
                PostForm.Class.Append(PlatformClass.AjaxForm);

                PostForm.Items.Add("DeveloperId", ComponentType.HiddenInput);

                AdvObjectItem Confirm = PostForm.Items.Add("Confirm", ComponentType.HiddenInput);
                // Sending Confirm back with the post is what makes DeleteDeveloper take its delete
                // branch on the second request; that method checks only that Confirm is present,
                // not its value.
                Confirm.Value = new ActionResult("true");

                AdvObjectItem DeveloperCode = PostForm.Items.Add("DeveloperCode", ComponentType.Text);
                DeveloperCode.Title = new AdvObjectPart(User.Title(Titles.DeveloperCode));
                AdvObjectItem DeveloperName = PostForm.Items.Add("DeveloperName", ComponentType.Text);
                DeveloperName.Title = new AdvObjectPart(User.Title(Titles.DeveloperName));

                AdvObjectItem SaveProgram = PostForm.Items.Add("DeveloperSave", ComponentType.ButtonAction, HtmlButtonType.Submit);
                SaveProgram.Title = new AdvObjectPart(User.Title(Titles.ConfirmDelete)); //Delete Button
                // The "/delete/" action leads back into the delete case of ManageDeveloper, and
                // the Index attribute again targets the DeveloperMessage item below.
                SaveProgram.Action = new ActionResult("/delete/");
                SaveProgram.Class.Append(PlatformClass.DangerButton);
                SaveProgram.Class.Append("sp-btn-develop");
                SaveProgram.AddAttribute(ItemAttribute.Type, Ultra_Type.Integer);
                SaveProgram.AddAttribute(ItemAttribute.Index, "DeveloperMessage");

                AdvObjectItem Messages = PostForm.Items.Add("DeveloperMessage", ComponentType.Message);//Response-Nachricht

                return ElementCompiler.Compile(User, RunOption, PostForm, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Two-phase delete: a request without Confirm shows the confirmation page for an existing row,
    /// and a request with Confirm performs the delete and replies with script.
    /// </summary>
    public static ActionResult DeleteDeveloper(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The access check runs before any parameter or database work; a denied user gets a note
        // with the AccessDeny message.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return UltraPage.ShowNote(User, RunOption, ResultType.DoNotFindRecord, User.Title(Titles.StudioDevelop),
                        User.Message(Messages.AccessDeny), "", "", "");

        // A missing parameter leaves the id as an empty string, which the next check rejects.
        string DeveloperId = "";
        if (BaseDetail["DeveloperId"] != null)
            DeveloperId = BaseDetail["DeveloperId"].ToString();

        // The id must parse as a long, but the string itself is what is later concatenated into
        // SQL; "12" passes, while "" or "12a" stops here with a ShowProlog error, and TryParse
        // also accepts surrounding whitespace and a leading sign.
        if (string.IsNullOrEmpty(DeveloperId) || !long.TryParse(DeveloperId, out _))
            return Application.ShowProlog(User, RunOption, LogType.DeleteError, ResultType.NeedParameter, "DeleteDeveloper", "Error", "Cannot find Developer");

        using (SqlOption TakeDeveloper = new SqlOption(SqlSource.Default))
        {
            // Confirm is set only by the hidden field of DeleteFrom, so its absence means this is
            // the first, displaying request.
            if (BaseDetail["Confirm"] == null)
            {
                // ToDetailByRead yields the first row as a JsonList; a Count of 0 means no
                // undeleted developer has that id.
                using (JsonList DeveloperDetail = User.Business(RunOption).Query().ExecSQL(User, RunOption, TakeDeveloper,
                    "select top 1 * from Developers where (DeveloperId=" + DeveloperId + ")" +
                    "and(Deleted=0)").ToDetailByRead())
                {
                    if (DeveloperDetail.Count == 0)
                        return Application.ShowProlog(User, RunOption, LogType.DeleteError, ResultType.NeedParameter, "DeleteDeveloper", "Error", "Cannot find Developer");

                    // The row feeds DeleteFrom, so the confirmation shows the stored code and name
                    // rather than anything from the request.
                    ActionResult PostForm = DeleteFrom(User, RunOption, DeveloperDetail);

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        {
                            AdvObjectItem ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button);
                            ButtonBack.Action = new ActionResult(BaseUrl);
                            ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                            ButtonBack.Image = User.CreateIcon(RunOption, "/object/Back.png");

                            // The title reads DeveloperName from the row, which the Count check
                            // above guarantees exists.
                            string Title = User.Title(Titles.Delete) + " " + DeveloperDetail["DeveloperName"].ToString();

                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", Title, PostForm, "Program", "", "", PageLinks, BaseDetail);
                        }
                    }
                }
            }
            else
            {
                // Builds a key-only record, and ProDelete receives the table name and
                // "DeveloperId" as the key column to match on.
                using (JsonList ProgramUpdateDetail = new JsonObject())
                {
                    ProgramUpdateDetail.Add("DeveloperId", DeveloperId);
                    User.Business(RunOption).Query().ProDelete(User, RunOption, TakeDeveloper, "Developers", ProgramUpdateDetail, "DeveloperId");
                }

                // The reply is script rather than a page: a delete notice with a return-to-list
                // message, followed by a ShowPage call to BaseUrl.
                return JavaScript.ShowNotice(LogType.DeleteAction, User.Message(Messages.Deleted), User.Message(Messages.ReturnToList), "")
                        .Append(JavaScript.ShowPage(BaseUrl, ""));
            }
        }
    }

    /// <summary>
    /// Shows a paged grid of undeleted developers with row numbers, an active checkbox, name, code
    /// and per-row edit and delete links.
    /// </summary>
    public static ActionResult ListDeveloper(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing or unparsable Page stays 0, because TryParse writes 0 when it fails.
        int Page = 0;
        if (BaseDetail["Page"] != null)
            int.TryParse(BaseDetail["Page"].ToString(), out Page);

        using (SqlOption TakeDevelopers = new SqlOption(SqlSource.Default))
        {
            // SqlPaging takes the page number and MaxRowCount, and the ExecSQL call below uses it
            // to limit rows to one page.
            using (SqlPaging TakeCount = new SqlPaging(Page, Application.MaxRowCount))
            {
                using (AdvObjectItem GridPage = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    GridPage.AddAttribute(ItemAttribute.ShowTitleHeader, true);
                    // The grid's reload event targets the list action so that it reloads into this
                    // same view.
                    GridPage.AddEvent(ItemEvent.ReloadPage, BaseUrl + "/List/");
                    GridPage.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);

                    // Row numbering is shifted only past the first page; with MaxRowCount 20 and
                    // Page 3 the start is 20 * 2 = 40, while Page 0 and Page 1 both keep the
                    // default start.
                    if (Page > 1) GridPage.AddAttribute(ItemAttribute.StartRowNumber, Application.MaxRowCount * (Page - 1));

                    GridPage.Items = new AdvObjectItems();
                    {
                        GridPage.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, TakeDevelopers, TakeCount,
                            "Select * From Developers Where (Deleted=0)");

                        AdvObjectItem DevelopRowNumber = GridPage.Items.Add("Row", ComponentType.Text);
                        {
                            DevelopRowNumber.Title = new AdvObjectPart(User.Title(Titles.Number));
                            // Bracketed parts, here and in the button URLs below, are templates
                            // filled in for each row rather than fixed text.
                            DevelopRowNumber.Value = new ActionResult("[inc(_Index)]");
                            DevelopRowNumber.ItemMinWidth = 50;
                            DevelopRowNumber.ItemWidth = 35;
                        }

                        AdvObjectItem DeveloperActive = GridPage.Items.Add("DeveloperActive", ComponentType.Checkbox);
                        {
                            DeveloperActive.Title = new AdvObjectPart(User.Title(Titles.Active));
                            DeveloperActive.ItemMinWidth = 50;
                            DeveloperActive.ItemWidth = 35;
                        }

                        AdvObjectItem Name = GridPage.Items.Add("DeveloperName", ComponentType.Text);
                        {
                            Name.Title = new AdvObjectPart(User.Title(Titles.DeveloperName));
                            Name.ItemMinWidth = 100;
                            Name.ItemWidth = 150;
                        }

                        AdvObjectItem ProgramCode = GridPage.Items.Add("DeveloperCode", ComponentType.Text);
                        {
                            ProgramCode.Title = new AdvObjectPart(User.Title(Titles.PositionCode));
                            ProgramCode.ItemMinWidth = 100;
                            ProgramCode.ItemWidth = 150;
                        }

                        AdvObjectItem Button = GridPage.Items.Add("Edit", ComponentType.ButtonAction, HtmlButtonType.Button);
                        {
                            //Edit Button, Symbol
                            Button.ItemMinWidth = 35;
                            Button.ItemWidth = 35;
                            // The row's DeveloperId goes into the query string that EditDeveloper
                            // parses.
                            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?DeveloperId=[DeveloperId]");
                            Button.Title = new AdvObjectPart(User.Title(Titles.Edit));
                            Button.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                            Button.AddAttribute(ItemAttribute.Type, Ultra_Type.Link);
                            Button.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                            Button.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                            // SetAccess ties the edit link to the Write role of the current user.
                            Button.SetAccess(User, RunOption, AccessRole.Write);
                        }

                        Button = GridPage.Items.Add("Delete.png", ComponentType.ButtonAction, HtmlButtonType.Button);//Delete Button, Symbol
                        {
                            Button.ItemMinWidth = 35;
                            Button.ItemWidth = 35;
                            // The link sends only DeveloperId without Confirm, so DeleteDeveloper
                            // first shows its confirmation page.
                            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?DeveloperId=[DeveloperId]");
                            Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            Button.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                            Button.AddAttribute(ItemAttribute.Type, Ultra_Type.Link);
                            Button.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                            Button.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                            // Uses the Delete role, the same role DeleteDeveloper checks before
                            // doing anything.
                            Button.SetAccess(User, RunOption, AccessRole.Delete);
                        }

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            {
                                AdvObjectItem ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button);
                                ButtonBack.Action = new ActionResult(BaseUrl);
                                ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                                ButtonBack.Image = User.CreateIcon(RunOption, "/object/Back.png");

                                // The second link reuses the ButtonBack variable and the "Back"
                                // name but points to the insert action with the InsertNew title.
                                ButtonBack = PageLinks.Items.Add("Back", ComponentType.ButtonAction, HtmlButtonType.Button);
                                ButtonBack.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                                ButtonBack.Title = new AdvObjectPart(User.Title(Titles.InsertNew));
                                ButtonBack.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                                // Here the page path is written out in full instead of being built
                                // from BaseUrl like the other pages.
                                return UltraPage.ShowPage(User, RunOption, "/admin/studio/Developer/list/",
                                    User.Title(Titles.StudioDevelop),
                                    ElementCompiler.Compile(User, RunOption, GridPage, RunOption.DrawOption, BaseDetail.GetList()), "Developer", "", "", PageLinks, BaseDetail);
                            }
                        }
                    }
                }
            }
        }
    }
}
