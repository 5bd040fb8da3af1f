using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Returns an OK result and draws nothing, whatever the user, options or parameters.
/// </summary>
internal static class ServicePageWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.OK);
        return Result;
    }
}
/// <summary>
/// Like ServicePageWizard, this wizard always returns OK and ignores its arguments.
/// </summary>
internal static class WizardObjectFilter
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.OK);
        return Result;
    }
}
