using System;
using System.Threading.Tasks;
using MakerSiteStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The repository's program and task pages (/admin/repository/program/, /admin/repository/task/)
/// on the running portal of the "Portal" collection, as the administrator, with the maker's site
/// stand-in (stubs/MakerSite and its shipped data) started where the program's setting WebSiteApp
/// points. The local program is the one platform/install.json installs.
/// </summary>
[Collection("Portal")]
public class MakerSiteProgramsTests
{
    private const string PortalCode = "8D188A11-490C-4381-9EB3-7F20CE394944";
    private const string NoticeCode = "19FDEBC6-7D3B-407D-9ADA-5A1F21DD03CD";
    private const string ImportTaskCode = "161F5ABD-04F6-40BF-9413-3B6109B87FDE";
    private readonly PortalHost Portal;

    public MakerSiteProgramsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// The site's objects are pages (their TypeCode): the studio's wizard first writes the object
    /// types the platform knows, as an administrator does on a new install.
    /// </summary>
    private async Task<MakerSite> StartSite()
    {
        await Portal.Post("/admin/studio/setting/type/wizard/", true, null, Array.Empty<(string, string)>());
        return MakerSiteRepositoryTests.StartSite();
    }

    [Fact]
    public async Task ProgramsShowsACardForTheLocalProgramTheSiteListsAndItsDetail()
    {
        using (MakerSite Site = await StartSite())
        {
            // The list is drawn from all the site's programs (ProgramChoice/ProgramVisible NoMatter).
            string Programs = await Portal.Get("/admin/repository/program/");
            Assert.Contains("Portal(01.00.00)", Programs);
            Assert.Contains("/admin/repository/program/detail/?ProgramCode=" + PortalCode, Programs);
            string Detail = await Portal.Get("/admin/repository/program/detail/?ProgramCode=" + PortalCode);
            Assert.Contains("The portal program as the maker", Detail);
            Assert.Contains("01.00.00", Detail);
        }
        // Without the site the page shows its own load error.
        Assert.Contains("Result is Null", await Portal.Get("/admin/repository/program/"));
    }

    [Fact]
    public async Task DatabaseAndObjectPagesShowTheSitesModelAndObjectWhichCompareDrawsAndReceiveImports()
    {
        using MakerSite Site = await StartSite();
        Assert.Matches("(?s)RepositoryNotes.*?Addition", await Portal.Get("/admin/repository/program/database/?ProgramCode=" + PortalCode));
        // The list's ObjectCode and ObjectName are read into the sync (ObjectSync's setters).
        Assert.Matches("(?s)" + NoticeCode + ".*?RepositoryNotice.*?Addition", await Portal.Get("/admin/repository/program/object/?ProgramCode=" + PortalCode));
        // Not received yet: the comparison draws the site's copy alone.
        string Compare = await Portal.Get("/admin/repository/program/object/compare/?ProgramCode=" + PortalCode + "&ObjectCode=" + NoticeCode);
        Assert.Contains(NoticeCode, Compare);
        Assert.Contains("Destination", Compare);
        await Portal.Get("/admin/repository/program/object/receive/?ProgramCode=" + PortalCode + "&ObjectCode=" + NoticeCode);
        Assert.Equal(Portal.Scalar("select ProgramId from Programs where ProgramCode='" + PortalCode + "'"), Portal.Scalar("select ProgramId from Objects where ObjectName='RepositoryNotice' and Deleted=0"));
    }

    [Fact]
    public async Task TasksListsTheSitesTasksAndRunImportsItsObjectIntoTheCurrentProgram()
    {
        using MakerSite Site = await StartSite();
        string Tasks = await Portal.Get("/admin/repository/task/");
        Assert.Contains(ImportTaskCode, Tasks);
        Assert.Contains("Count the programs", Tasks);
        Assert.Contains("RanToCompletion", await Portal.Get("/admin/repository/task/run/?TaskCode=" + ImportTaskCode));
        Assert.Contains("RepositoryTaskNotice", await Portal.Get("/admin/object/list/"));
    }
}
