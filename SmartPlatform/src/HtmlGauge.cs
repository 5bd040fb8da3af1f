/*
 * Renders a gauge whose pointer rotation, 0 to 180 degrees, is computed on the server from the
 * item's value and its min and max. Draw reads the Type attribute to choose a path. NoContainer
 * builds the bare gauge markup. Platform wraps that same markup in an app-gauge container, or
 * falls back to the bare gauge when the draw option asks for no container. DrawList decides per
 * draw position whether to use the base list drawing, nothing, or the full Draw.
 */
using System;
using System.Data;

/// <summary>
/// Description of Gauge.
/// </summary>
public class HtmlGauge : ComponentElement
{
		#region Constructors and destructors  -----------------------------------

		/// <summary>
		///   Initialize Component
		/// </summary>
		public HtmlGauge()
		{
				_Id = (int)ComponentType.Gauge;
				_Name = ComponentType.Gauge.ToString();

				_Category = ComponentCategory.Page;//Serveside --> Client Controler
				_Icon = "/themes/base/images/elements/Gauge.png";

				// NoContainer selects the bare gauge; any other or unparsable Type value takes the
				// Platform path.
				_Types = new string[] { HtmlGaugeType.Gauge.ToString(), HtmlGaugeType.NoContainer.ToString() };
				_Attributes = new ComponentAttribute[] {
				ComponentAttribute.Class,
				ComponentAttribute.Style,
				ComponentAttribute.Readonly,
				ComponentAttribute.Disable
			};
				_ReadOnlyAttribute = "disabled";
		}

		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				HtmlGaugeType TempGauge = HtmlGaugeType.Gauge;
				if (Item.CheckAttribute(ItemAttribute.Type))
				{
						TempGauge = Code.ToEnum<HtmlGaugeType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGaugeType.Gauge);
				}

				if (TempGauge == HtmlGaugeType.NoContainer)
				{
						return (NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
				}
				else
				{
						return (Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
				}
		}

		public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				int Min = 0;
				if (string.IsNullOrEmpty(Item.ItemMinValue) == false && !int.TryParse(Item.ItemMinValue, out Min))
				{
						Min = 0;
				}

				int Max = 100;
				// A failed TryParse writes 0 to Max, so this branch is what restores the 100
				// default.
				if (string.IsNullOrEmpty(Item.ItemMaxValue) == false && !int.TryParse(Item.ItemMaxValue, out Max))
				{
						Max = 100;
				}

				float Degree = 0;
				float Val;
				// An unparsable value leaves Val at 0 through TryParse's out parameter, and Degree
				// stays 0. Example: with Min 0 and Max 100, Val 25 gives 25 / 100 * 180 = 45
				// degrees. Val 150 is out of range, becomes 0 and gives 0 degrees. With Min 20 and
				// Max 120, Val 5 becomes 0 and gives (0 - 20) / 100 * 180 = -36 degrees.
				if (float.TryParse(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail), out Val))
				{
						if (Val < Min || Val > Max)
						{
								Val = 0;
						}
						// Val is a float, so the division is floating point and the fraction is
						// not truncated.
						Degree = (Val - Min) / (Max - Min) * 180;
				}

				using HtmlTag html = new HtmlTag(Item.Id.ToString(), "gauge");
				html.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				html.Class.Append("sp-gauge");

				if (Item.Class.IsNullOrEmpty() == false)
				{//CheckForNull
						html.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				}

				if (Item.Style.IsNullOrEmpty() == false)
				{
						html.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				}

				html.Add(Item.Id.ToString(), "div").Class.Append("sp-gauge-circle");

				html.Add(Item.Id.ToString(), "div").Class.Append("sp-gauge-center");

				HtmlTag Gdata = html.Add(Item.Id.ToString(), "div");
				Gdata.Class.Append("sp-gauge-data");
				// The rotation is written with the round-trip "R" format and the user's number
				// format from RunOption.
				Gdata.Style.Append("transform:rotate(" + Degree.ToString("R", User.NumberFormat(RunOption).Format) + "deg);");

				HtmlTag Title = html.Add(Item.Id.ToString(), "div");
				Title.Class.Append("sp-gauge-title");
				// The label shows Val after the range check, so an out-of-range value is displayed
				// as 0.
				Title.InnerHtml.Append("<label id=\"percent\">" + Val.ToString("R", User.NumberFormat(RunOption).Format) + "</label><br/>");

				HtmlTag titletext = html.Add(Item.Id.ToString(), "div");
				titletext.Class.Append("sp-center");
				titletext.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

				if (Item.HasUltra())
				{
						using HtmlUltra htmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
						html.Ultra = htmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
				}

				return new ActionResult(html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}

		public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail) == false)
				{
						// With no container this is exactly the NoContainer output, so both Type
						// values then render the same markup.
						return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
				}

				using HtmlTag htmlTag = new HtmlTag(Item.Id.ToString(), "app-gauge");
				htmlTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
				htmlTag.Class.Append("sp-d-gauge");
				// Item Class and Style go on the inner gauge tag; only ClassContainer reaches this
				// wrapper.
				if (Item.CheckAttribute(ItemAttribute.ClassContainer))
				{
						htmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
				}
				htmlTag.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
				htmlTag.AddAttribute("data-parent", "0");

				return new ActionResult(htmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}

		public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				// Edit forms use the base list drawing, View and PrintView give an empty result,
				// and every other position draws the full gauge.
				switch (DrawOption.Position)
				{
						case DrawPosition.FormEdit:
						case DrawPosition.FormEditNew:
								return (base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
						case DrawPosition.View:
						case DrawPosition.PrintView:
								return new ActionResult();
						default:
								return (Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
				}
		}

		#endregion

		#region Database  -------------------------------------------------------

		public override JsonList Options()
		{
				JsonArray Setup = new JsonArray();
				Setup.Add("ClassContainer", "ClassContainer:=;");

				return Setup;
		}
		#endregion

		#region IDisposable  ----------------------------------------------------

		/// <summary>
		/// Only sets the disposed flag; base.Dispose receives true on every call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
				if (!this.disposed)
				{
						this.disposed = true;
				}
				base.Dispose(true);
		}
		#endregion
}
