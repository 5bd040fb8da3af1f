/*
 * Serves the admin pages for managing plugins: uploading and installing a package, listing
 * packages and loaded plugins, attaching and detaching plugins, and reinstalling them. Initial
 * registers one handler at BaseUrl. _ManagePlugin reads the sub-action relative to that URL and
 * hands it to a page builder or an operation; unmatched values go to DetailPlugin, which takes a
 * plugin name from the path and dispatches again. Page builders assemble AdvObjectItem trees,
 * compile them with ElementCompiler and wrap them with UltraPage.ShowPage and a Back link, while
 * operations return JavaScript notices. Attach and detach edit the comma-separated AppPlugins
 * setting, and install unpacks an archive into /plugins/<name>/ before attaching it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Holds no state of its own besides BaseUrl; every handler receives the current user, the run
/// options and the request parameters.
/// </summary>
internal static class ManagePlugin
{
    /// <summary>
    /// Route prefix shared by registration, action parsing and most generated links. GetActionType
    /// always receives this value, or this value plus a plugin name, so sub-actions are read
    /// relative to it.
    /// </summary>
    private static string BaseUrl = "/admin/plugin/";
    /// <summary>
    /// Registers ManagePlugin under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers the handler with View, Edit and Delete actions and requires a logged-in user
        // and the admin theme; the returned item then gets its title, help and category.
        ActionItem itm = Application.Add("platform.ManagePlugin", "ManagePlugin", _ManagePlugin, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/plugin.png");
        itm.ActTitle = new AdvObjectPart("language.ManagePlugin");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Extentions;
    }
    private static ActionResult _ManagePlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only the files, uninstall and delete branches use this value. IsNullOrEmpty leaves it ""
        // when the parameter is absent or blank.
        string PluginName = "";
        if (!BaseDetail.IsNullOrEmpty("PluginName"))
            PluginName = BaseDetail["PluginName"].ToString();

        // An empty result selects the landing page. Any other value that matches no case goes to
        // DetailPlugin, which treats the path as a plugin name.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (ActionType)
        {
            case "detail": return DetailPlugin(User, RunOption, BaseDetail);
            case "list": return ListPlugin(User, RunOption, BaseDetail);
            case "install": return InstallPlugin(User, RunOption, BaseDetail); 
            case "reinstall": return ReInstallPlugin(User, RunOption, BaseDetail);
            case "online": return OnlinePlugin(User, RunOption, BaseDetail);
            case "installed":
                return InstalledPlugin(User, RunOption, BaseDetail);
            case "files":
                return FilesPlugin(User, RunOption, BaseDetail, PluginName);
            // Uninstall goes through DeAttachPlugin, which only removes the name from the
            // AppPlugins setting; the unpacked files under /plugins/ stay in place.
            case "uninstall": return DeAttachPlugin(User, RunOption, BaseDetail, PluginName);
            case "delete": return DeletePlugin(User, RunOption, BaseDetail, PluginName);

            // Placing default before case "" does not change matching, because a string switch
            // takes the exact case first. "" still builds the landing page, and only unlisted
            // values reach DetailPlugin.
            default: return DetailPlugin(User, RunOption, BaseDetail);
            case "":

                // Landing page with three containers: loaded plugins, downloaded list and install.
                // Each container has a header and a button group that links to a sub-page.
                using (AdvObjectItem Objects = new AdvObjectItem("Page", ComponentType.Object))
                {
                    Objects.Items = new AdvObjectItems();

                    // def plugins
                    AdvObjectItem ObjLayout = Objects.Items.Add("Installed", LayoutElementType.Container);
                    ObjLayout.Items = new AdvObjectItems();

                    AdvObjectItem Obj1 = ObjLayout.Items.Add("Title", ComponentType.Header);
                    Obj1.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    Obj1.Value = new ActionResult("Installed Plugin");

                    Obj1 = ObjLayout.Items.Add("Buttons", ComponentType.Group);
                    Obj1.Items = new AdvObjectItems();

                    AdvObjectItem Button = Obj1.Items.Add("Installed", SystemElementType.Button);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl + "/Installed/");
                    Button.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    Button.AddAttribute(ItemAttribute.Layout, "ultra");

                    // def plugins
                    AdvObjectItem ObjLayoutAdd = Objects.Items.Add("List", LayoutElementType.Container);
                    ObjLayoutAdd.Items = new AdvObjectItems();

                    Obj1 = ObjLayoutAdd.Items.Add("Title", ComponentType.Header);
                    Obj1.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    Obj1.Value = new ActionResult("List of Download Plugin");

                    Obj1 = ObjLayoutAdd.Items.Add("Buttons", ComponentType.Group);
                    Obj1.Items = new AdvObjectItems();

                    Button = Obj1.Items.Add("List", SystemElementType.Button);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl + "/List/");
                    Button.Title = new AdvObjectPart(User.Language.GetString("List"));
                    Button.AddAttribute(ItemAttribute.Layout, Ultra_Model.ultra.ToString());

                    // def new plugins
                    AdvObjectItem ObjLayoutNew = Objects.Items.Add("Install", LayoutElementType.Container);
                    ObjLayoutNew.Items = new AdvObjectItems();

                    Obj1 = ObjLayoutNew.Items.Add("Title", ComponentType.Header);
                    Obj1.Title = new AdvObjectPart(User.Language.GetString("Install"));
                    Obj1.Value = new ActionResult("Install new plugin");


                    Obj1 = ObjLayoutNew.Items.Add("Buttons", ComponentType.Group);
                    Obj1.Items = new AdvObjectItems();


                    // Online leads to OnlinePlugin, while Offline leads to InstallPlugin's upload
                    // form.
                    Button = Obj1.Items.Add("online", SystemElementType.Button);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl + "/online/");
                    Button.Title = new AdvObjectPart(User.Language.GetString("Online"));
                    Button.AddAttribute(ItemAttribute.Layout, "ultra");

                    Button = Obj1.Items.Add("Offline", SystemElementType.Button);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl + "/Install/");
                    Button.Title = new AdvObjectPart(User.Language.GetString("Offline"));
                    Button.AddAttribute(ItemAttribute.Layout, "ultra");


                    // The Back link returns to the platform admin page; ShowPage receives the
                    // compiled tree together with this row of links.
                    using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
                    {
                        ObjLinks.Items = new AdvObjectItems();
                        Button = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
                        Button.Action = User.CreateUrl(RunOption, "/admin/platform/");
                        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Button.Image = User.CreateIcon( RunOption , "/object/back.png");

                        // The result is returned from inside both using blocks, so Objects and
                        // ObjLinks are disposed only after ShowPage has built it.
                        return UltraPage.ShowPage(User, RunOption,
                            Application.DefaultAdminUrl + "Plugin/",
                            User.Title(Titles.Installed),
                            ElementCompiler.Compile(User, RunOption, Objects, RunOption.DrawOption, null, BaseDetail.GetList()),
                            "Setting",
                            BaseUrl + "/", "", ObjLinks,
                            BaseDetail
                        );
                    }
                }
        }
    }

    /// <summary>
    /// Builds a grid of the currently loaded plugins, bound to Application.Plugins. The header
    /// names match fields of that data, and each row's buttons embed [PluginName] in their URLs, so
    /// every row links to its own plugin.
    /// </summary>
    private static ActionResult InstalledPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Objects = new AdvObjectItem("Grid", ComponentType.DataList))
        {
            Objects.Items = new AdvObjectItems();
            Objects.Data = Application.Plugins.ToData(User, RunOption);


            AdvObjectItem Obj1 = Objects.Items.Add("Row", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.SERIAL));
            // "[inc(_index)]" produces the row serial, shown in a centered column 35 wide.
            Obj1.Value = new ActionResult("[inc(_index)]");
            Obj1.Class.Append("sp-center");
            Obj1.ItemWidth = 35;

            Obj1 = Objects.Items.Add("PluginName", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.PluginNAME));

            Obj1 = Objects.Items.Add("PluginTitle", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Title));

            Obj1 = Objects.Items.Add("PluginLogo", ComponentType.Image);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Logo));

            Obj1 = Objects.Items.Add("PluginVersion", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Version));

            Obj1 = Objects.Items.Add("PluginDate", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Date));
            // The raw PluginDate passes through the clean and Date expressions before it is shown.
            Obj1.Value = new ActionResult("[Date(clean([PluginDate]))]");

            Obj1 = Objects.Items.Add("PluginOwner", ComponentType.Header);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Title));



            // Each row action routes back through _ManagePlugin (reinstall, files, Uninstall,
            // Delete) and passes PluginName as a query parameter.
            Obj1 = Objects.Items.Add("reinstall", ComponentType.Button, HtmlButtonType.Reset);
            Obj1.Title = new AdvObjectPart(User.Title( Titles.ReInstall));
            Obj1.Action = User.CreateUrl(RunOption,BaseUrl + "/reinstall/?PluginName=[PluginName]");

            Obj1 = Objects.Items.Add("files", ComponentType.Button, HtmlButtonType.Reset);
            Obj1.Title = new AdvObjectPart(User.Title( Titles.Files));
            Obj1.Action = User.CreateUrl(RunOption,BaseUrl + "/files/?PluginName=[PluginName]");

            Obj1 = Objects.Items.Add("Uninstall", ComponentType.Button, HtmlButtonType.Reset);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Title));
            Obj1.Action = User.CreateUrl(RunOption,BaseUrl + "/Uninstall/?PluginName=[PluginName]");

            Obj1 = Objects.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Reset);
            Obj1.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Obj1.Action = User.CreateUrl(RunOption,BaseUrl + "/Delete/?PluginName=[PluginName]");

            using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
            {
                ObjLinks.Items = new AdvObjectItems();
                Obj1 = ObjLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Reset);
                Obj1.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
                Obj1.Title = new AdvObjectPart(User.Title(Titles.Back));
                Obj1.Image = User.CreateIcon( RunOption , "/object/back.png");

                return UltraPage.ShowPage(User, RunOption,
                    "/admin/plugin/install/", "InstallPlugin",
                    ElementCompiler.Compile(User, RunOption, Objects, RunOption.DrawOption, BaseDetail.GetList()),
                    "Install", "", "", ObjLinks, BaseDetail
                    );

            }
        }
    }

    /// <summary>
    /// Second-level dispatch relative to "/admin/plugin/install/". "revise" previews the uploaded
    /// archive's info.ini, and "save" unpacks the archive and attaches the plugin; any other value
    /// shows the upload form.
    /// </summary>
    private static ActionResult InstallPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/plugin/install/");

        switch (ActionType)
        {
            case "revise": return PluginRevise(User, RunOption, BaseDetail);
            case "save": return PluginSave(User, RunOption, BaseDetail);
            default:
                using (AdvObjectItem ObjForm = new AdvObjectItem("form", ComponentType.Form))
                {
                    ObjForm.Items = new AdvObjectItems();
                    ObjForm.Action = User.CreateUrl(RunOption,"/admin/plugin/install/");
                    ObjForm.Class.Append(PlatformClass.card);


                    // def item
                    AdvObjectItem ObjField = ObjForm.Items.Add("File", ComponentType.File);
                    ObjField.Title = new AdvObjectPart(User.Title(Titles.File));


                    AdvObjectItem ObjHorizontal = ObjForm.Items.Add("Buttons", ComponentType.Group);
                    ObjHorizontal.Items = new AdvObjectItems();

                    // def buttons
                    AdvObjectItem ObjButton = ObjHorizontal.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Code);
                    ObjButton.Title = new AdvObjectPart(User.Title(Titles.Revise));
                    ObjButton.Action = new ActionResult("/revise/");
                    ObjButton.Class.Append(PlatformClass.arrow);
                    ObjButton.Class.Append("sp-btn-revise");
                    ObjButton.AddAttribute(ItemAttribute.target, "divRevise");

                    ObjButton = ObjHorizontal.Items.Add("Save", ComponentType.Button, HtmlButtonType.Code);
                    ObjButton.Title = new AdvObjectPart(User.Title(Titles.Save));
                    ObjButton.Action = new ActionResult("/Save/");
                    ObjButton.Class.Append(PlatformClass.arrow);
                    ObjButton.Class.Append(PlatformClass.save);
                    ObjButton.AddAttribute(ItemAttribute.target, "divRevise");
                    ObjButton.AddAttribute(ItemAttribute.Type, Ultra_Type.Trans);


                    // Empty placeholder that the buttons write into; it needs no items.
                    AdvObjectItem ObjDialog = ObjForm.Items.Add("divRevise", ComponentType.Object);

                    using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
                    {
                        ObjLinks.Items = new AdvObjectItems();
                        ObjButton = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
                        ObjButton.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
                        ObjButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ObjButton.Image = User.CreateIcon( RunOption , "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption,
                            "/admin/plugin/install/", "InstallPlugin",
                            ElementCompiler.Compile(User, RunOption, ObjForm, RunOption.DrawOption, BaseDetail.GetList()),
                            "Install", "", "", ObjLinks, BaseDetail
                            );

                    }
                }

        }

    }
    /// <summary>
    /// Runs plugin initialization again for the name passed as PluginName, without changing the
    /// AppPlugins setting. An empty name stops the &amp;&amp; before InitialPlugin is called and
    /// falls to the warning. On success, the notice is followed by a script that shows BaseUrl.
    /// </summary>
    private static ActionResult ReInstallPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        string PluginName = "";

        if (BaseDetail["PluginName"] != null)
            PluginName = BaseDetail["PluginName"].ToString();

        if (!string.IsNullOrEmpty(PluginName) && ApplicationInitial.InitialPlugin(User, RunOption, PluginName))
        {
            return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Notice),
                      "Attach " + PluginName, "").Append(
                      JavaScript.ShowPage(BaseUrl, ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning),
                     "Warning in Attach " + PluginName, "");
        }
    }
    /// <summary>
    /// Lists the available plugin packages, optionally filtered by the Text parameter, and renders
    /// them as cards through SearchForm inside the page shell.
    /// </summary>
    private static ActionResult ListPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = "*.*";

        // Text is wrapped in wildcards, so "blog" gives "*blog*"; without Text every file matches
        // "*.*".
        if (BaseDetail["Text"] != null)
            FileName = "*" + BaseDetail["Text"].ToString() + "*";




        ActionResult RetResult = new ActionResult(ResultType.ok);

        using (Plugins Plugins = PluginHandler.GetList(User, RunOption, FileName))
        {

            // Marks each loaded plugin active when the fetched list holds a plugin of the same
            // name. This writes to the shared Application.Plugins entries, not to the fetched
            // list, and this method never sets the flag back to false.
            foreach (PluginInfo Info in Application.Plugins)
            {
                if (Plugins[Info.PluginName] != null)
                    Info.PluginActive = true;
            }

            // The cards are built from the fetched list's data, which is read before Plugins is
            // disposed at the end of the using block.
            RetResult.Append(SearchForm(User, RunOption, Plugins.ToData(User, RunOption), BaseDetail.GetList()));
        }

        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption,
                "/admin/plugin/list/", "listPlugin", RetResult, "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }

    /// <summary>
    /// Preview step of the install form: returns the text of info.ini from the uploaded archive. A
    /// missing FileName shows a note asking for confirmation, and a path with a ".." segment is
    /// refused before any file is touched.
    /// </summary>
    private static ActionResult PluginRevise(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption,
                ResultType.info, User.Title(Titles.Revise), User.Message(Messages.ConfirmSave), "", "", "");

        if (HasParentSegment(BaseDetail["FileName"].ToString()))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotFound), "");

        string FileName = "/" + BaseDetail["FileName"].ToString();

        // Places the name inside the user's directory unless it already starts with that
        // directory. For example, "Blog.zip" with directory "/u/" becomes "/u//Blog.zip", and
        // collapsing the double slash gives "/u/Blog.zip".
        if (BaseDetail["FileName"].ToString().IndexOf(User.Directory(RunOption)) != 0)
            FileName = (User.Directory(RunOption) + FileName).Replace("//", "/");

        // The archive is read through Application.Files. Files lists its entries, and info.ini
        // must be among them for its content to be returned.
        using (AdvZip Zip = new AdvZip(Application.Files))
        {
            using (AdvData Data = Zip.Files(User, RunOption, FileName))
            {
                if (Data["info.ini"] != null)
                {
                    return new ActionResult(Zip.OpenFile(User, FileName, "info.ini"));
                }
                else
                {
                    return new ActionResult("Error in Revise" + FileName);
                }
            }
        }


    }

    /// <summary>
    /// Install step: resolves the uploaded archive the same way PluginRevise does, derives the
    /// plugin name from the file name, unpacks the archive into /plugins/&lt;name&gt;/ and then
    /// attaches the plugin. The checks for a missing name, a ".." segment and an invalid plugin
    /// name each return before anything is written.
    /// </summary>
    private static ActionResult PluginSave(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption,
                ResultType.info, User.Title(Titles.Revise), User.Message(Messages.ConfirmSave), "", "", "");

        if (HasParentSegment(BaseDetail["FileName"].ToString()))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotFound), "");

        string FileName = "/" + BaseDetail["FileName"].ToString();

        if (BaseDetail["FileName"].ToString().IndexOf(User.Directory(RunOption)) != 0)
            FileName = (User.Directory(RunOption) + FileName).Replace("//", "/");

        // The name is the part after the last "/" up to its first ".". For example,
        // "/u/Blog.v2.zip" gives "Blog.v2.zip" and then "Blog".
        string PluginName = FileName.Substring(FileName.LastIndexOf("/")+1);

        PluginName = PluginName.Substring(0,PluginName.IndexOf('.'));

        // Guards the directory path built below, so the name cannot add path separators and cannot
        // be "." or "..".
        if (!IsPluginName(PluginName))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Plugin is empty", "");


        // Creates the target directory when it is absent, so Decompress has a place to write.
        if (!Application.Files.DirectoryExists(User, RunOption, "/plugins/" + PluginName  + "/"))
            Application.Files.CreateDirectory(User, RunOption, "/plugins/" + PluginName + "/");

        using (AdvZip Zip = new AdvZip(Application.Files))
        {

            // Only an ok result leads on to attaching; any other result is passed back with its
            // type and note.
            SqlResult Result = Zip.Decompress(User, FileName, "/plugins/" + PluginName + "/", true);

            if (Result.ResultType == ResultType.ok)
            {
                ActionResult RetResult = new ActionResult("Save Files");

                // AttachPlugin receives the name directly. The Parameters object is disposed when
                // this block ends, after AttachPlugin has returned.
                using (Parameters parameters = new Parameters())
                {
                    parameters.Add("PluginName", PluginName);
                    RetResult.Append(AttachPlugin(User, RunOption, parameters, PluginName));
                }
                // The reply is "Save Files" followed by AttachPlugin's notice. That notice may
                // report success, a warning (plugin already attached or initialization failed) or
                // an error.
                return RetResult;
            }
            else
                return new ActionResult(Result.ResultType, Result.Note);

        }

    }

    /// <summary>
    /// True when any segment between "/" or "\" trims to "..". For example, "a/../b.zip" and "a\
    /// ..\b" are caught, but "a..b.zip" is not.
    /// </summary>
    private static bool HasParentSegment(string Value)
    {
        return Value.Split('/', '\\').Any(Segment => Segment.Trim() == "..");
    }

    /// <summary>
    /// Accepts one file-name-like component: not blank, free of characters the platform forbids in
    /// file names, and not "." or "..". The explicit list adds slash, backslash, quote and colon,
    /// which also covers systems where GetInvalidFileNameChars is shorter, such as Unix-like ones.
    /// "Blog" passes, while "my:plugin" fails.
    /// </summary>
    private static bool IsPluginName(string Name)
    {
        return !string.IsNullOrWhiteSpace(Name)
            && Name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && Name.IndexOfAny(new[] { '/', '\\', '"', ':' }) < 0
            && Name.Trim() != "." && Name.Trim() != "..";
    }

    /// <summary>
    /// Shows the Messages.ThisOption error notice inside the standard page shell, with a Back link
    /// to the plugin landing page.
    /// </summary>
    private static ActionResult OnlinePlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult RetResult = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error),User.Message(Messages.ThisOption), "");


        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl+"plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon( RunOption , "/object/back.png");

            return UltraPage.ShowPage(User, RunOption,
                "/admin/plugin/Online/", "OnlinePlugin",
               RetResult,
                "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }


    /// <summary>
    /// Builds the shared filter form: a Search field and a button whose reply targets divSearch.
    /// Below them sits a ul container bound to Data that renders one card tile per row, with the
    /// row's PluginLogo as image and PluginTitle as footer.
    /// </summary>
    private static ActionResult SearchForm(AdvUser User, RunOption RunOption, AdvData Data, JsonList BaseDetail)
    {
        using (AdvObjectItem ObjForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            ObjForm.Items = new AdvObjectItems();
            ObjForm.Action = User.CreateUrl(RunOption, BaseUrl);
            ObjForm.Class.Append(PlatformClass.card);


            // def item
            AdvObjectItem ObjText = ObjForm.Items.Add("Text", ComponentType.Search);
            ObjText.Title = new AdvObjectPart(User.Title(Titles.Filter));
            ObjText.Action = new ActionResult("/search/");
            ObjText.AddAttribute(ItemAttribute.Email, 6);


            AdvObjectItem ObjSearch = ObjForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Code);
            ObjSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            ObjSearch.AddAttribute(ItemAttribute.target, "divSearch");
            ObjSearch.Class.Append(PlatformClass.arrow);
            ObjSearch.Class.Append(PlatformClass.search);
            ObjSearch.AddAttribute(ItemAttribute.Email, 6);



            AdvObjectItem DivSearch = ObjForm.Items.Add("divSearch", ComponentType.Layout);
            DivSearch.Items = new AdvObjectItems();

            AdvObjectItem Obj = DivSearch.Items.Add("Section", ComponentType.Container);
            Obj.AddAttribute(ItemAttribute.HtmlElement, HtmlSectionType.ul.ToString());
            Obj.Data = Data;
            Obj.Items = new AdvObjectItems();
            Obj.Class.Append("sp-r");

            // def section
            AdvObjectItem ObjSection1 = Obj.Items.AddByDivision("Card", ComponentType.CardTiles, "sp-c-2");
            ObjSection1.Image = new AdvObjectImage("[PluginLogo]");
            ObjSection1.Footer = new AdvObjectPart("[PluginTitle]");


            return ElementCompiler.Compile(User, RunOption, ObjForm, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Per-plugin page, reached when the sub-action matches no case in _ManagePlugin. The plugin
    /// name comes from the page path: "/admin/plugin/Blog/attach/" gives "Blog/attach/" after
    /// BaseUrl is removed, and "Blog" after cutting at the first "/".
    /// </summary>
    private static ActionResult DetailPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string PluginName = RunOption.Page.Path(RunOption).Trim();

        if (!string.IsNullOrEmpty(PluginName))
        {
            if (PluginName.StartsWith(BaseUrl))
                PluginName = PluginName.Substring(BaseUrl.Length);

            if (PluginName.Contains("/"))
                PluginName = PluginName.Substring(0,PluginName.IndexOf("/") );
        }

        ActionResult RetResult; 

        // Reads the sub-action relative to BaseUrl plus the lowercased name and a slash, for
        // example "/admin/plugin/blog/".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + PluginName.ToLower() + "/");

        switch (ActionType)
        {
            // The operation branches return their notice directly, without the page shell added
            // below.
            case "attach": return AttachPlugin(User, RunOption, BaseDetail, PluginName);
            case "detach": return DeAttachPlugin(User, RunOption, BaseDetail, PluginName);
            case "rollback": return RollBackPlugin(User, RunOption, BaseDetail, PluginName);
            case "update": return UpdatePlugin(User, RunOption, BaseDetail, PluginName);
            default:
                RetResult = new ActionResult(ResultType.ok);
                // Default view: when the named plugin is in the full "*" list, the cards show that
                // whole list, not only this plugin. Otherwise a not-found note is shown.
                using (Plugins Plugins = PluginHandler.GetList(User, RunOption, "*"))
                {
                    if (Plugins[PluginName] != null)
                    {
                        RetResult.Append(SearchForm(User, RunOption, Plugins.ToData(User, RunOption), BaseDetail.GetList()));
                    }
                    else
                        RetResult.Append(
                            UltraPage.ShowNote(User, RunOption, ResultType.info, User.Title(Titles.Installed),
                            User.Message(Messages.NotFound), "", "", ""));
                }
                // Only this branch reaches the page shell below, which is titled with the plugin
                // name.
                break;
        }

        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption,
                BaseUrl + PluginName, PluginName, RetResult,
                "", "", "", ObjLinks, BaseDetail
            );

        }

    }

    /// <summary>
    /// Appends a name to the comma-separated AppPlugins setting, saves it, then initializes the
    /// plugin. For example, "" becomes "Blog", and "Blog" becomes "Blog,Shop". An empty name is
    /// refused.
    /// </summary>
    private static ActionResult AttachPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail, string PluginName)
    {
        if (string.IsNullOrEmpty(PluginName))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Plugin is empty", "");

        string SettingValue = Application.GetSetting(PlatformSettingBase.AppPlugins);

        // If the name appears anywhere in the setting text, a warning is returned and nothing is
        // saved.
        if (SettingValue.Contains(PluginName))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Plugin did was Attach " + PluginName, "");

        if (!string.IsNullOrEmpty(SettingValue))
            SettingValue = SettingValue + "," + PluginName;
        else
            SettingValue = PluginName;

        // The setting is saved before InitialPlugin runs. A failed initialization therefore still
        // leaves the name in AppPlugins and only returns a warning.
        SqlResult Result = ApplicationSettingHandler.SaveSetting(User, RunOption, "AppPlugins", SettingValue, true);

        if (Result.ResultType == ResultType.ok)
        {
            // On success, the notice is followed by a script that shows BaseUrl.
            if (ApplicationInitial.InitialPlugin(User, RunOption, PluginName))
            {
                return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Notice),
                          "Attach " + PluginName, "").Append(
                          JavaScript.ShowPage(BaseUrl, ""));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning),
                         "Warning in Attach " + PluginName, "");
            }
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error),
                "Error in Attach " + PluginName, "");
        }
    }
    /// <summary>
    /// Removes a name from AppPlugins and saves the setting; the plugin's files are not touched. A
    /// name absent from the setting gives a NotExists error without saving.
    /// </summary>
    private static ActionResult DeAttachPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail, string PluginName)
    {
        if (string.IsNullOrEmpty(PluginName))
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Plugin is empty", "");

        string SettingValue = Application.GetSetting(PlatformSettingBase.AppPlugins);

        if (SettingValue.Contains(PluginName))
        {
            // Removes the name together with its separator. For "A,B,C", detaching the last entry
            // "C" replaces ",C" and gives "A,B", while detaching "A" replaces "A," and gives
            // "B,C".
            if (SettingValue.EndsWith(PluginName))
                SettingValue = SettingValue.Replace("," + PluginName, "");
            else
                SettingValue = SettingValue.Replace(PluginName + ",", "");
        }
        else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotExists)+":"+PluginName, "");


        SqlResult Result = ApplicationSettingHandler.SaveSetting(User, RunOption, "AppPlugins", SettingValue, true);

        if (Result.ResultType == ResultType.ok)
        {
            return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Notice),
                      "Detach " + PluginName, "").Append(
                      JavaScript.ShowPage(BaseUrl, ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error),
                "Error in Detach " + PluginName, "");
        }
    }
    /// <summary>
    /// Requires the Delete access role. Without it, the denial is logged as a warning and an
    /// access-denied error page with a permissions suggestion is returned. With access, the
    /// ThisOption notice is shown in the page shell.
    /// </summary>
    private static ActionResult DeletePlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail, string PluginName)
    {
        if (!(RunOption.CheckAccess(User, AccessRole.Delete )))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.accessDenied, Titles.Error, Messages.AccessDenied, User.Message(Messages.AccessDenied));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDenied), Suggestions.UserPermissions);

        }
        ActionResult RetResult = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ThisOption), "");


        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, 
                "/admin/plugin/delete/", "DeletePlugin",
               RetResult,
                "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }
    /// <summary>
    /// Shows the ThisOption error notice in the standard page shell with a Back link.
    /// </summary>
    private static ActionResult FilesPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail,string PluginName)
    {
        ActionResult RetResult = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ThisOption), "");


        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption,
                "/admin/plugin/files/", "FilesPlugin",
               RetResult,
                "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }
    /// <summary>
    /// Same page shell and notice as FilesPlugin, reached from DetailPlugin's rollback branch.
    /// </summary>
    private static ActionResult RollBackPlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail,string PluginName)
    {
        ActionResult RetResult = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ThisOption), "");


        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption,
                "/admin/plugin/RollBack/", "RollBackPlugin",
               RetResult,
                "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }
    /// <summary>
    /// Same page shell and notice as FilesPlugin, reached from DetailPlugin's update branch.
    /// </summary>
    private static ActionResult UpdatePlugin(AdvUser User, RunOption RunOption, Parameters BaseDetail, string PluginName)
    {
        ActionResult RetResult = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ThisOption), "");


        using (AdvObjectItem ObjLinks = new AdvObjectItem("PageLinks", ComponentType.Horizontal))
        {
            ObjLinks.Items = new AdvObjectItems();
            AdvObjectItem ObjButtonLeft = ObjLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            ObjButtonLeft.Action = new ActionResult(Application.DefaultAdminUrl + "plugin/");
            ObjButtonLeft.Title = new AdvObjectPart(User.Title(Titles.Back));
            ObjButtonLeft.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption,
                "/admin/plugin/update/", "UpdatePlugin",
               RetResult,
                "Install", "", "", ObjLinks, BaseDetail
                );

        }
    }

}
