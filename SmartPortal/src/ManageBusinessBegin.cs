/*
 * Serves the admin pages for a business's Begin records, one per language. Draw reads an action
 * name through Code.GetActionType against BaseUrl and routes the request. The possible targets are
 * a grid list, a per-language tab view, an insert or edit form, a save handler or a JSON export.
 * Every handler receives the same user, run options, request parameters and BusinessId, and the
 * links they build are rooted at BaseUrl so follow-up requests come back through Draw.
 * InsertBegin, EditBegin and, through EditBegin, ShowBegin render FormSettings, whose submit
 * button uses the /save/ action that matches Draw's save case and SaveBegin.
 */
using System;
using System.Linq;

internal static class ManageBusinessBegin
{
	/// <summary>
	/// Root of every URL this class builds and the base handed to Code.GetActionType; it is
	/// computed once when the type is first used, so later changes to DefaultAdminUrl are not
	/// picked up.
	/// </summary>
	private static String BaseUrl = Application.DefaultAdminUrl + "/business/Begin/";

	/// <summary>
	/// Dispatches one request. BusinessId is passed unchanged to every handler, and only edit,
	/// delete and export additionally require a numeric BusinessBeginId.
	/// </summary>
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		// The action name is derived from the request parameters relative to BaseUrl; an empty
		// result selects the grid list in Show.
		var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

		switch (ActionType)
		{
			case "":
				return Show(User, RunOption, BaseDetail, BusinessId);

			case "show":
				return ShowBegin(User, RunOption, BaseDetail, BusinessId);

			case "insert":
				return InsertBegin(User, RunOption, BaseDetail, BusinessId);

			case "save":
				return SaveBegin(User, RunOption, BaseDetail, BusinessId);

			case "import":
				return Import(User, RunOption, BaseDetail, BusinessId);

			// Any other action is honoured only when BusinessBeginId is present and parses as an
			// Int32, e.g. "12" passes while "abc" or a missing key ends in the invalid-link note
			// below.
			default:
				int ItemId;
				if (!BaseDetail.IsNull("BusinessBeginId") && int.TryParse(BaseDetail["BusinessBeginId"].ToString(), out ItemId))
				{
					// The action type is read again with the same arguments; edit, delete and
					// export are the only names accepted here, and anything else yields a
					// need_parameters message rather than a page.
					switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
					{

						case "edit":
							return EditBegin(User, RunOption, BaseDetail, BusinessId);

						case "delete":
							return DeleteBegin(User, RunOption, BaseDetail, BusinessId);

						case "export":
							// Export is the only branch that receives the parsed id; EditBegin
							// reads BusinessBeginId from BaseDetail again itself.
							return Export(User, RunOption, BaseDetail, BusinessId, ItemId);

						default:
							return new ActionResult(User.Message(Messages.need_parameters));
					}
				}
				else
				{
					// Reached when BusinessBeginId is missing or not an integer, before the action
					// name is examined a second time.
					return UltraPage.ShowNote(User, RunOption, ResultType.information, Titles.error, Messages.invalid_link, new System.Enum[] { Suggestions.try_again }, "", "");
				}
		}
	}

	/// <summary>
	/// Lists the Begin records that BusinessBeginHandler.Loads returns for BusinessId as a grid,
	/// then wraps the grid in a page with back and add links.
	/// </summary>
	public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		using (var Item = new AdvObjectItem("Grid", ComponentType.grid))
		{
			Item.Items = new AdvObjectItems();
			// The grid rows come from this data; the item names added below are the row fields
			// each column reads.
			Item.Data = BusinessBeginHandler.Loads(User, RunOption, BusinessId);
			var GridItem = Item.Items.Add("Row", ComponentType.label);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.item));
			// The row column has no data field; its value is the literal template text
			// [inc(_Index)], handed to ElementCompiler like the other items.
			GridItem.Value = new ActionResult("[inc(_Index)]");
			GridItem.ItemWidth = 35;

			// Each grid_select column gets its own lookup Data plus titlename and valuename
			// attributes naming fields of that lookup data.
			GridItem = Item.Items.Add("LanguageId", ComponentType.grid_select);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.language));
			GridItem.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
			GridItem.AddAttribute(ItemAttribute.titlename, "LanguageTitle");
			GridItem.AddAttribute(ItemAttribute.valuename, "LanguageId");
			GridItem.ItemWidth = 50;

			GridItem = Item.Items.Add("BusinessId", ComponentType.grid_select);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.business));
			GridItem.Data = Application.Businesses.ToData(User, RunOption);
			GridItem.AddAttribute(ItemAttribute.titlename, "BusinessName");
			GridItem.AddAttribute(ItemAttribute.valuename, "BusinessId");
			GridItem.ItemWidth = 50;

			GridItem = Item.Items.Add("LanguageActive", ComponentType.checkbox);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.active));
			GridItem.ItemWidth = 50;

			GridItem = Item.Items.Add("BeginName", ComponentType.label);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.name));
			GridItem.ItemIsCompiled = false;
			GridItem.ItemWidth = 150;
			GridItem.ItemIsCompiled = false;

			GridItem = Item.Items.Add("BeginTitle", ComponentType.label);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.title));
			GridItem.ItemIsCompiled = false;
			GridItem.ItemWidth = 150;
			GridItem.ItemIsCompiled = false;

			// BeginProgram is a label, yet it still carries program lookup data limited to
			// user-source, design-visible programs.
			GridItem = Item.Items.Add("BeginProgram", ComponentType.label);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.program));
			GridItem.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.user_source, ProgramVisible.design));
			GridItem.AddAttribute(ItemAttribute.titlename, "ProgramName");
			GridItem.AddAttribute(ItemAttribute.valuename, "ProgramId");
			GridItem.ItemWidth = 150;
			GridItem.ItemIsCompiled = false;

			GridItem = Item.Items.Add("BeginPage", ComponentType.label);
			GridItem.Title = new AdvObjectPart(User.Title(Titles.page));
			GridItem.ItemIsCompiled = false;
			GridItem.ItemWidth = 150;
			GridItem.ItemIsCompiled = false;

			// The Edit and Delete URLs carry bracketed tokens named after the row fields
			// BusinessId and BusinessBeginId. They lead back to Draw, whose default branch needs
			// BusinessBeginId to parse as an integer. Each button is bound to its AccessRole
			// through SetAccess.
			GridItem = Item.Items.Add("Edit", ComponentType.button, HtmlButtonType.button);
			GridItem.ItemWidth = 30;
			GridItem.Title = new AdvObjectPart(User.Title(Titles.edit));
			GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=[BusinessId]&BusinessBeginId=[BusinessBeginId]");
			GridItem.SetAccess(User, RunOption, AccessRole.edit);

			GridItem = Item.Items.Add("Delete", ComponentType.button, HtmlButtonType.button);
			GridItem.ItemWidth = 30;
			GridItem.Title = new AdvObjectPart(User.Title(Titles.delete));
			GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=[BusinessId]&BusinessBeginId=[BusinessBeginId]");
			GridItem.SetAccess(User, RunOption, AccessRole.delete);
			GridItem.AddAttribute(ItemAttribute.type, Ultra_Type.remove);
			GridItem.AddAttribute(ItemAttribute.sizeheight, 0.5);
			GridItem.AddAttribute(ItemAttribute.sizewidth, 0.5);

			using (var SubitemLinks = new AdvObjectItem("PageLinks", ComponentType.links))
			{
				SubitemLinks.Items = new AdvObjectItems();
				var PageLink = SubitemLinks.Items.Add("Back", ComponentType.button);
				// Back target: a request with _Source=detail in any case returns to the parent's
				// detail page, e.g. BusinessId 7 gives /Detail/?BusinessId=7. Otherwise BusinessId
				// 0 goes to the parent URL and any other id goes to the fixed business list.
				if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
				{
					PageLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/?BusinessId=" + BusinessId.ToString());
				}
				else if (BusinessId == 0)
				{
					PageLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
				}
				else
				{
					PageLink.Action = User.CreateUrl(RunOption, "/admin/business/list/");
				}
				PageLink.Title = new AdvObjectPart(User.Title(Titles.back));
				PageLink.Image = User.CreateIcon(RunOption, "/object/back.png");

				// The add link passes the current BusinessId, e.g. /insert/?BusinessId=7, and is
				// bound to the create role.
				PageLink = SubitemLinks.Items.Add("insert", ComponentType.button);
				PageLink.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId.ToString());
				PageLink.Title = new AdvObjectPart(User.Title(Titles.add));
				PageLink.Image = User.CreateIcon(RunOption, "/object/insert.png");
				PageLink.SetAccess(User, RunOption, AccessRole.create);

				// The page heading joins the localized beginning title and the business title with
				// a colon.
				var Title = User.Title(Titles.beginning) + ":" + Code.GetBusinessTitle(BusinessId);

				return UltraPage.ShowPage(User, RunOption,BaseUrl, Title, ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()), "Begin", "", "", SubitemLinks, BaseDetail);
			}
		}
	}

	/// <summary>
	/// Builds one tab per configured language. Only the tab matching the selected language gets
	/// content; the others carry just a /show/ link with their language name.
	/// </summary>
	public static ActionResult ShowBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		using (var Item = new AdvObjectItem("TabList", ComponentType.tab_list))
		{
			Item.Items = new AdvObjectItems();

			// The selected language defaults to the user's language name and is overridden by a
			// non-empty Language parameter; the match below ignores case.
			var Language = User.Language.LanguageName;
			if (!BaseDetail.IsNullOrEmpty("Language"))
			{
				Language = BaseDetail["Language"].ToString();
			}
			foreach (var BeginLanguage in Application.Languages)
			{
				var TabItem = Item.Items.Add(BeginLanguage.LanguageName, ComponentType.tab);
				TabItem.Title = new AdvObjectPart(BeginLanguage.LanguageTitle);
				TabItem.Image = User.CreateIcon(RunOption, "/langs/" + BeginLanguage.LanguageName + ".png");
				TabItem.Action = User.CreateUrl(RunOption, BaseUrl, "/show/?BusinessId=" + BusinessId.ToString() + "&language=" + BeginLanguage.LanguageName);

				if (string.Equals(BeginLanguage.LanguageName, Language, StringComparison.OrdinalIgnoreCase))
				{
					// EditBegin receives the same BaseDetail, so it resolves the record from
					// BusinessBeginId or the Language parameter on its own, not from this loop
					// variable.
					TabItem.Value = EditBegin(User, RunOption, BaseDetail, BusinessId);
				}
				TabItem.ItemIsCompiled = false;
			}

			return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
		}
	}

	/// <summary>
	/// Builds the settings form for one BusinessBegin with every field prefilled from Begin. The
	/// result is compiled before returning, and InsertBegin disposes its Begin only after this
	/// call.
	/// </summary>
	public static ActionResult FormSettings(AdvUser User, RunOption RunOption, BusinessBegin Begin, JsonList BaseDetail)
	{
		using (var Item = new AdvObjectItem("Form", ComponentType.form))
		{
			Item.Items = new AdvObjectItems();
			Item.Action = User.CreateUrl(RunOption, BaseUrl);
			Item.Class.Append(PlatformClass.FormAccess);

			// The business select allows multiple values, uses _GLOBAL_ as its defaultname and is
			// required; SaveBegin nevertheless overwrites the saved BusinessId with the route's
			// BusinessId.
			var BaseItem = Item.Items.Add("BusinessId", ComponentType.select);
			BaseItem.Value = new ActionResult(Begin.BusinessId.ToString());
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.business));
			BaseItem.Data = Application.Businesses.ToData(User, RunOption);
			BaseItem.AddAttribute(ItemAttribute.titlename, "BusinessName");
			BaseItem.AddAttribute(ItemAttribute.valuename, "BusinessId");
			BaseItem.AddAttribute(ItemAttribute.multiple, true);
			BaseItem.AddAttribute(ItemAttribute.size, 0);
			BaseItem.AddAttribute(ItemAttribute.defaultname, "_GLOBAL_");
			BaseItem.ItemIsRequired = true;

			// Language options use LanguageName as both title and value, and SaveBegin looks the
			// posted value up by that name in Application.Languages. A Begin without a Language
			// leaves this select without a value.
			BaseItem = Item.Items.Add("Language", ComponentType.select);
			if (Begin.Language != null)
			{
				BaseItem.Value = new ActionResult(Begin.Language.LanguageName);
			}
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.language));
			BaseItem.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
			BaseItem.AddAttribute(ItemAttribute.titlename, "LanguageName");
			BaseItem.AddAttribute(ItemAttribute.valuename, "LanguageName");
			BaseItem.ItemIsRequired = true;

			BaseItem = Item.Items.Add("LanguageActive", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.active));
			BaseItem.Value = new ActionResult(Begin.LanguageActive.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);
			BaseItem.AddAttribute(ItemAttribute.subtype, HtmlCheckBoxType.onoff.ToString());

			BaseItem = Item.Items.Add("BeginName", ComponentType.text);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.name));
			BaseItem.Value = new ActionResult(Begin.BeginName);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);
			BaseItem.ItemIsCompiled = false;

			BaseItem = Item.Items.Add("BeginTitle", ComponentType.text);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.title));
			BaseItem.Value = new ActionResult(Begin.BeginTitle);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);
			BaseItem.ItemIsCompiled = false;
			BaseItem.Note = new AdvObjectPart();
			BaseItem.Note.Items = new AdvObjectItems();
			BaseItem.ItemIsCompiled = false;
			var NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.title_note));

			NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.input));
			NoteItem.AddAttribute(ItemAttribute.click, "set('BeginTitle','[Title]');");

			BaseItem = Item.Items.Add("BeginProgram", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.program));
			// Program choices come from the current user's business rather than from BusinessId;
			// the value is BeginProgram converted to text.
			BaseItem.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.accept, ProgramVisible.rev);
			BaseItem.Value = new ActionResult(Begin.BeginProgram.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("BeginPage", ComponentType.text);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.page));
			BaseItem.Value = new ActionResult(Begin.BeginPage);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			BaseItem.ItemIsCompiled = false;

			BaseItem = Item.Items.Add("BeginDescription", ComponentType.textarea);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.description));
			BaseItem.Value = new ActionResult(Begin.BeginDescription);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			BaseItem.Class.Append("sp-hn-2");
			BaseItem.ItemIsCompiled = false;
			BaseItem.Note = new AdvObjectPart();
			BaseItem.Note.Items = new AdvObjectItems();
			NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.description_note));

			NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.input));
			NoteItem.AddAttribute(ItemAttribute.click, "set('BeginDescription','[Description]');");

			BaseItem = Item.Items.Add("BeginKeywords", ComponentType.textarea);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.keywords));
			BaseItem.Value = new ActionResult(Begin.BeginKeywords);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			BaseItem.Class.Append("sp-hn-2");
			BaseItem.ItemIsCompiled = false;
			BaseItem.Note = new AdvObjectPart();
			BaseItem.Note.Items = new AdvObjectItems();
			NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.keywords_note));

			NoteItem = BaseItem.Note.Items.Add("Label", ComponentType.label, HtmlLabelType.right);
			NoteItem.Value = new ActionResult(User.Title(Titles.input));
			NoteItem.AddAttribute(ItemAttribute.click, "set('BeginKeywords','[Keywords]');");

			BaseItem = Item.Items.Add("BeginRobots", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.robot));
			BaseItem.Value = new ActionResult(Begin.BeginRobots);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			// Robots options are four fixed meta-robots strings, passed as a plain string array.
			BaseItem.Data = UltraData.Create(User, RunOption, new[]
			{
				"INDEX,FOLLOW",
				"NOINDEX,NOFOLLOW",
				"NOINDEX,FOLLOW",
				"INDEX,NOFOLLOW"
			});

			BaseItem = Item.Items.Add("BeginGenerator", ComponentType.text);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.robot));
			BaseItem.Value = new ActionResult(Begin.BeginGenerator);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			BaseItem.ItemIsCompiled = false;

			BaseItem = Item.Items.Add("BeginStatistics", ComponentType.textarea);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.statistics));
			BaseItem.Value = new ActionResult(Begin.BeginStatistics);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);
			BaseItem.Class.Append("sp-hn-2 sp-html");
			BaseItem.ItemIsCompiled = false;

			// The theme select accepts several values; its options are supplied by
			// ThemesCompiler.ToData.
			BaseItem = Item.Items.Add("BeginThemes", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.theme));
			BaseItem.Value = new ActionResult(Begin.BeginThemes);
			BaseItem.Class.Append("sp-html");
			BaseItem.Data = ThemesCompiler.ToData(User, RunOption, true);
			BaseItem.AddAttribute(ItemAttribute.multiple, true);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("BeginEditor", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.editor));
			BaseItem.Value = new ActionResult(Begin.BeginEditor);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			// Each option list is a JsonArray of value and title pairs that is disposed right
			// after UltraData.Create has built the select's Data from it.
			using (JsonList Options = new JsonArray())
			{
				Options.Add("none", User.Title(Titles.none));
				Options.Add("nic", User.Title(Titles.nic_editor));
				Options.Add("ckeditor", User.Title(Titles.ck_editor));
				Options.Add("tiny_mce", User.Title(Titles.tiny_mce));
				BaseItem.Data = UltraData.Create(User, RunOption, Options);
			}

			BaseItem = Item.Items.Add("BeginAccess", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.accessing));
			BaseItem.Value = new ActionResult(Begin.BeginAccess);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			using (JsonList Options = new JsonArray())
			{
				// Access values are the strings 1 to 3, with titles that are not localized.
				Options.Add("1", "Public");
				Options.Add("2", "Registered");
				Options.Add("3", "Special");
				BaseItem.Data = UltraData.Create(User, RunOption, Options);
			}

			BaseItem = Item.Items.Add("BeginStatus", ComponentType.select);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.status));
			BaseItem.Value = new ActionResult(Begin.Status);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);
			using (JsonList Options = new JsonArray())
			{
				Options.Add("None", User.Title(Titles.none_status));
				Options.Add("Design", User.Title(Titles.design));
				Options.Add("Develop", User.Title(Titles.develop));
				Options.Add("Update", User.Title(Titles.update));
				Options.Add("Disable", User.Title(Titles.disable));
				BaseItem.Data = UltraData.Create(User, RunOption, Options);
			}

			// The checkboxes from here on each bind a boolean Begin flag through ToString, so
			// their values are the text True or False.
			BaseItem = Item.Items.Add("IsViewPortTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.view_port_config));
			BaseItem.Value = new ActionResult(Begin.IsViewPortTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsCompatibleEdge", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.compatible_edge));
			BaseItem.Value = new ActionResult(Begin.IsCompatibleEdge.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsBaseTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.base_config));
			BaseItem.Value = new ActionResult(Begin.IsBaseTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsCanonicalTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.canonical_config));
			BaseItem.Value = new ActionResult(Begin.IsCanonicalTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsShortLinkTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.short_link_config));
			BaseItem.Value = new ActionResult(Begin.IsShortLinkTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsKeywordTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.key_words_config));
			BaseItem.Value = new ActionResult(Begin.IsKeywordTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsLanguageTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.language_config));
			BaseItem.Value = new ActionResult(Begin.IsLanguageTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsRssTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.rss_config));
			BaseItem.Value = new ActionResult(Begin.IsRssTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsCompatibleHTML5", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.html5_config));
			BaseItem.Value = new ActionResult(Begin.IsCompatibleHTML5.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsSearchTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.search_config));
			BaseItem.Value = new ActionResult(Begin.IsSearchTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsOpenGraphTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.open_graph_config));
			BaseItem.Value = new ActionResult(Begin.IsOpenGraphTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			BaseItem = Item.Items.Add("IsTwitterTag", ComponentType.checkbox);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.twitter_config));
			BaseItem.Value = new ActionResult(Begin.IsTwitterTag.ToString());
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 6);

			// The submit button uses the /save/ action that Draw sends to SaveBegin. Its message
			// attribute names divMessageSave, the div added right after it, so the two ids must
			// stay in step.
			BaseItem = Item.Items.Add("Save", ComponentType.button, HtmlButtonType.submit);
			BaseItem.Title = new AdvObjectPart(User.Title(Titles.okay));
			BaseItem.Action = new ActionResult("/save/");
			BaseItem.Class.Append(PlatformClass.Save);
			BaseItem.Class.Append(PlatformClass.Form);
			BaseItem.AddAttribute(ItemAttribute.message, "divMessageSave");
			BaseItem.AddAttribute(ItemAttribute.type, Ultra_Type.save);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);

			BaseItem = Item.Items.Add("divMessageSave", ComponentType.div);
			BaseItem.AddAttribute(ItemAttribute.sizecolumn, 12);

			// The form is compiled against the parameter list the caller passed.
			return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
		}
	}

	/// <summary>
	/// Shows an empty form for a new record in the application's default language; unlike Show, the
	/// back link ignores _Source.
	/// </summary>
	public static ActionResult InsertBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		using (var Item = new AdvObjectItem("PageLinks", ComponentType.links))
		{
			Item.Items = new AdvObjectItems();
			var PageLink = Item.Items.Add("Back", ComponentType.button);
			if (BusinessId == 0)
			{
				PageLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
			}
			else
			{
				PageLink.Action = User.CreateUrl(RunOption, "/admin/business/list/");
			}
			PageLink.Title = new AdvObjectPart(User.Title(Titles.back));
			PageLink.Image = User.CreateIcon(RunOption, "/object/back.png");

			// The blank BusinessBegin is disposed when the using block ends, after FormSettings
			// has already compiled its values into the page.
			using (var Begin = new BusinessBegin(Application.Language.LanguageId))
			{
				return UltraPage.ShowPage(User, RunOption, BaseUrl,
					User.Title(Titles.beginning), FormSettings(User, RunOption, Begin, BaseDetail.GetList()),
					"Begin", "", "", Item, BaseDetail);
			}
		}
	}

	/// <summary>
	/// Resolves the record to edit in one of two ways and renders the settings form, or shows a
	/// not-found note when nothing is resolved.
	/// </summary>
	public static ActionResult EditBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		BusinessBegin Begin = null;

		// When a BusinessBeginId is present, only that id is tried; a value that does not parse,
		// e.g. "x", leaves Begin null and leads to the not-found note.
		if (!BaseDetail.IsNullOrEmpty("BusinessBeginId"))
		{
			int ItemId;
			if (int.TryParse(BaseDetail["BusinessBeginId"].ToString(), out ItemId))
			{
				Begin = BusinessBeginHandler.Load(User, RunOption, BusinessId, ItemId);
			}
		}
		else
		{
			// Without an id, the language comes from the Language parameter or the application
			// default. When the lookup by name returns null, Begin stays null and the not-found
			// note follows.
			var Language = Application.Language;
			if (BaseDetail["Language"] != null)
			{
				Language = Application.Languages[BaseDetail["Language"].ToString()];
			}
			if (Language != null)
			{
				Begin = BusinessBeginHandler.Get(User, RunOption, BusinessId, Language.LanguageId);
			}
			// When no stored record exists for that business and language, a fresh BusinessBegin
			// is used, so this form also serves to create the first record for a language.
			if (Begin == null && Language != null)
			{
				Begin = new BusinessBegin(Language.LanguageId);
			}

		}
		if (Begin != null)
		{
			using (var Item = new AdvObjectItem("PageLinks", ComponentType.links))
			{
				Item.Items = new AdvObjectItems();
				var PageLink = Item.Items.Add("Back", ComponentType.button);
				if (BusinessId == 0)
				{
					PageLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
				}
				else
				{
					PageLink.Action = User.CreateUrl(RunOption, "/admin/business/list/");
				}
				PageLink.Title = new AdvObjectPart(User.Title(Titles.back));
				PageLink.Image = User.CreateIcon(RunOption, "/object/back.png");

				return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.beginning), FormSettings(User, RunOption, Begin, BaseDetail.GetList()), "", "", "", Item, BaseDetail);
			}
		}
		else
		{
			return UltraPage.ShowNote(User, RunOption, ResultType.error, User.Title(Titles.error), User.Message(Messages.not_found), "", "", "");
		}
	}

	/// <summary>
	/// Returns the not-found error note for every request; no record is read or removed here.
	/// </summary>
	public static ActionResult DeleteBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		return UltraPage.ShowNote(User, RunOption, ResultType.error, User.Title(Titles.error), User.Message(Messages.not_found), "", "", "");
	}

	/// <summary>
	/// Saves a posted form. Language is required and must name an entry of Application.Languages. A
	/// missing key gives a form_error notice, an unknown name gives a data_error notice, and
	/// otherwise the handler's result decides the reply.
	/// </summary>
	public static ActionResult SaveBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		if (BaseDetail["Language"] != null)
		{
			var Language = Application.Languages[BaseDetail["Language"].ToString()];
			if (Language != null)
			{
				// Fields come from the posted list; BusinessId and Language are then replaced by
				// the route value and the resolved language object, so a posted BusinessId does
				// not decide where the record is saved.
				var Begin = new BusinessBegin(BaseDetail.GetList());
				Begin.BusinessId = BusinessId;
				Begin.Language = Language;

				var Result = BusinessBeginHandler.Save(User, RunOption, Begin);
				if (Result.ResultType == ResultType.success)
				{
					// Only a nonzero business id triggers InitialBegin on that business after a
					// successful save; id 0 skips the call.
					if (BusinessId != 0)
					{
						User.Business(RunOption, BusinessId).InitialBegin(User, RunOption);
					}
					// The success notice is extended with the form_not_close_on_success message
					// text.
					return JavaScript.ShowNotice(User, LogType.increase, Titles.begin, Messages.form_success_save, "", "")
					  .Append(User.Message(Messages.form_not_close_on_success));
				}
				else
				{
					// On failure, the handler's Result is passed through to the notice.
					return JavaScript.ShowNotice(User, RunOption, LogType.data_error, Titles.business_begin, Result);
				}
			}
			else
			{
				return JavaScript.ShowNotice(User, LogType.data_error, Titles.business_begin, Messages.language_not_found, "", "");
			}
		}
		else
		{
			return JavaScript.ShowNotice(User, LogType.form_error, Titles.business_begin, Messages.need_values, "", "");
		}
	}

	/// <summary>
	/// Exports one record as JSON under the key BusinessBegines: a list holding a single item whose
	/// children are the array form of SaveToJson's output. Both the loaded record and its JSON are
	/// disposed after ShowJson returns.
	/// </summary>
	private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId, Int32 BusinessBeginId)
	{
		using (var Begin = BusinessBeginHandler.Load(User, RunOption, BusinessId, BusinessBeginId))
		{
			ActionMessage Message;
			using (var BeginJson = BusinessBeginHandler.SaveToJson(User, RunOption, Begin, out Message))
			{
				var JsonDetail = new Json();
				var JsonBusines = JsonDetail.Add("BusinessBegines", "");
				JsonBusines.Type = DataType.list;
				JsonBusines.Items = new JsonArray();
				var ItemBusines = JsonBusines.Items.Add("", "");
				ItemBusines.Type = DataType.item;
				ItemBusines.Items = BeginJson.ToArray();
				return PortalPage.ShowJson(User, RunOption, JsonDetail.ToString(), Titles.business, BaseUrl, BaseUrl, BaseDetail);
			}
		}
	}

	/// <summary>
	/// Answers every import request with the invalid_action message.
	/// </summary>
	private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 BusinessId)
	{
		return new ActionResult(User.Message(Messages.invalid_action));
	}
}
