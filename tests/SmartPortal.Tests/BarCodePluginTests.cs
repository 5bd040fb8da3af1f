using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using ZXing;

namespace SmartPortal.Tests;

/// <summary>
/// The BarCode plugin as the program loads it: 1D and QR images at their addresses, read back by
/// a barcode reader.
/// </summary>
[Collection("Portal")]
public class BarCodePluginTests
{
    private readonly PortalHost Portal;

    public BarCodePluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task ImagesCarryTheirDataWithTheCheckDigitAndBadDataGetsNoImage()
    {
        // An EAN-13 of twelve digits gets its check digit (7); a QR code carries its text.
        Assert.Equal("5901234123457", await Read("/platform/barcode/?d=590123412345&t=EAN-13", BarcodeFormat.EAN_13));
        Assert.Equal("HELLO-42", await Read("/platform/barcode/?d=HELLO-42&t=Code%20128&if=jpeg", BarcodeFormat.CODE_128));
        Assert.Equal("https://example.org/q", await Read("/platform/barcode2d/?d=https://example.org/q", BarcodeFormat.QR_CODE));
        using HttpResponseMessage Bad = await Portal.Client.GetAsync(Portal.Url + "/platform/barcode/?d=12AB&t=EAN-13");
        Assert.StartsWith("text/html", Bad.Content.Headers.ContentType.ToString());
    }

    [Fact]
    public async Task ImageBodyEndsAtItsIendChunk()
    {
        // The answer is the image alone: nothing (the host's error text) follows the PNG's IEND chunk.
        foreach (string Address in new[] { "/platform/barcode/?d=5901234123457&t=EAN-13", "/platform/barcode2d/?d=123456789" })
        {
            byte[] Body = await Portal.Client.GetByteArrayAsync(Portal.Url + Address + "&_n=" + System.Guid.NewGuid().ToString("N"));
            Assert.Equal("IEND", System.Text.Encoding.ASCII.GetString(Body, Body.Length - 8, 4));
        }
    }

    private async Task<string> Read(string Address, BarcodeFormat Format)
    {
        using HttpResponseMessage Answer = await Portal.Client.GetAsync(Portal.Url + Address);
        Assert.StartsWith("image/", Answer.Content.Headers.ContentType.ToString());
        using Bitmap Image = new Bitmap(new MemoryStream(await Answer.Content.ReadAsByteArrayAsync()));
        byte[] Pixels = new byte[Image.Width * Image.Height];
        for (int Y = 0; Y < Image.Height; Y++)
            for (int X = 0; X < Image.Width; X++)
                Pixels[Y * Image.Width + X] = (byte)(Image.GetPixel(X, Y).GetBrightness() * 255);
        var Reader = new BarcodeReaderGeneric { Options = { PossibleFormats = new[] { Format }, TryHarder = true } };
        return Reader.Decode(new PlanarYUVLuminanceSource(Pixels, Image.Width, Image.Height, 0, 0, Image.Width, Image.Height, false))?.Text;
    }
}
