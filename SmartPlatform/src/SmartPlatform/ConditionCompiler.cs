/*
 * Evaluates [IF]…[THEN]…[ELSE]…[/IF] blocks in template text. ParserStr splits a block into a
 * condition and two branches. Parser evaluates the condition by splitting it on [AND] and [OR] and
 * handing each part to ParserItem, which resolves both sides of a comparison through
 * ParserCondition and compares them. CompileUltra evaluates a single block and compiles the chosen
 * branch, caching the split on the UltraItem. ParserHtml replaces every block in a string with its
 * chosen branch. Parse errors are logged and become marker text in place of a result.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Net.Mail;
using System.Net.Sockets;
using System.Management;
using System.IO.Compression;
using System.Web;
using System.CodeDom.Compiler;

namespace SmartPlatform
{
    public static class ConditionCompiler
    {

        /// <summary>
        /// All three tags must be present. If one is missing, or the [IF] and [/IF] counts differ,
        /// the method logs an error and returns empty branches with an HTML comment in Condition.
        /// </summary>
        public static AdvCondition ParserStr(AdvUser User, RunOption RunOption, string Section)
        {
            var Result = new AdvCondition();
            if (Section.Contains("[IF]") && Section.Contains("[THEN]") && Section.Contains("[/IF]"))
            {

                // Only exact [IF] tags are counted, so an [ELSEIF] is not an opening tag, and a
                // block with one [ELSEIF] still balances with a single [/IF].
                if (Code.CountOccurrences(Section, "[IF]") != Code.CountOccurrences(Section, "[/IF]"))
                {
                    Application.Savelog(User, RunOption, LogType.ERROR, ResultType.FunctionName, "ParserIFNot equal", "not equal Bracket IF,Bracket /IF", Section);
                    Result.True = new UltraString(string.Empty);
                    Result.False = new UltraString(string.Empty);
                    Result.Condition = $"<!--ERROR Parser IF Not Equal-->";
                    return Result;
                }

                var StartPos = 0;
                Result.Condition = Code.GetInBetween(Section, "[IF]", "[THEN]", 0, out StartPos);

                // "[ELSE" is searched without its closing bracket so that both [ELSE] and [ELSEIF]
                // match.
                var ElsePos = Section.IndexOf("[ELSE", StartPos);
                if (ElsePos > -1)
                {
                    var IfPos = Section.IndexOf("[IF]", StartPos);
                    var LastPos = 0;

                    // Skips [ELSE tags that belong to nested blocks: while an [IF] comes before
                    // the candidate [ELSE, GetTagBetween gives that nested block's end position,
                    // and both searches resume four characters past it.
                    while (ElsePos != -1 && IfPos != -1 && IfPos < ElsePos)
                    {
                        LastPos = IfPos;
                        Code.GetTagBetween(Section, "[IF]", "[/IF]", LastPos, out IfPos);
                        if (IfPos != -1) IfPos += 4;
                        ElsePos = Section.IndexOf("[ELSE", IfPos);
                        IfPos = Section.IndexOf("[IF]", IfPos);
                    }

                    if (ElsePos != -1)
                    {


                        // Adds 6, the length of "[THEN]", to StartPos and stops at the matched
                        // [ELSE, giving the then-branch text.
                        Result.True = new UltraString(Section.Substring(StartPos + 6, ElsePos - StartPos - 6));

                        // Skips the five characters of "[ELSE" and drops the last five, the length
                        // of "[/IF]". For "[IF]a[THEN]x[ELSE]z[/IF]" this yields "]z", and for
                        // "[IF]a[THEN]x[ELSEIF]b[THEN]y[/IF]" it yields "IF]b[THEN]y".
                        var Else = Section.Substring(ElsePos + 5, Section.Length - ElsePos - 10);
                        // An [ELSEIF] remainder is rewrapped as a full block, so "IF]b[THEN]y"
                        // becomes "[IF]b[THEN]y[/IF]" and can be parsed again on its own; a plain
                        // [ELSE] remainder only loses its leading ']'.
                        if (Else.StartsWith("IF]"))
                        {
                            Else = $"[{Else}[/IF]";
                        }
                        else
                        {
                            if (Else.Length >= 1)
                                Else = Else.Substring(1);
                        }
                        Result.False = new UltraString(Else);
                        return Result;
                    }
                }

                // With no top-level [ELSE, the then-branch runs from [THEN] to [/IF] and the
                // else-branch is empty.
                Result.True = new UltraString(Code.GetTagBetween(Section, "[THEN]", "[/IF]", 0, out var EndPos));
                Result.False = new UltraString(string.Empty);

            }
            else
            {

                Application.Savelog(User, RunOption, LogType.ERROR, ResultType.FunctionName, "ParserIF" + Application.Message(Messages.ErrorNotEnoughParam), "not Find Bracket IF THEN /IF", Section);

                Result.True = new UltraString(string.Empty);
                Result.False = new UltraString(string.Empty);
                Result.Condition = $"<!--ERROR Condition-->";
                return Result;
            }
            return Result;
        }

        /// <summary>
        /// AndOrTokens only tests whether any combinator exists. OrAndTokens fixes the order
        /// IndexOf reads the tokens in, so FieldIndex 1 means [OR] and 2 means [AND].
        /// </summary>
        static readonly string[] AndOrTokens = { "[AND]", "[OR]" };
        static readonly string[] OrAndTokens = { "[OR]", "[AND]" };



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        static bool Contains(string Html, string[] FieldList)
        {
            for (int i = 0; i < FieldList.Length; i++)
                if (Html.Contains(FieldList[i]))
                    return true;
            return false;
        }
        /// <summary>
        /// هر کدام که زودتر آمد
        /// </summary>
        /// <param name="FieldIndex">
        ///     0 : هیچ تاوئنی پیدا نشد
        ///     1 : فیلد یک زودتر آمد
        ///     2 : فیلد دو زودتر آمد
        /// </param>
        static int IndexOf(string Condition, string[] FieldList, int StartIndex, out int FieldIndex)
        {
            // A missing token counts as found at the end of the string. When neither occurs, both
            // positions equal Length, the AND < OR test fails, and the method returns Length with
            // FieldIndex 2.
            var AND = Condition.IndexOf(FieldList[0], StartIndex);
            if (AND == -1) AND = Condition.Length;
            var OR = Condition.IndexOf(FieldList[1], StartIndex);
            if (OR == -1) OR = Condition.Length;

            if (OR == -1 && AND == -1)
            {
                FieldIndex = 0;
                return Condition.Length;
            }
            if (AND < OR)
            {
                FieldIndex = 1;
                return AND;
            }
            else
            {
                FieldIndex = 2;
                return OR;
            }
        }


        /// <summary>
        /// Evaluates strictly left to right with no precedence: each part is combined with the
        /// running result by the token that came before it. For "a[OR]b[AND]c" the result is (a ||
        /// b) &amp;&amp; c. The loop ends when the text is used up or after
        /// Application.MaxActionRun parts.
        /// </summary>
        public static bool Parser(AdvUser User, RunOption RunOption, string Condition, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Contains(Condition, AndOrTokens))
            {
                int Run = 0;
                int PrevFieldIndex = 0;
                bool Result = false;
                while (!string.IsNullOrEmpty(Condition) && Run < Application.MaxActionRun)
                {
                    Run++;

                    int FieldIndex;
                    var TagEndPos = IndexOf(Condition, OrAndTokens, 0, out FieldIndex);
                    // Each part before the nearest token is evaluated alone. The last part spans
                    // to the end because IndexOf then returns the string length.
                    var ItemResult = ParserItem(User, RunOption, Condition.Substring(0, TagEndPos), DataRow, BaseDetail);
                    // Called with OrAndTokens, FieldIndex 1 means "[OR]" follows and 2 means
                    // "[AND]" follows; evaluation ends at once only when the result so far is
                    // settled and only the same token remains.
                    if (FieldIndex == 2 && !ItemResult && PrevFieldIndex != 1 && !Condition.Contains("[OR]"))
                        return false;
                    if (FieldIndex == 1 && ItemResult && PrevFieldIndex != 2 && !Condition.Contains("[AND]"))
                        return true;

                    // PrevFieldIndex is 0 only for the first part, which seeds Result.
                    if (PrevFieldIndex == 0)
                    {
                        Result = ItemResult;
                    }
                    else if (PrevFieldIndex == 1)
                    {
                        Result = Result || ItemResult;
                    }
                    else if (PrevFieldIndex == 2)
                    {
                        Result = Result && ItemResult;
                    }

                    PrevFieldIndex = FieldIndex;

                    // Cuts the text past the token: 4 characters for "[OR]", 5 for "[AND]". When
                    // the last part reaches the end, the remainder becomes empty and the loop
                    // stops.
                    var Len = (FieldIndex == 1) ? 4 : 5;
                    if (FieldIndex == 0)
                        Len = 0;
                    if (TagEndPos + Len < Condition.Length)
                        Condition = Condition.Substring(TagEndPos + Len);
                    else
                        Condition = "";
                }
                return Result;

            }
            else
            {
                return ParserItem(User, RunOption, Condition, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// Resolves one operand to text. A value wrapped in brackets goes to ShortCodes.Compile;
        /// otherwise text with both parentheses runs as a function through
        /// UltraCompiler.RunFunction; otherwise any bracketed shortcode inside it is compiled.
        /// Plain text comes back unchanged. The wrapped-in-brackets test comes first, so "[x(1)]"
        /// is treated as a shortcode, not a function.
        /// </summary>
        static string ParserCondition(AdvUser User, RunOption RunOption, string Condition, AdvDataRow DataRow, JsonList BaseDetail, bool ResultMinify = false)
        {

            if (Condition.StartsWith("[") && Condition.EndsWith("]"))
            {
                Condition = SmartPlatform.ShortCodes.Compile(User, RunOption, Condition, DataRow, BaseDetail);
            }
            else
            {
                if (Condition.Contains('(') && Condition.Contains(')'))
                {
                    Condition = UltraCompiler.RunFunction(User, RunOption, null, null, Condition, DataRow, BaseDetail, ResultMinify);
                }
                else
                {
                    if (Condition.Contains('[') && Condition.Contains(']'))
                    {
                        Condition = SmartPlatform.ShortCodes.Compile(User, RunOption, Condition, DataRow, BaseDetail);
                    }
                }
            }
            return Condition;
        }

        /// <summary>
        /// Evaluates one part of a condition. Without '&gt;', '&lt;' or '=', the whole part is
        /// resolved and read by Code.CheckBoolean.
        /// </summary>
        static bool ParserItem(AdvUser User, RunOption RunOption, string condition, AdvDataRow Data, JsonList BaseDetail)
        {
            condition = condition.Trim();
            if (condition.Contains('>') || condition.Contains('<') || condition.Contains('='))
            {
                // Operators are tried in a fixed order, with two-character ones before the single
                // characters they start with, so "a>=b" takes ">=" rather than ">" and "a<>b" is
                // not read as "<". The outer test guarantees a '>', '<' or '=' is present, so one
                // search always sets Pos.
                string Token = "<>";
                int Pos = condition.IndexOf("<>");
                if (Pos == -1)
                {
                    Token = "!=";
                    Pos = condition.IndexOf("!=");
                }
                if (Pos == -1)
                {
                    Token = ">=";
                    Pos = condition.IndexOf(">=");
                }
                if (Pos == -1)
                {
                    Token = ">";
                    Pos = condition.IndexOf('>');
                }
                if (Pos == -1)
                {
                    Token = "<=";
                    Pos = condition.IndexOf("<=");
                }
                if (Pos == -1)
                {
                    Token = "<";
                    Pos = condition.IndexOf('<');
                }
                if (Pos == -1)
                {
                    Token = "==";
                    Pos = condition.IndexOf("==");
                }
                if (Pos == -1)
                {
                    Token = "=";
                    Pos = condition.IndexOf('=');
                }

                // The operator is left out of both sides, and each side is resolved separately, so
                // shortcodes and functions may appear on either side.
                var Section1 = ParserCondition(User, RunOption, condition.Substring(0, Pos), Data, BaseDetail);
                var Section2 = ParserCondition(User, RunOption, condition.Substring(Pos + Token.Length), Data, BaseDetail);

                int CompareResult;

                float Value1, Value2;
                // Values compare as numbers when both sides parse with the user's number format;
                // otherwise String.Compare orders them as text. So "10>9" is true numerically,
                // while as text "10" sorts before "9".
                if (AdvNumber.TryParse(User.NumberFormat(RunOption), Section1, out Value1) && AdvNumber.TryParse(User.NumberFormat(RunOption), Section2, out Value2))
                {
                    if (Value1 > Value2)
                        CompareResult = 1;
                    else if (Value1 < Value2)
                        CompareResult = -1;
                    else CompareResult = 0;
                }
                else
                {
                    CompareResult = String.Compare(Section1, Section2);
                }


                switch (Token)
                {
                    case ">":
                        return CompareResult > 0;
                    case ">=":
                        return CompareResult >= 0;
                    case "<":
                        return CompareResult < 0;
                    case "<=":
                        return CompareResult <= 0;
                    case "==":
                    case "=":
                        return CompareResult == 0;
                    case "<>":
                    case "!=":
                        return CompareResult != 0;
                    default:
                        return Code.CheckBoolean(condition);
                }
            }

            return Code.CheckBoolean(ParserCondition(User, RunOption, condition, Data, BaseDetail));

        }
        /// <summary>
        /// The block is split once per UltraItem and stored on it, so later calls with the same
        /// item reuse that split and ignore Section; without an item, the block is split on every
        /// call. The chosen branch is compiled again only when Code.CheckShortCode reports
        /// shortcodes in it; otherwise it is returned as plain text.
        /// </summary>
        public static ActionResult CompileUltra(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string Section, AdvDataRow DataRow, JsonList BaseDetail)
        {
            AdvCondition Condition;
            if (UltraItem != null)
            {
                if (UltraItem.Condition == null)
                {
                    UltraItem.Condition = ParserStr(User, RunOption, Section.ToString());
                }
                Condition = UltraItem.Condition;
            }
            else
            {
                Condition = ParserStr(User, RunOption, Section.ToString());
            }



            if (Parser(User, RunOption, Condition.Condition.Trim(), DataRow, BaseDetail))
            {
                return (Code.CheckShortCode(Condition.True.ToString())) ? UltraCompiler.CompileUltra(User, RunOption, Base, Condition.True, DataRow, BaseDetail) : new ActionResult(Condition.True.ToString());
            }
            else
            {
                return (Code.CheckShortCode(Condition.False.ToString())) ? UltraCompiler.CompileUltra(User, RunOption, Base, Condition.False, DataRow, BaseDetail) : new ActionResult(Condition.False.ToString());
            }
        }

        /// <summary>
        /// Replaces the first remaining [IF]…[/IF] block on each pass. The number of passes is
        /// capped at the count of [IF] tags found at the start, so output that reintroduces [IF]
        /// cannot loop forever.
        /// </summary>
        public static string ParserHtml(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (!Html.Contains('['))
                return Html;

            try
            {

                var j = Code.CountOccurrences(Html, "[IF]");
                while (j > 0 && Html.Contains("[IF]"))
                {
                    int StartPos = 0;
                    int EndPos;
                    var Section = "[IF]" + Code.GetTagBetween(Html, "[IF]", "[/IF]", StartPos, out EndPos) + "[/IF]";
                    var Condition = ConditionCompiler.ParserStr(User, RunOption, Section);
                    var Check = false;
                    // A literal "true" or "false" condition is read directly with bool.TryParse
                    // instead of being evaluated.
                    if (Condition.Condition != "true" && Condition.Condition != "false")
                    {
                        Check = ConditionCompiler.Parser(User, RunOption, Condition.Condition, DataRow, BaseDetail);
                    }
                    else
                    {
                        bool.TryParse(Condition.Condition, out Check);
                    }

                    if (Check)
                    {
                        // String.Replace swaps every identical copy of the block at once. A
                        // then-branch is left in Html as it is, so a block inside it can be
                        // handled by a later pass.
                        Html = Html.Replace(Section, Condition.True.ToString());
                    }
                    else
                    {
                        // An else-branch that holds a block, such as a rewrapped [ELSEIF], is
                        // resolved here by a recursive call before it is put in place.
                        if (Condition.False.Contains("[IF]") && Condition.False.Contains("[/IF]"))
                        {
                            Html = Html.Replace(Section, ConditionCompiler.ParserHtml(User, RunOption, Condition.False.ToString(), DataRow, BaseDetail));
                        }
                        else
                        {
                            Html = Html.Replace(Section, Condition.False.ToString());
                        }
                    }
                    j--;
                }
                return Html;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.ERROR_TEST, ResultType.FunctionName, Titles.Parser, Messages.ErrorInProcess, "Error:" + ex.Message + "\n" + Html);
                return User.Message(Messages.ErrorInProcess);
            }
        }
    }
}
