
/*
 * Manages which application roles belong to a user group, under the group-role admin address. Draw
 * routes by action type: list, insert and save need no id, while edit and delete require
 * UserRoleId to parse as an int. Insert and edit both render FormRole, insert from the posted
 * details and edit from the stored record, and the form posts to /save/. After a successful save
 * or delete, each initialized business that has groups re-runs InitialRole for this group. The
 * returned script then closes the dialog and reloads the list for the same GroupId.
 */
namespace SmartPortal.Businesses
{
    public static class ManageGroupRole
    {
        /// <summary>
        /// Root address: the edit, delete, insert and save segments are appended to it, and the
        /// list is reopened at it with a GroupId query.
        /// </summary>
        private static string BaseUrl = "/admin/group/role/";

        internal static ActionResult Draw(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            int iUserRoleId;

            // An empty action shows the list; insert and save take their input from the posted
            // details and are dispatched before any id check.
            var sActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (sActionType)
            {
                case "":
                    return ShowRole(User, RunOption, Group, BaseDetail);

                case "insert":
                    return InsertRole(User, RunOption, Group, BaseDetail);

                case "save":
                    return SaveRole(User, RunOption, Group, BaseDetail);

                default:
                    break;
            }

            // Edit and delete are resolved only after UserRoleId is present and parses; a delete
            // request without UserRoleId logs a ParameterMismatch warning and returns that message
            // instead of deleting.
            if (BaseDetail["UserRoleId"] == null || !int.TryParse(BaseDetail["UserRoleId"].ToString(), out iUserRoleId))
            {
                Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterMismatch, Titles.Id, Messages.IdParameterMismatch, AdvColumnNames.UserRoleId);
                return new ActionResult(User.Message(Messages.IdParameterMismatch));
            }

            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return EditRole(User, RunOption, Group, iUserRoleId);

                case "delete":
                    return DeleteRole(User, RunOption, Group, iUserRoleId);

                default:
                    break;
            }
            // Any other action type that comes with a valid id ends in the access message.
            return new ActionResult(User.Message(Messages.Access));
        }

        private static ActionResult ShowRole(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            using AdvObjectItem Page = new AdvObjectItem(Direction.Page, ComponentType.Form);
            Page.Items = new AdvObjectItems();

            AdvObjectItem Grid = Page.Items.Add(Direction.Grid, ComponentType.ConsoleGrid);
            Grid.Items = new AdvObjectItems();
            // Rows are loaded by the group's id, cast to int.
            Grid.Data = UserRoleHandler.Loads(User, RunOption, (int)Group.GroupId);

            AdvObjectItem Row = Grid.Items.Add(Direction.Row, ComponentType.ConsoleGridRow);
            Row.Title = new AdvObjectPart(User.Title(Titles.Radif));
            // The row-number column shows a template expression rather than a data field.
            Row.Value = new ActionResult("[inc(_Index)]");

            AdvObjectItem RoleName = Grid.Items.Add(AdvColumnNames.RoleName, ComponentType.ConsoleGridRow);
            RoleName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem RoleTitle = Grid.Items.Add(AdvColumnNames.RoleTitle, ComponentType.ConsoleGridRow);
            RoleTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            AdvObjectItem RoleNote = Grid.Items.Add(AdvColumnNames.RoleNote, ComponentType.ConsoleGridRow);
            RoleNote.Title = new AdvObjectPart(User.Title(Titles.Note));

            AdvObjectItem Edit = Grid.Items.Add(Direction.Edit, ComponentType.ConsoleButton, HtmlButtonType.Button);
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // [UserRoleId] and [GroupId] stay literal in the URL, so each row's link points at its
            // own record only if the grid data has columns by those names; the edit and delete
            // buttons are gated by the Edit and Delete roles.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, $"/edit/?{AdvColumnNames.UserRoleId}=[UserRoleId]&{AdvColumnNames.GroupId}=[GroupId]");
            Edit.SetAccess(User, RunOption, AccessRole.Edit);

            Edit.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
            Edit.AddAttribute(ItemAttribute.Height, 0.8);
            Edit.AddAttribute(ItemAttribute.Width, 0.3);

            AdvObjectItem Delete = Grid.Items.Add(Direction.Delete, ComponentType.ConsoleButton, HtmlButtonType.Button);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, $"/delete/?{AdvColumnNames.UserRoleId}=[UserRoleId]&{AdvColumnNames.GroupId}=[GroupId]");
            Delete.SetAccess(User, RunOption, AccessRole.Delete);

            Delete.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
            Delete.AddAttribute(ItemAttribute.Height, 0.8);
            Delete.AddAttribute(ItemAttribute.Width, 0.3);

            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The insert link appears only for users who hold the Insert role and carries the
            // current GroupId in its query.
            if (RunOption.CheckAccess(User, AccessRole.Insert))
            {
                linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
                linkBack.Action = User.CreateUrl(RunOption, BaseUrl, $"/insert/?GroupId={Group.GroupId}");
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Insert));
                linkBack.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                linkBack.SetAccess(User, RunOption, AccessRole.Insert);

                linkBack.AddAttribute(ItemAttribute.Size, Ultra_Type.Small);
                linkBack.AddAttribute(ItemAttribute.Height, 0.8);
                linkBack.AddAttribute(ItemAttribute.Width, 0.3);

            }

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manage), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), Direction.Role, "", "", "", Header, BaseDetail);
        }

        /// <summary>
        /// Builds the add and edit form with prefilled values from BaseDetail, which holds the
        /// posted request on insert and the stored record on edit. As a result, the hidden
        /// UserRoleId is empty for a new role and set for an existing one.
        /// </summary>
        private static ActionResult FormRole(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            using AdvObjectItem Form = new AdvObjectItem(Direction.Page, ComponentType.Form);
            Form.Items = new AdvObjectItems();

            AdvObjectItem Inputs = Form.Items.Add(Direction.Form, ComponentType.InputList);
            Inputs.Items = new AdvObjectItems();

            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Inputs.Class.Append(PlatformClass.FormDefault);


            AdvObjectItem UserRoleId = Inputs.Items.Add(AdvColumnNames.UserRoleId, ComponentType.InputHidden);
            if (BaseDetail[AdvColumnNames.UserRoleId] != null)
                UserRoleId.Value = new ActionResult(BaseDetail[AdvColumnNames.UserRoleId].ToString());

            AdvObjectItem GroupId = Inputs.Items.Add(AdvColumnNames.GroupId, ComponentType.InputHidden);
            // The group id always comes from the Group argument, never from the posted details.
            GroupId.Value = new ActionResult(Group.GroupId.ToString());

            AdvObjectItem ApplicationRoleId = Inputs.Items.Add(AdvColumnNames.ApplicationRoleId, ComponentType.InputDropDown);
            ApplicationRoleId.Title = new AdvObjectPart(User.Title(Titles.ApplicationRole));
            // The choices are the application's roles as data; a posted or stored
            // ApplicationRoleId preselects the matching option.
            ApplicationRoleId.Data = Application.ApplicationInfo.Roles.ToData(User, RunOption);
            // The option value comes from the ApplicationRoleId column and the shown text from the
            // RoleName column.
            ApplicationRoleId.AddAttribute(ItemAttribute.DataTextField, "RoleName");
            ApplicationRoleId.AddAttribute(ItemAttribute.DataValueField, AdvColumnNames.ApplicationRoleId);

            if (BaseDetail[AdvColumnNames.ApplicationRoleId] != null)
                ApplicationRoleId.Value = new ActionResult(BaseDetail[AdvColumnNames.ApplicationRoleId].ToString());

            AdvObjectItem Save = Inputs.Items.Add(Direction.Save, ComponentType.ConsoleButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            // The submit posts to /save/, and its response is aimed at the SaveMessage element
            // added below.
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append(PlatformClass.ConsoleButton);
            Save.AddAttribute(ItemAttribute.Size, Ultra_Type.NormalH);
            Save.AddAttribute(ItemAttribute.Target, Direction.SaveMessage);

            AdvObjectItem SaveMessage = Inputs.Items.Add(Direction.SaveMessage, ComponentType.Form);

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }

        /// <summary>
        /// Shows the form for a new role with the posted details as initial values; back returns to
        /// the list for the same GroupId.
        /// </summary>
        private static ActionResult InsertRole(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, BaseUrl, $"?GroupId={Group.GroupId}");
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manage), FormRole(User, RunOption, Group, BaseDetail), Direction.Role, "", "", "", Header, BaseDetail);
        }

        /// <summary>
        /// Loads one role link by id; an empty result shows an error page with a return suggestion
        /// instead of the form.
        /// </summary>
        private static ActionResult EditRole(AdvUser User, RunOption RunOption, UserGroup Group, int UserRoleId)
        {
            using AdvData data = UserRoleHandler.Load(User, RunOption, UserRoleId);
            if (data.Empty())
            {
                return UltraPage.ShowError(User, RunOption, Messages.EmptyData, "", Suggestions.Return);
            }

            using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
            Header.Items = new AdvObjectItems();

            AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
            linkBack.Action = User.CreateUrl(RunOption, BaseUrl, $"?GroupId={Group.GroupId}");
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The record is read into Parameters to fill the form, while ShowPage gets an empty
            // Parameters rather than the request's details. The whole call runs before the using
            // disposes data.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Manage), FormRole(User, RunOption, Group, new Parameters(data.ToDetailByRead())), Direction.Role, "", "", "", Header, new Parameters());
        }

        /// <summary>
        /// Builds a UserRole from the posted fields and saves it; on failure, the SQL result is
        /// shown as an error notice under the Edit title.
        /// </summary>
        private static ActionResult SaveRole(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            using (UserRole item = new UserRole(BaseDetail.GetList()))
            {
                using var sqlResult = UserRoleHandler.Save(User, RunOption, item);

                if (sqlResult.ResultType == ResultType.Success)
                {
                    // Each business that is initialized and has groups rebuilds the roles for this
                    // group; a missing group entry is skipped, and the out message from
                    // InitialRole is discarded.
                    foreach (var business in Application.Businesses)
                    {
                        if (business.IsInitial && business.Groups != null)
                        {
                            // The group lookup is keyed by the group id.
                            var group = business.Groups[(int)Group.GroupId];
                            if (group != null)
                            {
                                ActionMessage outMessage;
                                group.InitialRole(User, RunOption, out outMessage);
                            }
                        }
                    }
                    // The returned script runs in order: a success notice, then closing the
                    // dialog, then reloading the list page for this GroupId.
                    return 
                        JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.Save), "")
                        .Append(JavaScript.CloseDialog("-1"))
                        .Append(JavaScript.ShowPage(BaseUrl + "/?GroupId=" + Group.GroupId, ""));
                }
                else
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Edit, sqlResult);
            }
        }

        /// <summary>
        /// Deletes by UserRoleId and, on success, rebuilds group roles the same way SaveRole does,
        /// then closes the dialog and reloads the list without a notice; on failure, it shows the
        /// SQL result under the Edit title.
        /// </summary>
        private static ActionResult DeleteRole(AdvUser User, RunOption RunOption, UserGroup Group, int UserRoleId)
        {
            using var sqlResult = UserRoleHandler.Delete(User, RunOption, UserRoleId);
            if (sqlResult.ResultType == ResultType.Success)
            {
                foreach (var business in Application.Businesses)
                {
                    if (business.IsInitial && business.Groups != null)
                    {
                        // The group lookup is keyed by the group id.
                        var group = business.Groups[(int)Group.GroupId];
                        if (group != null)
                        {
                            ActionMessage outMessage;
                            group.InitialRole(User, RunOption, out outMessage);
                        }
                    }
                }
                return JavaScript.CloseDialog("-1")
                    .Append(JavaScript.ShowPage(BaseUrl + "/?GroupId=" + Group.GroupId, ""));
            }
            else
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Edit, sqlResult);
        }
    }
}
