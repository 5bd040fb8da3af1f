/*
 * Parses delimited text into an AdvData table. ParseFile loads a file's text through
 * Application.Files and passes it to Parse. Parse skips IgnoreRow leading lines, then reads lines
 * until the first null or empty one and feeds each line to Tokenize. Tokenize splits a line on
 * Splitor and hands quoted runs to TokenizeQuote. The col buffer and row list are shared across
 * those calls, so a quoted field that runs past the end of a line resumes on the next line. The
 * first complete row supplies the column names, and each later row becomes an AdvDataRow keyed by
 * those names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
public class AdvCsv : Disposable
{
    /// <summary>
    /// Parse reads the first complete row as column names while this is true, then sets it to
    /// false.
    /// </summary>
    private bool IsHeader = true;
    /// <summary>
    /// Number of raw lines read and discarded before the header row; zero or a negative value skips
    /// nothing.
    /// </summary>
    public Int32 IgnoreRow;
    /// <summary>
    /// Field separator used by Tokenize; the quote character is always '"'.
    /// </summary>
    public Char Splitor = ',';
    public AdvCsv()
    {  }

    /// <summary>
    /// Read-only wrapper over one row's fields; the indexer returns Row[index] directly, so an
    /// index outside the array throws.
    /// </summary>
    public struct Record
    {
        public readonly String[] Row;

        public Record(String[] row)
        {
            Row = row;
        }

        public String this[Int32 index]
        {
            get { return Row[index]; }
        }
    }

    /// <summary>
    /// Parse runs only when OpenFile reports OK; otherwise the empty AdvData created up front is
    /// returned. Any exception is logged and stored in Result.SqlResult as an Error with code -1
    /// and the exception message.
    /// </summary>
    public AdvData ParseFile(AdvUser User, RunOption RunOption, String FileName)
    {
        AdvData Result = new ();
        try
        {
            ActionMessage Message;
            String F = Application.Files.OpenFile(User, RunOption, FileName, ActionCache.None, out Message).ToString();
            if (Message.ResultType == ResultType.OK)
            {
                StringReader r = new(F);
                Result = this.Parse(r);
            }
            if (Result != null) Result.SqlResult.ResultType = ResultType.OK;
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "Parser to Data", E.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, E.Message);
        }
        return Result;
    }
    public AdvData Parse(TextReader reader)
    {
        AdvData Result = new (-1);
        StringBuilder col = new StringBuilder();
        List<String> row = new();
        
        // The skipped lines are discarded as they are, without being tokenized.
        if (IgnoreRow > 0)
        {
            for (int i = 0; i < IgnoreRow; i++)
            {
                reader.ReadLine();
            }
        }
        JsonList List = new JsonArray();
        while (true)
        {
            String text = reader.ReadLine();
            // Parsing ends at the first blank line, so rows after it are never read, and any
            // quoted field still open at that point is dropped.
            if (String.IsNullOrEmpty(text))
            { 
                break;
            }

            // False means the line ended inside quotes; row and col are kept so the next line can
            // complete the field.
            if (this.Tokenize(text, col, row))
            {
                if (IsHeader)
                {
                    for(int i = 0; i < row.Count; i++)
                    {
                        String Name = row[i].Trim();
                        // A trimmed header name is kept only when Code.CheckName accepts it and
                        // List does not already hold it; otherwise the column is named Column{i},
                        // so a second "id" in column 1 becomes "Column1".
                        if (Code.CheckName(Name) && List[Name] == null)
                        {
                            List.Add(Name, "");
                        }
                        else
                        {
                            List.Add("Column" + i.ToString(),"");
                        }
                    }
                    IsHeader = false;
                }
                else
                {
                    AdvDataRow Row = new AdvDataRow();
                    for (int i = 0; i < row.Count; i++)
                    {
                        // Fields are matched to header names by position; a data row with more
                        // fields than the header names its extra fields Column{i}.
                        if(List != null && List[i] != null)
                        {
                            Row.Add(List[i].Name, row[i]);
                        }
                        else
                        {
                            Row.Add("Column" + i.ToString(), row[i]);
                        }                 
                    }
                    Result.Table.Add(Row);
                }
                // Cleared only after a complete row, so a row split across lines keeps the fields
                // from its earlier lines.
                row.Clear();
            }


        }
        return Result;
    }

    /// <summary>
    /// Splits one line into row and returns true when the row is complete. For example, a,"b""c",d
    /// gives a, b"c and d: the quote opens TokenizeQuote, the doubled quote becomes one '"', and
    /// the closing quote returns control here. Each field is trimmed, including quoted text.
    /// </summary>
    public Boolean Tokenize(String s, StringBuilder col, List<String> row)
    {
        Int32 i = 0;
        // A non-empty col on entry means the previous line stopped inside quotes, so parsing
        // starts in quote mode at index 0.
        if (col.Length > 0)
        {
            // append newline to col
            col.AppendLine();

            // if parser returned in the middle of reading a quote we
            // need to add newline to the data and continue parsing
            if (!this.TokenizeQuote(s, ref i, col, row))
                return false;
        }

        while (i < s.Length)
        {
            char ch = s[i];

            if (ch == this.Splitor)
            {
                // found next column
                row.Add(col.ToString().Trim());
                col.Length = 0;
                i += 1; // continue on next char
            }
            else if (ch == '"')
            {
                // found quote
                i += 1;
                if (!this.TokenizeQuote(s, ref i, col, row))
                    return false;
            }
            else
            {
                col.Append(ch); // add char to col
                i += 1; // continue on next char
            }
        }

        // add last col
        if (col.Length > 0)
        {
            // A trailing separator leaves col empty, so "a," gives one field, while "a,,b" gives
            // three fields with an empty middle one.
            row.Add(col.ToString().Trim());
            col.Length = 0;
        }

        return true;
    }
    /// <summary>
    /// Consumes characters from i up to and including the closing quote, writing each doubled quote
    /// as a single one. It returns false with i equal to s.Length when no closing quote appears,
    /// leaving the partial text in col.
    /// </summary>
    public  Boolean TokenizeQuote(String s, ref Int32 i, StringBuilder col, List<string> row)
    {
        while (i < s.Length)
        {
            Char ch = s[i];
            if (ch == '"')
            {
                // look ahead to see if it's double quoted
                if (i + 1 < s.Length && s[i + 1] == '"')
                {
                    // DOUBLE
                    col.Append('"');
                    // The two steps skip both characters of the doubled quote.
                    i = i + 1;
                    i = i + 1;
                }
                else
                {
                    // found ending quote
                    i += 1;
                    return true;
                }
            }
            else
            {
                col.Append(ch);
                i += 1;
            }
        }

        return false;
    }

    /// <summary>
    /// Only marks the instance disposed before the base call; it holds nothing of its own to
    /// release.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
