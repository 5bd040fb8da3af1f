/*
 * Calls the script functions directly, each with a fresh AdvUser and RunOption, and compares the
 * text of their results. Run appends each string argument unnamed and in order to a JSON array and
 * passes null for the row and the last list. Other tests go straight to the parameter parser, the
 * condition compiler, the math compiler and the two country option handlers.
 */
using System;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Rules of the platform's script functions (ShortFunction): each handler is called as the
/// script engine calls it, with its arguments as the items of a detail list.
/// </summary>
public class ShortFunctionTests
{
    private static string Run(Func<AdvUser, RunOption, JsonList, AdvDataRow, JsonList, FunctionResult> Function, params string[] Values)
    {
        using var User = new AdvUser();
        using var Option = new RunOption("Test", ActType.None);
        var Detail = new JsonArray();
        foreach (var Value in Values)
        {
            Detail.Append("", Value);
        }
        return Function(User, Option, Detail, null, null).ToString();
    }

    [Fact]
    public void ArrayFunctionsReadADelimitedString()
    {
        // Index 1 is zero-based, so a;b;c gives b. With no delimiter given, an index past the end
        // gives an empty string.
        Assert.Equal("b", Run(ShortFunction.ArrayGet, "a;b;c", "1", ";"));
        Assert.Equal("", Run(ShortFunction.ArrayGet, "a,b,c", "5"));
        // '' is an empty quoted string, so its length is 0.
        Assert.Equal("0", Run(ShortFunction.ArrayLength, "''"));
        Assert.Equal("3", Run(ShortFunction.ArrayLength, "a|b|c", "|"));
        // The match ignores case, so y finds Y at index 1; a missing item gives -1.
        Assert.Equal("1", Run(ShortFunction.ArrayIndexOf, "x|Y|z", "y", "|"));
        Assert.Equal("-1", Run(ShortFunction.ArrayIndexOf, "x|y", "w", "|"));
        Assert.Equal("c", Run(ShortFunction.LastArray, "a|b|c", "|"));
        // ArrayJoin inserts x at index 1, and an empty index appends it.
        Assert.Equal("a|x|b", Run(ShortFunction.ArrayJoin, "a|b", "x", "1", "|"));
        Assert.Equal("a|b|x", Run(ShortFunction.ArrayJoin, "a|b", "x", "", "|"));
        // Split returns the item at zero-based index 2.
        Assert.Equal("k3", Run(ShortFunction.Split, "k1-k2-k3", "-", "2"));
    }

    [Fact]
    public void WhileFunctionArgumentWithoutClosingQuoteEndsTheList()
    {
        // The parse runs on a task with a five-second limit, so an endless loop fails the test
        // instead of hanging it.
        var Parse = System.Threading.Tasks.Task.Run(() => UltraCompiler.ParserParam("\"abc"));
        Assert.True(Parse.Wait(5000));
        // The unclosed argument becomes Item0, with its quote shown as a single quote.
        Assert.Equal("'abc", Parse.Result["Item0"].ToString());
    }

    [Fact]
    public void ArithmeticFoldsEveryArgumentLeftToRight()
    {
        // Each operator folds from the left: 2*3*4 = 24, 10-3-2 = 5, 1+2+3 = 6.
        Assert.Equal("24", Run(ShortFunction.Multi, "2", "3", "4"));
        Assert.Equal("5", Run(ShortFunction.Minus, "10", "3", "2"));
        Assert.Equal("6", Run(ShortFunction.Added, "1", "2", "3"));
        Assert.Equal("3.5", Run(ShortFunction.Div, "7", "2"));
        Assert.Equal("1", Run(ShortFunction.Mod, "7", "3"));
        // Division by zero answers with a marker text instead of a number.
        Assert.Equal("ERROR:DIVIDE:ZERO", Run(ShortFunction.Div, "1", "0"));
    }

    [Fact]
    public void NumberConversionsFollowTheirHelp()
    {
        // The second argument is the digit count, padded with zeros after the sign: -42 with 4
        // gives -0042.
        Assert.Equal("007", Run(ShortFunction.Int, "7", "3"));
        Assert.Equal("-0042", Run(ShortFunction.Int, "-42", "4"));
        // Hex reads hexadecimal with or without the 0x prefix, so 0x1A is 26.
        Assert.Equal("255", Run(ShortFunction.Hex, "FF"));
        Assert.Equal("26", Run(ShortFunction.Hex, "0x1A"));
        Assert.Equal("FF", Run(ShortFunction.ToHex, "255"));
        Assert.Equal("1", Run(ShortFunction.ToBool, "true"));
        Assert.Equal("0", Run(ShortFunction.ToBool, "no"));
        // In compares the first argument with the rest and ignores case, so b matches B.
        Assert.Equal("true", Run(ShortFunction.In, "b", "a", "B", "c"));
        Assert.Equal("false", Run(ShortFunction.In, "d", "a", "b"));
    }

    [Fact]
    public void TextFunctionsEncodeAndDecode()
    {
        Assert.Equal("\\u00E9t\\u00E9", Run(ShortFunction.ToUnicode, "été"));
        Assert.Equal("été", Run(ShortFunction.Unicode, "\\u00E9t\\u00E9"));
        // Ultra drops the surrounding quotes and URL-encodes the rest, turning the comma into %2C.
        Assert.Equal("a%2Cb", Run(ShortFunction.Ultra, "'a,b'"));
        Assert.Equal("'", Run(ShortFunction.Unicode, "'"));
    }

    [Fact]
    public void ColorPercentRoundsToTheNearestEntry()
    {
        // 19.6 percent must pick the same color entry as 20.
        Assert.Equal(Run(ShortFunction.Color, "20", "percent"), Run(ShortFunction.Color, "19.6", "percent"));
    }

    [Fact]
    public void ConditionsChooseTheirArgument()
    {
        Assert.Equal("yes", Run(ShortFunction.If, "true", "yes", "no"));
        Assert.Equal("no", Run(ShortFunction.If, "false", "yes", "no"));
        // An empty condition selects the fourth argument.
        Assert.Equal("none", Run(ShortFunction.If, "''", "yes", "no", "none"));
        // And splits its condition at &, and Or splits at |; true&0 is false.
        Assert.Equal("a", Run(ShortFunction.And, "true&1", "a", "b"));
        Assert.Equal("b", Run(ShortFunction.And, "true&0", "a", "b"));
        Assert.Equal("a", Run(ShortFunction.Or, "false|1", "a", "b"));
        Assert.Equal("checked", Run(ShortFunction.Checked, "1"));
        Assert.Equal("", Run(ShortFunction.Checked, "0"));
        Assert.Equal("true", Run(ShortFunction.IsNull, "''"));
    }

    [Fact]
    public void TextCutsAndCountsFollowTheirHelp()
    {
        Assert.Equal("c-d", Run(ShortFunction.Right, "a/bb/c-d", "-", "/"));
        // With no closing ], the text comes back whole.
        Assert.Equal("ab[cd", Run(ShortFunction.SubString, "ab[cd", "[", "]"));
        Assert.Equal("2", Run(ShortFunction.StringCount, "abab", "ab"));
    }

    [Fact]
    public void MixedConditionsRunLeftToRight()
    {
        using var User = new AdvUser();
        using var Option = new RunOption("Test", ActType.None);
        // (true OR false) AND false, then (false AND true) OR true.
        Assert.False(SmartPlatform.ConditionCompiler.Parser(User, Option, "1=1[OR]1=2[AND]1=2", null, null));
        Assert.True(SmartPlatform.ConditionCompiler.Parser(User, Option, "1=2[AND]1=1[OR]1=1", null, null));
        Assert.True(SmartPlatform.ConditionCompiler.Parser(User, Option, "1=1[OR]1=2", null, null));
        Assert.False(SmartPlatform.ConditionCompiler.Parser(User, Option, "1=2[AND]1=1", null, null));
    }

    [Fact]
    public void DateFunctionsWorkInTheGivenCalendar()
    {
        Assert.Equal("2024-02-01", Run(ShortFunction.FirstMonth, "2024-02-17", "gregorian"));
        // 2024 is a leap year, so February ends on the 29th.
        Assert.Equal("2024-02-29", Run(ShortFunction.LastMonth, "2024-02-17", "gregorian"));
        Assert.Equal("2024-12-31", Run(ShortFunction.LastYear, "2024-05-05", "gregorian"));
        // Sixty days: 31 in January plus 29 in February.
        Assert.Equal("60", Run(ShortFunction.DateDiff, "2024-01-01", "2024-03-01"));
        Assert.Equal("2024-01-04", Run(ShortFunction.DateAdd, "day", "3", "2024-01-01"));
        Assert.Equal("2", Run(ShortFunction.DatePart, "month", "2024-02-17", "gregorian"));
        // In the Jalali calendar, 2024-03-20 falls in year 1403.
        Assert.Equal("1403", Run(ShortFunction.DatePart, "year", "2024-03-20", "jalali"));
        // Flooring by hour drops the minutes. A 15-minute step rounds 13:47 up to 14:00 with
        // CeilingDate and to the nearer 13:45 with RoundDate.
        Assert.Equal("2024-02-17 13:00:00", Run(ShortFunction.FloorDate, "2024-02-17 13:47:00", "hour"));
        Assert.Equal("2024-02-17 14:00:00", Run(ShortFunction.CeilingDate, "2024-02-17 13:47:00", "00:15:00"));
        Assert.Equal("2024-02-17 13:45:00", Run(ShortFunction.RoundDate, "2024-02-17 13:47:00", "00:15:00"));
    }

    [Fact]
    public void MathReadsANegativeOperandAsANumber()
    {
        using var User = new AdvUser();
        using var Option = new RunOption("Test", ActType.None);
        // A leading minus is read as a sign, so -2+3 is 1; inside brackets 1-3 gives -2, and times
        // 2 gives -4.
        Assert.Equal(1m, UltraCodeMath.Compile(User, Option, "-2+3", null, 0, null));
        Assert.Equal(-4m, UltraCodeMath.Compile(User, Option, "(1-3)*2", null, 0, null));
    }

    [Fact]
    public void SetCountryTakesTheCountryIdKeyWhereverItStands()
    {
        // Two countries are added to the global Application.Countries and are not removed after
        // the test.
        Application.Countries.Add(9901, "XA", "First");
        Application.Countries.Add(9902, "XB", "Second");
        using var User = new AdvUser();
        using var Option = new RunOption("Test", ActType.None);
        using var Detail = new Parameters();
        Detail.Add("Name", "9901");
        Detail.Add("CountryId", "9902");
        // The Name item also holds a valid id, 9901, so getting 9902 shows that the CountryId key
        // was chosen even though it is not the first item.
        ShortUserOption.GetBaseOption(User, Option, "setcountry", Detail, null, null);
        Assert.Equal(9902, User.Country.Id);
        var Short = new JsonArray();
        Short.Append("Name", "9901");
        Short.Append("CountryId", "9902");
        // Resets the country to 9901, so the second handler's result comes from that handler
        // alone.
        User.SetCountry(Application.Countries.GetById(9901));
        ShortCodeUser.GetBaseOption(User, Option, User, "setcountry", Short, null, null);
        Assert.Equal(9902, User.Country.Id);
    }
}
