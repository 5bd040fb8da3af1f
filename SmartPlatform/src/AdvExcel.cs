/*
 * Writes lists out as Excel downloads and reads uploaded spreadsheets back as rows. Add queues
 * named HTML tables in Sheets, and Create wraps them in one Office-flavoured HTML document
 * preceded by a UTF-8 byte order mark. When a web response exists, Create also sets that response
 * up as a file download. Open checks the file's first two bytes: a zip package goes to ReadXlsx,
 * and anything else is read as text by ReadHtml. Both readers return rows of strings, which Open
 * turns into AdvData rows keyed by the first row's texts; ColumnIndex keeps the cell positions in
 * sparse xlsx rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Excel;

/// <summary>
/// Excel files of lists. Add gathers sheets as HTML tables and Create sends them as an .xls
/// download (Excel opens an HTML workbook). Open reads the first sheet of an .xlsx (or an HTML
/// workbook such as Create's) into rows, the first row giving the column names.
/// </summary>
public class AdvExcel : Disposable
{
    /// <summary>
    /// Standard SpreadsheetML main and relationships namespaces; every element and r:id lookup in
    /// ReadXlsx must use them or nothing matches.
    /// </summary>
    private const string SheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    private const string RelationNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    /// <summary>
    /// Sheets keeps the order of the Add calls, and Create writes the sheets in that order;
    /// duplicate names are allowed.
    /// </summary>
    private readonly List<KeyValuePair<string, string>> Sheets = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// Most data rows Open reads; 0 reads them all.
    /// </summary>
    public int MaxDataCount { get; set; }

    /// <summary>
    /// A sheet named SheetName holding Table, the HTML of a table.
    /// </summary>
    public void Add(string SheetName, string Table)
    {
        // A null name or table is stored as an empty string, so Create can append without null
        // checks.
        Sheets.Add(new KeyValuePair<string, string>(SheetName ?? "", Table ?? ""));
    }

    /// <summary>
    /// Sends the sheets as the download FileName, with no page themes around them.
    /// </summary>
    public ActionResult Create(AdvUser User, RunOption RunOption, string FileName)
    {
        StringBuilder Book = new StringBuilder();
        Book.Append("<html xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns=\"http://www.w3.org/TR/REC-html40\">");
        Book.Append("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>");
        foreach (KeyValuePair<string, string> Sheet in Sheets)
        {
            // A heading with the sheet name is added only when there is more than one sheet and
            // the name is not empty, so a single sheet is written as the bare table. The name is
            // HTML-encoded, but the table text is appended as given.
            if (Sheets.Count > 1 && !string.IsNullOrEmpty(Sheet.Key))
            {
                Book.Append("<h3>" + WebUtility.HtmlEncode(Sheet.Key) + "</h3>");
            }
            Book.Append(Sheet.Value);
        }
        Book.Append("</body></html>");

        // The UTF-8 preamble (EF BB BF) goes in front of the HTML bytes, so the download begins
        // with a byte order mark that marks it as UTF-8 before the meta tag is read.
        ActionResult Result = new ActionResult(ResultType.Success, Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(Book.ToString())).ToArray());
        Result.ContentType = "application/vnd.ms-excel";
        // Without a page context, only the returned result carries the content type; no response
        // headers are set and the themes setting is left unchanged.
        if (RunOption?.Page?.Context != null)
        {
            RunOption.Page.ShowThemes = false;
            RunOption.Page.Context.Response.ContentType = Result.ContentType;
            // Path.GetFileName keeps only the last part of the path, so "C:\exports\list.xls" is
            // sent as "list.xls".
            RunOption.Page.Context.Response.Headers["content-disposition"] = "attachment;filename=\"" + Path.GetFileName(FileName) + "\"";
        }
        return Result;
    }

    /// <summary>
    /// The rows of the first sheet of the file at FileName. A file that cannot be read gives no
    /// rows and an Error result with the reason.
    /// </summary>
    public AdvData Open(AdvUser User, RunOption RunOption, string FileName)
    {
        AdvData Data = new AdvData();
        try
        {
            // The file is opened twice: once by IsZip to read two bytes, then by the chosen
            // reader. File.ReadAllText decodes the text by its byte order mark, and as UTF-8 when
            // there is none.
            List<List<string>> Rows = IsZip(FileName) ? ReadXlsx(FileName) : ReadHtml(File.ReadAllText(FileName));
            // A file with no rows still ends with Success and an empty table.
            if (Rows.Count > 0)
            {
                List<string> Columns = Rows[0];
                // Blank header cells are renamed in place with one-based numbers, so a blank third
                // header becomes "Column3".
                for (int Index = 0; Index < Columns.Count; Index++)
                {
                    if (string.IsNullOrWhiteSpace(Columns[Index]))
                    {
                        Columns[Index] = "Column" + (Index + 1).ToString();
                    }
                }
                for (int RowIndex = 1; RowIndex < Rows.Count; RowIndex++)
                {
                    // RowIndex counts data rows from 1, so with MaxDataCount 2, rows 1 and 2 are
                    // read and the loop stops at 3.
                    if (MaxDataCount > 0 && RowIndex > MaxDataCount)
                    {
                        break;
                    }
                    AdvDataRow Row = new AdvDataRow();
                    for (int Index = 0; Index < Columns.Count; Index++)
                    {
                        // Each row is fitted to the header: missing cells become "", and cells
                        // beyond the last header are dropped.
                        Row.Add(Columns[Index], Index < Rows[RowIndex].Count ? Rows[RowIndex][Index] : "");
                    }
                    Data.Table.Add(Row);
                }
            }
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception e)
        {
            // Any exception, such as a missing file, malformed XML or ReadXlsx's missing-sheet
            // error, becomes an Error result with code -1 and the exception message.
            Data.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return Data;
    }

    private static bool IsZip(string FileName)
    {
        using (FileStream Stream = File.OpenRead(FileName))
        {
            // Zip files begin with the bytes "PK", and the second byte is read only when the first
            // matches. An empty file gives -1 here and is read as HTML.
            return Stream.ReadByte() == 'P' && Stream.ReadByte() == 'K';
        }
    }

    private static List<List<string>> ReadXlsx(string FileName)
    {
        XNamespace Main = SheetNamespace;
        XNamespace Relation = RelationNamespace;
        List<List<string>> Rows = new List<List<string>>();
        using (ZipArchive Zip = ZipFile.OpenRead(FileName))
        {
            List<SharedString> Strings = new List<SharedString>();
            ZipArchiveEntry StringsEntry = Zip.GetEntry("xl/sharedStrings.xml");
            if (StringsEntry != null)
            {
                using (Stream Stream = StringsEntry.Open())
                {
                    // An si entry may hold several t runs, and they are joined so that one index
                    // gives the full text. Each entry's position in the list is the index that "s"
                    // cells refer to.
                    foreach (XElement Item in XDocument.Load(Stream).Root.Elements(Main + "si"))
                    {
                        Strings.Add(new SharedString { t = string.Concat(Item.Descendants(Main + "t").Select(x => x.Value)) });
                    }
                }
            }

            // Falls back to sheet1.xml when the workbook part or its relationships part is missing
            // or no target is found.
            string SheetPath = "xl/worksheets/sheet1.xml";
            ZipArchiveEntry BookEntry = Zip.GetEntry("xl/workbook.xml");
            ZipArchiveEntry LinksEntry = Zip.GetEntry("xl/_rels/workbook.xml.rels");
            if (BookEntry != null && LinksEntry != null)
            {
                string FirstId;
                using (Stream Stream = BookEntry.Open())
                {
                    // The first sheet element in workbook order is taken, and its r:id is looked
                    // up in the relationships to find the sheet's part name.
                    FirstId = XDocument.Load(Stream).Descendants(Main + "sheet").Select(x => (string)x.Attribute(Relation + "id")).FirstOrDefault();
                }
                using (Stream Stream = LinksEntry.Open())
                {
                    string Target = XDocument.Load(Stream).Root.Elements().Where(x => (string)x.Attribute("Id") == FirstId).Select(x => (string)x.Attribute("Target")).FirstOrDefault();
                    if (!string.IsNullOrEmpty(Target))
                    {
                        // Targets are relative to xl/ unless rooted. "worksheets/sheet2.xml"
                        // becomes "xl/worksheets/sheet2.xml", and "/xl/worksheets/sheet2.xml" just
                        // loses its leading slash.
                        SheetPath = Target.StartsWith("/") ? Target.TrimStart('/') : "xl/" + Target;
                    }
                }
            }

            // When no sheet part exists, the read stops with InvalidDataException, which Open
            // reports as an Error.
            ZipArchiveEntry SheetEntry = Zip.GetEntry(SheetPath) ?? throw new InvalidDataException("The workbook has no sheet");
            using (Stream Stream = SheetEntry.Open())
            {
                // Row elements are taken in document order and their r numbers are ignored, so
                // absent empty rows leave no gaps: sheet rows 1 and 3 become list rows 0 and 1.
                foreach (XElement RowElement in XDocument.Load(Stream).Descendants(Main + "row"))
                {
                    List<string> Row = new List<string>();
                    foreach (XElement Cell in RowElement.Elements(Main + "c"))
                    {
                        // Padding keeps cells at their columns when a row skips some. After A5,
                        // cell C5 has column 2 while Row.Count is 1, so one "" is added first. A
                        // cell whose column is already passed is appended at the end without
                        // padding.
                        int Column = ColumnIndex((string)Cell.Attribute("r"), Row.Count);
                        while (Row.Count < Column)
                        {
                            Row.Add("");
                        }
                        string Type = (string)Cell.Attribute("t");
                        string Value;
                        if (Type == "s")
                        {
                            // Shared-string cells hold an index into Strings; a value that is not
                            // a number, or an index past the end of the list, gives "".
                            Value = int.TryParse((string)Cell.Element(Main + "v"), out int StringIndex) && StringIndex < Strings.Count ? Strings[StringIndex].t ?? "" : "";
                        }
                        else if (Type == "inlineStr")
                        {
                            Value = string.Concat(Cell.Descendants(Main + "t").Select(x => x.Value));
                        }
                        else
                        {
                            // Other cells give their v text as stored, so numbers and dates come
                            // back unformatted (a date as its serial number), and a cell without v
                            // gives "".
                            Value = (string)Cell.Element(Main + "v") ?? "";
                        }
                        Row.Add(Value);
                    }
                    Rows.Add(Row);
                }
            }
        }
        return Rows;
    }

    /// <summary>
    /// Zero-based column of a cell reference such as "C7"; Next when there is none.
    /// </summary>
    private static int ColumnIndex(string Reference, int Next)
    {
        if (string.IsNullOrEmpty(Reference))
        {
            return Next;
        }
        // Leading letters are read in base 26 with A as 1: "AB12" gives 1*26+2 = 28, which is
        // returned as 27. A reference with no leading letter gives Next, the position right after
        // the last cell read.
        int Column = 0;
        foreach (char C in Reference)
        {
            if (!char.IsLetter(C))
            {
                break;
            }
            Column = Column * 26 + (char.ToUpperInvariant(C) - 'A' + 1);
        }
        return Column > 0 ? Column - 1 : Next;
    }

    private static List<List<string>> ReadHtml(string Html)
    {
        List<List<string>> Rows = new List<List<string>>();
        // Rows and cells are matched by non-greedy, case-insensitive patterns that span lines, so
        // each tr ends at its first </tr>, and td and th cells count alike.
        foreach (Match RowMatch in Regex.Matches(Html, @"<tr\b[^>]*>(.*?)</tr>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            List<string> Row = new List<string>();
            foreach (Match Cell in Regex.Matches(RowMatch.Groups[1].Value, @"<t[dh]\b[^>]*>(.*?)</t[dh]>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                // Inner tags are stripped, entities decoded and spaces trimmed, so "<b>A &amp;
                // B</b> " becomes "A & B".
                Row.Add(WebUtility.HtmlDecode(Regex.Replace(Cell.Groups[1].Value, "<[^>]+>", "")).Trim());
            }
            Rows.Add(Row);
        }
        return Rows;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // The sheets are cleared only on explicit disposal; the disposed flag then makes
                // later calls skip this step.
                Sheets.Clear();
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
