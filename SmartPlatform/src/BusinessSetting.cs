/*
 * Keeps named settings for a business in a list searched by name without regard to case. The
 * indexer, Get and IsNullOrEmpty all return the first match. AddReplace updates that match or adds
 * a new entry, while the Append overloads always add. A name can therefore appear twice, and the
 * later copies are then hidden from lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

public class BusinessSetting : BaseSetting
{
    #region Declarations

    /// <summary>
    /// Reads and writes the base SettingId, so BusinessSettingId and SettingId are one value.
    /// </summary>
    [JsonIgnore]
    public int BusinessSettingId { get => base.SettingId; set => base.SettingId = value; }
    [JsonIgnore]
    public int BusinessId { get; set; }
    [JsonIgnore]
    public int ProgramId { get; set; }

    #endregion
    #region Constructors
    public BusinessSetting(String SettingName, String SettingValue)
    {
        this.SettingName = SettingName;
        this.SettingValue = SettingValue;
    }
    public BusinessSetting(BaseSetting Base)
    {
        if (Base != null)
            Copy(Base);
    }
    public BusinessSetting(int BusinessSettingId, String SettingName, String SettingValue)
    {
        this.BusinessSettingId = BusinessSettingId;
        this.SettingName = SettingName;
        this.SettingValue = SettingValue;
    }

    public BusinessSetting(JsonList Base)
    {
        if (Base != null)
            Load(Base);
    }
    #endregion
}
public class BusinessSettings : BaseSettings
{
    #region Declarations

    private DisposableList<BusinessSetting> Items = new DisposableList<BusinessSetting>();

    #endregion

    #region Constructors
    public BusinessSettings()
    {

    }
    /// <summary>
    /// Wraps every setting of Base in a new BusinessSetting rather than storing the originals.
    /// </summary>
    public BusinessSettings(BaseSettings Base)
    {
        if (Base != null)
            foreach (var item in Base)
            {
                Add(item);
            }
    }
    private void Add(BaseSetting setting)
    {
        Items.Add(new BusinessSetting(setting));
    }
    #endregion
    #region Properties
    public BusinessSetting this[string SettingName]
    {
        get
        {
            return Items.Find(q => string.Equals(q.SettingName, SettingName, StringComparison.OrdinalIgnoreCase));
        }
    }
    /// <summary>
    /// Looks the setting up by the text of SettingBase.ToString().
    /// </summary>
    public BusinessSetting Get(SettingBase SettingBase)
    {
        return this[SettingBase.ToString()];
    }
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// True when the name is absent or when the setting's ToString() gives null or empty text.
    /// </summary>
    public override bool IsNullOrEmpty(string Name)
    {
        return this[Name] == null || String.IsNullOrEmpty(this[Name].ToString());
    }
    public bool IsNullOrEmpty(SettingBase Name)
    {
        return this[Name.ToString()] == null || String.IsNullOrEmpty(this[Name.ToString()].ToString());
    }

    public override IEnumerator<BaseSetting> GetEnumerator()
    {
        return Items.GetEnumerator();
    }
    /// <summary>
    /// When the name exists, both id and value are overwritten. For example,
    /// AddReplace("Theme","dark") on an existing "theme" with id 12 sets its id to 0 through the
    /// two-argument overload. A new setting keeps the name exactly as given.
    /// </summary>
    public BusinessSetting AddReplace(Int32 SettingId, String SettingName, String SettingValue)
    {
        var setting = this[SettingName];
        if (setting == null)
        {
            setting = new BusinessSetting(SettingId, SettingName, SettingValue);
            if (Items != null)
                Items.Add(setting);
        }
        else
        {
            setting.SettingId = SettingId;
            setting.SettingValue = SettingValue;
        }
        return setting;
    }
    public BusinessSetting AddReplace(String SettingName, String SettingValue)
    {
        return AddReplace(0, SettingName, SettingValue);
    }

    /// <summary>
    /// Adds a new entry from Base's id, name and value even when the name is already present;
    /// returns null for a null Base.
    /// </summary>
    public new BusinessSetting Append(BusinessSetting Base)
    {
        if (Base != null)
            return Append(Base.SettingId, Base.SettingName, Base.SettingValue);
        else
            return null;
    }
    private BusinessSetting Append(String SettingName, String SettingValue)
    {
        BusinessSetting UserSetting = new BusinessSetting(0, SettingName, SettingValue);
        if (Items != null)
            Items.Add(UserSetting);
        return UserSetting;
    }
    /// <summary>
    /// Declared with new rather than override, so calls made through a BaseSettings reference do
    /// not reach this method.
    /// </summary>
    public new BusinessSetting Append(int SettingId, String SettingName, String SettingValue)
    {
        BusinessSetting UserSetting = new BusinessSetting(SettingId, SettingName, SettingValue);
        if (Items != null)
            Items.Add(UserSetting);
        return UserSetting;
    }
    #endregion
}
