/*
 * Queries a hardware lock through the static ARMClass and Class1 instances that all members share.
 * Find authenticates with random challenges, then opens the lock with a derived user key and
 * returns its error code as text. SPECIAL_ID reads and decodes an identifier using a fresh
 * challenge. Check combines both and retries up to three times.
 */
using System;
using System.Text;
using ARM;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;

namespace SmartLock
{
    public static class Tiny
    {
        private static Class1 cls = new Class1();
        private static object obj = new object();
        private static byte[] KeyAES = new byte[16];
        private static ARMClass axARMClass1 = new ARMClass();
        private static string aseKey = "AES_KEY_16_BYTES";
        private static string UserKey = "USER_KEY_PLACEHOLDER";
        private static string strkey = "STRKEY_PLACEHOLDER";
        private static string strkey2 = "STRKEY2_PLACEHOLDER";
        
        public static string Find()
        {
            UInt32 Rnd;
            byte code1 = 0;
            object Stamp = new object();
            byte[] xx = new byte[16];
            byte OnLock = 0;
            byte[] rnd = new byte[16];
            string result = "";
            // Repeats the challenge with a new random value until one of four status codes comes
            // back; other codes loop with no attempt limit.
            while (code1 != 1 && code1 != 0x65 && code1 != 0x6A && code1 != 0x71)
            {
                Rnd = (UInt32)RandomNumberGenerator.GetInt32(Int32.MaxValue);
                Stamp = axARMClass1.Authenticate(Rnd);
                code1 = cls.CheckAuthenticate(Stamp, Rnd);
            }
            if (code1 == 1)
            {
                KeyAES = Encoding.Default.GetBytes(aseKey);
                xx = cls.CreateUserKey(UserKey, KeyAES);
                axARMClass1.FindFirstARM(xx, strkey, strkey2);
                // GetInt32(255) yields 0 to 254, so no byte in the challenge is ever 255.
                for (int i = 0; i < 16; i++)
                    rnd[i] = (byte)RandomNumberGenerator.GetInt32(255);
                Stamp = axARMClass1.GetARMErrorCode(rnd);
                OnLock = cls.GenerateErrorCode(Stamp, KeyAES, rnd);

                return OnLock.ToString();
            }
            else
            {
                // Maps the non-success codes to messages; status 1 never reaches this branch.
                if (code1 == 0x71)
                {
                    result = "Error!";
                }
                else if (code1 == 0x65)
                {
                    result = "Lock Not Found!";
                }
                else if (code1 == 0x6A)
                {
                    result = "Error In Send Receive!";
                }
            }
            return result;
        }

        public static string SPECIAL_ID()
        {
            UInt32 Rnd = (UInt32)RandomNumberGenerator.GetInt32(Int32.MaxValue);
            obj = axARMClass1.GetARMData(IWhichData.SPECIAL_ID, Rnd);
            return cls.DecodData(obj, IWhichData.SPECIAL_ID, Rnd);
        }

        public static SecurityResult Check()
        {
            string errmes = "";
            try
            {
                int tryagain = 0;
                // Each attempt that throws is swallowed and counted like a failed attempt,
                // followed by a 500 ms pause.
                while (tryagain < 3)
                {
                    try
                    {
                        errmes = Find();
                        // Only the exact string "100" from Find leads to the identifier check;
                        // status messages or other codes trigger another attempt.
                        if (errmes == "100")
                        {
                            if (SPECIAL_ID() == "9151153447651224")
                                return new SecurityResult(SecurityError.None, string.Empty);
                            else
                                return new SecurityResult(SecurityError.NoPrivileges, SPECIAL_ID());
                        }
                    }
                    catch (Exception)
                    {

                    }
                    tryagain++;
                    Thread.Sleep(500);

                }
            }
            catch (Exception ex)
            {
                return new SecurityResult(SecurityError.Unknow, ex.Message);
            }
            // After three failed attempts, returns the last Find result, which is empty if every
            // attempt threw.
            return new SecurityResult(SecurityError.Unknow, errmes);

        }


    }
}
