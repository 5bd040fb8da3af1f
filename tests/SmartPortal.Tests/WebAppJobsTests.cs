using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The mobile web app under /app/ on the running portal of the "Portal"
/// collection. The administrator turns on AppWebAppActive and AppWebServiceActive at the settings
/// page's save address; the start then registers the web services and the web app, as the steps
/// of the next start do (BaseWebService, PlatformWebApp, WebAppManage). A visitor has a session of
/// his own.
/// </summary>
[Collection("Portal")]
public class WebAppJobsTests
{
    private static bool Started;
    private readonly PortalHost Portal;

    public WebAppJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
        if (Started) return;
        Started = true;
        Assert.Contains("SaveSetting:2", Post(Portal.Client, "/admin/setting/save/", ("AppWebAppActive", "true"), ("AppWebServiceActive", "true")).Result);
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        PlatformWebApp.Initial();
        WebAppManage.Initial();
    }

    private HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    private Task<string> Get(HttpClient Client, string Path) => Portal.Get(Path, Client);

    private Task<string> Post(HttpClient Client, string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, Client, Fields);

    [Fact]
    public async Task AppLogInFromItsPageOpensASessionOfTheApp()
    {
        HttpClient Visitor = NewClient();
        // A plain visit to the log-in is no failed log-in.
        Assert.DoesNotContain("USER_LOGIN_ERROR", await Get(Visitor, "/app/user/login/"));
        // A protected app page falls through to the log-in for a visitor.
        string Page = await Get(Visitor, "/app/user/dashboard/");
        Assert.Contains("form-action=\"/app/user/login/\"", Page);
        Assert.Contains("<input type=\"password\" id=\"Password\"", Page);
        // The browser opens it in a page that carries the script its button needs.
        Assert.Contains("/javascript/platform.js", Page);
        // The button's "/?security=..." is relative to the form; a wrong password draws the form again.
        Assert.DoesNotContain("location.href", await Post(Visitor, "/app/user/login/?security=1", ("UserName", PortalHost.AdminName), ("Password", "wrong")));
        Assert.Contains("location.href=\"" + Portal.Url + "/app/\"", await Post(Visitor, "/app/user/login/?security=1", ("UserName", PortalHost.AdminName), ("Password", PortalHost.AdminPassword)));
        // The session is the web app's: its pages read it, the log-in is not drawn again.
        Page = await Get(Visitor, "/app/user/dashboard/");
        Assert.DoesNotContain("id=\"Password\"", Page);
        Assert.Contains("Dashboard", Page);
        Assert.Contains("location.href=\"/app/\"", await Get(Visitor, "/app/user/logout/"));
        Assert.Contains("id=\"Password\"", await Get(Visitor, "/app/user/dashboard/"));
    }

    [Fact]
    public async Task AppStartShowsTheApplicationThatTheStartServiceGives()
    {
        // "/app/" of a visitor runs "/app/start/", which reads "/services/start/" within the request.
        string Start = await Get(NewClient(), "/app/");
        Assert.Contains("id=\"ApplicationTitle\" class=\"sp-r\" aria-disabled=\"false\" autocomplete=\"off\">SmartPortal<", Start);
        Assert.Contains("/user/login/'", Start);
        Assert.DoesNotContain("Error", Start);
    }

    [Fact]
    public async Task AdminWebAppPageShowsTheAppInItsTemplate()
    {
        string Page = await Get(Portal.Client, "/Admin/WebApp/?_ActType=Inline");
        Assert.Contains("<div class=\"sp-webapp\">", Page);
        Assert.DoesNotContain("ErrorFindPage", Page);
    }

    [Fact]
    public void ACardItemIsDrawnWithItsTemplate()
    {
        using var User = new AdvUser();
        using var RunOption = new RunOption("Test", ActType.Run);
        JsonList Items = new JsonArray();
        JsonItem Card = Items.Add("", "");
        Card.Items = new JsonObject();
        Card.Items.Add("Type", "OneCard");
        Card.Items.Add("Title", "Sales");
        string Template = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Card.htmll", ActionCache.None, out ActionMessage _).ToString();
        Assert.NotEqual("", Template);
        string Drawn = (string)typeof(Application).Assembly.GetType("SmartPlatform.Objects.UltraApp.UltraApp").GetMethod("Draw").Invoke(null, new object[] { User, RunOption, Items });
        Assert.Contains(Template, Drawn);
    }
}
