/*
 * Builds the admin screens for managing themes under one base URL and carries out the file work
 * behind them. Draw takes the action segment of the request and sends it to one method per
 * sub-page: a tabbed list of themes, insert and edit forms, a two-step delete, preview, a
 * per-language settings grid, a summary, and a cache refresh. Every page is a tree of
 * AdvObjectItem nodes that ElementCompiler.Compile renders and UltraPage.ShowPage wraps. A theme
 * lives as a folder under Application.DefaultThemesUrl with a default.htm inside. Insert and Edit
 * forms post to SaveThemes, and their Type field picks the create or overwrite branch. Initial
 * must run first; it registers the route and, through InitialThemesSetting, the settings page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.IO;

static class ManageThemes
{
    /// <summary>
    /// Root of every route in this class. Sub-pages are built by joining it with a suffix, for
    /// example UltraUrl.Combine(BaseUrl, "/summary/?Themes=[Themes]"). Draw also passes it to
    /// Code.GetActionType so the action segment can be found after it.
    /// </summary>
    private static string BaseUrl = "/admin/themes/";
    /// <summary>
    /// Registers ManageThemes under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers Draw as the handler for the View, Edit, Save and Delete actions. Access needs
        // a logged-in user, and pages use the admin themes layout. The returned item is then given
        // its title, help and category.
        ActionItem itm = Application.Add("platform.ManageThemes", "ManageThemes", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/themes.png");
        itm.ActTitle = new AdvObjectPart("language.ManageThemes");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Theme;
        // Runs after the action is registered, so the themes settings page is added together with
        // the route it belongs to.
        InitialThemesSetting();
    }

    /// <summary>
    /// Accepts a value only as a single folder name. Null or empty, "." and "..", and any value
    /// that contains '/' or '\' are rejected. For example, "blue" passes, while "blue/x", "..\x"
    /// and ".." fail. Every method that builds a path from Themes checks with this first, except
    /// PreviewThemes.
    /// </summary>
    private static bool IsThemeName(string Themes)
    {
        return !string.IsNullOrEmpty(Themes) && Themes != "." && Themes != ".." && Themes.IndexOfAny(new[] { '/', '\\' }) < 0;
    }
    /// <summary>
    /// Entry point for every request under BaseUrl. It turns the URL into an action word and
    /// returns the page or script result of the matching method.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Get Action by Url
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // Case labels in a C# switch are not tried in order. The "" label below still gets its own
        // branch even though it comes after default. Only action words not listed here reach the
        // Action_Not_Found message.
        switch (Action)
        {
            case "select":
                return SelectThemes(User, RunOption, BaseDetail);


            case "insert":
                return InsertThemes(User, RunOption, BaseDetail);

            case "edit":
                return EditThemes(User, RunOption, BaseDetail);

            case "delete":
                return DeleteThemes(User, RunOption, BaseDetail);

            case "save":
                return SaveThemes(User, RunOption, BaseDetail);

            case "pages":
                return ShowPage(User, RunOption, BaseDetail);

            case "preview":
                return PreviewThemes(User, RunOption, BaseDetail);

            case "setting":
                return SettingThemes(User, RunOption, BaseDetail);

            case "schema":
                return ManageSchema.Show(User, RunOption, BaseDetail);

            case "summary":
                return Summary(User, RunOption, BaseDetail);

            case "refresh":
                return Refresh(User, RunOption, BaseDetail);

            default:
                return new ActionResult(User.Message(Messages.Action_Not_Found));
            // An empty action means the bare BaseUrl was requested. This builds the landing page:
            // three tabs, each filled with an already compiled result, plus a footer menu.
            case "":
                AdvObjectItem oItem;

                using (AdvObjectItem oPage = new AdvObjectItem("TabList", ComponentType.TabList))
                {
                    oPage.Items = new AdvObjectItems();

                    // The General and Admin tabs both come from ListThemes and differ only in the
                    // bool passed. The Program tab lists per-program theme folders.
                    oItem = oPage.Items.Add("General", ComponentType.TabItem);
                    oItem.Title = new AdvObjectPart(User.Title(Titles.General));
                    oItem.Value = ListThemes(User, RunOption, BaseDetail, false);


                    oItem = oPage.Items.Add("Admin", ComponentType.TabItem);
                    oItem.Title = new AdvObjectPart(User.Title(Titles.AdminThemes));
                    oItem.Value = ListThemes(User, RunOption, BaseDetail, true);

                    oItem = oPage.Items.Add("Program", ComponentType.TabItem);
                    oItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                    oItem.Value = ProgramThemes(User, RunOption, BaseDetail);


                    // The footer menu is handed to UltraPage.ShowPage as a separate argument
                    // instead of being added to the tab tree. It is built inside its own using
                    // block so it stays alive until ShowPage returns.
                    using (AdvObjectItem FooterMenu = new AdvObjectItem("PageLinks", ComponentType.ListView))
                    {
                        FooterMenu.Items = new AdvObjectItems();
                        ObjectItem oLinkItem;
                        oLinkItem = FooterMenu.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        // Sends Back to the platform admin page only when _Source equals
                        // "platform", ignoring case. Any other value, or none, leads to the
                        // application admin page.
                        if (string.Equals(BaseDetail.Get("_Source"), "platform", StringComparison.OrdinalIgnoreCase))
                            oLinkItem.Action = User.CreateUrl(RunOption, "/admin/platform/");
                        else
                            oLinkItem.Action = User.CreateUrl(RunOption, "/admin/application/");

                        oLinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        oLinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // This second button reuses the item name "Back", but it links to the
                        // insert form and carries the Insert title and icon.
                        oLinkItem = FooterMenu.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        oLinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                        oLinkItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        oLinkItem.Image = new AdvObjectImage("insert.png");

                        // The tab tree is compiled before ShowPage is called. The "/setting/" URL
                        // passed here points ShowPage at the per-language settings sub-page of
                        // this route.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Config), ElementCompiler.Compile(User, RunOption, oPage, RunOption.DrawOption, BaseDetail.GetList()), "Themes", UltraUrl.Combine(BaseUrl, "/setting/"), "", "", FooterMenu, BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// Builds a card panel with one card per theme row returned by ThemesCompiler.ToData. Each card
    /// has a drop-down menu of Summary, Edit, File, Color, Preview and Delete links, and the result
    /// is returned compiled.
    /// </summary>
    public static ActionResult ListThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail, bool AdminThemes)
    {
        // The data set is disposed when the method returns. Compile runs inside both using blocks,
        // so rendering happens while the data is still open.
        using (AdvData Data = ThemesCompiler.ToData(User, RunOption, true))
        {
            using (AdvObjectItem Options = new AdvObjectItem("Board", ComponentType.CardPanel))
            {
                Options.Items = new AdvObjectItems();
                AdvObjectItem oRow = Options.Items.Add("Section", ComponentType.Section);
                oRow.Items = new AdvObjectItems();
                // The bracketed markers such as [Themes] and [Type] used below are written into
                // the template as literal text. This method only binds the data to the section and
                // never replaces them itself.
                oRow.Data = Data;
                oRow.AddAttribute(ItemAttribute.Template, HtmlSectionType.Child.ToString());

                AdvObjectItem oGroup = oRow.Items.AddByDivision("Card", ComponentType.ButtonItem, "sp-c-3");
                oGroup.Items = new AdvObjectItems();
                // The icon path includes the [Type] marker, so the icon file name depends on the
                // row's Type, for example /themes/[Type]themes.png.
                oGroup.Image = new AdvObjectImage(User.GetIcon(RunOption, "/themes/[Type]themes.png"));
                oGroup.AddAttribute(ItemAttribute.Url, UltraUrl.Combine(BaseUrl, "/summary/?Themes=[Themes]"));
                oGroup.Footer = new AdvObjectPart("[Themes]");

                AdvObjectItem oDropDown = oGroup.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.DropDown);
                oDropDown.Items = new AdvObjectItems();


                // The Summary and Delete links open as popups. Their Width and Height attributes
                // are given as the double .6.
                AdvObjectItem oHyperLink = oDropDown.Items.Add("Edit", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?Themes=[Themes]");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/summary.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.Summary));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
                oHyperLink.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Popup);
                oHyperLink.AddAttribute(ItemAttribute.Width, .6);
                oHyperLink.AddAttribute(ItemAttribute.Height, .6);

                oHyperLink = oDropDown.Items.Add("Edit", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?Themes=[Themes]");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.Edit));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
                // Edit is tied to the Update role through SetAccess, and Delete further down to
                // the Delete role. The other links set no role here.
                oHyperLink.SetAccess(User, RunOption, AccessRole.Update);

                // Theme files are managed by the media admin at /admin/media/Themes/<theme>/ and
                // open as an internal link, not a popup.
                oHyperLink = oDropDown.Items.Add("File", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, "/admin/media/Themes/[Themes]/");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/File.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.File));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
                oHyperLink.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Internal);

                oHyperLink = oDropDown.Items.Add("Color", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, BaseUrl, "/schema/[Themes]/");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Color.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.Color));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");

                oHyperLink = oDropDown.Items.Add("preview", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, BaseUrl, "/preview/?Themes=[Themes]");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/preview.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.Preview));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
                // Preview is set through the Ultra_Type attribute with _Blank as a string, not
                // through LinkType like the other links.
                oHyperLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());

                // This only opens DeleteThemes without Confirm, so the first request always shows
                // the confirmation page and never deletes.
                oHyperLink = oDropDown.Items.Add("delete", ComponentType.HyperLink);
                oHyperLink.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Themes=[Themes]");
                oHyperLink.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                oHyperLink.Title = new AdvObjectPart(User.Title(Titles.Delete));
                oHyperLink.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
                oHyperLink.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Popup);
                oHyperLink.AddAttribute(ItemAttribute.Width, .6);
                oHyperLink.AddAttribute(ItemAttribute.Height, .6);
                oHyperLink.SetAccess(User, RunOption, AccessRole.Delete);
                return ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Lists the programs that match ProgramChoice.Yes and ProgramVisible.Normal as cards. Each
    /// card links into the media folder themes/Program/&lt;ProgramName&gt;/, with footer icons for
    /// its css and js subfolders.
    /// </summary>
    public static ActionResult ProgramThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Options = new AdvObjectItem("board", ComponentType.CardPanel))
        {
            Options.Items = new AdvObjectItems();
            AdvObjectItem oRow = Options.Items.Add("Section", ComponentType.Section);
            oRow.AddAttribute(ItemAttribute.Template, HtmlSectionType.Child.ToString());
            // The card data comes from the current business's program list, not from the theme
            // folders. [ProgramName] in the URLs below stands for a field of each program row.
            oRow.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Yes, ProgramVisible.Normal);
            oRow.Items = new AdvObjectItems();
            AdvObjectItem oGroup = oRow.Items.AddByDivision("Card", ComponentType.ButtonItem, "sp-c-3");
            oGroup.Items = new AdvObjectItems();
            oGroup.Title = new AdvObjectPart("[ProgramName]");
            oGroup.Image = new AdvObjectImage(User.GetIcon(RunOption, "/themes/[Type]themes.png"));
            // Code.SetBackUrl appends a query part naming BaseUrl, so the media pages can link
            // back here. The same suffix is added to the css and js links.
            oGroup.AddAttribute(ItemAttribute.Url, User.GetUrl(RunOption, "/admin/media/themes/Program/[ProgramName]/?" + Code.SetBackUrl(RunOption, BaseUrl)));
            oGroup.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Internal);

            // Only Items is assigned here; the code expects Footer to exist already on the new
            // item.
            oGroup.Footer.Items = new AdvObjectItems();
            ObjectItem oIItem = oGroup.Footer.Items.Add("css", ComponentType.HyperLink);
            oIItem.Class.Append("sp-icon");
            oIItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/extensions/css.png"));
            oIItem.Action = User.CreateUrl(RunOption, "/admin/media/themes/Program/[ProgramName]/css/?" + Code.SetBackUrl(RunOption, BaseUrl));
            oIItem.Title = new AdvObjectPart(User.Title(Titles.CascadingStyleSheet));
            oIItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Internal);

            oIItem = oGroup.Footer.Items.Add("Js", ComponentType.HyperLink);
            oIItem.Class.Append("sp-icon");
            oIItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/extensions/js.png"));
            oIItem.Action = User.CreateUrl(RunOption, "/admin/media/themes/Program/[ProgramName]/js/?" + Code.SetBackUrl(RunOption, BaseUrl));
            oIItem.Title = new AdvObjectPart(User.Title(Titles.JavaScript));
            oIItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Internal);


            return ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Makes a theme the active one for a theme type. It needs the Update role and a valid folder
    /// name, and replies with a plain success message.
    /// </summary>
    public static ActionResult SelectThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Manage), User.Message(Messages.Update_Access_Denied), "", "", "");
        // Expects Themes and ThemesType in the request. The name check below runs on whatever
        // string ToString returns.
        string Themes = BaseDetail["Themes"].ToString();
        string ThemesType = BaseDetail["ThemesType"].ToString();
        // The reserved names base, program and admin are not refused here, unlike Edit, Delete,
        // Save and Refresh. Selecting one of them is accepted.
        if (!IsThemeName(Themes))
            return JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Theme_Manager), User.Message(Messages.Themes_Not_Found), "");
        // The setting key is ThemesType followed by "Themes". For example, ThemesType "Admin" with
        // Themes "blue" saves "blue" under "AdminThemes", and an empty ThemesType gives the key
        // "Themes".
        ApplicationSettingHandler.SaveSetting(User, RunOption, ThemesType + "Themes", Themes, true);
        // Runs after SaveSetting, so the business's settings are reloaded with the new value
        // already stored.
        User.Business(RunOption).InitialSetting(User, RunOption);
        return new ActionResult(User.Message(Messages.Successful));
    }




    /// <summary>
    /// Shows the form for a new theme: a name box and an editor for the default.htm content. The
    /// form submits to SaveThemes through the "/save/" action. It needs the Create role.
    /// </summary>
    public static ActionResult InsertThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without Create, the user gets a note page instead of the form. SaveThemes checks the
        // role again when the form is posted.
        if (!RunOption.CheckAccess(User, AccessRole.Create))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Insert), User.Message(Messages.Access_Denied), "", "", "");
        ObjectItem oItem;

        using (AdvObjectItem Options = new AdvObjectItem("Page", ComponentType.PanelItem, HtmlDivisionType.CenterPanel))
        {
            Options.Items = new AdvObjectItems();
            Options.Class.Append("sp-h-12");

            // An Ajax form posting to BaseUrl with ActionForm "/save/". Results appear in the
            // divSaveMessage panel added below, whose item name matches the Alert value here and
            // on the Save button.
            AdvObjectItem oSection = Options.Items.Add("form", ComponentType.Form, HtmlFormType.Ajax);
            oSection.Items = new AdvObjectItems();
            oSection.Action = User.CreateUrl(RunOption, BaseUrl, "/");
            oSection.Class.Append("sp-h-12");
            oSection.AddAttribute(ItemAttribute.ActionForm, "/save/");
            oSection.AddAttribute(ItemAttribute.Alert, "divSaveMessage");
            oSection.AddAttribute(ItemAttribute.Style, "sp-h-12");

            AdvObjectItem oToggle = oSection.Items.Add("Toggle", SystemElementType.Toggle);
            oToggle.Items = new AdvObjectItems();

            AdvObjectItem oLeft = oToggle.Items.Add("Left", ComponentType.PanelItem);
            oLeft.Items = new AdvObjectItems();

            AdvObjectItem oForm = oLeft.Items.Add("LeftForm", ComponentType.FormPanel);
            oForm.AddAttribute(ItemAttribute.Template, HtmlFormType.Panel.ToString());
            oForm.Items = new AdvObjectItems();


            // The Type field carries "Insert". SaveThemes compares it to "insert" ignoring case,
            // and that match is what makes it create a new folder instead of overwriting.
            oItem = oForm.Items.Add("Type", ComponentType.TextDirectory);
            oItem.Value = new ActionResult("Insert");


            // This field becomes the folder name. SaveThemes later rejects names that fail
            // IsThemeName or equal base, program or admin.
            oItem = oForm.Items.Add("Themes", ComponentType.TextBox);
            oItem.Title = new AdvObjectPart(User.Title(Titles.Themes));
            oItem.ItemPlaceHolder = "Themes Name";
            oItem.ItemIsRequired = true;


            AdvObjectItem oButtons = oForm.Items.Add("Buttons", ComponentType.PanelItem, HtmlDivisionType.CenterPanel);
            oButtons.Items = new AdvObjectItems();
            oButtons.Class.Append("sp-center");

            oItem = oButtons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            oItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            oItem.Action = new ActionResult("/save/");
            oItem.Class.Append(PlatformClass.Button);
            oItem.Class.Append(PlatformClass.Submit);
            oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);
            oItem.AddAttribute(ItemAttribute.Alert, "divSaveMessage");

            AdvObjectItem oDialog = oForm.Items.Add("divSaveMessage", ComponentType.PanelItem);


            AdvObjectItem oRight = oToggle.Items.Add("Right", ComponentType.PanelItem);
            oRight.Items = new AdvObjectItems();
            oRight.Class.Append("sp-c-12");

            // The rich HTML editor is used only when a business exists and its HtmlEditor option
            // is on. Otherwise, or when Business returns null, a plain multi-line box is used.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                oItem = oRight.Items.Add("ThemesValue", ComponentType.EditHtml, HtmlEditorType.Html);
            else
                oItem = oRight.Items.Add("ThemesValue", ComponentType.MultiLineTextBox);

            oItem.Class.Append("sp-hp-12");
            oItem.Class.Append("sp-html");
            oItem.AddAttribute(ItemAttribute.Template, HtmlEditorType.Html.ToString());
            // ItemIsCompiled is false, which leaves the entered theme markup out of compilation
            // for this field; Edit sets it the same way.
            oItem.ItemIsCompiled = false;

            using (AdvObjectItem oPage = new AdvObjectItem("PageLinks", ComponentType.ListView))
            {
                oPage.Items = new AdvObjectItems();
                oItem = oPage.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/");
                oItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                oItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Only oSection, the form, is compiled and shown. The outer Options panel and its
                // sp-h-12 class never reach the page.
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/insert/"), User.Title(Titles.Insert, Titles.Themes), ElementCompiler.Compile(User, RunOption, oSection, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", oPage, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shows an editor with the current default.htm of an existing theme. Save posts to SaveThemes
    /// with Type "Edit", and Refresh clears the cached copy. It needs the Update role, and reserved
    /// names are refused.
    /// </summary>
    public static ActionResult EditThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Manage), User.Message(Messages.Update_Access_Denied), "", "", "");
        string Themes = BaseDetail["Themes"].ToString();
        // Refuses invalid names and the reserved folders base, program and admin, ignoring case.
        // For example, "Admin" is refused and "admin2" is allowed. Delete, Save and Refresh repeat
        // the same test.
        if (!IsThemeName(Themes) || string.Equals(Themes, "base", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "program", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "admin", StringComparison.OrdinalIgnoreCase))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Theme_Manager), Application.Message(Messages.You_not_change), "", "", "");
        ObjectItem oItem;
        using (AdvObjectItem Options = new AdvObjectItem("form", ComponentType.Form, HtmlFormType.Ajax))
        {
            Options.Items = new AdvObjectItems();
            Options.Action = User.CreateUrl(RunOption, BaseUrl);
            Options.Class.Append("sp-h-12");
            Options.AddAttribute(ItemAttribute.ActionForm, "/save/");
            Options.AddAttribute(ItemAttribute.Alert, "divSaveMessage");
            Options.AddAttribute(ItemAttribute.Style, "sp-h-12");

            AdvObjectItem oSection = Options.Items.Add("Toggle", SystemElementType.Toggle);
            oSection.Items = new AdvObjectItems();

            AdvObjectItem oLeft = oSection.Items.Add("Left", ComponentType.PanelItem);
            oLeft.Items = new AdvObjectItems();

            AdvObjectItem oForm = oLeft.Items.Add("LeftForm", ComponentType.FormPanel);
            oForm.Items = new AdvObjectItems();

            // "Edit" makes SaveThemes take its overwrite branch. That branch saves a history copy
            // first and needs the Update role.
            oItem = oForm.Items.Add("Type", ComponentType.TextDirectory);
            oItem.Value = new ActionResult("Edit");

            // The theme name is shown as a read-only alias here, not as a text box. The name that
            // gets posted is the one this page was opened with.
            oItem = oForm.Items.Add("Themes", ComponentType.ObjectAlia);
            oItem.Title = new AdvObjectPart(User.Title(Titles.Themes));
            oItem.Value = new ActionResult(Themes);
            oItem.AddAttribute(ItemAttribute.Style, "sp-f-flat");

            AdvObjectItem oButtons = oForm.Items.Add("Buttons", ComponentType.PanelItem, HtmlDivisionType.CenterPanel);
            oButtons.Items = new AdvObjectItems();
            oButtons.Class.Append("sp-center");

            oItem = oButtons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            oItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            oItem.Action = new ActionResult("/save/");
            oItem.Class.Append(PlatformClass.Button);
            oItem.Class.Append(PlatformClass.Submit);
            oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);
            oItem.AddAttribute(ItemAttribute.Alert, "divSaveMessage");
            oItem.AddAttribute(ItemAttribute.Style, "sp-center");

            // Calls Refresh for this theme. The cache entry for its default.htm is dropped, so the
            // next read loads the saved file.
            oItem = oButtons.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Button);
            oItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            oItem.Action = User.CreateUrl(RunOption,BaseUrl, "/Refresh/?Themes=" + Themes);
            oItem.Class.Append(PlatformClass.Button);
            oItem.Class.Append("sp-btn-refresh");
            oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);
            oItem.AddAttribute(ItemAttribute.Alert, "divSaveMessage");
            oItem.AddAttribute(ItemAttribute.Style, "sp-center");

            AdvObjectItem oDialog = oForm.Items.Add("divSaveMessage", ComponentType.PanelItem);

            AdvObjectItem oRight = oSection.Items.Add("Right", ComponentType.PanelItem);
            oRight.Items = new AdvObjectItems();

            ActionResult sValue;
            ActionMessage Message;
            // Reads the theme's default.htm through the file service with default caching. For
            // Themes "blue", the path is DefaultThemesUrl + "blue/default.htm".
            sValue = Application.Files.OpenFile(User, RunOption, Application.DefaultThemesUrl + Themes + "/default.htm", ActionCache.Default, out Message);

            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                oItem = oRight.Items.Add("ThemesValue", ComponentType.EditHtml, HtmlEditorType.Html);
            else
                oItem = oRight.Items.Add("ThemesValue", ComponentType.MultiLineTextBox);
            oItem.Class.Append("sp-hp-12");
            oItem.Class.Append("sp-html");
            oItem.AddAttribute(ItemAttribute.Template, HtmlEditorType.Html.ToString());
            // The loaded content becomes the editor's starting value, so saving without changes
            // writes the same text back.
            oItem.Value = sValue;
            oItem.ItemIsCompiled = false;

            using (AdvObjectItem oPage = new AdvObjectItem("PageLinks", ComponentType.ListView))
            {
                oPage.Items = new AdvObjectItems();
                oItem = oPage.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                oItem.Action = User.CreateUrl(RunOption,BaseUrl);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                oItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.Edit, Titles.Themes) + Themes, ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", oPage, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Deletes a whole theme folder in two requests. The first shows a confirmation page, and the
    /// second, carrying Confirm, removes the folder. It needs the Delete role, and the reserved
    /// names are refused.
    /// </summary>
    public static ActionResult DeleteThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Delete), User.Message(Messages.Delete_Access_Denied), "", "", "");
        string Themes = BaseDetail["Themes"].ToString();

        if (!IsThemeName(Themes) || string.Equals(Themes, "base", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "program", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "admin", StringComparison.OrdinalIgnoreCase))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Theme_Manager), Application.Message(Messages.You_not_change), "", "", "");
        // Only the presence of Confirm is tested, not its value. Any Confirm parameter, even
        // "false", goes straight to deletion.
        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem Options = new AdvObjectItem("LeftForm", ComponentType.List))
            {
                Options.Items = new AdvObjectItems();
                Options.Class.Append(PlatformClass.Left);

                AdvObjectItem oItem = Options.Items.Add("Themes", ComponentType.LiteralText);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Themes));
                oItem.Value = new ActionResult(Themes);

                oItem = Options.Items.Add("delete", ComponentType.Button, HtmlButtonType.Button);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // The confirmation button calls this route again with Confirm=true and the same
                // theme name. Its result is shown in the divSaveMessage panel.
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=true&Themes=" + Themes);
                oItem.Class.Append(PlatformClass.Button);
                oItem.Class.Append(PlatformClass.Delete);
                oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);
                oItem.AddAttribute(ItemAttribute.Alert, "divSaveMessage");

                AdvObjectItem oDialog = Options.Items.Add("divSaveMessage", ComponentType.PanelItem);
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/delete/"), User.Title(Titles.Config), ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", null, BaseDetail);
            }
        }
        else
        {
            // A missing folder gives a Themes_Not_Found warning before any delete is tried.
            if (!Application.Files.DirectoryExists(User, RunOption, Application.DefaultThemesUrl + Themes + "/"))
                return JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Theme_Manager), User.Message(Messages.Themes_Not_Found), "");
            // The delete targets the folder with its trailing slash, so everything inside,
            // default.htm included, is removed with it.
            AdvResult Result = Application.Files.Delete(User, RunOption, Application.DefaultThemesUrl + Themes + "/");

            // The failure note in Result.Note is shown only to admin-group users. Everyone else
            // gets the generic NotSuccessful message. SaveThemes uses the same rule.
            if (Result.ResultType == ResultType.Successfully)
                return JavaScript.ShowNotice(User, LogType.Normal, Titles.Successful, Messages.Successful);
            else if (User.IsAdminGroup)
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful, Result.Note);
            else
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful);
        }


    }





    /// <summary>
    /// Renders the user's default page inside the requested theme, so the theme can be looked at in
    /// a new window.
    /// </summary>
    public static ActionResult PreviewThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Changes the shared RunOption before the default page is built, so the page is produced
        // as a normal page rather than in the admin themes layout.
        RunOption.ThemesType = ThemesType.Normal;

        string Themes = BaseDetail["Themes"].ToString();
        // The page result is disposed when the method leaves. ThemesCompiler.Themes has already
        // produced the returned result from it by then.
        using (ActionResult Data = UserHandler.DefaultPage(User, RunOption, BaseDetail))
        {
            return ThemesCompiler.Themes(User, RunOption, BaseDetail.GetList(), Themes, Data, "");
        }
    }

    /// <summary>
    /// Shows a grid of default theme and page per language. Its first row holds the business-wide
    /// defaults and the rest hold one row per application language from the program's settings. The
    /// grid rows are built in memory; this method writes nothing.
    /// </summary>
    public static ActionResult SettingThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Starts with the current program's id, so a request without ProgramId edits the current
        // program.
        int iId = User.Business(RunOption).Program(User,RunOption).ProgramId;
        // int.TryParse writes 0 to iId when parsing fails. A ProgramId of "abc" therefore gives 0,
        // not the current program's id. "12" gives 12.
        if (BaseDetail["ProgramId"] != null) int.TryParse(BaseDetail["ProgramId"].ToString(), out iId);

        using (AdvData Data = new AdvData())
        {
            // The "Default" row reads the business Settings keys DefaultPage and DefaultThemes. A
            // missing key becomes an empty string, so every row has the same four columns.
            AdvDataRow oRow = new AdvDataRow();
            oRow.Add("ProgramId", iId);
            oRow.Add("LanguageName", "Default");
            if (User.Business(RunOption).Settings["DefaultPage"] != null)
                oRow.Add("DefaultPage", User.Business(RunOption).Settings["DefaultPage"].ToString());
            else
                oRow.Add("DefaultPage", "");
            if (User.Business(RunOption).Settings["DefaultThemes"] != null)
                oRow.Add("DefaultThemes", User.Business(RunOption).Settings["DefaultThemes"].ToString());
            else
                oRow.Add("DefaultThemes", "");
            Data.Table.Add(oRow);
            // Each language row reads program Settings under the language name plus "Page" or
            // "Themes". For a language named "en", the keys are "enPage" and "enThemes", and
            // missing keys again become "".
            foreach (Language oLanguage in Application.Languages)
            {
                string Language = oLanguage.LanguageName;
                oRow = new AdvDataRow();
                oRow.Add("ProgramId", iId);
                oRow.Add("LanguageName", Language);
                if (User.Program(RunOption).Settings[Language + "Page"] != null)
                    oRow.Add("DefaultPage", User.Program(RunOption).Settings[Language + "Page"].ToString());
                else
                    oRow.Add("DefaultPage", "");
                if (User.Program(RunOption).Settings[Language + "Themes"] != null)
                    oRow.Add("DefaultThemes", User.Program(RunOption).Settings[Language + "Themes"].ToString());
                else
                    oRow.Add("DefaultThemes", "");
                Data.Table.Add(oRow);
            }

            using (AdvObjectItem Options = new AdvObjectItem("page", ComponentType.GridView))
            {
                Options.Items = new AdvObjectItems();
                AdvObjectItem oPortlet = Options.Items.Add("Portlet", ComponentType.GridView);
                oPortlet.Items = new AdvObjectItems();
                oPortlet.Title = new AdvObjectPart(User.Title(Titles.Theme));

                // The grid is in management mode and points at /admin/user/setting/ as its
                // ManagementUrl; posted values go there, not to SaveThemes.
                AdvObjectItem oGrid = oPortlet.Items.Add("Grid", ComponentType.DataView);
                oGrid.Items = new AdvObjectItems();
                oGrid.Data = Data;
                oGrid.AddAttribute(ItemAttribute.ManagementUrl, "/admin/user/setting/");
                oGrid.ItemMode = InputMode.Manegement;

                ObjectItem oItem;
                oItem = oGrid.Items.Add("Row", ComponentType.LiteralText);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                oItem.Value = new ActionResult("[inc(_Index)]");
                oItem.ItemWidth = 35;

                AdvObjectItem oLinq;
                oLinq = oGrid.Items.Add("Language", ComponentType.TextDirectory);
                // Language and ProgramId are added as directory fields that carry row values
                // along. Only ProgramId is used later, in the delete link.
                oLinq = oGrid.Items.Add("ProgramId", ComponentType.TextDirectory);

                oItem = oGrid.Items.Add("LanguageName", ComponentType.LiteralText);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Language));
                oItem.ItemWidth = 70;

                oItem = oGrid.Items.Add("DefaultThemes", ComponentType.TextBox);
                // The field name is built from the row's language. The Default row posts
                // "DefaultThemes" and the "en" row posts "enThemes", which match the keys the
                // values were read from.
                oItem.ItemName = "[LanguageName]Themes";
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                oItem.ItemWidth = 70;
                oItem.ItemMode = InputMode.Manegement;

                oItem = oGrid.Items.Add("DefaultPage", ComponentType.TextBox);
                // Likewise produces "DefaultPage" or "<language>Page", the same keys the row was
                // loaded from.
                oItem.ItemName = "[LanguageName]Page";
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                oItem.ItemWidth = 70;
                oItem.ItemMode = InputMode.Manegement;

                AdvObjectItem oActions;
                oActions = oGrid.Items.Add("Actions", ComponentType.LinkList);
                oActions.ItemWidth = 70;
                oActions.Title = new AdvObjectPart(User.Title(Titles.Actions));
                oActions.Items = new AdvObjectItems();
                oItem = oActions.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                oItem.ItemWidth = 35;
                oItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                oItem.Action = new ActionResult("/save/");
                oItem.AddAttribute(ItemAttribute.Template, Ultra_Model.Complete.ToString());
                oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);

                oItem = oActions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Button);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // The ProgramId marker uses check(ProgramId,int), and the reply goes to the
                // divFormGlobal panel added just below.
                oItem.Action = User.CreateUrl(RunOption,BaseUrl, "/setting/delete/?ProgramId=[check(ProgramId,int)]");
                oItem.ItemWidth = 35;
                oItem.AddAttribute(ItemAttribute.Alert, "divFormGlobal");
                oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Alert);

                AdvObjectItem oDiv = oActions.Items.Add("divFormGlobal", ComponentType.PanelItem);

                using (AdvObjectItem oPage = new AdvObjectItem("PageLinks", ComponentType.ListView))
                {
                    oPage.Items = new AdvObjectItems();
                    oItem = oPage.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    oItem.Action = User.CreateUrl(RunOption,BaseUrl);
                    oItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    oItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/setting/"), User.Title(Titles.Config), ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", oPage, BaseDetail);
                }

            }
        }
    }

    #region Save

    /// <summary>
    /// Handles posts from both the Insert and Edit forms. It validates the input, then creates a
    /// new theme folder with default.htm, or overwrites an existing default.htm after saving a
    /// history copy. Which branch runs depends on the Type field.
    /// </summary>
    public static ActionResult SaveThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Passes users who have either Create or Update, because the same route serves both forms.
        // The overwrite branch below checks Update again on its own.
        if (!RunOption.CheckAccess(User, AccessRole.Create) && !RunOption.CheckAccess(User, AccessRole.Update))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Insert), User.Message(Messages.Access_Denied), "", "", "");
        ActionMessage Message;
        // Both Themes and ThemesValue must be in the request. Otherwise the parameter that is
        // missing is reported from Message.Note and nothing is written.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "Themes", "ThemesValue" }, out Message))
            return JavaScript.ShowNotice(User, LogType.Warnning, Titles.Themes, Messages.Parameter_Not_Found, Message.Note.ToString());

        string Themes = BaseDetail["Themes"].ToString();

        // Invalid names and the reserved folders are refused before any path is built. This is the
        // same test as in EditThemes, but it returns a script notice.
        if (!IsThemeName(Themes) || string.Equals(Themes, "base", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "program", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "admin", StringComparison.OrdinalIgnoreCase))
            return JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Theme_Manager), Application.Message(Messages.You_not_change), "");

        // With no Type, or an empty one, the branch is Edit. Only a Type equal to "insert",
        // ignoring case, creates a theme.
        string Type = "Edit";
        if (!BaseDetail.IsNullOrEmpty("Type")) Type = BaseDetail["Type"].ToString();

        if (string.Equals(Type, "insert", StringComparison.OrdinalIgnoreCase))
        {

            // Insert never overwrites. If the folder already exists, a warning comes back and no
            // file is written.
            if (Application.Files.DirectoryExists(User, RunOption, Application.DefaultThemesUrl + Themes + "/"))
                return JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Theme_Manager), User.Message(Messages.Themes_Not_Found), "");

            // Writes the posted content as default.htm inside the new folder. The first flag is
            // true here and false in the overwrite call below.
            AdvResult Result = Application.Files.SaveFile(User, RunOption, new ActionResult(BaseDetail["ThemesValue"].ToString()), Application.DefaultThemesUrl + Themes + "/default.htm", true, true, true, false);

            if (Result.ResultType == ResultType.Successfully)
                return JavaScript.ShowNotice(User, LogType.Normal, Titles.Successful, Messages.Successful);
            if (User.IsAdminGroup)
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful, Result.Note);
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful);
        }
        // A user with Create but not Update gets this far only when Type is not "insert", and is
        // stopped here before anything is overwritten.
        if (!RunOption.CheckAccess(User, AccessRole.Update))
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Manage), User.Message(Messages.Update_Access_Denied), "", "", "");
        // For Themes "blue", this gives DefaultThemesUrl joined with "blue" and "/default.htm",
        // the same file EditThemes loaded.
        string TPath = UltraUrl.Combine(Application.DefaultThemesUrl, Themes, "/default.htm");
        // A history copy of the current file is saved before it is replaced.
        AdvResult ResultHistory = Application.Files.SaveHistory(User, RunOption, TPath);
        // A failed history save is only logged. The overwrite still goes ahead.
        if (ResultHistory.ResultType != ResultType.Successfully)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Template),
                Application.Message(Messages.Cant_Save_To), "");
        }
        AdvResult Result2 = Application.Files.SaveFile(User, RunOption, new ActionResult(BaseDetail["ThemesValue"].ToString()), TPath, false, true, true, false);

        // On success, the plain Successful text and the notice script are joined into one result,
        // unlike the insert branch, which returns only the script.
        if (Result2.ResultType == ResultType.Successfully)
            return new ActionResult(User.Message(Messages.Successful) + JavaScript.ShowNotice(User, LogType.Normal, Titles.Successful, Messages.Successful));
        if (User.IsAdminGroup)
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful, Result2.Note);
        return JavaScript.ShowNotice(User, LogType.Error, Titles.Unsuccessful, Messages.NotSuccessful);
    }


    #endregion

    /// <summary>
    /// Handles the "pages" action. It shows an empty centre panel with a Back link to the theme
    /// list.
    /// </summary>
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Options = new AdvObjectItem("Page", ComponentType.PanelItem, HtmlDivisionType.CenterPanel))
        {
            Options.Items = new AdvObjectItems();

            using (AdvObjectItem oPage = new AdvObjectItem("PageLinks", ComponentType.ListView))
            {
                oPage.Items = new AdvObjectItems();
                ObjectItem oItem = oPage.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                oItem.Action = User.CreateUrl(RunOption,BaseUrl);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                oItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/pages/"), User.Title(Titles.Config), ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", oPage, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shows one theme's details with action links: Edit, File, Color, Preview and Delete. It also
    /// links to the page templates that open through the "pages" action. [Themes] in the values and
    /// links is left as a literal marker.
    /// </summary>
    public static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Options = new AdvObjectItem("Page", ComponentType.PanelItem, HtmlDivisionType.CenterPanel))
        {
            Options.Items = new AdvObjectItems();
            // Set to "admin" and not changed afterwards. This value is what the Type line shows
            // and what the page-list check below tests.
            string ThemesType = "admin";
            AdvObjectItem oCard = Options.Items.Add("ThemePage", ComponentType.ButtonItem, HtmlCardType.Card);
            oCard.Items = new AdvObjectItems();
            oCard.Class.Append("sp-mx-2");
            oCard.Class.Append("sp-rp-4");

            AdvObjectItem oSection = oCard.Items.Add("ThemeDetail", ComponentType.List);
            oSection.Items = new AdvObjectItems();
            oSection.Class.Append("sp-p-flat");

            AdvObjectItem oGroup = oSection.Items.Add("Name", ComponentType.LiteralText);
            oGroup.Title = new AdvObjectPart(User.Title(Titles.Theme_Name));
            // The name is written as the [Themes] marker, not taken from BaseDetail.
            oGroup.Value = new ActionResult("[Themes]");
            oGroup.AddAttribute(ItemAttribute.Size, 6);


            oGroup = oSection.Items.Add("Type", ComponentType.LiteralText);
            oGroup.Title = new AdvObjectPart(User.Title(Titles.Theme_Type));
            oGroup.Value = new ActionResult(ThemesType);
            oGroup.AddAttribute(ItemAttribute.Size, 6);

            oGroup = oSection.Items.Add("Caption", ComponentType.LiteralText);
            oGroup.Title = new AdvObjectPart(User.Title(Titles.Theme_Caption));
            oGroup.Value = new ActionResult(ResultType.Successfully);
            oGroup.AddAttribute(ItemAttribute.Size, 6);

            // Unlike ListThemes, only Edit gets a role check here, through SetAccess with Update.
            // Delete opens the same popup confirmation as in the list.
            AdvObjectItem oPortlet = Options.Items.Add("ButtonPortlet", ComponentType.GridView);
            oPortlet.Items = new AdvObjectItems();
            oPortlet.Title = new AdvObjectPart(User.Title(Titles.Action));

            AdvObjectItem oButtons = oPortlet.Items.Add("Buttons", ComponentType.LinkList);
            oButtons.Items = new AdvObjectItems();

            AdvObjectItem oItem;

            oItem = oButtons.Items.Add("Edit", SystemElementType.HtmlLink);
            oItem.Action = new ActionResult(User.GetUrl(RunOption, UltraUrl.Combine(BaseUrl, "/edit/?Themes=[Themes]")));
            oItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
            oItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            oItem.SetAccess(User, RunOption, AccessRole.Update);

            oItem = oButtons.Items.Add("File", SystemElementType.HtmlLink);
            oItem.Action = User.CreateUrl(RunOption, "/admin/media/Themes/[Themes]/");
            oItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/File.png"));
            oItem.Title = new AdvObjectPart(User.Title(Titles.File));
            oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Internal);

            oItem = oButtons.Items.Add("Color", SystemElementType.HtmlLink);
            oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/schema/[Themes]/");
            oItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Color.png"));
            oItem.Title = new AdvObjectPart(User.Title(Titles.Color));

            oItem = oButtons.Items.Add("preview", SystemElementType.HtmlLink);
            oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/preview/?Themes=[Themes]");
            oItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/preview.png"));
            oItem.Title = new AdvObjectPart(User.Title(Titles.Preview));
            oItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());

            oItem = oButtons.Items.Add("delete", SystemElementType.HtmlLink);
            oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Themes=[Themes]");
            oItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            oItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            oItem.AddAttribute(ItemAttribute.LinkType, Ultra_Type.Popup);
            oItem.AddAttribute(ItemAttribute.Width, .6);
            oItem.AddAttribute(ItemAttribute.Height, .6);
            

            // A second panel lists the template pages of the theme. Each link passes the theme and
            // a Page value to the "pages" action.
            AdvObjectItem oPagePortlet = Options.Items.Add("PagePortlet", ComponentType.GridView);
            oPagePortlet.Items = new AdvObjectItems();
            oPagePortlet.Title = new AdvObjectPart(User.Title(Titles.Pages));

            AdvObjectItem oPageButtons = oPagePortlet.Items.Add("Buttons", ComponentType.LinkList);
            oPageButtons.Items = new AdvObjectItems();

            if (ThemesType == "admin")
            {
                // DefaultPage is passed without the .htm ending that every other page name below
                // carries.
                oItem = oPageButtons.Items.Add("DefaultPage", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("DefaultPage");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=DefaultPage");

                oItem = oPageButtons.Items.Add("DialogPage", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("DialogPage");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=DialogPage.htm");

                oItem = oPageButtons.Items.Add("Favorite", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("Favorite");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=Favorite.htm");

                oItem = oPageButtons.Items.Add("FooterMenu", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("FooterMenu");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=FooterMenu.htm");

                oItem = oPageButtons.Items.Add("InlinePage", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("InlinePage");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=InlinePage.htm");

                oItem = oPageButtons.Items.Add("MenuMain", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("MenuMain");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=MenuMain.htm");

                oItem = oPageButtons.Items.Add("MenuProfile", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("MenuProfile");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=MenuProfile.htm");

                oItem = oPageButtons.Items.Add("MenuQuick", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("MenuQuick");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=MenuQuick.htm");

                oItem = oPageButtons.Items.Add("Note", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("Note");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=Note.htm");

                oItem = oPageButtons.Items.Add("Notification", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("Notification");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=Notification.htm");

                oItem = oPageButtons.Items.Add("PopupMenu", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("PopupMenu");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=PopupMenu.htm");

                oItem = oPageButtons.Items.Add("Program", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("Program");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=Program.htm");

                oItem = oPageButtons.Items.Add("QuickPage", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("QuickPage");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=QuickPage.htm");

                oItem = oPageButtons.Items.Add("UserGroup", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("UserGroup");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/pages/?Themes=[Themes]&Page=UserGroup.htm");
            }
            else
            {
                oItem = oPageButtons.Items.Add("DefaultPage", SystemElementType.HtmlLink);
                oItem.Title = new AdvObjectPart("DefaultPage");
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/DefaultPage.htm");
            }

            // The Back link returns to the bare BaseUrl, which is the tabbed theme list.
            using (AdvObjectItem oPage = new AdvObjectItem("PageLinks", ComponentType.ListView))
            {
                oPage.Items = new AdvObjectItems();
                oItem = oPage.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                oItem.Action = User.CreateUrl(RunOption,BaseUrl);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                oItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/setting/"), User.Title(Titles.Config), ElementCompiler.Compile(User, RunOption, Options, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", oPage, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Drops the cached copy of a theme's default.htm so it is read from disk again next time. It
    /// returns plain text telling whether a cache entry was found.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Themes = BaseDetail["Themes"].ToString();
        // Same name and reserved-folder test as Edit, Delete and Save, so refreshing base, program
        // or admin is refused.
        if (!IsThemeName(Themes) || string.Equals(Themes, "base", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "program", StringComparison.OrdinalIgnoreCase) || string.Equals(Themes, "admin", StringComparison.OrdinalIgnoreCase))
            return JavaScript.ShowNotice(LogType.Warnning, User.Title(Titles.Theme_Manager), Application.Message(Messages.You_not_change), "");
        string Path = Application.DefaultThemesUrl + Themes + "/default.htm";
        // The path is lowercased for both the lookup and the removal, so they always use the same
        // key. For example, "Blue" checks and removes DefaultThemesUrl + "blue/default.htm",
        // lowercased as a whole.
        if (Application.Cache.Contain(Path.ToLower()))
        {
            Application.Cache.Remove(Path.ToLower());
            return new ActionResult("Refresh Themes");
        }
        else return new ActionResult("Not found Cache");
    }

    /// <summary>
    /// Adds a "Themes" page to the administrator settings under the Theme category. Called from
    /// Initial.
    /// </summary>
    public static void InitialThemesSetting()
    {
        ProgramSettingPage oSetting = Application.SettingPages.Add(SettingType.Administrator, ActionCategory.Theme, "Themes", "Themes", "Themes");
        // The settings page renders through SettingThemes, the same grid that the "setting" action
        // of Draw returns.
        oSetting.OnPage = SettingThemes;
    }
}
