/*
 * Compares two setting sets keyed by SettingName and stores the appended differences in Message.
 * Counts are checked first. Then each Desc setting found in Base is compared by the static
 * Compare. None of this sets Sync marks.
 */
using System.Text;

/// <summary>
/// 比較設定項目的相同(兩個設定物件比較)
/// </summary>
internal class ObjectCompareSettings : AdvCompare
{
    internal ObjectCompareSettings(AdvObjectSettings Base, AdvObjectSettings Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // Unequal counts add one "Setting not Match" and no per-setting detail.
            if (NewCount != Base.Count)
            {
                Result.Append("Setting not Match");
            }
            else
            {
                foreach (AdvObjectSetting objectOption in Desc)
                {
                    if (Base[objectOption.SettingName] != null)
                    {
                        // Per-setting labels are appended without the setting name, so two
                        // differing settings run together.
                        Result.Append(Compare(objectOption, Base[objectOption.SettingName]));
                    }
                    else
                    {
                        // A Desc setting absent from Base is named after a space, for example
                        // "Setting not find Size".
                        Result.Append("Setting not find " + objectOption.SettingName);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Setting not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 兩設定是否相同
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    internal static string Compare(AdvObjectSetting Base, AdvObjectSetting Desc)
    {
        StringBuilder Result = new StringBuilder();
        // A null Base returns an empty string, which callers read as no difference.
        if (Base != null)
        {
            // Labels are joined with no separator. For example, a differing title and rule give
            // "TitleRule".
            if (Desc.SettingType != Base.SettingType)
            {
                Result.Append("Type");
            }
            if (Desc.SettingName != Base.SettingName)
            {
                Result.Append("Name");
            }
            if (Desc.SettingTitle != Base.SettingTitle)
            {
                Result.Append("Title");
            }
            if (Desc.SettingValue != Base.SettingValue)
            {
                Result.Append("Value");
            }
            if (Desc.SettingNote != Base.SettingNote)
            {
                Result.Append("Note");
            }
            if (Desc.SettingDefault != Base.SettingDefault)
            {
                Result.Append("Default");
            }
            if (Desc.SettingRule != Base.SettingRule)
            {
                Result.Append("Rule");
            }
        }
        return Result.ToString();
    }
}
