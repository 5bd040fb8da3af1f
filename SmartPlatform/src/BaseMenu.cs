/*
 * Declares an abstract menu and its abstract menu item. A menu holds a BaseMenuItems list, and
 * each item can hold its own Items, which gives a tree. Enumerating a menu returns an empty
 * sequence when its list is null. Subclasses supply the count and the conversion to data and rows,
 * and an item built from JSON passes that JSON to Load.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseMenu : Disposable
{
    /// <summary>Total menu items
    /// </summary> 
    [JsonIgnore, LoadIgnore]
    public abstract int Count { get; }
    [JsonIgnore]
    public int ProgramId { get; set; }
    public MenuType MenuType { get; set; }
    public PlatformType PlatformType { get; set; }
    [JsonIgnore, LoadIgnore]
    public BaseMenuItems Items { get; set; } = new BaseMenuItems();
    /// <summary>
    /// When Items has been set to null, this returns an empty enumerator, so a foreach over the
    /// menu runs zero times instead of throwing.
    /// </summary>
    public virtual IEnumerator<BaseMenuItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseMenuItem>().GetEnumerator();
    }
    public abstract AdvData ToData(AdvUser user, RunOption runOption);
}
public abstract class BaseMenuItem : Disposable
{
    [JsonIgnore, LoadIgnore]
    public BaseMenuItems Items { get; set; }
    /// <summary>
    /// ProgramId and ParentId are long on items but ProgramId is int on BaseMenu.
    /// </summary>
    [JsonIgnore]
    public long ProgramId { get; set; }
    [JsonIgnore]
    public long ParentId { get; set; }
    [Equal]
    public string MenuCode { get; set; }
    [Equal]
    public string MenuTitle { get; set; }
    [Equal]
    public string MenuIcon { get; set; }
    [Equal]
    public string MenuImg { get; set; }
    [Equal]
    public string MenuUltra { get; set; }
    [Equal]
    public string MenuClass { get; set; }
    [Equal]
    public string MenuStyle { get; set; }
    [Equal]
    public string MenuValue { get; set; }
    [Equal]
    public string MenuOption { get; set; }
    [Equal]
    public string MenuVisible { get; set; }
    [Equal]
    public int MenuOrder { get; set; }
    /// <summary>
    /// A new item defaults to the Quick menu type.
    /// </summary>
    [Equal]
    public MenuType MenuType { get; set; } = global::SmartPlatform.BaseLibrary.MenuType.Quick;
    [Equal]
    public PlatformType MenuPlatform { get; set; }
    public BaseMenuItem()
    {
    }
    /// <summary>
    /// A null JsonList gives an item with default values; otherwise its values come from Load.
    /// </summary>
    public BaseMenuItem(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    public abstract AdvDataRow ToDataRow(AdvUser User, RunOption RunOption, int Index);
}
