/*
 * Manages which user groups and users may use each program permission of a program. Initial
 * registers the page. Draw resolves the program id, stores it back into BaseDetail and routes
 * save, users, groups and detail requests; otherwise it shows the group grid inside a full page.
 * The grids load the program's permission rows, enrich each row, and lay out columns whose URLs
 * carry [ProgramPermissionId] and [_index] tokens. PolicySave reads the same Index and
 * ProgramPermissionId names, plus the GroupName_Index switch fields, back from the request.
 */
using System;
using System.Collections.Generic;
using System.Net;

public static class ManagePolicy
{
    /// <summary>
    /// Root address for every sub-action link built here and for Code.GetActionType.
    /// </summary>
    private static string BaseUrl = "/admin/policy/";
    public static void Initial()
    {
        // Actions granted on every registration; Rule is added below only for some access types.
        List<ActionType> actionTypes = new List<ActionType>
        {
            ActionType.Save,
            ActionType.Delete,
            ActionType.Import,
            ActionType.Detail
        };
        // Rule is offered only when the application runs with AccessType All or Admin.
        if (Application.AccessType == AccessType.All || Application.AccessType == AccessType.Admin)
        {
            actionTypes.Add(ActionType.Rule);
        }
        // Registered with SecurityType.Write under the system theme at BaseUrl, with Draw as the
        // handler.
        ActionItem action = Application.Add
            ("platform.ManagePolicy", "ManagePolicy", Draw, actionTypes.ToArray(), SecurityType.Write, ThemesType.System, ManagePolicy.BaseUrl, "/object/Policy.png");
        action.ActTitle = new AdvObjectPart("language.ManagePolicy");
        action.SetHelp(HelpType.Summary, "", BoardingType.None, "");
        action.ActionCategory = ActionCategory.Security;
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Start from the caller's own program. Only admin-group users may point the page at
        // another program through ProgramId.
        int programId = User.Program(RunOption).ProgramId;
        if (User.IsAdminGroup && BaseDetail["ProgramId"] != null)
        {
            // TryParse writes 0 into programId when the text is not a number. So ProgramId=abc
            // yields program 0 rather than -1, and that passes the check below.
            int.TryParse(BaseDetail["ProgramId"].ToString(), out programId);
        }
        // A program id of -1 stops here with the InvalidProgram message.
        if (programId == -1)
        {
            return new ActionResult(User.Message(Messages.InvalidProgram));
        }
        // Writes the resolved id back so every handler below sees the same ProgramId, including
        // for non-admins who never supplied one.
        BaseDetail.AddReplace("ProgramId", programId.ToString(), FieldType.Int);
        // Each of these action types answers with its own fragment only. Any other action type
        // falls through and draws the whole page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManagePolicy.BaseUrl))
        {
            case "save": return PolicySave(User, RunOption, BaseDetail);
            case "users": return PolicySummaryUser(User, RunOption, BaseDetail);
            case "groups": return PolicySummaryGroup(User, RunOption, BaseDetail);
            case "detail": return PolicyDetail(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            pageLinks.Items = new AdvObjectItems();
            AdvObjectItem itembackToSite = pageLinks.Items.Add(
                "Back", ComponentType.Button, HtmlButtonType.Default);
            // Back leads to /user/application/, not to a parent of BaseUrl.
            itembackToSite.Action = User.CreateUrl(RunOption, "/user/application/");
            itembackToSite.Title = new AdvObjectPart(User.Title(Titles.Application));
            itembackToSite.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The page body is the group grid from PolicySummaryGroup; when that finds no rows,
            // its failure note sits inside the page instead.
            return UltraPage.ShowPage(
                User, RunOption, ManagePolicy.BaseUrl, User.Title(Titles.Policy),
                ManagePolicy.PolicySummaryGroup(User, RunOption, BaseDetail),
                "Policy", "/admin/Policy/setting/", "", pageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the main grid: one row per program permission, with columns for the row number, item
    /// link, titles and note. It adds one switch per user group of the business and row buttons for
    /// save, delete, detail and refresh. It returns a failure note when the program has no
    /// permissions.
    /// </summary>
    public static ActionResult PolicySummaryGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Loads permissions for the ProgramId stored in BaseDetail when an admin chose one,
        // otherwise for the user's own program.
        using (AdvData data = ProgramPermissionHandler.Loads(User, RunOption, ManagePolicy.SelectedProgramId(User, RunOption, BaseDetail)))
        {
            if (data.Count > 0)
            {
                foreach (AdvDataRow row in data)
                {
                    // Looks up the user-permission row for this permission and copies each of its
                    // columns onto the permission row so the grid can bind them. A null or
                    // column-less result adds nothing.
                    AdvDataRow rowc = UserPolicyHandler.UserPermission(User, RunOption, row["ProgramPermissionId"].ToString());
                    if (rowc != null && rowc.Columns != null && rowc.Columns.Count > 0)
                    {
                        foreach (string column in rowc.Columns)
                        {
                            row.Add(column, rowc[column]);
                        }
                    }
                }
                using (AdvObjectItem advItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    advItem.Items = new AdvObjectItems();
                    advItem.Data = data;
                    advItem.ItemMode = InputMode.ReadWrite;
                    AdvObjectItem item = advItem.Items.Add("Row", ComponentType.Cell);
                    item.Title = new AdvObjectPart(User.Title(Titles.Count));
                    item.Value = new ActionResult("[inc(_index)]");
                    item.Class.Append("sp-center");
                    item.ItemWidth = 35;
                    item = advItem.Items.Add("Item", ComponentType.Button, HtmlButtonType.Default);
                    item.Title = new AdvObjectPart(User.Title(Titles.Item));
                    item.ItemWidth = 35;
                    item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                        , "/Item/?ProgramPermissionId=[ProgramPermissionId]");
                    item.AddAttribute(ItemAttribute.Disable, Ultra_Type.ReadOnly.ToString());
                    item = advItem.Items.Add("SetTitle", ComponentType.Cell);
                    item.Title = new AdvObjectPart(User.Title(Titles.SetTitle));
                    item.ItemWidth = 100;
                    item = advItem.Items.Add("PermissionTitle", ComponentType.Cell);
                    item.Title = new AdvObjectPart(User.Title(Titles.PermissionTitle));
                    item.ItemWidth = 250;
                    item = advItem.Items.Add("PermissionNote", ComponentType.Cell);
                    item.Title = new AdvObjectPart(User.Title(Titles.PermissionNote));
                    item.ItemWidth = 150;
                    // Groups come from the current business, so the columns change with the
                    // business's groups; PolicySave walks the same collection.
                    UserGroups groups = User.Business(RunOption).Groups;
                    foreach (UserGroup group in groups)
                    {
                        // The switch name GroupName_[_index] matches the key PolicySave builds as
                        // GroupName + "_" + the posted Index, e.g. Editors_3 for Index=3. The two
                        // must stay in step.
                        item = advItem.Items.Add(group.GroupName + "_[_index]", ComponentType.CheckValue, HtmlCheckBoxType.Swicth);
                        item.Title = new AdvObjectPart(group.GroupTitle);
                        item.FieldName = group.GroupName;
                        item.ItemMode = InputMode.ReadWrite;
                        item.ItemWidth = 35;
                        // Each switch targets /Group/Change/ with the row's ProgramPermissionId
                        // and this group's id.
                        item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                            , "/Group/Change/?ProgramPermissionId=[ProgramPermissionId]&GroupId=" + group.GroupId.ToString());
                        item.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
                    }
                    // Row save button; its URL carries Index and ProgramPermissionId, the two
                    // values PolicySave needs.
                    item = advItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Link);
                    item.Title = new AdvObjectPart(User.Title(Titles.Ruler));
                    item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/save.png"));
                    item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                        , "/save/?Index=[_index]&ProgramPermissionId=[ProgramPermissionId]");
                    item.AddAttribute(ItemAttribute.ResultId, "divSave_[_Index]");
                    item.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
                    item.ItemWidth = 35;
                    // Delete is offered only when the current access allows deleting.
                    if (RunOption.Access.CanDelete == true)
                    {
                        item = advItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Default);
                        item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                        item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl, "/delete/?ProgramPermissionId=[ProgramPermissionId]");
                        item.AddAttribute(ItemAttribute.ResultId, "divSave_[_index]");
                        item.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
                        item.ItemWidth = 35;
                    }
                    // The detail link is shown only to admin-group users.
                    if (User.IsAdminGroup)
                    {
                        item = advItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Default);
                        item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/detail.png"));
                        item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl, "/detail/?ProgramPermissionId=[ProgramPermissionId]");
                        item.AddAttribute(ItemAttribute.Disable, Ultra_Type.ReadOnly.ToString());
                        item.ItemWidth = 35;
                    }
                    {
                        item = advItem.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Default);
                        item.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/refresh.png"));
                        item.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl, "/refresh/?ProgramPermissionId=[ProgramPermissionId]");
                        item.AddAttribute(ItemAttribute.ResultId, "divSave_[_index]");
                        item.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
                        item.ItemWidth = 35;
                    }
                    // Two hidden divs per row: one holds the row's Rules value, the other is the
                    // target named by the ResultId of the row buttons.
                    item = advItem.Items.Add("divRules_[_Index]", ComponentType.Div);
                    item.Value = new ActionResult("[Rules]");
                    item.Class.Append("sp-none");
                    item = advItem.Items.Add("divSave_[_index]", ComponentType.Div);
                    item.Class.Append("sp-none");
                    return ElementCompiler.Compile(User, RunOption, advItem, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // Reached only when the program has no permission rows.
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Permission), User.Message(Messages.EmptyList), "", "", "");
        }
    }
    /// <summary>
    /// Per-user view. Without a UserId it shows a user picker that returns to /User/. With one, it
    /// lists the program's permissions with the users recorded for each, plus one switch tied to
    /// that user.
    /// </summary>
    private static ActionResult PolicySummaryUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail.IsNullOrEmpty("UserId"))
        { return Platform.SelectUser(User, RunOption, UltraUrl.Combine(ManagePolicy.BaseUrl, "/User/"), BaseDetail.GetList()); }
        int UserId;
        // A UserId that is not a number, or that names no user, ends with the InvalidUser note.
        if (int.TryParse(BaseDetail["UserId"].ToString(), out UserId))
        {
            UserInfo userm = UserHandler.Get(User, RunOption, UserId);
            if (userm != null)
            {
                using (AdvData data = ProgramPermissionHandler.Loads(User, RunOption, ManagePolicy.SelectedProgramId(User, RunOption, BaseDetail)))
                {
                    if (data.Count > 0)
                    {
                        foreach (AdvDataRow row in data)
                        {
                            // Rows lacking ProgramPermissionId get no Users column.
                            if (row["ProgramPermissionId"] != null)
                            {
                                // Users holds the label list from PermissionUsers, or the
                                // EmptyPermission title when none are recorded.
                                row.Add("Users", ManagePolicy.PermissionUsers(User, RunOption, row["ProgramPermissionId"].ToString()));
                            }
                        }
                        using (AdvObjectItems accessItems = new AdvObjectItems())
                        {
                            AdvObjectItem advitem = accessItems.Add("Row", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.Count));
                            advitem.Value = new ActionResult("[inc(_Index)]");
                            advitem.ItemWidth = 35;
                            advitem = accessItems.Add("Item", ComponentType.Button, HtmlButtonType.Default);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.Item));
                            advitem.ItemWidth = 35;
                            advitem.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                                , "/Item/?ProgramPermissionId=[ProgramPermissionId]");
                            advitem.AddAttribute(ItemAttribute.Disable, Ultra_Type.ReadOnly.ToString());
                            advitem = accessItems.Add("SetTitle", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.SetTitle));
                            advitem.ItemWidth = 100;
                            advitem = accessItems.Add("PermissionTitle", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.PermissionTitle));
                            advitem.ItemWidth = 250;
                            advitem = accessItems.Add("PermissionNote", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.PermissionNote));
                            advitem.ItemWidth = 150;
                            // A single Permission switch targeting /user/Change/ with the row's
                            // permission id and the chosen UserId. The switch style is passed as
                            // the ValueType attribute here, not through the Add overload.
                            advitem = accessItems.Add("Permission", ComponentType.CheckValue);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.Permission));
                            advitem.ItemWidth = 35;
                            advitem.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                                , "/user/Change/?ProgramPermissionId=[ProgramPermissionId]&UserId=" + UserId.ToString());
                            advitem.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
                            advitem.AddAttribute(ItemAttribute.ValueType, HtmlCheckBoxType.Swicth.ToString());
                            advitem.ItemMode = InputMode.ReadWrite;
                            using (AdvObjectItem advItem = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                advItem.Items = accessItems;
                                advItem.Data = data;
                                return ElementCompiler.Compile(User, RunOption, advItem, RunOption.DrawOption, BaseDetail.GetList());
                            }
                        }
                    }
                    return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Permission), User.Message(Messages.EmptyList), "", "", "");
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Permission), User.Message(Messages.InvalidUser), "", "", "");
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Permission), User.Message(Messages.InvalidUser), "", "", "");
        }
    }
    /// <summary>
    /// Returns the admin-chosen ProgramId from BaseDetail, or the user's own program otherwise.
    /// </summary>
    private static int SelectedProgramId(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int programId = User.Program(RunOption).ProgramId;
        int parsed;
        // Unlike Draw, a ProgramId that does not parse leaves the user's own program in place
        // instead of 0.
        if (User.IsAdminGroup && BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out parsed))
        {
            programId = parsed;
        }
        return programId;
    }
    /// <summary>
    /// Renders the users recorded for one permission as a run of label elements, each name
    /// HTML-encoded and followed by "()". With no rows it returns the EmptyPermission title
    /// instead.
    /// </summary>
    private static ActionResult PermissionUsers(AdvUser User, RunOption RunOption, string ProgramPermissionId)
    {
        using (AdvData data = UserPolicyHandler.Loads(User, RunOption, ProgramPermissionId))
        {
            if (data.Empty() == false)
            {
                ActionResult result = new ActionResult(ResultType.Successful);
                while (data.Read())
                {
                    // HtmlEncode keeps a name holding < or & from being read as markup. A null
                    // UserName gives an empty label, since concatenating null adds nothing.
                    result.Append("<label ultra-action=\"\">" + WebUtility.HtmlEncode(data["UserName"]?.ToString()) + "()</label>");
                }
                return result;
            }
            else
            {
                return new ActionResult(User.Title(Titles.EmptyPermission));
            }
        }
    }
    /// <summary>
    /// Saves one grid row. For every group of the current business, it writes a UserPolicy for the
    /// posted ProgramPermissionId, with the group id in UserId and CanUse taken from that group's
    /// switch field.
    /// </summary>
    private static ActionResult PolicySave(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Index is required; without it the request is logged as JSON and a warning is returned.
        if (BaseDetail["Index"] != null)
        {
            UserGroups groups = User.Business(RunOption).Groups;
            SqlResults result = new SqlResults();
            foreach (var item in groups)
            {
                int value;
                // The id is parsed again for each group. When it is missing or not a number,
                // nothing is saved for any group.
                if (BaseDetail["ProgramPermissionId"] != null && int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out value))
                {
                    using (UserPolicy policy = new UserPolicy())
                    {
                        policy.ProgramPermissionId = value;
                        policy.UserId = (int)item.GroupId;
                        // CanUse is set only when the switch field was posted; otherwise the
                        // policy keeps the value a new UserPolicy starts with.
                        if (BaseDetail[item.GroupName + "_" + BaseDetail["Index"]] != null)
                        {
                            policy.CanUse = Code.CheckBoolean(BaseDetail[item.GroupName + "_" + BaseDetail["Index"]].ToString());
                        }
                        // Each save result is kept under the group id, and the combined ResultType
                        // picks which notice is shown.
                        result.Add(item.GroupId.ToString(), UserPolicyHandler.Save(User, RunOption, policy));
                    }
                }
            }
            if (result.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(User, LogType.Update, Titles.UpdateStatus, Messages.SuccessfulUpdate);
            }
            else if (User.IsAdminGroup == true)
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.UnSuccessfulSave, result.Note);
            }
            else
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.UnSuccessfulSave);
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InvalidValue, Titles.Permission, Messages.InvalidSystemConfig, RunOption.SaveToJson(User, BaseDetail.GetList()));
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.UnSuccessfulSave);
        }
    }
    /// <summary>
    /// Shows the grid for a single permission, loaded by its id; a missing id or an id with no row
    /// is logged and answered with a note.
    /// </summary>
    private static ActionResult PolicyDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail.IsNullOrEmpty("ProgramPermissionId"))
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InvalidValue, Titles.Permission, Messages.InvalidSystemConfig, RunOption.SaveToJson(User, BaseDetail));
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidValue, Titles.Permission, Messages.InvalidSystemConfig, new Enum[] { Suggestions.TryAgain }, "", "");
        }
        else
        {
            // Convert.ToInt32 throws FormatException on text that is not a whole number, so a
            // non-numeric id never reaches the notes below.
            int id = Convert.ToInt32(BaseDetail["ProgramPermissionId"].ToString());
            using (AdvData data = ProgramPermissionHandler.Load(User, RunOption, id))
            {
                if (data.Empty() == false)
                {
                    using (AdvObjectItem advItem = new AdvObjectItem("Page", ComponentType.Panel))
                    {
                        advItem.Items = new AdvObjectItems();
                        AdvObjectItem item = advItem.Items.Add("Grid", ComponentType.Grid);
                        using (AdvObjectItems advitems = new AdvObjectItems())
                        {
                            item.Items = advitems;
                            item.Data = data;
                            AdvObjectItem advitem = advitems.Add("Row", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.Count));
                            advitem.Value = new ActionResult("[inc(_Index)]");
                            advitem.ItemWidth = 35;
                            advitem = advitems.Add("Item", ComponentType.Button, HtmlButtonType.Default);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.Item));
                            advitem.ItemWidth = 35;
                            advitem.Action = User.CreateUrl(RunOption, ManagePolicy.BaseUrl
                                , "/Item/?ProgramPermissionId=[ProgramPermissionId]");
                            advitem.AddAttribute(ItemAttribute.Disable, Ultra_Type.ReadOnly.ToString());
                            advitem = advitems.Add("SetTitle", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.SetTitle));
                            advitem.ItemWidth = 100;
                            advitem = advitems.Add("PermissionTitle", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.PermissionTitle));
                            advitem.ItemWidth = 250;
                            advitem = advitems.Add("PermissionNote", ComponentType.Cell);
                            advitem.Title = new AdvObjectPart(User.Title(Titles.PermissionNote));
                            advitem.ItemWidth = 150;
                            return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                }
                else
                {
                    // An id that loads no row is logged together with the request and answered
                    // with EmptyList.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.InvalidValue, Titles.Permission, Messages.EmptyList, RunOption.SaveToJson(User, BaseDetail));
                    return UltraPage.ShowNote(User, RunOption, ResultType.InvalidValue, Titles.Permission, Messages.EmptyList, new Enum[] { Suggestions.TryAgain }, "", "");
                }
            }
        }
    }
}
