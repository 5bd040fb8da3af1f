/*
 * Renders the studio admin page for one stored object. The first Draw either routes to the item
 * sub-page or looks up an object by its id, shows a not-found warning if that fails, and disposes
 * the object once the page is built. The second Draw builds a tree of page items: a horizontal
 * toggle with tabs of object fields and collection counts on the left and the object's design view
 * on the right. That tree is compiled and passed, with a separate back link, to the page renderer.
 */
using Smart;

internal static class StudioNoCodeObject
{
	/// <summary>
	/// The same base path drives both action routing in the first Draw and the back link's parent
	/// URL, so changing it moves both.
	/// </summary>
	private static string BaseUrl = "/Admin/Studio/nocode/object/";

	internal static ActionResult Draw(AdvUser User, RunOption RunOption, int ProgramId, JsonList Params)
	{
		// Only "item" gets its own handler; every other action type, including none, falls through
		// to showing the object itself.
		switch (Code.GetActionType(User, RunOption, Params, BaseUrl))
		{
			case "item":
				return StudioNoCodeItem.Draw(User, RunOption, ProgramId, Params);
			default:
			{
				// The id must be present and parse as an int: "12" opens object 12, while a
				// missing key or a value like "abc" ends at the not-found warning below.
				if (Params.ContainsKey("ObjectId") && int.TryParse(Params["ObjectId"].ToString(), out var ObjectId))
				{
					using AdvObject Object = ObjectHandler.Open(User, RunOption, ObjectId, false, false);
					// A null result from the lookup ends at the not-found warning. The using
					// releases the object only after the inner Draw has returned its finished
					// result.
					if (Object != null)
					{
						return Draw(User, RunOption, Object);
					}

					using ActionMessage ActionMessage1 = new ActionMessage(ResultType.NotFound);
					return UltraPage.ShowWarning(User, RunOption, ActionMessage1);
				}

				using ActionMessage ActionMessage2 = new ActionMessage(ResultType.NotFound);
				return UltraPage.ShowWarning(User, RunOption, ActionMessage2);
			}
		}
	}

	/// <summary>
	/// Builds every item before compiling. The tree nests Page, Toggle, left and right panes, tab
	/// menu, tabs and tab pages.
	/// </summary>
	internal static ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object)
	{
		using AdvObjectItem Page = new(
			"Page", ComponentType.Div, HtmlDivisionType.Page
		);
		// Each container gets a fresh Items collection before anything is added to it, and every
		// container below follows the same order.
		Page.Items = new AdvObjectItems();
		Page.Class.Append("sp-page");

		AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Horizontal);
		Toggle.Items = new AdvObjectItems();

		AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Div);
		ToggleLeft.Items = new AdvObjectItems();

		AdvObjectItem TabList = ToggleLeft.Items.Add("TabList", ComponentType.Menu);
		TabList.Items = new AdvObjectItems();

		AdvObjectItem TabObject = TabList.Items.Add("TabObject", ComponentType.Tab);
		TabObject.Items = new AdvObjectItems();
		TabObject.Title = new AdvObjectPart("Info");

		AdvObjectItem TabObjectPage = TabObject.Items.Add("TabObjectPage", ComponentType.Page);
		TabObjectPage.Items = new AdvObjectItems();

		AdvObjectItem ObjectName = TabObjectPage.Items.Add("ObjectName");
		ObjectName.Title = new AdvObjectPart("ObjectName");
		ObjectName.Value = new ActionResult(Object.ObjectName);

		AdvObjectItem ObjectTitle = TabObjectPage.Items.Add("ObjectTitle");
		ObjectTitle.Title = new AdvObjectPart("ObjectTitle");
		ObjectTitle.Value = new ActionResult(Object.ObjectTitle.ToString());

		AdvObjectItem ObjectType = TabObjectPage.Items.Add("ObjectType");
		ObjectType.Title = new AdvObjectPart("ObjectType");
		ObjectType.Value = new ActionResult(Object.ObjectType.ToString());

		AdvObjectItem ObjectStructure = TabObjectPage.Items.Add("ObjectStructure");
		ObjectStructure.Title = new AdvObjectPart("ObjectStructure");
		ObjectStructure.Value = new ActionResult(Object.ObjectStructure);

		AdvObjectItem ObjectThemes = TabObjectPage.Items.Add("ObjectThemes");
		ObjectThemes.Title = new AdvObjectPart("ObjectThemes");
		ObjectThemes.Value = new ActionResult(Object.ObjectThemes.ToString());

		AdvObjectItem ObjectTheme = TabObjectPage.Items.Add("ObjectTheme");
		ObjectTheme.Title = new AdvObjectPart("ObjectTheme");
		ObjectTheme.Value = new ActionResult(Object.ObjectTheme.ToString());

		// The Action tab gets an empty collection and no children here, so it shows only its
		// title.
		AdvObjectItem TabAction = TabList.Items.Add("TabAction", ComponentType.Tab);
		TabAction.Items = new AdvObjectItems();
		TabAction.Title = new AdvObjectPart("Action");

		AdvObjectItem TabSummary = TabList.Items.Add("TabSummary", ComponentType.Tab);
		TabSummary.Items = new AdvObjectItems();
		TabSummary.Title = new AdvObjectPart("Summary");

		AdvObjectItem TabSummaryPage = TabSummary.Items.Add("TabSummaryPage", ComponentType.Page);
		TabSummaryPage.Items = new AdvObjectItems();
		
		AdvObjectItem ItemsCount = TabSummaryPage.Items.Add("Items");
		ItemsCount.Title = new AdvObjectPart("Items");
		// A null collection is shown as "0" rather than failing, and each count below follows the
		// same pattern. For example, an object with three items shows "3" here.
		ItemsCount.Value = (Object.Items != null) ? new ActionResult(Object.Items.Count.ToString()) : new ActionResult("0");

		AdvObjectItem OptionsCount = TabSummaryPage.Items.Add("Options");
		OptionsCount.Title = new AdvObjectPart("Options");
		OptionsCount.Value = (Object.Options != null) ? new ActionResult(Object.Options.Count.ToString()) : new ActionResult("0");

		AdvObjectItem MenusCount = TabSummaryPage.Items.Add("Menus");
		MenusCount.Title = new AdvObjectPart("Menus");
		MenusCount.Value = (Object.Menus != null) ? new ActionResult(Object.Menus.Count.ToString()) : new ActionResult("0");

		AdvObjectItem FiltersCount = TabSummaryPage.Items.Add("Filters");
		FiltersCount.Title = new AdvObjectPart("Filters");
		FiltersCount.Value = (Object.Filters != null) ? new ActionResult(Object.Filters.Count.ToString()) : new ActionResult("0");

		AdvObjectItem RulesCount = TabSummaryPage.Items.Add("Rules");
		RulesCount.Title = new AdvObjectPart("Rules");
		RulesCount.Value = (Object.Rules != null) ? new ActionResult(Object.Rules.Count.ToString()) : new ActionResult("0");

		AdvObjectItem SettingsCount = TabSummaryPage.Items.Add("Settings");
		SettingsCount.Title = new AdvObjectPart("Settings");
		SettingsCount.Value = (Object.Settings != null) ? new ActionResult(Object.Settings.Count.ToString()) : new ActionResult("0");

		AdvObjectItem ParametersCount = TabSummaryPage.Items.Add("Parameters");
		ParametersCount.Title = new AdvObjectPart("Parameters");
		ParametersCount.Value = (Object.Parameters != null) ? new ActionResult(Object.Parameters.Count.ToString()) : new ActionResult("0");

		AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Div);
		ToggleRight.Items = new AdvObjectItems();
		// The right pane's value is the design view built from the same object with an empty
		// parameter set.
		ToggleRight.Value = DesignObjects.Draw(User, RunOption, Object, new Parameters());


		using AdvObjectItem Links = new(
			"PageLinks", ComponentType.Links
		);
		Links.Items = new AdvObjectItems();

		AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Url);
		// The back button leads to the parent of the base path.
		Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
		Back.Title = new AdvObjectPart(User.Title(Titles.Back));
		Back.Image = User.CreateIcon(RunOption, "/object/back.png");

		// The page tree is compiled with the run's draw option and an empty JSON array, then shown
		// under the "ManageObject" name. Both using items are disposed after this call returns.
		return UltraPage.ShowPage(User, RunOption, "ManageObject", "",
			ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonArray()), "", "", "", Links, new Parameters()
		);
	}
}
