/*
 * A single named program setting whose id lives in the base SettingId. Both ids are left out of
 * System.Text.Json output.
 */
using System.Text.Json.Serialization;
namespace SmartPlatform;

public class ProgramSetting : BaseSetting
{
  [JsonIgnore]
  public int ProgramSettingId { get { return base.SettingId; } set { base.SettingId = value; } }

  [JsonIgnore]
  public int ProgramId { get; set; }

  public ProgramSetting(int ProgramSettingId, string SettingName, string SettingValue)
  {
    this.ProgramSettingId = ProgramSettingId;
    base.SettingName = SettingName;
    base.SettingValue = SettingValue;
  }
}
