/*
 * Renders a palette of clickable color swatches, one for each entry that CompileCollection
 * returns, inside an sp-color-board div, and passes the markup on through DrawAppend. Without a
 * _Target attribute the board makes its own hidden input, named after the item, to carry the
 * chosen value. With _Target set, as HtmlColorPicker does, the swatches write into that other
 * widget's inputs instead. Each swatch click writes the option name into the target and the option
 * text into the target's underscore-prefixed twin.
 */
using System.Xml.Serialization;

using EllaRio;

public class HtmlColorBoard : ComponentElement {

	public HtmlColorBoard() {
		_Id = (int)ComponentType.ColorBoard;
		_Name = ComponentType.ColorBoard.ToString();
		_Category = ComponentCategory.Form;
		_Icon = "/themes/base/images/elements/ColorBoard.png";
		_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.Required, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
		_ReadOnlyAttribute = "disabled";
	}

	public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "")) {
			Tag.Class.Append("sp-color-board");
			string Target = Name;
			// _Target sends every swatch click to another control, so Target falls back to the
			// item's own name only for a standalone board.
			if (Item.CheckAttribute(ItemAttribute._Target)) {
				Target = Item.GetAttribute(ItemAttribute._Target);
			}
			// The hidden input is made only for a standalone board. A targeted board depends on
			// the target widget already having inputs with ids Target and "_" + Target.
			if (!Item.CheckAttribute(ItemAttribute._Target)) {
				HtmlTagSingle TagHidden = Tag.AddSingle(Item.Id.ToString(), "input", "hidden");
				TagHidden.Id = Name;
				string TagHiddenAttributes = string.Empty;
				if (Item.Ultra != null) {
					TagHiddenAttributes = Item.Ultra.ToString();
				}
				TagHidden.Ultra = ActionEditor(User, RunOption, Item, "", TagHiddenAttributes, DataRow, BaseDetail);
				TagHidden.AddAttribute("data-name", Name);
				TagHidden.AddAttribute("value", Value);
				TagHidden.AddAttribute("data-default", Value);
			}
			HtmlTag TagItems = Tag.Add(Item.Id.ToString(), "div");
			TagItems.Class.Append("sp-color-items");
			using (JsonList Collection = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out bool Simple)) {
				foreach (JsonItem Option in Collection) {
					HtmlTag TagItem = TagItems.Add(Item.Id.ToString(), "div");
					TagItem.Class.Append("sp-color-item");
					HtmlTag TagColor = TagItem.Add(Item.Id.ToString(), "div");
					TagColor.Class.Append("sp-color");
					string ColorName = Option.Name;
					// A swatch is marked active when the current value equals either the option
					// text or the option name, so a value stored in either form highlights the
					// same swatch.
					if (Code.Equal(Value, Option.ToString())) {
						TagColor.Class.Append("sp-color-active");
					} else {
						if (Code.Equal(Value, Option.Name)) {
							TagColor.Class.Append("sp-color-active");
						}
					}
					TagColor.Style.Append("background-color:" + ColorName);
					// With Target "color" and option name "red", this builds
					// click(set('color','red'));click(set('_color', ...)), with the option text as
					// the second value.
					TagColor.Ultra = "ultra=\"click(set('" + Target + "','" + ColorName + "'));click(set('_" + Target + "','" + Option.ToString() + "'))\"";
					TagColor.AddAttribute("aria-label", ColorName);
					TagColor.AddAttribute("title", Option.ToString());
				}
			}
			return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
		}
	}

	public override JsonList Options() {
		return new JsonArray();
	}

	protected override void Dispose(bool disposing) {
		if (!disposed) {
			disposed = true;
		}
		base.Dispose(true);
	}
}
