/*
 * Returns a Successful result for every request, whatever the user, options or parameters.
 */
using SmartPlatform.Services;

    static class WizardServiceBase
    {
        public static ActionResult Draw(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Successful);
        }
    }
