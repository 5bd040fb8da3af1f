using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The application definition, the platform console and the plugins page as the administrator
/// runs them through the program's pages, and the rules they rest on. The restart
/// page stops the host and is not called here.
/// </summary>
[Collection("Portal")]
public class ApplicationConsoleJobsTests
{
    private readonly PortalHost Portal;

    public ApplicationConsoleJobsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    // GET answers are cached for 10 s by address, so each GET asks a new one.
    private Task<string> Get(string Path) => Portal.Get(Path);

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task ApplicationParameterIsSavedListedWithItsEditLinkAndDeleted()
    {
        Assert.Contains("SaveWasSuccessful", await Post("/admin/application/parameter/save/", ("ApplicationParameterId", ""), ("ProgramId", "1"),
            ("ParameterCode", Guid.NewGuid().ToString()), ("ParameterType", "String"), ("ParameterName", "ShopColor"), ("ParameterValue", "blue")));
        string Id = Portal.Scalar("select ApplicationParameterId from ApplicationParameters where ParameterName='ShopColor' and Deleted=0").ToString();
        // The grid's head shows the columns' titles, each row its own buttons.
        string List = await Get("/admin/application/parameter/");
        Assert.Contains("<span>Name</span>", List);
        Assert.Contains("/admin/Application/parameter/edit/?ApplicationParameterId=" + Id + "\"", List);
        Assert.Contains("value=\"ShopColor\"", await Get("/admin/Application/parameter/edit/?ApplicationParameterId=" + Id));
        Assert.Contains("ShowPage", await Post("/admin/Application/parameter/delete/", ("Confirm", "true"), ("ApplicationParameterId", Id)));
        // A code that is no GUID is refused by the database.
        Assert.Contains("ShowNotice('error'", await Post("/admin/application/parameter/save/", ("ApplicationParameterId", ""), ("ProgramId", "1"), ("ParameterCode", "abc"),
            ("ParameterType", "String"), ("ParameterName", "Bad"), ("ParameterValue", "x")));
        Assert.Equal(0, Convert.ToInt32(Portal.Scalar("select count(*) from ApplicationParameters where ParameterName='Bad'")));
    }

    [Fact]
    public async Task ApplicationDetailBeginAndPolicyPagesDoTheirWork()
    {
        // The detail form carries the application's id, which its save requires.
        string Form = await Get("/admin/application/detail/edit/");
        Assert.Contains("data-name=\"ApplicationId\" value=\"" + Application.ApplicationInfo.ApplicationId + "\"", Form);
        Assert.Contains("SuccessSave", await Post("/admin/application/detail/save/", ("ApplicationId", Application.ApplicationInfo.ApplicationId.ToString()),
            ("ApplicationCode", Application.ApplicationCode), ("ApplicationName", Application.ApplicationName), ("ApplicationTitle", Application.ApplicationTitle),
            ("ApplicationVersion", "1.00.00"), ("ApplicationSlogon", "Sell more")));
        Assert.Contains("ErrorNotEnoughParam", await Post("/admin/application/detail/save/", ("ApplicationId", ""), ("ApplicationCode", Application.ApplicationCode)));
        Assert.Equal("Sell more", Portal.Scalar("select ApplicationSlogon from Application"));
        // The running application takes the new record and keeps its classes and roles.
        Assert.Equal("Sell more", Application.ApplicationSlogon);
        Assert.True(Application.ApplicationInfo.Roles.Count > 0);
        // The begin form's language list posts the language's name, which its save looks up.
        string Language = "";
        foreach (Language Item in Application.Languages) { Language = Item.LanguageName; break; }
        Assert.Contains("value=\"" + Language + "\"", await Get("/admin/application/begin/insert/"));
        Assert.Contains("DataSaved", await Post("/admin/application/begin/save/", ("BeginName", "Home"), ("BeginTitle", "Home"), ("BeginPage", "/"),
            ("Language", Language), ("LanguageActive", "true")));
        Assert.Contains("NoLanguageAvailable", await Post("/admin/application/begin/save/", ("BeginName", "Home"), ("Language", "NoSuchLanguage")));
        // With no permission defined the policy page says so.
        Assert.Contains("NoPolicyFound", await Get("/admin/application/policy/"));
    }

    [Fact]
    public async Task PlatformConsoleShowsSettingsRunsVerificationAndExportsTheModel()
    {
        // The application's setting forms post to the setting page (its save re-reads the settings).
        Assert.Contains("id=\"PlatformApplication\" class=\"sp-f-container\" name=\"PlatformApplication\" form-action=\"/admin/setting/\"", await Get("/admin/platform/application/"));
        // The plugins' verifications run after the database's models are checked.
        Assert.True(Application.Verifications.Count > 0);
        Assert.Contains("completed successfully", await Post("/admin/platform/verification/verify/"));
        Assert.Contains("/admin/platform/model/Export/?ModelName=ApplicationPoliciesInfo", await Get("/admin/platform/model/views/"));
        Assert.Contains("CREATE   VIEW [dbo].[ApplicationPoliciesInfo]", await Get("/admin/platform/model/export/?ModelName=ApplicationPoliciesInfo&ModelSchema=dbo&ModelType=View"));
        // Without a registration key the register page asks for one and calls nobody.
        Assert.Contains("Set RegKey", await Get("/admin/platform/register/"));
    }

    [Fact]
    public async Task PluginsAreListedAndOneIsDetachedAndAttachedAgain()
    {
        string Installed = await Get("/admin/plugin/installed/");
        foreach (string Name in new[] { "IranTax", "SmsZenmerio", "ShortLink", "SmartStudio", "Zenmerio", "BarCode", "Print", "RfidReader" })
            Assert.Contains("/reinstall/?PluginName=" + Name + "\"", Installed);
        Assert.Contains("Detach Print", await Post("/admin/plugin/uninstall/?PluginName=Print"));
        Assert.DoesNotContain("Print", Application.GetSetting("AppPlugins"));
        Assert.Contains("NotExists:Print", await Post("/admin/plugin/uninstall/?PluginName=Print"));
        Assert.Contains("Attach Print", await Post("/admin/plugin/Print/attach/"));
        Assert.EndsWith(",Print", Application.GetSetting("AppPlugins"));
    }
}
