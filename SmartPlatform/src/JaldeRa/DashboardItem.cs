/*
 * Holds one node of a board's item tree and builds it from a database row, from field values, or
 * as a copy of another node. Dashboard.Load creates nodes from BoardItems rows with the row
 * constructor. It then uses ParentId and GetById to hang each node under its parent, and copies a
 * node with the copy constructor when it moves it. ToJson writes the node and its descendants for
 * Dashboard.ToJson through DashboardItems.ToJson. Dispose tears down the children first and
 * disposes ItemValue only when this node did not take it from a copy source.
 */
using System;
using System.Linq;

namespace JaldeRa
{
    /// <summary>
    /// One node of a board's item tree. Its children live in Items, which is null when it has none.
    /// </summary>
    public class DashboardItem : AdvBase
    {
        /// <summary>
        /// Holds the BoardItemId column. GetById and the "Item-{Id}" name fallback match on it, and
        /// Dashboard uses it in element ids such as "divDashboard{Id}".
        /// </summary>
        public int Id;
        public string ItemCode { get; set; }
        public int BoardId;
        /// <summary>
        /// 0 marks a top-level item. When Dashboard.Load places the item, any other value is looked
        /// up with the board's GetById.
        /// </summary>
        public int ParentId;
        /// <summary>
        /// Falls back to "Item-{Id}" when no name is set, for example "Item-42".
        /// </summary>
        public string ItemName
        {
            // ItemName has no setter. Only the row constructor and the copy constructor set
            // _ItemName.
            get
            {
                if (String.IsNullOrEmpty(_ItemName))
                {
                    return "Item-" + this.Id.ToString();
                }
                else
                {
                    return _ItemName;
                }
            }
        }
        private string _ItemName = "";
        /// <summary>
        /// Dashboard.DrawItem chooses the element from this value: Action gives a card, Layout a
        /// container, Text a label, and anything else a picture.
        /// </summary>
        public DashboardEvent Event = DashboardEvent.Action;
        /// <summary>
        /// Only SetLoading and the copy constructor change this field. An ItemLoading text outside
        /// "0" to "3" leaves the type's default value in place.
        /// </summary>
        public DrawLoading Loading;
        public int ItemType;
        public int ItemOrder;
        public bool ItemActive = true;
        public string ItemTitle = "";
        public string ItemFooter = "";
        public string ItemImage = "";
        public string ItemStyle = "";
        /// <summary>
        /// Each new item starts with its own success result, so ToJson can call ToString on it
        /// until Dispose sets it to null.
        /// </summary>
        public ActionResult ItemValue = new ActionResult(ResultType.Success);
        public HtmlClass ItemClass = new HtmlClass();
        public DashboardItems Items { get; set; }
        public string BoardType = "";
        public bool ItemWizard = false;
        /// <summary>
        /// Stays null unless the copy constructor set it. Dispose compares ItemValue with it to
        /// tell a value taken from the source apart from one this item owns.
        /// </summary>
        private ActionResult sharedValue;
        /// <summary>
        /// Deep-copies Items, but ItemClass and ItemValue are shared references with the source.
        /// </summary>
        public DashboardItem(DashboardItem Base)
        {
            this.Id = Base.Id;
            this.ItemCode = Base.ItemCode;
            this.ParentId = Base.ParentId;
            this.BoardId = Base.BoardId;
            this.Event = Base.Event;
            this.Loading = Base.Loading;
            this.ItemType = Base.ItemType;
            this.ItemOrder = Base.ItemOrder;
            this.ItemActive = Base.ItemActive;
            this.ItemTitle = Base.ItemTitle;
            this.ItemFooter = Base.ItemFooter;
            this.ItemImage = Base.ItemImage;
            // Copies the public ItemName, so a copied item keeps the "Item-{Id}" fallback as its
            // real name.
            this._ItemName = Base.ItemName;
            this.ItemStyle = Base.ItemStyle;
            this.ItemClass = Base.ItemClass;
            this.ItemValue = Base.ItemValue;
            this.sharedValue = Base.ItemValue;
            // Children are copied recursively, so the moved copy in Dashboard.Load shares no child
            // node with the original. A source whose child list is empty gives a copy with Items
            // null.
            if (Base.Items != null && Base.Items.Count > 0)
            {
                this.Items = new DashboardItems();
                foreach (DashboardItem Obj in Base.Items)
                {
                    this.Items.Add(new DashboardItem(Obj));
                }
            }
        }
        /// <summary>
        /// Leaves ParentId at 0, Items null and the name empty, so ItemName reads "Item-{Id}".
        /// </summary>
        public DashboardItem(int Id, int BoardId, DashboardEvent ItemEvent, string ItemTitle)
        {
            this.Id = Id;
            this.BoardId = BoardId;
            this.ItemTitle = ItemTitle;
            this.Event = ItemEvent;
        }
        /// <summary>
        /// An absent column keeps the field's initial value. A numeric column whose text does not
        /// parse sets the field to 0, because TryParse writes 0 on failure.
        /// </summary>
        public DashboardItem(DetailList Base)
        {
            if (Base["BoardItemId"] != null)
            {
                Int32.TryParse(Base["BoardItemId"].ToString(), out this.Id);
            }
            if (Base["ItemCode"] != null)
            {
                this.ItemCode = Base["ItemCode"].ToString();
            }
            if (Base["BoardId"] != null)
            {
                Int32.TryParse(Base["BoardId"].ToString(), out this.BoardId);
            }
            else
            {
                // A row without BoardId gives 0, not the -1 the board uses for an unset id.
                this.BoardId = 0;
            }
            if (Base["ParentId"] != null)
            {
                Int32.TryParse(Base["ParentId"].ToString(), out this.ParentId);
            }
            if (Base["ItemEvent"] != null)
            {
                int ItemInt;
                // An ItemEvent text that does not parse keeps the default Action. Numbers are cast
                // without a range check.
                if (Int32.TryParse(Base["ItemEvent"].ToString(), out ItemInt))
                {
                    this.Event = (DashboardEvent)ItemInt;
                }
            }
            if (Base["ItemName"] != null)
            {
                this._ItemName = Base["ItemName"].ToString();
            }
            if (Base["ItemTitle"] != null)
            {
                this.ItemTitle = Base["ItemTitle"].ToString();
            }
            if (Base["ItemValue"] != null)
            {
                this.ItemValue = new ActionResult(Base["ItemValue"].ToString());
            }
            if (Base["ItemType"] != null)
            {
                Int32.TryParse(Base["ItemType"].ToString(), out this.ItemType);
            }
            if (Base["ItemOrder"] != null)
            {
                Int32.TryParse(Base["ItemOrder"].ToString(), out this.ItemOrder);
            }
            if (Base["ItemLoading"] != null)
            {
                this.SetLoading(Base["ItemLoading"].ToString());
            }
            if (Base["ItemActive"] != null)
            {
                this.ItemActive = Code.CheckBoolean(Base["ItemActive"].ToString());
            }
            if (Base["ItemFooter"] != null)
            {
                this.ItemFooter = Base["ItemFooter"].ToString();
            }
            // The image is read from the ItemImg column, but ToJson and DashboardItems.ToData
            // write it under the name ItemImage.
            if (Base["ItemImg"] != null)
            {
                this.ItemImage = Base["ItemImg"].ToString();
            }
            if (Base["ItemStyle"] != null)
            {
                this.ItemStyle = Base["ItemStyle"].ToString();
            }
            if (Base["ItemClass"] != null)
            {
                this.ItemClass.Append(Base["ItemClass"].ToString());
            }
        }
        /// <summary>
        /// Only descendants are searched, and this item's own Id is never compared. Example: a
        /// child A with Id 3 holds B with Id 3, so GetById(3) recurses into A, matches B and
        /// returns B before A is checked.
        /// </summary>
        public DashboardItem GetById(int Id)
        {
            if (this.Items != null && this.Items.Count > 0)
            {
                foreach (DashboardItem Item in this.Items)
                {
                    if (Item.Items != null && Item.Items.Count > 0)
                    {
                        DashboardItem Temp = Item.GetById(Id);
                        if (Temp != null)
                        {
                            return Temp;
                        }
                    }
                    if (Item.Id == Id)
                    {
                        return Item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Maps "0" to "3" onto loading modes. Any other text leaves Loading unchanged.
        /// </summary>
        public void SetLoading(string LoadingStr)
        {
            // A null string matches no case and leaves Loading unchanged.
            switch (LoadingStr)
            {
                case "0":
                    Loading = DrawLoading.Before;
                    break;
                case "1":
                    Loading = DrawLoading.After;
                    break;
                case "2":
                    Loading = DrawLoading.Continuous;
                    break;
                case "3":
                    Loading = DrawLoading.Manual;
                    break;
            }
        }
        public override string ToString()
        {
            return this.ItemTitle;
        }
        /// <summary>
        /// Builds this item's data, then its children recursively under "Items". ItemCount is
        /// always written, as 0 when there are no children.
        /// </summary>
        internal DetailList ToJson()
        {
            DetailList Detail = new DetailList();
            Detail.Add("BoardItemId", this.Id, FieldType.Integer);
            Detail.Add("ParentId", this.ParentId, FieldType.Integer);
            Detail.Add("ItemType", this.ItemType, FieldType.Integer);
            Detail.Add("ItemOrder", this.ItemOrder, FieldType.Integer);
            Detail.Add("ItemActive", this.ItemActive);
            Detail.Add("ItemTitle", this.ItemTitle);
            Detail.Add("ItemFooter", this.ItemFooter);
            Detail.Add("ItemImage", this.ItemImage);
            // Writes the public ItemName, so an unnamed item is saved as "Item-{Id}".
            Detail.Add("ItemName", this.ItemName);
            Detail.Add("ItemStyle", this.ItemStyle);
            Detail.Add("ItemClass", this.ItemClass.ToString());
            Detail.Add("ItemValue", this.ItemValue.ToString());
            if (this.ItemWizard)
            {
                Detail.Add("Wizard", this.ItemWizard);
            }
            // A child list that exists but is empty is written as the integer 0, while a null list
            // gives the text "0".
            if (this.Items != null)
            {
                Detail.Add("ItemCount", this.Items.Count, FieldType.Integer);
            }
            else
            {
                Detail.Add("ItemCount", "0");
            }
            // The Items key appears only when there are children. Each child's ToJson recurses the
            // same way, so the whole subtree is nested.
            if (this.Items != null && Items.Count > 0)
            {
                DetailItem Child = Detail.Add("Items", "");
                Child.DetailType = DetailType.Array;
                Child.Detail = Items.ToJson();
            }
            return Detail;

        }
        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.Items != null && this.Items.Count > 0)
                    {
                        foreach (DashboardItem Obj in this.Items)
                        {
                            Obj.Dispose();
                        }
                    }
                    this.Items = null;
                    // A copy does not dispose the ItemValue it took from its source, because the
                    // source still refers to it and disposes it in its own Dispose.
                    if (this.ItemValue != null && !ReferenceEquals(this.ItemValue, this.sharedValue))
                    {
                        this.ItemValue.Dispose();
                    }
                    this.ItemValue = null;
                }
                // These fields are cleared even when disposing is false. ItemClass may be shared
                // with a copy, so only this reference is dropped.
                this.ItemFooter = null;
                this.ItemImage = null;
                this._ItemName = null;
                this.ItemStyle = null;
                this.ItemClass = null;
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }

}
