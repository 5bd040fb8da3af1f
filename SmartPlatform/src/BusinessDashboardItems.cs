/*
 * Ordered list of dashboard items, used both for a board's top level and for an item's children.
 * It adds and removes items, finds them by BoardItemId, and ToData turns each item into a row
 * numbered by its position. The copy constructor fills a new list with the same item objects taken
 * from another collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// 業者啟動項目
/// </summary>
public class BusinessDashboardItems : BaseDashboardItems
{
    private DisposableList<BaseDashboardItem> Items = new DisposableList<BaseDashboardItem>();

    public override int Count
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

    public BusinessDashboardItems()
    {

    }

    /// <summary>
    /// The items are shared with the source, not cloned; only the list is new.
    /// </summary>
    public BusinessDashboardItems(BusinessDashboardItems Base)
    {
        if (Base != null)
        {
            foreach (BaseDashboardItem item in Base)
            {
                Items.Add(item);
            }
        }
    }

    /// <summary>
    /// The item with the given BoardItemId, or null.
    /// </summary>
    public BusinessDashboardItem GetById(int Id)
    {
        // The as cast gives null both when no id matches and when the match is a BaseDashboardItem
        // of another type.
        return Items?.Find(x => x != null && x.BoardItemId == Id) as BusinessDashboardItem;
    }

    public void Add(BaseDashboardItem Item)
    {
        Items.Add(Item);
    }

    public void Remove(BaseDashboardItem Item)
    {
        // The null-conditional call makes removal from a null list do nothing.
        Items?.Remove(Item);
    }

    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseDashboardItem>().GetEnumerator();
    }

    /// <summary>
    /// 轉成資料
    /// </summary>
    /// <param name="User">使用者</param>
    /// <param name="RunOption">執行選項</param>
    public override AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData advData = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                int index = 0;
                // index++ numbers rows 0, 1, 2 in list order; children are not descended into, so
                // they are not in this table.
                foreach (BaseDashboardItem item in Items)
                {
                    advData.Table.Add(item.ToData(index++));
                }
            }
            advData.SqlResult.ResultType = ResultType.OK;
        }
        catch (Exception ex)
        {
            // A failing item stops the loop; rows already added stay, and the result becomes an
            // Alert carrying the exception message.
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.False, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            advData.SqlResult = new SqlResult(ResultType.Alert, -1, ex.Message);
        }
        return advData;
    }

    public override Json ToJson()
    {
        return new Json(this);
    }
}
