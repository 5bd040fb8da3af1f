/// <summary>
/// Returns an empty ActionResult for every call, whatever user, options or details are passed.
/// </summary>
internal static class ObjectTransferWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult();
    }
}
