/*
 * Keeps one process-wide registry of named options, each marked as an event or base option with a
 * field type. Initial fills it with a fixed list. Add skips names already present, so a second
 * call to Initial changes nothing and a repeated name keeps its first registration. ToString(kind)
 * turns the names of one kind into a comma-separated list of single-quoted strings. The dictionary
 * is static and shared with no locking.
 */
using System.Collections.Generic;
/// <summary>
/// The fields are readonly, so an option never changes after construction; the constructor always
/// overwrites the initializers.
/// </summary>
public class ObjectOption : AdvBase
{
    public readonly string OptionName="";
    public readonly OptionKind OptionKind;
    public readonly FieldType OptionType = FieldType.nvarchar;
    public ObjectOption(string OptionName,OptionKind OptionKind,FieldType OptionType) {
        this.OptionName = OptionName;
        this.OptionKind = OptionKind;
        this.OptionType = OptionType;
    }
}
public static class ObjectOptions
{
    /// <summary>
    /// Keys use the default ordinal, case-sensitive comparer, so "url" and "Url" would be two
    /// separate options.
    /// </summary>
    static Dictionary<string, ObjectOption> Items = new Dictionary<string, ObjectOption>();
    /// <summary>
    /// Must run before ToString can return any names; until then ToString gives only the leading
    /// empty entry.
    /// </summary>
    public static void Initial()
    {
        Add("OnLoad", OptionKind.Event, FieldType.nvarchar);
        Add("OnLoadError", OptionKind.Event, FieldType.nvarchar);
        Add("OnAlert", OptionKind.Event, FieldType.nvarchar);
        Add("OnEnter", OptionKind.Event, FieldType.nvarchar);
        Add("OnExit", OptionKind.Event, FieldType.nvarchar);
        Add("OnError", OptionKind.Event, FieldType.nvarchar);
        Add("OnTitle", OptionKind.Event, FieldType.nvarchar);
        Add("OnPaging", OptionKind.Event, FieldType.nvarchar);
        Add("OnSmartUrl", OptionKind.Event, FieldType.nvarchar);
        Add("OnBeforeSave", OptionKind.Event, FieldType.nvarchar);
        Add("OnBeforeError", OptionKind.Event, FieldType.nvarchar);
        Add("OnSave", OptionKind.Event, FieldType.nvarchar);
        Add("OnBeforeDelete", OptionKind.Event, FieldType.nvarchar);
        Add("OnDelete", OptionKind.Event, FieldType.nvarchar);
        Add("OnCancel", OptionKind.Event, FieldType.nvarchar);
        Add("OnShow", OptionKind.Event, FieldType.nvarchar);

        Add("HeaderTag", OptionKind.Base, FieldType.nvarchar);
        Add("Title", OptionKind.Base, FieldType.nvarchar);
        Add("Keywords", OptionKind.Base, FieldType.nvarchar);
        Add("Description", OptionKind.Base, FieldType.nvarchar);
        Add("Image", OptionKind.Base, FieldType.nvarchar);
        Add("Robot", OptionKind.Base, FieldType.nvarchar);
        Add("url", OptionKind.Base, FieldType.nvarchar);
        Add("Twitter", OptionKind.Base, FieldType.nvarchar);
        Add("GooglePlus", OptionKind.Base, FieldType.nvarchar);
        Add("MetaTag", OptionKind.Base, FieldType.nvarchar);
        Add("PagingCount", OptionKind.Base, FieldType.nvarchar);
        Add("IsPaging", OptionKind.Base, FieldType.nvarchar);
        Add("RowCount", OptionKind.Base, FieldType.nvarchar);
        Add("ColCount", OptionKind.Base, FieldType.nvarchar);
        Add("RowOption", OptionKind.Base, FieldType.nvarchar);
        Add("RowStyle", OptionKind.Base, FieldType.nvarchar);
        Add("QuerySource", OptionKind.Base, FieldType.nvarchar);

        Add("_Filter", OptionKind.Base, FieldType.nvarchar);
        Add("_FilterTitle", OptionKind.Base, FieldType.nvarchar);
        Add("_IsCache", OptionKind.Base, FieldType.nvarchar);
        Add("_PageType", OptionKind.Base, FieldType.nvarchar);
        Add("_IsFilterTitle", OptionKind.Base, FieldType.nvarchar);
        Add("_IsFilter", OptionKind.Base, FieldType.nvarchar);
        Add("_IsSearch", OptionKind.Base, FieldType.nvarchar);
        Add("_IsExport", OptionKind.Base, FieldType.nvarchar);
        Add("_IsFavorites", OptionKind.Base, FieldType.nvarchar);
        // _IsFilter was already added a few lines up, so this Add finds the key and returns null
        // without changing anything.
        Add("_IsFilter", OptionKind.Base, FieldType.nvarchar);
        Add("_IsGroupBy", OptionKind.Base, FieldType.nvarchar);
        Add("_IsGroupData", OptionKind.Base, FieldType.nvarchar);
        Add("_IsPrint", OptionKind.Base, FieldType.nvarchar);
        Add("_ObjectSearch", OptionKind.Base, FieldType.nvarchar);
        Add("_IsConfigure", OptionKind.Base, FieldType.nvarchar);
        Add("_SearchType", OptionKind.Base, FieldType.nvarchar);
        Add("_IsMultiLine", OptionKind.Base, FieldType.nvarchar);
        Add("_ListType", OptionKind.Base, FieldType.nvarchar);
        Add("_ResponsiveType", OptionKind.Base, FieldType.nvarchar);
        Add("_TagType", OptionKind.Base, FieldType.nvarchar);
    }
    /// <summary>
    /// Returns the new option, or null when the name is already registered; e.g. Add("Title",
    /// OptionKind.Event) after Initial returns null and Title stays a base option.
    /// </summary>
    public static ObjectOption Add(string OptionName,OptionKind OptionKind,FieldType OptionType= FieldType.nvarchar) {
        if (Items != null && !Items.ContainsKey(OptionName))
        {
            ObjectOption LObjectOption= new ObjectOption(OptionName, OptionKind, OptionType);
            Items.Add(OptionName, LObjectOption);
            return LObjectOption;
        }
        return null;
    }
    /// <summary>
    /// Starts from an empty quoted entry and appends ,'Name' for each option of the requested kind
    /// in dictionary order, so for events after Initial the text begins '','OnLoad','OnLoadError'.
    /// </summary>
    public static string ToString(OptionKind OptionKind) {
        ActionResult LResult = new ActionResult("''");
        if (Items != null && Items.Count > 0) {
            foreach (ObjectOption LObjectOption in Items.Values) {
                if (LObjectOption.OptionKind == OptionKind) {
                    LResult.Append(",'"+LObjectOption.OptionName+"'");
                }
            }
        }
        return LResult.ToString();
    }
}
