/*
 * Holds table relation entries keyed by TableRelationalName, where name lookups are exact and
 * case-sensitive, unlike the other lists here. Add stores an unseen name and otherwise writes
 * every property of the new item onto the stored entry, keeping the stored object.
 * ToTableRelational rebuilds a list from nested DetailList name/value pairs through that Add and
 * returns the new list's inner storage. Dispose disposes and drops the inner list, after which
 * TableCount and the enumerator report empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TableRelationalList : Disposable
{
    public List<TableRelationalItem> GetTableRelationalItem()
    {
        // Returns the live inner list, so callers can change it without the name check; after
        // Dispose this is null.
        return Items;
    }
    /// <summary>
    /// Items
    /// </summary>
    private DisposableList<TableRelationalItem> Items = new DisposableList<TableRelationalItem>();
    /// <summary>
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<TableRelationalItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<TableRelationalItem>().GetEnumerator();
        }
    }

    /// <summary>
    /// Count
    /// </summary>

    public int TableCount
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Indexer By Index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public TableRelationalItem this[int index]
    {
        get
        {
            return Items[index];
        }
        set
        {
            // All eight properties are copied onto the entry already at index, so the stored
            // object keeps its identity; an out-of-range index throws.
            Items[index].TableRelationalId = value.TableRelationalId;
            Items[index].TableId = value.TableId;
            Items[index].RepoReleaseId = value.RepoReleaseId;
            Items[index].TableRelationalName = value.TableRelationalName;
            Items[index].TableRelationalScript = value.TableRelationalScript;
            Items[index].TableRelationalActive = value.TableRelationalActive;
            Items[index].TableRelationalType = value.TableRelationalType;
            Items[index].Deleted = value.Deleted;
        }
    }

    /// <summary>
    /// Indexer By Name
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public TableRelationalItem this[string Name]
    {
        get
        {
            return GetName(0, Name);
        }
        set
        {
            // An unknown name leaves the list unchanged; because TableRelationalName is copied
            // too, an entry can be renamed this way.
            var Base = this[Name];
            if (Base != null)
            {
                Base.TableRelationalId = value.TableRelationalId;
                Base.TableId = value.TableId;
                Base.RepoReleaseId = value.RepoReleaseId;
                Base.TableRelationalName = value.TableRelationalName;
                Base.TableRelationalScript = value.TableRelationalScript;
                Base.TableRelationalActive = value.TableRelationalActive;
                Base.TableRelationalType = value.TableRelationalType;
                Base.Deleted = value.Deleted;
            }
        }
    }

    /// <summary>
    /// Get By Name
    /// </summary>
    /// <param name="ProgramId"></param>
    /// <param name="TableRelationalName"></param>
    /// <returns></returns>
    public TableRelationalItem GetName(int ProgramId, string TableRelationalName)
    {
        // String == is used, so "Orders" and "orders" are different names and entries with a null
        // name are never found; a null search name returns null rather than throwing.
        return Items.Find(x => x != null && x.TableRelationalName != null && x.TableRelationalName == TableRelationalName);
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public TableRelationalItem Add(TableRelationalItem Base)
    {
        // A null name never matches, so unnamed items are always appended; Base itself must not be
        // null.
        if (this[Base.TableRelationalName] == null)
        {
            Items.Add(Base);
        }
        else
        {
            // The copy constructor takes every property and the name setter writes all of them
            // onto the stored entry, so the stored entry ends up with Base's values; the caller's
            // object is returned but not stored.
            this[Base.TableRelationalName] = new TableRelationalItem(Base);
        }
        return Base;
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="TableRelationalId"></param>
    /// <param name="TableId"></param>
    /// <param name="RepoReleaseId"></param>
    /// <param name="Deleted"></param>
    /// <param name="TableRelationalName"></param>
    /// <param name="TableRelationalScript"></param>
    /// <param name="TableRelationalActive"></param>
    /// <param name="TableRelationalType"></param>
    public TableRelationalItem Add(int TableRelationalId, int TableId, int RepoReleaseId, bool Deleted, string TableRelationalName, string TableRelationalScript, bool TableRelationalActive, TableRelationalType TableRelationalType)
    {
        return Add(new TableRelationalItem(TableRelationalId, TableId, RepoReleaseId, Deleted, TableRelationalName, TableRelationalScript, TableRelationalActive, TableRelationalType));
    }

    /// <summary>
    /// Add Range
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public List<TableRelationalItem> AddRange(IEnumerable<TableRelationalItem> Base)
    {
        // No duplicate-name check is made; the returned list is a new List from enumerating Base
        // again.
        Items.AddRange(Base);
        return Base.ToList();
    }

    /// <summary>
    /// Remove By Name
    /// </summary>
    /// <param name="TableRelationalName"></param>
    public void Remove(string TableRelationalName)
    {
        // The name must match exactly, including case.
        var Base = this[TableRelationalName];
        if (Base != null)
        {
            Items.Remove(Base);
        }
    }

    /// <summary>
    /// Clear
    /// </summary>
    public void Clear()
    {
        if (Items != null)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// Convert To TableRelational List
    /// </summary>
    /// <returns></returns>
    public List<TableRelationalItem> ToTableRelational(DetailList Items)
    {
        TableRelationalList Base = new TableRelationalList();
        // Neither Items nor any entry's Detail may be null here, since both are enumerated
        // directly.
        foreach (DetailItem Sub in Items)
        {
            var Item = new TableRelationalItem();
            foreach (DetailItem detail in Sub.Detail)
            {
                // Detail names match ignoring case; int details that fail to parse leave their
                // property at its default.
                if (String.Equals(detail.DetailName, "TableRelationalName", StringComparison.OrdinalIgnoreCase))
                {
                    Item.TableRelationalName = detail.ToString();
                }
                if (String.Equals(detail.DetailName, "TableRelationalScript", StringComparison.OrdinalIgnoreCase))
                {
                    Item.TableRelationalScript = detail.ToString();
                }
                if (String.Equals(detail.DetailName, "TableId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out var n))
                {
                    Item.TableId = n;
                }
                if (String.Equals(detail.DetailName, "TableRelationalId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                {
                    Item.TableRelationalId = n;
                }
                if (String.Equals(detail.DetailName, "RepoReleaseId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                {
                    Item.RepoReleaseId = n;
                }
                // bool.TryParse accepts only true or false text, ignoring case; anything else,
                // such as 1, leaves TableRelationalActive unchanged.
                if (String.Equals(detail.DetailName, "TableRelationalActive", StringComparison.OrdinalIgnoreCase) && bool.TryParse(detail.ToString(), out bool f))
                {
                    Item.TableRelationalActive = f;
                }
                if (String.Equals(detail.DetailName, "TableRelationalType", StringComparison.OrdinalIgnoreCase))
                {
                    // Type and Deleted read DetailValue and go through Convert, which throws on
                    // text it cannot convert instead of skipping it; a null value gives 0 or
                    // false.
                    Item.TableRelationalType = (TableRelationalType)Convert.ToInt32(detail.DetailValue);
                }
                if (String.Equals(detail.DetailName, "Deleted", StringComparison.OrdinalIgnoreCase))
                {
                    Item.Deleted = Convert.ToBoolean(detail.DetailValue);
                }
            }
            // Entries sharing a name merge into the first one, which takes all values from the
            // later one.
            Base.Add(Item);
        }
        return Base.GetTableRelationalItem();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.Items != null)
                {
                    // The inner list is disposed and nulled; the disposed flag makes repeated
                    // calls skip this.
                    this.Items.Dispose();
                    this.Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
