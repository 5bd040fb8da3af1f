
/// <summary>
/// advwebsite manage
/// </summary>
public static class WebAppManage
{
    /// <summary>
    /// Prefix used to register the ManageWebApp action and to read the action type from the
    /// request; "setting" under it opens Setting.
    /// </summary>
    private static string BaseUrl="/Admin/WebApp/";

    public static void Initial()
    {
        // Nothing is registered unless AppWebAppActive is true (the database's settings, then
        // appSettings.json, as PlatformWebApp reads it), so a missing setting leaves the web app off.
        if (Application.Option.WebAppActive)
        {
            Application.WebApp = true;
            // The web app path defaults to "/app/" and is replaced by the AppWebAppUrl setting
            // only when that setting is present and not empty.
            Application.DefaultWebAppUrl = "/app/";
            if (Application.Settings.IsNullOrEmpty("AppWebAppUrl") == false)
            {
                Application.DefaultWebAppUrl = Application.Settings["AppWebAppUrl"].ToString();
            }

            // The platform calls App.ShowWebApp through this hook to render the web app.
            Application.OnWebApp = App.ShowWebApp;

            // ManageWebApp is registered under BaseUrl as a protected platform action with high
            // security and admin themes, so it appears in the admin area.
            ActionItem Result = Application.Add("platform.ManageWebApp", "ManageWebApp", ManageWebApp, new ActionType[] { ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.High, ThemesType.AdminThemes, BaseUrl, "WebApp.png");

            // The app modules are set up after the flags, the URL and the hook above, so each of
            // them sees the web app as already active.
            AppBase.Initial();
            AppPage appPage = new AppPage();
            AppList appList = new AppList();
            AppStart.Initial();
            AppApplication.Initial();
            AppAccount.Initial();

            // The settings step runs last, after every module has been initialised.
            InitialWebAppSetting();
        }
    }

	/// <summary>
	/// Daw widget
	/// </summary>
	/// <param name="User">User</param>
	/// <param name="RunOption">Object of RunOption</param>
	/// <param name="BaseDetail">Detail</param>
	/// <returns>Result</returns>
	public static ActionResult ManageWebApp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only the exact value "setting" switches to Setting; any other value, including an empty
        // one, builds the main page.
        string ReType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (ReType == "setting")
            return Setting(User, RunOption, BaseDetail);

        using AdvObjectItem Object = new AdvObjectItem("Page");

        Object.Items = new AdvObjectItems();
        ActionResult Result;
        // The base template comes from the platform folder with caching enabled.
        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Base.html", ActionCache.Enable, out _);
        // Shortcodes are resolved from the request parameters before the web app output is
        // inserted, so that output is not compiled by this call.
        Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
        // Base.html must hold the [Page_Content] marker for the rendered web app to appear.
        Result.Replace("[Page_Content]", App.ShowWebApp(User, RunOption, BaseDetail).ToString());

        // The page is drawn inside the current theme.
        RunOption.Page.ShowThemes = true;



        using AdvObjectItem Lnks = new AdvObjectItem("PageLinks");

        Lnks.Items = new AdvObjectItems();

        // A single link leads back to the application list, labelled with the localized Cancel
        // title.
        ObjectItem Lnk = Lnks.Items.Add("Back", ComponentType.Link);

        Lnk.Action = User.CreateUrl(RunOption, "/admin/application/");
        Lnk.Title = new AdvObjectPart(User.Title(Titles.Cancel));
        Lnk.Image = User.CreateIcon(RunOption, "/object/back.png");


        // ShowPage assembles the final page; "/admin/webApp/setting/" is the target passed for
        // settings.
        return UltraPage.ShowPage(User, RunOption, "/admin/webApp/", User.Title(Titles.WebAppSetting), Result, "webApp", "/admin/webApp/setting/", "", Lnks, BaseDetail);
    }

    /// <summary>
    /// Setting Web App
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">Object of RunOption</param>
    /// <param name="BaseDetail">Detail</param>
    /// <returns>Result</returns>
    private static ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result;
        // The part after /admin/webApp/setting/ names a program; when it is empty, the settings
        // form listing the user's programs is built instead.
        string Program = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/webApp/setting/");
        if (!string.IsNullOrEmpty(Program))
        {
            // Without a business, or with a program name not found among its programs, the result
            // is a plain text error message.
            Business? Station = User.Business(RunOption);
            if (Station != null)
            {
                ProgramBase? prog = Station.Programs[Program];
                if (prog != null)
                {

                    using AdvObjectItem Pages = new AdvObjectItem("Page");

                    Pages.Items = new AdvObjectItems();


                    Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Program.html", ActionCache.Enable, out _);
                    // Program.html is compiled against the application settings, and the program
                    // that was found is not passed to it.
                    Result = ShortCodes.Compile(User, RunOption, Result, null, Application.Settings.GetDetail());
                }
                else
                    Result = new ActionResult("Program not find");
            }
            else
                Result = new ActionResult("business not find");
        }
        else
        {

            using AdvObjectItem Pages = new AdvObjectItem("Page");
            Pages.Items = new AdvObjectItems();

            using SmartPlatform.Ultra form = new SmartPlatform.Ultra(Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Setting.html", ActionCache.Enable, out _).ToString());
            using AdvData Prog = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.User, ProgramVisible.Result);
            // The form is compiled with the user's programs as data and the request parameters as
            // detail.
            Result = form.Compile(User, RunOption, Prog, null, BaseDetail.GetList());
        }

        using AdvObjectItem Lnksm = new AdvObjectItem("PageLinks");

        Lnksm.Items = new AdvObjectItems();

        ObjectItem LnkOne = Lnksm.Items.Add("Back", ComponentType.Link);

        LnkOne.Action = User.CreateUrl(RunOption, "/admin/webApp/");
        LnkOne.Title = new AdvObjectPart(User.Title(Titles.Cancel));
        LnkOne.Image = User.CreateIcon(RunOption, "/object/back.png");

        // The second link reuses the key "Back" and points to the web app users page.
        LnkOne = Lnksm.Items.Add("Back", ComponentType.Link);

        LnkOne.Action = User.CreateUrl(RunOption, "/admin/webApp/user/");
        LnkOne.Title = new AdvObjectPart(User.Title(Titles.WebAppUsers));
        LnkOne.Image = new AdvObjectImage("User.png");

        // Both links and the compiled form are wrapped by ShowPage under the AdvWebApp title.
        return UltraPage.ShowPage(User, RunOption, "/admin/webApp/setting/", User.Title(Titles.AdvWebApp), Result, "ShowBasesettings", "/admin/webApp/base/", "", Lnksm, BaseDetail);
    }

    public static void InitialWebAppSetting()
    {
            
    }
}
