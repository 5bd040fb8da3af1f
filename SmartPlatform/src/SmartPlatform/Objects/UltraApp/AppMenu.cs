/*
 * Renders the web-app main menu when BaseDetail carries a Menus list. It loads the MainMenu
 * template file, compiles it with Ultra against the menu entries turned into data by JsonCompiler,
 * and then compiles the page container. Without a Menus list it returns the plain text "Error
 * Menus".
 */
namespace SmartPlatform.Objects.UltraApp
{

    internal class AppMenu
    {

        #region Menu

        public static ActionResult Menu(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            if (BaseDetail["Menus"] != null && BaseDetail["Menus"].Detail != null)
            {
                using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
                {
                    objPageItems.Items = new AdvObjectItems();
                    //Page - Data
                    ActionResult objPage;

                    // The template path is built from Application.DefaultPlatformUrl, and
                    // ActionCache.None is passed for the file read.
                    objPage = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/MainMenu.htmll", ActionCache.None, out ActionMessage objMessage);
                    using (objPage)
                    {
                        using (var objUltra = new Ultra(objPage.ToString()))
                        {
                            objUltra.Compile(User, RunOption, JsonCompiler.ToData(User, RunOption, BaseDetail["Menus"].Detail, BaseDetail["Menus"].Detail.Count), null, BaseDetail);
                        }
                    }

                    //Render Container
                    return ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail);
                }
            }
            else
                return new ActionResult("Error Menus");
        }

        #endregion
    }
}
