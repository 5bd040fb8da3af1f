using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using OAuthProviderStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Log-in with google and yahoo, their addresses set to the OAuth provider stand-in
/// (OAuth&lt;Provider&gt;AuthUrl, TokenUrl, InfoUrl), the providers saved on the business's admin
/// page. A visitor follows the log-in page's link, gives the stand-in's page his e-mail and names
/// and comes back to /user/oauth/&lt;provider&gt;/, as a browser does.
/// </summary>
[Collection("Portal")]
public class OAuthRoundTripTests
{
    private readonly PortalHost Portal;
    private static readonly string[] Names = { "Google", "Yahoo" };

    public OAuthRoundTripTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task ANewEmailIsRegisteredAndSignedInTheSameOneSignsInAgain()
    {
        await Run(async Group =>
        {
            HttpClient Ann = NewClient();
            Assert.Contains("location.href", await RoundTrip(Ann, "google", "ann46@example.com", "Ann", "Lee"));
            Assert.Contains("OldPass", await Portal.Get("/user/password/", Ann));
            Assert.Equal("ann46@example.com|Ann|Lee|" + Group, Portal.Scalar("select UserName+'|'+FirstName+'|'+LastName+'|'+cast(ParentId as nvarchar(10)) from Users where UserEmail='ann46@example.com'"));

            // The same e-mail again signs the same user in; a second new e-mail is a second user.
            HttpClient Again = NewClient();
            Assert.Contains("location.href", await RoundTrip(Again, "yahoo", "ann46@example.com", "Ann", "Lee"));
            Assert.Contains("OldPass", await Portal.Get("/user/password/", Again));
            Assert.Equal(1, Portal.Scalar("select count(*) from Users where UserEmail='ann46@example.com'"));
            Assert.Contains("location.href", await RoundTrip(NewClient(), "yahoo", "cara46@example.com", "Cara", "Moss"));
            Assert.Equal("Cara", Portal.Scalar("select FirstName from Users where UserName='cara46@example.com'"));
        });
    }

    [Fact]
    public async Task AWrongClientSecretEndsOnTheErrorPageWithNoUser()
    {
        await Run(async Group =>
        {
            await Save("google", Group, "wrong-secret", Portal.Scalar("select BusinessAuthorizationId from BusinessAuthorizations where AuthorizationProvider='google'").ToString());
            HttpClient Dan = NewClient();
            Assert.Contains("ErrorNotFindData", await RoundTrip(Dan, "google", "dan46@example.com", "Dan", "Roe"));
            Assert.Null(Portal.Scalar("select UserId from Users where UserEmail='dan46@example.com'"));
            Assert.DoesNotContain("OldPass", await Portal.Get("/user/password/", Dan));
        });
    }

    [Fact]
    public async Task ACodeThatAnotherBrowserWasSentBackWithSignsNobodyIn()
    {
        await Run(async Group =>
        {
            // Eve's browser is not taken back: the stand-in's answer names the address with her code.
            string Back = await RoundTrip(new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }), "google", "eve46@example.com", "Eve", "Ray");
            HttpClient Fay = NewClient();
            await Portal.Get("/user/login/", Fay);
            using HttpResponseMessage Answer = await Fay.GetAsync(Back);
            Assert.DoesNotContain("location.href", await Answer.Content.ReadAsStringAsync());
            Assert.DoesNotContain("OldPass", await Portal.Get("/user/password/", Fay));
            Assert.Null(Portal.Scalar("select UserId from Users where UserEmail='eve46@example.com'"));
        });
    }

    /// <summary>
    /// The stand-in started, the addresses set, google and yahoo saved for the business (new users
    /// under a group of their own) and offered on the log-in page while Job runs.
    /// </summary>
    private async Task Run(System.Func<int, Task> Job)
    {
        using OAuthProvider Provider = OAuthProvider.Start("127.0.0.2", AccountJobsTests.FreePort(), "client-46", "secret-46");
        foreach (string Name in Names)
        {
            Application.AppSettings.AddReplace("OAuth" + Name + "AuthUrl", Provider.AuthUrl);
            Application.AppSettings.AddReplace("OAuth" + Name + "TokenUrl", Provider.TokenUrl);
            Application.AppSettings.AddReplace("OAuth" + Name + "InfoUrl", Provider.InfoUrl);
        }
        await Portal.Post("/admin/group/save/", false, null, new[] { ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "oauth46"), ("GroupTitle", "oauth46") });
        int Group = System.Convert.ToInt32(Portal.Scalar("select top 1 UserId from Users where UserName='oauth46' and ParentId=0 and Deleted=0"));
        Portal.Scalar("delete from BusinessAuthorizations");
        try
        {
            await Save("google", Group, "secret-46", "0");
            await Save("yahoo", Group, "secret-46", "0");
            Application.IsSelectAuthorization = true;
            await Job(Group);
        }
        finally
        {
            Application.IsSelectAuthorization = false;
            Portal.Scalar("delete from BusinessAuthorizations");
            Application.DefaultBusiness.Authorazations = null;
            foreach (string Name in Names)
                foreach (string Address in new[] { "AuthUrl", "TokenUrl", "InfoUrl" })
                    Application.AppSettings.Remove("OAuth" + Name + Address);
        }
    }

    /// <summary>The provider's form on the business's authorization page, saved.</summary>
    private Task<string> Save(string Provider, int Group, string Secret, string Id)
    {
        return Portal.Post("/admin/business/Authorization/save/", true, null, new[] { ("BusinessAuthorizationId", Id), ("BusinessId", Application.DefaultBusiness.BusinessId.ToString()),
            ("AuthorizationParentId", Group.ToString()), ("AuthorizationProvider", Provider), ("AuthorizationClientID", "client-46"), ("AuthorizationClientSecret", Secret),
            ("AuthorizationRedirectURL", Portal.Url + "/user/oauth/" + Provider + "/") });
    }

    /// <summary>
    /// The log-in page's link of Provider, the stand-in's page sent with the person (its hidden
    /// fields kept), and the redirect back to the portal followed: the portal's answer.
    /// </summary>
    private async Task<string> RoundTrip(HttpClient Visitor, string Provider, string Email, string GivenName, string FamilyName)
    {
        string Link = WebUtility.HtmlDecode(Regex.Match(await Portal.Get("/user/login/", Visitor), "href=\"([^\"]*)\"[^>]*title=\"" + Provider + "\"").Groups[1].Value);
        string Page = await Visitor.GetStringAsync(Link);
        var Fields = Regex.Matches(Page, "type=\"hidden\" name=\"([^\"]+)\" value=\"([^\"]*)\"").Select(M => new KeyValuePair<string, string>(M.Groups[1].Value, WebUtility.HtmlDecode(M.Groups[2].Value))).ToList();
        Fields.Add(new("email", Email));
        Fields.Add(new("given_name", GivenName));
        Fields.Add(new("family_name", FamilyName));
        using HttpResponseMessage Answer = await Visitor.PostAsync(new System.Uri(new System.Uri(Link), Regex.Match(Page, "<form method=\"post\" action=\"([^\"]+)\"").Groups[1].Value), new FormUrlEncodedContent(Fields));
        return await Answer.Content.ReadAsStringAsync();
    }

    private static HttpClient NewClient()
    {
        return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    }
}
