/*
 * Registers an admin SMS action and its settings page, then routes each request to a handler
 * chosen by the action type resolved from the request. The handlers list the SendSmses rows in a
 * paged, filterable grid, show one message, insert and send a new one, soft-delete one row or rows
 * by age, and show the settings page. Each handler builds a tree of AdvObjectItem components and
 * renders it through ElementCompiler, often inside UltraPage.ShowPage with a toolbar of links.
 * Removal only sets Deleted = 1; the list and the single view filter on Deleted = 0. Initial has
 * to run first, because it also registers the "Sms" settings page that SettingSms later shows.
 */
using System.Text;
using System.Text.RegularExpressions;
using System;

static class  SendSms
{
	public static void  Initial()
	{
		// Registers ManageSms as the handler for /admin/sms/ under the key "Platform.ManageSms",
		// with the listed action types, normal security and the admin theme.
		ActionItem act = Application.Add("Platform.ManageSms", "ManageSms",ManageSms, new[] {
			ActionType.Systemic,
			ActionType.Base,
			ActionType.Protected,
			ActionType.Tools,
			ActionType.Platform
		}, SecurityType.Normal,ThemesType.AdminThemes , "/admin/sms/", "sms.png");
		act.ActTitle = new AdvObjectPart("language.ManageSms");
		act.ActionCategory = ActionCategory.Environment;
		// Registering the settings page here means it exists before any request reaches
		// SettingSms.
		InitialSmsSetting();

	}
	public static ActionResult ManageSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{

		// The type string comes from the request relative to BaseUrl; each case returns, and any
		// unknown type gets the not-found message.
		switch (Code.GetActionType(User,RunOption,BaseDetail, BaseUrl))
		{
			case "show":
			case "search":
				// With a default ActType the request wants the whole page rather than a grid
				// fragment, so control jumps to the "" case, which wraps the same grid in a page
				// with a search form and toolbar.
				if (RunOption.ActType == default(ActType))
				{
					goto case "";
				}
				return ShowSearchSms(User, RunOption, BaseDetail);
			case "view":
				return ViewSms(User, RunOption, BaseDetail);

			case "insert":
				return EnterSms(User, RunOption, BaseDetail);
			case "save":
				return SaveSms(User, RunOption, BaseDetail);
			case "delete":
				return DeleteSms(User, RunOption, BaseDetail);

			case "setting":
				return SettingSms(User, RunOption, BaseDetail);
			case "clear":
				return ClearSms(User, RunOption, BaseDetail);
			default:
				return new ActionResult(User.Message(Messages.ErrorNotFindAction));
			// Builds the full list page: a search form posting to /admin/Sms/search/, whose two
			// textbox names match the BaseDetail keys ShowSearchSms filters on.
			case "":
					string strSearchForm = "";

				using (AdvObjectItem searchForm = new AdvObjectItem("Form", ComponentType.Form))
				{
					searchForm.Action = User.CreateUrl(RunOption,"/admin/Sms/search/");
					searchForm.Items = new AdvObjectItems();
					var item = searchForm.Items.Add("SmsPhone", ComponentType.TextBox);
					item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
					item.Width = 300M;
				item = searchForm.Items.Add("SmsText", ComponentType.TextBox);
				item.Title = new AdvObjectPart(User.Title(Titles.Text));
				item.Width = 300M;
				strSearchForm = ElementCompiler.Compile(User, RunOption, searchForm,RunOption.DrawOption,BaseDetail).ToString();
				}


				// Toolbar with a link back to the application list and a link to the insert form.
				using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
				{


					PageLink.Items = new AdvObjectItems();
					var link = PageLink.Items.Add("Back",  ComponentType.Button,HtmlButtonType.Ultra);
					link.Action = User.CreateUrl(RunOption,"/admin/application/");
					link.Title = new AdvObjectPart(User.Title( Titles.Back));
					link.Image = new AdvObjectImage("Back.png");


					link = PageLink.Items.Add("Back",  ComponentType.Button,HtmlButtonType.Ultra);
					link.Action = User.CreateUrl(RunOption,"/admin/Sms/insert/");
					link.Title = new AdvObjectPart(User.Title( Titles.Insert));
					link.Image = new AdvObjectImage("Insert.png");


			// The grid is built inside the using block so PageLink is still alive when ShowPage
			// renders it; "/admin/sms/setting/" is handed to ShowPage for the settings link.
			ActionResult result = ShowSearchSms(User, RunOption, BaseDetail);

					return UltraPage.ShowPage(User, RunOption,  "/admin/Sms/", User.Title(Titles.ManageSms),result, "Sms", "/admin/sms/setting/", strSearchForm, PageLink, BaseDetail);
				}
		}
	}

	/// <summary>
	/// Builds a WHERE clause from the optional filters, queries one page of rows and renders them
	/// as a grid, or an error note when the page has no rows.
	/// </summary>
	static ActionResult ShowSearchSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		string strOrderBy = (BaseDetail["OrderBy"] == null ? "SendSmsId desc": BaseDetail["OrderBy"].ToString());
		// Only word characters, whitespace, commas, dots and square brackets are kept; for example
		// "SmsPhone asc, SaveDate desc" passes, while any value containing a quote or semicolon
		// falls back to newest id first.
		if (!Regex.IsMatch(strOrderBy, @"^[\w\s,\.\[\]]+$"))
		{
			strOrderBy = "SendSmsId desc";
		}
		// Every filter is appended right after the closing parenthesis, so "where
		// (Deleted=0)and(...)" stays valid SQL without extra spaces.
		StringBuilder strWhere = new StringBuilder("where (Deleted=0)");
		// Collects the active filters as query-string pairs; they are appended to the grid's form
		// action so that paging requests keep the same filters.
		ActionResult queryString = new ActionResult( ResultType.Success);
		if (!BaseDetail.IsNullOrEmpty("SmsPhone" ))
		{
			strWhere.Append("and(SmsPhone like N'%" + BaseDetail["SmsPhone"].ToString().Replace("'", "''") + "%')");
			queryString.Append("&SmsPhone=" + BaseDetail["SmsPhone"].ToString());
		}
		if (!BaseDetail.IsNullOrEmpty("SmsText" ))
		{
			// Text is escaped for LIKE: quotes are doubled, then "[" becomes "[[]" before "%" and
			// "_" are bracketed, so the added brackets aren't escaped twice; "50%_off" becomes
			// "50[%][_]off" and matches literally.
			strWhere.Append("and(SmsText like N'%" + BaseDetail["SmsText"].ToString().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
			queryString.Append("&SmsText=" + BaseDetail["SmsText"].ToString());
		}

		using(SqlOption SqlOption = new SqlOption() )
		using (AdvObjectItem grid = new AdvObjectItem("Grid",ComponentType.Grid))
		using (SqlPaging Paging = new SqlPaging( Code.GetPageIndex(BaseDetail), Application.MaxRowCount)){
		using (AdvData data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, Paging, "Select SendSmsId,SmsPhone,SmsText,SaveDate,SendDate,ReceiveDate,Sended From SendSmses " + strWhere + " order by " + strOrderBy))
		{
			if (!data.Empty())
			{
				using(AdvObjectItems columns =new AdvObjectItems())
				{
					AdvObjectItem item = columns.Add("Row", ComponentType.Label);
					item.Title = new AdvObjectPart(User.Title(Titles.Row));
					item.Value = new ActionResult("[inc(_Index)]");
					 item.Width = 35M;

					item = columns.Add("SmsPhone", ComponentType.Label);
					item.Title = new AdvObjectPart(User.Title(Titles.Mobile));

					item = columns.Add("SmsText", ComponentType.Label);
					item.Title = new AdvObjectPart(User.Title(Titles.Sms));

					item = columns.Add("SaveDate", ComponentType.DatePicker);
					item.Title = new AdvObjectPart(User.Title(Titles.SaveDate));
					item.FieldType = FieldType.DateTime;

					item = columns.Add("SendDate", ComponentType.DatePicker);
					item.Title = new AdvObjectPart(User.Title(Titles.SendDate));
					item.FieldType = FieldType.DateTime;

					item = columns.Add("ReceiveDate", ComponentType.DatePicker);
					item.Title = new AdvObjectPart(User.Title(Titles.ReceiveDate));
					item.FieldType = FieldType.DateTime;

					item = columns.Add("Sended", ComponentType.CheckBox);
					item.Title = new AdvObjectPart(User.Title(Titles.Sended));
					 item.Width = 35M;
					item = columns.Add("View", ComponentType.Button, HtmlButtonType.Ultra);
					 item.Width = 35M;
					// "[SendSmsId]" names the SendSmsId column selected by the query, so each
					// row's button points at its own message.
					item.Action = User.CreateUrl(RunOption,"/admin/sms/view/?SendSmsId=[SendSmsId]");
					item.Title = new AdvObjectPart(User.Title(Titles.View));
					item.Image = new AdvObjectImage("view.png");
					item.AddAttribute(ItemAttribute.Ultra_Type ,Ultra_Type.Dialog.ToString());
					item.AddAttribute(ItemAttribute.Ultra_Width ,0.6);
					item.AddAttribute(ItemAttribute.Ultra_Height ,0.6);

					item = columns.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
					 item.Width = 35M;
					item.Action = User.CreateUrl(RunOption,"/admin/sms/delete/?SendSmsId=[SendSmsId]");
					item.Title = new AdvObjectPart(User.Title(Titles.Delete));
					item.Image = new AdvObjectImage("Delete.png");
					item.AddAttribute(ItemAttribute.Ultra_Type ,Ultra_Type.Dialog.ToString());
					item.AddAttribute(ItemAttribute.Ultra_Width ,0.6);
					item.AddAttribute(ItemAttribute.Ultra_Height ,0.6);


					grid.AddAttribute(ItemAttribute.IsShowFooter ,true);
					grid.AddEvent(ItemEvent.FormAction,"/admin/Sms/" + queryString );
					grid.AddAttribute(ItemAttribute.PagingCount ,Application.MaxRowCount);
					// For pages after the first, the row offset is passed on; with MaxRowCount 20
					// and page 3 the grid starts at row 40, while page 1 gets no offset.
					int pageIndex = Code.GetPageIndex(BaseDetail);
					if (pageIndex > 1)
					{
						grid.AddAttribute(ItemAttribute._RowStart ,Application.MaxRowCount * (pageIndex - 1));
					}
					grid.Items = columns;
					grid.Data = data;
					return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);
				}
			}
			return UltraPage.ShowNote(User, RunOption, ResultType.Error, "Sms", User.Message(Messages.ErrorEmptyData), "", "", "");
		}}
	}

	/// <summary>
	/// Shows the insert form after checking insert rights; fields are pre-filled from BaseDetail
	/// when those keys are present.
	/// </summary>
	static ActionResult EnterSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		if (!RunOption.Access.CanInsert)
		{
			return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/Insert/", BaseDetail);
		}

		using (AdvObjectItem Form = new AdvObjectItem("Page", ComponentType.Division))
		{
			Form.Items = new AdvObjectItems();
			AdvObjectItem Contract = Form.Items.Add("Form", ComponentType.Form);
			Contract.Items = new AdvObjectItems();

			Contract.Action = User.CreateUrl(RunOption, "/admin/sms/");
			var item = Contract.Items.Add("SmsPhone", ComponentType.TextBox);
			item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
			if (BaseDetail["SmsPhone"] != null)
			{
				item.Value = new ActionResult(BaseDetail["SmsPhone"].ToString());
			}

			item = Contract.Items.Add("SmsText", ComponentType.TextArea);
			item.Title = new AdvObjectPart(User.Title(Titles.Text));
			if (BaseDetail["SmsText"] != null)
			{
				item.Value = new ActionResult(BaseDetail["SmsText"].ToString());
			}

			// The Save button runs as an Ultra "Run" request and its reply, the "OK:"/"ERROR:"
			// text from SaveSms, is written into the divMessage division added just after it.
			item = Contract.Items.Add("Save", ComponentType.Button,HtmlButtonType.Form);
			item.Action = new ActionResult("/save/" );
			item.Title = new AdvObjectPart(User.Title(Titles.Save ));
			item.Class.Append("sp-btn-save");
			item.AddAttribute(ItemAttribute.Ultra_Type ,Ultra_Type.Run);
			item.AddAttribute(ItemAttribute.Ultra_Target ,"divMessage");
			Contract.Items.Add("divMessage",ComponentType.Division);


				using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
				{


					PageLink.Items = new AdvObjectItems();
					var link = PageLink.Items.Add("Back",  ComponentType.Button,HtmlButtonType.Ultra);
					link.Action = User.CreateUrl(RunOption,"/admin/sms/");
					link.Title = new AdvObjectPart(User.Title( Titles.Back));
					link.Image = new AdvObjectImage("Back.png");



				return UltraPage.ShowPage(User, RunOption,  "/admin/sms/insert/", User.Title(Titles.Insert),
						ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, BaseDetail)
					, "", "Sms", "", PageLink, BaseDetail);
				}
		}
	}

	/// <summary>
	/// Inserts a row into SendSmses and, if that succeeds, sends the message; both SmsPhone and
	/// SmsText must be present in BaseDetail, since ToString is called on them directly.
	/// </summary>
	static ActionResult SaveSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		if (!RunOption.Access.CanInsert)
		{
			return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/Insert/", BaseDetail);
		}

		SqlResult result = new SqlResult();
		using (DetailList saveItem = new DetailList())
		{
			saveItem.Add("SmsPhone", BaseDetail["SmsPhone"].ToString());
			saveItem.Add("SmsText", BaseDetail["SmsText"].ToString());
			// SendDate is passed as the SQL expression getdate() with FieldType.binary, not as a
			// literal date string.
			saveItem.Add("SendDate", "getdate()", FieldType.binary);

			// The row records the id of the user who sent it and starts with Deleted = false, so
			// it shows in the list.
			saveItem.Add("UserId", User.UserId.ToString(), FieldType.Integer);

			saveItem.Add("Deleted", "false", FieldType.Boolean);


		using( SqlOption option=new SqlOption())
				 result = User.Business(RunOption).Query().ProInsert(User, RunOption, option, "SendSmses", saveItem, "SendSmsId");
		}
		if (result.ResultType == ResultType.Success)
		{
			// The new row's id is added to BaseDetail, so AdvSms.SendSms gets the id along with
			// the phone and text.
			BaseDetail.Add("SendSmsId", result.ResultId.ToString());
			AdvSms sms = new AdvSms();
			result = sms.SendSms(User, RunOption, BaseDetail);
			if (result.ResultType == ResultType.Success)
			{
				// The reply is a short status string rather than a page: "OK:SendData" on success,
				// "ERROR:" plus the send message on a failed send, and a fixed error when the
				// insert fails.
				return new ActionResult("OK:SendData");
			}
			else
			{
				return new ActionResult("ERROR:" + result.ResultMessage);
			}
		}
		return new ActionResult("ERROR:in SendData");
	}

	/// <summary>
	/// Shows the phone and text of one message; a missing or non-numeric SendSmsId parses to 0, and
	/// that value is used in the query.
	/// </summary>
	static ActionResult ViewSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		string Id = BaseDetail["SendSmsId"].ToString();
		long smsId;
		long.TryParse(Id, out smsId);
		using(SqlOption option=new SqlOption())
		using (DetailList dic = User.Business(RunOption).Query().ExecSQL(User, RunOption, option, "Select top 1 * from SendSmses where (SendSmsId=" + smsId + ")and(deleted=0)").ToRowDetail())
		{
			using (AdvObjectItem group = new AdvObjectItem("Page", ComponentType.Page))
			{
				group.Items = new AdvObjectItems();

				var item = group.Items.Add( "SmsPhone",  ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
				// Labels are only given values when the row has the column, so a missing or
				// deleted row renders empty labels.
				if (dic["SmsPhone"] != null)
				{
				item.Value = new ActionResult(dic["SmsPhone"].ToString());
				}

				item = group.Items.Add( "SmsText",  ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.Text));
				if (dic["SmsText"] != null)
				{
				item.Value = new ActionResult(dic["SmsText"].ToString());
				}

				return ElementCompiler.Compile(User, RunOption, group, RunOption.DrawOption, null, BaseDetail);
			}
		}
	}


	/// <summary>
	/// Two-step delete: a request without Confirm shows the row and a Delete button whose URL adds
	/// Confirm=True; the second request marks the row deleted.
	/// </summary>
	static ActionResult DeleteSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		if (!RunOption.Access.CanDelete)
		{
			return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
		}
		using(SqlOption option=new SqlOption())
		{
		if (BaseDetail["Confirm"] != null)
		{
			// Only the exact string "True" deletes; any other Confirm value returns the
			// user-cancel message.
			if (BaseDetail["Confirm"].ToString() == "True")
			{
				long deleteId;
				long.TryParse(BaseDetail["SendSmsId"].ToString(), out deleteId);
				User.Business(RunOption).Query().RunSQL(User, RunOption, option, "Update SendSmses Set Deleted = 1 where SendSmsId=" + deleteId);
				// After the soft delete, the returned script reloads the list into divMain and
				// closes the dialog that hosted this page.
				return new ActionResult(User.Message(Messages.SuccessSave) + "<script type='text/javascript'>ShowPage('/admin/Sms/','divMain');CloseDialog();</script>");
			}
			return new ActionResult(User.Message(Messages.UserCancel));
		}

			string Id = BaseDetail["SendSmsId"].ToString();
			long smsId;
			long.TryParse(Id, out smsId);
		// This preview query has no Deleted filter, so an already removed row still shows here.
		using (DetailList dic = User.Business(RunOption).Query().ExecSQL(User, RunOption, option, "Select top 1 * from SendSmses where SendSmsId=" + smsId).ToRowDetail())
		{
			using (AdvObjectItem group = new AdvObjectItem("Page",  ComponentType.Division))
			{
				group.Items = new AdvObjectItems();
				var item = group.Items.Add("SmsPhone", ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
				if (dic["SmsPhone"] != null)
				{
				item.Value = new ActionResult(dic["SmsPhone"].ToString());
				}

				item = group.Items.Add("SmsText", ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.Text));
				if (dic["SmsText"] != null)
				{
				item.Value = new ActionResult(dic["SmsText"].ToString());
				}

				item = group.Items.Add("Delete",  ComponentType.Button,HtmlButtonType.Ultra);
				item.Title = new AdvObjectPart(User.Title(Titles.Delete));
				item.Class.Append("sp-btn-delete");
				// The button runs in place and its reply goes into the divDeleteSms division added
				// below.
				item.Action = User.CreateUrl(RunOption,"/admin/sms/delete/?Confirm=True&SendSmsId=[SendSmsId]");
				item.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
				item.AddAttribute(ItemAttribute.Ultra_Target,"divDeleteSms");

				group.Items.Add("divDeleteSms", ComponentType.Division);


				return ElementCompiler.Compile(User, RunOption, group, RunOption.DrawOption, null, BaseDetail);
			}
		}
		}
	}

		/// <summary>
		/// Shows the "Sms" settings page registered by InitialSmsSetting, wrapped in a page with a
		/// Back link to the list.
		/// </summary>
		static ActionResult SettingSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
		{
			ActionResult setting = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Sms");

				using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
				{
					PageLink.Items = new AdvObjectItems();
					var link = PageLink.Items.Add("Back",  ComponentType.Button,HtmlButtonType.Ultra);
					link.Action = User.CreateUrl(RunOption,"/admin/Sms/");
					link.Title = new AdvObjectPart(User.Title( Titles.Back));
					link.Image = new AdvObjectImage("Back.png");

				return UltraPage.ShowPage(User, RunOption,  "/admin/Sms/Setting/", User.Title(Titles.Setting), setting, "", "Sms", "", PageLink, BaseDetail);
			}
		}


		/// <summary>
		/// Same confirm pattern as DeleteSms, but it soft-deletes many rows by age; without Confirm
		/// it shows the row count and three links.
		/// </summary>
		static ActionResult ClearSms(AdvUser User, RunOption RunOption, DetailList BaseDetail)
		{
			if (!RunOption.Access.CanDelete)
			{
				return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/clear/", BaseDetail);
			}
			if (BaseDetail["Confirm"] != null)
			{
				if (BaseDetail["Confirm"].ToString() == "True")
				{
					string strWhere = "";
					// Week keeps the last 7 days and Month the last 30 by SendDate; any other
					// ClearType, such as the "All" link, leaves strWhere empty and marks every row
					// deleted. ClearType must be present when Confirm is "True".
					if (BaseDetail["ClearType"].ToString() == "Week")
					{
						strWhere = "where (SendDate < DATEADD(day,-7,getdate()))";
					}
					else if (BaseDetail["ClearType"].ToString() == "Month")
					{
						strWhere = "where (SendDate < DATEADD(day,-30,getdate()))";
					}

				using(SqlOption option=new SqlOption())
					if (User.Business(RunOption).Query().RunSQL(User, RunOption,option, "Update SendSmses set Deleted = 1 " + strWhere).ResultId > 0L)
					{
						return new ActionResult(User.Message(Messages.SuccessSave));
					}

				}
				return new ActionResult(User.Message(Messages.UserCancel));
			}

			using(SqlOption option=new SqlOption())
			using (AdvObjectItem Page = new AdvObjectItem("Page",  ComponentType.Division))
			{
				Page.Items = new AdvObjectItems();
				var item = Page.Items.Add("LogCount", ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
			// The count has no Deleted filter, so it includes rows already soft-deleted.
			item.Value = new ActionResult(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption,option,"Select Count(*) as ACount from SendSmses", "ACount").Result.ToString());

				item = Page.Items.Add("Week",  ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.DeleteWeek));
				// Each link calls this action again with Confirm=True, so one click clears at once
				// with no second prompt.
				item.Action = User.CreateUrl(RunOption,"/admin/sms/clear/?cleartype=Week&Confirm=True");

				item = Page.Items.Add("Month",  ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.DeleteMonth));
				item.Action = User.CreateUrl(RunOption,"/admin/sms/clear/?cleartype=Month&Confirm=True");

				item = Page.Items.Add("All",  ComponentType.Label);
				item.Title = new AdvObjectPart(User.Title(Titles.All));
				item.Action = User.CreateUrl(RunOption,"/admin/sms/clear/?cleartype=All&Confirm=True");


				return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
			}
		}



	/// <summary>
	/// Registers the application-level "Sms" settings page with four keys (active flag, sender,
	/// username, password), which SettingSms displays.
	/// </summary>
	public static void InitialSmsSetting()
	{
		SettingPage settingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Sms", "Sms", "SmsSetting");
		 settingPage.Add("AppSmsActive", Titles.SmsActive, ComponentType.CheckBox);
		 settingPage.Add("AppSmsSender", Titles.SmsSender, ComponentType.TextBox);
		 settingPage.Add("AppSmsUsername", Titles.SmsUsername, ComponentType.TextBox);
		 settingPage.Add("AppSmsPassword", Titles.SmsPassword, ComponentType.TextBox);
	}

	/// <summary>
	/// Used both when resolving the action type and when building access-denied pages.
	/// </summary>
	static string BaseUrl = "/admin/sms/";
}
