/*
 * Hooks symbol lookups and the Zenmerio admin page into the application at construction. The
 * plugin constructor builds ZenmerioFunction, which registers one converter (SymbolRound) and two
 * while functions (SymbolInfo, Symbols). It then calls ZenmerioManage.Initial and adds
 * ZenmerioVerification to the application's verifications. The three registered functions share
 * one cache, Businesses, which maps each BusinessId to the Symbols loaded from the database.
 * Whichever function is first called for a business fills its entry, and the entry is then kept
 * for the life of that ZenmerioFunction instance.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Module entry point: registers the lookup functions and a verification step that creates the
/// ManageZenmerio action and its access.
/// </summary>
public class Zenmerio : Plugin
{
    /// <summary>
    /// Every registration step runs inside one try, so an exception is logged as an InitialError
    /// instead of thrown. Any registrations made before the failure stay in place.
    /// </summary>
    public Zenmerio(AdvUser User, RunOption RunOption)
    {
        try
        {
            // Constructing ZenmerioFunction registers its converter and while functions with the
            // application; the instance itself is discarded.
            ZenmerioFunction _ = new ZenmerioFunction();
            ZenmerioManage.Initial();
            // Creates the verification collection when it does not exist yet, so the Add below
            // always has a target.
            if (Application.Verifications == null)
                Application.Verifications = new ApplicationVerifications();
            Application.Verifications.Add(
                "Zenmerio",
                new BaseOnInitial(ZenmerioVerification)
            );
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.InitialError, Titles.Initial, Messages.SystemMeesage, ex.Message);
        }
    }
    /// <summary>
    /// Creates the ManageZenmerio action if it is absent, then grants full access to the role at
    /// index 0 when that action has no access row yet.
    /// </summary>
    public InitialResult ZenmerioVerification(AdvUser User, RunOption RunOption)
    {
        // With no action collection, the whole check is skipped and the method still reports
        // Success.
        if (Application.Actions is not null)
        {
            string actionName = "ManageZenmerio";
            int actionId = 0;
            using AdvData stored = ObjectHandler.GetByName(User, RunOption, -1, actionName);
            // A row found by name means the action exists, so its stored ObjectId is reused
            // instead of creating a second action.
            if (!stored.Read())
            {
                using (AdvObject action = new AdvObject())
                {
                    action.ObjectName = actionName;
                    action.ObjectTitle = new AdvObjectPart("ManageZenmerio");
                    action.ObjectType = -1;
                    action.ProgramId = -1;
                    action.ObjectPlatform = ObjectPlatform.Action;
                    action.ObjectCode = Code.GetGuid(0);
                    SqlResult actionResult = ObjectHandler.SaveObject(User, RunOption, action, true);
                    // A failed save ends verification at once with ApplicationMenu status and the
                    // save's note, so no access row is attempted.
                    if (actionResult.ResultType == ResultType.Successful)
                    {
                        actionId = (int)actionResult.ResultId;
                    }
                    else
                        return new InitialResult(InitialStatus.ApplicationMenu, actionResult.Note);
                }
            }
            else
                int.TryParse(stored["ObjectId"].ToString(), out actionId);
            // actionId stays 0 when the stored ObjectId does not parse as an int, and in that case
            // no access row is written.
            if (actionId > 0)
            {
                using (AdvData accessData = ProgramAccessHandler.LoadByObject(User, RunOption, actionId))
                {
                    // An access row is written only when the action has none, so repeated
                    // verification runs do not add more rows.
                    if (!accessData.Read())
                    {
                        using (ProgramAccess newAccess = new ProgramAccess())
                        {
                            newAccess.ObjectId = actionId;
                            newAccess.ProgramId = -1;
                            // The role used is whichever one sits at index 0 of the application's
                            // role list.
                            newAccess.ApplicationRoleId = Application.ApplicationInfo.Roles.GetIndex(0).ApplicationRoleId;
                            newAccess.CanView = true;
                            newAccess.CanInsert = true;
                            newAccess.CanEdit = true;
                            newAccess.CanDelete = true;
                            // The result of this save is not checked, so the method returns
                            // Success whether or not it was stored.
                            ProgramAccessHandler.SaveAccess(User, RunOption, newAccess);
                        }
                    }
                }
            }
        }
        return new InitialResult(InitialStatus.Success, "");
    }
}

internal class ZenmerioFunction
{
    /// <summary>
    /// Keyed by User.BusinessId, so users of different businesses get separate symbol sets. Each
    /// entry is loaded once and never reloaded here, so database changes made after loading are not
    /// seen by this instance.
    /// </summary>
    private Dictionary<int, Symbols> Businesses = new Dictionary<int, Symbols>();
    public ZenmerioFunction()
    {
        // SymbolRound reads SymbolId and Price as arguments 0 and 1. Each while function reads its
        // single listed parameter as argument 0.
        Application.Functions.Add(
            FunctionType.Converter,
            "SymbolRound",
            new BaseOnFunction(SymbolRound),
            new string[] { "SymbolId", "Price" },
            "Round Symbol with DataBase"
        );
        Application.WhileFunctions.AddWhile(
            "SymbolInfo",
            new BaseOnWhile(SymbolInfo),
            new string[] { "SymbolId" },
            "Symbol Info with DataBase"
        );
        Application.WhileFunctions.AddWhile(
            "Symbols",
            new BaseOnWhile(Symbols),
            new string[] { "SymbolTypeId" },
            "All Symbols In DataBase"
        );
    }
    /// <summary>
    /// Builds a one-row data set holding all the symbol's fields. It returns null when the SymbolId
    /// argument is not an integer, when the id is not in this business's symbols, or when anything
    /// throws.
    /// </summary>
    private AdvData SymbolInfo(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            string symbolIdStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0);
            if (int.TryParse(symbolIdStr, out int symbolId))
            {
                int businessId = User.BusinessId;
                // Fills the cache on first use for this business. If LoadSymbols throws, nothing
                // is cached, the catch returns null, and the next call tries the load again.
                if (!Businesses.ContainsKey(businessId))
                    Businesses.Add(businessId, LoadSymbols(User, RunOption));

                Symbols? symbols = Businesses[businessId];
                if (symbols is not null)
                {
                    // The Symbols indexer returns null for an id it does not hold, which leads to
                    // the null result below.
                    Symbol? symbol = symbols[symbolId];
                    if (symbol is not null)
                    {
                        AdvData res = new AdvData();
                        AdvDataRow row = new AdvDataRow();
                        row.Add("SymbolId", symbol.SymbolId);
                        row.Add("SymbolTitle", symbol.SymbolTitle);
                        row.Add("DecimalNumber", symbol.DecimalNumber);
                        row.Add("SymbolAccountId", symbol.SymbolAccountId);
                        row.Add("SymbolTypeId", symbol.SymbolTypeId);
                        row.Add("SymbolImage", symbol.SymbolImage);
                        row.Add("SymbolLetter", symbol.SymbolLetter);
                        row.Add("Carat", symbol.Carat);
                        row.Add("MesghalPercent", symbol.MesghalPercent);
                        row.Add("IsActive", symbol.IsActive);
                        row.Add("Currency", symbol.Currency);
                        row.Add("SymbolColor", symbol.SymbolColor);
                        res.Table.Add(row);
                        return res;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// Runs the stored procedure against the program data source and turns each row into a Symbol.
    /// An empty result gives an empty Symbols rather than null. A duplicate SymbolId keeps the
    /// first row because Symbols.Add skips repeats.
    /// </summary>
    public Symbols LoadSymbols(AdvUser User, RunOption RunOption)
    {
        Symbols symbols = new Symbols();
        using (SqlOption option = new SqlOption(SqlSource.Program))
        {
            using (AdvData dataMaster = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, option, "Exec Common.SP_SelectActiveSymbols"))
            {
                while (dataMaster.Read())
                {
                    symbols.Add(new Symbol(dataMaster));
                }
            }
        }
        return symbols;
    }
    /// <summary>
    /// Rounds Price to the symbol's DecimalNumber places with midpoint values rounded away from
    /// zero. The result is formatted with the user's number format. When the symbol is unknown, it
    /// rounds to 4 places instead. Any parse failure or exception returns ConvertManagingError with
    /// "-1" as the value.
    /// </summary>
    public FunctionResult SymbolRound(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            string symbolIdStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0),
            priceStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1);
            // decimal.TryParse here uses the current culture's separators, not the user's number
            // format that is used for output.
            if (int.TryParse(symbolIdStr, out int symbolId) && decimal.TryParse(priceStr, out decimal price))
            {
                int businessId = User.BusinessId;
                if (!Businesses.ContainsKey(businessId))
                    Businesses.Add(businessId, LoadSymbols(User, RunOption));

                Symbols? symbols = Businesses[businessId];
                if (symbols is not null)
                {
                    Symbol symbol = symbols[symbolId];
                    if (symbol is not null)
                    {
                        // Example: DecimalNumber 0 with Price 2.5 gives 3, and with Price -2.5
                        // gives -3. With DecimalNumber 2, a Price of 1.005 gives 1.01.
                        decimal result = Math.Round(price, symbol.DecimalNumber, MidpointRounding.AwayFromZero);
                        return new FunctionResult(result.ToString(User.NumberFormat(RunOption).Format));
                    }
                    else
                    {
                        // Fallback for an id not in the cache. Example: 1.23456 becomes 1.2346.
                        decimal result = Math.Round(price, 4, MidpointRounding.AwayFromZero);
                        return new FunctionResult(result.ToString(User.NumberFormat(RunOption).Format));
                    }
                }
                else
                {
                    decimal result = Math.Round(price, 4, MidpointRounding.AwayFromZero);
                    return new FunctionResult(result.ToString(User.NumberFormat(RunOption).Format));
                }
            }
            else
                return new FunctionResult(ResultType.ConvertManagingError, "-1");
        }
        catch (Exception)
        {
            return new FunctionResult(ResultType.ConvertManagingError, "-1");
        }
    }
    /// <summary>
    /// Returns one row per symbol of the requested SymbolTypeId, or rows for all symbols when the
    /// argument is -1. A non-integer argument leaves typeId at 0 after TryParse, so only type 0
    /// symbols are returned, not all of them.
    /// </summary>
    public AdvData Symbols(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        AdvData resultData = new AdvData();
        try
        {
            string typeIdStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0);
            _ = int.TryParse(typeIdStr, out int typeId);
            int businessId = User.BusinessId;
            if (!Businesses.ContainsKey(businessId))
                Businesses.Add(businessId, LoadSymbols(User, RunOption));

            Symbols? symbols = Businesses[businessId];
            if (symbols is not null)
            {
                // The symbol with SymbolId 6 is always left out, including when the list is
                // filtered by type.
                List<Symbol> searchSymbol = symbols.FindBySymbolTypeId(typeId);
                foreach (Symbol symbol in searchSymbol)
                {
                    AdvDataRow newRow = new AdvDataRow();
                    newRow.Add("SymbolId", symbol.SymbolId);
                    newRow.Add("SymbolTitle", symbol.SymbolTitle);
                    newRow.Add("DecimalNumber", symbol.DecimalNumber);
                    newRow.Add("SymbolAccountId", symbol.SymbolAccountId);
                    newRow.Add("SymbolTypeId", symbol.SymbolTypeId);
                    newRow.Add("SymbolImage", symbol.SymbolImage);
                    newRow.Add("SymbolLetter", symbol.SymbolLetter);
                    newRow.Add("Carat", symbol.Carat);
                    newRow.Add("MesghalPercent", symbol.MesghalPercent);
                    newRow.Add("IsActive", symbol.IsActive);
                    newRow.Add("Currency", symbol.Currency);
                    newRow.Add("SymbolColor", symbol.SymbolColor);
                    resultData.Table.Add(newRow);
                }
                // Successful is reported even when no symbol matches and the table is empty.
                resultData.SqlResult.ResultType = ResultType.Successful;
                return resultData;
            }
            // Reached only when the cached entry for this business is null.
            resultData.SqlResult.ResultType = ResultType.Failed;
            return resultData;
        }
        catch (Exception ex)
        {
            // The exception is logged and returned inside the data set as ConvertManagingError
            // with its message, rather than rethrown to the caller.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Failed, "", Application.Message(Messages.CanNotCallFunction), ex.Message);
            resultData.SqlResult = new SqlResult(ResultType.ConvertManagingError, -1, ex.Message);
            return resultData;
        }
    }
}
