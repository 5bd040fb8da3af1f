/*
 * Builds two account pages for the default user area, help and blog, and each first asks
 * Code.GetActionType for the action under its own base URL. A "detail" action is routed to
 * ShowDetail. Any other action builds a page tree of components, a toolbar with a Back button to
 * the profile page and a switch to the admin theme. ElementCompiler then turns the tree into
 * markup, which UltraPage.ShowPage wraps with a title and the toolbar. Blog also fills its page
 * from release-note content while a platform SQL scope is open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Net.Mail;
using System.Transactions;
using SmartPlatform.Security;

internal static class AccountContent
{

    #region Help

    public static ActionResult Help(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The base URL passed here is the help path under Application.DefaultUserUrl, and any
        // action other than "detail" falls through to the page built below.
        string strActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/help/"));

        switch (strActionType)
        {
            case "detail":
                return ShowDetail(User, RunOption, BaseDetail);
        }

        using (AdvObjectItem objPage = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            //Page - Toolbar
            using (AdvObjectItem objPageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                //Back Page
                objPageLinks.Items = new AdvObjectItems();
                AdvObjectItem objBack = objPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                objBack.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                objBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                objBack.Image = new AdvObjectImage("Back.png");
                // This changes the theme on the caller's RunOption object itself, so the admin
                // theme stays set after this method returns; it is set before compiling so the
                // compiled markup uses it.
                RunOption.ThemesType = ThemesType.AdminThemes;
                // Compiling happens inside the using blocks so the page and toolbar items still
                // exist while they are rendered; the return then leaves both blocks, which
                // disposes them.
                ActionResult objPage1 = ElementCompiler.Compile(User, RunOption, objPage, RunOption.DrawOption, BaseDetail);
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Favorite/"), User.Title(Titles.Blog), objPage1, "Favorite", "", "", "", objPageLinks, BaseDetail);
            }
        }

    } //AccountContent.Help

    #endregion

    #region ShowDetail

    /// <summary>ShowDetail</summary>
    /// <returns>Return ActionReslut</returns>
    public static ActionResult ShowDetail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Returns a bare success result with no content, whatever the inputs.
        return new ActionResult(ResultType.Success);
    } //AccountContent.ShowDetail

    #endregion

    #region Blog

    public static ActionResult Blog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string strActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/blog/"));

        switch (strActionType)
        {
            case "detail":
                return ShowDetail(User, RunOption, BaseDetail);
        }

        // Opens a SqlOption scope on the platform source, and it stays open until the page is
        // compiled and returned, so it covers the release-note query below.
        using (new SqlOption(SqlSource.Platform))
        {
            using (AdvObjectItem objPage = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                objPage.Items = new AdvObjectItems();
                AdvObjectItem objSection = objPage.Items.Add("Section", ComponentType.Section);
                // Release-note records become the section's data, and the list view added inside
                // the section is the child that displays them.
                objSection.Data = ProgramContentHandler.Select(User, RunOption, ProgramContentType.ReleaseNote);
                objSection.Items = new AdvObjectItems();

                AdvObjectItem objList = objSection.Items.Add("List", ComponentType.ListView);
                objList.AddAttribute(ItemAttribute.Type, HtmlListViewType.Image_Text.ToString());
                // The title, value and image are given as the bracketed names ContentTitle,
                // ContentText and ContentImage rather than as literal text.
                objList.Title = new AdvObjectPart("[ContentTitle]");
                objList.Value = new ActionResult("[ContentText]");
                objList.Image = new AdvObjectImage("[ContentImage]");

                //Page - Toolbar
                using (AdvObjectItem objPageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    //Back Page
                    objPageLinks.Items = new AdvObjectItems();
                    AdvObjectItem objBack = objPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    objBack.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                    objBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    objBack.Image = new AdvObjectImage("Back.png");
                    RunOption.ThemesType = ThemesType.AdminThemes;
                    ActionResult objPage1 = ElementCompiler.Compile(User, RunOption, objPage, RunOption.DrawOption, BaseDetail);
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/blog/"), User.Title(Titles.Blog), objPage1, "blog", "", "", "", objPageLinks, BaseDetail);
                }
            }
        }

    }

    #endregion

} //AccountContent
