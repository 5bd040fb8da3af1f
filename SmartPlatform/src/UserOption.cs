/*
 * Turns an option name into an ActionResult, mostly as text, taken from the current user, the page
 * request or the browser. GetOption sends four account views (menu, group, notification, offer) to
 * their own classes and passes every other name to GetBaseOption. GetBaseOption answers fixed
 * names directly and handles setters for zone, country, currency, language and calendar type,
 * whose argument comes from ActionDetail. A name it does not know is looked up in program
 * settings, then user settings, then the columns of the user's UsersInfo row, which is kept in
 * User.TempOptions after the first load. A name found nowhere ends in an error result with an
 * empty message.
 */
using System;
using System.Data;
using System.Web;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


/// <summary>
/// Holds no state of its own; the only cache it uses is TempOptions on the AdvUser passed in.
/// </summary>
static class UserOption
{
    /// <summary>
    /// The switch compares names exactly and case-sensitively, so "Menu" is not routed here and
    /// goes on to GetBaseOption and its settings lookups.
    /// </summary>
    public static ActionResult GetOption(AdvUser User, RunOption RunOption, string OptionName, DetailList ActionDetail, AdvDataRow DataRow, DetailList BaseDetail)
    {
        switch (OptionName)
        {
            case "menu":
                return AccountMenu.ShowMenu(User, RunOption, DataRow, ActionDetail);
            case "group":
                return AccountGroup.ShowGroups(User, RunOption, ActionDetail);
            case "notification":
                return AccountNotification.ShowNotification(User, RunOption, ActionDetail);
            case "offer":
                return AccountOffer.ShowOffer(User, RunOption, ActionDetail);
            default:
                return GetBaseOption(User, RunOption, OptionName, ActionDetail, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Public, so a caller can use it directly and skip the four account views. ActionDetail holds
    /// the setter arguments, while DataRow and BaseDetail are only passed on to ShortCodes.Compile
    /// and GetLastLogin.
    /// </summary>
    public static ActionResult GetBaseOption(AdvUser User, RunOption RunOption, string OptionName, DetailList ActionDetail, AdvDataRow DataRow, DetailList BaseDetail)
    {
        switch (OptionName)
        {
            case "help":
                return ShowHelpOption();
            case "host":
                return new ActionResult(RunOption.Page.Host.ToString());
            case "port":
                return new ActionResult(RunOption.Page.Port.ToString());
            case "zone":
                return new ActionResult(User.Zone.DisplayName);
            case "lang":
            case "language":
                return new ActionResult(User.Language.DisplayName);
            case "langname":
            case "languagename":
                return new ActionResult(User.Language.Name);
            case "langcode":
            case "languagecode":
                return new ActionResult(User.Language.IsoCode);
            case "userid":
                return new ActionResult(User.UserId.ToString());
            case "mobile":
            case "ismobile":
                return new ActionResult(RunOption.Page.Browser.IsMobile().ToString());
            case "zoneid":
                return new ActionResult(User.Zone.Id.ToString());
            case "langid":
            case "languageid":
                return new ActionResult(User.Language.LanguageCode.ToString());
            case "themes":
                // The theme list depends on RunOption.ThemesType as well as on the user.
                return new ActionResult(User.Themes(RunOption, RunOption.ThemesType));
            case "parentid":
                return new ActionResult(User.ParentId.ToString());
            case "username":
                return new ActionResult(User.UserName);
            case "weblogid":
                return new ActionResult(User.WebLogId.ToString());
            case "userimg":
            case "userimage":
                return new ActionResult(User.GetUserImage(RunOption));
            case "human":
            case "ishuman":
                return new ActionResult(RunOption.Page.Browser.IsHuman.ToString());
            case "crawler":
                return new ActionResult(RunOption.Page.Browser.IsCrawler.ToString());
            case "issecure":
                return new ActionResult(User.IsSecure.ToString());
            case "zonecode":
                return new ActionResult(User.Zone.IsoName);
            case "setzone":
                string ZoneString = string.Empty;
                // Gives the lowest-priority value. For example, with a single unnamed entry "7",
                // Count is 1 and none of the named keys match, so ZoneString becomes "7".
                if (ActionDetail["ZoneId"] != null) ZoneString = ActionDetail["ZoneId"].ToString();
                // A named "zone" entry overrides "ZoneId". When both are absent and the list is
                // not empty, the first entry is taken.
                if (ActionDetail["zone"] != null) ZoneString = ActionDetail["zone"].ToString();
                else if (ActionDetail["ZoneId"] == null && ActionDetail.Count > 0) ZoneString = ActionDetail[0].ToString();

                // Only a value that holds both '[' and ']' goes through ShortCodes.Compile. A
                // plain id reaches SetZone unchanged.
                if (ZoneString.Contains('[') && ZoneString.Contains(']')) ZoneString = ShortCodes.Compile(User, RunOption, ZoneString, DataRow, BaseDetail);
                // An empty string here means there were no usable entries, or that Compile
                // returned nothing. That gives an ErrorNotEnoughParam error; otherwise the text of
                // SetZone's return value is passed back.
                if (!string.IsNullOrEmpty(ZoneString)) return new ActionResult(User.SetZone(RunOption, ZoneString).ToString());
                else return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
            case "currency":
                return new ActionResult(User.Currency.DisplayName);
            case "currencyid":
                return new ActionResult(User.Currency.Id.ToString());
            case "currencycode":
                return new ActionResult(User.Currency.IsoName);
            case "business":
            case "businesstitle":
                // Business can be null, for example when no business is resolved for the user, and
                // then the result is an empty string rather than an error.
                Business Business = User.Business(RunOption);
                if (Business != null) return new ActionResult(Business.BusinessTitle);
                else return new ActionResult(string.Empty);
            case "businessid":
                return new ActionResult(User.BusinessId.ToString());

            case "parentname":
                return new ActionResult(User.ParentName);
            case "programid":
                // The null-conditional operator turns a missing program into an empty string. The
                // same applies to programtitle and programname.
                return new ActionResult(User.Program(RunOption)?.ProgramId.ToString() ?? string.Empty);
            case "programtitle":
                // The title goes through User.Language.GetString, so it comes back in the user's
                // current language.
                return new ActionResult(User.Program(RunOption) != null ? User.Language.GetString(User.Program(RunOption).ProgramTitle) : string.Empty);
            case "isadmin":
                return new ActionResult(User.IsAdminGroup.ToString());
            case "isadministrator":
                return new ActionResult(User.IsAdministrator.ToString());
            case "country":
                return new ActionResult(User.Country.DisplayName);
            case "setcountry":
                string CountryString = string.Empty;
                // Uses the same order as setzone: "country" beats "CountryId", and the first entry
                // is used only when neither key is present.
                if (ActionDetail["CountryId"] != null) CountryString = ActionDetail["CountryId"].ToString();
                if (ActionDetail["country"] != null) CountryString = ActionDetail["country"].ToString();
                else if (ActionDetail["CountryId"] == null && ActionDetail.Count > 0) CountryString = ActionDetail[0].ToString();

                if (CountryString.Contains('[') && CountryString.Contains(']')) CountryString = ShortCodes.Compile(User, RunOption, CountryString, DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(CountryString)) return new ActionResult(User.SetCountry(RunOption, CountryString).ToString());
                else return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
            case "countryid":
                return new ActionResult(User.Country.Id.ToString());
            case "directory":
                return new ActionResult(User.Directory(RunOption));
            case "lastlogin":
                return new ActionResult(UserControl.GetLastLogin(User, RunOption, BaseDetail));
            case "programname":
                return new ActionResult(User.Program(RunOption)?.ProgramName ?? string.Empty);
            case "countrycode":
                return new ActionResult(User.Country.IsoName);
            case "setcurrency":
                string CurrencyString = string.Empty;
                // Same rule for currency: "currency" beats "CurrencyId", and the first entry is
                // the fallback.
                if (ActionDetail["CurrencyId"] != null) CurrencyString = ActionDetail["CurrencyId"].ToString();
                if (ActionDetail["currency"] != null) CurrencyString = ActionDetail["currency"].ToString();
                else if (ActionDetail["CurrencyId"] == null && ActionDetail.Count > 0) CurrencyString = ActionDetail[0].ToString();

                if (CurrencyString.Contains('[') && CurrencyString.Contains(']')) CurrencyString = ShortCodes.Compile(User, RunOption, CurrencyString, DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(CurrencyString)) return new ActionResult(User.SetCurrency(RunOption, CurrencyString).ToString());
                else return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
            case "setlanguage":
                string LanguageString = string.Empty;
                // The order differs here: "languageId" overrides "language", and the first entry
                // is used only when both are absent. For example, {language:"en", languageId:"2"}
                // gives "2".
                if (ActionDetail["language"] != null) LanguageString = ActionDetail["language"].ToString();
                if (ActionDetail["languageId"] != null) LanguageString = ActionDetail["languageId"].ToString();
                else if (ActionDetail["language"] == null && ActionDetail.Count > 0) LanguageString = ActionDetail[0].ToString();

                if (LanguageString.Contains('[') && LanguageString.Contains(']')) LanguageString = ShortCodes.Compile(User, RunOption, LanguageString, DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(LanguageString)) return new ActionResult(User.SetLanguage(RunOption, LanguageString).ToString());
                else return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));

            case "ip":
                return new ActionResult(User.IpAddress(RunOption));
            case "isselectprogram":
                // Members of the admin group always get the literal lowercase "true" here, without
                // counting programs.
                if (User.IsAdminGroup) return new ActionResult("true");

                // Other users get bool.ToString output, "True" or "False". For example, two
                // programs give "True" and one gives "False". isselectbusiness below works the
                // same way.
                return new ActionResult((User.Programs(RunOption).Count > 1).ToString());
            case "isselectbusiness":
                if (User.IsAdminGroup) return new ActionResult("true");

                return new ActionResult((User.Businesses(RunOption).Count > 1).ToString());
            case "issearchengine":
                return new ActionResult(RunOption.Page.Browser.IsSearchEngine.ToString());
            case "isrighttoleft":
            case "righttoleft":
                return new ActionResult(User.Language.IsRightToLeft.ToString());
            case "isselectusergroup":
                return new ActionResult(Application.IsSelectUserGroup.ToString());
            case "calendartype":
                return new ActionResult(User.CalendarType.ToString());

            case "setcalendartype":
                string CalendarTypeString = string.Empty;
                // Only one named key is checked; any other first entry is used as the calendar
                // type.
                if (ActionDetail["CalendarType"] != null) CalendarTypeString = ActionDetail["CalendarType"].ToString();
                else if (ActionDetail.Count > 0) CalendarTypeString = ActionDetail[0].ToString();

                if (CalendarTypeString.Contains('[') && CalendarTypeString.Contains(']')) CalendarTypeString = ShortCodes.Compile(User, RunOption, CalendarTypeString, DataRow, BaseDetail);
                // Application.GetCalendarType turns the text into a calendar type before
                // SetCalendar is called.
                if (!string.IsNullOrEmpty(CalendarTypeString)) return new ActionResult(User.SetCalendar(Application.GetCalendarType(CalendarTypeString)).ToString());
                else return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
            case "captcha":
            case "captchadate":
                // Both captcha names return this fixed text and never a captcha value.
                return new ActionResult("**Security Error**");
            case "servicelogid":
                return new ActionResult(User.ServiceLogId.ToString());


        }

        // Settings are checked before stored user data. A setting scoped to the current program
        // wins over a user-wide setting with the same name.
        ProgramBase Program = User.Program(RunOption);
        if (Program != null && User.HasSettings(Program.ProgramId, OptionName))
            return new ActionResult(User.GetSettings(Program.ProgramId, OptionName)); 
        else if (User.HasSettings(OptionName))
            return new ActionResult(User.GetSettings(OptionName));

        //User
        if (User.CheckLogin(RunOption) && User.Business(RunOption) != null)
        {
            // When the row is already cached, the answer comes from it. A name missing from the
            // cached row falls through to the error result without querying again.
            if (User.TempOptions != null)
            {
                if (User.TempOptions[OptionName] != null)
                    return new ActionResult(User.TempOptions[OptionName].ToString());
            }
            else
            {
                // First load for this user object: reads at most one non-deleted UsersInfo row for
                // the numeric UserId and stores it in TempOptions, so later unknown names reuse
                // it. Then it returns the matching column if there is one.
                using (SqlOption SqlOption = new SqlOption())
                using (AdvData AdvData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * From UsersInfo where (UserId=" + User.UserId.ToString() + ")and(deleted=0)"))
                {
                    User.TempOptions = AdvData.ToRowDetail();
                    if (User.TempOptions[OptionName] != null)
                        return new ActionResult(User.TempOptions[OptionName].ToString());
                }
            }

        }



        // The empty message sets an unknown option apart from the ErrorNotEnoughParam errors that
        // the setters return.
        return new ActionResult(ResultType.Error, string.Empty);
    }

    /// <summary>
    /// Lists only the four names GetOption handles itself, not the names GetBaseOption answers.
    /// </summary>
    private static ActionResult ShowHelpOption()
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        Result.Append("menu");
        Result.Append("group");
        Result.Append("notification");
        Result.Append("offer");
        return Result;
    }
}
