/*
 * Builds the panel preview page and compiles it through ElementCompiler. The page is a Division
 * holding a logout button, which targets the web app's /logout/ URL with the user's logout title
 * and a Self Ultra_Type attribute. After the button comes a Section bound to BaseDetail's "Items".
 */
using System;

namespace SmartPlatform.UltraApp
{
    class AppPanel
    {

        public static ActionResult PreviewPanel(
          AdvUser User,
          RunOption RunOption,
          DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Logout = Page.Items.Add("Logout", ComponentType.Button, HtmlButtonType.Ultra);
                Logout.Action = new ActionResult(Application.DefaultWebAppUrl + "/logout/");
                Logout.Title = new AdvObjectPart(User.Title(Titles.Logout));
                Logout.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.Self.ToString()));

                var Section = Page.Items.Add("Section", ComponentType.Section);

                // "Items" is read here without a null check, so BaseDetail must contain it.
                Section.Data = new AdvData(User, RunOption, BaseDetail["Items"].Detail, BaseDetail["Items"].Detail.Count);
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }
}
