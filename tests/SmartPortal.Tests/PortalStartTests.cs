using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The portal as Program starts it (CreateHostBuilder, Startup) on loopback, once for the tests of
/// the "Portal" collection, the way the README takes a new user: without a database "/" is the
/// install page; with the settings naming an empty database of the stand-in SQL Server, "/" is the
/// repair page, whose steps run from their URL and the last of which stops the host; started again,
/// the program runs on the new database and the install data's administrator signs in. Client keeps
/// his session; the host keeps running for the tests.
/// </summary>
public class PortalHost : IAsyncLifetime
{
    public const string AdminName = "administrator";
    public const string AdminPassword = "Portal-Admin1";

    private IWebHost Host;
    public HttpStatusCode Status;
    public string Body;
    public ApplicationMode InstallMode, RepairMode;
    public readonly List<string> Steps = new List<string>();
    public string Url, ConnectionString, Root, LoginBody;
    public readonly CookieContainer Cookies = new CookieContainer();
    public HttpClient Client;

    /// <summary>A GET of its own address (answers are cached for 10 s by address), by the
    /// administrator's Client or by With.</summary>
    public Task<string> Get(string Path, HttpClient With = null) =>
        (With ?? Client).GetStringAsync(Url + Path + (Path.Contains('?') ? "&" : "?") + "_n=" + System.Guid.NewGuid().ToString("N"));

    /// <summary>A form posted by the administrator's Client or by With; Inline as the page's script
    /// posts it (its _ActType: the answer without the page template).</summary>
    public async Task<string> Post(string Path, bool Inline, HttpClient With, IEnumerable<(string Name, string Value)> Fields)
    {
        var Form = new List<KeyValuePair<string, string>>();
        if (Inline) Form.Add(new("_ActType", "Inline"));
        foreach (var (Name, Value) in Fields) Form.Add(new KeyValuePair<string, string>(Name, Value));
        using HttpResponseMessage Answer = await (With ?? Client).PostAsync(Url + Path, new FormUrlEncodedContent(Form));
        return await Answer.Content.ReadAsStringAsync();
    }

    /// <summary>The first value that a query of the installed database answers (null for none or NULL).</summary>
    public object Scalar(string Sql)
    {
        using var Connection = new Microsoft.Data.SqlClient.SqlConnection(ConnectionString);
        Connection.Open();
        using var Command = new Microsoft.Data.SqlClient.SqlCommand(Sql, Connection);
        object Result = Command.ExecuteScalar();
        return Result is System.DBNull ? null : Result;
    }

    private static string FreeUrl()
    {
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        string Free = "http://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port;
        Listener.Stop();
        return Free;
    }

    public async Task InitializeAsync()
    {
        Client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
        // As a browser names itself: the session keeps the browser's name (UserSessions.SessionNote).
        Client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/156.0.0.0 Safari/537.36");
        Url = FreeUrl();
        using (IWebHost Install = SmartPortal.Program.CreateHostBuilder(new string[0]).UseUrls(Url).Build())
        {
            await Install.StartAsync();
            InstallMode = Application.ApplicationMode;
            using HttpResponseMessage Response = await Client.GetAsync(Url + "/");
            Status = Response.StatusCode;
            Body = await Response.Content.ReadAsStringAsync();
            await Install.StopAsync();
        }

        // The content root of the installed program: its settings name a database of the stand-in;
        // its install data, page templates, plugins and browser files are those of the build.
        Root = Path.Combine(Path.GetTempPath(), "portal-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(Root, "platform"));
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "platform", "install.json"), Path.Combine(Root, "platform", "install.json"));
        ConnectionString = SqlServerFixture.Shared.ConnectionString("Portal");
        File.WriteAllText(Path.Combine(Root, "appSettings.json"), File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "appSettings.json"))
            .Replace("\"ConnectionString\": \"\"", "\"ConnectionString\": \"" + ConnectionString + "\""));
        foreach (string Folder in new[] { "plugins", "wwwroot", Path.Combine("platform", "Pages") })
        {
            string Built = Path.Combine(System.AppContext.BaseDirectory, Folder);
            if (!Directory.Exists(Built))
            {
                Built = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../SmartPortal", Folder));
            }
            if (Directory.Exists(Built))
            {
                Directory.CreateSymbolicLink(Path.Combine(Root, Folder), Built);
            }
        }
        // The steps that the install page left in the process.
        Application.Tasks = null;
        Application.Verifications = null;

        Url = FreeUrl();
        using (IWebHost Repair = SmartPortal.Program.CreateHostBuilder(new string[0]).UseContentRoot(Root).UseUrls(Url).Build())
        {
            await Repair.StartAsync();
            RepairMode = Application.ApplicationMode;
            // Start, Verification, Save, InstallApplication, InstallProgram and Restart.
            for (int Step = 0; Step < 6; Step++)
            {
                using HttpResponseMessage Run = await Client.PostAsync(Url + "/run/", null);
                Steps.Add(await Run.Content.ReadAsStringAsync());
            }
            await Repair.WaitForShutdownAsync();
        }

        // A process starts the platform once: a new one has the platform's short items empty.
        ((System.Collections.IDictionary)typeof(UltraPlatform).GetField("Items", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Url = FreeUrl();
        Host = SmartPortal.Program.CreateHostBuilder(new string[0]).UseContentRoot(Root).UseUrls(Url).Build();
        await Host.StartAsync();
        // A person reads the log-in's captcha off its image (BrowserScriptTests draws it); the
        // tests sign in without one.
        Application.IsShowCaptcha = false;
        LoginBody = await SignIn(Client, AdminName, AdminPassword);
    }

    /// <summary>The log-in page's form sent by a client; the answer's text.</summary>
    public async Task<string> SignIn(HttpClient SomeClient, string UserName, string Password)
    {
        using HttpResponseMessage Login = await SomeClient.PostAsync(Url + "/user/login/",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["UserName"] = UserName, ["Password"] = Password }));
        return await Login.Content.ReadAsStringAsync();
    }

    public async Task DisposeAsync()
    {
        Client.Dispose();
        await Host.StopAsync();
        Host.Dispose();
    }
}

[CollectionDefinition("Portal")]
public class PortalCollection : ICollectionFixture<PortalHost>
{
}

[Collection("Portal")]
public class PortalStartTests
{
    private readonly PortalHost Portal;

    public PortalStartTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public void WithoutDatabaseRootAnswersTheInstallPage()
    {
        Assert.Equal(HttpStatusCode.OK, Portal.Status);
        Assert.Equal(ApplicationMode.Install, Portal.InstallMode);
        // DefaultInstall.Draw: the main division and its Run/Reset/ConsoleLog buttons.
        Assert.Contains("id=\"divMain\"", Portal.Body);
        Assert.Contains(">" + Application.Title(Titles.Install) + "<", Portal.Body);
        Assert.Contains("\"Run\"", Portal.Body);
        Assert.Contains("\"Reset\"", Portal.Body);
        Assert.Contains("\"ConsoleLog\"", Portal.Body);
        Assert.DoesNotContain("ErrorFindElement", Portal.Body);
    }
}
