/*
 * Serves the admin pages that manage a theme's colour schemas, choosing a page from the URL
 * segment that follows the theme name. Show reads the theme from the path, stores it in BaseDetail
 * as Themes and dispatches. Insert and edit share ShowSchema's editable colour grid. SaveSchema
 * writes the posted values as a CSS file, and Wizardschema returns script with shades derived from
 * one colour. Any other segment lists the theme's schemas as cards.
 */
using System;
using System.Drawing;
using System.Data.SqlClient;
using System.IO;

internal static class Schema
{
	public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		// The theme name is lowercased, so the later path matching and the saved file path both
		// use the lowercase form.
		string Actions = Code.GetActionType(User, RunOption, BaseDetail, "/admin/themes/schema/").ToLower();
		BaseDetail.Add("Themes", Actions);

		// Removes the prefix and theme to leave the action: with theme blue,
		// /admin/themes/schema/blue/edit/dark/ becomes edit/dark/, which the next step cuts to
		// edit. A path ending at the theme gives an empty action, which falls to the default
		// listing.
		string action = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/themes/schema/" + Actions + "/", "");

		if(action.Contains("/")) {
			action = action.Substring(0, action.IndexOf("/"));
		}

		switch(action) {
			case "insert":
				return Insertschema(User, RunOption, BaseDetail, Actions);
			case "edit":
				return Editschema(User, RunOption, BaseDetail, Actions);
			case "delete":
				return Editschema(User, RunOption, BaseDetail, Actions);
			case "save":
				return SaveSchema(User, RunOption, BaseDetail, Actions);
			case "wizard":
				return Wizardschema(User, RunOption, BaseDetail, Actions);
			default:
				using(AdvObjectItem Board = new AdvObjectItem("board", ComponentType.Board)) {
					Board.Items = new AdvObjectItems();
					AdvObjectItem Section = Board.Items.Add("Section", ComponentType.Section);
					Section.Items = new AdvObjectItems();
					// The section is bound to the theme's schema data. The card below is laid out
					// inside it, with a colour strip styled from the --primary custom property and
					// the [NAME] token in its footer.
					Section.Data = AdvThemes.Schema(User, RunOption, Actions);
					Section.AddAttribute(ItemAttribute.Tag, HtmlSectionType.NoTag.ToString());
					AdvObjectItem pCard = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
					pCard.Items = new AdvObjectItems();
					AdvObjectItem pCardColor = pCard.Items.Add("Div", ComponentType.Division);
					pCardColor.Style.Append("height:128px;background:[--primary]");
					pCard.Footer = new AdvObjectPart("[NAME]");


					using(AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
						Links.Items = new AdvObjectItems();
						AdvObjectItem pBack = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
						// Back on the listing leaves schemas entirely and returns to the theme
						// list.
						pBack.Action = User.CreateUrl(RunOption, "/admin/themes/");
						pBack.Title = new AdvObjectPart(User.Title(Titles.Back));
						pBack.Image = new AdvObjectImage("Back.png");

						return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/", User.Title(Titles.ManageSchema), ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail), "ManageThemes", "", "", "", Links, BaseDetail);
					}
				}
		}
	}

	public static ActionResult Insertschema(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes)
	{

		using(AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
			Links.Items = new AdvObjectItems();
			AdvObjectItem pBack = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
			pBack.Action = User.CreateUrl(RunOption, "/admin/themes/schema/" + Themes + "/");
			pBack.Title = new AdvObjectPart(User.Title(Titles.Back));
			pBack.Image = new AdvObjectImage("Back.png");
			// An empty schema name asks schemaInfo for the data of a new, unnamed schema.
			return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/Insert/", User.Title(Titles.Insert), ShowSchema(User, RunOption, BaseDetail, Themes, ""), "ManageThemes", "", "", "", Links, BaseDetail);
		}
	}

	public static ActionResult ShowSchema(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes, string schema)
	{
		// The data stays in scope until Compile returns, so the grid is rendered before the data
		// is disposed.
		using(AdvData Data = DetailCompiler.ToData(User, RunOption, (JsonList)AdvThemes.schemaInfo(User, RunOption, Themes, schema))) {
			using(AdvObjectItem Portlet = new AdvObjectItem("Page", ComponentType.Portlet)) {
				Portlet.Items = new AdvObjectItems();
				Portlet.Title = new AdvObjectPart(User.Title(Titles.Groups));

				AdvObjectItem Grid = Portlet.Items.Add("Grid", ComponentType.Grid);
				Grid.Items = new AdvObjectItems();
				Grid.Data = Data;
				Grid.AddAttribute(ItemAttribute.Form_Action, "/admin/user/setting/");
				Grid.ItemMode = InputMode.Editable;

				AdvObjectItem pDetailSequence = Grid.Items.Add("Row", ComponentType.Label);
				pDetailSequence.Title = new AdvObjectPart(User.Title(Titles.Row));
				// The row number comes from the [inc(_Index)] expression, not from a stored field.
				pDetailSequence.Value = new ActionResult("[inc(_Index)]");
				pDetailSequence.ItemWidth = 35;

				AdvObjectItem pGroupID = Grid.Items.Add("UserId", ComponentType.Hidden);

				AdvObjectItem pGroupName = Grid.Items.Add("Name", ComponentType.Label);
				pGroupName.Title = new AdvObjectPart(User.Title(Titles.GroupName));
				pGroupName.ItemWidth = 70;

				// The colour picker is the only editable input added to the grid.
				AdvObjectItem pDescription = Grid.Items.Add("Color", ComponentType.ColorPicker);
				pDescription.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
				pDescription.ItemWidth = 70;
				pDescription.ItemMode = InputMode.Editable;
				return ElementCompiler.Compile(User, RunOption, Portlet, RunOption.DrawOption, null, BaseDetail);
			}
		}
	}

	public static ActionResult Editschema(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes)
	{
		// The schema is the segment after /edit/: .../blue/edit/dark/extra gives dark. Because the
		// path was lowercased, the name is lowercase too.
		string schema = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/themes/schema/" + Themes + "/edit/", "");

		if(schema.Contains("/")) {
			schema = schema.Substring(0, schema.IndexOf("/"));
		}

		using(AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
			Links.Items = new AdvObjectItems();
			AdvObjectItem pBack = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
			pBack.Action = User.CreateUrl(RunOption, "/admin/themes/schema/" + Themes + "/");
			pBack.Title = new AdvObjectPart(User.Title(Titles.Back));
			pBack.Image = new AdvObjectImage("Back.png");
			return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/" + Themes + "/edit/", User.Title(Titles.Edit), ShowSchema(User, RunOption, BaseDetail, Themes, schema), "ManageThemes", "", "", "", Links, BaseDetail);
		}
	}

	private static ActionResult SaveSchema(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes)
	{
		// Builds a CSS :root block, turning each posted detail into a custom property, for example
		// primary=#336699 into --primary:#336699;.
		ActionResult vConfim = new ActionResult(":root {\n");
		for(int index = 0; index < BaseDetail.Count; index++) {
			// Name and Themes are skipped because they are the file name and folder, not colours.
			// Themes is the entry Show added to BaseDetail.
			if(BaseDetail[index].DetailName != "Name" && BaseDetail[index].DetailName != "Themes") {
				vConfim.Append("--" + BaseDetail[index].DetailName + ":" + BaseDetail[index].ToString() + ";\n");
			}
		}
		vConfim.Append("}\n");
		string schemaName = BaseDetail["Name"].ToString();
		// Both names must be single file-name segments so the joined path stays inside the theme's
		// color folder. On failure this throws, and nothing is written.
		if(!IsPathSegment(Themes) || !IsPathSegment(schemaName)) {
			throw new ArgumentException("Invalid theme or schema name.");
		}
		Application.Files.SaveFile(User, RunOption, vConfim, Application.DefaultThemesUrl + Themes + "/color/" + schemaName + ".css", false, false, true, false);
		return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
	}

	private static bool IsPathSegment(string value)
	{
		// Slashes are checked explicitly because the set of invalid file-name characters differs
		// between platforms.
		return !string.IsNullOrEmpty(value)
			&& value != "." && value != ".."
			&& value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& value.IndexOf('/') < 0 && value.IndexOf('\\') < 0;
	}

	public static ActionResult Wizardschema(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Themes)
	{
		string primaryColor = BaseDetail["primary"].ToString();
		ActionResult vColor = new ActionResult(ResultType.Success);
		// Any error from parsing the posted primary value reaches the caller, and no script is
		// returned.
		Color c = ColorTranslator.FromHtml(primaryColor);

		// Each shade is Colors.Change applied to the primary with a fixed offset: negative for
		// secondary, dark, title and label, positive for light, verylight and header. Each result
		// goes to the client-side SetColor as an HTML colour string.
		vColor.Append("SetColor('secondary','" + ColorTranslator.ToHtml(Colors.Change(c, -20f)).ToString() + "');");
		vColor.Append("SetColor('dark','" + ColorTranslator.ToHtml(Colors.Change(c, -40f)).ToString() + "');");
		vColor.Append("SetColor('light','" + ColorTranslator.ToHtml(Colors.Change(c, 20f)).ToString() + "');");
		vColor.Append("SetColor('verylight','" + ColorTranslator.ToHtml(Colors.Change(c, 40f)).ToString() + "');");
		vColor.Append("SetColor('header','" + ColorTranslator.ToHtml(Colors.Change(c, 60f)).ToString() + "');");
		vColor.Append("SetColor('title','" + ColorTranslator.ToHtml(Colors.Change(c, -50f)).ToString() + "');");
		vColor.Append("SetColor('label','" + ColorTranslator.ToHtml(Colors.Change(c, -60f)).ToString() + "');");

		return JavaScript.ShowScript(vColor.ToString());
	}
}
