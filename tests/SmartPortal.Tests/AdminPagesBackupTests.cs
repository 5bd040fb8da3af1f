/*
 * Drives the portal's admin pages through the shared PortalHost fixture and checks their HTML. A
 * GET by address must return the whole admin layout, while a POST of the same address returns only
 * the page's part. The backup test builds the create address from the insert form's action plus
 * the Backup button's action. It then points business 1 at a database, posts the create and counts
 * backup rows before and after, resetting the business in a finally block.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The portal's admin pages opened by their address come in the admin
/// template (parts when the page's script loads them), and the backup page's New backup posts to
/// the backup's create.
/// </summary>
[Collection("Portal")]
public class AdminPagesBackupTests
{
    /// <summary>
    /// Shared host for the "Portal" collection, injected by xUnit; it gives Get, Post and Scalar,
    /// which runs SQL and returns one value.
    /// </summary>
    private readonly PortalHost Portal;

    public AdminPagesBackupTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AnAdminPageOpenedByItsAddressComesInTheAdminTemplateAndAsItsPartInline()
    {
        foreach (string Page in new[] { "user", "setting", "business", "media", "trash", "backup", "access" })
        {
            string Whole = await Portal.Get("/admin/" + Page + "/");
            Assert.Contains("<script src=\"/javascript/platform.js\"></script>", Whole);
            Assert.Contains("<div id=\"divMain\">", Whole);
            // A POST of the same address returns the page's part alone, so the layout's script tag
            // must be missing from it.
            Assert.DoesNotContain("platform.js", await Post("/admin/" + Page + "/"));
        }
    }

    [Fact]
    public async Task TheObjectSearchFindsItsPageFileInTheAdminTheme()
    {
        // The search of the application's page reads Pages/PopupMenu.htm of its page's theme.
        Assert.Contains("<div class=\"sp-menu-items\">", await Post("/admin/application/search/", ("Text", "user")));
    }

    [Fact]
    public async Task AFileAnAdminPageSendsComesWithoutTheTemplate()
    {
        string Sample = await Portal.Get("/admin/user/import/sample/");
        Assert.Contains("urn:schemas-microsoft-com:office:excel", Sample);
        Assert.DoesNotContain("platform.js", Sample);
    }

    [Fact]
    public async Task NewBackupPostsToTheBackupsCreateAndMakesABackup()
    {
        string Insert = await Post("/admin/backup/insert/");
        // The button's action is relative to its form's address; its answer goes to the message box.
        string Form = Regex.Match(Insert, "<form [^>]*\\baction=\"([^\"]*)\"").Groups[1].Value;
        Match Button = Regex.Match(Insert, "<button id=\"Backup\"[^>]*\\baction=\"/([^\"]*)\"[^>]*ultra-target=\"divBackupMessage\"");
        Assert.True(Button.Success);
        // The button's group leaves out its leading slash, so a form action "/admin/backup/"
        // joined with a button action "create/" gives "/admin/backup/create/".
        Assert.Equal("/admin/backup/create/", Form + Button.Groups[1].Value);

        global::Business Running = Application.Businesses[1];
        (string, string)[] Business(string DataBase) => new[] { ("BusinessId", "1"), ("BusinessCode", Running.BusinessCode), ("BusinessName", Running.BusinessName),
            ("BusinessTitle", Running.BusinessTitle), ("LanguageId", Running.LanguageId.ToString()), ("BusinessDataBase", DataBase) };
        // Code, name, title and language are resent from the running business, so only
        // BusinessDataBase changes; the finally block posts it back as empty whatever the outcome.
        Assert.Contains("AddOperationWasSuccessful", await Post("/admin/business/save/", Business("database=Portal;")));
        try
        {
            int Before = Convert.ToInt32(Portal.Scalar("select count(*) from BusinessBackups where Deleted=0"));
            Assert.Contains("BackupSuccess", await Post(Form + Button.Groups[1].Value, ("IsFiles", "false"), ("IsDataBase", "false"), ("Name", ""), ("Comment", "")));
            Assert.Equal(Before + 1, Convert.ToInt32(Portal.Scalar("select count(*) from BusinessBackups where Deleted=0")));
        }
        finally
        {
            await Post("/admin/business/save/", Business(""));
        }
    }
}
