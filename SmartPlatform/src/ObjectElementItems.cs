/*
 * Ordered collection of ObjectElementItem objects that can nest: each item may hold its own
 * ObjectElementItems, plus title and footer item sets. Lookups go by dotted name path, element id,
 * item id and draw location, and filtered results come back as new collections. Each Add and
 * Insert overload stores a newly constructed ObjectElementItem, while Except and Where put the
 * existing item objects into the result. ToTree turns a flat list linked by ParentId into this
 * nested form and then sets each item's Parent through SetParent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ObjectElementItems : ObjectItems
{
    /// <summary>
    /// The name is lowercased first, so it must not be null. A dotted name is split at the first
    /// dot: "group.field" finds "group" here and then asks that item's items for "field", which may
    /// itself be dotted. A plain name is searched item by item, looking through each item's child
    /// items before comparing the item's own name ignoring case, so a match nested under an earlier
    /// item wins over a later top-level item with that name; null means no match.
    /// </summary>
    public override ObjectItem this[string Name]
    {
        get
        {
            Name = Name.ToLower();
            if (Name.Contains('.'))
            {
                ObjectItem jsonItem = this[Name.Substring(0, Name.IndexOf('.'))];
                if (jsonItem != null && jsonItem.GetItems() != null && jsonItem.GetItems().Count > 0)
                {
                    return jsonItem.GetItems()[Name.Substring(Name.IndexOf('.') + 1)];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (Items != null && Items.Count > 0)
                {
                    foreach (ObjectElementItem item in Items)
                    {
                        if (item.GetItems() != null && item.GetItems().Count > 0)
                        {
                            ObjectItem jsonItem = item.Items[Name];
                            if (jsonItem != null)
                            {
                                return jsonItem;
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
    }
    /// <summary>
    /// Returns null for an index outside 0..Count-1 instead of throwing.
    /// </summary>
    public ObjectElementItem this[int Index]
    {
        get
        {
            if (Index >= 0 && Index < Items.Count)
            {
                return Items[Index];
            }
            else
            {
                return null;
            }
        }
    }
    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }
    /// <summary>
    /// Backing list of the collection; Except and Where reach into the result's list directly, so
    /// their items are added without the copy that Add makes.
    /// </summary>
    private DisposableList<ObjectElementItem> Items = new DisposableList<ObjectElementItem>();
    public ObjectElementItems() : base()
    {
    }
    /// <summary>
    /// Deep copy: each item is rebuilt with new ObjectElementItem(item). Base must not be null
    /// here, unlike the ObjectItems overload below, which skips a null Base.
    /// </summary>
    public ObjectElementItems(ObjectElementItems Base) : this()
    {
        foreach (ObjectElementItem item in Base)
        {
            Items.Add(new ObjectElementItem(item));
        }
    }
    public ObjectElementItems(ObjectItems Base) : this()
    {
        if (Base != null)
        {
            foreach (ObjectItem item in Base)
            {
                
                Items.Add(new ObjectElementItem(item));
            }
        }
    }
    /// <summary>
    /// Builds one item per JSON entry that has child items; entries whose Items is null are
    /// skipped, and a null or empty Base gives an empty collection.
    /// </summary>
    public ObjectElementItems(AdvUser User, RunOption RunOption, JsonList Base) : this()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (JsonItem item in Base)
            {
                if (item.Items != null)
                {
                    Items.Add(new ObjectElementItem(User, RunOption, item.Items));
                }
            }
        }
    }
    /// <summary>
    /// Stores a new ObjectElementItem made from Base and returns that new object, not Base; a null
    /// Base adds nothing and returns null.
    /// </summary>
    public override ObjectItem Add(ObjectItem Base)
    {
        if (Base != null)
        {
            ObjectElementItem item = new ObjectElementItem(Base);
            Items.Add(item);
            return item;
        }
        else
        {
            return null;
        }
    }
    public override ObjectItem Add(string Name, ComponentType ComponentType)
    {
        ObjectElementItem item = new ObjectElementItem(Name, ComponentType);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, ComponentType ComponentType, Enum Type)
    {
        ObjectElementItem item = new ObjectElementItem(Name, ComponentType, Type);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, SystemElementType ElementType)
    {
        ObjectElementItem item = new ObjectElementItem(Name, ElementType);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, SystemElementType ElementType, Enum Type)
    {
        ObjectElementItem item = new ObjectElementItem(Name, ElementType, Type);
        Items.Add(item);
        return item;
    }
    public override ObjectItem Add(string Name, LayoutElementType ElementType)
    {
        ObjectElementItem item = new ObjectElementItem(Name, ElementType);
        Items.Add(item);
        return item;
    }
    /// <summary>
    /// Keeps items whose ElementId is not found in Elements by Array.IndexOf, and Where below keeps
    /// the opposite set. Null entries are dropped, and the kept objects are shared with this
    /// collection.
    /// </summary>
    public override ObjectItems Except(Array Elements)
    {
        ObjectElementItems NewLayoutElements = new ObjectElementItems();
        foreach (ObjectElementItem item in Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) == -1))
        {
            NewLayoutElements.Items.Add(item);
        }
        return NewLayoutElements;
    }
    /// <summary>
    /// Returns the first top-level item with that ElementId, or null; nested items are not
    /// searched.
    /// </summary>
    public override ObjectItem GetByElementId(int ElementId)
    {
        return Items.Find(x => x != null && x.ElementId == ElementId);
    }
    public override ObjectItem GetByIndex(int Index)
    {
        if (Index >= 0 && Index < Items.Count)
        {
            return Items[Index];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// With Deep, matches from an item's child items are collected before the item itself is
    /// tested. An item matches a position when its ItemLocation equals it or when its Location
    /// attribute contains the position's name, ignoring case; with IsData the attribute match also
    /// needs ItemMatter equal to InputMatter.Data. Matches go through Add, so the result holds
    /// copies, and an item matching two entries of Location is added twice.
    /// </summary>
    public override ObjectItems GetByLocation(DrawPosition[] Location, bool Deep, bool IsData)
    {
        ObjectElementItems NewItems = new ObjectElementItems();
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectElementItem Item in Items)
            {
                if (Deep && Item.Items != null && Item.Items.Count > 0)
                {
                    ObjectItems DetailItems = Item.Items.GetByLocation(Location, Deep, IsData);
                    if (DetailItems != null && DetailItems.Count > 0)
                    {
                        foreach (AdvObjectItem DetailItem in DetailItems)
                        {
                            NewItems.Add(DetailItem);
                        }
                    }
                }
                if (IsData)
                {
                    foreach (DrawPosition position in Location)
                    {
                        if (Item.ItemLocation == position)
                        {
                            NewItems.Add(Item);
                        }
                        else if (Item.GetAttribute(ItemAttribute.Location).Contains(position.ToString(), StringComparison.OrdinalIgnoreCase) && Item.ItemMatter == (int)InputMatter.Data)
                        {
                            NewItems.Add(Item);
                        }
                    }
                }
                else
                {
                    foreach (DrawPosition position in Location)
                    {
                        if (Item.ItemLocation == position)
                        {
                            NewItems.Add(Item);
                        }
                        else if (Item.GetAttribute(ItemAttribute.Location).Contains(position.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            NewItems.Add(Item);
                        }
                    }
                }
            }
        }
        return NewItems;
    }
    public override ObjectItem GetByName(string Name)
    {
        return this[Name];
    }
    public override IEnumerator<ObjectItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<ObjectItem>().GetEnumerator();
        }
    }
    public override ObjectItem Insert(int v, ObjectItem advObjectItem)
    {
        ObjectElementItem item = new ObjectElementItem(advObjectItem);
        Items.Insert(v, item);
        return item;
    }
    /// <summary>
    /// Clears the _CalculateWidth attribute from the top-level items only; child items keep theirs.
    /// </summary>
    public override void Reset()
    {
        foreach (ObjectItem Item in Items)
        {
            if (Item.CheckAttribute(ItemAttribute._CalculateWidth))
            {
                Item.RemoveAttribute(ItemAttribute._CalculateWidth);
            }
        }
    }

    public override ObjectItems Where(Array Elements)
    {
        ObjectElementItems NewLayoutElements = new ObjectElementItems();
        foreach (ObjectElementItem item in Items.FindAll(x => x != null && Array.IndexOf(Elements, x.ElementId) != -1))
        {
            NewLayoutElements.Items.Add(item);
        }
        return NewLayoutElements;
    }
    /// <summary>
    /// Depth-first search by Id: an item is returned when it matches, otherwise its child items are
    /// searched before the next sibling is tried.
    /// </summary>
    public ObjectElementItem lookupId(ObjectElementItems ObjectItems, int Id)
    {
        if (ObjectItems != null && ObjectItems.Count > 0)
        {
            foreach (ObjectElementItem Item in ObjectItems)
            {
                if (Item.Id == Id)
                {
                    return Item;
                }
                else if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    ObjectElementItem NewItem = lookupId(Item.Items, Id);
                    if (NewItem != null)
                    {
                        return NewItem;
                    }
                }
                else if (Item.Id == Id)
                {
                    return Item;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Checks top-level items first; if none has the Id, each element's child items, then its title
    /// items, then its footer items are searched in turn, and the first hit or null is returned.
    /// </summary>
    public ObjectItem GetById(int Id)
    {
        ObjectItem Item = Items.Find(x => x != null && x.Id == Id);
        if (Item != null)
        {
            return Items.Find(x => x != null && x.Id == Id);
        }
        else
        {
            if (Items != null && Items.Count > 0)
            {

                foreach (ObjectElementItem Element in Items)
                {
                    if (Element.Items != null && Element.Items.Count > 0)
                    {
                        Item = lookupId(Element.Items, Id);
                        if (Item != null)
                        {
                            return Item;
                        }
                    }
                    if(Element.Title != null && Element.Title.Items != null && Element.Title.Items.Count > 0)
                    {
                        Item = lookup(Element.Title.Items, Id);
                        if (Item != null)
                        {
                            return Item;
                        }
                    }
                    if(Element.Footer != null && Element.Footer.Items != null && Element.Footer.Items.Count > 0)
                    {
                        Item = lookup(Element.Footer.Items, Id);
                        if (Item != null)
                        {
                            return Item;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Converts a flat list into a tree. Each item with a nonzero ParentId whose parent GetById can
    /// find is added under that parent's Title, Footer or Items according to ItemLocation, then
    /// removed from this list; i is not advanced after a removal, because the next item slides into
    /// slot i. Items whose parent is missing stay at the top, and Db caps the loop at
    /// Application.MaxDataCount passes. Example: [A(Id 1, ParentId 0), B(Id 2, ParentId 1)] keeps A
    /// at index 0, moves B into A.Items and ends with one top-level item.
    /// </summary>
    internal ObjectElementItems ToTree()
    {
        Int32 i = 0,Db =0;
        while (i < this.Count && Db++ < Application.MaxDataCount)
        {
            if (this[i].ParentId != 0)
            {
                ObjectElementItem Item = this[i];
                ObjectElementItem Parent = (ObjectElementItem) GetById(Item.ParentId);
                if (Parent != null)
                {
                    switch (Item.ItemLocation)
                    {
                        case DrawPosition.Title:
                            if (Parent.Title.Items == null)
                            {
                                Parent.Title.Items = new AdvObjectItems();
                            }
                            Parent.Title.Items.Add(Item).Parent = Parent;
                            break;
                        case DrawPosition.Footer:
                            if (Parent.Footer.Items == null)
                            {
                                Parent.Footer.Items = new AdvObjectItems();
                            }
                            Parent.Footer.Items.Add(Item).Parent = Parent;
                            break;
                        default:
                            if (Parent.Items == null)
                            {
                                Parent.Items = new ObjectElementItems();
                            }
                            // ObjectElementItems.Add stores a copy of Item and returns it, so
                            // Parent is set on that copy rather than on Item.
                            Parent.Items.Add(Item).Parent = Parent;
                            break;
                    }
                    
                    this.Remove(Item);
                }
                else
                {
                    i++;
                }
            }
            else
            {
                i++;
            }
        }
        // Top-level items get a null Parent, and every nested item gets the item that holds it.
        SetParent(null);
        return this;
    }

    /// <summary>
    /// Recurses through child items so each one points at the item whose Items holds it; always
    /// returns true.
    /// </summary>
    public bool SetParent(ObjectElementItem Parent)
    {
        if (Items != null)
        {
            foreach (ObjectElementItem Item in Items)
            {
                Item.Parent = Parent;
                if (Item.Items != null)
                {
                    Item.Items.SetParent(Item);
                }
            }
        }
        return true;
    }

    public void Remove(ObjectElementItem Base)
    {
        if(Base!= null)
        {
            this.Items.Remove(Base);
        }
    }

    /// <summary>
    /// True when any top-level item has the attribute; child items are not checked.
    /// </summary>
    public override bool CheckAttribute(ItemAttribute Attribute)
    {
        if (Items != null)
        {
            foreach (ObjectElementItem Item in Items)
            {
                if (Item.CheckAttribute(Attribute))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Concatenates, with no separator, the attribute values of the top-level items that have the
    /// attribute, and gives an empty string when none do.
    /// </summary>
    public override string GetAttribute(ItemAttribute Attribute)
    {

        if (Items != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ObjectItem Item in Items)
            {
                if (Item.CheckAttribute(Attribute))
                {
                    sb.Append(Item.GetAttribute(Attribute));
                }
            }
            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Same concatenation as above, but each value is produced with the user, run option, data row
    /// and detail JSON passed through.
    /// </summary>
    public override string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Items != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ObjectItem Item in Items)
            {
                if (Item.CheckAttribute(Attribute))
                {
                    sb.Append(Item.GetAttribute(User, RunOption, Attribute, DataRow, BaseDetail));
                }
            }
            return sb.ToString();
        }
        return string.Empty;
    }
}
