/*
 * Models element items as a tree in which each ObjectElementItem carries child items, named
 * events, and parts such as title, footer and note. An item can be built from a JSON list, from
 * another item, or from a name and an element type. The JSON constructor reads a fixed set of keys
 * after the generic Load. It recurses into title, footer, child and event entries, and resolves
 * parent and rule codes through handlers. Events live in ObjectElementEvents, keyed by name
 * without regard to case, where Add keeps an existing entry and AddReplace overwrites it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PlatformSmart
{
    #region ObjectElementEvent
    public class ObjectElementEvent : AdvObjectEvent
    {
        public int ObjectElementEventId { get; set; }
        public int ObjectElementItemId { get; set; } 
        public int ObjectElementId { get; set; } 

        /// <summary>
        /// Load fills the declared fields from the JSON list first, and a RuleCode entry is then
        /// resolved to EventRule through ObjectRuleHandler. A null list leaves every field at its
        /// default.
        /// </summary>
        public ObjectElementEvent(AdvUser User, RunOption RunOption, JsonList Base) 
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
        public ObjectElementEvent(string Name, string Value, ObjectOptionType EventType, ObjectOptionStructure EventStructure) 
        {
            this.EventName = Name;
            this.EventValue = Value;
            this.EventType = EventType;
            this.EventStructure = EventStructure;
        }
        /// <summary>
        /// Copies the base fields and takes Base.UltraItems as it is, without building a new
        /// collection. A null Base gives an empty event.
        /// </summary>
        public ObjectElementEvent(AdvObjectEvent Base) 
        {
            if (Base != null)
            {
                this.Copy(Base);
                if (Base.UltraItems != null)
                {
                    this.UltraItems = Base.UltraItems;
                }
            }
        }
        public ObjectElementEvent(ObjectElementEvent Base) 
        {
            if (Base != null)
            {
                this.Copy(Base);
                if (Base.UltraItems != null)
                {
                    this.UltraItems = Base.UltraItems;
                }
            }
        }
    }
    #endregion

    #region ObjectElementEvents
    public class ObjectElementEvents : AdvObjectEvents
    {
        /// <summary>
        /// Keys compare ordinal and ignore case, so "OnClick" and "onclick" name the same event.
        /// </summary>
        private DisposableDictionary<string, ObjectElementEvent> Items = new DisposableDictionary<string, ObjectElementEvent>(StringComparer.OrdinalIgnoreCase);
        
        public ObjectElementEvents()
        {
        }

        /// <summary>
        /// Each source event is wrapped in a new ObjectElementEvent, so the two collections hold
        /// different event objects. Base must not be null here, unlike in the AdvObjectEvents
        /// overload.
        /// </summary>
        public ObjectElementEvents(ObjectElementEvents Base)
        {
            foreach (AdvObjectEvent Item in Base)
            {
                Items.Add(Item.EventName, new ObjectElementEvent(Item));
            }
        }

        public ObjectElementEvents(AdvObjectEvents Base)
        {
            if (Base != null)
            {
                foreach (AdvObjectEvent Item in Base)
                {
                    Items.Add(Item.EventName, new ObjectElementEvent(Item));
                }
            }
        }
        /// <summary>
        /// Returns null, not an exception, when no event has that name.
        /// </summary>
        public override ObjectElementEvent this[string EventName]
        {
            get
            {
                if (Items.ContainsKey(EventName))
                {
                    return Items[EventName];
                }
                return null;
            }
        }

        public override int Count
        {
            get { return Items.Count; }
        }
        public override bool ContainsKey(string EventName)
        {
            return Items != null && Items.ContainsKey(EventName);
        }

        /// <summary>
        /// Yields nothing once Items is null.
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
        /// An existing event is returned unchanged and Value is ignored. For example, Add("click",
        /// "a") then Add("CLICK", "b") returns the first event, which still holds "a". New events
        /// are created as script events.
        /// </summary>
        public ObjectElementEvent Add(string EventName, string Value)
        {
            if (Items.ContainsKey(EventName) == false)
            {
                ObjectElementEvent Item = new ObjectElementEvent(EventName, Value, ObjectOptionType.Event, ObjectOptionStructure.Script);
                Items.Add(EventName, Item);
                return Item;
            }
            else
            {
                return Items[EventName];
            }
        }
        /// <summary>
        /// Base is stored only when it has a name and no event of that name exists. Otherwise the
        /// already stored event is returned, and that is not Base, so callers should use the return
        /// value.
        /// </summary>
        public ObjectElementEvent Add(ObjectElementEvent Base)
        {
            if (string.IsNullOrEmpty(Base.EventName) == false && Items.ContainsKey(Base.EventName) == false)
            {
                Items.Add(Base.EventName, Base);
                return Base;
            }
            return Items[Base.EventName];
        }
        /// <summary>
        /// Removes any event of the same name first, so the new value always wins, unlike Add.
        /// </summary>
        internal ObjectElementEvent AddReplace(string EventName, string Value)
        {
            if (Items.ContainsKey(EventName))
            {
                Items.Remove(EventName);
            }
            ObjectElementEvent Item = new ObjectElementEvent(EventName, Value, ObjectOptionType.Event, ObjectOptionStructure.Script);
            Items.Add(EventName, Item);
            return Item;
        }

        /// <summary>
        /// Stores Base itself, not a copy, in place of any event with the same name.
        /// </summary>
        internal ObjectElementEvent AddReplace(ObjectElementEvent Base)
        {
            if (Items.ContainsKey(Base.EventName))
            {
                Items.Remove(Base.EventName);
            }
            Items.Add(Base.EventName, Base);
            return Base;
        }
    }
    #endregion

    #region ObjectElementItem
    public class ObjectElementItem : ObjectItem
    {
        /// <summary>
        /// Alias for the inherited Id.
        /// </summary>
        public int ObjectElementItemId
        {
            get { return Id; }
            set { Id = value; }
        }
        public int ObjectElementId { get; set; }

        /// <summary>
        /// LoadIgnore keeps the generic Load from touching Events and Items; the JSON constructor
        /// fills both by hand from the Events and Items keys. Items is also left out of
        /// System.Text.Json serialization.
        /// </summary>
        [LoadIgnoreAttribute]
        public ObjectElementEvents Events { get; set; }

        [LoadIgnoreAttribute]
        [JsonIgnoreAttribute]
        public ObjectElementItems Items {  get; set; }

        #region Constructor
        /// <summary>
        /// Copies the base fields, then gives this item new child and event collections built from
        /// the source's. Each stays null when the source has none.
        /// </summary>
        public ObjectElementItem(ObjectElementItem Base)
        {  
            if (Base != null) 
            {
                this.CopyItem(Base);
                if (Base.Items != null) 
                {
                    this.Items = new ObjectElementItems(Base.Items);
                }
                if (Base.Events != null) 
                {
                    this.Events = new ObjectElementEvents(Base.Events);
                }
            }
        }
        /// <summary>
        /// Same as the overload above, but reads children and events through the ObjectItem
        /// accessors, so any ObjectItem subtype can be converted.
        /// </summary>
        public ObjectElementItem(ObjectItem Base)
        {  
            if (Base != null) 
            {
                this.CopyItem(Base);
                if (Base.GetItems() != null) 
                {
                    this.Items = new ObjectElementItems(Base.GetItems());
                }
                if (Base.GetEvents() != null) 
                {
                    this.Events = new ObjectElementEvents(Base.GetEvents());
                }
            }
        }
        /// <summary>
        /// The generic Load runs first, then the named keys below override or add to what it set.
        /// Keys that are absent leave the loaded values alone.
        /// </summary>
        public ObjectElementItem(AdvUser User, RunOption RunOption, JsonList Base)
        {  
            if (Base != null) 
            {
                this.Load(Base);
                if (Base["ParentCode"] != null) 
                {
                    // A result of zero is taken as no match, and ParentId keeps whatever Load set.
                    int ParentId = ObjectElementItemHandler.GetByCode(User, RunOption, Base["ParentCode"].ToString(), out ActionMessage Message);
                    if (ParentId != 0) 
                    {
                        this.ParentId = ParentId;
                    }
                }
                if (Base["ItemType"] != null)
                {
                    // A non-numeric ItemType is ignored and does not fail the load.
                    if (int.TryParse(Base["ItemType"].ToString(), out int ItemType))
                    {
                        this.ElementId = ItemType;
                    }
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
                    // ItemTitles is read only when ItemTitle is present. Each entry with a
                    // non-empty list becomes a nested item built by this same constructor, so
                    // titles can nest to any depth.
                    if (Base["ItemTitles"] != null && Base["ItemTitles"].Items != null)
                    {
                        this.Title.Items = new AdvObjectItems();
                        foreach (JsonItem TitleItem in Base["ItemTitles"].Items)
                        {
                            if (TitleItem != null && TitleItem.Items != null && TitleItem.Items.Count > 0)
                            {
                                this.Title.Items.Add(new ObjectElementItem(User, RunOption, TitleItem.Items));
                            }
                        }
                    }
                }
                if (Base["ItemFooter"] != null)
                {
                    this.Footer = new AdvObjectPart(Base["ItemFooter"].ToString());
                    // Footer entries follow the same rules as the title entries above.
                    if (Base["ItemFooters"] != null && Base["ItemFooters"].Items != null)
                    {
                        this.Footer.Items = new AdvObjectItems();
                        foreach (JsonItem FooterItem in Base["ItemFooters"].Items)
                        {
                            if (FooterItem != null && FooterItem.Items != null && FooterItem.Items.Count > 0)
                            {
                                this.Footer.Items.Add(new ObjectElementItem(User, RunOption, FooterItem.Items));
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
                // Runs after ItemOption is parsed, so an Ultra entry from it is seen. The
                // attribute's value is appended to Ultra, with a semicolon added first when the
                // existing text does not end in one. The attribute is then removed, so the value
                // ends up only in Ultra.
                if (this.CheckAttribute(ItemAttribute.Ultra) == true)
                {
                    if (this.Ultra == null)
                    {
                        this.Ultra = new HtmlUltra();
                    }
                    if (this.Ultra.IsNullOrEmpty() == false && this.Ultra.ToString().EndsWith(";") == false)
                    {
                        this.Ultra.BaseUltra += ";";
                    }
                    this.Ultra.BaseUltra += this.GetAttribute(ItemAttribute.Ultra);
                    this.RemoveAttribute("Ultra");
                }
                // Child entries are built recursively, and null or empty entries are skipped
                // without error.
                if (Base["Items"] != null && Base["Items"].Items != null)
                {
                    this.Items = new ObjectElementItems();
                    foreach (JsonItem ObjectElementItem in Base["Items"].Items)
                    {
                        if (ObjectElementItem != null && ObjectElementItem.Items != null && ObjectElementItem.Items.Count > 0)
                        {
                            this.Items.Add(new ObjectElementItem(User, RunOption, ObjectElementItem.Items));
                        }
                    }
                }
                if (Base["Events"] != null && Base["Events"].Items != null)
                {
                    this.Events = new ObjectElementEvents();
                    foreach (JsonItem EventItem in Base["Events"].Items)
                    {
                        if (EventItem != null && EventItem.Items != null && EventItem.Items.Count > 0)
                        {
                            // Add keeps the first event when two entries share a name, ignoring
                            // case.
                            this.Events.Add(new ObjectElementEvent(User, RunOption, EventItem.Items));
                        }
                    }
                }
            }
        }

        #region Create Component 
        /// <summary>
        /// These constructors store the enum's numeric value in ElementId, so the element kind is
        /// recorded only as an int.
        /// </summary>
        public ObjectElementItem(string Name, ComponentType componentType) 
        {
            this.ItemName = Name;
            this.ElementId = (int)componentType;
        }
        public ObjectElementItem(string Name, OrganismType OrganismType)
        {
            this.ItemName = Name;
            this.ElementId = (int)OrganismType;
        }
        public ObjectElementItem(string Name, SystemElementType SystemElementType) 
        {
            this.ItemName = Name;
            this.ElementId = (int)SystemElementType;
        }
        /// <summary>
        /// Type must not be null, because its ToString result is stored as the Type attribute.
        /// </summary>
        public ObjectElementItem(string Name, SystemElementType SystemElementType, object Type)
        {
            this.ItemName = Name;
            this.ElementId = (int)SystemElementType;
            this.AddAttribute(ItemAttribute.Type, Type.ToString());
        }
        public ObjectElementItem(string Name, LayoutElementType LayoutElementType) 
        {
            this.ItemName = Name;
            this.ElementId = (int)LayoutElementType;
        }
        public ObjectElementItem(string Name, ComponentType componentType, object Type) 
        {
            this.ItemName = Name;
            this.ElementId = (int)componentType;
            this.AddAttribute(ItemAttribute.Type, Type.ToString());
        }
        #endregion
        #endregion

        #region Operation
        /// <summary>
        /// Creates Items on first use and returns the new child. The child's Parent is not set
        /// here; SetParent does that.
        /// </summary>
        public override ObjectItem AddItem(string ItemName, ComponentType ComponentType)
        {
            if (this.Items == null) 
            {
                this.Items = new ObjectElementItems();
            }
            ObjectElementItem Item = new ObjectElementItem(ItemName, ComponentType);
            this.Items.Add(Item);
            return Item;
        }
        public override ObjectItem AddItem(string ItemName, ComponentType ComponentType, Enum ElementStr)
        {
            if (this.Items == null) 
            {
                this.Items = new ObjectElementItems();
            }
            ObjectElementItem Item = new ObjectElementItem(ItemName, ComponentType, ElementStr);
            this.Items.Add(Item);
            return Item;
        }
        /// <summary>
        /// Returns true only when the event exists with a non-null value that, if it is a string,
        /// holds non-whitespace text. A value of "  " gives false, while any non-string value gives
        /// true.
        /// </summary>
        public override bool CheckEvent(ObjectEvent EventName)
        {
            if (this.Events != null)
            {
                AdvObjectEvent Item = this.Events[EventName.ToString()];
                if (Item != null && Item.EventValue != null)
                {
                    if (Item.EventValue is string == true && string.IsNullOrWhiteSpace(Item.EventValue.ToString()) == true)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Applies the same test as the ObjectEvent overload, keyed by the ItemEvent name.
        /// </summary>
        public override bool CheckEvent(ItemEvent EventName)
        {
            if (this.Events != null)
            {
                AdvObjectEvent Item = this.Events[EventName.ToString()];
                if (Item != null && Item.EventValue != null)
                {
                    if (Item.EventValue is string == true && string.IsNullOrWhiteSpace(Item.EventValue.ToString()) == true)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
        public override AdvObjectEvent GetEvent(ItemEvent EventName)
        {
            if (this.Events != null && this.Events[EventName.ToString()] != null)
            {
                return this.Events[EventName.ToString()];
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
        /// A null Base returns false and keeps the current events; otherwise the events are rebuilt
        /// as element events.
        /// </summary>
        public override bool SetEvents(AdvObjectEvents Base) 
        {
            if (Base != null) 
            {
                this.Events = new ObjectElementEvents(Base);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Follows the same rule as SetEvents, for child items.
        /// </summary>
        public override bool SetItems(ObjectItems Base) 
        {
            if (Base != null) 
            {
                this.Items = new ObjectElementItems(Base);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps an existing event of that name along with its value; AddReplaceEvent is the call
        /// that overwrites.
        /// </summary>
        public override void AddEvent(string EventName, string Value)
        {
            if (this.Events == null)
            {
                this.Events = new ObjectElementEvents();
            }
            this.Events.Add(EventName, Value);
        }
        public override AdvObjectEvent AddReplaceEvent(ItemEvent Event, string Value)
        {
            if (this.Events == null)
            {
                this.Events = new ObjectElementEvents();
            }
            return this.Events.AddReplace(Event.ToString(), Value);
        }
        /// <summary>
        /// Stores a copy of the event, replacing any existing event with the same name.
        /// </summary>
        public override AdvObjectEvent AddReplaceEvent(AdvObjectEvent Event)
        {
            if (this.Events == null)
            {
                this.Events = new ObjectElementEvents();
            }
            return this.Events.AddReplace(new ObjectElementEvent(Event));
        }
        #endregion

        /// <summary>
        /// Direct children get the given Parent, not this item. Each child's own children are then
        /// passed to its Items.SetParent with the child as their parent. Always returns true.
        /// </summary>
        public bool SetParent(AdvObjectItem Parent)
        {
            if (this.Items != null) 
            {
                foreach (AdvObjectItem Item in this.Items) 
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
        /// <summary>
        /// A null Base is ignored; Items must exist when Base is not null.
        /// </summary>
        public void Remove(ObjectElementItem Base)
        {
            if (Base != null) 
            {
                this.Items.Remove(Base);
            }
        }
    }
    #endregion
}
