/*
 * Turns theme files into page output. Themes picks a template (default, empty, install, update or
 * suspend) by theme type and application mode, takes it from the cache or from disk, and
 * ParserThemes fills its placeholders. ShowGetFile turns a list of keyword names into stylesheet
 * and script tags, and ParserThemes uses it for its CSS and JavaScript sections. The static
 * BaseCss and BaseJavaScript lists are shared by every call and stay empty until initial runs, so
 * initial must run before the first page is parsed. Schema, schemaInfo and ToData list color
 * schemas and themes. ShowReport, ShowReportPage and ShowReportHtml build printable report HTML.
 */
using System.Text;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds only static members, so the two name lists below are shared across all users and requests.
/// </summary>
public static class ThemesCompiler

    {
    /// <summary>
    /// Keyword names that ParserThemes passes to ShowGetFile for the [Css_Content] section;
    /// ParserThemes copies the list before adding a per-page entry.
    /// </summary>
    private static List<string> BaseCss = new List<string>();
    /// <summary>
    /// Keyword names for the [Javascript_Content] section, used the same way as BaseCss.
    /// </summary>
    private static List<string> BaseJavaScript = new List<string>();
    /// <summary>
    /// Appends the base keyword names, so each call adds them again. Within one list ShowGetFile
    /// handles the names in this order, but its output still puts every stylesheet before every
    /// script.
    /// </summary>
    public static void initial()
        {
        BaseCss.Add("direction");
        BaseCss.Add("schema");
        BaseCss.Add("platform");
        BaseJavaScript.Add("language");
        BaseJavaScript.Add("editor");
        BaseJavaScript.Add("user");
        BaseJavaScript.Add("program");
        }
    /// <summary>
    /// Resolves the user's theme for RunOption.ThemesType and passes it to the overload below.
    /// </summary>
    public static AdvData Schema(AdvUser User, RunOption RunOption)
        {
        return Schema(User, RunOption, User.Themes(RunOption, RunOption.ThemesType));
        }
    /// <summary>
    /// Lists the color schemas of a theme as rows with Name, Title, Directory and, when the file
    /// defines it, --primary. A missing color folder gives an empty table that is still marked
    /// Successful. An exception is logged and replaces SqlResult with ExceptionErrors and -1, and
    /// any rows added before it stay in the table.
    /// </summary>
    public static AdvData Schema(AdvUser User, RunOption RunOption, string Themes)
        {
        // A bare theme name is turned into a folder path, so "blue" becomes DefaultThemesUrl +
        // "blue/"; a value that already starts with DefaultThemesUrl is left as it is.
        if (!Themes.StartsWith(Application.DefaultThemesUrl))
            Themes = Application.DefaultThemesUrl + Themes + "/";
        AdvData result = new AdvData();
        try
            {
            // Color schemes are the .css files directly inside the theme's color folder;
            // subfolders are not searched.
            string nameDir = Themes + "/color/";
            if (Application.Files.DirectoryExists(User, RunOption, nameDir))
                {
                using (AdvFiles files = Application.Files.Files(User, RunOption, nameDir, "*.css", SearchOption.TopDirectoryOnly))
                    {
                    if (files != null)
                        {
                        AdvDataRow row = null;
                        foreach (AdvFile file in files)
                            {
                            row = new AdvDataRow();
                            // The scheme name is the lower-cased file name with every ".css"
                            // removed, so "Blue.CSS" becomes "blue.css" and then "blue".
                            string schemaName = file.FileName.ToLower().Replace(".css", "");
                            row.Add("Name", schemaName);
                            // The scheme name is also the lookup key for its translated title.
                            row.Add("Title", User.Language.GetString(schemaName));
                            // Directory is the color folder plus the file name plus "/", for
                            // example nameDir + "blue.css/".
                            row.Add("Directory", nameDir + file.FileName + "/");

                            // The file name passed here already ends in .css, so schemaInfo does
                            // not add the extension again. The JsonList is disposed after the
                            // --primary value is copied out as a string.
                            using (JsonList info = schemaInfo(User, RunOption, Themes, file.FileName))
                                if (info["--primary"] != null)
                                    row.Add("--primary", info["--primary"].ToString());

                            result.Table.Add(row);
                            }
                        }
                    }
                }
            // This is reached whether or not the folder existed or held any files.
            result.SqlResult.ResultType = ResultType.Successful;
            }
        catch (Exception ex)
            {
            // The log entry records only the exception message under the data conversion message.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            result.SqlResult = new SqlResult(ResultType.ExceptionErrors, -1, ex.Message);
            }
        return result;
        }
    /// <summary>
    /// Reads one color scheme file and returns its "name: value" declarations as a JsonList, which
    /// the caller must dispose. It applies the same theme normalisation as Schema and adds ".css"
    /// when the name has none.
    /// </summary>
    public static JsonList schemaInfo(AdvUser User, RunOption RunOption, string Themes, string schema)
        {
        if (!Themes.StartsWith(Application.DefaultThemesUrl))
            Themes = Application.DefaultThemesUrl + Themes + "/";
        // Contains checks the whole name, so a name with ".css" anywhere in it gets no extension
        // added.
        if (!schema.Contains(".css"))
            schema += ".css";

        ActionMessage Message;
        // ActionCache.None makes each call read the file again. The returned message is not
        // inspected, so the parse below works on whatever text OpenFile returns.
        string Result = Application.Files.OpenFile(User, RunOption, Themes + "/color/" + schema, ActionCache.None, out Message).ToString();
        JsonList colors = new JsonArray();
        // Splitting only on '\n' leaves a trailing '\r' on Windows line endings; the Trim calls
        // below remove it.
        string[] line = Result.Split('\n');
        for (int i = 0; i < line.Length; i++)
            {
            // Lines without a semicolon, such as selector lines and braces, are skipped, and so is
            // a declaration written without a semicolon. A value that holds its own colon, such as
            // "a:b:c;", splits into three parts and is dropped.
            if (line[i].Contains(';'))
                {
                // Each line that holds ';' has its semicolons removed and is then split on ':'.
                // Only a line with exactly one colon is kept, and its key and value are trimmed.
                // For "  --primary: #123;" the key is "--primary" and the value is "#123".
                string[] lineval = line[i].Trim().Replace(";", "").Split(':');
                if (lineval.Length == 2)
                    colors.Add(lineval[0].Trim(), lineval[1].Trim());
                }
            }
        return colors;
        }
    /// <summary>
    /// Wraps PageContent in a theme template. It resolves the theme folder, picks a template file,
    /// loads it from the cache or from disk (falling back to the base theme), and then either fills
    /// the template through ShortCodes and ParserThemes or, when the template has no [Page_Content]
    /// marker, renders PageContent alone through AdvHtml.
    /// </summary>
    public static ActionResult Themes(AdvUser User, RunOption RunOption, JsonList BaseDetail, string? Themes, ActionResult PageContent, string OnBrowseResult)
        {
        // An explicit theme name wins; otherwise the user's default theme is used, whatever
        // RunOption.ThemesType says.
        if (!string.IsNullOrEmpty(Themes))
            Themes = UltraUrl.Combine(Application.DefaultThemesUrl, Themes + "/");
        else
            Themes = User.Themes(RunOption, ThemesType.DefaultThemes);
        // EmptyThemes takes precedence over every application mode; in other modes not named in
        // the switch, default.htm is kept.
        string FileName = "default.htm";
        if (RunOption.ThemesType == ThemesType.EmptyThemes)
            {
            FileName = "empty.htm";
            }
        else
            {
            switch (Application.ApplicationMode)
                {
                case ApplicationMode.Install:
                    {
                    FileName = "Install.htm";
                    break;
                    }
                case ApplicationMode.Upgrade:
                    {

                    // During an upgrade with a base enter action, an anonymous user (UserId of
                    // zero or less) is moved to the base theme folder and keeps default.htm.
                    // Without that action, anonymous non-admin users get Update.htm, and logged-in
                    // users keep default.htm in both cases.
                    if (Application.BaseEnterAction(BaseDetail))
                        {
                        if (User.UserId <= 0)
                            {
                            Themes = "base";
                            }
                        }
                    else if (User.UserId <= 0 && !User.IsAdminGroup)
                        {
                        FileName = "Update.htm";
                        }
                    break;
                    }
                case ApplicationMode.Suspend:
                    {
                    FileName = "Suspend.htm";
                    break;
                    }
                }
            }
        string FileThemes = UltraUrl.Combine(Themes, FileName);

        ActionResult Result = new ActionResult(ResultType.Successful);
        // The cache is keyed by the lower-cased template path, so paths that differ only in case
        // share one entry.
        if (!Application.Cache.IsNullOrEmpty(FileThemes.ToLower()))
            {
            CacheItem tmp = Application.Cache[FileThemes.ToLower()];
            if (tmp != null && !tmp.IsNullOrEmpty())
                Result = new ActionResult(tmp.ToString());
            }
        // Result is still the empty Successful value when the cache had no text for this path, so
        // the file is read only on a cache miss.
        if (Result.IsNullOrEmpty())
            {
            // A missing template is logged as a configuration warning, and the same file name is
            // then taken from the base theme without checking that it exists.
            if (!Application.Files.Exists(User, RunOption, FileThemes))
                {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ErrorConfiguration, Application.Title(Titles.Themes), Application.Message(Messages.ErrorFindFile), Application.Title(Titles.FileName) + ":" + FileThemes);
                FileThemes = UltraUrl.Combine(Application.DefaultThemesUrl, "/base/", FileName);
                }
            // The run type is set to Page before the read, and Full_Memory asks OpenFile to keep
            // the template in memory.
            RunOption.SetType(ActType.Page);
            Result = Application.Files.OpenFile(User, RunOption, FileThemes, ActionCache.Full_Memory, out _);
            }

        // Only templates with a [Page_Content] marker are filled. ChangeType copies PageContent's
        // result type onto the filled page, so an error page keeps its error status.
        if (Result.ToString().Contains("[Page_Content]"))
            {
            Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0);
            Result = ParserThemes(User, RunOption, BaseDetail, Result, PageContent, OnBrowseResult).ChangeType(PageContent.ResultType);
            return Result;
            }
        // Without the marker the loaded template is not used, and only PageContent is rendered as
        // HTML.
        using (AdvHtml html = new AdvHtml(PageContent))
            {
            return html.ShowHtml(User, RunOption);
            }
        }
    /// <summary>
    /// Renders splash.htm from the user's default theme, or the base theme's default.htm when it is
    /// missing. It records a web log entry once per user, sets the page's cache and header options,
    /// and fills the template with an empty page body.
    /// </summary>
    public static ActionResult ShowSplash(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
        string FileThemes = UltraUrl.Combine(User.Themes(RunOption, ThemesType.DefaultThemes), "/splash.htm");
        if (!Application.Files.Exists(User, RunOption, FileThemes))
            {
            Application.Savelog(User, RunOption, LogType.Information, ResultType.ErrorFile, "ShowSplash", User.Message(Messages.ErrorFindFile), "File:" + FileThemes);
            FileThemes = UltraUrl.Combine(Application.DefaultThemesUrl, "/base/default.htm");
            }

        // The handler runs only while the user has no web log id. A successful result that parses
        // as an integer is stored, so later splash calls skip this step.
        if (Application.OnSaveWebLog != null && User.WebLogId == 0)
            {
            SqlResult tmp = Application.OnSaveWebLog(User, RunOption, BaseDetail.GetList());
            if (tmp.ResultType == ResultType.Successful && int.TryParse(tmp.ToString(), out int WebLogId))
                User.SetWebLog(WebLogId);
            }

        // The splash page is marked as not wrapped in a theme, and an empty header URL is set to
        // the site root "/".
        RunOption.Page.ShowThemes = false;
        if (string.IsNullOrEmpty(RunOption.Page.Header.Url))
            RunOption.Page.Header.Url = "/";
        // Develop mode turns page caching off; every other mode caches the file only.
        if (Application.ApplicationMode == ApplicationMode.Develop)
            RunOption.Page.CacheType = CacheType.NoCache;
        else
            RunOption.Page.CacheType = CacheType.OnlyFile;

        // Unlike Themes, the splash template is read with ActionCache.None, so each call reads the
        // file again.
        ActionResult Result = Application.Files.OpenFile(User, RunOption, FileThemes, ActionCache.None, out _);
        Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
        // An empty Successful page content clears [Page_Content], and the empty browse result adds
        // nothing to the page.
        return ParserThemes(User, RunOption, BaseDetail.GetList(), Result, new ActionResult(ResultType.Successful), "");
        }



    /// <summary>
    /// Replaces the theme placeholders in place, in a fixed order, and returns the same ThemeValue.
    /// Section names the current step. If a step throws, the steps already done stay applied, an
    /// HTML comment naming the step is put at the very start, the error is logged, and the partly
    /// filled template is still returned.
    /// </summary>
    public static ActionResult ParserThemes(AdvUser User, RunOption RunOption, JsonList BaseDetail, ActionResult ThemeValue, ActionResult PageContent, string OnBrowseResult)
        {
        string Section = "Title";
        try
            {
            // Without a page header, both title placeholders are cleared rather than left in the
            // output.
            if (RunOption.Page.Header != null)
                {
                ThemeValue.Replace("[Title]", PageHeaderCompiler.GetTitle(User, RunOption));
                ThemeValue.Replace("[Page_Title]", RunOption.Page.Header.PageTitle(User));
                }
            else
                {
                ThemeValue.Replace("[Title]", "");
                ThemeValue.Replace("[Page_Title]", "");
                }
            Section = "Header_Content";
            // When no header handler is set, the [Header_Content] placeholder stays in the output;
            // [Footer_Content] below works the same way.
            if (Application.OnShowHeader != null)
                ThemeValue.Replace("[Header_Content]", Application.OnShowHeader(User, RunOption, "").ToString());
            Section = "Css_Content";
            List<string> pageCss = new List<string>(BaseCss);
            if (RunOption.DevelopMode != DevelopMode.None)
                {
                // Each call with a develop mode adds its entry to a copy of the shared static
                // BaseCss list, so the file name is emitted on this call only.
                if (RunOption.DevelopMode == DevelopMode.Develop || RunOption.DevelopMode == DevelopMode.Design) pageCss.Add("developCss"); else pageCss.Add("debugCss");
                }
            // ShowGetFile output includes the program-name comment as well as the tags, so a page
            // with a program gets that comment from both the CSS and the JavaScript calls.
            ThemeValue.Replace("[Css_Content]", ShowGetFile(User, RunOption, pageCss.ToArray()).ToString());
            Section = "Javascript_Content";
            List<string> pageJavaScript = new List<string>(BaseJavaScript);
            if (RunOption.DevelopMode != DevelopMode.None)
                {
                // Same as the stylesheet step: the develop or debug script name is added to a
                // copy of the shared static BaseJavaScript list, so it applies to this page only.
                if (RunOption.DevelopMode == DevelopMode.Develop || RunOption.DevelopMode == DevelopMode.Design) pageJavaScript.Add("develop"); else pageJavaScript.Add("debug");
                }
            ThemeValue.Replace("[Javascript_Content]", ShowGetFile(User, RunOption, pageJavaScript.ToArray()).ToString());
            Section = "Platform_Content";
            // Adds the page's own stylesheet and script tags built by ShowHeader.
            ThemeValue.Replace("[Platform_Content]", ShowHeader(RunOption.Page));
            Section = "Footer_Content";
            if (Application.OnShowFooter != null)
                ThemeValue.Replace("[Footer_Content]", Application.OnShowFooter(User, RunOption, "").ToString());
            Section = "OnBrowseResult";
            // When the template has no [Browse_Content] marker, the browse result is appended
            // after the whole template instead.
            if (ThemeValue.ToString().Contains("[Browse_Content]"))
                ThemeValue.Replace("[Browse_Content]", OnBrowseResult);
            else
                ThemeValue.Append(OnBrowseResult);
            Section = "Body_Content";
            // When the AppStatus setting is set to a non-empty value other than "None", a fixed
            // 200-pixel box at the top left with the status picture is drawn into [Body_Content].
            // The next Replace clears a placeholder that was left, for example when the setting is
            // missing or "None".
            if (ThemeValue.ToString().Contains("[Body_Content]"))
                {
                ApplicationSetting tmp = Application.Settings.Get(SettingBase.AppStatus);
                if (tmp != null && tmp.ToString() != "None" && !string.IsNullOrEmpty(tmp.ToString()))
                    {
                    using (AdvObjectItem status = new AdvObjectItem("Status", ComponentType.Division))
                        {
                        status.Items = new AdvObjectItems();
                        status.Style.Append("position:fixed;left:0;top:0;width:200px;height:200px;z-index:65366;");
                        // The picture path is built from the user's language and the status value,
                        // so a status "Test" points to DefaultThemesUrl + "/base/langs/" +
                        // language + "/Test_left.png".
                        status.Items.Add("StatusImage", ComponentType.Picture).Image = new AdvObjectImage(Application.DefaultThemesUrl + "/base/langs/" + User.Language + "/" + tmp + "_left.png");
                        ThemeValue.Replace("[Body_Content]", ElementCompiler.Compile(User, RunOption, status, RunOption.DrawOption, BaseDetail).ToString());
                        }
                    }
                ThemeValue.Replace("[Body_Content]", "");
                }
            // Page content goes in last, so placeholder text inside the page itself, such as
            // [Title], is not replaced by the earlier steps.
            ThemeValue.Replace("[Page_Content]", PageContent.ToString());
            }
        catch (Exception ex)
            {
            // Inserted at position 0, so the comment appears before the document markup.
            ThemeValue.Insert(0, "<!-- Error Themes Parser Step " + Section + "-->");
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorConfiguration, "Parser", "Error in Step" + Section, ex.Message);
            }
        return ThemeValue;
        }
    /// <summary>
    /// Builds tags for the page's own files under DefaultObjectsUrl. For a page named "orders" with
    /// both flags set, it gives a link to "orders.css" and a script for "orders.js", and it gives
    /// an empty string when PageName is empty.
    /// </summary>
    public static String ShowHeader(AdvPage Page)
        {
        ActionResult Result = new ActionResult(ResultType.Successful);
        if (!string.IsNullOrEmpty(Page.PageName))
            {
            if (Page.IsCss)
                Result.Append("<link href=\"" + Application.DefaultObjectsUrl + Page.PageName + ".css\" rel=\"stylesheet\"/>");
            if (Page.IsJavaScript)
                Result.Append("<script src=\"" + Application.DefaultObjectsUrl + Page.PageName + ".js\"></script>");
            }
        return Result.ToString();
        }
    /// <summary>
    /// Takes the names from the "file" parameter, separated by '|', so "language|editor" loads
    /// both. When the parameter is missing or empty, it returns an empty Successful result.
    /// </summary>
    public static ActionResult ShowGetFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
        if (!BaseDetail.IsNullOrEmpty("file"))
            return ShowGetFile(User, RunOption, BaseDetail["file"].ToString().Split('|'));
        return new ActionResult(ResultType.Successful);
        }
    /// <summary>
    /// Maps each name, without regard to case, to stylesheet and script tags. Unknown names add
    /// nothing. The output is an optional program-name comment, then all stylesheets, then all
    /// scripts, whatever order the names came in. An exception stops the remaining names, but the
    /// tags already collected are still written after an error comment. It also marks the page as
    /// not wrapped in a theme.
    /// </summary>
    public static ActionResult ShowGetFile(AdvUser User, RunOption RunOption, string[] fileList)
        {
        RunOption.Page.ShowThemes = false;
        ProgramBase Program = User.Program(RunOption);
        string Themes = User.Themes(RunOption, RunOption.ThemesType);
        ActionResult Result = new ActionResult(ResultType.Successful);
        using (HtmlLinks headerCss = new HtmlLinks())
            {
            using (HtmlScripts headerJavascript = new HtmlScripts())
                {
                string step = "";
                try
                    {
                    // The version query string changes the URLs when the platform version changes.
                    // It is added to most files, but not to the editor's main file, the CodeMirror
                    // files, or the develop and debug scripts.
                    string ver = "?ver=" + Platform.PlatformVersion;
                    for (int i = 0; i < fileList.Length; i++)
                        {
                        // The lower-cased name is kept in step, so the catch block can report
                        // which name failed.
                        step = fileList[i].ToLower();
                        switch (step)
                            {
                            case "editor":
                                {
                                string output = "";
                                int language = User.Language.LanguageId;
                                BaseBegin Begin = User.Begin(RunOption);
                                // The editor folder comes from the user's Begin settings and
                                // defaults to "tiny_mce". For "ckeditor" this loads
                                // /javascript/editor/ckeditor/ckeditor.js and initial.js with the
                                // version query, and a value of "none" (trimmed, any case) loads
                                // no editor.
                                if (Begin != null && !string.IsNullOrEmpty(Begin.BeginEditor))
                                    {
                                    output = Begin.BeginEditor;
                                    }
                                if (string.IsNullOrEmpty(output))
                                    output = "tiny_mce";
                                if (!string.Equals(Code.Trim(output), "none", StringComparison.OrdinalIgnoreCase))
                                    {
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/" + output + "/" + output + ".js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/" + output + "/initial.js" + ver), "text/javascript");
                                    }
                                // The CodeMirror bundle depends only on the business HtmlEditor
                                // option, not on the editor chosen above.
                                if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/lib/codemirror.css"), "stylesheet", "");
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/show-hint.css"), "stylesheet", "");
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/dialog/dialog.css"), "stylesheet", "");
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/display/fullscreen.css"), "stylesheet", "");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/lib/codemirror.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/xml/xml.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/javascript/javascript.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/css/css.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/htmlmixed/htmlmixed.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/sql/sql.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/mode/ultracode/ultracode.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/dialog/dialog.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/search/searchcursor.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/search/search.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/anyword-hint.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/show-hint.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/sql-hint.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/xml-hint.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/hint/html-hint.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/display/fullscreen.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/addon/mode/overlay.js"), "text/javascript");
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/editor/codemirror/initial.js"), "text/javascript");
                                    }
                                break;
                                }
                            case "language":
                                {
                                // The language script is added only when
                                // /javascript/langs/<language>.js exists.
                                string tmp = "/javascript/langs/" + User.Language + ".js";
                                if (Application.Files.Exists(User, RunOption, tmp))
                                    {
                                    headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp + ver), "text/javascript");
                                    }
                                break;
                                }
                            case "direction":
                                {
                                // The base theme's direction stylesheet is always added. The
                                // current theme's own copy is added after it only for logged-in
                                // users and only when that file exists.
                                if (User.Language.IsRightToLeft == true)
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/righttoleft.css" + ver), "stylesheet", "text/css");
                                    if (User.CheckLogin(RunOption) && Application.Files.Exists(User, RunOption, Themes + "css/righttoleft.css"))
                                        {
                                        headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/righttoleft.css" + ver), "stylesheet", "text/css");
                                        }
                                    }
                                else
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/lefttoright.css" + ver), "stylesheet", "text/css");
                                    if (User.CheckLogin(RunOption) && Application.Files.Exists(User, RunOption, Themes + "css/lefttoright.css"))
                                        {
                                        headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/lefttoright.css" + ver), "stylesheet", "text/css");
                                        }
                                    }
                                // The language-specific base.css is taken from the current theme
                                // first, then from the base theme, and is skipped when neither
                                // file exists.
                                string tmp = UltraUrl.Combine(Themes, "/langs/", User.Language.LanguageName + "/base.css");
                                if (Application.Files.Exists(User, RunOption, tmp))
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp, ver), "stylesheet", "text/css");
                                    }
                                else
                                    {
                                    tmp = UltraUrl.Combine(Application.DefaultThemesBaseUrl, "/langs/" + User.Language.LanguageName + "/base.css");
                                    if (Application.Files.Exists(User, RunOption, tmp))
                                        {
                                        headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp, ver), "stylesheet", "text/css");
                                        }
                                    }
                                break;
                                }
                            case "schema":
                                {
                                // The color scheme is loaded only for logged-in users. It is taken
                                // first from the user's setting for this program, then from the
                                // user's general setting (program id 0), then from the program's
                                // default schema.
                                if (User != null && User.CheckLogin(RunOption))
                                    {
                                    string theme = "";
                                    if (Program != null)
                                        {
                                        UserSettingItem tmp = UserSettingHandler.GetSetting(User, RunOption, Program.ProgramId, "UserSchema");
                                        if (tmp != null)
                                            theme = tmp.ToString();
                                        }
                                    if (string.IsNullOrEmpty(theme))
                                        {
                                        UserSettingItem tmp = UserSettingHandler.GetSetting(User, RunOption, 0, "UserSchema");
                                        if (tmp != null)
                                            theme = tmp.ToString();
                                        }
                                    if (string.IsNullOrEmpty(theme) && Program != null && Program.ProgramSchema != null)
                                        theme = Program.ProgramSchema.SchemaName;
                                    if (!string.IsNullOrEmpty(theme))
                                        {
                                        // A chosen scheme whose .css file is missing from the
                                        // theme's color folder is silently skipped.
                                        string tmp = UltraUrl.Combine(Themes, "/color/", theme + ".css");
                                        if (Application.Files.Exists(User, RunOption, tmp))
                                            {
                                            headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp + ver), "stylesheet", "text/css");
                                            }
                                        }
                                    if (Program != null)
                                        {
                                        // Every .css file directly inside the program's themes
                                        // folder is added, whether or not a color scheme was
                                        // found.
                                        string tmp = "/themes/program/" + Program.ProgramName + "/css/";
                                        if (Application.Files.DirectoryExists(User, RunOption, tmp))
                                            {
                                            using (AdvFiles files = Application.Files.Files(User, RunOption, tmp, "*.css", SearchOption.TopDirectoryOnly))
                                                {
                                                if (files != null)
                                                    if (files.Count > 0)
                                                        foreach (AdvFile file in files)
                                                            headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp, file.FileName + ver), "stylesheet", "text/css");
                                                }
                                            }
                                        }
                                    }
                                break;
                                }
                            case "program":
                                {
                                if (Program != null)
                                    {
                                    // Every .js file directly inside the program's themes folder
                                    // is added as a script.
                                    string tmp = "/themes/program/" + Program.ProgramName + "/js/";
                                    if (Program != null && Application.Files.DirectoryExists(User, RunOption, tmp))
                                        {
                                        using (AdvFiles files = Application.Files.Files(User, RunOption, tmp, "*.js", SearchOption.TopDirectoryOnly))
                                            {
                                            if (files != null)
                                                if (files.Count > 0)
                                                    foreach (AdvFile file in files)
                                                        headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, tmp + file.FileName + ver), "text/javascript");
                                            }
                                        }
                                    }
                                break;
                                }
                            case "develop":
                                {
                                headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/develop/develop.js", ""), "text/javascript");
                                break;
                                }
                            case "developcss":
                                {
                                // The theme's develop.css is used when it exists. Otherwise the
                                // base theme's copy is linked without checking that it exists;
                                // debugcss below works the same way.
                                if (Application.Files.Exists(User, RunOption, Themes + "css/develop.css"))
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/develop.css" + ver), "stylesheet", "text/css");
                                    }
                                else
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/develop.css" + ver), "stylesheet", "text/css");
                                    }
                                break;
                                }
                            case "debug":
                                {
                                headerJavascript.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/develop/debug.js"), "text/javascript");
                                break;
                                }
                            case "debugcss":
                                {
                                if (Application.Files.Exists(User, RunOption, Themes + "css/debug.css"))
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Themes + "css/debug.css" + ver), "stylesheet", "text/css");
                                    }
                                else
                                    {
                                    headerCss.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl + "/css/debug.css" + ver), "stylesheet", "text/css");
                                    }
                                break;
                                }
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    // The error comment goes before the collected tags, so the output still has
                    // every tag gathered before the failing name.
                    Result.Append("<!-- Error In Get File Step " + step + "-->");
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorConfiguration, "GetFile", "Step:" + step, ex.Message);
                    }
                if (Program != null)
                    Result.Append("<!--" + Program.ProgramName + "-->");
                Result.Append(headerCss.Create());
                Result.Append(headerJavascript.Create());
                }
            }
        return Result;
        }
    /// <summary>
    /// Frames one report page. The page index and page count go into a separate list. The
    /// ReportList platform object is used when it exists and returns content, and only the part
    /// between [BODY] and [/BODY] is kept and compiled. Otherwise the business report theme draws
    /// the frame. Finally [Page_Content] is replaced with the page body.
    /// </summary>
    public static ActionResult ShowReportPage(AdvUser User, RunOption RunOption, Report Report, ReportPage ReportPage, ActionResult Body, JsonList BaseDetail)
        {
        JsonList Detail = new JsonArray(BaseDetail);
        try
            {
            Detail.AddReplace("PageIndex", ReportPage.PageIndex.ToString());
            // For the second page of five, PageIndex is "2" and PageCount is "5", both strings.
            Detail.AddReplace("PageCount", Report.Pages.Count.ToString());
            ActionResult Result;
            if (Application.CheckObject(User, RunOption, PlatformObject.ReportList) == true)
                {
                Result = Application.OpenObject(User, RunOption, PlatformObject.ReportList, false, Detail);
                // A failed or empty ReportList result falls back to the business report theme, as
                // it does when the object is not available at all.
                if (Result.ResultType != ResultType.Successful || Result.IsNullOrEmpty())
                    {
                    Result = User.Business(RunOption).ReportThemes.Draw(User, RunOption, Report, ReportPage, Detail);
                    }
                else
                    {
                    Result = new ActionResult(Code.GetTagBetween(Result.ToString(), "[BODY]", "[/BODY]"));
                    Result = ShortCodes.Compile(User, RunOption, Result, null, Detail);
                    }
                }
            else
                {
                Result = User.Business(RunOption).ReportThemes.Draw(User, RunOption, Report, ReportPage, Detail);
                }
            Result.Replace("[Page_Content]", Body.ToString());
            return Result;
            }
        finally
            {
            // The finally block disposes the detail list after Result has been built, on both
            // normal return and exception.
            if (Detail != null)
                Detail.Dispose();
            }
        }
    /// <summary>
    /// Builds the outer report document. With a usable ReportList object, its compiled text has its
    /// whole [BODY]...[/BODY] block, markers included, replaced by Body, so
    /// "&lt;html&gt;[BODY]x[/BODY]&lt;/html&gt;" becomes "&lt;html&gt;" + Body + "&lt;/html&gt;".
    /// Otherwise the business report theme draws the HTML.
    /// </summary>
    public static ActionResult ShowReportHtml(AdvUser User, RunOption RunOption, ActionResult Body, JsonList BaseDetail)
        {
        if (Application.CheckObject(User, RunOption, PlatformObject.ReportList) == true)
            {
            ActionResult Result = Application.OpenObject(User, RunOption, PlatformObject.ReportList, false, BaseDetail);
            if (Result.ResultType != ResultType.Successful || Result.IsNullOrEmpty())
                {
                return User.Business(RunOption).ReportThemes.DrawHtml(User, RunOption, Body, BaseDetail);
                }
            else
                {
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail);
                Result.Replace("[BODY]" + Code.GetTagBetween(Result.ToString(), "[BODY]", "[/BODY]") + "[/BODY]", Body.ToString());
                return Result;
                }
            }
        return User.Business(RunOption).ReportThemes.DrawHtml(User, RunOption, Body, BaseDetail);
        }
    public static ActionResult ShowReport(AdvUser User, RunOption RunOption, Report Report, JsonList BaseDetail)
        {
        // Stores the current filter URL under "PrintCode" plus the object id, so each object keeps
        // its own print filter in the user's settings.
        User.AddSettings("PrintCode" + RunOption.Object.ObjectId, RunOption.Object.Condition.FilterUrl(true));
        // Object attributes, when present, replace the report header, page header, report footer
        // and page footer parts before any page is drawn.
        if (RunOption.CheckAttribute(ObjectAttribute._ReportHeader))
            Report.ReportHeader = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportHeader));
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageHeader))
            Report.Header = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportPageHeader));
        if (RunOption.CheckAttribute(ObjectAttribute._ReportFooter))
            Report.ReportFooter = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportFooter));
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageFooter))
            Report.Footer = new ReportPart(RunOption.GetAttribute(ObjectAttribute._ReportPageFooter));
        ActionResult Result = new ActionResult(ResultType.Successful);
        using (DrawOption DrawOption = new DrawOption(DrawType.PrintHtml))
            {
            using (Parameters Parameters = new Parameters(BaseDetail))
                {
                // The report footer is printed only when it exists and is not empty.
                bool PrintFooter = Report.ReportFooter != null && !Report.ReportFooter.IsNullOrEmpty();
                if (PrintFooter && Report.Pages.Count > 0)
                    {
                    ReportPage LastPage = Report.Pages[Report.Pages.Count - 1];
                    // When the last page already holds 25 or more rows, the footer is not added to
                    // it; it goes on an extra page that holds only the footer, and PrintFooter is
                    // cleared so it is not printed twice.
                    if (Report.LastCount >= 25)
                        {
                        PrintFooter = false;
                        ReportRows Rows = new ReportRows();
                        Rows.Append(ShowFooter(User, RunOption, Report.ReportFooter, DrawOption, BaseDetail));
                        Report.Pages.Append(new ReportPage(Report, Report.Pages.Count, Rows));
                        }
                    }
                foreach (ReportPage ReportPage in Report.Pages)
                    {
                    // Empty pages produce no output and no frame.
                    if (!ReportPage.IsNullOrEmpty())
                        {
                        ActionResult PageResult = new ActionResult(ResultType.Successful);
                        // The report header is drawn only above the page whose PageIndex is 1.
                        if (ReportPage.PageIndex == 1 && Report.ReportHeader != null && !Report.ReportHeader.IsNullOrEmpty())
                            {
                            using (HtmlTag Div = new HtmlTag("", "div", ""))
                                {
                                Div.Class.Append("sp-page-header");
                                if (Report.ReportHeader.Class != null)
                                    Div.Class.Append(Report.ReportHeader.Class);
                                Div.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Report.ReportHeader.ToString(), null, BaseDetail));
                                PageResult.Append(Div.Draw(User, RunOption, DrawOption, null, BaseDetail));
                                }
                            }
                        // Each page body, with its page header, watermark and page footer, is
                        // wrapped in one table with class sp-page-body.
                        PageResult.Append("<table class=\"sp-page-body\">");
                        if (ReportPage.Header != null)
                            PageResult.Append(UltraCompiler.Compile(User, RunOption, ReportPage.Header.ToString(), null, BaseDetail));
                        // When watermarks are set, they are drawn on every page.
                        if (Report.WaterMarks != null)
                            {
                            HtmlTag Div = new HtmlTag("", "div", "");
                            Div.Class.Append("sp-report-mark");
                            Div.InnerHtml.Append(ReportWaterMarkCompiler.Compile(User, RunOption, Report.WaterMarks, null, BaseDetail));
                            PageResult.Append(Div.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                            }

                        PageResult.Append(ReportPage.Body.ToString());
                        if (ReportPage.Footer != null)
                            PageResult.Append(UltraCompiler.Compile(User, RunOption, ReportPage.Footer.ToString(), null, BaseDetail));
                        PageResult.Append("</table>");
                        // Page indexes start at 1 here, so the page whose PageIndex equals
                        // Pages.Count gets the report footer after its table.
                        if (PrintFooter && ReportPage.PageIndex == Report.Pages.Count)
                            {
                            if (Report.LastCount < 25)
                                {
                                PageResult.Append(ShowFooter(User, RunOption, Report.ReportFooter, DrawOption, BaseDetail).ToString());
                                PrintFooter = false;
                                }
                            else
                                ReportPage.PageBreak = true;
                            }
                        // Each page is framed on its own by ShowReportPage, and the framed pages
                        // are joined in order.
                        Result.Append(ShowReportPage(User, RunOption, Report, ReportPage, PageResult, BaseDetail));
                        }
                    }
                return ShowReportHtml(User, RunOption, Result, BaseDetail);
                }
            }
        }
    /// <summary>
    /// Wraps a non-empty report footer in a div with class sp-page-footer, the footer's own class
    /// and a rowcount attribute. It returns a new part with the same RowCount, and returns null for
    /// a null or empty footer.
    /// </summary>
    private static ReportPart ShowFooter(AdvUser User, RunOption RunOption, ReportPart? ReportFooter, DrawOption DrawOption, JsonList BaseDetail)
        {
        if (ReportFooter != null && !ReportFooter.IsNullOrEmpty())
            {
            using (HtmlTag Div = new HtmlTag("", "div", ""))
                {
                Div.Class.Append("sp-page-footer");
                if (ReportFooter.Class != null)
                    Div.Class.Append(ReportFooter.Class);
                Div.AddAttribute("rowcount", ReportFooter.RowCount.ToString());
                Div.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, ReportFooter.ToString(), null, BaseDetail));
                return new ReportPart(Div.Draw(User, RunOption, DrawOption, null, BaseDetail), ReportFooter.RowCount);
                }
            }
        return null;
        }
    /// <summary>
    /// Lists the theme folders one level under DefaultThemesUrl, skipping "base" and "program" (any
    /// case). Each row has Name, Themes, Caption, Type and Image. Admin-type themes are included
    /// only when AdminThemes is true.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, bool AdminThemes)
        {
        AdvData Data = new AdvData();
        using (AdvDirectories Themes = Application.Files.Directories(User, RunOption, Application.DefaultThemesUrl, "", 1))
            {
            if (Themes != null)
                {
                if (Themes.Count > 0)
                    foreach (AdvDirectory item in Themes)
                        {
                        if (!string.Equals(item.Name, "base", StringComparison.OrdinalIgnoreCase) && !string.Equals(item.Name, "program", StringComparison.OrdinalIgnoreCase))
                            {
                            string Type = "", Caption = "";
                            // Caption and Type are read from the theme's info.ini. A missing Type
                            // key gives "Default", while a null list leaves Type empty, so such a
                            // theme is listed even for non-admin requests.
                            using (JsonList List = DetailCompiler.LoadFromText(User, RunOption, Application.Files.ReadText(User, RunOption, Application.DefaultThemesUrl + item.Name + "/info.ini")))
                                if (List != null)
                                    {
                                    Caption = List["Caption"] == null ? "" : List["Caption"].ToString();
                                    Type = List["Type"] == null ? "Default" : List["Type"].ToString();
                                    }
                            if (!string.Equals(Type, "Admin", StringComparison.OrdinalIgnoreCase) || AdminThemes)
                                {
                                string ThemeImage = "";
                                // The theme's Thumbnail.jpg is used when it exists; otherwise the
                                // generic themes icon is shown.
                                if (Application.Files.Exists(User, RunOption, Application.DefaultThemesUrl + item.Name + "/Thumbnail.jpg"))
                                    ThemeImage = Application.DefaultThemesUrl + item.Name + "/Thumbnail.jpg";
                                else
                                    ThemeImage = User.GetIcon(RunOption, "/images/themes.png");
                                AdvDataRow row = new AdvDataRow();
                                row.Add("Name", item.Name);
                                row.Add("Themes", item.Name);
                                row.Add("Caption", Caption);
                                row.Add("Type", Type);
                                row.Add("Image", ThemeImage);
                                Data.Table.Add(row);
                                }
                            }
                        }
                }
            // The result is marked Successful even when no theme folders were found.
            Data.SqlResult.ResultType = ResultType.Successful;

            }
        return Data;
        }
    /// <summary>
    /// A theme exists when its folder under DefaultThemesUrl exists; the files inside it are not
    /// checked.
    /// </summary>
    public static bool Exist(AdvUser User, RunOption RunOption, string ThemesName)
        {
        return Application.Files.DirectoryExists(User, RunOption, Application.DefaultThemesUrl + "/" + ThemesName + "/");
        }
    }
