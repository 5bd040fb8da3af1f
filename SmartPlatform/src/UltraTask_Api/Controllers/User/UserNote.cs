/*
 * Serves the admin screens for one user's notes, choosing among a full page, a list and a
 * single-record view by the action that Code.GetActionType reads against BaseUrl. Draw first
 * requires a numeric UserId and passes it to each handler, and both queries shown here filter on
 * it. ListNote builds a filter and a paged grid over UserNotes, with rows whose deleted flag is
 * set left out and the highest UserNoteId first. ShowNote reads a single row by UserNoteId and
 * shows each column as a label. Both build an AdvObjectItem tree and turn it into the result with
 * ElementCompiler.Compile.
 */
using System;


using UltraTask_Api.Controllers;
using UltraTask_Api.Controllers.User;


namespace UltraTask_Api.Controllers.User
{
	/// <summary>
	/// نحوه نمایش یاداشت ها
	/// </summary>
	internal static class UserNote
	{
		/// <summary>
		/// Entry point for every note request. A missing or non-integer UserId, such as "x1",
		/// returns an ErrorEnoughColumn note before any action is read.
		/// </summary>
		public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
		{
			if ((!BaseDetail.IsNullOrEmpty("UserId")) && (int.TryParse(BaseDetail["UserId"].ToString(), out int UserId)))
			{
				// دریافت اکشن کاربر در داخل صفحه
				string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
				// The string switch matches exactly and is case-sensitive, so any action not
				// listed goes to default and returns ErrorNotFindAction.
				switch(ActionType)
				{
					case "":
						// The empty action builds the full page. Both toolbar links carry UserId,
						// so the request they lead to passes the UserId check in Draw.
						using(AdvObjectItem Page_Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
						{
							Page_Links.Items = new AdvObjectItems();

							AdvObjectItem Back_Button = Page_Links.Items.Add("Back", ComponentType.Button);
							Back_Button.Action = User.CreateUrl(RunOption, "/admin/User/summary/?UserId=" + UserId.ToString());
							Back_Button.Title = new AdvObjectPart(User.Title(Titles.Back));
							Back_Button.Image = new AdvObjectImage("Back.png");

							AdvObjectItem Insert_Button = Page_Links.Items.Add("Insert", ComponentType.Button);
							Insert_Button.Action = User.CreateUrl(RunOption, "/admin/User/note/insert/?UserId=" + UserId.ToString());
							Insert_Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
							Insert_Button.Image = new AdvObjectImage("Insert.png");

							// ListNote is evaluated as an argument, so its compiled grid exists
							// before ShowPage adds the toolbar. Page_Links is disposed after
							// ShowPage returns.
							return UltraPage.ShowPage(User, RunOption, "/admin/user/Note/", User.Title(Titles.ManageRestrict), ListNote(User, RunOption, BaseDetail, UserId), "Restrict", "", "", "", Page_Links, BaseDetail);
						}
					case "search":
					case "show":
						// These actions return only the list element, without the surrounding
						// page.
						return ListNote(User, RunOption, BaseDetail, UserId);
					case "quick":
					case "view":
						return ShowNote(User, RunOption, BaseDetail, UserId);
					case "insert":
						return InsertNote(User, RunOption, BaseDetail, UserId);
					case "edit":
						return EditNote(User, RunOption, BaseDetail, UserId);
					case "delete":
						return DeleteNote(User, RunOption, BaseDetail, UserId);
					case "save":
						return SaveNote(User, RunOption, BaseDetail, UserId);
					default:
						return new ActionResult(User.Message(Messages.ErrorNotFindAction));
				}
			}
			else
				return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Note, Messages.ErrorEnoughColumn, Suggestions.PleaseControlData);
		}

		/// <summary>
		/// Used by GetActionType in Draw, by the filter's target and as the prefix of the grid's
		/// paging and button URLs in ListNote.
		/// </summary>
		private static string BaseUrl = "/admin/user/note/";

		/// <summary>
		/// Builds the filter and the grid of one user's notes, at the page named by "Page" with
		/// Application.MaxRowCount rows per page.
		/// </summary>
		public static ActionResult ListNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			// A missing or non-numeric "Page" leaves Page at 0, which becomes Skip 0 for Paging.
			int.TryParse(BaseDetail.GetItem("Page"), out int Page);
			using(SqlPaging Paging = new SqlPaging(Skip: Page, Page_Row: Application.MaxRowCount))
			using(AdvSql Sql = new AdvSql("UserNotes"))
			{
				using (AdvObjectItem Page_Body = new AdvObjectItem("Page", ComponentType.Division))
				{
					Page_Body.Items = new AdvObjectItems();

					AdvObjectItem Filter = Page_Body.Items.Add("Filter", OrganismType.ObjectFilter);
					Filter.Items = new AdvObjectItems();
					Filter.Action = new ActionResult(BaseUrl);

					AdvObjectItem NoteType = Filter.Items.Add("NoteType", ComponentType.Select);
					NoteType.Title = new AdvObjectPart(User.Title(Titles.Type));

					AdvObjectItem NoteName = Filter.Items.Add("NoteName", ComponentType.TextBox);
					NoteName.Title = new AdvObjectPart(User.Title(Titles.Name));

					AdvObjectItem Body = Page_Body.Items.Add("Body", ComponentType.Division);
					Body.Items = new AdvObjectItems();

					AdvObjectItem Grid = Body.Items.Add("Grid", ComponentType.Grid);
					Grid.Items = new AdvObjectItems();
					// The rows are the selected user's, narrowed by the NoteType and NoteName
					// filters when they are filled in.
					Sql.Append("UserId", UserId, FieldType.Integer, "=");
					// NoteType is compared as text for equality; no number parsing is done, unlike
					// a numeric filter.
					if (!BaseDetail.IsNullOrEmpty("NoteType")) Sql.Append("NoteType", BaseDetail["NoteType"].ToString(), FieldType.nvarchar, "=");
					// The name is wrapped in % for a LIKE match, so "abc" becomes "%abc%" and
					// matches any name containing abc.
					if (!BaseDetail.IsNullOrEmpty("NoteName")) Sql.Append("NoteName", "%" + BaseDetail["NoteName"].ToString() + "%", FieldType.nvarchar, "like");
					Sql.Append("deleted", false, FieldType.Boolean);
					// Ordering by UserNoteId descending puts the highest ids first, rather than
					// ordering by NoteDate.
					Sql.OrderBy = "UserNoteId desc";
					// Sql.Create is called only after every Append and the OrderBy, so the
					// statement includes the filters, the deleted condition and the order.
					Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Paging, Sql.Create());
					Grid.AddEvent(ItemEvent.OnPaging, BaseUrl + "/search/?userId=[userId]");
					// This uses the same Application.MaxRowCount as Page_Row in Paging, so the
					// grid's page size matches the number of rows fetched.
					Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
					// This click URL is written out in full instead of being built from BaseUrl,
					// so it does not follow a change to BaseUrl. The bracketed names are
					// placeholders in the text.
					Grid.AddEvent(ItemEvent.OnClick, "/admin/user/note/quick/?userId=[userId]&UserNoteId=[UserNoteId]");

					AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
					Row.Title = new AdvObjectPart(User.Title(Titles.Row));
					// The row number comes from an expression string given to the grid; this code
					// does not count the rows.
					Row.Value = new ActionResult("[inc(_Index)]");

					// The column names match the UserNotes columns that ShowNote reads.
					AdvObjectItem Column_NoteType = Grid.Items.Add("NoteType", ComponentType.Label);
					Column_NoteType.Title = new AdvObjectPart(User.Title(Titles.Type));

					AdvObjectItem Column_NoteName = Grid.Items.Add("NoteName", ComponentType.Label);
					Column_NoteName.Title = new AdvObjectPart(User.Title(Titles.Name));

					AdvObjectItem Column_NoteDate = Grid.Items.Add("NoteDate", ComponentType.DateLabel);
					Column_NoteDate.Title = new AdvObjectPart(User.Title(Titles.Date));

					AdvObjectItem Column_NoteCategory = Grid.Items.Add("NoteCategory", ComponentType.Label);
					Column_NoteCategory.Title = new AdvObjectPart(User.Title(Titles.Category));

					AdvObjectItem Column_NoteTag = Grid.Items.Add("NoteTag", ComponentType.Label);
					Column_NoteTag.Title = new AdvObjectPart(User.Title(Titles.Tag));

					AdvObjectItem Column_ShowButton = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Ultra);
					Column_ShowButton.Title = new AdvObjectPart(User.Title(Titles.Show));
					Column_ShowButton.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?UserId=[UserId]&UserNoteId=[UserNoteId]");
					Column_ShowButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

					AdvObjectItem Column_EditButton = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
					Column_EditButton.Title = new AdvObjectPart(User.Title(Titles.Edit));
					Column_EditButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?UserId=[UserId]&UserNoteId=[UserNoteId]");
					Column_EditButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
					// Only the Edit button is restricted through SetAccess, with
					// AccessRole.CanEdit.
					Column_EditButton.SetAccess(User, RunOption, AccessRole.CanEdit);

					AdvObjectItem Column_DeleteButton = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
					Column_DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
					Column_DeleteButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?UserId=[UserId]&UserNoteId=[UserNoteId]");
					Column_DeleteButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

					// Compile runs before Page_Body, Sql and Paging are disposed by their using
					// blocks.
					return ElementCompiler.Compile(User, RunOption, Page_Body, RunOption.DrawOption, BaseDetail);
				}
			}
		}

		/// <summary>
		/// Shows one note. It needs a numeric UserNoteId, otherwise it returns ErrorEnoughColumn,
		/// and it matches on both UserId and UserNoteId.
		/// </summary>
		public static ActionResult ShowNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			if ((!BaseDetail.IsNullOrEmpty("UserNoteId")) && (int.TryParse(BaseDetail["UserNoteId"].ToString(), out int UserNoteId)))
			{
				using AdvSql Sql = new AdvSql("UserNotes");
				Sql.Output = "top 1 *";
				Sql.Append("UserId", UserId, FieldType.Integer, "=");
				// Because the UserId condition also applies, a note id that belongs to another
				// user returns no row.
				Sql.Append("UserNoteId", UserNoteId, FieldType.Integer, "=");
				Sql.Append("deleted", false, FieldType.Boolean);
				using(AdvData UserNote = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
				{
					// If no row matches, whether the id is missing, belongs to someone else or is
					// marked deleted, a note built from ErrorNotFindData is returned.
					if (UserNote.Read())
					{
						using (AdvObjectItem Page_Body = new AdvObjectItem("Page", ComponentType.Page))
						{
							Page_Body.Items = new AdvObjectItems();

							AdvObjectItem NoteType = Page_Body.Items.Add("NoteType", ComponentType.Label);
							NoteType.Title = new AdvObjectPart(User.Title(Titles.Type));
							// A null column leaves the label without a Value, so only its title
							// appears.
							if (UserNote["NoteType"] != null)
							{
								NoteType.Value = new ActionResult(UserNote["NoteType"].ToString());
							}

							AdvObjectItem NoteName = Page_Body.Items.Add("NoteName", ComponentType.Label);
							NoteName.Title = new AdvObjectPart(User.Title(Titles.Name));
							if (UserNote["NoteName"] != null)
							{
								NoteName.Value = new ActionResult(UserNote["NoteName"].ToString());
							}

							AdvObjectItem NoteDate = Page_Body.Items.Add("NoteDate", ComponentType.Label);
							NoteDate.Title = new AdvObjectPart(User.Title(Titles.Date));
							if (UserNote["NoteDate"] != null)
							{
								NoteDate.Value = new ActionResult(UserNote["NoteDate"].ToString());
							}

							AdvObjectItem NoteText = Page_Body.Items.Add("NoteText", ComponentType.Label);
							NoteText.Title = new AdvObjectPart(User.Title(Titles.Text));
							if (UserNote["NoteText"] != null)
							{
								NoteText.Value = new ActionResult(UserNote["NoteText"].ToString());
							}

							AdvObjectItem NoteCategory = Page_Body.Items.Add("NoteCategory", ComponentType.Label);
							NoteCategory.Title = new AdvObjectPart(User.Title(Titles.Category));
							if (UserNote["NoteCategory"] != null)
							{
								NoteCategory.Value = new ActionResult(UserNote["NoteCategory"].ToString());
							}

							AdvObjectItem NoteTag = Page_Body.Items.Add("NoteTag", ComponentType.Label);
							NoteTag.Title = new AdvObjectPart(User.Title(Titles.Tag));
							if (UserNote["NoteTag"] != null)
							{
								NoteTag.Value = new ActionResult(UserNote["NoteTag"].ToString());
							}

							// The result is compiled before Page_Body and the reader are disposed.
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

		public static ActionResult InsertNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult EditNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult DeleteNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}

		public static ActionResult SaveNote(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserId)
		{
			return new ActionResult(ResultType.Success);
		}
	}
}
