/*
 * Sends an SMS described by tags in UltraCode. Send reads the phone, the text and the save flag,
 * compiles each one only when it contains both '[' and ']', and passes them in a new DetailList to
 * AdvSms.SendSms. The send's ResultType and ResultMessage are returned unchanged.
 */
using System;

internal static class UltraSms
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    { 
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");
        switch (ActionType.ToLower())
        {
            case "send":
                return Send(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    #region " SMS Manager "
    public static ActionResult Send(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string SmsPhone = Code.GetTagBetween(UltraCode, "[SMSPHONE]", "[/SMSPHONE]");
        // Plain values skip compilation: a phone written as digits is used as is, while one
        // holding a bracketed shortcode is first resolved against DataRow and BaseDetail.
        if (SmsPhone.Contains('[') && SmsPhone.Contains(']'))
        {
            SmsPhone = ShortCodes.Compile(User, RunOption, SmsPhone, DataRow, BaseDetail);
        }

        string SmsText = Code.GetTagBetween(UltraCode, "[SMSTEXT]", "[/SMSTEXT]");
        if (SmsText.Contains('[') && SmsText.Contains(']'))
        {
            SmsText = ShortCodes.Compile(User, RunOption, SmsText, DataRow, BaseDetail);
        }

        string SaveSms = Code.GetTagBetween(UltraCode, "[SMSSAVE]", "[/SMSSAVE]");
        if (SaveSms.Contains('[') && SaveSms.Contains(']'))
        {
            SaveSms = ShortCodes.Compile(User, RunOption, SaveSms, DataRow, BaseDetail);
        }

        
        using (DetailList detailList = new DetailList())
        {
            // These three keys are all SendSms receives; the list is disposed when the using block
            // ends.
            detailList.Add("SmsPhone", SmsPhone);
            detailList.Add("SmsText", SmsText);
            detailList.Add("SaveSms", SaveSms);
            
            AdvSms sms = new AdvSms();
            SqlResult Result = sms.SendSms(User, RunOption, detailList);

            return new ActionResult(Result.ResultType, Result.ResultMessage);
        }
    }
    #endregion
}
