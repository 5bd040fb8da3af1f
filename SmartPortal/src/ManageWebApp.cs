
/// <summary>
/// manage advweb app
/// </summary>
public static class ManageWebApp
{
    /// <summary>
    /// Prefix handed to Code.GetActionType in Draw; the action type it yields relative to this path
    /// picks which page is built, and only "setting" leads to Setting.
    /// </summary>
    private static string BaseUrl="/Admin/WebApp/";

	/// <summary>
	/// Daw widget
	/// </summary>
	/// <param name="User">User</param>
	/// <param name="RunOption">Object of RunOption</param>
	/// <param name="BaseDetail">Detail</param>
	/// <returns>Result</returns>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only the exact value "setting" goes to Setting; any other value, including an empty one,
        // falls through to the main web app page below.
        string ReType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (ReType == "setting")
            return Setting(User, RunOption, BaseDetail);

        using AdvObjectItem Object = new AdvObjectItem("Page");

        Object.Items = new AdvObjectItems();
        ActionResult Result;
        // The base template is read from the platform folder with caching enabled; the out value
        // is not needed here.
        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Base.html", ActionCache.Enable, out _);
        // Shortcodes in the template are compiled against the request parameters before the
        // content is inserted, so this call does not compile the web app output added next.
        Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
        // The [Page_Content] placeholder receives the rendered web app, so Base.html must contain
        // that exact marker for the content to appear.
        Result.Replace("[Page_Content]", App.ShowWebApp(User, RunOption, BaseDetail).ToString());

        // Setting ShowThemes makes the page render inside the current theme.
        RunOption.Page.ShowThemes = true;



        using AdvObjectItem Lnks = new AdvObjectItem("PageLinks");

        Lnks.Items = new AdvObjectItems();

        // One link, back to the application list, titled with the user's localized Cancel text.
        ObjectItem Lnk = Lnks.Items.Add("Back", ComponentType.Link);

        Lnk.Action = User.CreateUrl(RunOption, "/admin/application/");
        Lnk.Title = new AdvObjectPart(User.Title(Titles.Cancel));
        Lnk.Image = User.CreateIcon(RunOption, "/object/back.png");


        // ShowPage wraps the compiled content with the title and links; "/admin/webApp/setting/"
        // is passed as the target for the settings page.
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
        // form with the user's program list is shown instead.
        string Program = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/webApp/setting/");
        if (!string.IsNullOrEmpty(Program))
        {
            // A missing business or an unknown program name yields a plain text error result,
            // which is still wrapped by ShowPage below.
            Business? Station = User.Business(RunOption);
            if (Station != null)
            {
                ProgramBase? prog = Station.Programs[Program];
                if (prog != null)
                {

                    using AdvObjectItem Pages = new AdvObjectItem("Page");

                    Pages.Items = new AdvObjectItems();


                    Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Program.html", ActionCache.Enable, out _);
                    // Program.html is compiled against the application settings, not the request
                    // parameters, and the program that was found is not passed to it.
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
            using SmartPlatform.Ultra form = new SmartPlatform.Ultra(Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Setting.html", ActionCache.Enable, out _).ToString());
            using AdvData Prog = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.User, ProgramVisible.Result);
            // Setting.html is compiled with the user's programs as its data source, so the form
            // can list them.
            Result = form.Compile(User, RunOption, Prog, null, BaseDetail.GetList());
        }

        using AdvObjectItem Lnksm = new AdvObjectItem("PageLinks");

        Lnksm.Items = new AdvObjectItems();

        ObjectItem LnkOne = Lnksm.Items.Add("Back", ComponentType.Link);

        LnkOne.Action = User.CreateUrl(RunOption, "/admin/webApp/");
        LnkOne.Title = new AdvObjectPart(User.Title(Titles.Cancel));
        LnkOne.Image = User.CreateIcon(RunOption, "/object/back.png");

        // Both links share the key "Back": the first returns to the web app page, the second opens
        // the web app users page.
        LnkOne = Lnksm.Items.Add("Back", ComponentType.Link);

        LnkOne.Action = User.CreateUrl(RunOption, "/admin/webApp/user/");
        LnkOne.Title = new AdvObjectPart(User.Title(Titles.WebAppUsers));
        LnkOne.Image = new AdvObjectImage("User.png");

        return UltraPage.ShowPage(User, RunOption, "/admin/webApp/setting/", User.Title(Titles.AdvWebApp), Result, "ShowBasesettings", "/admin/webApp/base/", "", Lnksm, BaseDetail);
    }

    public static void InitialWebAppSetting()
    {
            
    }
}
