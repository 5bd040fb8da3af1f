/*
 * Picks a response for the user task admin page by deriving an action type from the user, run
 * options, parameter list and BaseUrl, then sending "show" to ShowModel.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using SmartPortal.Model;
using SmartPlatform;
using SmartPortal.Model;


public static class ManageUserTask
{


  public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) 
  { 
    string Operation = Code.GetActionType(User, RunOption,BaseDetail.GetList(),BaseUrl);

    // String == is ordinal and case-sensitive, so only exact "show" matches; anything else returns
    // a plain 200 result.
    if (Operation == "show"){
        return ShowModel(User,RunOption,BaseDetail);

    }return new ActionResult(ResultType.State200); 
  }


  internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    return new ActionResult(ResultType.State200);
  }
  
  static string BaseUrl = "/admin/User/task/";

}
