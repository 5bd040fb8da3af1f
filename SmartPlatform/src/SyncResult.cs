/*
 * Holds the comparison parts of one check in a name-keyed dictionary and turns them into display
 * rows. The indexer and ContainsKey answer null or false for a null name instead of throwing. Both
 * Add overloads throw on a null or repeated name, as Dictionary.Add does, and "Release" and
 * "release" count as the same name. ToData walks the parts in the dictionary's enumeration order
 * and writes one row per part.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The comparison parts of one check by name ("Release", "DataBase", "Objects"...), names ignoring
/// case. A name that is not there reads as null.
/// </summary>
public class SyncResult : Disposable, IEnumerable<KeyValuePair<string, Syncs>>
{
    private readonly Dictionary<string, Syncs> Items = new Dictionary<string, Syncs>(StringComparer.OrdinalIgnoreCase);

    public int Count => Items.Count;

    public Syncs this[string Name]
    {
        get
        {
            if (Name != null && Items.TryGetValue(Name, out Syncs Part))
            {
                return Part;
            }
            return null;
        }
    }

    public bool ContainsKey(string Name)
    {
        return Name != null && Items.ContainsKey(Name);
    }

    public void Add(string Name, Syncs Part)
    {
        Items.Add(Name, Part);
    }

    public void Add(KeyValuePair<string, Syncs> Part)
    {
        Items.Add(Part.Key, Part.Value);
    }

    public void Clear()
    {
        Items.Clear();
    }

    public IEnumerator<KeyValuePair<string, Syncs>> GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// One row per part: SyncName, SyncCheck (something differs), SyncCount, SyncNote, SyncResult.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Result = new AdvData();
        int Index = 0;
        foreach (KeyValuePair<string, Syncs> Part in Items)
        {
            AdvDataRow Row = new AdvDataRow();
            Row.Add("Index", Index++);
            Row.Add("SyncName", Part.Key);
            // A null part gives SyncCheck false, SyncCount 0 and empty text, so every row has the
            // same columns.
            Row.Add("SyncCheck", Part.Value != null && Part.Value.Check());
            Row.Add("SyncCount", Part.Value != null ? Part.Value.Count : 0);
            Row.Add("SyncNote", Part.Value != null ? Part.Value.Note : "");
            Row.Add("SyncResult", Part.Value != null ? Part.Value.ResultType.ToString() : "");
            Result.Table.Add(Row);
        }
        // The result is marked Success even when there are no parts and the table has no rows.
        Result.SqlResult.ResultType = ResultType.Success;
        return Result;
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
