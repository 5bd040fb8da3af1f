using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The BarCode help's Draw sends its fields under the names the service reads
/// and its answer, the image, goes to the help's ResultImage.
/// </summary>
[Collection("Portal")]
public class BarCodeDrawTests
{
    private readonly PortalHost Portal;

    public BarCodeDrawTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task DrawSendsTheHelpFormsFieldsAndGetsTheImageOfItsHeightOrWithNoDataTheForm()
    {
        string Help = await Portal.Post("/platform/barcode/help/", true, null, new (string, string)[0]);
        string Form = Regex.Match(Help, "<form .*?</form>").Value;
        // Draw sends its form to the form's action, its answer to ResultImage (a picture, which
        // the page script fills with an image answer).
        Assert.Contains("form-action=\"/platform/barcode/\"", Form);
        Assert.Matches("<button id=\"Draw\"[^>]* type=\"submit\" action=\"/\"[^>]* ultra-target=\"ResultImage\"", Form);
        Assert.Contains("<picture id=\"ResultImage\"", Help);

        // Its fields as the page script sends them: each by its id, an empty select empty, a check
        // box without a value true or false.
        var Fields = Regex.Matches(Form, "<(input|select)[^>]*>").Select(Tag => (
            Name: Regex.Match(Tag.Value, " id=\"([^\"]*)\"").Groups[1].Value,
            Box: Tag.Value.Contains("type=\"checkbox\""))).ToList();
        Assert.Equal(new[] { "d", "h", "w", "fc", "bc", "il", "if", "align" }, Fields.Select(Field => Field.Name));
        var Filled = new Dictionary<string, string> { ["d"] = "5901234123457", ["h"] = "120" };

        using (HttpResponseMessage Answer = await Send(Fields.Select(Field => (Field.Name, Field.Box ? "false" : Filled.GetValueOrDefault(Field.Name, "")))))
        {
            Assert.Equal("image/png", Answer.Content.Headers.ContentType.MediaType);
            using var Image = System.Drawing.Image.FromStream(await Answer.Content.ReadAsStreamAsync());
            Assert.Equal((250, 120), (Image.Width, Image.Height));
        }

        // Empty Data: the service's own answer, the help form.
        using (HttpResponseMessage Answer = await Send(Fields.Select(Field => (Field.Name, Field.Box ? "false" : ""))))
        {
            Assert.Equal("text/html", Answer.Content.Headers.ContentType.MediaType);
            Assert.Contains("<button id=\"Draw\"", await Answer.Content.ReadAsStringAsync());
        }
    }

    private Task<HttpResponseMessage> Send(IEnumerable<(string Name, string Value)> Fields) =>
        Portal.Client.PostAsync(Portal.Url + "/platform/barcode/?_ActType=Inline",
            new FormUrlEncodedContent(Fields.Select(Field => new KeyValuePair<string, string>(Field.Name, Field.Value))));
}
