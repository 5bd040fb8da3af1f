using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// From an empty database to the first administrator's session, the way the README tells it: the
/// program's settings name an empty database of the stand-in, so "/" is the repair page; its steps
/// run from their URL and the last one stops the host. The program then starts again as its start
/// command starts it, in a process of its own (a process starts the platform once), runs on the new
/// database, the install data's administrator signs in and the users page lists him.
/// </summary>
public class InstallToLoginTests
{
    [Fact]
    public async Task RepairStepsOnAnEmptyDatabaseLeadToTheAdministratorsSession()
    {
        string Root = Path.Combine(Path.GetTempPath(), "portal-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(Root, "platform"));
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "platform", "install.json"), Path.Combine(Root, "platform", "install.json"));
        File.WriteAllText(Path.Combine(Root, "appSettings.json"), File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "appSettings.json"))
            .Replace("\"ConnectionString\": \"\"", "\"ConnectionString\": \"" + SqlServerFixture.Shared.ConnectionString("Install") + "\""));
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        string Url = "http://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port;
        Listener.Stop();
        var Cookies = new CookieContainer();
        using var Client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
        // The steps of a page and the plugins' checks that other tests left in the process; the
        // shipped settings load no plugin.
        Application.Tasks = null;
        Application.Verifications = null;

        using (IWebHost Repair = SmartPortal.Program.CreateHostBuilder(new string[0]).UseContentRoot(Root).UseUrls(Url).Build())
        {
            await Repair.StartAsync();
            Assert.Equal(ApplicationMode.Verification, Application.ApplicationMode);
            // Start, Verification, Save, InstallApplication, InstallProgram and Restart.
            for (int Step = 0; Step < 6; Step++)
            {
                using HttpResponseMessage Run = await Client.PostAsync(Url + "/run/", null);
                Assert.Contains("RanToCompletion", await Run.Content.ReadAsStringAsync());
            }
            await Repair.WaitForShutdownAsync();
        }

        var Start = new ProcessStartInfo("dotnet") { WorkingDirectory = Root, RedirectStandardOutput = true };
        Start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "SmartPortal.dll"));
        Start.ArgumentList.Add("--urls");
        Start.ArgumentList.Add(Url);
        using Process Portal = Process.Start(Start);
        Portal.OutputDataReceived += (Sender, Line) => { };
        Portal.BeginOutputReadLine();
        try
        {
            HttpResponseMessage Login = null;
            for (int Try = 0; Try < 120 && Login == null; Try++)
            {
                try
                {
                    Login = await Client.PostAsync(Url + "/user/login/",
                        new FormUrlEncodedContent(new Dictionary<string, string> { ["UserName"] = "administrator", ["Password"] = "Portal-Admin1" }));
                }
                catch (HttpRequestException)
                {
                    await Task.Delay(500);
                }
            }
            Assert.Contains("location.href=\"" + Url + "/admin/\"", await Login.Content.ReadAsStringAsync());
            Assert.NotNull(Cookies.GetCookies(new System.Uri(Url))["Cookie.token"]);
            Assert.Contains("sp-f-group\">administrator<", await Client.GetStringAsync(Url + "/admin/user/search/"));
        }
        finally
        {
            Portal.Kill(true);
        }
    }
}
