/*
 * Compares the items of two parts by ItemName, handing each pair to ObjectCompareItems.Compare,
 * and stores the appended differences in Message. Counts are checked first. When both counts are
 * zero, the parts' text forms decide the result.
 */
using System;

/// <summary>
/// 比較標題項目的相同(兩個設定物件比較)
/// </summary>
public class ObjectComparePart : AdvCompare
{
    internal ObjectComparePart(AdvObjectPart Base, AdvObjectPart Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            if (NewCount != Base.Count)
            {
                Result.Append("Rule not Match");
            }
            else
            {
                foreach (AdvObjectItem item in Desc)
                {
                    if (Base[item.ItemName] != null)
                    {
                        // Item differences are appended without the item's name, and no Sync marks
                        // are set here.
                        Result.Append(ObjectCompareItems.Compare(item, Base[item.ItemName], false));
                    }
                    else
                    {
                        Result.Append("Item not find" + item.ItemName);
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
                // Reaching here means both counts are zero. A null Base or Desc compares as
                // null text.
                if (!String.Equals(Base == null ? null : Base.ToString(), Desc == null ? null : Desc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Result.Append("Item not Equal");
                }
            }

        }

        base.Message = Result.ToString();
    }

}
