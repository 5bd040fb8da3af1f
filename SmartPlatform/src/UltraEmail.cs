/// <summary>
/// Sends a message through AdvEmail from three tags of a tag script when the action type is "send".
/// Any other action type returns the parameter error. The phone, text and save values are packed
/// into a DetailList under the keys SmsPhone, SmsText and SaveSms. The handler's result type and
/// message are returned unchanged.
/// </summary>
public static class UltraEmail
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        switch (ActionType.ToLower())
        {
            case "send":
                return Send(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                {
                    return new ActionResult(User.Message(Messages.ErrorInParameter));
                }
        }
    }
    public static ActionResult Send(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string smsphone = Code.GetTagBetween(UltraCode, "[SMSPHONE]", "[/SMSPHONE]");
        // Short codes are compiled only when the raw text contains both '[' and ']'. A plain value
        // such as "hello" is used as written, and ShortCodes is not called.
        if (smsphone.Contains('[') && smsphone.Contains(']')) smsphone = ShortCodes.Compile(User, RunOption, smsphone, DataRow, BaseDetail);
        string smstext = Code.GetTagBetween(UltraCode, "[SMSTEXT]", "[/SMSTEXT]");
        if (smstext.Contains('[') && smstext.Contains(']')) smstext = ShortCodes.Compile(User, RunOption, smstext, DataRow, BaseDetail);
        string smssave = Code.GetTagBetween(UltraCode, "[SMSSAVE]", "[/SMSSAVE]");
        if (smssave.Contains('[') && smssave.Contains(']')) smssave = ShortCodes.Compile(User, RunOption, smssave, DataRow, BaseDetail);
        using (DetailList SmsList = new DetailList())
        {
            SmsList.Add("SmsPhone", smsphone);
            SmsList.Add("SmsText", smstext);
            SmsList.Add("SaveSms", smssave);
            AdvEmail AdvEmail = new AdvEmail();
            SqlResult Result = AdvEmail.SendEmail(User, RunOption, SmsList);
            // This result is built straight from SqlResult, and RunStatus is not set to Warning on
            // failure.
            return new ActionResult(Result.ResultType, Result.ResultMessage);
        }
    }
}
