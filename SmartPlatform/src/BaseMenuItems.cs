/*
 * Holds an ordered list of menu items and turns it into an AdvData table. The copy constructor
 * adds each item of another collection to a fresh list. The public GetEnumerator lets foreach walk
 * the collection directly. ToData builds one row per item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BaseMenuItems : Disposable
{
    public int Count { get => Items.Count; }

    public DisposableList<BaseMenuItem> Items { get; set; } = new DisposableList<BaseMenuItem>();

    public BaseMenuItems()
    {
    }

    public BaseMenuItems(BaseMenuItems Base)
    {
        // A null source leaves the collection empty.
        if (Base != null)
        {
            foreach (var item in Base)
            {
                Items.Add(item);
            }
        }
    }

    public virtual IEnumerator<BaseMenuItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<BaseMenuItem>().GetEnumerator();
        }
    }

    public void Add(BaseMenuItem item)
    {
        Items.Add(item);
    }

    /// <summary>
    /// The foreach casts each item to ProgramMenuItem, so an item of any other type throws; the
    /// exception is logged and the result marked ErrorHappend. Each row gets its 0-based position,
    /// so the third item gets 2. A null or empty list yields an empty table marked Successfuly.
    /// </summary>
    internal AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData result = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                int count = 0;
                foreach (ProgramMenuItem item in Items)
                {
                    result.Table.Add(item.ToDataRow(User, RunOption, count));
                    count++;
                }
            }

            result.SqlResult.ResultType = ResultType.Successfuly;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Layout, Messages.ErrorConvertData, ex.Message);
            result.SqlResult.ResultType = ResultType.ErrorHappend;
        }
        return result;
    }
}
