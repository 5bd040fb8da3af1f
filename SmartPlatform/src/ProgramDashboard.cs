/*
 * Represents a dashboard holding a tree of ProgramDashboardItem nodes, with its own id mapped onto
 * the inherited BoardId. It can be built from a JSON row, which resolves ApplicationClassId into
 * an application class, or deep-copied from another dashboard. Load fills it from the database and
 * turns flat item rows into a tree by ParentId. GetById searches the whole tree. ToJson nests the
 * items under "Items" and adds the class code, while ToData flattens only the top-level items.
 */
using System;
using System.Collections.Generic;

using Smart;
using System.Text.Json.Serialization;

/// <summary>
/// ProgramDashboard
/// </summary>
public class ProgramDashboard : BaseDashboard
{
    [JsonIgnore]
    public int ProgramBoardId { get { return this.BoardId; } set { this.BoardId = value; } }
    [JsonIgnore]
    public ApplicationClass ApplicationClass { get; set; }
    [JsonIgnore]
    public ProgramDashboardItems Items { get; set; } = new ProgramDashboardItems();


    public ProgramDashboard(JsonList Base)
    {
        if (Base != null)
        {
            this.Load(Base);
            // ApplicationClass is set only when ApplicationClassId is present and parses as an
            // int; otherwise it stays null and ToJson omits ClassCode.
            if (Base["ApplicationClassId"] != null && int.TryParse(Base["ApplicationClassId"].ToString(), out int nValue))
            {
                ApplicationClass = Application.ApplicationInfo.Classes[nValue];
            }
        }
    }

    public ProgramDashboard(ProgramDashboard Base)
    {
        if (Base != null)
        {
            // After the fields are copied, the items are rebuilt as new nodes through the copy
            // constructor, which recurses into children. The copy therefore shares no nodes with
            // Base.
            this.Copy(Base);
            Items = new ProgramDashboardItems();
            // Enumerating Base yields only its top-level items; their descendants come along
            // through the recursive copy.
            foreach (ProgramDashboardItem sItem in Base)
            {
                Items.Add(new ProgramDashboardItem(sItem));
            }
        }
    }

    public ProgramDashboardItem GetById(int Id)
    {
        // This searches the whole tree, not just the top level, through
        // ProgramDashboardItems.GetById.
        if (Items != null && Items.Count > 0)
        {
            return Items.GetById(Id);
        }
        else { return null; }
    }

    /// <summary>
    /// 讀取子項目
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <returns></returns>
    public bool Load(AdvUser User, RunOption RunOption)
    {
        // Clearing first keeps repeated loads from duplicating items.
        if (Items != null && Items.Count > 0)
        {
            Items.Clear();
        }
        using (AdvData tData = ProgramDashboardItemHandler.Loads(User, RunOption, this.ProgramBoardId))
        {
            while (tData.Read())
            {
                ProgramDashboardItem tItem = new ProgramDashboardItem(tData.RowToDetail());
                // First pass: a row whose parent was already read goes straight under it. A row
                // whose parent has not appeared yet is placed at the top level for now.
                if (tItem.ParentId != 0)
                {
                    ProgramDashboardItem sItem = GetById(tItem.ParentId);
                    if (sItem != null)
                    {
                        if (sItem.Items == null) { sItem.Items = new ProgramDashboardItems(); }
                        sItem.Items.Add(tItem);
                    }
                    else
                    {
                        Add(tItem);
                    }
                }
                else
                {
                    Add(tItem);
                }
            }
            // Second pass re-homes those early rows. Example: rows C (parent 2), A (id 1, top), B
            // (id 2, parent 1). After the first pass, C and A are on top with B under A. At x=0,
            // C's parent B is found, so C is copied under B and removed; A then shifts to x=0, is
            // a top-level item and advances x to 1, ending the loop.
            int x = 0;
            while (x < Items.Count)
            {
                if (Items[x].ParentId != 0)
                {
                    ProgramDashboardItem tItem = GetById(Items[x].ParentId);
                    if (tItem != null)
                    {
                        if (tItem.Items == null) { tItem.Items = new ProgramDashboardItems(); }
                        tItem.Items.Add(new ProgramDashboardItem(Items[x]));
                        // x is not advanced after a removal, because the next item shifts into
                        // index x.
                        Items.Remove(Items[x]);
                    }
                    else
                    {
                        // An item whose parent never appears stays at the top level.
                        x++;
                    }
                }
                else
                {
                    x++;
                }
            }
        }
        // Load reports true whenever it returns; the loop itself never signals failure.
        return true;
    }

    public ProgramDashboardItem Add(ProgramDashboardItem Base)
    {
        Items.Add(Base);
        return Base;
    }

    public void Remove(ProgramDashboardItem value)
    {
        Items.Remove(value);
    }

    public override Json ToJson()
    {
        Json ret = new Json(this);
        if (ApplicationClass != null)
        {
            ret.Add("ClassCode", this.ApplicationClass.ClassCode);
        }
        if (this.Items != null)
        {
            // Items go out as a list entry whose elements are the per-item objects built by
            // ProgramDashboardItems.ToJson.
            JsonItem nItem = ret.Add("Items", "");
            nItem.Type = DataType.List;
            nItem.Items = Items.ToJson().ToArray();
        }
        return ret;
    }

    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        // Only top-level items become rows; children are not included.
        return Items.ToData(User, RunOption);
    }

    public override string ToString()
    {
        return BoardTitle;
    }

    public override IEnumerator<BaseDashboardItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        return new List<BaseDashboardItem>().GetEnumerator();

    }
}
