/*
 * Builds full HTML pages from theme templates, and lists the installed themes and their color
 * schemes. A template file is taken from a theme folder, with a cache lookup first and a fall back
 * to the base theme. It is run through ShortCodes, and then ParserThemes swaps bracket tokens such
 * as [Title], [Css_Content] and [Page_Content] for generated markup, calling ShowGetFile to turn
 * asset names into link and script tags. DefaultPage decides what a request for the site root
 * shows, and ShowSplash renders the splash template through the same parser. The report methods
 * build paged report HTML, where a ReportList platform object can replace the business's report
 * theme.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Configuration;
using System.Web;
using System.Net.Mail;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Linq;
using System.Threading.Channels;
using System.Text.Encodings.Web;
using System.Reflection.Metadata;
using System.Net.Http;
using System.IO.Compression;

/// <summary>
/// Holds no state of its own; every method works on the AdvUser and RunOption passed in for the
/// current request, and several of them change RunOption.Page settings such as ShowThemes,
/// CacheType and Header.Url as a side effect.
/// </summary>
public static class AdvThemes
{
    /// <summary>
    /// Convenience overload that lists the color schemes of whatever theme the user resolves for
    /// the run's current ThemesType.
    /// </summary>
    public static AdvData Schema(AdvUser User, RunOption RunOption)
    {
        return Schema(User, RunOption, User.Themes(RunOption, RunOption.ThemesType));
    }



    /// <summary>
    /// Returns one row per .css file in the theme's color folder, with Name, Title, Directory and,
    /// when the file declares it, the --primary value; a missing folder gives an empty table that
    /// still reports Success.
    /// </summary>
    public static AdvData Schema(AdvUser User, RunOption RunOption, string Themes)
    {
        // Accepts either a full theme path or a bare theme name: a name such as "blue" becomes
        // DefaultThemesUrl + "blue/", while a value already starting with DefaultThemesUrl is used
        // unchanged.
        if (!Themes.StartsWith(Application.DefaultThemesUrl))
            Themes = Application.DefaultThemesUrl + Themes + "/";

        AdvData Result = new AdvData();
        try
        {
            string Directory = Themes + "color/";
            if (Application.Files.DirectoryExists(User, RunOption, Directory))
            {
                // Only files directly inside color/ are listed; subfolders are not searched.
                using (AdvFiles Files = Application.Files.Files(User, RunOption, Directory, "*.css", SearchOption.TopDirectoryOnly))
                {
                    if (Files != null)
                    {
                        foreach (AdvFile File in Files)
                        {
                            AdvDataRow NewRow = new AdvDataRow();

                            // The scheme name is the lower-cased file name without its extension,
                            // so "Ocean.css" gives "ocean"; that name also serves as the language
                            // resource key for the Title column.
                            string Schema = File.FileName.ToLower().Replace(".css", "");
                            NewRow.Add("Name", Schema);
                            NewRow.Add("Title", User.Language.GetString(Schema));
                            // Directory is the color folder plus the file name with a trailing
                            // slash, so the .css name stays part of this value.
                            NewRow.Add("Directory", Directory + File.FileName + "/");
                            // Each file is opened and parsed again through schemaInfo, which costs
                            // one extra file read per listed scheme.
                            using (DetailList SchemaDetail = schemaInfo(User, RunOption, Themes, File.FileName))
                            {
                                // Only the --primary custom property is copied into the row; every
                                // other declaration parsed from the file is dropped.
                                if (SchemaDetail["--primary"]!=null)
                                {
                                    NewRow.Add("--primary", SchemaDetail["--primary"].ToString());
                                }
                            }
                            Result.Table.Add(NewRow);
                        }
                    }
                }
            }
            // Reached only when no exception was thrown, so an empty listing is still a success.
            Result.SqlResult.ResultType = ResultType.Success;
        }
        catch (System.Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), e.Message);
            // Any failure while listing or parsing is logged and turned into an Error result with
            // code -1; rows added before the failure stay in the table.
            Result.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return Result;
    }


    /// <summary>
    /// Reads a color scheme file and returns its "name: value" declarations as a DetailList keyed
    /// by property name.
    /// </summary>
    public static DetailList schemaInfo(AdvUser User, RunOption RunOption, string Themes, string schema)
    {
        // Same path normalization as Schema, so both a theme name and a full theme path work here.
        if (!Themes.StartsWith(Application.DefaultThemesUrl))
            Themes = Application.DefaultThemesUrl + Themes + "/";

        // The scheme can be given with or without its extension: "ocean" and "ocean.css" both open
        // color/ocean.css.
        if (!schema.Contains(".css"))
            schema = schema + ".css";

        ActionMessage actionMesage;
        // Opened with ActionCache.None, so every call reads the file again instead of using a
        // cached copy.
        ActionResult Text = Application.Files.OpenFile(User, RunOption, Themes + "color/" + schema, ActionCache.None, out actionMesage);
        DetailList Result = new DetailList();

        // Parsing is line based: a line such as "  --primary: #336699;" is trimmed, loses its
        // semicolon and splits into "--primary" and " #336699", and the value keeps the space that
        // followed the colon.
        string[] arrayText = Text.ToString().Split('\n');
        for (int i = 0; i < arrayText.Length; i++)
        {
            // Lines without a semicolon, such as ":root {" or "}", are skipped before any split.
            if (arrayText[i].Contains(";"))
            {
                string[] param = arrayText[i].Trim().Replace(";", "").Split(':');
                // Only lines with exactly one colon are kept, so a declaration whose value holds
                // another colon, for example a url with a scheme, is left out.
                if (param.Length == 2)
                {
                    Result.Add(param[0], param[1]);
                }
            }
        }
        return Result;
    }


    /// <summary>
    /// Picks what the site root shows, in this order: the begin record's BeginPage, then for a
    /// signed-in user the group start page or the user default page, and otherwise an error frame.
    /// </summary>
    public static ActionResult DefaultPage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string DefaultPage = "";
        string pageLog = "";
        // An empty header URL is normalized to "/" before anything else reads it.
        if (RunOption.Page.Header.Url == "")
        {
            RunOption.Page.Header.Url = "/";
        }

        // In Develop mode the page is marked NoCache so template and page edits show up at once.
        if (Application.ApplicationMode == ApplicationMode.Develop)
        {
            RunOption.Page.CacheType = CacheType.NoCache;
        }

        BaseBegin ProgramDefault = User.Begin(RunOption);
        // A BeginPage on the begin record takes precedence over any user or group start page.
        if (ProgramDefault != null && !string.IsNullOrEmpty(ProgramDefault.BeginPage))
        {
            pageLog = " Language:" + User.Language.DisplayName;
            DefaultPage = ProgramDefault.BeginPage;
        }
        else if (User.CheckUser())
        {

            UserGroup Group = User.GetGroup(RunOption);
            // A group start page is shown through a redirect page carrying the PleaseWait message
            // rather than being rendered in place.
            if (Group != null && Group.GroupStart != null && !string.IsNullOrEmpty(Group.GroupStart.StartProgramPage))
            {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Group.GroupStart.StartProgramPage, BaseDetail);
            }

            return UserControl.DefaultPage(User, RunOption, BaseDetail);
        }
        if (!string.IsNullOrEmpty(DefaultPage))
        {
            // The marker "[action.login]" is matched without regard to case and runs the login
            // action directly.
            if (DefaultPage.Equals("[action.login]", StringComparison.OrdinalIgnoreCase))
            {
                return Application.Run(User, RunOption, "login", BaseDetail);
            }
            else if (DefaultPage.Contains('.'))
            {
                if (!DefaultPage.StartsWith("[") && !DefaultPage.StartsWith("]"))
                {
                    DefaultPage = "[" + DefaultPage + "]";
                }
                return new ActionResult(ShortCodes.Compile(User, RunOption, DefaultPage, null, BaseDetail, 0));
            }
            // A value without a dot is taken as an action name and run through Application.Run.
            return Application.Run(User, RunOption, DefaultPage, BaseDetail);
        }
        if (User.Program(RunOption) != null)
        {
            pageLog = User.Title(Titles.Program) + ":" + User.Program(RunOption).ProgramName;
        }
        // With no page found, the failure is logged as NotFindPage, and the log id is attached to
        // the alert so the error frame can refer to it.
        long LogId = Application.Savelog(User, RunOption, LogType.Error, ResultType.NotFindPage, "DefaultPage",
            User.Message(Messages.ErrorFindPage), pageLog);
        // The error frame offers contacting support and going to the home page, and points its
        // page URL at "/".
        using (ActionMessage Alert = new ActionMessage(ResultType.Error, Messages.ErrorFindPage, "", new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage }) { LogId = LogId, Title = Titles.Error, Page_Url = "/" })
            return UltraPageError.ShowErrorFrame(User, RunOption, Alert);
    }




    /// <summary>
    /// Wraps rendered page content in the active theme's template, picking the template file from
    /// the themes type and the application mode.
    /// </summary>
    public static ActionResult Themes(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes, ActionResult PageContent, string OnBrowseResult)
    {
        // A named theme is resolved under DefaultThemesUrl; with no name the user's default theme
        // path is used.
        if (!string.IsNullOrEmpty(Themes))
            Themes = UltraUrl.Combine(Application.DefaultThemesUrl, Themes + "/");
        else
            Themes = User.Themes(RunOption, ThemesType.DefaultThemes);

        string thfile = "default.htm";

        // EmptyThemes chooses empty.htm in every application mode; the mode switch below runs only
        // for other theme types.
        if (RunOption.ThemesType == ThemesType.EmptyThemes)
        {
            thfile = "empty.htm";
        }
        else
        {
            // Install and Suspend replace the template for everyone, and any other mode keeps
            // default.htm.
            switch (Application.ApplicationMode)
            {
                case ApplicationMode.Install:
                    thfile = "Install.htm";
                    break;
                case ApplicationMode.Update:
                    // In Update mode, an anonymous user on a base entry action gets the theme
                    // value "base", and an anonymous non-admin on any other request sees
                    // Update.htm.
                    if (Application.BaseEnterAction(BaseDetail))
                    {
                        if (User.UserId <= 0)
                            Themes = "base";
                    }
                    else
                    {
                        if (User.UserId <= 0 && !User.IsAdminGroup)
                            thfile = "Update.htm";
                    }
                    break;
                case ApplicationMode.Suspend:
                    thfile = "Suspend.htm";
                    break;
            }
        }
        string Address = UltraUrl.Combine(Themes, thfile);
        ActionResult ThemeValue = new ActionResult(ResultType.Success);
        // The template cache is keyed by the lower-cased address, so addresses that differ only by
        // case share one entry.
        if (!Application.Cache.IsNullOrEmpty(Address.ToLower()))
        {
            CacheItem Val = Application.Cache[Address.ToLower()];
            if (Val != null && !Val.IsNullOrEmpty())
            {
                ThemeValue = new ActionResult(Val.ToString());
            }
        }
        if (ThemeValue.IsNullOrEmpty())
        {
            // When the chosen template file is missing, a warning is logged and the same file name
            // is taken from the base theme instead, for example /base/Suspend.htm.
            if (!Application.Files.Exists(User, RunOption, Address))
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.Themes), Application.Message( Messages.ErrorFindFile), Application.Title(Titles.FileName) + ":" + Address);
                Address = UltraUrl.Combine(Application.DefaultThemesUrl, "/base/" + thfile);
            }
            RunOption.SetType(ActType.Themes);
            ActionMessage Message;
            // Full_Memory caching lets later requests for the same address be served from memory.
            ThemeValue = Application.Files.OpenFile(User, RunOption, Address, ActionCache.Full_Memory, out Message);
        }
        // Only a template that contains [Page_Content] is compiled and parsed; otherwise the
        // template is dropped and the page content is rendered alone through AdvHtml.
        if (ThemeValue.ToString().Contains("[Page_Content]"))
        {
            ThemeValue = ShortCodes.Compile(User, RunOption, ThemeValue, null, BaseDetail, 0);
            // The merged page takes the page content's ResultType, so an error page stays an error
            // even though the template rendered fine.
            return ParserThemes(User, RunOption, BaseDetail, ThemeValue, PageContent, OnBrowseResult).ChangeType(PageContent.ResultType);
        }
        using (AdvHtml Html = new AdvHtml(PageContent))
            return Html.ShowHtml(User, RunOption);

    }

    /// <summary>
    /// Renders the splash template of the user's default theme as a standalone page with empty page
    /// content.
    /// </summary>
    public static ActionResult ShowSplash(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Address = UltraUrl.Combine(User.Themes(RunOption, ThemesType.DefaultThemes), "/splash.htm");
        // A missing splash.htm is logged as Information only, and the base theme's default.htm is
        // shown in its place.
        if (!Application.Files.Exists(User, RunOption, Address))
        {
            Application.Savelog(User, RunOption, LogType.Information, ResultType.NotFindFile, "ShowSplash",
                User.Message(Messages.ErrorFindFile), "File:" + Address);
            Address = UltraUrl.Combine(Application.DefaultThemesUrl, "/base/default.htm");
        }
        // The web log is started at most once per user: only when a StartWebLog hook is set and
        // the user has no web log id yet.
        if (Application.StartWebLog != null && User.WebLogId == 0)
        {
            SqlResult WebLog = Application.StartWebLog.Invoke(User, RunOption, BaseDetail);
            if (WebLog.ResultType == ResultType.Success)
            {
                int id;
                // The hook's result text must parse as an int to be stored; a success whose text
                // is not a number leaves WebLogId at 0, so a later request tries again.
                if (int.TryParse(WebLog.ToString(), out id))
                {
                    User.SetWebLog(id);
                }
            }
        }
        // The splash is already a full themed page, so it is not wrapped in the theme a second
        // time.
        RunOption.Page.ShowThemes = false;
        if (RunOption.Page.Header.Url == "")
        {
            RunOption.Page.Header.Url = "/";
        }

        // Unlike DefaultPage, every mode sets a cache type here: NoCache in Develop and BasicCache
        // otherwise.
        if (Application.ApplicationMode == ApplicationMode.Develop)
        {
            RunOption.Page.CacheType = CacheType.NoCache;
        }
        else
        {
            RunOption.Page.CacheType = CacheType.BasicCache;
        }

        ActionMessage Message;
        ActionResult SplashContent = Application.Files.OpenFile(User, RunOption, Address, ActionCache.None, out Message);
        SplashContent = ShortCodes.Compile(User, RunOption, SplashContent, null, BaseDetail, 0);
        // No browse output is passed, so the [Browse_Content] token is replaced with an empty
        // string.
        return ParserThemes(User, RunOption, BaseDetail, SplashContent, new ActionResult(ResultType.Success), "");
    }
    /// <summary>
    /// Replaces the template tokens one at a time and returns the template that was passed in;
    /// StepError names the step in progress so a failure can be traced.
    /// </summary>
    public static ActionResult ParserThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail, ActionResult ThemeValue, ActionResult PageContent, string OnBrowseResult)
    {
        string StepError = "Title";
        try
        {
            // Without a page header the title tokens are cleared rather than left in the output.
            if (RunOption.Page.Header != null)
            {
                ThemeValue.Replace("[Title]", RunOption.Page.Header.Title(User, RunOption));
                ThemeValue.Replace("[Page_Title]", RunOption.Page.Header.PageTitle(User));
            }
            else
            {
                ThemeValue.Replace("[Title]", "");
                ThemeValue.Replace("[Page_Title]", "");
            }

            StepError = "Header_Content";
            // The page hooks OnShowHeader and OnShowFooter (as ThemesCompiler's pages) fill
            // [Header_Content] and [Footer_Content]; without one the token is left as literal text.
            if (Application.OnShowHeader != null)
            {
                ThemeValue.Replace("[Header_Content]", Application.OnShowHeader.Invoke(User, RunOption, "").ToString());
            }
            StepError = "Css_Content";

            // The CSS names are resolved by ShowGetFile, where a name with no matching case adds
            // nothing.
            List<string> Css = new List<string>();
            Css.Add("direction");
            Css.Add("schema");
            Css.Add("platform");
            // Develop and Design modes add the develop assets, and any other mode except None adds
            // the debug assets; the same rule is applied to the scripts below.
            if (RunOption.DevelopMode != DevelopMode.None)
            {
                if (RunOption.DevelopMode == DevelopMode.Develop || RunOption.DevelopMode == DevelopMode.Design)
                {
                    Css.Add("developCss");
                }
                else
                {
                    Css.Add("debugCss");
                }
            }
            // ShowGetFile also sets RunOption.Page.ShowThemes to false on each call, so parsing a
            // template switches the page's theme wrapping off.
            ThemeValue.Replace("[Css_Content]", ShowGetFile(User, RunOption, Css.ToArray()).ToString());
            StepError = "Javascript_Content";
            List<string> JavaScripts = new List<string>();
            JavaScripts.Add("language");
            JavaScripts.Add("editor");
            JavaScripts.Add("user");
            JavaScripts.Add("program");
            if (RunOption.DevelopMode != DevelopMode.None)
            {
                if (RunOption.DevelopMode == DevelopMode.Develop || RunOption.DevelopMode == DevelopMode.Design)
                {
                    JavaScripts.Add("develop");
                }
                else
                {
                    JavaScripts.Add("debug");
                }
            }
            ThemeValue.Replace("[Javascript_Content]", ShowGetFile(User, RunOption, JavaScripts.ToArray()).ToString());

            StepError = "Platform_Content";
            ThemeValue.Replace("[Platform_Content]", RunOption.Page.ShowHeader());
            StepError = "Footer_Content";
            if (Application.OnShowFooter != null)
            {
                ThemeValue.Replace("[Footer_Content]", Application.OnShowFooter.Invoke(User, RunOption, "").ToString());
            }
            StepError = "OnBrowseResult";
            // Browse output goes where the template places [Browse_Content], and is otherwise
            // appended after the end of the template.
            if (ThemeValue.ToString().Contains("[Browse_Content]"))
            {
                ThemeValue.Replace("[Browse_Content]", OnBrowseResult);
            }
            else
            {
                ThemeValue.Append(OnBrowseResult);
            }

            StepError = "Body_Content";
            // [Body_Content] is handled only while a program is active; without one the token
            // stays in the output as literal text.
            if (ThemeValue.ToString().Contains("[Body_Content]") && User.Program(RunOption) != null)
            {
                ApplicationSetting AppStatus = Application.Settings["AppStatus"];
                // The AppStatus setting with a value other than "None" or empty draws a fixed 200
                // by 200 pixel status image in the top left corner above the page.
                if (AppStatus != null && AppStatus.ToString() != "None" && AppStatus.ToString() != "")
                {
                    using (AdvObjectItem Division = new AdvObjectItem("Status", ComponentType.Division))
                    {
                        Division.Items = new AdvObjectItems();
                        Division.Style.Append("position:fixed;left:0;top:0;width:200px;height:200px;z-index:65366;");
                        AdvObjectItem Item = Division.Items.Add("StatusImage", ComponentType.Picture);
                        // The image path is built from the user's language and the status value,
                        // as base/langs/<language>/<status>_left.png under the themes root.
                        Item.Image = new AdvObjectImage(Application.DefaultThemesUrl + "/base/langs/" + User.Language.ToString() + "/" + AppStatus.ToString() + "_left.png");
                        ThemeValue.Replace("[Body_Content]", ElementCompiler.Compile(User, RunOption, Division, RunOption.DrawOption, BaseDetail).ToString());
                    }
                }
                // Clears the token when no status overlay was drawn; after an overlay the token is
                // already gone and this call changes nothing.
                ThemeValue.Replace("[Body_Content]", "");
            }
            // Page content is inserted last, so bracket text inside the page content is not
            // touched by any of the earlier replacements.
            ThemeValue.Replace("[Page_Content]", PageContent.ToString());
        }
        catch (Exception e)
        {
            // On failure the partly replaced template is still returned, with an HTML comment
            // naming the failed step at its very start.
            ThemeValue.Insert(0, "<!-- Error Themes Parser Step " + StepError + "-->");
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser", "Error in Step" + StepError, e.Message);
        }
        return ThemeValue;
    }
    /// <summary>
    /// Request entry point: the "file" value holds asset names separated by "|", so
    /// "language|editor" yields the language script followed by the editor scripts.
    /// </summary>
    public static ActionResult ShowGetFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("file"))
            return ShowGetFile(User, RunOption, BaseDetail["file"].ToString().Split('|'));
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Turns asset names into HTML link and script tags; the names are matched without regard to
    /// case and names with no case are ignored.
    /// </summary>
    public static ActionResult ShowGetFile(AdvUser User, RunOption RunOption, string[] fileList)
    {
        // The tag list is output on its own, so the page is marked not to be wrapped in a theme.
        RunOption.Page.ShowThemes = false;
        ProgramBase Program = User.Program(RunOption);

        string Themes = User.Themes(RunOption, RunOption.ThemesType);
        HtmlLinks links = new HtmlLinks();
        HtmlScripts scripts = new HtmlScripts();
        ActionResult HtmlResult = new ActionResult(ResultType.Success);
        string StepError = "";
        try
        {
            // Most asset URLs carry the platform version as a query string, so a new platform
            // version changes the URL and browsers fetch the file again.
            string _Values = "?ver=" + Platform.PlatformVersion;
            for (int i = 0; i < fileList.Length; i++)
            {
                // StepError holds the asset name being processed, so a failure report names the
                // asset.
                StepError = fileList[i].ToLower();
                switch (StepError)
                {
                    case "editor":
                        string EditorName = "";
                            int Lcid = User.Language.LCID;

                        BaseBegin ProgramDefault = User.Begin(RunOption);
                        // The begin record's BeginEditor chooses the editor; a blank value falls
                        // back to "tiny_mce", and "none", in any case, adds no editor scripts.
                        if (ProgramDefault != null && !string.IsNullOrEmpty(ProgramDefault.BeginEditor))
                            EditorName = ProgramDefault.BeginEditor;

                        if (EditorName.Trim() == "")
                        {
                            EditorName = "tiny_mce";
                        }
                        if (EditorName.Trim().ToLower() != "none")
                        {
                            // An editor named X loads /javascript/editor/X/X.js and then X's
                            // initial.js, and only initial.js gets the version query.
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/" + EditorName + "/" + EditorName + ".js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/" + EditorName + "/initial.js" + _Values), "");
                        }

                        // The CodeMirror styles and scripts depend only on the business's
                        // HtmlEditor option and are added whatever editor was chosen above.
                        if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/lib/codemirror.css"), "stylesheet", "style");
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/show-hint.css"), "stylesheet", "style");
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/dialog/dialog.css"), "stylesheet", "style");
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/display/fullscreen.css"), "stylesheet", "style");

                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/lib/codemirror.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/xml/xml.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/javascript/javascript.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/css/css.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/htmlmixed/htmlmixed.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/sql/sql.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/ultracode/ultracode.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/dialog/dialog.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/search/searchcursor.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/search/search.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/anyword-hint.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/show-hint.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/sql-hint.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/xml-hint.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/html-hint.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/display/fullscreen.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/mode/overlay.js"), "");
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/initial.js"), "");
                        }
                        break;
                    case "language":
                        // The language script is added only if a file for the user's language
                        // exists, so a language without one adds nothing.
                        if (Application.Files.Exists(User, RunOption, "/javascript/langs/" + User.Language.ToString() + ".js"))
                        {
                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/langs/" + User.Language.ToString() + ".js" + _Values), "");
                        }
                        break;
                    case "direction":
                        // The base theme's direction stylesheet is always linked first; the active
                        // theme's own copy follows it only for a signed-in user and only if that
                        // file exists.
                        if (User.Language.IsRightToLeft)
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "css/righttoleft.css" + _Values), "stylesheet", "text/css");
                            if (User.CheckLogin(RunOption) && Application.Files.Exists(User, RunOption, Themes + "css/righttoleft.css"))
                            {
                                links.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/righttoleft.css" + _Values), "stylesheet", "text/css");
                            }
                        }
                        else
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "css/lefttoright.css" + _Values), "stylesheet", "text/css");
                            if (User.CheckLogin(RunOption) && Application.Files.Exists(User, RunOption, Themes + "css/lefttoright.css"))
                            {
                                links.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/lefttoright.css" + _Values), "stylesheet", "text/css");
                            }
                        }
                        // A per-language base.css under the base theme's langs folder is added
                        // after the direction styles when it exists.
                        string LangFile = UltraUrl.Combine(Application.DefaultThemesBaseUrl, "/langs/" + User.Language.Name);
                        if (Application.Files.Exists(User, RunOption, LangFile + "/base.css"))
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, LangFile + "/base.css" + _Values), "stylesheet", "text/css");
                        }


                        break;
                    case "schema":
                        // Color schemes and program styles are linked only for a signed-in user.
                        if (User != null && User.CheckLogin(RunOption))
                        {
                            string ProgramShcema = "";
                            if (Program != null)
                            {
                                // The scheme is chosen in this order: the user's UserSchema
                                // setting for the current program, then the user's setting stored
                                // under program id 0, then the program's own default schema.
                                UserSettingItem uItem = UserControl.GetSetting(User, RunOption, Program.ProgramId, "UserSchema");
                                if (uItem != null)
                                {
                                    ProgramShcema = uItem.ToString();
                                }
                            }
                            if (string.IsNullOrEmpty(ProgramShcema))
                            {
                                UserSettingItem uItem = UserControl.GetSetting(User, RunOption, 0, "UserSchema");
                                if (uItem != null)
                                {
                                    ProgramShcema = uItem.ToString();
                                }
                            }
                            if (string.IsNullOrEmpty(ProgramShcema) && Program != null && Program.ProgramSchema != null)
                            {//اگر برای کاربران تنظیماتی در نظر گرفته نشده است
                                ProgramShcema = Program.ProgramSchema.SchemaName;
                            }
                            // The chosen scheme is linked only if color/<scheme>.css exists in the
                            // active theme; otherwise no scheme stylesheet is added.
                            if (!string.IsNullOrEmpty(ProgramShcema) && Application.Files.Exists(User, RunOption, Themes + "color/" + ProgramShcema + ".css"))
                            {
                                links.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "color/" + ProgramShcema + ".css" + _Values), "stylesheet", "text/css");
                            }
                            if (Program != null)
                            {
                                // Every top-level stylesheet in the program's own css folder is
                                // linked after the scheme, whoever the theme is.
                                string ProgramCss = "/themes/program/" + Program.ProgramName + "/css/";
                                if (Application.Files.DirectoryExists(User, RunOption, ProgramCss))
                                {
                                    using (AdvFiles Files = Application.Files.Files(User, RunOption, ProgramCss, "*.css", SearchOption.TopDirectoryOnly))
                                    {
                                        if (Files != null && Files.Count > 0)
                                        {
                                            foreach (AdvFile File in Files)
                                            {
                                                links.Add(UltraUrl.Combine(Application.AppVirtualHost, ProgramCss, File.FileName + _Values), "stylesheet", "text/css");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "program":
                        if (Program != null)
                        {
                            // Every top-level script in the program's js folder is added with an
                            // explicit text/javascript type.
                            string ProgramTemplate = "/themes/program/" + Program.ProgramName + "/js/";

                            if (Program != null && Application.Files.DirectoryExists(User, RunOption, ProgramTemplate))
                            {
                                using (AdvFiles Files = Application.Files.Files(User, RunOption, ProgramTemplate, "*.js", SearchOption.TopDirectoryOnly))
                                {
                                    if (Files != null && Files.Count > 0)
                                    {
                                        foreach (AdvFile File in Files)
                                        {
                                            scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, ProgramTemplate + File.FileName + _Values), "text/javascript");
                                        }
                                    }

                                }
                            }
                        }
                        break;
                    case "develop":
                        // The develop script is added without the version query.
                        scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/develop/develop.js", ""), "");
                        break;
                    case "developcss":
                        // The active theme's develop.css is used when present, and the base
                        // theme's copy otherwise; debugcss below follows the same rule.
                        if (Application.Files.Exists(User, RunOption, Themes + "css/develop.css"))
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/develop.css" + _Values), "stylesheet", "text/css");
                        }
                        else
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/develop.css" + _Values), "stylesheet", "text/css");
                        }
                        break;
                    case "debug":
                        scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/develop/debug.js"), "text/javascript");
                        break;
                    case "debugcss":
                        if (Application.Files.Exists(User, RunOption, Themes + "css/debug.css"))
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/debug.css" + _Values), "stylesheet", "text/css");
                        }
                        else
                        {
                            links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/debug.css" + _Values), "stylesheet", "text/css");
                        }
                        break;
                }
            }

        }
        catch (Exception e)
        {
            // A failure stops processing the remaining names, but the tags collected so far are
            // still emitted after this comment.
            HtmlResult.Append("<!-- Error In Get File Step " + StepError + "-->");
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "GetFile", "Step:" + StepError, e.Message);
        }
        // The output starts with the program name as an HTML comment, then all stylesheet links,
        // then all scripts, whatever order the names came in.
        if (Program != null)
            HtmlResult.Append("<!--" + Program.ProgramName + "-->");
        HtmlResult.Append(links.Create());
        HtmlResult.Append(scripts.Create());
        return HtmlResult;
    }
    /// <summary>
    /// Wraps one page's body in a page template and fills [Page_Content] with the body.
    /// </summary>
    public static ActionResult ShowReportPage(AdvUser User, RunOption RunOption, Report Report, ReportPage ReportPage, ActionResult Body, DetailList BaseDetail)
    {
        ActionResult ReportResult;
        // The page copy of the details gains PageIndex and PageCount, so a template can show text
        // such as "page 2 of 5" without changing the caller's BaseDetail.
        using (DetailList ReportDetail = new DetailList(BaseDetail))
        {
            ReportDetail.AddReplace("PageIndex", ReportPage.PageIndex.ToString());
            ReportDetail.AddReplace("PageCount", Report.Pages.Count.ToString());
            if (Application.CheckObject(User, RunOption, PlatformObject.ReportList))
            {
                ReportResult = Application.OpenObject(User, RunOption, PlatformObject.ReportList, false, ReportDetail);
                // An empty or failed ReportList result falls back to the business's
                // ReportThemes.Draw.
                if (ReportResult.ResultType != ResultType.Success || ReportResult.IsNullOrEmpty())
                {
                    ReportResult = User.Business(RunOption).ReportThemes.Draw(User, RunOption, Report, ReportPage, ReportDetail);
                }
                else
                {
                    // Only the text between [BODY] and [/BODY] of the ReportList output is kept as
                    // the page template, and it is then compiled with the page details.
                    ReportResult = new ActionResult(Code.GetTagBetween(ReportResult.ToString(), "[BODY]", "[/BODY]"));
                    ReportResult = ShortCodes.Compile(User, RunOption, ReportResult, null, ReportDetail, 0);
                }
            }
            else
            {
                ReportResult = User.Business(RunOption).ReportThemes.Draw(User, RunOption, Report, ReportPage, ReportDetail);
            }
            ReportResult.Replace("[Page_Content]", Body.ToString());
            return ReportResult;
        }
    }
    /// <summary>
    /// Wraps the joined report pages in the outer report HTML from the ReportList object, or from
    /// the business's report theme when that object is missing, fails or is empty.
    /// </summary>
    public static ActionResult ShowReportHtml(AdvUser User, RunOption RunOption, ActionResult Body, DetailList BaseDetail)
    {
        if (Application.CheckObject(User, RunOption, PlatformObject.ReportList))
        {
            ActionResult t = Application.OpenObject(User, RunOption, PlatformObject.ReportList, false, BaseDetail);
            if (t.ResultType != ResultType.Success || t.IsNullOrEmpty())
            {
                return User.Business(RunOption).ReportThemes.DrawHtml(User, RunOption, Body, BaseDetail);
            }
            t = ShortCodes.Compile(User, RunOption, t, null, BaseDetail, 0);
            // The whole [BODY]...[/BODY] block, tags included, is replaced by the report body;
            // this runs after compiling, so the markers must survive compilation.
            t.Replace("[BODY]" + Code.GetTagBetween(t.ToString(), "[BODY]", "[/BODY]") + "[/BODY]", Body.ToString());
            return t;
        }
        return User.Business(RunOption).ReportThemes.DrawHtml(User, RunOption, Body, BaseDetail);
    }
    /// <summary>
    /// Builds the full report HTML: applies header and footer overrides, places the report footer,
    /// renders each page and wraps the result.
    /// </summary>
    public static ActionResult ShowReport(AdvUser User, RunOption RunOption, Report Report, DetailList BaseDetail)
    {

        // Stores the object's filter URL as a user setting keyed by "PrintCode" plus the object
        // id.
        User.AddSettings("PrintCode" + RunOption.Object.ObjectId, RunOption.Object.Condition.FilterUrl(true));
        // Each of the four report parts can be replaced by a matching object attribute; parts
        // without an attribute keep their current value.
        if (RunOption.CheckAttribute(ObjectAttribute._ReportHeader))
        {
            Report.ReportHeader = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportHeader));
        }
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageHeader))
        {
            Report.Header = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportPageHeader));
        }
        if (RunOption.CheckAttribute(ObjectAttribute._ReportFooter))
        {
            Report.ReportFooter = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportFooter));
        }

        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageFooter))
        {
            Report.Footer = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportPageFooter));
        }

        ActionResult Result = new ActionResult(ResultType.Success);
        using (DrawOption DrawOption = new DrawOption(DrawType.Report))
        using (DetailList LanguageDetail = new DetailList(BaseDetail))
        {
            // Footer placement depends on Report.LastCount: at 25 or more the footer gets an extra
            // page of its own, and below 25 it is appended under the last page's table.
            bool HasFooter = (Report.ReportFooter != null && !Report.ReportFooter.IsNullOrEmpty());
            if (HasFooter && Report.Pages.Count > 0)
            {
                ReportPage Page = Report.Pages[Report.Pages.Count - 1];
                if (Report.LastCount >= 25)
                {
                    HasFooter = false;
                    ReportRows rows = new ReportRows();
                    rows.Append(ShowFooter(User, RunOption, Report, DrawOption, BaseDetail).ToString());
                    // The new footer page is appended before the loop, so the loop below renders
                    // it like any other page.
                    Report.Pages.Append(new ReportPage(Report, Report.Pages.Count, rows));
                }
            }

            foreach (ReportPage ReportPage in Report.Pages)
            {
                // Empty pages are skipped entirely and produce no page wrapper.
                if (!ReportPage.IsNullOrEmpty())
                {
                    ActionResult Body = new ActionResult(ResultType.Success);
                    // The report header appears only on page index 1, in a div with the class
                    // sp-page-header.
                    if (ReportPage.PageIndex == 1 && Report.ReportHeader != null && !Report.ReportHeader.IsNullOrEmpty())
                    {
                        using (HtmlTag Tag = new HtmlTag("", "div", ""))
                        {
                            Tag.Class.Append("sp-page-header");
                            Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Report.ReportHeader.ToString(), null, BaseDetail));
                            Body.Append(Tag.Draw(User, RunOption, DrawOption, null, BaseDetail));
                        }
                    }
                    // The page header, the body rows and the page footer share one sp-page-body
                    // table, and the page header and footer are compiled against BaseDetail.
                    Body.Append("<table class=\"sp-page-body\">");
                    if (ReportPage.Header != null)
                    {
                        Body.Append(UltraCompiler.Compile(User, RunOption, ReportPage.Header.ToString(), null, BaseDetail));
                    }
                    Body.Append(ReportPage.Body.ToString());
                    if (ReportPage.Footer != null)
                    {
                        Body.Append(UltraCompiler.Compile(User, RunOption, ReportPage.Footer.ToString(), null, BaseDetail));
                    }
                    Body.Append("</table>");
                    // The last page is matched by comparing its PageIndex with Pages.Count, so
                    // this relies on page indexes starting at 1.
                    if (HasFooter && ReportPage.PageIndex == Report.Pages.Count)
                    {
                        if (Report.LastCount < 25)
                        {
                            Body.Append(ShowFooter(User, RunOption, Report, DrawOption, BaseDetail));
                            HasFooter = false;
                        }
                        else
                            ReportPage.PageBreak = true;
                    }
                    // Each page is wrapped separately through ShowReportPage before the pages are
                    // joined.
                    Result.Append(ShowReportPage(User, RunOption, Report, ReportPage, Body, BaseDetail));
                }
            }
            // The joined pages are wrapped once more as a whole report.
            return ShowReportHtml(User, RunOption, Result, BaseDetail);
        }
    }
    /// <summary>
    /// Renders the report footer in a div with the class sp-page-footer, or returns null when the
    /// report has no footer.
    /// </summary>
    private static ActionResult ShowFooter(AdvUser User, RunOption RunOption, Report Report, DrawOption DrawOption, DetailList BaseDetail)
    {
        ActionResult Body;
        if (Report.ReportFooter != null && !Report.ReportFooter.IsNullOrEmpty())
        {
            using (HtmlTag Tag = new HtmlTag("", "div", ""))
            {
                Tag.Class.Append("sp-page-footer");
                Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Report.ReportFooter.ToString(), null, BaseDetail));
                Body = new ActionResult(Tag.Draw(User, RunOption, DrawOption, null, BaseDetail));
            }
        }
        else
        {
            return null;
        }
        return Body;
    }

    /// <summary>
    /// Lists the theme folders directly under the themes root as data rows, leaving out admin-type
    /// themes unless AdminThemes is true.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, bool AdminThemes)
    {
        AdvData Result = new AdvData();

        using (AdvDirectories Directories = Application.Files.Directories(User, RunOption, Application.DefaultThemesUrl, "", 1))
        {
            if (Directories != null && Directories.Count > 0)
            {
                foreach (AdvDirectory dir in Directories)
                {
                    // The "base" and "program" folders are excluded without regard to case.
                    if (dir.Name.ToLower() != "base" && dir.Name.ToLower() != "program")
                    {
                        string Type = "";
                        string Caption = "";

                        using (DetailList Info = new DetailList())
                        {
                            // Caption and Type come from the theme's info.ini; a missing key gives
                            // an empty caption and the type "Default".
                            Info.LoadFromText(User, RunOption, Application.Files.ReadText(User, RunOption, Application.DefaultThemesUrl + dir.Name + "/info.ini"));
                            Caption = Info["Caption"] == null ? "" : Info["Caption"].ToString();
                            Type = Info["Type"] == null ? "Default" : Info["Type"].ToString();
                        }
                        if (Type != "Admin" || AdminThemes)
                        {

                            string Icon = "";
                            // A theme's Thumbnail.jpg is used as its image when present, and a
                            // generic themes icon otherwise.
                            if (Application.Files.Exists(User, RunOption, Application.DefaultThemesUrl + dir.Name + "/Thumbnail.jpg"))
                            {
                                Icon = Application.DefaultThemesUrl + dir.Name + "/Thumbnail.jpg";
                            }
                            else
                            {
                                Icon = User.GetIcon(RunOption, "/images/themes.png");
                            }

                            AdvDataRow NewRow = new AdvDataRow();
                            NewRow.Add("Name", dir.Name);
                            NewRow.Add("Themes", dir.Name);
                            NewRow.Add("Caption", Caption);
                            NewRow.Add("Type", Type);
                            NewRow.Add("Image", Icon);

                            Result.Table.Add(NewRow);
                        }
                    }
                }
            }
            // Success is reported even when no theme folders were found.
            Result.SqlResult.ResultType = ResultType.Success;
        }
        return Result;
    }
}
