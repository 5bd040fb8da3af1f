/// <summary>
/// Serves the admin pages for the data models of one program. Show requires the Edit role and sends
/// the request to the search, insert, edit, delete or save handler. In the default case it builds a
/// toolbar and the model grid for a program id taken from the request, or from the user when the
/// request has none. Each grid row links to field, show, delete and update pages under BaseUrl.
/// Insert and edit place a FormModel inside a page. Save builds a model from the request parameters
/// and answers with a JavaScript notice.
/// </summary>
static class DataView
{
    /// <summary>
    /// The route prefix is used both to classify the action and to build the row links and grid
    /// events.
    /// </summary>
    static string BaseUrl = "/admin/studio/datamodel/view/";
    #region Program
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Access is checked through RunOption.CheckAccess with the Edit role; failing it shows an
        // access note instead of any page.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Access), User.Title(Titles.Note), User.Message(Messages.AccessShowPage));

        // Any action string other than the five listed, including null, falls through to the grid
        // page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "search":
                return SearchView(User, RunOption, BaseDetail);
            case "insert":
                return InsertView(User, RunOption, BaseDetail);
            case "edit":
                return EditView(User, RunOption, BaseDetail);
            case "delete":
                return DeleteView(User, RunOption, BaseDetail);
            case "save":
                return SaveView(User, RunOption, BaseDetail);
            default:
                using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Items.Items = new AdvObjectItems();
                    // The id starts as the user's ProgramId and is replaced only by a request
                    // value that parses. For example, ProgramId=12 gives 12, while "x" keeps the
                    // user's id, because the parse writes to a separate variable.
                    int ProgramId = User.ProgramId;
                    if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out int TempProgramId))
                        ProgramId = TempProgramId;
                    // A request BackUrl wins; otherwise Back goes to the data model root, passing
                    // the program id along.
                    if (BaseDetail["BackUrl"] != null)
                    {
                        AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }
                    else
                    {
                        AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/?ProgramId=" + ProgramId.ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }

                    AdvObjectItem Insert = Items.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString());
                    Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                    // SearchView works out its program id again, falling back to
                    // User.Program(RunOption).ProgramId rather than User.ProgramId.
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/", "DataModel", SearchView(User, RunOption, BaseDetail), "Report.png", "", "", Items, BaseDetail);
                }
        }
    }
    #endregion

    #region SearchView
    public static ActionResult SearchView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;

        // This parse writes straight into ProgramId, so a value that is present but not numeric
        // leaves it 0 instead of keeping the fallback.
        if (BaseDetail["ProgramId"]!=null)
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);

        // RowId 0 is passed to the loader as its starting row.
        int RowId = 0;
        using (AdvObjectItem Table = new AdvObjectItem("Grid", ComponentType.Grid))
        {

            // The grid shows Application.MaxRowCount as its row count setting.
            Table.AddAttribute(ItemAttribute.ShowRowCount, Application.MaxRowCount);
            Table.AddEvent(ItemEvent.CellClick, BaseUrl);
            // Double-clicking a row opens BaseUrl with that row's ProgramModelId and ProgramId
            // placeholders, while a single cell click posts to BaseUrl alone.
            Table.AddEvent(ItemEvent.DblClick, BaseUrl+"/?ProgramModelId=[ProgramModelId]&ProgramId=[ProgramId]");
            Table.Items = new AdvObjectItems();

            ProgramModels Datas = ProgramModelHandler.Load(User, RunOption, ProgramId, RowId, out int RowCount);
            // When the loader returns null, Table.Data stays unset and the grid is compiled
            // without data.
            if (Datas != null)
                Table.Data = Datas.ToData(User, RunOption);

            AdvObjectItem Row = Table.Items.Add("Row", ComponentType.Text);
            Row.ItemWidth = 35;
            Row.Title = new AdvObjectPart("Row");
            // The Row column takes its value from a template expression rather than from a data
            // field.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row = Table.Items.Add("ModelName", ComponentType.Text);
            Row.ItemWidth = 150;
            Row.Title = new AdvObjectPart("Name");
            Row = Table.Items.Add("ModelTitle", ComponentType.Text);
            Row.ItemWidth = 120;
            Row.Title = new AdvObjectPart("Title");

            AdvObjectItem Action = Table.Items.Add("Field", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            // ProgramModelId stays a placeholder for each row, while ProgramId is fixed now from
            // the value resolved above.
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/field/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Action.Title = new AdvObjectPart(User.Language.GetString("Field"));
            Action.Image = User.CreateIcon(RunOption, "/object/Field.png");

            Action = Table.Items.Add("Show", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Action.Title = new AdvObjectPart(User.Language.GetString("Show"));
            Action.Image = User.CreateIcon(RunOption, "/object/Show.png");
            // Show and Delete ignore row selection and get reduced widths; Update sets neither
            // attribute.
            Action.AddAttribute(ItemAttribute.IgnoreRowSelect, Ultra_Type.True);
            Action.AddAttribute(ItemAttribute.AdvanceWidth, 0.8);
            Action.AddAttribute(ItemAttribute.PrimaryWidth, 0.8);

            Action = Table.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Action.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Action.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Action.AddAttribute(ItemAttribute.IgnoreRowSelect, Ultra_Type.True);
            Action.AddAttribute(ItemAttribute.AdvanceWidth, 0.6);
            Action.AddAttribute(ItemAttribute.PrimaryWidth, 0.6);

            Action = Table.Items.Add("Update", ComponentType.Button, HtmlButtonType.Button);
            Action.ItemWidth = 35;
            Action.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Action.Title = new AdvObjectPart(User.Language.GetString("update"));
            Action.Image = User.CreateIcon(RunOption, "/object/update.png");
            // The grid is compiled with the request's parameter list, so request values are
            // available to the compiler.
            return ElementCompiler.Compile(User, RunOption, Table, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    #endregion
    #region InsertView
    public static ActionResult InsertView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            int ProgramId = User.ProgramId;
            // The program id is resolved the same way as in Show: the user's id, overridden only
            // by a request value that parses.
            if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out int TempProgramId))
                ProgramId = TempProgramId;
            Items.Items = new AdvObjectItems();
            AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // Back goes to the parent of BaseUrl and keeps the program id in the query.
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?ProgramId=" + ProgramId.ToString());
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            using (ProgramModel Model = new ProgramModel())
            {
                // The new model is preset with the resolved ProgramId, so the form it renders
                // already holds that program.
                Model.ProgramId = ProgramId;
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageDataBase", FormModel.Show(User, RunOption, BaseUrl, Model), "ManageDataBase", "", "", Items, BaseDetail);
            }
        }
    }
    #endregion
    #region EditView
    public static ActionResult EditView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult result = new ActionResult(ResultType.OK);
        // If ProgramModelId is missing or not an integer, result keeps the plain OK ActionResult,
        // and the page below is shown with that instead of a form.
        if (BaseDetail["ProgramModelId"] != null && int.TryParse(BaseDetail["ProgramModelId"].ToString(), out int ProgramModelId))
        {
            using (ProgramModel Block = ProgramModelHandler.Load(User, RunOption, ProgramModelId))
            {
                // The loaded model is rendered into the form before the using block disposes it.
                result = FormModel.Show(User, RunOption, BaseUrl, Block);
            }
        }
        using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Items.Items = new AdvObjectItems();
            AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Component", result, "", "", "", Items, BaseDetail);
        }
    }
    #endregion
    #region SaveView
    public static ActionResult SaveView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Themes are turned off because the reply is a notice script.
        RunOption.Page.ShowThemes = false;
        // ModelName must be present and non-empty; otherwise nothing is saved and a TableEmpty
        // warning is returned.
        if (!BaseDetail.IsNullOrEmpty("ModelName"))
        {
            // The model is built from the full request parameter list.
            using (ProgramModel Model = new ProgramModel(BaseDetail.GetList()))
            {
                SqlResult Result = ProgramModelHandler.SaveModel(User, RunOption, Model);
                if (Result.ResultType == ResultType.OK)
                {
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.SaveMessage));
                }
                else
                {
                    // On failure the notice title is the message for the ResultType, and its body
                    // is the handler's Note.
                    return JavaScript.ShowNotice(LogType.Failed, User.Message(Code.Message(Result.ResultType)), Result.Note);
                }
            }
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.TableEmpty));
    }
    #endregion
    #region DeleteView
    public static ActionResult DeleteView(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
    #endregion
}
