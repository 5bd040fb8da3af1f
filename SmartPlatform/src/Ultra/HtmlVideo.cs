/*
 * Renders a video component as an HTML5 video element with controls and one source whose src is
 * the item's trimmed value. DrawList decides by draw position whether the video appears. Body and
 * form-field positions defer to the base list drawing, list and card cells get nothing, and other
 * positions draw it only when visible.
 */
using System;
using System.Data;

	public class HtmlVideo : ComponentElement {

		public HtmlVideo() {
			_Id = 54;
			_Name = ComponentType.Video.ToString();
			_Category = ComponentCategory.Page;
			_Icon = "/themes/base/images/elements/Video.png";
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
			_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "video")) {
				Tag.Class.Append("sp-video");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (!Item.Style.IsNullOrEmpty())
					Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				Tag.AddAttribute("autobuffer", "autobuffer");
				Tag.AddAttribute("controls", "");
				// The source is a child added via AddSingle, and its value is trimmed so
				// surrounding whitespace does not reach the src attribute.
				Tag.AddSingle(Item.Id.ToString(), "source", "").AddAttribute("src", Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)));
				// Ultra settings are built by a short-lived HtmlUltra and attached to the tag
				// before the tag is drawn.
				if (Item.HasUltra()) {
					using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, "")) {
						Tag.Ultra = Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
					}
				}
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
			}
		}

		public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			switch (DrawOption.Position) {
				case DrawPosition.Body:
				case DrawPosition.FormField:
					return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
				case DrawPosition.ListCell:
				case DrawPosition.CardCell:
					return new ActionResult();
			}
			// An empty ItemVisible draws the video; otherwise CheckVisible decides, and a hidden
			// item yields Code.Empty().
			if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail)) {
				return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
			} else {
				return new ActionResult(Code.Empty());
			}
		}

		public override JsonList Options() {
			return new JsonArray();
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				// 设置资源已被清理
				disposed = true;
			}
			base.Dispose(true);
		}
	}
