/*
 * Compares two rule sets matched by RuleCode and stores the differences in Message. After a count
 * check, each Desc rule is found in Base with GetByCode and compared by Compare.
 */
using System;
using System.Text;

/// <summary>
/// 比較規則的相同(兩個規則物件比較)
/// </summary>
public class ObjectCompareRule : AdvCompare
{
    public ObjectCompareRule(AdvRules Base, AdvRules Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // Unequal counts add a single "Rule not Match" and skip the per-rule checks.
            if (NewCount != Base.Count)
            {
                Result.Append("Rule not Match");
            }
            else
            {
                foreach (AdvRule itemRule in Desc)
                {
                    if (Base.GetByCode(itemRule.RuleCode) != null)
                    {
                        Result.Append(Compare(itemRule, Base.GetByCode(itemRule.RuleCode)));
                    }
                    else
                    {
                        Result.Append("Item not find" + itemRule.RuleCode);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Item not Match");
            }
            else
            {
                // With no rules on either side, the sets are compared by their text form, ignoring
                // case. A null side counts as different from a non-null side.
                if (!String.Equals(Base == null ? null : Base.ToString(), Desc == null ? null : Desc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Result.Append("Item not Equal");
                }
            }
        }
        base.Message = Result.ToString();
    }

    public string Compare(AdvRule Base, AdvRule Desc)
    {
        StringBuilder Result = new StringBuilder();
        // Only CanUse is checked, so two rules that differ in anything else still give an empty
        // string. A differing flag gives "-CanUse".
        if (Desc.CanUse != Base.CanUse)
        {
            Result.Append("-CanUse");
        }
        return Result.ToString();
    }
}
