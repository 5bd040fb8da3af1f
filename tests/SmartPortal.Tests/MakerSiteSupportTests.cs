/*
 * Drives the platform and business registration pages and the support sign-in against a maker site
 * that each test starts locally, and checks what the portal does with that site's answers.
 * StartSite points the shared WebSiteApp setting at the running site. Every test therefore saves
 * the shipped value first and puts it back in finally, because the tests of the "Portal"
 * collection share one PortalHost and one Application.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MakerSiteStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The registration pages and the support sign-in against the maker's site stand-in
/// (stubs/MakerSite), started here and named by the setting WebSiteApp.
/// </summary>
[Collection("Portal")]
public class MakerSiteSupportTests
{
    private readonly PortalHost Portal;

    public MakerSiteSupportTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Takes a free port on its own loopback address and reads the site's answers from
    /// MakerSite.json beside the test assembly. Disposing the site stops it but leaves WebSiteApp
    /// pointing at it until the caller restores the setting, which the stopped-site check below
    /// relies on.
    /// </summary>
    private static MakerSite StartSite()
    {
        MakerSite Site = MakerSite.Start("127.0.0.2", PluginTests.FreePort(IPAddress.Parse("127.0.0.2")), Path.Combine(AppContext.BaseDirectory, "MakerSite.json"));
        Application.AppSettings.AddReplace("WebSiteApp", Site.Address);
        return Site;
    }

    [Fact]
    public async Task BothRegisterPagesShowTheSitesRefusalAndRegisterNothing()
    {
        string Shipped = Application.AppSettings.GetString("WebSiteApp");
        // The row count is taken before the loop and compared after it, which shows that a refused
        // registration writes no setting row.
        object Settings = Portal.Scalar("select count(*) from ApplicationSettings");
        Application.Settings.AddReplace("RegKey", "TEST-KEY-45");
        try
        {
            using (StartSite())
            {
                // The business page needs the default business's id and the Detail source to reach
                // the same registration call as the platform page.
                foreach (string Page in new[] { "/admin/platform/register/", "/admin/business/register/?businessId=" + Application.DefaultBusiness.BusinessId + "&_Source=Detail" })
                {
                    string Answer = await Portal.Get(Page);
                    // The expected text is an exact JSON fragment, so the site's refusal must echo
                    // the RegKey set above, with the keys in this order.
                    Assert.Contains("\"Status\":\"Refused\",\"RegKey\":\"TEST-KEY-45\"", Answer);
                    Assert.Contains("grants no licence", Answer);
                }
            }
            Assert.Equal(Settings, Portal.Scalar("select count(*) from ApplicationSettings"));
            // With the site stopped the page shows its own load error.
            Assert.Contains("Cannot Connection WebSite", await Portal.Get("/admin/platform/register/"));
        }
        finally
        {
            Application.Settings.Remove("RegKey");
            Application.AppSettings.AddReplace("WebSiteApp", Shipped);
        }
    }

    [Fact]
    public async Task SupportSignsInTheLocalUserOfThatNameAndAWrongPasswordShowsTheSitesMessage()
    {
        // Only WebSiteApp is put back afterwards; the Support user, created below through the user
        // form only when none exists, stays in place for later runs.
        string Shipped = Application.AppSettings.GetString("WebSiteApp");
        // The site answers a match by name only; the program signs in the local user of that name.
        if (Portal.Scalar("select UserId from Users where UserName='Support' and Deleted=0") == null)
            await Portal.Post("/admin/user/save/", false, null, new[] { ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", "1"), ("UserName", "Support"), ("FirstName", "Maker"), ("LastName", "Support"), ("UserEmail", "support@example.com") });
        try
        {
            using (StartSite())
            {
                // Each sign-in uses its own client and cookie container, so the first, accepted
                // session cannot carry over into the refused attempt or into the fixture's client.
                Assert.Contains("location.href", await Portal.SignIn(new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }), "Support", "Support-Pass1"));
                string Refused = await Portal.SignIn(new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }), "Support", "Support-Pass2");
                Assert.DoesNotContain("location.href", Refused);
                Assert.Contains("Support sign-in refused: unknown support user or wrong password.", Refused);
            }
        }
        finally
        {
            Application.AppSettings.AddReplace("WebSiteApp", Shipped);
        }
    }
}
