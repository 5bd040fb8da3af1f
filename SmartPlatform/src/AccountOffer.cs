/*
 * Renders the theme's FooterMenu.htm template against the user's offers. ShowOffer returns this as
 * a bare fragment, while Draw uses it as the body of the admin page, with a Back button to the
 * profile.
 */
using System;

internal static class AccountOffer
{
    /// <summary>
    /// The offers are loaded and the template compiled with the JsonList passed in. The compiled
    /// text is returned without a page frame.
    /// </summary>
    public static FunctionResult ShowOffer(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult PageMenu;
        ActionMessage PageMessage;
        using (PageMenu = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/FooterMenu.htm", ActionCache.Full_Memory, out PageMessage))
        {
            using (AdvData Offers = UserHandler.Offers(User, RunOption, BaseDetail))
            {
                using (Ultra ultra = new Ultra(PageMenu.ToString(), null, 1, 1))
                    return new FunctionResult(ultra.Compile(User, RunOption, Offers, null, BaseDetail));
            }
        }
    }

    /// <summary>
    /// Does the same work with the request's parameter list, then wraps the result in the page
    /// frame.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        {
            ActionResult withBlock = new ActionResult(ResultType.OK);
            ActionResult PageMenu;
            ActionMessage PageMessage;
            using (PageMenu = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/FooterMenu.htm", ActionCache.Full_Memory, out PageMessage))
            {
                using (AdvData Offers = UserHandler.Offers(User, RunOption, BaseDetail.GetList()))
                {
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
                // The template path above was built from the theme in effect on entry; ThemesType
                // is set to AdminThemes only afterwards, for ShowPage.
                RunOption.ThemesType = ThemesType.AdminThemes;
                return UltraPage.ShowPage(User, RunOption, "/user/offer/", User.Title(Titles.UserProfile), withBlock, "ManageUser", "", "", "", toolbar, BaseDetail);
            }
        }
    }
}
