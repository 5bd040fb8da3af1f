/*
 * Writes the BaseDetail values to the browser console as a script, or returns an empty result for
 * save. Draw sends detail, and any unknown ACTIONTYPE, to ConsoleDetail, which wraps one
 * "Name:value" line per item in a console.log call around a JavaScript template literal.
 */
using System;
using System.Net.Mail;
using System.Data;
using System.Linq.Expressions;

class UltraPlatformConsole
{

    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
        {
            case "detail":
                return ConsoleDetail(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "save":
                return ConsoleSave(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return ConsoleDetail(User, RunOption, UltraCode, DataRow, BaseDetail);
        }
    }

    public static FunctionResult ConsoleDetail(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        FunctionResult Result = new FunctionResult("console.log(`\n");
        foreach (JsonItem JsonItem in BaseDetail)
        {
            Result.Append(JsonItem.Name + ":" + EscapeTemplateText(Convert.ToString(JsonItem.Value)) + "\n");
        }
        Result.Append("`");
        return new FunctionResult(JavaScript.ShowScript(Result.ToString() + ")"));
    }


    /// <summary>
    /// Backslashes are escaped first so that the backslashes added before ` and $ are not doubled.
    /// For example, a`b${x} becomes a\`b\${x}, and null becomes empty.
    /// </summary>
    internal static string EscapeTemplateText(string Text)
    {
        return (Text ?? "").Replace("\\", "\\\\").Replace("`", "\\`").Replace("$", "\\$");
    }

    public static FunctionResult ConsoleSave(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult();
    }
}
