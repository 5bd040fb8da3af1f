/// <summary>
/// Reads fields of RunOption.LogItem for a log short code. The action is lowercased, so matching
/// ignores case. The text and message aliases both return LogText.
/// </summary>
public static class ShortCodeLog
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (RunOption.LogItem is not null)
        {
            switch (Action.ToLower())
            {
                case "help":
                    return ShowHelpOption(User);
                case "id":
                case "logid":
                    return new FunctionResult(RunOption.LogItem.LogId.ToString());
                case "title":
                case "logtitle":
                    return new FunctionResult(RunOption.LogItem.LogTitle);
                case "note":
                case "lognote":
                    return new FunctionResult(RunOption.LogItem.LogNote);
                case "text":
                case "message":
                    return new FunctionResult(RunOption.LogItem.LogText);
                default:
                    return new FunctionResult(ResultType.InvalidShortCode, Action);
            }
        }
        else
        {
            // Without a log item, every action, including help and unknown ones, succeeds with the
            // literal text Empty instead of an error.
            return new FunctionResult(ResultType.Success, "Empty");
        }
    }

    /// <summary>
    /// The help output is a fixed list of key names appended to one FunctionResult.
    /// </summary>
    private static FunctionResult ShowHelpOption(AdvUser User)
    {
        FunctionResult Result = new FunctionResult();
        Result.Append("id");
        Result.Append("logid");
        Result.Append("title");
        Result.Append("objecttitle");
        Result.Append("url");
        Result.Append("objecturl");
        Result.Append("icon");
        Result.Append("objecticon");
        return Result;
    }
}
