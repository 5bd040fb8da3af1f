/*
 * Resolves a named option for the current user and request into an ActionResult that carries a
 * string. GetBaseOption switches on the option name. Read-only names return a user, page, browser
 * or language value as text. The set* names first pick a value from ActionDetail and expand nested
 * shortcodes with ShortCodes.Compile, then call a User setter. Names not in the switch fall back
 * to program settings, then user settings, then a per-user cache of the UsersInfo row that is
 * filled on the first miss. ShowHelpOption backs the "help" name.
 */
using SmartFramework;
namespace SmartPlatform
{
    public static  class ShortUserOption
    {
        public static BaseOnShort ShowMenu;
        /// <summary>
        /// OptionName is matched exactly against the case labels, so letter case matters: "Host"
        /// matches no label and falls through to the settings lookup in default. DataRow and
        /// BaseDetail are only passed on to ShortCodes.Compile and, for "lastlogin", to
        /// UserHandler. Results come in three kinds: a success that holds text, an error with the
        /// ErrorNotEnoughParam message from the set* names, or an error with an empty message.
        /// </summary>
        public static ActionResult GetBaseOption(AdvUser User, RunOption RunOption, string OptionName, Parameters ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // These temporaries are shared by several cases; each case that uses tmpStr sets it to
            // empty first, so no value carries over between calls.
            string tmpStr;
            int tmpInt;
            Business tmpBusiness;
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
                    return new ActionResult(User.Language.LanguageTitle);
                case "langname":
                case "languagename":
                    return new ActionResult(User.Language.LanguageName);
                case "langcode":
                case "languagecode":
                    return new ActionResult(User.Language.LanguageCode);
                case "userid":
                    return new ActionResult(User.UserId.ToString());
                case "mobile":
                case "ismobile":
                    return new ActionResult(RunOption.Page.Browser.IsMobile().ToString());
                case "zoneid":
                    return new ActionResult(User.Zone.Id.ToString());
                case "langid":
                case "languageid":
                    return new ActionResult(User.Language.LanguageId.ToString());
                case "themes":
                    return new ActionResult(User.Themes(RunOption, RunOption.ThemesType));
                case "parentid":
                    return new ActionResult(User.ParentId.ToString());
                case "username":
                    return new ActionResult(User.UserName);
                case "weblogid":
                    return new ActionResult(User.WebLogId.ToString());
                case "ip":
                    return new ActionResult(User.IpAddress(RunOption));
                case "issecure":
                    return new ActionResult(User.IsSecure.ToString());
                case "zonecode":
                    return new ActionResult(User.Zone.IsoName);
                case "currency":
                    return new ActionResult(User.Currency.DisplayName);
                case "parentname":
                    return new ActionResult(User.ParentName);
                case "isadmin":
                    return new ActionResult(User.IsAdminGroup.ToString());
                case "captcha":
                    return new ActionResult("**Security Error**");
                case "userimage":
                case "userimg":
                    return new ActionResult(User.GetUserImage(RunOption));
                case "human":
                case "ishuman":
                    return new ActionResult(RunOption.Page.Browser.IsHuman.ToString());
                case "setcountry":
                    // For the value, a "country" key wins, then "CountryId". Without either, the
                    // first parameter is used, whatever its key.
                    tmpStr = string.Empty;
                    // ActionDetail is read both by key and by position, so a single unnamed
                    // parameter still works. With {CountryId:"5", country:"7"} the result is "7".
                    // With only {x:"3"} it is "3".
                    if (ActionDetail["CountryId"] != null)
                        tmpStr = ActionDetail["CountryId"].ToString();
                    if (ActionDetail["country"] != null)
                        tmpStr = ActionDetail["country"].ToString();
                    else if (ActionDetail["CountryId"] == null && ActionDetail.Count > 0)
                        tmpStr = ActionDetail[0].ToString();
                    // Both brackets only have to appear somewhere in the value, in any order. A
                    // value such as "[countryid]" is compiled first, and its output is what gets
                    // parsed below.
                    if (tmpStr.Contains('[') && tmpStr.Contains(']'))
                        tmpStr = ShortCodes.Compile(User, RunOption, tmpStr, DataRow, BaseDetail);

                    // A value that is not an integer, such as "abc", fails TryParse. It gets the
                    // same ErrorNotEnoughParam error as a missing value; the setter is never
                    // called.
                    if (!string.IsNullOrEmpty(tmpStr))
                        if (int.TryParse(tmpStr, out tmpInt))
                            return new ActionResult(User.SetCountry(RunOption, tmpInt).ToString());
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
                case "country":
                    return new ActionResult(User.Country.DisplayName);
                case "countryid":
                    return new ActionResult(User.Country.Id.ToString());
                case "countrycode":
                    return new ActionResult(User.Country.IsoName);
                case "setzone":
                    // The value is chosen in the same order as setcountry: "zone", then "ZoneId",
                    // otherwise the first parameter.
                    tmpStr = string.Empty;
                    // The ZoneId/zone choice works the same way as setcountry. Only the key names
                    // and the setter differ.
                    if (ActionDetail["ZoneId"] != null)
                        tmpStr = ActionDetail["ZoneId"].ToString();
                    if (ActionDetail["zone"] != null)
                        tmpStr = ActionDetail["zone"].ToString();
                    else if (ActionDetail["ZoneId"] == null && ActionDetail.Count > 0)
                        tmpStr = ActionDetail[0].ToString();
                    if (tmpStr.Contains('[') && tmpStr.Contains(']'))
                        tmpStr = ShortCodes.Compile(User, RunOption, tmpStr, DataRow, BaseDetail);

                    // An empty value or one that is not an integer leads to ErrorNotEnoughParam,
                    // as in setcountry.
                    if (!string.IsNullOrEmpty(tmpStr))
                        if (int.TryParse(tmpStr, out tmpInt))
                            return new ActionResult(User.SetZone(RunOption, tmpInt).ToString());
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
                case "setcurrency":
                    // The value is chosen in the same order as setcountry: "currency", then
                    // "CurrencyId", otherwise the first parameter.
                    tmpStr = string.Empty;
                    // CurrencyId is read first so that the "currency" key below can overwrite it.
                    if (ActionDetail["CurrencyId"] != null)
                        tmpStr = ActionDetail["CurrencyId"].ToString();
                    if (ActionDetail["currency"] != null)
                        tmpStr = ActionDetail["currency"].ToString();
                    else if (ActionDetail["CurrencyId"] == null && ActionDetail.Count > 0)
                        tmpStr = ActionDetail[0].ToString();
                    if (tmpStr.Contains('[') && tmpStr.Contains(']'))
                        tmpStr = ShortCodes.Compile(User, RunOption, tmpStr, DataRow, BaseDetail);

                    // On success the result text is whatever SetCurrency returns, turned into a
                    // string.
                    if (!string.IsNullOrEmpty(tmpStr))
                        if (int.TryParse(tmpStr, out tmpInt))
                            return new ActionResult(User.SetCurrency(RunOption, tmpInt).ToString());
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
                case "isadministrator":
                    return new ActionResult(User.IsAdministrator.ToString());
                case "isselectprogram":
                    // Members of the admin group get the literal "true" without a program lookup.
                    // Other users get bool.ToString, which is "True" or "False". For example, a
                    // user with exactly one program gets "False". Callers that compare this text
                    // must allow for both spellings.
                    if (User.IsAdminGroup)
                        return new ActionResult("true");
                    else
                        return new ActionResult((User.Programs(RunOption).Count > 1).ToString());
                case "isselectbusiness":
                    // Same rule as isselectprogram, counting businesses instead: two or more
                    // businesses give "True".
                    if (User.IsAdminGroup)
                        return new ActionResult("true");
                    else
                        return new ActionResult((User.Businesses(RunOption).Count > 1).ToString());
                case "isselectusergroup":
                    return new ActionResult(Application.IsSelectUserGroup.ToString());
                case "servicelogid":
                    return new ActionResult(User.ServiceLogId.ToString());
                case "currencyid":
                    return new ActionResult(User.Currency.Id.ToString());
                case "currencycode":
                    return new ActionResult(User.Currency.IsoName);
                case "calendartype":
                    return new ActionResult(User.CalendarType(RunOption).ToString());
                case "setcalendartype":
                    // Unlike the other set* cases there is only one named key here. The first
                    // parameter is used only when "CalendarType" is absent.
                    tmpStr = string.Empty;
                    if (ActionDetail["CalendarType"] != null)
                        tmpStr = ActionDetail["CalendarType"].ToString();
                    else if (ActionDetail.Count > 0)
                        tmpStr = ActionDetail[0].ToString();
                    // The value is not parsed as an integer. Any non-empty text, compiled if it
                    // has brackets, goes to Application.GetCalendarType, and the result of
                    // SetCalendar is returned.
                    if (tmpStr.Contains('[') && tmpStr.Contains(']'))
                        tmpStr = ShortCodes.Compile(User, RunOption, tmpStr, DataRow, BaseDetail);
                    if (!string.IsNullOrEmpty(tmpStr))
                        return new ActionResult(User.SetCalendar(Application.GetCalendarType(tmpStr)).ToString());
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
                case "lastlogin":
                    return new ActionResult(UserHandler.GetLastLogin(User, RunOption, BaseDetail));
                case "programid":
                    return new ActionResult(User.Program(RunOption).ProgramId.ToString());
                case "programname":
                    return new ActionResult(User.Program(RunOption).ProgramName);
                case "programtitle":
                    return new ActionResult(User.Language.GetString(User.Program(RunOption).ProgramTitle));
                case "businessid":
                    return new ActionResult(User.BusinessId.ToString());
                case "business":
                case "businesstitle":
                    // A user with no current business gets a successful empty string, not an
                    // error.
                    tmpBusiness = User.Business(RunOption);
                    if (tmpBusiness != null)
                        return new ActionResult(tmpBusiness.BusinessTitle);
                    else
                        return new ActionResult(string.Empty);
                case "setlanguage":
                    // Here "languageId" takes precedence over "language", and the first parameter
                    // is used only when both are absent.
                    tmpStr = string.Empty;
                    // The assignment order is the reverse of setcountry. "language" is set first
                    // so that "languageId" can overwrite it.
                    if (ActionDetail["language"] != null)
                        tmpStr = ActionDetail["language"].ToString();
                    if (ActionDetail["languageId"] != null)
                        tmpStr = ActionDetail["languageId"].ToString();
                    else if (ActionDetail["language"] == null && ActionDetail.Count > 0)
                        tmpStr = ActionDetail[0].ToString();
                    if (tmpStr.Contains('[') && tmpStr.Contains(']'))
                        tmpStr = ShortCodes.Compile(User, RunOption, tmpStr, DataRow, BaseDetail);

                    // The language value goes to SetLanguage as a string, with no numeric check.
                    // Any non-empty text is accepted here.
                    if (!string.IsNullOrEmpty(tmpStr))
                        return new ActionResult(User.SetLanguage(RunOption, tmpStr).ToString());
                    return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEnoughParam));
                case "righttoleft":
                case "isrighttoleft":
                    return new ActionResult(User.Language.IsRightToLeft.ToString());
                case "directory":
                    return new ActionResult(User.Directory(RunOption));
                case "crawler":
                    return new ActionResult(RunOption.Page.Browser.IsCrawler.ToString());
                case "issearchengine":
                    return new ActionResult(RunOption.Page.Browser.IsSearchEngine.ToString());
                case "captchadate":
                    return new ActionResult("**Security Error**");
                default:
                    // Lookup order for names not in the switch: a setting scoped to the current
                    // program, then a user-wide setting, then a column of the user's UsersInfo
                    // row. The first hit wins, so a program setting hides a user setting that has
                    // the same name.
                    var tmpProgram = User.Program(RunOption);
                    if (tmpProgram != null && User.HasSettings(tmpProgram.ProgramId, OptionName))
                        return new ActionResult(User.GetSettings(tmpProgram.ProgramId, OptionName));
                    if (User.HasSettings(OptionName))
                        return new ActionResult(User.GetSettings(OptionName));
                    // The UsersInfo fallback is tried only for a logged-in user who has a current
                    // business. Otherwise the name goes straight to the generic error below.
                    if (User.CheckLogin(RunOption) == true && User.Business(RunOption) != null)
                    {
                        // TempOptions caches the UsersInfo row on the user. Once it is set, a
                        // missing name returns the error without querying again. After the cached
                        // row is first set, later calls with any option name reuse it.
                        if (User.TempOptions != null)
                        { 
                            if (User.TempOptions[OptionName] != null)
                                return new ActionResult(User.TempOptions[OptionName].ToString());
                        }
                        else
                        {
                            // This branch runs only while TempOptions is still null. It reads at
                            // most one non-deleted UsersInfo row for the user through the
                            // business's query object. The sqlOption and the result reader are
                            // both disposed when the block ends.
                            using (var sqlOption = new SqlOption(SqlSource.Platform))
                            {
                                using (var tmpData = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select top 1 * From UsersInfo where (UserId=" + User.UserId + ")and(deleted=0)"))
                                {
                                    // The cache is set before the name is checked. A first lookup
                                    // for a name that is not a column still fills TempOptions, and
                                    // later calls read from it.
                                    User.TempOptions = tmpData.ToDetailByRead();
                                    if (User.TempOptions[OptionName] != null)
                                        return new ActionResult(User.TempOptions[OptionName].ToString());
                                }
                            }
                        }
                    }
                    // Every path in default that finds no value comes here and ends in the generic
                    // error after the switch.
                    break;
            }
            // This error has an empty message. Callers can tell an unknown or unset option apart
            // from the set* failures, which carry ErrorNotEnoughParam.
            return new ActionResult(ResultType.Error, string.Empty);
        }
        private static ActionResult ShowHelpOption()
        {
            // The result is marked as Html and holds four option names, appended in a fixed order.
            ActionResult tmpAction = new ActionResult(ResultType.Html);
            tmpAction.Append("menu");
            tmpAction.Append("group");
            tmpAction.Append("notification");
            tmpAction.Append("offer");
            return tmpAction;
        }

    }
}
