/*
 * Defines three layout elements and their abstract base. The horizontal (id 202) and vertical (id
 * 201) layouts build the same tree of AdvObjectItems: a flex wrapper with a title label, then one
 * row per child holding a link that wraps the child's picture and title. They differ only in
 * passing that tree to ElementCompiler.Compile or to ParserObject. The split layout (id 203)
 * writes its own tags, putting the first child's title and note in a left pane and the drawn
 * second child in a body pane. LayoutElement gives all three a null ToJson and an Event that just
 * redraws.
 */
namespace SmartPlatform;

#region 横向布局元素
/// <summary>
/// 横布局元素类
/// </summary>
internal class HtmlHorizontalLayout : LayoutElement
{
    /// <summary>
    /// 横布局元素构造函数
    /// </summary>
    public HtmlHorizontalLayout()
    {
        // Elements.Add keeps the last element added under an id, so any other element using 202
        // would replace this one in the table.
        _Id = 202;
        _Name = LayoutElementType.HorizontalLayout.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Horizontal.png";
        // Read-only use is tied to the "disabled" attribute named by _ReadOnlyAttribute.
        _Attributes = new ComponentAttribute[] {
          ComponentAttribute.Class,
          ComponentAttribute.Style,
          ComponentAttribute.Readonly,
          ComponentAttribute.Disable
      };
        _ReadOnlyAttribute = "disabled";
    }

    #region 方法函数
    /// <summary>
    /// 横向布局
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

        // The tree is made of AdvObjectItems typed as division, label, link and picture, and the
        // whole wrapper is compiled at the end, not drawn tag by tag.
        using (AdvObjectItem wrapper = new AdvObjectItem("wrapper", ComponentType.Division))
        {
            wrapper.Items = new AdvObjectItems();
            wrapper.Class.Append("sp-d-flex sp-flex-column sp-center");

            AdvObjectItem content = wrapper.Items.Add("Content", ComponentType.Division);
            content.Items = new AdvObjectItems();
            content.Class.Append("main-content");
            AdvObjectItem title = content.Items.Add("Title", ComponentType.Label);
            // The title comes from the layout item itself and is resolved before the child check
            // below.
            title.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            title.Class.Append("sp-fw-500 sp-t-4");
            if (Item != null && Item.GetItems() != null)
            {
                // The body is named after the item with "Body" appended; for example, item "Nav"
                // gives "NavBody". It is added only when the child list is not null, and an empty
                // list gives an empty body.
                AdvObjectItem body = wrapper.Items.Add(Item.ItemName + "Body", ComponentType.Division);
                body.Items = new AdvObjectItems();
                foreach (ObjectItem objectItem in Item.GetItems())
                {
                    // Each child becomes one row named after it, with flex classes that spread its
                    // content across the row and a top margin.
                    AdvObjectItem _row = body.Items.Add(objectItem.ItemName, ComponentType.Division);
                    _row.Items = new AdvObjectItems();
                    _row.Class.Append("sp-d-flex sp-justify-between sp-mt-5");
                // The link takes the child's action and title and wraps the child's image as an
                // Image-type picture, followed by a label with the child's resolved title. The
                // title therefore serves as the link's title and as visible text.
                AdvObjectItem value = _row.Items.Add("Link", ComponentType.Link);
                   value.Action = objectItem.Action;
                 value.Class.Append("sp-mt-3 sp-font-normal sp-fw-600");
                value.Title = objectItem.Title;
                value.Items = new AdvObjectItems();
                AdvObjectItem icon = value.Items.Add("Picture", ComponentType.Picture);
                icon.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                icon.Image = objectItem.Image;
                icon.Title = objectItem.Title;
                AdvObjectItem itemLabel= value.Items.Add("Label", ComponentType.Label);
                itemLabel.Value = new ActionResult(objectItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            // Unlike the vertical layout, this tree is passed to ElementCompiler.Compile.
            return ElementCompiler.Compile(User, RunOption, wrapper, DrawOption, DataRow, BaseDetail);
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
        // Marks the element disposed once, then calls the base with true whatever disposing was.
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
#endregion
#region 注意布局元素
/// <summary>
/// 注意布局元素类
/// </summary>
internal class HtmlSplit : LayoutElement
{
    /// <summary>
    /// 注意布局元素构造函数
    /// </summary>
    public HtmlSplit()
    {
        _Id = 203;
        // The element is registered under the NoteLayout name, so getByName finds it only by
        // "NoteLayout".
        _Name = LayoutElementType.NoteLayout.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Note.png";
        _Attributes = new ComponentAttribute[] {
          ComponentAttribute.Class,
          ComponentAttribute.Style,
          ComponentAttribute.Readonly,
          ComponentAttribute.Disable
      };
        _ReadOnlyAttribute = "disabled";
    }

    #region 方法函数
    /// <summary>
    /// 注意布局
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
        using (HtmlTag _Split = new HtmlTag(Item.Id.ToString(), "split", ""))
        {
            // The tag's Id is set to the item's resolved name, using the data row and base detail.
            _Split.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            //写入Class
            _Split.Class.Append("sp-split");
            //判断是否存在样式
            if (!Item.Class.IsNullOrEmpty())
            {
                // Class and style strings are compiled by ShortCodes against the data row and base
                // detail before being appended, and only when they are non-empty.
                _Split.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            //判断是否存在样式
            if (!Item.Style.IsNullOrEmpty())
            {
                _Split.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }
            // Only the first two children are used: index 0 fills the left pane and index 1 the
            // body, and any further children are not drawn. Each pane is added only when
            // GetByIndex returns an item.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                ObjectItem _Subitem1 = Item.GetItems().GetByIndex(0);
                if (_Subitem1 != null)
                {
                    #region 左侧容器
                    HtmlTag _Split_left = _Split.Add(Item.Id.ToString(), "split-left");
                    _Split_left.Class.Append("sp-split-left");
                    // Both panes get sm-c-12, followed by any ClassContainer classes set on their
                    // child.
                    _Split_left.Class.Append("sm-c-12");
                    if (_Subitem1.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        _Split_left.Class.Append(_Subitem1.GetAttribute(ItemAttribute.ClassContainer));
                    }
                    // A child with an action gets its h2 title inside an anchor to that action;
                    // without one, the h2 sits directly in the left pane.
                    if (_Subitem1.Action != null && !_Subitem1.Action.IsNullOrEmpty())
                    {
                    HtmlTag divA = _Split_left.AddTagA(Item.Id.ToString(), _Subitem1.Action.ToString()); ;
                    HtmlTag _Split_title = divA.Add(Item.Id.ToString(), "h2");
                    _Split_title.Class.Append("sp-split-title");
                    _Split_title.InnerHtml.Append(_Subitem1.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }else
                    {
                    HtmlTag _Split_title = _Split_left.Add(Item.Id.ToString(), "h2");
                    _Split_title.Class.Append("sp-split-title");
                    _Split_title.InnerHtml.Append(_Subitem1.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                    HtmlTag _Split_note = _Split_left.Add(Item.Id.ToString(), "p");
                    _Split_note.Class.Append("sp-split-note");
                    // The note paragraph takes the first child's Value as it is, with no
                    // ShortCodes compile.
                    _Split_note.InnerHtml.Append(_Subitem1.Value);
                    #endregion
                }
                ObjectItem _Subitem2 = Item.GetItems().GetByIndex(1);
                if (_Subitem2 != null)
                {
                    #region 右侧内容
                    HtmlTag _Split_boby = _Split.Add(Item.Id.ToString(), "split-body");
                    _Split_boby.Class.Append("sp-split-body");
                    _Split_boby.Class.Append("sm-c-12");
                    if (_Subitem2.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        _Split_boby.Class.Append(_Subitem2.GetAttribute(ItemAttribute.ClassContainer));
                    }
                     // The second child is drawn in full by ElementCompiler.ParserObject, so it
                     // can be any element type.
                     _Split_boby.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, _Subitem2, DrawOption, DataRow, BaseDetail));
                    #endregion
                }
            }

            // The split's tag tree is drawn once, here, after both panes are in place.
            return new ActionResult(_Split.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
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

#region 纵向布局元素
/// <summary>
/// 纵布局元素类
/// </summary>
internal class HtmlVerticalLayout : LayoutElement
{
    /// <summary>
    /// 纵面板布局元素构造函数
    /// </summary>
    public HtmlVerticalLayout()
    {
        _Id = 201;
        _Name = LayoutElementType.VerticalLayout.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Vertical.png";
        // Unlike the horizontal list, this one leaves out Readonly.
        _Attributes = new ComponentAttribute[] {
          ComponentAttribute.Class,
          ComponentAttribute.Style,
          ComponentAttribute.Disable
      };
        _ReadOnlyAttribute = "disabled";
    }

    #region 方法函数
    /// <summary>
    /// 纵向布局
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
        // Builds the same wrapper, title, body and per-child link rows as the horizontal layout.
        using (AdvObjectItem wrapper = new AdvObjectItem("wrapper", ComponentType.Division))
        {
            wrapper.Items = new AdvObjectItems();
            wrapper.Class.Append("sp-d-flex sp-flex-column sp-center");

            AdvObjectItem content = wrapper.Items.Add("Content", ComponentType.Division);
            content.Items = new AdvObjectItems();
            content.Class.Append("main-content");
            AdvObjectItem title = content.Items.Add("Title", ComponentType.Label);
            title.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            title.Class.Append("sp-fw-500 sp-t-4");

            if (Item != null && Item.GetItems() != null)
            {
                AdvObjectItem body = wrapper.Items.Add(Item.ItemName + "Body", ComponentType.Division);
                body.Items = new AdvObjectItems();
                foreach (ObjectItem objectItem in Item.GetItems())
                {
                    AdvObjectItem _row = body.Items.Add(objectItem.ItemName, ComponentType.Division);
                    _row.Items = new AdvObjectItems();
                    _row.Class.Append("sp-d-flex sp-justify-between sp-mt-5");
                    AdvObjectItem value = _row.Items.Add("Link", ComponentType.Link);
                    value.Action = objectItem.Action;
                    value.Class.Append("sp-mt-3 sp-font-normal sp-fw-600");
                    value.Title = objectItem.Title;
                    value.Items = new AdvObjectItems();
                    AdvObjectItem icon = value.Items.Add("Picture", ComponentType.Picture);
                    icon.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                    icon.Image = objectItem.Image;
                    icon.Title = objectItem.Title;
                    AdvObjectItem itemLabel = value.Items.Add("Label", ComponentType.Label);
                    itemLabel.Value = new ActionResult(objectItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            // Unlike the horizontal layout, the tree is passed to ElementCompiler.ParserObject
            // here.
            return ElementCompiler.ParserObject(User, RunOption, wrapper, DrawOption, DataRow, BaseDetail);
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
#endregion

#region 布局元素基类
/// <summary>
/// 布局元素基类
/// </summary>
public abstract class LayoutElement : Element
{
    #region 方法函数
    /// <summary>
    /// 绘制组件
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行选项</param>
    /// <param name="ObjectItem">对象元素</param>
    /// <param name="DrawOption">绘制选项</param>
    /// <param name="DataRow">数据行</param>
    /// <param name="BaseDetail">基础参数</param>
    /// <returns>返回Json对象</returns>
    public virtual JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Returns null by default; a layout that needs a JSON form must override this.
        return null;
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
    public virtual ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Any event on a layout just redraws it unless a subclass overrides Event.
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    #endregion
}
#endregion
