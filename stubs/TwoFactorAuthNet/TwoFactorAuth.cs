// Stand-in for the NuGet package TwoFactorAuth.Net (namespace TwoFactorAuthNet), which NuGet does
// not serve here. Own code, only the members SmartPortal calls: time-based one-time passwords per
// RFC 6238 (HMAC-SHA1, 6 digits, 30-second steps) with base32 secrets (RFC 4648), and the QR code
// of the otpauth:// address drawn with QRCoder.
using System;
using System.Security.Cryptography;
using System.Text;
using QRCoder;

namespace TwoFactorAuthNet
{
    public class TwoFactorAuth
    {
        private const int Digits = 6;
        private const int Period = 30;
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public string Issuer { get; }

        public TwoFactorAuth(string issuer)
        {
            Issuer = issuer ?? "";
        }

        /// <summary>
        /// A random secret of the given number of bits, in base32 without padding.
        /// </summary>
        public string CreateSecret(int bits = 80)
        {
            if (bits <= 0 || bits % 8 != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bits), "bits must be a positive multiple of 8");
            }
            return ToBase32(RandomNumberGenerator.GetBytes(bits / 8));
        }

        /// <summary>
        /// The code of secret for the 30-second step that holds time (now when null).
        /// </summary>
        public string GetCode(string secret, DateTime? time = null)
        {
            return Code(FromBase32(secret), Step(time ?? DateTime.UtcNow));
        }

        /// <summary>
        /// True when code is the code of secret for now or for up to discrepancy steps before or after.
        /// </summary>
        public bool VerifyCode(string secret, string code, int discrepancy = 1, DateTime? time = null)
        {
            if (string.IsNullOrWhiteSpace(secret) || string.IsNullOrWhiteSpace(code))
            {
                return false;
            }
            code = code.Trim().Replace(" ", "");
            byte[] key = FromBase32(secret);
            long now = Step(time ?? DateTime.UtcNow);
            bool match = false;
            for (long step = now - discrepancy; step <= now + discrepancy; step++)
            {
                // Every step is compared, in fixed time, so the time taken tells nothing.
                match |= CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Code(key, step)), Encoding.ASCII.GetBytes(code));
            }
            return match;
        }

        /// <summary>
        /// A PNG data URI of the QR code that an authenticator app scans to add the secret.
        /// </summary>
        public string GetQrCodeImageAsDataUri(string label, string secret, int size = 0)
        {
            string address = "otpauth://totp/" + Uri.EscapeDataString(label ?? "") + "?secret=" + Uri.EscapeDataString(secret ?? "")
                + "&issuer=" + Uri.EscapeDataString(Issuer) + "&period=" + Period + "&algorithm=SHA1&digits=" + Digits;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(address, QRCodeGenerator.ECCLevel.Q))
            {
                int pixels = size > 0 ? Math.Max(1, size / Math.Max(1, data.ModuleMatrix.Count)) : 4;
                byte[] png = new PngByteQRCode(data).GetGraphic(pixels);
                return "data:image/png;base64," + Convert.ToBase64String(png);
            }
        }

        private static long Step(DateTime time)
        {
            return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeSeconds() / Period;
        }

        internal static string Code(byte[] key, long step)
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

        internal static string ToBase32(byte[] data)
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

        internal static byte[] FromBase32(string text)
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
