/*
 * Stores a board's or a node's direct children in an inner list that is created lazily, and turns
 * them into rows or JSON. Dashboard and DashboardItem both keep their children in this type.
 * Dashboard.Load fills it with Add and moves parked items out with Remove. ToJson recurses through
 * each item's own ToJson to emit the whole subtree, while ToData flattens only the direct
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeRa
{
    /// <summary>
    /// Top-level item list. The inner list is created on the first Add, so Count is 0 and
    /// enumeration is empty until then.
    /// </summary>
    public class DashboardItems : AdvBase
    {
        /// <summary>
        /// Null until the first Add and again after Dispose. Count, the indexer, Remove,
        /// GetEnumerator and Clear all check for null, so an unused list behaves as empty.
        /// </summary>
        private DisposeList<DashboardItem> Items;
        public int Count
        {
            get
            {
                if (this.Items != null)
                {
                    return this.Items.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// This indexer reads Count, so it returns null (and ignores writes) before the inner list
        /// exists.
        /// </summary>
        public DashboardItem this[int Index]
        {
            get
            {
                if (Index >= 0 && Index < this.Count)
                {
                    return this.Items[Index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Index >= 0 && Index < this.Count)
                {
                    this.Items[Index] = value;
                }
            }
        }
        /// <summary>
        /// This is the only place that creates the inner list. The item is stored as given and not
        /// copied, so the caller's reference and the stored one are the same object.
        /// </summary>
        internal void Add(DashboardItem dashboardItem)
        {
            if (this.Items == null)
            {
                this.Items = new DisposeList<DashboardItem>();
            }
            this.Items.Add(dashboardItem);
        }

        /// <summary>
        /// Does nothing before the first Add or when Base is null.
        /// </summary>
        internal void Remove(DashboardItem Base)
        {
            if (this.Items != null && Base != null)
            {
                this.Items.Remove(Base);
            }
        }
        public IEnumerator<DashboardItem> GetEnumerator()
        {
            if (this.Items != null)
            {
                return this.Items.GetEnumerator();
            }
            else
            {
                return Enumerable.Empty<DashboardItem>().GetEnumerator();
            }
        }

        /// <summary>
        /// Produces one flat row per top-level item, without nesting. Any error is logged and comes
        /// back as an error result instead of an exception.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Temp = new AdvData();
            try
            {
                if (this.Items != null && this.Items.Count > 0)
                {
                    // The children of each item are not expanded into rows. Only their number
                    // appears, as ItemCount.
                    foreach (DashboardItem Item in Items)
                    {
                        AdvDataRow Row = new AdvDataRow();
                        Row.Add("BoardItemId", Item.Id);
                        Row.Add("ParentId", Item.ParentId);
                        Row.Add("ItemType", Item.ItemType);
                        Row.Add("ItemOrder", Item.ItemOrder);
                        Row.Add("ItemActive", Item.ItemActive);
                        Row.Add("ItemTitle", Item.ItemTitle);
                        Row.Add("ItemFooter", Item.ItemFooter);
                        Row.Add("ItemImage", Item.ItemImage);
                        Row.Add("ItemName", Item.ItemName);
                        Row.Add("ItemStyle", Item.ItemStyle);
                        // ItemClass and ItemValue go into the row as objects, whereas
                        // DashboardItem.ToJson writes their ToString text.
                        Row.Add("ItemClass", Item.ItemClass);
                        Row.Add("ItemValue", Item.ItemValue);
                        if (Item.ItemWizard)
                        {
                            Row.Add("Wizard", Item.ItemWizard);
                        }
                        // As in DashboardItem.ToJson, an empty child list gives the integer 0 and
                        // a null list gives the text "0".
                        if (Item.Items != null)
                        {
                            Row.Add("ItemCount", Item.Items.Count);
                        }
                        else
                        {
                            Row.Add("ItemCount", "0");
                        }
                        Temp.Table.Add(Row);
                    }
                }
                Temp.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Dashboard, Messages.ErrorConvertData, ex.Message);
                // Rows added before the exception stay in Table. Only SqlResult is replaced, with
                // an error carrying -1 and the exception message.
                Temp.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
            }
            return Temp;
        }
        /// <summary>
        /// Each child is keyed by its ItemCode and holds the item's object.
        /// </summary>
        public DetailList ToJson()
        {
            DetailList Detail = new DetailList();
            if (this.Items != null)
            {
                foreach (DashboardItem Obj in this.Items)
                {
                    // Each entry is added with an empty first argument and the item's ItemCode.
                    // The item's own ToJson becomes its object body and nests its children
                    // recursively.
                    DetailItem Temp = Detail.Add("", Obj.ItemCode);
                    Temp.DetailType = DetailType.Object;
                    Temp.Detail = Obj.ToJson();
                }
            }
            return Detail;
        }
        public void Clear()
        {
            // Empties the inner list but keeps it allocated, so later Adds reuse it.
            if (this.Items != null && this.Items.Count > 0)
            {
                this.Items.Clear();
            }
        }
        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // DisposeList handles the disposal of the inner list. The reference is then
                // dropped so that Count reads 0.
                if (disposing && this.Items != null)
                {
                    this.Items.Dispose();
                    this.Items = null;
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }

    }

}
