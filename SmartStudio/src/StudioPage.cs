/*
 * Both draw methods ignore their arguments and return an OK result with no content.
 */
using System.Security.Cryptography.X509Certificates;

internal static class ServicePageWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
}
internal static class WizardObjectFilter
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
}
