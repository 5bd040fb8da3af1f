/*
 * Drives the administrator's pages through the shared PortalHost with real posts, then checks both
 * the answers and the database rows behind them. The transfer test must run in order: save the
 * object, publish it to a file under the portal root, edit that file and pull it back with update,
 * then post the same file's text as an Import. Each step's effect is read back from Objects by the
 * id found after the save.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// A designed object's import (its published file's update, the export page's Save), an
/// attribute value's &amp;, and the user import's sample, through the administrator's pages.
/// </summary>
[Collection("Portal")]
public class ObjectImportEscapeTests
{
    private readonly PortalHost Portal;

    public ObjectImportEscapeTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task APublishedObjectIsUpdatedFromItsFileAndByTheExportPagesSave()
    {
        // The object types are set up before the Page type's id is read, so the ObjectType field
        // posted next names a type that exists.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page' and Deleted=0").ToString();
        Assert.Contains("SaveCompleted", await Post("/admin/object/save/", ("ProgramId", "1"), ("ObjectName", "TransferJob"), ("ObjectCode", Guid.NewGuid().ToString()),
            ("ObjectTitle", "Transfer job"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Html"), ("ObjectValue", "<b>first</b>")));
        string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='TransferJob'").ToString();
        await Post("/admin/object/transfer/publish/", ("ObjectId", Id));
        string Published = Path.Combine(Portal.Root, "Update", "TransferJob.xml");
        // Only the word first in the published file is replaced, so the value read back after
        // update can only have come from the file.
        File.WriteAllText(Published, File.ReadAllText(Published).Replace("first", "from file"));
        await Post("/admin/object/transfer/update/", ("ObjectId", Id));
        Assert.Equal("<b>from file</b>", Portal.Scalar("select ObjectValue from Objects where ObjectId=" + Id));
        // The export page's Save posts its Import to its form's address, the transfer's own, and
        // answers in its message box (UpdateTarget).
        Assert.Contains("submit('page','/','divSaveMessage','')", await Post("/admin/object/transfer/export/", ("ObjectId", Id)));
        // The Import text is the edited file with its value changed again, so the new value shows
        // that the posted import replaced the stored one.
        await Post("/admin/object/transfer/", ("Import", File.ReadAllText(Published).Replace("from file", "from export")));
        Assert.Equal("<b>from export</b>", Portal.Scalar("select ObjectValue from Objects where ObjectId=" + Id));
    }

    [Fact]
    public async Task TheImportPagesOkAnswersInItsMessageBox()
    {
        Assert.Contains("submit('page','/import/','divSaveMessage','')", await Post("/admin/object/transfer/import/"));
    }

    [Fact]
    public async Task AnAttributeValueWritesItsAmpersandBeforeItsQuotes()
    {
        // The title already holds an escaped &amp;. Its & is escaped once more into &amp;amp; and
        // each quote becomes &quot;. This only comes out if & is replaced before the quotes, since
        // otherwise the quotes' own & would be doubled.
        Assert.Contains("value=\"a &amp;amp; &quot;b&quot;\"", await Post("/admin/studio/function/insert/", ("FunctionTitle", "a &amp; \"b\"")));
    }

    [Fact]
    public async Task TheUserImportsSampleIsADownloadWithTheColumnsTheImportReads()
    {
        Assert.Contains("click(download('/admin/user/import/sample/'", await Post("/admin/user/import/"));
        string Sample = await Portal.Get("/admin/user/import/sample/");
        Assert.Contains("<th>ParentId</th>", Sample);
        Assert.Contains("<th>UserActive</th>", Sample);
    }
}
