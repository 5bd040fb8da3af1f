/*
 * Builds the admin access page for one object: two tabs, one grid of program access rows and one
 * of user access rows, each loaded by the object's id, plus a back link to the list. The same
 * entry point checks for the delete action first. Grid delete buttons send back to this page's url
 * with either UserAccessId or ProgramAccessId, and DeleteAccess picks the handler from whichever
 * key is present. Both grids come from ShowGrid and differ only in their data and in the id field
 * written into the delete url.
 */
using SmartPlatform;
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Linq;

public static class ManageAccessDetail
{
	// Url for the object page
	//
	private static string BaseUrl = "/admin/access/detail/";

	///////////////////////////////////////////////////////////////
	// DetailAccess function(s)
	//
	public static ActionResult DetailAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
		// Read action
		//
		string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		// The action is read before any parsing, so a delete request needs no valid ObjectId and
		// returns only DeleteAccess's notice instead of a page.
		if (ActionType == "delete")
		{
			return DeleteAccess(User, RunOption, BaseDetail);
		}

		// ObjectId must be present and parse as an int: "12" gives 12, while "abc" or a missing
		// key falls through to the invalid parameter note at the end.
		if (BaseDetail["ObjectId"] != null && int.TryParse(BaseDetail["ObjectId"].ToString(), out var ObjectId))
		{
			using (var PageDetail = new AdvObjectItem("Page", ComponentType.Page))
			{
				PageDetail.Items = new AdvObjectItems();
				PageDetail.Class.Append("sp-page");

				var PageTab = PageDetail.Items.Add("TabList", ComponentType.TabList);
				PageTab.Items = new AdvObjectItems();

				// Program access
				var ProgramAccess = PageTab.Items.Add("TabProgram", ComponentType.TabPage);
				ProgramAccess.Title = new(User.Title(Titles.Programs));
				// The id field name tells ShowGrid which key to put into each row's delete link,
				// and DeleteAccess reads that same key to choose ProgramAccessHandler over
				// UserAccessHandler.
				ProgramAccess.Value = ShowGrid(User, RunOption, ProgramAccessHandler.LoadByObject(User, RunOption, ObjectId), "ProgramAccessId", BaseDetail);

				// User access
				var UserAccess = PageTab.Items.Add("TabUser", ComponentType.TabPage);
				UserAccess.Title = new(User.Title(Titles.User));
				UserAccess.Value = ShowGrid(User, RunOption, UserAccessHandler.LoadByObject(User, RunOption, ObjectId), "UserAccessId", BaseDetail);

				using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.DrawGroup))
				{
					PageLinks.Items = new AdvObjectItems();

					// Back to the list
					//
					var BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Url);
					BackButton.Action = User.CreateUrl(RunOption, BaseUrl);
					BackButton.Title = new(User.Title(Titles.Back_to_list));
					BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

					// Returning inside both using blocks means PageLinks and PageDetail are
					// disposed only after ShowPage has built its result from them.
					return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), ElementCompiler.Compile(User, RunOption, PageDetail, RunOption.DrawOption, BaseDetail.GetList()), "Access", "", "", PageLinks, BaseDetail);
				}
			}
		}

		return UltraPage.ShowNote(User, RunOption, ResultType.Missing_or_invalid_parameter, User.Title(Titles.Access), User.Message(Messages.Invalide_parameter), "", "", "");
	}

	/// <summary>
	/// Draws one access grid over the given data with a row number, group, program, object, the
	/// four permission flags, save date and a delete button column, then compiles it with the
	/// page's draw options and request parameters.
	/// </summary>
	public static ActionResult ShowGrid(AdvUser User, RunOption RunOption, AdvData Data, string FieldName, Parameters BaseDetail)
    {
		using (var PageDetail = new AdvObjectItem("Grid", ComponentType.Grid))
		{
			PageDetail.Items = new AdvObjectItems();
			PageDetail.Data = Data;
			PageDetail.AddAttribute(ItemAttribute.ClassWidth, "sp-c-12");

			// Rows
			var RowNumber = PageDetail.Items.Add("Row", ComponentType.Field);
			RowNumber.Title = new(User.Title(Titles.No));
			// The row number is an expression string evaluated per row rather than a field read
			// from Data.
			RowNumber.Value = new ActionResult("[inc(_index)]");
			RowNumber.Class.Append("sp-center");
			RowNumber.ItemWidth = 35;

			var AccessGroupCol = PageDetail.Items.Add("GroupId", ComponentType.Field);
			AccessGroupCol.Title = new(User.Title(Titles.Group));

			var AccessProgramCol = PageDetail.Items.Add("ProgramId", ComponentType.Field);
			AccessProgramCol.Title = new(User.Title(Titles.Program));

			var AccessObjectCol = PageDetail.Items.Add("ObjectId", ComponentType.Field);
			AccessObjectCol.Title = new(User.Title(Titles.Object));

			var AccessView = PageDetail.Items.Add("CanView", ComponentType.Field);
			AccessView.Title = new(User.Title(Titles.CanView));

			var AccessInsert = PageDetail.Items.Add("CanInsert", ComponentType.Field);
			AccessInsert.Title = new(User.Title(Titles.CanInsert));

			var AccessEdit = PageDetail.Items.Add("CanEdit", ComponentType.Field);
			AccessEdit.Title = new(User.Title(Titles.CanEdit));

			var AccessDelete= PageDetail.Items.Add("CanDelete", ComponentType.Field);
			AccessDelete.Title = new(User.Title(Titles.CanDelete));

			var SaveDate = PageDetail.Items.Add("SaveDate", ComponentType.Field);
			SaveDate.Title = new(User.Title(Titles.SaveDate));

			// Action
			RowNumber = PageDetail.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Url);
			RowNumber.ItemWidth = 35;
			RowNumber.Title = new(User.Title(Titles.Delete));
			RowNumber.Image = new(User.GetIcon(RunOption, "/Object/Delete.png"));
			// With FieldName "ProgramAccessId" the action becomes BaseUrl plus
			// "/delete/?ProgramAccessId=[ProgramAccessId]", the bracketed part naming the row
			// field the link carries.
			RowNumber.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?" + FieldName + "=[" + FieldName + "]");
			RowNumber.AddAttribute(ItemAttribute.Option, Ultra_Type.Options_list);
			// Access to the button is tied to the Delete role of the current user.
			RowNumber.SetAccess(User, RunOption, AccessRole.Delete);

			return ElementCompiler.Compile(User, RunOption, PageDetail, RunOption.DrawOption, BaseDetail.GetList());
		}
	}

	///////////////////////////////////////////////////////////////
	// DeleteAccess function(s)
	//
	public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// UserAccessId is tested first, so a request carrying both ids deletes only the user
		// access row.
		if (BaseDetail["UserAccessId"] != null)
        {
			using (JsonList DynJson = new JsonArray())
			{
				// The handler receives the id as a single-entry JSON list keyed by the id's name.
				DynJson.Add("UserAccessId", BaseDetail["UserAccessId"].ToString());

				var SQLResult = UserAccessHandler.Delete(User, RunOption, DynJson);
				if (SQLResult.ResultType == ResultType.Success)
				{
					return JavaScript.ShowNotice(LogType.Delete, User.Title(Titles.Saved), User.Message(Messages.Deleted), "");
				}
				return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.Error_delete), "");
			}
		}
		
		if (BaseDetail["ProgramAccessId"] != null)        
		{
			using (JsonList DynJson = new JsonArray())
			{
				DynJson.Add("ProgramAccessId", BaseDetail["ProgramAccessId"].ToString());

				var SQLResult = ProgramAccessHandler.Delete(User, RunOption, DynJson);
				if (SQLResult.ResultType == ResultType.Success)
				{
					return JavaScript.ShowNotice(LogType.Delete, User.Title(Titles.Saved), User.Message(Messages.Deleted), "");
				}
				return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.Error_delete), "");
			}
		}

		// Reached only when neither id key is present.
		return JavaScript.ShowNotice(User, LogType.Error, Titles.Access, Messages.Invalide_parameter, "", "");
	}
}
