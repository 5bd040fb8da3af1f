/*
 * Keeps an ordered list of ApplicationSetting objects and finds them by name, lowercasing the
 * query so that lookups ignore case for names that were stored lowercased. Add returns an existing
 * setting of the same name unchanged, AddReplace overwrites its id and value, and Append always
 * adds, so duplicates can appear. Settings can be loaded from another collection, from the first
 * row of an AdvData reader or from a JsonList. They can be written back as JSON and compared with
 * another collection by name. After Dispose the list is gone and Count reads zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

public class ApplicationSettings : BaseSettings, ICompare<ApplicationSettings>
{

    #region "Methods"

    /// <summary>
    /// Becomes null only in Dispose; most members check for that and then behave as if the list
    /// were empty.
    /// </summary>
    private DisposableList<ApplicationSetting> Items = new DisposableList<ApplicationSetting>();

    public ApplicationSettings()
    {
    }

    /// <summary>
    /// Copies through Append, which builds new ApplicationSetting objects, so the copy shares no
    /// settings with Base and names repeated in Base stay repeated.
    /// </summary>
    public ApplicationSettings(ApplicationSettings Base)
    {
        if (Base != null)
        {
            if (Base.Count > 0)
            {
                foreach (ApplicationSetting Setting in Base)
                {
                    Append(Setting);
                }
            }
        }
    }

    /// <summary>
    /// Reads one row only: each column name becomes a setting name and that column's value, as
    /// text, becomes its value. A repeated column name keeps its first value because Add skips
    /// existing names, and when no row is read the collection stays empty.
    /// </summary>
    public ApplicationSettings(AdvData Data)
    {
        if (Data.Read())
        {
            for (int i = 0; i <= Data.Columns.Count - 1; i++)
            {
                Add(Data.Columns[i], Data[i].ToString());
            }
        }
    }

    /// <summary>
    /// Each item's name and text become one setting; a repeated name keeps its first value.
    /// </summary>
    public ApplicationSettings(JsonList List)
    {
        foreach (JsonItem item in List)
        {
            Add(item.Name, item.ToString());
        }
    }

    #endregion

    #region "Methods System"

    public override IEnumerator<ApplicationSetting> GetEnumerator()
    {
        return Items == null ? Enumerable.Empty<ApplicationSetting>().GetEnumerator() : Items.GetEnumerator();
    }

    #endregion

    #region "Methods Get/Norm"

    public override int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// An index at or beyond Count reads as null, and setting at such an index does nothing.
    /// </summary>
    public ApplicationSetting this[int index]
    {
        get
        {
            if (index < Count)
            {
                return Items[index];
            }
            else
            {
                return null;
            }
        }
        set
        {
            if (index < Count)
            {
                Items[index] = value;
            }
        }
    }

    /// <summary>
    /// Lowercases the requested name before comparing, so "Theme" finds a setting stored as
    /// "theme"; an empty list gives null.
    /// </summary>
    public ApplicationSetting this[string SettingName]
    {
        get
        {
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    return Items.Find(x => x != null && x.SettingName == SettingName.ToLower());
                }
            }

            return null;
        }
    }

    #endregion

    #region "Methods Add/Remove"

    /// <summary>
    /// Adds the given object itself with no name check, unlike the other Add overloads.
    /// </summary>
    public ApplicationSetting Add(ApplicationSetting Base)
    {
        if (Items != null)
        {
            Items.Add(Base);
        }

        return Base;
    }

    /// <summary>
    /// When the name already exists, the existing setting is returned and SettingValue is ignored;
    /// e.g. Add("x","1") then Add("X","2") leaves x as "1".
    /// </summary>
    public ApplicationSetting Add(string SettingName, string SettingValue)
    {
        ApplicationSetting Setting = this[SettingName];
        if (Setting == null)
        {
            Setting = new ApplicationSetting(SettingName, SettingValue);
            if (Items != null)
            {
                Items.Add(Setting);
            }
        }

        return Setting;
    }

    public ApplicationSetting Add(int SettingId, string SettingName, string SettingValue)
    {
        ApplicationSetting Setting = this[SettingName];
        if (Setting == null)
        {
            Setting = new ApplicationSetting(SettingId, SettingName, SettingValue);
            if (Items != null)
            {
                Items.Add(Setting);
            }
        }

        return Setting;
    }

    /// <summary>
    /// Updates the id and value of an existing setting in place, keeping its position, or adds a
    /// new setting at the end.
    /// </summary>
    public ApplicationSetting AddReplace(int SettingId, string SettingName, string SettingValue)
    {
        ApplicationSetting Setting = this[SettingName];
        if (Setting == null)
        {
            Setting = new ApplicationSetting(SettingId, SettingName, SettingValue);
            if (Items != null)
            {
                Items.Add(Setting);
            }
        }
        else
        {
            Setting.SettingId = SettingId;
            Setting.SettingValue = SettingValue;
        }

        return Setting;
    }

    public ApplicationSetting AddReplace(string SettingName, string SettingValue)
    {
        return AddReplace(0, SettingName, SettingValue);
    }

    /// <summary>
    /// Copies Base's id, name and value into a new setting added at the end with no name check; a
    /// null Base gives null.
    /// </summary>
    public ApplicationSetting Append(ApplicationSetting Base)
    {
        if (Base != null)
        {
            return Append(Base.SettingId, Base.SettingName, Base.SettingValue);
        }

        return null;
    }

    private ApplicationSetting Append(string SettingName, string SettingValue)
    {
        ApplicationSetting Setting = new ApplicationSetting(0, SettingName, SettingValue);
        if (Items != null)
        {
            Items.Add(Setting);
        }

        return Setting;
    }

    public ApplicationSetting Append(int SettingId, string SettingName, string SettingValue)
    {
        ApplicationSetting Setting = new ApplicationSetting(SettingId, SettingName, SettingValue);
        if (Items != null)
        {
            Items.Add(Setting);
        }

        return Setting;
    }

    /// <summary>
    /// Removes the setting the name indexer returns; a missing name does nothing.
    /// </summary>
    public void Remove(string SettingName)
    {
        if (Items != null)
        {
            if (this[SettingName] != null)
            {
                Items.Remove(this[SettingName]);
            }
        }
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Holds name and value pairs only; ids are left out.
    /// </summary>
    public JsonList GetDetail()
    {
        var List = new JsonArray();
        foreach (ApplicationSetting Setting in this)
            List.Add(Setting.SettingName, Setting.SettingValue);

        return List;
    }

    #endregion

    public bool IsNull(string Name)
    {
        return this[Name] == null;
    }

    /// <summary>
    /// Uses the enum member's name, which the indexer lowercases, so a member named Theme matches
    /// the setting "theme".
    /// </summary>
    public bool IsNull(Enum Name)
    {
        return this[Name.ToString()] == null;
    }

    /// <summary>
    /// A setting with an empty value counts as empty, because ToString returns SettingValue.
    /// </summary>
    public override bool IsNullOrEmpty(string Name)
    {
        return this[Name] == null || string.IsNullOrEmpty(this[Name].ToString());
    }

    public bool IsNullOrEmpty(Enum Name)
    {
        return this[Name.ToString()] == null || string.IsNullOrEmpty(this[Name.ToString()].ToString());
    }

    /// <summary>
    /// Each setting becomes an unnamed object entry whose children are its own ToJson items, and
    /// the whole list is saved as a JSON array.
    /// </summary>
    public string SaveToJson()
    {
        using (var Json = new Json())
        {
            foreach (ApplicationSetting Setting in this)
            {
                JsonItem Item = Json.Add("", "");
                Item.Type = DataType.Object;
                Item.Items = Setting.ToJson().ToArray();
            }

            return Json.SaveToJson(DataType.Array);
        }
    }

    public ApplicationSetting Get(Enum SettingBase)
    {
        return this[SettingBase.ToString()];
    }

    /// <summary>
    /// Returns the value text, or an empty string when the name is absent.
    /// </summary>
    public string GetString(Enum SettingBase)
    {
        if (this[SettingBase.ToString()] != null)
        {
            return this[SettingBase.ToString()].ToString();
        }

        return string.Empty;
    }

    public string GetString(string SettingBase)
    {
        if (this[SettingBase] != null)
        {
            return this[SettingBase].ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Matches settings by name. Settings present in both collections are compared through
    /// AdvCompare and appended. Those found only here are reported as Extra, carrying this
    /// collection's setting, and those found only in Other are reported as Deficit, carrying
    /// Other's setting.
    /// </summary>
    public AdvCompare Equals(ApplicationSettings Other)
    {
        AdvCompare Compare = new AdvCompare();
        foreach (ApplicationSetting Setting in Items)
        {
            ApplicationSetting OtherSetting = Other[Setting.SettingName];
            if (OtherSetting != null)
            {
                Compare.Append(new AdvCompare(Setting, OtherSetting));
            }
            else
            {
                Compare.Extra(new AdvCompareItem(Setting.SettingName, Setting, null));
            }
        }

        foreach (ApplicationSetting Setting in Other.Items)
        {
            if (this[Setting.SettingName] == null)
            {
                Compare.Deficit(new AdvCompareItem(Setting.SettingName, Setting, null));
            }
        }

        return Compare;
    }

    #region "Methods &Dispose"

    /// <summary>
    /// Disposes the list and clears the reference, after which Count is zero and enumeration yields
    /// nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }

        base.Dispose(true);
    }
    #endregion
}
