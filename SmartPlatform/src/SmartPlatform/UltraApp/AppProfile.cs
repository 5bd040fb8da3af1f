/*
 * Renders the profile preview from the Page.htmll template, loaded without caching. When
 * BaseDetail has "Items", the widgets drawn by the inherited Draw are appended to the template.
 * The combined markup becomes the page's Value, and the page is then compiled.
 */
namespace SmartPlatform.UltraApp
{
    class AppProfile : UltraApp
    {

        public static ActionResult PreviewProfile(
         AdvUser User,
         RunOption RunOption,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();

                using (var Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Page.htmll", ActionCache.None, out ActionMessage ActionMessage))
                {
                    if (BaseDetail["Items"] != null)
                        Result.Append(Draw(User, RunOption, BaseDetail["Items"].Detail));
                    Page.Value = Result;

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                }
            }
        }
    }
}
