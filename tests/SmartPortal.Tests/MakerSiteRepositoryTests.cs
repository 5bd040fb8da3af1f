/*
 * Checks the repository pages against a local maker's site server and unit-checks the comparison
 * rules those pages rest on. StartSite reads PlatformDefault.WebSiteApp and starts MakerSite on
 * that host and port with MakerSite.json, so the portal's outgoing calls reach it; the tests hold
 * it in a using block and check pages while it runs. After the block ends, a page is asked again
 * to show its "Result is Null" load error. The ApplicationStarts and PlatformModel tests call the
 * comparers directly with no server, and the last test writes object rows straight into the
 * database before reading the item compare page.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MakerSiteStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The repository pages' business, platform, application and plugin calls answered by the
/// maker's site stand-in (stubs/MakerSite), started at the address the program reads (WebSiteApp),
/// and the application repository's own calls (release, database, objects) that now go out.
/// </summary>
[Collection("Portal")]
public class MakerSiteRepositoryTests
{
    private readonly PortalHost Portal;

    public MakerSiteRepositoryTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Shared with other test classes: the server listens at the very host and port the program
    /// reads from WebSiteApp, and the data file is read from the test output folder. The caller
    /// owns the returned server and must dispose it.
    /// </summary>
    internal static MakerSite StartSite()
    {
        Uri Address = new Uri(PlatformDefault.WebSiteApp);
        return MakerSite.Start(Address.Host, Address.Port, Path.Combine(AppContext.BaseDirectory, "MakerSite.json"));
    }

    /// <summary>
    /// Every page here is requested through PluginTests.Post, so these pages are fetched the same
    /// way as the plugin tests' pages.
    /// </summary>
    private Task<string> Page(string Path) => PluginTests.Post(Portal, Path);

    [Fact]
    public async Task TheRepositoryPagesShowTheSitesBusinessPlatformApplicationAndPlugins()
    {
        using (StartSite())
        {
            string Repository = await Page("/admin/repository/");
            Assert.Contains("StandInBusiness", Repository);
            // The site's answer is checked for the local business's code, read from Businesses row
            // 1; letter case is ignored, so a code drawn in different case still passes.
            Assert.Contains(Portal.Scalar("select BusinessCode from Businesses where BusinessId=1").ToString(), Repository, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("16.00.03", await Page("/admin/repository/platform/"));
            Assert.Contains("16.0.3.0", await Page("/admin/repository/platform/release/"));
            Assert.Contains("1.00.01", await Page("/admin/repository/application/"));
            Assert.Contains("SmartStudio", await Page("/admin/repository/plugin/"));
        }
        // The using block has ended, so the site no longer answers and the page falls back to its
        // load error.
        Assert.Contains("Result is Null", await Page("/admin/repository/application/"));
    }

    [Fact]
    public async Task TheApplicationsSyncListsTheSitesReleaseAndItsUpdateSavesIt()
    {
        using (StartSite())
        {
            // The sync page with _Source=Detail lists the release's parts; the update with
            // _Source=Functions then writes the site's function locally, and the test reads it
            // back by its FunctionCode.
            Assert.Contains("Functions", await Page("/admin/repository/application/sync/?_Source=Detail"));
            await Page("/admin/repository/application/update/?_Source=Functions");
            Assert.Equal("StandInFunction", Portal.Scalar("select FunctionName from ApplicationFunctions where FunctionCode='5E0C9A2B-3D4F-4E61-8A7B-9C0D1E2F3A4B'"));
        }
    }

    [Fact]
    public void TheReleasesStartsAreComparedEachWithItsCounterpart()
    {
        // Equals here returns a comparison whose Modifies counts differences. With both lists
        // holding /admin/ and /shop/ it is 0. After adding /more/ to Local and /news/ to Release,
        // each list has one action without a counterpart, and the count is no longer 0.
        using (var Release = new ApplicationStarts())
        using (var Local = new ApplicationStarts())
        {
            Release.Add(new ApplicationStart { StartAction = "/admin/" });
            Release.Add(new ApplicationStart { StartAction = "/shop/" });
            Local.Add(new ApplicationStart { StartAction = "/admin/" });
            Local.Add(new ApplicationStart { StartAction = "/shop/" });
            Assert.Equal(0, Release.Equals(Local).Modifies.Count);
            Local.Add(new ApplicationStart { StartAction = "/more/" });
            Release.Add(new ApplicationStart { StartAction = "/news/" });
            Assert.NotEqual(0, Release.Equals(Local).Modifies.Count);
        }
    }

    [Fact]
    public async Task TheApplicationsDatabaseListsAndComparesTheSitesModel()
    {
        using (StartSite())
        {
            Assert.Contains("StandInNotes", await Page("/admin/repository/application/database/"));
            Assert.Contains("NoteText", await Page("/admin/repository/application/database/compare/?ModelSchema=dbo&ModelName=StandInNotes"));
        }
    }

    [Fact]
    public void ATableWhoseFirstColumnDiffersStaysChangedWhenALaterColumnMatches()
    {
        // The site's table and the local one differ in the key's type only; their text column is the same.
        using (var Site = new PlatformModel { ModelSchema = "dbo", ModelName = "StandInNotes", ModelType = DataModelType.Table })
        using (var Local = new PlatformModel { ModelSchema = "dbo", ModelName = "StandInNotes", ModelType = DataModelType.Table })
        {
            Site.Add("NoteId", FieldType.Int, false);
            Site.Add("NoteText", FieldType.String, 200, true);
            Local.Add("NoteId", FieldType.BigInt, false);
            Local.Add("NoteText", FieldType.String, 200, true);
            // The local table comes before the site's in the call. NoteId is Int on the site but
            // BigInt locally, while NoteText matches. The result must still be NotEqual and
            // Change, so a later matching column may not reset a difference found earlier.
            using (DataModelSync Sync = DataModelChecker.checkTables(null, null, Local, Site))
            {
                Assert.Equal(SyncStatus.NotEqual, Sync.SyncStatus);
                Assert.Equal(SyncType.Change, Sync.SyncType);
            }
        }
    }

    [Fact]
    public async Task TheApplicationsObjectsListAndCompareTheSitesObject()
    {
        using (StartSite())
        {
            Assert.Contains("StandInNotice", await Page("/admin/repository/application/object/"));
            Assert.Contains("From the maker's site", await Page("/admin/repository/application/object/compare/?ObjectCode=9B8A7C6D-5E4F-4A3B-8C2D-1E0F9A8B7C6D"));
        }
    }

    [Fact]
    public async Task AnItemOfTheLocalObjectShowsItsParentsId()
    {
        string ObjectCode = Guid.NewGuid().ToString(), ParentCode = Guid.NewGuid().ToString(), ChildCode = Guid.NewGuid().ToString();
        // Each insert ends with select max(...) in the same batch, so the scalar is the new row's
        // id. The object's details form a chain: ComparedParent has ParentId 0, and
        // ComparedChild's ParentId is the parent's id.
        string ObjectId = Portal.Scalar("insert into Objects(ProgramId,ObjectParent,ObjectCode,ObjectType,ObjectName,ObjectTitle,ObjectBase,ObjectPlatform,Deleted) values(0,0,'" + ObjectCode
            + "',1,'ComparedItems','Compared items',0,0,0); select max(ObjectId) from Objects").ToString();
        string Parent = Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,DetailCode,DetailName,Deleted) values (" + ObjectId + ",0,'" + ParentCode
            + "','ComparedParent',0); select max(ObjectDetailId) from ObjectDetails").ToString();
        Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,DetailCode,DetailName,Deleted) values (" + ObjectId + "," + Parent + ",'" + ChildCode + "','ComparedChild',0)");
        string Item = await Page("/admin/repository/application/object/compare/desc/items/?ObjectCode=" + ObjectCode + "&ItemCode=" + ChildCode);
        Assert.Contains(">ComparedChild<", Item);
        // The child item's ParentId label must show the parent's ObjectDetailId taken from the
        // insert above, e.g. 57 if the parent row got id 57.
        Assert.Contains("data-name=\"ParentId\" data-type=\"label\" data-order=\"-1\">" + Parent + "<", Item);
    }
}
