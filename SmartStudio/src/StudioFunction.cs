/// <summary>
/// Serves an admin page for managing stored functions. Initial registers one entry point,
/// ManageFunction, which reads the requested action and routes it to the list, insert, edit,
/// delete, run or save handler. Insert and edit both wrap the shared Form builder in a page with a
/// back link. Delete first renders a confirmation form and performs the delete on the follow-up
/// request. Save writes through ApplicationFunctionHandler and then replaces the same-named entry
/// in the in-memory Application.Functions collection. Each handler builds a tree of AdvObjectItem
/// components and hands it to ElementCompiler or UltraPage for rendering, with every URL rooted at
/// BaseUrl.
/// </summary>
public static class StudioFunction
{
    /// <summary>
    /// Initial has to run before any request can reach ManageFunction. Application.Add is what
    /// binds the "studio.ManageFunction" key to the handler, together with its action types,
    /// security level, theme, base URL and icon.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageFunction", "ManageFunction", ManageFunction, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Function.png");
    }
    private static ActionResult ManageFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Code.GetActionType picks the action from the user, run option, request values and
        // BaseUrl. "show" and "search" share the same grid, and any other value falls to default.
        switch (Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), BaseUrl))
        {
            case "show":
            case "search":
                return ShowFunction(User, RunOption, BaseDetail);
            case "insert":
                return InsertFunction(User, RunOption, BaseDetail);
            case "edit":
                return EditFunction(User, RunOption, BaseDetail);
            case "delete":
                return DeleteFunction(User, RunOption, BaseDetail);
            case "run":
                return RunFunction(User, RunOption, BaseDetail);
            case "save":
                return SaveFunction(User, RunOption, BaseDetail);
            default:
                // Unlike show/search, which return only the compiled grid, default embeds the grid
                // in a full page with navigation links.
                ActionResult Result = ShowFunction(User, RunOption, BaseDetail);
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton);
                    Back.Action = User.CreateUrl(RunOption, "/admin/object/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // Both link buttons are added under the name "Back". This second one points to
                    // BaseUrl plus "/insert/" and is labelled Insert, so it opens the empty form.
                    Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                    Back.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                    Back.Image = User.CreateIcon(RunOption, "/object/insert.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageFunction", Result, "function", "", "", PageLinks, BaseDetail);
                }
        }
    }

    private static ActionResult ShowFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Rows come from ApplicationFunctionHandler.Loads. The columns are row number, name,
        // title, and edit and delete buttons whose URLs carry each row's id.
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Table))
        {
            Grid.Items = new AdvObjectItems();
            Grid.Data = ApplicationFunctionHandler.Loads(User, RunOption);
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Text);
            Row.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
            // The row-number cell holds the template text "[inc(_index)]" rather than a computed
            // number, so the value is produced when the grid is compiled.
            Row.Value = new ActionResult("[inc(_index)]");
            Row.ItemWidth = 35;
            Row = Grid.Items.Add("FunctionName", ComponentType.Text);
            Row.Title = new AdvObjectPart(User.Language.GetString("FunctionName"));
            Row = Grid.Items.Add("FunctionTitle", ComponentType.Text);
            Row.Title = new AdvObjectPart(User.Language.GetString("FunctionTitle"));
            Row = Grid.Items.Add("Edit", ComponentType.HtmlButton);
            Row.ItemWidth = 50;
            // "[ApplicationFunctionId]" is a per-row placeholder, so a row whose id is 7 links to
            // the edit URL ending "?ApplicationFunctionId=7". EditFunction reads that same key.
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationFunctionId=[ApplicationFunctionId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Row.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Row = Grid.Items.Add("Delete", ComponentType.HtmlButton);
            Row.ItemWidth = 50;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ApplicationFunctionId=[ApplicationFunctionId]");
            Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Row.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            // Only the delete button is given the Submit type. It reaches DeleteFunction without
            // Confirm, which shows the confirmation form first.
            Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
            Row.AddAttribute(ItemAttribute.Opacity, 0.6);
            Row.AddAttribute(ItemAttribute.HoverOpacity, 0.6);
            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Insert and edit share this form. Each field is prefilled only when BaseDetail holds a value
    /// under its name. The field names are the keys SaveFunction and Function read back, so
    /// renaming a field here breaks saving.
    /// </summary>
    private static ActionResult Form(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.TableLayout);
            AdvObjectItem ApplicationFunctionId = Form.Items.Add("ApplicationFunctionId", ComponentType.Hidden);
            // The hidden id travels with the form so a save request carries the record's id. On
            // insert it stays empty unless the request supplied one.
            if (BaseDetail["ApplicationFunctionId"] != null) ApplicationFunctionId.Value = new ActionResult(BaseDetail["ApplicationFunctionId"].ToString());
            AdvObjectItem FunctionName = Form.Items.Add("FunctionName", ComponentType.Auto);
            if (BaseDetail["FunctionName"] != null) FunctionName.Value = new ActionResult(BaseDetail["FunctionName"].ToString());
            FunctionName.Title = new AdvObjectPart(User.Title(Titles.FunctionName));
            AdvObjectItem FunctionTitle = Form.Items.Add("FunctionTitle", ComponentType.Auto);
            if (BaseDetail["FunctionTitle"] != null) FunctionTitle.Value = new ActionResult(BaseDetail["FunctionTitle"].ToString());
            FunctionTitle.Title = new AdvObjectPart(User.Title(Titles.FunctionTitle));
            AdvObjectItem FunctionCode = Form.Items.Add("FunctionCode", ComponentType.Auto);
            if (BaseDetail["FunctionCode"] != null) FunctionCode.Value = new ActionResult(BaseDetail["FunctionCode"].ToString());
            FunctionCode.Title = new AdvObjectPart(User.Title(Titles.FunctionCode));
            FunctionCode.Items = new AdvObjectItems();
            AdvObjectItem CodeGen = FunctionCode.Items.Add("CodeGen", ComponentType.HtmlButton);
            CodeGen.Title = new AdvObjectPart("...");
            // The "..." button sends an Ajax request to the platform guid URL, and the Output
            // attribute writes the response into the FunctionCode field.
            CodeGen.Action = new ActionResult("/platform/guid/?result=FunctionCode");
            CodeGen.AddAttribute(ItemAttribute.Type, Ultra_Type.Ajax);
            CodeGen.AddAttribute(ItemAttribute.Output, "FunctionCode");

            AdvObjectItem FunctionValue;
            // When the business option enables the HTML editor, the value and note fields use the
            // editor component, and otherwise plain text areas. User.Business is checked for null
            // before its Option is read.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                FunctionValue = Form.Items.Add("FunctionValue", ComponentType.Methods, HtmlEditorType.HtmlTextArea);
            else FunctionValue = Form.Items.Add("FunctionValue", ComponentType.TextArea);
            FunctionValue.Title = new AdvObjectPart(User.Title(Titles.FunctionValue));
            FunctionValue.Class.Append("sp-html");
            FunctionValue.Class.Append("sp-ht-5");
            if (BaseDetail["FunctionValue"] != null) FunctionValue.Value = new ActionResult(BaseDetail["FunctionValue"].ToString());
            // The value and note fields are the only items set to ItemIsCompiled = false; the
            // other fields keep their default.
            FunctionValue.ItemIsCompiled = false;

            AdvObjectItem FunctionNote;
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                FunctionNote = Form.Items.Add("FunctionNote", ComponentType.Methods, HtmlEditorType.HtmlTextArea);
            else FunctionNote = Form.Items.Add("FunctionNote", ComponentType.TextArea);
            FunctionNote.Title = new AdvObjectPart(User.Title(Titles.FunctionNote));
            FunctionNote.Class.Append("sp-html");
            FunctionNote.Class.Append("sp-ht-5");
            if (BaseDetail["FunctionNote"] != null) FunctionNote.Value = new ActionResult(BaseDetail["FunctionNote"].ToString());
            // Only the note field gets an explicit EditorType attribute naming the HTML text area,
            // whichever component was chosen above.
            FunctionNote.AddAttribute(ItemAttribute.EditorType, HtmlEditorType.HtmlTextArea.ToString());
            FunctionNote.ItemIsCompiled = false;
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.ButtonGroup);
            Buttons.Items = new AdvObjectItems();
            // Save and SaveBack both post by Ajax relative to the form action and write their
            // response into divMessage. SaveBack adds Back=true, which makes SaveFunction append a
            // jump back to the list.
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/Save/");
            Save.Class.Append(PlatformClass.Clearfix);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Type, Ultra_Type.Ajax);
            Save.AddAttribute(ItemAttribute.Output, "divMessage");

            AdvObjectItem SaveBack = Form.Items.Add("SaveBack", ComponentType.HtmlButton, HtmlButtonType.Submit);
            SaveBack.Title = new AdvObjectPart(User.Title(Titles.SaveandBack));
            SaveBack.Action = new ActionResult("/Save/?Back=true");
            SaveBack.Class.Append(PlatformClass.Clearfix);
            SaveBack.Class.Append("sp-btn-save");
            SaveBack.AddAttribute(ItemAttribute.Type, Ultra_Type.Ajax);
            SaveBack.AddAttribute(ItemAttribute.Output, "divMessage");
            // divMessage is the container that both save buttons name as their Output target, so
            // it must keep this name.
            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Container);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
        }
    }

    private static ActionResult InsertFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton);
            Back.Action = User.CreateUrl(RunOption, BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // Insert passes the raw request values to Form, so any posted field names prefill the
            // new form.
            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/Insert/"), "InsertFunction", Form(User, RunOption, BaseDetail), "Function", "", "", PageLinks, BaseDetail);
        }
    }

    private static ActionResult EditFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Edit expects ApplicationFunctionId in the request. The loaded record is turned into a
        // list, and an empty list means no record matched, which returns the DataNotFound message
        // instead of a page.
        using (JsonList Detail = ApplicationFunctionHandler.Load(User, RunOption, BaseDetail["ApplicationFunctionId"].ToString()).ToDetailByRead())
        {
            if (Detail.Count > 0)
            {
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The stored record, not the request, is wrapped in Parameters so that Form
                    // prefills every field from the database. The original BaseDetail still goes
                    // to the page.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", "EditFunction", Form(User, RunOption, new Parameters(Detail)), "Function", "", "", PageLinks, BaseDetail);
                }
            }
            else
                return new ActionResult(User.Message(Messages.DataNotFound));
        }
    }

    private static ActionResult DeleteFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // GetValueOrDefault turns a missing permission into false, so delete is refused unless
        // CanDelete is explicitly true. The refusal goes through ShowProlog with a security log
        // type.
        if (!RunOption.Access.CanDelete.GetValueOrDefault())
            return Application.ShowProlog(User, RunOption, LogType.Security, ResultType.None, "DeleteFunction", User.Title(Titles.Function), User.Message(Messages.Delete));
        else
        {
            string Id = BaseDetail["ApplicationFunctionId"].ToString();
            // Deletion takes two requests. Without Confirm, a form is rendered that posts
            // Confirm=True and the id back. With Confirm, only a value that Code.CheckBoolean
            // accepts deletes, and anything else returns NotDelete.
            if (BaseDetail["Confirm"] != null)
            {
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    SqlResult Result = ApplicationFunctionHandler.Delete(User, RunOption, BaseDetail["ApplicationFunctionId"].ToString());
                    if (Result.ResultType == ResultType.Ok)
                    {
                        // After a successful delete, ApplicationInitial.InitialFunction runs again
                        // before the success notice is returned. A failed result is mapped to a
                        // message through Code.Message.
                        ApplicationInitial.InitialFunction(User, RunOption);
                        return JavaScript.ShowNotice(LogType.deleted, User.Title(Titles.Function), User.Message(Messages.DeletedAccept));
                    }
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)));
                }
                else
                    return new ActionResult(User.Message(Messages.NotDelete));
            }
            else
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem From = Page.Items.Add("From", ComponentType.Form);
                    From.Items = new AdvObjectItems();
                    From.Action = new ActionResult(BaseUrl);
                    AdvObjectItem Confirm = From.Items.Add("Confirm", ComponentType.Hidden);
                    Confirm.Value = new ActionResult("True");
                    AdvObjectItem AdministrationFunctionId = From.Items.Add("ApplicationFunctionId", ComponentType.Hidden);
                    AdministrationFunctionId.Value = new ActionResult(Id);
                    AdvObjectItem DeleteButton = From.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
                    DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    DeleteButton.Action = new ActionResult("/Delete/");
                    DeleteButton.AddAttribute(ItemAttribute.Type, Ultra_Type.Ajax);
                    DeleteButton.AddAttribute(ItemAttribute.Output, "Message");
                    AdvObjectItem Message = From.Items.Add("Message", ComponentType.Container);
                    // The confirmation form is compiled against an empty JsonObject, so request
                    // values do not feed into it. Its own hidden fields carry the id forward.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, (JsonList)new JsonObject());
                }
            }
        }
    }

    private static ActionResult RunFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("");
    }

    private static ActionResult SaveFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The Function is built from all request values and saved. FunctionName and FunctionValue
        // are then read directly from the request, so both must be present.
        using (Function function = new Function((JsonList)BaseDetail.GetList()))
        {
            SqlResult Result = ApplicationFunctionHandler.Save(User, RunOption, function);
            string FunctionName = BaseDetail["FunctionName"].ToString();
            if (Result.ResultType == ResultType.Ok)
            {
                // An existing entry with the same name is removed before the add, which keeps one
                // in-memory entry per name. For example, saving "Tax" twice leaves a single "Tax"
                // holding the latest FunctionValue, registered as a database-sourced code
                // function.
                if (Application.Functions[FunctionName] != null)
                {
                    Application.Functions.Remove(FunctionName);
                }
                Application.Functions.Add(FunctionSource.Database, FunctionType.Code, FunctionName, BaseDetail["FunctionValue"].ToString(), null, new string[0], "");
                ActionResult Saved = JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Function), User.Message(Messages.SaveAccept));
                // Only a Back value that CheckBoolean accepts appends the ShowPage script, so the
                // success notice is followed by a return to the list at BaseUrl.
                if (BaseDetail["Back"] != null && Code.CheckBoolean(BaseDetail["Back"].ToString()))
                    Saved.Append(JavaScript.ShowPage(BaseUrl, ""));
                return Saved;
            }
            else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)));
        }
    }

    /// <summary>
    /// Every URL in the page, grid and forms is built from this root, so changing it moves all
    /// links together.
    /// </summary>
    private static string BaseUrl = "/admin/studio/function/";
}
