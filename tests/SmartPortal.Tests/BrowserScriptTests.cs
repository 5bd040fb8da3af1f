/*
 * Checks that the served browser script defines every name the server writes, and checks the pages
 * a browser gets. The first test gathers names from two sources: the Call("Name", ...) writes in
 * JavaScript.cs, and the calls inside every HtmlUltra markup variant. It then fetches platform.js
 * and lists each name the script lacks. The other tests compare a full login page with its inline
 * part and decode the captcha image.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

[Collection("Portal")]
public class BrowserScriptTests
{
    private readonly PortalHost Portal;

    public BrowserScriptTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private static string Source(string File, [CallerFilePath] string Here = "")
    {
        // CallerFilePath supplies this source file's own path. Two folders up from its folder is
        // the base that File is relative to, as in SmartPlatform/src/JavaScript.cs.
        return System.IO.File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here), "../..", File));
    }

    [Fact]
    public async Task ServedPlatformScriptDefinesEveryFunctionTheServerWrites()
    {
        // The answers' calls: JavaScript.cs writes each through Call("Name", ...).
        List<string> Answers = Regex.Matches(Source("SmartPlatform/src/JavaScript.cs"), "Call\\(\"(\\w+)\"").Select(M => M.Groups[1].Value).Distinct().ToList();
        Assert.Contains("ShowNotice", Answers);

        // The ultra attributes: what HtmlUltra writes for each model and each type that it names.
        var Verbs = new HashSet<string>();
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            // Every Ultra_Type named in HtmlUltra.cs is crossed with three models and two Close
            // values, so each type is drawn six ways. Any word followed by "(" in the output
            // counts as a verb.
            foreach (string Type in Regex.Matches(Source("SmartPlatform/src/SmartPlatform/HtmlUltra.cs"), "Ultra_Type\\.(\\w+)").Select(M => M.Groups[1].Value).Distinct())
                foreach (Ultra_Model Model in new[] { Ultra_Model.Ultra, Ultra_Model.Form, Ultra_Model.Send })
                    foreach (string Close in new[] { "all", "true" })
                    {
                        var Ultra = new HtmlUltra(Model, System.Enum.Parse<Ultra_Type>(Type), "divTarget", "", 0.7f, 0.7f) { Action = "/page/", Close = Close, isCompile = false };
                        foreach (Match Call in Regex.Matches(Ultra.Create(User, RunOption, new DrawOption(DrawType.Web), null, null, false), "(\\w+)\\("))
                            Verbs.Add(Call.Groups[1].Value);
                    }
        }
        Assert.Contains("load", Verbs);

        string Script = await new HttpClient().GetStringAsync(Portal.Url + "/javascript/platform.js");
        // Server calls must appear as "function Name(", while ultra verbs must appear lowercased
        // as an object key "name: " after whitespace, "{" or ",". Both kinds of miss are joined,
        // so one failure lists every absent name at once.
        var Missing = Answers.Where(Name => !Regex.IsMatch(Script, "function " + Name + "\\("))
            .Concat(Verbs.Where(Name => !Regex.IsMatch(Script, "[\\s{,]" + Name.ToLowerInvariant() + ": "))).ToList();
        Assert.Empty(Missing);
    }

    [Fact]
    public async Task APageTheBrowserOpensComesInTheThemeTemplateTheScriptsRequestsWithout()
    {
        using var Client = new HttpClient();
        string Page = await Client.GetStringAsync(Portal.Url + "/user/login/");
        Assert.Contains("<script src=\"/javascript/platform.js\"", Page);
        Assert.Contains("/themes/base/css/platform.css", Page);
        Assert.Contains("id=\"UserName\"", Page);
        // The _ActType=Inline post must answer with the same login form but without the <html
        // wrapper that the GET above returns.
        string Part = await (await Client.PostAsync(Portal.Url + "/user/login/?_ActType=Inline", null)).Content.ReadAsStringAsync();
        Assert.Contains("id=\"UserName\"", Part);
        Assert.DoesNotContain("<html", Part);
    }

    [Fact]
    public async Task LoginPageCaptchaImageIsDrawn()
    {
        // The address that the login form's captcha (AdvCaptcha.ShowCaptcha) gives its image.
        using var Client = new HttpClient();
        using HttpResponseMessage Image = await Client.GetAsync(Portal.Url + "/user/Captcha/?rand=1&type=num");
        Assert.Equal("image/jpeg", Image.Content.Headers.ContentType?.MediaType);
        // AdvCaptcha.Draw: 120 by 60 when the address names no size.
        using var Drawn = System.Drawing.Image.FromStream(await Image.Content.ReadAsStreamAsync());
        Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, Drawn.RawFormat.Guid);
        Assert.Equal((120, 60), (Drawn.Width, Drawn.Height));
    }
}
