/*
 * Keeps an ordered list of ApplicationStart entries and serves it through the BaseStarts
 * enumeration, a lookup by application class id, row conversion and a comparison by position.
 * ToData walks the list through this class's own enumerator, numbers rows from zero and adds the
 * class id when an entry has a class. Equals pairs entries by index with another collection, so
 * order matters. Dispose releases the list and sets it to null, after which Clear and the
 * enumerator treat the collection as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// ApplicationStarts 類別
/// 管理在應用程式啟動時需要執行的啟動項目集合。
/// </summary>
public class ApplicationStarts : BaseStarts, ICompare<ApplicationStarts>
{
    /// <summary>
    /// 取得或設定應用程式啟動項目列表。
    /// </summary>
    protected DisposableList<ApplicationStart> Items = new DisposableList<ApplicationStart>();

    /// <summary>
    /// 根據應用程式類別識別碼查找對應的啟動項目。
    /// </summary>
    /// <param name="ApplicationClassId">應用程式類別識別碼。</param>
    /// <returns>找到的啟動項目或 null。</returns>
    public ApplicationStart this[int ApplicationClassId]
    {
        get
        {
            // Entries without an ApplicationClass never match, so they cannot be found by id; with
            // repeated ids the first entry in list order is the one returned.
            return Items.Find(q => q.ApplicationClass != null && q.ApplicationClass.ApplicationClassId == ApplicationClassId);
        }
    }

    /// <summary>
    /// 取得啟動項目的數量。
    /// </summary>
    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    /// <summary>
    /// 清除所有啟動項目。
    /// </summary>
    public void Clear()
    {
        // Items is null after Dispose, so Clear then does nothing.
        if (Items != null)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// 新增啟動項目到集合中。
    /// </summary>
    /// <param name="value">要添加的啟動項目。</param>
    public void Add(ApplicationStart value)
    {
        Items.Add(value);
    }

    /// <summary>
    /// 將啟動項目轉換為資料物件。
    /// </summary>
    /// <param name="User">使用者。</param>
    /// <param name="RunOption">執行選項。</param>
    /// <returns>轉換後的 AdvData 物件。</returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData advData = new AdvData();
        try
        {
            int idx = 0;
            // Iterates through GetEnumerator below, so a disposed collection gives an empty table
            // with an OK result.
            foreach (ApplicationStart query in this)
            {
                // idx++ passes the current position and then advances it, so rows are numbered 0,
                // 1, 2 in list order.
                AdvDataRow row = query.ToData(idx++);
                if (query.ApplicationClass != null)
                {
                    row.Add("ApplicationClassId", query.ApplicationClass.ApplicationClassId);
                }
                advData.Table.Add(row);
            }
            // Set only after every row is added; if a row's conversion throws, the catch replaces
            // the result with an Alert carrying the message, and the rows added before the failure
            // stay in the table.
            advData.SqlResult.ResultType = ResultType.OK;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.False, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            advData.SqlResult = new SqlResult(ResultType.Alert, -1, ex.Message);
        }
        return advData;
    }

    public override IEnumerator<BaseStart> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        // An empty enumerator after Dispose lets foreach callers such as ToData run without
        // special cases.
        return Enumerable.Empty<BaseStart>().GetEnumerator();
    }

    public override string ToString()
    {
        StringBuilder ret = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (var query in Items)
            {
                // Each entry's text is followed by " | ", so the result ends with a trailing
                // separator; an empty or disposed list gives an empty string.
                ret.Append(query + " | ");
            }
        }
        return ret.ToString();
    }

    /// <summary>
    /// Entries of Other beyond this list's length are never visited, so they are neither compared
    /// nor recorded; when Other is null, every entry here is recorded as Extra.
    /// </summary>
    public AdvCompare Equals(ApplicationStarts Other)
    {
        AdvCompare compare = new AdvCompare();
        int idx = 0;
        foreach (var query in Items)
        {
            // Each start is compared with the start at the same place in Other; one that Other
            // lacks is recorded as Extra.
            ApplicationStart OtherStart = Other?.Items.ElementAtOrDefault(idx++);
            if (OtherStart != null)
            {
                compare.Append(query.Equals(OtherStart));
            }
            else
            {
                compare.Extra(new AdvCompareItem(query.ToString(), query, null));
            }
        }
        return compare;
    }

    /// <summary>
    /// 釋放資源。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The disposed flag makes the list release happen at most once, while base.Dispose is
        // called with true on every call.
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
