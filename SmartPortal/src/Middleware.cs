using System;
using System.IO;
using Microsoft.AspNetCore.Http;

/// <summary>
/// Runs one request of the portal after Application.Request_Initial has read it: the session,
/// the page the path names, and the answer's content type and bytes. In Install, Upgrade and
/// Verification mode every request gets the default page that Application.Initial was given.
/// </summary>
public static class Middleware
{
    public static ActionResult Compile(AdvUser User, RunOption RunOption, HttpContext Context, Parameters BaseDetail, Status Status)
    {
        if (Status != Status.Run)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.System, Messages.ErrorInParser, Status.ToString());
            return null;
        }
        // The pages join DefaultAdminUrl ("/admin/") with paths that begin with "/" too: one step, as a web server takes it.
        string Path = RunOption.Page.Path(RunOption).Replace("//", "/");
        RunOption.BasePath = Path;
        ActionResult Result;
        switch (Application.ApplicationMode)
        {
            case ApplicationMode.Install:
            case ApplicationMode.Upgrade:
            case ApplicationMode.Verification:
                if (Application.OnDefault == null)
                {
                    return null;
                }
                Result = Application.OnDefault(User, RunOption, BaseDetail);
                break;
            default:
                Result = Run(User, RunOption, Path, BaseDetail);
                break;
        }
        if (Result == null)
        {
            return null;
        }
        if (!string.IsNullOrEmpty(RunOption.Page.ContentType))
        {
            Context.Response.ContentType = RunOption.Page.ContentType;
        }
        if (RunOption.Page.Stream != null && Result.Bytes == null)
        {
            using (MemoryStream Memory = new MemoryStream())
            {
                RunOption.Page.Stream.Position = 0;
                RunOption.Page.Stream.CopyTo(Memory);
                return new ActionResult(ResultType.Ready, Memory.ToArray());
            }
        }
        return Result;
    }

    /// <summary>
    /// The run of a path in Run mode, as AdvHttp does it for its own requests: the session, web
    /// services (JSON) and web apps by their address, else OnBrowse, the page, OnComplete.
    /// </summary>
    private static ActionResult Run(AdvUser User, RunOption RunOption, string Path, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Ready);
        if (!UserHandler.GetSession(User, RunOption, Path, out ActionMessage Message))
        {
            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.NotAccess, User.Title(Titles.Run), Message?.Note ?? string.Empty));
            return Result;
        }
        if (Application.WebService && Application.OnWebService != null && Path.StartsWith(Application.DefaultServiceUrl, StringComparison.OrdinalIgnoreCase))
        {
            RunOption.Page.ContentType = "application/json";
            Result.Append(Application.OnWebService(User, RunOption, BaseDetail));
        }
        else if (Application.WebApp && Application.OnWebApp != null && Path.StartsWith(Application.DefaultWebAppUrl, StringComparison.OrdinalIgnoreCase))
        {
            Result.Append(Application.OnWebApp(User, RunOption, BaseDetail));
        }
        else
        {
            if (Application.OnBrowse != null)
            {
                Result.Append(Application.OnBrowse(User, RunOption, BaseDetail));
            }
            using (ActionResult Page = Application.Run(User, RunOption, Path, BaseDetail))
            {
                if (Page != null)
                {
                    Result.Append(Page.ResultType, Page);
                }
            }
            // A page that the browser opens itself (the page's script names the _ActType of its own
            // requests) goes out in the page template of its theme, as AdvHttp sends its pages; a
            // page of no theme (NoneThemes, Admin, the plugins' answers) as it is.
            if (RunOption.ActType == ActType.Run && RunOption.ThemesType is >= ThemesType.UserThemes and <= ThemesType.EmptyThemes && RunOption.Page.ShowThemes && RunOption.Page.Stream == null && string.IsNullOrEmpty(RunOption.Page.ContentType))
            {
                string ActPath = "";
                if (RunOption.ThemesType != ThemesType.UserThemes)
                {
                    ActPath = User.Themes(RunOption, RunOption.ThemesType).Replace(Application.DefaultThemesUrl, string.Empty);
                }
                Result = ThemesCompiler.Themes(User, RunOption, BaseDetail.GetList(), ActPath, Result, "");
            }
            if (Application.OnComplete != null)
            {
                Result.Append(Application.OnComplete(User, RunOption, BaseDetail));
            }
        }
        UserHandler.SetSession(User, RunOption, Path);
        return Result;
    }
}
