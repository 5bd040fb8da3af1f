/*
 * Compares two parameter sets keyed by ParameterName and stores the appended differences in
 * Message, without setting Sync marks. Counts are checked first. Then each Desc parameter found in
 * Base is compared by name, value and type.
 */
using System.Text;

/// <summary>
/// 比較參數的相同(兩個設定物件比較)
/// </summary>
internal class ObjectCompareParameters : AdvCompare
{
    internal ObjectCompareParameters(AdvObjectParameters Base, AdvObjectParameters Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // Unequal counts add one "Parameter not Match" and no per-parameter detail.
            if (NewCount != Base.Count)
            {
                Result.Append("Parameter not Match");
            }
            else
            {
                foreach (AdvObjectParameter objectParameter in Desc)
                {
                    if (Base[objectParameter.ParameterName] != null)
                    {
                        string Message = Compare(objectParameter, Base[objectParameter.ParameterName]);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            // Only parameters with differences add text, in the form name<labels>.
                            Result.Append(objectParameter.ParameterName + "<" + Message + ">");
                        }
                    }
                    else
                    {
                        Result.Append("Item not find" + objectParameter.ParameterName);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Parameter not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一選項參數比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    internal string Compare(AdvObjectParameter Base, AdvObjectParameter Desc)
    {
        // Labels start with a hyphen in check order. For example, a differing value and type give
        // "-Value-FieldType".
        StringBuilder Result = new StringBuilder();
        if (Desc.ParameterName != Base.ParameterName)
        {
            Result.Append("-Name");
        }
        if (Desc.ParameterValue != Base.ParameterValue)
        {
            Result.Append("-Value");
        }
        if (Desc.ParameterType != Base.ParameterType)
        {
            Result.Append("-FieldType");
        }
        return Result.ToString();
    }
}
