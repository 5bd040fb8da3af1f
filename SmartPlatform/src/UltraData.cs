/*
 * Turns the platform's bracket-tagged query text into AdvData results. The public Compile
 * overloads first expand embedded ultra functions by writing each item's output back into the
 * parsed text. They then pass either a DATABASE item's body or the rewritten text to
 * CompileNoPaging or CompilePaging. Those route a [DATABASE] block by its [TYPE] tag to the JSON,
 * text, function or database handlers, and send any other text as raw SQL to the query object that
 * GetQueryBase picks. CompileDatabase and SelectData read further tags (SOURCE, BUSINESS, PROGRAM,
 * TABLENAME, QUERY, STOREDPROCEDURE, TABLEINDEX, NULLABLE) and write page settings into the shared
 * SqlPaging. The Create overloads build Value/Title rows from arrays, JSON lists and enums.
 */
using System;
using System.IO;

public static class UltraData
{
    /// <summary>
    /// Picks the query executor. When RunOption carries a QueryConnection attribute, the named
    /// connection of the user's current business is used; otherwise the query object of the program
    /// given by SqlOption.ProgramId is used. Callers treat a null return as a missing connection
    /// and return an Error AdvData.
    /// </summary>
    private static AdvQueryBase GetQueryBase(AdvUser User, RunOption RunOption, SqlOption SqlOption)
    {
        // A QueryConnection attribute never falls back to the program query: if the business has
        // no connection list, or no connection by that name, control drops to the null return.
        if (RunOption.CheckAttribute(ObjectAttribute.QueryConnection))
        {
            string ConnectName = RunOption.GetAttribute(ObjectAttribute.QueryConnection);
            Business Bunsiness = User.Business(RunOption);
            if (Bunsiness.Connections != null && Bunsiness.Connections.Contains(ConnectName))
            {
                return Bunsiness.Connections[ConnectName].GetQuery(User, RunOption);
            }
        }
        else
        {
            return User.Program(RunOption, SqlOption.ProgramId).Query(User, RunOption);
        }
        // Reached only when a QueryConnection name was set but could not be resolved.
        return null;
    }

    /// <summary>
    /// Expands ultra functions in SqlQuery and runs the result without paging. Empty or null text
    /// returns Success with index -1 and no data, and text with no ultra type goes straight to
    /// CompileNoPaging.
    /// </summary>
    public static AdvData Compile(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(SqlQuery))
        {
            return new AdvData(ResultType.Success, -1, "");
        }
        if (UltraCodes.ContainsUltraType(SqlQuery))
        {
            using (UltraItems Items = UltraCompiler.ParserFunction(User, RunOption, SqlQuery))
            {
                // Holds the result of the most recent DATABASE item or IF recursion. A later such
                // item overwrites it, so the last one in Items order is the one returned.
                AdvData ReturnData = null;
                foreach (UltraItem Item in Items)
                {
                    if (Item.UltraType == UltraType.IF)
                    {
                        string IFValue = ConditionCompiler.ParserHtml(User, RunOption, Item.UltraCode, DataRow, BaseDetail);
                        // Each parsed item stands in Items.UltraCode as a placeholder built from
                        // its Index. For Index 2, the text "[_ULTRAFAUNCTION2]" is replaced with
                        // the evaluated condition output.
                        Items.UltraCode = Items.UltraCode.Replace("[_ULTRAFAUNCTION" + Item.Index + "]", IFValue);
                        if (UltraCodes.ContainsUltraType(IFValue))
                        {
                            // An IF branch whose chosen text still holds ultra codes is compiled
                            // on its own, and its data replaces the compiled whole text as the
                            // result.
                            ReturnData = Compile(User, RunOption, SqlOption, IFValue, DataRow, BaseDetail);
                        }
                    }
                    else if (Item.UltraType != UltraType.DATABASE)
                    {
                        // Other function items are run for their value, which is spliced into the
                        // text as a string through ToString.
                        string IFValue = UltraCompiler.Run(User, RunOption, null, Item, DataRow, BaseDetail).ToString();
                        Items.UltraCode = Items.UltraCode.Replace("[_ULTRAFAUNCTION" + Item.Index + "]", IFValue);
                    }
                    else if (Item.UltraType == UltraType.DATABASE)
                    {
                        // A DATABASE item is run at once on its own code. Its result wins over the
                        // rewritten text unless a later item replaces it.
                        ReturnData = CompileNoPaging(User, RunOption, SqlOption, Item.UltraCode, DataRow, BaseDetail);
                    }
                }
                if (ReturnData != null)
                {
                    return ReturnData;
                }
                // No item produced data directly, so the text with every placeholder substituted
                // is run as one query.
                return CompileNoPaging(User, RunOption, SqlOption, Items.UltraCode, DataRow, BaseDetail);
            }
        }
        else
        {
            return CompileNoPaging(User, RunOption, SqlOption, SqlQuery, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Same expansion as the non-paging Compile, but DATABASE items and the final text go through
    /// CompilePaging with the caller's SqlPaging. Those steps can change the PageIndex and
    /// PagingCount of that SqlPaging.
    /// </summary>
    public static AdvData Compile(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(SqlQuery))
        {
            return new AdvData(ResultType.Success, -1, "");
        }
        if (UltraCodes.ContainsUltraType(SqlQuery))
        {
            using (UltraItems Items = UltraCompiler.ParserFunction(User, RunOption, SqlQuery))
            {
                AdvData ReturnData = null;
                foreach (UltraItem Item in Items)
                {
                    if (Item.UltraType == UltraType.IF)
                    {
                        string IFValue = ConditionCompiler.ParserHtml(User, RunOption, Item.UltraCode, DataRow, BaseDetail);
                        Items.UltraCode = Items.UltraCode.Replace("[_ULTRAFAUNCTION" + Item.Index + "]", IFValue);
                        if (UltraCodes.ContainsUltraType(IFValue))
                        {
                            // The recursion calls the six-argument overload, so an IF branch that
                            // holds ultra codes runs through CompileNoPaging and ignores
                            // SqlPaging.
                            ReturnData = Compile(User, RunOption, SqlOption, IFValue, DataRow, BaseDetail);
                        }
                    }
                    else if (Item.UltraType != UltraType.DATABASE)
                    {
                        string IFValue = UltraCompiler.Run(User, RunOption, null, Item, DataRow, BaseDetail).ToString();
                        Items.UltraCode = Items.UltraCode.Replace("[_ULTRAFAUNCTION" + Item.Index + "]", IFValue);
                    }
                    else
                    {
                        ReturnData = CompilePaging(User, RunOption, SqlOption, SqlPaging, Item.UltraCode, DataRow, BaseDetail);
                    }
                }
                if (ReturnData != null)
                {
                    return ReturnData;
                }
                return CompilePaging(User, RunOption, SqlOption, SqlPaging, Items.UltraCode, DataRow, BaseDetail);
            }
        }
        else
        {
            return CompilePaging(User, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Runs one query body without caller paging. A body wrapped in [DATABASE]...[/DATABASE] is
    /// routed by its [TYPE] tag. Any other body is short-code compiled and sent as plain SQL
    /// through ExecSQL.
    /// </summary>
    private static AdvData CompileNoPaging(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(SqlQuery))
        {
            return new AdvData(ResultType.Success, -1, "");
        }
        if (SqlQuery.Contains("[DATABASE]") && SqlQuery.Contains("[/DATABASE]"))
        {
            // Without a [TYPE] tag the body is treated as a database query.
            string SqlSource = "database";
            if (SqlQuery.Contains("[TYPE]") && SqlQuery.Contains("[/TYPE]"))
            {
                SqlSource = Code.GetTagBetween(SqlQuery, "[TYPE]", "[/TYPE]");
                // The TYPE and TIMEOUT tags are removed after they are read, so the handlers below
                // get the body without them.
                SqlQuery = SqlQuery.Replace("[TYPE]" + SqlSource + "[/TYPE]", string.Empty);
            }

            if (SqlQuery.Contains("[TIMEOUT]") && SqlQuery.Contains("[/TIMEOUT]"))
            {
                string TimeOutValue = Code.GetTagBetween(SqlQuery, "[TIMEOUT]", "[/TIMEOUT]");
                SqlQuery = SqlQuery.Replace("[TIMEOUT]" + TimeOutValue + "[/TIMEOUT]", string.Empty);

                // The timeout is applied only when Code.CheckShortCode accepts the tag value and
                // the compiled text parses as an int. Otherwise SqlOption.TimeOut keeps its
                // current value.
                if (Code.CheckShortCode(TimeOutValue))
                {
                    TimeOutValue = ShortCodes.Compile(User, RunOption, TimeOutValue, DataRow, BaseDetail);
                    if (int.TryParse(TimeOutValue, out int timeout))
                    {
                        // The tag holds seconds and SqlOption.TimeOut takes milliseconds, so a
                        // compiled value of 30 gives 30000. SqlOption is the caller's object, so
                        // the new timeout also applies after this call returns.
                        SqlOption.TimeOut = timeout * 1000;
                    }
                }
            }

            // The type is matched without regard to case, and any unknown type goes to
            // CompileDatabase.
            switch (SqlSource.ToLower())
            {
                case "json":
                    // Each case creates its own SqlPaging starting at page 0 with
                    // SqlOption.MaxCount rows and disposes it when the handler returns, so paging
                    // tags inside the body only change this local object.
                    using (SqlPaging Paging = new SqlPaging(0, SqlOption.MaxCount))
                    {
                        return CompileJson(User, RunOption, SqlOption, Paging, SqlQuery, DataRow, BaseDetail);
                    }
                case "text":
                    using (SqlPaging Paging = new SqlPaging(0, SqlOption.MaxCount))
                    {
                        return CompileText(User, RunOption, SqlOption, Paging, SqlQuery, DataRow, BaseDetail);
                    }
                case "function":
                    using (SqlPaging Paging = new SqlPaging(0, SqlOption.MaxCount))
                    {
                        return CompileFunction(User, RunOption, SqlOption, Paging, SqlQuery, DataRow, BaseDetail);
                    }
                default:
                    using (SqlPaging Paging = new SqlPaging(0, SqlOption.MaxCount))
                    {
                        return CompileDatabase(User, RunOption, SqlOption, Paging, SqlQuery, DataRow, BaseDetail);
                    }
            }
        }
        else
        {
            if (Code.CheckShortCode(SqlQuery))
            {
                // Plain text is expanded only when it contains short codes. If the expansion
                // leaves nothing, the Success result below is returned and no query runs.
                SqlQuery = UltraCompiler.Compile(User, RunOption, SqlQuery, DataRow, BaseDetail).ToString();
            }
            if (string.IsNullOrEmpty(SqlQuery))
            {
                return new AdvData(ResultType.Success, -1, "");
            }
            // No SqlPaging is passed, so ExecSQL runs the full query.
            AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
            if (Query != null)
                return Query.ExecSQL(User, RunOption, SqlOption, SqlQuery);
            else
                return new AdvData(ResultType.Error, -1, "NotfoundConnection");
        }
    }

    /// <summary>
    /// Paged counterpart of CompileNoPaging that passes the caller's SqlPaging to every handler and
    /// to ExecSQL.
    /// </summary>
    private static AdvData CompilePaging(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(SqlQuery))
        {
            return new AdvData(ResultType.Success, -1, "");
        }
        if (SqlQuery.Contains("[DATABASE]") && SqlQuery.Contains("[/DATABASE]"))
        {
            string SqlSource = "database";
            if (SqlQuery.Contains("[TYPE]") && SqlQuery.Contains("[/TYPE]"))
            {
                SqlSource = Code.GetTagBetween(SqlQuery, "[TYPE]", "[/TYPE]");
                SqlQuery = SqlQuery.Replace("[TYPE]" + SqlSource + "[/TYPE]", string.Empty);
            }

            if (SqlQuery.Contains("[TIMEOUT]") && SqlQuery.Contains("[/TIMEOUT]"))
            {
                string TimeOutValue = Code.GetTagBetween(SqlQuery, "[TIMEOUT]", "[/TIMEOUT]");
                SqlQuery = SqlQuery.Replace("[TIMEOUT]" + TimeOutValue + "[/TIMEOUT]", string.Empty);

                if (Code.CheckShortCode(TimeOutValue))
                {
                    TimeOutValue = ShortCodes.Compile(User, RunOption, TimeOutValue, DataRow, BaseDetail);
                    if (int.TryParse(TimeOutValue, out int timeout))
                    {
                        SqlOption.TimeOut = timeout * 1000;
                    }
                }
            }

            // This switch has no "function" case, so a [TYPE]function[/TYPE] body reaches
            // CompileDatabase on the paged path.
            switch (SqlSource.ToLower())
            {
                case "json":
                    return CompileJson(User, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
                case "text":
                    return CompileText(User, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
                default:
                    return CompileDatabase(User, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
            }
        }
        else
        {
            if (Code.CheckShortCode(SqlQuery))
            {
                SqlQuery = UltraCompiler.Compile(User, RunOption, SqlQuery, DataRow, BaseDetail).ToString();
            }
            if (string.IsNullOrEmpty(SqlQuery))
            {
                return new AdvData(ResultType.Success, -1, "");
            }
            AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
            if (Query != null)
            {
                return Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, SqlQuery.ToString());
            }
            else
            {
                return new AdvData(ResultType.Error, -1, "NotfoundConnection");
            }
        }
    }
    /// <summary>
    /// Runs the body inside [DATABASE]...[/DATABASE] according to its [SOURCE] tag. A missing or
    /// unrecognised source gives UltraDataSource.DataBase. An empty body is logged and returns
    /// ResultType.Empty.
    /// </summary>
    public static AdvData CompileDatabase(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        SqlQuery = Code.GetTagBetween(SqlQuery, "[DATABASE]", "[/DATABASE]");
        if (!string.IsNullOrEmpty(SqlQuery))
        {
            // Code.ToEnum uses its second argument as the result when the SOURCE text does not
            // convert.
            UltraDataSource DataSource = Code.ToEnum(Code.GetTagBetween(SqlQuery, "[SOURCE]", "[/SOURCE]"), UltraDataSource.DataBase);
            switch (DataSource)
            {
                case UltraDataSource.Platform:
                    string TableName = Code.GetTagBetween(SqlQuery, "[TABLENAME]", "[/TABLENAME]");
                    string Where = Code.GetTagBetween(SqlQuery, "[WHERE]", "[/WHERE]");
                    string Order = Code.GetTagBetween(SqlQuery, "[ORDERBY]", "[/ORDERBY]");
                    // PAGEINDEX and PAGINGCOUNT are written into the SqlPaging that was passed in.
                    // Values that are empty or not integers leave the current settings as they
                    // were.
                    string PageIndexValue = Code.GetTagBetween(SqlQuery, "[PAGEINDEX]", "[/PAGEINDEX]");
                    if (Code.CheckShortCode(PageIndexValue))
                    {
                        PageIndexValue = ShortCodes.Compile(User, RunOption, PageIndexValue, DataRow, BaseDetail);
                    }
                    if (!string.IsNullOrEmpty(PageIndexValue) && int.TryParse(PageIndexValue, out int pageindex))
                    {
                        SqlPaging.PageIndex = pageindex;
                    }
                    string PagingCountValue = Code.GetTagBetween(SqlQuery, "[PAGINGCOUNT]", "[/PAGINGCOUNT]");
                    if (Code.CheckShortCode(PagingCountValue))
                    {
                        PagingCountValue = ShortCodes.Compile(User, RunOption, PagingCountValue, DataRow, BaseDetail);
                    }
                    if (!string.IsNullOrEmpty(PagingCountValue) && int.TryParse(PagingCountValue, out int pagingcount))
                    {
                        SqlPaging.PagingCount = pagingcount;
                    }
                    // Each parameter value is compiled as short code against DataRow and
                    // BaseDetail before the lookup uses it.
                    using (JsonList Param = Code.GetParameters(Code.GetTagBetween(SqlQuery, "[PARAMETERS]", "[/PARAMETERS]")))
                    {
                        foreach (JsonItem Item in Param)
                        {
                            Item.Value = ShortCodes.Compile(User, RunOption, Item.ToString(), DataRow, BaseDetail);
                        }
                        // Param is passed in the BaseDetail position with no FuncDetail, so
                        // GetData seeds its JSON arguments from the compiled parameters only.
                        AdvData TableData = GetData(User, RunOption, SqlPaging, TableName, DataRow, null, Param);
                        // A TABLEINDEX that parses as an integer narrows the result to that single
                        // table. Without one, the whole multi-table result is returned.
                        if (int.TryParse(Code.GetTagBetween(SqlQuery, "[TABLEINDEX]", "[/TABLEINDEX]"), out int tableindex1))
                        {
                            if (TableData != null && TableData.Tables != null && tableindex1 < TableData.Tables.Count)
                            {
                                return new AdvData(TableData.Tables[tableindex1]);
                            }
                            else
                            {
                                // NULLABLE turns a missing table into an empty Success result.
                                // Otherwise the miss is logged and its log index is returned with
                                // NotFound.
                                if (Code.CheckBoolean(Code.GetTagBetween(SqlQuery, "[NULLABLE]", "[/NULLABLE]")))
                                {
                                    return new AdvData(ResultType.Success, -1, "");
                                }
                                string Message1 = "Table not find by TableIndex:" + tableindex1;
                                long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorNotFindData, Message1);
                                return new AdvData(ResultType.NotFound, ErrorIndex, Message1);
                            }
                        }
                        else
                        {
                            return TableData;
                        }
                    }
                // Repository lookups take only TABLENAME and PARAMETERS. Paging tags are not read
                // here, so SqlPaging passes through unchanged.
                case UltraDataSource.Repository:
                    TableName = Code.GetTagBetween(SqlQuery, "[TABLENAME]", "[/TABLENAME]");
                    using (JsonList Param = Code.GetParameters(Code.GetTagBetween(SqlQuery, "[PARAMETERS]", "[/PARAMETERS]")))
                    {
                        foreach (JsonItem Item in Param)
                        {
                            Item.Value = ShortCodes.Compile(User, RunOption, Item.ToString(), DataRow, BaseDetail);
                        }
                        return GetReposetory(User, RunOption, SqlPaging, TableName, DataRow, null, Param);
                    }
                    // Reads from the data sets held on RunOption.Data, keyed by DATANAME.
                    case UltraDataSource.DataSet:
                    string DataName1 = Code.GetTagBetween(SqlQuery, "[DATANAME]", "[/DATANAME]");
                    if (string.IsNullOrEmpty(DataName1))
                    {
                        // With no DATANAME tag, the set named "Global" is read.
                        DataName1 = "Global";
                    }
                    bool CreateableValue = Code.CheckBoolean(Code.GetTagBetween(SqlQuery, "[CREATEABLE]", "[/CREATEABLE]"));
                    // RunOption.Data is built only when it is still null and CREATEABLE is true.
                    // Once built, it stays on RunOption, so later calls with the same RunOption
                    // reuse it and skip this step.
                    if (RunOption.Data == null && CreateableValue)
                    {
                        int PagingCount2 = RunOption.Object.PagingCount;
                        string PagingCountValue1 = Code.GetTagBetween(SqlQuery, "[PAGINGCOUNT]", "[/PAGINGCOUNT]");
                        if (Code.CheckShortCode(PagingCountValue1))
                        {
                            PagingCountValue1 = ShortCodes.Compile(User, RunOption, PagingCountValue1, DataRow, BaseDetail);
                        }
                        if (!string.IsNullOrEmpty(PagingCountValue1) && int.TryParse(PagingCountValue1, out int pagingcount1))
                        {
                            PagingCount2 = pagingcount1;
                        }
                        string Filter1 = "";
                        if (RunOption.Object.Condition != null)
                        {
                            Filter1 = RunOption.Object.Condition.FilterQuery;
                        }
                        // The row limit defaults to RunOption.Object.PagingCount, can be
                        // overridden by PAGINGCOUNT, and the filter is taken from the object's
                        // condition when it has one.
                        RunOption.Data = ObjectHandler.CreateData(User, RunOption, Filter1, PagingCount2, DataRow, BaseDetail);
                    }
                    AdvData Data1 = null;
                    if (RunOption.Data != null)
                    {
                        Data1 = RunOption.Data[DataName1];
                    }
                    // With TABLEINDEX, out-of-range and NULLABLE handling matches the Platform
                    // case.
                    if (int.TryParse(Code.GetTagBetween(SqlQuery, "[TABLEINDEX]", "[/TABLEINDEX]"), out int tableindex))
                    {
                        if (Data1 != null && Data1.Tables != null && tableindex < Data1.Tables.Count)
                        {
                            return new AdvData(Data1.Tables[tableindex]);
                        }
                        else
                        {
                            if (Code.CheckBoolean(Code.GetTagBetween(SqlQuery, "[NULLABLE]", "[/NULLABLE]")))
                            {
                                return new AdvData(ResultType.Success, -1, "");
                            }
                            string Message = "Table not find by TableIndex:" + tableindex;
                            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorNotFindData, Message);
                            return new AdvData(ResultType.NotFound, ErrorIndex, Message);
                        }
                    }
                    else
                    {
                        // Without TABLEINDEX, the first table is returned, and a missing or empty
                        // set is logged as ErrorNotEnoughParam and returns NotFound.
                        if (Data1 != null && Data1.Tables != null && Data1.Tables.Count > 0)
                        {
                            return new AdvData(Data1.Tables[0]);
                        }
                        else
                        {
                            long NotFindErrorIndex10 = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorNotEnoughParam);
                            return new AdvData(ResultType.NotFound, NotFindErrorIndex10, "");
                        }
                    }
                default:
                    // BUSINESS or PROGRAM tags run the query as another business or program
                    // through a copy of the user, so the caller's User keeps its own context.
                    if (SqlQuery.Contains("[BUSINESS]") || SqlQuery.Contains("[PROGRAM]"))
                    {
                        // TempUser is disposed when the block ends, after SelectData has run the
                        // query through it.
                        using (AdvUser TempUser = new AdvUser(User))
                        {
                            string NullableValue = Code.GetTagBetween(SqlQuery, "[NULLABLE]", "[/NULLABLE]");
                            if (Code.CheckShortCode(NullableValue))
                            {
                                NullableValue = ShortCodes.Compile(User, RunOption, NullableValue, DataRow, BaseDetail);
                            }
                            // NULLABLE is read once here and governs every failure below: when
                            // true, each failure returns Success, carrying the SetBusiness or
                            // SetProgram message when there is one.
                            bool NullableValue1 = Code.CheckBoolean(NullableValue);
                            if (SqlQuery.Contains("[BUSINESS]"))
                            {
                                string BusinessIDValue = Code.GetTagBetween(SqlQuery, "[BUSINESS]", "[/BUSINESS]");
                                if (Code.CheckShortCode(BusinessIDValue))
                                {
                                    BusinessIDValue = ShortCodes.Compile(User, RunOption, BusinessIDValue, DataRow, BaseDetail);
                                }
                                if (int.TryParse(BusinessIDValue, out int ProgramID))
                                {
                                    // The parsed business id is passed to SetBusiness along with
                                    // the caller's UserId and ParentId. On failure GetMessage
                                    // holds the reason, which is returned or logged.
                                    if (!TempUser.SetBusiness(RunOption, User.UserId, User.ParentId, ProgramID, out ActionMessage GetMessage))
                                    {
                                        if (NullableValue1)
                                        {
                                            return new AdvData(ResultType.Success, -1, GetMessage.ToString());
                                        }
                                        long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorExistBusiness, GetMessage.ToString());
                                        return new AdvData(ResultType.NotFound, ErrorIndex, GetMessage.ToString());
                                    }
                                }
                                else
                                {
                                    // A BUSINESS value that is not an integer after compiling is
                                    // not looked up at all and counts as a failure.
                                    if (NullableValue1)
                                    {
                                        return new AdvData(ResultType.Success, -1, "");
                                    }
                                    string Message = "Table not find by Business:" + BusinessIDValue;
                                    long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Message);
                                    return new AdvData(ResultType.NotFound, ErrorIndex, Message);
                                }
                            }
                            // When both tags are present the business is switched first and the
                            // program second, so the program is set within the new business.
                            if (SqlQuery.Contains("[PROGRAM]"))
                            {
                                string ProgramIDValue = Code.GetTagBetween(SqlQuery, "[PROGRAM]", "[/PROGRAM]");
                                if (Code.CheckShortCode(ProgramIDValue))
                                {
                                    ProgramIDValue = ShortCodes.Compile(User, RunOption, ProgramIDValue, DataRow, BaseDetail);
                                }
                                if (int.TryParse(ProgramIDValue, out int ProgramID))
                                {
                                    if (!TempUser.SetProgram(RunOption, User.UserId, User.ParentId, ProgramID, out ActionMessage GetMessage))
                                    {
                                        if (NullableValue1)
                                        {
                                            return new AdvData(ResultType.Success, -1, GetMessage.ToString());
                                        }
                                        long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, GetMessage.ToString());
                                        return new AdvData(ResultType.NotFound, ErrorIndex, GetMessage.ToString());
                                    }
                                }
                                else
                                {
                                    if (NullableValue1)
                                    {
                                        return new AdvData(ResultType.Success, -1, "");
                                    }
                                    string Message = "Table not find by Program:" + ProgramIDValue;
                                    long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Message);
                                    return new AdvData(ResultType.NotFound, ErrorIndex, Message);
                                }
                            }
                            else
                            {
                                // With only a BUSINESS tag, the user's current ProgramId is
                                // applied again on TempUser after the business switch.
                                if (!TempUser.SetProgram(RunOption, User.UserId, User.ParentId, User.ProgramId, out ActionMessage GetMessage))
                                {
                                    if (NullableValue1)
                                    {
                                        return new AdvData(ResultType.Success, -1, GetMessage.ToString());
                                    }
                                    long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, GetMessage.ToString());
                                    return new AdvData(ResultType.NotFound, ErrorIndex, GetMessage.ToString());
                                }
                            }
                            // SelectData runs with TempUser, so GetQueryBase resolves connections
                            // and program queries in the switched context.
                            return SelectData(TempUser, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
                        }
                    }
                    // DataBase sources with neither tag query through the caller's own user.
                    return SelectData(User, RunOption, SqlOption, SqlPaging, SqlQuery, DataRow, BaseDetail);
            }
        }
        else
        {
            // An empty DATABASE body is logged and returns ResultType.Empty with the log index.
            string Message = "Empty Query";
            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Message.ToString());
            return new AdvData(ResultType.Empty, ErrorIndex, Message);
        }
    }
    /// <summary>
    /// Runs a database-source body in one of four modes, checked in this order: TABLENAME, QUERY,
    /// STOREDPROCEDURE, and then the whole body as SQL. It then applies TABLEINDEX and NULLABLE the
    /// same way CompileDatabase does.
    /// </summary>
    private static AdvData SelectData(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        AdvData CompileData;
        string PageIndexValue = Code.GetTagBetween(SqlQuery, "[PAGEINDEX]", "[/PAGEINDEX]");
        if (Code.CheckShortCode(PageIndexValue))
        {
            PageIndexValue = ShortCodes.Compile(User, RunOption, PageIndexValue, DataRow, BaseDetail);
        }
        // As in the Platform case, these tags change the caller's SqlPaging before the query runs.
        if (!string.IsNullOrEmpty(PageIndexValue) && int.TryParse(PageIndexValue, out int pageindex))
        {
            SqlPaging.PageIndex = pageindex;
        }
        string PagingCountValue = Code.GetTagBetween(SqlQuery, "[PAGINGCOUNT]", "[/PAGINGCOUNT]");
        if (Code.CheckShortCode(PagingCountValue))
        {
            PagingCountValue = ShortCodes.Compile(User, RunOption, PagingCountValue, DataRow, BaseDetail);
        }
        if (!string.IsNullOrEmpty(PagingCountValue) && int.TryParse(PagingCountValue, out int pagingcount))
        {
            SqlPaging.PagingCount = pagingcount;
        }
        // Only the opening [TABLENAME] tag is checked. The table name, after short-code compiling,
        // is made into SQL by AdvSql with SqlSource.Program.
        if (SqlQuery.Contains("[TABLENAME]"))
        {
            string TempTableName = Code.GetTagBetween(SqlQuery, "[TABLENAME]", "[/TABLENAME]");
            if (Code.CheckShortCode(TempTableName))
            {
                TempTableName = ShortCodes.Compile(User, RunOption, TempTableName, DataRow, BaseDetail);
            }
            using (AdvSql GetSQL = new AdvSql(SqlSource.Program, TempTableName))
            {
                AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
                if (Query != null)
                    CompileData = Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, GetSQL.Create());
                else
                    CompileData = new AdvData(ResultType.Error, -1, "NOTFOUNDQUERY");
            }
        }
        else if (SqlQuery.Contains("[QUERY]"))
        {
            // The inner query is kept apart from SqlQuery, so the TABLEINDEX and NULLABLE lookups
            // further down read the outer body.
            string InnerQuery = Code.GetTagBetween(SqlQuery, "[QUERY]", "[/QUERY]");
            if (Code.CheckShortCode(InnerQuery))
            {
                InnerQuery = UltraCompiler.Compile(User, RunOption, InnerQuery, DataRow, BaseDetail).ToString();
            }
            AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
            if (Query != null)
                CompileData = Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, InnerQuery);
            else
                CompileData = new AdvData(ResultType.Error, -1, "NOTFOUNDQUERY");
        }
        else if (SqlQuery.Contains("[STOREDPROCEDURE]") && SqlQuery.Contains("[/STOREDPROCEDURE]"))
        {
            // Parameters are compiled the same way as in CompileDatabase and passed to ExecPro
            // with the procedure name.
            string ProcedureNameValue = Code.GetTagBetween(SqlQuery, "[STOREDPROCEDURE]", "[/STOREDPROCEDURE]");
            if (Code.CheckShortCode(ProcedureNameValue))
            {
                ProcedureNameValue = ShortCodes.Compile(User, RunOption, ProcedureNameValue, DataRow, BaseDetail);
            }
            using (JsonList SQLParameters = Code.GetParameters(Code.GetTagBetween(SqlQuery, "[PARAMETERS]", "[/PARAMETERS]")))
            {
                foreach (JsonItem Item in SQLParameters)
                {
                    Item.Value = ShortCodes.Compile(User, RunOption, Item.ToString(), DataRow, BaseDetail);
                }
                AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
                if (Query != null)
                    CompileData = Query.ExecPro(User, RunOption, SqlOption, SqlPaging, ProcedureNameValue, SQLParameters);
                else
                    CompileData = new AdvData(ResultType.Error, -1, "NOTFOUNDQUERY");
            }
        }
        else
        {
            // In this fallback, SqlQuery itself is replaced by its compiled form, so the
            // TABLEINDEX and NULLABLE lookups below read the compiled text and not the tagged
            // source.
            AdvQueryBase Query = GetQueryBase(User, RunOption, SqlOption);
            if (Code.CheckShortCode(SqlQuery))
            {
                SqlQuery = UltraCompiler.Compile(User, RunOption, SqlQuery, DataRow, BaseDetail).ToString();
            }
            if (Query != null)
                CompileData = Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, SqlQuery);
            else
                CompileData = new AdvData(ResultType.Error, -1, "NOTFOUNDQUERY");
        }
        // TABLEINDEX picks one table from the result. A missing table is Success when NULLABLE is
        // set, and otherwise is logged as NotFound.
        if (int.TryParse(Code.GetTagBetween(SqlQuery, "[TABLEINDEX]", "[/TABLEINDEX]"), out int tableindex))
        {
            if (CompileData != null && CompileData.Tables != null && tableindex < CompileData.Tables.Count)
            {
                return new AdvData(CompileData.Tables[tableindex]);
            }
            else
            {
                if (Code.CheckBoolean(Code.GetTagBetween(SqlQuery, "[NULLABLE]", "[/NULLABLE]")))
                {
                    return new AdvData(ResultType.Success, -1, "");
                }
                string Message = "Table not find by TableIndex:" + tableindex;
                long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Message);
                return new AdvData(ResultType.NotFound, ErrorIndex, Message);
            }
        }
        else
        {
            return CompileData;
        }
    }
    /// <summary>
    /// Builds data from the JSON text in [JSON] inside the DATABASE block, after ultra-compiling it
    /// when it contains short codes. A missing block or empty JSON returns ResultType.Empty without
    /// logging.
    /// </summary>
    private static AdvData CompileJson(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string TempSQL = Code.GetTagBetween(SqlQuery, "[DATABASE]", "[/DATABASE]");
        if (!string.IsNullOrEmpty(TempSQL))
        {
            string TempJson = Code.GetTagBetween(TempSQL, "[JSON]", "[/JSON]");
            if (Code.CheckShortCode(TempJson))
            {
                TempJson = UltraCompiler.Compile(User, RunOption, TempJson, DataRow, BaseDetail).ToString();
            }
            if (string.IsNullOrEmpty(TempJson))
            {
                return new AdvData(ResultType.Empty, -1, "");
            }
            return JsonCompiler.ParserData(User, RunOption, TempJson);
        }
        // Unlike CompileText, a missing DATABASE body here is not logged.
        return new AdvData(ResultType.Empty, -1, "");
    }
    /// <summary>
    /// Builds data from the text in [TEXT] inside the DATABASE block and parses it with AdvCsv. An
    /// empty text returns Empty, and a missing block is logged as EmptyQuery.
    /// </summary>
    private static AdvData CompileText(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string TempSQL = Code.GetTagBetween(SqlQuery, "[DATABASE]", "[/DATABASE]");
        if (!string.IsNullOrEmpty(TempSQL))
        {
            string TempText = Code.GetTagBetween(TempSQL, "[TEXT]", "[/TEXT]");
            // Compiling is triggered whenever the text contains both '[' and ']', not through
            // Code.CheckShortCode as the other handlers do.
            if (TempText.Contains('[') && TempText.Contains(']'))
            {
                TempText = UltraCompiler.Compile(User, RunOption, TempText, DataRow, BaseDetail).ToString();
            }
            if (string.IsNullOrEmpty(TempText))
            {
                return new AdvData(ResultType.Empty, -1, "");
            }
            using (TextReader Reader = new StringReader(TempText))
            {
                // The StringReader is disposed once Parse returns, so Parse must finish reading it
                // before then.
                return new AdvCsv().Parse(Reader);
            }
        }
        else
        {
            // The returned message is the text that User.Message gives for EmptyQuery, while the
            // log records the message key.
            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBaseSetting, Messages.EmptyQuery);
            return new AdvData(ResultType.Empty, ErrorIndex, User.Message(Messages.EmptyQuery));
        }
    }
    /// <summary>
    /// Runs the body of a [FUNCTION] tag through UltraCompiler.CompileWhileFunction. The tag is
    /// searched in the whole text and not inside the DATABASE block. Only CompileNoPaging reaches
    /// this handler, through [TYPE]function[/TYPE].
    /// </summary>
    private static AdvData CompileFunction(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlQuery, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string TempSQL = Code.GetTagBetween(SqlQuery, "[FUNCTION]", "[/FUNCTION]");
        if (!string.IsNullOrEmpty(TempSQL))
        {
            return UltraCompiler.CompileWhileFunction(User, RunOption, null, null, TempSQL, null, DataRow, BaseDetail);
        }
        else
        {
            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBaseSetting, Messages.EmptyQuery);
            return new AdvData(ResultType.Empty, ErrorIndex, User.Message(Messages.EmptyQuery));
        }
    }
    /// <summary>
    /// Builds a JSON parameter object from BaseDetail, adds each FuncDetail argument under a
    /// positional key, and reads the named Base through DataList.GetData with the given paging.
    /// </summary>
    public static AdvData GetData(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, string Base, AdvDataRow DataRow, JsonList FuncDetail, JsonList BaseDetail)
    {
        using (JsonObject JsonParameter = new JsonObject(BaseDetail))
        {
            if (FuncDetail != null)
            {
                for (int i = 0; i < FuncDetail.Count; i++)
                {
                    // Keys start at zero, so a FuncDetail with three entries adds Param0, Param1
                    // and Param2, each resolved by FunctionBase.GetValue against DataRow and
                    // BaseDetail.
                    JsonParameter.Add("Param" + i.ToString(), FunctionBase.GetValue(User, RunOption, FuncDetail, DataRow, BaseDetail, i));
                }
            }
            return DataList.GetData(User, RunOption, Base, SqlPaging, DataRow, JsonParameter);
        }
    }
    /// <summary>
    /// Same parameter building as GetData, but the lookup goes to UltraPlatformRepository.GetData.
    /// </summary>
    public static AdvData GetReposetory(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, string Base, AdvDataRow DataRow, JsonList FuncDetail, JsonList BaseDetail)
    {
        using (JsonObject JsonParameter = new JsonObject(BaseDetail))
        {
            if (FuncDetail != null)
            {
                for (int i = 0; i < FuncDetail.Count; i++)
                {
                    JsonParameter.Add("Param" + i.ToString(), FunctionBase.GetValue(User, RunOption, FuncDetail, DataRow, BaseDetail, i));
                }
            }
            return UltraPlatformRepository.GetData(User, RunOption, Base, SqlPaging, DataRow, JsonParameter);
        }
    }
    /// <summary>
    /// Builds a one-table AdvData with one row per string, each having Value and Title set to that
    /// string. A null or empty array gives an empty table that still reports Success.
    /// </summary>
    public static AdvData Create(AdvUser User, RunOption RunOption, string[] Items)
    {
        AdvData SelectData = new AdvData();
        try
        {
            if (Items != null && Items.Length > 0)
            {
                foreach (string Item in Items)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("Value", Item);
                    Row.Add("Title", Item);
                    SelectData.Table.Add(Row);
                }
            }
            // Success is set only after every row has been added. An exception skips it and
            // replaces SqlResult with a logged Error.
            SelectData.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception Ex)
        {
            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Ex.Message);
            SelectData.SqlResult = new SqlResult(ResultType.Error, ErrorIndex, Ex.Message);
        }
        return SelectData;
    }
    /// <summary>
    /// One row per JSON item, with the item's Name as Value and its string form as Title. A null or
    /// empty list gives an empty Success result.
    /// </summary>
    public static AdvData Create(AdvUser User, RunOption RunOption, JsonList Items)
    {
        AdvData SelectData = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (JsonItem Item in Items)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("Value", Item.Name);
                    Row.Add("Title", Item.ToString());
                    SelectData.Table.Add(Row);
                }
            }
            SelectData.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception Ex)
        {
            long ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Ex.Message);
            SelectData.SqlResult = new SqlResult(ResultType.Error, ErrorIndex, Ex.Message);
        }
        return SelectData;
    }
    /// <summary>
    /// One row per value of EnumType, with the name as Title and the numeric value as Value. A Type
    /// that is not an enum makes Enum.GetValues throw, and the catch turns that into a logged Error
    /// result.
    /// </summary>
    public static AdvData Create(AdvUser User, RunOption RunOption, Type EnumType)
    {
        AdvData SelectData = new AdvData();
        try
        {
            Array TempArray = Enum.GetValues(EnumType);
            foreach (Enum Item in TempArray)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Title", Item.ToString());
                // Unboxing to int succeeds only for enums whose underlying type is int. Any other
                // underlying type throws here, and rows added before the throw remain in the
                // table.
                Row.Add("Value", (int)(object)Item);
                SelectData.Table.Add(Row);
            }
            SelectData.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception Ex)
        {
            long ErrorIndex;
            ErrorIndex = ErrorIndex = Application.Savelog(User, RunOption, LogType.Error, 0, Titles.DataBase, Messages.ErrorConvertData, Ex.Message);
            SelectData.SqlResult = new SqlResult(ResultType.Error, ErrorIndex, Ex.Message);
        }
        return SelectData;

    }
}
