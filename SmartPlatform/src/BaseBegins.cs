/*
 * Keeps a list of BaseBegin items and looks them up by language id rather than by position. ToData
 * turns each item into a numbered data row. Equals pairs items from two collections by language id
 * and records the items found on only one side. Dispose releases the list and sets it to null,
 * after which Count reports 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

public abstract class BaseBegins : Disposable, ICompare<BaseBegins>
{
    /// <summary>
    /// After Dispose this is null; Count checks for that, but the enumerator, the indexer, Add and
    /// Clear do not.
    /// </summary>
    DisposableList<BaseBegin> Items = new DisposableList<BaseBegin>();
    public BaseBegins()
    {
    }

    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    public IEnumerator<BaseBegin> GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    /// <summary>
    /// The argument is a LanguageId, not an index; items with no Language are skipped by the
    /// search.
    /// </summary>
    public BaseBegin this[int LanguageId]
    {
        get
        {
            return Items.Find(x => x != null && x.Language != null && x.Language.LanguageId == LanguageId);
        }
    }

    public void Add(BaseBegin item)
    {
        Items.Add(item);
    }

    /// <summary>
    /// Rows are numbered from 0 in enumeration order, so three items give rows 0, 1 and 2. If a
    /// conversion throws, the error is logged and Data is returned with a Warning result and -1,
    /// holding the rows added before the failure.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            int Index = 0;
            foreach (BaseBegin Item in this)
            {
                Data.Table.Add(Item.ToData(Index++));
            }
            Data.SqlResult.ResultType = ResultType.Successfully;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Warning, -1, ex.Message);
        }
        return Data;
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Every name is followed by " | ", so items "A" and "B" give "A | B | " and an empty list
    /// gives "".
    /// </summary>
    public override string ToString()
    {
        StringBuilder Builder = new StringBuilder();
        if ((Items != null) && (Items.Count > 0))
        {
            foreach (BaseBegin Item in Items)
            {
                Builder.Append(Item.ToString() + " | ");
            }
        }
        return Builder.ToString();
    }

    /// <summary>
    /// The first pass compares each local item with the item in Other that has the same language
    /// id, or records it as Extra when there is none. The second pass records items found only in
    /// Other as Deficit. Every item on both sides needs a Language, because LanguageId is read
    /// without a null check.
    /// </summary>
    public AdvCompare Equals(BaseBegins Other)
    {
        AdvCompare Comparer = new AdvCompare();
        foreach (BaseBegin First in Items)
        {
            BaseBegin Last = Other[First.Language.LanguageId];
            if (Last != null)
            {
                Comparer.Append(new AdvCompare(First, Last));
            }
            else
            {
                Comparer.Extra(new AdvCompareItem(First.Language.LanguageName, First, null));
            }
        }
        foreach (BaseBegin Last in Other.Items)
        {
            if (this[Last.Language.LanguageId] == null)
            {
                Comparer.Deficit(new AdvCompareItem(Last.Language.LanguageName, Last, null));
            }
        }
        return Comparer;
    }

    /// <summary>
    /// Only a managed dispose releases the item list. The disposed flag ensures the list is
    /// released once.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
