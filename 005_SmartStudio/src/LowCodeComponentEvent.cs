using SmartFramework4v2.Data;
using SmartFramework4v2.Data.ClientObject;
using SmartFramework4v2.Data.Structure;
using SmartFramework4v2.Services.Web.UIFramework;
using SmartPlatform.Services.Web.Action;
using SmartPlatform.Services.Web.Action.Components;
using SmartPlatform.Services.Web.Action.Components.System.ActionResults;

/// <summary>
/// Event view for a component.
/// </summary>
internal static class LowCodeComponentEvent
{
    internal static ActionResult Show(
        AdvUser user, RunOption runOption, Parameters baseDetail, int programId, int objectElementId)
    {
        // Returns a bare success result with no page content.
        return new ActionResult(ResultType.Success);
    }
}
