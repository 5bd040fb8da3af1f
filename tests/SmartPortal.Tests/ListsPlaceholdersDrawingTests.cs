using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Item kinds drawn as the pages mean them: lists of items, the media
/// manager's rows and file properties, an HTML box, list options named by the pages' columns, a tab
/// that loads its page's own address, placeholders of rows that are not there, date columns' heads.
/// </summary>
[Collection("Portal")]
public class ListsPlaceholdersDrawingTests
{
    private readonly PortalHost Portal;

    public ListsPlaceholdersDrawingTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task ListsOfItemsDrawTheirItemsEachWithItsAction()
    {
        // The media manager's button bar: icon links titled by their names, Refresh into its panel.
        string Media = await Post("/admin/media/");
        Assert.DoesNotContain("<select id=\"Buttons\"", Media);
        Assert.Matches("click\\(load\\('/admin/media/refresh/\\?Directory=[^']*','divDirectory',''\\)\\);", Media);
        Assert.Matches("<a [^>]*href=\"/admin/media/upload/[^>]*><img [^>]*alt=\"Upload\"", Media);
        // The barcode help's buttons.
        Assert.Contains("click(load('/platform/barcode2d/help/','divMain',''));", await Post("/admin/barcode/help/"));
    }

    [Fact]
    public async Task MediaRowsPropertiesAndHtmlBoxesDrawAsTheElementTheyName()
    {
        Directory.CreateDirectory(Path.Combine(Portal.Root, "files"));
        File.WriteAllText(Path.Combine(Portal.Root, "files", "drawing-info.txt"), "info");
        // The folder and file rows are the directory's tiles, a file's tile opens its detail.
        Assert.Contains("click(quick('/admin/media/detail/?fileName=/files/drawing-info.txt',0.3,));", await Post("/admin/media//Files//files/"));
        // A file's properties are a property sheet of its rows.
        Assert.Matches("<property id=\"Property\".*sp-property-label[^>]*>Name<.*sp-property-value[^>]*>drawing-info.txt<", await Post("/admin/media/info/", ("FileName", "/files/drawing-info.txt")));
        File.Delete(Path.Combine(Portal.Root, "files", "drawing-info.txt"));
        // The e-mail body is a text area the form sends.
        Assert.Contains("<textarea id=\"EmailText\"", await Post("/admin/email/insert/"));
    }

    [Fact]
    public async Task ListOptionsTakeTheValueAndTextColumnsThePagesName()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            ObjectTypeHandler.Initial(User, RunOption);
        string Page = Portal.Scalar("select ObjectTypeId from ObjectTypes where ObjectTypeName='Page'").ToString();
        Assert.Contains("value=\"" + Page + "\">Page</option>", await Post("/admin/object/type/", ("ObjectPlatform", "0")));
        Assert.Contains("value=\"/admin/report/\">platform.ShowReport</option>", await Post("/admin/report/"));
        // A setting page's options, again on the second showing; the programs' selects.
        for (int i = 0; i < 2; i++)
            Assert.Contains("value=\"reCaptcha\">reCaptcha</option>", await Post("/admin/security/option/"));
        Assert.Contains("value=\"1\">Portal</option>", await Post("/admin/studio/database/query/"));
        Assert.Contains("value=\"1\">Portal</option>", await Post("/admin/object/enter/"));
    }

    [Fact]
    public void ASelectsOptionsShowTheirStoredTitlesAsText()
    {
        // A title with a quote and a tag is shown as written; Persian letters stay as they are.
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Test", ActType.Run))
            Assert.Contains("<option value=\"1\">Tom&#39;s &lt;b&gt;شرکت&lt;/b&gt;</option>",
                ObjectCompiler.CreateSelectInput(User, RunOption, "select N'1' as V, N'Tom''s <b>شرکت</b>' as T", "V", "T", "Choice", "", false));
    }

    [Fact]
    public async Task AttributeValuesAndIconButtonsDrawWhole()
    {
        // An attribute value keeps its quotes; a theme with quotes and lines is in its editor's
        // field (a MultiLineTextBox: a text area) whole, beside its name's field that the save reads;
        // its Save answers in its message box (Alert).
        Assert.Contains("value=\"say &quot;hi&quot;\"", await Post("/admin/studio/function/insert/", ("FunctionTitle", "say \"hi\"")));
        string Folder = Path.Combine(Portal.Root, "wwwroot", "themes", "quoted");
        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "default.htm"), "<html><body class=\"q1\">\n&amp;</body></html>");
        string Edit = await Post("/admin/themes/edit/", ("Themes", "quoted"));
        Assert.Matches("<textarea [^>]*id=\"ThemesValue\"[^>]*><html><body class=\"q1\">\n&amp;amp;</body></html></textarea>", Edit);
        Assert.Contains("<input type=\"text\" id=\"Themes\"", Edit);
        Assert.Matches("id=\"Save\"[^>]*ultra-target=\"divSaveMessage\"", Edit);
        // A theme's own text area, in capitals, stays inside the field.
        File.WriteAllText(Path.Combine(Folder, "default.htm"), "<form><TEXTAREA name=\"q2\"></TEXTAREA></form>");
        Assert.Matches("id=\"ThemesValue\"[^>]*><form><TEXTAREA name=\"q2\">&lt;/TEXTAREA></form></textarea>", await Post("/admin/themes/edit/", ("Themes", "quoted")));
        Directory.Delete(Folder, true);
        // A grid's icon buttons show their titles, their icons answer.
        Assert.Contains("<img src=\"/themes/base/object/Edit.png\" alt=\"Edit\" class=\"sp-icon\"/>", await Post("/admin/setting/list/"));
    }

    [Fact]
    public async Task ATabLoadingItsPagesOwnAddressDrawsItOnce()
    {
        string Role = await Post("/admin/Role/");
        Assert.Single(Regex.Matches(Role, "id=\"divHeaderObjects\""));
    }

    [Fact]
    public async Task PlaceholdersOfRowsThatAreNotThereAreLeftOut()
    {
        // A section bound to no rows draws none (the blog's release notes), a grid column whose
        // field its rows lack is blank (the roles' value), the splash page's hooks fill its template.
        Assert.DoesNotContain("[ContentText]", await Post("/user/blog/"));
        Assert.DoesNotContain("[RoleValue]", await Post("/admin/application/role/"));
        Assert.DoesNotContain("[Header_Content]", await Portal.Get("/platform/splash/"));
        // The trash's row view shows the row and its buttons name it.
        await Post("/admin/message/save/", ("MessageTitle", "Trashed view"), ("MessageText", "Row text"));
        string Id = Portal.Scalar("select UserMessageId from UserMessages where MessageTitle='Trashed view'").ToString();
        Portal.Scalar("update UserMessages set Deleted=1 where UserMessageId=" + Id);
        string View = await Post("/admin/trash/view/", ("Table", "UserMessages"), ("BaseField", "UserMessageId"), ("UserMessageId", Id));
        Assert.Contains("<label class=\"sp-f-value\">Row text</label>", View);
        Assert.Contains("/admin/Trash/Restore/?IsPlatform=false&Table=UserMessages&BaseField=UserMessageId&UserMessageId=" + Id, View);
        Assert.Matches("data-name=\"messagetext\"[^>]*data-row=\"\\d+\">Row text<", await Post("/admin/trash/show/", ("table", "UserMessages")));
        Portal.Scalar("delete from UserMessages where UserMessageId=" + Id);
    }

    [Fact]
    public async Task DateColumnsHeadsShowTheirTitles()
    {
        Portal.Scalar("insert into logs.EmailLogs(BusinessId,EmailSender,EmailAddress,EmailTitle,SendDate,Deleted) values(1,'portal@localhost','head@example.org','Dated head',getdate(),0)");
        string Mails = await Post("/admin/email/search/");
        Portal.Scalar("delete from logs.EmailLogs where EmailTitle='Dated head'");
        Assert.DoesNotContain("ERROR:DATE:PARSER", Mails);
        Assert.Matches("data-name=\"SendDate\"[^>]*data-row=\"0\"><span>", Mails);
        // Date cells: the plugins' dates, a visit's date in its link column.
        Assert.Matches("data-name=\"PluginDate\"[^>]*data-row=\"1\">\\d{4}/\\d\\d/\\d\\d<", await Post("/admin/plugin/installed/"));
        Portal.Scalar("insert into WebLogs(WebLogTypeId,WebLogBrowerId,WebLogVersionId,WebLogLanguageId,LogDate,UrlHost,UrlReferrer,UserHostAddress,IsMobileDevice,IsCrawler,BusinessId) values(1,1,1,1,getdate(),'dated-host','','127.0.0.1',0,0," + Application.DefaultBusiness.BusinessId + ")");
        string Visits = await Post("/admin/weblog/detail/");
        Portal.Scalar("delete from WebLogs where UrlHost='dated-host'");
        Assert.Matches("data-name=\"LogDate\"[^>]*data-row=\"1\"><a [^>]*><span>[0-9/]+ [0-9:]+</span>", Visits);
    }
}
