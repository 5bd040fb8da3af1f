/*
 * Builds three admin pages for one selected program: its documents, its export and its initial
 * actions. The document and export classes each pass their own BaseUrl to Code.GetActionType and
 * switch on the returned action text; the initial-actions class always draws its page. An empty
 * action draws the full page, which wraps the grid built by the class's Search method. Each export
 * builds a Json whose root key holds an object with one unnamed array child filled by a SaveToJson
 * call, then hands the text to PortalPage.ShowJson. The "all" export instead writes the text to a
 * file under /Files/Backup/ and returns a download link. The only state a class keeps is its
 * BaseUrl.
 */
using System;
using System.IO;
using System.ComponentModel;

using SmartPlatform;


using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Configuration;

namespace SmartPortal
{
    /// <summary>
    /// Lists a program's documents and exports one of them as JSON.
    /// </summary>
    public static class ManageProgramDocument
    {
        /// <summary>
        /// BaseUrl is passed to GetActionType, which works out the action for Draw, and it is the
        /// target of the page's URLs, so Draw's branches and these links share one prefix.
        /// </summary>
        private static string BaseUrl = PortalPage.BaseUrlAdmin + "/program/document/";

		/// <summary>
		/// Routes a request by its action text. An empty action draws the full page. "show" returns
		/// the grid alone, without the page frame. "import" goes to Import. Any other action needs
		/// an integer ProgramDocumentId.
		/// </summary>
		internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
            int Id;
            string applicationType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (applicationType)
            {
                case "":
                    return Show(User, RunOption, BaseDetail, SelectProgram);
                case "show":
                    return Search(User, RunOption, BaseDetail, SelectProgram);
                case "import":
                    return Import(User, RunOption, BaseDetail);
                default:
                    // ProgramDocumentId "12" gives Id 12. A missing or non-numeric value such as
                    // "abc" skips to the invalid-parameter note below, so Export is only reached
                    // with a parsed id.
                    if (!BaseDetail.IsNull("ProgramDocumentId") && int.TryParse(BaseDetail["ProgramDocumentId"].ToString(), out Id))
                    {
                        // Inside this branch the action is read again, and only "export" is
                        // answered. Any other action with a valid id leaves through the break to
                        // the bad-filter message.
                        string requestAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                        switch (requestAction)
                        {
                            case "export":
                                return Export(User, RunOption, BaseDetail, Id);

                        }
                    }
                    else
                    {
                        // Shows a NotValid note with the error title, the invalid-parameter
                        // message and a suggestion to check the parameters.
                        return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.ERROR, Messages.ERROR_INVALID_PARAMETER, new Enum[] { Suggestions.CHECK_PARAMETER }, "", "");
                    }
                    // Reached when the id parsed but the action was not "export", so control falls
                    // to the bad-filter result after the switch.
                    break;
            }
            return new ActionResult(User.Message(Messages.ERROR_BAD_FILTER));
		}

        /// <summary>
        /// Draws the document page: a title of the form "Document:" followed by the program title,
        /// a Back link, and the document grid from Search as the page body.
        /// </summary>
        internal static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            using (AdvObjectItem ao = new AdvObjectItem("Page", (ComponentType.Page), HtmlDivisionType.Container))
            {
                ao.Items = new AdvObjectItems();
                AdvObjectItem form = ao.Items.Add("Form", (ComponentType.Form));
                form.Items = new AdvObjectItems();
                form.Action = User.CreateUrl(RunOption, BaseUrl);
                form.Class.Append(PlatformClass.form_setting);
                AdvObjectItem text = form.Items.Add("Text", ComponentType.Text);
                // The Back link is built inside this using block. ShowPage is called and returns
                // within the block, so the link item is disposed only after the page has been
                // produced.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", (ComponentType.PageLinks)))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem BackItem = PageLinks.Items.Add("Back", (ComponentType.Button), HtmlButtonType.Button);
                    // _Source is compared without case, so "detail" or "Detail" both send Back to
                    // the program detail page. Any other value, or none, sends it to the advance
                    // page.
                    if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    {
                        // The detail page takes ProgramId in this casing. The advance branch below
                        // passes programid in lower case.
                        BackItem.Action = User.CreateUrl(RunOption, PortalPage.BaseUrlAdmin + "/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    }
                    else
                    {
                        BackItem.Action = User.CreateUrl(RunOption, PortalPage.BaseUrlAdmin + "/program/advance/?programid=" + SelectProgram.ProgramId.ToString());
                    }                    
                    BackItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                    BackItem.Image = User.CreateIcon(RunOption, PortalPage.PictureBack);

                    string PageTitle = User.Title(Titles.DOCUMENT) + ":" + Code.GetProgramTitle(User, SelectProgram);
                    // Search is evaluated before ShowPage runs, so the grid is built and compiled
                    // first and then embedded as the page content.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, PageTitle, Search(User, RunOption, BaseDetail, SelectProgram), "User", "", "", PageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Builds a grid of the program's documents, loaded by ProgramId, and compiles it with the
        /// request parameters. Draw's "show" action returns this result directly.
        /// </summary>
        internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo selectProgram)
        {
            using (AdvObjectItem ao = new AdvObjectItem("Grid", (ComponentType.Grid)))
            {
                ao.Items = new AdvObjectItems();
                ao.Data = ProgramDocumentHandler.Loads(User, RunOption, selectProgram.ProgramId);
                // The first column is titled with the line caption. Its value is the template text
                // "[inc(_index)]", which is left for ElementCompiler. The column is centred and 35
                // wide.
                AdvObjectItem Row = ao.Items.Add("Row", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.LINE));
                Row.Value = new ActionResult("[inc(_index)]");
                Row.Class.Append("sp-center");
                Row.ItemWidth = 35;

                // This column and the ones after it set only a title and no Value. The item names
                // DocumentDate, DocumentTitle, DocumentNote and DocumentFile are what set them
                // apart.
                Row = ao.Items.Add("DocumentDate", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.DATE));

                Row = ao.Items.Add("DocumentTitle", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.TITLE));

                Row = ao.Items.Add("DocumentNote", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.NOTE));

                Row = ao.Items.Add("DocumentFile", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.FILE));

                // Compile runs inside the using block, so the grid and its rows stay alive until
                // the result has been produced.
                return ElementCompiler.Compile(User, RunOption, ao, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Loads one document by its id, turns it into JSON items with
        /// ProgramDocumentHandler.SaveToJson, and wraps them under "objectDocument" for download.
        /// All three disposables are released in reverse order after ShowJson returns.
        /// </summary>
        private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramDocumentId)
        {
            using (ObjectDocument Document = ProgramDocumentHandler.LoadById(User, RunOption, ProgramDocumentId))
            {
                ActionMessage Message;
                using (var DocumentJson = ProgramDocumentHandler.SaveToJson(User, RunOption, Document, out Message))
                {
                    using (Json Data=new Json())
                    {
                        // The root key "objectDocument" is typed as an object. It holds one
                        // unnamed item typed as an array, whose items are the document's JSON
                        // entries.
                        JsonItem objectDocumentJson = Data.Add("objectDocument", "");
                        objectDocumentJson.Type = DataType.Object;
                        objectDocumentJson.Items = new JsonArray();
                        JsonItem objectDocumentJItem = objectDocumentJson.Items.Add("", "");
                        objectDocumentJItem.Type = DataType.Array;
                        objectDocumentJItem.Items = DocumentJson.ToArray();
                        // The JSON text is shown with the download title, and BaseUrl is passed
                        // for both URL arguments.
                        return PortalPage.ShowJson(User, RunOption, Data.ToString(), Titles.DOWNLOAD, BaseUrl, BaseUrl, BaseDetail);
                    }                    
                }
            }
        }

        private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {            
            return new ActionResult(User.Message(Messages.ERROR_FILE_NOT_FOUND));
        }
    }

    /// <summary>
    /// Exports the selected program as JSON, either on its own or together with its objects as a
    /// saved backup file.
    /// </summary>
    public class ManageProgramExport
	{
		private static string BaseUrl = PortalPage.BaseUrlAdmin + "/program/export/";

		/// <summary>
		/// "" draws the export page, "program" returns the program JSON, and "all" saves a full
		/// backup. Any other action gives the bad-filter message.
		/// </summary>
		internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			string applicationType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (applicationType)
            {
                case "":
                    return Show(User, RunOption, BaseDetail, SelectProgram);
                case "program":
                    return Program(User, RunOption, BaseDetail, SelectProgram);
                case "all":
                    return All(User, RunOption, BaseDetail, SelectProgram);
                default:
                    return new ActionResult(User.Message(Messages.ERROR_BAD_FILTER));
            }
		}

        /// <summary>
        /// Draws a form that posts to BaseUrl. It carries the program id and two submit buttons
        /// whose actions are "/Program/" and "/All/", and their output is sent into a "Message"
        /// area on the same form.
        /// </summary>
        internal static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo selectProgram)
        {
            using (AdvObjectItem ao = new AdvObjectItem("Page", (ComponentType.Page)))
            {
                ao.Items = new AdvObjectItems();
                AdvObjectItem form = ao.Items.Add("Form", (ComponentType.Form));
                form.Items = new AdvObjectItems();
                form.Action = User.CreateUrl(RunOption, BaseUrl);
                form.Class.Append(PlatformClass.form_setting);

                // Carries the selected ProgramId inside the form as a TextValue item.
                AdvObjectItem Element = form.Items.Add("ProgramId", (ComponentType.TextValue));
                Element.Value = new ActionResult(selectProgram.ProgramId.ToString());

                AdvObjectItem Button = form.Items.Add("Program", (ComponentType.Button), HtmlButtonType.Submit);
                Button.Title = new AdvObjectPart(User.Title(Titles.PROGRAM));
                Button.Action = new ActionResult("/Program/");
                Button.Class.Append(PlatformClass.button);
                Button.Class.Append(PlatformClass.button_ok);
                // Target and Message point the button's result at the item named "Message", which
                // is added after both buttons.
                Button.AddAttribute(ItemAttribute.Target, Ultra_Type.Message);
                Button.AddAttribute(ItemAttribute.Message, "Message");

                Button = form.Items.Add("All", (ComponentType.Button), HtmlButtonType.Submit);
                Button.Title = new AdvObjectPart(User.Title(Titles.ALL));
                Button.Action = new ActionResult("/All/");
                Button.Class.Append(PlatformClass.button);
                Button.Class.Append(PlatformClass.button_ok);
                Button.AddAttribute(ItemAttribute.Target, Ultra_Type.Message);
                Button.AddAttribute(ItemAttribute.Message, "Message");
                // This is the "Message" item named by both buttons' attributes. Renaming it
                // without changing those attributes would leave them without a match.
                form.Items.Add("Message", ComponentType.Page);

                string PageTitle = User.Title(Titles.EXPORT) + ":" + Code.GetProgramTitle(User,selectProgram);
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", (ComponentType.PageLinks)))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem BackItem = PageLinks.Items.Add("Back", (ComponentType.Button));
                    // Unlike the document and initial pages, Back here points to this export
                    // page's own BaseUrl and not to the program pages.
                    BackItem.Action = User.CreateUrl(RunOption, BaseUrl);
                    BackItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                    BackItem.Image = User.CreateIcon(RunOption, PortalPage.PictureBack);
                    // The form is compiled here and used as the page body, with the layout name
                    // "Backup".
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, PageTitle, ElementCompiler.Compile(User, RunOption, ao, RunOption.DrawOption, BaseDetail.GetList()), "Backup", "", "", PageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Returns only the program's own definition: "Programs" holds one unnamed array item
        /// filled from ProgramCompiler.SaveToJson.
        /// </summary>
        internal static ActionResult Program(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            using (Json Json = new Json())
            {
                JsonItem ProgramsJson = Json.Add("Programs", "");
                ProgramsJson.Type = DataType.Object;
                ProgramsJson.Items = new JsonArray();
                JsonItem ProgramsJItem = ProgramsJson.Items.Add("", "");
                ProgramsJItem.Type = DataType.Array;
                ProgramsJItem.Items = ProgramCompiler.SaveToJson(User, RunOption, SelectProgram).ToArray();
                return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.DOWNLOAD, BaseUrl, BaseUrl, BaseDetail);
            }
        }

        /// <summary>
        /// Builds the same "Programs" structure as Program, adds the program's objects, writes the
        /// text to a dated file and returns a link to it instead of inline JSON.
        /// </summary>
        internal static ActionResult All(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            Json Json = new Json();
            JsonItem ProgramsJson = Json.Add("Programs", "");
            ProgramsJson.Type = DataType.Object;
            ProgramsJson.Items = new JsonArray();
            JsonItem ProgramsJItem = ProgramsJson.Items.Add("", "");
            ProgramsJItem.Type = DataType.Array;
            ProgramsJItem.Items = ProgramCompiler.SaveToJson(User, RunOption, SelectProgram).ToArray();
            // The four true flags are passed as they stand to ObjectHandler.Loads. When it returns
            // null, the export continues with the program definition only.
            AdvObjects objs = ObjectHandler.Loads(User, RunOption, SelectProgram, true, true, true, true);
            if (objs != null)
            {
                // "Objects" is added as a child of the unnamed array item, after the program's own
                // entries, and is typed as an object.
                JsonItem ObjectsJson = ProgramsJItem.Items.Add("Objects", "");
                ObjectsJson.Type = DataType.Object;
                var objs_Json = objs.ToJson(User, RunOption, out ActionMessage Message);
                if (objs_Json != null)
                {
                    ObjectsJson.Items = objs_Json.ToArray();
                }
                else
                {
                    // When the objects cannot be turned into JSON, the error note from Message is
                    // shown and nothing is saved.
                    return Application.ShowProlog(User, RunOption, LogType.ERROR, ResultType.UnKnown, Message.Note.ToString(), "", "");
                }
            }

            if (Json != null)
            {
                // The date pattern is year-month-day;
                // the name is the program name followed directly by the formatted solar date, with
                // no separator, then ".json".
                string filename = SelectProgram.ProgramName + AdvDate.ToString(User, RunOption, CalendarType.Solar, DateTime.Now, "yyyy-MM-dd") + ".json";
                // For a program named "Sales" and a formatted date D, the file path becomes
                // "/Files/Backup/SalesD.json".
                string Path = "/Files/Backup/";

                // The JSON text is written to Path plus filename. The link returned next uses the
                // same path, so it points at the file just written.
                var result = Application.Files.SaveFile(User, RunOption, new ActionResult(Json.ToString()), Path + filename, true, false, true, false);
                return PortalPage.ShowLink(User, RunOption, (Path + filename), Titles.DOWNLOAD, BaseUrl, BaseUrl, BaseDetail);
            }
            else
            {
                return Application.ShowProlog(User, RunOption, LogType.ERROR, ResultType.UnKnown, User.Message(Messages.ERROR_UNEXPECTED), "", "");
            }
        }
    }

    /// <summary>
    /// Shows a program's initial actions as a page. Unlike the other two classes it has no action
    /// dispatch.
    /// </summary>
    public static class ManageProgramInitial
	{
		private static string BaseUrl = PortalPage.BaseUrlAdmin + "/program/initial/";

		/// <summary>
		/// Reads no action type, so every request under BaseUrl gets the full page. The title is
		/// "Initial:" followed by the program title, and the body is the grid from Search.
		/// </summary>
		internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
		{
			using (AdvObjectItem ao = new AdvObjectItem("Page", (ComponentType.Page), HtmlDivisionType.Container))
            {
                ao.Items = new AdvObjectItems();
                AdvObjectItem form = ao.Items.Add("Form", (ComponentType.Form));
                form.Items = new AdvObjectItems();
                form.Action = User.CreateUrl(RunOption, BaseUrl);
                form.Class.Append(PlatformClass.form_setting);
                AdvObjectItem text = form.Items.Add("Text", ComponentType.Text);
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", (ComponentType.PageLinks)))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem BackItem = PageLinks.Items.Add("Back", (ComponentType.Button), HtmlButtonType.Button);
                    // Chooses the Back target from _Source, without case, the same way the
                    // document page does.
                    if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    {
                        BackItem.Action = User.CreateUrl(RunOption, PortalPage.BaseUrlAdmin + "/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    }
                    else
                    {
                        BackItem.Action = User.CreateUrl(RunOption, PortalPage.BaseUrlAdmin + "/program/advance/?programid=" + SelectProgram.ProgramId.ToString());
                    }
                    BackItem.Title = new AdvObjectPart(User.Title(Titles.BACK));
                    BackItem.Image = User.CreateIcon(RunOption, PortalPage.PictureBack);

                    string PageTitle = User.Title(Titles.INITIAL) + ":" + Code.GetProgramTitle(User, SelectProgram);
                    // Search is evaluated before ShowPage, and both PageLinks and the page item
                    // are disposed only after ShowPage returns.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, PageTitle, Search(User, RunOption, BaseDetail, SelectProgram), "User", "", "", PageLinks, BaseDetail);
                }

            }
        }

        /// <summary>
        /// The program's initial actions (ProgramInitials) as a grid, as the document page lists its documents.
        /// </summary>
        internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail,ProgramInfo selectProgram)
		{
            // Loads the initial actions by ProgramId. The grid has the same line-number first
            // column as the document grid, followed by columns for title, action and code.
            using (AdvObjectItem ao = new AdvObjectItem("Grid", (ComponentType.Grid)))
            {
                ao.Items = new AdvObjectItems();
                ao.Data = ProgramInitialHandler.Loads(User, RunOption, selectProgram.ProgramId);
                AdvObjectItem Row = ao.Items.Add("Row", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.LINE));
                Row.Value = new ActionResult("[inc(_index)]");
                Row.Class.Append("sp-center");
                Row.ItemWidth = 35;

                Row = ao.Items.Add("InitialTitle", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.TITLE));

                Row = ao.Items.Add("InitialAction", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.Action));

                Row = ao.Items.Add("InitialCode", (ComponentType.Row));
                Row.Title = new AdvObjectPart(User.Title(Titles.Code));

                return ElementCompiler.Compile(User, RunOption, ao, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}    
