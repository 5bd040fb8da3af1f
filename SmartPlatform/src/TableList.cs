/*
 * Keeps table definitions in a private list, with lookups matching table names case-insensitively.
 * Add stores a new name and, for a name already present, copies some of the new values onto the
 * stored entry instead of adding a second one. ToTableList rebuilds tables from nested DetailList
 * name/value pairs through that same Add, and ToData produces one row per table. GetTableItem
 * exposes the inner list itself, so changes made through it bypass the name check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TableList : Disposable
{
    /// <summary>
    /// Items
    /// </summary>
    private DisposableList<TableItem> TableLists = new DisposableList<TableItem>();
    /// <summary>
    /// Table Items
    /// </summary>
    /// <returns></returns>
    public List<TableItem> GetTableItem()
    {
        // The live inner list is returned, not a copy; after Dispose this is null.
        return TableLists;
    }

    /// <summary>
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<TableItem> GetEnumerator()
    {
        if (TableLists != null)
        {
            return TableLists.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<TableItem>().GetEnumerator();
        }
    }

    /// <summary>
    /// Count
    /// </summary>

    public int Count
    {
        get
        {
            if (TableLists != null)
            {
                return TableLists.Count;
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
    public TableItem this[int index]
    {
        get
        {
            return TableLists[index];
        }
        set
        {
            // Copies code, name, schema, script and type onto the stored entry, which keeps its
            // TableId, fields, indexes and triggers; an out-of-range index throws.
            var item = TableLists[index];
            if (item != null)
            {
                item.TableCode = value.TableCode;
                item.TableName = value.TableName;
                item.TableSchema = value.TableSchema;
                item.TableScript = value.TableScript;
                item.TableType = value.TableType;
            }
        }
    }

    /// <summary>
    /// Indexer By Name
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public TableItem this[string Name]
    {
        get
        {
            return GetName(0, Name);
        }
        set
        {
            // Only name, script and type are copied here, so the stored entry keeps its code,
            // schema and TableId; an unknown name does nothing.
            TableItem Item = this[Name];
            if (Item != null)
            {
                Item.TableName = value.TableName;
                Item.TableScript = value.TableScript;
                Item.TableType = value.TableType;
            }
        }
    }

    /// <summary>
    /// Get By Name
    /// </summary>
    /// <param name="ProgramId"></param>
    /// <param name="TableName"></param>
    /// <returns></returns>
    public TableItem GetName(int ProgramId, string TableName)
    {
        // Lowercasing does not change the match, which ignores case, but a null name throws here.
        // Find returns the first match or null.
        TableName = TableName.ToLower();
        return TableLists.Find(x => x != null && x.TableName != null && String.Equals(x.TableName, TableName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public TableItem Add(TableItem Base)
    {
        // Base must not be null, and its TableName must not be null because the lookup lowercases
        // it.
        if (this[Base.TableName] == null)
        {
            TableLists.Add(Base);
        }
        else
        {
            // For a repeated name the copy constructor takes code, name, schema, script and type,
            // and the name setter then applies only name, script and type to the stored entry; the
            // caller's object is returned but not stored.
            this[Base.TableName] = new TableItem(Base);
        }
        return Base;
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="TableShema"></param>
    /// <param name="TableName"></param>
    /// <param name="TableScript"></param>
    /// <param name="TableType"></param>
    public TableItem Add(string TableShema, string TableName, string TableScript, DataModelType TableType)
    {
        return Add(new TableItem(TableShema, TableName, TableScript, TableType));
    }

    /// <summary>
    /// Add Range
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public List<TableItem> AddRange(IEnumerable<TableItem> Base)
    {
        // Appends without the duplicate-name check; the returned list is a new List from
        // enumerating Base again.
        TableLists.AddRange(Base);
        return Base.ToList();
    }

    /// <summary>
    /// Remove By Name
    /// </summary>
    /// <param name="TableName"></param>
    public void Remove(string TableName)
    {
        var item = this[TableName];
        if (item != null)
        {
            TableLists.Remove(item);
        }
    }

    /// <summary>
    /// Clear
    /// </summary>
    public void Clear()
    {
        // Entries are removed, not disposed, and the list must not have been disposed yet.
        TableLists.Clear();
    }

    /// <summary>
    /// Convert To Table List
    /// </summary>
    /// <returns></returns>
    public List<TableItem> ToTableList(DetailList Items)
    {
        if (Items == null)
        {
            // A null input yields null rather than an empty list.
            return null;
        }
        TableList Base = new TableList();
        foreach (DetailItem Sub in Items)
        {
            var Item = new TableItem();
            // Each entry's Detail must be non-null; details are matched by name ignoring case, and
            // ints that fail to parse leave the property unchanged.
            foreach (DetailItem detail in Sub.Detail)
            {
                if (String.Equals(detail.DetailName, "TableName", StringComparison.OrdinalIgnoreCase))
                {
                    Item.TableName = detail.ToString();
                }
                if (String.Equals(detail.DetailName, "TableScript", StringComparison.OrdinalIgnoreCase))
                {
                    Item.TableScript = detail.ToString();
                }
                if (String.Equals(detail.DetailName, "TableType", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out var n))
                {
                    // A parsed TableType number is handed to Code.ToEnum together with
                    // DataModelType.Table.
                    Item.TableType = Code.ToEnum<DataModelType>(n, DataModelType.Table);
                }
                if (String.Equals(detail.DetailName, "TableId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                {
                    Item.TableId = n;
                }
            }
            // Tables with the same name merge here through Add: the first keeps its TableId while
            // the later one's script and type overwrite it.
            Base.Add(Item);
        }
        // The result is the new TableList's inner list, in the order names first appeared.
        return Base.GetTableItem();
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
            // No Count check is needed: an empty list gives zero rows and still reports Success,
            // while a failure is logged and reported as an Error with -1.
            foreach (TableItem item in this)
            {
                table.Table.Add(item.ToDataRow());
            }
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
    /// Get Index
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public int IndexOf(TableItem Item)
    {
        // Returns -1 when no entry matches.
        return TableLists.FindIndex(x => x != null && x == Item);
    }

    /// <summary>
    /// Is the last table
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public bool End(TableItem Item)
    {
        // An item not found gives -1 and false, except on an empty list, where Count - 1 is also
        // -1 and the result is true.
        return TableLists.Count - 1 == TableLists.FindIndex(x => x != null && x == Item);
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
                if (TableLists != null)
                {
                    // The entries are cleared from the list rather than disposed, then the list
                    // reference is dropped.
                    TableLists.Clear();
                }
                TableLists = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
