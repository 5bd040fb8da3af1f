/*
 * Compares two rule-item sets keyed by RuleName and stores the appended differences in Message.
 * Each Desc item found in Base is checked by Compare, whose nested Rules go through
 * ObjectCompareRule. The comparison therefore reaches down to each nested rule's CanUse flag.
 */
using System.Text;

/// <summary>
/// 比較規則項目的相同(兩個設定物件比較)
/// </summary>
internal class ObjectCompareRules : AdvCompare
{
    internal ObjectCompareRules(AdvObjectRules Base, AdvObjectRules Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // Unequal counts add one "Rule not Match" with no per-item detail.
            if (NewCount != Base.Count)
            {
                Result.Append("Rule not Match");
            }
            else
            {
                foreach (AdvObjectRule objectRule in Desc)
                {
                    if (Base[objectRule.RuleName] != null)
                    {
                        // Differences are appended without the rule name, so several items can run
                        // together in one string.
                        Result.Append(Compare(objectRule, Base[objectRule.RuleName]));
                    }
                    else
                    {
                        Result.Append("Item not find" + objectRule.RuleName);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Rule not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一規則項目比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    internal string Compare(AdvObjectRule Base, AdvObjectRule Desc)
    {
        StringBuilder Result = new StringBuilder();
        // Labels start with a hyphen, except the nested-rules label _Rules. For example, a
        // differing title and type give "-Title-Type".
        if (Desc.RuleName != Base.RuleName)
        {
            Result.Append("-Name");
        }
        if (Desc.RuleTitle != Base.RuleTitle)
        {
            Result.Append("-Title");
        }
        if (Desc.RuleDefault != Base.RuleDefault)
        {
            Result.Append("-Default");
        }
        if (Desc.RuleValue != Base.RuleValue)
        {
            Result.Append("-Value");
        }
        if (Desc.RuleType != Base.RuleType)
        {
            Result.Append("-Type");
        }
        if (Desc.RuleNote != Base.RuleNote)
        {
            Result.Append("-Note");
        }
        // Nested rules are checked only when Desc has them, and any nested message collapses to
        // _Rules.
        if (Desc.Rules != null)
        {
            ObjectCompareRule ComparedRules = new ObjectCompareRule(Desc.Rules, Base.Rules);
            if (!string.IsNullOrEmpty(ComparedRules.Message))
            {
                Result.Append("_Rules");
            }
        }
        return Result.ToString();
    }
}
