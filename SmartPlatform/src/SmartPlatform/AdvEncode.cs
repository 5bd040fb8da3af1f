/*
 * Encrypts and decrypts text with RSA, using the key pair loaded from xmlString and splitting the
 * input into blocks that one key operation can hold. EncryptString turns the text into UTF-32
 * bytes, encrypts each block with OAEP padding, reverses each block's bytes and joins the Base64
 * strings. DecryptString reads fixed-width Base64 blocks back, undoes the reversal and joins the
 * plaintext bytes. Both calls must use the same dwKeySize so the block widths agree.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace SmartPlatform
{
    public class AdvEncode : Disposable
    {
        private readonly string xmlString = @"RSA_KEY_XML_PLACEHOLDER";

        public AdvEncode()
        { }

        public string EncryptString(String inputString, int dwKeySize)
        {
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(dwKeySize);
            rsaCryptoServiceProvider.FromXmlString(xmlString);
            int keySize = dwKeySize / 8;
            byte[] bytes = Encoding.UTF32.GetBytes(inputString);
            // OAEP with SHA-1 costs 42 bytes per block, so a 1024-bit key (128 bytes) carries 86
            // plaintext bytes per block, which is 21 whole UTF-32 characters.
            int maxLength = keySize - 42;
            int dataLength = bytes.Length;
            int iterations = dataLength / maxLength;
            ActionResult Text = new ActionResult(ResultType.Normal);
            for (int i = 0; i <= iterations; i++)
            {
                byte[] tempBytes = new byte[
                        (dataLength - maxLength * i > maxLength) ? maxLength :
                                                                    dataLength - maxLength * i];
                Buffer.BlockCopy(bytes, maxLength * i, tempBytes, 0, tempBytes.Length);
                byte[] encryptedBytes = rsaCryptoServiceProvider.Encrypt(tempBytes, true);
                Array.Reverse(encryptedBytes);
                Text.Append(Convert.ToBase64String(encryptedBytes));
            }
            return Text.ToString();
        }

        public string DecryptString(String inputString, int dwKeySize)
        {
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(dwKeySize);
            rsaCryptoServiceProvider.FromXmlString(xmlString);
            // Width of one Base64 block: 128 encrypted bytes are not a multiple of 3, so 1024 bits
            // give (42 * 4) + 4 = 172 characters.
            int base64BlockSize = ((dwKeySize / 8) % 3 != 0) ?
                (((dwKeySize / 8) / 3) * 4) + 4 : ((dwKeySize / 8) / 3) * 4;
            // Only whole blocks are read; characters after the last full block are ignored.
            int iterations = inputString.Length / base64BlockSize;
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < iterations; i++)
            {
                byte[] encryptedBytes = Convert.FromBase64String(
                         inputString.Substring(base64BlockSize * i, base64BlockSize));
                // Undoes the byte reversal done in EncryptString before the bytes reach Decrypt.
                Array.Reverse(encryptedBytes);
                arrayList.AddRange(rsaCryptoServiceProvider.Decrypt(encryptedBytes, true));
            }
            return Encoding.UTF32.GetString(arrayList.ToArray(Type.GetType("System.Byte")) as byte[]);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
