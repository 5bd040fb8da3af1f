/*
 * Renders a diagram element as a fixed nest of div tags, registered under element id 100 with the
 * edit, delete, save and cancel actions. Its innermost div, with id divSvg, receives the rendered
 * child items. It offers no prompt list, and its setting step reports success without doing
 * anything else.
 */
namespace SmartPlatform;
#region 图表类
public class HtmlObjectDiagram : OrganismElement
{
    #region 构造函数
    /// <summary>
    /// 图表构造函数
    /// </summary>
    public HtmlObjectDiagram()
    {
        _Id = 100;
        _Name = OrganismType.ObjectDiagram.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }
    #endregion
    #region 动作方法
    /// <summary>
    /// 图表拖动外容器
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
        // The outer tag carries the drop class. Inside it, a container holds an empty back div
        // first and then the divSvg host, so the back div always comes before the host in document
        // order.
        using (HtmlTag _Diagram = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            _Diagram.Class.Append("sp-svg-drop");
            HtmlTag _Svg = _Diagram.Add(Item.Id.ToString(), "div");
            _Svg.Class.Append("sp-svg-container");
            _Svg.Add(Item.Id.ToString(), "div").Class.Append("sp-svg-back");
            HtmlTag _Div = _Svg.Add(Item.Id.ToString(), "div");
            _Div.Id = "divSvg";
            // Child items are parsed only when there is at least one; otherwise divSvg stays empty
            // but the whole frame is still drawn.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                _Div.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(_Diagram.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// 提示列表
    /// </summary>
    /// <returns>列表</returns>
    public override JsonList Options()
    {
        // Returning null means this element offers no prompt list.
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
        // Marks the element disposed once, then calls the base with true whatever disposing was.
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
    #region 其它方法
    /// <summary>
    /// 返回配置选项
    /// </summary>
    internal ActionResult Setting(AdvUser user, RunOption runOption, UltraObjectAdvance ultraObjectAdvance, Parameters baseDetail)
    {
        // All arguments are ignored and the result is always True.
        return new ActionResult(ResultType.True);
    }
    #endregion
}
#endregion
