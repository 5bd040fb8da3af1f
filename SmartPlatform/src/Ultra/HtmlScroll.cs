/*
 * Draws a scroll container for one item. Draw reads the item's Type attribute and hands off to one
 * of three builders, which differ only in the CSS class they put on the tag. Each builder names
 * the tag from the item and adds any short-code-compiled extra classes. It then fills the body
 * from child items or from the value. DrawForm sends form drawing through the same Draw path, and
 * the class keeps no state beyond the base fields set in the constructor.
 */
using System;
using System.Data;
	/// <summary>
	/// Scroll container; the type picks the CSS class, and the ScrollSnap and LazyLoading types
	/// fall back to the plain scroll.
	/// </summary>
	public class HtmlScroll : ComponentElement {

		/// <summary>
		/// Registers the element's metadata: the five type names offered for selection and the
		/// Class, Style and Disable attributes, with the readonly state expressed through the
		/// disabled attribute.
		/// </summary>
		public HtmlScroll() {
			_Id = 60;
			_Name = ComponentType.Scroll.ToString();
			_Category = ComponentCategory.Page;
			_Icon = "/themes/base/images/elements/Scroll.png";
			_Types = new string[] { HtmlScrollType.Scroll.ToString(), HtmlScrollType.ScrollVertical.ToString(), HtmlScrollType.ScrollHorizontal.ToString(), HtmlScrollType.ScrollSnap.ToString(), HtmlScrollType.LazyLoading.ToString() };
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
			_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			// Scroll is both the starting value and the fallback passed to ToEnum, so an item with
			// no Type attribute draws the plain scroll. The attribute is read through the overload
			// that takes no user, run option or data row, so the chosen type cannot depend on
			// them.
			HtmlScrollType Type = HtmlScrollType.Scroll;
			if (Item.CheckAttribute(ItemAttribute.Type))
				Type = Code.ToEnum(Item.GetAttribute(ItemAttribute.Type), HtmlScrollType.Scroll);
			ActionResult Result = new ActionResult();
			switch (Type) {
				case HtmlScrollType.ScrollVertical:
					Result.Append(Vertical(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
				case HtmlScrollType.ScrollHorizontal:
					Result.Append(Horizontal(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
				default:
					Result.Append(Scroll(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
			}
			return Result;
		}

		/// <summary>
		/// Builds the plain variant. Vertical and Horizontal repeat these steps with only the base
		/// class changed, so any change to the body rules has to be made in all three.
		/// </summary>
		public ActionResult Scroll(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "scroll", "")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				Tag.Class.Append("sp-scroll");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				// Child items take precedence. Otherwise the value is compiled only when the item
				// is marked compiled and the value contains short codes; in every other case it is
				// appended raw.
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null) {
					// For example, on an item whose ItemIsCompiled is false, a value containing
					// short codes is written out with the short codes left as plain text.
					if (Item.ItemIsCompiled && Code.CheckShortCode(Item.Value.ToString()))
						Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
					else
						Tag.InnerHtml.Append(Item.Value);
				}
				// Tag.Draw runs inside the using block, so the markup is produced before the tag
				// is disposed.
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		public ActionResult Vertical(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "scroll", "")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				// The vertical variant uses the sp-scroll-x class.
				Tag.Class.Append("sp-scroll-x");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null) {
					if (Item.ItemIsCompiled && Code.CheckShortCode(Item.Value.ToString()))
						Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
					else
						Tag.InnerHtml.Append(Item.Value);
				}
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		public ActionResult Horizontal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "scroll", "")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				// The horizontal variant uses the sp-scroll-y class.
				Tag.Class.Append("sp-scroll-y");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (Item.GetItems() != null && Item.GetItems().Count > 0) {
					Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else if (Item.Value != null) {
					if (Item.ItemIsCompiled && Code.CheckShortCode(Item.Value.ToString()))
						Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
					else
						Tag.InnerHtml.Append(Item.Value);
				}
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		/// <summary>
		/// Form drawing uses the same output as normal drawing.
		/// </summary>
		public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
		}

		/// <summary>
		/// Returns an empty array rather than null, so callers get a list that holds no options.
		/// </summary>
		public override JsonList Options() {
			return new JsonArray();
		}

		/// <summary>
		/// Sets the disposed flag only the first time. Every call still reaches the base Dispose
		/// with true, whatever the disposing argument was.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposed) {
				// 设置资源已被清理
				disposed = true;
			}
			base.Dispose(true);
		}
	}
