/*
 * Holds ProgramContent items with case-insensitive lookup by ContentName, enumeration and
 * conversion to an AdvData table. Dispose sets Items to null, so Count, the enumerator, ToData and
 * Clear check for null and act as empty afterwards. Add and the name indexer require the list to
 * still be live.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Smart;

/// <summary>
/// 實做ProgramContents類別 
/// </summary>
public class ProgramContents : Disposable
{
    /// <summary>
    /// ProgramContent 容器的大小
    /// </summary>
    /// <value>物件數量</value>
    public int Count
    {
        get
        {
            // After disposal Items is null and the count reads 0.
            if (Items != null)
                return Items.Count;
            return 0;
        }
    }

    /// <summary>
    /// 程式模組項目
    /// </summary>
    /// <param name="Name">指定項目名稱</param>
    /// <value>ProgramContent項目</value>
    public ProgramContent this[string Name] =>
        Items.Find((ProgramContent x) => x != null &&
        x.ContentName != null && string.Equals(x.ContentName, Name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// 增加程式模組項目
    /// </summary>
    /// <param name="Item">單一程式模組項目</param>
    /// <returns>實做ProgramContent</returns>
    public ProgramContent Add(ProgramContent Item)
    {
        // Duplicates are not checked. The name indexer's Find returns the first item with a
        // matching name, so a later duplicate cannot be reached by name.
        Items.Add(Item);
        return Item;
    }
    /// <summary>
    /// GetEnumerator
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator<ProgramContent> GetEnumerator()
    {
        // After disposal an empty list's enumerator is returned, so a foreach over the container
        // simply does nothing.
        if (Items != null)
            return ((List<ProgramContent>)Items).GetEnumerator();
        return new List<ProgramContent>().GetEnumerator();
    }
    /// <summary>
    /// ToData
    /// </summary>
    /// <param name="User">AdvUser</param>
    /// <param name="RunOption">RunOption</param>
    /// <returns>AdvData</returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData ret = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                int x = 0;
                // Null entries are skipped and take no index: items A, null, B become rows 0 and
                // 1.
                foreach (ProgramContent sItem in this)
                {
                    if (sItem != null) { ret.Table.Add(sItem.ToData(x++)); }
                }
            }
            // An empty container still reports True, with an empty table.
            ret.SqlResult.ResultType = ResultType.True;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.DataBase, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData, null), e.Message);
            ret.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return ret;
    }
    /// <summary>
    /// 目前容器的物件
    /// </summary>
    public void Clear()
    {
        // Clear does nothing on an empty or disposed container.
        if (Items != null && Items.Count > 0)
        {
            Items.Clear();
        }
    }
    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing">disposing</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null) { Items.Clear(); }
                // Items is nulled only when disposing; the guards in the other members depend on
                // this state.
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(disposing: true);
    }

    /// <summary>
    /// Although declared last, this field is initialized at construction, before any constructor
    /// body runs.
    /// </summary>
    DisposableList<ProgramContent> Items = new DisposableList<ProgramContent>();
}
