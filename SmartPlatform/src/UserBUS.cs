/*
 * Holds user-related records: access rights, a user's link to a business, the user profile,
 * pending requests and sessions. Most of them fill themselves from a JsonList through Load, and
 * only when that list is non-null. UserInfo overrides Load so that it first loads the base fields
 * and then resolves language, zone, country, currency and calendar from numeric ids, falling back
 * to the application-wide defaults. UserSession instead reads its id from an AdvData row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text.Json.Serialization;

public class UserAccess : BaseAccess
{
    public int UserId { get; set; }

    public UserAccess() { }
}

public class UserBusiness : Disposable
{
    /// <summary>
    /// JsonIgnore keeps both ids out of System.Text.Json output, so the serialized link carries
    /// only its order.
    /// </summary>
    [JsonIgnore] public int UserId { get; set; }

    [JsonIgnore] public int BusinessId { get; set; }

    [Equal] public int BusinessOrder { get; set; }

    public UserBusiness(int BusinessId, int UserId)
    {
        this.BusinessId = BusinessId;
        this.UserId = UserId;
    }

    /// <summary>
    /// A null list skips Load and leaves every property at its default, so both ids stay 0.
    /// </summary>
    public UserBusiness(JsonList Base)
    {
        if (Base is not null) Load(Base);
    }
}

public class UserInfo : UserBase
{
    public bool UserConfirm { get; set; }
    public bool UserConfirmMobile { get; set; }

    public bool UserConfirmEmail { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string UserImage { get; set; }

    public string UserCode { get; set; }

    public int? UserZone { get; set; }

    public int? UserCurrency { get; set; }

    public int? UserCountry { get; set; }

    public string UserEmail { get; set; }

    public string UserMobile { get; set; }

    public LoginType LoginType { get; set; }

    public UserType UserModel { get; set; } = UserType.User;

    public string UserNote { get; set; }

    public bool UserActive { get; set; } = true;

    public int LoginMax { get; set; }

    public string SecurityCode { get; set; }

    public int? UserClass { get; set; }

    public bool TwoFactorEnabled { get; set; }

    public UserInfo(JsonList Base)
    {
        if (Base is not null) Load(Base);
    }

    public UserInfo()
    {
    }

    public override bool Load(JsonList Base)
    {
        if (Base is not null)
        {
            // The base load runs first and its result is what this method returns; the lookups
            // below never change that result.
            var _return = base.Load(Base);
            // The user form and the Users row name the image UserImg.
            if (Base["UserImg"] is not null) UserImage = Base["UserImg"].ToString();
            // Precedence is UserLanguage, then Language, then Application.Language. For example,
            // UserLanguage "abc" fails TryParse, so a Language of "2" is looked up instead.
            if (Base["UserLanguage"] is not null && int.TryParse(Base["UserLanguage"].ToString(), out var LanguageId))
                Language = Application.Languages.GetById(LanguageId);
            else if (Base["Language"] is not null && int.TryParse(Base["Language"].ToString(), out var LanguageId1))
                Language = Application.Languages.GetById(LanguageId1);
            else Language = Application.Language;

            // A missing or non-numeric UserZone falls back to Application.Zone rather than leaving
            // Zone unset.
            if (Base["UserZone"] is not null && int.TryParse(Base["UserZone"].ToString(), out var ZoneId))
                Zone = Application.Zones.GetById(ZoneId);
            else Zone = Application.Zone;

            if (Base["UserCountry"] is not null && int.TryParse(Base["UserCountry"].ToString(), out var CountryId))
                Country = Application.Countries.GetById(CountryId);
            else Country = Application.Country;

            if (Base["UserCurrency"] is not null && int.TryParse(Base["UserCurrency"].ToString(), out var CurrencyId))
                Currency = Application.Currencies.GetById(CurrencyId);
            else Currency = Application.Currency;

            // UserCalendar is assigned only when the id parses; otherwise it keeps its prior value
            // while Calendar takes the application default.
            if (Base["UserCalendarType"] is not null && int.TryParse(Base["UserCalendarType"].ToString(), out var CalendarTypeId))
            {
                UserCalendar = CalendarTypeId;
                Calendar = CalendarTypes.GetById(CalendarTypeId);
            }
            else Calendar = Application.CalendarType;
            return _return;
        }

        // With a null list nothing is loaded and no defaults are applied.
        return false;
    }

    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }
}

public class UserRequest : Disposable
{
    public int UserId { get; set; }

    public string RequestPhone { get; set; }

    public string RequestEmail { get; set; }

    public string RequestProvider { get; set; }

    public DateTime RequestDate { get; set; }

    public string RequestCode { get; set; }
    /// <summary>
    /// The DataAnnotations limit caps RequestValue at 450 characters wherever validation is run.
    /// </summary>
    [MaxLength(450)] public string RequestValue { get; set; }

    public UserRequest()
    {
        // Stamps local time at creation; the JsonList constructor does not set it here.
        RequestDate = DateTime.Now;
    }

    public UserRequest(JsonList Base)
    {
        if (Base is not null) Load(Base);
    }
}

public class UserSession : Disposable
{
    public int SessionId { get; set; }

    public UserSession(AdvData Data)
    {
        // SessionId stays 0 when the column is null, empty or not an integer.
        if (!Data.IsNullOrEmpty("SessionId") && int.TryParse(Data["SessionId"].ToString(), out var _Id))
            SessionId = _Id;
    }
}
