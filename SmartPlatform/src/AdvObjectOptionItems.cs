/*
 * Holds an ordered list of option items and searches it as a tree: by name with dotted paths, and
 * by id, element id, position or index. Name and id lookups descend into child items, and GetById
 * also looks under title and footer lists. ToTree turns a flat list into that tree by moving each
 * item under the item its ParentId names, and SetParent then links Parent references downward. The
 * attribute wrappers work across top-level items only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class AdvObjectOptionItems : ObjectItems
{
    /// <summary>
    /// Returns null instead of throwing for an index outside 0..Count-1, such as -1 or Count.
    /// </summary>
    public AdvObjectOptionItem this[int Index]
    {
        get
        {
            if (Items != null && Index >= 0 && Index < Items.Count)
            {
                return Items[Index];
            }
            return null;
        }
    }

    /// <summary>
    /// The copy constructors may replace this list, and the adding members create it again when it
    /// is null.
    /// </summary>
    private DisposableList<AdvObjectOptionItem> Items = new DisposableList<AdvObjectOptionItem>();

    #region Constructors
    public AdvObjectOptionItems() : base() { }
    /// <summary>
    /// Deep copy: each item is rebuilt through the item copy constructor, so the two collections
    /// share no items. A null or empty Base leaves an empty list.
    /// </summary>
    public AdvObjectOptionItems(AdvObjectOptionItems Base) : this()
    {
        if (Base != null && Base.Count > 0)
        {
            this.Items = new DisposableList<AdvObjectOptionItem>();
            foreach (AdvObjectOptionItem _Object in Base)
                Items.Add(new AdvObjectOptionItem(_Object));
        }
    }
    public AdvObjectOptionItems(ObjectItems Base) : this()
    {
        if (Base != null && Base.Count > 0)
        {
            this.Items = new DisposableList<AdvObjectOptionItem>();
            foreach (ObjectItem _Object in Base)
                Items.Add(new AdvObjectOptionItem(_Object));
        }
    }
    #endregion

    #region Wraps
    /// <summary>
    /// Name lookup ignores case and returns null when nothing matches; items under titles and
    /// footers are not searched.
    /// </summary>
    public override ObjectItem this[string Name]
    {
        get
        {
            if (Items != null)
            {
                Name = Name.ToLower();
                // Only the first dot splits the name. For "form.email", "form" is found through
                // this same indexer at any depth, and "email" is then looked up in its children;
                // "a.b.c" recurses with "b.c".
                if (Name.Contains('.'))
                {
                    string _referItemName = Name.Substring(0, Name.IndexOf('.'));
                    var _referItem = this[_referItemName];
                    if (_referItem != null)
                    {
                        var _referItems = _referItem.GetItems();
                        if (_referItems != null && _referItems.Count > 0)
                        {
                            return _referItems[Name.Substring(Name.IndexOf('.') + 1)];
                        }

                        return null;
                    }

                    return null;
                }

                if (Items != null && Items.Count > 0)
                {
                    // The search is depth-first and checks children before the item itself: if
                    // "grid" holds a child also named "grid", the child is returned.
                    foreach (var item in Items)
                    {
                        if (item.GetItems() != null && item.GetItems().Count > 0)
                        {
                            var _result = item.Items[Name];
                            if (_result != null)
                                return _result;
                        }

                        if (string.Equals(item.ItemName, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }
    }
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    #endregion

    #region New Methods
    /// <summary>
    /// Stores the given instance itself, unlike Add(ObjectItem), which stores a copy. A null Base
    /// is ignored and null is returned.
    /// </summary>
    public AdvObjectOptionItem Add(AdvObjectOptionItem Base)
    {
        if (Base != null)
        {
            if (Items == null)
                Items = new DisposableList<AdvObjectOptionItem>();

            Items.Add(Base);
            return Base;
        }
        return null;
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Each factory overload creates the list on first use, appends a new item and returns it.
    /// </summary>
    public override ObjectItem Add(string Name, ComponentType ComponentType)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem item = new AdvObjectOptionItem(Name, ComponentType);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, ComponentType ComponentType, Enum Type)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem _Result = new AdvObjectOptionItem(Name, ComponentType, Type);
        Items.Add(_Result);
        return _Result;
    }
    public override ObjectItem Add(string Name, SystemElementType ElementType)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem item = new AdvObjectOptionItem(Name, ElementType);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, SystemElementType ElementType, Enum Type)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem _Result = new AdvObjectOptionItem(Name, ElementType, Type);
        Items.Add(_Result);
        return _Result;
    }
    public override ObjectItem Add(string Name, LayoutElementType ElementType)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem item = new AdvObjectOptionItem(Name, ElementType);
        Items.Add(item);
        return item;
    }
    /// <summary>
    /// Base is converted into a new option item, so later edits to Base do not reach the stored
    /// copy; the copy is what is returned.
    /// </summary>
    public override ObjectItem Add(ObjectItem Base)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        AdvObjectOptionItem item = new AdvObjectOptionItem(Base);
        Items.Add(item);
        return item;
    }
    /// <summary>
    /// Keeps the items whose ElementId is absent from Elements. Array.IndexOf compares with Equals
    /// on the boxed int, so Elements must hold int values. The result shares item instances with
    /// this list.
    /// </summary>
    public override ObjectItems Except(Array Elements)
    {
        AdvObjectOptionItems result = new AdvObjectOptionItems();
        foreach (AdvObjectOptionItem item in Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) == -1))
        {
            result.Items.Add(item);
        }
        return result;
    }
    /// <summary>
    /// Mirror of Except: keeps the items whose ElementId appears in Elements, sharing the same
    /// instances.
    /// </summary>
    public override ObjectItems Where(Array Elements)
    {
        AdvObjectOptionItems result = new AdvObjectOptionItems();
        foreach (AdvObjectOptionItem item in Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) != -1))
        {
            result.Items.Add(item);
        }
        return result;
    }
    /// <summary>
    /// Only top-level items are checked, and the first match wins.
    /// </summary>
    public override ObjectItem GetByElementId(int ElementId)
    {
        if (Items != null)
        {
            return Items.Find(x => x != null && x.ElementId == ElementId);
        }
        return null;
    }
    public override ObjectItem GetByIndex(int Index)
    {
        if (Items != null && Index >= 0 && Index < Items.Count)
        {
            return Items[Index];
        }
        return null;
    }
    /// <summary>
    /// Collects the items placed at any of the given positions, either through ItemLocation or
    /// because the Location attribute text contains the position name, ignoring case. With Deep,
    /// matches among an item's descendants are added before the item itself.
    /// </summary>
    public override ObjectItems GetByLocation(DrawPosition[] Location, bool Deep, bool IsData)
    {
        AdvObjectOptionItems list = new AdvObjectOptionItems();
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectOptionItem item in Items)
            {
                if (Deep && item.Items != null && item.Items.Count > 0)
                {
                    var _refItems = item.Items.GetByLocation(Location, Deep, IsData);
                    if (_refItems != null && _refItems.Count > 0)
                    {
                        // These come through Add(ObjectItem), so deep matches are stored as
                        // copies, while the direct matches below are added as the same instances.
                        foreach (var _refItem in _refItems)
                            list.Add(_refItem);
                    }
                }

                if (IsData)
                {
                    // In data mode an attribute match also needs ItemMatter equal to 1. An item
                    // that matches several requested positions is added once for each.
                    foreach (DrawPosition location in Location)
                    {
                        if (item.ItemLocation == location)
                        {
                            list.Add(item);
                        }
                        else if (item.GetAttribute(ItemAttribute.Location).Contains(location.ToString(), StringComparison.OrdinalIgnoreCase)
                            && item.ItemMatter == 1)
                        {
                            list.Add(item);
                        }
                    }
                }
                else
                {
                    foreach (DrawPosition location in Location)
                    {
                        if (item.ItemLocation == location)
                        {
                            list.Add(item);
                        }
                        else if (item.GetAttribute(ItemAttribute.Location).Contains(location.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
        }
        return list;
    }
    public override ObjectItem GetByName(string Name)
    {
        return this[Name];
    }
    public override IEnumerator<ObjectItem> GetEnumerator()
    {
        if (Items != null && Items.Count > 0)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<ObjectItem>().GetEnumerator();
    }
    /// <summary>
    /// The list stores a copy of advObjectItem, but the argument itself is returned, so changes
    /// made through the return value do not reach the stored item.
    /// </summary>
    public override ObjectItem Insert(int v, ObjectItem advObjectItem)
    {
        if (Items == null)
            Items = new DisposableList<AdvObjectOptionItem>();
        Items.Insert(v, new AdvObjectOptionItem(advObjectItem));
        return advObjectItem;
    }
    /// <summary>
    /// Clears the _CalculateWidth attribute on top-level items only; children keep theirs.
    /// </summary>
    public override void Reset()
    {
        if (Items != null)
        {
            foreach (var item in Items)
            {
                if (item.CheckAttribute(ItemAttribute._CalculateWidth))
                    item.RemoveAttribute(ItemAttribute._CalculateWidth);
            }
        }
    }
    #endregion

    /// <summary>
    /// Recursive depth-first search by Id through each item's child Items, returning the first
    /// match or null; titles and footers are not visited.
    /// </summary>
    public AdvObjectOptionItem lookupId(AdvObjectOptionItems ObjectItems, int Id)
    {
        if (ObjectItems != null && ObjectItems.Count > 0)
        {
            foreach (AdvObjectOptionItem item in ObjectItems)
            {
                if (item.Id == Id)
                    return item;
                if (item.GetItems() != null && item.GetItems().Count > 0)
                {
                    var _sub = this.lookupId(item.Items, Id);
                    if (_sub != null)
                        return _sub;

                    continue;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Looks at top-level items first. Then, for each item, it searches its children, then its
    /// title items, then its footer items, and returns the first hit.
    /// </summary>
    public ObjectItem GetById(int Id)
    {
        ObjectItem _item = Items.Find(x => x != null && x.Id == Id);
        if (_item != null)
            return Items.Find(x => x != null && x.Id == Id);

        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                if (item.Items != null && item.Items.Count > 0)
                {
                    _item = lookupId(item.Items, Id);
                    if (_item != null)
                        return _item;
                }
                if (item.Title != null && item.Title.Items != null && item.Title.Items.Count > 0)
                {
                    _item = lookup(item.Title.Items, Id);
                    if (_item != null)
                        return _item;
                }
                if (item.Footer != null && item.Footer.Items != null && item.Footer.Items.Count > 0)
                {
                    _item = lookup(item.Footer.Items, Id);
                    if (_item != null)
                        return _item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the tree in place. An item with a non-zero ParentId whose parent GetById can find is
    /// attached to that parent's title, footer or child list according to ItemLocation, then
    /// removed from this list. Other items stay at the top.
    /// </summary>
    internal AdvObjectOptionItems ToTree()
    {
        int i = 0;
        int _checkLimit = 0;
        // _checkLimit caps the passes at Application.MaxDataCount, so the loop ends even if items
        // keep being moved.
        while (i < Count && _checkLimit++ < Application.MaxDataCount)
        {
            if (this[i].ParentId != 0)
            {
                var _item = this[i];
                // GetById searches the whole current tree, so a parent that was already moved
                // under another item is still found.
                var _parent = (AdvObjectOptionItem)GetById(_item.ParentId);
                if (_parent != null)
                {
                    switch (_item.ItemLocation)
                    {
                        case DrawPosition.Title:
                            if (_parent.Title.Items == null)
                                _parent.Title.Items = new AdvObjectItems();
                            _parent.Title.Items.Add(_item).Parent = _parent;
                            break;
                        case DrawPosition.Footer:
                            if (_parent.Footer.Items == null)
                                _parent.Footer.Items = new AdvObjectItems();
                            _parent.Footer.Items.Add(_item).Parent = _parent;
                            break;
                        default:
                            if (_parent.Items == null)
                                _parent.Items = new AdvObjectOptionItems();
                            _parent.Items.Add(_item).Parent = _parent;
                            break;
                    }

                    // i is not advanced here because the next item shifts into slot i. Given [A id
                    // 1 parent 0, B id 2 parent 1]: A is skipped (i becomes 1), B goes into
                    // A.Items and is removed, Count drops to 1, and the loop ends.
                    this.Remove(_item);
                }
                else
                    i++;
            }
            else
                i++;
        }

        // Top-level items get a null Parent, and Parent links are reset down through child Items.
        this.SetParent(null);
        return this;
    }

    /// <summary>
    /// Sets Parent on each item and recurses so each child points at its owner; title and footer
    /// lists are not visited. Always returns true.
    /// </summary>
    public bool SetParent(AdvObjectOptionItem Parent)
    {
        if (Items != null)
        {
            foreach (AdvObjectOptionItem item in Items)
            {
                item.Parent = Parent;
                if (item.Items != null)
                    item.Items.SetParent(item);
            }
        }
        return true;
    }

    public void Remove(AdvObjectOptionItem Base)
    {
        if (Base != null)
        {
            Items.Remove(Base);
        }
    }

    #region Check Wrap
    public override bool CheckAttribute(ItemAttribute Attribute)
    {
        if (Items != null)
        {
            foreach (var item in Items)
            {
                if (item.CheckAttribute(Attribute))
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Joins the attribute values of all top-level items that have it, with no separator: values
    /// "a" and "b" give "ab". Returns an empty string when the list is null.
    /// </summary>
    public override string GetAttribute(ItemAttribute Attribute)
    {
        if (Items != null)
        {
            StringBuilder _Builder = new StringBuilder();
            foreach (var item in Items)
            {
                if (item.CheckAttribute(Attribute))
                    _Builder.Append(item.GetAttribute(Attribute));
            }
            return _Builder.ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Same joining, but each value is resolved per item with the user, run option, data row and
    /// detail.
    /// </summary>
    public override string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Items != null)
        {
            StringBuilder _Builder = new StringBuilder();
            foreach (var item in Items)
            {
                if (item.CheckAttribute(Attribute))
                    _Builder.Append(item.GetAttribute(User, RunOption, Attribute, DataRow, BaseDetail));
            }
            return _Builder.ToString();
        }
        return string.Empty;
    }
    #endregion
}
