/*
 * Provides the admin pages for a program's parameters: a grid list, one form for both insert and
 * edit, save, delete with a confirm step, and a JSON export of one record. Draw is the entry
 * point. It checks Manage access, reads the action name and dispatches to the matching method;
 * edit, delete and export first need a numeric ProgramParameterId from the request. Pages are
 * built as AdvObjectItem trees, then either compiled alone by ElementCompiler or wrapped by
 * UltraPage.ShowPage. Loading, saving, deleting and JSON conversion go through
 * ProgramParameterHandler. A successful save or delete answers with script that reloads the list
 * for the same ProgramId.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using System.Text;
using SmartPortal.Model;


namespace SmartPortal.Platform.Tool
{
  /// <summary>
  /// Holds no state except BaseUrl; each method receives the user, run options, request values and
  /// selected program it works on.
  /// </summary>
  public static class ManageProgramParameter
	{
		#region Manager

		/// <summary>
		/// Routes one request by action name. An empty action gives the full list page; "show"
		/// returns only the grid; "insert" gives a blank form; "save" stores the posted form;
		/// "exportall" handles export of all records. Any other action falls through to the branch
		/// that needs a record id.
		/// </summary>
		public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			// Manage access is checked here, before any action runs; Delete also checks for Full
			// access.
			if (!RunOption.CheckAccess(User, AccessRole.Manage))
			{
				return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Forbidden, "SaveObject",
					User.Title(Titles.Program), User.Message(Messages.PermissionDenied));
			}

			var _ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

			switch (_ActionType)
			{
				case "":
					return Show(User, RunOption, BaseDetail, SelectProgram);
				case "show":
					return Search(User, RunOption, BaseDetail, SelectProgram);
				case "insert":
					return Enter(User, RunOption, BaseDetail, SelectProgram);
				case "save":
					return Save(User, RunOption, BaseDetail, SelectProgram);
				case "exportall":
					return ExportAll(User, RunOption, BaseDetail);
			}


			// A missing or non-integer id, such as "abc", skips this block and ends in the
			// record-not-found notice. A valid id with an action this switch does not know returns
			// the RunParameterIsIncorrect message.
			if (!BaseDetail.IsNull("ProgramParameterId") && int.TryParse(BaseDetail["ProgramParameterId"].ToString(), out int ProgramParameterId))
			{
				_ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
				switch (_ActionType)
				{
					case "edit":
						return Edit(User, RunOption, BaseDetail, SelectProgram, ProgramParameterId);
					case "delete":
						return Delete(User, RunOption, BaseDetail, SelectProgram, ProgramParameterId);
					case "export":
						return Export(User, RunOption, BaseDetail, ProgramParameterId);

					default:
						return new ActionResult(User.Message(Messages.RunParameterIsIncorrect));
				}
			}

			// Reached only when the action is none of the first five and no usable
			// ProgramParameterId was sent.
			return JavaScript.ShowNotice(LogType.Inform, User.Title(Titles.Program),
				User.Message(Messages.RecordNotFound), "");
		}

		/// <summary>
		/// Builds the full list page. The toolbar holds Back and Insert buttons, the headline joins
		/// the parameter title with the program's title, and the body is the grid from Search.
		/// </summary>
		public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			using var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Section);
			pageLinks.Items = new AdvObjectItems();

			var pageBtn = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Asynchronous);

			// Back points to the parent of BaseUrl and keeps the ProgramId in the query, so the
			// previous page opens on the same program.
			pageBtn.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) , "/?ProgramId=" + SelectProgram.ProgramId.ToString());
			pageBtn.Title = new AdvObjectPart(User.Language.GetString("Back"));
			pageBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

			pageBtn = pageLinks.Items.Add("insert", ComponentType.Button, HtmlButtonType.Asynchronous);
			pageBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
			pageBtn.Title = new AdvObjectPart(User.Language.GetString("Insert"));
			pageBtn.Image = User.CreateIcon(RunOption, "/object/Insert.png");

			// With the Open type and these size attributes, the insert form opens in a dialog
			// sized 0.8 by 0.6 instead of replacing the list.
			pageBtn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
			pageBtn.AddAttribute(ItemAttribute.UltraWidth, "0.8");
			pageBtn.AddAttribute(ItemAttribute.UltraHeight, "0.6");

			var _HeadLine = User.Title(Titles.Parameter)+":" + Code.GetProgramTitle(User, SelectProgram);

			return UltraPage.ShowPage(User, RunOption, BaseUrl, _HeadLine, Search(User, RunOption, BaseDetail, SelectProgram), "Parameter", "", "", pageLinks, BaseDetail);
		}

		/// <summary>
		/// Loads every parameter of SelectProgram and, if there are any, shows them in a grid. Each
		/// GridItem name (ParameterName, ParameterTitle, ParameterValue, ParameterType) matches the
		/// data field it shows. An empty result returns a record-not-found note instead of a grid.
		/// </summary>
		public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			using var data = ProgramParameterHandler.Loads(User, RunOption, SelectProgram);

			if (!data.Empty())
			{
				using var Page = new AdvObjectItem("Grid", ComponentType.Grid);
				Page.Items = new AdvObjectItems();
				Page.Data = data;

				var grdItem = Page.Items.Add("Row", ComponentType.GridItem);
				grdItem.Title = new AdvObjectPart(User.Title(Titles.Row));
				// This template is evaluated for each row and gives a running row number.
				grdItem.Value = new ActionResult("[inc(_index)]");
				grdItem.Class.Append("sp-center");
				grdItem.ItemWidth = 35;

				grdItem = Page.Items.Add("ParameterName", ComponentType.GridItem);
				grdItem.Title = new AdvObjectPart(User.Title(Titles.Name));
				grdItem.ItemWidth = 100;

				grdItem = Page.Items.Add("ParameterTitle", ComponentType.GridItem);
				grdItem.Title = new AdvObjectPart(User.Title(Titles.Title));
				grdItem.ItemWidth = 100;


				grdItem = Page.Items.Add("ParameterValue", ComponentType.GridItem);
				grdItem.Title = new AdvObjectPart(User.Title(Titles.Value));
				grdItem.ItemWidth = 100;

				grdItem = Page.Items.Add("ParameterType", ComponentType.GridItem);
				grdItem.Title = new AdvObjectPart(User.Title(Titles.Type));
				grdItem.ItemWidth = 50;


				grdItem = Page.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Asynchronous);
				grdItem.ItemWidth = 35;
				// "[ProgramParameterId]" is filled from each row, so every Edit button targets its
				// own record. For example, a row with id 12 opens "/edit/?ProgramParameterId=12",
				// which Draw sends through its id branch to Edit.
				grdItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramParameterId=[ProgramParameterId]");
				grdItem.Title = new AdvObjectPart(User.Language.GetString("Edit"));
				grdItem.Image = User.CreateIcon(RunOption, "/object/edit.png");
				grdItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
				grdItem.AddAttribute(ItemAttribute.UltraWidth, "0.8");
				grdItem.AddAttribute(ItemAttribute.UltraHeight, "0.6");


				grdItem = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Asynchronous);
				grdItem.ItemWidth = 35;
				grdItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramParameterId=[ProgramParameterId]");
				grdItem.Title = new AdvObjectPart(User.Language.GetString("Delete"));
				grdItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
				grdItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open);
				grdItem.AddAttribute(ItemAttribute.UltraWidth, 0.6);
				grdItem.AddAttribute(ItemAttribute.UltraHeight, 0.6);

				// Returns only the compiled grid with no page wrapper. That lets the "show" action
				// return it alone and lets Show embed it.
				return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
			}
			else
            {
				return UltraPage.ShowNote(User, RunOption, ResultType.Empty, "Parameter", User.Message(Messages.RecordNotFound), "", "", "");
			}
		}

		/// <summary>
		/// Builds the parameter form for both insert and edit. Each field is prefilled from
		/// BaseDetail only when that key is present, so an insert request shows empty fields while
		/// Edit passes the loaded row and gets filled ones. ProgramId is always taken from
		/// SelectProgram, not from the request.
		/// </summary>
		public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			using var frmEnter = new AdvObjectItem("Form", ComponentType.Form);
			frmEnter.Items = new AdvObjectItems();
			frmEnter.Action = User.CreateUrl(RunOption, BaseUrl);
			frmEnter.Class.Append(PlatformClass.Form);

			// Holds no value for a new record. On edit it carries the loaded id back with the
			// posted form to Save.
			var frmItem = frmEnter.Items.Add("ProgramParameterId", ComponentType.Hidden);
			if (BaseDetail["ProgramParameterId"] != null)
			{
				frmItem.Value = new ActionResult(BaseDetail["ProgramParameterId"].ToString());
			}

			var _ProgramId = frmEnter.Items.Add("ProgramId", ComponentType.Hidden);
			_ProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());

			var _ParameterCode = frmEnter.Items.Add("ParameterCode", ComponentType.Text);
			_ParameterCode.Title = new AdvObjectPart(User.Title(Titles.Code));
			if (BaseDetail["ParameterCode"] != null)
			{
				_ParameterCode.Value = new ActionResult(BaseDetail["ParameterCode"].ToString());
			}
			_ParameterCode.ItemIsCompiled = false;
			_ParameterCode.Items = new AdvObjectItems();

			// The "..." button calls the guid address. Its Assign type and ParameterCode target
			// put the returned value into the code field.
			var _btnGuid = _ParameterCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Asynchronous);
			_btnGuid.Title = new AdvObjectPart("...");
			_btnGuid.Action = new ActionResult("/platform/guid/?result=ParameterCode");
			_btnGuid.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Assign);
			_btnGuid.AddAttribute(ItemAttribute.UltraTarget, "ParameterCode");



			var _ParameterType = frmEnter.Items.Add("ParameterType", ComponentType.Select);
			_ParameterType.Title = new AdvObjectPart(User.Title(Titles.Type));
			_ParameterType.Data = new AdvData();
            // Adds one option per FieldType member. The value is the member's name as a string,
            // and the title is the enum value itself.
            foreach (var _item in Enum.GetValues(typeof(FieldType)))
            {
				var _data = new AdvDataRow();
				_data.Add("Value", _item.ToString());
				_data.Add("Title", _item);
				_ParameterType.Data.Table.Add(_data);
            }

			if (BaseDetail["ParameterType"] != null)
			{
				_ParameterType.Value = new ActionResult(BaseDetail["ParameterType"].ToString());
			}

			var _ParameterName = frmEnter.Items.Add("ParameterName", ComponentType.Text);
			_ParameterName.Title = new AdvObjectPart(User.Title(Titles.Name));
			if (BaseDetail["ParameterName"] != null)
			{
				_ParameterName.Value = new ActionResult(BaseDetail["ParameterName"].ToString());
			}
			// Name and title are marked required; code, type and value are not.
			_ParameterName.ItemIsRequired = true;
			_ParameterName.ItemIsCompiled = false;

			var _ParameterTitle = frmEnter.Items.Add("ParameterTitle", ComponentType.Text);
			_ParameterTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
			if (BaseDetail["ParameterTitle"] != null)
			{
				_ParameterTitle.Value = new ActionResult(BaseDetail["ParameterTitle"].ToString());
			}
			_ParameterTitle.ItemIsRequired = true;
			_ParameterTitle.ItemIsCompiled = false;

			AdvObjectItem _ParameterValue;

			// Uses the lite HTML editor only when the user's business exists and enables it, and a
			// plain text area otherwise. The null check keeps the Option read from running when
			// there is no business.
			if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
			{
				_ParameterValue = frmEnter.Items.Add("ParameterValue", ComponentType.HtmlEditor, HtmlEditorType.Lite);
			}
			else
			{
				_ParameterValue = frmEnter.Items.Add("ParameterValue", ComponentType.TextArea);
			}
			_ParameterValue.Title = new AdvObjectPart(User.Title(Titles.Value));
			if (BaseDetail["ParameterValue"] != null)
			{
				_ParameterValue.Value = new ActionResult(BaseDetail["ParameterValue"].ToString());
			}
			_ParameterValue.ItemIsCompiled = false;
			_ParameterValue.Class.Append("sp-html");
			_ParameterValue.Class.Append("sp-hn-3");



			// دکمه ورود اطلاعات
			var _btnEnter = frmEnter.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
			// A submit with Assign into divMessage puts the save response into the division below
			// the form. On success that response is script that closes the dialog and reloads the
			// list.
			_btnEnter.Action = new ActionResult("/save/");
			_btnEnter.Title = new AdvObjectPart(User.Title(Titles.Save));
			_btnEnter.Class.Append(PlatformClass.Free);
			_btnEnter.Class.Append(PlatformClass.Primary);
			_btnEnter.AddAttribute(ItemAttribute.UltraTarget, "divMessage");
			_btnEnter.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Assign);

			// نمایش نتیجه پردازش
			var _divMessage = frmEnter.Items.Add("divMessage", ComponentType.Division);

			// دکمه های صفحه
			using var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Section);
			pageLinks.Items = new AdvObjectItems();

			var pageBtn = pageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.Asynchronous);
			// The argument "all" is passed to the close-dialog action, so this button closes the
			// open dialogs and not only the current one.
			pageBtn.Ultra = ElementUltra.ClickCloseDialog("all");
			pageBtn.Title = new AdvObjectPart(User.Title(Titles.Close));
			pageBtn.Image = User.CreateIcon(RunOption, "/object/Close.png");

			return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Parameter),
				ElementCompiler.Compile(User, RunOption, frmEnter, RunOption.DrawOption, BaseDetail.GetList()), "Parameter", "", "", pageLinks, BaseDetail);
		}

		/// <summary>
		/// Loads a parameter by id and, when found, turns its row into Parameters and hands it to
		/// Enter, so the edit form is the insert form with values filled in. If no row is found, a
		/// warning page at the edit address suggests checking the input.
		/// </summary>
		public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramParameterId)
		{
			if (!RunOption.CheckAccess(User, AccessRole.Manage))
			{
				return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Forbidden, "DeleteObject",
					User.Title(Titles.Program), User.Message(Messages.DeletePermissionDenied));
			}

			using var _Data = ProgramParameterHandler.Load(User, RunOption, ProgramParameterId);
			// Read advances to the first row; false means no record has this id.
			if (_Data.Read())
			{
				return Enter(User, RunOption, new Parameters(_Data.RowToDetail()), SelectProgram);
			}
			else
			{
				using var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Section);
				return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "", Titles.Warning, Messages.ItemNotFound, new System.Enum[] { Suggestions.CheckInput }, "", "", pageLinks, BaseDetail);
			}
		}

		/// <summary>
		/// Builds a ProgramParameter from all posted values, then overwrites ProgramId with the
		/// selected program. The stored record therefore belongs to SelectProgram whatever
		/// ProgramId was posted. On success the dialog closes and the list reloads; otherwise the
		/// handler's result is shown as a notice.
		/// </summary>
		public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			using var programParameter = new ProgramParameter(BaseDetail.GetList());
			programParameter.ProgramId = SelectProgram.ProgramId;

			var _EntryResult = ProgramParameterHandler.Save(User, RunOption, programParameter);
			if (_EntryResult.ResultType == ResultType.Successful)
			{
				return JavaScript.CloseDialog("-1").
							Append(JavaScript.ShowPage(BaseUrl + "/?ProgramId=" + SelectProgram.ProgramId.ToString(), ""));
			}
			else
			{
				return JavaScript.ShowNotice(User, RunOption, LogType.Inform, Titles.Notice, _EntryResult);
			}
		}

		/// <summary>
		/// Deletes in two passes and needs Full access. The first request has no Confirm and gets a
		/// small confirm form. Submitting that form posts Confirm="true" with both ids, and that
		/// second request performs the delete.
		/// </summary>
		public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramParameterId)
		{
			// بررسی سطح دسترسی
			if (!RunOption.CheckAccess(User, AccessRole.Full))
			{
				return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Forbidden, "DeleteObject",
					User.Title(Titles.Program), User.Message(Messages.DeletePermissionDenied));
			}

			if (BaseDetail["Confirm"] != null)
			{
				// A Confirm key with an empty value deletes nothing and asks for the confirm item
				// instead.
				if (BaseDetail["Confirm"].ToString() != "")
				{
					// حذف
					var result = ProgramParameterHandler.DeleteProgramParameter(User, RunOption, ProgramParameterId);
					if (result.ResultType == ResultType.Successful)
					{
						// When ReturnURL is sent, the reply is a bare "1" instead of script that
						// reloads the list.
						if (BaseDetail["ReturnURL"] != null)
						{
							return new ActionResult("1");
						}
						else
						{
							return JavaScript.ShowPage(BaseUrl + "?ProgramId=" + SelectProgram.ProgramId.ToString(), "");
						}
					}
					else
					{
						return JavaScript.ShowNotice(User, RunOption, LogType.Inform, Titles.Notice, result);
					}
				}
				else
				{
					return new ActionResult(User.Message(Messages.EnterConfirmItem));
				}
			}

			// تأیید حذف پیغام
			using var Page = new AdvObjectItem("Page", ComponentType.Division);
			Page.Items = new AdvObjectItems();

			var frmConfirmDelete = Page.Items.Add("Form", ComponentType.Form);
			frmConfirmDelete.Items = new AdvObjectItems();
			frmConfirmDelete.Action = User.CreateUrl(RunOption, BaseUrl);

			var _Confirm = frmConfirmDelete.Items.Add("Confirm", ComponentType.Hidden);
			_Confirm.Value = new ActionResult("true");

			var frmItem = frmConfirmDelete.Items.Add("ProgramId", ComponentType.Hidden);
			frmItem.Value = new ActionResult(SelectProgram.ProgramId.ToString());

			frmItem = frmConfirmDelete.Items.Add("ProgramParameterId", ComponentType.Hidden);
			frmItem.Value = new ActionResult(ProgramParameterId.ToString());

			// A submit with Assign into the Message division puts the delete result inside this
			// confirm panel.
			var _btnDelete = frmConfirmDelete.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
			_btnDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
			_btnDelete.Action = new ActionResult("/delete/");
			_btnDelete.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Assign);
			_btnDelete.AddAttribute(ItemAttribute.UltraTarget, "Message");

			var _Message = Page.Items.Add("Message", ComponentType.Division);
			// Returned compiled with no page wrapper, so it can appear inside the dialog that the
			// grid's Delete button opens.
			return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
		}

		#endregion

		#region Import / Export

		/// <summary>
		/// Loads one parameter, converts it to JSON through the handler, and shows the result on a
		/// JSON page.
		/// </summary>
		private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramParameterId)
		{
			// بارگذاری پارامتر برنامه
			using var _ProgramParameter = ProgramParameterHandler.LoadById(User, RunOption, ProgramParameterId.ToString());

			// تبدیل به جسیون
			using var _Json = ProgramParameterHandler.SaveToJson(User, RunOption, _ProgramParameter, out var actionMessage);

			// ایجاد جیسون خروجی
			var _ExportJson = new Json();
			// The output has the shape {"ProgramParameters": [ {…record…} ]}: an array with one
			// list entry whose items are the record's JSON members.
			var _List = _ExportJson.Add("ProgramParameters", "");
			_List.Type = DataType.Array;
			_List.Items = new JsonArray();
			var _JsArray = _List.Items.Add("", "");
			_JsArray.Type = DataType.List;
			_JsArray.Items = _Json.ToArray();

			// نمایش صفحه خروجی
			return PortalPage.ShowJson(User, RunOption, _ExportJson.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
		}

		private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			return new ActionResult(User.Message(Messages.ProcessIsInProgress));
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Root address for every link, form action and action lookup in this class; Draw passes it
		/// to GetActionType.
		/// </summary>
		private static string BaseUrl = "/admin/program/parameter/";

		#endregion




	}
}
