/// <summary>
/// Caches each business's symbols after the first database load and serves three handlers that the
/// constructor registers with Application by name: rounding a price to a symbol's decimal places,
/// returning one symbol as a single-row table, and listing the symbols of one type. The constructor
/// must run before any handler can be called by name. Each handler casts the user to UserInfo to
/// get BusinessId. On the first request for that business it calls LoadSymbols, and later requests
/// reuse the stored collection. Nothing in the class removes or reloads an entry, so database
/// changes made after the first load do not appear for the lifetime of the instance.
/// </summary>
internal class ZenmerioRound
{
    #region Constructor
    private Dictionary<int, Symbols> Businesses = new();
    public ZenmerioRound()
    {
        // The order of the parameter names matches the indexes the handler reads with GetValue:
        // SymbolId at 0 and Price at 1.
        Application.Functions.Add(FunctionType.Performing, "SymbolRound", SymbolRound, ["SymbolId", "Price"], "Round Symbol with DataBase");
        Application.WhileFunctions.AddWhile("SymbolInfo", SymbolInfo, ["SymbolId"], "Symbol Info with DataBase");
        Application.WhileFunctions.AddWhile("Symbols", Symbols, ["SymbolTypeId"], "All Symbols In DataBase");
    }
    #endregion Constructor

    #region SymbolInfo
    private AdvData SymbolInfo(AdvUser User, RunOption RunOption, DetailList Detail, AdvData Data, AdvDataRow DataRow, DetailList BaseDetail)
    {
        try
        {
            // "0" is the fallback value passed to GetValue. If the text is not an integer,
            // TryParse fails and the method returns null.
            string Temp0 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "0");
            if (int.TryParse(Temp0, out int SymbolId))
            {
                int BusinessId = ((UserInfo)User).BusinessId;
                // The check comes before Add so that a business already in the dictionary is not
                // loaded a second time. Add would throw on a duplicate key.
                if (!Businesses.ContainsKey(BusinessId))
                    Businesses.Add(BusinessId, LoadSymbols(User, RunOption));
                Symbols Symbols = Businesses[BusinessId];
                if (Symbols != null)
                {
                    // If the symbol is not found, the indexer's null result leads to a null
                    // return, the same result as an unparsable id.
                    Symbol Symbol = Symbols[SymbolId];
                    if (Symbol != null)
                    {
                        // The column names here match those written by the Symbols handler, so
                        // both handlers produce rows of the same shape.
                        AdvData Result = new();
                        AdvDataRow Row = new();
                        Row.Add("SymbolId", Symbol.SymbolId);
                        Row.Add("SymbolTitle", Symbol.SymbolTitle);
                        Row.Add("DecimalNumber", Symbol.DecimalNumber);
                        Row.Add("SymbolAccountId", Symbol.SymbolAccountId);
                        Row.Add("SymbolTypeId", Symbol.SymbolTypeId);
                        Row.Add("SymbolImage", Symbol.SymbolImage);
                        Row.Add("SymbolLetter", Symbol.SymbolLetter);
                        Row.Add("Carat",Symbol.Carat);
                        Row.Add("MesghalPercent",Symbol.MesghalPercent);
                        Row.Add("IsActive", Symbol.IsActive);
                        Row.Add("Currency", Symbol.Currency);
                        Row.Add("SymbolColor", Symbol.SymbolColor);
                        Result.Table.Add(Row);
                        return Result;
                    }
                    else return null;
                }
                else return null;
            }
            else return null;
        }
        catch (Exception) { return null; }
    }
    #endregion

    #region Symbols

    /// <summary>
    /// Reads each row the stored procedure returns and builds a Symbol from the reader's current
    /// row. The reader is disposed at the end of the method, after the loop has finished.
    /// </summary>
    public Symbols LoadSymbols(AdvUser User, RunOption RunOption)
    {
        Symbols Result = [];
        using SqlOption RequestOption = new(SqlSource.SqlDataReader);
        using AdvData View = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, RequestOption, "Exec Common.SP_SelectActiveSymbols");
        while (View.Read())
        {
            Result.Add(new Symbol(View));
        }
        return Result;
    }
    #endregion

    #region SymbolRound
    public FunctionResult SymbolRound(AdvUser User, RunOption RunOption, DetailList Detail, AdvDataRow DataRow, DetailList BaseDetail)
    {
        try
        {
            string Temp0 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "0");
            string Temp1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "0");
            // Both values must parse. Otherwise the handler returns ParameterIsInValid with the
            // value "-1" and does no rounding.
            if (int.TryParse(Temp0, out int SymbolId) && decimal.TryParse(Temp1, out decimal Price))
            {
                int BusinessId = ((UserInfo)User).BusinessId;
                if (!Businesses.ContainsKey(BusinessId))
                    Businesses.Add(BusinessId, LoadSymbols(User, RunOption));
                Symbols Symbols = Businesses[BusinessId];
                if(Symbols != null)
                {
                    Symbol Symbol = Symbols[SymbolId];
                    if(Symbol != null)
                    {
                        // Rounding uses AwayFromZero, not banker's rounding. With DecimalNumber 2,
                        // a price of 12.345 becomes 12.35 rather than 12.34. With DecimalNumber 0,
                        // -2.5 becomes -3.
                        decimal Result = Math.Round(Price, Symbol.DecimalNumber, MidpointRounding.AwayFromZero);
                        // The "R" format uses the user's number format for the run, so the decimal
                        // separator depends on that user.
                        return new FunctionResult(Result.ToString("R", User.NumberFormat(RunOption).Format));
                    }
                    else
                    {
                        // An unknown symbol falls back to four decimal places. For example,
                        // 1.23456 becomes 1.2346.
                        decimal Result = Math.Round(Price, 4, MidpointRounding.AwayFromZero);
                        return new FunctionResult(Result.ToString("R", User.NumberFormat(RunOption).Format));
                    }
                }
                else
                {
                    decimal Result = Math.Round(Price, 4, MidpointRounding.AwayFromZero);
                    return new FunctionResult(Result.ToString("R", User.NumberFormat(RunOption).Format));
                }
            }
            else return new FunctionResult(ResultType.ParameterIsInValid, "-1");
        }
        catch (Exception) { return new FunctionResult(ResultType.ParameterIsInValid, "-1"); }
    }
    #endregion

    #region Symbols
    public AdvData Symbols(AdvUser User, RunOption RunOption, DetailList Detail, AdvData Data, AdvDataRow DataRow, DetailList BaseDetail)
    {
        AdvData Result = new();
        try
        {
            string Temp0 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "0");
            // The parse result is ignored. Non-numeric input leaves SymbolTypeId at 0, and that 0
            // is passed on to FindBySymbolTypeId.
            int.TryParse(Temp0, out int SymbolTypeId);
            int BusinessId = ((UserInfo)User).BusinessId;
            if (!Businesses.ContainsKey(BusinessId))
                Businesses.Add(BusinessId, LoadSymbols(User, RunOption));
            Symbols Symbols = Businesses[BusinessId];
            if (Symbols != null)
            {
                foreach (Symbol Symbol in Symbols.FindBySymbolTypeId(SymbolTypeId))
                {
                    AdvDataRow Row = new();
                    Row.Add("SymbolId", Symbol.SymbolId);
                    Row.Add("SymbolTitle", Symbol.SymbolTitle);
                    Row.Add("DecimalNumber", Symbol.DecimalNumber);
                    Row.Add("SymbolAccountId", Symbol.SymbolAccountId);
                    Row.Add("SymbolTypeId", Symbol.SymbolTypeId);
                    Row.Add("SymbolImage", Symbol.SymbolImage);
                    Row.Add("SymbolLetter", Symbol.SymbolLetter);
                    Row.Add("Carat", Symbol.Carat);
                    Row.Add("MesghalPercent", Symbol.MesghalPercent);
                    Row.Add("IsActive", Symbol.IsActive);
                    Row.Add("Currency", Symbol.Currency);
                    Row.Add("SymbolColor", Symbol.SymbolColor);
                    Result.Table.Add(Row);
                }
                // The result is Successful even when no symbol matches the type. In that case the
                // table is simply empty.
                Result.SqlResult.ResultType = ResultType.Successful;
                return Result;
            }
            else
            {
                Result.SqlResult.ResultType = ResultType.EmptyInformation;
                return Result;
            }
        }
        catch (Exception ex)
        {
            // Logs the exception, then replaces SqlResult so that the caller sees
            // ParameterIsInValid with -1 and the exception message.
            Application.Savelog(User, RunOption, LogType.Exception, ResultType.EmptyInformation, "", Application.Message(Messages.CannotRoundForDetail), ex.Message);
            Result.SqlResult = new SqlResult(ResultType.ParameterIsInValid, -1, ex.Message);
            return Result;
        }
    }
    #endregion
}
