/*
 * Renders a clock component as HTML. Draw sends deferred items to the inherited After, Continuous
 * or Manual handlers and all others to DrawWeb. DrawWeb reads the Type attribute to build the
 * inner clock markup. The digital layout carries a server-side start time plus placeholder hour,
 * minute and second labels. DrawWeb then either returns that markup bare or wraps it in an
 * app-clock container, whose extra classes come from the ClassContainer option declared by
 * Options.
 */
using System;
using System.Data;

/// <summary>
/// Clock
/// Draws a digital clock on the page
/// </summary>
public class HtmlClock : ComponentElement
{

		#region Constructors and destructors  -----------------------------------

		/// <summary>
		///   Initialize Component
		/// </summary>
		public HtmlClock()
		{
				// Id and Name both come from ComponentType.Clock, so the numeric id and the name
				// stay tied to one enum member.
				_Id = (int)ComponentType.Clock;
				_Name = ComponentType.Clock.ToString();

				_Category = ComponentCategory.Global;//Serveside --> Client Controler

				_Icon = "/themes/base/images/elements/Clock.png";

				// Names offered for the Type attribute. DrawWeb converts the chosen string back to
				// HtmlClockType, so each entry must match an enum member name exactly.
				_Types = new string[] { HtmlClockType.Digital.ToString(), HtmlClockType.Analog.ToString(), HtmlClockType.Text.ToString() };
				_Attributes = new ComponentAttribute[] {
				ComponentAttribute.Class,
				ComponentAttribute.Style,
				ComponentAttribute.Disable
			};
				_ReadOnlyAttribute = "disabled";
		}
		/// <summary>
		/// A deferred item is routed by its loading mode. Any other mode, or no deferral at all,
		/// renders immediately through DrawWeb.
		/// </summary>
		public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				if (Item.IsLoading(DrawOption))
				{
						switch (Item.ItemLoading)
						{
								case DrawLoading.After:
										return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
								case DrawLoading.Continuous:
										return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
								case DrawLoading.Manual:
										return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
								default:
										return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
						}
				}
				return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
		}

		public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				ActionResult actionResult = new ActionResult();

				// Digital is used when no Type attribute is set, and it is also passed to ToEnum
				// as the fallback value.
				HtmlClockType Type = HtmlClockType.Digital;
				if (Item.CheckAttribute(ItemAttribute.Type))
				{
						Type = Code.ToEnum<HtmlClockType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlClockType.Digital);
				}

				// Analog and Text have their own builders; every other value, Digital included,
				// goes to DrawDigital.
				switch (Type)
				{
						case HtmlClockType.Analog:
								actionResult.Append(DrawAnalog(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
								break;
						case HtmlClockType.Text:
								actionResult.Append(DrawText(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
								break;
						default:
								actionResult.Append(DrawDigital(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
								break;
				}

				// Without a container the inner markup is returned as is, so neither the
				// ClassContainer classes nor the wrapper's ultra markup are applied.
				if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail) == false)
				{
						return actionResult;//noContainer
				}

				using HtmlTag htmlTag = new HtmlTag(Item.Id.ToString(), "app-clock");
				// The "div" prefix keeps the wrapper's id apart from the inner clock tag, which
				// uses the bare item name.
				htmlTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
				htmlTag.Class.Append("sp-d-clock");
				if (Item.CheckAttribute(ItemAttribute.ClassContainer))
				{
						// ClassContainer is compiled through ShortCodes against the current row
						// and details before it is added as classes.
						htmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
				}
				if (Item.HasUltra())
				{
						using HtmlUltra htmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
						// Here the ultra markup is set on the wrapper tag, and it is built in
						// addition to the one set on the inner clock tag.
						htmlTag.Ultra = htmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
				}
				htmlTag.InnerHtml.Append(actionResult);

				return new ActionResult(htmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}

		private ActionResult DrawText(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				return new ActionResult();
		}

		private ActionResult DrawAnalog(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				return new ActionResult();
		}

		private ActionResult DrawDigital(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
		{
				// The start value uses the user's time zone but always the Smart calendar type,
				// and passes true where the date line below passes false.
				string Time = AdvDate.ToString(User.Zone, CalendarType.Smart, DateTime.Now, true);

				using HtmlTag html = new HtmlTag(Item.Id.ToString(), "clock");
				html.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				html.Class.Append("sp-center");

				HtmlTag div = html.Add(Item.Id.ToString(), "div");
				div.Class.Append("sp-digital");
				div.AddAttribute("ultra-role", "digital");
				div.AddAttribute("ultra-start", Time);

				HtmlTag divHour = div.Add(Item.Id.ToString(), "div");
				divHour.Class.Append("sp-digital-part");
				// Each part starts as "--". The ultra-data name (hour, minute or second) marks
				// which label holds that part, and the span shows the user's localized title.
				divHour.InnerHtml.Append("<label ultra-data=\"hour\">--</label><span>" + User.Title(Titles.Hour) + "</span>");

				HtmlTag divMinute = div.Add(Item.Id.ToString(), "div");
				divMinute.Class.Append("sp-digital-part");
				divMinute.InnerHtml.Append("<label ultra-data=\"minute\">--</label><span>" + User.Title(Titles.Minute) + "</span>");

				HtmlTag divSecond = div.Add(Item.Id.ToString(), "div");
				divSecond.Class.Append("sp-digital-part");
				divSecond.InnerHtml.Append("<label ultra-data=\"second\">--</label><span>" + User.Title(Titles.Second) + "</span>");

				HtmlTag divDate = div.Add(Item.Id.ToString(), "div");
				divDate.Class.Append("sp-digital-date");
				// The date line uses the user's own calendar type from RunOption. It is rendered
				// once, at draw time.
				divDate.InnerHtml.Append(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false));

				if (Item.HasUltra())
				{
						using HtmlUltra htmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
						html.Ultra = htmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
				}

				return new ActionResult(html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
		}
		#endregion

		#region Database  -------------------------------------------------------

		/// <summary>
		/// Declares the single ClassContainer option that DrawWeb reads for the wrapper's classes.
		/// </summary>
		public override JsonList Options()
		{
				JsonArray Setup = new JsonArray();
				Setup.Add("ClassContainer", "ClassContainer:=;");

				return Setup;
		}
		#endregion

		#region IDisposable  ----------------------------------------------------

		/// <summary>
		/// Only sets the disposed flag; base.Dispose receives true on every call, whatever
		/// disposing is.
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
