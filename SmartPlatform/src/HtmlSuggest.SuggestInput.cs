/*
 * Renders a suggest form component as HTML and turns its current value into a filter condition.
 * Draw sends disabled items to DrawNone and the rest to DrawWeb. DrawWeb reads the Type attribute
 * and picks the Platform, Suggestion or Tree renderer. Each renderer emits a wrapper div holding a
 * visible input with id "_Name" that shows a title, a hidden input with id Name that holds the
 * real value, and an empty items div. DrawWeb may then attach a reset icon before handing the
 * markup to DrawAppend. The private Draw and Drawli build a nested ul/li list from JSON returned
 * by an application action, and Condition resolves a readable title through the OnTitle event of
 * the action's object.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

public class HtmlSuggest : HtmlSelectBase
{
	/// <summary>
	/// Registers the component metadata: id 19, the Form category, the Input model, an icon, the
	/// three renderer types (Platform, Suggestion, Tree) and the attributes the designer may set.
	/// </summary>
	public HtmlSuggest()
	{
		_Id = 19;
		_Name = ComponentType.Suggest.ToString();
		_Category = ComponentCategory.Form;
		_Model = ComponentModel.Input;
		_Icon = "/themes/base/images/elements/Suggest.png";
		_Types = new string[] { HtmlSuggestType.Platform.ToString(), HtmlSuggestType.Suggestion.ToString(), HtmlSuggestType.Tree.ToString() };
		_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
	}
	public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		// Items whose loading is Disable skip the web rendering entirely and go through DrawNone.
		if (Item.ItemLoading == DrawLoading.Disable)
		{
			return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
		}
		return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

	}
	public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		// Platform is the starting value, and it is also passed to Code.ToEnum as the fallback, so
		// a missing or unrecognised Type attribute still renders the Platform variant; the
		// switch's default branch repeats this.
		HtmlSuggestType Type = HtmlSuggestType.Platform;
		if (Item.CheckAttribute(ItemAttribute.Type))
		{
			Type = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlSuggestType.Platform);
		}
		// Value and Name are resolved once here and passed to whichever renderer the switch picks.
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);

		ActionResult Drawobject = new ActionResult(ResultType.Success);

		switch (Type)
		{
			case HtmlSuggestType.Suggestion:
				Drawobject.Append(Suggestion(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Name, Value));
				break;
			case HtmlSuggestType.Tree:
				Drawobject.Append(Tree(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Name, Value));
				break;
			default:
				Drawobject.Append(Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Name, Value));
				break;
		}

		// The reset icon is shown unless IsShowReset is set to a false value; this reads the
		// attribute through the overload that takes no user or data row.
		bool IsShowReset = true;
		if (Item.CheckAttribute(ItemAttribute.IsShowReset))
		{
			IsShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));
		}
		// The reset icon is added only when the item has no child items yet and is neither
		// disabled nor read-only. Both operands of the non-short-circuit & are plain booleans, so
		// the outcome is the same as with &&.
		if (Item.GetItems() == null & IsShowReset)
		{
			if (!Item.ItemIsDisabled)
			{
				if (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
				{
					// The item collection is created first so that GetItems() below returns a list
					// to add the icon to.
					Item.SetItems(new AdvObjectItems());
					using (AdvObjectItem Obj = new AdvObjectItem("Reset", ComponentType.Icon))
					{
						// The localized "Reset" title is the default; a ResetTitle attribute
						// replaces it with its raw text.
						string Title = User.Title(Titles.Reset);
						if (Item.CheckAttribute(ItemAttribute.ResetTitle))
						{
							Title = Item.GetAttribute(ItemAttribute.ResetTitle);
						}
						Obj.Title = new AdvObjectPart(Title);
						Obj.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
						Obj.Class.Append("sp-icon-clear");
						// Clears both inputs at once, the visible "_Name" title box and the hidden
						// Name value box; for Name "City" the script is
						// click(clear('_City|City')).
						Obj.Ultra = new HtmlUltra("click(clear('_" + Name + "|" + Name + "'))");

						Item.GetItems().Add(Obj);
					}
				}
			}
		}
		return DrawAppend(User, RunOption, Drawobject.ToString(), Item, DrawOption, DataRow, BaseDetail);

	}
	/// <summary>
	/// Platform renderer. It shows a looked-up title in the visible input, keeps the raw value in
	/// the hidden input, and carries action, target and field attributes for the client-side
	/// search. Target and Field fall back to Name when their Ultra attributes are absent.
	/// </summary>
	private ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Name, string Value)
	{
		StringBuilder Action = new StringBuilder(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));
		string Target = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
		{
			Target = Item.GetAttribute(ItemAttribute.Ultra_Target);
		}
		string Field = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
		{
			Field = Item.GetAttribute(ItemAttribute.Ultra_Field);
		}
		string Title = "";
		// A title is looked up only for a non-blank value, first from the "_Name" variable and
		// then, if that is blank, through the OnTitle event; if both yield nothing, the visible
		// input stays empty.
		if (!string.IsNullOrWhiteSpace(Value))
		{
			Title = RunOption.SelectVariable("_" + Name, DataRow, BaseDetail, "", "");
			if (string.IsNullOrWhiteSpace(Title))
			{
				if (Item.CheckEvent(ObjectEvent.OnTitle))
				{
					// The OnTitle script gets a detail list built from BaseDetail plus this
					// field's name mapped to the current value, so it can resolve the title for
					// that value; only a successful result is used, trimmed.
					using (JsonList Detail = new JsonArray(BaseDetail))
					{
						Detail.Add(Item.GetFieldName(User, RunOption, DataRow, BaseDetail), Value);
						ActionResult Result = UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnTitle).ToString(), DataRow, Detail, 0, false);
						if (Result.ResultType == ResultType.Success)
						{
							Title = Code.Trim(Result.ToString());
						}
					}
				}
			}
		}
		// Read-only state is computed once and gates both the editor behaviour on the visible
		// input and the change script on the hidden input.
		bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);

		// Builds the change script from the item's own Ultra text followed by change(run(...)),
		// inserting a ';' when needed. With Ultra "a()" and Ultra_Change "x" the result is
		// "a();change(run(x));". With no Ultra it is ";change(run(x));", because the empty text
		// does not end with ';'.
		StringBuilder ActionChange = new StringBuilder();
		if (Item.Ultra != null)
		{
			ActionChange.Append(Item.Ultra.ToString());
		}
		if (Item.CheckAttribute(ItemAttribute.Ultra_Change))
		{
			if (!ActionChange.ToString().EndsWith(";"))
			{
				ActionChange.Append(";");
			}
			ActionChange.Append("change(run(" + Item.GetAttribute(ItemAttribute.Ultra_Change) + "));");
		}

		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", ""))
		{
			Tag.Class.Append("sp-suggest");
			Tag.Class.Append("sp-widget");
			Tag.Class.Append("sp-f-widget");

			//Suggest Input -------------
			HtmlTagSingle control = Tag.AddSingle(Item.Id.ToString(), "input", "text");

			// The "_" prefix ties this visible input to the "_Name" variable used for the title
			// lookup and to the reset icon's clear target.
			control.Id = "_" + Name;
			control.Class.Append("sp-suggest-input");
			control.Class.Append("sp-f-suggest");

			if (!Item.Class.IsNullOrEmpty())
			{
				control.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
			}
			control.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");

			// data-name is written only when Field differs from Name ignoring case; the Suggestion
			// and Tree renderers compare with a case-sensitive != instead.
			if (!string.Equals(Field, Name, StringComparison.OrdinalIgnoreCase))
			{
				control.AddAttribute("data-name", Field);
			}
			if (!ReadOnly)
			{
				control.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
			}
			// The visible input carries the human-readable title, while the hidden input below
			// carries the stored Value.
			control.AddAttribute("value", Title);
			control.AddAttribute("ultra-action", Action.ToString());
			control.AddAttribute("ultra-target", Target);
			control.AddAttribute("ultra-field", Field);

			if (Item.CheckAttribute(ItemAttribute.IsParent))
			{
				control.AddAttribute("ultra-parent", Item.GetAttribute(User, RunOption, ItemAttribute.IsParent, DataRow, BaseDetail).ToLower());
			}
			// A true IsSelectParent yields suggest-select "parent"; any other value yields "note".
			if (Item.CheckAttribute(ItemAttribute.IsSelectParent))
			{
				if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.IsSelectParent, DataRow, BaseDetail)))
				{
					control.AddAttribute("suggest-select", "parent");
				}
				else
				{
					control.AddAttribute("suggest-select", "note");
				}
			}
			if (Item.CheckAttribute(ItemAttribute.Attributes))
			{
				control.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
			}
			// Only one suggest-mode is written, taken from SuggestMode first, then SelectMode,
			// then DropMode, and lowercased.
			if (Item.CheckAttribute(ItemAttribute.SuggestMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestMode, DataRow, BaseDetail).ToLower());
			}
			else if (Item.CheckAttribute(ItemAttribute.SelectMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail).ToLower());
			}
			else if (Item.CheckAttribute(ItemAttribute.DropMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail).ToLower());
			}
			// data-type "temp" marks the visible title box, and the hidden value box is marked
			// "text".
			control.AddAttribute("data-type", "temp");
			//Real Input -------------
			HtmlTagSingle control1 = Tag.AddSingle(Item.Id.ToString(), "input", "text");

			// The hidden input uses the bare Name as its id, so it is the field that holds the
			// submitted value.
			control1.Id = Name;
			control1.Class.Append("sp-none");
			control1.Style.Append("display:none");

			if (!ReadOnly)
			{
				control1.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, ActionChange.ToString(), DataRow, BaseDetail));
			}
			control1.AddAttribute("value", Value);
			control1.AddAttribute("data-name", Name);
			control1.AddAttribute("data-type", "text");

			// Empty container for the suggestion entries.
			HtmlTag tagOptions = Tag.Add(Item.Id.ToString(), "div");
			tagOptions.Class.Append("sp-suggest-items");
			tagOptions.Class.Append("sp-widget-items");

			// SuggestLoad is attached to the visible input even though it is read after the hidden
			// input is built.
			string SuggestLoad = "";
			if (Item.CheckAttribute(ItemAttribute.SuggestLoad))
			{
				SuggestLoad = Item.GetAttribute(User, RunOption, ItemAttribute.SuggestLoad, DataRow, BaseDetail);
				control.AddAttribute("suggest-load", SuggestLoad);
			}
			return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}
	}
	/// <summary>
	/// Runs Action through Application.Run with BaseDetail as parameters and parses the output as
	/// JSON using the user's number format. On success it renders the items as a ul via Drawli,
	/// starting with an empty path prefix and no data row. On a parse failure it returns the parser
	/// message's result type with the localized message text.
	/// </summary>
	private ActionResult Draw(AdvUser User, RunOption RunOption, string Action, AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionMessage Message;
		using (Json blocksJson = JsonParser.ParserJson(Application.Run(User, RunOption, Action, new Parameters(BaseDetail)).ToString(), User.NumberFormat(RunOption), out Message))
		{
			if (blocksJson != null)
			{
				using (HtmlTag liData = new HtmlTag("", "ul"))
				{
					Drawli(liData, "", blocksJson.ToArray());
					return new ActionResult(liData.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
				}
			}
			else
			{
				return new ActionResult(Message.ResultType, User.Message(Message.Message));
			}
		}
	}
	/// <summary>
	/// Appends one li per JSON item to Tag and recurses into nested "Items". Each item must have
	/// "label", "value" and "id", which are read without null checks, while "type" defaults to
	/// "node" and "isActive" defaults to true. Before holds the parent's value and is used for the
	/// label's ultra-title.
	/// </summary>
	private void Drawli(HtmlTag Tag, string Before, JsonList Array)
	{
		foreach (JsonItem Item in Array)
		{
			HtmlTag liData = new HtmlTag("", "li", "");
			liData.Class.Append("sp-widget-item");

			string Type = "node";

			if (Item.Items["type"] != null)
			{
				Type = Item.Items["type"].ToString();
			}

			bool IsActive = true;
			if (Item.Items["isActive"] != null)
			{
				IsActive = Code.CheckBoolean(Item.Items["isActive"].ToString());
			}
			HtmlTag lable = new HtmlTag("", "label", "");
			lable.InnerHtml.Append(Item.Items["label"].ToString());
			lable.Class.Append("sp-widget-title");
			lable.AddAttribute("ultra-label", Item.Items["value"].ToString());
			lable.AddAttribute("ultra-value", Item.Items["id"].ToString());
			// The title joins the parent's value and this item's value. At the top level Before is
			// empty, so "Asia" becomes " > Asia", and its child "Japan" gets "Asia > Japan". Only
			// the immediate parent is kept, so a grandchild "Tokyo" gets "Japan > Tokyo".
			lable.AddAttribute("ultra-title", Before + " > " + Item.Items["value"].ToString());
			// Node entries expose both value and label on the li and can be disabled by isActive;
			// other types expose only the value.
			if (string.Equals(Type, "node", StringComparison.OrdinalIgnoreCase))
			{
				liData.AddAttribute("ultra-value", Item.Items["id"].ToString());
				liData.AddAttribute("ultra-label", Item.Items["value"].ToString());
				if (!IsActive)
				{
					liData.Class.Append("sp-widget-disable");
					liData.Disabled = true;
				}
			}
			else
			{
				liData.AddAttribute("ultra-value", Item.Items["id"].ToString());
			}
			// An item with a non-null "Items" collection becomes a collapsible branch. The li and
			// a collapse icon both toggle the following ul, the child list starts hidden with
			// sp-none, and recursion passes this item's value as the next prefix.
			if (Item.Items["Items"] != null && Item.Items["Items"].Items != null)
			{
				liData.AddAttribute("ultra-role", "toggle");
				liData.AddAttribute("ultra-target", "~ul");

				HtmlTag lableI = liData.Add("", "i");
				lableI.Class.Append("sp-widget-collapse");
				lableI.AddAttribute("ultra-role", "toggle");
				lableI.AddAttribute("ultra-target", "~ul");

				liData.Add(lable);
				HtmlTag SubUl = new HtmlTag("", "ul");
				SubUl.Class.Append("sp-none");

				Drawli(SubUl, Item.Items["value"].ToString(), Item.Items["Items"].Items);

				liData.Add(SubUl);
				liData.Class.Append("sp-widget-nested");
			}
			else
			{
				liData.Add(lable);
			}
			Tag.Add(liData);
		}
	}
	/// <summary>
	/// Suggestion renderer. Unlike Platform it checks no read-only state, so the editor and change
	/// scripts are always attached. It writes no ultra-action or ultra-field, and it takes its
	/// title from the "_Name" variable with Value as the default, so the raw value shows when no
	/// title is stored.
	/// </summary>
	private ActionResult Suggestion(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Name, string Value)
	{
		string Title = RunOption.SelectVariable("_" + Name, DataRow, BaseDetail, Value, "");
		StringBuilder ActionChange = new StringBuilder();
		if (Item.Ultra != null)
		{
			ActionChange.Append(Item.Ultra.ToString());
		}
		if (Item.CheckAttribute(ItemAttribute.Ultra_Change))
		{
			if (!ActionChange.ToString().EndsWith(";"))
			{
				ActionChange.Append(";");
			}
			ActionChange.Append("change(run(" + Item.GetAttribute(ItemAttribute.Ultra_Change) + "));");
		}
		string Target = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
		{
			Target = Item.GetAttribute(ItemAttribute.Ultra_Target);
		}
		string Field = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
		{
			Field = Item.GetAttribute(ItemAttribute.Ultra_Field);
		}

		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", ""))
		{
			Tag.Class.Append("sp-suggest");
			Tag.Class.Append("sp-widget");
			Tag.Class.Append("sp-f-widget");

			//Suggest Input -------------
			HtmlTagSingle control = Tag.AddSingle(Item.Id.ToString(), "input", "text");

			control.Id = "_" + Name;
			control.Class.Append("sp-suggest-input");
			control.Class.Append("sp-f-suggest");

			if (!Item.Class.IsNullOrEmpty())
			{
				control.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
			}
			control.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
			control.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");

			// This is a case-sensitive comparison, so "City" against "city" still writes
			// data-name.
			if (Field != Name)
			{
				control.AddAttribute("data-name", Field);
			}
			control.AddAttribute("ultra-target", Target);

			control.AddAttribute("value", Title);
			control.AddAttribute("data-type", "temp");

			if (Item.CheckAttribute(ItemAttribute.Attributes))
			{
				control.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
			}
			// Same precedence as in Platform: SuggestMode, then SelectMode, then DropMode,
			// lowercased.
			if (Item.CheckAttribute(ItemAttribute.SuggestMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestMode, DataRow, BaseDetail).ToLower());
			}
			else if (Item.CheckAttribute(ItemAttribute.SelectMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail).ToLower());
			}
			else if (Item.CheckAttribute(ItemAttribute.DropMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail).ToLower());
			}
			if (Item.CheckAttribute(ItemAttribute.SuggestLoad))
			{
				control.AddAttribute("suggest-load", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestLoad, DataRow, BaseDetail));
			}

			//Real Input -------------
			HtmlTagSingle control1 = Tag.AddSingle(Item.Id.ToString(), "input", "text");

			// The hidden input's id is resolved again through GetName instead of reusing the Name
			// parameter.
			control1.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
			control1.Class.Append("sp-none");
			control1.Style.Append("display:none");
			control1.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, ActionChange.ToString(), DataRow, BaseDetail));
			control1.AddAttribute("data-name", Name);

			control1.AddAttribute("value", Value);
			control1.AddAttribute("data-type", "text");

			HtmlTag tagOptions = Tag.Add(Item.Id.ToString(), "div");
			tagOptions.Class.Append("sp-suggest-items");
			tagOptions.Class.Append("sp-widget-items");

			return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}
	}
	/// <summary>
	/// Tree renderer, built like Suggestion; the differences are that suggest-mode is written
	/// without lowercasing and the items div gets its two classes in the reverse order.
	/// </summary>
	private ActionResult Tree(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Name, string Value)
	{
		string Title = RunOption.SelectVariable("_" + Name, DataRow, BaseDetail, Value, "");
		StringBuilder ActionChange = new StringBuilder();
		if (Item.Ultra != null)
		{
			ActionChange.Append(Item.Ultra.ToString());
		}
		if (Item.CheckAttribute(ItemAttribute.Ultra_Change))
		{
			if (!ActionChange.ToString().EndsWith(";"))
			{
				ActionChange.Append(";");
			}
			ActionChange.Append("change(run(" + Item.GetAttribute(ItemAttribute.Ultra_Change) + "));");
		}
		string Target = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
		{
			Target = Item.GetAttribute(ItemAttribute.Ultra_Target);
		}
		string Field = Name;
		if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
		{
			Field = Item.GetAttribute(ItemAttribute.Ultra_Field);
		}
		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", ""))
		{
			Tag.Class.Append("sp-suggest");
			Tag.Class.Append("sp-widget");
			Tag.Class.Append("sp-f-widget");

			//Suggest Input -------------
			HtmlTagSingle control = Tag.AddSingle(Item.Id.ToString(), "input", "text");

			control.Id = "_" + Name;
			control.Class.Append("sp-suggest-input");
			control.Class.Append("sp-f-suggest");

			if (!Item.Class.IsNullOrEmpty())
			{
				control.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
			}
			control.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
			control.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");

			if (Field != Name)
			{
				control.AddAttribute("data-name", Field);
			}
			control.AddAttribute("ultra-target", Target);

			control.AddAttribute("value", Title);
			control.AddAttribute("data-type", "temp");

			if (Item.CheckAttribute(ItemAttribute.Attributes))
			{
				control.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
			}
			// Unlike the other renderers, the mode text is passed through as returned, keeping its
			// case.
			if (Item.CheckAttribute(ItemAttribute.SuggestMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestMode, DataRow, BaseDetail));
			}
			else if (Item.CheckAttribute(ItemAttribute.SelectMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
			}
			else if (Item.CheckAttribute(ItemAttribute.DropMode))
			{
				control.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
			}
			if (Item.CheckAttribute(ItemAttribute.SuggestLoad))
			{
				control.AddAttribute("suggest-load", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestLoad, DataRow, BaseDetail));
			}

			//Real Input -------------
			HtmlTagSingle control1 = Tag.AddSingle(Item.Id.ToString(), "input", "text");


			control1.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
			control1.Class.Append("sp-none");
			control1.Style.Append("display:none");
			control1.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, ActionChange.ToString(), DataRow, BaseDetail));
			control1.AddAttribute("data-name", Name);

			control1.AddAttribute("value", Value);
			control1.AddAttribute("data-type", "text");

			HtmlTag tagOptions = Tag.Add(Item.Id.ToString(), "div");
			tagOptions.Class.Append("sp-widget-items");
			tagOptions.Class.Append("sp-suggest-items");


			return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}
	}

	/// <summary>
	/// Returns null for an empty value, so an unfilled suggest adds no filter. Otherwise the title
	/// starts as the raw value and may be replaced by running the OnTitle event of the object
	/// behind the item's action. For Name "CityId" and Value "5" the condition text is "CityId=5",
	/// and the display text joins the form title, the condition title and the resolved title,
	/// combined with "and".
	/// </summary>
	public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		if (!string.IsNullOrEmpty(Value))
		{
			string Title = Value;
			if (Item.Action.Length > 0)
			{
				string ItemAction = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
				// The program id falls back to Code.UserProgram when the user has no current
				// program.
				int ProgramId = Code.UserProgram;
				if (User.Program(RunOption) != null)
				{
					ProgramId = User.Program(RunOption).ProgramId;
				}
				ActionItem aItem;

				// An action starting with '/' is resolved as a URL; anything else is looked up by
				// name in the program's action table.
				if (ItemAction.StartsWith('/'))
				{
					aItem = Application.Actions.CheckUrl(ProgramId, ItemAction);
				}
				else
				{
					aItem = Application.Actions[ProgramId, ItemAction];
				}

				if (aItem != null)
				{
					// The action's object is opened on first use and stored on the shared
					// ActionItem, so later calls reuse it. An id of 0 leaves it null, and the
					// OnTitle step is then skipped.
					if (aItem.Object == null)
					{
						int ObjectId = aItem.GetActionId(User, RunOption, out ActionMessage Message);
						if (ObjectId != 0)
						{
							aItem.Object = ObjectHandler.Open(User, RunOption, ObjectId, true, true);
						}
					}
					if (aItem.Object != null && aItem.Object.CheckOption(ObjectEvent.OnTitle))
					{
						// The OnTitle action receives the value under both "Id" and the field's
						// own name.
						using (JsonList Detail = new JsonArray())
						{
							Detail.Add("Id", Value);
							Detail.Add(Item.GetFieldName(User, RunOption, DataRow, BaseDetail), Value);
							Title = ObjectCompiler.RunObjectAction(User, RunOption,aItem.Object.Options, ObjectEvent.OnTitle, DataRow, Detail, false, false).ToString();
						}
					}
				}
			}
			string TitleForm = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
			return new AdvObjectCondition(Item, ConditionQuery(User, RunOption, Item, Value, DataRow, BaseDetail), Name + "=" + Value, TitleForm + " " + ConditionTitle(User, Item) + " " + Title, Value, "and");
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Lists the component's configurable option keys with help text, on top of the base options
	/// every object provides.
	/// </summary>
	public override JsonList Options()
	{
		JsonList Item = ObjectHandler.BaseOptions();

		Item.Add("ultra-target", "Input Id for return Selected Value");
		Item.Add("ultra-field", "Name Of Field for run Search Form");
		Item.Add("ultra-change", "Name Of Field for run Search Form");

		Item.Add("SuggestMode", "");
		Item.Add("SuggestLoad", "");
		Item.Add("IsReset", "false and True Default True");
		Item.Add("ResetTitle", "ResetTitle");

		Item.Add("location", "location:=search");

		return Item;
	}

	/// <summary>
	/// Marks the instance disposed, then lets the base class release its resources.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		disposed = true;

		// Call Dispose in the base class.
		base.Dispose(true);

	}
}
