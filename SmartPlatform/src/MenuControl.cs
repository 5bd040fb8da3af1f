/*
 * Builds the screens for user menus and reads and writes their rows in the UserMenus table. The
 * MenuControl drawing methods build a tree of AdvObjectItem nodes (a page, a section or menu,
 * per-row buttons and an insert link). Each method passes that tree to ElementCompiler.Compile
 * along with the caller's data and BaseDetail. EnterMenu builds the edit form whose fields mirror
 * the UserMenus columns. LoadMenu and Load read rows, AdvMenuItem turns one row's DetailList into
 * typed fields, and SaveMenu and DeleteMenu write back, with deletion done by setting Deleted=1,
 * which every read here filters out. AdvMenus and AdvMenuPlatforms group AdvMenu objects by a
 * numeric key and by platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static helpers with no fields. Each method builds its own objects from its arguments, so the
/// methods can be called in any order.
/// </summary>
internal static class MenuControl
{
    /// <summary>
    /// Draws a flat menu. The Section is bound to Data and holds a Buttons group with an edit link
    /// and a delete icon. The Insert link is added to the page beside the Section, not inside it,
    /// so its URL carries no UserMenuId. The node tree is disposed by the using block after Compile
    /// has produced the ActionResult that is returned.
    /// </summary>
    public static ActionResult DrawOneLayer(AdvUser User, RunOption RunOption, string Url, UserMenuType MenuType, int ProgramId, ObjectPlatform PlatformId, int GroupId, AdvData Data, DetailList BaseDetail)
    {
        // Query string shared by every action URL in this method, with the enums written as their
        // integer values. Example: ProgramId 5, a platform that casts to 1, GroupId 7 and a menu
        // type that casts to 2 give "?ProgramId=5&Platform=1&GroupId=7&MenuType=2". The row
        // buttons then append "&UserMenuId=[UserMenuId]".
        var mymenu = "?ProgramId=" + ProgramId + "&Platform=" + ((int)PlatformId) + "&GroupId=" + GroupId + "&MenuType=" + ((int)MenuType);
        using (var Control = new AdvObjectItem("Page", ComponentType.Page))
        {
            Control.Items = new AdvObjectItems();

            var Section = Control.Items.Add("Section", ComponentType.Section);
            Section.Items = new AdvObjectItems();
            Section.Data = Data;
            // The section type is stored as the enum member's name through ToString, not as its
            // number.
            Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());

            var Buttons=Section.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            var QuickView = Buttons.Items.Add("QuickView", SystemElementType.LinkIcon);
            // The image and title are the literal tokens [MenuImg] and [MenuTitle], not values
            // known to this method. They match the column names that EnterMenu's form edits.
            QuickView.Image = new AdvObjectImage("[MenuImg]");
            // The path segment here is lowercase "/edit/", and [UserMenuId] stays in the URL as a
            // literal token.
            QuickView.Action = new ActionResult(Url + "/edit/"+ mymenu+ "&UserMenuId=[UserMenuId]");
            QuickView.Title = new AdvObjectPart("[MenuTitle]");
            QuickView.Items = new AdvObjectItems();
            QuickView.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            // The edit link opens as Ultra_Type.Dialog, while the Delete icon below uses
            // Ultra_Type.Run.
            QuickView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

            var Delete = Buttons.Items.Add("Delete", ComponentType.Icon);
            Delete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            Delete.Action = new ActionResult(Url + "/delete/" + mymenu + "&UserMenuId=[UserMenuId]");
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // Added to Control.Items rather than Section.Items, so Insert is drawn once for the
            // page and sets no Ultra attributes.
            var Insert = Control.Items.Add("Insert", SystemElementType.LinkIcon);
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Insert.Action = new ActionResult(Url + "/Enter/" + mymenu);
            Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));

            return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the same tree as DrawOneLayer. In the shown code the only difference is the
    /// capitalised "/Edit/" segment in the QuickView URL. A change to the buttons of one layout
    /// must be repeated in the other for the two to stay alike.
    /// </summary>
    public static ActionResult DrawTwoLayer(AdvUser User, RunOption RunOption, string Url, UserMenuType MenuType, int ProgramId, ObjectPlatform PlatformId, int GroupId, AdvData Data, DetailList BaseDetail)
    {
        var mymenu = "?ProgramId=" + ProgramId + "&Platform=" + ((int)PlatformId) + "&GroupId=" + GroupId + "&MenuType=" + ((int)MenuType);
        using (var Control = new AdvObjectItem("Page", ComponentType.Page))
        {
            Control.Items = new AdvObjectItems();

            var Section = Control.Items.Add("Section", ComponentType.Section);
            Section.Items = new AdvObjectItems();
            Section.Data = Data;
            Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());

            var Buttons = Section.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            var QuickView = Buttons.Items.Add("QuickView", SystemElementType.LinkIcon);
            QuickView.Image = new AdvObjectImage("[MenuImg]");
            QuickView.Action = new ActionResult(Url + "/Edit/" + mymenu + "&UserMenuId=[UserMenuId]");
            QuickView.Title = new AdvObjectPart("[MenuTitle]");
            QuickView.Items = new AdvObjectItems();
            QuickView.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            QuickView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

            var Delete = Buttons.Items.Add("Delete", ComponentType.Icon);
            Delete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            Delete.Action = new ActionResult(Url + "/delete/" + mymenu + "&UserMenuId=[UserMenuId]");
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            var Insert = Control.Items.Add("Insert", SystemElementType.LinkIcon);
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Insert.Action = new ActionResult(Url + "/Enter/" + mymenu);
            Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));

            return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Draws a hierarchical menu. The root is a Division holding a Menu component bound to Data.
    /// Every row gets edit, delete and detail controls plus an empty division named after the row,
    /// which the detail icon targets. Unlike the flat layouts, Insert here opens as a dialog, and
    /// Delete also uses Dialog instead of Run.
    /// </summary>
    public static ActionResult DrawMultiLayer(AdvUser User, RunOption RunOption, string Url, UserMenuType MenuType, int ProgramId, ObjectPlatform PlatformId, int GroupId, AdvData Data, DetailList BaseDetail)
    {
        var mymenu = "?ProgramId=" + ProgramId + "&Platform=" + ((int)PlatformId) + "&GroupId=" + GroupId + "&MenuType=" + ((int)MenuType);
        using (var Control = new AdvObjectItem("Page", ComponentType.Division))
        {
            Control.Items = new AdvObjectItems();

            var Menu = Control.Items.Add("Menu", ComponentType.Menu);
            Menu.Items = new AdvObjectItems();
            Menu.Data = Data;

            // These attribute values are column names, not data: ParentId links a row to its
            // parent, MenuTitle is the caption and UserMenuId is the item value. Renaming any of
            // those UserMenus columns requires changing these strings as well.
            Menu.AddAttribute(ItemAttribute.ParentId, "ParentId");
            Menu.AddAttribute(ItemAttribute.Title, "MenuTitle");
            Menu.AddAttribute(ItemAttribute.Value, "UserMenuId");
            Menu.AddAttribute(ItemAttribute.Type, HtmlMenuType.MainMenu.ToString());
            // The Detail event query selects the children of a row that are not deleted, ordered
            // by MenuOrder, which is the same filter and order that the private Load uses. The
            // [check(UserMenuId,int)] token is left in the SQL text exactly as written.
            Menu.AddEvent("Detail", "Select * From UserMenus where(ParentId=[check(UserMenuId,int)])and(Deleted=0) Order by MenuOrder");

            var Buttons = Menu.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            // Here QuickView is a Label whose value is the [MenuTitle] token, instead of the image
            // link used by the flat layouts.
            var QuickView = Buttons.Items.Add("QuickView", ComponentType.Label);
            QuickView.Action = new ActionResult(Url + "/Edit/" + mymenu + "&UserMenuId=[UserMenuId]");
            QuickView.Value = new ActionResult("[MenuTitle]");

            QuickView.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            QuickView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

            var Delete = Buttons.Items.Add("Delete", ComponentType.Icon);
            Delete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            // The segment is capitalised as "/Delete/" here, while the flat layouts use
            // "/delete/".
            Delete.Action = new ActionResult(Url + "/Delete/" + mymenu + "&UserMenuId=[UserMenuId]");
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

            var Detail = Buttons.Items.Add("Detail", ComponentType.Icon);
            Detail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
            Detail.Action = new ActionResult(Url + "/Detail/" + mymenu + "&UserMenuId=[UserMenuId]");
            Detail.Title = new AdvObjectPart(User.Title(Titles.Detail));
            Detail.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            Detail.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // The target string "DivMenu[UserMenuId]" is character for character the name given to
            // the Division added two lines below. The two strings have to be changed together.
            Detail.AddAttribute(ItemAttribute.Ultra_Target, "DivMenu[UserMenuId]");

            // An empty Division is added for each menu row after its Buttons. It exists only as
            // the named target of the Detail icon.
            var DivMenu = Menu.Items.Add("DivMenu[UserMenuId]", ComponentType.Division);

            var Insert = Control.Items.Add("Insert", SystemElementType.LinkIcon);
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Insert.Action = new ActionResult(Url + "/Enter/" + mymenu);
            Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Insert.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
            Insert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

            return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the insert/edit form, which posts to Url. When BaseDetail holds a value, that value
    /// prefills the field. When it does not, GroupId, ProgramId, Platform, MenuPlatform and
    /// MenuType fall back to the parameters. UserMenuId, ParentId and the visible fields have no
    /// fallback and are left without a value.
    /// </summary>
    public static ActionResult EnterMenu(AdvUser User, RunOption RunOption, string Url,
        ObjectPlatform Platform, UserMenuType MenuType, int ProgramId, int GroupId, DetailList BaseDetail)
    {
        using (var Control = new AdvObjectItem("Form", ComponentType.Form))
        {
            Control.Items = new AdvObjectItems();

            Control.Action = new ActionResult(Url);

            var UserMenuId = Control.Items.Add("UserMenuId", ComponentType.Hidden);
            // The UserMenuId hidden field gets no value at all when BaseDetail has no UserMenuId
            // entry.
            if (BaseDetail["UserMenuId"] != null)
            {
                UserMenuId.Value = new ActionResult(BaseDetail["UserMenuId"].ToString());
            }

            var pGroupId = Control.Items.Add("GroupId", ComponentType.Hidden);
            // GroupId and ProgramId use IsNullOrEmpty, so an entry that exists but is empty also
            // falls back to the parameter. Platform, MenuPlatform and MenuType below test only for
            // null. Example: a GroupId entry of "" yields the GroupId argument.
            if (BaseDetail.IsNullOrEmpty("GroupId") == false)
            {
                pGroupId.Value = new ActionResult(BaseDetail["GroupId"].ToString());
            }
            else
            {
                pGroupId.Value = new ActionResult(GroupId.ToString());
            }

            var pProgramId = Control.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail.IsNullOrEmpty("ProgramId") == false)
            {
                pProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }
            else
            {
                pProgramId.Value = new ActionResult(ProgramId.ToString());
            }

            var iPlatform = Control.Items.Add("Platform", ComponentType.Hidden);
            if (BaseDetail["Platform"] != null)
            {
                iPlatform.Value = new ActionResult(BaseDetail["Platform"].ToString());
            }
            else
            {
                // Platform and MenuPlatform both fall back to the same Platform argument, cast to
                // its integer value.
                iPlatform.Value = new ActionResult(((int)Platform).ToString());
            }

            var ParentId = Control.Items.Add("ParentId", ComponentType.Hidden);
            if (BaseDetail["ParentId"] != null)
            {
                ParentId.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            }

            var iMenuPlatform = Control.Items.Add("MenuPlatform", ComponentType.Hidden);
            if (BaseDetail["MenuPlatform"] != null)
            {
                iMenuPlatform.Value = new ActionResult(BaseDetail["MenuPlatform"].ToString());
            }
            else
            {
                iMenuPlatform.Value = new ActionResult(((int)Platform).ToString());
            }

            var iMenuType = Control.Items.Add("MenuType", ComponentType.Hidden);
            if (BaseDetail["MenuType"] != null)
            {
                iMenuType.Value = new ActionResult(BaseDetail["MenuType"].ToString());
            }
            else
            {
                iMenuType.Value = new ActionResult(((int)MenuType).ToString());
            }

            // Each visible field takes its label from User.Title with a Titles member and is
            // prefilled only when BaseDetail has the key.
            var MenuTitle = Control.Items.Add("MenuTitle", ComponentType.TextBox);
            MenuTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["MenuTitle"] != null)
            {
                MenuTitle.Value = new ActionResult(BaseDetail["MenuTitle"].ToString());
            }

            var MenuValue = Control.Items.Add("MenuValue", ComponentType.TextArea);
            MenuValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["MenuValue"] != null)
            {
                MenuValue.Value = new ActionResult(BaseDetail["MenuValue"].ToString());
            }
            MenuValue.Class.Append("sp-html");
            // ItemIsCompiled is set to false on MenuValue, MenuImg, MenuIcon, MenuOption and
            // MenuVisible. MenuTitle and MenuOrder keep the default.
            MenuValue.ItemIsCompiled = false;

            var MenuOrder = Control.Items.Add("MenuOrder", ComponentType.TextBox);
            MenuOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["MenuOrder"] != null)
            {
                MenuOrder.Value = new ActionResult(BaseDetail["MenuOrder"].ToString());
            }

            var MenuImg = Control.Items.Add("MenuImg", ComponentType.Image);
            MenuImg.Title = new AdvObjectPart(User.Title(Titles.Image));
            if (BaseDetail["MenuImg"] != null)
            {
                MenuImg.Value = new ActionResult(BaseDetail["MenuImg"].ToString());
            }
            // The attribute value is "True", because bool.ToString capitalises it.
            MenuImg.AddAttribute(ItemAttribute._SelectThemes, true.ToString());
            MenuImg.ItemIsCompiled = false;

            var MenuIcon = Control.Items.Add("MenuIcon", ComponentType.TextArea);
            MenuIcon.Title = new AdvObjectPart(User.Title(Titles.Icon));
            if (BaseDetail["MenuIcon"] != null)
            {
                MenuIcon.Value = new ActionResult(BaseDetail["MenuIcon"].ToString());
            }
            MenuIcon.Class.Append("sp-html");
            MenuIcon.ItemIsCompiled = false;

            var MenuOption = Control.Items.Add("MenuOption", ComponentType.TextArea);
            MenuOption.Title = new AdvObjectPart(User.Title(Titles.Option));
            if (BaseDetail["MenuOption"] != null)
            {
                MenuOption.Value = new ActionResult(BaseDetail["MenuOption"].ToString());
            }
            MenuOption.Class.Append("sp-html");
            MenuOption.ItemIsCompiled = false;
            // The note under MenuOption is a set of clickable labels. Each label runs a set(...)
            // script that puts an option token into the MenuOption field. ClassNote adds sp-ltr to
            // the note.
            MenuOption.Note = new AdvObjectPart();
            MenuOption.Note.Items = new AdvObjectItems();
            MenuOption.AddAttribute(ItemAttribute.ClassNote, "sp-ltr");
            var Page = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            Page.Value = new ActionResult("Page");
            // All seven labels share the item name "Label" and differ only in their displayed
            // value and script. Example: clicking "Page" runs
            // set('MenuOption','[ultra-type:=page]').
            Page.AddAttribute(ItemAttribute.Ultra, "click(set('MenuOption','[ultra-type:=page]'));");
            Page.AddAttribute(ItemAttribute.ColCount, 3);
            var Run = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            Run.Value = new ActionResult("Run");
            Run.AddAttribute(ItemAttribute.Ultra, "click(set('MenuOption','[ultra-type:=run]'));");
            Run.AddAttribute(ItemAttribute.ColCount, 3);
            var UltraBlank = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            UltraBlank.Value = new ActionResult("_Blank");
            UltraBlank.AddAttribute(ItemAttribute.Ultra, "click(set('MenuOption','[ultra-type:=_Blank]'));");
            UltraBlank.AddAttribute(ItemAttribute.ColCount, 3);
            var UltraSelf = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            UltraSelf.Value = new ActionResult("_self");
            UltraSelf.AddAttribute(ItemAttribute.Ultra, "click(set('MenuOption','[ultra-type:=_self]'));");
            UltraSelf.AddAttribute(ItemAttribute.ColCount, 3);
            var Dialog = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            Dialog.Value = new ActionResult("dialog");
            // Dialog, Width and Height assign their script through the Ultra property with an
            // HtmlUltra. The four labels above use the Ultra attribute instead. Width writes 0.7
            // and Height writes 0.6 as literal values.
            Dialog.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-type:=dialog]'));");
            Dialog.AddAttribute(ItemAttribute.ColCount, 3);
            var UltraWidth = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            UltraWidth.Value = new ActionResult("Width");
            UltraWidth.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-width:=0.7]'));");
            UltraWidth.AddAttribute(ItemAttribute.ColCount, 3);
            var UltraHeight = MenuOption.Note.Items.Add("Label", ComponentType.Label);
            UltraHeight.Value = new ActionResult("Height");
            UltraHeight.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-height:=0.6]'));");
            UltraHeight.AddAttribute(ItemAttribute.ColCount, 3);

            var MenuVisible = Control.Items.Add("MenuVisible", ComponentType.TextArea);
            MenuVisible.Title = new AdvObjectPart(User.Title(Titles.Visible));
            if (BaseDetail["MenuVisible"] != null)
            {
                MenuVisible.Value = new ActionResult(BaseDetail["MenuVisible"].ToString());
            }
            MenuVisible.Class.Append("sp-html");
            MenuVisible.ItemIsCompiled = false;

            // Save is a form button that runs "/Save/" with Ultra_Type.Run. It targets
            // divMenuMessage, which is the name of the Division added right after it.
            var Save = Control.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Save.Action = new ActionResult("/Save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Save.AddAttribute(ItemAttribute.Ultra_Target, "divMenuMessage");

            var Message = Control.Items.Add("divMenuMessage", ComponentType.Division);

            // Adds MenuPlatform entries to the caller's BaseDetail just before compiling, so this
            // call changes the caller's list. The added value is the Platform entry's text when
            // one exists, otherwise "1". The hidden MenuPlatform field already has its value, so
            // these entries reach the page only through the BaseDetail passed to Compile.
            BaseDetail.Add("MenuPlatform", "1");
            if (BaseDetail["Platform"] != null)
            {
                BaseDetail.Add("MenuPlatform", BaseDetail["Platform"].ToString());
            }
            else
            {
                BaseDetail.Add("MenuPlatform", "1");
            }

            return ElementCompiler.Compile(User, RunOption, Control, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Reads the non-deleted child rows of one parent, ordered by MenuOrder. ParentId is parsed as
    /// a long, and TryParse leaves 0 when the text is null or not a number. Example: "42" gives
    /// where(ParentId=42), and "x1" gives where(ParentId=0).
    /// </summary>
    static AdvData Load(AdvUser User, RunOption RunOption, string ParentId)
    {
        long iParentId;
        long.TryParse(ParentId, out iParentId);
        using (var SqlOption = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From UserMenus where(ParentId=" + iParentId.ToString() + ")and(Deleted=0) Order by MenuOrder");
        }
    }
    /// <summary>
    /// Returns null rather than an empty AdvMenu when no row comes back, so callers must test for
    /// null. GroupId is passed in LoadMenu's ParentId position and UserId in its UserId position.
    /// The items are built before Data is disposed at the end of the using block.
    /// </summary>
    public static AdvMenu Load(AdvUser User, RunOption RunOption, int ProgramId, long UserId, long GroupId,
       ObjectPlatform MenuPlatform, UserMenuType MenuType)
    {
        using (var Data = LoadMenu(User, RunOption, ProgramId, GroupId, UserId, MenuPlatform, MenuType))
        {
            if (!Data.Empty())
            {
                var item = new AdvMenu();
                foreach (var row in Data)
                {
                    // Each row goes through AdvMenuItem(DetailList). That constructor reads only
                    // the keys it names and never sets Items, so child rows attached by LoadMenu
                    // do not become AdvMenuItem children here.
                    item.Add(new AdvMenuItem(new DetailList(row.ToDetailList())));
                }
                return item;
            }
            else return null;
        }
    }
    /// <summary>
    /// Returns a new empty AdvData when Business returns null. Otherwise it calls the stored
    /// procedure SpSelectUserMenu with five integer parameters. The returned Data is not disposed
    /// here, so the caller owns it; Load, for example, wraps it in a using block.
    /// </summary>
    public static AdvData LoadMenu(AdvUser User, RunOption RunOption, int ProgramId, long ParentId, long UserId,
       ObjectPlatform MenuPlatform, UserMenuType MenuType)
    {
        if (User.Business(RunOption) != null)
        {
            using (var Detail = new DetailList())
            {
                Detail.Add("UserId", UserId.ToString(), FieldType.Integer);
                Detail.Add("ParentId", ParentId.ToString(), FieldType.Integer);
                Detail.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
                Detail.Add("MenuPlatform", ((int)MenuPlatform).ToString(), FieldType.Integer);
                Detail.Add("MenuType", ((int)MenuType).ToString(), FieldType.Integer);
                using (var SqlOption = new SqlOption())
                {
                    var Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectUserMenu", Detail);
                    foreach (var dr in Data)
                    {
                        // Only Main and Application menus get their child rows, while Quick and
                        // Profile rows are returned as the procedure gave them. Only one level is
                        // attached, because Load does not fetch children of the children.
                        if (MenuType == UserMenuType.Main || MenuType == UserMenuType.Application)
                        {
                            // The row's UserMenuId goes through Load's parsing, so a non-numeric
                            // value makes the query use ParentId=0.
                            var MenuList = Load(User, RunOption, dr["UserMenuId"].ToString());
                            if (MenuList != null)
                            {
                                // The children's table is stored as the row's Detail only when
                                // Load returned data.
                                dr.Detail = MenuList.Table;
                            }
                        }
                    }
                    return Data;
                }
            }
        }
        else return new AdvData();
    }

    /// <summary>
    /// Maps an AdvMenuItem to typed parameters and writes its UserMenus row, keyed by UserMenuId.
    /// The UserId parameter receives MenuItem.GroupId. Deleted is always sent as false, so an
    /// update also marks the row as not deleted. MenuIcon is sent as its ToString text.
    /// </summary>
    public static SqlResult SaveMenu(AdvUser User, RunOption RunOption, AdvMenuItem MenuItem)
    {
        using (var Detail = new DetailList())
        {
            Detail.Add("ProgramId", MenuItem.ProgramId, FieldType.Integer);
            Detail.Add("UserId", MenuItem.GroupId, FieldType.Integer);
            Detail.Add("ParentId", MenuItem.ParentId.ToString(), FieldType.Integer);
            Detail.Add("MenuPlatform", (int)MenuItem.Platform, FieldType.Integer);
            Detail.Add("MenuType", (int)MenuItem.MenuType, FieldType.Integer);
            Detail.Add("MenuTitle", MenuItem.MenuTitle, FieldType.nvarchar);
            Detail.Add("MenuIcon", MenuItem.MenuIcon.ToString(), FieldType.nvarchar);
            Detail.Add("MenuImg", MenuItem.MenuImg, FieldType.nvarchar);
            Detail.Add("MenuValue", MenuItem.MenuValue, FieldType.nvarchar);
            Detail.Add("MenuOption", MenuItem.MenuOption, FieldType.nvarchar);
            Detail.Add("MenuVisible", MenuItem.MenuVisible, FieldType.nvarchar);
            Detail.Add("MenuOrder", MenuItem.MenuOrder, FieldType.Integer);
            Detail.Add("Deleted", "false", FieldType.Boolean);
            using (var SqlOption = new SqlOption())
            {
                var Result = new SqlResult();
                // A UserMenuId above zero updates that row. Zero or a negative value inserts a new
                // row. Example: an item built without a UserMenuId keeps the default 0 and goes to
                // ProInsert. The UserMenuId parameter is added only on the update path.
                if (MenuItem.UserMenuId > 0)
                {
                    Detail.Add("UserMenuId", MenuItem.UserMenuId.ToString(), FieldType.Integer);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "UserMenus", Detail, "UserMenuId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "UserMenus", Detail, "UserMenuId");
                }

                return Result;
            }
        }
    }
    /// <summary>
    /// Refuses to delete a menu while it has children that are not deleted. Otherwise it
    /// soft-deletes by setting Deleted=1, which removes the row from every Deleted=0 query in this
    /// class. Children that are already deleted do not count, so their parent can then be removed.
    /// </summary>
    public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, AdvMenuItem MenuItem)
    {
        using (var SqlOption = new SqlOption())
        {
            var Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption
                 , "Select count(1)as ACount From UserMenus where (ParentId=" + MenuItem.UserMenuId.ToString() + ")and(Deleted=0)", "ACount");
            // The child check applies only when the count query reports Success, and any other
            // result falls through to the update. The count is compared as text: a count of 3
            // returns ExistChild with id -1 and the ErrorExistChild message.
            if (Result.ResultType == ResultType.Success)
            {
                if (Result.ResultId.ToString() != "0")
                {
                    return new SqlResult(ResultType.ExistChild, -1, User.Message(Messages.ErrorExistChild));
                }
            }

            // The RunSQL result is returned unchanged as the method's result.
            Result = User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption,
       "Update UserMenus Set Deleted = 1 where UserMenuId=" + MenuItem.UserMenuId.ToString());

            return Result;
        }

    }
}

/// <summary>
/// One menu entry with its UserMenus fields and an optional child AdvMenu. Defaults are ProgramId =
/// Code.UserProgram and MenuType = Quick. MenuIcon starts as an ActionResult built from
/// ResultType.Success rather than null, so calls such as SaveMenu's MenuIcon.ToString() have an
/// object unless the property is set to null. Platform and MenuType are public fields, not
/// properties.
/// </summary>
public class AdvMenuItem : AdvBase
{
    public int UserMenuId { get; set; }
    public string MenuCode { get; set; }
    public ObjectPlatform Platform;
    public int ProgramId { get; set; } = Code.UserProgram;
    public int GroupId { get; set; }
    public UserMenuType MenuType = UserMenuType.Quick;
    public long ParentId { get; set; }
    public string MenuTitle { get; set; }
    public ActionResult MenuIcon { get; set; } = new ActionResult(ResultType.Success);
    public string MenuImg { get; set; }
    public string MenuUltra { get; set; }
    public string MenuClass { get; set; }
    public string MenuStyle { get; set; }
    public string MenuValue { get; set; }
    public string MenuOption { get; set; }
    public string MenuVisible { get; set; }
    public int MenuOrder { get; set; }
    public AdvMenu Items { get; set; }

    public AdvMenuItem()
    {
    }
    /// <summary>
    /// A null Base leaves every default in place. MenuCode is not among the assigned fields, so a
    /// copy's MenuCode is null. Items is set only when Base has children, wrapped in a new AdvMenu
    /// built from Base.Items.
    /// </summary>
    public AdvMenuItem(AdvMenuItem Base)
    {
        if (Base != null)
        {
            this.UserMenuId = Base.UserMenuId;
            this.Platform = Base.Platform;
            this.ProgramId = Base.ProgramId;
            this.GroupId = Base.GroupId;
            this.MenuType = Base.MenuType;
            this.ParentId = Base.ParentId;
            this.MenuTitle = Base.MenuTitle;
            this.MenuIcon = Base.MenuIcon;
            this.MenuImg = Base.MenuImg;
            this.MenuValue = Base.MenuValue;
            this.MenuClass = Base.MenuClass;
            this.MenuStyle = Base.MenuStyle;
            this.MenuOption = Base.MenuOption;
            this.MenuVisible = Base.MenuVisible;
            this.MenuOrder = Base.MenuOrder;
            this.MenuUltra = Base.MenuUltra;
            if (Base.Items != null)
            {
                Items = new AdvMenu(Base.Items);
            }
        }
    }
    /// <summary>
    /// Each field is set only when its key exists and, for numeric fields, when the text parses;
    /// otherwise the default stays. Example: MenuOrder "abc" leaves 0, and a missing ProgramId
    /// leaves Code.UserProgram. MenuUltra and Items are never set here, and BaseDetail must not be
    /// null.
    /// </summary>
    public AdvMenuItem(DetailList BaseDetail)
    {
        int iUserMenuId;
        if (BaseDetail["UserMenuId"] != null && int.TryParse(BaseDetail["UserMenuId"].ToString(), out iUserMenuId))
        {
            UserMenuId = iUserMenuId;
        }
        if (BaseDetail["MenuCode"] != null)
        {
            MenuCode = BaseDetail["MenuCode"].ToString();
        }

        int iProgramId;
        if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out iProgramId))
        {
            ProgramId = iProgramId;
        }
        int iGroupId;
        if (BaseDetail["GroupId"] != null && int.TryParse(BaseDetail["GroupId"].ToString(), out iGroupId))
        {
            GroupId = iGroupId;
        }
        long iParentId;
        if (BaseDetail["ParentId"] != null && long.TryParse(BaseDetail["ParentId"].ToString(), out iParentId))
        {
            ParentId = iParentId;
        }

        int iMenuPlatform;
        if (BaseDetail["MenuPlatform"] != null && int.TryParse(BaseDetail["MenuPlatform"].ToString(), out iMenuPlatform))
        {
            // Platform is read from the MenuPlatform key, not from a Platform key, with
            // ObjectPlatform.Web passed as the second argument of ToEnum.
            Platform = Code.ToEnum<ObjectPlatform>(iMenuPlatform, ObjectPlatform.Web);
        }

        int iMenuType;
        if (BaseDetail["MenuType"] != null && int.TryParse(BaseDetail["MenuType"].ToString(), out iMenuType))
        {
            // The type goes through SetMenuType, so numbers outside its cases become Quick.
            SetMenuType(iMenuType);
        }
        if (BaseDetail["MenuTitle"] != null)
        {
            MenuTitle = BaseDetail["MenuTitle"].ToString();
        }
        if (BaseDetail["MenuIcon"] != null)
        {
            MenuIcon = new ActionResult(BaseDetail["MenuIcon"].ToString());
        }
        if (BaseDetail["MenuImg"] != null)
        {
            MenuImg = BaseDetail["MenuImg"].ToString();
        }
        if (BaseDetail["MenuValue"] != null)
        {
            MenuValue = BaseDetail["MenuValue"].ToString();
        }
        if (BaseDetail["MenuClass"] != null)
        {
            MenuClass = BaseDetail["MenuClass"].ToString();
        }
        if (BaseDetail["MenuStyle"] != null)
        {
            MenuStyle = BaseDetail["MenuStyle"].ToString();
        }
        if (BaseDetail["MenuOption"] != null)
        {
            MenuOption = BaseDetail["MenuOption"].ToString();
        }
        if (BaseDetail["MenuVisible"] != null)
        {
            MenuVisible = BaseDetail["MenuVisible"].ToString();
        }
        int iMenuOrder;
        if (BaseDetail["MenuOrder"] != null && int.TryParse(BaseDetail["MenuOrder"].ToString(), out iMenuOrder))
        {
            MenuOrder = iMenuOrder;
        }
    }
    /// <summary>
    /// The MenuIcon text is wrapped in an ActionResult. UserMenuId, MenuOrder and ProgramId keep 0,
    /// 0 and Code.UserProgram, so SaveMenu inserts an item built this way.
    /// </summary>
    public AdvMenuItem(ObjectPlatform Platform, int GroupId, UserMenuType MenuType, long ParentId,
        string MenuTitle, string MenuIcon, string MenuImg, string MenuValue)
    {
        this.Platform = Platform;
        this.GroupId = GroupId;
        this.MenuType = MenuType;
        this.ParentId = ParentId;
        this.MenuTitle = MenuTitle;
        this.MenuIcon = new ActionResult(MenuIcon);
        this.MenuImg = MenuImg;
        this.MenuValue = MenuValue;
    }

    /// <summary>
    /// Maps stored numbers to members: 2 to Main, 3 to Profile, 4 to Application, and anything
    /// else, such as 0, 1 or 9, to Quick. LoadMenu and SaveMenu send (int)MenuType, so reading a
    /// saved type back returns the same member only when the enum's integer values agree with these
    /// cases.
    /// </summary>
    public void SetMenuType(int MenuType)
    {
        switch (MenuType)
        {
            case 2:
                this.MenuType = UserMenuType.Main;
                break;
            case 3:
                this.MenuType = UserMenuType.Profile;
                break;
            case 4:
                this.MenuType = UserMenuType.Application;
                break;
            default:
                this.MenuType = UserMenuType.Quick;
                break;
        }
    }
    /// <summary>
    /// Set by Dispose so that cleanup runs at most once.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// Flattens the item into a row, with the enums added as Platform itself and MenuType cast to
    /// int. MenuAction carries the raw MenuUltra text, and MenuUltra carries it as attribute text.
    /// </summary>
    public AdvDataRow ToDataRow(AdvUser User, RunOption RunOption)
    {
        var item = new AdvDataRow();

        item.Add("UserMenuId", UserMenuId);
        item.Add("Platform", Platform);
        item.Add("ProgramId", ProgramId);
        item.Add("GroupId", GroupId);
        item.Add("ParentId", ParentId);
        item.Add("MenuType", (int)MenuType);
        item.Add("MenuCode", MenuCode);
        item.Add("MenuTitle", MenuTitle);
        item.Add("MenuIcon", MenuIcon);
        item.Add("MenuImg", MenuImg);
        item.Add("MenuValue", MenuValue);
        item.Add("MenuClass", MenuClass);
        item.Add("MenuStyle", MenuStyle);
        item.Add("MenuOption", MenuOption);
        item.Add("MenuVisible", MenuVisible);
        item.Add("MenuOrder", MenuOrder);
        item.Add("MenuAction", MenuUltra);
        // Example: MenuUltra "click(go())" becomes ultra="click(go())". When MenuUltra is null the
        // result is ultra="", because concatenating null adds nothing.
        item.Add("MenuUltra", "ultra=\"" + MenuUltra + "\"");
        if (Items != null)
        {
            // Children are added under an empty key as the data produced by Items.ToData.
            item.Add("", Items.ToData(User, RunOption));
        }
        return item;
    }
    /// <summary>
    /// Same keys as ToDataRow, but typed: Platform as the enum name, ParentId converted to decimal,
    /// and MenuIcon through ToString. Children are stored under the empty key as an Object-type
    /// detail holding Items.ToJson.
    /// </summary>
    internal DetailList ToJson()
    {
        var item = new DetailList();

        item.Add("UserMenuId", UserMenuId, FieldType.Integer);
        item.Add("Platform", Platform.ToString());
        item.Add("ProgramId", ProgramId, FieldType.Integer);
        item.Add("GroupId", GroupId, FieldType.Integer);
        item.Add("MenuType", (int)MenuType, FieldType.Integer);
        item.Add("ParentId", (decimal)ParentId, FieldType.Decimal);
        item.Add("MenuTitle", MenuTitle);
        item.Add("MenuIcon", MenuIcon.ToString());
        item.Add("MenuImg", MenuImg);
        item.Add("MenuValue", MenuValue);
        item.Add("MenuClass", MenuClass);
        item.Add("MenuStyle", MenuStyle);
        item.Add("MenuOption", MenuOption);
        item.Add("MenuVisible", MenuVisible);
        item.Add("MenuOrder", MenuOrder, FieldType.Integer);
        item.Add("MenuAction", MenuUltra);
        item.Add("MenuUltra", "ultra=\"" + MenuUltra + "\"");
        if (Items != null)
        {
            var detail = item.Add("", "");
            detail.DetailType = DetailType.Object;
            detail.Detail = Items.ToJson();
        }

        return item;
    }
    /// <summary>
    /// When disposing, this disposes the child AdvMenu and drops the reference. The flag is set in
    /// either case, and base.Dispose runs on every call, including repeat calls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}

/// <summary>
/// Holds one AdvMenus per platform in a dictionary. The indexer only reads and returns null for a
/// missing platform, while Get creates an empty AdvMenus on first request.
/// </summary>
public class AdvMenuPlatforms
{
    Dictionary<ObjectPlatform, AdvMenus> Items = new Dictionary<ObjectPlatform, AdvMenus>();
    public AdvMenuPlatforms()
    {
    }
    public int Count
    {
        get
        {
            if (Items != null) { return Items.Count; }
            else { return 0; }
        }
    }
    public AdvMenus this[ObjectPlatform platform]
    {
        get
        {
            if (Items.ContainsKey(platform)) { return Items[platform]; }
            else { return null; }
        }
    }
    internal AdvMenus Get(ObjectPlatform platform)
    {
        if (Items.ContainsKey(platform) == false) { Items.Add(platform, new AdvMenus()); }
        return Items[platform];
    }
    /// <summary>
    /// The public GetEnumerator lets foreach walk the AdvMenus values, because C# foreach needs
    /// only this method and not IEnumerable.
    /// </summary>
    public IEnumerator<AdvMenus> GetEnumerator()
    {
        if (Items != null) { return Items.Values.GetEnumerator(); }
        else { return Enumerable.Empty<AdvMenus>().GetEnumerator(); }
    }
}
/// <summary>
/// Holds AdvMenu objects keyed by a long group id. The copy constructor passes each of Base's
/// AdvMenu instances to Add, so both collections hold the same menus.
/// </summary>
public class AdvMenus : AdvBase
{
    Dictionary<long, AdvMenu> Items = new Dictionary<long, AdvMenu>();
    public AdvMenus()
    {

    }
    public AdvMenus(AdvMenus Base)
    {
        if (Base != null)
        {
            if (Base.Items != null)
            {
                foreach (var key in Base.Items.Keys)
                {
                    Add(key, Base.Items[key]);
                }
            }
        }
    }
    public AdvMenu this[long GroupId]
    {
        get
        {
            if (Items.ContainsKey(GroupId)) { return Items[GroupId]; }
            else { return null; }
        }
    }
    /// <summary>
    /// A null Menu is ignored, and an existing key keeps its first menu. Add still returns the
    /// argument. Example: Add(7, a) followed by Add(7, b) keeps a under 7 and returns b.
    /// </summary>
    public AdvMenu Add(long GroupId, AdvMenu Menu)
    {
        if (Menu != null)
        {
            if (Items.ContainsKey(GroupId) == false) { Items.Add(GroupId, Menu); }
        }
        return Menu;
    }
    public bool ContainsKey(long GroupId)
    {
        if (Items != null)
        {
            if (Items.ContainsKey(GroupId))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Each key becomes an entry named by its number, such as "7", with DetailType Array and that
    /// menu's ToJson as its Detail.
    /// </summary>
    internal DetailList ToJson()
    {
        var item = new DetailList();

        foreach (var key in Items.Keys)
        {
            var detail = item.Add(key.ToString(), "");
            detail.DetailType = DetailType.Array;
            detail.Detail = Items[key].ToJson();
        }
        return item;
    }

    private bool disposed = false;
    /// <summary>
    /// Clears and drops the dictionary without calling Dispose on the AdvMenu values, which matters
    /// because copies built by the constructor share those menus.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Clear();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
