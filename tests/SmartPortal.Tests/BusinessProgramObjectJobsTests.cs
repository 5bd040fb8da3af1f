/*
 * Exercises businesses, programs, designed objects, report helpers and data lists in two ways.
 * Some tests post to admin pages through the shared PortalHost and check the answer text and the
 * database rows read back with Portal.Scalar. Others call the handler classes directly with a new
 * AdvUser and a RunOption named "Test" in Run mode. Rows stay in the shared database, so tests use
 * their own names and fresh GUID codes and find their rows again by name. Tests that look up
 * object types call ObjectTypeHandler.Initial first, so the type rows they query exist.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Businesses, programs, designed objects, reports and data lists as the administrator runs them
/// through the program's pages, and the rules they rest on.
/// </summary>
[Collection("Portal")]
public class BusinessProgramObjectJobsTests
{
    private readonly PortalHost Portal;

    public BusinessProgramObjectJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    // GET answers are cached for 10 s by address, so each GET asks a new one.
    private Task<string> Get(string Path) => Portal.Get(Path);

    /// <summary>
    /// These posts pass null for the client; the rights test below passes its own signed-in
    /// HttpClient instead.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, false, null, Fields);

    [Fact]
    public async Task BusinessIsCreatedListedCopiedExportedAndRefreshed()
    {
        // A fresh GUID code on each run. Application.Businesses is indexed by the name right after
        // this save, so the save itself must add the business to the running list.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", ("BusinessCode", Guid.NewGuid().ToString()),
            ("BusinessName", "ShopJob"), ("BusinessTitle", "Shop of the job"), ("LanguageId", "1")));
        Assert.NotNull(Application.Businesses["ShopJob"]);
        Assert.Contains("Shop of the job", await Get("/admin/business/list/"));
        // The copy page sends no business code: one is made for the copy.
        Assert.Contains("SuccessSave", await Post("/admin/business/copy/save/", ("BusinessId", "1"), ("BusinessName", "ShopJobCopy"), ("BusinessTitle", "Copy")));
        // The export's answer is JSON whose top object holds a Businesses array.
        Assert.Contains("{\"Businesses\":[{", await Post("/admin/business/export/Business/", ("BusinessId", "1")));
        // The copy joins the running businesses when they are refreshed.
        Assert.Contains("Business is Update", await Get("/admin/business/refresh/"));
        Assert.NotNull(Application.Businesses["ShopJobCopy"]);
    }

    [Fact]
    public async Task BusinessCopyGivesEachCopiedProgramThePostedDataType()
    {
        // One more business first, so that the copy's id differs from the ids of its program rows.
        await Post("/admin/business/save/", ("BusinessCode", Guid.NewGuid().ToString()), ("BusinessName", "TypedFirst"), ("BusinessTitle", "First"), ("LanguageId", "1"));
        // The posted ProgramDataType, version and connection are expected on every program row the
        // copy creates.
        Assert.Contains("SuccessSave", await Post("/admin/business/copy/save/", ("BusinessId", "1"), ("BusinessName", "TypedCopy"), ("BusinessTitle", "Copy"),
            ("ProgramDataType", "JobType"), ("ProgramDataVersion", "1"), ("ProgramConnection", "")));
        // Each program row of the copy, found by its own id, holds the posted values.
        object Copied = Portal.Scalar("select count(1) from BusinessPrograms where Deleted=0 and BusinessId=(select BusinessId from Businesses where BusinessName='TypedCopy')");
        // Guards the Equal below: with no copied rows both counts would be 0 and it would pass
        // without proving anything.
        Assert.NotEqual(0, Convert.ToInt32(Copied));
        // Equal counts mean every undeleted program row of the copy holds ProgramDataType
        // 'JobType'.
        Assert.Equal(Copied, Portal.Scalar("select count(1) from BusinessPrograms where Deleted=0 and ProgramDataType='JobType' and BusinessId=(select BusinessId from Businesses where BusinessName='TypedCopy')"));
    }

    [Fact]
    public async Task BusinessExportHoldsEveryTopLevelGroupInItsOrder()
    {
        // GroupId 0 with ParentId 0 saves a new top-level group; groups are rows of Users, as the
        // next query shows by finding it by UserName with ParentId=0.
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "exporters"), ("GroupTitle", "exporters"));
        object Group = Portal.Scalar("select UserId from Users where UserName='exporters' and ParentId=0 and Deleted=0");
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Group.ToString()), ("UserName", "exporter"), ("FirstName", "Ex"), ("LastName", "Porter"));
        // Each top-level group is an unnamed entry of the business's Groups list (UserGroups.ToJson).
        Assert.Matches("\"Groups\":\\[\\{\"GroupName\":\"administrators\".*?\\},\\{\"GroupName\":\"exporters\"", await Post("/admin/business/export/Business/", ("BusinessId", "1")));
        // The All export answers with a link to a .json file under /Files/Backup/, which is read
        // from disk under Portal.Root.
        string File = System.Text.RegularExpressions.Regex.Match(await Post("/admin/business/export/All/", ("BusinessId", "1")), "/Files/Backup/[^<]+\\.json").Value;
        Assert.Contains("\"GroupName\":\"exporters\"", System.IO.File.ReadAllText(Portal.Root + File));
    }

    [Fact]
    public async Task BusinessConfigurationPagesOpenFromTheDetailLinksAndSave()
    {
        // The program page of business 1 links each program to its save address with both ids.
        Assert.Contains("/admin/business/program/save/?ProgramId=1&BusinessId=1", await Get("/admin/business/program/?BusinessId=1"));
        Assert.DoesNotContain("ApplicationError", await Get("/admin/business/file/?BusinessId=1"));
        // The defaults page must render without a not-found or exception text.
        string Defaults = await Get("/admin/business/default/?BusinessId=1");
        Assert.DoesNotContain("NotFound", Defaults);
        Assert.DoesNotContain("Exception", Defaults);
        Assert.Contains("SuccessfullyEdit", await Post("/admin/business/manifest/save/", ("BusinessId", "1"), ("ManifestName", "Shop"),
            ("ManifestDisplay", "1"), ("ManifestTheme", "#112233")));
    }

    [Fact]
    public void DeletingABusinessSettingRemovesThatSettingAlone()
    {
        // Direct handler calls need a user and a run option; both are disposed at the end of the
        // block.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        {
            // Two settings of business 1; the one saved first is kept, the second is deleted.
            using (var Kept = new BusinessSetting("JobKept", "1") { BusinessId = 1 })
            using (var Gone = new BusinessSetting("JobGone", "2") { BusinessId = 1 })
            {
                // This handler reports ResultType.Success, whereas ObjectHandler.SaveObject below
                // reports Successful.
                Assert.Equal(ResultType.Success, BusinessSettingHandler.Save(User, RunOption, null, Kept).ResultType);
                Assert.Equal(ResultType.Success, BusinessSettingHandler.Save(User, RunOption, null, Gone).ResultType);
            }
            // The save returns no id, so it is read from the database by the setting's name.
            int GoneId = Convert.ToInt32(Portal.Scalar("select BusinessSettingId from BusinessSettings where SettingName='JobGone' and Deleted=0"));
            // Delete takes the business id and the setting's id; only that row may turn deleted.
            BusinessSettingHandler.Delete(User, RunOption, 1, GoneId);
            // Scalar gives null when no row matches, which is how the absence of an undeleted row
            // is checked.
            Assert.Null(Portal.Scalar("select BusinessSettingId from BusinessSettings where SettingName='JobGone' and Deleted=0"));
            Assert.NotNull(Portal.Scalar("select BusinessSettingId from BusinessSettings where SettingName='JobKept' and Deleted=0"));
        }
    }

    [Fact]
    public async Task ABusinessSettingIsDeletedOnlyWithTheRights()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Setting = new BusinessSetting("JobGuarded", "1") { BusinessId = 1 })
            Assert.Equal(ResultType.Success, BusinessSettingHandler.Save(User, RunOption, null, Setting).ResultType);
        string Id = Portal.Scalar("select BusinessSettingId from BusinessSettings where SettingName='JobGuarded' and Deleted=0").ToString();
        // Confirm=True goes straight to the delete without the confirm form.
        string Delete = "/admin/business/setting/delete/?BusinessId=1&Confirm=True&BusinessSettingId=" + Id;
        await Post("/admin/group/save/", ("GroupId", "0"), ("GroupActive", "true"), ("GroupClass", "1"), ("ParentId", "0"), ("GroupName", "readers"), ("GroupTitle", "readers"));
        await Post("/admin/user/save/", ("UserId", ""), ("UserActive", "true"), ("UserClass", "1"), ("ParentId", Portal.Scalar("select UserId from Users where UserName='readers' and Deleted=0").ToString()),
            ("UserName", "rita"), ("FirstName", "rita"), ("LastName", "Test"), ("UserEmail", "rita@example.com"), ("UserMobile", "09120000053"));
        // Gives the new user a password so it can sign in with its own client.
        await Post("/admin/user/password/?confirm=true", ("UserId", Portal.Scalar("select UserId from Users where UserName='rita' and Deleted=0").ToString()), ("UserPass", "Pass-rita1"));
        // A separate HttpClient with its own cookie container keeps the new user's session apart
        // from the administrator's client.
        HttpClient Rita = new HttpClient(new HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
        // A successful sign-in answers with a script redirect containing location.href.
        Assert.Contains("location.href", await Portal.SignIn(Rita, "rita", "Pass-rita1"));
        // A user without the delete rights leaves the setting; the administrator deletes it.
        await Portal.Post(Delete, true, Rita, new (string, string)[0]);
        // The row is still undeleted after the new user's post.
        Assert.NotNull(Portal.Scalar("select BusinessSettingId from BusinessSettings where BusinessSettingId=" + Id + " and Deleted=0"));
        await Post(Delete);
        Assert.Null(Portal.Scalar("select BusinessSettingId from BusinessSettings where BusinessSettingId=" + Id + " and Deleted=0"));
    }

    [Fact]
    public async Task ProgramIsCreatedFromItsFormAndOpensInRunMode()
    {
        string Form = await Get("/admin/program/insert/");
        // A new program's form starts with ProgramId 0, the value the save below sends to create
        // one.
        Assert.Contains("data-name=\"ProgramId\" value=\"0\"", Form);
        Assert.Contains("SaveSuccessful", await Post("/admin/program/save/", ("ProgramId", "0"), ("ProgramName", "ShopProgram"),
            ("ProgramCode", Guid.NewGuid().ToString()), ("ProgramTitle", "Shop program"), ("ProgramActive", "true"),
            ("ProgramVisible", "true"), ("ProgramOrder", "2"), ("ProgramSchema", "Blue")));
        Assert.Contains("Shop program", await Get("/admin/program/list/"));
        Assert.DoesNotContain("NotNormalMode", await Get("/admin/program/detail/?ProgramId=1"));
    }

    [Fact]
    public async Task ApplicationSearchPageIsRegistered()
    {
        // The search address must resolve to a registered action; otherwise the answer names
        // ErrorNotFindAction.
        Assert.DoesNotContain("ErrorNotFindAction", await Get("/admin/search/?keyword=business"));
    }

    [Fact]
    public async Task DesignedObjectOpenedByItsAddressReachesItsTypesDraw()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Page = new AdvObject())
        {
            // Creates the object type rows the Page lookup below depends on.
            ObjectTypeHandler.Initial(User, RunOption);
            Page.ProgramId = 1;
            Page.ObjectName = "JobPage";
            Page.ObjectCode = Guid.NewGuid().ToString();
            Page.ObjectTitle = new AdvObjectPart("Job page");
            Page.ObjectUrl = "/jobpage/";
            using (var Option = new SqlOption(SqlSource.Platform))
            using (AdvData Type = Application.Query.ExecSQL(User, RunOption, Option, "Select ObjectTypeId from ObjectTypes where ObjectTypeName='Page'"))
            {
                // Read must return true, or no 'Page' type row exists and the object could not be
                // given a type.
                Assert.True(Type.Read());
                Page.ObjectType = Convert.ToInt32(Type["ObjectTypeId"]);
            }
            Page.ObjectStructure = "Html";
            Page.ObjectValue = new ActionResult("<b>Hello from the page object</b>");
            // ObjectHandler reports Successful, not Success, for a saved object.
            Assert.Equal(ResultType.Successful, ObjectHandler.SaveObject(User, RunOption, Page, true).ResultType);
        }
        // The object is reached both by its own ObjectUrl and by /platform/ followed by its
        // ObjectName.
        Assert.Contains("Hello from the page object", await Get("/jobpage/"));
        Assert.Contains("Hello from the page object", await Get("/platform/JobPage/"));
        // A name that no object has is not found.
        using HttpResponseMessage Missing = await Portal.Client.GetAsync(Portal.Url + "/platform/NoJobPage/");
        Assert.Contains("ErrorNotFindAction", await Missing.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task AnItemSizedOnTheReportDesignCanvasKeepsItsHeight()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        // Looked up after Initial so that the 'Design' row exists.
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Design' and Deleted=0").ToString();
        Assert.Contains("SaveCompleted", await Post("/admin/object/save/", ("ProgramId", "1"), ("ObjectName", "CanvasJob"), ("ObjectCode", Guid.NewGuid().ToString()),
            ("ObjectTitle", "Canvas job"), ("ObjectUrl", "/canvasjob/"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Report")));
        // Submit creates a business object named Receipt; its id is taken from the design link in
        // the answer.
        string Designed = await Post("/canvasjob/submit/", ("ObjectName", "Receipt"));
        string BusinessObjectId = System.Text.RegularExpressions.Regex.Match(Designed, @"/canvasjob/design/\?BusinessObjectId=(\d+)").Groups[1].Value;
        // An empty group means the answer held no design link.
        Assert.NotEqual("", BusinessObjectId);
        // Saving adds one item to that business object, so the single-row query below finds its
        // id.
        Assert.Contains("/canvasjob/design/", await Post("/canvasjob/save/?BusinessObjectId=" + BusinessObjectId, ("ItemName", "Total"), ("ItemValue", "x")));
        string ItemId = Portal.Scalar("select BusinessObjectItemId from BusinessObjectItems where BusinessObjectId=" + BusinessObjectId).ToString();
        // The canvas sends the item's new place and size as it was dragged and resized.
        Assert.Contains("/canvasjob/design/", await Post("/canvasjob/change/?BusinessObjectId=" + BusinessObjectId + "&BusinessObjectItemId=" + ItemId,
            ("Left", "10px"), ("Top", "20px"), ("width", "30px"), ("Height", "40px")));
        // The sizes were posted with px units, as the canvas sends them: "30px" must be stored as
        // ItemWidth 30 and "40px" as ItemHeight 40.
        Assert.Equal(30.0, Convert.ToDouble(Portal.Scalar("select ItemWidth from BusinessObjectItems where BusinessObjectItemId=" + ItemId)));
        Assert.Equal(40.0, Convert.ToDouble(Portal.Scalar("select ItemHeight from BusinessObjectItems where BusinessObjectItemId=" + ItemId)));
    }

    [Fact]
    public void ReportLayoutsExportsDateTypesAndDataListsAreFilled()
    {
        // A3 is 297 mm wide; an unknown name yields 210, the A4 width.
        Assert.Equal(297, PageLayouts.GetLayout("A3").Width);
        Assert.Equal(210, PageLayouts.GetLayout("no such size").Width);
        Assert.Contains(ReportExports.GetList(), Export => Export.Name == "Excel" && Export.Run != null);
        Assert.True(Code.IsNumber(FieldType.Integer) && !Code.IsNumber(FieldType.DateTime));
        // Time is not a DateTime type for IsDateTime, but IsDateOrTime accepts it.
        Assert.True(Code.IsDateTime(FieldType.DateTime) && !Code.IsDateTime(FieldType.Time) && Code.IsDateOrTime(FieldType.Time));
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        {
            // A known list name returns rows to read; an unknown one reports NotfoundData in its
            // SqlResult instead of throwing.
            Assert.True(DataList.GetData(User, RunOption, "Businesses", null, null, new JsonArray()).Read());
            Assert.Equal(ResultType.NotfoundData, DataList.GetData(User, RunOption, "NoSuchList", null, null, new JsonArray()).SqlResult.ResultType);
        }
    }

    [Fact]
    public void AnObjectTypeNotYetKnownIsMadeAndItsIdReturned()
    {
        // A random suffix makes the name new on each run, so the lookup must create the type.
        string Name = "JobType" + Guid.NewGuid().ToString("N").Substring(0, 8);
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        {
            int Id = AdvObjectControl.GetObjectType(User, RunOption, Name, "1");
            Assert.True(Id > 0);
            // The id returned must be the one stored for the new row.
            Assert.Equal(Id.ToString(), Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='" + Name + "'").ToString());
        }
    }

    [Fact]
    public void DisposingACopiedMenuListLeavesTheOriginalsMenusWhole()
    {
        using (AdvObjectMenus Menus = new AdvObjectMenus())
        {
            AdvObjectMenu Menu = Menus.Add("1", "Save");
            Menu.Attributes = new JsonObject();
            Menu.Attributes.Add("Color", "blue");
            // Disposing the copy must leave the original's menu and its attributes usable, as the
            // checks after the block show.
            using (AdvObjectMenus Copy = new AdvObjectMenus(Menus))
                Assert.Equal("Save", Copy[0].MenuName);

            Assert.NotNull(Menu.Attributes);
            Assert.Equal("blue", Menu.Attributes["Color"].ToString());
        }
    }

    [Fact]
    public void AnOrganismDetailKeepsItsActionAndItsValueInTheirOwnColumns()
    {
        // The organism page edits a stored detail: its row is there before the save.
        int Id = Convert.ToInt32(Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,DetailCode,DetailName,Deleted) values (1,0,'" + Guid.NewGuid() + "','OrganismJob',0); select max(ObjectDetailId) from ObjectDetails"));
        // The detail row is inserted directly with only its key columns. The save then fills
        // DetailAction and DetailValue on the row with that ObjectDetailId.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Item = new AdvObjectOrganism { ObjectDetailId = Id, ObjectId = 1, DetailName = "OrganismJob", DetailAction = "the action", DetailValue = "the value" })
            ObjectHandler.SaveObjectOrganism(User, RunOption, Item);
        Assert.Equal("the action", Portal.Scalar("select DetailAction from ObjectDetails where DetailName='OrganismJob' and Deleted=0"));
        Assert.Equal("the value", Portal.Scalar("select DetailValue from ObjectDetails where DetailName='OrganismJob' and Deleted=0"));
    }

    [Fact]
    public void ADateFilterReadsAStoredGregorianDateAsGregorianForAPersianUser()
    {
        // A detail already written in Gregorian carries the calendar marker. 2024/07/31 is no
        // Persian date (the seventh Persian month has 30 days), so it is found only as Gregorian.
        using var User = new AdvUser();
        // The user reads dates in Persian, while the detail's _CalendarType attribute marks the
        // stored value as Gregorian.
        User.SetCalendar(CalendarType.Persian);
        using var RunOption = new RunOption("Test", ActType.Run);
        using var Item = new AdvObjectItem("LogDate", ComponentType.DatePicker);
        Item.FieldType = FieldType.Date;
        JsonList Detail = new JsonObject();
        Detail.Add("LogDate", "2024/07/31").AddAttribute("_CalendarType", CalendarType.Gregorian.ToString());
        AdvObjectCondition Condition = new HtmlDatePicker().Condition(User, RunOption, Item, new DrawOption(DrawType.Web), null, Detail);
        Assert.NotNull(Condition);
        // The condition's query must hold the date unchanged and quoted, not converted as if it
        // were Persian.
        Assert.Contains("'2024/07/31'", Condition.Query);
    }

    [Fact]
    public void AScriptOptionCalledByNameAndArgumentRunsWithTheArgumentAsItsAction()
    {
        using var User = new AdvUser();
        using var RunOption = new RunOption("Test", ActType.Run);
        RunOption.Object = new AdvObject();
        using var Options = new SmartFramework.Sys.Common.AdvObject.AdvObjectOptions();
        Options.Add("Save", "[this(action)]", 0, 0, (int)ObjectOptionStructure.Script);
        // "Save,Step2" names the option and passes Step2 as its argument; the script
        // "[this(action)]" returns its action, so the result is "Step2".
        Assert.Equal("Step2", ObjectCompiler.RunObjectAction(User, RunOption, Options, "Save,Step2", null, new JsonObject(), false).ToString());
    }

    [Fact]
    public async Task AMasterWhoseKeyIsNotSentIsSavedWithItsDetailRowLinkedToIt()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        // The two tables are what the objects' ObjectQuery values below name; Scalar runs any SQL.
        Portal.Scalar("CREATE TABLE MasterJobs (MasterJobId int IDENTITY(1,1) NOT NULL, MasterName nvarchar(50), Deleted bit)");
        Portal.Scalar("CREATE TABLE MasterJobLines (LineId int IDENTITY(1,1) NOT NULL, MasterRef int, LineName nvarchar(50), Deleted bit)");
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Form' and Deleted=0").ToString();
        // Master starts at "0", so the first object has no parent; after each pass it holds that
        // object's id, so the detail is saved with the master as its ObjectParent.
        string Master = "0";
        foreach (var (Name, Structure, Query) in new[] { ("MasterJob", "Master/Detail", "MasterJobs"), ("MasterJobLine", "Detail", "MasterJobLines") })
        {
            // ObjectId -1 saves a new object; Back=false is sent in the address.
            await Post("/admin/object/save/?Back=false", ("ObjectId", "-1"), ("ObjectParent", Master), ("ProgramId", "1"), ("ObjectName", Name), ("ObjectCode", Guid.NewGuid().ToString()),
                ("ObjectTitle", Name), ("ObjectUrl", "/" + Name.ToLower() + "/"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", Structure), ("ObjectQuery", Query));
            string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='" + Name + "' and Deleted=0").ToString();
            // Each form's first field is its key; the detail's second field names its master.
            string[] Fields = Structure == "Detail" ? new[] { "LineId", "MasterRef", "LineName" } : new[] { "MasterJobId", "MasterName" };
            // Fields ending in Name are stored as nvarchar with DetailType 1, the others as
            // Integer with 34; DetailOrder Order+1 keeps the key first.
            for (int Order = 0; Order < Fields.Length; Order++)
                Portal.Scalar("insert into ObjectDetails (ObjectId,ParentId,FieldName,FieldType,DetailType,DetailCode,DetailName,DetailTitle,DetailMatter,DetailOrder,DetailIsRequired,DetailIsHidden,DetailIsReadOnly,Deleted) values (" +
                    Id + ",0,'" + Fields[Order] + "','" + (Fields[Order].EndsWith("Name") ? "nvarchar',1" : "Integer',34") + ",'" + Guid.NewGuid() + "','" + Fields[Order] + "','" + Fields[Order] + "',1," + (Order + 1) + ",0,0,0,0)");
            Master = Id;
        }
        // The master form names its key MasterJobId, which the detail rows know as MasterRef.
        Assert.Contains("SuccessSave", await Post("/masterjob/save/", ("MasterJobId", ""), ("MasterName", "Tools"), ("RowCount", "1"), ("LineName", "Hammer")));
        // The line's MasterRef must hold the id the database gave the new master, which was not
        // posted.
        Assert.Equal("Hammer", Portal.Scalar("select LineName from MasterJobLines where MasterRef=(select MasterJobId from MasterJobs where MasterName='Tools')"));
    }

    [Fact]
    public async Task BusinessRestrictionIsDeletedByItsConfirmForm()
    {
        // Restrictions are saved per business; the address is then found by its value.
        Assert.Contains("Data_Saved", await Post("/admin/business/restrict/save/", ("BusinessId", "1"), ("RestrictIPAddress", "10.9.8.7")));
        object Id = Portal.Scalar("select BusinessRestrictId from BusinessRestricts where RestrictIPAddress='10.9.8.7' and Deleted=0");
        // The restriction page lists the address with a delete link that carries its id.
        string Page = await Post("/admin/business/restrict/show/", ("BusinessId", "1"));
        Assert.Contains(">10.9.8.7<", Page);
        // The delete link carries the row's id and ends with a quote, so a longer id cannot match.
        Assert.Contains("Restrict/delete/?BusinessRestrictId=" + Id + "\"", Page);
        // The confirm form posts Confirm, BusinessId and BusinessRestrictId.
        Assert.Contains("Data_Deleted", await Post("/admin/business/restrict/delete/", ("Confirm", "true"), ("BusinessId", "1"), ("BusinessRestrictId", Id.ToString())));
        // Deleted is a bit read back as true: the row is marked deleted, not removed.
        Assert.Equal(true, Portal.Scalar("select Deleted from BusinessRestricts where BusinessRestrictId=" + Id));
    }
}
