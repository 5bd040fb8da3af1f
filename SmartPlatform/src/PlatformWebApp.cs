/*
 * Switches the platform into web-app mode when the option enables it, and serves the admin pages
 * for it. The overview page embeds App.ShowWebApp output into a base template. A "setting"
 * sub-path lists visible programs or opens one program's settings page.
 */
using System;

public static class PlatformWebApp {
    /// <summary>
    /// All of the setup is skipped unless Option.WebAppActive is set. AppBase.Initial runs before
    /// the App* objects are created, and those instances are not stored, so any effect they have
    /// comes from their constructors.
    /// </summary>
    public static void Initial() {
        if (Application.Option.WebAppActive) {
            Application.WebApp = true;
            // "/app/" is used unless Option.WebAppUrl holds a non-empty value.
            Application.DefaultWebAppUrl = "/app/";
            if (!string.IsNullOrEmpty(Application.Option.WebAppUrl)) {
                Application.DefaultWebAppUrl = Application.Option.WebAppUrl;
            }
            Application.OnWebApp = App.ShowWebApp;
            AppBase.Initial();
            new AppPage();
            new AppList();
            new AppForm();
            new AppProfile();
            new AppTransfer();
        }
    }

    /// <summary>
    /// Any request whose action segment after "/admin/webApp/" is "setting" is handed to Setting.
    /// Otherwise it builds the overview from Base.html.
    /// </summary>
    public static ActionResult ManageWebApp(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/webApp/") == "setting") {
            return Setting(User, RunOption, BaseDetail);
        }

        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division)) {
            Page.Items = new AdvObjectItems();

            ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Base.html", ActionCache.Full_Memory, out ActionMessage ActionMessage);
            Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
            // The "[Page_Content]" marker is replaced after shortcode compilation, so shortcodes
            // inside the ShowWebApp output are not compiled by this step.
            Result.Replace("[Page_Content]", App.ShowWebApp(User, RunOption, BaseDetail).ToString());
            RunOption.Page.ShowThemes = true;

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                PageLinks.Items = new AdvObjectItems();


                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Back.Action = User.CreateUrl(RunOption, "/admin/application/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");


                return UltraPage.ShowPage(User, RunOption, "/admin/webApp/", User.Title(Titles.ManageWebApp), Result, "webApp", "/admin/webApp/setting/", "", PageLinks, BaseDetail);
            }
        }
    }

    private static ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        ActionResult Result;

        // The segment after "/admin/webApp/setting/" is used as a program key. Empty means that
        // the program list is shown.
        string business = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/webApp/setting/");

        if (!string.IsNullOrEmpty(business)) {
            Business Bus = User.Business(RunOption);
            if (Bus != null) {
                // A missing business or a missing program returns a short plain-text message as
                // the page content.
                if (Bus.Programs[business] != null) {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division)) {
                        Page.Items = new AdvObjectItems();
                        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Program.html", ActionCache.Full_Memory, out ActionMessage ActionMessage);
                        // This page is compiled against Application.Settings detail rather than
                        // the request parameters.
                        Result = ShortCodes.Compile(User, RunOption, Result, null, Application.Settings.GetDetail());
                    }

                }
                else {
                    Result = new ActionResult("Program not find");
                }
            }
            else {
                Result = new ActionResult("business not find");
            }
        }
        else {

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division)) {
                Page.Items = new AdvObjectItems();

                // ActionCache.None re-reads Setting.html on every request. The template is
                // compiled with the user's visible programs as its data.
                using (Ultra UltraPar = new Ultra(Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Setting.html", ActionCache.None, out ActionMessage ActionMessage).ToString())) {
                    using (AdvData Programs = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible)) {
                        Result = UltraPar.Compile(User, RunOption, Programs, null, BaseDetail.GetList());
                    }
                }
            }
        }



        // The toolbar is shared by all three outcomes: a back link to the overview and a link to
        // the user settings page.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Back.Action = User.CreateUrl(RunOption, "/admin/webApp/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            AdvObjectItem User_O = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            User_O.Action = User.CreateUrl(RunOption, "/admin/webApp/user/");
            User_O.Title = new AdvObjectPart(User.Title(Titles.UserSetting));
            User_O.Image = new AdvObjectImage("User.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/webApp/setting/", User.Title(Titles.Setting), Result, "ShowBasesettings", "/admin/webApp/base/", "", PageLinks, BaseDetail);
        }

    }



}
