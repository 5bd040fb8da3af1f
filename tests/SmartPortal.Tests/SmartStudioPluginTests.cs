/*
 * Drives the studio plugin through HTTP posts against the portal fixture and checks the markup,
 * scripts or JSON that come back. Portal.Scalar runs SQL directly, both to seed rows and to read
 * back what a request stored. Many tests chain their requests: an address or id taken from one
 * reply by a regular expression or a query becomes the next request's target, so a change in the
 * markup those patterns match breaks the chain. Seeded rows get distinctive names so lookups by
 * name find them in a database the whole collection shares. Two tests add a route for the design
 * page to the shared Application.
 */
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The SmartStudio plugin as the program loads it: its query page runs a script and a query on
/// the stand-in database, its short-code page compiles a template, and its forms hold the wizard.
/// </summary>
[Collection("Portal")]
public class SmartStudioPluginTests
{
    /// <summary>
    /// Given by the xunit "Portal" collection, so rows and settings one test leaves behind are seen
    /// by the others.
    /// </summary>
    private readonly PortalHost Portal;

    public SmartStudioPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task TheQueryPageRunsAScriptAndShowsAQueryOnTheDatabase()
    {
        // The two posts after this one depend on the table that the run page creates in program
        // 0's database.
        Assert.Contains("DataModel", await PluginTests.Post(Portal, "/admin/studio/"));
        // The GO line splits the script into two batches, so the table exists before the INSERT of
        // row 41 runs; the reply itself is not checked, only its effect below.
        await PluginTests.Post(Portal, "/admin/studio/database/query/run/", ("ProgramId", "0"),
            ("Query", "CREATE TABLE StudioProbes (ProbeId int, ProbeName nvarchar(20))\nGO\nINSERT INTO StudioProbes VALUES (41, N'forty-one')"));
        // The show page renders the SELECT's result, so the name stored by the second batch must
        // appear in its markup.
        Assert.Contains("forty-one", await PluginTests.Post(Portal, "/admin/studio/database/query/show/", ("ProgramId", "0"), ("Query", "SELECT ProbeName FROM StudioProbes WHERE ProbeId = 41")));
        // The short-code compiler keeps the literal text and replaces the bracketed call with its
        // result: Multi with 6 and 7 gives 42, so the reply holds "Multi:42".
        Assert.Contains("Multi:42", await PluginTests.Post(Portal, "/admin/studio/develop/shortcode/", ("Code", "Multi:[Multi(6,7)]")));
    }

    /// <summary>
    /// Matches the handler signature Application.Add takes and passes the user, options and details
    /// straight to the classic studio's page route.
    /// </summary>
    private static ActionResult DesignPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return DesignAppObject.PageRoute(User, RunOption, StudioType.Classic, BaseDetail);
    }

    [Fact]
    public async Task TheServicePagesFieldListNamesItsObjectAsText()
    {
        // The design route reads its own action type from the field the page's reads, so the page is opened by an address of its own.
        Application.Add("Studio.Design.Page", "StudioDesignPage", DesignPage, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/studiodesignpage/");
        // Gives the templatelist action a detail of object 1 to list under the name VcListDetail.
        Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,DetailCode,DetailName,DetailAction,Deleted) values (1,0,NEWID(),'VcListDetail','select 1 as VcColumn',0)");
        // The title carries an apostrophe and Arabic-script letters, the two cases the page must
        // write into a script string.
        string List = await PluginTests.Post(Portal, "/studiodesignpage/", ("ActionType", "templatelist"), ("ObjectId", "1"), ("ObjectItemName", "VcListDetail"), ("ObjectTitle", "Tom's شرکت"));
        Assert.Contains("_('objectName').innerText='Tom\\u0027s شرکت';", List);
    }

    [Fact]
    public async Task ThePageWizardNamesItsObjectAndItsGridItemAsText()
    {
        // Registered here as well, so this test does not depend on the order in which xunit runs
        // the two tests.
        Application.Add("Studio.Design.Page", "StudioDesignPage", DesignPage, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/studiodesignpage/");
        // Apostrophes are doubled for SQL, so the stored title and URL each hold a single
        // apostrophe.
        Portal.Scalar("insert into Objects(ProgramId,ObjectParent,ObjectCode,ObjectType,ObjectName,ObjectTitle,ObjectUrl,ObjectQuery,ObjectBase,ObjectPlatform,Deleted) values(0,0,NEWID(),1,'VcPageWizard','Tom''s page','/vc/tom''s/','select 1',0,0,0)");
        string ObjectId = Portal.Scalar("select ObjectId from Objects where ObjectName='VcPageWizard' and Deleted=0").ToString();
        // A detail of type 25 named Vc'Grid under the new object, which the refresh below must
        // show as a grid entry.
        Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,DetailCode,DetailName,DetailTitle,DetailType,DetailOrder,Deleted) values (" + ObjectId + ",0,NEWID(),'Vc''Grid','Tom''s grid',25,1,0)");
        Assert.Contains("ObjectUrl='/vc/tom\\u0027s/';_('formName').innerText = 'Tom\\u0027s page';", await PluginTests.Post(Portal, "/studiodesignpage/", ("ObjectId", ObjectId)));
        string Grid = await PluginTests.Post(Portal, "/studiodesignpage/", ("ActionType", "refresh"), ("ObjectId", ObjectId));
        // Inside the onclick attribute, the quotes around arguments are HTML-encoded as &#39; and
        // the apostrophe in the name is script-escaped, so neither the attribute nor the string is
        // cut short.
        Assert.Contains("objectEditClick(&#39;Vc\\u0027Grid&#39;)", Grid);
        // templateClick receives the object id in plain quotes, then the detail's name and title
        // in &#39; quotes, and 'Grid' for detail type 25.
        Assert.Contains("templateClick('" + ObjectId + "',&#39;Vc\\u0027Grid&#39;,&#39;Tom\\u0027s grid&#39;,'Grid',", Grid);
    }

    [Fact]
    public async Task TheQueryEditorsHintsListEveryTableInOneJsonObject()
    {
        // The reply must parse as one JSON document whose "tables" property maps schema-qualified
        // table names to arrays.
        using var Hints = System.Text.Json.JsonDocument.Parse(await PluginTests.Post(Portal, "/admin/studio/database/query/hint/", ("ProgramId", "0")));
        // dbo.Application, a table of program 0's database, must have a non-empty array.
        Assert.True(Hints.RootElement.GetProperty("tables").GetProperty("dbo.Application").GetArrayLength() > 0);
    }

    [Fact]
    public async Task AProgramsQueryHintsListTheTablesOfItsOwnNamePrefix()
    {
        // Program 1 keeps the default table prefix FG_ of its database setting.
        await PluginTests.Post(Portal, "/admin/studio/database/query/run/", ("ProgramId", "1"), ("Query", "CREATE TABLE FG_HintProbes (ProbeId int)"));
        // The hints are fetched after the FG_ table exists; the table is created through the same
        // run page the first test uses.
        using var Hints = System.Text.Json.JsonDocument.Parse(await PluginTests.Post(Portal, "/admin/studio/database/query/hint/", ("ProgramId", "1")));
        Assert.True(Hints.RootElement.GetProperty("tables").TryGetProperty("dbo.FG_HintProbes", out _));
        // Only tables with program 1's FG_ prefix are listed, so the new table is present and
        // dbo.Application, which lacks the prefix, is absent.
        Assert.False(Hints.RootElement.GetProperty("tables").TryGetProperty("dbo.Application", out _));
    }

    [Fact]
    public async Task TheDataWizardListsTheTablesAndARowsSaveRegistersItsTable()
    {
        // Pattern for the wizard row of dbo.Objects: the schema label, the name label, then the
        // ModelId label, with each gap at most 300 characters and containing no line break.
        string Row = "<label id=\"ModelSchema\"[^>]*>dbo</label>.{0,300}<label id=\"ModelName\"[^>]*>Objects</label>.{0,300}<label id=\"ModelId\"[^>]*>";
        // Appends the row's current id digits, then lazily takes the first submit('page','...')
        // after them on the same line; that captured address saves the row.
        string Save = Regex.Match(await PluginTests.Post(Portal, "/admin/studio/datamodel/wizard/table/"), Row + "\\d+</label>.*?submit\\('page','([^']*)'").Groups[1].Value;
        Assert.Contains("AddModelSuccessfully", await PluginTests.Post(Portal, Save));
        object Id = Portal.Scalar("select ProgramModelId from ProgramModels where ModelSchema='dbo' and ModelName='Objects' and Deleted=0");
        // After the save, the row's ModelId label must hold exactly the id stored in
        // ProgramModels.
        Assert.Matches(Row + Id + "</label>", await PluginTests.Post(Portal, "/admin/studio/datamodel/wizard/table/"));
    }

    [Fact]
    public async Task TheDataWizardsProcedureRowsSaveRegistersItsProcedure()
    {
        // Takes the first procedure row's name and its save address from the script wizard.
        Match Row = Regex.Match(await PluginTests.Post(Portal, "/admin/studio/datamodel/wizard/script/"), "<label id=\"ModelName\"[^>]*>([^<]+)</label>.*?submit\\('page','([^']*)'");
        // Fails here, rather than at the save, if the wizard lists no procedure row.
        Assert.True(Row.Success);
        Assert.Contains("AddModelSuccessfully", await PluginTests.Post(Portal, Row.Groups[2].Value));
        // The registration is found by the captured name among rows not marked deleted.
        Assert.NotNull(Portal.Scalar("select ProgramModelId from ProgramModels where ModelName='" + Row.Groups[1].Value + "' and Deleted=0"));
    }

    [Fact]
    public async Task TheDatabaseCompareChecksTwoDatabasesItReaches()
    {
        // The fixture's own database is given as both source and destination, so one reachable
        // server is enough; the reply must hold the tables' header block.
        Assert.Contains("divHeaderTables", await PluginTests.Post(Portal, "/admin/studio/database/compare/check/", ("Source", Portal.ConnectionString), ("Destination", Portal.ConnectionString)));
    }

    [Fact]
    public async Task TheObjectAnalysisPageDrawsOnTheApplicationAndPlatformPrograms()
    {
        // The Application and Platform programs give their tables no name prefix (BeforeTableName "").
        using HttpClient Admin = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        // A client with its own cookie container signs in, so the program chosen below belongs to
        // that session alone.
        await Portal.SignIn(Admin, PortalHost.AdminName, PortalHost.AdminPassword);
        foreach (string Program in new[] { "application", "platform" })
        {
            // Opening the program's address with the same cookies selects that program before its
            // analysis is requested.
            await Portal.Get("/user/program/" + Program + "/", Admin);
            // For each of the two programs, the analysis must reach its result page, which carries
            // BackToLastPage.
            Assert.Contains("BackToLastPage", await Portal.Post("/admin/object/Analyze/", true, Admin, new (string, string)[0]));
        }
    }

    [Fact]
    public async Task AStudioFormHoldsTheWizardsFunctionsUltraFunctionsAndShortCodesAsWritten()
    {
        // Files/Pages/Object/Wizard.htm: each entry's note is the call to insert, shown as written.
        string Form = await PluginTests.Post(Portal, "/admin/studio/Develop/ShortCode/");
        // The name and note are read from the registry, so the expected markup follows the
        // function as it is registered.
        Function Multi = Application.Functions["Multi"];
        // A function entry puts its name in label and its note in help; its note element starts
        // with the call "[Name(" as it is inserted.
        Assert.Contains("<label>" + Multi.FunctionName + "</label><help>" + Multi.FunctionNote + "</help><note>[" + Multi.FunctionName + "(", Form);
        // The Sql ultra function has an empty help and a note that begins with the ultra markers
        // around its name.
        Assert.Contains("<label>Sql</label><help></help><note>[FUNCTION]Sql[DATA]", Form);
        // The Business short code has help text but no note element, since the div closes right
        // after help.
        Assert.Contains("<label>Business</label><help>Business Detail</help></div>", Form);
    }

    [Fact]
    public async Task AnObjectTypeSavedFromItsFormReloadsTheListItsEditFormShowsItAndItsDeleteConfirms()
    {
        Assert.Contains("id=\"ObjectTypeCode\"", await PluginTests.Post(Portal, "/admin/studio/setting/type/insert/"));
        // A fresh code, so the stored value cannot be confused with any other type's.
        System.Guid Code = System.Guid.NewGuid();
        // An empty ObjectTypeId makes the save insert a new type; the empty order is sent as the
        // form sends it.
        string Answer = await PluginTests.Post(Portal, "/admin/studio/setting/type/save/", ("ObjectTypeId", ""), ("ObjectPlatform", "1"),
            ("ObjectTypeCode", Code.ToString()), ("ObjectTypeName", "VcType"), ("ObjectTypeOrder", ""));
        Assert.Contains("SavedSuccessful", Answer);
        // After saving, the reply reloads the type list.
        Assert.Contains("ShowPage('/admin/studio/setting/type/'", Answer);
        string Id = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='VcType' and Deleted=0").ToString();
        // The uniqueidentifier column comes back as a Guid, which must equal the one sent.
        Assert.Equal(Code, Portal.Scalar("select ObjectTypeCode from ObjectTypes where ObjectTypeId=" + Id));
        string Edit = await PluginTests.Post(Portal, "/admin/studio/setting/type/edit/?ObjectTypeId=" + Id);
        Assert.Contains(">VcType</textarea>", Edit);
        Assert.Contains(">" + Code + "</textarea>", Edit);
        // Without Confirm, the delete address answers with its confirmation form.
        Assert.Contains("id=\"Confirm\"", await PluginTests.Post(Portal, "/admin/studio/setting/type/delete/?ObjectTypeId=" + Id));
        // With Confirm True, the delete runs and reports success.
        Assert.Contains("SavedSuccessful", await PluginTests.Post(Portal, "/admin/studio/setting/type/delete/", ("ObjectTypeId", Id), ("Confirm", "True")));
    }

    [Fact]
    public async Task AnObjectsParameterOpensInItsEditFormAndItsMenuIsDeletedFromItsEditForm()
    {
        Portal.Scalar("insert into Objects(ProgramId,ObjectParent,ObjectCode,ObjectType,ObjectName,ObjectTitle,ObjectQuery,ObjectBase,ObjectPlatform,Deleted) values(0,0,NEWID(),1,'VcStudio','VcStudio','select 1',0,0,0)");
        string ObjectId = Portal.Scalar("select ObjectId from Objects where ObjectName='VcStudio' and Deleted=0").ToString();
        Portal.Scalar("insert into ObjectParameters(ObjectId,ParameterCode,ParameterName,ParameterValue,ParameterType,Deleted) values(" + ObjectId + ",NEWID(),'VcParameter','one',0,0)");
        string ParameterId = Portal.Scalar("select ObjectParameterId from ObjectParameters where ParameterName='VcParameter'").ToString();
        // The edit form needs both the object id and the parameter id in its query string.
        Assert.Contains(">VcParameter</textarea>", await PluginTests.Post(Portal, "/admin/object/parameter/edit/?ObjectId=" + ObjectId + "&ObjectParameterId=" + ParameterId));

        Portal.Scalar("insert into ObjectMenus(ObjectId,MenuCode,MenuType,MenuKind,MenuName,MenuTitle,MenuOrder,Deleted) values(" + ObjectId + ",NEWID(),0,0,'VcMenu','VcMenu',1,0)");
        string MenuId = Portal.Scalar("select ObjectMenuId from ObjectMenus where MenuName='VcMenu'").ToString();
        string Edit = await PluginTests.Post(Portal, "/admin/object/menu/edit/?ObjectId=" + ObjectId + "&ObjectMenuId=" + MenuId);
        // The delete address is taken from the edit form's submit call rather than built by hand,
        // so it carries whatever fields the form adds.
        string Delete = Regex.Match(Edit, "submit\\('page','([^']*/delete/[^']*)'").Groups[1].Value;
        // Posting it with Confirm true deletes the menu and reloads the object's menu list.
        Assert.Contains("ShowPage('/admin/object/menu/?ObjectId=" + ObjectId + "'", await PluginTests.Post(Portal, Delete, ("Confirm", "true")));
        // Scalar gives null when no row matches, so no undeleted row with that id may remain.
        Assert.Null(Portal.Scalar("select ObjectMenuId from ObjectMenus where ObjectMenuId=" + MenuId + " and Deleted=0"));
    }

    [Fact]
    public async Task AnApplicationPermissionOpensFromTheListsDetailAddress()
    {
        Portal.Scalar("insert into ApplicationPermissions(PermissionCode,PermissionActive,PermissionName,PermissionTitle,PermissionOrder,Deleted) values(NEWID(),1,'VcPermission','Vc Permission',1,0)");
        string Id = Portal.Scalar("select ApplicationPermissionId from ApplicationPermissions where PermissionName='VcPermission'").ToString();
        Assert.Contains("VcPermission", await PluginTests.Post(Portal, "/admin/studio/permission/application/detail/?ApplicationPermissionId=" + Id));
    }

    [Fact]
    public async Task TheSettingPagesSortingAndWizardButtonsOpenTheirScreens()
    {
        string Menu = await PluginTests.Post(Portal, "/admin/studio/setting/");
        // Finds the element whose title attribute equals the given title and returns the address
        // in its load('...') call; [^>]* keeps the match inside that one tag.
        string Open(string Title) => Regex.Match(Menu, "load\\('([^']*)'[^>]*title=\"" + Title + "\"").Groups[1].Value;
        Assert.Contains("ShowPage('/admin/studio/setting/type/'", await PluginTests.Post(Portal, Open("WizardType")));
        Assert.Contains("ShowPage('/admin/studio/setting/rules/", await PluginTests.Post(Portal, Open("WizardRule")));
        // The Sorting button saves at once and answers SaveCompleted instead of opening a screen.
        Assert.Contains("SaveCompleted", await PluginTests.Post(Portal, Open("Sorting")));
    }

    [Fact]
    public async Task AProgramPermissionItemsDeleteAsksItsConfirmationAndThenDeletesIt()
    {
        Portal.Scalar("insert into ProgramPermissions(ProgramId,PermissionSetId,PermissionCode,PermissionActive,PermissionName,PermissionTitle,PermissionOrder,Deleted) values(0,0,NEWID(),1,'VcItemPermission','VcItemPermission',1,0)");
        string PermissionId = Portal.Scalar("select ProgramPermissionId from ProgramPermissions where PermissionName='VcItemPermission'").ToString();
        Portal.Scalar("insert into ProgramPermissionItems(ProgramPermissionId,ObjectId,ItemCode,CanView,CanInsert,CanEdit,CanDelete,Deleted) values(" + PermissionId + ",0,NEWID(),1,1,1,1,0)");
        string Id = Portal.Scalar("select ProgramPermissionItemId from ProgramPermissionItems where ProgramPermissionId=" + PermissionId).ToString();
        // A first post with only the id in the query string asks for confirmation.
        Assert.Contains("id=\"Confirm\"", await PluginTests.Post(Portal, "/admin/studio/permission/program/item/delete/?ProgramPermissionItemId=" + Id));
        await PluginTests.Post(Portal, "/admin/studio/permission/program/item/delete/", ("ProgramPermissionItemId", Id), ("Confirm", "true"));
        // The item row is kept with its Deleted bit set, which Scalar returns as true.
        Assert.Equal(true, Portal.Scalar("select Deleted from ProgramPermissionItems where ProgramPermissionItemId=" + Id));
    }

    [Fact]
    public async Task TheCopyPageConnectsToItsSourceAndKeepsItForItsOwnSessionOnly()
    {
        // Connection type 0 with the fixture's connection string; a successful connect answers
        // with a script that clicks btnOpen.
        Assert.Contains("btnOpen.click();", await PluginTests.Post(Portal, "/admin/studio/Copy/connect/", ("ConnectionType", "0"), ("ConnectionText", Portal.ConnectionString)));
        // The same session's copy page shows the kept connection string.
        Assert.Contains(Portal.ConnectionString + "</textarea>", await PluginTests.Post(Portal, "/admin/studio/Copy/"));
        using HttpClient Other = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        await Portal.SignIn(Other, PortalHost.AdminName, PortalHost.AdminPassword);
        // A second admin session, signed in with its own cookies, must not see the first session's
        // source.
        Assert.DoesNotContain(Portal.ConnectionString, await Portal.Post("/admin/studio/Copy/", true, Other, new (string, string)[0]));
    }

    [Fact]
    public async Task TheComponentReportCountsTheObjectsOfEachCategory()
    {
        // Counts the objects in the most frequent category; if two categories tie, top 1 may pick
        // either.
        int Count = System.Convert.ToInt32(Portal.Scalar("select Count(*) from Objects where ObjectCategory=(select top 1 ObjectCategory from Objects group by ObjectCategory order by Count(*) desc)"));
        // The report's first row must carry that count, so the report's rows begin with the
        // largest category.
        Assert.Matches("data-name=\"ACount\"[^>]*data-row=\"1\">" + Count + "<", await PluginTests.Post(Portal, "/admin/studio/report/component/"));
    }
}
