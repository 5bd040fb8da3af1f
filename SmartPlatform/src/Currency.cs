/*
 * Keeps a shared table of currencies keyed by Id. Currencies.Initial fills it with 24 three-letter
 * codes, and callers read it by Id or by code or export it as rows. Add skips taken Ids, so
 * repeating Initial adds nothing. ToData follows the country converter but adds a "Name" column
 * and logs a failure as a JSON-serialized message.
 */
using System;
using System.Collections.Generic;

public static class Currencies
{
    /// <summary>
    /// Public, so outside code can read or change entries directly and bypass Add's duplicate
    /// check.
    /// </summary>
    public static Dictionary<int, Currency> CurrencyLists = new Dictionary<int, Currency>();
    public static void Initial()
    {
        Add(1, "AUD", "Australian Dollar");
        Add(2, "BRL", "Brazilian Real");
        Add(3, "CAD", "Canadian Dollar");
        Add(4, "CZK", "Czech Koruna");
        Add(5, "DKK", "Danish Krone");
        Add(6, "EUR", "Euro");
        Add(7, "HKD", "Hong Kong Dollar");
        Add(8, "HUF", "Hungarian Forint");
        Add(9, "ILS", "Israeli New Sheqel");
        Add(10, "JPY", "Japanese Yen");
        Add(11, "MYR", "Malaysian Ringgit");
        Add(12, "MXN", "Mexican Peso");
        Add(13, "NOK", "Norwegian Krone");
        Add(14, "NZD", "New Zealand Dollar");
        Add(15, "PHP", "Philippine Peso");
        Add(16, "PLN", "Polish Zloty");
        Add(17, "GBP", "Pound Sterling");
        Add(18, "SGD", "Singapore Dollar");
        Add(19, "SEK", "Swedish Krona");
        Add(20, "CHF", "Swiss Franc");
        Add(21, "TWD", "Taiwan New Dollar");
        Add(22, "THB", "Thai Baht");
        Add(23, "TRY", "Turkish Lira");
        Add(24, "USD", "U.S. Dollar");
    }
    /// <summary>
    /// Creates a new Currency.
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="IsoName">IsoName</param>
    /// <param name="DisplayName">DisplayName</param>
    public static void Add(int Id, string IsoName, string DisplayName)
    {
        // The first registration of an Id wins, and a later Add with the same Id is dropped
        // without an error.
        if (!CurrencyLists.ContainsKey(Id))
        {
            CurrencyLists.Add(Id, new Currency(Id, IsoName, DisplayName));
        }
    }
    public static int Count
    {
        get { return CurrencyLists.Count; }
    }
    /// <summary>
    /// Scans every entry and compares codes case-insensitively, so "usd" finds Id 24. A miss
    /// returns null, unlike Countries.GetbyCode, which returns a blank object.
    /// </summary>
    public static Currency GetByCode(string CurrencyCode)
    {
        foreach (Currency content in CurrencyLists.Values)
        {
            if (string.Equals(content.IsoName, CurrencyCode, StringComparison.OrdinalIgnoreCase))
            {
                return content;
            }
        }
        return null;
    }
    public static bool CheckById(int CurrencyId)
    {
        return CurrencyLists.ContainsKey(CurrencyId);
    }
    public static Currency GetById(int Id)
    {
        if (CurrencyLists.ContainsKey(Id))
        {
            return CurrencyLists[Id];
        }
        return null;
    }
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        int i = 0;
        AdvData Lists = new AdvData();
        try
        {
            foreach (Currency content in CurrencyLists.Values)
            {
                AdvDataRow row = new AdvDataRow();
                row.Add("index", (object)i);
                row.Add("Id", (object)content.Id);
                // Name, Iso and Code all hold the same three-letter code, and Title holds the
                // display name.
                row.Add("Name", content.IsoName);
                row.Add("Title", content.DisplayName);
                row.Add("Iso", content.IsoName);
                row.Add("Code", content.IsoName);
                Lists.Table.Add(row);
                i += 1;
            }
            Lists.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            // Wraps the exception text in an ActionMessage and serializes it through
            // RunOption.SaveToJson before logging. The result is then flagged Error, and any rows
            // already added are kept.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Currency, Messages.ErrorConvertData, RunOption.SaveToJson(User, new ActionMessage(ResultType.Error, Messages.ErrorInParser, E.Message, null)));
            Lists.SqlResult.ResultType = ResultType.Error;
        }
        return Lists;
    }
}
public class Currency : Disposable
{
    public int Id;
    public string IsoName;
    public string DisplayName;
    /// <summary>
    /// Leaves Id at 0 and gives an empty code with the display name "Local currency".
    /// </summary>
    public Currency()
    {
        DisplayName = "Local currency";
        IsoName = "";
    }
    public Currency(int Id, string IsoName, string DisplayName)
    {
        this.Id = Id;
        this.IsoName = IsoName;
        this.DisplayName = DisplayName;
    }
    public override string ToString()
    {
        return DisplayName;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

}
