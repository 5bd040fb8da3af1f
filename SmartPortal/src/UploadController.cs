/*
 * Receives uploaded files through two routes and picks a start page for the portal. Both upload
 * actions follow the same order: build the user, page and run option, parse the request into
 * detail parameters, run the initial checks, then save the bytes or hand them to a configured
 * handler. The text from each step is appended to one ActionResult. The user route writes that
 * text as HTML, and the services route wraps it in versioned JSON. DefaultPage.Draw picks a module
 * begin page, a user start page or default page, or a logged not-found error.
 */
using System;
using SmartPlatform;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;

// Upload Controller File, Upload Files 
public class UploadController : Controller
{
    [Route("~/user/upload/")]
    public async Task<IActionResult> UploadAsync()
    {
        // Text from every branch is appended to res and written out once at the end, so later
        // branches add to earlier output rather than replacing it.
        using var res = new ActionResult(ResultType.Success);
        using var user = new AdvUser();
        using var page = new AdvPage(this.HttpContext);
        var result = Status.Initial;
        using var runOption = new RunOption(page, "Initial", ActType.None);
        using (var detail = Application.Request_Initial(user, runOption, ref result))
        {
            // The page path is lower-cased before the page checks run; everything below runs only
            // when these checks return the Successful message.
            using var message = Application.Page_Initial(user, runOption, page.Path(runOption).ToLower(), detail, ref result);
            if (Framework.Equals(message.Message, Messages.Successful))
            {
                // When a named upload handler is configured, the raw body bytes are put on
                // runOption.bytes and that handler runs instead of the built-in saving below.
                if (!string.IsNullOrEmpty(Application.Option.Upload))
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        await this.HttpContext.Request.Body.CopyToAsync(ms);
                        runOption.bytes = ms.ToArray();
                        res.Append(Application.Run(user, runOption, Application.Option.Upload, detail));
                    }
                }
                else
                {
                    // The derived "Upload" run option carries the request parameters and is
                    // disposed in the finally block after either saving branch.
                    var Option = new RunOption(runOption, runOption.ProgramId, "Upload", ActType.None, detail.GetList());
                    try
                    {
                        // Data is checked before FileValue, so when both are sent only Data is
                        // used.
                        if (detail["Data"] != null || detail["FileValue"] != null)
                        {
                            try
                            {
                                var s = String.Empty;
                                if (detail["Data"] != null)
                                {
                                    s = detail["Data"].ToString();
                                    // Strips a data-URL prefix and keeps the text after the
                                    // marker. For "data:image/png;base64,AAA" the marker starts at
                                    // index 15, so the text from index 22 is kept. Spaces become
                                    // '+' again because form encoding turns '+' into a space.
                                    s = s.Substring(s.IndexOf("base64,") + 7, s.Length - s.IndexOf("base64,") - 7).Trim().Replace(" ", "+");
                                }
                                else if (detail["FileValue"] != null)
                                {
                                    s = detail["FileValue"].ToString();
                                }
                                // A string that is not valid base64 makes Convert.FromBase64String
                                // throw, and the catch below logs it as InvalidData.
                                res.Append(await SaveFile(user, Option, detail, Convert.FromBase64String(s), out string FileAddress));
                            }
                            catch (Exception ex)
                            {
                                Application.Savelog(user, Option, LogType.DataConvertor, ResultType.ConvertedIndeed, Titles.Upload, Messages.InvalidData, runOption.SaveToJson(user, ex.Message));
                                res.Append(user.Title(Titles.Error) + ":" + user.Message(Messages.Unknown));
                            }
                        }
                        else
                        {
                            try
                            {
                                // Without a Content-Length header the body is not read and nothing
                                // is appended, so the response text stays empty.
                                if (this.HttpContext.Request.ContentLength != null)
                                {
                                    using (var ms = new System.IO.MemoryStream())
                                    {
                                        await this.HttpContext.Request.Body.CopyToAsync(ms);
                                        // The database branch passes the outer runOption, while
                                        // the file branch passes the derived Upload option.
                                        if (user.Program(runOption).ProgramFile == FileSystemType.Database)
                                            res.Append(await SaveFileInDb(user, runOption, detail, ms.ToArray(), out string FileAddress));
                                        else
                                            res.Append(await SaveFile(user, Option, detail, ms.ToArray(), out string FileAddress));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Application.Savelog(user, Option, LogType.DataConvertor, ResultType.ConvertedIndeed, Titles.Upload, Messages.Error, runOption.SaveToJson(user, ex.Message));
                                res.Append(user.Title(Titles.Error) + ":" + user.Message(Messages.Unknown));
                            }
                        }
                    }
                    finally { if (Option != null) Option.Dispose(); Option = null; }
                }
            }
            else if (message.Note != null && !string.IsNullOrEmpty(message.Note))
                res.Append(UltraPage.ShowError(user, runOption, message.Message, message.Note.ToString(), Suggestions.FillIn));
            else
                res.Append(UltraPage.ShowError(user, runOption, message.Message, "", Suggestions.FillIn));

            // The content type is set only when nothing earlier in the run has set one.
            if (this.HttpContext.Response.ContentType == null) this.HttpContext.Response.ContentType = "text/html; charset=utf-8";
            await this.HttpContext.Response.WriteAsync(res.ToString());
            // The response body has already been written, so an empty result stops MVC from
            // writing anything more.
            return new EmptyResult();
        }
    }

    [Route("~/services/upload/")]
    public async Task<IActionResult> ServiceUploadAsync()
    {
        using var res = new ActionResult(ResultType.Success);
        using var user = new AdvUser();
        using var page = new AdvPage(this.HttpContext);
        var result = Status.Initial;

        var version = WebServiceVersion.v1;
        using var runOption = new RunOption(page, "Initial", ActType.None);
        using (var detail = Application.Request_Initial(user, runOption, ref result))
        {
            try
            {
                // The platform type is set before the service checks, so they run in services
                // mode.
                user.PlatformType = PlatformType.Services;
                var Run = Application.Service_Initial(user, runOption, detail, ref result);
                // The _Version parameter is used only if it parses as an integer. It then goes
                // through Code.ToEnum with v1 as the default, and v1 stays when the parameter is
                // missing.
                if (!detail.IsNullOrEmpty("_Version") && int.TryParse(detail["_Version"].ToString(), out int _version))
                {
                    version = Code.ToEnum(_version, WebServiceVersion.v1);
                }

                // A non-empty result from the service checks is treated as an error: no upload is
                // tried, and the run is marked with RunStatus.Error.
                if (!Run.IsNullOrEmpty())
                {
                    res.Append(user.Title(Titles.Error) + ":" + Run.ToString());
                    runOption.RunStatus = RunStatus.Error;
                }
                else if (Application.CheckObject(user, runOption, PlatformServiceObject.Upload))
                {
                    // A registered Upload service object takes over the whole upload, before any
                    // form or body handling.
                    res.Append(Application.RunObject(user, runOption, PlatformServiceObject.Upload, detail));
                }
                else if (runOption.Page.Context.Request.HasFormContentType && runOption.Page.Context.Request.Form.Files != null)
                {
                    try
                    {
                        foreach (IFormFile file in runOption.Page.Context.Request.Form.Files)
                        {
                            // This checks the whole request, not the file. When the request has no
                            // Content-Length, every form file is skipped.
                            if (this.HttpContext.Request.ContentLength == null) continue;
                            using (var ms = new System.IO.MemoryStream())
                            {
                                await file.CopyToAsync(ms);
                                // Each form file is copied and saved on its own, and the results
                                // are appended in the order the files arrive.
                                res.Append(await SaveFile(user, runOption, detail, ms.ToArray(), out string FileAddress));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Savelog(user, runOption, LogType.DataConvertor, ResultType.ConvertedIndeed, Titles.Upload, Messages.Error, runOption.SaveToJson(user, ex.Message));
                        res.Append(user.Message(Messages.Error));
                    }
                }
                else
                {
                    try
                    {
                        if (this.HttpContext.Request.ContentLength != null)
                        {
                            using (var ms = new System.IO.MemoryStream())
                            {
                                await this.HttpContext.Request.Body.CopyToAsync(ms);
                                res.Append(await SaveFile(user, runOption, detail, ms.ToArray(), out string FileAddress));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Savelog(user, runOption, LogType.DataConvertor, ResultType.ConvertedIndeed, Titles.Upload, Messages.Error, runOption.SaveToJson(user, ex.Message));
                        res.Append(user.Title(Titles.Error) + ":" + user.Message(Messages.Unknown));
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the service checks or the upload service object, and logs
                // them under the Upload log type instead of DataConvertor.
                Application.Savelog(user, runOption, LogType.Upload, ResultType.ConvertedIndeed, Titles.Upload, Messages.Error, runOption.SaveToJson(user, ex.Message));
                res.Append(user.Message(Messages.Error));
            }
            if (this.HttpContext.Response.ContentType == null) this.HttpContext.Response.ContentType = "application/json; charset=UTF-8";
            // The collected text is wrapped as JSON for the chosen service version.
            await this.HttpContext.Response.WriteAsync(ServiceJson.ToJson(user, runOption, version, res.ToString()));
            return new EmptyResult();
        }
    }

    /// <summary>
    /// Runs the program's file upload synchronously and returns its text as an already-completed
    /// task, so awaiting it adds no real asynchrony. FileAddress is set by the upload call.
    /// </summary>
    private static Task<string> SaveFile(AdvUser User, RunOption RunOption, Parameters BaseDetail, byte[] bytes, out string FileAddress) => Task.FromResult(User.Program(RunOption).Files.Upload(User, RunOption, bytes, out FileAddress, BaseDetail.GetList()).ToString());
    /// <summary>
    /// Takes the same Files.Upload path as SaveFile. The caller picks it when the program's file
    /// system type is Database.
    /// </summary>
    private static Task<string> SaveFileInDb(AdvUser User, RunOption RunOption, Parameters BaseDetail, byte[] bytes, out string FileAddress) => Task.FromResult(User.Program(RunOption).Files.Upload(User, RunOption, bytes, out FileAddress, BaseDetail.GetList()).ToString());
}

public static class DefaultPage
{
    /// <summary>
    /// Checks in order: a module begin page, then the start page or default page of a logged-in
    /// user, and finally a logged not-found error.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string g = "", s = "";
        // An empty header URL is replaced by the site root.
        if (RunOption.Page.Header != null && string.IsNullOrEmpty(RunOption.Page.Header.Url)) { RunOption.Page.Header.Url = "/"; }
        if (Application.ApplicationMode == ApplicationMode.SmartPortal) { RunOption.Page.CacheType = CacheType.NoCache; }

        var module = User.Begin(RunOption);
        // A module begin page takes precedence over any user start page.
        if (module != null && !string.IsNullOrEmpty(module.BeginPage)) { s = " Language:" + User.Language.LanguageTitle; g = module.BeginPage; }
        else if (User.CheckUser())
        {
            var start = User.GetStart(RunOption);
            if (start != null && !string.IsNullOrEmpty(start.StartProgramPage))
            {
                // A logged-in user with a start program page is redirected there.
                return UltraPage.ShowRedirect(User, RunOption, Titles.Welcome, Messages.MissingPage, start.StartProgramPage, BaseDetail);
            }
            else
            {
                return UserHandler.DefaultPage(User, RunOption, BaseDetail);
            }
        }

        if (!string.IsNullOrEmpty(g))
        {
            // "[action.login]" is matched without regard to case and runs the login program
            // directly, without compiling it as a short code.
            if (string.Equals(g, "[action.login]", StringComparison.OrdinalIgnoreCase))
            {
                return Application.Run(User, RunOption, "login", BaseDetail);
            }
            else if (g.Contains('.'))
            {
                // A dotted name is wrapped in brackets unless it already starts with one;
                // "menu.main" becomes "[menu.main]" before compiling.
                if (!g.StartsWith("[") && !g.StartsWith("]"))
                    g = "[" + g + "]";
                return new ActionResult(ShortCodes.Compile(User, RunOption, g, null, BaseDetail.GetList()));
            }
            // A name without a dot runs as a program name.
            return Application.Run(User, RunOption, g, BaseDetail);
        }
        else
        {
            if (User.Program(RunOption) != null) { s = User.Title(Titles.Program) + ":" + User.Program(RunOption).ProgramName; }
            // The program name, if any, goes into the log entry. The id returned by Savelog is
            // passed to the error page with the not-found title and suggestions.
            long identifier = Application.Savelog(User, RunOption, LogType.DataConvertor, ResultType.NotFound, "DefaultPage", User.Message(Messages.DataNotFound), s);
            return UltraPage.ShowError(User, RunOption, identifier, Titles.Notice, Messages.DataNotFound, Suggestions.PageNotFound, Suggestions.Data);
        }
    }
}
