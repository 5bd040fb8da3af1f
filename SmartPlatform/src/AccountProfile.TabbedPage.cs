/*
 * Builds the signed-in user's profile pages and saves profile changes. Draw sends anonymous users
 * to the login action, dispatches the info, save and other actions, and otherwise draws a tabbed
 * page whose Profile tab reuses the read-only summary that the info action returns. SaveProfile
 * has two modes: a Profile value stores the chosen picture, and otherwise the zone, calendar,
 * country, currency, language and schema fields present are written to the Users table and applied
 * to the in-memory user. OtherProfile draws grids of pictures whose links carry the Profile value
 * that SaveProfile reads.
 */
using System;
using System.Collections.Generic;

internal static class AccountProfile
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A UserId of zero or less means no signed-in user, so the request is handed to the login
        // action with the same parameters.
        if (User.UserId <= 0L)
        {
            return Application.Run(User, RunOption, "login", BaseDetail);
        }
        else
        {
            ActionResult PageContent;
            // A null action falls to the default case through the ?? below. The info, save and
            // other cases return their own result, so only the default case reaches the toolbar
            // and page frame after the switch.
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/user/profile/");
            switch (ActionType ?? "")
            {
                case "info":
                    {
                        return ShowProfile(User, RunOption, BaseDetail);
                    }

                case "save":
                    {
                        return SaveProfile(User, RunOption, BaseDetail);
                    }

                case "other":
                    {
                        return OtherProfile(User, RunOption, BaseDetail);
                    }

                default:
                    {
                        PageContent = new ActionResult(ResultType.OK);
                        // The page is a division without its own container and holds the tab list
                        // and the action layout.
                        using (AdvObjectItem page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
                        {
                            {
                                {
                                    var withBlock = page;
                                    withBlock.Items = new AdvObjectItems();
                                    {
                                        // Tabs appear in the order they are added: Profile, Icon,
                                        // Confirm, Email, Setting.
                                        var withBlock1 = withBlock.Items.Add("TabList", ComponentType.TabList);
                                        withBlock1.Items = new AdvObjectItems();
                                        {
                                            var withBlock2 = withBlock1.Items.Add("TabProfile", ComponentType.Tab);
                                            withBlock2.Title = new AdvObjectPart(User.Title(Titles.Profile));
                                            // ShowProfile is compiled here, so the tab's content
                                            // is ready HTML rather than child items.
                                            withBlock2.Value = ShowProfile(User, RunOption, BaseDetail);
                                        }

                                        var withBlock3 = withBlock1.Items.Add("TabIcon", ComponentType.Tab);
                                        withBlock3.Title = new AdvObjectPart(User.Title(Titles.Icon));
                                        withBlock3.Items = new AdvObjectItems();

                                        {
                                            // This layout is a sibling of the tab list, placed
                                            // after it in the page's items, rather than part of
                                            // the Icon tab.
                                            var withBlock4 = withBlock.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                                            withBlock4.Items = new AdvObjectItems();
                                            {
                                                var withBlock5 = withBlock4.Items.Add("Title", ComponentType.Label);
                                                withBlock5.Title = new AdvObjectPart(User.Title(Titles.Actions));
                                                withBlock5.Value = new ActionResult("program Setting List");
                                            }
                                        }

                                        {
                                            // The Icon tab's buttons are link icons to the user's
                                            // note, offer, favorite, message and debug pages; the
                                            // favorite link uses the Blog title.
                                            var withBlock6 = withBlock3.Items.Add("Buttons", ComponentType.Buttons);
                                            withBlock6.Items = new AdvObjectItems();
                                            {
                                                var withBlock7 = withBlock6.Items.Add("Note", SystemElementType.LinkIcon);
                                                withBlock7.Action = new ActionResult("/user/note/");
                                                withBlock7.Title = new AdvObjectPart(User.Title(Titles.Note));
                                                withBlock7.Image = new AdvObjectImage("Note.png");
                                            }

                                            {
                                                var withBlock8 = withBlock6.Items.Add("offer", SystemElementType.LinkIcon);
                                                withBlock8.Action = new ActionResult("/user/offer/");
                                                withBlock8.Title = new AdvObjectPart(User.Title(Titles.Offer));
                                                withBlock8.Image = new AdvObjectImage("Offer.png");
                                            }

                                            {
                                                var withBlock9 = withBlock6.Items.Add("favorite", SystemElementType.LinkIcon);
                                                withBlock9.Action = new ActionResult("/user/favorite/");
                                                withBlock9.Title = new AdvObjectPart(User.Title(Titles.Blog));
                                                withBlock9.Image = new AdvObjectImage("favorite.png");
                                            }

                                            {
                                                var withBlock10 = withBlock6.Items.Add("Message", SystemElementType.LinkIcon);
                                                withBlock10.Action = new ActionResult("/user/Message/");
                                                withBlock10.Title = new AdvObjectPart(User.Title(Titles.Message));
                                                withBlock10.Image = new AdvObjectImage("Message.png");
                                            }

                                            {
                                                var withBlock11 = withBlock6.Items.Add("Debug", SystemElementType.LinkIcon);
                                                withBlock11.Action = new ActionResult("/user/Debug/");
                                                withBlock11.Title = new AdvObjectPart(User.Title(Titles.Debug));
                                                withBlock11.Image = new AdvObjectImage("Debug.png");
                                            }
                                        }

                                        {
                                            // The Confirm tab shows three checkboxes for the
                                            // account, email and mobile confirmations.
                                            var withBlock12 = withBlock1.Items.Add("TabConfirm", ComponentType.Tab);
                                            withBlock12.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                                            withBlock12.Items = new AdvObjectItems();
                                            withBlock12.Items.Add("UserConfirm", ComponentType.CheckBox).Title = new AdvObjectPart(User.Title(Titles.Confirm));
                                            withBlock12.Items.Add("UserConfirmEmail", ComponentType.CheckBox).Title = new AdvObjectPart(User.Title(Titles.ConfirmEmail));
                                            withBlock12.Items.Add("UserConfirmMobile", ComponentType.CheckBox).Title = new AdvObjectPart(User.Title(Titles.ConfirmMobile));
                                        }

                                        {
                                            var withBlock13 = withBlock1.Items.Add("TabEmail", ComponentType.Tab);
                                            withBlock13.Title = new AdvObjectPart(User.Title(Titles.Email));
                                        }

                                        {
                                            var withBlock14 = withBlock1.Items.Add("TabSetting", ComponentType.Tab);
                                            withBlock14.Title = new AdvObjectPart(User.Title(Titles.Setting));
                                            withBlock14.Items = new AdvObjectItems();
                                        }

                                        // The whole page, including the tabs and the layout, is
                                        // compiled once here into PageContent.
                                        PageContent.Append(ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList()));
                                    }
                                }
                            }
                        }

                        break;
                    }
            }

            // Unlike the note and offer pages, Back goes to /admin/application/, and the URL is
            // built through User.CreateUrl rather than a plain ActionResult.
            using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                toolbar.Items = new AdvObjectItems();
                {
                    var withBlock15 = toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    withBlock15.Action = User.CreateUrl(RunOption, "/admin/application/");
                    withBlock15.Title = new AdvObjectPart(User.Title(Titles.Back));
                    withBlock15.Image = User.CreateIcon(RunOption, "/object/back.png");
                }

                // ThemesType is set to AdminThemes only after the page content was compiled above.
                RunOption.ThemesType = ThemesType.AdminThemes;
                return UltraPage.ShowPage(User, RunOption, "/user/profile/", User.Title(Titles.UserProfile), PageContent, "ManageUser", "", "", "", toolbar, BaseDetail);
            }
        }
    }

    public static ActionResult ShowProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The page has no frame of its own; the caller decides whether it stands alone or sits
        // inside a tab.
        using (AdvObjectItem form = new AdvObjectItem("Page", ComponentType.Page))
        {
            {
                var withBlock = form;
                withBlock.Items = new AdvObjectItems();
                withBlock.Class.Append("sp-p-flat");
                {
                    var withBlock1 = withBlock.Items.Add("Business", ComponentType.Label);
                    withBlock1.Title = new AdvObjectPart(User.Title(Titles.Business));
                    // The current business comes from User.Business, while the optional list below
                    // comes from User.Businesses.
                    withBlock1.Value = new ActionResult(User.Business(RunOption).BusinessTitle);
                    // With more than one business, a section lists them, with one [BusinessTitle]
                    // label per row of the business data.
                    if (User.Businesses(RunOption).Count > 1)
                    {
                        var withBlock2 = withBlock.Items.Add("Businesses", ComponentType.Section);
                        withBlock2.Data = User.Businesses(RunOption).ToData(User, RunOption);
                        withBlock2.Items = new AdvObjectItems();
                        withBlock2.Items.Add("BusinessTitle", ComponentType.Label).Title = new AdvObjectPart("[BusinessTitle]");
                    }
                }

                {
                    var withBlock3 = withBlock.Items.Add("Program", ComponentType.Label);
                    withBlock3.Title = new AdvObjectPart(User.Title(Titles.Program));
                    // The program title is passed through the user's language before it is
                    // displayed.
                    withBlock3.Value = new ActionResult(User.Language.GetString(User.Program(RunOption).ProgramTitle));
                    // This check counts businesses, as above, so the program list appears exactly
                    // when the business list does.
                    if (User.Businesses(RunOption).Count > 1)
                    {
                        var withBlock4 = withBlock.Items.Add("Programs", ComponentType.Section);
                        withBlock4.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible);
                        withBlock4.Items = new AdvObjectItems();
                        withBlock4.Items.Add("ProgramTitle", ComponentType.Label).Title = new AdvObjectPart("[ProgramTitle]");
                    }
                }

                {
                    var withBlock5 = withBlock.Items.Add("Group", ComponentType.Label);
                    withBlock5.Title = new AdvObjectPart(User.Title(Titles.Group));
                    withBlock5.Value = new ActionResult(User.GetGroup(RunOption).GroupTitle);
                    // Groups are listed only when the user has more than one group.
                    if (User.Groups(RunOption).Count > 1)
                    {
                        var withBlock6 = withBlock.Items.Add("Groups", ComponentType.Section);
                        withBlock6.Data = User.Groups(RunOption).ToData(User, RunOption, 0, true);
                        withBlock6.Items = new AdvObjectItems();
                        withBlock6.Items.Add("GroupTitle", ComponentType.Label).Title = new AdvObjectPart("[GroupTitle]");
                    }
                }

                {
                    var withBlock7 = withBlock.Items.Add("Zone", ComponentType.Label);
                    withBlock7.Title = new AdvObjectPart(User.Title(Titles.Zone));
                    // Zone, country and currency show their display names; these are among the
                    // values SaveProfile can change.
                    withBlock7.Value = new ActionResult(User.Zone.DisplayName);
                }

                {
                    var withBlock8 = withBlock.Items.Add("Country", ComponentType.Label);
                    withBlock8.Title = new AdvObjectPart(User.Title(Titles.Country));
                    withBlock8.Value = new ActionResult(User.Country.DisplayName);
                }

                {
                    var withBlock9 = withBlock.Items.Add("Currency", ComponentType.Label);
                    withBlock9.Title = new AdvObjectPart(User.Title(Titles.Currency));
                    withBlock9.Value = new ActionResult(User.Currency.DisplayName);
                }

                {
                    var withBlock10 = withBlock.Items.Add("CalendarType", ComponentType.Label);
                    withBlock10.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
                    // The calendar is shown as the ToString text of the user's calendar type.
                    withBlock10.Value = new ActionResult(User.CalendarType(RunOption).ToString());
                }

                {
                    var withBlock11 = withBlock.Items.Add("Language", ComponentType.Label);
                    withBlock11.Title = new AdvObjectPart(User.Title(Titles.Language));
                    withBlock11.Value = new ActionResult(User.Language.LanguageTitle);
                }

                return ElementCompiler.Compile(User, RunOption, form, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    public static ActionResult SaveProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        {
            // Both modes read the request parameters, through withBlock and through BaseDetail,
            // which are the same object.
            var withBlock = BaseDetail;
            // A non-empty Profile value selects the picture mode. Any other request is treated as
            // a settings save, even if it carries no settings.
            if (!withBlock.IsNullOrEmpty("Profile"))
            {
                using (var values = new JsonArray())
                {
                    {
                        var withBlock1 = values;
                        // UserId is the key column named in ProUpdate below, and UserImg receives
                        // the Profile string exactly as sent.
                        withBlock1.Add("UserId", User.UserId.ToString(), FieldType.NVarChar);
                        withBlock1.Add("UserImg", BaseDetail["Profile"].ToString());
                    }

                    SqlResult saveResult;
                    using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                        saveResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "Users", values, "UserId");
                    // The profile page is redrawn by script after the update.
                    return JavaScript.ShowPage("/user/profile/");
                }
            }
            else
            {
                using (var UserList = new JsonArray())
                {
                    {
                        var withBlock2 = UserList;
                        // UserId always goes in first, so Count > 1 further down means at least
                        // one setting was added.
                        withBlock2.Add("UserId", User.UserId.ToString(), FieldType.Int);
                        int Zone;
                        // Each setting is written only when it is present and parses as an int; a
                        // missing or non-numeric value, such as UserZone=abc, is skipped without
                        // error. The in-memory user is updated at the same moment, before the
                        // database update runs, so it holds the new value even if that update
                        // fails.
                        if (withBlock["UserZone"] is object && int.TryParse(BaseDetail["UserZone"].ToString(), out Zone))
                        {
                            withBlock2.Add("UserZone", Zone, FieldType.Int);
                            User.SetZone(RunOption, Zone);
                        }

                        int CalendarType;
                        if (withBlock["UserCalendarType"] is object && int.TryParse(BaseDetail["UserCalendarType"].ToString(), out CalendarType))
                        {
                            withBlock2.Add("UserCalendarType", CalendarType, FieldType.Int);
                            // The calendar is set from the raw string through
                            // Application.GetCalendarType, while the column gets the parsed int.
                            User.SetCalendar(Application.GetCalendarType(BaseDetail["UserCalendarType"].ToString()));
                        }

                        int Country;
                        if (withBlock["UserCountry"] is object && int.TryParse(BaseDetail["UserCountry"].ToString(), out Country))
                        {
                            withBlock2.Add("UserCountry", Country, FieldType.Int);
                            // Country and currency follow the same present-and-numeric rule as
                            // zone.
                            User.SetCountry(RunOption, Country);
                        }

                        int Currency;
                        if (withBlock["UserCurrency"] is object && int.TryParse(BaseDetail["UserCurrency"].ToString(), out Currency))
                        {
                            withBlock2.Add("UserCurrency", Currency, FieldType.Int);
                            User.SetCurrency(RunOption, Currency);
                        }

                        ActionResult Script;
                        // Script starts as a plain Result200 result and becomes a page reload when
                        // the language or schema is changed.
                        Script = new ActionResult(ResultType.Result200);
                        int Language;
                        if (withBlock["UserLanguage"] is object && int.TryParse(BaseDetail["UserLanguage"].ToString(), out Language))
                        {
                            withBlock2.Add("UserLanguage", Language, FieldType.Int);
                            // The language id is looked up in Application.Languages before it is
                            // applied.
                            User.SetLanguage(RunOption, Application.Languages.GetById(Language));
                            Script = JavaScript.Reload();
                        }

                        if (withBlock["UserSchema"] is object)
                        {
                            // UserSchema is stored as sent, without parsing, in a Memo column.
                            withBlock2.Add("UserSchema", BaseDetail["UserSchema"].ToString(), FieldType.Memo);
                            Script = JavaScript.Reload();
                        }

                        SqlResult saveResult = new SqlResult();
                        // If only UserId was added, as with a request carrying no recognised
                        // settings, no update runs and saveResult keeps the freshly constructed
                        // SqlResult.
                        if (withBlock2.Count > 1)
                        {
                            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                                saveResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "Users", withBlock2, "UserId");
                        }

                        // Only ResultType.OK counts as success. The reply is the notice, then the
                        // success message text, then Script.
                        if (saveResult.ResultType == ResultType.OK)
                        {
                            return JavaScript.ShowNotice(LogType.LogSuccess, User.Title(Titles.Result), User.Message(Messages.SuccessSave)).Append(User.Message(Messages.SuccessSave)).Append(Script);
                        }
                        else
                        {
                            // Any other result becomes a danger notice built from saveResult.
                            return JavaScript.ShowNotice(User, RunOption, LogType.Danger, Titles.Error, saveResult);
                        }
                    }
                }
            }
        }
    }

    public static ActionResult OtherProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            {
                var withBlock = Page;
                withBlock.Items = new AdvObjectItems();
                {
                    var withBlock1 = withBlock.Items.Add("Base", ComponentType.Portlet);
                    withBlock1.Items = new AdvObjectItems();
                    {
                        // The Base portlet holds profile01 to profile04 (i runs from 1 to 4), then
                        // an Other picture. ToString("00") pads the number, so 3 gives 03.
                        for (int i = 1; i < 5; i++)
                        {
                            // User.GetIcon turns the relative path into the icon path that is both
                            // shown and sent as Profile.
                            var img = User.GetIcon(RunOption, "/profile/" + i.ToString("00") + ".png");
                            var withBlock2 = withBlock1.Items.Add("profile" + i.ToString("00"), ComponentType.Picture);
                            withBlock2.Image = new AdvObjectImage(img);
                            // Each picture links to the save path with its icon path as Profile,
                            // the value that SaveProfile's picture mode stores in UserImg.
                            withBlock2.Action = new ActionResult("/User/Profile/Save/?Profile=" + img);
                        }
                    }

                    {
                        // Other.png is added after the numbered pictures and saves the same way.
                        var img = User.GetIcon(RunOption, "/profile/Other.png");
                        var withBlock3 = withBlock1.Items.Add("Other", ComponentType.Picture);
                        withBlock3.Image = new AdvObjectImage(img);
                        withBlock3.Action = new ActionResult("/User/Profile/Save/?Profile=" + img);
                    }
                }

                {
                    var withBlock4 = withBlock.Items.Add("Sample", ComponentType.Portlet);
                    withBlock4.Items = new AdvObjectItems();
                    // The Sample portlet lists Profile01.png to Profile49.png under the item names
                    // profile01 to profile49. These names repeat those in Base, but each portlet
                    // has its own item collection.
                    for (int i = 1; i < 50; i++)
                    {
                        var img = User.GetIcon(RunOption, "/profile/Profile" + i.ToString("00") + ".png");
                        var withBlock5 = withBlock4.Items.Add("profile" + i.ToString("00"), ComponentType.Picture);
                        withBlock5.Image = new AdvObjectImage(img);
                        withBlock5.Action = new ActionResult("/User/Profile/Save/?Profile=" + img);
                    }
                }

                // Here the panel is compiled as a ShowPage argument after ThemesType is set, and
                // no toolbar is passed.
                RunOption.ThemesType = ThemesType.AdminThemes;
                return UltraPage.ShowPage(User, RunOption, "/user/profile/other/", User.Title(Titles.UserProfile), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "ManageUser", "", "", null, BaseDetail);
            }
        }
    }
}
