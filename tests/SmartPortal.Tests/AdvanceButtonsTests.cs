/*
 * Fetches the admin Advance page through the shared portal host and finds each named button's
 * load('...') target with a regex. It then posts to that target and fails when the answer carries
 * ErrorNotFindAction. It also checks that the page draws no Update or ReWriting button.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The Advance page's buttons are drawn where their pages are registered, and
/// each leads to a page that answers.
/// </summary>
[Collection("Portal")]
public class AdvanceButtonsTests
{
    private readonly PortalHost Portal;

    public AdvanceButtonsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path) => Portal.Post(Path, true, null, new (string, string)[0]);

    private async Task<string> OpenButton(string Page, string Id)
    {
        // Group 1 is the path inside the first load('...') that follows the button's id within its
        // opening tag. The [^>]* keeps the match inside that tag, so a button without a load call
        // fails the assertion below with its id as the message.
        Match Button = Regex.Match(Page, "<button id=\"" + Id + "\"[^>]*load\\('([^']*)'");
        Assert.True(Button.Success, Id);
        return await Post(Button.Groups[1].Value);
    }

    [Fact]
    public async Task TheGuardedButtonsOfRegisteredPagesAreDrawnAndOpenTheirPages()
    {
        string Page = await Post("/admin/Advance/");
        foreach (string Id in new[] { "Backup", "Security", "seo", "Cache", "Actions", "Objects", "objlog" })
        {
            Assert.DoesNotContain("ErrorNotFindAction", await OpenButton(Page, Id));
        }
        Assert.DoesNotContain("<button id=\"Update\"", Page);
        Assert.DoesNotContain("<button id=\"ReWriting\"", Page);
    }

    [Fact]
    public async Task TheJavascriptsButtonOpensTheStudiosJavaScriptPage()
    {
        Assert.DoesNotContain("ErrorNotFindAction", await OpenButton(await Post("/admin/Advance/"), "Javascript"));
    }
}
