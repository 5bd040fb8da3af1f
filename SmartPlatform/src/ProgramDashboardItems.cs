/*
 * The list behind dashboards and dashboard nodes. GetById walks it depth-first, checking each
 * node's subtree before the node itself. The indexer returns null for out-of-range reads and
 * ignores out-of-range writes. ToData and ToJson cover only this level: ToData emits one row per
 * item numbered from zero, and ToJson wraps each item as an unnamed object entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Smart;

/// <summary>
/// ProgramDashboardItems
/// </summary>
public class ProgramDashboardItems : BaseDashboardItems
{
    public DisposableList<ProgramDashboardItem> Items = new DisposableList<ProgramDashboardItem>();

    /// <summary>
    /// Count needs Items to be non-null, while Add recreates the list when it is missing.
    /// </summary>
    public override int Count => this.Items.Count;

    public ProgramDashboardItem GetById(int Id)
    {
        foreach (ProgramDashboardItem sItem in Items)
        {
            // Descendants come first: for a list holding A (id 5) with child B (id 7), GetById(7)
            // finds B inside A, and GetById(5) searches A's children, finds nothing, then matches
            // A.
            if (sItem.Items != null && sItem.Items.Count > 0)
            {
                ProgramDashboardItem res = sItem.GetById(Id);
                if (res != null)
                {
                    return res;
                }
            }
            if (sItem.BoardItemId == Id)
            {
                return sItem;
            }
        }
        return null;
    }

    /// <summary>
    /// 取得程式模組項目
    /// </summary>
    /// <param name="Index">指定項目順序</param>
    /// <value>本地端程式模組項目</value>
    public virtual ProgramDashboardItem this[int Index]
    {
        get
        {
            if (Index >= 0 && Index < Items.Count)
                return Items[Index];
            return null;
        }
        set
        {
            // Writing at -1 or at Count is silently ignored, so the indexer cannot append.
            if (Index >= 0 && Index < Items.Count)
            {
                Items[Index] = value;
            }
        }
    }

    public virtual ProgramDashboardItem Add(ProgramDashboardItem Item)
    {
        if (Items == null) { Items = new DisposableList<ProgramDashboardItem>(); }
        Items.Add(Item);
        return Item;
    }

    internal void Remove(ProgramDashboardItem Base)
    {
        if (Items != null && Base != null)
        {
            Items.Remove(Base);
        }
    }

    /// <summary>
    /// 清除所有的節點
    /// </summary>
    public void Clear()
    {
        // Unlike Remove, this does not check Items for null.
        Items.Clear();
    }

    public override AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData ret = new AdvData();
        try
        {
            int x = 0;
            // Enumerating this goes through GetEnumerator, so only this level becomes rows.
            foreach (ProgramDashboardItem sItem in this)
            {
                ret.Table.Add(new AdvDataRow(sItem,x++));
            }
            ret.SqlResult.ResultType = ResultType.True;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.DataBase, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData, null), e.Message);
            // Rows added before the exception remain; SqlResult carries the error and message.
            ret.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return ret;
    }
    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        return new List<BaseDashboardItem>().GetEnumerator();
    }

    public override Json ToJson()
    {
        Json ret = new Json();
        if (this.Items != null && this.Items.Count > 0)
        {
            foreach (ProgramDashboardItem sItem in Items)
            {
                // Each entry has an empty key and Object type, so the result reads as an array of
                // objects when ProgramDashboard.ToJson places it under "Items".
                JsonItem nItem = ret.Add("", "");
                nItem.Type = DataType.Object;
                nItem.Items = sItem.ToJson().ToArray();
            }
        }
        return ret;
    }
}
