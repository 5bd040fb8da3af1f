using System.Linq;
using SmartPlatform;
using SmartFramework.Engine.SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

public class HandOnAndFileCheckTests
{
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
}
