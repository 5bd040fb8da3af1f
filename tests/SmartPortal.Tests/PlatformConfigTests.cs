using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The platform config page, when the program's config file is not there,
/// answers its own warning, not a stack trace.
/// </summary>
[Collection("Portal")]
public class PlatformConfigTests
{
    private readonly PortalHost Portal;

    public PlatformConfigTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task TheConfigButtonOfTheAdvancePageAnswersItsWarningForAMissingConfig()
    {
        string Advance = await Portal.Post("/admin/platform/advance/", true, null, new (string, string)[0]);
        string Config = Regex.Match(Advance, "<button id=\"Config\"[^>]*ultra=\"click\\(load\\('([^']*)'").Groups[1].Value;
        Assert.Equal("/admin/platform/advance/config/", Config);

        string Answer = await Portal.Post(Config, true, null, new (string, string)[0]);
        Assert.Equal("ObjectReadFromStorageFailed", Answer);
    }
}
