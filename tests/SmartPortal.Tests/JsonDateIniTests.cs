/*
 * Unit tests of the portal's text helpers that run in process, with no host. They cover JSON
 * parsing and writing, Persian dates, INI and dictionary text, nesting flat items into a tree, and
 * building client scripts. Each test feeds in fixed input and checks the values read and the text
 * written back.
 */
using System;
using Xunit;

namespace SmartPortal.Tests;

public class JsonTextTests
{
    [Fact]
    public void ParsedJsonIsWrittenBackUnchanged()
    {
        // The text holds escaped quotes, a number, a decimal, a boolean, a null, an array, a
        // nested object and an empty object, so writing it back tests every kind of value.
        const string Text = "{\"name\":\"Ali \\\"A\\\"\",\"age\":30,\"price\":12.5,\"ok\":true,\"none\":null,\"tags\":[\"a\",\"b\"],\"inner\":{\"x\":\"y\"},\"empty\":{}}";

        using JsonList List = JsonParser.Parser(Text, null, out ActionMessage Message);

        Assert.NotNull(List);
        Assert.Equal(ResultType.Success, Message.ResultType);
        Assert.Equal("Ali \"A\"", List["name"].ToString());
        // A dotted key reaches into a nested object.
        Assert.Equal("y", List["inner.x"].ToString());
        Assert.Equal("b", List["tags"].Items[1].ToString());
        // Writing the list back must give the exact input text, with the same order and escapes.
        Assert.Equal(Text, DetailCompiler.SaveToJson(List));
        Assert.Equal(Text, JsonParser.ParserJson(Text, null, out _).ToString());

        using DetailList Details = JsonParser.ToDetail(List);
        Assert.Equal("y", Details["inner.x"].ToString());
        // ToDetail keeps an array marked as DetailType.Array.
        Assert.Equal(DetailType.Array, Details["tags"].DetailType);
        Assert.Equal(Text, DetailCompiler.SaveToJson(Details));
    }

    [Fact]
    public void BrokenJsonGivesNullAndAMessage()
    {
        // The closing brace is missing, so parsing gives null and a failing message with a note.
        Assert.Null(JsonParser.Parser("{\"a\":1,", null, out ActionMessage Message));
        Assert.NotEqual(ResultType.Success, Message.ResultType);
        Assert.False(string.IsNullOrEmpty(Message.Note));
    }

    private class Part : Disposable
    {
        public string Code { get; set; } = "p";
    }

    /// <summary>
    /// Property values start filled in, so ToJson has a nested object, a quote and a number to
    /// write.
    /// </summary>
    private class Sample : Disposable
    {
        public Part Part { get; set; } = new Part();
        public string Name { get; set; } = "x'y";
        public int Count { get; set; } = 2;
        /// <summary>
        /// JsonIgnore keeps Secret out of both outputs.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string Secret { get; set; } = "hidden";
    }

    [Fact]
    public void ObjectsAreWrittenByTheirPropertiesAndQuotesAreEscaped()
    {
        using Json Document = new Sample().ToJson();

        Assert.Equal("{\"Part\":{\"Code\":\"p\"},\"Name\":\"x'y\",\"Count\":2}", Document.ToString());
        // With a single quote as the quote character, a quote inside a value is escaped with a
        // backslash, so x'y becomes x\'y.
        Assert.Equal("{'Part':{'Code':'p'},'Name':'x\\'y','Count':2}", DetailCompiler.SaveToJson(Document, DataType.Object, '\''));
    }
}

public class PersianDateTests
{
    [Fact]
    public void PersianDatesAreWrittenAndReadBack()
    {
        DateTime Nowruz = new DateTime(2024, 3, 20);

        // The year comes first and each part is zero-padded; with true, the time follows in
        // 24-hour form.
        Assert.Equal("1403/01/01", AdvDate.ToString(null, CalendarType.Persian, Nowruz, false));
        Assert.Equal("1403/01/01 08:30:00", AdvDate.ToString(null, CalendarType.Persian, Nowruz.AddHours(8.5), true));
        Assert.Equal(Nowruz, AdvDate.StringToDate(null, null, CalendarType.Persian, "1403/01/01", out ActionMessage Message));
        Assert.Equal(ResultType.Success, Message.ResultType);
        // Persian digits are read as well as Latin ones, and a time without seconds is accepted.
        Assert.Equal(Nowruz.AddHours(8.5), AdvDate.StringToDate(null, null, CalendarType.Persian, "۱۴۰۳/۰۱/۰۱ 08:30", out _));
        // The first Persian month has 31 days, so the last day of the month of its first day falls
        // 30 days later.
        Assert.Equal(new DateTime(2024, 4, 19), AdvDate.LastMonth(CalendarType.Persian, Nowruz));
    }

    [Fact]
    public void ImpossibleDatesAreRejected()
    {
        // Month 13 does not exist, so the answer is DateTime.MinValue with a failing message.
        Assert.Equal(DateTime.MinValue, AdvDate.StringToDate(null, null, CalendarType.Persian, "1403/13/01", out ActionMessage Message));
        Assert.NotEqual(ResultType.Success, Message.ResultType);
        // February has no 30th day, so TryParse refuses it in the Gregorian calendar too.
        Assert.False(AdvDate.TryParse(null, null, CalendarType.Gregorian, "2023/02/30", out _));
    }
}

public class IniTextTests
{
    [Fact]
    public void IniTextIsReadIntoNamedItemsAndWrittenBack()
    {
        // The text starts with a ';' comment, has spaces around '=', keys before any section, a
        // blank line, and Type repeated inside [Colors].
        const string Text = "; theme\r\nCaption = Blue Sky\r\nType=Admin\r\n\r\n[Colors]\r\nBack=#fff\r\nType=dark\r\n";

        using JsonList List = DetailCompiler.LoadFromText(Text);

        Assert.Equal("Blue Sky", List["Caption"].ToString());
        Assert.Equal("Admin", List["Type"].ToString());
        // Keys under a section are reached as Section.Key, so the second Type does not overwrite
        // the first.
        Assert.Equal("dark", List["Colors.Type"].ToString());
        // Writing back leaves out the comment, the blank line and the spaces around '='.
        Assert.Equal("Caption=Blue Sky\r\nType=Admin\r\n[Colors]\r\nBack=#fff\r\nType=dark\r\n", DetailCompiler.SaveToText(List));
        Assert.Null(DetailCompiler.LoadFromText(null));

        using Dictionary Words = DictionaryCompiler.LoadFromText(null, null, "Hello=سلام\r\nBye = خداحافظ\r\nHello=درود");
        // When a key repeats, the last value wins, but the key keeps its first place in the order.
        Assert.Equal("درود", Words["Hello"]);
        Assert.Equal("Hello=درود\r\nBye=خداحافظ\r\n", DictionaryCompiler.SaveToText(null, null, Words, "").ToString());
        Assert.Equal("{\"Hello\":\"درود\",\"Bye\":\"خداحافظ\"}", DictionaryCompiler.SaveToJson(Words));
    }

    [Fact]
    public void FlatItemsAreNestedUnderTheirParents()
    {
        using JsonList List = new JsonArray();
        List.Append("1", "Root");
        // _ParentId holds the key of the item's parent.
        List.Append("2", "Child").AddAttribute("_ParentId", "1");
        List.Append("3", "Grandchild").AddAttribute("_ParentId", "2");

        DetailCompiler.ToTree(List);

        // After ToTree, only the root is left at the top level, with the others nested beneath it.
        Assert.Equal(1, List.Count);
        Assert.Equal("Grandchild", List["1"].Items["2"].Items["3"].ToString());
    }
}

public class ClientScriptTests
{
    [Fact]
    public void ScriptsCallTheClientFunctionsWithEscapedArguments()
    {
        Assert.Equal("<script type='text/javascript'>ShowPage('/admin/message/','divMain');</script>", JavaScript.ShowPage("/admin/message/", JavaScript.SectionMain).ToString());
        Assert.Equal("<script type='text/javascript'>CloseDialog(-1);</script>", JavaScript.CloseDialog("-1").ToString());
        string Notice = JavaScript.ShowNotice(LogType.Error, "T", "it's </script>", "").ToString();
        Assert.StartsWith("<script type='text/javascript'>ShowNotice('error','T','it\\u0027s \\u003c/script\\u003e','');", Notice);
        // Splitting on </script> gives exactly two parts only when the tag appears once, at the
        // very end.
        Assert.Equal(2, Notice.Split("</script>").Length);
    }
}
