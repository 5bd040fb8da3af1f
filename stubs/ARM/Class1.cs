// Stand-in for Class1 of the ARM hardware-key (licence dongle) driver's helper library, which no NuGet
// package serves: it checks and decodes the key's replies. The device is not rebuilt: this stand-in
// always answers "no key found" (0x65, "Lock Not Found!" in SmartLock's Tiny.Find), so the licence
// check (SmartLock.CheckSecure) refuses. Only the members that Tiny calls.
using System;

namespace ARM
{
    public class Class1
    {
        /// <summary>
        /// The answer code for "no key found".
        /// </summary>
        public const byte LockNotFound = 0x65;

        /// <summary>
        /// Checks the key's stamp for the challenge. No key is attached: "no key found".
        /// </summary>
        public byte CheckAuthenticate(object Stamp, UInt32 Rnd)
        {
            return LockNotFound;
        }

        /// <summary>
        /// Derives the key's session key from the user key. No key is attached: there is none.
        /// </summary>
        public byte[] CreateUserKey(string UserKey, byte[] KeyAES)
        {
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Decodes the key's state reply. No key is attached: "no key found".
        /// </summary>
        public byte GenerateErrorCode(object Stamp, byte[] KeyAES, byte[] Rnd)
        {
            return LockNotFound;
        }

        /// <summary>
        /// Decodes a data item read from the key. No key is attached: there is no data.
        /// IWhichData is declared with SmartLock (SmartLock/src/ARM/IWhichData.cs).
        /// </summary>
        public string DecodData(object Data, IWhichData Which, UInt32 Rnd)
        {
            return string.Empty;
        }
    }
}
