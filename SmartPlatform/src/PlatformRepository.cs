/// <summary>
/// Initial registers RunUpdate under "Repository" with UltraPlatform. RunUpdate reads the text
/// between [ACTIONTYPE] tags and returns success only for "run" in any casing; any other value
/// returns the save-error message.
/// </summary>
class PlatformRepository
{
    public static void Initial()
    {
        UltraPlatform.Add("Repository", new BaseOnShort(RunUpdate));
    }

    public static ActionResult RunUpdate(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        var _ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

        switch (_ActionType.ToLower())
        {
            case "run":
                return new ActionResult(ResultType.Success);
            default:
                return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }


}
