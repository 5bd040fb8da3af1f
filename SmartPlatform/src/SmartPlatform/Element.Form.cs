/*
 * Handles a detail form element. Draw takes the action name from ActionType and hands it to Event.
 * Event either performs insert, edit, delete, cancel, save or catch through ObjectDetailCompiler
 * and the item's events, or renders the form with HtmlForm. Insert, edit and delete take
 * BaseDetail by ref, so after success the form drawn afterwards sees whatever they set.
 */
namespace SmartPlatform;
/// <summary>
/// 明细有机体类
/// </summary>
public class HtmlObjectDetail : OrganismElement
{
    /// <summary>
    /// 明细有机体构造函数
    /// </summary>
    public HtmlObjectDetail()
    {
        _Id = 98;
        _Name = OrganismType.ObjectDetail.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        // Lists the four HtmlObjectDetailType names as this element's types.
        _Types = new string[]
        {
            HtmlObjectDetailType.Form.ToString(),
            HtmlObjectDetailType.NoContainer.ToString(),
            HtmlObjectDetailType.Ultra_Form.ToString(),
            HtmlObjectDetailType.Division.ToString(),
        };
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    #region 方法函数
    /// <summary>
    /// 设置明细有机体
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
        // Overwrites any event already in DrawOption, so Draw always acts on what ActionType reads
        // from the user, run option and BaseDetail.
        DrawOption.Event = this.ActionType(User, RunOption, BaseDetail);

        return Event(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// 表单事件
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行选项</param>
    /// <param name="Item">对象元素</param>
    /// <param name="DrawOption">绘制选项</param>
    /// <param name="DataRow">数据行</param>
    /// <param name="BaseDetail">基础参数</param>
    /// <returns>结果</returns>
    public override ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The node key is the object's query, or empty when no object is bound.
        string _NodeKey = string.Empty;
        if (RunOption.Object != null)
        {
            _NodeKey = RunOption.Object.ObjectQuery;
        }
        string _Msg;
        // Event must not be null because it is lower-cased here; matching ignores case, so "Edit"
        // reaches the edit case.
        switch (DrawOption.Event.ToLower())
        {
            case "insert":
            // An empty event counts as insert, so a draw with no action name goes through
            // InsertForm before the form is shown.
            case "":
                if (!ObjectDetailCompiler.InsertForm(User, RunOption, Item, _NodeKey, ref BaseDetail, out _Msg))
                {
                    return new ActionResult(_Msg);
                }
                // After a successful insert, edit or delete, the switch breaks and the form is
                // drawn; a failure returns the compiler's message instead.
                break;
            // Edit, delete and save read RunOption.Object.Options, so they need an object in the
            // run option, unlike insert.
            case "edit":
                if (!ObjectDetailCompiler.EditForm(User, RunOption, Item, RunOption.Object.Options, _NodeKey, ref BaseDetail, out _Msg))
                {
                    return new ActionResult(_Msg);
                }
                break;
            case "delete":
                if (!ObjectDetailCompiler.DeleteForm(User, RunOption, Item, RunOption.Object.Options, _NodeKey, ref BaseDetail, out _Msg))
                {
                    return new ActionResult(_Msg);
                }
                break;
            case "cancel":
                if (Item.CheckEvent(ObjectEvent.OnCancel))
                {
                    return RunEvent(User, RunOption, Item.GetEvents(), ObjectEvent.OnCancel, BaseDetail);
                }
                else
                {
                    return new ActionResult(User.Title(Titles.Cancel));
                }
            case "save":
                // Save returns SaveForm's result as text and never draws the form; it passes an
                // empty string where the other cases pass _NodeKey.
                return new ActionResult(ObjectDetailCompiler.SaveForm(User, RunOption, Item, RunOption.Object.Options, "", BaseDetail).ToString());
            case "catch":
                return new ActionResult(ResultType.True);
        }
        // Any event not listed above also reaches here and simply draws the form.
        using (HtmlForm _HtmlForm = new HtmlForm())
        {
            return _HtmlForm.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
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
        // Marks the element disposed once, then calls the base with true whatever disposing was.
        base.Dispose(true);
    }
    #endregion
}
