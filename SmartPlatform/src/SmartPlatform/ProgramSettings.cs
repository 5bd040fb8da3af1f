/*
 * A program's settings, kept in a list and found by name ignoring case. Add keeps the first value
 * stored for a name, while AddReplace overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform;

public class ProgramSettings : BaseSettings
{
  private DisposableList<ProgramSetting> Items = new DisposableList<ProgramSetting>();

  public ProgramSettings()
  {
  }

  public ProgramSetting this[string SettingName]
  {
    get
    {
      // Returns the first setting whose name matches ignoring case, or null.
      return Items.Find(q => string.Equals(q.SettingName, SettingName, StringComparison.OrdinalIgnoreCase));
    }
  }

  public ProgramSetting Get(SettingBase SettingBase)
  {
    return this[SettingBase.ToString()];
  }

  public override int Count
  {
    get { return Items.Count; }
  }

  public override IEnumerator<BaseSetting> GetEnumerator()
  {
    if (Items != null)
      return Items.GetEnumerator();
    return Enumerable.Empty<BaseSetting>().GetEnumerator();
  }

  public bool IsNull(SettingBase SettingName)
  {
    // IsNull only tests for a missing setting or a null text. IsNullOrEmpty also treats an empty
    // text as absent.
    return (this[SettingName.ToString()] == null) || (this[SettingName.ToString()].ToString() == null);
  }

  public override bool IsNullOrEmpty(string SettingName)
  {
    return (this[SettingName] == null) || string.IsNullOrEmpty(this[SettingName].ToString());
  }

  public bool IsNullOrEmpty(SettingBase SettingName)
  {
    return (this[SettingName.ToString()] == null) || string.IsNullOrEmpty(this[SettingName.ToString()].ToString());
  }

  public ProgramSetting Add(int ProgramSettingId, string SettingName, string SettingValue)
  {
    // A name already present wins. For example, Add(1, "Theme", "Blue") followed by Add(2,
    // "theme", "Red") returns the first setting, still id 1 with "Blue".
    ProgramSetting Setting = this[SettingName];
    if (Setting == null)
    {
      ProgramSetting NewSetting = new ProgramSetting(ProgramSettingId, SettingName, SettingValue);
      Items.Add(NewSetting);
      return NewSetting;
    }

    return Setting;
  }

  public ProgramSetting AddReplace(int ProgramSettingId, string SettingName, string SettingValue)
  {
    ProgramSetting Setting = this[SettingName];
    if (this[SettingName] == null)
    {
      ProgramSetting NewSetting = new ProgramSetting(ProgramSettingId, SettingName, SettingValue);
      Items.Add(NewSetting);
      return NewSetting;
    }

    // The existing setting keeps its original name but takes the new id and value. So
    // AddReplace(2, "theme", "Red") after the example above gives id 2 with "Red".
    Setting.ProgramSettingId = ProgramSettingId;
    Setting.SettingValue = SettingValue;
    return Setting;
  }

  public void Clear()
  {
    Items.Clear();
  }
}
