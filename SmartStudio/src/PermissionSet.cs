/*
 * Serves the admin pages for permission sets. Draw reads the action from the request and routes it
 * to the listing, the insert and edit forms, save, a two-step delete, JSON export or script. The
 * listing builds a paged grid of ProgramPermissionSets rows, filtered by parent and program, whose
 * per-row dialog buttons point back into Draw. Insert and edit share one form built by DetailSet,
 * whose Save button posts back as the save action, and SavePermissionSet rejects duplicate names
 * before storing. Save and delete answer with script that shows a notice, reloads the list and
 * closes the dialog.
 */
using System.Text;

internal static class PermissionSet
{
    /// <summary>
    /// Actions that need no set id are handled first. The edit, delete, export and script actions
    /// need a ProgramPermissionSetId that parses as an int.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ProgramPermissionSetId; string ActionType;

        ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (ActionType)
        {
            // An empty action is the plain list URL, so it shows the same grid as "detail".
            case "":
            case "detail": return Show(User, RunOption, BaseDetail);
            case "save": return SavePermissionSet(User, RunOption, BaseDetail);
            case "insert": return EnterPermissionSet(User, RunOption, BaseDetail);
        }

        // IsNullOrEmpty is checked before the indexer is read. A non-numeric id such as "abc"
        // fails TryParse, so this switch is skipped and the BadRequest note below is returned.
        if (!BaseDetail.IsNullOrEmpty("ProgramPermissionSetId") && int.TryParse(BaseDetail["ProgramPermissionSetId"].ToString(), out ProgramPermissionSetId))
            switch (ActionType)
            {
                case "edit": return EditPermissionSet(User, RunOption, BaseDetail, ProgramPermissionSetId);
                case "delete": return DeletePermissionSet(User, RunOption, BaseDetail, ProgramPermissionSetId);
                case "export": return Export(User, RunOption, BaseDetail, ProgramPermissionSetId);
                case "script": return Script(User, RunOption, BaseDetail, ProgramPermissionSetId);

                // Reached only with a valid id and an action that none of the cases above
                // recognised.
                default: return new ActionResult(User.Message(Messages.InvalidAction));
            }

        // Reached when an id-bound action has a missing or non-numeric id, or when an unrecognised
        // action arrives without an id.
        return UltraPage.ShowNote(User, RunOption, ResultType.BadRequest, Titles.Error, Messages.DataInvalidate, new Enum[] { Suggestions.PageReLoad });
    }

    /// <summary>
    /// Defines the grid columns and buttons, then queries one page of non-deleted sets for the
    /// requested parent and the current program. The grid, or a no-records note, is wrapped in the
    /// standard page with Back and Insert links.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ParentId;

        ParentId = 0;

        // A missing or non-numeric ParentId leaves 0, because TryParse writes 0 on failure, so the
        // sets whose ParentId is 0 are listed.
        if (BaseDetail["ParentId"] != null) int.TryParse(BaseDetail["ParentId"].ToString(), out ParentId);

        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Item;

            #region Initial Items Setting

            Item = Items.Add("Row", ComponentType.Label);
            Item.Title = User.Title(Titles.RowNo);
            Item.Value = "[inc(_Index)]";
            Item.MinWidth = 50;
            Item.Width = 35;

            Item = Items.Add("SetActive", ComponentType.Input_CheckBox);
            Item.Title = User.Title(Titles.Active);
            Item.MinWidth = 50;
            Item.Width = 35;

            Item = Items.Add("SetName", ComponentType.Label);
            Item.Title = User.Title(Titles.SetName);
            Item.MinWidth = 100;
            Item.Width = 150;
            Item.IsCompiled = false;
            Item.Class.Append("sp-html");

            Item = Items.Add("SetTitle", ComponentType.Label);
            Item.Title = User.Title(Titles.SetTitle);
            Item.MinWidth = 100;
            Item.Width = 150;
            Item.IsCompiled = false;

            Item = Items.Add("Detail", ComponentType.Button_DialogLink);
            Item.Title = User.Title(Titles.Details);
            Item.MinWidth = 35;
            Item.Width = 35;
            // The Details link targets this page's detail action with ParentId set to the row's
            // own id, so it lists the sets whose parent is that row.
            Item.AddAttribute(ItemAttribute.Href, "/admin/studio/Permission/set/Detail/?ParentId=[ProgramPermissionSetId]");
            Item.Image = new AdvObjectImage("Edit.png");

            // Edit and Delete are offered only when the run option grants that access.
            // SavePermissionSet and DeletePermissionSet check the same flags again when the
            // request arrives.
            if (RunOption.Access.CanEdit == true)
            {
                Item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Link);
                Item.MinWidth = 35;
                Item.Width = 35;
                // The [ProgramPermissionSetId] token names a column of the queried rows, so each
                // row's button carries its own set id into Draw's edit case.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramPermissionSetId=[ProgramPermissionSetId]");
                Item.Title = User.Title(Titles.Edit);
                Item.Image = new AdvObjectImage("Edit.png");
                Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Width, 0.8);
                Item.AddAttribute(ItemAttribute.Height, 0.8);
            }

            if (RunOption.Access.CanDelete == true)
            {
                Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
                Item.MinWidth = 35;
                Item.Width = 35;
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramPermissionSetId=[ProgramPermissionSetId]");
                Item.Title = User.Title(Titles.Delete);
                Item.Image = new AdvObjectImage("Delete.png");
                Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Width, 0.8);
                Item.AddAttribute(ItemAttribute.Height, 0.8);
            }

            // Export and Script are added whatever the access flags are.
            Item = Items.Add("Export", ComponentType.Button, HtmlButtonType.Link);
            Item.MinWidth = 35;
            Item.Width = 35;
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ProgramPermissionSetId=[ProgramPermissionSetId]");
            Item.Title = User.Title(Titles.Export);
            Item.Image = new AdvObjectImage("Export.png");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.8);

            Item = Items.Add("Script", ComponentType.Button, HtmlButtonType.Link);
            Item.MinWidth = 35;
            Item.Width = 35;
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Script/?ProgramPermissionSetId=[ProgramPermissionSetId]");
            Item.Title = User.Title(Titles.Script);
            Item.Image = new AdvObjectImage("Script.png");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            Item.AddAttribute(ItemAttribute.Width, 0.8);
            Item.AddAttribute(ItemAttribute.Height, 0.8);
            #endregion

            int Page = 0;

            if (BaseDetail["Page"] != null) int.TryParse(BaseDetail["Page"].ToString(), out Page);

            // Each fragment is appended straight after "(Deleted=0)", so it must start with "and".
            // For ParentId 5 in program 3 the query reads where
            // (Deleted=0)and(ParentId=5)and(ProgramId=3) Order by SetOrder.
            StringBuilder Filter = new StringBuilder("and(ParentId=" + ParentId.ToString() + ")");

            // A ProgramId of 0 adds no program condition, so sets of every program are listed.
            if (User.Program(RunOption).ProgramId != 0) Filter.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");

            ActionResult Result = new ActionResult();

            using (SqlOption SqlOption = new SqlOption(SqlSource.ProgramDatabase))
            {
                // The requested Page and Application.MaxRowCount go to SqlPaging, and the grid is
                // given the same row limit through MaxRow below.
                using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
                {
                    using (AdvData ItemData = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging,
                                                                  "Select * From ProgramPermissionSets where (Deleted=0)" + Filter + " Order by SetOrder"))
                    {
                        if (!ItemData.Empty())
                        {
                            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                Grid.AddAttribute(ItemAttribute.AutoWidth, true); 
                                // The page event points at BaseUrl, so a paging request comes back
                                // through Draw's empty-action case to this list.
                                Grid.AddEvent(ItemEvent.Page, BaseUrl);
                                Grid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                                // Offsets the row numbering past the earlier pages. With a
                                // MaxRowCount of 20 on page 3 the offset is 20 * 2 = 40; pages 0
                                // and 1 add no offset.
                                if (Page > 1) Grid.AddAttribute(ItemAttribute.RowNo, Application.MaxRowCount * (Page - 1));
                                Grid.AddEvent(ItemEvent.Row, "/admin/studio/Permission/set/?ProgramPermissionSetId=[ProgramPermissionSetId]");
                                Grid.Items = Items;
                                Grid.Data = ItemData;

                                Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail));
                            }
                        }
                        else
                        {
                            // An empty result still returns the full page with its links, with a
                            // record-not-found note in place of the grid.
                            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.ItemNoFound, User.Title(Titles.Guide), User.Message(Messages.RecordNoFound)));
                        }
                    }
                }
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Item.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/");
                Item.Title = User.Title(Titles.Back);
                Item.Image = new AdvObjectImage("Back.png");

                // The Insert link carries the current ParentId in its query string, so
                // EnterPermissionSet can pre-fill the new set's hidden ParentId.
                Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                Item.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/set/insert/?ParentId=" + ParentId.ToString());
                Item.Title = User.Title(Titles.Insert);
                Item.Image = new AdvObjectImage("insert.png");
                Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
                Item.AddAttribute(ItemAttribute.Width, "0.7");
                Item.AddAttribute(ItemAttribute.Height, "0.6");

                // ShowPage is called inside the PageLinks using block, so the links are not yet
                // disposed while the page is built.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/Permission/", User.Title(Titles.Permission_Set), Result, "Permission", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Handles the form posted by DetailSet for both insert and edit. Whether
    /// ProgramPermissionSetId is filled decides which access flag applies and whether the duplicate
    /// check excludes the current row.
    /// </summary>
    private static ActionResult SavePermissionSet(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionMessage Message;

        // An empty ProgramPermissionSetId means a new set and needs CanInsert. A filled one means
        // an edit and needs CanEdit.
        if ((BaseDetail.IsNullOrEmpty("ProgramPermissionSetId") ? RunOption.Access.CanInsert : RunOption.Access.CanEdit) != true) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongRequest), User.Message(Messages.AccessDenied));

        // Checks the three fields that the duplicate query reads, before their indexers are used.
        // The full field list is checked only after the duplicate test.
        if (!Application.CheckParam(BaseDetail, new string[] { "SetName", "ProgramId", "ParentId" }, out Message)) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongRequest), User.Message(Messages.BadRequest), Message.Note.ToString());

        // SetName must be non-empty. A blank name gets a warning rather than an error.
        if (BaseDetail.IsNullOrEmpty("SetName")) return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.EmptyField));

        // The name is lowercased and passed through Code.Quote before it is placed in the query.
        StringBuilder Filter = new StringBuilder("and(SetName=" + Code.Quote(BaseDetail["SetName"].ToString().ToLower(), "'") + ")");

        // The program condition is added only for a numeric ProgramId other than -1. An empty,
        // non-numeric or -1 value checks the name across all programs.
        if (BaseDetail["ProgramId"].ToString() != "" && BaseDetail["ProgramId"].ToString() != "-1" && int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId)) Filter.Append("and(ProgramId=" + ProgramId.ToString() + ")");

        // When editing, the set's own row is excluded, so re-saving an unchanged name is not
        // reported as a duplicate. For example, editing set 7 in program 3 adds
        // and(ProgramId=3)and(ProgramPermissionSetId<>7).
        if (!BaseDetail.IsNullOrEmpty("ProgramPermissionSetId") && int.TryParse(BaseDetail["ProgramPermissionSetId"].ToString(), out int CurrentSetId)) Filter.Append("and(ProgramPermissionSetId<>" + CurrentSetId.ToString() + ")");

        using (SqlOption SqlOption = new SqlOption(SqlSource.ProgramDatabase))
        {
            using (AdvData Item = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ProgramPermissionSets where (Deleted=0)" + Filter.ToString()))
            {
                // Any other non-deleted row with the same name stops the save before anything is
                // written.
                if (!Item.Empty()) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongRequest), User.Title(Titles.PermissionSetIsDuplicated));
            }
        }

        if (!Application.CheckParam(BaseDetail, new string[] { "ProgramId", "ParentId", "SetName", "SetTitle", "SetActive", "SetOrder" }, out Message)) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongRequest), User.Message(Messages.BadRequest) + Message.Note.ToString());

        // The new ProgramPermissionSet is built from the posted fields. Any ResultType other than
        // Successful shows the handler's message as a warning.
        SqlResult DeleteResult = ProgramPermissionSetHandler.Save(User, RunOption, new ProgramPermissionSet(BaseDetail));

        if (DeleteResult.ResultType == ResultType.Successful)
        {
            string NewUrl = "";
            // A non-zero ParentId sends the reload back to that parent's list. For example,
            // ParentId 5 reloads "/admin/studio/Permission/Set/?ParentId=5", while 0 or a missing
            // value reloads the list with no query.
            if (BaseDetail["ParentId"] != null && BaseDetail["ParentId"].ToString() != "0") NewUrl = "?ParentId=" + BaseDetail["ParentId"].ToString();
            // The returned script shows the notice, reloads the list page, and then closes the
            // dialog that held the form.
            return JavaScript.ShowNotice(LogType.Successful, User.Message(DeleteResult.Message), User.Message(DeleteResult.Message)).Append(JavaScript.ShowPage("/admin/studio/Permission/Set/" + NewUrl)).Append(JavaScript.CloseDialog());
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(DeleteResult.Message));
    }

    /// <summary>
    /// Builds the form shared by insert and edit. BaseDetail holds the request's details on insert
    /// and the stored row on edit, and the hidden fields carry the id, program and parent back to
    /// SavePermissionSet.
    /// </summary>
    private static ActionResult DetailSet(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        AdvObjectItem Item;

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            // Left empty on insert, which makes SavePermissionSet treat the post as a new set.
            Item = Form.Items.Add("ProgramPermissionSetId", ComponentType.Input_Hidden);
            if (BaseDetail["ProgramPermissionSetId"] != null) Item.Value = BaseDetail["ProgramPermissionSetId"].ToString();

            // When the details have no ProgramId, the current program's id is used. IsRequired
            // makes the field one of the values the form always sends.
            Item = Form.Items.Add("ProgramId", ComponentType.Input_Hidden);
            if (BaseDetail["ProgramId"] != null) Item.Value = BaseDetail["ProgramId"].ToString();
            else Item.Value = User.Program(RunOption).ProgramId.ToString();
            Item.IsRequired = true;

            // ParentId defaults to "0", so a set saved from a form without a parent shows in the
            // list of sets whose ParentId is 0.
            Item = Form.Items.Add("ParentId", ComponentType.Input_Hidden);
            if (BaseDetail["ParentId"] != null) Item.Value = BaseDetail["ParentId"].ToString();
            else Item.Value = "0";

            // SetCode is shown read-only and is not among the fields that SavePermissionSet
            // checks.
            Item = Form.Items.Add("SetCode", ComponentType.Input_Text);
            Item.IsReadOnly = true;
            if (BaseDetail["SetCode"] != null) Item.Value = BaseDetail["SetCode"].ToString();
            Item.Title = User.Title(Titles.SetCode);

            Item = Form.Items.Add("SetActive", ComponentType.Input_CheckBox);
            if (BaseDetail["SetActive"] != null) Item.Value = BaseDetail["SetActive"].ToString();
            Item.Title = User.Title(Titles.Active);

            Item = Form.Items.Add("SetName", ComponentType.Input_Text);
            if (BaseDetail["SetName"] != null) Item.Value = BaseDetail["SetName"].ToString();
            Item.Title = User.Title(Titles.SetName);
            Item.IsRequired = true;
            Item.IsCompiled = false;
            Item.Class.Append("sp-html");
            Item.AddAttribute(ItemAttribute.dir, "English");
            Item.AddAttribute(ItemAttribute.size, 6);

            Item = Form.Items.Add("SetTitle", ComponentType.Input_Text);
            if (BaseDetail["SetTitle"] != null) Item.Value = BaseDetail["SetTitle"].ToString();
            Item.Title = User.Title(Titles.SetTitle);
            Item.AddAttribute(ItemAttribute.size, 6);
            Item.IsCompiled = false;

            Item = Form.Items.Add("SetOrder", ComponentType.Input_Text);
            if (BaseDetail["SetOrder"] != null) Item.Value = BaseDetail["SetOrder"].ToString();
            Item.Title = User.Title(Titles.Order);
            Item.IsRequired = true;

            // Submits to the "/save/" action, which Draw routes to SavePermissionSet. The script
            // it returns is aimed at divMessage, the last element of the form.
            Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Item.Title = User.Title(Titles.Save);
            Item.Action = new ActionResult("/save/");
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Target, "divMessage");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Validation);


            Item = Form.Items.Add("divMessage", ComponentType.Div);

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Loads the non-deleted row with this id and passes it to DetailSet as a DetailList, so the
    /// form opens with the stored values. A missing or deleted row gives a not-found note inside
    /// the same page frame.
    /// </summary>
    private static ActionResult EditPermissionSet(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramPermissionSetId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.ProgramDatabase))
        {
            using (AdvData Item = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionSets where (ProgramPermissionSetId=" + ProgramPermissionSetId.ToString() + ")and(deleted=0)"))
            {
                ActionResult Result;

                if (Item.Read()) Result = DetailSet(User, RunOption, Item.RowToDetail());
                else Result = UltraPage.ShowNote(User, RunOption, ResultType.ItemNoFound, User.Title(Titles.Permission_Set), User.Message(Messages.ItemNoFound));

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Item2 = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    Item2.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/");
                    Item2.Title = User.Title(Titles.Back);
                    Item2.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), Result, "Permission", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Shows the form for a new set. Passing the request details lets a ParentId from the Insert
    /// link's query string pre-fill the hidden field.
    /// </summary>
    private static ActionResult EnterPermissionSet(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            AdvObjectItem Item;

            PageLinks.Items = new AdvObjectItems();

            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            Item.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/");
            Item.Title = User.Title(Titles.Back);
            Item.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), DetailSet(User, RunOption, BaseDetail), "Permission", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Deletes over two requests. Without Confirm it renders a read-only summary form holding a
    /// hidden Confirm value, and submitting that form posts back with Confirm set, which goes
    /// straight to ProgramPermissionSetHandler.Delete. The access check and the child check run on
    /// both requests.
    /// </summary>
    private static ActionResult DeletePermissionSet(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramPermissionSetId)
    {
        if (RunOption.Access.CanDelete != true) return UltraPage.ShowNote(User, RunOption, ResultType.ItemNoFound, User.Title(Titles.Guide), User.Message(Messages.AccessDenied));

        string ChildNo;

        using (SqlOption SqlOption = new SqlOption(SqlSource.ProgramDatabase))
        {
            // Counts the non-deleted ProgramPermissions that belong to this set. The scalar is
            // compared as text, so any count other than "0" blocks the delete.
            ChildNo = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(1)as ACount from ProgramPermissions where (ProgramPermissionSetId=" + ProgramPermissionSetId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString();

            if (ChildNo != "0") return UltraPage.ShowNote(User, RunOption, ResultType.ItemNoFound, User.Title(Titles.Delete), "Can not Delete Permission because Exist Object");
        }

        AdvObjectItem Item;

        // A missing Confirm means the first request. Any non-null Confirm, such as the "true" this
        // form sends, skips to the deletion.
        if (BaseDetail["Confirm"] == null)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.ProgramDatabase))
            {
                using (DetailList FillData = Application.Query.ExecSQL(User, RunOption, SqlOption, "select top 1 * from ProgramPermissionSets where (ProgramPermissionSetId=" + ProgramPermissionSetId.ToString() + ")and(Deleted=0)").ToDetailByRead())
                {
                    // An id with no non-deleted row ends here with an error page instead of an
                    // empty form.
                    if (FillData.Count == 0) return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ObjectNoFound, "DeletePermission", "Error", "Cannot find Permission");

                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Form.Items = new AdvObjectItems();
                        Form.Action = User.CreateUrl(RunOption, BaseUrl);

                        Item = Form.Items.Add("ProgramPermissionSetId", ComponentType.Input_Hidden);
                        if (FillData["ProgramPermissionSetId"] != null) Item.Value = FillData["ProgramPermissionSetId"].ToString();

                        Item = Form.Items.Add("ParentId", ComponentType.Input_Hidden);
                        if (FillData["ParentId"] != null) Item.Value = FillData["ParentId"].ToString();

                        // Posting this value back is what moves the second request past the
                        // confirmation branch.
                        Item = Form.Items.Add("Confirm", ComponentType.Input_Hidden);
                        Item.Value = "true";

                        Item = Form.Items.Add("SetActive", ComponentType.Input_CheckBox);
                        Item.Title = User.Title(Titles.Active);
                        Item.IsReadOnly = true;
                        if (FillData["SetActive"] != null) Item.Value = FillData["SetActive"].ToString();

                        Item = Form.Items.Add("SetOrder", ComponentType.Label);
                        Item.Title = User.Title(Titles.Order);
                        if (FillData["SetOrder"] != null) Item.Value = FillData["SetOrder"].ToString();

                        Item = Form.Items.Add("SetName", ComponentType.Label);
                        Item.Title = User.Title(Titles.SetName);
                        if (FillData["SetName"] != null) Item.Value = FillData["SetName"].ToString();
                        Item.IsCompiled = false;

                        Item = Form.Items.Add("SetTitle", ComponentType.Label);
                        Item.Title = User.Title(Titles.SetTitle);
                        if (FillData["SetTitle"] != null) Item.Value = FillData["SetTitle"].ToString();
                        Item.IsCompiled = false;

                        // Submits to the "/delete/" action, so Draw routes the confirmed post back
                        // to this method. The reply is aimed at divDelete, added next.
                        Item = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                        Item.Title = User.Title(Titles.Delete);
                        Item.Action = new ActionResult("/delete/");
                        Item.Class.Append("sp-btn-delete");
                        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Validation);
                        Item.AddAttribute(ItemAttribute.Target, "divDelete");

                        Item = Form.Items.Add("divDelete", ComponentType.Div);

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            PageLinks.Items = new AdvObjectItems();

                            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            Item.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/");
                            Item.Title = User.Title(Titles.Back);
                            Item.Image = new AdvObjectImage("Back.png");

                            // The page title appends the set's name to the Delete title.
                            return UltraPage.ShowPage(User, RunOption, "/admin/studio/Permission/delete/",
                                                                   User.Title(Titles.Delete) + " " + FillData["SetName"].ToString(),
                                                                   ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail),
                                                                   "Program", "", "", PageLinks,
                                                                   BaseDetail);
                        }
                    }
                }
            }
        }

        // Reached only when Confirm was sent and no child permissions exist.
        SqlResult DeleteResult = ProgramPermissionSetHandler.Delete(User, RunOption, ProgramPermissionSetId);

        if (DeleteResult.ResultType == ResultType.Successful)
        {
            string NewUrl = "";
            // As in SavePermissionSet, a non-zero ParentId sends the reload back to that parent's
            // list.
            if (BaseDetail["ParentId"] != null && BaseDetail["ParentId"].ToString() != "0") NewUrl = "?ParentId=" + BaseDetail["ParentId"].ToString();
            return JavaScript.ShowNotice(LogType.Successful, User.Message(DeleteResult.Message), User.Message(DeleteResult.Message)).Append(JavaScript.ShowPage("/admin/studio/Permission/Set/" + NewUrl)).Append(JavaScript.CloseDialog());
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(DeleteResult.Message));
    }

    /// <summary>
    /// Opens the set and asks ProgramPermissionSetHandler.SaveToJson for its items. The items go
    /// into an unnamed list inside a "Permissions" object, and the JSON text is shown through
    /// BaseStudio.ShowJson.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, DetailList BaseDetail, int programPermissionSetId)
    {
        using (ProgramPermissionSet Object = ProgramPermissionSetHandler.Open(User, RunOption, programPermissionSetId))
        {
            using (Json Json = new Json())
            {
                JsonItem Item, Item2;

                Item = Json.Add("Permissions", "");
                Item.Type = DetailType.Object;
                Item2 = Item.Add("", "");
                Item2.Type = DetailType.List;

                Item2.Items = ProgramPermissionSetHandler.SaveToJson(User, RunOption, Object, out ActionMessage Message).ToArray();

                if (Json != null) return BaseStudio.ShowJson(User, RunOption, Json.ToString(), Titles.Guide, BaseUrl, BaseUrl, BaseDetail);
                else return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "ExportPermission", "Can not Find Object", "");
            }
        }

    }

    /// <summary>
    /// Returns an empty ActionResult for any id.
    /// </summary>
    private static ActionResult Script(AdvUser User, RunOption RunOption, DetailList BaseDetail, int programPermissionSetId)
    {
        return new ActionResult();
    }

    /// <summary>
    /// Base path of these pages. Draw passes it when reading the action, and the form, paging and
    /// button URLs are built from it. Several other links spell out the full path themselves.
    /// </summary>
    private static string BaseUrl = "/admin/studio/Permission/set/";

}
