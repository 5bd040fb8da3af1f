/*
 * Registers the theme actions and builds the pages that manage themes: a splash page, a per-user
 * theme switch, and an admin area for listing, creating, editing, deleting, previewing and
 * configuring themes. Initial adds the actions and the settings page. ManageThemes is the single
 * entry under BaseUrl and dispatches on the request's action word. The page methods assemble trees
 * of AdvObjectItem components and compile them through ElementCompiler. SaveThemes, DeleteThemes
 * and Refresh work on theme folders under Application.DefaultThemesUrl and on the application
 * cache. EditThemes, DeleteThemes and SaveThemes check the name with IsThemesName and refuse the
 * base, program and admin themes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Runtime.InteropServices.JavaScript.JSType;

internal static class ThemesManage
{
    #region ActionMethods
    /// <summary>
    /// Must run before any theme request. It registers the splash, change and manage actions, then
    /// the themes settings page. Only ManageThemes is given a title key, a category and an icon.
    /// </summary>
    public static void Initial()
    {
        // Shortcut
        ActionItem Current;

        // Add Platform Action
        Current = Application.Add("Platform.ShowSplash", "ShowSplash", ShowSplash, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/platform/splash/", "");
        // ChangeThemes runs with the user's own themes and is hidden; ManageThemes below is
        // protected, uses admin themes and answers under BaseUrl.
        Current = Application.Add("Platform.ChangeThemes", "ChangeThemes", ChangeThemes, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, SecurityType.High, ThemesType.UserThemes, "/platform/themes/change/", "");

        // Add Action
        Current = Application.Add("Platform.ManageThemes", "ManageThemes", ManageThemes, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "themes.png");
        Current.ActTitle = new AdvObjectPart("language.ManageThemes");
        Current.ActionCategory = ActionCategory.Environment;

        // Initial Setting
        InitialThemesSetting();
    }
    #endregion ActionMethods

    #region Platform
    /// <summary>
    /// Forwards to AdvThemes; the action was registered with NoneThemes and high security.
    /// </summary>
    public static ActionResult ShowSplash(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return AdvThemes.ShowSplash(User, RunOption, BaseDetail);
    }

    /// <summary>
    /// Applies the requested theme to the current user, stores it in a cookie and shows the default
    /// page. Without a Themes value it shows a missing-parameter warning through ShowProlog, with
    /// page caching turned off.
    /// </summary>
    public static ActionResult ChangeThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Saved Value
        if (BaseDetail["Themes"] != null)
        {
            User.SetThemes(RunOption, BaseDetail["Themes"].ToString());
            // The cookie is set on path "/" with an expiry 30 days from now, so the choice covers
            // the whole site until then.
            UserHandler.AddCookie(User, RunOption, "Themes", BaseDetail["Themes"].ToString(), "/", DateTime.Now.AddDays(30));
            return AdvThemes.DefaultPage(User, RunOption, BaseDetail);
        }
        RunOption.Page.CacheType = CacheType.NoCache;
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "ChangeThemes", User.Message(Messages.ErrorNotEnoughParam), "");
    }
    #endregion Platform

    #region ActionGUI
    // GUI : Main Action
    public static ActionResult ManageThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // GetActionType yields this request's action word relative to BaseUrl. Each known word
        // maps to one method, an empty word shows the tab list, and any other word gets an error
        // message.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (ActionType)
        {
            case "select": return SelectThemes(User, RunOption, BaseDetail);
            case "insert": return InsertThemes(User, RunOption, BaseDetail);
            case "edit": return EditThemes(User, RunOption, BaseDetail);
            case "delete": return DeleteThemes(User, RunOption, BaseDetail);
            case "save": return SaveThemes(User, RunOption, BaseDetail);
            case "preview": return PreviewThemes(User, RunOption, BaseDetail);
            case "setting": return SettingThemes(User, RunOption, BaseDetail);
            case "schema": return Schema.Show(User, RunOption, BaseDetail);
            case "summary": return Summary(User, RunOption, BaseDetail);
            case "refresh": return Refresh(User, RunOption, BaseDetail);
            default:
                if (ActionType != "")
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));

                AdvObjectItem Items;
                // The default view is three tabs: general, admin and program themes. Each tab's
                // content is compiled before it is set as the tab value, and the whole list is
                // then compiled again for the page.
                using (AdvObjectItem FrmList = new AdvObjectItem("TabList", ComponentType.TabList))
                {
                    FrmList.Items = new AdvObjectItems();
                    // Items is reused as the current tab while the three tabs are added in order.
                    Items = FrmList.Items.Add("General", ComponentType.Tab);
                    Items.Title = new AdvObjectPart(User.Title(Titles.General));
                    Items.Value = ListThemes(User, RunOption, BaseDetail, false);
                    Items = FrmList.Items.Add("Admin", ComponentType.Tab);
                    Items.Title = new AdvObjectPart(User.Title(Titles.Admin));
                    Items.Value = ListThemes(User, RunOption, BaseDetail, true);
                    Items = FrmList.Items.Add("Program", ComponentType.Tab);
                    Items.Title = new AdvObjectPart(User.Title(Titles.Programs));
                    Items.Value = ProgramThemes(User, RunOption, BaseDetail);
                    // FrmList and PageLinks are disposed as their using blocks end, after ShowPage
                    // has built the returned result.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Child = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back leaves the themes area for the application admin page; the second
                        // button opens the insert form under BaseUrl.
                        Child.Action = User.CreateUrl(RunOption, "/admin/application/");
                        Child.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Child.Image = new AdvObjectImage("Back.png");

                        // Insert
                        Child = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Child.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                        Child.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        Child.Image = new AdvObjectImage("insert.png");

                        // Show
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageThemes), ElementCompiler.Compile(User, RunOption, FrmList, RunOption.DrawOption, BaseDetail), "Themes", UltraUrl.Combine(BaseUrl, "/setting/"), "", "", PageLinks, BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// Builds a board with one card per theme row from AdvThemes.ToData, each with a hover menu of
    /// summary, edit, file, colour, preview and delete actions. The [Themes] and [Type] markers in
    /// the URLs, the image and the footer stand for fields of each theme row.
    /// </summary>
    public static ActionResult ListThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail, bool AdminThemes)
    {
        // The theme table is disposed when the method returns, after Compile has run.
        using (AdvData Table = AdvThemes.ToData(User, RunOption, true))
        {
            using (AdvObjectItem Board = new AdvObjectItem("Board", ComponentType.Board))
            {
                Board.Items = new AdvObjectItems();

                // Section
                AdvObjectItem Section = Board.Items.Add("Section", ComponentType.Section);
                // The section holds the theme table as its data, and the card added below is its
                // only child.
                Section.Items = new AdvObjectItems();
                Section.Data = Table;
                Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());

                // Cards
                AdvObjectItem Child = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                Child.Items = new AdvObjectItems();
                Child.Image = new AdvObjectImage(User.GetIcon(RunOption, "/themes/[Type]themes.png"));
                // Clicking a card opens the theme's summary, the same target as the first menu
                // icon.
                Child.AddAttribute(ItemAttribute.Ultra_Action, UltraUrl.Combine(BaseUrl, "/summary/?Themes=[Themes]"));
                Child.Footer = new AdvObjectPart("[Themes]");

                // Menu
                AdvObjectItem Query = Child.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
                Query.Items = new AdvObjectItems();

                // Query - Summary
                AdvObjectItem SubItem = Query.Items.Add("Edit", ComponentType.Icon);
                SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?Themes=[Themes]");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/summary.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.Summary));
                // Summary and delete open in a dialog of 0.6 by 0.6; preview opens in a new window
                // and the file manager in the same one.
                SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                SubItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                SubItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                // Query - Edit
                SubItem = Query.Items.Add("Edit", ComponentType.Icon);
                SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?Themes=[Themes]");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Edit.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                // Only edit and delete go through SetAccess with their matching role; the other
                // icons are added without a role check.
                SubItem.SetAccess(User, RunOption, AccessRole.CanEdit);

                // Query - File
                SubItem = Query.Items.Add("File", ComponentType.Icon);
                // The file manager path lies outside BaseUrl and opens the theme's media folder
                // directly.
                SubItem.Action = User.CreateUrl(RunOption, "/admin/media/Themes/[Themes]/");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/File.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.File));
                SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self);

                // Query - Schema
                SubItem = Query.Items.Add("Color", ComponentType.Icon);
                SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/schema/[Themes]/");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Color.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.Color));

                // Query - Preview
                SubItem = Query.Items.Add("preview", ComponentType.Icon);
                SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/preview/?Themes=[Themes]");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/preview.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.Preview));
                SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());

                // Query - Delete
                SubItem = Query.Items.Add("delete", ComponentType.Icon);
                SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Themes=[Themes]");
                SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/delete.png"));
                SubItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                SubItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                SubItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                SubItem.SetAccess(User, RunOption, AccessRole.CanDelete);

                // Show
                return ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Lists every program of the user's business as a card that opens its theme folder under
    /// /admin/media/themes/Program/. Footer icons open that program's css and js folders. The
    /// [ProgramName] and [Type] markers stand for fields of each program row.
    /// </summary>
    public static ActionResult ProgramThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Board = new AdvObjectItem("board", ComponentType.Board))
        {
            Board.Items = new AdvObjectItems();

            // Section
            AdvObjectItem Section = Board.Items.Add("Section", ComponentType.Section);
            Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
            // ProgramVisible.All takes in every program, visible or not.
            Section.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.All);
            Section.Items = new AdvObjectItems();

            // Cards
            AdvObjectItem Child = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
            Child.Items = new AdvObjectItems();
            Child.AddAttribute(ItemAttribute.Ultra_Action, "/admin/media/themes/Program/[ProgramName]/");
            Child.Title = new AdvObjectPart("[ProgramName]");
            Child.Image = new AdvObjectImage(User.GetIcon(RunOption, "/themes/[Type]themes.png"));
            Child.Footer.Items = new AdvObjectItems();

            // Query - css
            AdvObjectItem SubChild = Child.Footer.Items.Add("css", ComponentType.Icon);
            // Both footer icons get the sp-icon class and point straight at media folders rather
            // than at BaseUrl actions.
            SubChild.Class.Append("sp-icon");
            SubChild.Image = new AdvObjectImage(User.GetIcon(RunOption, "/extension/css.png"));
            SubChild.Action = User.CreateUrl(RunOption, "/admin/media/themes/Program/[ProgramName]/css/");
            SubChild.Title = new AdvObjectPart(User.Title(Titles.Style));

            // Query - js
            SubChild = Child.Footer.Items.Add("Js", ComponentType.Icon);
            SubChild.Class.Append("sp-icon");
            SubChild.Image = new AdvObjectImage(User.GetIcon(RunOption, "/extension/js.png"));
            SubChild.Action = User.CreateUrl(RunOption, "/admin/media/themes/Program/[ProgramName]/js/");
            SubChild.Title = new AdvObjectPart(User.Title(Titles.Javascript));

            // Show
            return ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail);
        }
    }

    // GUI : Themes
    public static ActionResult SelectThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Saves the chosen theme under a setting named ThemesType plus "Themes". For example,
        // ThemesType "Admin" and Themes "Blue" store "Blue" as AdminThemes. InitialSetting on the
        // user's business runs right after the save.
        string Themes = BaseDetail["Themes"].ToString();
        string ThemesType = BaseDetail["ThemesType"].ToString();
        SettingControl.SaveSetting(User, RunOption, ThemesType + "Themes", Themes, true);
        User.Business(RunOption).InitialSetting(User, RunOption);
        return new ActionResult(User.Message(Messages.SuccessSave));
    }

    public static ActionResult InsertThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Anything but a true CanInsert is refused with an error note before the form is built.
        if (RunOption.Access.CanInsert != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Insert), User.Message(Messages.ErrorNotInsertAccess), "", "", "");

        using (AdvObjectItem Form = new AdvObjectItem("form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            // The form points at BaseUrl, and both the submit attribute and the Save button carry
            // /save/, which ManageThemes maps to SaveThemes. The answer appears in divSaveMessage.
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/");
            Form.AddAttribute(ItemAttribute.Ultra_Submit, "/save/");
            Form.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

            // The form is a toggle of two divisions: the left frame holds the fields and buttons,
            // and the right one holds the template editor.
            AdvObjectItem FrtToggle = Form.Items.Add("Toggle", SystemElementType.Toggle);
            FrtToggle.Items = new AdvObjectItems();

            AdvObjectItem FrtDivLeft = FrtToggle.Items.Add("Left", ComponentType.Division);
            FrtDivLeft.Items = new AdvObjectItems();

            AdvObjectItem FrmTable = FrtDivLeft.Items.Add("LeftForm", ComponentType.Frame);
            FrmTable.AddAttribute(ItemAttribute.Type, HtmlFormType.Division.ToString());
            FrmTable.Items = new AdvObjectItems();

            AdvObjectItem Child = FrmTable.Items.Add("Type", ComponentType.Hidden);
            // The hidden Type, the Themes box and the ThemesValue editor are the fields SaveThemes
            // reads; a Type of Insert sends the request down the new-folder path.
            Child.Value = new ActionResult("Insert");

            Child = FrmTable.Items.Add("Themes", ComponentType.TextBox);
            Child.Title = new AdvObjectPart(User.Title(Titles.Themes));
            Child.ItemPlaceHolder = "Themes Name";
            // The name is required on the form, and SaveThemes still checks it with IsThemesName.
            Child.ItemIsRequired = true;

            Child = FrmTable.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Child.Title = new AdvObjectPart(User.Title(Titles.Save));
            Child.Action = new ActionResult("/save/");
            Child.Class.Append("sp-btn-save");
            Child.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Child.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

            // divSaveMessage is the empty target where save answers appear.
            Child = FrmTable.Items.Add("divSaveMessage", ComponentType.Division);

            AdvObjectItem FrtDivRight = FrtToggle.Items.Add("Right", ComponentType.Division);
            FrtDivRight.Items = new AdvObjectItems();
            FrtDivRight.Class.Append("sp-c-12");

            AdvObjectItem FrmTemplate = FrtDivRight.Items.Add("ThemesValue", ComponentType.Editor);
            FrmTemplate.Class.Append("sp-hp-12");
            FrmTemplate.Class.Append("sp-html");
            FrmTemplate.AddAttribute(ItemAttribute.Type, HtmlEditorType.Ultra.ToString());
            FrmTemplate.ItemIsCompiled = false;

            //Toolbar
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage("Back.png");

                //Show Page
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/insert/"), User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail), "", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Loads a theme's Default.htm into the editor so it can be changed and saved back through
    /// SaveThemes with a Type of Edit.
    /// </summary>
    public static ActionResult EditThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanEdit != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.EditBusiness), User.Message(Messages.ErrorNotEditAccess), "", "", "");

        string Caption = BaseDetail["Themes"].ToString();
        if (!IsThemesName(Caption))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), User.Message(Messages.ErrorFindParameter), "", "", "");
        // Base themes are refused in any letter case; for example, "Admin" lower-cases to "admin"
        // and gets the warning. The name has already passed IsThemesName here.
        if (Caption.ToLower() == "base" || Caption.ToLower() == "program" || Caption.ToLower() == "admin")
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), Application.Message(Messages.WarningBaseThemes), "", "", "");

        using (AdvObjectItem Form = new AdvObjectItem("form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.AddAttribute(ItemAttribute.Ultra_Submit, "/save/");
            Form.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

            AdvObjectItem FrtToggle = Form.Items.Add("Toggle", SystemElementType.Toggle);
            FrtToggle.Items = new AdvObjectItems();

            AdvObjectItem FrtDivLeft = FrtToggle.Items.Add("Left", ComponentType.Division);
            FrtDivLeft.Items = new AdvObjectItems();

            AdvObjectItem FrmTable = FrtDivLeft.Items.Add("LeftForm", ComponentType.Frame);
            FrmTable.Items = new AdvObjectItems();

            AdvObjectItem Child = FrmTable.Items.Add("Type", ComponentType.Hidden);
            Child.Value = new ActionResult("Edit");

            // The current name is sent back with the form, so SaveThemes writes to the same theme
            // folder it was read from.
            Child = FrmTable.Items.Add("Themes", ComponentType.TextField);
            Child.Title = new AdvObjectPart(User.Title(Titles.Themes));
            Child.Value = new ActionResult(Caption);

            Child = FrmTable.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Child.Title = new AdvObjectPart(User.Title(Titles.Save));
            Child.Action = new ActionResult("/save/");
            Child.Class.Append("sp-btn-save");
            Child.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Child.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

            Child = FrmTable.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Ultra);
            Child.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            // Refresh receives the name in its query string, so it can drop the cached Default.htm
            // of this theme without leaving the editor.
            Child.Action = User.CreateUrl(RunOption, BaseUrl, "/Refresh/?Themes=" + Caption);
            Child.Class.Append("sp-btn-save");
            Child.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Child.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

            Child = FrmTable.Items.Add("divSaveMessage", ComponentType.Division);

            AdvObjectItem FrtDivRight = FrtToggle.Items.Add("Right", ComponentType.Division);
            FrtDivRight.Items = new AdvObjectItems();

            // Read File
            ActionResult Template = Application.Files.OpenFile(User, RunOption, Application.DefaultThemesUrl + Caption + "/Default.htm", ActionCache.None, out ActionMessage AMessage);
            // The ampersand is escaped before the closing textarea tag, so the template cannot end
            // the editor's textarea early and is shown as typed. In the other order, the new &lt;
            // would become &amp;lt;.
            Template.Replace("&", "&amp;");
            Template.Replace("</textarea>", "&lt;/textarea&gt;");

            AdvObjectItem FrmTemplate = FrtDivRight.Items.Add("ThemesValue", ComponentType.Editor);
            FrmTemplate.Class.Append("sp-hp-12");
            FrmTemplate.Class.Append("sp-html");
            FrmTemplate.AddAttribute(ItemAttribute.Type, HtmlEditorType.Ultra.ToString());
            FrmTemplate.Value = Template;
            FrmTemplate.ItemIsCompiled = false;

            // Toolbar
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // Back returns to the theme list at BaseUrl.
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage("Back.png");

                // Show Page
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.ManageThemes), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail), "ManageThemes", "", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Deletes a theme folder in two steps. Without Confirm it shows the name and a button that
    /// calls back with Confirm=true. With Confirm it removes the folder under DefaultThemesUrl and
    /// answers with a notice.
    /// </summary>
    public static ActionResult DeleteThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanDelete != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Delete), User.Message(Messages.ErrorNotDeleteAccess), "", "", "");

        string Caption = BaseDetail["Themes"].ToString();
        if (!IsThemesName(Caption))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), User.Message(Messages.ErrorFindParameter), "", "", "");
        if (Caption.ToLower() == "base" || Caption.ToLower() == "program" || Caption.ToLower() == "admin")
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), Application.Message(Messages.WarningBaseThemes), "", "", "");

        // Any Confirm value, not only true, skips the confirmation page.
        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("LeftForm", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Child = Page.Items.Add("Themes", ComponentType.Label);
                Child.Title = new AdvObjectPart(User.Title(Titles.Themes));
                Child.Value = new ActionResult(Caption);

                Child = Page.Items.Add("delete", ComponentType.Button, HtmlButtonType.Ultra);
                Child.Title = new AdvObjectPart(User.Title(Titles.Save));
                // The button repeats the theme name and adds Confirm=true, so the second call goes
                // straight to the folder check; its answer appears in divSaveMessage.
                Child.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Confirm=true&Themes=" + Caption);
                Child.Class.Append("sp-btn-delete");
                Child.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Child.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
                Child = Page.Items.Add("divSaveMessage", ComponentType.Division);

                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/delete/"), User.Title(Titles.ManageThemes), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "ManageThemes", "", "", "", null, BaseDetail);
            }
        }

        // A missing folder is reported as a warning and nothing is deleted.
        if (!Application.Files.DirectoryExists(User, RunOption, Application.DefaultThemesUrl + Caption + "/"))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ExistDirectory));

        // Delete Directory
        Application.Files.Delete(User, RunOption, Application.DefaultThemesUrl + Caption + "/");

        // After the folder path is passed to Delete, the success notice is returned without
        // checking a result.
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
    }

    /// <summary>
    /// The default page is built with ThemesType set to NoneThemes, and AdvThemes.Themes then wraps
    /// that content in the requested theme. The content is disposed after Themes returns.
    /// </summary>
    public static ActionResult PreviewThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        RunOption.ThemesType = ThemesType.NoneThemes;
        string Themes = BaseDetail["Themes"].ToString();
        using (ActionResult Content = UserControl.DefaultPage(User, RunOption, BaseDetail))
        {
            return AdvThemes.Themes(User, RunOption, BaseDetail, Themes, Content, "");
        }
    }

    /// <summary>
    /// Shows an editable grid with the default page and theme for each language. It is also the
    /// OnPage of the themes settings page.
    /// </summary>
    public static ActionResult SettingThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ProgramId starts as the current program's id and is replaced by the request's ProgramId.
        // A value that does not parse leaves it at 0, since TryParse sets its out value to 0 on
        // failure.
        int ProgramId = User.Business(RunOption).Program(User, RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);

        using (AdvData Table = new AdvData())
        {
            // The first row always holds the business-wide values under the name Default; a
            // missing setting becomes an empty string.
            AdvDataRow Row = new AdvDataRow();
            Row.Add("ProgramId", ProgramId);
            Row.Add("LanguageName", "Default");
            if (User.Business(RunOption).Settings["DefaultPage"] != null)
                Row.Add("DefaultPage", User.Business(RunOption).Settings["DefaultPage"].ToString());
            else
                Row.Add("DefaultPage", "");
            if (User.Business(RunOption).Settings["DefaultThemes"] != null)
                Row.Add("DefaultThemes", User.Business(RunOption).Settings["DefaultThemes"].ToString());
            else
                Row.Add("DefaultThemes", "");
            Table.Table.Add(Row);

            // One more row is added for each entry of Application.Languages. Its values come from
            // the program settings under the language name plus Page or Themes, with empty strings
            // for missing keys.
            foreach (Language Language in Application.Languages)
            {
                string Name = Language.Name;
                Row = new AdvDataRow();
                Row.Add("ProgramId", ProgramId);
                Row.Add("LanguageName", Name);
                if (User.Program(RunOption).Settings[Name + "Page"] != null)
                    Row.Add("DefaultPage", User.Program(RunOption).Settings[Name + "Page"].ToString());
                else
                    Row.Add("DefaultPage", "");
                if (User.Program(RunOption).Settings[Name + "Themes"] != null)
                    Row.Add("DefaultThemes", User.Program(RunOption).Settings[Name + "Themes"].ToString());
                else
                    Row.Add("DefaultThemes", "");
                Table.Table.Add(Row);
            }

            using (AdvObjectItem Page = new AdvObjectItem("page", ComponentType.Portlet))
            {
                Page.Items = new AdvObjectItems();
                Page.Title = new AdvObjectPart(User.Title(Titles.Global));

                AdvObjectItem Child = Page.Items.Add("Grid", ComponentType.Grid);
                Child.Items = new AdvObjectItems();
                Child.Data = Table;
                // The grid posts to /admin/user/setting/, outside BaseUrl.
                Child.AddAttribute(ItemAttribute.Form_Action, "/admin/user/setting/");
                Child.ItemMode = InputMode.Editable;

                AdvObjectItem Item = Child.Items.Add("Row", ComponentType.Label);
                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemWidth = 35;

                // Language and ProgramId are hidden columns, while LanguageName is shown as a
                // label.
                AdvObjectItem Item1 = Child.Items.Add("Language", ComponentType.Hidden);
                AdvObjectItem Item2 = Child.Items.Add("ProgramId", ComponentType.Hidden);

                AdvObjectItem Item3 = Child.Items.Add("LanguageName", ComponentType.Label);
                Item3.Title = new AdvObjectPart(User.Title(Titles.Language));
                Item3.ItemWidth = 70;

                AdvObjectItem Item6 = Child.Items.Add("DefaultThemes", ComponentType.TextBox);
                // Field names follow the row's LanguageName. The first row posts DefaultThemes and
                // DefaultPage, the same keys read from the business settings above, and each
                // language row posts its name plus Themes or Page.
                Item6.ItemName = "[LanguageName]Themes";
                Item6.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                Item6.ItemWidth = 70;
                Item6.ItemMode = InputMode.Editable;

                AdvObjectItem Item4 = Child.Items.Add("DefaultPage", ComponentType.TextBox);
                Item4.ItemName = "[LanguageName]Page";
                Item4.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                Item4.ItemWidth = 70;
                Item4.ItemMode = InputMode.Editable;

                AdvObjectItem Item5 = Child.Items.Add("Actions", ComponentType.Buttons);
                Item5.ItemWidth = 70;
                Item5.Title = new AdvObjectPart(User.Title(Titles.Actions));
                Item5.Items = new AdvObjectItems();

                // Save posts the grid form to /save/ as a form-type button.
                AdvObjectItem Button = Item5.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                Button.ItemWidth = 35;
                Button.Title = new AdvObjectPart(User.Title(Titles.Save));
                Button.Action = new ActionResult("/save/");
                Button.AddAttribute(ItemAttribute.Type, Ultra_Model.Form.ToString());
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                Button = Item5.Items.Add("delete", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // Delete calls /setting/delete/ under BaseUrl with the row's ProgramId and shows
                // its answer in divFormGlobal.
                Button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/delete/?ProgramId=[check(ProgramId,int)]");
                Button.ItemWidth = 35;
                Button.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                AdvObjectItem Div = Item5.Items.Add("divFormGlobal", ComponentType.Division);

                // Set ToolBar
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Child1 = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Child1.Action = new ActionResult(BaseUrl);
                    Child1.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Child1.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/setting/"), User.Title(Titles.ManageThemes), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    // Action
    public static ActionResult SaveThemes(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Insert or edit rights pass this first check; the edit path checks CanEdit again below.
        if (RunOption.Access.CanInsert != true && RunOption.Access.CanEdit != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Insert), User.Message(Messages.ErrorNotInsertAccess), "", "", "");

        // Themes and ThemesValue must both be present, and AMessage.Note is passed on as the
        // detail of the warning.
        if (!Application.CheckParam(BaseDetail, new string[] { "Themes", "ThemesValue" }, out ActionMessage AMessage))
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Themes, Messages.ErrorFindParameter, AMessage.Note.ToString());

        string Caption = BaseDetail["Themes"].ToString();
        if (!IsThemesName(Caption))
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Themes, Messages.ErrorFindParameter, "Themes");
        if (Caption.ToLower() == "base" || Caption.ToLower() == "program" || Caption.ToLower() == "admin")
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), Application.Message(Messages.WarningBaseThemes));

        string Type = "Edit";
        // Type defaults to Edit when the request has none, so only a Type of insert, in any letter
        // case, creates a new folder.
        if (!BaseDetail.IsNullOrEmpty("Type")) Type = BaseDetail["Type"].ToString();

        if (Type.ToLower() == "insert")
        {
            // An insert whose folder already exists stops with a warning; otherwise default.htm is
            // written into the new folder.
            if (Application.Files.DirectoryExists(User, RunOption, Application.DefaultThemesUrl + Caption + "/"))
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ExistDirectory));

            Application.Files.SaveFile(User, RunOption, new ActionResult(BaseDetail["ThemesValue"].ToString()), Application.DefaultThemesUrl + Caption + "/default.htm", true, true, true, false);
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        // Editing needs CanEdit even when CanInsert let the request through above.
        if (RunOption.Access.CanEdit != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Edit), User.Message(Messages.ErrorNotEditAccess), "", "", "");

        // Save History
        string Url = UltraUrl.Combine(Application.DefaultThemesUrl, Caption, "/default.htm");
        // History is saved before the file is overwritten. A failed history save is only logged,
        // and the save goes ahead.
        if (Application.Files.SaveHistory(User, RunOption, Url).ResultType != ResultType.Success)
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.SaveFile), Application.Message(Messages.ErrorSaveHistory), "");

        // Save File
        if (Application.Files.SaveFile(User, RunOption, new ActionResult(BaseDetail["ThemesValue"].ToString()), Url, false, true, true, false).ResultType == ResultType.Success)
            return new ActionResult(User.Message(Messages.SuccessSave) + JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave))?.ToString());

        // On failure the error message and an error notice are joined into one result, in the same
        // way the success return above joins the success message and notice.
        return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave))?.ToString());
    }

    /// <summary>
    /// Shows a theme's detail labels, links to its page templates and the same actions as the list
    /// card menu, with a Back link to BaseUrl.
    /// </summary>
    public static ActionResult Summary(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            // With Type set to "admin" here, the branch that lists the /pages/ templates is the
            // one built.
            string Type = "admin";

            // Info
            AdvObjectItem DivInfo = Page.Items.Add("ThemeDetail", ComponentType.Page);
            DivInfo.Items = new AdvObjectItems();

            AdvObjectItem Child = DivInfo.Items.Add("Name", ComponentType.Label);
            Child.Title = new AdvObjectPart(User.Title(Titles.Name));

            Child = DivInfo.Items.Add("Type", ComponentType.Label);
            Child.Title = new AdvObjectPart(User.Title(Titles.Type));

            Child = DivInfo.Items.Add("Caption", ComponentType.Label);
            Child.Title = new AdvObjectPart(User.Title(Titles.Title));

            // Action
            AdvObjectItem DivAction = Page.Items.Add("ThemeLink", ComponentType.Page);
            DivAction.Items = new AdvObjectItems();
            if (Type == "admin")
            {
                // Admin Themes
                AdvObjectItem Query = DivAction.Items.Add("DefaultPage", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("DefaultPage");
                Query.Action = new ActionResult("/pages/DefaultPage.htm");

                Query = DivAction.Items.Add("DialogPage", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("DialogPage");
                Query.Action = new ActionResult("/pages/DialogPage.htm");

                Query = DivAction.Items.Add("Favorite", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("Favorite");
                Query.Action = new ActionResult("/pages/Favorite.htm");

                Query = DivAction.Items.Add("FooterMenu", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("FooterMenu");
                Query.Action = new ActionResult("/pages/FooterMenu.htm");

                Query = DivAction.Items.Add("InlinePage", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("InlinePage");
                Query.Action = new ActionResult("/pages/InlinePage.htm");

                Query = DivAction.Items.Add("MenuMain", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("MenuMain");
                Query.Action = new ActionResult("/pages/MenuMain.htm");

                Query = DivAction.Items.Add("MenuProfile", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("MenuProfile");
                Query.Action = new ActionResult("/pages/MenuProfile.htm");

                Query = DivAction.Items.Add("MenuQuick", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("MenuQuick");
                Query.Action = new ActionResult("/pages/MenuQuick.htm");

                Query = DivAction.Items.Add("Note", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("Note");
                Query.Action = new ActionResult("/pages/Note.htm");

                Query = DivAction.Items.Add("Notification", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("Notification");
                Query.Action = new ActionResult("/pages/Notification.htm");

                Query = DivAction.Items.Add("PopupMenu", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("PopupMenu");
                Query.Action = new ActionResult("/pages/PopupMenu.htm");

                Query = DivAction.Items.Add("Program", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("Program");
                Query.Action = new ActionResult("/pages/Program.htm");

                Query = DivAction.Items.Add("QuickPage", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("QuickPage");
                Query.Action = new ActionResult("/pages/QuickPage.htm");

                Query = DivAction.Items.Add("UserGroup", ComponentType.LinkLabel);
                Query.Title = new AdvObjectPart("UserGroup");
                Query.Action = new ActionResult("/pages/UserGroup.htm");
            }
            else
            {
                // General Themes
                AdvObjectItem Query = DivAction.Items.Add("DefaultPage", ComponentType.LinkLabel);
                // The general branch links only to the top-level DefaultPage.htm.
                Query.Title = new AdvObjectPart("DefaultPage");
                Query.Action = new ActionResult("/DefaultPage.htm");
            }

            // Action
            AdvObjectItem DivActions = Page.Items.Add("Buttons", ComponentType.Buttons);
            // The action icons repeat the card menu of ListThemes, using LinkIcon elements instead
            // of menu icons.
            DivActions.Items = new AdvObjectItems();

            // Query - Edit
            AdvObjectItem SubItem = DivActions.Items.Add("Edit", SystemElementType.LinkIcon);
            // Edit's URL is built with User.GetUrl and wrapped in an ActionResult, while the other
            // actions use User.CreateUrl.
            SubItem.Action = new ActionResult(User.GetUrl(RunOption, UltraUrl.Combine(BaseUrl, "/edit/?Themes=[Themes]")));
            SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Edit.png"));
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            SubItem.SetAccess(User, RunOption, AccessRole.CanEdit);

            // Query - File
            SubItem = DivActions.Items.Add("File", SystemElementType.LinkIcon);
            SubItem.Action = User.CreateUrl(RunOption, "/admin/media/Themes/[Themes]/");
            SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/File.png"));
            SubItem.Title = new AdvObjectPart(User.Title(Titles.File));
            SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self);

            // Query - Schema
            SubItem = DivActions.Items.Add("Color", SystemElementType.LinkIcon);
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/schema/[Themes]/");
            SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Color.png"));
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Color));

            // Query - Preview
            SubItem = DivActions.Items.Add("preview", SystemElementType.LinkIcon);
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/preview/?Themes=[Themes]");
            SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/preview.png"));
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Preview));
            SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());

            // Query - Delete
            SubItem = DivActions.Items.Add("delete", SystemElementType.LinkIcon);
            SubItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Themes=[Themes]");
            SubItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/delete.png"));
            SubItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            SubItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            SubItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            SubItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Item1 = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Item1.Action = new ActionResult(BaseUrl);
                Item1.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item1.Image = new AdvObjectImage("Back.png");

                // Show Page
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/setting/"), User.Title(Titles.ManageThemes), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "ManageThemes", "", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Drops a theme's cached Default.htm. The cache key is the whole path in lower case; for
    /// example, theme "Blue" is looked up as DefaultThemesUrl + "Blue/Default.htm" lower-cased.
    /// Base themes are refused first with a warning notice.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Caption = BaseDetail["Themes"].ToString();

        // Check Base Themese
        if (Caption.ToLower() == "base" || Caption.ToLower() == "program" || Caption.ToLower() == "admin")
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), Application.Message(Messages.WarningBaseThemes));

        string ActualFile = Application.DefaultThemesUrl + Caption + "/Default.htm";
        if (Application.Cache.Contain(ActualFile.ToLower()))
        {
            Application.Cache.Remove(ActualFile.ToLower());
            // The plain-text answer tells whether an entry was removed; a theme that was never
            // cached gets "Not found Cache".
            return new ActionResult("Refresh Themes");
        }
        else { return new ActionResult("Not found Cache"); }
    }
    #endregion ActioniGUI

    #region PrivateMethods
    // Setting
    public static void InitialThemesSetting()
    {
        // Adds a Themes page to the application settings under the Control category and draws it
        // with SettingThemes.
        ProgramSettingPage Current = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Themes", "Themes", "Themes");
        Current.OnPage = SettingThemes;
    }

    // A theme name is a single folder name inside the themes folder
    private static bool IsThemesName(string Name)
    {
        // Example: "Blue" passes, while "", ".", "..", "a/b" and "a\b" fail, so the name cannot
        // climb up or reach into a subfolder.
        return !string.IsNullOrEmpty(Name) && Name != "." && Name != ".." && Name.IndexOfAny(new[] { '/', '\\' }) < 0;
    }
    #endregion PrivateMethods

    #region PrivateDatas
    /// <summary>
    /// Root path of the manage action and the prefix of every themes URL built in this class.
    /// </summary>
    private static string BaseUrl = "/admin/themes/";
    #endregion PrivateDatas
}
