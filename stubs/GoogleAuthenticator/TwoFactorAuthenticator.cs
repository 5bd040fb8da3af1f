// Stand-in for the NuGet package GoogleAuthenticator (namespace Google.Authenticator), which NuGet
// does not serve here. Own code, only the members SmartPortal calls: time-based one-time passwords
// per RFC 6238 (HMAC-SHA1, 6 digits, 30-second steps); the account key is taken as UTF-8 text, or
// as base32 (RFC 4648) when secretIsBase32; the setup QR code is drawn with QRCoder.
using System;
using System.Security.Cryptography;
using System.Text;
using QRCoder;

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
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int QRPixelsPerModule = 3)
        {
            if (string.IsNullOrEmpty(accountTitleNoSpaces))
            {
                throw new ArgumentNullException(nameof(accountTitleNoSpaces));
            }
            string account = accountTitleNoSpaces.Replace(" ", "");
            string key = ToBase32(Key(accountSecretKey, secretIsBase32));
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
                match |= CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Code(key, step)), given);
            }
            return match;
        }

        private static byte[] Key(string accountSecretKey, bool secretIsBase32)
        {
            return secretIsBase32 ? FromBase32(accountSecretKey) : Encoding.UTF8.GetBytes(accountSecretKey ?? "");
        }

        private static string Code(byte[] key, long step)
        {
            byte[] counter = BitConverter.GetBytes(step);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(counter);
            }
            using (HMACSHA1 hmac = new HMACSHA1(key))
            {
                byte[] hash = hmac.ComputeHash(counter);
                int offset = hash[hash.Length - 1] & 0x0F;
                int binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
                return (binary % 1000000).ToString("D6");
            }
        }

        private static string ToBase32(byte[] data)
        {
            StringBuilder text = new StringBuilder();
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    text.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }
            if (bits > 0)
            {
                text.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
            }
            return text.ToString();
        }

        private static byte[] FromBase32(string text)
        {
            text = (text ?? "").Trim().TrimEnd('=').Replace(" ", "").ToUpperInvariant();
            byte[] result = new byte[text.Length * 5 / 8];
            int buffer = 0;
            int bits = 0;
            int index = 0;
            foreach (char c in text)
            {
                int value = Base32Alphabet.IndexOf(c);
                if (value < 0)
                {
                    throw new FormatException("Not a base32 text");
                }
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    result[index++] = (byte)(buffer >> (bits - 8));
                    bits -= 8;
                }
            }
            return result;
        }
    }
}
