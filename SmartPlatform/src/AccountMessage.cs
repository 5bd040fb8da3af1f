/*
 * Fills the current theme's FooterMenu.htm template with the signed-in user's offers and shows the
 * result inside the admin page frame. The page's toolbar has a Back button that returns to the
 * user profile.
 */
using System;

internal static class AccountMessage
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        {
            ActionResult withBlock = new ActionResult(ResultType.OK);
            ActionResult PageMenu;
            ActionMessage PageMessage;
            // The template path is built from RunOption.ThemesType before that value is switched
            // to AdminThemes further down, so the template comes from the theme in effect on
            // entry.
            using (PageMenu = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/FooterMenu.htm", ActionCache.Full_Memory, out PageMessage))
            {
                using (AdvData Offers = UserHandler.Offers(User, RunOption, BaseDetail.GetList()))
                {
                    // The compiled template text becomes the whole page body held in withBlock.
                    using (Ultra ultra = new Ultra(PageMenu.ToString(), null, 1, 1))
                        withBlock.Append(ultra.Compile(User, RunOption, Offers, null, BaseDetail.GetList()));
                }
            }
            using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                toolbar.Items = new AdvObjectItems();
                {
                    var withBlock1 = toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    withBlock1.Action = new ActionResult("/user/profile/");
                    withBlock1.Title = new AdvObjectPart(User.Title(Titles.Back));
                    withBlock1.Image = User.CreateIcon(RunOption, "/object/back.png");
                }
                RunOption.ThemesType = ThemesType.AdminThemes;
                return UltraPage.ShowPage(User, RunOption, "/user/offer/", User.Title(Titles.UserProfile), withBlock, "ManageUser", "", "", "", toolbar, BaseDetail);
            }
        }
    }
}
