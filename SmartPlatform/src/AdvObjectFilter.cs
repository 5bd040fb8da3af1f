/*
 * Holds one filter definition and converts it to the platform's list, row and JSON forms. An
 * instance is built by copying another filter, by loading a JsonList and then resolving its rule
 * code to a rule number, or from a text id and a name. GetDetailList flattens the fields into a
 * JsonArray returned as a JsonList. ToData wraps the instance in an AdvDataRow at a given index,
 * and ToJson builds a Json from it. Dispose sets the disposed flag once and then always calls the
 * base Dispose.
 */
using System;
using System.Web;
using System.Text.Json.Serialization;
using System.Security.Cryptography;



public class AdvObjectFilter : Disposable
{
    public int ObjectFilterId { get; set; }
    public int ObjectId { get; set; }
    public string FilterCode { get; set; }
    public int FilterOrder { get; set; }
    public bool FilterDefault { get; set; }
    public int FilterRule { get; set; }
    public string FilterName { get; set; } = "";
    public string FilterImg { get; set; } = "";
    public string FilterTitle { get; set; } = "";
    public string FilterValue { get; set; } = "";
    public FilterType FilterType { get; set; } = global::SmartPlatform.BaseLibrary.FilterType.Filter;
    public FilterKind FilterKind { get; set; } = global::SmartPlatform.BaseLibrary.FilterKind.Button;

    /// <summary>
    /// Passing null skips Copy and leaves the defaults: empty name, image, title and value strings,
    /// a null FilterCode, zero numbers, FilterType.Filter and FilterKind.Button.
    /// </summary>
    public AdvObjectFilter(AdvObjectFilter Base)
    {
        if (Base != null)
        {
            Copy(Base);
        }
    }

    public AdvObjectFilter(AdvUser User, RunOption RunOption, JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
            // RuleCode is resolved only when the key is present. This runs after Load, so the
            // resolved number replaces whatever FilterRule held after loading; without the key,
            // FilterRule keeps the loaded value.
            if (Base["RuleCode"] != null)
            {
                FilterRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
            }
        }
    }

    public AdvObjectFilter(string Id, string Name)
    {
        // An Id that is not an integer leaves ObjectFilterId at 0. For example "12" gives 12 and
        // "abc" gives 0. Name is stored as given, even when null, replacing the empty-string
        // default.
        if (int.TryParse(Id, out int FilterId))
        {
            ObjectFilterId = FilterId;
        }
        FilterName = Name;
    }

    public static JsonList GetDetailList(AdvObjectFilter objectFilter)
    {
        JsonArray Data = new JsonArray();
        // A zero id is written as an empty string, and any other id as its decimal text rather
        // than as a Number field like ObjectId. For example 0 gives "" and 15 gives "15".
        Data.Add("ObjectFilterId", objectFilter.ObjectFilterId == 0 ? "" : objectFilter.ObjectFilterId.ToString());
        Data.Add("ObjectId", objectFilter.ObjectId, FieldType.Number);
        Data.Add("FilterCode", objectFilter.FilterCode);
        Data.Add("FilterName", objectFilter.FilterName);
        Data.Add("FilterType", objectFilter.FilterType.ToString());
        Data.Add("FilterKind", objectFilter.FilterKind.ToString());
        Data.Add("FilterTitle", objectFilter.FilterTitle);
        Data.Add("FilterValue", objectFilter.FilterValue);
        Data.Add("FilterImg", objectFilter.FilterImg);
        Data.Add("FilterOrder", objectFilter.FilterOrder, FieldType.Number);
        Data.Add("FilterDefault", objectFilter.FilterDefault);
        Data.Add("filterRule", objectFilter.FilterRule, FieldType.Number);
        return Data;
    }

    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }
    /// <summary>
    /// 內容顯示
    /// </summary>
    /// <returns></returns>
    public Json ToJson(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        Json Data = new Json(this);
        // The result is always Success, and User and RunOption are not read.
        Message = new ActionMessage(ResultType.Success, Messages.Success);
        return Data;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
