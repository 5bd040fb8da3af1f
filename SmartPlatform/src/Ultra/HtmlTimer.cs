/*
 * Draws a timer tag carrying the sp-timer class plus any compiled extra classes and styles, with
 * the clock reading as its text, then passes the drawn markup through DrawAppend.
 */
using System;
using System.Timers;

	/// <summary>
	/// Timer element; renders the server's local time as of drawing, formatted with the current
	/// culture, so the text is fixed at render time.
	/// </summary>
	public class HtmlTimer : ComponentElement {

		public HtmlTimer() {
			_Id = 65;
			_Name = ComponentType.Timer.ToString();
			_Category = ComponentCategory.Global;
			_Icon = "/themes/base/images/elements/Timer.png";
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
			_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "timer")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				Tag.Class.Append("sp-timer");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (!Item.Style.IsNullOrEmpty())
					Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				Tag.InnerHtml.Append(DateTime.Now.ToString());
				// Instead of wrapping the drawn string in an ActionResult directly, it is handed
				// to the base DrawAppend together with the item and the drawing context.
				return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
			}
		}

		public override JsonList Options() {
			using JsonList Object = new JsonArray();
			return Object;
		}

		/// <summary>
		/// Marks the element disposed only once; repeated calls skip the flag but still reach the
		/// base Dispose with true.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposed) {
				// 设置资源已被清理
				disposed = true;
			}
			base.Dispose(true);
		}
	}
