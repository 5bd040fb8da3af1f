/*
 * Manages a user's settings rows: a page holding an entry form and a grid of the user's settings,
 * with detail, delete, show and save actions on the same route. Draw first settles the user id,
 * taking it from the setting's own row when only UserSettingId is sent; this is what lets the
 * grid's Edit and Delete links carry just that id. With no id at all, Draw logs the request and
 * shows a warning. The detail action returns the row's values keyed by the form's field names, and
 * the Save button posts the form to the save action. Successful saves and deletes are followed by
 * JavaScript.ShowPage for the same user's property page.
 */
using System;
using Smart;

static class ManageUserSetting
{
	/// <summary>
	/// Route prefix used to read the action, and the post target of both the entry form and the
	/// delete confirmation.
	/// </summary>
	private static string BaseUrl = "/admin/user/property/";
	/// <summary>
	/// For example, UserSettingId 7 whose row has UserId 3 gives "3", but if UserId 5 is also sent,
	/// "5" wins. With neither, or with an empty value, the request is logged as InvalidOption and a
	/// warning page is returned.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		string UserId = "";
		if (BaseDetail["UserSettingId"] != null)
		{
			using (AdvData Data = UserSettingHandler.Load(User, RunOption, BaseDetail["UserSettingId"].ToString()))
			{
				if (Data.Read())
				{
					// Only the first row is read.
					UserId = Data["UserId"].ToString();
				}
			}
		}
		// An explicit UserId overrides the looked-up one, even when the two differ.
		if (BaseDetail["UserId"] != null)
		{
			UserId = BaseDetail["UserId"].ToString();
		}
		if (string.IsNullOrEmpty(UserId))
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.InvalidOption, Titles.User, Messages.NullUserId, RunOption.SaveToJson(User, BaseDetail));
			return UltraPage.ShowWarning(User, RunOption, Titles.PropertyOfUser, Messages.NullUserId, Suggestions.ContactAdmin, User.Title(Titles.User));
		}
		else
		{
			
			// Any action other than the four below, including none, draws the full page.
			string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
			switch (ActionType) {	
				case "detail":
					return DetailProperty(User, RunOption, BaseDetail, UserId);
                case "delete":
                    return DeleteProperty(User, RunOption, BaseDetail, UserId);
                case "show":
                    // Returns the grid alone, without the form or the page frame.
                    return ShowProperty(User, RunOption, BaseDetail, UserId);
                case "save":
                    return SaveProperty(User, RunOption, BaseDetail, UserId);
                default:
					using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
					{
						Page.Items = new AdvObjectItems();
						AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
						Form.Action = User.CreateUrl(RunOption, BaseUrl);
						Form.Items = new AdvObjectItems();
						Form.Class.Append(PlatformClass.Wide);

						AdvObjectItem HiddenUserId = Form.Items.Add("UserId", ComponentType.HiddenField);
						HiddenUserId.Value = new ActionResult(UserId.ToString());
						// Starts with no value; the detail action sends a UserSettingId entry
						// under the same name.
						AdvObjectItem UserSettingId = Form.Items.Add("UserSettingId", ComponentType.HiddenField);
						AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Text);
						AdvObjectItem ObjectId = Form.Items.Add("ObjectId", ComponentType.Text);
						AdvObjectItem SettingPlatform = Form.Items.Add("SettingPlatform", ComponentType.ComboBox);
						AdvObjectItem SettingName = Form.Items.Add("SettingName", ComponentType.Text);
						AdvObjectItem SettingValue = Form.Items.Add("SettingValue", ComponentType.Text);
						AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.LayoutGroup);
						Buttons.Items = new AdvObjectItems();
						AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
						Save.Title = new AdvObjectPart(User.Title(Titles.Save));
						Save.Action = new ActionResult("/save/");

						AdvObjectItem Item = Page.Items.Add("divUserProperty", ComponentType.Page);
						// The grid is built now by calling ShowProperty and stored as text in
						// divUserProperty, so the first draw already carries the current list.
						Item.Value = new ActionResult(ShowProperty(User, RunOption, BaseDetail, UserId).ToString());
						using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
						{
							PageLinks.Items = new AdvObjectItems();
							AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Action);
							// UserId is escaped, so "5&x=1" becomes "5%26x%3D1" in the query.
							Back.Action = User.CreateUrl(RunOption, "/admin/user/summary/?UserId=" + Uri.EscapeDataString(UserId));
							Back.Title = new AdvObjectPart(User.Title(Titles.Back));
							Back.Image = User.CreateIcon(RunOption, "/object/back.png");
							return UltraPage.ShowPage(User, RunOption, "/admin/user/property/?UserId=" + Uri.EscapeDataString(UserId), User.Title(Titles.PropertyOfUser), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "property", "", "", "", PageLinks, BaseDetail);
						}
					}
			}
		}

	}
	/// <summary>
	/// Needs UserSettingId; without it, an error notice is returned. Reads only the first row,
	/// turns each column into a string entry, marks SettingName with focus="true" and hands the
	/// list to JavaScript.SetDetail. Any exception while reading or building, such as a null column
	/// reaching ToString, is logged with its message and answered with an InvalidAccess notice.
	/// </summary>
	private static ActionResult DetailProperty(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
	{
		if (BaseDetail["UserSettingId"] == null)
		{
			return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.FailedView), User.Message(Messages.NullUserId));
		}
		else
		{
			using (AdvData Data = UserSettingHandler.Load(User, RunOption, BaseDetail["UserSettingId"].ToString()))
			{
				try
				{

					if (Data.Read())
					{
						using (JsonList JsonItems = new JsonArray())
						{
							JsonItems.Add("UserSettingId", Data["UserSettingId"].ToString());
							JsonItems.Add("UserId", Data["UserId"].ToString());
							JsonItems.Add("ObjectId", Data["ObjectId"].ToString());
							JsonItems.Add("ProgramId", Data["ProgramId"].ToString());
							JsonItems.Add("SettingPlatform", Data["SettingPlatform"].ToString());
							JsonItem Item = JsonItems.Add("SettingName", Data["SettingName"].ToString());
							Item.AddAttribute("focus", "true");
							JsonItems.Add("SettingValue", Data["SettingValue"].ToString());
							return JavaScript.SetDetail(JsonItems);
						}
					}
					else
					{
						return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.FailedView), User.Message(Messages.NullData));
					}

				}
				catch (System.Exception ex)
				{
					Application.Savelog(User, RunOption, LogType.Critical, ResultType.Failed, Titles.PropertyOfUser, Messages.RecordNotFound, RunOption.SaveToJson(User, ex.Message));
					return JavaScript.ShowNotice(LogType.Critical, User.Title(Titles.Failed), User.Message(Messages.InvalidAccess));
				}
			}
		}
	}
	/// <summary>
	/// UserSettingId must be present, since it is read before any check. The first call, without
	/// Confirm, returns a form with hidden Confirm=true, UserId and UserSettingId that posts to
	/// BaseUrl. The posted form comes back with Confirm, and Code.CheckBoolean then decides between
	/// deleting and cancelling.
	/// </summary>
	private static ActionResult DeleteProperty(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
	{
		string UserSettingId = BaseDetail["UserSettingId"].ToString();
		if (BaseDetail["Confirm"] != null)
		{
			if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
			{
				// The setting's row is deleted (Deleted=1) through its key.
				using (JsonList JsonList = new JsonArray())
				using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
				{
					JsonList.Add("UserSettingId", UserSettingId, FieldType.Keys);
					SqlResult Result = Application.Query.ProDelete(User, RunOption, SqlOption, "UserSettings", JsonList, "UserSettingId");
					// Only ResultType.Success counts as done. On success, the notice is followed
					// by a reload of this user's property page.
					if (Result.ResultType == ResultType.Success)
					{
						return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Success), User.Message(Messages.SuccessDelete)).Append(JavaScript.ShowPage("/admin/user/property/?UserId=" + Uri.EscapeDataString(UserId), ""));
					}
					else
					{
						return JavaScript.ShowNotice(LogType.Critical, User.Title(Titles.Failed), User.Message(Messages.FailedDelete));
					}
				}
			}
			else
			{
				return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Success), User.Message(Messages.Cancelled));
			}
		}
		else
		{
			using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
			{
				Page.Items = new AdvObjectItems();
				AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
				Form.Items = new AdvObjectItems();
				Form.Action = User.CreateUrl(RunOption, BaseUrl);
				AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.HiddenField);
				// Sent back as Confirm, where it passes through Code.CheckBoolean on the next
				// request.
				Item.Value = new ActionResult("true");
				Item = Form.Items.Add("UserId", ComponentType.HiddenField);
				Item.Value = new ActionResult(UserId.ToString());
				Item = Form.Items.Add("UserSettingId", ComponentType.HiddenField);
				Item.Value = new ActionResult(UserSettingId);
				Item = Form.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
				Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
				Item.Action = new ActionResult("/delete/");
				Item.AddAttribute(ItemAttribute.Confirm, Ultra_Type.Delete);
				// Ties the submit to the "Message" page item added next.
				Item.AddAttribute(ItemAttribute.FormTag, "Message");
				Item = Page.Items.Add("Message", ComponentType.Page);

				return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
			}

		}
	}

    /// <summary>
    /// Builds the columns first, then loads the settings by the current program's ProgramId and the
    /// UserId. The rows are bound to a grid capped at Application.MaxRowCount. Edit and Delete
    /// buttons are added only when the caller has Edit access.
    /// </summary>
    private static ActionResult ShowProperty(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
    {
		using (AdvObjectItems Columns = new AdvObjectItems())
		{
			AdvObjectItem Item = Columns.Add("Row", ComponentType.Label);
			Item.Title = new AdvObjectPart(User.Title(Titles.Row));
			Item.Value = new ActionResult("[inc(_Index)]");
			Item.ItemWidth = 35;
			Item = Columns.Add("ProgramId", ComponentType.Label);
			Item.Title = new AdvObjectPart(User.Title(Titles.Program));
			Item.ItemWidth = 75;
			Item = Columns.Add("ObjectId", ComponentType.Label);
			Item.Title = new AdvObjectPart(User.Title(Titles.Object));
			Item.ItemWidth = 75;
			Item = Columns.Add("SettingPlatform", ComponentType.Label);
			Item.Title = new AdvObjectPart(User.Title(Titles.Platform));
			Item.ItemWidth = 75;
			Item = Columns.Add("SettingName", ComponentType.Label);
			Item.Title = new AdvObjectPart(User.Title(Titles.Platform));
			Item.ItemWidth = 75;
			if (RunOption.CheckAccess(User, AccessRole.Edit))
			{
				Item = Columns.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Action);
				Item.ItemMinWidth = 35;
				Item.ItemWidth = 35;
				// Only UserSettingId is sent; Draw recovers the UserId from that setting's row.
				Item.Action = User.CreateUrl(RunOption, "/admin/user/property/detail/?UserSettingId=[UserSettingId]");
				Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
				Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
				Item.AddAttribute(ItemAttribute.Confirm, Ultra_Type.Delete);
				Item.SetAccess(User, RunOption, AccessRole.Edit);
				Item = Columns.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Action);
				Item.ItemMinWidth = 35;
				Item.ItemWidth = 35;
				Item.Action = User.CreateUrl(RunOption, "/admin/user/property/delete/?UserSettingId=[UserSettingId]");
				Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
				Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
				Item.AddAttribute(ItemAttribute.Confirm, Ultra_Type.Delete);
			}
			// Columns is handed to the grid as its items, and both using blocks end only after
			// Compile has produced the result.
			using (AdvData Data = UserSettingHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, UserId))
			{
				using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
				{
					Grid.AddAttribute(ItemAttribute.Limit, Application.MaxRowCount);
					Grid.Items = Columns;
					Grid.Data = Data;

					return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
				}
			}

		}
	}
	private static ActionResult SaveProperty(AdvUser User, RunOption RunOption, Parameters BaseDetail, string UserId)
	{

		// Passes the whole parameter set to UserSettingHandler.Save, and only ResultType.Success
		// counts. A success is answered with a notice plus a reload of the property page for
		// UserId, escaped as in Draw.
		SqlResult Result = UserSettingHandler.Save(User, RunOption, BaseDetail);
		if (Result.ResultType == ResultType.Success)
		{
			return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Success),  User.Message(Messages.SuccessSave)).Append(JavaScript.ShowPage("/admin/user/property/?UserId=" + Uri.EscapeDataString(UserId), ""));
		}
		else
		{
			return JavaScript.ShowNotice(LogType.Critical, User.Title(Titles.Failed), User.Message(Messages.FailedDelete));
		}

	}
}
