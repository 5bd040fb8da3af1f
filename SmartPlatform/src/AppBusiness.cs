/*
 * Serves the business selection page for signed-in users, and switches the active business when
 * the request names one. Draw derives an action type from the request against BaseUrl. If a
 * business matches it, User.SetBusiness makes it active and the request goes on to a redirect
 * target or to the default app page. Otherwise the user's businesses become an AdvData table. That
 * table feeds either a designer page chosen by the user's group or a built-in menu of icons and
 * labels compiled from an element tree. Users without a positive UserId are sent to the web app
 * root.
 */
using System;
using System.Drawing;
using System.Linq;

using Microsoft.Extensions.Primitives;


internal static class AppBusiness
    {
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        // A UserId above zero marks a signed-in user; every other value takes the redirect branch
        // at the end.
        if (User.UserId > 0)
            {
            //Start
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl).ToLower();
            if (string.IsNullOrEmpty(ActionType) == false)
                {
                Business objBusiness = User.Businesses(RunOption)[ActionType];
                // An unknown key is not an error here: control falls through to the selection list
                // below, just as it does for an empty action type.
                if (objBusiness != null)
                    {
                        ActionMessage objActionMessage;
                    // On failure objActionMessage carries the message and note shown in the
                    // warning page instead of switching.
                    if (User.SetBusiness(RunOption, User.UserId, User.ParentId, objBusiness.BusinessId, out objActionMessage))
                        {
                        // A non-empty redirect value is run as the next action with the same
                        // details, so one request both switches business and opens that target.
                        if (BaseDetail.IsNullOrEmpty("redirect") == false)
                            {
                            return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                            }
                        else
                            {
                            return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
                            }
                        }
                    else
                        {
                        // The warning page carries a single Back button pointing at the business
                        // selection path, and the toolbar is disposed once the page result is
                        // built.
                        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                            pageLinks.Items = new AdvObjectItems();
                            AdvObjectItem item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            item.Action = new ActionResult("/user/business/");
                            item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            item.Image = new AdvObjectImage("Back.png");

                            return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png",  Titles.SelectBusiness, objActionMessage.Message, Suggestions.RestartApplication, objActionMessage.Note.ToString(), "", pageLinks, BaseDetail);
                            }
                        }
                    }
                }


            // Each business becomes one row, and the table is disposed after whichever page below
            // has consumed it.
            using (AdvData Data = User.Businesses(RunOption).ToData(User, RunOption))
                {
                // Admins get one extra row with BusinessId 0 and name Setting; its menu link ends
                // in /user/business/Setting/, which comes back to this handler as the key
                // "setting" and goes through the lookup above.
                if (User.IsAdminGroup == true)
                    {
                    AdvDataRow dataRow = new AdvDataRow();
                    dataRow.Add("BusinessId", 0);
                    dataRow.Add("BusinessName", "Setting");
                    dataRow.Add("BusinessTitle", User.Title(Titles.Setting));
                    dataRow.Add("BusinessLogo", User.GetIcon(RunOption, "/object/setting.png"));
                    Data.Table.Add(dataRow);
                    }



                AdvGroup objAdvGroup = User.GetGroup(RunOption);
                // A group-level designer page replaces the built-in layout only when it is
                // configured, non-empty and accepted by CheckObject; if any of these checks fails,
                // the built-in menu is built instead.
                if (objAdvGroup != null && objAdvGroup.Default != null && string.IsNullOrEmpty(objAdvGroup.Default.DefaultAppBusinessPage) == false && Application.CheckObject(User, RunOption, objAdvGroup.Default.DefaultAppBusinessPage) == true)
                    {
                    using (ActionResult object_DesignResult = Application.OpenObject(User, RunOption, objAdvGroup.Default.DefaultAppBusinessPage, false, BaseDetail))
                        {
                        if (object_DesignResult.ResultType == ResultType.Success)
                            {

                            RunOption.Page.Header.SetTitle(User.Title(Titles.SelectBusiness));
                            RunOption.Page.Header.Url = BaseUrl;

                            using (Ultra objUltra = new Ultra(object_DesignResult.ToString()))
                                {
                                return objUltra.ParserHtml(User, RunOption, Data, BaseDetail);
                                }
                            }
                        else
                            {
                            // A designer object that passed the checks but does not open
                            // successfully ends in an error note rather than falling back to the
                            // built-in menu.
                            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.SelectBusiness, Messages.ErrorInParser, Suggestions.CallWithSupport, "", "");
                            }
                        }
                    }
                else
                    {
                    using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
                        {
                        pageItem.Items = new AdvObjectItems();

                        // sp-r is applied on every built-in page, and sp-rtl is added only for
                        // right-to-left languages, before the background class.
                        pageItem.Class.Append("sp-r");
                        if (User.Language.IsRightToLeft == true)
                            {
                            pageItem.Class.Append("sp-rtl");
                            }

                        pageItem.Class.Append("sp-background");

                        AdvObjectItem banner = pageItem.Items.Add("Banner", ComponentType.Banner);
                        banner.Items = new AdvObjectItems();
                        // The banner spans 12 columns, split between the profile and the clock at
                        // 6 each (6 + 6 = 12).
                        banner.AddAttribute(ItemAttribute.ColCount, "12");
                        banner.AddAttribute(ItemAttribute.ClassContainer, "sp-py-12 sp-bg-context");


                        //Profile
                        AdvObjectItem item = banner.Items.Add("Profile", SystemElementType.Profile);
                        item.AddAttribute(ItemAttribute.ColCount, "6");

                        //Clock
                        AdvObjectItem item1 = banner.Items.Add("Clock",ComponentType.Clock);
                        item1.AddAttribute(ItemAttribute.ColCount, "6");

                        AdvObjectItem footer = pageItem.Items.Add("Footer", ComponentType.Banner);
                        footer.Items = new AdvObjectItems();
                        footer.AddAttribute(ItemAttribute.ColCount, "12");
                        footer.AddAttribute(ItemAttribute.ClassContainer, "sp-px-12 sp-auto");

                        //Businesses
                        AdvObjectItem section = footer.Items.Add("Selector", ComponentType.Section);
                        section.Items = new AdvObjectItems();
                        section.Class.Append("sp-smart-menu");
                        // The section is bound to the business table, and the bracketed names in
                        // the Item below (BusinessName, BusinessTitle, BusinessLogo) are the same
                        // columns the rows carry; for example, the admin row supplies Setting and
                        // a link ending in /user/business/Setting/.
                        section.Data = Data;

                        //Business
                        AdvObjectItem item2 = section.Items.Add("Item", ComponentType.Division);
                        item2.Items = new AdvObjectItems();
                        item2.Class.Append("sp-smart-menu-item");
                        // The tile, its icon and its label all link back to this handler with the
                        // row's BusinessName, which becomes the lookup key on the next request.
                        item2.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                        item2.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                        //Icon
                        AdvObjectItem item2_Image = item2.Items.AddByDivision("Icon",ComponentType.Icon, "sp-smart-menu-detail");
                        item2_Image.Image = new AdvObjectImage("[image(BusinessLogo)]");
                        item2_Image.Title = new AdvObjectPart("[BusinessTitle]");
                        item2_Image.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                        item2_Image.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                        item2_Image.Class.Append("sp-icon-xlarge");

                        //Label
                        AdvObjectItem item2_Title = item2.Items.AddByDivision("Label",ComponentType.Label, "sp-smart-menu-detail");
                        item2_Title.Title = new AdvObjectPart("[BusinessTitle]");
                        item2_Title.Value = new ActionResult("[BusinessTitle]");
                        item2_Title.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/business/[BusinessName]/");
                        item2_Title.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());


                        RunOption.Page.Header.SetTitle(User.Title(Titles.SelectBusiness));
                        RunOption.Page.Header.Url = BaseUrl;
                        // PlatformThemes is set only for the built-in layout; the designer-page
                        // branch leaves the theme as it was.
                        RunOption.ThemesType = ThemesType.PlatformThemes;

                        return ElementCompiler.Compile(User, RunOption, pageItem, RunOption.DrawOption, null, BaseDetail);
                        }
                    }
                }
            }
        else
            {
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Application.DefaultWebAppUrl, BaseDetail);
            }
        }

    //Variable
    static string BaseUrl = Application.DefaultWebAppUrl + "/user/business/";
    }
