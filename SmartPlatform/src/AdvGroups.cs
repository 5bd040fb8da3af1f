/*
 * Holds a flat or nested collection of AdvGroup records for one Business and turns it into data
 * rows. Groups come in through Add, either built from another group or from a data row, and are
 * found by GroupId or by name, ignoring case. Renew then folds the flat list into a tree: each
 * group moves under the group its ParentId names, and the recursive FindGroup searches the whole
 * tree for that parent. ToData walks the tree from the top level and writes one row per group,
 * nesting each group's children under "Items". All members share the one internal list, which
 * becomes null after Dispose, so most reads check it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 
/// </summary>
public class AdvGroups : AdvBase
{
    /// <summary>
    /// 
    /// </summary>
    public readonly Business Parent;
    #region Records
    /// <summary>
    /// Guards Dispose so the list is released only once.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// The only storage of the groups. It is null after Dispose, which is why Count, the indexers
    /// and GetEnumerator test it.
    /// </summary>
    DisposeList<AdvGroup> Items = new DisposeList<AdvGroup>();
    #endregion
    #region Initial
    /// <summary>
    /// 
    /// </summary>
    public AdvGroups()
    {
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Parent"></param>
    public AdvGroups(Business Parent)
    {
        this.Parent = Parent;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="Base"></param>
    public AdvGroups(Business Parent, AdvGroups Base)
    {
        // Copying goes through Add. Each new group therefore belongs to the given Parent, and a
        // group of Base whose GroupId is already held is not stored a second time.
        this.Parent = Parent;
        // Copy Data
        if (Base != null)
            if (Base.Count > 0)
                foreach (AdvGroup Control in Base)
                    Add(Parent, Control);
    }
    #endregion
    #region Properties
    /// <summary>
    /// 
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null) return Items.Count;
            return 0;
        }
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="GroupId"></param>
    /// <returns></returns>
    public AdvGroup this[Int64 GroupId]
    {
        get
        {
            // Gives the first group with that id, or null; null entries in the list are skipped.
            if (Items != null)
                if (Items.Count > 0)
                    return Items.Find(x => (x != null && x.GroupId == GroupId));
            return null;
        }
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="GroupName"></param>
    /// <returns></returns>
    public AdvGroup this[string GroupName]
    {
        get
        {
            // The name match ignores case; an empty or null name gives null without searching.
            if (!string.IsNullOrEmpty(GroupName))
                if (Items != null)
                    if (Items.Count > 0)
                        return Items.Find(x => (x != null && string.Equals(x.GroupName, GroupName, StringComparison.OrdinalIgnoreCase)));
            return null;
        }
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Index"></param>
    /// <returns></returns>
    public AdvGroup GetIndex(int Index)
    {
        // An index at or past Count gives null; on an empty list every such index does.
        if (Index < Count) return Items[Index];
        return null;
    }
        #endregion
        #region Add
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
    public IEnumerator<AdvGroup> GetEnumerator()
    {
        // After Dispose the list is null and an empty enumerator is handed out, so a foreach over
        // a disposed collection runs zero times.
        if (Items != null) return Items.GetEnumerator();
        return Enumerable.Empty<AdvGroup>().GetEnumerator();
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="Base"></param>
    /// <returns></returns>
    public AdvGroup Add(Business Parent, AdvGroup Base)
    {
        // A null Base adds nothing and gives null. The list is created again here when it is null.
        if (Base != null)
        {
            //
            if (Items == null) Items = new DisposeList<AdvGroup>();
            //
            AdvGroup Control = new AdvGroup(Parent, Base);
            // The new group is stored only when this level holds no group with the same GroupId
            // yet. It is returned in either case.
            if (this[Base.GroupId] == null) Items.Add(Control);
            return Control;
        }
        return null;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="Data"></param>
    /// <returns></returns>
    public AdvGroup Add(Business Parent, AdvData Data)
    {
        // Built from the row's details through DetailList. Unlike the other Add, this one does no
        // duplicate check.
        AdvGroup Control = new AdvGroup(Parent, new DetailList(Data.RowToDetail()));
        Items.Add(Control);
        return Control;
        }

        #endregion
        #region Manage
        /// <summary>
        /// 
        /// </summary>
    public void Clear()
    {
        Items.Clear();
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Business"></param>
    /// <returns></returns>
    public bool Renew(Business Business)
    {
        // Folds the flat list into a tree in place. Example: items A(id 1, parent 0), B(2, parent
        // 1) and C(3, parent 2). B moves under A; then FindGroup finds B among A's children and C
        // moves under it, which leaves only A at the top.
        int index = 0;
        while (index < Items.Count)
        {
            // Groups with ParentId 0 are top-level and stay where they are.
            if (Items[index].ParentId != 0)
            {
                AdvGroup? pGroup = FindGroup(Items[index].ParentId);
                // A group whose parent is not found anywhere in the tree stays at the top level.
                if (pGroup != null)
                {
                    // A parent that has no child list yet gets one, bound to the given Business.
                    if (pGroup.Groups == null) pGroup.Groups = new AdvGroups(Business);
                    pGroup.Groups.Add(Business, Items[index]);
                    // Removing the group shifts the next one into this index, so the index is not
                    // advanced on this path.
                    Items.Remove(Items[index]);
                }
                else index++;
            }
            else index++;
        }
        // The result is false on every path.
        return false;
        }
    private AdvGroup? FindGroup(Int64 GroupId)
    {
        // Depth-first search over this level and then into each group's child list; it returns the
        // first group with the id.
        foreach (AdvGroup Item in this)
        {
            if (Item == null) continue;
            if (Item.GroupId == GroupId) return Item;
            if (Item.Groups != null)
            {
                AdvGroup? Found = Item.Groups.FindGroup(GroupId);
                if (Found != null) return Found;
            }
        }
        return null;
    }
        #endregion
        #region ToData
        /// <summary>
        /// 
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ParentId"></param>
        /// <param name="SubGroup"></param>
        /// <returns></returns>
        public AdvData ToData(AdvUser User, RunOption RunOption, int ParentId = 0, bool SubGroup = true)
        {
            //
            int index = 0;
            AdvData Data = new AdvData();
            //
            try
            {
                //
                AdvGroups? subGroups = null;
                // A ParentId selects the child list of that group at this level only; with 0 the
                // whole level is written. An unknown ParentId, or one whose group has no children,
                // gives an empty table that still reports success.
                if (ParentId != 0)
                {
                    AdvGroup? group = this[ParentId];
                    if (group != null)
                        if (group.Groups != null)
                            subGroups = group.Groups;
                }
                else subGroups = this;
                //
                if (subGroups != null)
                {
                    if (subGroups.Count > 0)
                    {
                        //
                        foreach (AdvGroup RowGroup in subGroups)
                        {
                            //
                            AdvDataRow Row = new AdvDataRow();
                            // index numbers the rows of this level from 0.
                            Row.Add("index", index);
                            Row.Add("GroupId", RowGroup.GroupId);
                            Row.Add("ParentId", RowGroup.ParentId);
                            Row.Add("GroupName", RowGroup.GroupName);
                            Row.Add("GroupTitle", RowGroup.GroupTitle);
                            Row.Add("GroupActive", RowGroup.GroupActive);
                            string ImageUrl = Application.CheckImageUrl(User, RunOption, RowGroup.GroupImage, "", "");
                            // The image is written only when the address is not empty, differs
                            // from the no-image address and names an existing file. A group
                            // without an image gets no GroupImage key, because CheckImageUrl turns
                            // empty text into NoImageAddress.
                            if (ImageUrl != "" && ImageUrl != Application.NoImageAddress && Application.Files.Exists(User, RunOption, ImageUrl))
                                Row.Add("GroupImage", ImageUrl);
                            //
                            Data.Table.Add(Row);
                            // Children are written recursively as their own table under "Items",
                            // each level numbered from 0. Example: A with children B and C gives
                            // A's row index 0, carrying an Items table of B (index 0) and C (index
                            // 1).
                            if (SubGroup)
                                if (RowGroup.Groups != null)
                                    Row.Add("Items", RowGroup.Groups.ToData(User, RunOption, 0, SubGroup).Table);
                            //
                            index++;
                        }
                    }
                }
                //
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception e)
            {
                // Any error is logged, and the result becomes Error with -1 and the exception
                // text; rows added before the error stay in the table.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), e.Message);
                Data.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
            }
            return Data;
        }
        #endregion
        #region ToJson
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return "";
        }
        #endregion
        #region Dispose
        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                    if (Items != null)
                    {
                        // The list is disposed and dropped. Afterwards the read members answer as
                        // for an empty collection.
                        Items.Dispose();
                        Items = null;
                    }
                disposed = true;
            }
            // The base class's part is disposed on every call, after this class's own part.
            base.Dispose(disposing);
        }
        #endregion
    }
