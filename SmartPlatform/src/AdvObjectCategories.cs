/*
 * Holds an ordered list of AdvObjectCategory entries and finds them by position, by CategoryName
 * ignoring case, or by ObjectCategoryId. Entries come in through the copying constructor or the
 * two Add overloads. They go out as table rows through ToData, or as a difference report through
 * Equals, which pairs entries by name. The list belongs to this object: Dispose disposes it and
 * drops the reference, after which Count reports 0 and enumeration yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// 分類清單(AdvObjectCategory)
/// </summary>
public class AdvObjectCategories : Disposable, ICompare<AdvObjectCategories>
{
    /// <summary>
    /// 分類清單內容
    /// </summary>
    DisposableList<AdvObjectCategory> Items = new DisposableList<AdvObjectCategory>();
    /// <summary>
    /// 分類清單(AdvObjectCategory)
    /// </summary>
    public AdvObjectCategories()
    {
    }
    //======================================================================
    /// <summary>
    /// 分類清單(AdvObjectCategory)
    /// </summary>
    /// <param name="Base"></param>
    public AdvObjectCategories(AdvObjectCategories Base)
    {
        // Entries are added with Items.Add as they are, without the AdvObjectCategory copy
        // constructor that Add(AdvObjectCategory) uses. A null or empty Base leaves the list
        // empty.
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectCategory ci in Base)
            {
                Items.Add(ci);
            }
        }
    }
    //======================================================================
    /// <summary>
    /// 資料數量
    /// </summary>
    public int Count
    {
        get
        {
            // Items becomes null only in Dispose, so this guard makes Count return 0 instead of
            // throwing on a disposed collection.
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
    //======================================================================
    /// <summary>
    /// 資料內容
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public AdvObjectCategory this[int index]
    {
        get
        {
            // An index at or past Count yields null rather than an exception; with 3 entries,
            // this[3] returns null.
            if (index < Count)
            {
                return Items[index];
            }
            else
            {
                return null;
            }
        }
        set
        {
            // A write at or past Count is dropped without error, so this setter never grows the
            // list; Add is the only way to append.
            if (index < Count)
            {
                Items[index] = value;
            }
        }
    }
    //======================================================================
    /// <summary>
    /// 從名稱搜尋物件
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AdvObjectCategory this[string name]
    {
        get
        {
            // Matching ignores case and skips null entries and null names. Find returns the first
            // match, so with entries named "Sales" and "SALES" only the earlier one is found.
            // Returns null when nothing matches.
            return Items.Find(x => x != null && x.CategoryName != null && string.Equals(x.CategoryName, name, StringComparison.OrdinalIgnoreCase));
        }
    }
    /// <summary>
    /// 從索引搜尋物件
    /// </summary>
    /// <param name="ObjectCategoryId"></param>
    /// <returns></returns>
    public AdvObjectCategory GetById(int ObjectCategoryId)
    {
        // Returns the first entry with that id, or null when none has it.
        return Items.Find(x => x != null && x.ObjectCategoryId == ObjectCategoryId);
    }
    //======================================================================
    /// <summary>
    /// 取得列舉
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvObjectCategory> GetEnumerator()
    {
        // Falls back to an empty sequence once Dispose has nulled Items, so ToData's loop over
        // this yields no rows.
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectCategory>().GetEnumerator();
        }
    }
    //======================================================================
    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public AdvObjectCategory Add(AdvObjectCategory Base)
    {
        // Stores a new AdvObjectCategory built from Base by its copy constructor rather than Base
        // itself, and returns the stored instance so the caller edits the entry the list holds.
        AdvObjectCategory result = new AdvObjectCategory(Base);
        Items.Add(result);
        return result;
    }
    //======================================================================
    /// <summary>
    /// 新增
    /// </summary>
    /// <returns></returns>
    public AdvObjectCategory Add(int Id, string Name, int ProgramId, int ParentId, int Status, string Title, string Order, string Code, DateTime UpdateDate)
    {
        // Only the nine given values are set; CategoryType, CategoryUrl and CategoryNote keep
        // their defaults.
        AdvObjectCategory result = new AdvObjectCategory(Id, Name, ProgramId, ParentId, Status, Title, Order, Code, UpdateDate);
        Items.Add(result);
        return result;
    }
    //======================================================================
    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        Items.Clear();
    }
    //======================================================================
    /// <summary>
    /// 轉換為資料表格式
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <returns></returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData result = new AdvData();
        try
        {
            // Rows are numbered from 0 in list order, and the counter is handed to each entry's
            // ToData.
            int RowOfIndex = 0;
            foreach (AdvObjectCategory ci in this)
            {
                result.Table.Add(ci.ToData(RowOfIndex++));
            }
            result.SqlResult.ResultType = ResultType.Successful;
        }
        catch (Exception ex)
        {
            // On any failure the error is logged and the result carries ResultType.Error with -1.
            // Rows added before the failure stay in result.Table.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Attention, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            result.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
            return result;
        }
        return result;
    }
    //======================================================================
    /// <summary>
    /// 取得文字
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        StringBuilder ReturnString = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectCategory ci in Items)
            {
                // Every name is followed by " | ", including the last, so entries named A and B
                // give "A | B | ". An empty list gives an empty string.
                ReturnString.Append(ci.ToString() + " | ");
            }
        }
        return ReturnString.ToString();
    }
    /// <summary>
    /// 比較兩個物件
    /// </summary>
    /// <param name="Other"></param>
    /// <returns></returns>
    public AdvCompare Equals(AdvObjectCategories Other)
    {
        // Entries are paired by CategoryName through the name indexer, so matching ignores case.
        // Entries only in this list go to Extra, entries only in Other go to Deficit, and each
        // pair found in both is compared by a nested AdvCompare and appended.
        AdvCompare Compare = new AdvCompare();
        foreach (AdvObjectCategory Item in Items)
        {
            AdvObjectCategory OtherItem = Other[Item.CategoryName];
            if (OtherItem != null)
            {
                Compare.Append(new AdvCompare(Item, OtherItem));
            }
            else
            {
                Compare.Extra(new AdvCompareItem(Item.CategoryName, Item, null));
            }
        }
        foreach (AdvObjectCategory Item in Other.Items)
        {
            if (this[Item.CategoryName] == null)
            {
                Compare.Deficit(new AdvCompareItem(Item.CategoryName, Item, null));
            }
        }
        return Compare;
    }
    /// <summary>
    /// 釋放物件
    /// </summary>
    /// <param name="disposing">設定是否為呼叫或是建構函式呼叫</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Free any other managed objects here.
                if (Items != null)
                {
                    // Disposes the owned list and nulls it, so Count, GetEnumerator and ToString
                    // see the disposed state. The disposed flag stops a second call from repeating
                    // this.
                    Items.Dispose();
                }
                Items = null;
            }
            disposed = true;
        }
        // Base
        base.Dispose(true);
    }
}
