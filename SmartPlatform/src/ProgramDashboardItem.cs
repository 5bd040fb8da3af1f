/*
 * Represents one dashboard node with an optional list of child nodes, mapping its item and board
 * ids onto the inherited fields. A node is built as a recursive copy of another, loaded from a
 * JSON row, or given board, event and title directly. Count, enumeration and GetById look only
 * through the child list and report zero, empty or null when it is absent; ToData then returns
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Smart;
using System.Text.Json.Serialization;

/// <summary>
/// ProgramDashboardItem(ProgramDashboardItem)實物件
/// </summary>
public class ProgramDashboardItem : BaseDashboardItem
{

    /// <summary>
    /// Stays null until the first child is added, so readers must allow for a node with no list.
    /// </summary>
    public ProgramDashboardItems Items;
    [JsonIgnore]
    public int ProgramBoardItemId { get { return this.BoardItemId; } set { this.BoardItemId = value; } }
    [JsonIgnore]
    public int ProgramBoardId { get { return this.BoardId; } set { this.BoardId = value; } }

    public ProgramDashboardItem(BaseDashboardItem Base)
    {
        if (Base != null)
        {
            Copy(Base);
            // Copy leaves out the value and class (LoadIgnore); they are taken over here.
            ItemValue = new ActionResult(Base.ItemValue.ToString());
            ItemClass.Append(Base.ItemClass.ToString());
            // Each child becomes a new node built the same way, so a copy of a subtree shares no
            // children with the source.
            foreach (ProgramDashboardItem sItem in Base)
            {
                if (Items == null) { Items = new ProgramDashboardItems(); }
                Items.Add(new ProgramDashboardItem(sItem));
            }
        }
    }
    public ProgramDashboardItem(JsonList Base)
    {
        if (Base != null)
        {
            this.Load(Base);
            // ItemClass is appended to rather than assigned, and ItemValue is set only when the
            // row has one.
            if (Base["ItemClass"] != null)
            {
                this.ItemClass.Append(Base["ItemClass"].ToString());
            }
            if (Base["ItemValue"] != null)
            {
                this.ItemValue = new ActionResult(Base["ItemValue"].ToString());
            }
        }
    }
    /// <summary>
    /// A node built this way starts with no child list.
    /// </summary>
    public ProgramDashboardItem(int BoardId, DashboardEvent ItemEvent, string ItemTitle)
    {
        this.ProgramBoardId = BoardId;
        this.ItemTitle = ItemTitle;
        this.ItemEvent = ItemEvent;
    }

    public override int Count
    {
        get
        {
            if (this.Items != null)
                return this.Items.Count;
            return 0;
        }
    }

    /// <summary>
    /// Only descendants are searched; a node never returns itself.
    /// </summary>
    public ProgramDashboardItem GetById(int id)
    {
        if (Items != null)
        {
            return Items.GetById(id);
        }
        return null;
    }

    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        return new List<BaseDashboardItem>().GetEnumerator();
    }

    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        if (Items != null)
        {
            return Items.ToData(User, RunOption);
        }
        return null;
    }

}
