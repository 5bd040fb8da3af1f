/*
 * Registers the admin security area and serves its pages. Initial adds the ManageSecurity action
 * at BaseUrl with Draw as its handler, then declares the Security setting pages. Draw either
 * builds a landing panel with buttons for the analyze and checkhacker actions, or hands off to
 * Analyze, CheckHacker or OptionSecurity. Analyze marks stored object queries that contain a
 * single quote, CheckHacker lists server script files through the recursive GetRunFile, and
 * OptionSecurity shows the pages InitialSecuritySetting declares.
 */
using System.Linq;
using SmartPlatform;

public static class ManageSecurity
{
    /// <summary>
    /// Route prefix: Draw passes it to Code.GetActionType, and the landing and Analyze pages pass
    /// it to ShowPage. CheckHacker and OptionSecurity pass their own full paths instead.
    /// </summary>
    static string BaseUrl = "/admin/security/";
    /// <summary>
    /// Registers ManageSecurity under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Draw is passed as the handler for View and Edit under SecurityType.Login, so requests
        // below BaseUrl reach the switch in Draw.
        ActionItem itm = Application.Add("platform.ManageSecurity", "ManageSecurity", Draw, new ActionType[] { ActionType.View, ActionType.Edit }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/security.png");
        itm.ActTitle = new AdvObjectPart("language.ManageSecurity");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Security;
        // InitialSecuritySetting runs as part of Initial, so the Security setting pages are
        // declared before OptionSecurity can show them.
        InitialSecuritySetting();
    }
    /// <summary>
    /// An empty action builds the landing panel, and the named actions go to their methods. Any
    /// other value returns the not-found message as a plain result, without the page shell.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (Action)
        {
            case "":
                using (AdvObjectItem Panel = new AdvObjectItem("Panel", ComponentType.PLATFORM_PAGE))
                {
                    Panel.Items = new AdvObjectItems();

                    AdvObjectItem ItemSplit = Panel.Items.Add("Split", LayoutElementType.SPLIT);
                    ItemSplit.Items = new AdvObjectItems();

                    AdvObjectItem ItemTitle = ItemSplit.Items.Add("Title", ComponentType.PLATFORM_LABEL);
                    ItemTitle.Title = new AdvObjectPart(User.Title(Titles.ACTION));
                    ItemTitle.Value = new ActionResult("Security Application Control");

                    AdvObjectItem ItemButtons = ItemSplit.Items.Add("Buttons", ComponentType.PLATFORM_DIV);
                    // Right-to-left languages get the sp-rtl class on the button container.
                    if (User.Language.IsRightToLeft) ItemButtons.Class.Append("sp-rtl");
                    ItemButtons.Items = new AdvObjectItems();


                    // Both buttons link to actions handled in this same switch, so their URL
                    // segments must match the case labels "analyze" and "checkhacker".
                    AdvObjectItem ItemDisplayAnalyze = ItemButtons.Items.Add("analyze", SystemElementType.BUTTON_SECONDARY);
                    ItemDisplayAnalyze.Title = new AdvObjectPart(User.Title(Titles.ANALYZE));
                    ItemDisplayAnalyze.Action = User.CreateUrl(RunOption, "/admin/security/analyze/");

                    AdvObjectItem ItemDisplayCheckHacker = ItemButtons.Items.Add("checkhacker", SystemElementType.BUTTON_SECONDARY);
                    ItemDisplayCheckHacker.Title = new AdvObjectPart(User.Title(Titles.CHECK_HACKER));
                    ItemDisplayCheckHacker.Action = User.CreateUrl(RunOption, "/admin/security/checkhacker/");

                    using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                        ItemBack.Action = User.CreateUrl(RunOption, "/admin/");
                        ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
                        ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.SECURITY), ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()), "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
                    }
                }
            case "analyze":
                return Analyze(User, RunOption, BaseDetail);
            case "checkhacker":
                return CheckHacker(User, RunOption, BaseDetail);
            case "option":
                return OptionSecurity(User, RunOption, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.HTTP_NOT_FOUND));
        }
    }
    /// <summary>
    /// Loads the program's objects and reports each one on its own line. A query text containing a
    /// single quote is marked Not Secure, with a link to that object's edit page; any other is
    /// marked Secure. The test looks only for the quote character, so a query such as SELECT * FROM
    /// T WHERE A='x' is marked while one with no literal is not.
    /// </summary>
    public static ActionResult Analyze(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult result = new ActionResult(ResultType.Ok);
        // The four true flags are passed to ObjectHandler.Loads as they stand. The loaded set is
        // disposed once the report text is built, before the page is shown.
        using (AdvObjects AdvObjects = ObjectHandler.Loads(User, RunOption, User.Program(RunOption), true, true, true, true))
        {
            foreach (AdvObject Object in AdvObjects)
            {
                string Statement = Object.ObjectQuery;
                if (Statement.Contains("'"))
                {
                    result.Append("<a href='/admin/object/edit/?ObjectName=" + Object.ObjectName + "'>" + Object.ObjectName + "</a>->Not Secure <br/>");
                }
                else
                {
                    result.Append(Object.ObjectName + "->Secure <br/>");
                }
            }
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
            ItemBack.Action = User.CreateUrl(RunOption, "/admin/security/");
            ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
            ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.SECURITY), result, "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Shows, under a File Check heading, the .aspx, .asp, .php and .jsp files that GetRunFile
    /// finds from the site root down.
    /// </summary>
    public static ActionResult CheckHacker(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult("<div>File Check</div>" + GetRunFile(User, RunOption, "/"));

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
            ItemBack.Action = User.CreateUrl(RunOption, "/admin/security/");
            ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
            ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/security/checkhacker/", User.Title(Titles.CHECK_HACKER), Result, "", "CheckHacker", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Maps "~" + BaseDir to a folder, recurses into each subfolder first, then appends that
    /// folder's own matching files, so deeper files come before their parent's. Each file is
    /// written as its path followed by "|". A root holding folder a with x.php, plus y.ASP, gives
    /// "//a/x.php|//y.ASP|", because BaseDir starts as "/" and each level adds another "/".
    /// </summary>
    public static string GetRunFile(AdvUser User, RunOption RunOption, string BaseDir)
    {
        ActionResult Result = new ActionResult(ResultType.Ok);
        System.IO.DirectoryInfo Dir = new(User.Program(RunOption).Files.MapPath(User, "~" + BaseDir));
        System.IO.DirectoryInfo[] childDirs = Dir.GetDirectories();
        foreach (System.IO.DirectoryInfo child in childDirs)
        {
            Result.Append(GetRunFile(User, RunOption, BaseDir + "/" + child.Name));
        }

        // The extension is lowercased before the check, so variants such as .PHP match; the list
        // itself must stay in lower case.
        string[] extensions = new[] { ".aspx", ".asp", ".php", ".jsp" };
        // TopDirectoryOnly because subfolders are already covered by the recursion above; a deeper
        // search here would list their files twice.
        foreach (System.IO.FileInfo File in Dir.GetFiles("*.*", System.IO.SearchOption.TopDirectoryOnly).Where(s => extensions.Contains(s.Extension.ToLower())))
        {
            Result.Append(BaseDir + "/" + File.Name + "|");
        }
        return Result.ToString();
    }

    /// <summary>
    /// The "Security" setting pages that InitialSecuritySetting registers (captcha, protection,
    /// access, advanced), whose forms save their App... fields at /admin/setting/save/.
    /// </summary>
    public static ActionResult OptionSecurity(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The "Security" argument selects the group that InitialSecuritySetting declared. The
        // result is then wrapped in the standard shell, with a Back link to the landing page.
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Security");
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
            ItemBack.Action = User.CreateUrl(RunOption, "/admin/security/");
            ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
            ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/security/option/", User.Title(Titles.Setting), Result, "", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Declares four setting pages in the Security group: Captcha, Protection, Access and Advanced.
    /// Each item's first argument is the setting key it edits, its title comes from Titles, and its
    /// component type decides the editor. Notes show example header values beside the field.
    /// </summary>
    public static void InitialSecuritySetting()
    {
        ProgramSettingPage CaptchaPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.USER, "Security", "Captcha", "Captcha");
        // The pattern combo offers only Normal, and the type combo below offers four kinds. Each
        // option is stored under the same text it shows.
        ProgramSettingPageItem CiptchaPattern = CaptchaPage.Add("AppCaptchaPattern", Titles.CAPTCHA_PATTERN, ComponentType.PLATFORM_COMBOBOX);
        CiptchaPattern.AddData("Normal", "Normal");
        CiptchaPattern.AddAttribute(ItemAttribute.HtmlClass, "6");
        ProgramSettingPageItem CaptchaType = CaptchaPage.Add("AppCaptchaType", Titles.CAPTCHA_TYPE, ComponentType.PLATFORM_COMBOBOX);
        CaptchaType.AddData("Normal", "Normal");
        CaptchaType.AddData("reCaptcha", "reCaptcha");
        CaptchaType.AddData("MathCaptcha", "MathCaptcha");
        CaptchaType.AddData("PuzzleCaptcha", "PuzzleCaptcha");
        CaptchaType.AddAttribute(ItemAttribute.HtmlClass, "6");
        ProgramSettingPageItem CaptchaLength = CaptchaPage.Add("AppCaptchaLength", Titles.LENGTH, ComponentType.PLATFORM_TEXTBOX);
        CaptchaLength.AddAttribute(ItemAttribute.HtmlClass, "6");
        ProgramSettingPageItem CaptchaSecretKey = CaptchaPage.Add("AppCaptchaSecretKey", Titles.SECRET_KEY, ComponentType.PLATFORM_TEXTBOX);
        CaptchaSecretKey.AddAttribute(ItemAttribute.HtmlClass, "6");

        ProgramSettingPage ProtectionPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.USER, "Security", "Protection", "Protection");
        ProgramSettingPageItem XssProtection = ProtectionPage.Add("AppHttpTagXSSProtection", Titles.X_XSS_PROTECTION, ComponentType.PLATFORM_TEXTBOX);
        XssProtection.AddNote("X-XSS-Protection: 1; mode=block");
        // This key comes from ToString on SettingBase.AppHttpTagXFrameOptions rather than a
        // literal, so it follows that member's name.
        ProgramSettingPageItem XframeOption = ProtectionPage.Add(SettingBase.AppHttpTagXFrameOptions.ToString(), Titles.X_FRAME_OPTIONS, ComponentType.PLATFORM_TEXTBOX);
        XframeOption.AddNote("X-Frame-Options: DENY | X-Frame-Options: SAMEORIGIN");
        // The X-Content-Type-Options and Content-Security-Policy switches are checkboxes; the
        // policy text itself is edited in the separate textbox below.
        ProgramSettingPageItem ItemContentTypeOption = ProtectionPage.Add("AppHttpTagXContent", Titles.X_CONTENT_PROTECTION, ComponentType.CheckBox);
        ItemContentTypeOption.AddNote("X-Content-Type-Options: nosniff");
        ProgramSettingPageItem ContentSecurity = ProtectionPage.Add("AppHttpTagContentSecurity", Titles.CONTENT_SECURITY, ComponentType.CheckBox);
        ContentSecurity.AddNote("Enable Content-Security-Policy");
        ProgramSettingPageItem ItemContentSecurityPolicy = ProtectionPage.Add("AppHttpTagContentSecurityPolicy", Titles.CONTENT_SECURITY_POLICY, ComponentType.PLATFORM_TEXTBOX);
        ItemContentSecurityPolicy.AddNote("default-src https: data: 'unsafe-inline' 'unsafe-eval'");


        ProgramSettingPage AccessPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.USER, "Security", "Access", "Access");
        // The three Access fields are plain textboxes, each with the same note beside it.
        ProgramSettingPageItem ItemAppAccessControlAllowOrigin = AccessPage.Add("AppAccessControlAllowOrigin", Titles.ACCESS_CONTROL_ALLOW_ORIGIN, ComponentType.PLATFORM_TEXTBOX);
        ItemAppAccessControlAllowOrigin.AddNote("Default space");
        ProgramSettingPageItem ItemAppAccessControlAllowHeaders = AccessPage.Add("AppAccessControlAllowHeaders", Titles.ACCESS_CONTROL_ALLOW_HEADERS, ComponentType.PLATFORM_TEXTBOX);
        ItemAppAccessControlAllowHeaders.AddNote("Default space");
        ProgramSettingPageItem ItemAppAccessControlAllowMethods = AccessPage.Add("AppAccessControlAllowMethods", Titles.ACCESS_CONTROL_ALLOW_METHODS, ComponentType.PLATFORM_TEXTBOX);
        ItemAppAccessControlAllowMethods.AddNote("Default space");


        ProgramSettingPage AdvancedPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.USER, "Security", "Advanced", "Advanced");
        // The notes give sample values for Strict-Transport-Security, Referrer-Policy and
        // Permissions-Policy; this code adds them as notes and sets no value for the fields.
        ProgramSettingPageItem ItemStrictTransportSecurity = AdvancedPage.Add("AppStrictTransportSecurity", Titles.STRICT_TRANSPORT_SECURITY, ComponentType.PLATFORM_TEXTBOX);
        ItemStrictTransportSecurity.AddNote("max-age=31536000; includeSubDomains");
        ProgramSettingPageItem ItemReferrerPolicy = AdvancedPage.Add("AppReferrerPolicy", Titles.REFERRER_POLICY, ComponentType.PLATFORM_TEXTBOX);
        ItemReferrerPolicy.AddNote("no-referrer-when-downgrade");
        ProgramSettingPageItem ItemPermissionsPolicy = AdvancedPage.Add("AppPermissionsPolicy", Titles.PERMISSIONS_POLICY, ComponentType.PLATFORM_TEXTBOX);
        ItemPermissionsPolicy.AddNote("battery=(), camera=(), geolocation=(), microphone=()");
    }

}
