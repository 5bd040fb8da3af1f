/*
 * Serves the admin pages for a program's data model tables. Show checks access, asks
 * Code.GetActionType to pick an action from the request parameters and BaseUrl, and then hands off
 * to the matching handler or, by default, builds the management page. That page stacks three
 * parts: a program drop-down with Refresh and Update buttons aimed at the divTableResult section,
 * the grid of models built by Search, and Back and Insert links, all wrapped by
 * UltraPage.ShowPage. Grid row buttons link back under BaseUrl to the field, Show, delete and
 * update paths, carrying ProgramModelId and the chosen ProgramId. SaveTable and Delete switch page
 * themes off and answer with JavaScript notices, and Delete works across two requests: first a
 * confirmation prompt, then the deletion.
 */
using SmartPlatform;
using SmartFramework;
using System;
using System.IO;

static class DataTable
{
    /// <summary>
    /// Route prefix shared by every link, form action and redirect built here; Show also passes it
    /// to Code.GetActionType when picking an action.
    /// </summary>
    static string BaseUrl = "/admin/studio/datamodel/table/";
    /// <summary>
    /// A user failing the Access role check gets only a warning note. Otherwise the action name
    /// from Code.GetActionType selects a handler, and any name not listed in the switch falls
    /// through to the default management page.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult r;
        if (RunOption.CheckAccess(User, AccessRole.Access) == false)
            r = UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.accessDenied), User.Title(Titles.operation), User.Message(Messages.wdyntaphtci));
        else
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "insert":
                    r = InsertTable(User, RunOption, BaseDetail);
                    break;
                case "edit":
                    r = EditTable(User, RunOption, BaseDetail);
                    break;
                case "wizard":
                    r = Wizardtable(User, RunOption, BaseDetail);
                    break;
                case "save":
                    r = SaveTable(User, RunOption, BaseDetail);
                    break;
                case "field":
                    r = DataTableField.Show(User, RunOption, BaseDetail);
                    break;
                case "show":
                    r = ShowTable(User, RunOption, BaseDetail);
                    break;
                case "delete":
                    r = Delete(User, RunOption, BaseDetail);
                    break;
                default:
                    r = new ActionResult(ResultType.Completed);
                    // The outer Page holds the filter form and an empty divTableResult section.
                    // Both the Refresh and Update buttons carry the RefreshSection type with
                    // divTableResult as their target.
                    using (AdvObjectItem objForm = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        objForm.Items = new AdvObjectItems();
                        AdvObjectItem objForm1 = objForm.Items.Add("Form", ComponentType.PopPageForm);
                        objForm1.Action = User.CreateUrl(RunOption, BaseUrl);
                        objForm1.Items = new AdvObjectItems();
                        objForm1.Class.Append(PlatformClass.FormManagePage);
                        AdvObjectItem objFormProgramId = objForm1.Items.Add("ProgramId", ComponentType.DropDown);
                        objFormProgramId.Title = new AdvObjectPart(User.Title(Titles.programName));
                        // The drop-down keeps the program the request already selected, when one
                        // was sent.
                        if (BaseDetail.IsNullOrEmpty("ProgramId") == false)
                            objFormProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                        // فهرست برنامه خود سیستم
                        // فهرست برنامه‌های قرار گرفته تحت نظر این برنامه ، در صورت وجود
                        ProgramList Programs = User.Programs(RunOption);
                        // When User.Programs returns null, the drop-down is left without data
                        // instead of failing.
                        if (Programs != null)
                            objFormProgramId.Data = Programs.ToData(User, RunOption, ProgramChoice.All, ProgramVisible.All);
                        objFormProgramId.AddAttribute(ItemAttribute.Style, 6);
                        
                        AdvObjectItem objFormButton = objForm1.Items.Add("Buttons", ComponentType.Group);
                        objFormButton.Items = new AdvObjectItems();
                        objFormButton.AddAttribute(ItemAttribute.Style, 6);
                        
                        AdvObjectItem objFormButtonRefresh = objFormButton.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Submit);
                        objFormButtonRefresh.Title = new AdvObjectPart(User.Title(Titles.refresh));
                        objFormButtonRefresh.Action = new ActionResult("/");
                        objFormButtonRefresh.Class.Append(PlatformClass.FormManagePageSubmitButton);
                        objFormButtonRefresh.Class.Append("sp-btn-refresh");
                        objFormButtonRefresh.AddAttribute(ItemAttribute.Type, Ultra_Type.RefreshSection);
                        objFormButtonRefresh.AddAttribute(ItemAttribute.Target, "divTableResult");

                        // بروز رسانی
                        AdvObjectItem objFormButtonUpdate = objFormButton.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ajax);
                        objFormButtonUpdate.Title = new AdvObjectPart(User.Title(Titles.Update2));
                        objFormButtonUpdate.Action = User.CreateUrl(RunOption, BaseUrl);
                        objFormButtonUpdate.Class.Append(PlatformClass.FormManagePageSubmitButton);
                        objFormButtonUpdate.Class.Append("sp-btn-update");
                        objFormButtonUpdate.AddAttribute(ItemAttribute.Type, Ultra_Type.RefreshSection);
                        objFormButtonUpdate.AddAttribute(ItemAttribute.Target, "divTableResult");
                        
                        AdvObjectItem objFormSection = objForm.Items.Add("divTableResult", ComponentType.Page);
                        
                        // The tree is compiled inside the using block, because objForm is disposed
                        // when the block ends.
                        r = ElementCompiler.Compile(User, RunOption, objForm, RunOption.DrawOption, BaseDetail.GetList());
                    }

                    // The grid from Search is appended after the compiled form, so it follows the
                    // form in the page body.
                    r.Append(Search(User, RunOption, BaseDetail));
                    using (AdvObjectItem objFormLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
                    {
                        // ProgramId defaults to User.ProgramId and is replaced only when the
                        // request's ProgramId parses as an integer. For example, ProgramId=abc
                        // leaves the user's own id in the Back and Insert links.
                        int ProgramId = User.ProgramId;
                        int Prog;
                        if (BaseDetail["ProgramId"] != null)
                            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out Prog))
                                ProgramId = Prog;
                        
                        objFormLink.Items = new AdvObjectItems();
                        AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
                        // Back goes to the parent of BaseUrl and keeps the selected program in its
                        // query string.
                        objFormLinkNew.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?ProgramId=" + ProgramId.ToString());
                        objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
                        objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");
                        
                        AdvObjectItem objFormLinkWizard = objFormLink.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ajax);
                        objFormLinkWizard.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString());
                        objFormLinkWizard.Title = new AdvObjectPart(User.Title(Titles.insert));
                        objFormLinkWizard.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                        
                        // The body built so far in r becomes the content of the ManageDataBase
                        // page, with objFormLink supplying its links; r is then reassigned to the
                        // finished page.
                        r = UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageDataBase", r, "ManageDataBase", "", "", objFormLink, BaseDetail);
                    }

                    break;
            }
        return r;
    }
    /// <summary>
    /// Builds the grid of the selected program's models. The program id comes from the request, or
    /// else from User.Program(RunOption), and ProgramModelHandler.Load is called with parent id 0.
    /// </summary>
    static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        int parentId = 0;
        
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            // The number of grid rows is capped at Application.MaxRowCount.
            Grid.AddAttribute(ItemAttribute.Rows, Application.MaxRowCount);
            Grid.AddEvent(ItemEvent.Insert, BaseUrl);
            // Bracketed names such as [ProgramModelId] stay in the URL as tokens. By contrast, the
            // ProgramId in the button URLs below is fixed when the grid is built.
            Grid.AddEvent(ItemEvent.Edit, BaseUrl + "/?ProgramModelId=[ProgramModelId]&ProgramId=[ProgramId]");
            Grid.Items = new AdvObjectItems();

            int rows;
            ProgramModels Models = ProgramModelHandler.Load(User, RunOption, ProgramId, parentId, out rows);
            // If Load returns null, the grid still gets its columns but has no data.
            if (Models != null)
                Grid.Data = Models.ToData(User, RunOption);
            
            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Auto);
            Column.ItemWidth = 35;
            Column.Title = new AdvObjectPart("Row");
            Column.Value = new ActionResult("[inc(_Index)]");
            
            Column = Grid.Items.Add("ModelName", ComponentType.Auto);
            Column.ItemWidth = 150;
            Column.Title = new AdvObjectPart("Name");
            
            Column = Grid.Items.Add("ModelTitle", ComponentType.Auto);
            Column.ItemWidth = 120;
            Column.Title = new AdvObjectPart("Title");
            
            Column = Grid.Items.Add("field", ComponentType.Button, HtmlButtonType.Ajax);
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, BaseUrl, "/field/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Column.Title = new AdvObjectPart(User.Language.GetString("Field"));
            Column.Image = User.CreateIcon(RunOption, "/object/Field.png");

            Column = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Ajax);
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Column.Title = new AdvObjectPart(User.Language.GetString("Show"));
            Column.Image = User.CreateIcon(RunOption, "/object/Show.png");
            // Show and Delete open as popup sections, with width and height attributes of 0.8 for
            // Show and 0.6 for Delete.
            Column.AddAttribute(ItemAttribute.Type, Ultra_Type.PopupSection);
            Column.AddAttribute(ItemAttribute.Width, 0.8);
            Column.AddAttribute(ItemAttribute.Height, 0.8);

            Column = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ajax);
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Column.AddAttribute(ItemAttribute.Type, Ultra_Type.PopupSection);
            Column.AddAttribute(ItemAttribute.Width, 0.6);
            Column.AddAttribute(ItemAttribute.Height, 0.6);

            Column = Grid.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ajax);
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?ProgramModelId=[ProgramModelId]&ProgramId=" + ProgramId.ToString());
            Column.Title = new AdvObjectPart(User.Language.GetString("update"));
            Column.Image = User.CreateIcon(RunOption, "/object/update.png");

            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Requires TableName and ProgramId, then redirects the browser to the table page for them. A
    /// dotted name overrides any Schema parameter and is split at the first dot, so sales.Orders
    /// gives schema sales and table Orders, while a.b.c gives schema a and table b.c.
    /// </summary>
    static ActionResult Wizardtable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["TableName"] == null || BaseDetail["ProgramId"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterRequired, "Wizardtable", "Cannot find Parameter", "TableName or ProgramId");
        string TableName = BaseDetail["TableName"].ToString();
        // Schema defaults to dbo when neither the Schema parameter nor a dotted table name
        // supplies one.
        string Schema = "dbo";
        if (BaseDetail["Schema"] != null)
            Schema = BaseDetail["Schema"].ToString();
        if (TableName.Contains("."))
        {
            Schema = TableName.Substring(0, TableName.IndexOf("."));
            TableName = TableName.Substring(TableName.IndexOf(".") + 1);
        }
        int ProgramId;
        // A non-numeric ProgramId leaves 0 here, since int.TryParse sets its out value to 0 on
        // failure.
        int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        
        // Schema and table are escaped with Uri.EscapeDataString, so dots, spaces or ampersands in
        // them cannot split the query string.
        return JavaScript.ShowPage(BaseUrl + "?ProgramId=" + ProgramId.ToString() + "&Schema=" + Uri.EscapeDataString(Schema) + "&table=" + Uri.EscapeDataString(TableName));
    }
    /// <summary>
    /// Saves a model posted from the model form and answers with a JavaScript notice of success,
    /// failure or invalid input.
    /// </summary>
    static ActionResult SaveTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Themes are turned off for this response, which carries only a notice script.
        RunOption.Page.ShowThemes = false;
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
        {
            // The model is filled from the request's whole parameter list, which is handed to
            // ProgramModel's constructor.
            using (ProgramModel Model = new ProgramModel(BaseDetail.GetList()))
            {
                SqlResult sr = ProgramModelHandler.SaveModel(User, RunOption, Model);
                if (sr.ResultType == ResultType.Completed)
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.operation), User.Message(Messages.saveSuccessful), "");
                // On failure, the headline comes from Code.Message for the result type and the
                // detail from the SqlResult's Note.
                return JavaScript.ShowNotice(LogType.Error, User.Message(Code.Message(sr.ResultType)), sr.Note, "");
            }
        }
        // Reached when ModelName is missing or empty; nothing is saved.
        return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.invalidSelection), User.Message(Messages.dataEnteredNotValid), "");
    }
    /// <summary>
    /// Renders the Tree.htm template against the models of the selected program, with BaseOnDetail
    /// supplying nested data for its sections.
    /// </summary>
    static ActionResult ShowTree(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        using (AdvObjectItem objPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            objPage.Items = new AdvObjectItems();
        }
        ActionResult r;
        ActionMessage err;
        // The template is read from the SmartStudio plugin folder with ActionCache.Ignore.
        r = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/DataModel/Tree.htm", ActionCache.Ignore, out err);
        try
        {
            // The template text becomes the Ultra section that UltraCompiler fills with the
            // models' data.
            using (Ultra Sec = new Ultra(r.ToString(), null, 1, 1, 0, 0))
            // خواندن داده‌های موجود در این قسمت
            using (AdvData Data = User.Program(RunOption, ProgramId).Models(User, RunOption).ToData(User, RunOption))
            {
                // During compilation, the section calls BaseOnDetail to obtain nested data per
                // row.
                Sec.OnDetail = BaseOnDetail;
                // The compiled text is wrapped in a new ActionResult before the finally block
                // disposes r, the template result.
                return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Sec, Data, null, BaseDetail.GetList()));
            }
        }
        finally
        {
            // r is disposed whether compilation returns or throws.
            if (r != null)
                r.Dispose();
        }
    }
    /// <summary>
    /// Detail callback for Ultra compilation. Only a section named items, matched
    /// case-insensitively, gets data: the model of the current program whose id equals the row's
    /// TableId. Every other section, and an id with no model, yields null.
    /// </summary>
    public static AdvData BaseOnDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow Detail, JsonList BaseDetail)
    {
        string Detail1;
        Detail1 = UltraSection.Name.ToLower();
        switch (Detail1)
        {
            case "items":
                int Mid;
                // A TableId that does not parse becomes 0 before the lookup.
                int.TryParse(Detail["TableId"].ToString(), out Mid);
                ProgramModel Model = User.Program(RunOption).Models(User, RunOption).GetById(Mid);
                if (Model != null)
                    return Model.ToData(User, RunOption);
                break;
        }
        return null;
    }
    /// <summary>
    /// Compiles a Page item with no children, so the Show popup receives an empty page.
    /// </summary>
    static ActionResult ShowTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        using (AdvObjectItem objPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            objPage.Items = new AdvObjectItems();
            return ElementCompiler.Compile(User, RunOption, objPage, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Shows the model form for a blank ProgramModel preset with the program id, inside the
    /// ManageDataBase page with a Back link.
    /// </summary>
    static ActionResult InsertTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objFormLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            objFormLink.Items = new AdvObjectItems();
            // The same rule as in Show applies: the request's ProgramId is used only when it
            // parses, otherwise User.ProgramId.
            int ProgramId = User.ProgramId;
            int Prog;
            if (BaseDetail["ProgramId"] != null)
                if (int.TryParse(BaseDetail["ProgramId"].ToString(), out Prog))
                    ProgramId = Prog;
            AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
            objFormLinkNew.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?ProgramId=" + ProgramId.ToString());
            objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
            objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");
            using (ProgramModel M = new ProgramModel())
            {
                M.ProgramId = ProgramId;
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageDataBase", FormModel.Show(User, RunOption, BaseUrl, M), "ManageDataBase", "", "", objFormLink, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Loads the model named by ProgramModelId and shows it in the model form. With a missing or
    /// non-numeric id, r stays an empty Completed result, so the page holds only its Back link.
    /// </summary>
    static ActionResult EditTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // نمایش فرم ویرایش جدول
        ActionResult r = new ActionResult(ResultType.Completed);
        int ModelId;

        if (BaseDetail["ProgramModelId"] != null && int.TryParse(BaseDetail["ProgramModelId"].ToString(), out ModelId) == true)
        {
            using (ProgramModel M = ProgramModelHandler.Load(User, RunOption, ModelId))
                r = FormModel.Show(User, RunOption, BaseUrl, M);
        }

        // لینک‌های احتمالی مربوط
        using (AdvObjectItem objFormLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            objFormLink.Items = new AdvObjectItems();
            
            AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
            // Unlike the Back links in Show and InsertTable, this one carries no ProgramId.
            objFormLinkNew.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
            objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");
            
            // The page is drawn under the Component name instead of ManageDataBase.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Component", r, "", "", "", objFormLink, BaseDetail);
        }
    }
    /// <summary>
    /// Deletes a model across two requests. Without a Confirm parameter, it answers with a
    /// confirmation prompt whose URL repeats the ids plus Confirm=True; the request from that
    /// prompt removes the ProgramModels row and then marks the model's ProgramModelItems as
    /// deleted.
    /// </summary>
    static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        RunOption.Page.ShowThemes = false;
        int ModelId;
        if (BaseDetail["ProgramModelId"] != null && int.TryParse(BaseDetail["ProgramModelId"].ToString(), out ModelId) == true)
        {
            // int.TryParse zeroes its out value on failure, so a non-numeric ProgramId is reset to
            // the current program's id. For example, ProgramId=x yields
            // User.Program(RunOption).ProgramId instead of 0.
            int ProgramId = User.Program(RunOption).ProgramId;
            if (BaseDetail["ProgramId"] != null)
                if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId) == false)
                    ProgramId = User.Program(RunOption).ProgramId;

            using (ProgramModel Model = ProgramModelHandler.Load(User, RunOption, ModelId))
            {
                if (Model != null)
                {
                    // A Confirm value that Code.CheckBoolean rejects ends with a not-confirmed
                    // warning, and nothing is deleted.
                    if (BaseDetail["Confirm"] != null)
                    {
                        if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                        {
                            // Both statements share one SqlOption with SqlSource.File and LogSave
                            // switched off.
                            using (SqlOption SQL = new SqlOption(SqlSource.File))
                            using (JsonList Data = new JsonArray())
                            {
                                Data.Add("ProgramModelId", Model.ProgramModelId.ToString(), FieldType.Number);
                                SQL.LogSave = false;
                                // The ProgramModels row is removed by its ProgramModelId; the
                                // items update runs only when that delete completes.
                                if (Application.Query.ProDelete(User, RunOption, SQL, "ProgramModels", Data, "ProgramModelId").ResultType == ResultType.Completed)
                                {
                                    // The success notice is shown only when the items update
                                    // reports a ResultId above zero.
                                    if (Application.Query.RunSQL(User, RunOption, SQL, "update ProgramModelItems set Deleted = 1 where ProgramModelId=" + Model.ProgramModelId.ToString()).ResultId > 0)
                                        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.operation), User.Message(Messages.operationSuccessful), "");
                                    else
                                        return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.invalidSelection), User.Message(Messages.operationSuccessful), "");
                                }
                                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.operation), User.Message(Messages.operationCannotSuccessful), "");
                            }
                        }
                        return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.invalidSelection), User.Message(Messages.operationNotConfirmed), "");
                    }
                    return JavaScript.ShowConfirm(BaseUrl + "/delete/?Confirm=True&ProgramId=" + ProgramId.ToString() + "&ProgramModelId=" + ModelId.ToString());
                }
                // Reached when no model exists for the given ProgramModelId.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.validationFields), User.Message(Messages.guidTypeNotValid), "");
            }
        }
        // Reached when ProgramModelId is missing or does not parse as an integer.
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterRequired, User.Title(Titles.Delete), User.Message(Messages.guidTypeNotValid), "TableName or ProgramId");
    }
}
