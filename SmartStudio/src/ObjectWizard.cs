/*
 * Runs the admin object wizard as one registered action. The URL segment after the base address
 * picks a handler. Some handlers render wizard pages, some return JSON or HTML fragments listing a
 * program's tables, fields, actions and option names, and others write objects, object items,
 * menus and options to the database. _ObjectWizard is the entry point: it settles a ProgramId and
 * dispatches through Code.GetActionType, and WizardDatabase and WizardObject dispatch a second
 * time on deeper segments. The database branch flags which generated objects already exist for
 * each table and creates the chosen ones through SaveObjectWizard and SaveObject. The object
 * branch fills an existing object with items or a page template built from its query's columns,
 * and apart from BaseUrl all state travels in the Parameters bag or the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SmartPlatform;

public static class ObjectWizard
{
	/// <summary>
	/// Registers the wizard under the action name "studio.ObjectWizard" with its flags, security
	/// level, admin theme, base URL and icon, and binds _ObjectWizard as the handler. BaseUrl is a
	/// static field initializer, so it already holds its value when this method reads it.
	/// </summary>
	public static void Initial()
	{
		Application.Add("studio.ObjectWizard", "ObjectWizard", _ObjectWizard, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "wizard.png");
	}
	/// <summary>
	/// Root address of every wizard route; _ObjectWizard passes it to Code.GetActionType, which
	/// picks the segment that follows it.
	/// </summary>
	private static string BaseUrl = "/admin/object/wizard/";

	/// <summary>
	/// Entry point for every wizard request: it settles which program is worked on and then hands
	/// the request to the handler named by the next URL segment.
	/// </summary>
	public static ActionResult _ObjectWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Defaults to the current user's program and is overridden by an explicit ProgramId
		// parameter. int.TryParse writes 0 when parsing fails, so a non-numeric ProgramId becomes
		// 0; TablesToJson, for one, then answers "{}".
		int ProgramId = User.Program(RunOption).ProgramId;
		// Writing the default back into BaseDetail lets later handlers and templates read a
		// ProgramId even when the request carried none.
		if (BaseDetail["ProgramId"] != null)
			int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
		else
			BaseDetail.Add("ProgramId", ProgramId.ToString());
		ActionResult mResult;
		// Each case returns the handler's result as is. "option", "fieldname", "field" and
		// "fields" also get the resolved ProgramId, while the other handlers read the program
		// themselves.
		switch (Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), BaseUrl))
		{
			case "database":
				mResult = WizardDatabase(User, RunOption, BaseDetail);
				break;
			case "object":
				mResult = WizardObject(User, RunOption, BaseDetail);
				break;
			case "detail":
				mResult = ObjectWizardItem.WizardDetail(User, RunOption, BaseDetail);
				break;
			case "option":
				mResult = WizardOption(User, RunOption, BaseDetail, ProgramId);
				break;
			case "fieldname":
				mResult = FieldName(User, RunOption, BaseDetail, ProgramId);
				break;
			case "table":
				mResult = TablesToJson(User, RunOption, BaseDetail);
				break;
			case "tables":
				mResult = TablesToHtml(User, RunOption, BaseDetail);
				break;
			case "field":
				mResult = FieldsToJson(User, RunOption, BaseDetail, ProgramId);
				break;
			case "fields":
				mResult = FieldsToHtml(User, RunOption, BaseDetail, ProgramId);
				break;
			case "actions":
				mResult = ShowActions(User, RunOption, BaseDetail);
				break;
			default:
				// With no known segment, this builds the wizard's start page: three select buttons
				// leading to the database, object and detail routes, plus a Back link to the
				// object list.
				using (AdvObjectItem mObjectItem = new AdvObjectItem("Buttons", ComponentType.Buttons))
				{
					mObjectItem.Items = new AdvObjectItems();
					AdvObjectItem nObjectItem = mObjectItem.Items.Add("Database", SystemElementType.Select);
					nObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/database/");
					nObjectItem.Title = new AdvObjectPart(User.Language.GetString("Database"));

					nObjectItem = mObjectItem.Items.Add("Object", SystemElementType.Select);
					nObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
					nObjectItem.Title = new AdvObjectPart(User.Language.GetString("Object"));

					nObjectItem = mObjectItem.Items.Add("", SystemElementType.Select);
					nObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/");
					nObjectItem.Title = new AdvObjectPart(User.Language.GetString("Detail"));

					// The page is rendered inside this block because ShowPage needs both the
					// compiled buttons and the PageLinks item before either is disposed.
					using (AdvObjectItem mPageLinks = new AdvObjectItem("PageLinks", ComponentType.Item))
					{
						mPageLinks.Items = new AdvObjectItems();

						nObjectItem = mPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
						nObjectItem.Action = User.CreateUrl(RunOption, "/admin/object/");
						nObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
						nObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
						mResult = UltraPage.ShowPage(User, RunOption, "/admin/objlog/wizard/"
							, User.Language.GetString("Wizard")
							, ElementCompiler.Compile(User, RunOption, mObjectItem, RunOption.DrawOption, BaseDetail.GetList())
							, ""
							, "Wizard", ""
							, mPageLinks, BaseDetail);
					}
				}
				break;
		}

		return mResult;
	}

	/// <summary>
	/// Reports, as the string "true" or "false", whether an undeleted object named
	/// BaseName+ObjectName, or BaseName+ObjectName2 when given, exists in the current program. For
	/// example, with BaseName "Manage", ObjectName "Users" and ObjectName2 "User", it matches
	/// either ManageUsers or ManageUser.
	/// </summary>
	private static string ChkObject(AdvUser User, RunOption RunOption, string BaseName, string ObjectName, string ObjectName2)
	{
		// Single quotes in the combined name are doubled before it goes into the SQL literal, so a
		// name like O'Brien stays inside the quotes.
		string Condition = "(ObjectName='" + (BaseName + ObjectName).Replace("'", "''") + "')";
		if (!string.IsNullOrEmpty(ObjectName2))
			Condition += "or(ObjectName='" + (BaseName + ObjectName2).Replace("'", "''") + "')";

		using (SqlOption mSqlOption = new SqlOption())
		{
			string mExistCount = Application.Query.ExecSQLScaler(User, RunOption, mSqlOption
				, "Select Count(*) as ACount from Objects " +
				" where (Deleted = 0)and(" + Condition + ")" + "and(ProgramId=" + ((ProgramInfo)User.Program(RunOption)).ProgramId.ToString() + ")", "ACount").Result.ToString();
			// An empty scalar is treated like a zero count, so a query that returns no row also
			// yields "false".
			if (mExistCount == "0" || string.IsNullOrEmpty(mExistCount))
				return "false";
			else
				return "true";

		}
	}

	/// <summary>
	/// Handles the "object" branch for one existing object. CheckAbility supplies the ObjectId, or
	/// a ready result that is returned at once when the check fails; after that the next URL
	/// segment picks show, back, cancel or field.
	/// </summary>
	private static ActionResult WizardObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		int ObjectId;
		ActionResult mResult;
		if (!ObjectHandler.CheckAbility(User, RunOption, BaseDetail, out ObjectId, out mResult))
			return mResult;
		switch (Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), "/admin/object/wizard/object/"))
		{
			case "show":
				return BaseStudio.ShowWizard(User, RunOption, BaseDetail.GetList());
			case "back":
				return BackWizard(User, RunOption, BaseDetail, ObjectId);
			case "cancel":
				return CancelWizard(User, RunOption, BaseDetail, ObjectId);
			case "field":
				return FieldWizard(User, RunOption, BaseDetail, ObjectId);
			default:
				using (SqlOption mSqlOption = new SqlOption())
				{
					// The object's stored URL goes into BaseDetail untouched as ObjectUrl. A
					// trimmed parent form is then derived for the template as ParentUrl.
					string ObjecUrl = Application.Query.ExecSQLScaler(User, RunOption, mSqlOption
						, "Select top 1 * from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"
						, "ObjectUrl").Result.ToString();
					BaseDetail.Add("ObjectUrl", ObjecUrl);
					// Removing the trailing slash first makes LastIndexOf find the parent's
					// separator. For example, "/app/Users/Detail/" becomes "/app/Users/Detail",
					// and cutting after the last slash gives "/app/Users/"; a URL without any
					// slash is kept whole.
					if (ObjecUrl.EndsWith("/"))
						ObjecUrl = ObjecUrl.Substring(0, ObjecUrl.Length - 1);
					if (ObjecUrl.Contains("/"))
						ObjecUrl = ObjecUrl.Substring(0, ObjecUrl.LastIndexOf("/") + 1);
					BaseDetail.Add("ParentUrl", ObjecUrl);

					using (AdvObjectItem mObjectItem = new AdvObjectItem("Page", ComponentType.Info))
					{
						mObjectItem.Items = new AdvObjectItems();
						// The page comes from the plugin's Object.htm template, loaded with
						// program-file caching; ShortCodes.Compile then fills its placeholders
						// from BaseDetail, including the two URLs added above.
						ActionResult mPage = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/ObjectWizard/Object.htm", ActionCache.ProgramFile, out ActionMessage mMessage);
						mResult = ShortCodes.Compile(User, RunOption, mPage, null, BaseDetail.GetList(), 0, false);
					}
				}
				return mResult;
		}
	}

	/// <summary>
	/// Generates content for an object from the columns of its query, and the object's type name
	/// decides how. Form and serviceenter get one saved input item per column, list and servicelist
	/// get one column item per field, and page and servicebase get a template written into
	/// Objects.ObjectValue. Every path returns the localized Save title, even when no row or no
	/// columns were found.
	/// </summary>
	private static ActionResult FieldWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
	{
		using (SqlOption mSqlOption = new SqlOption())
		{
			using (JsonList mObjects = Application.Query.ExecSQL(User, RunOption, mSqlOption
				, "Select top 1 * from ObjectsInfo where (ObjectId=" + ObjectId.ToString() + ")and(deleted=0)").ToDetailByRead())
			{
				if (mObjects.Count > 0)
				{
					string ObjectTypeName = "";
					// A missing or empty type name leaves ObjectTypeName empty, which matches no
					// case below, so nothing is generated.
					if (mObjects["ObjectTypeName"] != null && mObjects["ObjectTypeName"].ToString() != "")
						ObjectTypeName = mObjects["ObjectTypeName"].ToString();
					string TableName = mObjects["ObjectQuery"].ToString();
					// A bare table name becomes "Select top 1 * from <name>" so the Fields call
					// can read column metadata; a query that already contains "select " is used
					// unchanged.
					if (TableName.ToLower().IndexOf("select ") == -1)
						TableName = "Select top 1 * from " + TableName;

					switch (ObjectTypeName.ToLower())
					{
						case "form":
						case "serviceenter":
							using (BaseModelItems mBaseFields = (User.Program(RunOption)).Query(User, RunOption).Fields(User, RunOption
								, mSqlOption, "", TableName))

								if (mBaseFields != null)
								{
									foreach (BaseModelItem mBaseModelItem in mBaseFields)
									{
										// This comparison is case-sensitive, so only a column
										// named exactly "Deleted" is skipped here, while the list
										// branch skips any casing.
										if (mBaseModelItem.ItemName != "Deleted")
										{
											FieldType mFieldType = FieldType.Text;
											ComponentType mElementType = ComponentType.Text;
											// Number, Time and Boolean columns get matching
											// editors (Boolean becomes a CheckBox). Date changes
											// only the field type and keeps the Text editor, and
											// any other type stays Text/Text.
											switch (mBaseModelItem.FieldType)
											{
												case FieldType.Number:
													mFieldType = FieldType.Number;
													mElementType = ComponentType.Number;
													break;
												case FieldType.Date:
													mFieldType = FieldType.Date;
													break;
												case FieldType.Time:
													mFieldType = FieldType.Time;
													mElementType = ComponentType.Time;
													break;
												case FieldType.Boolean:
													mFieldType = FieldType.Boolean;
													mElementType = ComponentType.CheckBox;
													break;
											}
											using (AdvObjectItem mObjectItem = new AdvObjectItem(mBaseModelItem.ItemName, mElementType))
											{
												mObjectItem.ObjectId = ObjectId;
												mObjectItem.Title = new AdvObjectPart(GetFieldTitle(User, RunOption, TableName, mBaseModelItem.ItemName));
												mObjectItem.ItemName = mBaseModelItem.ItemName;
												mObjectItem.FieldType = mFieldType;
												mObjectItem.ItemMaxLength = 0;
												// Form items are created as required with no length
												// limit and zero size; each is saved as a row in
												// ObjectDetails keyed by ObjectDetailId and linked
												// through ObjectId.
												mObjectItem.ItemIsRequired = true;
												mObjectItem.ItemWidth = 0;
												mObjectItem.ItemHeight = 0;
												mObjectItem.ItemConfirm = ConfirmType.Basic;
												mObjectItem.ItemMatter = 1;
												mObjectItem.ItemDefault = "";
												mObjectItem.Value = new ActionResult(ResultType.Ok);
												mObjectItem.Note = new AdvObjectPart();
												ObjectItemHandler.SaveObjectItem(User, RunOption, mObjectItem
													, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
											}
										}
									}
								}
							break;
						case "list":
						case "servicelist":
							using (BaseModelItems mBaseFields = (User.Program(RunOption)).Query(User, RunOption).Fields(User, RunOption
								, mSqlOption, "", TableName))
								if (mBaseFields != null)
								{
									int vTabIndex = 6;
									if (mBaseFields.Count < 6)
										vTabIndex = mBaseFields.Count;
									foreach (BaseModelItem mBaseModelItem in mBaseFields)
									{
										if (mBaseModelItem.ItemName.ToLower() != "deleted")
										{
											FieldType mFieldType = FieldType.Text;
											ComponentType mElementType = ComponentType.Text;
											switch (mBaseModelItem.FieldType)
											{
												case FieldType.Number:
													mFieldType = FieldType.Number;
													mElementType = ComponentType.Number;
													break;
												case FieldType.Date:
													mFieldType = FieldType.Date;
													break;
												case FieldType.Time:
													mFieldType = FieldType.Time;
													mElementType = ComponentType.Time;
													break;
												case FieldType.Boolean:
													mFieldType = FieldType.Boolean;
													mElementType = ComponentType.CheckBox;
													break;
											}
											// List columns are always built as Text items. The
											// mapped editor type is stored separately in ElementId
											// as its enum number, and the field name goes into
											// FieldName instead of ItemName.
											using (AdvObjectItem mObjectItem = new AdvObjectItem(mBaseModelItem.ItemName, ComponentType.Text))
											{
												mObjectItem.ObjectId = ObjectId;
												mObjectItem.Title = new AdvObjectPart(GetFieldTitle(User, RunOption, TableName, mBaseModelItem.ItemName));
												mObjectItem.ElementId = (int)mElementType;
												mObjectItem.FieldName = mBaseModelItem.ItemName;
												mObjectItem.FieldType = mFieldType;
												mObjectItem.ItemIsRequired = false;
												mObjectItem.ItemWidth = 0;
												mObjectItem.ItemHeight = 0;
												mObjectItem.ItemConfirm = ConfirmType.Basic;
												mObjectItem.ItemMatter = 1;
												mObjectItem.ItemDefault = "";
												mObjectItem.ItemIsHidden = false;
												mObjectItem.Value = new ActionResult(ResultType.Ok);
												ObjectItemHandler.SaveObjectItem(User, RunOption, mObjectItem
													, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
											}
										}
									}

									// Only the plain "list" type gets trailing Edit and Delete
									// buttons, with tab indexes 6 and 7; servicelist gets the
									// columns alone.
									if (ObjectTypeName.ToLower() == "list")
									{
										using (AdvObjectItem mObjectItem = new AdvObjectItem("Edit", ComponentType.Button, HtmlButtonType.Button))
										{
											mObjectItem.ObjectId = ObjectId;
											mObjectItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
											mObjectItem.FieldName = "Edit";
											mObjectItem.FieldType = FieldType.Text;
											mObjectItem.ItemIsHidden = false;
											mObjectItem.ItemTabIndex = 6;
											ObjectItemHandler.SaveObjectItem(User, RunOption, mObjectItem
												, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
										}
										using (AdvObjectItem mObjectItem = new AdvObjectItem("Delete", ComponentType.Button, HtmlButtonType.Button))
										{
											mObjectItem.ObjectId = ObjectId;
											mObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
											mObjectItem.FieldName = "Delete";
											mObjectItem.FieldType = FieldType.Text;
											mObjectItem.ItemIsHidden = false;
											mObjectItem.ItemTabIndex = 7;
											ObjectItemHandler.SaveObjectItem(User, RunOption, mObjectItem
												, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
										}
									}
								}
							break;
						case "page":
							// Builds an HTML form template with one title/editor row per column
							// inside SECTION/ROW/COL/DATA shortcodes. Each editor cell holds the
							// bracketed column name, for example [Name].
							StringBuilder mSB = new StringBuilder("<div class='object'>\n");
							using (BaseModelItems mBaseFields = (User.Program(RunOption)).Query(User, RunOption).Fields(User, RunOption
								, mSqlOption, "", TableName))
							{
								if (mBaseFields != null)
								{
									mSB.Append("[SECTION]\n[ROW][COL][DATA]\n");
									foreach (BaseModelItem mBaseModelItem in mBaseFields)
										if (mBaseModelItem.ItemName.ToLower() != "deleted")
										{
											string vTitle = GetFieldTitle(User, RunOption, TableName, mBaseModelItem.ItemName);
											// The fallback title from GetFieldTitle looks like
											// "language.Name"; bracketing it turns it into a
											// placeholder the same way the editor cells are
											// written.
											if (vTitle.Contains("language."))
												vTitle = "[" + vTitle + "]";
											mSB.Append("<div class=\"sp-form-row\">\n");
											mSB.Append("<div class=\"sp-form-title\">" + vTitle + "</div>\n");
											mSB.Append("<div class=\"sp-form-editor\">[" + mBaseModelItem.ItemName + "]</div>\n");
											mSB.Append("</div>\n");
										}
									mSB.Append("[/DATA][/COL][/ROW]\n[/SECTION]\n");
									mSB.Append("</div>\n");
									using (JsonList mUpdateDetail = new JsonArray())
									{
										mUpdateDetail.Add("ObjectId", ObjectId.ToString(), FieldType.Integer);
										mUpdateDetail.Add("ObjectValue", mSB.ToString());
										// Writes the generated template into the object's
										// ObjectValue through an update keyed by ObjectId.
										SqlResult mResult = Application.Query.ProUpdate(User, RunOption, mSqlOption, "Objects"
											, mUpdateDetail, "ObjectId");
									}
								}
							}
							break;
						case "servicebase":
							// Same idea as the page case, but the template is JSON-shaped: each
							// non-Deleted column becomes a "Name":[Name] entry inside SECTION/DATA
							// shortcodes.
							StringBuilder mSB2 = new StringBuilder("{\n");
							using (BaseModelItems mBaseFields = (User.Program(RunOption)).Query(User, RunOption).Fields(User, RunOption
								, mSqlOption, "", TableName))
							{
								if (mBaseFields != null)
								{
									mSB2.Append("[SECTION]\n[DATA]\n{");
									foreach (BaseModelItem mBaseModelItem in mBaseFields)
										if (mBaseModelItem.ItemName != "Deleted")
										{
											mSB2.Append("\"" + mBaseModelItem.ItemName + "\":[" + mBaseModelItem.ItemName + "]\n");
										}
									mSB2.Append("[/DATA]\n[/SECTION]\n");
									mSB2.Append("}\n");
									using (JsonList mUpdateDetail = new JsonArray())
									{
										mUpdateDetail.Add("ObjectId", ObjectId, FieldType.Integer);
										mUpdateDetail.Add("ObjectValue", mSB2.ToString());
										SqlResult mResult = Application.Query.ProUpdate(User, RunOption, mSqlOption, "Objects"
											, mUpdateDetail, "ObjectId");
									}
								}
							}
							break;
					}
				}
			}
		}

		return new ActionResult(User.Title(Titles.Save));
	}

	/// <summary>
	/// Resolves a display title for one column. It extracts the table name from the query, finds
	/// the table's TableId in the current program, then reads FieldTitle from ProgramModelItems.
	/// When any step finds nothing or throws, it returns "language." + FieldName.
	/// </summary>
	private static string GetFieldTitle(AdvUser User, RunOption RunOption, string TableName, string FieldName)
	{
		try
		{
			// The name is lowercased before extraction, so the Tables lookup always receives a
			// lowercase name.
			TableName = TableName.ToLower();
			if (TableName.StartsWith("select ") && TableName.IndexOf("from ") > -1)
			{
				// Takes the text between "from " and "where ", or everything after "from ". For
				// example, "select top 1 * from users where id=1" yields " users ", which is
				// trimmed before the lookup.
				if (TableName.IndexOf("where ") > -1)
					TableName = TableName.Substring(TableName.IndexOf("from ") + 5
						, TableName.IndexOf("where ") - TableName.IndexOf("from ") - 5);
				else
					TableName = TableName.Substring(TableName.IndexOf("from ") + 5);
			}
			using (SqlOption mSqlOption = new SqlOption())
			{
				var aSql = "Select TableId from Tables where (TableName=" + Code.Quote(TableName.Trim(), "'")
					+ ")and(ProgramId=" + ((ProgramInfo)User.Program(RunOption)).ProgramId.ToString() + ")";
				string TableId = Application.Query.ExecSQLScaler(User, RunOption, mSqlOption
					, aSql, "TableId").Result.ToString();

				if (!string.IsNullOrEmpty(TableId))
				{
					string FieldTitle = Application.Query.ExecSQLScaler(User, RunOption, mSqlOption
						, "Select FieldTitle from ProgramModelItems "
						+ " where (TableId=" + TableId + ")and(FieldName=" + Code.Quote(FieldName.Trim(), "'") + ")"
						, "FieldTitle").Result.ToString();
					if (!string.IsNullOrEmpty(FieldTitle))
						return FieldTitle;
				}
			}
		}
		catch (Exception) { }
		return "language." + FieldName;
	}

	/// <summary>
	/// Saves a menu entry for the object from the MenuName and MenuValue parameters. The title is
	/// MenuName looked up in the user's language. Both parameters must be present, and the answer
	/// is just "Ok" or "Error".
	/// </summary>
	private static ActionResult BackWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
	{
		using (AdvObjectMenu mObjectMenu = new AdvObjectMenu(0, BaseDetail["MenuName"].ToString()
		, (User).Language.GetString(BaseDetail["MenuName"].ToString())
		, BaseDetail["MenuValue"].ToString()))
		{
			mObjectMenu.ObjectId = ObjectId;
			SqlResult mSqlResult = ObjectMenuHandler.SaveObjectMenu(User, RunOption, mObjectMenu);
			if (mSqlResult.ResultType != ResultType.Error)
				return new ActionResult("Ok");
			else
				return new ActionResult("Error");
		}
	}
    /// <summary>
    /// Stores an OnCancel option on the object whose script opens the page at MenuValue. A failure
    /// returns the platform's message for the SQL result type rather than a bare "Error".
    /// </summary>
    private static ActionResult CancelWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
	{
		// The script is wrapped in FUNCTION/DATA shortcodes tagged javascript, with MenuValue
		// placed directly inside the single-quoted ShowPage argument.
		string Script = "[FUNCTION]javascript[DATA]\nShowPage('" + BaseDetail["MenuValue"].ToString() + "','');\n[/DATA][/FUNCTION]";
		SqlResult mSqlResult = ObjectOptionHandler.Save(User, RunOption, new AdvObjectOption(0, "OnCancel", Script, 1, 0, ObjectId));
		if (mSqlResult.ResultType != ResultType.Error)
			return new ActionResult("Ok");
		else
			return new ActionResult(ResultType.Error, User.Message(Code.Message(mSqlResult.ResultType)));
	}

    /// <summary>
    /// Returns a JSON map from "schema.table" to that table's column names, for example
    /// {"tables":{"dbo.Users":["Id","Name"]}}. Metadata is read from the program given by
    /// ProgramId, or from the user's own program.
    /// </summary>
    private static ActionResult TablesToJson(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		int ProgramId = User.Program(RunOption).ProgramId;
		if (BaseDetail["ProgramId"] != null)
			int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);

		// ProgramId 0, from a missing program or a non-numeric parameter, short-circuits to an
		// empty object.
		if (ProgramId == 0)
			return new ActionResult("{}");
		else
		{
			ActionResult mResult = new ActionResult("{\"tables\":{");
			DatabaseSetting mDatabaseSetting = User.Program(RunOption).DatabaseSetting;
			using (SqlOption mSqlOption = new SqlOption())
			{
				// Setting ProgramId on the SqlOption and asking User.Program for that id both
				// point the metadata queries at the chosen program rather than the current one.
				mSqlOption.ProgramId = ProgramId;
				using (BaseModels mTables = (User.Program(RunOption, ProgramId)).Query(User, RunOption)
					.Tables(User, RunOption, mSqlOption, "", ""))
				{
					if (mTables != null)
					{

						foreach (BaseModel mBaseModel in mTables)
						{
							mResult.Append("\"" + mBaseModel.ModelSchema + "." + mBaseModel.ModelName + "\":[");
							using (BaseModelItems mBaseFields = (User.Program(RunOption, ProgramId)).Query(User, RunOption).Fields(User, RunOption
								, mSqlOption, mBaseModel.ModelSchema, mBaseModel.ModelName))
							{
								if (mBaseFields != null)
								{
									foreach (BaseModelItem mBaseModelItem in mBaseFields)
									{
										mResult.Append("\"" + mBaseModelItem.ItemName + "\"");
										// End tells whether this is the last column, so commas go
										// only between names and never after the last one.
										if (!mBaseFields.End(mBaseModelItem))
											mResult.Append(",");
									}
								}
							}
							mResult.Append("]");
						}
					}

					mResult.Append("}}");
					return mResult;
				}
			}
		}
	}

    /// <summary>
    /// Handles the "database" branch. "save" creates the selected objects, "check" renders one
    /// table's row, and the default renders Wizard.htm with a row per table of the current program.
    /// </summary>
    private static ActionResult WizardDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		switch (Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), "/admin/object/wizard/database/"))
		{
			case "save":
				return SaveObjectWizard(User, RunOption, BaseDetail);
			case "check":
				return CheckObject(User, RunOption, BaseDetail);
			default:
				using (AdvObjectItem mObjectItem = new AdvObjectItem("Page", ComponentType.Info))
				{
					mObjectItem.Items = new AdvObjectItems();
				}
				// The template is compiled first, and its [ObjectWizard] placeholder is then
				// replaced with the rows built below.
				ActionResult mResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/ObjectWizard/Wizard.htm", ActionCache.None, out ActionMessage mMessage);
				mResult=ShortCodes.Compile(User, RunOption, mResult, null, BaseDetail.GetList(), 0, false);
				DatabaseSetting mDatabaseSetting = User.Program(RunOption).DatabaseSetting;
				using (SqlOption mSqlOption = new SqlOption())
				{
					using (BaseModels mBaseModels = (User.Program(RunOption)).Query(User, RunOption)
						.Tables(User, RunOption, mSqlOption, "", ""))
					{
						string mObjectWizard = "";
						foreach (BaseModel mBaseModel in mBaseModels)
						{
							using (Parameters mSqlParameters = new Parameters())
							{
								// Each table yields a parameter set shaped like a request to
								// CheckObject, so the same method serves both the whole list and a
								// single "check" call.
								string BaseName = mBaseModel.ModelName;
								mSqlParameters.Add("ObjectQuery", BaseName);
								mSqlParameters.Add("TableName", BaseName);
								mSqlParameters.Add("Schema", mBaseModel.ModelSchema);
								string BaseName2 = BaseName;
								// The configured table prefix is removed in both its set casing
								// and lowercase. For example, with prefix "tb", "tbUsers" becomes
								// BaseName "Users", and because that ends in "s" it also gets
								// BaseName2 "User".
								if (mDatabaseSetting.BeforeTableName != "")
									BaseName2 = BaseName2.Replace(mDatabaseSetting.BeforeTableName, "").Replace(mDatabaseSetting.BeforeTableName.ToLower(), "");
								mSqlParameters.Add("BaseName", BaseName2);
								if (BaseName2.EndsWith("s"))
									mSqlParameters.Add("BaseName2", BaseName2.Substring(0, BaseName2.Length - 1));
								// The null-conditional keeps a null row result from breaking the
								// concatenation; it adds nothing instead.
								mObjectWizard += CheckObject(User, RunOption, mSqlParameters)?.ToString();
							}
						}
						mResult.Replace("[ObjectWizard]", mObjectWizard);
					}
				}
				// The finished page is rendered with a Back link to the object list; ShowPage runs
				// inside this block so PageLinks is still alive.
				using (AdvObjectItem mPageLinks = new AdvObjectItem("PageLinks", ComponentType.Item))
				{
					mPageLinks.Items = new AdvObjectItems();
					var nObjectItem = mPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
					nObjectItem.Action = User.CreateUrl(RunOption, "/admin/Object/");
					nObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
					nObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
					return UltraPage.ShowPage(User, RunOption, "/admin/Object/wizard/", "ObjectWizard", mResult, "ObjectWizard", ""
						, "", mPageLinks, BaseDetail);
				}
		}
	}

    /// <summary>
    /// Renders WizardItem.htm for one table. It passes the table's query and BaseName plus eight
    /// "true"/"false" flags that tell which generated objects (Manage, Enter, Show, Select, Filter,
    /// ReportList, Report, Initial) already exist under BaseName or BaseName2.
    /// </summary>
    private static ActionResult CheckObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using (AdvObjectItem mObjectItem = new AdvObjectItem("Page", ComponentType.Info))
		{
			mObjectItem.Items = new AdvObjectItems();
		}
        ActionResult mPage = Application.Files.OpenFile(User, RunOption
            , Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/ObjectWizard/WizardItem.htm", ActionCache.None, out ActionMessage mMessage);
        try
		{
			// BaseName and ObjectQuery must be present; BaseName2 is optional and only adds the
			// singular name as a second match.
			string BaseName = BaseDetail["BaseName"].ToString();
			string BaseName2 = "";
			if (BaseDetail["BaseName2"] != null)
				BaseName2 = BaseDetail["BaseName2"].ToString();
			// The template parameters start as a copy of the incoming values, so every other value
			// from the request or the table loop is still available to the template.
			using (JsonList mParameters = new JsonArray(BaseDetail.GetList()))
			{
				mParameters.Add("ObjectQuery", BaseDetail["ObjectQuery"].ToString());
				mParameters.Add("BaseName", BaseName);
				mParameters.Add("ManageObject", ChkObject(User, RunOption, "Manage", BaseName, BaseName2));
				mParameters.Add("EnterObject", ChkObject(User, RunOption, "Enter", BaseName, BaseName2));
				mParameters.Add("ShowObject", ChkObject(User, RunOption, "Show", BaseName, BaseName2));
				mParameters.Add("SelectObject", ChkObject(User, RunOption, "Select", BaseName, BaseName2));
				mParameters.Add("FilterObject", ChkObject(User, RunOption, "Filter", BaseName, BaseName2));
				mParameters.Add("ReportListObject", ChkObject(User, RunOption, "ReportList", BaseName, BaseName2));
				mParameters.Add("ReportObject", ChkObject(User, RunOption, "Report", BaseName, BaseName2));
				mParameters.Add("InitialObject", ChkObject(User, RunOption, "Initial", BaseName, BaseName2));
				// The compiled result is taken as the return value before the finally block
				// disposes the loaded template.
				return ShortCodes.Compile(User, RunOption, mPage, null, mParameters, 0, false);
			}
		}
		finally
		{
			if (mPage != null)
                ((IDisposable) mPage).Dispose();
		}
	}

	/// <summary>
	/// Creates one generated object named BaseObject+BaseName in the current program and returns
	/// its ResultId as text. SaveObjectWizard treats the text "-1" as an error. BaseObject is
	/// compared without regard to case and decides the query, URL, admin and hidden flags, and any
	/// follow-up action.
	/// </summary>
	private static ActionResult SaveObject(AdvUser User, RunOption RunOption, string BaseObject, string BaseName, string TableName, string BeforeUrl, string AfterUrl, int ObjectType)
	{
		using (AdvObject mObject = new AdvObject())
		{
			mObject.ObjectCode = Code.GetGuid(0, "");
			mObject.ObjectParent = 0;
			mObject.ObjectName = BaseObject + BaseName;
			mObject.ObjectTitle = new AdvObjectPart(BaseObject + BaseName);
			mObject.ProgramId = (User.Program(RunOption)).ProgramId;
			mObject.ObjectPlatform = ObjectPlatform.All;
			mObject.ObjectType = ObjectType;
			mObject.ObjectModel = 0;
			mObject.ObjectCategory = 1;
			// Manage lists undeleted rows, Filter gets no query, and Initial selects the current
			// user's rows through the [User.UserId] placeholder. Every other kind keeps the
			// incoming query unchanged.
			if (BaseObject.ToLower() == "manage")
				TableName = "Select * From " + TableName + "\n where Deleted = 0";
			else if (BaseObject.ToLower() == "filter")
				TableName = "";
			else if (BaseObject.ToLower() == "initial")
				TableName = "Select * From " + TableName + " where UserId = [User.UserId]";
			mObject.ObjectQuery = TableName;
			// The URL is "/" + ProgramName + BeforeUrl + BaseName + AfterUrl with doubled slashes
			// collapsed. For example, program "shop", "/" + "Users" + "/Detail/" gives
			// "/shop/Users/Detail/". An empty BeforeUrl, as Initial passes, leaves ObjectUrl
			// unset.
			if (!string.IsNullOrEmpty(BeforeUrl))
				mObject.ObjectUrl = ("/" + (User.Program(RunOption)).ProgramName + BeforeUrl + BaseName + AfterUrl).Replace("//", "/");
			mObject.ObjectNormal = true;
			mObject.ObjectBase = false;
			mObject.ObjectDevelop = false;
			mObject.ObjectSystem = false;
			// Every kind except Show is marked admin; Enter, Show, Filter and Select are also
			// hidden.
			if (BaseObject.ToLower() != "show")
				mObject.ObjectAdmin = true;
			if (BaseObject.ToLower() == "enter" || BaseObject.ToLower() == "show"
				|| BaseObject.ToLower() == "filter" || BaseObject.ToLower() == "select")
				mObject.ObjectHidden = true;
			mObject.ShowPage = true;
			mObject.ObjectThemes = 3;
			mObject.ObjectNote = "Create Object Wizard Smart Portal";
			SqlResult mResult = ObjectHandler.SaveObject(User, RunOption, mObject, true);
			if (mResult.ResultType == ResultType.Ok)
			{
				// After a successful save, the Manage, Enter, Show, Report and ReportList kinds
				// also run the ManageObject action with ActionType "wizard", the new ObjectId and
				// Confirm set. Select, Filter and Initial are saved without that step.
				if (BaseObject.ToLower() == "manage" || BaseObject.ToLower() == "enter" || BaseObject.ToLower() == "show"
					|| BaseObject.ToLower() == "report" || BaseObject.ToLower() == "reportlist")
				{
					using (Parameters mBaseDetail = new Parameters())
					{
						mBaseDetail.Add("ActionType", "wizard");
						mBaseDetail.Add("ObjectId", mResult.ResultId.ToString());
						mBaseDetail.Add("Confirm", "true");
						Application.Run(User, RunOption, "ManageObject", mBaseDetail);
					}
				}
			}
			return new ActionResult(mResult.ResultId.ToString());

		}
	}

    /// <summary>
    /// Looks up an object type's id by its name. A null name is queried as empty, quotes are
    /// doubled, and an empty or non-numeric answer gives -1.
    /// </summary>
    public static int GetObjectType(AdvUser User, RunOption RunOption, string ObjectType)
    {
        using (SqlOption mSqlOption = new SqlOption())
        {
            var aTypeId = Application.Query.ExecSQLScaler(User, RunOption, mSqlOption
    , "Select ObjectTypeId from ObjectTypes where ObjectTypeName='" + (ObjectType ?? "").Replace("'", "''") + "'", "ObjectTypeId").Result.ToString();
            if (int.TryParse(aTypeId, out int IntObjectTypeId))
                return IntObjectTypeId;
            else
                return -1;
        }
    }
	
    /// <summary>
    /// Creates each generated object whose flag parameter is "true" in any casing, in a fixed
    /// order. Each flag maps to a kind, URL parts and object type name: for example Enter uses "/"
    /// and "/Detail/" with EnterData, and Report uses "/Reports/" and "/Detail/" with ReportData. A
    /// failure in one object does not stop the others.
    /// </summary>
    private static ActionResult SaveObjectWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// ObjectQuery and BaseName are required, because every SaveObject call uses them.
		string ObjectQuery = BaseDetail["ObjectQuery"].ToString();
		string BaseName = BaseDetail["BaseName"].ToString();
		// The result builds a readable log, for example "Wizard Result ManageUsers:Saved
		// EnterUsers:Error".
		ActionResult mResult = new ActionResult("Wizard Result");
		if (BaseDetail["Manage"] != null && BaseDetail["Manage"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Manage", BaseName, ObjectQuery, "/", "/", GetObjectType(User, RunOption, "ShowDataList")).ToString() != "-1")
				mResult.Append(" Manage" + BaseName + ":Saved");
			else
				mResult.Append(" Manage" + BaseName + ":Error");
		}
		if (BaseDetail["Enter"] != null && BaseDetail["Enter"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Enter", BaseName, ObjectQuery, "/", "/Detail/",
				GetObjectType(User, RunOption, "EnterData")).ToString() != "-1")
				mResult.Append(" Enter" + BaseName + ":Saved");
			else
				mResult.Append(" Enter" + BaseName + ":Error");
		}
		if (BaseDetail["Show"] != null && BaseDetail["Show"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Show", BaseName, ObjectQuery, "/", "/Show/",
				GetObjectType(User, RunOption, "ShowHtml")).ToString() != "-1")
				mResult.Append(" Show" + BaseName + ":Saved");
			else
				mResult.Append(" Show" + BaseName + ":Error");
		}
		if (BaseDetail["Select"] != null && BaseDetail["Select"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Select", BaseName, ObjectQuery, "/", "/Select/",
				GetObjectType(User, RunOption, "ShowHtml")).ToString() != "-1")
				mResult.Append(" Select" + BaseName + ":Saved");
			else
				mResult.Append(" Select" + BaseName + ":Error");
		}
		if (BaseDetail["Filter"] != null && BaseDetail["Filter"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Filter", BaseName, ObjectQuery, "/", "/Filter/",
				GetObjectType(User, RunOption, "ShowFilter")).ToString() != "-1")
				mResult.Append(" Filter" + BaseName + ":Saved");
			else
				mResult.Append(" Filter" + BaseName + ":Error");
		}
		if (BaseDetail["ReportList"] != null && BaseDetail["ReportList"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "ReportList", BaseName, ObjectQuery, "/Reports/", "",
				GetObjectType(User, RunOption, "ReportDataList")).ToString() != "-1")
				mResult.Append(" ReportList" + BaseName + ":Saved");
			else
				mResult.Append(" ReportList" + BaseName + ":Error");
		}
		if (BaseDetail["Report"] != null && BaseDetail["Report"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Report", BaseName, ObjectQuery, "/Reports/", "/Detail/",
				GetObjectType(User, RunOption, "ReportData")).ToString() != "-1")
				mResult.Append(" Report" + BaseName + ":Saved");
			else
				mResult.Append(" Report" + BaseName + ":Error");
		}
		if (BaseDetail["Initial"] != null && BaseDetail["Initial"].ToString().ToLower() == "true")
		{
			if (SaveObject(User, RunOption, "Initial", BaseName, ObjectQuery, "", "",
				GetObjectType(User, RunOption, "ShowInitial")).ToString() != "-1")
				mResult.Append(" Initial" + BaseName + ":Saved");
			else
				mResult.Append(" Initial" + BaseName + ":Error");
		}
		return mResult;
	}

    /// <summary>
    /// Returns an HTML side panel of draggable entries for the tables, views, stored procedures and
    /// table functions of the program whose id is given in QuerySource. Any exception is returned
    /// as its message instead of the panel.
    /// </summary>
    private static ActionResult TablesToHtml(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		try
		{
			// Turning off the theme makes the page return the bare fragment.
			RunOption.Page.ShowThemes = false;

			int ProgramId = User.Program(RunOption).ProgramId;
			if (BaseDetail["QuerySource"] != null)
				int.TryParse(BaseDetail["QuerySource"].ToString(), out ProgramId);

			ActionResult mResult = new ActionResult("<div class=\"sp-left\">");
			mResult.Append("<div><h2>Tables</h2></div>");
			using (SqlOption mSqlOption = new SqlOption())
			{
				using (BaseModels mTables = (User.Program(RunOption, ProgramId)).Query(User, RunOption)
					.Tables(User, RunOption, mSqlOption, "", ""))
				{
					// Each entry carries a note with a ready query: "select * from schema.name"
					// with a Deleted filter for tables and views, and "exec schema.name" for
					// procedures and functions.
					foreach (BaseModel mBaseModel in mTables)
						mResult.Append("<div ultra-drag=\">note\"><label>" + mBaseModel.ModelSchema + "." + mBaseModel.ModelName
							+ "</label><a href=\"javascript:void(0);\" onclick=\"ShowFields(this);\"><img src=\"/themes/base/images/downarrow.png\" style=\"width:15px;height:15px;\" draggable=\"false\"></a>"
							+ "<details></details><note>select * from " + mBaseModel.ModelSchema + "." + mBaseModel.ModelName + "\nwhere Deleted = 0</note></div>");
				}

				mResult.Append("<div><h2>Views</h2></div>");
				using (BaseModels mViews = (User.Program(RunOption, ProgramId)).Query(User, RunOption)
					.Views(User, RunOption, mSqlOption, "", ""))
				{
					foreach (BaseModel mBaseModel in mViews)
						mResult.Append("<div ultra-drag=\">note\"><label>" + mBaseModel.ModelSchema + "." + mBaseModel.ModelName
							+ "</label><a href=\"javascript:void(0);\" onclick=\"ShowFields(this);\"><img src=\"/themes/base/images/DownArrow.png\" style=\"width:15px;height:15px;\" draggable=\"false\"></a>"
							+ "<details></details><note>select * from " + mBaseModel.ModelSchema + "." + mBaseModel.ModelName + "\n where Deleted = 0</note></div>");
				}

				mResult.Append("</div>");
				mResult.Append("<div><h2>Store Procedure</h2></div>");
				using (BaseModels mStoreProcedures = (User.Program(RunOption, ProgramId)).Query(User, RunOption).Procedures(User, RunOption
					, mSqlOption, "", ""))
				{
					foreach (BaseModel mBaseModel in mStoreProcedures)
						mResult.Append("<div ultra-drag=\">note\"><label>" + mBaseModel.ModelSchema + "." + mBaseModel.ModelName
							+ "</label><a href=\"javascript:void(0);\" onclick=\"ShowFields(this);\"><img src=\"/themes/base/images/DownArrow.png\" style=\"width:15px;height:15px;\" draggable=\"false\"></a>"
							+ "<details></details><note>exec " + mBaseModel.ModelSchema + "." + mBaseModel.ModelName + "</note></div>");
				}

				mResult.Append("<div><h2>Table Function</h2></div>");
				using (BaseModels mFunctions = (User.Program(RunOption, ProgramId)).Query(User, RunOption).Functions(User, RunOption
					, mSqlOption, "", ""))
				{
					foreach (BaseModel mBaseModel in mFunctions)
						mResult.Append("<div ultra-drag=\">note\"><label>" + mBaseModel.ModelSchema + "." + mBaseModel.ModelName
							+ "</label><a href=\"javascript:void(0);\" onclick=\"ShowFields(this);\"><img src=\"/themes/base/images/DownArrow.png\" style=\"width:15px;height:15px;\" draggable=\"false\"></a>"
							+ "<details></details><note>exec " + mBaseModel.ModelSchema + "." + mBaseModel.ModelName + "</note></div>");
				}
				mResult.Append("</div>");
			}
			return mResult;
		}
		catch (Exception e)
		{
			return new ActionResult(e.Message);
		}
	}

    /// <summary>
    /// Lists every registered action whose ActType array contains Normal as a draggable entry whose
    /// note is the [Action.Name.*] shortcode; actions with a null ActType are skipped.
    /// </summary>
    private static ActionResult ShowActions(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		string Result = "<div class=\"sp-left\">";

		Result += "<div><h2>Normal</h2></div>";
		foreach (var aAction in Application.Actions)
		{
			if (aAction.ActType != null && Array.IndexOf<ActionType>(aAction.ActType, ActionType.Normal) > -1)
			{
				Result += "<div ultra-drag=\">note\"><label>" + aAction.ActName
					+ "</label><note>[Action." + aAction.ActName + ".*]</note></div>";
			}
		}
		return new ActionResult(Result);
	}

    /// <summary>
    /// Returns the columns of the TableName parameter as a JSON list of id/value/label objects. It
    /// reads them from the program given as ProgramId. A bare name is wrapped in "select top 1 *
    /// from", and any text containing "select" is used as is.
    /// </summary>
    private static ActionResult FieldsToJson(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		RunOption.Page.ShowThemes = false;

		if (BaseDetail["TableName"] != null)
		{
			string TableName = BaseDetail["TableName"].ToString();
			if (TableName != "")
			{
				if (!TableName.ToLower().Contains("select"))
					TableName = "select top 1 * from " + TableName;

				// The Ultra pattern repeats its DATA block for each column, writes [FieldName]
				// into all three properties, and adds a comma unless the row is the last.
				string Pattern = "[SECTION][DATA]{\"id\":\"[FieldName]\",\"value\":\"[FieldName]\",\"label\":\"[FieldName]\"}[IF]not(end())[THEN],[/IF][/DATA][/SECTION]]";
				using (SqlOption mSqlOption = new SqlOption())
				{
					using (BaseModelItems mBaseFields = (User.Program(RunOption, ProgramId)).Query(User, RunOption).Fields(User, RunOption
						, mSqlOption, "", TableName))
					{
						if (mBaseFields != null)
						{
							using (Ultra mUltra = new Ultra(Pattern, null, 1
								, 1, 0, 0))
							using (AdvData mData = mBaseFields.ToData(User, RunOption))
							{
								// The column metadata is converted to AdvData so the pattern can
								// walk it like query rows.
								return new ActionResult(UltraCompiler.CompileUltra(User
									, RunOption, mUltra, mData, null, BaseDetail.GetList()));
							}
						}
						else
							return new ActionResult("{\"Message\":\"Can not find Field\"}");
					}
				}
			}
		}
		return new ActionResult("{\"Message\":\"Can not find TableName\"}");
	}

    /// <summary>
    /// Like FieldsToJson, but the query comes from the object. A positive ParentId selects that
    /// object item's action as the query, and only an empty result falls back to the object's own
    /// query. A missing or non-numeric ObjectId returns the TableName message.
    /// </summary>
    private static ActionResult FieldName(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		RunOption.Page.ShowThemes = false;
		if (BaseDetail["ObjectId"] != null
			&& int.TryParse(BaseDetail["ObjectId"].ToString(), out int ObjectId))
		{
			int ObjectItemId = 0;
			if (BaseDetail["ParentId"] != null)
				if (int.TryParse(BaseDetail["ParentId"].ToString(), out int vParentId))
					ObjectItemId = vParentId;
			string TableName = "";
			if (ObjectItemId > 0)
				TableName = ObjectItemHandler.GetAction(User, RunOption, ObjectItemId.ToString());
			if(string.IsNullOrEmpty( TableName))
				TableName = ObjectHandler.GetObjectQuery(User, RunOption, ObjectId);
			if (!string.IsNullOrEmpty(TableName))
			{
				string Pattern = "[SECTION][DATA]{\"id\":\"[FieldName]\",\"value\":\"[FieldName]\",\"label\":\"[FieldName]\"}[IF]not(end())[THEN],[/IF][/DATA][/SECTION]]";
				using (SqlOption mSqlOption = new SqlOption())
				{
					// Logging is turned off for this metadata query.
					mSqlOption.LogSave = false;
					using (BaseModelItems mBaseFields = (User.Program(RunOption, ProgramId)).Query(User, RunOption).Fields(User, RunOption
						, mSqlOption, "", TableName))
					{
						if (mBaseFields != null)
						{
							using (Ultra mUltra = new Ultra(Pattern, null, 1
								, 1, 0, 0))
							using (AdvData mData = mBaseFields.ToData(User, RunOption))
							{
								return new ActionResult(UltraCompiler.CompileUltra(User
									, RunOption, mUltra, mData, null, BaseDetail.GetList()));
							}
						}
						else
							return new ActionResult("{\"Message\":\"Can not find Field\"}");
					}
				}
			}
		}
		return new ActionResult("{\"Message\":\"Can not find TableName\"}");

	}

    /// <summary>
    /// Returns a JSON array of id/value/label entries naming every value of ObjectEvent, ItemEvent,
    /// ObjectAttribute and ItemAttribute, in that order, for option pickers.
    /// </summary>
    private static ActionResult WizardOption(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		RunOption.Page.ShowThemes = false;
		using (Json mJson = new Json())
		{
			mJson.Type = DataType.Object;
			foreach (var aEvent in Enum.GetValues(typeof(ObjectEvent)))
			{
				if (mJson[aEvent.ToString()] == null)
				{
					JsonItem mJsonItem = mJson.Add("", "");
					mJsonItem.Items = new JsonObject();
					mJsonItem.Items.Add("id", aEvent.ToString());
					mJsonItem.Items.Add("value", aEvent.ToString());
					mJsonItem.Items.Add("label", aEvent.ToString());
				}
			}
			foreach (var aEvent in Enum.GetValues(typeof(ItemEvent)))
			{
				JsonItem mJsonItem = mJson.Add("", "");
				mJsonItem.Items = new JsonObject();
				mJsonItem.Items.Add("id", aEvent.ToString());
				mJsonItem.Items.Add("value", aEvent.ToString());
				mJsonItem.Items.Add("label", aEvent.ToString());
			}

			foreach (var aAttribute in Enum.GetValues(typeof(ObjectAttribute)))
			{
				JsonItem mJsonItem = mJson.Add("", "");
				mJsonItem.Items = new JsonObject();
				mJsonItem.Items.Add("id", aAttribute.ToString());
				mJsonItem.Items.Add("value", aAttribute.ToString());
				mJsonItem.Items.Add("label", aAttribute.ToString());
			}
			
			foreach (var aAttribute in Enum.GetValues(typeof(ItemAttribute)))
			{
				JsonItem mJsonItem = mJson.Add("", "");
				mJsonItem.Items = new JsonObject();
				mJsonItem.Items.Add("id", aAttribute.ToString());
				mJsonItem.Items.Add("value", aAttribute.ToString());
				mJsonItem.Items.Add("label", aAttribute.ToString());
			}


			// The object is serialized as an Array with double quotes, so the unnamed entries come
			// out as a plain list.
			return new ActionResult(mJson.SaveToJson(DataType.Array, '"'));
		}
	}

    /// <summary>
    /// Returns each column of the TableName query as a &lt;p&gt;[Name]&lt;/p&gt; placeholder
    /// paragraph. An empty TableName returns "Insert SQL". A missing parameter throws, and the
    /// catch turns that, like any other failure, into the exception message.
    /// </summary>
    private static ActionResult FieldsToHtml(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		RunOption.Page.ShowThemes = false;
		try
		{
			string TableName = BaseDetail["TableName"].ToString();
			if (TableName == "")
				return new ActionResult("Insert SQL");
			if (!TableName.ToLower().Contains("select"))
				TableName = "select top 1 * from " + TableName;

			using (SqlOption mSqlOption = new SqlOption())
			{
				using (BaseModelItems mBaseFields = (User.Program(RunOption)).Query(User, RunOption).Fields(User, RunOption
					, mSqlOption, "", TableName))
				{
					if (mBaseFields != null)
					{
						ActionResult Result = new ActionResult(ResultType.Ok);
						foreach (BaseModelItem mBaseModelItem in mBaseFields)
							Result.Append("<p>[" + mBaseModelItem.ItemName + "]</p>");
						return Result;
					}
					else
						return new ActionResult("Can not find Field");
				}
			}
		}
		catch (Exception e)
		{
			return new ActionResult(e.Message);
		}
	}

	/// <summary>
	/// Returns a bare Ok result and ignores its arguments.
	/// </summary>
	private static ActionResult ShowObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		return new ActionResult(ResultType.Ok);
	}
}
