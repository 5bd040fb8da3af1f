namespace SmartPlatform;

/// <summary>
/// 流程对象
/// </summary>
public static class ElementUltra
{
    #region 调整方法
    /// <summary>
    /// 鼠标单击事件
    /// </summary>
    /// <param name="Action">提交路径</param>
    /// <returns>结果</returns>
    public static HtmlUltra Click(string Action)
    {
        return new HtmlUltra(@"click(" + Action + ");");
    }
    /// <summary>
    /// 参数连接
    /// </summary> 
    /// <param name="DescId">来源元素</param>
    /// <param name="Url">提交路径</param>
    /// <param name="Param">自定义参数</param>
    /// <returns>结果</returns>
    public static HtmlUltra CreateLink(string DescId, string Url, string Param, string Option)
    {
        return new HtmlUltra(@"change(link('" + DescId + "','" + Code.UltraUrl(Url) + "','" + Code.UltraUrl(Param) + "', '" + Code.UltraUrl(Option) + "'));");
    }
    /// <summary>
    /// 表单提交事件
    /// </summary>
    /// <param name="DescId">目标元素</param>
    /// <param name="Url">提交路径</param>
    /// <param name="Param">自定义参数</param>
    /// <returns>结果</returns>
    public static HtmlUltra CreateBlur(string DescId, string Url, string Param)
    {
        return new HtmlUltra(@"blur(run('" + Code.UltraUrl(Url) + "','" + DescId + "','" + Code.UltraUrl(Param) + "'));");
    }
    /// <summary>
    /// 字段验证事件
    /// </summary>
    /// <param name="DescId">目标元素</param>
    /// <param name="Url">验证路径</param>
    /// <param name="Param">自定义参数</param>
    /// <returns>结果</returns>
    public static HtmlUltra CreateValidate(string DescId, string Url, string Param)
    {
        return new HtmlUltra(@"blur(validate('" + Code.UltraUrl(Url) + "','" + DescId + "','" + Code.UltraUrl(Param) + "'));");
    }
    /// <summary>
    /// 元素赋值事件
    /// </summary>
    /// <param name="DescId">目标元素</param>
    /// <param name="Source">来源元素</param>
    /// <param name="success">成功回调</param>
    /// <returns></returns>
    public static HtmlUltra CreateSet(string DescId, string Source, string success)
    {
        return new HtmlUltra(@"click(set('" + DescId + "','" + Source + "','" + success + "'));");
    }
    /// <summary>
    /// 关闭窗口属性
    /// </summary>
    /// <param name="Dialog">窗口名称</param>
    /// <returns>结果</returns>
    public static HtmlUltra ClickCloseDialog(string Dialog = "all")
    {
        return new HtmlUltra(@"click(close('" + Dialog + "'));");
    }
    /// <summary>
    /// 关闭指定窗口
    /// </summary>
    /// <param name="Dialog">窗口名称</param>
    /// <returns>结果</returns>
    public static HtmlUltra CloseDialog(string Dialog = "all")
    {
        return new HtmlUltra(@"close('" + Dialog + "');");
    }
    #endregion
}
