/*
 * Classifies a SQL string and, for a plain SELECT, slices it into TOP, column list, FROM part and
 * ORDER BY. The constructor trims the text and its trailing semicolons, then asks Split for a flat
 * list of words carrying character offsets and bracket depth. It scans the depth-0 words once to
 * find the first FROM and the last ORDER BY. The parts are cut from the trimmed string at those
 * offsets, so each keeps its original spacing and case, and all results are set once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits one SELECT into the parts that AdvQuery needs to page it: TopQuery ("top 10", "top (5)
/// percent"...), SelectTag (the column list), FormTag ("from ... where ... group by ..." without the
/// ORDER BY) and OrderBy ("order by ..."). Only words outside brackets, quotes and comments count.
/// SqlCode is Select for a single SELECT that has a FROM, StoreProcedure for EXEC, Complex for
/// anything else (several statements, UNION, a SELECT without FROM), None for empty text.
/// </summary>
public class SqlParser : Disposable
{
    /// <summary>
    /// Stays None for empty text; the four string parts stay empty unless the constructor ends with
    /// Select.
    /// </summary>
    public SqlCode SqlCode { get; private set; } = SqlCode.None;

    public string TopQuery { get; private set; } = "";

    public string SelectTag { get; private set; } = "";

    public string FormTag { get; private set; } = "";

    public string OrderBy { get; private set; } = "";

    /// <summary>
    /// Start and End are offsets into the trimmed Sql, with End exclusive. Depth counts the
    /// enclosing round brackets, and a "(" and its ")" both carry the outer depth.
    /// </summary>
    private readonly struct Word
    {
        public readonly string Text;
        public readonly int Start;
        public readonly int End;
        public readonly int Depth;

        public Word(string Text, int Start, int End, int Depth)
        {
            this.Text = Text;
            this.Start = Start;
            this.End = End;
            this.Depth = Depth;
        }
    }

    public SqlParser(string SqlString)
    {
        string Sql = (SqlString ?? "").Trim();
        // Trailing semicolons are dropped in a loop, so "select a from t ;;" is one statement; any
        // other semicolon is left for Split to judge.
        while (Sql.EndsWith(";"))
        {
            Sql = Sql.Substring(0, Sql.Length - 1).TrimEnd();
        }
        if (Sql.Length == 0)
        {
            return;
        }
        List<Word> Words = Split(Sql, out bool MoreStatements);
        // Text made only of comments or punctuation gives no words and leaves SqlCode at None.
        if (Words.Count == 0)
        {
            return;
        }
        string First = Words[0].Text.ToLowerInvariant();
        if (First == "exec" || First == "execute")
        {
            SqlCode = SqlCode.StoreProcedure;
            return;
        }
        // Example: "select 1 from a; select 2 from b" sets MoreStatements and becomes Complex, as
        // does text starting with WITH.
        if (First != "select" || MoreStatements)
        {
            SqlCode = SqlCode.Complex;
            return;
        }

        int FromIndex = -1;
        int OrderIndex = -1;
        for (int Index = 1; Index < Words.Count; Index++)
        {
            Word Item = Words[Index];
            // Words inside brackets are skipped, so the FROM or ORDER BY of a subquery is never
            // taken as a split point.
            if (Item.Depth != 0)
            {
                continue;
            }
            string Text = Item.Text.ToLowerInvariant();
            if (Text == "union" || Text == "except" || Text == "intersect" || Text == "into")
            {
                SqlCode = SqlCode.Complex;
                return;
            }
            // The first depth-0 FROM wins, while OrderIndex is overwritten on each match and so
            // ends at the last ORDER BY.
            if (Text == "from" && FromIndex < 0)
            {
                FromIndex = Index;
            }
            else if (Text == "order" && Index + 1 < Words.Count && string.Equals(Words[Index + 1].Text, "by", StringComparison.OrdinalIgnoreCase))
            {
                OrderIndex = Index;
            }
        }
        if (FromIndex < 0)
        {
            SqlCode = SqlCode.Complex;
            return;
        }

        int SelectStart = Words[0].End;
        // Example: in "select top (5) percent a from t" the loop walks from the "(" to the depth-0
        // ")". The word "percent" then extends TopEnd, giving TopQuery "top (5) percent" and
        // SelectTag "a".
        if (Words.Count > 2 && string.Equals(Words[1].Text, "top", StringComparison.OrdinalIgnoreCase) && Words[1].Depth == 0)
        {
            // top n, top (n), each with an optional "percent" and "with ties".
            int TopEnd = Words[2].End;
            int Next = 3;
            if (Words[2].Text == "(")
            {
                // With no closing bracket at depth 0, TopEnd stays at the "(" and Next reaches the
                // end, so the percent and with-ties checks find nothing.
                while (Next < Words.Count && !(Words[Next].Text == ")" && Words[Next].Depth == 0))
                {
                    Next++;
                }
                if (Next < Words.Count)
                {
                    TopEnd = Words[Next].End;
                    Next++;
                }
            }
            if (Next < Words.Count && string.Equals(Words[Next].Text, "percent", StringComparison.OrdinalIgnoreCase))
            {
                TopEnd = Words[Next].End;
                Next++;
            }
            if (Next + 1 < Words.Count && string.Equals(Words[Next].Text, "with", StringComparison.OrdinalIgnoreCase)
                && string.Equals(Words[Next + 1].Text, "ties", StringComparison.OrdinalIgnoreCase))
            {
                TopEnd = Words[Next + 1].End;
            }
            TopQuery = Sql.Substring(Words[1].Start, TopEnd - Words[1].Start).Trim();
            SelectStart = TopEnd;
        }
        // Example: "select a from t where x = 1 order by a" gives FormTag "from t where x = 1" and
        // OrderBy "order by a". An ORDER BY found before the FROM is ignored.
        if (OrderIndex > FromIndex)
        {
            FormTag = Sql.Substring(Words[FromIndex].Start, Words[OrderIndex].Start - Words[FromIndex].Start).Trim();
            OrderBy = Sql.Substring(Words[OrderIndex].Start).Trim();
        }
        else
        {
            FormTag = Sql.Substring(Words[FromIndex].Start).Trim();
        }
        SelectTag = Sql.Substring(SelectStart, Words[FromIndex].Start - SelectStart).Trim();
        SqlCode = SqlCode.Select;
    }

    /// <summary>
    /// The words and brackets of Sql with their bracket depth; quoted names, strings and comments
    /// are passed over. MoreStatements tells of a ";" at depth 0 followed by more text.
    /// </summary>
    private static List<Word> Split(string Sql, out bool MoreStatements)
    {
        List<Word> Words = new List<Word>();
        MoreStatements = false;
        int Depth = 0;
        int Index = 0;
        while (Index < Sql.Length)
        {
            char C = Sql[Index];
            // A quoted name or string becomes one word that keeps its delimiters; a doubled
            // closing character, as in 'it''s', is an escape and does not end it.
            if (C == '\'' || C == '"' || C == '[')
            {
                char Close = C == '[' ? ']' : C;
                int Start = Index;
                Index++;
                while (Index < Sql.Length)
                {
                    if (Sql[Index] == Close)
                    {
                        if (Index + 1 < Sql.Length && Sql[Index + 1] == Close)
                        {
                            Index += 2;
                            continue;
                        }
                        break;
                    }
                    Index++;
                }
                // Moves past the closing character; on unterminated input it stops at the end of
                // the text.
                Index = Math.Min(Index + 1, Sql.Length);
                Words.Add(new Word(Sql.Substring(Start, Index - Start), Start, Index, Depth));
            }
            else if (C == '-' && Index + 1 < Sql.Length && Sql[Index + 1] == '-')
            {
                // A line comment runs to the newline, and the next pass skips that newline as an
                // ordinary character.
                while (Index < Sql.Length && Sql[Index] != '\n')
                {
                    Index++;
                }
            }
            else if (C == '/' && Index + 1 < Sql.Length && Sql[Index + 1] == '*')
            {
                int End = Sql.IndexOf("*/", Index + 2, StringComparison.Ordinal);
                // An unclosed block comment swallows the rest of the text.
                Index = End < 0 ? Sql.Length : End + 2;
            }
            else if (C == '(')
            {
                Words.Add(new Word("(", Index, Index + 1, Depth));
                Depth++;
                Index++;
            }
            else if (C == ')')
            {
                // Depth never drops below zero, so a stray ")" cannot push later words to negative
                // depth.
                Depth = Math.Max(0, Depth - 1);
                Words.Add(new Word(")", Index, Index + 1, Depth));
                Index++;
            }
            else if (C == ';')
            {
                // A ";" inside brackets, or one followed only by whitespace, does not count as
                // another statement.
                if (Depth == 0 && Sql.Substring(Index + 1).Trim().Length > 0)
                {
                    MoreStatements = true;
                }
                Index++;
            }
            else if (char.IsLetterOrDigit(C) || C == '_' || C == '@' || C == '#' || C == '$')
            {
                int Start = Index;
                // Dots may continue a word, so "dbo.Orders" or "t.Id" stays one word; a word
                // cannot start with a dot.
                while (Index < Sql.Length && (char.IsLetterOrDigit(Sql[Index]) || Sql[Index] == '_' || Sql[Index] == '@' || Sql[Index] == '#' || Sql[Index] == '$' || Sql[Index] == '.'))
                {
                    Index++;
                }
                Words.Add(new Word(Sql.Substring(Start, Index - Start), Start, Index, Depth));
            }
            else
            {
                // Commas, operators and other symbols are skipped and never become words.
                Index++;
            }
        }
        return Words;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
