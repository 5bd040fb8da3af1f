/*
 * The whole script is split inside the constructor. Lines are scanned once, carrying comment and
 * quote state from line to line, and finished batches go into a list that ToArray and the
 * enumerator expose afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Splits a T-SQL script into the batches that run one by one: at each line that holds only the
/// batch separator GO (as SQL Server Management Studio and sqlcmd do). A GO inside a string, a
/// quoted name or a block comment does not split; empty batches are left out.
/// </summary>
public class ScriptSplitter : IEnumerable<string>
{
    /// <summary>
    /// Matches a line holding only GO in any case, with optional spaces, one optional semicolon and
    /// an optional trailing -- comment; "  go; -- end" matches, while "GO 2" and "GOTO x" do not.
    /// </summary>
    private static readonly Regex Separator = new Regex(@"^\s*GO\s*;?\s*(--.*)?$", RegexOptions.IgnoreCase);

    private readonly List<string> Batches = new List<string>();

    public ScriptSplitter(string Script)
    {
        StringBuilder Batch = new StringBuilder();
        bool InComment = false;
        // Holds the character that closes the open quote: ' or " for themselves and ] for [, or
        // '\0' when no quote is open.
        char InQuote = '\0';
        // A null script is treated as empty and yields no batches; \r\n pairs become \n before
        // splitting.
        foreach (string Line in (Script ?? "").Replace("\r\n", "\n").Split('\n'))
        {
            // The separator test runs before the line is scanned, and only when no block comment
            // or quote is open, so a GO line inside a multi-line string stays in the batch.
            if (!InComment && InQuote == '\0' && Separator.IsMatch(Line))
            {
                Flush(Batch);
                continue;
            }
            Batch.Append(Line).Append('\n');
            for (int Index = 0; Index < Line.Length; Index++)
            {
                char C = Line[Index];
                char Next = Index + 1 < Line.Length ? Line[Index + 1] : '\0';
                if (InComment)
                {
                    if (C == '*' && Next == '/')
                    {
                        InComment = false;
                        Index++;
                    }
                }
                else if (InQuote != '\0')
                {
                    if (C == InQuote)
                    {
                        // A doubled closing character is an escape, as in 'it''s' or [a]]b], so
                        // the quote stays open and the pair is skipped.
                        if (Next == InQuote)
                        {
                            Index++;
                        }
                        else
                        {
                            InQuote = '\0';
                        }
                    }
                }
                else if (C == '-' && Next == '-')
                {
                    // A line comment ends the scan of this line, so quote or comment starts after
                    // -- are ignored; the comment text itself stays in the batch.
                    break;
                }
                else if (C == '/' && Next == '*')
                {
                    InComment = true;
                    Index++;
                }
                else if (C == '\'' || C == '"')
                {
                    InQuote = C;
                }
                else if (C == '[')
                {
                    InQuote = ']';
                }
            }
        }
        Flush(Batch);
    }

    private void Flush(StringBuilder Batch)
    {
        // Example: "SELECT 1\nGO\n\nGO\nSELECT 2" gives two batches, because the blank text
        // between the two GO lines trims to empty and is dropped.
        string Text = Batch.ToString().Trim();
        if (Text.Length > 0)
        {
            Batches.Add(Text);
        }
        Batch.Clear();
    }

    public string[] ToArray()
    {
        return Batches.ToArray();
    }

    public IEnumerator<string> GetEnumerator()
    {
        return Batches.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
