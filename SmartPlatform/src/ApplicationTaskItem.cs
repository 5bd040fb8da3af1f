/// <summary>
/// 應用程式執行子工作任務
/// </summary>
public class ApplicationTaskItem : BaseTaskItem
{
    /// <summary>
    /// 初始化新實例
    /// </summary>
    public ApplicationTaskItem()
    {

    }
}
