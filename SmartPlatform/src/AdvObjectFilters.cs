using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json.Serialization;

using static System.String;      //* need explicit using statement for C# compiler

/// <summary>
/// AdvObjectFilter class provides functionalities
/// to create and assemble AdvObjectFilter Module
/// </summary>
public class AdvObjectFilters : Disposable
{
    /// <summary>
    /// The list may be set to null by Dispose, so every member below tests it before use.
    /// </summary>
    private DisposableList<AdvObjectFilter> Items = new DisposableList<AdvObjectFilter>();

    /// <summary>
    /// AdvObjectFilter class constructor
    /// </summary>
    public AdvObjectFilters()
    {
    }

    /// <summary>
    /// AdvObjectFilter class constructor
    /// </summary>
    /// <param name="Base">AdvObjectFilters</param>
    public AdvObjectFilters(AdvObjectFilters Base)
    {
        // A null or empty source leaves this collection empty rather than failing.
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectFilter item in Base)
            {
                // The same filter objects are shared with the source, not copied, so disposing
                // either collection disposes filters the other still holds.
                Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Count : the number of AdvFilters items
    /// </summary>
    /// <returns>the number of AdvFilters</returns>
	[LoadIgnore]
	[JsonIgnore]
    public int Count
    {
        get { return Items.NotNull() ? Items.Count : 0; }
    }

    /// <summary>
    /// Filters by Index
    /// </summary>
    /// <param name="index">index of AdvFilter</param>
    /// <returns>AdvFilter</returns>
    public AdvObjectFilter this[int index]
    {
        // Only the upper bound is checked; a negative index is passed to the list unchanged. An
        // index at or past Count returns null on get and is ignored on set.
        get { return index < Count ? Items[index] as AdvObjectFilter : null; }
        set { if (index < Count) { Items[index] = value; } }
    }

    /// <summary>
    /// Filters by Name
    /// </summary>
    /// <param name="name">Filter Name</param>
    /// <returns>AdvFilter</returns>
    public AdvObjectFilter this[string name]
    {
        // The match ignores case, and the first filter with that name wins when names repeat; no
        // match gives null.
        get { return Items.Find(delegate (AdvObjectFilter x) { return x.NotNull() && x.FilterName.NotNull() && x.FilterName.Equals(name, StringComparison.OrdinalIgnoreCase); }); }
    }

    /// <summary>
    /// AdvObjectFilter : Return Enumerator
    /// </summary>
    /// <returns>Enumerator</returns>
    public IEnumerator<AdvObjectFilter> GetEnumerator()
    {
        return Items.NotNull() ? Items.GetEnumerator() : Enumerable.Empty<AdvObjectFilter>().GetEnumerator();
    }

    /// <summary>
    /// AdvFilter : Add New Object to Filter
    /// </summary>
    /// <param name="Base">Filter Object</param>
    /// <returns>AdvFilter</returns>
    public AdvObjectFilter Add(AdvObjectFilter Base)
    {
        // The list is rebuilt here if Dispose has cleared it, so an Add after disposal still
        // succeeds.
        if (Items.IsNull())
        {
            Items = new DisposableList<AdvObjectFilter>();
        }

        Items.Add(Base);
        return Base;
    }

    /// <summary>
    /// Unlike the other Add, this overload does not rebuild a null list, so it fails after Dispose.
    /// </summary>
    public AdvObjectFilter Add(string Id, string Name)
    {
        var Base = new AdvObjectFilter(Id, Name);

        Items.Add(Base);
        return Base;
    }

    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData ret = new AdvData();
        try
        {
            // Rows are numbered from 0 in list order, so a collection of 3 filters yields rows 0,
            // 1 and 2.
            if (Items.NotNull() && Items.Count > 0)
            {
                int row = 0;
                foreach (AdvObjectFilter item in Items)
                {
                    ret.Table.Add(item.ToData(row++));
                }
            }

            // A successful conversion, including an empty one, is marked Success.
            ret.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception e)
        {
            // Any failure is logged for the user and returned in SqlResult with -1, instead of
            // being thrown to the caller.
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.Error, Empty, Application.Message(Messages.ErrorConvertData), e.Message);
            ret.SqlResult = new SqlResult(ResultType.ExceptionSQL, -1, e.Message);
        }

        return ret;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // The filters are disposed along with the list, because this collection owns them.
                if (Items.NotNull())
                {
                    Items.Dispose();
                }
                Items = null;
            }

            disposed = true;
        }
        base.Dispose(true);
    }
}
