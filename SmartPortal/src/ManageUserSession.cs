/*
 * Serves the admin pages for a user's sessions: a grid of sessions, a detail view of one session
 * and a two-step delete. Draw takes the action from the request parameters against BaseUrl. An
 * empty action goes to Show, while "detail" and "delete" first need a UserSessionId that parses as
 * an int. The grid's Detail and Delete buttons link back under the same /admin/user/session/ route
 * with UserId and UserSessionId in the query. ShowPage wraps the grid and the not-found notes with
 * a Back link to /admin/user/.
 */
using System;
using System.Web;
using Smart;

static class ManageUserSession
{
	/// <summary>
	/// Route prefix handed to Code.GetActionType to pick the action, and the post target of the
	/// delete confirmation form.
	/// </summary>
	private static string BaseUrl = "/admin/user/session/";
	/// <summary>
	/// The UserId argument is only passed on to DetailSession and DeleteSession. For example,
	/// action "detail" with UserSessionId "42" calls DetailSession with 42, while the same action
	/// with "abc" returns the NullUserSessionId notice instead.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
	{
		int UserSessionId;
		string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		// A plain list request needs no session id, so it skips the id check.
		if (ActionType == "")
		{
			return Show(User, RunOption, BaseDetail);
		}
		else
		{
			// The IsNull test guards the ToString call. TryParse also rejects numbers beyond int
			// range, such as "3000000000", which then take the NullUserSessionId branch.
			if (!BaseDetail.IsNull("UserSessionId") && int.TryParse(BaseDetail["UserSessionId"].ToString(), out UserSessionId))
			{
				switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
				{
					case "detail":
						return DetailSession(User, RunOption, BaseDetail, UserId, UserSessionId);
					case "delete":
						return DeleteSession(User, RunOption, BaseDetail, UserId, UserSessionId);
					default:
						// An unknown action with a valid id returns the InvalidAction text as a
						// plain result, not as a notice.
						return new ActionResult(User.Message(Messages.InvalidAction));
				}
			}
			else
			{
				return JavaScript.ShowNotice(LogType.Critical, User.Title(Titles.Success), User.Message(Messages.NullUserSessionId));
			}
		}

	}
	/// <summary>
	/// Filters UserSessionsInfo to undeleted rows, newest SessionUpdate first, and to one user when
	/// a UserId is given. Columns and buttons are then added to a grid bound to the loaded rows,
	/// which is compiled with the request's draw option and wrapped by ShowPage.
	/// </summary>
	public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using (AdvSql Sql = new AdvSql(User, RunOption, SqlSource.Normal, "UserSessionsInfo", BaseDetail.GetList()))
		{
			// A missing or empty UserId adds no user filter.
			if (!BaseDetail.IsNullOrEmpty("UserId"))
			{
				Sql.Append("UserId", BaseDetail["UserId"].ToString(), FieldType.TInt, "=");
			}

			Sql.Append("Deleted", false, FieldType.TBoolean);
			Sql.OrderBy = "SessionUpdate desc";
			// Grid.Data is assigned inside the using header, so the loaded rows are both bound to
			// the grid and disposed at the end of this block.
			using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
			using (AdvData UserSessions = Grid.Data = UserSessionHandler.Loads(User, RunOption, Sql))
			{

				Grid.AddAttribute(ItemAttribute.Limit, Application.MaxRowCount);
				Grid.Items = new AdvObjectItems();
				AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
				Row.Title = new AdvObjectPart(User.Title(Titles.Row));
				// This column reads no data field; its value is the "[inc(_Index)]" expression.
				Row.Value = new ActionResult("[inc(_Index)]");
				Row.ItemWidth = 35;
				// This is a null check, unlike the IsNullOrEmpty filter test above, so an empty
				// UserId shows the full name column without filtering by user.
				if (BaseDetail["UserId"] != null)
				{
					Row = Grid.Items.Add("[FirstName] [LastName]", ComponentType.Label);
					Row.Title = new AdvObjectPart(User.Title(Titles.FullName));
					Row.ItemWidth = 150;
				}
				Row = Grid.Items.Add("SessionPlatform", ComponentType.Label);
				Row.Title = new AdvObjectPart(User.Title(Titles.Platform));
				Row.ItemWidth = 35;
				Row = Grid.Items.Add("SessionNote", ComponentType.Label);
				Row.Title = new AdvObjectPart(User.Title(Titles.Note));
				Row.ItemWidth = 300;
				Row.ItemMinWidth = 25;
				Row = Grid.Items.Add("SessionStart", ComponentType.CheckBox);
				Row.Title = new AdvObjectPart(User.Title(Titles.EntryDate));
				Row.ItemWidth = 150;
				Row.ItemMinWidth = 25;
				Row.FieldType = FieldType.TDateTime;
				Row = Grid.Items.Add("SessionUpdate", ComponentType.CheckBox);
				Row.Title = new AdvObjectPart(User.Title(Titles.Update));
				Row.ItemWidth = 150;
				Row.ItemMinWidth = 25;
				Row.FieldType = FieldType.TDateTime;
				// Only the Delete button depends on CanDelete; the Detail button below is added
				// unconditionally.
				if (RunOption.Access.CanDelete == true)
				{
					Row = Grid.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Action);
					Row.ItemWidth = 35;
					// The URL carries no Confirm, so DeleteSession answers it with the
					// confirmation form rather than deleting.
					Row.Action = User.CreateUrl(RunOption, "/admin/user/session/delete/?UserId=[UserId]&UserSessionId=[UserSessionId]");
					Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
					Row.Image = User.CreateIcon(RunOption, "/object/Delete.png");
					Row.AddAttribute(ItemAttribute.Confirm, Ultra_Type.Delete);
				}
				Row = Grid.Items.Add("Detail", ComponentType.HtmlButton, HtmlButtonType.Action);
				Row.ItemWidth = 35;
				Row.Action = User.CreateUrl(RunOption, "/admin/user/session/Detail/?UserId=[UserId]&UserSessionId=[UserSessionId]");
				Row.Title = new AdvObjectPart(User.Title(Titles.Detail));
				Row.Image = new AdvObjectImage("Detail.png");
				Row.AddAttribute(ItemAttribute.Confirm, Ultra_Type.Detail.ToString());
				Row.AddAttribute(ItemAttribute.MaximizeWidth, 0.8);
				Row.AddAttribute(ItemAttribute.MaximizeHeight, 0.8);
				return ShowPage(User, RunOption, ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
			}
		}
	}
	/// <summary>
	/// Wraps an already compiled result in the shared page with a single Back link to /admin/user/.
	/// Show and both failure paths of DetailSession use it.
	/// </summary>
	private static ActionResult ShowPage(AdvUser User, RunOption RunOption, ActionResult Result, Parameters BaseDetail)
	{
		using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
		{
			PageLinks.Items = new AdvObjectItems();
			AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Action);
			Item.Action = User.CreateUrl(RunOption, "/admin/user/");
			Item.Title = new AdvObjectPart(User.Title(Titles.User));
			Item.Image = User.CreateIcon(RunOption, "/object/back.png");
			return UltraPage.ShowPage(User, RunOption, "/admin/user/session/", User.Title(Titles.Session), Result, "User", "", "", "", PageLinks, BaseDetail);
		}
	}
	/// <summary>
	/// Works in two phases keyed on the Confirm parameter. Without it, a form is returned holding
	/// hidden Confirm=true, UserId and UserSessionId and posting to BaseUrl. Submitting it comes
	/// back here with Confirm set, and only then is UserSessionHandler.Delete called, with the
	/// whole parameter set rather than the parsed ids.
	/// </summary>
	private static ActionResult DeleteSession(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId, int UserSessionId)
	{
		if (BaseDetail["Confirm"] != null)
		{
			// Only the string "true", in any letter case, deletes. Any other value is treated as
			// a cancel.
			if (string.Equals(BaseDetail["Confirm"].ToString(), "True", StringComparison.OrdinalIgnoreCase))
			{
				long Result = UserSessionHandler.Delete(User, RunOption, BaseDetail).ResultId;
				// A ResultId of 0 or below counts as a failed delete.
				if (Result > 0)
				{
					// UserId must be present here. It is escaped so that a value like "5&x=1"
					// stays one query value, "5%26x%3D1".
					return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Success), User.Message(Messages.SuccessDelete)).Append(JavaScript.ShowPage("/admin/user/session/?UserId=" + Uri.EscapeDataString(BaseDetail["UserId"].ToString()), ""));
				}
				else
				{
					return JavaScript.ShowNotice(LogType.Critical, User.Title(Titles.Failed), User.Message(Messages.FailedDelete));
				}
			}
			else
			{
				return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.CancelledDelete));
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
				// "true" passes the case-insensitive Confirm check above on the next request.
				Item.Value = new ActionResult("true");
				Item = Form.Items.Add("UserId", ComponentType.HiddenField);
				Item.Value = new ActionResult(UserId.ToString());
				Item = Form.Items.Add("UserSessionId", ComponentType.HiddenField);
				Item.Value = new ActionResult(UserSessionId.ToString());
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
	/// Reads only the first row returned for the request's parameters and shows each column as a
	/// label titled with its raw column name. A missing row, or a missing or empty UserSessionId,
	/// gives a note wrapped by ShowPage.
	/// </summary>
	private static ActionResult DetailSession(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId, int UserSessionId)
	{
		if (!BaseDetail.IsNullOrEmpty("UserSessionId"))
		{
			using (AdvData Data = UserSessionHandler.Load(User, RunOption, BaseDetail))
			{
				if (Data.Read())
				{
					AdvObjectItem Item;
					using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.DBList))
					{
						Page.Items = new AdvObjectItems();
						Item = Page.Items.Add("UserSessionId", ComponentType.Label);
						Item.Title = new AdvObjectPart("UserSessionId");
						// A null column leaves the label without a value instead of throwing on
						// ToString; the same check repeats for each field below.
						if (Data["UserSessionId"] != null)
						{
							Item.Value = new ActionResult(Data["UserSessionId"].ToString());
						}
						Item = Page.Items.Add("UserId", ComponentType.Label);
						Item.Title = new AdvObjectPart("UserId");
						if (Data["UserId"] != null)
						{
							Item.Value = new ActionResult(Data["UserId"].ToString());
						}
						Item = Page.Items.Add("SessionBase", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionBase");
						if (Data["SessionBase"] != null)
						{
							Item.Value = new ActionResult(Data["SessionBase"].ToString());
						}
						Item = Page.Items.Add("SessionCode", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionCode");
						if (Data["SessionCode"] != null)
						{
							Item.Value = new ActionResult(Data["SessionCode"].ToString());
						}
						Item = Page.Items.Add("SessionPlatform", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionPlatform");
						if (Data["SessionPlatform"] != null)
						{
							Item.Value = new ActionResult(Data["SessionPlatform"].ToString());
						}
						Item = Page.Items.Add("SessionNote", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionNote");
						if (Data["SessionNote"] != null)
						{
							Item.Value = new ActionResult(Data["SessionNote"].ToString());
						}
						Item = Page.Items.Add("SessionStart", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionStart");
						if (Data["SessionStart"] != null)
						{
							Item.Value = new ActionResult(Data["SessionStart"].ToString());
						}
						Item = Page.Items.Add("SessionUpdate", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionUpdate");
						if (Data["SessionUpdate"] != null)
						{
							Item.Value = new ActionResult(Data["SessionUpdate"].ToString());
						}
						Item = Page.Items.Add("SessionIp", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionIp");
						if (Data["SessionIp"] != null)
						{
							Item.Value = new ActionResult(Data["SessionIp"].ToString());
						}
						Item = Page.Items.Add("SessionSecure", ComponentType.Label);
						Item.Title = new AdvObjectPart("SessionSecure");
						if (Data["SessionSecure"] != null)
						{
							Item.Value = new ActionResult(Data["SessionSecure"].ToString());
						}

						return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
					}
				}
				else
				{
					return ShowPage(User, RunOption, UltraPage.ShowNote(User, RunOption, ResultType.RecordNotFound, Titles.Session, Messages.DataNotFound, Suggestions.ContactAdmin), BaseDetail);
				}
			}
		}
		else
		{
			return ShowPage(User, RunOption, UltraPage.ShowNote(User, RunOption, ResultType.RecordNotFound, Titles.Session, Messages.NullUserId, Suggestions.ContactAdmin), BaseDetail);

		}
	}
}
