/// <summary>
/// Role administration page with an Objects tab and a Users tab.
/// </summary>
public static class ManageRole
{
    private static string BaseUrl = "/admin/Role/";
    /// <summary>
    /// Registers ManageRole under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        ActionItem itm = Application.Add("platform.ManageRole", "ManageRole", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Write, ThemesType.Admin, BaseUrl, "/object/role.png");
        itm.ActTitle = new AdvObjectPart("language.ManageRole");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Security;
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int programId = User.Program(RunOption).ProgramId;
        // Same program selection as ManagePolicy.Draw. Only admins may override it, and a failed
        // parse gives 0.
        if (User.IsAdminGroup && BaseDetail["ProgramId"] != null)
        {
            int.TryParse(BaseDetail["ProgramId"].ToString(), out programId);
        }
        if (programId == -1)
        {
            return new ActionResult(User.Message(Messages.InvalidProgram));
        }
        BaseDetail.AddReplace("ProgramId", programId.ToString(), FieldType.Int);
        // The Objects tab's address answers its content, not the tab page again.
        if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageRole.BaseUrl) == "objects")
            return SummaryRole(User, RunOption, BaseDetail);
        using (AdvObjectItem tabList = new AdvObjectItem("TabList", ComponentType.TabList))
        {
            tabList.Class.Append("sp-section");
            tabList.ElementId = 24;
            tabList.Items = new AdvObjectItems();
            AdvObjectItem tabitem = tabList.Items.Add("Objects", ComponentType.Cell);
            tabitem.Title = new AdvObjectPart(User.Title(Titles.Object));
            tabitem.ElementId = 26;
            tabitem.Action = User.CreateUrl(RunOption, ManageRole.BaseUrl, "/objects/");
            // The Objects tab content is rendered now. The Users tab has only an action URL, so
            // its content comes from that URL.
            tabitem.Value = new ActionResult(SummaryRole(User, RunOption, BaseDetail).ToString());
            tabitem = tabList.Items.Add("Users", ComponentType.Cell);
            tabitem.Title = new AdvObjectPart(User.Title(Titles.User));
            tabitem.ElementId = 26;
            tabitem.Action = User.CreateUrl(RunOption, ManageRole.BaseUrl, "/users/");
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem itembackToSite = PageLinks.Items.Add(
                    "Back", ComponentType.Button, HtmlButtonType.Default);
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
        // Returns success with no content, so the Objects tab renders empty.
        return new ActionResult(ResultType.Successful);
    }
}
