/*
 * Draws a single sp-color div whose background is the item's value, giving a color preview. An
 * empty value gets a dashed gray border instead, so the box stays visible without a color.
 * HtmlColorPicker adds one of these as a child item named with a "-color" suffix. Its hidden
 * input's change handler calls setcolor on that name.
 */
using System.Xml.Serialization;

using EllaRio;

internal class HtmlColorLabel : ComponentElement {

	public HtmlColorLabel() {
		_Id = (int)ComponentType.ColorLabel;
		_Name = ComponentType.ColorLabel.ToString();
		_Category = ComponentCategory.Form;
		_Icon = "/themes/base/images/elements/ColorLabel.png";
		_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
		_ReadOnlyAttribute = "disabled";
	}

	public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "")) {
			// The div takes the item's name as its id so that a script such as setcolor can find
			// it by that name.
			Tag.Id = Name;
			Tag.Class.Append("sp-color");
			Tag.AddAttribute("aria-label", Value);
			if (!string.IsNullOrEmpty(Value)) {
				Tag.Style.Append("background-color:" + Value);
			} else {
				Tag.Style.Append("border:1px dashed gray");
			}
			Tag.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
			Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _Attributes, _ReadOnlyAttribute);
			return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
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
