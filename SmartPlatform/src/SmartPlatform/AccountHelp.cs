/*
 * Routes help requests by the segment after the user help URL. "detail" goes to ShowDetail, and
 * every other value gets a page whose only content is a toolbar with a Back button to the profile.
 * The page is drawn in the admin theme.
 */
using System;


namespace SmartPlatform
{
    /// <summary>
    /// Help page. The default action shows an empty framed page; detail returns success with no
    /// content.
    /// </summary>
    internal class AccountHelp
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Type = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/help/"));
            switch (Type)
            {
                case "detail":
                    return ShowDetail(User, RunOption, BaseDetail);
                default:
                    // Page is given no items, so the compiled body is an empty division inside the
                    // frame.
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
                    {

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            // Back points at the fixed profile URL, not at the page the user came
                            // from.
                            Back.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                            // This is set before Compile, so the body and the frame are both drawn
                            // with admin themes.
                            RunOption.ThemesType = ThemesType.AdminThemes;
                            ActionResult Body = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                            // The URL, title and page key are those of the help page.
                            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/help/"), User.Title(Titles.Help), Body, "Help", "", "", "", PageLinks, BaseDetail);
                        }
                    }
            }

        }

        public static ActionResult ShowDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {

            // The arguments are not read; every detail request gets the same success result.
            return new ActionResult(ResultType.Success);
        }
    }
}
