/*
 * Registers the studio test page and draws it. Initial adds ShowTest to the application under
 * studio.StudioTest at BaseUrl, with its action types, normal security and the admin theme.
 * ShowTest opens the develop and debug panel files from the plugin folder, runs shortcode
 * compilation over them and returns the compiled Page element.
 */
using SmartPlatform.Services;

    public static class StudioTest
    {
        public static void Initial()
        {
            // BaseUrl is declared below, but as a static field initializer it is already set when
            // Initial passes it.
            Application.Add("studio.StudioTest", "StudioTest", ShowTest, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Debug.png");
        }
        private static string BaseUrl = "/admin/studio/test/";

        private static ActionResult ShowTest(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                ActionResult Result;
                ActionMessage Message;

                Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + @"/SmartStudio/Files/Pages/Develop/DevelopPanel.htm", ActionCache.DiskFile, out Message);
                Result.Append(Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + @"/SmartStudio/Files/Pages/Develop/DebugPanel.htm", ActionCache.DiskFile, out Message));
                Result = ShortCodes.Compile(User, RunOption, Result, null, Application.Settings.GetDetail(), 0, false);

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

    }
