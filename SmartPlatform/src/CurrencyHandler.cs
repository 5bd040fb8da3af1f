/*
 * Fills the shared Application.Currencies list with 24 entries, each an id, an ISO 4217 code and
 * an English display name, and converts a Currencies list into AdvData rows. Initial must run
 * before Application.Currencies is read. ToData numbers rows from 0 in enumeration order and puts
 * the code into Name, Iso and Code. A failure is logged with a JSON-serialised ActionMessage and
 * the result is marked ErrorInConvert, while rows built so far stay in place.
 */
using System.Drawing.Text;
public static class CurrencyHandler
{
    /// <summary>
    /// Ids 1 to 24 follow the display names alphabetically, so GBP sits at 17 under "Pound
    /// Sterling" and USD comes last at 24 under "U.S. Dollar". Like CountryHandler.Initial, it
    /// never clears the list first.
    /// </summary>
    public static void Initial()
    {
        Application.Currencies.Add(1, "AUD", "Australian Dollar");
        Application.Currencies.Add(2, "BRL", "Brazilian Real");
        Application.Currencies.Add(3, "CAD", "Canadian Dollar");
        Application.Currencies.Add(4, "CZK", "Czech Koruna");
        Application.Currencies.Add(5, "DKK", "Danish Krone");
        Application.Currencies.Add(6, "EUR", "Euro");
        Application.Currencies.Add(7, "HKD", "Hong Kong Dollar");
        Application.Currencies.Add(8, "HUF", "Hungarian Forint");
        Application.Currencies.Add(9, "ILS", "Israeli New Sheqel");
        Application.Currencies.Add(10, "JPY", "Japanese Yen");
        Application.Currencies.Add(11, "MYR", "Malaysian Ringgit");
        Application.Currencies.Add(12, "MXN", "Mexican Peso");
        Application.Currencies.Add(13, "NOK", "Norwegian Krone");
        Application.Currencies.Add(14, "NZD", "New Zealand Dollar");
        Application.Currencies.Add(15, "PHP", "Philippine Peso");
        Application.Currencies.Add(16, "PLN", "Polish Zloty");
        Application.Currencies.Add(17, "GBP", "Pound Sterling");
        Application.Currencies.Add(18, "SGD", "Singapore Dollar");
        Application.Currencies.Add(19, "SEK", "Swedish Krona");
        Application.Currencies.Add(20, "CHF", "Swiss Franc");
        Application.Currencies.Add(21, "TWD", "Taiwan New Dollar");
        Application.Currencies.Add(22, "THB", "Thai Baht");
        Application.Currencies.Add(23, "TRY", "Turkish Lira");
        Application.Currencies.Add(24, "USD", "U.S. Dollar");
    }
    public static AdvData ToData(AdvUser User, RunOption RunOption, Currencies CurrencyLists)
    {
        int index = 0;
        var Data = new AdvData();
        try
        {
            // A null CurrencyLists throws on enumeration and goes to the catch.
            foreach (var Item in CurrencyLists)
            {
                var Row = new AdvDataRow();
                Row.Add("index", index);
                Row.Add("Id", Item.Id);
                // Name carries the ISO code, not the display name, which is in Title; for the euro
                // entry Name, Iso and Code are all EUR and Title is Euro.
                Row.Add("Name", Item.IsoName);
                Row.Add("Title", Item.DisplayName);
                Row.Add("Iso", Item.IsoName);
                Row.Add("Code", Item.IsoName);
                Data.Table.Add(Row);
                index++;
            }
            Data.SqlResult.ResultType = ResultType.ListInfo;
        }
        catch (System.Exception ex)
        {
            // The logged detail is not the raw exception text, as in CountryHandler. It is
            // RunOption.SaveToJson applied to an ActionMessage holding ErrorInConvert,
            // ErrorInParser and the exception message.
            Application.Savelog(User, RunOption, LogType.Critical, ResultType.Failed, Titles.Currency, Messages.ErrorConvertData, RunOption.SaveToJson(User, new ActionMessage(ResultType.ErrorInConvert, Messages.ErrorInParser, ex.Message)));
            // Rows converted before the failure remain in Data.Table.
            Data.SqlResult.ResultType = ResultType.ErrorInConvert;
        }
        return Data;
    }
}
