using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The Print plugin. No printer is installed for the tests: a request for an unknown printer goes
/// as far as the printer (the download and the image succeed) and fails there.
/// </summary>
[Collection("Portal")]
public class PrintPluginTests
{
    private readonly PortalHost Portal;

    public PrintPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task AnImageAddressIsFetchedForThePrinterAndTheSameAddressIsNotPrintedTwice()
    {
        string Image = Portal.Url + "/platform/barcode2d/?d=print-" + System.Guid.NewGuid().ToString("N");
        Assert.Equal("Error Print", await PluginTests.Post(Portal, "/platform/print/", ("PrintUrl", Image), ("PrintName", "NoSuchPrinter"), ("PrintWidth", "300"), ("PrintHeight", "300")));
        // A print that failed is tried again for the same address.
        Assert.Equal("Error Print", await PluginTests.Post(Portal, "/platform/print/", ("PrintUrl", Image), ("PrintName", "NoSuchPrinter")));
        // An address that does not answer stops before the printer.
        string Nothing = "http://127.0.0.1:" + PluginTests.FreePort(IPAddress.Loopback) + "/label.png";
        Assert.Equal("Error Print in Download", await PluginTests.Post(Portal, "/platform/print/", ("PrintUrl", Nothing), ("PrintName", "NoSuchPrinter")));
    }

    [Fact]
    public async Task AnImageOnAnotherServerThanThePortalIsNotFetched()
    {
        // The portal's own barcode image, served by another server of this machine.
        byte[] Png = await Portal.Client.GetByteArrayAsync(Portal.Url + "/platform/barcode2d/?d=elsewhere");
        int Port = PluginTests.FreePort(IPAddress.Loopback);
        using HttpListener Other = new HttpListener();
        Other.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        Other.Start();
        _ = Task.Run(async () =>
        {
            HttpListenerContext Context = await Other.GetContextAsync();
            Context.Response.ContentType = "image/png";
            await Context.Response.OutputStream.WriteAsync(Png);
            Context.Response.Close();
        });
        Assert.Equal("Error Print in Download", await PluginTests.Post(Portal, "/platform/print/", ("PrintUrl", "http://127.0.0.1:" + Port + "/label.png"), ("PrintName", "NoSuchPrinter"), ("PrintWidth", "300"), ("PrintHeight", "300")));
    }
}
