/*
 * Resolves page-level short codes for the current request. Most actions read a value from the
 * run's page, object, paging state or HTTP request, while actions written as key=value change run
 * state instead. Assignments to statuscode, mode and status are handled first. Any other action,
 * including a key=value form that none of those branches returns from, falls through to the main
 * switch by its lowercased full text. Setter branches return Code200 on success, unrecognised
 * actions yield Code50001 carrying the action text, and "help" renders the known options as a list
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System;

internal static class ShortCodePage
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only the text before the first '=' and the text after it are read: "mode=edit=x" splits
        // into three parts, and only "mode" and "edit" are used.
        if (Action.Contains('='))
        {
            string[] Options = Action.Split('=');
            if (string.Equals(Options[0], "statuscode", StringComparison.OrdinalIgnoreCase))
            {
                // A non-numeric code skips every statuscode branch and falls through to the switch
                // below, where "statuscode=abc" matches no case and returns Code50001.
                if (int.TryParse(Options[1], out _))
                {
                    // Codes 403, 404 and 405 each log a warning that includes the page URL and set
                    // PageStatus; the short code itself returns Code200 with no text.
                    if (Options[1] == "403")
                    {
                        Application.Savelog(User, RunOption, LogType.SysLog, ResultType.Code4033, Titles.Warning, Messages.ErrorNotFindAccess, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.Code4033;
                        return new FunctionResult(ResultType.Code200);
                    }
                    else if (Options[1] == "404")
                    {
                        Application.Savelog(User, RunOption, LogType.SysLog, ResultType.Code4043, Titles.Warning, Messages.ErrorFindPage, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.Code4043;
                        return new FunctionResult(ResultType.Code200);
                    }
                    else if (Options[1] == "405")
                    {
                        Application.Savelog(User, RunOption, LogType.SysLog, ResultType.Code4033, Titles.Warning, Messages.ErrorNotFindAccess, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.Code4051;
                        return new FunctionResult(ResultType.Code200);
                    }
                    else if (Options[1] != "200")
                    {
                        Application.Savelog(User, RunOption, LogType.SysLog, ResultType.Code5010, Titles.Warning, Messages.ErrorInParser, User.Title(Titles.Url) + ":" + RunOption.Page.Path(RunOption));
                        RunOption.Page.PageStatus = ResultType.Code200;
                        return new FunctionResult(ResultType.Code200);
                    }
                    else
                    {
                        RunOption.RunStatus = RunStatus.OK;
                        return new FunctionResult(ResultType.Code200);
                    }
                }
            }
            else if (string.Equals(Options[0], "mode", StringComparison.OrdinalIgnoreCase))
            {
                // Values are compared lowercased, so "Mode=EDIT" works. "insert" and "new" both
                // pick FormMode.New and return an empty text result, whereas the other modes break
                // out to return Code200; an unknown mode leaves FormMode unchanged and returns
                // Code50001.
                switch (Options[1].ToLower())
                {
                    case "view":
                        RunOption.FormMode = FormMode.View;
                        break;
                    case "insert":
                    case "new":
                        RunOption.FormMode = FormMode.New;
                        return new FunctionResult(string.Empty);
                    case "edit":
                        RunOption.FormMode = FormMode.Edit;
                        break;
                    case "delete":
                        RunOption.FormMode = FormMode.Delete;
                        break;
                    case "develop":
                        RunOption.FormMode = FormMode.Develop;
                        break;
                    default:
                        return new FunctionResult(ResultType.Code50001, Action);
                }
                return new FunctionResult(ResultType.Code200);
            }
            else if (string.Equals(Options[0], "status", StringComparison.OrdinalIgnoreCase))
            {
                // Any value other than error or warning, including an empty one, resets RunStatus
                // to OK.
                switch (Options[1].ToLower())
                {
                    case "error":
                        RunOption.RunStatus = RunStatus.Error;
                        break;
                    case "warning":
                        RunOption.RunStatus = RunStatus.Warning;
                        break;
                    default:
                        RunOption.RunStatus = RunStatus.OK;
                        break;
                }
                return new FunctionResult(ResultType.Code200);
            }
        }

        // Reached for plain actions, for key=value actions whose key is not statuscode, mode or
        // status, and for non-numeric statuscode values.
        switch (Action.ToLower())
        {
            case "help":
                return ShowHelpOption(User, RunOption, BaseDetail);
            case "url":
                return new FunctionResult(RunOption.Page.PathAndQuery(RunOption, BaseDetail));
            case "path":
                return new FunctionResult(RunOption.Page.Path(RunOption));
            case "port":
                return new FunctionResult(RunOption.Page.Context.Request.Host.Port is not null ? RunOption.Page.Context.Request.Host.Port.ToString() : RunOption.Page.Context.Request.Scheme == "https" ? "443" : "80");
            case "scheme":
                return new FunctionResult(RunOption.Page.Context.Request.Scheme);
            case "debugon":
                // Debug switching only changes DebugMode when the application runs in Develop
                // mode; in other modes the call still returns Code200.
                if (Application.ApplicationMode == ApplicationMode.Develop)
                {
                    RunOption.DebugMode = DebugMode.Debug;
                }
                return new FunctionResult(ResultType.Code200);
            case "debugoff":
                if (Application.ApplicationMode == ApplicationMode.Develop)
                {
                    RunOption.DebugMode = DebugMode.Debug;
                }
                return new FunctionResult(ResultType.Code200);
            case "program":
                // The program is looked up through the user for the run's ProgramId; when that
                // lookup returns null, the result is Code200 with no name rather than an error.
                ProgramInfo programInfo = User.Program(RunOption, RunOption.ProgramId);
                if (programInfo != null)
                {
                    return new FunctionResult(programInfo.ProgramName);
                }
                else
                {
                    return new FunctionResult(ResultType.Code200);
                }
            case "acttype":
                return new FunctionResult(RunOption.ActType.ToString().ToLower());
            case "pagemode":
            case "mode":
                return new FunctionResult(RunOption.FormMode.ToString().ToLower());
            case "element":
                return new FunctionResult(RunOption.Page.PageElement);
            case "pagetype":
                return new FunctionResult(RunOption.Page.PageType.ToString().ToLower());
            case "pagelevel":
            case "page":
                return new FunctionResult(RunOption.Page.PageLevel.ToString());
            case "version":
                return new FunctionResult(RunOption.Page.PageVersion);
            case "referrer":
                return new FunctionResult(RunOption.Page.PageReferrer);
            case "ispaging":
                // Without an object on the run, paging is reported as the text "False".
                if (RunOption.Object != null)
                {
                    return new FunctionResult(RunOption.Object.IsPaging.ToString());
                }
                else
                {
                    return new FunctionResult(false.ToString());
                }
            case "pagingcount":
                // The count comes from the first available source: a positive count on the run's
                // paging, then the object's PagingCount, then Application.MaxDataCount. For
                // example, a paging count of 0 with an object holding 25 gives "25".
                if (RunOption.Paging != null && RunOption.Paging.PagingCount > 0)
                {
                    return new FunctionResult(RunOption.Paging.PagingCount.ToString());
                }
                else
                {
                    if (RunOption.Object != null)
                    {
                        return new FunctionResult(RunOption.Object.PagingCount.ToString());
                    }
                    else
                    {
                        return new FunctionResult(Application.MaxDataCount.ToString());
                    }
                }
            case "programid":
                return new FunctionResult(RunOption.ProgramId.ToString());
            case "pagetitle":
                return new FunctionResult(RunOption.Page.Header.PageTitle(User));
            case "title":
                return new FunctionResult(PageHeaderCompiler.GetTitle(User, RunOption));
            case "root":
                return new FunctionResult(RunOption.Page.PageRoot);
            // Navigations
            case "parameters":
                // Serialises the whole base detail as JSON, so every parameter passed to the short
                // code appears in the output.
                return new FunctionResult(DetailCompiler.SaveToJson(BaseDetail, DataType.JSON));
            case "parameter":
                // The parameter name is the first action detail item. It is looked up in
                // RunOption.Variable rather than in BaseDetail, and a missing name or value
                // returns Code50001.
                string parameterName = "";
                if (ActionDetail != null && ActionDetail.Count > 0)
                {
                    parameterName = ActionDetail[0].ToString();
                }
                if (!string.IsNullOrEmpty(parameterName) && RunOption.Variable != null && RunOption.Variable[parameterName] != null)
                {
                    return new FunctionResult(RunOption.Variable[parameterName].ToString());
                }
                return new FunctionResult(ResultType.Code50001, Action);
            case "query":
                return new FunctionResult(RunOption.Page.Query(BaseDetail));

            // Inputs
            case "input":
                // Emits one hidden input for each base-detail item whose source is an action,
                // HTML-encoding both the name (used as the element id) and the value. Items from
                // other sources are skipped, and an empty detail gives Code200 with no markup.
                FunctionResult _Result = new FunctionResult(ResultType.Code200);
                foreach (JsonItem _DetailItem in BaseDetail)
                {
                    if (_DetailItem.SourceType == DataSource.Action)
                    {
                        _Result.Append("<input type=\"hidden\" id=\"" + WebUtility.HtmlEncode(_DetailItem.Name) + "\" value=\"" + WebUtility.HtmlEncode(_DetailItem.ToString()) + "\"/>");
                    }
                }
                return _Result;

            // Properties
            case "width":
                return new FunctionResult(RunOption.Page.PageWidth);
            case "height":
                return new FunctionResult(RunOption.Page.PageHeight);
            case "target":
                return new FunctionResult(RunOption.Page.PageTarget);
            case "filter":
                // The filter branches return Code200 when the run has no object or no condition.
                if (RunOption.Object?.Condition != null)
                {
                    return new FunctionResult(RunOption.Object.Condition.FilterUrl(true));
                }
                else
                {
                    return new FunctionResult(ResultType.Code200);
                }
            case "filtertitle":
                if (RunOption.Object?.Condition != null)
                {
                    return new FunctionResult(RunOption.Object.Condition.FilterTitle(User));
                }
                else
                {
                    return new FunctionResult(ResultType.Code200);
                }
            case "filterquery":
                if (RunOption.Object?.Condition != null)
                {
                    string _filterQueryValue = RunOption.Object.Condition.FilterQuery;
                    // When the action detail has a "Start" entry and the query is not empty, that
                    // entry is prefixed with a space, e.g. Start "and" with query "q" gives "and
                    // q". An empty query is returned without the prefix.
                    if (!string.IsNullOrEmpty(_filterQueryValue) && ActionDetail != null && ActionDetail["Start"] != null)
                    {
                        return new FunctionResult(ActionDetail["Start"].ToString() + " " + _filterQueryValue);
                    }
                    else
                    {
                        return new FunctionResult(_filterQueryValue);
                    }

                }
                else
                {
                    return new FunctionResult(ResultType.Code200);
                }
            case "report":
                // The report option is chosen by the first action detail item, compared
                // case-insensitively. With no detail, Type stays empty and the final branch
                // returns Code50001 with that empty type.
                string Type = "";
                if (ActionDetail != null && ActionDetail.Count > 0)
                {
                    Type = ActionDetail[0].ToString();
                }
                if (string.Equals(Type, "PageSize", StringComparison.OrdinalIgnoreCase))
                {
                    // Each report setting is read as an attribute for the run and falls back to a
                    // fixed default when the attribute is missing or empty: A4 page size, portrait
                    // orientation, black colour or scale 1.
                    string? pageSize = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageSize);
                    if (!string.IsNullOrEmpty(pageSize))
                    {
                        return new FunctionResult(PageLayouts.GetLayout(pageSize).ToString());
                    }
                    else
                    {
                        return new FunctionResult(PageLayouts.GetLayout("A4").ToString());
                    }
                }
                else if (string.Equals(Type, "Orientation", StringComparison.OrdinalIgnoreCase))
                {
                    string? pageOrientation = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageOrientation);
                    if (!string.IsNullOrEmpty(pageOrientation))
                    {
                        return new FunctionResult(Code.ToEnum(pageOrientation, PageOrientation.PORTRAIT).ToString().ToLower());
                    }
                    else
                    {
                        return new FunctionResult(PageOrientation.PORTRAIT.ToString().ToLower());
                    }
                }
                else if (string.Equals(Type, "PageColor", StringComparison.OrdinalIgnoreCase))
                {
                    string? pageColor = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageColor);
                    if (!string.IsNullOrEmpty(pageColor))
                    {
                        return new FunctionResult(Code.ToEnum(pageColor, PageColor.Color).ToString().ToLower());
                    }
                    else
                    {
                        return new FunctionResult(PageColor.Black.ToString().ToLower());
                    }
                }
                else if (string.Equals(Type, "PageScale", StringComparison.OrdinalIgnoreCase))
                {
                    string? pageScale = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageScale);
                    // The scale must parse as a float. Text that does not parse, such as "large",
                    // falls back to "1", while "0.75" is returned as reformatted by
                    // float.ToString.
                    if (!string.IsNullOrEmpty(pageScale) && float.TryParse(pageScale.ToString(), out float Scale))
                    {
                        return new FunctionResult(Scale.ToString());
                    }
                    else
                    {
                        return new FunctionResult("1");
                    }
                }
                else
                {
                    return new FunctionResult(ResultType.Code50001, Type);
                }

            default:
                return new FunctionResult(ResultType.Code50001, Action);
        }
    }
    /// <summary>
    /// Builds a detail object whose keys are option names with empty values, attaches it as data to
    /// a temporary list-view item, and compiles that item into the returned markup; the item is
    /// disposed once compilation finishes.
    /// </summary>
    private static FunctionResult ShowHelpOption(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("List", ComponentType.ListView))
        {
            JsonList Details = new JsonObject();
            Details.Add("StatusCode", "");
            Details.Add("Status", "");
            Details.Add("Mode", "");
            Details.Add("DebugOn", "");
            Details.Add("debugOff", "");
            Details.Add("Title", "");
            Details.Add("PageTitle", "");
            Details.Add("Url","");
            Details.Add("Path", "");
            Details.Add("port", "");
            Details.Add("scheme", "");
            Details.Add("filter", "");
            Details.Add("filterTitle", "");
            Details.Add("filterQuery", "");
            Details.Add("actType", "");
            Details.Add("pageType", "");
            Details.Add("pageMode", "");
            Details.Add("mode", "");
            Details.Add("isPaging", "");
            Details.Add("PagingCount", "");
            Details.Add("Parameters", "");
            Details.Add("input", "");
            Item.Data = UltraData.Create(User, RunOption, Details);
            return new FunctionResult(ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail));
        }
    }
}
