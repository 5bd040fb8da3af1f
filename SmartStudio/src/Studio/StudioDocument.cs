/*
 * Serves the admin pages for program documents under one registered action: a landing page with
 * four list links, a grid for each document type, an insert and edit form, and a save handler.
 * Initial registers ManageDocument, and its switch chooses a handler from the action segment that
 * Code.GetActionType returns for BaseUrl. The four list cases store a type in BaseDetail and share
 * ShowDocument. Insert and edit both render FormDocument, whose form targets BaseUrl, where the
 * switch's "save" case reaches SaveDocument. BaseDetail carries request values through every
 * handler and is also passed to the element compiler and page builder.
 */
using System;
using System.Text;
using System.Data;
using System.Text.Json;
    public static class StudioDocument
    {
		public static void Initial()
		{
			// Registers ManageDocument as the single entry point for the document pages. BaseUrl
			// is declared below, but static field initializers run before any static method is
			// called, so it already holds the path here.
			Application.Add("studio.ManageDocument", "ManageDocument", ManageDocument, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Document.png");
		}
		/// <summary>
		/// Root path for every link this class builds and for the form target. Handlers append
		/// segments such as "/edit/" or "/insert/" to it.
		/// </summary>
		private static string BaseUrl = "/admin/studio/document/";
		private static ActionResult ManageDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// The returned action segment selects the branch. Any value not listed, including an
			// empty one, falls through to the landing page in the default case.
			switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
			{
				case "business":
					// The four list cases differ only in the type they store before calling
					// ShowDocument, which turns that text into a DocumentType and builds the grid.
					BaseDetail.Add("type", "business");
					return ShowDocument(User, RunOption, BaseDetail);

				case "database":
					BaseDetail.Add("type", "database");
					return ShowDocument(User, RunOption, BaseDetail);

				case "object":
					BaseDetail.Add("type", "object");
					return ShowDocument(User, RunOption, BaseDetail);

				case "maintenance":
					BaseDetail.Add("type", "maintenance");
					return ShowDocument(User, RunOption, BaseDetail);

				case "insert":
					return InsertDocument(User, RunOption, BaseDetail);

				case "edit":
					return EditDocument(User, RunOption, BaseDetail);

				case "delete":
					return DeleteDocument(User, RunOption, BaseDetail);

				case "save":
					return SaveDocument(User, RunOption, BaseDetail);

				default:
					// نمایش فرم اصلی مدیریت مستندات
					using (AdvObjectItem Control = new AdvObjectItem("Page", ComponentType.Control))
					{
						Control.Items = new AdvObjectItems();

						AdvObjectItem Layout = Control.Items.Add("Database", LayoutElementType.Layout);
						Layout.Items = new AdvObjectItems();

						AdvObjectItem Title = Layout.Items.Add("Title", ComponentType.SmartTitle);
						Title.Title = new AdvObjectPart(User.Title(Titles.Control));
						Title.Value = new ActionResult("Control Document");

						AdvObjectItem Buttons = Layout.Items.Add("Buttons", ComponentType.ButtonList);
						Buttons.Items = new AdvObjectItems();

						// Each button links back into this same action with a list segment, so
						// clicking it lands in the matching case of the switch above.
						AdvObjectItem Item = Buttons.Items.Add("Business", SystemElementType.SmartLink);
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/business/");
						Item.Title = new AdvObjectPart(User.Language.GetString("Business"));
						Item.Image = User.CreateIcon(RunOption, "/object/Business.png");
						Item = Buttons.Items.Add("Database", SystemElementType.SmartLink);
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/database/");
						Item.Title = new AdvObjectPart(User.Language.GetString("Database"));
						Item.Image = User.CreateIcon(RunOption, "/object/database.png");

						Item = Buttons.Items.Add("Object", SystemElementType.SmartLink);
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
						Item.Title = new AdvObjectPart(User.Language.GetString("Object"));
						Item.Image = User.CreateIcon(RunOption, "/object/object.png");

						Item = Buttons.Items.Add("Maintenance", SystemElementType.SmartLink);
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/maintenance/");
						Item.Title = new AdvObjectPart(User.Language.GetString("Maintenance"));
						Item.Image = User.CreateIcon(RunOption, "/object/maintenance.png");

						using (AdvObjectItem MainPageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
						{
							MainPageLink.Items = new AdvObjectItems();
							// The Back target depends on the caller. A "Back" value equal to
							// "studio", in any letter case because of ToLower, returns to the
							// studio root. A missing value or any other value returns to the
							// application admin page.
							if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "studio")
							{
								Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
								Item.Action = User.CreateUrl(RunOption, "/admin/studio/");
								Item.Title = new AdvObjectPart(User.Title(Titles.Back));

								Item.Image = User.CreateIcon(RunOption, "/object/back.png");
							}
							else
							{
								Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
								Item.Action = User.CreateUrl(RunOption, "/admin/application/");
								Item.Title = new AdvObjectPart(User.Title(Titles.Back));
								Item.Image = User.CreateIcon(RunOption, "/object/back.png");
							}
							// Compiles the control tree into markup and wraps it in the page
							// frame, with the page links shown next to it.
							return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("Document"), ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail.GetList()), "Document", "", "", MainPageLink, BaseDetail);
						}
					}
			}
		}
		/// <summary>
		/// Builds the shared entry form for insert and edit. It returns compiled markup rather than
		/// a full page, and the callers wrap it in ShowPage with their own Back link.
		/// </summary>
		private static ActionResult FormDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// ایجاد والد اصلی برای ارائه فرم
			using (AdvObjectItem Control = new AdvObjectItem("Page", ComponentType.Control))
			{
				Control.Items = new AdvObjectItems();

				// ایجاد فرم
				AdvObjectItem Form = Control.Items.Add("Form", ComponentType.Form);
				Form.Items = new AdvObjectItems();
				// Submitting the form sends it back to BaseUrl, which ManageDocument handles. Its
				// switch has a "save" case that goes to SaveDocument.
				Form.Action = new ActionResult(BaseUrl);
				Form.Class.Append(PlatformClass.FormContainer);

				// ایجاد فیلدهای ورودی
				var ProgramDocumentId = Form.Items.Add("ProgramDocumentId", ComponentType.String);
				// Every field is a plain string input. A field is prefilled only when BaseDetail
				// holds a non-empty value under the same key, so the insert page starts blank
				// unless values arrive with the request.
				if (!BaseDetail.IsNullOrEmpty("ProgramDocumentId")) ProgramDocumentId.Value = new ActionResult(BaseDetail["ProgramDocumentId"].ToString());

				var ProgramId = Form.Items.Add("ProgramId", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("ProgramId")) ProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());

				var UserId = Form.Items.Add("UserId", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("UserId")) UserId.Value = new ActionResult(BaseDetail["UserId"].ToString());

				var DocumentType = Form.Items.Add("DocumentType", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("DocumentType")) DocumentType.Value = new ActionResult(BaseDetail["DocumentType"].ToString());

				var DocumentDate = Form.Items.Add("DocumentDate", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("DocumentDate")) DocumentDate.Value = new ActionResult(BaseDetail["DocumentDate"].ToString());

				var DocumentTitle = Form.Items.Add("DocumentTitle", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("DocumentTitle")) DocumentTitle.Value = new ActionResult(BaseDetail["DocumentTitle"].ToString());

				var DocumentNote = Form.Items.Add("DocumentNote", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("DocumentNote")) DocumentNote.Value = new ActionResult(BaseDetail["DocumentNote"].ToString());

				var DocumentFile = Form.Items.Add("DocumentFile", ComponentType.String);
				if (!BaseDetail.IsNullOrEmpty("DocumentFile")) DocumentFile.Value = new ActionResult(BaseDetail["DocumentFile"].ToString());

				AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
				Save.Title = new AdvObjectPart(User.Title(Titles.Save));
				Save.Action = new ActionResult("/Save/");
				Save.Class.Append(PlatformClass.ButtonSave);
				Save.Class.Append("sp-btn-save");
				// ShowResult Append together with ShowObject "divMessage" points the save response
				// at the divMessage control added below. That is where the notice returned by
				// SaveDocument lands.
				Save.AddAttribute(ItemAttribute.ShowResult, Ultra_Type.Append);
				Save.AddAttribute(ItemAttribute.ShowObject, "divMessage");

				var divMessage = Form.Items.Add("divMessage", ComponentType.Control);

				return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail.GetList());
			}
		}

		// نمایش فرم مدیریت مستندات
		private static ActionResult ShowDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// Reads the type that the list cases of ManageDocument added to BaseDetail,
			// lower-cased so the comparisons below ignore case.
			string Type = BaseDetail["Type"].ToString().ToLower();
			DocumentType Type1;
			// "business" is mapped by hand because the enum member is spelled Bussiness, so
			// TryParse would not match it. Other text is parsed ignoring case, and anything the
			// enum cannot parse falls back to Program. For example, "database" becomes
			// DocumentType.Database.
			if (Type == "business") Type1 = DocumentType.Bussiness;
			else if (!Enum.TryParse(Type, true, out Type1)) Type1 = DocumentType.Program;
			// Starts as a success result and is replaced by the compiled grid. The page below
			// therefore always receives a result value.
			ActionResult AResult = new ActionResult(ResultType.Success);
			using (SqlOption SqlOption = new SqlOption(SqlSource.ConnectionString))
			{
				// Loads the document rows of the chosen type. These rows become the grid's data,
				// and each column added below names one field of them.
				using (AdvData ODataDocument = ProgramDocumentHandler.Loads(User, RunOption, Type1))
				{
					using (AdvObjectItem Div = new AdvObjectItem("Grid", ComponentType.Grid))
					{
						Div.Items = new AdvObjectItems();
						Div.Data = ODataDocument;
						AdvObjectItem Item = Div.Items.Add("DocumentTitle", ComponentType.Label);
						Item.Title = new AdvObjectPart(User.Language.GetString("DocumentTitle"));
						Item = Div.Items.Add("DocumentDate", ComponentType.Label);
						Item.Title = new AdvObjectPart(User.Language.GetString("DocumentDate"));
						Item.FieldType = FieldType.DateTime;
						// Only Program, Database and Object grids get a third column. Bussiness rows show
						// just the title and date.
						switch (Type1)
						{
							case DocumentType.Database:
							case DocumentType.Program:
								Item = Div.Items.Add("TableName", ComponentType.Label);
								Item.Title = new AdvObjectPart(User.Language.GetString("TableName"));
								break;
							case DocumentType.Object:
								Item = Div.Items.Add("ObjectName", ComponentType.Label);
								Item.Title = new AdvObjectPart(User.Language.GetString("ObjectName"));
								break;
							case DocumentType.Bussiness:
								break;

						}
						Item = Div.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
						Item.ItemWidth = 50;
						// Type is carried into the edit and delete links so those pages keep the
						// list's type. The [DocumentId] token is written into the URL exactly as
						// shown.
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?Type=" + Type +
							"&DocumentId=[DocumentId]");
						Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
						Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
						Item = Div.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
						Item.ItemWidth = 50;
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?Type=" + Type +
							"&DocumentId=[DocumentId]");
						Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
						Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
						AResult = ElementCompiler.Compile(User, RunOption, Div, RunOption.DrawOption, BaseDetail.GetList());
					}
				}
			}
			// The page links are built after the grid's objects are disposed, because only the
			// compiled AResult is needed from here on.
			using (AdvObjectItem MainPageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
			{
				MainPageLink.Items = new AdvObjectItems();
				AdvObjectItem Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
				Item.Action = User.CreateUrl(RunOption, BaseUrl);
				Item.Title = new AdvObjectPart(User.Title(Titles.Back));
				Item.Image = User.CreateIcon(RunOption, "/object/back.png");
				// This second link, also named "Back", is actually the insert link. It passes the
				// current Type so a new document starts from the same list.
				Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
				Item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?Type=" + Type);
				Item.Title = new AdvObjectPart(User.Language.GetString("Insert"));
				Item.Image = User.CreateIcon(RunOption, "/object/insert.png");
				return UltraPage.ShowPage(User, RunOption, BaseUrl, "EnterDocument", AResult, "", "", "", MainPageLink, BaseDetail);
			}
		}
		// درج مستندات
		private static ActionResult InsertDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			using (AdvObjectItem MainPageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
			{
				MainPageLink.Items = new AdvObjectItems();
				AdvObjectItem Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
				Item.Action = new ActionResult(BaseUrl);
				Item.Title = new AdvObjectPart(User.Title(Titles.Back));
				Item.Image = User.CreateIcon(RunOption, "/object/back.png");

				// Shows the empty or request-filled form from FormDocument, with a single Back
				// link to the landing page.
				return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", "", FormDocument(User, RunOption, BaseDetail),
					"", "", "", MainPageLink, BaseDetail);
			}
		}

		private static string GetTableId(AdvUser User, string TableName)
		{
			return "0";
		}
		private static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
			{
				return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
		private static class p
		{
			public static BaseOnPage bl;
		}
		/// <summary>
		/// Keeps only a value that parses as a long in the query text, so the SQL receives digits
		/// alone. For example, "42" gives "42", and "42 or 1=1" gives "0". Callers check for null
		/// first, because Value.ToString() would throw on null.
		/// </summary>
		private static string ToSqlId(object Value)
		{
			long Id;
			return long.TryParse(Value.ToString(), out Id) ? Id.ToString() : "0";
		}
		//  ویرایش مستندات
		private static ActionResult EditDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// The lookup key is chosen in order: DocumentId first, then ObjectId, then table. The
			// ObjectId and table branches also set the type, so the page knows which list the
			// document belongs to.
			string S = "";
			if (BaseDetail["DocumentId"] != null)
				S = "Select top 1 * from ProgramDocuments where DocumentId=" + ToSqlId(BaseDetail["DocumentId"]);
			else if (BaseDetail["ObjectId"] != null)
			{
				S = "Select top 1 * from ProgramDocuments where ObjectId=" + ToSqlId(BaseDetail["ObjectId"]);
				BaseDetail.Add("type", "object");

			}
			else if (BaseDetail["table"] != null)
			{
				S = "Select top 1 * from ProgramDocuments  where TableId=" + GetTableId(User, BaseDetail["table"].ToString());
				BaseDetail.Add("type", "database");

			}

			using (SqlOption SqlOption = new SqlOption(SqlSource.ConnectionString))
			{
				// The query reads at most one row because of "top 1". That row only decides
				// whether the form is shown; the form fields take their values from BaseDetail.
				using (JsonList JsonDetail = Application.Query.ExecSQL(User, RunOption, SqlOption, S).ToDetailByRead())
				{
					if (JsonDetail != null && JsonDetail.Count > 0)
					{
						ActionResult AResult = FormDocument(User, RunOption, BaseDetail);
						using (AdvObjectItem MainPageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
						{
							MainPageLink.Items = new AdvObjectItems();
							AdvObjectItem Item = MainPageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
							Item.Action = User.CreateUrl(RunOption, BaseUrl);
							Item.Title = new AdvObjectPart(User.Title(Titles.Back));
							Item.Image = User.CreateIcon(RunOption, "/object/back.png");
							return UltraPage.ShowPage(User, RunOption, "/admin/studio/document/edit/", "EditDocument", AResult, "", "", "", MainPageLink, BaseDetail);

						}

					}
					// Reached when the query returns null or no rows. A plain message comes back
					// instead of a page.
					return new ActionResult("Can Not Find Document");
				}
			}
		}
		// حذف مستندات
		private static ActionResult DeleteDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			return new ActionResult(ResultType.Success);
		}
		// ذخیره مستندات
		private static ActionResult SaveDocument(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// Builds an ObjectDocument from every request value in BaseDetail and hands it to
			// ProgramDocumentHandler.Save. The outcome becomes a JavaScript notice, which the form
			// shows in divMessage.
			SqlResult S = ProgramDocumentHandler.Save(User, RunOption, new ObjectDocument(BaseDetail.GetList()));
			// On success it shows the generic "operation completed" message. Any other result type
			// is translated by Code.Message into the error text shown to the user.
			if (S.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Informational), User.Message(Messages.OperationCompleted), "");
			else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(S.ResultType)), "");
		}
    }
