/*
 * Represents one option item in a tree. Each item may own child items and named events. These are
 * deep-copied when the item is built from another item, and created on first use by the AddItem
 * and AddEvent members. The JSON constructor fills plain fields through Load. It then maps the
 * optional Item* keys onto the title, footer, value, action, note, hint, image, style and class
 * parts, and recursively builds nested title, footer and child items and events. Parent codes are
 * turned into a ParentId here; no Parent reference is assigned in this class.
 */
using System;

public class AdvObjectOptionItem : ObjectItem
{
    #region ADV Properties
    /// <summary>
    /// Alias for the inherited Id, so setting either one changes both.
    /// </summary>
    public int ObjectOptionItemId { get { return Id; } set { Id = value; } }
    public int ObjectOptionId { get; set; }
    public int ObjectId { get; set; }
    #endregion

    #region Overrides Properties
    /// <summary>
    /// The JSON constructor builds this from the "Events" array; it stays null until an event is
    /// added or loaded.
    /// </summary>
    [LoadIgnore]
    public AdvObjectOptionEvents Events { get; set; }
    /// <summary>
    /// Null until a child is added; the JSON constructor builds it from the "Items" array and skips
    /// entries that have no fields.
    /// </summary>
    [LoadIgnore]
    public AdvObjectOptionItems Items { get; set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Deep copy: scalar fields come from CopyItem, and both collections are rebuilt so every child
    /// item and event is a new object, recursively through the copy constructors.
    /// </summary>
    public AdvObjectOptionItem(AdvObjectOptionItem Base) : base()
    {
        if (Base != null)
        {
            this.CopyItem(Base);

            if (Base.Items != null)
            {
                this.Items = new AdvObjectOptionItems(Base.Items);
            }
            if (Base.Events != null)
            {
                this.Events = new AdvObjectOptionEvents(Base.Events);
            }
        }
    }
    /// <summary>
    /// Accepts any ObjectItem and reaches its children through GetItems and GetEvents, so items of
    /// other ObjectItem types are converted into option items on copy.
    /// </summary>
    public AdvObjectOptionItem(ObjectItem Base) : base()
    {
        if (Base != null)
        {
            this.CopyItem(Base);

            if (Base.GetItems() != null)
            {
                this.Items = new AdvObjectOptionItems(Base.GetItems());
            }
            if (Base.GetEvents() != null)
            {
                this.Events = new AdvObjectOptionEvents(Base.GetEvents());
            }
        }
    }
    public AdvObjectOptionItem(AdvUser User, RunOption RunOption, JsonList Base) : base()
    {
        if (Base != null)
        {
            this.Load(Base);

            if (Base["ParentCode"] != null)
            {
                // A code that resolves to 0 counts as not found, which leaves ParentId as Load set
                // it.
                int _ParentId = ObjectOptionItemHandler.GetByCode(User, RunOption, Base["ParentCode"].ToString(), out var _);
                if (_ParentId != 0)
                    this.ParentId = _ParentId;
            }
            // Only a numeric ItemType is taken; text such as "abc" fails TryParse and ElementId
            // stays unchanged.
            if (Base["ItemType"] != null && int.TryParse(Base["ItemType"].ToString(), out int _value))
            {
                this.ElementId = _value;
            }
            if (Base["FieldType"] != null)
            {
                this.FieldType = Code.StrToFieldType(Base["FieldType"].ToString());
            }
            if (Base["ItemOption"] != null)
            {
                this.Attributes = Code.ParserAttribute(Base["ItemOption"].ToString());
            }
            if (Base["ItemTitle"] != null)
            {
                this.Title = new AdvObjectPart(Base["ItemTitle"].ToString());
                // ItemTitles is read only when ItemTitle exists. Each entry with at least one
                // field becomes a recursively built option item, and null or empty entries are
                // skipped.
                if (Base["ItemTitles"] != null && Base["ItemTitles"].Items != null)
                {
                    this.Title.Items = new AdvObjectItems();
                    foreach (JsonItem _Item in Base["ItemTitles"].Items)
                    {
                        if (_Item != null && _Item.Items != null && _Item.Items.Count > 0)
                        {
                            this.Title.Items.Add(new AdvObjectOptionItem(User, RunOption, _Item.Items));
                        }
                    }
                }
            }
            if (Base["ItemFooter"] != null)
            {
                this.Footer = new AdvObjectPart(Base["ItemFooter"].ToString());
                // Same rule as the title: nested footer items are read only with ItemFooter
                // present, and only from non-empty entries.
                if (Base["ItemFooters"] != null && Base["ItemFooters"].Items != null)
                {
                    this.Footer.Items = new AdvObjectItems();
                    foreach (JsonItem _Item in Base["ItemFooters"].Items)
                    {
                        if (_Item != null && _Item.Items != null && _Item.Items.Count > 0)
                        {
                            this.Footer.Items.Add(new AdvObjectOptionItem(User, RunOption, _Item.Items));
                        }
                    }
                }
            }
            if (Base["ItemValue"] != null)
            {
                this.Value = new ActionResult(Base["ItemValue"].ToString());
            }
            if (Base["ItemAction"] != null)
            {
                this.Action = new ActionResult(Base["ItemAction"].ToString());
            }
            if (Base["ItemNote"] != null)
            {
                this.Note = new AdvObjectPart(Base["ItemNote"].ToString());
            }
            if (Base["ItemHint"] != null)
            {
                this.Hint = Code.ParserHint(User, RunOption, Base["ItemHint"].ToString());
            }
            if (Base["ItemImage"] != null)
            {
                this.Image = new AdvObjectImage(Code.Trim(Base["ItemImage"].ToString()));
            }
            if (Base["ItemStyle"] != null)
            {
                this.Style = new HtmlStyle(Base["ItemStyle"].ToString());
            }
            if (Base["ItemClass"] != null)
            {
                this.Class = new HtmlClass(Base["ItemClass"].ToString());
            }
            if (Base["ItemUltra"] != null)
            {
                this.Ultra = new HtmlUltra(Code.Trim(Base["ItemUltra"].ToString()));
            }

            // An Ultra attribute is moved into the Ultra style text, joined with a semicolon when
            // needed. If the current text is "a:1" and the attribute is "b:2", the result is
            // "a:1;b:2"; with no ItemUltra it is just "b:2". The attribute is then removed, so the
            // value lives only in Ultra.
            if (this.CheckAttribute(ItemAttribute.Ultra))
            {
                if (this.Ultra == null)
                    this.Ultra = new HtmlUltra();
                if (!this.Ultra.IsNullOrEmpty() && !this.Ultra.ToString().EndsWith(";"))
                    this.Ultra.BaseUltra += ";";
                this.Ultra.BaseUltra += this.GetAttribute(ItemAttribute.Ultra);
                this.RemoveAttribute("Ultra");
            }

            if (Base["Items"] != null)
            {
                if (Base["Items"].Items != null)
                {
                    this.Items = new AdvObjectOptionItems();
                    foreach (JsonItem _Item in Base["Items"].Items)
                    {
                        if (_Item != null && _Item.Items != null && _Item.Items.Count > 0)
                            this.Items.Add(new AdvObjectOptionItem(User, RunOption, _Item.Items));
                    }
                }
            }
            // Events are added through Add(AdvObjectOptionEvent), so when two entries share a
            // name, ignoring case, the first one wins.
            if (Base["Events"] != null)
            {
                if (Base["Events"].Items != null)
                {
                    this.Events = new AdvObjectOptionEvents();
                    foreach (JsonItem _Item in Base["Events"].Items)
                    {
                        if (_Item != null && _Item.Items != null && _Item.Items.Count > 0)
                            this.Events.Add(new AdvObjectOptionEvent(User, RunOption, _Item.Items));
                    }
                }
            }
        }
    }

    /// <summary>
    /// These constructors store the enum's numeric value as ElementId; the overloads that take a
    /// Type also record Type.ToString() as the Type attribute.
    /// </summary>
    public AdvObjectOptionItem(string Name, ComponentType componentType)
    {
        this.ItemName = Name;
        this.ElementId = (int)componentType;
    }
    public AdvObjectOptionItem(string Name, OrganismType OrganismType)
    {
        this.ItemName = Name;
        this.ElementId = (int)OrganismType;
    }
    public AdvObjectOptionItem(string Name, SystemElementType SystemElementType)
    {
        this.ItemName = Name;
        this.ElementId = (int)SystemElementType;
    }
    public AdvObjectOptionItem(string Name, SystemElementType SystemElementType, object Type)
    {
        this.ItemName = Name;
        this.ElementId = (int)SystemElementType;
        AddAttribute(ItemAttribute.Type, Type.ToString());
    }
    public AdvObjectOptionItem(string Name, LayoutElementType LayoutElementType)
    {
        this.ItemName = Name;
        this.ElementId = (int)LayoutElementType;
    }
    public AdvObjectOptionItem(string Name, ComponentType componentType, object Type)
    {
        this.ItemName = Name;
        this.ElementId = (int)componentType;
        AddAttribute(ItemAttribute.Type, Type.ToString());
    }

    #endregion

    #region Overrides
    /// <summary>
    /// Like AddEvent, this creates the list when Items does not exist yet.
    /// </summary>
    public override ObjectItem AddItem(string ItemName, ComponentType ComponentType)
    {
        // Creates the child list on first use and returns the new child so the caller can
        // configure it.
        AdvObjectOptionItem _Add = new AdvObjectOptionItem(ItemName, ComponentType);
        if (Items == null)
            Items = new AdvObjectOptionItems();
        Items.Add(_Add);
        return _Add;
    }
    /// <summary>
    /// ElementStr ends up as the new child's Type attribute through the three-argument constructor.
    /// </summary>
    public override ObjectItem AddItem(string ItemName, ComponentType ComponentType, Enum ElementStr)
    {
        AdvObjectOptionItem _Add = new AdvObjectOptionItem(ItemName, ComponentType, ElementStr);
        if (Items == null)
            Items = new AdvObjectOptionItems();
        Items.Add(_Add);
        return _Add;
    }
    /// <summary>
    /// Uses Events.Add, so an existing event with the same name keeps its old value.
    /// </summary>
    public override void AddEvent(string EventName, string Value)
    {
        if (Events == null)
            Events = new AdvObjectOptionEvents();
        Events.Add(EventName, Value);
    }
    /// <summary>
    /// Unlike AddEvent, this overwrites: the old event under the enum's name is dropped and a new
    /// script event is returned.
    /// </summary>
    public override AdvObjectEvent AddReplaceEvent(ItemEvent Event, string Value)
    {
        if (Events == null)
            Events = new AdvObjectOptionEvents();
        return Events.AddReplace(Event.ToString(), Value);
    }
    public override AdvObjectEvent AddReplaceEvent(AdvObjectEvent Event)
    {
        if (Events == null)
            Events = new AdvObjectOptionEvents();
        AdvObjectOptionEvent _AddReplace = new AdvObjectOptionEvent(Event);
        Events.Add(_AddReplace);
        return _AddReplace;
    }
    /// <summary>
    /// True only for an event with a non-null value that, when it is a string, holds more than
    /// whitespace. A value of " " gives false, while any non-string value gives true.
    /// </summary>
    public override bool CheckEvent(ObjectEvent EventName)
    {
        if (Events != null)
        {
            AdvObjectEvent _Event = Events[EventName.ToString()];
            return _Event != null && _Event.EventValue != null && (!(_Event.EventValue is string) || !string.IsNullOrWhiteSpace(_Event.EventValue.ToString()));
        }
        return false;
    }
    /// <summary>
    /// Same test as above, keyed by the ItemEvent name.
    /// </summary>
    public override bool CheckEvent(ItemEvent EventName)
    {
        if (Events != null && Events.ContainsKey(EventName.ToString()))
        {
            AdvObjectEvent _Event = Events[EventName.ToString()];
            return _Event != null && _Event.EventValue != null && (!(_Event.EventValue is string) || !string.IsNullOrWhiteSpace(_Event.EventValue.ToString()));
        }
        return false;
    }
    /// <summary>
    /// Returns null when there are no events or none with this name.
    /// </summary>
    public override AdvObjectEvent GetEvent(ItemEvent EventName)
    {
        if (Events != null && Events.ContainsKey(EventName.ToString()))
        {
            return Events[EventName.ToString()];
        }
        return null;
    }
    public override AdvObjectEvents GetEvents()
    {
        return this.Events;
    }
    public override ObjectItems GetItems()
    {
        return this.Items;
    }
    /// <summary>
    /// Replaces the event collection with copies of Base's events; a null Base leaves an empty
    /// collection. Always returns true.
    /// </summary>
    public override bool SetEvents(AdvObjectEvents Base)
    {
        this.Events = new AdvObjectOptionEvents(Base);
        return true;
    }
    /// <summary>
    /// Likewise rebuilds Items as deep copies; a null Base gives an empty list. Always returns
    /// true.
    /// </summary>
    public override bool SetItems(ObjectItems Base)
    {
        this.Items = new AdvObjectOptionItems(Base);
        return true;
    }
    #endregion
}
