/// <summary>
/// The role admin page. Only the "show" action is routed, and it returns an empty success result.
/// </summary>
public static class ManageUserRole
{
	internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Every action type other than "show" also returns an empty success result.
		string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (actionType == "show")
        {
            return ShowModel(User, RunOption, BaseDetail);
        }
        return new ActionResult(ResultType.Success);
	}

    internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail) 
    {
        return new ActionResult(ResultType.Success);
    }

    private static string BaseUrl = "/admin/user/role/";
}
