
/// <summary>
/// Entry point for the fields of one data view; all actions need a numeric ProgramModelId.
/// </summary>
static class DataViewField
{
    /// <summary>
    /// Action segments and the Insert link are resolved against this URL, while the default page is
    /// shown under "/admin/studio/datamodel/" instead.
    /// </summary>
    static string BaseUrl = "/admin/studio/datamodel/view/field/";
    #region Program
    /// <summary>
    /// Checks run in order: Edit role, then a numeric ProgramModelId, then dispatch. Even search,
    /// insert, edit, save and delete need the id, e.g. "15" continues while "x" or a missing id
    /// stops at the not-found note.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Access), User.Title(Titles.Note), User.Message(Messages.AccessShowPage));

        // Assigned only by TryParse in the condition below; the else branch returns, so the value
        // is always set when the Insert link uses it.
        int ProgramModelId;
        // The empty branch only lets valid input continue; everything else returns a not-found
        // note here.
        if (!BaseDetail.IsNullOrEmpty("ProgramModelId") && int.TryParse(BaseDetail["ProgramModelId"].ToString(), out ProgramModelId))
        {

        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.ProgramModel, Messages.NotFound, new Enum[] { Suggestions.TryAgain }, "", "");
        }
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "search":
                return SearchField(User, RunOption, BaseDetail);
            case "insert":
                return InsertField(User, RunOption, BaseDetail);
            case "edit":
                return EditField(User, RunOption, BaseDetail);
            case "delete":
                return DeleteField(User, RunOption, BaseDetail);
            case "save":
                return SaveField(User, RunOption, BaseDetail);
            default:
                // The optional "table" parameter is read before the toolbar is
                // built.
                string table = BaseDetail["table"] != null ? BaseDetail["table"].ToString() : null;
                using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Items.Items = new AdvObjectItems();
                    // Back is added with no HtmlButtonType, unlike Insert, which is a plain
                    // Button.
                    AdvObjectItem Back = Items.Items.Add("Back", ComponentType.Button);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // Without a BackUrl the Back button is shown with no action set.
                    if (BaseDetail["BackUrl"] != null)
                    {
                        Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                    }

                    AdvObjectItem Insert = Items.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    // Insert links keep the model id so a new field stays in the same view.
                    Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramModelId="+ProgramModelId.ToString());
                    Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                    // The body is SearchField's OK result with no content, so the page shows the
                    // toolbar and nothing else.
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/", "DataModel", SearchField(User, RunOption, BaseDetail), "Report.png", "", "", Items, BaseDetail);
                }
        }
    }
    #endregion

    #region SearchField
    /// <summary>
    /// Each field action returns OK whatever the input, so a request that passes the id check
    /// always ends with OK.
    /// </summary>
    public static ActionResult SearchField(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        return new ActionResult(ResultType.OK);
    }
    #endregion
    #region InsertField
    public static ActionResult InsertField(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
    #endregion
    #region EditField
    public static ActionResult EditField(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
    #endregion
    #region SaveField
    public static ActionResult SaveField(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
    #endregion
    #region DeleteField
    public static ActionResult DeleteField(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
    #endregion
}
