/// <summary>
/// Shows the application's roles and the users' role assignments as two tabs of one page. Draw
/// resolves the program id as ManagePolicy does and stores it in BaseDetail. The /objects/ and
/// /users/ addresses are answered by SummaryRole and UserRole. Every other address builds the tab
/// page, whose Objects tab is filled in advance by SummaryRole while the Users tab carries only its
/// address.
/// </summary>
public static class ManageRole
{
    /// <summary>
    /// Root address for the tab URLs and for action detection.
    /// </summary>
    private static string BaseUrl = "/admin/Role/";
    /// <summary>
    /// Registers ManageRole under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registered for View, Edit, Save and Delete with SecurityType.Write under the admin
        // theme.
        ActionItem itm = Application.Add("platform.ManageRole", "ManageRole", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Write, ThemesType.AdminThemes, BaseUrl, "/object/role.png");
        itm.ActTitle = new AdvObjectPart("language.ManageRole");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Security;
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Uses the caller's own program unless an admin-group user passes ProgramId. As in
        // ManagePolicy, unparsable text gives 0, and -1 ends with InvalidProgram.
        int programId = User.Program(RunOption).ProgramId;
        if (User.IsAdminGroup && BaseDetail["ProgramId"] != null)
        {
            int.TryParse(BaseDetail["ProgramId"].ToString(), out programId);
        }
        if (programId == -1)
        {
            return new ActionResult(User.Message(Messages.InvalidProgram));
        }
        // Stores the resolved id so the handlers below read the same ProgramId.
        BaseDetail.AddReplace("ProgramId", programId.ToString(), FieldType.Int);
        // The tabs load their own addresses (/objects/, /users/): each answers its list alone,
        // and any other address draws the tab page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageRole.BaseUrl))
        {
            case "objects":
                return SummaryRole(User, RunOption, BaseDetail);
            case "users":
                return UserRole(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem tabList = new AdvObjectItem("TabList", ComponentType.TabList))
        {
            tabList.Class.Append("sp-section");
            tabList.ElementId = 24;
            tabList.Items = new AdvObjectItems();
            AdvObjectItem tabitem = tabList.Items.Add("Objects", ComponentType.Cell);
            tabitem.Title = new AdvObjectPart(User.Title(Titles.Object));
            tabitem.ElementId = 26;
            tabitem.Action = User.CreateUrl(RunOption, ManageRole.BaseUrl, "/objects/");
            // The Objects tab is rendered now, so the page opens with the role list already in
            // place. Its /objects/ address returns the same grid again.
            tabitem.Value = new ActionResult(SummaryRole(User, RunOption, BaseDetail).ToString());
            // The Users tab carries no Value, so its grid comes only through its /users/ address.
            tabitem = tabList.Items.Add("Users", ComponentType.Cell);
            tabitem.Title = new AdvObjectPart(User.Title(Titles.User));
            tabitem.ElementId = 26;
            tabitem.Action = User.CreateUrl(RunOption, ManageRole.BaseUrl, "/users/");
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem itembackToSite = PageLinks.Items.Add(
                    "Back", ComponentType.Button, HtmlButtonType.Default);
                // Back goes to /admin/user/ under the Application title.
                itembackToSite.Action = User.CreateUrl(RunOption, "/admin/user/");
                itembackToSite.Title = new AdvObjectPart(User.Title(Titles.Application));
                itembackToSite.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(
                    User, RunOption, ManageRole.BaseUrl, User.Title(Titles.Permission),
                    ElementCompiler.Compile(
                        User, RunOption, tabList,
                        RunOption.DrawOption, BaseDetail.GetList()),
                    "Permission", ManageRole.BaseUrl, "/setting/", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <param name="User">
    ///     <see cref="AdvUser"/> کاربر در حال اجرا
    /// </param>
    /// <param name="RunOption">
    ///     <see cref="RunOption"/> تنظیمات اجرای برنامه
    /// </param>
    /// <param name="BaseDetail">اطلاعات ورودی برنامه</param>
    /// <returns>
    ///     <see cref="ActionResult"/> نتیجه اجرای برنامه<br/>
    ///     جزئیات نتیجه در خصوصیت نتیجه آن مستند است
    /// </returns>
    public static ActionResult SummaryRole(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The application's roles, as the application's role page lists them; a failed load shows
        // its note.
        using (ApplicationRoles roles = ApplicationRoleHandler.Loads(User, RunOption, out ActionMessage message))
        {
            // A null collection means the load gave no roles. The note then shows message.Note,
            // taken from the handler's out message.
            if (roles == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Information, "Role", User.Message(Messages.NoDataFetch), message.Note.ToString());
            }
            using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                grid.Items = new AdvObjectItems();
                // ToData turns the roles into rows that the grid binds by RoleName, RoleTitle and
                // RoleNote.
                grid.Data = roles.ToData(User, RunOption);
                AdvObjectItem column = grid.Items.Add("Row", ComponentType.Label);
                column.Title = new AdvObjectPart(User.Title(Titles.Row));
                column.Value = new ActionResult("[inc(_index)]");
                column.ItemWidth = 35;
                column.Class.Append("sp-center");
                column = grid.Items.Add("RoleName", ComponentType.Label);
                column.Title = new AdvObjectPart(User.Title(Titles.Name));
                column = grid.Items.Add("RoleTitle", ComponentType.Label);
                column.Title = new AdvObjectPart(User.Title(Titles.Title));
                column = grid.Items.Add("RoleNote", ComponentType.Label);
                column.Title = new AdvObjectPart(User.Title(Titles.Note));
                return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// The Users tab: the users' roles (UserRoles), each with a link to that user's role page.
    /// </summary>
    private static ActionResult UserRole(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            grid.Items = new AdvObjectItems();
            // Columns below bind UserId, RoleName and RoleTitle from the rows
            // UserRoleHandler.Loads returns.
            grid.Data = UserRoleHandler.Loads(User, RunOption);
            AdvObjectItem column = grid.Items.Add("Row", ComponentType.Label);
            column.Title = new AdvObjectPart(User.Title(Titles.Row));
            column.Value = new ActionResult("[inc(_index)]");
            column.ItemWidth = 35;
            column.Class.Append("sp-center");
            column = grid.Items.Add("UserId", ComponentType.Label);
            column.Title = new AdvObjectPart(User.Title(Titles.User));
            column = grid.Items.Add("RoleName", ComponentType.Label);
            column.Title = new AdvObjectPart(User.Title(Titles.Name));
            column = grid.Items.Add("RoleTitle", ComponentType.Label);
            column.Title = new AdvObjectPart(User.Title(Titles.Title));
            // Per-row link button to /admin/user/role/ carrying that row's UserId.
            column = grid.Items.Add("Role", ComponentType.Button, HtmlButtonType.LinkButton);
            column.Action = User.CreateUrl(RunOption, "/admin/user/role/?UserId=[UserId]");
            column.Title = new AdvObjectPart(User.Title(Titles.Role));
            column.ItemWidth = 35;
            return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
