/*
 * Keeps a table's triggers in a private list where Add merges a repeated trigger name into the
 * stored entry and numbers new ones by position. Name lookups ignore case, so the name indexer,
 * Remove and Add all match triggers case-insensitively. ToData and ToJson turn the stored triggers
 * into rows or detail objects, and End tells whether an item is the last one. After Dispose the
 * list is null and Count, the enumerator and Clear behave as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TriggerList : Disposable
{
    /// <summary>
    /// Items
    /// </summary>
    private DisposableList<TriggerItem> Items = new DisposableList<TriggerItem>();

    /// <summary>
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<TriggerItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<TriggerItem>().GetEnumerator();
        }
    }

    /// <summary>
    /// Count
    /// </summary>

    public int Count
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
    public TriggerItem this[int index]
    {
        get
        {
            return Items[index];
        }
        set
        {
            // Copies table id, name, type and script onto the stored entry, whose Index is kept;
            // an out-of-range index throws.
            Items[index].TableId = value.TableId;
            Items[index].Name = value.Name;
            Items[index].Type = value.Type;
            Items[index].Script = value.Script;
        }
    }

    /// <summary>
    /// Indexer By Name
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public TriggerItem this[string Name]
    {
        get
        {
            return GetName(Name);
        }
        set
        {
            // An unknown name does nothing; the stored entry keeps its object and Index.
            var Base = this[Name];
            if (Base != null)
            {
                Base.TableId = value.TableId;
                Base.Name = value.Name;
                Base.Type = value.Type;
                Base.Script = value.Script;
            }
        }
    }

    /// <summary>
    /// Get By Name
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public TriggerItem GetName(string Name)
    {
        // Entries with a null name are excluded, so a null search name finds nothing and returns
        // null rather than throwing.
        return Items.Find(x => x != null && x.Name != null && String.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Add Range
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public List<TriggerItem> AddRange(IEnumerable<TriggerItem> Base)
    {
        // Appends without the name check or Index numbering and returns a new List from
        // enumerating Base again.
        Items.AddRange(Base);
        return Base.ToList();
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public TriggerItem Add(TriggerItem Base)
    {
        if (Base != null)
        {
            // Index takes the count before adding, so the first trigger gets 0 and the fourth gets
            // 3; on a merge only the caller's object gets this number.
            Base.Index = Items.Count;
            // Triggers with a null name never match, so each one is appended.
            if (this[Base.Name] == null)
            {
                Items.Add(Base);
            }
            else
            {
                // A repeated name overwrites table id, name, type and script of the stored
                // trigger, which keeps its place; the returned Base is not the stored instance.
                this[Base.Name] = new TriggerItem(Base);
            }
        }
        return Base;
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="TableId"></param>
    /// <param name="Name"></param>
    /// <param name="TriggerType"></param>
    /// <param name="Script"></param>
    public TriggerItem Add(int TableId, string Name, TriggerType TriggerType, string Script)
    {
        return Add(new TriggerItem(TableId, Name, TriggerType, Script));
    }

    /// <summary>
    /// Remove Trigger Name
    /// </summary>
    /// <param name="Name"></param>
    public void Remove(string Name)
    {
        var Base = this[Name];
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
    /// Convert To Data
    /// </summary>
    /// <returns></returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData table = new AdvData();
        try
        {
            if (Count > 0)
            {
                foreach (TriggerItem item in this)
                {
                    table.Table.Add(item.ToDataRow());
                }
            }
            // Success is set only after all rows were added; a failure is logged and reported as
            // an Error with -1, keeping any rows added before it.
            table.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            table.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return table;
    }

    /// <summary>
    /// Convert To Json
    /// </summary>
    /// <returns></returns>
    public DetailList ToJson(AdvUser User, RunOption RunOption)
    {
        var Base = new DetailList();
        foreach (var Item in this)
        {
            // Each trigger becomes an object entry created with empty name and value, holding
            // Name, Type and Script.
            var Parent = Base.Append("", "");
            Parent.Detail = new DetailList();
            Parent.DetailType = DetailType.Object;
            Parent.Detail.Add("Name", Item.Name);
            Parent.Detail.Add("Type", Item.Type);
            Parent.Detail.Add("Script", Item.Script);
        }
        return Base;
    }

    /// <summary>
    /// Is the last trigger
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public bool End(TriggerItem Item)
    {
        // A missing item gives -1 and false, but on an empty list Count - 1 is also -1, so any
        // item returns true.
        return Items.Count - 1 == Items.FindIndex(x => x != null && x == Item);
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
                    // Disposes and drops the inner list; the disposed flag stops a second pass.
                    this.Items.Dispose();
                    this.Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
