/*
 * Serves the admin screens for browsing a business's repository programs and syncing their
 * database models and objects with the running system. Draw reads an action segment relative to
 * BaseUrl; when it is empty it lists the programs as cards, otherwise it resolves the program
 * named by the ProgramCode parameter and dispatches to a handler. The database and object handlers
 * read a deeper segment relative to their own sub-URL and dispatch again, so routing is nested
 * three levels deep. Page handlers build a tree of AdvObjectItem components, compile it with
 * ElementCompiler and wrap it in UltraPage.ShowPage with a Back link. The receive and refresh
 * actions instead return JavaScript notices meant for Ajax buttons.
 */
using System;
using System.Data;

static class ManageRepositoryProgram
{
    /// <summary>
    /// Route prefix shared by every handler: action segments are resolved relative to it and most
    /// generated links start from it, so changing it moves every sub-route of this screen at once.
    /// </summary>
    static string BaseUrl = "/admin/repository/program/";

    /// <summary>
    /// Entry point for the whole screen. An empty action draws the program list; a recognised
    /// action returns that handler's page directly. Program lookup happens before the switch, so
    /// every non-empty action needs a ProgramCode that resolves, even one the switch does not
    /// handle.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //-------Semantics
        //-------Action
		//-------@!---------Object
		string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		// Anything non-empty is treated as a per-program action, and the values it is matched
		// against below are single segments such as detail or release.
		if (!string.IsNullOrEmpty(ActionType))
		{
			//-------Programs
			//-------  programs({ProgramCode})
			//-------    detail
			//-------    releases
			//-------    release
			//-------    objects
			//-------    object
			//-------    compare(objectcode)
            //-------      source
            //-------      desc
			//-------    object refresh
			//-------    database
			//-------      compare
            //-------@!---------Code is Program Code
			ProgramBase SelectProgram = User.Programs(RunOption).GetByCode(BaseDetail.Get("ProgramCode"));
			// The program is looked up only in User.Programs(RunOption), so a code outside that
			// collection is refused here with a parameter warning rather than reaching any
			// handler.
			if (SelectProgram == null)
			{
				// The log entry names ProgramRelease as its source whichever action was requested,
				// so every lookup failure on this screen is logged under that name.
				Application.Savelog(User, RunOption, LogType.Warning, ResultType.Parameter, "", "ProgramRelease", "Cannot find ProgramCode");
				return UltraPage.ShowWarning
				(
					User,
					RunOption,
					"",
					"",
					Titles.Release, Messages.ParameterIsNotValid, new Enum[] { Suggestions.CheckParameters },
					"",
					"",
					null,
					BaseDetail
				);
			}
			// A non-empty action that matches no case is not an error: control leaves the switch
			// and drops through to the program list below, after the program lookup has already
			// succeeded.
			switch (ActionType)
			{
				//-------programs/detail
				case "detail":
					return Detail(User, RunOption, BaseDetail, SelectProgram);
				
				//-------programs/releases
				case "releases":
					// Lists the program's releases. Each release card links back through the
					// "release" case with a ProgramReleaseId parameter.
					return Releases(User, RunOption, BaseDetail, SelectProgram);
				
				//-------programs/release
				case "release":
					// Runs the release web-service call for the selected program and shows its
					// outcome.
					return Release(User, RunOption, BaseDetail, SelectProgram);
				
				//-------programs/analyze/database
				case "database":
					// Database analysis has its own nested routing; "compare" below that prefix
					// opens the model comparison window.
					return AnalyzeDataBase(User, RunOption, BaseDetail, SelectProgram);
				
				//-------programs/analyze/object
				case "object":
					// Object analysis also nests routing, handling compare, receive and refresh,
					// with compare nesting again for source and desc.
					return AnalyzeObject(User, RunOption, BaseDetail, SelectProgram);
				
				//-------programs/summary
				case "summary":
					// Summary is the landing page each program card links to, and it hosts tool
					// panels that point back to the release, database and object actions.
					return Summary(User, RunOption, BaseDetail, SelectProgram);
			}
		}
        		
        //-------@b-User
        //-------@b-Repository 
        //-------  Program
        using (Programs Programs = RepositoryBusiness.GetPrograms(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage ActionMessage))
		{
			// A null collection means the repository call failed, and the note carries its
			// ActionMessage instead of a page. An empty but non-null collection is handled further
			// down inside the page.
			if (Programs == null)
			{
				// Shown without the page frame or Back link, unlike the empty-list case.
				return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), ActionMessage.Note.ToString(), "", "", "");
			}
			
			//-------@Page
			using (AdvObjectItem ScreenTable = new AdvObjectItem("Page", ComponentType.Page))
			{
				// Items is assigned before any Add call. Every container in this file follows the
				// same pattern before children are added.
				ScreenTable.Items = new AdvObjectItems();

				//-------@Section
				if (Programs.Count > 0)
				{
					AdvObjectItem gridObject = ScreenTable.Items.Add("Section", ComponentType.Section);
					gridObject.Items = new AdvObjectItems();
					gridObject.AddAttribute(ItemAttribute.Style, HtmlSectionType.Zone1.ToString());
					// The section's Data holds one row per program; Select is called with NoMatter
					// for both arguments. The single card defined below is the template drawn for
					// each row.
					gridObject.Data = ProgramHandler.ToData(User, RunOption, Programs.Select(ProgramChoice.NoMatter, ProgramVisible.NoMatter));
					
					//-------@Card
					AdvObjectItem cardObject = gridObject.Items.Add("Card", ComponentType.Card);
					// Bracketed text such as [ProgramIcon] is written literally here; it names a
					// field of the bound program rows, so each card shows its own program.
					cardObject.Image = new AdvObjectImage("[ProgramIcon]");
					cardObject.Title = new AdvObjectPart("[ProgramTitle]([ProgramVersion])");
					// The card click goes to the summary action with the row's program code. It
					// uses UltraUrl.Combine, while the footer buttons below build their links with
					// User.CreateUrl.
					cardObject.AddAttribute(ItemAttribute.Action, UltraUrl.Combine(BaseUrl, "/Summary/?ProgramCode=[ProgramCode]"));
					cardObject.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Options);
					cardObject.AddAttribute(ItemAttribute.Class, "sp-c-3");
                    // The footer gets a fresh item collection so the button group can be attached
                    // to it.
                    cardObject.Footer.Items = new AdvObjectItems();
					

					//-------@Buttons
					ObjectItem actionsObject = cardObject.Footer.Items.Add("Buttons", ComponentType.Buttons, HtmlMenuType.ActionLinks);
					
					//-------Detail
					ObjectItem detailItem = actionsObject.AddItem("detail", ComponentType.PictureMenuItem, HtmlPictureType.Square80);
					// Opens the detail action in a Window target. The Left and Top attributes of
					// 0.8 are passed only for this button and for the grid Compare buttons.
					detailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramCode=[ProgramCode]");
					detailItem.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/detail.png"));
					detailItem.Title = new AdvObjectPart(User.Title(Titles.Details));
					detailItem.Class.Append("sp-icon");
					detailItem.AddAttribute(ItemAttribute.LabelClass, "sp-link-icon");
					// Prefixing the empty string converts the Ultra_Type value to text for the
					// attribute, the same way as the other buttons do.
					detailItem.AddAttribute(ItemAttribute.AreaTarget, "" + Ultra_Type.Window);
					detailItem.AddAttribute(ItemAttribute.Left, 0.8);
					detailItem.AddAttribute(ItemAttribute.Top, 0.8);
					
					//-------Release
					detailItem = actionsObject.AddItem("release", ComponentType.PictureMenuItem, HtmlPictureType.Square80);
					detailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/release/?ProgramCode=[ProgramCode]");
					detailItem.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/release.png"));
					detailItem.Title = new AdvObjectPart(User.Title(Titles.Release));
					detailItem.Class.Append("sp-icon");
					detailItem.AddAttribute(ItemAttribute.LabelClass, "sp-link-icon");
					detailItem.AddAttribute(ItemAttribute.AreaTarget, "" + Ultra_Type.Options);

					//-------@Database
					detailItem = actionsObject.AddItem("database", ComponentType.PictureMenuItem, HtmlPictureType.Square80);
					// The database and object buttons lead to the nested analysis handlers, which
					// then read their own second-level action.
					detailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/database/?ProgramCode=[ProgramCode]");
					detailItem.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/database.png"));
					detailItem.Title = new AdvObjectPart(User.Title(Titles.DataBase));
					detailItem.Class.Append("sp-icon");
					detailItem.AddAttribute(ItemAttribute.LabelClass, "sp-link-icon");
					detailItem.AddAttribute(ItemAttribute.AreaTarget, "" + Ultra_Type.Options);

					//-------@Object
					detailItem = actionsObject.AddItem("Object", ComponentType.PictureMenuItem, HtmlPictureType.Square80);
					detailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Object/?ProgramCode=[ProgramCode]");
					detailItem.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/Object.png"));
					detailItem.Title = new AdvObjectPart(User.Title(Titles.Object));
					detailItem.Class.Append("sp-icon");
					detailItem.AddAttribute(ItemAttribute.LabelClass, "sp-link-icon");
					detailItem.AddAttribute(ItemAttribute.AreaTarget, "" + Ultra_Type.Options);
				}
				else
				{
					// With no programs, the page shows a note in place of the card section. The
					// page is still compiled and returned with its Back link.
					ScreenTable.Value = UltraPage.ShowNote(User, RunOption, ResultType.Information, "Programs", "Empty Data", "", "", "");
				}
				
				//--------@Back
				using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
				{
					Links.Items = new AdvObjectItems();
					AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
					// Back leaves this screen for the repository root, one level above BaseUrl.
					backObject.Action = User.CreateUrl(RunOption, "/admin/repository/");
					backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
					backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");
					
					//-------!!@Page
					return UltraPage.ShowPage
					(
						User,
						RunOption,
						"/admin/repository/programs/",
						User.Title(Titles.Repositories),
						ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, null, BaseDetail.GetList()),
                        "",
                        "Repository",
						"",
						Links,
                        BaseDetail
					);
				}
			}
		}
    }
	
	//========================================================================== Detail
	static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
        //-------@Result
        ActionResult Result = new ActionResult(ResultType.Ok);
		
		//-------@ProgramInfo 
		//-------  SelectProgram.ProgramCode
		//-------  ProgramVersion
        //-------@b-User
        //-------@b-Business
        //-------@b-Repository
        using (ProgramInfo SpecProgram = RepositoryProgram.Get(User, RunOption, User.Business(RunOption).BusinessCode, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), out ActionMessage ActionMessage))
		{
			// The repository is asked for this program at its current version string. A null
			// result shows only the ActionMessage note, but the method still falls through to the
			// Back-link page.
			if (SpecProgram == null)
			{
				Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), ActionMessage.Note.ToString(), "", "", ""));
			}
			else
			{
				//-------@Page
				using (AdvObjectItem ScreenTable = new AdvObjectItem("Page", ComponentType.Panel))
				{
					// Shown as a panel of read-only text fields. Unlike the list page, this panel
					// has no bound Data, so every value is taken directly from SpecProgram.
					ScreenTable.Items = new AdvObjectItems();
					
					//-------Code
					AdvObjectItem Item = ScreenTable.Items.Add("Code", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Code));
					// Each field wraps its value in an ActionResult, so the compiler renders it as
					// content and not as a template.
					Item.Value = new ActionResult(SpecProgram.ProgramCode);
                    
					//-------Name
					Item = ScreenTable.Items.Add("Name", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Name));
					Item.Value = new ActionResult(SpecProgram.ProgramName);

					//-------Title
					Item = ScreenTable.Items.Add("Title", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Title));
					Item.Value = new ActionResult(SpecProgram.ProgramTitle);
				    
					//-------Icon
					Item = ScreenTable.Items.Add("Icon", ComponentType.PictureMenuItem);
					Item.Title = new AdvObjectPart(User.Title(Titles.Image));
					Item.Image = new AdvObjectImage(SpecProgram.ProgramIcon);

					//-------Note
					Item = ScreenTable.Items.Add("Note", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Note));
					Item.Value = new ActionResult(SpecProgram.ProgramNote);

					//-------Active
					Item = ScreenTable.Items.Add("Active", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Publishable));
					// ProgramActive is labelled with the Publishable title, and ProgramVisible
					// below is labelled Visibility.
					Item.Value = new ActionResult(SpecProgram.ProgramActive.ToString());

					//-------Visible
					Item = ScreenTable.Items.Add("Visible", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Visibility));
					Item.Value = new ActionResult(SpecProgram.ProgramVisible.ToString());

					//-------Order
					Item = ScreenTable.Items.Add("Order", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Order));
					Item.Value = new ActionResult(SpecProgram.ProgramOrder.ToString());

					//-------File
					Item = ScreenTable.Items.Add("File", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.File));
					// ProgramFile is converted to text like the numeric and flag fields. Code,
					// name, title and note are passed as they are.
					Item.Value = new ActionResult(SpecProgram.ProgramFile.ToString());

					//-------Version
					Item = ScreenTable.Items.Add("Version", ComponentType.Text);
					Item.Title = new AdvObjectPart(User.Title(Titles.Version));
					Item.Value = new ActionResult(SpecProgram.ProgramVersion.ToString());
					// The version field gets an empty child collection; no items are added to it
					// in this method.
					Item.Items = new AdvObjectItems();
					
					//-------URL
					AdvObjectItem UrlObject = ScreenTable.Items.Add("Change", ComponentType.Button);
					UrlObject.Title = new AdvObjectPart(User.Title(Titles.Edit));
					// The program code is concatenated directly into the URL rather than left as a
					// [ProgramCode] placeholder, because this page shows one program with no bound
					// rows.
					UrlObject.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?ProgramCode=" + SelectProgram.ProgramCode);
					// The Ajax target asks for the change response in the background instead of
					// opening a window or navigating away.
					UrlObject.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Ajax);

					//-------Editing
					AdvObjectItem EditObject = ScreenTable.Items.Add("Change", ComponentType.Button);
					EditObject.Title = new AdvObjectPart(User.Title(Titles.Edit));
					EditObject.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?ProgramCode=" + SelectProgram.ProgramCode);
					EditObject.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Ajax);
					
					//--------@Page
					Result.Append(ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, null, BaseDetail.GetList()));
				}
			}
		}
        
		//--------@Back
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
            // Back returns to the program list at BaseUrl, which the list page's detail buttons
            // opened this page from.
            backObject.Action = User.CreateUrl(RunOption, "/admin/repository/program/");
            backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
            backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

			//-------!!@Page
			return UltraPage.ShowPage
			(
				User,
				RunOption,
				BaseUrl + "/detail/",
				User.Title(Titles.Detail),
				Result,
				"Program",
				"",
				"",
				Links,
				BaseDetail
			);
        }
	}

	//========================================================================== Releases
	static ActionResult Releases(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
        //-------@WebServiceResult
		using (WebServiceResult WebServiceResult = RepositoryProgram.ProgramReleases(User, RunOption, (ProgramInfo)SelectProgram))
		{
			// A non-Ok service result returns only its note, without the page frame. The using
			// block still disposes the result on this early return.
			if (WebServiceResult.ResultType != ResultType.Ok)
			{
				//-------!!@Page.Value
				return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), WebServiceResult.Note, "", "", "");
			}
			
			//-------@Page
			using (AdvObjectItem ScreenTable = new AdvObjectItem("Page", ComponentType.Page))
			{
				ScreenTable.Items = new AdvObjectItems();
				
				//-------@Release
				if (WebServiceResult.Result.Count > 0)
				{
					AdvObjectItem gridObject = ScreenTable.Items.Add("Section", ComponentType.Section);
					gridObject.Items = new AdvObjectItems();
					gridObject.AddAttribute(ItemAttribute.Style, HtmlSectionType.Zone1.ToString());
					// The release rows come from the web service result as JSON, and JsonCompiler
					// converts all of them, passing the item count as the row count.
					gridObject.Data = JsonCompiler.ToData(User, RunOption, WebServiceResult.Result, WebServiceResult.Result.Count);

					//-------@Card
					AdvObjectItem cardObject = gridObject.Items.Add("Card", ComponentType.Card);
					// [ReleaseCode] is used as the card image source and [ReleaseName] as its
					// title, both filled from each release row.
					cardObject.Image = new AdvObjectImage("[ReleaseCode]");
					cardObject.Title = new AdvObjectPart("[ReleaseName]");
					// ProgramCode is fixed from the selected program, while [ProgramReleaseId]
					// stays a placeholder, so each card links to its own release.
					cardObject.AddAttribute(ItemAttribute.Action, BaseUrl + "/release/?ProgramCode=" + SelectProgram.ProgramCode + "&ProgramReleaseId=[ProgramReleaseId]");
					cardObject.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Options);
					cardObject.Items = new AdvObjectItems();
					cardObject.AddAttribute(ItemAttribute.Class, "sp-c-4");
					
					
					//-------@Buttons
					AdvObjectItem BackObject = cardObject.Items.Add("Buttons", ComponentType.Buttons, HtmlMenuType.ActionLinks);
					BackObject.Items = new AdvObjectItems();

					//-------Detail
					AdvObjectItem actionItem = BackObject.Items.Add("detail", ComponentType.PictureMenuItem);
					// Here the picture size is set as a Style attribute; on the program list it is
					// passed to AddItem.
					actionItem.AddAttribute(ItemAttribute.Style, HtmlPictureType.Square80);
					actionItem.Action = User.CreateUrl(RunOption, BaseUrl, "/release/?ProgramCode=" + SelectProgram.ProgramCode + "&ProgramReleaseId=[ProgramReleaseId]");
					actionItem.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/detail.png"));
					actionItem.Title = new AdvObjectPart(User.Title(Titles.Details));
					actionItem.Class.Append("sp-icon");
					actionItem.AddAttribute(ItemAttribute.LabelClass, "sp-link-icon");
					actionItem.AddAttribute(ItemAttribute.AreaTarget, "" + Ultra_Type.Options);
				}
				
				//--------@Back
				using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
				{
					Links.Items = new AdvObjectItems();
					AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
					// Back goes to an /admin/program/summary/ route with the program code, not to
					// BaseUrl.
					backObject.Action = User.CreateUrl(RunOption, "/admin/program/summary/?ProgramCode=" + SelectProgram.ProgramCode);
					backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
					backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

					//-------!!@Page
					return UltraPage.ShowPage
					(
						User,
						RunOption,
						BaseUrl,
						User.Title(Titles.Releases),
						ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, null, BaseDetail.GetList()),
						"Program",
						"",
						"",
						Links,
						BaseDetail
					);
				}
			}
		}
	}
	
	//========================================================================== Release
	static ActionResult Release(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
        //-------@WebServiceResult
		using (WebServiceResult WebServiceResult = RepositoryProgram.ProgramRelease(User, RunOption, User.Business(RunOption), SelectProgram))
		{
			// The release call runs before anything is drawn and receives the user's current
			// business along with the selected program. Only a non-Ok result is reported, as a
			// bare note.
			if (WebServiceResult.ResultType != ResultType.Ok)
			{
				//-------!!@Page.Value
				return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), WebServiceResult.Note, "", "", "");
			}
			
			//-------@Page
			using (AdvObjectItem ScreenTable = new AdvObjectItem("Page", ComponentType.Page))
			{
				//--------@Back
				using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
				{
					// On success the compiled page carries the Releases title and a Back link to
					// the program summary route.
					Links.Items = new AdvObjectItems();
					AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
					backObject.Action = User.CreateUrl(RunOption, "/admin/program/summary/?ProgramCode=" + SelectProgram.ProgramCode);
					backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
					backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

					//-------!!@Page
					return UltraPage.ShowPage
					(
						User,
						RunOption,
						BaseUrl,
						User.Title(Titles.Releases),
						ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, null, BaseDetail.GetList()),
						"Program",
						"",
						"",
						Links,
						BaseDetail
					);
				}
			}
		}
	}
	
	//========================================================================== AnalyzeDataBase
	static ActionResult AnalyzeDataBase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		//--------@Action
		string BaseAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/database/"));
		// The second-level action is resolved relative to BaseUrl plus "/database/". Only
		// "compare" is dispatched; every other value draws the sync grid below.
		switch (BaseAction)
		{
			case "compare":
				return CompareDataBase(User, RunOption, BaseDetail, SelectProgram);
		}
		
		//--------@Result
		ActionResult Result = new ActionResult(ResultType.Ok);
		
		//--------@Grid
		using (AdvObjectItem ScreenTable = new AdvObjectItem("Grid", ComponentType.Grid))
		{
			ScreenTable.Items = new AdvObjectItems();
			
			//--------@Data
			ScreenTable.Data = RepositoryProgram.SyncDataBase(User, RunOption, SelectProgram).ToData(User, RunOption);
			// The grid rows come from the database sync result converted to data. The row-colour
			// script is taken from ComparePage, the same one the object grid uses.
			ScreenTable.AddEvent(ItemEvent.OnDrawRowColor, ComparePage.OnDrawRowColor().ToString());

			//--------@Row
			AdvObjectItem rowItem = ScreenTable.Items.Add("Row", ComponentType.Text);
			rowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
			// The value is a bracketed expression over _index rather than a data field, giving
			// each row its running position.
			rowItem.Value = new ActionResult("[inc(_index)]");
			rowItem.Class.Append("sp-center");
			// The narrow width of 35 is also given to each action button column in both grids.
			rowItem.ItemWidth = 35;
			
			
			//--------@Type
			AdvObjectItem codeItem = ScreenTable.Items.Add("Type", ComponentType.Text);
			// These columns set only a title. Their codes (Type, ModelSchema, ModelName, SyncType)
			// are what the bound rows supply, and the Compare and Receive URLs rely on
			// [ModelSchema] and [ModelName] being present.
			codeItem.Title = new AdvObjectPart(User.Title(Titles.Type));

			//--------@ModelSchema
			AdvObjectItem SchemaItem = ScreenTable.Items.Add("ModelSchema", ComponentType.Text);
			SchemaItem.Title = new AdvObjectPart(User.Title(Titles.Schema));

			//--------@ModelName
			AdvObjectItem NameItem = ScreenTable.Items.Add("ModelName", ComponentType.Text);
			NameItem.Title = new AdvObjectPart(User.Title(Titles.Name));

			//--------@SyncType
			AdvObjectItem TypeItem = ScreenTable.Items.Add("SyncType", ComponentType.Text);
			TypeItem.Title = new AdvObjectPart("Status");
			
			//--------@Compare
			AdvObjectItem CompareItem = ScreenTable.Items.Add("Compare", ComponentType.Button);
			CompareItem.Title = new AdvObjectPart(User.Title(Titles.Compare));
			// The compare URL fixes the program code and leaves schema and name as row
			// placeholders; AnalyzeDataBase's "compare" case then sends it to CompareDataBase.
			CompareItem.Action = User.CreateUrl(RunOption, BaseUrl, "/database/compare/?ProgramCode=" + SelectProgram.ProgramCode + "&ModelSchema=[ModelSchema]&ModelName=[ModelName]");
			CompareItem.ItemWidth = 35;
			// Opens in a Window target with Left and Top set to 0.9.
			CompareItem.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Window);
			CompareItem.AddAttribute(ItemAttribute.Left, 0.9);
			CompareItem.AddAttribute(ItemAttribute.Top, 0.9);
			
			//--------@Receive
			AdvObjectItem ReceiveItem = ScreenTable.Items.Add("Receive", ComponentType.Button);
			ReceiveItem.Title = new AdvObjectPart(User.Title(Titles.Receive));
			// The Receive link uses the same row placeholders as Compare, under a "Receive"
			// segment, and opens in a Window target.
			ReceiveItem.Action = User.CreateUrl(RunOption, BaseUrl, "/database/Receive/?ProgramCode=" + SelectProgram.ProgramCode + "&ModelSchema=[ModelSchema]&ModelName=[ModelName]");
			ReceiveItem.ItemWidth = 35;
			ReceiveItem.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Window);
			ReceiveItem.AddAttribute(ItemAttribute.Left, 0.9);
			ReceiveItem.AddAttribute(ItemAttribute.Top, 0.9);
			
			//--------@Page
            Result.Append(ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, BaseDetail.GetList()));
		}
		
		//--------@Back
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
            // Back returns to the repository root, not to this program's summary.
            backObject.Action = User.CreateUrl(RunOption, "/admin/repository/");
            backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
            backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

			//-------!!@Page
			return UltraPage.ShowPage
			(
				User,
				RunOption,
				"/admin/repository/program/database/",
				User.Title(Titles.Repositories),
				Result,
				"",
				"Repository",
				"",
				Links,
				BaseDetail
			);
        }
	}
    
	//---------------------------------------------- CompareDataBase
	static ActionResult CompareDataBase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		// Result collects either the comparison or the missing-model note, so the window frame
		// below is drawn in both cases.
		ActionResult Result = new ActionResult(ResultType.Ok);
		
		//-------@Model
		string ModelSchema = BaseDetail.Get("ModelSchema");
		string ModelName = BaseDetail.Get("ModelName");
		// Both query parameters are required. If either is empty, the comparison is skipped and
		// the ModelIsNull note is shown.
		if (!string.IsNullOrEmpty(ModelSchema) && !string.IsNullOrEmpty(ModelName))
		{
			//-------@SetModel
			//-------  Local
            //-------@b-User
            //-------@b-Business
			using (ProgramModel Local = RepositoryProgram.GetDataModel
			(
				User, RunOption, 
                User.Business(RunOption).BusinessCode,
				SelectProgram.ProgramCode,
				SelectProgram.ProgramVersion.ToString(),
				ModelSchema, ModelName
			))
			{
				//-------@SetModel
				//-------  Source
				using (ProgramModel Source = ProgramModelHandler.LoadDataBase(User, RunOption, SelectProgram, ModelSchema, ModelName))
				{
					// Local is the model stored in the repository for this program's version.
					// Source is loaded from the database through ProgramModelHandler.
					// ComparePage.Draw lays the two side by side.
					Result.Append(ComparePage.Draw(User, RunOption, Local, Source));
				}
			}
		}
		else
		{
			Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", ""));
		}
		

		//-------@AppendWindowFooter
		using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
		{
			Links.Items = new AdvObjectItems();
			AdvObjectItem addObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
			// Back points at BaseUrl even though this page normally opens in a window from the
			// database grid.
			addObject.Action = User.CreateUrl(RunOption, BaseUrl);
			addObject.Title = new AdvObjectPart(User.Title(Titles.Back));
			addObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

			//-------!!@Page
			return UltraPage.ShowPage
			(
				User,
				RunOption,
				RunOption.Page.PageUrl,
				"Compare",
				Result,
				"",
				"",
				"",
				Links,
				BaseDetail
			);
		}
	}

	//========================================================================== AnalyzeObject
	static ActionResult AnalyzeObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		//--------@Action
		string BaseAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/"));
		// Resolved relative to BaseUrl plus "/object/". compare, receive and refresh each have a
		// handler; any other value falls through to the object sync grid.
		switch (BaseAction)
		{
			//-------Object
			//-------  Compare
			case "compare":
				return CompareObject(User, RunOption, BaseDetail, SelectProgram);
			
			//-------Receive
			case "receive":
				return ReceiveObject(User, RunOption, BaseDetail, SelectProgram);
			
			//-------  Refresh
			case "refresh":
				return RefreshObject(User, RunOption, BaseDetail, SelectProgram);
		}
		
		//--------@Result
		ActionResult Result = new ActionResult(ResultType.Ok);
		
		//--------@Grid
		using (AdvObjectItem ScreenTable = new AdvObjectItem("Grid", ComponentType.Grid))
		{
			ScreenTable.Items = new AdvObjectItems();
			
			//--------@Data
			ScreenTable.Data = RepositoryProgram.SyncObjects(User, RunOption, SelectProgram).ToData(User, RunOption);
			// Rows come from the object sync result. Row colouring reuses ComparePage's script, as
			// in the database grid.
			ScreenTable.AddEvent(ItemEvent.OnDrawRowColor, ComparePage.OnDrawRowColor().ToString());

			//--------@Row
			AdvObjectItem rowItem = ScreenTable.Items.Add("Row", ComponentType.Text);
			rowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
			// Running row number, computed from _index and not taken from the data.
			rowItem.Value = new ActionResult("[inc(_index)]");
			rowItem.Class.Append("sp-center");
			rowItem.ItemWidth = 35;
			
			//--------@Code
			AdvObjectItem codeItem = ScreenTable.Items.Add("ObjectCode", ComponentType.Text);
			codeItem.Title = new AdvObjectPart(User.Title(Titles.Code));
			
			//--------@Hash
			AdvObjectItem hashItem = ScreenTable.Items.Add("ObjectHash", ComponentType.Text);
			// The ObjectHash column is shown under the Signature title. CompareObject and
			// ReceiveObject set this hash from an MD5 of the object's JSON.
			hashItem.Title = new AdvObjectPart(User.Title(Titles.Signature));

			//--------@Name
			AdvObjectItem nameItem = ScreenTable.Items.Add("ObjectName", ComponentType.Text);
			nameItem.Title = new AdvObjectPart(User.Title(Titles.Name));
			
			//--------@SyncStatus
			AdvObjectItem statusItem = ScreenTable.Items.Add("SyncStatus", ComponentType.Text);
			statusItem.Title = new AdvObjectPart("Status");
			
			//--------@SyncType
			AdvObjectItem typeItem = ScreenTable.Items.Add("SyncType", ComponentType.Text);
			typeItem.Title = new AdvObjectPart(User.Title(Titles.Type));
			
			//--------@Compare
			AdvObjectItem compareItem = ScreenTable.Items.Add("Compare", ComponentType.Button);
			compareItem.Title = new AdvObjectPart(User.Title(Titles.Compare));
			// [ObjectCode] comes from each row. CompareObject reads it back as the ObjectCode
			// parameter, and SourceObject and DescObject read it as well.
			compareItem.Action = User.CreateUrl(RunOption, BaseUrl, "/object/compare/?ProgramCode=" + SelectProgram.ProgramCode + "&ObjectCode=[ObjectCode]");
			compareItem.ItemWidth = 35;
			compareItem.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Window);
			compareItem.AddAttribute(ItemAttribute.Left, 0.9);
			compareItem.AddAttribute(ItemAttribute.Top, 0.9);
			
			//--------@Receive
			AdvObjectItem receiveItem = ScreenTable.Items.Add("Receive", ComponentType.Button);
			receiveItem.Title = new AdvObjectPart(User.Title(Titles.Receive));
			receiveItem.Action = User.CreateUrl(RunOption, BaseUrl, "/object/Receive/?ProgramCode=" + SelectProgram.ProgramCode + "&ObjectCode=[ObjectCode]");
			receiveItem.ItemWidth = 35;
			// Receive uses an Ajax target because ReceiveObject answers with a JavaScript notice,
			// not a page.
			receiveItem.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Ajax);

			//--------@Refresh
			AdvObjectItem refreshItem = ScreenTable.Items.Add("Refresh", ComponentType.Button);
			refreshItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
			refreshItem.Action = User.CreateUrl(RunOption, BaseUrl, "/object/Refresh/?ProgramCode=" + SelectProgram.ProgramCode + "&ObjectCode=[ObjectCode]");
			refreshItem.ItemWidth = 35;
			// Refresh is also Ajax, for the same reason: RefreshObject returns only a JavaScript
			// notice.
			refreshItem.AddAttribute(ItemAttribute.AreaTarget, Ultra_Type.Ajax);
			
			//--------@Back
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                // The Links block sits inside the grid's using, so the grid is compiled while it
                // is still alive and before it is disposed.
                Links.Items = new AdvObjectItems();
                AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                backObject.Action = User.CreateUrl(RunOption, "/admin/repository/");
                backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
                backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

				//-------!!@Page
				return UltraPage.ShowPage
				(
					User,
					RunOption,
					"/admin/repository/program/database/",
					User.Title(Titles.Repositories),
					ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, BaseDetail.GetList()),
					"",
					"Repository",
					"",
					Links,
					BaseDetail
				);
            }
		}
	}
	
	//---------------------------------------------- CompareObject
	static ActionResult CompareObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		//--------@Action
		string BaseAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/"));
		// Third level of routing: "source" and "desc" return a single item fragment for the
		// comparison's drill-down links. Every other value draws the full comparison.
		switch (BaseAction)
		{
			//-------Object
			//-------  Compare
			//-------    Source
			case "source":
				return SourceObject(User, RunOption, BaseDetail, SelectProgram);
			
			//-------    Desc
			case "desc":
				return DescObject(User, RunOption, BaseDetail, SelectProgram);
		}

		ActionResult Result = new ActionResult(ResultType.Ok);
		
		//-------@Model
		string ObjectCode = BaseDetail.Get("ObjectCode");
		// Without an ObjectCode there is nothing to fetch, so only the ModelIsNull note is added
		// to the window.
		if (!string.IsNullOrEmpty(ObjectCode))
		{
			//-------@SetObject
			//-------  Local
			using (AdvObject Local = RepositoryProgram.GetObject(User, RunOption, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), ObjectCode))
			{
				// Null means the repository has no such object at this program version. The window
				// still opens, with the ObjectIsNull note.
				if (Local == null)
				{
					Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ObjectIsNull), "", "", ""));
				}
				else
				{
				//--------@Data
				ActionMessage ActionMessage;
				// Local is serialised to JSON, and the MD5 of that text becomes its hash before
				// comparing. This gives the repository side a hash built from its actual content.
				// The ActionMessage output is not read.
				Json LocalAny = ObjectHandler.SaveToJson(User, RunOption, Local, out ActionMessage);
				Local.ObjectHash = Code.Md5(LocalAny.ToString());
				
				//-------@SetObject
				//-------  Source
				using (AdvObject Source = ObjectHandler.Open(User, RunOption, ObjectCode, false, false, false))
				{
					// Source is the object as opened locally through ObjectHandler. The compare
					// URL and the "ProgramCode=...&" prefix are passed in, with the trailing
					// ampersand letting further query fields follow the program code.
					Result.Append(ComparePage.Draw(User, RunOption, Local, Source, User.CreateUrl(RunOption, BaseUrl, "/object/compare/").ToString(), "ProgramCode=" + SelectProgram.ProgramCode + "&"));
				}
				}
			}
		}
		else
		{
			Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", ""));
		}
		
		//-------@AppendWindowFooter
		using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
		{
			Links.Items = new AdvObjectItems();
			AdvObjectItem addObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
			// Back points at BaseUrl, as in the database comparison window.
			addObject.Action = User.CreateUrl(RunOption, BaseUrl);
			addObject.Title = new AdvObjectPart(User.Title(Titles.Back));
			addObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

			//-------!!@Page
			return UltraPage.ShowPage
			(
				User,
				RunOption,
				RunOption.Page.PageUrl,
				"Compare",
				Result,
				"",
				"",
				"",
				Links,
    			BaseDetail
			);
		}
	}

	//---------------------------------------------- SourceObject
	static ActionResult SourceObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		//-------Model
		string ObjectCode = BaseDetail.Get("ObjectCode");
		// The "source" side is the repository copy at the program's version; DescObject below
		// opens the local object instead. The ObjectCode is used here without an emptiness check.
		using (AdvObject Model = RepositoryProgram.GetObject(User, RunOption, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), ObjectCode))
		{
			//-------@ModelItem
			string BaseAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/source/"));
			// Only "items" is served. It returns one item of the model, chosen by the ItemCode
			// parameter.
			switch(BaseAction)
			{
				case "items":
					//-------Search for the desired element
					AdvObjectItem Item = Model?.Items.lookupCode(BaseDetail.Get("ItemCode"));
					
					//-------!!@Page
					if (Item != null)
					{
						// Only the single item is drawn, with no page frame, so the result can be
						// placed inside the comparison view.
						return new HtmlObjectItem().Draw(User, RunOption, Item);
					}
					else
					{
						return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", "");
					}
			}
		}
		
		//-------!!@Page
		return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", "");
	}
	
	//---------------------------------------------- DescObject
	static ActionResult DescObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		//-------Model
		string ObjectCode = BaseDetail.Get("ObjectCode");
		// The "desc" side opens the object with ObjectHandler.Open, using the same three false
		// flags as CompareObject, so its items match CompareObject's Source side.
		using (AdvObject Model = ObjectHandler.Open(User, RunOption, ObjectCode, false, false, false))
		{
			//-------@ModelItem
			string BaseAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/desc/"));
			// Same item lookup as SourceObject but against the local object. Any other action
			// value ends in the ModelIsNull note after the switch.
			switch(BaseAction)
			{
				case "items":
					//-------Search for the desired element
					AdvObjectItem Item = Model?.Items.lookupCode(BaseDetail.Get("ItemCode"));
					
					//-------!!@Page
					if (Item != null)
					{
						return new HtmlObjectItem().Draw(User, RunOption, Item);
					}
					else
					{
						return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", "");
					}
			}
		}
		
		//-------!!@Page
		return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.ModelIsNull), "", "", "");
	}

	//---------------------------------------------- ReceiveObject
	static ActionResult ReceiveObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		// Receive copies the repository object into the local system. The object code comes from
		// the Ajax button's query string.
		string ObjectCode = BaseDetail.Get("ObjectCode");
		if (!string.IsNullOrEmpty(ObjectCode))
		{
            //-------@b-User
            //-------@b-Business
			using (AdvObject Local = RepositoryProgram.GetObject(User, RunOption, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), ObjectCode))
			{
				// A null Local ends in the ObjectIsNull notice; an empty code ends in the
				// ModelIsNull notice below.
				if (Local != null)
				{
					//--------@Data
					ActionMessage ActionMessage;
					// The hash is recomputed from the JSON text before import, the same way
					// CompareObject does it, so the imported object carries a hash of its
					// repository content.
					Json LocalAny = ObjectHandler.SaveToJson(User, RunOption, Local, out ActionMessage);
					Local.ObjectHash = Code.Md5(LocalAny.ToString());

					//--------@ImportOption
					using (ImportOption ImportOption = new ImportOption())
					{
						// Replace set to Yes makes the import overwrite an existing local object
						// with the same code.
						ImportOption.Replace = ReplaceType.Yes;
						ObjectHandler.ImportObject(User, RunOption, SelectProgram, Local, ImportOption);
						// Returning inside both using blocks disposes the ImportOption and the
						// repository object after the notice is built.
						return JavaScript.ShowNotice(User, LogType.Success, Titles.Synchronize, Messages.SynchronizingWasSuccessful, "", "");
					}
				}
				
				//--------!!@Page
				return JavaScript.ShowNotice(User, LogType.Error, Titles.Repository, Messages.ObjectIsNull, "", "");
			}
		}
		else
		{
			//--------!!@Page
			return JavaScript.ShowNotice(User, LogType.Error, Titles.Repository, Messages.ModelIsNull, "", "");
		}
	}

	//---------------------------------------------- RefreshObject
	static ActionResult RefreshObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		string ObjectCode = BaseDetail.Get("ObjectCode");
		// Refresh recomputes the hash of the local object. An empty code returns the ModelIsNull
		// notice at once.
		if (!string.IsNullOrEmpty(ObjectCode))
		{
			// The repository copy is fetched only to confirm the object exists at this program
			// version and to supply its ObjectCode; none of its content is used.
			using (AdvObject Local = RepositoryProgram.GetObject(User, RunOption, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), ObjectCode))
			{
				if (Local != null)
				{
					// The local object is opened by that code with the same three false flags as
					// the comparison code.
					using (AdvObject Model = ObjectHandler.Open(User, RunOption, Local.ObjectCode, false, false, false))
					{
						if (Model != null)
						{
							// UpdateObjectHash hands the new hash back through its out parameter,
							// and it is then stored on Model before Model is disposed.
							ObjectHandler.UpdateObjectHash(User, RunOption, Model, out string Hash);
							Model.ObjectHash = Hash;
							return JavaScript.ShowNotice(User, LogType.Success, Titles.Synchronize, Messages.SynchronizingWasSuccessful, "", "");
						}
						// Every failure path in this method reports ModelIsNull: an empty code, a
						// missing repository object or a missing local object.
						return JavaScript.ShowNotice(User, LogType.Error, Titles.Repository, Messages.ModelIsNull, "", "");
					}
				}
				return JavaScript.ShowNotice(User, LogType.Error, Titles.Repository, Messages.ModelIsNull, "", "");
			}
		}
		else
		{
			return JavaScript.ShowNotice(User, LogType.Error, Titles.Repository, Messages.ModelIsNull, "", "");
		}
	}

	//---------------------------------------------- Summary
	static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
	{
		// ProgramCode is read again even though Draw has already resolved SelectProgram from it.
		// An empty value skips the page and returns the RequestIsNotValid note at the end.
		string code = BaseDetail.Get("ProgramCode");
		if (!string.IsNullOrEmpty(code))
		{
			// Result has no initial value. Both branches of the null check below assign it before
			// the page uses it.
			ActionResult Result;
			//-------@ProgramInfo 
			//-------  SelectProgram.ProgramCode
       		//-------  ProgramVersion
		    //-------@su-User
		    //-------@su-Business
		    //-------@su-Repository
		    using (ProgramInfo SpecProgram = RepositoryProgram.Get(User, RunOption, User.Business(RunOption).BusinessCode, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString(), out ActionMessage ActionMessage))
	        {
				// The program is fetched again from the repository by business, code and version,
				// as in Detail. A null result turns Result into the ActionMessage note, still
				// shown inside the page frame.
				if (SpecProgram == null)
				{
					Result = UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), ActionMessage.Note.ToString(), "", "", "");
				}
				else
				{
					//-------@Page
					using (AdvObjectItem ScreenTable = new AdvObjectItem("Page", ComponentType.Page))
					{
						ScreenTable.Items = new AdvObjectItems();
						
						//--------@Side
						AdvObjectItem SideItem = ScreenTable.Items.Add("Body", ComponentType.Line);
						SideItem.Items = new AdvObjectItems();

						//--------@Left
						AdvObjectItem LeftItem = SideItem.Items.AddByDivision("Body", ComponentType.Panel, "sp-c-8");
						LeftItem.Items = new AdvObjectItems();

						//-------Code
						AdvObjectItem Item = LeftItem.Items.Add("Code", ComponentType.Text);
						Item.Title = new AdvObjectPart(User.Title(Titles.Code));
						Item.Value = new ActionResult(SpecProgram.ProgramCode);

						//-------Name
						Item = LeftItem.Items.Add("ProgramName", ComponentType.Text);
						Item.Title = new AdvObjectPart(User.Title(Titles.Name));
						Item.Value = new ActionResult(SpecProgram.ProgramName);

						//-------Title
						Item = LeftItem.Items.Add("ProgramTitle", ComponentType.Text);
						Item.Title = new AdvObjectPart(User.Title(Titles.Title));
						Item.Value = new ActionResult(SpecProgram.ProgramTitle);
					    
						//-------Version
						Item = LeftItem.Items.Add("ProgramVersion", ComponentType.Text);
						Item.Title = new AdvObjectPart(User.Title(Titles.Version));
						Item.Value = new ActionResult(SpecProgram.ProgramVersion.ToString());
						
						
						//--------@Right
						AdvObjectItem RightItem = SideItem.Items.AddByDivision("Right", ComponentType.Panel, "sp-c-4");
						RightItem.Items = new AdvObjectItems();
						Item = RightItem.Items.Add("ProgramIcon", ComponentType.PictureMenuItem);
						Item.Title = new AdvObjectPart(User.Title(Titles.Icon));
						// The icon is passed as the item's Value, whereas Detail sets it through
						// Image.
						Item.Value = new ActionResult(SpecProgram.ProgramIcon);
						

						//--------@Board
						AdvObjectItem boardObject = ScreenTable.Items.Add("Board", ComponentType.Board);
						boardObject.Items = new AdvObjectItems();
						boardObject.Title = new AdvObjectPart(User.Title(Titles.Content));
						boardObject.Class.Append("sp-c-12");

						//--------Buttons
						AdvObjectItem actionsObject = boardObject.Items.Add("Buttons", ComponentType.Line);
						// The RTL class is added only for right-to-left languages, so the tool
						// panels flow in the reading direction.
						if (User.Language.IsRightToLeft)
						{
							actionsObject.Class.Append("sp-rtl");
						}
						
						//--------Items
						actionsObject.Items = new AdvObjectItems();

						//-------Release
						Item = actionsObject.Items.Add("Release", SystemElementType.ToolPanel);
						Item.Title = new AdvObjectPart(User.Title(Titles.Release));
						// Each tool link adds _Source=Detail next to the program code. Release
						// reaches the Release handler, which runs the release call when followed.
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Release/?_Source=Detail&ProgramCode=" + SelectProgram.ProgramCode);
						Item.Image = new AdvObjectImage(User.GetIcon(RunOption, @"/object/Release.png"));

						//-------@Database
						Item = actionsObject.Items.Add("DataBase", SystemElementType.ToolPanel);
						Item.Title = new AdvObjectPart(User.Title(Titles.DataBase));
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/DataBase/?_Source=Detail&ProgramCode=" + SelectProgram.ProgramCode);
						// The Database and Objects panels pass a bare file name as the image,
						// while Release resolves its icon through GetIcon.
						Item.Image = new AdvObjectImage("DataBase.png");

						//-------@Object
						Item = actionsObject.Items.Add("Objects", SystemElementType.ToolPanel);
						Item.Title = new AdvObjectPart(User.Title(Titles.Objects));
						Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Object/?_Source=Detail&ProgramCode=" + SelectProgram.ProgramCode);
						Item.Image = new AdvObjectImage("Object.png");

						//--------Content
						Result = ElementCompiler.Compile(User, RunOption, ScreenTable, RunOption.DrawOption, null, BaseDetail.GetList());
					}
				}
	        }
			
			//--------@Back
			using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem backObject = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                // Back leaves for the repository root, like the list page and the analysis grids.
                backObject.Action = User.CreateUrl(RunOption, "/admin/repository/");
                backObject.Title = new AdvObjectPart(User.Title(Titles.Back));
                backObject.Image = User.CreateIcon(RunOption, @"/object/back.png");

				//-------!!@Page
				return UltraPage.ShowPage
				(
					User,
					RunOption,
					BaseUrl,
					User.Title(Titles.Repositories),
					Result,
					"",
					"Repository",
					"",
					Links,
    				BaseDetail
				);
            }
		}
		
		// Reached only when ProgramCode is empty, without a Back link or page frame.
		return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.RequestIsNotValid), "", "", "");
	}
}
