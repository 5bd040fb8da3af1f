/*
 * Serves an admin page for managing a program's initial records: it lists them in a grid, shows
 * insert and edit forms, saves, and deletes after a confirmation step. Initial registers the
 * _ManageInitial dispatcher under BaseUrl. The dispatcher reads the action key from the request
 * and routes to one handler. Grid rows link to /edit/ and /Delete/ with a ProgramInitialId; the
 * dispatcher parses that id before calling those handlers. Insert and edit both build their page
 * from Form, whose save buttons post back to BaseUrl with the /Save/ action, which reaches
 * SaveInitial. After a successful save, SaveInitial drops the entry with the saved name from the
 * program's Initials collection.
 */
using SmartPlatform.Ultras;


public static class StudioInitialPage
{
    /// <summary>
    /// Registers _ManageInitial under the key studio.ManageInitial as a systemic, base, protected,
    /// platform and hidden action. It uses normal security and admin themes, is addressed at
    /// BaseUrl, and uses the Initial.png icon.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageInitial", "ManageInitial", _ManageInitial, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Initial.png");
    }
    static BaseOnPage BasePage = null;
    /// <summary>
    /// Shared by the registration, every page link, the form actions and the grid button URLs, so
    /// changing it moves all of them together.
    /// </summary>
    static string BaseUrl = "/admin/studio/Initialpage/";

    /// <summary>
    /// Routes each request by action key. An empty key renders the full page. "show" and "search"
    /// both return only the grid, with no page frame. Keys not listed fall to the default branch,
    /// which needs a numeric ProgramInitialId. For example, /delete/?ProgramInitialId=7 reaches
    /// DeleteInitial with 7. With ProgramInitialId=abc the parse fails and the wrong-parameters
    /// note is shown. A valid id with an unknown key gets Action_Not_Found.
    /// </summary>
    static ActionResult _ManageInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The program id comes from the signed-in user rather than the request, and is only passed
        // on to the delete and edit handlers.
        int ProgramId = User.ProgramId;
        string ActionKey = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (ActionKey)
        {
            case "":                                return Show(User, RunOption, BaseDetail);
            case "check":                           return Check(User, RunOption, BaseDetail);
            case "show":                            return ShowInitial(User, RunOption, BaseDetail);
            case "insert":                          return InsertInitial(User, RunOption, BaseDetail);
            case "run":                             return RunInitial(User, RunOption, BaseDetail);
            case "save":                            return SaveInitial(User, RunOption, BaseDetail);
            case "search":                          return ShowInitial(User, RunOption, BaseDetail);

            default:
                #region if

                // Only the id-based actions get here: a missing or empty ProgramInitialId skips
                // straight to the wrong-parameters note below.
                if (!BaseDetail.IsNullOrEmpty("ProgramInitialId"))
                {
                    int ProgramInitialId = 0;
                    // A non-numeric id also falls through to the wrong-parameters note rather than
                    // reaching a handler.
                    if (int.TryParse(BaseDetail["ProgramInitialId"].ToString(), out ProgramInitialId))
                    {
                        switch (ActionKey)
                        {
                            case "delete":          return DeleteInitial(User, RunOption, BaseDetail, ProgramId, ProgramInitialId);
                            case "edit":            return EditInitial(User, RunOption, BaseDetail, ProgramId, ProgramInitialId);
                            // Reached only when the id parsed but the key is neither delete nor
                            // edit.
                            default:                return new ActionResult(User.Message(Messages.Action_Not_Found));
                        }
                    }
                }

                #endregion
                // Shared failure answer for a missing, empty or non-numeric ProgramInitialId,
                // reported as an unacceptable result suggesting the URL is broken.
                return UltraPage.ShowNote
                (
                    /*User         */User,
                    /*RunOption    */RunOption,
                    /*Type         */ResultType.Unacceptable,
                    /*Title        */Titles.Manage,
                    /*MessageKey   */Messages.Parameters_Is_Wrong,
                    /*SuggestionKey*/new System.Enum[] { Suggestions.Url_Seems_Broken },
                    /*Link         */"",
                    /*LinkTitle    */""
                );
        }
    }

    #region ShowInitial

    /// <summary>
    /// Builds the default page. The grid from ShowInitial is wrapped by UltraPage.ShowPage with a
    /// link bar holding Back and Insert.
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.List))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);

            // Back points to the parent of BaseUrl, leaving this manager rather than returning to
            // its own list.
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl)); Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            AdvObjectItem Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Normal);

            // Insert leads to BaseUrl plus /Insert/, which the dispatcher routes to InsertInitial.
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/"); Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");

            return UltraPage.ShowPage
            (
                /*User         */User,
                /*RunOption    */RunOption,
                /*BaseUrl      */BaseUrl,
                /*Key          */"ManageInitial",
                /*Element      */ShowInitial(User, RunOption, BaseDetail),
                /*Type         */"initial",
                /*Icon         */"",
                /*Image        */"",
                /*PageLinks    */PageLinks,
                /*BaseDetail   */BaseDetail
            );
        }
    }

    #endregion

    #region Form

    /// <summary>
    /// Builds the insert/edit form from whatever BaseDetail holds. Each field is prefilled only
    /// when its key is present, so an insert shows empty fields and an edit shows the loaded
    /// record. The form posts to BaseUrl; its buttons add the /Save/ action.
    /// </summary>
    static ActionResult Form(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Ultras);

            AdvObjectItem ProgramInitialId = Form.Items.Add("ProgramInitialId", ComponentType.Hidden);
            // The hidden id carries the record identity through the post, so SaveInitial receives
            // it along with the edited fields.
            if (BaseDetail["ProgramInitialId"] != null) { ProgramInitialId.Value = new ActionResult(BaseDetail["ProgramInitialId"].ToString()); }

            AdvObjectItem InitialName = Form.Items.Add("InitialName", ComponentType.Text);
            if (BaseDetail["InitialName"] != null) { InitialName.Value = new ActionResult(BaseDetail["InitialName"].ToString()); }
            InitialName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem InitialTitle = Form.Items.Add("InitialTitle", ComponentType.Text);
            if (BaseDetail["InitialTitle"] != null) { InitialTitle.Value = new ActionResult(BaseDetail["InitialTitle"].ToString()); }
            InitialTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            AdvObjectItem InitialCode = Form.Items.Add("InitialCode", ComponentType.Text);
            if (BaseDetail["InitialCode"] != null) { InitialCode.Value = new ActionResult(BaseDetail["InitialCode"].ToString()); }
            InitialCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            InitialCode.Items = new AdvObjectItems();

            // The "..." button calls /platform/guid/ and writes the string it returns into the
            // InitialCode field, named by ClickOutputName.
            AdvObjectItem CodeGen = InitialCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Normal);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=InitialCode");
            CodeGen.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.String);
            CodeGen.AddAttribute(ItemAttribute.ClickOutputName, "InitialCode");

            #region InitialValue

            AdvObjectItem InitialValue;
            // A rich editor is used only when the business exists and enables its HTML editor
            // option; with no business the field falls back to plain multi-line text.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
            {
                InitialValue = Form.Items.Add("InitialValue", ComponentType.ClassicEditor, HtmlEditorType.Full);
            }
            else
            {
                InitialValue = Form.Items.Add("InitialValue", ComponentType.MultiText);
            }

            InitialValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            InitialValue.Class.Append("sp-html"); InitialValue.Class.Append("sp-ht-5");
            if (BaseDetail["InitialValue"] != null) { InitialValue.Value = new ActionResult(BaseDetail["InitialValue"].ToString()); }

            InitialValue.ItemIsCompiled = false;

            #endregion

            #region InitialNote

            AdvObjectItem InitialNote;
            // Same editor choice as for InitialValue, made independently for the note field.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
            {
                InitialNote = Form.Items.Add("InitialNote", ComponentType.ClassicEditor, HtmlEditorType.Full);
            }
            else
            {
                InitialNote = Form.Items.Add("InitialNote", ComponentType.MultiText);
            }
            InitialNote.Title = new AdvObjectPart(User.Title(Titles.Note));
            InitialNote.Class.Append("sp-html"); InitialNote.Class.Append("sp-ht-5");
            if (BaseDetail["InitialNote"] != null) { InitialNote.Value = new ActionResult(BaseDetail["InitialNote"].ToString()); }

            // The note field is tagged with the Full editor type whichever component was chosen
            // above.
            InitialNote.AddAttribute(ItemAttribute.Type, HtmlEditorType.Full.ToString());
            InitialValue.ItemIsCompiled = false;

            #endregion

            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Panel);
            Buttons.Items = new AdvObjectItems();
            // Save posts with the /Save/ action and places the returned notice in the divMessage
            // element.
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                Save.Action = new ActionResult("/Save/");
                Save.Class.Append(PlatformClass.Button); Save.Class.Append("sp-btn-save");
                Save.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.String);
                Save.AddAttribute(ItemAttribute.ClickOutputName, "divMessage");

            AdvObjectItem SaveBack = Form.Items.Add("SaveBack", ComponentType.Button, HtmlButtonType.Submit);
                SaveBack.Title = new AdvObjectPart(User.Title(Titles.Save_And_Back));
                // Posts the same save with Back=true added to the action.
                SaveBack.Action = new ActionResult("/Save/?Back=true");
                SaveBack.Class.Append(PlatformClass.Button); SaveBack.Class.Append("sp-btn-save");
                SaveBack.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.String);
                SaveBack.AddAttribute(ItemAttribute.ClickOutputName, "divMessage");

            // Empty target that both save buttons write their response into, as named by their
            // ClickOutputName.
            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Div);

            // The request list is passed as data alongside the prefilled item values.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    #endregion

    #region SaveInitial

    /// <summary>
    /// Builds a ProgramInitial from the full request list and hands it to
    /// ProgramInitialHandler.Save. On success, it removes any entry under the posted InitialName
    /// from the program's Initials collection and returns a success notice script. Otherwise it
    /// returns an error notice titled with the message for the result type, with the handler's note
    /// as the text.
    /// </summary>
    static ActionResult SaveInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ProgramInitial Initial = new ProgramInitial(BaseDetail.GetList()))
        {
            using (SqlResult Result = ProgramInitialHandler.Save(User, RunOption, Initial))
            {
                // The name is read from the posted fields, not from the saved record; it is the
                // key used for the Initials lookup below.
                string Name = BaseDetail["InitialName"].ToString();
                if (Result.ResultType == ResultType.Successful) 
                {
                    ProgramBase Program = User.Program(RunOption);
                    // Checked first, so removal runs only when an entry with that name is held.
                    if (Program.Initials[Name] != null)
                    {
                        Program.Initials.Remove(Name);
                    }

                    return JavaScript.ShowNotice
                    (
                        LogType.Successful, 
                        User.Title(Titles.Message), 
                        User.Message(Messages.Record_Successfully_Saved), 
                        ""
                    );
                }
                else
                {
                    // The title comes from Code.Message for the failing result type and the body
                    // from Result.Note, so the handler's own explanation reaches the user.
                    return JavaScript.ShowNotice
                    (
                        LogType.Error, 
                        User.Message(Code.Message(Result.ResultType)), 
                        Result.Note, 
                        ""
                    );
                }
            }
        }
    }
    #endregion

    #region RunInitial

    /// <summary>
    /// Always answers Successful and uses none of its arguments.
    /// </summary>
    static ActionResult RunInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Successful);
    }

    #endregion

    #region DeleteInitial

    /// <summary>
    /// Works in two requests, with the delete-access check applied to both. The first, without
    /// Confirm, renders a form holding hidden Confirm=True, ProgramId and ProgramInitialId. The
    /// second arrives with Confirm and deletes the record built from the posted fields.
    /// </summary>
    static ActionResult DeleteInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramInitialId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            return Application.ShowProlog(User, RunOption, LogType.Denied, ResultType.None, "DeleteInitial", User.Title(Titles.Message), User.Message(Messages.Permission_Denied));
        }

        if (BaseDetail["Confirm"] != null)
        {
            // The confirmation form sends True; any value CheckBoolean rejects ends in the
            // canceled message without deleting.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {

                // The record is built from the posted list, which carries the ProgramInitialId
                // from the hidden field.
                using (ProgramInitial Initial = new ProgramInitial(BaseDetail.GetList()))
                {
                    SqlResult Result = ProgramInitialHandler.Delete(User, RunOption, Initial);
                    if (Result.ResultType == ResultType.Successful) { return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Message), User.Message(Messages.Record_Successfully_Deleted), ""); }
                    else { return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.Unable_To_Delete_Record), ""); }
                }
            }
            else { return new ActionResult(User.Message(Messages.Operation_Canceled)); }
        }
        else
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Div))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem From = Page.Items.Add("From", ComponentType.Form);
                From.Items = new AdvObjectItems();
                // Posts back to BaseUrl; the Delete button's /Delete/ action brings the request
                // back to this method with Confirm set.
                From.Action = new ActionResult(BaseUrl);

                AdvObjectItem Confirm = From.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("True");

                AdvObjectItem ProgramIdItem = From.Items.Add("ProgramId", ComponentType.Hidden);
                ProgramIdItem.Value = new ActionResult(ProgramId.ToString());

                AdvObjectItem ProgramInitialIdItem = From.Items.Add("ProgramInitialId", ComponentType.Hidden);
                ProgramInitialIdItem.Value = new ActionResult(ProgramInitialId.ToString());

                AdvObjectItem Delete = From.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Action = new ActionResult("/Delete/");
                    Delete.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.String);
                    Delete.AddAttribute(ItemAttribute.ClickOutputName, "Message");

                // Receives the delete result through the Delete button's ClickOutputName.
                AdvObjectItem Message = From.Items.Add("Message", ComponentType.Div);

                // Every value is set on the items directly, so an empty JSON object is passed as
                // data.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
            }
        }
    }
    #endregion

    #region EditInitial

    /// <summary>
    /// Loads the record by id and turns it into a detail list. If it has rows, it wraps that list
    /// in new Parameters so Form prefills every field from the stored values. An empty result
    /// returns the not-found message instead of a form.
    /// </summary>
    static ActionResult EditInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramInitialId)
    {
        using (JsonList List = ProgramInitialHandler.Load(User, RunOption, ProgramInitialId).ToDetailByRead())
        {
            if (List.Count > 0)
            {
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.List))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);

                    // Back returns to BaseUrl, the record list, unlike the default page, whose
                    // Back goes to the parent.
                    Back.Action = User.CreateUrl(RunOption, BaseUrl); ; Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage
                    (
                        /*User         */ User,
                        /*RunOption    */ RunOption,
                        /*BaseUrl      */ BaseUrl + "/edit/",
                        /*Key          */ "EditInitial",
                        /*Element      */ Form(User, RunOption, new Parameters(List)),
                        /*Type         */ "Initial",
                        /*Icon         */ "",
                        /*Image        */ "",
                        /*PageLinks    */ PageLinks,
                        /*BaseDetail   */ BaseDetail
                    );
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.The_Record_Not_Found));
            }
        }
    }
    #endregion

    #region InsertInitial

    /// <summary>
    /// Renders the same Form with the request's own parameters, so any field values passed in the
    /// URL prefill the new record.
    /// </summary>
    static ActionResult InsertInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.List))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);

            Back.Action = User.CreateUrl(RunOption, BaseUrl); ; Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage
            (
                /*User         */ User,
                /*RunOption    */ RunOption,
                /*BaseUrl      */ UltraUrl.Combine(BaseUrl, "/Insert/"),
                /*Key          */ "InsertInitial",
                /*Element      */ Form(User, RunOption, BaseDetail),
                /*Type         */ "Initial",
                /*Icon         */ "",
                /*Image        */ "",
                /*PageLinks    */ PageLinks,
                /*BaseDetail   */ BaseDetail
            );
        }
    }

    #endregion

    #region ShowInitial

    /// <summary>
    /// Binds a grid to every record returned by ProgramInitialHandler.Loads. Columns: a running row
    /// number, the title, the action, and Edit and Delete buttons. The [ProgramInitialId]
    /// placeholder in each button URL is filled per row. Used by the full page and by the show and
    /// search actions.
    /// </summary>
    static ActionResult ShowInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            Grid.Data = ProgramInitialHandler.Loads(User, RunOption);

            AdvObjectItem row = Grid.Items.Add("row", ComponentType.Label);
            // [inc(_index)] yields a running row number per grid row, in a 35-wide column.
            row.Title = new AdvObjectPart(User.Title(Titles.Row)); row.Value = new ActionResult("[inc(_index)]"); row.ItemWidth = 35;

            row = Grid.Items.Add("InitialTitle", ComponentType.Label);
            row.Title = new AdvObjectPart(User.Language.GetString("InitialTitle"));

            row = Grid.Items.Add("InitialAction", ComponentType.Label);
            row.Title = new AdvObjectPart(User.Language.GetString("InitialAction"));

            AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Normal);
            // Opens /edit/ for the row's record, which the dispatcher parses and passes to
            // EditInitial.
            Edit.ItemWidth = 50; Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramInitialId=[ProgramInitialId]"); Edit.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");

            AdvObjectItem Delete = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Normal);
            // Goes to /Delete/ without Confirm, so DeleteInitial first shows its confirmation
            // form.
            Delete.ItemWidth = 50; Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramInitialId=[ProgramInitialId]"); Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Delete.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.ImageAndTitle);

            // Draws the delete icon at 0.6 of its width and height.
            Delete.AddAttribute(ItemAttribute.ImageWidth, 0.6);
            Delete.AddAttribute(ItemAttribute.ImageHeight, 0.6);

            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    #endregion

    #region Check

    /// <summary>
    /// Always returns the fixed text "Start Application", whatever the request holds.
    /// </summary>
    static ActionResult Check(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("Start Application");
    }
    #endregion
}
