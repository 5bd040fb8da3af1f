/*
 * Serves the admin page that decides which application roles may use each permission of a program,
 * and handles the requests that page sends back. Draw reads the action type and routes to a
 * handler. Show wraps ShowPolicy's grid in a page that has a back link. ShowPolicy puts one row
 * per program permission and one switch per role in a form. The save handlers read form fields
 * named RoleName_ProgramPermissionId and store one ProgramPolicy per role and permission through
 * ProgramPolicyHandler. Export writes one permission's policy as JSON.
 */
using System;
using Portal;
using System.Security.Cryptography;

public class ManageProgramPolicy
{
    /// <summary>
    /// Root path for this page: the action type is taken relative to it, and the form, save and
    /// change URLs below are built on it.
    /// </summary>
    private static string BaseUrl = "/admin/program/policy/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        int ProgramPermissionId;
        // The action type decides which handler runs; an empty value means a plain page view.
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (action)
        {
            case "":
                return Show(User, RunOption, BaseDetail, SelectProgram);
            case "delete":
                return DeletePolicy(User, RunOption, BaseDetail, SelectProgram);
            case "saverow":
                return SaveRowPolicy(User, RunOption, BaseDetail, SelectProgram);
            case "change":
                return ChangePolicy(User, RunOption, BaseDetail, SelectProgram);
            case "save":
                return SavePolicy(User, RunOption, BaseDetail, SelectProgram);
            // ExportAll takes no program, so SelectProgram is not passed on.
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail);
            default:
                // Any action not listed above, "export" included, ends up here. The request must
                // carry a ProgramPermissionId that parses as an int; if not, the user gets a
                // warning notice instead of a result.
                if (!BaseDetail.IsNull("ProgramPermissionId") && int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId))
                {
                    // This gives the same value as action above, so single-permission export
                    // happens only when the action type is "export".
                    string processType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                    if (processType == "export")
                    {
                        return Export(User, RunOption, BaseDetail, ProgramPermissionId);
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.WARNING, User.Title(Titles.EDIT_ITEM), User.Message(Messages.CANT_FIND_ITEM_BY_INFORMATION), "");
                }
                break;
        }
        // Reached when a valid ProgramPermissionId came with an action type other than "export".
        return new ActionResult(User.Message(Messages.NoActionProcess));
    }

    /// <summary>
    /// Builds the page frame around ShowPolicy's grid, with a back button that depends on where the
    /// user came from.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.UltraProperty))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
            // A _Source of "detail" in any letter case sends Back to the program detail page by
            // ProgramId. Anything else, a missing value included, sends it to the advanced page
            // addressed by ProgramName.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {
                Back.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
            }
            else
            {
                Back.Action = User.CreateUrl(RunOption, "/admin/program/advance/" + SelectProgram.ProgramName + "/");
            }
            Back.Title = new AdvObjectPart(User.Title(Titles.BACK_PAGE));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            String programPolicyTitle = User.Title(Titles.PROGRAM_POLICY) + ":" + Code.GetProgramTitle(User, SelectProgram);
            // The page URL carries ProgramId, so later posts can find the program again.
            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString()), programPolicyTitle, ShowPolicy(User, RunOption, BaseDetail, SelectProgram), "", "", "", PageLinks, BaseDetail);
        }
    }
    public static ActionResult DeletePolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Only users with the Developer role get past this point. A refusal is logged as
        // AccessDenied and shown as an error page.
        if (!RunOption.CheckAccess(User, AccessRole.Developer))
        {
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.AccessDenied, Titles.DO_POLICY, Messages.AccessDenied, User.Message(Messages.AccessDenied));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDenied), Suggestions.PleaseNotifyProcessAdmin);
        }
        // Past the access check, the handler returns Success without touching any stored policy.
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Handles the per-row save button, whose URL carries ProgramId and ProgramPermissionId for a
    /// single grid row.
    /// </summary>
    public static ActionResult SaveRowPolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // With no ProgramPermissionId, nothing is saved; the request is logged as a failed save
        // and a warning is returned.
        if (BaseDetail["ProgramPermissionId"] != null)
        {
            ApplicationRoles appRoles = Application.ApplicationInfo.Roles;
            foreach (ApplicationRole appRole in appRoles)
            {
                int ProgramPermissionId;
                // If the id is present but is not an int, this role is skipped. The method still
                // ends with a success notice.
                if (BaseDetail["ProgramPermissionId"] != null && int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId))
                {
                    using (ProgramPolicy permission = new ProgramPolicy(appRole.ApplicationRoleId, ProgramPermissionId))
                    {
                        // Field names join role name and permission id, so role "Admin" and
                        // permission 12 give "Admin_12". This matches the checkbox names
                        // ShowPolicy renders.
                        if (BaseDetail[appRole.RoleName + "_" + BaseDetail["ProgramPermissionId"].ToString()] != null)
                        {
                            permission.CanUse = Code.CheckBoolean(BaseDetail[appRole.RoleName + "_" + BaseDetail["ProgramPermissionId"].ToString()].ToString());
                        }
                        // Save runs for every role, whether or not the form carried that role's
                        // field. With no field, CanUse keeps whatever value the constructor gave
                        // it.
                        SqlResult Result = ProgramPolicyHandler.Save(User, RunOption, permission);
                    }
                }
            }
            return JavaScript.ShowNotice(User, LogType.DONE, Titles.EDIT_ITEM, Messages.SaveSuccess, "", "");
        }
        // The whole request parameter set is written to the log as JSON to help track down the bad
        // input.
        Application.Savelog(User, RunOption, LogType.ERROR, ResultType.SaveFailed, Titles.PARAMETER, Messages.InputValueNotCorrect, RunOption.SaveToJson(User, BaseDetail));
        return JavaScript.ShowNotice(User, LogType.WARNING, Titles.DO_POLICY, Messages.IncorrectInformation, "", "");
    }
    /// <summary>
    /// Handles the Ajax call a single role switch sends. Unlike SaveRowPolicy, it saves only roles
    /// whose field is present in the request.
    /// </summary>
    private static ActionResult ChangePolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        int ProgramPermissionId;
        bool saved = false;
        // A missing or non-numeric ProgramPermissionId leaves saved false, so control falls
        // through to the failure log and warning.
        if (BaseDetail["ProgramPermissionId"] != null && int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId))
        {
            foreach (ApplicationRole appRole in Application.ApplicationInfo.Roles)
            {
                // Built from the raw parameter text, not the parsed int. This is the name
                // ShowPolicy gives the switch in that row.
                string fieldName = appRole.RoleName + "_" + BaseDetail["ProgramPermissionId"].ToString();
                if (BaseDetail[fieldName] != null)
                {
                    using (ProgramPolicy permission = new ProgramPolicy(appRole.ApplicationRoleId, ProgramPermissionId))
                    {
                        permission.CanUse = Code.CheckBoolean(BaseDetail[fieldName].ToString());
                        ProgramPolicyHandler.Save(User, RunOption, permission);
                        // One matching field is enough to report success; the SqlResult from Save
                        // is not checked.
                        saved = true;
                    }
                }
            }
        }
        // saved stays false when no role field matched, for example when the role name in the
        // request is unknown.
        if (saved)
        {
            return JavaScript.ShowNotice(User, LogType.DONE, Titles.EDIT_ITEM, Messages.SaveSuccess, "", "");
        }
        Application.Savelog(User, RunOption, LogType.ERROR, ResultType.SaveFailed, Titles.PARAMETER, Messages.InputValueNotCorrect, RunOption.SaveToJson(User, BaseDetail));
        return JavaScript.ShowNotice(User, LogType.WARNING, Titles.DO_POLICY, Messages.IncorrectInformation, "", "");
    }
    /// <summary>
    /// Handles the form-wide Save button. It goes through every permission the program currently
    /// has, not only rows that appear in the request.
    /// </summary>
    public static ActionResult SavePolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // The permission list comes from the selected program itself, so a row id that was never
        // rendered cannot be saved through this path.
        using (AdvData GridPermission = SelectProgram.Permissions.ToData(User, RunOption, ""))
        {
            ApplicationRoles appRoles = Application.ApplicationInfo.Roles;
            foreach (AdvDataRow PermissionRow in GridPermission)
            {
                foreach (ApplicationRole appRole in appRoles)
                {
                    int ProgramPermissionId;
                    // Rows whose ProgramPermissionId is missing or not an int are skipped for
                    // every role.
                    if (PermissionRow["ProgramPermissionId"] != null && int.TryParse(PermissionRow["ProgramPermissionId"].ToString(), out ProgramPermissionId))
                    {
                        using (ProgramPolicy permission = new ProgramPolicy(appRole.ApplicationRoleId, ProgramPermissionId))
                        {
                            // As in SaveRowPolicy, CanUse is set only when the form holds the
                            // RoleName_Id field. The save below still runs for every role.
                            if (BaseDetail[appRole.RoleName + "_" + PermissionRow["ProgramPermissionId"].ToString()] != null)
                            {
                                permission.CanUse = Code.CheckBoolean(BaseDetail[appRole.RoleName + "_" + PermissionRow["ProgramPermissionId"].ToString()].ToString());
                            }
                            SqlResult Result = ProgramPolicyHandler.Save(User, RunOption, permission);
                        }
                    }
                }
            }
            return JavaScript.ShowNotice(User, LogType.DONE, Titles.EDIT_ITEM, Messages.SaveSuccess, "", "");
        }
    }
    /// <summary>
    /// Builds the editable grid. Each permission row is widened with one column per role that holds
    /// its CanUse value, and the role switches bind to those columns by role name.
    /// </summary>
    public static ActionResult ShowPolicy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        using (AdvData GridPolicy = SelectProgram.Permissions.ToData(User, RunOption, ""))
        {
            // A program with no permissions gets an "empty result" note instead of a form.
            if (GridPolicy.Count > 0)
            {
                foreach (AdvDataRow permissionRow in GridPolicy)
                {
                    // Loads the stored role policies for this one permission. Every returned row
                    // gives a role name and its CanUse flag.
                    AdvData Policy = ProgramPolicyHandler.Loads(User, RunOption, permissionRow["ProgramPermissionId"].ToString());
                    foreach (AdvDataRow policyRow in Policy)
                    {
                        string key = policyRow["RoleName"].ToString();
                        string value = policyRow["CanUse"].ToString();
                        // Adds a column to the row keyed by role name. For role "Admin" with
                        // CanUse true, the row gains Admin = "True" (or however CanUse turns into
                        // text), which the switch whose FieldName is "Admin" reads.
                        permissionRow.Add(key, value);
                    }
                }
                using (AdvObjectItem page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    page.Items = new AdvObjectItems();
                    AdvObjectItem FormDetail = page.Items.Add("Form", ComponentType.Form);
                    FormDetail.Items = new AdvObjectItems();
                    FormDetail.Action = User.CreateUrl(RunOption, BaseUrl);
                    FormDetail.Class.Append(PlatformClass.Horizontal);
                    // Hidden field, so ProgramId is posted back with the form's Save and Delete
                    // actions.
                    AdvObjectItem ProgramId = FormDetail.Items.Add("ProgramId", ComponentType.Hidden);
                    ProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                    AdvObjectItem Grid = FormDetail.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    // Grid items below use bracketed placeholders such as [ProgramPermissionId],
                    // which are filled from each row of this data.
                    Grid.Data = GridPolicy;
                    Grid.ItemMode = InputMode.Updatable;
                    AdvObjectItem RowIndex = Grid.Items.Add("Row", ComponentType.RowData);
                    RowIndex.Title = new AdvObjectPart(User.Title(Titles.ORDER));
                    // Placeholder expression for the running row number shown in the first column.
                    RowIndex.Value = new ActionResult("[inc(_Index)]");
                    RowIndex.Class.Append("sp-center");
                    RowIndex.ItemWidth = 35;
                    RowIndex = Grid.Items.Add("Item", ComponentType.Button, HtmlButtonType.Normal);
                    RowIndex.Title = new AdvObjectPart(User.Title(Titles.ITEM));
                    RowIndex.ItemWidth = 35;
                    // Opens the per-permission item page for this row, passing both ids.
                    RowIndex.Action = User.CreateUrl(RunOption, "/admin/Policy/Item/?ProgramPermissionId=[ProgramPermissionId]&ProgramId=[ProgramId]");
                    RowIndex.AddAttribute(ItemAttribute.ActionType, Ultra_Type.UltraProperty.ToString());
                    RowIndex = Grid.Items.Add("PermissionName", ComponentType.RowData);
                    RowIndex.Title = new AdvObjectPart(User.Title(Titles.PERMISSION_NAME));
                    RowIndex.ItemWidth = 250;
                    RowIndex = Grid.Items.Add("PermissionTitle", ComponentType.RowData);
                    RowIndex.Title = new AdvObjectPart(User.Title(Titles.PERMISSION_TITLE));
                    RowIndex.ItemWidth = 150;
                    ApplicationRoles appRoles = Application.ApplicationInfo.Roles;
                    foreach (ApplicationRole appRole in appRoles)
                    {
                        // The element name becomes RoleName_Id for each row, the same name the
                        // save handlers look for in the request.
                        RowIndex = Grid.Items.Add(appRole.RoleName + "_[ProgramPermissionId]", ComponentType.CheckBox, HtmlCheckBoxType.Switch);
                        RowIndex.Title = new AdvObjectPart(appRole.RoleTitle);
                        // Binds the switch's state to the role column that was added to each row
                        // above.
                        RowIndex.FieldName = appRole.RoleName;
                        RowIndex.ItemWidth = 35;
                        // Each toggle posts straight to the change handler through Ajax, so a
                        // single switch can be saved without using the row or form buttons.
                        RowIndex.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?ProgramId=[ProgramId]&ApplicationRoleId=[ApplicationRoleId]&ProgramPermissionId=[ProgramPermissionId]");
                        RowIndex.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        RowIndex.AddAttribute(ItemAttribute.CheckType, HtmlCheckBoxType.Text.ToString());
                        RowIndex.ItemMode = InputMode.Updatable;
                    }
                    RowIndex = Grid.Items.Add("Save", ComponentType.Button, HtmlButtonType.Image);
                    RowIndex.Title = new AdvObjectPart(User.Title(Titles.SAVE_ROW));
                    RowIndex.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/save.png"));
                    // Row-level save posts to the saveRow action with this row's permission id.
                    // That path expects the row's RoleName_Id fields in the request.
                    RowIndex.Action = User.CreateUrl(RunOption, BaseUrl, "/saveRow/?ProgramId=[ProgramId]&ProgramPermissionId=[ProgramPermissionId]");
                    RowIndex.AddAttribute(ItemAttribute.ElementId, "divSave_[ProgramPermissionId]");
                    RowIndex.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    RowIndex.ItemWidth = 35;
                    // Hidden progress element whose id matches the ElementId on the row Save
                    // button above, so each row has its own indicator.
                    RowIndex = Grid.Items.Add("divSave_[ProgramPermissionId]", ComponentType.InProgress);
                    RowIndex.Class.Append("sp-none");

                    AdvObjectItem FormButtons = FormDetail.Items.Add("Buttons", ComponentType.FormButtons);
                    FormButtons.Items = new AdvObjectItems();
                    // The Save and Delete buttons are added to the form itself, not to the
                    // FormButtons container made just above.
                    AdvObjectItem Save = FormDetail.Items.Add("Save", ComponentType.Button, HtmlButtonType.Image);
                    Save.Title = new AdvObjectPart(User.Title(Titles.SAVE));
                    // The relative action names "/save/" and "/delete/" match the save and delete
                    // cases in Draw. Their results go into the divMessage element.
                    Save.Action = new ActionResult("/save/");
                    Save.Class.Append(PlatformClass.RightFloat);
                    Save.Class.Append(PlatformClass.Bold);
                    Save.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    Save.AddAttribute(ItemAttribute.ElementId, "divMessage");
                    AdvObjectItem Delete = FormDetail.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Image);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.DELETE));
                    Delete.Action = new ActionResult("/delete/");
                    Delete.Class.Append(PlatformClass.RightFloat);
                    Delete.Class.Append(PlatformClass.Danger);
                    Delete.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    Delete.AddAttribute(ItemAttribute.ElementId, "divMessage");
                    AdvObjectItem Message = FormDetail.Items.Add("Message", ComponentType.Page);

                    return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // Returned only when the program has no permission rows.
            return UltraPage.ShowNote(User, RunOption, ResultType.EmptyOfData, User.Title(Titles.PARAMETER), User.Message(Messages.SearchResultIsEmpty), "", "", "");
        }
    }
    /// <summary>
    /// Exports one permission's policy as JSON, reached from Draw's default branch when the action
    /// type is "export".
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionId)
    {
        using (ProgramPolicy ProgramPermission = ProgramPolicyHandler.LoadById(User, RunOption, ProgramPermissionId))
        {
            ActionMessage OutResult;
            // OutResult is filled by the handler but is not read here.
            using (Json PermissionNode = ProgramPolicyHandler.SaveToJson(User, RunOption, ProgramPermission, out OutResult))
            {
                using (Json ContainerNode = new Json())
                {
                    // Output shape: a root object "programPolicy" holding one unnamed table node
                    // whose items are the permission's serialized JSON items.
                    JsonItem RootNode = ContainerNode.Add("programPolicy", "");
                    RootNode.Type = DataType.Object;
                    RootNode.Items = new JsonArray();
                    JsonItem TableNode = RootNode.Items.Add("", "");
                    TableNode.Type = DataType.Table;
                    TableNode.Items = PermissionNode.ToArray();
                    return PortalPage.ShowJson(User, RunOption, ContainerNode.ToString(), Titles.EXPORT_ITEM, BaseUrl, BaseUrl, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Export of all policies is not offered; this always returns a "feature unavailable" message.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Message(Messages.FeatureUnavailable));
    }
}
