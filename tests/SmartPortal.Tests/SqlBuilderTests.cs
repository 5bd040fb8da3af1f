/*
 * Tests the SQL helpers with no database involved. AdvSql collects conditions and fields, then
 * produces select, update and delete text in which every appended value becomes a numbered
 * parameter (@p0, @p1, …) kept in its SqlOption. SqlParser cuts a statement into its top, select
 * list, from part and order by, and ScriptSplitter yields the batches between GO lines. A second
 * class checks Language word lookup, keyboard mapping, Sync results and AdvExcel reading a
 * workbook built on disk.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SmartFramework.Engine.FuncHelps;
using SmartFramework.Engine.SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// AdvSql builds SQL with every value as a parameter of its SqlOption; SqlParser splits a SELECT
/// for paging; ScriptSplitter splits scripts at GO.
/// </summary>
public class SqlBuilderTests
{
    [Fact]
    public void AppendedValuesGoAsParametersNotIntoTheText()
    {
        using AdvSql Sql = new AdvSql(SqlSource.Platform, "Users");
        // The fourth argument is the operator; this value becomes @p0 because it is appended
        // first.
        Sql.Append("UserId", 5, FieldType.Integer, "=");
        // This value holds a quote and SQL text, and it must appear only in the parameter list,
        // never in the command text.
        Sql.Append("UserName", "O'Brien'; drop table Users --", FieldType.nvarchar);
        // OrderBy is added after the where part.
        Sql.OrderBy = "UserName";

        string Text = Sql.Create();

        // Each condition is wrapped in parentheses and joined with "and", and parameters are
        // numbered in the order they were appended.
        Assert.Equal("select * from Users where (UserId = @p0) and (UserName = @p1) order by UserName", Text);
        Assert.DoesNotContain("O'Brien", Text);
        // The parameter map keeps each raw value with its own type, here the int 5.
        Assert.Equal(5, Sql.SqlOption.Parameters["@p0"]);
        Assert.Equal("O'Brien'; drop table Users --", Sql.SqlOption.Parameters["@p1"]);
    }

    [Fact]
    public void ParametersReachTheCommand()
    {
        using AdvSql Sql = new AdvSql("Settings");
        // Even with no FieldType given, the value still becomes a parameter.
        Sql.Append("SettingName", "Theme");
        Sql.Append("Deleted", false, FieldType.Boolean);
        // A null value is written as "is null" and takes no parameter, which is why the count
        // below is 2 and the numbering stays @p0, @p1.
        Sql.Append("Note", null);

        using var Command = new Microsoft.Data.SqlClient.SqlCommand(Sql.Create());
        // SetParameters copies the SqlOption's parameters onto the command.
        Sql.SqlOption.SetParameters(Command);

        Assert.Equal("select * from Settings where (SettingName = @p0) and (Deleted = @p1) and (Note is null)", Command.CommandText);
        Assert.Equal(2, Command.Parameters.Count);
        Assert.Equal("Theme", Command.Parameters["@p0"].Value);
        // The Boolean goes in as false, not as 0.
        Assert.Equal(false, Command.Parameters["@p1"].Value);
    }

    [Fact]
    public void BracketedQueriesJoinWithoutALeadingWord()
    {
        using AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationSettings");
        // The opening bracket carries "and", the word that joins the whole group; the next query
        // has "" and so follows the bracket with no joining word.
        Sql.AppendQuery("(", "and");
        Sql.AppendQuery("(SettingName like '%a%')", "");
        // Inside the group, "or" joins this query to the previous one.
        Sql.AppendQuery("(SettingValue like '%a%')", "or");
        // Closes the group; the Append that follows joins it with "and".
        Sql.AppendQuery(")");
        Sql.Append("Deleted", false, FieldType.Boolean);

        // Traced: "(" + "(SettingName…)" + " or (SettingValue…)" + ")" and then " and (Deleted =
        // @p0)". The bracket queries take no parameters, so Deleted is still @p0.
        Assert.Equal("select * from ApplicationSettings where ((SettingName like '%a%') or (SettingValue like '%a%')) and (Deleted = @p0)", Sql.Create());
    }

    [Fact]
    public void UpdateAndDeleteKeepTheConditions()
    {
        using AdvSql Sql = new AdvSql(SqlSource.Platform, "BusinessPrograms");
        // The condition takes @p0, so the set fields added afterwards become @p1 and @p2.
        Sql.Append("BusinessId", 7, FieldType.AutoInc, "=");
        // AddField adds to an update's set list, not to the where part.
        Sql.AddField("ProgramDataType", "SQL", FieldType.varchar);
        Sql.AddField("ProgramDataVersion", "16", FieldType.varchar);

        // The condition keeps its lower number even though the text puts set before where.
        Assert.Equal("update BusinessPrograms set ProgramDataType=@p1,ProgramDataVersion=@p2 where (BusinessId = @p0)", Sql.CreateUpdate());
        // Delete reuses the same where part and ignores the fields.
        Assert.Equal("delete from BusinessPrograms where (BusinessId = @p0)", Sql.CreateDelete());
        // Parameters from conditions and from fields all live in the one SqlOption.
        Assert.Equal("16", Sql.SqlOption.Parameters["@p2"]);
    }

    [Fact]
    public void ParserSplitsASelectForPaging()
    {
        using SqlParser Parser = new SqlParser("select top 10 a, (select max(b) from U order by b) m from T where (x = @p0) order by a desc");

        // The bracketed subquery has its own from and order by, so the assertions show that only
        // top-level keywords split the statement.
        Assert.Equal(SqlCode.Select, Parser.SqlCode);
        // TopQuery holds "top 10" without the select keyword.
        Assert.Equal("top 10", Parser.TopQuery);
        Assert.Equal("a, (select max(b) from U order by b) m", Parser.SelectTag);
        // FormTag runs from the top-level from up to the order by, including the where part.
        Assert.Equal("from T where (x = @p0)", Parser.FormTag);
        Assert.Equal("order by a desc", Parser.OrderBy);
    }

    [Fact]
    public void ParserLeavesOtherStatementsUnpaged()
    {
        // The from and order by inside the quoted literal must not split the statement.
        using (SqlParser Parser = new SqlParser("select a from T where b = 'from x order by y'"))
        {
            Assert.Equal(SqlCode.Select, Parser.SqlCode);
            // With no top, TopQuery is "" rather than null.
            Assert.Equal("", Parser.TopQuery);
            Assert.Equal("from T where b = 'from x order by y'", Parser.FormTag);
            Assert.Equal("", Parser.OrderBy);
        }
        // A union can't be paged as a single select, so it counts as Complex.
        Assert.Equal(SqlCode.Complex, new SqlParser("select a from T union select a from U").SqlCode);
        // A second statement after ";" also makes the text Complex.
        Assert.Equal(SqlCode.Complex, new SqlParser("select 1; delete from T").SqlCode);
        Assert.Equal(SqlCode.StoreProcedure, new SqlParser("exec SpSelectUsers @UserId=1").SqlCode);
        // Text that is only whitespace gives None.
        Assert.Equal(SqlCode.None, new SqlParser("  ").SqlCode);
    }

    [Fact]
    public void ScriptsSplitAtGoLinesOnly()
    {
        // The script uses CRLF line endings. A GO inside the block comment and one inside the
        // string literal must not split it, while the lower-case "  go  " with spaces and the
        // final GO both do split. The batch left empty between those last two is dropped.
        string Script = "create table A (x int)\r\nGO\r\n/* a comment\r\nGO\r\n*/\r\ncreate procedure P as select 'a\r\nGO\r\nb' as x\r\n  go  \r\n\r\nGO\r\n";

        // ScriptSplitter is enumerable, and ToArray runs it to the end.
        string[] Batches = new ScriptSplitter(Script).ToArray();

        // Only two batches come back, because the blank batch between the last two GO lines yields
        // nothing.
        Assert.Equal(2, Batches.Length);
        Assert.Equal("create table A (x int)", Batches[0]);
        // Line endings come out as \n, and the GO inside the comment stays part of the batch.
        Assert.StartsWith("/* a comment\nGO\n*/\ncreate procedure P", Batches[1]);
        // The batch ends at the text before the "go" line, with the quoted GO kept inside it.
        Assert.EndsWith("select 'a\nGO\nb' as x", Batches[1]);
    }
}

/// <summary>
/// Other classes of the platform: word lookup, comparison results, the first sheet of a workbook.
/// </summary>
public class PlatformPartsTests
{
    [Fact]
    public void LanguageTranslatesKnownWordsAndKeepsOthers()
    {
        using Language Persian = new Language(41, "Persian", "فارسی", "fa", true, CalendarType.PersianSolar);
        // Words maps a word to its translation.
        Persian.Words.Add("Save", "ذخیره");

        // Lookup ignores case, so "save" finds the "Save" entry.
        Assert.Equal("ذخیره", Persian.GetString("save"));
        // A word with no entry comes back unchanged.
        Assert.Equal("Cancel", Persian.GetString("Cancel"));
        // A null word gives "" rather than null.
        Assert.Equal("", Persian.GetString(null));
    }

    [Fact]
    public void KeysTypedOnAnotherLayoutGiveTheEnglishKeyAtTheSamePlace()
    {
        using Language Persian = new Language(41, "Persian", "فارسی", "fa", true, CalendarType.PersianSolar);
        using Language Arabic = new Language(1, "Arabic", "العربية", "ar", true, CalendarType.Gregorian);
        using Language English = new Language(9, "English", "English", "en", false, CalendarType.Standard);

        // ToEnglish maps each character to the English key at the same place on that language's
        // layout; digits come back as Latin digits.
        Assert.Equal("1", LanguageKeyboards.ToEnglish(Persian, "۱"));
        Assert.Equal("0", LanguageKeyboards.ToEnglish(Arabic, "٠"));
        Assert.Equal("a", LanguageKeyboards.ToEnglish(Persian, "ش"));
        // A key that types two characters maps back to a single English key.
        Assert.Equal("b", LanguageKeyboards.ToEnglish(Arabic, "لا"));
        Assert.Equal("?", LanguageKeyboards.ToEnglish(Persian, "؟"));
        // English has no other layout to map from, so the input comes back as it was.
        Assert.Equal("ش", LanguageKeyboards.ToEnglish(English, "ش"));
        // A character that is already Latin is kept.
        Assert.Equal("x", LanguageKeyboards.ToEnglish(Persian, "x"));
        // An id with no layout gives null.
        Assert.Null(LanguageKeyboards.GetById(25));
    }

    [Fact]
    public void SyncsTellWhetherAnythingDiffers()
    {
        using Syncs Same = new Syncs();
        // An Equal status means there is no difference.
        Same.Add(new Sync("ProgramCode", SyncType.Equal, SyncStatus.Equal));
        using Syncs Changed = new Syncs();
        Changed.Add(new Sync("ProgramName", SyncType.Change, SyncStatus.NotEqual));
        using SyncResult Result = new SyncResult();
        // SyncResult keeps each Syncs under a name.
        Result.Add("Release", Same);
        Result.Add("DataBase", Changed);

        // Check is true only when some Sync in the list differs.
        Assert.False(Same.Check());
        Assert.True(Changed.Check());
        // Lookup by name ignores case and returns the same instance that was added.
        Assert.Same(Changed, Result["database"]);
        // A name that was never added gives null.
        Assert.Null(Result["Content"]);
    }

    [Fact]
    public void ExcelOpenReadsTheFirstSheetWithHeaderNames()
    {
        // A unique temp path, so parallel runs don't collide; the finally below deletes it.
        string File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
        try
        {
            // Builds a minimal xlsx by hand: a workbook listing one sheet, its relationship file,
            // the shared strings and the sheet itself.
            using (ZipArchive Zip = ZipFile.Open(File, ZipArchiveMode.Create))
            {
                Write(Zip, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Users\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                // The sheet is found through the relationship id rId1, which points at
                // worksheets/data.xml rather than a fixed file name.
                Write(Zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"worksheet\" Target=\"worksheets/data.xml\"/></Relationships>");
                // Shared string 0 is Name and 1 is Age; string 2 is split across two runs that
                // read as "Ali".
                Write(Zip, "xl/sharedStrings.xml", "<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><si><t>Name</t></si><si><t>Age</t></si><si><r><t>Al</t></r><r><t>i</t></r></si></sst>");
                // Row 1 holds the headers. Row 2 holds Ali and 30, row 3 has no A cell and 41 in
                // B, and row 4 has only an inline string in A.
                Write(Zip, "xl/worksheets/data.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
                    + "<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c></row>"
                    + "<row r=\"2\"><c r=\"A2\" t=\"s\"><v>2</v></c><c r=\"B2\"><v>30</v></c></row>"
                    + "<row r=\"3\"><c r=\"B3\"><v>41</v></c></row>"
                    + "<row r=\"4\"><c r=\"A4\" t=\"inlineStr\"><is><t>Sara</t></is></c></row>"
                    + "</sheetData></worksheet>");
            }

            using AdvExcel Excel = new AdvExcel();
            using AdvData Data = Excel.Open(null, null, File);

            // With the first two arguments null, Open reads the file named by the third.
            Assert.Equal(ResultType.Success, Data.SqlResult.ResultType);
            // Three data rows, because row 1 is taken as the header names.
            Assert.Equal(3, Data.Table.Count);
            Assert.True(Data.Read());
            // The t="s" cell is read through the shared string table, with its runs joined.
            Assert.Equal("Ali", Data["Name"].ToString());
            // An untyped cell with value 30 reads as the text "30".
            Assert.Equal("30", Data["Age"].ToString());
            Assert.True(Data.Read());
            // A missing cell reads as "".
            Assert.Equal("", Data["Name"].ToString());
            Assert.Equal("41", Data["Age"].ToString());

            using AdvExcel Capped = new AdvExcel { MaxDataCount = 1 };
            using AdvData First = Capped.Open(null, null, File);
            // MaxDataCount caps the rows read, here to 1.
            Assert.Equal(1, First.Table.Count);
        }
        finally
        {
            // Runs even when an assertion fails, so the temp file never stays behind.
            System.IO.File.Delete(File);
        }
    }

    /// <summary>
    /// Adds one zip entry named by its path inside the package. The stream is disposed when the
    /// method ends, which closes the entry before the next one is created.
    /// </summary>
    private static void Write(ZipArchive Zip, string Name, string Text)
    {
        using Stream Stream = Zip.CreateEntry(Name).Open();
        byte[] Bytes = Encoding.UTF8.GetBytes(Text);
        Stream.Write(Bytes, 0, Bytes.Length);
    }
}
