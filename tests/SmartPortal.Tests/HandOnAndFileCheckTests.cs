using System.Linq;
using System.Threading.Tasks;
using SmartPlatform;
using SmartFramework.Engine.SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

[Collection("Portal")]
public class HandOnAndFileCheckTests
{
    private readonly PortalHost Portal;

    public HandOnAndFileCheckTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    // A DetailList-based page takes what a JsonList handler returns: names, values and nested lists.
    [Fact]
    public void DetailListTakesTheItemsOfAJsonList()
    {
        var Json = new JsonObject();
        Json.Add("UserId", 7);
        Json.Add("Menus", "").Items = new JsonArray();
        Json["Menus"].Items.Add("Home", "/");

        var Detail = new DetailList(Json);

        Assert.Equal(7, Detail["UserId"].DetailValue);
        Assert.NotNull(Detail["Menus"].Detail);
        Assert.Equal("/", Detail["Menus"].Detail["Home"].DetailValue);
    }

    // The platform file check: same hash (any case) is Equal, another hash is Change, a local file
    // the repository does not list is Lack.
    [Fact]
    public void FileCheckerComparesRepositoryAndLocalFilesByAddressAndHash()
    {
        var Repository = new AdvFiles();
        Repository.Add(new AdvFile("a.js", "/a.js") { FileHash = "ABC" });
        Repository.Add(new AdvFile("b.js", "/b.js") { FileHash = "111" });
        var Local = new AdvFiles();
        Local.Add(new AdvFile("a.js", "/a.js") { FileHash = "abc" });
        Local.Add(new AdvFile("b.js", "/b.js") { FileHash = "222" });
        Local.Add(new AdvFile("c.js", "/c.js") { FileHash = "333" });

        var Result = FileChecker.Check(null, null, Repository, Local);

        Assert.Equal(ResultType.Success, Result.ResultType);
        var Syncs = Result.Cast<FileSync>().ToDictionary(x => x.FileAddress);
        Assert.Equal(SyncType.Equal, Syncs["/a.js"].SyncType);
        Assert.Equal(SyncType.Change, Syncs["/b.js"].SyncType);
        Assert.Equal(SyncType.Lack, Syncs["/c.js"].SyncType);
    }

    // A page whose whole body is its file: the data model diagram's Diagram.htm lists the programs,
    // and its show (Show.htm) a program's tables, each with the position form that its save reads.
    [Fact]
    public async Task TheDataModelDiagramListsTheProgramsAndAProgramsTables()
    {
        await PluginTests.Post(Portal, "/admin/studio/datamodel/table/save/", ("ModelName", "DiagramProbes"), ("ModelSchema", "dbo"),
            ("ModelTitle", "DiagramProbes"), ("ProgramId", "1"), ("ModelTypeId", "1"));
        string Diagram = await PluginTests.Post(Portal, "/admin/studio/datamodel/diagram/");
        Assert.DoesNotContain("ErrorFindPage", Diagram);
        Assert.Contains("<option value=\"1\">Portal</option>", Diagram);
        string Show = await PluginTests.Post(Portal, "/admin/studio/datamodel/diagram/show/", ("Source", "1"));
        Assert.Contains("<b>dbo.DiagramProbes</b>", Show);
        Assert.Contains("name=\"TableTop\"", Show);
        Assert.Contains("action=\"/admin/studio/datamodel/diagram/save/\"", Show);
    }

    // The studio's new view form (Database/InsertView.htm) posts to insertview/: a new view is
    // answered Insert_Completed, the same name again with the database's error.
    [Fact]
    public async Task TheNewViewFormAnswersItsCreateAndItsError()
    {
        (string, string)[] View = { ("ProgramId", "1"), ("SchemaName", "dbo"), ("TableName", "FG_InsertViewProbe"), ("FieldName", "ProbeName") };
        Assert.Contains("name=\"TableName\"", await PluginTests.Post(Portal, "/admin/studio/database/insertview/?ProgramId=1"));
        Assert.Contains("Insert_Completed", await PluginTests.Post(Portal, "/admin/studio/database/insertview/", View));
        Assert.Contains("ShowNotice('error'", await PluginTests.Post(Portal, "/admin/studio/database/insertview/", View));
    }
}
