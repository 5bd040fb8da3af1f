/*
 * Handles the admin pages for user restriction rules, which limit a group by active flag, status,
 * device, IP range, date range and hour range. Draw is the only public entry. It first requires
 * the Manage role, then reads an action from Code.GetActionType and sends it to the insert, edit,
 * delete or save handler, or, on an empty action, to the list view. Insert and edit both render
 * the same form from RestictDetail, filled from BaseDetail. Edit first copies a loaded record into
 * BaseDetail. A group id is stored as the record's UserId: insert copies GroupId into UserId, and
 * edit copies the record's UserId back into GroupId. Every URL is built from the shared static
 * BaseUrl.
 */
using System;
using System.Text;

internal static class ManageUserRestrict
{
	/// <summary>
	/// Checks access before any dispatch, so no action runs without the Manage role. On refusal it
	/// logs a request warning with the serialized run option and returns a warning page whose only
	/// link goes back to the business admin area.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (!RunOption.CheckAccess(User, AccessRole.Manage))
		{
			Application.Savelog(User, RunOption, LogType.RequestWarning, ResultType.ProgramError, Titles.UserManagent, Messages.NoManagentAccess, RunOption.SaveToJson(User));
			using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DataList))
			{
				PageLinks.Items = new AdvObjectItems();
				AdvObjectItem BackLink = PageLinks.Items.Add("Back", ComponentType.LinkButton);
				BackLink.Action = User.CreateUrl(RunOption, "/admin/business/");
				BackLink.Title = new AdvObjectPart(User.Title(Titles.Back));
				BackLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The warning page is built inside the using block, so it is rendered before
                // PageLinks is disposed.
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.Refuse, Messages.NoManagentAccess, new Enum[1] { Suggestions.LogonAsAdmin }, "", "", PageLinks, BaseDetail);
			}
		}
		// The returned action string picks the handler. Label order does not matter in a C#
		// switch, so the "" case after default still catches an empty action, and any other
		// unknown value gets the invalid-action message.
		switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
		{
		case "insert":
			return ManageUserRestrict.InsertRestrict(User, RunOption, BaseDetail);
		case "edit":
			return ManageUserRestrict.EditRestrict(User, RunOption, BaseDetail);
		case "delete":
			return ManageUserRestrict.DeleteRestrict(User, RunOption, BaseDetail);
		case "save":
			return ManageUserRestrict.SaveRestrict(User, RunOption, BaseDetail);
		default:
			return new ActionResult(User.Message(Messages.InvalidAction));
		// An empty action is the list view. Without a GroupId the page offers a group selector.
		// With one, it builds a grid of that group's restrictions.
		case "":
		{
				ActionResult actionResult = new ActionResult(ResultType.Success);
				if (BaseDetail["GroupId"] == null)
				{
					actionResult.Append(SelectGroup(User, RunOption, BaseDetail));
				}
				else
				{
					using AdvObjectItems Columns = new AdvObjectItems();
					// The first column is a running row number. The later columns show fields of
					// each loaded row through bracketed names such as [RestrictName].
					AdvObjectItem Column = Columns.Add("Row", ComponentType.TableCell);
					Column.Title = new AdvObjectPart(User.Title(Titles.No));
					Column.Value = new ActionResult("[inc(_Index)]");
					Column.ItemWidth = 35.0m;
					Column = Columns.Add("RestrictActive", ComponentType.Boolean);
					Column.Title = new AdvObjectPart(User.Title(Titles.Active));
					Column.ItemMinWidth = 35;
					Column.ItemWidth = 35.0m;
					Column = Columns.Add("RestrictStatus", ComponentType.Boolean);
					Column.Title = new AdvObjectPart(User.Title(Titles.Status));
					Column.ItemMinWidth = 35;
					Column.ItemWidth = 35.0m;
					Column = Columns.Add("RestrictName", ComponentType.TableCell);
					Column.ItemMinWidth = 100;
					Column.ItemWidth = 150.0m;
					// The restriction name links to the detail page for that row's UserRestrictId,
					// which is the same target as the Edit button below.
					Column.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?UserRestrictId=[UserRestrictId]");
					Column.Title = new AdvObjectPart(User.Title(Titles.Restrict));
					Column.Value = new ActionResult("[RestrictName]");
					Column.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
					Column = Columns.Add("RestrictDevice", ComponentType.TableCell);
					Column.Title = new AdvObjectPart(User.Title(Titles.Device));
					Column.ItemMinWidth = 100;
					Column.ItemWidth = 150.0m;
					// Each of these keys puts two fields into one cell, so a row shows its start
					// and end IP, date or hour as a single range.
					Column = Columns.Add("[RestrictStartIp] - [RestrictEndIp]", ComponentType.TableCell);
					Column.Title = new AdvObjectPart(User.Title(Titles.IP));
					Column.ItemMinWidth = 100;
					Column.ItemWidth = 150.0m;
					Column = Columns.Add("[RestrictStartDate] - [RestrictEndDate]", ComponentType.TableCell);
					Column.Title = new AdvObjectPart(User.Title(Titles.Date));
					Column.ItemMinWidth = 100;
					Column.ItemWidth = 150.0m;
					Column = Columns.Add("[RestrictStartHour] - [RestrictEndHour]", ComponentType.TableCell);
					Column.Title = new AdvObjectPart(User.Title(Titles.Hour));
					Column.ItemMinWidth = 100;
					Column.ItemWidth = 150.0m;
					// The Edit and Delete link columns are added only for callers with the Manage
					// role.
					if (RunOption.CheckAccess(User, AccessRole.Manage))
					{
						Column = Columns.Add("Edit", ComponentType.LinkButton);
						Column.ItemMinWidth = 35;
						Column.ItemWidth = 35.0m;
						Column.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?UserRestrictId=[UserRestrictId]");
						Column.Title = new AdvObjectPart(User.Title(Titles.Edit));
						Column.Image = new AdvObjectImage("Edit.png");
						Column = Columns.Add("Delete", ComponentType.LinkButton);
						Column.ItemMinWidth = 35;
						Column.ItemWidth = 35.0m;
						Column.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserRestrictId=[UserRestrictId]");
						Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
						Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
						Column.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
					}
					// ProgramId falls back to "0" when absent. The same value filters the load
					// and, when no rows come back, picks the note: with "0" the user is asked to
					// select a program, otherwise plain no-data is shown.
					string ProgramId = "0";
					if (BaseDetail["ProgramId"] != null)
					{
						ProgramId = BaseDetail["ProgramId"].ToString();
					}
					// Loads the restrictions for the given program and group. The grid is rendered
					// only when at least one row is returned.
					using (AdvData advData = UserRestrictHandler.Loads(User, RunOption, ProgramId, BaseDetail["GroupId"].ToString()))
					{
						if (!advData.Empty())
						{
							using AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.HtmlTable);
							Grid.AddAttribute(ItemAttribute.Sort, true);
							Grid.Items = Columns;
							Grid.Data = advData;
							actionResult.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
						}
						else if (ProgramId == "0")
						{
							actionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.UserManagent), User.Message(Messages.SelectProgram), ""));
						}
						else
						{
							actionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.UserManagent), User.Message(Messages.NoData)));
						}
					}
				}
				// The Back link goes to the program admin page when a ProgramId is present,
				// otherwise to the user admin page.
				using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DataList))
				{
					PageLinks.Items = new AdvObjectItems();
					if (BaseDetail["ProgramId"] != null)
					{
						AdvObjectItem Link = PageLinks.Items.Add("Back", ComponentType.LinkButton);
						Link.Action = User.CreateUrl(RunOption, "/admin/Program/");
						Link.Title = new AdvObjectPart(User.Title(Titles.Back));
						Link.Image = User.CreateIcon(RunOption, "/object/back.png");
					}
					else
					{
						AdvObjectItem Link = PageLinks.Items.Add("Back", ComponentType.LinkButton);
						Link.Action = User.CreateUrl(RunOption, "/admin/User/");
						Link.Title = new AdvObjectPart(User.Title(Titles.Back));
						Link.Image = User.CreateIcon(RunOption, "/object/back.png");
					}
					// An insert link is added only when a group is known. It carries the group and
					// the optional program to the detail page. For example, GroupId 7 and
					// ProgramId 3 give "/detail/?GroupId=7&ProgramId=3" under BaseUrl.
					if (BaseDetail["GroupId"] != null)
					{
						StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
						if (BaseDetail["ProgramId"] != null)
						{
							stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
						}
						AdvObjectItem Link = PageLinks.Items.Add("Back", ComponentType.LinkButton);
						Link.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/" + stringBuilder.ToString());
						Link.Title = new AdvObjectPart(User.Title(Titles.Insert));
						Link.Image = new AdvObjectImage("Insert.png");
					}
					// The page body is either the group selector or the grid or note built above.
					return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Restrictions), actionResult, "Restrict", "", "", "", PageLinks, BaseDetail);
				}
			}
		}
	}

	/// <summary>
	/// The root path for every link, form action and redirect in this class. It is also the base
	/// passed to GetActionType when resolving the action.
	/// </summary>
	private static string BaseUrl = "/admin/user/restrict/";

	/// <summary>
	/// Builds the base URL for the group selector. Without a ProgramId it is BaseUrl itself. With
	/// ProgramId 3 it becomes BaseUrl with "/?ProgramId=3&amp;", so the chosen program carries
	/// through the group choice.
	/// </summary>
	private static ActionResult SelectGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		string result = BaseUrl;
		if (BaseDetail["ProgramId"] != null)
		{
			result = User.GetUrl(RunOption, BaseUrl, "/?ProgramId=" + BaseDetail["ProgramId"].ToString() + "&");
		}
		return Platform.SelectGroup(User, RunOption, result, BaseDetail.GetList());
	}

	/// <summary>
	/// Builds the insert and edit form, which posts to BaseUrl. Each field is filled from the
	/// BaseDetail key of the same name when that key is present and left empty otherwise. The
	/// hidden fields carry the record id, program, owning user and group, so the save handler knows
	/// which record and owner it is writing.
	/// </summary>
	private static ActionResult RestictDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Table);
		Form.Items = new AdvObjectItems();
		Form.Action = User.CreateUrl(RunOption, BaseUrl);
		Form.Class.Append(PlatformClass.PageContent);
		AdvObjectItem Field = Form.Items.Add("UserRestrictId", ComponentType.HiddenField);
		if (BaseDetail["UserRestrictId"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["UserRestrictId"].ToString());
		}
		Field = Form.Items.Add("ProgramId", ComponentType.HiddenField);
		if (BaseDetail["ProgramId"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
		}
		Field = Form.Items.Add("UserId", ComponentType.HiddenField);
		if (BaseDetail["UserId"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["UserId"].ToString());
		}
		Field = Form.Items.Add("GroupId", ComponentType.HiddenField);
		if (BaseDetail["GroupId"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["GroupId"].ToString());
		}
		// The visible fields follow the column order of the list grid: active flag, name, status,
		// device, then the IP, date and hour ranges, and finally a free-text note.
		Field = Form.Items.Add("RestrictActive", ComponentType.Boolean);
		Field.Title = new AdvObjectPart(User.Title(Titles.Active));
		if (BaseDetail["RestrictActive"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictActive"].ToString());
		}
		Field = Form.Items.Add("RestrictName", ComponentType.TextBox);
		Field.Title = new AdvObjectPart(User.Title(Titles.Restrict));
		if (BaseDetail["RestrictName"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictName"].ToString());
		}
		Field = Form.Items.Add("RestrictStatus", ComponentType.DropDownList);
		Field.Title = new AdvObjectPart(User.Title(Titles.Status));
		if (BaseDetail["RestrictStatus"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictStatus"].ToString());
		}
		Field = Form.Items.Add("RestrictDevice", ComponentType.DropDownList);
		Field.Title = new AdvObjectPart(User.Title(Titles.Device));
		if (BaseDetail["RestrictDevice"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictDevice"].ToString());
		}
		Field = Form.Items.Add("RestrictStartIp", ComponentType.TextBox);
		Field.Title = new AdvObjectPart(User.Title(Titles.FirstIpAddress));
		if (BaseDetail["RestrictStartIp"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictStartIp"].ToString());
		}
		Field = Form.Items.Add("RestrictEndIp", ComponentType.TextBox);
		Field.Title = new AdvObjectPart(User.Title(Titles.LastIpAddress));
		if (BaseDetail["RestrictEndIp"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictEndIp"].ToString());
		}
		Field = Form.Items.Add("RestrictStartDate", ComponentType.CalendarDate);
		Field.Title = new AdvObjectPart(User.Title(Titles.FirstDate));
		if (BaseDetail["RestrictStartDate"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictStartDate"].ToString());
		}
		Field = Form.Items.Add("RestrictEndDate", ComponentType.CalendarDate);
		Field.Title = new AdvObjectPart(User.Title(Titles.LastDate));
		if (BaseDetail["RestrictEndDate"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictEndDate"].ToString());
		}
		Field = Form.Items.Add("RestrictStartHour", ComponentType.Time);
		Field.Title = new AdvObjectPart(User.Title(Titles.FirstHour));
		if (BaseDetail["RestrictStartHour"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictStartHour"].ToString());
		}
		Field = Form.Items.Add("RestrictEndHour", ComponentType.Time);
		Field.Title = new AdvObjectPart(User.Title(Titles.LastHour));
		if (BaseDetail["RestrictEndHour"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictEndHour"].ToString());
		}
		Field = Form.Items.Add("RestrictNote", ComponentType.DataEditor);
		Field.Title = new AdvObjectPart(User.Title(Titles.Description));
		if (BaseDetail["RestrictNote"] != null)
		{
			Field.Value = new ActionResult(BaseDetail["RestrictNote"].ToString());
		}
		// Submits the form with the "/save/" action, which Draw sends to SaveRestrict. The Update
		// attribute names the div added next as the place for the response.
		Field = Form.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
		Field.Title = new AdvObjectPart(User.Title(Titles.Save));
		Field.Action = new ActionResult("/save/");
		Field.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
		Field.AddAttribute(ItemAttribute.Update, "divUserMessage");
		// This empty div must stay in the form under this name, because the Save button refers to
		// it by that name.
		Field = Form.Items.Add("divUserMessage", ComponentType.Div);
		return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Builds the confirmation form for a delete. No field gets a Value here. The only data the
	/// compile step receives is BaseDetail's list, which DeleteRestrict builds from the loaded
	/// record.
	/// </summary>
	private static ActionResult RestictDelete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Table);
		Form.Items = new AdvObjectItems();
		Form.Action = User.CreateUrl(RunOption, BaseUrl);
		Form.Class.Append(PlatformClass.PageContent);
		AdvObjectItem Field = Form.Items.Add("UserRestrictId", ComponentType.HiddenField);
		Field = Form.Items.Add("ProgramId", ComponentType.HiddenField);
		Field = Form.Items.Add("UserId", ComponentType.HiddenField);
		Field = Form.Items.Add("GroupId", ComponentType.HiddenField);
		Field = Form.Items.Add("RestrictActive", ComponentType.Boolean);
		Field.Title = new AdvObjectPart(User.Title(Titles.Active));
		Field = Form.Items.Add("RestrictName", ComponentType.HiddenField);
		Field = Form.Items.Add("RestrictStatus", ComponentType.DropDownList);
		Field = Form.Items.Add("UserRestrictId", ComponentType.DropDownList);
		Field = Form.Items.Add("RestrictStartIp", ComponentType.TextBox);
		Field = Form.Items.Add("RestrictEndIp", ComponentType.TextBox);
		Field = Form.Items.Add("RestrictStartDate", ComponentType.CalendarDate);
		Field = Form.Items.Add("RestrictEndDate", ComponentType.CalendarDate);
		Field = Form.Items.Add("RestrictStartHour", ComponentType.Time);
		Field = Form.Items.Add("RestrictEndHour", ComponentType.Time);
		Field = Form.Items.Add("RestrictNote", ComponentType.DataEditor);

		return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Opens an empty form for a new restriction. The selected group becomes the record's UserId,
	/// so the new row is owned by that group.
	/// </summary>
	private static ActionResult InsertRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["GroupId"] != null)
		{
			BaseDetail.Add("UserId", BaseDetail["GroupId"].ToString());
		}
		else
		{
			// Without a GroupId, the error is logged first so its log id can be shown on the error
			// page together with the suggestions.
			long logId = Application.Savelog(User, RunOption, LogType.RequestError, ResultType.ProgramError, Titles.UserManagent, Messages.ErrorSelectUser, RunOption.SaveToJson(User));
			using (ActionMessage actionMessage = new ActionMessage(ResultType.NoData))
			{
				actionMessage.Message = Messages.ErrorSelectUser;
				actionMessage.LogId = logId;
				actionMessage.Note = User.Message(Messages.ErrorSelectUser);
				actionMessage.Suggestions = new Enum[3]
				{
					Suggestions.LogonAsAdmin,
					Suggestions.CustomerSuport,
					Suggestions.XmlLog
				};
				return UltraPage.ShowError(User, RunOption, actionMessage);
			}
		}
		// The Back link returns to the list for the same group and program. The query string is
		// built the same way as the insert link in Draw.
		using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DataList))
		{
			PageLinks.Items = new AdvObjectItems();
			if (BaseDetail["GroupId"] != null)
			{
				StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
				if (BaseDetail["ProgramId"] != null)
				{
					stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
				}
				AdvObjectItem BackLink = PageLinks.Items.Add("Back", ComponentType.LinkButton);
				BackLink.Action = User.CreateUrl(RunOption, BaseUrl, "/" + stringBuilder.ToString());
				BackLink.Title = new AdvObjectPart(User.Title(Titles.Back));
				BackLink.Image = User.CreateIcon(RunOption, "/object/back.png");
			}
			// The form is rendered with the detail URL as its page address, and every field is
			// empty apart from the ids already in BaseDetail.
			return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/detail/"), User.Title(Titles.UserManagent), RestictDetail(User, RunOption, BaseDetail), "Restrict", "", "", "", PageLinks, BaseDetail);
		}
	}

	/// <summary>
	/// With a UserRestrictId, the stored record is loaded into BaseDetail so that RestrictDetail
	/// shows its values. A missing record returns a plain no-data message instead of a page.
	/// </summary>
	private static ActionResult EditRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["UserRestrictId"] != null)
		{
			using AdvData advData = UserRestrictHandler.Load(User, RunOption, BaseDetail["UserRestrictId"].ToString());
			if (!advData.Read())
			{
				return new ActionResult(User.Message(Messages.NoData));
			}
			// The record's UserId is copied into GroupId so that the Back link and any later
			// redirect go to the owning group's list.
			BaseDetail.Add("GroupId", advData["UserId"].ToString());
			foreach (string name in new string[13] { "UserId", "ProgramId", "RestrictActive", "RestrictName", "RestrictStatus", "RestrictDevice", "RestrictStartIp", "RestrictEndIp", "RestrictStartDate", "RestrictEndDate", "RestrictStartHour", "RestrictEndHour", "RestrictNote" })
			{
				// Only columns with a non-null value are copied. A null column leaves its form
				// field empty.
				if (advData[name] != null)
				{
					BaseDetail.Add(name, advData[name].ToString());
				}
			}
		}
		// When no record id was given, as with a detail link carrying only GroupId, UserId is
		// filled from GroupId in the same way InsertRestrict does.
		if (BaseDetail["UserId"] == null && BaseDetail["GroupId"] != null)
		{
			BaseDetail.Add("UserId", BaseDetail["GroupId"].ToString());
		}
		using AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DataList);
		PageLinks.Items = new AdvObjectItems();
		if (BaseDetail["GroupId"] != null)
		{
			StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
			if (BaseDetail["ProgramId"] != null)
			{
				stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
			}
			AdvObjectItem BackLink = PageLinks.Items.Add("Back", ComponentType.LinkButton);
			BackLink.Action = User.CreateUrl(RunOption, BaseUrl, "/" + stringBuilder.ToString());
			BackLink.Title = new AdvObjectPart(User.Title(Titles.Back));
			BackLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "Back.png"));
		}
		return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/detail/"), User.Title(Titles.UserManagent), RestictDetail(User, RunOption, BaseDetail), "Restrict", "", "", "", PageLinks, BaseDetail);
	}

	/// <summary>
	/// Deletes in two steps. The first request shows the record in a confirmation form. Only a
	/// request whose action resolves to "confirm" against the delete URL actually deletes. Without
	/// a UserRestrictId a no-primary-key note is returned.
	/// </summary>
	private static ActionResult DeleteRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["UserRestrictId"] != null)
		{
			using JsonList jsonList = UserRestrictHandler.Load(User, RunOption, BaseDetail["UserRestrictId"].ToString()).ToDetailByRead();
			if (jsonList.Count == 0)
			{
				return UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.Delete), User.Message(Messages.NoData));
			}
			if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl, "/delete/")) != "confirm")
			{
				using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DataList))
				{
					PageLinks.Items = new AdvObjectItems();
					AdvObjectItem BackLink = PageLinks.Items.Add("Back", ComponentType.LinkButton);
					// The record's own UserId is used as the group id, so Back returns to the list
					// the record belongs to.
					BackLink.Action = User.CreateUrl(RunOption, BaseUrl, "/?groupid=" + jsonList["UserId"].ToString());
					BackLink.Title = new AdvObjectPart(User.Title(Titles.Back));
					BackLink.Image = User.CreateIcon(RunOption, "/object/back.png");
					// The confirmation form is compiled from the loaded record rather than the
					// request parameters, so it shows the stored values.
					return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/delete/"), "DeleteRestrict", RestictDelete(User, RunOption, new Parameters(jsonList)), "", "", "", "", PageLinks, BaseDetail);
				}
			}
			// This is reached only after confirmation. The result type alone decides between the
			// success path and the error path.
			SqlResult result2 = UserRestrictHandler.Delete(User, RunOption, BaseDetail["UserRestrictId"].ToString());
			if (result2.ResultType == ResultType.Success)
			{
				// On success, returns script that shows a notice and then opens the owning group's
				// list. For example, UserId 7 leads to BaseUrl with "/?groupid=7".
				return JavaScript.ShowNotice(LogType.MnagentLog, User.Message(Messages.Deleted), User.Message(Messages.DeletedXRows), "").Append(JavaScript.ShowPage(BaseUrl, "/?groupid=" + jsonList["UserId"].ToString()));
			}
			// A failed delete is logged as a request error with no detail payload, and the user
			// gets a warning notice instead of a redirect.
			Application.Savelog(User, RunOption, LogType.RequestError, ResultType.ProgramError, Titles.UserManagent, Messages.ErrorOnDelete, "");
			return JavaScript.ShowNotice(LogType.RequestError, User.Title(Titles.Warning), User.Message(Messages.ErrorOnDelete), "");
		}
		return UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.Delete), User.Message(Messages.NoPrimaryKey));
	}

	/// <summary>
	/// Passes the whole posted BaseDetail to the handler, which does the actual write. Success
	/// returns a saved notice plus script that opens the list for the posted UserId, that is, the
	/// owning group. Any other result gives an error-on-save warning.
	/// </summary>
	private static ActionResult SaveRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		SqlResult sqlResult = UserRestrictHandler.SaveRestrict(User, RunOption, BaseDetail);
		if (sqlResult.ResultType == ResultType.Success)
		{
			return JavaScript.ShowNotice(User, LogType.MnagentLog, Titles.Saved, Messages.Saved, "", "").Append(JavaScript.ShowPage(BaseUrl, "/?GroupId=" + BaseDetail["UserId"].ToString()));
		}
		return JavaScript.ShowNotice(LogType.RequestError, User.Title(Titles.Warning), User.Message(Messages.ErrorOnSave), "");
	}
}
