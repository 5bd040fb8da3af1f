/*
 * Resolves object-level short codes against the object attached to the current run and returns one
 * of its properties as a FunctionResult. When the run's object is a web-frame object with a
 * parent, the parent's properties are reported instead. Each property accepts a long name and a
 * short name, matched case-insensitively. An unknown action, or a run with no object, produces a
 * Code50001 result carrying the action text.
 */
using System.Linq;
using System;

internal static class ShortCodeObject
{
    public static FunctionResult ShortObject(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (RunOption.Object != null)
        {
            AdvObject DataObject = RunOption.Object;

            // Web-frame objects stand in for their parent here, so "id" on a frame yields the
            // parent's ObjectId; a frame without a parent reports its own values.
            if (DataObject.ObjectPlatform == ObjectPlatform.WebFrame && DataObject.Parent != null)
            {
                DataObject = DataObject.Parent;
            }
            switch (Action.ToLower())
            {
                case "help":
                    return ShowHelpOption(User);
                case "objectid":
                case "id":
                    return new FunctionResult(DataObject.ObjectId.ToString());
                case "objectname":
                case "name":
                    return new FunctionResult(DataObject.ObjectName);
                case "objecttitle":
                case "title":
                    // The title is rendered through the user and run options rather than returned
                    // raw, so the resulting text can depend on the user and on the base detail
                    // passed in.
                    return new FunctionResult(DataObject.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                case "objecturl":
                case "url":
                    return new FunctionResult(DataObject.ObjectUrl);
                case "objecticon":
                case "icon":
                    return new FunctionResult(DataObject.ObjectImg);
                case "objectcode":
                case "code":
                    return new FunctionResult(DataObject.ObjectCode);
                case "programid":
                case "program":
                    return new FunctionResult(DataObject.ProgramId.ToString());
                default:
                    Action.ToLower();
                    return new FunctionResult(ResultType.Code50001, Action);
            }
        }
        else
        {
            // A run with no object cannot answer any action, including "help", so every call here
            // returns Code50001.
            return new FunctionResult(ResultType.Code50001, Action);
        }
    }
    /// <summary>
    /// Appends the accepted action names to a single result, short form before long form for each
    /// property.
    /// </summary>
    private static FunctionResult ShowHelpOption(AdvUser User)
    {
        FunctionResult Result = new FunctionResult();
        Result.Append("id");
        Result.Append("objectid");
        Result.Append("name");
        Result.Append("objectname");
        Result.Append("title");
        Result.Append("objecttitle");
        Result.Append("url");
        Result.Append("objecturl");
        Result.Append("icon");
        Result.Append("objecticon");
        return Result;
    }
}
