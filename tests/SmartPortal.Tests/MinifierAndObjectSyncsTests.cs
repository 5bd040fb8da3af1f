/*
 * Checks two shared helpers without any page request. Minifier.minify shrinks .js and .css text,
 * and it returns text with other extensions, or script it cannot parse, exactly as given.
 * ObjectSyncs finds a record by name through its indexer or by code through GetByCode, in both
 * cases ignoring letter case, and gives null when nothing matches.
 */
using SmartFramework.Sys.Common.Sync;
using Xunit;

namespace SmartPortal.Tests;

public class MinifierAndObjectSyncsTests
{
    [Fact]
    public void ScriptsAndStylesAreMinifiedOtherTextIsLeftAsIs()
    {
        string Js = Minifier.minify("function add(first, second) {\n    return first + second;\n}\n", ".js");
        Assert.DoesNotContain("\n", Js);
        Assert.True(Js.Length < 40);
        Assert.Equal("a{color:#f00}", Minifier.minify("a {\n  color : red;\n}\n", ".css"));
        Assert.Equal("plain  text\n", Minifier.minify("plain  text\n", ".txt"));
        // Text NUglify cannot parse is saved unchanged rather than broken.
        Assert.Equal("function (", Minifier.minify("function (", ".js"));
    }

    [Fact]
    public void ObjectSyncsFindsARecordByNameAndByCode()
    {
        using ObjectSyncs Syncs = new ObjectSyncs();
        Syncs.Add(new ObjectSync("Users", "C-1", "H1"));
        Syncs.Add(new ObjectSync("Orders", "C-2", "H2"));
        Assert.Equal("C-2", Syncs["orders"].ObjectCode);
        Assert.Equal("Users", Syncs.GetByCode("c-1").ObjectName);
        Assert.Null(Syncs["Missing"]);
        Assert.Null(Syncs.GetByCode("C-9"));
    }
}
