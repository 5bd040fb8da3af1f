/*
 * Serves the object template pages under /admin/object/template/. Template reads the platform
 * number and then dispatches on the action segment: "website" goes to the remote template pages,
 * "query" returns a field list, and any other non-empty segment is treated as a local template
 * folder. With no segment and a Query parameter, it lists the platform's template folders as
 * buttons inside template.htm. RunTemplate and RunWebTemplate both turn the pipe-separated
 * "Fields" parameter into Index/FieldName rows and compile a template against them with
 * UltraCompiler.
 */
using SmartPlatform.Object;
using System;

	static class ManageObjectTemplate
	{
		public static ActionResult Template(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// This runs before dispatch, so themes are off for every branch, including the website
			// and query ones.
			RunOption.Page.ShowThemes = false;
			// PlatformNumber stays 0 when ObjectPlatform is missing and ends up 0 when it is not
			// an integer, because TryParse writes 0 on failure. It is then converted with General
			// given as the fallback.
			int PlatformNumber = 0;
			if (BaseDetail["ObjectPlatform"] != null)
				int.TryParse(BaseDetail["ObjectPlatform"].ToString(), out PlatformNumber);
			ObjectPlatform Platform = PlatformNumber.ToEnum<ObjectPlatform>(ObjectPlatform.General);
			// An empty action falls through to the listing below. Any value other than website or
			// query goes to RunTemplate, which derives the folder name from the page path itself.
			switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/object/template/"))
			{
				case "":
					break;
				case "website":
					return WebSiteTemplate(User, RunOption, BaseDetail, Platform);
				case "query":
					return QueryTemplate(User, RunOption, BaseDetail);
				default:
					return RunTemplate(User, RunOption, BaseDetail, Platform);
			}

			// The listing is only built when a Query parameter is present; otherwise the method
			// ends with AccessDenied.
			if (BaseDetail["Query"] != null)
			{
				using (AdvDirectories Templates = Application.Files.Directories(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Template/" + Platform + "/", "", 1))
				using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.ObjectFrame))
				{
					Buttons.Items = new AdvObjectItems();
					if (Templates != null && Templates.Count > 0)
						foreach (AdvDirectory TemplateItem in Templates)
						{
							// Folder names are lowercased, and RunTemplate lowercases the
							// requested path as well, so a button's name and the path it later
							// requests agree in case.
							string TemplateName = TemplateItem.Name.ToLower();
							AdvObjectItem btnTemplate = Buttons.Items.Add(TemplateName, SystemElementType.DropDownItem);
							// Each button calls the client-side RunTemplate function with the
							// platform and folder name, for example RunTemplate('General','grid').
							btnTemplate.Action = new ActionResult("RunTemplate('" + Platform + "','" + TemplateName + "')");
							btnTemplate.Title = new AdvObjectPart(TemplateName);
						}
					ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/object/template.htm", ActionCache.Site, out ActionMessage Message);
					// Shortcodes are compiled before the placeholders are replaced, so the field
					// list and button markup inserted afterwards are not passed through
					// ShortCodes.Compile.
					Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList(), 0, false);
					Result.Replace("[Fields]", QueryTemplate(User, RunOption, BaseDetail).ToString());
					Result.Replace("[Templates]", ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail.GetList()).ToString());
					return Result;
				}

			}
			// Reached only when the action is empty and there is no Query parameter.
			return new ActionResult(User.Message(Messages.AccessDenied));
		}

		private static ActionResult WebSiteTemplate(AdvUser User, RunOption RunOption, Parameters BaseDetail, ObjectPlatform Platform)
		{
			// An empty sub-action loads the remote listing for the platform. Any other segment
			// under the website path is a template name, handled by RunWebTemplate.
			switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/object/template/website/"))
			{
				case "":
					break;
				default:
					return RunWebTemplate(User, RunOption, BaseDetail);
			}

			using (AdvWeb web = new AdvWeb())
			{
				// Waits up to 120 seconds, and the remote result type and body are passed through
				// unchanged.
				WebResult Document = web.Load(User, RunOption, new Uri("http://www.template-host.example/templates/" + Platform + "/"), "", TimeSpan.FromSeconds(120), BaseDetail.GetList());
				return new ActionResult(Document.ResultType, Document.ToString());
			}
		}

		private static ActionResult RunWebTemplate(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			// The template name is the lowercased page path with the prefix removed and every
			// slash stripped. For example, "/admin/object/template/website/grid/" becomes "grid".
			string Template = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/object/template/website/", "").Replace("/", "");
			using (AdvWeb web = new AdvWeb())
			{
				WebResult Document = web.Load(User, RunOption, new Uri("http://www.template-host.example/templates/" + Template + "/"), "", TimeSpan.FromSeconds(120), BaseDetail.GetList());
				// An empty remote body returns a plain text message and nothing is compiled.
				if (Document.ToString().Length != 0)
				{
					// "Fields" must be present. Empty entries are skipped but keep their position
					// in Index, so "Id||Name" gives the rows (0, Id) and (2, Name).
					string[] Fields = BaseDetail["Fields"].ToString().Split('|');
					using (AdvData Param = new AdvData())
					{
						for (int i = 0; i < Fields.Length; i++)
							if (!string.IsNullOrEmpty(Fields[i]))
							{
								AdvDataRow Row = new AdvDataRow();
								Row.Add("Index", i);
								Row.Add("FieldName", Fields[i]);
								Param.Table.Add(Row);
							}


						using (Ultra Tag = new Ultra(Document.ToString(), null, 1, 1, 0, 0))
						{
							return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Tag, Param, null, BaseDetail.GetList()));
						}
					}
				}
				else
					return new ActionResult("Can not Load Template");
			}
		}

		/// <summary>
		/// Used both as the "query" action and to fill [Fields] in the listing page. Without a
		/// Query parameter it returns AccessDenied.
		/// </summary>
		private static ActionResult QueryTemplate(AdvUser User, RunOption RunOption, Parameters BaseDetail)
		{
			if (BaseDetail["Query"] != null)
			{
				// A fixed template that produces one list item per data row, taken from its
				// ItemName column.
				string HTML = "[SECTION][DATA]<li>[ItemName]</li>[/DATA][/SECTION]";
				using (SqlOption Option = new SqlOption(SqlSource.BaseSQL))
				using (BaseModelItems ResultList = User.Program(RunOption).Query(User, RunOption).Fields(User, RunOption, Option, "", BaseDetail["Query"].ToString()))
				{
					using (Ultra Struct = new Ultra(HTML, null, 1, 1, 0, 0))
					using (AdvData Param = ResultList.ToData(User, RunOption))
						return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Struct, Param, null, BaseDetail.GetList()));
				}

			}
			return new ActionResult(User.Message(Messages.AccessDenied));
		}

		private static ActionResult RunTemplate(AdvUser User, RunOption RunOption, Parameters BaseDetail, ObjectPlatform Platform)
		{
			// The folder name is derived the same way as in RunWebTemplate, then placed under the
			// platform's template folder.
			string Template = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/object/template/", "").Replace("/", "");
			Template = Application.DefaultPluginUrl + "/Smartstudio/files/pages/template/" + Platform + "/" + Template + "/";

			// Only folders that contain html.htm are used; otherwise the NoCodes message is
			// returned.
			if (Application.Files.Exists(User, RunOption, Template + "/html.htm"))
			{
				// ObjectName defaults to "EnterData" and is substituted into [ObjectName] before
				// the template is compiled.
				string ObjectName = "EnterData";
				if (BaseDetail["ObjectName"] != null)
					ObjectName = BaseDetail["ObjectName"].ToString();
				// Read with ActionCache.None, so every request reads the file again.
				ActionResult HTML = Application.Files.OpenFile(User, RunOption, Template + "/html.htm", ActionCache.None, out ActionMessage Message);
				HTML.Replace("[ObjectName]", ObjectName);
				string[] Fields = BaseDetail["Fields"].ToString().Split('|');
				using (AdvData Param = new AdvData())
				{
					// Same field rule as in RunWebTemplate: empty entries are skipped and the
					// original index is kept.
					for (int i = 0; i < Fields.Length; i++)
						if (Fields[i] != "")
						{
							AdvDataRow Row = new AdvDataRow();
							Row.Add("Index", i);
							Row.Add("FieldName", Fields[i]);
							Param.Table.Add(Row);
						}

					using (Ultra Tag = new Ultra(HTML.ToString(), null, 1, 1, 0, 0))
					{
						ActionResult Result = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Tag, Param, null, BaseDetail.GetList()));
						// Every "%" character is removed from the compiled output before it is
						// returned.
						Result.Replace("%", "");
						return Result;
					}
				}
			}
			return new ActionResult(User.Message(Messages.NoCodes));
		}

	}
