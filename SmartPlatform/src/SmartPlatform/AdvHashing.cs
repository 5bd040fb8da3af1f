/*
 * Turns a string into another string according to the HashingType fixed at construction: AES
 * encrypts and decrypts with a Base64 key and IV, MD5 yields an uppercase hex digest, and any
 * other type passes the text through unchanged. Encrypt and Decrypt switch on the stored type and
 * pass the Base64-decoded key and IV to private stream-based AES helpers. Neither public method
 * throws; any exception's message is returned as the string result instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SmartPlatform
{
    public class AdvHashing
    {
        private string HashingKey;                          // HashingType is AES is Key
        private string HashingIV;
        private HashingType HashingType = HashingType.SHA;

        public AdvHashing(HashingType HashingType)
        {                                                   // Sha , MD5
            this.HashingType = HashingType;
        }

        /// <summary>
        /// If the IV is null or empty, the key string is used as the IV as well. The IV must decode
        /// to 16 bytes (the AES block size) for the Aes setter to accept it.
        /// </summary>
        public AdvHashing(HashingType HashingType, string HashingKey, string HashingIV)
        {                                                   // AES
            this.HashingType = HashingType;
            this.HashingKey = HashingKey;
            if (HashingIV != null && HashingIV.Length > 0)
                this.HashingIV = HashingIV;
            else
                this.HashingIV = HashingKey;
        }

        public string Encrypt(String Text)
        {
            try
            {
                switch (HashingType)
                {
                    case HashingType.AES:
                        return Convert.ToBase64String(
                            GetEncryptAES(Text
                            , Convert.FromBase64String(this.HashingKey)
                            , Convert.FromBase64String(this.HashingIV)));
                    case HashingType.MD5:
                        return GetEncodeMd5(Text);
                    // SHA, the field's default, and every other non-AES, non-MD5 type land here
                    // and return the input unchanged.
                    default:
                        return Text;
                }
            }
            catch (Exception ex)
            {
                // The exception text is returned in place of a result, so a bad Base64 key or a
                // wrong-sized key surfaces as a message string rather than an exception.
                return ex.Message;
            }
        }

        public string Decrypt(String Text)
        {
            try
            {
                // Only AES can be reversed; an MD5 digest or pass-through text is returned as
                // given.
                if (HashingType == HashingType.AES)
                {
                    return GetDecryptAES(Convert.FromBase64String(Text)
                        , Convert.FromBase64String(this.HashingKey)
                        , Convert.FromBase64String(this.HashingIV));
                }
                else
                    return Text;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private Byte[] GetEncryptAES(string plainText, Byte[] Key, Byte[] IV)
        {
            Byte[] Result = null;
            using (Aes encryptor = Aes.Create())
            {
                encryptor.Key = Key;
                encryptor.IV = IV;
                ICryptoTransform Crypto = encryptor.CreateEncryptor(encryptor.Key, encryptor.IV);
                using (MemoryStream m = new MemoryStream())
                {
                    using (CryptoStream c = new CryptoStream(m, Crypto, CryptoStreamMode.Write))
                    {
                        // The StreamWriter encodes the text as UTF-8, which GetDecryptAES's
                        // StreamReader reads back.
                        using (StreamWriter w = new StreamWriter(c))
                        {
                            w.Write(plainText);
                        }
                        // This is read only after the writer's dispose has flushed the text and
                        // the final padded block through the CryptoStream. MemoryStream.ToArray
                        // still works once that chain has closed the stream.
                        Result = m.ToArray();
                    }
                }
            }
            return Result;
        }

        private string GetDecryptAES(Byte[] Text, Byte[] Key, Byte[] IV)
        {
            string Result = null;
            using (Aes encryptor = Aes.Create())
            {
                encryptor.Key = Key;
                encryptor.IV = IV;
                ICryptoTransform Crypto = encryptor.CreateDecryptor(encryptor.Key, encryptor.IV);
                using (MemoryStream m = new MemoryStream(Text))
                {
                    using (CryptoStream c = new CryptoStream(m, Crypto, CryptoStreamMode.Read))
                    {
                        using (StreamReader r = new StreamReader(c))
                        {
                            // A wrong key or IV usually fails here on padding with a
                            // CryptographicException, which Decrypt turns into its message.
                            Result = r.ReadToEnd();
                        }
                    }
                }
            }
            return Result;
        }

        private string GetEncodeMd5(string Text)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                // ASCII encoding maps any non-ASCII character to '?' before hashing, so different
                // non-ASCII strings can share a digest.
                Byte[] data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(Text));
                char[] hexDigits = new char[]
                    { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
                StringBuilder r = new StringBuilder(2 * data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    int b = data[i] & 0xFF;
                    // The high nibble is written first, then the low one; for example, byte 0x3C
                    // gives "3C", so 16 bytes give 32 characters.
                    r.Append(hexDigits[b >> 4]);
                    r.Append(hexDigits[b & 0xF]);
                }
                return r.ToString();
            }
        }
    }
}
