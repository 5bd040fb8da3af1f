using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SmsGatewayStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The SMS page of the program sends through the SmsZenmerio provider to the SMS gateway
/// stand-in (stubs/SmsGateway), started here.
/// </summary>
[Collection("Portal")]
public class SmsZenmerioPluginTests
{
    private readonly PortalHost Portal;

    public SmsZenmerioPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task TheSmsPageSendsANumberInItsInternationalFormAndAShortOneIsRefused()
    {
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", PluginTests.FreePort(IPAddress.Parse("127.0.0.2")), Folder))
        {
            Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
            foreach (string Phone in new[] { "09121234567", "9121234567", "00989121234567" })
                Assert.Equal("OK:SendData", await PluginTests.Post(Portal, "/admin/sms/save/", ("SmsPhone", Phone), ("SmsText", "Code 1234")));
            JObject[] Sent = Directory.GetFiles(Folder).Select(F => JObject.Parse(File.ReadAllText(F))).ToArray();
            Assert.Equal(3, Sent.Length);
            Assert.All(Sent, Message => Assert.Equal("00989121234567", (string)Message["phone"]));
            Assert.All(Sent, Message => Assert.Equal("Code 1234", (string)Message["text"]));

            // A number shorter than nine characters is refused before any request; the gateway's
            // own refusal comes back with its message.
            Assert.StartsWith("ERROR:", await PluginTests.Post(Portal, "/admin/sms/save/", ("SmsPhone", "0912"), ("SmsText", "Code 1234")));
            Assert.Contains("Empty message", await PluginTests.Post(Portal, "/admin/sms/save/", ("SmsPhone", "09121234567"), ("SmsText", " ")));
            Assert.Equal(3, Directory.GetFiles(Folder).Length);
        }
        Directory.Delete(Folder, true);
    }
}
