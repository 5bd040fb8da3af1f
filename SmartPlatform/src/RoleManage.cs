/*
 * Registers an admin page for roles at startup and serves each request under it. ManageRole
 * settles which program is meant, writes that id back into BaseDetail and then builds a two-tab
 * list (Objects and Users) wrapped in the standard admin page with a Back toolbar. SummaryRole
 * supplies the Objects tab content and runs after ProgramId has been written back.
 */
using System.Linq;
using System;

/// <summary>
/// Role management page; most of its content is still a placeholder.
/// </summary>
public static class RoleManage
{
    /// <summary>
    /// Passed to Application.Add as the page's path; ManageRole does not use it when parsing
    /// sub-actions.
    /// </summary>
    private static string BaseUrl = "/admin/Role/";
    public static void Initial()
    {

        ActionType[] acttype = new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform };
        // The Tools type is added only in permission-based access modes.
        if ((Application.AccessType == AccessType.Permission) || (Application.AccessType == AccessType.AccessPermission))
        {
            // LINQ Append returns a new sequence rather than changing the array, so the result is
            // turned back into an array and reassigned, growing it from four entries to five.
            acttype = acttype.Append(ActionType.Tools).ToArray();
        }
        ActionItem Actior = Application.Add("platform.ManageRole", "ManageRole", RoleManage.ManageRole, acttype, SecurityType.Normal, ThemesType.AdminThemes, RoleManage.BaseUrl, "Role.png");
        Actior.ActTitle = new AdvObjectPart("language.ManageRole");
        Actior.SetHelp(HelpType.File, "", BoardingType.None, "");
        Actior.ActionCategory = ActionCategory.User;
    }
    public static ActionResult ManageRole(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        // Only an admin-group user may point at another program. A non-numeric field makes
        // TryParse set ProgramId to 0, so it never reaches the -1 check as -1.
        if ((User.IsAdminGroup == true) && (BaseDetail["ProgramId"] != null))
        {
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        }
        // -1 means no program could be resolved; a bare message is returned without building the
        // page.
        if (ProgramId == -1)
        {
            return new ActionResult(User.Message(Messages.ErrorFindProgram));
        }
        // Replaces any client-sent value, so SummaryRole and later handlers read the same program
        // id.
        BaseDetail.AddReplace("ProgramId", ProgramId.ToString(), FieldType.nvarchar);
        // Sub-actions are parsed against the permission base URL, not /admin/Role/. The switch
        // below acts on none of them, so every request shows the same tab page.
        string ActionName = Code.GetActionType(User, RunOption, BaseDetail, "/admin/Permission/");
        switch (ActionName)
        {
            case "":
            case "show":
                break;
            case "group":
                break;
        }
        using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
        {
            TabList.Class.Append("sp-section");
            // The element ids are the numeric values of the ComponentType members, for both the
            // list and each tab.
            TabList.ElementId = (int)ComponentType.TabList;
            TabList.Items = new AdvObjectItems();
            AdvObjectItem Tab = TabList.Items.Add("Objects", ComponentType.Label);
            Tab.Title = new AdvObjectPart(User.Title(Titles.Objects));
            Tab.ElementId = (int)ComponentType.Tab;
            Tab.Action = User.CreateUrl(RunOption, "/admin/Permission/objects/");
            // The Objects tab content comes from SummaryRole, which currently returns an empty
            // success result.
            Tab.Value = new ActionResult(SummaryRole(User, RunOption, BaseDetail).ToString());
            // The Users tab gets a title and action but no Value.
            Tab = TabList.Items.Add("Users", ComponentType.Label);
            Tab.Title = new AdvObjectPart(User.Title(Titles.Users));
            Tab.ElementId = (int)ComponentType.Tab;
            Tab.Action = User.CreateUrl(RunOption, "/admin/Permission/users/");
            using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                toolbar.Items = new AdvObjectItems();
                AdvObjectItem BackButton = toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                BackButton.Action = User.CreateUrl(RunOption, "/admin/user/");
                BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                BackButton.Image = new AdvObjectImage("Back.png");
                // The tab list is compiled inside ShowPage's arguments, so it is rendered while
                // TabList and toolbar are both still undisposed.
                return UltraPage.ShowPage(User, RunOption, "/admin/Permission/", User.Title(Titles.Permission), ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail), "Permission", "/admin/Permission/setting/", "", toolbar, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Placeholder summary that always succeeds with no content.
    /// </summary>
    public static ActionResult SummaryRole(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
}
