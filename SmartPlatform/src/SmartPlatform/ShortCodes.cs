/*
 * Expands bracketed tags such as [User.Name] inside HTML or text by finding each tag, deciding
 * what kind it is and swapping in the value it resolves to. Initial fills a shared,
 * case-insensitive registry that maps a prefix (the text before the first dot) to a handler.
 * Compile first resolves [IF] blocks with ParserIf, then scans for tags and classifies each with
 * GetModel. A tag is resolved by a registered handler through CompileCode, by
 * UltraCompiler.RunFunction, by a nested Compile, or by RunOption.SelectDetail. Each handler
 * re-parses the tag with ParserDetail into a prefix, an action and named or positional extras.
 * ClearCode later strips any tags that remain unresolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform;

/// <summary>
/// Class ShortCodes.
/// </summary>
public static class ShortCodes
{
    /// <summary>
    /// Registry shared by every caller, keyed by prefix with OrdinalIgnoreCase, so "user" and
    /// "User" are the same entry and Keys() comes back sorted without regard to case.
    /// </summary>
    private static SortedDictionary<string, ShortCode> list =
        new SortedDictionary<string, ShortCode>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Tag names Compile leaves in place for later stages; the match is Array.IndexOf, so it is
    /// exact and case-sensitive ("ROW" is skipped, "row" is not).
    /// </summary>
    private static readonly string[] BaseShorCode = new string[]
    {
        "Page_Content", "Page_ContentClass", "Javascript_Content", "Css_Content", "Browse_Content",
        "Footer_Content", "Header_Content", "Body_Content", "Platform_Content", "ROW", "COL", "DATA"
    };

    #region short

    /// <summary>
    /// Initials this instance.
    /// </summary>
    public static void Initial()
    {
        //Main
        Add("Language", ShortLanguage).Hint = "Get Translate Text from User Language";
        // Compile can only dispatch prefixed tags after this method has run. Since Add keeps the
        // first handler stored for a prefix, calling Initial again leaves the registry as it was,
        // and the Hint values are set on objects that are not stored.
        Add("User", ShortUser).Hint = "Get User Information and Setting";
        Add("Page", ShortPage).Hint = "Get Page Information";
        Add("Browser", ShortBrowser).Hint = "User Browser Option";
        Add("This", ShortThis).Hint = "Run This Object Options";
        Add("Object", ShortObject).Hint = "Object Information and Detail Information";
        Add("Item", ShortItem).Hint = "Object Item";
        // The "ItemRoot" prefix is served by the component handler, not by ShortItem.
        Add("ItemRoot", ShortComponent).Hint = "Root Item Use in Component";
        Add("Access", ShortAccess).Hint = "User Access in Object";
        Add("Rule", ShortRule).Hint = "Program Rule and Object Rule";
        Add("Permission", ShortPermission).Hint = "User Access in Object";
        Add("Cookie", ShortCookie).Hint = "Cookie Detail";
        Add("Setting", ShortSetting).Hint = "Program Setting / Application Setting";
        Add("AppInfo", ShortAppInfo).Hint = "Application Information and Setting";
        // "Application" and "AppInfo" are two keys that share one handler, so either prefix gives
        // the same result.
        Add("Application", ShortAppInfo).Hint = "Application Information and Setting";
        Add("Action", ShortAction).Hint = "Run Action(Object)";
        Add("App", ShortAppAction).Hint = "Run web app(Object)";
        Add("Frame", ShortFrameAction).Hint = "Run web Frame(Object)";
        Add("Container", ShortContainer).Hint = "Frame Detail";
        Add("Detail", ShortDetail).Hint = "List of Input Parameter";
        Add("Business", ShortBusiness).Hint = "Business Detail";
        Add("Businesses", ShortBusinesses).Hint = "Businesses Detail";
        Add("Program", ShortProgram).Hint = "Program Information";
        Add("Programs", ShortPrograms).Hint = "List of Programs";
        Add("Parameter", ShortParameter).Hint = "List of Business and Program Parameter";
        Add("Database", ShortDataBase).Hint = "Database Information";
        Add("Log", ShortLog).Hint = "Get Log";
        Add("Cache", ShortCache).Hint = "Get Cache Data";
        Add("State", ShortState).Hint = "Get State";
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="ItemCode">The item code.</param>
    /// <param name="Action">The action.</param>
    public static ShortCode Add(string ItemCode, BaseOnShort Action)
    {
        // A new ShortCode is built on every call, even when the key already exists.
        var ret = new ShortCode(ItemCode, Action);
        // When the key is a duplicate (compared without case), the first registration stays and
        // this one is not stored.
        if (!list.ContainsKey(ItemCode))
        {
            list.Add(ItemCode, ret);
        }
        // The object is returned even when it was not stored, so setting a Hint on a duplicate has
        // no effect on the registry.
        return ret;
    }

    /// <summary>
    /// Keys.
    /// </summary>
    /// <returns>List&lt;System.String&gt;.</returns>
    public static List<string> Keys()
    {
        if (list != null)
        {
            // Builds a new list on each call, so callers can change it without touching the
            // registry.
            return list.Keys.ToList();
        }
        return null;
    }

    /// <summary>
    /// Count
    /// </summary>
    public static int Count
    {
        get
        {
            if (list != null)
            {
                // Counts distinct prefixes, so aliases such as "AppInfo" and "Application" count
                // as two entries.
                return list.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// Gets the item.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>ShortCode.</returns>
    public static ShortCode GetItem(string name)
    {
        // Lookup ignores case; an unknown name returns null instead of throwing.
        if (list != null && list.ContainsKey(name))
        {
            return list[name];
        }
        return null;
    }

    /// <summary>
    /// Parsers the detail.
    /// </summary>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="Short">The short.</param>
    /// <param name="Action">The action.</param>
    /// <returns>JsonList.</returns>
    public static JsonList ParserDetail(string ShortCode, out string Short, out string Action)
    {
        // The result is always a new JsonArray, never null, so handlers can enumerate it without a
        // null check. Short and Action start as the whole input, and that is what they keep when
        // the input has no dot.
        JsonList result = new JsonArray();
        Short = ShortCode;
        Action = ShortCode;

        // Input without a dot yields no extras, so Short and Action both equal the input.
        if (ShortCode.Contains('.'))
        {
            // Each pass takes one segment off the front. The loop stops when the text runs out or
            // after Application.MaxActionRun segments, which bounds the work on very long chains.
            for (int xr = 0; !string.IsNullOrEmpty(ShortCode) && xr < Application.MaxActionRun; xr++)
            {
                string tmpLine;

                if (ShortCode.Contains('.'))
                {
                    // A segment that starts with '[' before the first dot is taken whole up to its
                    // ']', so dots inside a nested tag do not split it. When no '[' is present,
                    // IndexOf returns -1 and passes the first test, so only the ']' test decides.
                    if (ShortCode.IndexOf("[") < ShortCode.IndexOf('.') && ShortCode.IndexOf("]") > 0)
                    {
                        int tmpIndex = ShortCode.IndexOf("]");
                        // Example: for the remainder "[Detail.Id]", tmpIndex is 10, so tmpLine is
                        // "[Detail.Id]" and the rest becomes empty.
                        tmpLine = ShortCode.Substring(0, tmpIndex + 1);
                        if (tmpIndex < ShortCode.Length)
                        {
                            ShortCode = ShortCode.Substring(tmpIndex + 1);
                        }
                    }
                    else
                    {
                        // Normal case: the segment runs up to the first dot, and the text after
                        // the dot is kept for the next pass.
                        int tmpIndex = ShortCode.IndexOf('.');
                        tmpLine = ShortCode.Substring(0, tmpIndex);
                        if (tmpIndex < ShortCode.Length)
                        {
                            ShortCode = ShortCode.Substring(tmpIndex + 1);
                        }
                        else
                        {
                            ShortCode = string.Empty;
                        }
                    }
                }
                else
                {
                    // The last segment has no dot after it, so it takes all the remaining text and
                    // the loop ends.
                    tmpLine = ShortCode;
                    ShortCode = string.Empty;
                }

                // Segment roles depend on position. Example: "Action.Save.Id=5.x" gives Short
                // "Action" and Action "Save", then Id=5 as a named extra and x as Param1.
                if (xr == 0)
                {
                    Short = tmpLine;
                }
                else if (xr == 1)
                {
                    Action = tmpLine;
                }
                else if (!string.IsNullOrEmpty(tmpLine))
                {
                    // Only the first two pieces of the split are used, so "a=b=c" stores a with
                    // value "b", and text with nothing before '=' still gets a key.
                    if (tmpLine.Contains('='))
                    {
                        string[] bl;
                        bl = tmpLine.Split('=');
                        if (bl.Length > 1)
                        {
                            result.Add(bl[0], bl[1]);
                        }
                    }
                    else
                    {
                        // Positional names count every segment after the action, named ones
                        // included. In "P.A.k=v.x", x is the fourth segment (xr 3) and becomes
                        // Param1, not Param0. An empty segment is skipped but still uses up a
                        // number.
                        result.Add("Param" + (xr - 2).ToString(), tmpLine);
                    }
                }


            }
        }
        // The caller owns the list and disposes it through its using declaration.
        return result;
    }

    /// <summary>
    /// Shorts the language.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDeatil">The base deatil.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortLanguage(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDeatil)
    {
        string Short, Action;
        // Every handler gets the whole tag text, including its prefix, and parses it again here.
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get Language.
        string result = User.Language.GetString(Action);
        // A translated string can itself contain tags, so it is compiled against the same user,
        // row and detail before being returned.
        if (Code.CheckShortCode(result))
        {
            result = Compile(User, RunOption, result, DataRow, BaseDeatil);
        }
        return new FunctionResult(ResultType.Successful, result);
    }

    /// <summary>
    /// Shorts the user.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDeatil">The base deatil.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortUser(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDeatil)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // The action segment may be a tag itself (for example "User.[Detail.Key]"), so it is
        // resolved first and its value is used as the option name.
        if (Code.CheckShortCode(Action))
        {
            Action = Compile(User, RunOption, Action, DataRow, BaseDeatil);
        }
        // The user is passed both as the caller and as the subject of the lookup.
        return ShortCodeUser.GetOption(User, RunOption, User, Action, FullDetail, DataRow, BaseDeatil);

    }

    private static FunctionResult ShortPage(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // Page lookups get the parsed extras along with the outer detail, so named arguments reach
        // ShortCodePage.
        return ShortCodePage.GetOption(User, RunOption, Action, FullDetail, DataRow, BaseDetail);
    }

    private static FunctionResult ShortBrowser(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // Only the action name is used, and it goes to the browser of the current page.
        return RunOption.Page.Browser.GetOption(Action);
    }

    private static FunctionResult ShortThis(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        // "This" needs a current object on the run option; without one, the result is an error
        // carrying the tag text, and nothing is parsed.
        if (RunOption.Object == null)
        {
            return new FunctionResult(ResultType.Error, "Error" + ShortCode);
        }
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // The deeper level is counted by Platform.Ready in nested Compile calls. The finally block
        // undoes the increment on every return path, the early error return included.
        RunOption.DeepLevel++;
        try
        {
        if (Code.CheckShortCode(Action))
        {
            // A computed action is trimmed, because compiled output can carry surrounding
            // whitespace that would not match an action name.
            Action = Code.Trim(Compile(User, RunOption, Action, DataRow, BaseDetail));
        }
        // An empty action, whether typed or produced by compiling, returns the user-language
        // empty-action message and runs nothing.
        if (string.IsNullOrEmpty(Action))
        {
            return new FunctionResult(User.Message(Messages.ErrorEmptyAction));
        }
        if (FullDetail != null && FullDetail.Count > 0)
        {
            foreach (JsonItem tmp in FullDetail)
            {
                // Only values that hold both brackets are compiled, and the result is written back
                // into the parsed list before it is used as parameters.
                if (tmp.ToString().Contains('[') && tmp.ToString().Contains(']'))
                {
                    tmp.Value = Compile(User, RunOption, tmp.ToString(), DataRow, BaseDetail);
                }
            }
            // The action name is lowercased before the lookup. When any extras were given they
            // replace BaseDetail as the detail for the action, and the outer detail is not merged
            // in.
            return new FunctionResult(ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, Action.ToLower(),
                DataRow, FullDetail, false, false));
        }
        // With no extras the action runs against the caller's BaseDetail.
        return new FunctionResult(ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, Action.ToLower(),
            DataRow, BaseDetail, false, false));
        }
        finally
        {
            RunOption.DeepLevel--;
        }
    }

    private static FunctionResult ShortObject(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        return ShortCodeObject.ShortObject(User, RunOption, Action, FullDetail, DataRow, BaseDetail);
    }

    private static FunctionResult ShortItem(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        return ShortCodeItem.GetOption(User, RunOption, Action, FullDetail, DataRow, BaseDetail);
    }

    private static FunctionResult ShortContainer(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        return ShortCodeContainer.GetOption(User, RunOption, Action, FullDetail, DataRow, BaseDetail);

    }

    private static FunctionResult ShortComponent(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        return ShortCodeComponent.GetOption(User, RunOption, Action, FullDetail, DataRow, BaseDetail);

    }

    /// <summary>
    /// Shorts the access.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortAccess(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get Access.
        bool Access = User.Program(RunOption).CheckAccess(User, RunOption, Action);
        // Returns the text "true" or "false" in lower case, so templates can compare it with
        // literal strings.
        return new FunctionResult(Access.ToString().ToLower());
    }

    private static FunctionResult ShortRule(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // The rule text is compiled before it is returned, so a rule value can hold tags of its
        // own.
        string Resul = User.Program(RunOption).CheckRule(User, RunOption, Action);
        return new FunctionResult(Compile(User, RunOption, Resul, DataRow, BaseDetail));
    }

    /// <summary>
    /// Shorts the permission.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortPermission(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {

        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get Permission.
        bool Permission = User.Program(RunOption).CheckPermission(User, RunOption, Action);
        // Same "true"/"false" lower-case text as Access, but taken from the permission check.
        return new FunctionResult(Permission.ToString().ToLower());
    }

    private static FunctionResult ShortCookie(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // Both the cookie collection and the named entry must be non-null; a missing cookie gives
        // an error result whose value is the tag text.
        if (RunOption.Page.Cookies != null && RunOption.Page.Cookies[Action] != null)
        {
            return new FunctionResult(RunOption.Page.Cookies[Action].ToString());
        }
        // Error results keep the original tag text so the caller can leave the tag unresolved.
        return new FunctionResult(ResultType.Error, ShortCode);

    }

    /// <summary>
    /// Shorts the setting.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortSetting(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get Setting. 
        BaseSetting BSe = User.Business(RunOption).Settings[Action];
        // Settings are looked up business first, then program, then application, and the first
        // non-null wins; a business setting hides a program or application setting with the same
        // name.
        if (BSe == null)
        {
            BSe = User.Program(RunOption).Settings[Action];
        }
        if (BSe == null)
        {
            BSe = Application.Settings[Action];
        }



        if (BSe != null)
        {
            // The value is trimmed because settings are often stored with surrounding whitespace.
            return new FunctionResult(Code.Trim(BSe.ToString()));
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    /// <summary>
    /// Shorts the application information.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortAppInfo(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // Only the action name, row and outer detail are passed on; the parsed extras are not.
        return ShortCodeApplication.GetOption(User, RunOption, Action, DataRow, BaseDetail);
    }

    /// <summary>
    /// Shorts the action.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortAction(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);

        // Lets the action name come from another tag, such as "Action.[Detail.Next]".
        if (Code.CheckShortCode(Action))
        {
            Action = Compile(User, RunOption, Action, DataRow, BaseDetail);
        }
        // Falls back to Code.UserProgram when the user has no current program, so the child run
        // always has a program id.
        int ProgramId = Code.UserProgram;
        if (User.Program(RunOption) != null)
        {
            ProgramId = User.Program(RunOption).ProgramId;
        }

        // The child run option is derived from the caller and disposed when the method returns;
        // the action runs in it so that changes to keys and variables stay apart until
        // UpdateParameter copies them back.
        using var newRunOption = new RunOption(RunOption, ProgramId, Action, ActType.Short);
        // The caller's depth rises while the action runs, so tags the action compiles are measured
        // one level deeper by Platform.Ready.
        RunOption.DeepLevel++;

        // RunSystem marks the child as run by the system rather than by a direct user request.
        newRunOption.RunType = RunType.RunSystem;

        AdvConsoleItem console = null;
        // In debug mode a console entry is opened with the caller's state and the parsed extras as
        // quoted strings, and it is completed after the run.
        if (RunOption.IsDebugMode())
        {
            console = Application.CreateConsole(User, newRunOption, DebugType.Action, Action,
                RunOption.SaveToJson(User), DetailCompiler.SaveToJson(FullDetail, DataType.String, '\"'));
        }

        // Extras whose names parse as a SystemKey are applied to the child as system keys instead
        // of being left only as plain parameters.
        foreach (var item in FullDetail)
        {
            if (Code.TryEnum(typeof(SystemKey), item.Name, out object key))
            {
                newRunOption.SetSystemKey(User, (SystemKey)key, item.ToString());
            }
        }
        // A "_ActionType" extra sets the child's action type, for example
        // "Action.Save._ActionType=Insert".
        if (!FullDetail.IsNullOrEmpty("_ActionType"))
        {
            newRunOption.ActionType = FullDetail["_ActionType"].ToString();
        }

        FunctionResult result;
        if (FullDetail != null && FullDetail.Count > 0)
        {

            foreach (JsonItem tmp in FullDetail)
            {
                // Values are compiled against the child run option, so system keys set above are
                // already in place when they are resolved.
                if (Code.CheckShortCode(tmp.ToString()))
                {
                    tmp.Value = Compile(User, newRunOption, tmp.ToString(), DataRow, BaseDetail);
                }
            }

            //Add BaseDetail.
            if (BaseDetail != null && BaseDetail.Count > 0)
            {
                // The outer detail becomes child variables only when extras were given; in that
                // case the extras are the parameters and the outer values stay readable as
                // variables.
                foreach (JsonItem addJsonItem in BaseDetail)
                {
                    newRunOption.AddVariable(addJsonItem);
                }
            }

            // Parameters are built from the extras, compiled values included.
            result = new FunctionResult(Application.Run(User, newRunOption, Action, new Parameters(FullDetail)));

        }
        else
        {
            // With no extras, the outer detail is passed straight through as the parameters.
            result = new FunctionResult(Application.Run(User, newRunOption, Action, new Parameters(BaseDetail)));
        }
        // Restores the caller's depth after the run.
        RunOption.DeepLevel--;


        // Copies parameter changes made by the action back into the caller, so later tags in the
        // same page can see them.
        RunOption.UpdateParameter(newRunOption);

        if (console != null)
        {
            // The console entry is closed with the result type and the caller's state after the
            // run.
            Application.SaveConsole(User, newRunOption, console, result.ResultType,
                RunOption.SaveToJson(User, BaseDetail), string.Empty);
        }

        // A NotAccess result is replaced by a rendered error page that carries the original result
        // text in its note, so the page shows the error page instead of the raw result.
        if (result.ResultType == ResultType.NotAccess)
        {
            using ActionMessage mrs = new ActionMessage(result.ResultType);
            mrs.Message = Messages.ErrorNotAccess;
            mrs.Note = result.ToString();
            mrs.Page_Type = PageType.Error;
            return new FunctionResult(UltraPage.ShowError(User, RunOption, mrs));
        }

        return result;

    }

    /// <summary>
    /// Shorts the application action.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortAppAction(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        if (Code.CheckShortCode(Action))
        {
            Action = Compile(User, RunOption, Action, DataRow, BaseDetail);
        }
        int ProgramId = Code.UserProgram;
        if (User.Program(RunOption) != null)
        {
            ProgramId = User.Program(RunOption).ProgramId;
        }

        // Same flow as ShortAction, except the action runs through Application.RunApp and there is
        // no "_ActionType" handling.
        using var newRunOption = new RunOption(RunOption, ProgramId, Action, ActType.Short);

        RunOption.DeepLevel++;

        newRunOption.RunType = RunType.RunSystem;

        AdvConsoleItem console = null;
        if (RunOption.IsDebugMode())
        {
            console = Application.CreateConsole(User, newRunOption, DebugType.Action, Action,
                RunOption.SaveToJson(User), DetailCompiler.SaveToJson(FullDetail, DataType.String, '\"'));
        }

        foreach (var item in FullDetail)
        {
            if (Code.TryEnum(typeof(SystemKey), item.Name, out object key))
            {
                newRunOption.SetSystemKey(User, (SystemKey)key, item.ToString());
            }
        }

        FunctionResult result;
        if (FullDetail != null && FullDetail.Count > 0)
        {

            foreach (JsonItem tmp in FullDetail)
            {
                // Here values are compiled only when they contain both brackets, not whenever
                // Code.CheckShortCode reports a tag.
                if (!string.IsNullOrEmpty(tmp.ToString()) && tmp.ToString().Contains('[') && tmp.ToString().Contains(']'))
                {
                    tmp.Value = Compile(User, newRunOption, tmp.ToString(), DataRow, BaseDetail);
                }
            }

            //Add BaseDetail.
            if (BaseDetail != null && BaseDetail.Count > 0)
            {
                foreach (JsonItem addJsonItem in BaseDetail)
                {
                    newRunOption.AddVariable(addJsonItem);
                }
            }

            // The post-increment hands RunApp the depth before this increment and raises the
            // caller's depth afterwards.
            result = new FunctionResult(Application.RunApp(User, newRunOption, Action, RunOption.DeepLevel++,
              new Parameters(FullDetail)));

        }
        else
        {
            result = new FunctionResult(Application.RunApp(User, newRunOption, Action, RunOption.DeepLevel++,
              new Parameters(BaseDetail)));
        }


        RunOption.UpdateParameter(newRunOption);

        if (console != null)
        {
            Application.SaveConsole(User, newRunOption, console, result.ResultType,
                RunOption.SaveToJson(User, BaseDetail), string.Empty);
        }

        if (result.ResultType == ResultType.NotAccess)
        {
            using ActionMessage mrs = new ActionMessage(result.ResultType);
            mrs.Message = Messages.ErrorNotAccess;
            mrs.Note = result.ToString();
            mrs.Page_Type = PageType.Error;
            return new FunctionResult(UltraPage.ShowError(User, RunOption, mrs));
        }

        return result;

    }

    /// <summary>
    /// Shorts the frame action.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortFrameAction(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        if (Code.CheckShortCode(Action))
        {
            Action = Compile(User, RunOption, Action, DataRow, BaseDetail);
        }
        int ProgramId = Code.UserProgram;
        if (User.Program(RunOption) != null)
        {
            ProgramId = User.Program(RunOption).ProgramId;
        }
        // Same flow as ShortAction, but the action runs through Application.RunFrame.
        using var newRunOption = new RunOption(RunOption, ProgramId, Action, ActType.Short);

        RunOption.DeepLevel++;
        // The child shares the caller's current object, so the frame works on the same object as
        // the page.
        newRunOption.Object = RunOption.Object;
        newRunOption.RunType = RunType.RunSystem;

        AdvConsoleItem console = null;
        if (RunOption.IsDebugMode())
        {
            console = Application.CreateConsole(User, newRunOption, DebugType.Action, Action,
                RunOption.SaveToJson(User), DetailCompiler.SaveToJson(FullDetail, DataType.String, '\"'));
        }

        foreach (JsonItem item in FullDetail)
        {
            if (Code.TryEnum(typeof(SystemKey), item.Name, out object key))
            {
                newRunOption.SetSystemKey(User, (SystemKey)key, item.ToString());
            }
        }

        FunctionResult result;
        if (FullDetail != null && FullDetail.Count > 0)
        {

            foreach (JsonItem tmp in FullDetail)
            {
                if (!string.IsNullOrEmpty(tmp.ToString()) && tmp.ToString().Contains('[') && tmp.ToString().Contains(']'))
                {
                    tmp.Value = Compile(User, newRunOption, tmp.ToString(), DataRow, BaseDetail);
                }
            }

            //Add BaseDetail.
            if (BaseDetail != null && BaseDetail.Count > 0)
            {
                foreach (JsonItem addJsonItem in BaseDetail)
                {
                    newRunOption.AddVariable(addJsonItem);
                }
            }

            result = new FunctionResult(Application.RunFrame(User, newRunOption, Action, new Parameters(FullDetail)));

        }
        else
        {
            result = new FunctionResult(Application.RunFrame(User, newRunOption, Action,
                new Parameters(BaseDetail)));
        }

        RunOption.UpdateParameter(newRunOption);
        if (console != null)
        {
            Application.SaveConsole(User, newRunOption, console, result.ResultType,
                RunOption.SaveToJson(User, BaseDetail), string.Empty);
        }

        // Unlike Action and App, a NotAccess result is returned as is, without building an error
        // page.
        return result;
    }

    /// <summary>
    /// Shorts the detail.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortDetail(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // An action containing '(' is treated as a function call, for example "Detail.len(Name)".
        if (Action.Contains('('))
        {
            // The function path is refused when the action is itself a valid tag, and an error
            // with the tag text is returned.
            if (Code.ValidShortCode(Action))
            {
                return new FunctionResult(ResultType.Error, ShortCode);
            }
            // Unequal counts of '(' and ')' mean an unbalanced call, which also returns an error
            // without being run.
            if (Code.CountOccurrences(Action, '(') != Code.CountOccurrences(Action, ')'))
            {
                return new FunctionResult(ResultType.Error, ShortCode);
            }
            return new FunctionResult(Code.Trim(UltraCompiler.RunFunction(User, RunOption, null, null,
                Action, DataRow, BaseDetail, false)));
        }
        //Get Detail.
        Action = ShortCode.Substring(7);
        // Above, the action is replaced by everything after the 7-character "Detail." prefix, so
        // dotted paths stay whole: "Detail.a.b" looks up "a.b", not just "a".
        JsonItem result = RunOption.SelectDetail(Action, DataRow, BaseDetail);
        if (result != null)
        {
            return new FunctionResult(result.ToString());
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    /// <summary>
    /// Shorts the businesses.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortBusinesses(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // "count" (any case) returns how many businesses the user has, not a business named count.
        if (string.Equals(Action, "count", StringComparison.OrdinalIgnoreCase))
        {
            int Count = User.Businesses(RunOption).Count;
            return new FunctionResult(Count.ToString());
        }
        // Otherwise the action names a business in the user's collection.
        Business business = User.Businesses(RunOption)[Action];
        if (business != null)
        {
            //Get FieldName
            var FieldName = "";
            // The field name is taken from FieldName, then Name, then the first positional extra.
            // Example: "Businesses.Sales.Title" gives Param0 "Title".
            if (!FullDetail.IsNull("FieldName"))
            {
                FieldName = FullDetail["FieldName"].ToString();
            }
            else if (!FullDetail.IsNull("Name"))
            {
                FieldName = FullDetail["Name"].ToString();
            }
            else if (!FullDetail.IsNull("Param0"))
            {
                FieldName = FullDetail["Param0"].ToString();
            }
            if (!string.IsNullOrEmpty(FieldName))
            {
                return ShortCodeBusiness.GetOption(User, RunOption, business,
                    FieldName, FullDetail, DataRow, BaseDetail);
            }
            // A business found without any field name still returns an error with the tag text.
            return new FunctionResult(ResultType.Error, ShortCode);
        }
        return new FunctionResult(ResultType.Error, ShortCode);

    }

    /// <summary>
    /// Shorts the business.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortBusiness(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);

        Business business = User.Business(RunOption);
        if (business != null)
        {
            return ShortCodeBusiness.GetOption(User, RunOption, business, Action, FullDetail, DataRow, BaseDetail);
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    /// <summary>
    /// Shorts the program.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortProgram(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);

        ProgramBase program = User.Program(RunOption);
        if (program != null)
        {
            return ShortCodeProgram.GetOption(User, RunOption, program, Action, FullDetail, DataRow, BaseDetail);
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    /// <summary>
    /// Shorts the programs.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortPrograms(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);

        // "count" counts the programs of the current business only, not every program.
        if (string.Equals(Action, "count", StringComparison.OrdinalIgnoreCase))
        {
            int Count = User.Business(RunOption).Programs.Count;
            return new FunctionResult(Count.ToString());
        }

        // Programs are looked up inside the current business, and the field name follows the same
        // FieldName, Name, Param0 order as in ShortBusinesses.
        ProgramBase program = User.Business(RunOption).Programs[Action];
        if (program != null)
        {
            //Get FieldName
            var FieldName = "";
            if (!FullDetail.IsNull("FieldName"))
            {
                FieldName = FullDetail["FieldName"].ToString();
            }
            else if (!FullDetail.IsNull("Name"))
            {
                FieldName = FullDetail["Name"].ToString();
            }
            else if (!FullDetail.IsNull("Param0"))
            {
                FieldName = FullDetail["Param0"].ToString();
            }

            if (!string.IsNullOrEmpty(FieldName))
            {
                return ShortCodeProgram.GetOption(User, RunOption, program, FieldName, FullDetail,
                    DataRow, BaseDetail);
            }
            return new FunctionResult(ResultType.Error, ShortCode);
        }
        // A missing program gives the user-language find-program message instead of the tag text.
        return new FunctionResult(ResultType.Error, User.Message(Messages.ErrorFindProgram));
    }

    /// <summary>
    /// Shorts the parameter.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortParameter(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        // Program parameters are checked before business parameters, so a program value hides a
        // business value with the same name.
        ProgramBase program = User.Program(RunOption);
        if (program != null && program.Parameters != null)
        {
            if (!program.Parameters.IsNull(Action))
            {
                ProgramParameter pm = program.Parameters[Action];
                // A value that holds tags is compiled and written back into ParameterValue, so
                // later reads get the stored result and do not compile it again.
                if (Code.CheckShortCode(pm.ToString()))
                {
                    pm.ParameterValue = Code.Trim(UltraCompiler.Compile(User, RunOption, pm.ToString(), DataRow,
                        BaseDetail, 0, false).ToString());
                }
                return new FunctionResult(Code.Trim(pm.ToString()));
            }
        }

        // Reached only when the program has no such parameter or there is no program.
        Business business = User.Business(RunOption);
        if (business != null && business.Parameters != null)
        {
            if (!business.Parameters.IsNull(Action))
            {
                BusinessParameter pm = business.Parameters[Action];
                if (Code.CheckShortCode(pm.ToString()))
                {
                    pm.ParameterValue = Code.Trim(UltraCompiler.Compile(User, RunOption, pm.ToString(), DataRow,
                        BaseDetail, 0, false).ToString());
                }
                return new FunctionResult(Code.Trim(pm.ToString()));
            }

        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    /// <summary>
    /// Shorts the data base.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortDataBase(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);

        ProgramBase program = User.Program(RunOption);
        if (program != null)
        {
            // Database details come from the current program's id, and the parsed extras are
            // passed on to BaseSetting.
            DatabaseInfo dba = new DatabaseInfo(User, RunOption, program.ProgramId);
            if (dba != null)
            {
                return dba.BaseSetting(User, RunOption, FullDetail, Action, DataRow, BaseDetail);
            }
            return new FunctionResult(ResultType.Error, "Error" + ShortCode);
        }
        return new FunctionResult(ResultType.Error, ShortCode);

    }

    /// <summary>
    /// Shorts the log.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <param name="runOption">The run option.</param>
    /// <param name="shortCode">The short code.</param>
    /// <param name="dataRow">The data row.</param>
    /// <param name="baseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortLog(AdvUser user, RunOption runOption, string shortCode,
        AdvDataRow dataRow, JsonList baseDetail)
    {
        string shortCD, action;
        using var fullDetail = ParserDetail(shortCode, out shortCD, out action);
        // Passes the action and the parsed extras straight to ShortCodeLog.
        return ShortCodeLog.GetOption(user, runOption, action, fullDetail, dataRow, baseDetail);
    }

    /// <summary>
    /// Shorts the cache.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDeatil">The base deatil.</param>
    /// <returns>FunctionResult.</returns>
    private static FunctionResult ShortCache(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDeatil)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get Cache.  
        if (!Application.Cache.IsNullOrEmpty(Action))
        {
            // The cache is shared by the application, so the value is the same for every user.
            return new FunctionResult(Application.Cache[Action].ToString());
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    private static FunctionResult ShortState(AdvUser User, RunOption RunOption, string ShortCode,
        AdvDataRow DataRow, JsonList BaseDeatil)
    {
        string Short, Action;
        using var FullDetail = ParserDetail(ShortCode, out Short, out Action);
        //Get State.  
        if (RunOption.Page.State != null && RunOption.Page.State[Action] != null)
        {
            // State is read from the current page and returned as text; a missing entry gives an
            // error with the tag text.
            return new FunctionResult(RunOption.Page.State[Action].ToString());
        }
        return new FunctionResult(ResultType.Error, ShortCode);
    }

    #endregion short

    #region private

    /// <summary>
    /// Splices NewValue in place of OldValue at a known position instead of replacing every copy.
    /// Example: "a[X]b" at index 1 with "[X]" and "Y" gives "aYb". An index of -1 returns the text
    /// unchanged.
    /// </summary>
    private static FunctionResult Replace(string Html, int index, string OldValue, string NewValue)
    {
        if (index != -1)
        {
            return new FunctionResult(Html.Substring(0, index) + NewValue + Html.Substring(index + OldValue.Length));
        }
        return new FunctionResult(Html);
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <param name="FieldName">The field name.</param>
    /// <returns>ShortCodeModel.</returns>
    private static ShortCodeModel GetModel(string FieldName)
    {
        //ShortCode
        if (FieldName.Contains('.'))
        {
            // A dotted name counts as a registered tag only when its prefix is in the registry.
            // "Foo.Bar" with no "Foo" entry falls through and ends as a Detail lookup.
            string sp = FieldName.Substring(0, FieldName.IndexOf('.'));
            if (list.ContainsKey(sp))
            {
                return ShortCodeModel.ShortCode;
            }

        }

        // When both '(' and '[' appear, whichever comes first decides: "len([Name])" is a
        // Function, while "[A](x)" is a SubCode.
        if (FieldName.Contains('('))
        {
            if (FieldName.Contains('[') && FieldName.Contains(']'))
            {
                if (FieldName.IndexOf('(') < FieldName.IndexOf('['))
                {
                    return ShortCodeModel.Function;
                }
                return ShortCodeModel.SubCode;
            }
            return ShortCodeModel.Function;

        }
        if (FieldName.Contains('[') && FieldName.Contains(']'))
        {
            // Names starting "[_ULTRACODE" are classed as None, which Compile has no case for, so
            // they stay as they are.
            if (FieldName.StartsWith("[_ULTRACODE"))
            {
                return ShortCodeModel.None;
            }
            return ShortCodeModel.SubCode;
        }
        // Anything else, such as "Name" or "Foo.Bar", is looked up as a detail value.
        return ShortCodeModel.Detail;
    }

    /// <summary>
    /// Compiles the specified user.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="Html">The HTML.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>ActionResult.</returns>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, ActionResult Html,
        AdvDataRow DataRow, JsonList BaseDetail, int DeepLevel = 0, bool ResultMinify = false)
    {
        // The wrapper overloads forward to the five-argument string overload and wrap its output
        // in the matching result type.
        return new ActionResult(Compile(User, RunOption, Html.ToString(), DataRow, BaseDetail));
    }

    public static FunctionResult Compile(AdvUser User, RunOption RunOption, FunctionResult Html,
    AdvDataRow DataRow, JsonList BaseDetail, bool ResultMinify = false)
    {
        return new FunctionResult(Compile(User, RunOption, Html.ToString(), DataRow, BaseDetail));
    }

    public static string Compile(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow,
        JsonList BaseDetail, int DeepLevel, bool ResultMinify = false)
    {
        return Compile(User, RunOption, Html, DataRow, BaseDetail);
    }


    /// <summary>
    /// Compiles the specified user.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="Html">The HTML.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>System.String.</returns>
    public static string Compile(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow,
        JsonList BaseDetail)
    {
        // Text without both brackets cannot hold a tag and is returned as is, which also covers
        // null and empty input.
        if (string.IsNullOrEmpty(Html) || !Html.Contains('[') || !Html.Contains(']'))
        {
            return Html;
        }

        try
        {
            // Platform.Ready is given the current depth; when it refuses, the error is logged and
            // the stop-loop message is returned in place of the whole text.
            if (!Platform.Ready(User, RunOption, RunOption.DeepLevel))
            {
                Application.ApplicationLog.Append(LogType.Error,
                    Application.Message(Messages.ErrorInCompilePage), Application.Message(Messages.ErrorStopLoop));
                return User.Message(Messages.ErrorStopLoop);
            }

            // Conditional blocks are resolved before the tag scan, so only the chosen branch gets
            // compiled.
            if (Html.Contains("[IF]"))
            {
                Html = ParserIf(User, RunOption, Html, DataRow, BaseDetail);
            }

            using JsonList replaceCode = new JsonArray();
            // The scan visits each '[' from left to right; Finda is set on every path to the
            // position where the next search starts.
            int index = Html.IndexOf("[", 0);
            while (index != -1 && index < Html.Length)
            {
                int Finda;
                int char2int = index + 1;
                // Only a '[' whose next character passes Code.CheckStart can open a tag; other
                // brackets, such as in script or CSS, are stepped over one character at a time.
                char tagChar = Html[char2int];
                if (Code.CheckStart(tagChar))
                {
                    // GetTagBetween returns the text inside the brackets starting at index and
                    // sets Finda to -1 when no closing bracket is found.
                    string ShortCode = Code.GetTagBetween(Html, '[', ']', index, out Finda);
                    // Base layout names and "_ULTRA"/"_SHORT" tags are left alone. The "_SHORT"
                    // check keeps the [_SHORTCODEn] placeholders this method inserts from being
                    // compiled again.
                    if (Finda != -1 && Code.ValidShortCode(ShortCode) &&
                        Array.IndexOf(BaseShorCode, ShortCode) == -1 && !ShortCode.StartsWith("_ULTRA") &&
                        !ShortCode.StartsWith("_SHORT"))
                    {

                        bool ShortCodeInside = false;
                        string ReplaceHtml = "[" + ShortCode + "]";
                        
                        // ShortCodeInside records whether the tag resolved; ReplaceHtml starts as
                        // the bracketed tag, so an unresolved tag stays in place.
                        switch (GetModel(ShortCode))
                        {
                            case ShortCodeModel.ShortCode:
                                // Only a Successful result counts as resolved; an error result,
                                // such as an unknown prefix, leaves the tag in the text.
                                var codeResult = CompileCode(User, RunOption, ShortCode, DataRow, BaseDetail);
                                ShortCodeInside = codeResult.ResultType == ResultType.Successful;
                                ReplaceHtml = codeResult.ToString();
                                break;

                            case ShortCodeModel.Function:
                                // Function output is always taken as resolved, even when it is
                                // empty.
                                ReplaceHtml = UltraCompiler.RunFunction(User, RunOption, null, null, ShortCode, DataRow,
                                    BaseDetail, false);
                                ShortCodeInside = true;
                                break;

                            case ShortCodeModel.SubCode:
                                // The inner text is compiled on its own; it counts as changed only
                                // when the output differs from the input.
                                ReplaceHtml = Compile(User, RunOption, ShortCode, DataRow, BaseDetail);
                                ShortCodeInside = ReplaceHtml != ShortCode;
                                break;

                            case ShortCodeModel.Detail:
                                var tmpDetail = RunOption.SelectDetail(ShortCode, DataRow, BaseDetail);

                                if (tmpDetail != null)
                                {
                                    // A detail that exists but converts to null is written out as
                                    // the literal "NULL", so it stays separate from a missing
                                    // detail, which leaves the tag in place.
                                    if (tmpDetail.ToString() == null)
                                    {
                                        ReplaceHtml = "NULL";
                                    }
                                    else
                                    {
                                        ReplaceHtml = tmpDetail.ToString();
                                    }

                                    ShortCodeInside = true;
                                }
                                else
                                {
                                    ShortCodeInside = false;
                                }
                                break;

                        }

                        // A replacement is made only when the tag resolved to something other than
                        // its own inner text.
                        if (ShortCodeInside && ReplaceHtml != ShortCode)
                        {
                            // Has change
                            if (Code.CheckShortCode(ReplaceHtml))
                            {
                                // Output that still holds tags is parked under a numbered
                                // placeholder and put back after the scan, so expanded text is not
                                // expanded again in this pass. With two such values, the
                                // placeholders are [_SHORTCODE0] and [_SHORTCODE1].
                                string replace = "[_SHORTCODE" + replaceCode.Count.ToString() + "]";
                                Html = Replace(Html, index, "[" + ShortCode + "]", replace).ToString();
                                replaceCode.Append(replace, ReplaceHtml);
                                // The scan continues after the placeholder, never inside it.
                                Finda = index + replace.Length;
                            }
                            else
                            {
                                // Example: in "Hi [User.Name]!", index 3 with "Ann" gives "Hi
                                // Ann!", and Finda becomes 6, just past the inserted text.
                                Html = Replace(Html, index, "[" + ShortCode + "]", ReplaceHtml).ToString();
                                Finda = index + ReplaceHtml.Length;
                            }
                        }
                        else if (string.Equals(ReplaceHtml, ShortCode))
                        {
                            // An unchanged tag is skipped as a whole: its length plus 2 for the
                            // brackets.
                            Finda = index + ShortCode.Length + 2;
                        }
                        else
                        {
                            // An unresolved tag is searched again one character after its '[', so
                            // tags nested inside it can still be resolved.
                            Finda = index + 1;
                        }
                    }
                    else
                    {
                        Finda = index + 1;
                    }
                }
                else
                {
                    Finda = index + 1;
                }
                // IndexOf throws when the start is past the end, so the search stops once Finda
                // runs beyond the text.
                if (Finda <= Html.Length)
                {
                    index = Html.IndexOf("[", Finda);
                }
                else
                {
                    index = -1;
                }
            }


            // Placeholders are replaced by plain string replacement. Each name includes its
            // closing bracket, so [_SHORTCODE1] does not match inside [_SHORTCODE10]. Empty values
            // are skipped.
            foreach (JsonItem item in replaceCode)
            {
                if (!string.IsNullOrEmpty(item.ToString()))
                {
                    Html = Html.Replace(item.Name, item.ToString());
                }
            }

        }
        catch (Exception)
        {
            // Any exception returns the text as it stands; it may still hold [_SHORTCODEn]
            // placeholders, since they are put back only after the scan.
            return Html;
        }

        return Html;
    }

    /// <summary>
    /// Parsers the if.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="Html">The HTML.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>System.String.</returns>
    private static string ParserIf(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Each [IF] block is handled in turn, and the count is capped by Application.MaxActionRun.
        int ifPos = Html.IndexOf("[IF]", 0);
        for (int xr = 0; ifPos != -1 && xr < Application.MaxActionRun; xr++)
        {
            // The block text is rebuilt with its markers so it can be handed to the condition
            // compiler and found again by Replace.
            string codeIF = "[IF]" + Code.GetTagBetween(Html, "[IF]",
                "[/IF]", ifPos) + "[/IF]";
            // The block is evaluated only when text between [IF] and [THEN] exists; this search
            // always starts at position 0, and Finda reports whether it was found.
            if (!string.IsNullOrEmpty(Code.GetInBetween(Html, "[IF]", "[THEN]", 0,
                out int Finda).ToLower()))
            {
                if (Finda != -1)
                {
                    // ConditionCompiler returns the text of the chosen branch. Html.Replace swaps
                    // every identical copy of the block, and a null result removes them.
                    string Newhtml = ConditionCompiler.ParserHtml(User, RunOption, codeIF, DataRow, BaseDetail);
                    Html = Html.Replace(codeIF, Newhtml);
                    if (Newhtml != null)
                    {
                        // Moves past the inserted text. Example: a block at 10 replaced by "yes"
                        // sets ifPos to 12, and the next search starts at 13, just after it.
                        ifPos += Newhtml.Length - 1;
                    }
                }

            }
            // Stops when there is no text left after the current position, because a start beyond
            // the end would throw.
            if (ifPos + 1 < Html.Length)
            {
                ifPos = Html.IndexOf("[IF]", ifPos + 1);
            }
            else
            {
                ifPos = -1;
            }

        }

        return Html;
    }

    /// <summary>
    /// Compiles the code.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="ShortCode">The short code.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>FunctionResult.</returns>
    public static FunctionResult CompileCode(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow,
        JsonList BaseDetail)
    {
        // Accepts the tag with or without its outer brackets: "[User.Name]" becomes "User.Name".
        if (ShortCode.StartsWith("[") && ShortCode.EndsWith("]"))
        {
            ShortCode = ShortCode.Substring(1, ShortCode.Length - 2);
        }
        try
        {
            if (ShortCode.Contains('.'))
            {
                string prefix = ShortCode.Substring(0, ShortCode.IndexOf('.'));
                // The prefix before the first dot picks the handler, which gets the whole tag
                // text.
                if (list.ContainsKey(prefix))
                {
                    return list[prefix].Action(User, RunOption, ShortCode, DataRow, BaseDetail);
                }
                // A dotted tag with an unknown prefix is an error, so Compile leaves it in the
                // page.
                return new FunctionResult(ResultType.Error, ShortCode);
            }
            //fromunixtimestamp(logindatetime - 25200)
            if (ShortCode.Contains('('))
            {
                // Tags without a dot but with '(' run as functions.
                return new FunctionResult(UltraCompiler.RunFunction(User, RunOption, null, null, ShortCode, DataRow,
                    BaseDetail, false));
            }
            // Any other text comes back unchanged, wrapped in a FunctionResult.
            return new FunctionResult(ShortCode);
        }
        catch (Exception ex)
        {
            // Handler exceptions are logged as warnings with the tag text, and the caller gets an
            // error result instead of the exception.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Exception, Application.Message(Messages.ErrorInCompilePage),
                Application.Title(Titles.Status) + ":" + ShortCode, ex.Message);
            return new FunctionResult(ResultType.Error, "ERROR:" + Application.Message(Messages.ErrorInCompilePage));
        }
    }

    /// <summary>
    /// Clears the code.
    /// </summary>
    /// <param name="Html">The HTML.</param>
    /// <param name="MinifyResult">if set to <c>true</c> [minify result].</param>
    /// <returns>System.String.</returns>
    public static ActionResult ClearCode(ActionResult Html, bool MinifyResult = false)
    {
        // The result-typed overloads forward to the string overload and wrap the text again.
        return new ActionResult(ClearCode(Html.ToString(), MinifyResult));
    }
    public static FunctionResult ClearCode(FunctionResult Html, bool MinifyResult = false)
    {
        return new FunctionResult(ClearCode(Html.ToString(), MinifyResult));
    }

    public static string ClearCode(string Html, bool MinifyResult = false)
    {
        // Removes every remaining tag, so a page shows no unresolved codes.
        int Findx = 0;
        while (Findx < Html.Length && Html.IndexOf("[", Findx) > -1)
        {
            Findx = Html.IndexOf("[", Findx);
            // Only a '[' followed by a character that passes CheckStart is removed; a '[' as the
            // last character is stepped over.
            if (Html.Length > Findx + 1 && Code.CheckStart(Html[Findx + 1]))
            {
                // A tag start with no later ']' ends the cleanup at once, and the text is returned
                // without minifying.
                if (Html.IndexOf("]", Findx) == -1)
                {
                    return Html;
                }
                // Every copy of this exact tag is removed in one Replace. Findx stays where it is
                // because the text after it has moved into that position. Example: "a[X]b[X]"
                // becomes "ab".
                Html = Html.Replace("[" + Html.Substring(Findx + 1, Html.IndexOf("]", Findx) - Findx - 1) + "]", "");

            }
            else
            {
                // Brackets that do not open a tag are kept, and the search moves one character on.
                Findx++;
            }

        }
        // With MinifyResult set, Code.Trim is applied after all tags are removed.
        if (MinifyResult)
        {
            return Code.Trim(Html);
        }
        return Html;
    }
    #endregion private
}
