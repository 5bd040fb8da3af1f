/*
 * Keeps a process-wide registry of supported languages keyed by numeric id; Initial fills it, and
 * the lookup methods and ToData read it. The registry is a static SortedDictionary, so every
 * enumeration runs in ascending id order. Initial must run before lookups see any entries; until
 * then GetbyCode and GetByName return Default and GetById returns null. Default is a separate
 * English instance, not the one stored under id 9.
 */
using System;
using System.Collections.Generic;

public static class LanguagePlatform
{
    public static void Initial()
    {
        Add(1, "Arabic", "العربية", "ar", true, CalendarType.Gregorian);
        Add(9, "English", "English", "en", false, CalendarType.Standard);
        Add(10, "Spanish", "español", "es", false, CalendarType.Standard);
        Add(12, "French", "français", "fr", false, CalendarType.Standard);
        Add(25, "Russian", "русский", "ru", false, CalendarType.Standard);
        Add(31, "Turkish", "Türkçe", "tr", false, CalendarType.Standard);
        Add(41, "Persian", "فارسی", "fa", true, CalendarType.PersianSolar);
        Add(146, "kurdish", "کردی", "ku", true, CalendarType.Standard);
    }

    /// <summary>
    /// Duplicate ids are ignored, so a second Initial call or a repeated Add leaves the first
    /// registration in place instead of throwing.
    /// </summary>
    public static void Add(int Id, String Name, String DisplayName, String IsoCode, bool IsRightToLeft, CalendarType CalendarType)
    {
        if (!Items.ContainsKey(Id))
        {
            Items.Add(Id, new Language(Id, Name, DisplayName, IsoCode, IsRightToLeft, CalendarType));
        }
    }

    public static Language Default = new Language(9, "English", "English", "en", false, CalendarType.Standard);
    static SortedDictionary<int, Language> Items = new SortedDictionary<int, Language>();

    public static int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// Linear scan in ascending id order with a case-insensitive match on the ISO code, so "EN"
    /// finds English. An unknown or null code returns Default rather than null, unlike GetById.
    /// </summary>
    public static Language GetbyCode(string IsoCode)
    {
        if (Items != null)
        {
            foreach (Language Language in Items.Values)
            {
                if (string.Equals(Language.LanguageCode, IsoCode, System.StringComparison.OrdinalIgnoreCase))
                {
                    return Language;
                }
            }
        }
        return Default;
    }

    public static Language GetByName(string Name)
    {
        if (Items != null)
        {
            foreach (Language Language in Items.Values)
            {
                if (string.Equals(Language.LanguageName, Name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return Language;
                }
            }
        }
        return Default;
    }

    /// <summary>
    /// Returns null, not Default, when the id is unregistered, so callers must check the result.
    /// </summary>
    public static Language GetById(int Id)
    {
        if (Items.ContainsKey(Id))
        {
            return Items[Id];
        }
        return null;
    }

    /// <summary>
    /// Flattens the registry into rows in id order. "index" is the zero-based row position, and Iso
    /// and Code both carry the same ISO code. A failure is logged and reported through SaveError
    /// instead of being thrown; in that case Table may hold only the rows added before it.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        int Index = 0;
        AdvData Data = new AdvData();
        try
        {
            foreach (Language DataItem in Items.Values)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("index", Index);
                Row.Add("Id", DataItem.LanguageId);
                Row.Add("Name", DataItem.LanguageName);
                Row.Add("Title", DataItem.LanguageTitle);
                Row.Add("Iso", DataItem.LanguageCode);
                Row.Add("Code", DataItem.LanguageCode);
                Row.Add("IsRightToLeft", DataItem.IsRightToLeft);
                Row.Add("CalendarType", DataItem.CalendarType.ToString());
                Data.Table.Add(Row);
                Index++;
            }
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Database, ResultType.Error, "", "Language to Data", E.Message);
            Data.SqlResult.ResultType = ResultType.SaveError;
        }
        return Data;
    }
}
