/*
 * Record with an icon id and code, source, size and type strings; being a record, it compares by
 * value.
 */
namespace SmartCore.Dto;

public record IconDto
{
    public int ApplicationIconId { get; set; }
    public string IconCode { get; set; }
    public string IconSource { get; set; }
    public string IconSize { get; set; }
    public string IconType { get; set; }
}
