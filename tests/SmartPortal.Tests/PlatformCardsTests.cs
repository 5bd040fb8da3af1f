/*
 * Checks the platform page's links by posting to it through the shared PortalHost. Each card must
 * load its page into divMain with _source=platform, and each page opened that way must draw its
 * title heading. The logotype must link to the advance page. The last test draws a tree without
 * any request and checks that item names come out HTML-encoded.
 */
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The platform page's cards and its logotype lead to their pages, as the admin
/// home's do.
/// </summary>
[Collection("Portal")]
public class PlatformCardsTests
{
    private readonly PortalHost Portal;

    public PlatformCardsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path) => Portal.Post(Path, true, null, System.Array.Empty<(string, string)>());

    [Fact]
    public async Task ThePlatformPagesCardsLeadToTheirPages()
    {
        string Platform = await Post("/admin/platform/");
        foreach (string Page in new[] { "/admin/business/", "/admin/platform/tools/", "/admin/platform/advance/", "/admin/program/",
            "/admin/themes/", "/admin/language/", "/admin/plugin/", "/admin/platform/Model/" })
        {
            Assert.Contains("load('" + Page + "?_source=platform','divMain','')", Platform);
            Assert.Contains("<h3 class=\"sp-page-title\">", await Post(Page + "?_source=platform"));
        }
    }

    [Fact]
    public async Task ThePlatformPagesLogotypeLeadsToTheAdvancePage()
    {
        Assert.Matches("<a class=\"sp-Link text\" href=\"/admin/platform/advance/\" ultra=\"click\\(load\\('/admin/platform/advance/','divMain',''\\)\\);\"[^>]*>.*>Smart</",
            await Post("/admin/platform/"));
    }

    [Fact]
    public void ATreesItemNamesAreWrittenAsText()
    {
        using (JsonList Detail = new JsonArray())
        {
            Detail.Add("<b>name</b>", "value");
            // The name <b>name</b> comes out as &lt;b&gt;name&lt;/b&gt;, so markup in a name is
            // shown as text instead of being drawn.
            Assert.Contains("-title\">&lt;b&gt;name&lt;/b&gt;</div>", global::Platform.ShowTree(Detail, "tree", false));
        }
    }
}
