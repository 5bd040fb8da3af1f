/*
 * Serves the admin pages for application classes: a list grid, an insert or edit form, saving, a
 * confirmed delete, and JSON export of one class or of all classes. Each request enters through
 * Draw, which checks Edit access and reads an action from the request against BaseUrl, then hands
 * off to one handler. Every URL the handlers build (grid buttons, form posts, page links) points
 * back under BaseUrl, so the next request returns to Draw. Data access goes through
 * ApplicationClassHandler, and each handler disposes the objects it loads before it returns.
 */
using System;

using SmartPlatform;

public static class ManageApplicationClass
{
    /// <summary>
    /// Route prefix used in every built URL and passed to Code.GetActionType, so the action names
    /// matched in Draw are read relative to it; changing it moves every link and form target
    /// together.
    /// </summary>
    private static string BaseUrl = "/admin/Application/class/";

    /// <summary>
    /// Entry point that picks a handler from the action in the request. Actions that need no id are
    /// tried first. Edit, delete and export are only reached when ApplicationClassId is present and
    /// parses as an int.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ApplicationClassId;

        // Edit access gates every action here, including Show and ExportAll; Edit and Delete then
        // check their own roles again.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "SaveObject", User.Title(Titles.Class), User.Message(Messages.NoAccessAdmin));
        }

        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // An empty action means the bare BaseUrl was requested, so the full page with its
            // buttons and grid is drawn; "show" returns only the grid.
            case "":
                return Show(User, RunOption, BaseDetail);
            case "show":
                return Search(User, RunOption, BaseDetail);
            case "insert":
                return Insert(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail);
        }

        // The action is read a second time here. If the id is missing or not an int, the no-data
        // notice is returned for any action not matched above, even an unknown one. For example,
        // ApplicationClassId=abc with action edit ends at the notice.
        if (!BaseDetail.IsNullOrEmpty("ApplicationClassId") && Int32.TryParse(BaseDetail["ApplicationClassId"].ToString(), out ApplicationClassId))
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return Edit(User, RunOption, BaseDetail, ApplicationClassId);
                case "delete":
                    return Delete(User, RunOption, BaseDetail, ApplicationClassId);
                case "export":
                    return Export(User, RunOption, BaseDetail, ApplicationClassId);
            }
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Class), User.Message(Messages.NoData), "");
        }

        // Reached only when the id parsed but the action matched none of the cases; the result is
        // empty.
        return new ActionResult("");
    }

    /// <summary>
    /// Builds the list page: a row of Back, Export and Insert buttons above the grid that Search
    /// produces, all wrapped by UltraPage.ShowPage.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Buttons))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Button = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // When the request carries _Source=detail (any letter case), Back goes to the parent's
            // /Detail/ page; otherwise it goes to the parent of BaseUrl.
            if (String.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {
                Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            }
            else
            {
                Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            }
            Button.Title = User.Language.GetString("Back");
            Button.Image = User.CreateIcon(RunOption, "/object/back.png");

            Button = PageLinks.Items.Add("Export", ComponentType.Button, HtmlButtonType.Button);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            Button.Title = User.Language.GetString("Export");
            Button.Image = User.CreateIcon(RunOption, "/object/Export.png");

            Button = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            Button.Title = User.Language.GetString("Insert");
            Button.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            Button.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Done);
            Button.AddAttribute(ItemAttribute.Height, "0.8");
            Button.AddAttribute(ItemAttribute.Alpha, "0.6");

            // Insert is shown or hidden by the Design role, which is a separate check from the
            // Edit access Draw already required.
            Button.SetAccess(User, RunOption, AccessRole.Design);

            return UltraPage.ShowPage(User, RunOption,
                BaseUrl,
                User.Title(Titles.Application),
                Search(User, RunOption, BaseDetail),
                "Class",
                "", "",
                PageLinks, BaseDetail
            );
        }
    }

    /// <summary>
    /// Loads all classes and renders them as a grid with per-row Edit, Delete and Export buttons.
    /// If the load returns null, it shows a no-data note carrying the handler's message instead.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ApplicationClasses ApplicationClasses;
        ActionMessage ActionMessage;

        ApplicationClasses = ApplicationClassHandler.Loads(User, RunOption, out ActionMessage);

        try
        {
            // Any non-null collection, including an empty one, is drawn as a grid; only a null
            // result falls through to the note below.
            if (ApplicationClasses != null && ApplicationClasses.Count >= 0)
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grids))
                {
                    Grid.Items = new AdvObjectItems();

                    // Grid.Data supplies the rows; the bracketed placeholders in the items below
                    // are filled per row from this data.
                    Grid.Data = ApplicationClasses.ToData(User, RunOption);

                    AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Data);
                    Item.Title = User.Title(Titles.No);
                    // The row number is a template expression evaluated per row, not a stored
                    // column.
                    Item.Value = new ActionResult("[inc(_index)]");
                    Item.Class.Append("sp-center");
                    Item.ItemWidth = 35;

                    Item = Grid.Items.Add("ClassName", ComponentType.Data);
                    Item.Title = User.Title(Titles.Name);
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("ClassTitle", ComponentType.Data);
                    Item.Title = User.Title(Titles.Title);
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("ClassNote", ComponentType.Data);
                    Item.Title = User.Title(Titles.Note);
                    Item.ItemWidth = 150;

                    Item = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 35;
                    // [ApplicationClassId] is replaced per row, so each button links back into
                    // Draw with that row's id, which Draw needs to parse before it reaches Edit,
                    // Delete or Export.
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationClassId=[ApplicationClassId]");
                    Item.Title = User.Language.GetString("Edit");
                    Item.Image = User.CreateIcon(RunOption, "/object/edit.png");
                    Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Done);
                    Item.AddAttribute(ItemAttribute.Height, "0.8");
                    Item.AddAttribute(ItemAttribute.Alpha, "0.6");
                    // Edit and Delete buttons are tied to their own roles; the Export button has
                    // no access setting here.
                    Item.SetAccess(User, RunOption, AccessRole.Edit);

                    Item = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 35;
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationClassId=[ApplicationClassId]");
                    Item.Title = User.Language.GetString("Delete");
                    Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Done);
                    Item.AddAttribute(ItemAttribute.Height, 0.6);
                    Item.AddAttribute(ItemAttribute.Alpha, 0.6);
                    Item.SetAccess(User, RunOption, AccessRole.Delete);

                    Item = Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 35;
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ApplicationClassId=[ApplicationClassId]");
                    Item.Title = User.Language.GetString("Export");
                    Item.Image = User.CreateIcon(RunOption, "/object/Export.png");
                    Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Help);

                    // Compile runs before the finally block, so the grid is fully rendered while
                    // the collection is still undisposed.
                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                }
            }

            return UltraPage.ShowNote(User, RunOption,
                ResultType.Info,
                "Class",
                User.Message(Messages.NoData),
                ActionMessage.Note.ToString(),
                "", ""
            );
        }
        finally
        {
            // Disposes the loaded collection on every path, including the no-data note and any
            // exception from rendering.
            if (ApplicationClasses != null)
            {
                ApplicationClasses.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds the class form used by both Insert and Edit. Hidden fields carry the class id and the
    /// current program id, the visible fields show the class's values, and Save posts back to
    /// BaseUrl.
    /// </summary>
    public static ActionResult Form(AdvUser User, RunOption RunOption, ApplicationClass Class)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Items = new AdvObjectItems();

            Form.Class.Append(PlatformClass.AlignCenter);

            AdvObjectItem Item = Form.Items.Add("ApplicationClassId", ComponentType.HiddenField);
            // The id round-trips through the form so Save can rebuild the same class from the
            // posted values.
            Item.Value = new ActionResult(Class.ApplicationClassId.ToString());

            Item = Form.Items.Add("ProgramId", ComponentType.HiddenField);
            // ProgramId comes from the running application, not from the class being edited.
            Item.Value = new ActionResult(Application.ApplicationProgram.ProgramId.ToString());

            Item = Form.Items.Add("ClassCode", ComponentType.String);
            Item.Title = User.Title(Titles.Code);
            // An existing code is kept; an empty or null code is replaced by a fresh value from
            // Code.GetGuid, so a new class gets a code before the user types one.
            if (!String.IsNullOrEmpty(Class.ClassCode))
            {
                Item.Value = new ActionResult(Class.ClassCode);
            }
            else
            {
                Item.Value = new ActionResult(Code.GetGuid(0 , ""));
            }
            Item.ItemIsCompiled = false;

            Item.Items = new AdvObjectItems();
            Item.AddAttribute(ItemAttribute._Width, 6);

            // The "..." button requests a new value from /platform/guid/ and, through the Sync
            // attribute, targets the ClassCode field.
            AdvObjectItem CodeGen = Item.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Button);
            CodeGen.Title = "...";
            CodeGen.Action = new ActionResult("/platform/guid/?result=ClassCode");
            CodeGen.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Help);
            CodeGen.AddAttribute(ItemAttribute.Sync, "ClassCode");

            AdvObjectItem ClassBlank = Form.Items.Add("ClassBlank", ComponentType.Lines);
            ClassBlank.AddAttribute(ItemAttribute._Width, 6);

            Item = Form.Items.Add("ClassName", ComponentType.String);
            Item.Title = User.Title(Titles.Name);
            Item.Value = new ActionResult(Class.ClassName);
            // Name and title are marked required; code and note are not.
            Item.ItemIsRequired = true;
            Item.ItemIsCompiled = false;
            Item.AddAttribute(ItemAttribute._Width, 6);

            Item = Form.Items.Add("ClassTitle", ComponentType.String);
            Item.Title = User.Title(Titles.Title);
            Item.Value = new ActionResult(Class.ClassTitle);
            Item.ItemIsRequired = true;
            Item.ItemIsCompiled = false;
            Item.AddAttribute(ItemAttribute._Width, 6);

            Item = Form.Items.Add("ClassNote", ComponentType.String);
            Item.Title = User.Title(Titles.Note);
            Item.Value = new ActionResult(Class.ClassNote);
            Item.ItemIsCompiled = false;
            Item.AddAttribute(ItemAttribute._Width, 12);

            AdvObjectItem Button = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Button.Action = new ActionResult("/save/");
            Button.Title = User.Title(Titles.Save);
            Button.Class.Append(PlatformClass.Button);
            Button.Class.Append(PlatformClass.ButtonPrimary);
            // The Save response is synced into divMessage, the message item added just below, so
            // results appear inside the form.
            Button.AddAttribute(ItemAttribute.Sync, "divMessage");
            Button.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Help);

            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Message);

            // An empty JsonObject is passed instead of request values, so every field value comes
            // from the class object set above.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, new JsonObject());
        }
    }

    /// <summary>
    /// Shows the form in a page with a Close button that closes all dialogs. The class is built
    /// from the request values, so any fields passed in the URL prefill the form.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Buttons))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Button = PageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.Button);
            Button.Ultra = ElementUltra.ClickCloseDialog("all");
            Button.Title = User.Title(Titles.CloseDialog);
            Button.Image = User.CreateIcon(RunOption, "/object/Close.png");

            using (ApplicationClass Class = new ApplicationClass(BaseDetail.GetList()))
            {
                return UltraPage.ShowPage(User, RunOption,
                    BaseUrl,
                    User.Title(Titles.Application),
                    Form(User, RunOption, Class),
                    "Insert class",
                    "", "",
                    PageLinks, BaseDetail
                );
            }
        }
    }

    /// <summary>
    /// Loads one class by the id in the request and shows the edit form titled with its title, or a
    /// no-data warning when no row is found.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationClassId)
    {
        AdvData Data;
        ApplicationClass Class;
        string Title;

        // Repeats the Edit check, so this method also refuses when called by another path than
        // Draw.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "Edit", User.Title(Titles.Class), User.Message(Messages.NoAccessEdit));
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Buttons))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Button = PageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.Button);
            Button.Ultra = ElementUltra.ClickCloseDialog("all");
            Button.Title = User.Title(Titles.CloseDialog);
            Button.Image = User.CreateIcon(RunOption, "/object/Close.png");

            // The raw request string is passed to the loader, not the parsed ApplicationClassId
            // parameter.
            Data = ApplicationClassHandler.Load(User, RunOption, BaseDetail["ApplicationClassId"].ToString());

            try
            {
                // Only the first row read is used.
                if (Data.Read())
                {
                    Class = new ApplicationClass(Data.RowToDetail());
                    try
                    {
                        Title = User.Title(Titles.Edit) + " : " + Class.ClassTitle;

                        return UltraPage.ShowPage(User, RunOption,
                            BaseUrl,
                            Title,
                            Form(User, RunOption, Class),
                            "class",
                            "", "",
                            PageLinks, BaseDetail
                        );
                    }
                    finally
                    {
                        // The class is disposed after ShowPage has returned its result.
                        Class.Dispose();
                    }
                }

                // No matching row: the warning points back to the edit route and keeps the same
                // Close button.
                return UltraPage.ShowWarning(User, RunOption,
                    UltraUrl.Combine(BaseUrl, "/edit/"), "", 
                    Titles.Data, Messages.NoDataFound, Suggestions.AddDataOrErrorMessage,
                    "", "",
                    PageLinks, BaseDetail
                );
            }
            finally
            {
                // Disposes the data reader on every path, after either page has been built.
                if (Data != null)
                {
                    Data.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds a class from the posted form values and saves it through the handler.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ApplicationClass ApplicationClass = new ApplicationClass(BaseDetail.GetList()))
        {
            SqlResult SqlResult;

            SqlResult = ApplicationClassHandler.Save(User, RunOption, ApplicationClass);

            if (SqlResult.ResultType == ResultType.OK)
            {
                // On success three script results are chained: a saved notice, closing the dialog,
                // then reloading the list at BaseUrl. Any other result type shows the SqlResult as
                // an error notice.
                return JavaScript.ShowNotice(User, LogType.Info, Titles.Class, Messages.DataSaved, "", "")
                    .Append(JavaScript.CloseDialog("-1"))
                    .Append(JavaScript.ShowPage(BaseUrl, ""));
            }

            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.DataNotSave, SqlResult);
        }
    }

    /// <summary>
    /// Delete takes two requests. The first has no Confirm value and gets a small form holding
    /// Confirm=true and the id; submitting it posts back to /delete/ under BaseUrl, and Draw routes
    /// the second request here with Confirm set.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationClassId)
    {
        // Requires the Delete role on top of the Edit access checked in Draw.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "DeleteObject", User.Title(Titles.Class), User.Message(Messages.NoAccessEdit));
        }

        if (BaseDetail["Confirm"] != null)
        {
            // A Confirm value that CheckBoolean rejects ends with a plain message and deletes
            // nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult SqlResult;

                SqlResult = ApplicationClassHandler.Delete(User, RunOption, ApplicationClassId);

                if (SqlResult.ResultType == ResultType.OK)
                {
                    // When ReturnURL is present the reply is just "1" for the caller; otherwise a
                    // script reloads the list.
                    if (BaseDetail["ReturnURL"] != null)
                    {
                        return new ActionResult("1");
                    }
                    else
                    {
                        return JavaScript.ShowPage(BaseUrl, "");
                    }
                }
                // A failed delete reports the SqlResult as an error notice.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.DataNotSave, SqlResult);
            }
            return new ActionResult(User.Message(Messages.NoQuestion));
        }

        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Message))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.HiddenField);
            Item.Value = new ActionResult("true");

            Item = Form.Items.Add("ApplicationClassId", ComponentType.HiddenField);
            Item.Value = new ActionResult(ApplicationClassId.ToString());

            AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
            Delete.Title = User.Title(Titles.Delete);
            Delete.Action = new ActionResult("/delete/");
            Delete.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.Help);
            // The Sync attribute sends the submit result into the Message item added to the page
            // below, so the outcome appears inside the confirmation.
            Delete.AddAttribute(ItemAttribute.Sync, "Message");

            AdvObjectItem Message = Page.Items.Add("Message", ComponentType.Message);

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Exports one class as JSON shaped as a Classes array with a single entry, the same top-level
    /// layout ExportAll produces for many classes.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationClassId)
    {
        using (ApplicationClass Class = ApplicationClassHandler.LoadById(User, RunOption, ApplicationClassId.ToString()))
        {
            ActionMessage ActionMessage;
            Json JsonClass;

            // A null result from LoadById means no class was found for the id, so an export-failed
            // message is shown.
            if (Class == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "ExportClass", User.Message(Messages.DataExportFail), "");
            }

            // SaveToJson returns null on failure and explains it through ActionMessage, which is
            // shown as the error.
            JsonClass = ApplicationClassHandler.SaveToJson(User, RunOption, Class, out ActionMessage);

            try
            {
                if (JsonClass == null)
                {
                    return UltraPage.ShowError(User, RunOption, ActionMessage);
                }

                Json Json = new Json();

                JsonItem ItemClasses = Json.Add("Classes");
                ItemClasses.Type = DataType.JsonArray;
                ItemClasses.Items = new JsonArray();

                JsonItem ItemClass = ItemClasses.Items.Add(new JsonItem());
                ItemClass.Type = DataType.Json;
                ItemClass.Items = JsonClass.ToArray();

                if (Json != null)
                {
                    return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.Application, BaseUrl, BaseUrl, BaseDetail);
                }

                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "ExportClass", User.Message(Messages.DataExportFail), "");
            }
            finally
            {
                // The serialized class is disposed after ShowJson has produced the result.
                if (JsonClass != null)
                {
                    JsonClass.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Exports every class into one Classes array and shows it as JSON. The first class that fails
    /// to serialize stops the export and shows that class's error, so no partial output is
    /// returned.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ApplicationClasses Classes;
        ActionMessage ActionMessage;

        // ActionMessage from this load is overwritten by each SaveToJson call in the loop.
        Classes = ApplicationClassHandler.Loads(User, RunOption, out ActionMessage);

        try
        {
            Json Json = new Json();

            JsonItem ItemClasses = Json.Add("Classes");
            ItemClasses.Type = DataType.JsonArray;
            ItemClasses.Items = new JsonArray();

            foreach (ApplicationClass Class in Classes)
            {
                Json JsonClass;

                // Each class's JSON is disposed at the end of its loop pass, after its items have
                // been placed into the array.
                using (JsonClass = ApplicationClassHandler.SaveToJson(User, RunOption, Class, out ActionMessage))
                {
                    if (JsonClass != null)
                    {
                        JsonItem ItemClass = ItemClasses.Items.Add(new JsonItem());
                        ItemClass.Type = DataType.Json;
                        ItemClass.Items = new JsonObject(JsonClass.ToArray());
                    }
                    else
                    {
                        return UltraPage.ShowError(User, RunOption, ActionMessage);
                    }
                } 
            }

            if (Json != null)
            {
                return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.Application, BaseUrl, BaseUrl, BaseDetail);
            }

            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "ExportClass", User.Message(Messages.DataExportFail), "");
        }
        finally
        {
            // Disposes the loaded collection on every path, including an early return from a
            // failed class.
            if (Classes != null)
            {
                Classes.Dispose();
            }
        }
    }
}
