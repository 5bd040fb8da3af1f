/*
 * Serves the admin pages for the content entries of one program: a list with a search grid, insert
 * and edit forms, saving, deleting with a confirmation step, and a JSON export of a single entry.
 * Draw reads the action from the request and dispatches it. The list page embeds the search form,
 * and that form embeds the first grid page, so one request renders all three. Insert and edit both
 * render the same form, which posts to "/save/"; delete first renders a hidden-field form and then
 * acts when that form is posted back with Confirm set. Every URL is built from the shared static
 * BaseUrl.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Web;


/// <summary>
/// Static and stateless apart from BaseUrl; each method takes the current user, run options and
/// request parameters and returns a compiled ActionResult, not a stored object.
/// </summary>
internal static class ManageProgramContent
{
    /// <summary>
    /// Code.GetActionType is called again with the same arguments in the default branch, so each
    /// call must resolve to the same action string for the nested dispatch to agree with the outer
    /// one.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
		switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
		{
			// An empty action, as for a plain visit to BaseUrl, shows the list page.
			case "":
				return Show(User, RunOption, BaseDetail, SelectProgram);

			case "search":
				return SearchContent(User, RunOption, BaseDetail, SelectProgram);
                                                            
			case "show":
				return ShowContent(User, RunOption, BaseDetail, SelectProgram);
                   
			case "insert":
				return InsertContent(User, RunOption, BaseDetail, SelectProgram);
              
			case "save":
				return SaveContent(User, RunOption, BaseDetail, SelectProgram);

			case "exportall":
				return ExportAll(User, RunOption, BaseDetail);

			// Commands that act on a single entry land here and need an integer ProgramContentId.
			// A content type's name (where save and delete send back to) shows the list. Otherwise,
			// if the id is missing or not a number, control breaks out to the invalid-command
			// notice below.
			default: // Any other command
				// ignoreCase is true, so an action such as "text" matches ProgramContentType.Text.
				// Enum.TryParse also accepts numeric strings, so an action like "3" shows the list
				// as well.
				if (Enum.TryParse(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl), true, out ProgramContentType _))
				{
					return Show(User, RunOption, BaseDetail, SelectProgram);
				}
				// A missing ProgramContentId gives a null string, TryParse fails, and control
				// reaches the break below.
				if (int.TryParse(BaseDetail["ProgramContentId"]?.ToString(), out int ProgramContentId))
				{
					switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
					{
						case "export":
							return ExportContent(User, RunOption, BaseDetail, ProgramContentId);

						case "edit":
							return EditContent(User, RunOption, BaseDetail, SelectProgram, ProgramContentId);

						case "delete":
							return DeleteContent(User, RunOption, BaseDetail, SelectProgram, ProgramContentId);
                        
					}

					// The id parsed but the command is not export, edit or delete, so this returns
					// a plain InvalidAction message instead of the notice script below.
					return new ActionResult(User.Message(Messages.InvalidAction));
				}
				break;
		}
        
		// Reached only through the break in the default branch, when the command is neither a
		// content type name nor carries a numeric ProgramContentId.
		return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.AdvSerie), User.Message(Messages.InvalidCommand), "");
	}

    // Show
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // PageLinks is disposed when the using block ends, after UltraPage.ShowPage has built the
        // result from it.
        using(AdvObjectItem PageLinks = new("PageLinks",ComponentType.Control_Flow_PageLinks))
        {
			PageLinks.Items = new();

			AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.None);
			// With "_Source=detail" (any case) Back returns to the program detail page by id;
			// otherwise it goes to the program's advance page by name.
			if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
			{
				Back.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
			}
			else
			{
				Back.Action = User.CreateUrl(RunOption, "/admin/program/advance/" + SelectProgram.ProgramName + "/");
			}
			Back.Title = new(User.Title(Titles.GoBack));
			Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            AdvObjectItem Update = PageLinks.Items.Add("Update", ComponentType.Link, HtmlButtonType.None);
			Update.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?ProgramId=" + SelectProgram.ProgramId.ToString());
			Update.Title = new(User.Title(Titles.Update));
			Update.Image =  User.CreateIcon(RunOption, "/object/update.png");
			Update.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Save);

			AdvObjectItem Enter = PageLinks.Items.Add("Enter", ComponentType.Link, HtmlButtonType.None);
			Enter.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
			Enter.Title = new(User.Title(Titles.Enter));
			Enter.Image = User.CreateIcon(RunOption, "/object/insert.png");
			Enter.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Insert.ToString());
			// Only Enter is passed to SetAccess here, with the Insert role.
			Enter.SetAccess(User, RunOption, AccessRole.Insert);

            // The page title is the localized content title, a colon, then the program's title
            // from Code.GetProgramTitle.
            string Title = User.Title(Titles.ProgramContent) + ":" + Code.GetProgramTitle(User, SelectProgram);

			// The page body is ShowContent's compiled form, which already holds the first grid
			// page.
			return UltraPage.ShowPage(User, RunOption
								, User.GetUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString())
								, Title
								, ShowContent(User, RunOption, BaseDetail, SelectProgram)
								, ""
								, ""
								, ""
								, PageLinks
								, BaseDetail);
		}


	}


    // Content Functions
    private static ActionResult ShowContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
	{
		// Builds the search form; the three filter fields post with the Search link, and all share
		// tab index 6.
		using (AdvObjectItem Page = new("Page", ComponentType.Division))
		{
			Page.Items = new AdvObjectItems();

			AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
			Form.Items = new AdvObjectItems();
			Form.Action = User.CreateUrl(RunOption, BaseUrl);
			Form.Class.Append(PlatformClass.Width_100_Percent);

			AdvObjectItem ContentName = Form.Items.Add("ContentName", ComponentType.TextBox);
			ContentName.Title = new(User.Title(Titles.Name));
			ContentName.AddAttribute(ItemAttribute.TabIndex, 6);

			AdvObjectItem ContentText = Form.Items.Add("ContentText", ComponentType.TextBox);
			ContentText.Title = new(User.Title(Titles.Text));
			ContentText.AddAttribute(ItemAttribute.TabIndex, 6);

			AdvObjectItem ContentType = Form.Items.Add("ContentType", ComponentType.List);
			ContentType.Title = new(User.Title(Titles.Type));
			// The type list is filled from the ProgramContentType enum through Code.ToData, the
			// same source ContentForm uses.
			ContentType.Data = Code.ToData(User, RunOption, typeof(ProgramContentType));
			ContentType.AddAttribute(ItemAttribute.TabIndex, 6);

			AdvObjectItem Search = Form.Items.Add("Search", ComponentType.Link, HtmlButtonType.Button);
			Search.Title = new(User.Title(Titles.Search));
			// The relative "/search/" action is posted with the form fields. The returned grid
			// replaces the contents of divResult, named by the Ultra_Target attribute.
			Search.Action = new("/search/");
			Search.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Insert.ToString());
			Search.AddAttribute(ItemAttribute.Ultra_Target, "divResult");
			Search.Class.Append(PlatformClass.Portal_Ultra_Button_Animate);
			Search.Class.Append(PlatformClass.Bottom_Margin_10);

			AdvObjectItem divResult = Form.Items.Add("divResult", ComponentType.Division);
			// divResult is pre-filled with a grid here so results show before any search is
			// posted; a later search replaces this content.
			divResult.Value = SearchContent(User, RunOption, BaseDetail, SelectProgram);

			return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
		}
	}
    /// <summary>
    /// Loads one page of entries for the program, with the page number taken from the request by
    /// Code.GetPageIndex, and renders them as a grid with edit, delete and export links.
    /// </summary>
    private static ActionResult SearchContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
	{
		int PageIndex = Code.GetPageIndex(BaseDetail.GetList());

        using (AdvObjectItem Grid = new("Grid", ComponentType.Container_Grid))
        {
    		// Data and Grid.Data refer to the same object, and it is disposed when this using
    		// block ends, after Compile has returned.
    		using (AdvData Data = Grid.Data = ProgramContentHandler.Loads(User, RunOption, SelectProgram, PageIndex, out int RecordCount).ToData(User, RunOption))
    		{
    		Grid.Items = new AdvObjectItems();

    		AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Cell);
    		Row.Title = new(User.Title(Titles.Serial));
    		// Bracketed tokens here and in the link URLs are passed unchanged to
    		// ElementCompiler.Compile; [ProgramContentId] becomes the id that Draw parses for
    		// edit, delete and export.
    		Row.Value = new("[inc(_index)]");
    		Row.Class.Append("sp-center");
    		Row.ItemWidth = 35;

    		AdvObjectItem ContentName = Grid.Items.Add("ContentName", ComponentType.Cell);
    		ContentName.Title = new(User.Title(Titles.Name));
    		ContentName.ItemWidth = 150;

    		AdvObjectItem ContentType = Grid.Items.Add("ContentType", ComponentType.Cell);
    		ContentType.Title = new(User.Title(Titles.Type));
    		ContentType.ItemWidth = 70;

    		AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Link, HtmlButtonType.None);
    		Edit.Title = new(User.Title(Titles.Edit));
    		Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?programId=" + SelectProgram.ProgramId.ToString() + "&ProgramContentId=[ProgramContentId]");
    		Edit.ItemWidth = 35;
    		// Edit and Delete are passed to SetAccess with their own roles, Edit and Delete.
    		Edit.SetAccess(User, RunOption, AccessRole.Edit);

    		AdvObjectItem Delete = Grid.Items.Add("Delete", ComponentType.Link, HtmlButtonType.None);
    		Delete.Title = new(User.Title(Titles.Delete));
    		Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?programId=" + SelectProgram.ProgramId.ToString() + "&ProgramContentId=[ProgramContentId]");
    		Delete.ItemWidth = 35;
    		Delete.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Delete);
    		Delete.AddAttribute(ItemAttribute.OpacityDefault, 0.6);
    		Delete.AddAttribute(ItemAttribute.OpacityHover, 0.6);
    		Delete.SetAccess(User, RunOption, AccessRole.Delete);

    		AdvObjectItem Export = Grid.Items.Add("Export", ComponentType.Link, HtmlButtonType.None);
    		Export.Title = new(User.Title(Titles.Export));
    		Export.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?programId=" + SelectProgram.ProgramId.ToString() + "&ProgramContentId=[ProgramContentId]");
    		Export.ItemWidth = 35;

    		return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
    		}
        }
	}
	/// <summary>
	/// Takes a JsonList so it can be filled either from the request (insert) or from a stored entry
	/// converted with ToDetail (edit); each field gets a value only when its key is present.
	/// </summary>
	private static ActionResult ContentForm(AdvUser User, RunOption RunOption, JsonList BaseDetail, ProgramInfo SelectProgram)
	{
        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
    		Form.Items = new AdvObjectItems();
    		Form.Action = User.CreateUrl(RunOption, BaseUrl);
    		Form.Class.Append(PlatformClass.Width_100_Percent);
    		

    		// The hidden ProgramContentId and ProgramId travel with the posted form to
    		// SaveContent, which builds the entry from the posted list.
    		AdvObjectItem ProgramContentId = Form.Items.Add("ProgramContentId", ComponentType.Hidden);
    		if (BaseDetail["ProgramContentId"] != null)
    		{
	    		ProgramContentId.Value = new(BaseDetail["ProgramContentId"].ToString());
    		}
    		
    		AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
    		ProgramId.Title = new(User.Title(Titles.AdvProgram));
    		if (BaseDetail["ProgramId"] != null)
            {
				ProgramId.Value = new(BaseDetail["ProgramId"].ToString());
    		}

    		AdvObjectItem ContentName = Form.Items.Add("ContentName", ComponentType.TextBox);
    		ContentName.Title = new(User.Title(Titles.Name));
    		if (BaseDetail["ContentName"] != null)
            {
				ContentName.Value = new(BaseDetail["ContentName"].ToString());
    		}

    		AdvObjectItem ContentType = Form.Items.Add("ContentType", ComponentType.List);
            ContentType.Title = new(User.Title(Titles.Type));
    		ContentType.Data = Code.ToData(User, RunOption, typeof(ProgramContentType));
			if (BaseDetail["ContentType"] != null)
            {
				ContentType.Value = new(BaseDetail["ContentType"].ToString());
    		}


			AdvObjectItem ContentText;
            // Uses the rich HTML editor only when a business is set for this run and its options
            // enable it; otherwise a plain text area is used.
            if ((User.Business(RunOption) != null) && User.Business(RunOption).Option.HtmlEditor)
            {
                ContentText = Form.Items.Add("ContentText", ComponentType.HtmlEditor);
            }
            else
            {
                ContentText = Form.Items.Add("ContentText", ComponentType.TextArea);
            }
            ContentText.Title = new(User.Title(Titles.Text));
    		if (BaseDetail["ContentText"] != null)
            {
				ContentText.Value = new(BaseDetail["ContentText"].ToString());
    		}
			ContentText.Class.Append("sp-hn-3");

			AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Button);
			Save.Title = new(User.Title(Titles.Save));
    		// Save posts the form to "/save/", and the script that SaveContent returns is placed
    		// in divMessage.
    		Save.Action = new("/save/");
    		Save.Class.Append(PlatformClass.Portal_Ultra_Button_Animate);
    		Save.Class.Append(PlatformClass.Portal_Ultra_Button_Save);
    		Save.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Save);
    		Save.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

    		AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Division);

    		return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
		}
	}
	/// <summary>
	/// Renders the empty content form under a Back link to this program's list; any ContentName,
	/// ContentType or ContentText already in the request pre-fills the matching field.
	/// </summary>
	private static ActionResult InsertContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
	{
		using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Control_Flow_PageLinks))
        {
    		PageLinks.Items = new();

    		AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.None);
    		Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
    		Back.Title = new(User.Title(Titles.GoBack));
    		Back.Image = User.CreateIcon(RunOption, "/object/back.png");

    		ProgramContentType ProgramContentType = ProgramContentType.Text;
    		if ((BaseDetail["ContentType"] != null) && int.TryParse(BaseDetail["ContentType"].ToString(), out int TypeId))
    		{
    			ProgramContentType = (ProgramContentType)TypeId;
    		}

    		// BaseDetail.GetList() is passed to ContentForm, so request keys decide the pre-filled
    		// values.
    		return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ProgramContent), ContentForm(User, RunOption, BaseDetail.GetList(), SelectProgram), "", "", "", PageLinks, BaseDetail);
		}
	}
    /// <summary>
    /// Loads the entry by id; when it exists, the form is filled from its stored values, otherwise
    /// an error note suggests the program has expired.
    /// </summary>
    private static ActionResult EditContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramContentId)
    {
    	using (ProgramContent Content = ProgramContentHandler.LoadContent(User, RunOption, ProgramContentId))
		{
    		if (Content != null)
    		{
				using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Control_Flow_PageLinks))
                {
    				PageLinks.Items = new();

    				AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.None);
    				Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
    				Back.Title = new(User.Title(Titles.GoBack));
    				Back.Image = User.CreateIcon(RunOption, "/object/back.png");

    				// ToDetail turns the stored entry into the key/value shape ContentForm reads,
    				// so field names must match the form's item names.
    				Json ProgramContent = Content.ToDetail();

    				return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ProgramContent), ContentForm(User, RunOption, ProgramContent, SelectProgram), "", "", "", PageLinks, BaseDetail);
				}
            }
    		else
    		{
    			return UltraPage.ShowNote(User
    							, RunOption
    							, ResultType.Error
    							, Titles.Add
    							, Messages.InvalidProgram
    							, new Enum[] { Suggestions.ProgramExpired }
    							, ""
    							, "");
    		}
		}
	}
	/// <summary>
	/// Works in two steps. Without Confirm it returns a small form of hidden fields; posting that
	/// form comes back here with Confirm=true and performs the delete.
	/// </summary>
	private static ActionResult DeleteContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramContentId)
	{
		using (ProgramContent Content = ProgramContentHandler.LoadContent(User, RunOption, ProgramContentId))
        {
        	if (Content == null)
        	{
        		// Draw already parsed the id, but a missing entry still ends here with an error
        		// notice.
        		return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.InvalidProgram), "");
        	}

        	// For example, ProgramId 12 with a Text entry gives "ProgramId=12&ContentType=Text".
        	string ParameterSegment = "ProgramId=" + SelectProgram.ProgramId.ToString() + "&ContentType=" + Content.ContentType.ToString();

        	if (BaseDetail["Confirm"] != null)
        	{
        		// A Confirm value that Code.CheckBoolean reads as false only shows the
        		// delete-confirmation notice; nothing is removed.
        		if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
        		{
        			SqlResult Result = ProgramContentHandler.DeleteContent(User, RunOption, Content);

        			if (Result.ResultType == ResultType.Successful)
        			{
        				// On success the browser is sent to BaseUrl + type name, e.g.
        				// "/admin/program/content/Text/?ProgramId=12&ContentType=Text", which Draw
        				// routes to the list page through the enum-name check.
        				return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.AdvSerie), User.Message(Messages.Remove), "")
        								 .Append(JavaScript.ShowPage(BaseUrl + Content.ContentType.ToString() + "/?" + ParameterSegment, ""));
        			}
        			else
        			{
        				return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result);
        			}
        		}
        		else
        		{
        			return JavaScript.ShowNotice(LogType.Stop, User.Message(Messages.DeleteConfirmation), User.Title(Titles.Confirm), "");
        		}
        	}
            else
            {
				using (AdvObjectItem Page = new("Page", ComponentType.Division))
				{
					Page.Items = new AdvObjectItems();

					AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
					Form.Items = new AdvObjectItems();
					Form.Action = User.CreateUrl(RunOption, BaseUrl);

					// Confirm=true and ProgramContentId are both required on the resubmission:
					// Draw needs the id to reach delete, and this method needs Confirm to act.
					AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
					Confirm.Value = new("true");

					AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
					ProgramId.Value = new(SelectProgram.ProgramId.ToString());

					AdvObjectItem ContentIdItem = Form.Items.Add("ProgramContentId", ComponentType.Hidden);
					ContentIdItem.Value = new(ProgramContentId.ToString());

					AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Button);
					Delete.Title = new(User.Title(Titles.Delete));
					Delete.Action = new("/delete/");
					Delete.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Program_Save);
					Delete.AddAttribute(ItemAttribute.Ultra_Target, "Message");

					// Message is a sibling of the form on Page, and it receives the response
					// script named by Ultra_Target.
					AdvObjectItem Message = Page.Items.Add("Message", ComponentType.Division);

					return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
				}
            }
         
        }
	}
    /// <summary>
    /// Builds the entry from the posted fields and saves it through ProgramContentHandler.Save.
    /// </summary>
    private static ActionResult SaveContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        using (ProgramContent Content = new(BaseDetail.GetList()))
        {
			// ProgramId is set from the selected program, replacing any posted ProgramId value.
			Content.ProgramId = SelectProgram.ProgramId;
			SqlResult Result = ProgramContentHandler.Save(User, RunOption, Content);

			if (Result.ResultType == ResultType.Successful)
			{
				// When the request carries an Output key, only the new record id is returned as
				// text (e.g. "57"), for callers that need the id rather than a script.
				if (BaseDetail["Output"] != null)
				{
					long ProgramContentId = Result.ResultId;
					return new(ProgramContentId.ToString());
				}
				else
				{
					// Otherwise the reply shows a notice, closes the dialog and opens the list for
					// the saved entry's type, e.g. BaseUrl + "Text/?ProgramId=12".
					return JavaScript.ShowNotice(User, LogType.Successful, Titles.AdvSerie, Messages.SuccessfulSave, "", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + Content.ContentType.ToString() + "/?ProgramId=" + SelectProgram.ProgramId.ToString(), ""));
				}
			}
			else
			{
				// On failure the handler's error notice is followed by the Backup message text.
				return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result).Append(User.Message(Messages.Backup));
			}
		}
	}
    /// <summary>
    /// Returns only the Processing message; no entries are read here.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		return new ActionResult(User.Message(Messages.Processing));
	}
    /// <summary>
    /// Loads one entry, converts it with ProgramContentHandler.SaveToJson, and wraps it for display
    /// as JSON.
    /// </summary>
    private static ActionResult ExportContent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramContentId)
	{
		using (ProgramContent Content = ProgramContentHandler.LoadContent(User, RunOption, ProgramContentId))
        {
			using (Json ContentJson = ProgramContentHandler.SaveToJson(User, RunOption, Content, out ActionMessage Message))
			{
				using (Json Project = new())
                {
    				// Builds {"ProgramContents": [ [ ...entry... ] ]}: a class item holding an
    				// array whose single unnamed element is the entry's JSON array.
    				JsonItem ProgramContents = Project.Add("ProgramContents", "");
    				ProgramContents.Type = DataType.Class;
    				ProgramContents.Items = new JsonArray();
    				JsonItem ProgramContent = ProgramContents.Items.Add("", "");
    				ProgramContent.Type = DataType.JsonArray;
    				ProgramContent.Items = ContentJson.ToArray();

    				return PortalPage.ShowJson(User, RunOption, Project.ToString(), Titles.Add, BaseUrl, BaseUrl, BaseDetail);
				}
            }
        }
	}
    
    /// <summary>
    /// Shared by every URL in this class; concatenations such as BaseUrl + "Text" + "/?..." rely on
    /// its trailing slash.
    /// </summary>
    static string BaseUrl = "/admin/program/content/";
}
