
/*
 * Sends an SMS described by tags in UltraCode. Draw accepts only "send". Send reads the phone,
 * text and save-flag tags, packs them into a JsonList under fixed keys, and hands them to
 * AdvSms.SendSms. The result type and note from that call become the returned FunctionResult.
 */
#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformSms
*******************************************************************************
*/

internal static class UltraPlatformSms
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower();

        switch (ActionType)
        {
            case "send": return Send(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    /// <summary>
    /// Sms илгээх
    /// </summary>
    public static FunctionResult Send(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A tag value is compiled only if it contains both '[' and ']'. A plain value such as
        // "12345" is used as written, while "[PHONE]" goes through ShortCodes.Compile.
        string SmsPhone = Code.GetTagBetween(UltraCode, "[SMSPHONE]", "[/SMSPHONE]");
        if (SmsPhone.Contains('[') && SmsPhone.Contains(']'))
            SmsPhone = ShortCodes.Compile(User, RunOption, SmsPhone, DataRow, BaseDetail);

        string SmsText = Code.GetTagBetween(UltraCode, "[SMSTEXT]", "[/SMSTEXT]");
        if (SmsText.Contains('[') && SmsText.Contains(']'))
            SmsText = ShortCodes.Compile(User, RunOption, SmsText, DataRow, BaseDetail);

        string SaveSms = Code.GetTagBetween(UltraCode, "[SMSSAVE]", "[/SMSSAVE]");
        if (SaveSms.Contains('[') && SaveSms.Contains(']'))
            SaveSms = ShortCodes.Compile(User, RunOption, SaveSms, DataRow, BaseDetail);

        using JsonList Parameters = new JsonArray();
        // The keys SmsPhone, SmsText and SaveSms are the names SendSms receives, so renaming them
        // changes what the sender is given.
        Parameters.Add("SmsPhone", SmsPhone);
        Parameters.Add("SmsText", SmsText);
        Parameters.Add("SaveSms", SaveSms);

        AdvSms Sender = new AdvSms();
        SqlResult Result = Sender.SendSms(User, RunOption, Parameters);
        // Unlike the other platform commands, a failed send leaves RunOption.RunStatus unchanged;
        // the caller only sees the result type and note.
        return new FunctionResult(Result.ResultType, Result.Note);
    }
}
