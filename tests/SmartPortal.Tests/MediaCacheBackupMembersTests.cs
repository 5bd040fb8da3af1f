/*
 * Runs the media, cache, backup, report, plugin and studio members through their admin pages with
 * the shared PortalHost. Each test sets up files under Portal.Root and rows through Portal.Scalar,
 * then checks both the page answers and what landed on disk or in the database. Several tests
 * depend on order within themselves. The media clipboard holds one entry that copy and cut replace
 * and paste reads. The backup task's first check marks it as run, so the second check finds
 * nothing due.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The members behind these pages, run through those pages: the
/// media manager's paste and archive, the cache's setting and refresh, the backups' schedule, log
/// and delete, the user activity report and the log service, Zenmerio's backup status and files,
/// and the studio's publish page.
/// </summary>
[Collection("Portal")]
public class MediaCacheBackupMembersTests
{
    private readonly PortalHost Portal;

    public MediaCacheBackupMembersTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task MediaPastesWhatACopyOrCutLeftAndArchivesFoldersAndFilesIntoAZip()
    {
        string Files = Path.Combine(Portal.Root, "files", "clipjob");
        Directory.CreateDirectory(Path.Combine(Files, "from", "deep"));
        Directory.CreateDirectory(Path.Combine(Files, "to"));
        File.WriteAllText(Path.Combine(Files, "from", "a.txt"), "copied");
        File.WriteAllText(Path.Combine(Files, "from", "deep", "b.txt"), "deep");

        // A folder is pasted with what it holds, under its own name; a folder's menu copies that folder.
        Assert.Contains("load('/admin/media/copy/?Directory=/Files/files/clipjob/from/&FileName=/files/clipjob/from/'", await Post("/admin/media/popup/", ("directory", "/Files/files/clipjob/from/")));
        // Copying a path that ends in '/' with no destination puts the whole folder on the
        // clipboard. The paste below then lays it down as to/from, with deep/b.txt inside.
        await Post("/admin/media/copy/", ("FileName", "/files/clipjob/from/"));
        await Post("/admin/media/past/", ("Directory", "/files/clipjob/to/"));
        Assert.Equal("deep", File.ReadAllText(Path.Combine(Files, "to", "from", "deep", "b.txt")));
        // A copy without a destination waits in the clipboard; each paste copies it again.
        Assert.Contains("OperationSuccessful", await Post("/admin/media/copy/", ("FileName", "/files/clipjob/from/a.txt")));
        await Post("/admin/media/past/", ("Directory", "/files/clipjob/to/"));
        Assert.Equal("copied", File.ReadAllText(Path.Combine(Files, "to", "a.txt")));
        // The source is kept after this paste, unlike after the cut below.
        Assert.True(File.Exists(Path.Combine(Files, "from", "a.txt")));
        // A cut takes the copy's place and is pasted once.
        await Post("/admin/media/move/", ("FileName", "/files/clipjob/from/a.txt"));
        // Pasting into clipjob itself moves from/a.txt to clipjob/a.txt. The clipboard is empty
        // afterwards, so the next paste answers ErrorFindClipboard.
        await Post("/admin/media/past/", ("Directory", "/files/clipjob/"));
        Assert.False(File.Exists(Path.Combine(Files, "from", "a.txt")));
        Assert.True(File.Exists(Path.Combine(Files, "a.txt")));
        Assert.Contains("ErrorFindClipboard", await Post("/admin/media/past/", ("Directory", "/files/clipjob/to/")));

        // The zip is named after its first item; a folder goes in under its own name.
        await Post("/admin/media/archive/", ("Address", "/files/clipjob/to/"), ("FileNames", "/files/clipjob/from/,/files/clipjob/a.txt"));
        // The archive posted just above lists from/ first, so the zip is to/from.zip. By now from/
        // holds only deep/b.txt, because a.txt was cut out of it, and the moved clipjob/a.txt goes
        // in at the zip's root.
        using (ZipArchive Zip = ZipFile.OpenRead(Path.Combine(Files, "to", "from.zip")))
        {
            // Sorting the entry names makes the comparison independent of the order in which the
            // archive wrote them.
            Assert.Equal(new[] { "a.txt", "from/deep/b.txt" }, Zip.Entries.Select(Entry => Entry.FullName).OrderBy(Name => Name));
        }
        // A second archive whose first item is again from/ would produce the same from.zip, and
        // the page answers FileAlreadyExists.
        Assert.Contains("FileAlreadyExists", await Post("/admin/media/archive/", ("Address", "/files/clipjob/to/"), ("FileNames", "/files/clipjob/from/")));
    }

    [Fact]
    public async Task CacheSettingPageSavesTheCachingSwitchesThatRefreshApplies()
    {
        Assert.Contains("data-name=\"AppIsCachingMemory\"", await Post("/admin/cache/setting/"));
        // The current switch is saved so that finally can write it back and refresh, leaving the
        // shared Application as other tests expect it.
        bool Before = Application.IsCachingMemory;
        try
        {
            await Post("/admin/setting/save/", ("AppIsCachingMemory", (!Before).ToString().ToLower()));
            // An entry placed in the cache before the refresh shows that refresh both rereads the
            // saved switch and empties the cache.
            Application.Cache.AddReplace(null, null, "/cachejob/", "held");
            Assert.Contains("RefreshIsDone", await Post("/admin/cache/refresh/"));
            Assert.Equal(!Before, Application.IsCachingMemory);
            Assert.False(Application.Cache.Contain("/cachejob/"));
        }
        finally
        {
            await Post("/admin/setting/save/", ("AppIsCachingMemory", Before.ToString().ToLower()));
            await Post("/admin/cache/refresh/");
        }
    }

    [Fact]
    public async Task BackupSchedulesAreTasksThatCheckTakesWhenDueAndTheLogListsAndDeletesBackups()
    {
        Assert.Contains("value=\"/admin/backup/create/\"", await Post("/admin/backup/schedule/insert/"));
        // The task is due daily at midnight over a date range that covers any run day, and its
        // action is the backup create page that the schedule form offers.
        Assert.Contains("RecordUpdated", await Post("/admin/task/save/", ("TaskAction", "/admin/backup/create/"), ("TaskName", "NightlyJob"),
            ("OccurTime", "00:00"), ("StartDate", "2000/01/01"), ("EndDate", "2999/12/31")));
        string Task = Portal.Scalar("select TaskId from Tasks where TaskName='NightlyJob'").ToString();
        Assert.Contains("NightlyJob", await Post("/admin/backup/schedule/"));
        // A new task is due: check runs it once and notes the run in its task log.
        Assert.Contains("NightlyJob: ", await Post("/admin/backup/schedule/check/"));
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(*) from logs.TaskLogs where TaskId=" + Task)));
        // The run just made counts as today's, so a second check finds nothing due.
        Assert.Contains("RecordNotDetail", await Post("/admin/backup/schedule/check/"));

        // The log lists the backups taken; delete takes the file and the row away.
        string File = Path.Combine(Portal.Root, "files", "backup", "Job_2000-01-01.bak");
        // The file and its BusinessBackups row are made by hand. The row's BackupAddress is
        // relative to Portal.Root with backslashes, and delete removes the file it names.
        Directory.CreateDirectory(Path.GetDirectoryName(File));
        System.IO.File.WriteAllText(File, "bak");
        Portal.Scalar("insert into BusinessBackups(BusinessId,ProgramId,UserId,BackupType,BackupName,BackupAddress,BackupDate,BackupStatus,BackupSize,Deleted) " +
            "values(1,0,1,1,'JobBackup','\\files\\backup\\Job_2000-01-01.bak',getdate(),1,3,0)");
        string Backup = Portal.Scalar("select BusinessBackupId from BusinessBackups where BackupName='JobBackup'").ToString();
        Assert.Contains("/admin/backup/delete/?BusinessBackupId=" + Backup, await Post("/admin/backup/log/"));
        Assert.Contains("DeletedSuccessfully", await Post("/admin/backup/delete/", ("BusinessBackupId", Backup)));
        Assert.False(System.IO.File.Exists(File));
        // Delete keeps the row and sets its Deleted flag; the bit column comes back as a bool,
        // hence the comparison with true. A second delete then finds no live row and answers
        // RecordNotDetail.
        Assert.Equal(true, Portal.Scalar("select Deleted from BusinessBackups where BusinessBackupId=" + Backup));
        Assert.Contains("RecordNotDetail", await Post("/admin/backup/delete/", ("BusinessBackupId", Backup)));
    }

    [Fact]
    public async Task UserReportSumsTheUserLogPerUserAndTheLogServiceGivesTheUsersOwn()
    {
        // A real log-in writes the row that the report and the service list.
        await Portal.SignIn(new HttpClient(), PortalHost.AdminName, PortalHost.AdminPassword);
        string Admin = Portal.Scalar("select UserId from Users where UserName='administrator'").ToString();
        // max(UserLogId) picks the row that the sign-in above just wrote, out of the
        // administrator's earlier log-ins.
        string Log = Portal.Scalar("select max(UserLogId) from logs.UserLogs where LogTypeId=1 and UserId=" + Admin).ToString();
        Assert.Contains("/admin/user/report/show/?UserId=" + Admin, await Post("/admin/user/report/summary/"));
        // The date is formatted with DateTime.ToString() in the test's culture, so the check holds
        // only while the page writes the date the same way.
        Assert.Contains(Convert.ToDateTime(Portal.Scalar("select LogDate from logs.UserLogs where UserLogId=" + Log)).ToString(), await Post("/admin/user/report/show/", ("UserId", Admin)));

        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebServiceActive", "true")));
        // BaseWebService is looked up by name in the program's assembly, and its static Initial is
        // run after the setting is saved and before the service is called.
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        // The service answers JSON in which LogId is a string, so the expected text quotes the
        // number.
        Assert.Contains("\"LogId\":\"" + Log + "\"", await Post("/services/logs/"));
    }

    [Fact]
    public async Task ZenmerioSumsUpTheBackupsAndListsAndDeletesTheFiles()
    {
        string Backup = Path.Combine(Portal.Root, "files", "backup", "Zen_2000-01-02.bak");
        Directory.CreateDirectory(Path.GetDirectoryName(Backup));
        File.WriteAllText(Backup, "zen");
        // The backup file's write time is set a day ahead of now, and finally removes the file
        // whether or not the status page listed it.
        File.SetLastWriteTime(Backup, DateTime.Now.AddDays(1));
        try
        {
            Assert.Contains("Zen_2000-01-02.bak", await PluginTests.Post(Portal, "/admin/zenmerio/backup/status/"));
        }
        finally
        {
            File.Delete(Backup);
        }

        string Doc = Path.Combine(Portal.Root, "files", "zenjob.txt");
        File.WriteAllText(Doc, "zen");
        // Each listed file carries a delete link holding its path from the program root.
        Assert.Contains("/admin/zenmerio/files/Delete/?FilePath=/files/zenjob.txt", await PluginTests.Post(Portal, "/admin/zenmerio/files/list/"));
        await PluginTests.Post(Portal, "/admin/zenmerio/files/delete/", ("FilePath", "/files/zenjob.txt"));
        Assert.False(File.Exists(Doc));
        // Only the files root's files are deleted.
        Assert.Contains("InvalidRequest", await PluginTests.Post(Portal, "/admin/zenmerio/files/delete/", ("FilePath", "/appSettings.json")));
        // The refused path names appSettings.json at the program root, outside the files folder,
        // and this check confirms the file is still there.
        Assert.True(File.Exists(Path.Combine(Portal.Root, "appSettings.json")));
    }

    [Fact]
    public async Task StudioPublishListsTheProgramsObjectsAndPublishesOne()
    {
        string Id;
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Object = new AdvObject())
        {
            // ObjectTypeHandler.Initial runs first, with the same user and run option that
            // SaveObject then takes.
            ObjectTypeHandler.Initial(User, RunOption);
            Object.ProgramId = 0;
            Object.ObjectName = "PublishJob";
            // A new Guid gives each run's object its own code, while the name stays PublishJob,
            // which the publish uses for the file name checked below.
            Object.ObjectCode = Guid.NewGuid().ToString();
            Object.ObjectTitle = new AdvObjectPart("Publish job");
            Object.ObjectType = Convert.ToInt32(Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page'"));
            Object.ObjectStructure = "Html";
            Object.ObjectValue = new ActionResult("<b>published</b>");
            // SaveObject's result must be Successful before the new row's ObjectId is read back by
            // name.
            Assert.Equal(ResultType.Successful, ObjectHandler.SaveObject(User, RunOption, Object, true).ResultType);
            Id = Portal.Scalar("select ObjectId from Objects where ObjectName='PublishJob'").ToString();
        }
        Assert.Contains("/admin/object/transfer/publish/?ObjectId=" + Id, await PluginTests.Post(Portal, "/admin/studio/publish/"));
        // Publishing writes Update/PublishJob.xml under Portal.Root; despite the .xml extension
        // its text is JSON, as the next assertion shows.
        Assert.Contains("Publish OK", await PluginTests.Post(Portal, "/admin/object/transfer/publish/", ("ObjectId", Id)));
        // The file is the export's data, which the update reads back.
        Assert.StartsWith("{\"Objects\":[{\"Object\":{", File.ReadAllText(Path.Combine(Portal.Root, "Update", "PublishJob.xml")));
        // The update reads that file back for the same ObjectId and also answers Publish OK.
        Assert.Contains("Publish OK", await PluginTests.Post(Portal, "/admin/object/transfer/update/", ("ObjectId", Id)));
    }
}
