/*
 * Draws a text color input, a hidden input holding the stored value, and an embedded
 * HtmlColorBoard palette. The visible input has id "_" + Name and the hidden one has id Name. The
 * board gets _Target = Name, so a swatch click fills both inputs. The hidden input's change
 * handler refreshes a ColorLabel preview named Name + "-color". The child items, the preview and
 * an optional reset icon, are attached to the item only on the first draw, while it has none yet.
 */
using System;
using System.Xml.Serialization;

using EllaRio;

internal class HtmlColorPicker : ComponentElement {

	public HtmlColorPicker() {
		_Id = (int)ComponentType.ColorPicker;
		_Name = ComponentType.ColorPicker.ToString();
		_Category = ComponentCategory.Form;
		_Icon = "/themes/base/images/elements/ColorPicker.png";
		_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.Required, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
		_ReadOnlyAttribute = "disabled";
	}

	public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
		// The child items are kept on the item, so later draws reuse them, including the preview
		// value taken at that first draw.
		if (Item.GetItems() == null) {
			Item.SetItems(new AdvObjectItems());
			bool IsShowReset = true;
			// IsShowReset defaults to true. The attribute removes the reset icon only when
			// CheckBoolean reads it as false.
			if (Item.CheckAttribute(ItemAttribute.IsShowReset)) {
				IsShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));
			}
			// A disabled or read-only item gets only a plain preview, with no click action and no
			// reset icon.
			if ((IsShowReset) && (!Item.ItemIsDisabled) && (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))) {
				using (AdvObjectItem ItemColor = new AdvObjectItem(Name + "-color", ComponentType.ColorLabel)) {
					string Title = User.Title(Titles.Color);
					ItemColor.Title = new AdvObjectPart(Title);
					ItemColor.Value = new ActionResult(Value);
					ItemColor.Class.Append("sp-icon-clear");
					ItemColor.Ultra = new HtmlUltra("click(color('" + Name + "'));");
					Item.GetItems().Add(ItemColor);
				}
				using (AdvObjectItem ItemReset = new AdvObjectItem("Reset", ComponentType.Icon)) {
					string Title = User.Title(Titles.Reset);
					if (Item.CheckAttribute(ItemAttribute.ResetTitle)) {
						Title = Item.GetAttribute(ItemAttribute.ResetTitle);
					}
					ItemReset.Title = new AdvObjectPart(Title);
					ItemReset.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
					ItemReset.Value = new ActionResult(Title);
					ItemReset.Class.Append("sp-icon-clear");
					// The clear action names both inputs, "_" + Name and Name, so the visible text
					// and the stored value are emptied together.
					ItemReset.Ultra = new HtmlUltra("click(clear('_" + Name + "|" + Name + "'));");
					Item.GetItems().Add(ItemReset);
				}
			} else {
				using (AdvObjectItem ItemColor = new AdvObjectItem(Name + "-color", ComponentType.ColorLabel)) {
					string Title = User.Title(Titles.Color);
					ItemColor.Title = new AdvObjectPart(Title);
					ItemColor.Value = new ActionResult(Value);
					Item.GetItems().Add(ItemColor);
				}
			}
		}
		using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "")) {
			Tag.Class.Append("sp-widget sp-f-widget");
			HtmlTagSingle Input = Tag.AddSingle(Item.Id.ToString(), "input", "text");
			Input.Id = "_" + Name;
			Input.AddAttribute("placeholder", Item.ItemPlaceHolder);
			Input.Class.Append("sp-f-suggest");
			if (!Item.Class.IsNullOrEmpty()) {
				Input.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
			}
			Input.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
			Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
			Input.AddAttribute("value", Value);
			HtmlTagSingle Hidden = Tag.AddSingle(Item.Id.ToString(), "input", "text");
			Hidden.Id = Name;
			Hidden.Class.Append("sp-none");
			// For Name "tone" this gives change(setcolor(tone-color,this));, which comes before
			// any ultra set on the item itself.
			string Changes = "change(setcolor(" + Name + "-color,this));";
			string Ultra = string.Empty;
			if (Item.Ultra != null) {
				Ultra = Item.Ultra.ToString();
			}
			Hidden.Ultra = Attribute("ultra", Changes + Ultra);
			Hidden.Style.Append("display:none");
			Hidden.AddAttribute("data-name", Name);
			Hidden.AddAttribute("value", Value);
			Hidden.AddAttribute("data-type", "text");
			HtmlTag TagItems = Tag.Add(Item.Id.ToString(), "div");
			TagItems.Class.Append("sp-widget-items");
			using (AdvObjectItem ItemBoard = new AdvObjectItem(Name + "-board", ComponentType.ColorBoard)) {
				// The board is built from the picker's attributes plus _Target. It shares the
				// picker's action, value and data but draws no hidden input of its own.
				ItemBoard.Attributes = new JsonObject(Item.Attributes);
				ItemBoard.AddAttribute(ItemAttribute._Target, Name);
				ItemBoard.Action = Item.Action;
				ItemBoard.Value = Item.Value;
				ItemBoard.Data = Item.Data;
				TagItems.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, ItemBoard, DrawOption, DataRow, BaseDetail));
			}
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
