/*
 * Drives the portal's admin pages over HTTP and checks each answer by the text it contains, with
 * reads through Portal.Scalar confirming what reached the database. All tests share one PortalHost
 * fixture through the xUnit collection and read or change the static Application state. The tests
 * that switch ShowLogs or the business check put them back in a finally block. Most requests go
 * through Get and Post as the fixture's administrator. A test acting as someone else first creates
 * that user, then signs him in on a client with its own cookies. New records carry random Guid
 * codes or names, and their ids are read back from the database by them.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Businesses, programs, the platform console, reports, the studio, web app objects and dashboards:
/// each through the page that runs it, as
/// the administrator (Portal.Client) or a visitor with a client of his own.
/// </summary>
[Collection("Portal")]
public class BusinessProgramStudioTests
{
    /// <summary>
    /// The fixture shared by every test in the "Portal" collection, so businesses, users and
    /// settings made by one test stay visible to the others.
    /// </summary>
    private readonly PortalHost Portal;

    /// <summary>
    /// xUnit passes the collection fixture here, so every test class in the collection gets the
    /// same PortalHost.
    /// </summary>
    public BusinessProgramStudioTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// With left null, the request goes through the fixture's own administrator client; a test
    /// passes its own client to act as someone else.
    /// </summary>
    private Task<string> Get(string Path, HttpClient With = null) => Portal.Get(Path, With);

    /// <summary>
    /// Always posts through the fixture's default client with the leading flag set to true, sending
    /// the pairs as form fields.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    /// <summary>
    /// Each call makes its own CookieContainer, so the new client starts with no session and shares
    /// no cookies with the administrator.
    /// </summary>
    private HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    [Fact]
    public async Task ABusinessSavedKeepsTheSessionsANewOneOpensByItsIdADeletedOneLeavesAndTheExportIsDated()
    {
        // Business 1 is read from the in-memory list, and its own code, name, title and language
        // are posted back, so the save changes none of its values.
        global::Business Running = Application.Businesses[1];
        // Sending BusinessId 1 makes this an update of the running business rather than a new one.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", ("BusinessId", "1"), ("BusinessCode", Running.BusinessCode),
            ("BusinessName", Running.BusinessName), ("BusinessTitle", Running.BusinessTitle), ("LanguageId", Running.LanguageId.ToString())));
        // The running business keeps its programs and groups: the session goes on, a new log-in passes.
        Assert.Contains("/admin/business/Detail/?businessId=1", await Get("/admin/business/list/"));
        // A fresh client must still be able to log in after the save; a successful sign-in answers
        // with a redirect script.
        Assert.Contains("location.href", await Portal.SignIn(NewClient(), PortalHost.AdminName, PortalHost.AdminPassword));

        // No BusinessId is sent, so this save inserts a new business.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", ("BusinessName", "DemoShop"), ("BusinessTitle", "Demo shop"), ("LanguageId", "9")));
        // The Deleted=0 filter picks the live row, leaving out any deleted business of the same
        // name.
        string Id = Portal.Scalar("select BusinessId from Businesses where BusinessName='DemoShop' and Deleted=0").ToString();
        Assert.Contains("Demo shop", await Get("/admin/business/detail/?BusinessId=" + Id));
        // The monitor lists the running businesses (while ShowLogs is set): a deleted one leaves them.
        Assert.Contains("SaveSetting:1", await Post("/admin/setting/save/", ("AppShowLogs", "true")));
        // The setting is turned back off in the finally block even when an assertion fails,
        // because the fixture and its settings outlive this test.
        try
        {
            // The monitor links each running business by its name, so DemoShop appears here before
            // it is deleted.
            Assert.Contains("/admin/monitor/DemoShop/", await Get("/admin/monitor/"));
            // The delete runs only with Confirm=True in its query.
            Assert.Contains("AddOperationWasSuccessful", await Get("/admin/business/delete/?Confirm=True&BusinessId=" + Id));
            Assert.DoesNotContain("/admin/monitor/DemoShop/", await Get("/admin/monitor/"));
        }
        finally
        {
            // Puts ShowLogs back for the other tests in the collection.
            await Post("/admin/setting/save/", ("AppShowLogs", "false"));
        }

        // The export page at its own address; its file is named by the day (year-month-day, Persian).
        Assert.DoesNotContain("InvalidAction", await Get("/admin/business/export/?BusinessId=1"));
        // The expected file name joins the business name directly to the Persian year, month and
        // day: "0000" pads the year to four digits and "00" pads the month and day to two, so a
        // month of 7 and a day of 5 give "07-05".
        PersianCalendar Persian = new PersianCalendar();
        DateTime Today = DateTime.Now;
        Assert.Contains("/Files/Backup/" + Running.BusinessName + Persian.GetYear(Today).ToString("0000") + "-" + Persian.GetMonth(Today).ToString("00") + "-"
            + Persian.GetDayOfMonth(Today).ToString("00") + ".json", await Post("/admin/business/export/All/", ("BusinessId", "1")));
    }

    [Fact]
    public async Task AUserIsRefusedAnotherBusinessByTheIdOfItsProgram()
    {
        // A second business whose program Ted will later try to reach.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", ("BusinessName", "TedShop"), ("BusinessTitle", "Ted shop"), ("LanguageId", "1")));
        string Other = Portal.Scalar("select BusinessId from Businesses where BusinessName='TedShop' and Deleted=0").ToString();
        // Posting with ProgramId=1 and the new business's id in the query string, and no form
        // fields, attaches program 1 to TedShop.
        await Post("/admin/business/program/save/?ProgramId=1&BusinessId=" + Other);
        // The id of that program link, which the detail page accepts in place of the business id.
        string Program = Portal.Scalar("select BusinessProgramId from BusinessPrograms where BusinessId=" + Other).ToString();
        // The administrator opens it by its program's id.
        Assert.Contains("Ted shop", await Post("/admin/business/detail/?BusinessProgramId=" + Program));
        // GroupId 0 and ParentId 0 make a new group at the top level.
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "tellers"), ("GroupTitle", "tellers"));
        // The group is found among the Users rows by its name, and its id as ParentId makes ted a
        // member of it; an empty UserId makes a new user.
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Portal.Scalar("select UserId from Users where UserName='tellers' and Deleted=0").ToString()),
            ("UserName", "ted"), ("FirstName", "ted"), ("LastName", "Test"), ("UserEmail", "ted@example.com"), ("UserMobile", "09120000052"));
        // The password is set by its own confirmed post, after the user exists.
        await Post("/admin/user/password/?confirm=true", ("UserId", Portal.Scalar("select UserId from Users where UserName='ted' and Deleted=0").ToString()), ("UserPass", "Pass-ted1"));
        HttpClient Ted = NewClient();
        Assert.Contains("location.href", await Portal.SignIn(Ted, "ted", "Pass-ted1"));
        // With CheckBusiness a user's businesses are those of his host: here the running one alone.
        global::Business Running = Application.Businesses[Application.DefaultBusiness.BusinessId];
        // The domain is kept so that the finally block can restore it.
        string Domain = Running.BusinessDomain;
        // Application is static and shared by all tests, which is why both changes are undone in
        // the finally block.
        Application.IsCheckBusiness = true;
        // With its domain set to the loopback address, the running business counts as the host's
        // business, so TedShop is not among Ted's businesses.
        Running.BusinessDomain = "127.0.0.1";
        try
        {
            // Posted through Ted's client with no fields, so the answer is what a plain member
            // gets for another business's program id.
            string Page = await Portal.Post("/admin/business/detail/?BusinessProgramId=" + Program, true, Ted, new (string, string)[0]);
            Assert.DoesNotContain("Ted shop", Page);
            Assert.Contains("InvalidUrl", Page);
        }
        finally
        {
            Application.IsCheckBusiness = false;
            Running.BusinessDomain = Domain;
        }
    }

    [Fact]
    public async Task AProgramKeepsItsOrderAndAnswersTheEmptyVersion()
    {
        Assert.Contains("SaveSuccessful", await Post("/admin/program/save/", ("ProgramId", "0"), ("ProgramName", "DemoProgram"),
            ("ProgramCode", Guid.NewGuid().ToString()), ("ProgramTitle", "Demo program"), ("ProgramActive", "true"),
            ("ProgramVisible", "true"), ("ProgramOrder", "5"), ("ProgramSchema", "Blue")));
        Assert.Equal(5, Convert.ToInt32(Portal.Scalar("select ProgramOrder from Programs where ProgramName='DemoProgram'")));
        string Id = Portal.Scalar("select ProgramId from Programs where ProgramName='DemoProgram'").ToString();
        // Assert.Equal compares the whole body, so with _ActType=Inline the answer is the bare
        // version text; a program never given a version answers "00.00.00".
        Assert.Equal("00.00.00", await Get("/admin/program/version/?_ActType=Inline&ProgramId=" + Id));
    }

    [Fact]
    public async Task TheDevelopPageSavesTheDevelopModeFormOfTheConsole()
    {
        Assert.Contains("Develop Mode Platform", await Get("/admin/platform/develop/"));
        Assert.Contains("action=\"/develop/\"", await Get("/admin/platform/advance/"));
        // Checking DevelopCheck puts the application into develop mode.
        Assert.Contains("SaveSuccessful", await Post("/admin/Platform/develop/", ("DevelopCheck", "true"), ("DevelopAttack", "false")));
        Assert.True(Application.DevelopMode);
        // Unchecking it returns the application to Run mode, which also leaves the shared state as
        // the other tests expect it.
        Assert.Contains("SaveSuccessful", await Post("/admin/Platform/develop/", ("DevelopCheck", "false"), ("DevelopAttack", "false")));
        Assert.Equal(ApplicationMode.Run, Application.ApplicationMode);
    }

    [Fact]
    public async Task AVisitorAtTheRootGetsTheLogInOfTheInstalledBegin()
    {
        using HttpResponseMessage Root = await NewClient().GetAsync(Portal.Url + "/?_n=" + Guid.NewGuid().ToString("N"));
        // The random _n value on the request makes each root address distinct, so no earlier
        // answer for the same address can be reused.
        Assert.Equal(HttpStatusCode.OK, Root.StatusCode);
        // A client that has not signed in gets the log-in form at the root.
        Assert.Contains("form-action=\"/user/login/\"", await Root.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task TheReportListOpensTheChosenReportAndTheSettingDeleteAsksToConfirm()
    {
        // The report list loads the chosen report into divMain when its value changes.
        Assert.Contains("ultra=\"change(load(this.value,'divMain',''));\"", await Get("/admin/report/"));
        // Without Confirm the delete only answers with a link to the confirmed address.
        Assert.Contains("/admin/report/setting/delete/?Confirm=True", await Get("/admin/report/setting/delete/"));
    }

    [Fact]
    public async Task TheStudioSavesTheTypesOffersAnAppTypesStructuresAndAnAppObjectOpens()
    {
        // The web services and the web app are on (as WebAppJobsTests turns them on, once).
        _ = new WebAppJobsTests(Portal);
        // The instance above is discarded; only its construction matters. The wizard is posted
        // with no fields and must create the object types, AppPage among them.
        Assert.Contains("SavedSuccessful", await Post("/admin/studio/setting/type/wizard/"));
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='AppPage' and Deleted=0").ToString();
        // The structures offered for the AppPage type include Html, which the object below uses.
        Assert.Contains("value=\"Html\"", await Post("/admin/object/structure/", ("ObjectType", Type)));
        Assert.Contains("SaveCompleted", await Post("/admin/object/save/", ("ProgramId", "1"), ("ObjectName", "DemoApp"), ("ObjectCode", Guid.NewGuid().ToString()),
            ("ObjectTitle", "Demo app"), ("ObjectUrl", "/app/demoapp/"), ("ObjectType", Type), ("ObjectPlatform", "2"), ("ObjectStructure", "Html"),
            ("ObjectValue", "<b>Hello from the app object</b>"), ("ObjectActive", "true")));
        // A new client with no session reads the object at its ObjectUrl and gets its value.
        Assert.Contains("Hello from the app object", await Get("/app/demoapp/", NewClient()));
    }

    [Fact]
    public async Task ASettingPageExportsItsFieldsAndItsItemOnceAloneAndWithItsProgramsPages()
    {
        string Code = Guid.NewGuid().ToString();
        Assert.Contains("SuccessSave", await Post("/admin/studio/settingpage/save/", ("ProgramSettingPageId", "0"), ("ProgramId", "1"), ("SettingCode", Code), ("SettingName", "DemoPage"),
            ("SettingTitle", "Demo Page"), ("SettingSection", "Main"), ("SettingUrl", "/demopage/"), ("SettingCategory", "1"), ("SettingType", "1")));
        string Id = Portal.Scalar("select ProgramSettingPageId from ProgramSettingPages where SettingCode='" + Code + "'").ToString();
        // Adds one item to the new page, so each export should carry exactly that item.
        await Post("/admin/studio/settingpage/item/save/?ProgramSettingPageId=" + Id, ("ProgramSettingPageId", Id), ("ItemName", "DemoColor"), ("ItemTitle", "Colour"), ("ItemTypeId", "1"), ("ItemData", "red"));
        // The same checks run on the export of the page alone and on the export of all program 1's
        // pages.
        foreach (string Export in new[] { "export/?ProgramSettingPageId=" + Id, "exportall/?ProgramId=1" })
        {
            // The export comes HTML-encoded, so it is decoded before the JSON text is matched.
            string Json = WebUtility.HtmlDecode(await Post("/admin/studio/settingpage/" + Export));
            // Between the name and the Items array no "[" may come, so the fields belong to one
            // object; inside the array no "]" may come, so the item is one of that page's items.
            // Single demands this shape exactly once.
            Assert.Single(Regex.Matches(Json, "\"SettingName\":\"DemoPage\",[^\\[]*\"SettingUrl\":\"/demopage/\",[^\\[]*\"Items\":\\[\\{[^\\]]*\"ItemName\":\"DemoColor\""));
            // The item's name may appear only once in the whole export, so the program-wide export
            // does not repeat it.
            Assert.Single(Regex.Matches(Json, "\"ItemName\":\"DemoColor\""));
        }
        // The insert form sends the program (a ClientSource item is a hidden field).
        Assert.Matches("<input type=\"hidden\" id=\"ProgramId\"[^>]*value=\"1\"", await Post("/admin/studio/settingpage/insert/?ProgramId=1"));
    }

    [Fact]
    public async Task ASettingPagesScriptInsertsIntoTheSettingPages()
    {
        string Code = Guid.NewGuid().ToString();
        await Post("/admin/studio/settingpage/save/", ("ProgramSettingPageId", "0"), ("ProgramId", "1"), ("SettingCode", Code), ("SettingName", "ScriptPage"),
            ("SettingTitle", "Script Page"), ("SettingSection", "Main"), ("SettingUrl", "/scriptpage/"), ("SettingCategory", "1"), ("SettingType", "1"));
        string Id = Portal.Scalar("select ProgramSettingPageId from ProgramSettingPages where SettingCode='" + Code + "'").ToString();
        // The generated script inserts the page into ProgramSettingPages, with ProgramId and
        // SettingCode as its first columns.
        Assert.Contains("insert into ProgramSettingPages ([ProgramId],[SettingCode]", WebUtility.HtmlDecode(await Post("/admin/studio/settingpage/script/?ProgramSettingPageId=" + Id)));
    }

    [Fact]
    public async Task AComponentExportsItsFieldsAndItsItemOnceAloneAndWithItsProgramsComponentsAndItsListLinksItsName()
    {
        string Code = Guid.NewGuid().ToString();
        Assert.Contains("Saved", await Post("/admin/studio/Component/save/", ("ObjectElementId", "0"), ("ProgramId", "1"), ("ElementCategory", "1"), ("ElementCode", Code), ("ElementName", "DemoComp")));
        string Id = Portal.Scalar("select ObjectElementId from ObjectElements where ElementCode='" + Code + "'").ToString();
        // One item is added, so each export below should carry it exactly once.
        Assert.Contains("SaveSuccessful", await Post("/admin/studio/Component/item/save/?ObjectElementId=" + Id, ("ItemType", "1"), ("ItemName", "DemoField"), ("ItemTitle", "Field")));
        foreach (string Export in new[] { "export/?ObjectElementId=" + Id, "exportall/?ProgramId=1" })
        {
            string Json = WebUtility.HtmlDecode(await Post("/admin/studio/Component/" + Export));
            // As with setting pages, no "[" may come between the name and the Items array, and no
            // "]" inside it before the item.
            Assert.Single(Regex.Matches(Json, "\"ElementName\":\"DemoComp\",[^\\[]*\"Items\":\\[\\{[^\\]]*\"ItemName\":\"DemoField\""));
            Assert.Single(Regex.Matches(Json, "\"ItemName\":\"DemoField\""));
        }
        // The program's component list offers the export as its button (an Html item of HtmlButtonType),
        // and shows the component's name as the link to its edit form.
        using HttpClient Admin = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        // A separate administrator session, made for reading the component list with its own
        // cookies.
        await Portal.SignIn(Admin, PortalHost.AdminName, PortalHost.AdminPassword);
        // The program page is opened first in that same session, before the list is asked for.
        await Get("/user/program/Portal/", Admin);
        string List = await Portal.Post("/admin/studio/Component/", true, Admin, new (string, string)[0]);
        Assert.Contains("href=\"/admin/studio/Component/Export/?ObjectElementId=" + Id + "\"", List);
        // The group (<[^>]*>)* lets any tags stand between the edit link and the name, so DemoComp
        // must be the first text inside the link.
        Assert.Matches("href=\"/admin/studio/Component/Edit/\\?ObjectElementId=" + Id + "\"[^>]*>(<[^>]*>)*DemoComp<", List);
    }

    [Fact]
    public async Task AComponentsScriptKeepsItsClass()
    {
        string Code = Guid.NewGuid().ToString();
        await Post("/admin/studio/Component/save/", ("ObjectElementId", "0"), ("ProgramId", "1"), ("ElementCategory", "1"), ("ElementCode", Code), ("ElementName", "ScriptComp"), ("ElementClass", "script-class"));
        string Id = Portal.Scalar("select ObjectElementId from ObjectElements where ElementCode='" + Code + "'").ToString();
        // N'…' is a Unicode string literal in SQL Server, so the script carries the class as such
        // a literal.
        Assert.Contains("N'script-class'", WebUtility.HtmlDecode(await Post("/admin/studio/Component/script/?ObjectElementId=" + Id)));
    }

    [Fact]
    public async Task TheFunctionFormsCodeButtonFillsCodeAndOnlyItsSaveAndBackGoesBack()
    {
        // The code button posts to the guid page with result=FunctionCode, so the new code lands
        // in the FunctionCode field.
        Assert.Contains("submit('page','/platform/guid/?result=FunctionCode','FunctionCode','')", await Get("/admin/studio/function/insert/"));
        // With Back=true the save answers with a ShowPage call back to the function list.
        Assert.Contains("ShowPage('/admin/studio/function/'", await Post("/admin/studio/function/save/?Back=true", ("FunctionName", "DemoBack"), ("FunctionValue", "1")));
        // Without Back the save answers without ShowPage, so the form stays open.
        Assert.DoesNotContain("ShowPage", await Post("/admin/studio/function/save/", ("FunctionName", "DemoStay"), ("FunctionValue", "1")));
    }

    [Fact]
    public async Task TheSettingPageAndComponentFormsCodeButtonsFillTheirCode()
    {
        Assert.Contains("submit('page','/platform/guid/?result=SettingCode','SettingCode','')", await Get("/admin/studio/settingpage/insert/"));
        // The component form's button names ElementCode as its target, with no result parameter in
        // the address.
        Assert.Contains("submit('page','/platform/guid/','ElementCode','')", await Get("/admin/studio/Component/insert/"));
    }

    [Fact]
    public async Task TheDevelopersListButtonShowsTheirList()
    {
        Assert.Contains("id=\"divGrid\"", await Post("/admin/studio/developer/list/"));
    }

    [Fact]
    public async Task TheQueryPageRunsStatementsThatCountNoRows()
    {
        // GO splits the text into two batches; each reports its own result, numbered from 0.
        // CREATE TABLE touches no rows, yet it must still report OK.
        string Ran = await Post("/admin/studio/database/query/run/", ("ProgramId", "0"), ("Query", "CREATE TABLE DemoProbes (ProbeId int)\nGO\nSELECT ProbeId FROM DemoProbes"));
        Assert.Contains("Query0:OK", Ran);
        Assert.Contains("Query1:OK", Ran);
    }

    [Fact]
    public async Task TheDashboardServicesAndACardsAddressReadTheBoardsOfTheUsersPrograms()
    {
        _ = new WebAppJobsTests(Portal);
        // Board type 2 is the app board and 0 the web board; SaveBoard answers each new id.
        int App = await SaveBoard(2, "Demo app board"), Web = await SaveBoard(0, "Demo web board");
        // The administrator's program is the application's own (0); the boards are program 1's.
        Assert.Contains("/services/dashboard/?dashboardId=" + App, await Post("/services/dashboards/"));
        // The design address and the board query are shared by the three calls that follow.
        string Design = "/admin/program/dashboard/design/", Board = "ProgramId=1&ProgramBoardId=" + Web;
        // Dragging _layout01 onto the web board adds a layout item.
        await Post(Design + "Insert/?" + Board, ("Drag", "_layout01"));
        // The list is requested between the insert and the read of the in-memory board below.
        await Post(Design + "list/?" + Board);
        // Reads the first child of the board's first item from the in-memory program 1; it throws
        // if the insert did not reach Application.Programs.
        ProgramDashboardItem Cell = Application.Programs[1].Dashboards.GetById(Web).Items[0].Items[0];
        // Posting the cell's own id and parent updates that cell rather than adding one, giving it
        // the text "Demo card".
        await Post(Design + "save/?" + Board, ("ProgramBoardItemId", Cell.BoardItemId.ToString()), ("ParentId", Cell.ParentId.ToString()),
            ("ItemType", "0"), ("ItemEvent", "3"), ("ItemValue", "Demo card"), ("ItemLoading", "1"), ("ItemClass", "sp-c-12"));
        // Read inline by board id and item id, the cell answers with its saved text.
        Assert.Contains("Demo card", await Get("/user/dashboard/platform/?BoardId=" + Web + "&BoardItemId=" + Cell.BoardItemId + "&_ActType=Inline"));
    }

    [Fact]
    public async Task APermissionSetsNameIsRefusedTwiceInItsProgramAndTheSetItselfSavesAgain()
    {
        // Eight hex characters of a new Guid make the name new on each run.
        string Name = "set" + Guid.NewGuid().ToString("N").Substring(0, 8);
        (string, string)[] Set(string Id) => new[] { ("ProgramPermissionSetId", Id), ("SetName", Name), ("SetTitle", "Demo set"), ("ProgramId", "1"), ("ParentId", "0"), ("SetActive", "true"), ("SetOrder", "1") };
        // Id 0 makes a new set.
        Assert.Contains("SuccessSave", await Post("/admin/studio/permission/program/set/save/", Set("0")));
        // The same name again with id 0 is refused, since another set of program 1 already has it.
        Assert.Contains("DuplicateName", await Post("/admin/studio/permission/program/set/save/", Set("0")));
        string Id = Portal.Scalar("select ProgramPermissionSetId from ProgramPermissionSets where SetName='" + Name + "'").ToString();
        // With its own id the set keeps its name and saves, so the duplicate check does not count
        // the set itself.
        Assert.Contains("SuccessSave", await Post("/admin/studio/permission/program/set/save/", Set(Id)));
    }

    [Fact]
    public async Task APlainUsersPermissionSetIsRefused()
    {
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "setclerks"), ("GroupTitle", "setclerks"));
        // Top 1 with ParentId=0 picks the group's own row, not a member of the same name.
        string Group = Portal.Scalar("select top 1 UserId from Users where UserName='setclerks' and ParentId=0 and Deleted=0").ToString();
        // UserId is empty, so this makes a new member of the group; no email is sent this time.
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group), ("UserName", "setpam"), ("FirstName", "Pam"), ("LastName", "Test"), ("UserMobile", "09120000061"));
        await Post("/admin/user/password/?confirm=true", ("UserId", Portal.Scalar("select UserId from Users where UserName='setpam' and Deleted=0").ToString()), ("UserPass", "Pass-setpam1"));
        HttpClient Pam = NewClient();
        // Pam signs in on her own client, as a plain member of the group.
        Assert.Contains("location.href", await Portal.SignIn(Pam, "setpam", "Pass-setpam1"));
        string Name = "set" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // Posted through Pam's client, the save must answer AccessDenied.
        Assert.Contains("AccessDenied", await Portal.Post("/admin/studio/permission/program/set/save/", true, Pam, new[] { ("ProgramPermissionSetId", ""), ("SetName", Name),
            ("SetTitle", "Demo set"), ("ProgramId", "1"), ("ParentId", "0"), ("SetActive", "true"), ("SetOrder", "1") }));
        // Assert.Null expects Scalar to give null when no row matches, proving the refused save
        // wrote nothing.
        Assert.Null(Portal.Scalar("select ProgramPermissionSetId from ProgramPermissionSets where SetName='" + Name + "'"));
    }

    // A board of program 1 for the administrator's class; its save answers the new id.
    private async Task<int> SaveBoard(int BoardType, string Title)
    {
        // An empty ProgramBoardId makes a new board, given to application class 1 and shown as a
        // page.
        string Saved = await Post("/admin/program/dashboard/save/", ("ProgramId", "1"), ("ProgramBoardId", ""), ("ApplicationClassId", "1"),
            ("BoardType", BoardType.ToString()), ("BoardTitle", Title), ("BoardShowPage", "true"));
        // The id is read from the script the save answers with, which sets the ProgramBoardId
        // field. If the pattern does not match, the group's value is empty and int.Parse throws,
        // failing the calling test.
        return int.Parse(Regex.Match(Saved, @"_\('ProgramBoardId'\)\.value='(\d+)'").Groups[1].Value);
    }
}
