/*
 * Draws a tooltip or pop-over for one item. Draw either hands the item to the base loading helpers
 * or calls DrawWeb, which builds the tag, an icon image and a text div. The text div is filled
 * from child items first, otherwise from the compiled value. The finished markup goes through
 * DrawAppend.
 */
using System;
	/// <summary>
	/// Tooltip element; the type sets the tag name, the role and the sp- class prefix, so Tooltip
	/// and PopOver share one template.
	/// </summary>
	public class HtmlTooltip : ComponentElement {

		public HtmlTooltip() {
			_Id = 61;
			_Name = ComponentType.Tooltip.ToString();
			_Category = ComponentCategory.Global;
			_Icon = "/themes/base/images/elements/Timer.png";
			_Types = new string[] { HtmlTooltipType.Tooltip.ToString(), HtmlTooltipType.PopOver.ToString() };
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
			// Unlike the scroll element, the Type attribute is evaluated against the user, run
			// option and data row, and Tooltip is the fallback passed to ToEnum.
			HtmlTooltipType Type = HtmlTooltipType.Tooltip;
			if (Item.CheckAttribute(ItemAttribute.Type))
				Type = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTooltipType.Tooltip);
			// Every name below comes from the lower-cased type. With PopOver the tag is popover,
			// the classes are sp-popover, sp-popover-image and sp-popover-text, and ultra-role is
			// popover.
			using (var Tag = new HtmlTag(Item.Id.ToString(), Type.ToString().ToLower())) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				Tag.Class.Append("sp-" + Type.ToString().ToLower());
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (!Item.Style.IsNullOrEmpty())
					Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				Tag.AddAttribute("ultra-role", Type.ToString().ToLower());
				var Img = Tag.AddImage(Item.Id.ToString());
				// Item.Title is dereferenced without a null check, so an item with no title throws
				// here.
				Img.Title = Item.Title.ToString();
				// The icon path is resolved through User.GetIcon with the run option rather than
				// written as a fixed source.
				Img.Source = User.GetIcon(RunOption, "/object/black/tooltip.png");
				Img.Class.Append("sp-" + Type.ToString().ToLower() + "-image");
				var Span = Tag.Add(Item.Id.ToString(), "div");
				Span.Class.Append("sp-" + Type.ToString().ToLower() + "-text");
				// Children win over the value, and a null or empty value with no children leaves
				// the text div empty.
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Span.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null && !Item.Value.IsNullOrEmpty()) {
					Span.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
				}
				return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
			}
		}

		/// <summary>
		/// Returns null, so callers must cope with a missing option list, while the scroll and
		/// timer elements return an empty array.
		/// </summary>
		public override JsonList Options() {
			return null;
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				// 设置资源已被清理
				disposed = true;
			}
			base.Dispose(true);
		}
	}
