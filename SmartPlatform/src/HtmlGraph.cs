/*
 * Builds a folder-tree markup template and hands it, with the current row and details, to the
 * inherited Compile. Draw picks a deferred loading path or DrawWeb, the same way the clock does.
 * DrawWeb lays out one root entry and one repeating leaf entry, framed by bracketed markers such
 * as [GRAPH], [ROOT], [NODE] and [LEAF], and containing [Name] and [Address] placeholders. The
 * compiled result is returned bare or inside an app-gauge container carrying the ClassContainer
 * classes.
 */
using System;
using System.Data;

/// <summary>
/// Description of HtmlGraph.
/// </summary>
internal class HtmlGraph : ComponentElement
{
		#region Constructors and destructors  -----------------------------------

		/// <summary>
		///   Initialize Component
		/// </summary>
		public HtmlGraph()
		{
				_Id = (int)ComponentType.Graph;
				_Name = ComponentType.Graph.ToString();

				_Category = ComponentCategory.Page;//Serveside --> Client Controler
				_Icon = "/themes/base/images/elements/Graph.png";

				_Attributes = new ComponentAttribute[] {
				ComponentAttribute.Class,
				ComponentAttribute.Style,
				ComponentAttribute.Disable
			};
				_ReadOnlyAttribute = "disabled";
		}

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
				using HtmlTag html = new HtmlTag(Item.Id.ToString(), "graph");
				html.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				// sp-tree is always added; right-to-left languages also get sp-tree-right.
				html.Class.Append("sp-tree");

				if (User.Language.IsRightToLeft)
				{
						html.Class.Append("sp-tree-right");
				}

				if (Item.Class.IsNullOrEmpty() == false)
				{
						html.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
				}

				if (Item.Style.IsNullOrEmpty() == false)
				{
						html.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
				}

				// Opening and closing markers are added as text in pairs: GRAPH on the outer tag,
				// ROOT and NODE on RootDiv, and LEAF on the nested list.
				html.AddText("[GRAPH]");

				HtmlTag RootDiv = html.Add(Item.Id.ToString(), "div");

				RootDiv.AddText("[ROOT]");

				HtmlTag Li = RootDiv.Add(Item.Id.ToString(), "ul").Add(Item.Id.ToString(), "li");

				HtmlTag Icon = Li.Add(Item.Id.ToString(), "span");
				Icon.Class.Append("sp-tree-arrow");
				// The arrow's ultra attribute is raw text that embeds the [Address] placeholder.
				Icon.Ultra = "ultra=\"click(load(/admin/media[Address]));\"";

				HtmlTag RootA = Li.Add(Item.Id.ToString(), "a");
				RootA.AddAttribute("href", "javascript:void(0);");
				// The Root link passes a fixed "/files/" directory to Media.BrowseDirectory.
				RootA.AddAttribute("onclick", "javascript:Media.BrowseDirectory('/files/', ''); return false");

				RootA.InnerHtml.Append("Root");

				RootDiv.AddText("[NODE]");

				HtmlTag Ul = Li.Add(Item.Id.ToString(), "ul");
				// This id, "div[Name]", must stay identical to the toggle image's ultra-target
				// below, which names the same string.
				Ul.Id = "div[Name]";
				Ul.Class.Append("sp-tree-folder sp-tree-nested");

				Ul.AddText("[LEAF]");

				Ul.Add(Item.Id.ToString(), "li");//Space
				HtmlTagImg img = Ul.AddImage(Item.Id.ToString());
				img.Class.Append("sp-tree-icon");
				img.Source = "/plugins/smartstudio/files/images/plus.png";
				img.AddAttribute("ultra-role", "tree-collection");
				img.AddAttribute("ultra-target", "div[Name]");

				HtmlTag tuple = Ul.Add(Item.Id.ToString(), "a");
				img.Source = "/plugins/smartstudio/files/images/plus.png";
				// The href and the onclick browse call both use [Address], so they refer to the
				// same entry.
				tuple.AddAttribute("href", "[Address]");
				tuple.AddAttribute("onclick", "javascript:Media.BrowseDirectory('[Address]', ''); return false");
				tuple.Add(Item.Id.ToString(), "i").Class.Append("fa fa-lg fa-folder");
				tuple.InnerHtml.Append("[Name]");

				Ul.AddText("[/LEAF]");

				RootDiv.AddText("[/NODE]");

				RootDiv.AddText("[/ROOT]");

				html.AddText("[/GRAPH]");

				if (Item.HasUltra())
				{
						using HtmlUltra htmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
						html.Ultra = htmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
				}

				// Both branches pass the drawn html, an empty ActionResult, the row and the
				// details to Compile. The container branch then places the compiled result in a
				// wrapper whose data-parent is "0".
				if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
				{
						using HtmlTag htmlTag = new HtmlTag(Item.Id.ToString(), "app-gauge");
						htmlTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
						htmlTag.Class.Append("sp-d-gauge");
						if (Item.CheckAttribute(ItemAttribute.ClassContainer))
						{
								htmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
						}
						htmlTag.InnerHtml.Append(Compile(User, RunOption, Item, html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), new ActionResult(), DataRow, BaseDetail));
						htmlTag.AddAttribute("data-parent", "0");

						return new ActionResult(htmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
				}
				else
				{
						return Compile(User, RunOption, Item, html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), new ActionResult(), DataRow, BaseDetail);
				}
		}

		#endregion

		#region Database  -------------------------------------------------------

		/// <summary>
		/// Declares the single ClassContainer option read for the container's classes.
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
