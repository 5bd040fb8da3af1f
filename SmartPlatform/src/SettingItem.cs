/*
 * Holds a named setting value with an Id and a source that defaults to User. It serializes Id,
 * name and value as a double-quoted JSON object, and ToString returns just the value.
 */
using System;

public class SettingItem : AdvBase
{
    public int SettingId {get;set;} 
    public string  SettingName {get;set;}
    public string SettingValue {get;set;}
    public SettingSource SettingSource { get; set; } = SettingSource.User;

    /// <summary>
    /// Only the constructors lower-case the name, e.g. "MaxRows" becomes "maxrows"; the public
    /// setter stores names as given, and a null name throws here.
    /// </summary>
    public SettingItem(String SettingName, string SettingValue)
    {
        this.SettingId = 0;
        this.SettingName = SettingName.ToLower();
        this.SettingValue = SettingValue;
    }

    public SettingItem(int SettingId, String SettingName, string SettingValue)
    {
        this.SettingId = SettingId;
        this.SettingName = SettingName.ToLower();
        this.SettingValue = SettingValue;
    }
    public override string ToString()
    {
        return this.SettingValue;
    }
    public string ToJson()
    {
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("SettingId", SettingId,FieldType.Integer);
            Detail.Add("SettingName", SettingName,FieldType.nvarchar);
            Detail.Add("SettingValue", SettingValue,FieldType.nvarchar);
            return DetailCompiler.SaveToJson(Detail, DetailType.Object, '"');
        }
    }
}
