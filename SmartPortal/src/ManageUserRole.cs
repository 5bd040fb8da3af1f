/// <summary>
/// A user's role page: the roles (UserRoles) of the user named by UserId, as the group's role page
/// lists a group's.
/// </summary>
public static class ManageUserRole
{
	internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// The user's summary links the bare address (/admin/user/Role/?UserId=), which shows the
		// list as "show" does; every other action type returns an empty success result.
		string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (actionType == "show" || actionType == "")
        {
            return ShowModel(User, RunOption, BaseDetail);
        }
        return new ActionResult(ResultType.Success);
	}

    /// <summary>
    /// Checks the UserId parameter, loads that user's roles into a console grid and shows them
    /// under a header whose only link leads back to the user's summary.
    /// </summary>
    internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail) 
    {
        // The null test runs first so ToString is never called on a missing value; for example
        // "12" passes, while a missing UserId or "abc" logs a parameter-mismatch warning and
        // returns only the message, with no page.
        if (BaseDetail["UserId"] == null || !int.TryParse(BaseDetail["UserId"].ToString(), out int UserId))
        {
            Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ParameterMismatch, Titles.Id, Messages.IdParameterMismatch, "UserId");
            return new ActionResult(User.Message(Messages.IdParameterMismatch));
        }
        using AdvObjectItem Grid = new AdvObjectItem(Direction.Grid, ComponentType.ConsoleGrid);
        Grid.Items = new AdvObjectItems();
        // The parsed integer is passed to the loader, so the query never sees the raw request
        // text.
        Grid.Data = UserRoleHandler.Loads(User, RunOption, UserId);

        AdvObjectItem Row = Grid.Items.Add(Direction.Row, ComponentType.ConsoleGridRow);
        Row.Title = new AdvObjectPart(User.Title(Titles.Radif));
        Row.Value = new ActionResult("[inc(_Index)]");

        AdvObjectItem RoleName = Grid.Items.Add(AdvColumnNames.RoleName, ComponentType.ConsoleGridRow);
        RoleName.Title = new AdvObjectPart(User.Title(Titles.Name));

        AdvObjectItem RoleTitle = Grid.Items.Add(AdvColumnNames.RoleTitle, ComponentType.ConsoleGridRow);
        RoleTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

        AdvObjectItem RoleNote = Grid.Items.Add(AdvColumnNames.RoleNote, ComponentType.ConsoleGridRow);
        RoleNote.Title = new AdvObjectPart(User.Title(Titles.Note));

        using AdvObjectItem Header = new AdvObjectItem(Direction.PageLinks, ComponentType.ConsoleLinkBar);
        Header.Items = new AdvObjectItems();

        AdvObjectItem linkBack = Header.Items.Add(Direction.Back, ComponentType.ConsoleButton, HtmlButtonType.Button);
        // The back address is built from the parent of BaseUrl, so for UserId 12 it ends in
        // "/summary/?UserId=12".
        linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/summary/?UserId=" + UserId.ToString());
        linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
        linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");

        // The page title joins the role title and the user's name with a colon. The grid is
        // compiled with the request parameters before the page is drawn.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Role) + ":" + UserHandler.GetName(User, RunOption, UserId), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), Direction.Role, "", "", "", Header, BaseDetail);
    }

    /// <summary>
    /// This route is also what Draw passes to GetActionType when it reads the action type.
    /// </summary>
    private static string BaseUrl = "/admin/user/role/";
}
