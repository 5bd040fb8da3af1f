/*
 * Renders a progress component in one of three layouts chosen by the item's Type attribute. Normal
 * draws either the item's children or a single bar whose width is the value as a whole-number
 * percentage of the maximum. Step draws a numbered list styled by each child's value, and Vertical
 * yields empty output. Draw collects the chosen layout's output into one ActionResult.
 */
using System;
using System.Data;

	internal class HtmlProgress : ComponentElement {

		public HtmlProgress() {
			_Id = 47;
			_Name = ComponentType.ProgressBar.ToString();
			_Category = ComponentCategory.Page;
			_Icon = "/themes/base/images/elements/Progress.png";
			_Types = new string[] { HtmlProgressBarType.Normal.ToString(), HtmlProgressBarType.Vertical.ToString(), HtmlProgressBarType.Step.ToString() };
			_Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			// Normal is used when the item has no Type attribute; otherwise the raw attribute goes
			// to Code.ToEnum with Normal as its default.
			HtmlProgressBarType Type = HtmlProgressBarType.Normal;
			if (Item.CheckAttribute(ItemAttribute.Type))
				Type = Code.ToEnum(Item.GetAttribute(ItemAttribute.Type), HtmlProgressBarType.Normal);
			ActionResult Result = new ActionResult();
			switch (Type) {
				case HtmlProgressBarType.Vertical:
					Result.Append(Vertical(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
				case HtmlProgressBarType.Step:
					Result.Append(Step(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
				default:
					Result.Append(Normal(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
					break;
			}
			return Result;
		}

		public ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "app-progress")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				Tag.Class.Append("sp-progress");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				// Any non-null child list takes this branch, even an empty one, and then no bar is
				// drawn.
				if (Item != null && Item.GetItems() != null) {
					Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
				} else {
					var Span = Tag.Add(Item.Id.ToString(), "progress-bar");
					Span.Class.Append("sp-progress-bar");
					// The item's class is appended to the bar as well as to the outer tag.
					if (!Item.Class.IsNullOrEmpty())
						Span.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
					// MinVal is copied as text into the min attribute only; the width below is
					// measured from zero, not from it.
					string MinVal = "0";
					if (!string.IsNullOrEmpty(Item.ItemMinValue))
						MinVal = Item.ItemMinValue;
					// A missing or non-integer maximum such as "50.5" leaves 100.
					int MaxVal = 100;
					if (!string.IsNullOrEmpty(Item.ItemMaxValue) && int.TryParse(Item.ItemMaxValue, out int _MaxVal)) {
						MaxVal = _MaxVal;
					}
					Span.AddAttribute("min", MinVal);
					Span.AddAttribute("max", MaxVal.ToString());
					string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
					// A value that is empty or not an integer, for example "45.5", counts as 0.
					int Number = 0;
					if (!string.IsNullOrEmpty(Value) && int.TryParse(Value, out int _Number)) {
						Number = _Number;
					}

					// Integer division runs before the result widens to decimal, so the percentage
					// truncates: value 1 with max 3 gives 33, not 33.33. A maximum of 0 gives
					// 0%, and values above the maximum produce widths over
					// 100%.
					decimal result = 0;
					// Example: value 45 with max 200 gives 4500 / 200 = 22, so the style reads
					// width:22% and the bar text is 22%.
					result = MaxVal == 0 ? 0 : Number * 100 / MaxVal;
					Span.Style.Append("width:" + result + "%");
					Span.InnerHtml.Append(result + "%");
				}
				// The Normal layout passes its markup through DrawAppend together with the item,
				// whereas Step returns the Tag.Draw output directly.
				return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
			}
		}

		public ActionResult Vertical(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			return new ActionResult("");
		}

		public ActionResult Step(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			using (var Tag = new HtmlTag(Item.Id.ToString(), "ul")) {
				Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				Tag.Class.Append("sp-step");
				if (!Item.Class.IsNullOrEmpty())
					Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				if (Item != null && Item.GetItems() != null) {
					// Step numbers start at 1 and follow the order of the child list.
					int I = 1;
					foreach (ObjectItem SubItem in Item.GetItems()) {
						var LI = Tag.Add(SubItem.Id.ToString(), "li");
						LI.Class.Append("sp-step-item");
						// Value is compared case-insensitively: "true" adds sp-step-active,
						// "canceled" adds sp-step-canceled and "false" adds sp-step-fail; a null
						// or other value leaves only sp-step-item. Example: children valued TRUE,
						// canceled and empty render spans 1, 2 and 3 with active, canceled and no
						// extra class.
						if (SubItem.Value != null) {
							if (string.Equals(SubItem.Value.ToString(), "true", StringComparison.OrdinalIgnoreCase)) {
								LI.Class.Append("sp-step-active");
							} else if (string.Equals(SubItem.Value.ToString(), "canceled", StringComparison.OrdinalIgnoreCase)) {
								LI.Class.Append("sp-step-canceled");
							} else if (string.Equals(SubItem.Value.ToString(), "false", StringComparison.OrdinalIgnoreCase)) {
								LI.Class.Append("sp-step-fail");
							}
						}
						// The number span is written first and the child's title follows it inside
						// the same li.
						LI.InnerHtml.Append("<span>" + (I++) + "</span>");
						LI.InnerHtml.Append(SubItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
					}
				}
				return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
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
