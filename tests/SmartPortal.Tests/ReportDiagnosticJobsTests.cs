using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Reports and the diagnostic pages as the administrator opens them, and the log
/// switch they rest on.
/// </summary>
[Collection("Portal")]
public class ReportDiagnosticJobsTests
{
    private readonly PortalHost Portal;

    public ReportDiagnosticJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    // GET answers are cached for 10 s by address, so each GET asks a new one.
    private Task<string> Get(string Path) => Portal.Get(Path);

    private Task<string> Post(string Path, Dictionary<string, string> Fields) =>
        Portal.Post(Path, false, null, Fields.Select(Field => (Field.Key, Field.Value)));

    // The platform settings page's form (/admin/platform/application/) saves its App* fields here.
    private Task<string> SaveSetting(string Name, string Value) => Post("/admin/setting/save/", new() { [Name] = Value });

    // A business's count of files loaded, as the monitor shows it.
    private static string LoadFiles(string Monitor) =>
        Regex.Match(Monitor, ">LoadFile</div>.*?>(\\d+)</div>", RegexOptions.Singleline).Groups[1].Value;

    [Fact]
    public async Task ReportPageListsTheRegisteredReportsWhichOpen()
    {
        string Reports = await Get("/admin/report/");
        Assert.Contains("platform.ShowReport", Reports);
        Assert.Contains("platform.ManageUserReport", Reports);
        Assert.DoesNotContain("ApplicationError", await Get("/admin/user/report/"));
    }

    [Fact]
    public async Task ReportPageExportsItsBodyAsExcel()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Page = new AdvObject())
        {
            ObjectTypeHandler.Initial(User, RunOption);
            Page.ProgramId = 1;
            Page.ObjectName = "ExportJobReport";
            Page.ObjectType = int.Parse(Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page' and Deleted=0").ToString());
            Page.ObjectCode = Guid.NewGuid().ToString();
            Page.ObjectTitle = new AdvObjectPart("Export job report");
            Page.ObjectUrl = "/exportjobreport/";
            Page.ObjectStructure = "Report";
            Page.ObjectValue = new ActionResult("<b>ExportJobBody</b>");
            Assert.Equal(ResultType.Successful, ObjectHandler.SaveObject(User, RunOption, Page, true).ResultType);
        }
        // The export is the workbook with the report's body, not the page header alone.
        string Export = await Get("/exportjobreport/export/");
        Assert.Contains("urn:schemas-microsoft-com:office:excel", Export);
        Assert.Contains("ExportJobBody", Export);
    }

    [Fact]
    public async Task MonitorAndClientLogsAnswerOnlyWhileShowLogsIsSet()
    {
        Assert.Contains("SaveSetting:1", await SaveSetting("AppShowLogs", "false"));
        Assert.Contains("NoPermission", await Get("/admin/monitor/"));
        Assert.Contains("DisableLogs", await Get("/platform/log/"));
        Assert.Contains("DisableLogs", await Get("/platform/monitor/"));
        try
        {
            Assert.Contains("SaveSetting:1", await SaveSetting("AppShowLogs", "true"));
            Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", new() { ["BusinessCode"] = Guid.NewGuid().ToString(),
                ["BusinessName"] = "MonitorJob", ["BusinessTitle"] = "Monitored", ["LanguageId"] = "1" }));
            await Get("/admin/business/refresh/");
            await Get("/user/");
            // Each business's link shows that business's counts: the new one has loaded no file.
            string Monitor = await Get("/admin/monitor/");
            Assert.Contains("/admin/monitor/MonitorJob/", Monitor);
            Assert.True(int.Parse(LoadFiles(await Get("/admin/monitor/SmartPortal/"))) > 0);
            Assert.Equal("0", LoadFiles(await Get("/admin/monitor/MonitorJob/")));
            Assert.Contains("PlatformVersion", await Get("/platform/log/"));
            Assert.Contains("FetchFile", await Get("/platform/monitor/"));
        }
        finally
        {
            await SaveSetting("AppShowLogs", "false");
        }
    }

    [Fact]
    public async Task ActionsVersionAndAdvanceObjectPagesShowTheRunningApplication()
    {
        Assert.Contains(global::Platform.PlatformVersion, await Get("/platform/version/"));
        // Each registered page with its declared security and its address.
        Assert.Contains("(Login)</a>", await Get("/admin/action/program/"));
        Assert.Contains("href=\"/admin/report/\"", await Get("/admin/action/base/"));

        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
        using (var Page = new AdvObject())
        {
            ObjectTypeHandler.Initial(User, RunOption);
            Page.ProgramId = 1;
            Page.ObjectName = "AdvanceJobPage";
            Page.ObjectCode = Guid.NewGuid().ToString();
            Page.ObjectTitle = new AdvObjectPart("Advance job page");
            Page.ObjectUrl = "/advancejobpage/";
            Page.ObjectType = 1;
            Page.ObjectStructure = "Html";
            Assert.Equal(ResultType.Successful, ObjectHandler.SaveObject(User, RunOption, Page, true).ResultType);
        }
        string Objects = await Get("/admin/advance/objects/?Text=AdvanceJob");
        Assert.Contains("/advancejobpage/", Objects);
        Assert.DoesNotContain("ErrorBadData", Objects);
        // The quick page of a registered page links its own setting page; without a name it says so.
        Assert.Contains("/admin/monitor/setting/", await Get("/admin/advance/quick/?ObjectName=ManageMonitor"));
        Assert.Contains("NoAction", await Get("/admin/advance/quick/"));
    }
}
