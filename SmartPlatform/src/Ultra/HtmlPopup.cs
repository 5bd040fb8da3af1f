/*
 * Renders a popup component in the same shape as the pop-over: the constructor sets catalogue
 * metadata, Draw chooses between deferred loading modes and immediate drawing, and DrawWeb builds
 * the HTML. Output is a "popup" tag with ultra-role "popup", a label styled sp-popup and a body
 * div for nested items or compiled text.
 */
using System;
	internal class HtmlPopup : ComponentElement {

		public HtmlPopup() {
			// Sets the registry metadata: id 141, Global category, the Icon, Label and IconLabel
			// types and the allowed attributes.
			_Id = 141;
			_Name = ComponentType.Popup.ToString();
			_Category = ComponentCategory.Global;
			_Icon = "/themes/base/images/elements/Timer.png";
			_Types = new string[] { HtmlPopupType.Icon.ToString(), HtmlPopupType.Label.ToString(), HtmlPopupType.IconLabel.ToString() };
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
			_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			if (Item.IsLoading(DrawOption)) {
				switch (Item.ItemLoading) {
					case DrawLoading.After:
						return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					case DrawLoading.Continuous:
						return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					case DrawLoading.Manual:
						return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					default:
						return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
				}
			} else {
				return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
			}
		}

		public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			if (Item.CheckAttribute(ItemAttribute.Type))
				Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlPopupType.Label);
			using (var Tag = new HtmlTag(Item.Id.ToString(), "popup", "")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (!Item.Style.IsNullOrEmpty())
					Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				var Label = Tag.Add(Item.Id.ToString(), "label");
				Label.Class.Append("sp-popup-body");
				Label.Class.Append("sp-popup");
				Tag.AddAttribute("ultra-role", "popup");
				var Span = Tag.Add(Item.Id.ToString(), "div");
				Span.Class.Append("sp-popup-body");
				// Nested items are compiled with the same DrawOption through
				// ElementCompiler.ParserObjects; Value is run through UltraCompiler only when
				// there are no children.
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Span.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null && !Item.Value.IsNullOrEmpty()) {
					Span.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
				}
				// The result is built inside the using block, before Tag is disposed.
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		public override JsonList Options() {
			// No option list: this returns null, so callers reading Options get no JsonList for
			// popups.
			return null;
		}
	}
