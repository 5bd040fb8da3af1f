/*
 * Handles the user business area: a signed-in user either picks a business by naming it in the
 * URL, or is shown the list of the user's businesses. Picking one makes it the active business and
 * then continues to a redirect target or the default app page; a failed switch shows a warning
 * page instead. The list is built as data rows, with an extra Setting row for admins. It is then
 * drawn either through a configured start page that receives those rows, or through a built-in
 * menu page whose lister is bound to them. Anonymous users are sent to log in before any of this
 * runs.
 */
#region Using directives
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using System.Drawing;

#endregion

internal static class AppBusiness
{

    /// <summary>
    /// Computed once, when the class is first used. It is the base passed to Code.GetActionType for
    /// reading the action, the target of the Back button and the page header URL.
    /// </summary>
    private static string BaseUrl = Application.DefaultWebAppUrl + "/user/business/";

    /// <summary>
    /// Every path returns from inside this method. An action type that names no business is not an
    /// error; it falls through to the business list.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ---------------------------------------------
        // Start
        // ---------------------------------------------
        if (User.UserId <= 0)
        {
            // A UserId of zero or less means nobody is signed in, so the user is sent to the web
            // app root with an authentication message and nothing below runs.
            return UltraPage.ShowRedirect(User, RunOption, Titles.Login, Messages.AuthenticationRequired, Application.DefaultWebAppUrl, BaseDetail);
        }

        // ---------------------------------------------
        // Option
        // ---------------------------------------------
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower();

        // ---------------------------------------------
        // Object List
        // ---------------------------------------------
        if (!string.IsNullOrEmpty(ActionType))
        {
            // Looks the lowercased action type up by name among the user's businesses; a null
            // result sends the request on to the list below.
            Business Business = User.Businesses(RunOption)[ActionType];
            if (Business != null)
            {
                ActionMessage SetBusinessMessage;
                // Only a successful switch lets the user continue. On failure the out message's
                // Message and Note fill the warning page.
                if (User.SetBusiness(RunOption, User.UserId, User.ParentId, Business.BusinessId, out SetBusinessMessage))
                {
                    if (!BaseDetail.IsNullOrEmpty("redirect"))
                    {
                        // A non-empty redirect parameter is run as the next object, so a link can
                        // take the user straight to a page after the switch; otherwise the default
                        // app page is shown.
                        return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                    }
                    return UserHandler.DefaultAppPage(User, RunOption, BaseDetail);
                }
                else
                {
                    // ---------------------------------------------
                    // Warning Info
                    // ---------------------------------------------
                    using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Group))
                    {
                        Items.Items = new AdvObjectItems();

                        // The Back button is the only link on the warning page and returns to the
                        // business list at BaseUrl.
                        AdvObjectItem BackButton = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        BackButton.Action = new ActionResult(BaseUrl);
                        BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                        BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.Application, SetBusinessMessage.Message, Suggestions.ApplicationProblem, SetBusinessMessage.Note.ToString(), "", Items, BaseDetail);
                    }
                }
            }
        }

        // ---------------------------------------------
        // Bussinss List
        // ---------------------------------------------
        using (AdvData Rows = User.Businesses(RunOption).ToData(User, RunOption))
        {
            // ---------------------------------------------
            // Setting
            // ---------------------------------------------
            if (User.IsAdminGroup)
            {
                // Admins get one extra row with BusinessId 0 and BusinessName Setting, so its menu
                // link becomes /user/business/Setting/. It carries the same four columns the menu
                // template below reads.
                AdvDataRow Row = new AdvDataRow();

                Row.Add("BusinessId", 0);
                Row.Add("BusinessName", "Setting");
                Row.Add("BusinessTitle", User.Title(Titles.Setting));
                Row.Add("BusinessLogo", User.GetIcon(RunOption, "/object/setting.png"));
                
                Rows.Table.Add(Row);
            }

            // ---------------------------------------------
            // Start Action
            // ---------------------------------------------
            string StartAction = "";
            // A start page configured for the user replaces the built-in menu, but only when
            // Application.CheckObject accepts it.
            BaseStart Start = User.GetStart(RunOption);
            if (Start != null && Application.CheckObject(User, RunOption, Start.StartAppBusinessPage))
            {
                StartAction = Start.StartAppBusinessPage;
            }

            // ---------------------------------------------
            // Check Action
            // ---------------------------------------------
            if (!string.IsNullOrEmpty(StartAction))
            {
                // The start page gets Rows as its data, including any Setting row, so it can draw
                // the list its own way. A non-success result shows an error note and does not fall
                // back to the menu.
                using (ActionResult Result = Application.OpenObject(User, RunOption, StartAction, false, BaseDetail.GetList()))
                {
                    if (Result.ResultType == ResultType.Success)
                    {
                        RunOption.Page.Header.SetTitle(User.Title(Titles.Application));
                        RunOption.Page.Header.Url = BaseUrl;
                        using (SmartPlatform.Ultra Object = new SmartPlatform.Ultra(Result.ToString()))
                        {
                            return Object.Compile(User, RunOption, Rows, null, BaseDetail.GetList());
                        }
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Application, Messages.ApplicationProblem, Suggestions.ApplicationProblem, "","");
                    }
                }
            }
            // ---------------------------------------------
            // Business List
            // ---------------------------------------------
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-r");

                if (User.Language.IsRightToLeft) Page.Class.Append("sp-rtl");
                    // Appended for every language; only sp-rtl depends on the right-to-left check.
                    Page.Class.Append("sp-background");

                // ---------------------------------------------
                // Banner
                // ---------------------------------------------
                AdvObjectItem Banner = Page.Items.Add("Banner", ComponentType.Box);
                Banner.Items = new AdvObjectItems();
                // The banner takes SM 12 and its profile and clock take 6 each.
                Banner.AddAttribute(ItemAttribute.SM, "12");
                Banner.AddAttribute(ItemAttribute.Class, "sp-py-12 sp-bg-context");

                AdvObjectItem BannerProfile = Banner.Items.Add("Profile", SystemElementType.User);
                BannerProfile.AddAttribute(ItemAttribute.SM, "6");

                AdvObjectItem BannerClock = Banner.Items.Add("Clock", ComponentType.Clock);
                BannerClock.AddAttribute(ItemAttribute.SM, "6");

                // ---------------------------------------------
                // Footer
                // ---------------------------------------------
                AdvObjectItem Footer = Page.Items.Add("Footer", ComponentType.Box);
                Footer.Items = new AdvObjectItems();
                Footer.AddAttribute(ItemAttribute.SM, "12");
                Footer.AddAttribute(ItemAttribute.Class, "sp-px-12 sp-auto");

                // ---------------------------------------------
                // Selector
                // ---------------------------------------------
                AdvObjectItem Selector = Footer.Items.Add("Selector", ComponentType.Lister);
                Selector.Items = new AdvObjectItems();
                Selector.Class.Append("sp-smart-menu");
                // The bracketed tokens in the Item template below name Rows columns. For example,
                // a row with BusinessName sales yields the link /user/business/sales/ under the
                // web app URL, and its logo and title come from the same row.
                Selector.Data = Rows;

                AdvObjectItem Item = Selector.Items.Add("Item", ComponentType.Box);
                Item.Items = new AdvObjectItems();
                Item.Class.Append("sp-smart-menu-item");
                Item.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                Item.AddAttribute(ItemAttribute.Container, HtmlDivisionType.DIV.ToString());

                AdvObjectItem Label = Item.Items.AddByDivision("Icon", ComponentType.Picture, "sp-smart-menu-detail");
                // BusinessLogo is read through image(...), while BusinessTitle is used as plain
                // text for both title and value.
                Label.Image = new AdvObjectImage("[image(BusinessLogo)]");
                Label.Title = new AdvObjectPart("[BusinessTitle]");
                Label.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                Label.AddAttribute(ItemAttribute.Type, Ultra_Type.Picture.ToString());
                Label.Class.Append("sp-icon-xlarge");

                AdvObjectItem Label2 = Item.Items.AddByDivision("Label", ComponentType.Label, "sp-smart-menu-detail");
                Label2.Title = new AdvObjectPart("[BusinessTitle]");
                Label2.Value = new ActionResult("[BusinessTitle]");
                Label2.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                Label2.AddAttribute(ItemAttribute.Type, Ultra_Type.Picture.ToString());

                RunOption.Page.Header.SetTitle(User.Title(Titles.Application));
                RunOption.Page.Header.Url = BaseUrl;

                // Export is set just before compiling, so the menu page is drawn with that theme
                // type whatever was set earlier.
                RunOption.ThemesType = ThemesType.Export;

                // Compilation runs inside both using blocks, so Rows and the item tree are still
                // undisposed while the page is built. Both are disposed as the method returns.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }
}
