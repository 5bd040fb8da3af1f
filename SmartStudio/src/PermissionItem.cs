/*
 * Serves the admin pages for the permission items of one program permission. Draw asks
 * Code.GetActionType for the action under BaseUrl and hands the whole request to one handler; with
 * no matching action it shows a paged grid of the items for the ProgramPermissionId in BaseDetail.
 * Insert and edit share the form built by DetailItem, whose Save button posts back to the save
 * action. The grid can also post a single row, and SavePermissionItem tells the two apart by an
 * Index field. Deleting takes two requests: a read-only confirmation form carrying Confirm=true,
 * then the delete. SearchObject answers the form's autocomplete with JSON.
 */
using System;

/// <summary>
/// Holds no state but BaseUrl; every handler gets the user, the run options and the request detail
/// as parameters and returns the built result.
/// </summary>
static class PermissionItem
{
    /// <summary>
    /// Root for every link, form action and grid event built here. Handlers append suffixes such as
    /// /edit/ or /insert/ to it, and UltraUrl.ParentUrl of it is the target of every Back button.
    /// </summary>
    static private string BaseUrl = "/admin/studio/Permission/item/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Stays 0 when the key is missing or not a number, because TryParse writes 0 on failure; a
        // request with ProgramPermissionId=abc lists and inserts under 0. Only the list view and
        // its Insert link use this value.
        int ProgramPermissionId = 0;
        if (BaseDetail["ProgramPermissionId"] != null) int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId);

        // Each named case returns its handler's result at once. Any other action type falls
        // through to the list view in default.
        switch (Code.GetActionType(User, RunOption, BaseDetail, BaseUrl))
        {
            case "save":
                {
                    return SavePermissionItem(User, RunOption, BaseDetail);
                }
            case "insert":
                {
                    return EnterPermissionItem(User, RunOption, BaseDetail);
                }
            case "edit":
                {
                    return EditPermissionItem(User, RunOption, BaseDetail);
                }
            case "delete":
                {
                    return DeletePermissionItem(User, RunOption, BaseDetail);
                }
            case "object":
                {
                    return SearchObject(User, RunOption, BaseDetail);
                }
            case "rules":
                {
                    return ShowPermissionRule(User, RunOption, BaseDetail);
                }
            default:
                {
                    ActionResult rBaseResult = new ActionResult(ResultType.Success);

                    // Parsed like ProgramPermissionId above, so a missing or unreadable Page gives
                    // 0, which the paging below treats the same as page 1.
                    int thisPage = 0;
                    if (BaseDetail["Page"] != null) int.TryParse(BaseDetail["Page"].ToString(), out thisPage);

                    // The table stays open until the grid is compiled, because the grid component
                    // takes it as its Data.
                    using (AdvData Table = ProgramPermissionItemHandler.LoadsPaging(User, RunOption, ProgramPermissionId.ToString(), thisPage))
                    {
                        if (!Table.Empty())
                        {
                            using (AdvObjectItems items = new AdvObjectItems())
                            {
                                // Columns are added in display order. The checkbox keys CanView
                                // through CanDelete are the names SavePermissionItem reads back
                                // with an _Index suffix when a single row is posted.
                                AdvObjectItem aoItem = items.Add("Row", ComponentType.Label);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                                aoItem.Value = new ActionResult("[inc(_Index)]");
                                aoItem.MinWidth = 50;
                                aoItem.Width = 35;

                                aoItem = items.Add("ItemActive", ComponentType.CheckBox);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Active));
                                aoItem.MinWidth = 50;
                                aoItem.Width = 35;

                                aoItem = items.Add("ObjectTitle", ComponentType.Label);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Object));
                                aoItem.MinWidth = 100;
                                aoItem.Width = 150;


                                aoItem = items.Add("CanView", ComponentType.CheckBox);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.View));
                                aoItem.MinWidth = 100;
                                aoItem.Width = 75;

                                aoItem = items.Add("CanInsert", ComponentType.CheckBox);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
                                aoItem.MinWidth = 100;
                                aoItem.Width = 75;

                                aoItem = items.Add("CanEdit", ComponentType.CheckBox);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                                aoItem.MinWidth = 100;
                                aoItem.Width = 75;


                                aoItem = items.Add("CanDelete", ComponentType.CheckBox);
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                aoItem.MinWidth = 100;
                                aoItem.Width = 75;

                                // The Rules button is added to every row whatever the access
                                // flags. Its URL keeps the literal [PermissionItemId] token, which
                                // this code does not fill in.
                                aoItem = items.Add("Rule", ComponentType.Button, HtmlButtonType.Button);
                                aoItem.MinWidth = 35;
                                aoItem.Width = 35;
                                aoItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/?PermissionItemId=[PermissionItemId]");
                                aoItem.Title = new AdvObjectPart(User.Title(Titles.Rules));
                                aoItem.Image = new AdvObjectImage("Rules.png");
                                aoItem.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.BoxShadow.ToString());
                                aoItem.AddAttribute(ItemAttribute.OffsetX, 0.8);
                                aoItem.AddAttribute(ItemAttribute.OffsetY, 0.8);

                                // Edit and Delete columns exist only when the run's access grants
                                // them, so a view-only user gets a grid without those buttons.
                                // DeletePermissionItem repeats the CanDelete check itself.
                                if (RunOption.Access.CanEdit == true)
                                {
                                    aoItem = items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                                    aoItem.MinWidth = 35;
                                    aoItem.Width = 35;
                                    aoItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?PermissionItemId=[PermissionItemId]");
                                    aoItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                                    aoItem.Image = new AdvObjectImage("Edit.png");
                                    aoItem.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.BoxShadow.ToString());
                                    aoItem.AddAttribute(ItemAttribute.OffsetX, 0.8);
                                    aoItem.AddAttribute(ItemAttribute.OffsetY, 0.8);
                                }

                                if (RunOption.Access.CanDelete == true)
                                {
                                    aoItem = items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                                    aoItem.MinWidth = 35;
                                    aoItem.Width = 35;
                                    aoItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?PermissionItemId=[PermissionItemId]");
                                    aoItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                    aoItem.Image = new AdvObjectImage("Delete.png");
                                    aoItem.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.BoxShadow.ToString());
                                    aoItem.AddAttribute(ItemAttribute.OffsetX, 0.8);
                                    aoItem.AddAttribute(ItemAttribute.OffsetY, 0.8);
                                }

                                // Rows can be selected, a completed selection raises an event to
                                // BaseUrl, and a double click goes to BaseUrl with the row's id
                                // token.
                                using (AdvObjectItem component = new AdvObjectItem("Grid", ComponentType.AdvData))
                                {
                                    component.AddAttribute(ItemAttribute.Selectable, true);
                                    component.AddEvent(ItemEvent.ClickSelectComplete, BaseUrl);
                                    component.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);
                                    // Only pages past the first get a start index, so numbering
                                    // carries on across pages: with a page size of 20, page 3
                                    // starts at 20 * (3 - 1) = 40.
                                    if (thisPage > 1) component.AddAttribute(ItemAttribute.Index, Application.MaxRowCount * (thisPage - 1));
                                    component.AddEvent(ItemEvent.DblClick, BaseUrl + "/?PermissionItemId=[PermissionItemId]");
                                    component.Items = items;
                                    component.Data = Table;
                                    rBaseResult.Append(ElementCompiler.Compile(User, RunOption, component, RunOption.DrawOption, BaseDetail));
                                }
                            }
                        }
                        else
                        {
                            // With no rows a note replaces the grid, but the page bar below is
                            // still built, so Insert stays reachable for an empty permission.
                            rBaseResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.Note, User.Title(Titles.Permission), User.Message(Messages.UltraEmpty), "", "", ""));
                        }

                        // Built in both branches. The first button goes back to the parent page
                        // and the second opens the insert form.
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageBar))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            AdvObjectItem lButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            lButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            lButton.Title = new AdvObjectPart(User.Title(Titles.Permission));
                            lButton.Image = new AdvObjectImage("Permission.png");
                            lButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            // Carries the current ProgramPermissionId so the new item is tied to
                            // this permission; EnterPermissionItem passes the request on and
                            // DetailItem puts the id into its hidden field.
                            lButton.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramPermissionId=" + ProgramPermissionId.ToString());
                            lButton.Title = new AdvObjectPart(User.Title(Titles.Insert));
                            lButton.Image = new AdvObjectImage("insert.png");
                            lButton.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.BoxShadow.ToString());
                            lButton.AddAttribute(ItemAttribute.OffsetX, "0.7");
                            lButton.AddAttribute(ItemAttribute.OffsetY, "0.6");
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.PermissionItemEditer), rBaseResult, "Permission", "", "", PageLinks, BaseDetail);
                        }
                    }

                }
        }
    }

    /// <summary>
    /// Returns the compiled rule grid alone, with no ShowPage wrapper, page bar or start index,
    /// unlike the list view.
    /// </summary>
    private static ActionResult ShowPermissionRule(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The item id is passed to the rule handler as text, without parsing.
        string ProgramPermissionItemId = BaseDetail["ProgramPermissionItemId"].ToString();

        using (AdvData RuleTable = ProgramPermissionRuleHandler.Loads(User, RunOption, ProgramPermissionItemId))
        {
            using (AdvObjectItems items = new AdvObjectItems())
            {
                AdvObjectItem aoItem = items.Add("Row", ComponentType.Label);
                aoItem.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                aoItem.Value = new ActionResult("[inc(_Index)]");
                aoItem.MinWidth = 50;
                aoItem.Width = 35;

                aoItem = items.Add("RuleActive", ComponentType.CheckBox);
                aoItem.Title = new AdvObjectPart(User.Title(Titles.Active));
                aoItem.MinWidth = 50;
                aoItem.Width = 35;

                aoItem = items.Add("RuleName", ComponentType.Label);
                aoItem.Title = new AdvObjectPart(User.Title(Titles.RuleName));
                aoItem.MinWidth = 100;
                aoItem.Width = 150;
                // RuleName and RuleNote are the only columns here with IsCompiled set to false;
                // the others keep the default.
                aoItem.IsCompiled = false;

                aoItem = items.Add("RuleType", ComponentType.Label);
                aoItem.Title = new AdvObjectPart(User.Title(Titles.RuleType));
                aoItem.MinWidth = 100;
                aoItem.Width = 75;

                aoItem = items.Add("RuleNote", ComponentType.Label);
                aoItem.Title = new AdvObjectPart(User.Title(Titles.RuleNote));
                aoItem.MinWidth = 100;
                aoItem.Width = 75;
                aoItem.IsCompiled = false;

                using (AdvObjectItem component = new AdvObjectItem("Grid", ComponentType.AdvData))
                {
          
                    component.AddAttribute(ItemAttribute.Selectable, true);
                    component.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);

                    component.Items = items;
                    component.Data = RuleTable;

                    return ElementCompiler.Compile(User, RunOption, component, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Detail格式，組合出資料，找資料庫 INSERT & UPDATE
    /// </summary>
    private static ActionResult SavePermissionItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // 確認參數設定正確
        ActionMessage Message;

        // Both paths need ProgramPermissionId and ObjectId. When either is missing the user gets
        // an error notice with Message's note appended, and unlike the later checks nothing is
        // logged.
        if (!Application.CheckParam(BaseDetail, new string[] { "ProgramPermissionId", "ObjectId" }, out Message))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Alert), User.Message(Messages.WrongParameterSetting) + Message.Note.ToString(), "");


        SqlResult DoneResult;
        // An Index field marks a post from one grid row, where the checkbox fields carry a row
        // suffix. Without it, the fields come unsuffixed from the DetailItem form.
        if (BaseDetail["Index"] != null)
        {
            using (DetailList ProgramPermissionItem = new DetailList())
            {
                // Used only to build the suffixed keys below; it is not checked to be a number.
                string Index = BaseDetail["Index"].ToString();

                // 非新增時才需要 ProgramPermissionItemId
                if (!BaseDetail.IsNullOrEmpty("ProgramPermissionItemId")) ProgramPermissionItem.Add("ProgramPermissionItemId", BaseDetail["ProgramPermissionItemId"].ToString());
                ProgramPermissionItem.Add("ProgramPermissionId", BaseDetail["ProgramPermissionId"].ToString());
                ProgramPermissionItem.Add("ObjectId", BaseDetail["ObjectId"].ToString());
                // For Index 3 the flags are read from CanView_3, CanInsert_3, CanEdit_3 and
                // CanDelete_3 and stored under the plain names. A flag missing from the post is
                // skipped here and then fails the check below, so all four must be posted even
                // when unchecked.
                if (BaseDetail["CanView_" + Index] != null) ProgramPermissionItem.Add("CanView", BaseDetail["CanView_" + Index].ToString());
                if (BaseDetail["CanInsert_" + Index] != null) ProgramPermissionItem.Add("CanInsert", BaseDetail["CanInsert_" + Index].ToString());
                if (BaseDetail["CanEdit_" + Index] != null) ProgramPermissionItem.Add("CanEdit", BaseDetail["CanEdit_" + Index].ToString());
                if (BaseDetail["CanDelete_" + Index] != null) ProgramPermissionItem.Add("CanDelete", BaseDetail["CanDelete_" + Index].ToString());

                // Runs on the rebuilt list that is handed to ProgramPermissionItem. A failure is
                // logged as an error and the user gets a warning notice.
                if (!Application.CheckParam(ProgramPermissionItem, new string[] { "ProgramPermissionId", "ObjectId", "CanView", "CanInsert", "CanEdit", "CanDelete" }, out Message))
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UltraSqlError, Titles.PermissionItemEditer, Messages.WrongParameterSetting, Message.Note.ToString());
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.MessageTitle), Message.Note.ToString(), "");
                }

                // Only the fields copied above reach the save, so other posted values such as
                // PermissionActive are dropped on this path.
                DoneResult = ProgramPermissionItemHandler.Save(User, RunOption, new ProgramPermissionItem(User, RunOption, ProgramPermissionItem));
            }
        }
        else
        {

            // 確認寫檔需要的欄位都到齊了
            if (!Application.CheckParam(BaseDetail, new string[] { "ProgramPermissionId", "ObjectId", "CanView", "CanInsert", "CanEdit", "CanDelete" }, out Message))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UltraSqlError, Titles.PermissionItemEditer, Messages.WrongParameterSetting, Message.Note.ToString());
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.MessageTitle), Message.Note.ToString(), "");
            }

            // The form path hands BaseDetail itself to ProgramPermissionItem, so every posted
            // field goes along, including ProgramPermissionItemId when the form carried one.
            DoneResult = ProgramPermissionItemHandler.Save(User, RunOption, new ProgramPermissionItem(User, RunOption, BaseDetail));
        }


        // Success gives a fixed done notice; otherwise the notice is titled with the handler's
        // Message and shows its ResultMessage.
        if (DoneResult.ResultType == ResultType.Success)
            return JavaScript.ShowNotice(LogType.OK, User.Title(Titles.ExecuteResult), User.Message(Messages.UpdateDone), "");
        else
            return JavaScript.ShowNotice(LogType.Warning, User.Message(DoneResult.Message), DoneResult.ResultMessage, "");
    }

    /// <summary>
    /// Builds the insert and edit form from whatever BaseDetail holds: EnterPermissionItem passes
    /// the request and EditPermissionItem a stored row. A key absent from BaseDetail leaves that
    /// field without a value, so one form serves both.
    /// </summary>
    private static ActionResult DetailItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.SubmitButton))
        {
            Form.Items = new AdvObjectItems();
            // Posts to BaseUrl; the Save button's /save/ action matches the save case in Draw.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            // Left empty on insert, so the save builds no ProgramPermissionItemId and takes the
            // new-record path noted in SavePermissionItem.
            AdvObjectItem Item = Form.Items.Add("ProgramPermissionItemId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionItemId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramPermissionItemId"].ToString());

            Item = Form.Items.Add("ProgramPermissionId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());
            Item.IsRequired = true;

            // When the request names no ProgramId, the current program's id is used; this cast
            // expects User.Program to return a ProgramInfo.
            Item = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null)
                Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            else
                Item.Value = new ActionResult(((ProgramInfo)User.Program(RunOption)).ProgramId.ToString());

            Item.IsRequired = true;

            Item = Form.Items.Add("PermissionActive", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["PermissionActive"] != null) Item.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());

            // Suggestions come from the /object/ action, which Draw routes to SearchObject; its
            // JSON gives ObjectId as each entry's id.
            Item = Form.Items.Add("ObjectId", ComponentType.AutoComplete);
            Item.Title = new AdvObjectPart(User.Title(Titles.ObjectTitle));
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");

            if (BaseDetail["ObjectId"] != null) Item.Value = new ActionResult(BaseDetail["ObjectId"].ToString());
            Item.IsRequired = true;

            Item = Form.Items.Add("CanView", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanView));
            if (BaseDetail["CanView"] != null) Item.Value = new ActionResult(BaseDetail["CanView"].ToString());

            Item = Form.Items.Add("CanEdit", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanEdit));
            if (BaseDetail["CanEdit"] != null) Item.Value = new ActionResult(BaseDetail["CanEdit"].ToString());

            Item = Form.Items.Add("CanDelete", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanDelete));
            if (BaseDetail["CanDelete"] != null) Item.Value = new ActionResult(BaseDetail["CanDelete"].ToString());

            Item = Form.Items.Add("CanInsert", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanInsert));
            if (BaseDetail["CanInsert"] != null) Item.Value = new ActionResult(BaseDetail["CanInsert"].ToString());

            // An empty area with no value or title.
            Item = Form.Items.Add("PermissionRule", ComponentType.HtmlArea);


            // submit Button
            AdvObjectItem SaveButton = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
            SaveButton.Action = new ActionResult("/save/");
            SaveButton.Class.Append("sp-btn-save");
            SaveButton.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.Lifted);
            // The save result goes into divMessage, the area added right after this button, rather
            // than replacing the page.
            SaveButton.AddAttribute(ItemAttribute.TargetId, "divMessage");

            AdvObjectItem aoItem1 = Form.Items.Add("divMessage", ComponentType.HtmlArea);

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// 產生新增Design畫面
    /// </summary>
    private static ActionResult EnterPermissionItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        // The insert page offers only a Back button.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageBar))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem lButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            lButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            lButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            lButton.Image = new AdvObjectImage("Back.png");

            // The raw request goes to DetailItem, so values in the query string, such as
            // ProgramPermissionId from the Insert link, prefill the form.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), DetailItem(User, RunOption, BaseDetail), "Permission", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// 編輯
    /// </summary>
    private static ActionResult EditPermissionItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // 查詢修改中的資料
        using (new SqlOption(SqlSource.Master))
        {
            // The load runs inside the SqlSource.Master scope opened above, and the id comes from
            // ProgramPermissionItemId in the request.
            using (AdvData Table = ProgramPermissionItemHandler.Load(User, RunOption, BaseDetail["ProgramPermissionItemId"].ToString()))
            {
                ActionResult content;

                // Only the first row is used; RowToDetail turns it into the DetailList that
                // prefills the form.
                if (Table.Read())
                    content = DetailItem(User, RunOption, Table.RowToDetail());
                else
                    content = UltraPage.ShowNote(User, RunOption, ResultType.Note, User.Title(Titles.PermissionItemEditer), User.Message(Messages.NotFoundData), "", "", "");


                // Built in both branches, so a missing record still shows a page with a Back link
                // around the note.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageBar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem lButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    lButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    lButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    lButton.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Insert), content, "Permission", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Same fields as DetailItem, but the values are labels and cannot be edited; PermissionRule
    /// gets no value.
    /// </summary>
    private static ActionResult DeleteDetailItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.SubmitButton))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Item = Form.Items.Add("ProgramPermissionItemId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionItemId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramPermissionItemId"].ToString());

            Item = Form.Items.Add("ProgramPermissionId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());

            Item = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());

            // Marks the post that comes back from this form, so DeletePermissionItem skips the
            // confirmation page and deletes.
            Item = Form.Items.Add("Confirm", ComponentType.Hidden);
            Item.Value = new ActionResult("true");

            Item = Form.Items.Add("PermissionActive", ComponentType.Label);
            if (BaseDetail["PermissionActive"] != null) Item.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());

            Item = Form.Items.Add("ObjectId", ComponentType.Label);
            if (BaseDetail["ObjectId"] != null) Item.Value = new ActionResult(BaseDetail["ObjectId"].ToString());

            Item = Form.Items.Add("CanView", ComponentType.Label);
            if (BaseDetail["CanView"] != null) Item.Value = new ActionResult(BaseDetail["CanView"].ToString());

            Item = Form.Items.Add("CanEdit", ComponentType.Label);
            if (BaseDetail["CanEdit"] != null) Item.Value = new ActionResult(BaseDetail["CanEdit"].ToString());

            Item = Form.Items.Add("CanDelete", ComponentType.Label);
            if (BaseDetail["CanDelete"] != null) Item.Value = new ActionResult(BaseDetail["CanDelete"].ToString());

            Item = Form.Items.Add("CanInsert", ComponentType.Label);
            if (BaseDetail["CanInsert"] != null) Item.Value = new ActionResult(BaseDetail["CanInsert"].ToString());

            Item = Form.Items.Add("PermissionRule", ComponentType.Label);

            // submit Button
            AdvObjectItem SaveButton = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
            SaveButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
            SaveButton.Action = new ActionResult("/Delete/");

            SaveButton.Class.Append("sp-btn-delete");
            // As in DetailItem, the delete result goes into the divMessage area added below.
            SaveButton.AddAttribute(ItemAttribute.TargetId, "divMessage");
            SaveButton.AddAttribute(ItemAttribute.ActiveStyle, Ultra_Type.Lifted);

            AdvObjectItem aoItem1 = Form.Items.Add("divMessage", ComponentType.HtmlArea);

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// 刪除
    /// Detail格式，確認PermissionItem有沒有下層的object，沒有才能刪除
    /// </summary>
    private static ActionResult DeletePermissionItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The guards run in this order on both passes: access, then a non-empty id, then no
        // objects under the item. The confirmed second request is therefore checked again before
        // deleting.
        if (RunOption.Access.CanDelete != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Note, User.Title(Titles.Permission), User.Message(Messages.NoAuthority), "", "", "");

        string ProgramPermissionItemId = "";
        if (BaseDetail["ProgramPermissionItemId"] != null) ProgramPermissionItemId = BaseDetail["ProgramPermissionItemId"].ToString();

        if (string.IsNullOrEmpty(ProgramPermissionItemId))
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ParameterError, "DeletePermission", "Error", "Cannot find Permission");

        // Refuses to delete while the handler reports objects under this item; the message text is
        // fixed English, not a localized title.
        if (ProgramPermissionItemHandler.HasObject(User, RunOption, ProgramPermissionItemId))
            return UltraPage.ShowNote(User, RunOption, ResultType.Note, User.Title(Titles.Delete), "Can not Delete Permission because Exist Object", "", "", "");


        // 找資料跟檢查是否存在
        if (BaseDetail["Confirm"] == null)
        {
            // Count 0 means the load returned no row, so an unknown id gets the same error as a
            // missing one.
            using (DetailList PermissionItem = ProgramPermissionItemHandler.Load(User, RunOption, ProgramPermissionItemId).ToDetailByRead())
            {
                if (PermissionItem.Count == 0)
                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ParameterError, "DeletePermission", "Error", "Cannot find Permission");


                // The loaded row, not the request, fills the confirmation form, so it shows stored
                // values.
                ActionResult DetailUI = DeleteDetailItem(User, RunOption, PermissionItem);

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageBar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem lButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    lButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    lButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    lButton.Image = new AdvObjectImage("Back.png");

                    // The page title is the localized Delete title followed by the item's ItemName
                    // column.
                    string Title = User.Title(Titles.Delete) + " " + PermissionItem["ItemName"].ToString();
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", Title, DetailUI, "Program", "", "", PageLinks, BaseDetail);
                }
            }
        }

        // Reached only when Confirm is present and every guard above has passed.
        SqlResult DeleteResult = ProgramPermissionItemHandler.Delete(User, RunOption, ProgramPermissionItemId);

        // After a successful delete only, InitialPermission is called on the current program, so
        // its permission state is rebuilt without the removed item.
        if (DeleteResult.ResultType == ResultType.Success)
        {
            ((ProgramInfo)User.Program(RunOption)).InitialPermission(User, RunOption);

            // The notice is followed by a script that shows the parent page, taking the user away
            // from the confirmation form.
            return JavaScript.ShowNotice(LogType.Add, User.Message(Messages.UpdateDone), User.Message(Messages.AddPageContainer), "").Append(JavaScript.ShowPage(UltraUrl.ParentUrl(BaseUrl), ""));
        }
        else
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.MessageTitle), User.Message(Messages.DeleteFailed), "");
    }
 
    /// <summary>
    /// 搜尋 Object
    /// </summary>
    private static ActionResult SearchObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Themes are off because the reply is bare JSON text, not a page.
        RunOption.Page.ShowThemes = false;
        string oSearch = "";
        // ObjectName takes precedence; ObjectId is the search text only when no ObjectName was
        // sent.
        if (!BaseDetail.IsNull("ObjectName"))
            oSearch = BaseDetail["ObjectName"].ToString();
        else if (!BaseDetail.IsNull("ObjectId"))
            oSearch = BaseDetail["ObjectId"].ToString();

        // An empty search never reaches the handler and, like a search with no hits, returns the
        // empty JSON array.
        if (!string.IsNullOrEmpty(oSearch))
        {
            using (AdvData results = ObjectHandler.Search(User, RunOption, oSearch))
            {
                if (!results.Empty())
                {
                    using (DetailList metaColumn = new DetailList())
                    {
                        // Maps each result row to id, value and label keys; the label joins
                        // ObjectTitle and ObjectName with a dash, for example Title-Name.
                        metaColumn.Add("id", "ObjectId");
                        metaColumn.Add("value", "ObjectTitle");
                        metaColumn.Add("label", "[ObjectTitle]-[ObjectName]");
                        return new ActionResult(results.ToJson(User, RunOption, metaColumn).ToString());
                    }
                }
                else
                    return new ActionResult("[]");
            }
        }
        else
            return new ActionResult("[]");
    }
}
