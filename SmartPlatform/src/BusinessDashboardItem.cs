/*
 * A dashboard item that can hold child items. It is built from a stored row, copied from another
 * item, or created fresh for a board. Count, the enumerator and ToData all work on the child list,
 * which BusinessDashboard.Load fills; Count and the enumerator treat a missing list as empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

public class BusinessDashboardItem : BaseDashboardItem
{
    [JsonIgnore]
    public int BusinessBoardItemId { get { return this.BoardItemId; } set { this.BoardItemId = value; } }

    [JsonIgnore]
    public int BusinessBoardId { get { return this.BoardId; } set { this.BoardId = value; } }

    /// <summary>
    /// Marked LoadIgnore, so loading from a row does not fill it; BusinessDashboard.Load attaches
    /// the children after all rows are read.
    /// </summary>
    [LoadIgnore]
    public BusinessDashboardItems Items { get; set; }

    public BusinessDashboardItem(JsonList Base) : base()
    {
        if (Base != null)
        {
            Load(Base);
            // Load leaves out the value and class (LoadIgnore); they are taken here.
            if (Base["ItemClass"] != null) ItemClass.Append(Base["ItemClass"].ToString());
            // The stored text is wrapped in an ActionResult.
            if (Base["ItemValue"] != null) ItemValue = new ActionResult(Base["ItemValue"].ToString());
        }
    }

    /// <summary>
    /// 初始新實例
    /// </summary>
    /// <param name="Base">來源項目</param>
    public BusinessDashboardItem(BusinessDashboardItem Base) : base()
    {
        if (Base != null)
        {
            Copy(Base);
            // When Copy has set Items, the copy gets a new collection holding the same child
            // objects, so adding or removing children on one item leaves the other's list
            // unchanged.
            if (Items != null)
            {
                Items = new BusinessDashboardItems(Items);
            }
        }
    }

    /// <summary>
    /// 初始新實例
    /// </summary>
    public BusinessDashboardItem(int BoardId, DashboardEvent ItemEvent, string ItemTitle) : base()
    {
        BusinessBoardId = BoardId;
        this.ItemTitle = ItemTitle;
        this.ItemEvent = ItemEvent;
    }

    #region override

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

    #endregion override

    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseDashboardItem>().GetEnumerator();
    }

    /// <summary>
    /// 轉為 AdvData資料集
    /// </summary>
    public AdvData ToData(AdvUser user, RunOption runOption)
    {
        // Rows come from the child list and are numbered from zero by
        // BusinessDashboardItems.ToData.
        return Items.ToData(user, runOption);
    }
}
