/// <summary>
/// Returns a success result without reading the user, options or parameters.
/// </summary>
internal static class ObjectPageWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
}
