/*
 * Serves the admin pages for application start records, which are all reached under one base URL.
 * Draw reads an action word from the request and sends it to the list page, the settings grid, the
 * insert or edit form, save, refresh, delete or JSON export. The page builders assemble trees of
 * AdvObjectItem components such as link boxes, grids, forms and buttons, then hand them to
 * ElementCompiler.Compile or UltraPage.ShowPage for rendering. Records come from
 * ApplicationStartHandler, and the lookup lists come from Application's classes, programs and
 * businesses. A successful save or delete calls ApplicationInitial.InitialAplicationStart, the
 * same call the refresh action makes. Deletion takes three requests: a message window, then a
 * prompt, then the confirm step that deletes.
 */
using System;
using SmartPlatform;
using SmartPortal;

/// <summary>
/// Holds no instance state; the only shared value is the static route prefix, so each request
/// builds its own component tree from scratch.
/// </summary>
static class ManageApplicationStart
{
    /// <summary>
    /// Route prefix given to Code.GetActionType for parsing the action word and to User.CreateUrl
    /// for building links. The refresh link in Show and the Back links in InsertStart and EditStart
    /// use literal paths, so those links would not follow a change to this value.
    /// </summary>
    static string BaseUrl = "/admin/application/start/";

    /// <summary>
    /// Entry point for every request under BaseUrl. It returns whatever the chosen handler returns,
    /// which can be a full page, a bare compiled grid, a JavaScript notice or a JSON view.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action word is taken from the request's parameter list relative to BaseUrl; the
        // empty string means no action was given.
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Actions that do not need a record id are matched here; any other word falls to the
        // default branch, where an id is required.
        switch (ActionType)
        {
            // Bare base URL: show the full list page with its link bar.
            case "":
                {
                    return Show(User, RunOption, BaseDetail);
                }

            // Editable grid with one row per application class.
            case "setting":
                {
                    return SettingStart(User, RunOption, BaseDetail);
                }

            // Blank form for a new record.
            case "insert":
                {
                    return InsertStart(User, RunOption, BaseDetail);
                }

            // Posted by the Save buttons in the form and in the settings grid.
            case "save":
                {
                    return Save(User, RunOption, BaseDetail);
                }

            // Re-runs start initialisation without changing stored data.
            case "refresh":
                {
                    return RefreshStart(User, RunOption, BaseDetail);
                }

            // Returns only the compiled grid from ShowStart, without the page frame and link bar
            // that Show adds.
            case "list":
                {
                    return ShowStart(User, RunOption, BaseDetail);
                }

            // JSON of every stored record.
            case "exportall":
                {
                    return ExportAll(User, RunOption, BaseDetail);
                }

            // Any other action word is treated as acting on one record, so it needs a numeric
            // ApplicationStartId.
            default:
                {
                    int ApplicationStartId;
                    // The id must be present and must parse as an int. For example "12" gives 12
                    // and the id-bound actions are tried; "abc" or a missing value skips them and
                    // ends at the error note below.
                    if (!BaseDetail.IsNullOrEmpty("ApplicationStartId") && int.TryParse(BaseDetail["ApplicationStartId"].ToString(), out ApplicationStartId))
                    {
                        // Matches the action word against the three actions that take a record id.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                {
                                    // Opens the record's form, or a not-found note if no record
                                    // has this id.
                                    return EditStart(User, RunOption, BaseDetail, ApplicationStartId);
                                }

                            case "delete":
                                {
                                    // Starts the delete flow; nothing is deleted until its confirm
                                    // step.
                                    return DeleteStart(User, RunOption, BaseDetail, ApplicationStartId);
                                }

                            case "export":
                                {
                                    return Export(User, RunOption, BaseDetail, ApplicationStartId);
                                }

                            default:
                                {
                                    // A valid id with an unknown action word returns a bad-action
                                    // message, not a page.
                                    return new ActionResult(User.Message(Messages.ActionTypeBad));
                                }
                        }
                    }

                    // Reached when the id is missing or not numeric, whatever the action word was.
                    return UltraPage.ShowNote(User, RunOption, ResultType.ErrorIn, Titles.Setting, Messages.AssignmentBad, Suggestions.TryAgain);
                }
        }
    }

    /// <summary>
    /// Builds the list page: a link bar of six buttons above the grid from ShowStart. Of these,
    /// setting and Base require Edit access and Insert requires Add, while Back, refresh and Export
    /// have no access check set here.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The link box is disposed when the block ends, after ShowPage has already used it.
        using (AdvObjectItem item = new AdvObjectItem("PageLinks", ComponentType.LinkBox))
        {
            item.Items = new AdvObjectItems();
            AdvObjectItem itm = item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            // Back leaves this section for the application settings page, not for BaseUrl.
            itm.Action = User.CreateUrl(RunOption, "/admin/Application/setting/");
            itm.Title = new AdvObjectPart(User.Title(Titles.Back));
            itm.Image = User.CreateIcon(RunOption, "/object/back.png");
            // Each button reuses itm; every Add returns a fresh child, so the assignments that
            // follow apply only to the newest button.
            itm = item.Items.Add("setting", ComponentType.Button, HtmlButtonType.Link);
            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/");
            itm.Title = new AdvObjectPart(User.Title(Titles.Setting));
            itm.Image = User.CreateIcon(RunOption, "/object/setting.png");
            itm.SetAccess(User, RunOption, AccessRole.Edit);
            itm = item.Items.Add("Base", ComponentType.Button, HtmlButtonType.Link);
            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/Base/");
            itm.Title = new AdvObjectPart(User.Title(Titles.Base));
            itm.Image = User.CreateIcon(RunOption, "/object/Base.png");
            itm.SetAccess(User, RunOption, AccessRole.Edit);
            itm = item.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Link);
            // Literal path, not built from BaseUrl; it reaches Draw's refresh case.
            itm.Action = User.CreateUrl(RunOption, "/admin/application/Start/refresh/");
            itm.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            itm.Image = User.CreateIcon(RunOption, "/object/refresh.png");
            itm = item.Items.Add("Export", ComponentType.Button, HtmlButtonType.Link);
            // Leads to Draw's exportall case, which turns every stored record into JSON.
            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            // Its caption comes from the language string "Export" rather than from the Titles set
            // the other buttons use.
            itm.Title = new AdvObjectPart(User.Language.GetString("Export"));
            itm.Image = User.CreateIcon(RunOption, "/object/Export.png");
            itm = item.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Link);
            itm.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            itm.Title = new AdvObjectPart(User.Title(Titles.Insert));
            itm.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            itm.SetAccess(User, RunOption, AccessRole.Add);
            // ShowStart is run first, and its compiled grid is placed as the page body under the
            // "Start" section with this link bar.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.List), ShowStart(User, RunOption, BaseDetail), "Start", "", "", item, BaseDetail);
        }
    }

    /// <summary>
    /// Builds a read-only grid of all stored start records, with per-row edit and delete links, and
    /// compiles it using the request parameters.
    /// </summary>
    private static ActionResult ShowStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            // Loads every record through the handler and converts it to the grid's row data.
            Grid.Data = ApplicationStartHandler.Loads(User, RunOption).ToData(User, RunOption);
            // Registers BaseUrl as the grid's template.
            Grid.AddAttribute(ItemAttribute.Template, BaseUrl);
            AdvObjectItem itm = Grid.Items.Add("Row", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.Row));
            // Template expression built on the row's _Index, filled in per row when the grid is
            // compiled.
            itm.Value = new ActionResult("[inc(_Index)]");
            itm.ItemWidth = 35.0m;
            // List columns show a lookup title in place of the stored id: AttributeNameValue names
            // the data column matched against the row's value, and AttributeNameTitle names the
            // column that is displayed.
            itm = Grid.Items.Add("ApplicationClassId", ComponentType.List);
            itm.Title = new AdvObjectPart(User.Title(Titles.Operator));
            // The choices are the application classes, matched on ApplicationClassId and shown by
            // ClassName.
            itm.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            itm.AddAttribute(ItemAttribute.AttributeNameTitle, "ClassName");
            itm.AddAttribute(ItemAttribute.AttributeNameValue, "ApplicationClassId");
            itm.ItemWidth = 70.0m;
            itm = Grid.Items.Add("StartLogin", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.NameOfLogin));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartAction", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.ActionAtStart));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartProgram", ComponentType.List);
            itm.Title = new AdvObjectPart(User.Title(Titles.ProgramAtStart));
            // Here the program choices use ProgramVisible.Show and display ProgramName, while
            // FormStart and SettingStart use ProgramVisible.Hide and ProgramTitle.
            itm.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Show));
            itm.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramName");
            itm.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
            itm.ItemWidth = 70.0m;
            itm = Grid.Items.Add("StartAppProgram", ComponentType.List);
            itm.Title = new AdvObjectPart(User.Title(Titles.AfterLogin));
            itm.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Show));
            itm.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramName");
            itm.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
            itm.ItemWidth = 70.0m;
            itm = Grid.Items.Add("StartProgramPage", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.PageOfProgram));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartAppProgramPage", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPage));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartBusiness", ComponentType.List);
            itm.Title = new AdvObjectPart(User.Title(Titles.Firm));
            // Business ids are shown by BusinessName here, whereas the form and the settings grid
            // display BusinessTitle.
            itm.Data = Application.Businesses.ToData(User, RunOption);
            itm.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessName");
            itm.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
            itm.ItemWidth = 70.0m;
            itm = Grid.Items.Add("StartAppBusiness", ComponentType.List);
            itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginFirm));
            itm.Data = Application.Businesses.ToData(User, RunOption);
            itm.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessName");
            itm.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
            itm.ItemWidth = 70.0m;
            itm = Grid.Items.Add("StartBusinessPage", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.PageOfFirm));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartAppBusinessPage", ComponentType.None);
            itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPageFirm));
            itm.ItemWidth = 70.0m;
            itm.ItemIsCompiled = false;
            itm = Grid.Items.Add("StartSecurity", ComponentType.None, HtmlLabelType.Select);
            itm.Title = new AdvObjectPart(User.Title(Titles.Security));
            itm.ItemWidth = 70.0m;
            // The security choices are built from the UserSecurity type through Code.ToData.
            itm.Data = Code.ToData(User, RunOption, typeof(UserSecurity));
            // The last column holds per-row action links plus the divFormGlobal division, which
            // the Save and Delete buttons elsewhere name as their target.
            AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Box);
            Actions.ItemWidth = 70.0m;
            Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));
            Actions.Items = new AdvObjectItems();
            AdvObjectItem btnEdit = Actions.Items.Add("edit", ComponentType.Button, HtmlButtonType.Link);
            btnEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            btnEdit.ItemWidth = 35.0m;
            // The check(ApplicationStartId,int) placeholder is filled per row with that row's id
            // as an int. The resulting URL reaches Draw's default branch, which parses the id and
            // opens EditStart.
            btnEdit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationStartId=[check(ApplicationStartId,int)]");
            btnEdit.AddAttribute(ItemAttribute.Image, Ultra_Type.Edit);
            btnEdit.AddAttribute(ItemAttribute.BesideImage, 0.80);
            btnEdit.AddAttribute(ItemAttribute.BesideTitle, 0.80);
            // The edit link is set to require Edit access, and the delete link further down
            // requires Delete access.
            btnEdit.SetAccess(User, RunOption, AccessRole.Edit);
            AdvObjectItem itmDelete = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Link);
            itmDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            itmDelete.ItemWidth = 35.0m;
            // Leads to DeleteStart with no sub-action, which only opens the confirmation window.
            itmDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationStartId=[check(ApplicationStartId,int)]");
            itmDelete.AddAttribute(ItemAttribute.Image, Ultra_Type.Edit);
            itmDelete.AddAttribute(ItemAttribute.BesideImage, 0.80);
            itmDelete.AddAttribute(ItemAttribute.BesideTitle, 0.80);
            itmDelete.SetAccess(User, RunOption, AccessRole.Delete);
            AdvObjectItem divError = Actions.Items.Add("divFormGlobal", ComponentType.Division);
            // Compiled with the request's parameter list; Draw's list action returns this result
            // as it is.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the single-record form used both for a new blank record, from InsertStart, and for a
    /// loaded one, from EditStart. Each field is prefilled from the record, and the Save and Delete
    /// buttons post back to this same route.
    /// </summary>
    private static ActionResult FormStart(AdvUser User, RunOption RunOption, ApplicationStart Start)
    {
        using (AdvObjectItem item = new AdvObjectItem("Form", ComponentType.Form))
        {
            item.Items = new AdvObjectItems();
            // The form posts to the route prefix, where the Save button's /save/ action reaches
            // Draw's save case.
            item.Action = User.CreateUrl(RunOption, BaseUrl);
            item.Class.Append(PlatformClass.ItemList);
            AdvObjectItem itmApplicationClassId = item.Items.Add("ApplicationClassId", ComponentType.Select);
            itmApplicationClassId.Title = new AdvObjectPart(User.Title(Titles.OperatorTitle));
            // A new record may have no class. Once its class id is non-zero the select becomes
            // read-only, so an existing record cannot be moved to another class from this form.
            if ((Start.ApplicationClass != null))
            {
                itmApplicationClassId.Value = new ActionResult(Start.ApplicationClass.ApplicationClassId.ToString());
                itmApplicationClassId.ItemIsReadOnly = Start.ApplicationClass.ApplicationClassId != 0;
            }

            itmApplicationClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            itmApplicationClassId.AddAttribute(ItemAttribute.AttributeNameTitle, "ClassName");
            itmApplicationClassId.AddAttribute(ItemAttribute.AttributeNameValue, "ApplicationClassId");
            itmApplicationClassId.AddAttribute(ItemAttribute.ColumnSize, 6);
            // A class is required, and Save reads ApplicationClassId from the posted values and
            // passes it separately to the handler.
            itmApplicationClassId.ItemIsRequired = true;
            AdvObjectItem itm = item.Items.Add("StartLogin", ComponentType.Text);
            itm.Title = new AdvObjectPart(User.Title(Titles.NameOfLogin));
            itm.Value = new ActionResult(Start.StartLogin);
            itm.ItemIsCompiled = false;
            itm.AddAttribute(ItemAttribute.ColumnSize, 6);
            // Shows StartAction but posts it under the field name StartStart, the same name the
            // settings grid uses for this column.
            itm = item.Items.Add("StartStart", ComponentType.Text);
            itm.FieldName = "StartStart";
            itm.Title = new AdvObjectPart(User.Title(Titles.ActionAtStart));
            itm.Value = new ActionResult(Start.StartAction);
            itm.ItemIsCompiled = false;
            itm.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmProgram = item.Items.Add("StartProgram", ComponentType.Select);
            itmProgram.Title = new AdvObjectPart(User.Title(Titles.ProgramAtStart));
            // Ids are turned into strings to match the select's value column, ProgramId.
            itmProgram.Value = new ActionResult(Start.StartProgram.ToString());
            // Uses the same program set as the settings grid, ProgramVisible.Hide, which is a
            // different set from the one the list grid shows.
            itmProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Hide));
            itmProgram.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramTitle");
            itmProgram.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
            itmProgram.AddAttribute(ItemAttribute.AttributeNameClass, true);
            itmProgram.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmAppProgram = item.Items.Add("StartAppProgram", ComponentType.Select);
            itmAppProgram.Title = new AdvObjectPart(User.Title(Titles.AfterLogin));
            itmAppProgram.Value = new ActionResult(Start.StartAppProgram.ToString());
            itmAppProgram.AddAttribute(ItemAttribute.ColumnSize, 6);
            itmAppProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Hide));
            itmAppProgram.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramTitle");
            itmAppProgram.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
            itmAppProgram.AddAttribute(ItemAttribute.AttributeNameClass, true);
            AdvObjectItem itmProgramPage = item.Items.Add("StartProgramPage", ComponentType.Text);
            itmProgramPage.Title = new AdvObjectPart(User.Title(Titles.PageOfProgram));
            itmProgramPage.Value = new ActionResult(Start.StartProgramPage);
            itmProgramPage.ItemIsCompiled = false;
            itmProgramPage.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmAppProgramPage = item.Items.Add("StartAppProgramPage", ComponentType.Text);
            itmAppProgramPage.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPage));
            itmAppProgramPage.Value = new ActionResult(Start.StartAppProgramPage);
            itmAppProgramPage.ItemIsCompiled = false;
            itmAppProgramPage.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmBusiness = item.Items.Add("StartBusiness", ComponentType.Select);
            itmBusiness.Title = new AdvObjectPart(User.Title(Titles.Firm));
            itmBusiness.Value = new ActionResult(Start.StartBusiness.ToString());
            itmBusiness.AddAttribute(ItemAttribute.ColumnSize, 6);
            itmBusiness.Data = Application.Businesses.ToData(User, RunOption);
            itmBusiness.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessTitle");
            itmBusiness.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
            itmBusiness.AddAttribute(ItemAttribute.AttributeNameClass, true);
            AdvObjectItem itmAppBusiness = item.Items.Add("StartAppBusiness", ComponentType.Select);
            itmAppBusiness.Title = new AdvObjectPart(User.Title(Titles.AfterLoginFirm));
            itmAppBusiness.Value = new ActionResult(Start.StartAppBusiness.ToString());
            itmAppBusiness.AddAttribute(ItemAttribute.ColumnSize, 6);
            itmAppBusiness.Data = Application.Businesses.ToData(User, RunOption);
            itmAppBusiness.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessTitle");
            itmAppBusiness.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
            itmAppBusiness.AddAttribute(ItemAttribute.AttributeNameClass, true);
            AdvObjectItem itmBusinessPage = item.Items.Add("StartBusinessPage", ComponentType.Text);
            itmBusinessPage.Title = new AdvObjectPart(User.Title(Titles.PageOfFirm));
            itmBusinessPage.Value = new ActionResult(Start.StartBusinessPage);
            itmBusinessPage.ItemIsCompiled = false;
            itmBusinessPage.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmAppBusinessPage = item.Items.Add("StartAppBusinessPage", ComponentType.Text);
            itmAppBusinessPage.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPageFirm));
            itmAppBusinessPage.Value = new ActionResult(Start.StartAppBusinessPage);
            itmAppBusinessPage.ItemIsCompiled = false;
            itmAppBusinessPage.AddAttribute(ItemAttribute.ColumnSize, 6);
            // The key and time values go into plain text boxes through ToString, so Save gets them
            // back as text.
            AdvObjectItem itmKeyActive = item.Items.Add("StartKeyActive", ComponentType.Text);
            itmKeyActive.Title = new AdvObjectPart(User.Title(Titles.KeyBusinessLogin));
            itmKeyActive.Value = new ActionResult(Start.StartKeyActive.ToString());
            itmKeyActive.ItemIsCompiled = false;
            itmKeyActive.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmKeyTime = item.Items.Add("StartKeyTime", ComponentType.Text);
            itmKeyTime.Title = new AdvObjectPart(User.Title(Titles.KeyBusinessEditTime));
            itmKeyTime.Value = new ActionResult(Start.StartKeyTime.ToString());
            itmKeyTime.ItemIsCompiled = false;
            itmKeyTime.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmService = item.Items.Add("StartService", ComponentType.Text);
            itmService.Title = new AdvObjectPart(User.Title(Titles.ServiceTime));
            itmService.Value = new ActionResult(Start.StartService);
            itmService.ItemIsCompiled = false;
            itmService.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmBegin = item.Items.Add("StartBegin", ComponentType.Text);
            itmBegin.Title = new AdvObjectPart(User.Title(Titles.StartTime));
            itmBegin.Value = new ActionResult(Start.StartBegin);
            itmBegin.ItemIsCompiled = false;
            itmBegin.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmNotification = item.Items.Add("StartNotification", ComponentType.Text);
            itmNotification.Title = new AdvObjectPart(User.Title(Titles.Notification));
            itmNotification.Value = new ActionResult(Start.StartNotification);
            itmNotification.ItemIsCompiled = false;
            itmNotification.AddAttribute(ItemAttribute.ColumnSize, 6);
            AdvObjectItem itmSecurity = item.Items.Add("StartSecurity", ComponentType.Select);
            itmSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
            // The enum is cast to int before ToString, so the select's value is the member's
            // number and not its name; a member with value 2 gives "2".
            itmSecurity.Value = new ActionResult(((int)Start.StartSecurity).ToString());
            itmSecurity.AddAttribute(ItemAttribute.ColumnSize, 6);
            itmSecurity.Data = Code.ToData(User, RunOption, typeof(UserSecurity));
            AdvObjectItem Buttons = item.Items.Add("Buttons", ComponentType.Box);
            Buttons.Items = new AdvObjectItems();
            AdvObjectItem btnSave = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Action);
            btnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Relative action word handled by Draw's save case. The result appears in
            // divFormGlobal, and the button also carries the Pop class.
            btnSave.Action = new ActionResult("/save/");
            btnSave.Class.Append(PlatformClass.Save);
            btnSave.Class.Append(PlatformClass.Pop);
            btnSave.AddAttribute(ItemAttribute.AttributeNameTarget, "divFormGlobal");
            btnSave.AddAttribute(ItemAttribute.Image, Ultra_Type.Right);
            AdvObjectItem btnDelete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Action);
            btnDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // The delete button embeds this record's current id, so a form opened for an existing
            // record deletes that record.
            btnDelete.Action = new ActionResult("/delete/?ApplicationStartId=" + Start.ApplicationStartId.ToString());
            btnDelete.Class.Append(PlatformClass.Save);
            btnDelete.Class.Append(PlatformClass.Delete);
            btnDelete.AddAttribute(ItemAttribute.AttributeNameTarget, "divFormGlobal");
            btnDelete.AddAttribute(ItemAttribute.Image, Ultra_Type.Right);
            // Output target named by both buttons; AttributeNamePlatform marks it as a DivForm
            // division.
            AdvObjectItem divError = item.Items.Add("divFormGlobal", ComponentType.Division);
            divError.AddAttribute(ItemAttribute.AttributeNamePlatform, HtmlDivisionType.DivForm.ToString());
            // Compiled with an empty JsonObject, not the request's parameters, so the fields show
            // only the record's values.
            return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, null, new JsonObject());
        }
    }

    /// <summary>
    /// Opens the form for a new, unsaved ApplicationStart inside the standard page frame with a
    /// Back link.
    /// </summary>
    private static ActionResult InsertStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The blank record is only a value source for FormStart; it is disposed once the page has
        // been built.
        using (ApplicationStart O = new ApplicationStart())
        {
            using (AdvObjectItem Link = new AdvObjectItem("PageLinks", ComponentType.LinkBox))
            {
                Link.Items = new AdvObjectItems();
                AdvObjectItem itemBack = Link.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                itemBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                itemBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                itemBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The form is compiled before ShowPage receives it, so disposing the record and
                // the link box after return is done after their use.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.List), FormStart(User, RunOption, O), "Start", "", "", "", Link, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Loads the record by id and shows it in the same form used for insert.
    /// </summary>
    private static ActionResult EditStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationStartId)
    {
        using (ApplicationStart O = ApplicationStartHandler.Load(User, RunOption, ApplicationStartId))
        {
            // Load returns null for an unknown id, which leads to the not-found note instead of a
            // form.
            if ((O != null))
            {
                using (AdvObjectItem Link = new AdvObjectItem("PageLinks", ComponentType.LinkBox))
                {
                    Link.Items = new AdvObjectItems();
                    AdvObjectItem itemBack = Link.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    itemBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                    itemBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    itemBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.List), FormStart(User, RunOption, O), "Start", "", "", "", Link, BaseDetail);
                }
            }

            // Also covers an id that parsed as an int in Draw but matches no stored record.
            return UltraPage.ShowNote(User, RunOption, ResultType.ErrorNotExists, Titles.ID, Messages.IdNotFound, Suggestions.TryAgain);
        }
    }

    /// <summary>
    /// Builds an editable grid with one row per application class. The stored start settings are
    /// merged into the class rows, so classes that have no start record still appear and can be
    /// filled in.
    /// </summary>
    private static ActionResult SettingStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // OList, the class rows, stays open for the whole method because it becomes the grid's
        // data and is only released after the page is compiled.
        using (AdvData OList = Application.ApplicationInfo.Classes.ToData(User, RunOption))
        {
            // DList, the stored start rows, is only needed for the merge and is disposed right
            // after it.
            using (AdvData DList = ApplicationStartHandler.Loads(User, RunOption).ToData(User, RunOption))
            {
                foreach (AdvDataRow R in DList)
                {
                    foreach (AdvDataRow L in OList)
                    {
                        // Rows are matched by comparing the ids as strings. For example, with
                        // classes 1, 2 and 3 and a stored record only for class 2, all three rows
                        // appear and only row 2 gets the start columns.
                        if (L["ApplicationClassId"].ToString() == R["ApplicationClassId"].ToString())
                        {
                            // Copies every column of the matching start row, including its
                            // ApplicationStartId, into the class row. The grid's per-row delete
                            // link depends on that id.
                            foreach (String Col in R.Columns)
                                L.Add(Col, R[Col]);
                        }
                    }
                }
            }

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Section))
            {
                Page.Items = new AdvObjectItems();
                Page.Title = new AdvObjectPart(User.Title(Titles.ApplicationStart));
                AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                Grid.Items = new AdvObjectItems();
                Grid.Data = OList;
                Grid.AddAttribute(ItemAttribute.Template, BaseUrl);
                // The whole grid is in edit mode, so each row's fields post back through the Save
                // action.
                Grid.ItemMode = InputMode.Edit;
                AdvObjectItem itm = Grid.Items.Add("Row", ComponentType.None);
                itm.Title = new AdvObjectPart(User.Title(Titles.Row));
                itm.Value = new ActionResult("[inc(_Index)]");
                itm.ItemWidth = 35.0m;
                // A hidden class id keeps each row's posted values tied to its class, while
                // ClassName is only displayed.
                itm = Grid.Items.Add("ApplicationClassId", ComponentType.Hidden);
                itm.FieldName = "ApplicationClassId";
                itm = Grid.Items.Add("ClassName", ComponentType.None);
                itm.FieldName = "ClassName";
                itm.Title = new AdvObjectPart(User.Title(Titles.ApplicationClassId));
                itm.ItemWidth = 70.0m;
                itm = Grid.Items.Add("StartLogin", ComponentType.Text);
                itm.FieldName = "StartLogin";
                itm.Title = new AdvObjectPart(User.Title(Titles.NameOfLogin));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                // Uses the field name StartStart, matching the form, so both screens post this
                // value under the same name.
                itm = Grid.Items.Add("StartStart", ComponentType.Text);
                itm.FieldName = "StartStart";
                itm.Title = new AdvObjectPart(User.Title(Titles.ActionAtStart));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartProgram", ComponentType.Select);
                itm.FieldName = "StartProgram";
                itm.Title = new AdvObjectPart(User.Title(Titles.ProgramAtStart));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Hide));
                itm.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramTitle");
                itm.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
                itm.AddAttribute(ItemAttribute.AttributeNameClass, true);
                itm = Grid.Items.Add("StartAppProgram", ComponentType.Select);
                itm.FieldName = "StartAppProgram";
                itm.Title = new AdvObjectPart(User.Title(Titles.AfterLogin));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.Hide));
                itm.AddAttribute(ItemAttribute.AttributeNameTitle, "ProgramTitle");
                itm.AddAttribute(ItemAttribute.AttributeNameValue, "ProgramId");
                itm.AddAttribute(ItemAttribute.AttributeNameClass, true);
                itm = Grid.Items.Add("StartProgramPage", ComponentType.Text);
                itm.FieldName = "StartProgramPage";
                itm.Title = new AdvObjectPart(User.Title(Titles.PageOfProgram));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartAppProgramPage", ComponentType.Text);
                itm.FieldName = "StartAppProgramPage";
                itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPage));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartBusiness", ComponentType.Select);
                itm.FieldName = "StartBusiness";
                itm.Title = new AdvObjectPart(User.Title(Titles.Firm));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm.Data = Application.Businesses.ToData(User, RunOption);
                itm.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessTitle");
                itm.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
                itm.AddAttribute(ItemAttribute.AttributeNameClass, true);
                itm = Grid.Items.Add("StartAppBusiness", ComponentType.Select);
                itm.FieldName = "StartAppBusiness";
                itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginFirm));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm.Data = Application.Businesses.ToData(User, RunOption);
                itm.AddAttribute(ItemAttribute.AttributeNameTitle, "BusinessTitle");
                itm.AddAttribute(ItemAttribute.AttributeNameValue, "BusinessId");
                itm.AddAttribute(ItemAttribute.AttributeNameClass, true);
                itm = Grid.Items.Add("StartBusinessPage", ComponentType.Text);
                itm.FieldName = "StartBusinessPage";
                itm.Title = new AdvObjectPart(User.Title(Titles.PageOfFirm));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartAppBusinessPage", ComponentType.Text);
                itm.FieldName = "StartAppBusinessPage";
                itm.Title = new AdvObjectPart(User.Title(Titles.AfterLoginPageFirm));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartKeyActive", ComponentType.Text);
                itm.FieldName = "StartKeyActive";
                itm.Title = new AdvObjectPart(User.Title(Titles.KeyBusinessLogin));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartKeyTime", ComponentType.Text);
                itm.FieldName = "StartKeyTime";
                itm.Title = new AdvObjectPart(User.Title(Titles.KeyBusinessEditTime));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartService", ComponentType.Text);
                itm.Title = new AdvObjectPart(User.Title(Titles.ServiceTime));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartBegin", ComponentType.Text);
                itm.Title = new AdvObjectPart(User.Title(Titles.StartTime));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartNotification", ComponentType.Text);
                itm.Title = new AdvObjectPart(User.Title(Titles.Notification));
                itm.ItemWidth = 70.0m;
                itm.ItemMode = InputMode.Edit;
                itm = Grid.Items.Add("StartSecurity", ComponentType.Select);
                itm.Title = new AdvObjectPart(User.Title(Titles.Security));
                itm.ItemWidth = 70.0m;
                // The security choices here are a fixed list with the keys Base, Normal and High
                // and translated titles, whereas the list and the form build their choices from
                // the UserSecurity type.
                using (JsonList SecurityData = new JsonArray())
                {
                    SecurityData.Add("Base", User.Title(Titles.Base));
                    SecurityData.Add("Normal", User.Title(Titles.Normal));
                    SecurityData.Add("High", User.Title(Titles.HighSecurity));
                    // UltraData.Create turns the list into item data inside the using block,
                    // before SecurityData is disposed.
                    itm.Data = UltraData.Create(User, RunOption, SecurityData);
                }

                itm.ItemMode = InputMode.Edit;
                AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Box);
                Actions.ItemWidth = 70.0m;
                Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));
                Actions.Items = new AdvObjectItems();
                AdvObjectItem btnSave = Actions.Items.Add("Save", ComponentType.Button, HtmlButtonType.Action);
                btnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                btnSave.ItemWidth = 35.0m;
                // Same relative save action as the form. The result is shown in the divFormGlobal
                // division added to the actions column.
                btnSave.Action = new ActionResult("/save/");
                btnSave.AddAttribute(ItemAttribute.AttributeNameTarget, "divFormGlobal");
                btnSave.AddAttribute(ItemAttribute.Image, Ultra_Type.Right);
                AdvObjectItem btnDelete = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Link);
                btnDelete.ItemWidth = 35.0m;
                btnDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // Each row's delete link gets that row's ApplicationStartId. A class row with no
                // stored record has no such column from the merge.
                btnDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationStartId=[check(ApplicationStartId,int)]");
                btnDelete.AddAttribute(ItemAttribute.AttributeNamePlatform, HtmlButtonType.Link);
                btnDelete.AddAttribute(ItemAttribute.AttributeNameTarget, "divFormGlobal");
                btnDelete.AddAttribute(ItemAttribute.Image, Ultra_Type.Right);
                AdvObjectItem divSave = Actions.Items.Add("divFormGlobal", ComponentType.Division);
                using (AdvObjectItem Link = new AdvObjectItem("PageLinks", ComponentType.LinkBox))
                {
                    Link.Items = new AdvObjectItems();
                    AdvObjectItem itemBack = Link.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    // Back returns to the list page under BaseUrl, and the second link triggers a
                    // refresh.
                    itemBack.Action = User.CreateUrl(RunOption, BaseUrl);
                    itemBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    itemBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    itemBack = Link.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Link);
                    itemBack.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
                    itemBack.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    itemBack.Image = User.CreateIcon(RunOption, "/object/refresh.png");
                    // The grid is compiled with the request parameters and then wrapped in the
                    // standard page frame with the two links.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.List), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "Start", "", "", "", Link, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Save 
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The class id defaults to 0, and a value that does not parse also gives 0: for example
        // "7" gives 7, while "x" or an empty value gives 0.
        int ApplicationClassId = 0;
        if (!BaseDetail.IsNull("ApplicationClassId"))
        {
            if (int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out int IApplicationClassId))
                ApplicationClassId = IApplicationClassId;
            else
                ApplicationClassId = 0;
        }

        int BusinessId = User.BusinessId;
        if (!Application.IsCheckBusiness)
            BusinessId = 0;
        // The handler receives the class id separately, along with a record built from the full
        // posted parameter list.
        SqlResult OResult = ApplicationStartHandler.Save(User, RunOption, ApplicationClassId, new ApplicationStart(BaseDetail.GetList()));
        if (OResult.ResultType == ResultType.Successful)
        {
            // After a successful save, start initialisation is re-run, and the notice joins the
            // saved and refreshed messages.
            ApplicationInitial.InitialAplicationStart(User, RunOption);
            return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.Saved) + User.Message(Messages.Refreshed));
        }
        else
        {
            // On failure the SqlResult is shown as an error notice under the AddNew title.
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.AddNew, OResult);
        }
    }

    /// <summary>
    /// Refresh
    /// </summary>
    public static ActionResult RefreshStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Re-runs start initialisation from stored data and reports success without checking a
        // result.
        ApplicationInitial.InitialAplicationStart(User, RunOption);
        return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.RefreshSuccessful));
    }

    /// <summary>
    /// Delete
    /// </summary>
    public static ActionResult DeleteStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationStartId)
    {
        // Reads a second action word below the delete route. With none, it opens the message
        // window; "message" draws the prompt; "confirm" deletes.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/delete/"))
        {
            case "message":
                {
                    return DeleteMessage(User, RunOption, BaseDetail, ApplicationStartId);
                }

            case "confirm":
                {
                    return DeleteConfirm(User, RunOption, BaseDetail, ApplicationStartId);
                }

            default:
                {
                    // Opens an 800 by 300 message window that loads this same route with the
                    // message sub-action, carrying the id forward.
                    return JavaScript.ShowMessage(User, LogType.Warning, BaseUrl + "/delete/message/?ApplicationStartId=" + ApplicationStartId.ToString(), "800", "300");
                }
        }
    }

    /// <summary>
    /// Draws the delete prompt. Its button's action points at the confirm sub-action for the same
    /// id, so a deletion always takes a separate click.
    /// </summary>
    public static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationStartId)
    {
        using (HtmlUltra Button = new HtmlUltra(Ultra_Model.Control, Ultra_Type.Right, "", "", 0.7f, 0.7f))
        {
            Button.Action = BaseUrl + "/delete/confirm/?ApplicationStartId=" + ApplicationStartId.ToString();
            return UltraPage.ShowMessage(User, RunOption, Titles.Delete, Messages.DeleteAsk, Button, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Deletes the record. On success it re-runs initialisation through RefreshStart and replaces
    /// that method's notice with a combined deleted-and-refreshed notice.
    /// </summary>
    public static ActionResult DeleteConfirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationStartId)
    {
        // On failure nothing is re-initialised, and the SqlResult is shown as an error.
        SqlResult OResult = ApplicationStartHandler.Delete(User, RunOption, ApplicationStartId);
        if (OResult.ResultType == ResultType.Successful)
        {
            RefreshStart(User, RunOption, BaseDetail);
            return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.Deleted) + "\n" + User.Message(Messages.Refreshed));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.AddNew, OResult);
        }
    }

    /// <summary>
    /// Exports one record as JSON, as a "Starts" object holding a single entry whose items come
    /// from the handler's JSON for that record.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationStartId)
    {
        // Loads the record by its id as a string, through LoadById rather than the Load used by
        // EditStart.
        using (ApplicationStart O = ApplicationStartHandler.LoadById(User, RunOption, ApplicationStartId.ToString()))
        {
            ActionMessage ExtendedMessage;
            // SaveToJson also gives an ExtendedMessage, which this method does not show.
            using (Json SubJson = ApplicationStartHandler.SaveToJson(User, RunOption, O, out ExtendedMessage))
            {
                Json json = new Json();
                JsonItem l1 = json.Add("Starts", "");
                l1.Type = DataType.Object;
                l1.Items = new JsonArray();
                JsonItem l2 = l1.Items.Add("", "");
                l2.Type = DataType.Value;
                // The record's JSON array is placed directly as the entry's items, whereas
                // ExportAll wraps each array in a new JsonObject.
                l2.Items = SubJson.ToArray();

                if (json != null)
                {
                    // The JSON text is shown through PortalPage.ShowJson, with BaseUrl passed as
                    // both route arguments.
                    return PortalPage.ShowJson(User, RunOption, json.ToString(), Titles.List, BaseUrl, BaseUrl, BaseDetail);
                }

                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ErrorInPage, "ExportApplicationStart", User.Message(Messages.NoDataResult));
            }
        }
    }

    /// <summary>
    /// Exports every stored record into one "Starts" object, with one entry per record in the order
    /// the handler loads them.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ApplicationStarts Os = ApplicationStartHandler.Loads(User, RunOption))
        {
            Json json = new Json();
            JsonItem l1 = json.Add("Starts", "");
            l1.Type = DataType.Object;
            l1.Items = new JsonArray();
            // An empty store leaves "Starts" with an empty array, which is still shown.
            foreach (ApplicationStart O in Os)
            {
                ActionMessage ExtendedMessage;
                using (Json SubJson = ApplicationStartHandler.SaveToJson(User, RunOption, O, out ExtendedMessage))
                {
                    // A record that converts is appended, and the loop moves on to the next one.
                    if ((SubJson != null))
                    {
                        JsonItem l2 = l1.Items.Add("", "");
                        l2.Type = DataType.Value;
                        l2.Items = new JsonObject(SubJson.ToArray());
                        continue;
                    }

                    // The first record that fails to convert stops the export and shows its
                    // ExtendedMessage as an error, so the entries collected so far are dropped.
                    return UltraPage.ShowError(User, RunOption, ExtendedMessage);
                }
            }

            if (json != null)
            {
                // Renders the whole object as text in the same JSON view used by the single-record
                // export.
                return PortalPage.ShowJson(User, RunOption, json.ToString(), Titles.List, BaseUrl, BaseUrl, BaseDetail);
            }

            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ErrorInPage, "ExportApplicationStart", User.Message(Messages.NoDataResult));
        }
    }
}
