using System;

/// <summary>
/// This class uses for SMS Zenmerio.
/// </summary>
public class SmsZenmerio : Plugin
{
    /// <summary>
    /// constructor for running
    /// </summary>
    /// <param name="User">User structure is included information about logged in User.</param>
    /// <param name="RunOption">RunOption structure is included information about in running Module.</param>
    public SmsZenmerio(AdvUser User, RunOption RunOption)
    {
        // The instance is not kept, because its constructor does the work of registering SendSms
        // as the "Zenmerio" message provider.
        try
        {
            SmsZenmerioService zenmerio = new SmsZenmerioService();
        }
        catch (Exception exp)
        {
            // Load failures are logged rather than rethrown, so the host keeps running without
            // this provider.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Module, Messages.ErrorInLoad, exp.Message);
        }
    }
}
