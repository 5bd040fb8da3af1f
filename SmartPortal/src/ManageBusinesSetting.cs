/*
 * Renders and handles the admin pages for business settings. Draw turns the request into an action
 * name with Code.GetActionType relative to BaseUrl and hands it to one page builder. Most builders
 * fill a tree of AdvObjectItem components with titles, actions, data and attributes, compile it
 * with ElementCompiler.Compile, and often wrap the output in UltraPage.ShowPage with a link bar of
 * buttons. Record-level actions (detail, edit, delete, export) need a BusinessSettingId that
 * parses as an integer and load the record through BusinessSettingHandler. Save, edit and delete
 * check the user's access role before doing anything else. The three Initial* methods add setting
 * pages and their items to Application.SettingPages, which ShowCategory and SearchSetting later
 * read and render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using SmartPortal.Model;
using SmartPlatform;
using SmartPortal;
using System.Reflection.Metadata;

/// <summary>
/// Static class with no per-request state: every method takes the user, run options and request
/// parameters as arguments, and the only shared field is BaseUrl.
/// </summary>
public static class ManageBusinesSetting
{
    /// <summary>
    /// Built once, when the type is initialised, from Application.DefaultAdminUrl. A later change
    /// to DefaultAdminUrl does not reach it. Draw and Show use it to parse the action name, Show
    /// and Export use it as a page URL, and the edit column in ListSettings builds its link from
    /// it.
    /// </summary>
    private static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl , "/business/setting/");
    /// <summary>
    /// Entry point for the business setting pages. BusinessId comes from the caller and is passed
    /// on unchanged to Show, Save, ListSettings and Export, which scope the page title, the saved
    /// record, the grid data and the export to that business.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {

        // The action name is whatever follows BaseUrl in the request. An empty name means the bare
        // settings URL and leads to the main page.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(),BaseUrl);
        switch (ActionType)
        {
            // No action segment: the main page with the category navigation and either the summary
            // or a category body.
            case "":
                return ManageBusinesSetting.Show(User, RunOption, BaseDetail, BusinessId);
            // The named actions below are routed without a BusinessSettingId and do not check one
            // here. Each handler reads what it needs from BaseDetail itself.
            case "summary":
                return ManageBusinesSetting.SummarySetting(User, RunOption, BaseDetail);
            case "search":
                return ManageBusinesSetting.SearchSetting(User, RunOption, BaseDetail);
            // Reached when the form built by DetailSetting posts "/save/". Save checks the fields
            // it needs on its own.
            case "save":
                return ManageBusinesSetting.Save(User, RunOption, BaseDetail, BusinessId);
            case "list":
                return ManageBusinesSetting.ListSettings(User, RunOption, BaseDetail, BusinessId);
            case "reviewuser":
                return ManageBusinesSetting.ReviewUserSettings(User, RunOption, BaseDetail);
            case "advance":
                return ManageBusinesSetting.AdvanceSetting(User, RunOption, BaseDetail);
            // Only shows the empty entry form. The actual write happens later through the "save"
            // case.
            case "insert":
                return ManageBusinesSetting.InsertSetting(User, RunOption, BaseDetail);
            case "update":
                return ManageBusinesSetting.UpdateSetting(User, RunOption, BaseDetail);
            case "import":
                return ManageBusinesSetting.Import(User, RunOption, BaseDetail);


            // Any other action name counts as a record-level action, but only when
            // BusinessSettingId is present and parses as an integer. For example
            // "BusinessSettingId=abc" fails TryParse and falls through to the not-found note at
            // the end.
            default:
                int BusinessSettingId;
                if (!BaseDetail.IsNull("BusinessSettingId") && int.TryParse(BaseDetail["BusinessSettingId"].ToString(), out BusinessSettingId))
                {
                    // The action name is computed again, with the same arguments, before the inner
                    // switch picks the record action.
                    ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                    switch (ActionType)
                    {
                        // The read-only view of one record.
                        case "detail":
                            return ManageBusinesSetting.ShowSetting(User, RunOption, BaseDetail, BusinessSettingId);

                        case "edit":
                            return ManageBusinesSetting.EditSetting(User, RunOption, BaseDetail, BusinessSettingId);
                        // The same case serves both steps of a delete. DeleteSetting tells them
                        // apart by the Confirm parameter.
                        case "delete":
                            return ManageBusinesSetting.DeleteSetting(User, RunOption, BaseDetail, BusinessSettingId);
                        // Export first loads the record by its id only to learn its SettingName.
                        // Export then loads again by BusinessId and that name.
                        case "export":
                            // The return sits inside the using, so the loaded record is disposed
                            // only after Export has produced its result.
                            using (BusinessSetting ExportSetting = BusinessSettingHandler.Load(User, RunOption, BusinessSettingId))
                            {
                                if (ExportSetting == null)
                                {
                                    // The id parsed but no record came back for it.
                                    return UltraPage.ShowNote(User, RunOption, ResultType.WrongInput, Titles.Event, Messages.BusinessSettingNotFound, new Enum[] { Suggestions.SelectOrInsert });
                                }
                                // Passes the BusinessId given to Draw, not the one stored on the
                                // loaded record.
                                return Export(User, RunOption, BaseDetail, BusinessId, ExportSetting.SettingName);
                            }
                        default:
                            // An unknown record action returns a plain message, not a full page.
                            return new ActionResult(User.Message(Messages.ActionNotFound));
                    }
                }

                // Reached when BusinessSettingId is missing or is not an integer, whatever the
                // action name was.
                return UltraPage.ShowNote(User, RunOption, ResultType.WrongInput, Titles.Event, Messages.BusinessSettingNotFound, new Enum[] { Suggestions.SelectOrInsert });
        }
    }

    /// <summary>
    /// Builds the main settings page in three layers. First the body: the summary, or the category
    /// named by the action. Then ShowSetting wraps the body in the category navigation, placing it
    /// in the divSetting section. Last, UltraPage.ShowPage adds the page title and the Back,
    /// Restart and Update links.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // An empty action name gives the summary. Any other value is passed to ShowCategory as a
        // category or page name.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        ActionResult Result;
        if (string.IsNullOrEmpty(ActionType))
        {
            Result = ManageBusinesSetting.SummarySetting(User, RunOption, BaseDetail);
        }
        else {
            Result = ShowCategory(User, RunOption, BaseDetail, ActionType);

        }
        
        // The link bar lives only for the ShowPage call below. Because the return is inside the
        // using, it is disposed after the page is built.
        using (AdvObjectItem PageLinks = new AdvObjectItem(Direction.PageLinks, ComponentType.AdvLinkBar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Back = PageLinks.Items.Add("back", ComponentType.AdvButton);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            // The Back target depends on the current program. When the current program is the
            // platform itself, Back leads to the platform settings; otherwise it leads to the
            // application list.
            if (User.Program(RunOption).ProgramId == Platform.PlatformId)
            {
                Back.Action = new ActionResult(Application.DefaultAdminUrl + "platform/setting/");
            }
            else
            {
                Back.Action = new ActionResult(Application.DefaultAdminUrl + "application/");
            }
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The variable Back is reused for the Restart and Update buttons. Each Add creates a
            // new item in PageLinks, so the earlier buttons stay in place.
            Back = PageLinks.Items.Add("Restart", ComponentType.AdvButton);
            Back.Action = new ActionResult(Application.DefaultAdminUrl + "Restart/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Restart));
            Back.Image = User.CreateIcon(RunOption, "/object/Restart.png");

            Back = PageLinks.Items.Add("Update", ComponentType.AdvButton);
            Back.Action = new ActionResult(Application.DefaultAdminUrl + "Update/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Update));
            Back.Image = User.CreateIcon(RunOption, "/object/Update.png");
            // The title is the localised "page of" text, a colon, and the title that
            // Code.GetBusinessTitle returns for the business passed to Draw.
            string PageTitle = User.Title(Titles.PageOf) + ":" + Code.GetBusinessTitle( BusinessId);
            // Passes an empty CategoryName, so none of the navigation rows is marked as selected
            // here. Result is the body chosen above and becomes the content of divSetting.
            return UltraPage.ShowPage(User, RunOption, ManageBusinesSetting.BaseUrl, PageTitle, ManageBusinesSetting.ShowSetting(User, RunOption, BaseDetail, "", Result), Direction.Setting, "/admin/setting/advance/", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the summary body as three centred divisions. The first is the user element, given
    /// only its element type and no value. The second is the current program's title, localised
    /// through the user's language. The third is the platform version.
    /// </summary>
    private static ActionResult SummarySetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvForm))
        {
            Page.Items = new AdvObjectItems();

            // The item returned here is replaced on the next line without any property being set.
            // What the division shows comes from its element type alone.
            AdvObjectItem Item = Page.Items.AddByDivision("User", SystemElementType.Information, "sp-center");
            Item = Page.Items.AddByDivision("Program", ComponentType.AdvNone, "sp-center");
            Item.Value = new ActionResult(User.Language.GetString(User.Program(RunOption).ProgramTitle));
            Item = Page.Items.AddByDivision("Platform", ComponentType.AdvNone, "sp-center");
            Item.Value = new ActionResult( Platform.PlatformVersion);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds the navigation frame around a body. It creates an in-memory table of categories, then
    /// a Toggle element. Inside the Toggle, a navigation row holds a search form and a list of
    /// category links, and a divSetting division holds Result. Search results and category links
    /// both refresh only divSetting, so the navigation stays on screen.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName,ActionResult Result)
    {
        using (AdvData Data = new AdvData())
        {
            // The Program row is added only when the current program has setting pages of its own.
            // When it is added, it comes first in the list.
            if (User.Program(RunOption).SettingPages.Count > 0)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("CategoryName", "Program");
                Row.Add("CategoryTitle", User.Title(Titles.Program));
                Row.Add("CategoryNote", "Check and Run");
                Row.Add("CategoryUrl", Application.DefaultAdminUrl + "Setting/Program/");
                Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/program.png"));
                // CategorySelect is compared case-insensitively, so "PROGRAM", "Program" and
                // "program" all mark this row as selected.
                Row.Add("CategorySelect", (string.Equals(CategoryName, "program", StringComparison.OrdinalIgnoreCase)));
                Data.Table.Add(Row);
            }
            // One row per ActionCategory name, in the enum's declaration order. For Advanced, the
            // URL is Application.DefaultAdminUrl followed by "setting/Advanced/".
            foreach (string ActionCategoryName in Enum.GetNames(typeof(ActionCategory)))
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("CategoryName", ActionCategoryName);
                Row.Add("CategoryTitle", User.Language.GetString(ActionCategoryName));
                Row.Add("CategoryNote", "Check and Run");
                Row.Add("CategoryUrl", Application.DefaultAdminUrl + "setting/" + ActionCategoryName + "/");
                Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/website.png"));
                // At most the one row whose name matches CategoryName gets a true CategorySelect.
                // With an empty CategoryName, as Show passes, no row is selected.
                Row.Add("CategorySelect", (string.Equals(CategoryName, ActionCategoryName, StringComparison.OrdinalIgnoreCase)));
                Data.Table.Add(Row);

            }
            // The table is filled in memory, not by a query, so its result type is set by hand to
            // Successful.
            Data.SqlResult.ResultType = ResultType.Successful;
            using (AdvObjectItem Toggle = new AdvObjectItem("Toggle", SystemElementType.Display))
            {
                Toggle.Items = new AdvObjectItems();

                // Navigation Section
                AdvObjectItem Navigation = Toggle.Items.Add("Navigation", ComponentType.AdvDivision, HtmlDivisionType.MainDivision);
                // Two CSS classes are appended to the navigation row: "sp-bg-context" and
                // "sp-hn-12".
                Navigation.Items = new AdvObjectItems();
                Navigation.Class.Append("sp-bg-context");
                Navigation.Class.Append("sp-hn-12");

                AdvObjectItem leftDiv = Navigation.Items.Add("", ComponentType.AdvDivision, HtmlDivisionType.MainDivision);
                leftDiv.Items = new AdvObjectItems();
                leftDiv.Class.Append("sp-c-12");


                // The form posts to /admin/setting/. The search box's "/search/" action reaches
                // Draw's "search" case, where SearchSetting reads the box's "Text" value. The
                // answer is placed in divSetting.
                AdvObjectItem Form = leftDiv.Items.Add("Search", ComponentType.AdvForm, HtmlFormType.Form);
                Form.Action = User.CreateUrl(RunOption, "/admin/setting/");
                Form.Items = new AdvObjectItems();
                Form.Class.Append(PlatformClass.rp);

                AdvObjectItem TextBox = Form.Items.Add("Text", ComponentType.AdvSearchBox);
                TextBox.Title = new AdvObjectPart(User.Title(Titles.Search));
                TextBox.Action = new ActionResult("/search/");
                TextBox.AddAttribute(ItemAttribute.RefreshSection, "divSetting");
                TextBox.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CNI);


                AdvObjectItem rightDiv = Navigation.Items.Add("", ComponentType.AdvDivision, HtmlDivisionType.MainDivision);
                rightDiv.Items = new AdvObjectItems();
                rightDiv.Class.Append("sp-c-12");

                // The list view is bound to the category table built above. The bracketed names in
                // its action, image and attributes match the column keys added to each row:
                // CategoryUrl, CategoryImage and CategoryTitle.
                AdvObjectItem LinkBar = rightDiv.Items.Add("List", ComponentType.AdvListView, HtmlListViewType.ListViewInlineBasicLinks);
                LinkBar.Data = Data;
                LinkBar.Action = new ActionResult("[CategoryUrl]");
                LinkBar.Image = new AdvObjectImage("[CategoryImage]");
                LinkBar.AddAttribute(ItemAttribute.Name, "[CategoryTitle]");
                LinkBar.AddAttribute(ItemAttribute.Value, "[CategoryTitle]");
                LinkBar.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Direct);
                LinkBar.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Self.ToString());
                // Same target as the search box: only the divSetting division is refreshed.
                LinkBar.AddAttribute(ItemAttribute.RefreshSection, "divSetting");

                // This is the division that the search box and the link list refresh. On first
                // render it holds the body that the caller passed in.
                AdvObjectItem toggleDiv = Toggle.Items.Add("divSetting", ComponentType.AdvDivision);
                toggleDiv.Value  = Result;
                return ElementCompiler.Compile(User, RunOption, Toggle, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Resolves one name to setting content. Slashes around the name are trimmed. The checks then
    /// run in order: "program" gives the current program's own setting pages; a name that parses as
    /// an ActionCategory gives the application pages of that category; a name that matches a
    /// registered page key gives that page. Anything else gives a not-found message.
    /// </summary>
    private static ActionResult ShowCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName)
    {
        // Slashes are removed only when the name both starts and ends with one. "/advanced/"
        // becomes "advanced", while "/advanced" stays as it is and then fails the enum parse.
        if (CategoryName.StartsWith("/") && CategoryName.EndsWith("/"))
        {
            CategoryName = CategoryName.Substring(1, CategoryName.Length - 2);
        }
        ActionResult Result = new ActionResult(ResultType.Successful);
        if (string.Equals(CategoryName, "program", StringComparison.OrdinalIgnoreCase))
        {
            Result.Append(User.Program(RunOption).SettingPages.ShowCategory(User, RunOption, BaseDetail));

        }
        else if (Enum.TryParse(CategoryName, true, out ActionCategory BaseActionCategory))
        {
            Result.Append(Application.SettingPages.ShowCategory(User, RunOption, BaseDetail, BaseActionCategory));
        }
        else if (Application.SettingPages["/" + CategoryName.ToLower() + "/"] != null)
        {
            // This branch replaces Result rather than appending to it, so the page content is
            // returned exactly as ShowPage produced it.
            Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "/" + CategoryName.ToLower() + "/");
      
        }
        
        else { Result.Append(User.Message(Messages.SettingNotFound)); }
        // An empty result, for example a category with nothing to show, becomes an invalid-format
        // note that tells the user to contact the system manager.
        if(Result.Length==0)
        {
            Result = UltraPage.ShowNote(User, RunOption, ResultType.FormatInvalid, Titles.Event, Messages.InvalidFormat, new Enum[] { Suggestions.ContactSystemManager });
        }
        return Result;
    }

    /// <summary>
    /// Renders the setting pages that match the search text. A page matches when its SettingName
    /// contains the text, or when any of its items' ItemName contains it, ignoring case. Matching
    /// pages are copied into a new collection. An empty or missing text uses every registered page.
    /// Which pages are shown also depends on SettingType, checked against the current program.
    /// </summary>
    private static ActionResult SearchSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ProgramSettingPages Pages = new ProgramSettingPages();
        // The search box posts its value under the key "Text". The same key is read by
        // ListSettings to refill its own box.
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            string Text = BaseDetail["Text"].ToString().ToLower();
            foreach (ProgramSettingPage Page in Application.SettingPages)
            {
                // A match on the page name adds the page at once, without looking at its items.
                if (Page.SettingName.Contains(Text, StringComparison.OrdinalIgnoreCase))
                {
                    // The page is copied through its constructor into the result collection.
                    Pages.Add(new ProgramSettingPage(Page));
                }
                else
                {
                    bool Add = false;
                    // The loop runs over every item even after a hit. One matching item is enough
                    // to add the page once.
                    foreach (ProgramSettingPageItem Item in Page.Items)
                    {
                        if (Item.ItemName.Contains(Text, StringComparison.OrdinalIgnoreCase))
                        {
                            Add = true;
                        }
                    }
                    if (Add)
                    {
                        Pages.Add(new ProgramSettingPage(Page));
                    }
                }
            }

        }
        else
        {
            // Without a search text, Pages refers to the application's own collection. The loops
            // below only read it.
            Pages = Application.SettingPages;
        }
        

        ActionResult Result = new ActionResult(ResultType.Successful);
        // Program id 0 shows only Business-type pages. Any other program shows only Program-type
        // pages.
        if (User.Program(RunOption).ProgramId == 0)
        {
            foreach (ProgramSettingPage SearchSettingPage in Pages)
            {
                if (SearchSettingPage.SettingType == SettingType.Business)
                {
                    // Each shown page gets an h2 heading with its localised title, built by string
                    // concatenation, followed by the page body.
                    Result.Append("<div><h2>" + User.Language.GetString(SearchSettingPage.SettingTitle) + "</h2></div>");
                    // The body is rendered again by name from Application.SettingPages, not from
                    // the copy in Pages, so the page's full item list is shown whether it matched
                    // on its name or on one item.
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SearchSettingPage.SettingName));

                }
            }
        }
        else
        {
            foreach (ProgramSettingPage SearchSettingPage in Pages)
            {
                // For a program other than 0, only pages whose SettingType is Program pass this
                // test.
                if (SearchSettingPage.SettingType == SettingType.Program && SearchSettingPage.SettingType == SettingType.Program)
                {
                    Result.Append("<div><h2>" + User.Language.GetString(SearchSettingPage.SettingTitle) + "</h2></div>");
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SearchSettingPage.SettingName));

                }
            }
        }
        return Result;
    }
    /// <summary>
    /// Builds a page of five buttons that link to the list, review, reviewuser, append and insert
    /// actions under /admin/setting/. Its only link is Back, which leads to /admin/user/.
    /// </summary>
    private static ActionResult AdvanceSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.AdvButtons))// AdvButtons
        {
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem Item = Buttons.Items.Add("List", SystemElementType.Default);
            Item.Title = new AdvObjectPart(User.Title(Titles.List));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/List/");

            Item = Buttons.Items.Add("review", SystemElementType.Default);
            Item.Title = new AdvObjectPart(User.Title(Titles.ReviewAppSetting));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/review/");

            Item = Buttons.Items.Add("reviewuser", SystemElementType.Default);
            Item.Title = new AdvObjectPart(User.Title(Titles.Users));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/reviewuser/");

            Item = Buttons.Items.Add("append", SystemElementType.Default);
            Item.Title = new AdvObjectPart(User.Title(Titles.Append));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/append/");

            Item = Buttons.Items.Add("insert", SystemElementType.Default);
            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/insert/");
            // The link bar is built inside the Buttons using block. Both are disposed only after
            // ShowPage, inside the innermost block, has returned.
            using (AdvObjectItem LinkBar = new AdvObjectItem(Direction.PageLinks, ComponentType.AdvLinkBar))
            {
                LinkBar.Items = new AdvObjectItems();

                Item = LinkBar.Items.Add("Back", ComponentType.AdvButton);
                Item.Action = User.CreateUrl(RunOption, "/admin/user/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The buttons are compiled first, and that markup becomes the page body. The page
                // is registered under "/admin/setting/advance/", the same path Show gives to
                // ShowPage.
                return UltraPage.ShowPage(User, RunOption, "/admin/setting/advance/", User.Title(Titles.AdvanceSetting), ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail.GetList()), "", "Advance", "", LinkBar, BaseDetail);

            }
        }
    }
    /// <summary>
    /// Builds the entry form for one setting. Each field is prefilled from BaseDetail when that key
    /// is present. InsertSetting passes the request parameters, so a new form is mostly empty.
    /// EditSetting passes the loaded record turned into Parameters, so an edit form shows the
    /// stored values.
    /// </summary>
    private static ActionResult DetailSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.AdvForm))
        {
            Form.Items = new AdvObjectItems();
            // The form's action is set to /admin/setting/detail/. The Save button below carries
            // its own "/save/" action.
            Form.Action = User.CreateUrl(RunOption, "/admin/setting/detail/");
            Form.Class.Append(PlatformClass.rp);

            // The hidden id is what Save checks for. On insert it stays empty unless the request
            // already carries the key.
            AdvObjectItem Item = Form.Items.Add("BusinessSettingId", ComponentType.AdvHidden);
            if (BaseDetail["BusinessSettingId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["BusinessSettingId"].ToString());
            }


            Item = Form.Items.Add("ProgramId", ComponentType.AdvSelect);
            Item.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program list comes from Application.Programs, selected with IncludeProgram and
            // all visibility levels, and turned into select data by ProgramHandler.
            Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.IncludeProgram, ProgramVisible.All));
            if (BaseDetail["ProgramId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }


            Item = Form.Items.Add("LanguageId", ComponentType.AdvSelect);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            // The language choices are every entry in Application.Languages.
            Item.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
            if (BaseDetail["LanguageId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
            }
            Item = Form.Items.Add("SettingName", ComponentType.AdvTextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.SettingName));
            if (BaseDetail["SettingName"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["SettingName"].ToString());
            }
            Item = Form.Items.Add("SettingValue", ComponentType.AdvTextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.SettingValue));
            if (BaseDetail["SettingValue"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["SettingValue"].ToString());
            }
            // ItemIsCompiled is cleared on the value field alone. The read-only view by id does
            // the same for its value line.
            Item.ItemIsCompiled = false;

            // The Save button sends "/save/", which Draw routes to Save. The response goes into
            // divSaveSetting, the empty division added last, instead of replacing the whole page.
            Item = Form.Items.Add("Save", ComponentType.AdvButton, HtmlButtonType.Button);
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Action = new ActionResult("/save/");
            Item.Class.Append(PlatformClass.btp);
            Item.Class.Append(PlatformClass.rightm);
            Item.AddAttribute(ItemAttribute.RefreshSection, "divSaveSetting");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CNI);

            Item = Form.Items.Add("divSaveSetting", ComponentType.AdvDivision);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Shows the empty entry form as a full page with one Back link. The form's fields come from
    /// BaseDetail, so any of the five field keys already in the request prefill the form.
    /// </summary>
    private static ActionResult InsertSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem LinkBar = new AdvObjectItem(Direction.PageLinks, ComponentType.AdvLinkBar))
        {
            LinkBar.Items = new AdvObjectItems();

            AdvObjectItem Item = LinkBar.Items.Add("back", ComponentType.AdvButton);
            // The Back URL is Application.DefaultAdminUrl with "/setting/" appended.
            Item.Action = new ActionResult(Application.DefaultAdminUrl+"/setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.PageOf), ManageBusinesSetting.DetailSetting(User, RunOption, BaseDetail), Direction.Setting, "/admin/setting/insert/", "", LinkBar, BaseDetail);


        }
    }

    /// <summary>
    /// Read-only view of one stored setting. The id has already been parsed by Draw, yet CheckParam
    /// also requires the BusinessSettingId key in the request. A missing record gives a warning
    /// that suggests Insert.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessSettingId)
    {


        ActionMessage ActionMessage;
        // When the check fails, ActionMessage.Note is appended to the "check required failed"
        // text, so the user sees which parameters were missing.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessSettingId" }, out ActionMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.FormatInvalid, User.Title(Titles.Event), User.Message(Messages.CheckRequiredFailed) + ActionMessage.Note.ToString(), "", "", "");
        }
        // The record is disposed when the block ends, which happens after the compiled view or the
        // warning has been built.
        using (BusinessSetting BusinessSetting = BusinessSettingHandler.Load(User, RunOption, BusinessSettingId))
        {
            if (BusinessSetting != null)
            {
                using (AdvObjectItem definitionItem = new AdvObjectItem("Page", ComponentType.AdvPage))
                {
                    definitionItem.Items = new AdvObjectItems();
                    definitionItem.Class.Append("sp-p-flat");
                    // Lists the record's ProgramId, SettingCode, SettingName and SettingValue as
                    // plain text. The language is not shown here.
                    AdvObjectItem nameItem = definitionItem.Items.Add("ProgramId", ComponentType.AdvNone);
                    nameItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                    nameItem.Value = new ActionResult(BusinessSetting.ProgramId.ToString());

                    AdvObjectItem titleItem = definitionItem.Items.Add("SettingCode", ComponentType.AdvNone);
                    titleItem.Title = new AdvObjectPart(User.Title(Titles.SettingCode));
                    titleItem.Value = new ActionResult(BusinessSetting.SettingCode.ToString());

                    AdvObjectItem aliasItem = definitionItem.Items.Add("SettingName", ComponentType.AdvNone);
                    aliasItem.Title = new AdvObjectPart(User.Title(Titles.SettingName));
                    aliasItem.Value = new ActionResult(BusinessSetting.SettingName.ToString());

                    AdvObjectItem versionItem = definitionItem.Items.Add("SettingValue", ComponentType.AdvNone);
                    versionItem.Title = new AdvObjectPart(User.Title(Titles.SettingValue));
                    versionItem.Value = new ActionResult(BusinessSetting.SettingValue.ToString());
                    versionItem.ItemIsCompiled = false;


                    // This call uses a Compile overload that takes null before the parameter list,
                    // unlike the other builders in this class.
                    return ElementCompiler.Compile(User, RunOption, definitionItem, RunOption.DrawOption, null, BaseDetail.GetList());
                }
            }
            return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Event, Messages.InvalidFormat, new Enum[] { Suggestions.Insert }, "", "", null, BaseDetail);
        }

    }
    /// <summary>
    /// Saves a setting posted from the entry form. The Edit role is checked first. Then five fields
    /// must be present. A BusinessSetting is built from the whole parameter list and saved under
    /// the business for BusinessId. On success, the program settings are initialised again, a
    /// success notice is shown and the dialog is closed. On failure, the database result is shown
    /// as a warning.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail,int BusinessId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            // Access failures go through Application.ShowProlog with log type Error and the tag
            // "DetailSetting".
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.AccessError, "DetailSetting", User.Message(Messages.DataAccessError), User.Message(Messages.DataAccessError));
        }
        ActionMessage ActionMessage;
        // All five keys are required, including BusinessSettingId. The hidden field in
        // DetailSetting is what supplies that key when the form posts.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessSettingId", "ProgramId", "LanguageId", "SettingName", "SettingValue" }, out ActionMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.FormatInvalid, User.Title(Titles.Event), User.Message(Messages.CheckRequiredFailed) + ActionMessage.Note.ToString(), "", "", "");
        }
        Business Business = User.Business(RunOption,BusinessId);
        // The record takes its values straight from the posted parameters. The Business object is
        // passed to the handler separately.
        SqlResult SqlResult = BusinessSettingHandler.Save(User, RunOption, Business, new BusinessSetting(BaseDetail.GetList()));
        if (SqlResult.ResultType == ResultType.Successful)
        {
            // Program settings are reloaded only when ProgramId parses as an integer. When it does
            // not, the save still reports success but no reload happens. This call gets the
            // business through User.Business(RunOption), without passing BusinessId.
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId)) {
                User.Business(RunOption).InitialProgramSetting(User, RunOption,ProgramId);
            }
            
                // "-1" is the argument given to JavaScript.CloseDialog. The delete path passes an
                // empty string instead.
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.AppName), User.Message(Messages.DataWasChanged), "").Append(JavaScript.CloseDialog("-1"));
        }
        else
        {
            // The plain "setting was not changed" text and the warning script built from SqlResult
            // are joined into one result.
            return new ActionResult(User.Message(Messages.SettingWasNotChange) + JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Error, SqlResult));
 
        }
    }
    /// <summary>
    /// Opens the entry form filled with a stored record. It needs the Edit role and a
    /// BusinessSettingId parameter. The record is loaded by id and turned into a JsonList with
    /// ToDetail. Wrapped in Parameters, it is handed to DetailSetting, so the fields show the
    /// stored values.
    /// </summary>
    private static ActionResult EditSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessSettingId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.AccessError, "DetailSetting", User.Message(Messages.DataAccessError), User.Message(Messages.DataAccessError));

        }
        else
        {
            ActionMessage ActionMessage;
            if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessSettingId" }, out ActionMessage))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.FormatInvalid, User.Title(Titles.Event), User.Message(Messages.CheckRequiredFailed) + ActionMessage.Note.ToString(), "", "", "");
            }
            // The null-conditional call gives a null Detail when no record exists. That null leads
            // to the not-found note below instead of an exception.
            using (JsonList Detail = BusinessSettingHandler.Load(User, RunOption, BusinessSettingId)?.ToDetail())
            {
                if (Detail == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.WrongInput, Titles.Event, Messages.BusinessSettingNotFound, new Enum[] { Suggestions.SelectOrInsert });
                }
                return DetailSetting(User, RunOption, new Parameters(Detail));
            }
        }
    }
    /// <summary>
    /// Deletes in two requests. The first, without Confirm, shows the record read-only, with hidden
    /// Confirm and BusinessSettingId fields and a delete button. That button posts "/delete/" back
    /// through Draw's record branch, this time carrying Confirm, so the second request deletes. The
    /// CanDelete role is checked in both steps.
    /// </summary>
    private static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessSettingId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.CanDelete))
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.AccessError, "DeleteSetting", User.Message(Messages.DataAccessError), User.Message(Messages.DataAccessError));
        }
        string KeyValue= BaseDetail["BusinessSettingId"].ToString();
        // Only the presence of Confirm is checked, not its value. The form below sets it to
        // "True".
        if (BaseDetail["Confirm"] == null)
        {
            using (JsonList BusinessSetting = BusinessSettingHandler.Load(User, RunOption, BusinessSettingId)?.ToDetail())
            {
                if (BusinessSetting == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.WrongInput, Titles.Event, Messages.BusinessSettingNotFound, new Enum[] { Suggestions.SelectOrInsert });
                }
                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.AdvForm))
                {
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, "/admin/setting/");
                    Form.Class.Append(PlatformClass.rp);

                    AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.AdvHidden);
                    Item.Value = new ActionResult(true.ToString());
                    Item = Form.Items.Add("BusinessSettingId", ComponentType.AdvHidden);
                    // The hidden id is filled from the id that Draw parsed, and only when the
                    // loaded detail has a BusinessSettingId entry.
                    if (BusinessSetting["BusinessSettingId"] != null)
                    {
                        Item.Value = new ActionResult(BusinessSettingId.ToString());
                    }

                    // The record's fields are shown as plain text (AdvNone). Only the two hidden
                    // fields are posted back with the delete request.
                    Item = Form.Items.Add("ProgramId", ComponentType.AdvNone);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                    if (BusinessSetting["ProgramId"] != null)
                    {
                        Item.Value = new ActionResult(BusinessSetting["ProgramId"].ToString());
                    }
                    Item = Form.Items.Add("LanguageId", ComponentType.AdvNone);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                    if (BusinessSetting["LanguageId"] != null)
                    {
                        Item.Value = new ActionResult(BusinessSetting["LanguageId"].ToString());
                    }
                    Item = Form.Items.Add("SettingName", ComponentType.AdvNone);
                    Item.Title = new AdvObjectPart(User.Title(Titles.SettingName));
                    if (BusinessSetting["SettingName"] != null)
                    {
                        Item.Value = new ActionResult(BusinessSetting["SettingName"].ToString());
                    }
                    Item = Form.Items.Add("SettingValue", ComponentType.AdvNone);
                    Item.Title = new AdvObjectPart(User.Title(Titles.SettingValue));
                    if (BusinessSetting["SettingValue"] != null)
                    {
                        Item.Value = new ActionResult(BusinessSetting["SettingValue"].ToString());
                    }
                    // The delete button sends "/delete/" and refreshes divSaveSetting. That
                    // division then receives the notice script from the second step.
                    Item = Form.Items.Add("delete", ComponentType.AdvButton, HtmlButtonType.Button);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Item.Class.Append(PlatformClass.btp);
                    Item.Class.Append(PlatformClass.leftm);
                    Item.Action = new ActionResult("/delete/");
                    Item.AddAttribute(ItemAttribute.RefreshSection, "divSaveSetting");

                    Item = Form.Items.Add("divSaveSetting", ComponentType.AdvDivision);


                    return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());

                }
            }
        }
        else
        {
            // Second step: the record is removed by the id that Draw parsed.
            SqlResult SqlResult = BusinessSettingHandler.Delete(User, RunOption, BusinessSettingId);
            if (SqlResult.ResultType == ResultType.Successful)
            {
                // On success, a notice is shown and the dialog is closed with an empty argument.
                return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.DeleteSuccessful), User.Message(Messages.DeleteSuccessful_Note), "").Append(JavaScript.CloseDialog(""));

            }
            else
            {
                // On failure, only the notice is returned and the dialog stays open.
                return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.DeleteFailed), User.Message(Messages.DeleteFailed_Note), "");

            }
        }
    }
    /// <summary>
    /// Runs ApplicationInitial.InitialSetting and reports the result. Only the Added status gives
    /// the success notice. Any other status gives the "no settings added" warning.
    /// </summary>
    private static ActionResult UpdateSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        InitialResult InitialResult = ApplicationInitial.InitialSetting(User, RunOption);
        if (InitialResult.Status == InitialStatus.Added)
        {
            
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.AppName), User.Message(Messages.SettingsWasAdded), "");
        }
        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.SettingsNoAdded), "");
    }
    /// <summary>
    /// Builds the settings list page. It has a search form, and a grid whose data is every setting
    /// that BusinessSettingHandler.Loads returns for BusinessId, with edit and delete buttons on
    /// each row. The compiled grid is appended to Result before the link bar is built. ShowPage
    /// then adds the Back and Insert links.
    /// </summary>
    private static ActionResult ListSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        ActionResult Result = new ActionResult(ResultType.Successful);
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvDivision))
        {
            Page.Items = new AdvObjectItems();

            // The form posts to /admin/setting/list/. Both the search box and the Find button use
            // "/" and refresh the main section.
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.AdvForm);
            Form.Action = User.CreateUrl(RunOption, "/admin/setting/list/");
            Form.Items = new AdvObjectItems();
            Form.Class.Append(PlatformClass.rp);

            AdvObjectItem TextBox = Form.Items.Add("Text", ComponentType.AdvSearchBox, HtmlSearchBoxType.SearchBox);
            TextBox.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextBox.Action = new ActionResult("/");
            // Puts the previous search text back into the box, so it survives each refresh.
            if (!BaseDetail.IsNullOrEmpty("Text"))
            {
                TextBox.Value = new ActionResult(BaseDetail["Text"].ToString());
            }
            TextBox.AddAttribute(ItemAttribute.RefreshSection, JavaScript.SectionMain);

            AdvObjectItem Button = Form.Items.Add("Search", ComponentType.AdvButton, HtmlButtonType.Button);
            Button.Title = new AdvObjectPart(User.Title(Titles.Find));
            Button.Action = new ActionResult("/");
            Button.Class.Append(PlatformClass.btp);
            Button.Class.Append(PlatformClass.commandm);
            Button.AddAttribute(ItemAttribute.RefreshSection, JavaScript.SectionMain);
            Button.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.None.ToString());

            // OnlyBody is set on the grid. Postbacks go to the list URL, and selecting a row opens
            // the quick URL with that row's BusinessSettingId filled in.
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid);
            Grid.AddAttribute(ItemAttribute.OnlyBody, true);
            Grid.AddEvent(ItemEvent.PostBack, "/admin/setting/list/");
            // Each grid page holds at most Application.MaxRowCount rows.
            Grid.AddAttribute(ItemAttribute.GridPageSize, Application.MaxRowCount);
            Grid.AddEvent(ItemEvent.Select, "/admin/Setting/quick/?BusinessSettingId=[BusinessSettingId]");
            Grid.ItemName = Direction.Objects;
            Grid.Items = new AdvObjectItems();

            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.Index));
            // The row-number column has no data field of its own. Its value is the template
            // expression "[inc(_Index)]".
            Column.Value = new ActionResult("[inc(_Index)]");
            Column.ItemWidth = 35;
            Column = Grid.Items.Add("BusinessSettingId", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.Id));

            Column.ItemWidth = 50;
            Column = Grid.Items.Add("ProgramId", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            Column.ItemWidth = 50;
            Column = Grid.Items.Add("LanguageId", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.Language));
            Column.ItemWidth = 50;
            Column = Grid.Items.Add("SettingTitle", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.Title));
            Column.ItemWidth = 120;
            Column = Grid.Items.Add("SettingName", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.SettingName));
            Column.ItemWidth = 120;
            Column = Grid.Items.Add("SettingValue", ComponentType.AdvNone);
            Column.Title = new AdvObjectPart(User.Title(Titles.SettingValue));
            Column.ItemWidth = 250;


            // The edit link starts from BaseUrl, while the delete link below uses the fixed path
            // /admin/Setting/delete/. Both put the row's id into the query string.
            Column = Grid.Items.Add(Direction.Edit, ComponentType.AdvButton);
            Column.ItemWidth = 35;
            Column.Action= User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessSettingId=[BusinessSettingId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Column.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Column.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Button.ToString());
            Column.AddAttribute(ItemAttribute.ImageSize, 0.8);
            Column.AddAttribute(ItemAttribute.ImageSizeLarge, 0.8);
            // Only the edit column is restricted to the Edit role. The delete column sets no
            // access here; DeleteSetting checks CanDelete itself when it runs.
            Column.SetAccess(User, RunOption, AccessRole.Edit);


            Column = Grid.Items.Add("Delete", ComponentType.AdvButton);
            Column.ItemWidth = 35;
            Column.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?BusinessSettingId=[BusinessSettingId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Column.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Column.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Button.ToString());
            Column.AddAttribute(ItemAttribute.ImageSize, 0.8);
            // The grid data is assigned only after all columns are defined. Compiling at the next
            // line happens while Page is still in scope.
            Column.AddAttribute(ItemAttribute.ImageSizeLarge, 0.8); Grid.Data = BusinessSettingHandler.Loads(User, RunOption,BusinessId);
            Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()));
        }
        using (AdvObjectItem LinkBar = new AdvObjectItem(Direction.PageLinks, ComponentType.AdvLinkBar))
        {
            LinkBar.Items = new AdvObjectItems();

            AdvObjectItem Item = LinkBar.Items.Add("Back", ComponentType.AdvButton);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The second link reuses the key "Back" but points to the insert form, with the Insert
            // title and icon.
            Item = LinkBar.Items.Add("Back", ComponentType.AdvButton);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/insert/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Item.Image = User.CreateIcon(RunOption, "/object/Insert.png");


            // The page is registered as "/admin/Setting/base/" with the Setting title. Result
            // holds the search form and the grid.
            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.Setting), Result, "ShowSettings", "", "", LinkBar, BaseDetail);
        }
    }


    /// <summary>
    /// Shows the current user's own settings in a grid. It has the same columns as ListSettings,
    /// but the data comes from User.Settings instead of a query by business. When User.Settings is
    /// null, the grid is compiled with no data assigned. The page has a single Back link to
    /// /admin/Setting/ShowBase/.
    /// </summary>
    private static ActionResult ReviewUserSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Successful);
        // The columns are built in a separate collection and then assigned whole to the grid's
        // Items.
        using (AdvObjectItems Columns = new AdvObjectItems())
        {
            AdvObjectItem Item = Columns.Add("Row", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.Index));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;
            Item = Columns.Add("BusinessSettingId", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.Id));
            Item.ItemWidth = 50;
            Item = Columns.Add("ProgramId", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            Item.ItemWidth = 50;
            Item = Columns.Add("LanguageId", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.ItemWidth = 50;
            Item = Columns.Add("SettingTitle", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemWidth = 120;
            Item = Columns.Add("SettingName", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.SettingName));
            Item.ItemWidth = 120;
            Item = Columns.Add("SettingValue", ComponentType.AdvNone);
            Item.Title = new AdvObjectPart(User.Title(Titles.SettingValue));
            Item.ItemWidth = 250;

            Item = Columns.Add(Direction.Edit, ComponentType.AdvButton);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?BusinessSettingId=[BusinessSettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            // In this grid the edit and delete buttons use Ultra_Type.CNI, where ListSettings uses
            // Ultra_Type.Button.
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CNI);
            Item.SetAccess(User, RunOption, AccessRole.Edit);


            Item = Columns.Add("Delete", ComponentType.AdvButton);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?BusinessSettingId=[BusinessSettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CNI);

            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.AdvGrid))
            {
                Grid.AddAttribute(ItemAttribute.OnlyBody, true);
                // Postbacks return to the reviewuser action, the one that Draw routes to this
                // method.
                Grid.AddEvent(ItemEvent.PostBack, "/admin/Setting/reviewuser/");
                Grid.AddAttribute(ItemAttribute.GridPageSize, Application.MaxRowCount);
                Grid.AddEvent(ItemEvent.Select, "/admin/Setting/quick/?BusinessSettingId=[BusinessSettingId]");
                Grid.ItemName = Direction.Objects;
                Grid.Items = Columns;
                // The grid's data is set only when the user has a settings collection.
                if (User.Settings != null)
                {
                    Grid.Data = User.Settings.ToData(User, RunOption);
                }
                Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        using (AdvObjectItem LinkBar = new AdvObjectItem(Direction.PageLinks, ComponentType.AdvLinkBar))
        {
            LinkBar.Items = new AdvObjectItems();

            AdvObjectItem Item = LinkBar.Items.Add("Back", ComponentType.AdvButton);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/ShowBase/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The page title is the Event title, and the path given to ShowPage is
            // /admin/Setting/reviewuser/.
            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/reviewuser/", User.Title(Titles.Event), Result, "ShowBaseSettings", "", "", LinkBar, BaseDetail);

        }
    }


    /// <summary>
    /// Exports one setting as JSON. It loads the setting by BusinessId and SettingName and
    /// serialises it with BusinessSettingHandler.SaveToJson. That output becomes the items of one
    /// unnamed entry inside a "BusinessSettinges" object, and the resulting text is shown through
    /// PortalPage.ShowJson.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, string SettingName)
    {
        // The loaded record is disposed when the outer block ends, after the finally below has
        // disposed the serialised Json.
        using (BusinessSetting BusinessSetting = BusinessSettingHandler.Load(User, RunOption, BusinessId, SettingName))
        {
            ActionMessage ActionMessage;
            // ActionMessage is filled by SaveToJson and is not read later in this method.
            Json Json = BusinessSettingHandler.SaveToJson(User, RunOption, BusinessSetting, out ActionMessage);
            try
            {
                Json SettingJson = new Json();

                // The outer JSON object has one key, "BusinessSettinges", whose value is an array.
                JsonItem SettingsItem = SettingJson.Add("BusinessSettinges", "");
                SettingsItem.Type = DataType.Object;
                SettingsItem.Items = new JsonArray();

                JsonItem SettingItem = SettingsItem.Items.Add("", "");
                SettingItem.Type = DataType.Boolean;
                // The serialised setting is added as an array under one unnamed entry, so the
                // output is nested two levels below the root.
                SettingItem.Items = Json.ToArray();

                if (SettingJson != null)
                {
                    // BaseUrl is passed twice to ShowJson as its two URL arguments, and
                    // Titles.Export is the title.
                    return PortalPage.ShowJson(User, RunOption, SettingJson.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
                }
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Unknown, "ExportBusinessSetting", User.Message(Messages.DataWasNotSave), "");
            }
            finally
            {
                // The finally block disposes the serialised Json even when building the wrapper
                // throws.
                if (Json != null)
                {
                    ((IDisposable)Json).Dispose();
                }
            }
        }
    }
    /// <summary>
    /// Ignores its parameters and returns the "data was not changed" message.
    /// </summary>
    private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        return new ActionResult(User.Message(Messages.DataWasNotChange)) ;
    }
    /// <summary>
    /// Returns a script that sets the value of the 'SettingValue' element to the posted
    /// SettingName. The name is wrapped in single quotes by Code.Quote before being concatenated
    /// into the script.
    /// </summary>
    private static ActionResult GetSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return JavaScript.ShowScript("_('SettingValue').value=" + Code.Quote(BaseDetail["SettingName"].ToString(), "'") + ";");
    }

    /// <summary>
    /// Adds the "Display" page, a Program-type page in the Advanced category, to
    /// Application.SettingPages, with three theme items. Item names come from nameof, so each one
    /// matches an Application member name, such as "AppThemesScheme". The page exists in that
    /// collection only after this method has run.
    /// </summary>
    public static void InitialSetting()
    {


       ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Program, ActionCategory.Advanced, "Setting", "Display", "Display");

       // The first two items are on/off switches (AdvBoolean). Their Item references are not used
       // afterwards.
       ProgramSettingPageItem Item =Page.Add(nameof(Application.AppThemesLoading), Titles.Loading, ComponentType.AdvBoolean);
      
        Item = Page.Add(nameof(Application.AppThemesIndicator), Titles.Indicator, ComponentType.AdvBoolean);
        // The scheme select has four options. "Default" maps to an empty value, and each of the
        // others uses its label as its value.
        Item = Page.Add(nameof(Application.AppThemesScheme), Titles.Scheme, ComponentType.AdvSelect);
        Item.AddData("Default", "");
        Item.AddData("Blue", "Blue");
        Item.AddData("Coffee", "Coffee");
        Item.AddData("dark", "dark");
    }

    /// <summary>
    /// Adds the "Page" page, a Business-type page in the Advanced category, to
    /// Application.SettingPages. It lists one entry for each platform page or message template. No
    /// entry has an input component (AdvNone). Each carries an ItemAction link to the BaseObject
    /// editor, with that object's PlatformObject name in the query string, and opens as a dialog of
    /// width "6" with a short note.
    /// </summary>
    public static void InitialSettingPage()
    {
        ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Business, ActionCategory.Advanced, "Setting", "Page", "Page");



        // Every entry below follows the same pattern: the entry name, the object named in the
        // action URL, and the title all share one name.
        ProgramSettingPageItem Item = Page.Add("Error400", Titles.Error400, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error400.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when Not Valid");

        Item = Page.Add("Error403", Titles.Error403, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error403.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        // Error403 is the one entry in this list whose note is empty.
        Item.AddNote("");

        Item = Page.Add("Error404", Titles.Error404, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error404.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when Page is not find");

        Item = Page.Add("Error405", Titles.Error405, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error405.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when page no access");

        Item = Page.Add("Error500", Titles.Error500, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error500.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when application is error");





        // From this entry on, the objects are login, account and recovery pages and messages
        // rather than error pages. They are registered in the same way.
        Item = Page.Add("Login", Titles.Login, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Login.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when user is Login");

        Item = Page.Add("DisableUser", Titles.DisableUser, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.DisableUser.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when User is not Active");

        Item = Page.Add("ChangePass", Titles.ChangePass, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ChangePass.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when Change Password");

        Item = Page.Add("RecoveryPassword", Titles.RecoveryPassword, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryPassword.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page Show when User Enter News Password via Mobile & via Email");

        Item = Page.Add("RecoveryEmail", Titles.RecoveryEmail, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryEmail.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when Recovery via Email");

        Item = Page.Add("RecoveryMobile", Titles.RecoveryMobile, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryMobile.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when Recovery via Mobile");

        // The entries from here to MessageRecovery are templates for email, mobile and message
        // steps. They use the same dialog pattern as the pages above them.
        Item = Page.Add("EmailRecovery", Titles.EmailRecovery, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.EmailRecovery.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Email send when Recovery via email");

        Item = Page.Add("ConfirmMobile", Titles.ConfirmMobile, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmMobile.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this page show when Send Message then Confirm Mobile");

        Item = Page.Add("ConfirmEmail", Titles.ConfirmEmail, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmEmail.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this page show when Confirm Email");

        Item = Page.Add("MessageRecovery", Titles.MessageRecovery, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.MessageRecovery.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Message send when Recovery via Mobile");

        Item = Page.Add("UserInfo", Titles.UserInfo, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserInfo.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show when user information in dashboard");

        Item = Page.Add("UserProfile", Titles.UserProfile, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserProfile.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page show User Profile");

        Item = Page.Add("UserSummary", Titles.UserSummary, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserSummary.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("This Page show User Summary");

        // The last three entries link to the objects used by the report list, the report filter
        // and program selection.
        Item = Page.Add("ReportList", Titles.ReportList, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportList.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page Use in Report List");

        Item = Page.Add("ReportFilter", Titles.ReportFilter, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportFilter.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page Use in Report Filter");
        Item = Page.Add("SelectProgram", Titles.SelectProgram, ComponentType.AdvNone);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.SelectProgram.ToString();
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("this Page Use in Select Program");
    }
    /// <summary>
    /// Adds the "Advanced" page, a Program-type page in the Advanced category, with three dialog
    /// links: append, review and reviewuser under /admin/setting/. These are the same paths that
    /// AdvanceSetting's buttons use. Each link has an image file name in its data and an empty
    /// note.
    /// </summary>
    public static void InitialSettingAdvanced()
    {

        ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Program, ActionCategory.Advanced, "Setting", "Advanced", "Advanced");

        ProgramSettingPageItem Item = Page.Add("AppendSetting", Titles.AppendSetting, ComponentType.AdvNone);
        Item.ItemAction = "/admin/setting/append/";
        Item.AddData("Image", "Append.png");
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("");


        // This entry is named "AppSetting" but takes the Event title, and it links to the review
        // action.
        Item = Page.Add("AppSetting", Titles.Event, ComponentType.AdvNone);
        Item.ItemAction = "/admin/setting/review/";
        Item.AddData("Image", "view.png");
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("");

        Item = Page.Add("UserSetting", Titles.UserSetting, ComponentType.AdvNone);
        Item.ItemAction = "/admin/setting/reviewuser/";
        Item.AddData("Image", "view.png");
        Item.AddAttribute(ItemAttribute.Width, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Item.AddNote("");

    }


}
