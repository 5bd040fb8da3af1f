/*
 * Tests the object edit form and its helpers through HTTP. Enter saves a new object the way the
 * enter form posts it, then reads its id back by name, and EditForm opens that object's edit page.
 * Most tests look for exact fragments of the drawn HTML, such as form actions, ultra-target boxes
 * and submit or set calls. Each test uses its own object names, because the lookup by name with
 * Deleted=0 must find a single row in the shared database.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The studio's object form: its hidden ids, its save buttons and icons,
/// its helper buttons and the wizard they open, as the form draws them and its save answers.
/// </summary>
[Collection("Portal")]
public class StudioObjectFormTests
{
    private readonly PortalHost Portal;

    public StudioObjectFormTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    // An object (a Page unless named) saved as the enter form sends it (its hidden ObjectId -1: a new one): the answer and its id.
    private async Task<(string Answer, string Id)> Enter(string Name, string TypeName = "Page")
    {
        // Runs ObjectTypeHandler.Initial first, so that the ObjectTypes lookup below finds the
        // named type.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        // The type's id is sent as ObjectType.
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='" + TypeName + "' and Deleted=0").ToString();
        // ObjectCode gets a fresh Guid, and the object is saved into program 1.
        string Answer = await Post("/admin/object/save/?Back=false", ("ObjectId", "-1"), ("ObjectParent", "0"), ("ProgramId", "1"), ("ObjectName", Name),
            ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", Name), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Html"));
        // The id is read back by name, so each name must belong to only one live object.
        return (Answer, Portal.Scalar("select ObjectId from Objects where ObjectName='" + Name + "' and Deleted=0").ToString());
    }

    /// <summary>
    /// Every call creates a new object first, so each caller must pass a name of its own.
    /// </summary>
    private async Task<string> EditForm(string Name) => await Post("/admin/object/edit/?ObjectId=" + (await Enter(Name)).Id + "&ProgramId=1");

    [Fact]
    public async Task ANewObjectSavedFromItsFormOpensItsEditPage()
    {
        var (Answer, Id) = await Enter("FormNewJob");
        // A new object's save answer opens its edit page with the new id.
        Assert.Contains("ShowPage('/admin/object/edit/?ObjectId=" + Id, Answer);
    }

    [Fact]
    public async Task TheEditFormsHiddenObjectIdIsAFieldItsSaveSends()
    {
        string Id = (await Enter("FormEditJob")).Id;
        // The hidden input carries the id, so the form's save sends it back.
        Assert.Matches("<input type=\"hidden\" id=\"ObjectId\" [^>]*value=\"" + Id + "\"", await Post("/admin/object/edit/?ObjectId=" + Id + "&ProgramId=1"));
    }

    [Fact]
    public async Task TheSaveButtonsAnswerInTheSaveBoxAndTheCodeButtonFillsTheCode()
    {
        string Form = await EditForm("FormBoxJob");
        // The save buttons post to /save/?Back=false relative to the form and draw the answer into
        // divSaveObjects.
        Assert.Contains("action=\"/save/?Back=false\" ultra-target=\"divSaveObjects\"", Form);
        // The code button asks /platform/guid/ for a value and puts the result into ObjectCode.
        Assert.Contains("submit('page','/platform/guid/?result=ObjectCode','ObjectCode','')", Form);
    }

    [Fact]
    public async Task TheSaveIconsSendTheForm()
    {
        // The icons post with Back=true into the same save box.
        Assert.Contains("ultra=\"click(submit('page','/save/?Back=true','divSaveObjects',''));\"", await EditForm("FormIconJob"));
    }

    [Fact]
    public async Task TheLanguageButtonOpensItsDialog()
    {
        // Result names the field that the dialog fills.
        Assert.Contains("submit('dialog','/admin/studio/design/wizard/Language/?Result=ObjectTitle',", await EditForm("FormLangJob"));
    }

    [Fact]
    public async Task TheLanguageHelpersButtonsAnswerInItsContainer()
    {
        // The helper's search form draws its results into LanguageSearch.
        Assert.Contains("action=\"/search/\" ultra-target=\"LanguageSearch\"", await Post("/admin/studio/design/wizard/Language/?Result=ObjectTitle"));
    }

    [Fact]
    public async Task ThePlatformWizardsEntriesShowAndSetTheField()
    {
        // Each entry sets the Result field to its own name and shows that name as its title and
        // text.
        Assert.Contains("ultra=\"click(set('ObjectName','Login',''));\" title=\"Login\"><span>Login</span>", await Post("/admin/studio/design/wizard/platform/?Result=ObjectName"));
    }

    [Fact]
    public async Task TheObjectControlsDetailsListTheProgramsDetailsSearchedByText()
    {
        // The detail form sends its ObjectId once.
        Assert.Equal(2, (await Post("/admin/object/detail/insert/?ObjectId=" + (await Enter("CtrlDetailJobC")).Id + "&ParentId=0&DetailLocation=54")).Split("data-name=\"ObjectId\"").Length);
        // Gives two new objects a detail each at location 54; the detail names end in "Field" so
        // the list can be searched by them.
        foreach (string Name in new[] { "CtrlDetailJobA", "CtrlDetailJobB" })
            Assert.StartsWith("Saved", await Post("/admin/object/detail/save/", ("ObjectDetailId", ""), ("ObjectId", (await Enter(Name)).Id), ("ParentId", "0"),
                ("DetailLocation", "54"), ("DetailCode", Guid.NewGuid().ToString()), ("DetailName", Name + "Field"), ("DetailTitle", Name), ("FieldName", Name), ("DetailType", "1")));
        using HttpClient Admin = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        // The details page needs a signed-in session with the Portal program opened, hence the
        // test's own cookie client.
        await Portal.SignIn(Admin, PortalHost.AdminName, PortalHost.AdminPassword);
        await Portal.Get("/user/program/Portal/", Admin);
        string Details = await Portal.Post("/admin/object/control/Details/", true, Admin, new (string, string)[0]);
        Assert.Contains("CtrlDetailJobAField", Details);
        Assert.Contains("CtrlDetailJobBField", Details);
        // The list's search form posts back to the details page with a Text field.
        Assert.Contains("action=\"/admin/object/control/details/\" method=\"POST\"", Details);
        Assert.Contains("data-name=\"Text\"", Details);
        Assert.Contains("<button id=\"Search\"", Details);
        // Searching for "CtrlDetailJobB" keeps B's detail and drops A's.
        Details = await Portal.Post("/admin/object/control/Details/search/", true, Admin, new[] { ("Text", "CtrlDetailJobB") });
        Assert.DoesNotContain("CtrlDetailJobAField", Details);
        Assert.Contains("CtrlDetailJobBField", Details);
    }

    [Fact]
    public async Task TheObjectWizardsFieldAndCancelStepsSaveTheFieldsAndTheCancel()
    {
        await Enter("WizardFieldJob");
        string Type = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Form' and Deleted=0").ToString();
        // A Form-type object over the Users query, for the wizard steps below.
        await Post("/admin/object/save/?Back=false", ("ObjectId", "-1"), ("ObjectParent", "0"), ("ProgramId", "1"), ("ObjectName", "WizardFormJob"),
            ("ObjectCode", Guid.NewGuid().ToString()), ("ObjectTitle", "WizardFormJob"), ("ObjectType", Type), ("ObjectPlatform", "0"), ("ObjectStructure", "Detail"), ("ObjectQuery", "Users"));
        string Id = Portal.Scalar("select ObjectId from Objects where ObjectName='WizardFormJob' and Deleted=0").ToString();
        Assert.Contains("href=\"/admin/object/wizard/database/\"", await Post("/admin/object/wizard/"));
        // The field step answers "Save" and writes a detail for the query's fields; UserName is
        // checked as one of them.
        Assert.Equal("Save", await Post("/admin/object/wizard/object/field/?ObjectId=" + Id));
        Assert.Equal("UserName", Portal.Scalar("select DetailName from ObjectDetails where ObjectId=" + Id + " and DetailName='UserName'"));
        // The cancel step takes MenuValue and stores an OnCancel option for the object.
        Assert.Equal("Ok", await Post("/admin/object/wizard/object/cancel/?ObjectId=" + Id, ("MenuValue", "/wizardformjob/")));
        Assert.Equal("OnCancel", Portal.Scalar("select OptionName from ObjectOptions where ObjectId=" + Id));
    }

    [Fact]
    public async Task TheOptionPagesAppendShowsAListsOptionsAndSavesThem()
    {
        // A List-type object, whose option page offers the append page.
        string Id = (await Enter("AppendListJob", "List")).Id;
        Assert.Contains("/admin/object/append/?ObjectType=", await Post("/admin/object/option/?ObjectId=" + Id));
        // Saving ShowList with PagingCount 15 closes the dialog and stores PagingCount as an
        // option.
        Assert.Contains("CloseDialog", await Post("/admin/object/append/save/?ObjectId=" + Id, ("ObjectType", "ShowList"), ("PagingCount", "15")));
        Assert.Equal("15", Portal.Scalar("select OptionValue from ObjectOptions where ObjectId=" + Id + " and OptionName='PagingCount'"));
        string Form = await Post("/admin/object/append/?ObjectId=" + Id);
        Assert.Contains("action=\"/admin/object/append/save/?ObjectId=" + Id + "\"", Form);
        // The reopened append form shows the saved value, while a field that was never saved
        // (ListType) shows empty.
        Assert.Contains("name=\"PagingCount\" class=\"sp-f-input sp-value\" value=\"15\"", Form);
        Assert.Contains("name=\"ListType\" class=\"sp-f-input sp-value\" value=\"\"", Form);
    }
}
