/*
 * Serves the admin screens for one user's messages, choosing among a full page, a list and a
 * single-record view by the action that Code.GetActionType reads against BaseUrl. Draw first
 * requires a numeric UserId in BaseDetail and passes it to every handler, and every query shown
 * here filters on it. ListMessage builds a filter and a paged grid over the UserMessages table,
 * leaving out rows whose deleted flag is set and putting the newest first. ShowMessage reads one
 * row by UserMessageId and lays out its columns as labels. Both build an AdvObjectItem tree and
 * turn it into the result with ElementCompiler.Compile.
 */
using System;


using UltraTask_Api.Controllers;
using UltraTask_Api.Controllers.User;


namespace UltraTask_Api.Controllers.User
{
	/// <summary>
	/// نحوه نمایش پیام های کاربران
	/// </summary>
	internal static class UserMessage
	{
		/// <summary>
		/// Entry point for every message request. When UserId is missing or is not an integer, for
		/// example "12a", the action is never read and a note built from Messages.ErrorEnoughColumn
		/// is returned instead.
		/// </summary>
		public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
		{
			if ((!BaseDetail.IsNullOrEmpty("UserId")) && (int.TryParse(BaseDetail["UserId"].ToString(), out int UserId)))
			{
				// دریافت اکشن کاربر در داخل صفحه
				string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
				// A C# switch on a string is an exact, case-sensitive match, so an action of
				// "View" would fall to default and return ErrorNotFindAction.
				switch (ActionType)
				{
					case "":
						// The empty action builds the whole page: a toolbar plus the list. Both
						// toolbar links carry the same UserId in the query string, so the request
						// they lead to passes the UserId check in Draw again.
						using (AdvObjectItem Page_Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
						{
							Page_Links.Items = new AdvObjectItems();

							AdvObjectItem Back_Button = Page_Links.Items.Add("Back", ComponentType.Button);
							Back_Button.Action = User.CreateUrl(RunOption, "/admin/User/?UserId=" + UserId.ToString());
							Back_Button.Title = new AdvObjectPart(User.Title(Titles.Back));
							Back_Button.Image = new AdvObjectImage("Back.png");

							AdvObjectItem Insert_Button = Page_Links.Items.Add("Insert", ComponentType.Button);
							Insert_Button.Action = User.CreateUrl(RunOption, "/admin/User/Message/insert/?UserId=" + UserId.ToString());
							Insert_Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
							Insert_Button.Image = new AdvObjectImage("Insert.png");

							// ListMessage runs while this argument list is evaluated, so the
							// compiled list already exists when ShowPage wraps it with the
							// toolbar. Page_Links is disposed only after ShowPage has returned.
							return UltraPage.ShowPage(User, RunOption, "/admin/user/Restrict/", User.Title(Titles.ManageRestrict), ListMessage(User, RunOption, BaseDetail, UserId), "Restrict", "", "", "", Page_Links, BaseDetail);
						}
					case "search":
					case "show":
						// These actions return only the list element, without the toolbar page
						// around it.
						return ListMessage(User, RunOption, BaseDetail, UserId);
					case "quick":
					case "view":
						return ShowMessage(User, RunOption, BaseDetail, UserId);
					case "insert":
						return InsertMessage(User, RunOption, BaseDetail, UserId);
					case "edit":
						return EditMessage(User, RunOption, BaseDetail, UserId);
					case "delete":
						return DeleteMessage(User, RunOption, BaseDetail, UserId);
					case "save":
						return SaveMessage(User, RunOption, BaseDetail, UserId);
					default:
						return new ActionResult(User.Message(Messages.ErrorNotFindAction));
				}
			}
			else
				return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Message, Messages.ErrorEnoughColumn, Suggestions.PleaseControlData);
		}

		/// <summary>
		/// Shared by Draw, where GetActionType reads the action relative to it, and by ListMessage,
		/// which uses it for the filter target and as the prefix of every grid URL. Changing it
		/// moves all of these together.
		/// </summary>
		private static string BaseUrl = "/admin/user/message/";

		/// <summary>
		/// Builds the filter and the grid of one user's messages, at the page named by "Page" with a
		/// page size of Application.MaxRowCount.
		/// </summary>
		public static ActionResult ListMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			// When "Page" is missing or is not a number, TryParse leaves Page at 0, so Paging is
			// built with Skip 0.
			int.TryParse(BaseDetail.GetItem("Page"), out int Page);
			// Paging and Sql stay alive until the compiled result has been returned, and are
			// disposed after that.
			using(SqlPaging Paging = new SqlPaging(Skip: Page, Page_Row: Application.MaxRowCount))
			using(AdvSql Sql = new AdvSql("UserMessages"))
			{
				using (AdvObjectItem Page_Body = new AdvObjectItem("Page", ComponentType.Division))
				{
					Page_Body.Items = new AdvObjectItems();

					AdvObjectItem Filter = Page_Body.Items.Add("Filter", OrganismType.ObjectFilter);
					Filter.Items = new AdvObjectItems();
					Filter.Action = new ActionResult(BaseUrl);

					AdvObjectItem MessageType = Filter.Items.Add("MessageType", ComponentType.Select);
					MessageType.Title = new AdvObjectPart(User.Title(Titles.Type));

					AdvObjectItem MessageName = Filter.Items.Add("MessageName", ComponentType.TextBox);
					MessageName.Title = new AdvObjectPart(User.Title(Titles.Name));

					AdvObjectItem Body = Page_Body.Items.Add("Body", ComponentType.Division);
					Body.Items = new AdvObjectItems();

					AdvObjectItem Grid = Body.Items.Add("Grid", ComponentType.Grid);
					Grid.Items = new AdvObjectItems();
					// The rows are the selected user's, narrowed by the MessageType filter when it
					// holds a number, and the same Paging sets the rows fetched.
					Sql.Append("UserId", UserId, FieldType.Integer, "=");
					if ((!BaseDetail.IsNullOrEmpty("MessageType")) && (int.TryParse(BaseDetail["MessageType"].ToString(), out int Type))) Sql.Append("MessageType", Type, FieldType.Integer, "=");
					// Rows whose deleted flag is set are left out here, and ShowMessage leaves
					// them out in the same way.
					Sql.Append("deleted", false, FieldType.Boolean);
					Sql.OrderBy = "MessageDate desc";
					// Sql.Create runs after every Append and after OrderBy, so the statement it
					// produces includes all the conditions and the order.
					Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Paging, Sql.Create());
					Grid.AddEvent(ItemEvent.OnPaging, BaseUrl + "/search/?userId=[userId]");
					// This uses the same Application.MaxRowCount as Page_Row in Paging, so the
					// grid's page size matches the number of rows fetched.
					Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
					// The bracketed names in these URLs are placeholders written into the text
					// rather than values; UserMessageId identifies the clicked row for
					// ShowMessage.
					Grid.AddEvent(ItemEvent.OnClick, BaseUrl + "/quick/?userId=[userId]&UserMessageId=[UserMessageId]");

					AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
					Row.Title = new AdvObjectPart(User.Title(Titles.Row));
					// The row number is an expression string handed to the grid, not a number
					// worked out here.
					Row.Value = new ActionResult("[inc(_Index)]");

					// The column items use the same names as the UserMessages columns that
					// ShowMessage reads.
					AdvObjectItem Column_MessageType = Grid.Items.Add("MessageType", ComponentType.Label);
					Column_MessageType.Title = new AdvObjectPart(User.Title(Titles.Type));

					AdvObjectItem Column_MessageName = Grid.Items.Add("MessageName", ComponentType.Label);
					Column_MessageName.Title = new AdvObjectPart(User.Title(Titles.Name));

					AdvObjectItem Column_MessageDate = Grid.Items.Add("MessageDate", ComponentType.DateLabel);
					Column_MessageDate.Title = new AdvObjectPart(User.Title(Titles.Date));

					AdvObjectItem Column_MessageShow = Grid.Items.Add("MessageShow", ComponentType.Label);
					Column_MessageShow.Title = new AdvObjectPart(User.Title(Titles.Category));

					AdvObjectItem Column_MessageTag = Grid.Items.Add("MessageTag", ComponentType.Label);
					Column_MessageTag.Title = new AdvObjectPart(User.Title(Titles.Tag));

					AdvObjectItem Column_ShowButton = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Ultra);
					Column_ShowButton.Title = new AdvObjectPart(User.Title(Titles.Show));
					// CreateUrl joins BaseUrl with the suffix, and the Ultra_Type attribute makes
					// the view open in a dialog.
					Column_ShowButton.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?UserId=[UserId]&UserMessageId=[UserMessageId]");
					Column_ShowButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

					AdvObjectItem Column_EditButton = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
					Column_EditButton.Title = new AdvObjectPart(User.Title(Titles.Edit));
					Column_EditButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?UserId=[UserId]&UserMessageId=[UserMessageId]");
					Column_EditButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
					// Only the Edit button is passed through SetAccess, with AccessRole.CanEdit
					// for this user.
					Column_EditButton.SetAccess(User, RunOption, AccessRole.CanEdit);

					AdvObjectItem Column_DeleteButton = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
					Column_DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
					Column_DeleteButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?UserId=[UserId]&UserMessageId=[UserMessageId]");
					Column_DeleteButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

					// Compile runs before the enclosing using blocks dispose Page_Body, Sql and
					// Paging.
					return ElementCompiler.Compile(User, RunOption, Page_Body, RunOption.DrawOption, BaseDetail);
				}
			}
		}

		/// <summary>
		/// Shows one message. It needs a numeric UserMessageId, otherwise it returns
		/// ErrorEnoughColumn, and it also matches on the UserId that Draw validated.
		/// </summary>
		public static ActionResult ShowMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			if ((!BaseDetail.IsNullOrEmpty("UserMessageId")) && (int.TryParse(BaseDetail["UserMessageId"].ToString(), out int UserMessageId)))
			{
				using AdvSql Sql = new AdvSql("UserMessages");
				// The output is limited to a single row, which is enough because only one row is
				// read below.
				Sql.Output = "top 1 *";
				Sql.Append("UserId", UserId, FieldType.Integer, "=");
				// Because both UserId and UserMessageId must match, a valid message id that
				// belongs to another user finds no row and leads to ErrorNotFindData.
				Sql.Append("UserMessageId", UserMessageId, FieldType.Integer, "=");
				Sql.Append("deleted", false, FieldType.Boolean);
				using(AdvData UserMessage = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
				{
					// When Read returns false there is no row: the id does not exist, belongs to
					// another user, or is marked deleted. A note is returned in that case.
					if (UserMessage.Read())
					{
						using (AdvObjectItem Page_Body = new AdvObjectItem("Page", ComponentType.Page))
						{
							Page_Body.Items = new AdvObjectItems();

							AdvObjectItem MessageType = Page_Body.Items.Add("MessageType", ComponentType.Label);
							MessageType.Title = new AdvObjectPart(User.Title(Titles.Type));
							// If a column is null, the label's Value is left unset and only its
							// title is shown.
							if (UserMessage["MessageType"] != null)
							{
								MessageType.Value = new ActionResult(UserMessage["MessageType"].ToString());
							}

							AdvObjectItem MessageName = Page_Body.Items.Add("MessageName", ComponentType.Label);
							MessageName.Title = new AdvObjectPart(User.Title(Titles.Name));
							if (UserMessage["MessageName"] != null)
							{
								MessageName.Value = new ActionResult(UserMessage["MessageName"].ToString());
							}

							AdvObjectItem MessageDate = Page_Body.Items.Add("MessageDate", ComponentType.Label);
							MessageDate.Title = new AdvObjectPart(User.Title(Titles.Date));
							if (UserMessage["MessageDate"] != null)
							{
								MessageDate.Value = new ActionResult(UserMessage["MessageDate"].ToString());
							}

							AdvObjectItem MessageText = Page_Body.Items.Add("MessageText", ComponentType.Label);
							MessageText.Title = new AdvObjectPart(User.Title(Titles.Text));
							if (UserMessage["MessageText"] != null)
							{
								MessageText.Value = new ActionResult(UserMessage["MessageText"].ToString());
							}

							AdvObjectItem MessageShow = Page_Body.Items.Add("MessageShow", ComponentType.Label);
							MessageShow.Title = new AdvObjectPart(User.Title(Titles.Category));
							if (UserMessage["MessageShow"] != null)
							{
								MessageShow.Value = new ActionResult(UserMessage["MessageShow"].ToString());
							}

							AdvObjectItem MessageTag = Page_Body.Items.Add("MessageTag", ComponentType.Label);
							MessageTag.Title = new AdvObjectPart(User.Title(Titles.Tag));
							if (UserMessage["MessageTag"] != null)
							{
								MessageTag.Value = new ActionResult(UserMessage["MessageTag"].ToString());
							}

							// Page_Body and the reader are disposed only after Compile has built
							// the result.
							return ElementCompiler.Compile(User, RunOption, Page_Body, RunOption.DrawOption, BaseDetail);
						}
					}
					else
						return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Note, Messages.ErrorNotFindData, Suggestions.PleaseSelectProgram);
				}
			}
			else
				return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Note, Messages.ErrorEnoughColumn, Suggestions.PleaseSelectProgram);
		}

		public static ActionResult InsertMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult EditMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult SaveMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}
	}
}
