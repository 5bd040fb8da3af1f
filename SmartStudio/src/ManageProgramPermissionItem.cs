/// <summary>
/// Renders and handles the admin pages for the items of one program permission, each item tying an
/// object to view, insert, edit and delete flags. Draw is the single entry point: it asks
/// Code.GetActionType which action the request names and hands off to a private handler, or by
/// default lists the items of the permission in a paged grid. Handlers that show a full page wrap
/// their content with UltraPage.ShowPage and a PageLinks bar, while save, delete and the object
/// lookup answer with JavaScript notices or a JSON string. Delete is two-step: a first request
/// shows a read-only form carrying a hidden Confirm field, and posting that form performs the
/// delete. Every URL is built from the static BaseUrl, and Back links use its parent path.
/// </summary>
internal static class ManageProgramPermissionItem
{
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ProgramPermissionId = 0;
        // A missing or non-numeric ProgramPermissionId leaves the id at 0, since int.TryParse
        // writes 0 to its out argument on failure; 0 is then passed to the paged load and to the
        // insert link below.
        if (BaseDetail["ProgramPermissionId"] != null) _ = int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId);

        ActionResult Result;

        // Each named action returns straight from its handler, so only the default branch builds
        // the listing and its page links.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "save":
                return SavePermissionItem(User, RunOption, BaseDetail);
            case "insert":
                return EnterPermissionItem(User, RunOption, BaseDetail);
            case "edit":
                return EditPermissionItem(User, RunOption, BaseDetail);
            case "delete":
                return DeletePermissionItem(User, RunOption, BaseDetail);
            case "object":
                return SearchObject(User, RunOption, BaseDetail);
            case "rules":
                return ShowPermissionRule(User, RunOption, BaseDetail);
            default:
                // The listing result starts as Successful, and the grid or a not-found note is
                // appended to it before the page is framed.
                Result = new(ResultType.Successful);

                int Page = 0;
                // Page is parsed like the id above: absent or unparsable input gives 0, which is
                // passed to the loader and adds no first-row offset to the grid.
                if (BaseDetail["Page"] != null) _ = int.TryParse(BaseDetail["Page"].ToString(), out Page);

                // The paged data is disposed when this block ends, after the grid has been
                // compiled into Result, so Result must be built inside the block.
                using (AdvData Data = ProgramPermissionItemHandler.LoadsPaging(User, RunOption, ProgramPermissionId.ToString(), Page))
                {
                    // With no rows the grid is skipped and a NotFound note is appended instead;
                    // the page links below are built in both cases.
                    if (!Data.Empty())
                    {
                        using AdvObjectItems Items = [];
                        // Column keys such as ItemActive, ObjectTitle and CanView are passed to
                        // Items.Add by name; only the Row column sets an explicit value, the rest
                        // set title and sizes only.
                        AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Index));
                        // The Row column has a bracketed template value rather than a row field,
                        // like the [PermissionItemId] tokens in the button URLs below.
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemMinWidth = 50;
                        Item.ItemWidth = 35;
                        Item.Class.Append(PlatformClass.TextRight);

                        Item = Items.Add("ItemActive", ComponentType.Boolean);
                        Item.Title = new AdvObjectPart(User.Title(Titles.ActiveType));
                        Item.ItemMinWidth = 50;
                        Item.ItemWidth = 35;

                        Item = Items.Add("ObjectTitle", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.ObjectTitle));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 150;

                        Item = Items.Add("CanView", ComponentType.Boolean);
                        Item.Title = new AdvObjectPart(User.Title(Titles.PermitView));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 75;

                        Item = Items.Add("CanInsert", ComponentType.Boolean);
                        Item.Title = new AdvObjectPart(User.Title(Titles.PermitInsert));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 75;

                        Item = Items.Add("CanEdit", ComponentType.Boolean);
                        Item.Title = new AdvObjectPart(User.Title(Titles.PermitEdit));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 75;

                        Item = Items.Add("CanDelete", ComponentType.Boolean);
                        Item.Title = new AdvObjectPart(User.Title(Titles.PermitDelete));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 75;

                        // The rules button is added for every row regardless of access flags,
                        // unlike the edit and delete buttons that follow.
                        Item = Items.Add("Rule", ComponentType.Button);
                        Item.ItemMinWidth = 35;
                        Item.ItemWidth = 35;
                        // [PermissionItemId] is left in the URL string as a token, the same form
                        // the Selected event below uses for the clicked row.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/?PermissionItemId=[PermissionItemId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.ShowSettingTools));
                        Item.Image = User.CreateIcon(RunOption, "/object/Rules.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Small);
                        Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                        Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);

                        // The edit column exists only when RunOption.Access.CanEdit compares equal
                        // to true; any other value leaves the grid without it.
                        if (RunOption.Access.CanEdit == true)
                        {
                            Item = Items.Add("Edit", ComponentType.Button);
                            Item.ItemMinWidth = 35;
                            Item.ItemWidth = 35;
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?PermissionItemId=[PermissionItemId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.PermitEdit));
                            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                            Item.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Small);
                            Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                            Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                        }

                        // Same rule for delete: the column appears only when Access.CanDelete is
                        // true. DeletePermissionItem also checks AccessRole.Remove on its own
                        // before doing anything.
                        if (RunOption.Access.CanDelete == true)
                        {
                            Item = Items.Add("Delete", ComponentType.Button);
                            Item.ItemMinWidth = 35;
                            Item.ItemWidth = 35;
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?PermissionItemId=[PermissionItemId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.PermitDelete));
                            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                            Item.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Small);
                            Item.AddAttribute(ItemAttribute.ImageWidth, 0.8);
                            Item.AddAttribute(ItemAttribute.ImageHeight, 0.8);
                        }

                        using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
                        {
                            // Paging is turned on and the page size is Application.MaxRowCount,
                            // the same constant used to compute the first-row offset.
                            Grid.AddAttribute(ItemAttribute.ShowPaging, true);
                            Grid.AddEvent(ItemEvent.KeyPress, BaseUrl);
                            Grid.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);
                            // FirstRow is set only past page 1. For example, with MaxRowCount 20
                            // and Page 3 the first row is 20 * (3 - 1) = 40; Page 0 or 1 adds no
                            // attribute.
                            if (Page > 1) Grid.AddAttribute(ItemAttribute.FirstRow, (Application.MaxRowCount * (Page - 1)));
                            // Selecting a row raises an event on BaseUrl with the row's
                            // PermissionItemId token appended as a query value.
                            Grid.AddEvent(ItemEvent.Selected, BaseUrl + "/?PermissionItemId=[PermissionItemId]");
                            Grid.Items = Items;
                            Grid.Data = Data;

                            // The compiled grid is appended to Result, which then becomes the body
                            // handed to ShowPage below.
                            Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                    else Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.PermitItemTitle)
                                                              , User.Message(Messages.NoItemExist)));
                }

                // The page links bar is built for both the grid and the not-found case, so a user
                // can still go back or insert when the list is empty.
                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = [];
                    // The first link points at the parent of BaseUrl, one level up from this page.
                    AdvObjectItem Button = PageLinks.Items.Add("Back", ComponentType.Button);
                    Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Button.Title = new AdvObjectPart(User.Title(Titles.PermitItemTitle));
                    Button.Image = User.CreateIcon(RunOption, "/object/Permission.png");

                    // This second button carries the current ProgramPermissionId in its insert
                    // link, so EnterPermissionItem receives it as a request value and prefills the
                    // hidden field of the form.
                    Button = PageLinks.Items.Add("Back", ComponentType.Button);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramPermissionId=" + ProgramPermissionId.ToString());
                    Button.Title = new AdvObjectPart(User.Title(Titles.PermitInsert));
                    Button.Image = User.CreateIcon(RunOption, "/object/insert.png");
                    Button.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Small);
                    Button.AddAttribute(ItemAttribute.ImageWidth, "0.7");
                    Button.AddAttribute(ItemAttribute.ImageHeight, 0.7);
                    // ShowPage is called and returned inside the using block, so PageLinks is
                    // disposed only after the page has been produced.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.PermitItems)
                                              , Result, "Permission", "", "", PageLinks, BaseDetail);
                }
        }
    }

    private static ActionResult ShowPermissionRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The rule list is keyed on ProgramPermissionItemId read straight from the request, with
        // no null check before ToString.
        string ProgramPermissionItemId = BaseDetail["ProgramPermissionItemId"].ToString();

        // All rules of the item are loaded, and the data is disposed after the grid has been
        // compiled in the return below.
        using (AdvData Data = ProgramPermissionRuleHandler.Loads(User, RunOption, ProgramPermissionItemId))
        {
            using AdvObjectItems Items = [];
            // The Row column repeats the same index template and sizing as the item listing in
            // Draw.
            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Index));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemMinWidth = 50;
            Item.ItemWidth = 35;
            Item.Class.Append(PlatformClass.TextRight);

            Item = Items.Add("RuleActive", ComponentType.Boolean);
            Item.Title = new AdvObjectPart(User.Title(Titles.ActiveType));
            Item.ItemMinWidth = 50;
            Item.ItemWidth = 35;

            Item = Items.Add("RuleName", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.TabRuleName));
            Item.ItemMinWidth = 100;
            Item.ItemWidth = 150;
            // RuleName is marked with ItemIsCompiled false, as RuleNote is below, while the other
            // rule columns keep the default.
            Item.ItemIsCompiled = false;

            Item = Items.Add("RuleType", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.RuleType));
            Item.ItemMinWidth = 100;
            Item.ItemWidth = 75;

            Item = Items.Add("RuleNote", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Note));
            Item.ItemMinWidth = 100;
            Item.ItemWidth = 75;
            Item.ItemIsCompiled = false;

            using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
            {
                // This grid has paging and MaxRowCount as page size, but unlike the item listing
                // it sets no FirstRow, key-press or select event.
                Grid.AddAttribute(ItemAttribute.ShowPaging, true);
                Grid.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);
                Grid.Items = Items;
                Grid.Data = Data;

                // The compiled grid is returned bare, without ShowPage or page links.
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    private static ActionResult SavePermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Both ProgramPermissionId and ObjectId must be present before either save path is tried;
        // a missing one returns a Validation notice that appends Msg.Note to the NeedInput
        // message.
        if (!Application.CheckParam(BaseDetail.GetList(), ["ProgramPermissionId", "ObjectId"], out ActionMessage Msg))
            return JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Validation)
                                        , User.Message(Messages.NeedInput) + Msg.Note.ToString());

        SqlResult Result;
        // An Index value marks a post from one row of a list, whose flag fields are named with
        // that index as suffix; without Index the fields are read by their plain names.
        if (BaseDetail["Index"] != null)
        {
            using (JsonList Detail = new JsonObject())
            {
                // For example, with Index "3" the flags are read from CanView_3, CanInsert_3,
                // CanEdit_3 and CanDelete_3 and stored under the plain names CanView, CanInsert
                // and so on.
                string Index = BaseDetail["Index"].ToString();
                if (!BaseDetail.IsNullOrEmpty("ProgramPermissionItemId"))
                    Detail.Add("ProgramPermissionItemId", BaseDetail["ProgramPermissionItemId"].ToString());

                Detail.Add("ProgramPermissionId", BaseDetail["ProgramPermissionId"].ToString());
                Detail.Add("ObjectId", BaseDetail["ObjectId"].ToString());
                // A suffixed flag that is absent is not added, so the check below fails for that
                // row instead of saving a default value.
                if (BaseDetail["CanView_" + Index] != null)
                    Detail.Add("CanView", BaseDetail["CanView_" + Index].ToString());

                if (BaseDetail["CanInsert_" + Index] != null)
                    Detail.Add("CanInsert", BaseDetail["CanInsert_" + Index].ToString());

                if (BaseDetail["CanEdit_" + Index] != null)
                    Detail.Add("CanEdit", BaseDetail["CanEdit_" + Index].ToString());

                if (BaseDetail["CanDelete_" + Index] != null)
                    Detail.Add("CanDelete", BaseDetail["CanDelete_" + Index].ToString());

                // The rebuilt detail must hold both ids and all four flags; a failure is logged as
                // an Alert with NeedInput and reported as a Notice carrying Msg.Note.
                if (!Application.CheckParam(Detail, ["ProgramPermissionId", "ObjectId"
                                                                , "CanView", "CanInsert", "CanEdit", "CanDelete"], out Msg))
                {
                    Application.Savelog(User, RunOption, LogType.Alert, ResultType.NeedInput, Titles.PermitItems, Messages.NeedInput, Msg.Note.ToString());
                    return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Process)
                                                , Msg.Note.ToString());
                }

                // The item is built from the detail rebuilt from the row fields, not from the raw
                // request list.
                Result = ProgramPermissionItemHandler.Save(User, RunOption, new ProgramPermissionItem(User, RunOption, Detail));
            }
        }
        else
        {
            // Without Index the whole request list must itself hold both ids and all four flags
            // under their plain names.
            if (!Application.CheckParam(BaseDetail.GetList(), ["ProgramPermissionId", "ObjectId"
                                                                , "CanView", "CanInsert", "CanEdit", "CanDelete"], out Msg))
            {
                Application.Savelog(User, RunOption, LogType.Alert, ResultType.NeedInput, Titles.PermitItems
                                                                    , Messages.NeedInput, Msg.Note.ToString());
                return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Process), Msg.Note.ToString());
            }

            // Here the item is built directly from the request list, so any extra request values
            // are passed to the ProgramPermissionItem constructor as well.
            Result = ProgramPermissionItemHandler.Save(User, RunOption, new ProgramPermissionItem(User, RunOption, BaseDetail.GetList()));
        }

        // Only a Successful result gives the saved notice; any other result type is turned into a
        // message via Code.Message and shown with the result's Note.
        if (Result.ResultType == ResultType.Successful)
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.SuccessfulSave)
                                         , User.Message(Messages.SavedItem));
        else return JavaScript.ShowNotice(LogType.Notice, User.Message(Code.Message(Result.ResultType))
                                            , Result.Note);
    }

    /// <summary>
    /// Builds the insert and edit form from a JSON detail: fields that are present in the detail
    /// are prefilled, fields that are absent are left empty.
    /// </summary>
    private static ActionResult DetailItem(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using AdvObjectItem Form = new("Form", ComponentType.Form);
        {
            Form.Items = [];
            // The form posts to BaseUrl, and the save button below adds "/save/" as its action.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.General);

            // The item id travels as a hidden field, so an edit form posts it back to
            // SavePermissionItem while an insert form leaves it empty.
            AdvObjectItem Hidden = Form.Items.Add("ProgramPermissionItemId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionItemId"] != null)
                Hidden.Value = new ActionResult(BaseDetail["ProgramPermissionItemId"].ToString());

            Hidden = Form.Items.Add("ProgramPermissionId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionId"] != null)
                Hidden.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());

            Hidden.ItemIsRequired = true;

            // When the detail has no ProgramId, the id of the current program from
            // User.Program(RunOption) is used, so the hidden field always gets a value.
            Hidden = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null)
                Hidden.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            else Hidden.Value = new ActionResult(((ProgramInfo)User.Program(RunOption)).ProgramId.ToString());

            Hidden.ItemIsRequired = true;

            AdvObjectItem Item = Form.Items.Add("PermissionActive", ComponentType.Boolean);
            Item.Title = new AdvObjectPart(User.Title(Titles.ActiveType));
            if (BaseDetail["PermissionActive"] != null)
                Item.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());

            // The object is chosen from a list rather than typed in, and it is marked required.
            Item = Form.Items.Add("ObjectId", ComponentType.Choice);
            Item.Title = new AdvObjectPart(User.Title(Titles.Object));
            // The choice's lookup URL is the /object/ path under BaseUrl; SearchObject answers
            // such lookups with a JSON array of id, value and label.
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");

            if (BaseDetail["ObjectId"] != null)
                Item.Value = new ActionResult(BaseDetail["ObjectId"].ToString());

            Item.ItemIsRequired = true;

            Item = Form.Items.Add("ItemCode", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.ItemCode));
            if (BaseDetail["ItemCode"] != null)
                Item.Value = new ActionResult(BaseDetail["ItemCode"].ToString());

            // The four permission flags are drawn as switches, and each is prefilled only when the
            // detail holds that key.
            Item = Form.Items.Add("CanView", ComponentType.Boolean, HtmlCheckBoxType.Switch);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanView));
            if (BaseDetail["CanView"] != null)
                Item.Value = new ActionResult(BaseDetail["CanView"].ToString());

            Item = Form.Items.Add("CanEdit", ComponentType.Boolean, HtmlCheckBoxType.Switch);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanEdit));
            if (BaseDetail["CanEdit"] != null)
                Item.Value = new ActionResult(BaseDetail["CanEdit"].ToString());

            Item = Form.Items.Add("CanDelete", ComponentType.Boolean, HtmlCheckBoxType.Switch);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanDelete));
            if (BaseDetail["CanDelete"] != null)
                Item.Value = new ActionResult(BaseDetail["CanDelete"].ToString());

            Item = Form.Items.Add("CanInsert", ComponentType.Boolean, HtmlCheckBoxType.Switch);
            Item.Title = new AdvObjectPart(User.Title(Titles.CanInsert));
            if (BaseDetail["CanInsert"] != null)
                Item.Value = new ActionResult(BaseDetail["CanInsert"].ToString());

            // An empty div named PermissionRule is added between the flags and the save button.
            AdvObjectItem Div = Form.Items.Add("PermissionRule", ComponentType.Div);

            // The submit button posts "/save/" and aims its reply at divMessage, the div added
            // just after it, so the save notice appears inside the form.
            AdvObjectItem Button = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.SaveItem));
            Button.Action = new ActionResult("/save/");
            Button.Class.Append(PlatformClass.FormRight);
            Button.Class.Append("sp-btn-save");
            Button.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Normal);
            Button.AddAttribute(ItemAttribute.Target, "divMessage");

            Div = Form.Items.Add("divMessage", ComponentType.Div);

            // The form is compiled with the same JSON detail used to prefill it.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// The insert form is built from the request values, so a ProgramPermissionId passed on the
    /// insert link arrives in the form's hidden field.
    /// </summary>
    private static ActionResult EnterPermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks);
        // Only a Back link to the parent of BaseUrl is offered on the insert page.
        PageLinks.Items = [];
        AdvObjectItem Button = PageLinks.Items.Add("Back", ComponentType.Button);
        Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
        Button.Image = User.CreateIcon(RunOption, "/object/Back.png");

        // The form is compiled first and then framed by ShowPage with the PermitInsert title and
        // the "Permission" section name.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.PermitInsert)
                                    , DetailItem(User, RunOption, BaseDetail.GetList()), "Permission", "", "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Loads the item named by ProgramPermissionItemId and, when a row is read, fills the same form
    /// used for insert from that row.
    /// </summary>
    private static ActionResult EditPermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using SqlOption Option = new(SqlSource.Reader);
        using AdvData Data = ProgramPermissionItemHandler.Load(User, RunOption, BaseDetail["ProgramPermissionItemId"].ToString());
        ActionResult Result;
        // Only the first row read is used; when none is read an ItemNotFound note takes the form's
        // place, but the page frame and Back link are still built.
        if (Data.Read()) Result = DetailItem(User, RunOption, Data.RowToDetail());
        else Result = UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.PermitItems)
                                        , User.Message(Messages.ItemNotFound));

        using AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks);
        // The Back link matches the one on the insert page.
        PageLinks.Items = [];
        AdvObjectItem Button = PageLinks.Items.Add("Back", ComponentType.Button);
        Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
        Button.Image = User.CreateIcon(RunOption, "/object/Back.png");

        // Either the filled form or the not-found note is framed here, with the PermitInsert
        // title.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.PermitInsert)
                                  , Result, "Permission", "", "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Builds the delete confirmation form: ids and a fixed Confirm value travel as hidden fields,
    /// and the item's values are shown as labels that cannot be edited.
    /// </summary>
    private static ActionResult DeleteDetailItem(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using AdvObjectItem Form = new("Form", ComponentType.Form);
        Form.Items = [];
        Form.Action = User.CreateUrl(RunOption, BaseUrl);
        Form.Class.Append(PlatformClass.General);

        AdvObjectItem Hidden = Form.Items.Add("ProgramPermissionItemId", ComponentType.Hidden);
        if (BaseDetail["ProgramPermissionItemId"] != null)
            Hidden.Value = new ActionResult(BaseDetail["ProgramPermissionItemId"].ToString());

        Hidden = Form.Items.Add("ProgramPermissionId", ComponentType.Hidden);
        if (BaseDetail["ProgramPermissionId"] != null)
            Hidden.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());

        Hidden = Form.Items.Add("ProgramId", ComponentType.Hidden);
        if (BaseDetail["ProgramId"] != null)
            Hidden.Value = new ActionResult(BaseDetail["ProgramId"].ToString());

        // Confirm is always "true" in this form, so posting it makes DeletePermissionItem skip the
        // confirmation step and run the delete.
        Hidden = Form.Items.Add("Confirm", ComponentType.Hidden);
        Hidden.Value = new ActionResult("true");
        // From here on the fields are labels, shown for the user to check before deleting and not
        // meant to be changed.
        AdvObjectItem Item =Form.Items.Add("PermissionActive", ComponentType.Label);
        if (BaseDetail["PermissionActive"] != null)
             Item.Value=new ActionResult(BaseDetail["PermissionActive"].ToString());

        Item = Form.Items.Add("ObjectId", ComponentType.Label);
        if (BaseDetail["ObjectId"] != null)
            Item.Value = new ActionResult(BaseDetail["ObjectId"].ToString());
        
        Item = Form.Items.Add("CanView", ComponentType.Label);
        if (BaseDetail["CanView"] != null)
            Item.Value = new ActionResult(BaseDetail["CanView"].ToString());

        Item = Form.Items.Add("CanEdit", ComponentType.Label);
        if (BaseDetail["CanEdit"] != null)
            Item.Value = new ActionResult(BaseDetail["CanEdit"].ToString());

        Item = Form.Items.Add("CanDelete", ComponentType.Label);
        if (BaseDetail["CanDelete"] != null)
            Item.Value = new ActionResult(BaseDetail["CanDelete"].ToString());

        Item = Form.Items.Add("CanInsert", ComponentType.Label);
        if (BaseDetail["CanInsert"] != null)
            Item.Value = new ActionResult(BaseDetail["CanInsert"].ToString());
        
        // PermissionRule is a label here, while in DetailItem it is an empty div.
        AdvObjectItem Div = Form.Items.Add("PermissionRule", ComponentType.Label);

        // The delete button posts "/Delete/" and, like the save button, sends its reply to the
        // divMessage div.
        AdvObjectItem Button = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
        Button.Title = new AdvObjectPart(User.Title(Titles.PermitDelete));
        Button.Action = new ActionResult("/Delete/");
        Button.Class.Append(PlatformClass.FormRight);
        Button.Class.Append("sp-btn-delete");
        Button.AddAttribute(ItemAttribute.Target, "divMessage");
        Button.AddAttribute(ItemAttribute.ButtonType, (int)Ultra_Type.Normal);

        Div = Form.Items.Add("divMessage", ComponentType.Div);
        // The form is compiled with the loaded detail, which supplies the label values above.
        return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
    }

    /// <summary>
    /// Handles both steps of deleting an item: without Confirm it shows the confirmation page, with
    /// Confirm it deletes and refreshes the program's permissions.
    /// </summary>
    private static ActionResult DeletePermissionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Access is checked first: without the Remove role a NoDeleteAccess note is returned
        // before any id is read.
        if (!RunOption.CheckAccess(User, AccessRole.Remove)) return UltraPage.ShowNote(User, RunOption, ResultType.NotFound
                                                                                        , User.Title(Titles.PermitItemTitle), User.Message(Messages.NoDeleteAccess));
        string ProgramPermissionItemId = "";
        if (BaseDetail["ProgramPermissionItemId"] != null)
            ProgramPermissionItemId = BaseDetail["ProgramPermissionItemId"].ToString();

        // A missing or empty item id ends the request with a Fail prolog before any load or
        // delete.
        if (string.IsNullOrEmpty(ProgramPermissionItemId))
        {
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Fail, "DeletePermission", "Error", "Cannot find Permission");
        }

        // Deletion stops here when HasObject returns true (no live item has the id). This check runs before both the
        // confirmation form and the actual delete.
        if (ProgramPermissionItemHandler.HasObject(User, RunOption, ProgramPermissionItemId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.PermitDelete)
                                     , "Can not Delete Permission because Exist Object");
        }

        // The first request has no Confirm value, so the item is loaded and shown; only the post
        // from DeleteDetailItem's form carries Confirm.
        if (BaseDetail["Confirm"] == null)
        {
            using JsonList Detail = ProgramPermissionItemHandler.Load(User, RunOption, ProgramPermissionItemId).ToDetailByRead();
            // An id that loads no row ends with the same Fail prolog as an empty id.
            if (Detail.Count == 0) return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Fail
                                        , "DeletePermission", "Error", "Cannot find Permission");

            // The form is built from the loaded row, and ItemCode from the same row is used in the
            // page title below.
            ActionResult Form = DeleteDetailItem(User, RunOption, Detail);

            using AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks);
            PageLinks.Items = [];
            AdvObjectItem Button = PageLinks.Items.Add("Back", ComponentType.Button);
            Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = User.CreateIcon(RunOption, "/object/Back.png");

            // The title joins the PermitDelete text and the item's ItemCode with a single space.
            string Note = User.Title(Titles.PermitDelete) + " " + Detail["ItemCode"].ToString();
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", Note, Form, "Program", "", "", PageLinks, BaseDetail);
        }

        // Reached only when Confirm is present and the access, id and HasObject checks above have
        // passed.
        SqlResult SqlResult = ProgramPermissionItemHandler.Delete(User, RunOption, ProgramPermissionItemId);
        if (SqlResult.ResultType == ResultType.Successful)
        {
            ((ProgramInfo)User.Program(RunOption)).InitialPermission(User, RunOption);
            return JavaScript.ShowNotice(LogType.Valid, User.Message(Messages.SavedItem)
                                            , User.Message(Messages.DeleteItem))
                              .Append(JavaScript.ShowPage(UltraUrl.ParentUrl(BaseUrl)));
        }
        else return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Process), User.Message(Messages.ErrorOfDeleteItem));
    }

    /// <summary>
    /// Answers the object choice lookup with a JSON string and turns themes off for this response.
    /// </summary>
    private static ActionResult SearchObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ((BaseOption)RunOption).Page.ShowThemes = false;
        string ObjectName = "";
        // ObjectName takes precedence over ObjectId; for example, a request with only ObjectId
        // "12" searches for "12".
        if (!BaseDetail.IsNull("ObjectName"))
            ObjectName = BaseDetail["ObjectName"].ToString();
        else if (!BaseDetail.IsNull("ObjectId"))
            ObjectName = BaseDetail["ObjectId"].ToString();

        // An empty search term returns "[]" without calling ObjectHandler.Search, and a search
        // with no rows returns "[]" as well.
        if (!string.IsNullOrEmpty(ObjectName))
        {
            using AdvData Data = ObjectHandler.Search(User, RunOption, ObjectName);
            if (!Data.Empty())
            {
                using JsonList Options = new JsonArray();
                Options.Add("id", "ObjectId");
                Options.Add("value", "ObjectTitle");
                // The JSON text is returned as the whole result, with no page frame.
                Options.Add("label", "[ObjectTitle]-[ObjectName]");
                return new ActionResult(JsonCompiler.ToJson(User, RunOption, Data, Options).ToString());
            }
            else return new ActionResult("[]");
        }

        else return new ActionResult("[]");
    }

    /// <summary>
    /// Root path for every URL, form action and event built in this class; Back links go to its
    /// parent via UltraUrl.ParentUrl.
    /// </summary>
    private static string BaseUrl = "/admin/studio/Permission/Program/item/";
}
