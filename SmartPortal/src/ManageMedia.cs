/*
 * Runs the administrative media manager as a single registered action whose Draw handler receives
 * every request under BaseUrl. Draw first works out the folder the request is about and writes it
 * back into the request parameters. It then dispatches on the sub-path to a handler. Page handlers
 * build trees of AdvObjectItem and compile them with ElementCompiler. Operation handlers call the
 * program's FileSystem and answer with script snippets that show a notice, redraw the divDirectory
 * list and close the dialog. Handlers share the request parameters (Directory, Result, FileName,
 * FileNames, Address), the static BaseUrl and a per-user clipboard note that a copy or move
 * without Address writes and PastMedia reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Xml.Linq;

/// <summary>
/// Static and stateless apart from BaseUrl, so every request works only from the AdvUser, RunOption
/// and Parameters it is given. A change to one handler cannot leak state into another request.
/// </summary>
public static class ManageMedia
    {
    /// <summary>
    /// Registers ManageMedia under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
        {
        // Registers the action with View, Edit, Save and Delete types, login security, the admin
        // theme, BaseUrl as its address and Draw as its handler. No sub-route is registered
        // separately, so every path below BaseUrl reaches Draw and is told apart there by its
        // first segment.
        ActionItem itm = Application.Add("platform.ManageMedia", "ManageMedia", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/media.png");
        itm.ActTitle = new AdvObjectPart("language.ManageMedia");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Admin;
        // Registers the "Media" program setting page at the same time as the action, so the
        // setting sub-route (ShowSetting) finds the page when it asks Application.SettingPages for
        // "Media".
        InitialMediaSetting();
        }
    /// <summary>
    /// Works in two passes over the same Action value. The first switch only settles BaseDirectory,
    /// the folder the request is about. The second switch picks the handler. Between the two, the
    /// folder gains a trailing "/" when it is not empty and is stored as the Directory parameter,
    /// and Result is made present. Handlers that read BaseDetail rather than their Directory
    /// argument therefore see the same normalised folder.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
        // Every handler reached from here gets this same FileSystem instance. Its RootDirectory is
        // the top of the user's files area, the default folder and the limit above which no Parent
        // tile, rename or delete button is shown.
        FileSystem BaseSystem = User.Program(RunOption).Files;
        string BaseDirectory = "";
        // The full page path of the request. Each routing case removes its own prefix (BaseUrl
        // joined with "/files/", "/select/" or "/themes/") from it to leave the folder part.
        string RequestUrl = RunOption.Page.Path(RunOption);
        // The action is the segment after BaseUrl as Code.GetActionType reads it from the request.
        // An empty string stands for the bare manager page and is handled by the final case "" of
        // the second switch.
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (Action)
            {
            //Discriptor Routers
            case "files":
            // For "files" and "show" the folder is the remainder of the path after the joined
            // BaseUrl + "/files/" prefix. When the root is exactly "/files/" (compared in lower
            // case), the root is prepended. Otherwise only a leading "/" is added. If the joined
            // prefix is "/admin/media/files/" and the request is "/admin/media/files/docs", the
            // root case yields "/files/docs", and the "/" is appended below.
            case "show":
                if (BaseSystem.RootDirectory.ToLower().Equals("/files/"))
                    BaseDirectory = BaseSystem.RootDirectory + RequestUrl.Replace(UltraUrl.Combine(BaseUrl, "/files/"), string.Empty, StringComparison.OrdinalIgnoreCase); else
                    BaseDirectory = "/" + RequestUrl.Replace(UltraUrl.Combine(BaseUrl, "/files/"), string.Empty, StringComparison.OrdinalIgnoreCase);
                break;
            // A selection page only makes sense with a Result target, the field that receives the
            // picked address. Without it a failure note is returned at once and the second switch
            // is never reached. With it, the folder is the path remainder after "/select/"
            // appended to the root.
            case "select":
                {
                if (BaseDetail["Result"]!=null)
                    {
                    BaseDirectory = BaseSystem.RootDirectory + RequestUrl.Replace(UltraUrl.Combine(BaseUrl, "/select/"), string.Empty, StringComparison.OrdinalIgnoreCase);
                    break;
                    }
                else
                    return UltraPage.ShowNote(User, RunOption,ResultType.OperationFailed, User.Title(Titles.Open),User.Message(Messages.ResultFieldIsRequired),"","","");
                }                
            // Marks the request with themes=true and points the folder into
            // Application.DefaultThemesUrl, using the path remainder after "/themes/" as the
            // subfolder.
            case "themes":
                BaseDetail.Add("themes","true");
                BaseDirectory = Application.DefaultThemesUrl + RequestUrl.Replace(UltraUrl.Combine(BaseUrl, "/themes/"), string.Empty, StringComparison.OrdinalIgnoreCase);
                break;
            // Every other action takes its folder from the Directory parameter sent with the
            // request, or falls back to the root. The value is used as given here; paths are
            // checked later by the handlers that touch named items.
            default:
                if (BaseDetail["Directory"]!=null)
                    BaseDirectory = BaseDetail["Directory"].ToString(); else
                    BaseDirectory = BaseSystem.RootDirectory;
                break;
            }

        // Query and BaseDetail
        if (!string.IsNullOrEmpty(BaseDirectory))
            if (!BaseDirectory.EndsWith("/")) BaseDirectory += "/";
        // AddReplace overwrites whatever Directory the client sent, so BaseDetail["Directory"] and
        // the BaseDirectory argument agree from here on. InfoFile's folder branch reads the
        // parameter, and the handlers receive the argument.
        BaseDetail.AddReplace("Directory", BaseDirectory, FieldType.Text);
        // After this line BaseDetail["Result"] always exists, holding an empty string when the
        // request carried none. Checks against null below this point therefore pass whenever Draw
        // is the caller.
        if (BaseDetail["Result"] == null)
            BaseDetail.Add("Result","");

        // Navigator
        switch(Action)
            {
            //Display Routers
            case "files":
            case "themes":
            case "secure":
                // In a descriptor request these listing actions do not return the bare list. They
                // jump to case "" and render the whole manager page with tree, list and page
                // links.
                if (RunOption.ActType == ActType.Discriptor)
                    goto case "";
                return ShowFiles(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            case "search":
            case "show":
            case "refresh":
                if (RunOption.ActType == ActType.Discriptor)
                    goto case "";
                return ShowFiles(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            //Selector Routers
            case "select":
                // Selection always returns just the list fragment, whatever the act type, so a
                // picker dialog is refreshed in place.
                return ShowFiles(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            case "quick":
                return ShowQuick(User, RunOption, BaseDetail, BaseSystem, BaseDirectory);
            case "link":
                return ShowLink(User, RunOption, BaseSystem, BaseDetail);
            //Direct Routes
            case "createdirectory":
                return CreateDirectory(User, RunOption, BaseSystem, BaseDetail.GetList(), BaseDirectory);
            case "selectdirectory":
                return SelectDirectory(User, RunOption,BaseSystem, BaseDetail.GetList());
            case "upload":
                return ShowUpload(User, RunOption, BaseDetail, BaseDirectory);
            case "createfile":
                return CreateFile(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            case "rename":
                return RenameMedia(User, RunOption, BaseSystem, BaseDetail.GetList(), BaseDirectory);
            case "delete":
                return DeleteMedia(User, RunOption, BaseSystem, BaseDetail.GetList(), BaseDirectory);
            case "copy":
                return TransferMedia(User, RunOption, BaseDetail, BaseSystem, BaseDirectory,"Copy");
            case "move":
                return TransferMedia(User, RunOption, BaseDetail, BaseSystem, BaseDirectory, "Move");
            // Pastes whatever the user's media clipboard holds into the current folder, by way of
            // TransferMedia.
            case "past":
                return PastMedia(User, RunOption, BaseDetail, BaseDirectory);
            case "open":
            case "openfile":
                return OpenFile(User, RunOption, BaseDetail);
            case "info":
            case "property":
                return InfoFile(User, RunOption, BaseDetail);
            case "edit":
                return EditFile(User, RunOption, BaseDetail);
            case "archive":
                return Archive(User, RunOption, BaseSystem,BaseDetail, BaseDirectory);
            case "download":
                return ShowDownload(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            case "downloadfile":
                return ShowDownload(User, RunOption, BaseSystem, BaseDetail, BaseDirectory);
            case "checkfile":
                return CheckFile(User, RunOption, BaseDetail);
            //Setting Router
            case "setting":
                return ShowSetting(User, RunOption, BaseDetail);
            case "advance":
                return AdvanceSearch(User, RunOption, BaseDetail);
            case "directory":
                return ShowDirectory(User, RunOption, BaseSystem, BaseDetail.GetList());
            //External Router
            case "popup":
                return ShowPopup(User, RunOption, BaseDetail, BaseDirectory);
            case "detail":
                return ShowDetail(User, RunOption, BaseSystem, BaseDetail.GetList(), BaseDirectory);
            //Manager Router
            default:
                return new ActionResult(ResultType.OperationFailed,User.Message(Messages.InvalidAction));
            case "":
                {
                    // On a picker page (Result present) that is still at the root, the saved
                    // PriorDirectory replaces only the stored Directory parameter. Page receives
                    // BaseDirectory, which still holds the root, so only code reading
                    // BaseDetail["Directory"] sees the saved folder.
                    if (BaseDetail["Result"] != null)
                        if (User.HasSettings("PriorDirectory"))
                            if (BaseDirectory == BaseSystem.RootDirectory)
                                BaseDetail.AddReplace("Directory", User.GetSettings("PriorDirectory"), FieldType.Text);
                    //Page Links
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem linkShow = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        // The Back button follows the back address carried by the request when
                        // there is one. Otherwise it leads to the application admin page.
                        if (Code.IsBackUrl(RunOption, BaseDetail.GetList()))
                            {
                            linkShow.Action = User.CreateUrl(RunOption, Code.GetBackUrl(RunOption, BaseDetail.GetList()));
                            }
                        else
                            linkShow.Action = User.CreateUrl(RunOption, "/admin/application/");
                        linkShow.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkShow.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // Wraps the two-column layout from Page in the standard page frame, with
                        // the media title, the setting link and the Back bar.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Media),
                            Page(User, RunOption, BaseDetail, BaseSystem, BaseDirectory), "",
                            UltraUrl.Combine(BaseUrl, "/setting/ "), "", PageLinks, BaseDetail);
                        }
                    }
            }
        }

    /// <summary>
    /// Builds the full manager layout: a row with a left column for the folder tree and a right
    /// column for the file list of Directory. In a popup the left header keeps a placeholder string
    /// instead of the tree. The List division is added empty and is never filled here.
    /// </summary>
    private static ActionResult Page(AdvUser User, RunOption RunOption, Parameters BaseDetail, FileSystem BaseSystem, string Directory)
        {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Layout, HtmlDivisionType.Division))
            {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-h-12");
            AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Row);
            Toggle.Items = new AdvObjectItems();
            AdvObjectItem Left1 = Toggle.Items.Add("Left", ComponentType.Layout, HtmlDivisionType.Division);
            Left1.Items = new AdvObjectItems();
            AdvObjectItem Left2 = Left1.Items.Add("Header", ComponentType.Layout, HtmlDivisionType.Division);
            // Placeholder value for the left header. It is replaced by the tree below unless the
            // page is shown as a popup.
            Left2.Value = new ActionResult(
                "sp-directory-header");
            AdvObjectItem TreeList = Left1.Items.Add("List", ComponentType.Layout, HtmlDivisionType.Division);
            if (RunOption.ActType != ActType.Popup)
                {
                Left2.Value = ShowDirectory(User, RunOption, BaseSystem, BaseDetail.GetList());
                }
            AdvObjectItem Right = Toggle.Items.Add("Right", ComponentType.Layout, HtmlDivisionType.Division);
            Right.Value = ShowFiles(User, RunOption, BaseSystem, BaseDetail, Directory);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }

    /// <summary>
    /// Replaces only the first occurrence of search, found with string.IndexOf(string), and returns
    /// text unchanged when search is absent. For example, ReplaceFirst("/files/a/files/",
    /// "/files/", "") gives "a/files/". An empty search is found at position 0, so replace is
    /// simply put in front of text.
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

    private static string ParentDirectory(string Directory)
    {
        // Drops the last character (the trailing "/"), finds the last "/" in what is left and
        // keeps everything up to and including it. "/files/docs/img/" gives "/files/docs/",
        // "/files/" gives "/", and a name with no "/" at all gives "". An empty input makes
        // Substring(0, -1) throw, so callers pass folder addresses ending in "/".
        return Directory.Substring(0,Directory.Substring(0,Directory.Length-1).LastIndexOf("/")+1);
    }
    /// <summary>
    /// Builds the folder panel. The header holds toolbar buttons, offered according to the user's
    /// access, and a search box. The body lists a Parent tile, the subfolders and then the files of
    /// Directory as rows of one AdvData table, rendered by a List element. The FileName parameter,
    /// when present, filters both folders and files.
    /// </summary>
    private static ActionResult ShowFiles(AdvUser User, RunOption RunOption, FileSystem BaseSystem, Parameters BaseDetail,string Directory)
        {
        // Appended to every toolbar link so that a picker session keeps its Result target across
        // refresh, upload and create dialogs.
        string URLList = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("Result"))
                URLList = "&" + "Result" + "=" + BaseDetail["Result"].ToString();

        using (AdvObjectItem List = new AdvObjectItem("divDirectory", ComponentType.Layout, HtmlDivisionType.Division))
            {
            List.Items = new AdvObjectItems();
            List.Class.Append("sp-directory");
            AdvObjectItem Header = List.Items.Add("Header", ComponentType.Layout, HtmlDivisionType.Division);
                Header.Class.Append("sp-directory-header");
                Header.Items = new AdvObjectItems();
                AdvObjectItem Buttons = Header.Items.Add("Buttons", ComponentType.List);
                    Buttons.Class.Append("sp-directory-buttons");
                    Buttons.Items = new AdvObjectItems();
                AdvObjectItem Form = Header.Items.Add("Form", ComponentType.Form);
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Items = new AdvObjectItems();
                    Form.Class.Append(PlatformClass.Form);
                    // Carries the Result target through the search form as a text box, so a search
                    // inside a picker still knows where the pick goes.
                    if (!BaseDetail.IsNullOrEmpty("Result"))
                        {
                        AdvObjectItem ResultValue = Form.Items.Add("Result", ComponentType.TextBox);
                        ResultValue.Value = new ActionResult(BaseDetail["Result"].ToString());
                        }
                    AdvObjectItem FileName = Form.Items.Add("FileName", ComponentType.SearchBox);
                    FileName.Title = new AdvObjectPart(User.Title(Titles.Find));
                    // The search box posts to "/Search/" with the current Directory, and its
                    // results replace the divDirectory element. The "search" route in Draw lists
                    // the same folder again with FileName as the filter.
                    FileName.Action = new ActionResult("/Search/?Directory="+Directory);
                    FileName.AddAttribute(ItemAttribute.BusinessName, "divDirectory");
                    FileName.AddAttribute(ItemAttribute.Model, Ultra_Model.None);
                AdvObjectItem linkRefresh = Buttons.Items.Add("Refresh", ComponentType.Link);
                    linkRefresh.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/?Directory=" + Directory+ URLList);
                    linkRefresh.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Refresh.svg"));
                    linkRefresh.Class.Append("sp-icon");
                    linkRefresh.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                    linkRefresh.AddAttribute(ItemAttribute.BusinessName, "divDirectory");
                    linkRefresh.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    // Editors get upload, new file and new folder buttons. Each opens its form in
                    // a popup loaded by Ajax and carries the current folder and Result in the
                    // query.
                    if (RunOption.CheckAccess(User, AccessRole.Editor))
                        {
                        AdvObjectItem linkUpload = Buttons.Items.Add("Upload", ComponentType.Link);
                        linkUpload.Action = User.CreateUrl(RunOption, BaseUrl, "/upload/?Directory=" + Directory + URLList);
                        linkUpload.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Upload.svg"));
                            linkUpload.Class.Append("sp-icon");
                            linkUpload.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                            linkUpload.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                    
                        AdvObjectItem linkCreFile = Buttons.Items.Add("CreateFile", ComponentType.Link);
                        linkCreFile.Action = User.CreateUrl(RunOption, BaseUrl, "/createfile/?Directory=" + Directory + URLList);
                        linkCreFile.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/CreateFile.svg"));
                            linkCreFile.Class.Append("sp-icon");
                            linkCreFile.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                            linkCreFile.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);

                        AdvObjectItem linkCreFolder = Buttons.Items.Add("CreateFolder", ComponentType.Link);
                        linkCreFolder.Action = User.CreateUrl(RunOption, BaseUrl, "/createdirectory/?Directory=" + Directory + URLList);
                        linkCreFolder.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/CreateFolder.svg"));
                            linkCreFolder.Class.Append("sp-icon");
                            linkCreFolder.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                            linkCreFolder.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        }
                    // Writers may rename the folder being shown, but never the root. The button
                    // passes the folder itself as FileName, so RenameMedia takes its folder branch
                    // because the name ends in "/".
                    if (RunOption.CheckAccess(User, AccessRole.Writer))
                        if (BaseSystem.RootDirectory != Directory)
                            {
                            AdvObjectItem linkRename = Buttons.Items.Add("Edit", ComponentType.Link);
                            linkRename.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?FileName=" + Directory + URLList);
                            linkRename.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Edit.svg"));
                                linkRename.Class.Append("sp-icon");
                                linkRename.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                                linkRename.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                            }
                    // Delete depends on the CanDelete flag of the access, not on a role check as
                    // the other buttons do. Like rename, it is not offered at the root and sends
                    // the folder itself as FileName.
                    if (RunOption.Access.CanDelete == true)
                        if (BaseSystem.RootDirectory != Directory)
                            {
                            AdvObjectItem linkDelete = Buttons.Items.Add("Delete", ComponentType.Link);
                            linkDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?FileName=" + Directory + URLList);
                            linkDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Images/light/Delete.svg"));
                                linkDelete.Class.Append("sp-icon");
                                linkDelete.AddAttribute(ItemAttribute.ParentClass, "sp-group");
                                linkDelete.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                            }
                AdvObjectItem Body = List.Items.Add("Body", ComponentType.Layout, HtmlDivisionType.Division);
                Body.Class.Append("sp-directory-main");
                Body.Items = new AdvObjectItems();
                    AdvObjectItem Files = Body.Items.Add("Files", ComponentType.Layout, HtmlDivisionType.Division);
                    Files.Class.Append("sp-directory-files");
                // When the business file handler rejects this folder, a logged error prolog is
                // returned in place of the whole panel, and none of the header built so far is
                // shown.
                if (!BusinessFileHandler.Validate(User, RunOption, BaseSystem, Directory)) 
                    return Application.ShowProlog(User, RunOption,LogType.Error,ResultType.BusinessActionFailed, "ShowFiles", User.Message(Messages.ThismoduleisNotAvailableinselecteddirectory),
                        User.Message(Messages.ThismoduleisNotAvailableinselecteddirectory));
                // The pattern is handed to both the folder and the file listings. A FileName of
                // "img" gives "*img*.*". Any "//" inside the pattern is then removed.
                string FilterSearch = "*.*";
                if (BaseDetail["FileName"] != null)
                    {
                    FilterSearch = "*" + BaseDetail["FileName"].ToString() + "*.*";
                    // Takes out doubled slashes that a FileName holding a path fragment would
                    // leave in the pattern.
                    FilterSearch = FilterSearch.Replace("//", "");
                    }
                using (AdvData Data = new AdvData())
                {
                    try
                        {
                        // Works out which area the folder lies in. Themes and secure folders count
                        // as such only for the admin group. For anyone else a folder there stays
                        // of type Files, and its tiles are addressed as files.
                        DirectoryType TypeD = DirectoryType.Files;

                        if (!string.IsNullOrEmpty(Directory))
                            {
                            if (Directory.StartsWith(BaseSystem.RootDirectory, StringComparison.OrdinalIgnoreCase))
                                {
                                TypeD = DirectoryType.Files;
                                }
                            // The themes test is checked after the root test and overrides it, so
                            // a themes folder that also lies under RootDirectory is still treated
                            // as Themes for an admin.
                            if (Directory.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase) && User.IsAdminGroup)
                                {
                                TypeD = DirectoryType.Themes;
                                }
                            else if (Directory.StartsWith(Application.DefaultSecureUrl, StringComparison.OrdinalIgnoreCase) && User.IsAdminGroup)
                                {
                                TypeD = DirectoryType.Secure;
                                }
                            }

                        // A tile's address is its kind and the folder under the kind's root (the file root for Files).
                        string TypeRoot = TypeD == DirectoryType.Files ? BaseSystem.RootDirectory : "/" + TypeD.ToString() + "/";
                        // Offers a Parent tile only below the first level. The prefix up to the
                        // second "/" is removed, and a tile is added only if something is left.
                        // "/files/docs/" leaves "docs/" and gets a tile, while "/files/" leaves
                        // nothing and gets none.
                        if (!string.IsNullOrEmpty(Directory) && Directory.Contains("/"))
                            if (!string.IsNullOrEmpty(ReplaceFirst(Directory, Directory.Substring(0, Directory.IndexOf("/", 1) + 1), "")))
                                {
                                AdvDataRow Row = new AdvDataRow();
                                Row.Add("FileType", "Directory");
                                Row.Add("FileName", "Parent");
                                Row.Add("FileTitle", User.Title(Titles.Parent));
                                // The Parent tile uses the same address form as folder tiles: the
                                // kind followed by the parent folder with TypeRoot removed. With
                                // root "/files/" and Directory "/files/docs/img/", ParentDirectory
                                // gives "/files/docs/", and the tile points at "/Files/docs/".
                                Row.Add("FileAddress", "/" + TypeD.ToString() + "/"+Code.ReplaceFirst(ParentDirectory(Directory),TypeRoot,""));
                                Row.Add("DataType", "parent");
                                Row.Add("FileImage", User.GetIcon(RunOption,"/images/extensions/ParentDir.png"));
                                Data.Table.Add(Row);
                                }
                        // Listing calls and file addresses use the folder as returned by
                        // ValidateDirectory. Folder tile addresses are still built from the
                        // Directory argument and TypeRoot.
                        string BaseDirectory = BusinessFileHandler.ValidateDirectory(User, RunOption, BaseSystem, Directory);
                        if (BaseSystem.DirectoryExists(User, RunOption, BaseDirectory))
                            {
                            // Depth 1 lists only the immediate subfolders, filtered by the same
                            // pattern as the files.
                            using (AdvDirectories BaseDirectories = BaseSystem.Directories(User, RunOption, BaseDirectory, FilterSearch, 1))
                                {
                                if (BaseDirectories != null)
                                    if (BaseDirectories.Count > 0)
                                        foreach (AdvDirectory BaseSubDirectory in BaseDirectories)
                                            {
                                            // The thumbnail and history store folders are hidden
                                            // from the list. The comparison is case-sensitive, so
                                            // a folder spelled differently would still appear.
                                            if (BaseSubDirectory.Name != "__thumb" && BaseSubDirectory.Name != "__history")
                                                {
                                                string ShortName = BaseSubDirectory.Name.Trim();
                                                // Long names are cut for the tile title only;
                                                // FileName keeps the full name. A 35-character name
                                                // shows as its first 27 characters followed by
                                                // "...", 30 characters in all.
                                                if (ShortName.Length > 30)
                                                    ShortName = ShortName.Substring(0, 27) + "...";
                                                AdvDataRow Row = new AdvDataRow();
                                                Row.Add("FileType", "Directory");
                                                Row.Add("FileName", BaseSubDirectory.Name);
                                                Row.Add("FileTitle", ShortName);
                                                // A folder tile's address is the kind, then the
                                                // folder under TypeRoot, then the subfolder name.
                                                // With root "/files/", Directory "/files/docs/" and
                                                // subfolder "img", it is "/Files/docs/img/". This is
                                                // the form that ShowPopup and the "files" route
                                                // decode again.
                                                Row.Add("FileAddress", "/" + TypeD.ToString() + "/" +  Code.ReplaceFirst(Directory, TypeRoot, "") +BaseSubDirectory.Name+"/");
                                                Row.Add("FileImage", User.GetIcon(RunOption, "/images/extensions/dir.png"));
                                                Data.Table.Add(Row);
                                                }
                                            }
                                }
                            // Files are listed only at the top level of the folder. Their
                            // addresses are joined from the validated BaseDirectory and the file
                            // name, so unlike folder tiles they carry a real path.
                            using(AdvFiles BaseFiles = BaseSystem.Files(User, RunOption, BaseDirectory, FilterSearch, System.IO.SearchOption.TopDirectoryOnly))
                                {
                                if (BaseFiles != null)
                                    if (BaseFiles.Count > 0)
                                        {
                                        foreach (AdvFile BaseFile in BaseFiles)
                                            {
                                            // This full address is what the popup menu and detail
                                            // links later send back as FileName.
                                            string FileAddress = UltraUrl.Combine(BaseDirectory, BaseFile.FileName);
                                            string ShortName = BaseFile.FileName.Trim();
                                            if (ShortName.Length>30)
                                                ShortName = ShortName.Substring(0, 27) + "...";
                                            AdvDataRow Row = new AdvDataRow();
                                            Row.Add("FileType", "File");
                                            Row.Add("FileName", BaseFile.FileName);
                                            Row.Add("FileTitle", ShortName);
                                            Row.Add("FileAddress", FileAddress);
                                            Row.Add("FileLength", BaseFile.Length.ToString());
                                            Row.Add("FileCreationTime", BaseFile.CreationTime.ToString());
                                            Row.Add("FileIsReadOnly", BaseFile.IsReadOnly.ToString());
                                            Row.Add("FileLastAccessTime", BaseFile.LastAccessTime.ToString());
                                            Row.Add("FileLastWriteTime", BaseFile.LastWriteTime.ToString());
                                            Data.Table.Add(Row);
                                            }
                                        }
                                }
                            }
                    }
                    catch (Exception Exp)
                        {
                        // A failure while listing is logged and shown as an error value on the
                        // Files division. Control then continues, so whatever rows were gathered
                        // before the failure are still rendered.
                        Application.Savelog(User, RunOption, LogType.Error,ResultType.BusinessActionFailed,"ShowFiles", Application.Message(Messages.AnErrorOccurred),Exp.Message);
                        Files.Value = new ActionResult(ResultType.OperationFailed,User.Message(Messages.AnErrorOccurred));
                        }
                    // The list is attached after the try block on purpose, so the panel is
                    // compiled both when the listing succeeds and when it fails. An empty or
                    // partial table still renders.
                    Files.Items = new AdvObjectItems();
                    AdvObjectItem Explore = Files.Items.Add("Directory", SystemElementType.List);
                    Explore.Data = Data;  
                    Explore.AddAttribute(ItemAttribute.BusinessName, "divDirectory");
                    return ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    
    /// <summary>
    /// Shows a picker's quick view: up to 20 recent files from BusinessFileHandler.SelectTop, with
    /// buttons that switch the same panel to the full media picker or, for admins, the themes
    /// picker. The result is wrapped in a page using the Mini theme. Without a Result target the
    /// request is logged with its parameters and a reload warning is returned.
    /// </summary>
    private static ActionResult ShowQuick(AdvUser User, RunOption RunOption, Parameters BaseDetail, FileSystem BaseSystem, string Directory)
        {
            if (BaseDetail["Result"]!=null)
                {
                ActionResult Result = new ActionResult(ResultType.Successfull);
                // SelectTop is asked for at most 20 files. If it returns null, the normal list of
                // the current folder is shown instead inside the same frame.
                using (AdvFiles Files = BusinessFileHandler.SelectTop(User,RunOption,20))
                {
                    if (Files != null)
                        {
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Layout,
                        HtmlDivisionType.Division))
                        {
                            Page.Items = new AdvObjectItems();
                            // Naming the panel divQuickMedia lets the Media and Themes buttons,
                            // which target it with a refresh, replace this panel in place.
                            Page.ItemName = "divQuickMedia";
                            AdvObjectItem Head = Page.Items.Add("Header", ComponentType.Layout,
                                HtmlDivisionType.Division);
                            Head.Items = new AdvObjectItems();
                            Head.Value = new ActionResult(User.Title(Titles.HistoryFile));
                            Head.Class.Append("sp-header");
                            AdvObjectItem DirectoryBox = Page.Items.Add("", ComponentType.Layout, HtmlDivisionType.Division);
                            DirectoryBox.Items = new AdvObjectItems();
                            DirectoryBox.Class.Append("sp-c-12 sp-b");
                            AdvObjectItem File = DirectoryBox.Items.Add("Directory", SystemElementType.List, HtmlDirectoryType.Panel);
                            File.Items = new AdvObjectItems();
                            File.Data = BusinessFileHandler.ToData(User, RunOption,Files);
                            AdvObjectItem Links = Page.Items.AddByDivision("Links", ComponentType.Layout, "sp-c-12 sp-b sp-center");
                            Links.Items = new AdvObjectItems();
                            Links.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Division);
                            AdvObjectItem AsMedia = Links.Items.Add("Media", ComponentType.Button, HtmlButtonType.Default);
                            AsMedia.Action = User.CreateUrl(RunOption, BaseUrl,"/?result=" + BaseDetail["Result"].ToString());
                            AsMedia.Value = new ActionResult(User.Title(Titles.HistoryOfMedia));
                            AsMedia.Class.Append(PlatformClass.Default);
                            AsMedia.Class.Append("sp-btn-select");
                            AsMedia.AddAttribute(ItemAttribute.BusinessName, "divQuickMedia");
                            AsMedia.AddAttribute(ItemAttribute.ActionType,"refresh");
                            // Only the admin group is offered the themes picker, which matches
                            // ShowFiles and ShowDirectory treating themes folders as such only for
                            // admins.
                            if (User.IsAdminGroup)
                                {
                                AdvObjectItem AsThemes = Links.Items.Add("Themes", ComponentType.Button, HtmlButtonType.Default);
                                AsThemes.Action = User.CreateUrl(RunOption, BaseUrl, "/themes/?result=" + BaseDetail["Result"].ToString());
                                AsThemes.Value = new ActionResult(User.Title(Titles.HistoryOfTheme));
                                AsThemes.Class.Append(PlatformClass.Default);
                                AsThemes.Class.Append("sp-btn-select");
                                AsThemes.AddAttribute(ItemAttribute.BusinessName, "divQuickMedia");
                                AsThemes.AddAttribute(ItemAttribute.ActionType, "refresh");
                                }
                            Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
                            }
                    }
                        else
                        {
                        Result = ShowFiles(User, RunOption, BaseSystem, BaseDetail, Directory);
                        }
                }
                // Changes the theme on the shared RunOption before ShowPage, so this page and
                // anything drawn afterwards in the same request use the Mini layout.
                RunOption.ThemesType = ThemesType.Mini;
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem linkShow = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        // Inside a popup, Back closes the dialog by script. Otherwise it returns
                        // to the media manager with the same Result target.
                        if (RunOption.ActType==ActType.Popup)
                            {
                            linkShow.Ultra = new HtmlUltra("click(close());");
                            }
                        else
                            {
                            linkShow.Action = User.CreateUrl(RunOption, BaseUrl,"/?result=" + BaseDetail["Result"].ToString());
                            }

                        linkShow.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkShow.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption,
                        UltraUrl.Combine(BaseUrl, "/quick/"),
                        User.Title(Titles.Media), Result, "",
                        "", "", PageLinks,BaseDetail);
                    }
                }
            else
                {
                // The log entry stores the request serialised as JSON together with the missing
                // key, so a rejected quick call can be traced.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, Titles.MediaManager,
                    Messages.InvalidRequest, RunOption.SaveToJson(User,":Result"));
                return UltraPage.ShowWarning(User, RunOption, Titles.Error, Messages.InvalidRequest, new Enum[] { Suggestions.Reload }, "");
                }
            }

    /// <summary>
    /// Handles the upload-by-phone flow in two calls. Without linkCode it shows a barcode and label
    /// carrying a fresh code, plus a Confirm button that calls this route again with that code and
    /// the Result target. With linkCode and Result, it uploads a waiting image as a placeholder,
    /// records the placeholder's address against the code and sets the Result field to that address
    /// by script.
    /// </summary>
    private static ActionResult ShowLink(AdvUser User, RunOption RunOption, FileSystem BaseSystem, Parameters BaseDetail)
        {
            if (BaseDetail["linkCode"] != null)
                {
                if (BaseDetail["Result"] == null)
                    {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, "", Application.Title(Titles.MediaManager),
                        Application.Message(Messages.InvalidRequest) + ":Result");
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Error, Messages.InvalidRequest, new Enum[] { Suggestions.Reload }, "", "", null,BaseDetail);
                    }
                else
                    {
                    string Address="", Message="";
                    // GetAddress checks and resolves the request. Its Address output is later
                    // replaced by the one Upload produces, and on failure the method returns an
                    // OperationFailed result built from Address and Message.
                    if (BusinessFileHandler.GetAddress(User, RunOption,User.Program(RunOption).Files,BaseDetail.GetList(),out Address, out Message))
                    {
                        // The placeholder is the bytes of the waiting icon.
                        // BusinessFileHandler.Insert then ties its uploaded address to the code,
                        // which links the placeholder to the code the phone scanned.
                        byte[] Result = BaseSystem.ReadBytes(User, RunOption, User.GetIcon(RunOption, "/images/waiting.png"));
                        BaseSystem.Upload(User, RunOption, Result, out Address, BaseDetail.GetList());
                        BusinessFileHandler.Insert(User,RunOption, BaseSystem, Address, BaseDetail["LinkCode"].ToString());
                        // The Result field name is escaped with JavaScriptStringEncode before it
                        // is put inside the script; the address is inserted as Upload returned it.
                        // CloseDialog(-1) then closes the dialog.
                        return JavaScript.ShowScript("UltraCode.setValue(null,'" + System.Web.HttpUtility.JavaScriptStringEncode(BaseDetail["Result"].ToString()) + "','" + Address + "');").Append(JavaScript.ShowScript("CloseDialog(-1);"));
                    }
                    else
                    return new ActionResult(ResultType.OperationFailed, Address+":"+Message);
                }
               
                }
            // Showing the barcode also needs a Result target, because the Confirm button carries
            // it back to the second call.
            if (BaseDetail["Result"]==null)
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Error, Messages.InvalidRequest, new Enum[] { Suggestions.Reload },"","",null,BaseDetail);
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Layout,
            HtmlDivisionType.Division))
                {
                Page.ItemName = "divQuickMedia";
                Page.Items = new AdvObjectItems();
                // One Guid per render is shared by the barcode, the label and the Confirm button,
                // so Confirm sends the same code the phone scanned. Reloading the page makes a new
                // code.
                string Code = Guid.NewGuid().ToString();
                AdvObjectItem BarCode1 = Page.Items.AddByDivision("Barcode", ComponentType.Barcode, "sp-c-6 sp-center");
                BarCode1.Action = new ActionResult("/user/upload/link/?linkCode=" + Code);
                BarCode1.Value = new ActionResult(Code);
                BarCode1.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Popup);
                BarCode1.AddAttribute(ItemAttribute.Type, BarcodeType.Matrix.ToString());
                BarCode1.Class.Append("sp-barcode");
                AdvObjectItem Label1 = Page.Items.AddByDivision("Label", ComponentType.Label,"sp-c-6");
                Label1.Action = new ActionResult("/user/upload/link/?linkCode=" + Code);
                Label1.Value = new ActionResult(User.Title(Titles.PleaseScaninMobileApp));
                Label1.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Popup);
                AdvObjectItem LinkCode = Page.Items.AddByDivision("Confirm", ComponentType.Layout,"sp-c-12 sp-b sp-center");
                LinkCode.Items = new AdvObjectItems();

                AdvObjectItem AsMedia = LinkCode.Items.Add("Media", ComponentType.Button, HtmlButtonType.Default);
                // Confirm targets divQuickMedia, so the second call's reply replaces this panel.
                AsMedia.Action = User.CreateUrl(RunOption, BaseUrl, "/link/?linkCode="+ Code+"&Result=" + BaseDetail["Result"].ToString());
                AsMedia.Value = new ActionResult(User.Title(Titles.Confirm));
                AsMedia.AddAttribute(ItemAttribute.BusinessName, "divQuickMedia");
                AdvObjectItem Links = Page.Items.AddByDivision("Links",ComponentType.Layout,"sp-c-12 sp-b sp-center");
                Links.Items = new AdvObjectItems();
                AdvObjectItem linkRefresh = Links.Items.Add("Media", ComponentType.SimpleLink);
                linkRefresh.Action = User.CreateUrl(RunOption, BaseUrl);
                linkRefresh.Value = new ActionResult(User.Title(Titles.Media));
                linkRefresh.AddAttribute(ItemAttribute.BusinessName, "divQuickMedia");
                linkRefresh.AddAttribute(ItemAttribute.ActionType, "refresh");
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem linkBack = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                    if (RunOption.ActType == ActType.Popup)
                        {
                        linkBack.Ultra = new HtmlUltra("click(close());");
                        }
                    else
                        {
                        linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                        }
                    linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                      
                    return UltraPage.ShowPage(User, RunOption,
                    UltraUrl.Combine(BaseUrl, "/link/"),
                    User.Title(Titles.Media), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "",
                    "", "", PageLinks, BaseDetail);
                }
            }
        }
    /// <summary>
    /// Requires the Editor role. It reads a sub-action after "/upload/": "save" and "check" go to
    /// SaveUpload and CheckUpload. Anything else shows three tabs: a file upload form, a
    /// download-from-address form and a clipboard paste area. Each form carries the Result target
    /// when there is one, and each answers into its own message division.
    /// </summary>
    private static ActionResult ShowUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Editor))
                return new ActionResult(ResultType.OperationFailed, User.Message(Messages.AccessDenied)); 
            // The sub-action is read relative to BaseUrl + "/upload/", so
            // "/admin/media/upload/save/" reaches SaveUpload. The "upload" route in Draw is what
            // brings the request here.
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/upload/"));
            switch (Action)
                {
                case "save":
                    return SaveUpload(User, RunOption, BaseDetail, Directory);
                case "check":
                    return CheckUpload(User, RunOption, BaseDetail, Directory);
                default:
                    using (AdvObjectItem List = new AdvObjectItem("TabList", ComponentType.Tabs))
                        {
                        List.Items = new AdvObjectItems();
                        AdvObjectItem TabUpload = List.Items.Add("UploadTab", ComponentType.Tab);
                        TabUpload.Items = new AdvObjectItems();
                        TabUpload.Title = new AdvObjectPart(User.Title(Titles.SelectFromPC));
                        AdvObjectItem FormUpload = TabUpload.Items.Add("Form", ComponentType.Form,
                            HtmlFormType.File);
                        FormUpload.Items = new AdvObjectItems();
                        FormUpload.Action = User.CreateUrl(RunOption, BaseUrl, "/upload/");
                        FormUpload.AddAttribute(ItemAttribute.ParentClass, "sp-h-12");
                        if (!BaseDetail.IsNullOrEmpty("Result"))
                            {
                            AdvObjectItem ResultValue = FormUpload.Items.Add("Result", ComponentType.TextBox);
                            ResultValue.Value = new ActionResult(BaseDetail["Result"].ToString());
                            }
                        // The file input is told the target folder, the accepted extensions from
                        // Extensions.Accept() and how to rename the file. It reports the uploaded
                        // name under FileName.
                        AdvObjectItem file = FormUpload.Items.Add("File", ComponentType.InputFile);
                        file.AddAttribute(ItemAttribute.Type, HtmlFileType.Upload.ToString());
                        file.AddAttribute(ItemAttribute.Directory,Directory);
                        file.AddAttribute(ItemAttribute.Accept, Extensions.Accept());
                        file.AddAttribute(ItemAttribute.BusinessName, "FileName");
                        // FileNaming.CreateFunction is passed by name as the renaming rule the
                        // client applies to uploaded files.
                        file.AddAttribute(ItemAttribute.ChangeItemName, FileNaming.CreateFunction.ToString());
                        AdvObjectItem CheckFile = FormUpload.Items.Add("chbReplace", ComponentType.CheckBox);
                        CheckFile.AddAttribute(ItemAttribute.Type, HtmlFileType.Upload.ToString());
                        CheckFile.Title = new AdvObjectPart(User.Title(Titles.OverWrite));
                        AdvObjectItem Commit = FormUpload.Items.Add("Send", ComponentType.Button,HtmlButtonType.Submit);
                        Commit.Title = new AdvObjectPart(User.Title(Titles.Upload)+" "+User.Title(Titles.From)+" "+User.Title(Titles.Computer));
                        // Submitting posts to "/save/" with the folder. SaveUpload then either
                        // fills the Result field or redraws the folder list.
                        Commit.Action = new ActionResult("/save/?Directory=" + Directory);
                        Commit.Class.Append(PlatformClass.Default);
                        Commit.Class.Append("sp-btn-upload");
                        Commit.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        Commit.AddAttribute(ItemAttribute.BusinessName, "divUploadMessage");
                        FormUpload.Items.Add("divUploadMessage", ComponentType.Layout);
                        AdvObjectItem TabInternet = List.Items.Add("InternetTab", ComponentType.Tab);
                        TabInternet.Title = new AdvObjectPart(User.Title(Titles.SelectFromInternet));
                        TabInternet.Items = new AdvObjectItems();
                        AdvObjectItem FormInternet = TabInternet.Items.Add("Form",
                            ComponentType.Form);
                        FormInternet.Items = new AdvObjectItems();
                        FormInternet.Action = User.CreateUrl(RunOption, BaseUrl);
                        FormInternet.Class.Append(PlatformClass.Form);
                        if (!BaseDetail.IsNullOrEmpty("Result"))
                            {
                            AdvObjectItem ResultValue = FormInternet.Items.Add("Result", ComponentType.TextBox);
                            ResultValue.Value = new ActionResult(BaseDetail["Result"].ToString());
                            }
                        AdvObjectItem DesAddress = FormInternet.Items.Add("DesAddress", ComponentType.TextBox);
                        // DesAddress carries the target folder to ShowDownload, which uses it in
                        // place of the folder worked out by Draw.
                        DesAddress.Value = new ActionResult(Directory);
                        AdvObjectItem Address = FormInternet.Items.Add("UrlAddress", ComponentType.Text);
                        Address.Title = new AdvObjectPart(User.Title(Titles.Address));
                        Address.ItemIsRequired = true;
                        AdvObjectItem DownloadFile = FormInternet.Items.Add("download", ComponentType.Button,HtmlButtonType.Submit);
                        DownloadFile.Title = new AdvObjectPart(User.Title(Titles.Download));
                        DownloadFile.Action = new ActionResult("/download/");
                        DownloadFile.Class.Append(PlatformClass.Default);
                        DownloadFile.Class.Append(PlatformClass.Secondary);
                        DownloadFile.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        DownloadFile.AddAttribute(ItemAttribute.BusinessName, "divDownloadMessage");
                        FormInternet.Items.Add("divDownloadMessage", ComponentType.Layout);
                        AdvObjectItem TabClipboard = List.Items.Add("ClipboardTab", ComponentType.Tab);
                        TabClipboard.Items = new AdvObjectItems();
                        TabClipboard.Title = new AdvObjectPart(User.Title(Titles.ReadFromClipboard));
                        AdvObjectItem FormClipboard = TabClipboard.Items.Add("Form",
                            ComponentType.Form);
                        FormClipboard.Items = new AdvObjectItems();
                        // The clipboard form posts to "/download/", and its button's own action is
                        // "/save/". On that route ShowDownload hands the "save" sub-action to
                        // SaveUpload.
                        FormClipboard.Action = User.CreateUrl(RunOption, BaseUrl, "/download/");
                        FormClipboard.Class.Append(PlatformClass.Form);
                        AdvObjectItem ClipboardArea = TabClipboard.Items.Add("Clipboard", ComponentType.Layout);
                        ClipboardArea.AddAttribute(ItemAttribute.Item, "clipboard");
                        ClipboardArea.Value = new ActionResult("Please Select and Enter CTRL+V");
                        AdvObjectItem SaveFile = FormClipboard.Items.Add("Save", ComponentType.Button,
                            HtmlButtonType.Submit);
                        SaveFile.Title = new AdvObjectPart(User.Title(Titles.Download));
                        SaveFile.Action = new ActionResult("/save/");
                        SaveFile.Class.Append(PlatformClass.Default);
                        SaveFile.Class.Append(PlatformClass.Secondary);
                        SaveFile.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        SaveFile.AddAttribute(ItemAttribute.BusinessName, "divClipboardMessage");
                        FormClipboard.Items.Add("divClipboardMessage", ComponentType.Layout);

                        if (!BaseDetail.IsNullOrEmpty("Result"))
                            {
                            AdvObjectItem ResultValue = FormClipboard.Items.Add("Result", ComponentType.TextBox);
                            ResultValue.Value = new ActionResult(BaseDetail["Result"].ToString());
                            }
                        return ElementCompiler.Compile(User,RunOption,List,RunOption.DrawOption,BaseDetail.GetList());
                        }
                }
            }

    

    /// <summary>
    /// Runs after an upload or download has stored the file. In picker mode it writes the File
    /// parameter into the Result field and closes every dialog. Otherwise it redraws the folder
    /// list and closes the dialogs.
    /// </summary>
    private static ActionResult SaveUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Directory)
        {
            // In picker mode BaseDetail["File"] must be present, because ToString on a missing
            // value throws.
            if (!BaseDetail.IsNullOrEmpty("Result"))
                return JavaScript.SetValue(BaseDetail["Result"].ToString(), BaseDetail["File"].ToString()).Append(JavaScript.CloseDialog("all"));
            // The folder's list is drawn again (where the form is not in a dialog, in its place).
            return JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory").Append(JavaScript.CloseDialog("all"));
            }
        
    /// <summary>
    /// Answers the uploader's check call with a JSON object giving status, message, the file
    /// address and a preview address. The preview address comes from the extension's Thumbnail only
    /// for known extensions that are not images; images and unknown types leave it empty.
    /// </summary>
    private static ActionResult CheckUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Directory)
        {
            string FileUrl = "";                 
            if (BaseDetail["filename"] != null)
                FileUrl = BaseDetail["filename"].ToString();
            string PriviewUrl = "";
            // Extensions.GetByFile decides the file kind from the address passed as "filename". An
            // unknown extension returns null and skips the preview.
            ExtensionItem Extension = Extensions.GetByFile(FileUrl);
            if (Extension!=null && Extension.ExtensionType!=ExtensionType.Image)
                    PriviewUrl = Extension.Thumbnail(User, RunOption, FileUrl, BaseDetail.GetList()).ToString();

            using (JsonList Result = new JsonArray())
                {
                Result.Add("status", "success");
                Result.Add("message", "");
                Result.Add("fileUrl", FileUrl);
                Result.Add("previewUrl", PriviewUrl);
                // The list is written as JSON text, with '"' given as the quote character.
                return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.String, '"'));
                }
            }

    /// <summary>
    /// Acts as the gate for every operation on a named item. MapAddress is the user's directory in
    /// lower case, or the themes address when the name starts with it. The name is accepted only if
    /// it starts with MapAddress (a case-sensitive test) and has no ".." segment. It then stays the
    /// same, because MapAddress plus the rest is the original text. Otherwise FileName is cleared
    /// and false is returned. Callers rebuild the address as "/" + MapAddress + "/" + remainder
    /// before calling the file system.
    /// </summary>
    private static bool GetFileName(AdvUser User, RunOption RunOption, JsonList Detail, out string MapAddress, ref string FileName)
        {
            // The lower-casing applies only to MapAddress. A FileName whose prefix differs in case
            // from the user's directory fails the StartsWith test below.
            MapAddress = User.Directory(RunOption).ToLower();
            if (FileName.StartsWith(Application.DefaultThemesUrl))
                MapAddress = Application.DefaultThemesUrl;
            // Both conditions are needed: the prefix keeps the name inside the user's or the
            // themes area, and the segment test stops "/files/../x" from climbing out after
            // passing the prefix test.
            if (FileName.StartsWith(MapAddress) && !HasParentSegment(FileName))
                {
                FileName = MapAddress + FileName.Substring(MapAddress.Length);
                return true;
                }
            // Clearing the name on failure means a caller that ignores the result works with an
            // empty address rather than the rejected one.
            FileName = "";
            return false;
            }

    /// <summary>
    /// Splits on both "/" and "\" and reports true when any segment, after trimming spaces, is
    /// exactly "..". "a/ ../b" gives true, while "a..b" and "..a" give false. Null or empty gives
    /// false.
    /// </summary>
    private static bool HasParentSegment(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return false;
            return Name.Split('/', '\\').Any(Part => Part.Trim() == "..");
            }

    /// <summary>
    /// Requires the Editor role. Without FileName it shows a form with the folder, a name of up to
    /// 150 characters and a Create button that posts back to "/createfile/". With FileName it
    /// creates an empty file in the validated folder, refusing ".." segments and existing files,
    /// and on success it redraws the list and closes the dialog.
    /// </summary>
    private static ActionResult CreateFile(AdvUser User, RunOption RunOption, FileSystem BaseSystem, Parameters BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Editor))
                return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotCreateAfile) +
                    JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.CannotCreateAfile),""));
            // The presence of FileName is what tells the form call apart from the create call.
            if (BaseDetail["FileName"] == null)
            {
                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Items = new AdvObjectItems();
                    Form.Class.Append(PlatformClass.Form);
                    AdvObjectItem CurDir = Form.Items.Add("Directory", ComponentType.TextBox);
                    CurDir.Value = new ActionResult(Directory);
                    CurDir = Form.Items.Add("FileName", ComponentType.Text);
                    CurDir.Title = new AdvObjectPart(User.Title(Titles.FileName));
                    // The form limits the name to 150 characters; the create branch does not check
                    // the length again.
                    CurDir.ItemMaxLength = 150;
                    CurDir = Form.Items.Add("Save", ComponentType.Button,HtmlButtonType.Submit);
                    CurDir.Title = new AdvObjectPart(User.Title(Titles.Create));
                    CurDir.Action = new ActionResult("/createfile/");
                    CurDir.Class.Append(PlatformClass.Default);
                    CurDir.Class.Append(PlatformClass.Secondary);
                    CurDir.AddAttribute(ItemAttribute.BusinessName, "divCreateFile");
                    CurDir.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    CurDir = Form.Items.Add("divCreateFile", ComponentType.Layout);
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                        PageLinks.Items = new AdvObjectItems();
                        CurDir = PageLinks.Items.Add("object", ComponentType.Label);
                        CurDir.Title = new AdvObjectPart(User.Title(Titles.Back));
                        CurDir.Image = User.CreateIcon(RunOption, "/object/back.png");
                        CurDir.Ultra = new HtmlUltra("click(closedialog());");
                        return  UltraPage.ShowPage(User, RunOption,UltraUrl.Combine(BaseUrl, "/Setting/"), User.Title(Titles.Create),
                            ElementCompiler.Compile(User,RunOption,Form,RunOption.DrawOption,BaseDetail.GetList()), "", "", "", PageLinks,
                                BaseDetail);

                        }
                    }
            }
            else
            {
                string N_File = BaseDetail["FileName"].ToString();
                // A ".." segment in the new name is rejected before any path is built.
                if (HasParentSegment(N_File))
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreatingFile), "");
                // The file is created under the folder returned by ValidateDirectory, joined
                // directly with the name. The folder argument therefore has to end in "/", which
                // Draw ensures.
                string BaseDirectory = BusinessFileHandler.ValidateDirectory(User, RunOption, BaseSystem, Directory);
                try
                {
                    // Creates a missing folder first, so a new file can be made in a folder that
                    // does not exist yet.
                    if (!BaseSystem.DirectoryExists(User,RunOption,BaseDirectory))
                        BaseSystem.CreateDirectory(User, RunOption,BaseDirectory);
                    // Checking first means an existing file is never replaced by the empty text
                    // written below; the user gets a warning instead.
                    if (BaseSystem.Exists(User, RunOption, BaseDirectory + N_File))
                    {
                            return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.FileAlreadyExists), "");
                        }
                        // The file is created by writing empty text. The returned AdvResult
                        // decides between the success and failure notices.
                        AdvResult iRes = BaseSystem.WriteText(User, RunOption, BaseDirectory + N_File, "");
                        if (iRes.ResultType == ResultType.Successfull)
                            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Successfull), User.Message(Messages.OperationSuccessful), "").Append(
                            JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory").Append(JavaScript.CloseDialog("-1")));
                        else
                        {
                            // Only the admin group sees the file system's note about why the write
                            // failed; other users get the plain failure message.
                            if (User.IsAdminGroup)
                                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.OperationFailed, iRes.Note, "");
                            else
                                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.OperationFailed, "", "");
                        }
                    
                }
                catch (Exception Exp)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed,Application.Message(Messages.ErrorInCreatingFile), Application.Title(Titles.Folder) + ":" + BaseDirectory + "<br/>", Exp.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error),User.Message(Messages.ErrorInCreatingFile),"");
                    }             
                }
            }

    /// <summary>
    /// Requires the Writer role. Without ToName it shows a rename form prefilled from FileName.
    /// With ToName it checks the path, builds the new name in the same parent, refuses a name that
    /// already exists and moves the item. Folders are recognised by a trailing "/", and for files
    /// the extension is edited separately.
    /// </summary>
    private static ActionResult RenameMedia(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Writer))
                return new ActionResult(User.Message(Messages.CannotEditAfile) +
                    JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.CannotEditAfile),""));
            // A missing FileName becomes the empty string. The form still renders, and the rename
            // branch then fails the GetFileName check.
            string FileName = BaseDetail["FileName"]?.ToString()?? "";
            if (BaseDetail["ToName"]==null)
                {
                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Class.Append(PlatformClass.Form);
                    AdvObjectItem Item = Form.Items.Add("FileName", ComponentType.TextBox);
                    Item.Value = new ActionResult(FileName);
                    string Title = FileName;
                    string Extension="";
                    // For a folder the title is its last segment without the slash: "/files/docs/"
                    // gives "docs".
                    if (FileName.EndsWith("/"))
                        {
                        Title = FileName.Substring(0,FileName.LastIndexOf("/"));
                        if (Title.Contains("/") && Title!="/") 
                            Title = Title.Substring(Title.LastIndexOf("/") + 1);
                        }
                    else
                        {
                        Title = Title.Substring(FileName.LastIndexOf("/") + 1);
                        // A file name splits at its last dot: "a.b.txt" gives title "a.b" and
                        // extension "txt". A name with a leading dot such as ".env" gives an empty
                        // title and the extension "env".
                        if (Title.Contains('.') && Title!=".")
                            {                            
                            Extension = Title.Substring(Title.LastIndexOf(".") + 1);
                            Title = Title.Substring(0, Title.LastIndexOf("."));
                            }
                        }
                    
                    Item = Form.Items.Add("ToName", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.FileName));
                    Item.Value = new ActionResult(Title);
                    // The extension field is offered only for files that have one. Its absence
                    // later means the new name gets no extension.
                    if (!FileName.EndsWith("/"))
                        if (!string.IsNullOrEmpty(Extension))
                            {
                            Item = Form.Items.Add("ToExtension", ComponentType.Text);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Extension));
                            Item.Value = new ActionResult(Extension);
                            }
                    Item = Form.Items.Add("Save", ComponentType.Button,
                        HtmlButtonType.Submit);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Rename));
                    Item.Action = new ActionResult("/rename/");
                    Item.Class.Append(PlatformClass.Default);
                    Item.Class.Append(PlatformClass.Secondary);
                    Item.AddAttribute(ItemAttribute.BusinessName, "divRename");
                    Item.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    Item = Form.Items.Add("divRename", ComponentType.Layout);
                    return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption,BaseDetail);
                    }
                }
            else
            {
                string MapAddress;
                // The current name must pass GetFileName. MapAddress comes back from it and is
                // used to rebuild both the old and the new address.
                if (!GetFileName(User, RunOption, BaseDetail, out MapAddress, ref FileName))
                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                if (HasParentSegment(BaseDetail["ToName"].ToString()) || HasParentSegment(BaseDetail["ToExtension"]?.ToString() ?? ""))
                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                // Folder rename: the trailing "/" is dropped, the parent is kept, and ToName plus
                // "/" replaces the last segment. "/files/docs/old/" with ToName "new" becomes
                // "/files/docs/new/" before it is rebuilt under MapAddress.
                if (FileName.EndsWith("/"))
                {
                    string oldName = FileName;
                    oldName = ReplaceFirst(oldName, MapAddress, "");
                    oldName = "/" + MapAddress + "/" + oldName;
                    FileName = FileName.Substring(0, FileName.Length - 1);
                    // The new folder name comes from the parent path up to the last "/" of the
                    // name without its slash, so only the last segment changes.
                    string newName = FileName.Substring(0, FileName.LastIndexOf("/")) + "/" + BaseDetail["ToName"].ToString() + "/";
                    newName = ReplaceFirst(newName, MapAddress, "");
                    newName = "/" + MapAddress + "/" + newName;
                    if (BaseSystem.DirectoryExists(User, RunOption, newName))
                        return new ActionResult(ResultType.OperationFailed, User.Message(Messages.FileAlreadyExists) + JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.FileAlreadyExists), ""));
                    AdvResult Result = BaseSystem.Move(User,RunOption, oldName, newName);
                    if (Result.ResultType == ResultType.Successfull)
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Successfull), User.Message(Messages.RenamedSuccessfully), "").Append(
                        JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("-1"));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.CannotRenameDirectory), "");
                    }
                else
                {
                    // File rename: the new name is ToName, plus "." and ToExtension when that
                    // field was sent, placed in the same parent folder as the old file.
                    string BasicName = FileName;
                    BasicName = ReplaceFirst(BasicName, MapAddress, "");
                    BasicName = "/" + MapAddress + "/" + BasicName;
                    string nameFile = BaseDetail["ToName"].ToString();
                    // Without ToExtension the file loses its extension. The form leaves the field
                    // out whenever the old name had none.
                    if (BaseDetail["ToExtension"]!=null)
                        nameFile = nameFile + "." + BaseDetail["ToExtension"].ToString();
                    string newName = FileName.Substring(0, FileName.LastIndexOf("/")) + "/" + nameFile;
                    newName = ReplaceFirst(newName, MapAddress, "");
                    newName = "/" + MapAddress + "/" + newName;
                    // An existing target is refused with a warning, so a rename never replaces
                    // another file.
                    if (BaseSystem.Exists(User, RunOption, newName))
                        return new ActionResult(ResultType.OperationFailed, User.Message(Messages.FileAlreadyExists) + JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.FileAlreadyExists), ""));
                    AdvResult Result = BaseSystem.Move(User, RunOption, BasicName, newName);
                    if (Result.ResultType == ResultType.Successfull)
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Successfull), User.Message(Messages.RenamedSuccessfully), "").Append(
                            JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("divDialog0"));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.CannotRenameFile), "");
                }

                }
            }

    /// <summary>
    /// Requires the Deleter role. It deletes each name in the comma-separated FileNames, or the
    /// single FileName, and after each successful delete also removes the matching "__Thumb" copy
    /// if one exists. The first name that fails GetFileName or fails to delete ends the loop with
    /// an error, and names deleted before it stay deleted. When neither parameter is present,
    /// nothing is deleted and success is still reported.
    /// </summary>
    private static ActionResult DeleteMedia(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Deleter))
                return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.CannotDeleteAfile),"");
            // FileNames takes precedence over FileName. An empty list falls straight through to
            // the success notice.
            string[] FilesList = new string[0];
            if (BaseDetail["FileNames"] != null)
                FilesList = BaseDetail["FileNames"].ToString().Split(',');
            else
                if (BaseDetail["FileName"] != null) 
                    FilesList = new string[] { BaseDetail["FileName"].ToString() };
            for (int I = 0; I < FilesList.Length; I++)
            {
                string FileName = FilesList[I];
                string MapAddress;
                // Each name passes the path gate on its own, so one bad name stops the batch
                // part-way.
                if (!GetFileName(User, RunOption, BaseDetail, out MapAddress,ref FileName))
                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                string OldName = FileName;
                    OldName = ReplaceFirst(OldName, MapAddress, "");
                    OldName = "/" + MapAddress + "/" + OldName;
                try
                {
                    // The file system decides whether the address is a file or a folder; this
                    // method passes it on as is.
                    AdvResult Result = BaseSystem.Delete(User,RunOption, OldName);
                    if (Result.ResultType == ResultType.Successfull)
                        {
                        // The thumbnail path is built from the checked name with
                        // Path.GetDirectoryName and Path.GetFileName, so it sits in "__Thumb"
                        // beside the deleted file.
                        if (BaseSystem.Exists(User, RunOption, Path.GetDirectoryName(FileName) + "/__Thumb/" + Path.GetFileName(FileName)))
                        BaseSystem.Delete(User, RunOption, Path.GetDirectoryName(FileName) + "/__Thumb/" + Path.GetFileName(FileName));
                        }
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.DeleteFailed), "");
                    }
                catch (Exception)
                    {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.DeleteFailed), "");
                    }
                }
            // The success notice also redraws the folder list and closes the dialog, so the list
            // stops showing the deleted items.
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Successfull), User.Message(Messages.DeletedSuccessfully), "").Append(
                    JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("-1"));
            }
        /// <summary>
        /// Requires the Writer role and works in two modes. With Address it copies or moves (Type
        /// is "Copy" or "Move") each comma-separated item into Address, adding per-item problems to
        /// Result and continuing. Without Address but with names, it stores the names as the user's
        /// only media clipboard note for PastMedia and returns at once. The final notice shows
        /// Result's text and redraws the list.
        /// </summary>
        private static ActionResult TransferMedia(AdvUser User, RunOption RunOption, Parameters Detail, FileSystem BaseSystem, string Directory, string Type)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Writer))
                return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.CannottochangethedirectoryofProgramObject), "");
            ActionResult Result = new ActionResult(ResultType.Successfull);
            // NewDirectory defaults to the root, but it is only used inside the Address branch,
            // where it is replaced by Address.
            string NewDirectory = BaseSystem.RootDirectory;
            if (Detail["Address"] != null)
            {
                NewDirectory = Detail["Address"].ToString();
                if (HasParentSegment(NewDirectory))
                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                try
                {
                    // FileNames is required in the Address mode. If it is missing, ToString
                    // throws, the outer catch adds a generic error to Result, and the method still
                    // ends with the normal notice.
                    string FileNames = Detail["FileNames"].ToString();
                    foreach (string bfile in FileNames.Split(','))
                    {
                        // Each item is checked for ".." segments before any work, and a bad item
                        // ends the whole transfer.
                        string oldName = bfile;
                        if (HasParentSegment(oldName))
                            return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                        try
                            {
                            // Folder items are handled without GetFileName. The area is the user's
                            // directory in lower case, or the themes address for themes items, and
                            // both old and new folder are rebuilt under it.
                            if (oldName.EndsWith("/"))
                                {
                                string CurrentDirectory = User.Directory(RunOption).ToLower();
                                if (oldName.StartsWith(Application.DefaultThemesUrl))
                                    CurrentDirectory = Application.DefaultThemesUrl;
                                // The folder goes into the destination under its own name, as a file does.
                                string OldDir = UltraUrl.Combine(CurrentDirectory, ReplaceFirst(oldName, CurrentDirectory, ""));
                                // The new folder is Address with the area removed, plus the item's
                                // own name. With area "/files/", Address "/files/archive" and item
                                // "/files/docs/", it joins to "/files/archive/docs/" as
                                // UltraUrl.Combine puts the parts together.
                                string NewDir = UltraUrl.Combine(CurrentDirectory, ReplaceFirst(NewDirectory, CurrentDirectory, "") + "/" + Path.GetFileName(oldName.TrimEnd('/')) + "/");
                                // A folder move is a single Move call and then skips the copy
                                // steps.
                                if (Type == "Move")
                                    {
                                    BaseSystem.Move(User, RunOption, OldDir, NewDir);
                                    continue;
                                    }
                                // A folder copy creates the target, then the immediate subfolders
                                // (depth 1), then copies every file found recursively. Each
                                // address is mapped by replacing OldDir with NewDir in the source
                                // address.
                                BaseSystem.CreateDirectory(User, RunOption, NewDir);
                                // Subfolders come from a depth-1 listing, and each one's address
                                // has OldDir replaced by NewDir to make the folder to create.
                                using (AdvDirectories sub = BaseSystem.Directories(User, RunOption, OldDir, "", 1))
                                    {
                                    if (sub != null)
                                        if (sub.Count > 0)
                                            foreach (AdvDirectory subDirectory in sub)
                                                BaseSystem.CreateDirectory(User, RunOption, subDirectory.Address.Replace(OldDir, NewDir));
                                    }
                                // AllDirectories collects files at every depth. Each copy target
                                // is the source address with every occurrence of OldDir replaced
                                // by NewDir.
                                using (AdvFiles sub = BaseSystem.Files(User, RunOption, OldDir, "*.*", System.IO.SearchOption.AllDirectories))
                                    {
                                    if (sub != null)
                                        if (sub.Count > 0)
                                            foreach (AdvFile File in sub)
                                                BaseSystem.Copy(User, RunOption, File.FileAddress,
                                                    File.FileAddress.Replace(OldDir, NewDir));
                                    }
                                }
                            else
                                {
                                // File items must pass GetFileName. The source is rebuilt under
                                // MapAddress, and the target is Address plus the file's own name.
                                string MapAddress;
                                if (!GetFileName(User, RunOption, Detail.GetList(), out MapAddress, ref oldName))
                                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                                string sourceFile = ReplaceFirst(oldName, MapAddress, "");
                                sourceFile = "/" + MapAddress + "/" + sourceFile;
                                // With Address "/files/archive/" and item "/files/docs/a.txt", the
                                // target before rebuilding is "/files/archive/a.txt". Address is
                                // expected to end in "/" because the name is appended directly.
                                string newFile = NewDirectory + oldName.Substring(oldName.LastIndexOf("/") + 1);
                                newFile = "/" + MapAddress + "/" + ReplaceFirst(newFile, MapAddress ?? "", "");
                                // An existing target is never overwritten; a message naming the
                                // item is added to Result and the next item is processed.
                                if (BaseSystem.Exists(User, RunOption, newFile))
                                    Result.Append(User.Message(Messages.FileAlreadyExists) + oldName);
                                else
                                    {
                                    if (Type == "Copy")
                                        BaseSystem.Copy(User, RunOption, sourceFile, newFile);
                                    else
                                        BaseSystem.Move(User, RunOption, sourceFile, newFile);
                                    }
                                }
                            }
                        catch (Exception)
                            {
                            // A failure on one item is recorded with the transfer type and the
                            // item, and the loop continues with the rest.
                            Result.Append("Error In "+Type+" Media" + oldName);
                        }
                    }
            }catch (Exception)
                    {
                    // Reached when reading FileNames fails or an unexpected error escapes the item
                    // loop; the remaining items are not processed.
                    Result.Append("Error In " + Type + " Media");
                    }
                }
            else if (Detail["FileNames"] != null || Detail["FileName"] != null)
                {
                // Without an Address the names take the place of what the user's clipboard held,
                // for a paste (PastMedia).
                using (SqlPaging All = new SqlPaging(0, Application.MaxRowCount))
                using (AdvData Held = UserHandler.Notes(User, RunOption, All, UserNoteType.ClipBoard, "Media"))
                    while (Held.Read())
                        UserHandler.DeleteNote(User, RunOption, Held["UserNoteId"].ToString());
                // The note's name is the transfer type ("Copy" or "Move") and its text is the
                // names as sent. PastMedia reads them back as Type and FileNames, and "0" is
                // passed as the last argument.
                UserNoteHandler.SaveNote(User, RunOption, UserNoteType.ClipBoard, "Media", Type, (Detail["FileNames"] ?? Detail["FileName"]).ToString(), "0");
                return JavaScript.ShowNotice(LogType.Info, Type, User.Message(Messages.OperationSuccessful), "").Append(JavaScript.CloseDialog("-1"));
                }
            // Reached after the Address mode, and also when neither Address nor any name was sent.
            // In that case Result holds no messages and the notice is shown with the list redraw.
            return JavaScript.ShowNotice(LogType.Info, Type, Result.ToString(), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("-1"));
        }
    /// <summary>
    /// Only the first note the clipboard query returns is used. It is turned into an Address (the
    /// current folder) and a FileNames list before TransferMedia runs in its Address mode.
    /// </summary>
    private static ActionResult PastMedia(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Directory)
        {
            // Pastes into Directory what a copy or move without an Address left in the user's
            // clipboard; a moved item is pasted once.
            using (SqlPaging Last = new SqlPaging(0, 1))
            using (AdvData Clipboard = UserHandler.Notes(User, RunOption, Last, UserNoteType.ClipBoard, "Media"))
                {
                // An empty clipboard gives a warning and changes nothing.
                if (!Clipboard.Read())
                    return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Paste), User.Message(Messages.ErrorFindClipboard), "");
                // The note name was stored by TransferMedia as "Copy" or "Move" and is passed on
                // as the transfer type.
                string Type = Clipboard["NoteName"].ToString();
                // Setting Address is what makes TransferMedia carry out the transfer rather than
                // store the names in the clipboard again.
                BaseDetail.AddReplace("Address", Directory, FieldType.Text);
                BaseDetail.AddReplace("FileNames", Clipboard["NoteText"].ToString(), FieldType.Text);
                // A Move note is deleted before the transfer runs, so a second paste finds nothing
                // even if this transfer fails. A Copy note stays and can be pasted again.
                if (Type == "Move")
                    UserHandler.DeleteNote(User, RunOption, Clipboard["UserNoteId"].ToString());
                // The file system is fetched again from the user's program, the same source Draw
                // uses for BaseSystem.
                return TransferMedia(User, RunOption, BaseDetail, User.Program(RunOption).Files, Directory, Type);
                }
        }
    
    
    
    /// <summary>
    /// Needs FileName, checks it with GetFileName, opens a folder as its list and hands a file to
    /// the Open handler (BaseRun) of its extension. An unknown extension, or one without BaseRun,
    /// gives a note naming the file.
    /// </summary>
    private static ActionResult OpenFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["FileName"] == null)
                {
                return Application.ShowProlog(User, RunOption,LogType.Warring,ResultType.BusinessActionFailed,User.Title(Titles.Open),User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),"");
                }
            string BaseDirectory;
            string CurFile = BaseDetail["FileName"].ToString();            
            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out BaseDirectory,ref CurFile))
                return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                    User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),
                    "","","");
            // A folder opens as its list, as its tile does.
            if (CurFile.EndsWith("/"))
                {
                // FileName is removed before listing, because ShowFiles would otherwise use it as
                // a search filter and hide the folder's contents.
                BaseDetail.Remove("FileName");
                return ShowFiles(User, RunOption, User.Program(RunOption).Files, BaseDetail, CurFile);
                }
            // The extension decides which program opens the file. The handler receives the whole
            // request, not only the checked name.
            ExtensionItem Extension = Extensions.GetByFile(CurFile);
            if (Extension!=null && Extension.BaseRun!=null)
                return Extension.BaseRun(User, RunOption,BaseDetail);
            return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                User.Message(Messages.ThereisNoProgramtoOpenthisFile) + CurFile,
                "","","");
            }
    /// <summary>
    /// Needs FileName, checks it with GetFileName and shows properties. A folder goes to
    /// ShowDetail, and a file gets a property sheet filled by its extension's PropertyRun. Files
    /// whose extension has no PropertyRun get a "no program" note.
    /// </summary>
    private static ActionResult InfoFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["FileName"]==null)
                {
                return Application.ShowProlog(User, RunOption, LogType.Warring, ResultType.BusinessActionFailed, User.Title(Titles.Open), User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems), "");
                }
            string CurFile = BaseDetail["FileName"].ToString();
            string BaseDirectory;
            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out BaseDirectory, ref CurFile))
                return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                    User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),
                    "","","");
            // A folder has no extension's properties: its detail (ShowDetail's folder) stands for them.
            if (CurFile.EndsWith("/"))
                return ShowDetail(User, RunOption, User.Program(RunOption).Files, BaseDetail.GetList(), BaseDetail["Directory"].ToString());
            // A file's properties exist only when its extension provides PropertyRun. The data it
            // returns is shown through the [Title] and [Value] columns.
            ExtensionItem Extension = Extensions.GetByFile(CurFile);
            if (Extension!=null && Extension.PropertyRun!=null)
                {
                using (AdvObjectItem Form = new AdvObjectItem("Property",SystemElementType.Property,HtmlPropertySheetType.Default))
                    {
                    Form.Items = new AdvObjectItems();
                    // PropertyRun receives the request parameters and returns the data rows of the
                    // sheet, so the rows shown are whatever that extension reports.
                    Form.Data = Extension.PropertyRun(User, RunOption, BaseDetail.GetList());
                    Form.AddAttribute(ItemAttribute.Title, "[Title]");
                    Form.AddAttribute(ItemAttribute.Value, "[Value]");
                    Form.AddAttribute(ItemAttribute.DataType, 6);
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem linkBack = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                        linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                        linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/Setting/"), User.Title(Titles.Property,Titles.File)+ " " + CurFile,
                            ElementCompiler.Compile(User,RunOption,Form,RunOption.DrawOption,BaseDetail.GetList()), "", "Sms", "", PageLinks,
                                BaseDetail);
                        }
                    }
                }
            return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                User.Message(Messages.ThereisNoProgramtoOpenthisFile) + CurFile,
                "","","");
            }
    /// <summary>
    /// Needs FileName, checks it with GetFileName and hands the file to its extension's EditRun,
    /// which receives the whole request. Folders are not treated separately: they reach the
    /// extension lookup like any other name.
    /// </summary>
    private static ActionResult EditFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["FileName"] == null)
                {
                return Application.ShowProlog(User, RunOption,LogType.Warring,ResultType.BusinessActionFailed,User.Title(Titles.Open),User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems), "");
                }
 
            string BaseDirectory;
            string CurFile = BaseDetail["FileName"]?.ToString() ?? "";
            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out BaseDirectory,ref CurFile))
                return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                    User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),
                    "","","");            
            // Without an extension that has EditRun, the user gets a note naming the file instead
            // of an editor.
            ExtensionItem Extension = Extensions.GetByFile(CurFile);
            if (Extension!=null && Extension.EditRun!=null)
                return Extension.EditRun(User,RunOption,BaseDetail);
            return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Open),
                User.Message(Messages.ThereisNoProgramtoOpenthisFile) + CurFile,
                "","","");
            }
    /// <summary>
    /// Requires the Editor role. Without DirectoryName it shows a form that posts the folder name
    /// back to "/createdirectory/". With DirectoryName it refuses ".." segments and existing
    /// folders, creates the folder and redraws the list.
    /// </summary>
    private static ActionResult CreateDirectory(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Editor))
                return UltraPage.ShowNote(User, RunOption, ResultType.Forbidden, User.Title(Titles.New),
                    User.Message(Messages.AccessDenied),"","","");
            // The presence of DirectoryName tells the form call apart from the create call.
            if (BaseDetail["DirectoryName"]==null)
            {
                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                {
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Class.Append(PlatformClass.Form);
                    AdvObjectItem CurDir = Form.Items.Add("Directory", ComponentType.TextBox);
                    CurDir.Value = new ActionResult(Directory);
                    CurDir = Form.Items.Add("DirectoryName", ComponentType.Text);
                    CurDir.Title = new AdvObjectPart(User.Title(Titles.Folder));
                    CurDir = Form.Items.Add("Save", ComponentType.Button,
                            HtmlButtonType.Submit);
                    CurDir.Title = new AdvObjectPart(User.Title(Titles.New));
                    CurDir.Action = new ActionResult("/createdirectory/");
                    CurDir.AddAttribute(ItemAttribute.BusinessName, "divCreateDirectory");
                    CurDir.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    CurDir = Form.Items.Add("divCreateDirectory", ComponentType.Layout);
                    return ElementCompiler.Compile(User,RunOption,Form,RunOption.DrawOption,BaseDetail);
                }
            }
            else
            {
                // A name containing a ".." segment is refused before the path is built.
                if (HasParentSegment(BaseDetail["DirectoryName"].ToString()))
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreatingDirectory), "");
                // The new folder is "/" + the validated current folder + the trimmed name, so
                // spaces at either end of the typed name are dropped.
                string BaseDirectory = "/"+BusinessFileHandler.ValidateDirectory(User, RunOption, BaseSystem, Directory) + BaseDetail["DirectoryName"].ToString().Trim();
                // An existing folder gives a warning rather than an error, and nothing is created.
                if (BaseSystem.DirectoryExists(User,RunOption,BaseDirectory))
                {
                    return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.DirectoryAlreadyExists),"");
                    }
                try
                {
                    // CreateDirectory returns a DirectoryInfo. A null result is reported as a
                    // creation error without throwing.
                    System.IO.DirectoryInfo di = BaseSystem.CreateDirectory(User, RunOption, BaseDirectory);
                    if (di!=null)
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Successfull), User.Message(Messages.DirectorywassuccessfullyCreated), "").Append(
                            JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("-1"));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreatingDirectory),"");
                }
                catch (Exception Exp)
                {
                        // A thrown error is logged with the folder path, and the dialog is closed
                        // along with the error notice.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, Application.Title(Titles.New), Application.Message(Messages.AddingnewItemfailed),
                        Application.Title(Titles.Folder) + ":" + BaseDirectory + "<br/>" + Exp.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInCreatingDirectory), "").Append(JavaScript.CloseDialog("-1"));
                }
                }
            }

    /// <summary>
    /// Returns a tree of the root's folders two levels deep. Each node links to
    /// "/Search/?Directory=" plus its name. The Themes, Result and Function parameters and the
    /// parent entry are worked out first inside a try block, and any exception there returns a
    /// failure carrying the exception message.
    /// </summary>
    private static ActionResult SelectDirectory(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail)
        {
            // The starting area is the user's directory, or a named theme under DefaultThemesUrl
            // when Themes is given.
            string CurrentDirectory = User.Directory(RunOption);
            // With Themes="blue", CurrentDirectory becomes DefaultThemesUrl + "blue/".
            if (BaseDetail["Themes"] != null)
                CurrentDirectory = Application.DefaultThemesUrl + BaseDetail["Themes"]?.ToString() + "/";
            string BaseDirectory = "";
            if (BaseDetail["Directory"] != null)
                BaseDirectory = BaseDetail["Directory"].ToString();
            string URLThemes = "";
            if (BaseDetail["Themes"] != null)
                URLThemes = "&Themes=" + BaseDetail["Themes"].ToString();
            string URLResult = "";
            if (BaseDetail["Result"] != null)
                URLResult = "&Result=" + BaseDetail["Result"].ToString();
            string Function;
            string URLFunction = "";
            if (BaseDetail["Function"]!=null)
                {
                    Function = BaseDetail["Function"].ToString();
                    URLFunction = "&Function=" + Function;
                }
            JsonList DirData = new JsonArray();
            try
            {
                // Strips "/" + CurrentDirectory from the requested folder so the rest of the block
                // works on the part below the area.
                BaseDirectory = BaseDirectory.Replace("/" + CurrentDirectory, "");
                if (!BaseDetail.IsNullOrEmpty("Directory"))
                {
                    // When Directory is given but what remains holds no "/", LastIndexOf returns
                    // -1, Substring throws, and the catch below returns the failure.
                    string ParentDirectory = BaseDirectory.Substring(0, BaseDirectory.LastIndexOf("/"));
                    DirData.Add(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, ParentDirectory + URLThemes + URLResult + URLFunction, "divFiles"), "").ToString(),User.GetIcon(RunOption,"/images/extensions/ParentDir.png"), "Parent");
                }

                string SimpleDirectory = UltraUrl.Combine("/" + CurrentDirectory + "/", BaseDirectory);
                if (!string.IsNullOrEmpty(BaseDirectory))
                    SimpleDirectory = UltraUrl.Combine("/" + CurrentDirectory + "/", BaseDirectory + "/");
            }
            catch (Exception Exp) { return new ActionResult(ResultType.OperationFailed, Exp.Message); }

            using (AdvObjectItem Tree = new AdvObjectItem("tree", ComponentType.Tree))
                {
                Tree.AddAttribute(ItemAttribute.Value, "Name");
                Tree.AddAttribute(ItemAttribute.Title, "Name");
                Tree.AddAttribute(ItemAttribute.ParentItem, "ParentId");
                Tree.AddAttribute(ItemAttribute.Image, "Icon");
                Tree.AddAttribute(ItemAttribute.Address, "/Search/?Directory=[Name]");
                // The tree data always comes from BaseSystem.RootDirectory at depth 2, whatever
                // folder or theme the request named.
                Tree.Data = DirectoryHandler.ToData(User, RunOption, BaseSystem.Directories(User, RunOption, BaseSystem.RootDirectory, "*.*", 2));
                return ElementCompiler.Compile(User, RunOption, Tree, RunOption.DrawOption, BaseDetail);
                }
            }

    /// <summary>
    /// Requires the Writer role. With Address it zips the comma-separated FileNames in memory and
    /// writes the archive into Address, named after the first item. Every item and the zip path
    /// must pass GetFileName. An existing archive or a rejected item ends the call with nothing
    /// written, and items that list no files add a NotExists message. Without Address nothing is
    /// written, but the success notice and list redraw are still returned.
    /// </summary>
    private static ActionResult Archive(AdvUser User, RunOption RunOption, FileSystem BaseSystem, Parameters BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Writer))
                return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.CannottochangethedirectoryofProgramObject), "");
            ActionResult Result = new ActionResult(ResultType.Successfull);
            string NewDirectory = BaseSystem.RootDirectory;
            // Only the Address branch does any work. FileNames is required there, and without it
            // ToString throws into the catch.
            if (BaseDetail["Address"] != null)
            {
                NewDirectory = BaseDetail["Address"].ToString();
                if (HasParentSegment(NewDirectory))
                    return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                try
                {
                    string FileNames = BaseDetail["FileNames"].ToString();
                    // The zip is written in Address under the name of its first item: "/files/docs/" or
                    // "/files/note.txt" give docs.zip or note.zip.
                    string ZipFile = UltraUrl.Combine(NewDirectory, Path.GetFileNameWithoutExtension(FileNames.Split(',')[0].TrimEnd('/')) + ".zip");
                    string MapAddress;
                    // The archive path itself must lie inside the user's or the themes area, just
                    // as the items do.
                    if (!GetFileName(User, RunOption, BaseDetail.GetList(), out MapAddress, ref ZipFile))
                        return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                    // An existing archive is never replaced; the warning names the zip path.
                    if (BaseSystem.Exists(User, RunOption, ZipFile))
                        return JavaScript.ShowNotice(LogType.Warring, User.Title(Titles.Warning), User.Message(Messages.FileAlreadyExists) + ZipFile, "");
                    // The archive is built fully in memory and written in one call at the end, so
                    // no partial zip appears in the folder when an item fails.
                    using (MemoryStream Memory = new MemoryStream())
                    {
                    // leaveOpen is true, and the using covers only the item loop. The archive is
                    // disposed, which completes the zip data in Memory, before Memory.ToArray is
                    // read below while the stream is still open.
                    using (ZipArchive Zip = new ZipArchive(Memory, ZipArchiveMode.Create, true))
                    foreach (string bfile in FileNames.Split(','))
                    {
                        string oldName = bfile;
                        // A rejected item returns at once. The in-memory archive is dropped and
                        // nothing is written.
                        if (HasParentSegment(oldName) || !GetFileName(User, RunOption, BaseDetail.GetList(), out MapAddress, ref oldName))
                            return new ActionResult(ResultType.OperationFailed, User.Message(Messages.CannotUpdatecontentinotherinstances));
                        // A folder goes in with all it holds under its own name, a file under its name.
                        bool IsFolder = oldName.EndsWith("/");
                        // Entry names are made relative to Parent. A folder "/files/docs/" has
                        // Parent "/files/", so its entries start with "docs/". A file
                        // "/files/docs/a.txt" has Parent "/files/docs/" and its entry is "a.txt".
                        string Parent = IsFolder ? ParentDirectory(oldName) : oldName.Substring(0, oldName.LastIndexOf("/") + 1);
                        // A folder lists every file below it, while a single file is found by
                        // listing its parent with its own name as the pattern, top level only.
                        using (AdvFiles sub = IsFolder ? BaseSystem.Files(User, RunOption, oldName, "*.*", SearchOption.AllDirectories)
                            : BaseSystem.Files(User, RunOption, Parent, oldName.Substring(Parent.Length), SearchOption.TopDirectoryOnly))
                            {
                            // An item that yields no files adds a NotExists message naming the
                            // item; the archive is still written with the other items.
                            if (sub == null || sub.Count == 0)
                                Result.Append(User.Message(Messages.NotExists) + oldName);
                            else
                                foreach (AdvFile File in sub)
                                    {
                                    string FileAddress = UltraUrl.Combine(File.FileAddress, "");
                                    // The entry name is whatever follows the first
                                    // case-insensitive occurrence of Parent in the address.
                                    // "/files/docs/img/a.png" with Parent "/files/" gives
                                    // "docs/img/a.png".
                                    ZipArchiveEntry Entry = Zip.CreateEntry(FileAddress.Substring(FileAddress.IndexOf(Parent, StringComparison.OrdinalIgnoreCase) + Parent.Length));
                                    using (Stream Stream = Entry.Open())
                                        {
                                        // Each file is read whole into memory and written to its
                                        // entry, so the archive's size is bounded only by the
                                        // memory available.
                                        byte[] Bytes = BaseSystem.ReadBytes(User, RunOption, FileAddress);
                                        Stream.Write(Bytes, 0, Bytes.Length);
                                        }
                                    }
                            }
                        }
                    // A null or unsuccessful write result gives an error notice naming the archive
                    // path.
                    AdvResult Written = BaseSystem.Write(User, RunOption, ZipFile, Memory.ToArray(), false);
                    if (Written == null || Written.ResultType != ResultType.Successfull)
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.OperationFailed) + ZipFile, "");
                    }
                    }
                catch (Exception Exp)
                    {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, "Archive", Application.Message(Messages.OperationFailed), Exp.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.OperationFailed), "");
                    }
                }
            // The notice shows Result's text, which lists any missing items, then redraws the
            // folder list and closes the dialog.
            return JavaScript.ShowNotice(LogType.Info, User.Title(Titles.Successfull), Result.ToString(), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/refresh/?directory=" + Directory), "divDirectory")).Append(JavaScript.CloseDialog("-1"));
        }

    /// <summary>
    /// Requires the Editor role. A "save" sub-action after "/upload/" goes to SaveUpload. Otherwise
    /// it downloads the file at UrlAddress into the target folder under the address's last segment,
    /// refuses an existing name, and returns the result type and content reported by AdvWeb.
    /// Without UrlAddress it answers BadRequest.
    /// </summary>
    private static ActionResult ShowDownload(AdvUser User, RunOption RunOption, FileSystem BaseSystem, Parameters BaseDetail, string Directory)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Editor))
                return new ActionResult(ResultType.OperationFailed, User.Message(Messages.AccessDenied));
            // The sub-action is read relative to BaseUrl + "/upload/", the same base ShowUpload
            // uses, so both routes understand "save".
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/upload/"));
            if (Action == "save")
                return SaveUpload(User, RunOption, BaseDetail, Directory);
            string Address = "";
                // Only UrlAddress starts a download. Requests that carry only Directory and
                // FileName reach the BadRequest at the end.
                if (BaseDetail["UrlAddress"] != null)
                    Address = BaseDetail["UrlAddress"].ToString();
                if (!string.IsNullOrEmpty(Address))
                    {
                    // DesAddress, sent by the upload form, replaces the folder that Draw worked
                    // out.
                    if (BaseDetail["DesAddress"] != null)
                       Directory = BaseDetail["DesAddress"].ToString();
                    // The saved name is Path.GetFileName of the address: an address ending in
                    // "/img/logo.png" is saved as "logo.png" in the validated folder.
                    string FileName = UltraUrl.Combine(BusinessFileHandler.ValidateDirectory(User, RunOption, BaseSystem, Directory), Path.GetFileName(Address));
                    // An existing file is never overwritten; the call fails with
                    // FileAlreadyExists.
                    if (BaseSystem.Exists(User,RunOption, FileName))
                        return new ActionResult(ResultType.OperationFailed, User.Message(Messages.FileAlreadyExists));
                        using (AdvWeb web = new AdvWeb())
                        {
                        // AdvWeb both fetches and stores the file through BaseSystem, and its
                        // result type and content are passed on unchanged.
                        WebResult result = web.DownloadAndSave(User, RunOption,Address, BaseSystem, FileName);
                        return new ActionResult(result.ResultType, result.Content.ToString());
                    }
                    }
                // Reached whenever UrlAddress is missing or empty.
                return new ActionResult(ResultType.BadRequest, User.Message(Messages.UrlAddressIsRequired));
        }
    
    /// <summary>
    /// Shows the "Media" program setting page registered by InitialMediaSetting, framed with a Back
    /// link to the manager.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
        // The settings form and its saving are handled by Application.SettingPages; this method
        // only frames the result.
        ActionResult Result = Application.SettingPages.ShowPage(User,RunOption,BaseDetail,"Media");

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem linkBack = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Default);
            linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
            linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/setting/"),
                User.Title(Titles.Setting), Result, "",
                "setting", "", PageLinks, BaseDetail);
            }
        }
    /// <summary>
    /// Shows a form with a key field and a Find button that posts to BaseUrl, framed with a Back
    /// link.
    /// </summary>
    private static ActionResult AdvanceSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Form);
            // The key is sent as the "Text" parameter.
            AdvObjectItem TextBox = Form.Items.Add("Text", ComponentType.Text);
            TextBox.Title = new AdvObjectPart(User.Title(Titles.Key));
            AdvObjectItem CheckBox = Form.Items.Add("Search", ComponentType.Button,
                HtmlButtonType.Submit);
            CheckBox.Title = new AdvObjectPart(User.Title(Titles.Find));

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem linkBack = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Default);
                linkBack.Action = User.CreateUrl(RunOption, BaseUrl);
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/advance/"),
                    User.Title(Titles.Advance), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "", "", "",
                    PageLinks, BaseDetail);
                }
            }
        }
    /// <summary>
    /// Builds the folder tree for the manager's left column. The tree root depends on the Directory
    /// parameter: the file root, or for admins the themes or secure area. Without Directory it is
    /// the user's directory. Each node links to "/admin/media/" + kind + its address under the kind
    /// and loads into divDirectory.
    /// </summary>
    private static ActionResult ShowDirectory(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail)
        {
            // Without a Directory parameter the tree starts from the user's directory, and the
            // node kind stays Files.
            string BaseDirectory = User.Directory(RunOption);
            DirectoryType TypeD =   DirectoryType.Files;
            // The tests mirror the ones in ShowFiles, so the tree and the list agree on the kind
            // of the current folder.
            if (!BaseDetail.IsNullOrEmpty("Directory"))
            {
                string CurDir = BaseDetail["Directory"].ToString();
                if (CurDir.StartsWith(BaseSystem.RootDirectory, StringComparison.OrdinalIgnoreCase))
                    {
                    BaseDirectory = BaseSystem.RootDirectory;
                    TypeD = DirectoryType.Files;
                    }
                // The themes test comes after the root test and overrides it. Non-admins stay in
                // the Files kind even inside themes folders.
                if (CurDir.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase) && User.IsAdminGroup)
                    {
                    BaseDirectory = Application.DefaultThemesUrl;
                    TypeD = DirectoryType.Themes;
                    }
                    
                else if (CurDir.StartsWith(Application.DefaultSecureUrl, StringComparison.OrdinalIgnoreCase) && User.IsAdminGroup)
                    {
                    BaseDirectory = Application.DefaultSecureUrl;
                    TypeD = DirectoryType.Secure;
                    }
            }
            // An empty starting folder gives a logged error prolog instead of a tree.
            if (string.IsNullOrEmpty(BaseDirectory))
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, "ShowFiles",
                    User.Message(Messages.ThismoduleisNotAvailableinselecteddirectory),
                    User.Message(Messages.ThismoduleisNotAvailableinselecteddirectory));
            // The tree is listed from the folder as returned by ValidateDirectory.
            BaseDirectory = BusinessFileHandler.ValidateDirectory(User, RunOption, BaseSystem, BaseDirectory);
            using (AdvObjectItem Tree = new AdvObjectItem("Tree", ComponentType.Tree, HtmlTreeType.Default))
                {
                Tree.AddAttribute(ItemAttribute.Value, "Name");
                Tree.AddAttribute(ItemAttribute.Title, "Name");
                Tree.AddAttribute(ItemAttribute.ParentItem, "ParentId");
                Tree.AddAttribute(ItemAttribute.Image, "Icon");
                // The address is a template filled per node. "[ReplaceFirst(Address,'/Files/')]"
                // is evaluated by the element compiler to strip the kind prefix. The
                // "/admin/media/" prefix is written out here rather than taken from BaseUrl, so
                // the two must be changed together.
                Tree.AddAttribute(ItemAttribute.Address, "/admin/media/" + TypeD.ToString() + "/[ReplaceFirst(Address,'/" + TypeD.ToString() + "/')]");
                Tree.AddAttribute(ItemAttribute.BusinessName, "divDirectory");
                // Depth 2 gives two levels of folders. When none are found, Tree.Data stays unset
                // and an empty tree is compiled.
                using (AdvDirectories Directories = BaseSystem.Directories(User, RunOption, BaseDirectory, "", 2))
                {
                    if (Directories != null)
                        if (Directories.Count > 0)
                            {
                            Tree.Data = DirectoryHandler.ToData(User, RunOption, Directories);
                            }
                    return ElementCompiler.Compile(User, RunOption, Tree, RunOption.DrawOption, BaseDetail);
                    }
                }
            }
    /// <summary>
    /// Shows the detail panel for one item, which is a folder when FileName ends in "/". A file
    /// gets action links (open, rename, copy, move, delete, download), a preview suited to its
    /// extension and labelled metadata. A folder gets open, new folder and new file, refresh,
    /// rename, copy, move, paste, delete and download links. Links are offered by role and
    /// CanDelete.
    /// </summary>
    private static ActionResult ShowDetail(AdvUser User, RunOption RunOption, FileSystem BaseSystem, JsonList BaseDetail, string Directory)
        {
            if (BaseDetail["FileName"]==null)
                return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Detail),
                    User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),"","","");
            string FileName = BaseDetail["FileName"].ToString();
            string TypeF = "file";
            // A trailing "/" is the only thing that tells a folder from a file here, matching the
            // rest of the manager.
            if (FileName.EndsWith("/"))
                TypeF = "dir";
            using (AdvObjectItem Home = new AdvObjectItem("Page", ComponentType.Layout, HtmlDivisionType.Division))
                {
                Home.Items = new AdvObjectItems();
                AdvObjectItem Header = Home.Items.Add("Buttons", ComponentType.List);
                Header.Items = new AdvObjectItems();
                // The file branch's links carry both the current Directory and the FileName being
                // detailed.
                if (TypeF == "file")
                    {
                    AdvObjectItem _open = Header.Items.Add("Open",ComponentType.Link);
                    _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                    _open.Class.Append("fa-fw fa-folder-open");
                    _open.Action = User.CreateUrl(RunOption,BaseUrl, "/open/?Directory=" + Directory +"&FileName=" + FileName);
                    _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);
                    if (RunOption.CheckAccess(User, AccessRole.Writer))
                        {
                        _open = Header.Items.Add("Rename", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-edit");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);

                        _open = Header.Items.Add("Copy", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-copy");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);

                        _open = Header.Items.Add("Move", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-copy");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);
                        }
                    // Delete follows the CanDelete flag of the access, as in ShowFiles and
                    // ShowPopup.
                    if (RunOption.Access.CanDelete==true)
                        {
                        _open = Header.Items.Add("Delete", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-trash-alt");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        }
                    _open = Header.Items.Add("Download", ComponentType.Link);
                    _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                    _open.Class.Append("fa-fw fa-download");
                    _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Download/?Directory=" + Directory + "&FileName=" + FileName);
                    _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    AdvObjectItem Property = Home.Items.Add("Property", SystemElementType.Property);
                    Property.Items = new AdvObjectItems();
                    // If FileInfo finds nothing, only the links are shown and the property list
                    // stays empty.
                    using (AdvFile BaseFile = BaseSystem.FileInfo(User, RunOption, FileName))
                        {
                        if (BaseFile != null)
                            {
                            ExtensionItem ThisExtension = Extensions.GetByFile(BaseFile.FileName);
                            if (ThisExtension != null)
                                {
                                // Images are shown as a picture, sounds in a media player and
                                // videos in a video player, all pointing at the file address.
                                // Other kinds get no preview.
                                if (ThisExtension.ExtensionType == ExtensionType.Image)
                                    {
                                    AdvObjectItem Item = Property.Items.Add("FileName", ComponentType.Picture, HtmlPictureType.Default);
                                    Item.Title = new AdvObjectPart(User.Title(Titles.FileName));
                                    Item.Image = new AdvObjectImage(BaseFile.FileAddress);
                                        Item.Class.Append("sp-wm-2");
                                    }
                                else if (ThisExtension.ExtensionType == ExtensionType.Sound)
                                    {
                                    AdvObjectItem Item = Property.Items.Add("FileName", ComponentType.MediaPlayer);
                                    Item.Title = new AdvObjectPart(User.Title(Titles.FileName));
                                    Item.Value= new ActionResult(BaseFile.FileAddress);
                                    Item.Class.Append("sp-wm-2");
                                    }
                                else if (ThisExtension.ExtensionType == ExtensionType.Video)
                                    {
                                    AdvObjectItem Item = Property.Items.Add("FileName", ComponentType.VideoPlayer);
                                    Item.Title = new AdvObjectPart(User.Title(Titles.FileName));
                                    Item.Value = new ActionResult(BaseFile.FileAddress);
                                    Item.Class.Append("sp-wm-2");
                                    }
                                }

                            AdvObjectItem UFile = Property.Items.Add("Address",ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.Path));
                            UFile.Value = new ActionResult(FileName);
                            UFile = Property.Items.Add("FileName", ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.FileName));
                            UFile.Value = new ActionResult(BaseFile.FileName);
                            UFile = Property.Items.Add("Size", ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.Size));
                            UFile.Value = new ActionResult(BaseFile.Length.ToString());
                            UFile = Property.Items.Add("CreationTime", ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.CreationTime));
                            // Times are shown in the user's zone and calendar, while ShowFiles
                            // lists them with plain ToString.
                            UFile.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption),BaseFile.CreationTime,false));
                            UFile = Property.Items.Add("ReadOnly", ComponentType.CheckBox, HtmlCheckBoxType.Disable);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.ReadOnlyFile));
                            UFile.Value = new ActionResult(BaseFile.IsReadOnly.ToString());
                            UFile = Property.Items.Add("LastAccessTime", ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.LastAccessTime));
                            UFile.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), BaseFile.LastAccessTime, false));
                            UFile = Property.Items.Add("LastWriteTime", ComponentType.Label);
                            UFile.Title = new AdvObjectPart(User.Title(Titles.LastWriteTime));
                            UFile.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), BaseFile.LastWriteTime, false));
                            }
                        }
                    }
                else
                    {
                    // The folder branch's open link is BaseUrl followed by the Directory argument.
                    AdvObjectItem _open = Header.Items.Add("Open", ComponentType.Link);
                    _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                    _open.Class.Append("fa-fw fa-folder-open");
                    // Opening uses the current Directory as the path after BaseUrl, so Draw's
                    // default route reads it.
                    _open.Action = User.CreateUrl(RunOption,BaseUrl, Directory);
                    if (RunOption.CheckAccess(User, AccessRole.Editor))
                        {
                        _open = Header.Items.Add("New", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-edit");
                        // New folder and new file use the detailed folder (FileName) as their
                        // Directory, so the new item is created inside it.
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/createDirectory/?Directory=" + FileName);

                        _open = Header.Items.Add("NewFile", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-edit");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/createfile/?Directory=" + FileName);
                        }
                    _open = Header.Items.Add("Refresh", ComponentType.Link);
                    _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                    _open.Class.Append("fa-fw fa-folder-open");
                    _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Refresh/?Directory=" + FileName);
                    _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);
                    if (RunOption.CheckAccess(User,AccessRole.Writer))
                        {
                        _open = Header.Items.Add("Rename", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-edit");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);

                        _open = Header.Items.Add("Copy", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-copy");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);

                        _open = Header.Items.Add("Move", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-copy");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Self);

                        _open = Header.Items.Add("Past", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-pase");
                        // Paste targets the detailed folder, so the clipboard items land inside
                        // it.
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Past/?Directory=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        }
                    if (RunOption.Access.CanDelete==true)
                        {
                        _open = Header.Items.Add("Delete", ComponentType.Link);
                        _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                        _open.Class.Append("fa-fw fa-trash-alt");
                        _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?Directory=" + Directory + "&FileName=" + FileName);
                        _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                        }
                    _open = Header.Items.Add("Download", ComponentType.Link);
                    _open.AddAttribute(ItemAttribute.Type, HtmlIconType.Class.ToString());
                    _open.Class.Append("fa-fw fa-trash-alt");
                    _open.Action = User.CreateUrl(RunOption, BaseUrl, "/Download/?Directory=" + Directory);
                    _open.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    }
                return ElementCompiler.Compile(User, RunOption, Home, RunOption.DrawOption, null, BaseDetail);
                }
            }
    /// <summary>
    /// Requires FileName, which only gates the call. It asks every registered action whose ActType
    /// includes Notifications to run, passing ObjectName (the action's own ActAction) and, when
    /// sent, ActionType. All replies are joined into one result. An action that throws is logged
    /// and skipped, so the others still answer.
    /// </summary>
    private static ActionResult CheckFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["FileName"] == null)
                {
                return UltraPage.ShowNote(User, RunOption, ResultType.OperationFailed, User.Title(Titles.Check),
                    User.Message(Messages.ThereisNoOperationDefinedbasedontheselecteditems),"","","");
                }
            ActionResult  Result = new ActionResult(ResultType.Successfull);
            // Every action in Application.Actions is checked. Actions with a null ActType are
            // skipped.
            foreach (ActionItem ThisAction in Application.Actions)
                if (ThisAction.ActType != null && Array.IndexOf(ThisAction.ActType, ActionType.Notifications) > -1)
                    {
                try
                {
                    using (Parameters ThisDetail = new Parameters())
                        {
                        // Only ActionType is copied from the request; FileName is not passed on.
                        if (BaseDetail["ActionType"] != null)
                            ThisDetail.Add("ActionType", BaseDetail["ActionType"].ToString());
                        ThisDetail.Add("ObjectName", ThisAction.ActAction);
                        Result.Append(ThisAction.ActRun(User, RunOption, ThisDetail));
                        }
                    }
                catch (Exception Exp)
                    {
                        // The log entry names the failing action, and the loop continues with the
                        // next action.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.BusinessActionFailed, ThisAction.ActAction, "Error Get Notification", Exp.Message);
                    }
                }
            return Result;
            }

    /// <summary>
    /// Builds the right-click menu for a tile. Every entry is an icon label and a text label with
    /// the same action, and each carries Directory and FileName. Open, download and properties are
    /// always present. Rename, copy and move need the Writer role, and delete needs CanDelete.
    /// Rename, copy, move and properties open as popups.
    /// </summary>
    private static ActionResult ShowPopup(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Directory)
        {
            string FileName = "";
            // An explicit FileName wins. Otherwise the folder's tile address is turned back into a
            // real folder: with root "/files/", Directory "/Files/docs/" gives "/files/docs/". Any
            // other Directory leaves FileName empty.
            if (BaseDetail["FileName"] != null)
                FileName = BaseDetail["FileName"].ToString();
            else if (Directory.StartsWith("/Files/"))
                // A folder's tile names its address (/Files/<folder under the file root>/): its menu names the folder.
                FileName = User.Program(RunOption).Files.RootDirectory + Directory.Substring("/Files/".Length);
            else if (Directory.StartsWith("/Themes/"))
                // A theme folder's tile names its address (/Themes/<folder under the themes root>/): its menu names the folder.
                FileName = Application.DefaultThemesUrl + Directory.Substring("/Themes/".Length);
            // The menu element's name "Menu" and the sp-directory-popup class are what the page
            // uses to place it as a popup.
            using (AdvObjectItem FilePopup = new AdvObjectItem("Menu",ComponentType.Menu,HtmlMenuType.Popup))
                {
                FilePopup.Items = new AdvObjectItems();
                FilePopup.Class.Append("sp-directory-popup");

                AdvObjectItem OpenMenu = FilePopup.Items.Add("OpenMenu", ComponentType.Layout, HtmlDivisionType.Division);
                OpenMenu.Items = new AdvObjectItems();
                AdvObjectItem Open = OpenMenu.Items.Add("Open",ComponentType.Label,HtmlLabelType.Image);
                Open.Class.Append("fa fa-fw fa-folder-open");
                Open.Title = new AdvObjectPart(User.Title(Titles.Open));
                Open.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                Open.Action = User.CreateUrl(RunOption, BaseUrl, 
                    "/open/?Directory=" + Directory + "&FileName=" + FileName);
                AdvObjectItem OpenTitle = OpenMenu.Items.Add("OpenTitle", ComponentType.Label,HtmlLabelType.Text);
                OpenTitle.Value = new ActionResult(User.Title(Titles.Open));
                OpenTitle.Title = new AdvObjectPart(User.Title(Titles.Open));
                OpenTitle.Action = User.CreateUrl(RunOption, BaseUrl,"/open/?Directory=" + Directory + "&FileName=" + FileName);

                // The same Writer check guards the rename, copy and move entries as in ShowFiles
                // and ShowDetail.
                if (RunOption.CheckAccess( User, AccessRole.Writer))
                {
                    AdvObjectItem EditMain = FilePopup.Items.Add("Edit", ComponentType.Layout, HtmlDivisionType.Division);
                    EditMain.Items = new AdvObjectItems();
                    AdvObjectItem Edit = EditMain.Items.Add("Edit", ComponentType.Label, HtmlLabelType.Image);
                    Edit.Class.Append("fa fa-fw fa-edit");
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Rename));
                    Edit.Action = User.CreateUrl(RunOption, BaseUrl,"/rename/?Directory=" + Directory + "&FileName=" + FileName);
                    Edit.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        Edit.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        Edit.AddAttribute(ItemAttribute.Width, "0.6");
                        Edit.AddAttribute(ItemAttribute.Height, "0.3");
                        AdvObjectItem EditTitle = EditMain.Items.Add("EditTitle", ComponentType.Label, HtmlLabelType.Text);
                    EditTitle.Title = new AdvObjectPart(User.Title(Titles.Rename));
                    EditTitle.Value = new ActionResult(User.Title(Titles.Rename));
                    EditTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?Directory=" + Directory + "&FileName=" + FileName);
                    EditTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                    EditTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                    EditTitle.AddAttribute(ItemAttribute.Width, "0.6");
                    EditTitle.AddAttribute(ItemAttribute.Height, "0.3");

                    AdvObjectItem CopyMain = FilePopup.Items.Add("Copy", ComponentType.Layout,HtmlDivisionType.Division);
                    CopyMain.Items = new AdvObjectItems();
                    AdvObjectItem Copy = CopyMain.Items.Add("Copy", ComponentType.Label, HtmlLabelType.Image);
                    Copy.Class.Append("fa fa-fw fa-copy");
                    Copy.Title = new AdvObjectPart(User.Title(Titles.Copy));
                    Copy.Action = User.CreateUrl(RunOption, BaseUrl,"/copy/?Directory=" + Directory + "&FileName=" + FileName);
                        Copy.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        Copy.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        Copy.AddAttribute(ItemAttribute.Width, "0.8");
                        Copy.AddAttribute(ItemAttribute.Height, "0.8");
                    AdvObjectItem CopyTitle = CopyMain.Items.Add("CopyTitle", ComponentType.Label,HtmlLabelType.Text);
                    CopyTitle.Title = new AdvObjectPart(User.Title(Titles.Copy));
                    CopyTitle.Value = new ActionResult(User.Title(Titles.Copy));
                    CopyTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?Directory=" + Directory + "&FileName=" + FileName);
                        CopyTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        CopyTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        CopyTitle.AddAttribute(ItemAttribute.Width, "0.8");
                        CopyTitle.AddAttribute(ItemAttribute.Height, "0.8");

                    AdvObjectItem MoveMain = FilePopup.Items.Add("MoveMenu", ComponentType.Layout, HtmlDivisionType.Division);
                        MoveMain.Items = new AdvObjectItems();
                        AdvObjectItem Move = MoveMain.Items.Add("Move", ComponentType.Label, HtmlLabelType.Image);
                        Move.Class.Append("fa fa-fw fa-copy");
                        Move.Title = new AdvObjectPart(User.Title( Titles.Move));
                        Move.Action = User.CreateUrl(RunOption, BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + FileName);
                        Move.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        Move.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        Move.AddAttribute(ItemAttribute.Width, "0.8");
                        Move.AddAttribute(ItemAttribute.Height, "0.8");
                    AdvObjectItem MoveTitle = MoveMain.Items.Add("MoveTitle", ComponentType.Label, HtmlLabelType.Text);
                        MoveTitle.Title = new AdvObjectPart(User.Title(Titles.Move));
                        MoveTitle.Value = new ActionResult(User.Title( Titles.Move));
                        MoveTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/move/?Directory=" + Directory + "&FileName=" + FileName);
                        MoveTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        MoveTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                        MoveTitle.AddAttribute(ItemAttribute.Width, "0.8");
                        MoveTitle.AddAttribute(ItemAttribute.Height, "0.8");
                    }
                // Delete runs by Ajax without a dialog, so the route's script reply shows the
                // notice and redraws the list.
                if (RunOption.Access.CanDelete==true)
                    {
                    AdvObjectItem DeleteMain = FilePopup.Items.Add("Delete", ComponentType.Layout, HtmlDivisionType.Division);
                        DeleteMain.Items = new AdvObjectItems();
                        AdvObjectItem Delete = DeleteMain.Items.Add("Delete", ComponentType.Label, HtmlLabelType.Image);
                        Delete.Class.Append("fa fa-fw fa-trash-alt");
                        Delete.Title = new AdvObjectPart(User.Title( Titles.Delete));
                        Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Directory=" + Directory + "&FileName=" + FileName);
                        Delete.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        Delete.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    AdvObjectItem DeleteTitle = DeleteMain.Items.Add("DeleteTitle", ComponentType.Label, HtmlLabelType.Text);
                        DeleteTitle.Title = new AdvObjectPart(User.Title( Titles.Delete));
                        DeleteTitle.Value = new ActionResult(User.Title( Titles.Delete));
                        DeleteTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Directory=" + Directory + "&FileName=" + FileName);
                        DeleteTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        DeleteTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    }
                    
                // Download is offered to everyone who can open the menu. The route needs
                // UrlAddress, which these links do not carry.
                AdvObjectItem DownloadMain =  FilePopup.Items.Add("Download", ComponentType.Layout, HtmlDivisionType.Division);
                    DownloadMain.Items = new AdvObjectItems();
                    AdvObjectItem Download = DownloadMain.Items.Add("Download",ComponentType.Label,HtmlLabelType.Image);
                    Download.Class.Append("fa fa-fw fa-download");
                        Download.Title = new AdvObjectPart(User.Title(Titles.Download));
                        Download.Action = User.CreateUrl(RunOption, BaseUrl, "/download/?Directory=" + Directory + "&FileName=" + FileName);
                        Download.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        Download.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);
                    AdvObjectItem DownloadTitle = DownloadMain.Items.Add("DownloadTitle", ComponentType.Label,HtmlLabelType.Text);
                        DownloadTitle.Title = new AdvObjectPart(User.Title( Titles.Download));
                        DownloadTitle.Value = new ActionResult(User.Title(Titles.Download));
                        DownloadTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/download/?Directory=" + Directory + "&FileName=" + FileName);
                        DownloadTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                        DownloadTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.Ajax);

                // Properties go to the "property" route, which Draw sends to InfoFile.
                AdvObjectItem PropertyMain = FilePopup.Items.Add("Property", ComponentType.Layout, HtmlDivisionType.Division);
                    PropertyMain.Items = new AdvObjectItems();
                    AdvObjectItem Property = PropertyMain.Items.Add("Property", ComponentType.Label,HtmlLabelType.Image);
                    Property.Class.Append("fa fa-fw fa-info");
                    Property.Title = new AdvObjectPart(User.Title(Titles.Properties));
                    Property.Action = User.CreateUrl(RunOption, BaseUrl, "/Property/?Directory=" + Directory + "&FileName=" + FileName);
                    Property.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                    Property.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                    Property.AddAttribute(ItemAttribute.Width, "0.8");
                    Property.AddAttribute(ItemAttribute.Height, "0.8");
                    AdvObjectItem PropertyTitle = PropertyMain.Items.Add("PropertyTitle", ComponentType.Label,HtmlLabelType.Text);
                    PropertyTitle.Title = new AdvObjectPart(User.Title( Titles.Properties));
                    PropertyTitle.Value = new ActionResult(User.Title( Titles.Properties));
                    PropertyTitle.Action = User.CreateUrl(RunOption, BaseUrl, "/Property/?Directory=" + Directory + "&FileName=" + FileName);
                    PropertyTitle.AddAttribute(ItemAttribute.Model, Ultra_Model.Self.ToString());
                    PropertyTitle.AddAttribute(ItemAttribute.ActionType, Ultra_Type.PopupAjax);
                    PropertyTitle.AddAttribute(ItemAttribute.Width, "0.8");
                    PropertyTitle.AddAttribute(ItemAttribute.Height, "0.8");
                return ElementCompiler.Compile(User,RunOption,FilePopup,RunOption.DrawOption,BaseDetail.GetList());
                }
    }

    /// <summary>
    /// Registers the "Media" program setting page used by ShowSetting: an FTP on/off checkbox, FTP
    /// host, port, user name, password and root, and two fields for what runs on upload and on an
    /// uploaded image. Each text field gets the sp-html class and a DataType attribute of "6".
    /// Called once from Initial.
    /// </summary>
    public static void InitialMediaSetting()
        {
        ProgramSettingPage Forms = Application.SettingPages.Add(SettingType.Program, ActionCategory.Application, "Media","Media","Media");
        // The checkbox is registered without extra attributes, unlike the text fields that follow.
        Forms.Add("AppFtpActive", Titles.FTPActive, ComponentType.CheckBox);
        ProgramSettingPageItem Item = Forms.Add("AppFtpHost", Titles.FTPIP, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        // Every text item on this page gets the same class and DataType attribute as the host
        // field.
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("AppFtpPort", Titles.FTPPort, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("AppFtpUserName", Titles.FTPUserName, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("AppFtpUserPass", Titles.FTPUserPass, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("AppFtpRoot", Titles.FTPFileRoot, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("OnUpload", Titles.OnUploadFile, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        Item = Forms.Add("AppOnImage", Titles.OnUploadedImage, ComponentType.Text);
        Item.ItemClass.Append("sp-html");
        Item.AddAttribute(ItemAttribute.DataType, "6");
        }

    /// <summary>
    /// The address under which Initial registers the manager. Draw strips it from request paths,
    /// and every link is built on it. ShowDirectory writes the same prefix out as "/admin/media/",
    /// so a change here must be repeated there.
    /// </summary>
    private static string BaseUrl = "/admin/media/";
   
    }
