/*
 * Checks the media pages for theme folders through HTTP: an uploaded file appears in its theme
 * folder's listing, the folder's menu links to open it, and an opened theme file's Back link loads
 * its folder into divMain.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Through the pages: media in theme folders (under wwwroot), its upload, a
/// theme folder's menu and an opened theme file's Back.
/// </summary>
[Collection("Portal")]
public class ThemeFolderMediaTests
{
    private readonly PortalHost Portal;

    public ThemeFolderMediaTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AnUploadIntoAThemeFolderIsListedInIt()
    {
        using var Body = new ByteArrayContent(Encoding.UTF8.GetBytes("body{}"));
        using HttpResponseMessage Answer = await Portal.Client.PostAsync(Portal.Url + "/user/upload/?FileName=up.css&Directory=/themes/Program/Portal/css/", Body);
        // FileUrl is taken from the upload's JSON answer, and the listing is searched for that
        // returned name.
        string FileUrl = (await Answer.Content.ReadAsStringAsync()).Split("\"FileUrl\":\"")[1].Split('"')[0];
        try
        {
            // The listing address is /admin/media/ followed by the folder path.
            Assert.Contains(Path.GetFileName(FileUrl), await Post("/admin/media/themes/Program/Portal/css/"));
        }
        finally
        {
            // Removes the Program theme folder both under wwwroot and under the root, whichever
            // ones exist.
            foreach (string Folder in new[] { Path.Combine(Portal.Root, "wwwroot", "themes", "Program"), Path.Combine(Portal.Root, "themes", "Program") })
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }

    [Fact]
    public async Task AThemeFoldersMenuOpensTheFolder()
    {
        // The open link keeps Directory in the case it was sent, while FileName comes in lower
        // case.
        Assert.Contains("/admin/media/open/?Directory=/Themes/default/color/&FileName=/themes/default/color/",
            await Post("/admin/media/popup/", ("Directory", "/Themes/default/color/")));
    }

    [Fact]
    public async Task AnOpenedThemeFilesBackShowsItsFolder()
    {
        // Opening a file under /wwwroot/themes/ gives a Back link to its /themes/ folder without
        // the wwwroot part, loaded into divMain.
        Assert.Contains("click(load('/admin/media/?Directory=/themes/default/color/','divMain',''));",
            await Post("/admin/media/open/", ("FileName", "/wwwroot/themes/default/color/blue.css")));
    }
}
