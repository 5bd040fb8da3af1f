/*
 * Serves the site's SEO files and the admin page that manages them. Initial registers handlers for
 * /sitemap.xml, /robots.txt, /manifest.json and /.well-known/, the /admin/seo/ page, and a
 * settings page with the fields AppSiteMap, AppSiteMapUrl and AppRobotText. Sitemap and robots
 * output come from the business options SiteMap, SiteMapUrl and RobotText when these are set.
 * Otherwise they are built from every registered action marked ActionType.SiteMap and from the
 * application host settings. ManageSeo dispatches the admin sub-pages for settings, sitemap
 * preview, range import and URL analysis.
 */
using SmartPlatform.Controls;
using SmartPlatform.Web;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
namespace SmartPlatform
{
    /// <summary>
    /// کلاس سئو
    /// </summary>
    public static class SEO
    {
        /// <summary>
        /// ایجاد اولیه
        /// </summary>
        public static void Initial() {
            // File handlers are served with ThemesType.NoneThemes at fixed public paths. The
            // sitemap, robots and manifest handlers also turn off ShowThemes and set their own
            // content type.
            ActionItem _Action = Application.AddFile("platform.SiteMap", "SiteMap", SiteMap, new[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/sitemap.xml", "");
            _Action.ActTitle = new AdvObjectPart("language.SiteMap");
            _Action = Application.AddFile("platform.Robot", "Robot", CreateRobot, new[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/robots.txt", "");
            _Action.ActTitle = new AdvObjectPart("language.Robot");
            _Action = Application.AddFile("platform.Manifest", "Manifest", CreateManifest, new[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/manifest.json", "");
            _Action.ActTitle = new AdvObjectPart("language.Manifest");
            _Action = Application.AddFile("platform.WellKnown", "WellKnown", CreateWellKnown, new[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/.well-known/", "");
            _Action.ActTitle = new AdvObjectPart("language.WellKnown");

            // مدیریت سئو
            _Action = Application.Add("platform.ManageSeo", "ManageSeo", ManageSeo, new[] { ActionType.Base, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.High, ThemesType.AdminThemes, "/admin/seo/", "seo.png");
            // The admin page is registered as Protected, Platform and Hidden and uses the admin
            // themes.
            _Action.ActTitle = new AdvObjectPart("language.ManageSeo");

            // تنظیمات
            InitialSeoSetting();
        }
        /// <summary>
        /// مدیریت سئو
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        private static ActionResult ManageSeo(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // بررسی اکشن
            switch (Code.GetActionType(User, RunOption, BaseDetail, "/admin/seo/")) {
                // Code.GetActionType reads the segment after /admin/seo/. An empty segment falls
                // through to the dashboard below, and any other unknown segment returns
                // ErrorNotFindAction.
                case "setting":
                    return ShowSetting(User, RunOption, BaseDetail);
                case "sitemap":
                    return ShowSiteMap(User, RunOption, BaseDetail);
                case "import":
                    return Import(User, RunOption, BaseDetail);
                case "analyze":
                    return Analyze(User, RunOption, BaseDetail);
                case "":
                    break;
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }
            // نمایش مدیریت سئو
            ActionResult Result = new ActionResult(ResultType.Success);
            // صفحه بندی
            using (AdvObjectItem _Panel = new AdvObjectItem("Panel", ComponentType.Portlet)) {
                _Panel.Title = new AdvObjectPart(User.Title(Titles.Seo));
                using (AdvObjectItem _Buttons = new AdvObjectItem("Buttons", ComponentType.Buttons)) {
                    if (User.Language.IsRightToLeft) {
                        _Buttons.Class.Append("sp-rtl");
                    }
                    _Buttons.Items = new AdvObjectItems();
                    // Each button is a LinkIcon whose URL is built with User.CreateUrl for one
                    // sub-page: sitemap, import, analyze and setting.
                    var _LinkicoButton = _Buttons.Items.Add("Sitemap", SystemElementType.LinkIcon);
                    _LinkicoButton.Title = new AdvObjectPart(User.Title(Titles.SiteMap));
                    _LinkicoButton.Action = User.CreateUrl(RunOption, "/admin/seo/sitemap/");

                    _LinkicoButton = _Buttons.Items.Add("Import", SystemElementType.LinkIcon);
                    _LinkicoButton.Title = new AdvObjectPart(User.Title(Titles.Import));
                    _LinkicoButton.Action = User.CreateUrl(RunOption, "/admin/seo/import/");
                    _LinkicoButton = _Buttons.Items.Add("Analyze", SystemElementType.LinkIcon);
                    _LinkicoButton.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                    _LinkicoButton.Action = User.CreateUrl(RunOption, "/admin/seo/analyze/");

                    _LinkicoButton = _Buttons.Items.Add("Setting", SystemElementType.LinkIcon);
                    _LinkicoButton.Title = new AdvObjectPart(User.Title(Titles.Setting));
                    _LinkicoButton.Action = User.CreateUrl(RunOption, "/admin/seo/setting/");
                    // The buttons are compiled first and become the panel's value, so the panel is
                    // compiled around HTML that is already rendered.
                    _Panel.Value = ElementCompiler.Compile(User, RunOption, _Buttons, RunOption.DrawOption, BaseDetail);
                }
                Result.Append(ElementCompiler.Compile(User, RunOption, _Panel, RunOption.DrawOption, BaseDetail));
            }
            // نمایش دستورات ربات
            using (AdvObjectItem _Robot = new AdvObjectItem("Robot", ComponentType.Portlet)) {
                _Robot.Title = new AdvObjectPart(User.Title(Titles.Robot));
                // آماده سازی ربات
                String _Robots = "";
                // A non-empty RobotText is shown under a Manual label; otherwise the generated
                // robots text is previewed.
                if (User.Business(RunOption).Option.RobotText != null && !String.IsNullOrEmpty(User.Business(RunOption).Option.RobotText)) {
                    _Robots = "<div>Manual</div><div>" + User.Business(RunOption).Option.RobotText + "</div>";
                }
                else {
                    // CreateRobot also sets ShowThemes to false on RunOption.Page and, when a
                    // context exists, sets the response content type to text/plain, and this admin
                    // page shares that RunOption.
                    _Robots = CreateRobot(User, RunOption, BaseDetail).ToString();
                }
                _Robot.Value = new ActionResult("<div class=\"sp-html\">" + _Robots + "</div>");
                Result.Append(ElementCompiler.Compile(User, RunOption, _Robot, RunOption.DrawOption, BaseDetail));

            }
            // نمایش نقشه سایت
            using (AdvObjectItem _SiteMap = new AdvObjectItem("Panel", ComponentType.Portlet)) {
                _SiteMap.Title = new AdvObjectPart(User.Title(Titles.SiteMap));
                // When the SiteMap option names an action, only that name is shown, because the
                // public sitemap runs that action instead of collecting the SiteMap actions.
                if (User.Business(RunOption).Option.SiteMap != null && !String.IsNullOrEmpty(User.Business(RunOption).Option.SiteMap)) {
                    var _ActionString = "";
                    // The link to the object editor is offered only in Develop mode and only to
                    // admin-group users; everyone else sees the plain name.
                    if (Application.ApplicationMode == ApplicationMode.Develop && User.IsAdminGroup) {
                        _ActionString = "Base Action:<a href=\"/admin/object/edit/?ObjectName=" + User.Business(RunOption).Option.SiteMap + "\" target=\"_blank\">" + User.Business(RunOption).Option.SiteMap + "</a>";
                    }
                    else {
                        _ActionString = "Base Action:" + User.Business(RunOption).Option.SiteMap;
                    }
                    _SiteMap.Value = new ActionResult("<div class=\"sp-html\">Actions:" + _ActionString + "</div>");
                }
                else {
                    ActionResult _ActionString = new ActionResult(ResultType.Success);
                    // Otherwise every action typed ActionType.SiteMap is listed, each followed by
                    // '|'; for example, actions A and B give "A|B|".
                    using (AdvData _Data = Application.Actions.ToData(User, RunOption, ActionType.SiteMap)) {
                        foreach (AdvDataRow _Row in _Data) {
                            if (Application.ApplicationMode == ApplicationMode.Develop && User.IsAdminGroup) {
                                _ActionString.Append("<a href=\"/admin/object/edit/?ObjectName=" + _Row["ActAction"]?.ToString() + "&ProgramId=" + _Row["ActProgram"].ToString() + "\" target=\"_blank\">" + _Row["ActAction"]?.ToString() + " </a>|");
                            }
                            else {
                                _ActionString.Append(_Row["ActAction"]?.ToString() + "|");
                            }
                        }
                    }
                    _SiteMap.Value = new ActionResult("<div class=\"sp-html\">Actions:" + _ActionString + "</div>");
                }
                Result.Append(ElementCompiler.Compile(User, RunOption, _SiteMap, RunOption.DrawOption, BaseDetail));
            }
            // دکمه های صفحه
            using (AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                // The toolbar holds one button, named Back, which opens the import page.
                _PageLinks.Items = new AdvObjectItems();
                var _Back = _PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                _Back.Action = User.CreateUrl(RunOption, "/admin/seo/import/");
                _Back.Title = new AdvObjectPart(User.Title(Titles.Import));
                _Back.Image = new AdvObjectImage("Import.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/seo/", User.Title(Titles.ManageSeo), Result, "ManageSeo", "/admin/seo/setting/", "", _PageLinks, BaseDetail);
            }
        }
        /// <summary>
        /// نمایش تنظیمات سئو
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // The page name "SEO" is the one registered in InitialSeoSetting.
            var Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "SEO");
            // دکمه های صفحه
            using (AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                _PageLinks.Items = new AdvObjectItems();
                var _Back = _PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // Back returns to the dashboard at /admin/seo/.
                _Back.Action = User.CreateUrl(RunOption, "/admin/seo/");
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Back.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/seo/setting/", User.Title(Titles.ManageSeo), Result, "ManageSeo", "", "", _PageLinks, BaseDetail);
            }
        }
        /// <summary>
        /// ایجاد تنظیمات سئو
        /// </summary>
        public static void InitialSeoSetting() {
            // Registers an application-level settings page named "SEO" in the Seo category;
            // ShowSetting opens it by that name.
            ProgramSettingPage _Setting = Application.SettingPages.Add(SettingType.Application, ActionCategory.Seo, "SEO", "SiteMap", "SiteMap");
            _Setting.Add("AppSiteMap", Titles.SiteMap, ComponentType.TextArea);
            _Setting.Add("AppSiteMapUrl", Titles.SiteMapUrl, ComponentType.TextBox);
            _Setting.Add("AppRobotText", Titles.RobotText, ComponentType.TextArea);
        }
        /// <summary>
        /// تابع ایجاد نقشه سایت
        /// </summary>
        /// <param name="User">کاربر</param>
        /// <param name="RunOption">ورودی فراخوان</param>
        /// <param name="BaseDetail">مشخصات پایه</param>
        /// <returns>نتیجه عملیات</returns>
        private static ActionResult ShowSiteMap(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // Admin preview of the sitemap: runs the configured SiteMap action if one is set,
            // otherwise the generated urlset. Unlike SiteMap, it sets no content type and never
            // compresses.
            if (!String.IsNullOrEmpty(User.Business(RunOption).Option.SiteMap)) {
                // The option value is an action name, executed with the same user, run options and
                // request details.
                return Application.Execute(User, RunOption, User.Business(RunOption).Option.SiteMap, BaseDetail);
            }
            return CreateSiteMap(User, RunOption, BaseDetail);
        }
        /// <summary>
        /// تابع ایجاد نقشه سایت
        /// </summary>
        /// <param name="User">کاربر</param>
        /// <param name="RunOption">ورودی فراخوان</param>
        /// <param name="BaseDetail">مشخصات پایه</param>
        /// <returns>نتیجه عملیات</returns>
        private static ActionResult SiteMap(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // Source order: an Action value in the request wins, then the business SiteMap option,
            // then the urlset generated by CreateSiteMap.
            ActionResult Result;
            // بررسی آماده سازی
            if (!BaseDetail.IsNullOrEmpty("Action")) {
                Result = Application.Execute(User, RunOption, BaseDetail["Action"].ToString(), BaseDetail);
            }
            // بررسی تنظیمات سایت
            else if (!String.IsNullOrEmpty(User.Business(RunOption).Option.SiteMap)) {
                Result = Application.Execute(User, RunOption, User.Business(RunOption).Option.SiteMap, BaseDetail);
            }
            else {
                Result = CreateSiteMap(User, RunOption, BaseDetail);
            }
            // نمایش به همراه فشرده سازی
            RunOption.Page.ShowThemes = false;
            // gzip=1 in the request returns the same XML compressed, as a downloadable
            // sitemap.xml.gz. Any other value, or none, sends it as text/xml.
            if (BaseDetail["gzip"] != null && BaseDetail["gzip"].ToString() == "1") {
                RunOption.Page.Context.Response.ContentType = "application/x-gzip";
                RunOption.Page.Context.Response.Headers.Add("content-disposition", "attachment;filename=\"sitemap.xml.gz\"");
                using var _MemoryStream = new MemoryStream();
                // The GZipStream is closed at the end of this inner block, before ToArray, so the
                // compressed footer is written into _MemoryStream first.
                using (var zip = new GZipStream(_MemoryStream, CompressionLevel.Optimal)) {
                    // The XML is encoded as UTF-8, which matches the encoding named in the
                    // declaration that CreateSiteMap writes.
                    byte[] _Bytes = Encoding.UTF8.GetBytes(Result.ToString());
                    zip.Write(_Bytes, 0, _Bytes.Length);
                }
                // The compressed bytes are returned as the response body.
                return new ActionResult(ResultType.Success, _MemoryStream.ToArray());
            }
            RunOption.Page.Context.Response.ContentType = "text/xml";
            return Result;
        }
        /// <summary>
        /// ایجاد نقشه سایت
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        private static ActionResult CreateSiteMap(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            ActionResult Result = new ActionResult(ResultType.Success);
            // Every registered action whose ActType array contains ActionType.SiteMap contributes
            // output; actions with a null ActType are skipped.
            foreach (ActionItem Action in Application.Actions) {
                // بررسی نوع فراخوان
                if (Action.ActType != null && Array.IndexOf(Action.ActType, ActionType.SiteMap) > -1) {
                    // فراخوان
                    try {
                        using DetailList _ReturnDetail = new DetailList();
                        // Only ActionType is forwarded from the request to each action. Everything
                        // else reaches it through the derived RunOption built from BaseDetail.
                        if (BaseDetail["ActionType"] != null) {
                            _ReturnDetail.Add("ActionType", BaseDetail["ActionType"].ToString());
                        }
                        // Each action runs with its own RunOption derived from the caller's, which
                        // is disposed after the call.
                        using (RunOption _RunOption = new RunOption(RunOption, Action, ActType.Action, BaseDetail)) {
                            // Each action's output is appended unchanged between the urlset tags.
                            Result.Append(Action.ActRun(User, _RunOption, _ReturnDetail));
                        }
                    }
                    catch (Exception X) {
                        // A failing action is logged under its ActAction name and skipped, so the
                        // rest of the sitemap is still produced.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Action.ActAction, "Error Get Notification", X.Message);
                    }
                }
            }
            // بازگشت نتیجه
            return new ActionResult("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<urlset xmlns=\"http://www.sitemaps.org/schemas/sitemap/0.9\"\n" +
                " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n" +
                "xsi:schemaLocation=\"http://www.google.com/schemas/sitemap/0.84/sitemap.xsd\"\n" +
                "xmlns:image=\"http://www.google.com/schemas/sitemap-image/1.1\"\n" +
                "xmlns:video=\"http://www.google.com/schemas/sitemap-video/1.1\"\n" +
                 "xmlns:mobile=\"http://www.google.com/schemas/sitemap-mobile/1.0\">" + Result?.ToString() + " </urlset>");
        }
        /// <summary>
        /// ایجاد ربات
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        private static ActionResult CreateRobot(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // Custom RobotText is returned verbatim. Otherwise, rules are generated that disallow
            // Application.DefaultPluginUrl and /bin/ for all user agents.
            ActionResult Result = new ActionResult(ResultType.Success);
            // بررسی وجود فایل از پیش آماده شده
            if (!String.IsNullOrEmpty(User.Business(RunOption).Option.RobotText)) {
                Result.Append(User.Business(RunOption).Option.RobotText);
            }
            else {
                // ایجاد به صورت خودکار
                Result.Append("User-agent: *\n" +
                    "Disallow: " + Application.DefaultPluginUrl + " \n" +
                    "Disallow: " + "/bin/ " + "\n");
                // ثابت کردن ادرس
                if (Application.AppHostFixed) {
                    if (!String.IsNullOrEmpty(User.Business(RunOption).Option.SiteMapUrl)) {
                        // ثابت کردن مسیر نقشه سایت
                        Result.Append("sitemap: " + User.Business(RunOption).Option.SiteMapUrl);
                    }
                    else {
                        Result.Append("sitemap: " + RunOption.Page.Context.Request.Scheme + "://" + Application.AppHost + "/sitemap.xml \n");
                    }
                }
            }
            // تنظیم هدر
            if (RunOption.Page.Context != null) {
                // The Context check guards only the header; ShowThemes below is still set, so the
                // text is sent without the page theme.
                RunOption.Page.Context.Response.ContentType = "text/plain; charset=UTF-8";
            }
            RunOption.Page.ShowThemes = false;
            // بازگشت
            return Result;
        }
        /// <summary>
        /// ایجاد فایل مانیفست پی وی ای
        /// https://web.dev/add-manifest/
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        private static ActionResult CreateManifest(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // تنظیم هدر
            if (RunOption.Page.Context != null) {
                RunOption.Page.Context.Response.ContentType = "application/json; charset=UTF-8";
            }
            RunOption.Page.ShowThemes = false;
            // Without a business, or when PageHeaderCompiler.SelectManifest finds no manifest, an
            // empty success result is returned as the JSON body.
            var _Business = User.Business(RunOption);
            if (_Business != null) {
                var _Manifest = PageHeaderCompiler.SelectManifest(User, RunOption);
                if (_Manifest != null) {
                    // The manifest builds its own output and is passed the icon set chosen by
                    // PageHeaderCompiler.SelectIcons.
                    return _Manifest.Create(User, RunOption, PageHeaderCompiler.SelectIcons(User, RunOption));
                }
                return new ActionResult(ResultType.Success);
            }
            return new ActionResult(ResultType.Success);
        }
        /// <summary>
        /// ایجاد جست و جو افزونه فایرفاکس
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        private static ActionResult CreateSearch(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            String _AppHost = Application.AppHost.ToLower();
            return new ActionResult("<OpenSearchDescription xmlns =\"http://a9.com/-/spec/opensearch/1.1/\" >\n" +
                "<ShortName>" + _AppHost + "</ShortName>\n" +
                "<Description></Description>\n" +
                "<Image height=\"16\" width=\"16\" type=\"image/x-icon\">http://" + _AppHost + "/favicons.ico</Image>\n" +
                "<Url type = \"text/html\" method=\"get\" template=\"http://" + _AppHost + "/Cms/search/?keyword={searchTerms}\"/>\n" +
                "</OpenSearchDescription>\n");
        }
        /// <summary>
        /// ایمپورت
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        private static ActionResult Import(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // Without a FileName value, the upload form is shown. Its Save button runs /Import/
            // and shows the reply in the divImport division added below it.
            if (BaseDetail["FileName"] == null) {
                using AdvObjectItem _Form = new AdvObjectItem("Form", ComponentType.Form);
                _Form.Action = User.CreateUrl(RunOption, "/admin/seo/import/");
                _Form.Items = new AdvObjectItems();
                var _xFile = _Form.Items.Add("FileName", ComponentType.File);
                _xFile.Title = new AdvObjectPart(User.Title(Titles.Import));
                var _Button = _Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                _Button.Title = new AdvObjectPart(User.Title(Titles.CreateFile));
                _Button.Action = new ActionResult("/Import/");
                _Button.AddAttribute(ItemAttribute.Ultra_Target, "divImport");
                _Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                _ = _Form.Items.Add("divImport", ComponentType.Division);
                return ElementCompiler.Compile(User, RunOption, _Form, RunOption.DrawOption, BaseDetail);
            }
            // وارد کردن فایل
            int _Row = 0;
            // _Row is declared outside the try so that the catch can report the zero-based line
            // that failed.
            try {
                // FileName is relative to Application.DefaultFilesUrl, and the whole file is split
                // on '\n' into lines.
                var Result = Application.Files.OpenFile(User, RunOption, Application.DefaultFilesUrl + BaseDetail["FileName"].ToString(), ActionCache.None, out var _Message);
                String[] _Lines = Result.ToString().Split('\n');
                using var _SqlOption = new SqlOption();
                // Existing WebCountry rows are loaded once. Newly inserted countries are added to
                // the same list, so a country repeated on later lines is inserted only once.
                using (DetailList _Country = new DetailList(User.Business(RunOption).Query().ExecSQL(User, RunOption, _SqlOption, "Select * from WebCountry").ToDetail())) {
                    int _CountryId = 0;
                    for (_Row = 0; _Row < _Lines.Length; _Row++) {
                        // Quotes are removed before splitting on commas; for example,
                        // "1","10","XX","Name" gives start 1, end 10, country tag XX and country
                        // name Name. A line with fewer than four fields throws and ends the import
                        // through the catch.
                        var _Items = _Lines[_Row].Trim().Replace("\"", "").Split(',');
                        // بررسی موجود بودن کشور
                        if (_Country[_Items[3].Trim()] == null) {
                            using var _CountryDetail = new DetailList();
                            _CountryDetail.Add("CountryName", _Items[3].Trim());
                            _CountryDetail.Add("CountryTag", _Items[2].Trim());
                            var _CountryResult = User.Business(RunOption).Query().ProInsert(User, RunOption, _SqlOption, "WebCountry", _CountryDetail, "CountryId");
                            // The new CountryId comes back as the insert's result text and is
                            // cached under the country name.
                            if (_CountryResult.ResultType == ResultType.Success && Int32.TryParse(_CountryResult.ToString(), out _CountryId)) {
                                _Country.Add(_Items[3].Trim(), _CountryId, FieldType.Integer);
                            }
                        }
                        else {
                            // For a known country, the cached id is parsed back into _CountryId.
                            Int32.TryParse(_Country[_Items[3].Trim()].ToString(), out _CountryId);
                        }
                        // ثبت محدوده
                        using var _DataSql = new DetailList();
                        // Each line becomes one WebRanges row, with the start and end values
                        // passed as decimals.
                        _DataSql.Add("StartRange", _Items[0], FieldType.Decimal);
                        _DataSql.Add("EndRange", _Items[1], FieldType.Decimal);
                        _DataSql.Add("CountryId", _CountryId, FieldType.Integer);
                        User.Business(RunOption).Query().ProInsert(User, RunOption, _SqlOption, "WebRanges", _DataSql, "");
                    }
                }
                // Success is reported only after every line has been processed.
                return new ActionResult(User.Message(Messages.SuccessSave));
            }
            catch (Exception X) {
                // The message names the failing row index and the exception text.
                return new ActionResult(User.Title(Titles.Row) + ":" + _Row + User.Message(Messages.ErrorInSave) + ":" + X.Message);
            }
        }
        /// <summary>
        /// نمایش آنالیز سئو
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        private static ActionResult Analyze(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            // اضافه کردن قالب صفحه
            ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/seo/Analyze.htm", ActionCache.None, out var _Message);
            // The Analyze.htm template is always returned. With an AnalyzeUrl, the page is fetched
            // under debug logging, and the timing and log are appended to the template.
            if (BaseDetail["AnalyzeUrl"] != null) {
                // اجرای لینک سایت نمونه
                var _Debug = BaseDetail["Debug"] == null ? "3" : BaseDetail["Debug"].ToString();
                // A fresh Application.DebugLog collects the entries written during the fetch and
                // is disposed once the report is built. Application.IsDebug is application-wide
                // and is set only around the load.
                using (Application.DebugLog = new AdvListLog()) {
                    var _Url = BaseDetail["AnalyzeUrl"].ToString();
                    {
                        ActionResult _Result;
                        Application.IsDebug = true;
                        DateTime _Now = DateTime.Now;
                        using (AdvWeb _WebLoader = new AdvWeb()) {
                            // The Debug value, which is 3 when not given, is sent to the fetched
                            // site as the cookie.Debug cookie.
                            _WebLoader.Cookie.Add("cookie.Debug", _Debug);
                            // The current request's cookies are copied only when Logined is "true"
                            // and the target host equals this request's host (ignoring case), so a
                            // logged-in page can be analyzed without sending cookies to another
                            // host.
                            if (BaseDetail["Logined"] != null && BaseDetail["Logined"].ToString() == "true" && String.Equals(new Uri(_Url).Host, RunOption.Page.Context.Request.Host.Host, StringComparison.OrdinalIgnoreCase)) {
                                foreach (string _Key in RunOption.Page.Context.Request.Cookies.Keys) {
                                    _WebLoader.Cookie.Add(_Key, RunOption.Page.Context.Request.Cookies[_Key].ToString());
                                }
                            }
                            // The fetch waits at most 120 seconds.
                            _Result = _WebLoader.Load(User, RunOption, new Uri(_Url), "", TimeSpan.FromSeconds(120), BaseDetail).Content;
                        }
                        Application.IsDebug = false;
                        Result.Append("Url" + _Url);
                        // Time is the elapsed seconds, measured with DateTime.Now around the whole
                        // fetch.
                        Result.Append("Time:" + ((DateTime.Now) - _Now).TotalSeconds.ToString());
                        // Length is the length of the fetched content.
                        Result.Append("Length:" + _Result.Length.ToString());
                    }
                    // Each log entry becomes a list item showing its title and text, followed by
                    // the text again in a text div.
                    ActionResult _LogBuilder = new ActionResult("<ul class=\"debug\">");
                    for (Int32 i = 0; i < Application.DebugLog.Count; i++) {
                        String _Temp = Application.DebugLog[i].LogText;
                        // Entries titled action, in any letter case, link their text to the object
                        // search page.
                        if (Application.DebugLog[i].LogTitle.ToLower() == "action") {
                            _Temp = "<a href=\"/admin/object/search/?ObjectText=" + _Temp + "\" target=\"_blank\">" + _Temp + "</a>";
                        }
                        _LogBuilder.Append("<li>" + Application.DebugLog[i].LogTitle + ":" + _Temp);
                        // "<script" is rewritten to "<%script" so that logged markup shown in the
                        // text div does not run as script.
                        _LogBuilder.Append("<div class=\"text\">" + Application.DebugLog[i].LogText.Replace("<script", "<%script") + "</div>");
                        _LogBuilder.Append("</li>");
                    }
                    _LogBuilder.Append("</ul>");
                    Result.Append(_LogBuilder);
                }
            }
            return UltraPage.ShowPage(User, RunOption, "/seo/analyze/", User.Title(Titles.Analyze), Result, "", "", "", "", null, BaseDetail);
        }
        /// <summary>
        /// ایجاد فاپل ثابت
        /// روش اثبات مالکیت
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        private static ActionResult CreateWellKnown(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
            return new ActionResult("");
        }
    }
}
