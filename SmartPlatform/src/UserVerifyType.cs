/// <summary>
/// Second-factor method a business asks for; names are read from settings as spelled.
/// </summary>
public enum UserVerifyType
{
    authkey,
    smskey,
    appkey,
    APP,
    OTP,
    SMS
}
