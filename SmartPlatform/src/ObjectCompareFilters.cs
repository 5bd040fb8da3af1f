/*
 * Compares two filter sets matched by filter name and stores the appended differences in Message.
 * Unlike the event and option comparers, it sets no Sync marks. The constructor checks counts
 * first. Only when the counts are equal does it run Compare for each Desc filter found in Base.
 */
using System.Text;

/// <summary>
/// 比較過濾條件的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareFilters : AdvCompare
{
    public ObjectCompareFilters(AdvObjectFilters Base, AdvObjectFilters Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // A count mismatch adds a single "Filter not Match", and the filters are then not
            // compared one by one.
            if (NewCount != Base.Count)
            {
                Result.Append("Filter not Match");
            }
            else
            {
                foreach (AdvObjectFilter objectOption in Desc)
                {
                    if (Base[objectOption.FilterName] != null)
                    {
                        // Per-filter labels go in without the filter's name, so the message shows
                        // which fields differ but not which filter they belong to.
                        Result.Append(Compare(objectOption, Base[objectOption.FilterName]));
                    }
                    else
                    {
                        Result.Append("Item not find" + objectOption.FilterName);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Filter not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一過濾條件比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    public string Compare(AdvObjectFilter Base, AdvObjectFilter Desc)
    {
        // Labels have no separator: a differing title and order give "TitleOrder". FilterCode,
        // ObjectId and FilterRule play no part in the result.
        StringBuilder Result = new StringBuilder();
        if (Desc.FilterName != Base.FilterName)
        {
            Result.Append("Name");
        }
        if (Desc.FilterImg != Base.FilterImg)
        {
            Result.Append("Image");
        }
        if (Desc.FilterTitle != Base.FilterTitle)
        {
            Result.Append("Title");
        }
        if (Desc.FilterValue != Base.FilterValue)
        {
            Result.Append("Value");
        }
        if (Desc.FilterOrder != Base.FilterOrder)
        {
            Result.Append("Order");
        }
        if (Desc.FilterDefault != Base.FilterDefault)
        {
            Result.Append("Default");
        }
        if (Desc.FilterType != Base.FilterType)
        {
            Result.Append("FilterType");
        }
        if (Desc.FilterKind != Base.FilterKind)
        {
            Result.Append("FilterKind");
        }
        return Result.ToString();
    }
}
