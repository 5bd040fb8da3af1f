/*
 * Represents one element of a page object. It can be built as a copy of another item, from a name
 * plus an element-type enum whose number becomes ElementId, or from a JsonList row whose keys
 * carry a prefix. Child items and events live in AdvObjectItems and AdvObjectItemEvents
 * collections, created on first use by the add methods. The JsonList constructor fills those
 * collections by calling itself for each child. The other methods test and read events, decide
 * visibility through ConditionCompiler, disable the item by access rights and release owned parts
 * on Dispose.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;

using static System.String;     //* need explicit using statement for C# compiler

/// <summary>
/// AdvControl class provides functionalities
/// to create and assemble AdvControl Module
/// </summary>
public class AdvObjectItem : ObjectItem
{
	/// <summary>
	/// Alias of the inherited Id, so reading or setting it reads or changes Id.
	/// </summary>
	[JsonIgnore]
	public int ObjectDetailId { get { return Id; } set { Id = value; } }

	[JsonIgnore]
	public int ObjectId { get; set; }

	/// <summary>
	/// Child items stay null until a source or AddItem supplies them. They are skipped by loading
	/// and by JSON.
	/// </summary>
	[LoadIgnore]
	[JsonIgnore]
	public AdvObjectItems Items { get; set; }

	[LoadIgnore]
	[JsonIgnore]
	public AdvObjectItemEvents Events { get; set; }

	[LoadIgnore]
	[JsonIgnore]
	public Sync Sync { get; set; }

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Base">ObjectItem</param>
	public AdvObjectItem(ObjectItem Base)
    {
		// Copies the base fields with CopyItem, then builds new child and event collections from
		// GetItems and GetEvents. A null source leaves a blank item.
		if (Base.NotNull())
		{
			CopyItem(Base);
			if (Base.GetItems().NotNull())
			{
				Items = new AdvObjectItems(Base.GetItems());
			}
			if (Base.GetEvents().NotNull())
			{
				Events = new AdvObjectItemEvents(Base.GetEvents());
			}
		}
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Base">AdvObjectItem</param>
	public AdvObjectItem(AdvObjectItem Base)
	{
		// Same as the ObjectItem copy, but reads Items and Events directly. A collection that is
		// null on the source stays null here.
		if (Base.NotNull())
		{
			CopyItem(Base);
			if (Base.Items.NotNull())
			{
				Items = new AdvObjectItems(Base.Items);
			}
			if (Base.Events.NotNull())
			{
				Events = new AdvObjectItemEvents(Base.Events);
			}
		}
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="componentType">Component Type</param>
	public AdvObjectItem(String Name, ComponentType componentType)
	{
		ItemName = Name;
		// ElementId takes the enum member's numeric value, so the element kind is whichever member
		// was passed.
		ElementId = (int)componentType;
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="OrganismType">Organism Type</param>
	public AdvObjectItem(String Name, OrganismType OrganismType)
	{
		ItemName = Name;
		ElementId = (int)OrganismType;
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="SystemElementType">Element Type</param>
	public AdvObjectItem(String Name, SystemElementType SystemElementType)
	{
		ItemName = Name;
		ElementId = (int)SystemElementType;
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="SystemElementType">Element Type</param>
	/// <param name="Type">Type</param>
	public AdvObjectItem(String Name, SystemElementType SystemElementType, Object Type)
	{
		ItemName = Name;
		ElementId = (int)SystemElementType;

		// Type is required here, because its ToString value is stored as the Type attribute.
		AddAttribute(ItemAttribute.Type, Type.ToString());
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="LayoutElementType">Element Type</param>
	public AdvObjectItem(String Name, LayoutElementType LayoutElementType)
	{
		ItemName = Name;
		ElementId = (int)LayoutElementType;
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Name">Control Name</param>
	/// <param name="componentType">Component Type</param>
	/// <param name="Type">Type</param>
	public AdvObjectItem(String Name, ComponentType componentType, Object Type)
	{
		ItemName = Name;
		ElementId = (int)componentType;
		// An Html (or HTML) item is the element that its Type's kind names (HtmlButtonType: an HtmlButton).
		if ((componentType == ComponentType.Html || componentType == ComponentType.HTML) && Type is Enum && Enum.TryParse(Type.GetType().Name.Replace("Type", ""), out ComponentType Kind))
			ElementId = (int)Kind;

		// A null Type (the calendar's items) gives the item no Type attribute.
		if (Type != null)
			AddAttribute(ItemAttribute.Type, Type.ToString());
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Id">Item Id</param>
	/// <param name="Name">Control Name</param>
	public AdvObjectItem(Int32 Id, String Name)
	{
		// this.Id is needed because the parameter Id hides the inherited property.
		this.Id = Id;
		ItemName = Name;
	}

	/// <summary>
	/// An item known by its name only; the element stays the default one.
	/// </summary>
	public AdvObjectItem(String Name)
	{
		ItemName = Name;
	}

	/// <summary>
	/// AdvControl class constructor
	/// </summary>
	/// <param name="Base">JsonList</param>
	/// <param name="Prefix">Field Prefix</param>
	public AdvObjectItem(AdvUser User, RunOption RunOption, JsonList Base, String Prefix = "Detail")
	{
		// Each field is set only when its key is present and, for numbers, when the value parses;
		// otherwise the default stays. Item fields use keys built from Prefix, such as DetailName
		// for the default prefix. Keys such as ObjectDetailId, ObjectId, ParentCode, FieldType,
		// FieldName, RuleCode and UpdateDate are read without it.
		if (Base.NotNull())
		{
			int Value;
			if (!Base["ObjectDetailId"].IsNull() && int.TryParse(Base["ObjectDetailId"].ToString(), out Value))
			{
				Id = Value;
			}
			if (!Base["ObjectId"].IsNull() && int.TryParse(Base["ObjectId"].ToString(), out Value))
			{
				ObjectId = Value;
			}
			// ParentCode takes precedence: when it is present, ParentId in the row is never read.
			// A lookup that returns 0 leaves ParentId unchanged.
			if (!Base["ParentCode"].IsNull())
			{
				int ret = ObjectItemHandler.GetByCode(User, RunOption, Base["ParentCode"].ToString(), out ActionMessage Result);
				if (ret != 0)
				{
					ParentId = ret;
				}
			}
			else
			{
				if (!Base["ParentId"].IsNull() && int.TryParse(Base["ParentId"].ToString(), out Value))
				{
					ParentId = Value;
				}
			}

			// Prefix plus Type gives the element number; for example, DetailType 5 sets ElementId
			// to 5.
			if (!Base[Prefix + "Type"].IsNull() && int.TryParse(Base[Prefix + "Type"].ToString(), out Value))
			{
				ElementId = Value;
			}
			if (!Base[Prefix + "Code"].IsNull())
			{
				ItemCode = Base[Prefix + "Code"].ToString();
			}
			if (!Base["FieldType"].IsNull())
			{
				this.FieldType = Code.StrToFieldType(Base["FieldType"].ToString());
			}
			if (!Base[Prefix + "Alignment"].IsNull() && int.TryParse(Base[Prefix + "Alignment"].ToString(), out Value))
			{
				ItemAlignment = Code.ToEnum<HtmlAlignment>(Value, HtmlAlignment.Inherited);
			}
			if (!Base[Prefix + "Confirm"].IsNull() && int.TryParse(Base[Prefix + "Confirm"].ToString(), out Value))
			{
				ItemConfirm = Code.ToEnum<ConfirmType>(Value, ConfirmType.Text);
			}
			if (!Base[Prefix + "Option"].IsNull())
			{
				// Option fills Attributes. This must run before the Ultra check further down,
				// which reads an Ultra attribute out of them.
				Attributes = Code.ParserAttribute(Base[Prefix + "Option"].ToString());
			}
			if (!Base[Prefix + "Mode"].IsNull() && int.TryParse(Base[Prefix + "Mode"].ToString(), out Value))
			{
				ItemMode = Code.ToEnum<InputMode>(Value, InputMode.None);
			}
			if (!Base[Prefix + "Location"].IsNull() && int.TryParse(Base[Prefix + "Location"].ToString(), out Value))
			{
				ItemLocation = Code.ToEnum<DrawPosition>(Value, DrawPosition.Left);
			}
			if (!Base[Prefix + "Loading"].IsNull() && int.TryParse(Base[Prefix + "Loading"].ToString(), out Value))
			{
				ItemLoading = Code.ToEnum<DrawLoading>(Value, DrawLoading.None);
			}
			if (!Base[Prefix + "Name"].IsNull())
			{
				ItemName = Base[Prefix + "Name"].ToString();
			}
			if (!Base[Prefix + "DataName"].IsNull())
			{
				ItemDataName = Base[Prefix + "DataName"].ToString();
			}
			if (!Base["FieldName"].IsNull())
			{
				FieldName = Base["FieldName"].ToString();
			}
			// Title and Footer take their text from Prefix plus Title or Footer. Their child
			// items, from Prefix plus Titles or Footers, are parsed only when that text key
			// exists, and always with the Detail prefix whatever Prefix is.
			if (!Base[Prefix + "Title"].IsNull())
			{
				Title = new AdvObjectPart(Base[Prefix + "Title"].ToString());
				if (!Base[Prefix + "Titles"].IsNull() && !Base[Prefix + "Titles"].Items.IsNull())
				{
					Title.Items = new AdvObjectItems();
					foreach (JsonItem Item in Base[Prefix + "Titles"].Items)
					{
						// Entries with no fields are skipped, so an empty JSON object makes no
						// child item.
						if (Item.NotNull() && Item.Items.NotNull() && Item.Items.Count > 0)
						{
							Title.Items.Add(new AdvObjectItem(User, RunOption, Item.Items, "Detail"));
						}
					}
				}
			}
			if (!Base[Prefix + "Footer"].IsNull())
			{
				Footer = new AdvObjectPart(Base[Prefix + "Footer"].ToString());
				if (!Base[Prefix + "Footers"].IsNull() && !Base[Prefix + "Footers"].Items.IsNull())
				{
					Footer.Items = new AdvObjectItems();
					foreach (JsonItem Item in Base[Prefix + "Footers"].Items)
					{
						if (Item.NotNull() && Item.Items.NotNull() && Item.Items.Count > 0)
						{
							Footer.Items.Add(new AdvObjectItem(User, RunOption, Item.Items, "Detail"));
						}
					}
				}
			}

			// The flags are set only for a non-empty value, which Code.CheckBoolean turns into a
			// Boolean.
			if (!Base.IsNullOrEmpty(Prefix + "IsRequired"))
			{
				ItemIsRequired = Code.CheckBoolean(Base[Prefix + "IsRequired"].ToString());
			}
			if (!Base.IsNullOrEmpty(Prefix + "IsHidden"))
			{
				ItemIsHidden = Code.CheckBoolean(Base[Prefix + "IsHidden"].ToString());
			}
			if (!Base.IsNullOrEmpty(Prefix + "IsReadOnly"))
			{
				ItemIsReadOnly = Code.CheckBoolean(Base[Prefix + "IsReadOnly"].ToString());
			}
			if (!Base.IsNullOrEmpty(Prefix + "IsDisabled"))
			{
				ItemIsDisabled = Code.CheckBoolean(Base[Prefix + "IsDisabled"].ToString());
			}
			if (!Base.IsNullOrEmpty(Prefix + "IsCompiled"))
			{
				ItemIsCompiled = Code.CheckBoolean(Base[Prefix + "IsCompiled"].ToString());
			}

			// Sizes and positions parse as decimal, so a fractional width such as 12.5 is kept. A
			// value that fails to parse keeps the default.
			decimal Width;
			if (!Base[Prefix + "Width"].IsNull() && decimal.TryParse(Base[Prefix + "Width"].ToString(), out Width))
			{
				ItemWidth = Width;
			}
			decimal Height;
			if (!Base[Prefix + "Height"].IsNull() && decimal.TryParse(Base[Prefix + "Height"].ToString(), out Height))
			{
				ItemHeight = Height;
			}
			decimal Left;
			if (!Base[Prefix + "Left"].IsNull() && decimal.TryParse(Base[Prefix + "Left"].ToString(), out Left))
			{
				ItemLeft = Left;
			}
			decimal Right;
			if (!Base[Prefix + "Right"].IsNull() && decimal.TryParse(Base[Prefix + "Right"].ToString(), out Right))
			{
				ItemRight = Right;
			}
			int Size;
			if (!Base.IsNull(Prefix + "Matter") && int.TryParse(Base[Prefix + "Matter"].ToString(), out Size))
			{
				ItemMatter = Size;
			}
			if (!Base.IsNull(Prefix + "MinLength") && int.TryParse(Base[Prefix + "MinLength"].ToString(), out Size))
			{
				ItemMinLength = Size;
			}
			if (!Base[Prefix + "MaxLength"].IsNull() && int.TryParse(Base[Prefix + "MaxLength"].ToString(), out Size))
			{
				ItemMaxLength = Size;
			}
			if (!Base[Prefix + "MinValue"].IsNull())
			{
				ItemMinValue = Base[Prefix + "MinValue"].ToString();
			}
			if (!Base[Prefix + "MaxValue"].IsNull())
			{
				ItemMaxValue = Base[Prefix + "MaxValue"].ToString();
			}

			// RuleCode takes precedence over Prefix plus Rule, as ParentCode does over ParentId.
			// When a RuleCode key exists, the numeric rule is never read.
			if (!Base["RuleCode"].IsNull())
			{
				ItemRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
			}
			else
			{
				if (!Base[Prefix + "Rule"].IsNull() && int.TryParse(Base[Prefix + "Rule"].ToString(), out Value))
				{
					ItemRule = Value;
				}
			}

			if (!Base[Prefix + "Order"].IsNull() && int.TryParse(Base[Prefix + "Order"].ToString(), out Value))
			{
				ItemOrder = Value;
			}
			if (!Base[Prefix + "TabIndex"].IsNull() && int.TryParse(Base[Prefix + "TabIndex"].ToString(), out Value))
			{
				ItemTabIndex = Value;
			}
			if (!Base[Prefix + "Format"].IsNull())
			{
				ItemFormat = Base[Prefix + "Format"].ToString();
			}
			if (!Base[Prefix + "Default"].IsNull())
			{
				ItemDefault = Base[Prefix + "Default"].ToString();
			}
			// this.Value is needed because the local int Value declared above hides the property.
			if (!Base[Prefix + "Value"].IsNull())
			{
				this.Value = new ActionResult(Base[Prefix + "Value"].ToString());
			}
			if (!Base[Prefix + "Action"].IsNull())
			{
				Action = new ActionResult(Base[Prefix + "Action"].ToString());
			}

			if (!Base[Prefix + "Note"].IsNull())
			{
				Note = new AdvObjectPart(Base[Prefix + "Note"].ToString());
			}
			if (!Base[Prefix + "Hint"].IsNull())
			{
				Hint = Code.ParserHint(User, RunOption, Base[Prefix + "Hint"].ToString());
			}
			if (!Base["UpdateDate"].IsNull())
			{
				UpdateDate = Base["UpdateDate"].ToString();
			}

			if (!Base[Prefix + "PlaceHolder"].IsNull())
			{
				ItemPlaceHolder = Base[Prefix + "PlaceHolder"].ToString();
			}
			if (!Base[Prefix + "Validate"].IsNull())
			{
				ItemValidate = Base[Prefix + "Validate"].ToString();
			}
			if (!Base[Prefix + "Visible"].IsNull())
			{
				ItemVisible = Base[Prefix + "Visible"].ToString();
			}
			if (!Base[Prefix + "Show"].IsNull())
			{
				ItemShow = Base[Prefix + "Show"].ToString();
			}
			if (!Base[Prefix + "ReadOnly"].IsNull())
			{
				ItemReadOnly = Base[Prefix + "ReadOnly"].ToString();
			}
			if (!Base[Prefix + "Exist"].IsNull())
			{
				ItemExist = Base[Prefix + "Exist"].ToString();
			}

			if (!Base[Prefix + "Class"].IsNull())
			{
				Class.Append(Base[Prefix + "Class"].ToString());
			}
			if (!Base[Prefix + "Style"].IsNull())
			{
				Style.Append(Base[Prefix + "Style"].ToString());
			}
			if (!Base[Prefix + "Image"].IsNull())
			{
				Image = new AdvObjectImage(Code.Trim(Base[Prefix + "Image"].ToString()));
			}
			if (!Base[Prefix + "Ultra"].IsNull())
			{
				Ultra = new HtmlUltra(Code.Trim(Base[Prefix + "Ultra"].ToString()));
			}
			// Merges an Ultra attribute into Ultra, adding a semicolon first when the existing
			// text lacks one. For example, Ultra a:1 and attribute b:2 give a:1;b:2, and an empty
			// Ultra just takes the attribute. The attribute is then removed, so the value lives
			// only in Ultra.
			if (CheckAttribute(ItemAttribute.Ultra))
			{
				if (Ultra.IsNull())
				{
					Ultra = new HtmlUltra();
				}
				if (!Ultra.IsNullOrEmpty() && !Ultra.ToString().EndsWith(";"))
				{
					Ultra.BaseUltra += ";";
				}
				Ultra.BaseUltra += GetAttribute(ItemAttribute.Ultra);
				RemoveAttribute("Ultra");
			}

			// Child items and events come from the unprefixed Items and Events arrays. Each child
			// item is parsed with the Detail prefix.
			if (!Base["Items"].IsNull() && !Base["Items"].Items.IsNull())
			{
				Items = new AdvObjectItems();
				foreach (JsonItem Item in Base["Items"].Items)
				{
					if (Item.NotNull() && Item.Items.NotNull() && Item.Items.Count > 0)
					{
						Items.Add(new AdvObjectItem(User, RunOption, Item.Items, "Detail"));
					}
				}
			}
			if (!Base["Events"].IsNull() && !Base["Events"].Items.IsNull())
			{
				Events = new AdvObjectItemEvents();
				foreach (JsonItem Item in Base["Events"].Items)
				{
					if (Item.NotNull() && Item.Items.NotNull() && Item.Items.Count > 0)
					{
						Events.Add(new AdvObjectItemEvent(User, RunOption, Item.Items));
					}
				}
			}
		}
	}

	/// <summary>
	/// Add Hint
	/// </summary>
	/// <param name="Hint">ItemHint</param>
	/// <param name="Value">Hint Value</param>
	public void AddHint(ItemHint Hint, String Value)
	{
		// Hint is created on first use, and its key is the ItemHint member name.
		if (this.Hint.IsNull())
		{
			this.Hint = new Dictionary();
		}

		this.Hint.Add(Hint.ToString(), Value);
	}

	/// <summary>
	/// Add Event
	/// </summary>
	/// <param name="EventName">Event Name</param>
	/// <param name="Value">Event Value</param>
	public override void AddEvent(String EventName, String Value)
	{
		// Every AddEvent and AddReplaceEvent overload creates Events on first use, so callers need
		// not build it first.
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		Events.Add(EventName, Value);
	}

	/// <summary>
	/// Add Event
	/// </summary>
	/// <param name="Event">ItemEvent</param>
	/// <param name="Value">Event Value</param>
	public void AddEvent(ItemEvent Event, String Value)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		Events.Add(Event.ToString(), Value);
	}

	/// <summary>
	/// Add Event
	/// </summary>
	/// <param name="Event">ItemEvent</param>
	/// <param name="Value">BaseOnDrawRow</param>
	public void AddEvent(ItemEvent Event, BaseOnDrawRow Value)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		Events.Add(Event.ToString(), Value);
	}

	/// <summary>
	/// Add Event
	/// </summary>
	/// <param name="Event">ItemEvent</param>
	/// <param name="Value">BaseOnDraw</param>
	public void AddEvent(ItemEvent Event, BaseOnDraw Value)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		Events.Add(Event.ToString(), Value);
	}

	/// <summary>
	/// Add Event
	/// </summary>
	/// <param name="Event">AdvObjectItemEvent</param>
	public AdvObjectItemEvent AddEvent(AdvObjectItemEvent Event)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		Events.Add(Event);
		return Event;
	}

	/// <summary>
	/// Add Replace Event
	/// </summary>
	/// <param name="Event">AdvObjectEvent</param>
	public override AdvObjectEvent AddReplaceEvent(AdvObjectEvent Event)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		// The passed event is wrapped in a new AdvObjectItemEvent and appended with Add. The
		// wrapper is returned, not Event.
		AdvObjectItemEvent Child = new AdvObjectItemEvent(Event);
		Events.Add(Child);
		return Child;
	}

	/// <summary>
	/// Add Replace Event
	/// </summary>
	/// <param name="Event">ItemEvent</param>
	/// <param name="Value">Event Value</param>
	public override AdvObjectEvent AddReplaceEvent(ItemEvent Event, String Value)
	{
		if (Events.IsNull())
		{
			Events = new AdvObjectItemEvents();
		}

		// Hands the work to the collection's AddReplace, keyed by the ItemEvent member name.
		return Events.AddReplace(Event.ToString(), Value);
	}

    /// <summary>
    /// CheckEvent
    /// </summary>
    /// <param name="EventName">ObjectEvent</param>
    /// <returns>Boolean</returns>
    public override bool CheckEvent(ObjectEvent EventName)
    {
        // An event counts only if it exists and its value is not null; a string value must also
        // hold non-whitespace text. So a value of spaces gives false, while any non-string value
        // counts once set.
        if (Events.NotNull())
        {
            AdvObjectEvent Event = Events[EventName.ToString()];
            return (Event.NotNull() && !Event.EventValue.IsNull() && (!(Event.EventValue is String) || !String.IsNullOrWhiteSpace(Event.EventValue.ToString())));
        }

        return false;
    }

    /// <summary>
    /// CheckEvent
    /// </summary>
    /// <param name="EventName">ItemEvent</param>
    /// <returns>Boolean</returns>
    public override bool CheckEvent(ItemEvent EventName)
    {
        if (Events.NotNull())
        {
            AdvObjectEvent Event = Events[EventName.ToString()];
            return (Event.NotNull() && !Event.EventValue.IsNull() && (!(Event.EventValue is String) || !String.IsNullOrWhiteSpace(Event.EventValue.ToString())));
        }

        return false;
    }

    /// <summary>
    /// AdvControl : Get an Event of AdvControl
    /// </summary>
    /// <param name="EventName">Event Name</param>
    /// <returns>AdvEvent</returns>
    public AdvObjectEvent GetEvent(ObjectEvent EventName)
    {
        // Looks the name up in Events and returns the match. It returns null when Events is null
        // or has no such entry.
        return Events.NotNull() && !Events[EventName.ToString()].IsNull() ? Events[EventName.ToString()] : null;
    }

    /// <summary>
    /// AdvControl : Get an Event of AdvControl
    /// </summary>
    /// <param name="EventName">Event Name</param>
    /// <returns>AdvEvent</returns>
    public override AdvObjectEvent GetEvent(ItemEvent EventName)
    {
        return Events.NotNull() && !Events[EventName.ToString()].IsNull() ? Events[EventName.ToString()] : null;
    }

    /// <summary>
    /// ObjectItem : Parser Control
    /// </summary>
    public bool CheckShow(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		// Hidden wins. The ItemShow condition is checked against the data row and detail JSON only
		// for an item that is not hidden and has a non-empty condition.
		bool ret = !ItemIsHidden;
		if (ret && !String.IsNullOrEmpty(ItemShow))
		{
			ret = ConditionCompiler.Parser(User, RunOption, Code.Trim(ItemShow), DataRow, BaseDetail);
		}

		return ret;
	}

	/// <summary>
	/// AdvControl : Convert to Field Name
	/// </summary>
	/// <returns>AdvControl</returns>
	public override String ToString()
    {
		// Gives FieldName, not ItemName, so using an item as a string yields its data field.
		return FieldName;
    }

	/// <summary>
	/// Set Access
	/// </summary>
	/// <param name="Role">AccessRole</param>
	public void SetAccess(AdvUser User, RunOption RunOption, AccessRole Role)
	{
		// Without Access on RunOption, the item is disabled with the edit message whatever the
		// role. With Access, only CanEdit and CanDelete change anything; any other role leaves
		// ItemIsDisabled as it was.
		if (RunOption.Access.NotNull())
		{
			if (Role == AccessRole.CanEdit)
			{
				// ItemIsDisabled is set both ways, so an item the user may edit is re-enabled even
				// if it was disabled before.
				ItemIsDisabled = !RunOption.CheckAccess(User, AccessRole.CanEdit);
				if (ItemIsDisabled)
				{
					AddHint(ItemHint.Global, User.Message(Messages.ErrorNotEditAccess));
				}
			}
			else if (Role == AccessRole.CanDelete)
			{
				ItemIsDisabled = !RunOption.CheckAccess(User, AccessRole.CanDelete);
				if (ItemIsDisabled)
				{
					AddHint(ItemHint.Global, User.Message(Messages.ErrorNotDeleteAccess));
				}
			}
		}
		else
		{
			ItemIsDisabled = true;
			AddHint(ItemHint.Global, User.Message(Messages.ErrorNotEditAccess));
		}
	}

	#region Items
	/// <summary>
	/// Get Items
	/// </summary>
	/// <returns>Items</returns>
	public override ObjectItems GetItems()
	{
		return Items;
	}

	/// <summary>
	/// Get Events
	/// </summary>
	/// <returns>Events</returns>
	public override AdvObjectEvents GetEvents()
	{
		return Events;
	}

	/// <summary>
	/// Set Items
	/// </summary>
	/// <param name="Base"></param>
	/// <return>Set Child Control</return>
	public override Boolean SetItems(ObjectItems Base)
	{
		// A null source returns false and keeps the current collection. Otherwise a new collection
		// built from Base replaces it.
		if (Base.NotNull())
		{
			Items = new AdvObjectItems(Base);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Set Event
	/// </summary>
	/// <param name="Base"></param>
	/// <return>Set Event</return>
	public override Boolean SetEvents(AdvObjectEvents Base)
	{
		if (Base.NotNull())
		{
			Events = new AdvObjectItemEvents(Base);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Add Item
	/// </summary>
	/// <param name="ItemName"></param>
	/// <param name="ComponentType"></param>
	/// <return>Add new Item</return>
	public override ObjectItem AddItem(String ItemName, ComponentType ComponentType)
	{
		if (Items.IsNull())
		{
			Items = new AdvObjectItems();
		}

		// Hands creation to AdvObjectItems.Add and returns the item it makes.
		return Items.Add(ItemName, ComponentType);
	}

	/// <summary>
	/// Add Item
	/// </summary>
	/// <param name="ItemName"></param>
	/// <param name="ComponentType"></param>
	/// <return>Add new Item</return>
	public override ObjectItem AddItem(String ItemName, ComponentType ComponentType, Enum Type)
	{
		if (Items.IsNull())
		{
			Items = new AdvObjectItems();
		}

		return Items.Add(ItemName, ComponentType, Type);
	}

	#endregion

	protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
			////------Destructor
			if (disposing)
			{
				if (Items.NotNull())
				{
					Items.Dispose();
				}
				Items = null;
				// Action and Value are cleared rather than disposed before their references are
				// dropped. The other owned parts, such as Note, Attributes, Events, Hint, Data,
				// Title and Footer, are disposed and set to null.
				if (!Action.IsNull())
				{
					Action.Clear();
					Action = null;
				}
				if (!Value.IsNull())
				{
					Value.Clear();
					Value = null;
				}
				if (!Note.IsNull())
				{
					Note.Dispose();
					Note = null;
				}
				if (!Attributes.IsNull())
				{
					Attributes.Dispose();
					Attributes = null;
				}
				if (!Events.IsNull())
				{
					Events.Dispose();
					Events = null;
				}
				if (!Hint.IsNull())
				{
					Hint.Dispose();
					Hint = null;
				}
				if (!Data.IsNull())
				{
					Data.Dispose();
					Data = null;
				}
				if (!Title.IsNull())
				{
					Title.Dispose();
					Title = null;
				}
				if (!Footer.IsNull())
				{
					Footer.Dispose();
					Footer = null;
				}
			}

			disposed = true;
		}
        base.Dispose(true);
    }
}
