/*
 * Abstract base for a setting compared by its [Equal] type, code, name and value, with an id and a
 * source that are left out of JSON. It also defines an abstract settings collection that can be
 * counted, enumerated and asked whether a named setting is empty.
 */
using System.Text.Json.Serialization;

public abstract class BaseSetting : Disposable, ICompare<BaseSetting>
{
    [JsonIgnore]
    public int SettingId { get; set; }
    [Equal]
    public SettingType SettingType { get; set; }
    [Equal]
    public string SettingCode { get; set; }
    [Equal]
    public string SettingName { get; set; }
    [Equal]
    public string SettingValue { get; set; }
    [JsonIgnore]
    public SettingSource SettingSource { get; set; } = SettingSource.User;
    public BaseSetting() { }
    public override string ToString()
    {
        return SettingValue;
    }
    public AdvCompare Equals(BaseSetting Other)
    {
        return new AdvCompare(this, Other);
    }
    /// <summary>
    /// Sets the base disposed flag and passes true to the base whatever disposing holds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
public abstract class BaseSettings : Disposable
{
    public abstract int Count { get; }
    public abstract System.Collections.Generic.IEnumerator<BaseSetting> GetEnumerator();
    public abstract bool IsNullOrEmpty(string SettingName);
}
