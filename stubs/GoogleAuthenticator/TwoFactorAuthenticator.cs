// Stand-in for the NuGet package GoogleAuthenticator (namespace Google.Authenticator), which NuGet
// does not serve here. Own code, only the members SmartPortal calls: time-based one-time passwords
// per RFC 6238 (HMAC-SHA1, 6 digits, 30-second steps); the account key is taken as UTF-8 text, or
// as base32 (RFC 4648) when secretIsBase32 (the codes and base32 come from the TwoFactorAuthNet stand-in
// beside it); the setup QR code is drawn with QRCoder.
using System;
using System.Security.Cryptography;
using System.Text;
using QRCoder;
using TwoFactorAuthNet;

namespace Google.Authenticator
{
    public class SetupCode
    {
        public string Account { get; }

        /// <summary>
        /// The key in base32, to type into an authenticator app by hand.
        /// </summary>
        public string ManualEntryKey { get; }

        /// <summary>
        /// A PNG data URI of the QR code of the otpauth:// address.
        /// </summary>
        public string QrCodeSetupImageUrl { get; }

        public SetupCode(string account, string manualEntryKey, string qrCodeSetupImageUrl)
        {
            Account = account;
            ManualEntryKey = manualEntryKey;
            QrCodeSetupImageUrl = qrCodeSetupImageUrl;
        }
    }

    public class TwoFactorAuthenticator
    {
        private const int Period = 30;

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int QRPixelsPerModule = 3)
        {
            if (string.IsNullOrEmpty(accountTitleNoSpaces))
            {
                throw new ArgumentNullException(nameof(accountTitleNoSpaces));
            }
            string account = accountTitleNoSpaces.Replace(" ", "");
            string key = TwoFactorAuth.ToBase32(Key(accountSecretKey, secretIsBase32));
            string address = "otpauth://totp/" + Uri.EscapeDataString(account) + "?secret=" + key
                + (string.IsNullOrEmpty(issuer) ? "" : "&issuer=" + Uri.EscapeDataString(issuer));
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(address, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(Math.Max(1, QRPixelsPerModule));
                return new SetupCode(account, key, "data:image/png;base64," + Convert.ToBase64String(png));
            }
        }

        /// <summary>
        /// True when the code is the one of the key for now or for the step before or after.
        /// </summary>
        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, bool secretIsBase32 = false)
        {
            if (string.IsNullOrEmpty(accountSecretKey) || string.IsNullOrWhiteSpace(twoFactorCodeFromClient))
            {
                return false;
            }
            byte[] key = Key(accountSecretKey, secretIsBase32);
            byte[] given = Encoding.ASCII.GetBytes(twoFactorCodeFromClient.Trim().Replace(" ", ""));
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / Period;
            bool match = false;
            for (long step = now - 1; step <= now + 1; step++)
            {
                match |= CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(TwoFactorAuth.Code(key, step)), given);
            }
            return match;
        }

        private static byte[] Key(string accountSecretKey, bool secretIsBase32)
        {
            return secretIsBase32 ? TwoFactorAuth.FromBase32(accountSecretKey) : Encoding.UTF8.GetBytes(accountSecretKey ?? "");
        }
    }
}
