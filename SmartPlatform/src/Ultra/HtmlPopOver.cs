/*
 * Registers and renders a pop-over component: the constructor fills in its catalogue metadata,
 * Draw picks a deferred loading path or immediate rendering, and DrawWeb builds the markup. The
 * markup is an outer tag marked with ultra-role "popover". It holds a label that gets only classes
 * and a body div filled from child items or, failing that, from the item's compiled value.
 */
using System;
	internal class HtmlPopOver : ComponentElement {

		public HtmlPopOver() {
			_Id = 142;
			_Name = ComponentType.PopOver.ToString();
			_Category = ComponentCategory.Global;
			_Icon = "/themes/base/images/elements/Timer.png";
			_Types = new string[] { HtmlPopOverType.Icon.ToString(), HtmlPopOverType.Label.ToString(), HtmlPopOverType.IconLabel.ToString() };
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
			_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			// When the item loads lazily for this option, its ItemLoading mode picks the inherited
			// After, Continuous or Manual path; any other mode, or no lazy loading, renders at
			// once through DrawWeb.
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
				Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlPopOverType.Label);
			using (var Tag = new HtmlTag(Item.Id.ToString(), "PopOver")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (!Item.Style.IsNullOrEmpty())
					Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				var Label = Tag.Add(Item.Id.ToString(), "label");
				Label.Class.Append("sp-popover-body");
				Label.Class.Append("sp-popover");
				Tag.AddAttribute("ultra-role", "popover");
				var Span = Tag.Add(Item.Id.ToString(), "div");
				Span.Class.Append("sp-popover-body");
				// Child items take precedence over Value; when there are no children and Value is
				// null or empty, the body div stays empty.
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Span.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null && !Item.Value.IsNullOrEmpty()) {
					Span.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
				}
				// Tag.Draw runs before the using block disposes Tag, so the returned result holds
				// the finished markup.
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		public override JsonList Options() {
			// Returns null, unlike the empty JsonArray returned by the progress and video
			// components.
			return null;
		}

	}
