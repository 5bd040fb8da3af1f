/*
 * Serves the admin studio screens for a program's setting pages: listing them, creating, editing,
 * saving and deleting them, exporting them as JSON and producing insert scripts. Initial registers
 * one action, and its handler _SettingPage reads the action segment through Code.GetActionType and
 * routes each request to a handler. Actions on an existing record need a ProgramSettingPageId that
 * parses as an integer. Insert builds the form, and Edit reuses it by passing in the loaded record
 * as parameters; the form posts back as "save". After Save or Delete succeeds, the program's
 * setting pages are initialised again so they follow the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

public static class StudioSettingPage
{
    public static void Initial()
    {
        // Binds _SettingPage to BaseUrl with the listed action types, normal security, admin
        // themes and an icon. Initial has to run before any request can be routed to this page.
        Application.Add("studio.ManageSettingPage", "ManageSettingPage", _SettingPage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Setting.png");
    }
    /// <summary>
    /// Built from Application.DefaultAdminUrl when the class is first used, so the admin URL must
    /// already be set by then. Every link, grid button and form action below is derived from this
    /// value.
    /// </summary>
    static string BaseUrl = Application.DefaultAdminUrl + "/studio/settingpage/";

    #region Action
    /// <summary>
    /// Single entry point for every request under BaseUrl. It resolves the target program first,
    /// then chooses a handler from the action segment.
    /// </summary>
    static ActionResult _SettingPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int iSettingPageId;
        // programid defaults to the user's current program and is replaced only by a ProgramId
        // parameter that parses. For example, ProgramId=7 selects program 7, while ProgramId=abc
        // keeps the current program. Only Insert, Edit, Delete and ExportAll receive this value;
        // Show and Search always use the current program.
        int programid = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
        {
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int p)) programid = p;
        }
        // This first switch covers actions that need no record id. An empty action means the base
        // URL itself, which shows the list. Any other value falls through to the id-based dispatch
        // below.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "": return Show(User, RunOption, BaseDetail);
            case "insert": return Insert(User, RunOption, BaseDetail, programid);
            case "save": return Save(User, RunOption, BaseDetail);
            case "exportall": return ExportAll(User, RunOption, BaseDetail, programid);
        }
        // Record-level actions need a non-empty, numeric ProgramSettingPageId.
        // "/edit/?ProgramSettingPageId=12" reaches Edit with 12, while "/edit/" with no id ends at
        // the not-found note at the bottom.
        if (!BaseDetail.IsNullOrEmpty("ProgramSettingPageId") && int.TryParse(BaseDetail["ProgramSettingPageId"].ToString(), out iSettingPageId))
        {
            // The action type is computed again from the same inputs. An unknown action that does
            // carry a valid id gets the BadAccess message instead of the not-found note.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit": return Edit(User, RunOption, BaseDetail, programid, iSettingPageId);
                case "delete": return Delete(User, RunOption, BaseDetail, programid, iSettingPageId);
                case "export": return Export(User, RunOption, BaseDetail, iSettingPageId);
                case "script": return Script(User, RunOption, BaseDetail, iSettingPageId);
                // Item management for the page is delegated to StudioSettingPageItem, which
                // receives the parsed page id.
                case "item": return StudioSettingPageItem.Item(User, RunOption, BaseDetail, iSettingPageId);
                default: return new ActionResult(User.Message(Messages.BadAccess));
            }
        }
        // Reached when the action is not one of the id-free actions and no valid
        // ProgramSettingPageId was supplied.
        return UltraPage.ShowNote(User, RunOption, ResultType.BadRequest, Titles.SettingPage, Messages.PageNotFount, new Enum[] { Suggestions.ReloadAddres }, "", "");
    }

    /// <summary>
    /// ایجاد محل فهرست
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Builds the toolbar (Back, Export of all pages, Insert), and the page body is the grid
        // that Search returns. The list item is disposed only after ShowPage has used it.
        using (AdvObjectItem aoLinks = new AdvObjectItem("PageLinks", ComponentType.List))
        {
            aoLinks.Items = new AdvObjectItems();

            AdvObjectItem aItem = aoLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            // Back goes to the parent of BaseUrl, one level above this page.
            aItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            aItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            aItem.Image = User.CreateIcon(RunOption, "/object/back.png");

            aItem = aoLinks.Items.Add("Export", ComponentType.Button, HtmlButtonType.Link);
            // Points at the exportall action, which the first switch in _SettingPage serves
            // without a record id.
            aItem.Action = User.CreateUrl(RunOption, BaseUrl,"/ExportAll/");
            aItem.Title = new AdvObjectPart(User.Title(Titles.Export));
            aItem.Image = User.CreateIcon(RunOption, "/object/Export.png");

            aItem = aoLinks.Items.Add("insert", ComponentType.Button, HtmlButtonType.Link);
            aItem.Action = User.CreateUrl(RunOption, BaseUrl,"/insert/");
            aItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
            aItem.Image = User.CreateIcon(RunOption, "/object/insert.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/", User.Title(Titles.SettingPage), Search(User, RunOption, BaseDetail), "setting", "", "", aoLinks, BaseDetail);
        }
    }

    /// <summary>
    /// جدول
    /// </summary>
    static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Loads only the setting pages of the user's current program. The data and the grid are
        // disposed after Compile returns, so compiling has to happen inside both using blocks.
        using (AdvData dtPages = ProgramSettingPageHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId))
        {
            using (AdvObjectItem aoGrid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                aoGrid.Items = new AdvObjectItems();
                aoGrid.Data = dtPages;
                AdvObjectItem aItem = aoGrid.Items.Add("Row", ComponentType.Part);
                aItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The Row column holds a template expression rather than a bound data field, so
                // its value comes from the compiler and not from dtPages.
                aItem.Value = new ActionResult("[inc(_Index)]");
                aItem.ItemWidth = 35;
                aItem.Class.Append(PlatformClass.Center);
                aItem = aoGrid.Items.Add("SettingType", ComponentType.Part);
                aItem.Title = new AdvObjectPart(User.Language.GetString("SettingType"));
                aItem.ItemWidth = 75;
                aItem = aoGrid.Items.Add("SettingCategory", ComponentType.Part);
                aItem.Title = new AdvObjectPart(User.Language.GetString("SettingCategory"));
                aItem.ItemWidth = 75;
                aItem = aoGrid.Items.Add("SettingName", ComponentType.Part);
                aItem.Title = new AdvObjectPart(User.Language.GetString("SettingName"));
                aItem.ItemWidth = 150;
                aItem.ItemIsCompiled = false;
                aItem = aoGrid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Link);
                aItem.ItemWidth = 50;
                // The bracketed [ProgramSettingPageId] is filled from each grid row, so every
                // button targets its own record. The dispatcher needs this id for item, edit,
                // delete, export and script.
                aItem.Action = User.CreateUrl(RunOption, BaseUrl + "/Item/?ProgramSettingPageId=[ProgramSettingPageId]");
                aItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");
                aItem.Title = new AdvObjectPart(User.Title(Titles.Detail));

                aItem = aoGrid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Link);
                aItem.ItemWidth = 50;
                // Edit also carries the row's ProgramId, so _SettingPage switches programid to
                // that row's program before Edit runs.
                aItem.Action = User.CreateUrl(RunOption, BaseUrl + "/edit/?ProgramId=[ProgramId]&ProgramSettingPageId=[ProgramSettingPageId]");
                aItem.Image = User.CreateIcon(RunOption, "/object/edit.png");
                aItem.Title = new AdvObjectPart(User.Title(Titles.Edit));

                aItem = aoGrid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
                aItem.ItemWidth = 50;
                aItem.Action = User.CreateUrl(RunOption, BaseUrl + "/Delete/?ProgramSettingPageId=[ProgramSettingPageId]");
                aItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                aItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // Delete opens as a popup, half-size by these attributes. Its content is the
                // confirmation form that Delete builds on the first call.
                aItem.AddAttribute(ItemAttribute.DeleteType, Ultra_Type.Popup);
                aItem.AddAttribute(ItemAttribute.left, 0.5);
                aItem.AddAttribute(ItemAttribute.Top, 0.5);

                aItem = aoGrid.Items.Add("Export", ComponentType.Button, HtmlButtonType.Link);
                aItem.ItemWidth = 50;
                aItem.Action = User.CreateUrl(RunOption, BaseUrl + "/Export/?ProgramSettingPageId=[ProgramSettingPageId]");
                aItem.Image = User.CreateIcon(RunOption, "/object/Export.png");
                aItem.Title = new AdvObjectPart(User.Title(Titles.Export));

                aItem = aoGrid.Items.Add("Script", ComponentType.Button, HtmlButtonType.Link);
                aItem.ItemWidth = 50;
                aItem.Action = User.CreateUrl(RunOption, BaseUrl + "/Script/?ProgramSettingPageId=[ProgramSettingPageId]");
                aItem.Image = User.CreateIcon(RunOption, "/object/Script.png");
                aItem.Title = new AdvObjectPart(User.Title(Titles.Script));
                // Compiled with the request parameters so that placeholders in the grid items can
                // be resolved.
                return ElementCompiler.Compile(User, RunOption, aoGrid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// افزودن سند جدید
    /// </summary>
    static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // Requires Insert rights. Edit calls this method after its own Write check, so editing an
        // existing page needs both Write and Insert rights.
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, User.Title(Titles.BadAccess), User.Title(Titles.Message), User.Message(Messages.InsertBadAccess));
        ActionResult Value = new ActionResult(ResultType.Successful);
        using (AdvObjectItem aoForm = new AdvObjectItem("Form", OrganismType.Form))
        {
            aoForm.Items = new AdvObjectItems();
            aoForm.Action = User.CreateUrl(RunOption, BaseUrl + "/");
            aoForm.Class.Append(PlatformClass.View);
            // These hidden fields have no explicit value except ProgramId. Every field without an
            // explicit value gets only the BaseDetail list at compile time; on Edit that list
            // holds the loaded record, which is how the form is filled for editing.
            AdvObjectItem aItem = aoForm.Items.Add("ProgramSettingPageId", ComponentType.ClientSource);
            aItem = aoForm.Items.Add("ProgramId", ComponentType.ClientSource);
            // The resolved program id is sent back as a required hidden field. Save builds its
            // ProgramSettingPage from the posted list and then initialises that program's setting
            // pages.
            aItem.Value = new ActionResult(ProgramId.ToString());
            aItem.ItemIsRequired = true;
            aItem = aoForm.Items.Add("SettingCode", ComponentType.TextBox);
            aItem.Title = new AdvObjectPart(User.Title(Titles.Code));
            // SettingCode is set explicitly only when the parameter is present, so a new page
            // starts with an empty code.
            if (BaseDetail["SettingCode"] != null) aItem.Value = new ActionResult(BaseDetail["SettingCode"].ToString());
            aItem.AddAttribute(ItemAttribute.LabelSize, 6);
            aItem.Items = new AdvObjectItems();
            // The "..." button calls /platform/guid/ by Ajax, and Result_Script writes the
            // response into the SettingCode box.
            AdvObjectItem aCode = aItem.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Link);
            aCode.Title = new AdvObjectPart("...");
            aCode.Action = new ActionResult("/platform/guid/?result=SettingCode");
            aCode.AddAttribute(ItemAttribute.DeleteType, Ultra_Type.Ajax);
            aCode.AddAttribute(ItemAttribute.Result_Script, "SettingCode");

            aItem = aoForm.Items.Add("SettingType", ComponentType.ComboBox);
            // The option keys 1 to 4 are the numbers stored for SettingType. Script later writes
            // (int)Component.SettingType, so these keys and the enum's numeric values have to stay
            // in step.
            using (JsonList Select = new JsonObject())
            {
                Select.Add("1", User.Language.GetString("Application"));
                Select.Add("2", User.Language.GetString("Program"));
                Select.Add("3", User.Language.GetString("User"));
                Select.Add("4", User.Language.GetString("Account"));
                aItem.Data = UltraData.Create(User, RunOption, Select);
            }
            aItem.Title = new AdvObjectPart(User.Language.GetString("Type"));
            aItem.AddAttribute(ItemAttribute.LabelSize, "6");
            aItem = aoForm.Items.Add("SettingCategory", ComponentType.ComboBox);
            // Category keys 1 to 6 work the same way as the type keys: Script writes them back
            // through (int)Component.SettingCategory.
            using (JsonList Select = new JsonObject())
            {
                Select.Add("1", User.Language.GetString("Account"));
                Select.Add("2", User.Language.GetString("Security"));
                Select.Add("3", User.Language.GetString("Environment"));
                Select.Add("4", User.Language.GetString("Control"));
                Select.Add("5", User.Language.GetString("Seo"));
                Select.Add("6", User.Language.GetString("User"));
                aItem.Data = UltraData.Create(User, RunOption, Select);
            }
            aItem.Title = new AdvObjectPart(User.Language.GetString("Category"));
            aItem.AddAttribute(ItemAttribute.LabelSize, "6");
            aItem = aoForm.Items.Add("SettingName", ComponentType.TextBox);
            aItem.Title = new AdvObjectPart(User.Language.GetString("Name"));
            aItem.AddAttribute(ItemAttribute.LabelSize, "6");
            aItem = aoForm.Items.Add("SettingSection", ComponentType.TextBox);
            aItem.Title = new AdvObjectPart(User.Language.GetString("Section"));
            aItem.AddAttribute(ItemAttribute.LabelSize, "6");
            // SettingTitle is kept in its own variable so that the nested Lang button can be
            // attached to it.
            AdvObjectItem aTitle = aoForm.Items.Add("SettingTitle", ComponentType.TextBox);
            aTitle.Title = new AdvObjectPart(User.Language.GetString("Title"));
            aTitle.AddAttribute(ItemAttribute.LabelSize, "6");
            aTitle.ItemIsCompiled = false;
            aTitle.Items = new AdvObjectItems();
            AdvObjectItem aBtnLang = aTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Link);
            aBtnLang.Title = new AdvObjectPart("Lang");
            // The Lang button opens the language wizard in a popup at 0.8 size.
            // Result=SettingTitle tells the wizard which box receives the chosen text.
            aBtnLang.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=SettingTitle");
            aBtnLang.AddAttribute(ItemAttribute.DeleteType, Ultra_Type.Popup);
            aBtnLang.AddAttribute(ItemAttribute.left, 0.8);
            aBtnLang.AddAttribute(ItemAttribute.Top, 0.8);

            aItem = aoForm.Items.Add("SettingUrl", ComponentType.TextBox);
            aItem.Title = new AdvObjectPart(User.Language.GetString("Url"));
            aItem.AddAttribute(ItemAttribute.LabelSize, "6");
            aItem.ItemIsCompiled = false;

            // The form action is BaseUrl plus "/" and the submit adds "/save/", so _SettingPage
            // sees the "save" action. The Ajax response goes into divMessage rather than replacing
            // the page.
            aItem = aoForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            aItem.Action = new ActionResult("/save/");
            aItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            aItem.Class.Append(PlatformClass.Right);
            aItem.Class.Append("sp-btn-save");
            aItem.AddAttribute(ItemAttribute.Result_Script, "divMessage");
            aItem.AddAttribute(ItemAttribute.DeleteType, Ultra_Type.Ajax);
            // Empty message area that receives the notice returned by Save.
            aItem = aoForm.Items.Add("divMessage", ComponentType.Message);
            using (AdvObjectItem aoLinks = new AdvObjectItem("PageLinks", ComponentType.List))
            {
                aoLinks.Items = new AdvObjectItems();

                aItem = aoLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                aItem.Action = User.CreateUrl(RunOption, BaseUrl);
                aItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                aItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The form is compiled inside the using blocks, before aoForm and aoLinks are
                // disposed. The page is addressed as the insert page.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Language.GetString("Insert"), ElementCompiler.Compile(User, RunOption, aoForm, RunOption.DrawOption, BaseDetail.GetList()), "setting", "", "", aoLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// ویرایش
    /// </summary>
    static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramSettingPageId)
    {
        // Requires Write rights; Insert adds its own Insert-rights check when it is called below.
        if (!RunOption.CheckAccess(User, AccessRole.Write))
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, User.Title(Titles.BadAccess), User.Title(Titles.Message), User.Message(Messages.EditBadAccess));
        // Loads the single record by id, whatever the program.
        using (AdvData Data = ProgramSettingPageHandler.Load(User, RunOption, ProgramSettingPageId))
        {
            ActionResult Value;
            // When no row is found, a warning notice becomes the page content and no form is
            // built.
            if (Data.Empty())
                Value = JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Warnning), User.Message(Messages.NoDataFind), "");
            else
                Value = Insert(User, RunOption, new Parameters(Data.ToDetailByRead()), ProgramId);
            using (AdvObjectItem aoLinks = new AdvObjectItem("PageLinks", ComponentType.List))
            {
                aoLinks.Items = new AdvObjectItems();

                AdvObjectItem aItem = aoLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                aItem.Action = User.CreateUrl(RunOption, BaseUrl);
                aItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                aItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The edit view reuses the insert address and title, with a Back link to the list.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Language.GetString("Insert"), Value, "setting", "", "", aoLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// حذف
    /// </summary>
    static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ProgramSettingPageId)
    {
        // Requires Delete rights before either the confirmation step or the actual deletion.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, User.Title(Titles.BadAccess), User.Title(Titles.Message), User.Message(Messages.DeleteBadAccess));
        using (SqlOption SqlConnect = new SqlOption(SqlSource.TmpSqlSource))
        {
            // The item count comes back as text, and any value other than "0" blocks the delete.
            // For example, "3" shows the DataReferenced notice. The check runs on both calls, so a
            // page that still has items is refused before the user is asked to confirm.
            string Count = ProgramSettingPageItemHandler.Count(User, RunOption, ProgramSettingPageId);
            if (Count != "0")
                return JavaScript.ShowNotice(LogType.Warnning, User.Message(Messages.DataReferenced), User.Message(Messages.DataReferencedAlert), "");
        }
        // Deleting takes two steps. The first call has no Confirm and returns a small form; that
        // form posts Confirm=True and both ids back to BaseUrl with the Delete action, and the
        // second call performs the delete.
        if (BaseDetail["Confirm"] != null)
        {
            // A Confirm value that Code.CheckBoolean does not accept returns the NotConfirm
            // message and deletes nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult Resault = ProgramSettingPageHandler.Delete(User, RunOption, ProgramSettingPageId);
                if (Resault.ResultType == ResultType.Successful)
                {
                    // After a successful delete, the setting pages of the user's current program
                    // are initialised again. The ProgramId argument is not used for this.
                    User.Program(RunOption).InitialSettingPage(User, RunOption);
                    return JavaScript.ShowNotice(LogType.Successfal, User.Title(Titles.Message), User.Message(Messages.SuccessDelete), "");
                }
                else
                    return JavaScript.ShowNotice(LogType.Warnning, User.Message(Messages.DataReferenced), User.Message(Code.Message(Resault.ResultType)), "");
            }
            return new ActionResult(User.Message(Messages.NotConfirm));
        }
        else
        {
            // This is the first step: a confirmation form with hidden Confirm, ProgramId and
            // ProgramSettingPageId fields.
            using (AdvObjectItem msgForm = new AdvObjectItem("Page", ComponentType.Message))
            {
                msgForm.Items = new AdvObjectItems();
                AdvObjectItem aForm = msgForm.Items.Add("From", ComponentType.Form);
                aForm.Items = new AdvObjectItems();
                aForm.Action = new ActionResult(BaseUrl);
                AdvObjectItem aConfirm = aForm.Items.Add("Confirm", ComponentType.ClientSource);
                aConfirm.Value = new ActionResult("True");
                // ProgramId is sent back so that _SettingPage resolves the same program when the
                // confirmation is posted.
                AdvObjectItem anmeId = aForm.Items.Add("ProgramId", ComponentType.ClientSource);
                anmeId.Value = new ActionResult(ProgramId.ToString());
                AdvObjectItem aProgramSettingPageId = aForm.Items.Add("ProgramSettingPageId", ComponentType.ClientSource);
                aProgramSettingPageId.Value = new ActionResult(ProgramSettingPageId.ToString());
                AdvObjectItem aBtnDelete = aForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                aBtnDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                aBtnDelete.Action = new ActionResult("/Delete/");
                aBtnDelete.AddAttribute(ItemAttribute.DeleteType, Ultra_Type.Ajax);
                aBtnDelete.AddAttribute(ItemAttribute.Result_Script, "Message");
                AdvObjectItem aDivMessage = aForm.Items.Add("Message", ComponentType.Message);
                // Compiled against an empty JsonObject instead of the request parameters, so the
                // fields carry only the values set here.
                return ElementCompiler.Compile(User, RunOption, msgForm, RunOption.DrawOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// ذخیره
    /// </summary>
    static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The entity is built straight from the posted list: the form's fields, including the
        // hidden ProgramSettingPageId and ProgramId.
        using (ProgramSettingPage Setting = new ProgramSettingPage(BaseDetail.GetList()))
        {
            SqlResult Resault = ProgramSettingPageHandler.Save(User, RunOption, Setting);
            if (Resault.ResultType == ResultType.Successful)
            {
                // Initialises the program named in the saved record, which may differ from the
                // user's current program.
                User.Program(RunOption, Setting.ProgramId).InitialSettingPage(User, RunOption);
                return JavaScript.ShowNotice(LogType.Successfal, User.Title(Titles.Message), User.Message(Messages.SuccessSave), "");
            }

            // On failure, the message text is followed by a warning-notice script, joined into one
            // result. ?.ToString() turns a null notice into an empty string.
            return new ActionResult(User.Message(Code.Message(Resault.ResultType)) + JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Warnning), User.Message(Code.Message(Resault.ResultType)), "")?.ToString());
        }
    }

    /// <summary>
    /// خروجی
    /// </summary>
    static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        // Opens the page by id, passing true for the handler's flag.
        using (ProgramSettingPage Setting = ProgramSettingPageHandler.Open(User, RunOption, ProgramSettingPageId, true))
        {
            ActionMessage Resault;
            // SaveToJson serialises the page; the Resault out-value is not used in this method.
            using (Json jPages = ProgramSettingPageHandler.SaveToJson(User, RunOption, Setting, out Resault))
            {
                // Wraps the single page as {"SettingPages":[{...}]}, the same shape that ExportAll
                // produces, so a one-page export and a full export share one format.
                Json jMain = new Json();
                JsonItem Pages = jMain.Add("SettingPages", "");
                Pages.Type = DataType.Array;
                Pages.Items = new JsonArray();
                JsonItem Item = Pages.Items.Add("", "");
                Item.Type = DataType.Object;
                Item.Items = jPages.ToArray();
                if (jMain != null)
                    return BaseStudio.ShowJson(User, RunOption, jMain.ToString(), Titles.ExportPage, BaseUrl, BaseUrl, BaseDetail.GetList());
            }
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, "ExportSettingPage", "Can not Find Object", "");
        }
    }
    #endregion

    #region Script
    /// <summary>
    /// Produces insert statements: first the page row into ProgramSettingPages, then one statement
    /// per item. ProInsert is given "ProgramSettingPageId" as the key column name.
    /// </summary>
    static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingPageId)
    {
        using (ProgramSettingPage Component = ProgramSettingPageHandler.Open(User, RunOption, ProgramSettingPageId, true))
        {
            StringBuilder Script = new StringBuilder();
            using (Parameters sAdd = new Parameters())
            {
                // Each value is added with a field type that tells ProInsert how to write it,
                // numeric or text.
                sAdd.Add("ProgramId", Component.ProgramId, FieldType.Numeric);
                sAdd.Add("SettingCode", Component.SettingCode, FieldType.Text);
                // Enum values are written as their integer text, the same numbers the form's combo
                // keys store.
                sAdd.Add("SettingType", ((int)Component.SettingType).ToString(), FieldType.Numeric);
                sAdd.Add("SettingCategory", ((int)Component.SettingCategory).ToString(), FieldType.Numeric);
                // SettingName is trimmed and added without a field type, unlike the other text
                // fields.
                sAdd.Add("SettingName", Component.SettingName.Trim());
                sAdd.Add("SettingSection", Component.SettingSection, FieldType.Text);
                sAdd.Add("SettingTitle", Component.SettingTitle, FieldType.Text);
                sAdd.Add("SettingUrl", Component.SettingUrl, FieldType.Text);
                // Every scripted row is written with Deleted set to false.
                sAdd.Add("Deleted", "false", FieldType.Boolean);
                Script.Append(DataBaseScript.ProInsert(User, RunOption, "ProgramSettingPages", sAdd, "ProgramSettingPageId"));
            }
            // A page with a null or empty item list produces only its own insert statement.
            if (Component.Items != null && Component.Items.Count > 0)
            {
                foreach (ProgramSettingPageItem Item in Component.Items)
                {
                    Script.Append(ScriptItem(User, RunOption, Item));
                }
            }
            // The page statement is always appended first, so the length check decides whether the
            // script is shown or the error is returned.
            if (Script.Length > 0)
                return BaseStudio.ShowJson(User, RunOption, Script.ToString(), Titles.ScriptObject, BaseUrl, BaseUrl, BaseDetail.GetList());
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, "ExportComponent", "Can not Find Object", "");
        }
    }

    /// <summary>
    /// Builds the insert statement for one item in ProgramSettingPageItems, with
    /// "ProgramSettingPageItemId" as the key column name.
    /// </summary>
    static ActionResult ScriptItem(AdvUser User, RunOption RunOption, ProgramSettingPageItem Item)
    {
        using (Parameters sAdd = new Parameters())
        {
            // Uses the item's stored ProgramSettingPageId as it stands.
            sAdd.Add("ProgramSettingPageId", Item.ProgramSettingPageId, FieldType.Numeric);
            // The item type enum is written as its integer text, like the page's type and
            // category.
            sAdd.Add("ItemTypeId", ((int)Item.ItemType).ToString(), FieldType.Numeric);
            sAdd.Add("ItemCode", Item.ItemCode, FieldType.Text);
            sAdd.Add("ItemName", Item.ItemName, FieldType.Text);
            sAdd.Add("ItemTitle", Item.ItemTitle, FieldType.Text);
            sAdd.Add("ItemData", Item.ItemData, FieldType.Text);
            sAdd.Add("Deleted", "false", FieldType.Boolean);
            return DataBaseScript.ProInsert(User, RunOption, "ProgramSettingPageItems", sAdd, "ProgramSettingPageItemId");
        }
    }
    #endregion


    #region ExportAll

    /// <summary>
    /// Exports every setting page of the resolved program, which may come from the ProgramId
    /// parameter, as one JSON document.
    /// </summary>
    static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // Opens all pages of the program, passing true for the handler's flag, and disposes them
        // once the export is built.
        using (ProgramSettingPages Pages = ProgramSettingPageHandler.Opens(User, RunOption, ProgramId, true))
        {
            Json jMain = new Json();
            JsonItem SCategories = jMain.Add("SettingPages", "");
            SCategories.Type = DataType.Array;
            SCategories.Items = new JsonArray();
            foreach (ProgramSettingPage page in Pages)
            {
                ActionMessage Resault;
                // If any page fails to serialise, the whole export stops and Resault is shown as
                // the error, discarding the pages already added. For example, with three pages
                // where the second fails, the user gets no JSON, only the error page.
                using (Json jTheme = ProgramSettingPageHandler.SaveToJson(User, RunOption, page, out Resault))
                {
                    if (jTheme != null)
                    {
                        // Each page becomes one object in the SettingPages array, in the order the
                        // pages are enumerated.
                        JsonItem pItem = SCategories.Items.Add("", "");
                        pItem.Type = DataType.Object;
                        pItem.Items = jTheme.ToArray();
                    }
                    else
                    {
                        return UltraPage.ShowError(User, RunOption, Resault);
                    }
                }
            }
            if (jMain != null)
                return BaseStudio.ShowJson(User, RunOption, jMain.ToString(), Titles.ExportPage, BaseUrl, BaseUrl, BaseDetail.GetList());
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Faild, "ExportSettingPage", "Can not Find Object", "");
        }
    }
    #endregion
}
