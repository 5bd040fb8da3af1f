using System.Net;
using System.Net.Sockets;
using Smart;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs Print.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../011_part/Print.csproj" /&gt;.
/// No printer is touched: the print request below fails in its download, before PrintDocument.
/// </summary>
public class PrintPluginTests
{
    [Fact]
    public void ConstructorRegistersThePrintPages()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new Print(User, RunOption);

            ActionItem Url = Application.Actions.CheckUrl(0, "/platform/print/");
            Assert.NotNull(Url);
            Assert.Equal("Print", Url.ActName);
            Assert.Equal(SecurityType.NoCheckin, Url.SecurityType);

            ActionItem Image = Application.Actions.CheckUrl(0, "/platform/print/image/");
            Assert.NotNull(Image);
            Assert.Equal("PrintImage", Image.ActName);
        }
    }

    [Fact]
    public void TheSameUrlIsNotPrintedTwiceInARow()
    {
        // A port nobody listens on: the download fails, so nothing reaches the printer.
        TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Address = "http://127.0.0.1:" + Port + "/label-" + System.Guid.NewGuid().ToString("N") + ".png";

        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("Print", ActType.NoParameter))
        {
            DetailList Detail = new DetailList();
            Detail.Add("PrintUrl", Address);

            ActionResult First = PrintUrl._Print(User, RunOption, Detail);
            Assert.Equal("Error Print in Download", First.ToString());

            // The second request for the same address is answered without downloading again.
            ActionResult Second = PrintUrl._Print(User, RunOption, Detail);
            Assert.NotEqual("Error Print in Download", Second.ToString());
        }
    }
}
