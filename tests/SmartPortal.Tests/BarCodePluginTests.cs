using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs BarCode.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../007_BarcodeLib/BarCode.csproj" /&gt;. The encoders are the stand-in
/// under stubs/BarcodeLib, so only the registration is tested.
/// </summary>
public class BarCodePluginTests
{
    [Fact]
    public void ConstructorRegistersTheBarcodePagesAtTheAddressesTheLinksUse()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new BarCode(User, RunOption);

            // The manage page links to /platform/barcode/?d=... and /platform/barcode2d/?d=...
            Assert.Equal("BarCode", Application.Actions.CheckUrl(0, "/admin/barcode/").ActRun.Method.DeclaringType.Name);
            Assert.Equal("BarCodeService", Application.Actions.CheckUrl(0, "/platform/barcode/").ActRun.Method.DeclaringType.Name);
            Assert.Equal("BarCodeService2", Application.Actions.CheckUrl(0, "/platform/barcode2d/").ActRun.Method.DeclaringType.Name);
        }
    }
}
