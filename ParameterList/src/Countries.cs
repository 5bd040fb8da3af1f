/*
 * Holds the application's country list keyed by numeric Id. It offers lookups by Id or by ISO code
 * and exports the list as a JsonArray of id/display-name pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Countries
{

    private Dictionary<int, Country> Items = new Dictionary<int, Country>();

    // กำหนดข้อมูลประเทศ
    public void Add(int Id, string IsoName, string DisplayName)
    {
        // The first registration of an Id wins; later duplicates are ignored.
        if (!Items.ContainsKey(Id))
        {
            Items.Add(Id, new Country(Id, IsoName, DisplayName));
        }
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    /// <summary>
    /// Scans all entries and matches IsoName ignoring case.
    /// </summary>
    public Country GetbyCode(string IsoCode)
    {
        foreach (Country Unit in Items.Values)
        {
            if (string.Equals(Unit.IsoName, IsoCode, StringComparison.OrdinalIgnoreCase))
            {
                return Unit;
            }
        }
        // An unknown code gives a blank Country with Id 0 rather than null, unlike GetById.
        return new Country();
    }

    public bool CheckById(int CountryId)
    {
        return Items.ContainsKey(CountryId);
    }

    public Country? GetById(int Id)
    {
        if (Items.ContainsKey(Id))
            return Items[Id];
        return null;
    }

    public JsonList GetList()
    {
        JsonList Result = new JsonArray();
        foreach (Country Unit in Items.Values)
        {
            // The Id becomes the key as text, so 66 becomes "66".
            Result.Add(Unit.Id.ToString(), Unit.DisplayName.ToString());
        }
        return Result;
    }

    public IEnumerator<Country> GetEnumerator()
    {
        if (Items is not null)
            return (IEnumerator<Country>)Items.Values.GetEnumerator();
        else
            return Enumerable.Empty<Country>().GetEnumerator();
    }

    /// <summary>
    /// The static export of the application's country list, as CountryHandler writes it.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        // Static, and reads Application.Countries rather than any instance's list.
        return CountryHandler.ToData(User, RunOption, Application.Countries);
    }

}
