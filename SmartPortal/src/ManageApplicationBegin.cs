/*
 * Serves the admin pages that manage per-language application "begin" records: a grid of all
 * records, a tabbed editor per language, an insert and edit form, delete confirmation, saving, and
 * JSON export of one or all records. Every request enters through Draw, which reads an action type
 * and dispatches to one handler; the id-bound actions (export, edit, delete) are reached only when
 * the request carries an ApplicationBeginId that parses as an int. Each page handler builds a tree
 * of AdvObjectItem components and passes it to ElementCompiler.Compile or UltraPage.ShowPage, and
 * record data comes from ApplicationBeginHandler. The static BaseUrl is shared by all handlers for
 * their links and form targets, so the buttons and forms built here route back through Draw.
 */
using System;
using Smart;

internal static class ManageApplicationBegin
{
    /// <summary>
    /// Computed once, when the type is first used, by combining the application's admin URL with
    /// the begin path; every link, form action and export target here starts from it.
    /// </summary>
    private static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl, "/Application/Begin/");
    /// <summary>
    /// Entry point. The action type comes from Code.GetActionType over the request parameters and
    /// BaseUrl. An empty action shows the grid, and "show", "insert", "save" and "exportall" need
    /// no id. Any other action needs a numeric ApplicationBeginId: with one, the action must be
    /// export, edit or delete, or the result is the File404 message; without one, or with one that
    /// fails to parse, a "not selected" note is shown.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int iValue;
        string strActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList() as JsonList, BaseUrl);
        switch (strActionType)
        {
            case "":
                return Show(User, RunOption, BaseDetail);
            case "show":
                return ShowBegin(User, RunOption, BaseDetail);
            case "insert":
                return InsertBegin(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail);
            default:
                // The id must be present and parse with Int32.TryParse; for example "12" yields
                // iValue 12, while "abc" or a missing key falls through to the NotSelected note
                // below.
                if (!BaseDetail.IsNull("ApplicationBeginId") && Int32.TryParse(BaseDetail["ApplicationBeginId"].ToString(), out iValue))
                {
                    // Reads the action type a second time with the same arguments and matches it
                    // only against the actions that need the parsed id.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList() as JsonList, BaseUrl))
                    {
                        case "export":
                            return Export(User, RunOption, BaseDetail, iValue);
                        case "edit":
                            return EditBegin(User, RunOption, BaseDetail, iValue);
                        case "delete":
                            return DeleteBegin(User, RunOption, BaseDetail, iValue);
                        // An action that is neither one of the id-free cases above nor export,
                        // edit or delete is answered with the File404 text, not with a page.
                        default:
                            return new ActionResult(User.Message(Messages.File404));
                    }
                }
                // Reached when the action needs an id but none could be parsed.
                return UltraPage.ShowNote(User, RunOption, ResultType.Exclamation, Titles.Page, Messages.NotSelected, new Enum[] { Suggestions.Data });
        }
    }
    /// <summary>
    /// Default view when no action is given: a toolbar with Back, Export and Insert buttons above
    /// the records grid from BeginList, both wrapped by UltraPage.ShowPage.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objBase = new AdvObjectItem("PageLinks", ComponentType.Section_TextList))
        {
            objBase.Items = new AdvObjectItems();
            AdvObjectItem objItem = objBase.Items.Add("Back", ComponentType.Button);
            // Back returns to the parent URL's detail page only when _Source equals "detail",
            // compared without regard to case; any other value, or none, goes to the fixed
            // settings path.
            if (String.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                objItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            else
                objItem.Action = User.CreateUrl(RunOption, "/admin/Application/setting/");
            objItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            objItem.Image = User.CreateIcon(RunOption, "/object/back.png");

            objItem = objBase.Items.Add("Export", ComponentType.Button, HtmlButtonType.Button);
            // Leads to Draw's "exportall" case, which serializes every record.
            objItem.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            objItem.Title = new AdvObjectPart(User.Language.GetString("Export"));
            objItem.Image = User.CreateIcon(RunOption, "/object/Export.png");

            objItem = objBase.Items.Add("insert", ComponentType.Button);
            objItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            objItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
            objItem.Image = User.CreateIcon(RunOption, "/object/insert.png");
            // The insert button is tied to the Insert access role through SetAccess.
            objItem.SetAccess(User, RunOption, AccessRole.Insert);

            // BeginList runs first, and its compiled grid becomes the page body.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Begin), BeginList(User, RunOption, BaseDetail), "Begin", String.Empty, String.Empty, objBase, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the records grid over every record returned by ApplicationBeginHandler.Loads, one row
    /// per record, with lookup combos for language and program and per-row edit, delete and export
    /// buttons. It is used as the body of Show.
    /// </summary>
    public static ActionResult BeginList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objBase = new AdvObjectItem("Grid", ComponentType.DataGrid))
        {
            objBase.Items = new AdvObjectItems();
            // The whole record set is loaded and converted for display; there is no paging or
            // filtering here.
            objBase.Data = ApplicationBeginHandler.Loads(User, RunOption).ToData(User, RunOption);

            AdvObjectItem objItem = objBase.Items.Add("Row", ComponentType.Label);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Number));
            // The bracketed inc(_Index) template fills the first column with a row number.
            objItem.Value = new ActionResult("[inc(_Index)]");
            objItem.ItemWidth = 35;
            objItem.Class.Append("sp-center");

            // Stored LanguageId values are shown as LanguageName by looking them up in the
            // application's language list; note that the form in BeginForm keys languages by
            // LanguageName instead.
            objItem = objBase.Items.Add("LanguageId", ComponentType.Cell_Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Language));
            objItem.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
            objItem.AddAttribute(ItemAttribute.DataTextField, "LanguageName");
            objItem.AddAttribute(ItemAttribute.DataValueField, "LanguageId");
            objItem.ItemWidth = 50;

            objItem = objBase.Items.Add("LanguageActive", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Active));
            objItem.ItemWidth = 50;

            objItem = objBase.Items.Add("BeginName", ComponentType.Label);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Name));
            objItem.ItemWidth = 150;
            // The free-text columns (name, title, themes, start page) set ItemIsCompiled to false,
            // whereas the program column below sets it to true.
            objItem.ItemIsCompiled = false;

            objItem = objBase.Items.Add("BeginTitle", ComponentType.Label);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Title));
            objItem.ItemWidth = 150;
            objItem.ItemIsCompiled = false;

            objItem = objBase.Items.Add("BeginThemes", ComponentType.Label);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Theme));
            objItem.ItemWidth = 150;
            objItem.ItemIsCompiled = false;

            objItem = objBase.Items.Add("BeginProgram", ComponentType.Cell_Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The grid resolves program ids against the application-wide program list filtered to
            // Program and Visible, while the edit form takes its program list from the user's
            // business with Possible and Invisible, so the two lists need not match.
            objItem.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.Visible));
            objItem.AddAttribute(ItemAttribute.DataTextField, "ProgramName");
            objItem.AddAttribute(ItemAttribute.DataValueField, "ProgramId");
            objItem.ItemWidth = 150;
            objItem.ItemIsCompiled = true;

            objItem = objBase.Items.Add("BeginPage", ComponentType.Label);
            objItem.Title = new AdvObjectPart(User.Title(Titles.StartPage));
            objItem.ItemWidth = 150;
            objItem.ItemIsCompiled = false;

            objItem = objBase.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // The bracketed field name stands for the row's ApplicationBeginId; that id is what
            // Draw parses before it routes to EditBegin.
            objItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationBeginId=[ApplicationBeginId]");
            objItem.ItemWidth = 30;
            // Edit is tied to the Update role and Delete to the Delete role; the export button
            // below calls no SetAccess.
            objItem.SetAccess(User, RunOption, AccessRole.Update);

            objItem = objBase.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            objItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ApplicationBeginId=[ApplicationBeginId]");
            objItem.ItemWidth = 30;
            objItem.SetAccess(User, RunOption, AccessRole.Delete);
            objItem.AddAttribute(ItemAttribute.Theme, Ultra_Type.Image);
            objItem.AddAttribute(ItemAttribute.Width, 0.6);
            objItem.AddAttribute(ItemAttribute.Height, 0.6);

            // Export works per row, through Draw's id-bound "export" case.
            objItem = objBase.Items.Add("export", ComponentType.Button, HtmlButtonType.Button);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Export));
            objItem.Action = User.CreateUrl(RunOption, BaseUrl, "/export/?ApplicationBeginId=[ApplicationBeginId]");
            objItem.ItemWidth = 30;

            // Compiled with the request parameters so that the grid is rendered in the context of
            // the current request.
            return ElementCompiler.Compile(User, RunOption, objBase, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Renders one tab per configured language. Only the tab of the selected language has its
    /// editor form built inline; the other tabs carry a URL that reloads this view with that
    /// language selected.
    /// </summary>
    public static ActionResult ShowBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objBase = new AdvObjectItem("TabList", ComponentType.Tab))
        {
            objBase.Items = new AdvObjectItems();
            // The selected language defaults to the user's language name and is overridden by a
            // non-empty Language parameter. When no parameter is given, EditBegin itself falls
            // back to Application.Language rather than to the user's language.
            string language = User.Language.LanguageName;
            if (!BaseDetail.IsNullOrEmpty("Language"))
                language = BaseDetail["Language"].ToString();
            foreach (Language lang in Application.Languages)
            {
                AdvObjectItem objItem = objBase.Items.Add(lang.LanguageName, ComponentType.Panel);
                objItem.Title = new AdvObjectPart(lang.LanguageTitle);
                objItem.Image = User.CreateIcon(RunOption, "/langs/" + lang.LanguageName + ".png");
                // Unlike the other links, this one is built from a fixed admin path rather than
                // from BaseUrl.
                objItem.Action = User.CreateUrl(RunOption, "/admin/Application/Begin/show/?language=" + lang.LanguageName);
                // Names are compared ignoring case, so "EN" selects the tab named "en"; if no
                // language matches, no tab gets content.
                if (String.Equals(lang.LanguageName, language, StringComparison.OrdinalIgnoreCase))
                    objItem.Value = EditBegin(User, RunOption, BaseDetail, -1);
                objItem.ItemIsCompiled = false;
            }
            return ElementCompiler.Compile(User, RunOption, objBase, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds the editor form for one record, pre-filled from Begin, and posts it back to BaseUrl
    /// so that Save receives the fields under the same names. It is shared by InsertBegin and
    /// EditBegin, which supply a new or a loaded record, and it returns the compiled form tree.
    /// </summary>
    public static ActionResult BeginForm(AdvUser User, RunOption RunOption, ApplicationBegin Begin, JsonList BaseDetail)
    {
        using (AdvObjectItem objBase = new AdvObjectItem("Page", ComponentType.Section, HtmlDivisionType.Container))
        {
            objBase.Items = new AdvObjectItems();
            objBase.Class.Append("sp-h-12");
            AdvObjectItem objForm = objBase.Items.Add("Form", ComponentType.Form);
            objForm.Items = new AdvObjectItems();
            // The form targets BaseUrl, so its submission goes through Draw again.
            objForm.Action = User.CreateUrl(RunOption, BaseUrl);
            objForm.Class.Append(PlatformClass.Indicator_Progress);
            
            // Language is the only field marked required, and Save refuses to store a record
            // without it.
            AdvObjectItem objItem = objForm.Items.Add("Language", ComponentType.Combo);
            // A record without a Language leaves the combo with no preselected value.
            if (Begin.Language != null)
                objItem.Value = new ActionResult(Begin.Language.LanguageName);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Language));
            objItem.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
            objItem.AddAttribute(ItemAttribute.DataTextField, "LanguageName");
            // Both text and value are LanguageName because Save resolves the posted value with
            // Application.Languages[name]; a LanguageId posted here would not match that lookup.
            objItem.AddAttribute(ItemAttribute.DataValueField, "LanguageName");
            objItem.ItemIsRequired = true;
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("LanguageActive", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Active));
            objItem.Value = new ActionResult(Begin.LanguageActive.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Switch.ToString());

            objItem = objForm.Items.Add("BeginName", ComponentType.String);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Name));
            objItem.Value = new ActionResult(Begin.BeginName);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.ItemIsCompiled = false;

            objItem = objForm.Items.Add("BeginTitle", ComponentType.String);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Title));
            objItem.Value = new ActionResult(Begin.BeginTitle);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.ItemIsCompiled = false;
            // The note under the field holds two small labels: a caption, and a clickable label
            // whose click runs set() with the field name and a bracketed token.
            objItem.Note = new AdvObjectPart();
            objItem.Note.Items = new AdvObjectItems();
            objItem.ItemIsCompiled = false;
            ObjectItem objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.Preview));
            objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.Item));
            objRefer.AddAttribute(ItemAttribute.OnClick, "set('BeginTitle','[Title]');");

            objItem = objForm.Items.Add("BeginProgram", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program choices come from the current user's business with the Possible and
            // Invisible filters, unlike the grid's program column.
            objItem.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Possible, ProgramVisible.Invisible);
            // BeginProgram is converted with ToString, so the combo's value must match the program
            // value field as text.
            objItem.Value = new ActionResult(Begin.BeginProgram.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("BeginPage", ComponentType.String);
            objItem.Title = new AdvObjectPart(User.Title(Titles.BeginPage));
            objItem.Value = new ActionResult(Begin.BeginPage);
            objItem.ItemIsCompiled = false;
            // The start page entry carries the IconTagsEntry platform class.
            objItem.Class.Append(PlatformClass.IconTagsEntry);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("BeginDescription", ComponentType.Cell_Text);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Description));
            objItem.Value = new ActionResult(Begin.BeginDescription);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.Class.Append("sp-hn-2");
            objItem.ItemIsCompiled = false;
            objItem.Note = new AdvObjectPart();
            objItem.Note.Items = new AdvObjectItems();
            objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.Metas));
            objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.Item));
            // The same caption-plus-clickable-label pattern as under BeginTitle, here putting the
            // Description token into BeginDescription; the keywords field below does this with the
            // Keywords token.
            objRefer.AddAttribute(ItemAttribute.OnClick, "set('BeginDescription','[Description]');");

            objItem = objForm.Items.Add("BeginKeywords", ComponentType.Cell_Text);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Keywords));
            objItem.Value = new ActionResult(Begin.BeginKeywords);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.Class.Append("sp-hn-2");
            objItem.ItemIsCompiled = false;
            objItem.Note = new AdvObjectPart();
            objItem.Note.Items = new AdvObjectItems();
            objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.MetaKeywords));
            objRefer = objItem.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Small);
            objRefer.Value = new ActionResult(User.Title(Titles.Item));
            objRefer.AddAttribute(ItemAttribute.OnClick, "set('BeginKeywords','[Keywords]');");

            objItem = objForm.Items.Add("BeginRobots", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Robots));
            objItem.Value = new ActionResult(Begin.BeginRobots);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            // The robots choices are these four fixed strings, each used as its own value, so a
            // stored value outside this list will not be one of the offered options.
            objItem.Data = UltraData.Create(User, RunOption, new string[] { "INDEX,FOLLOW", "NOINDEX,NOFOLLOW", "NOINDEX,FOLLOW", "INDEX,NOFOLLOW" });

            objItem = objForm.Items.Add("BeginGenerator", ComponentType.String);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Robots));
            objItem.Value = new ActionResult(Begin.BeginGenerator);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            objItem.ItemIsCompiled = false;

            // Statistics is the only field that spans 12 instead of 6 and carries the sp-html
            // class in addition to sp-hn-2.
            objItem = objForm.Items.Add("BeginStatistics", ComponentType.Cell_Text);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Statistics));
            objItem.Value = new ActionResult(Begin.BeginStatistics);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 12);
            objItem.Class.Append("sp-hn-2 sp-html");
            objItem.ItemIsCompiled = false;

            objItem = objForm.Items.Add("BeginThemes", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Themes));
            objItem.Value = new ActionResult(Begin.BeginThemes);
            objItem.Class.Append("sp-html");
            objItem.Data = ThemesCompiler.ToData(User, RunOption, true);
            // The theme list is marked for lazy loading.
            objItem.AddAttribute(ItemAttribute.LazyLoad, true);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("BeginEditor", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Editor));
            objItem.Value = new ActionResult(Begin.BeginEditor);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            // The editor options are built in a temporary JsonList that is disposed as soon as
            // UltraData.Create has converted it; the keys none, nic, ckeditor and tiny_mce are the
            // stored values and the labels come from Titles.
            using (JsonList jData = new JsonArray())
            {
                jData.Add("none", User.Title(Titles.Simple));
                jData.Add("nic", User.Title(Titles.NicEdit));
                jData.Add("ckeditor", User.Title(Titles.CKEditor));
                jData.Add("tiny_mce", User.Title(Titles.TinyMCE));
                objItem.Data = UltraData.Create(User, RunOption, jData);
            }
            objItem = objForm.Items.Add("BeginAccess", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Access));
            objItem.Value = new ActionResult(Begin.BeginAccess);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            // Access values are the strings "1", "2" and "3"; unlike the other combos, their
            // labels are fixed English text and not localized.
            using (JsonList jData = new JsonArray())
            {
                jData.Add("1", "Public");
                jData.Add("2", "Registered");
                jData.Add("3", "Special");
                objItem.Data = UltraData.Create(User, RunOption, jData);
            }
            // The status keys None, Design, Develop, Update and Disable are stored as they are;
            // only their labels are localized.
            objItem = objForm.Items.Add("BeginStatus", ComponentType.Combo);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Status));
            objItem.Value = new ActionResult(Begin.Status);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);
            using (JsonList jData = new JsonArray())
            {
                jData.Add("None", User.Title(Titles.None));
                jData.Add("Design", User.Title(Titles.Design));
                jData.Add("Develop", User.Title(Titles.Develop));
                jData.Add("Update", User.Title(Titles.Update));
                jData.Add("Disable", User.Title(Titles.Disable));
                objItem.Data = UltraData.Create(User, RunOption, jData);
            }

            // Each head-tag flag from here on is a check box whose value is the record's boolean
            // rendered with ToString.
            objItem = objForm.Items.Add("IsViewPortTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.ViewPortTag));
            objItem.Value = new ActionResult(Begin.IsViewPortTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsCompatibleEdge", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.CompatibleEdge));
            objItem.Value = new ActionResult(Begin.IsCompatibleEdge.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsBaseTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.BaseTag));
            objItem.Value = new ActionResult(Begin.IsBaseTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsCanonicalTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.CanonicalTag));
            objItem.Value = new ActionResult(Begin.IsCanonicalTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsShortLinkTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.ShortLinkTag));
            objItem.Value = new ActionResult(Begin.IsShortLinkTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsKeywordTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.KeywordTag));
            objItem.Value = new ActionResult(Begin.IsKeywordTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsLanguageTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.LanguageTag));
            objItem.Value = new ActionResult(Begin.IsLanguageTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsRssTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.RssTag));
            objItem.Value = new ActionResult(Begin.IsRssTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsCompatibleHTML5", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.CompatibleHTML5));
            objItem.Value = new ActionResult(Begin.IsCompatibleHTML5.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsSearchTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.SearchTag));
            objItem.Value = new ActionResult(Begin.IsSearchTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsOpenGraphTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.OpenGraphTag));
            objItem.Value = new ActionResult(Begin.IsOpenGraphTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("IsTwitterTag", ComponentType.Check);
            objItem.Title = new AdvObjectPart(User.Title(Titles.TwitterTag));
            objItem.Value = new ActionResult(Begin.IsTwitterTag.ToString());
            objItem.AddAttribute(ItemAttribute.ContainerClass, 6);

            objItem = objForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit_Post);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            // The "/save/" action reaches Draw's "save" case and so Save.
            objItem.Action = new ActionResult("/save/");
            objItem.Class.Append(PlatformClass.Primary);
            objItem.Class.Append(PlatformClass.State_Position);
            // The AjaxView attribute names divMessageSave, the section added right after this
            // button, as the target of the response; Save returns the JavaScript notice that
            // appears there.
            objItem.AddAttribute(ItemAttribute.AjaxView, "divMessageSave");
            objItem.AddAttribute(ItemAttribute.Theme, Ultra_Type.CSS);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 12);

            objItem = objForm.Items.Add("divMessageSave", ComponentType.Section);
            objItem.AddAttribute(ItemAttribute.ContainerClass, 12);

            // Unlike the other pages, this one receives the request list already extracted as a
            // JsonList.
            return ElementCompiler.Compile(User, RunOption, objBase, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Shows an empty form for a new record under a toolbar whose Back button returns to the grid.
    /// The new record is created for the application's default language, and saving it goes through
    /// Save like any edit.
    /// </summary>
    public static ActionResult InsertBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objBase = new AdvObjectItem("PageLinks", ComponentType.Section_TextList))
        {
            objBase.Items = new AdvObjectItems();
            AdvObjectItem objItem = objBase.Items.Add("Back", ComponentType.Button);
            objItem.Action = User.CreateUrl(RunOption, BaseUrl);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            objItem.Image = User.CreateIcon(RunOption, "/object/back.png");

            // A fresh ApplicationBegin for Application.Language gives the form its defaults, and
            // Language is prefilled from it.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Page), BeginForm(User, RunOption, new ApplicationBegin(Application.Language.LanguageId), BaseDetail.GetList()), "", String.Empty, String.Empty, objBase, BaseDetail);
        }
    }
    /// <summary>
    /// Chooses which record to edit, then shows it in BeginForm, or shows an IdNotFound note. With
    /// an ApplicationBeginId parameter it loads by the id argument; without one it looks the record
    /// up by language and, if none exists yet, starts a new record for that language, so the tabbed
    /// view can always open a form for a known language.
    /// </summary>
    public static ActionResult EditBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationBeginId)
    {
        ApplicationBegin applicationBegin = null;
        // The parameter's presence decides the path, but the id used is the method argument, which
        // is -1 when the call comes from ShowBegin.
        if (!BaseDetail.IsNullOrEmpty("ApplicationBeginId"))
            applicationBegin = ApplicationBeginHandler.Load(User, RunOption, ApplicationBeginId);
        else
        {
            Language lang = Application.Language;
            // A Language parameter overrides Application.Language; an unknown name is caught by
            // the null checks below.
            if (BaseDetail["Language"] != null)
                lang = Application.Languages[BaseDetail["Language"].ToString()];
            // Get fetches the record stored for this language id, if any.
            if (lang != null)
                applicationBegin = ApplicationBeginHandler.Get(User, RunOption, lang.LanguageId);
            // When the language has no stored record yet, a new one for that language is used, so
            // the form appears anyway and Save will store it.
            if (applicationBegin == null && lang != null)
                applicationBegin = new ApplicationBegin(lang.LanguageId);
        }
        if (applicationBegin != null)
        {
            using (AdvObjectItem objBase = new AdvObjectItem("PageLinks", ComponentType.Section_TextList))
            {
                objBase.Items = new AdvObjectItems();
                AdvObjectItem objItem = objBase.Items.Add("Back", ComponentType.Button);
                objItem.Action = User.CreateUrl(RunOption, BaseUrl);
                objItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                objItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Page), BeginForm(User, RunOption, applicationBegin, BaseDetail.GetList()), "", String.Empty, String.Empty, objBase, BaseDetail);
            }
        }
        // Reached when the id load returns nothing, or when the language lookup yields no
        // language.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Page), User.Message(Messages.IdNotFound), String.Empty);
    }
    /// <summary>
    /// Runs in two passes. Without a Confirm parameter it renders a small form that reposts the id
    /// with Confirm set to true; with a non-empty Confirm it deletes the record. An empty Confirm
    /// is refused with a NoOptionSelect message. Access is checked before either pass.
    /// </summary>
    public static ActionResult DeleteBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationBeginId)
    {
        // A user without the Delete role gets a warning result through ShowProlog and never sees
        // the confirmation.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "DeleteObject", User.Title(Titles.Operation), User.Message(Messages.AccessToThisMethodIsDenied));
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"].ToString() != String.Empty)
            {
                // Only this pass changes data; the result type decides between the redirect and
                // the error notice.
                SqlResult res = ApplicationBeginHandler.Delete(User, RunOption, ApplicationBeginId);
                if (res.ResultType == ResultType.Successful)
                {
                    // With a ReturnURL parameter the reply is just the text "1" instead of a
                    // redirect script; its value is not used.
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");
                    // Sends the browser back to the grid at BaseUrl.
                    return JavaScript.ShowPage(BaseUrl);
                }
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, res);
            }
            return new ActionResult(User.Message(Messages.NoOptionSelect));
        }
        using (AdvObjectItem objConfirm = new AdvObjectItem("Page", ComponentType.Section))
        {
            objConfirm.Items = new AdvObjectItems();

            AdvObjectItem objForm = objConfirm.Items.Add("Form", ComponentType.Form);
            objForm.Items = new AdvObjectItems();
            objForm.Action = User.CreateUrl(RunOption, BaseUrl);

            // The hidden Confirm and ApplicationBeginId fields make the repost reach Draw's
            // id-bound "delete" case and the confirmed branch above.
            AdvObjectItem objItem = objForm.Items.Add("Confirm", ComponentType.Field);
            objItem.Value = new ActionResult("true");
            objItem = objForm.Items.Add("ApplicationBeginId", ComponentType.Field);
            objItem.Value = new ActionResult(ApplicationBeginId.ToString());
            objItem = objForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit_Post);
            objItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            objItem.Action = new ActionResult("/delete/");
            objItem.AddAttribute(ItemAttribute.Theme, Ultra_Type.CSS);
            // The result of the delete request is shown in the Message section added just below.
            objItem.AddAttribute(ItemAttribute.AjaxView, "Message");
            objItem = objConfirm.Items.Add("Message", ComponentType.Section);
            return ElementCompiler.Compile(User, RunOption, objConfirm, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Stores a posted form. A Language parameter is required and must name a configured language;
    /// the record is built from the posted fields, given the resolved Language, and saved through
    /// ApplicationBeginHandler. After a successful save the application's begin settings are
    /// reloaded, and every outcome is returned as a JavaScript notice for the form's message area.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["Language"] != null)
        {
            // The language is looked up by the posted name, matching the LanguageName value used
            // by the form's combo.
            Language lang = Application.Languages[BaseDetail["Language"].ToString()];
            if (lang != null)
            {
                ApplicationBegin applicationBegin = new ApplicationBegin(BaseDetail.GetList() as JsonList);
                // The resolved Language object replaces whatever the constructor took from the
                // posted list.
                applicationBegin.Language = lang;
                SqlResult res = ApplicationBeginHandler.Save(User, RunOption, applicationBegin);
                if (res.ResultType == ResultType.Successful)
                {
                    // Reloads the begin settings after the save, before the success notice is
                    // returned.
                    ApplicationInitial.InitialAplicationBegin(User, RunOption);
                    // The success notice also carries the ReloadPage message, since an already
                    // loaded page is not refreshed by the save itself.
                    return JavaScript.ShowNotice(User, LogType.Successful, Titles.Operation, Messages.DataSaved).Append(User.Message(Messages.ReloadPage));
                }
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, res);
            }
            // The posted language name matches no configured language.
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.NoLanguageAvailable);
        }
        // No Language parameter was posted at all.
        return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.NoLanguageSelected);
    }
    /// <summary>
    /// Exports a single record as JSON shaped as an object whose "Begins" list holds one object. A
    /// missing record yields an IdNotFound note, and a failed serialization shows the ActionMessage
    /// that SaveToJson reported.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationBeginId)
    {
        // Both the loaded record and the serialized Json are disposed when the export returns.
        using (ApplicationBegin applicationBegin = ApplicationBeginHandler.Load(User, RunOption, ApplicationBeginId))
        {
            if (applicationBegin == null)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Page), User.Message(Messages.IdNotFound), String.Empty);
            // SaveToJson signals failure by returning null and describes it in objResult.
            using (Json jBegin = ApplicationBeginHandler.SaveToJson(User, RunOption, applicationBegin, out ActionMessage objResult))
            {
                if (jBegin == null)
                    return UltraPage.ShowError(User, RunOption, objResult);
                // Builds {"Begins": [ {...} ]}, the same outer shape that ExportAll produces with
                // more entries.
                Json jResult = new Json();
                JsonItem objRun = jResult.Add("Begins", "");
                objRun.Type = DataType.List;
                objRun.Items = new JsonArray();
                // The list entry is given an empty name and the Object type, and the record's
                // serialized items become its contents.
                JsonItem objExport = objRun.Items.Add("", "");
                objExport.Type = DataType.Object;
                objExport.Items = jBegin.ToArray();
                // Renders the JSON text on a page titled with the begin title, with BaseUrl passed
                // for both URL arguments.
                return PortalPage.ShowJson(User, RunOption, jResult.ToString() , Titles.Begin, BaseUrl, BaseUrl, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Exports every record into one "Begins" list, one object per record in load order. When no
    /// records exist, the list is empty; when any record fails to serialize, the whole export stops
    /// and that record's error is shown, so partial output is never returned.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ApplicationBegins applicationBegins = ApplicationBeginHandler.Loads(User, RunOption))
        {
            Json jResult = new Json();
            JsonItem objRun = jResult.Add("Begins", "");
            objRun.Type = DataType.List;
            objRun.Items = new JsonArray();
            // Each record's Json is disposed at the end of its iteration, after its items are
            // wrapped in a new JsonObject for the list.
            foreach (ApplicationBegin applicationBegin in applicationBegins)
            {
                using (Json jBegin = ApplicationBeginHandler.SaveToJson(User, RunOption, applicationBegin, out ActionMessage objResult))
                {
                    // A null Json ends the export at once through ShowError, discarding the
                    // entries already added.
                    if (jBegin != null)
                    {
                        JsonItem objExport = objRun.Items.Add("", "");
                        objExport.Type = DataType.Object;
                        objExport.Items = new JsonObject(jBegin.ToArray());
                    }
                    else
                        return UltraPage.ShowError(User, RunOption, objResult);
                }
            }
            // Shown the same way as the single export, with the same title and BaseUrl arguments.
            return PortalPage.ShowJson(User, RunOption, jResult.ToString(), Titles.Begin, BaseUrl, BaseUrl, BaseDetail);
        }
    }
}
