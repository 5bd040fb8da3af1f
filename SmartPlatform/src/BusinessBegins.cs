/// <summary>
/// 業者啟動項目集合
/// </summary>
public class BusinessBegins : BaseBegins
{
    /// <summary>
    /// 初始集合
    /// </summary>
    public BusinessBegins()
    {
    }

    /// <summary>
    /// 初始新集合
    /// </summary>
    /// <param name="Base">來源集合</param>
    public BusinessBegins(BaseBegins Base)
    {
        // Items are copied one by one through Add, so the new collection shares item instances
        // with the source.
        if (Base != null)
        {
            foreach (BaseBegin item in Base)
            {
                Add(item);
            }
        }
    }
}
