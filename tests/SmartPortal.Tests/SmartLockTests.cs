using System;
using Smart;
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The licence check of 008 SmartLock refuses when no hardware key answers. Needs SmartLock.dll
/// beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../008_SmartLock/SmartLock.csproj" /&gt;, and SmartLock.csproj
/// compiles ../stubs/ARM/*.cs (the stand-in of the key's driver, which never finds a key).
/// Each check makes three attempts 500 ms apart, so each test takes about 1.5 s.
/// </summary>
public class SmartLockTests
{
    [Fact]
    public void CheckWithoutAKeyFailsAndSaysTheLockIsNotFound()
    {
        SecurityResult Result = global::SmartLock.Tiny.Check();

        Assert.NotEqual(SecurityError.None, Result.Error);
        Assert.Equal("Lock Not Found!", Result.Note);
    }

    [Fact]
    public void CheckSecureSetByInitialRefusesWithoutAKeyAndKeepsTheLastPassTime()
    {
        global::SmartLock.SmartLock.Initial();
        DateTime LastPass = Application.CheckSecureTime;

        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            SecurityResult Result = Application.OnCheckSecure(User, RunOption);

            Assert.Equal(SecurityError.NoPrivileges, Result.Error);
        }
        Assert.Equal(LastPass, Application.CheckSecureTime);
    }
}
