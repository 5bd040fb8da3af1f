/*
 * Runs the administrator's media, language, settings, theme, task, trash, message, mail, SMS,
 * picker and template pages through the running portal, then checks the files, database rows or
 * in-memory application state each one changes. Uploads go as raw bytes to /user/upload/, and
 * later steps read the returned FileUrl. Mail and SMS tests start local servers on free ports and
 * point the portal's settings at them. The support feed test reuses the maker's site server. Tests
 * that touch shared files or templates restore them in finally blocks or delete them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using MailServerStandIn;
using SmsGatewayStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Media, languages, settings, themes, SEO, tasks, trash, messages, pickers and the template
/// engine as the administrator runs them through the program's pages, and the
/// rules they rest on.
/// </summary>
[Collection("Portal")]
public class MediaSettingsMessageJobsTests
{
    private readonly PortalHost Portal;

    public MediaSettingsMessageJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    // GET answers are cached for 10 s by address, so each GET asks a new one.
    private Task<string> Get(string Path) => Portal.Get(Path);

    /// <summary>
    /// Sends the given name/value pairs as form fields to the portal and returns the answer's text.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    /// <summary>
    /// Sends the bytes as an application/octet-stream body, with FileName and Directory put
    /// unescaped into the query string, so a caller can add extra parameters through Directory.
    /// Callers read "Status" and "FileUrl" from the returned text.
    /// </summary>
    private async Task<string> Upload(string FileName, string Directory, byte[] Bytes)
    {
        using var Body = new ByteArrayContent(Bytes);
        Body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        using HttpResponseMessage Answer = await Portal.Client.PostAsync(Portal.Url + "/user/upload/?FileName=" + FileName + "&Directory=" + Directory, Body);
        return await Answer.Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task MediaManagerUploadsRenamesCopiesAndDeletesAndRefusesParentFolders()
    {
        string Files = Path.Combine(Portal.Root, "files");
        // A name holding "../" is refused, and the check after it confirms no folder was made
        // beside the files root.
        Assert.Contains("DirectorywassuccessfullyCreated", await Post("/admin/media/createdirectory/", ("Directory", "/files/"), ("DirectoryName", "jobdocs")));
        Assert.Contains("ErrorInCreatingDirectory", await Post("/admin/media/createdirectory/", ("Directory", "/files/"), ("DirectoryName", "../up")));
        Assert.False(Directory.Exists(Path.Combine(Portal.Root, "up")));

        string Uploaded = await Upload("note.txt", "/files/jobdocs/", Encoding.UTF8.GetBytes("media body"));
        Assert.Contains("\"Status\":\"success\"", Uploaded);
        // FileUrl is the text between "FileUrl":" and the next quote, a root-relative path. The
        // leading '/' is trimmed so Path.Combine puts it under Portal.Root.
        string FileUrl = Uploaded.Split("\"FileUrl\":\"")[1].Split('"')[0];
        Assert.Equal("media body", File.ReadAllText(Path.Combine(Portal.Root, FileUrl.TrimStart('/'))));
        // A file is registered once its bytes are written: its row holds their size.
        string Large = (await Upload("large.txt", "/files/jobdocs/", new byte[4 << 20])).Split("\"FileUrl\":\"")[1].Split('"')[0];
        // 4 << 20 is 4,194,304 zero bytes, and the stored FileSize must equal that count exactly.
        Assert.Equal(4 << 20, Convert.ToInt32(Portal.Scalar("select FileSize from BusinessFiles where FileAddress='" + Large + "'")));
        // A write that fails (a name longer than the disk takes) is not answered as a success.
        Assert.DoesNotContain("\"Status\":\"success\"", await Upload(new string('a', 300) + ".txt", "/files/jobdocs/&Naming=original", Encoding.UTF8.GetBytes("media body")));
        // A text file opens by its extension.
        Assert.Contains("media body", await Get("/admin/media/open/?FileName=" + FileUrl));

        // Renames the upload to renamed.txt in its own folder. The copy then names that new path,
        // so it only succeeds if the rename took effect.
        Assert.Contains("RenamedSuccessfully", await Post("/admin/media/rename/", ("FileName", FileUrl), ("ToName", "renamed"), ("ToExtension", "txt")));
        Assert.Contains("Copy", await Post("/admin/media/copy/", ("Address", "/files/"), ("FileNames", "/files/jobdocs/renamed.txt")));
        Assert.True(File.Exists(Path.Combine(Files, "renamed.txt")));
        Assert.Contains("DeletedSuccessfully", await Post("/admin/media/delete/", ("FileName", "/files/renamed.txt")));
        Assert.False(File.Exists(Path.Combine(Files, "renamed.txt")));
        // A path ending in '/' is a folder, deleted with what it holds.
        Assert.Contains("DeletedSuccessfully", await Post("/admin/media/delete/", ("FileName", "/files/jobdocs/")));
        // The recursive delete removed jobdocs along with large.txt, which was never deleted one
        // by one.
        Assert.False(Directory.Exists(Path.Combine(Files, "jobdocs")));
    }

    // A 40 x 20 PNG.
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACgAAAAUCAIAAABwJOjsAAAAJElEQVR4nGM4YWQ0IIhh1OJRi0ctHrV41OJRi0ctHrV45FgMAAkCqa66Bn33AAAAAElFTkSuQmCC");

    [Fact]
    public async Task ImagesComeScaled()
    {
        string Uploaded = await Upload("red.png", "/files/images/", Png);
        string FileName = Uploaded.Split("\"FileUrl\":\"/files/images/")[1].Split('"')[0];
        byte[] Scaled = await Portal.Client.GetByteArrayAsync(Portal.Url + "/images/images/20/" + FileName);
        // Bytes 16–19 of a PNG are the big-endian width in its IHDR chunk. The 40-pixel upload
        // must come back 20 pixels wide, which reads as 00 00 00 14.
        Assert.Equal(20, (Scaled[16] << 24) | (Scaled[17] << 16) | (Scaled[18] << 8) | Scaled[19]);
    }

    [Fact]
    public async Task MediaFolderTilesOpenTheirFolderWhoseUploadsAreServedAndEachCreateLinkOpensItsForm()
    {
        string FileUrl = (await Upload("red.png", "/files/tilejob/", Png)).Split("\"FileUrl\":\"")[1].Split('"')[0];
        Directory.CreateDirectory(Path.Combine(Portal.Root, "files", "tilejob", "inner"));
        // A folder's tile opens the folder under the file root; Parent goes back up one.
        Assert.Contains("load('/admin/media/Files/files/tilejob/','divDirectory'", await Post("/admin/media/Files/files/"));
        string Folder = await Post("/admin/media/Files/files/tilejob/");
        Assert.Contains("load('/admin/media/Files/files/tilejob/inner/','divDirectory'", Folder);
        Assert.Contains("load('/admin/media/Files/files/','divDirectory'", Folder);
        // The upload and its tile's thumbnail are served where the page names them.
        string Thumb = FileUrl.Replace("/tilejob/", "/tilejob/__thumb/");
        Assert.Contains("<img src=\"" + Thumb + "\"", Folder);
        Assert.Equal(Png, await Portal.Client.GetByteArrayAsync(Portal.Url + FileUrl));
        // The thumbnail is only checked to be served, since its bytes differ from the upload's.
        Assert.NotEmpty(await Portal.Client.GetByteArrayAsync(Portal.Url + Thumb));
        Assert.Contains("load('/admin/media/createfile/?Directory=/files/tilejob/','divMain',''));\" title=\"CreateFile\"", Folder);
        Assert.Contains("load('/admin/media/createdirectory/?Directory=/files/tilejob/','divMain',''));\" title=\"CreateFolder\"", Folder);
        // The Upload form's File is a file input; an upload without a folder (a profile image) goes under /files/, which is served.
        Assert.Contains("type=\"file\" id=\"Filefile\"", await Post("/admin/media/upload/", ("Directory", "/files/tilejob/")));
        // An empty Directory still gives a FileUrl under /files/, and the next line fetches it to
        // prove that path is served.
        string Face = (await Upload("face.png", "", Png)).Split("\"FileUrl\":\"")[1].Split('"')[0];
        Assert.StartsWith("/files/", Face);
        Assert.Equal(Png, await Portal.Client.GetByteArrayAsync(Portal.Url + Face));
    }

    [Fact]
    public async Task AVisitorsThemeNamedWithCapitalsIsDrawn()
    {
        string Theme = Path.Combine(Portal.Root, "wwwroot", "themes", "CaseJob");
        Directory.CreateDirectory(Theme);
        try
        {
            // Both default.htm and empty.htm are written, so the page draws the theme whichever of
            // the two it picks.
            foreach (string Page in new[] { "default.htm", "empty.htm" })
                File.WriteAllText(Path.Combine(Theme, Page), "<html><body>CASEJOB [Page_Content]</body></html>");
            // The cookie, read beside the change's token, names the theme as it is written.
            using HttpClient Visitor = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            await Visitor.GetAsync(Portal.Url + "/platform/themes/change/?Themes=CaseJob");
            // The query carries a fresh value so the answer is not an earlier cached home page.
            // The cookie set by the change request makes the CaseJob markup come first.
            Assert.StartsWith("<html><body>CASEJOB", await Visitor.GetStringAsync(Portal.Url + "/?_n=" + Guid.NewGuid().ToString("N")));
        }
        finally
        {
            // The folder is removed even when an assertion fails, so no other test sees this
            // theme.
            Directory.Delete(Theme, true);
        }
    }

    [Fact]
    public async Task LanguageIsAddedAndItsWordsAreWrittenReadAndDeleted()
    {
        // The added language is then looked up by the name Persian in Application.Languages, so
        // saving updates the in-memory list as well as storage.
        Assert.Contains("RefreshIsDone", await Post("/admin/language/save/", ("LanguageName", "41")));
        Assert.NotNull(Application.Languages["Persian"]);
        // A language already there, or no language, is refused.
        Assert.Contains("InputDataUnavailable", await Post("/admin/language/save/", ("LanguageName", "41")));
        Assert.Contains("InputDataUnavailable", await Post("/admin/language/save/", ("LanguageName", "0")));

        Assert.Contains("RegisterSave", await Post("/admin/language/words/save/", ("Language", "Persian"), ("Word", "NewLanguage"), ("Translate", "زبان جدید"), ("formMode", "insert")));
        // A second insert of the same word is refused with RecordExists and leaves the first
        // translation as it was.
        Assert.Contains("RecordExists", await Post("/admin/language/words/save/", ("Language", "Persian"), ("Word", "NewLanguage"), ("Translate", "x"), ("formMode", "insert")));
        // The editor writes the file the start reads, and the language is read again from it.
        string WordFile = Path.Combine(Portal.Root, "platform", "Language", "Persian.ini");
        // The word file is UTF-16 (Encoding.Unicode), so it must be read with that encoding for
        // the Persian text to match.
        Assert.Contains("NewLanguage=زبان جدید", File.ReadAllText(WordFile, Encoding.Unicode));
        Assert.Equal("زبان جدید", Application.Languages["Persian"].GetString("NewLanguage"));
        Assert.Contains("RegisterDelete", await Post("/admin/language/words/delete/", ("Language", "Persian"), ("Word", "NewLanguage")));
        Assert.DoesNotContain("NewLanguage", File.ReadAllText(WordFile, Encoding.Unicode));
        // A language name that is not a bare file name is refused.
        using (HttpResponseMessage Refused = await Portal.Client.GetAsync(Portal.Url + "/admin/language/words/?Language=../Persian"))
            Assert.Contains("MissingParameters", await Refused.Content.ReadAsStringAsync());

        Assert.Contains("RefreshIsDone", await Post("/admin/language/delete/", ("LanguageName", "Persian")));
        // Deleting the language also removes it from the in-memory list.
        Assert.Null(Application.Languages["Persian"]);
    }

    [Fact]
    public async Task SettingPagesSaveAndTheSeoFilesFollowThem()
    {
        string System = await Get("/admin/setting/System/");
        Assert.Contains("data-name=\"AppEmailHost\"", System);
        Assert.Contains("form-action=\"/admin/setting/\"", System);
        // The saved robots text is served at /robots.txt. The sitemap is served both at
        // /sitemap.xml and on its admin page.
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppRobotText", "User-agent: *\nDisallow: /job/")));
        Assert.Contains("Disallow: /job/", await Get("/robots.txt"));
        Assert.Contains("<urlset", await Get("/sitemap.xml"));
        Assert.Contains("<urlset", await Get("/admin/seo/sitemap/"));
        // The settings list's grid heads its columns with their titles, and its rows' buttons open their own row.
        string List = await Post("/admin/setting/list/");
        // Column 4 of row 0 is the SettingName head, drawn as its title Name in a span.
        Assert.Contains("data-name=\"SettingName\" data-parent=\"0\" data-col=\"4\" data-row=\"0\"><span>Name</span>", List);
        Assert.Matches("href=\"/admin/setting/edit/\\?ApplicationSettingId=\\d+\"", List);
        // The page comes in the platform's page template, with its title and its links (Insert).
        Assert.StartsWith("<div class=\"sp-page\"><h3 class=\"sp-page-title\">AllSetting</h3>", List);
        Assert.Contains("<a class=\"sp-link\" href=\"/admin/setting/insert/\" ultra=\"click(load('/admin/setting/insert/','divMain',''));\">Insert</a>", List);
    }

    [Fact]
    public async Task TheAdminHubsCardsLeadToTheSettingCategoriesAndTheirPages()
    {
        // The hub's link asks for the application settings through _source=application, and the
        // settings page links its Platform category, whose page draws AppWebAppActive.
        Assert.Contains("load('/admin/Setting/?_source=application','divMain','')", await Get("/admin/"));
        Assert.Contains("load('/admin//setting/Platform/','divMain','')", await Post("/admin/Setting/"));
        Assert.Contains("data-name=\"AppWebAppActive\"", await Post("/admin//setting/Platform/"));
    }

    [Fact]
    public async Task ThemeIsCreatedEditedAndDeleted()
    {
        Assert.Contains("Successful", await Post("/admin/themes/save/", ("Type", "insert"), ("Themes", "jobtheme"), ("ThemesValue", "<p>[Page_Content]</p>")));
        // The base theme cannot be overwritten, so this save is refused.
        Assert.Contains("You_not_change", await Post("/admin/themes/save/", ("Themes", "base"), ("ThemesValue", "x")));
        Assert.Contains("Successful", await Post("/admin/themes/delete/", ("Themes", "jobtheme"), ("Confirm", "True")));
        Assert.False(Directory.Exists(Path.Combine(Portal.Root, "wwwroot", "themes", "jobtheme")));
    }

    [Fact]
    public async Task TaskIsSavedWhereItsListReadsAndTheDueRuleChoosesIt()
    {
        Assert.Contains("RecordUpdated", await Post("/admin/task/save/", ("TaskName", "JobQueue"), ("TaskAction", "SendData"),
            ("OccurTime", "00:00"), ("StartDate", "2000/01/01"), ("EndDate", "2999/12/31")));
        string Id = Portal.Scalar("select TaskId from Tasks where TaskName='JobQueue'").ToString();
        Assert.Equal(0, Convert.ToInt32(Portal.Scalar("select ProgramId from Tasks where TaskId=" + Id)));
        // SpSelectTask's first column is the due task's id, and Scalar gives null when no task is
        // due. That is why ?.ToString() is used.
        string Due = "exec SpSelectTask";
        // A new task counts as run yesterday: it is due today, once.
        Assert.Equal(Id, Portal.Scalar(Due)?.ToString());
        // LastDate set to today makes the task not due. The reset page then makes it due again
        // without touching the database directly.
        Portal.Scalar("update Tasks set LastDate=getdate() where TaskId=" + Id);
        Assert.Null(Portal.Scalar(Due));
        Assert.Contains("RecordUpdated", await Post("/admin/task/reset/", ("TaskId", Id)));
        Assert.Equal(Id, Portal.Scalar(Due)?.ToString());
        // A task past its end date is not due.
        Portal.Scalar("update Tasks set EndDate=dateadd(day,-1,getdate()) where TaskId=" + Id);
        Assert.Null(Portal.Scalar(Due));
        // The application holds a task handler, so due tasks have something to run them.
        Assert.NotNull(Application.OnTask);
    }

    [Fact]
    public async Task TheTaskListsSearchFindsATaskByItsName()
    {
        Assert.Contains("RecordUpdated", await Post("/admin/task/save/", ("TaskName", "Searched job"), ("TaskAction", "/admin/cache/"),
            ("OccurTime", "00:00"), ("StartDate", "2000/01/01"), ("EndDate", "2999/12/31")));
        Assert.Contains("Searched job", await Post("/admin/task/search/", ("TaskName", "Searched job")));
    }

    [Fact]
    public async Task AUserWithTheViewRightAloneDeletesNoTaskNorTrashRow()
    {
        Assert.Contains("RecordUpdated", await Post("/admin/task/save/", ("TaskName", "KeptJob"), ("TaskAction", "/admin/cache/"),
            ("OccurTime", "00:00"), ("StartDate", "2000/01/01"), ("EndDate", "2999/12/31")));
        string Task = Portal.Scalar("select TaskId from Tasks where TaskName='KeptJob' and Deleted=0").ToString();
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Kept in trash"), ("MessageText", "Kept")));
        string Message = Portal.Scalar("select UserMessageId from UserMessages where MessageTitle='Kept in trash'").ToString();
        Portal.Scalar("update UserMessages set Deleted=1 where UserMessageId=" + Message);
        // The task's and the trash's delete ask the delete right, not the view right.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Inline) { Access = new ProgramAccess { CanView = true } })
        {
            // The user has only CanView, and the test then checks that both rows are still there.
            // This shows the task delete and the trash delete each leave rows alone without the
            // delete right.
            ManageTask.DeleteTask(User, RunOption, new Parameters(new[] { "TaskId=" + Task, "Confirm=true" }, "="), int.Parse(Task));
            Application.Actions[0, "/admin/trash/"].ActRun(User, RunOption, new Parameters(new[] { "ActionType=delete", "Table=UserMessages",
                "BaseField=UserMessageId", "UserMessageId=" + Message }, "="));
        }
        Assert.NotNull(Portal.Scalar("select TaskId from Tasks where Deleted=0 and TaskId=" + Task));
        Assert.NotNull(Portal.Scalar("select UserMessageId from UserMessages where UserMessageId=" + Message));
    }

    [Fact]
    public async Task MessagesAreListedDeletedAndTheTrashRestoresOnlyTheNamedRow()
    {
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Job one"), ("MessageText", "First")));
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Job two"), ("MessageText", "Second")));
        Assert.Contains("Job two", await Get("/admin/message/"));
        string One = Portal.Scalar("select UserMessageId from UserMessages where MessageTitle='Job one'").ToString();
        string Two = Portal.Scalar("select UserMessageId from UserMessages where MessageTitle='Job two'").ToString();
        Portal.Scalar("update UserMessages set Deleted=1 where UserMessageId in (" + One + "," + Two + ")");
        Assert.Contains("<grid-row", await Get("/admin/trash/show/?table=UserMessages"));

        Assert.Contains("SaveSuccessful", await Post("/admin/trash/restore/", ("Table", "UserMessages"), ("BaseField", "UserMessageId"), ("UserMessageId", One)));
        Assert.False((bool)Portal.Scalar("select Deleted from UserMessages where UserMessageId=" + One));
        Assert.True((bool)Portal.Scalar("select Deleted from UserMessages where UserMessageId=" + Two));
        // Without Table the restore cannot find the row, so it answers NotFoundInformation, and
        // row Two stays deleted for the next step.
        Assert.Contains("NotFoundInformation", await Post("/admin/trash/restore/", ("BaseField", "UserMessageId"), ("UserMessageId", Two)));
        Assert.Contains("DeleteSuccessful", await Post("/admin/trash/delete/", ("Table", "UserMessages"), ("BaseField", "UserMessageId"), ("UserMessageId", Two), ("Confirm", "True")));
        // The trash delete removes the row for good, not just marking it Deleted.
        Assert.Null(Portal.Scalar("select UserMessageId from UserMessages where UserMessageId=" + Two));
    }

    [Fact]
    public async Task TheMessagesNewsListsTheSupportSitesFeed()
    {
        using (var Site = MakerSiteRepositoryTests.StartSite())
        {
            // The support site setting takes host:port only, which is the server's Authority.
            Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppSupportSite", new Uri(Site.Address).Authority)));
            string News = await Post("/admin/message/GetData/");
            Assert.Contains(">SmartPortal 16.00.03 released<", News);
            Assert.Contains("<td>Fri, 20 Nov 2026 14:30:00 GMT</td><td>studio@smartportal.example (SmartStudio team)</td>", News);
        }
        // After the server stops, the news no longer holds the item, so the feed is fetched again
        // on each request and not kept from the earlier one.
        Assert.DoesNotContain("SmartPortal 16.00.03 released", await Post("/admin/message/GetData/"));
    }

    [Fact]
    public async Task EmailGoesOutToTheMailServer()
    {
        // Listening on port 0 makes the system pick a free port. The port is read and the listener
        // stopped, so the mail server can bind it.
        var Free = new TcpListener(IPAddress.Loopback, 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Folder = Path.Combine(Path.GetTempPath(), "sp-mail-" + Path.GetRandomFileName());
        using (MailServer Server = MailServer.Start(Port, Folder))
        {
            Application.Settings.AddReplace("AppEmailPort", Port.ToString());
            await Post("/admin/email/save/", ("EmailAddress", "reader@example.org"), ("EmailTitle", "Job mail"), ("EmailText", "Mail text"));
            // Assert.Single needs exactly one file in the folder and returns its path, so the
            // single send wrote a single mail.
            string Mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Folder)));
            Assert.Contains("reader@example.org", Mail);
            Assert.Contains("Job mail", Mail);
        }
        Directory.Delete(Folder, true);
    }

    [Fact]
    public async Task SmsGoesOutThroughTheGatewayAndIsViewed()
    {
        var Free = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        string Folder = Path.Combine(Path.GetTempPath(), "sp-sms-" + Path.GetRandomFileName());
        using SmsGateway Gateway = SmsGateway.Start("127.0.0.2", Port, Folder);
        Application.AppSettings.AddReplace("SmsZenmerioUrl", Gateway.Address);
        Assert.Contains("OK:SendData", await Post("/admin/sms/save/", ("SmsPhone", "09121234567"), ("SmsText", "Job text")));
        Assert.Contains("Job text", File.ReadAllText(Directory.GetFiles(Folder)[0]));
        // The highest SmsLogId is the log row written by the send just above.
        string Id = Portal.Scalar("select max(SmsLogId) from logs.SmsLogs").ToString();
        Assert.Contains("Job text", await Post("/admin/sms/view/", ("SmsLogId", Id)));
        Directory.Delete(Folder, true);
    }

    [Fact]
    public async Task PickersListTheirTablesAndTheKeyServiceGivesTheNextId()
    {
        Assert.Contains("Hawaii", await Get("/platform/Zone/?ActionType=select"));
        Assert.Contains("Afghanistan", await Get("/platform/Country/?ActionType=select"));
        Assert.Contains("Euro", await Get("/platform/Currency/?ActionType=select"));
        Assert.Contains("Sunday", await Get("/platform/Calendar/"));
        // The day view's title opens the months of the shown year.
        string Months = System.Text.RegularExpressions.Regex.Match(await Get("/platform/Calendar/?Value=2010/05/17"), "calendar-url=\"([^\"]*/months/[^\"]*)\"").Groups[1].Value;
        Assert.Contains(">2010/05/01<", await Get(Months));
        int Next = Convert.ToInt32(Portal.Scalar("select max(UserId) from Users")) + 1;
        // The key service answers max(UserId) + 1 as plain text, e.g. "8" when the largest UserId
        // is 7.
        Assert.Equal(Next.ToString(), await Get("/api/nexttoken?t=Users&k=UserId&v=&n=1"));
    }

    [Fact]
    public async Task ShortCodesAndFunctionsFillAPageTemplate()
    {
        // The calculator page compiles its template with the request's parameters; two [IF]
        // blocks side by side are both evaluated; FileSize gives a file's size in bytes, and SaveFile
        // with Append adds to what the file holds.
        string Template = Path.Combine(Portal.Root, "platform", "Pages", "Calendar", "ShowCalendar.htm");
        // The shipped template is kept so the finally block can put it back.
        string Shipped = File.ReadAllText(Template);
        string Text = "<i>[User.UserName]|[Added(2,3)]|[Detail.Name]|[Upper([Detail.Name])]|[Len(hello)]|[IF]true[THEN]a[/IF][IF]true[THEN]b[/IF]|[FileSize(/platform/Pages/Calendar/ShowCalendar.htm)]|[SaveFile(/files/template.txt,one)][SaveFile(/files/template.txt,two,true)][OpenFile(/files/template.txt)]</i>";
        File.WriteAllText(Template, Text);
        try
        {
            // Traced: UserName is administrator, Added(2,3) is 5, Detail.Name is world from
            // ?Name=, Upper makes WORLD, Len(hello) is 5, and the two IF blocks give ab. FileSize
            // reads this template file itself, so it is Text's UTF-8 byte count, as
            // File.WriteAllText writes UTF-8. SaveFile writes one, the append adds two, and
            // OpenFile gives onetwo.
            Assert.Contains("<i>administrator|5|world|WORLD|5|ab|" + Encoding.UTF8.GetByteCount(Text) + "|onetwo</i>", await Get("/platform/calculator/?Name=world"));
        }
        finally
        {
            File.WriteAllText(Template, Shipped);
            // The file written by SaveFile is removed along with restoring the template.
            File.Delete(Path.Combine(Portal.Root, "files", "template.txt"));
        }
    }
}
