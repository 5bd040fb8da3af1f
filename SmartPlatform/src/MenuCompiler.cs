/*
 * Builds, filters and renders the platform's navigation menus. DefaultMenus produces a fixed menu
 * for the profile and quick types. Parser turns a stored menu into a display menu: it drops items
 * whose visibility condition fails, resolves titles, icons and URLs, marks the item that matches
 * the current page, and attaches ultra action markup read from each item's option string. Compile
 * renders a menu through a theme template when one exists, with OnMenuDetail loading child rows
 * for detail sections, and otherwise through a generated side-menu element. The DrawOneLayer,
 * DrawTwoLayer and DrawMultiLayer helpers build editing pages over menu data, with edit, delete,
 * insert and, for trees, detail buttons.
 */
using System;
using System.Data;
using System.IO;

/// <summary>
/// Stateless static helpers; each public method receives the user, run options and BaseDetail and
/// passes them unchanged to the compilers and draw calls it uses.
/// </summary>
public static class MenuCompiler
{
    #region Menu

    /// <summary>
    /// Returns a UserMenu of hard-coded items. Profile gives three items: a user-name title, edit
    /// login and logout. Quick gives program and platform items when the user's ProgramId is 0, a
    /// dashboard item for any other id, and an application item in both cases. Any other menu type
    /// returns an empty menu rather than null.
    /// </summary>
    public static BaseMenu DefaultMenus(AdvUser User, RunOption RunOption, MenuType MenuType, JsonList BaseDetail)
    {
        UserMenu VMenu = new UserMenu();
        if (MenuType == MenuType.Profile)
        {
            // The AdvObjectItem is used only for its Id, which every HtmlTagImg in this block is
            // constructed with, so all the icons share one id.
            using (AdvObjectItem UltraHelp = new AdvObjectItem("Item" , ComponentType.Page))
            {
                UserMenuItem DefaultItem = new UserMenuItem();
                {
                    // The title stays as unresolved bracketed text; this method does no short-code
                    // compilation of titles or values.
                    DefaultItem.MenuTitle = "[User.FirstName] [User.LastName]";
                    DefaultItem.MenuValue = "/user/profile/";
                    // MenuImg holds the icon path, while MenuIcon below holds the fully drawn img
                    // tag HTML built from a separately set Source.
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/profile.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "profile";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/platform.png");
                        // Draw is given null as the data row, so the tag renders without row data;
                        // ToString captures the HTML before the using block disposes the tag.
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);

                    // A new UserMenuItem is assigned before the second entry is filled, so the
                    // item already added to VMenu is not overwritten.
                    DefaultItem = new UserMenuItem();
                    DefaultItem.MenuTitle = "[Language.EditLogin]";
                    DefaultItem.MenuValue = "/user/profile/";
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/dashboard.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "dashboard";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/dashboard.png");
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);
                }

                // The logout entry sits outside the inner brace block but still inside the using,
                // so its icon uses the same UltraHelp id.
                DefaultItem = new UserMenuItem();
                {
                    DefaultItem.MenuTitle = "[Language.Logout]";
                    DefaultItem.MenuValue = "/user/logout/";
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/logout.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "logout";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/logout.png");
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);
                }
            }
        }
        else if (MenuType == MenuType.Quick)
        {
            using (AdvObjectItem UltraHelp = new AdvObjectItem("Item" , ComponentType.Page))
            {
                // ProgramId 0 selects the program and platform entries; any other id gives the
                // single dashboard entry instead.
                if (User.Program(RunOption).ProgramId == 0)
                {
                    UserMenuItem DefaultItem = new UserMenuItem();
                    DefaultItem.MenuTitle = "[Language.SelectProgram]";
                    DefaultItem.MenuValue = "/user/program/";
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/program.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "program";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/program.png");
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);

                    DefaultItem = new UserMenuItem();
                    DefaultItem.MenuTitle = "[Language.Platform]";
                    DefaultItem.MenuValue = "/admin/platform/";
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/platform.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "platform";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/platform.png");
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);
                }
                else
                {
                    UserMenuItem DefaultItem = new UserMenuItem();
                    DefaultItem.MenuTitle = "[Language.Dashboard]";
                    DefaultItem.MenuValue = "/User/dashboard/";
                    DefaultItem.MenuImg = User.GetIcon(RunOption, "/images/white/dashboard.png");
                    using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                    {
                        VImg.Title = "dashboard";
                        VImg.Source = User.GetIcon(RunOption, "/images/white/dashboard.png");
                        DefaultItem.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                    }
                    VMenu.Add(DefaultItem);
                }
                UserMenuItem DefaultMenu = new UserMenuItem();
                DefaultMenu = new UserMenuItem();
                // The application entry is appended after either branch, so the quick menu always
                // ends with it.
                DefaultMenu.MenuTitle = "[Language.Application]";
                DefaultMenu.MenuValue = "/admin/application/";
                DefaultMenu.MenuImg = User.GetIcon(RunOption, "/images/white/application.png");
                using (HtmlTagImg VImg = new HtmlTagImg(UltraHelp.Id.ToString()))
                {
                    VImg.Title = "Application";
                    VImg.Source = User.GetIcon(RunOption, "/images/white/application.png");
                    DefaultMenu.MenuIcon = VImg.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail).ToString();
                }
                VMenu.Add(DefaultMenu);
            }
        }
        return VMenu;
    }

    /// <summary>
    /// Returns null when SelectMenu is null or empty; otherwise builds a new UserMenu from
    /// UserMenuItem objects constructed from each visible source item. Each kept item has its title
    /// resolved, its icon defaulted, its URL mapped and compiled, its MenuClass set for the active
    /// page, and MenuUltra filled from its MenuOption settings.
    /// </summary>
    public static BaseMenu Parser(AdvUser User, RunOption RunOption, BaseMenu SelectMenu, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (SelectMenu != null && SelectMenu.Count > 0)
        {
            // The current page path is computed and lowercased once, then compared against every
            // item's URL below.
            String VNowPath = RunOption.Page.Path(RunOption).ToLower();
            UserMenu VMenu = new UserMenu();
            foreach (BaseMenuItem Menu in SelectMenu)
            {
                Boolean VAccess = true;
                // A null or empty MenuVisible means the item is shown; otherwise the trimmed
                // condition is evaluated against DataRow by ConditionCompiler.
                if (String.IsNullOrEmpty(Menu.MenuVisible) == false)
                {
                    VAccess = ConditionCompiler.Parser(User, RunOption, Menu.MenuVisible.Trim(), DataRow, BaseDetail);
                }
                if (VAccess == true)
                {
                    // Add returns the stored item, and every later change in this loop is made to
                    // that returned item.
                    BaseMenuItem VMenuItem = VMenu.Add(new UserMenuItem(Menu));
                    if (VMenuItem.MenuTitle != null)
                    {
                        String VShortText = VMenuItem.MenuTitle;
                        // A title with both brackets is compiled as short codes against the item's
                        // own row (ToDataRow with 0), so codes can read its fields. Other titles
                        // recognised by Code.IsLanguageTitle are looked up directly in the user's
                        // language strings. Titles matching neither rule are kept as they are.
                        if (VShortText.Contains('[') == true && VShortText.Contains(']') == true)
                        {
                            VMenuItem.MenuTitle = ShortCodes.Compile(User, RunOption, VShortText, VMenuItem.ToDataRow(User, RunOption, 0), BaseDetail);
                        }
                        else if (Code.IsLanguageTitle(VShortText) == true)
                        {
                            VMenuItem.MenuTitle = User.Language.GetString(VShortText);
                        }
                    }

                    if (VMenuItem.MenuImg != null)
                    {
                        // DefaultIcon receives the title and action.png as a fallback; it is only
                        // called when MenuImg is non-null, so a null image stays null.
                        VMenuItem.MenuImg = Application.DefaultIcon(User, RunOption, VMenuItem.MenuImg, VMenuItem.MenuTitle, "/images/white/action.png");
                    }

                    // The URL is first mapped through GetUrl and then compiled only if
                    // CheckShortCode finds short codes; unlike the title, these codes get a null
                    // data row.
                    VMenuItem.MenuValue = User.GetUrl(RunOption, VMenuItem.MenuValue);
                    if (Code.CheckShortCode(VMenuItem.MenuValue) == true)
                    {
                        VMenuItem.MenuValue = ShortCodes.Compile(User, RunOption, VMenuItem.MenuValue, null, BaseDetail);
                    }
                    // An item is marked active when its URL occurs anywhere in the current path,
                    // ignoring case. For example, a path of "/user/profile/edit" and a value of
                    // "/user/profile/" give "sp-menu-active"; every other item gets an empty
                    // class.
                    if ((VMenuItem.MenuValue != null && VNowPath.Contains(VMenuItem.MenuValue, StringComparison.OrdinalIgnoreCase)) || VNowPath.Equals(VMenuItem.MenuValue, StringComparison.OrdinalIgnoreCase))
                    {
                        VMenuItem.MenuClass = "sp-menu-active";
                    }
                    else
                    {
                        VMenuItem.MenuClass = "";
                    }

                    // Defaults apply when MenuOption is null or lacks a key: Page type, empty
                    // target and parameter, and 0.7 for both width and height.
                    Ultra_Type UType = Ultra_Type.Page;
                    String UTarget = ""; ;
                    float UWidth = 0.7f; float UHeight = 0.7f;
                    String UParam = "";

                    if (VMenuItem.MenuOption != null)
                    {
                        // MenuOption holds semicolon-separated "key:=value" pairs. Keys are
                        // trimmed and lowercased, and values are trimmed. Parts without ":=" and
                        // unknown keys are ignored, and a repeated key overrides the earlier one.
                        // The split is made at the first ":=". Example: "ultra-type:=Dialog;
                        // ultra-width:=0.9" gives type Dialog, width 0.9 and height 0.7.
                        foreach(string VUltraValue in VMenuItem.MenuOption.Split(';'))
                        {
                            if(VUltraValue.Contains(":=")==true)
                            {
                                String VValue = VUltraValue.Substring(VUltraValue.IndexOf(":=") + 2).Trim();
                                switch (VUltraValue.Substring(0,VUltraValue.IndexOf(":=")).Trim().ToLower())
                                {
                                    case "ultra-type":
                                        // An unrecognised type name falls back to Ultra_Type.Page
                                        // through ToEnum's default argument.
                                        UType = Code.ToEnum<Ultra_Type>(VValue, Ultra_Type.Page);
                                        break;

                                    case "ultra-target":
                                        UTarget = VValue;
                                        break;

                                    case "ultra-width":
                                        // TryParse sets the out value to 0 on failure, so the 0.7
                                        // default has to be restored explicitly; parsing uses the
                                        // current culture's number format.
                                        if (float.TryParse(VValue, out UWidth) == false) UWidth = 0.7f;
                                        break;

                                    case "ultra-height":
                                        if (float.TryParse(VValue, out UHeight) == false) UHeight = 0.7f;
                                        break;

                                    case "ultra-param":
                                        UParam = VValue;
                                        break;
                                }
                            }
                        }
                    }

                    // Ultra markup is built only for a non-empty URL. Action is set before Create
                    // so the markup targets the resolved URL, and the caller's DataRow is passed
                    // in rather than the item's row.
                    if (String.IsNullOrEmpty(VMenuItem.MenuValue) == false)
                    {
                        using (HtmlUltra UltraHelp = new HtmlUltra(Ultra_Model.Ultra, UType, UTarget, UParam, UWidth, UHeight))
                        {
                            UltraHelp.Action = VMenuItem.MenuValue;
                            VMenuItem.MenuUltra = UltraHelp.Create(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail);
                        }
                    }
                    else
                    {
                        VMenuItem.MenuUltra = String.Empty; 
                    }
                }
            }
            return VMenu;
        }
        return null;
    }

    /// <summary>
    /// Returns DataNotFound when Menu is null. Otherwise the menu type picks a template name, and
    /// any type not listed, Quick included, uses MenuQuick.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, BaseMenu Menu, MenuType MenuType, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Menu != null)
        {
            string VFileName;
            switch (MenuType)
            {
                case MenuType.Main:
                    VFileName = "MenuMain";
                    break;
                case MenuType.Profile:
                    VFileName = "MenuProfile";
                    break;
                case MenuType.Application:
                    VFileName = "MenuApplication";
                    break;
                default:
                    VFileName = "MenuQuick";
                    break;
            }

            // This DataNotFound value is replaced in the template branch and is not returned by
            // either branch.
            ActionResult VResult = new ActionResult(ResultType.DataNotFound);

            // The template path is the user's theme folder plus "Pages/", the name and ".htm"; for
            // example, MenuType.Profile looks for Themes + "Pages/MenuProfile.htm". The file is
            // opened with full memory caching and its text feeds an Ultra.
            if (Application.Files.Exists(User, RunOption, User.Themes(RunOption) + "Pages/" + VFileName + ".htm") == true)
            {
                ActionMessage VMsg;
                using (VResult = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption) + "Pages/" + VFileName + ".htm", ActionCache.Full_Memory, out VMsg))
                using (Ultra UltraHelp = new Ultra(VResult.ToString(), null, 1, 1, 0, 0))
                {
                    // OnDetail must be set before Compile so that detail sections in the template
                    // are filled by OnMenuDetail.
                    UltraHelp.OnDetail = OnMenuDetail;

                    using (AdvData VData = Menu.ToData(User, RunOption))
                    {
                        // Returning inside the using blocks disposes VData, the Ultra and the file
                        // result after Compile has produced its result.
                        return UltraHelp.Compile(User, RunOption, VData, DataRow, BaseDetail);
                    }
                }
            }
            else
            {
                // With no template, a generated side menu is compiled instead. Its data comes from
                // the menu, and one Label child is bound to the [MenuAction] and [MenuTitle]
                // placeholders.
                using (AdvObjectItem Item = new AdvObjectItem("Menu" , ComponentType.Menu))
                {
                    Item.AddAttribute(ItemAttribute.Type, HtmlMenuType.SideMenu.ToString());
                    Item.Data = Menu.ToData(User, RunOption);

                    Item.Items = new AdvObjectItems();
                    AdvObjectItem MenuItem = Item.Items.Add("MenuItem" , ComponentType.Label);
                    MenuItem.Ultra = new HtmlUltra("[MenuAction]");
                    MenuItem.Value = new ActionResult("[MenuTitle]");

                    return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, DataRow, BaseDetail);
                }
            }
        }
        return new ActionResult(ResultType.DataNotFound);
    }

    /// <summary>
    /// Detail callback for template menus. It reads UserMenuId from the current row and loads that
    /// entry's non-deleted children from UserMenus in the platform source, ordered by MenuOrder. It
    /// returns null when the id is missing or not an Int64. Each child row gets its title resolved,
    /// a MenuClass added and its URL mapped through GetUrl.
    /// </summary>
    private static AdvData OnMenuDetail(AdvUser User, RunOption RunOption, Ultra SectionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DataRow["UserMenuId"] != null && Int64.TryParse(DataRow["UserMenuId"].ToString(), out Int64 VUserMenuId))
        {
            using (SqlOption VSql = new SqlOption(SqlSource.Platform))
            {
                AdvData VData = User.Business(RunOption).Query().ExecSQL(User, RunOption, VSql, "Select * From UserMenus where (ParentId=" + VUserMenuId.ToString() + ")and(Deleted=0) Order by MenuOrder");

                String VNowPath = RunOption.Page.Path(RunOption).ToLower();

                foreach (AdvDataRow VRow in VData)
                {
                    if (VRow["MenuTitle"] != null && VRow["MenuTitle"].ToString() != null)
                    {
                        String VShortText = VRow["MenuTitle"].ToString();
                        // The same title rules as Parser, except short codes compile against the
                        // child row itself.
                        if (VShortText.Contains('[') == true && VShortText.Contains(']') == true)
                        {
                            VRow["MenuTitle"] = ShortCodes.Compile(User, RunOption, VShortText, VRow, BaseDetail);
                        }
                        else if (Code.IsLanguageTitle(VShortText) == true)
                        {
                            VRow["MenuTitle"] = User.Language.GetString(VShortText);
                        }
                    }

                    // The active check compares the stored MenuValue, before GetUrl maps it
                    // further down, with both sides lowercased. Each row gains a MenuClass column
                    // through Add.
                    if (VRow["MenuValue"] != null && VNowPath.Contains(VRow["MenuValue"].ToString().ToLower()) == true)
                    {
                        VRow.Add("MenuClass", "sp-menu-active");
                    }
                    else
                    {
                        VRow.Add("MenuClass", "");
                    }

                    if (VRow["MenuValue"] != null && VRow["MenuValue"].ToString() != null)
                    {
                        VRow["MenuValue"] = User.GetUrl(RunOption, VRow["MenuValue"].ToString());
                    }
                }
                return VData;
            }
        }
        return null;
    }

    #endregion

    #region DrawTools

    /// <summary>
    /// Builds a page division that has a NoTag section bound to Data, holding a quick-view link
    /// icon and a delete icon, with an insert link outside the section, and compiles it without a
    /// data row. Edit and delete actions combine Url with the verb, Query and SelectQuery; insert
    /// uses only Query. Edit and insert open 0.8 dialogs and delete opens a 0.6 dialog.
    /// </summary>
    public static ActionResult DrawOneLayer(AdvUser User, RunOption RunOption, String Url, String Query, String SelectQuery, AdvData Data, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page" , ComponentType.Division))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem SectionQuickView = Item.Items.Add("Section" , ComponentType.Section, HtmlSectionType.NoTag);
            {
                SectionQuickView.Items = new AdvObjectItems();
                SectionQuickView.Data = Data;

                AdvObjectItem Buttons = SectionQuickView.Items.Add("Buttons" , ComponentType.Buttons);

                Buttons.Items = new AdvObjectItems();
                AdvObjectItem LinkIcon = Buttons.Items.Add("QuickView" , SystemElementType.LinkIcon);

                // The [MenuImg] and [MenuTitle] placeholders are resolved from the rows of the
                // section's Data.
                LinkIcon.Image = new AdvObjectImage("[MenuImg]");
                LinkIcon.Action = new ActionResult(UltraUrl.Combine(Url, "/edit/" + Query + SelectQuery));
                LinkIcon.Title = new AdvObjectPart("[MenuTitle]");
                LinkIcon.Items = new AdvObjectItems();
                LinkIcon.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);

                AdvObjectItem LinkIconDelete = Buttons.Items.Add("Delete" , ComponentType.Icon);

                LinkIconDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                LinkIconDelete.Action = new ActionResult(UltraUrl.Combine(Url, "/delete/" + Query + SelectQuery));
                LinkIconDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Width, 0.6d);
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Height, 0.6d);
            }

            AdvObjectItem LinkIconInsert = Item.Items.Add("Insert" , SystemElementType.LinkIcon);
            {
                LinkIconInsert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                // The insert action leaves out SelectQuery, unlike the edit and delete actions
                // above.
                LinkIconInsert.Action = new ActionResult(UltraUrl.Combine(Url, "/Insert/" + Query));
                LinkIconInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
            }
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }
    }
    
    /// <summary>
    /// Builds the same structure as DrawOneLayer with these differences: the edit path is "/Edit/",
    /// the delete dialog uses 0.8 sizes, and the insert URL is plain string concatenation rather
    /// than UltraUrl.Combine.
    /// </summary>
    public static ActionResult DrawTwoLayer(AdvUser User, RunOption RunOption, String Url, String Query,String SelectQuery, AdvData Data, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page" , ComponentType.Division))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem SectionQuickView = Item.Items.Add("Section" , ComponentType.Section, HtmlSectionType.NoTag);
            {
                SectionQuickView.Items = new AdvObjectItems();
                SectionQuickView.Data = Data;

                AdvObjectItem Buttons = SectionQuickView.Items.Add("Buttons" , ComponentType.Buttons);

                Buttons.Items = new AdvObjectItems();
                AdvObjectItem LinkIcon = Buttons.Items.Add("QuickView" , SystemElementType.LinkIcon);

                LinkIcon.Image = new AdvObjectImage("[MenuImg]");
                LinkIcon.Action = new ActionResult(UltraUrl.Combine(Url , "/Edit/" + Query + SelectQuery));
                LinkIcon.Title = new AdvObjectPart("[MenuTitle]");
                LinkIcon.Items = new AdvObjectItems();
                LinkIcon.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIcon.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);

                AdvObjectItem LinkIconDelete = Buttons.Items.Add("Delete" , ComponentType.Icon);

                LinkIconDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                LinkIconDelete.Action = new ActionResult(UltraUrl.Combine(Url , "/delete/" + Query + SelectQuery));
                LinkIconDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIconDelete.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
            }

            AdvObjectItem LinkIconInsert = Item.Items.Add("Insert" , SystemElementType.LinkIcon);
            {
                LinkIconInsert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                // Url, "/insert/" and Query are joined as they are, with no separator handling.
                LinkIconInsert.Action = new ActionResult(Url + "/insert/" + Query);
                LinkIconInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIconInsert.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
            }
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Builds a tree over Data that links rows through the ParentId column, titles them with
    /// MenuTitle and takes values from the FieldId column. Each node carries a card with a
    /// quick-view label and delete and detail icons, and the tree also holds a division named
    /// "DivMenu[ProgramMenuId]". A page-level insert link follows the tree, and the whole page is
    /// compiled without a data row.
    /// </summary>
    public static ActionResult DrawMultiLayer(AdvUser User, RunOption RunOption, String Url, String Query, String SelectQuery, AdvData Data, String FieldId, JsonList BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page" , ComponentType.Division))
        {
            Item.Items = new AdvObjectItems();

            AdvObjectItem MenuTree = Item.Items.Add("MenuTree" , ComponentType.Tree, HtmlTreeType.Tree);
            {
                MenuTree.Items = new AdvObjectItems();
                MenuTree.Data = Data;
                MenuTree.AddAttribute(ItemAttribute.ParentId, "ParentId");
                MenuTree.AddAttribute(ItemAttribute.Title, "MenuTitle");
                MenuTree.AddAttribute(ItemAttribute.Value, FieldId);

                AdvObjectItem Buttons = MenuTree.Items.Add("Buttons" , ComponentType.Card);
                {
                    Buttons.Items = new AdvObjectItems();

                    // The quick-view entry is a label whose text is the row's [MenuTitle], opening
                    // the edit action in a 0.8 dialog.
                    AdvObjectItem QuickView = Buttons.Items.Add("QuickView" , ComponentType.Label);
                    {
                        QuickView.Action = new ActionResult(UltraUrl.Combine(Url, "/Edit/" + Query + SelectQuery));

                        QuickView.Value = new ActionResult("[MenuTitle]");
                        QuickView.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                        QuickView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                        QuickView.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                        QuickView.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
                    }


                    AdvObjectItem ButtonDelete = Buttons.Items.Add("Delete" , ComponentType.Icon);
                    {
                        ButtonDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                        ButtonDelete.Action = new ActionResult(UltraUrl.Combine(Url, "/Delete/" + Query + SelectQuery));
                        ButtonDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        ButtonDelete.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                        ButtonDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                        ButtonDelete.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                        ButtonDelete.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
                    }

                    AdvObjectItem ButtonDetail = Buttons.Items.Add("Detail" , ComponentType.Icon);
                    {
                        ButtonDetail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
                        ButtonDetail.Action = new ActionResult(UltraUrl.Combine(Url, "/Detail/" + Query + SelectQuery));
                        ButtonDetail.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        ButtonDetail.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                        // Detail uses Ultra_Type.Run with a target instead of a dialog; the target
                        // name is the same string as the division added below, so both resolve to
                        // the same name for a given row.
                        ButtonDetail.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        ButtonDetail.AddAttribute(ItemAttribute.Ultra_Target, "DivMenu[ProgramMenuId]");
                        ButtonDetail.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                        ButtonDetail.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
                    }

                    // Although it sits in the card's brace block, this division is added to the
                    // tree's items, not to the card.
                    AdvObjectItem MenuDetail = MenuTree.Items.Add("DivMenu[ProgramMenuId]" , ComponentType.Division);
                }
            }
            AdvObjectItem LinkIconAdd = Item.Items.Add("Insert" , SystemElementType.LinkIcon);
            {
                LinkIconAdd.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                // Like DrawTwoLayer, the insert URL is plain concatenation and does not include
                // SelectQuery.
                LinkIconAdd.Action = new ActionResult(Url + "/Insert/" + Query);
                LinkIconAdd.Title = new AdvObjectPart(User.Title(Titles.Insert));
                LinkIconAdd.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                LinkIconAdd.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                LinkIconAdd.AddAttribute(ItemAttribute.Ultra_Width, 0.8d);
                LinkIconAdd.AddAttribute(ItemAttribute.Ultra_Height, 0.8d);
            }
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail); 
        }
    }

    #endregion
}
