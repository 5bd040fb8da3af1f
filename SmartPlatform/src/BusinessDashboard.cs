/*
 * A business dashboard whose items form a tree loaded from stored rows. Load reads every row for
 * BusinessBoardId, then places each item under the item whose BoardItemId equals its ParentId, or
 * at the top level when ParentId is 0 or no such item is in the set. SaveLayouts stores a layout
 * container item and then one child item for each entry in the named layout's action map. ToData
 * and Remove work only on the top-level Items, which stay null until Load runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// 業者啟動板
/// </summary>
public class BusinessDashboard : BaseDashboard
{
    /// <summary>
    /// Filled by Load from the board's stored items.
    /// </summary>
    [JsonIgnore]
    public BusinessDashboardItems Items { get; set; }

    [JsonIgnore]
    public int BusinessBoardId { get { return this.BoardId; } set { this.BoardId = value; } }

    [JsonIgnore]
    public int BusinessId { get; set; }

    [JsonIgnore]
    public ApplicationClass ApplicationClass { get; set; }

    public BusinessDashboard(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
            // A missing or non-numeric ApplicationClassId leaves ApplicationClass null.
            if (Base["ApplicationClassId"] != null && int.TryParse(Base["ApplicationClassId"].ToString(), out int ClassId)) ApplicationClass = Application.ApplicationInfo.Classes[ClassId];
        }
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
    /// 取得項目
    /// </summary>
    /// <param name="Id">識別碼</param>
    public BusinessDashboardItem GetById(int Id)
    {
        if (Items != null && Items.Count > 0)
        {
            return Items.GetById(Id);
        }
        return null;
    }

    /// <summary>
    /// 轉成資料
    /// </summary>
    /// <param name="User">使用者</param>
    /// <param name="RunOption">執行選項</param>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        // Items is null until Load has run.
        return Items.ToData(User, RunOption);
    }

    public void Remove(BusinessDashboardItem value)
    {
        Items.Remove(value);
    }

    /// <summary>
    /// 載入
    /// </summary>
    public bool Load(AdvUser user, RunOption runOption)
    {
        // Rows come in ItemOrder; each item goes under its parent, or at the top when it has none.
        Items = new BusinessDashboardItems();
        var all = new List<BusinessDashboardItem>();
        using (AdvData data = BusinessDashboardItemHandler.Loads(user, runOption, BusinessBoardId))
        {
            // An Error result returns false and leaves Items empty but not null.
            if (data.SqlResult.ResultType == ResultType.Error) return false;
            while (data.Read()) all.Add(new BusinessDashboardItem(data.RowToDetail()));
        }
        // All rows are read before linking, so a child attaches to its parent even when the
        // parent's row comes later.
        foreach (var item in all)
        {
            // Example: rows A (id 1, parent 0), B (id 2, parent 1) and C (id 3, parent 9) give
            // top-level A and C, with B under A, since no row has id 9.
            var parent = all.Find(x => item.ParentId != 0 && x.BoardItemId == item.ParentId);
            if (parent == null) Items.Add(item);
            else
            {
                if (parent.Items == null) parent.Items = new BusinessDashboardItems();
                parent.Items.Add(item);
            }
        }
        return true;
    }

    public static SqlResult SaveLayouts(AdvUser User, RunOption RunOption, BusinessDashboard Board, string Name, JsonArray BaseDetail)
    {
        Layout layout = Layouts.GetByName(Name);
        if (layout != null)
        {
            // The container spans the full width (class sp-c-12) and is saved first, because the
            // id it gets becomes the ParentId of every part item.
            BusinessDashboardItem item = new BusinessDashboardItem(Board.BoardId, DashboardEvent.Layout, "Layout");
            item.ItemClass.Append("sp-c-12");
            item.ItemValue = new ActionResult("layout");
            // A numeric ParentId in BaseDetail puts the container under an existing item;
            // otherwise its ParentId keeps its default.
            if (BaseDetail["ParentId"] != null && int.TryParse(BaseDetail["ParentId"].ToString(), out int ParentId))
            {
                item.ParentId = ParentId;
            }
            SqlResult result = BusinessDashboardItemHandler.SaveItem(User, RunOption, Board, item);
            if (result.ResultType == ResultType.OK)
            {
                // Part items are saved only when the container saved OK, and the result returned
                // is the container's alone, whatever the part saves give.
                foreach (string key in layout.Action.Keys)
                {
                    item = new BusinessDashboardItem(Board.BoardId, DashboardEvent.Layout, key);
                    // The container's ResultId becomes each part's ParentId, so Load places the
                    // parts under it.
                    item.ParentId = Convert.ToInt32(result.ResultId);
                    item.ItemClass.Append(layout.Action[key]);
                    BusinessDashboardItemHandler.SaveItem(User, RunOption, Board, item);
                }
            }
            return result;
        }
        // An unknown layout name gives NotFound with the name as the message, and nothing is
        // saved.
        return new SqlResult(ResultType.NotFound, -1, Name);
    }
}
