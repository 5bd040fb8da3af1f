/*
 * Draw asks Code.GetActionType which action the request names relative to BaseUrl and hands "show"
 * to ShowModel. Any other action gets a plain successful result, and ShowModel itself returns a
 * bare successful result, so every path ends the same way.
 */
using SmartPlatform;

public class GroupDashboardDesign
{
    private static string BaseUrl = "/admin/business/default/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (action == "show")
            return ShowModel(User, RunOption, BaseDetail);
        return new ActionResult(ResultType.Successful);
    }

    internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Successful);
    }
}
