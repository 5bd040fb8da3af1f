/*
 * Drives the portal's dashboard pages with HTTP posts on a shared host, then checks the answers as
 * returned markup and as state read back from the database or the application's in-memory
 * dashboards. SaveBoard and AddTextCell build the state most tests start from: a board is saved,
 * its id is scraped from the answer's script, then a layout is dropped on it and its cell is
 * edited into text. The rights tests sign in a newly made user on a separate cookie-backed client
 * and assert that nothing it posted was written. One rights test calls the business designer's
 * Draw directly with view-only access. Nothing here deletes boards, so each test finds its own
 * boards by the id or title it has just made.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Dashboards as the administrator makes and sees them: a program dashboard made,
/// designed and made the default on its pages, then seen on the user's dashboard; a business's
/// board made and designed from the business's page; the dashboard
/// services once web services are turned on.
/// </summary>
[Collection("Portal")]
public class DashboardJobsTests
{
    /// <summary>
    /// The host shared by every class in the "Portal" collection, so its database and signed-in
    /// session carry over between tests.
    /// </summary>
    private readonly PortalHost Portal;

    public DashboardJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Get(string Path) => Portal.Get(Path);

    /// <summary>
    /// No client is passed, so the post goes out on the host's own session. The rights tests below
    /// pass their own signed-in client instead.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, false, null, Fields);

    // The save answers the new board's id into the form's ProgramBoardId.
    private async Task<int> SaveBoard(int ProgramId, int BoardType, string Title)
    {
        // An empty ProgramBoardId makes the save insert a new board rather than update one.
        string Saved = await Post("/admin/program/dashboard/save/?_ActType=Inline", ("ProgramId", ProgramId.ToString()), ("ProgramBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", BoardType.ToString()), ("BoardTitle", Title), ("BoardShowPage", "true"));
        // The answer sets the id through a script such as _('ProgramBoardId').value='42', and the
        // capture yields 42. If the save is refused there is no match, the group value is empty,
        // and int.Parse throws, so the test fails here.
        return int.Parse(Regex.Match(Saved, @"_\('ProgramBoardId'\)\.value='(\d+)'").Groups[1].Value);
    }

    // On the designer: a layout dropped on the board, then its cell edited on the item's form into a
    // text; answers the cell's id.
    private async Task<int> AddTextCell(int ProgramId, int Id, string Value)
    {
        // For example, program 1 and board 5 give "ProgramId=1&ProgramBoardId=5", which every
        // designer call below carries.
        string Design = "/admin/program/dashboard/design/", Board = "ProgramId=" + ProgramId + "&ProgramBoardId=" + Id;
        Assert.Contains("SaveSuccessfull", await Post(Design + "Insert/?" + Board + "&_ActType=Inline", ("Drag", "_layout01")));
        // The list's answer is not checked; after this post, the cell is read from the in-memory
        // model.
        await Post(Design + "list/?" + Board + "&_ActType=Inline");
        // This assumes a fresh board: the dropped layout is its first top-level item, and that
        // layout's first child is the cell. On a board that already has items, Items[0] could be
        // another item.
        ProgramDashboardItem Cell = Application.Programs[ProgramId].Dashboards.GetById(Id).Items[0].Items[0];
        // The cell's own id and parent id are sent back so the save edits that cell in place
        // instead of adding a new one.
        Assert.Contains("SaveSuccessfull", await Post(Design + "save/?" + Board + "&_ActType=Inline", ("ProgramBoardItemId", Cell.BoardItemId.ToString()),
            ("ParentId", Cell.ParentId.ToString()), ("ItemType", "0"), ("ItemEvent", "3"), ("ItemValue", Value), ("ItemLoading", "0"), ("ItemClass", "sp-c-12")));
        // The id read before the save is still valid because the save updates the cell rather than
        // replacing it.
        return Cell.BoardItemId;
    }

    [Fact]
    public async Task ProgramDashboardIsMadeDesignedMadeDefaultShownOnTheUsersDashboardAndCopied()
    {
        // A second board in the same class, so the default flag must decide which board the user
        // sees.
        await SaveBoard(1, 0, "Other board");
        int Id = await SaveBoard(1, 0, "Job board");
        // The new board's card opens its designer, which offers the layouts.
        Assert.Contains("load('/admin/program/dashboard/design/web/?ProgramId=1&ProgramBoardId=" + Id + "'",
            await Get("/admin/program/dashboard/?ProgramId=1&ApplicationClassId=1&_ActType=Inline"));
        string Design = "/admin/program/dashboard/design/";
        Assert.Contains("_layout01", await Post(Design + "web/?_ActType=Inline", ("ProgramId", "1"), ("ProgramBoardId", Id.ToString())));
        // A layout is dropped on the board's drop zone by the served script, whose UpdateBoard the answers call.
        string Script = await Get("/javascript/platform.js");
        Assert.True(Script.Contains("closest(\"[ultra-drop]\")") && Script.Contains("function UpdateBoard("));
        await AddTextCell(1, Id, "Welcome to the job board");
        // The default is set only after the text cell exists, so the user's dashboard can show it.
        Assert.Contains("Refreshed", await Post("/admin/program/dashboard/Default/?_ActType=Inline", ("ProgramId", "1"), ("ProgramBoardId", Id.ToString())));
        // Of the two boards of the user's class, the default one is the user's dashboard.
        Assert.Contains("Welcome to the job board", await Get("/user/dashboard/Portal/?_ActType=Inline"));
        // A copy takes the board's items.
        Assert.Contains("Saved", await Post("/admin/program/dashboard/copy/save/?_ActType=Inline", ("ProgramId", "1"), ("ProgramBoardId", Id.ToString()),
            ("ApplicationClassId", "1"), ("BoardTitle", "Job board copy")));
        // If the copy is not found, Find returns null and the next line throws, which fails the
        // test.
        ProgramDashboard Copy = Application.Programs[1].Dashboards.Items.Find(Board => Board.BoardTitle == "Job board copy");
        // The copied cell sits at the same position as the source cell: first layout, first child.
        Assert.Equal("Welcome to the job board", Copy.Items[0].Items[0].ItemValue.ToString());
        // A board the program does not have is refused.
        Assert.Contains("InvalidData", await Post(Design + "web/?_ActType=Inline", ("ProgramId", "1"), ("ProgramBoardId", "999")));
    }

    [Fact]
    public async Task BusinessBoardIsMadeFromTheBusinessPageDesignedAndShown()
    {
        string Page = "/admin/business/board/", Design = Page + "design/";
        string Saved = await Post(Page + "save/?_ActType=Inline", ("BusinessId", "1"), ("BusinessBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", "0"), ("BoardTitle", "Business job board"));
        // Unlike SaveBoard, a missing match here leaves the id empty instead of throwing, so the
        // later assertions are what fail.
        string Board = "BusinessId=1&BusinessBoardId=" + Regex.Match(Saved, @"_\('BusinessBoardId'\)\.value='(\d+)'").Groups[1].Value;
        Assert.Contains("load('" + Design + "web/?" + Board + "'", await Get(Page + "?BusinessId=1&ApplicationClassId=1&_ActType=Inline"));
        // The designer offers the layouts and its board's drop zone; a layout dropped there gives a cell.
        string Wizard = await Post(Design + "web/?" + Board + "&_ActType=Inline");
        Assert.Contains("ultra-value=\"_layout01\"", Wizard);
        // The drop zone's address is matched as HTML markup, where each "&" of the query appears
        // as "&amp;".
        Assert.Contains("ultra-drop=\"" + Design + "/Insert/?" + Board.Replace("&", "&amp;") + "\"", Wizard);
        Assert.Contains("Successful", await Post(Design + "/Insert/?" + Board + "&_ActType=Inline", ("Drag", "_layout01")));
        // Only the first ParentId value in the show answer is taken, and it is used as the item to
        // save.
        string Cell = Regex.Match(await Post(Design + "show/?" + Board + "&_ActType=Inline"), @"ParentId=(\d+)").Groups[1].Value;
        // Likewise, only the first BusinessBoardItemId in the list answer is taken; it becomes the
        // ParentId of the save below.
        string Root = Regex.Match(await Post(Design + "list/?" + Board + "&_ActType=Inline"), @"BusinessBoardItemId=(\d+)").Groups[1].Value;
        Assert.Contains("UpdateBoard", await Post(Design + "save/?" + Board + "&_ActType=Inline", ("BusinessBoardItemId", Cell), ("ParentId", Root),
            ("ItemType", "0"), ("ItemEvent", "3"), ("ItemValue", "Welcome to the business board"), ("ItemLoading", "0"), ("ItemClass", "sp-c-12")));
        // A fresh show after the save proves the text was stored, not just echoed back.
        Assert.Contains("Welcome to the business board", await Post(Design + "show/?" + Board + "&_ActType=Inline"));
    }

    [Fact]
    public async Task AUserWithoutTheRightsSavesNoItemOnTheDesigners()
    {
        // The administrator makes both boards first, so the unprivileged posts aim at boards that
        // really exist.
        int Id = await SaveBoard(1, 0, "Guarded board");
        string Saved = await Post("/admin/business/board/save/?_ActType=Inline", ("BusinessId", "1"), ("BusinessBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", "0"), ("BoardTitle", "Guarded business board"));
        string BusinessBoard = Regex.Match(Saved, @"_\('BusinessBoardId'\)\.value='(\d+)'").Groups[1].Value;
        // Groups and users share the Users table: the new group's id is read back by its UserName
        // and used as the user's ParentId.
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "viewers"), ("GroupTitle", "viewers"));
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Portal.Scalar("select UserId from Users where UserName='viewers' and Deleted=0").ToString()),
            ("UserName", "dave"), ("FirstName", "dave"), ("LastName", "Test"), ("UserEmail", "dave@example.com"), ("UserMobile", "09120000054"));
        await Post("/admin/user/password/?confirm=true", ("UserId", Portal.Scalar("select UserId from Users where UserName='dave' and Deleted=0").ToString()), ("UserPass", "Pass-dave1"));
        // A separate cookie container keeps this user's session apart from the administrator's.
        HttpClient Dave = new HttpClient(new HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
        Assert.Contains("location.href", await Portal.SignIn(Dave, "dave", "Pass-dave1"));
        // The designers' save asks the rights that their insert asks.
        await Portal.Post("/admin/program/dashboard/design/save/?ProgramId=1&ProgramBoardId=" + Id + "&_ActType=Inline", false, Dave, new[] { ("ProgramBoardItemId", "0"),
            ("ParentId", "0"), ("ItemType", "0"), ("ItemEvent", "3"), ("ItemValue", "Dave cell"), ("ItemLoading", "0"), ("ItemClass", "sp-c-12") });
        // Id 0 and ParentId 0 ask for a new item. The posts' answers are ignored; only the
        // database is checked.
        await Portal.Post("/admin/business/board/design/save/?BusinessId=1&BusinessBoardId=" + BusinessBoard + "&_ActType=Inline", false, Dave, new[] { ("BusinessBoardItemId", "0"),
            ("ParentId", "0"), ("ItemType", "0"), ("ItemEvent", "3"), ("ItemValue", "Dave cell"), ("ItemLoading", "0"), ("ItemClass", "sp-c-12") });
        // Scalar gives null when no row matches, so null means neither designer stored the cell.
        Assert.Null(Portal.Scalar("select ProgramBoardItemId from ProgramBoardItems where ItemValue='Dave cell'"));
        Assert.Null(Portal.Scalar("select BusinessBoardItemId from BusinessBoardItems where ItemValue='Dave cell'"));
    }

    [Fact]
    public async Task AUserWithoutTheRightsSavesNoBusinessBoardNorItsOptions()
    {
        // This board is made by the administrator so the option save below has an existing title
        // to try to change.
        string Saved = await Post("/admin/business/board/save/?_ActType=Inline", ("BusinessId", "1"), ("BusinessBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", "0"), ("BoardTitle", "Quinn's kept board"));
        string Board = Regex.Match(Saved, @"_\('BusinessBoardId'\)\.value='(\d+)'").Groups[1].Value;
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "boardless"), ("GroupTitle", "boardless"));
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Portal.Scalar("select UserId from Users where UserName='boardless' and Deleted=0").ToString()),
            ("UserName", "quinn"), ("FirstName", "quinn"), ("LastName", "Test"), ("UserEmail", "quinn@example.com"), ("UserMobile", "09120000063"));
        await Post("/admin/user/password/?confirm=true", ("UserId", Portal.Scalar("select UserId from Users where UserName='quinn' and Deleted=0").ToString()), ("UserPass", "Pass-quinn1"));
        HttpClient Quinn = new HttpClient(new HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
        Assert.Contains("location.href", await Portal.SignIn(Quinn, "quinn", "Pass-quinn1"));
        // The board's save and its option form's save ask the rights that the board's insert asks.
        await Portal.Post("/admin/business/board/save/?_ActType=Inline", false, Quinn, new[] { ("BusinessId", "1"), ("BusinessBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", "0"), ("BoardTitle", "Quinn's board") });
        // This option save would change the kept board's title if it were allowed.
        await Portal.Post("/admin/business/board/option/save/?BusinessId=1&BusinessBoardId=" + Board + "&_ActType=Inline", false, Quinn, new[] { ("ApplicationClassId", "1"),
            ("BoardTitle", "Quinn's title"), ("BoardThemes", ""), ("BoardShowPage", "false") });
        // The doubled quote escapes the apostrophe inside the SQL literal.
        Assert.Null(Portal.Scalar("select BusinessBoardId from BusinessBoards where BoardTitle='Quinn''s board'"));
        // The title is unchanged, so the option save was refused as well.
        Assert.Equal("Quinn's kept board", Portal.Scalar("select BoardTitle from BusinessBoards where BusinessBoardId=" + Board));
    }

    [Fact]
    public async Task AUserWithTheViewRightAloneAddsNoItemToABusinessBoardNorDeletesOne()
    {
        string Design = "/admin/business/board/design/";
        string Saved = await Post("/admin/business/board/save/?_ActType=Inline", ("BusinessId", "1"), ("BusinessBoardId", ""),
            ("ApplicationClassId", "1"), ("BoardType", "0"), ("BoardTitle", "Viewed business board"));
        string Board = Regex.Match(Saved, @"_\('BusinessBoardId'\)\.value='(\d+)'").Groups[1].Value;
        // A layout is dropped first so the board has items to count and one to try to delete.
        Assert.Contains("Successful", await Post(Design + "Insert/?BusinessId=1&BusinessBoardId=" + Board + "&_ActType=Inline", ("Drag", "_layout01")));
        string Count = "select count(*) from BusinessBoardItems where BusinessBoardId=" + Board;
        // The count is kept as the boxed value Scalar returns; Assert.Equal later compares it by
        // Equals with a new read.
        object Items = Portal.Scalar(Count);
        // The lowest item id on the board becomes the delete's target.
        string Root = Portal.Scalar("select min(BusinessBoardItemId) from BusinessBoardItems where BusinessBoardId=" + Board).ToString();
        // The designer's insert and delete ask the insert and delete rights, not the view right.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Inline) { Page = new AdvPage(null), Access = new ProgramAccess { CanView = true } })
        {
            // Draw is called directly, skipping HTTP. BasePath tells it which action to run, and
            // the access grants only CanView.
            RunOption.BasePath = Design + "insert/";
            ManageBusinessDashboard.Draw(User, RunOption, new Parameters(new[] { "BusinessBoardId=" + Board, "Drag=_layout01" }, "="), 1);
            RunOption.BasePath = Design + "delete/";
            // The delete names the board, the lowest item and Confirm=true.
            ManageBusinessDashboard.Draw(User, RunOption, new Parameters(new[] { "BusinessBoardId=" + Board, "BusinessBoardItemId=" + Root, "Confirm=true" }, "="), 1);
        }
        // An unchanged count means the insert added nothing.
        Assert.Equal(Items, Portal.Scalar(Count));
        // The item's Deleted flag is still false, so the delete did nothing either.
        Assert.False((bool)Portal.Scalar("select Deleted from BusinessBoardItems where BusinessBoardItemId=" + Root));
    }

    [Fact]
    public async Task DashboardServicesListAndDrawTheWebAppBoardsOfTheUsersProgram()
    {
        // The setting is saved first, because the registration below reads it.
        Assert.Contains("DataSaved", await Post("/admin/setting/save/", ("AppWebServiceActive", "true")));
        // The web services register at the start, which reads the setting.
        typeof(Application).Assembly.GetType("BaseWebService").GetMethod("Initial").Invoke(null, null);
        // The administrator's program is the application's own (0).
        await SaveBoard(0, 2, "First service board");
        // Two boards of type 2 are made, so the link checked next must point at the second board,
        // not the first.
        int Id = await SaveBoard(0, 2, "Service board");
        Assert.Contains("/services/dashboard/?dashboardId=" + Id, await Post("/services/dashboards/"));
        // The list's address opens that board, not the first.
        string Board = await Post("/services/dashboard/?dashboardId=" + Id);
        Assert.Contains("ServicePage", Board);
        // The board's title appears quoted in the service's answer.
        Assert.Contains("\"Service board\"", Board);
    }

    [Fact]
    public async Task ADashboardItemsAddressRunsTheListFunctionOnThePlatformsLists()
    {
        // The text holds two lists, each drawn as rows ending in ";". In this database, Languages
        // yields English. The Date list from 2026-01-01 to 2026-01-02 gives two rows with _Index 0
        // and 1. Together they produce "English;|0;1;".
        int Id = await SaveBoard(0, 0, "Lists board");
        int Cell = await AddTextCell(0, Id, "[FOR]List(Languages)[DO][LanguageName];[/FOR]|[FOR]List(Date,2026-01-01,2026-01-02)[DO][_Index];[/FOR]");
        // The item's own address (a card loaded after the page) compiles its value for the user;
        // the list's arguments come after its name.
        Assert.Contains("English;|0;1;", await Get("/user/dashboard/platform/?BoardId=" + Id + "&BoardItemId=" + Cell + "&_ActType=Inline"));
    }
}
