/*
 * Resolves a named short code to a FunctionResult for the current user. GetOption sends four names
 * (menu, group, notification, offer) to delegates stored in static properties, but only for a
 * logged-in user. Every other case goes to GetBaseOption. GetBaseOption maps fixed names to user,
 * session, browser and locale values, and handles setter codes that read an argument from
 * ActionDetail. Names it does not know are looked up in program settings, then in the
 * business-program initials, then in the user's own record, which is cached in User.TempOptions.
 * The static delegates are shared by every caller.
 */
using System;
using System.Data;
using System.Text;

using SmartPlatform;

/// <summary>
/// هسته مدیریت کد کوتاه رویداد ها
/// </summary>
public static class ShortCodeUser
{
  /// <summary>
  /// کد منو
  /// </summary>
  public static BaseOnShort ShowMenu { get; set; }

  /// <summary>
  /// کد گروه
  /// </summary>
  public static BaseOnShort ShowGroup { get; set; }

  /// <summary>
  /// کد اظلاع رسانی
  /// </summary>
  public static BaseOnShort ShowNotification { get; set; }

  /// <summary>
  /// کد پیشنهادات
  /// </summary>
  public static BaseOnShort ShowOffer { get; set; }

  /// <summary>
  /// مدیریت کد های پایگاه
  /// </summary>
  /// <param name="User">کاربر جاری</param>
  /// <param name="RunOption">تنظیمات اجرایی جاری</param>
  /// <param name="UserInfo">اطلاعات کاربر سطح بالا</param>
  /// <param name="OptionName">نام کد</param>
  /// <param name="ActionDetail">جزئیات دریافت کد</param>
  /// <param name="DataRow">جزئیات پایگاه داده کد</param>
  /// <param name="BaseDetail">جزئیات مادر کد</param>
  /// <returns></returns>
  public static FunctionResult GetOption(AdvUser User, RunOption RunOption, UserInfo UserInfo, string OptionName, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
  {
    // CheckLogin gives a bool, and only the true case is handled here, so an anonymous user's
    // request always drops through to GetBaseOption below.
    switch (User.CheckLogin(RunOption))
    {
      case true:
        // ToLower makes the names case-insensitive ("Menu" matches "menu"). OptionName must not be
        // null, since calling ToLower on null throws.
        switch (OptionName.ToLower())
        {
          case "menu":
            // When the delegate is not set, the error message is returned and GetBaseOption is not
            // tried. The delegate receives ActionDetail and DataRow but neither UserInfo nor
            // BaseDetail.
            return (ShowMenu == null) ? new FunctionResult(User.Message(Messages.ErrorNotSetCode)) : ShowMenu(User, RunOption, OptionName, DataRow, ActionDetail);
          case "group":
            return (ShowGroup == null) ? new FunctionResult(User.Message(Messages.ErrorNotSetCode)) : ShowGroup(User, RunOption, OptionName, DataRow, ActionDetail);
          case "notification":
            return (ShowNotification == null) ? new FunctionResult(User.Message(Messages.ErrorNotSetCode)) : ShowNotification(User, RunOption, OptionName, DataRow, ActionDetail);
          case "offer":
            return (ShowOffer == null) ? new FunctionResult(User.Message(Messages.ErrorNotSetCode)) : ShowOffer(User, RunOption, OptionName, DataRow, ActionDetail);
        }
        // Names other than the four delegate codes break out here, so logged-in users still reach
        // the base codes.
        break;
    }
    // An anonymous "menu" request also ends here. GetBaseOption has no such case, so it goes on to
    // the settings and user-record lookups.
    return GetBaseOption(User, RunOption, UserInfo, OptionName, ActionDetail, DataRow, BaseDetail);
  }

  /// <summary>
  /// کدهای پایگاه
  /// </summary>
  /// <param name="User">کاربر جاری</param>
  /// <param name="RunOption">تنظیمات اجرایی جاری</param>
  /// <param name="UserInfo">اطلاعات کاربر سطح بالا</param>
  /// <param name="OptionName">نام کد</param>
  /// <param name="ActionDetail">جزئیات دریافت کد</param>
  /// <param name="DataRow">جزئیات پایگاه داده کد</param>
  /// <param name="BaseDetail">جزئیات مادر کد</param>
  /// <returns></returns>
  public static FunctionResult GetBaseOption(AdvUser User, RunOption RunOption, UserInfo UserInfo, string OptionName, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
  {
    // Each case in this switch returns. Only unmatched names reach the layered lookups after it.
    switch (OptionName.ToLower())
    {
      // The help text lists only the four delegate-backed names from GetOption, not the base names
      // handled here.
      case "help": return ShowHelpOption();
      case "parentname": return new FunctionResult(UserInfo.ParentName);
      case "parentid": return new FunctionResult(UserInfo.ParentId.ToString());
      case "username": return new FunctionResult(UserInfo.UserName);
      case "themes": return new FunctionResult(User.Themes(RunOption, RunOption.ThemesType));
      case "business":
      case "businesstitle":
        {
          // When there is no current business, the code yields an empty string rather than
          // failing.
          var CurrentBusiness = User.Business(RunOption);
          return (CurrentBusiness != null) ? new FunctionResult(CurrentBusiness.BusinessTitle) : new FunctionResult(string.Empty);
        }
      case "businessid": return new FunctionResult(UserInfo.BusinessId.ToString());
      case "userimg":
      case "userimage": return new FunctionResult(User.GetUserImage(RunOption));
      case "ip": return new FunctionResult(User.IpAddress(RunOption));
      case "mobile":
      // bool.ToString yields "True" or "False" here, while the neighbouring flags go through
      // Code.ToBoolean.
      case "ismobile": return new FunctionResult(RunOption.Page.Browser.IsMobile().ToString());
      case "crawler": return new FunctionResult(Code.ToBoolean(RunOption.Page.Browser.IsCrawler));
      case "issearchengine": return new FunctionResult(Code.ToBoolean(RunOption.Page.Browser.IsSearchEngine));
      case "issecure": return new FunctionResult(Code.ToBoolean(User.IsSecure));
      case "human":
      case "ishuman": return new FunctionResult(Code.ToBoolean(RunOption.Page.Browser.IsHuman));
      case "currency": return new FunctionResult(UserInfo.Currency.DisplayName);
      case "currencyid": return new FunctionResult(UserInfo.Currency.Id.ToString());
      case "currencycode": return new FunctionResult(UserInfo.Currency.IsoName);
      case "zone": return new FunctionResult(UserInfo.Zone.DisplayName);
      case "zoneid": return new FunctionResult(UserInfo.Zone.Id.ToString());
      case "zonecode": return new FunctionResult(UserInfo.Zone.IsoName);
      case "country": return new FunctionResult(User.Country.DisplayName);
      case "countryid": return new FunctionResult(User.Country.Id.ToString());
      case "countrycode": return new FunctionResult(User.Country.IsoName);
      case "lang":
      case "language": return new FunctionResult(User.Language.LanguageTitle);
      case "langname":
      case "languagename": return new FunctionResult(User.Language.LanguageName);
      case "langcode":
      case "languagecode": return new FunctionResult(User.Language.LanguageCode);
      case "langid":
      case "languageid": return new FunctionResult(User.Language.LanguageId.ToString());
      case "righttoleft":
      case "isrighttoleft": return new FunctionResult(Code.ToBoolean(User.Language.IsRightToLeft));
      case "useractive": return new FunctionResult(Code.ToBoolean(UserInfo.UserActive));
      case "active": return new FunctionResult(Code.ToBoolean(UserInfo.UserActive));
      case "isadmin": return new FunctionResult(Code.ToBoolean(User.IsAdminGroup));
      // Like the settings lookup further down, this and the other program codes check
      // User.Program for null and return an empty string when there is no current program.
      case "programid": return new FunctionResult(User.Program(RunOption)?.ProgramId.ToString() ?? string.Empty);
      case "userid": return new FunctionResult(UserInfo.UserId.ToString());
      case "captchadate":
      // Both captcha names return a fixed text and never a captcha value.
      case "captcha": return new FunctionResult("** Security Error **");
      case "weblogid": return new FunctionResult(User.WebLogId.ToString());
      case "isselectusergroup": return new FunctionResult(Code.ToBoolean(Application.IsSelectUserGroup));
      // Admins get the literal "true". Other users get "True" when they have more than one program
      // and "False" otherwise, for example "False" with exactly one program.
      case "isselectprogram": return User.IsAdminGroup ? new FunctionResult("true") : new FunctionResult((User.Programs(RunOption).Count > 1).ToString());
      case "isselectbusiness":
        {
          if (User.IsAdminGroup) return new FunctionResult("true");
          return new FunctionResult((User.Businesses(RunOption).Count > 1).ToString());
        }
      case "isadministrator": return new FunctionResult(Code.ToBoolean(User.IsAdministrator));
      case "url": return new FunctionResult(User.CreateUrl(RunOption, string.Empty));
      case "servicelogid": return new FunctionResult(User.ServiceLogId.ToString());
      case "programname": return new FunctionResult(User.Program(RunOption)?.ProgramName ?? string.Empty);
      // The property pattern binds the program only when it is non-null. Its title is then passed
      // through the user's language lookup.
      case "programtitle": return (User.Program(RunOption) is { } TitleProgram) ? new FunctionResult(User.Language.GetString(TitleProgram.ProgramTitle)) : new FunctionResult(string.Empty);
      case "directory": return new FunctionResult(User.Directory(RunOption));
      case "host": return new FunctionResult(RunOption.Page.Host.ToString());
      case "port": return new FunctionResult(RunOption.Page.Port.ToString());
      case "calendartype": return new FunctionResult(User.CalendarType(RunOption).ToString());
      // This is the only fixed code that hands BaseDetail on, here to UserHandler.GetLastLogin.
      case "lastlogin": return new FunctionResult(UserHandler.GetLastLogin(User, RunOption, BaseDetail));

      // The value comes from "zone" if present, then from "ZoneId", otherwise from the first list
      // entry.
      case "setzone":
        // Example: with ZoneId=5 and zone=8 both present, "5" is read first and then overwritten
        // by "8". With only one unnamed list entry "3", that entry is used.
        string sZone = "";
        if (ActionDetail["ZoneId"] != null)
          sZone = ActionDetail["ZoneId"].ToString();
        if (ActionDetail["zone"] != null)
          sZone = ActionDetail["zone"].ToString();
        else if (ActionDetail["ZoneId"] == null && ActionDetail.Count > 0)
          sZone = ActionDetail[0].ToString();
        // Text holding both '[' and ']' is first run through ShortCodes.Compile with the same row
        // and detail. The compiled text, not the raw argument, is what gets parsed below.
        if (sZone.Contains('[') && sZone.Contains(']'))
          sZone = ShortCodes.Compile(User, RunOption, sZone, DataRow, BaseDetail);
        // Example: "12" parses, and the text of SetZone's result is returned. An empty or
        // non-numeric value such as "abc" returns BadParam with ErrorNotEnoughParam.
        if (!string.IsNullOrEmpty(sZone) && int.TryParse(sZone, out var zoneId))
          return new FunctionResult(User.SetZone(RunOption, zoneId).ToString());
        else
          return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));

      // Keys are read the same way as setzone: "country" wins, then "CountryId", otherwise the
      // first list entry.
      case "setcountry":
        string sCountry = "";
        if (ActionDetail["CountryId"] != null)
          sCountry = ActionDetail["CountryId"].ToString();
        if (ActionDetail["country"] != null)
          sCountry = ActionDetail["country"].ToString();
        else if (ActionDetail["CountryId"] == null && ActionDetail.Count > 0)
          sCountry = ActionDetail[0].ToString();
        if (sCountry.Contains('[') && sCountry.Contains(']'))
          sCountry = ShortCodes.Compile(User, RunOption, sCountry, DataRow, BaseDetail);
        // As with setzone, the setter's return value is returned as its ToString text.
        if (!string.IsNullOrEmpty(sCountry) && int.TryParse(sCountry, out var countryId))
          return new FunctionResult(User.SetCountry(RunOption, countryId).ToString());
        else
          return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));

      // Keys are read the same way as setzone: "currency" wins, then "CurrencyId", otherwise the
      // first list entry.
      case "setcurrency":
        string sCurrency = "";
        if (ActionDetail["CurrencyId"] != null)
          sCurrency = ActionDetail["CurrencyId"].ToString();
        if (ActionDetail["currency"] != null)
          sCurrency = ActionDetail["currency"].ToString();
        else if (ActionDetail["CurrencyId"] == null && ActionDetail.Count > 0)
          sCurrency = ActionDetail[0].ToString();
        if (sCurrency.Contains('[') && sCurrency.Contains(']'))
          sCurrency = ShortCodes.Compile(User, RunOption, sCurrency, DataRow, BaseDetail);
        if (!string.IsNullOrEmpty(sCurrency) && int.TryParse(sCurrency, out var currencyId))
          return new FunctionResult(User.SetCurrency(RunOption, currencyId).ToString());
        else
          return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));

      // The order here is the reverse of the other setters: "languageId" wins over "language",
      // and the first list entry is used when both are absent.
      case "setlanguage":
        string sLanguage = "";
        if (ActionDetail["language"] != null)
          sLanguage = ActionDetail["language"].ToString();
        if (ActionDetail["languageId"] != null)
          sLanguage = ActionDetail["languageId"].ToString();
        else if (ActionDetail["language"] == null && ActionDetail.Count > 0)
          sLanguage = ActionDetail[0].ToString();
        if (sLanguage.Contains('[') && sLanguage.Contains(']'))
          sLanguage = ShortCodes.Compile(User, RunOption, sLanguage, DataRow, BaseDetail);
        // Unlike the other setters, the result here goes through Code.ToBoolean.
        if (!string.IsNullOrEmpty(sLanguage) && int.TryParse(sLanguage, out var languageId))
          return new FunctionResult(Code.ToBoolean(User.SetLanguage(RunOption, languageId)));
        else
          return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));

      // This setter reads a single named key and skips the integer parse. Any non-empty text is
      // handed to Application.GetCalendarType.
      case "setcalendartype":
        string sCalendarType = "";
        if (ActionDetail["CalendarType"] != null)
          sCalendarType = ActionDetail["CalendarType"].ToString();
        else if (ActionDetail.Count > 0)
          sCalendarType = ActionDetail[0].ToString();
        if (sCalendarType.Contains('[') && sCalendarType.Contains(']'))
          sCalendarType = ShortCodes.Compile(User, RunOption, sCalendarType, DataRow, BaseDetail);
        // The compiled text is checked only for emptiness, so a value that compiles to "" still
        // gives BadParam.
        if (!string.IsNullOrEmpty(sCalendarType))
          return new FunctionResult(User.SetCalendar(Application.GetCalendarType(sCalendarType)).ToString());
        else
          return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
    }

    // جستجو در پایگاه
    var Business = User.Business(RunOption);
    // The lookups below run in a fixed order: program settings, then business-program initials,
    // then the user record. The first hit wins, so a program setting hides a user field with the
    // same name.
    var Program = User.Program(RunOption);

    // جستجو در تنظیمات برنامه
    if (Program != null)
    {
      // HasSettings is checked before GetSettings. With no current program, program id 0 is used
      // instead.
      if (User.HasSettings(Program.ProgramId, OptionName))
        return new FunctionResult(User.GetSettings(Program.ProgramId, OptionName));
    }
    else if (User.HasSettings(0, OptionName))
      return new FunctionResult(User.GetSettings(0, OptionName));

    // جستجو ویژگی های پایگاه - برنامه
    if (User.Initials != null && Business != null && Program != null)
    {
      // Initials are indexed by the business and program pair. A pair without an entry gives null
      // and is skipped.
      var Initial = User.Initials[Business.BusinessId, Program.ProgramId];
      if (Initial != null)
      {
        if (Initial[OptionName] != null)
          return new FunctionResult(Initial[OptionName]);
      }
    }

    // جستجو در کاربران پایگاه
    if (User.CheckLogin(RunOption) && User.Business(RunOption) != null)
    {
      // TempOptions acts as a per-user cache. Once it is set, this method never reloads it, so a
      // miss there goes straight to the final result.
      if (User.TempOptions != null)
      {
        if (User.TempOptions[OptionName] != null)
          return new FunctionResult(User.TempOptions[OptionName].ToString());
      }
      else
      {
        // The user table is disposed when this else block ends, after its detail has been read
        // into TempOptions.
        using var UsersTable = UserHandler.LoadById(User, RunOption, UserInfo.UserId);
        User.TempOptions = UsersTable.ToDetailByRead();
        if (User.TempOptions[OptionName] != null)
          return new FunctionResult(User.TempOptions[OptionName].ToString());
      }
    }
    // When no layer knows the name, the result is BadParam with empty text, unlike the setters,
    // which return a message.
    return new FunctionResult(ResultType.BadParam, string.Empty);
  }

  /// <summary>
  /// Builds the help result by appending each delegate code name in turn.
  /// </summary>
  private static FunctionResult ShowHelpOption()
  {
    var Res = new FunctionResult();
    Res.Append("menu");
    Res.Append("group");
    Res.Append("notification");
    Res.Append("offer");
    return Res;
  }
}
