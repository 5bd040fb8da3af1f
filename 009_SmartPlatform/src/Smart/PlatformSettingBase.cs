namespace Smart;

/// <summary>
/// Values are implicit from AppSource = 0. AppPlugins, AppUpload, AppOnBrowse, AppShowThemes,
/// AppHost and AppCaptchaPattern also exist in SettingBase at different positions, so convert
/// between the two enums by name, not by number.
/// </summary>
public enum PlatformSettingBase
{
    AppSource,
    CheckRequest,
    CheckMethod ,
    CheckSecure ,
    CheckBusiness ,
    SecurityConnection ,
    SecurityProtocol ,
    SecurityType ,
    ResponseCompress ,
    RequestSaveLog ,
    ResponseCaching ,
    AppVirtualHost ,
    AppType ,
    AppMode ,
    AppRootPath ,
    ApplicationCode ,
    PlatformCode ,
    PlatformAddress ,
    AppOnBrowse ,
    AppShowThemes ,
    AppUpload ,
    AppPlugins ,
    AppPrograms ,
    AppBusinesses,
    AppHost,
    ProgramName ,
    Languages,
    RegKey ,
    UnlockKey,
    PublicKey ,
    SecurityLevel ,
    AppCaptchaPattern 

}
