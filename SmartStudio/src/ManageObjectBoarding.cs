/// <summary>
/// Serves the admin pages that manage an object's boarding help entries. Draw reads the action type
/// from the request and routes to the full page, the entry list, the blank insert form or the save
/// step. Edit and delete are reached only when a numeric ObjectHelpId is supplied. The full page
/// puts the list and a form side by side in two divisions, and the list links reload only the
/// "divHelpDetail" division as popups. Save and delete reply with JavaScript snippets that show a
/// notice and reload the list.
/// </summary>
internal static class ManageObjectBoarding
{
    /// <summary>
    /// Draws help related to a page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        // Code.GetActionType derives the action from BaseDetail's list relative to BaseUrl. An
        // empty result means the bare page was requested.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);

            case "show":
                return ShowBoarding(User, RunOption, BaseDetail, ObjectId);

            case "insert":
                return InsertBoarding(User, RunOption, BaseDetail, ProgramId, ObjectId);

            case "save":
                return SaveBoarding(User, RunOption, BaseDetail, ObjectId);

            default:
                // Any other action needs an ObjectHelpId that parses as an int. For example, "12"
                // gives 12 and then goes to edit or delete. A missing id or "abc" falls through to
                // the CannotAccess note. A valid id with some other action returns the
                // ActionNotFound message.
                if (BaseDetail.IsNullOrEmpty("ObjectHelpId")==false 
                    && int.TryParse(BaseDetail["ObjectHelpId"].ToString(), out int ObjectHelpId))
                {
                    // The action type is computed again from the same inputs to choose between
                    // edit and delete.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return EditBoarding(User, RunOption, BaseDetail, ProgramId, ObjectId, ObjectHelpId);

                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ObjectId, ObjectHelpId);

                        default:
                            return new ActionResult(User.Message(Messages.ActionNotFound));
                    }
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Administrator,Titles.Notice, Messages.CannotAccess,new Enum[] { Suggestions.Details });                                                                                                           //Bad request : Cannot access this object or action
                
        }
    }
    /// <summary>
    /// Composes the entry list in "divHelpList" and a blank insert form in "divHelpDetail". Both
    /// sit under two page links: one back to the object's advance page and one to the object list.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail,  int ProgramId, int ObjectId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem HelpListDiv = Page.Items.Add("divHelpList", ComponentType.Division);

            HelpListDiv.Value = ShowBoarding(User, RunOption, BaseDetail, ObjectId);

            AdvObjectItem HelpDetailDiv = Page.Items.Add("divHelpDetail", ComponentType.Division);

            HelpDetailDiv.Value = InsertBoarding(User, RunOption, BaseDetail, ProgramId, ObjectId);

            // PageLinks has its own using block, and ShowPage is called inside it, so the links
            // are still alive while the page is built.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                Back.Action = User.CreateUrl(RunOption, "/admin/object/advance/?objectId=" + ObjectId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon( RunOption, "/object/back.png");
                
                Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                Back.Action = User.CreateUrl(RunOption, "/admin/object/");
                Back.Title = new AdvObjectPart(User.Language.GetString("Object"));  //Object
                Back.Image = User.CreateIcon(RunOption, "/object/Object.png");



                return UltraPage.ShowPage(User, RunOption, string.Empty, "EnterBoarding",
                            ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), 
                            
                            string.Empty, "EnterBoarding", string.Empty, PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Lists the boarding entries as a card. The section's Data rows come from
    /// ObjectBoardingHandler.Loads for the object id as a string. Each row renders an Edit link
    /// whose title and URL use the row tokens [HelpTitle] and [ObjectHelpId]. The Insert link below
    /// the section opens a blank form. Both links open as popups into "divHelpDetail", the division
    /// that Show reserves for the form.
    /// </summary>
    private static ActionResult ShowBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail,  int ObjectId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem HelpList = Page.Items.Add("HelpList", ComponentType.Card, HtmlCardType.Card);
            HelpList.Items = new AdvObjectItems();
            AdvObjectItem Section = HelpList.Items.Add("Section", ComponentType.Section, HtmlSectionType.Frame);
            Section.Items = new AdvObjectItems();
            Section.Data = ObjectBoardingHandler.Loads(User, RunOption, ObjectId.ToString());
            AdvObjectItem EditHelp = Section.Items.Add("Edit", ComponentType.Hypertext, HtmlButtonType.Default);
            EditHelp.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId + "&ObjectHelpId=[ObjectHelpId]");
            EditHelp.Title = new AdvObjectPart("[HelpTitle]");
            EditHelp.Image = User.CreateIcon(RunOption, "/object/help.png");
            EditHelp.AddAttribute(ItemAttribute.Source , Ultra_Type.Popup);
            EditHelp.AddAttribute(ItemAttribute.Div_Id, "divHelpDetail");


            AdvObjectItem Insert = HelpList.Items.Add("Insert", ComponentType.Hypertext, HtmlButtonType.Default);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId);
            Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Insert.Image = User.CreateIcon(RunOption, "/object/insert.png");
            Insert.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);
            Insert.AddAttribute(ItemAttribute.Div_Id, "divHelpDetail");

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds a standalone page for a new entry. It uses the standard links from
    /// ObjectBase.ShowPageLinks plus a Back link to this object's list, and passes a help object
    /// built from the request values to FormObjectBoarding.Show.
    /// </summary>
    private static ActionResult InsertBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramId, int ObjectId)
    {
        using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "help", ProgramId, ObjectId))
        {
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
            
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
            Back.Image = User.CreateIcon(RunOption, "/object/Back.png");
            Back.AddAttribute(ItemAttribute.Source, Ultra_Type.Content);
            
            using (AdvObjectHelp Help = new AdvObjectHelp(BaseDetail.GetList()))
            {
                // Whatever BaseDetail holds, the entry is tied to this ObjectId and typed as
                // Boarding.
                Help.ObjectId = ObjectId;
                Help.HelpType = AdvObjectHelpType.Boarding;

                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectHelp " + ObjectName,
                        FormObjectBoarding.Show(User, RunOption, Help), "help", string.Empty, string.Empty, PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds the entry from the posted values, sets ObjectId from the parameter and saves it.
    /// Success returns a Saved notice followed by a reload of the list URL. Any other result type
    /// returns the ErrorSave notice.
    /// </summary>
    private static ActionResult SaveBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectHelp Help = new AdvObjectHelp(BaseDetail.GetList()))
        {
            Help.ObjectId = ObjectId;

            SqlResult Result = ObjectHelpHandler.SaveObjectHelp(User, RunOption, Help);
            if (Result.ResultType == ResultType.Success)
                return JavaScript.ShowNotice(LogType.Debug, User.Title(Titles.Success), User.Message(Messages.Saved), string.Empty)
                .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, string.Empty));
            else
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorSave, string.Empty);
        }
    }
    /// <summary>
    /// Opens the stored entry by ObjectHelpId and shows it in the same form and page layout as
    /// InsertBoarding. A null result returns a NotFound warning notice.
    /// </summary>
    private static ActionResult EditBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectHelpId)
    {
        using (AdvObjectHelp Help = ObjectHelpHandler.Open(User, RunOption, ObjectHelpId))
        {
            try
            {
                if (Help != null)
                {
                    using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "help", ProgramId, ObjectId))
                    {
                        string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                        Back.Image = User.CreateIcon(RunOption, "/object/Back.png");
                        Back.AddAttribute(ItemAttribute.Source, Ultra_Type.Content);


                        return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectHelp " + ObjectName,
                                FormObjectBoarding.Show(User, RunOption, Help), "help", string.Empty, string.Empty, PageLinks, BaseDetail);
                    }
                }
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Notice), User.Message(Messages.NotFound), string.Empty);
            }
            catch (Exception Ex)
            {
                // Any exception while building the page is logged under "EditHelp" with its
                // message and answered with a BadRequest notice instead of being thrown.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "EditHelp", User.Message(Messages.BadRequest), Ex.Message);

                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.BadRequest), string.Empty);
            }
        }
    }

    /// <summary>
    /// Deleting takes two requests. Without a "Confirm" value that Code.CheckBoolean accepts, the
    /// stored entry is opened and handed to FormObjectHelp.Delete. With it, the entry is checked,
    /// deleted and the caller notified. Callers without the Delete access role are stopped first
    /// with a warning prolog.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectHelpId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete)) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "DeleteObject", User.Title(Titles.Success), User.Message(Messages.AccessRequired));//Error : You do not have enough permissions

        if (BaseDetail["Confirm"] != null && Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
        {
            // A zero row count from loading ObjectHelpId means no such entry, and the method stops
            // before calling Delete.
            using (JsonList PermissionDetail = ObjectHelpHandler.Load(User, RunOption, ObjectHelpId).ToDetailByRead())
            {
                if (PermissionDetail.Count == 0) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Deney, "DeletePermission", "Error", "Cannot find Permission");

                SqlResult Result = ObjectHelpHandler.Delete(User, RunOption, ObjectHelpId);

                if (Result.ResultType == ResultType.Success)
                {
                    // Only the presence of ReturnURL is checked. Its value is never read, and the
                    // caller receives the plain text "1".
                    if (BaseDetail["ReturnURL"] != null) return new ActionResult("1");

                    // Otherwise the reply chains a Done notice, a reload of the list and a dialog
                    // close. A failed delete returns the message that matches its result type.
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.Done))                     //Your job was done successfully.
                        .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, string.Empty))
                        .Append(JavaScript.CloseDialog());
                }
                return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Error), User.Message(Code.Message(Result.ResultType)), string.Empty);
            }
        }
        using (AdvObjectHelp Help = ObjectHelpHandler.Open(User, RunOption, ObjectHelpId))
        {
            return FormObjectHelp.Delete(User, RunOption, Help);
        }
    }

    /// <summary>
    /// BaseUrl is the root for the action dispatch, the list links and the reload URLs.
    /// </summary>
    private static string BaseUrl = "/admin/object/boarding/";
}
