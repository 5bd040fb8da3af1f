using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The JSON services, the web-API admin, the pickers, help and the IranTax console's check button
/// on the running portal of the "Portal" collection. The administrator turns
/// on AppWebServiceActive at the settings page's save address; the start then registers the
/// services and the web-API admin (BaseWebService, WebApi). A services client signs in at
/// /services/login/ with a session of his own.
/// </summary>
[Collection("Portal")]
public class ServicesHelpToolsTests
{
    private static bool Started;
    private readonly PortalHost Portal;

    public ServicesHelpToolsTests(PortalHost Portal)
    {
        this.Portal = Portal;
        if (Started) return;
        Started = true;
        Assert.Contains("SaveSetting:1", Post(null, "/admin/setting/save/", ("AppWebServiceActive", "true")).Result);
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        typeof(Application).Assembly.GetType("WebApi").GetMethod("Initial").Invoke(null, null);
    }

    private static HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    private Task<string> Post(HttpClient Client, string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, Client, Fields);

    [Fact]
    public async Task TheServicesLogInKeyValidatesAndItsSessionReadsProfileAndPrograms()
    {
        HttpClient App = NewClient();
        string Login = await Post(App, "/services/login/", ("UserName", PortalHost.AdminName), ("Password", PortalHost.AdminPassword));
        string Key = Regex.Match(Login, "\"UserKey\":\"([^\"]+)\"").Groups[1].Value;
        Assert.Equal("{\"Status\":\"Ok\"}", await Post(NewClient(), "/services/login/validate/", ("UserKey", Key)));
        Assert.Equal("ErrorSecurityCode", await Post(NewClient(), "/services/login/validate/", ("UserKey", "00000000-0000-0000-0000-000000000000")));
        // The profile of a later request reads the user's row.
        Assert.Contains("\"Name\":\"Portal Administrator\"", await Post(App, "/services/profile/"));
        Assert.Contains("\"Programs\":[{\"Id\":", await Post(App, "/services/program/"));
    }

    [Fact]
    public async Task TheApplicationServiceAnswersAVisitorAndTheServicesAnswerAfterARestart()
    {
        Assert.Contains("\"PageType\":\"ServicePanel\"", await Post(NewClient(), "/services/application/"));
        Assert.Contains("\"IsService\":\"True\"", await Post(null, "/services/restart/"));
        Assert.Contains("\"Businesses\":[{\"Id\":1", await Post(null, "/services/business/"));
    }

    [Fact]
    public async Task HelpIsAnsweredByItsServiceSearchedAndShownByObjectAndArea()
    {
        string Object = PluginTests.Sql(Portal.ConnectionString, "INSERT INTO ObjectHelps (ObjectId, HelpCode, HelpType, HelpTitle, HelpNote, HelpImage, Deleted) VALUES (9001, NEWID(), 1, N'Quokka', N'First note', N'', 0), (9001, NEWID(), 1, N'Second', N'Other note', N'', 0); SELECT 9001");
        Assert.Contains("\"Items\":[{\"Title\":\"Quokka\",\"Value\":\"First note\"},{\"Title\":\"Second\",\"Value\":\"Other note\"}]", await Post(NewClient(), "/services/help/?ObjectId=" + Object));
        Assert.Contains("value=\"--Quokka\"", await Post(null, "/admin/help/search/?Text=Quokk"));
        string Shown = await Post(null, "/admin/help/object/?ObjectId=" + Object);
        Assert.Contains("<h2>Quokka</h2>", Shown);
        Assert.Contains("Other note", Shown);
        string Area = Path.Combine(Portal.Root, "platform", "help", "English");
        Directory.CreateDirectory(Area);
        File.WriteAllText(Path.Combine(Area, "quokkas.htm"), "<p>About quokkas</p>");
        Assert.Equal("<p>About quokkas</p>", await Post(null, "/admin/help/quokkas/"));
        Directory.Delete(Path.Combine(Portal.Root, "platform", "help"), true);
    }

    [Fact]
    public async Task TheWebApiAdminListsTheServicesSavesTheUpgradeAndShowsARefusedRun()
    {
        string Objects = await Post(null, "/admin/webapi/objects/");
        Assert.Contains("title=\"ServiceLogin\"", Objects);
        Assert.Contains("title=\"ServiceProfile\"", Objects);
        // The Upgrade form's Save (/savebase/) is relative to its form's address.
        string Form = Regex.Match(await Post(null, "/admin/webapi/upgrade/"), "form-action=\"([^\"]+)\"").Groups[1].Value;
        Assert.Contains("Save 1 Error 0", await Post(null, Form + "savebase/", ("AppWebServiceUpgradeVersion", "12.0.1")));
        Assert.Contains("\"UpgradeVersion\":\"12.0.1\"", await Post(NewClient(), "/services/upgrade/"));
        Assert.Contains("value=\"12.0.1\"", await Post(null, "/admin/webapi/upgrade/"));
        // The program's own 127.0.0.1 is refused by the outbound check, which the page names.
        Assert.Contains("Error StatusCode0:Anti SSRF", await Post(null, "/admin/webapi/run/", ("LogTitle", "/services/start/"), ("LogText", "{}")));
    }

    [Fact]
    public async Task TheWebApiRunUnderAnotherAddressOfThisMachineIsRefusedToo()
    {
        // The page opened under 127.0.0.2 (the address the browser names), which the service call
        // then posts to.
        using var Request = new HttpRequestMessage(HttpMethod.Post, Portal.Url + "/admin/webapi/run/")
        {
            Content = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("_ActType", "Inline"), new("LogTitle", "/services/start/"), new("LogText", "{}") })
        };
        Request.Headers.Host = "127.0.0.2:" + new System.Uri(Portal.Url).Port;
        using HttpResponseMessage Answer = await Portal.Client.SendAsync(Request);
        Assert.Contains("Error StatusCode0:Anti SSRF", await Answer.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ThePickersAnswerTheirPathsVerbs()
    {
        Assert.Contains("Hawaii\n", await Post(null, "/platform/Zone/list/"));
        Assert.Contains("<select id=\"Country\"", await Post(null, "/platform/Country/select/"));
        Assert.Contains("<select id=\"Currency\"", await Post(null, "/platform/Currency/select/"));
    }

    [Fact]
    public async Task TheIranTaxConsolesCheckButtonLooksUpAtTheConsolesAddress()
    {
        // The tax settings and the server stand-in of the plugin's tests.
        _ = new IranTaxPluginTests(Portal);
        // It sends its form (the code's field) to the look-up, whose answer shows under it.
        Assert.Contains("submit('page','/Platform/IranTax/Code2/','divCheckResult',''", await Post(null, "/Platform/IranTax/"));
    }
}
