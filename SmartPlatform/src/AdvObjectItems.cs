/*
 * Keeps an ordered list of AdvObjectItem nodes that form a tree: each item can hold child Items,
 * plus Title and Footer parts with Items of their own. The lookups by id, code and name search the
 * top level first and then descend depth-first, but they differ in how deep they reach into Title
 * and Footer. ToTree takes a flat list in which children point at parents through ParentId and
 * moves each child into its parent's Items, Title.Items or Footer.Items according to ItemLocation.
 * It then calls SetParent to relink the Parent references. AdvObjectItemEvents stores events in a
 * case-insensitive dictionary keyed by event name, where Add keeps the first entry and AddReplace
 * keeps the last. UltraObjectItem carries page-object metadata and creates its structure list on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;

public class AdvObjectItems : ObjectItems, ICompare<AdvObjectItems>
{
    /// <summary>
    /// Dispose sets this list to null, which is why most members check it for null before use.
    /// </summary>
    private DisposableList<AdvObjectItem> Items = new DisposableList<AdvObjectItem>();
    public AdvObjectItems() : base()
    {

    }
    /// <summary>
    /// Each source item is wrapped in a new AdvObjectItem; a null or empty source gives an empty
    /// collection.
    /// </summary>
    public AdvObjectItems(ObjectItems Base) : base()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (ObjectItem o in Base)
            {
                Items.Add(new AdvObjectItem(o));
            }
        }
    }
    /// <summary>
    /// The new collection holds new AdvObjectItem objects built from each source item, not the
    /// source's own item references.
    /// </summary>
    public AdvObjectItems(AdvObjectItems Base) : base()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectItem o in Base)
            {
                Items.Add(new AdvObjectItem(o));
            }
        }
    }
    /// <summary>
    /// JSON entries whose Items is null are skipped, so Count can be lower than Base.Count.
    /// </summary>
    public AdvObjectItems(AdvUser User, RunOption RunOption, JsonList Base) : base()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (var json in Base)
            {
                if (json.Items != null)
                {
                    Items.Add(new AdvObjectItem(User, RunOption, json.Items, "Item"));
                }
            }
        }
    }
    /// <summary>
    /// Returns 0 after disposal instead of throwing.
    /// </summary>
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
    /// <summary>
    /// An out-of-range index returns null on get, and on set the assignment is silently ignored;
    /// neither throws.
    /// </summary>
    public AdvObjectItem this[int Index]
    {
        get
        {
            if (Items != null)
            {
                if (Index >= 0 && Index < Items.Count)
                {
                    return Items[Index];
                }
            }
            return null;
        }
        set
        {
            if (Items != null)
            {
                if (Index >= 0 && Index < Items.Count)
                {
                    Items[Index] = value;
                }
            }
        }
    }
    /// <summary>
    /// A dotted name such as "address.city" is split at the first dot: this["address"] is resolved,
    /// then "city" is looked up in its child items. The rest after the first dot goes to the child
    /// indexer, which splits it again. Without a dot, each top-level item's children are searched
    /// before the item's own ItemName is compared, and the first hit wins.
    /// </summary>
    public override ObjectItem this[string Name]
    {
        get
        {
            // The lowered name is also what reaches the child indexers and the dotted-path split.
            Name = Name.ToLower();
            if (Name.Contains('.'))
            {
                var dataName = Name.Substring(0, Name.IndexOf('.'));
                var obj = this[dataName];
                if (obj != null)
                {
                    var cells = obj.GetItems();
                    if (cells != null && cells.Count > 0)
                    {
                        return cells[Name.Substring(Name.IndexOf('.') + 1)];
                    }
                    return null;
                }
                return null;
            }
            if (Items != null && Items.Count > 0)
            {
                // Because child matches are checked first, a top-level item "A" that contains a
                // child named "A" returns the child. A child in an earlier item also wins over a
                // later top-level item with the same name.
                foreach (AdvObjectItem item in Items)
                {
                    if (item.GetItems() != null && item.GetItems().Count > 0)
                    {
                        var cell = item.Items[Name];
                        if (cell != null)
                        {
                            return cell;
                        }
                    }
                    if (string.Equals(item.ItemName, Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Depth-first pre-order search by Id that only descends through Items, never into Title or
    /// Footer parts, and returns the first match.
    /// </summary>
    public AdvObjectItem lookupId(ObjectItems ObjectItems, int Id)
    {
        if (ObjectItems != null && ObjectItems.Count > 0)
        {
            foreach (AdvObjectItem obj in ObjectItems)
            {
                if (obj.Id == Id)
                {
                    return obj;
                }
                if (obj.GetItems() != null && obj.GetItems().Count > 0)
                {
                    var goto_obj = lookupId(obj.Items, Id);
                    if (goto_obj != null)
                    {
                        return goto_obj;
                    }
                }
                if (obj.Id == Id)
                {
                    return obj;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Case-insensitive ItemCode search over the whole Items tree, starting from this collection.
    /// </summary>
    public AdvObjectItem lookupCode(string Code)
    {
        return lookupCode(this, Code);
    }
    public AdvObjectItem lookupCode(AdvObjectItems ObjectItems, string Code)
    {
        if (ObjectItems != null && ObjectItems.Count > 0)
        {
            foreach (AdvObjectItem obj in ObjectItems)
            {
                if (string.Equals(obj.ItemCode, Code, StringComparison.OrdinalIgnoreCase))
                {
                    return obj;
                }
                if (obj.GetItems() != null && obj.GetItems().Count > 0)
                {
                    var goto_obj = lookupCode(obj.Items, Code);
                    if (goto_obj != null)
                    {
                        return goto_obj;
                    }
                }
                if (string.Equals(obj.ItemCode, Code, StringComparison.OrdinalIgnoreCase))
                {
                    return obj;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Checks the top level first. For each top-level item in turn, it then searches that item's
    /// Items tree, its Title items and its Footer items. Title and Footer are only examined at the
    /// first level below the top, because lookupId does not enter them. ToTree relies on this to
    /// find parents that have already been moved under another item.
    /// </summary>
    public AdvObjectItem GetById(int Id)
    {
        // The null guard inside the predicate tolerates null entries in the list.
        var data = this.Items.Find(x => x != null && x.Id == Id);
        if (data != null)
        {
            return this.Items.Find(x => x != null && x.Id == Id);
        }
        if (Items != null && Items.Count > 0)
        {
            foreach (var items in Items)
            {
                if (items.Items != null && items.Items.Count > 0)
                {
                    data = lookupId(items.Items, Id);
                    if (data != null) { return data; }
                }
                if (items.Title != null && items.Title.Items != null && items.Title.Items.Count > 0)
                {
                    data = lookupId(items.Title.Items, Id);
                    if (data != null) { return data; }
                }
                if (items.Footer != null && items.Footer.Items != null && items.Footer.Items.Count > 0)
                {
                    data = lookupId(items.Footer.Items, Id);
                    if (data != null) { return data; }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Only top-level items are searched, and the first match is returned.
    /// </summary>
    public override AdvObjectItem GetByElementId(int ElementId)
    {
        return this.Items.Find(x => x != null && x.ElementId == ElementId);
    }
    /// <summary>
    /// Collects items whose ItemLocation equals one of the requested positions, or whose Location
    /// attribute text contains the position name, compared case-insensitively. With Deep set,
    /// matching descendants are added before the item itself. IsData additionally requires
    /// ItemMatter == 1.
    /// </summary>
    public override AdvObjectItems GetByLocation(DrawPosition[] Location, bool Deep, bool IsData)
    {
        AdvObjectItems data = new AdvObjectItems();
        if (Items != null && Items.Count > 0)
        {
            foreach (var objectItem in Items)
            {
                if (Deep && objectItem.Items != null && objectItem.Items.Count > 0)
                {
                    var goto_item = objectItem.Items.GetByLocation(Location, Deep, IsData);
                    if (goto_item != null && goto_item.Count > 0)
                    {
                        foreach (AdvObjectItem child in goto_item)
                        {
                            data.Add(child);
                        }
                    }
                }
                if (IsData)
                {
                    // An item is added once for each matching position. For example, with Location
                    // [Title, Footer], an item whose ItemLocation is Title and whose Location
                    // attribute contains "Footer" appears twice.
                    foreach (var itemLocation in Location)
                    {
                        if (objectItem.ItemLocation == itemLocation && objectItem.ItemMatter == 1)
                        {
                            data.Add(objectItem);
                        }
                        else if (objectItem.GetAttribute(ItemAttribute.Location).Contains(itemLocation.ToString(), StringComparison.OrdinalIgnoreCase) && objectItem.ItemMatter == 1)
                        {
                            data.Add(objectItem);
                        }
                    }
                }
                else
                {
                    foreach (var itemLocation in Location)
                    {
                        if (objectItem.ItemLocation == itemLocation)
                        {
                            data.Add(objectItem);
                        }
                        else if (objectItem.GetAttribute(ItemAttribute.Location).Contains(itemLocation.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            data.Add(objectItem);
                        }
                    }
                }
            }
        }
        return data;
    }
    /// <summary>
    /// A match needs both a case-insensitive name match and an equal ParentId. With the default
    /// ParentId of 0, only items whose ParentId is 0 match.
    /// </summary>
    public AdvObjectItem lookupName(string Name, int ParentId = 0)
    {
        return lookupName(this, Name, ParentId);
    }
    private AdvObjectItem lookupName(AdvObjectItems ObjectItems, string Name, int ParentId = 0)
    {
        if (ObjectItems != null && ObjectItems.Count > 0)
        {
            foreach (AdvObjectItem obj in ObjectItems)
            {
                if (string.Equals(obj.ItemName, Name, StringComparison.OrdinalIgnoreCase) && obj.ParentId == ParentId)
                {
                    return obj;
                }
                if (obj.Items != null && obj.Items.Count > 0)
                {
                    var goto_obj = lookupName(obj.Items, Name, ParentId);
                    if (goto_obj != null)
                    {
                        return goto_obj;
                    }
                }
                if (string.Equals(obj.ItemName, Name, StringComparison.OrdinalIgnoreCase) && obj.ParentId == ParentId)
                {
                    return obj;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Checks the top level first, then each top-level item's Items tree through lookupName; Title
    /// and Footer items are not searched.
    /// </summary>
    public AdvObjectItem GetByName(string Name, int ParentId = 0)
    {
        var data = this.Items.Find(x => x != null && string.Equals(x.ItemName, Name, StringComparison.OrdinalIgnoreCase) && x.ParentId == ParentId);
        if (data != null)
        {
            return this.Items.Find(x => x != null && string.Equals(x.ItemName, Name, StringComparison.OrdinalIgnoreCase) && x.ParentId == ParentId);
        }
        if (Items != null && Items.Count > 0)
        {
            foreach (var items in Items)
            {
                if (items.Items != null && items.Items.Count > 0)
                {
                    data = lookupName(items.Items, Name, ParentId);
                    if (data != null) { return data; }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Flattens the Items tree in pre-order, with each item followed by all its descendants. The
    /// result holds the same item references, and Title and Footer items are not included.
    /// </summary>
    public AdvObjectItems All()
    {
        AdvObjectItems data = new AdvObjectItems();
        foreach (var obj in this.Items)
        {
            data.Items.Add(obj);
            if (obj.Items != null)
            {
                data.Append(obj.Items.All());
            }
        }
        return data;
    }
    /// <summary>
    /// Keeps top-level items whose ElementId is absent from Elements. Array.IndexOf compares with
    /// Equals, so an int[] such as {5} matches ElementId 5, but a long[] holding 5 does not.
    /// </summary>
    public override ObjectItems Except(Array Elements)
    {
        AdvObjectItems data = new AdvObjectItems();
        foreach (var item in this.Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) == -1))
        {
            data.Items.Add(item);
        }
        return data;
    }
    /// <summary>
    /// Keeps top-level items whose ElementId is present in Elements, using the same Equals-based
    /// matching as Except.
    /// </summary>
    public override ObjectItems Where(Array Elements)
    {
        AdvObjectItems data = new AdvObjectItems();
        foreach (var item in this.Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) != -1))
        {
            data.Items.Add(item);
        }
        return data;
    }
    /// <summary>
    /// Stores the given reference itself; null is ignored and returns null.
    /// </summary>
    public AdvObjectItem Add(AdvObjectItem Base)
    {
        if (Base != null)
        {
            Items.Add(Base);
            return Base;
        }
        return null;
    }
    /// <summary>
    /// Appends the same item references, one by one, through Add.
    /// </summary>
    public void Add(AdvObjectItems Base)
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectItem objectItem in Base)
            {
                this.Add(objectItem);
            }
        }
    }
    public AdvObjectItem Add(string Name)
    {
        return Add(new AdvObjectItem(Name));
    }
    /// <summary>
    /// These overloads append a new item and return it so the caller can go on configuring the
    /// stored object.
    /// </summary>
    public AdvObjectItem Add(int Id, string Name)
    {
        AdvObjectItem base_item = new AdvObjectItem(Id, Name);
        Items.Add(base_item);
        return base_item;
    }
    public override AdvObjectItem Add(string Name, ComponentType ComponentType)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ComponentType);
        Items.Add(base_item);
        return base_item;
    }
    public override AdvObjectItem Add(string Name, ComponentType ComponentType, Enum Type)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ComponentType, Type);
        Items.Add(base_item);
        return base_item;
    }
    public override AdvObjectItem Add(string Name, SystemElementType ElementType)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ElementType);
        Items.Add(base_item);
        return base_item;
    }
    public override AdvObjectItem Add(string Name, SystemElementType ElementType, Enum Type)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ElementType, Type);
        Items.Add(base_item);
        return base_item;
    }
    public override AdvObjectItem Add(string Name, LayoutElementType ElementType)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ElementType);
        Items.Add(base_item);
        return base_item;
    }
    public AdvObjectItem Add(string Name, OrganismType ElementType)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ElementType);
        Items.Add(base_item);
        return base_item;
    }
    /// <summary>
    /// Builds a TextBox item whose Value and Title are wrapped in ActionResult and AdvObjectPart.
    /// </summary>
    public AdvObjectItem Add(string Name, string Value, string Title)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ComponentType.TextBox);
        base_item.Value = new ActionResult(Value);
        base_item.Title = new AdvObjectPart(Title);
        Items.Add(base_item);
        return base_item;
    }
    /// <summary>
    /// Adds the references as they are, while the ObjectItems overload wraps each item in a new
    /// AdvObjectItem. Only the ObjectItems overload returns false, and only for a null source.
    /// </summary>
    public bool Append(AdvObjectItems Base)
    {
        foreach (AdvObjectItem item in Base)
        {
            Items.Add(item);
        }
        return true;
    }
    public bool Append(ObjectItems Base)
    {
        if (Base != null)
        {
            foreach (var item in Base)
            {
                Items.Add(new AdvObjectItem(item));
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Value is used both as ItemDefault and as the current Value; Class is appended to the item's
    /// existing class list.
    /// </summary>
    public AdvObjectItem AddSelect(string Name, string Title, string Class, string FieldName, string Action, string Value = "")
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ComponentType.Select);
        base_item.FieldName = FieldName;
        base_item.Title = new AdvObjectPart(Title);
        base_item.Class.Append(Class);
        base_item.ItemDefault = Value;
        base_item.Value = new ActionResult(Value);
        base_item.Action = new ActionResult(Action);
        Items.Add(base_item);
        return base_item;
    }
    /// <summary>
    /// The item gets Id 0, and its ElementId is set from the numeric value of inputType rather than
    /// through the typed constructor.
    /// </summary>
    public AdvObjectItem AddInput(ComponentType inputType, string Name = "", string Value = "", string Title = "")
    {
        AdvObjectItem base_item = new AdvObjectItem(0, Name);
        base_item.ElementId = (int)inputType;
        base_item.Title = new AdvObjectPart(Title);
        base_item.Value = new ActionResult(Value);
        base_item.ItemDefault = Value;
        Items.Add(base_item);
        return base_item;
    }
    /// <summary>
    /// Wraps the new item in a Division container carrying ClassContainer and the NoContainer type
    /// attribute. The container is what joins this collection, but the inner item is what gets
    /// returned. Here the container has an empty name.
    /// </summary>
    public AdvObjectItem AddByDivision(string Name, ComponentType ComponentType, string ClassContainer)
    {
        AdvObjectItem base_item = new AdvObjectItem(string.Empty, global::SmartPlatform.BaseScript.ComponentType.Division);
        base_item.Items = new AdvObjectItems();
        base_item.Class.Append(ClassContainer);
        base_item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        var dest_item = base_item.Items.Add(Name, ComponentType);
        Items.Add(base_item);
        return dest_item;
    }
    /// <summary>
    /// The container here carries the same Name as the inner item, so GetByName, which checks the
    /// top level first, returns the container, while the string indexer returns the inner child.
    /// </summary>
    public AdvObjectItem AddByDivision(string Name, SystemElementType SystemElementType, string ClassContainer)
    {
        AdvObjectItem base_item = new AdvObjectItem(Name, ComponentType.Division);
        base_item.Items = new AdvObjectItems();
        base_item.Class.Append(ClassContainer);
        base_item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        var dest_item = base_item.Items.Add(Name, SystemElementType);
        Items.Add(base_item);
        return dest_item;
    }
    /// <summary>
    /// Sets every top-level item's Parent to Parent, then recurses so that each descendant in Items
    /// points at its containing item. Children in Title and Footer are not touched. Always returns
    /// true.
    /// </summary>
    public bool SetParent(AdvObjectItem Parent)
    {
        if (Items != null)
        {
            foreach (var item in Items)
            {
                item.Parent = Parent;
                if (item.Items != null)
                {
                    item.Items.SetParent(item);
                }
            }
        }
        return true;
    }
    public void Remove(AdvObjectItem Base)
    {
        if (Base != null)
        {
            Items.Remove(Base);
        }
    }
    /// <summary>
    /// Maps each top-level ItemName to its Value text, so each item's Value must be non-null.
    /// </summary>
    public override JsonList ToDetail()
    {
        JsonList data = new JsonObject();
        if (Items != null && Items.Count > 0)
        {
            foreach (var objectItem in Items)
            {
                data.Add(objectItem.ItemName, objectItem.Value.ToString());
            }
        }
        return data;
    }
    /// <summary>
    /// Iterates with an index that is not advanced after a move, because removing the current item
    /// shifts the next one into the same slot. Items whose parent is not found stay at the top
    /// level and the index moves on. The fix counter caps the total number of steps at
    /// Application.MaxDataCount. Example: [A(1,p0), B(2,p1,Title), C(3,p2)]: A stays, B moves to
    /// A.Title.Items, then C is at index 1, and GetById finds B inside A.Title, so C moves into
    /// B.Items, leaving [A].
    /// </summary>
    public AdvObjectItems ToTree()
    {
        int index = 0;
        var fix = 0;
        while (index < this.Count && fix++ < Application.MaxDataCount)
        {
            if (this[index].ParentId != 0)
            {
                var goto_item = this[index];
                // GetById scans the whole top-level list, so a parent that comes later than its
                // child is still found.
                var __parent = this.GetById(goto_item.ParentId);
                if (__parent != null)
                {
                    switch ((int)goto_item.ItemLocation)
                    {
                        case (int)DrawPosition.Title:
                            // Title and Footer themselves must be non-null; only their Items
                            // collections are created here on demand.
                            if (__parent.Title.Items == null)
                            {
                                __parent.Title.Items = new AdvObjectItems();
                            }
                            // Add returns the same reference, so Parent is set on the stored item.
                            __parent.Title.Items.Add(goto_item).Parent = __parent;
                            break;
                        case (int)DrawPosition.Footer:
                            if (__parent.Footer.Items == null)
                            {
                                __parent.Footer.Items = new AdvObjectItems();
                            }
                            __parent.Footer.Items.Add(goto_item).Parent = __parent;
                            break;
                        default:
                            if (__parent.Items == null)
                            {
                                __parent.Items = new AdvObjectItems();
                            }
                            __parent.Items.Add(goto_item).Parent = __parent;
                            break;
                    }
                    // Removal comes after the item is attached to its parent, so the item is never
                    // detached from both places.
                    this.Remove(goto_item);
                }
                else
                {
                    index++;
                }
            }
            else
            {
                index++;
            }
        }
        // Root items get a null Parent, and items under Items are relinked recursively. Items in
        // Title and Footer keep the Parent assigned above.
        SetParent(null);
        return this;
    }
    /// <summary>
    /// Each top-level item becomes an unnamed JsonArray entry whose Items come from
    /// ObjectItemHandler.ToJson. Any message set during conversion is replaced by the final Success
    /// message, which also covers the empty case so that the out parameter is always assigned.
    /// </summary>
    public Json ToJson(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        Json data = new Json();
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem objectItem in Items)
            {
                var json = data.Add("", "");
                json.Type = DataType.JsonArray;
                json.Items = ObjectItemHandler.ToJson(User, RunOption, objectItem, ObjectItemType.Object, "Item", out Message).ToArray();
            }
        }
        Message = new ActionMessage(ResultType.OK, Messages.Success);
        return data;
    }
    public void Clear()
    {
        this.Items.Clear();
    }
    public AdvCompare Equals(AdvObjectItems other)
    {
        return new AdvCompare();
    }
    /// <summary>
    /// After disposal, or when the list is empty, an empty sequence is returned instead of null.
    /// </summary>
    public override IEnumerator<ObjectItem> GetEnumerator()
    {
        if (Items != null && Items.Count > 0)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<ObjectItem>().GetEnumerator();
    }
    /// <summary>
    /// The stored object is a new AdvObjectItem wrapper, not the argument. Callers must change the
    /// returned object to affect the collection.
    /// </summary>
    public override ObjectItem Add(ObjectItem Base)
    {
        if (Base != null)
        {
            AdvObjectItem item = new AdvObjectItem(Base);
            Items.Add(item);
            return item;
        }
        return null;
    }
    /// <summary>
    /// Follows the index indexer's rules, so an out-of-range index yields null.
    /// </summary>
    public override ObjectItem GetByIndex(int Index)
    {
        return this[Index];
    }
    /// <summary>
    /// Uses the string indexer, with its dotted paths and child-first order, unlike the
    /// two-argument GetByName.
    /// </summary>
    public override ObjectItem GetByName(string Name)
    {
        return this[Name];
    }
    /// <summary>
    /// The list and its contents are disposed only once, and Items then becomes null, which the
    /// null checks elsewhere account for.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }
            this.disposed = true;
        }
        base.Dispose(true);
    }
    /// <summary>
    /// Inserts a new wrapper built from advObjectItem at position v; range checking is left to the
    /// list.
    /// </summary>
    public override ObjectItem Insert(int v, ObjectItem advObjectItem)
    {
        var item = new AdvObjectItem(advObjectItem);
        this.Items.Insert(v, item);
        return item;
    }
    /// <summary>
    /// Removes _CalculateWidth only from top-level items; children keep the attribute.
    /// </summary>
    public override void Reset()
    {
        foreach (ObjectItem item in this.Items)
        {
            if (item.CheckAttribute(ItemAttribute._CalculateWidth))
            {
                item.RemoveAttribute(ItemAttribute._CalculateWidth);
            }
        }
    }
    /// <summary>
    /// True as soon as any top-level item has the attribute; children are not checked.
    /// </summary>
    public override bool CheckAttribute(ItemAttribute Attribute)
    {
        if (this.Items != null)
        {
            foreach (var item in this.Items)
            {
                if (item.CheckAttribute(Attribute))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Joins the attribute values of top-level items in list order with no separator, so "a" and
    /// "b" give "ab". Returns empty after disposal.
    /// </summary>
    public override string GetAttribute(ItemAttribute Attribute)
    {
        if (this.Items != null)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            foreach (ObjectItem item in this.Items)
            {
                if (item.CheckAttribute(Attribute))
                {
                    stringBuilder.Append(item.GetAttribute(Attribute));
                }
            }
            return stringBuilder.ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Same joining as the overload above, but each value is resolved through the user, run option,
    /// data row and detail context.
    /// </summary>
    public override string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (this.Items != null)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            foreach (ObjectItem item in this.Items)
            {
                if (item.CheckAttribute(Attribute))
                {
                    stringBuilder.Append(item.GetAttribute(User, RunOption, Attribute, DataRow, BaseDetail));
                }
            }
            return stringBuilder.ToString();
        }
        return string.Empty;
    }
}
public class AdvObjectItemEvent : AdvObjectEvent
{
    /// <summary>
    /// Excluded from System.Text.Json serialization, as is ObjectItemId.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public int ObjectItemEventId { get; set; }
    [System.Text.Json.Serialization.JsonIgnore]
    public int ObjectItemId { get; set; }
    public AdvObjectItemEvent() : base()
    {

    }
    /// <summary>
    /// Copy runs first, so the option fields mapped afterwards override whatever Copy set for those
    /// event fields.
    /// </summary>
    public AdvObjectItemEvent(AdvObjectOption Base) : base()
    {
        if (Base != null)
        {
            this.Copy(Base);
            this.EventName = Base.OptionName;
            this.EventValue = Base.OptionValue;
            this.EventNote = Base.OptionNote;
            this.EventType = Base.OptionType;
            this.EventRule = Base.OptionRule;
            this.EventStructure = Base.OptionStructure;
            this.EventDebug = Base.OptionDebug;
            this.EventLog = Base.OptionLog;
            this.EventSecure = Base.OptionSecure;
        }
    }
    public AdvObjectItemEvent(AdvObjectEvent Base) : base()
    {
        if(Base != null)
        {
            this.Copy(Base);
        }
    }
    /// <summary>
    /// If RuleCode is present, EventRule is resolved by that code after Load, replacing any rule
    /// that Load set.
    /// </summary>
    public AdvObjectItemEvent(AdvUser User, RunOption RunOption, JsonList Base) : base()
    {
        if (Base != null)
        {
            this.Load(Base);
            if (Base["RuleCode"] != null)
            {
                this.EventRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
            }
        }
    }
    /// <summary>
    /// The int type and structure are turned into enums, with Option and Script passed as the
    /// defaults.
    /// </summary>
    public AdvObjectItemEvent(int Id, string Name, object Value, int Type, int Structure) : base()
    {
        ObjectItemEventId = Id;
        EventName = Name;
        EventValue = Value;
        EventType = Code.ToEnum<ObjectOptionType>(Type, ObjectOptionType.Option);
        EventStructure = Code.ToEnum<ObjectOptionStructure>(Structure, ObjectOptionStructure.Script);
    }
    /// <summary>
    /// Only marks the event as disposed; the base class handles the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
public class AdvObjectItemEvents : AdvObjectEvents
{
    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }
    /// <summary>
    /// Lookup is case-insensitive, and a missing name returns null.
    /// </summary>
    public override AdvObjectEvent this[string EventName]
    {
        get
        {
            if (Items != null && Items.ContainsKey(EventName))
            {
                return Items[EventName];
            }
            return null;
        }
    }
    /// <summary>
    /// Keys ignore case, so "OnClick" and "onclick" share a single entry.
    /// </summary>
    private DisposableDictionary<string, AdvObjectItemEvent> Items = new DisposableDictionary<string, AdvObjectItemEvent>(StringComparer.OrdinalIgnoreCase);
    public AdvObjectItemEvents() : base()
    {

    }
    /// <summary>
    /// Each event is keyed by its EventName and wrapped in a new AdvObjectItemEvent.
    /// </summary>
    public AdvObjectItemEvents(AdvObjectEvents Base) : base()
    {
        if (Base != null)
        {
            foreach (var obj in Base)
            {
                Items.Add(obj.EventName, new AdvObjectItemEvent(obj));
            }
        }
    }
    /// <summary>
    /// Keeps the first entry: if the name already exists, the existing event is returned and Base
    /// is not stored.
    /// </summary>
    public AdvObjectItemEvent Add(AdvObjectItemEvent Base)
    {
        if (!string.IsNullOrEmpty(Base.EventName) && !Items.ContainsKey(Base.EventName))
        {
            Items.Add(Base.EventName, Base);
            return Base;
        }
        return Items[Base.EventName];
    }
    /// <summary>
    /// Keep-first like above, with the key taken from Base.EventName.
    /// </summary>
    public AdvObjectItemEvent Add(string EventName, AdvObjectItemEvent Base)
    {
        if (!Items.ContainsKey(Base.EventName))
        {
            Items.Add(Base.EventName, Base);
            return Base;
        }
        return Items[Base.EventName];
    }
    /// <summary>
    /// Creates an Option/Script event with Id 0 only when the name is absent; otherwise the
    /// existing event is returned and Value is not applied.
    /// </summary>
    public AdvObjectItemEvent Add(string EventName, string Value)
    {
        if (!Items.ContainsKey(EventName))
        {
            AdvObjectItemEvent option = new AdvObjectItemEvent(0, EventName, Value, (int)ObjectOptionType.Option, (int)ObjectOptionStructure.Script);
            Items.Add(EventName, option);
            return option;
        }
        return Items[EventName];
    }
    /// <summary>
    /// Last write wins: any existing entry with that name is dropped before the new one is added.
    /// </summary>
    internal AdvObjectItemEvent AddReplace(string EventName, string Value)
    {
        if (Items.ContainsKey(EventName)) { Items.Remove(EventName); }
        AdvObjectItemEvent option = new AdvObjectItemEvent(0, EventName, Value, (int)ObjectOptionType.Option, (int)ObjectOptionStructure.Script);
        Items.Add(EventName, option);
        return option;
    }
    /// <summary>
    /// The draw delegate is stored as the event value, with the same keep-first rule as the other
    /// Add overloads.
    /// </summary>
    public AdvObjectItemEvent Add(string Name, BaseOnDraw Value)
    {
        if (!Items.ContainsKey(Name))
        {
            AdvObjectItemEvent option = new AdvObjectItemEvent(0, Name, Value, (int)ObjectOptionType.Option, (int)ObjectOptionStructure.Script);
            Items.Add(Name, option);
            return option;
        }
        return Items[Name];
    }
    public AdvObjectItemEvent Add(string Name, BaseOnDrawRow Value)
    {
        if (!Items.ContainsKey(Name))
        {
            AdvObjectItemEvent option = new AdvObjectItemEvent(0, Name, Value, (int)ObjectOptionType.Option, (int)ObjectOptionStructure.Script);
            Items.Add(Name, option);
            return option;
        }
        return Items[Name];
    }

    /// <summary>
    /// Enumerates the stored events in the dictionary's order, or an empty sequence if Items is
    /// null.
    /// </summary>
    public override IEnumerator<AdvObjectEvent> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<AdvObjectEvent>().GetEnumerator();
    }
    /// <summary>
    /// Replaces any event with the same name, so Base is always the stored entry afterwards.
    /// </summary>
    public AdvObjectItemEvent AddReplace(AdvObjectItemEvent Base)
    {
        if (Items.ContainsKey(Base.EventName)) { Items.Remove(Base.EventName); }
        Items.Add(Base.EventName, Base);
        return Base;
    }
    public override bool ContainsKey(string EventName)
    {
        return Items != null && Items.ContainsKey(EventName);
    }
}
public class UltraObjectItem : Disposable
{
    public BaseOnPage ObjectRun { get; set; }
    public string ObjectName { get; set; }
    public string ObjectIcon { get; set; }
    public string ObjectCode { get; set; }
    public DisposableList<ObjectStructure> Structures { get; set; }
    public int Priority { get; set; }
    /// <summary>
    /// Attributes and Events start as empty arrays rather than null.
    /// </summary>
    public ObjectAttribute[] Attributes { get; set; } = new ObjectAttribute[] { };
    public ObjectEvent[] Events { get; set; } = new ObjectEvent[] { };
    /// <summary>
    /// The copy shares the source's Structures list instead of copying it, and both objects then
    /// dispose that same list. ObjectIcon, Attributes and Events are not copied and keep their
    /// defaults.
    /// </summary>
    public UltraObjectItem(UltraObjectItem Base)
    {
        if (Base != null)
        {
            ObjectName = Base.ObjectName;
            ObjectRun = Base.ObjectRun;
            ObjectCode = Base.ObjectCode;
            if (Base.Structures != null)
            {
                Structures = Base.Structures;
            }
            Priority = Base.Priority;
        }
    }
    public UltraObjectItem(string ObjectName, BaseOnPage ObjectRun, string ObjectCode, int Priority)
    {
        this.ObjectName = ObjectName;
        this.ObjectRun = ObjectRun;
        this.ObjectCode = ObjectCode;
        this.Priority = Priority;
    }
    /// <summary>
    /// The list is created on first use, and the enum's name text becomes the structure name.
    /// </summary>
    public ObjectStructure Add(Enum StructureName, string StructureIcon)
    {
        if (Structures == null) { Structures = new DisposableList<ObjectStructure>(); }
        ObjectStructure structure = new ObjectStructure(StructureName.ToString(), StructureIcon);
        this.Structures.Add(structure);
        return structure;
    }
    public ObjectStructure Add(string StructureName, string StructureIcon)
    {
        if (Structures == null) { Structures = new DisposableList<ObjectStructure>(); }
        ObjectStructure structure = new ObjectStructure(StructureName, StructureIcon);
        this.Structures.Add(structure);
        return structure;
    }
    public override string ToString() { return ObjectName; }
    /// <summary>
    /// Disposes the structure list and its contents once, then sets Structures to null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Structures != null)
                {
                    Structures.Dispose();
                }
                Structures = null;
            }
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
