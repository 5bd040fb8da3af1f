
namespace SmartPlatform.Objects.UltraApp
{
    internal class AppProfile : UltraApp
    {

        #region PreviewProfile

        /// <summary>
        /// Loads the page template and appends the drawn items to it, then returns the page
        /// container compiled with that markup as its value.
        /// </summary>
        public static ActionResult PreviewProfile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                ActionResult objPage;

                objPage = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Page.htmll", ActionCache.None, out ActionMessage objMessage);
                using (objPage)
                {
                    if (BaseDetail["Items"] != null)
                    {
                        objPage.Append(Draw(User, RunOption, BaseDetail["Items"].Detail));
                    }
                    objPageItems.Value = objPage;

                    //Render Container
                    return ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail);
                }
            }
        }

        #endregion
    }

}
