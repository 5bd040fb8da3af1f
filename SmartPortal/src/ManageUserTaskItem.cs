/*
 * Handles the user task item admin page the same way, but passes its own deeper BaseUrl so the
 * action type is resolved against the item path.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using SmartPortal.Model;
using SmartPlatform;
using SmartPortal.Model;


public static class ManageUserTaskItem
{


  public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) 
  { 
    string Operation = Code.GetActionType(User, RunOption,BaseDetail.GetList(),BaseUrl);

    // Only an exact, case-sensitive "show" reaches ShowModel; every other action type falls
    // through to a 200 result.
    if (Operation == "show"){
        return ShowModel(User,RunOption,BaseDetail);

    }return new ActionResult(ResultType.State200); 
  }


  internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    return new ActionResult(ResultType.State200);
  }
  
  static string BaseUrl = "/admin/User/task/item/";

}
