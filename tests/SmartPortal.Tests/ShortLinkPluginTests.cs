/*
 * Drives the ShortLink plugin on the shared portal host through the Post and Sql helpers of
 * PluginTests, checking both its admin pages and the public address that follows a code. Rows are
 * found again by their unique url, and the last test calls the code generator on its own.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using ZalteLin;

namespace SmartPortal.Tests;

/// <summary>
/// The ShortLink plugin as the program loads it: a business's links managed from its page and
/// followed at /platform/shortlink/&lt;code&gt;.
/// </summary>
[Collection("Portal")]
public class ShortLinkPluginTests
{
    private readonly PortalHost Portal;

    public ShortLinkPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task ASavedLinkGetsACodeThatRedirectsUntilItIsDeleted()
    {
        // BusinessShortLinkId 0 saves a new link for business 1; the code is made by the save and
        // is not sent.
        await PluginTests.Post(Portal, "/admin/ShortLink/save/", ("BusinessShortLinkId", "0"), ("BusinessId", "1"), ("LinkTitle", "Docs"), ("LinkUrl", "https://example.org/docs"));
        // The id and the code come back as one value joined by a colon; the code holds only
        // letters and digits, so splitting on the colon gives exactly two parts.
        string Row = PluginTests.Sql(Portal.ConnectionString, "SELECT CAST(BusinessShortLinkId AS nvarchar) + ':' + LinkCode FROM BusinessShortLinks WHERE LinkUrl = 'https://example.org/docs'");
        string Id = Row.Split(':')[0], LinkCode = Row.Split(':')[1];
        Assert.Matches("^[A-Za-z0-9]{6}$", LinkCode);
        Assert.Contains(LinkCode, await PluginTests.Post(Portal, "/admin/ShortLink/"));
        // Following the code answers with a script redirect to the stored url.
        Assert.Contains("location.href=\"https://example.org/docs\"", await PluginTests.Post(Portal, "/platform/shortlink/" + LinkCode + "/"));

        await PluginTests.Post(Portal, "/admin/ShortLink/delete/", ("BusinessId", "1"), ("BusinessShortLinkId", Id), ("Confirm", "True"));
        // After the delete, the code is posted as a field to the follow address, and the answer
        // must not lead to the url.
        string Gone = await PluginTests.Post(Portal, "/platform/shortlink/", ("LinkCode", LinkCode));
        Assert.DoesNotContain("example.org", Gone);
    }

    [Fact]
    public async Task TheBusinessEditsItsOwnLinksAndListsNoOtherBusinesssLinks()
    {
        // A link of business 2 inserted directly, which business 1's list must leave out.
        PluginTests.Sql(Portal.ConnectionString, "INSERT INTO BusinessShortLinks (BusinessId, UserId, LinkCode, LinkUrl, LinkTitle, LinkVisit, Deleted) VALUES (2, 0, 'Else22', 'https://example.org/elsewhere', 'Else', 0, 0)");
        await PluginTests.Post(Portal, "/admin/ShortLink/save/", ("BusinessShortLinkId", "0"), ("BusinessId", "1"), ("LinkTitle", "Old"), ("LinkUrl", "https://example.org/old"));
        string Id = PluginTests.Sql(Portal.ConnectionString, "SELECT BusinessShortLinkId FROM BusinessShortLinks WHERE LinkUrl = 'https://example.org/old'");

        // Saving with the existing id edits that row in place.
        await PluginTests.Post(Portal, "/admin/ShortLink/save/", ("BusinessShortLinkId", Id), ("BusinessId", "1"), ("LinkTitle", "New"), ("LinkUrl", "https://example.org/new"));

        string List = await PluginTests.Post(Portal, "/admin/ShortLink/");
        Assert.Contains("https://example.org/new", List);
        Assert.DoesNotContain("https://example.org/old", List);
        Assert.DoesNotContain("https://example.org/elsewhere", List);
    }

    [Fact]
    public void RandomCodesHaveTheAskedLengthAndOnlyLettersAndDigits()
    {
        // Fifty codes of length 8; without an argument the length is 6.
        string[] Codes = Enumerable.Range(0, 50).Select(_ => ShortLinkCode.GenerateRandomCode(8)).ToArray();
        Assert.All(Codes, x => Assert.Matches("^[A-Za-z0-9]{8}$", x));
        Assert.Equal(6, ShortLinkCode.GenerateRandomCode().Length);
        // Fifty codes of 62^8 possibilities do not all repeat one value.
        Assert.True(Codes.Distinct().Count() > 1);
    }
}
