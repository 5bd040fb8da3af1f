using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using SmsGatewayStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The SmsZenmerio provider against the SMS gateway stand-in (stubs/SmsGateway), started here.
/// </summary>
public class SmsZenmerioPluginTests
{
    [Fact]
    public void ANumberGoesOutInItsInternationalFormAndAShortOneIsRefused()
    {
        TcpListener Free = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());

        global::Business OldBusiness = Application.DefaultBusiness;
        using (SmsGateway Gateway = SmsGateway.Start("127.0.0.2", Port, Folder))
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        using (JsonList BusinessBase = new JsonObject())
        {
            Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
            BusinessBase.Add("BusinessCode", "B-42");
            // A user who is not signed in gets the default business.
            Application.DefaultBusiness = new global::Business(User, RunOption, 0, BusinessBase);
            try
            {
                new SmsZenmerio(User, RunOption);
                foreach (string Phone in new[] { "09121234567", "9121234567", "00989121234567" })
                    Assert.Equal(ResultType.Success, Send(User, RunOption, Phone, "Code 1234").ResultType);

                string[] Sent = Directory.GetFiles(Folder);
                Assert.Equal(3, Sent.Length);
                foreach (string File in Sent)
                {
                    JObject Message = JObject.Parse(System.IO.File.ReadAllText(File));
                    Assert.Equal("00989121234567", (string)Message["phone"]);
                    Assert.Equal("Code 1234", (string)Message["text"]);
                    Assert.Equal("B-42", (string)Message["business"]);
                }

                // A number shorter than nine characters is refused before any request.
                ActionResult Short = Send(User, RunOption, "0912", "Code 1234");
                Assert.Equal(ResultType.Error, Short.ResultType);
                Assert.Equal("Error", Short.ToString());
                // The gateway's refusal comes back with the gateway's message.
                ActionResult Empty = Send(User, RunOption, "09121234567", " ");
                Assert.Equal(ResultType.Error, Empty.ResultType);
                Assert.Equal("Empty message", Empty.ToString());
                Assert.Equal(3, Directory.GetFiles(Folder).Length);
            }
            finally
            {
                Application.DefaultBusiness = OldBusiness;
                Directory.Delete(Folder, true);
            }
        }
    }

    private static ActionResult Send(AdvUser User, RunOption RunOption, string Phone, string Text)
    {
        using (JsonList Sms = new JsonArray())
        {
            Sms.Add("SmsPhone", Phone);
            Sms.Add("SmsText", Text);
            return Application.MessageProviders["Zenmerio"].ProviderAction(User, RunOption, Sms);
        }
    }
}
