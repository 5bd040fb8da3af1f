/// <summary>
/// Writes the base detail list to the browser console. "detail", and any action type other than
/// "save", builds a JavaScript console.log call that lists each detail's name and value, wrapped by
/// JavaScript.ShowScript. "save" returns success and does nothing else.
/// </summary>
internal class UltraConsole
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        switch (ActionType.ToLower())
        {
            case "detail":
                return ConsoleDetail(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "save":
                return ConsoleSave(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                {
                    return ConsoleDetail(User, RunOption, UltraCode, DataRow, BaseDetail);
                }
        }
    }

    public static ActionResult ConsoleDetail(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // For a list holding Name=Ann, the script becomes console.log(`\nName:Ann\n`). Each name
        // and value is passed through EscapeTemplateText because it sits inside a backtick
        // template literal. The closing parenthesis is added at the return.
        ActionResult ActionResult = new ActionResult("console.log(`\n");
        foreach (DetailItem Item in BaseDetail)
        {
            ActionResult.Append(UltraPlatformConsole.EscapeTemplateText(Convert.ToString(Item.DetailName)) + ":" + UltraPlatformConsole.EscapeTemplateText(Convert.ToString(Item.DetailValue)) + "\n");
        }
        ActionResult.Append("`");

        return JavaScript.ShowScript(ActionResult.ToString() + ")");
    }      

    public static ActionResult ConsoleSave(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }


}
