/*
 * Compares two help sets keyed by HelpCode and stores the appended differences in Message, which
 * callers read as no difference when empty. Counts are checked first. When they are equal, each
 * Desc help is looked up in Base and compared; sets that differ only in count get one message and
 * no per-help detail.
 */
using System.Text;

/// <summary>
/// 比較提示項目的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareHelps : AdvCompare
{
    public ObjectCompareHelps(AdvObjectHelps Base, AdvObjectHelps Desc)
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
                Result.Append("Filter not Match");
            }
            else
            {
                foreach (AdvObjectHelp help in Desc)
                {
                    if (Base[help.HelpCode] != null)
                    {
                        // Only HelpImage and HelpTitle are compared. A difference in both yields
                        // "ImageTitle" with no help code attached, so two helps with the same code
                        // cannot be told apart in the message.
                        Result.Append(Compare(help, Base[help.HelpCode]));
                    }
                    else
                    {
                        Result.Append("Item not find" + help.HelpCode);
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
    /// 單一提示項目比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    public string Compare(AdvObjectHelp Base, AdvObjectHelp Desc)
    {
        StringBuilder Result = new StringBuilder();
        if (Desc.HelpImage != Base.HelpImage)
        {
            Result.Append("Image");
        }
        if (Desc.HelpTitle != Base.HelpTitle)
        {
            Result.Append("Title");
        }
        return Result.ToString();
    }
}
