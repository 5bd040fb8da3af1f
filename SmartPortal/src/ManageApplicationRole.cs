/*
 * Serves the admin pages for application roles. Draw checks the SaveObject right, reads the action
 * word from the request relative to BaseUrl and passes control to one handler. Show wraps the grid
 * from Search in a full page, and Enter builds the dialog form that inserts a role or, prefilled
 * by Edit from a stored row, changes one; the form is submitted to Save. Delete runs twice, first
 * rendering a confirmation form and then deleting when the posted Confirm value comes back. Export
 * and ExportAll serialize one or all roles through ApplicationRoleHandler into JSON under a Roles
 * array.
 */
using System;
using System.Linq;
using System.Text;

public static class ManageApplicationRole
{
    /// <summary>
    /// Root of every URL this class builds and the base against which Draw reads the action
    /// segment; buttons append segments such as /edit/ or /ExportAll/ to it.
    /// </summary>
    private static String BaseUrl = "/admin/Application/role/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // This one check guards every branch below, so even listing or exporting roles needs the
        // SaveObject right; Delete also demands DeleteObject.
        if (RunOption.CheckAccess(User, AccessRole.SaveObject) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Security, ResultType.File, "SaveObject", User.Title(Titles.Manage), User.Message(Messages.AccessDenied));
        }

        // _ActionType is the action word taken from the request relative to BaseUrl; an empty
        // value means the bare BaseUrl was requested.
        int _ApplicationRoleId; String _ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (_ActionType)
        {
            // With no action segment the whole page is rendered, and it embeds the grid.
            case "":
                return Show(User, RunOption, BaseDetail);

            // show returns only the compiled grid, without the page frame, so the list can be
            // drawn on its own.
            case "show":
                return Search(User, RunOption, BaseDetail);

            case "insert":
                return Enter(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail);
            default:
                // Edit, delete and export act on one role, so they are reached only when
                // ApplicationRoleId is present and parses as an int; ApplicationRoleId=12 passes
                // 12 on, while a missing or non-numeric value ends at the MissingObjectDetail
                // note.
                if ((BaseDetail.IsNull("ApplicationRoleId") == false) && int.TryParse(BaseDetail["ApplicationRoleId"].ToString(), out _ApplicationRoleId))
                {
                    // The action word is read again here; any word other than the three below
                    // yields the UndefinedAction message.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return Edit(User, RunOption, BaseDetail, _ApplicationRoleId);
                        case "delete":
                            return Delete(User, RunOption, BaseDetail, _ApplicationRoleId);
                        case "export":
                            return Export(User, RunOption, BaseDetail, _ApplicationRoleId);
                        default:
                            return new ActionResult(User.Message(Messages.UndefinedAction));
                    }
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Error, Messages.MissingObjectDetail, new Enum[] { Suggestions.ContactAdministrator });
        }
    }

    /// <summary>
    /// Builds the full role page: a row of page links above whatever Search returns.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvObjectItem _PageLinks;
        using (AdvObjectItem _ObjectItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            _ObjectItem.Items = new AdvObjectItems();
            AdvObjectItem _Button = _ObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.LinkButton);
            // The Back target depends on the caller: _Source=detail in any letter case returns to
            // the parent's /Detail/ view, and any other value, including a missing one, returns to
            // the parent URL itself.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {
                _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            }
            else
            {
                _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            }
            _Button.Title = new AdvObjectPart(User.Language.GetString("Back"));
            _Button.Image = User.CreateIcon(RunOption, "/object/back.png");
            _Button = _ObjectItem.Items.Add("Export", ComponentType.Button, HtmlButtonType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            _Button.Title = new AdvObjectPart(User.Language.GetString("Export"));
            _Button.Image = User.CreateIcon(RunOption, "/object/Export.png");
            // This third button opens the insert form in a dialog, sized 0.8 by 0.6 through its
            // attributes.
            _Button = _ObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            _Button.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            _Button.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            _Button.AddAttribute(ItemAttribute.Width, "0.8");
            _Button.AddAttribute(ItemAttribute.Height, "0.6");
            _PageLinks = _ObjectItem;
            // Search runs before ShowPage, so its grid or its no-data note becomes the page body.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Role), Search(User, RunOption, BaseDetail), "Role", "", "", _PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Loads all roles and compiles them into a grid with row number, name, value and type columns
    /// and per-row Edit and Delete buttons.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ApplicationRoles _ApplicationRoles; ActionMessage _ActionMessage;
        // When the load fails, the handler reports why through _ActionMessage, and the no-data
        // note below shows it.
        _ApplicationRoles = ApplicationRoleHandler.Loads(User, RunOption, out _ActionMessage);
        try
        {
            if ((_ApplicationRoles != null) && (_ApplicationRoles.Count >= 0))
            {
                using (AdvObjectItem _Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    _Grid.Items = new AdvObjectItems();
                    _Grid.Data = _ApplicationRoles.ToData(User, RunOption);
                    AdvObjectItem _ItemLabel = _Grid.Items.Add("Row", ComponentType.Label);
                    _ItemLabel.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // The value is the expression string [inc(_index)] handed to the grid, not a
                    // fixed number, so the Row column counts rows.
                    _ItemLabel.Value = new ActionResult("[inc(_index)]");
                    _ItemLabel.ItemWidth = 35;
                    _ItemLabel.Class.Append("sp-center");
                    _ItemLabel = _Grid.Items.Add("RoleName", ComponentType.Label);
                    _ItemLabel.Title = new AdvObjectPart(User.Title(Titles.Name));
                    _ItemLabel.ItemWidth = 100;
                    _ItemLabel = _Grid.Items.Add("RoleValue", ComponentType.Label);
                    _ItemLabel.Title = new AdvObjectPart(User.Title(Titles.Value));
                    _ItemLabel.ItemWidth = 100;
                    _ItemLabel = _Grid.Items.Add("RoleType", ComponentType.Label);
                    _ItemLabel.Title = new AdvObjectPart(User.Title(Titles.Type));
                    _ItemLabel.ItemWidth = 50;
                    AdvObjectItem _ItemButton = _Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.LinkButton);
                    _ItemButton.ItemWidth = 35;
                    // The URL holds the bracketed ApplicationRoleId token rather than a fixed id,
                    // so one button definition serves every row.
                    _ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationRoleId=[ApplicationRoleId]");
                    _ItemButton.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                    _ItemButton.Image = User.CreateIcon(RunOption, "/object/edit.png");
                    _ItemButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    _ItemButton.AddAttribute(ItemAttribute.Width, "0.8");
                    _ItemButton.AddAttribute(ItemAttribute.Height, "0.6");
                    // SetAccess ties Edit to the SaveObject right, as Delete below is tied to
                    // DeleteObject.
                    _ItemButton.SetAccess(User, RunOption, AccessRole.SaveObject);
                    _ItemButton = _Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.LinkButton);
                    _ItemButton.ItemWidth = 35;
                    _ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationRoleId=[ApplicationRoleId]");
                    _ItemButton.Title = new AdvObjectPart(User.Language.GetString("Delete"));
                    _ItemButton.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    _ItemButton.SetAccess(User, RunOption, AccessRole.DeleteObject);
                    _ItemButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    _ItemButton.AddAttribute(ItemAttribute.Width, 0.60);
                    _ItemButton.AddAttribute(ItemAttribute.Height, 0.60);
                    // Compile is evaluated before the finally block runs, so the roles are
                    // disposed only after the grid has been built from them.
                    return ElementCompiler.Compile(User, RunOption, _Grid, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.Information, "Role", User.Message(Messages.NoDataFetch), _ActionMessage.Note.ToString());
        }
        finally
        {
            // Disposal happens on every exit, whether the grid or the note was returned.
            if (_ApplicationRoles != null)
            {
                _ApplicationRoles.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds the role form for inserting (empty BaseDetail) and, through Edit, for changing a
    /// stored role; each field is prefilled only when BaseDetail carries a value for it.
    /// </summary>
    public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvObjectItem _Form;
        using (AdvObjectItem _ObjectItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            _ObjectItem.Items = new AdvObjectItems();
            _ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
            _ObjectItem.Class.Append(PlatformClass.margin);
            // The hidden id stays empty on insert and holds the stored id on edit, and it travels
            // back with the posted form to Save.
            AdvObjectItem _ItemText = _ObjectItem.Items.Add("ApplicationRoleId", ComponentType.Hidden);
            if (BaseDetail["ApplicationRoleId"] != null)
            {
                _ItemText.Value = new ActionResult(BaseDetail["ApplicationRoleId"].ToString());
            }
            _ItemText = _ObjectItem.Items.Add("ProgramId", ComponentType.Hidden);
            // ProgramId is taken from the running application, never from the request.
            _ItemText.Value = new ActionResult(Application.ApplicationProgram.ProgramId.ToString());
            _ItemText = _ObjectItem.Items.Add("RoleCode", ComponentType.Text);
            _ItemText.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["RoleCode"] != null)
            {
                _ItemText.Value = new ActionResult(BaseDetail["RoleCode"].ToString());
            }
            _ItemText.ItemIsCompiled = false;
            _ItemText.Items = new AdvObjectItems();
            // The ... link calls /platform/guid/ with result=RoleCode, and its Source attributes
            // point it at the RoleCode field.
            AdvObjectItem _ItemLink = _ItemText.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.LinkButton);
            _ItemLink.Title = new AdvObjectPart("...");
            _ItemLink.Action = new ActionResult("/platform/guid/?result=RoleCode");
            _ItemLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Source);
            _ItemLink.AddAttribute(ItemAttribute.Ultra_Source, "RoleCode");
            AdvObjectItem _ItemSelect = _ObjectItem.Items.Add("RoleType", ComponentType.Select);
            _ItemSelect.Title = new AdvObjectPart(User.Title(Titles.Type));
            _ItemSelect.Data = new AdvData();
            // One option is added per FieldType member: Value holds the member's name as text and
            // Title the enum value itself.
            foreach (object _Enum in Enum.GetValues(typeof(FieldType)))
            {
                AdvDataRow _DataRow = new AdvDataRow();
                _DataRow.Add("Value", _Enum.ToString());
                _DataRow.Add("Title", _Enum);
                _ItemSelect.Data.Table.Add(_DataRow);
            }
            if (BaseDetail["RoleType"] != null)
            {
                _ItemSelect.Value = new ActionResult(BaseDetail["RoleType"].ToString());
            }
            AdvObjectItem _ItemInput = _ObjectItem.Items.Add("RoleName", ComponentType.Text);
            _ItemInput.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["RoleName"] != null)
            {
                _ItemInput.Value = new ActionResult(BaseDetail["RoleName"].ToString());
            }
            _ItemInput.ItemIsRequired = true;
            _ItemInput.ItemIsCompiled = false;
            AdvObjectItem _ItemButton = _ObjectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            _ItemButton.Action = new ActionResult("/save/");
            _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Save));
            _ItemButton.Class.Append(PlatformClass.green);
            // The Save reply is routed into the divMessage container added next, instead of
            // replacing the form.
            _ItemButton.AddAttribute(ItemAttribute.Ultra_Source, "divMessage");
            _ItemButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Source);
            AdvObjectItem _ItemContainer = _ObjectItem.Items.Add("divMessage", ComponentType.Container);
            using (AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                _PageLinks.Items = new AdvObjectItems();
                AdvObjectItem _ItemPage = _PageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.LinkButton);
                // Close shuts every open dialog, since this form is shown inside one.
                _ItemPage.Ultra = ElementUltra.ClickCloseDialog("all");
                _ItemPage.Title = new AdvObjectPart(User.Title(Titles.Close));
                _ItemPage.Image = User.CreateIcon(RunOption, "/object/Close.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Role), ElementCompiler.Compile(User, RunOption, _ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "Role", "", "", _PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Loads one stored role and, when a row is found, turns it into Parameters and reuses Enter,
    /// so edit and insert share one form.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationRoleId)
    {
        if (RunOption.CheckAccess(User, AccessRole.SaveObject) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Security, ResultType.File, "DeleteObject", User.Title(Titles.Manage), User.Message(Messages.DeleteAccessDenied));
        }
        using (AdvData _Data = ApplicationRoleHandler.Load(User, RunOption, ApplicationRoleId))
        {
            // When no row exists for the id, an ObjectNotFound warning is shown with an empty
            // page-links bar.
            if (_Data.Read())
            {
                return Enter(User, RunOption, new Parameters(_Data.RowToDetail()));
            }
            else
            {
                AdvObjectItem _PageLinks;
                using (AdvObjectItem _ObjectItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    _PageLinks = _ObjectItem;
                    return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "", Titles.Warning, Messages.ObjectNotFound, new Enum[] { Suggestions.ReviewActionData }, "", "", _PageLinks, BaseDetail);
                }
           }
        }
    }

    /// <summary>
    /// Builds an ApplicationRole from the posted fields and hands it to the handler; the reply is
    /// script, not a page.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ApplicationRole _ApplicationRole = new ApplicationRole(BaseDetail.GetList()))
        {
            SqlResult _SqlResult = ApplicationRoleHandler.Save(User, RunOption, _ApplicationRole);
            // Only an Updated result counts as success: the script shows a notice, closes the
            // dialog and reloads BaseUrl. Any other result is shown as a notice built from the
            // SqlResult.
            if (_SqlResult.ResultType == ResultType.Updated)
            {
                return JavaScript.ShowNotice(User, LogType.Action, Titles.Manage, Messages.SaveSuccessful, "", "")
                        .Append(JavaScript.CloseDialog("-1"))
                        .Append(JavaScript.ShowPage(BaseUrl, ""));
            }
            else
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Application, Titles.Undefined,_SqlResult);
            }
        }
    }

    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationRoleId)
    {
        if (RunOption.CheckAccess(User, AccessRole.DeleteObject) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Security, ResultType.File, "DeleteObject", User.Title(Titles.Manage), User.Message(Messages.DeleteAccessDenied));
        }
        // Confirm is absent on the first visit, so control falls through to the confirmation form,
        // which posts Confirm=true back and so reaches the deleting branch.
        if (BaseDetail["Confirm"] != null)
        {
            // A Confirm that is present but empty deletes nothing and asks the user to tick the
            // checkbox.
            if (BaseDetail["Confirm"].ToString() != "")
            {
                SqlResult _SqlResult = ApplicationRoleHandler.Delete(User, RunOption, ApplicationRoleId);
                if (_SqlResult.ResultType == ResultType.Deleted)
                {
                    // With a ReturnURL the caller gets the bare string 1 as a success flag;
                    // without one the list page is reloaded by script.
                    if (BaseDetail["ReturnURL"] != null)
                    {
                        return new ActionResult("1");
                    }
                    else
                    {
                        return JavaScript.ShowPage(BaseUrl, "");
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(User, RunOption, LogType.Application, Titles.Undefined, _SqlResult);
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.ClickOnCheckBox));
            }
        }
        using (AdvObjectItem _ObjectItem = new AdvObjectItem("Page", ComponentType.Page))
        {
            _ObjectItem.Items = new AdvObjectItems();
            AdvObjectItem _ItemForm = _ObjectItem.Items.Add("Form", ComponentType.Form);
            _ItemForm.Items = new AdvObjectItems();
            _ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
            AdvObjectItem _ItemHidden = _ItemForm.Items.Add("Confirm", ComponentType.Hidden);
            _ItemHidden.Value = new ActionResult("true");
            _ItemHidden = _ItemForm.Items.Add("ApplicationRoleId", ComponentType.Hidden);
            _ItemHidden.Value = new ActionResult(ApplicationRoleId.ToString());
            // Submitting posts to BaseUrl with the /delete/ action, and the reply is shown in the
            // Message container below.
            AdvObjectItem _ItemButton = _ItemForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
            _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
            _ItemButton.Action = new ActionResult("/delete/");
            _ItemButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Source);
            _ItemButton.AddAttribute(ItemAttribute.Ultra_Source, "Message");
            AdvObjectItem _ItemMessage = _ObjectItem.Items.Add("Message", ComponentType.Container);
            return ElementCompiler.Compile(User, RunOption, _ObjectItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Exports a single role as JSON shaped like {"Roles":[{...}]}, the same layout ExportAll
    /// produces, with one element.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationRoleId)
    {
        // The id is passed as text, and a null result means no such role.
        using (ApplicationRole _ApplicationRole = ApplicationRoleHandler.LoadById(User, RunOption, ApplicationRoleId.ToString()))
        {
            if (_ApplicationRole == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Warning, Messages.ObjectNotFound, new Enum[] { Suggestions.ReviewActionData });
            }
            ActionMessage _ActionMessage;
            // SaveToJson returns null on failure and explains why in _ActionMessage.
            Json _Content = ApplicationRoleHandler.SaveToJson(User, RunOption, _ApplicationRole,out _ActionMessage);
            if (_Content == null)
            {
                return UltraPage.ShowError(User, RunOption, _ActionMessage);
            }
            Json _Json;
            try
            {
                _Json = new Json();
                JsonItem _JsonElement;
                _JsonElement = _Json.Add("Roles","");
                _JsonElement.Type = DataType.Array;
                _JsonElement.Items = new JsonArray();
                _JsonElement = _JsonElement.Items.Add("","");
                _JsonElement.Type = DataType.Object ;
                // The role's own JSON items become the members of the single array element.
                _JsonElement.Items =  _Content.ToArray();
                return PortalPage.ShowJson(User, RunOption,_Json.ToString(), Titles.Role, BaseUrl, BaseUrl, BaseDetail);
            }
            finally
            {
                // _Content is disposed after ShowJson has rendered the string, on every path past
                // the null check.
                if (_Content != null)
                {
                    _Content.Dispose();
                }
           }
        }
    }
    /// <summary>
    /// Exports every role into one Roles array, one JSON object per role.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ApplicationRoles _ApplicationRoles; ActionMessage _ActionMessage;
        _ApplicationRoles = ApplicationRoleHandler.Loads(User, RunOption, out _ActionMessage);

        try
        {
            Json _Json;
            _Json = new Json();
            JsonItem _JsonElement;
            _JsonElement = _Json.Add("Roles", "");
            _JsonElement.Type = DataType.Array;
            _JsonElement.Items = new JsonArray();
            // A failed load is checked only after the empty Roles array is built; the error page
            // is returned and that JSON is dropped.
            if (_ApplicationRoles == null)
            {
                return UltraPage.ShowError(User, RunOption, _ActionMessage);
            }
            foreach (ApplicationRole _ApplicationRole in _ApplicationRoles)
            {
                // Each role is serialized on its own, and its items are copied into a new
                // JsonObject before the using block disposes _Content.
                using (Json _Content = ApplicationRoleHandler.SaveToJson(User, RunOption, _ApplicationRole, out _ActionMessage))
                {
                    if (_Content != null)
                    {
                        JsonItem _JsonItem;
                        _JsonItem = _JsonElement.Items.Add("", "");
                        _JsonItem.Type = DataType.Object;
                        _JsonItem.Items = new JsonObject(_Content.ToArray());
                    }
                    else
                    {
                        // One role that fails to serialize stops the whole export, so no partial
                        // JSON is returned.
                        return UltraPage.ShowError(User, RunOption,_ActionMessage);  
                    }

                }
            }
            return PortalPage.ShowJson(User, RunOption, _Json.ToString(), Titles.Role, BaseUrl, BaseUrl, BaseDetail);
        }
        finally
        {
            // The roles are disposed on every exit, whether the export finished or stopped at an
            // error.
            if (_ApplicationRoles != null)
            {
                _ApplicationRoles.Dispose();
            }
        }
    }
}
