/*
 * Serves the admin pages that list and maintain a program's object categories. Draw finds the
 * action in the request path under BaseUrl and hands off to one handler method. The list grid's
 * per-row links carry ObjectCategoryId and ProgramId in the query, so they come back through Draw
 * into the branch that requires an id. Insert and edit both render FormObjectCategory, and its
 * Save button posts to the save branch. Save goes through ObjectCategoryHandler, while up, down
 * and sort rewrite CategoryOrder with direct SQL. Delete needs two requests: the first shows a
 * confirmation form, and the posted Confirm value then performs the delete.
 */
using System;

class ProgramObjectCategory
{
    /// <summary>
    /// Every route is built from this prefix. Code.GetActionType uses it to isolate the action
    /// segment, and all grid links, form actions and reload scripts start with it, so changing it
    /// moves every route together.
    /// </summary>
    private static string BaseUrl = "/admin/studio/setting/category/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ProgramId defaults to the user's current program. A numeric ProgramId in the request
        // overrides it: ProgramId=7 makes every handler work on program 7. A missing or
        // non-numeric value keeps the default, and TryParse's zero is then discarded.
        int ProgramId = User.Program(RunOption).ProgramId;
        int tProgramId = 0;
        if ((!BaseDetail.IsNullOrEmpty("ProgramId")) && (int.TryParse(BaseDetail["ProgramId"].ToString(), out tProgramId)))
            ProgramId = tProgramId;
        // These actions need no category id. An empty action and "show" both render the list. "up"
        // passes a step of -1 and "down" passes +1, which OrderObjectCategory adds to the stored
        // CategoryOrder.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return ShowObjectCategory(User, RunOption, BaseDetail, ProgramId);
            case "show":
                return ShowObjectCategory(User, RunOption, BaseDetail, ProgramId);
            case "insert":
                return InsertObjectCategory(User, RunOption, BaseDetail, ProgramId);
            case "save":
                return SaveObjectCategory(User, RunOption, BaseDetail, ProgramId);
            case "up":
                return OrderObjectCategory(User, RunOption, BaseDetail, ProgramId, -1);
            case "down":
                return OrderObjectCategory(User, RunOption, BaseDetail, ProgramId, 1);
            case "sort":
                return SortObjectCategory(User, RunOption, BaseDetail, ProgramId);

            // Any other action needs a numeric ObjectCategoryId. If that holds, the action is read
            // again to choose edit, delete, export or script. An unknown action returns an
            // invalid-operation message. A missing or non-numeric id shows a not-found note asking
            // for the request values instead.
            default:
                {
                    int tObjectCategoryId = 0;
                    if (!BaseDetail.IsNullOrEmpty("ObjectCategoryId") && int.TryParse(BaseDetail["ObjectCategoryId"].ToString(), out tObjectCategoryId))
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                return EditObjectCategory(User, RunOption, BaseDetail, ProgramId, tObjectCategoryId);
                            case "delete":
                                return DeleteObjectCategory(User, RunOption, BaseDetail, ProgramId, tObjectCategoryId);
                            case "export":
                                return Export(User, RunOption, BaseDetail, tObjectCategoryId);
                            case "script":
                                return Script(User, RunOption, BaseDetail, tObjectCategoryId);
                            default:
                                return new ActionResult(User.Message(Messages.OperationInvalid));
                        }
                    else
                        return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.Object, Messages.TypeIdMissedInvalid, new Enum[] { Suggestions.RequestProvidedValues }, "", "");
                }
        }
    }
    /// <summary>
    /// Builds the category form as a component tree and compiles it to a result. Insert uses it
    /// with the request values and edit uses it with the loaded row, so each field is prefilled
    /// only when BaseDetail has that key. The hidden ObjectCategoryId, ParentId and ProgramId
    /// fields travel with the post, which tells the save step which record, parent and program are
    /// meant.
    /// </summary>
    public static ActionResult FormObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // The form posts to BaseUrl, and the Save button's "/Save/" action adds the segment
            // that Draw routes to SaveObjectCategory.
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.pClass);
            AdvObjectItem Input = Form.Items.Add("ObjectCategoryId", ComponentType.TextHidden);
            // A key missing from BaseDetail leaves the field without a value. On insert, for
            // example, no ObjectCategoryId is present, so the hidden id field stays empty.
            if (BaseDetail["ObjectCategoryId"] != null)
                Input.Value = new ActionResult(BaseDetail["ObjectCategoryId"].ToString());
            AdvObjectItem ParentId = Form.Items.Add("ParentId", ComponentType.TextHidden);
            ParentId.Title = new AdvObjectPart(User.Title(Titles.ParentId));
            if (BaseDetail["ParentId"] != null)
                ParentId.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            AdvObjectItem ProgramIds = Form.Items.Add("ProgramId", ComponentType.TextHidden);
            // ProgramId is always written, even on insert, so the save is tied to the program
            // chosen in Draw, including one taken from the request.
            ProgramIds.Value = new ActionResult(ProgramId.ToString());
            AdvObjectItem CategoryName = Form.Items.Add("CategoryName", ComponentType.TextBox);
            CategoryName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["CategoryName"] != null)
                CategoryName.Value = new ActionResult(BaseDetail["CategoryName"].ToString());
            CategoryName.AddAttribute(ItemAttribute.SizeCapacity, 6);
            CategoryName.ItemIsCompiled=false;
            CategoryName.Class.Append("sp-html");
            CategoryName.AddAttribute(ItemAttribute.TagName, "English");
            AdvObjectItem CategoryTitle = Form.Items.Add("CategoryTitle", ComponentType.TextBox);
            CategoryTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["CategoryTitle"] != null)
                CategoryTitle.Value = new ActionResult(BaseDetail["CategoryTitle"].ToString());
            CategoryTitle.AddAttribute(ItemAttribute.SizeCapacity, 6);
            CategoryTitle.ItemIsCompiled=false;
            CategoryTitle.Items = new AdvObjectItems();
            // The language link opens the language wizard in a dialog sized 0.8 by 0.8, with
            // Result=CategoryTitle in its query, the same name as this text box.
            AdvObjectItem SelectLanguage = CategoryTitle.Items.Add("SelectLanguage", ComponentType.Link, HtmlButtonType.Navigate);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=CategoryTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
            SelectLanguage.AddAttribute(ItemAttribute.Width, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Heights, 0.8);
            AdvObjectItem CategoryCode = Form.Items.Add("CategoryCode", ComponentType.TextBox);
            CategoryCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["CategoryCode"] != null)
                CategoryCode.Value = new ActionResult(BaseDetail["CategoryCode"].ToString());
            CategoryCode.AddAttribute(ItemAttribute.SizeCapacity, 6);
            CategoryCode.Items = new AdvObjectItems();
            // The "..." link selects the response of /platform/guid/ into the element named by its
            // Results attribute, which is the CategoryCode box it sits in.
            AdvObjectItem CodeGen = CategoryCode.Items.Add("CodeGen", ComponentType.Link, HtmlButtonType.Navigate);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=CategoryCode");
            CodeGen.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
            CodeGen.AddAttribute(ItemAttribute.Results, "CategoryCode");
            AdvObjectItem CategoryOrder = Form.Items.Add("CategoryOrder", ComponentType.TextBox);
            CategoryOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["CategoryOrder"] != null)
                CategoryOrder.Value = new ActionResult(BaseDetail["CategoryOrder"].ToString());
            CategoryOrder.AddAttribute(ItemAttribute.SizeCapacity, 6);
            // Save submits the form in select mode, so the response is placed into the divMessage
            // element added below rather than replacing the page.
            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/Save/");
            Save.Class.Append(PlatformClass.messager);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Results, "divMessage");
            Save.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
            AdvObjectItem Msg = Form.Items.Add("divMessage", ComponentType.Page, HtmlDivisionType.none);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Lists the categories that ObjectCategoryHandler.Loads returns for ProgramId, capped at
    /// Application.MaxRowCount rows. Every action link uses the [ObjectCategoryId] and [ProgramId]
    /// placeholders, which take each row's data values, so a click reaches Draw with both ids.
    /// </summary>
    private static ActionResult ShowObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            Grid.AddAttribute(ItemAttribute.Rows, Application.MaxRowCount);
            Grid.Data = ObjectCategoryHandler.Loads(User, RunOption, ProgramId).ToData(User, RunOption);
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.No));
            // The row number comes from this expression, not from a data column, so the grid data
            // needs no index field.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35;
            Row.Class.Append(PlatformClass.alignRight);
            Row = Grid.Items.Add("ParentId", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Language.GetString("Parent"));
            Row.ItemWidth = 50;
            Row = Grid.Items.Add("CategoryName", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Language.GetString("Name"));
            Row.ItemWidth = 150;
            Row.ItemIsCompiled=false;
            Row = Grid.Items.Add("CategoryTitle", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Language.GetString("Title"));
            Row.ItemWidth = 150;
            Row.ItemIsCompiled=false;
            Row = Grid.Items.Add("CategoryOrder", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Language.GetString("Order"));
            Row.ItemWidth = 300;
            // Delete, edit, export and script open in dialogs sized 0.7 by 0.7. For delete, the
            // dialog first shows the confirmation form built by DeleteObjectCategory.
            Row = Grid.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Row.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
            Row.AddAttribute(ItemAttribute.Width, 0.7);
            Row.AddAttribute(ItemAttribute.Heights, 0.7);
            Row = Grid.Items.Add("Edit", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Row.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
            Row.AddAttribute(ItemAttribute.Width, 0.7);
            Row.AddAttribute(ItemAttribute.Heights, 0.7);
            // Down and up run in select mode. OrderObjectCategory answers with a script that
            // reloads the list into divObjectCategory, so the page stays in place.
            Row = Grid.Items.Add("down", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/down/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("down"));
            Row.Image = User.CreateIcon(RunOption, "/object/downOrder.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
            Row = Grid.Items.Add("up", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/up/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("up"));
            Row.Image = User.CreateIcon(RunOption, "/object/upOrder.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
            Row = Grid.Items.Add("Export", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("Export"));
            Row.Image = User.CreateIcon(RunOption, "/object/Export.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
            Row.AddAttribute(ItemAttribute.Width, 0.7);
            Row.AddAttribute(ItemAttribute.Heights, 0.7);
            Row = Grid.Items.Add("Script", ComponentType.Link, HtmlButtonType.Navigate);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/Script/?ObjectCategoryId=[ObjectCategoryId]&ProgramId=[ProgramId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("Script"));
            Row.Image = User.CreateIcon(RunOption, "/object/Script.png");
            Row.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
            Row.AddAttribute(ItemAttribute.Width, 0.7);
            Row.AddAttribute(ItemAttribute.Heights, 0.7);
            // The page toolbar holds four links. Back goes to /admin/object/, Insert opens the
            // empty form in a dialog, Refresh reloads /Show/, and Sort renumbers the orders of all
            // categories.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Navigate);
                Back.Action = User.CreateUrl(RunOption, "/admin/object/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                AdvObjectItem Insert = Links.Items.Add("Insert", ComponentType.Link, HtmlButtonType.Navigate);
                Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
                Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                Insert.AddAttribute(ItemAttribute.Action, Ultra_Type.Dialog);
                Insert.AddAttribute(ItemAttribute.Width, 0.7);
                Insert.AddAttribute(ItemAttribute.Heights, 0.7);
                AdvObjectItem Refresh = Links.Items.Add("Refresh", ComponentType.Link, HtmlButtonType.Navigate);
                Refresh.Title = new AdvObjectPart(User.Title(Titles.reFresh));
                Refresh.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/");
                Refresh.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Refresh.png"));
                Refresh.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
                AdvObjectItem Sort = Links.Items.Add("Sort", ComponentType.Link, HtmlButtonType.Navigate);
                Sort.Title = new AdvObjectPart(User.Title(Titles.errorSort));
                Sort.Action = User.CreateUrl(RunOption, BaseUrl, "/sort/");
                Sort.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/sort.png"));
                Sort.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ShowCategory", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Category", "", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds the category from the posted values and saves it through ObjectCategoryHandler. Only
    /// on ResultType.Ok does it call InitialObjectCategory on the user's current program, then
    /// return a success notice plus a script that reloads the list. Any other result returns an
    /// error notice with the message that Code.Message maps from the result type.
    /// </summary>
    private static ActionResult SaveObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectCategory ObjectCategory = new AdvObjectCategory(BaseDetail.GetList()))
        {
            SqlResult SqlResult = ObjectCategoryHandler.Save(User, RunOption, ObjectCategory);
            if (SqlResult.ResultType == ResultType.Ok)
            {
                User.Program(RunOption).InitialObjectCategory(User, RunOption);
                return JavaScript.ShowNotice(LogType.System, User.Title(Titles.Information), User.Message(Messages.UpdateSuccessfull), "").Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl), ""));
            }
            else
                return JavaScript.ShowNotice(LogType.error, User.Title(Titles.Error), User.Message(Code.Message(SqlResult.ResultType)), "");
        }
    }
    /// <summary>
    /// Shifts one category's CategoryOrder by Step. It reads the stored value and writes value plus
    /// Step: an order of 4 with "up" becomes 3. Only this row is written and neighbours are not
    /// shifted, so two categories can share an order value until sort renumbers them.
    /// </summary>
    private static ActionResult OrderObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int Step)
    {
        using (SqlOption tSqlOption = new SqlOption())
        {
            int ObjectCategoryId;
            // A non-numeric id leaves ObjectCategoryId at 0, and both queries then use id 0.
            int.TryParse(BaseDetail["ObjectCategoryId"].ToString(), out ObjectCategoryId);
            string OrderId = Application.Query.ExecSQLScaler(User, RunOption, tSqlOption,"Select CategoryOrder from ObjectCategories where ObjectCategoryId=" + ObjectCategoryId.ToString(),"CategoryOrder").Result.ToString();
            int iOrderId;
            // An order value that is empty or not numeric parses as 0, so the new order is just
            // Step, either -1 or 1.
            int.TryParse(OrderId, out iOrderId);
            // top(1) limits the update to a single row even if more than one row matches the id.
            SqlResult SqlResult = Application.Query.RunSQL(User, RunOption, tSqlOption, "update top(1) ObjectCategories set CategoryOrder=" + (iOrderId + Step).ToString() + " where ObjectCategoryId=" + ObjectCategoryId.ToString());
            // On success the returned script reloads the list into divObjectCategory. A failed
            // update returns an error notice instead.
            if (SqlResult.ResultType == ResultType.Ok)
                return JavaScript.ShowPage(BaseUrl + "/Show/", "divObjectCategory");
            else
                return JavaScript.ShowNotice(LogType.error, User.Title(Titles.Error), User.Message(Code.Message(SqlResult.ResultType)), "");
        }
    }

    /// <summary>
    /// Renumbers CategoryOrder to 0, 1, 2 and so on, following the order in which Loads returns the
    /// categories for the user's current program. For example, three categories with orders 5, 5
    /// and 9 become 0, 1 and 2. Each update runs with its own SqlOption and leaves rows marked
    /// Deleted untouched.
    /// </summary>
    private static ActionResult SortObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectCategories ObjectCategories = ObjectCategoryHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId))
        {
            int sortInt = 0;
            foreach (AdvObjectCategory ObjectCategory in ObjectCategories)
            {
                using (SqlOption tSqlOption = new SqlOption())
                {
                    Application.Query.RunSQL(User, RunOption, tSqlOption, "Update top(1) ObjectCategories set CategoryOrder=" + sortInt.ToString() + " where (ObjectCategoryId=" + ObjectCategory.ObjectCategoryId.ToString() + ")and(Deleted=0)");
                }
                sortInt += 1;
            }
        }
        // The notice and the list reload are joined into one result, so the grid shows the new
        // orders at once.
        return JavaScript.ShowNotice(LogType.System, User.Title(Titles.Information), "Object orderd", "").Append(JavaScript.ShowPage(BaseUrl + "/Show/", "divObjectCategory"));
    }
    /// <summary>
    /// Shows the category form inside a page with a Back link to the list. The full request is
    /// passed to the form, so any value already in the query, such as ParentId, prefills its field.
    /// </summary>
    private static ActionResult InsertObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Navigate);
            Back.Action = new ActionResult(BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageTag", FormObjectCategory(User, RunOption, BaseDetail, ProgramId), "Tag.png", "", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Loads the category row and shows it in the shared form, with a Back link to the list.
    /// </summary>
    private static ActionResult EditObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectCategoryId)
    {
        using (AdvData Tables = ObjectCategoryHandler.Load(User, RunOption, ObjectCategoryId))
        {
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Navigate);
                Back.Action = new ActionResult(BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                ActionResult R;
                // No row is found for the id, so an error notice is placed inside the page frame
                // instead of the form.
                if (Tables.Empty())
                    R = JavaScript.ShowNotice(LogType.error, User.Title(Titles.Error), User.Message(Messages.CategoryRenamed), "");
                else
                    R = FormObjectCategory(User, RunOption, new Parameters(Tables.ToDetailByRead()), ProgramId);
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageCategory", R, "Category.png", "", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Has three outcomes. A category that objects still reference is never deleted, whatever
    /// Confirm holds. With Confirm posted, a true value deletes it and any other value cancels.
    /// Without Confirm, the method returns a form whose hidden Confirm=True, ProgramId and
    /// ObjectCategoryId make its submit come back here with the delete confirmed.
    /// </summary>
    private static ActionResult DeleteObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectCategoryId)
    {
        using (SqlOption tSqlOption = new SqlOption())
        {
            // The check runs against the Objects table, and only if ExistSQL reports no matching
            // objects does the confirmation logic run.
            if (Application.Query.ExistSQL(User, RunOption, tSqlOption, "Select Count(1)as ACount from Objects where ObjectCategory=" + ObjectCategoryId.ToString(), "ACount"))
                return JavaScript.ShowNotice(LogType.System, User.Title(Titles.Information), User.Message(Messages.CategoryHasObjects), "");
            else if (BaseDetail["Confirm"] != null)
            {
                // Code.CheckBoolean decides whether the posted text counts as true. The hidden
                // field always sends "True", so submitting the form deletes the category.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    // The delete only sets Deleted to 1 and keeps the row, which is why sort
                    // limits its updates to Deleted=0.
                    Application.Query.RunSQL(User, RunOption, tSqlOption, "Update ObjectCategories Set Deleted = 1 where ObjectCategoryId=" + ObjectCategoryId.ToString());
                    return new ActionResult(User.Message(Messages.DeletedSuccessfull) + JavaScript.ShowPage(BaseUrl + "/Category/Show/", "divObjectCategory")?.ToString());
                }
                else
                    return new ActionResult(User.Message(Messages.OperationCancelled));
            }
            else
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Form = Page.Items.Add("From", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = new ActionResult(BaseUrl);

                    AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.TextHidden);
                    Confirm.Value = new ActionResult("True");

                    AdvObjectItem ProgramIds = Form.Items.Add("ProgramId", ComponentType.TextHidden);
                    ProgramIds.Value = new ActionResult(ProgramId.ToString());

                    AdvObjectItem ObjectCategoryIds = Form.Items.Add("ObjectCategoryId", ComponentType.TextHidden);
                    ObjectCategoryIds.Value = new ActionResult(ObjectCategoryId.ToString());

                    AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Submit);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Action = new ActionResult("/Delete/");
                    Delete.AddAttribute(ItemAttribute.Action, Ultra_Type.Select);
                    // The submit result is placed into the Message element added after the button,
                    // so the outcome appears inside the dialog.
                    Delete.AddAttribute(ItemAttribute.Results, "Message");

                    AdvObjectItem Msg = Form.Items.Add("Message", ComponentType.Page);
                    // This form is compiled with an empty JsonObject rather than the request
                    // values.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
                }
            }
        }
    }
    /// <summary>
    /// Exports one category as JSON shaped as {"Categories":[ {...} ]}. The array holds a single
    /// object whose members come from ObjectCategoryHandler.SaveToJson, and BaseStudio.ShowJson
    /// shows the resulting text with the export title.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectCategoryId)
    {
        using (AdvObjectCategory ObjectCategory = ObjectCategoryHandler.Open(User, RunOption, ObjectCategoryId))
        {
            using (Json Js = new Json())
            {
                JsonItem tCategories = Js.Add("Categories", "");
                tCategories.Type = DataType.ArrayList;
                tCategories.Items = new JsonArray();
                JsonItem tCategory = tCategories.Items.Add("", "");
                tCategory.Type = DataType.Object;
                ActionMessage ActionMessage;
                tCategory.Items = ObjectCategoryHandler.SaveToJson(User, RunOption, ObjectCategory, out ActionMessage).ToArray();
                if (Js != null)
                    return BaseStudio.ShowJson(User, RunOption, Js.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail.GetList());
                else
                    return Application.ShowProlog(User, RunOption, LogType.warning, ResultType.None,
                           "ExportPermission", "Can not Find Object", "");
            }
        }
    }
    private static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectCategoryId)
    {
        return new ActionResult("");
    }
}
