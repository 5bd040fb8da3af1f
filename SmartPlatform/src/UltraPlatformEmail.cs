/*
 * Sends an email from tag values in an UltraCode string; send is the only ACTIONTYPE, and any
 * other value returns ErrorInParameter. Send reads the SMSPHONE, SMSTEXT and SMSSAVE tags and puts
 * them in a JSON array under SmsPhone, SmsText and SaveSms. It hands that array to
 * AdvEmail.SendEmail, whose result type and note become the FunctionResult.
 */
using System;
using System.Net.Mail;
using System.Data;
using System.Linq.Expressions;
public static class UltraPlatformEmail
{
    /* Controller */
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
        {
            case "send":
                return Send(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorInParameter));
        }
    }
    public static FunctionResult Send(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var EmailPhone = Code.GetTagBetween(UltraCode, "[SMSPHONE]", "[/SMSPHONE]", 0);
        // Text is compiled through ShortCodes only when it holds both [ and ], so text without
        // brackets is passed on verbatim; the same rule applies to all three tags.
        if (EmailPhone.Contains('[') && EmailPhone.Contains(']'))
        {
            EmailPhone = ShortCodes.Compile(User, RunOption, EmailPhone, DataRow, BaseDetail);
        }

        var EmailText = Code.GetTagBetween(UltraCode, "[SMSTEXT]", "[/SMSTEXT]", 0);
        if (EmailText.Contains('[') && EmailText.Contains(']'))
        {
            EmailText = ShortCodes.Compile(User, RunOption, EmailText, DataRow, BaseDetail);
        }

        var SaveSms = Code.GetTagBetween(UltraCode, "[SMSSAVE]", "[/SMSSAVE]", 0);
        if (SaveSms.Contains('[') && SaveSms.Contains(']'))
        {
            SaveSms = ShortCodes.Compile(User, RunOption, SaveSms, DataRow, BaseDetail);
        }

        // The parameter array lives only for this call and is disposed once SendEmail returns.
        using (JsonList jsonParam = new JsonArray())
        {
            jsonParam.Add("SmsPhone", EmailPhone);
            jsonParam.Add("SmsText", EmailText);
            jsonParam.Add("SaveSms", SaveSms);

            AdvEmail AdvEmail = new AdvEmail();
            SqlResult Result = AdvEmail.SendEmail(User, RunOption, jsonParam);
            return new FunctionResult(Result.ResultType, Result.Note);
        }
    }
}
