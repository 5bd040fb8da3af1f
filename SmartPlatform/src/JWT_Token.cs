/*
 * Turns an AdvUser's session state into a signed HS256 JWT and rebuilds that state from such a
 * token. CreateToken writes one claim per field that differs from its default, named after a
 * TokenTypes member. ReadToken validates the token through TryValidateToken and gathers the claims
 * into locals. It then replays them onto the user through its setters in a fixed order, ending
 * every path in SetAttribute. CreateInitial and ReadInitial do the same for a separate token that
 * carries only the user's Initials as JSON. All four use one hard-coded issuer, also used as
 * audience, and one signing key, so tokens from one method validate in the others only while these
 * stay equal.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;

/// <summary>
/// Holds no fields; each call builds its own handler and options, so calls share no mutable state.
/// </summary>
public static class JWT_Token
{
    #region "Private"
    #region "Functions"
    /// <summary>
    /// Claim types are the enum member names, e.g. TokenTypes.SecurityCode becomes the claim type
    /// "SecurityCode".
    /// </summary>
    private static string TokenTypeToString(TokenTypes Type)
    {
        return Type.ToString();
    }
    /// <summary>
    /// Maps a claim type back to TokenTypes through Code.ToEnum, falling back to TokenTypes.None;
    /// ReadToken has no case for None, so such claims land in its default branch.
    /// </summary>
    private static TokenTypes StringToTokenType(string Type)
    {
        return Code.ToEnum(Type, TokenTypes.None);
    }
    /// <summary>
    /// Checks signature, issuer and audience against the same values CreateToken and CreateInitial
    /// sign with, and hands back the parsed token only when all of them pass.
    /// </summary>
    private static bool TryValidateToken(JwtSecurityTokenHandler Handler, string Token, out JwtSecurityToken Validated)
    {
        // Set first so callers see null on every failure path, including the exception path.
        Validated = null;
        JwtOptions o = new JwtOptions();
        o.issuer = "2af4ff57-4ca0-4b3a-804b-178ad27aaf88";
        o.key = "YOUR_JWT_SIGNING_KEY_PLACEHOLDER_32CHARS_MIN";
        // The issuer string is expected as both iss and aud because the create methods pass it in
        // both positions.
        TokenValidationParameters p = new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidIssuer = o.issuer,
            ValidateAudience = true,
            ValidAudience = o.issuer,
            // The token's 20 minutes are not checked: its cookie keeps 30 days and each answer
            // writes a new token (SetSession); the session's own SecurityCode is checked in ReadToken.
            ValidateLifetime = false,
            RequireSignedTokens = true,
            ValidateIssuerSigningKey = true,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(o.key))
        };
        // ValidateToken reports a bad signature, a wrong issuer or audience, or malformed input by
        // throwing; all of these become a false return instead of reaching the caller.
        try
        {
            Handler.ValidateToken(Token, p, out SecurityToken st);
            // The as cast yields null for a token that is not a JwtSecurityToken, which also
            // counts as failure.
            Validated = st as JwtSecurityToken;
            return Validated != null;
        }
        catch (Exception)
        {
            return false;
        }
    }
    #endregion "Functions"
    #endregion "Private"
    #region "Methods"
    /// <summary>
    /// Builds the session token claim by claim. Most claims are written only when the value differs
    /// from its default (-1, None, empty, or the business's own setting). ReadToken treats a
    /// missing claim as that default, so the token stays small without losing state.
    /// </summary>
    public static string CreateToken(AdvUser User, RunOption RunOption, PlatformType Platform, string SecurityCode)
    {
        JwtOptions o = new JwtOptions();
        o.issuer = "2af4ff57-4ca0-4b3a-804b-178ad27aaf88";
        o.key = "YOUR_JWT_SIGNING_KEY_PLACEHOLDER_32CHARS_MIN";
        List<Claim> claims = new List<Claim>();
        // The creation time stamp has no case in ReadToken and is passed on through its default
        // branch.
        claims.Add(new Claim(TokenTypeToString(TokenTypes.DateTime), DateTime.Now.ToString("yyyy-MM-ddThh-mm-ss")));
        if (User.PlatformType != PlatformType.None)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.Platform), ((int)User.PlatformType).ToString()));
        if (User.OperatingSystem != Smart.OperatingSystem.None)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.System), ((int)User.OperatingSystem).ToString()));
        // Whenever the security code is present it goes in; ReadToken hands it to SetSecurityCode
        // before any user id is applied.
        if (!string.IsNullOrEmpty(SecurityCode))
            claims.Add(new Claim(TokenTypeToString(TokenTypes.SecurityCode), SecurityCode));
        if (User.WebLogId != -1)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.WeblogId), User.WebLogId.ToString()));
        if (User.ServiceLogId != -1)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.ServiceLogId), User.ServiceLogId.ToString()));
        if (User.Blocked)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.Blocked), User.Blocked.ToString()));
        if (User.ShowLogin > 0)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.Login), User.ShowLogin.ToString()));
        // Identity claims are written only for a user that passes CheckUser. ReadToken restores
        // the login only when both UserId and ParentId come back, and both are written together
        // here.
        if (User.CheckUser())
        {
            claims.Add(new Claim(TokenTypeToString(TokenTypes.UserId), User.UserId.ToString()));
            claims.Add(new Claim(TokenTypeToString(TokenTypes.ParentId), User.ParentId.ToString()));
            if (User.UserClasses != null)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.ClassId), User.UserClasses.ApplicationClassId.ToString()));
            if (User.Status != UserStatus.None)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.UserStatus), ((int)User.Status).ToString()));
            if (!string.IsNullOrEmpty(User.UserName))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.UserName), User.UserName));
            if (!string.IsNullOrEmpty(User.LastName))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.UserTitle), User.LastName));
            if (!string.IsNullOrEmpty(User.Email))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.UserEmail), User.Email));
            if (!string.IsNullOrEmpty(User.ParentName))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.ParentName), User.ParentName));
            if (!string.IsNullOrEmpty(User.GetUserImage(RunOption)))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.UserImage), User.GetUserImage(RunOption)));
            if (User.TwoFactorEnabled)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.TwoFactorEnabled), User.TwoFactorEnabled.ToString()));
            if (!string.IsNullOrEmpty(User.UserThemes))
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Themes), User.UserThemes));
            // Business selection is stored only when the application does not fix a default
            // business. BusinessId is omitted when it equals Code.UserBusiness, which is also
            // ReadToken's starting value.
            if (!Application.FixDefaultBusiness)
            {
                if (User.IsSelectBusinesses)
                    claims.Add(new Claim(TokenTypeToString(TokenTypes.Businesses), User.Businesses(RunOption).ToList()));
                if (User.BusinessId != Code.UserBusiness)
                    claims.Add(new Claim(TokenTypeToString(TokenTypes.BusinessId), User.BusinessId.ToString()));
            }
            if (User.IsSelectPrograms)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Programs), User.Programs(RunOption).ToList()));
            // ProgramId and ProgramType travel as a pair and are omitted when the program is
            // Code.UserProgram, ReadToken's starting value. ProgramType has no case in ReadToken
            // and arrives through its default branch.
            if (User.ProgramId != Code.UserProgram)
            {
                claims.Add(new Claim(TokenTypeToString(TokenTypes.ProgramId), User.ProgramId.ToString()));
                claims.Add(new Claim(TokenTypeToString(TokenTypes.ProgramType), User.ProgramType));
            }
        }
        if (User.CheckLogin(RunOption))
        {
            if (User.IsSecure)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.IsSecure), User.IsSecure.ToString()));
        }
        // Locale claims are relative to the user's business. A user with currency id 3 under a
        // business with currency id 3 gets no Currency claim, so ReadToken keeps nCurrencyId at -1
        // and SetAttribute skips SetCurrency. Without a business none of these claims are written.
        Business Business = User.Business(RunOption);
        if (Business != null)
        {
            if (User.Country.Id != Business.Country.Id)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Country), User.Country.Id.ToString()));
            if (User.Zone.Id != Business.Zone.Id)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Zone), User.Zone.Id.ToString()));
            if (User.Currency.Id != Business.Currency.Id)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Currency), User.Currency.Id.ToString()));
            // A UserCalendar of 0 or less counts as unset and is never written.
            if (User.UserCalendar > 0 && User.UserCalendar != (int)Business.CalendarType)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Calendar), User.UserCalendar.ToString()));
            if (User.Language.LanguageId != Business.Language.LanguageId)
                claims.Add(new Claim(TokenTypeToString(TokenTypes.Language), User.Language.LanguageId.ToString()));
            BaseBegin Begin = User.Begin(RunOption);
            if (Begin != null)
            {
                // The comparison ignores case, and the lower-cased name is what gets stored. This
                // claim has the same Themes type as the one written from UserThemes above, so a
                // token can carry two; ReadToken keeps whichever it reads last, since each
                // overwrites strThemes.
                if (User.Themes(RunOption, ThemesType.UserThemes).ToLower() != Begin.BeginThemes.ToLower())
                    claims.Add(new Claim(TokenTypeToString(TokenTypes.Themes), User.Themes(RunOption, ThemesType.UserThemes).ToLower()));
            }
        }
        if (!string.IsNullOrEmpty(User.DefaultPage))
            claims.Add(new Claim(TokenTypeToString(TokenTypes.Url), User.DefaultPage));
        // Settings are serialized to JSON here and rebuilt by the UserSettings constructor in
        // ReadToken.
        if (User.Settings != null && User.Settings.Count > 0)
            claims.Add(new Claim(TokenTypeToString(TokenTypes.Settings), User.Settings.SaveToJson()));
        // Uses the same key and HS256 algorithm that TryValidateToken accepts; changing either
        // here alone makes every issued token fail validation.
        SigningCredentials credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(o.key)), "HS256");
        JwtSecurityToken token = new JwtSecurityToken(o.issuer, o.issuer, claims, expires: new DateTime?(DateTime.Now.AddMinutes(20.0)),
                              signingCredentials: credentials);
        return new JwtSecurityTokenHandler().WriteToken(token);
    }
    /// <summary>
    /// Applies the deferred locale and theme values on every exit path of ReadToken, so they take
    /// effect even when restoring the login fails. A value of -1 or an empty theme means the claim
    /// was absent, and the user's current value stays. Returns Message untouched.
    /// </summary>
    private static ActionMessage SetAttribute(AdvUser User, RunOption RunOption, ActionMessage Message, int CountryId, int ZoneId, int CurrencyId, int LanguageId, string UserThemes)
    {
        if (CountryId != -1)
            User.SetCountry(RunOption, CountryId);
        if (ZoneId != -1)
            User.SetZone(RunOption, ZoneId);
        if (CurrencyId != -1)
            User.SetCurrency(RunOption, CurrencyId);
        if (LanguageId != -1)
            User.SetLanguage(RunOption, LanguageId);
        if (!string.IsNullOrEmpty(UserThemes))
            User.UserThemes = UserThemes;
        return Message;
    }
    /// <summary>
    /// Restores a user from a session token. Returns ConnectionError with ErrorInDecodeData when
    /// the token cannot be read or fails validation; otherwise it always returns a message routed
    /// through SetAttribute.
    /// </summary>
    public static ActionMessage ReadToken(AdvUser User, RunOption RunOption, string Token, PlatformType PlatformType)
    {
        JwtSecurityTokenHandler tokenS = new JwtSecurityTokenHandler();
        // CanReadToken screens out text that is not shaped like a JWT before the costlier
        // validation runs.
        if (tokenS.CanReadToken(Token) && TryValidateToken(tokenS, Token, out JwtSecurityToken validatedToken))
        {
            JwtSecurityToken token = validatedToken;
            IEnumerable<Claim> claims = token.Claims;
            // These sentinels match what CreateToken omits: -1 for ids and locale values,
            // Code.UserBusiness and Code.UserProgram for business and program. An absent claim
            // therefore leaves the default in place.
            int nUserId = -1;
            int nParentId = -1;
            string strParentName = "";
            string strThemes = "";
            string strBusinesss = "";
            int nBusinessId = Code.UserBusiness;
            string strPregrams = "";
            int nProgramId = Code.UserProgram;
            int nCountryId = -1;
            int nZoneId = -1;
            int nCurrencyId = -1;
            int nLanguageId = -1;
            // jUserImage collects the UserImage claim plus every claim without a dedicated case,
            // and the whole set is passed to SetUser; it is disposed when the method returns.
            using (JsonList jUserImage = new JsonArray())
            {
                string strSecurityCode = string.Empty;
                // The claims are copied into an array before the loop, and claims with an empty
                // value are skipped altogether.
                foreach (Claim c in new List<Claim>(claims).ToArray())
                {
                    if (!string.IsNullOrEmpty(c.Value))
                    {
                        // The claim type is lower-cased before the lookup.
                        TokenTypes Type = StringToTokenType(c.Type.ToLower());
                        switch (Type)
                        {
                            // Registered JWT claims carry no user state and are dropped.
                            case TokenTypes.jti:
                            case TokenTypes.exp:
                            case TokenTypes.iss:
                            case TokenTypes.aud:
                                break;
                            case TokenTypes.SecurityCode:
                                strSecurityCode = c.Value;
                                break;
                            case TokenTypes.Platform:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        User.PlatformType = Code.ToEnum<PlatformType>(n, global::Smart.PlatformType.Web);
                                    break;
                                }
                            case TokenTypes.System:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        User.OperatingSystem = Code.ToEnum<Smart.OperatingSystem>(n, Smart.OperatingSystem.Web);
                                    break;
                                }
                            case TokenTypes.WeblogId:
                                {
                                    if (long.TryParse(c.Value, out long n))
                                        User.WebLogId = n;
                                    break;
                                }
                            case TokenTypes.ServiceLogId:
                                {
                                    if (long.TryParse(c.Value, out long n))
                                        User.ServiceLogId = n;
                                    break;
                                }
                            case TokenTypes.Blocked:
                                {
                                    User.Blocked = Code.CheckBoolean(c.Value);
                                    break;
                                }
                            case TokenTypes.Login:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        User.ShowLogin = n;
                                    break;
                                }
                            case TokenTypes.TwoFactorEnabled:
                                {
                                    User.TwoFactorEnabled = Code.CheckBoolean(c.Value);
                                    break;
                                }
                            // UserId and ParentId are only collected here; they are applied after
                            // the loop by SetUser, SetBusiness and SetProgram.
                            case TokenTypes.UserId:
                                int.TryParse(c.Value, out nUserId);
                                break;
                            case TokenTypes.ParentId:
                                int.TryParse(c.Value, out nParentId);
                                break;
                            case TokenTypes.ParentName:
                                strParentName = c.Value;
                                break;
                            case TokenTypes.UserImage:
                                jUserImage.Add("UserImage", c.Value);
                                break;
                            case TokenTypes.Themes:
                                strThemes = c.Value;
                                break;
                            case TokenTypes.IsSecure:
                                {
                                    User.IsSecure = Code.CheckBoolean(c.Value);
                                    break;
                                }
                            case TokenTypes.UserStatus:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        User.Status = Code.ToEnum<UserStatus>(n, UserStatus.NotLogin);
                                    break;
                                }
                            case TokenTypes.Businesses:
                                strBusinesss = c.Value;
                                break;
                            case TokenTypes.BusinessId:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nBusinessId = n;
                                    break;
                                }
                            case TokenTypes.Programs:
                                strPregrams = c.Value;
                                break;
                            case TokenTypes.ProgramId:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nProgramId = n;
                                    break;
                                }
                            case TokenTypes.ClassId:
                                {
                                    // The class lookup runs only when application class info is
                                    // loaded; otherwise UserClasses stays as it was.
                                    if (int.TryParse(c.Value, out int n) && Application.ApplicationInfo != null && Application.ApplicationInfo.Classes != null)
                                        User.UserClasses = Application.ApplicationInfo.Classes[n];
                                    break;
                                }
                            case TokenTypes.Country:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nCountryId = n;
                                    break;
                                }
                            case TokenTypes.Zone:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nZoneId = n;
                                    break;
                                }
                            case TokenTypes.Currency:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nCurrencyId = n;
                                    break;
                                }
                            // Calendar is applied at once, unlike country, zone, currency and
                            // language, which wait for SetAttribute.
                            case TokenTypes.Calendar:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        User.SetCalendar(RunOption, n);
                                    break;
                                }
                            case TokenTypes.Language:
                                {
                                    if (int.TryParse(c.Value, out int n))
                                        nLanguageId = n;
                                    break;
                                }
                            // Settings and Initials are rebuilt from their JSON text by their
                            // constructors.
                            case TokenTypes.Settings:
                                User.Settings = new UserSettings(User, RunOption, c.Value);
                                break;
                            case TokenTypes.Initials:
                                User.Initials = new UserInitials(User, RunOption, c.Value);
                                break;
                            case TokenTypes.Url:
                                User.DefaultPage = c.Value;
                                break;
                            // Unknown types, including any that StringToTokenType maps to None,
                            // are kept under their original claim type, not the lower-cased one.
                            default:
                                jUserImage.Add(c.Type, c.Value);
                                break;
                        }
                    }
                }
                // When both ids are present the token is a logged-in session. Otherwise it is
                // treated as anonymous, and only the per-claim values set above plus SetAttribute
                // apply.
                if (nUserId != -1 && nParentId != -1)
                {
                    // Order matters: security code first, then the business list, the user, the
                    // chosen business, the program list and the program. The first setter that
                    // fails ends the method with its message, and later steps are not applied.
                    if (!User.SetSecurityCode(RunOption, strSecurityCode, PlatformType, out ActionMessage Message))
                        return SetAttribute(User, RunOption, Message, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                    if (!string.IsNullOrEmpty(strBusinesss) && !User.SetBusinesses(RunOption, strBusinesss, out ActionMessage Message1))
                        return SetAttribute(User, RunOption, Message1, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                    if (User.SetUser(nUserId, nParentId, strParentName, true, true, jUserImage))
                    {
                        // For a non-admin user, a program id of 0 is replaced by the default
                        // program before SetBusiness and SetProgram run.
                        if (!User.IsAdminGroup && nProgramId == 0)
                            nProgramId = Code.UserProgram;
                        if (!User.SetBusiness(RunOption, nUserId, nParentId, nBusinessId, out ActionMessage Message2))
                            return SetAttribute(User, RunOption, Message2, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                        if (!string.IsNullOrEmpty(strPregrams) && !User.SetPrograms(RunOption, strPregrams, out ActionMessage Message3))
                            return SetAttribute(User, RunOption, Message3, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                        if (!User.SetProgram(RunOption, nUserId, nParentId, nProgramId, out ActionMessage Message4))
                            return SetAttribute(User, RunOption, Message4, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                        return SetAttribute(User, RunOption, new ActionMessage(ResultType.Success, Messages.Success), nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                    }
                    // SetUser refused the ids, so the result is Forbidden with the
                    // user-not-logged-in message.
                    ActionMessage am = new ActionMessage(ResultType.Forbidden, Messages.UserNotLogin, User.Message(Messages.UserNotLogin));
                    return SetAttribute(User, RunOption, am, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                }
                else
                {
                    // An anonymous token also succeeds; its result differs from a restored login
                    // only in carrying Messages.None in place of Messages.Success.
                    ActionMessage am = new ActionMessage(ResultType.Success, Messages.None, string.Empty);
                    return SetAttribute(User, RunOption, am, nCountryId, nZoneId, nCurrencyId, nLanguageId, strThemes);
                }
            }
        }
        else
            return new ActionMessage(ResultType.ConnectionError, Messages.ErrorInDecodeData, User.Message(Messages.ErrorInDecodeData));
    }
    /// <summary>
    /// Restores only User.Initials from a token made by CreateInitial and ignores every other claim
    /// type. Empty input gives ErrorEmptyData and an unreadable or invalid token gives
    /// ErrorInDecodeData. Any other input returns Success, even when no initials claim is present.
    /// </summary>
    public static ActionMessage ReadInitial(AdvUser User, RunOption RunOption, string Initial)
    {
        if (!string.IsNullOrEmpty(Initial))
        {
            JwtSecurityTokenHandler tokenS = new JwtSecurityTokenHandler();
            if (tokenS.CanReadToken(Initial) && TryValidateToken(tokenS, Initial, out JwtSecurityToken validatedToken))
            {
                JwtSecurityToken token = validatedToken;
                IEnumerable<Claim> claims = token.Claims;
                using (new JsonArray())
                {
                    foreach (Claim c in new List<Claim>(claims).ToArray())
                    {
                        if (!string.IsNullOrEmpty(c.Value))
                        {
                            // The switch matches the lower-cased type against literal names, so
                            // "initials" lines up with the TokenTypes.Initials name written by
                            // TokenTypeToString only after lower-casing.
                            switch (c.Type.ToLower())
                            {
                                case "initials":
                                    User.Initials = new UserInitials(User, RunOption, c.Value);
                                    break;
                                case "jti":
                                case "exp":
                                case "iss":
                                case "aud":
                                    break;
                            }
                        }
                    }
                    return new ActionMessage(ResultType.Success, Messages.Success);
                }
            }
            else
                return new ActionMessage(ResultType.ConnectionError, Messages.ErrorInDecodeData, User.Message(Messages.ErrorInDecodeData));
        }
        else
            return new ActionMessage(ResultType.ConnectionError, Messages.ErrorEmptyData, User.Message(Messages.ErrorEmptyData));
    }
    #endregion "Methods"
    #region "Internal"
    /// <summary>
    /// Packs User.Initials as JSON into its own signed token, with the session token's issuer, key
    /// and 20-minute expiry. It returns an empty string when there is nothing to store, and
    /// ReadInitial is its reader.
    /// </summary>
    internal static string CreateInitial(AdvUser User, RunOption RunOption, string Token)
    {
        using (Json j = User.Initials.ToJson())
        {
            // A null or empty JSON object ends here with an empty string, before any signing work.
            if (j != null && j.Count > 0)
            {
                using (JwtOptions o = new JwtOptions())
                {
                    o.issuer = "2af4ff57-4ca0-4b3a-804b-178ad27aaf88";
                    o.key = "YOUR_JWT_SIGNING_KEY_PLACEHOLDER_32CHARS_MIN";
                    List<Claim> claims = new List<Claim>();
                    JwtSecurityTokenHandler tokenS = new JwtSecurityTokenHandler();
                    if (tokenS.CanReadToken(Token))
                    {
                        JwtSecurityToken oldToken = tokenS.ReadToken(Token) as JwtSecurityToken;
                        _ = oldToken.Claims;
                    }
                    // Only one claim is written: the Initials JSON under the Initials type.
                    if (User.Initials != null && User.Initials.Count > 0)
                        claims.Add(new Claim(TokenTypeToString(TokenTypes.Initials), j.ToString()));
                    // The key and algorithm must match TryValidateToken, or ReadInitial rejects
                    // the result.
                    SigningCredentials credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(o.key)), "HS256");
                    JwtSecurityToken token = new JwtSecurityToken(o.issuer, o.issuer, claims, expires: new DateTime?(DateTime.Now.AddMinutes(20.0)),
                                          signingCredentials: credentials);
                    return new JwtSecurityTokenHandler().WriteToken(token);
                }
            }
            else
                return string.Empty;
        }
    }
    #endregion "Internal"
}
