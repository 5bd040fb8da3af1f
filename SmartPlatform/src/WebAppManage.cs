/*
 * Turns on the web app layer when the AppWebAppActive setting is true, and serves its admin pages.
 * Initial sets the web app flag and base URL, installs App.ShowWebApp as the web app hook,
 * registers the protected ManageWebApp action and then initializes the app modules. ManageWebApp
 * shows a template page that wraps the web app output, and hands the setting path to Setting.
 * Setting shows either one program's settings template or a list of the user's programs. In both
 * handlers the page is shown under a toolbar of links.
 */
using System;
using System.Drawing;

using Microsoft.Extensions.Primitives;


public static class WebAppManage
    {
    public static void Initial()
        {
        // A missing setting, or any value CheckBoolean does not accept, leaves the whole web app
        // layer unregistered.
        if (Application.Settings["AppWebAppActive"] != null && Code.CheckBoolean(Application.Settings["AppWebAppActive"].ToString()) == true)
            {
            Application.WebApp = true;
            // /app/ is the default base URL, and a non-empty AppWebAppUrl replaces it.
            Application.DefaultWebAppUrl = "/app/";
            if (Application.Settings.IsNullOrEmpty("AppWebAppUrl") == false)
                {
                Application.DefaultWebAppUrl = Application.Settings["AppWebAppUrl"].ToString();
                }

            Application.OnWebApp = App.ShowWebApp;



            ActionItem Result = Application.Add("platform.ManageWebApp", "ManageWebApp", ManageWebApp, new ActionType[] { ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.High, ThemesType.AdminThemes, "/Admin/WebApp/", "WebApp.png");



             // These calls run only after DefaultWebAppUrl is final, because AppStart and
             // AppApplication build their registered URLs from it; placed above the URL
             // assignment, they would register under the previous value.
             AppBase.Initial();
             AppPage appPage = new AppPage();
             AppList appList = new AppList();
             AppStart.Initial();
             AppApplication.Initial();
             AppAccount.Initial();

            InitialWebAppSetting();

            }
        }
    public static ActionResult ManageWebApp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        // The action type is compared without lowercasing, so only the exact text "setting"
        // reaches Setting.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/webApp/");
        if (ActionType == "setting")
            {
            return Setting(User, RunOption, BaseDetail);
            }
        else
            {
            using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
                {
                pageItem.Items = new AdvObjectItems();


                ActionResult result;
                ActionMessage objActionMessage;
                // Shortcodes in Base.html are compiled before the web app output is inserted at
                // [Page_Content], so this step leaves any shortcodes inside that output
                // uncompiled.
                result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Base.html", ActionCache.Full_Memory, out objActionMessage);
                result = ShortCodes.Compile(User, RunOption, result, null, BaseDetail, 0, false);
                result.Replace("[Page_Content]", App.ShowWebApp(User, RunOption, BaseDetail).ToString());
                RunOption.Page.ShowThemes = true;

                using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks",ComponentType.Toolbar))
                    {
                    pageLinks.Items = new AdvObjectItems();
                    AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    item.Action = User.CreateUrl(RunOption, "/admin/application/");
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Image = new AdvObjectImage("Back.png");

                    // The page's setting link targets /admin/webApp/setting/, which comes back to
                    // this handler as the action type setting.
                    return UltraPage.ShowPage(User, RunOption, "/admin/webApp/", User.Title(Titles.ManageWebApp), result, "webApp", "/admin/webApp/setting/", "", pageLinks, BaseDetail);
                    }

                }
            }
        }
    private static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        ActionResult result;

        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/webApp/setting/");

        // A non-empty action type is taken as a program name of the active business; a missing
        // business or program yields a plain text message as the result.
        if (String.IsNullOrEmpty(ActionType) == false)
            {
            Business ActiveBusiness = User.Business(RunOption);
            if (ActiveBusiness != null)
                {
                ProgramBase objProgram = ActiveBusiness.Programs[ActionType];
                if (objProgram != null)
                    {
                    using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
                        {
                        pageItem.Items = new AdvObjectItems();

                        ActionMessage objActionMessage;
                        result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Program.html", ActionCache.Full_Memory, out objActionMessage);
                        // Program.html is compiled against the application settings rather than
                        // the request details.
                        result = ShortCodes.Compile(User, RunOption, result, null, Application.Settings.GetDetail(), 0, false);
                        }
                    }
                else
                    {
                    result = new ActionResult("Program not find");
                    }
                }
            else
                {
                result = new ActionResult("business not find");
                }
            }
        else
            {

            using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
                {
                pageItem.Items = new AdvObjectItems();

                ActionMessage objActionMessage;
                // Setting.html is read with ActionCache.None and parsed against the user's
                // programs table.
                using (Ultra objUltra = new Ultra(Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Setting.html", ActionCache.None, out objActionMessage).ToString()))
                    {
                    result = objUltra.ParserHtml(User, RunOption, User.Programs(RunOption).ToData(User, RunOption), BaseDetail);
                    }

                }
            }
        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
            pageLinks.Items = new AdvObjectItems();
            AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            item.Action = User.CreateUrl(RunOption, "/admin/webApp/");
            item.Title = new AdvObjectPart(User.Title(Titles.Back));
            item.Image = new AdvObjectImage("Back.png");


            // The item variable is reused for a second button on the same toolbar: Back goes to
            // /admin/webApp/, and the User Setting button points at /admin/webApp/user/.
            item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            item.Action = User.CreateUrl(RunOption, "/admin/webApp/user/");
            item.Title = new AdvObjectPart(User.Title(Titles.UserSetting));
            item.Image = new AdvObjectImage("User.png");

            // Every branch above leaves its output in result, which is shown under the Setting
            // title with the toolbar.
            return UltraPage.ShowPage(User, RunOption, "/admin/webApp/setting/", User.Title(Titles.Setting), result, "ShowBasesettings", "/admin/webApp/base/", "", pageLinks, BaseDetail);
            }
        }



    public static void InitialWebAppSetting()
        {

        }
    }
