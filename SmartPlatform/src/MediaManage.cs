/*
 * Runs the admin media manager as one registered action. Its handler, ManageMedia, reads the
 * request path under BaseUrl and works out a working directory. It then dispatches on a command
 * segment to handlers that list, upload, download, create, rename, delete, copy or move files and
 * folders. Each handler either builds a tree of AdvObjectItem components and compiles it to markup
 * through ElementCompiler, or returns JavaScript snippets that show a notice, refresh the
 * divDirectory panel and close the current dialog. BaseDetail is the shared request state:
 * ManageMedia writes Directory and Result into it before dispatch, and the handlers read FileName,
 * FileNames, Result and similar keys from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;

/// <summary>
/// Static holder for the media manager. Its members share only the BaseUrl field; every other value
/// travels through the User, RunOption and BaseDetail arguments of each call.
/// </summary>
public static class MediaManage
{
    /// <summary>
    /// Root route of the media manager. It prefixes every link built here, and ManageMedia strips
    /// BaseUrl plus the type segment from the request path to recover the folder being browsed.
    /// </summary>
    static string BaseUrl = "/admin/media/";

    /// <summary>
    /// Registers the media manager once. Application.Add binds the ManageMedia handler to BaseUrl
    /// with the listed action types, security level, admin themes and icon; the title and category
    /// are then set on the returned item, and the Media setting page is registered last.
    /// </summary>
    public static void Initial()
    {
        ActionItem ActionItem = Application.Add("Platform.ManageMedia", "ManageMedia", ManageMedia, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools, ActionType.Platform }, SecurityType.Base, ThemesType.AdminThemes, MediaManage.BaseUrl, "media.png");
        // The title is stored as a language key and resolved later, not as fixed text.
        ActionItem.ActTitle = new AdvObjectPart("language.ManageMedia");
        ActionItem.ActionCategory = ActionCategory.Control;
        // Must run as part of Initial so the Media setting page exists before ShowSetting asks
        // Application.SettingPages for it.
        InitialMediaSetting();
    }


    /// <summary>
    /// Entry point for every request under BaseUrl. It first derives the working directory from the
    /// type segment, stores it in BaseDetail under Directory, then reads the command segment again
    /// and hands control to exactly one handler. Unknown commands get an ErrorNotFindAction result,
    /// and an empty command renders the full two-pane page.
    /// </summary>
    public static ActionResult ManageMedia(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string sDirectory;
        // Lowercased so that the Replace calls below match the lowercase BaseUrl prefix regardless
        // of how the path was typed.
        string CurrentUrl = RunOption.Page.Path(RunOption).ToLower();
        string Type = Code.GetActionType(User, RunOption, BaseDetail, MediaManage.BaseUrl);
        switch (Type)
        {
            case "files":
            case "show":
                // The BaseUrl plus type prefix is removed from the path and the rest is rooted
                // under /files/. A request whose path after that prefix is img/ therefore works on
                // /files/img/, and one with nothing after it works on /files/.
                sDirectory = "/files/" + CurrentUrl.Replace(UltraUrl.Combine(MediaManage.BaseUrl, Type + "/"), string.Empty);
                break;
            case "select":
                {
                    // Select mode needs a Result target naming the field that will receive the
                    // chosen file, so without it an error note is returned and nothing is listed.
                    if (BaseDetail["Result"] == null)
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindElement), "", "", "");
                    sDirectory = "/files/" + CurrentUrl.Replace(UltraUrl.Combine(MediaManage.BaseUrl, "/select/"), string.Empty);
                    break;
                }

            case "themes":
                // Marks the request as a themes browse in BaseDetail so code reading BaseDetail
                // later can tell it apart from a /files/ browse.
                BaseDetail.Add("themes", "true");
                // Themes browsing is rooted at Application.DefaultThemesUrl instead of /files/,
                // with the rest of the path appended the same way as above.
                sDirectory = Application.DefaultThemesUrl + CurrentUrl.Replace(UltraUrl.Combine(MediaManage.BaseUrl, "/themes/"), string.Empty);
                break;

            default:
                // No type segment: the folder comes from a Directory value posted by a form or
                // query string, falling back to the /files/ root.
                if (BaseDetail["Directory"] != null)
                    sDirectory = BaseDetail["Directory"].ToString();
                else
                    sDirectory = "/files/";
                break;
        }

        // Handlers below append names straight onto Directory, so it must end with a slash;
        // /files/img becomes /files/img/ here, while an already terminated path is left alone.
        if (!string.IsNullOrEmpty(sDirectory))
        {
            if (!sDirectory.EndsWith("/"))
                sDirectory = sDirectory + "/";
        }

        // AddReplace overwrites any Directory the client sent, so ShowDirectory, SelectDirectory
        // and the forms all see the normalized value computed above.
        BaseDetail.AddReplace("Directory", sDirectory, FieldType.nvarchar);
        // Guarantees a Result key exists, so later reads of BaseDetail["Result"] return an empty
        // value instead of null.
        if (BaseDetail["Result"] == null)
            BaseDetail.Add("Result", "");
        // Read again after BaseDetail was updated; this value, not Type, decides which handler
        // runs.
        string Command = Code.GetActionType(User, RunOption, BaseDetail, MediaManage.BaseUrl);
        switch (Command)
        {
            case "files":
            case "themes":
            case "secure":
                // When RunOption.ActType still holds its default value the full page is drawn
                // through the empty-command branch; otherwise only the file list fragment is
                // returned for the divDirectory target.
                if (RunOption.ActType == default(ActType))
                    goto case "";
                return ShowFiles(User, RunOption, BaseDetail, sDirectory);
            // Search, show and refresh always return only the file list; the search box in
            // ShowFiles posts FileName, which ShowFiles turns into a wildcard pattern.
            case "search":
            case "show":
            case "refresh":
                return ShowFiles(User, RunOption, BaseDetail, sDirectory);
            case "select":
                return ShowFiles(User, RunOption, BaseDetail, sDirectory);
            // The remaining cases map one command each to its handler. Write handlers check
            // RunOption.Access themselves, so no access test happens in this switch.
            case "quick":
                return ShowQuick(User, RunOption, BaseDetail, sDirectory);
            case "link":
                return ShowLink(User, RunOption, BaseDetail);
            case "createdirectory":
                return CreateDirectory(User, RunOption, BaseDetail, sDirectory);
            case "selectdirectory":
                return SelectDirectory(User, RunOption, BaseDetail);
            case "upload":
                return ShowUpload(User, RunOption, BaseDetail, sDirectory);
            case "createfile":
                return CreateFile(User, RunOption, BaseDetail, sDirectory);
            case "rename":
                return RenameMedia(User, RunOption, BaseDetail, sDirectory);
            case "delete":
                return DeleteMedia(User, RunOption, BaseDetail, sDirectory);
            case "copy":
                // Copy and move share TransferMedia, which differs only in the final storage call
                // chosen by this string.
                return TransferMedia(User, RunOption, BaseDetail, sDirectory, "Copy");
            case "move":
                return TransferMedia(User, RunOption, BaseDetail, sDirectory, "Move");
            case "past":
                return PastMedia(User, RunOption, BaseDetail, sDirectory);
            case "open":
            case "openfile":
                return OpenFile(User, RunOption, BaseDetail);
            case "info":
            case "property":
                return InfoFile(User, RunOption, BaseDetail);
            case "edit":
                return EditFile(User, RunOption, BaseDetail);
            case "download":
                return ShowDownload(User, RunOption, BaseDetail, sDirectory);
            case "checkfile":
                return CheckFile(User, RunOption, BaseDetail);
            case "setting":
                return ShowSetting(User, RunOption, BaseDetail);
            case "advance":
                return AdvanceSearch(User, RunOption, BaseDetail);
            case "directory":
                return ShowDirectory(User, RunOption, BaseDetail);
            case "popup":
                return ShowPopup(User, RunOption, BaseDetail, sDirectory);
            case "detail":
                return ShowDetail(User, RunOption, BaseDetail, sDirectory);
            // The default label sits before the empty-string case, but C# matches case labels by
            // value, so an empty command still reaches the page branch below.
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction), ResultType.Error);
            case "":
                // On a bare /files/ request the user's PriorDirectory setting, when present,
                // replaces Directory in BaseDetail so the folder tree can reopen there; the local
                // sDirectory still holds /files/ and is what Page lists.
                if ((BaseDetail["Result"] != null) && User.HasSettings("PriorDirectory") && (sDirectory == "/files/"))
                    BaseDetail.AddReplace("Directory", User.GetSettings("PriorDirectory"), FieldType.nvarchar);
                // ShowPage is called inside the using block, so the toolbar is still alive while
                // the page is built and is disposed only after the return value is ready.
                using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    ToolItem.Items = new AdvObjectItems();
                    AdvObjectItem BackItem = ToolItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // Back leads out of the media manager to the application admin page.
                    BackItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                    BackItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    BackItem.Image = new AdvObjectImage("Back.png");

                    // The page is registered under BaseUrl with a setting link to the /setting/
                    // route, and the body is the compiled two-pane layout from Page.
                    return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl, User.Title(Titles.ManageMedia), Page(User, RunOption, BaseDetail, sDirectory), "", MediaManage.BaseUrl + "/setting/ ", "", ToolItem, BaseDetail);
                }
        }
    }
    /// <summary>
    /// Builds the full two-pane page: a toggle element whose left division carries the folder tree
    /// and whose right division carries the file list for Directory, all compiled in one pass by
    /// ElementCompiler.
    /// </summary>
    private static ActionResult Page(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        using (AdvObjectItem DivItem = new AdvObjectItem("Page", ComponentType.Division))
        {
            DivItem.Items = new AdvObjectItems();
            AdvObjectItem TabItem = DivItem.Items.Add("Toggle", SystemElementType.Toggle);
            TabItem.Items = new AdvObjectItems();

            AdvObjectItem DivLeftItem = TabItem.Items.Add("Left", ComponentType.Division);
            DivLeftItem.Items = new AdvObjectItems();

            AdvObjectItem DivLeftHeader = DivLeftItem.Items.Add("Header", ComponentType.Division);
            DivLeftHeader.Value = new ActionResult("sp-directory-header");

            AdvObjectItem DivLeftList = DivLeftItem.Items.Add("List", ComponentType.Division);

            // Dialogs skip the folder tree, so the left header keeps only its initial value; on
            // normal pages the compiled tree from ShowDirectory replaces it.
            if (RunOption.ActType != ActType.Dialog)
                DivLeftHeader.Value = ShowDirectory(User, RunOption, BaseDetail);

            AdvObjectItem DivRightItem = TabItem.Items.Add("Right", ComponentType.Division);
            // ShowFiles returns already compiled markup, which becomes the value of the right pane
            // rather than a child item.
            DivRightItem.Value = ShowFiles(User, RunOption, BaseDetail, Directory);

            return ElementCompiler.Compile(User, RunOption, DivItem, RunOption.DrawOption, null, BaseDetail);
        }
    }
    /// <summary>
    /// Replaces only the first occurrence of search, unlike string.Replace, which replaces all of
    /// them. Example: ReplaceFirst("/files/img/", "/files/", "") gives "img/". When search is
    /// absent the text comes back unchanged.
    /// </summary>
    public static string ReplaceFirst(string text, string search, string replace)
    {
        int pos = text.IndexOf(search);
        if (pos < 0)
        {
            return text;
        }

        return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
    }
    /// <summary>
    /// Drops the last segment of a slash-terminated directory path. For /files/img/pics/ the
    /// trailing slash is ignored, the last remaining slash sits at index 10, and the first 11
    /// characters, /files/img/, are returned. The input must end with a slash and be at least one
    /// character long.
    /// </summary>
    private static ActionResult ParentDirectory(string Directory)
    {
        return new ActionResult(Directory.Substring(0, Directory.Substring(0, Directory.Length - 1).LastIndexOf("/") + 1));
    }
    /// <summary>
    /// Path guard used before storage calls. Backslashes become slashes, the path is split on
    /// slashes, and any segment that trims to exactly .. makes it return true. So a/../b and a\..\b
    /// are caught, while a..b is not, because that segment is not just two dots. Null or empty
    /// input returns false.
    /// </summary>
    private static bool ContainsParentSegment(string Path)
    {
        return !string.IsNullOrEmpty(Path) && Path.Replace('\\', '/').Split('/').Any(Part => Part.Trim() == "..");
    }

    /// <summary>
    /// Lists one folder as the divDirectory panel: a header with a search form and action icons
    /// chosen by RunOption.Access, then a body whose Directory element receives an AdvData table.
    /// That table holds an optional Parent row, one row per subfolder and one row per file, in that
    /// order.
    /// </summary>
    private static ActionResult ShowFiles(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        string Result = string.Empty;
        // Result names the caller's field in picker mode; when set, it is appended as &Result=...
        // to every action URL built below so the picker keeps its target through navigation.
        if (!BaseDetail.IsNullOrEmpty("Result"))
            Result = "&Result=" + BaseDetail["Result"].ToString();

        using (AdvObjectItem DivItem = new AdvObjectItem("divDirectory", ComponentType.Division))
        {
            DivItem.Items = new AdvObjectItems();
            DivItem.Class.Append("sp-directory");
            DivItem.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);

            AdvObjectItem DivHeader = DivItem.Items.Add("Header", ComponentType.Division);
            DivHeader.Class.Append("sp-directory-header");
            DivHeader.Items = new AdvObjectItems();

            AdvObjectItem ButtonsItem = DivHeader.Items.Add("Buttons", ComponentType.Buttons);
            ButtonsItem.Class.Append("sp-directory-button");
            ButtonsItem.Items = new AdvObjectItems();

            AdvObjectItem FormItem = DivHeader.Items.Add("Form", ComponentType.Form);
            FormItem.Action = new ActionResult(MediaManage.BaseUrl);
            FormItem.Items = new AdvObjectItems();

            AdvObjectItem _FileName;
            // The hidden Result field keeps picker mode alive when the search form is submitted.
            if (!BaseDetail.IsNullOrEmpty("Result"))
            {
                _FileName = FormItem.Items.Add("Result", ComponentType.Hidden);
                _FileName.Value = new ActionResult(BaseDetail["Result"].ToString());
            }

            _FileName = FormItem.Items.Add("FileName", ComponentType.SearchBox);
            _FileName.Title = new AdvObjectPart(User.Title(Titles.Search));
            // The search box posts to the /Search/ sub-route with the current Directory, and its
            // reply replaces the divDirectory panel.
            _FileName.Action = new ActionResult("/Search/?Directory=" + Directory);
            _FileName.AddAttribute(ItemAttribute.Ultra_Target, "divDirectory");
            _FileName.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Form);

            AdvObjectItem Button;
            Button = ButtonsItem.Items.Add("Refresh", ComponentType.Icon);
            Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/refresh/?Directory=" + Directory + Result);
            Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Refresh.svg"));
            Button.Class.Append("sp-icon");
            Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
            Button.AddAttribute(ItemAttribute.Ultra_Target, "divDirectory");
            Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // Upload and create icons appear only for users with insert access; the handlers they
            // open check the same flag again before touching storage.
            if (RunOption.Access.CanInsert)
            {
                Button = ButtonsItem.Items.Add("Upload", ComponentType.Icon);
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/upload/?Directory=" + Directory + Result);
                Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Upload.svg"));
                Button.Class.Append("sp-icon");
                Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());

                Button = ButtonsItem.Items.Add("CreateFile", ComponentType.Icon);
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/createdirectory/?Directory=" + Directory + Result);
                Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/CreateFile.svg"));
                Button.Class.Append("sp-icon");
                Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());

                Button = ButtonsItem.Items.Add("CreateFolder", ComponentType.Icon);
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/createfile/?Directory=" + Directory + Result);
                Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/CreateFolder.svg"));
                Button.Class.Append("sp-icon");
                Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            }

            // Edit and delete icons act on the listed folder itself, passing Directory as
            // FileName, so they are hidden at the files root, where the lowercased Directory
            // equals Application.DefaultFilesUrl.
            if (RunOption.Access.CanEdit)
                if (Directory.ToLower() != Application.DefaultFilesUrl)
                {
                    Button = ButtonsItem.Items.Add("Edit", ComponentType.Icon);
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/rename/?FileName=" + Directory + Result);
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Edit.svg"));
                    Button.Class.Append("sp-icon");
                    Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
                    Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                }
            if (RunOption.Access.CanDelete)
                if (Directory.ToLower() != Application.DefaultFilesUrl)
                {
                    Button = ButtonsItem.Items.Add("Delete", ComponentType.Icon);
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/delete/?FileName=" + Directory + Result);
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Delete.svg"));
                    Button.Class.Append("sp-icon");
                    Button.AddAttribute(ItemAttribute.ClassContainer, "sp-group");
                    Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                }

            AdvObjectItem DivBody = DivItem.Items.Add("Body", ComponentType.Division);
            DivBody.Class.Append("sp-directory-main");
            DivBody.Items = new AdvObjectItems();
            DivBody.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);

            AdvObjectItem DivFiles = DivBody.Items.Add("Files", ComponentType.Division);
            DivFiles.Class.Append("sp-directory-files");
            DivFiles.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);

            // A usable directory needs a slash after its first character, as in /files/; an empty
            // value or a single-segment path such as /files is logged and reported as
            // ErrorFindDirectory.
            if (string.IsNullOrEmpty(Directory) || Directory.IndexOf("/", 1) == -1)
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "ShowFiles", User.Message(Messages.ErrorFindDirectory), User.Message(Messages.ErrorFindDirectory));

            // Pattern for the storage listing: every name by default, or *term*.* when a search
            // term is posted, so the term abc matches any name that contains abc and has an
            // extension.
            string FileName = "*.*";
            if (BaseDetail["FileName"] != null)
            {
                FileName = "*" + BaseDetail["FileName"].ToString() + "*.*";
                // Any double slash in the built pattern is removed before the pattern is used.
                FileName = FileName.Replace("//", "");
            }
            using (AdvData Data = new AdvData())
            {
                try
                {
                    // The first path segment, such as /files/ in /files/img/, is stripped once; if
                    // anything remains the folder lies below a root and a Parent row is listed
                    // first. For /files/ itself nothing remains, so no Parent row is added.
                    if (ReplaceFirst(Directory, Directory.Substring(0, Directory.IndexOf("/", 1) + 1), "") != "")
                    {
                        AdvDataRow ParentDir = new AdvDataRow();
                        ParentDir.Add("Type", "Directory");
                        ParentDir.Add("Name", "Parent");
                        ParentDir.Add("Title", User.Title(Titles.Parent));
                        // Address holds the ActionResult from ParentDirectory, which for
                        // /files/img/ is /files/.
                        ParentDir.Add("Address", MediaManage.ParentDirectory(Directory));
                        ParentDir.Add("DataType", "parent");
                        ParentDir.Add("Image", Application.DefaultThemesUrl + "base/extension/parentdir.png");
                        Data.Table.Add(ParentDir);
                    }

                    // All storage calls below use the directory returned by
                    // Application.ValidateDirectory, not the value taken from the request.
                    string MapDirectory = Application.ValidateDirectory(User, Directory);
                    if (User.Program(RunOption).Files.DirectoryExists(User, RunOption, MapDirectory))
                    {
                        using (AdvDirectories Directories = User.Program(RunOption).Files.Directories(User, RunOption, MapDirectory, FileName, 1))
                        {
                            if (Directories != null)
                                if (Directories.Count > 0)
                                {
                                    foreach (AdvDirectory Dir in Directories)
                                    {
                                        // The internal __thumb and __history folders are never
                                        // listed; the comparison is case-sensitive.
                                        if ((Dir.Name != "__thumb") && (Dir.Name != "__history"))
                                        {
                                            string DirName = Dir.Name.Trim();
                                            // Long names are cut for display only: a 35-character
                                            // name keeps its first 27 characters plus three dots,
                                            // 30 in all, while Name and Address keep the full
                                            // value.
                                            if (DirName.Length > 30)
                                                DirName = DirName.Substring(0, 27) + "...";
                                            AdvDataRow DirectoryDr = new AdvDataRow();
                                            DirectoryDr.Add("Type", "Directory");
                                            DirectoryDr.Add("Name", Dir.Name);
                                            DirectoryDr.Add("Title", DirName);
                                            // Subfolder addresses are built from Directory rather
                                            // than MapDirectory and always end with a slash, which
                                            // is how ShowDetail and RenameMedia tell folders from
                                            // files.
                                            DirectoryDr.Add("Address", Directory + Dir.Name + "/");
                                            DirectoryDr.Add("Image", Application.DefaultThemesUrl + "base/extension/dir.png");
                                            Data.Table.Add(DirectoryDr);
                                        }
                                    }
                                }
                        }

                        // Only the top level of MapDirectory is listed, using the same name
                        // pattern as the folder listing.
                        using (AdvFiles Files = User.Program(RunOption).Files.Files(User, RunOption, MapDirectory, FileName, System.IO.SearchOption.TopDirectoryOnly))
                        {
                            if (Files != null)
                                if (Files.Count > 0)
                                {
                                    foreach (AdvFile File in Files)
                                    {
                                        // File addresses use MapDirectory and collapse any double
                                        // slash left where the directory and the name meet.
                                        string FileAdd = (MapDirectory + File.FileName).Replace("//", "/");
                                        string FileTitle = File.FileName.Trim();

                                        if (FileTitle.Length > 30)
                                            FileTitle = FileTitle.Substring(0, 27) + "...";
                                        AdvDataRow FileDr = new AdvDataRow();
                                        FileDr.Add("Type", "File");
                                        FileDr.Add("Name", File.FileName);
                                        FileDr.Add("Title", FileTitle);
                                        FileDr.Add("Address", FileAdd);
                                        // Size and timestamps are stored as strings produced by
                                        // the default ToString of each value.
                                        FileDr.Add("Length", File.Length.ToString());
                                        FileDr.Add("CreationTime", File.CreationTime.ToString());
                                        FileDr.Add("IsReadOnly", File.IsReadOnly.ToString());
                                        FileDr.Add("LastAccessTime", File.LastAccessTime.ToString());
                                        FileDr.Add("LastWriteTime", File.LastWriteTime.ToString());
                                        Data.Table.Add(FileDr);
                                    }
                                }
                        }
                    }
                }
                catch (Exception err)
                {
                    // A storage failure is logged and an error is placed in the files area, but
                    // the rows gathered before the failure are still handed to the Directory
                    // element below.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "ShowFiles", Application.Message(Messages.ErrorInGetFile), err.Message);
                    DivFiles.Value = new ActionResult(User.Message(Messages.ErrorInGetFile), ResultType.Error);
                }

                // Items are created after the try block so the Directory element is always
                // present, even when listing failed.
                DivFiles.Items = new AdvObjectItems();
                AdvObjectItem directoryItem = DivFiles.Items.Add("Directory", SystemElementType.Directory);
                directoryItem.Data = Data;
                directoryItem.AddAttribute(ItemAttribute.Ultra_Target, "divDirectory");

                // The whole header and body are compiled here; the caller receives finished markup
                // for the divDirectory target.
                return ElementCompiler.Compile(User, RunOption, DivItem, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Quick picker. It shows the records FileControl.SelectTop returns when asked with 20 for this
    /// request, with links to the full media manager and, for admins, to the themes files. When no
    /// records come back it falls back to the plain folder listing. Either way the result is
    /// wrapped in a page with a Back control.
    /// </summary>
    private static ActionResult ShowQuick(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        // Without a Result target there is no field to fill, so the request is logged together
        // with the missing Result key and a warning is shown.
        if (BaseDetail["Result"] == null)
        {

            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Quick, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, ":Result"));
            return UltraPage.ShowWarning(User, RunOption, Titles.Error, Messages.ErrorNotEnoughParam, Suggestions.SetCurrentData, "");
        }
        ActionResult Result = new ActionResult(ResultType.Success);
        using (AdvData Data = User.Program(RunOption).FileControl.SelectTop(User, RunOption, 20, BaseDetail).ToData(User, RunOption))
        {
            if (!Data.Empty())
                using (AdvObjectItem DivMedia = new AdvObjectItem("Page", ComponentType.Division))
                {
                    DivMedia.Items = new AdvObjectItems();
                    DivMedia.ItemName = "divQuickMedia";
                    
                    AdvObjectItem DirectoryItem = DivMedia.Items.AddByDivision("Directory", SystemElementType.Directory, "sp-c-12 sp-b");
                    DirectoryItem.Items = new AdvObjectItems();
                    DirectoryItem.Data = Data;

                    AdvObjectItem DivAction = DivMedia.Items.AddByDivision("Links", ComponentType.Division, "sp-c-12 sp-b sp-center");
                    DivAction.Items = new AdvObjectItems();
                    DivAction.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);

                    AdvObjectItem Button = DivAction.Items.Add("Media", ComponentType.Button, HtmlButtonType.Ultra);
                    // Both buttons reload divQuickMedia in place while keeping the result
                    // parameter, so the picked file still goes back to the same field.
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/?result=" + BaseDetail["Result"].ToString());
                    Button.Value = new ActionResult(User.Title(Titles.ShowAllFiles));
                    Button.AddAttribute(ItemAttribute.Ultra_Target, "divQuickMedia");
                    Button.AddAttribute(ItemAttribute.Ultra_Type, "refresh");

                    // Themes files are offered only to the admin group, matching the admin check
                    // that ShowDirectory applies to themes paths.
                    if (User.IsAdminGroup)
                    {
                        Button = DivAction.Items.Add("Themes", ComponentType.Button, HtmlButtonType.Ultra);
                        Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/themes/?result=" + BaseDetail["Result"].ToString());
                        Button.Value = new ActionResult(User.Title(Titles.ShowThemesFiles));
                        Button.AddAttribute(ItemAttribute.Ultra_Target, "divQuickMedia");
                        Button.AddAttribute(ItemAttribute.Ultra_Type, "refresh");
                    }
                    Result = ElementCompiler.Compile(User, RunOption, DivMedia, RunOption.DrawOption, null, BaseDetail);
                }
            else
                Result = ShowFiles(User, RunOption, BaseDetail, Directory);
            // Forces the admin theme for the wrapping page whichever theme the request came in
            // with.
            RunOption.ThemesType = ThemesType.AdminThemes;
            using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolItem.Items = new AdvObjectItems();
                AdvObjectItem BackItem = ToolItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // Inside a dialog, Back just closes it through a client script; on a normal page
                // it navigates to the media root with the same result parameter.
                if (RunOption.ActType == ActType.Dialog)
                    BackItem.Ultra = new HtmlUltra("click(close());");
                else
                    BackItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/?result=" + BaseDetail["Result"].ToString());
                BackItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                BackItem.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/quick/", User.Title(Titles.ManageMedia), Result, "", "", "", ToolItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Two-step link upload. Without linkCode it renders a fresh GUID as a QR code and a label
    /// pointing at /user/upload/link/, plus a Confirm button that calls this handler again with
    /// that code and the Result target. With linkCode it creates a file holding the waiting image,
    /// records it against the code through FileControl.Insert, writes its address into the Result
    /// field and closes the dialog.
    /// </summary>
    private static ActionResult ShowLink(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["linkCode"] != null)
        {
            // The second step needs Result, because the script it returns writes the new address
            // into that field.
            if (BaseDetail["Result"] == null)
            {

                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "", Application.Title(Titles.Quick), Application.Message(Messages.ErrorNotEnoughParam) + ":Result");
                return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Error, Messages.ErrorNotEnoughParam, Suggestions.SetCurrentData, "", "", null, BaseDetail);
            }
            string MapAddress, FileName;
            // GetAddress works out the target address and file name from BaseDetail; on failure
            // both out values are joined with a colon and returned as the error text.
            if (User.Program(RunOption).Files.GetAddress(User, RunOption, BaseDetail, out MapAddress, out FileName))
            {

                // The bytes of the waiting image become the initial content of the new file, so
                // the field points at an existing file right away.
                byte[] Content = User.Program(RunOption).Files.ReadBytes(User, RunOption, User.GetIcon(RunOption, "/images/waiting.png"));
                // Upload replaces MapAddress with the address it actually stored the bytes under;
                // that final value is what gets recorded and sent back.
                User.Program(RunOption).Files.Upload(User, RunOption, Content, out MapAddress, BaseDetail);

                // Records the stored address together with the link code through
                // FileControl.Insert.
                User.Program(RunOption).FileControl.Insert(User, RunOption, MapAddress, BaseDetail["LinkCode"].ToString());
                // Result is encoded as a JavaScript string because it sits inside single quotes in
                // the script; the script sets that field to MapAddress and then closes the dialog.
                return JavaScript.ShowScript("UltraCode.setValue(null,'" + System.Web.HttpUtility.JavaScriptStringEncode(BaseDetail["Result"].ToString()) + "','" + MapAddress + "');")
                .Append(JavaScript.ShowScript("CloseDialog(-1);"));

            }
            else return new ActionResult(MapAddress + ":" + FileName, ResultType.Error);
        }
        if (BaseDetail["Result"] == null)
            return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Error, Messages.ErrorNotEnoughParam, Suggestions.SetCurrentData, "", "", null, BaseDetail);
        using (AdvObjectItem DivMedia = new AdvObjectItem("Page", ComponentType.Division))
        {
            DivMedia.ItemName = "divQuickMedia";
            DivMedia.Items = new AdvObjectItems();


            // A new GUID is generated on every render, so each visit to this form gives a
            // different link and QR code.
            string LinkCode = System.Guid.NewGuid().ToString();
            AdvObjectItem BarcodeItem = DivMedia.Items.AddByDivision("Barcode", ComponentType.Barcode, "sp-c-6 sp-center");
            // The QR code and the label both lead to the same /user/upload/link/ address carrying
            // the code, opened in a new window.
            BarcodeItem.Action = new ActionResult("/user/upload/link/?linkCode=" + LinkCode);
            BarcodeItem.Value = new ActionResult(LinkCode);
            BarcodeItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
            BarcodeItem.AddAttribute(ItemAttribute.Type, BarcodeType.QR_Code.ToString());
            BarcodeItem.Class.Append("sp-barcode");

            AdvObjectItem LabelItem = DivMedia.Items.AddByDivision("Label", ComponentType.Label, "sp-c-6");
            LabelItem.Action = new ActionResult("/user/upload/link/?linkCode=" + LinkCode);
            LabelItem.Value = new ActionResult(User.Title(Titles.Link));
            LabelItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);

            AdvObjectItem DivAction = DivMedia.Items.AddByDivision("Confirm", ComponentType.Division, "sp-c-12 sp-b sp-center");
            DivAction.Items = new AdvObjectItems();

            AdvObjectItem Button = DivAction.Items.Add("Media", ComponentType.Button, HtmlButtonType.Ultra);
            // Confirm calls /link/ with the same code and the Result target, entering the second
            // step above and reloading divQuickMedia with its output.
            Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/link/?linkCode=" + LinkCode + "&Result=" + BaseDetail["Result"].ToString());
            Button.Value = new ActionResult(User.Title(Titles.Confirm));
            Button.AddAttribute(ItemAttribute.Ultra_Target, "divQuickMedia");


            AdvObjectItem DivLinks = DivMedia.Items.AddByDivision("Links", ComponentType.Division, "sp-c-12 sp-b sp-center");
            DivLinks.Items = new AdvObjectItems();

            AdvObjectItem LinkLabel = DivLinks.Items.Add("Media", ComponentType.LinkLabel);
            // A plain link back to the media root, also loaded into divQuickMedia.
            LinkLabel.Action = new ActionResult(MediaManage.BaseUrl);
            LinkLabel.Value = new ActionResult(User.Title(Titles.ManageMedia));
            LinkLabel.AddAttribute(ItemAttribute.Ultra_Target, "divQuickMedia");
            LinkLabel.AddAttribute(ItemAttribute.Ultra_Type, "refresh");

            using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolItem.Items = new AdvObjectItems();
                AdvObjectItem BackItem = ToolItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // As in ShowQuick, Back closes a dialog through a client script and otherwise
                // navigates to the media root.
                if (RunOption.ActType == ActType.Dialog)
                    BackItem.Ultra = new HtmlUltra("click(close());");
                else
                    BackItem.Action = new ActionResult(MediaManage.BaseUrl);
                BackItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                BackItem.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/link/", User.Title(Titles.ManageMedia),
                    ElementCompiler.Compile(User, RunOption, DivMedia, RunOption.DrawOption, null, BaseDetail)
                    , "", "", "", ToolItem, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Upload dialog for users with insert access. The save sub-route finishes an upload through
    /// SaveUpload, check answers the uploader's probe through CheckUpload, and anything else
    /// renders three tabs: a file upload form, a form that downloads a URL into the folder, and a
    /// clipboard paste form.
    /// </summary>
    private static ActionResult ShowUpload(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!RunOption.Access.CanInsert)
            return new ActionResult(User.Message(Messages.ErrorInsertAccess), ResultType.Error);

        // The sub-route is read relative to BaseUrl plus /upload/, so a request for /upload/save/
        // yields save.
        string Type = Code.GetActionType(User, RunOption, BaseDetail, MediaManage.BaseUrl + "/upload/");
        switch (Type)
        {
            case "save":
                return SaveUpload(User, RunOption, BaseDetail, Directory);

            case "check":
                return CheckUpload(User, RunOption, BaseDetail, Directory);
            default:
                {
                    using (AdvObjectItem TabItem = new AdvObjectItem("TabList", ComponentType.TabList))
                    {
                        TabItem.Items = new AdvObjectItems();

                        AdvObjectItem TabUploadItem = TabItem.Items.Add("UploadTab", ComponentType.Tab);
                        TabUploadItem.Items = new AdvObjectItems();
                        TabUploadItem.Title = new AdvObjectPart(User.Title(Titles.ThisPc));

                        AdvObjectItem FormItem = TabUploadItem.Items.Add("Form", ComponentType.Form);
                        FormItem.Items = new AdvObjectItems();
                        FormItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/upload/");
                        // Each of the three forms carries Result as a hidden field, so whichever
                        // path the user takes can still report the file back to the caller.
                        if (!BaseDetail.IsNullOrEmpty("Result"))
                        {
                            AdvObjectItem Result = FormItem.Items.Add("Result", ComponentType.Hidden);
                            Result.Value = new ActionResult(BaseDetail["Result"].ToString());
                        }

                        // The file control uploads straight into Directory, keeps the original
                        // file name, limits choices to Extensions.Accept() and writes the uploaded
                        // name into the FileName target.
                        AdvObjectItem FileItem = FormItem.Items.Add("File", ComponentType.File);
                        FileItem.AddAttribute(ItemAttribute.Type, HtmlFileType.Upload.ToString());
                        FileItem.AddAttribute(ItemAttribute.Directory, Directory);
                        FileItem.AddAttribute(ItemAttribute.Accept, Extensions.Accept());
                        FileItem.AddAttribute(ItemAttribute.Ultra_Target, "FileName");
                        FileItem.AddAttribute(ItemAttribute.FileNaming, FileNaming.Original.ToString());

                        AdvObjectItem ChkReplaceItem = FormItem.Items.Add("chbReplace", ComponentType.CheckBox);
                        ChkReplaceItem.AddAttribute(ItemAttribute.Type, HtmlFileType.Upload.ToString());
                        ChkReplaceItem.Title = new AdvObjectPart(User.Title(Titles.Replace));

                        // Posts to /save/ relative to the form action, which lands in SaveUpload,
                        // and shows its output in divUploadMessage.
                        AdvObjectItem ButtonItem = FormItem.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
                        ButtonItem.Title = new AdvObjectPart(User.Title(Titles.Upload) + " " + User.Title(Titles.And) + " " + User.Title(Titles.Save));
                        ButtonItem.Action = new ActionResult("/save/");
                        ButtonItem.Class.Append("sp-btn-upload");
                        ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        ButtonItem.AddAttribute(ItemAttribute.Ultra_Target, "divUploadMessage");

                        FormItem.Items.Add("divUploadMessage", ComponentType.Division);



                        AdvObjectItem TabDownloadItem = TabItem.Items.Add("InternetTab", ComponentType.Tab);
                        TabDownloadItem.Title = new AdvObjectPart(User.Title(Titles.Internet));
                        TabDownloadItem.Items = new AdvObjectItems();

                        AdvObjectItem FormDowloadItem = TabDownloadItem.Items.Add("Form", ComponentType.Form);
                        FormDowloadItem.Items = new AdvObjectItems();
                        FormDowloadItem.Action = new ActionResult(MediaManage.BaseUrl);
                        if (!BaseDetail.IsNullOrEmpty("Result"))
                        {
                            AdvObjectItem Result = FormDowloadItem.Items.Add("Result", ComponentType.Hidden);
                            Result.Value = new ActionResult(BaseDetail["Result"].ToString());
                        }

                        // The target folder travels as DesAddress, which ShowDownload reads in
                        // place of the current Directory.
                        AdvObjectItem DirectoryItemDown = FormDowloadItem.Items.Add("DesAddress", ComponentType.Hidden);
                        DirectoryItemDown.Value = new ActionResult(Directory);

                        AdvObjectItem LinkItem = FormDowloadItem.Items.Add("UrlAddress", ComponentType.TextBox);
                        LinkItem.Title = new AdvObjectPart(User.Title(Titles.Url));
                        LinkItem.ItemIsRequired = true;

                        // Posts to /download/, which ManageMedia routes to ShowDownload to fetch
                        // UrlAddress into DesAddress.
                        AdvObjectItem DownLoadButton = FormDowloadItem.Items.Add("download", ComponentType.Button, HtmlButtonType.Form);
                        DownLoadButton.Title = new AdvObjectPart(User.Title(Titles.Download));
                        DownLoadButton.Action = new ActionResult("/download/");
                        DownLoadButton.Class.Append("sp-btn-save");
                        DownLoadButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        DownLoadButton.AddAttribute(ItemAttribute.Ultra_Target, "divDownloadMessage");

                        FormDowloadItem.Items.Add("divDownloadMessage", ComponentType.Division);


                        AdvObjectItem TabClipboardItem = TabItem.Items.Add("ClipboardTab", ComponentType.Tab);
                        TabClipboardItem.Items = new AdvObjectItems();
                        TabClipboardItem.Title = new AdvObjectPart(User.Title(Titles.Clipboard));

                        AdvObjectItem FormClipboardItem = TabClipboardItem.Items.Add("Form", ComponentType.Form);
                        FormClipboardItem.Items = new AdvObjectItems();
                        FormClipboardItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/download/");

                        // A division with the clipboard role takes pasted content on the client;
                        // the fixed text is the prompt shown inside it.
                        AdvObjectItem Clipboard = FormClipboardItem.Items.Add("Clipboard", ComponentType.Division);
                        Clipboard.AddAttribute(ItemAttribute.Ultra_Role, "clipboard");
                        Clipboard.Value = new ActionResult("Please Select and Enter CTRL+V");

                        AdvObjectItem SaveButton = FormClipboardItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                        SaveButton.Title = new AdvObjectPart(User.Title(Titles.Download));
                        // This button posts /save/ relative to the /download/ form action;
                        // ShowDownload hands a save sub-type over to SaveUpload.
                        SaveButton.Action = new ActionResult("/save/");
                        SaveButton.Class.Append("sp-btn-save");
                        SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divClipboardMessage");

                        FormClipboardItem.Items.Add("divClipboardMessage", ComponentType.Division);

                        if (!BaseDetail.IsNullOrEmpty("Result"))
                        {
                            AdvObjectItem Result = FormClipboardItem.Items.Add("Result", ComponentType.Hidden);
                            Result.Value = new ActionResult(BaseDetail["Result"].ToString());
                        }

                        return ElementCompiler.Compile(User, RunOption, TabItem,
                            RunOption.DrawOption, BaseDetail);
                    }
                }
        }

    }
    /// <summary>
    /// Ends an upload. In picker mode it writes the uploaded File value into the Result field and
    /// then closes all dialogs; otherwise it only closes all dialogs. The File key must be present
    /// whenever Result is set, since its ToString is called.
    /// </summary>
    private static ActionResult SaveUpload(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!BaseDetail.IsNullOrEmpty("Result"))
            return JavaScript.SetValue(BaseDetail["Result"].ToString(),
                BaseDetail["File"].ToString()).Append(JavaScript.CloseDialog("all"));
        return JavaScript.CloseDialog("all");
    }

    /// <summary>
    /// Answers an upload check with a JSON object: status success, an empty message, the file name
    /// as fileUrl, and a previewUrl. previewUrl comes from the extension's Thumbnail only when the
    /// extension is known and not marked NotShow; otherwise it stays empty.
    /// </summary>
    private static ActionResult CheckUpload(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        string filename = "";
        if (BaseDetail["filename"] != null)
            filename = BaseDetail["filename"].ToString();

        string previewUrl = "";

        ExtensionItem FileExtensionItem = Extensions.GetByFile(filename);
        if (FileExtensionItem != null && FileExtensionItem.ExtensionType != ExtensionType.NotShow)
        {
            previewUrl = FileExtensionItem.Thumbnail(User, RunOption, filename, BaseDetail).ToString();
        }
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("status", "success");
            Detail.Add("message", "");
            Detail.Add("fileUrl", filename);
            Detail.Add("previewUrl", previewUrl);
            return new ActionResult(DetailCompiler.SaveToJson(Detail, DetailType.Object));
        }
    }

    /// <summary>
    /// Checks a client path against the allowed roots and reports which root it belongs to.
    /// MapAddress starts as the user's lowercased directory and switches to DefaultThemesUrl for
    /// themes paths. The name is accepted only if it starts with that root, in which case it is
    /// rebuilt as root plus remainder and true is returned. Paths with a .. segment or outside the
    /// root come back emptied with false, so callers must test the return value before using either
    /// out value.
    /// </summary>
    static bool GetFileName(AdvUser User, DetailList Detail, out string MapAddress, ref string FileName)
    {
        MapAddress = User.Directory.ToLower();

        if (ContainsParentSegment(FileName))
        {
            FileName = "";
            return false;
        }

        // Themes paths are matched before the user root, so a themes file is mapped under
        // DefaultThemesUrl.
        if (FileName.StartsWith(Application.DefaultThemesUrl))
            MapAddress = Application.DefaultThemesUrl;

        // The comparison is case-sensitive, so a name passes only when it uses the lowercase form
        // of the user directory.
        if (FileName.StartsWith(MapAddress))
        {
            FileName = MapAddress + FileName.Substring(MapAddress.Length);
            return true;
        }
        FileName = "";
        return false;
    }

    /// <summary>
    /// Create-empty-file handler. With no FileName it returns a small form posting Directory and
    /// FileName back to /createfile/. On submit it rejects .. segments, makes sure the mapped
    /// folder exists, refuses a name already taken, writes an empty text file, then shows a success
    /// notice, refreshes divDirectory and closes the dialog.
    /// </summary>
    private static ActionResult CreateFile(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        // Denied requests get the message text followed by a warning notice script, marked as an
        // error result.
        if (!RunOption.Access.CanInsert)
            return new ActionResult(User.Message(Messages.ErrorNotInsertAccess) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotInsertAccess), "").ToString(), ResultType.Error);

        if (BaseDetail["FileName"] == null)
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Action = new ActionResult(MediaManage.BaseUrl);
                Form.Items = new AdvObjectItems();

                AdvObjectItem DirectoryItem = Form.Items.Add("Directory", ComponentType.Hidden);
                DirectoryItem.Value = new ActionResult(Directory);

                DirectoryItem = Form.Items.Add("FileName", ComponentType.TextBox);
                DirectoryItem.Title = new AdvObjectPart(User.Title(Titles.FileName));
                // Names are capped at 150 characters by the form field.
                DirectoryItem.ItemMaxLength = 150;

                AdvObjectItem Button = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                Button.Title = new AdvObjectPart(User.Title(Titles.CreateFile));
                Button.Action = new ActionResult("/createfile/");
                Button.Class.Append("sp-btn-save");
                Button.AddAttribute(ItemAttribute.Ultra_Target, "divCreateFile");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);


                DirectoryItem = Form.Items.Add("divCreateFile", ComponentType.Division);

                using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    ToolItem.Items = new AdvObjectItems();
                    DirectoryItem = ToolItem.Items.Add("object", ComponentType.Label);
                    DirectoryItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    DirectoryItem.Image = new AdvObjectImage("Back.png");
                    DirectoryItem.Ultra = new HtmlUltra("click(closedialog());");

                    return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/Setting/", User.Title(Titles.CreateFile), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail),
                        "", "", "", ToolItem, BaseDetail);
                }
            }
        }
        else
        {
            string FileName = BaseDetail["FileName"].ToString();
            if (ContainsParentSegment(FileName) || ContainsParentSegment(Directory))
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorGetFileName), "");
            string MapDirectory = Application.ValidateDirectory(User, Directory);

            try
            {
                // The target folder is created first when missing, so a file can be created in a
                // folder that does not exist yet.
                if (!User.Program(RunOption).Files.DirectoryExists(User, RunOption, MapDirectory))
                    User.Program(RunOption).Files.CreateDirectory(User, RunOption, MapDirectory);
                // An existing file of that name is never overwritten; the user gets ErrorExistFile
                // instead.
                if (User.Program(RunOption).Files.Exists(User, RunOption, MapDirectory + BaseDetail["FileName"].ToString()))
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistFile), "");
                // The new file is written with empty text, so it starts with no content.
                User.Program(RunOption).Files.WriteText(User, RunOption, MapDirectory + FileName, "");
                return
                JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessCreateFile), "")
                .Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
                .Append(JavaScript.CloseDialog(""));
            }
            catch (Exception Err)
            {
                // Storage errors are logged with the mapped folder and the exception text, while
                // the user sees only a generic ErrorCreateFile notice.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Message(Messages.ErrorCreateFile),
                    Application.Title(Titles.Directory) + ":" + MapDirectory + "<br/>", Err.Message);

                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorCreateFile), "");
            }
        }
    }
    /// <summary>
    /// Rename handler for files and folders, told apart by a trailing slash. Without ToName it
    /// returns a form prefilled with the current name, split into name and extension for files.
    /// With ToName it checks the source through GetFileName, rejects .. segments in the new parts,
    /// builds the sibling target path, refuses an existing target and calls Files.Move.
    /// </summary>
    private static ActionResult RenameMedia(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!RunOption.Access.CanEdit)
            return new ActionResult(User.Message(Messages.ErrorEditAccess) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorEditAccess), "").ToString());

        // FileName wins; when it is absent the current Directory is the object being renamed.
        string sFileName = BaseDetail["FileName"] != null ? BaseDetail["FileName"].ToString() : Directory;

        /// Prepare new file name
        if (BaseDetail["ToName"] == null)
        {
            using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
            {
                Item.Action = new ActionResult(MediaManage.BaseUrl);
                Item.Items = new AdvObjectItems();

                AdvObjectItem Fileitem = Item.Items.Add("FileName", ComponentType.Hidden);
                Fileitem.Value = new ActionResult(sFileName);

                // prepare new file name
                string MapFile = sFileName;
                string FileNameNew = "";
                // Folders: the trailing slash and the parent path are dropped, so /files/a/b/
                // prefills b.
                if (sFileName.EndsWith("/"))
                {
                    MapFile = sFileName.Substring(0, sFileName.LastIndexOf("/"));
                    if (MapFile.Contains("/") && MapFile != "/")
                        MapFile = MapFile.Substring(MapFile.LastIndexOf("/") + 1);
                }
                else
                {
                    // Files: the name after the last slash is split at its last dot, so
                    // pic.old.png prefills pic.old with extension png; a name without a dot keeps
                    // an empty extension and gets no extension box.
                    MapFile = MapFile.Substring(sFileName.LastIndexOf("/") + 1);
                    if (MapFile.Contains('.') && MapFile != ".")
                    {
                        FileNameNew = MapFile.Substring(MapFile.LastIndexOf(".") + 1);
                        MapFile = MapFile.Substring(0, MapFile.LastIndexOf("."));
                    }
                }
                Fileitem = Item.Items.Add("ToName", ComponentType.TextBox);
                Fileitem.Title = new AdvObjectPart(User.Title(Titles.FileName));
                Fileitem.Value = new ActionResult(MapFile);

                if (!sFileName.EndsWith("/"))
                    if (!string.IsNullOrEmpty(FileNameNew))
                    {
                        Fileitem = Item.Items.Add("ToExtension", ComponentType.TextBox);
                        Fileitem.Title = new AdvObjectPart(User.Title(Titles.Extension));
                        Fileitem.Value = new ActionResult(FileNameNew);
                    }

                // The button posts the form to /rename/ with ToName set, which takes the else
                // branch below, and shows the reply in divRename.
                AdvObjectItem Button = Item.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                Button.Title = new AdvObjectPart(User.Title(Titles.RenameFile));
                Button.Action = new ActionResult("/rename/");
                Button.Class.Append("sp-btn-save");
                Button.AddAttribute(ItemAttribute.Ultra_Target, "divRename");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                Fileitem = Item.Items.Add("divRename", ComponentType.Division);

                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
            }
        }
        else
        {
            string basedir;
            string MapFileName;

            // The source must lie under the user root or the themes root; basedir receives that
            // root for rebuilding paths below.
            if (!GetFileName(User, BaseDetail, out basedir, ref sFileName))
                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);

            // Both the new name and the optional extension are checked, since either is joined
            // straight into the target path.
            if (ContainsParentSegment(BaseDetail["ToName"].ToString()) || (BaseDetail["ToExtension"] != null && ContainsParentSegment(BaseDetail["ToExtension"].ToString())))
                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);

            /// Rename dir
            if (sFileName.EndsWith("/"))
            {
                string MapFile;
                string mapdir;
                MapFile = sFileName;
                // The root text is removed wherever it occurs and re-prefixed between slashes;
                // source and target get the same rebuilding, so both reach Files.Move in one form.
                MapFile = MapFile.Replace(basedir, "");
                MapFile = "/" + basedir + "/" + MapFile;

                sFileName = sFileName.Substring(0, sFileName.Length - 1);

                // The target keeps the parent path and replaces only the last segment, so renaming
                // /files/a/b/ to c aims at /files/a/c/ before rebuilding.
                mapdir = sFileName.Substring(0, sFileName.LastIndexOf("/")) + "/" + BaseDetail["ToName"].ToString() + "/";
                mapdir = mapdir.Replace(basedir, "");
                mapdir = "/" + basedir + "/" + mapdir;

                // A folder that already exists under the new name blocks the rename with
                // ErrorExistFile.
                if (User.Program(RunOption).Files.DirectoryExists(User, RunOption, mapdir))
                    return new ActionResult(User.Message(Messages.ErrorExistFile) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistFile), "").ToString(), ResultType.Error);
                AdvResult Result = User.Program(RunOption).Files.Move(User, RunOption, MapFile, mapdir);
                // Success refreshes divDirectory on the folder being listed and closes the dialog;
                // any other result gives an ErrorInRename notice.
                if (Result.ResultType == ResultType.Success)
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessRenamed), "")
.Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
.Append(JavaScript.CloseDialog(""));

                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInRename), "");
            }

            string MapFile2 = sFileName;
            MapFile2 = MapFile2.Replace(basedir, "");
            MapFile2 = "/" + basedir + "/" + MapFile2;

            // File rename: the target is the same parent folder plus ToName, with .ToExtension
            // appended when an extension was posted.
            string Filenew = BaseDetail["ToName"].ToString();

            // Without ToExtension the new name has no extension at all, whatever the old one had.
            if (BaseDetail["ToExtension"] != null)
                Filenew = Filenew + "." + BaseDetail["ToExtension"].ToString();
            MapFileName = sFileName.Substring(0, sFileName.LastIndexOf("/")) + "/" + Filenew;
            MapFileName = MapFileName.Replace(basedir, "");
            MapFileName = "/" + basedir + "/" + MapFileName;
            // An existing file at the target blocks the rename, so nothing is ever overwritten
            // here.
            if (User.Program(RunOption).Files.Exists(User, RunOption, MapFileName))
                return new ActionResult(User.Message(Messages.ErrorExistFile) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistFile), "").ToString(), ResultType.Error);
            AdvResult Result2 = User.Program(RunOption).Files.Move(User, RunOption, MapFile2, MapFileName);
            if (Result2.ResultType == ResultType.Success)
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessRenamed), "")
.Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
.Append(JavaScript.CloseDialog(""));
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInRenameFile), "");
        }

    }
    /// <summary>
    /// Deletes one or more entries. FileNames, a comma-separated list, takes precedence over a
    /// single FileName. Each entry is checked by GetFileName, re-rooted under its basedir and
    /// deleted; then its thumbnail and its FileControl record are removed. The first failure
    /// returns an error notice at once, leaving earlier entries deleted; success refreshes
    /// divDirectory and closes the dialog.
    /// </summary>
    private static ActionResult DeleteMedia(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!RunOption.Access.CanDelete)
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorDeleteAccess), "");

        // With neither key present the loop runs zero times and the success notice is still
        // returned.
        string[] FileNames = new string[0];
        if (BaseDetail["FileNames"] != null)
            FileNames = BaseDetail["FileNames"].ToString().Split(',');
        else
        if (BaseDetail["FileName"] != null)
            FileNames = new[] { BaseDetail["FileName"].ToString() };

        for (int i = 0; i < FileNames.Length; i++)
        {
            string basedir;
            var fileName = FileNames[i];


            // A rejected path stops the whole batch; entries earlier in the list have already been
            // deleted.
            if (!GetFileName(User, BaseDetail, out basedir, ref fileName))
                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);


            string MapFileName = fileName;
            MapFileName = MapFileName.Replace(basedir, "");
            MapFileName = "/" + basedir + "/" + MapFileName;
            try
            {
                AdvResult Result = User.Program(RunOption).Files.Delete(User, RunOption, MapFileName);
                if (Result.ResultType == ResultType.Success)
                {
                    // A thumbnail is looked for as a file of the same name inside a __Thumb
                    // subfolder of the file's folder, and deleted when it exists.
                    if (User.Program(RunOption).Files.Exists(User, RunOption, System.IO.Path.GetDirectoryName(fileName) + "/__Thumb/" + System.IO.Path.GetFileName(fileName)))
                        User.Program(RunOption).Files.Delete(User, RunOption, System.IO.Path.GetDirectoryName(fileName) + "/__Thumb/" + System.IO.Path.GetFileName(fileName));

                    // The FileControl record is removed under the checked name.
                    AdvResult Result2 = User.Program(RunOption).FileControl.Delete(User, RunOption, fileName, BaseDetail);
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "");
            }
            catch (Exception)
            {
                // Any exception from storage ends the batch with the same ErrorInDelete notice as
                // a failed delete.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "");
            }
        }

        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "")
.Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
.Append(JavaScript.CloseDialog(""));
    }
    /// <summary>
    /// Copies or moves the comma-separated FileNames into the destination folder Address, depending
    /// on Type. Entries ending in a slash are folders: their subfolder structure is recreated,
    /// every file below is copied across, and for Move the source is then deleted. Other entries
    /// are files checked by GetFileName and copied or moved to Address plus their own name.
    /// Problems are collected into one message shown in an information notice, after which
    /// divDirectory is refreshed and the dialog closed.
    /// </summary>
    private static ActionResult TransferMedia(AdvUser User, RunOption RunOption, DetailList Detail, string Directory, string Type)
    {

        if (!RunOption.Access.CanEdit)
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEditAccess), "");

        ActionResult Results = new ActionResult(ResultType.Success);
        // Without an Address the transfer block is skipped, and only the notice with the initial
        // success result and the refresh are returned.
        string Address = "/files/";

        if (Detail["Address"] != null)
        {
            Address = Detail["Address"].ToString();
            // The destination is checked for .. segments once, before any entry is handled.
            if (ContainsParentSegment(Address))
                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);

            try
            {
                // If FileNames is missing, ToString on null throws and the outer catch records one
                // general error for the whole request.
                foreach (string SubItem in Detail["FileNames"].ToString().Split(','))
                {
                    string basedir;
                    string fileName = SubItem;

                    try
                    {
                        if (fileName.EndsWith("/"))//[dir]
                        {
                            if (ContainsParentSegment(fileName))
                                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);
                            // Folder entries do not go through GetFileName; the root is picked
                            // here, the themes root when the path starts with DefaultThemesUrl and
                            // the user's lowercased directory otherwise.
                            basedir = User.Directory.ToLower();
                            if (fileName.StartsWith(Application.DefaultThemesUrl))
                                basedir = Application.DefaultThemesUrl;

                            // Source and destination are re-rooted under basedir, so swapping
                            // MapAddressSource for MapAddressDestination in any child address
                            // moves it to the matching place under the destination.
                            string MapAddressSource = "/" + basedir + "/" + fileName.Replace(basedir, "");
                            string MapAddressDestination = "/" + basedir + "/" + Address.Replace(basedir, "");

                            // Every subfolder under the source is created at its mapped place
                            // first, so the file copies below have a folder to land in.
                            using (AdvDirectories Directories = User.Program(RunOption).Files.Directories(User, RunOption, MapAddressSource, "", 1))
                            {
                                if (Directories != null)
                                    if (Directories.Count > 0)
                                        foreach (AdvDirectory Dir in Directories)
                                            User.Program(RunOption).Files.CreateDirectory(User, RunOption, Dir.Address.Replace(MapAddressSource, MapAddressDestination));
                            }
                            // All files at any depth are then copied one by one with the same
                            // prefix swap.
                            using (AdvFiles Files = User.Program(RunOption).Files.Files(User, RunOption, MapAddressSource, "*.*", System.IO.SearchOption.AllDirectories))
                            {
                                if (Files != null)
                                    if (Files.Count > 0)
                                        foreach (AdvFile File in Files)
                                            User.Program(RunOption).Files.CopyDirectory(User, RunOption, File.Address, File.Address.Replace(MapAddressSource, MapAddressDestination));
                            }
                            // Move is carried out as a copy followed by deleting the whole source
                            // folder.
                            if (Type == "Move")
                                User.Program(RunOption).Files.Delete(User, RunOption, MapAddressSource);
                        }
                        else
                        {
                            if (!MediaManage.GetFileName(User, Detail, out basedir, ref fileName))
                                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);

                            string MapFileSourceFileName = fileName;
                            MapFileSourceFileName = MapFileSourceFileName.Replace(basedir, "");
                            MapFileSourceFileName = "/" + basedir + "/" + MapFileSourceFileName;

                            // The destination is Address plus the source's last segment, so moving
                            // /files/a/x.png into /files/b/ aims at /files/b/x.png before
                            // re-rooting.
                            string MapFileDestination = Address + fileName.Substring(fileName.LastIndexOf("/") + 1);
                            MapFileDestination = "/" + basedir + "/" + MapFileDestination.Replace(basedir, "");
                            // An existing target is not overwritten; the entry is skipped and a
                            // message naming it is appended to the result.
                            if (User.Program(RunOption).Files.Exists(User, RunOption, MapFileDestination))
                                Results.Append(User.Message(Messages.ErrorExistFile) + fileName);
                            else
                            {
                                if (Type == "Copy")
                                    User.Program(RunOption).Files.Copy(User, RunOption, MapFileSourceFileName, MapFileDestination);
                                else
                                    User.Program(RunOption).Files.Move(User, RunOption, MapFileSourceFileName, MapFileDestination);

                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failing entry adds an error line naming the operation and the entry,
                        // and the loop goes on with the next one.
                        Results.Append("Error In " + Type + " Media" + fileName);
                    }
                }
            }
            catch (Exception)
            {
                Results.Append("Error In " + Type + " Media");
            }
        }

        // The notice title is the Type string itself, Copy or Move, and its body lists every
        // collected message.
        return JavaScript.ShowNotice(LogType.Information, Type, Results.ToString(), "")
        .Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
        .Append(JavaScript.CloseDialog(""));
    }
    private static ActionResult PastMedia(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Opens a file by handing the original BaseDetail to its extension's BaseRun handler. The name
    /// must pass GetFileName; an unknown extension, or one without BaseRun, yields an ErrorOpenFile
    /// note naming the file.
    /// </summary>
    private static ActionResult OpenFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "");
        string basedir;
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, BaseDetail, out basedir, ref FileName))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "", "", "");

        ExtensionItem item = Extensions.GetByFile(FileName);
        if ((item != null) && (item.BaseRun != null))
            return item.BaseRun(User, RunOption, BaseDetail);

        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorOpenFile) + FileName, "", "", "");
    }
    /// <summary>
    /// Property page for a file. After the same GetFileName check, the extension's PropertyRun
    /// supplies the data for a property sheet whose title and value attributes are set to [Title]
    /// and [Value]. Extensions without PropertyRun give an ErrorOpenFile note.
    /// </summary>
    private static ActionResult InfoFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "");
        string FileName = BaseDetail["FileName"].ToString();
        string basedir;
        if (!MediaManage.GetFileName(User, BaseDetail, out basedir, ref FileName))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "", "", "");

        ExtensionItem item = Extensions.GetByFile(FileName);
        if ((item != null) && (item.PropertyRun != null))
        {
            using (AdvObjectItem PropertyItem = new AdvObjectItem("Property", SystemElementType.PropertySheet))
            {
                PropertyItem.Items = new AdvObjectItems();
                PropertyItem.Data = item.PropertyRun(User, RunOption, BaseDetail);
                PropertyItem.AddAttribute(ItemAttribute.Title, "[Title]");
                PropertyItem.AddAttribute(ItemAttribute.Value, "[Value]");

                using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    ToolItem.Items = new AdvObjectItems();
                    // The toolbar's Back entry links to the media root.
                    AdvObjectItem DirectoryItem = ToolItem.Items.Add("object", MediaManage.BaseUrl, User.Title(Titles.Back));
                    DirectoryItem.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/Setting/", User.Title(Titles.OpenFile), ElementCompiler.Compile(User, RunOption, PropertyItem, RunOption.DrawOption, BaseDetail),
                        "", "Sms", "", ToolItem, BaseDetail);
                }

            }
        }

        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorOpenFile) + FileName, "", "", "");
    }
    /// <summary>
    /// Edit counterpart of OpenFile: the same checks, but control goes to the extension's EditRun
    /// handler.
    /// </summary>
    private static ActionResult EditFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "");

        string basedir;
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, BaseDetail, out basedir, ref FileName))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorFindFileName), "", "", "");

        ExtensionItem item = Extensions.GetByFile(FileName);
        if ((item != null) && (item.EditRun != null))
            return item.EditRun(User, RunOption, BaseDetail);

        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.OpenFile), User.Message(Messages.ErrorOpenFile) + FileName, "", "", "");
    }

    /// <summary>
    /// Create-folder handler. Without DirectoryName it returns a form posting Directory and
    /// DirectoryName back to /createdirectory/. On submit it rejects .. segments in either value,
    /// builds the new path from the validated Directory plus the trimmed name, refuses an existing
    /// folder and creates it. A null DirectoryInfo from the store counts as failure.
    /// </summary>
    private static ActionResult CreateDirectory(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!RunOption.Access.CanInsert)
            return UltraPage.ShowNote(User, RunOption, ResultType.NotAccess, User.Title(Titles.CreateDirectory), User.Message(Messages.ErrorInsertAccess), "", "", "");

        if (BaseDetail["DirectoryName"] == null)
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Action = new ActionResult(MediaManage.BaseUrl);
                Form.Items = new AdvObjectItems();

                AdvObjectItem DirectoryItem = Form.Items.Add("Directory", ComponentType.Hidden);
                DirectoryItem.Value = new ActionResult(Directory);

                DirectoryItem = Form.Items.Add("DirectoryName", ComponentType.TextBox);
                DirectoryItem.Title = new AdvObjectPart(User.Title(Titles.Directory));

                AdvObjectItem Button = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                Button.Title = new AdvObjectPart(User.Title(Titles.CreateDirectory));
                Button.Action = new ActionResult("/createdirectory/");
                Button.AddAttribute(ItemAttribute.Ultra_Target, "divCreateDirectory");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                DirectoryItem = Form.Items.Add("divCreateDirectory", ComponentType.Division);


                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
        }
        else
        {
            if (ContainsParentSegment(BaseDetail["DirectoryName"].ToString()) || ContainsParentSegment(Directory))
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorInCreateDirectory), "");
            // The name is trimmed so spaces typed around it do not become part of the folder name,
            // and a leading slash is placed before the validated directory.
            string MapDirectory = "/" + Application.ValidateDirectory(User, Directory) + BaseDetail["DirectoryName"].ToString().Trim();
            if (User.Program(RunOption).Files.DirectoryExists(User, RunOption, MapDirectory))
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistDirectory), "");
            try
            {
                System.IO.DirectoryInfo Result = User.Program(RunOption).Files.CreateDirectory(User, RunOption, MapDirectory);
                // Success refreshes divDirectory on the parent folder and closes the dialog.
                if (Result != null)
                    return
                    JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessCreateDirectory), "")
                    .Append(JavaScript.ShowPage(UltraUrl.Combine(MediaManage.BaseUrl, "/refresh/?directory=" + Directory, "divDirectory"), ""))
                    .Append(JavaScript.CloseDialog(""));
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreateDirectory), "");
            }
            catch (Exception Err)
            {
                // Exceptions are logged with the mapped path, then the user gets an error notice
                // and the dialog is closed.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.CreateDirectory), Application.Message(Messages.ErrorCreateDirectory),
                    Application.Title(Titles.Directory) + ":" + MapDirectory + "<br/>" + Err.Message);

                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreateDirectory), "")
                    .Append(JavaScript.CloseDialog(""));
            }
        }
    }
    /// <summary>
    /// Folder picker returning a tree of directories, with Name as both value and title, ParentId
    /// for nesting and Icon for the picture.
    /// </summary>
    private static ActionResult SelectDirectory(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ThemesAddress = User.Directory;
        if (BaseDetail["Themes"] != null)
            ThemesAddress = Application.DefaultThemesUrl + BaseDetail["Themes"] + "/";
        string Directory = "";
        if (BaseDetail["Directory"] != null)
            Directory = BaseDetail["Directory"].ToString();

        string Themes = "";
        if (BaseDetail["Themes"] != null)
            Themes = "&Themes=" + BaseDetail["Themes"];
        string Result = "";
        if (BaseDetail["Result"] != null)
            Result = "&Result=" + BaseDetail["Result"];
        string Function = "";
        if (BaseDetail["Function"] != null)
        {
            Function = BaseDetail["Function"].ToString();
            Function = "&Function=" + Function;
        }
        DetailList DirectoryImages = new DetailList();

        try
        {
            Directory = Directory.Replace("/" + ThemesAddress, "");
            string DirectoryAddrees;
            if (!BaseDetail.IsNullOrEmpty("Directory"))
            {
                // When Directory contains no slash, LastIndexOf returns -1 and Substring throws;
                // the catch below turns that into an error result carrying the exception message.
                string DirectoryBefore = Directory.Substring(0, Directory.LastIndexOf("/"));
                DirectoryImages.Add(JavaScript.ShowRun(UltraUrl.Combine(MediaManage.BaseUrl, DirectoryBefore + Themes + Result + Function, "divFiles"), "").ToString(), Application.DefaultThemesUrl + "/base/extension/ParentDir.png", "Parent");
            }
            
                DirectoryAddrees = "/" + ThemesAddress + "/" + Directory;
                if (!string.IsNullOrEmpty(Directory)) DirectoryAddrees = "/" + ThemesAddress + "/" + Directory + "/";
            
        }
        catch (Exception Err)
        {
            return new ActionResult(Err.Message, ResultType.Error);
        }

        using (AdvObjectItem Item = new AdvObjectItem("tree", ComponentType.Tree))
        {
            Item.AddAttribute(ItemAttribute.Value, "Name");
            Item.AddAttribute(ItemAttribute.Title, "Name");
            Item.AddAttribute(ItemAttribute.ParentId, "ParentId");
            Item.AddAttribute(ItemAttribute.Icon, "Icon");
            // The tree data is read from /files/ with the *.* pattern and converted to rows by
            // ToData.
            Item.Data = User.Program(RunOption).Files.Directories(User, RunOption, "/files/", "*.*", 2).ToData(User, RunOption);

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Builds a search request from Artist and Title, downloads the whole reply as bytes with
    /// HttpClient and returns it decoded as UTF-8 text, so callers receive the raw response body.
    /// </summary>
    internal static async Task<string> GetLyrics(string Artist, string Title)
    {
        string Url = "http://api.metrolyrics.com/v1/search/lyrics/?find=" + Artist + "%20" + Title + "&X-API-KEY=YOUR_API_KEY";
        var httpClient = new System.Net.Http.HttpClient();
        var response = await httpClient.GetByteArrayAsync(Url);
        byte[] arrResult = response;


        System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
        string LyricsDataJsonData = enc.GetString(arrResult, 0, arrResult.Length);
        return LyricsDataJsonData;
    }

    /// <summary>
    /// Fetches a remote file into a folder. It requires insert access, and a save sub-type defers
    /// to SaveUpload. Otherwise UrlAddress is required; DesAddress, when sent, replaces Directory.
    /// The file is stored under the validated folder with the name taken from the URL's last
    /// segment, and an existing file is never overwritten. AdvWeb.Download does the transfer and
    /// its result is returned.
    /// </summary>
    private static ActionResult ShowDownload(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (!RunOption.Access.CanInsert)
            return new ActionResult(User.Message(Messages.ErrorInsertAccess), ResultType.Error);

        string Type = Code.GetActionType(User, RunOption, BaseDetail, MediaManage.BaseUrl + "/upload/");
        if (Type == "save")
            return SaveUpload(User, RunOption, BaseDetail, Directory);
        string Url = "";

        if (BaseDetail["UrlAddress"] != null)
            Url = BaseDetail["UrlAddress"].ToString();
        if (!string.IsNullOrEmpty(Url))
        {
            if (BaseDetail["DesAddress"] != null)
                Directory = BaseDetail["DesAddress"].ToString();
            // The destination is checked for .. segments after DesAddress has replaced Directory,
            // so the checked value is the one that is used.
            if (ContainsParentSegment(Directory))
                return new ActionResult(User.Message(Messages.ErrorGetFileName), ResultType.Error);

            // Save
            string MapFileName = (Application.ValidateDirectory(User, Directory) + System.IO.Path.GetFileName(Url)).Replace("//", "/");
            if (User.Program(RunOption).Files.Exists(User, RunOption, MapFileName))
                return new ActionResult(User.Message(Messages.ErrorExistFile), ResultType.Error);
            using (AdvWeb Web = new AdvWeb())
            {
                return Web.Download(User, RunOption, Url, User.Program(RunOption).Files, MapFileName);
            }
        }
        // A request with no URL gets ErrorFindParameter marked NotValid.
        return new ActionResult(User.Message(Messages.ErrorFindParameter), ResultType.NotValid);
    }
    /// <summary>
    /// Shows the Media setting page that InitialMediaSetting registered, inside a page with a Back
    /// link to the media root.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Settings = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Media");

        using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            ToolItem.Items = new AdvObjectItems();
            AdvObjectItem DirectoryItem = ToolItem.Items.Add("object", MediaManage.BaseUrl, User.Title(Titles.Back));
            DirectoryItem.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/setting/", User.Title(Titles.Setting), Settings, "", "setting", "", ToolItem, BaseDetail);
        }
    }
    /// <summary>
    /// Returns a page holding a search form with a Text box and a Search button, plus a Back link
    /// to the media root.
    /// </summary>
    private static ActionResult AdvanceSearch(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            AdvObjectItem TextItem = Form.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Text));
            AdvObjectItem ButtonItem = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
            ButtonItem.Title = new AdvObjectPart(User.Title(Titles.Search));

            using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolItem.Items = new AdvObjectItems();
                AdvObjectItem DirectoryItem = ToolItem.Items.Add("object", MediaManage.BaseUrl, User.Title(Titles.Back));
                DirectoryItem.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, MediaManage.BaseUrl + "/advance/", User.Title(Titles.MediaSearch), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail),
                    "", "", "", ToolItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds the folder tree for the left pane. The root is the user's own directory; admins
    /// asking for a Directory under the themes or secure roots get that root instead, and everyone
    /// else keeps their own root whatever they request.
    /// </summary>
    private static ActionResult ShowDirectory(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Directory = User.Directory;
        if (BaseDetail["Directory"] != null)
        {
            string RequestDirectory = BaseDetail["Directory"].ToString();
            if ((RequestDirectory.StartsWith(Application.DefaultThemesUrl) && User.IsAdminGroup))
                Directory = Application.DefaultThemesUrl;
            else if ((RequestDirectory.StartsWith(Application.DefaultSecureUrl) && User.IsAdminGroup))
                Directory = Application.DefaultSecureUrl;
        }

        // The same rule as ShowFiles: a root without a slash after its first character is reported
        // as ErrorFindDirectory.
        if (string.IsNullOrEmpty(Directory) || Directory.IndexOf("/", 1) == -1)
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "ShowFiles", User.Message(Messages.ErrorFindDirectory), User.Message(Messages.ErrorFindDirectory));

        using (AdvObjectItem TreeItem = new AdvObjectItem("Tree", ComponentType.Tree))
        {
            TreeItem.AddAttribute(ItemAttribute.Value, "Name");
            TreeItem.AddAttribute(ItemAttribute.Title, "Name");
            TreeItem.AddAttribute(ItemAttribute.ParentId, "ParentId");
            TreeItem.AddAttribute(ItemAttribute.Icon, "Icon");
            using (AdvDirectories Directories = User.Program(RunOption).Files.Directories(User, RunOption, Directory, "", 2))
            {
                // With no subfolders TreeItem.Data stays unset and an empty tree is compiled.
                if (Directories != null)
                    if (Directories.Count > 0)
                        TreeItem.Data = Directories.ToData(User, RunOption);
            }
            return ElementCompiler.Compile(User, RunOption, TreeItem, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Detail panel for one entry. A FileName ending in a slash is treated as a folder and gets
    /// folder actions; anything else gets file actions and a property sheet of address, name, size,
    /// times and read-only flag read through Files.FileInfo. Action icons are filtered by
    /// RunOption.Access.
    /// </summary>
    private static ActionResult ShowDetail(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Property), User.Message(Messages.ErrorFindFileName), "", "", "");

        string sFileName = BaseDetail["FileName"].ToString();

        string ObjectType = "file";
        if (sFileName.EndsWith("/"))
            ObjectType = "dir";

        using (AdvObjectItem DivPage = new AdvObjectItem("Page", ComponentType.Division))
        {
            DivPage.Items = new AdvObjectItems();

            AdvObjectItem ButtonsItem = DivPage.Items.Add("Buttons", ComponentType.Buttons);
            ButtonsItem.Items = new AdvObjectItems();
            if (ObjectType == "file")
            {
                AdvObjectItem Button;

                Button = ButtonsItem.Items.Add("Open", ComponentType.Icon);
                Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Button.Class.Append("fa-fw fa-folder-open");
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/open/?Directory=" + Directory + "&FileName=" + sFileName);

                // Rename, copy and move icons need edit access, matching the CanEdit check in
                // RenameMedia and TransferMedia.
                if (RunOption.Access.CanEdit)
                {
                    Button = ButtonsItem.Items.Add("Rename", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-edit");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/rename/?Directory=" + Directory + "&FileName=" + sFileName);

                    Button = ButtonsItem.Items.Add("Copy", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-copy");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/copy/?Directory=" + Directory + "&FileName=" + sFileName);

                    Button = ButtonsItem.Items.Add("Move", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-copy");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + sFileName);

                }
                if (RunOption.Access.CanDelete)
                {
                    Button = ButtonsItem.Items.Add("Delete", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-trash-alt");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Delete/?Directory=" + Directory + "&FileName=" + sFileName);

                }
                Button = ButtonsItem.Items.Add("Download", ComponentType.Icon);
                Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Button.Class.Append("fa-fw fa-trash-alt");
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Download/?Directory=" + Directory + "&FileName=" + sFileName);

                AdvObjectItem PropertyItem = DivPage.Items.Add("Property", SystemElementType.PropertySheet);
                PropertyItem.Items = new AdvObjectItems();
                // When FileInfo returns null the property sheet has no rows.
                using (AdvFile File = User.Program(RunOption).Files.FileInfo(User, RunOption, sFileName))
                {
                    if (File != null)
                    {

                        AdvObjectItem InfoItem = PropertyItem.Items.Add("Address", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.Address));
                        InfoItem.Value = new ActionResult(sFileName);

                        InfoItem = PropertyItem.Items.Add("FileName", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.FileName));
                        InfoItem.Value = new ActionResult((File.FileName.ToString()));

                        InfoItem = PropertyItem.Items.Add("Size", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.Size));
                        InfoItem.Value = new ActionResult((File.Length.ToString()));

                        InfoItem = PropertyItem.Items.Add("CreationTime", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.CreationTime));
                        InfoItem.Value = new ActionResult((File.CreationTime.ToString()));

                        InfoItem = PropertyItem.Items.Add("ReadOnly", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.ReadOnly));
                        InfoItem.Value = new ActionResult((File.IsReadOnly.ToString()));

                        InfoItem = PropertyItem.Items.Add("LastAccessTime", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.LastAccessTime));
                        InfoItem.Value = new ActionResult((File.LastAccessTime.ToString()));

                        InfoItem = PropertyItem.Items.Add("LastWriteTime", ComponentType.Label);
                        InfoItem.Title = new AdvObjectPart(User.Title(Titles.LastWriteTime));
                        InfoItem.Value = new ActionResult((File.LastWriteTime.ToString()));
                    }
                }

            }
            else
            {
                AdvObjectItem Button;

                Button = ButtonsItem.Items.Add("Open", ComponentType.Icon);
                Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Button.Class.Append("fa-fw fa-folder-open");
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/open/?Directory=" + Directory);

                // New folder and new file icons need insert access, matching the check in
                // CreateDirectory and CreateFile.
                if (RunOption.Access.CanInsert)
                {
                    Button = ButtonsItem.Items.Add("New", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-edit");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/createDirectory/?Directory=" + Directory);

                    Button = ButtonsItem.Items.Add("NewFile", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-edit");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/createfile/?Directory=" + Directory);
                }
                Button = ButtonsItem.Items.Add("Refresh", ComponentType.Icon);
                Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Button.Class.Append("fa-fw fa-folder-open");
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Refresh/?Directory=" + Directory);

                if (RunOption.Access.CanEdit)
                {
                    Button = ButtonsItem.Items.Add("Rename", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-edit");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/rename/?Directory=" + Directory);

                    Button = ButtonsItem.Items.Add("Copy", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-copy");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/copy/?Directory=" + Directory);

                    Button = ButtonsItem.Items.Add("Move", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-copy");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/move/?Directory=" + Directory);

                    Button = ButtonsItem.Items.Add("Past", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-pase");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Past/?Directory=" + Directory);

                }
                if (RunOption.Access.CanDelete)
                {
                    Button = ButtonsItem.Items.Add("Delete", ComponentType.Icon);
                    Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                    Button.Class.Append("fa-fw fa-trash-alt");
                    Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Delete/?Directory=" + Directory);

                }
                Button = ButtonsItem.Items.Add("Download", ComponentType.Icon);
                Button.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Button.Class.Append("fa-fw fa-trash-alt");
                Button.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Download/?Directory=" + Directory);
            }
            return ElementCompiler.Compile(User, RunOption, DivPage, RunOption.DrawOption, null, BaseDetail);
        }
    }
    /// <summary>
    /// Runs every registered action marked with ActionType.CheckerFile and concatenates their
    /// results. Each checker gets a fresh DetailList holding the caller's ActionType, when present,
    /// and its own ActAction as ObjectName. A checker that throws is logged and skipped so the rest
    /// still run.
    /// </summary>
    private static ActionResult CheckFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.CheckFile), User.Message(Messages.ErrorFindFileName), "", "", "");

        ActionResult Result = new ActionResult(ResultType.Success);

        // Actions with no ActType array are skipped before Array.IndexOf, which would throw on
        // null.
        foreach (ActionItem Item in Application.Actions)
            if (Item.ActType != null)
                if (System.Array.IndexOf(Item.ActType, ActionType.CheckerFile) > -1)

                    try
                    {
                        using (DetailList Detail = new DetailList())
                        {
                            if (BaseDetail["ActionType"] != null)
                                Detail.Add("ActionType", BaseDetail["ActionType"].ToString());
                            Detail.Add("ObjectName", Item.ActAction);

                            Result.Append(Item.ActRun(User, RunOption, Detail));
                        }

                    }
                    catch (Exception Err)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Item.ActAction, "Error Get Notification", Err.Message);
                    }
        return Result;
    }

    /// <summary>
    /// Context menu for an entry: Open always, Rename, Copy and Move with edit access, Delete with
    /// delete access, and Download and Properties always. Each item carries Directory and FileName
    /// in its URL and, apart from Open, opens its target as a dialog with width and height values
    /// of 0.8.
    /// </summary>
    private static ActionResult ShowPopup(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Directory)
    {
        string FileName = "";
        if (BaseDetail["FileName"] != null)
            FileName = BaseDetail["FileName"].ToString();
        using (AdvObjectItem MenuItem = new AdvObjectItem("Menu", ComponentType.Menu))
        {
            MenuItem.Items = new AdvObjectItems();

            MenuItem.AddAttribute(ItemAttribute.Type, HtmlMenuType.ContentMenu.ToString());

            AdvObjectItem OpenItem = MenuItem.Items.Add("Open", ComponentType.Label);
            OpenItem.Class.Append("fa fa-fw fa-folder-open");
            OpenItem.Title = new AdvObjectPart(User.Title(Titles.OpenFile));
            OpenItem.Value = new ActionResult(User.Title(Titles.OpenFile));
            OpenItem.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
            OpenItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/open/?Directory=" + Directory + "&FileName=" + FileName);

            if (RunOption.Access.CanEdit)
            {
                AdvObjectItem RenameItem = MenuItem.Items.Add("Edit", ComponentType.Label);
                RenameItem.Class.Append("fa fa-fw fa-edit");
                RenameItem.Title = new AdvObjectPart(User.Title(Titles.RenameFile));
                RenameItem.Value = new ActionResult(User.Title(Titles.RenameFile));
                RenameItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/rename/?Directory=" + Directory + "&FileName=" + FileName);
                RenameItem.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                RenameItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                RenameItem.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                RenameItem.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                AdvObjectItem CopyItem = MenuItem.Items.Add("Copy", ComponentType.Label);
                CopyItem.Class.Append("fa fa-fw fa-copy");
                CopyItem.Title = new AdvObjectPart(User.Title(Titles.CopyFile));
                CopyItem.Value = new ActionResult(User.Title(Titles.CopyFile));
                CopyItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/copy/?Directory=" + Directory + "&FileName=" + FileName);
                CopyItem.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                CopyItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                CopyItem.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                CopyItem.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

                AdvObjectItem MoveItem = MenuItem.Items.Add("Move", ComponentType.Label);
                MoveItem.Class.Append("fa fa-fw fa-copy");
                MoveItem.Title = new AdvObjectPart(User.Title(Titles.MoveFile));
                MoveItem.Value = new ActionResult(User.Title(Titles.MoveFile));
                MoveItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + FileName);
                MoveItem.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                MoveItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                MoveItem.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                MoveItem.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

            }
            if (RunOption.Access.CanDelete)
            {
                AdvObjectItem DeleteItem = MenuItem.Items.Add("Delete", ComponentType.Label);
                DeleteItem.Class.Append("fa fa-fw fa-trash-alt");
                DeleteItem.Title = new AdvObjectPart(User.Title(Titles.DeleteFile));
                DeleteItem.Value = new ActionResult(User.Title(Titles.DeleteFile));
                DeleteItem.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/delete/?Directory=" + Directory + "&FileName=" + FileName);
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                DeleteItem.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

            }


            AdvObjectItem DownloadItemt = MenuItem.Items.Add("Download", ComponentType.Label);
            DownloadItemt.Class.Append("fa fa-fw fa-download");
            DownloadItemt.Title = new AdvObjectPart(User.Title(Titles.Download));
            DownloadItemt.Value = new ActionResult(User.Title(Titles.Download));
            DownloadItemt.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/download/?Directory=" + Directory + "&FileName=" + FileName);
            DownloadItemt.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
            DownloadItemt.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            DownloadItemt.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
            DownloadItemt.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

            AdvObjectItem PropertyItemt = MenuItem.Items.Add("Properties", ComponentType.Label);
            PropertyItemt.Class.Append("fa fa-fw fa-info");
            PropertyItemt.Title = new AdvObjectPart(User.Title(Titles.Properties));
            PropertyItemt.Value = new ActionResult(User.Title(Titles.Properties));
            // Properties goes through the /Property/ route, which ManageMedia sends to InfoFile
            // after lowercasing the path.
            PropertyItemt.Action = User.CreateUrl(RunOption, MediaManage.BaseUrl, "/Property/?Directory=" + Directory + "&FileName=" + FileName);
            PropertyItemt.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
            PropertyItemt.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            PropertyItemt.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
            PropertyItemt.AddAttribute(ItemAttribute.Ultra_Height, "0.8");

            return ElementCompiler.Compile(User, RunOption, MenuItem, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Registers the Media program setting page under the control category: a check box for FTP on
    /// or off, text boxes for FTP host, port, user name, password and root, and text boxes keyed
    /// OnUpload and AppOnImage. Each text box gets the sp-html class and a ColCount attribute of 6.
    /// Initial calls this once, and ShowSetting renders the page.
    /// </summary>
    public static void InitialMediaSetting()
    {
        SettingPage Pages = Application.SettingPages.Add(SettingType.Program, ActionCategory.Control, "Media", "Media", "Media");
        Pages.Add("AppFtpActive", Titles.FtpActive, ComponentType.CheckBox);
        SettingPageItem Item = Pages.Add("AppFtpHost", Titles.FtpHost, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("AppFtpPort", Titles.FtpPort, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("AppFtpUserName", Titles.FtpUserName, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("AppFtpUserPass", Titles.FtpUserPass, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("AppFtpRoot", Titles.FtpRoot, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("OnUpload", Titles.OnUpload, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Pages.Add("AppOnImage", Titles.OnUploadImage, ComponentType.TextBox);
        Item.Class.Append("sp-html");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
    }
}
