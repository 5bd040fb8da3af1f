/*
 * Draws a search filter form for an object and handles the posted form. Draw and Event hand off to
 * each other depending on whether BaseDetail holds a "_Filter" value. Without that value, the
 * filter is drawn as a form whose hidden "_Filter" input carries "true", so the posted form
 * returns with the key set. Event then turns the child fields into the object's search conditions
 * and runs the requested event or action. Draw calls Event only when the key is set, and Event
 * calls Draw only when it is not, so the two never call each other in a loop.
 */
namespace SmartPlatform;

/// <summary>
/// 过滤器对象
/// </summary>
public class HtmlObjectFilter : OrganismElement
{
    /// <summary>
    /// 过滤器构造函数
    /// </summary>
    public HtmlObjectFilter()
    {
        _Id = 94;
        _Name = OrganismType.ObjectFilter.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    #region function
    /// <summary>
    /// 绘制过滤器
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
        // A posted filter carries the hidden "_Filter" field added below, so this sends the
        // submission to Event instead of drawing the form again.
        if (BaseDetail["_Filter"] != null)
        {
            return Event(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        // A non-empty preset Value replaces the whole generated form and is returned unchanged.
        if (Item.Value != null && !Item.Value.IsNullOrEmpty())
        {
            return Item.Value;
        }
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            foreach (ObjectItem objectItem in Item.GetItems())
            {
                // Each filter field is given an empty option with an empty title, so a select can
                // show a blank choice.
                objectItem.AddAttribute(ItemAttribute.EmptyOption, true);
                objectItem.AddAttribute(ItemAttribute.EmptyTitle, "");
                objectItem.AddAttribute(ItemAttribute.EmptyTitle, "");
            }
        }
        using (AdvObjectItem _Object = new AdvObjectItem(Item))
        {
            // The wrapper is drawn as a form, so the buttons added below submit the filter fields
            // together.
            _Object.ElementId = (int)HtmlFormType.Form;
            string _ObjectUrl = Item.Action.ToString();
            // With no action on the item, the post goes to the object's own URL combined with the
            // default platform URL and "/ItemName/"; for example, an item named Orders gets
            // "/Orders/" as its last part. This happens only when RunOption.Object exists;
            // otherwise the URL stays empty.
            if (string.IsNullOrEmpty(_ObjectUrl) && RunOption.Object != null)
            {
                _ObjectUrl = UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), Application.DefaultPlatformUrl, "/" + Item.ItemName + "/");
            }
            _Object.Action = new ActionResult(_ObjectUrl);
            _Object.Class = Item.Class;
            if (_Object.Items == null) { _Object.Items = new AdvObjectItems(); }

            // This hidden field is what makes the next request reach Event; without it, every
            // submit would redraw the form.
            _Object.Items.AddInput(ComponentType.Hidden, "_Filter", "true");
            // All buttons go into one row of 12 columns, which is added to the form last.
            AdvObjectItem _Row = new AdvObjectItem(0, "");
            _Row.ElementId = (int)HtmlDivisionType.Row;
            _Row.AddAttribute(ItemAttribute.ColCount, "12");
            _Row.Items = new AdvObjectItems();
            // The target, target type and search action default to the main section, "page" and
            // "/search/", and an attribute on the item overrides each one. Preview and print reuse
            // the same target and type as search.
            string _Target = JavaScript.SectionMain;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
            {
                _Target = Item.GetAttribute(ItemAttribute.Ultra_Target);
            }
            string _TargetType = "page";
            if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
            {
                _TargetType = Item.GetAttribute(ItemAttribute.Ultra_Type);
            }
            string _Action = "/search/";
            if (Item.CheckAttribute(ItemAttribute.Ultra_Action))
            {
                _Action = Item.GetAttribute(ItemAttribute.Ultra_Action);
            }
            // Search is the only button that is also added when CheckAttribute passes for
            // _IsSearch, not just when its value reads as true; the other buttons need a true
            // value.
            if (Item.CheckAttribute(ItemAttribute._IsSearch) || Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsSearch)))
            {
                AdvObjectItem _Search = _Row.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
                _Search.Title = new AdvObjectPart(User.Title(Titles.Search));
                _Search.Class.Append(PlatformClass.sp_btn);
                _Search.Class.Append("sp-btn-search");
                _Search.Action = new ActionResult(_Action);
                _Search.AddAttribute(ItemAttribute.Ultra_Target, _Target);
                // The target type is lower-cased, so "Page" and "page" give the same attribute
                // value.
                _Search.AddAttribute(ItemAttribute.Ultra_Type, _TargetType.ToLower());
            }
            if (Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsPreview)))
            {
                AdvObjectItem _Preview = _Row.Items.Add("Preview", ComponentType.Button, HtmlButtonType.Form);
                _Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
                _Preview.Class.Append(PlatformClass.sp_btn);
                _Preview.Class.Append("sp-btn-preview");
                _Preview.Action = new ActionResult("/preview/");
                _Preview.AddAttribute(ItemAttribute.Ultra_Target, _Target);
                _Preview.AddAttribute(ItemAttribute.Ultra_Type, _TargetType.ToLower());
            }
            if (Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsPrint)))
            {
                AdvObjectItem _Print = _Row.Items.Add("Print", ComponentType.Button, HtmlButtonType.Form);
                _Print.Title = new AdvObjectPart(User.Title(Titles.Print));
                _Print.Class.Append(PlatformClass.sp_btn);
                _Print.Class.Append("sp-btn-print");
                _Print.Action = new ActionResult("/print/");
                _Print.AddAttribute(ItemAttribute.Ultra_Target, _Target);
                _Print.AddAttribute(ItemAttribute.Ultra_Type, _TargetType.ToLower());
            }
            if (Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsExport)))
            {
                AdvObjectItem _Export = _Row.Items.Add("Export", ComponentType.Button, HtmlButtonType.Form);
                _Export.Title = new AdvObjectPart(User.Title(Titles.Export));
                _Export.Class.Append(PlatformClass.sp_btn);
                _Export.Class.Append("sp-btn-export");
                _Export.Action = new ActionResult("/export/");
                // Export ignores the configured target and type, using an empty target with the
                // blank type.
                _Export.AddAttribute(ItemAttribute.Ultra_Target, "");
                _Export.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
            }
            _Object.Items.Add(_Row);
            return ElementCompiler.ParserObject(User, RunOption, _Object, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// 查询事件
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行选项</param>
    /// <param name="Item">对象元素</param>
    /// <param name="DrawOption">绘制选项</param>
    /// <param name="DataRow">数据行</param>
    /// <param name="BaseDetail">基础参数</param>
    /// <returns>封装后的数据</returns>
    public override ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Event repeats Draw's test so it can be called directly; without "_Filter" it falls back
        // to drawing the form.
        if (BaseDetail["_Filter"] != null)
        {
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem objectItem in Item.GetItems())
                {
                    // Every field is marked with the search location and ItemMatter 1 before
                    // AdvObjectConditions receives these items to build the object's conditions.
                    objectItem.AddAttribute(ItemAttribute.Location, "search");
                    objectItem.ItemMatter = 1;
                }
                if (RunOption.Object != null)
                {
                    RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Item.GetItems(),DrawOption,DataRow,BaseDetail);
                }
                // The handler name comes from DrawOption.Event. An event on the item wins, then an
                // action in the object's options; if neither exists, the miss is logged as a 404
                // and a not-found message is returned.
                if (Item.GetEvents() != null && Item.GetEvents()[DrawOption.Event] != null)
                {
                    return ObjectCompiler.RunObjectEvent(User, RunOption, Item.GetEvents(), DrawOption.Event, DataRow, BaseDetail, true);
                }
                else if (RunOption.Object != null && RunOption.Object.Options[DrawOption.Event] != null)
                {
                    return ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, DrawOption.Event, DataRow, BaseDetail, true);
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.ErrorEvent, ResultType.Error404, Application.Title(Titles.Action), Application.Message(Messages.ErrorNotFindAction), Application.Title(Titles.Action) + ":" + DrawOption.Event);
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                }
            }
            else
            {
                // A filter with no fields has nothing to build conditions from, so a
                // missing-parameter message is returned.
                return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
            }
        }
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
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

}
