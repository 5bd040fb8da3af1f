/*
 * Serves the admin pages for user groups that sit under one base path. Initial registers Draw as
 * the handler, and Draw picks a sub-page from the action string that Code.GetActionType returns
 * for the request. The list, insert, edit, delete and save pages are built here. Any other action
 * needs a numeric GroupId: the group is loaded first, then handed to the member page or to the
 * separate summary, role, start, restrict and menu classes. Each page is a tree of AdvObjectItem
 * components that ElementCompiler turns into output, wrapped by UltraPage.ShowPage with a toolbar
 * that holds a Back link. A successful save or confirmed delete answers with JavaScript notices
 * and rebuilds the business's cached group list through InitialGroups, so later pages see the
 * change.
 */
namespace SmartPortal;

using System;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using static Code;

/// <summary>
/// Stateless apart from BaseUrl. Every entry point takes the same user, run option and request
/// parameters and returns an ActionResult for the platform to render.
/// </summary>
static class ManageGroup
{
    /// <summary>
    /// Passed to Code.GetActionType when routing, and used as the prefix of every link built here.
    /// Changing it moves the list page and all of its sub-page links together.
    /// </summary>
    static string BaseUrl = "/admin/group/";
    /// <summary>
    /// Registers ManageGroup under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // The entry is registered with View, Edit, Save and Delete action types, requires a
        // logged-in user and renders in the admin theme. The returned item is then given its title
        // key, an empty text help entry and the user category.
        ActionItem itm = Application.Add("platform.ManageGroup", "ManageGroup", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/group.png");
        itm.ActTitle = new AdvObjectPart("language.ManageGroup");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.USER;
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action string is derived from the request list relative to BaseUrl. An empty string
        // means the bare base path, which shows the group grid.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return ManageGroup.ShowGroup(User, RunOption, BaseDetail);
            case "insert":
                return ManageGroup.InsertGroup(User, RunOption, BaseDetail);
            case "edit":
                return ManageGroup.EditGroup(User, RunOption, BaseDetail);
            case "delete":
                return ManageGroup.DeleteGroup(User, RunOption, BaseDetail);
            case "save":
                return ManageGroup.SaveGroup(User, RunOption, BaseDetail);
            case "initial":
                return ManageGroup.InitialGroup(User, RunOption, BaseDetail);
            // Any action not matched above is treated as a page for one group, so a GroupId
            // parameter that parses as an int is required first. If it is missing or not numeric,
            // a prolog entry is written and only the message text is returned, without a full
            // page.
            default:
                if (BaseDetail["GroupId"] == null || !int.TryParse(BaseDetail["GroupId"].ToString(), out int GroupId))
                {
                    Application.ShowProlog(User, RunOption, LogType.ERROR, ResultType.InvalidParameter, Titles.USER_GROUP, Messages.INVALID_USER_ID, "UserId");
                    return new ActionResult(User.Message(Messages.INVALID_USER_ID));
                }

                // The loaded group is disposed when the chosen sub-page returns, so sub-pages must
                // finish with it before they return.
                using (UserGroup UserGroup = GroupHandler.Load(User, RunOption, (long)GroupId))
                {
                    if (UserGroup != null)
                    {
                        // The same action string is read again to choose the group sub-page. A
                        // name with no matching case gets the invalid-method message, even though
                        // the group exists.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageGroup.BaseUrl))
                        {
                            case "member":
                                // The member page receives the numeric id rather than the loaded
                                // object and looks the group up again in the business's cached
                                // group list.
                                return ManageGroup.ShowGroupMember(User, RunOption, GroupId, BaseDetail);
                            case "summary":
                                return ManageGroupSummary.Draw(User, RunOption, UserGroup, BaseDetail);
                            case "role":
                                return ManageGroupRole.Draw(User, RunOption, UserGroup, BaseDetail);
                            case "start":
                                // The start page also receives only the id, unlike the summary,
                                // role, restrict and menu pages, which get the loaded UserGroup.
                                return ManageGroupStart.Draw(User, RunOption, GroupId, BaseDetail);
                            case "restrict":
                                return ManageGroupRestrict.Draw(User, RunOption, UserGroup, BaseDetail);
                            case "menu":
                                return ManageGroupMenu.Draw(User, RunOption, UserGroup, BaseDetail);
                            default:
                                return new ActionResult(User.Message(Messages.MSG_INVALID_METHOD));
                        }
                    }
                    else
                    {
                        // The log note appends the id to the localized message, for example
                        // "<message>:42", so a failed lookup can be traced to the requested id.
                        Application.Savelog(User, RunOption, LogType.ERROR, ResultType.InvalidParameter, Titles.USER_GROUP, Messages.INVALID_GROUP, "" + User.Message(Messages.INVALID_GROUP) + ":" + GroupId.ToString());
                        return UltraPage.ShowError(User, RunOption, Messages.ERROR_NOT_FOUND, User.Message(Messages.INVALID_GROUP), new System.Enum[] { Suggestions.CHECK });
                    }
                }
        }
    }
    private static ActionResult ShowGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // 0 stands for the top level of the group tree. int.TryParse writes 0 on failure, so
        // "ParentId=abc" shows the top level, the same as leaving the parameter out.
        int GroupParentID = 0;
        if (!BaseDetail.IsNullOrEmpty("ParentId"))
            int.TryParse(BaseDetail["ParentId"].ToString(), out GroupParentID);

        using (AdvObjectItem AdvObject = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            // Caps the grid at the application-wide row count.
            AdvObject.AddAttribute(ItemAttribute.RowCount, Application.MaxRowCount);
            AdvObject.Items = new AdvObjectItems();
            // Loads the child groups of GroupParentID into the grid's data. The reference is kept
            // so the finally block can dispose it after the page has been compiled.
            AdvData AdvData = AdvObject.Data = User.Business(RunOption).Groups.ToData(User, RunOption, GroupParentID, false);
            try
            {
                // Row Number
                AdvObjectItem AdvObjectItem = AdvObject.Items.Add("Row", ComponentType.None);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.ROW_NUMBER));
                // A bracketed expression that the grid compiler evaluates for each row, giving the
                // running row number shown in the first column.
                AdvObjectItem.Value = new ActionResult("[inc(_Index)]");
                AdvObjectItem.ItemWidth = 35;

                // Group Status
                AdvObjectItem = AdvObject.Items.Add("GroupActive", ComponentType.CheckBox);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.STATUS));
                AdvObjectItem.ItemWidth = 35;

                // Group Summary
                AdvObjectItem = AdvObject.Items.Add("Summary", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemMinWidth = 35;
                AdvObjectItem.ItemWidth = 35;
                // Bracketed tokens in these action URLs stand for values of the current row, so
                // every button links to the group on its own row.
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/summary/?groupId=[groupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.GROUP_SUMMARY));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Summary.png");

                // Group Title
                AdvObjectItem = AdvObject.Items.Add("GroupTitle", ComponentType.None);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.GROUP_TITLE));
                AdvObjectItem.ItemWidth = 200;

                // Group Name
                AdvObjectItem = AdvObject.Items.Add("GroupName", ComponentType.None);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.USER_NAME));
                AdvObjectItem.ItemWidth = 200;

                // Group Class
                AdvObjectItem = AdvObject.Items.Add("GroupClass", ComponentType.None);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.CLASS));
                AdvObjectItem.ItemWidth = 75;

                // Group Role
                AdvObjectItem = AdvObject.Items.Add("GroupRoles", ComponentType.None);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.USER_ROLES));
                AdvObjectItem.ItemWidth = 75;

                // Button Detail
                AdvObjectItem = AdvObject.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                // Reloads this same list with the row's GroupId as ParentId. The grid walks the
                // group tree one level per click.
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/?ParentId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.VIEW));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                // Button Edit
                AdvObjectItem = AdvObject.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/edit/?groupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.EDIT_));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/edit.png");
                // Hides or disables the edit button for users without WRITE access. EditGroup
                // applies the same WRITE check on the server side.
                AdvObjectItem.SetAccess(User, RunOption, AccessRole.WRITE);

                // Button Group Restrict
                AdvObjectItem = AdvObject.Items.Add("Restrict", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/Restrict/?groupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.RESTRICT_));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Restrict.png");

                // Button Rule
                AdvObjectItem = AdvObject.Items.Add("Rule", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/Rule/?groupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.RULE));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Rule.png");

                // Button Menu
                AdvObjectItem = AdvObject.Items.Add("menu", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/menu/?GroupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.MENU));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/menu.png");

                // Button Dashboard
                AdvObjectItem = AdvObject.Items.Add("dashboard", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/dashboard/?GroupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.DASHBOARD));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/dashboard.png");

                // Button Member
                AdvObjectItem = AdvObject.Items.Add("Member", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/member/?GroupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.MEMBER));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Member.png");

                // Button Group Role
                AdvObjectItem = AdvObject.Items.Add("Role", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/Role/?GroupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.USER_ROLES));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Role.png");

                // Button Start
                AdvObjectItem = AdvObject.Items.Add("Start", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/Start/?groupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.START));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Start.png");

                // Button Delete
                AdvObjectItem = AdvObject.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.ItemWidth = 35;
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/delete/?groupId=[GroupId]");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.DELETE_));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                // The delete button is limited to ADMIN, the same role DeleteGroup requires before
                // doing anything.
                AdvObjectItem.SetAccess(User, RunOption, AccessRole.ADMIN);
                AdvObjectItem.AddAttribute(ItemAttribute.HelpType, Ultra_Type.Page);
                AdvObjectItem.AddAttribute(ItemAttribute.ColumnsCount, 0.5);
                AdvObjectItem.AddAttribute(ItemAttribute.SectionsCount, 0.5);

                // The toolbar is compiled separately from the grid and passed to ShowPage as the
                // page-links area.
                using (AdvObjectItem _AdvObject = new AdvObjectItem("PageLinks", ComponentType.AdvToolBar))
                {
                    _AdvObject.Items = new AdvObjectItems();

                    // Back to Top Menu
                    if (GroupParentID != 0)
                    {
                        AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                        AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                        AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                        AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }
                    else
                    {
                        AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                        AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/user/");
                        AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                        AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }

                    // Insert Page Link
                    if (RunOption.CheckAccess(User, AccessRole.READ))
                    {
                        AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                        AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/insert/?ParentId=" + GroupParentID.ToString());
                        AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.INSERT_));
                        AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                    }
                    // Compiles the grid against the request list and wraps it in the page. The
                    // return happens inside both using blocks, so the toolbar and grid are
                    // disposed only after ShowPage has returned, and the finally block then
                    // disposes the data.
                    return UltraPage.ShowPage(User, RunOption, ManageGroup.BaseUrl, User.Title(Titles.USER_GRID_TEXT), ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, BaseDetail.GetList()), "User", "", "", "", _AdvObject, BaseDetail);
                }
            }
            finally
            {
                AdvData?.Dispose();
            }
        }
    }
    /// <summary>
    /// Builds the form used by both insert and edit, filling every field from the given group. The
    /// hidden GroupId is sent back on submit, and SaveGroup uses it to choose between insert and
    /// update access.
    /// </summary>
    private static ActionResult GroupForm(AdvUser User, RunOption RunOption, UserGroup UserGroup)
    {
        using (AdvObjectItem AdvObject = new AdvObjectItem("Page", ComponentType.Page))
        {
            AdvObject.Items = new AdvObjectItems();
            AdvObjectItem AdvObjectItem1 = AdvObject.Items.Add("Form", ComponentType.Form);
            AdvObjectItem1.Items = new AdvObjectItems();
            // The form posts back to the base path. Its field names become the keys of the posted
            // list that SaveGroup passes to the UserGroup constructor, so renaming a field here
            // changes what gets saved.
            AdvObjectItem1.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl);
            AdvObjectItem1.Class.Append(PlatformClass.AdvPlatform4);
            AdvObjectItem AdvObjectItem = AdvObjectItem1.Items.Add("GroupId", ComponentType.Hidden);
            AdvObjectItem.Value = new ActionResult(UserGroup.GroupId.ToString());
            AdvObjectItem = AdvObjectItem1.Items.Add("GroupActive", ComponentType.CheckBox);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.STATUS));
            AdvObjectItem.Value = new ActionResult(UserGroup.GroupActive.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.GridColumn, 12);
            AdvObjectItem = AdvObjectItem1.Items.Add("GroupClass", ComponentType.ComboBox);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.CLASS));
            // Offers the application classes. The combo shows ClassTitle and submits
            // ApplicationClassId.
            AdvObjectItem.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            AdvObjectItem.AddAttribute(ItemAttribute.ComboTitle, "ClassTitle");
            AdvObjectItem.AddAttribute(ItemAttribute.ComboValue, "ApplicationClassId");
            // A group without a class leaves the combo with no selected value.
            if (UserGroup.GroupClass != null)
                AdvObjectItem.Value = new ActionResult(UserGroup.GroupClass.ApplicationClassId.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.GridColumn, 6);
            AdvObjectItem = AdvObjectItem1.Items.Add("ParentId", ComponentType.ComboBox);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.PARENT_ID));
            // Lists groups as candidate parents. The empty choice is configured with code "0", the
            // same value ShowGroup treats as the top level of the tree.
            AdvObjectItem.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            AdvObjectItem.AddAttribute(ItemAttribute.AllowEmpty, true);
            AdvObjectItem.AddAttribute(ItemAttribute.ComboEmpty, "");
            AdvObjectItem.AddAttribute(ItemAttribute.ComboCode, "0");
            AdvObjectItem.AddAttribute(ItemAttribute.ComboTitle, "GroupTitle");
            AdvObjectItem.AddAttribute(ItemAttribute.ComboValue, "GroupId");
            // ParentId is read through the UserBase cast, and its numeric value becomes the
            // selected combo entry.
            AdvObjectItem.Value = new ActionResult(((UserBase)UserGroup).ParentId.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.GridColumn, 6);
            AdvObjectItem = AdvObjectItem1.Items.Add("GroupName", ComponentType.TextEdit);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.GROUP_NAME));
            AdvObjectItem.Value = new ActionResult(UserGroup.GroupName);
            // The name is required and limited to 50 characters.
            AdvObjectItem.ItemIsRequired = true;
            AdvObjectItem.ItemMaxLength = 50;
            AdvObjectItem.Class.Append("sp-html");
            AdvObjectItem.AddAttribute(ItemAttribute.GridColumn, 6);
            AdvObjectItem = AdvObjectItem1.Items.Add("GroupTitle", ComponentType.TextEdit);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.USER_NAME));
            AdvObjectItem.Value = new ActionResult(UserGroup.GroupTitle);
            AdvObjectItem.AddAttribute(ItemAttribute.GridColumn, 6);
            AdvObjectItem = AdvObjectItem1.Items.Add("UserNote", ComponentType.TextEdit);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.USER_NOTE));
            AdvObjectItem.Value = new ActionResult(UserGroup.GroupNote);
            AdvObjectItem = AdvObjectItem1.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // The submit action "/save/" makes Draw route the post to SaveGroup.
            AdvObjectItem.Action = new ActionResult("/save/");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.SAVE));
            AdvObjectItem.Class.Append(PlatformClass.SPButton);
            AdvObjectItem.Class.Append(PlatformClass.SPBtMD);
            AdvObjectItem.AddAttribute(ItemAttribute.HelpType, Ultra_Type.Edit);
            // Points the save response at the divMessage element added next, so notices from
            // SaveGroup appear inside the form.
            AdvObjectItem.AddAttribute(ItemAttribute.DivMessage, "divMessage");
            AdvObjectItem = AdvObjectItem1.Items.Add("divMessage", ComponentType.Page);
            AdvObjectItem.AddAttribute(ItemAttribute.DivisionType, HtmlDivisionType.Message.ToString());
            // Compiled with an empty JSON list, so no request values are merged in and every field
            // shows only what the UserGroup holds.
            return ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, (JsonList)new JsonObject());
        }
    }
    private static ActionResult InsertGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Opening the insert form needs only READ access. SaveGroup later requires CanInsert
        // before writing a new group.
        if (!RunOption.CheckAccess(User, AccessRole.READ))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ModelManageGroup, Titles.MANAGING_GROUP, Messages.ERROR2, ManageGroup.BaseUrl, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/insert/"), BaseDetail);
        // A fresh UserGroup supplies the blank form values and is disposed once the page has been
        // built.
        using (UserGroup GroupData = new UserGroup())
        {
            using (AdvObjectItem _AdvObject = new AdvObjectItem("PageLinks", ComponentType.AdvToolBar))
            {
                _AdvObject.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/insert/"), User.Title(Titles.INSERT_), ManageGroup.GroupForm(User, RunOption, GroupData), "EnterUserGroup", "", "", "", _AdvObject, BaseDetail);
            }
        }
    }
    private static ActionResult EditGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Editing requires WRITE access. Without it, ShowAccess reports ERROR15 for the /edit/
        // path.
        if (!RunOption.CheckAccess(User, AccessRole.WRITE))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ModelManageGroup, Titles.MANAGING_GROUP, Messages.ERROR15, ManageGroup.BaseUrl, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/edit/"), BaseDetail);

        ActionResult ActionResult = new ActionResult(ResultType.OK);
        // A missing GroupId and a non-numeric one both end in the same page-not-found note.
        if (BaseDetail.IsNullOrEmpty("GroupId"))
            return UltraPage.ShowNote(User, RunOption, ResultType.PageNotFound, Titles.USER_GROUP, Messages.INVALID_USER_ID, new System.Enum[] { Suggestions.LOGIN }, "", "");
        int GroupId;
        if (!int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId))
            return UltraPage.ShowNote(User, RunOption, ResultType.PageNotFound, Titles.USER_GROUP, Messages.INVALID_USER_ID, new System.Enum[] { Suggestions.LOGIN }, "", "");
        // Reads the raw record for the id. Only the first row is used and is converted into a
        // UserGroup that fills the form. If no row comes back, an error prolog naming the
        // requested id, such as "GroupId7", becomes the page body instead.
        using (AdvData RecordData = GroupHandler.GetData(User, RunOption, (long)GroupId))
        {
            if (RecordData.Read())
                ActionResult = ManageGroup.GroupForm(User, RunOption, new UserGroup(RecordData.RowToDetail()));
            else
                ActionResult = Application.ShowProlog(User, RunOption, LogType.ERROR, ResultType.InvalidParameter, "EditGroup", User.Message(Messages.GROUP_NOT_FOUND), "GroupId" + BaseDetail["GroupId"].ToString());
        }
        // The toolbar is built after the record reader is closed, so the data source is released
        // before the page is wrapped.
        using (AdvObjectItem _AdvObject = new AdvObjectItem("PageLinks", ComponentType.AdvToolBar))
        {
            _AdvObject.Items = new AdvObjectItems();
            AdvObjectItem AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
            AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/insert/"), User.Title(Titles.INSERT_), ActionResult, "EnterUserGroup", "", "", "", _AdvObject, BaseDetail);
        }
    }
    private static ActionResult DeleteGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Deleting requires ADMIN access. A caller without it gets an access-denied note, not the
        // ShowAccess page used by the other actions.
        if (!RunOption.CheckAccess(User, AccessRole.ADMIN))
            return UltraPage.ShowNote(User, RunOption, ResultType.AccessDenied, User.Title(Titles.NO_ACCESS), User.Message(Messages.NO_ACCESS), "", "", "");

        // Builds a filter that keeps rows of the caller's business or of business 0. With
        // BusinessId 5 it reads "and(BusinessId=5 or BusinessId = 0)". The same builder is passed
        // to the user count, the delete and the load below.
        System.Text.StringBuilder sb = new System.Text.StringBuilder("and(BusinessId=" + ((UserBase)User).BusinessId.ToString() + " or BusinessId = 0)");
        string groupId = BaseDetail["GroupId"].ToString();
        int count;
        // Check Users
        int.TryParse(UserHandler.GetUserCountFromUsers(User, RunOption, groupId, sb).Result.ToString(), out count);
        if (count > 0)
            return JavaScript.ShowNotice(LogType.ERROR, User.Title(Titles.DELETE), User.Message(Messages.EXIST_RELATED), "");

        // Check UserGroups
        int.TryParse(GroupHandler.GetUserCountFromUserGroups(User, RunOption, groupId, null).Result.ToString(), out count);
        if (count > 0)
        {
            Application.Savelog(User, RunOption, LogType.WARN, ResultType.InvalidParameter, "DeleteGroup", "Exist Related User", "Exist Related User");
            return JavaScript.ShowNotice(LogType.ERROR, User.Title(Titles.DELETE), "Exist Related User/Group", "");
        }

        // Deletion takes two requests. The first, without Confirm, falls through to the preview
        // below. Its button sends Confirm=True. Any other Confirm value cancels and redirects. The
        // relation checks run before this branch, so both the preview and the confirmed request
        // are refused while related rows exist.
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"].ToString() == "True")
            {
                UserHandler.Delete(User, RunOption, sb, groupId);
                // Rebuilds the cached group list so the grid no longer shows the deleted group.
                // The notice and a redirect script to the list are then returned together.
                User.Business(RunOption).InitialGroups(User, RunOption);
                return JavaScript.ShowNotice(LogType.INFO, User.Title(Titles.INFORMATION), User.Message(Messages.SUCCESSFUL_DELETE), "").Append(JavaScript.ShowPage(ManageGroup.BaseUrl, ""));
            }
            else
                return new ActionResult(User.Title(Titles.TASK_CANCELLED) + JavaScript.ShowPage(ManageGroup.BaseUrl, "")?.ToString());
        }
        // Loads the group under the same business filter to show what will be deleted. A null
        // result writes an error log entry and shows an empty-record note in place of the preview.
        using (UserGroup Detail = UserHandler.Load(User, RunOption, sb, groupId))
        {
            ActionResult ActionResult = new ActionResult(ResultType.OK);
            if (Detail != null)
            {
                using (AdvObjectItem _AdvObject = new AdvObjectItem("Page", ComponentType.ColumnBreakP))
                {
                    _AdvObject.Items = new AdvObjectItems();
                    _AdvObject.Class.Append("sp-p-flat");
                    AdvObjectItem AdvObjectItem = _AdvObject.Items.Add("ParentName", ComponentType.None);
                    AdvObjectItem.Value = new ActionResult(((UserBase)Detail).ParentName);
                    AdvObjectItem = _AdvObject.Items.Add("UserName", ComponentType.None);
                    AdvObjectItem.Value = new ActionResult(((UserBase)Detail).UserName.ToString());
                    AdvObjectItem = _AdvObject.Items.Add("FirstName", ComponentType.None);
                    AdvObjectItem.Value = new ActionResult(((UserInfo)Detail).FirstName.ToString());
                    AdvObjectItem = _AdvObject.Items.Add("LastName", ComponentType.None);
                    AdvObjectItem.Value = new ActionResult(((UserInfo)Detail).LastName.ToString());
                    AdvObjectItem = _AdvObject.Items.Add("UserNote", ComponentType.None);
                    AdvObjectItem.Value = new ActionResult(Detail.GroupNote);
                    AdvObjectItem AdvObjectItem1 = _AdvObject.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Normal);
                    AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.DELETE_));
                    AdvObjectItem1.Class.Append(PlatformClass.SPButton);
                    AdvObjectItem1.Class.Append(PlatformClass.SPBtDanger);
                    // The confirm URL carries the loaded group's own id, not the raw request
                    // value, so the second request targets the record that was previewed.
                    AdvObjectItem1.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl, "/delete/?Confirm=True&GroupId=" + Detail.GroupId.ToString());
                    AdvObjectItem1.AddAttribute(ItemAttribute.DivMessage, "divMessage");
                    AdvObjectItem1 = _AdvObject.Items.Add("DivMessage", ComponentType.Page);
                    // Compiled with no data row because every value above was set directly from
                    // the loaded detail.
                    ActionResult.Append(ElementCompiler.Compile(User, RunOption, _AdvObject, RunOption.DrawOption, (AdvDataRow)null, BaseDetail.GetList()));
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.ERROR, ResultType.InvalidParameter, "EditGroup", User.Message(Messages.GROUP_NOT_FOUND), "GroupId" + groupId);
                ActionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.AccessDenied, User.Title(Titles.USER_GROUP), User.Message(Messages.EMPTY_RECORD), "", "", ""));
            }
            using (AdvObjectItem _AdvObject = new AdvObjectItem("PageLinks", ComponentType.AdvToolBar))
            {
                _AdvObject.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/delete/"), User.Title(Titles.DELETE_), ActionResult, "DeleteGroup", "", "", "", _AdvObject, BaseDetail);
            }
        }
    }
    private static ActionResult SaveGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The group is built from the posted form list, so its GroupId comes from the hidden field
        // in GroupForm.
        using (UserGroup detail = new UserGroup((JsonList)BaseDetail.GetList()))
        {
            // A GroupId of zero or less counts as an insert and needs CanInsert, reported with
            // ERROR2. Any positive id counts as an edit and needs CanEdit, reported with ERROR15.
            // For example, a post with GroupId 0 is checked against CanInsert.
            if (!RunOption.CheckAccess(User, detail.GroupId <= 0 ? AccessRole.CanInsert : AccessRole.CanEdit))
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.ModelManageGroup, Titles.MANAGING_GROUP, detail.GroupId <= 0 ? Messages.ERROR2 : Messages.ERROR15, ManageGroup.BaseUrl, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/save/"), BaseDetail);
            SqlResult sqlResult = GroupHandler.Save(User, RunOption, detail);
            // Only an OK result refreshes the cached groups and redirects to the list. Any other
            // result shows the SqlResult note as a warning and leaves the form in place.
            if (((AdvResult)sqlResult).ResultType == ResultType.OK)
            {
                User.Business(RunOption).InitialGroups(User, RunOption);
                return JavaScript.ShowNotice(User, LogType.INFO, Titles.INFORMATION, Messages.SUCCESSFUL_SAVE, "", "").Append(JavaScript.ShowPage(ManageGroup.BaseUrl, ""));
            }
            return JavaScript.ShowNotice(LogType.WARN, User.Title(Titles.ERROR_NOTE), ((AdvResult)sqlResult).Note, "");
        }
    }

    private static ActionResult ShowGroupMember(AdvUser User, RunOption RunOption, int GroupId, Parameters BaseDetail)
    {
        // The group is taken from the business's cached group list by id, so a group missing from
        // that cache shows the not-found note even if Draw loaded it from the handler.
        using (UserGroup UserGroup = User.Business(RunOption).Groups[(long)GroupId])
        {
            ActionResult ActionResult = new ActionResult(ResultType.OK);
            if (UserGroup != null)
            {
                using (AdvObjectItem AdvObject = new AdvObjectItem("page", ComponentType.Page))
                {
                    AdvObject.Items = new AdvObjectItems();

                    AdvObjectItem AdvObjectItem = AdvObject.Items.Add("Header", ComponentType.Page);
                    AdvObjectItem.Class.Append("sp-header");
                    AdvObjectItem.Value = new ActionResult(UserGroup.GroupName);
                    AdvObjectItem AdvObjectItemR = AdvObject.Items.Add("portlet", ComponentType.Portlet);
                    AdvObjectItemR.Items = new AdvObjectItems();
                    AdvObjectItemR.Title = new AdvObjectPart(User.Title(Titles.USERS));

                    // Each section gets a data set and a single template row whose bracketed
                    // fields are filled for each record. This first section lists the users whose
                    // parent is this GroupId.
                    AdvObjectItem AdvObjectItemS = AdvObjectItemR.Items.AddByDivision("Section", ComponentType.Section, "sp-r");
                    AdvObjectItemS.Data = UserHandler.LoadByParent(User, RunOption, BaseDetail["GroupId"].ToString());
                    AdvObjectItemS.Items = new AdvObjectItems();

                    AdvObjectItem AdvObjectItemRow = AdvObjectItemS.Items.Add("UserDetail", ComponentType.Page);
                    AdvObjectItemRow.Class.Append("sp-c-1");
                    AdvObjectItemRow.Items = new AdvObjectItems();

                    AdvObjectItem AdvObjectItemCell = AdvObjectItemRow.Items.Add("UserImage", ComponentType.Image);
                    AdvObjectItemCell.Image = new AdvObjectImage("[UserImg]");
                    AdvObjectItemCell.Class.Append("sp-icon-large");

                    AdvObjectItem = AdvObjectItemRow.Items.Add("UserImage", ComponentType.Page);
                    AdvObjectItem.Value = new ActionResult("[LastName]");

                    AdvObjectItem AdvObjectItemR1 = AdvObject.Items.Add("portlet", ComponentType.Portlet);
                    AdvObjectItemR1.Items = new AdvObjectItems();
                    AdvObjectItemR1.Title = new AdvObjectPart(User.Title(Titles.MEMBER));

                    AdvObjectItem AdvObjectItemS1 = AdvObjectItemR1.Items.AddByDivision("Section", ComponentType.Section, "sp-r");
                    // The second portlet lists the group's members from the user-group records for
                    // the same GroupId. Each member is shown with an image and the first and last
                    // name.
                    AdvObjectItemS1.Data = UserGroupHandler.LoadsByGroup(User, RunOption, BaseDetail["GroupId"].ToString());
                    AdvObjectItemS1.Items = new AdvObjectItems();

                    AdvObjectItem AdvObjectItemRow1 = AdvObjectItemS1.Items.Add("MemberDetail", ComponentType.Page);
                    AdvObjectItemRow1.Class.Append("sp-c-1");
                    AdvObjectItemRow1.Items = new AdvObjectItems();

                    AdvObjectItem AdvObjectItemCell1 = AdvObjectItemRow1.Items.Add("MemberImage", ComponentType.Image);
                    AdvObjectItemCell1.Image = new AdvObjectImage("[UserImg]");
                    AdvObjectItemCell1.Class.Append("sp-icon-large");

                    AdvObjectItem AdvObjectItem1 = AdvObjectItemRow1.Items.Add("MemberName", ComponentType.Page);
                    AdvObjectItem1.Value = new ActionResult("[FirstName] [LastName]");

                    // Compiled with no data row, so the sections take their values only from their
                    // own data sets.
                    ActionResult.Append(ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, (AdvDataRow)null, BaseDetail.GetList()));
                }
            }
            else
                ActionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.AccessDenied, User.Title(Titles.MEMBER), User.Message(Messages.GROUP_NOT_FOUND), "", "", ""));
            // The toolbar is added whether or not the group was found, so the Back link is always
            // on the member page.
            using (AdvObjectItem _AdvObject = new AdvObjectItem("PageLinks", ComponentType.AdvToolBar))
            {
                _AdvObject.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem = _AdvObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                AdvObjectItem.Action = User.CreateUrl(RunOption, ManageGroup.BaseUrl);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, global::UltraUrl.Combine(ManageGroup.BaseUrl, "/member/"), User.Title(Titles.MEMBER), ActionResult, "GroupMember", "", "", "", _AdvObject, BaseDetail);
            }
        }
    }
    private static ActionResult InitialGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
}
