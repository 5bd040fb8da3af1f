/*
 * Builds the admin screens for managing plugins and turns admin actions into changes to the plugin
 * list. Initial registers one hidden, high-security admin action, and every request to it enters
 * _ManagePlugin. That method reads an action segment below /admin/plugin/setting/ and dispatches
 * to a handler, or builds a tab page of links when the segment is empty. Installing from a file is
 * a two-step form: PluginRevise reads info.ini from an uploaded zip, then PluginSave unpacks the
 * zip into /plugins/<name>/ and calls AttachPlugin. Attaching and detaching edit one
 * comma-separated setting, "AppPlugins", which is shared with Application.GetSetting and
 * Application.InitialPlugin.
 */
using System;
using System.IO;


namespace SmartPlatform;

/// <summary>
/// پلاگین های سیستم
/// </summary>
internal static class PlatformPlugin
{
    /// <summary>
    /// ایجاد اطلاعات اولیه
    /// در صورت وجود نبودن
    /// </summary>
    public static void Initial()
    {
        //------------- Action
        ActionItem Action_ManagePlugin = Application.Add("Platform.ManagePlugin", "ManagePlugin", _ManagePlugin, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.High, ThemesType.AdminThemes, "/admin/plugin/", "plugin.png");
        // The Add call above registers the key "Platform.ManagePlugin" with _ManagePlugin as its
        // handler, the admin theme, the base URL /admin/plugin/ and an icon. The title is stored
        // as the language key "language.ManagePlugin" rather than as resolved text.
        Action_ManagePlugin.ActTitle = new AdvObjectPart("language.ManagePlugin");
    }

    #region ======================================== Plugin

    /// <summary>
    /// مدیریت پلاگین ها
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult _ManagePlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Name stays "" when the request has no PluginName value. In that case the files,
        // uninstall and delete branches get an empty name, and DeAttachPlugin answers with its
        // "Plugin is empty" notice.
        string Name = "";
        if (!BaseDetail.IsNullOrEmpty("PluginName"))
            Name = BaseDetail["PluginName"].ToString()!;

        // The base path /admin/plugin/setting/ is the prefix that the tab page's buttons link
        // under. The value returned for a request picks one branch of the switch below.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/plugin/setting/");
        // C# matches case labels no matter where they sit, so the default label written before
        // case "" does not catch the empty string. An empty action builds the tab page, and any
        // unlisted value falls back to DetailPlugin, as "detail" does.
        switch (ActionType)
        {
            case "detail": //مشخصات
                return DetailPlugin(User, RunOption, BaseDetail);
            case "list": //جستجوی پلاگین
                return ListPlugin(User, RunOption, BaseDetail);
            case "install": //نصب پلاگین
                return InstallPlugin(User, RunOption, BaseDetail);
            case "online": //نصب پلاگین
                return OnlinePlugin(User, RunOption, BaseDetail);
            case "installed": //پلاگین ها
                return InstalledPlugin(User, RunOption, BaseDetail);
            case "files": //فایل های پلاگین
                return FilesPlugin(User, RunOption, BaseDetail, Name);
            // "uninstall" only removes the name from the AppPlugins setting through
            // DeAttachPlugin. "delete" goes to DeletePlugin instead.
            case "uninstall": //حذف از سیستم
                return DeAttachPlugin(User, RunOption, BaseDetail, Name);
            case "delete": //حذف از فایل ها
                return DeletePlugin(User, RunOption, BaseDetail, Name);
            default: //مشخصات
                return DetailPlugin(User, RunOption, BaseDetail);
            // The tab page has three note sections, Installed, List and Install. Each one holds a
            // label and a toolbar of link icons, and all of them point at subpaths of
            // /admin/plugin/setting/.
            case "": //زبانه ها
                //مدیریت
                using (AdvObjectItem Page = new("Page", ComponentType.Division))
                {
                    // Items must be assigned before Items.Add can be called on it. The same
                    // pattern is repeated for every container below.
                    Page.Items = new();
                    //پلاگین های نصب شده
                    AdvObjectItem Element_Installed, Element_Title, Element_Toolbar, Element_Button;
                    //افزودن
                    Element_Installed = Page.Items.Add("Installed", LayoutElementType.NoteLayout);
                    // Element_Installed, Element_Title, Element_Toolbar and Element_Button are
                    // reused for each section. Once a child has been added, reassigning the
                    // variable does not detach it from Page.
                    Element_Installed.Items = new();
                    Element_Title = Element_Installed.Items.Add("Title", ComponentType.Label);
                    Element_Title.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    // The label's value is fixed English text wrapped in an ActionResult. Only its
                    // title goes through the user's language strings.
                    Element_Title.Value = new ActionResult("Installed Plugin");
                    Element_Toolbar = Element_Installed.Items.Add("Buttons", ComponentType.Buttons);
                    Element_Toolbar.Items = new();
                    Element_Button = Element_Toolbar.Items.Add("Installed", SystemElementType.LinkIcon);
                    // CreateUrl builds the link from RunOption, so it points to the same setting
                    // base that GetActionType parses above.
                    Element_Button.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/Installed/");
                    Element_Button.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    Element_Button.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                    //لیست پلاگین ها
                    //افزودن
                    Element_Installed = Page.Items.Add("List", LayoutElementType.NoteLayout);
                    Element_Installed.Items = new();
                    Element_Title = Element_Installed.Items.Add("Title", ComponentType.Label);
                    Element_Title.Title = new AdvObjectPart(User.Language.GetString("Installed"));
                    Element_Title.Value = new ActionResult("List of Download Plugin");
                    Element_Toolbar = Element_Installed.Items.Add("Buttons", ComponentType.Buttons);
                    Element_Toolbar.Items = new();
                    Element_Button = Element_Toolbar.Items.Add("List", SystemElementType.LinkIcon);
                    Element_Button.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/List/");
                    Element_Button.Title = new AdvObjectPart(User.Language.GetString("List"));
                    // Ultra_Model.Ultra.ToString() is used here, while the other buttons pass the
                    // literal "ultra".
                    Element_Button.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());

                    //نصب از مخزن
                    //افزودن
                    Element_Installed = Page.Items.Add("Install", LayoutElementType.NoteLayout);
                    Element_Installed.Items = new();
                    Element_Title = Element_Installed.Items.Add("Title", ComponentType.Label);
                    Element_Title.Title = new AdvObjectPart(User.Language.GetString("Install"));
                    Element_Title.Value = new ActionResult("Install new plugin");
                    Element_Toolbar = Element_Installed.Items.Add("Buttons", ComponentType.Buttons);
                    Element_Toolbar.Items = new();
                    Element_Button = Element_Toolbar.Items.Add("online", SystemElementType.LinkIcon);
                    Element_Button.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/online/");
                    Element_Button.Title = new AdvObjectPart(User.Language.GetString("Online"));
                    Element_Button.AddAttribute(ItemAttribute.Ultra_Model, "ultra");
                    //نصب از فایل
                    Element_Button = Element_Toolbar.Items.Add("Offline", SystemElementType.LinkIcon);
                    Element_Button.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/Install/");
                    Element_Button.Title = new AdvObjectPart(User.Language.GetString("Offline"));
                    Element_Button.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                    // PageLinks is a separate toolbar, passed to ShowPage apart from the compiled
                    // body. The using block disposes it after ShowPage has returned its result.
                    using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new();
                        //برگشت
                        AdvObjectItem ElementButton_Action = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // On this top-level page, Back leads to /admin/platform/ rather than to
                        // the plugin root used by the sub-pages.
                        ElementButton_Action.Action = User.CreateUrl(RunOption, "/admin/platform/");
                        ElementButton_Action.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ElementButton_Action.Image = new AdvObjectImage("Back.png");

                        // ElementCompiler.Compile turns the Page tree into the body. This call
                        // passes null in the slot before BaseDetail, while the other Compile calls
                        // in this class pass BaseDetail straight after DrawOption.
                        return UltraPage.ShowPage(User, RunOption
                                                , Application.DefaultAdminUrl + "Plugin/"
                                                , User.Title(Titles.Plugin)
                                                , ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail)
                                                , "Setting"
                                                , "/admin/plugin/setting/"
                                                , ""
                                                , PageLinks
                                                , BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// پلاگین های نصب شده
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult InstalledPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using AdvObjectItem Element_Grid = new("Grid", ComponentType.Grid);
        // The grid's Data comes from the plugins the application has loaded, not from the list on
        // disk that ListPlugin and DetailPlugin read.
        Element_Grid.Items = new();
        Element_Grid.Data = Application.Plugins.ToData(User, RunOption);

        AdvObjectItem Element;
        //شماره
        Element = Element_Grid.Items.Add("Row", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Row));
        // "[inc(_Index)]" is an expression, not literal text, so each row shows a running row
        // number. Its column is fixed at 35 wide.
        Element.Value = new ActionResult("[inc(_Index)]");
        Element.ItemWidth = 35;
        //نام
        Element = Element_Grid.Items.Add("PluginName", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Name));
        //عنوان
        Element = Element_Grid.Items.Add("PluginTitle", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Title));
        //لوگو
        Element = Element_Grid.Items.Add("PluginLogo", ComponentType.Image);
        Element.Title = new AdvObjectPart(User.Title(Titles.Logo));
        //ورژن
        Element = Element_Grid.Items.Add("PluginVersion", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Version));
        //تاریخ
        Element = Element_Grid.Items.Add("PluginDate", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Date));
        // The PluginDate column overrides its raw value with an expression that cleans the field
        // and formats it as a date.
        Element.Value = new ActionResult("[Date(clean([PluginDate]))]");
        //نوسنده
        Element = Element_Grid.Items.Add("PluginOwner", ComponentType.Label);
        Element.Title = new AdvObjectPart(User.Title(Titles.Title));

        //فایل ها
        Element = Element_Grid.Items.Add("files", ComponentType.Button, HtmlButtonType.Ultra);
        Element.Title = new AdvObjectPart(User.Title(Titles.Files));
        // [PluginName] is filled from each row, so the link carries that plugin's name.
        // _ManagePlugin reads it back as its Name and passes it to FilesPlugin.
        Element.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/files/?PluginName=[PluginName]");
        //حذف از سیستم
        Element = Element_Grid.Items.Add("Uninstall", ComponentType.Button, HtmlButtonType.Ultra);
        Element.Title = new AdvObjectPart(User.Title(Titles.Title));
        // This link reaches the "uninstall" case of _ManagePlugin, which removes the name from
        // AppPlugins but leaves the plugin's files in place.
        Element.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/Uninstall/?PluginName=[PluginName]");

        //حذف از فایل ها
        Element = Element_Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
        Element.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Element.Action = User.CreateUrl(RunOption, "/admin/plugin/setting/Delete/?PluginName=[PluginName]");

        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
            // The Back action is built by plain concatenation with DefaultAdminUrl, not by
            // CreateUrl like the grid buttons.
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            // The page is shown under "/admin/plugin/install/" with the key "InstallPlugin", even
            // though it lists installed plugins.
            return UltraPage.ShowPage(User, RunOption
                                    , "/admin/plugin/install/"
                                    , "InstallPlugin"
                                    , ElementCompiler.Compile(User, RunOption, Element_Grid, RunOption.DrawOption, BaseDetail)
                                    , "Install"
                                    , ""
                                    , ""
                                    , PageLinks
                                    , BaseDetail);
        }
    }

    /// <summary>
    /// نصب پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult InstallPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A second level of dispatch, relative to /admin/plugin/install/. "revise" and "save" come
        // from the form's two buttons, and any other value draws the upload form itself.
        string AType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/plugin/install/");
        switch (AType)
        {
            case "revise": //بررسی فایل
                return PluginRevise(User, RunOption, BaseDetail);
            case "save": //ذخیره کردن
                return PluginSave(User, RunOption, BaseDetail);
            default: //فرم ورود
                using (AdvObjectItem Element_Form = new("form", ComponentType.Form))
                {
                    Element_Form.Items = new();
                    // The form posts back to /admin/plugin/install/, so the "/revise/" and
                    // "/Save/" actions of its buttons bring the request back into this method's
                    // switch.
                    Element_Form.Action = User.CreateUrl(RunOption, "/admin/plugin/install/");
                    AdvObjectItem Element;
                    //فایل
                    Element = Element_Form.Items.Add("File", ComponentType.File);
                    Element.Title = new AdvObjectPart(User.Title(Titles.File));
                    AdvObjectItem Element_Toolbar = Element_Form.Items.Add("Buttons", ComponentType.Buttons);
                    Element_Toolbar.Items = new();
                    //بررسی
                    AdvObjectItem ElementButton_Revise = Element_Toolbar.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Form);
                    ElementButton_Revise.Title = new AdvObjectPart(User.Title(Titles.Revise));
                    // Revise calls PluginRevise, which returns the info.ini text of the uploaded
                    // archive. That result is written into divRevise, so the user can check the
                    // manifest before saving.
                    ElementButton_Revise.Action = new("/revise/");
                    ElementButton_Revise.AddAttribute(ItemAttribute.Ultra_Target, "divRevise");
                    ElementButton_Revise.Class.Append("sp-btn-revise");
                    //ذخیره
                    AdvObjectItem ElementButton_Save = Element_Toolbar.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    ElementButton_Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                    ElementButton_Save.Action = new("/Save/");
                    ElementButton_Save.Class.Append("sp-btn-save");
                    ElementButton_Save.AddAttribute(ItemAttribute.Ultra_Target, "divRevise");
                    // Ultra_Type.Run on Save runs the returned result, the notices and page switch
                    // that AttachPlugin produces, inside the divRevise target.
                    ElementButton_Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    //Target
                    AdvObjectItem Element_Target = Element_Form.Items.Add("divRevise", ComponentType.Division);

                    using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new();
                        //برگشت
                        AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
                        ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ElementButton_Back.Image = new AdvObjectImage("Back.png");


                        return UltraPage.ShowPage(User, RunOption
                                            , "/admin/plugin/install/"
                                            , "InstallPlugin"
                                            , ElementCompiler.Compile(User, RunOption, Element_Form, RunOption.DrawOption, BaseDetail)
                                            , "Install"
                                            , ""
                                            , ""
                                            , PageLinks
                                            , BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// لیست پلاگین های موجود در مخزن
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult ListPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The search text becomes a wildcard pattern for PluginControl.GetList. With no Text it is
        // "*.*", and with Text "blog" it becomes "*blog*".
        string Text = "*.*";
        if (BaseDetail["Text"] != null)
            Text = "*" + BaseDetail["Text"]!.ToString() + "*";

        ActionResult Result = new(ResultType.Success);
        // GetList returns a disposable Plugins collection. The using block ends after SearchForm
        // has taken its data.
        using (Plugins Plugins = PluginControl.GetList(User, RunOption, Text))
        {
            // Each loaded plugin whose name is also found in the fetched list has PluginActive
            // set. The flag is set on the Application.Plugins entries, not on the fetched list
            // that is then shown.
            foreach (PluginInfo Item in Application.Plugins)
            {
                if (Plugins[Item.PluginName] != null)
                    Item.PluginActive = true;
            }
            // The cards are bound to the fetched list's data. Their result is appended to a
            // Success result that becomes the page body.
            Result.Append(SearchForm(User, RunOption, Plugins.ToData(User, RunOption), BaseDetail));
        }

        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            // Result holds the search form and cards already compiled, so it is passed to ShowPage
            // directly, with no Compile step.
            return UltraPage.ShowPage(User, RunOption
                                        , "/admin/plugin/list/"
                                        , "listPlugin"
                                        , Result
                                        , "Install"                                        
                                        , ""
                                        , ""
                                        , PageLinks
                                        , BaseDetail);
        }
    }

    /// <summary>
    /// مشاهده فایل منیفست
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult PluginRevise(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // FileName is required. Without it the method returns an error note that uses the "not
        // enough parameters" message.
        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

        // Any ".." segment is rejected before a path is built from FileName, so the later
        // prefixing cannot climb out of the user's directory through a parent segment.
        if (HasParentSegment(BaseDetail["FileName"]!.ToString()))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

        string FullName = "/" + BaseDetail["FileName"]!.ToString();
        if (BaseDetail["FileName"]!.ToString().IndexOf(User.Directory(RunOption)) != 0)
            FullName = (User.Directory(RunOption) + FullName).Replace("/", @"\");
        using AdvZip Zip = new(Application.Files);
        using AdvData Data = Zip.Files(User, RunOption, FullName);
        // Zip.Files lists the entries of the archive. The manifest is returned only when an entry
        // named exactly "info.ini" exists.
        if (Data["info.ini"] != null)
            return new ActionResult(Zip.OpenFile(User, RunOption, FullName, "info.ini"));

        // When there is no info.ini, the text result includes the resolved FullName.
        return new ActionResult("Error in Revise" + FullName);
    }

    /// <summary>
    /// نصب پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult PluginSave(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // These guards repeat PluginRevise's checks exactly. Save can be pressed without Revise,
        // so this method cannot rely on Revise having run.
        if (BaseDetail["FileName"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

        if (HasParentSegment(BaseDetail["FileName"]!.ToString()))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

        // FullName is built as in PluginRevise, so Save opens the same archive that Revise
        // inspected.
        string FullName = "/" + BaseDetail["FileName"]!.ToString();
        if (BaseDetail["FileName"]!.ToString().IndexOf(User.Directory(RunOption)) != 0)
            FullName = (User.Directory(RunOption) + FullName).Replace("/", @"\");
        string PluName = FullName.Substring(FullName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        // Everything from the first "." onward is cut off, so "Blog.zip" and "Blog.v2.zip" both
        // give "Blog". A file name with no dot makes IndexOf return -1, and Substring then throws.
        PluName = PluName.Substring(0, PluName.IndexOf('.'));

        // The target folder /plugins/<name>/ is created only when it is missing, so installing
        // over an existing plugin reuses its folder.
        if (!Application.Files.DirectoryExists(User, RunOption, "/plugins/" + PluName + "/"))
            Application.Files.CreateDirectory(User, RunOption, "/plugins/" + PluName + "/");


        using AdvZip Zip = new(Application.Files);

        // The archive is unpacked into the plugin's folder, with true passed as the last argument
        // of Decompress.
        var Result = Zip.Decompress(User, RunOption, FullName, "/plugins/" + PluName + "/", true);
        // Attaching happens only after the unpack succeeds. A failed unpack returns its own result
        // type and message, and AppPlugins is left unchanged.
        if (Result.ResultType == ResultType.Success)
        {
            ActionResult ActResult = new("Save Files");
            using DetailList Detail = new();
            // A fresh DetailList with PluginName is passed as the detail instead of the form's
            // BaseDetail.
            Detail.Add("PluginName", PluName);
            // AttachPlugin's notices are appended after the "Save Files" text, so a plugin that
            // was already attached still reports the files as saved, followed by its warning.
            ActResult.Append(AttachPlugin(User, RunOption, Detail, PluName));
            return ActResult;
        }
        return new ActionResult(Result.ResultType, Result.ResultMessage);
    }

    /// <summary>
    /// بررسی وجود بخش والد در مسیر فایل
    /// </summary>
    /// <param name="FileName">FileName</param>
    /// <returns>bool</returns>
    private static bool HasParentSegment(string FileName)
    {
        // The path is split on both "/" and "\" and each part is trimmed. "a/../b" and "a\ .. \b"
        // return true, while "a..b" returns false because ".." must be a whole segment.
        return Array.Exists(FileName.Split('/', '\\'), Part => Part.Trim() == "..");
    }

    /// <summary>
    /// جستجو و نصب از اینترنت
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult OnlinePlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The page body is an error notice carrying the ComingSoon message. It is wrapped in a
        // page that has only a Back link.
        ActionResult Result = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ComingSoon), "");
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption
                                        , "/admin/plugin/Online/"
                                        , "OnlinePlugin"
                                        , Result
                                        , "Install"
                                        , ""
                                        , ""
                                        , PageLinks
                                        , BaseDetail);
        }
    }

    /// <summary>
    /// نمایش فرم جستجو
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="Data">Data</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult SearchForm(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
    {
        using AdvObjectItem Element_Form = new("Form", ComponentType.Form);
        // The form posts to /admin/plugin/. Its "Text" field is the value that ListPlugin turns
        // into the search pattern.
        Element_Form.Items = new();
        Element_Form.Action = User.CreateUrl(RunOption, "/admin/plugin/");
        AdvObjectItem Element;
        //اسم
        Element = Element_Form.Items.Add("Text", ComponentType.SearchBox);
        Element.Title = new AdvObjectPart(User.Title(Titles.Text));
        // The search box has its own "/search/" action. Both it and the Search button take half of
        // a 12-column row, since ColCount is 6 each.
        Element.Action = new("/search/");
        Element.AddAttribute(ItemAttribute.ColCount, 6);
        AdvObjectItem Element_Toolbar = Element_Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
        Element_Toolbar.Title = new AdvObjectPart(User.Title(Titles.Search));
        // Search results are drawn into divSearch, the frame that holds the cards. The form is
        // re-rendered there with the new list.
        Element_Toolbar.AddAttribute(ItemAttribute.Ultra_Target, "divSearch");
        Element_Toolbar.Class.Append("sp-btn-search");
        Element_Toolbar.AddAttribute(ItemAttribute.ColCount, 6);
        //Target
        AdvObjectItem Element_Target = Element_Form.Items.Add("divSearch", ComponentType.Frame);
        Element_Target.Items = new();


        // The section carries the data and uses the NoContainer layout. The card below takes its
        // image and footer from the data's fields.
        AdvObjectItem Element_Section = Element_Target.Items.Add("Section", ComponentType.Section);
        Element_Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoContainer.ToString());
        Element_Section.Data = Data;
        Element_Section.Items = new();
        Element_Section.Class.Append("sp-r");
        AdvObjectItem Element_Card = Element_Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        // "[PluginLogo]" and "[PluginTitle]" are placeholders that are filled from the fields of
        // the section's Data.
        Element_Card.Image = new AdvObjectImage("[PluginLogo]");
        Element_Card.Footer = new AdvObjectPart("[PluginTitle]");

        // The whole form is compiled here, so callers append an already rendered result.
        return ElementCompiler.Compile(User, RunOption, Element_Form, RunOption.DrawOption, BaseDetail);
    }

    #region ======================================== Attach and Detach Plugin

    /// <summary>
    /// اطلاعات یک پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <returns>ActionResult</returns>
    private static ActionResult DetailPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        //اکشن
        string PluginName = RunOption.Page.Path(RunOption).Trim();
        // The plugin name is taken from the page path. "/admin/plugin/Blog/attach/" becomes
        // "Blog/attach/" after the prefix is removed, and then "Blog" after cutting at the first
        // "/".
        if (!string.IsNullOrEmpty(PluginName))
        {
            if (PluginName.StartsWith("/admin/plugin/"))
                PluginName = PluginName.Substring("/admin/plugin/".Length);
            // The cut at the first "/" also runs when the prefix was absent. A path that starts
            // with "/" then yields an empty name.
            if (PluginName.Contains("/"))
                PluginName = PluginName.Substring(0, PluginName.IndexOf("/"));
        }

        // The action base uses the lowercased name, so "/admin/plugin/blog/attach/" selects
        // "attach". The original case of PluginName is still what the handlers below receive.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/plugin/" + PluginName.ToLower() + "/");
        switch (ActionType)
        {
            // attach and detach run directly from this per-plugin URL, with no form step. They
            // edit the AppPlugins setting in the same way as the save and uninstall paths.
            case "attach": //نصب روی سیستم
                return AttachPlugin(User, RunOption, BaseDetail, PluginName);
            case "detach": //حذف از روی سیستم
                return DeAttachPlugin(User, RunOption, BaseDetail, PluginName);
            case "rollback": //روتن به عقب
                return RollBackPlugin(User, RunOption, BaseDetail, PluginName);
            case "update": //به روز رسانی
                return UpdatePlugin(User, RunOption, BaseDetail, PluginName);
            default: //مشخصات
                ActionResult Result = new(ResultType.Success);
                // The "*" pattern fetches every plugin, and the indexer is then used to check that
                // the named one exists.
                using (Plugins Plugins = PluginControl.GetList(User, RunOption, "*"))
                {
                    // When the name exists, the cards show the data of the whole fetched list, not
                    // just that one plugin. A missing name gives a "not found" error note instead.
                    if (Plugins[PluginName] != null)
                        Result.Append(SearchForm(User, RunOption, Plugins.ToData(User, RunOption), BaseDetail));
                    else
                        Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Plugin), User.Message(Messages.ErrorNotFindData), "", "", ""));
                }
                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new();
                    //برگشت
                    AdvObjectItem ElementButton_Back = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                    ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
                    ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ElementButton_Back.Image = new AdvObjectImage("Back.png");

                    // The page path and key are built from the plugin name, so each plugin gets
                    // its own page identity.
                    return UltraPage.ShowPage(User, RunOption
                            , "/admin/plugin/" + PluginName
                            , PluginName
                            , Result
                            , ""
                            , ""
                            , ""
                            , PageLinks
                            , BaseDetail);
                }
        }
    }

    /// <summary>
    /// نصب پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult AttachPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // Results are JavaScript notices, not pages, because AttachPlugin is also called from
        // PluginSave inside the divRevise target.
        if (string.IsNullOrEmpty(PluginName)) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Plugin is empty", "");
        //افزدون به ستینگ سیستم
        string AppPlugins = Application.GetSetting("AppPlugins");
        // Contains is a substring test on the whole comma-separated string. With "BlogPro" listed,
        // "Blog" also counts as already attached and only a warning is returned.
        if (AppPlugins.Contains(PluginName)) return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Plugin did was Attach " + PluginName, "");
        // The name is appended with a comma, or becomes the whole value when the setting is empty.
        // For example "Shop" plus "Blog" gives "Shop,Blog".
        if (!string.IsNullOrEmpty(AppPlugins)) AppPlugins += "," + PluginName;
        else AppPlugins = PluginName;
        // The setting is saved before the plugin is initialised. If InitialPlugin then fails, the
        // name stays in AppPlugins and the user sees a warning.
        SqlResult Result = SettingControl.SaveSetting(User, RunOption, "AppPlugins", AppPlugins, true);
        if (Result.ResultType == ResultType.Success)
        {
            // On success the notice is followed by a script that switches the view to
            // /admin/plugin/.
            if (Application.InitialPlugin(User, RunOption, PluginName))
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), "Attach " + PluginName, "").Append(JavaScript.ShowPage("/admin/plugin/", ""));
            else
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Warning in Attach " + PluginName, "");
        }
        else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in Attach " + PluginName, "");
    }

    /// <summary>
    /// حذف پلاگین از سیستم
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult DeAttachPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // An empty name stops the method before the setting is read or written.
        if (string.IsNullOrEmpty(PluginName)) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Plugin is empty", "");
        string AppPlugins = Application.GetSetting("AppPlugins");
        // The presence test uses the lowercased name, while the removal below uses the name as
        // given.
        if (AppPlugins.Contains(PluginName.ToLower()))
        {
            // The list is edited as text. With "Blog,Shop,Mail", removing "Mail" uses the EndsWith
            // branch and gives "Blog,Shop". Removing "Shop" uses the last branch and gives
            // "Blog,Mail". A lone "Blog" becomes "".
            if (AppPlugins == PluginName)
                AppPlugins = "";
            else if (AppPlugins.EndsWith(PluginName))
                AppPlugins = AppPlugins.Replace("," + PluginName, "");
            else
                AppPlugins = AppPlugins.Replace(PluginName + ",", "");
        }
        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindItem) + ":" + PluginName, "");
        // The edited string is saved whole under "AppPlugins".
        SqlResult Result = SettingControl.SaveSetting(User, RunOption, "AppPlugins", AppPlugins, true);
        if (Result.ResultType == ResultType.Success)
        {
            // Success adds a page switch to /admin/plugin/, as in AttachPlugin.
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "Detach " + PluginName, "").Append(JavaScript.ShowPage("/admin/plugin/", ""));
        }
        else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in Detach " + PluginName, "");
    }

    /// <summary>
    /// حذف پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult DeletePlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // The body is the ComingSoon error notice inside a page with a Back link. PluginName is
        // not read here.
        ActionResult Result = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ComingSoon), "");
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption
                                        , "/admin/plugin/delete/"
                                        , "DeletePlugin"
                                        , Result
                                        , "Install"
                                        , ""
                                        , ""
                                        , PageLinks
                                        , BaseDetail);
        }
    }

    /// <summary>
    /// فایل های پلاگین
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult FilesPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // As in DeletePlugin, the body is the ComingSoon notice shown under
        // "/admin/plugin/files/".
        ActionResult Result = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ComingSoon), "");
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption
                                    , "/admin/plugin/files/"
                                    , "FilesPlugin"
                                    , Result
                                    , "Install"
                                    , ""
                                    , ""
                                    , PageLinks
                                    , BaseDetail);
        }
    }

    /// <summary>
    /// بر گرداندن به حالت قدیمی
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult RollBackPlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // RollBackPlugin returns the same ComingSoon notice page, under "/admin/plugin/RollBack/".
        ActionResult Result = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ComingSoon), "");
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption
                                        , "/admin/plugin/RollBack/"
                                        , "RollBackPlugin"
                                        , Result
                                        , "Install"
                                        , ""
                                        , ""
                                        , PageLinks
                                        , BaseDetail);
        }
    }

    /// <summary>
    /// به روز رسانی
    /// </summary>
    /// <param name="User">User</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="BaseDetail">BaseDetail</param>
    /// <param name="PluginName">PluginName</param>
    /// <returns></returns>
    private static ActionResult UpdatePlugin(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PluginName)
    {
        // UpdatePlugin returns the same ComingSoon notice page, under "/admin/plugin/update/".
        ActionResult Result = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ComingSoon), "");
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new();
            //برگشت
            AdvObjectItem ElementButton_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            ElementButton_Back.Action = new(Application.DefaultAdminUrl + "plugin/");
            ElementButton_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            ElementButton_Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption
                                        , "/admin/plugin/update/"
                                        , "UpdatePlugin"
                                        , Result
                                        , "Install"
                                        , ""
                                        , ""
                                        , PageLinks
                                        , BaseDetail);
        }
    }
    #endregion
    #endregion
}
