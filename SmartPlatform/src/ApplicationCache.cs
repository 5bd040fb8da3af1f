using System;
using System.Collections.Concurrent;
using System.Linq;

/// <summary>
/// The application's page and file cache (Application.Cache): items keyed by address, shared by
/// all requests. Keys are compared without case.
/// </summary>
public class ApplicationCache : Disposable
{
    private readonly ConcurrentDictionary<string, CacheItem> Items = new ConcurrentDictionary<string, CacheItem>(StringComparer.OrdinalIgnoreCase);

    public int Count => Items.Count;

    /// <summary>
    /// The item under Key, or null.
    /// </summary>
    public CacheItem this[string Key]
    {
        get
        {
            if (!string.IsNullOrEmpty(Key) && Items.TryGetValue(Key, out CacheItem Item))
            {
                return Item;
            }
            return null;
        }
    }

    public bool Contain(string Key)
    {
        return !string.IsNullOrEmpty(Key) && Items.ContainsKey(Key);
    }

    /// <summary>
    /// True when there is no item under Key or the item holds nothing.
    /// </summary>
    public bool IsNullOrEmpty(string Key)
    {
        CacheItem Item = this[Key];
        return Item == null || Item.IsNullOrEmpty();
    }

    /// <summary>
    /// Adds the item only when the key is free; returns the item under the key.
    /// </summary>
    public CacheItem Add(RunOption RunOption, AdvPageHeader Header, string Key, ActionResult Value)
    {
        if (string.IsNullOrEmpty(Key))
        {
            return null;
        }
        return Items.GetOrAdd(Key, _ => new CacheItem(RunOption, Header, Value));
    }

    public CacheItem AddReplace(RunOption RunOption, AdvPageHeader Header, string Key, ActionResult Value)
    {
        if (string.IsNullOrEmpty(Key))
        {
            return null;
        }
        CacheItem Item = new CacheItem(RunOption, Header, Value);
        Items[Key] = Item;
        return Item;
    }

    public CacheItem AddReplace(RunOption RunOption, AdvPageHeader Header, string Key, string Value)
    {
        return AddReplace(RunOption, Header, Key, new ActionResult(Value));
    }

    public bool Remove(string Key)
    {
        return !string.IsNullOrEmpty(Key) && Items.TryRemove(Key, out _);
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Drops every item whose key starts with Prefix.
    /// </summary>
    public void Clear(string Prefix)
    {
        foreach (string Key in Items.Keys.Where(K => K.StartsWith(Prefix ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToList())
        {
            Items.TryRemove(Key, out _);
        }
    }

    /// <summary>
    /// The item a database-cached action left under Key; the cache is the only store the
    /// application keeps for it, so a key that is not held gives null.
    /// </summary>
    public CacheItem GetFormDatabase(string Key)
    {
        return this[Key];
    }

    /// <summary>
    /// One page of the cache (Name, Size, Date), PageIndex counted from 0.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, int PageIndex, int PageSize)
    {
        AdvData Data = new AdvData();
        try
        {
            if (PageIndex < 0) PageIndex = 0;
            if (PageSize <= 0) PageSize = Items.Count;
            foreach (var Pair in Items.OrderBy(P => P.Key).Skip(PageIndex * PageSize).Take(PageSize))
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Name", Pair.Key);
                Row.Add("Size", Pair.Value != null && Pair.Value.ToString() != null ? Pair.Value.ToString().Length : 0);
                Row.Add("Date", Pair.Value != null ? Pair.Value.Date : DateTime.MinValue);
                Data.Table.Add(Row);
            }
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.System, Messages.ErrorInGetData, e.Message);
            Data.SqlResult.ResultType = ResultType.Error;
        }
        return Data;
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            Items.Clear();
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
}
