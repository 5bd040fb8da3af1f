/*
 * Registers a hidden, systemic base app under the web app's /application/ path, whose start
 * handler returns a plain Success result for every caller and builds no page.
 */
using System.Buffers;

using Microsoft.Extensions.Primitives;




internal static class AppApplication
    {
    //AppApplication
    public static void Initial()
        {
        ActionItem Result = Application.AddApp("platform.AppApplication", "AppApplication", Start, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, Application.DefaultWebAppUrl + "/application/");
        }
    static ActionResult Start(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        return new ActionResult(ResultType.Success);
        }
    }
