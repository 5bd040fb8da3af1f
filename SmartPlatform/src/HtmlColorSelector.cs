/*
 * Draws a text input for typing a color beside a hidden input that holds the stored value. It uses
 * the "colorselector" role where HtmlColorPicker uses "suggest", and it has no embedded palette.
 * The item's own ultra and an optional Ultra_Change script are joined into one handler string on
 * the hidden input. A reset icon is attached once, on a draw where the item has no child items and
 * is neither disabled nor read-only.
 */
using System;
using System.Xml.Serialization;
using System.Text;

using EllaRio;

internal class HtmlColorSelector : ComponentElement {

	public HtmlColorSelector() {
		_Id = (int)ComponentType.ColorSelector;
		_Name = ComponentType.ColorSelector.ToString();
		_Category = ComponentCategory.Form;
		_Icon = "/themes/base/images/elements/ColorSelector.png";
		_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.Required, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
		_ReadOnlyAttribute = "disabled";
	}

	public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		StringBuilder Changes = new StringBuilder();
		if (Item.Ultra != null) {
			Changes.Append(Item.Ultra.ToString());
		}
		// Ultra_Change is wrapped as change(run(...)) and placed after the item's ultra, with a
		// semicolon added if one is missing. For example, ultra "click(x)" with Ultra_Change "go"
		// becomes click(x);change(run(go));.
		if (Item.CheckAttribute(ItemAttribute.Ultra_Change)) {
			if (!Changes.ToString().EndsWith(";")) {
				Changes.Append(";");
			}
			Changes.Append("change(run(" + Item.GetAttribute(ItemAttribute.Ultra_Change) + "));");
		}
		HtmlClass Class = new HtmlClass("sp-f-suggest");
		if (!Item.Class.IsNullOrEmpty()) {
			Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
		}
		bool IsShowReset = true;
		if (Item.CheckAttribute(ItemAttribute.IsShowReset)) {
			IsShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));
		}
		// Unlike HtmlColorPicker, the no-items check is joined with the reset conditions. An item
		// that is disabled or read-only on one draw gets no items, and the check runs again on the
		// next draw.
		if ((Item.GetItems() == null) && (IsShowReset) && (!Item.ItemIsDisabled) && (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))) {
			Item.SetItems(new AdvObjectItems());
			using (AdvObjectItem ItemReset = new AdvObjectItem("Reset", ComponentType.Icon)) {
				string Title = User.Title(Titles.Reset);
				if (Item.CheckAttribute(ItemAttribute.ResetTitle)) {
					Title = Item.GetAttribute(ItemAttribute.ResetTitle);
				}
				ItemReset.Title = new AdvObjectPart(Title);
				ItemReset.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
				ItemReset.Class.Append("sp-icon-clear");
				// Clearing "_" + Name and Name empties the visible text and the stored value
				// together.
				ItemReset.Ultra = new HtmlUltra("click(clear('_" + Name + "|" + Name + "'))");
				Item.GetItems().Add(ItemReset);
			}
		}
		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "")) {
			Tag.Class.Append("sp-widget sp-f-widget");
			HtmlTagSingle Input = Tag.AddSingle(Item.Id.ToString(), "input", "text");
			Input.Id = "_" + Name;
			Input.Class.Append("sp-f-suggest");
			if (!Item.Class.IsNullOrEmpty()) {
				Input.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
			}
			Input.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "colorselector", true), "", DataRow, BaseDetail);
			Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
			Input.AddAttribute("value", Value);
			HtmlTagSingle Hidden = Tag.AddSingle(Item.Id.ToString(), "input", "text");
			Hidden.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
			Hidden.Class.Append("sp-none");
			// The hidden input gets no ultra attribute at all when neither the item ultra nor
			// Ultra_Change is set.
			if (Changes.Length > 0) {
				Hidden.Ultra = Attribute("ultra", Changes.ToString());
			}
			Hidden.Style.Append("display:none");
			Hidden.AddAttribute("data-name", Name);
			Hidden.AddAttribute("value", Value);
			Hidden.AddAttribute("data-type", "text");
			HtmlTag TagItems = Tag.Add(Item.Id.ToString(), "div");
			TagItems.Class.Append("sp-widget-items");
			return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
		}
	}

	public override JsonList Options() {
		return ObjectHandler.BaseOptions();
	}

	protected override void Dispose(bool disposing) {
		if (!disposed) {
			disposed = true;
		}
		base.Dispose(true);
	}
}
