/*
 * Connects the application's security callback to a hardware lock check. Initial registers
 * CheckSecure, which calls Tiny.Check and records the check time on success. Any other result
 * becomes a no-license privileges error.
 */
using System;

namespace SmartLock
{
    public static class SmartLock
    {
        public static void Initial()
        {
            Application.OnCheckSecure = CheckSecure;
        }

        public static SecurityResult CheckSecure(AdvUser User, RunOption RunOption)
        {
            var re = Tiny.Check();
            if (re.Error == SecurityError.None)
            {
                Application.CheckSecureTime = DateTime.Now;

                return new SecurityResult(SecurityError.None);
            }
            else
            {
                return new SecurityResult(SecurityError.NoPrivileges, User.Message(Messages.NoLicense));
            }
        }

    }
}
