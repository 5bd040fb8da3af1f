/*
 * Holds one application setting's code, name and value; an unset SettingSource reads as its enum's
 * zero value.
 */
namespace Microsoft.Extensions.DependencyInjection;

public record SettingDto {
    public int ApplicationSettingId { get; set; }
    public string SettingCode { get; set; }
    public string SettingName { get; set; }
    public string SettingValue { get; set; }
    public SettingSource SettingSource { get; set; }
}
