/*
 * Declares an abstract dashboard header. Its ids are left out of JSON, its descriptive fields
 * carry the Equal attribute, and subclasses supply the enumeration of dashboard items.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseDashboard : Disposable
{
    public abstract IEnumerator<BaseDashboardItem> GetEnumerator();
    [JsonIgnore]
    public int BoardId { get; set; }
    [JsonIgnore]
    public int ProgramId { get; set; }
    [Equal]
    public string BoardCode { get; set; }
    [Equal]
    public PlatformType BoardType { get; set; }
    [Equal]
    public string BoardTitle { get; set; }
    [Equal]
    public string BoardThemes { get; set; }
    [Equal]
    public bool BoardShowPage { get; set; }
    /// <summary>
    /// A new board starts both active and default.
    /// </summary>
    [Equal]
    public bool BoardActive { get; set; } = true;
    [Equal]
    public bool BoardDefault { get; set; } = true;
}
