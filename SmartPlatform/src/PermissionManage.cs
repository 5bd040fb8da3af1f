/*
 * Registers the permission admin action at BaseUrl and serves the views that assign a program's
 * permissions to user groups and users. ManagePermission resolves the target ProgramId, writes it
 * back into BaseDetail, then dispatches on the sub-path. Detail, save and summary views return
 * directly; everything else renders the group grid inside a page with a Back toolbar.
 * PermissionSummaryGroup lists the permissions, merges in access columns from
 * PermissionControl.UserAccess, and adds one editable checkbox column per group. Its Save button
 * posts the row index back, and PermissionSave uses that index to read each group's checkbox.
 * PermissionSummaryUser, PermissionUsers and PermissionDetail give user-oriented and
 * single-permission views over the same PermissionsInfo data.
 */
using System.Collections.Generic;
using System.Net;
using System;

public static class PermissionManage
{
    /// <summary>
    /// One base path is used for registration, for sub-path dispatch in ManagePermission, and for
    /// the page frame.
    /// </summary>
    private static string BaseUrl = "/admin/Permission/";
    public static void Initial()
    {
        List<ActionType> acttype = new List<ActionType>();
        acttype.Add(ActionType.Systemic);
        acttype.Add(ActionType.Base);
        acttype.Add(ActionType.Protected);
        acttype.Add(ActionType.Platform);
        // The Setting flag is added only when the application's access type is Permission or
        // AccessPermission.
        if (Application.AccessType == AccessType.Permission || Application.AccessType == AccessType.AccessPermission)
        {
            acttype.Add(ActionType.Setting);
        }
        ActionItem Actior = Application.Add("platform.ManagePermission", "ManagePermission", ManagePermission, acttype.ToArray(), SecurityType.Normal, ThemesType.AdminThemes, PermissionManage.BaseUrl, "Permission.png");
        Actior.ActTitle = new AdvObjectPart("language.ManagePermission");
        Actior.SetHelp(HelpType.File, "", BoardingType.None, "");
        Actior.ActionCategory = ActionCategory.User;
    }
    public static ActionResult ManagePermission(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        // Only admin-group users may pick another program through the ProgramId field. If that
        // field is not a number, int.TryParse sets ProgramId to 0, which passes the -1 check
        // below.
        if ((User.IsAdminGroup == true) && (BaseDetail["ProgramId"] != null))
        {
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        }
        // A ProgramId of -1 ends the request with ErrorFindProgram before any query runs.
        if (ProgramId == -1)
        {
            return new ActionResult(User.Message(Messages.ErrorFindProgram));
        }
        // Writing the resolved id back lets PermissionSummaryGroup read it from BaseDetail instead
        // of falling back to the user's own program.
        BaseDetail.AddReplace("ProgramId", ProgramId.ToString(), FieldType.nvarchar);
        string ActionName = Code.GetActionType(User, RunOption, BaseDetail, PermissionManage.BaseUrl);
        switch (ActionName)
        {
            // "", "show" and "group" break out of the switch, as does any unlisted name, so they
            // all reach the default page below.
            case "":
            case "show":
                break;
            case "group":
                break;
            case "save":
                return PermissionManage.PermissionSave(User, RunOption, BaseDetail);
            case "detail":
                return PermissionManage.PermissionDetail(User, RunOption, BaseDetail);
            case "users":
                return PermissionManage.PermissionSummaryUser(User, RunOption, BaseDetail);
            case "groups":
                return PermissionManage.PermissionSummaryGroup(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            toolbar.Items = new AdvObjectItems();
            AdvObjectItem BackButton = toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            BackButton.Action = User.CreateUrl(RunOption, "/admin/user/");
            BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            BackButton.Image = new AdvObjectImage("Back.png");
            // The group grid is built here as the page body, and "/admin/Permission/setting/" is
            // passed to ShowPage alongside it.
            return UltraPage.ShowPage(User, RunOption, PermissionManage.BaseUrl, User.Title(Titles.Permission), PermissionManage.PermissionSummaryGroup(User, RunOption, BaseDetail), "Permission", "/admin/Permission/setting/", "", toolbar, BaseDetail);
        }
    }
    /// <summary>
    /// Grid of all non-deleted permissions for the program in the ProgramId field, or the user's own
    /// program when that field is missing or not a number, with one checkbox column per group.
    /// </summary>
    public static ActionResult PermissionSummaryGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption DataRenderOption = new SqlOption())
        {
            int SelectedProgramId;
            // The fallback also covers a non-numeric field, because TryParse's result is checked
            // here rather than only the null case.
            if ((BaseDetail["ProgramId"] == null) || !int.TryParse(BaseDetail["ProgramId"].ToString(), out SelectedProgramId))
            {
                SelectedProgramId = User.Program(RunOption).ProgramId;
            }
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, DataRenderOption, "Select * from PermissionsInfo where (ProgramId=" + SelectedProgramId.ToString() + ")and(Deleted=0)"))
            {
                // With no permission rows, the method skips the grid and returns an
                // ErrorFindPermission note.
                if (Data.Count > 0)
                {
                    foreach (AdvDataRow Row in Data)
                    {
                        // Every column of the access row is copied onto the permission row, so the
                        // grid items below can bind to those values by name.
                        AdvDataRow AccessRow = PermissionControl.UserAccess(User, RunOption, Row["PermissionId"].ToString());
                        if (AccessRow != null && AccessRow.Columns != null && AccessRow.Columns.Count > 0)
                        {
                            foreach (string Col in AccessRow.Columns)
                            {
                                Row.Add(Col, AccessRow[Col]);
                            }
                        }
                    }
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = Data;
                        Grid.ItemMode = InputMode.Editable;
                        AdvObjectItem item = Grid.Items.Add("Row", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        // "[inc(_Index)]" gives the row number column, which is the same index the
                        // checkbox names and the Save URL use.
                        item.Value = new ActionResult("[inc(_Index)]");
                        item.ItemWidth = new decimal(35);
                        item = Grid.Items.Add("Item", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Title = new AdvObjectPart(User.Title(Titles.Item));
                        item.ItemWidth = new decimal(35);
                        item.Action = User.CreateUrl(RunOption, "/admin/Permission/Item/?PermissionId=[PermissionId]");
                        item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        item = Grid.Items.Add("SetTitle", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Set));
                        item.ItemWidth = new decimal(100);
                        item = Grid.Items.Add("PermissionTitle", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        item.ItemWidth = new decimal(250);
                        item = Grid.Items.Add("PermissionNote", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Note));
                        item.ItemWidth = new decimal(150);
                        UserGroups AllGroups = User.Business(RunOption).Groups;
                        foreach (UserGroup Group in AllGroups)
                        {
                            // The name pattern ties each checkbox to its row. For group "Editors"
                            // on row 3 the field is "Editors_3", which PermissionSave rebuilds
                            // from GroupName, "_" and the Index sent by the Save URL.
                            item = Grid.Items.Add(Group.GroupName + "_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.NoTitle);
                            item.Title = new AdvObjectPart(Group.GroupTitle);
                            item.FieldName = Group.GroupName;
                            item.ItemMode = InputMode.Editable;
                            item.ItemWidth = new decimal(35);
                            // Each checkbox also carries its own run URL with the permission and
                            // the group's GroupId, separate from the row-level Save.
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/Group/Change/?PermissionId=[PermissionId]&GroupId=" + Group.GroupId.ToString());
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        }
                        item = Grid.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                        item.Title = new AdvObjectPart(User.Title(Titles.Save));
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/save.png"));
                        // Save sends the row index and PermissionId. Its output goes into that
                        // row's divSave element, which the Delete and refresh buttons also target.
                        item.Action = User.CreateUrl(RunOption, "/admin/Permission/save/?Index=[_index]&PermissionId=[PermissionId]");
                        item.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_Index]");
                        item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        item.ItemWidth = new decimal(35);
                        // The Delete column exists only when the current access allows deletion,
                        // and the Detail column only for admin-group users.
                        if (RunOption.Access.CanDelete == true)
                        {
                            item = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Delete.png"));
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/delete/?PermissionId=[PermissionId]");
                            item.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                            item.ItemWidth = new decimal(35);
                        }
                        if (User.IsAdminGroup)
                        {
                            item = Grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                            item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/detail.png"));
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/detail/?PermissionId=[PermissionId]");
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            item.ItemWidth = new decimal(35);
                        }
                        item = Grid.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Title = new AdvObjectPart(User.Title(Titles.Refesh));
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/refresh.png"));
                        item.Action = User.CreateUrl(RunOption, "/admin/Permission/refresh/?PermissionId=[PermissionId]");
                        item.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                        item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        item.ItemWidth = new decimal(35);
                        // Two extra grid rows follow each record: divRules shows that record's
                        // Rules column, and divSave is the target the row buttons write into.
                        item = Grid.Items.Add("divRules_[_Index]", ComponentType.GridRow);
                        item.Value = new ActionResult("[Rules]");
                        item.Class.Append("sp-none");
                        item = Grid.Items.Add("divSave_[_index]", ComponentType.GridRow);
                        item.Class.Append("sp-none");
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                    }
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Permission), User.Message(Messages.ErrorFindPermission), "", "", "");
            }
        }
    }
    private static ActionResult PermissionSummaryUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A missing or empty UserId shows a user picker that returns to
        // "/admin/Permission/users/".
        if (BaseDetail.IsNullOrEmpty("UserId", FieldType.Integer))
        {
            return Platform.SelectUser(User, RunOption, "/admin/Permission/users/", BaseDetail);
        }
        string UserId = BaseDetail["UserId"].ToString();
        UltraUser SelectedUser = new UltraUser(User, RunOption, UserId);
        if (SelectedUser != null)
        {
            using (SqlOption DataRenderOption = new SqlOption())
            {
                // This view always uses the current user's program and ignores the ProgramId field
                // that ManagePermission wrote into BaseDetail.
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, DataRenderOption, "Select * from PermissionsInfo where (ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(Deleted=0)"))
                {
                    if (Data.Count > 0)
                    {
                        foreach (AdvDataRow Row in Data)
                        {
                            if (Row["PermissionId"] != null)
                            {
                                // Each row gets a Users column holding the rendered names from
                                // PermissionUsers, and rows without a PermissionId are left
                                // without it.
                                Row.Add("Users", PermissionManage.PermissionUsers(User, RunOption, Row["PermissionId"].ToString()));
                            }
                        }
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {
                            AdvObjectItem item = Items.Add("Row", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Row));
                            item.Value = new ActionResult("[inc(_Index)]");
                            item.ItemWidth = new decimal(35);
                            item = Items.Add("Item", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Title = new AdvObjectPart(User.Title(Titles.Item));
                            item.ItemWidth = new decimal(35);
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/Item/?PermissionId=[PermissionId]");
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            item = Items.Add("SetTitle", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Set));
                            item.ItemWidth = new decimal(100);
                            item = Items.Add("PermissionTitle", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Title));
                            item.ItemWidth = new decimal(250);
                            item = Items.Add("PermissionNote", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Note));
                            item.ItemWidth = new decimal(150);
                            item = Items.Add("Permission", ComponentType.CheckBox);
                            item.Title = new AdvObjectPart(User.Title(Titles.Permission));
                            item.ItemWidth = new decimal(35);
                            // The checkbox URL carries the selected UserId, so a toggle applies to
                            // that user rather than to a group.
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/user/Change/?PermissionId=[PermissionId]&UserId=" + UserId);
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                            item.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.NoTitle.ToString());
                            item.ItemMode = InputMode.Editable;
                            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                Grid.Items = Items;
                                Grid.Data = Data;
                                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                            }
                        }
                    }
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Permission), User.Message(Messages.ErrorFindPermission), "", "", "");
                }
            }
        }
        // This note is the result when the UltraUser check above fails.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Permission), User.Message(Messages.ErrorFindUser), "", "", "");
    }
    private static ActionResult PermissionUsers(AdvUser User, RunOption RunOption, string PermissionId)
    {
        using (SqlOption DataRenderOption = new SqlOption())
        {
            // Reads the non-deleted user links for one permission; PermissionId is inserted into
            // the query as given.
            using (AdvData Users = User.Business(RunOption).Query().ExecSQL(User, RunOption, DataRenderOption, "Select * from UserPermissionsInfo where (Deleted=0)and(PermissionId=" + PermissionId + ")"))
            {
                if (!Users.Empty())
                {
                    ActionResult Result = new ActionResult(ResultType.Success);
                    while (Users.Read())
                    {
                        // Each user name is HTML-encoded into its own label. A null name yields an
                        // empty label rather than an exception.
                        Result.Append("<label ultra-action=\"\">" + WebUtility.HtmlEncode(Users["UserName"]?.ToString()) + "()</label>");
                    }
                    return Result;
                }
                // No linked users gives the localized Empty title instead of markup.
                return new ActionResult(User.Title(Titles.Empty));
            }
        }
    }
    private static ActionResult PermissionSave(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Without Index the method cannot rebuild the checkbox field names, so it logs a warning
        // and returns an error notice.
        if (BaseDetail["Index"] != null)
        {
            using (SqlOption DataRenderOption = new SqlOption())
            {
                UserGroups AllGroups = User.Business(RunOption).Groups;
                foreach (UserGroup Group in AllGroups)
                {
                    int PermissionId;
                    // PermissionId is parsed once per group. If it is missing or not a number,
                    // nothing is saved, but the success notice below is still returned.
                    if ((BaseDetail["PermissionId"] != null) && int.TryParse(BaseDetail["PermissionId"].ToString(), out PermissionId))
                    {
                        using (UserPermission Permission = new UserPermission(PermissionId))
                        {
                            // The group's GroupId is stored in UserId, so one UserPermission
                            // record is saved per group for this permission.
                            Permission.UserId = (int)Group.GroupId;
                            // CanUse is set only when that group's checkbox field was posted;
                            // otherwise the value from the UserPermission constructor is saved.
                            if (BaseDetail[Group.GroupName + "_" + BaseDetail["Index"].ToString()] != null)
                            {
                                Permission.CanUse = Code.CheckBoolean(BaseDetail[Group.GroupName + "_" + BaseDetail["Index"].ToString()].ToString());
                            }
                            SqlResult Result = UserPermissionControl.Save(User, RunOption, Permission);
                        }
                    }
                }
                return JavaScript.ShowNotice(User, LogType.Success, Titles.Result, Messages.SuccessSave, "", "");
            }
        }
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotValid, Titles.Permission, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
        return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorInSave, "", "");
    }
    private static ActionResult PermissionDetail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int PermissionId;
        // The id must be present and numeric. Otherwise the request is logged with its serialized
        // details and a NotValid note is returned.
        if (BaseDetail.IsNullOrEmpty("PermissionId") || !int.TryParse(BaseDetail["PermissionId"].ToString(), out PermissionId))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotValid, Titles.Permission, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
            return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Permission, Messages.ErrorNotEnoughParam, Suggestions.PleaseControlData, "", "");
        }
        using (SqlOption DataRenderOption = new SqlOption())
        {
            // Shows one permission, using the same first five columns as the summary grids but
            // without group checkboxes or row buttons.
            using (AdvData Permission = User.Business(RunOption).Query().ExecSQL(User, RunOption, DataRenderOption, "Select * from PermissionsInfo where (PermissionId=" + PermissionId.ToString() + ")and(Deleted=0)"))
            {
                if (!Permission.Empty())
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {
                            Grid.Items = Items;
                            Grid.Data = Permission;
                            AdvObjectItem item = Items.Add("Row", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Row));
                            item.Value = new ActionResult("[inc(_Index)]");
                            item.ItemWidth = new decimal(35);
                            item = Items.Add("Item", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Title = new AdvObjectPart(User.Title(Titles.Item));
                            item.ItemWidth = new decimal(35);
                            item.Action = User.CreateUrl(RunOption, "/admin/Permission/Item/?PermissionId=[PermissionId]");
                            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            item = Items.Add("SetTitle", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Set));
                            item.ItemWidth = new decimal(100);
                            item = Items.Add("PermissionTitle", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Title));
                            item.ItemWidth = new decimal(250);
                            item = Items.Add("PermissionNote", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Note));
                            item.ItemWidth = new decimal(150);
                            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                        }
                    }
                }
                // An unknown or deleted permission is logged and answered with
                // ErrorFindPermission.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotValid, Titles.Permission, Messages.ErrorFindPermission, RunOption.SaveToJson(User, BaseDetail));
                return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Permission, Messages.ErrorFindPermission, Suggestions.PleaseControlData, "", "");
            }
        }
    }
}
