/*
 * Lets a signed-in user pick which of their businesses to work in, with Initial registering Draw
 * as the handler for the business URL. Draw serves two cases from one address. When the segment
 * after /business/ names one of the user's businesses, it calls SetBusiness and then goes to a
 * redirect target or the default page; if the switch fails, it shows a warning with a Back button.
 * Otherwise it lists the user's businesses. The list comes either from a configured start page,
 * compiled as a template over the business rows, or from a built-in page whose menu repeats per
 * row and links back to /business/{name}/.
 */
using System;
using System.Linq;



public static class AccountBusiness
{
    /// <summary>
    /// Serves as the registered URL in Initial, the prefix GetActionType strips to find the
    /// business name, the search form target and the base of every menu link; the warning's Back
    /// button builds the same value itself instead of reading this field.
    /// </summary>
    private static String BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/business/");
    /// <summary>
    /// Registers the business selector as a hidden, high-security platform action at the business
    /// URL.
    /// </summary>
    public static void Initial()
    {
        // Add returns the registered action, so its title is set on that result in the same
        // statement.
        Application.Add("Platform.Business", "Business", AccountBusiness.Draw,
            new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Platform, ActionType.Hidden },
            SecurityType.High, ThemesType.PlatformThemes, AccountBusiness.BaseUrl, "Business.png").ActTitle = new AdvObjectPart("language.Business");
    }

    /// <summary>
    /// Every path returns a finished result: a redirect for a failed user check, the page after a
    /// successful switch, a warning when switching fails, a custom start page or a parser note, or
    /// the built-in selector page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Users who fail CheckUser are redirected to the admin URL before any business lookup.
        if (!User.CheckUser())
        {
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Application.DefaultAdminUrl, BaseDetail);
        }
        // Lower-cased so it matches the business collection key regardless of URL case.
        String BussineName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), AccountBusiness.BaseUrl).ToLower();
        // A bare /business/ request yields an empty name and goes straight to the selection list.
        if (!String.IsNullOrEmpty(BussineName))
        {
            // A name that matches no business of the user falls through to the selection page
            // rather than erroring.
            Business Busine = User.Businesses(RunOption)[BussineName];
            if (Busine != null)
            {
                // On failure, Message carries the text and the note that the warning below shows.
                if (User.SetBusiness(RunOption, User.UserId, User.ParentId, Busine.BusinessId, out ActionMessage Message))
                {
                    // After switching business the user goes to the "redirect" target when one is
                    // given, else to their default page.
                    if (!BaseDetail.IsNullOrEmpty("redirect"))
                    {
                        // The target action receives the same BaseDetail, so the request's other
                        // parameters pass through unchanged.
                        return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                    }
                    else
                    {
                        return UserHandler.DefaultPage(User, RunOption, BaseDetail);
                    }

                }
                else
                {
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Button3 = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back leads to the bare business URL, which shows the selection list
                        // again.
                        Button3.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/business/"));
                        Button3.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Button3.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // The warning reuses the business URL and Back icon and suggests
                        // restarting the application.
                        return UltraPage.ShowWarning(User, RunOption, AccountBusiness.BaseUrl, "Back.png", Titles.SelectBusiness,Message.Message, new Enum[] { Suggestions.RestartApplication }, Message.Note.ToString(), "", PageLinks, BaseDetail);
                    }
                }
            }
        }

        // The business rows feed both the custom template and the built-in menu; every return
        // below happens inside this using, so the data is still open while it is compiled.
        using (AdvData Data = User.Businesses(RunOption).ToData(User, RunOption))
        {
            String HeaderItem = "";

            // GetStart may return null, which leaves HeaderItem empty and selects the built-in
            // page.
            BaseStart Start = User.GetStart(RunOption);
            // A start business page is used only when that object exists; if it fails to open, a
            // parser error note is shown instead of the built-in page.
            if (Start != null && Application.CheckObject(User, RunOption, Start.StartBusinessPage))
            {
                HeaderItem = Start.StartBusinessPage;
            }
            if (!String.IsNullOrEmpty(HeaderItem))
            {
                using (ActionResult Custom = Application.OpenObject(User, RunOption, HeaderItem, false, BaseDetail.GetList()))
                {
                    if (Custom.ResultType == ResultType.Success)
                    {
                        RunOption.Page.Header.SetTitle(User.Title(Titles.SelectBusiness));
                        RunOption.Page.Header.Url = AccountBusiness.BaseUrl;
                        // The opened object's text is parsed as a template over the business rows;
                        // the header is set first because this path returns before the built-in
                        // header code runs.
                        using (Ultra Parser = new Ultra(Custom.ToString(), null, 1, 1))
                        {
                            return Parser.Compile(User, RunOption, Data, null, BaseDetail.GetList());
                        }
                    }
                    // Reached when the start object opens with any result other than Success.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.SelectBusiness, Messages.ErrorInParser, new Enum[] { Suggestions.CallWithSupport });
                }
            }
           

            // Built-in page: a cover banner, an admin-only header, then the business menu, in the
            // order their items are added to Page.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-r");
                if (User.Language.IsRightToLeft)
                {
                    Page.Class.Append("sp-rtl");
                }
                AdvObjectItem Division = Page.Items.Add("Cover", ComponentType.Division, HtmlDivisionType.NoContainer);
                Division.Items = new AdvObjectItems();
                Division.Class.Append("sp-c-12");
                Division.Class.Append("sp-py-12");
                Division.Style = new HtmlStyle("background:url('/themes/base/images/cover.png');");

                AdvObjectItem Banner = Division.Items.Add("Banner", ComponentType.Banner, HtmlBannerType.NoContainer);
                Banner.Items = new AdvObjectItems();
                // The banner's 12 columns are split between the profile and the clock, 6 each.
                Banner.AddAttribute(ItemAttribute.ColCount, "12");

                #region Profile
                AdvObjectItem Profile = Banner.Items.Add("Profile", SystemElementType.Profile, HtmlProfileType.WithInPicture);
                Profile.AddAttribute(ItemAttribute.ColCount, "6");
                #endregion

                #region Clock
                AdvObjectItem Clock = Banner.Items.Add("Clock", ComponentType.Clock);
                Clock.AddAttribute(ItemAttribute.ColCount, "6");
                #endregion

                #region Search
                // Only admin-group users get the settings link and search form in the header.
                if (User.IsAdminGroup)
                {
                    #region Header
                    // Added to Page after Cover, so for admins it appears between the cover and
                    // the business menu.
                    AdvObjectItem DivHeader = Page.Items.Add("Advance", ComponentType.Division, HtmlDivisionType.NoContainer);
                    DivHeader.Items = new AdvObjectItems();
                    DivHeader.Class.Append("sp-header");
                    AdvObjectItem DivWrapper = DivHeader.Items.Add("Wrapper", ComponentType.Division, HtmlDivisionType.NoContainer);
                    DivWrapper.Items = new AdvObjectItems();
                    DivWrapper.Class.Append("sp-wrapper");
                    AdvObjectItem DivR = DivWrapper.Items.Add("Division", ComponentType.Division, HtmlDivisionType.NoContainer);
                    DivR.Items = new AdvObjectItems();
                    DivR.Class.Append("sp-r");

                    AdvObjectItem DivButtons = DivR.Items.AddByDivision("Buttons", ComponentType.Division, "sp-c-6");
                    DivButtons.Items = new AdvObjectItems();
                    AdvObjectItem DefaultPage = DivButtons.Items.AddByDivision("setting", ComponentType.Icon, "sp-c-6");
                    DefaultPage.AddAttribute(ItemAttribute.Type, HtmlIconType.IconLabel);
                    DefaultPage.Title = new AdvObjectPart(User.Title(Titles.Setting));
                    DefaultPage.Value = new ActionResult(User.Title(Titles.Setting));
                    DefaultPage.Action = User.CreateUrl(RunOption, "/admin/business/");
                    DefaultPage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/setting.png"));

                    AdvObjectItem DivSearch = DivR.Items.AddByDivision("Search", ComponentType.Division, "sp-c-6");
                    DivSearch.Items = new AdvObjectItems();
                    AdvObjectItem MyForm = DivSearch.Items.Add("HeaderForm", ComponentType.Form);
                    MyForm.Items = new AdvObjectItems();
                    // The search form submits back to this same selection URL.
                    MyForm.Action = new ActionResult(AccountBusiness.BaseUrl);
                    MyForm.Class.Append("sp-f-simple");

                    AdvObjectItem MySearch = MyForm.Items.Add("Text", ComponentType.SearchBox);
                    MySearch.Title = new AdvObjectPart(User.Title(Titles.Text));
                    MySearch.Action = new ActionResult("/");
                    #endregion
                }
                #endregion

                #region menu
                AdvObjectItem Footer = Page.Items.Add("Footer", ComponentType.Banner);
                Footer.Items = new AdvObjectItems();
                Footer.AddAttribute(ItemAttribute.ColCount, "12");
                Footer.AddAttribute(ItemAttribute.ClassContainer, "sp-px-12 sp-auto");

                AdvObjectItem DivMenu = Footer.Items.Add("Selector", ComponentType.Section);
                DivMenu.Items = new AdvObjectItems();
                DivMenu.Class.Append("sp-smart-menu");
                // The menu item below is repeated per business row, filling [BusinessName],
                // [BusinessTitle] and the logo.
                DivMenu.Data = Data;

                AdvObjectItem Menu = DivMenu.Items.Add("Item", ComponentType.Division);
                Menu.Items = new AdvObjectItems();
                Menu.Class.Append("sp-smart-menu-item");
                // Choosing an item requests /business/{name}/, which switches to that business at
                // the top of Draw.
                Menu.Action = User.CreateUrl(RunOption, AccountBusiness.BaseUrl, "/[BusinessName]/");
                Menu.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                AdvObjectItem DivIcon = Menu.Items.AddByDivision("Icon", ComponentType.Icon, "sp-smart-menu-detail");
                DivIcon.Image = new AdvObjectImage("[image(BusinessLogo)]");
                DivIcon.Title = new AdvObjectPart("[BusinessTitle]");
                // The icon, the label and the item itself all carry the same per-business link, so
                // clicking any of them switches business.
                DivIcon.Action = User.CreateUrl(RunOption, AccountBusiness.BaseUrl, "/[BusinessName]/");
                DivIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                DivIcon.Class.Append("sp-icon-xlarge");

                AdvObjectItem DivLabel = Menu.Items.AddByDivision("Label", ComponentType.Label, "sp-smart-menu-detail");
                DivLabel.Title = new AdvObjectPart("[BusinessTitle]");
                DivLabel.Value = new ActionResult("[BusinessTitle]");
                DivLabel.Action = User.CreateUrl(RunOption, AccountBusiness.BaseUrl, "/[BusinessName]/");
                DivLabel.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                #endregion
                // Header values and the theme are set just before compiling; the theme matches the
                // PlatformThemes given at registration.
                RunOption.Page.Header.SetTitle(User.Title(Titles.SelectBusiness));
                RunOption.Page.Header.Url = AccountBusiness.BaseUrl;
                RunOption.Page.Header.Image = User.GetIcon(RunOption, "/object/program.png");
                RunOption.Page.Header.Description = User.Title(Titles.SelectBusiness);
                RunOption.Page.Header.Keywords = User.Title(Titles.SelectBusiness);
                RunOption.ThemesType = ThemesType.PlatformThemes;
                // Business rows reach the menu through DivMenu.Data, not through this call.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }
}
