/*
 * Each test builds its own folder under Portal.Root and posts to the media or themes pages. It
 * then checks the answer's load() and fileName links, or the files on disk. This covers a folder's
 * move, a folder's and a file's open, and the theme links end to end.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Through the pages: a folder's Move and Open, an opened file's Back, and
/// the themes page's Program links to the theme folders under wwwroot.
/// </summary>
[Collection("Portal")]
public class MediaMoveOpenThemesTests
{
    private readonly PortalHost Portal;

    public MediaMoveOpenThemesTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AFoldersMoveThenPastMovesTheFolder()
    {
        string Files = Path.Combine(Portal.Root, "files", "movejob");
        Directory.CreateDirectory(Path.Combine(Files, "from", "deep"));
        Directory.CreateDirectory(Path.Combine(Files, "to"));
        File.WriteAllText(Path.Combine(Files, "from", "deep", "b.txt"), "moved");
        // Moving a folder passes both its listing address under Files and its path ending in '/'.
        // The paste then lays the folder down as to/from with its contents and removes the source.
        await Post("/admin/media/move/", ("Directory", "/Files/files/movejob/from/"), ("FileName", "/files/movejob/from/"));
        await Post("/admin/media/Past/", ("Directory", "/files/movejob/to/"));
        Assert.Equal("moved", File.ReadAllText(Path.Combine(Files, "to", "from", "deep", "b.txt")));
        Assert.False(Directory.Exists(Path.Combine(Files, "from")));
    }

    [Fact]
    public async Task AFoldersOpenListsTheFolder()
    {
        Directory.CreateDirectory(Path.Combine(Portal.Root, "files", "openjob", "inner"));
        File.WriteAllText(Path.Combine(Portal.Root, "files", "openjob", "a.txt"), "a");
        string Page = await Post("/admin/media/open/", ("Directory", "/Files/files/openjob/"), ("FileName", "/files/openjob/"));
        // A subfolder shows as a tile that loads its own listing into divDirectory, while a file
        // shows as a link carrying its fileName.
        Assert.Contains("load('/admin/media/Files/files/openjob/inner/','divDirectory'", Page);
        Assert.Contains("fileName=/files/openjob/a.txt", Page);
    }

    [Fact]
    public async Task AnOpenedFilesBackShowsItsFolderInTheMediaPage()
    {
        Directory.CreateDirectory(Path.Combine(Portal.Root, "files", "backjob"));
        File.WriteAllText(Path.Combine(Portal.Root, "files", "backjob", "a.txt"), "a");
        // Opening a file gives a Back control that loads the media page for the file's folder, and
        // that page in turn lists the file.
        Assert.Contains("click(load('/admin/media/?Directory=/files/backjob/','divMain',''));",
            await Post("/admin/media/open/", ("FileName", "/files/backjob/a.txt")));
        Assert.Contains("fileName=/files/backjob/a.txt", await Post("/admin/media/?Directory=/files/backjob/"));
    }

    [Fact]
    public async Task TheThemesPagesProgramLinksListTheProgramsThemeFolder()
    {
        // The first Program theme link on the page is captured. For a link such as
        // /admin/media/themes/Program/Site/css/?&BackUrl=..., splitting on '/' gives "", admin,
        // media, themes, Program, Site, so index 5 is the theme's folder name.
        string Link = Regex.Match(await Post("/admin/themes/"), "href=\"(/admin/media/themes/Program/[^/\"]+/css/[^\"]*)\"").Groups[1].Value;
        Assert.Contains("/css/?&BackUrl=/admin/themes/", Link);
        string Css = Path.Combine(Portal.Root, "wwwroot", "themes", "Program", Link.Split('/')[5], "css");
        Directory.CreateDirectory(Css);
        try
        {
            // The css folder made from that name is where the link's listing looks, so a file
            // written there must appear in the answer.
            File.WriteAllText(Path.Combine(Css, "site.css"), "body{}");
            Assert.Contains("site.css", await Post(Link));
        }
        finally
        {
            // The whole Program folder under wwwroot/themes is removed, not only the css folder
            // made above.
            Directory.Delete(Path.Combine(Portal.Root, "wwwroot", "themes", "Program"), true);
        }
    }
}
