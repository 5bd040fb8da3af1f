/*
 * Holds one named setting. The constructors that take a name store it lowercased, which lets
 * ApplicationSettings lookups match it, since they lowercase their query too. The JsonList
 * constructor fills the setting through the base class Load instead. ToString yields the raw
 * value, and ToData wraps the setting into an AdvDataRow at the given index.
 */
using System;
using System.Text.Json.Serialization;

public class ApplicationSetting : BaseSetting
{
    [JsonIgnore]
    public int ApplicationSettingId { get; set; }

    public ApplicationSetting(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    public ApplicationSetting(string SettingName, string SettingValue)
    {
        this.SettingId = 0;
        this.SettingName = SettingName.ToLower();
        this.SettingValue = SettingValue;
    }

    public ApplicationSetting(int SettingId, string SettingName, string SettingValue)
    {
        this.SettingId = SettingId;
        this.SettingName = SettingName.ToLower();
        this.SettingValue = SettingValue;
    }

    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    public override string ToString()
    {
        return SettingValue;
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
