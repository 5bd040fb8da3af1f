/*
 * Compares two option sets keyed by OptionName. Differences go to Message, and Sync marks are
 * written onto the Desc options. The static Compare checks one pair field by field. For options
 * holding items it uses ObjectCompareItems, so item trees under an option are compared too.
 */
using System;
using System.Text;

/// <summary>
/// 比較選項的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareOptions : AdvCompare
{
    internal ObjectCompareOptions(AdvObjectOptions Base, AdvObjectOptions Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // A count mismatch adds one "Option not Match" and skips all per-option work,
            // including Sync marks.
            if (NewCount != Base.Count)
            {
                Result.Append("Option not Match");
            }
            else
            {
                foreach (AdvObjectOption objectOption in Desc)
                {
                    if (Base[objectOption.OptionName] != null)
                    {
                        string Message = Compare(objectOption, Base[objectOption.OptionName], false);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            // A differing option appears as name<labels> and is marked Change. One
                            // missing from Base is marked Lack below.
                            Result.Append(objectOption.OptionName + "<" + Message + ">");
                            objectOption.Sync = new Sync(objectOption.OptionName, SyncType.Change, SyncStatus.NotEqual);
                        }
                    }
                    else
                    {
                        Result.Append("Item not find" + objectOption.OptionName);
                        objectOption.Sync = new Sync(objectOption.OptionName, SyncType.Lack, SyncStatus.NotEqual);
                    }
                }
            }
        }
        else
        {
            // With Base null or empty, any Desc option is a mismatch, while both empty appends
            // nothing.
            if (NewCount != 0)
            {
                Result.Append("Option not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一選項比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <param name="CheckOptionId"></param>
    /// <returns></returns>
    public static string Compare(AdvObjectOption Base, AdvObjectOption Desc, bool CheckOptionId)
    {
        // Labels start with an underscore and follow check order. For example, a differing value
        // and rule give "_Value_Rule". The value is compared as text ignoring case, so "ON" equals
        // "on".
        StringBuilder Result = new StringBuilder();
        if (Base.UltraItems != null)
        {
            if (!string.IsNullOrEmpty(new ObjectCompareUltra(Desc.UltraItems, Base.UltraItems).Message))
            {
                Result.Append("_Ultra");
            }
        }
        if (Desc.OptionName != Base.OptionName)
        {
            Result.Append("_Name");
        }
        if (!string.Equals(Desc.OptionValue.ToString(), Base.OptionValue.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            Result.Append("_Value");
        }
        if (Desc.OptionType != Base.OptionType)
        {
            Result.Append("_Type");
        }
        if (Desc.OptionStructure != Base.OptionStructure)
        {
            Result.Append("_Structure");
        }
        if (Desc.OptionRule != Base.OptionRule)
        {
            Result.Append("_Rule");
        }
        if (Desc.OptionDebug != Base.OptionDebug)
        {
            Result.Append("_Debug");
        }
        if (Desc.OptionLog != Base.OptionLog)
        {
            Result.Append("_SaveLog");
        }
        if (Desc.OptionSecure != Base.OptionSecure)
        {
            Result.Append("_Secured");
        }
        if (Desc.OptionNote != Base.OptionNote)
        {
            Result.Append("_Note");
        }
        // Items are checked only when Desc has them, and any nested item message collapses to the
        // single label _Items.
        if (Desc.Items != null)
        {
            if (!string.IsNullOrEmpty(new ObjectCompareItems(Desc.Items, Base.Items).Message))
            {
                Result.Append("_Items");
            }
        }
        return Result.ToString();
    }
}
