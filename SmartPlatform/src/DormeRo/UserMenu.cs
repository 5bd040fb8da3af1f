/*
 * Holds user menus at three levels: UserMenus maps a group id to a UserMenu, a UserMenu lists
 * UserMenuItem entries, and each item may carry nested items. Menus are built by copying a
 * BaseMenu, from a JSON list, or item by item. They are exported as AdvData rows or Json, with
 * nested items under an Items key. The Equals overloads return an AdvCompare built from both
 * objects rather than a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserMenu")]
    public class UserMenu : BaseMenu
    {
        public UserMenu() { }
        /// <summary>
        /// Copies the menu's own properties with Copy, then wraps each source item in a new
        /// UserMenuItem.
        /// </summary>
        public UserMenu(BaseMenu Base)
        {
            if (Base != null)
            {
                Copy(Base);
                if (Base.Items!=null)
                    foreach (BaseMenuItem Item in Base.Items)
                        Items.Add(new UserMenuItem(Item));
            }
        }
        /// <summary>
        /// Only items are loaded from JSON; null elements and elements without Items are skipped.
        /// </summary>
        public UserMenu(JsonList Base)
        {
            if (Base != null)
            {
                foreach(JsonItem Item in Base){
                    if (Item != null && Item.Items != null)
                    {
                        Items.Add(new UserMenuItem(Item.Items));
                    }
                }
            }
        }
        public override int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                return 0;
            }
        }
        /// <summary>
        /// Stores the given instance itself and returns it, so later changes to that instance show
        /// in the menu.
        /// </summary>
        public UserMenuItem Add(UserMenuItem Base)
        {
            Items.Add(Base);
            return Base;
        }
        /// <summary>
        /// Reads the first row for UserMenuId into a new item without adding it to this menu, and
        /// returns null when no row exists. The AdvData is disposed when the method returns.
        /// </summary>
        public UserMenuItem LoadMenu(AdvUser User, RunOption RunOption, int UserMenuId)
        {
            using AdvData Data = UserMenuHandler.Load(User, RunOption, UserMenuId);
            if (Data.Read())
                return new UserMenuItem(Data.RowToDetail());
            else return null;
        }
        public override IEnumerator<BaseMenuItem> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            return Enumerable.Empty<BaseMenuItem>().GetEnumerator();
        }
        /// <summary>
        /// Each item becomes a row numbered from 0 in list order. On an exception the error is
        /// logged and only the result type is set to ErrorConvert; the existing SqlResult object is
        /// kept.
        /// </summary>
        public override AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            try
            {
                if (Items != null && Items.Count > 0)
                {
                    int Index = 0;
                    foreach (UserMenuItem Item in Items)
                    {
                        Data.Table.Add(Item.ToDataRow(User, RunOption, Index));
                        Index = Index + 1;
                    }
                }
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.SystemError, ResultType.None, Titles.Layout, Messages.ErrorConvertData, ex.Message);
                Data.SqlResult.ResultType = ResultType.ErrorConvert;
            }
            return Data;
        }
        /// <summary>
        /// Every item is added under the same key, Items, as a Single entry holding that item's
        /// Json.
        /// </summary>
        public override Json ToJson()
        {
            Json Data = new Json();
            foreach (UserMenuItem Menu in Items)
            {
                JsonItem MenuItem = Data.Add("Items");
                MenuItem.Type = DataType.Single;
                MenuItem.Items = Menu.ToJson().ToArray();
            }
            return Data;
        }
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                    if (Items != null) { Items.Dispose(); Items=null; }
                disposed = true;
            }
            base.Dispose(true);
        }
        public AdvCompare Equals(UserMenu Other)
        {
            return new AdvCompare(this, Other);
        }
    }
    [ClassProperty(Name = "UserMenuItem")]
    [LoadItems(typeof(UserMenuItem))]
    public class UserMenuItem : BaseMenuItem
    {
        /// <summary>
        /// Both ids are kept out of JSON output.
        /// </summary>
        [JsonIgnore]
        public int UserMenuId { get; set; }
        [JsonIgnore]
        public int UserId { get; set; }
        public UserMenuItem() { }
        /// <summary>
        /// After Copy, nested items are rebuilt as a new BaseMenuItems from the source's items.
        /// </summary>
        public UserMenuItem(BaseMenuItem Base)
        {
            if (Base != null)
            {
                Copy(Base);
                if (Base.Items != null)
                    Items = new BaseMenuItems(Base.Items);
            }
        }
        public UserMenuItem(JsonList Base)
        {
            if (Base != null) Load(Base);
        }
        public UserMenuItem(PlatformType Platform, int UserId, MenuType MenuType, long ParentId, string MenuTitle, string MenuIcon, string MenuImg, string MenuValue)
        {
            MenuPlatform = Platform;
            this.UserId = UserId;
            this.MenuType = MenuType;
            this.ParentId = ParentId;
            this.MenuTitle = MenuTitle;
            this.MenuIcon = MenuIcon;
            this.MenuImg = MenuImg;
            this.MenuValue = MenuValue;
        }
        /// <summary>
        /// The row carries this item's values at Index and, when sub-items exist, their AdvData
        /// under the key Items.
        /// </summary>
        public override AdvDataRow ToDataRow(AdvUser User, RunOption RunOption, int Index)
        {
            AdvDataRow Row = new AdvDataRow(this, Index);
            if (Items != null)
            {
                Row.Add("Items", Items.ToData(User, RunOption));
            }
            return Row;
        }
        /// <summary>
        /// Sub-items are written under Items as a Single entry, matching the layout of ToDataRow.
        /// </summary>
        public override Json ToJson()
        {
            Json Data = new Json(this);
            if (Items != null)
            {
                JsonItem MenuItem = Data.Add("Items");
                MenuItem.Type = DataType.Single;
                MenuItem.Items = Items.ToJson().ToArray();
            }
            return Data;
        }
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Items != null) Items.Dispose();
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }
        public AdvCompare Equals(UserMenuItem Other)
        {
            return new AdvCompare(this, Other);
        }
    }
    /// <summary>
    /// Menus keyed by group id; ToJson turns each key into the property name.
    /// </summary>
    [ClassProperty(Name = "UserMenus")]
    public class UserMenus : BaseMenus
    {
        public override int Count
        {
            get
            {
                return Items.Count;
            }
        }
        /// <summary>
        /// Returns null for an unknown group id instead of throwing.
        /// </summary>
        public UserMenu this[long GroupId]
        {
            get
            {
                if (Items.ContainsKey(GroupId))
                    return Items[GroupId];
                return null;
            }
        }
        Dictionary<long, UserMenu> Items = new Dictionary<long, UserMenu>();
        /// <summary>
        /// The copy shares the UserMenu instances of Base, because Add stores the menu it is given;
        /// a null Base gives an empty set.
        /// </summary>
        public UserMenus(UserMenus Base)
        {
            if (Base != null && Base.Items != null)
            {
                foreach (long Key in Base.Items.Keys)
                {
                    Add(Key, Base.Items[Key]);
                }
            }
        }
        public override IEnumerator<BaseMenu> GetEnumerator()
        {
            if (Items != null)
                return Items.Values.GetEnumerator();
            return Enumerable.Empty<BaseMenu>().GetEnumerator();
        }
        /// <summary>
        /// Ignores a null menu and an id already present, so the first menu for an id is kept. The
        /// argument is returned either way, even when it was not stored.
        /// </summary>
        public UserMenu Add(long GroupId, UserMenu Menu)
        {
            if (Menu != null && !Items.ContainsKey(GroupId))
                Items.Add(GroupId, Menu);
            return Menu;
        }
        public bool ContainsKey(long GroupId)
        {
            return Items != null && Items.ContainsKey(GroupId);
        }
        public override Json ToJson()
        {
            Json Data = new Json();
            foreach (long Key in Items.Keys)
            {
                JsonItem MenuItem = Data.Add(Key.ToString(), "");
                MenuItem.Type = DataType.Collection;
                MenuItem.Items = Items[Key].ToJson().ToArray();
            }
            return Data;
        }
        /// <summary>
        /// Clears the map without disposing the menus in it, so menus shared with a copy made by
        /// the copy constructor stay usable there.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                    if (Items != null) { Items.Clear(); Items = null; }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
