/*
 * Collects a table's index definitions and turns them into a detail tree or a row table. Entries
 * are appended through the internal Add without any name check, so duplicates are kept in order.
 * Json nests each index's columns by calling FieldList.ToJson, and Dispose disposes and nulls the
 * inner list so Count and the enumerator report empty afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class IndexList : Disposable
{
    private DisposableList<IndexItem> Items = new DisposableList<IndexItem>();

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
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<IndexItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<IndexItem>().GetEnumerator();
        }
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="item"></param>
    internal void Add(IndexItem item)
    {
        // No duplicate or null check is made here.
        Items.Add(item);
    }

    /// <summary>
    /// Convert To Json
    /// </summary>
    /// <returns></returns>
    public DetailList Json(AdvUser User, RunOption RunOption)
    {
        var Base = new DetailList();
        // Items is read directly here rather than through the null-guarded enumerator, so this
        // must run before Dispose; each IndexItem also needs a non-null Fields, whose ToJson
        // output becomes the children of the Fields entry.
        foreach (var item in Items)
        {
            var Parent = Base.Append("", "");
            Parent.Detail = new DetailList();
            Parent.DetailType = DetailType.Object;
            Parent.Detail.Add("Name", item.IndexName);
            Parent.Detail.Add("Type", item.IndexType);
            var Child = Parent.Detail.Add("Fields", "");
            Child.Detail = item.Fields.ToJson(User, RunOption);
        }
        return Base;
    }

    /// <summary>
    /// Convert To Data
    /// </summary>
    /// <returns></returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Table = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (IndexItem item in this)
                {
                    Table.Table.Add(item.ToDataRow());
                }
            }
            // Success is set only after every index row was added; an exception is instead logged
            // and turned into an Error result with -1, keeping rows added before it.
            Table.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Table.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Table;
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
                    this.Items.Dispose();
                    this.Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
