/*
 * Shows the permission entries of a selected program in a grid. Draw returns only the grid for the
 * "search" action. Any other action gets the full page with a Back button and a headline made from
 * the access-right title and the program's title. Rows come from ProgramPermissionHandler for the
 * program's id. Each row shows set and permission names, titles, code, order and an editable
 * access checkbox.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using SmartPortal.Model;


namespace SmartPortal.Platform.Tool
{
  public static class ManageProgramPermission
	{
		/// <summary>
		/// Root address used for the form action and the action lookup.
		/// </summary>
		private static string BaseUrl = "/admin/program/permission/";

		#region Manager

		internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			// "search" is the only named action; every other value, including empty, renders the
			// full page.
			var _ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
			switch (_ActionType)
			{
				case "search":
					return Search(User, RunOption, BaseDetail, SelectProgram);
			}

			using var Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.iDivision);
			Page.Items = new AdvObjectItems();
			var _Form = Page.Items.Add("Form", ComponentType.Form);
			_Form.Items = new AdvObjectItems();
			_Form.Action = User.CreateUrl(RunOption, BaseUrl);
			_Form.Class.Append(PlatformClass.Form);
			var _Text = _Form.Items.Add("Text", ComponentType.Text);

			// ایجاد صفحات
			using var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Section);
			pageLinks.Items = new AdvObjectItems();

			var pageBtn = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Asynchronous);
			// The "_Source" value, compared without regard to case, decides where Back leads.
			// "detail" or "Detail" goes to the program's detail page; anything else, including no
			// value, goes to its advance page.
			if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
			{
				pageBtn.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
			}
			else
			{
				pageBtn.Action = User.CreateUrl(RunOption, "/admin/program/advance/?programid=" + SelectProgram.ProgramId.ToString());
			}
			pageBtn.Title = new AdvObjectPart(User.Title(Titles.Return));
			pageBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

			var _HeadLine = User.Title(Titles.Right) + ":" + Code.GetProgramTitle(User, SelectProgram);

			return UltraPage.ShowPage(User, RunOption, BaseUrl, _HeadLine, Search(User, RunOption, BaseDetail, SelectProgram), "User", "", "", pageLinks, BaseDetail);
		}

		/// <summary>
		/// Builds the permission grid for selectProgram. Columns bind by name to the fields
		/// returned by ProgramPermissionHandler.Loads.
		/// </summary>
		internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo selectProgram)
		{
			
			using var Page = new AdvObjectItem("Page", ComponentType.Division);
			Page.Items = new AdvObjectItems();

			var grd = Page.Items.Add("Grid", ComponentType.Grid);
			grd.Items = new AdvObjectItems();

			grd.Data = ProgramPermissionHandler.Loads(User, RunOption, selectProgram.ProgramId);

			var grdItem = grd.Items.Add("Row", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Row));
			// Evaluated for each row, this gives a running row number.
			grdItem.Value = new ActionResult("[inc(_index)]");
			grdItem.Class.Append("sp-center");
			grdItem.ItemWidth = 35;

			grdItem = grd.Items.Add("SetName", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Name));


			grdItem = grd.Items.Add("SetTitle", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Title));


			grdItem = grd.Items.Add("PermissionCode", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Code));


			// PermissionActive is drawn as an editable checkbox instead of plain text, so access
			// can be toggled from the grid.
			grdItem = grd.Items.Add("PermissionActive", ComponentType.CheckBox, HtmlCheckBoxType.Edit);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Access));


			grdItem = grd.Items.Add("PermissionName", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Name));


			grdItem = grd.Items.Add("PermissionTitle", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Title));


			grdItem = grd.Items.Add("PermissionOrder", ComponentType.GridItem);
			grdItem.Title = new AdvObjectPart(User.Title(Titles.Order));

			// Returns only the compiled division, so the "search" action can return it alone and
			// Draw can embed it in its page.
			return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
		}
		#endregion





	}
}
