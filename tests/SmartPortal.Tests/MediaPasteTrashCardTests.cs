/*
 * Checks three media and trash pages by posting to them and matching their drawn markup: the
 * Properties detail of a folder, the upload form and its save, and the trash list. Each test is a
 * single request, or two for the upload, checked only for the links and attributes it must
 * contain.
 */
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Through the pages: a folder's Properties and its paste, the Upload
/// form's Send, and the trash's cards.
/// </summary>
[Collection("Portal")]
public class MediaPasteTrashCardTests
{
    private readonly PortalHost Portal;

    public MediaPasteTrashCardTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AFoldersPropertiesShowItsDetailWhosePasteNamesThatFolder()
    {
        // As the folder's menu names its Properties: the folder's detail, not an error page.
        string Detail = await Post("/admin/media/Property/", ("Directory", "/Files/files/pastejob/"), ("FileName", "/files/pastejob/"));
        // Paste and create-folder take the FileName value, /files/pastejob/, as their Directory.
        // Copy, below, carries both the /Files-prefixed Directory and the FileName.
        Assert.Contains("load('/admin/media/Past/?Directory=/files/pastejob/'", Detail);
        Assert.Contains("load('/admin/media/createDirectory/?Directory=/files/pastejob/'", Detail);
        Assert.Contains("load('/admin/media/copy/?Directory=/Files/files/pastejob/&FileName=/files/pastejob/'", Detail);
    }

    [Fact]
    public async Task TheUploadFormsSendDrawsItsFoldersListAgain()
    {
        // The form posts to /save/ with the target folder in its query string, and the save answer
        // must then redraw that folder's list into divDirectory.
        Assert.Contains("action=\"/save/?Directory=/files/upjob/\"", await Post("/admin/media/upload/", ("Directory", "/files/upjob/")));
        Assert.Contains("ShowPage('/admin/media/refresh/?directory=/files/upjob/','divDirectory')",
            await Post("/admin/media/upload/save/?Directory=/files/upjob/", ("File", "/files/upjob/a.txt")));
    }

    [Fact]
    public async Task ATrashCardsLinkIsAnIconThatShowsItsCount()
    {
        // The UserMessages card's link has a numeric count as its title and an sp-icon image as
        // its content, not text.
        Assert.Matches("table=UserMessages','divMain',''\\)\\);\" title=\"\\d+\"><img [^>]*class=\"sp-icon\"", await Post("/admin/trash/"));
    }
}
