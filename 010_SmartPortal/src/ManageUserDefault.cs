
public static class ManageUserDefault
{
    static string BaseUrl = "/admin/user/default/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        if (Action == "show")
            return ShowModel(User, RunOption, BaseDetail);

        return new ActionResult(ResultType.Success);
    }

    internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {        
        return new ActionResult(ResultType.Success);
    }
}
