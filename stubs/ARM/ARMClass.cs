// Stand-in for ARMClass of the ARM hardware-key (licence dongle) driver's COM library, which no NuGet
// package serves. The device is not rebuilt: this stand-in finds no key, ever. Only the members that
// SmartLock's Tiny calls. It never answers a challenge, so Class1.CheckAuthenticate reports
// "lock not found" and the licence check (SmartLock.CheckSecure) refuses.
using System;

namespace ARM
{
    public class ARMClass
    {
        /// <summary>
        /// Sends the challenge to the key. No key is attached: there is no stamp.
        /// </summary>
        public object Authenticate(UInt32 Rnd)
        {
            return null;
        }

        /// <summary>
        /// Looks for the first key that opens with the user key and the two product strings. No key
        /// is attached: nothing is found.
        /// </summary>
        public void FindFirstARM(byte[] UserKey, string Key1, string Key2)
        {
        }

        /// <summary>
        /// Reads the key's state for the random block. No key is attached: there is no reply.
        /// </summary>
        public object GetARMErrorCode(byte[] Rnd)
        {
            return null;
        }

        /// <summary>
        /// Reads one data item from the key. No key is attached: there is no reply.
        /// IWhichData is declared with SmartLock (SmartLock/src/ARM/IWhichData.cs).
        /// </summary>
        public object GetARMData(IWhichData Which, UInt32 Rnd)
        {
            return null;
        }
    }
}
