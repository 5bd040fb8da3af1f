/*
 * Turns a page option keyword into either a text value or a change to the current request state.
 * Actions of the form "key=value" with the keys statuscode, mode or status mostly write into
 * RunOption (page status, form mode, run status) and return an empty success result. Any other
 * action is matched as a whole lowercase keyword, which reads from RunOption, the HTTP request or
 * the supplied detail lists and returns the text. Anything still unmatched returns an error result
 * that carries the action text. The help keyword renders the list of keyword names through
 * ElementCompiler.
 */
using System;
using System.Net;

internal static class PageOption
{
    /// <summary>
    /// ActionDetail carries the keyword's own arguments: its first item for "parameter", and
    /// "Start" for "filterquery". BaseDetail carries the page parameters, which the url, query,
    /// input and parameters keywords use.
    /// </summary>
    public static ActionResult GetOption(AdvUser User, RunOption RunOption, string Action, DetailList ActionDetail, AdvDataRow DataRow, DetailList BaseDetail)
    {
        if (Action.Contains('='))
        {
            //پارامترها که با = مشخص شده اند
            string[] Action1 = Action.Split('=');
            if (Action1[0].ToLower() == "statuscode")
            {
                int statusCode;
                // If the value is not an integer, as in "statuscode=abc", nothing is set here.
                // Control drops to the keyword switch, where the full text matches no case and the
                // final error result is returned.
                if (int.TryParse(Action1[1], out statusCode))
                {
                    //code 403
                    if (Action1[1] == "403")
                    {
                        Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotAccess, Titles.Warning, Messages.ErrorNotFindAccess, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.NotAccess;
                        return new ActionResult(ResultType.Success);
                    }
                    //code 404
                    if (Action1[1] == "404")
                    {
                        Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotFindPage, Titles.Warning, Messages.ErrorFindPage, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.NotFindPage;
                        return new ActionResult(ResultType.Success);
                    }
                    //code 405
                    if (Action1[1] == "405")
                    {
                        // This case logs with NotAccess and the access-denied message but stores
                        // MethodNotAllowed as the page status.
                        Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotAccess, Titles.Warning, Messages.ErrorNotFindAccess, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.MethodNotAllowed;
                        return new ActionResult(ResultType.Success);
                    }
                    //code 200
                    if (Action1[1] == "200")
                    {
                        // Code 200 leaves PageStatus as it was and only sets the run status to OK.
                        RunOption.RunStatus = RunStatus.OK;
                        return new ActionResult(ResultType.Success);
                    }
                    //unknow code
                    Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Warning, Messages.ErrorInParser, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                    RunOption.Page.PageStatus = ResultType.Success;
                    return new ActionResult(ResultType.Success);
                }
            }
            else if (Action1[0].ToLower() == "mode")
            {
                // Values are compared in lowercase, and "insert" and "new" both select New. An
                // unknown value such as "mode=copy" leaves FormMode unchanged and returns an error
                // result with the whole action.
                string M = Action1[1].ToLower();
                switch (M)
                {
                    case "view":
                        {
                            RunOption.FormMode = FormMode.View;
                            return new ActionResult(ResultType.Success);
                        }
                    case "insert":
                    case "new":
                        {
                            RunOption.FormMode = FormMode.New;
                            return new ActionResult("");
                        }
                    case "edit":
                        {
                            RunOption.FormMode = FormMode.Edit;
                            return new ActionResult(ResultType.Success);
                        }
                    case "delete":
                        {
                            RunOption.FormMode = FormMode.Delete;
                            return new ActionResult(ResultType.Success);
                        }
                    case "develop":
                        {
                            RunOption.FormMode = FormMode.Develop;
                            return new ActionResult(ResultType.Success);
                        }
                }
                return new ActionResult(Action, ResultType.Error);
            }
            else if (Action1[0].ToLower() == "status")
            {
                // Any value other than error or warning, including an empty one, sets the run
                // status to OK.
                switch (Action1[1].ToLower())
                {
                    case "error":
                        RunOption.RunStatus = RunStatus.Error;
                        return new ActionResult(ResultType.Success);
                    case "warning":
                        RunOption.RunStatus = RunStatus.Warning;
                        return new ActionResult(ResultType.Success);
                    case "ok":
                        RunOption.RunStatus = RunStatus.OK;
                        return new ActionResult(ResultType.Success);
                    default:
                        RunOption.RunStatus = RunStatus.OK;
                        return new ActionResult(ResultType.Success);
                }
            }
        }
        // Keywords are lowercased before matching, so "PageTitle" and "pagetitle" reach the same
        // case.
        switch (Action.ToLower())
        {
            case "help":
                {
                    return ShowHelpOption(User, RunOption, BaseDetail);
                }
            case "path":
                {
                    return new ActionResult(RunOption.Page.Path(RunOption));
                }
            case "url":
                {
                    return new ActionResult(RunOption.Page.PathAndQuery(RunOption, BaseDetail));
                }
            case "port":
                {
                    // Port is null when the request's host carries no explicit port. The scheme's
                    // default port is then returned: "https" gives 443, and any other scheme gives
                    // 80.
                    if (RunOption.Page.Context.Request.Host.Port != null)
                    {
                        return new ActionResult(RunOption.Page.Context.Request.Host.Port.ToString());
                    }
                    //const
                    if (RunOption.Page.Context.Request.Scheme == "https")
                    {
                        return new ActionResult("443");
                    }
                    else
                    {
                        return new ActionResult("80");
                    }
                }
            // If the program cannot be resolved, an empty success result is returned instead of a
            // name.
            case "program":
                {
                    //ProgramName
                    ProgramBase Program = User.Program(RunOption, RunOption.ProgramId);
                    if (Program != null)
                    {
                        return new ActionResult(Program.ProgramName);
                    }
                    return new ActionResult(ResultType.Success);
                }
            case "acttype":
                {
                    //ActType
                    return new ActionResult(RunOption.ActType.ToString().ToLower());
                }
            // Debug mode is only switched while the application runs in Develop mode. In any other
            // mode the keyword is accepted but has no effect.
            case "debugon":
                {
                    if (Application.ApplicationMode == ApplicationMode.Develop)
                    {
                        RunOption.DebugMode = DebugMode.Debug;
                    }
                    return new ActionResult(ResultType.Success);
                }
            case "debugoff":
                {
                    if (Application.ApplicationMode == ApplicationMode.Develop)
                    {
                        RunOption.DebugMode = DebugMode.Debug;
                    }
                    return new ActionResult(ResultType.Success);
                }
            case "pagetype":
                {
                    //PageType
                    return new ActionResult(RunOption.Page.PageType.ToString().ToLower());
                }
            // Without "=", mode only reports the current form mode in lowercase, for example
            // FormMode.Edit gives "edit".
            case "mode":
            case "pagemode":
                {
                    //PageMode
                    FormMode M = RunOption.FormMode;
                    return new ActionResult(M.ToString().ToLower());
                }
            case "ispaging":
                {
                    if (RunOption.Object != null)
                    {
                        return new ActionResult(RunOption.Object.IsPaging.ToString());
                    }
                    return new ActionResult(false.ToString());
                }
            // The sources are tried in order: a positive count on RunOption.Paging, then the bound
            // object's PagingCount (used even when it is zero), then the application-wide
            // MaxDataCount.
            case "pagingcount":
                {
                    if (RunOption.Paging != null && RunOption.Paging.PagingCount > 0)
                    {
                        return new ActionResult(RunOption.Paging.PagingCount.ToString());
                    }
                    if (RunOption.Object != null)
                    {
                        int MaxDataCount = RunOption.Object.PagingCount;
                        return new ActionResult(MaxDataCount.ToString());
                    }
                    return new ActionResult(Application.MaxDataCount.ToString());
                }
            case "programid":
                {
                    return new ActionResult(RunOption.ProgramId.ToString());
                }
            case "pagetitle":
                {
                    return new ActionResult(RunOption.Page.Header.PageTitle(User));
                }
            // Returns the variable named by the first argument. If there is no argument, no
            // variable store, or no such variable, the break leads to the error result at the end
            // of the method.
            case "parameter":
                {
                    string BaseResult = "";
                    if (ActionDetail != null && ActionDetail.Count > 0)
                    {
                        BaseResult = ActionDetail[0].ToString();
                    }
                    if (!string.IsNullOrEmpty(BaseResult))
                    {
                        if (RunOption.Variable != null)
                        {
                            if (RunOption.Variable[BaseResult] != null)
                            {
                                return new ActionResult(RunOption.Variable[BaseResult].ToString());
                            }
                        }
                    }
                    break;
                }
            case "title":
                {
                    return new ActionResult(RunOption.Page.Header.Title(User, RunOption));
                }
            case "query":
                {
                    return new ActionResult(RunOption.Page.Query(BaseDetail, "?"));
                }
            // Writes one hidden input for each detail whose source is Input and HTML-encodes both
            // the name and the value. For example, name q with value a"b becomes id="q"
            // value="a&quot;b", so quotes in the value cannot close the attribute.
            case "input":
                {
                    ActionResult result = new ActionResult(ResultType.Success);
                    foreach (DetailItem Item in BaseDetail)
                    {
                        if (Item.SourceType == DetailSourceType.Input)
                        {
                            result.Append("<input type=\"hidden\" id=\"" + WebUtility.HtmlEncode(Item.DetailName.ToString()) + "\" value=\"" + WebUtility.HtmlEncode(Item.ToString()) + "\"/>");
                        }
                    }
                    return result;
                }
            case "parameters":
                {
                    // Serializes all page parameters as a JSON object, using double quotes.
                    return new ActionResult(DetailCompiler.SaveToJson(BaseDetail, DetailType.Object, '"'));
                }
            case "scheme":
                {
                    return new ActionResult(RunOption.Page.Context.Request.Scheme);
                }
            // The three filter keywords need a bound object with a condition. Without one, each of
            // them returns an empty success result.
            case "filter":
                {
                    if (RunOption.Object != null && RunOption.Object.Condition != null)
                    {
                        string FilterContent = RunOption.Object.Condition.FilterUrl(true);
                        return new ActionResult(FilterContent);
                    }
                    return new ActionResult(ResultType.Success);
                }
            case "filtertitle":
                {
                    if (RunOption.Object != null && RunOption.Object.Condition != null)
                    {
                        return new ActionResult(RunOption.Object.Condition.FilterTitle(User));
                    }
                    return new ActionResult(ResultType.Success);
                }
            case "filterquery":
                {
                    if (RunOption.Object != null && RunOption.Object.Condition != null)
                    {
                        string FilterQuery = RunOption.Object.Condition.FilterQuery;
                        // When a Start argument is given and the query is not empty, Start is
                        // prefixed with a space. For example, Start "and" with query "x=1" gives
                        // "and x=1". An empty query is returned without the prefix.
                        if (!string.IsNullOrEmpty(FilterQuery) && ActionDetail != null)
                        {
                            if (ActionDetail["Start"] != null)
                            {
                                return new ActionResult(ActionDetail["Start"].ToString() + " " + FilterQuery);
                            }
                        }
                        return new ActionResult(FilterQuery);
                    }
                    return new ActionResult(ResultType.Success);
                }
        }
        return new ActionResult(Action, ResultType.Error);
    }
    /// <summary>
    /// Builds a list view whose rows are keyword names with empty values, then compiles it with the
    /// run option's draw settings. The names only serve as display text; the switch in GetOption
    /// lowercases its input, so their mixed casing does not matter there.
    /// </summary>
    private static ActionResult ShowHelpOption(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Result = new AdvObjectItem("List", ComponentType.ListView))
        {
            DetailList Options = new DetailList();
            Options.Add("StatusCode", "");
            Options.Add("Status", "");
            Options.Add("Mode", "");
            Options.Add("DebugOn", "");
            Options.Add("debugOff", "");
            Options.Add("Title", "");
            Options.Add("PageTitle", "");
            Options.Add("Url", "");
            Options.Add("Path", "");
            Options.Add("port", "");
            Options.Add("scheme", "");
            Options.Add("filter", "");
            Options.Add("filterTitle", "");
            Options.Add("filterQuery", "");
            Options.Add("actType", "");
            Options.Add("pageType", "");
            Options.Add("pageMode", "");
            Options.Add("mode", "");
            Options.Add("isPaging", "");
            Options.Add("PagingCount", "");
            Options.Add("Parameters", "");
            Options.Add("input", "");
            Result.Data = UltraData.Create(User, RunOption, Options);
            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail);
        }
    }
}
