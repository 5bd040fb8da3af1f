using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs SmsZenmerio.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../003_part/SmsZenmerio.csproj" /&gt;.
/// </summary>
public class SmsZenmerioPluginTests
{
    [Fact]
    public void ConstructorRegistersZenmerioAsAMessageProvider()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new SmsZenmerio(User, RunOption);

            // AdvSms.SendSms picks the provider by the name given in "Provider".
            MessageProvider Provider = Application.MessageProviders["Zenmerio"];
            Assert.NotNull(Provider);
            Assert.Equal("SendSms", Provider.ProviderAction.Method.Name);
            Assert.Equal("SmsZenmerioService", Provider.ProviderAction.Method.DeclaringType.Name);
        }
    }

    [Fact]
    public async Task SmsIsPostedAsJsonToTheSettingAddressWithTheInternationalNumber()
    {
        // 127.0.0.1 and localhost are refused by AntiSsrf; 127.0.0.2 is loopback too on Linux.
        TcpListener Free = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Server = "http://127.0.0.2:" + Port + "/Services/sms/send/";
        Application.AppSettings.AddReplace("SmsZenmerioUrl", Server);

        global::Business OldBusiness = Application.DefaultBusiness;
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        using (JsonList BusinessBase = new JsonObject())
        using (HttpListener Listener = new HttpListener())
        {
            BusinessBase.Add("BusinessCode", "B-42");
            // A user who is not signed in gets the default business.
            Application.DefaultBusiness = new global::Business(User, RunOption, 0, BusinessBase);
            try
            {
                Listener.Prefixes.Add(Server);
                Listener.Start();
                new SmsZenmerio(User, RunOption);

                string Method = null, ContentType = null;
                JObject Body = null;
                Task Answer = Task.Run(async () =>
                {
                    HttpListenerContext Context = await Listener.GetContextAsync();
                    Method = Context.Request.HttpMethod;
                    ContentType = Context.Request.ContentType;
                    Body = JObject.Parse(new StreamReader(Context.Request.InputStream).ReadToEnd());
                    byte[] Reply = System.Text.Encoding.UTF8.GetBytes("{\"Result\":{\"SmsResult\":\"ok\"},\"identifier\":\"77\"}");
                    Context.Response.ContentType = "application/json";
                    Context.Response.OutputStream.Write(Reply, 0, Reply.Length);
                    Context.Response.Close();
                });

                using (JsonList Sms = new JsonArray())
                {
                    Sms.Add("SmsPhone", "09121234567");
                    Sms.Add("SmsText", "Hello");
                    ActionResult Result = Application.MessageProviders["Zenmerio"].ProviderAction(User, RunOption, Sms);
                    await Answer;

                    Assert.Equal("POST", Method);
                    Assert.StartsWith("application/json", ContentType);
                    Assert.Equal("B-42", (string)Body["BusinessGuid"]);
                    Assert.Equal("00989121234567", (string)Body["SmsPhone"]);
                    Assert.Equal("Hello", (string)Body["SmsText"]);

                    Assert.Equal(ResultType.Success, Result.ResultType);
                    Assert.Equal("77", (string)JObject.Parse(Result.ToString())["Identifier"]);
                }
            }
            finally
            {
                Application.DefaultBusiness = OldBusiness;
            }
        }
    }

    [Fact]
    public void ANumberShorterThanNineDigitsIsRefusedWithoutARequest()
    {
        // The number is checked before any request, so the plain "Error" comes back.
        global::Business OldBusiness = Application.DefaultBusiness;
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        using (JsonList BusinessBase = new JsonObject())
        {
            BusinessBase.Add("BusinessCode", "B-42");
            Application.DefaultBusiness = new global::Business(User, RunOption, 0, BusinessBase);
            try
            {
                new SmsZenmerio(User, RunOption);
                using (JsonList Sms = new JsonArray())
                {
                    Sms.Add("SmsPhone", "0912");
                    Sms.Add("SmsText", "Hello");
                    ActionResult Result = Application.MessageProviders["Zenmerio"].ProviderAction(User, RunOption, Sms);
                    Assert.Equal(ResultType.Error, Result.ResultType);
                    Assert.Equal("Error", Result.ToString());
                }
            }
            finally
            {
                Application.DefaultBusiness = OldBusiness;
            }
        }
    }
}
