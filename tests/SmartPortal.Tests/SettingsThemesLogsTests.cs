/*
 * Drives the running portal shared by the "Portal" collection through its routes and checks each
 * outcome twice: in the answered markup and in the database, read back with Portal.Scalar. Most
 * tests post a form, look up the new row's id with SQL, and pass that id to the next route (edit,
 * delete, confirm), so every step relies on the one before it having saved. Rows that tests insert
 * by SQL carry marker values such as 'year-host' or 'LevelClear', so assertions and clean-ups
 * touch only those rows. Some tests call platform handlers in-process or read the source tree on
 * disk.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Settings, themes and logs on the running portal of the "Portal" collection, through the pages that
/// the administrator or a visitor opens: a new setting and its edit and delete forms, the theme
/// editor, preview and a visitor's theme, the web log's visits and reports, the user log's date, a
/// task's edit and delete, the backups and Zenmerio's send and verification, the message widget,
/// and the images and page files that the pages name.
/// </summary>
[Collection("Portal")]
public class SettingsThemesLogsTests
{
    /// <summary>
    /// The shared host, injected by xUnit for the collection; it supplies the base Url, the site
    /// Root on disk, an HttpClient, Get, Post and the SQL helper Scalar, and every test in the
    /// collection uses the same instance.
    /// </summary>
    private readonly PortalHost Portal;

    public SettingsThemesLogsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Shorthand used by most tests: Portal.Post with the flag true and null, so all form posts
    /// here go out the same way, returning the body text that the assertions search.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task ANewSettingIsSavedFromItsFormAndItsEditAndDeleteFormsShowItsFields()
    {
        string Form = await Post("/admin/setting/insert/");
        // The form's Save ("/save/") goes to the address that saves, with the id of a new row.
        Assert.Contains("form-action=\"/admin/setting/savesetting/\"", Form);
        Assert.Contains("data-name=\"ApplicationSettingId\" value=\"0\"", Form);
        // An id of 0 inserts a row named DemoSetting. The assertion only checks for the DataSaved
        // marker, so the next query is what proves that the row exists.
        Assert.Contains("DataSaved", await Post("/admin/setting/savesetting/save/", ("ApplicationSettingId", "0"), ("LanguageId", "false"), ("SettingName", "DemoSetting"), ("SettingValue", "first")));
        // Deleted=0 skips rows that earlier runs soft-deleted, so the id found is the live row
        // that this run saved.
        string Id = Portal.Scalar("select ApplicationSettingId from ApplicationSettings where SettingName='DemoSetting' and Deleted=0").ToString();
        // The edit form must echo the saved value back into its SettingValue field.
        Assert.Contains("data-name=\"SettingValue\" value=\"first\"", await Post("/admin/setting/edit/?ApplicationSettingId=" + Id));
        // Without Confirm, the delete route only shows a confirmation page that displays the
        // setting's fields.
        Assert.Contains("data-name=\"SettingName\">DemoSetting<", await Post("/admin/setting/delete/?ApplicationSettingId=" + Id));
        // This second post, with Confirm=True and the id as form fields, is the step that actually
        // deletes.
        await Post("/admin/setting/delete/", ("Confirm", "True"), ("ApplicationSettingId", Id));
        // Deletion is soft: the row stays, its Deleted bit becomes true, and the cast to bool
        // reads it.
        Assert.True((bool)Portal.Scalar("select Deleted from ApplicationSettings where ApplicationSettingId=" + Id));
    }

    [Fact]
    public async Task TheThemeEditorLoadsItsPageThePreviewOpensApartAndAVisitorKeepsHisTheme()
    {
        // The theme's page is minimal HTML around the [Page_Content] placeholder, so any page
        // drawn with it starts with <html><body>DEMOS and is easy to spot.
        await Post("/admin/themes/save/", ("Themes", "demos"), ("Type", "insert"), ("ThemesValue", "<html><body>DEMOS [Page_Content]</body></html>"));
        // The finally deletes the theme even when an assertion fails, so it does not outlive a
        // failed run.
        try
        {
            // The editor returns the raw template, with the placeholder still unreplaced.
            Assert.Contains("DEMOS [Page_Content]", await Post("/admin/themes/edit/?Themes=demos"));
            // The theme list opens the preview in a new window through load(...) with _Blank as
            // the target.
            Assert.Contains("load('/admin/themes/preview/?Themes=demos','','','_Blank')", await Post("/admin/themes/"));
            // The preview is fetched without a form post and must render with the demos template.
            Assert.StartsWith("<html><body>DEMOS", await Portal.Get("/admin/themes/preview/?Themes=demos"));
            // The change keeps the choice in the cookie that a visitor's next request reads, a
            // language cookie beside it.
            using (HttpClient Visitor = new HttpClient())
            using (HttpResponseMessage Change = await Visitor.GetAsync(Portal.Url + "/platform/themes/change/?Themes=demos"))
                Assert.Contains(Change.Headers.GetValues("Set-Cookie"), C => C.StartsWith("Cookie.Themes=demos;"));
            // With UseCookies=false the handler leaves the hand-written Cookie header alone; the
            // default handler would manage that header from its own cookie container. The random
            // _n value makes each address unique.
            using (HttpClient Plain = new HttpClient(new HttpClientHandler { UseCookies = false }))
            using (var Request = new HttpRequestMessage(HttpMethod.Get, Portal.Url + "/user/register/?_n=" + Guid.NewGuid().ToString("N")))
            {
                // Both cookies are sent as a visitor's browser would after the change above, and
                // the register page must then be drawn with the demos theme.
                Request.Headers.Add("Cookie", "Cookie.language=English; Cookie.Themes=demos");
                Assert.StartsWith("<html><body>DEMOS", await (await Plain.SendAsync(Request)).Content.ReadAsStringAsync());
            }
        }
        finally
        {
            // The delete carries Confirm=true in the query string; the check after the finally
            // expects the theme's folder under wwwroot/themes to be gone.
            await Post("/admin/themes/delete/?Confirm=true&Themes=demos");
        }
        Assert.False(Directory.Exists(Path.Combine(Portal.Root, "wwwroot", "themes", "demos")));
    }

    [Fact]
    public async Task AVisitIsLoggedWithItsDateAndTheDetailAndReportsShowIt()
    {
        // A new HttpClient has its own handler and shares no cookies with the portal's client, so
        // this request is a visit with no session.
        using (HttpClient Visitor = new HttpClient())
        {
            // The referrer's q=demos is the marker that the log query below looks for.
            Visitor.DefaultRequestHeaders.Referrer = new Uri("https://www.google.com/search?q=demos");
            await Visitor.GetStringAsync(Portal.Url + "/platform/splash/?_n=" + Guid.NewGuid().ToString("N"));
        }
        // max() over no matching rows gives NULL, so NotNull proves that a matching row with a
        // LogDate was written.
        Assert.NotNull(Portal.Scalar("select max(LogDate) from WebLogs where UrlReferrer like '%q=demos%'"));
        // The detail page must list the referrer's host.
        Assert.Contains("www.google.com", await Post("/admin/weblog/detail/"));
        // Tomorrow's date, so today's visit falls inside the range. The invariant culture keeps
        // the slash separators and Gregorian numbering whatever the machine's culture.
        string Tomorrow = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        // Each report must draw chart rows up to that date.
        Assert.Contains("sp-chart-row", await Post("/admin/weblog/hourreport/?ToDate=" + Tomorrow));
        Assert.Contains("sp-chart-row", await Post("/admin/weblog/monthreport/?ToDate=" + Tomorrow));
    }

    [Fact]
    public async Task DeleteYearKeepsTheVisitsOfTheLastYear()
    {
        // One visit now and one two years back, both under UrlHost 'year-host', so only these rows
        // are counted.
        foreach (string Date in new[] { "getdate()", "dateadd(year,-2,getdate())" })
            Portal.Scalar("insert into WebLogs(WebLogTypeId,LogDate,UrlHost,UserHostAddress,IsMobileDevice,IsCrawler,BusinessId) values(1," + Date + ",'year-host','127.0.0.1',0,0," + Application.DefaultBusiness.BusinessId + ")");
        // Clearing by year must remove the two-year-old row and keep today's, which leaves a count
        // of 1.
        await Post("/admin/weblog/clear/?ClearType=year&Confirm=True");
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(*) from WebLogs where UrlHost='year-host'")));
        // Removes the surviving row so that a rerun starts with none.
        Portal.Scalar("delete from WebLogs where UrlHost='year-host'");
    }

    [Fact]
    public async Task AUserLogRowHasItsDate()
    {
        // An empty UserId makes the save create a user; the save is expected to write that user's
        // rows into logs.UserLogs.
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", "1"), ("UserName", "demolog"), ("FirstName", "Demo"), ("LastName", "Log"), ("UserEmail", "demolog@example.com"), ("UserMobile", "09120000077"));
        string Id = Portal.Scalar("select UserId from Users where UserName='demolog' and Deleted=0").ToString();
        // At least one log row must exist for the new user, and the next line requires that none
        // of them has a null LogDate.
        Assert.NotEqual(0, Convert.ToInt32(Portal.Scalar("select count(*) from logs.UserLogs where UserId=" + Id)));
        Assert.Equal(0, Convert.ToInt32(Portal.Scalar("select count(*) from logs.UserLogs where UserId=" + Id + " and LogDate is null")));
        // Deletes the user so the next run's Deleted=0 lookup finds only its own demolog.
        await Post("/admin/user/delete/?UserId=" + Id, ("Confirm", "true"));
    }

    [Fact]
    public void AUserLogOfATableHoldsThatTablesId()
    {
        // Two models are inserted, so the log must pick the one whose name matches TableName
        // rather than any model.
        Portal.Scalar("insert into ProgramModels(ProgramId,ModelName,Deleted) values(1,'LogFirst',0); insert into ProgramModels(ProgramId,ModelName,Deleted) values(1,'LogSecond',0)");
        try
        {
            // The log is saved in-process with a fresh AdvUser and a Test run option, not through
            // a route.
            using (var User = new AdvUser())
            using (var RunOption = new RunOption("Test", ActType.Run))
            using (JsonList Log = new JsonObject())
            {
                Log.Add("UserId", "2");
                Log.Add("LogTypeId", "5");
                Log.Add("TableName", "LogFirst");
                Log.Add("LogNote", "TableLog");
                // SaveUserLog is expected to resolve the model name LogFirst to its ProgramModelId
                // and store it as TableId. LogNote tags the row for the query below.
                UserLogHandler.SaveUserLog(User, RunOption, Log);
            }
            Assert.Equal(Portal.Scalar("select ProgramModelId from ProgramModels where ModelName='LogFirst'"), Portal.Scalar("select TableId from logs.UserLogs where LogNote='TableLog'"));
        }
        finally
        {
            // Removes both models whether or not the assertion passed.
            Portal.Scalar("delete from ProgramModels where ModelName in ('LogFirst','LogSecond')");
        }
    }

    [Fact]
    public async Task AProgramLogLevelsClearButtonClearsThatLevelOnly()
    {
        // One program log at level 0 and one at level 2, both titled LevelClear.
        foreach (int Level in new[] { 0, 2 })
            Portal.Scalar("insert into logs.ProgramLogs(ProgramId,LogType,LogTitle,LogText,LogDate,Deleted) values(1," + Level + ",'LevelClear','x',getdate(),0)");
        // ClearType=2 names the level to clear; the level-0 row must survive.
        await Post("/admin/prolog/clear/?ClearType=2&Confirm=True");
        Assert.Equal(0, Convert.ToInt32(Portal.Scalar("select count(*) from logs.ProgramLogs where LogTitle='LevelClear' and LogType=2")));
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(*) from logs.ProgramLogs where LogTitle='LevelClear' and LogType=0")));
    }

    [Fact]
    public async Task TheObjectLogsDeleteYearKeepsThisYearsRows()
    {
        // A row dated now and tagged DemoYear.
        Portal.Scalar("insert into logs.ObjectLogs(UserId,ProgramId,ObjectId,LogDate,LogAction,LogText,Deleted) values(2,1,0,getdate(),1,'DemoYear',0)");
        // Clearing by Year must leave this year's row in place.
        await Post("/admin/ObjLog/clear/?ClearType=Year&Confirm=True");
        Assert.NotNull(Portal.Scalar("select ObjectLogId from logs.ObjectLogs where LogText='DemoYear'"));
    }

    [Fact]
    public async Task ATaskIsEditedInPlaceAndDeletedFromItsListLink()
    {
        // Its dates are past, so the task timer never finds it due.
        (string, string)[] Task(string Id, string Name) => new[] { ("TaskId", Id), ("TaskName", Name), ("TaskType", "1"), ("OccurDay", "*"), ("OccurTime", "01:00"), ("StartDate", "2000/01/01"), ("EndDate", "2000/12/31"), ("ProgramId", "0"), ("TaskAction", "/admin/cache/") };
        // An empty TaskId makes the save insert a new task.
        await Post("/admin/task/save/", Task("", "DemoTask"));
        string Id = Portal.Scalar("select TaskId from Tasks where TaskName='DemoTask' and Deleted=0").ToString();
        Assert.Contains("data-name=\"TaskName\" value=\"DemoTask\"", await Post("/admin/task/edit/?TaskId=" + Id));
        // Saving again with the existing Id must rename the row in place rather than add a second
        // one. The next two checks read the new name and confirm that no row keeps the old name.
        await Post("/admin/task/save/", Task(Id, "DemoTask2"));
        Assert.Equal("DemoTask2", Portal.Scalar("select TaskName from Tasks where TaskId=" + Id));
        Assert.Null(Portal.Scalar("select TaskId from Tasks where TaskName='DemoTask'"));
        // The list's link names TaskId, and so does its confirmation.
        Assert.Contains("data-name=\"TaskId\" value=\"" + Id + "\"", await Post("/admin/Task/Delete/?TaskId=" + Id));
        // The confirmed delete is soft, as with the setting above.
        await Post("/admin/task/delete/", ("Confirm", "true"), ("TaskId", Id));
        Assert.True((bool)Portal.Scalar("select Deleted from Tasks where TaskId=" + Id));
    }

    [Fact]
    public async Task BackupsAreListedAndZenmerioSendsOneAndStoresItsPanel()
    {
        // Backups is the folder the list reads; Sent, the backup folder at the site root, is where
        // the send route is expected to store what it received.
        string Backups = Path.Combine(Portal.Root, "files", "backup"), Sent = Path.Combine(Portal.Root, "backup");
        Directory.CreateDirectory(Backups);
        // A real backup, and a file whose extension the upload refuses.
        File.WriteAllText(Path.Combine(Backups, "demos.bak"), "demo backup");
        File.WriteAllText(Path.Combine(Backups, "demos.exe"), "not a backup");
        try
        {
            Assert.Contains("demos.bak", await Post("/admin/backup/list/"));
            // The backup page's menu entries are links to its own cases.
            string Menu = await Post("/admin/backup/");
            Assert.Contains("load('/admin/backup/schedule/list/','divMain','')", Menu);
            Assert.DoesNotContain("ErrorInProcess", Menu);
            // Counts the files before the send, or zero if the folder does not exist yet, so files
            // from earlier runs do not upset the check after it.
            int Before = Directory.Exists(Sent) ? Directory.GetFiles(Sent).Length : 0;
            Assert.Contains("Successful", await Post("/admin/zenmerio/backup/send/?FilePath=/files/backup/demos.bak"));
            // The stored copy must keep the content, whatever name it was given.
            Assert.Contains(Directory.GetFiles(Sent), F => File.ReadAllText(F) == "demo backup");
            // Exactly one new file must appear.
            Assert.Equal(Before + 1, Directory.GetFiles(Sent).Length);
            // The upload's refusal (an extension it does not take) is reported, not Successful.
            Assert.Contains("CommunicationError", await Post("/admin/zenmerio/backup/send/?FilePath=/files/backup/demos.exe"));
        }
        finally
        {
            // Only the source files are removed; the copy in Sent stays.
            File.Delete(Path.Combine(Backups, "demos.bak"));
            File.Delete(Path.Combine(Backups, "demos.exe"));
        }
        // The verification stores the panel's object and its access once.
        Assert.Contains("completed successfully", await Post("/admin/platform/verification/verify/"));
        Assert.Contains("completed successfully", await Post("/admin/platform/verification/verify/"));
        string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='ManageZenmerio' and Deleted=0").ToString();
        // This count has no Deleted filter, so even a soft-deleted duplicate would make it fail.
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(*) from Objects where ObjectName='ManageZenmerio'")));
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(*) from ProgramAccess where ObjectId=" + Id)));
    }

    [Fact]
    public async Task TheMessageWidgetCountsAnUnreadMessage()
    {
        // Takes the digits of the first "Count":"…" pair in the widget's answer; for example,
        // "Count":"4" gives 4.
        static int Count(string Widget) => int.Parse(Regex.Match(Widget, "\"Count\":\"(\\d+)\"").Groups[1].Value);
        int Before = Count(await Post("/platform/Notification/Message/"));
        // The save must answer with IsSabt. The new message is unread, so the widget's count must
        // rise by exactly one.
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Demo"), ("MessageText", "Unread")));
        Assert.Equal(Before + 1, Count(await Post("/platform/Notification/Message/")));
    }

    [Fact]
    public async Task TheImagesAndPageFilesThatThePagesNameAreThere()
    {
        // Five folders up from the test output folder, then SmartPortal, so this test depends on
        // the build's folder layout.
        string Source = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../SmartPortal"));
        // Each listed page file must exist; its path is passed as the failure message.
        foreach (string File in new[] { "platform/Pages/Calendar/ShowCalendar.htm", "platform/Pages/seo/Analyze.htm", "platform/Pages/WebApi/Setting",
            "platform/Pages/WebApi/SettingLogs", "platform/Pages/Logs/ClearUserLog.html", "platform/Pages/Object/AdvanceSearch.htm", "platform/Pages/Object/DeleteData.htm",
            "platform/Pages/webApp/Program.html", "platform/Pages/webApp/Setting.html", "wwwroot/themes/admin/Pages/FooterMenu.htm",
            "wwwroot/themes/default/Pages/FooterMenu.htm", "wwwroot/themes/default/Pages/PopupMenu.htm", "wwwroot/themes/admin/default.htm" })
            Assert.True(System.IO.File.Exists(Path.Combine(Source, File)), File);
        // Every icon that a page names by GetIcon or CreateIcon is in the base theme, in any case.
        string[] Shipped = Directory.GetFiles(Path.Combine(Source, "wwwroot/themes/base"), "*", SearchOption.AllDirectories)
            .Select(F => "/" + Path.GetRelativePath(Path.Combine(Source, "wwwroot/themes/base"), F).Replace('\\', '/').ToLowerInvariant()).ToArray();
        // The base theme's files become lowercase site paths, so Object/Delete.png becomes
        // /object/delete.png. The scan covers every .cs file beside the SmartPortal folder, skips
        // build output and tests, and takes a quoted image path inside a GetIcon or CreateIcon
        // call before the statement's semicolon. Paths under /themes/ are left out.
        var Named = Directory.GetFiles(Path.GetDirectoryName(Source), "*.cs", SearchOption.AllDirectories)
            .Where(F => !F.Contains("/bin/") && !F.Contains("/obj/") && !F.Contains("/tests/"))
            .SelectMany(F => Regex.Matches(File.ReadAllText(F), "(?:GetIcon|CreateIcon)\\([^;]*?\"(/[A-Za-z0-9_./-]+\\.(?:png|svg|gif|jpg))\"").Select(M => M.Groups[1].Value))
            .Where(P => !P.StartsWith("/themes/")).Distinct().ToArray();
        // The count floor makes sure the scan found icons, since an empty result would let the
        // next assertion pass with nothing checked.
        Assert.True(Named.Length > 300);
        // One doubled slash is collapsed and case is ignored before comparing, so
        // /Object//Delete.png matches /object/delete.png.
        Assert.Empty(Named.Where(P => !Shipped.Contains(P.Replace("//", "/").ToLowerInvariant())));
        // The browser asks for them as the pages name them, in another case than the file's.
        using HttpResponseMessage Icon = await Portal.Client.GetAsync(Portal.Url + "/themes/base/OBJECT/delete.png");
        // The mixed-case request must still be served as a PNG.
        Assert.Equal("image/png", Icon.Content.Headers.ContentType.MediaType);
    }

    // A designed object of the type named, saved as the studio's enter form sends it, with one item: its id.
    private async Task<string> SaveObject(string Name, string Type, string Url, string Platform, string Query, string Field, string Title, string Location, string Option)
    {
        // Object types are initialised in-process first, so the type row looked up next exists.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        // Type is an object type name, such as List or ServiceEnter, placed into the SQL as text.
        string TypeId = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='" + Type + "' and Deleted=0").ToString();
        // ObjectId -1 makes the save insert, and the random ObjectCode keeps each object's code
        // different across runs.
        Assert.Contains("SaveCompleted", await Post("/admin/object/save/?Back=false", ("ObjectId", "-1"), ("ObjectParent", "0"), ("ProgramId", "1"), ("ObjectName", Name),
            ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", Name), ("ObjectUrl", Url), ("ObjectType", TypeId), ("ObjectPlatform", Platform), ("ObjectStructure", "Data"), ("ObjectQuery", Query)));
        string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='" + Name + "' and Deleted=0").ToString();
        // An empty ObjectDetailId inserts the item, with Field as both its name and its field,
        // DetailType 1, and the given location and option.
        Assert.StartsWith("Saved", await Post("/admin/object/detail/save/", ("ObjectDetailId", ""), ("ObjectId", Id), ("ParentId", "0"), ("DetailLocation", Location),
            ("DetailCode", Guid.NewGuid().ToString()), ("DetailName", Field), ("DetailTitle", Title), ("FieldName", Field), ("DetailType", "1"), ("DetailOption", Option)));
        return Id;
    }

    [Fact]
    public async Task AListsAdvancedSearchShowsItsSearchItemsByTitle()
    {
        // The list's query returns all users. Its one item, UserName, sits at location 4 with the
        // option Location:=search.
        string Id = await SaveObject("AdvSearchDemo", "List", "/advsearchdemo/", "0", "select UserId, UserName from Users", "UserName", "User name", "4", "Location:=search");
        // The list's search type (the studio's SearchType, saved as the option _SearchType).
        Portal.Scalar("insert into ObjectOptions(ObjectId,OptionCode,OptionType,OptionName,OptionValue,OptionRule,Deleted) values(" + Id + ",'" + Guid.NewGuid() + "',1,'_SearchType','Advance',0,0)");
        // The advanced search form labels each search item with its title.
        Assert.Contains("<label>User name <input type=\"text\" name=\"UserName\"", await Post("/advsearchdemo/"));
        // Its form posts to /search/, which answers with the rows that the posted value narrows.
        string Rows = await Post("/advsearchdemo/search/", ("UserName", "administrators"));
        // Posting administrators must show that user as a cell, and the next check requires that
        // the user administrator is filtered out.
        Assert.Contains(">administrators</grid-cell>", Rows);
        Assert.DoesNotContain(">administrator</grid-cell>", Rows);
    }

    [Fact]
    public async Task AServiceEntersDeletePageShowsTheRowsValues()
    {
        // The setting is saved first; then the static Initial of BaseWebService, found by name in
        // Application's assembly, is called with no arguments.
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebServiceActive", "true")));
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        // A ServiceEnter object over UserMessages with one item, MessageTitle, at location 0.
        string Id = await SaveObject("EnterDemo", "ServiceEnter", "/services/enterdemo/", "1", "UserMessages", "MessageTitle", "Title", "0", "");
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Enter demo"), ("MessageText", "To delete")));
        // The delete page picks the row by the MessageTitle query value and shows its values, with
        // the object's id in a hidden field.
        string Page = await Post("/services/enterdemo/delete/?MessageTitle=Enter%20demo");
        Assert.Contains("Title:Enter demo</div>", Page);
        Assert.Contains("<input type=\"hidden\" name=\"ObjectId\" value=\"" + Id + "\" />", Page);
    }

    [Fact]
    public async Task AServiceEntersTemplateEditShowsTheRowsValues()
    {
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebServiceActive", "true")));
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        string Id = await SaveObject("EnterTemplate", "ServiceEnter", "/services/entertemplate/", "1", "UserMessages", "MessageTitle", "Title", "0", "");
        // The object's template (its value) draws the form instead of the item list.
        Portal.Scalar("update Objects set ObjectValue='Text=[MessageText]' where ObjectId=" + Id);
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Template demo"), ("MessageText", "Loaded body")));
        // The edit page fills [MessageText] from the row chosen by MessageTitle.
        Assert.Contains("Text=Loaded body", await Post("/services/entertemplate/edit/?MessageTitle=Template%20demo"));
    }

    [Fact]
    public async Task AServiceMastersSaveAnswersOkWhenTheRowIsSaved()
    {
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebServiceActive", "true")));
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        // The master's first item is the key UserMessageId; the second, added next with
        // DetailOrder 2, is the title.
        string Id = await SaveObject("MasterDemo", "ServiceMaster", "/services/masterdemo/", "1", "UserMessages", "UserMessageId", "Id", "0", "");
        Assert.StartsWith("Saved", await Post("/admin/object/detail/save/", ("ObjectDetailId", ""), ("ObjectId", Id), ("ParentId", "0"), ("DetailLocation", "0"),
            ("DetailCode", Guid.NewGuid().ToString()), ("DetailName", "MessageTitle"), ("DetailTitle", "Title"), ("FieldName", "MessageTitle"), ("DetailType", "1"), ("DetailOrder", "2")));
        Assert.Contains("IsSabt", await Post("/admin/message/save/", ("MessageTitle", "Master demo"), ("MessageText", "Body")));
        string Message = Portal.Scalar("select UserMessageId from UserMessages where MessageTitle='Master demo'").ToString();
        // Saving with the key and a new title must answer exactly {"Message":"Ok"} and rename the
        // row.
        Assert.Equal("{\"Message\":\"Ok\"}", await Post("/services/masterdemo/save/", ("UserMessageId", Message), ("MessageTitle", "Master renamed")));
        Assert.Equal("Master renamed", Portal.Scalar("select MessageTitle from UserMessages where UserMessageId=" + Message));
    }

    [Fact]
    public async Task TheWebAppsSettingListsTheUsersPrograms()
    {
        // Web apps are switched on, then WebAppManage.Initial is run in-process.
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebAppActive", "true")));
        WebAppManage.Initial();
        string Program = Portal.Scalar("select ProgramName from Programs where ProgramId=1").ToString();
        // The setting page must link to program 1's setting by the program's name.
        Assert.Contains("href=\"/admin/webApp/setting/" + Program + "/\"", await Post("/admin/webApp/setting/"));
    }
}
