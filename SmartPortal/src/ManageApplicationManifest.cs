/*
 * Serves the admin pages for application manifest records under one base URL. Draw checks manager
 * access, reads the requested action and sends it to a list, detail, insert or edit form, save,
 * delete or JSON export handler. Actions that work on one record first need an integer
 * ApplicationManifestId. Each page handler builds a tree of AdvObjectItem components, usually a
 * page-links bar plus a body, and renders it through ElementCompiler.Compile or
 * UltraPage.ShowPage. Insert and Edit share FormManifest, whose submit posts back with the save
 * action; Delete renders a confirm form that posts back to itself with Confirm set.
 */
using System;

internal static class ManageApplicationManifest
{
	/// <summary>
	/// Route prefix for every link, form action and redirect built in this class;
	/// UltraUrl.ParentUrl(BaseUrl) gives the page above it, which the Back buttons use.
	/// </summary>
	private static string BaseUrl = "/admin/application/manifest/";

	/// <summary>
	/// Entry point for every request to this page. A Manager role check gates all actions here, and
	/// some handlers then require a higher role: Insert needs Admin and Delete needs Supervisor.
	/// Record-scoped actions are dispatched only after the id parameter parses as an int.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Users below Manager get a warning page whose only control is a Back button, so no action
		// below runs for them.
		if (!RunOption.CheckAccess(User, AccessRole.Manager))
		{
			using AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.FormHorizontal);
			advObjectItem.Items = new AdvObjectItems();
			AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.Button);
			// The Back target depends on _Source. When the caller came from a detail view
			// ("detail", matched case-insensitively), it points to the Detail route under BaseUrl;
			// otherwise it points to the parent page.
			if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
			{
				advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Detail/");
			}
			else
			{
				advObjectItem2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
			}
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.backPage));
			advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
			return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.Denied, Messages.denied_access_manager, new Enum[1] { Suggestions.sug_manager_access }, "", "", advObjectItem, BaseDetail);
		}
		// The action is derived from the request parameters relative to BaseUrl. An empty string
		// means no action, so the list page is shown. The switch compares exact lowercase strings.
		string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		switch (actionType)
		{
		case "":
			return Show(User, RunOption, BaseDetail);
		case "save":
			return Save(User, RunOption, BaseDetail);
		case "insert":
			return Insert(User, RunOption, BaseDetail);
		case "exportall":
			return ExportAll(User, RunOption, BaseDetail);
		// Any action that is not one of the four global ones is treated as record-scoped and must
		// come with a valid ApplicationManifestId.
		default:
			int ApplicationManifestId;
			// For example, ApplicationManifestId="12" parses to 12 and dispatch continues. A
			// missing or empty value, "abc", or a number too large for int such as "99999999999"
			// fails here and returns the process_has_stop error notice before any handler runs.
			if (BaseDetail.IsNullOrEmpty("ApplicationManifestId") || !int.TryParse(BaseDetail["ApplicationManifestId"].ToString(), out ApplicationManifestId))
			{
				return JavaScript.ShowNotice(LogType.ERROR, User.Title(Titles.ReturnMessage), User.Message(Messages.process_has_stop));
			}
			// The action is read again for the inner switch. An unknown action without an id
			// therefore gets the error notice above, not undefined_action, because the id check
			// comes first.
			switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
			{
			case "detail":
				return Detail(User, RunOption, BaseDetail, ApplicationManifestId);
			case "edit":
				return Edit(User, RunOption, BaseDetail, ApplicationManifestId);
			case "delete":
				return Delete(User, RunOption, BaseDetail, ApplicationManifestId);
			case "export":
				return Export(User, RunOption, BaseDetail, ApplicationManifestId);
			default:
				return new ActionResult(User.Message(Messages.undefined_action as Enum));
			}
		}
	}

	/// <summary>
	/// Builds the list page: a links bar with Back, Export and Insert buttons, around the grid or
	/// empty state produced by ShowManifest.
	/// </summary>
	public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.FormHorizontal);
		advObjectItem.Items = new AdvObjectItems();
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.Button);
		// Same _Source rule as in Draw, but here the detail target is built from the parent of
		// BaseUrl.
		if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
		{
			advObjectItem2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
		}
		else
		{
			advObjectItem2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
		}
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.backPage));
		advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
		// Links to the ExportAll route, which Draw sends to ExportAll to return every manifest as
		// one JSON document.
		advObjectItem2 = advObjectItem.Items.Add("Export", ComponentType.Button);
		advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
		advObjectItem2.Title = new AdvObjectPart(User.Language.GetString("Export"));
		advObjectItem2.Image = User.CreateIcon(RunOption, "/object/Export.png");
		advObjectItem2 = advObjectItem.Items.Add("insert", ComponentType.Button);
		advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Insert));
		advObjectItem2.Image = User.CreateIcon(RunOption, "/object/Insert.png");
		// Hides the Insert button from non-admins. Insert repeats the Admin check itself, so
		// hiding the button is not the only guard.
		advObjectItem2.SetAccess(User, RunOption, AccessRole.Admin);
		return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManifestList), ShowManifest(User, RunOption, BaseDetail), "manifest", "", "", advObjectItem, BaseDetail);
	}

	/// <summary>
	/// Loads all manifests and renders either a grid with one row per manifest or an empty-state
	/// suggestion with an Insert button. The result is compiled inside the using block that owns
	/// the loaded data.
	/// </summary>
	public static ActionResult ShowManifest(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem advObjectItem = new AdvObjectItem("Page", ComponentType.Html);
		advObjectItem.Items = new AdvObjectItems();
		using (AdvData advData = ApplicationManifestHandler.Loads(User, RunOption))
		{
			if (!advData.Empty())
			{
				// The grid is added only when at least one manifest loaded.
				AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Grid", ComponentType.Grid);
				advObjectItem2.Items = new AdvObjectItems();
				// The grid is bound to the loaded data set. The column items below describe how
				// each row is drawn.
				advObjectItem2.Data = advData;
				AdvObjectItem advObjectItem3 = advObjectItem2.Items.Add("Row", ComponentType.Text);
				advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Number));
				// Row-number column whose value is a template expression rather than a data field.
				advObjectItem3.Value = new ActionResult("[inc(_Index)]");
				advObjectItem3.ItemWidth = 35m;
				AdvObjectItem advObjectItem4 = advObjectItem2.Items.Add("ManifestDevice", ComponentType.Select);
				advObjectItem4.Title = new AdvObjectPart(User.Title(Titles.Device));
				// Device column drawn as a Select over the DeviceMode enum data. The Name column
				// is shown as the label and matched by the Id column.
				advObjectItem4.Data = Code.ToData(User, RunOption, typeof(DeviceMode));
				advObjectItem4.ItemWidth = 50m;
				advObjectItem4.AddAttribute(ItemAttribute.Option, "Name");
				advObjectItem4.AddAttribute(ItemAttribute.OptionValue, "Id");
				AdvObjectItem advObjectItem5 = advObjectItem2.Items.Add("ManifestName", ComponentType.Text);
				advObjectItem5.Title = new AdvObjectPart(User.Title(Titles.Title));
				advObjectItem5.ItemWidth = 100m;
				AdvObjectItem advObjectItem6 = advObjectItem2.Items.Add("ManifestShort", ComponentType.Text);
				advObjectItem6.Title = new AdvObjectPart(User.Title(Titles.ShortName));
				advObjectItem6.ItemWidth = 75m;
				AdvObjectItem advObjectItem7 = advObjectItem2.Items.Add("ManifestDescription", ComponentType.Text);
				advObjectItem7.Title = new AdvObjectPart(User.Title(Titles.Description));
				advObjectItem7.ItemWidth = 150m;
				AdvObjectItem advObjectItem8 = advObjectItem2.Items.Add("ManifestDisplay", ComponentType.Text);
				advObjectItem8.Title = new AdvObjectPart(User.Title(Titles.DriveMode));
				advObjectItem8.ItemWidth = 150m;
				AdvObjectItem advObjectItem9 = advObjectItem2.Items.Add("ManifestUrl", ComponentType.Text);
				advObjectItem9.Title = new AdvObjectPart(User.Title(Titles.Url));
				advObjectItem9.ItemWidth = 100m;
				AdvObjectItem advObjectItem10 = advObjectItem2.Items.Add("ManifestTheme", ComponentType.Color);
				advObjectItem10.Title = new AdvObjectPart(User.Title(Titles.Title));
				advObjectItem10.ItemWidth = 100m;
				AdvObjectItem advObjectItem11 = advObjectItem2.Items.Add("ManifestBackground", ComponentType.Color);
				advObjectItem11.Title = new AdvObjectPart(User.Title(Titles.Background));
				advObjectItem11.ItemWidth = 100m;
				AdvObjectItem advObjectItem12 = advObjectItem2.Items.Add("Edit", ComponentType.Button);
				advObjectItem12.Title = new AdvObjectPart(User.Title(Titles.Edit));
				// Each row's Edit and Delete links carry that row's id through the
				// [ApplicationManifestId] placeholder. Draw's record-scoped branch needs this id
				// before it reaches Edit or Delete.
				advObjectItem12.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ApplicationManifestId=[ApplicationManifestId]");
				// Edit and Delete row buttons are limited to Admin. The handlers they reach check
				// Manager and Supervisor respectively.
				advObjectItem12.SetAccess(User, RunOption, AccessRole.Admin);
				advObjectItem12.ItemWidth = 35m;
				advObjectItem12 = advObjectItem2.Items.Add("Delete", ComponentType.Button);
				advObjectItem12.Title = new AdvObjectPart(User.Title(Titles.Delete));
				advObjectItem12.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ApplicationManifestId=[ApplicationManifestId]");
				advObjectItem12.SetAccess(User, RunOption, AccessRole.Admin);
				advObjectItem12.ItemWidth = 35m;
			}
			else
			{
				// Empty state when no manifests load: a no-items suggestion whose single Insert
				// button points to the insert route.
				AdvObjectItem advObjectItem13 = advObjectItem.Items.Add("SuggestionPage", SystemElementType.PWASuggestion, HtmlEmptyStateType.NoItems);
				advObjectItem13.Title = new AdvObjectPart("No Result Found");
				advObjectItem13.Note = new AdvObjectPart("Get Start by Create New Manifest ");
				advObjectItem13.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertManifest.png"));
				advObjectItem13.Items = new AdvObjectItems();
				AdvObjectItem advObjectItem14 = advObjectItem13.Items.Add("Insert", ComponentType.Button, HtmlButtonType.none);
				advObjectItem14.Title = new AdvObjectPart(User.Title(Titles.Insert));
				advObjectItem14.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
				advObjectItem14.Class.Append(PlatformClass.btn_primary);
				advObjectItem14.Class.Append("sp-btn-insert");
				advObjectItem14.AddAttribute(ItemAttribute.Type, Ultra_Type.Edit.ToString());
				// The empty-state Insert button is Admin-gated, the same as the list page's
				// links-bar Insert button.
				advObjectItem14.SetAccess(User, RunOption, AccessRole.Admin);
			}
			// Compile runs before the using block ends, so the grid's bound data has not yet been
			// disposed while it is rendered.
			return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail.GetList());
		}
	}

	/// <summary>
	/// Read-only view of one record. It receives the id that Draw parsed from ApplicationManifestId
	/// and loads the record through BusinessManifestHandler.Load. Each field becomes one titled
	/// item.
	/// </summary>
	public static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessManifestId)
	{
		using AdvData advData = BusinessManifestHandler.Load(User, RunOption, BusinessManifestId);
		using AdvObjectItem advObjectItem = new AdvObjectItem("Page", ComponentType.GridVertical);
		advObjectItem.Items = new AdvObjectItems();
		advObjectItem.Class.Append("sp-p-flat");
		// If Read finds no row, none of the field items are added, and an empty page is compiled
		// instead of a not-found message.
		if (advData.Read())
		{
			AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("ManifestName", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Title));
			// A value is set only when the field is non-empty. A missing field still renders, but
			// with its title only.
			if (!advData.IsNullOrEmpty("ManifestName"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestName"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestShort", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.ShortName));
			if (!advData.IsNullOrEmpty("ManifestShort"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestShort"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestDescription", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Description));
			if (!advData.IsNullOrEmpty("ManifestDescription"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestDescription"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestDisplay", ComponentType.Select);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.DriveMode));
			if (!advData.IsNullOrEmpty("ManifestDisplay"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestDisplay"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			// Bound to the ManifestDisplay enum data so the stored value can be shown against its
			// option list.
			advObjectItem2.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));
			advObjectItem2 = advObjectItem.Items.Add("ManifestUrl", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Url));
			if (!advData.IsNullOrEmpty("ManifestUrl"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestUrl"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestTheme", ComponentType.Color);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Title));
			if (!advData.IsNullOrEmpty("ManifestTheme"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestTheme"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestBackground", ComponentType.Color);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Background));
			if (!advData.IsNullOrEmpty("ManifestBackground"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestBackground"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestDirectory", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Direction));
			if (!advData.IsNullOrEmpty("ManifestDirectory"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestDirectory"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestIdentity", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Identity));
			if (!advData.IsNullOrEmpty("ManifestIdentity"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestIdentity"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestLanguage", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Language));
			if (!advData.IsNullOrEmpty("ManifestLanguage"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestLanguage"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestOrientation", ComponentType.Select);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Orientation));
			if (!advData.IsNullOrEmpty("ManifestOrientation"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestOrientation"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			// Same pattern for orientation, using the ManifestOrientation enum data.
			advObjectItem2.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));
			advObjectItem2 = advObjectItem.Items.Add("ManifestPrefer", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Preferance));
			if (!advData.IsNullOrEmpty("ManifestPrefer"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestPrefer"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestRelated", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Related));
			if (!advData.IsNullOrEmpty("ManifestRelated"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestRelated"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestScope", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Scope));
			if (!advData.IsNullOrEmpty("ManifestScope"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestScope"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("ManifestShortcuts", ComponentType.Text);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Shortcut));
			if (!advData.IsNullOrEmpty("ManifestShortcuts"))
			{
				advObjectItem2.Value = new ActionResult(advData["ManifestShortcuts"].ToString());
			}
			advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
			advObjectItem2 = advObjectItem.Items.Add("Edit", ComponentType.Button);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Edit));
			advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/");
			advObjectItem2.AddAttribute(ItemAttribute.Type, Ultra_Type.Edit.ToString());
			// Edit is shown from Manager up, matching the role check in Edit.
			advObjectItem2.SetAccess(User, RunOption, AccessRole.Manager);
			advObjectItem2 = advObjectItem.Items.Add("Delete", ComponentType.Button);
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Delete));
			advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/");
			advObjectItem2.AddAttribute(ItemAttribute.Type, Ultra_Type.Delete);
			advObjectItem2.AddAttribute(ItemAttribute.Margin, 0.6);
			advObjectItem2.AddAttribute(ItemAttribute.Padding, 0.6);
			// Delete is shown only from Supervisor up, matching the role check in Delete.
			advObjectItem2.SetAccess(User, RunOption, AccessRole.Supervisor);
		}
		return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Handles the form post from FormManifest. It builds a BusinessManifest from all request
	/// parameters and passes it to the handler to save. When reached through Draw, the caller has
	/// already passed the Manager check.
	/// </summary>
	public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using BusinessManifest business = new BusinessManifest(BaseDetail.GetList());
		SqlResult sqlResult = BusinessManifestHandler.Save(User, RunOption, business);
		// Only ResultType.success counts as saved. Any other result is shown as an error notice
		// built from the SqlResult.
		if (sqlResult.ResultType == ResultType.success)
		{
			// The navigation script is appended after the notice, so the user sees the
			// confirmation and then lands on the list page at BaseUrl.
			return JavaScript.ShowNotice(User, LogType.INSERT_OR_UPDATE, Titles.ReturnMessage, Messages.success_save, "", "").Append(JavaScript.ShowPage(BaseUrl));
		}
		return JavaScript.ShowNotice(User, RunOption, LogType.ERROR, Titles.Error, sqlResult);
	}

	/// <summary>
	/// Builds the manifest form shared by Insert and Edit. Fields are prefilled from the given
	/// list: request parameters for Insert, the loaded record for Edit. A field is prefilled only
	/// when its value is non-empty.
	/// </summary>
	private static ActionResult FormManifest(AdvUser User, RunOption RunOption, JsonList BaseDetail)
	{
		using AdvObjectItem advObjectItem = new AdvObjectItem("Form", ComponentType.Form);
		advObjectItem.Items = new AdvObjectItems();
		// The form posts to BaseUrl; the submit button's "/save/" action makes Draw choose its
		// save branch.
		advObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
		advObjectItem.Class.Append(PlatformClass.form);
		advObjectItem.Items.Add("BusinessManifestId", ComponentType.Hidden);
		// Device is the only field marked required, and its options come from the DeviceMode enum.
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("ManifestDevice", ComponentType.DropDown);
		advObjectItem2.Title = new AdvObjectPart(User.Language.GetString("Device"));
		advObjectItem2.ItemIsRequired = true;
		advObjectItem2.Data = Code.ToData(User, RunOption, typeof(DeviceMode));
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestName", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Title));
		if (!BaseDetail.IsNullOrEmpty("ManifestName"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestName"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestShort", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.ShortName));
		if (!BaseDetail.IsNullOrEmpty("ManifestShort"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestShort"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		// Description uses an HTML editor and the larger size of 12; every other field uses size
		// 6.
		advObjectItem2 = advObjectItem.Items.Add("ManifestDescription", ComponentType.HTMLEditor);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Description));
		if (!BaseDetail.IsNullOrEmpty("ManifestDescription"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestDescription"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 12);
		advObjectItem2 = advObjectItem.Items.Add("ManifestDisplay", ComponentType.DropDown);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.DriveMode));
		if (!BaseDetail.IsNullOrEmpty("ManifestDisplay"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestDisplay"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2.Data = Code.ToData(User, RunOption, typeof(ManifestDisplay));
		// Option and OptionValue name the data columns for each choice: Name is shown and id is
		// submitted.
		advObjectItem2.AddAttribute(ItemAttribute.Option, "Name");
		advObjectItem2.AddAttribute(ItemAttribute.OptionValue, "id");
		advObjectItem2 = advObjectItem.Items.Add("ManifestUrl", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Url));
		if (!BaseDetail.IsNullOrEmpty("ManifestUrl"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestUrl"].ToString());
		}
		advObjectItem2.Class.Append("sp-ltr");
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestTheme", ComponentType.ColorPicker);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.ThemeColor));
		if (!BaseDetail.IsNullOrEmpty("ManifestTheme"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestTheme"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestBackground", ComponentType.ColorPicker);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Background));
		if (!BaseDetail.IsNullOrEmpty("ManifestBackground"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestBackground"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestDirectory", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Direction));
		if (!BaseDetail.IsNullOrEmpty("ManifestDirectory"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestDirectory"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestIdentity", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Identity));
		if (!BaseDetail.IsNullOrEmpty("ManifestIdentity"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestIdentity"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestLanguage", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Language));
		if (!BaseDetail.IsNullOrEmpty("ManifestLanguage"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestLanguage"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestOrientation", ComponentType.DropDown);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Orientation));
		if (!BaseDetail.IsNullOrEmpty("ManifestOrientation"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestOrientation"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2.Data = Code.ToData(User, RunOption, typeof(ManifestOrientation));
		advObjectItem2.AddAttribute(ItemAttribute.Option, "Name");
		advObjectItem2.AddAttribute(ItemAttribute.OptionValue, "id");
		// Preferences are edited through a Json component instead of a text box.
		advObjectItem2 = advObjectItem.Items.Add("ManifestPrefer", ComponentType.Json);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Preferance));
		if (!BaseDetail.IsNullOrEmpty("ManifestPrefer"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestPrefer"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestRelated", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Related));
		if (!BaseDetail.IsNullOrEmpty("ManifestRelated"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestRelated"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestScope", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Scope));
		if (!BaseDetail.IsNullOrEmpty("ManifestScope"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestScope"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		advObjectItem2 = advObjectItem.Items.Add("ManifestShortcuts", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Shortcut));
		if (!BaseDetail.IsNullOrEmpty("ManifestShortcuts"))
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ManifestShortcuts"].ToString());
		}
		advObjectItem2.AddAttribute(ItemAttribute.Size, 6);
		// Submit button. It posts the form with the save action and sends the response into the
		// divMessage item.
		advObjectItem2 = advObjectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.submit);
		advObjectItem2.Action = new ActionResult("/save/");
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.SaveAndGo));
		advObjectItem2.Class.Append(PlatformClass.btn_primary);
		advObjectItem2.Class.Append(PlatformClass.btn_success);
		advObjectItem2.AddAttribute(ItemAttribute.Type, Ultra_Type.Post);
		// The post result goes to the item named divMessage, added next, so the two names must
		// stay the same.
		advObjectItem2.AddAttribute(ItemAttribute.Target, "divMessage");
		advObjectItem2 = advObjectItem.Items.Add("divMessage", ComponentType.Html);
		// Marks divMessage as a notice division, where the Save notice appears.
		advObjectItem2.AddAttribute(ItemAttribute.DivisionType, HtmlDivisionType.notice.ToString());
		// The same list that prefilled the fields is passed to the compiler as the page
		// parameters.
		return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail);
	}

	/// <summary>
	/// Shows an empty or prefilled form for a new manifest. It requires Admin, which is stricter
	/// than Draw's Manager gate. Request parameters become prefill values, so values passed in the
	/// request appear in the form.
	/// </summary>
	public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (!RunOption.CheckAccess(User, AccessRole.Admin))
		{
			// Non-admins get a denied note with not_allow_add instead of the form.
			return UltraPage.ShowNote(User, RunOption, ResultType.denied, User.Title(Titles.Insert), User.Message(Messages.not_allow_add));
		}
		using AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.FormHorizontal);
		advObjectItem.Items = new AdvObjectItems();
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.Button);
		// Unlike Show and Draw, the Back button here always returns to the parent page and ignores
		// _Source.
		advObjectItem2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.backPage));
		advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
		return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Adding), FormManifest(User, RunOption, BaseDetail.GetList()), "Manifest", "", "", advObjectItem, BaseDetail);
	}

	/// <summary>
	/// Shows the manifest form filled with an existing record. It loads the record by id into a
	/// JsonList and passes that to FormManifest.
	/// </summary>
	public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessManifestId)
	{
		if (!RunOption.CheckAccess(User, AccessRole.Manager))
		{
			return UltraPage.ShowNote(User, RunOption, ResultType.denied, User.Title(Titles.Edit), User.Message(Messages.denied_access_manager));
		}
		ActionResult actionResult = new ActionResult(ResultType.success);
		using (JsonList jsonList = ApplicationManifestHandler.Loads(User, RunOption, BusinessManifestId).ToDetailByRead())
		{
			// A count of zero means no row exists for the id. A warning prolog with
			// failed_not_found is returned and no form is built.
			if (jsonList.Count == 0)
			{
				return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.failed_not_found, "EditBusiness", User.Message(Messages.not_exist_data), User.Title(Titles.UnknownError));
			}
			// FormManifest compiles the form while jsonList is still open; the ActionResult it
			// returns outlives the using block and is placed into the page below.
			actionResult = FormManifest(User, RunOption, jsonList);
		}
		using AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.FormHorizontal);
		advObjectItem.Items = new AdvObjectItems();
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.Button);
		advObjectItem2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.backPage));
		advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
		return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.Denied), actionResult, "Business", "", "", advObjectItem, BaseDetail);
	}

	/// <summary>
	/// Two-step delete that requires Supervisor. The first request, without Confirm, renders a
	/// confirm form. The second request, with a non-empty Confirm, deletes the record with the
	/// given id.
	/// </summary>
	public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationManifestId)
	{
		if (!RunOption.CheckAccess(User, AccessRole.Supervisor))
		{
			return Application.ShowProlog(User, RunOption, LogType.WARNING, ResultType.unknown, "DeleteObject", User.Title(Titles.ReturnMessage), User.Message(Messages.not_allow_delete));
		}
		// Example: a post carrying Confirm="true" and ApplicationManifestId=7 deletes record 7.
		// Confirm present but empty returns invalid_confirmation. No Confirm at all falls through
		// to render the confirm form.
		if (BaseDetail["Confirm"] != null)
		{
			if (BaseDetail["Confirm"].ToString() != "")
			{
				// The delete result decides the reply: success leads to one of the two returns
				// below, and any other result becomes an error notice built from the SqlResult.
				SqlResult sqlResult = ApplicationManifestHandler.Delete(User, RunOption, ApplicationManifestId);
				if (sqlResult.ResultType == ResultType.success)
				{
					// When ReturnURL is present, a bare "1" is returned instead of the navigation
					// script back to the list.
					if (BaseDetail["ReturnURL"] != null)
					{
						return new ActionResult("1");
					}
					return JavaScript.ShowPage(BaseUrl);
				}
				return JavaScript.ShowNotice(User, RunOption, LogType.ERROR, Titles.Error, sqlResult);
			}
			return new ActionResult(User.Message(Messages.invalid_confirmation));
		}
		using AdvObjectItem advObjectItem = new AdvObjectItem("Page", ComponentType.Html);
		advObjectItem.Items = new AdvObjectItems();
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Form", ComponentType.Form);
		advObjectItem2.Items = new AdvObjectItems();
		advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl);
		AdvObjectItem advObjectItem3 = advObjectItem2.Items.Add("Confirm", ComponentType.Hidden);
		// The hidden Confirm value makes the next post take the delete branch above.
		advObjectItem3.Value = new ActionResult("true");
		// The id goes back with the post, so the confirming request passes Draw's id check again
		// and reaches this method with the same record.
		AdvObjectItem advObjectItem4 = advObjectItem2.Items.Add("ApplicationManifestId", ComponentType.Hidden);
		advObjectItem4.Value = new ActionResult(ApplicationManifestId.ToString());
		AdvObjectItem advObjectItem5 = advObjectItem2.Items.Add("Delete", ComponentType.Button, HtmlButtonType.submit);
		advObjectItem5.Title = new AdvObjectPart(User.Title(Titles.Delete));
		advObjectItem5.Action = new ActionResult("/delete/");
		advObjectItem5.AddAttribute(ItemAttribute.Type, Ultra_Type.Post);
		// The delete response is rendered into the Message item added below.
		advObjectItem5.AddAttribute(ItemAttribute.Target, "Message");
		AdvObjectItem advObjectItem6 = advObjectItem.Items.Add("Message", ComponentType.Html);
		return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Exports one manifest as JSON. The record is opened by id, serialised by SaveToJson and
	/// wrapped in the same outer shape that ExportAll produces, so both exports have one format.
	/// </summary>
	private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationManifestId)
	{
		using ApplicationManifest manifest = ApplicationManifestHandler.Open(User, RunOption, ApplicationManifestId);
		using Json items = ApplicationManifestHandler.SaveToJson(User, RunOption, manifest, out var message);
		// Shape built: an object with a Manifests array holding one object whose members are the
		// serialised manifest, that is {"Manifests":[{...}]}.
		Json json = new Json();
		JsonItem jsonItem = json.Add("Manifests", "");
		jsonItem.Type = DataType.Array;
		jsonItem.Items = new JsonArray();
		JsonItem jsonItem2 = jsonItem.Items.Add("", "");
		jsonItem2.Type = DataType.Object;
		jsonItem2.Items = items.ToArray();
		// Renders the JSON text on a portal page titled with the manifest-list title, using
		// BaseUrl for both URL arguments.
		return PortalPage.ShowJson(User, RunOption, json.ToString(), Titles.ManifestList, BaseUrl, BaseUrl, BaseDetail);
	}

	/// <summary>
	/// Exports all manifests as one JSON document. Each manifest is serialised in turn and appended
	/// as an object in the Manifests array.
	/// </summary>
	private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using ApplicationManifests applicationManifests = ApplicationManifestHandler.Opens(User, RunOption);
		Json json = new Json();
		JsonItem jsonItem = json.Add("Manifests", "");
		jsonItem.Type = DataType.Array;
		jsonItem.Items = new JsonArray();
		// Each manifest is serialised inside the loop, and its Json is disposed once its members
		// are copied into the array.
		foreach (ApplicationManifest item2 in applicationManifests)
		{
			using Json json2 = ApplicationManifestHandler.SaveToJson(User, RunOption, item2, out var message);
			// A null result means serialisation failed. The export then stops at that manifest,
			// returns an error page with the handler's message, and outputs no partial JSON.
			if (json2 != null)
			{
				JsonItem jsonItem2 = jsonItem.Items.Add("", "");
				jsonItem2.Type = DataType.Object;
				// The serialised members are wrapped in a new JsonObject and added as one element
				// of the array.
				jsonItem2.Items = new JsonObject(json2.ToArray());
				continue;
			}
			return UltraPage.ShowError(User, RunOption, message);
		}
		// With no manifests loaded, the loop does not run and the output is just an empty
		// Manifests array.
		return PortalPage.ShowJson(User, RunOption, json.ToString(), Titles.ManifestList, BaseUrl, BaseUrl, BaseDetail);
	}
}
