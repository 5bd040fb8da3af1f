/// <summary>
/// Serves the admin pages for the fields of one program model. Show checks edit access and requires
/// a numeric ProgramModelId. It then sends the request to the search, insert, edit, delete or save
/// handler according to the action type, or builds a list page with a toolbar around the field
/// grid. The grid's Edit and Delete links point back under BaseUrl and carry the model id, so those
/// clicks return through Show and pass the same id check. Save and delete answer with JavaScript
/// notices rather than pages, and delete takes two requests: the first returns a confirm whose URL
/// repeats the request with Confirm=True.
/// </summary>
static class DataTableField
{
    /// <summary>
    /// The route prefix is passed to Code.GetActionType to classify the request and is also used to
    /// build every link here, including the Back target through UltraUrl.ParentUrl, so changing it
    /// moves all of them together.
    /// </summary>
    static string BaseUrl = "/admin/studio/datamodel/table/field/";
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A null CanEdit is treated as no access, because GetValueOrDefault turns it into false.
        if (!RunOption.Access.CanEdit.GetValueOrDefault())
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Access), User.Title(Titles.Note), User.Message(Messages.AccessEdit));

        int ProgramModelId;

        // Every action needs ProgramModelId, save and delete included; a missing or non-integer
        // value such as "abc" ends in a NotFound note before any dispatch.
        if (BaseDetail.IsNullOrEmpty("ProgramModelId")||!int.TryParse(BaseDetail["ProgramModelId"].ToString(), out ProgramModelId))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.ProgramModel, Messages.NotFound,new Enum[] { Suggestions.TryAgain}, "", "");
        // The returned action is matched exactly against lowercase strings; any other value,
        // including null, falls through to the default list page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "search":
                return SearchField(User, RunOption, BaseDetail, ProgramModelId);
            case "insert":
                return InsertField(User, RunOption, BaseDetail, ProgramModelId);
            case "edit":
                return EditField(User, RunOption, BaseDetail, ProgramModelId);
            case "delete":
                return DeleteField(User, RunOption, BaseDetail, ProgramModelId);
            case "save":
                return SaveField(User, RunOption, BaseDetail, ProgramModelId);
            default:
                using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Items.Items = new AdvObjectItems();
                    AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // A BackUrl sent with the request takes precedence over the parent of BaseUrl.
                    if (BaseDetail["BackUrl"] != null)
                    {
                        Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                    }
                    else
                    {
                        Back.Action = new ActionResult(UltraUrl.ParentUrl(BaseUrl));
                    }

                    AdvObjectItem Insert= Items.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    // The Insert link carries ProgramModelId so the insert request passes the id
                    // check in Show.
                    Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramModelId="+ProgramModelId.ToString());
                    Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                    // SearchField runs inside this request, and its compiled grid becomes the page
                    // content.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "DataModel", SearchField(User,RunOption,BaseDetail,ProgramModelId), "DataModel.png", "", "", Items, BaseDetail);
                }
        }
    }

    public static ActionResult SearchField(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramModelId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Content))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            Grid.Data =ProgramModelItemHandler.Loads(User, RunOption, ProgramModelId);
            // The hidden column keeps ProgramModelId with each grid row.
            AdvObjectItem Row= Grid.Items.Add("ProgramModelId", ComponentType.Hidden);
            Row.Title = new AdvObjectPart("ProgramModelId");
            Row= Grid.Items.Add("ItemPrimary", ComponentType.CheckBox);
            Row.Title = new AdvObjectPart("Primary");
            Row= Grid.Items.Add("ItemActive", ComponentType.CheckBox);
            Row.Title = new AdvObjectPart("Active");
            Row= Grid.Items.Add("ItemName", ComponentType.TextBox);
            Row.Title = new AdvObjectPart("Name");

            AdvObjectItem Action = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            // The bracketed ProgramModelItemId stays in the URL template as written, while
            // ProgramModelId is concatenated now, so every row's link carries the same model id.
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ProgramModelItemId=[ProgramModelItemId]&ProgramModelId="+ProgramModelId);
            Action.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Action.Image = User.CreateIcon(RunOption, "/object/Edit.png");

            Action = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramModelItemId=[ProgramModelItemId]&ProgramModelId=" + ProgramModelId);
            Action.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Action.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            // The Delete column is marked to ignore row selection and gets 0.6 advance and primary
            // widths.
            Action.AddAttribute(ItemAttribute.IgnoreRowSelect, Ultra_Type.True);
            Action.AddAttribute(ItemAttribute.AdvanceWidth,0.6);
            Action.AddAttribute(ItemAttribute.PrimaryWidth,0.6);
            // The grid is compiled with an empty JsonArray rather than the request's parameter
            // list.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonArray());
        }
    }
    /// <summary>
    /// Builds a blank ProgramModelItem that already holds the model id, so the form it renders will
    /// save under this model.
    /// </summary>
    public static ActionResult InsertField(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramModelId)
    {

        using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Items.Items = new AdvObjectItems();
            AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/Back.png");

            using (ProgramModelItem Model = new ProgramModelItem())
            {
                Model.ProgramModelId = ProgramModelId;
                // ShowPage returns inside both using blocks, so the item and the toolbar are
                // disposed only after the page result has been built.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "DataModel", FormModelItem.Show(User, RunOption, BaseUrl, Model), "DataModel.png", "", "", Items, BaseDetail);
            }
        }
    }
    public static ActionResult EditField(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramModelId)
    {
        ActionResult result = new ActionResult(ResultType.OK);

        int ProgramModelItemId;
        // Without a parseable ProgramModelItemId the method returns a NotFound note, so the OK
        // result set above is replaced on the only path that reaches the page.
        if (BaseDetail["ProgramModelItemId"] != null&&int.TryParse(BaseDetail["ProgramModelItemId"].ToString(), out ProgramModelItemId))
        {
            // The loaded item is rendered into the form before the using block disposes it.
            using (ProgramModelItem Block = ProgramModelItemHandler.Load(User, RunOption, ProgramModelItemId))
            {
                result = FormModelItem.Show(User, RunOption, BaseUrl, Block);
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.ProgramModel, Messages.NotFound, new Enum[] { Suggestions.TryAgain }, "", "");
        }

        using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Items.Items = new AdvObjectItems();
            AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/Back.png");


            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Field", result, "", "", "", Items, BaseDetail);
        }
    }

    static ActionResult SaveField(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramModelId)
    {
        // Themes are switched off because this action returns a notice script, not a full page.
        RunOption.Page.ShowThemes = false;
        // The item is built from the whole request parameter list, so the form's field names
        // decide what gets saved.
        using (ProgramModelItem Block = new ProgramModelItem(BaseDetail.GetList()))
        {
            SqlResult Result = ProgramModelItemHandler.Save(User, RunOption, Block);

            // On failure the notice title comes from the message mapped from the ResultType, and
            // its body is the handler's Note.
            if (Result.ResultType == ResultType.OK)
            {
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.SaveMessage));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Failed, User.Message(Code.Message(Result.ResultType)), Result.Note);
            }
        }
    }
    /// <summary>
    /// Has four outcomes. With no ProgramModelItemId it gives a NotFound warning. With an id but no
    /// Confirm it returns a confirm prompt. With Confirm equal to "true" in any letter case, for
    /// example "True", it deletes. Any other Confirm value gives a cancel warning.
    /// </summary>
    static ActionResult DeleteField(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramModelId)
    {
        RunOption.Page.ShowThemes = false;
        if (BaseDetail["ProgramModelItemId"] != null && BaseDetail["ProgramModelItemId"].ToString() != "")
        {
            if (BaseDetail["Confirm"] != null)
            {
                // The comparison lowercases the value, so the "True" sent by the confirm URL below
                // matches.
                if (BaseDetail["Confirm"].ToString().ToLower() == "true")
                {
                    // The id is passed to the handler as the raw request string, without parsing
                    // it.
                    SqlResult Result = ProgramModelHandler.Delete(User, RunOption, BaseDetail["ProgramModelItemId"].ToString());
                    if (Result.ResultType == ResultType.OK)
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.ProgramModel), User.Message(Messages.DeleteSuccess));
                    else return JavaScript.ShowNotice(LogType.Failed, User.Message(Code.Message(Result.ResultType)), Result.Note);
                }
                else return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.Cancel));
            }
            else return JavaScript.ShowConfirm(BaseUrl + "/Delete/?Confirm=True&ProgramModelItemId=" + BaseDetail["ProgramModelItemId"].ToString() + "&ProgramModelId=" + ProgramModelId);
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.NotFound));
    }
}
