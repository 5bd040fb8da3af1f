/*
 * Exercises the studio's script page through HTTP. A file is first uploaded to a files folder,
 * then the upload page copies it into wwwroot/javascript, where it is served at
 * /javascript/<name>, and the delete page removes scripts from there. Each test writes or uploads
 * its own file and removes it in finally, so the shared folder goes back to how it was. A third
 * test checks that paths outside the folder are refused with "false".
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Through the pages: the studio's JavaScript page lists, takes (upload) and
/// removes (delete) the scripts of /javascript/, the folder the browser gets them from (wwwroot).
/// </summary>
[Collection("Portal")]
public class StudioJavaScriptTests
{
    private readonly PortalHost Portal;

    public StudioJavaScriptTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task AnUploadedScriptIsListedWithItsAddressAndAnswersThere()
    {
        // The raw script bytes are the upload body, while the name and target folder travel in the
        // query string.
        using var Body = new ByteArrayContent(Encoding.UTF8.GetBytes("window.vcup=42;"));
        using HttpResponseMessage Answer = await Portal.Client.PostAsync(Portal.Url + "/user/upload/?FileName=vcup.js&Directory=/files/vcjs/", Body);
        // Pulls FileUrl out of the JSON answer by splitting on its key; the steps below use the
        // name that came back.
        string FileUrl = (await Answer.Content.ReadAsStringAsync()).Split("\"FileUrl\":\"")[1].Split('"')[0];
        // The address the script will have once it is taken into /javascript/.
        string Address = "/javascript/" + Path.GetFileName(FileUrl);
        try
        {
            // Confirm=1 together with the uploaded file's url takes it into the folder; the answer
            // is the text "true".
            Assert.Equal("true", await Post("/admin/studio/javascript/upload/", ("Confirm", "1"), ("FileName", FileUrl)));
            string Page = await Post("/admin/studio/javascript/");
            Assert.Contains(">" + Address + "</grid-cell>", Page);
            // The list also shows the langs subfolder.
            Assert.Contains(">/javascript/langs</grid-cell>", Page);
            Assert.Equal("window.vcup=42;", await Portal.Get(Address));
        }
        finally
        {
            // Removes both the copy in wwwroot/javascript and the upload folder.
            File.Delete(Path.Combine(Portal.Root, "wwwroot", "javascript", Path.GetFileName(FileUrl)));
            Directory.Delete(Path.Combine(Portal.Root, "files", "vcjs"), true);
        }
    }

    [Fact]
    public async Task ADeletedScriptLeavesTheListAndTheDisk()
    {
        string Script = Path.Combine(Portal.Root, "wwwroot", "javascript", "vcdel.js");
        File.WriteAllText(Script, "var vcdel;");
        try
        {
            // The delete names the script by its /javascript/ address, not by its disk path.
            Assert.Equal("true", await Post("/admin/studio/javascript/delete/", ("Confirm", "1"), ("FileName", "/javascript/vcdel.js")));
            Assert.False(File.Exists(Script));
            Assert.DoesNotContain("vcdel.js", await Post("/admin/studio/javascript/"));
        }
        finally
        {
            // File.Delete doesn't throw when the file is already gone, so this also holds after a
            // successful delete.
            File.Delete(Script);
        }
    }

    [Fact]
    public async Task AFileOutsideTheFolderIsNotTaken()
    {
        string Outside = Path.Combine(Portal.Root, "files", "vcout.js");
        File.WriteAllText(Outside, "var vcout;");
        try
        {
            // A file under /files/ is not in the script folder.
            Assert.Equal("false", await Post("/admin/studio/javascript/delete/", ("Confirm", "1"), ("FileName", "/files/vcout.js")));
            // A name that climbs out of its folder with ..\ is refused as well.
            Assert.Equal("false", await Post("/admin/studio/javascript/upload/", ("Confirm", "1"), ("FileName", "/files/vcjs/..\\vcout.js")));
            // Both refusals leave the file in place.
            Assert.True(File.Exists(Outside));
        }
        finally
        {
            File.Delete(Outside);
        }
    }
}
