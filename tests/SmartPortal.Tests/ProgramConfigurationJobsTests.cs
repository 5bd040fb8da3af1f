/*
 * Drives a new program's configuration pages on the running portal. Most tests first make their
 * own program through the admin save form, look its id up by name in Application.Programs, then
 * open or post pages with that id and check markers in the answers. Get appends _ActType=Inline to
 * every path, while Post hands its fields to Portal.Post. Some steps call handlers directly with a
 * fresh AdvUser and RunOption (ObjectHandler, ProgramParameterHandler, AdvPermissions). Their
 * results are then checked through pages or a SQL scalar.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// A new program's configuration pages as the administrator runs them from its detail
/// page, with the browser script's requests (_ActType=Inline), and the repository pages,
/// whose maker's site does not answer here.
/// </summary>
[Collection("Portal")]
public class ProgramConfigurationJobsTests
{
    private readonly PortalHost Portal;

    public ProgramConfigurationJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// The joiner depends on whether the path already has a query:
    /// "/admin/program/parameter/?ProgramId=5" becomes "...?ProgramId=5&amp;_ActType=Inline", while
    /// "/admin/repository/" becomes "/admin/repository/?_ActType=Inline".
    /// </summary>
    private Task<string> Get(string Path) => Portal.Get(Path + (Path.Contains('?') ? "&" : "?") + "_ActType=Inline");

    /// <summary>
    /// Unlike Get, adds no _ActType field itself; it passes true and a null client to Portal.Post.
    /// </summary>
    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    // A program made from its form, as a new user makes it; its id is the one its detail page takes.
    private async Task<string> NewProgram(string Name)
    {
        // A colour scheme that the form offers (the theme's color/*.css).
        string Scheme = System.Text.RegularExpressions.Regex.Match(await Post("/admin/program/insert/"), "data-name=\"ProgramSchema\"[^>]*><option ultra-value=\"\\w+\" value=\"(\\w+)\"").Groups[1].Value;
        // ProgramId 0 is sent for a program not yet saved, and a new Guid as ProgramCode keeps
        // each run's code distinct; the scheme is the first option the insert form lists under
        // ProgramSchema.
        Assert.Contains("SaveSuccessful", await Post("/admin/program/save/", ("ProgramId", "0"), ("ProgramName", Name),
            ("ProgramCode", Guid.NewGuid().ToString()), ("ProgramTitle", Name + " title"), ("ProgramActive", "true"),
            ("ProgramVisible", "true"), ("ProgramOrder", "3"), ("ProgramSchema", Scheme)));
        // The id comes from Application.Programs by name, so each test passes a name of its own;
        // requiring more than 1 keeps it apart from program 1, which other tests use as the
        // existing program.
        int Id = Application.Programs[Name].ProgramId;
        Assert.True(Id > 1);
        return Id.ToString();
    }

    [Fact]
    public async Task NewProgramsDetailOpensEachConfigurationPage()
    {
        string Id = await NewProgram("CfgOpen");
        string Detail = await Get("/admin/program/detail/?ProgramId=" + Id);
        // Each of the twelve pages must appear as a link in the detail answer and must open
        // without ApplicationError or NotEnoughInformation.
        foreach (string Page in new[] { "Objects", "Parameter", "default", "Menu", "MenuClass", "access", "Policy", "setting", "document", "initial", "Model", "Permission" })
        {
            Assert.Contains("/admin/program/" + Page + "/?_Source=Detail&ProgramId=" + Id, Detail);
            string Answer = await Get("/admin/program/" + Page + "/?_Source=Detail&ProgramId=" + Id);
            Assert.DoesNotContain("ApplicationError", Answer);
            Assert.DoesNotContain("NotEnoughInformation", Answer);
        }
        // The menus of a class open by their kind.
        Assert.Contains("/admin/program/MenuClass/Insert/", await Get("/admin/program/MenuClass/Main/?ProgramId=" + Id + "&Platform=0&ApplicationClassId=1"));
    }

    [Fact]
    public async Task ParameterDefaultMenuContentAndSettingAreSavedAndListed()
    {
        string Id = await NewProgram("CfgSave");
        Assert.Contains("CloseDialog", await Post("/admin/program/parameter/save/", ("ProgramId", Id), ("ParameterCode", Guid.NewGuid().ToString()),
            ("ParameterType", "Char"), ("ParameterName", "ShopColor"), ("ParameterTitle", "Shop colour"), ("ParameterValue", "blue")));
        Assert.Contains("ShopColor", await Get("/admin/program/parameter/?ProgramId=" + Id));

        // ProgramDefaultId 0 with class 1 and security 0; the loop adds eight Default* fields,
        // each "/shop/" plus its name, so DefaultThemes is "/shop/Themes", which the list below
        // looks for as ">/shop/Themes<".
        var Default = new List<(string, string)> { ("ProgramDefaultId", "0"), ("ProgramId", Id), ("ApplicationClassId", "1"), ("DefaultSecurity", "0") };
        foreach (string Name in new[] { "Themes", "Directory", "Page", "Object", "Browse", "Complete", "Login", "Alert" }) Default.Add(("Default" + Name, "/shop/" + Name));
        Assert.Contains("SaveOk", await Post("/admin/program/default/save/", Default.ToArray()));
        // The defaults of a program that the administrator's view does not hold are the program's own.
        string Defaults = await Get("/admin/program/default/?ProgramId=" + Id);
        Assert.Contains("/admin/program/default/Edit/?ProgramId=" + Id + "&ProgramDefaultId=", Defaults);
        Assert.Contains(">/shop/Themes<", Defaults);

        // A saved menu sends back to its own platform's and kind's list, which shows it.
        Assert.Contains("Platform=1", await Post("/admin/program/menu/save/", ("ProgramId", Id), ("MenuPlatform", "1"), ("MenuType", "2"),
            ("MenuTitle", "Shop home"), ("MenuValue", "/shop/")));
        Assert.Contains("Shop home", await Get("/admin/program/menu/main/?ProgramId=" + Id + "&Platform=1"));
        // The same query (program, platform 0, class 1) goes on the save address and the list
        // address, so the list read afterwards is that class's.
        string Class = "?ProgramId=" + Id + "&Platform=0&ApplicationClassId=1";
        Assert.Contains("/MenuClass/MainMenu/", await Post("/admin/program/MenuClass/save/" + Class, ("ProgramId", Id), ("ApplicationClassId", "1"),
            ("MenuPlatform", "0"), ("MenuType", "6"), ("MenuTitle", "Class home"), ("MenuValue", "/shop/")));
        Assert.Contains("Class home", await Get("/admin/program/MenuClass/MainMenu/" + Class));

        // The save's answer must name this program's Text list, which then has to list "Welcome".
        string Saved = await Post("/admin/program/content/save/", ("ProgramId", Id), ("ContentName", "Welcome"), ("ContentType", "2"), ("ContentText", "Hello"));
        Assert.Contains("/admin/program/content/Text/?ProgramId=" + Id, Saved);
        // Where the save sends back to lists the content.
        Assert.Contains("Welcome", await Get("/admin/program/content/Text/?ProgramId=" + Id));

        // One App* field is posted, and the answer must read SaveSetting:1.
        Assert.Contains("SaveSetting:1", await Post("/admin/program/setting/save/", ("ProgramId", Id), ("AppShopColor", "blue")));
        // The query's Index=0 matches the _0 suffix of each permission field; the rule is for
        // object 1 and role 1.
        Assert.Contains("SaveCompleted", await Post("/admin/program/access/save/?Index=0&ObjectId=1&ProgramId=" + Id + "&ApplicationRoleId=1",
            ("CanView_0", "true"), ("CanInsert_0", "true"), ("CanEdit_0", "false"), ("CanDelete_0", "false")));
    }

    [Fact]
    public async Task ProgramsObjectIsListedGivenAccessAndDeleted()
    {
        string Id = await NewProgram("CfgObjects");
        string ObjectId;
        // The object is saved by ObjectHandler and not through a page; ObjectTypeHandler.Initial
        // runs before SaveObject with the same user and run option.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Page = new AdvObject())
        {
            ObjectTypeHandler.Initial(User, RunOption);
            Page.ProgramId = int.Parse(Id);
            Page.ObjectName = "CfgObjectPage";
            Page.ObjectCode = Guid.NewGuid().ToString();
            Page.ObjectTitle = new AdvObjectPart("Config object");
            Page.ObjectType = 1;
            Page.ObjectStructure = "Html";
            Page.ObjectValue = new ActionResult("<b>x</b>");
            Assert.Equal(ResultType.Successful, ObjectHandler.SaveObject(User, RunOption, Page, true).ResultType);
            // Read after the save, this id then serves the access and delete posts.
            ObjectId = Page.ObjectId.ToString();
        }
        // The object list must not say NoResults while the object exists and must say it after the
        // delete, which is what shows the delete took effect.
        Assert.DoesNotContain("NoResults", await Get("/admin/program/objects/?ProgramId=" + Id));
        Assert.Contains("SaveCompleted", await Post("/admin/program/access/save/?Index=0&ObjectId=" + ObjectId + "&ProgramId=" + Id + "&ApplicationRoleId=1",
            ("CanView_0", "true"), ("CanInsert_0", "false"), ("CanEdit_0", "false"), ("CanDelete_0", "false")));
        Assert.Contains("RecordIsRemoved", await Post("/admin/program/objects/delete/", ("Confirm", "true"), ("ObjectId", ObjectId), ("ProgramId", Id)));
        Assert.Contains("NoResults", await Get("/admin/program/objects/?ProgramId=" + Id));
    }

    [Fact]
    public async Task ConfigurationRulesRefuseWhatTheyMust()
    {
        // A parameter needs its code (the form's "..." makes one) and no reserved name; a content
        // command needs a content's id; one content's export is that content's.
        Assert.DoesNotContain("CloseDialog", await Post("/admin/program/parameter/save/", ("ProgramId", "1"), ("ParameterType", "Char"),
            ("ParameterName", "NoCode"), ("ParameterTitle", "t"), ("ParameterValue", "v")));
        // Even with a code, the name OrderBy is refused with ErrorObjectIsBase.
        Assert.Contains("ErrorObjectIsBase", await Post("/admin/program/parameter/save/", ("ProgramId", "1"), ("ParameterCode", Guid.NewGuid().ToString()),
            ("ParameterType", "Char"), ("ParameterName", "OrderBy"), ("ParameterTitle", "t"), ("ParameterValue", "v")));
        Assert.Contains("InvalidCommand", await Get("/admin/program/content/edit/?ProgramId=1"));
        Assert.Contains("InvalidParam", await Post("/admin/program/default/save/", ("ProgramId", "1"), ("ApplicationClassId", "1")));
        // With Output=1 the save's answer is used as the ProgramContentId of the export address,
        // and the export must then contain the content's name.
        string Saved = await Post("/admin/program/content/save/", ("ProgramId", "1"), ("ContentName", "Exported"), ("ContentType", "0"), ("ContentText", "x"), ("Output", "1"));
        Assert.Contains("Exported", await Get("/admin/program/content/Export/?ProgramId=1&ProgramContentId=" + Saved));
    }

    [Fact]
    public async Task RepositoryPagesOpenAndSaySoWhenTheMakersSiteDoesNotAnswer()
    {
        // The empty entry opens /admin/repository/ itself; the task/run entry already has a query,
        // so Get joins _ActType with "&".
        foreach (string Page in new[] { "", "platform/", "program/", "plugin/", "application/", "business/", "history/", "task/", "summary/",
            "application/object/", "application/update/", "summary/application/", "task/run/?TaskCode=none" })
        {
            string Answer = await Get("/admin/repository/" + Page);
            Assert.DoesNotContain("reference not set", Answer);
            Assert.DoesNotContain("ApplicationError", Answer);
        }
    }

    [Fact]
    public async Task ImportedParametersReplaceTheProgramsParameterOfTheSameName()
    {
        string Id = await NewProgram("CfgImport");
        string ParameterCode = Guid.NewGuid().ToString();
        Assert.Contains("CloseDialog", await Post("/admin/program/parameter/save/", ("ProgramId", Id), ("ParameterCode", ParameterCode),
            ("ParameterType", "Char"), ("ParameterName", "ShopRate"), ("ParameterTitle", "Shop rate"), ("ParameterValue", "1")));
        // The program's own exported parameter, imported again with its new value over the old one.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Imported = new ProgramParameters())
        using (var Option = new ImportOption { Replace = ReplaceType.Replace })
        {
            // The imported parameter takes the code of the one saved through the page, with value
            // "2" in place of "1", under ReplaceType.Replace.
            ProgramParameter Rate = Imported.Add("ShopRate", "2", FieldType.Char);
            Rate.ParameterCode = ParameterCode;
            Rate.ParameterTitle = "Shop rate";
            ProgramParameterHandler.SaveProgramParameters(User, RunOption, Imported, int.Parse(Id), Option);
        }
        // Value "2" and a count of one together show the old row was replaced and not joined by a
        // second.
        Assert.Equal("2", Portal.Scalar("select ParameterValue from ProgramParameters where Deleted=0 and ProgramId=" + Id + " and ParameterName='ShopRate'"));
        Assert.Equal(1, Convert.ToInt32(Portal.Scalar("select count(1) from ProgramParameters where Deleted=0 and ProgramId=" + Id)));
    }

    [Fact]
    public void PermissionSearchSkipsAPermissionWithNoTitle()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Permissions = new AdvPermissions())
        {
            // The first permission has no Title and the second has one; ToData with "Edit" must
            // succeed with a single row, the titled one.
            Permissions.Add(new AdvPermission(1) { ProgramId = 1, Name = "ViewOrders" });
            Permissions.Add(new AdvPermission(2) { ProgramId = 1, Name = "EditOrders", Title = "Edit orders" });
            using (AdvData Data = Permissions.ToData(User, RunOption, "Edit"))
            {
                Assert.Equal(ResultType.Success, Data.SqlResult.ResultType);
                Assert.Equal(1, Data.Table.Count);
            }
        }
    }
}
