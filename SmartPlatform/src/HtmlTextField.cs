/*
 * Renders a labelled text row: a text-field element holding a title div with a label, followed by
 * an editor div. The editor content comes from an AdvObjectItem built from the item, with its
 * element id switched to TextBox and run through ElementCompiler.ParserObject. The input itself is
 * therefore the text box component's output. The row is returned directly, without the DrawAppend
 * step the other components use.
 */
using System.Text.Json.Serialization;
/// <summary>
/// html输入框带边框控件
/// </summary>
class HtmlTextField : SystemElement
{
    /// <summary>
    /// html输入框带边框控件
    /// </summary>
    public HtmlTextField()
    {
        _Id = (int)ComponentType.TextField;
        _Name = ComponentType.TextField.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/TextField.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Format, ComponentAttribute.Placeholder, ComponentAttribute.MinLength, ComponentAttribute.Maxlength, ComponentAttribute.MinValue, ComponentAttribute.MaxValue };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (
            HtmlTag div = new HtmlTag(Item.Id.ToString(),"text-field",""))
        {
            div.Class.Append("sp-f-row");

            {
                //添加字段名称
                HtmlTag htmlname = div.Add(Item.Id.ToString(), "div");
                htmlname.Class.Append("sp-f-title");
                HtmlTag htmlnamelabel = htmlname.Add(Item.Id.ToString(), "label");
                htmlnamelabel.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            HtmlTag htmltext = div.Add(Item.Id.ToString(), "div");
            htmltext.Class.Append("sp-f-editor");
            // The ElementId change is made on a separate AdvObjectItem rather than on Item itself,
            // and that object is disposed once parsing is done.
            using (AdvObjectItem item = new AdvObjectItem(Item))
            {
                //使用TextBox样式
                item.ElementId = (int)ComponentType.TextBox;
                htmltext.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, item, DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    public override JsonList Options()
    {
        
        return ObjectHandler.BaseOptions();
    }
    /// <summary>
    /// This only sets the disposed flag. base.Dispose(true) runs on every call, whatever disposing
    /// holds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Indicate that the instance has been disposed.
            disposed = true;
        }
        base.Dispose(true);
    }
}
