using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TaxCollector;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs IranTax.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../002_taxCollector/IranTax.csproj" /&gt;.
/// </summary>
public class IranTaxPluginTests
{
    [Fact]
    public void ConstructorRegistersTheTaxPagesAndLoadsTheErrorTexts()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new IranTax(User, RunOption);

            foreach (string Url in new[] { "/Platform/IranTax/", "/Platform/IranTax/Start/", "/Platform/IranTax/Send/",
                "/Platform/IranTax/Sends/", "/Platform/IranTax/check/", "/Platform/IranTax/verify/", "/Platform/IranTax/TaxId/" })
            {
                ActionItem Item = Application.Actions.CheckUrl(0, Url);
                Assert.NotNull(Item);
                Assert.Equal("IranTax", Item.ActRun.Method.DeclaringType.Name);
            }

            // ShowResult explains a numeric error code of the tax server from this table.
            Assert.True(TaxError.List.ContainsKey(4017));
        }
    }

    [Fact]
    public void TaxIdIsMemoryIdDayAndSerialInHexWithAVerhoeffCheckDigit()
    {
        // 2023-01-01 is day 19358 (0x4B9E) since 1970-01-01; serial 255 is 0xFF. The check digit is
        // the Verhoeff digit of "65" (A) + "11216" + "019358" + "000000000255".
        Assert.Equal("A1121604B9E00000000FF4", TaxCollectorHelper.GenerateTaxId("A11216", 255, new DateTime(2023, 1, 1)));
        Assert.Equal(3, TaxCollectorHelper.Verhoeff("236"));
    }

    [Fact]
    public async Task TokenIsAskedFromTheServerOfTheSettingWithASignedPacket()
    {
        int Port;
        TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
        Free.Start();
        Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Server = "http://127.0.0.1:" + Port + "/req/";
        Application.AppSettings.AddReplace("IranTaxServer", Server);

        using (RSA Key = RSA.Create(2048))
        using (HttpListener Listener = new HttpListener())
        {
            Listener.Prefixes.Add(Server);
            Listener.Start();
            BusinessTax Business = new BusinessTax(1) { BusinessCode = "A11216", PrivateKey = Convert.ToBase64String(Key.ExportPkcs8PrivateKey()) };
            Assert.Equal(Server, Business.TaxServer);

            string Path = null;
            bool Signed = false;
            Task Answer = Task.Run(async () =>
            {
                HttpListenerContext Context = await Listener.GetContextAsync();
                Path = Context.Request.Url.AbsolutePath;
                JObject Body = JObject.Parse(new StreamReader(Context.Request.InputStream).ReadToEnd());
                Dictionary<string, string> Headers = new Dictionary<string, string>
                {
                    ["requestTraceId"] = Context.Request.Headers["requestTraceId"],
                    ["timestamp"] = Context.Request.Headers["timestamp"]
                };
                Signed = (string)Body["packet"]["data"]["username"] == "A11216" &&
                    Key.VerifyData(Encoding.UTF8.GetBytes(TaxCollectorHelper.Normalize(Body["packet"], Headers)),
                        Convert.FromBase64String((string)Body["signature"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                byte[] Reply = Encoding.UTF8.GetBytes("{\"result\":{\"data\":{\"token\":\"T1\",\"expiresIn\":" +
                    DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() + "}}}");
                Context.Response.OutputStream.Write(Reply, 0, Reply.Length);
                Context.Response.Close();
            });

            TaxCollectorGetTokenResponseModel Token = await new TaxCollectorHelper(Business.BusinessCode, Business.PrivateKey, Business.isSelf, Business.isSandBox, Business.TaxServer).GET_TOKEN(null, null);
            await Answer;

            Assert.Equal("/req/api/self-tsp/sync/GET_TOKEN", Path);
            Assert.True(Signed);
            Assert.True(Token.success);
            Assert.Equal("T1", Token.token);
            // The expiry is a file time, the unit IranTax.Token compares with DateTime.Now.
            Assert.True(Token.expiresIn > DateTime.Now.ToFileTime());
        }
    }

    [Fact]
    public async Task WithoutAServerAddressNoRequestIsSent()
    {
        TaxCollectorGetTokenResponseModel Token = await new TaxCollectorHelper("A11216", "key", true, true, "").GET_TOKEN(null, null);
        Assert.False(Token.success);
        Assert.False(string.IsNullOrEmpty(Token.erorr));
    }
}
