/*
 * Serves an admin page for the JavaScript folder, listing its subfolders and files in two grids
 * under a search form, and answering upload and delete requests. ManageJavascript dispatches on
 * the action key. Upload and delete need a Confirm value and reply with the text "true" or
 * "false". Both map their paths with MapPath and refuse any target whose full path lies outside
 * the mapped /javascript/ folder, using IsInFolder. The listing shares one column set, RowColumn,
 * between the two grids. The file grid rewrites the Address and Name values to FileName, so the
 * folder grid must be compiled first.
 */
using SmartPlatform.Ultras;

public static class StudioJavaScript
{
    public static void Initial()
    {
        // Registers ManageJavascript under studio.ManageJavaScript as a hidden, protected platform
        // action at BaseUrl, shown with admin themes and the Develop.png icon.
        Application.Add("studio.ManageJavaScript", "ManageJavaScript", ManageJavascript, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Develop.png");
    }
    #region BasePage

    static BaseOnPage BasePage = null;
    static string BaseUrl = "/admin/studio/javascript/";

    public static ActionResult ManageJavascript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only "upload" and "delete" have handlers; every other key, the empty one included,
        // renders the listing.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "upload":
                return UploadScript(User, RunOption, BaseDetail);

            case "delete":
                return DeleteScript(User, RunOption, BaseDetail);

            default:
                using (AdvObjectItems RowColumn = new AdvObjectItems())
                {
                    AdvObjectItem row = RowColumn.Add("Row", ComponentType.Label);
                    // [inc(_Index)] gives each row a running number.
                    row.Title = new AdvObjectPart(User.Title(Titles.Row)); row.Value = new ActionResult("[inc(_Index)]");
                    row.ItemMinWidth = 50;
                    row.ItemWidth = 35;

                    row = RowColumn.Add("Address", ComponentType.Label);
                    row.Title = new AdvObjectPart(User.Language.GetString("Address"));
                    // For folder rows the address is /javascript/ followed by the row's Name.
                    row.Value = new ActionResult("/javascript/[Name]");
                    row.ItemMinWidth = 75;
                    row.ItemWidth = 100;


                    row = RowColumn.Add("Name", ComponentType.Label);
                    row.Title = new AdvObjectPart(User.Language.GetString("Name"));
                    row.ItemMinWidth = 100;
                    row.ItemWidth = 100;

                    // Collects the page body. Each compiled grid is appended in turn, and the
                    // search form is later put in front.
                    ActionResult Javascript = new ActionResult(ResultType.Successful);

                    using (AdvDirectories Directories = Application.Files.Directories(User, RunOption, "/javascript/", "*.*", 1))
                    {
                        using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            List.Class.Append("sp-g-thumb");
                            // Caps the rows the grid shows at Application.MaxRowCount.
                            List.AddAttribute(ItemAttribute.DataLimit, Application.MaxRowCount);
                            List.AddEvent(ItemEvent.DoubleClick, BaseUrl);
                            // A left click opens the quick view for the clicked row's Name; a
                            // double click goes to BaseUrl.
                            List.AddEvent(ItemEvent.LeftClick, "/admin/studio/javascript/quick/?Name=[Name]");
                            // The file grid below takes RowColumn; this grid's using disposes its own copy.
                            List.Items = new AdvObjectItems(RowColumn);
                            // Data is bound only when there are folders, otherwise the grid is
                            // compiled empty.
                            if (Directories != null && Directories.Count > 0)
                            {
                                List.Data = DirectoryHandler.ToData(User, RunOption, Directories);
                            }
                            Javascript.Append(ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }

                    // Lists only files directly in /javascript/, not those in subfolders.
                    using (AdvFiles Files = Application.Files.Files(User, RunOption, "/javascript/", "*.*", System.IO.SearchOption.TopDirectoryOnly))
                    {
                        using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            List.AddAttribute(ItemAttribute.DataLimit, Application.MaxRowCount);
                            List.AddEvent(ItemEvent.DoubleClick, BaseUrl);
                            List.AddEvent(ItemEvent.LeftClick, "/admin/studio/javascript/quick/?Name=[Name]");
                            // A file's row names it FileName (BusinessFileHandler.ToData); its address is where the browser gets it.
                            RowColumn["Address"].Value = new ActionResult("/javascript/[FileName]");
                            RowColumn["Name"].Value = new ActionResult("[FileName]");
                            List.Items = RowColumn;
                            // As with folders, data is bound only when at least one file is found.
                            if (Files != null && Files.Count > 0)
                            {
                                List.Data = BusinessFileHandler.ToData(User, RunOption, Files);
                            }
                            Javascript.Append(ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.List))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                        Back.Action = User.CreateUrl(RunOption, "/admin/studio/application/"); Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        using (AdvObjectItem Search = new AdvObjectItem("SearchForm", ComponentType.Form))
                        {
                            Search.Action = User.CreateUrl(RunOption, BaseUrl);
                            Search.Items = new AdvObjectItems();
                            Search.Class.Append(PlatformClass.Ultras);

                            row = Search.Items.Add("Text", ComponentType.Text);
                            row.Title = new AdvObjectPart(User.Language.GetString("Text"));
                            row.AddAttribute(ItemAttribute.Size, "6");
                            row.ItemDataIndex = 0;
                            row.ItemTabIndex = 0;

                            row = Search.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                            row.Title = new AdvObjectPart(User.Title(Titles.Search));
                            // The search result is HTML placed into divMain.
                            row.AddAttribute(ItemAttribute.ClickOutputType, Ultra_Type.Html);
                            row.AddAttribute(ItemAttribute.ClickOutputName, "divMain");
                            row.Action = new ActionResult("/search/");
                            row.Class.Append(PlatformClass.Button); row.Class.Append("sp-btn-search");
                            row.ItemDataIndex = 1; 
                            row.ItemTabIndex = 1;

                            // Inserted at position 0, so the search form comes before both grids
                            // in the page.
                            Javascript.Insert(0, ElementCompiler.Compile(User, RunOption, Search, RunOption.DrawOption, BaseDetail.GetList()).ToString());
                        }

                        return UltraPage.ShowPage
                        (
                            /*User         */User,
                            /*RunOption    */RunOption,
                            /*BaseUrl      */BaseUrl,
                            /*Key          */User.Language.GetString("javascript"),
                            /*Element      */Javascript,
                            /*Type         */"javascript",
                            /*Icon         */"/admin/studio/javascript/setting/",
                            /*Image        */"",
                            /*PageLinks    */PageLinks,
                            /*BaseDetail   */BaseDetail
                        );
                    }
                }
        }
    }

    /// <summary>
    /// Moves an uploaded file into /javascript/ once Confirm is present; without it, it answers an
    /// empty string. The kept name is the part of FileName from its last slash, slash included. For
    /// example, /upload/tmp/a.js gives /a.js, which is appended to /javascript/.
    /// </summary>
    public static ActionResult UploadScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["Confirm"] != null)
        {
            string Path = BaseDetail["FileName"].ToString();
            string FileName = Path.Substring(Path.LastIndexOf("/"));
            string To = Application.Files.MapPath(User, "/javascript/" + FileName);
            // The mapped target must lie inside the mapped /javascript/ folder before anything is
            // moved; otherwise "false" is returned.
            if (!IsInFolder(To, Application.Files.MapPath(User, "/javascript/"))) { return new ActionResult("false"); }
            AdvResult Result = Application.Files.Move(User, RunOption, Path, "/javascript/" + FileName);
            if (Result.ResultType == ResultType.Successful) { return new ActionResult("true"); } else { return new ActionResult("false"); }
        }
        else { return new ActionResult(string.Empty); }
    }

    /// <summary>
    /// Deletes the posted FileName after Confirm is present, but only if its mapped path is inside
    /// the mapped /javascript/ folder; the reply is "true" or "false", or empty without Confirm.
    /// </summary>
    public static ActionResult DeleteScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["Confirm"] != null)
        {
            string Path = BaseDetail["FileName"].ToString();
            string FileName = Application.Files.MapPath(User, Path);
            if (!IsInFolder(FileName, Application.Files.MapPath(User, "/javascript/"))) { return new ActionResult("false"); }
            AdvResult Result = Application.Files.Delete(User, RunOption, Path);
            if (Result.ResultType == ResultType.Successful) { return new ActionResult("true"); } else { return new ActionResult("false"); }

        }
        else
        {
            return new ActionResult(string.Empty);
        }
    }

    /// <summary>
    /// Resolves both paths with GetFullPath, which removes ".." segments, and tests whether the
    /// file lies under the folder. The root gets exactly one trailing separator, so C:\site\js
    /// matches C:\site\js\a.js but not C:\site\jsx\a.js. A path such as C:\site\js\..\a.js resolves
    /// to C:\site\a.js and fails. The folder itself, given without a trailing separator, also
    /// fails. Case is ignored only on Windows.
    /// </summary>
    private static bool IsInFolder(string FullPath, string Folder)
    {
        char Separator = System.IO.Path.DirectorySeparatorChar;
        string Root = System.IO.Path.GetFullPath(Folder).TrimEnd(Separator, System.IO.Path.AltDirectorySeparatorChar) + Separator;
        System.StringComparison Comparison = System.OperatingSystem.IsWindows() ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal;
        return System.IO.Path.GetFullPath(FullPath).StartsWith(Root, Comparison);
    }
    #endregion
}
