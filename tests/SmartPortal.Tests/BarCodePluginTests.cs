using BarcodeLib;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs BarCode.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../007_BarcodeLib/BarCode.csproj" /&gt; (BarCode.dll lets
/// SmartPortal.Tests see its internal encoders). Drawing the image needs GDI+ (Windows), so the
/// tests check the bar patterns, not the picture.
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

    [Fact]
    public void CheckDigitsAreAddedWhereTheSymbologyAsksForThem()
    {
        // ITF-14 of 13 digits gets its GS1 check digit; MSI gets its Mod 10 (Luhn) digit.
        Assert.Equal("15400141288763", Barcode.GetSymbology(TYPE.ITF14, "1540014128876").RawData);
        Assert.Equal("12345674", Barcode.GetSymbology(TYPE.MSI_Mod10, "1234567").RawData);
    }

    [Fact]
    public void PatternsFollowTheSymbologyRules()
    {
        // EAN-13: 95 modules, guards 101 / 01010 / 101, first digit 4 sets the parity L G L L G G.
        string Ean = Barcode.GetSymbology(TYPE.EAN13, "400638133393").Encoded_Value;
        Assert.Equal(95, Ean.Length);
        Assert.StartsWith("101" + "0001101" + "0100111", Ean); // 0 in L code, 0 in G code
        Assert.Equal("01010", Ean.Substring(45, 5));
        Assert.EndsWith("101", Ean);

        // Pharmacode reads right to left: a narrow bar is 2^i, a wide one 2^(i+1).
        Assert.Equal("1001", Barcode.GetSymbology(TYPE.PHARMACODE, "3").Encoded_Value);
        Assert.Equal("100111", Barcode.GetSymbology(TYPE.PHARMACODE, "4").Encoded_Value);

        // 5-digit add-on 52495: checksum (3*14 + 9*11) % 10 = 1 gives parity G L G L L.
        Assert.StartsWith("1011" + "0111001" + "01" + "0010011", Barcode.GetSymbology(TYPE.UPC_SUPPLEMENTAL_5DIGIT, "52495").Encoded_Value);

        // JAN-13 is EAN-13 of Japan: it must start with 49.
        Assert.ThrowsAny<System.Exception>(() => Barcode.GetSymbology(TYPE.JAN13, "400638133393"));
    }
}
