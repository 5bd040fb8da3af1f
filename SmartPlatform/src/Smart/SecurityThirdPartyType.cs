namespace Smart;

/// <summary>
/// نوع احراز هویت دو مرحله ای
/// </summary>
public enum SecurityThirdPartyType
{
    /// <summary>
    /// پلتفرم
    /// </summary>
    Platform,
    /// <summary>
    /// گوگل کد احرازهویت
    /// </summary>
    GoogleAuthenticator,
    /// <summary>
    /// مایکروسافت کد احراز هویت
    /// </summary>
    MicrosoftAuthenticator
}
