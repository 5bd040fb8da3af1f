/*
 * Serves the admin page that shows and edits which application roles may use each application
 * permission. Draw reads the action from the request path under BaseUrl and hands the request to
 * one handler; an empty action renders the grid through Show and ShowPolicy, while the save
 * actions write checkbox values back through ApplicationPolicyHandler. The grid names each role
 * checkbox with the role name, an underscore and the permission id, and Save and SaveRowPolicy
 * rebuild that same key to find the posted value, so both sides must change together. Each write
 * path checks the user's access role first and logs an alert when access is refused.
 */
using System;
using SmartPlatform;
using SmartPlatform.Objects;

public class ManageApplicationPolicy
{
    /// <summary>
    /// Root route for this page. Draw parses the action relative to it, form and button URLs are
    /// built from it, and its parent URL is the target of the Back link.
    /// </summary>
    private static string BaseUrl = "/admin/application/Policy/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Action is what Code.GetActionType derives from the request relative to BaseUrl; an empty
        // string selects the bare page.
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (Action)
        {
            case "":
                return Show(User, RunOption, BaseDetail);
            case "delete":
                return DeletePolicy(User, RunOption, BaseDetail);
            case "saverow":
                return SaveRowPolicy(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "import":
                return Import(User, RunOption, BaseDetail);
            default:

                // Any other action is served only with an integer ApplicationPermissionId; without
                // one, or with a value that does not parse, the user gets a NoSettingFound error
                // notice instead of a page.
                if (!BaseDetail.IsNull("ApplicationPermissionId") && int.TryParse(BaseDetail["ApplicationPermissionId"].ToString(), out int ApplicationPermissionId))
                {
                    // The action is read again with the same arguments as above; only "export" is
                    // served here, and anything else breaks out of the switch to the PageNotFound
                    // result below.
                    string PiceAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                    switch (PiceAction)
                    {
                        case "export":
                            return Export(User, RunOption, BaseDetail, ApplicationPermissionId);
                    }
                    break;
                }
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Application), User.Message(Messages.NoSettingFound), "");
        }
        // Reached only through the break above, that is, with a parsable id and an action other
        // than export.
        return new ActionResult(User.Message(Messages.PageNotFound));
    }
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Show wraps ShowPolicy's grid in the standard page frame and adds only a Back link to the
        // page-links bar.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // The Back target depends on where the user came from: a _Source of "detail" in any
            // letter case returns to the parent's detail view, and any other or missing value
            // returns to its advance view.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/");
            }
            else
            {
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/advance/");
            }
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), ShowPolicy(User, RunOption, BaseDetail), "", "", "", PageLinks, BaseDetail);
        }
    }

    public static ActionResult DeletePolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Delete requires the Delete access role; a refusal is logged as an alert and shown as an
        // error page with the contact-administrator suggestion.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.NoAccess,
                Titles.PagePermission, Messages.NoAccess, User.Message(Messages.NoAccess));
            return UltraPage.ShowError(User, RunOption, Messages.NoAccess, User.Message(Messages.NoAccess), Suggestions.ContactYoursystemsAdministrator);
        }
        // When access passes, the result is a plain OK.
        return new ActionResult(ResultType.OK);
    }
    public static ActionResult SaveRowPolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Saving one grid row requires the Edit role, checked before any input is read.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.NoAccess,
                Titles.PagePermission, Messages.NoAccess, User.Message(Messages.NoAccess));
            return UltraPage.ShowError(User, RunOption, Messages.NoAccess, User.Message(Messages.NoAccess), Suggestions.ContactYoursystemsAdministrator);
        }
        // The row's permission id is required; when it is absent, the else branch logs the whole
        // request as JSON and returns a missing-parameter notice.
        if (BaseDetail["ApplicationPermissionId"] != null)
        {
            ApplicationRoles Roles = Application.ApplicationInfo.Roles;
            // One policy record is written per configured role for this permission, so a grid with
            // three roles causes three saves.
            foreach (ApplicationRole Role in Roles)
            {
                // If the id is present but is not an integer, every iteration skips its save and
                // the method still returns the success notice.
                if (BaseDetail["ApplicationPermissionId"] != null && int.TryParse(BaseDetail["ApplicationPermissionId"].ToString(), out int ApplicationPermissionId))
                {
                    using (ApplicationPolicy Setting = new ApplicationPolicy(Role.ApplicationRoleId, ApplicationPermissionId))
                    {
                        // The posted field is keyed by role name and permission id, so role Admin
                        // with id 7 gives "Admin_7", matching the checkbox names built in
                        // ShowPolicy. When the field is absent, CanUse keeps whatever the new
                        // ApplicationPolicy object holds, and that value is still saved.
                        if (BaseDetail[Role.RoleName + "_" + BaseDetail["ApplicationPermissionId"].ToString()] != null)
                        {
                            Setting.CanUse = Code.CheckBoolean(BaseDetail[Role.RoleName + "_" + BaseDetail["ApplicationPermissionId"].ToString()].ToString());
                        }
                        SqlResult Sql = ApplicationPolicyHandler.Save(User, RunOption, Setting);
                    }
                }
            }
            return JavaScript.ShowNotice(User, LogType.UserAction, Titles.Application, Messages.Successful);
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.FieldMissing, Titles.MissingField, Messages.InvalidInputsValue, RunOption.SaveToJson(User, BaseDetail));
            return JavaScript.ShowNotice(User, LogType.Error, Titles.PagePermission, Messages.MissingRequiredParameter);
        }
    }

    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.NoAccess,
                Titles.PagePermission, Messages.NoAccess, User.Message(Messages.NoAccess));
            return UltraPage.ShowError(User, RunOption, Messages.NoAccess, User.Message(Messages.NoAccess), Suggestions.ContactYoursystemsAdministrator);
        }
        // Saves the whole grid at once: every permission in the application's permission list is
        // paired with every role, so 10 permissions and 3 roles give 30 saves.
        using (AdvData Policies = Application.ApplicationInfo.Permissions.ToData(User, RunOption, ""))
        {
            ApplicationRoles Roles = Application.ApplicationInfo.Roles;
            foreach (AdvDataRow Policy in Policies)
            {
                foreach (ApplicationRole Role in Roles)
                {
                    if (Policy["ApplicationPermissionId"] != null && int.TryParse(Policy["ApplicationPermissionId"].ToString(), out int ApplicationPermissionId))
                    {
                        using (ApplicationPolicy Setting = new ApplicationPolicy(Role.ApplicationRoleId, ApplicationPermissionId))
                        {
                            // Uses the same "RoleName_PermissionId" lookup as SaveRowPolicy, but
                            // takes the id from the permission row instead of the request.
                            if (BaseDetail[Role.RoleName + "_" + Policy["ApplicationPermissionId"].ToString()] != null)
                            {
                                Setting.CanUse = Code.CheckBoolean(BaseDetail[Role.RoleName + "_" + Policy["ApplicationPermissionId"].ToString()].ToString());
                            }
                            SqlResult Sql = ApplicationPolicyHandler.Save(User, RunOption, Setting);
                        }
                    }
                }
            }
            return JavaScript.ShowNotice(User, LogType.UserAction, Titles.Application, Messages.Successful);
        }
    }
    public static ActionResult ShowPolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // When the application has no permissions, nothing is drawn and control falls through to
        // the NoPolicyFound note at the end.
        using (AdvData Policies = Application.ApplicationInfo.Permissions.ToData(User, RunOption, ""))
        {
            if (Policies.Count > 0)
            {
                foreach (AdvDataRow Policy in Policies)
                {
                    // Each permission row gains one extra column per role, named after the role
                    // and holding its CanUse value. The role checkboxes below read that column
                    // through FieldName.
                    AdvData Roles = ApplicationPolicyHandler.Loads(User, RunOption, Policy["ApplicationPermissionId"].ToString());
                    foreach (AdvDataRow Row in Roles)
                    {
                        string RoleName = Row["RoleName"].ToString();
                        string RoleSetting = Row["CanUse"].ToString();
                        Policy.Add(RoleName, RoleSetting);
                    }
                }
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlPage))
                {
                    Page.Items = new AdvObjectItems();

                    AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Class.Append(PlatformClass.AjaxForm);

                    AdvObjectItem PolicyGrid = Form.Items.Add("Grid", ComponentType.Grid);
                    PolicyGrid.Items = new AdvObjectItems();
                    PolicyGrid.Data = Policies;
                    PolicyGrid.ItemMode = InputMode.ReadOnly;

                    AdvObjectItem Row = PolicyGrid.Items.Add("Row", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.No));
                    Row.Value = new ActionResult("[inc(_Index)]");
                    Row.ItemWidth = 35m;

                    Row = PolicyGrid.Items.Add("Item", ComponentType.Button, HtmlButtonType.Button);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Item));
                    Row.ItemWidth = 35m;
                    // Opens the item view for the row's permission and program in a dialog.
                    Row.Action = User.CreateUrl(RunOption, "/admin/Application/Policy/Item/?ApplicationPermissionId=[ApplicationPermissionId]&ProgramId=[ProgramId]");
                    Row.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Dialog.ToString());

                    Row = PolicyGrid.Items.Add("PermissionName", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Permission));
                    Row.ItemWidth = 250m;

                    Row = PolicyGrid.Items.Add("PermissionTitle", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Title));
                    Row.ItemWidth = 150m;

                    ApplicationRoles Roles = Application.ApplicationInfo.Roles;
                    foreach (ApplicationRole Role in Roles)
                    {
                        // The checkbox name embeds the [ApplicationPermissionId] token, so each
                        // row's box carries the "RoleName_id" name that Save and SaveRowPolicy
                        // look up; its checked state comes from the role-named column added above.
                        Row = PolicyGrid.Items.Add(Role.RoleName + "_[ApplicationPermissionId]", ComponentType.CheckBox);
                        Row.Title = new AdvObjectPart(Role.RoleTitle);
                        Row.FieldName = Role.RoleName;
                        Row.ItemWidth = 35m;
                        // Each checkbox also sends to the change route, passing the program, role
                        // and permission ids.
                        Row.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?ProgramId=[ProgramId]&ApplicationRoleId=[ApplicationRoleId]&ApplicationPermissionId=[ApplicationPermissionId]");
                        Row.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Send);
                        Row.AddAttribute(ItemAttribute.CheckBox, HtmlCheckBoxType.Send.ToString());
                        Row.ItemMode = InputMode.ReadOnly;
                    }

                    // The per-row Update button posts to saveRow, which SaveRowPolicy handles; its
                    // response goes to that row's own hidden divSave container, which is added
                    // next.
                    Row = PolicyGrid.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Update));
                    Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Object/save.png"));
                    Row.Action = User.CreateUrl(RunOption, BaseUrl, "/saveRow/?ProgramId=[ProgramId]&ApplicationPermissionId=[ApplicationPermissionId]");
                    Row.AddAttribute(ItemAttribute.TargetClientId, "divSave_[ApplicationPermissionId]");
                    Row.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Send);
                    Row.ItemWidth = 35m;

                    Row = PolicyGrid.Items.Add("divSave_[ApplicationPermissionId]", ComponentType.Content);
                    Row.Class.Append("sp-none");

                    // The form-wide Save button posts every checkbox to the save action handled by
                    // Save, and Delete posts to the delete action; both send their responses to
                    // divMessage.
                    AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Panel);
                    Buttons.Items = new AdvObjectItems();

                    AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                    Save.Action = new ActionResult("/save/");
                    Save.Class.Append(PlatformClass.Button);
                    Save.Class.Append(PlatformClass.ButtonPrimary);
                    Save.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Send);
                    Save.AddAttribute(ItemAttribute.TargetClientId, "divMessage");

                    AdvObjectItem Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Action = new ActionResult("/delete/");
                    Delete.Class.Append(PlatformClass.Button);
                    Delete.Class.Append(PlatformClass.ButtonDanger);
                    Delete.AddAttribute(ItemAttribute.Ajax, Ultra_Type.Send);
                    Delete.AddAttribute(ItemAttribute.TargetClientId, "divMessage");

                    AdvObjectItem Message = Form.Items.Add("Message", ComponentType.HtmlPage);

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
        // Returned when the permission list is empty.
        return UltraPage.ShowNote(User, RunOption, ResultType.MissingField, User.Title(Titles.MissingField), User.Message(Messages.NoPolicyFound));
    }
    static private ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationPermissionId)
    {
        // Export loads the policy for the given id and serializes it to Json before wrapping it.
        using (ApplicationPolicy ApplicationPolicy = ApplicationPolicyHandler.LoadById(User, RunOption, ApplicationPermissionId))
        {
            using (Json ApplicationPolicyJson = ApplicationPolicyHandler.SaveToJson(User, RunOption, ApplicationPolicy, out ActionMessage SettingMessage))
            {
                // Output shape: a single "ApplicationPolicy" key holding an array with one unnamed
                // object, whose members are the serialized policy's items.
                Json Export = new Json();
                JsonItem ExportType = Export.Add("ApplicationPolicy");
                ExportType.Type = DataType.Array;
                ExportType.Items = new JsonArray();
                JsonItem Exported = ExportType.Items.Add(new JsonItem("", null));
                Exported.Type = DataType.Json;
                Exported.Items = ApplicationPolicyJson.ToArray();
                return PortalPage.ShowJson(User, RunOption, Export.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
            }
        }
    }
    static private ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Import does no work and answers with a feature-not-available message.
        return new ActionResult(User.Message(Messages.FeatureIsNotAvailable));
    }

}
