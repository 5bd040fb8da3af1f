/*
 * Turns template text that holds bracketed blocks (sections, function calls, try, for, detail, raw
 * and similar) into output text. Parsing (ParserCode for sections, ParserFunction for other
 * blocks) cuts each block out, stores it as an item and leaves a numbered placeholder,
 * [_ULTRACODEn] or [_ULTRAFAUNCTIONn], in the remaining text. Compiling (CompileDetail,
 * CompileFunction) runs short codes on that remaining text, then runs each item and puts its
 * output in place of its placeholder. Section items get data through GetData and repeat their data
 * piece once per row in CompileSection; function-call text is split by ParserParameter into nested
 * lists and evaluated innermost first. Parsed items are cached on Ultra, UltraItem, UltraString
 * and Function objects, and RunOption.DeepLevel with Platform.Ready limits recursion.
 */
using System;
using System.Text;

public static class UltraCompiler
{
    /// <summary>
    /// Picks a section's rows from its lowercased Name. An empty Name reuses Base.Data, or else
    /// Data, wrapped in a new AdvData. A "detail:" or "detail." prefix reads a detail list, a name
    /// with both parentheses runs a while-function, and anything else is passed to the section's
    /// OnDetail callback. For example, "Detail:Orders" becomes "orders" with the Detail source.
    /// Every other case returns null, which CompileDetail treats as "no rows".
    /// </summary>
    private static AdvData GetData(AdvUser User, RunOption RunOption, Ultra Base, Ultra UltraSection, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(UltraSection.Name))
        {
            if (Base != null && Base.Data != null)
                return new AdvData(Base.Data);
            else if (Data != null)
                return new AdvData(Data);
            else
                return null;
        }
        // Lowercasing here makes the prefix checks case-insensitive. It also means function names
        // and their parameters reach CompileWhileFunction in lower case.
        string UltraString = UltraSection.Name.ToLower();
        UltraSourceData SourceType = UltraSourceData.DataBase;
        if (UltraString.StartsWith("detail:") || UltraString.StartsWith("detail."))
        {
            SourceType = UltraSourceData.Detail;
            UltraString = UltraString.Replace("detail:", "").Replace("detail.", "");
        }
        else if (UltraString.Contains('(') && UltraString.Contains(')'))
            SourceType = UltraSourceData.Function;
        switch (SourceType)
        {
            case UltraSourceData.Function:
                // A function source has no UltraItem of its own, so null is passed. The whole
                // lowercased name, such as "rows(a,b)", is parsed again inside
                // CompileWhileFunction.
                return CompileWhileFunction(User, RunOption, Base, null, UltraString, Data, DataRow, BaseDetail);
            case UltraSourceData.Detail:
                // Only a found detail entry that has child Items becomes data. Its item count is
                // passed as the row count for the new AdvData.
                JsonItem DetailData = RunOption.SelectDetail(UltraString, DataRow, BaseDetail);
                if (DetailData != null)
                    if (DetailData.Items != null)
                        return JsonCompiler.ToData(User, RunOption, DetailData.Items, DetailData.Items.Count);
                break;
            case UltraSourceData.DataBase:
                if (Code.CheckShortCode(UltraString))
                    UltraString = ShortCodes.Compile(User, RunOption, UltraString, DataRow, BaseDetail);
                // For a database source the query is not run here. OnDetail (OnBaseDetail, for
                // example) receives the section itself and builds its data from the section's
                // Name. A section without this callback gets no rows.
                if (UltraSection.OnDetail != null)
                    return UltraSection.OnDetail(User, RunOption, UltraSection, DataRow, BaseDetail);
                break;
        }
        return null;
    }
    /// <summary>
    /// Splits a flat comma-separated parameter string into a list whose entries are named Item0,
    /// Item1 and so on, by position. Tracing "a,b,c": the first comma gives "a" and leaves "b,c",
    /// then "b" leaves "c", and "c" has no comma, so it is taken whole and the loop ends. A
    /// trailing comma, as in "a,", leaves an empty remainder, so no empty last entry is added.
    /// </summary>
    public static JsonList ParserParam(String Params)
    {
        JsonList List = new JsonArray();
        String Param;
        int i = 0;
        while (!string.IsNullOrEmpty(Params))
        {
            // If an argument starts with a double quote, its value is taken from between single
            // quotes and wrapped back in single quotes. Without a closing mark, the rest of
            // Params is taken as the last argument.
            if (Params[0].Equals('"'))
            {
                int SPointIndex = 0;
                int EPointIndex;
                Param = "'" + Code.GetTagBetween(Params, '\'', '\'', SPointIndex, out EPointIndex) + "'";
                if (EPointIndex != -1)
                {
                    if (Params.Length > Param.Length)
                        Params = Params.Substring(Param.Length + 1);
                    else
                        Params = Params.Substring(Param.Length);
                }
                else
                {
                    Param = Params;
                    Params = string.Empty;
                }
            }
            else if (Params.Contains(','))
            {
                // Param stops before the first comma, and the +1 on the next line drops that comma
                // from the remainder.
                Param = Params.Substring(0, Params.IndexOf(','));
                Params = Params.Substring(Param.Length + 1);
            }
            else
            {
                Param = Params;
                Params = string.Empty;
            }
            // Double quotes inside a value become single quotes, so an argument never reaches the
            // list with a double quote in it.
            if (Param.Contains('"'))
                Param = Param.Replace('"', '\'');

            List.Append("Item" + i.ToString(), Param);
            i++;
        }
        return List;
    }
    /// <summary>
    /// Runs a registered while-function written as name(params) and returns the data it produces.
    /// The name is the text before the first '(' and the parameters are the text between the first
    /// '(' and the last ')'; both are lowercased. For example, "Rows(A,B)" gives "rows" and "a,b".
    /// The text must contain '(' and ')', because Substring throws on the -1 index it would
    /// otherwise get.
    /// </summary>
    public static AdvData CompileWhileFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, String FunctionName, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionName.Substring(0, FunctionName.IndexOf('(')).ToLower();
        string Params = FunctionName.Substring(FunctionName.IndexOf('(') + 1, FunctionName.LastIndexOf(')') - FunctionName.IndexOf('(') - 1).ToLower();
        // Work continues only when the lookup gives an entry that has a FunctionWhile delegate.
        // Otherwise the call is logged and null is returned.
        Function Function = Application.WhileFunctions[Name];
        if (Function != null && Function.FunctionWhile != null)
        {
            JsonList ParamList = new JsonArray();
            try
            {
                // Parameters that hold nested calls are parsed into a tree, and each named entry
                // is evaluated by CompileFunction. Its result string overwrites the entry's Value
                // before the while-function runs. Flat parameters are split by position with
                // ParserParam.
                if (Params.Contains('(') && Params.Contains(')'))
                {
                    ParamList = ParserParameter(User, RunOption, Params);
                    if (ParamList != null)
                        if (ParamList.Count > 0)
                        {
                            // The nesting level goes up before the nested calls run.
                            // Platform.Ready checks this value elsewhere to stop runaway
                            // recursion. It is lowered again after the nested calls finish.
                            RunOption.DeepLevel++;
                            try
                            {
                                foreach (JsonItem ResultParam in ParamList)
                                    if (!string.IsNullOrEmpty(ResultParam.Name))
                                        ResultParam.Value = CompileFunction(User, RunOption, Base, UltraItem, ResultParam.Name, ResultParam.Items, DataRow, BaseDetail).ToString();
                            }
                            finally
                            {
                                RunOption.DeepLevel--;
                            }
                        }
                }
                else
                    ParamList = ParserParam(Params);
                // The delegate gets the parameter list, the outer data and the row. The list is
                // disposed in the finally block once the delegate returns, so the delegate must
                // not keep a reference to it.
                return Function.FunctionWhile(User, RunOption, ParamList, Data, DataRow, BaseDetail);
            }
            finally
            {
                ParamList.Dispose();
            }
        }
        else
            Application.Savelog(User, RunOption, LogType.EXCEPTION, ResultType.INPROCESS, "Section Compile", "Can not Convert Int", Application.SmartMessage(User, RunOption, BaseDetail, "13000:108", Params));
        // Reached only when no usable while-function was found; a failed run inside the try block
        // throws instead.
        return null;
    }
    /// <summary>
    /// Renders one section over its rows. The section's BeforeRow text comes first and is expanded
    /// for paging, then OnBeforeCompile. For each row it emits the row hooks, the TopRow and TopCol
    /// wrappers, the data template with nested items filled in, and then the BottomCol and
    /// BottomRow wrappers. OnAfterCompile and the paging-expanded AfterRow come last. Rows are laid
    /// out in a grid of ColCount columns, with RowCount grid rows per block.
    /// </summary>
    private static string CompileSection(AdvUser User, RunOption RunOption, Ultra Base, UltraItem ParserItem, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Stops a runaway nesting of sections before any output is built, returning the stop-loop
        // message as the whole section result.
        if (!Platform.Ready(User, RunOption, RunOption.DeepLevel))
            return User.Message(Messages.ErrorStopLoop);
        // Forcing both counts to at least 1 keeps the division and modulo in the row loop from
        // dividing by zero.
        if (ParserItem.Section.ColCount <= 0)
            ParserItem.Section.ColCount = 1;
        if (ParserItem.Section.RowCount <= 0)
            ParserItem.Section.RowCount = 1;
        // Going over MaxDataCount only writes a warning; all rows are still rendered. A
        // MaxDataCount of -1 turns the check off.
        if (ParserItem.Section.Paging != null)
            if (ParserItem.Section.Paging.MaxDataCount != -1 && Data.Count > ParserItem.Section.Paging.MaxDataCount)
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, "Section Parser", "Overflow Row", "Overflow Row Count " + Data.DataCount.ToString());

        ActionResult Result = new ActionResult(ResultType.OK);
        // BeforeRow goes through ParserPaging, so a [PAGING] block placed before the rows is
        // expanded with the page values.
        if (ParserItem.Section.BeforeRow != null)
            if (!ParserItem.Section.BeforeRow.IsNullOrWhiteSpace())
                Result.Append(ParserPaging(User, RunOption, Base, ParserItem, ParserItem.Section, ParserItem.Section.BeforeRow, Data, DataRow, BaseDetail));
        if (ParserItem.Section.OnBeforeCompile != null)
            Result.Append(ParserItem.Section.OnBeforeCompile.Compile(User, RunOption, Data, DataRow, BaseDetail));
        if (Data != null && Data.Count > 0)
        {
            foreach (AdvDataRow Row in Data)
            {
                // Called once per row, before any output for that row.
                User.ResetCount(RunOption);
                // Grid position from the row index. With ColCount 3 and RowCount 2, row 7 gives
                // TypeIndex 1 and Counter 2, then block Index 2/2 = 1 and Counter 2%2 = 0. So row
                // 7 sits in block 1, grid row 0, column 1.
                int TypeIndex = Row.Index % ParserItem.Section.ColCount;
                int Counter = Row.Index / ParserItem.Section.ColCount;
                // The _SectionIndex, _RowIndex, _ColIndex, _ColCount and _RowCount attributes
                // exist only when the section uses a grid. A single-column, single-row section
                // leaves Row.Attributes as it is.
                if (ParserItem.Section.RowCount > 1 || ParserItem.Section.ColCount > 1)
                {
                    int Index = Counter / ParserItem.Section.RowCount;
                    if (ParserItem.Section.RowCount > 1)
                        Counter = Counter % ParserItem.Section.RowCount;
                    Row.Attributes = new JsonObject();
                    Row.Attributes.Add("_SectionIndex", Index);
                    Row.Attributes.Add("_RowIndex", Counter);
                    Row.Attributes.Add("_ColIndex", TypeIndex);
                    Row.Attributes.Add("_ColCount", ParserItem.Section.ColCount);
                    Row.Attributes.Add("_RowCount", ParserItem.Section.RowCount);
                }
                if (Base.OnDrawRow != null)
                    Base.OnDrawRow(User, RunOption, Base, Row, BaseDetail);

                if (Base.OnBeforeRow != null)
                    Result.Append(Base.OnBeforeRow.Compile(User, RunOption, Data, Row, BaseDetail));

                // TopRow opens a grid row at column 0. When RowCount is 1, Counter%1 is always 0,
                // so with ColCount 3 it appears before rows 0, 3 and 6. When RowCount is above 1,
                // Counter has already been reduced modulo RowCount, so TopRow appears only at the
                // start of each block.
                if (ParserItem.Section.TopRow != null)
                    if (!ParserItem.Section.TopRow.IsNullOrWhiteSpace())
                        if (Counter % ParserItem.Section.RowCount == 0 && TypeIndex == 0)
                            Result.Append(CompileUltra(User, RunOption, Base, ParserItem.Section.TopRow, Row, BaseDetail));
                if (ParserItem.Section.TopCol != null)
                    if (!ParserItem.Section.TopCol.IsNullOrWhiteSpace())
                        if (TypeIndex == 0)
                            Result.Append(CompileUltra(User, RunOption, Base, ParserItem.Section.TopCol, Row, BaseDetail));
                // The row's data template is short-coded against the row first. Any nested items
                // are then compiled into their [_ULTRACODEn] placeholders by CompileDetail, with
                // this row as context.
                string ColResult = ShortCodes.Compile(User, RunOption, ParserItem.UltraCode, Row, BaseDetail);
                if (ParserItem.Section.Items != null && ParserItem.Section.Items.Count > 0)
                    Result.Append(CompileDetail(User, RunOption, Base, ParserItem.Section.Items, ColResult, Data, Row, BaseDetail));
                else
                    Result.Append(ColResult);

                // BottomCol closes a grid row at the last column or at the last data row. With 7
                // rows and ColCount 3 it comes after rows 2, 5 and 6.
                if (ParserItem.Section.BottomCol != null)
                    if (!ParserItem.Section.BottomCol.IsNullOrWhiteSpace())
                        if (TypeIndex + 1 == ParserItem.Section.ColCount || Row.Index + 1 == Data.DataCount)
                            Result.Append(CompileUltra(User, RunOption, Base, ParserItem.Section.BottomCol, Row, BaseDetail));
                // BottomRow needs the last column and also either the end of a block or the last
                // data row. So when the data ends partway through a grid row, BottomCol is emitted
                // but BottomRow is not.
                if (ParserItem.Section.BottomRow != null)
                    if (!ParserItem.Section.BottomRow.IsNullOrWhiteSpace())
                        if (TypeIndex + 1 == ParserItem.Section.ColCount)
                            if ((Counter + 1) % ParserItem.Section.RowCount == 0 || Row.Index + 1 == Data.DataCount)
                                Result.Append(CompileUltra(User, RunOption, Base, ParserItem.Section.BottomRow, Row, BaseDetail));
                if (Base.OnAfterRow != null)
                    Result.Append(Base.OnAfterRow.Compile(User, RunOption, Data, Row, BaseDetail));

                // Ends the loop once the row index reaches Data.Count, so rows past Count are
                // never rendered even if the enumeration would yield them.
                if (Row.Index + 1 > Data.Count)
                    break;
            }
        }
        if (ParserItem.Section.OnAfterCompile != null)
            Result.Append(ParserItem.Section.OnAfterCompile.Compile(User, RunOption, Data, DataRow, BaseDetail));
        // AfterRow is expanded for paging the same way as BeforeRow, so a pager can sit either
        // above or below the rows.
        if (ParserItem.Section.AfterRow != null)
            if (!ParserItem.Section.AfterRow.IsNullOrWhiteSpace())
                Result.Append(ParserPaging(User, RunOption, Base, ParserItem, ParserItem.Section, ParserItem.Section.AfterRow, Data, DataRow, BaseDetail));

        return Result.ToString();
    }
    /// <summary>
    /// Fills each [_ULTRACODEn] placeholder in ResultValue with the output of the matching parsed
    /// item. Items are compiled against a copy of BaseDetail into which the current row's columns
    /// are written. Section items fetch their data and render through CompileSection, or through
    /// their no-data text when there are no rows. Other items are parsed into function items once,
    /// and the parse is cached, then compiled. An error in one item puts its message in that item's
    /// place, and the other items still run.
    /// </summary>
    public static string CompileDetail(AdvUser User, RunOption RunOption, Ultra Base, in UltraItems ParserItems, string ResultValue, in AdvData Data, in AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (ParserItems != null)
        {
            try
            {
                if (!Platform.Ready(User, RunOption, RunOption.DeepLevel))
                    return User.Message(Messages.ErrorStopLoop);

                // NewDetail is a per-call copy that is disposed at the end, so detail changes made
                // while compiling items stay local. Row column values replace detail entries of
                // the same name.
                using (JsonList NewDetail = new JsonArray(BaseDetail))
                {
                    if (DataRow != null && DataRow.Columns != null && DataRow.Columns.Count > 0)
                        foreach (string Name in DataRow.Columns)
                            NewDetail.AddReplace(Name, DataRow[Name]);
                    NewDetail.ChangeType(DataSource.Application);
                    if (ParserItems != null && ParserItems.Count > 0)
                    {
                        foreach (UltraItem ParserItem in ParserItems)
                        {
                            String ResultString;
                            if (ParserItem.UltraType == UltraType.SECTION && ParserItem.Section != null)
                            {
                                try
                                {
                                    // The data built for each section is disposed right after that
                                    // section renders. A section with an empty name therefore
                                    // works on a fresh AdvData wrapper around the parent's data.
                                    using (AdvData NewData = GetData(User, RunOption, Base, ParserItem.Section, Data, DataRow, NewDetail))
                                    {
                                        // Sections with rows render through CompileSection with
                                        // the section itself passed as Base, so the row hooks come
                                        // from that section. No rows, or null data, leads to the
                                        // no-data branch.
                                        if (NewData == null || NewData.Count == 0)
                                        {
                                            // The SQL note is added to the caller's BaseDetail,
                                            // not to the local copy, so _Message is still there
                                            // after this method returns.
                                            if (NewData != null && NewData.SqlResult != null)
                                                BaseDetail.Add("_Message", NewData.SqlResult.Note);

                                            if (ParserItem.Section.OnNoSection != null)
                                                ResultString = ParserItem.Section.OnNoSection(User, RunOption, ParserItem.Section, DataRow, BaseDetail).ToString();
                                            else if (ParserItem.Section.NoSection != null && ParserItem.Section.NoSection.Contains('['))
                                            {
                                                if (UltraCodes.ContainsUltraType(ParserItem.Section.NoSection.ToString()))
                                                    ResultString = CompileUltra(User, RunOption, Base, ParserItem.Section.NoSection, DataRow, BaseDetail).ToString();
                                                else
                                                    ResultString = ShortCodes.Compile(User, RunOption, ParserItem.Section.NoSection.ToString(), DataRow, BaseDetail);
                                            }
                                            else if (ParserItem.Section.NoSection != null)
                                                ResultString = ParserItem.Section.NoSection.ToString();
                                            else
                                                ResultString = null;
                                        }
                                        else
                                            ResultString = CompileSection(User, RunOption, ParserItem.Section, ParserItem, NewData, DataRow, NewDetail);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The exception message is written into the output in place of
                                    // the section, so rendering goes on with the next item.
                                    Application.Savelog(User, RunOption, LogType.ERROR, ResultType.INPROCESS, Application.Title(Titles.Section), "Section Compile Detail", "File Code : 13000" + ex.Message);
                                    ResultString = "File Code : 13000" + ex.Message;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // The item's text is parsed into function items on first use
                                    // and kept on the item, so later rows reuse the same parse.
                                    if (ParserItem.UltraItems == null)
                                        ParserItem.UltraItems = ParserFunction(User, RunOption, ParserItem.ToString());
                                    ResultString = CompileFunction(User, RunOption, Base, ParserItem, ParserItem.UltraItems, DataRow, NewDetail).ToString();
                                }
                                catch (Exception ex)
                                {
                                    Application.Savelog(User, RunOption, LogType.ERROR, ResultType.INPROCESS, Application.Title(Titles.Function), "Section Compile Detail", "File Code : 13000" + ex.Message);
                                    ResultString = "File Code : 13000" + ex.Message;
                                }
                            }
                            // Placeholder numbers match the item's Index from parsing, for example
                            // Index 2 goes with "[_ULTRACODE2]". Replace changes every occurrence,
                            // and a null result removes the placeholder.
                            if (ResultString != null)
                                ResultValue = ResultValue.Replace("[_ULTRACODE" + ParserItem.Index.ToString() + "]", ResultString);
                            else
                                ResultValue = ResultValue.Replace("[_ULTRACODE" + ParserItem.Index.ToString() + "]", string.Empty);
                        }
                    }

                    if (NewDetail != null)
                        if (NewDetail.Count < 0)
                            foreach (JsonItem Item in NewDetail)
                                if (Item.SourceType == DataSource.Client)
                                    BaseDetail.AddReplace(Item.Name, Item.Value);
                }
            }
            catch (Exception ex)
            { Application.Savelog(User, RunOption, LogType.ERROR, ResultType.INPROCESS, Application.Title(Titles.Function), "Section Compile Detail", "File Code : 13000" + ex.Message); }
        }
        // If an error stops the loop, the text is returned with only the placeholders filled so
        // far.
        return ResultValue;
    }
    /// <summary>
    /// Works out the paging values for a section's BeforeRow or AfterRow text and expands any
    /// [PAGING] block in it. With 250 rows and PagingCount 10, MaximumPage is 25. Page 3 gives
    /// EndPage 8, which is raised to 10 because there are more than 10 pages, so StartPage is 1.
    /// Page 15 gives EndPage 20 and StartPage 11. The text is then compiled with a detail copy that
    /// holds Page, PagingCount, MaximumPage, Active, ActivePage, _DataCount, _Count and
    /// _TableIndex.
    /// </summary>
    private static ActionResult ParserPaging(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, Ultra UltraSection, UltraString UltraPaging, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (JsonList NewDetail = new JsonArray(BaseDetail))
        {
            int Index = 1;
            // TryParse sets Index to 0 when it fails, so the page is put back to 1 on purpose; a
            // missing or non-numeric Page always means page 1.
            if (BaseDetail["Page"] != null)
                if (!int.TryParse(BaseDetail["Page"].ToString(), out Index))
                    Index = 1;

            NewDetail.AddReplace("Page", Index.ToString());

            // The application-wide MaxRowCount is the page size unless the section sets a non-zero
            // PagingCount.
            int PagingCount = Application.MaxRowCount;
            if (UltraSection.Paging != null)
                if (UltraSection.Paging.PagingCount != 0)
                    PagingCount = UltraSection.Paging.PagingCount;

            // The page size is turned into a float so the division keeps its fraction and Ceiling
            // rounds up. For example, 95 rows with 10 per page gives 10 pages.
            int MaximumPage = Convert.ToInt32(Math.Ceiling(Data.DataCount / Convert.ToSingle(PagingCount)));
            int EndPage = Index + 5 > MaximumPage ? MaximumPage : Index + 5;
            if (MaximumPage > 10 && EndPage < 10)
                EndPage = 10;
            int StartPage = EndPage > 10 ? EndPage - 9 : 1;

            NewDetail.Add("PagingCount", PagingCount);
            NewDetail.Add("MaximumPage", MaximumPage);
            NewDetail.Add("Active", Index);
            NewDetail.Add("ActivePage", Index);
            NewDetail.AddReplace("_DataCount", Data.DataCount.ToString());
            NewDetail.AddReplace("_Count", Data.Count.ToString());
            NewDetail.AddReplace("_TableIndex", Data.TableIndex.ToString());

            // A [PAGING] block is filled only when paging is on and the rows need more than one
            // page; otherwise the markers, and any text between them, are removed. The section's
            // Paging object must not be null when the text holds [PAGING], because IsPaging is
            // read without a check.
            if (UltraPaging.ToString().Contains("[PAGING]"))
            {
                if (UltraSection.Paging.IsPaging && Data.DataCount != 0 && Data.DataCount > PagingCount)
                {
                    // A bare [PAGING] with no closing tag means a built-in pager. The whole paging
                    // text is replaced by the rendered pager element, whose OnPaging event points
                    // at PagingUrl and whose value is the current page.
                    if (!UltraPaging.Contains("[/PAGING]"))
                    {
                        using (AdvObjectItem PagingItem = new AdvObjectItem(UltraSection.Paging.PagingDivName, ComponentType.Pager))
                        {
                            PagingItem.AddEvent(ItemEvent.OnPaging, UltraSection.Paging.PagingUrl);
                            PagingItem.AddAttribute(ItemAttribute.PagingCount, PagingCount);
                            PagingItem.Value = new ActionResult(Index.ToString());
                            UltraPaging = new UltraString(ElementCompiler.Compile(User, RunOption, PagingItem, RunOption.DrawOption, DataRow, BaseDetail));
                        }
                    }
                    var PagingStr = Code.GetInBetween(UltraPaging.ToString(), "[PAGING]", "[/PAGING]", 0, out int NextTag);

                    // Between [PAGING] and [/PAGING] is a template for one page link. The whole
                    // marked block is replaced by the page list built from StartPage to EndPage by
                    // the other overload.
                    if (NextTag != -1)
                        UltraPaging.Replace("[PAGING]" + PagingStr + "[/PAGING]", ParserPaging(User, RunOption, PagingStr, StartPage, EndPage, MaximumPage, DataRow, NewDetail).ToString());
                }
                else
                {
                    if (UltraPaging.Contains("[/PAGING]"))
                    {
                        var PagingStr = Code.GetInBetween(UltraPaging.ToString(), "[PAGING]", "[/PAGING]", 0, out int NextTag);
                        if (NextTag != -1)
                            UltraPaging.Replace("[PAGING]" + PagingStr + "[/PAGING]", "");
                    }
                    else
                        UltraPaging.Replace("[PAGING]", "");
                }

            }
            // The final compile uses NewDetail, so short codes in the paging text can read the
            // page values added above.
            return CompileUltra(User, RunOption, Base, UltraPaging, DataRow, NewDetail);
        }
    }
    /// <summary>
    /// Repeats the page-link template once per page from StartPage to EndPage. Each copy gets its
    /// own detail in which Page and PageIndex are that page number. If the range does not reach
    /// page 1, page 1 and "..." come first; if it stops short of MaxPage, "..." and the last page
    /// come at the end. With StartPage 11, EndPage 20 and MaxPage 25, the result is 1, ..., 11 to
    /// 20, ..., 25.
    /// </summary>
    private static ActionResult ParserPaging(AdvUser User, RunOption RunOption, String PagingStr, int StartPage, int EndPage, int MaxPage, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult NewContent = new ActionResult(ResultType.OK);
        if (StartPage > 1)
        {
            using (JsonList PageDetail = new JsonArray(BaseDetail))
            {
                PageDetail.AddReplace("Page", 1);
                PageDetail.AddReplace("PageIndex", 1);
                NewContent.Append(ShortCodes.Compile(User, RunOption, PagingStr, DataRow, PageDetail));
                NewContent.Append("...");
            }
        }
        for (int i = StartPage; i <= EndPage; i++)
        {
            using (JsonList PageDetail = new JsonArray(BaseDetail))
            {
                PageDetail.AddReplace("Page", i);
                PageDetail.AddReplace("PageIndex", i);
                NewContent.Append(ShortCodes.Compile(User, RunOption, PagingStr, DataRow, PageDetail));
            }
        }
        if (EndPage < MaxPage)
        {
            using (JsonList PageDetail = new JsonArray(BaseDetail))
            {
                PageDetail.AddReplace("Page", MaxPage);
                PageDetail.AddReplace("PageIndex", MaxPage);
                NewContent.Append("...");
                NewContent.Append(ShortCodes.Compile(User, RunOption, PagingStr, DataRow, PageDetail));
            }
        }
        // The joined links get one more short-code pass with the outer detail, so codes that do
        // not depend on the page are resolved as well.
        return ShortCodes.Compile(User, RunOption, NewContent, DataRow, BaseDetail, 0, false);
    }
    /// <summary>
    /// Rewrites the older [ENDDATA], [ENDCOL] and [ENDROW] tags as [/DATA], [/COL] and [/ROW], then
    /// checks that opening and closing tags occur equally often. Because the checks are an else-if
    /// chain, only the first unbalanced tag kind is logged. The text is returned either way, so an
    /// unbalanced template still goes on to parsing.
    /// </summary>
    public static string UpdateSection(AdvUser User, RunOption RunOption, string Html)
    {
        if (Html.Contains("[ENDDATA]") || Html.Contains("[ENDCOL]") || Html.Contains("[ENDROW]"))
        {
            StringBuilder HtmlResult = new StringBuilder(Html);
            HtmlResult.Replace("[ENDDATA]", "[/DATA]").Replace("[ENDCOL]", "[/COL]").Replace("[ENDROW]", "[/ROW]");
            Html = HtmlResult.ToString();
        }
        // Counting "[SECTION" takes in opening tags that carry attributes, such as "[SECTION
        // name=x]", so each of them needs its own [/SECTION].
        if (Html.Contains("[SECTION") && Code.CountOccurrences(Html, "[SECTION") != Code.CountOccurrences(Html, "[/SECTION]"))
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Section), "Section is not validate", "SECTION Is not Equal");
        }
        else if (Html.Contains("[NOSECTION]") && Code.CountOccurrences(Html, "[NOSECTION]") != Code.CountOccurrences(Html, "[/NOSECTION]"))
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Section), "Section is not validate", "NOSECTION Is not Equal");
        }
        else if (Html.Contains("[ROW]") && Code.CountOccurrences(Html, "[ROW]") != Code.CountOccurrences(Html, "[/ROW]"))
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Section), "Section is not validate", "ROW Is not Equal");
        }
        else if (Html.Contains("[COL]") && Code.CountOccurrences(Html, "[COL]") != Code.CountOccurrences(Html, "[/COL]"))
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Section), "Section is not validate", "COL Is not Equal");
        }
        else if (Html.Contains("[DATA]") && Code.CountOccurrences(Html, "[DATA]") != Code.CountOccurrences(Html, "[/DATA]"))
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Section), "Section is not validate", "DATA Is not Equal");
        }
        return Html;
    }
    public static UltraItems ParserCode(AdvUser User, RunOption RunOption, Ultra Ultra, AdvObjectItem BaseItem, String UltraText, int UltraLevel)
    {
        var ResultItem = new UltraItems();
        try
        {
            // The level goes up before parsing, so the top call, which passes 0, works at level 1.
            // Only level-1 sections take the grid counts and hooks from the base Ultra.
            UltraLevel++;
            UltraText = UpdateSection(User, RunOption, UltraText);

            int Index;
            UltraCode UltraItem = UltraCodes.FirstUltraType(UltraText, 0, out Index);
            if (UltraItem != null)
            {
                string ResultString;
                UltraItem Item;
                int Counter = 0;
                while (UltraItem != null && Counter < Application.MaxActionRun)
                {
                    // Nesting deeper than MaxActionRun writes an error text into UltraCode and
                    // throws. The method's own catch logs it and returns ResultItem, so the caller
                    // gets that error text as the template.
                    if (UltraLevel > Application.MaxActionRun)
                    {
                        Application.Savelog(User, RunOption, LogType.ERROR, ResultType.INPROCESS, Application.Title(Titles.Function), User.Message(Messages.ErrorStopLoop), Application.Title(Titles.Code) + ":" + UltraText);
                        ResultItem.UltraCode = User.Title(Titles.Error) + ":" + User.Message(Messages.ErrorStopLoop);
                        throw new ArgumentException("Parameter cannot be null", "original");
                    }
                    // The placeholder number is the loop count, and CompileDetail matches it
                    // against each item's Index when it puts results back.
                    string ChangeTag = "[_ULTRACODE" + Counter.ToString() + "]";
                    int NextTag;
                    if (UltraItem.UltraType == UltraType.SECTION)
                    {
                        ResultString = Code.GetTagBetween(UltraText, "[SECTION", "[/SECTION]", 0, out NextTag);
                        if (NextTag != -1)
                        {
                            // 8 is the length of "[SECTION". With NextTag at the start of the
                            // closing tag, subtracting the body length and 8 lands on the opening
                            // bracket. For "ab[SECTION x]Y[/SECTION]", the body " x]Y" has length
                            // 4, NextTag is 14 and TempIndex is 2.
                            int TempIndex = NextTag - ResultString.Length - 8;
                            StringBuilder CompileSectionStr = new StringBuilder("[SECTION" + ResultString + "[/SECTION]");
                            int TempIndex2 = UltraText.IndexOf("[/NOSECTION]", NextTag);
                            if (TempIndex2 > 0)
                            {
                                string NoSectionCode = UltraText.Substring(NextTag + 10, TempIndex2 - NextTag + 2);
                                if (!NoSectionCode.Contains("[/SECTION]"))
                                    CompileSectionStr.Append(NoSectionCode);
                            }
                            // The section text, plus its no-data part if one was joined, is cut
                            // out of the template in one piece and replaced by the placeholder.
                            UltraText = UltraText.Substring(0, TempIndex) + ChangeTag + UltraText.Substring(TempIndex + CompileSectionStr.Length);

                            Item = ResultItem.Append(UltraItem.UltraType, string.Empty);
                            if (UltraLevel == 1)
                                Item.Section = ParserRootSection(Ultra, CompileSectionStr.ToString(), out Item.UltraCode);
                            else
                                Item.Section = ParserSubSection(Ultra, CompileSectionStr.ToString(), out Item.UltraCode);
                            // Parser returns the section's data piece through Item.UltraCode, and
                            // that piece is parsed for its own nested blocks. When any are found,
                            // the item's code becomes the nested text with its placeholders in
                            // place.
                            Item.Section.Items = ParserCode(User, RunOption, Item.Section, BaseItem, Item.UltraCode.ToString(), UltraLevel);
                            if (Item.Section.Items != null)
                                if (Item.Section.Items.Count != 0)
                                    Item.UltraCode = Item.Section.Items.UltraCode;
                        }
                    }
                    else
                    {
                        // Non-section blocks are stored with their start and end markers, and only
                        // the first occurrence of that exact text is replaced.
                        ResultString = Code.GetTagBetween(UltraText, UltraItem.Starter, UltraItem.Ended, 0, out NextTag);
                        if (NextTag != -1)
                        {
                            ResultString = UltraItem.Starter + ResultString + UltraItem.Ended;
                            int StartPoint = UltraText.IndexOf(ResultString);

                            UltraText = UltraText.Substring(0, StartPoint) + ChangeTag + UltraText.Substring(StartPoint + ResultString.Length);
                            _ = ResultItem.Append(UltraItem.UltraType, ResultString);
                        }
                    }
                    // The search goes on from the last match position, and the placeholders
                    // already put in the text are not matched as blocks.
                    UltraItem = UltraCodes.FirstUltraType(UltraText, Index, out Index);
                    Counter++;
                }
                ResultItem.UltraCode = UltraText;
                return ResultItem;
            }
            ResultItem.UltraCode = UltraText;
            return ResultItem;
        }
        catch (Exception error)
        {
            Application.Savelog(User, RunOption, LogType.EXCEPTION, ResultType.INCOMPATIBLE, "ParserCode", User.Message(Messages.ErrorInProcess), error.Message);
            return ResultItem;
        }
    }
    /// <summary>
    /// A top-level section inherits the base's grid counts and all row and compile hooks, which are
    /// set here in addition to whatever the Ultra constructor takes from Base.
    /// </summary>
    private static Ultra ParserRootSection(Ultra Base, string Section, out string Result)
    {
        return Parser(new Ultra(Base) { RowCount = Base.RowCount, ColCount = Base.ColCount, OnBeforeCompile = Base.OnBeforeCompile, OnAfterCompile = Base.OnAfterCompile, OnBeforeRow = Base.OnBeforeRow, OnAfterRow = Base.OnAfterRow, OnDrawRow = Base.OnDrawRow }, Section, out Result);
    }
    private static Ultra ParserSubSection(Ultra Base, string Section, out string Result)
    {
        // Nested sections are built from Base without setting the grid counts or hooks, so they
        // rely on their own attributes and on the constructor.
        return Parser(new Ultra(Base), Section, out Result);
    }
    private static Ultra Parser(Ultra UltraSection, string Section, out string Result)
    {
        int Counter = 0;
        string ParamString = Code.GetTagBetween(Section, '[', ']', Counter, out int NextTag);
        if (NextTag != -1)
            if (!string.IsNullOrEmpty(ParamString) && ParamString != "SECTION")
            {
                // Removes the 7-character word "SECTION" before splitting on spaces. For "[SECTION
                // name=orders colcount=3]" this gives an empty piece, "name=orders" and
                // "colcount=3". Values that contain spaces are therefore cut at the first space.
                ParamString = ParamString[7..];
                foreach (var Param in ParamString.Split(' '))
                {
                    if (Param.Contains('='))
                    {
                        string Action = Param[..Param.IndexOf('=')];
                        string Value = Param[(Param.IndexOf('=') + 1)..];
                        // One layer of single or double quotes is removed, so name='x' and
                        // name="x" both give x.
                        if (Value.StartsWith('\'') && Value.EndsWith('\''))
                            Value = Value[1..(Value.Length - 1)];
                        if (Value.StartsWith('"') && Value.EndsWith('"'))
                            Value = Value[1..(Value.Length - 1)];
                        // Keys are matched without regard to case. Unknown keys, and numbers that
                        // fail to parse, leave the current value unchanged.
                        switch (Action.ToLower())
                        {
                            case "ultra":
                                break;
                            case "name":
                                UltraSection.Name = Value;
                                break;
                            case "colcount":
                                if (int.TryParse(Value, out int ColCount))
                                    UltraSection.ColCount = ColCount;
                                break;
                            case "rowcount":
                                if (int.TryParse(Value, out int RowCount))
                                    UltraSection.RowCount = RowCount;
                                break;
                            case "ispaging":
                                // These paging keys write into UltraSection.Paging directly, so
                                // the Ultra must already have a Paging object.
                                UltraSection.Paging.IsPaging = Code.CheckBoolean(Value);
                                break;
                            case "pagingcount":
                                if (int.TryParse(Value, out int PagingCount))
                                    UltraSection.Paging.PagingCount = PagingCount;
                                break;
                            case "maxcount":
                                if (int.TryParse(Value, out int MaximumCount))
                                    UltraSection.Paging.MaxDataCount = MaximumCount;
                                break;
                            case "querysource":
                            case "source":
                                if (int.TryParse(Value, out int Source))
                                    UltraSection.QuerySource = Source;
                                break;
                        }
                    }
                }
            }
        // From here on Section holds only the text after the opening tag's closing bracket.
        if (NextTag != -1)
            Section = Section[(NextTag + 1)..];

        Result = Section;
        int RowStart = -1;
        if (Section.Contains("[ROW]") && Section.Contains("[/ROW]"))
            RowStart = Section.IndexOf("[ROW]");
        int DataStart = -1;
        if (Section.Contains("[DATA]") && Section.Contains("[/DATA]"))
            DataStart = Section.IndexOf("[DATA]");


        if (RowStart != -1 && DataStart != -1 && RowStart < DataStart)
        {
            // BeforeRow is the text before [ROW]. If that text opens a nested section, the first
            // [ROW] is taken to belong to it, and the search goes on past it; 5 is the length of
            // "[ROW]".
            string Result1 = Section[..Section.IndexOf("[ROW]")];
            if (Result1.ToString().Contains("[SECTION"))
                Result1 = Section[..Section.IndexOf("[ROW]", Result1.Length + 5)];
            UltraSection.BeforeRow = new UltraString(Result1);

            Counter = Result1.Length;
            string RowResult = Code.GetTagBetween(Section, "[ROW]", "[/ROW]", Counter, out NextTag);
            if (NextTag != -1)
            {
                // The row body must contain [COL], because IndexOf would give -1 and the range
                // would throw. TopRow is everything before the first [COL].
                UltraSection.TopRow = new UltraString(RowResult[..RowResult.IndexOf("[COL]")]);
                string TopCol = Code.GetInBetween(RowResult, "[COL]", "[DATA]", 0, out int TopColIndex);
                if (TopColIndex != -1)
                {
                    UltraSection.TopCol = new UltraString(TopCol);
                    // The data template is taken from the row body at TopColIndex, and BottomCol
                    // is the text between [/DATA] and [/COL].
                    Result = Code.GetTagBetween(RowResult, "[DATA]", "[/DATA]", TopColIndex - 1, out int BottomColIndex);
                    if (BottomColIndex != -1)
                    {
                        UltraSection.Section = new UltraString(Result);
                        string BottomCol = Code.GetInBetween(RowResult, "[/DATA]", "[/COL]", BottomColIndex, out int TempIndex);
                        if (TempIndex != -1)
                            UltraSection.BottomCol = new UltraString(BottomCol);
                    }
                }

                // BottomRow starts right after the last [/COL]; 6 is the length of "[/COL]".
                UltraSection.BottomRow = new UltraString(RowResult[(RowResult.LastIndexOf("[/COL]") + 6)..]);
            }
            // AfterRow is the text from the last [/ROW] up to [/SECTION].
            string DataResult = Code.GetInBetween(Section, "[/ROW]", "[/SECTION]", Section.LastIndexOf("[/ROW]") - 1, out NextTag);
            if (NextTag != -1)
                UltraSection.AfterRow = new UltraString(DataResult);
        }
        else if (DataStart != -1)
        {
            // The list layout sets the row and column wrappers to null, so CompileSection emits
            // only BeforeRow, the rows and AfterRow.
            UltraSection.TopRow = null;
            UltraSection.TopCol = null;
            string Result1 = Section[..Section.IndexOf("[DATA]")];
            if (Result1.Contains("[SECTION"))
                Result1 = Section[..Section.IndexOf("[DATA]", Result1.Length + 5)];
            UltraSection.BeforeRow = new UltraString(Result1);

            Counter = Result1.Length;
            Result = Code.GetTagBetween(Section, "[DATA]", "[/DATA]", Counter, out NextTag);
            if (NextTag != -1)
            {
                UltraSection.Section = new UltraString(Result);
                UltraSection.BottomCol = null;
                UltraSection.BottomRow = null;
                Counter = NextTag - 1;
                // If the text after [/DATA] opens a nested section, the nested section's own
                // [/SECTION] ended the cut too early. The rest, up to the last [/SECTION], is
                // appended so that AfterRow keeps the whole nested section.
                var AfterRow = new ActionResult(Code.GetInBetween(Section, "[/DATA]", "[/SECTION]", Counter, out NextTag));
                if (NextTag != -1)
                {
                    if (AfterRow.Contains("[SECTION"))
                        if (Section.IndexOf("[/SECTION]", NextTag) > -1)
                            AfterRow.Append(Section[NextTag..Section.LastIndexOf("[/SECTION]")]);
                    UltraSection.AfterRow = new UltraString(AfterRow.ToString());
                }
            }
        }
        else if (Section.Contains("[/SECTION]"))
        {
            UltraSection.BeforeRow = null;
            UltraSection.TopRow = null;
            UltraSection.TopCol = null;
            // Without layout tags the whole body up to the last [/SECTION] is the repeated
            // template, and all wrappers are cleared.
            Result = Section[..Section.LastIndexOf("[/SECTION]")];
            UltraSection.Section = new UltraString(Result);

            UltraSection.BottomCol = null;
            UltraSection.BottomRow = null;
            UltraSection.AfterRow = null;
        }

        int NoSectionStart = Section.LastIndexOf("[/SECTION]");
        if (NoSectionStart != -1)
        {
            // The no-data text is searched for only after the last [/SECTION]; 10 is the length of
            // that tag.
            var NoSectionStr = Code.GetInBetween(Section, "[NOSECTION]", "[/NOSECTION]", NoSectionStart + 10, out NextTag);
            if (NextTag != -1)
                UltraSection.NoSection = new UltraString(NoSectionStr);
        }
        return UltraSection;
    }
    /// <summary>
    /// Runs a try block in a child RunOption whose status starts at OK. The FINALLY part runs only
    /// when the body ends with status OK. A non-OK status with a CATCH part throws away all output
    /// so far and returns the catch output instead, and the parent then gets back the status the
    /// child started with. Without a catch, the parent gets the child's status if its enum value is
    /// larger.
    /// </summary>
    private static ActionResult RunTry(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string TryData, string TryFinally, string TryCatch, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var NewRunOption = new RunOption(RunOption, ActType.Try))
        {
            var TempResult = NewRunOption.RunStatus;
            NewRunOption.RunStatus = RunStatus.OK;
            ActionResult Result = CompileUltra(User, NewRunOption, Base, null, TryData, DataRow, BaseDetail);

            if (!string.IsNullOrEmpty(TryFinally) && NewRunOption.RunStatus == RunStatus.OK)
                Result.Append(CompileUltra(User, NewRunOption, Base, null, TryFinally, DataRow, BaseDetail));

            if (NewRunOption.RunStatus != RunStatus.OK)
            {
                if (!string.IsNullOrEmpty(TryCatch))
                {
                    Result.Clear();
                    Result.Append(CompileUltra(User, NewRunOption, Base, null, TryCatch, DataRow, BaseDetail));
                }
                else if (TempResult < NewRunOption.RunStatus)
                    TempResult = NewRunOption.RunStatus;
            }
            RunOption.RunStatus = TempResult;
            return Result;
        }
    }
    /// <summary>
    /// Gets rows from a while-function written as name(params) in ForAct, then compiles the DO
    /// template once per row. Each row gets Index and _Index set to its position. The detail copy
    /// holds the outer row's values, so the template can read both the loop row and the outer row.
    /// No rows gives empty output.
    /// </summary>
    private static ActionResult RunFor(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string ForAct, string ForData, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult ResultString = new ActionResult(ResultType.OK);
        using (AdvData Data = CompileWhileFunction(User, RunOption, Base, UltraItem, ForAct, null, DataRow, BaseDetail))
        {
            using (JsonList NewDetail = new JsonArray(BaseDetail))
            {
                if (DataRow != null && DataRow.Count > 0)
                    NewDetail.Append(DataRow.ToDetailList());
                if (Data != null && Data.Count > 0)
                {
                    foreach (AdvDataRow Row in Data)
                    {
                        Row.Add("Index", Row.Index);
                        Row.Add("_Index", Row.Index);
                        ResultString.Append(CompileUltra(User, RunOption, Base, null, ForData, Row, NewDetail));
                    }
                }
                if (NewDetail != null)
                    if (NewDetail.Count < 0)
                        foreach (JsonItem Item in NewDetail)
                            if (Item.SourceType == DataSource.Client)
                                BaseDetail.AddReplace(Item.Name, Item.Value);
            }
        }
        return ResultString;
    }
    /// <summary>
    /// Runs a FUNCTION block. A name such as "SQL12" or "data3" is cut down to the base name "sql"
    /// or "data", and its number is parsed into ProgramId; a suffix that is not numeric leaves 0. A
    /// name registered in UltraFunctions runs its own action with the split block details.
    /// Otherwise the DATA part is compiled as a plain template. Errors are logged and give a fixed
    /// error text.
    /// </summary>
    private static ActionResult Run(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string Function, FunctionDetail Functions, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            int ProgramId = Code.UserProgram;
            if (Function.StartsWith("sql", StringComparison.OrdinalIgnoreCase) && !string.Equals(Function, "sql", StringComparison.OrdinalIgnoreCase))
            {
                int.TryParse(Function.Replace("sql", "", StringComparison.OrdinalIgnoreCase), out ProgramId);
                Function = "sql";
            }
            if (Function.StartsWith("data", StringComparison.OrdinalIgnoreCase) && !string.Equals(Function, "data", StringComparison.OrdinalIgnoreCase))
            {
                int.TryParse(Function.Replace("data", "", StringComparison.OrdinalIgnoreCase), out ProgramId);
                Function = "data";
            }
            UltraFunctionItem UltraItemFunction = UltraFunctions.GetItem(Function);
            if (UltraItemFunction != null)
            {
                return UltraItemFunction.Action(User, RunOption, Base, UltraItem, Functions, DataRow, BaseDetail);
            }
            return CompileUltra(User, RunOption, Base, UltraItem, Functions.Data.ToString(), DataRow, BaseDetail);
        }
        catch (Exception error)
        {
            Application.Savelog(User, RunOption, LogType.EXCEPTION, ResultType.INPROCESS, "Run Ultra Function", Function, error.Message);
            return new ActionResult("ERROR ULTRAFUNCTION RUN");
        }
    }


    /// <summary>
    /// Compiles free text in one of three ways: full parsing and item compilation when it holds
    /// block tags, short codes only when it holds any square brackets, and unchanged otherwise. The
    /// parsed items here are temporary and are disposed after use.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow, JsonList BaseDetail, int DeepLevel = 0, bool ResultMinify = false)
    {
        if (UltraCodes.ContainsUltraType(Html))
        {
            using (UltraItems UltraParserItems = ParserFunction(User, RunOption, Html))
                return CompileFunction(User, RunOption, null, null, UltraParserItems, DataRow, BaseDetail);
        }
        else if (Html.Contains('[') && Html.Contains(']'))
            return new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, BaseDetail));
        else
            return new ActionResult(Html);
    }
    /// <summary>
    /// Compiles a stored template piece. When it holds block tags, an UltraItem is created once and
    /// kept on the UltraString, and the overload it calls caches the parse on that item. So a piece
    /// rendered for many rows is parsed only once. A null piece gives an empty OK result.
    /// </summary>
    public static ActionResult CompileUltra(AdvUser User, RunOption RunOption, Ultra Base, UltraString Item, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item != null)
        {
            var Content = Item.ToString();
            if (UltraCodes.ContainsUltraType(Content))
            {
                if (Item.UltraItem == null)
                {
                    Item.UltraItem = new UltraItem(Content);
                }
                return CompileUltra(User, RunOption, Base, Item.UltraItem, Content, DataRow, BaseDetail);
            }
            else
                return new ActionResult(ShortCodes.Compile(User, RunOption, Content, DataRow, BaseDetail));
        }
        else
            return new ActionResult(ResultType.OK);
    }
    /// <summary>
    /// With an item, the first parse is kept on Item.UltraItems, and later calls with the same item
    /// reuse it even if Html differs. Without an item, the parse is made for this call only and
    /// disposed afterwards.
    /// </summary>
    public static ActionResult CompileUltra(AdvUser User, RunOption RunOption, Ultra Base, UltraItem Item, string Html, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (UltraCodes.ContainsUltraType(Html))
        {
            if (Item != null)
            {
                if (Item.UltraItems == null)
                    Item.UltraItems = ParserFunction(User, RunOption, Html);

                return CompileFunction(User, RunOption, Base, Item, Item.UltraItems, DataRow, BaseDetail);
            }
            using (UltraItems UltraParserItems = ParserFunction(User, RunOption, Html))
                return CompileFunction(User, RunOption, Base, Item, UltraParserItems, DataRow, BaseDetail);
        }
        else
            return new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, BaseDetail));
    }
    /// <summary>
    /// Renders a whole Ultra against the given data. The data is stored on the Ultra first, so
    /// sections with an empty name can reuse it through GetData. The template in _Html is parsed
    /// into Items only once. _Html is then overwritten with the rendered output, and later calls
    /// rely on the cached Items rather than on _Html.
    /// </summary>
    public static string CompileUltra(AdvUser User, RunOption RunOption, Ultra Ultra, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            Ultra.Data = Data;
            if (Ultra.Items == null)
            {
                Ultra.Items = ParserCode(User, RunOption, Ultra, Ultra.BaseItem, Ultra._Html, 0);
            }

            // Short codes are resolved on the placeholder text first, and CompileDetail then puts
            // each item's output in place of its placeholder.
            Ultra._Html = ShortCodes.Compile(User, RunOption, Ultra.Items.UltraCode, DataRow, BaseDetail);
            if (Ultra.Items != null)
                Ultra._Html = CompileDetail(User, RunOption, Ultra, Ultra.Items, Ultra._Html, Data, DataRow, BaseDetail);
            return Ultra._Html;
        }
        catch (Exception Error)
        {
            Application.Savelog(User, RunOption, LogType.EXCEPTION, ResultType.INPROCESS, "ParserHtml", "Error", Application.SmartMessage(User, RunOption, BaseDetail, "13400:472", Error.Message));
            if (Ultra._Html.ToString().Contains("[SECTION") && Ultra._Html.ToString().Contains("[/SECTION]"))
                Ultra._Html.Replace("[SECTION", "[ERROR-SECTION").Replace("[/SECTION]", "[/ERROR-SECTION]");
            return Ultra._Html;
        }
    }
    /// <summary>
    /// Runs the section's query for its program and renders the result. When paging is on and there
    /// is no OnPaging callback, the query is paged using the page index from the detail. With
    /// OnPaging, the callback's trimmed output is taken as the total row count, and the unpaged
    /// result's table is told that count. A user without the program gets the select-program error
    /// text.
    /// </summary>
    public static ActionResult CompileQuery(AdvUser User, RunOption RunOption, Ultra Ultra, string Query, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Program))
        {
            Option.ProgramId = Ultra.ProgramId;
            if (User.Program(RunOption, Ultra.ProgramId) != null)
            {
                int MaxRow = 0;
                if (Ultra.Paging != null)
                    if (Ultra.Paging.IsPaging)
                    {
                        if (Ultra.Paging.OnPaging == null)
                        {
                            using (SqlPaging Paging = new SqlPaging(Code.GetPageIndex(BaseDetail), Ultra.Paging.PagingCount))
                            {
                                using (AdvData Data = UltraData.Compile(User, RunOption, Option, Paging, Query, DataRow, BaseDetail))
                                    return new ActionResult(CompileUltra(User, RunOption, Ultra, Data, DataRow, BaseDetail));
                            }
                        }
                        // A callback result that is not a number leaves MaxRow at 0, so the row
                        // count from the query itself is kept.
                        if (!int.TryParse(Code.Trim(Ultra.Paging.OnPaging(User, RunOption, "OnPaging", BaseDetail)), out MaxRow))
                            MaxRow = 0;
                    }
                using (AdvData Data = UltraData.Compile(User, RunOption, Option, Query, DataRow, BaseDetail))
                {
                    if (MaxRow != 0 && Data != null && Data.Table != null)
                        Data.Table.SetDataCount(MaxRow, Ultra.Paging.PagingCount, 0);
                    return new ActionResult(CompileUltra(User, RunOption, Ultra, Data, DataRow, BaseDetail));
                }
            }
            return new ActionResult(User.Message(Messages.ErrorSelectProgram));
        }
    }
    /// <summary>
    /// Compiles a parsed function template. Short codes run on the text that holds the
    /// [_ULTRAFAUNCTIONn] placeholders, then each item is run and its output replaces the
    /// placeholder that carries its Index. An exception gives a fixed error text instead of partial
    /// output.
    /// </summary>
    public static ActionResult CompileFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem2, in UltraItems UltraItems, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            if (!Platform.Ready(User, RunOption, RunOption.DeepLevel))
                return new ActionResult(ResultType.INCOMPATIBLE, User.Message(Messages.ErrorStopLoop));
            string Result = ShortCodes.Compile(User, RunOption, UltraItems.UltraCode, DataRow, BaseDetail);
            if (UltraItems != null)
                if (UltraItems.Count > 0)
                    foreach (UltraItem UltraItem in UltraItems)
                    {
                        ActionResult ResultString = Run(User, RunOption, Base, UltraItem, DataRow, BaseDetail);
                        Result = Result.Replace("[_ULTRAFAUNCTION" + UltraItem.Index.ToString() + "]", ResultString.ToString());
                    }
            return new ActionResult(Result);
        }
        catch (Exception error)
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, "Compile Function", User.Message(Messages.ErrorInParser), error.Message);
            return new ActionResult("ERROR ULTRAFUNCTION: Compile Function");
        }
    }
    /// <summary>
    /// Dispatches one parsed block by its type, and each branch returns that block's output.
    /// Branches that need inner markers, FUNCTION needing [DATA], TRY needing [FINALLY] or [CATCH],
    /// FOR needing [DO] and DETAIL needing [DATA], log a warning and return error text when a
    /// marker is missing. Types that are not listed give an empty OK result.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, Ultra Base, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.UltraType == UltraType.IF)
        {
            ActionResult result = ConditionCompiler.CompileUltra(User, RunOption, Base, Item, Item.UltraCode, DataRow, BaseDetail);
            // Any [return] marker left in the condition output is removed before that output is
            // used.
            if (result.Contains("[return]"))
                result.Replace("[return]", string.Empty);
            return result;
        }
        else if (Item.UltraType == UltraType.FUNCTION)
        {
            string Content = Item.ToString();
            if (Content.Contains("[DATA]") && Content.Contains("[/DATA]"))
            {
                // The function name is the text between [FUNCTION] and [DATA], and the body is the
                // text between [DATA] and [/DATA]. An [OPTION] part is used only when it is found
                // complete.
                string Function = Code.GetTagBetween(Content, "[" + UltraType.FUNCTION + "]", "[DATA]", 0);
                string Data = Code.GetTagBetween(Content, "[DATA]", "[/DATA]", 0);
                string Option = string.Empty;
                if (Content.Contains("[OPTION]") && Content.Contains("[/OPTION]"))
                {
                    var Value = Code.GetInBetween(Content, "[OPTION]", "[/OPTION]", 0, out int NextTag);
                    if (NextTag != -1)
                        Option = Value;
                }
                using (var UltraFunctionDetail = new FunctionDetail(Function, Data, Option))
                    return Run(User, RunOption, Base, Item, Function, UltraFunctionDetail, DataRow, BaseDetail);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, UltraType.FUNCTION.ToString(), "Function", User.Message(Messages.ErrorFindItem) + "[DATA] or [/DATA]");
                return new ActionResult(User.Message(Messages.ErrorInParser) + ":" + User.Title(Titles.Function));
            }
        }
        else if (Item.UltraType == UltraType.TRY)
        {
            string TryAction = Code.GetTagBetween(Item.ToString(), "[" + UltraType.TRY + "]", "[/" + UltraType.TRY + "]", 0);
            if (TryAction.Contains("[" + UltraType.FINALLY + "]") || TryAction.Contains("[" + UltraType.CATCH + "]"))
            {
                string TryDataStr = "";
                string TryFinallyStr = "";
                string TryCatchStr = "";
                if (TryAction.Contains("[" + UltraType.FINALLY + "]"))
                {
                    // Expected order is body, then [FINALLY], then [CATCH]. 9 and 7 are the
                    // lengths of "[FINALLY]" and "[CATCH]". A [CATCH] placed before [FINALLY]
                    // would end up inside the body text.
                    TryDataStr = TryAction[..TryAction.IndexOf("[" + UltraType.FINALLY + "]")];
                    TryFinallyStr = TryAction[(TryAction.IndexOf("[" + UltraType.FINALLY + "]") + 9)..];

                    if (TryFinallyStr.Contains("[" + UltraType.CATCH + "]"))
                    {
                        TryCatchStr = TryFinallyStr[(TryFinallyStr.IndexOf("[" + UltraType.CATCH + "]") + 7)..];
                        TryFinallyStr = TryFinallyStr[..TryFinallyStr.IndexOf("[" + UltraType.CATCH + "]")];
                    }
                }
                else
                {
                    TryDataStr = TryAction[..TryAction.IndexOf("[" + UltraType.CATCH + "]")];
                    TryCatchStr = TryAction[(TryAction.IndexOf("[" + UltraType.CATCH + "]") + 7)..];
                }
                return RunTry(User, RunOption, Base, Item, TryDataStr, TryFinallyStr, TryCatchStr, DataRow, BaseDetail);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.TryFunction), "try", User.Message(Messages.ErrorFindItem) + "[" + UltraType.FINALLY + "] or [" + UltraType.CATCH + "]");
                return new ActionResult(User.Message(Messages.ErrorInParser) + ":" + User.Title(Titles.TryFunction));
            }
        }
        else if (Item.UltraType == UltraType.SECTION)
        {
            if (Item.Section == null)
            {
                // The section object is created from the item text on first use and kept on the
                // item. It takes the caller's OnDetail so that named sections can load their data.
                Item.Section = new Ultra(Item.ToString(), RunOption.Object);
                if (Base != null)
                    Item.Section.OnDetail = Base.OnDetail;
            }
            Item.Section.ResultMinify = RunOption.ResultMinify;
            // A child table in the current row's "Items" column becomes this section's data.
            // Otherwise the base's data is used, or none when there is no base.
            if (DataRow != null && DataRow["Items"] != null && DataRow["Items"] is AdvDataTable)
            {
                using (AdvData ItemData = new AdvData((AdvDataTable)DataRow["Items"]))
                    return Item.Section.Compile(User, RunOption, ItemData, DataRow, BaseDetail);
            }
            else
            {
                if (Base != null)
                    return Item.Section.Compile(User, RunOption, Base.Data, DataRow, BaseDetail);
                else
                    return Item.Section.Compile(User, RunOption, null, DataRow, BaseDetail);
            }
        }
        else if (Item.UltraType == UltraType.WHILE)
        {
            return UltraCodes.WhileOnUltra(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.FOR)
        {
            string TryAction = Code.GetTagBetween(Item.ToString(), "[" + UltraType.FOR + "]", "[/" + UltraType.FOR + "]", 0);
            if (TryAction.Contains("[" + UltraType.DO + "]"))
            {
                string ForAct = TryAction[..TryAction.IndexOf("[" + UltraType.DO + "]")];
                // 4 is the length of "[DO]"; the text before it is the data call, and the text
                // after it is the template for each row.
                string ForData = TryAction[(TryAction.IndexOf("[" + UltraType.DO + "]") + 4)..];
                return RunFor(User, RunOption, Base, Item, ForAct, ForData, DataRow, BaseDetail);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, UltraType.FOR.ToString(), "For", User.Message(Messages.ErrorFindItem) + "[" + UltraType.DO + "]");
                return new ActionResult("ERROR:" + User.Message(Messages.ErrorInParser));
            }
        }
        else if (Item.UltraType == UltraType.DETAIL)
        {
            string TryAction = Code.GetTagBetween(Item.ToString(), "[" + UltraType.DETAIL + "]", "[/" + UltraType.DETAIL + "]", 0);
            if (TryAction.Contains("[DATA]") && TryAction.Contains("[/DATA]"))
            {
                // DETAIL stores a named value in the shared detail and produces no output. For
                // "[DETAIL]title[DATA]Hi[/DATA][/DETAIL]" the detail gets title = Hi.
                string Name = TryAction[..TryAction.IndexOf("[DATA]")];
                string Value = "";
                if (TryAction.Contains("[/DATA]"))
                    Value = Code.GetTagBetween(TryAction, "[DATA]", "[/DATA]", 0);
                else
                    Value = TryAction[(TryAction.IndexOf("[DATA]") + 4)..];
                BaseDetail.Add(Name, Value);
                return new ActionResult(ResultType.OK);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, UltraType.DETAIL.ToString(), "Detail", User.Message(Messages.ErrorFindItem) + "[DATA] or [/DATA]");
                return new ActionResult("ERROR:" + User.Message(Messages.ErrorInParser));
            }
        }
        else if (Item.UltraType == UltraType.CASE)
        {
            return UltraCodeCase.Compile(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.GRAPH)
        {
            return UltraCodes.GraphOnUltra(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.NOTE)
        {
            // The NOTE body is compiled only when it holds short codes. Its output is thrown away,
            // so a note can have side effects but never shows in the result.
            string SQL = Code.GetTagBetween(Item.ToString(), "[" + UltraType.NOTE + "]", "[/" + UltraType.NOTE + "]", 0);
            if (Code.CheckShortCode(SQL))
                Compile(User, RunOption, SQL, DataRow, BaseDetail, 0);
            return new ActionResult(ResultType.OK);
        }
        else if (Item.UltraType == UltraType.RAW)
        {
            // RAW returns its body as written, with no short-code pass.
            string Result = Code.GetTagBetween(Item.ToString(), "[" + UltraType.RAW + "]", "[/" + UltraType.RAW + "]", 0);
            return new ActionResult(Result);
        }
        else if (Item.UltraType == UltraType.PAGE)
        {
            return UltraCodes.PageOnUltra(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.PLATFORM)
        {
            return new ActionResult(UltraPlatform.Compile(User, RunOption, Base, Item, DataRow, BaseDetail));
        }
        else if (Item.UltraType == UltraType.MATH)
        {
            return UltraCodeMath.Compile(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.DATABASE)
        {
            return UltraCodeDataBase.Compile(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else if (Item.UltraType == UltraType.ELEMENT)
        {
            return UltraCodeElement.Compile(User, RunOption, Base, Item, DataRow, BaseDetail);
        }
        else
            return new ActionResult(ResultType.OK);
    }
    public static UltraItems ParserFunction(AdvUser User, RunOption RunOption, string UltraHtml)
    {
        UltraItems ResultItems = new UltraItems();
        if (string.IsNullOrEmpty(UltraHtml))
        {
            ResultItems.UltraCode = string.Empty;
            return ResultItems;
        }
        int Counter = 0;
        int TempIndex = 0;
        try
        {
            if (UltraHtml.Contains("[ENDFUNCTION]") || UltraHtml.Contains("[ENDDATA]") || UltraHtml.Contains("[ENDOPTION]"))
                UltraHtml = UltraHtml.Replace("[ENDFUNCTION]", "[/FUNCTION]").Replace("[ENDDATA]", "[/DATA]").Replace("[ENDOPTION]", "[/OPTION]");
            UltraCode UltraItem = UltraCodes.MinimumIndex(UltraHtml);
            int NextTag;
            while (UltraItem != null && Counter < Application.MaxActionRun && UltraCodes.ContainsUltraType(UltraHtml))
            {
                string ChangeTag = "[_ULTRAFAUNCTION" + Counter.ToString() + "]";
                if (UltraItem.UltraType == UltraType.SECTION)
                {
                    var Item = new ActionResult(UltraItem.Starter + Code.GetTagBetween(UltraHtml, UltraItem.Starter, UltraItem.Ended, 0, out NextTag) + UltraItem.Ended);
                    if (NextTag != -1)
                    {
                        int TempIndex2 = UltraHtml.IndexOf("[/NOSECTION]", NextTag);
                        if (TempIndex2 > 0)
                        {
                            string NoSectionCode = UltraHtml.Substring(NextTag + 10, TempIndex2 - NextTag + 2);
                            if (!NoSectionCode.Contains("[/SECTION]"))
                                Item.Append(NoSectionCode);
                        }
                        ResultItems.Append(UltraItem.UltraType, Item.ToString());
                    }
                    else
                        ResultItems.Append(UltraItem.UltraType, "ERRORSECTION");
                    TempIndex = UltraHtml.IndexOf(Item.ToString());
                    if (TempIndex >= 0)
                        UltraHtml = UltraHtml.Substring(0, TempIndex) + ChangeTag + UltraHtml.Substring(TempIndex + Item.Length);
                }
                else if (UltraHtml.Contains(UltraItem.Starter) && UltraHtml.Contains(UltraItem.Ended))
                {
                    string Result = UltraItem.Starter + Code.GetTagBetween(UltraHtml, UltraItem.Starter, UltraItem.Ended, 0, out NextTag) + UltraItem.Ended;
                    if (NextTag != -1)
                        ResultItems.Append(UltraItem.UltraType, Result);
                    else
                        ResultItems.Append(UltraItem.UltraType, "ERRORFAUNCTION");
                    TempIndex = UltraHtml.IndexOf(Result);
                    if (TempIndex >= 0)
                        UltraHtml = UltraHtml.Substring(0, TempIndex) + ChangeTag + UltraHtml.Substring(TempIndex + Result.Length);
                }
                UltraItem = UltraCodes.MinimumIndex(UltraHtml);
                Counter++;
                // Reaching the limit is logged once, on the pass that reaches it, and the text
                // parsed so far is kept.
                if (Counter >= Application.MaxActionRun)
                    Application.Savelog(User, RunOption, LogType.ERROR, ResultType.INPROCESS, Application.Title(Titles.Function), Application.Message(Messages.ErrorStopLoop), "(Max:" + Application.MaxActionRun + ")");
            }
            ResultItems.UltraCode = UltraHtml;
        }
        catch (Exception error)
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, "Parser Function", User.Message(Messages.ErrorInParser), TempIndex.ToString() + ":" + error.Message);
        }
        return ResultItems;
    }
    /// <summary>
    /// Runs a named function from Application.Functions. A native delegate gets the parameter list
    /// directly. A template function gets each parameter with one layer of outer quotes removed and
    /// short-coded, stored as Param0, Param1 and so on in a detail copy, and then its template is
    /// compiled against that copy. For example, the parameters 'abc' and x become Param0 = abc and
    /// Param1 = x. An unknown function, or one with no body, returns its own name.
    /// </summary>
    private static FunctionResult RunFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string Function, AdvDataRow DataRow, JsonList BaseDetail, JsonList Detail, bool ResultMinify = true)
    {
        try
        {
            var FunctionItem = Application.Functions[Function];
            if (FunctionItem != null)
            {
                if (FunctionItem.FunctionRun != null)
                    return FunctionItem.FunctionRun(User, RunOption, Detail, DataRow, BaseDetail);
                else if (!string.IsNullOrEmpty(FunctionItem.FunctionValue))
                {
                    using (JsonList ParamsList = new JsonArray(BaseDetail))
                    {
                        int TempIndex = 0;
                        if (Detail != null)
                            if (Detail.Count > 0)
                                foreach (JsonItem Item in Detail)
                                {
                                    String ItemStr = Item.ToString();
                                    if (ItemStr.StartsWith('\'') && ItemStr.EndsWith('\''))
                                        ItemStr = ItemStr.Substring(1, ItemStr.Length - 2);
                                    if (ItemStr.StartsWith('"') && ItemStr.EndsWith('"'))
                                        ItemStr = ItemStr.Substring(1, ItemStr.Length - 2);
                                    ParamsList.Add("Param" + TempIndex.ToString(), ShortCodes.Compile(User, RunOption, ItemStr, DataRow, BaseDetail));
                                    TempIndex++;
                                }
                        // A template function is parsed only on first use, and the parse is stored
                        // on the function entry for every later call.
                        if (FunctionItem.UltraItems == null)
                            FunctionItem.UltraItems = ParserFunction(User, RunOption, FunctionItem.FunctionValue);
                        using (var NewResult = CompileFunction(User, RunOption, Base, UltraItem, FunctionItem.UltraItems, DataRow, ParamsList))
                            return new FunctionResult(Code.Trim(NewResult.ToString()));
                    }
                }
                else
                    Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Function), "Error Run Function:" + Function, Application.Message(Messages.ErrorEmptyResult));
            }
            else
                Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Function), "Error Run Function:" + Function, Application.Message(Messages.ErrorFindFunction));

            if (ResultMinify)
                return new FunctionResult(Code.Trim(Function));
            else
                return new FunctionResult(Function);
        }
        catch (Exception error)
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Function), "Error Run Function:" + Function + Function + " Status:", error.Message + DetailCompiler.SaveToJson(Detail, DataType.Array));
            return new FunctionResult("ERROR:" + Function);
        }
    }
    /// <summary>
    /// Evaluates nested call parameters innermost first. Each entry that has child items is
    /// replaced by that call's result string before the outer function runs, so in f(g(x)) g runs
    /// before f. A name rejected by Code.CheckName is logged and returned as the result.
    /// </summary>
    private static FunctionResult CompileFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string ActionName, JsonList Param, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Param != null && Param.Count > 0)
            foreach (JsonItem Item in Param)
            {
                if (Item.Items != null)
                    Item.Value = CompileFunction(User, RunOption, Base, UltraItem, Item.Name, Item.Items, DataRow, BaseDetail).ToString();
            }
        if (Code.CheckName(ActionName))
            return RunFunction(User, RunOption, Base, UltraItem, ActionName, DataRow, BaseDetail, Param);
        else
        {
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, Application.Title(Titles.Function), Application.Message(Messages.ErrorBadName), Application.Title(Titles.Function) + ":" + ActionName);
            if (RunOption.ResultMinify)
                return new FunctionResult(Code.Trim(ActionName));
            else
                return new FunctionResult(ActionName);
        }
    }
    /// <summary>
    /// Splits call text into a list; a call becomes an entry named by the function, with its
    /// argument text as Value, its full text in _Title and its arguments as child items. Tracing
    /// "sum(a,b),c": "sum(a,b)" is taken up to the closing parenthesis at EPointIndex and gets
    /// children a and b. The comma is skipped, and "c" becomes an unnamed entry. Text without both
    /// parentheses gives an empty list, and the loop is limited to MaxActionRun passes.
    /// </summary>
    private static JsonList ParserParameter(AdvUser User, RunOption RunOption, string Action)
    {
        JsonList List = new JsonArray();
        try
        {
            int Index = 0;
            if (Action.Contains('(') && Action.Contains(')'))
            {
                while (!string.IsNullOrEmpty(Action) && Index < Application.MaxActionRun)
                {
                    if (Action.Contains('('))
                    {
                        // Plain arguments that come before the first call are added as unnamed
                        // entries one at a time, so "x,f(y)" gives x and then parses f(y).
                        if (Action.Contains(',') && Action.IndexOf(',') < Action.IndexOf('('))
                        {
                            var ListParams = Action[..Action.IndexOf(',')].Split(',');
                            for (int i = 0; i < ListParams.Length; i++)
                                List.Append(string.Empty, ListParams[i]);
                            Action = Action.Substring(Action.IndexOf(',') + 1);
                        }
                        else if (Action.Contains('[') && Action.Contains(']') && Action.IndexOf("[") < Action.IndexOf('('))
                        {
                            // A bracketed short code that comes before the first '(' is kept whole
                            // up to its ']' as an unnamed entry, together with any parentheses
                            // inside it, and the comma after it is skipped.
                            int SPointIndex = 0;
                            Code.GetTagBetween(Action, '[', ']', SPointIndex, out int EPointIndex);
                            string Temp = Action.Substring(0, EPointIndex + 1);
                            if (Temp == Action)
                                Action = string.Empty;
                            else if (Temp.Length + 1 < Action.Length)
                                Action = Action.Substring(Temp.Length + 1);

                            string Name = string.Empty;
                            List.Append(Name, Temp);
                        }
                        else
                        {
                            int SPointIndex = 0;
                            Code.GetTagBetween(Action, '(', ')', SPointIndex, out int EPointIndex);
                            if (EPointIndex != -1)
                            {
                                string ParamStr = Action.Substring(0, EPointIndex + 1);
                                Action = Action.Substring(EPointIndex + 1);
                                if (!string.IsNullOrEmpty(Action) && Action.Substring(0, 1) == ",")
                                    Action = Action.Substring(1);
                                string Item = ParamStr[..ParamStr.IndexOf('(')];
                                SPointIndex = 0;
                                var ParamItem = Code.GetTagBetween(ParamStr, '(', ')', SPointIndex, out EPointIndex);
                                if (EPointIndex != -1)
                                {
                                    var Data = List.Append(Item, ParamItem);
                                    Data.AddAttribute("_Title", ParamStr);
                                    Data.Items = new JsonArray();
                                    // Arguments that contain calls are parsed recursively into
                                    // child items. Plain arguments are split on commas into
                                    // unnamed children, and an empty argument list gives no
                                    // children.
                                    if (ParamItem.Contains('(') && ParamItem.Contains(')'))
                                        Data.Items = ParserParameter(User, RunOption, ParamItem);
                                    else if (!string.IsNullOrEmpty(ParamItem))
                                    {
                                        var ListParams = ParamItem.Split(',');
                                        for (int i = 0; i < ListParams.Length; i++)
                                            Data.Items.Append("", ListParams[i]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string[] ListParams = Action.Split(',');
                        for (int i = 0; i < ListParams.Length; i++)
                            List.Append("", ListParams[i]);
                        Action = "";
                    }
                    Index++;
                }
            }
        }
        catch (Exception error)
        { Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, "Parser Parameter", User.Message(Messages.ErrorInParser), error.Message); }
        return List;
    }
    /// <summary>
    /// Loads a section's rows from a query stored in the object's options. The section's Name,
    /// after short codes, is the option key. A missing object or key gives null. The program comes
    /// from QuerySource in the detail, then from the object's options, and defaults to
    /// Code.UserProgram. A user without that program gets null.
    /// </summary>
    public static AdvData OnBaseDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SQL = UltraSection.Name;
        if (SQL.Contains('[') && SQL.Contains(']'))
            SQL = ShortCodes.Compile(User, RunOption, SQL, DataRow, BaseDetail);

        if (RunOption.Object == null || RunOption.Object.CheckOption(SQL) == false)
            return null;

        int PId = Code.UserProgram;
        if (BaseDetail != null && BaseDetail["QuerySource"] != null)
            int.TryParse(BaseDetail["QuerySource"].ToString(), out PId);
        else if (RunOption.Object.CheckOption("QuerySource"))
            int.TryParse(RunOption.Object.Options["QuerySource"].ToString(), out PId);
        using (SqlOption Option = new SqlOption(SqlSource.Program))
        {
            Option.ProgramId = PId;
            if (User.Program(RunOption, PId) != null)
            {
                if (UltraSection.Paging.IsPaging)
                {
                    int Index = 0;
                    // The page index defaults to 0 here when Page is missing, while ParserPaging
                    // defaults the displayed page to 1.
                    if (BaseDetail != null && BaseDetail["Page"] != null)
                        int.TryParse(BaseDetail["Page"].ToString(), out Index);

                    using (SqlPaging Paging = new SqlPaging(Index, RunOption.Object.PagingCount))
                    {
                        return UltraData.Compile(User, RunOption, Option, Paging, RunOption.Object.Options[SQL].ToString(), DataRow, BaseDetail);
                    }
                }
                else
                    return UltraData.Compile(User, RunOption, Option, RunOption.Object.Options[SQL].ToString(), DataRow, BaseDetail);
            }
            return null;
        }
    }
    /// <summary>
    /// Evaluates call text such as "upper(x),y" and joins the results in order. Named calls run
    /// through CompileFunction; unnamed plain values are added with a leading comma, so this gives
    /// the result of upper followed by ",y". Text that is empty after trimming, or whose '(' and
    /// ')' counts differ, such as "f(a", is rejected with a bad-command text before parsing.
    /// </summary>
    public static string RunFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, string Action, AdvDataRow DataRow, JsonList BaseDetail, bool ResultMinify = false)
    {
        if (!Platform.Ready(User, RunOption, RunOption.DeepLevel))
            return User.Message(Messages.ErrorStopLoop);

        Action = Code.Trim(Action);
        if (string.IsNullOrEmpty(Action) || Code.CountOccurrences(Action, '(') != Code.CountOccurrences(Action, ')'))
            return "ERROR ULTRAFUNCTION:Bad Command:" + Action;

        ActionResult Result = new ActionResult(ResultType.OK);
        try
        {
            using (JsonList Param = ParserParameter(User, RunOption, Action))
            {
                if (Param != null)
                    if (Param.Count > 0)
                        foreach (JsonItem Item in Param)
                        {
                            if (!string.IsNullOrEmpty(Item.Name))
                                Result.Append(CompileFunction(User, RunOption, Base, UltraItem, Item.Name, Item.Items, DataRow, BaseDetail).ToString());
                            else
                                Result.Append("," + Item.Value);
                        }
            }
        }
        catch (Exception error)
        { Application.Savelog(User, RunOption, LogType.WARNING, ResultType.INPROCESS, "Run Action", "Action", "21000" + ":" + Action + ":" + error.Message + Action + ":"); }
        if (ResultMinify)
            return Code.Trim(Result.ToString());
        else
            return Result.ToString();
    }
}
