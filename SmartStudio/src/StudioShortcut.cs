/*
 * Serves the studio admin pages for shortcut records, which are rows of SettingPages, and for
 * their child items, which are rows of SettingPageItems. Initial registers ManageShortcut as the
 * single entry action. ManageShortcut reads the action type relative to BaseUrl and hands off to
 * the listing, insert, save, edit and delete handlers; its "category" branch opens Category, which
 * runs the same kind of dispatch one level down for the items of one shortcut. Edit and EditItem
 * load an existing row and reuse the insert forms with that row as their parameters, so one form
 * serves both create and update. Deletes take two requests: the first renders a confirmation form
 * with a hidden Confirm=true, and the second deletes.
 */
using SmartPlatform;
using Microsoft.SqlServer.TransactSql.ScriptDom;

internal static class StudioShortcut
{
    /// <summary>
    /// Registers the studio.ManageShortcut action with ManageShortcut as its handler, the listed
    /// action flags, normal security, the admin theme and BaseUrl as its route. BaseUrl is a static
    /// field with an initializer, so it already holds its value when this runs.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageShortcut", "ManageShortcut", ManageShortcut, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Setting.png");
    }
    /// <summary>
    /// Entry point for every request under BaseUrl. Actions that need no record id are handled
    /// first. Only "edit" and "delete" require a parsed ProgramShortcutId. Any other request falls
    /// through to a not-found note.
    /// </summary>
    public static ActionResult ManageShortcut(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Assigned only when ProgramShortcutId parses as an int, so it is read only inside the
        // block at 27.
        int Int32Id;
        // Taken from the current program and passed only to Delete, which puts it in the
        // confirmation form. Category reads User.ProgramId instead.
        int ProgramId = User.Program(RunOption).ProgramId;
        // An empty action type means the bare BaseUrl was requested, so the shortcut list is
        // shown.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, BaseDetail);
            // Switches to the item pages for one shortcut. Category works out the shortcut id by
            // itself, so no id is checked here.
            case "category":
                return Category(User, RunOption, BaseDetail);
            case "insert":
                return Insert(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
        }

        // Reached only when the action was none of the four above. IsNullOrEmpty and TryParse both
        // have to pass; for example, ProgramShortcutId="12" gives Int32Id=12, while "abc" or a
        // missing key skips to the note at 40.
        if (!BaseDetail.IsNullOrEmpty("ProgramShortcutId") && int.TryParse(BaseDetail["ProgramShortcutId"].ToString(), out Int32Id))
        {
            // The action type is worked out again here because the first switch has no default
            // branch to keep its value.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return Edit(User, RunOption, BaseDetail, Int32Id);
                case "delete":
                    return Delete(User, RunOption, BaseDetail, ProgramId, Int32Id);
                default:
                    // A valid id combined with an action other than edit or delete gets an
                    // invalid-action message, not the not-found note.
                    return new ActionResult(User.Message(Messages.InvalidAction));
            }
        }

        // Returned when there is no usable ProgramShortcutId, or when the action is unknown and no
        // id was given.
        return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.Warning, Messages.Error, new System.Enum[] { Suggestions.ObjectNotFoundForDeleting }, "", "");
    }

    /// <summary>
    /// Builds the shortcut list page. The menu has a Back link to the studio root and an Insert
    /// link to BaseUrl/insert/, and the grid body comes from Search.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem Menu = new AdvObjectItem("PageLinks", ComponentType.Menu))
        {
            Menu.Items = new AdvObjectItems();

            AdvObjectItem Url = Menu.Items.Add("Back", ComponentType.Url, HtmlButtonType.Button);
            Url.Action = User.CreateUrl(RunOption, "/admin/studio/");
            Url.Title = new AdvObjectPart(User.Title(Titles.Back));
            Url.Image = User.CreateIcon(RunOption, "/object/back.png");

            Url = Menu.Items.Add("insert", ComponentType.Url, HtmlButtonType.Button);
            Url.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            Url.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            Url.Image = User.CreateIcon(RunOption, "/object/insert.png");

            // The HtmlButtons instance is only created and disposed around the page render;
            // nothing is added to it.
            using (HtmlButtons Buttons = new HtmlButtons())
            {
                // Search runs and compiles the grid before ShowPage gets it, so the grid's markup
                // is already built when the page wraps it.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("shortcut"), Search(User, RunOption, BaseDetail), "shortcut", "", "", Menu, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Root route for all shortcut pages. Every CreateUrl, GetUrl and action-type lookup in the
    /// file starts from it, except Category's action lookup.
    /// </summary>
    private static string BaseUrl = "/admin/studio/shortcut/";

    /// <summary>
    /// Builds a grid of the current program's SettingPages rows. Columns are a running row number,
    /// type, category and name, plus Detail, Edit and Delete buttons per row.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Text = Items.Add("Row", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Title(Titles.RowCount));
            // "[inc(_Index)]" is kept as literal text for the grid to work out for each row, which
            // gives the numbering 1, 2, 3 and so on.
            Text.Value = new ActionResult("[inc(_Index)]");
            Text.ItemWidth = 35;
            Text.Class.Append(PlatformClass.GridCount);

            Text = Items.Add("SettingType", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("SettingType"));
            Text.ItemWidth = 75;

            Text = Items.Add("SettingCategory", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("SettingCategory"));
            Text.ItemWidth = 75;

            Text = Items.Add("SettingName", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("SettingName"));
            Text.ItemWidth = 150;


            Text = Items.Add("Detail", ComponentType.Url, HtmlButtonType.Button);
            Text.ItemWidth = 50;
            // The bracketed [ProgramShortcutId] names the row column whose value goes into each
            // row's link, so every button targets its own record.
            Text.Action = User.CreateUrl(RunOption, BaseUrl, "/Item/?ProgramShortcutId=[ProgramShortcutId]");
            Text.Image = User.CreateIcon(RunOption, "/object/Detail.png");
            Text.Title = new AdvObjectPart(User.Title(Titles.Detail));

            Text = Items.Add("Edit", ComponentType.Url, HtmlButtonType.Button);
            Text.ItemWidth = 50;
            Text.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramShortcutId=[ProgramShortcutId]");
            Text.Image = User.CreateIcon(RunOption, "/object/edit.png");
            Text.Title = new AdvObjectPart(User.Title(Titles.Edit));


            Text = Items.Add("Delete", ComponentType.Url, HtmlButtonType.Button);
            Text.ItemWidth = 50;
            Text.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramShortcutId=[ProgramShortcutId]");
            Text.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Text.Title = new AdvObjectPart(User.Title(Titles.Delete));

            // Text still points to the Delete column at this point, so these three attributes are
            // set on the Delete button only.
            Text.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraGrid_AutoNumber);
            Text.AddAttribute(ItemAttribute.Width, 0.6);
            Text.AddAttribute(ItemAttribute.MaximumHeight, 0.6);

            using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
            {
                // Shows only rows that are not soft-deleted and belong to the current program; the
                // program id is an int turned into text.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SQLOption, "Select * from SettingPages where (Deleted=0)and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")"))
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.UltraWebGrid))
                    {
                        // The grid takes the column definitions and the data set, and it is
                        // compiled inside the using blocks because Items, Data and Grid are
                        // disposed right after.
                        Grid.Items = Items;
                        Grid.Data = Data;
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the shortcut form, which is used for new records and, through Edit, for existing
    /// ones. The request parameters go to the compiler along with the form, and the Save button
    /// posts back to ManageShortcut's "save" case.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Insert access is checked here even when Edit has already checked update access, so
        // editing needs both rights.
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedInc));
        else
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", OrganismType.Form))
            {
                Form.Items = new AdvObjectItems();
                // The form posts to the bare BaseUrl, and the submit button's "/save/" action
                // picks the save branch there.
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                Form.Class.Append(PlatformClass.AdvPanelFromSign);
                // Left without a value. When the form is opened from Edit, the loaded row's
                // ProgramShortcutId is among the parameters and identifies the record on save.
                AdvObjectItem Item = Form.Items.Add("ProgramShortcutId", ComponentType.Hidden);

                Item = Form.Items.Add("ProgramId", ComponentType.Hidden);
                // Always set to the current program, so a saved record belongs to the program the
                // user is working in.
                Item.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
                Item.ItemIsRequired = true;

                Item = Form.Items.Add("SettingType", ComponentType.Combo);
                // The keys 1 to 4 are the stored SettingType values and the labels are localised;
                // for example, choosing "Program" submits 2.
                using (JsonList MyList = new JsonObject())
                {
                    MyList.Add("1", User.Language.GetString("Application"));
                    MyList.Add("2", User.Language.GetString("Program"));
                    MyList.Add("3", User.Language.GetString("User"));
                    MyList.Add("4", User.Language.GetString("Account"));
                    Item.Data = UltraData.Create(User, RunOption, MyList);
                }
                Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
                Item.AddAttribute(ItemAttribute.Columns, "6");

                Item = Form.Items.Add("SettingCategory", ComponentType.Combo);
                // The stored SettingCategory values are 1 to 6, each shown with its localised
                // label.
                using (JsonList MyList = new JsonObject())
                {
                    MyList.Add("1", User.Language.GetString("Account"));
                    MyList.Add("2", User.Language.GetString("Security"));
                    MyList.Add("3", User.Language.GetString("Environment"));
                    MyList.Add("4", User.Language.GetString("Control"));
                    MyList.Add("5", User.Language.GetString("Seo"));
                    MyList.Add("6", User.Language.GetString("User"));
                    Item.Data = UltraData.Create(User, RunOption, MyList);
                }
                Item.Title = new AdvObjectPart(User.Language.GetString("Category"));
                Item.AddAttribute(ItemAttribute.Columns, "6");

                // The only required free-text field. ProgramId is the other required item.
                Item = Form.Items.Add("SettingName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                Item.ItemIsRequired = true;
                Item.AddAttribute(ItemAttribute.Columns, "6");

                Item = Form.Items.Add("SettingSection", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Language.GetString("Section"));
                Item.AddAttribute(ItemAttribute.Columns, "6");

                Item = Form.Items.Add("SettingTitle", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Language.GetString("Title"));
                Item.AddAttribute(ItemAttribute.Columns, "6");

                Item = Form.Items.Add("SettingUrl", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Language.GetString("Url"));
                Item.AddAttribute(ItemAttribute.Columns, "6");

                Item = Form.Items.Add("Save", ComponentType.Url, HtmlButtonType.Submit);
                Item.Action = new ActionResult("/save/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                Item.Class.Append(PlatformClass.AdvButtonOperation);
                Item.Class.Append("sp-btn-save");
                // The dialog shows the save response in the divMessage element added just below.
                Item.AddAttribute(ItemAttribute.Showdialog, "divMessage");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraButton_Save);

                Item = Form.Items.Add("divMessage", ComponentType.Div);

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu))
                {
                    PageLinks.Items = new AdvObjectItems();

                    Item = PageLinks.Items.Add("Back", ComponentType.Url, HtmlButtonType.Button);
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // Uses BaseUrl/insert/ as the page address even in edit mode, because Edit
                    // reaches this same method.
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/insert/"), User.Language.GetString("Insert"), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "setting", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }



    /// <summary>
    /// Loads the shortcut by id and reuses Insert, with the record's fields as the new parameter
    /// list, so the form opens with that record. An empty detail list means no row was found, and a
    /// no-row note is shown instead.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramShortcutId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedChange));
        else
        {
            using (JsonList MyList = ProgramShortcutHandler.Load(User, RunOption, ProgramShortcutId).ToDetail())
            {
                if (MyList.Count != 0)
                    return Insert(User, RunOption, new Parameters(MyList));
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.NoRow, User.Title(Titles.Edit), User.Message(Messages.NoRow), "", "", "");
            }
        }

    }



    /// <summary>
    /// Deletes a shortcut in two steps. It refuses while live items still refer to it, then either
    /// shows a confirmation form or, once Confirm is present, deletes the SettingPages row by
    /// ProgramShortcutId.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramShortcutId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedDel));

        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // Counts the non-deleted child items of this shortcut. The scalar comes back as text,
            // so the test below compares it with "0".
            string Result = Application.Query.ExecSQLScaler(User, RunOption, SQLOption, "Select Count(1)as ACount from SettingPageItems where (ProgramShortcutId=" + ProgramShortcutId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString();
            // Any live child item blocks the delete, even when the request is already confirmed;
            // for example, a count of "3" returns the warning and nothing is changed.
            if (Result != "0")
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Message), User.Message(Messages.CannotDeleteAsRelatedToOtherRows), "");
            }
            // Confirm is present only when the request comes from the confirmation form built
            // below.
            if (BaseDetail["Confirm"] != null)
            {
                // A Confirm value that CheckBoolean reads as false cancels the delete and returns
                // a cancel message.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    using (JsonList MyList = new JsonArray())
                    {
                        // The key comes from the raw request parameter, sent as an integer field.
                        // The Int32Id that ManageShortcut parsed from the same parameter arrives
                        // here as ProgramShortcutId.
                        MyList.Add("ProgramShortcutId", BaseDetail["ProgramShortcutId"].ToString(), FieldType.Integer);
                        // ProDelete targets SettingPages and uses ProgramShortcutId as the key
                        // column named in its last argument.
                        SqlResult Result1 = Application.Query.ProDelete(User, RunOption, SQLOption, "SettingPages", MyList, "ProgramShortcutId");
                        if (Result1.ResultType == ResultType.Success)
                            return JavaScript.ShowNotice(LogType.OK, User.Title(Titles.SavedTilte), User.Message(Messages.DeletedMessage), "");
                        else
                            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Message), User.Message(Messages.DeletingError), "");
                    }
                }
                else
                    return new ActionResult(User.Message(Messages.DeletingCanceled));
            }
            else
            {
                // First step: a small form whose hidden fields carry Confirm=true and both ids, so
                // submitting it returns here with Confirm set.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Div))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Form = Page.Items.Add("From", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = new ActionResult(BaseUrl);

                    //Parameters
                    AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.Hidden);
                    Item.Value = new ActionResult(true.ToString());
                    AdvObjectItem Item1 = Form.Items.Add("ProgramId", ComponentType.Hidden);
                    Item1.Value = new ActionResult(ProgramId.ToString());
                    AdvObjectItem Item2 = Form.Items.Add("ProgramShortcutId", ComponentType.Hidden);
                    Item2.Value = new ActionResult(ProgramShortcutId.ToString());

                    AdvObjectItem Post = Form.Items.Add("Delete", ComponentType.Url, HtmlButtonType.Submit);
                    Post.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    // The submit action "/Delete/" sends the post through ManageShortcut's delete
                    // case again, which still needs ProgramShortcutId; the hidden field supplies
                    // it.
                    Post.Action = new ActionResult("/Delete/");
                    Post.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraButton_Save);
                    Post.AddAttribute(ItemAttribute.Showdialog, "Message");

                    AdvObjectItem Message = Form.Items.Add("Message", ComponentType.Div);

                    // Compiled with an empty JsonObject, so no request parameters are passed in;
                    // the hidden values are set directly on the items.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
                }
            }
        }
    }


    /// <summary>
    /// Builds a ProgramSettingPage from all request fields and saves it through
    /// ProgramSettingPageHandler. The response is a notice that matches the outcome.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ProgramSettingPage BLL = new ProgramSettingPage(BaseDetail.GetList()))
        {
            SqlResult Result = ProgramSettingPageHandler.Save(User, RunOption, BLL);
            // On failure the handler's note appears twice: once in the error notice and once
            // appended as plain text after it.
            if (Result.ResultType != ResultType.Success)
                return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.InsertingError), Result.Note, "").Append(Result.Note);

            // A successful call with ResultId of zero or less is treated as not saved. The message
            // text comes before the warning script.
            if (Result.ResultId <= 0)
                return new ActionResult(User.Message(Messages.RecordNotSaved) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SavingError), User.Message(Messages.RecordNotSaved), ""));
            else
                return JavaScript.ShowNotice(LogType.OK, User.Title(Titles.SavedTilte), User.Message(Messages.SavedMessage), "");
        }

    }

    /// <summary>
    /// Item pages for one shortcut. It first works out which shortcut is meant, from
    /// ProgramShortcutId or from an item's SettingPageItemId, then dispatches insert, edit, delete
    /// and save for items, or lists them by default.
    /// </summary>
    private static ActionResult Category(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Every item action, listing included, needs update access. The log title here is the
        // literal "Edit", not a localised title.
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, "Edit", User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedChange));

        int SettingPageItemId;
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // Used when only an item id is given, as in the edit and delete links from SearchItem.
            // The shortcut id is looked up from the live item and stored back into BaseDetail as a
            // string, so the steps below see it.
            if (BaseDetail["ProgramShortcutId"] == null && BaseDetail["SettingPageItemId"] != null && int.TryParse(BaseDetail["SettingPageItemId"].ToString(), out SettingPageItemId))
                BaseDetail.AddReplace("ProgramShortcutId", Application.Query.ExecSQLScaler(User, RunOption, SQLOption, "Select top 1 ProgramShortcutId from SettingPageItems where (SettingPageItemId=" + SettingPageItemId.ToString() + ")and(deleted=0)", "ProgramShortcutId").Result.ToString(), FieldType.String);
        }

        // Stays -1 when no id is present or it doesn't parse, and that -1 is what the branches
        // below receive.
        int ProgramShortcutId = -1;
        if (BaseDetail["ProgramShortcutId"] == null || !int.TryParse(BaseDetail["ProgramShortcutId"].ToString(), out ProgramShortcutId))
            JavaScript.ShowNotice(LogType.Error, User.Message(Messages.InsertingError), User.Message(Messages.NoId), "");

        // Read from User.ProgramId, which ManageShortcut does not use; only DeleteItem receives
        // it.
        int ProgramId = User.ProgramId;

        ActionResult Result;
        // Action types here are taken relative to the default admin URL plus
        // /studio/setting/item/, not relative to BaseUrl.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultAdminUrl + "/studio/setting/item/"))
        {
            case "insert":
                Result = InsertItem(User, RunOption, BaseDetail, ProgramShortcutId);
                break;
            case "edit":
                Result = EditItem(User, RunOption, BaseDetail, ProgramShortcutId);
                break;
            case "delete":
                Result = DeleteItem(User, RunOption, BaseDetail, ProgramId, ProgramShortcutId);
                break;
            case "save":
                Result = SaveItem(User, RunOption, BaseDetail, ProgramShortcutId);
                break;
            default:
                using (AdvObjectItem Menu = new AdvObjectItem("PageLinks", ComponentType.Menu))
                {
                    Menu.Items = new AdvObjectItems();

                    AdvObjectItem Url = Menu.Items.Add("Back", ComponentType.Url, HtmlButtonType.Button);
                    Url.Action = User.CreateUrl(RunOption, "/admin/studio/");
                    Url.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Url.Image = User.CreateIcon(RunOption, "/object/back.png");

                    Url = Menu.Items.Add("insert", ComponentType.Url, HtmlButtonType.Button);
                    // The insert link carries the shortcut id in its query, so the item insert
                    // form opens already tied to this shortcut.
                    Url.Action = User.CreateUrl(RunOption, BaseUrl, "/item/insert/?ProgramShortcutId=" + ProgramShortcutId);
                    Url.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                    Url.Image = User.CreateIcon(RunOption, "/object/insert.png");

                    Result = UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/item/"), User.Language.GetString("setting"), SearchItem(User, RunOption, BaseDetail, ProgramShortcutId), "setting", "", "", Menu, BaseDetail);
                }
                break;
        }
        // Every switch branch assigns Result, so it is always set when returned.
        return Result;
    }

    /// <summary>
    /// Builds the grid of non-deleted SettingPageItems rows for one shortcut, with edit and delete
    /// buttons that pass each row's SettingPageItemId.
    /// </summary>
    private static ActionResult SearchItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramShortcutId)
    {

        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Text = Items.Add("Row", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Title(Titles.RowCount));
            Text.Value = new ActionResult("[inc(_Index)]");
            Text.ItemWidth = 50;
            Text.Class.Append(PlatformClass.GridCount);


            Text = Items.Add("ItemTypeId", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("Type"));
            Text.ItemWidth = 150;

            Text = Items.Add("ItemName", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("Name"));
            Text.ItemWidth = 150;

            Text = Items.Add("ItemTitle", ComponentType.Label);
            Text.Title = new AdvObjectPart(User.Language.GetString("ItemTitle"));
            Text.ItemWidth = 150;


            Text = Items.Add("Edit", ComponentType.Url, HtmlButtonType.Button);
            Text.ItemWidth = 50;
            // Passes only the item id; Category uses it to look up the parent shortcut before
            // EditItem runs.
            Text.Action = User.CreateUrl(RunOption, BaseUrl, "/Item/edit/?SettingPageItemId=[SettingPageItemId]");
            Text.Image = User.CreateIcon(RunOption, "/object/edit.png");
            Text.Title = new AdvObjectPart(User.Title(Titles.Edit));

            Text = Items.Add("Delete", ComponentType.Url, HtmlButtonType.Button);
            Text.ItemWidth = 50;
            Text.Action = User.CreateUrl(RunOption, BaseUrl, "/Item/Delete/?SettingPageItemId=[SettingPageItemId]");
            Text.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Text.Title = new AdvObjectPart(User.Title(Titles.Delete));

            // As in Search, these attributes go to the last column added, the Delete button.
            Text.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraGrid_AutoNumber);
            Text.AddAttribute(ItemAttribute.Width, 0.6);
            Text.AddAttribute(ItemAttribute.MaximumHeight, 0.6);

            using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
            {
                // ProgramShortcutId is an int, so -1 from Category simply matches no rows and
                // gives an empty grid.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SQLOption, "Select * from SettingPageItems where (ProgramShortcutId=" + ProgramShortcutId + ")and(Deleted=0)"))
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.UltraWebGrid))
                    {
                        Grid.Items = Items;
                        Grid.Data = Data;
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
        }
    }



    /// <summary>
    /// Builds the item form, which is also used by EditItem with a loaded row as BaseDetail. The
    /// parent shortcut id goes into a required hidden field, and the form posts to BaseUrl/item/ so
    /// that Category's "save" case handles it.
    /// </summary>
    private static ActionResult InsertItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramShortcutId)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", OrganismType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/item/");
            Form.Class.Append(PlatformClass.AdvPanelFromSign);
            // Left without a value, as ProgramShortcutId is in Insert; when editing, the loaded
            // row's SettingPageItemId comes in through the parameters passed to the compiler.
            AdvObjectItem Item = Form.Items.Add("SettingPageItemId", ComponentType.Hidden);


            Item = Form.Items.Add("ProgramShortcutId", ComponentType.Hidden);
            Item.Value = new ActionResult(ProgramShortcutId.ToString());
            Item.ItemIsRequired = true;

            Item = Form.Items.Add("ItemTypeId", ComponentType.Combo);
            Item.Data = new AdvData();
            Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
            // One combo option per entry of Elements.Names(): the element's Id becomes the stored
            // value, and its Name and Icon are shown.
            foreach (var Element in Elements.Names())
            {
                AdvDataRow DataRow = new AdvDataRow();
                DataRow.Add("Value", Element.Id.ToString());
                DataRow.Add("Title", Element.Name);
                DataRow.Add("Icon", Element.Icon);
                Item.Data.Table.Add(DataRow);
            }

            Item = Form.Items.Add("ItemName", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Name"));

            Item = Form.Items.Add("ItemTitle", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Title"));

            Item = Form.Items.Add("ItemData", ComponentType.TextArea);
            Item.Title = new AdvObjectPart(User.Language.GetString("Data"));

            Item = Form.Items.Add("Save", ComponentType.Url, HtmlButtonType.Submit);
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append(PlatformClass.AdvButtonOperation);
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Showdialog, "divMessage");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraButton_Save);

            Item = Form.Items.Add("divMessage", ComponentType.Div);

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu))
            {
                PageLinks.Items = new AdvObjectItems();

                Item = PageLinks.Items.Add("Back", ComponentType.Url, HtmlButtonType.Button);
                // Back goes to the item list of the same shortcut, not to the shortcut list.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Item/?ProgramShortcutId=" + ProgramShortcutId.ToString());
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/Item/insert/"), User.Language.GetString("Insert"), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "setting", "", "", PageLinks, BaseDetail);
            }
        }
    }



    /// <summary>
    /// Checks update access and that an item id is present, then loads the item row and reuses
    /// InsertItem with that row as the parameters. If the lookup returns nothing, a no-row note is
    /// shown.
    /// </summary>
    private static ActionResult EditItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramShortcutId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedChange));
        if (BaseDetail["SettingPageItemId"] == null)
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.NoId));

        int SettingPageItemId;
        // The TryParse result is not checked: text that doesn't parse leaves SettingPageItemId at
        // 0, and the query then looks up id 0.
        int.TryParse(BaseDetail["SettingPageItemId"].ToString(), out SettingPageItemId);

        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // ToDetailByRead turns the first row into a field list; a query with no rows gives an
            // empty list, which the Count test below catches.
            using (JsonList MyList = Application.Query.ExecSQL(User, RunOption, SQLOption, "select top 1 * from SettingPageItems where SettingPageItemId=" + SettingPageItemId.ToString()).ToDetailByRead())
            {
                if (MyList.Count != 0)
                    return InsertItem(User, RunOption, new Parameters(MyList), ProgramShortcutId);
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.NoRow, User.Title(Titles.Edit), User.Message(Messages.NoRow), "", "", "");
            }
        }
    }



    /// <summary>
    /// Deletes one item in two steps, like Delete, but without a child-row check. Without Confirm
    /// it returns a confirmation form; with Confirm read as true it deletes the SettingPageItems
    /// row by SettingPageItemId.
    /// </summary>
    private static ActionResult DeleteItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramShortcutId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.WebPermissionDeniedDel));
        if (BaseDetail["SettingPageItemId"] == null)
            return Application.ShowProlog(User, RunOption, LogType.User, 0, User.Title(Titles.AccessAuthentication), User.Title(Titles.ShowMessage), User.Message(Messages.NoId));

        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (JsonList MyList = new JsonArray())
                {
                    // The key comes from the request text and is sent as an integer field for
                    // ProDelete's key column.
                    MyList.Add("SettingPageItemId", BaseDetail["SettingPageItemId"].ToString(), FieldType.Integer);
                    using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
                    {
                        SqlResult Result1 = Application.Query.ProDelete(User, RunOption, SQLOption, "SettingPageItems", MyList, "SettingPageItemId");
                        if (Result1.ResultType == ResultType.Success)
                            return JavaScript.ShowNotice(LogType.OK, User.Title(Titles.SavedTilte), User.Message(Messages.DeletedMessage), "").Append(JavaScript.ShowPage(BaseUrl + "/?ProgramId=" + ProgramId.ToString(), "")).Append(JavaScript.CloseDialog("-1"));
                        else
                            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Message), User.Message(Messages.DeletingError), "");
                    }
                }
            }
            else
                return new ActionResult(User.Message(Messages.DeletingCanceled));
        }
        else
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Div))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("From", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);

                //Parameters
                AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.Hidden);
                Item.Value = new ActionResult(true.ToString());

                AdvObjectItem Post = Form.Items.Add("Delete", ComponentType.Url, HtmlButtonType.Submit);
                Post.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // The shortcut id is put into the action query string, so Category can use it when
                // the confirmation form is submitted.
                Post.Action = new ActionResult("/Delete/?ProgramShortcutId=" + ProgramShortcutId);
                Post.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.UltraButton_Save);
                Post.AddAttribute(ItemAttribute.Showdialog, "Message");

                AdvObjectItem Message = Form.Items.Add("Message", ComponentType.Div);

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
            }
        }
    }



    /// <summary>
    /// Builds a ProgramSettingPageItem from all request fields and saves it through
    /// ProgramSettingPageItemHandler, using the same three outcomes as Save: failure, no id
    /// returned, or success.
    /// </summary>
    private static ActionResult SaveItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramShortcutId)
    {
        using (ProgramSettingPageItem BLL = new ProgramSettingPageItem(BaseDetail.GetList()))
        {
            SqlResult Result = ProgramSettingPageItemHandler.Save(User, RunOption, BLL);
            if (Result.ResultType != ResultType.Success)
                return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.InsertingError), Result.Note, "").Append(Result.Note);

            if (Result.ResultId <= 0)
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SavingError), User.Message(Messages.RecordNotSaved), "").Append(User.Message(Messages.RecordNotSaved));
            else
                return JavaScript.ShowNotice(LogType.OK, User.Title(Titles.SavedTilte), User.Message(Messages.SavedMessage), "");
        }

    }


}
