/*
 * Compares two JSON lists by entry name, comparing each value's text form while ignoring case, and
 * stores the differences in Message.
 */
using System;

public class ObjectCompareList : AdvCompare

{
    public ObjectCompareList(JsonList Base, JsonList Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // A count mismatch sets Message and returns at once, skipping the per-entry loop.
            if (NewCount != Base.Count)
            {
                Result.Append("Rule not Match");
                base.Message = Result.ToString();
                return;
            }
            foreach (JsonItem item in Desc)
            {
                if (Base[item.Name] != null)
                {
                    // Values such as "Yes" and "yes" count as equal here. Entries missing from
                    // Base are reported by the item's text form.
                    if (!String.Equals(Base[item.Name].ToString(), Desc[item.Name].ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Result.Append("Item Chnage " + item);
                    }
                }
                else
                {
                    Result.Append("Item not find" + item);
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Item not Match");
            }
        }
        base.Message = Result.ToString();
    }
}
