using System;
using Smart;
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The licence check of SmartLock refuses when no hardware key answers. The program's project
/// compiles SmartLock's source with ../stubs/ARM/*.cs (the stand-in of the key's driver, which never
/// finds a key).
/// The check makes three attempts 500 ms apart (about 1.5 s).
/// </summary>
public class SmartLockTests
{
    [Fact]
    public void CheckSecureSetByInitialRefusesWithoutAKeyAndKeepsTheLastPassTime()
    {
        var OldCheck = Application.OnCheckSecure;
        global::SmartLock.SmartLock.Initial();
        DateTime LastPass = Application.CheckSecureTime;
        try
        {
            using (AdvUser User = new AdvUser())
            using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
            {
                SecurityResult Result = Application.OnCheckSecure(User, RunOption);

                Assert.Equal(SecurityError.NoPrivileges, Result.Error);
            }
            Assert.Equal(LastPass, Application.CheckSecureTime);
        }
        finally
        {
            // Application is shared by every test: the next one gets the check it had before.
            Application.OnCheckSecure = OldCheck;
        }
    }
}
