/*
 * Numbers the screens of the app sign-in and verification flow. Explicit values run from 40 to 65.
 * AppConfirmMobile is set to 4, so the three members after it take 5, 6 and 7. The numeric order
 * therefore differs from the declaration order.
 */
namespace Smart;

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
    AppOtpConfirm = 53,
    APP_ACCOUNT_LOGIN = 54,
    APP_ACCOUNT_LOGIN_OTP = 55,
    APP_ACCOUNT_LOGIN_OTP_CONFIRM = 56,
    AppUserVerifyApp = 57,
    AppUserVerifyAuth = 58,
    AppUserVerifySelection = 59,
    AppUserVerifySms = 60,
    ObjectPassword = 61,
    ObjectRecoveryConfirm = 62,
    ObjectRecoveryEmail = 63,
    ObjectRecoveryMobile = 64,
    ObjectRecoveryPassword = 65

}
