namespace Smart;

/// <summary>
/// These values mirror PlatformObject. AppConfirmMobile = 4 continues as AppConfirmEmail = 5,
/// AppRecoveryEmail = 6 and AppRecoveryMobile = 7, matching ConfirmMobile to RecoveryMobile there.
/// Keep both enums aligned when changing either.
/// </summary>
public enum PlatformAppObject
{
    AppStart = 40,
    AppLogin = 41,
    AppVerify = 42,
    AppSelectBusiness = 43,
    AppSelectProgram = 44,
    AppConfirmMobile = 4,
    AppConfirmEmail,
    AppRecoveryEmail,
    AppRecoveryMobile,
    AppChangePass = 45,
    AppVerifyApp = 46,
    AppVerifyAuth = 47,
    AppVerifySms = 48,
    AppVerifyHard = 49,
    AppVerifyBio = 50,
    AppVerifySelection = 51,
    AppOtpLogin = 52,
    AppOtpConfirm = 53

}
