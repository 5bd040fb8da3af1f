using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Page item kinds as the pages that use them draw them: text given as an
/// item's Value, Page and Section items with a Value, Auto fields, tabs of titled Page and Section
/// items, a button's target, a grid with no data, and containers bound to data.
/// </summary>
[Collection("Portal")]
public class ItemKindDrawingTests
{
    private readonly PortalHost Portal;

    public ItemKindDrawingTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task TheBlockListShowsARowOfValuesPerBlockedVisitAndNoneWithoutThem()
    {
        Assert.DoesNotContain("[UserName]", await Post("/admin/user/block/"));
        JsonList Before = Application.UserBlock;
        Application.UserBlock = new JsonObject();
        Application.UserBlock.Add("77", "block");
        try
        {
            string Page = await Post("/admin/user/block/");
            Assert.Contains(">77</div>", Page);
            Assert.Contains("<div id=\"BlockType\" class=\"sp-r\" aria-disabled=\"false\" autocomplete=\"off\">block</div>", Page);
            // A refused log-in's visit: its name under UserName, its kind under BlockType.
            Application.UserBlock = new JsonObject();
            await Portal.SignIn(new System.Net.Http.HttpClient(), "nobody-blocked", "Wrong-pass1");
            Page = await Post("/admin/user/block/");
            Assert.Contains("<div id=\"UserName\" class=\"sp-r\" aria-disabled=\"false\" autocomplete=\"off\">nobody-blocked</div>", Page);
            Assert.Contains("<div id=\"BlockType\" class=\"sp-r\" aria-disabled=\"false\" autocomplete=\"off\">Login</div>", Page);
        }
        finally
        {
            Application.UserBlock = Before;
        }
    }

    [Fact]
    public async Task PageItemsShowTheirValueTheGroupsNameAndItsMembers()
    {
        string Page = await Post("/admin/group/member/", ("GroupId", "1"));
        Assert.Matches("<page id=\"Header\" [^>]*>administrators</page>", Page);
        Assert.Matches("<page id=\"UserImage\" [^>]*>Administrator</page>", Page);
    }

    [Fact]
    public async Task AutoFieldsAreTextBoxesAndATableBoundToDataHasARowPerRecord()
    {
        string Form = await Post("/admin/studio/function/insert/");
        foreach (string Name in new[] { "FunctionName", "FunctionTitle", "FunctionCode" })
            Assert.Contains("<input type=\"text\" id=\"" + Name + "\"", Form);
        Assert.Contains("SaveAccept", await Post("/admin/studio/function/save/", ("ApplicationFunctionId", ""), ("FunctionName", "KindTwice"), ("FunctionTitle", "Twice over"), ("FunctionCode", ""), ("FunctionValue", "x"), ("FunctionNote", "")));
        string List = await Post("/admin/studio/function/");
        Assert.Contains("<td>KindTwice</td><td>Twice over</td>", List);
        Assert.DoesNotContain("ErrorConvertData", List);
    }

    [Fact]
    public async Task SectionsShowTheirValueAndATabOfTitledSectionsIsATabList()
    {
        Assert.Matches("<header class=\"sp-section-header\">[^<]*</header>Web log Report</section>", await Post("/admin/weblog/"));
        string Summary = await Post("/admin/weblog/summary/");
        Assert.Contains("<tab-header id=\"divHeaderMonthStatus\" class=\"sp-tab-item sp-tab-active\"", Summary);
        Assert.Contains("<tab-header id=\"divHeaderDayStatus\" class=\"sp-tab-item\"", Summary);
        Assert.Contains("<tab-body id=\"MonthStatus\" class=\"sp-tab-content sp-block\"", Summary);
    }

    [Fact]
    public async Task TheIranTaxConsoleIsATabListItsButtonsLoadIntoTheirTargetAndTheCheckGridsShowTheMessages()
    {
        _ = new IranTaxPluginTests(Portal);
        string Console = await Post("/Platform/IranTax/");
        Assert.Contains("<tab-header id=\"divHeaderBaseTab\" class=\"sp-tab-item sp-tab-active\"", Console);
        Assert.Contains("<tab-body id=\"Check\" class=\"sp-tab-content sp-none\"", Console);
        Assert.Contains("click(submit('page','/Platform/IranTax/Info/','divResult',''));", Console);

        // An invoice that the tax server refused, asked back by its reference: its error grid has a
        // row with the error's text under the error's code.
        string Folder = (string)typeof(IranTaxPluginTests).GetField("ServerFolder", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string Reference = Guid.NewGuid().ToString();
        File.WriteAllText(Path.Combine(Folder, "invoices", Reference + ".json"), new JObject
        {
            ["referenceNumber"] = Reference, ["uid"] = "kind-1", ["fiscalId"] = "A11T1Z", ["received"] = 0L, ["status"] = "FAILED",
            ["errors"] = new JArray(new JObject { ["code"] = "KINDS", ["message"] = "The kinds differ", ["errorType"] = "ERROR" }),
            ["invoice"] = new JObject { ["header"] = new JObject { ["taxid"] = "A11T1Z0000000000000000" } }
        }.ToString());
        try
        {
            string Check = await Post("/Platform/IranTax/check2/", ("InvoiceReference", Reference), ("InvoiceId", "0"), ("InvoiceLogId", "0"));
            Assert.Matches("data-name=\"KINDS\"[^>]*data-row=\"1\">The kinds differ<", Check);
            // A list with no rows and only its rows' placeholders draws no row.
            Assert.DoesNotContain("[ApplicationSettingId]", await Post("/admin/setting/reviewuser/"));
        }
        finally
        {
            File.Delete(Path.Combine(Folder, "invoices", Reference + ".json"));
        }
    }

    [Fact]
    public async Task ContainersBoundToDataDrawOncePerRow()
    {
        // The trash board: a card per table, linked to its list; the plugins: a card per plugin.
        string Trash = await Post("/admin/trash/");
        Assert.Contains("<card-body class=\"sp-card-footer\">Users</card-body>", Trash);
        Assert.Contains("click(load('/admin/trash/show/?table=Users','divMain',''));", Trash);
        string Plugins = await Post("/admin/plugin/list/");
        foreach (string Name in new[] { "IranTax", "Zenmerio", "SmartStudio" })
            Assert.Contains("<card-body class=\"sp-card-footer\">" + Name + "</card-body>", Plugins);
        // The themes' cards (ButtonItem) name their theme in their Footer.
        Assert.Contains("<card-body class=\"sp-card-footer\">admin</card-body>", await Post("/admin/themes/"));
        // The Zenmerio backup list: a row per file, its buttons naming it.
        string Backup = Path.Combine(Portal.Root, "files", "backup", "kind-" + Guid.NewGuid().ToString("N") + ".zip");
        Directory.CreateDirectory(Path.GetDirectoryName(Backup));
        File.WriteAllText(Backup, "x");
        try
        {
            string List = await Post("/admin/zenmerio/backup/list/");
            Assert.Contains("/send/?FilePath=/files/backup/" + Path.GetFileName(Backup), List);
            Assert.DoesNotContain("[FileName]", List);
        }
        finally
        {
            File.Delete(Backup);
        }
    }
}
