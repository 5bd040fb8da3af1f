/*
 * Keeps the application's currencies in a dictionary keyed by numeric id, each with an ISO code
 * and a display name. Add keeps the first entry for an id and ignores later ones. Lookups by id
 * return null when the id is absent, and GetByCode scans every value comparing codes
 * case-insensitively, so "usd" finds "USD". ToData passes the application-wide list to
 * CurrencyHandler.
 */
using System;
using System.Linq;
using System.Collections.Generic;


public class Currencies
{
    public Dictionary<int, Currency> Items = new Dictionary<int, Currency>();

    public void Add(int Id, string IsoName, string DisplayName)
    {
        if (!Items.ContainsKey(Id))
        {
            Items.Add(Id, new Currency(Id, IsoName, DisplayName));
        }
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    public Currency GetByCode(string CurrencyCode)
    {
        foreach (Currency p in Items.Values)
        {
            if (string.Equals(p.IsoName, CurrencyCode, StringComparison.OrdinalIgnoreCase))
            {
                return p;
            }
        }
        return null;
    }

    public bool CheckById(int CurrencyId)
    {
        return Items.ContainsKey(CurrencyId);
    }

    public Currency GetById(int Id)
    {
        if (Items.ContainsKey(Id))
        {
            return Items[Id];
        }
        return null;
    }

    public IEnumerator<Currency> GetEnumerator()
    {
        return (Items != null) ? Items.Values.GetEnumerator() : System.Linq.Enumerable.Empty<Currency>().GetEnumerator();
    }

    /// <summary>
    /// The static export of the application's currency list, as CurrencyHandler writes it.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        return CurrencyHandler.ToData(User, RunOption, Application.Currencies);
    }

}

public class Currency : Disposable
{
    public int Id { get; set; }

    public string IsoName { get; set; }

    public string DisplayName { get; set; }

    /// <summary>
    /// The parameterless form stands for a local currency with an empty ISO code.
    /// </summary>
    public Currency()
    {
        DisplayName = "Local currency";
        IsoName = "";
    }

    public Currency(int Id, string? IsoName, string? DisplayName)
    {
        this.Id = Id;
        this.IsoName = IsoName;
        this.DisplayName = DisplayName;
    }

    /// <summary>
    /// Gives the display name, which is null when the three-argument constructor was given null.
    /// </summary>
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
