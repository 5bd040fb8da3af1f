/*
 * Serves the studio admin area. Initial registers ManageStudio with the application under BaseUrl,
 * and each request then reaches ManageStudio, which reads the sub-action and either hands the
 * request to a studio screen class or builds the studio home page. The home page is a tree of
 * AdvObjectItem groups, each holding a title and a button list; ElementCompiler compiles it and
 * UltraPage.ShowPage wraps it together with a separate link bar. BaseUrl is the only shared state,
 * and registration, dispatch and most button links all read it. ShowFontAwesome serves a cached
 * HTML file through ShortCodes.Compile, and GetUrl returns a fixed route.
 */
using Smart;
using System;

/// <summary>
/// Entry point for the studio admin area. ManageStudio sends sub-requests under BaseUrl to the
/// matching studio screen. When no sub-action matches, it draws the grouped shortcut home page.
/// </summary>
public static class Studio
{
    /// <summary>
    /// Registers the studio handler with the application. BaseUrl is declared further down, but a
    /// static field initializer runs before any static member of the class is used, so it already
    /// holds "/admin/studio/" when this call reads it.
    /// </summary>
    public static void Initial()
    {
        // Passes ManageStudio as a method group, so it is the handler for the
        // "studio.ManageStudio" entry. It carries four ActionType flags, Normal security and the
        // admin theme, with BaseUrl as its route and Studio.png as its icon.
        Application.Add("studio.ManageStudio", "ManageStudio", ManageStudio, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Studio.png");
    }
    /// <summary>
    /// This prefix goes to GetActionType for dispatch and to every three-argument CreateUrl call,
    /// so changing it moves both at once. Links built from absolute paths such as
    /// "/admin/object/..." and "/admin/application/" do not follow it.
    /// </summary>
    private static string BaseUrl = "/admin/studio/";

    /// <summary>
    /// The screen is chosen from the action type read relative to BaseUrl. The case labels are
    /// exact, case-sensitive string matches, and any other value, empty included, draws the home
    /// page.
    /// </summary>
    private static ActionResult ManageStudio(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The sub-action is read from the request's parameter list together with BaseUrl.
        // GetActionType runs once per request, and its string alone decides between the nine
        // labelled screens and the home page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // "fa" serves a static icon reference page rather than a studio screen.
            case "fa":
                // ShowFontAwesome ignores the studio screen classes entirely and returns the
                // compiled contents of a file.
                return ShowFontAwesome(User, RunOption, BaseDetail);
            // Each delegated case passes User, RunOption and BaseDetail through unchanged and
            // returns the callee's ActionResult as it is. None of the home page below is built for
            // these requests.
            case "search":
                return StudioSearch.Draw(User, RunOption, BaseDetail);
            // "object" goes through ShowObject, which picks among the same three screens that
            // "classic", "lowcode" and "nocode" reach directly.
            case "object":
                return ShowObject(User, RunOption, BaseDetail);
            case "classic":
                return StudioClassicObject.Draw(User, RunOption, BaseDetail);
            case "lowcode":
                return StudioLowCode.Draw(User, RunOption, BaseDetail);
            case "nocode":
                return StudioNoCode.Draw(User, RunOption, BaseDetail);
            // "tools" is the label that the Tools button in the Settings group points at through
            // its "/Tools/" path.
            case "tools":
                return StudioTools.Draw(User, RunOption, BaseDetail);
            // Builds the home page: eight groups added to Page in this order, Database, Develop,
            // Design, Control, Publish, Settings, control and Report, holding 2, 5, 4, 4, 6, 7, 8
            // and 7 buttons, 43 in all.
            default:
                // Page and everything added under it live only until this using block ends.
                // ElementCompiler.Compile and ShowPage both run inside it, so the return must stay
                // here or the page would be disposed before it is rendered.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.ItemHtmlElement, HtmlDivisionType.List))
                {
                    // The same pattern repeats all the way down. Each container gets a fresh
                    // AdvObjectItems assigned to Items right before its first Add call, and every
                    // Add is made on that collection.
                    Page.Items = new AdvObjectItems();

                    // Every group has the same shape: a transparent layout holding a "Title" item
                    // and a "Buttons" ListButton list. The title text comes from User.Title or the
                    // language strings, and Value holds a fixed English subtitle.
                    AdvObjectItem Database = Page.Items.Add("Database", LayoutElementType.Transparent);
                    // Database is the first group. Its two buttons open the database screen and
                    // the data model screen under BaseUrl.
                    Database.Items = new AdvObjectItems();
                    AdvObjectItem DatabaseTitle = Database.Items.Add("Title", ComponentType.Text);
                    // The group title goes into Title, and the subtitle goes into Value wrapped in
                    // an ActionResult. The other groups follow the same split.
                    DatabaseTitle.Title = new AdvObjectPart(User.Title(Titles.DataBase));
                    DatabaseTitle.Value = new ActionResult("Control Database");

                    // The button list is the group's second child and comes after "Title". Buttons
                    // are then added to its own Items, not to the group's.
                    AdvObjectItem DatabaseButtons = Database.Items.Add("Buttons", ComponentType.ListButton);
                    DatabaseButtons.Items = new AdvObjectItems();
                    // Each button sets Action, Title and Image. Action is built with
                    // User.CreateUrl and carries "Back=Studio" in the query, and icons are
                    // resolved under "/object/".
                    AdvObjectItem DatabaseItem = DatabaseButtons.Items.Add("Database", SystemElementType.Button);
                    // With three arguments, CreateUrl gets BaseUrl and a relative path, here
                    // "/database/?Back=Studio", so the link moves whenever BaseUrl changes.
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/database/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DataBase"));
                    // CreateIcon resolves the image for this RunOption from the "/object/" folder;
                    // the file name differs per button.
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Database.png");
                    // DatabaseItem serves as the cursor for every button in every group. Each
                    // assignment takes the item just returned by Add, so later lines never touch
                    // an earlier button.
                    DatabaseItem = DatabaseButtons.Items.Add("DataModel", SystemElementType.Button);
                    // The second Database button reuses the cursor variable. From here on, every
                    // button assignment in the method overwrites DatabaseItem.
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/dataModel/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Model.png");



                    // Develop holds five buttons: design, Develop, Debug, ShortCode and WizardApi.
                    AdvObjectItem Develop = Page.Items.Add("Develop", LayoutElementType.Transparent);
                    Develop.Items = new AdvObjectItems();
                    AdvObjectItem DevelopTitle = Develop.Items.Add("Title", ComponentType.Text);
                    DevelopTitle.Title = new AdvObjectPart(User.Title(Titles.Develop));
                    DevelopTitle.Value = new ActionResult("Development Tools");

                    AdvObjectItem DevelopButtons = Develop.Items.Add("Buttons", ComponentType.ListButton);
                    DevelopButtons.Items = new AdvObjectItems();
                    // The first Develop button is keyed "design" and has the Titles.Design title,
                    // the same title that the Design group header uses below.
                    DatabaseItem = DevelopButtons.Items.Add("design", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/design/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Design));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/design.png");
                    // Only the buttons in this group, plus LowCode and NoCode under Design, get
                    // the danger type attribute. All other buttons keep the default look.
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);


                    // Develop and Debug link to "/Develop/" and "/Debug/" under BaseUrl, and each
                    // also gets the danger type.
                    DatabaseItem = DevelopButtons.Items.Add("Develop", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Develop/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Development));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Develop.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);

                    DatabaseItem = DevelopButtons.Items.Add("Debug", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Debug/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Debug));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Debug.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);

                    // ShortCode builds its link with the two-argument CreateUrl and joins BaseUrl
                    // into the path string itself.
                    DatabaseItem = DevelopButtons.Items.Add("ShortCode", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl + "/Develop/ShortCode/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.ShortCode));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/ShortCode.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);

                    // WizardApi links into "/Design/Api/" under BaseUrl, and its title comes from
                    // the language strings rather than from Titles.
                    DatabaseItem = DevelopButtons.Items.Add("WizardApi", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Design/Api/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("WizardApi"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/wizard.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);




                    // Design holds four buttons. Components and Object use the ListButtonItem
                    // overload, while LowCode and NoCode use the SystemElementType overload and
                    // get the danger attribute.
                    AdvObjectItem Design = Page.Items.Add("Design", LayoutElementType.Transparent);
                    Design.Items = new AdvObjectItems();
                    AdvObjectItem DesignTitle = Design.Items.Add("Title", ComponentType.Text);
                    DesignTitle.Title = new AdvObjectPart(User.Title(Titles.Design));
                    DesignTitle.Value = new ActionResult("Design Object");

                    AdvObjectItem DesignButtons = Design.Items.Add("Buttons", ComponentType.ListButton);
                    DesignButtons.Items = new AdvObjectItems();
                    // This Add overload takes a ComponentType and an HtmlButtonType instead of a
                    // SystemElementType, so ElementId is set to the Button id by hand. Keep that
                    // line when adding buttons this way.
                    DatabaseItem = DesignButtons.Items.Add("Components", ComponentType.ListButtonItem, HtmlButtonType.Button);
                    // Components opens "/Component/" under BaseUrl with the Component.png icon;
                    // the Report group below points to a separate "/report/Component/" route with
                    // the same icon.
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Component/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Components"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Component.png");
                    DatabaseItem.ElementId = (int)SystemElementType.Button;


                    // Object is the second of the three buttons in this method that need ElementId
                    // set by hand after the ListButtonItem overload.
                    DatabaseItem = DesignButtons.Items.Add("Object", ComponentType.ListButtonItem, HtmlButtonType.Button);
                    // This is an absolute path passed to the two-argument CreateUrl, so the link
                    // sits outside BaseUrl and does not move with it.
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/Object/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Objects"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Object.png");
                    DatabaseItem.ElementId = (int)SystemElementType.Button;

                    // LowCode and NoCode are added with the SystemElementType overload, so they
                    // carry no manual ElementId line.
                    DatabaseItem = DesignButtons.Items.Add("LowCode", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/LowCode/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("LowCode"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/LowCode.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);

                    DatabaseItem = DesignButtons.Items.Add("NoCode", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/NoCode/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("NoCode"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/NoCode.png");
                    DatabaseItem.AddAttribute(ItemAttribute.Type, Ultra_Type.danger);




                    // The Control group's title item is a TransparentText component, while the
                    // other groups use Text, or ItemHtmlElement in Settings.
                    AdvObjectItem Control = Page.Items.Add("Control", LayoutElementType.Transparent);
                    Control.Items = new AdvObjectItems();
                    AdvObjectItem ControlTitle = Control.Items.Add("Title", ComponentType.TransparentText);
                    ControlTitle.Title = new AdvObjectPart(User.Title(Titles.ControlProgram));
                    ControlTitle.Value = new ActionResult("Control Program");

                    AdvObjectItem ControlButtons = Control.Items.Add("Buttons", ComponentType.ListButton);
                    ControlButtons.Items = new AdvObjectItems();
                    // DesignPermission is the third hand-set ElementId button, and its ElementId
                    // line follows the Action, Title and Image lines.
                    DatabaseItem = ControlButtons.Items.Add("DesignPermission", ComponentType.ListButtonItem, HtmlButtonType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Permission/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DesignPermission"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Permission.png");
                    DatabaseItem.ElementId = (int)SystemElementType.Button;


                    // DesignInitial, DesignSetting and DesignShortcut link to "/InitialPage/",
                    // "/SettingPage/" and "/shortcut/" under BaseUrl.
                    DatabaseItem = ControlButtons.Items.Add("DesignInitial", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/InitialPage/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DesignInitial"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Initial.png");

                    DatabaseItem = ControlButtons.Items.Add("DesignSetting", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/SettingPage/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DesignSetting"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Setting.png");

                    // DesignShortcut reuses Setting.png, so it shows the same icon as
                    // DesignSetting just above.
                    DatabaseItem = ControlButtons.Items.Add("DesignShortcut", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/shortcut/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("DesignShortcut"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Setting.png");


                    // Import below uses the object transfer route outside BaseUrl; the other
                    // publish links stay under it.
                    AdvObjectItem Publish = Page.Items.Add("Publish", LayoutElementType.Transparent);
                    // Publish holds six buttons: Developer, Documents, Publish, copy, Import and
                    // Repository.
                    Publish.Items = new AdvObjectItems();
                    AdvObjectItem PublishTitle = Publish.Items.Add("Title", ComponentType.Text);
                    PublishTitle.Title = new AdvObjectPart(User.Title(Titles.Publish));
                    PublishTitle.Value = new ActionResult("Publish,Import and Repository objects");

                    AdvObjectItem PublishButtons = Publish.Items.Add("Buttons", ComponentType.ListButton);
                    PublishButtons.Items = new AdvObjectItems();
                    // Developer and copy take their titles from Titles, while Documents, Publish
                    // and Repository use language strings.
                    DatabaseItem = PublishButtons.Items.Add("Developer", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Developer/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Developer));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Developer.png");

                    DatabaseItem = PublishButtons.Items.Add("Documents", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Document/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Documents"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Document.png");

                    DatabaseItem = PublishButtons.Items.Add("Publish", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Publish/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Publish"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Publish.png");

                    DatabaseItem = PublishButtons.Items.Add("copy", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Copy));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/copy.png");


                    // Import is the one Publish button built with the two-argument CreateUrl.
                    DatabaseItem = PublishButtons.Items.Add("Import", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/Object/transfer/Import/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Import));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Import.png");

                    DatabaseItem = PublishButtons.Items.Add("Repository", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/repository/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Repository"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Repository.png");


                    // Settings holds seven buttons. Category, Type, Tag, State and Rules share the
                    // "/setting/" prefix under BaseUrl, while Tools and Function sit directly
                    // under BaseUrl.
                    AdvObjectItem Settings = Page.Items.Add("Settings", LayoutElementType.Transparent);
                    Settings.Items = new AdvObjectItems();
                    AdvObjectItem SettingsTitle = Settings.Items.Add("Title", ComponentType.ItemHtmlElement);
                    SettingsTitle.Title = new AdvObjectPart(User.Title(Titles.Setting));
                    SettingsTitle.Value = new ActionResult("Studio Setting");

                    AdvObjectItem SettingButtons = Settings.Items.Add("Buttons", ComponentType.ListButton);
                    SettingButtons.Items = new AdvObjectItems();
                    // In this group Title is set before Action. Each property is assigned only
                    // once per item, so the order inside a button makes no difference to the
                    // result.
                    DatabaseItem = SettingButtons.Items.Add("Tools", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Tools"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Tools/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Tools.png");

                    // Category and Type also appear in the Report group, but there they link to
                    // "/report/Category/" and "/report/type/". Buttons with the same key in
                    // different groups live in separate collections and do not collide.
                    DatabaseItem = SettingButtons.Items.Add("Category", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Category"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Category/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Category.png");

                    DatabaseItem = SettingButtons.Items.Add("Type", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Type"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Type/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Type.png");

                    DatabaseItem = SettingButtons.Items.Add("Tag", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Tag"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Tag/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Tag.png");

                    DatabaseItem = SettingButtons.Items.Add("State", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("State"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/State/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/State.png");

                    // "Rules" is a key here and also in the lowercase control group, again in
                    // separate Items collections.
                    DatabaseItem = SettingButtons.Items.Add("Rules", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Rules"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/Rules/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Rule.png");

                    // Function links to "/function/" directly under BaseUrl, outside the
                    // "/setting/" prefix the rest of this group shares.
                    DatabaseItem = SettingButtons.Items.Add("Function", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Function"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/function/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Function.png");



                    // The lowercase key keeps this group apart from "Control" above. Both groups
                    // show the ControlProgram title and differ only in their subtitles, and every
                    // link here is an absolute "/admin/object/control/" path.
                    AdvObjectItem control = Page.Items.Add("control", LayoutElementType.Transparent);
                    // The control group holds eight buttons: Objects, Detail, Options, Filters,
                    // Menus, Rules, Settings and history.
                    control.Items = new AdvObjectItems();
                    AdvObjectItem controlTitle = control.Items.Add("Title", ComponentType.Text);
                    controlTitle.Title = new AdvObjectPart(User.Title(Titles.ControlProgram));
                    controlTitle.Value = new ActionResult("Studio Control");

                    AdvObjectItem controlButtons = control.Items.Add("Buttons", ComponentType.ListButton);
                    controlButtons.Items = new AdvObjectItems();
                    // Each button in this group uses the two-argument CreateUrl with a full
                    // "/admin/object/control/" path, so none of them moves with BaseUrl.
                    DatabaseItem = controlButtons.Items.Add("Objects", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Objects"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Objects/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Object.png");

                    DatabaseItem = controlButtons.Items.Add("Detail", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Detail"));
                    // The path segments keep their written case, such as "Details", "filters" and
                    // "menus", and do not always match the button keys.
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Details/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                    DatabaseItem = controlButtons.Items.Add("Options", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Options"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Options/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Option.png");

                    DatabaseItem = controlButtons.Items.Add("Filters", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Filters"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/filters/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Filter.png");

                    DatabaseItem = controlButtons.Items.Add("Menus", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Menus"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/menus/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/menu.png");

                    DatabaseItem = controlButtons.Items.Add("Rules", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Rules"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/rules/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/rule.png");

                    DatabaseItem = controlButtons.Items.Add("Settings", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Settings"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Settings/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Setting.png");

                    DatabaseItem = controlButtons.Items.Add("history", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("history"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/control/history/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/history.png");




                    // Report holds seven buttons. Analyze, Type, Category and Component live under
                    // "/report/" within BaseUrl, and three others point elsewhere.
                    AdvObjectItem Report = Page.Items.Add("Report", LayoutElementType.Transparent);
                    Report.Items = new AdvObjectItems();
                    AdvObjectItem ReportTitle = Report.Items.Add("Title", ComponentType.Text);
                    ReportTitle.Title = new AdvObjectPart(User.Title(Titles.Report));
                    ReportTitle.Value = new ActionResult("Studio Reports");

                    AdvObjectItem ReportButtons = Report.Items.Add("Buttons", ComponentType.ListButton);
                    ReportButtons.Items = new AdvObjectItems();
                    // "setting" points into the "/setting/" area used by the Settings group and
                    // "Sorting" to the object page's sorting, not under "/report/".
                    DatabaseItem = ReportButtons.Items.Add("setting", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("setting"));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/setting.png");

                    DatabaseItem = ReportButtons.Items.Add("Sorting", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Language.GetString("Sorting"));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/sorting/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Sorting.png");

                    // research links to the absolute "/admin/object/research/" path and uses the
                    // Search.png icon.
                    DatabaseItem = ReportButtons.Items.Add("research", SystemElementType.Button);
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Research));
                    DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/object/research/?Back=Studio");
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Search.png");

                    DatabaseItem = ReportButtons.Items.Add("Analyze", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/report/analyze/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/analyze.png");

                    // Type reuses analyze.png, so it shows the same icon as the Analyze button
                    // before it.
                    DatabaseItem = ReportButtons.Items.Add("Type", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/report/type/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Type));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/analyze.png");

                    DatabaseItem = ReportButtons.Items.Add("Category", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/report/Category/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Category));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Category.png");

                    DatabaseItem = ReportButtons.Items.Add("Component", SystemElementType.Button);
                    DatabaseItem.Action = User.CreateUrl(RunOption, BaseUrl, "/report/Component/?Back=Studio");
                    DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Component));
                    DatabaseItem.Image = User.CreateIcon(RunOption, "/object/Component.png");


                    // PageLinks is never added to Page. It is handed to ShowPage on its own as the
                    // page's link bar, and its Back button leads to the application admin root.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
                    {
                        // PageLinks gets its own Items collection, and its single Back button is
                        // added there.
                        PageLinks.Items = new AdvObjectItems();


                        // Back is added with the ListButtonItem overload, and its Action is the
                        // absolute "/admin/application/" path passed to the two-argument
                        // CreateUrl.
                        DatabaseItem = PageLinks.Items.Add("Back", ComponentType.ListButtonItem, HtmlButtonType.Button);
                        DatabaseItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                        DatabaseItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        DatabaseItem.Image = User.CreateIcon(RunOption, "/object/back.png");


                        // Page is compiled against the request's parameter list first, then
                        // ShowPage wraps it under the "ManageStudio" language string. Both steps
                        // run before either using block disposes its item.
                        return UltraPage.ShowPage(User,
                                                RunOption,
                                                BaseUrl,
                                                User.Language.GetString("ManageStudio"),
                                                ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()),
                                                "",
                                                BaseUrl,
                                                "/setting/",
                                                "",
                                                PageLinks,
                                                BaseDetail);
                    }
                }

        }

    }

    /// <summary>
    /// Picks the low-code, no-code or classic object screen. Any StudioType other than LowCode or
    /// NoCode falls through to the classic screen.
    /// </summary>
    private static ActionResult ShowObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        StudioType StudioType = StudioType.LowCode;
        switch (StudioType)
        {
            case StudioType.LowCode:

                return StudioLowCode.Draw(User,
                                        RunOption,
                                        BaseDetail);

            case StudioType.NoCode:

                return StudioNoCode.Draw(User,
                                        RunOption,
                                        BaseDetail);

            default:

                return StudioClassicObject.Draw(User,
                                        RunOption,
                                        BaseDetail);
        }
    }

    private static ActionResult ShowCss(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Ok);
    }

    private static ActionResult ShowJs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Ok);
    }

    /// <summary>
    /// Serves FontAwesome.htm from the plugin's page folder with server-side caching, run through
    /// ShortCodes.Compile against the request's parameter list.
    /// </summary>
    private static ActionResult ShowFontAwesome(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.ItemHtmlElement, HtmlDivisionType.List))
        {
            Page.Items = new AdvObjectItems();
        }
        ActionMessage Result;
        ActionResult data = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Html/FontAwesome.htm", ActionCache.Server, out Result);



        // The opened file's result goes to ShortCodes.Compile with the request's parameter list,
        // the same list that ManageStudio passes to GetActionType.
        return ShortCodes.Compile(User, RunOption, data, null, BaseDetail.GetList(), 0, false);
    }

    /// <summary>
    /// Every call gets the object detail route, whatever studio type and value are passed.
    /// </summary>
    internal static string GetUrl(StudioType studioType, string v)
    {
        return "/admin/object/detail/";
    }
}
