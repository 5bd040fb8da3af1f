/*
 * Record of one application setting; two instances are equal when all five properties match,
 * including the nullable id and source.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;


public record SettingDto 
{
    public int? ApplicationSettingId { get; set; }
    public string SettingCode { get; set; }
    public string SettingName { get; set; }
    public string SettingValue { get; set; }
    public SettingSource? SettingSource { get; set; }
}
