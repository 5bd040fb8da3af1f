/// <summary>
/// Runs an admin screen for program constitution permission items. Each request is routed by its
/// action type to one of these: a paged grid listing, insert and edit forms, a save handler, a
/// two-step delete, a rules grid, or an object autocomplete search. Every link, form action and
/// grid event is built from the shared BaseUrl, so the pages it produces post back into Draw and
/// are routed again. The form builders (DetailItem, DeleteDetailItem) only render fields. The page
/// methods wrap them with a back-link finder and UltraPage.ShowPage. Deletion takes two requests:
/// the first shows a read-only form carrying a hidden Confirm field, and the second, which carries
/// it, removes the record and reloads the program's permissions.
/// </summary>
internal static class ManageProgramConstitution
{
    #region Variable
    /// <summary>
    /// Route prefix shared by every method here. Code.GetActionType receives it to work out the
    /// action, and all generated URLs start from it, so changing it moves the whole screen at once.
    /// </summary>
    static string BaseUrl = "/admin/studio/Permission/program/Constitution/";
    #endregion

    #region Drawing Method
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {


        // Parsed before dispatch, but only the default listing uses it. TryParse leaves 0 when the
        // value is missing or not numeric, so "abc" lists the items of permission "0".
        int ApplicationPermissionId = 0;
        if (BaseDetail["ApplicationPermissionId"] != null)
            int.TryParse(BaseDetail["ApplicationPermissionId"].ToString(), out ApplicationPermissionId);
        // The action string comes from Code.GetActionType given the user, run option, request
        // parameters and BaseUrl. Any value not matched below, including the plain listing path,
        // falls to the default branch.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "save": return SavePermissionItem(User, RunOption, BaseDetail);
            case "insert": return EnterPermissionItem(User, RunOption, BaseDetail);
            case "edit": return EditPermissionItem(User, RunOption, BaseDetail);
            case "delete": return DeletePermissionItem(User, RunOption, BaseDetail);
            // Serves the ObjectId autocomplete, whose Action in DetailItem points at BaseUrl +
            // "/object/". It returns raw JSON rather than a page.
            case "object": return SearchObject(User, RunOption, BaseDetail);
            case "rules": return ShowPermissionRule(User, RunOption, BaseDetail);
            default:
                ActionResult Result = new ActionResult(ResultType.OK);

                // Missing or unparsable pages stay 0. Both 0 and 1 show the first page, because a
                // start row is only set when Page is above 1.
                int Page = 0;
                if (BaseDetail["Page"] != null)
                    int.TryParse(BaseDetail["Page"].ToString(), out Page);

                // Rows are loaded for one application permission and one page. The page is built
                // and returned inside this using, so Data is disposed only after the grid has been
                // compiled.
                using (AdvData Data = ProgramConstitutionHandler.LoadsPaging(User, RunOption, ApplicationPermissionId.ToString(), Page))
                {
                    if (!Data.Empty())
                    {

                        // The column set is rebuilt for each request and handed to the grid below.
                        // The Edit and Delete columns are added only when the current access
                        // allows them.
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {

                            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                            // A template expression, not a stored field: the element compiler
                            // evaluates it per row to give a running row number.
                            Item.Value = new ActionResult("[inc(_Index)]");
                            Item.ItemMinWidth = 50;
                            Item.ItemWidth = 35;
                            Item.Class.Append(PlatformClass.AlignCenter);


                            Item = Items.Add("ItemActive", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                            Item.ItemMinWidth = 50;
                            Item.ItemWidth = 35;

                            Item = Items.Add("ObjectTitle", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Object));
                            Item.ItemMinWidth = 100;
                            Item.ItemWidth = 150;

                            Item = Items.Add("CanView", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.View));
                            Item.ItemMinWidth = 100;
                            Item.ItemWidth = 75;

                            Item = Items.Add("CanInsert", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
                            Item.ItemMinWidth = 100;
                            Item.ItemWidth = 75;

                            Item = Items.Add("CanEdit", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                            Item.ItemMinWidth = 100;
                            Item.ItemWidth = 75;

                            Item = Items.Add("CanDelete", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            Item.ItemMinWidth = 100;
                            Item.ItemWidth = 75;

                            Item = Items.Add("Rule", ComponentType.Buttom, HtmlButtonType.Text);
                            Item.ItemMinWidth = 35;
                            Item.ItemWidth = 35;
                            // [PermissionItemId] is a per-row placeholder filled when the grid is
                            // compiled, so each row links to its own rules view.
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/?PermissionItemId=[PermissionItemId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Rules));
                            Item.Image = User.CreateIcon(RunOption, "/object/Rules.png");
                            Item.AddAttribute(ItemAttribute.ImageType, Ultra_Type.png);
                            Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                            Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);

                            // Without edit access the column is not added at all, so those users
                            // see no edit link.
                            if (RunOption.Access.CanEdit == true)
                            {
                                Item = Items.Add("Edit", ComponentType.Buttom, HtmlButtonType.Text);
                                Item.ItemMinWidth = 35;
                                Item.ItemWidth = 35;
                                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?PermissionItemId=[PermissionItemId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                                Item.AddAttribute(ItemAttribute.ImageType, Ultra_Type.png);
                                Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                                Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                            }


                            // Hiding the column is not the only guard: DeletePermissionItem checks
                            // delete access again itself.
                            if (RunOption.Access.CanDelete == true)
                            {
                                Item = Items.Add("Delete", ComponentType.Buttom, HtmlButtonType.Text);
                                Item.ItemMinWidth = 35;
                                Item.ItemWidth = 35;
                                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?PermissionItemId=[PermissionItemId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                                Item.AddAttribute(ItemAttribute.ImageType, Ultra_Type.png);
                                Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                                Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                            }

                            using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                ObjectItem.AddAttribute(ItemAttribute.Sort, true);
                                ObjectItem.AddEvent(ItemEvent.ChangeClientUrl, BaseUrl);
                                // Caps the rows per page at Application.MaxRowCount, the same
                                // figure used for the start offset.
                                ObjectItem.AddAttribute(ItemAttribute.Row, Application.MaxRowCount);
                                // Offset of the first row shown. With MaxRowCount 20 and Page 3
                                // the start row is 20 * 2 = 40. For Page 0 or 1 no start row is
                                // set.
                                if (Page > 1)
                                    ObjectItem.AddAttribute(ItemAttribute.StartRow, Application.MaxRowCount * (Page - 1));
                                // Opening a row navigates to BaseUrl with that row's
                                // PermissionItemId filled in.
                                ObjectItem.AddEvent(ItemEvent.Open, BaseUrl + "/?PermissionItemId=[PermissionItemId]");
                                ObjectItem.Items = Items;
                                ObjectItem.Data = Data;
                                // Result was created as OK, and the compiled grid is appended to
                                // it before the page wrapper is added.
                                Result.Append(ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                            }
                        }
                    }
                    else
                    {
                        // On an empty result a note replaces the grid. The finder below is still
                        // built, so the back and insert links remain.
                        Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.ConstitutionPermissions), User.Message(Messages.NotRecordsFound)));
                    }


                    // Built after both branches, so the listing always ends in ShowPage with the
                    // same navigation.
                    using (AdvObjectItem Item = new AdvObjectItem("PageLinks", ComponentType.Finder))
                    {
                        Item.Items = new AdvObjectItems();
                        AdvObjectItem ElementItem = Item.Items.Add("Back", ComponentType.Buttom, HtmlButtonType.Text);
                        ElementItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        ElementItem.Title = new AdvObjectPart(User.Title(Titles.ConstitutionPermissions));
                        ElementItem.Image = User.CreateIcon(RunOption, "/object/Permission.png");
                        ElementItem = Item.Items.Add("Back", ComponentType.Buttom, HtmlButtonType.Text);
                        // The insert link carries the current ApplicationPermissionId.
                        // EnterPermissionItem passes the request parameters to DetailItem, which
                        // prefills the hidden field from it.
                        ElementItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ApplicationPermissionId=" + ApplicationPermissionId.ToString());
                        ElementItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        ElementItem.Image = User.CreateIcon(RunOption, "/object/insert.png");
                        ElementItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.png);
                        ElementItem.AddAttribute(ItemAttribute.ImageWidth, "0.7");
                        ElementItem.AddAttribute(ItemAttribute.ImageHeight, 0.7);
                        // Wraps the accumulated Result with the title and finder. The return sits
                        // inside the using blocks, so Item and Data are disposed after the page is
                        // built.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Constitution), Result, "Permission", "", "", Item, BaseDetail);
                    }
                }
        }
    }


    /// <summary>
    /// Lists the rules loaded for one constitution id and returns the compiled grid directly,
    /// without ShowPage, so the output is a bare grid with no title or finder.
    /// </summary>
    static ActionResult ShowPermissionRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The id is taken as a string straight from the request parameters and passed to the rule
        // handler.
        string ProgramConstitutionId = BaseDetail["ProgramConstitutionId"].ToString();
        using (AdvData Data = ProgramPermissionRuleHandler.Loads(User, RunOption, ProgramConstitutionId))
        {
            using (AdvObjectItems Items = new AdvObjectItems())
            {

                AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemMinWidth = 50;
                Item.ItemWidth = 35;
                Item.Class.Append(PlatformClass.AlignCenter);


                Item = Items.Add("RuleActive", ComponentType.CheckBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                Item.ItemMinWidth = 50;
                Item.ItemWidth = 35;

                Item = Items.Add("RuleName", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                Item.ItemMinWidth = 100;
                Item.ItemWidth = 150;
                // RuleName and RuleNote set ItemIsCompiled to false, while the other columns keep
                // the default.
                Item.ItemIsCompiled = false;


                Item = Items.Add("RuleType", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                Item.ItemMinWidth = 100;
                Item.ItemWidth = 75;

                Item = Items.Add("RuleNote", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                Item.ItemMinWidth = 100;
                Item.ItemWidth = 75;
                Item.ItemIsCompiled = false;

                using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    ObjectItem.AddAttribute(ItemAttribute.Sort, true);
                    // No StartRow or ChangeClientUrl is set, so unlike the listing this grid has
                    // no page offset.
                    ObjectItem.AddAttribute(ItemAttribute.Row, Application.MaxRowCount);
                    ObjectItem.Items = Items;
                    ObjectItem.Data = Data;
                    return ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }


    #endregion
    #region Database Method

    /// <summary>
    /// Accepts two posting shapes. One is a grid row whose flag fields carry an Index suffix; the
    /// other is the detail form with plain field names. Both must supply ApplicationPermissionId
    /// and ObjectId before anything else is read.
    /// </summary>
    static ActionResult SavePermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionMessage Message;
        // On this first failure a warning notice is returned with the ParamsNull text followed by
        // the names from Message.Note. Nothing is logged here, unlike the checks further down.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { nameof(ProgramConstitution.ApplicationPermissionId), nameof(ProgramConstitution.ObjectId) }, out Message))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.ParamsNull) + Message.Note.ToString());

        SqlResult Result;
        // With Index present, each flag is read from a suffixed name. For Index "3" the view flag
        // comes from "CanView_3", and so on for the others.
        if (BaseDetail["Index"] != null)
        {
            // A fresh object collects only the fields of this one row, so the save is built from
            // Detail rather than from the whole request.
            using (JsonList Detail = new JsonObject())
            {
                string Index = BaseDetail["Index"].ToString();

                // Left out when blank, so a post without an id builds the ProgramConstitution with
                // no id field at all.
                if (!BaseDetail.IsNullOrEmpty("ProgramConstitutionId"))
                    Detail.Add("ProgramConstitutionId", BaseDetail["ProgramConstitutionId"].ToString());

                Detail.Add(nameof(ProgramConstitution.ApplicationPermissionId), BaseDetail["ApplicationPermissionId"].ToString());

                Detail.Add(nameof(ProgramConstitution.ObjectId), BaseDetail["ObjectId"].ToString());



                // Each flag is copied only if it was posted. A flag that is absent stays out of
                // Detail, and the check below then rejects the save.
                if (BaseDetail["CanView_" + Index] != null)
                    Detail.Add(nameof(ProgramConstitution.CanView), BaseDetail["CanView_" + Index].ToString());

                if (BaseDetail["CanInsert_" + Index] != null)
                    Detail.Add(nameof(ProgramConstitution.CanInsert), BaseDetail["CanInsert_" + Index].ToString());

                if (BaseDetail["CanEdit_" + Index] != null)
                    Detail.Add(nameof(ProgramConstitution.CanEdit), BaseDetail["CanEdit_" + Index].ToString());

                if (BaseDetail["CanDelete_" + Index] != null)
                    Detail.Add(nameof(ProgramConstitution.CanDelete), BaseDetail["CanDelete_" + Index].ToString());

                // Requires all six fields on the built Detail. On failure the problem is logged
                // through Savelog with BadRequest before the error notice is returned.
                if (!Application.CheckParam(Detail, new string[] { nameof(ProgramConstitution.ApplicationPermissionId), nameof(ProgramConstitution.ObjectId), nameof(ProgramConstitution.CanView), nameof(ProgramConstitution.CanInsert), nameof(ProgramConstitution.CanEdit), nameof(ProgramConstitution.CanDelete) }, out Message))
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.BadRequest, Titles.Constitution, Messages.ParamsNull, Message.Note.ToString());
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), Message.Note.ToString());
                }

                // Only reached when Detail passed the check. The handler receives a
                // ProgramConstitution built from this row's fields.
                Result = ProgramConstitutionHandler.Save(User, RunOption, new ProgramConstitution(User, RunOption, Detail));
            }
        }
        else
        {

            // Without Index, the whole parameter list must hold the ids and all four flags under
            // their plain names, as DetailItem posts them.
            if (!Application.CheckParam(BaseDetail.GetList(), new string[] { nameof(ProgramConstitution.ApplicationPermissionId), nameof(ProgramConstitution.ObjectId), nameof(ProgramConstitution.CanView), nameof(ProgramConstitution.CanInsert), nameof(ProgramConstitution.CanEdit), nameof(ProgramConstitution.CanDelete) }, out Message))
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.BadRequest, Titles.Constitution, Messages.ParamsNull, Message.Note.ToString());
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), Message.Note.ToString());
            }


            // The entity is built from the full request list, so any extra posted fields are
            // passed to the constructor too.
            Result = ProgramConstitutionHandler.Save(User, RunOption, new ProgramConstitution(User, RunOption, BaseDetail.GetList()));
        }


        // On success a fixed success notice is shown. Otherwise the notice title comes from
        // Code.Message for the result type, and the handler's note is the body.
        if (Result.ResultType == ResultType.OK)
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.OperationSuccess));

        return JavaScript.ShowNotice(LogType.Error, User.Message(Code.Message(Result.ResultType)), Result.Note);

    }

    #endregion
    #region  Item Method
    /// <summary>
    /// Builds the insert and edit form from a JsonList. Each field is filled only if its key
    /// exists, so an empty list gives a blank insert form. The form posts to BaseUrl, and its save
    /// button uses "/save/" so that Draw reaches SavePermissionItem.
    /// </summary>
    static ActionResult DetailItem(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.Class.Append(PlatformClass.FormAlignCenter);

            AdvObjectItem ElementItem = Item.Items.Add("ProgramConstitutionId", ComponentType.Hidden);
            // Empty on insert and set on edit. Posting it back is what lets SavePermissionItem
            // pass the id to the handler.
            if (BaseDetail["ProgramConstitutionId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ProgramConstitutionId"].ToString());

            ElementItem = Item.Items.Add("ApplicationPermissionId", ComponentType.Hidden);
            if (BaseDetail["ApplicationPermissionId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ApplicationPermissionId"].ToString());
            // Marked required because SavePermissionItem refuses any post without it.
            ElementItem.ItemIsRequired = true;

            ElementItem = Item.Items.Add("PermissionActive", ComponentType.CheckBox);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["PermissionActive"] != null) ElementItem.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());


            // Lookups go to SearchObject, whose JSON maps "id" to ObjectId, so the chosen object
            // is posted under the ObjectId name that Save checks.
            ElementItem = Item.Items.Add("ObjectId", ComponentType.AutoComplete);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Object));
            ElementItem.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
            if (BaseDetail["ObjectId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ObjectId"].ToString());
            ElementItem.ItemIsRequired = true;

            ElementItem = Item.Items.Add("ConstitutionCode", ComponentType.TextBox);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["ConstitutionCode"] != null) ElementItem.Value = new ActionResult(BaseDetail["ConstitutionCode"].ToString());

            // The flags use plain names with no Index suffix, so a post from this form takes
            // Save's non-Index branch.
            ElementItem = Item.Items.Add("CanView", ComponentType.CheckBox, HtmlCheckBoxType.Image);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.CanRead));
            if (BaseDetail["CanView"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanView"].ToString());


            ElementItem = Item.Items.Add("CanEdit", ComponentType.CheckBox, HtmlCheckBoxType.Image);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.CanEdit));
            if (BaseDetail["CanEdit"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanEdit"].ToString());


            ElementItem = Item.Items.Add("CanDelete", ComponentType.CheckBox, HtmlCheckBoxType.Image);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.CanDelete));
            if (BaseDetail["CanDelete"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanDelete"].ToString());


            ElementItem = Item.Items.Add("CanInsert", ComponentType.CheckBox, HtmlCheckBoxType.Image);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.CanInsert));
            if (BaseDetail["CanInsert"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanInsert"].ToString());

            // An empty group box with no title or value set.
            ElementItem = Item.Items.Add("PermissionRule", ComponentType.GroupBox);

            ElementItem = Item.Items.Add("Save", ComponentType.Buttom, HtmlButtonType.Submit);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            ElementItem.Action = new ActionResult("/save/");
            ElementItem.Class.Append(PlatformClass.FormButton);
            ElementItem.Class.Append("sp-btn-save");
            ElementItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.ok);
            // The save response is directed at the divMessage group box added as the form's last
            // element.
            ElementItem.AddAttribute(ItemAttribute.TargetId, "divMessage");

            ElementItem = Item.Items.Add("divMessage", ComponentType.GroupBox);
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }


    }
    #endregion
    #region Enter Item
    /// <summary>
    /// Insert page. The request parameters are handed to DetailItem as the detail source, so values
    /// in the query string, such as ApplicationPermissionId from the listing's insert link, prefill
    /// the form.
    /// </summary>
    static ActionResult EnterPermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("PageLinks", ComponentType.Finder))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem ElementItem = Item.Items.Add("Back", ComponentType.Buttom, HtmlButtonType.Text);
            ElementItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementItem.Image = User.CreateIcon(RunOption, "/object/Back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), DetailItem(User, RunOption, BaseDetail.GetList()), "Permission", "", "", Item, BaseDetail);
        }
    }
    #endregion
    #region Edit Item
    /// <summary>
    /// Edit page. It loads one record by ProgramConstitutionId and fills the form from its first
    /// row. When no row is found, a not-found note takes the form's place inside the same page
    /// frame.
    /// </summary>
    static ActionResult EditPermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.ClientConnection))
        {
            using (AdvData Data = ProgramConstitutionHandler.Load(User, RunOption, BaseDetail["ProgramConstitutionId"].ToString()))
            {
                ActionResult Result;
                // Read advances to the first row, and RowToDetail turns that row into the JsonList
                // that DetailItem expects.
                if (Data.Read())
                    Result = DetailItem(User, RunOption, Data.RowToDetail());
                else
                    Result = UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Constitution), User.Message(Messages.EditRecordNotFound), "", "", "");

                using (AdvObjectItem Item = new AdvObjectItem("PageLinks", ComponentType.Finder))
                {
                    Item.Items = new AdvObjectItems();
                    AdvObjectItem ElementItem = Item.Items.Add("Back", ComponentType.Buttom, HtmlButtonType.Text);
                    ElementItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    ElementItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ElementItem.Image = User.CreateIcon(RunOption, "/object/Back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), Result, "Permission", "", "", Item, BaseDetail);
                }
            }
        }
    }
    #endregion
    #region Delete Item
    /// <summary>
    /// Confirmation form for a delete. The record's values are shown as labels rather than inputs,
    /// and its hidden ids go back with the submit.
    /// </summary>
    static ActionResult DeleteDetailItem(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.Class.Append(PlatformClass.FormAlignCenter);

            AdvObjectItem ElementItem = Item.Items.Add("ProgramConstitutionId", ComponentType.Hidden);
            if (BaseDetail["ProgramConstitutionId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ProgramConstitutionId"].ToString());

            ElementItem = Item.Items.Add("ApplicationPermissionId", ComponentType.Hidden);
            if (BaseDetail["ApplicationPermissionId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ApplicationPermissionId"].ToString());

            ElementItem = Item.Items.Add("Confirm", ComponentType.Hidden);
            // Its presence is what DeletePermissionItem tests; the value itself is never read
            // there. So the second post skips the confirmation step and deletes.
            ElementItem.Value = new ActionResult("true");

            ElementItem = Item.Items.Add("PermissionActive", ComponentType.Label);
            if (BaseDetail["PermissionActive"] != null) ElementItem.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());

            ElementItem = Item.Items.Add("ObjectId", ComponentType.Label);
            if (BaseDetail["ObjectId"] != null) ElementItem.Value = new ActionResult(BaseDetail["ObjectId"].ToString());

            ElementItem = Item.Items.Add("CanView", ComponentType.Label);
            if (BaseDetail["CanView"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanView"].ToString());

            ElementItem = Item.Items.Add("CanEdit", ComponentType.Label);
            if (BaseDetail["CanEdit"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanEdit"].ToString());

            ElementItem = Item.Items.Add("CanDelete", ComponentType.Label);
            if (BaseDetail["CanDelete"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanDelete"].ToString());

            ElementItem = Item.Items.Add("CanInsert", ComponentType.Label);
            if (BaseDetail["CanInsert"] != null) ElementItem.Value = new ActionResult(BaseDetail["CanInsert"].ToString());

            ElementItem = Item.Items.Add("PermissionRule", ComponentType.Label);

            ElementItem = Item.Items.Add("Delete", ComponentType.Buttom, HtmlButtonType.Submit);
            ElementItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            ElementItem.Action = new ActionResult("/Delete/");
            ElementItem.Class.Append(PlatformClass.FormButton);
            ElementItem.Class.Append("sp-btn-delete");
            // As in the save form, the response of the submit is placed in the divMessage group
            // box added last.
            ElementItem.AddAttribute(ItemAttribute.TargetId, "divMessage");
            ElementItem.AddAttribute(ItemAttribute.ImageType, Ultra_Type.ok);

            ElementItem = Item.Items.Add("divMessage", ComponentType.GroupBox);
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }


    }

    /// <summary>
    /// Delete flow in fixed order: access check, then id check, then the HasObject check, then
    /// either the confirmation page (no Confirm) or the actual delete (Confirm present).
    /// </summary>
    static ActionResult DeletePermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Checked before any parameter is read, so users without delete access get a note and
        // nothing is loaded.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.ConstitutionPermissions), User.Message(Messages.YouDoNotHaveACCESSPermission));

        string ProgramConstitutionId = "";
        if (BaseDetail["ProgramConstitutionId"] != null)
            ProgramConstitutionId = BaseDetail["ProgramConstitutionId"].ToString();

        // A missing key and an empty value both end here with a NoRows warning through ShowProlog.
        if (string.IsNullOrEmpty(ProgramConstitutionId))
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NoRows, "DeletePermission", "Error", "Cannot find Permission");
        }

        // A true result from HasObject (no live constitution has the id) stops the delete here, before the confirmation form is
        // shown and before anything is removed.
        if (ProgramConstitutionHandler.HasObject(User, RunOption, ProgramConstitutionId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Delete), "Can not Delete Permission because Exist Object");
        }


        // First request: the record is loaded and shown for confirmation, and nothing is removed
        // yet.
        if (BaseDetail["Confirm"] == null)
        {
            // ToDetailByRead gives an empty list when the record is not found. That case is
            // reported the same way as a missing id.
            using (JsonList Detail = ProgramConstitutionHandler.Load(User, RunOption, ProgramConstitutionId).ToDetailByRead())
            {
                if (Detail.Count == 0)
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NoRows, "DeletePermission", "Error", "Cannot find Permission");


                // The form's hidden fields come from the loaded record, not from the request, so
                // the confirming post carries the stored ids.
                ActionResult Data = DeleteDetailItem(User, RunOption, Detail);


                using (AdvObjectItem Item = new AdvObjectItem("PageLinks", ComponentType.Finder))
                {
                    Item.Items = new AdvObjectItems();
                    AdvObjectItem ElementItem = Item.Items.Add("Back", ComponentType.Buttom, HtmlButtonType.Text);
                    ElementItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    ElementItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ElementItem.Image = User.CreateIcon(RunOption, "/object/Back.png");

                    // The page title joins the Delete title and the record's ItemName with a
                    // space.
                    string Title = User.Title(Titles.Delete) + " " + Detail["ItemName"].ToString();

                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", Title, Data, "Program", "", "", Item, BaseDetail);
                }
            }
        }

        // Reached only on the confirming request, after all earlier checks have passed.
        SqlResult Result = ProgramConstitutionHandler.Delete(User, RunOption, ProgramConstitutionId);
        // After a successful delete the current program's permissions are rebuilt through
        // InitialPermission. The response is then a success notice with a script that navigates to
        // the parent of BaseUrl.
        if (Result.ResultType == ResultType.OK)
        {
            ((ProgramInfo)User.Program(RunOption)).InitialPermission(User, RunOption);
            return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.OperationSuccess), User.Message(Messages.DeleteSuccess), "").Append(JavaScript.ShowPage(UltraUrl.ParentUrl(BaseUrl), ""));
        }

        // Any result other than OK gives the same generic delete error; the handler's note is not
        // shown.
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorDelete), "");
    }


    #endregion
    #region Search
    /// <summary>
    /// Answers the ObjectId autocomplete with a JSON array. An empty array is returned when there
    /// is no search term or no match.
    /// </summary>
    static ActionResult SearchObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Themes are turned off so the response is the bare JSON rather than a themed page.
        RunOption.Page.ShowThemes = false;
        string ObjectName = "";
        // ObjectName is preferred and ObjectId is the fallback. A request holding only ObjectId
        // "12" searches for the text "12".
        if (!BaseDetail.IsNull("ObjectName"))
            ObjectName = BaseDetail["ObjectName"].ToString();
        else if (!BaseDetail.IsNull("ObjectId"))
            ObjectName = BaseDetail["ObjectId"].ToString();

        // A blank term returns "[]" without querying the object handler.
        if (!string.IsNullOrEmpty(ObjectName))
        {
            using (AdvData Data = ObjectHandler.Search(User, RunOption, ObjectName))
            {
                if (!Data.Empty())
                {
                    using (JsonList Option = new JsonArray())
                    {
                        // Maps each row to the autocomplete fields. The id comes from ObjectId and
                        // the value from ObjectTitle, and the label template gives, for example,
                        // "Orders-OrderForm" for title Orders and name OrderForm.
                        Option.Add("id", "ObjectId");
                        Option.Add("value", nameof(AdvObject.ObjectTitle));
                        Option.Add("label", "[ObjectTitle]-[ObjectName]");
                        return new ActionResult(JsonCompiler.ToJson(User, RunOption, Data, Option).ToString());
                    }
                }
                // A search that finds no objects returns the same empty array as a blank term.
                return new ActionResult("[]");
            }
        }
        else
            return new ActionResult("[]");
    }

    #endregion
}
