/*
 * Builds the edit form for one object record as a tree of AdvObjectItem nodes and compiles it into
 * an ActionResult. Show lays out hidden ids, five tabs (base fields, query, text, script and
 * style, extra settings) and a bar of save controls, and fills each field from the passed
 * AdvObject. Two helpers build lists that Show attaches: ObjectTypeItem lists a platform's types
 * with two fixed rows on top, and ObjectStructureItem looks up a type's platform and lists the
 * structures of its registered object. The Platform, Type and Structure lists carry Ultra links
 * and the Callback attribute, each naming the next list in that chain.
 */
using System;

static class FormClassicObject
{
    /// <summary>
    /// Returns the compiled form for Object. User supplies localized labels, URLs and icons, and
    /// RunOption is passed to every helper that needs the current run. ProgramId only chooses which
    /// categories fill the Category list. Whether the record is saved is judged by ObjectId being
    /// above zero; if it is not, the Lock button and the Detail and Option links are left out.
    /// </summary>
    static public ActionResult Show(AdvUser User, RunOption RunOption, AdvObject Object, int ProgramId)
    {
        // Page1 is the root of the whole tree and is disposed when this block ends, so the tree
        // must be compiled inside the block; the result, not the tree, is what leaves the method.
        using (AdvObjectItem Page1 = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page1.Items = new AdvObjectItems();

            // Every container's Items collection is created right after the container is added,
            // because children can only be added to a collection that exists.
            AdvObjectItem Form = Page1.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // Action is the page URL built for this user and run, while AjaxUrl is a bare path
            // with Back=false; the save controls below set their own /save/ paths with Back true
            // or false.
            Form.Action = User.CreateUrl(RunOption, "/admin/object/");
            Form.AddAttribute(ItemAttribute.AjaxUrl, "/save/?Back=false");
            Form.AddAttribute(ItemAttribute.Name, "divSaveObjects");

            // The id and parent are posted back as hidden fields so the submitted form still names
            // the record; both are written as text.
            AdvObjectItem ObjectId = Form.Items.Add("ObjectId", ComponentType.Hide);
            ObjectId.Value = new ActionResult(Object.ObjectId.ToString());
            AdvObjectItem ObjectParent = Form.Items.Add("ObjectParent", ComponentType.Hide);
            ObjectParent.Value = new ActionResult(Object.ObjectParent.ToString());

            // Tab
            AdvObjectItem TabList = Form.Items.Add("TabList", ComponentType.Tab);
            // The five tab pages are created empty here and filled further down in the same order,
            // Base, Query, Text, Java, Append, with titles resolved from language keys through
            // User.Language.
            TabList.Items = new AdvObjectItems();

            AdvObjectItem TabListBase = TabList.Items.Add("Base", ComponentType.TabItem);
            TabListBase.Items = new AdvObjectItems();
            TabListBase.Title = new AdvObjectPart(User.Language.GetString("[language.Base]"));

            AdvObjectItem TabListQuery = TabList.Items.Add("Query", ComponentType.TabItem);
            TabListQuery.Items = new AdvObjectItems();
            TabListQuery.Title = new AdvObjectPart(User.Language.GetString("[language.Query]"));

            AdvObjectItem TabListText = TabList.Items.Add("Text", ComponentType.TabItem);
            TabListText.Items = new AdvObjectItems();
            TabListText.Title = new AdvObjectPart(User.Language.GetString("[language.Text]"));

            AdvObjectItem TabListJava = TabList.Items.Add("Java", ComponentType.TabItem);
            TabListJava.Items = new AdvObjectItems();
            TabListJava.Title = new AdvObjectPart(User.Language.GetString("[language.JavaScript]"));

            AdvObjectItem TabListAppend = TabList.Items.Add("Append", ComponentType.TabItem);
            TabListAppend.Items = new AdvObjectItems();
            TabListAppend.Title = new AdvObjectPart(User.Language.GetString("[language.Extend]"));

            // BaseFrame
            AdvObjectItem BaseFrame = TabListBase.Items.Add("BaseFrame", ComponentType.Frame);
            BaseFrame.Items = new AdvObjectItems();
            BaseFrame.Class.Append("sp-frame-flat");

            // ObjectName
            AdvObjectItem ObjectName = BaseFrame.Items.Add("ObjectName", ComponentType.TextBox);
            // Required box for the object's name, filled from Object.ObjectName; buttons added to
            // ObjectName.Items become children of this box.
            ObjectName.Title = new AdvObjectPart(User.Language.GetString("Name"));
            ObjectName.ItemTabIndex = 1;
            ObjectName.ItemIsRequired = true;
            ObjectName.Class.Append("sp-html");
            ObjectName.AddAttribute(ItemAttribute.Width, 6);
            ObjectName.Note = new AdvObjectPart("English");
            ObjectName.Value = new ActionResult(Object.ObjectName);
            ObjectName.Note = new AdvObjectPart("this is Action Name (English)");
            ObjectName.Items = new AdvObjectItems();
            // The picker that fills ObjectName from the platform wizard (Result=ObjectName) is
            // offered only when the user has a current program whose id is zero or below; if
            // Program returns null, no picker is added.
            var P = User.Program(RunOption);
            if (P != null && P.ProgramId <= 0)
            {
                AdvObjectItem SystemObject = ObjectName.Items.Add("SystemObject", ComponentType.Button, HtmlButtonType.Button);
                SystemObject.Title = new AdvObjectPart("...");
                SystemObject.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/platform/?Result=ObjectName");
                SystemObject.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Slide);
                SystemObject.AddAttribute(ItemAttribute.Slide, 0.8);
                SystemObject.AddAttribute(ItemAttribute.Height, 0.8);
            }


            // Locking needs a saved record, so this button is added only when ObjectId is above
            // zero; the id is appended to the query string as text.
            if (Object.ObjectId > 0)
            {
                AdvObjectItem Lock = ObjectName.Items.Add("LockObject", ComponentType.Button, HtmlButtonType.Button);
                Lock.Title = new AdvObjectPart("Lock");
                Lock.Action = User.CreateUrl(RunOption, "/admin/Object/lock/?ObjectName=" + Object.ObjectId.ToString());
                Lock.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Slide);
                Lock.AddAttribute(ItemAttribute.Slide, 0.8);
                Lock.AddAttribute(ItemAttribute.Height, 0.8);
            }


            AdvObjectItem ObjectTitle = BaseFrame.Items.Add("ObjectTitle", ComponentType.TextBox);
            ObjectTitle.Title = new AdvObjectPart(User.Language.GetString("Title"));
            ObjectTitle.ItemTabIndex = 2;
            ObjectTitle.ItemIsRequired = true;
            ObjectTitle.AddAttribute(ItemAttribute.Width, 6);
            // ObjectTitle may be null, so Value is set only when it exists and the box otherwise
            // stays empty; calling ToString on null would throw.
            if (Object.ObjectTitle != null)
                ObjectTitle.Value = new ActionResult(Object.ObjectTitle.ToString());
            ObjectTitle.Items = new AdvObjectItems();
            // The Lang button opens the language wizard in Slide mode with Result=ObjectTitle,
            // naming the field the chosen value is meant for.
            AdvObjectItem SelectLanguage = ObjectTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Button);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=ObjectTitle");
            SelectLanguage.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Slide);
            SelectLanguage.AddAttribute(ItemAttribute.Slide, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Height, 0.8);

            // ObjectUrl
            AdvObjectItem ObjectUrl = BaseFrame.Items.Add("ObjectUrl", ComponentType.TextBox);
            ObjectUrl.Title = new AdvObjectPart(User.Language.GetString("Url"));
            ObjectUrl.ItemTabIndex = 6;
            ObjectUrl.AddAttribute(ItemAttribute.Width, 6);
            ObjectUrl.Value = new ActionResult(Object.ObjectUrl);
            ObjectUrl.Class.Append("sp-html");
            // The note shows sample URL patterns with a bracketed field name and * segments; the
            // box itself is free text and nothing here checks it.
            ObjectUrl.Note = new AdvObjectPart("sample : /Customer/[CustomerName].htm or /customer/ or /customer/* or /customer/*/*");
            ObjectUrl.Items = new AdvObjectItems();

            AdvObjectItem UrlLink = ObjectUrl.Items.Add("UrlLink", ComponentType.Link, HtmlButtonType.Button);
            // The help link is a child of the Url box, shown as the help icon built for this run.
            UrlLink.Image = User.CreateIcon(RunOption, "/images/help.png");
            UrlLink.Action = new ActionResult("http://docs.example/objects/url/");

            // ObjectImg
            AdvObjectItem ObjectImg = BaseFrame.Items.Add("ObjectImg", ComponentType.Picture);
            ObjectImg.Title = new AdvObjectPart(User.Language.GetString("Image"));
            ObjectImg.ItemTabIndex = 3;
            ObjectImg.AddAttribute(ItemAttribute.Width, 6);
            ObjectImg.Value = new ActionResult(Object.ObjectImg);
            ObjectImg.Class.Append("sp-html");

            // ObjectPlatform
            AdvObjectItem ObjectPlatform = BaseFrame.Items.Add("ObjectPlatform", ComponentType.List);
            ObjectPlatform.Title = new AdvObjectPart(User.Language.GetString("Platform"));
            ObjectPlatform.ItemTabIndex = 4;
            ObjectPlatform.ItemIsRequired = true;
            // Options come from Code.ToData over the ObjectPlatform enum, and the current value is
            // the enum cast to int and then to text, so the list selects by number, not by name.
            ObjectPlatform.Data = Code.ToData(User, RunOption, typeof(ObjectPlatform));
            ObjectPlatform.AddAttribute(ItemAttribute.Width, 6);
            ObjectPlatform.Value = new ActionResult(((int)(Object.ObjectPlatform)).ToString());
            // The Ultra link names the ObjectType list and the /admin/object/type/ route, and
            // Callback is switched on; ObjectTypeItem links ObjectType on to ObjectStructure the
            // same way, giving the chain Platform, Type, Structure.
            ObjectPlatform.Ultra = ElementUltra.CreateLink("ObjectType", "/admin/object/type/", "", "");
            ObjectPlatform.AddAttribute(ItemAttribute.Callback, true);
            ObjectPlatform.Items = new AdvObjectItems();

            // ObjectPlatform.Item.Help
            AdvObjectItem PlatformLink = ObjectPlatform.Items.Add("PlatformLink", ComponentType.Link);
            // Help icon opened with AjaxMode Left; the Type and Structure lists below repeat this
            // pattern, each with its own page.
            PlatformLink.Title = new AdvObjectPart("Help");
            PlatformLink.Image = User.CreateIcon(RunOption, "/images/help.png");
            PlatformLink.Action = new ActionResult("http://docs.example/Platforms/");
            PlatformLink.Class.Append("sp-icon");
            PlatformLink.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Left);

            // ObjectSecurity
            AdvObjectItem ObjectSecurity = BaseFrame.Items.Add("ObjectSecurity", ComponentType.List);
            ObjectSecurity.Title = new AdvObjectPart(User.Language.GetString("Security"));
            ObjectSecurity.ItemTabIndex = 5;
            ObjectSecurity.ItemIsRequired = true;
            // Security, like Platform, is listed from an enum through Code.ToData and selected by
            // its int value.
            ObjectSecurity.Data = Code.ToData(User, RunOption, typeof(SecurityType));
            ObjectSecurity.AddAttribute(ItemAttribute.Width, 6);
            ObjectSecurity.Value = new ActionResult(((int)(Object.ObjectSecurity)).ToString());

            // ObjectType
            AdvObjectItem ObjectType = BaseFrame.Items.Add(ObjectTypeItem(User, RunOption, (int)Object.ObjectPlatform, Object.ObjectType));
            // ObjectTypeItem returns the list already holding its options, value and link, so Show
            // only adds a title, a width and a help child.
            ObjectType.Title = new AdvObjectPart(User.Title(Titles.ObjectType));
            ObjectType.AddAttribute(ItemAttribute.Width, 6);
            ObjectType.Items = new AdvObjectItems();

            // ObjectType.Item.Help
            AdvObjectItem PlatformLinkHelp = ObjectType.Items.Add("PlatformLink", ComponentType.Link);
            PlatformLinkHelp.Title = new AdvObjectPart("Help");
            PlatformLinkHelp.Image = User.CreateIcon(RunOption, "/images/help.png");
            PlatformLinkHelp.Action = new ActionResult("http://docs.example/objects/types/");
            PlatformLinkHelp.Class.Append("sp-icon");
            PlatformLinkHelp.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Left);

            // ObjectStructure
            AdvObjectItem ObjectStructure = BaseFrame.Items.Add(ObjectStructureItem(User, RunOption, Object.ObjectType, Object.ObjectStructure));
            // Structure options are worked out on the server from Object.ObjectType as stored; for
            // a type of -1 ObjectStructureItem leaves the list empty.
            ObjectStructure.Title = new AdvObjectPart(User.Title(Titles.ObjectStructure));
            ObjectStructure.ItemTabIndex = 8;
            ObjectStructure.AddAttribute(ItemAttribute.Width, 6);
            ObjectStructure.Items = new AdvObjectItems();

            // ObjectStructure.Item.Help
            AdvObjectItem PlatformLinkStructure = ObjectStructure.Items.Add("PlatformLink", ComponentType.Link);
            PlatformLinkStructure.Title = new AdvObjectPart("Help");
            PlatformLinkStructure.Image = User.CreateIcon(RunOption, "/images/help.png");
            PlatformLinkStructure.Action = new ActionResult("http://docs.example/objects/Structure/");
            PlatformLinkStructure.Class.Append("sp-icon");
            PlatformLinkStructure.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Left);

            // ObjectCategory
            AdvObjectItem ObjectCategory = BaseFrame.Items.Add("ObjectCategory", ComponentType.List);
            ObjectCategory.Title = new AdvObjectPart(User.Language.GetString("Category"));
            ObjectCategory.ItemTabIndex = 8;
            ObjectCategory.AddAttribute(ItemAttribute.Width, 6);
            ObjectCategory.Value = new ActionResult(Object.ObjectCategory.ToString());
            // Categories are fetched for the ProgramId argument, not for Object.ProgramId;
            // ValueField and TitleField tell the list which columns of the returned rows give each
            // option's value and caption.
            ObjectCategory.Data = ObjectHandler.GetObjectCategories(User, RunOption, ProgramId.ToString());
            ObjectCategory.AddAttribute(ItemAttribute.ValueField, "ObjectCategoryId");
            ObjectCategory.AddAttribute(ItemAttribute.TitleField, "CategoryTitle");

            // ObjectTag
            AdvObjectItem ObjectTag = BaseFrame.Items.Add("ObjectTag", ComponentType.List);
            ObjectTag.Title = new AdvObjectPart(User.Language.GetString("Tag"));
            ObjectTag.ItemTabIndex = 9;
            ObjectTag.AddAttribute(ItemAttribute.Width, 6);
            ObjectTag.Value = new ActionResult(Object.ObjectTag.ToString());

            // ObjectThemes
            AdvObjectItem ObjectThemes = BaseFrame.Items.Add("ObjectThemes", ComponentType.List);
            ObjectThemes.Title = new AdvObjectPart(User.Language.GetString("Type"));
            ObjectThemes.ItemTabIndex = 10;
            ObjectThemes.ItemIsRequired = true;
            // The themes list comes from the ThemesType enum, but its value is
            // Object.ObjectThemes.ToString() rather than an int cast.
            ObjectThemes.Data = Code.ToData(User, RunOption, typeof(ThemesType));
            ObjectThemes.AddAttribute(ItemAttribute.Width, 6);
            ObjectThemes.Value = new ActionResult(Object.ObjectThemes.ToString());

            // Show
            AdvObjectItem ShowPage = BaseFrame.Items.Add("ShowPage", ComponentType.Boolean);
            ShowPage.Title = new AdvObjectPart(User.Language.GetString("Default Page"));
            ShowPage.AddAttribute(ItemAttribute.Width, 6);
            ShowPage.Value = new ActionResult(Object.ShowPage.ToString());

            // ObjectTheme
            AdvObjectItem ObjectTheme = BaseFrame.Items.Add("ObjectTheme", ComponentType.TextBox);
            ObjectTheme.Title = new AdvObjectPart(User.Language.GetString("Custom Theme"));
            // Custom Theme is free text next to the themes list; nothing here ties the two
            // together.
            ObjectTheme.Value = new ActionResult(Object.ObjectTheme);
            ObjectTheme.Class.Append("sp-html");
            ObjectTheme.AddAttribute(ItemAttribute.Width, 6);

            // ObjectTypeGroup
            AdvObjectItem ObjectTypeGroup = BaseFrame.Items.Add("ObjectTypeGroup", ComponentType.Group);
            // Three tinted groups gather the boolean flags, each flag 2 wide inside a group 6
            // wide; every flag's value is the text form of the stored field.
            ObjectTypeGroup.Items = new AdvObjectItems();
            ObjectTypeGroup.Title = new AdvObjectPart("Type Of Object");
            ObjectTypeGroup.AddAttribute(ItemAttribute.Width, 6);
            ObjectTypeGroup.Style.Append("background-color: #fff1f1");

            AdvObjectItem ObjectNormal = ObjectTypeGroup.Items.Add("ObjectNormal", ComponentType.Boolean);
            ObjectNormal.Title = new AdvObjectPart(User.Language.GetString("Normal"));
            ObjectNormal.AddAttribute(ItemAttribute.Width, 2);
            ObjectNormal.Value = new ActionResult(Object.ObjectNormal.ToString());

            AdvObjectItem ObjectSystem = ObjectTypeGroup.Items.Add("ObjectSystem", ComponentType.Boolean);
            ObjectSystem.Title = new AdvObjectPart(User.Language.GetString("Systemic"));
            ObjectSystem.AddAttribute(ItemAttribute.Width, 2);
            ObjectSystem.Value = new ActionResult(Object.ObjectSystem.ToString());

            AdvObjectItem ObjectBase = ObjectTypeGroup.Items.Add("ObjectBase", ComponentType.Boolean);
            ObjectBase.Title = new AdvObjectPart(User.Language.GetString("Base"));
            ObjectBase.AddAttribute(ItemAttribute.Width, 2);
            ObjectBase.Value = new ActionResult(Object.ObjectBase.ToString());

            AdvObjectItem ObjectDevelop = ObjectTypeGroup.Items.Add("ObjectDevelop", ComponentType.Boolean);
            ObjectDevelop.Title = new AdvObjectPart(User.Language.GetString("Develop"));
            ObjectDevelop.AddAttribute(ItemAttribute.Width, 2);
            ObjectDevelop.Value = new ActionResult(Object.ObjectDevelop.ToString());

            AdvObjectItem ObjectObject = ObjectTypeGroup.Items.Add("ObjectObject", ComponentType.Boolean);
            ObjectObject.Title = new AdvObjectPart(User.Language.GetString("Object"));
            ObjectObject.AddAttribute(ItemAttribute.Width, 2);
            ObjectObject.Value = new ActionResult(Object.ObjectObject.ToString());

            // ObjectVisibleGroup
            AdvObjectItem ObjectVisibleGroup = BaseFrame.Items.Add("ObjectVisibleGroup", ComponentType.Group);
            ObjectVisibleGroup.Items = new AdvObjectItems();
            ObjectVisibleGroup.Title = new AdvObjectPart("Security and Visible");
            ObjectVisibleGroup.AddAttribute(ItemAttribute.Width, 6);
            ObjectVisibleGroup.Style.Append("background-color: #ffede0");

            AdvObjectItem ObjectAdmin = ObjectVisibleGroup.Items.Add("ObjectAdmin", ComponentType.Boolean);
            ObjectAdmin.Title = new AdvObjectPart(User.Language.GetString("Protected"));
            ObjectAdmin.AddAttribute(ItemAttribute.Width, 2);
            ObjectAdmin.Value = new ActionResult(Object.ObjectAdmin.ToString());

            AdvObjectItem ObjectSecure = ObjectVisibleGroup.Items.Add("ObjectSecure", ComponentType.Boolean);
            ObjectSecure.Title = new AdvObjectPart(User.Language.GetString("Secured"));
            ObjectSecure.AddAttribute(ItemAttribute.Width, 2);
            ObjectSecure.Value = new ActionResult(Object.ObjectSecure.ToString());

            AdvObjectItem ObjectTrust = ObjectVisibleGroup.Items.Add("ObjectTrust", ComponentType.Boolean);
            ObjectTrust.Title = new AdvObjectPart(User.Language.GetString("Trusted"));
            ObjectTrust.AddAttribute(ItemAttribute.Width, 2);
            ObjectTrust.Value = new ActionResult(Object.ObjectTrust.ToString());

            AdvObjectItem ObjectHidden = ObjectVisibleGroup.Items.Add("ObjectHidden", ComponentType.Boolean);
            ObjectHidden.Title = new AdvObjectPart(User.Language.GetString("Hidden"));
            ObjectHidden.AddAttribute(ItemAttribute.Width, 2);
            ObjectHidden.Value = new ActionResult(Object.ObjectHidden.ToString());

            AdvObjectItem ObjectDebug = ObjectVisibleGroup.Items.Add("ObjectDebug", ComponentType.Boolean);
            ObjectDebug.Title = new AdvObjectPart(User.Language.GetString("Debug"));
            ObjectDebug.AddAttribute(ItemAttribute.Width, 2);
            ObjectDebug.Value = new ActionResult(Object.ObjectDebug.ToString());

            // ObjectUseGroup
            AdvObjectItem ObjectUseGroup = BaseFrame.Items.Add("ObjectUseGroup", ComponentType.Group);
            ObjectUseGroup.Items = new AdvObjectItems();
            // This third group holds the usage flags plus the Special list.
            ObjectUseGroup.Title = new AdvObjectPart("Security and Visible");
            ObjectUseGroup.AddAttribute(ItemAttribute.Width, 6);
            ObjectUseGroup.Style.Append("background-color: #eeffff");

            AdvObjectItem ObjectTools = ObjectUseGroup.Items.Add("ObjectTools", ComponentType.Boolean);
            ObjectTools.Title = new AdvObjectPart(User.Language.GetString("Tools"));
            ObjectTools.AddAttribute(ItemAttribute.Width, 2);
            ObjectTools.Value = new ActionResult(Object.ObjectTools.ToString());

            AdvObjectItem ObjectNotification = ObjectUseGroup.Items.Add("ObjectNotification", ComponentType.Boolean);
            ObjectNotification.Title = new AdvObjectPart(User.Language.GetString("Notification"));
            ObjectNotification.AddAttribute(ItemAttribute.Width, 2);
            ObjectNotification.Value = new ActionResult(Object.ObjectNotification.ToString());

            AdvObjectItem ObjectSearch = ObjectUseGroup.Items.Add("ObjectSearch", ComponentType.Boolean);
            ObjectSearch.Title = new AdvObjectPart(User.Language.GetString("Search"));
            ObjectSearch.AddAttribute(ItemAttribute.Width, 2);
            ObjectSearch.Value = new ActionResult(Object.ObjectSearch.ToString());

            AdvObjectItem ObjectSiteMap = ObjectUseGroup.Items.Add("ObjectSiteMap", ComponentType.Boolean);
            ObjectSiteMap.Title = new AdvObjectPart(User.Language.GetString("SiteMap"));
            ObjectSiteMap.AddAttribute(ItemAttribute.Width, 2);
            ObjectSiteMap.Value = new ActionResult(Object.ObjectSiteMap.ToString());

            AdvObjectItem ObjectOption = ObjectUseGroup.Items.Add("ObjectOption", ComponentType.Boolean);
            ObjectOption.Title = new AdvObjectPart(User.Language.GetString("Setting"));
            ObjectOption.AddAttribute(ItemAttribute.Width, 2);
            // The checkbox posted as ObjectOption shows Object.ObjectSetting, so the field name
            // and the property name differ here.
            ObjectOption.Value = new ActionResult(Object.ObjectSetting.ToString());

            AdvObjectItem ObjectWidget = ObjectUseGroup.Items.Add("ObjectWidget", ComponentType.Boolean);
            ObjectWidget.Title = new AdvObjectPart(User.Language.GetString("Widget"));
            ObjectWidget.AddAttribute(ItemAttribute.Width, 2);
            ObjectWidget.Value = new ActionResult(Object.ObjectWidget.ToString());

            AdvObjectItem ObjectReport = ObjectUseGroup.Items.Add("ObjectReport", ComponentType.Boolean);
            ObjectReport.Title = new AdvObjectPart(User.Language.GetString("Report"));
            ObjectReport.AddAttribute(ItemAttribute.Width, 2);
            ObjectReport.Value = new ActionResult(Object.ObjectReport.ToString());

            AdvObjectItem ObjectInternal = ObjectUseGroup.Items.Add("ObjectInternal", ComponentType.Boolean);
            ObjectInternal.Title = new AdvObjectPart(User.Language.GetString("Internal"));
            ObjectInternal.AddAttribute(ItemAttribute.Width, 2);
            ObjectInternal.Value = new ActionResult(Object.ObjectInternal.ToString());

            AdvObjectItem ObjectSpecial = ObjectUseGroup.Items.Add("ObjectSpecial", ComponentType.List);
            ObjectSpecial.Title = new AdvObjectPart(User.Language.GetString("Special"));
            ObjectSpecial.AddAttribute(ItemAttribute.Width, 2);
            // Special is a list over the ActionType enum rather than a flag; its value is
            // ObjectSpecial.ToString(), while Platform, Security and Cache cast to int first.
            ObjectSpecial.Data = Code.ToData(User, RunOption, typeof(ActionType));
            ObjectSpecial.Value = new ActionResult(Object.ObjectSpecial.ToString());

            AdvObjectItem ObjectHelpType = BaseFrame.Items.Add("ObjectHelpType", ComponentType.List);
            ObjectHelpType.Title = new AdvObjectPart(User.Language.GetString("Help"));
            // Help and Boarding each pair a type list 4 wide with a text box 8 wide, both placed
            // directly in the base frame.
            ObjectHelpType.Data = Code.ToData(User, RunOption, typeof(HelpType));
            ObjectHelpType.AddAttribute(ItemAttribute.Width, 4);
            ObjectHelpType.Value = new ActionResult(Object.ObjectHelpType.ToString());

            AdvObjectItem ObjectHelp = BaseFrame.Items.Add("ObjectHelp", ComponentType.TextBox);
            ObjectHelp.Title = new AdvObjectPart(User.Language.GetString("Help"));
            ObjectHelp.AddAttribute(ItemAttribute.Width, 8);
            ObjectHelp.Value = new ActionResult(Object.ObjectHelp);
            ObjectHelp.Class.Append("sp-html");
            // The placeholder text shows only while the box is empty.
            ObjectHelp.ItemPlaceHolder = "Action";

            AdvObjectItem ObjectBoardingType = BaseFrame.Items.Add("ObjectBoardingType", ComponentType.List);
            ObjectBoardingType.Title = new AdvObjectPart(User.Language.GetString("Boarding"));
            ObjectBoardingType.Data = Code.ToData(User, RunOption, typeof(BoardingType));
            ObjectBoardingType.AddAttribute(ItemAttribute.Width, 4);
            ObjectBoardingType.Value = new ActionResult(Object.ObjectBoardingType.ToString());

            AdvObjectItem ObjectBoarding = BaseFrame.Items.Add("ObjectBoarding", ComponentType.TextBox);
            ObjectBoarding.Title = new AdvObjectPart(User.Language.GetString("Boarding"));
            ObjectBoarding.AddAttribute(ItemAttribute.Width, 8);
            ObjectBoarding.Value = new ActionResult(Object.ObjectBoarding);
            ObjectBoarding.Class.Append("sp-html");
            ObjectBoarding.ItemPlaceHolder = "Action";

            // Query Page
            AdvObjectItem QueryFrame = TabListQuery.Items.Add("QueryFrame", ComponentType.Division);
            QueryFrame.Items = new AdvObjectItems();

            AdvObjectItem DatabaseFrame = QueryFrame.Items.Add("DatabaseFrame", ComponentType.Division);
            DatabaseFrame.Items = new AdvObjectItems();

            // AddByDivision adds the header with class sp-c-12; the Wizard label inside has Target
            // Dialog and Name QueryWizard, the same id as the wizard panel added to the row below.
            AdvObjectItem HeaderValue = DatabaseFrame.Items.AddByDivision("HeaderValue", ComponentType.Division, "sp-c-12");
            HeaderValue.Items = new AdvObjectItems();
            HeaderValue.Class.Append("sp-header");
            AdvObjectItem Wizard = HeaderValue.Items.Add("Wizard", ComponentType.Label);
            Wizard.Title = new AdvObjectPart("Wizard");
            Wizard.Value = new ActionResult("Wizard");
            Wizard.AddAttribute(ItemAttribute.Target, Ultra_Role.Dialog);
            Wizard.AddAttribute(ItemAttribute.Name, "QueryWizard");
            Wizard.AddAttribute(ItemAttribute.Width, 4);
            Wizard.AddAttribute(ItemAttribute.Class, "sp-center");

            AdvObjectItem OptionRow = QueryFrame.Items.AddByDivision("OptionRow", ComponentType.Division, "sp-c-12");
            OptionRow.Items = new AdvObjectItems();
            // The option row holds two children side by side: the wizard panel and the query body.
            OptionRow.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Row);


            AdvObjectItem QueryWizard = OptionRow.Items.Add("QueryWizard", ComponentType.Division, HtmlDivisionType.Row);
            // ShowWizard is called with an empty JsonArray and its result becomes the division's
            // Value; the panel starts with sp-none and, like each code field here, has
            // ItemIsCompiled set to false.
            QueryWizard.Value = BaseStudio.ShowWizard(User, RunOption, new JsonArray());
            QueryWizard.Class.Append("sp-c-2 sp-none");
            QueryWizard.ItemIsCompiled = false;

            AdvObjectItem QueryBody = OptionRow.Items.Add("QueryBody", ComponentType.Division, HtmlDivisionType.Row);
            QueryBody.Class.Append("sp-auto sp-border");
            QueryBody.Items = new AdvObjectItems();

            AdvObjectItem ObjectQuery;
            // Each code field becomes an HtmlEditor of the matching kind (Sql here, Text, Js and
            // css below) only when the user's business exists and has HtmlEditor on; otherwise, a
            // null business included, a plain TextArea is used. The null test must come first
            // because Option is read from the same call.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                ObjectQuery = QueryBody.Items.Add("ObjectQuery", ComponentType.HtmlEditor, HtmlEditorType.Sql);
            else
                ObjectQuery = QueryBody.Items.Add("ObjectQuery", ComponentType.TextArea);

            ObjectQuery.Title = new AdvObjectPart(User.Language.GetString("Database"));
            ObjectQuery.Value = new ActionResult(Object.ObjectQuery);
            ObjectQuery.ItemIsCompiled = false;
            ObjectQuery.Class.Append("sp-html");
            ObjectQuery.Class.Append("sp-ht-7");

            // Text Page
            AdvObjectItem TextFrame = TabListText.Items.Add("TextFrame", ComponentType.Division);
            TextFrame.Items = new AdvObjectItems();

            //MultiLanguage Value
            AdvObjectItem ValueHeader = TextFrame.Items.Add("HeaderValue", ComponentType.Division, HtmlDivisionType.Row);
            // The Text tab repeats the Query tab's layout: a header row with Wizard, Check and
            // Template labels, each sp-c-4, then a row with a hidden wizard panel and the editor.
            ValueHeader.Items = new AdvObjectItems();
            ValueHeader.Class.Append("sp-header");
            AdvObjectItem ValueHeaderRaw = ValueHeader.Items.Add("HeaderRow", ComponentType.Division, HtmlDivisionType.Row);
            ValueHeaderRaw.Items = new AdvObjectItems();

            AdvObjectItem ValueWizard = ValueHeaderRaw.Items.AddByDivision("Wizard", ComponentType.Label, "sp-c-4");
            ValueWizard.Title = new AdvObjectPart("Wizard");
            ValueWizard.Value = new ActionResult("Wizard");
            ValueWizard.Class.Append("sp-left");
            ValueWizard.AddAttribute(ItemAttribute.Target, Ultra_Role.Dialog);
            ValueWizard.AddAttribute(ItemAttribute.Name, "ValueWizard");
            ValueWizard.AddAttribute(ItemAttribute.Width, 4);
            ValueWizard.AddAttribute(ItemAttribute.Class, "sp-center");

            AdvObjectItem ValueCheck = ValueHeaderRaw.Items.AddByDivision("Check", ComponentType.Label, "sp-c-4");
            ValueCheck.Title = new AdvObjectPart("Check");
            ValueCheck.Value = new ActionResult("Check");
            ValueCheck.Class.Append("sp-center");
            ValueCheck.AddAttribute(ItemAttribute.Width, 4);
            ValueCheck.AddAttribute(ItemAttribute.Class, "sp-center");

            AdvObjectItem ValueTemplate = ValueHeaderRaw.Items.AddByDivision("Template", ComponentType.Label, "sp-c-4");
            ValueTemplate.Title = new AdvObjectPart("Template");
            ValueTemplate.Value = new ActionResult("Template");
            ValueTemplate.Action = new ActionResult("/");
            ValueTemplate.Class.Append("sp-right");
            ValueTemplate.AddAttribute(ItemAttribute.Width, 4);
            ValueTemplate.AddAttribute(ItemAttribute.Class, "sp-center");

            AdvObjectItem ValueOptionRow = TextFrame.Items.AddByDivision("OptionRow", ComponentType.Division, "sp-c-12");
            ValueOptionRow.Items = new AdvObjectItems();
            ValueOptionRow.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Row);

            AdvObjectItem ValueWizardRow = ValueOptionRow.Items.Add("ValueWizard", ComponentType.Division, HtmlDivisionType.Row);
            // Same empty-wizard setup as the query panel, under the id ValueWizard to match the
            // Name on the Wizard label above.
            ValueWizardRow.Value = BaseStudio.ShowWizard(User, RunOption, new JsonArray());
            ValueWizardRow.Class.Append("sp-c-2 sp-none");
            ValueWizardRow.ItemIsCompiled = false;

            AdvObjectItem ValueBodyRow = ValueOptionRow.Items.Add("ValueBody", ComponentType.Division, HtmlDivisionType.Row);
            ValueBodyRow.Class.Append("sp-auto sp-border");
            ValueBodyRow.Items = new AdvObjectItems();
            AdvObjectItem ObjectValue;
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                ObjectValue = ValueBodyRow.Items.Add("ObjectValue", ComponentType.HtmlEditor, HtmlEditorType.Text);
            else
                ObjectValue = ValueBodyRow.Items.Add("ObjectValue", ComponentType.TextArea);
            ObjectValue.Class.Append("sp-html");
            ObjectValue.Class.Append("sp-ht-7");
            // ObjectValue may be null; then the editor keeps no value rather than throwing on
            // ToString.
            if (Object.ObjectValue != null)
                ObjectValue.Value = new ActionResult(Object.ObjectValue.ToString());

            ObjectValue.ItemIsCompiled = false;

            // Java Page
            AdvObjectItem JavaFrame = TabListJava.Items.Add("JavaFrame", ComponentType.Division, HtmlDivisionType.Row);
            // Script and style share one tab: each editor follows its own header row in the same
            // frame, script first.
            JavaFrame.Items = new AdvObjectItems();

            AdvObjectItem JavaHeader = JavaFrame.Items.Add("JavaHeader", ComponentType.Division, HtmlDivisionType.Row);
            JavaHeader.Value = new ActionResult("Java");
            JavaHeader.Class.Append("sp-header");

            AdvObjectItem ObjectJava;
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                ObjectJava = JavaFrame.Items.Add("ObjectJava", ComponentType.HtmlEditor, HtmlEditorType.Js);
            else
                ObjectJava = JavaFrame.Items.Add("ObjectJava", ComponentType.TextArea);
            ObjectJava.Title = new AdvObjectPart(User.Language.GetString("Java"));
            // Object.ObjectJava is passed straight in, with no null test, unlike ObjectValue
            // above.
            ObjectJava.Value = new ActionResult(Object.ObjectJava);
            ObjectJava.ItemIsCompiled = false;
            ObjectJava.Class.Append("sp-html");
            ObjectJava.Class.Append("sp-ht-5");

            // Css
            AdvObjectItem CssHeader = JavaFrame.Items.Add("CssHeader", ComponentType.Division, HtmlDivisionType.Row);
            CssHeader.Value = new ActionResult("Css");
            CssHeader.Class.Append("sp-header");

            AdvObjectItem ObjectCss;
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                ObjectCss = JavaFrame.Items.Add("ObjectCss", ComponentType.HtmlEditor, HtmlEditorType.css);
            else
                ObjectCss = JavaFrame.Items.Add("ObjectCss", ComponentType.TextArea);
            ObjectCss.Title = new AdvObjectPart(User.Language.GetString("Css"));
            ObjectCss.Value = new ActionResult(Object.ObjectCss);
            ObjectCss.Class.Append("sp-html");
            ObjectCss.Class.Append("sp-ht-5");
            ObjectCss.ItemIsCompiled = false;

            // Append
            AdvObjectItem AppendFrame = TabListAppend.Items.Add("AppendFrame", ComponentType.Frame);
            AppendFrame.Items = new AdvObjectItems();
            AppendFrame.Class.Append("sp-frame-flat");

            // Append.ObjectContent        
            AdvObjectItem ObjectContent = AppendFrame.Items.Add("ObjectContent", ComponentType.List);
            ObjectContent.Title = new AdvObjectPart(User.Language.GetString("ObjectContent"));
            ObjectContent.AddAttribute(ItemAttribute.Width, 6);
            ObjectContent.Value = new ActionResult(Object.ObjectContent);
            // Content types are given as literal strings through UltraData.Create, and the stored
            // ObjectContent is selected as text.
            ObjectContent.Data = UltraData.Create(User, RunOption, new string[] {
                "",
                "text/plain",
                "text/xml",
                "text/xsl",
                "text/json",
                "text/css",
                "application/xml",
                "application/xhtml+xml",
                "application/rss+xml",
                "application/json",
                "application/vnd.ms-excel",
                "application/javascript",
                "image/svg+xml" });

            // Append.ObjectCache
            AdvObjectItem ObjectCache = AppendFrame.Items.Add("ObjectCache", ComponentType.List);
            ObjectCache.Title = new AdvObjectPart(User.Language.GetString("ObjectCache"));
            ObjectCache.Data = Code.ToData(User, RunOption, typeof(ActionCache));
            ObjectCache.AddAttribute(ItemAttribute.Width, 6);
            // Cache is an enum like Platform and is cast to int before ToString, so the list
            // selects by number.
            ObjectCache.Value = new ActionResult(((int)(Object.ObjectCache)).ToString());

            // Append.ProgramId
            AdvObjectItem ProductId = AppendFrame.Items.Add("ProgramId", ComponentType.List);
            ProductId.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program list holds only entries chosen with ProgramChoice.OnlyProgram and
            // ProgramVisible.Visible.
            ProductId.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.OnlyProgram, ProgramVisible.Visible));
            ProductId.AddAttribute(ItemAttribute.Width, 6);
            // When the stored ProgramId equals the Code.UserProgram value and the user has a
            // current program, that program's id is selected instead; otherwise the stored id is
            // used as is. Program(RunOption) is called once to test and once to read.
            if ((Object.ProgramId == Code.UserProgram) && (User.Program(RunOption) != null))
                ProductId.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
            else
                ProductId.Value = new ActionResult(Object.ProgramId.ToString());

            // Append.ObjectGlobal
            AdvObjectItem ObjectGlobal = AppendFrame.Items.Add("ObjectGlobal", ComponentType.Boolean);
            ObjectGlobal.Title = new AdvObjectPart(User.Language.GetString("Global"));
            ObjectGlobal.AddAttribute(ItemAttribute.Width, 6);
            ObjectGlobal.Value = new ActionResult(Object.ObjectGlobal.ToString());

            // Append.ObjectOrder
            AdvObjectItem ObjectOrder = AppendFrame.Items.Add("ObjectOrder", ComponentType.TextBox);
            ObjectOrder.Title = new AdvObjectPart(User.Language.GetString("Order"));
            ObjectOrder.AddAttribute(ItemAttribute.Width, 6);
            ObjectOrder.Value = new ActionResult(Object.ObjectOrder.ToString());

            // Append.ObjectCode
            AdvObjectItem ObjectCode = AppendFrame.Items.Add("ObjectCode", ComponentType.TextBox);
            ObjectCode.Title = new AdvObjectPart(User.Language.GetString("Code"));
            ObjectCode.AddAttribute(ItemAttribute.Width, 6);
            // A stored code is kept; when it is null or empty the box is pre-filled from
            // Code.GetGuid(0, ""), so a new object already opens with a code, and CodeGen can
            // replace it.
            if (!string.IsNullOrEmpty(Object.ObjectCode))
                ObjectCode.Value = new ActionResult(Object.ObjectCode);
            else
                ObjectCode.Value = new ActionResult(Code.GetGuid(0, ""));

            ObjectCode.Items = new AdvObjectItems();

            AdvObjectItem CodeGen = ObjectCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Button);
            CodeGen.Title = new AdvObjectPart("...");
            // /platform/guid/ answers a new GUID, which goes into the field that Name names
            // (ObjectCode).
            CodeGen.Action = new ActionResult("/platform/guid/?result=ObjectCode");
            CodeGen.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Dialog);
            // The button opens in Dialog mode, unlike the Slide panels used by the other side
            // buttons.
            CodeGen.AddAttribute(ItemAttribute.Name, "ObjectCode");

            // Append.ObjectNote
            AdvObjectItem ObjectNote = AppendFrame.Items.Add("ObjectNote", ComponentType.TextArea);
            ObjectNote.Title = new AdvObjectPart(User.Language.GetString("Note"));
            ObjectNote.Class.Append("sp-html");
            ObjectNote.Value = new ActionResult(Object.ObjectNote);

            // Form.Buttons
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Group);
            Buttons.Items = new AdvObjectItems();

            // The two Save buttons are submits posting in Dialog mode under the Name
            // divSaveObjects; they differ only in label and in Back=true versus Back=false, and
            // both are added with the id Save.
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Language.GetString("[Language.SaveBack]"));
            Save.Action = new ActionResult("/save/?Back=true");
            Save.Class.Append(PlatformClass.Accent);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Name, "divSaveObjects");
            Save.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Dialog);

            AdvObjectItem SaveSave = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            SaveSave.Title = new AdvObjectPart(User.Language.GetString("[Language.Save]"));
            SaveSave.Action = new ActionResult("/save/?Back=false");
            SaveSave.Class.Append(PlatformClass.Accent);
            SaveSave.Class.Append("sp-btn-save");
            SaveSave.AddAttribute(ItemAttribute.Name, "divSaveObjects");
            SaveSave.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Dialog);

            // Refresh has no Action set, unlike the save buttons, and no Name or AjaxMode.
            AdvObjectItem Refresh = Buttons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Submit);
            Refresh.Title = new AdvObjectPart(User.Language.GetString("[Language.Load]"));
            Refresh.Class.Append(PlatformClass.Accent);
            Refresh.Class.Append("sp-btn-refresh");

            // Form.Fix
            AdvObjectItem SaveFix = Buttons.Items.Add("SaveFix", ComponentType.Division);
            // SaveFix is a division with class sp-f-fixed holding icon versions of the two saves,
            // with the same paths, Back values, Name and mode as the buttons.
            SaveFix.Items = new AdvObjectItems();
            SaveFix.Class.Append("sp-f-fixed");

            AdvObjectItem SaveIcon = SaveFix.Items.Add("SaveIcon", ComponentType.Link, HtmlButtonType.Submit);
            SaveIcon.Title = new AdvObjectPart(User.Title(Titles.Save));
            // ImgRole Vector is set on both save icons; their titles come from User.Title rather
            // than language keys.
            SaveIcon.Image = User.CreateIcon(RunOption, "/object/save.png");
            SaveIcon.Action = new ActionResult("/save/?Back=false");
            SaveIcon.Class.Append("sp-icon-large");
            SaveIcon.AddAttribute(ItemAttribute.ImgRole, Ultra_Model.Vector);
            SaveIcon.AddAttribute(ItemAttribute.Name, "divSaveObjects");
            SaveIcon.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Dialog);

            AdvObjectItem SaveIconBack = SaveFix.Items.Add("SaveIconBack", ComponentType.Link, HtmlButtonType.Submit);
            SaveIconBack.Title = new AdvObjectPart(User.Title(Titles.SaveAndBack));
            SaveIconBack.Image = User.CreateIcon(RunOption, "/object/Send.png");
            SaveIconBack.Action = new ActionResult("/save/?Back=true");
            SaveIconBack.Class.Append("sp-icon-large");
            SaveIconBack.AddAttribute(ItemAttribute.ImgRole, Ultra_Model.Vector);
            SaveIconBack.AddAttribute(ItemAttribute.Name, "divSaveObjects");
            SaveIconBack.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Dialog);

            // Detail and Option open pages for a saved record by ObjectId, so they are added only
            // when ObjectId is above zero.
            if (Object.ObjectId > 0)
            {
                AdvObjectItem SaveView = SaveFix.Items.Add("Detail", ComponentType.Link);
                SaveView.Title = new AdvObjectPart(User.Title(Titles.Detail));
                SaveView.Image = User.CreateIcon(RunOption, "/object/detail.png");
                SaveView.Action = User.CreateUrl(RunOption, "/admin/object/detail/?ObjectId=" + Object.ObjectId.ToString());
                SaveView.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Slide);
                SaveView.AddAttribute(ItemAttribute.Slide, 0.8);
                SaveView.AddAttribute(ItemAttribute.Height, 0.8);

                AdvObjectItem Option = SaveFix.Items.Add("Option", ComponentType.Link);
                Option.Title = new AdvObjectPart(User.Title(Titles.Option)); //option
                Option.Image = User.CreateIcon(RunOption, "/object/option.png");
                Option.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=" + Object.ObjectId.ToString());
                Option.AddAttribute(ItemAttribute.AjaxMode, Ultra_Type.Slide);
                Option.AddAttribute(ItemAttribute.Slide, 0.8);
                Option.AddAttribute(ItemAttribute.Height, 0.8);


            }

            // The form's last child is an empty division whose id matches the Name divSaveObjects
            // set on the form and on every save control.
            AdvObjectItem divSaveObjects = Form.Items.Add("divSaveObjects", ComponentType.Division);
            // ElementCompiler.Compile turns the tree into the returned result using
            // RunOption.DrawOption and an empty JsonArray.
            return ElementCompiler.Compile(User, RunOption, Page1, RunOption.DrawOption, new JsonArray());
        }
    }

    /// <summary>
    /// Builds the required Type list for one platform and returns it unattached. Options come from
    /// ObjectTypeHandler.GetObjectTypes for the platform number, read through the name, id and
    /// image columns, and the value selects ObjectType as text.
    /// </summary>
    static public AdvObjectItem ObjectTypeItem(AdvUser User, RunOption RunOption, int ObjectPlatform, int ObjectType)
    {
        AdvObjectItem Item = new AdvObjectItem("ObjectType", ComponentType.List);
        Item.AddAttribute(ItemAttribute.IsRequired, true);
        Item.AddAttribute(ItemAttribute.PlaceHolder, "");
        Item.AddAttribute(ItemAttribute.Depend, "0");
        Item.AddAttribute(ItemAttribute.Width, 6);
        Item.Class.Append("sp-html");
        Item.ItemTabIndex = 3;
        Item.Value = new ActionResult(ObjectType.ToString());
        // The Ultra link names ObjectStructure and the /admin/object/structure/ route, and
        // Callback is set at the end, wiring this list to the structure list as Platform is wired
        // to Type.
        Item.Ultra = ElementUltra.CreateLink("ObjectStructure", "/admin/object/structure/", "", "");
        Item.AddAttribute(ItemAttribute.TitleField, "ObjectTypeName");
        Item.AddAttribute(ItemAttribute.ValueField, "ObjectTypeId");
        Item.AddAttribute(ItemAttribute.ImageField, "ObjectTypeImage");
        Item.Data = ObjectTypeHandler.GetObjectTypes(User, RunOption, ObjectPlatform.ToString());
        // base Row
        AdvDataRow AbsoluteRow = new AdvDataRow();
        // Each fixed row is inserted at index 0, so the one inserted last ends on top: the order
        // is Systemic (0), base (-1), then the fetched types. Neither row has an ObjectTypeImage
        // column. Both inserts need Item.Data and its Table to be non-null; a null result from
        // GetObjectTypes would throw here.
        AbsoluteRow.Add("ObjectTypeId", "-1");
        AbsoluteRow.Add("ObjectTypeName", User.Language.GetString("base"));
        Item.Data.Table.Insert(0, AbsoluteRow);
        // Systemic Row
        AdvDataRow BaseRow = new AdvDataRow();
        // -1 is the id ObjectStructureItem checks to skip its lookup, so choosing base gives an
        // empty structure list; 0 has no such check.
        BaseRow.Add("ObjectTypeId", "0");
        BaseRow.Add("ObjectTypeName", User.Language.GetString("Systemic"));
        Item.Data.Table.Insert(0, BaseRow);
        Item.AddAttribute(ItemAttribute.Callback, true);
        return Item;
    }

    /// <summary>
    /// Builds the required Structure list for ObjectType and returns it unattached. Each option
    /// uses a structure's name as both caption and value, with its icon, and the stored
    /// ObjectStructure string selects the current one.
    /// </summary>
    static public AdvObjectItem ObjectStructureItem(AdvUser User, RunOption RunOption, int ObjectType, string ObjectStructure)
    {
        AdvObjectItem Item = new AdvObjectItem("ObjectStructure", ComponentType.List);
        Item.Class.Append("sp-html");
        Item.ItemTabIndex = 3;
        Item.Value = new ActionResult(ObjectStructure);
        Item.AddAttribute(ItemAttribute.IsRequired, true);
        Item.AddAttribute(ItemAttribute.PlaceHolder, "");
        Item.AddAttribute(ItemAttribute.Depend, "");
        Item.AddAttribute(ItemAttribute.Width, 6);
        Item.AddAttribute(ItemAttribute.TitleField, "Name");
        Item.AddAttribute(ItemAttribute.ValueField, "Value");
        Item.AddAttribute(ItemAttribute.ImageField, "Icon");
        // Data starts as an empty AdvData so the list exists even when no rows are added below.
        Item.Data = new AdvData();
        // -1, the base row of the type list, skips the lookup and leaves the list empty; every
        // other id, 0 included, is looked up.
        if (ObjectType != -1)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Application))
            {
                // The int id's text is joined into the query and only rows with Deleted=0 count;
                // SqlOption and the result are both disposed by their using blocks.
                using (AdvData Option = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select ObjectTypeName,ObjectPlatform from ObjectTypes where (ObjectTypeId=" + ObjectType.ToString() + ")and(Deleted=0)"))
                {
                    // Only the first row is read; if no live type has this id, Read is false and
                    // the list stays empty.
                    if (Option.Read())
                    {
                        string Category = Option["ObjectTypeName"].ToString();
                        int PlatformId;
                        // The platform column is read as text and parsed; if it is not an int,
                        // nothing is added.
                        if (int.TryParse(Option["ObjectPlatform"].ToString(), out PlatformId) == true)
                        {
                            UltraObjectItem CurrentObject;
                            // The type name is the key into one of four registries chosen by
                            // platform: WebService, WebApp and WebFrame each have their own, and
                            // any other number uses Application.Objects.
                            switch (PlatformId)
                            {
                                case (int)ObjectPlatform.WebService:
                                    CurrentObject = Application.ServiceObjects[Category];
                                    break;
                                case (int)ObjectPlatform.WebApp:
                                    CurrentObject = Application.AppObjects[Category];
                                    break;
                                case (int)ObjectPlatform.WebFrame:
                                    CurrentObject = Application.FrameObjects[Category];
                                    break;
                                default:
                                    CurrentObject = Application.Objects[Category];
                                    break;
                            }
                            // Either the object or its Structures may be null; each case leaves
                            // the list empty instead of failing.
                            if ((CurrentObject != null) && (CurrentObject.Structures != null))
                            {
                                foreach (ObjectStructure Structure in CurrentObject.Structures)
                                {
                                    AdvDataRow Row = new AdvDataRow();
                                    // Name and Value are the same, so a structure named List shows
                                    // List and posts List; the value is matched against
                                    // ObjectStructure by name.
                                    Row.Add("Name", Structure.StructureName);
                                    Row.Add("Value", Structure.StructureName);
                                    Row.Add("Icon", Structure.StructureIcon);
                                    Item.Data.Table.Add(Row);
                                }
                            }

                        }
                    }
                }
            }
        }
        // Returned unattached; Show adds it to the base frame.
        return Item;
    }
}
