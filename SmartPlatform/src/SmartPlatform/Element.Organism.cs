namespace SmartPlatform;
#region 对话有机体类
/// <summary>
/// 对话有机体类
/// </summary>
public class HtmlObjectChat : OrganismElement
{
    /// <summary>
    /// 对话有机体构造函数
    /// </summary>
    public HtmlObjectChat()
    {
        _Id = 91;
        _Name = OrganismType.ObjectChat.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    #region 方法函数
    /// <summary>
    /// 设置对话有机体
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行选项</param>
    /// <param name="Item">对象元素</param>
    /// <param name="DrawOption">绘制选项</param>
    /// <param name="DataRow">数据行</param>
    /// <param name="BaseDetail">基础参数</param>
    /// <returns>封装后的数据</returns>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (AdvObjectItem _Item = new AdvObjectItem("Chart", ComponentType.Chart))
        {
            return ElementCompiler.ParserObject(User, RunOption, _Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// 提示列表
    /// </summary>
    /// <returns>列表</returns>
    public override JsonList Options()
    {
        return null;
    }
    #endregion
    #region Dispose
    /// <summary>
    /// 释放资源 参数disposing指示如果调用了方法返回true，否则GC调用返回fales
    /// </summary>
    /// <param name="disposing">判断是否垃圾回收的值</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
#endregion
