
/// <summary>
/// Answers the event tab with a plain Success result and reads none of its arguments.
/// </summary>
internal static class LowCodeComponentEvent
{
    internal static ActionResult Show(
        AdvUser user, RunOption runOption, Parameters baseDetail, int programId, int objectElementId)
    {
        return new ActionResult(ResultType.Success);
    }
}
