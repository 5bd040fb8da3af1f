/*
 * Wraps the Google.Authenticator TOTP library for account two-factor sign-in. The first Enable
 * returns the manual key and QR image URL for an authenticator app. The second Enable, Disable and
 * Authorize each check a submitted PIN, and only the first two change User.TwoFactorEnabled. Every
 * call rebuilds the secret from the user's email, so setup and later checks agree without a stored
 * secret, and changing the email breaks existing authenticator entries.
 */
using Google.Authenticator;
using System;

public class TwoFactor
{
    public bool Enable(AdvUser User, RunOption RunOption, out string SetupCode, out string BarcodeImageUrl)
    {
        try
        {
            TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
            // Per the library's signature, false means the secret text is not treated as Base32,
            // and 3 is the QR pixel size per module.
            Google.Authenticator.SetupCode twoFactorCode = tfa.GenerateSetupCode("ellario", User.Email, TwoFactorKey(User), false, 3);
            //
            // Read
            SetupCode = twoFactorCode.ManualEntryKey;
            BarcodeImageUrl = twoFactorCode.QrCodeSetupImageUrl;
            return true;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.CriticalError, ResultType.UnKnown, "Load-Object", "Error load Object", e.Message);
            // Out parameters must be assigned on every path, so the failure path blanks both
            // before returning false.
            SetupCode = "";
            BarcodeImageUrl = "";
            return false;
        }
    }
    public bool Enable(AdvUser User, string inputCode)
    {
        //
        // Authenticate
        TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
        bool valid = tfa.ValidateTwoFactorPIN(TwoFactorKey(User), inputCode);
        // Only the in-memory flag changes here; nothing in this class saves it.
        if (valid) User.TwoFactorEnabled = true;
        return valid;
    }
    public bool Disable(AdvUser User, string inputCode)
    {
        //
        // Authenticate
        TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
        bool valid = tfa.ValidateTwoFactorPIN(TwoFactorKey(User), inputCode);
        if (valid) User.TwoFactorEnabled = false;
        return valid;
    }
    public bool Authorize(AdvUser User, string inputCode)
    {
        TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
        return tfa.ValidateTwoFactorPIN(TwoFactorKey(User), inputCode);
    }


    private static string TwoFactorKey(AdvUser user)
    {
        return $"TWO_FACTOR_SECRET_KEY+{user.Email}";
    }
}
