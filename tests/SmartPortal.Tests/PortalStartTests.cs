using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// One start of the portal as Program starts it (CreateHostBuilder, Startup) on a free loopback
/// port, without a database, and its answer to GET /. The tests of the "Portal" collection share it.
/// </summary>
public class PortalHost : IAsyncLifetime
{
    private IWebHost Host;
    public HttpStatusCode Status;
    public string Body;
    public string Url;

    public async Task InitializeAsync()
    {
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port;
        Listener.Stop();
        Host = SmartPortal.Program.CreateHostBuilder(new string[0]).UseUrls(Url).Build();
        await Host.StartAsync();
        using var Client = new HttpClient();
        using HttpResponseMessage Response = await Client.GetAsync(Url + "/");
        Status = Response.StatusCode;
        Body = await Response.Content.ReadAsStringAsync();
    }

    public async Task DisposeAsync()
    {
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
        Assert.Equal(ApplicationMode.Install, Application.ApplicationMode);
        // DefaultInstall.Draw: the main division and its Run/Reset/ConsoleLog buttons.
        Assert.Contains("id=\"divMain\"", Portal.Body);
        Assert.Contains(">" + Application.Title(Titles.Install) + "<", Portal.Body);
        Assert.Contains("\"Run\"", Portal.Body);
        Assert.Contains("\"Reset\"", Portal.Body);
        Assert.Contains("\"ConsoleLog\"", Portal.Body);
        Assert.DoesNotContain("ErrorFindElement", Portal.Body);
    }
}
