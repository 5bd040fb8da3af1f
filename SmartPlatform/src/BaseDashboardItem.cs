/*
 * Declares the shape of a dashboard item and an abstract collection of items. Items can nest,
 * through ParentId and their own enumerator, and their database ids are left out of JSON. Text
 * fields start as empty strings, the event starts as Action, and the value starts as a successful
 * result. Subclasses of BaseDashboardItems supply the count, the enumeration, and the conversion
 * to data and JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseDashboardItem : Disposable
{
    [JsonIgnore, LoadIgnore]
    public abstract int Count { get; }
    /// <summary>Enumerations
    /// </summary>
    public abstract IEnumerator<BaseDashboardItem> GetEnumerator();
    [JsonIgnore]
    public int BoardItemId { get; set; }
    [JsonIgnore]
    public int BoardId { get; set; }
    /// <summary>
    /// ParentId links an item to its parent item within the same board.
    /// </summary>
    [JsonIgnore]
    public int ParentId { get; set; }
    [Equal]
    public string ItemCode { get; set; }
    [Equal]
    public string ItemName { get; set; }
    /// <summary>
    /// Title, footer, image, style and board type start as "" rather than null.
    /// </summary>
    [Equal]
    public string ItemTitle { get; set; } = "";
    [Equal]
    public string ItemFooter { get; set; } = "";
    [Equal]
    public string ItemImage { get; set; } = "";
    [Equal]
    public DashboardEvent ItemEvent { get; set; } = DashboardEvent.Action;
    [Equal]
    public DrawLoading ItemLoading { get; set; }
    [Equal]
    public int ItemType { get; set; }
    [Equal]
    public int ItemOrder { get; set; }
    [Equal]
    public string ItemStyle { get; set; } = "";
    [Equal]
    public bool ItemWizard { get; set; }
    [Equal]
    public bool ItemActive { get; set; } = true;
    [Equal]
    public string BoardType { get; set; } = "";
    /// <summary>
    /// ItemValue starts as a Successfully result, so an item that is never evaluated still carries
    /// a value.
    /// </summary>
    [Equal, LoadIgnore]
    public ActionResult ItemValue { get; set; } = new ActionResult(ResultType.Successfully);
    /// <summary>
    /// Each item gets its own HtmlClass; it is neither serialized nor loaded.
    /// </summary>
    [JsonIgnore, LoadIgnore]
    public HtmlClass ItemClass { get; set; } = new HtmlClass();
}

public abstract class BaseDashboardItems : Disposable
{
    [JsonIgnore, LoadIgnore]
    public abstract int Count { get; }
    public abstract IEnumerator<BaseDashboardItem> GetEnumerator();
    public abstract AdvData ToData(AdvUser User, RunOption RunOption);
    public abstract override Json ToJson();
}
public class BaseDashboards : Disposable
{
}
