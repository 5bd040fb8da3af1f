using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// From an empty database to the first administrator's session, the way the README tells it and
/// PortalHost takes it: the repair page's steps run from their URL, the program starts again on the
/// new database, the install data's administrator signs in and the users page lists him.
/// </summary>
[Collection("Portal")]
public class InstallToLoginTests
{
    private readonly PortalHost Portal;

    public InstallToLoginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task RepairStepsOnAnEmptyDatabaseLeadToTheAdministratorsSession()
    {
        Assert.Equal(ApplicationMode.Verification, Portal.RepairMode);
        Assert.All(Portal.Steps, Step => Assert.Contains("RanToCompletion", Step));
        Assert.Equal(ApplicationMode.Run, Application.ApplicationMode);
        Assert.Equal(ApplicationState.Run, Application.ApplicationState);
        Assert.Contains("location.href=\"" + Portal.Url + "/admin/\"", Portal.LoginBody);
        Assert.NotNull(Portal.Cookies.GetCookies(new System.Uri(Portal.Url))["Cookie.token"]);
        Assert.Contains("sp-f-group\">" + PortalHost.AdminName + "<", await Portal.Client.GetStringAsync(Portal.Url + "/admin/user/search/"));
        string UsersPage = await Portal.Client.GetStringAsync(Portal.Url + "/admin/user/");
        Assert.Contains("/admin/user/search/", UsersPage);
        Assert.DoesNotContain("ErrorFindElement", UsersPage);
    }
}
