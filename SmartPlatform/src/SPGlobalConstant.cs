/*
 * Keeps a shared registry of bracket-tag block kinds, each with start and end markers, parser and
 * action delegates, and a usage template in Notes, and expands the GRAPH, WHILE, PAGE, CASE,
 * DATABASE, ELEMENT and MATH blocks. Initial fills the sorted Items dictionary, and the lookup
 * helpers scan it to find which registered block starts first in a piece of text. Each block
 * handler pulls its tagged parts out with Code.GetTagBetween, then hands them to
 * ShortCodes.Compile, UltraCompiler.CompileUltra or ConditionCompiler.Parser with the same user,
 * run options, data row and BaseDetail list. Several handlers write back into BaseDetail, so later
 * blocks in the same run see those values. MATH is evaluated by recursively splitting an
 * expression string on operators until each operand parses as a number.
 */
using System.Collections.Concurrent;using System.Collections.Frozen;using System.Collections.Generic;using System.Drawing;using System.Net.Mail;using System.Net;using System.Text;
using System.Linq;
// ReSharper disable CheckNamespace
public static class UltraCodes {
    /// <summary>
    /// Registers every block kind once and sets its usage template; a repeated call finds the
    /// existing entries through Add and replaces their Notes with fresh builders, so templates are
    /// reset rather than duplicated.
    /// </summary>
    public static void Initial() {
        // NONE has empty markers, and every lookup below skips entries with an empty Starter, so
        // NONE never matches any text.
        Add(UltraType.NONE, "", "", NoneOnParser, NoneOnUltra).Notes = new StringBuilder();
        var ifUlt = Add(UltraType.IF, "[IF]", "[/IF]", NoneOnParser, NoneOnUltra);
        ifUlt.Notes = new StringBuilder();
        ifUlt.Notes.AppendLine("[IF][THEN][/IF]");
        ifUlt.Notes.AppendLine("[IF][THEN][ELSE][/IF]");
        // The starter has no closing bracket, so it matches "[SECTION" followed by further
        // characters before the bracket.
        var sectionUlt = Add(UltraType.SECTION, "[SECTION", "[/SECTION]", SectionOnParser, SectionOnUltra);
        sectionUlt.Notes = new StringBuilder();
        sectionUlt.Notes.AppendLine("[SECTION][ROW][COL][DATA][/DATA][/COL][/ROW][/SECTION]");
        var funcUlt = Add(UltraType.FUNCTION, "[FUNCTION]", "[/FUNCTION]", NoneOnParser, NoneOnUltra);
        funcUlt.Notes = new StringBuilder();
        funcUlt.Notes.AppendLine("[FUNCTION][/FUNCTION]");
        var forUlt = Add(UltraType.FOR, "[FOR]", "[/FOR]", NoneOnParser, NoneOnUltra);
        forUlt.Notes = new StringBuilder();
        forUlt.Notes.AppendLine("");
        var whileUlt = Add(UltraType.WHILE, "[WHILE]", "[/WHILE]", NoneOnParser, NoneOnUltra);
        whileUlt.Notes = new StringBuilder();
        whileUlt.Notes.AppendLine("[WHILE]Condition[DO]  [/WHILE]");
        var detailUlt = Add(UltraType.DETAIL, "[DETAIL]", "[/DETAIL]", NoneOnParser, NoneOnUltra);
        detailUlt.Notes = new StringBuilder();
        detailUlt.Notes.AppendLine("[DETAIL]NAME[DATA][/DATA][/DETAIL]");
        var caseUlt = Add(UltraType.CASE, "[CASE]", "[/CASE]", NoneOnParser, NoneOnUltra);
        caseUlt.Notes = new StringBuilder();
        caseUlt.Notes.AppendLine("");
        var graphUlt = Add(UltraType.GRAPH, "[GRAPH]", "[/GRAPH]", NoneOnParser, NoneOnUltra);
        //root graph
        //node children
        //leaf data
        graphUlt.Notes = new StringBuilder();
        graphUlt.Notes.AppendLine("[GRAPH][ROOT][NODE][LEAF][/LEAF][/NODE][/ROOT][/GRAPH]");

        var noteUlt = Add(UltraType.NOTE, "[NOTE]", "[/NOTE]", NoneOnParser, NoneOnUltra);
        noteUlt.Notes = new StringBuilder();
        noteUlt.Notes.AppendLine("[NOTE] [/NOTE]");
        var rawUlt = Add(UltraType.RAW, "[RAW]", "[/RAW]", NoneOnParser, NoneOnUltra);
        rawUlt.Notes = new StringBuilder();
        rawUlt.Notes.AppendLine("[RAW][/RAW]");
        var tryUlt = Add(UltraType.TRY, "[TRY]", "[/TRY]", NoneOnParser, NoneOnUltra);
        tryUlt.Notes = new StringBuilder();
        tryUlt.Notes.AppendLine("[TRY][FINALLY][/TRY]");
        tryUlt.Notes.AppendLine("[TRY][FINALLY][CATCH][/TRY]");
        tryUlt.Notes.AppendLine("[TRY][CATCH][/TRY]");
        var pageUlt = Add(UltraType.PAGE, "[PAGE]", "[/PAGE]", NoneOnParser, NoneOnUltra);
        pageUlt.Notes = new StringBuilder();
        pageUlt.Notes.AppendLine("[PAGE][HEADER][/HEADER] [PAGEHEADER][/PAGEHEADER] [BODY][/BODY][PAGEFOOTER][/PAGEFOOTER][FOOTER][/FOOTER][/PAGE]");
        var platUlt = Add(UltraType.PLATFORM, "[PLATFORM]", "[/PLATFORM]", NoneOnParser, NoneOnUltra);
        platUlt.Notes = new StringBuilder();
        platUlt.Notes.AppendLine("[PLATFORM][ACTION][/ACTION][/PLATFORM]");
        var matUlt = Add(UltraType.MATH, "[MATH]", "[/MATH]", NoneOnParser, NoneOnUltra);
        matUlt.Notes = new StringBuilder();
        matUlt.Notes.AppendLine("");
        var dataUlt = Add(UltraType.DATABASE, "[DATABASE]", "[/DATABASE]", NoneOnParser, NoneOnUltra);
        dataUlt.Notes = new StringBuilder();
        dataUlt.Notes.AppendLine(
            "[DATABASE][SOURCE][/SOURCE][TABLENAME][/TABLENAME][WHERE][/WHERE][ORDERBY][/ORDERBY][/DATABASE]");
        var elemUlt = Add(UltraType.ELEMENT, "[ELEMENT]", "[/ELEMENT]", NoneOnParser, NoneOnUltra);
        elemUlt.Notes = new StringBuilder();
        elemUlt.Notes.AppendLine("");
    }
    /// <summary>
    /// Items is a SortedDictionary, so values come back in UltraType key order; the null guard
    /// yields an empty sequence if the field has been set to null.
    /// </summary>
    public static IEnumerator<UltraCode> GetEnumerator() {
        if (Items != null) {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<UltraCode>().GetEnumerator();
    }
    /// <summary>
    /// The first registration for a type wins: a later call with the same type ignores the new
    /// markers and delegates and returns the stored entry, which lets Initial set Notes on
    /// whichever object is kept.
    /// </summary>
    public static UltraCode Add(UltraType ItemCode, string Starter, string Ended, BaseOnParser OnParser, BaseOnUltra Action) {
        UltraCode U;
        if (!Items.ContainsKey(ItemCode)) {
            U = new UltraCode(ItemCode, Starter, Ended, OnParser, Action);
            Items.Add(ItemCode, U);
        } else {
            U = Items[ItemCode];
        }

        return U;
    }
    /// <summary>
    /// True when any registered block has both its start and end marker somewhere in Text; their
    /// order is not checked, so "[/IF] x [IF]" also counts.
    /// </summary>
    public static bool ContainsUltraType(string Text) {
        if (Items is { Count: > 0 })
            foreach (var j in Items.Values)
                if (!string.IsNullOrEmpty(j.Starter) && Text.Contains(j.Starter) && Text.Contains(j.Ended))
                    return true;
        return false;
    }
    /// <summary>
    /// Picks the block whose start marker appears earliest in Html, provided its end marker also
    /// appears. Minimum starts at Html.Length, so any real index beats it, and the strict
    /// comparison keeps the first type in key order on a tie. Example: "a[FOR]x[/FOR][IF]y[/IF]"
    /// gives FOR at index 1, ahead of IF, so FOR is returned. Returns null when nothing matches.
    /// </summary>
    public static UltraCode MinimumIndex(string Html) {
        UltraCode U = null;
        var Minimum = Html.Length;
        if (Items is { Count: > 0 })
            foreach (var j in Items.Values)
                if (!string.IsNullOrEmpty(j.Starter) && Html.Contains(j.Starter) && Html.Contains(j.Ended)) {
                    var Current = Html.IndexOf(j.Starter);
                    if (Current != -1 && Current < Minimum) {
                        Minimum = Current;
                        U = j;
                    }
                }
        return U;
    }
    /// <summary>
    /// Like MinimumIndex, but searches ordinally from StartIndex. EndIndex receives the position
    /// where the chosen start marker begins, or Html.Length when nothing is found. The presence
    /// checks on the markers look at the whole string, not only the part after StartIndex.
    /// </summary>
    public static UltraCode FirstUltraType(string Html, int StartIndex, out int EndIndex) {
        // A StartIndex at or past the end means there is nothing to search, so -1 and null are
        // returned before IndexOf could reject the index.
        if (StartIndex >= Html.Length) {
            EndIndex = -1;
            return null;
        }
        EndIndex = Html.Length;
        var Minimum = Html.Length;
        UltraCode U = null;
        foreach (var j in Items.Values)
            if (!string.IsNullOrEmpty(j.Starter) && Html.Contains(j.Starter) && Html.Contains(j.Ended)) {
                var Current = Html.IndexOf(j.Starter, StartIndex, StringComparison.Ordinal);
                if (Current != -1 && Current < Minimum) {
                    Minimum = Current;
                    U = j;
                    EndIndex = Current;
                }
            }
        return U;
    }
    /// <summary>
    /// Checks one specific type; a type that was never registered reports false.
    /// </summary>
    public static bool ContainsUltraType(string Html, UltraType SelectType) {
        if (Items.ContainsKey(SelectType)) {
            var L = Items[SelectType];
            return Html.Contains(L.Starter) && Html.Contains(L.Ended);
        }
        return false;
    }
    /// <summary>
    /// Default parser delegate: wraps the raw text in an UltraItem of type NONE with id 0, without
    /// parsing it.
    /// </summary>
    private static UltraItem NoneOnParser(AdvUser User, RunOption RunOption, string UltraCode, JsonList BaseDetail = null) {
        return new UltraItem(0, UltraType.NONE, UltraCode);
    }
    /// <summary>
    /// Default action delegate: reports success and produces no output.
    /// </summary>
    private static ActionResult NoneOnUltra(AdvUser User, RunOption RunOption, UltraItem UltraItem, JsonList BaseDetail = null) {
        return new ActionResult(ResultType.Successful);
    }
    /// <summary>
    /// Returns a NONE item with id 0, the same as NoneOnParser, even though SECTION registers it.
    /// </summary>
    private static UltraItem SectionOnParser(AdvUser User, RunOption RunOption, string UltraCode, JsonList BaseDetail = null) {
        return new UltraItem(0, UltraType.NONE, UltraCode);
    }
    private static ActionResult SectionOnUltra(AdvUser User, RunOption RunOption, UltraItem UltraItem, JsonList BaseDetail = null) {
        return new ActionResult(ResultType.Successful);
    }
    /// <summary>
    /// Renders a tree from Base.Data. ROOT, NODE and LEAF bodies are cut out in turn and replaced
    /// by the placeholders [ULTRAGRAPH], [ULTRANODE] and [ULTRALEAF]. Example:
    /// "[GRAPH]&lt;ul&gt;[ROOT]&lt;li&gt;[NODE]&lt;ul&gt;[LEAF]x[/LEAF]&lt;/ul&gt;[/NODE]&lt;/li&gt;[/ROOT]&lt;/ul&gt;[/GRAPH]"
    /// gives All "&lt;ul&gt;[ULTRAGRAPH]&lt;/ul&gt;", Root "&lt;li&gt;[ULTRANODE]&lt;/li&gt;", Node
    /// "&lt;ul&gt;[ULTRALEAF]&lt;/ul&gt;" and Leaf "x". The Root is compiled against the current
    /// row, and its [ULTRANODE] is swapped for the rows rendered by Nested.
    /// </summary>
    internal static ActionResult GraphOnUltra(AdvUser User, RunOption RunOption, Ultra Base, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail) {
        using (JsonArray ItemDetail = new JsonArray()) {
            var All = Code.GetTagBetween(Item.ToString(), "[GRAPH]", "[/GRAPH]");
            // Without a Base carrying data, or when the tag check fails, the block yields the
            // user's ErrorEnoughColumn message instead of markup.
            if (Base is { Data: not null } && Code.Contains(All, ["[ROOT]", "[NODE]", "[LEAF]"])) {
                var Root = string.Empty;
                if (All.Contains("[ROOT]") && All.Contains("[/ROOT]")) {
                    Root = Code.GetTagBetween(All, "[ROOT]", "[/ROOT]");
                    All = All.Replace("[ROOT]" + Root + "[/ROOT]", "[ULTRAGRAPH]");
                }
                var Node = string.Empty;
                if (Root.Contains("[NODE]") && Root.Contains("[/NODE]")) {
                    Node = Code.GetTagBetween(Root, "[NODE]", "[/NODE]");
                    Root = Root.Replace("[NODE]" + Node + "[/NODE]", "[ULTRANODE]");
                }
                var Leaf = string.Empty;
                if (Node.Contains("[LEAF]") && Node.Contains("[/LEAF]")) {
                    Leaf = Code.GetTagBetween(Node, "[LEAF]", "[/LEAF]");
                    Node = Node.Replace("[LEAF]" + Leaf + "[/LEAF]", "[ULTRALEAF]");
                }
                // Nested reads Base.Data.Table from its current cursor position, so rows already
                // read by earlier code are not rendered.
                var NHtml = Nested(User, RunOption, Node, Leaf, Base.Data.Table, BaseDetail, Base.ResultMinify).ToString();
                // [ULTRANODE] is replaced after Root passes through ShortCodes.Compile, so the
                // placeholder text has to come through that compile unchanged for the tree to be
                // inserted.
                var NXHtml = All.Replace("[ULTRAGRAPH]", ShortCodes.Compile(User, RunOption, Root, DataRow, BaseDetail).Replace("[ULTRANODE]", NHtml));
                // With minify on, only leading and trailing whitespace of the final markup is
                // trimmed.
                return Base.ResultMinify ? new ActionResult(NXHtml.Trim()) : new ActionResult(NXHtml);
            }
            return new ActionResult(User.Message(Messages.ErrorEnoughColumn));
        }
    }

    /// <summary>
    /// Walks the table with Read, so each call consumes the rows it renders. Every row emits the
    /// compiled Leaf. When the row's "Items" cell holds an AdvDataTable, the Node template is
    /// compiled for that row and its [ULTRALEAF] is filled by recursing into the child table. Depth
    /// therefore follows the nesting of the data and stops at rows without a child table.
    /// </summary>
    private static ActionResult Nested(AdvUser User, RunOption RunOption, string Node, string Leaf, AdvDataTable Data, JsonList BaseDetail, bool ResultMinify) {
        ActionResult O = new ActionResult(ResultType.Successful);
        while (Data.Read()) {
            O.Append(ShortCodes.Compile(User, RunOption, Leaf, Data.Row, BaseDetail));
            if (Data.Row["Items"] is { } && Data.Row["Items"] is AdvDataTable) {
                O.Append(ShortCodes.Compile(User, RunOption, Node, Data.Row, BaseDetail).Replace("[ULTRALEAF]", Nested(User, RunOption, Node, Leaf, Data.Row["Items"] as AdvDataTable, BaseDetail, ResultMinify).ToString()));
            }
        }

        return O;
    }

    /// <summary>
    /// Splits the body at the first [DO]: text before it is the condition, text after it is the
    /// loop body, and the 4 skips the "[DO]" marker itself. The condition is evaluated against the
    /// outer DataRow and BaseDetail on every pass. The body is compiled with a fresh row holding
    /// the loop counter and with Param.
    /// </summary>
    internal static ActionResult WhileOnUltra(AdvUser User, RunOption RunOption, Ultra Base, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail) {
        var While = Code.GetTagBetween(Item.ToString(), "[WHILE]", "[/WHILE]");
        if (While.Contains("[DO]")) {
            var Condition = While.Substring(0, While.IndexOf("[DO]"));
            var Do = While.Substring(While.IndexOf("[DO]") + 4);
            var Result = new ActionResult(ResultType.Successful);
            var Index = 0;
            using (JsonArray Param = new JsonArray(BaseDetail)) {
                // The current row's values are added to Param so the loop body can read them
                // alongside the inherited details.
                if (DataRow is { Count: > 0 }) {
                    Param.Append(DataRow.ToDetailList());
                }
                // The iteration cap comes from the run's object when one is set, otherwise from
                // the application default. A condition that stays true therefore stops after
                // MaxDataCount passes: with a cap of 100, Index runs from 0 to 99.
                var MaxDataCount = Application.MaxDataCount;
                if (RunOption.Object != null) {
                    MaxDataCount = RunOption.Object.MaxDataCount;
                }
                while (ConditionCompiler.Parser(User, RunOption, Condition, DataRow, BaseDetail) && Index < MaxDataCount) {
                    using (AdvDataRow Row = new AdvDataRow()) {
                        // "Index" and "_Index" both carry the zero-based counter, and
                        // "_StartIndex" is fixed at "1".
                        Row.Add("Index", Index.ToString());
                        Row.Add("_Index", Index.ToString());
                        Row.Add("_StartIndex", "1");
                        Result.Append(UltraCompiler.CompileUltra(User, RunOption, Base, null, Do, Row, Param));
                    }
                    Index += 1;
                }
                // After the loop, only Param entries whose source is the Application are copied
                // back into BaseDetail with AddReplace, so values set by the body outlive the
                // block.
                if (Param is { Count: > 0 }) {
                    foreach (JsonItem Item1 in Param) {
                        if (Item1.SourceType == DataSource.Application) {
                            BaseDetail.AddReplace(Item1.Name, Item1.Value);
                        }
                    }
                }
            }
            return Result;
        }
        // A WHILE without [DO] logs a warning and returns error text in place of output.
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.PossibleError,
            Application.Title(Titles.WhileFunction), "While",
            User.Message(Messages.ErrorFindItem) + "[DO]");
        return new ActionResult("ERROR: In Parser while");
    }
    /// <summary>
    /// Cuts the PAGE body into header, page header, body, page footer and footer sections. Only
    /// BODY is required; the other sections may be absent and are passed on as whatever
    /// GetTagBetween returns for them.
    /// </summary>
    public static ActionResult PageOnUltra(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem UltraItem, AdvDataRow DataRow, JsonList BaseDetail) {
        var All = Code.GetTagBetween(UltraItem.ToString(), "[PAGE]", "[/PAGE]");
        var Header = Code.GetTagBetween(All, "[HEADER]", "[/HEADER]");
        var PageHeader = Code.GetTagBetween(All, "[PAGEHEADER]", "[/PAGEHEADER]");
        var Body = Code.GetTagBetween(All, "[BODY]", "[/BODY]");
        var PageFooter = Code.GetTagBetween(All, "[PAGEFOOTER]", "[/PAGEFOOTER]");
        var Footer = Code.GetTagBetween(All, "[FOOTER]", "[/FOOTER]");
        // A missing or empty BODY logs a warning and returns the user's parser error message.
        if (!string.IsNullOrEmpty(Body)) {
            var Min = false;
            // Minification follows the enclosing Ultra and defaults to off when there is none.
            if (Ultra != null) {
                Min = Ultra.ResultMinify;
            }
            return RunPage(User, RunOption, Ultra, UltraItem, Header, PageHeader, Body, PageFooter, Footer, DataRow, BaseDetail, Min);
        }
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.PossibleError, "PAGE", "PAGE", User.Message(Messages.ErrorFindItem) + "[WHEN] ");
        return new ActionResult("ERROR:" + User.Message(Messages.ErrorInParser));
    }
    /// <summary>
    /// Builds a CSS class list from the text direction and the ReportPage* settings and stores it
    /// in BaseDetail as "DirectClass" for the compiled templates. It then works out the rows per
    /// page and compiles the header, the body section and the footer in that order into one result.
    /// </summary>
    private static ActionResult RunPage(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string Header, string PageHeader, string Page, string PageFooter, string Footer,
        AdvDataRow DataRow, JsonList BaseDetail, bool ResultMinify = false) {
        HtmlClass Direct = new HtmlClass();
        if (User.Language.IsRightToLeft) {
            Direct.Append("sp-report-rtl");
        }
        var PageSize = "none";
        if (BaseDetail["ReportPageSize"] is not null) {
            PageSize = BaseDetail["ReportPageSize"].ToString();
            Direct.Append(BaseDetail["ReportPageSize"].ToString());
        }
        var PageLayout = "portrait";
        if (BaseDetail["ReportPageLayout"] is not null) {
            PageLayout = BaseDetail["ReportPageLayout"].ToString();
            Direct.Append(BaseDetail["ReportPageLayout"].ToString());
        }
        if (BaseDetail["ReportPageColor"] is not null) {
            Direct.Append(BaseDetail["ReportPageColor"].ToString());
        }
        BaseDetail.Add("DirectClass", Direct.ToString());
        var SingleRun = false;
        if (BaseDetail["HeaderAndFooter"] is not null) {
            SingleRun = Code.CheckBoolean(BaseDetail["HeaderAndFooter"].ToString());
        }
        // DefaultCount becomes FirstCount on the row events, separate from RowCount, which is used
        // for later rows.
        var DefaultCount = 22;
        var RowCount = 27;
        // An explicit ReportPageRow overrides the page size. Without it, A4 portrait gives 21
        // rows, A4 with any other layout gives 15, and other sizes keep 27. Example: size "A4"
        // with layout "Landscape" gives 15.
        if (BaseDetail["ReportPageRow"] is not null) {
            // A failed TryParse sets RowCount to 0, so it is restored to 27.
            if (!int.TryParse(BaseDetail["ReportPageRow"].ToString(), out RowCount)) {
                RowCount = 27;
            }
        } else {
            if (PageSize.ToLower() == "a4") {
                if (string.Equals(PageLayout, "portrait", StringComparison.OrdinalIgnoreCase)) {
                    RowCount = 21;
                } else {
                    RowCount = 15;
                }
            }
        }
        ActionResult Compiled = new ActionResult(ResultType.Successful);
        // Header text with no brackets cannot hold block or short codes, so it is appended as-is
        // without compiling.
        if (Header.Contains('[') && Header.Contains(']')) {
            Compiled.Append(UltraCompiler.CompileUltra(User, RunOption, Base, null, Header, DataRow, BaseDetail));
        } else {
            Compiled.Append(Header);
        }
        // With HeaderAndFooter on, the body is compiled alone, and the page header and footer are
        // attached as before-row and after-row events sized by RowCount and FirstCount. Otherwise,
        // all three are concatenated and compiled once as a single template.
        if (SingleRun) {
            using (Ultra U = new Ultra(Page, null, 1, 1)) {
                U.OnBeforeRow = new UltraEventBefore { RowCount = RowCount, FirstCount = DefaultCount, Html = PageHeader };
                U.OnAfterRow = new UltraEventAfter { RowCount = RowCount, FirstCount = DefaultCount, Html = PageFooter };
                if (RunOption.Object != null) {
                    U.Paging.PagingCount = RunOption.Object.MaxDataCount;
                } else {
                    U.Paging.PagingCount = Application.MaxDataCount;
                }
                // Base?.Data passes null data when the page block has no enclosing Ultra.
                Compiled.Append(U.Compile(User, RunOption, Base?.Data, DataRow, BaseDetail));
            }
        } else {
            using (Ultra U = new Ultra(PageHeader + Page + PageFooter, null, 1, 1)) {
                if (RunOption.Object != null) {
                    U.Paging.PagingCount = RunOption.Object.MaxDataCount;
                } else {
                    U.Paging.PagingCount = Application.MaxDataCount;
                }
                Compiled.Append(U.Compile(User, RunOption, Base?.Data, DataRow, BaseDetail));
            }
        }

        // Footer follows the same rule as Header: it is compiled only when it contains brackets.
        if (Footer.Contains('[') && Footer.Contains(']')) {
            Compiled.Append(UltraCompiler.CompileUltra(User, RunOption, Base, null, Footer, DataRow, BaseDetail));
        } else {
            Compiled.Append(Footer);
        }
        return Compiled;
    }
    /// <summary>
    /// The registry shared by every caller, keyed by UltraType; its sorted order decides which type
    /// wins a tie in MinimumIndex and FirstUltraType.
    /// </summary>
    public static SortedDictionary<UltraType, UltraCode> Items = [];
}
/// <summary>
/// Evaluates CASE blocks, either by matching a selector value against WHEN keys or, with no
/// selector, by testing each WHEN key as a condition.
/// </summary>
internal static class UltraCodeCase {
    /// <summary>
    /// Text before the first [WHEN] is the trimmed selector; everything from that [WHEN] on is the
    /// list of branches. A block without [WHEN] logs a warning and returns the user's parser error
    /// message.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail) {
        var Case = Code.GetTagBetween(Item.ToString(), "[CASE]", "[/CASE]");
        if (Case.Contains("[WHEN]")) {
            var PreCon = Case.Substring(0, Case.IndexOf("[WHEN]")).Trim();
            var PreData = Case.Substring(Case.IndexOf("[WHEN]"));
            return RunCase(User, RunOption, Ultra, Item, PreCon, PreData, DataRow, BaseDetail);
        }
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.PossibleError, "CASE", "CASE",
            User.Message(Messages.ErrorFindItem) + "[WHEN] ");
        return new ActionResult("ERROR:" + User.Message(Messages.ErrorInParser));
    }
    /// <summary>
    /// First parses CaseData into (key, result) pairs plus an optional ELSE body, then picks the
    /// first matching pair in list order and compiles its text. When nothing matches, it compiles
    /// the ELSE body, or returns an empty success if there is none.
    /// </summary>
    private static ActionResult RunCase(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string CaseCon, string CaseData,
        AdvDataRow DataRow, JsonList BaseDetail) {
        using (JsonList CaseList = new JsonArray()) {
            var CaseElse = "";
            // Each pass consumes one leading segment, and the loop ends once neither tag remains.
            // Example: "[WHEN]1[THEN]one[WHEN]2[THEN]two[ELSE]none" gives the pair (1, one). It
            // then gives (2, two), whose segment ends at [ELSE] because there is no further
            // [WHEN], and finally CaseElse "none".
            while (Code.Contains(CaseData, ["[WHEN]", "[ELSE]"])) {
                if (CaseData.Contains("[WHEN]")) {
                    // The 6 skips the "[WHEN]" marker. A segment ends at the next [WHEN],
                    // otherwise at the next [ELSE], otherwise at the end of the text.
                    var StartData = CaseData.IndexOf("[WHEN]") + 6;
                    var EndData = CaseData.IndexOf("[WHEN]", StartData);
                    if (EndData == -1) {
                        EndData = CaseData.IndexOf("[ELSE]", StartData);
                    }
                    if (EndData == -1) {
                        EndData = CaseData.Length;
                    }
                    var Found = CaseData.Substring(StartData, EndData - StartData);
                    // A WHEN segment without [THEN] adds no pair and is dropped; the +6 skips the
                    // "[THEN]" marker.
                    if (Found.Contains("[THEN]")) {
                        CaseList.Add(Found.Substring(0, Found.IndexOf("[THEN]")), Found.Substring(Found.IndexOf("[THEN]") + 6));
                    }
                    if (EndData != -1 && EndData != CaseData.Length) {
                        CaseData = CaseData.Substring(EndData);
                    } else {
                        CaseData = string.Empty;
                    }
                } else if (CaseData.Contains("[ELSE]")) {
                    // An ELSE segment runs to the next [WHEN] or to the end, and a later ELSE
                    // segment overwrites an earlier one.
                    var ElseData = CaseData.IndexOf("[ELSE]") + 6;
                    var ElseEnd = CaseData.IndexOf("[WHEN]", ElseData);
                    if (ElseEnd == -1) {
                        ElseEnd = CaseData.Length;
                    }
                    CaseElse = CaseData.Substring(ElseData, ElseEnd - ElseData);
                    if (ElseEnd != -1 && ElseEnd != CaseData.Length) {
                        CaseData = CaseData.Substring(ElseEnd);
                    } else {
                        CaseData = string.Empty;
                    }
                }
            }
            if (!string.IsNullOrEmpty(CaseCon)) {
                // A selector with brackets is compiled first, so it can come from data. It is then
                // compared case-insensitively with each key, exactly as written, including any
                // spaces around the key.
                if (CaseCon.Contains('[') && CaseCon.Contains(']')) {
                    CaseCon = UltraCompiler.CompileUltra(User, RunOption, Base, null, CaseCon, DataRow, BaseDetail).ToString();
                }
                if (CaseList is { Count: > 0 }) {
                    foreach (JsonItem L in CaseList) {
                        if (string.Equals(CaseCon, L.Name, StringComparison.OrdinalIgnoreCase)) {
                            return UltraCompiler.CompileUltra(User, RunOption, Base, null, L.ToString(), DataRow, BaseDetail);
                        }
                    }
                }
            } else {
                // Without a selector, every non-empty key is run through the condition parser, and
                // the first true one is used.
                if (CaseList is { Count: > 0 }) {
                    foreach (JsonItem L in CaseList) {
                        if (!string.IsNullOrEmpty(L.Name) && ConditionCompiler.Parser(User, RunOption, L.Name, DataRow, BaseDetail)) {
                            return UltraCompiler.CompileUltra(User, RunOption, Base, null, L.ToString(), DataRow, BaseDetail);
                        }
                    }
                }
            }
            return !string.IsNullOrEmpty(CaseElse) ? UltraCompiler.CompileUltra(User, RunOption, Base, null, CaseElse, DataRow, BaseDetail) : new ActionResult(ResultType.Successful);
        }
    }
}
/// <summary>
/// Runs the DATABASE block text through UltraData with program-sourced options and reports only the
/// status.
/// </summary>
internal static class UltraCodeDataBase {
    /// <summary>
    /// On success, the result carries the status alone; on failure, it also carries the query's
    /// note. No data rows are returned. When UltraData returns null, the result is Null with the
    /// EmptyQuery message.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail) {
        using (SqlOption Param = new SqlOption(SqlSource.Program)) {
            using (AdvData DT = UltraData.Compile(User, RunOption, Param, Item.ToString(), DataRow, BaseDetail)) {
                if (DT != null) {
                    return DT.SqlResult.ResultType == ResultType.Successful ? new ActionResult(DT.SqlResult.ResultType) : new ActionResult(DT.SqlResult.ResultType, DT.SqlResult.Note);
                }
                return new ActionResult(ResultType.Null, User.Message(Messages.EmptyQuery));
            }
        }
    }
}
/// <summary>
/// Builds a TextBox cell from optional tagged parts of the block and renders it with
/// ElementCompiler using the run's draw options.
/// </summary>
internal static class UltraCodeElement {
    public static ActionResult Compile(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail) {
        var Elem = Item.ToString();
        using (AdvObjectItem Cell = new AdvObjectItem(string.Empty, ComponentType.TextBox)) {
            // The whole [DATA] part is removed from Elem before the other tags are read, so tags
            // inside the data text are not taken as element parts.
            if (Elem.Contains("[DATA]") && Elem.Contains("[/DATA]")) {
                string DataCon;
                DataCon = Code.GetInBetween(Elem, "[DATA]", "[/DATA]", 0, out _);
                Elem = Elem.Replace("[DATA]" + DataCon + "[/DATA]", string.Empty);
                if (Code.CheckShortCode(DataCon)) {
                    DataCon = ShortCodes.Compile(User, RunOption, DataCon, DataRow, BaseDetail);
                }
                using (SqlOption Options = new SqlOption(SqlSource.Program)) {
                    Cell.Data = UltraData.Compile(User, RunOption, Options, DataCon, DataRow, BaseDetail);
                }
            }
            if (Elem.Contains("[NAME]") && Elem.Contains("[/NAME]")) {
                string NameCon;
                NameCon = Code.GetInBetween(Elem, "[NAME]", "[/NAME]", 0, out _);
                if (Code.CheckShortCode(NameCon)) {
                    Cell.ItemName = ShortCodes.Compile(User, RunOption, NameCon, DataRow, BaseDetail);
                }
            }
            if (Elem.Contains("[TYPE]") && Elem.Contains("[/TYPE]")) {
                string TypeCon;
                TypeCon = Code.GetInBetween(Elem, "[TYPE]", "[/TYPE]", 0, out _);
                if (Code.CheckShortCode(TypeCon)) {
                    TypeCon = ShortCodes.Compile(User, RunOption, TypeCon, DataRow, BaseDetail);
                }
                // A numeric TYPE is used directly as the element id; otherwise the type is looked
                // up by name, and an unknown name leaves the cell's default id.
                if (int.TryParse(TypeCon, out var N)) {
                    Cell.ElementId = N;
                } else {
                    var E = Elements.getByName(TypeCon);
                    if (E != null) {
                        Cell.ElementId = E.Id;
                    }
                }
            }
            if (Elem.Contains("[VALUE]") && Elem.Contains("[/VALUE]")) {
                string ValCon;
                ValCon = Code.GetInBetween(Elem, "[VALUE]", "[/VALUE]", 0, out _);
                if (Code.CheckShortCode(ValCon)) {
                    ValCon = ShortCodes.Compile(User, RunOption, ValCon, DataRow, BaseDetail);
                }
                // The value is stored as an ActionResult wrapping the resolved text.
                Cell.Value = new ActionResult(ValCon);
            }
            if (Elem.Contains("[DEFAULT]") && Elem.Contains("[/DEFAULT]")) {
                string DefCon;
                DefCon = Code.GetInBetween(Elem, "[DEFAULT]", "[/DEFAULT]", 0, out _);
                if (Code.CheckShortCode(DefCon)) {
                    DefCon = ShortCodes.Compile(User, RunOption, DefCon, DataRow, BaseDetail);
                }
                Cell.ItemDefault = DefCon;
            }
            if (Elem.Contains("[PLACEHOLDER]") && Elem.Contains("[/PLACEHOLDER]")) {
                string HolderCon;
                HolderCon = Code.GetInBetween(Elem, "[PLACEHOLDER]", "[/PLACEHOLDER]", 0, out _);
                if (Code.CheckShortCode(HolderCon)) {
                    HolderCon = ShortCodes.Compile(User, RunOption, HolderCon, DataRow, BaseDetail);
                }
                Cell.ItemPlaceHolder = HolderCon;
            }
            return ElementCompiler.Compile(User, RunOption, Cell, RunOption.DrawOption, DataRow, BaseDetail);
        }
    }
}
/// <summary>
/// Evaluates arithmetic written as text, with operands that may be numbers, short codes or function
/// calls, and returns a decimal result.
/// </summary>
public static class UltraCodeMath {
    /// <summary>
    /// Used to decide whether a string still needs splitting; parentheses are included, so any
    /// operand containing "(" is sent back to Compile.
    /// </summary>
    static readonly string[] Operations = ["(", ")", "+", "-", "*", "/", "%"];

    /// <summary>
    /// Resolves one operand to text. An operand that still contains an operator or parenthesis is
    /// evaluated recursively and formatted back with the user's number format. Otherwise it is
    /// treated as a whole short code in brackets, a function call, or text with embedded short
    /// codes. Plain text is returned unchanged for the caller's number parse.
    /// </summary>
    private static string ParserOperation(AdvUser User, RunOption RunOption, string Operation, AdvDataRow DataRow,
        JsonList BaseDetail, bool ResultMinify = false) {
        if (Code.Contains(Operation, Operations)) {
            // DeepLevel++ passes the current level and advances the shared counter on RunOption
            // for every nested evaluation.
            return Compile(User, RunOption, Operation, DataRow, RunOption.DeepLevel++, BaseDetail).
                ToString("R", User.NumberFormat(RunOption).Format);
        } else {
            if (Operation.StartsWith("[") && Operation.EndsWith("]")) {
                Operation = ShortCodes.Compile(User, RunOption, Operation, DataRow, BaseDetail);
            } else if (Operation.Contains('(') && Operation.Contains(')')) {
                Operation = UltraCompiler.RunFunction(User, RunOption, null, null, Operation, DataRow, BaseDetail, ResultMinify);
            } else {
                if (Operation.Contains('[') && Operation.Contains(']')) {
                    Operation = ShortCodes.Compile(User, RunOption, Operation, DataRow, BaseDetail);
                }
            }
            return Operation;
        }
    }
    /// <summary>
    /// Short codes in the MATH body are resolved first, so data values are substituted before the
    /// arithmetic runs.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem Item, AdvDataRow DataRow,
        JsonList BaseDetail) {
        var Func = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(Item.ToString(), "[MATH]", "[/MATH]"), DataRow, BaseDetail);
        return new ActionResult(Compile(User, RunOption, Func, DataRow, RunOption.DeepLevel++, BaseDetail)
            .ToString("R", User.NumberFormat(RunOption).Format));
    }
    /// <summary>
    /// Replaces the group found by GetTagBetween with its computed value, then splits the
    /// expression once at a single operator and evaluates both sides recursively. The operator kind
    /// is chosen in the order *, /, +, -, %, and the split uses that operator's first occurrence.
    /// Example: "(1+2)*4" resolves the group to 3, giving "3*4", which splits at "*" into 3 and 4
    /// and returns 12. Any failure returns -1.
    /// </summary>
    public static decimal Compile(AdvUser User, RunOption RunOption, string Operation, AdvDataRow DataRow, int DeepLevel, JsonList BaseDetail) {
        Operation = Operation.Trim();
        if (Operation.Contains('(')) {
            var PCon = Code.GetTagBetween(Operation, "(", ")", 0, out var OperationIndex);
            // An opening parenthesis without a matching group makes the whole expression fail with
            // -1.
            if (OperationIndex == -1) {
                return decimal.MinusOne;
            }
            var PF = "(" + PCon + ")";
            var PN = Compile(User, RunOption, PCon, DataRow, DeepLevel++, BaseDetail);
            Operation = Operation.Replace(PF, PN.ToString("R", User.NumberFormat(RunOption).Format));
        }
        // A leading minus on a string that already parses as a number is a sign, not a
        // subtraction, so "-5" skips the split and returns -5.
        if (Code.Contains(Operation, Operations) && !(Operation.StartsWith("-") && AdvNumber.TryParse(User.NumberFormat(RunOption), Operation, out decimal _))) {
            var OperationStr = "*";
            var Start = Operation.IndexOf("*");
            if (Start == -1) {
                OperationStr = "/";
                Start = Operation.IndexOf("/");
            }
            if (Start == -1) {
                OperationStr = "+";
                Start = Operation.IndexOf("+");
            }
            if (Start == -1) {
                OperationStr = "-";
                // The minus search starts at index 1, so a sign at position 0 is never taken as
                // the operator.
                Start = Operation.IndexOf("-", 1);
            }
            if (Start == -1) {
                OperationStr = "%";
                Start = Operation.IndexOf("%");
            }
            var Item1 = ParserOperation(User, RunOption, Operation.Substring(0, Start), DataRow, BaseDetail);
            var Item2 = ParserOperation(User, RunOption, Operation.Substring(Start + OperationStr.Length), DataRow, BaseDetail);
            // Both operands must parse in the user's number format; if either fails, the result is
            // -1.
            if (AdvNumber.TryParse(User.NumberFormat(RunOption), Item1, out decimal I1) &&
                AdvNumber.TryParse(User.NumberFormat(RunOption), Item2, out decimal I2)) {
                switch (OperationStr) {
                    case "+":
                        return I1 + I2;
                    case "-":
                        return I1 - I2;
                    case "*":
                        return I1 * I2;
                    // Decimal division and remainder by zero throw DivideByZeroException rather
                    // than returning -1.
                    case "/":
                        return I1 / I2;
                    case "%":
                        return I1 % I2;
                    default:
                        return decimal.MinusOne;
                }
            } else {
                return decimal.MinusOne;
            }
        } else {
            // A string with no operators must parse as a single number, otherwise -1 is returned.
            if (AdvNumber.TryParse(User.NumberFormat(RunOption), Operation, out decimal I)) {
                return I;
            }
            return decimal.MinusOne;
        }
    }
}
