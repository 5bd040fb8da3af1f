using System;
using System.Text;

/// <summary>
/// Admin pages for a group's access restrictions. Every action passes through Draw, so the
/// manage-rights check there covers insert, edit, delete and save alike.
/// </summary>
internal static class ManageUserRestrict
{
	/// <summary>
	/// Entry point. It refuses users without manage rights, then picks a handler by the action type
	/// read from the request under BaseUrl; an empty action type lists restrictions or asks for a
	/// group.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// This check must stay ahead of the switch, because the handlers below do no access check
		// of their own.
		if (!RunOption.CheckAccess(User, AccessRole.Manage))
		{
			// The refusal is logged as a request warning together with the serialized run options,
			// then a warning page with a single link back to the business admin area is shown.
			Application.Savelog(User, RunOption, LogType.RequestWarning, ResultType.ProgramError, Titles.UserManagent, Messages.NoManagentAccess, RunOption.SaveToJson(User));
			using (AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.DataList))
			{
				advObjectItem.Items = new AdvObjectItems();
				AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.LinkButton);
				advObjectItem2.Action = User.CreateUrl(RunOption, "/admin/business/");
				advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Back));
				advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.Refuse, Messages.NoManagentAccess, new Enum[1] { Suggestions.LogonAsAdmin }, "", "", advObjectItem, BaseDetail);
			}
		}
		// Any action type not in the list gets an invalid-action message, not the list page.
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
		case "":
		{
				ActionResult actionResult = new ActionResult(ResultType.Success);
				// Without a GroupId there is nothing to list, so the group picker is shown in
				// place of the grid.
				if (BaseDetail["GroupId"] == null)
				{
					actionResult.Append(SelectGroup(User, RunOption, BaseDetail));
				}
				else
				{
					using AdvObjectItems advObjectItems = new AdvObjectItems();
					AdvObjectItem advObjectItem3 = advObjectItems.Add("Row", ComponentType.TableCell);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.No));
					// The row number comes from a template counter, not from a data column.
					advObjectItem3.Value = new ActionResult("[inc(_Index)]");
					advObjectItem3.ItemWidth = 35.0m;
					advObjectItem3 = advObjectItems.Add("RestrictActive", ComponentType.Boolean);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Active));
					advObjectItem3.ItemMinWidth = 35;
					advObjectItem3.ItemWidth = 35.0m;
					advObjectItem3 = advObjectItems.Add("RestrictStatus", ComponentType.Boolean);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Status));
					advObjectItem3.ItemMinWidth = 35;
					advObjectItem3.ItemWidth = 35.0m;
					advObjectItem3 = advObjectItems.Add("RestrictName", ComponentType.TableCell);
					advObjectItem3.ItemMinWidth = 100;
					advObjectItem3.ItemWidth = 150.0m;
					// Placeholders in square brackets, such as [UserRestrictId], are filled per
					// row from the data when the grid is compiled.
					advObjectItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?UserRestrictId=[UserRestrictId]");
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Restrict));
					advObjectItem3.Value = new ActionResult("[RestrictName]");
					advObjectItem3.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
					advObjectItem3 = advObjectItems.Add("RestrictDevice", ComponentType.TableCell);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Device));
					advObjectItem3.ItemMinWidth = 100;
					advObjectItem3.ItemWidth = 150.0m;
					// Range columns use a combined template as the item name, so each cell shows
					// start and end joined by " - ".
					advObjectItem3 = advObjectItems.Add("[RestrictStartIp] - [RestrictEndIp]", ComponentType.TableCell);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.IP));
					advObjectItem3.ItemMinWidth = 100;
					advObjectItem3.ItemWidth = 150.0m;
					advObjectItem3 = advObjectItems.Add("[RestrictStartDate] - [RestrictEndDate]", ComponentType.TableCell);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Date));
					advObjectItem3.ItemMinWidth = 100;
					advObjectItem3.ItemWidth = 150.0m;
					advObjectItem3 = advObjectItems.Add("[RestrictStartHour] - [RestrictEndHour]", ComponentType.TableCell);
					advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Hour));
					advObjectItem3.ItemMinWidth = 100;
					advObjectItem3.ItemWidth = 150.0m;
					// This check always passes here, because Draw has already refused users
					// without manage rights; the Edit and Delete buttons are therefore always
					// added.
					if (RunOption.CheckAccess(User, AccessRole.Manage))
					{
						advObjectItem3 = advObjectItems.Add("Edit", ComponentType.LinkButton);
						advObjectItem3.ItemMinWidth = 35;
						advObjectItem3.ItemWidth = 35.0m;
						advObjectItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?UserRestrictId=[UserRestrictId]");
						advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Edit));
						advObjectItem3.Image = new AdvObjectImage("Edit.png");
						advObjectItem3 = advObjectItems.Add("Delete", ComponentType.LinkButton);
						advObjectItem3.ItemMinWidth = 35;
						advObjectItem3.ItemWidth = 35.0m;
						advObjectItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserRestrictId=[UserRestrictId]");
						advObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Delete));
						advObjectItem3.Image = User.CreateIcon(RunOption, "/object/Delete.png");
						advObjectItem3.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
					}
					// When no ProgramId is given, "0" is passed to the loader and later also
					// chooses the select-program note over the plain no-data note.
					string text = "0";
					if (BaseDetail["ProgramId"] != null)
					{
						text = BaseDetail["ProgramId"].ToString();
					}
					// GroupId is known to be non-null in this branch, so the ToString call on it
					// cannot fail here.
					using (AdvData advData = UserRestrictHandler.Loads(User, RunOption, text, BaseDetail["GroupId"].ToString()))
					{
						if (!advData.Empty())
						{
							using AdvObjectItem advObjectItem4 = new AdvObjectItem("Grid", ComponentType.HtmlTable);
							advObjectItem4.AddAttribute(ItemAttribute.Sort, true);
							advObjectItem4.Items = advObjectItems;
							advObjectItem4.Data = advData;
							actionResult.Append(ElementCompiler.Compile(User, RunOption, advObjectItem4, RunOption.DrawOption, BaseDetail.GetList()));
						}
						else if (text == "0")
						{
							actionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.UserManagent), User.Message(Messages.SelectProgram), ""));
						}
						else
						{
							actionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.UserManagent), User.Message(Messages.NoData)));
						}
					}
				}
				using (AdvObjectItem advObjectItem5 = new AdvObjectItem("PageLinks", ComponentType.DataList))
				{
					advObjectItem5.Items = new AdvObjectItems();
					// The Back link returns to the program admin page when a ProgramId is present,
					// and to the user admin page otherwise.
					if (BaseDetail["ProgramId"] != null)
					{
						AdvObjectItem advObjectItem6 = advObjectItem5.Items.Add("Back", ComponentType.LinkButton);
						advObjectItem6.Action = User.CreateUrl(RunOption, "/admin/Program/");
						advObjectItem6.Title = new AdvObjectPart(User.Title(Titles.Back));
						advObjectItem6.Image = User.CreateIcon(RunOption, "/object/back.png");
					}
					else
					{
						AdvObjectItem advObjectItem6 = advObjectItem5.Items.Add("Back", ComponentType.LinkButton);
						advObjectItem6.Action = User.CreateUrl(RunOption, "/admin/User/");
						advObjectItem6.Title = new AdvObjectPart(User.Title(Titles.Back));
						advObjectItem6.Image = User.CreateIcon(RunOption, "/object/back.png");
					}
					// The Insert link carries GroupId, and ProgramId when present; for example
					// GroupId 7 and ProgramId 3 give "/detail/?GroupId=7&ProgramId=3". It reuses
					// the item name "Back" but is titled Insert.
					if (BaseDetail["GroupId"] != null)
					{
						StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
						if (BaseDetail["ProgramId"] != null)
						{
							stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
						}
						AdvObjectItem advObjectItem6 = advObjectItem5.Items.Add("Back", ComponentType.LinkButton);
						advObjectItem6.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/" + stringBuilder.ToString());
						advObjectItem6.Title = new AdvObjectPart(User.Title(Titles.Insert));
						advObjectItem6.Image = new AdvObjectImage("Insert.png");
					}
					return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Restrictions), actionResult, "Restrict", "", "", "", advObjectItem5, BaseDetail);
				}
			}
		}
	}

	/// <summary>
	/// Base route for every link and redirect on these pages; the role page keeps a separate one.
	/// </summary>
	private static string BaseUrl = "/admin/user/restrict/";

	/// <summary>
	/// Builds the group picker. When a ProgramId is present it is carried in the return URL with a
	/// trailing "&amp;", so the picker can append its own query parameter.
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
	/// Builds the add/edit form. Each field is prefilled only when the request or the loaded record
	/// carries a value for it; a missing value leaves the field empty.
	/// </summary>
	private static ActionResult RestictDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem advObjectItem = new AdvObjectItem("Form", ComponentType.Table);
		advObjectItem.Items = new AdvObjectItems();
		advObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
		advObjectItem.Class.Append(PlatformClass.PageContent);
		// The identifying hidden fields are posted back on save. SaveRestrict reads UserId from
		// them to build its redirect, so UserId has to reach this form.
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("UserRestrictId", ComponentType.HiddenField);
		if (BaseDetail["UserRestrictId"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["UserRestrictId"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("ProgramId", ComponentType.HiddenField);
		if (BaseDetail["ProgramId"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("UserId", ComponentType.HiddenField);
		if (BaseDetail["UserId"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["UserId"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("GroupId", ComponentType.HiddenField);
		if (BaseDetail["GroupId"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["GroupId"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictActive", ComponentType.Boolean);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Active));
		if (BaseDetail["RestrictActive"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictActive"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictName", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Restrict));
		if (BaseDetail["RestrictName"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictName"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictStatus", ComponentType.DropDownList);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Status));
		if (BaseDetail["RestrictStatus"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictStatus"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictDevice", ComponentType.DropDownList);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Device));
		if (BaseDetail["RestrictDevice"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictDevice"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartIp", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.FirstIpAddress));
		if (BaseDetail["RestrictStartIp"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictStartIp"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndIp", ComponentType.TextBox);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.LastIpAddress));
		if (BaseDetail["RestrictEndIp"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictEndIp"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartDate", ComponentType.CalendarDate);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.FirstDate));
		if (BaseDetail["RestrictStartDate"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictStartDate"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndDate", ComponentType.CalendarDate);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.LastDate));
		if (BaseDetail["RestrictEndDate"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictEndDate"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartHour", ComponentType.Time);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.FirstHour));
		if (BaseDetail["RestrictStartHour"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictStartHour"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndHour", ComponentType.Time);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.LastHour));
		if (BaseDetail["RestrictEndHour"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictEndHour"].ToString());
		}
		advObjectItem2 = advObjectItem.Items.Add("RestrictNote", ComponentType.DataEditor);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Description));
		if (BaseDetail["RestrictNote"] != null)
		{
			advObjectItem2.Value = new ActionResult(BaseDetail["RestrictNote"].ToString());
		}
		// The Save button posts to "/save/" and shows its answer in the divUserMessage element
		// added just below it.
		advObjectItem2 = advObjectItem.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Save));
		advObjectItem2.Action = new ActionResult("/save/");
		advObjectItem2.AddAttribute(ItemAttribute.AllowEdit, Ultra_Type.t1);
		advObjectItem2.AddAttribute(ItemAttribute.Update, "divUserMessage");
		advObjectItem2 = advObjectItem.Items.Add("divUserMessage", ComponentType.Div);
		return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Builds the read-only view shown before a delete is confirmed. No field is given a value
	/// here; the values come from the parameters passed to the compiler.
	/// </summary>
	private static ActionResult RestictDelete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using AdvObjectItem advObjectItem = new AdvObjectItem("Form", ComponentType.Table);
		advObjectItem.Items = new AdvObjectItems();
		advObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
		advObjectItem.Class.Append(PlatformClass.PageContent);
		AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("UserRestrictId", ComponentType.HiddenField);
		advObjectItem2 = advObjectItem.Items.Add("ProgramId", ComponentType.HiddenField);
		advObjectItem2 = advObjectItem.Items.Add("UserId", ComponentType.HiddenField);
		advObjectItem2 = advObjectItem.Items.Add("GroupId", ComponentType.HiddenField);
		advObjectItem2 = advObjectItem.Items.Add("RestrictActive", ComponentType.Boolean);
		advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Active));
		advObjectItem2 = advObjectItem.Items.Add("RestrictName", ComponentType.HiddenField);
		advObjectItem2 = advObjectItem.Items.Add("RestrictStatus", ComponentType.DropDownList);
		advObjectItem2 = advObjectItem.Items.Add("UserRestrictId", ComponentType.DropDownList);
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartIp", ComponentType.TextBox);
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndIp", ComponentType.TextBox);
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartDate", ComponentType.CalendarDate);
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndDate", ComponentType.CalendarDate);
		advObjectItem2 = advObjectItem.Items.Add("RestrictStartHour", ComponentType.Time);
		advObjectItem2 = advObjectItem.Items.Add("RestrictEndHour", ComponentType.Time);
		advObjectItem2 = advObjectItem.Items.Add("RestrictNote", ComponentType.DataEditor);

		return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail.GetList());
	}

	/// <summary>
	/// Opens an empty form for a new restriction. GroupId is copied into UserId so that the save
	/// sees the group as its owner.
	/// </summary>
	private static ActionResult InsertRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["GroupId"] != null)
		{
			BaseDetail.Add("UserId", BaseDetail["GroupId"].ToString());
		}
		else
		{
			// Without a GroupId there is no owner for the new restriction, so the request is
			// logged and an error page is shown.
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
		using (AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.DataList))
		{
			advObjectItem.Items = new AdvObjectItems();
			if (BaseDetail["GroupId"] != null)
			{
				StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
				if (BaseDetail["ProgramId"] != null)
				{
					stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
				}
				AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.LinkButton);
				advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/" + stringBuilder.ToString());
				advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Back));
				advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
			}
			return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/detail/"), User.Title(Titles.UserManagent), RestictDetail(User, RunOption, BaseDetail), "Restrict", "", "", "", advObjectItem, BaseDetail);
		}
	}

	/// <summary>
	/// Opens the form for an existing restriction. The stored UserId is copied back as GroupId so
	/// the Back link returns to that group's list.
	/// </summary>
	private static ActionResult EditRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["UserRestrictId"] != null)
		{
			using AdvData advData = UserRestrictHandler.Load(User, RunOption, BaseDetail["UserRestrictId"].ToString());
			// An id that matches no record gets a no-data message.
			if (!advData.Read())
			{
				return new ActionResult(User.Message(Messages.NoData));
			}
			BaseDetail.Add("GroupId", advData["UserId"].ToString());
			foreach (string name in new string[13] { "UserId", "ProgramId", "RestrictActive", "RestrictName", "RestrictStatus", "RestrictDevice", "RestrictStartIp", "RestrictEndIp", "RestrictStartDate", "RestrictEndDate", "RestrictStartHour", "RestrictEndHour", "RestrictNote" })
			{
				if (advData[name] != null)
				{
					BaseDetail.Add(name, advData[name].ToString());
				}
			}
		}
		if (BaseDetail["UserId"] == null && BaseDetail["GroupId"] != null)
		{
			BaseDetail.Add("UserId", BaseDetail["GroupId"].ToString());
		}
		using AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.DataList);
		advObjectItem.Items = new AdvObjectItems();
		if (BaseDetail["GroupId"] != null)
		{
			StringBuilder stringBuilder = new StringBuilder("?GroupId=" + BaseDetail["GroupId"].ToString());
			if (BaseDetail["ProgramId"] != null)
			{
				stringBuilder.Append("&ProgramId=" + BaseDetail["ProgramId"].ToString());
			}
			AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.LinkButton);
			advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/" + stringBuilder.ToString());
			advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Back));
			advObjectItem2.Image = new AdvObjectImage(User.GetIcon(RunOption, "Back.png"));
		}
		return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/detail/"), User.Title(Titles.UserManagent), RestictDetail(User, RunOption, BaseDetail), "Restrict", "", "", "", advObjectItem, BaseDetail);
	}

	/// <summary>
	/// Deleting takes two requests. The first shows the record and asks for confirmation; only a
	/// request whose action type is "confirm" removes the row.
	/// </summary>
	private static ActionResult DeleteRestrict(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (BaseDetail["UserRestrictId"] != null)
		{
			using JsonList jsonList = UserRestrictHandler.Load(User, RunOption, BaseDetail["UserRestrictId"].ToString()).ToDetailByRead();
			// The record is loaded before any confirmation, so an unknown id ends here with a
			// no-data note.
			if (jsonList.Count == 0)
			{
				return UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.Delete), User.Message(Messages.NoData));
			}
			if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl, "/delete/")) != "confirm")
			{
				using (AdvObjectItem advObjectItem = new AdvObjectItem("PageLinks", ComponentType.DataList))
				{
					advObjectItem.Items = new AdvObjectItems();
					AdvObjectItem advObjectItem2 = advObjectItem.Items.Add("Back", ComponentType.LinkButton);
					// The redirect after the delete uses the UserId of the loaded record, which is
					// the owning group, not any value from the request.
					advObjectItem2.Action = User.CreateUrl(RunOption, BaseUrl, "/?groupid=" + jsonList["UserId"].ToString());
					advObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Back));
					advObjectItem2.Image = User.CreateIcon(RunOption, "/object/back.png");
					return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/delete/"), "DeleteRestrict", RestictDelete(User, RunOption, new Parameters(jsonList)), "", "", "", "", advObjectItem, BaseDetail);
				}
			}
			// A failed delete is logged without the run-option details and reported as a warning;
			// the page stays where it is.
			SqlResult result2 = UserRestrictHandler.Delete(User, RunOption, BaseDetail["UserRestrictId"].ToString());
			if (result2.ResultType == ResultType.Success)
			{
				return JavaScript.ShowNotice(LogType.MnagentLog, User.Message(Messages.Deleted), User.Message(Messages.DeletedXRows), "").Append(JavaScript.ShowPage(BaseUrl, "/?groupid=" + jsonList["UserId"].ToString()));
			}
			Application.Savelog(User, RunOption, LogType.RequestError, ResultType.ProgramError, Titles.UserManagent, Messages.ErrorOnDelete, "");
			return JavaScript.ShowNotice(LogType.RequestError, User.Title(Titles.Warning), User.Message(Messages.ErrorOnDelete), "");
		}
		// A delete request without UserRestrictId gets a missing-key note.
		return UltraPage.ShowNote(User, RunOption, ResultType.NoData, User.Title(Titles.Delete), User.Message(Messages.NoPrimaryKey));
	}

	/// <summary>
	/// Saves the posted form. On success it returns to the list of the group named by the posted
	/// UserId, so that field must be present.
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
