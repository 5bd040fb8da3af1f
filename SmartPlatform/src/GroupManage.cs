/*
 * Provides the administration pages for user groups, which are stored as rows of the Users table
 * with UserModel set to 0 and linked to a parent group through ParentId. Initial registers the
 * ManageGroup action and the group settings page. ManageGroup then dispatches on the action named
 * for the request to the insert, edit, delete, save, member, default, summary and initial
 * handlers, or draws the paged list of groups under a parent when no action is named. Insert and
 * edit share GroupForm; the insert, edit, delete and save handlers check the matching flag in
 * RunOption.Access first. Saving and deleting both reload the business's groups through
 * InitialGroups, so later pages see the change.
 */
using System;
using System.Linq;
using System.Text;

internal static class GroupManage
{
    /// <summary>
    /// Registers the action at /admin/group/ with its flags, admin theme and icon, sets its title
    /// from a language key, and then adds the settings page.
    /// </summary>
    public static void Initial()
    {
        ActionItem item = Application.Add("platform.ManageGroup", "ManageGroup", ManageGroup, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Base, ThemesType.AdminThemes, "/admin/group/", "group.png");
        item.ActTitle = new AdvObjectPart("language.ManageGroup");
        InitialGroupSetting();
    }

    /// <summary>
    /// Entry point for every /admin/group/ request. A known action returns its handler's result at
    /// once, an unknown one returns ErrorNotFindAction, and only an empty action name goes on to
    /// build the group list below.
    /// </summary>
    public static ActionResult ManageGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/group/");
        switch (ActionType)
        {
            case "insert": return InsertGroup(User, RunOption, BaseDetail);
            case "edit": return EditGroup(User, RunOption, BaseDetail);
            case "delete": return DeleteGroup(User, RunOption, BaseDetail);
            case "save": return SaveGroup(User, RunOption, BaseDetail);
            case "member": return ShowGroupMember(User, RunOption, BaseDetail);
            case "default": return GroupDefault.Show(User, RunOption, BaseDetail);
            case "summary": return GroupSummary.Show(User, RunOption, BaseDetail);
            case "initial": return InitialGroup(User, RunOption, BaseDetail);
            // The empty string is the only value that falls through to the listing.
            case "": break;
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
        // The parent whose child groups are listed; 0 means the top level. A ParentId that is not
        // an integer also gives 0, because TryParse sets its output to 0 on failure, so
        // "?ParentId=abc" shows the top level.
        int iDomain = 0;
        if (!BaseDetail.IsNullOrEmpty("ParentId"))
        {
            int.TryParse(BaseDetail["ParentId"].ToString(), out iDomain);
        }


        // Each entry added to Items is one grid column; bracketed names such as [GroupId] in the
        // actions refer to fields of the row being drawn.
        AdvObjectItem item;
        using (AdvObjectItems Items = new AdvObjectItems())
        {
            item = Items.Add("Row", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Row));
            item.Value = new ActionResult("[inc(_Index)]");
            item.ItemWidth = 35;

            item = Items.Add("GroupActive", ComponentType.CheckBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Active));
            item.ItemWidth = 35;

            item = Items.Add("Summary", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemMinWidth = 35;
            item.ItemWidth = 35;
            item.Action = User.CreateUrl(RunOption, BaseUrl + "summary/?groupId=[groupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Summary));
            item.Image = new AdvObjectImage("Summary.png");

            item = Items.Add("GroupTitle", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Title));
            item.ItemWidth = 200;

            item = Items.Add("GroupName", ComponentType.Label);
            item.Title = new AdvObjectPart(User.Title(Titles.Name));
            item.ItemWidth = 200;

            item = Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            // Links back to this same list with the row's group as ParentId, so each click goes
            // one level down the group tree.
            item.Action = User.CreateUrl(RunOption, "/admin/group/?ParentId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Detail));
            item.Image = new AdvObjectImage("Detail.png");

            item = Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            // The Access, Restrict and Rule columns each open another admin page and pass the
            // row's group id as groupId.
            item.Action = User.CreateUrl(RunOption, "/admin/access/?groupId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Access));
            item.Image = new AdvObjectImage("Access.png");

            item = Items.Add("Restrict", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            item.Action = User.CreateUrl(RunOption, "/admin/user/Restrict/?groupId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Restrict));
            item.Image = new AdvObjectImage("Restrict.png");

            item = Items.Add("Rule", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            item.Action = User.CreateUrl(RunOption, "/admin/User/Rule/?groupId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Rule));
            item.Image = new AdvObjectImage("Rule.png");


            item = Items.Add("menu", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            // The menu and dashboard pages receive the group id as UserId, since groups are
            // themselves rows of Users.
            item.Action = User.CreateUrl(RunOption, "/admin/user/menu/?UserId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Menu));
            item.Image = new AdvObjectImage("menu.png");

            item = Items.Add("dashboard", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            item.Action = User.CreateUrl(RunOption, "/admin/dashboard/?UserId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
            item.Image = new AdvObjectImage("dashboard.png");


            item = Items.Add("Member", ComponentType.Button, HtmlButtonType.Ultra);
            item.ItemWidth = 35;
            item.Action = User.CreateUrl(RunOption, "/admin/group/member/?groupId=[GroupId]");
            item.Title = new AdvObjectPart(User.Title(Titles.Member));
            item.Image = new AdvObjectImage("Member.png");

            // Comparing with true means a flag that is false or unset hides the column. The Delete
            // and Edit columns appear only for users with those rights, and the handlers check the
            // rights again themselves.
            if (RunOption.Access.CanDelete == true)
            {
                item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/group/delete/?groupId=[GroupId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                item.Image = new AdvObjectImage("delete.png");
                item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            }
            if (RunOption.Access.CanEdit == true)
            {
                item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/group/edit/?groupId=[GroupId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                item.Image = new AdvObjectImage("edit.png");
            }

            using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                // The number of rows per page comes from Application.MaxRowCount.
                grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                grid.Items = Items;
                // The grid is filled with the groups for iDomain and compiled before the toolbar
                // is built; the data object is disposed once the page has been produced.
                using (AdvData Data = User.Business(RunOption).Groups.ToData(User, RunOption, iDomain, false))
                {
                    grid.Data = Data;
                    ActionResult Result = ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);


                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        // Inside a subgroup, Back returns to the top-level group list; at the top
                        // level, it leads to the user administration page.
                        if (iDomain != 0)
                        {
                            item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Action = User.CreateUrl(RunOption, "/admin/group/");
                            item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            item.Image = new AdvObjectImage("Back.png");
                        }
                        else
                        {
                            item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Action = User.CreateUrl(RunOption, "/admin/user/");
                            item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            item.Image = new AdvObjectImage("Back.png");

                        }
                        if (RunOption.Access.CanInsert == true)
                        {
                            item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            // The insert link carries the level being viewed: while viewing
                            // ParentId=7 it opens /admin/group/insert/?ParentId=7, and GroupForm
                            // then preselects 7 as the parent.
                            item.Action = User.CreateUrl(RunOption, "/admin/group/insert/?ParentId=" + iDomain.ToString());
                            item.Title = new AdvObjectPart(User.Title(Titles.Insert));
                            item.Image = new AdvObjectImage("Insert.png");
                        }
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.UserGroup), Result, "User", "/admin/group/default/", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the form shared by insert and edit from BaseDetail. InsertGroup passes the request
    /// values and EditGroup passes the stored row, so the same field names serve both, and any
    /// field missing from BaseDetail is left empty.
    /// </summary>
    private static ActionResult GroupForm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem divContent = new AdvObjectItem("Form", ComponentType.Form))

        {
            divContent.Items = new AdvObjectItems();
            divContent.Action = User.CreateUrl(RunOption, "/admin/group/");
            // The hidden GroupId is empty on insert and holds the id on edit; SaveGroup uses
            // exactly this to choose between inserting and updating.
            AdvObjectItem item = divContent.Items.Add("GroupId", ComponentType.Hidden);
            if (BaseDetail["GroupId"] != null)
            {
                item.Value = new ActionResult(BaseDetail["GroupId"].ToString());
            }
            item = divContent.Items.Add("ParentId", ComponentType.Select);
            item.Title = new AdvObjectPart(User.Title(Titles.Parent));
            // The parent list is filled from Groups.ToData with 0 and true, showing GroupTitle and
            // submitting GroupId. Its empty first option has the value 0, which stands for the top
            // level.
            item.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            item.AddAttribute(ItemAttribute.EmptyOption, true);
            item.AddAttribute(ItemAttribute.EmptyTitle, "");
            item.AddAttribute(ItemAttribute.EmptyValue, "0");
            item.AddAttribute(ItemAttribute.Title, "GroupTitle");
            item.AddAttribute(ItemAttribute.Value, "GroupId");
            if (BaseDetail["ParentId"] != null)
            {
                item.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            }
            else
            {
                // Without a ParentId, the top level is preselected.
                item.Value = new ActionResult("0");
            }
            item = divContent.Items.Add("UserActive", ComponentType.CheckBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Active));
            if (BaseDetail["UserActive"] != null)
            {
                item.Value = new ActionResult(BaseDetail["UserActive"].ToString());
            }
            item = divContent.Items.Add("UserName", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.GroupName));
            if (BaseDetail["UserName"] != null)
            {
                item.Value = new ActionResult(BaseDetail["UserName"].ToString());
            }
            // The name must be given and is capped at 50 characters.
            item.ItemIsRequired = true;

            item.ItemMaxLength = 50;
            item.Class.Append("sp-html");

            item = divContent.Items.Add("FirstName", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["FirstName"] != null)
            {
                item.Value = new ActionResult(BaseDetail["FirstName"].ToString());
            }
            item = divContent.Items.Add("LastName", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["LastName"] != null)
            {
                item.Value = new ActionResult(BaseDetail["LastName"].ToString());
            }
            item = divContent.Items.Add("UserNote", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Note));
            if (BaseDetail["UserNote"] != null)
            {
                item.Value = new ActionResult(BaseDetail["UserNote"].ToString());
            }

            item = divContent.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            item.Action = new ActionResult("/save/");
            item.Title = new AdvObjectPart(User.Title(Titles.Save));
            item.Class.Append("sp-btn-save");
            // The Save button carries the "/save/" action, which ManageGroup handles with
            // SaveGroup; its result is written into the divMessage division added next.
            item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");


            item = divContent.Items.Add("divMessage", ComponentType.Division);
            item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            return ElementCompiler.Compile(User, RunOption, divContent, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Without insert rights, an access page is shown instead of the form. Otherwise the form is
    /// built from the request itself, which is how a ParentId in the URL becomes the preselected
    /// parent.
    /// </summary>
    private static ActionResult InsertGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanInsert != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, "/admin/group/insert/", BaseDetail);
        }

        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))

        {
            pageLinks.Items = new AdvObjectItems();
            AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            item.Action = User.CreateUrl(RunOption, "/admin/group/");
            item.Title = new AdvObjectPart(User.Title(Titles.Back));
            item.Image = new AdvObjectImage("Back.png");


            return UltraPage.ShowPage(User, RunOption, "/admin/group/insert/", User.Title(Titles.Insert), GroupForm(User, RunOption, BaseDetail), "EnterUserGroup", "", "", "", pageLinks, BaseDetail);
        }
    }


    /// <summary>
    /// The form is filled from the stored row, not from the request. A missing or non-integer
    /// GroupId gives a NotExist note, and an id with no row gives a logged warning in place of the
    /// form.
    /// </summary>
    private static ActionResult EditGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanEdit != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotEditAccess, BaseUrl, "/admin/group/edit/", BaseDetail);
        }
        ActionResult Result = new ActionResult(ResultType.Success);

        if (BaseDetail.IsNullOrEmpty("GroupId"))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Group, Messages.ErrorNotEnoughParam, Suggestions.TryAgain, "", "");
        }
        int GroupId;
        if (!int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Group, Messages.ErrorNotEnoughParam, Suggestions.TryAgain, "", "");
        }
        using (DetailList AR = GroupControl.GetData(User, RunOption, GroupId).ToRowDetail())
        {
            // A Count of 0 means no row came back for this id.
            if (AR.Count > 0)
            {
                Result = GroupForm(User, RunOption, AR);
            }
            else
            {
                // A missing group is logged through ShowProlog, whose result becomes the page
                // body, so the user still gets the Back link.
                Result = Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditGroup", User.Message(Messages.ErrorFindGroup), "GroupId" + BaseDetail["GroupId"].ToString());
            }
        }
        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {

            pageLinks.Items = new AdvObjectItems();
            AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            item.Action = User.CreateUrl(RunOption, "/admin/group/");
            item.Title = new AdvObjectPart(User.Title(Titles.Back));
            item.Image = new AdvObjectImage("Back.png");


            return UltraPage.ShowPage(User, RunOption, "/admin/group/insert/", User.Title(Titles.Insert), Result, "EnterUserGroup", "", "", "", pageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Deletion is a two-step soft delete. Both steps first refuse a group that still has
    /// non-deleted Users rows under it (by ParentId) or non-deleted UserGroups memberships. Without
    /// Confirm, a summary of the group is shown, with a Delete button that repeats the request with
    /// Confirm=True. Confirm=True marks the row Deleted=1, and any other Confirm value cancels back
    /// to the list.
    /// </summary>
    private static ActionResult DeleteGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanDelete != true)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteBusiness), User.Message(Messages.ErrorNotDeleteAccess), "", "", "");
        }
        // Limits every query to rows of the current business or to shared rows with BusinessId 0.
        StringBuilder sBusinessCondition = new StringBuilder("and(BusinessId=" + User.BusinessId + " or BusinessId = 0)");

        string GroupId = BaseDetail["GroupId"].ToString(FieldType.Integer);
        using (SqlOption Option = new SqlOption())
        {

            int intAccessCount;
            // Counts children: users and subgroups alike have ParentId set to this group. A count
            // that does not parse leaves intAccessCount at 0, which lets the delete go on.
            int.TryParse(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(*) as ACount from Users where (ParentId=" + GroupId + ")" + sBusinessCondition + "and(Deleted=0)", "ACount").Result.ToString(), out intAccessCount);
            if (intAccessCount > 0)
            {

                // A child row blocks the delete with a warning notice and nothing is logged; a
                // membership row, checked next, is also logged before its notice.
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistUser), "");
            }
            //check exist User
            int.TryParse(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(*) as ACount from UserGroups where (GroupId=" + GroupId + ")" + sBusinessCondition + "and(Deleted=0)", "ACount").Result.ToString(), out intAccessCount);
            if (intAccessCount > 0)
            {

                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "DeleteGroup", "Exist Related User", "Exist Related User");
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Exist Related User/Group", "");
            }
            if (BaseDetail["Confirm"] != null)
            {
                if (BaseDetail["Confirm"].ToString() == "True")
                {
                    // Only a Users row with UserModel 0, that is a group, is marked deleted, and
                    // top(1) caps the change at one row. InitialGroups then reloads the business's
                    // groups before the browser is sent back to the list.
                    User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update top(1) Users Set Deleted = 1 where (UserId=" + GroupId + ")" + sBusinessCondition + "and(UserModel=0)");
                    User.Business(RunOption).InitialGroups(User, RunOption);
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "").Append(JavaScript.ShowPage("/admin/group/", ""));
                }
                else
                {
                    // The comparison is exact and case-sensitive, so "true" and "False" both
                    // cancel.
                    return new ActionResult(User.Title(Titles.Cancel) + JavaScript.ShowPage("/admin/group/", "")?.ToString());
                }
            }
            // Only a non-deleted group row of this business is loaded, so the id of an ordinary
            // user or of a deleted group shows the not-found note.
            using (DetailList AR = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Users where (UserId=" + GroupId + ")" + sBusinessCondition + "and(UserModel=0)and(Deleted=0)").ToRowDetail())
            {
                ActionResult Content = new ActionResult(ResultType.Success);
                if (AR.Count > 0)
                {
                    using (AdvObjectItem divContent = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        divContent.Items = new AdvObjectItems();
                        AdvObjectItem item = divContent.Items.Add("ParentName", ComponentType.Label);
                        if (AR["ParentName"] != null)
                        {
                            item.Value = new ActionResult(AR["ParentName"].ToString());
                        }
                        item = divContent.Items.Add("UserName", ComponentType.Label);
                        if (AR["UserName"] != null)
                        {
                            item.Value = new ActionResult(AR["UserName"].ToString());
                        }
                        item = divContent.Items.Add("ParentName", ComponentType.Label);
                        if (AR["ParentName"] != null)
                        {
                            item.Value = new ActionResult(AR["ParentName"].ToString());
                        }
                        item = divContent.Items.Add("FirstName", ComponentType.Label);
                        if (AR["FirstName"] != null)
                        {
                            item.Value = new ActionResult(AR["FirstName"].ToString());
                        }
                        item = divContent.Items.Add("LastName", ComponentType.Label);
                        if (AR["LastName"] != null)
                        {
                            item.Value = new ActionResult(AR["LastName"].ToString());
                        }
                        item = divContent.Items.Add("UserNote", ComponentType.Label);
                        if (AR["UserNote"] != null)
                        {
                            item.Value = new ActionResult(AR["UserNote"].ToString());
                        }
                        item = divContent.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        item.Class.Append("sp-btn-delete");
                        // The confirm link uses the UserId of the loaded row and targets
                        // divMessage, so the outcome appears on this page.
                        item.Action = User.CreateUrl(RunOption, "/admin/group/delete/?Confirm=True&GroupId=" + AR["UserId"].ToString());
                        item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                        item = divContent.Items.Add("DivMessage", ComponentType.Division);
                        Content.Append(ElementCompiler.Compile(User, RunOption, divContent, RunOption.DrawOption, null, BaseDetail));
                    }
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditGroup", User.Message(Messages.ErrorFindGroup), "GroupId" + GroupId);
                    Content.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Group), User.Message(Messages.ErrorNotFindData), "", "", ""));
                }
                using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))

                {
                    pageLinks.Items = new AdvObjectItems();
                    AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    item.Action = User.CreateUrl(RunOption, "/admin/group/");
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/group/delete/", User.Title(Titles.Delete), Content, "DeleteGroup", "", "", "", pageLinks, BaseDetail);
                }
            }
        }

    }

    /// <summary>
    /// An empty GroupId means insert and needs CanInsert; any other value means update and needs
    /// CanEdit. A blank UserName is refused in both cases.
    /// </summary>
    private static ActionResult SaveGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail.IsNullOrEmpty("GroupId") && RunOption.Access.CanInsert != true)
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotInsertAccess), "");
        }
        if (!BaseDetail.IsNullOrEmpty("GroupId") && RunOption.Access.CanEdit != true)
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEditAccess), "");
        }
        StringBuilder sBusinessCondition = new StringBuilder("and(BusinessId=" + User.BusinessId + " or BusinessId = 0)");

        using (SqlOption Option = new SqlOption())
        {

            using (DetailList Container = new DetailList())
            {
                //Save new/Update Group
                if (BaseDetail["UserName"].ToString() == "")
                {
                    return (JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorBadName), "").Append("blank GroupName"));
                }
                // The duplicate-name check runs for new groups only, comparing against non-deleted
                // groups of this business and shared groups; an update can change the name without
                // this check.
                if (BaseDetail["GroupId"].ToString() == "")
                {
                    //Check Repeted
                    string Rec = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserId from Users where (UserName=" + Code.Quote(BaseDetail["UserName"].ToString(), "'") + ")" + sBusinessCondition + "and(Deleted=0)and(UserModel=0)", "UserId").Result.ToString();
                    if (!string.IsNullOrEmpty(Rec))
                    {
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistGroup), "");
                    }
                }

                Container.Add("ParentId", BaseDetail["ParentId"].ToString(), FieldType.Integer);
                Container.Add("UserName", BaseDetail["UserName"].ToString().Trim(), FieldType.nvarchar);
                Container.Add("FirstName", BaseDetail["FirstName"].ToString());
                Container.Add("LastName", BaseDetail["LastName"].ToString());
                if (BaseDetail["UserImg"] != null)
                {
                    Container.Add("UserImg", BaseDetail["UserImg"].ToString());
                }
                Container.Add("UserActive", BaseDetail["UserActive"].ToString(), FieldType.Boolean);
                // UserModel 0 marks the row as a group, and Deleted is written as 0 on every save,
                // including updates.
                Container.Add("UserModel", "0", FieldType.Integer);
                Container.Add("Deleted", "0", FieldType.Boolean);

                SqlResult SR;
                if (!BaseDetail.IsNullOrEmpty("GroupId"))
                {
                    // On update, the id is added as the UserId key that ProUpdate matches on;
                    // inserts leave it out.
                    Container.Add("UserId", BaseDetail["GroupId"].ToString(), FieldType.AutoInc);
                    SR = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Users", Container, "UserId");
                }
                else
                {
                    SR = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "Users", Container, "UserId");

                }
                // The groups are reloaded whether or not the save succeeded.
                User.Business(RunOption).InitialGroups(User, RunOption);
                if (SR.ResultType == ResultType.Success)
                {
                    // On success, the notice is followed by the JavaScript.ShowPage output that
                    // returns to the group list.
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage("/admin/group/", ""));
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                }
            }
        }
    }

    /// <summary>
    /// Shows one group in two sections: the Users rows whose ParentId is the group, and the
    /// UserGroupsInfo rows for its GroupId, each drawn as an image with first and last name. A
    /// missing or non-integer GroupId is logged and returns a bare message.
    /// </summary>
    private static ActionResult ShowGroupMember(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int GroupId;
        if (BaseDetail["GroupId"] == null || !int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Group, Messages.ErrorNotEnoughParam, "UserId");
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
        // The group is looked up by id in the business's Groups; a null result means no such
        // group.
        using (UserGroup G = User.Business(RunOption).Groups[GroupId])
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            if (G != null)
            {
                using (SqlOption Option = new SqlOption())
                {
                    using (AdvObjectItem divContent = new AdvObjectItem("page", ComponentType.Division))

                    {

                        divContent.Items = new AdvObjectItems();
                        AdvObjectItem item = divContent.Items.Add("Header", ComponentType.Division);
                        item.Class.Append("sp-header");
                        item.Value = new ActionResult(G.GroupName);

                        AdvObjectItem portlet = divContent.Items.Add("portlet", ComponentType.Portlet);
                        portlet.Items = new AdvObjectItems();
                        portlet.Title = new AdvObjectPart(User.Title(Titles.Base));
                        AdvObjectItem Section = portlet.Items.AddByDivision("Section", ComponentType.Section, "sp-r");
                        Section.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from Users where (ParentId=" + BaseDetail["GroupId"].ToString() + ")and(Deleted=0)");
                        Section.Items = new AdvObjectItems();
                        AdvObjectItem UserDetail = Section.Items.Add("UserDetail", ComponentType.Division);
                        UserDetail.Class.Append("sp-c-1");
                        UserDetail.Items = new AdvObjectItems();
                        AdvObjectItem UserImage = UserDetail.Items.Add("UserImage", ComponentType.Picture);
                        // [UserImg], [FirstName] and [LastName] name fields of each row in the
                        // section's Data, so one template serves every user listed.
                        UserImage.Image = new AdvObjectImage("[UserImg]");
                        UserImage.Class.Append("sp-icon-large");
                        UserImage = UserDetail.Items.Add("UserImage", ComponentType.Division);
                        UserImage.Value = new ActionResult("[FirstName] [LastName]");
                        portlet = divContent.Items.Add("portlet", ComponentType.Portlet);
                        portlet.Items = new AdvObjectItems();
                        portlet.Title = new AdvObjectPart(User.Title(Titles.Member));
                        Section = portlet.Items.AddByDivision("Section", ComponentType.Section, "sp-r");
                        Section.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from UserGroupsInfo where (GroupId=" + BaseDetail["GroupId"].ToString() + ")and(Deleted=0)");
                        Section.Items = new AdvObjectItems();
                        AdvObjectItem MemberDetail = Section.Items.Add("MemberDetail", ComponentType.Division);
                        MemberDetail.Class.Append("sp-c-1");
                        MemberDetail.Items = new AdvObjectItems();
                        AdvObjectItem MemberImage = MemberDetail.Items.Add("MemberImage", ComponentType.Picture);
                        MemberImage.Image = new AdvObjectImage("[UserImg]");
                        MemberImage.Class.Append("sp-icon-large");
                        AdvObjectItem MemberName = MemberDetail.Items.Add("MemberName", ComponentType.Division);
                        MemberName.Value = new ActionResult("[FirstName] [LastName]");

                        Result.Append(ElementCompiler.Compile(User, RunOption, divContent, RunOption.DrawOption, null, BaseDetail));
                    }
                }
            }
            else
            {
                // A missing group still gets the page frame and the Back link, with the note as
                // its body.
                Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Member), User.Message(Messages.ErrorFindGroup), "", "", ""));
            }
            using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                pageLinks.Items = new AdvObjectItems();
                AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                item.Action = User.CreateUrl(RunOption, "/admin/group/");
                item.Title = new AdvObjectPart(User.Title(Titles.Back));
                item.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, "/admin/group/member/", User.Title(Titles.Member), Result, "GroupMember", "", "", "", pageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Adds a page to the application settings under the user category. When opened, it shows
    /// GroupDefault with a new DetailList built from the entries of the incoming detail.
    /// </summary>
    public static void InitialGroupSetting()
    {
        ProgramSettingPage settingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.User, "User", "Group", "Group");
        settingPage.OnPage = (User, RunOption, BaseDetail) => GroupDefault.Show(User, RunOption, new DetailList(BaseDetail.GetList()));
    }

    private static ActionResult InitialGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
  
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Base address of this module, used for the summary link, the access pages and the list page.
    /// </summary>
    private static string BaseUrl = "/admin/group/";
}
