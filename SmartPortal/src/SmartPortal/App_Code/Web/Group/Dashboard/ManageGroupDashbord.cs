/*
 * Routes group dashboard requests by the action type that Code.GetActionType reads from the
 * request parameters, with an empty base URL. Design requests go to GroupDashboardDesign.Draw.
 * Each remaining action calls a private handler that returns a Success result.
 */
using System.Web;

namespace SmartPortal.App_Code.Web.Group.Dashboard
{
    public class ManageGroupDashbord
    {
        private static string BaseUrl = "";
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                case "":
                    return ShowDashboard(User, RunOption, BaseDetail);
                case "show":
                case "search":
                    // Show and search are handled only when the run is not a manual act. For
                    // ActType.Manual the break falls through to the final Success result.
                    if (RunOption.ActType != ActType.Manual)
                    {
                        return ShowBoards(User, RunOption, BaseDetail);
                    }
                    break;
                case "design":
                    return GroupDashboardDesign.Draw(User, RunOption, BaseDetail);
                case "insert":
                    return InsertBoard(User, RunOption, BaseDetail);
                case "save":
                    return SaveBoard(User, RunOption, BaseDetail);
                case "refresh":
                    return RefreshBoard(User, RunOption, BaseDetail);
            }
            // Reached by unknown action types and by show or search under a manual run.
            return new ActionResult(ResultType.Success);
        }

        private static ActionResult RefreshBoard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        private static ActionResult SaveBoard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        private static ActionResult InsertBoard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        private static ActionResult ShowBoards(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        private static ActionResult ShowDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }
    }
}
