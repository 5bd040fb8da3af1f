/*
 * Holds an ordered list of AdvObjectElement objects, with lookup by position and by element name,
 * enumeration, adding and clearing. ToData converts the list into an AdvData table with one row
 * per element and reports a conversion failure through its SqlResult instead of throwing. After
 * disposal the list is null, and Count and GetEnumerator then report an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectElements : Disposable
{
    private DisposableList<AdvObjectElement> Items = new DisposableList<AdvObjectElement>();
    public ObjectElements() : base()
    {
    }
    /// <summary>
    /// Copies references only: the new list holds the same element objects as Base.
    /// </summary>
    public ObjectElements(ObjectElements Base) : this()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectElement item in Base)
            {
                Items.Add(item);
            }
        }
    }
    public Int32 Count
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
    /// An index at or beyond Count reads as null, and writes to such an index are ignored.
    /// </summary>
    public AdvObjectElement this[Int32 index]
    {
        get
        {
            if (index < this.Count)
                return Items[index];
            return null;
        }
        set
        {
            if (index < this.Count)
                Items[index] = value;
        }
    }
    /// <summary>
    /// Returns the first element whose name equals name ignoring case; elements with a null name
    /// are skipped.
    /// </summary>
    public AdvObjectElement this[String name]
    {
        get
        {
            return Items.Find(x => x != null && x.ElementName != null && String.Equals(x.ElementName, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public IEnumerator<AdvObjectElement> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectElement>().GetEnumerator();
        }
    }
    internal void Clear()
    {
        Items.Clear();
    }
    /// <summary>
    /// Adds Base as given, including null, and returns it.
    /// </summary>
    public AdvObjectElement Add(AdvObjectElement Base)
    {
        Items.Add(Base);
        return Base;
    }
    /// <summary>
    /// Rows are numbered from 0 in list order. On an exception the error is logged and SqlResult
    /// becomes E_EXCEPTION with -1 and the exception text, while rows already added stay in Data.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            Int32 Index = 0;
            foreach (AdvObjectElement Item in this)
            {
                Data.Table.Add(new AdvDataRow(Item, Index++));
            }
            Data.SqlResult.ResultType = ResultType.SUCCESS;
        }
        catch (Exception Ex)
        {
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.WARNING, "", Application.Message(Messages.ErrorConvertData), Ex.Message);
            Data.SqlResult = new SqlResult(ResultType.E_EXCEPTION, -1, Ex.Message);
        }
        return Data;
    }
    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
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
