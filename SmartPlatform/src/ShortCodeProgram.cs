/*
 * Resolves short codes that read properties of a given program. Only the part of the action before
 * the first '.' selects the property, matched case-insensitively, so "name.x" reads the name.
 * "initial" is checked before the switch and delegates to ProgramInitialCompiler. Optional
 * properties that are null give an empty FunctionResult, and unknown actions give Code50001 with
 * empty text.
 */
using System.Linq;
using System;

internal static class ShortCodeProgram
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, string Action, JsonList ActionList, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Options = Action;
        // For "title.short", Options becomes "title"; an action without a dot is used whole.
        if (Action.Contains('.'))
        {
            Options = Action.Substring(0, Action.IndexOf('.'));
        }
        if (string.Equals(Options, "initial", StringComparison.OrdinalIgnoreCase))
        {
            return new FunctionResult(ProgramInitialCompiler.Check(User, RunOption, BaseDetail));
        }
        switch (Options.ToLower())
        {
            case "id":
                return new FunctionResult(SelectProgram.ProgramId.ToString());
            case "name":
                return new FunctionResult(SelectProgram.ProgramName);
            case "code":
                return new FunctionResult(SelectProgram.ProgramCode);
            case "title":
                // The stored title is passed through the user's language, so the result is the
                // string that language returns for it.
                return new FunctionResult(User.Language.GetString(SelectProgram.ProgramTitle));
            case "icon":
                return new FunctionResult(SelectProgram.CheckIcon(User, RunOption));
            case "active":
                return new FunctionResult(Code.ToBoolean(SelectProgram.ProgramActive));
            case "visible":
                return new FunctionResult(Code.ToBoolean(SelectProgram.ProgramVisible));
            case "schema":
                if (SelectProgram.ProgramSchema != null)
                {
                    return new FunctionResult(SelectProgram.ProgramSchema.SchemaName);
                }
                else
                {
                    return new FunctionResult();
                }
            case "version":
                if (SelectProgram.ProgramVersion != null)
                {
                    return new FunctionResult(SelectProgram.ProgramVersion.ToString());
                }
                else
                {
                    return new FunctionResult();
                }
            case "edition":
                if (SelectProgram.ProgramEdition != null)
                {
                    return new FunctionResult(SelectProgram.ProgramEdition.ToString());
                }
                else
                {
                    return new FunctionResult();
                }
            case "report":
                // The setting key is the first item of ActionList when one is present; otherwise
                // the full action text, dot suffix included, is used, so "report.header" with an
                // empty list looks up "report.header".
                if(ActionList.Count > 0)
                {
                    Action = ActionList[0].ToString();
                }
                return new FunctionResult(SelectProgram.ReportSetting.GetSetting(Action));
            default:
                // The failure result here carries an empty string, unlike the other short-code
                // resolvers, which pass back the action text.
                return new FunctionResult(ResultType.Code50001, string.Empty);
        }
    }
}
