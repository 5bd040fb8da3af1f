using System;

public class ObjectCompareImage : AdvCompare
{
    /// <summary>
    /// The constructor compares two image item sets by ItemName, using the item comparer for each
    /// entry.
    /// </summary>
    public ObjectCompareImage(AdvObjectImage Base, AdvObjectImage Desc)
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
                // Both sides have zero entries here, so they are compared by their text form. Base
                // or Desc may be null at this point; a null side counts as an empty set.
                if (Base != null && Desc != null && !String.Equals(Base.ToString(), Desc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Result.Append("Item not Equal");
                }
            }
        }
        base.Message = Result.ToString();
    }
}
