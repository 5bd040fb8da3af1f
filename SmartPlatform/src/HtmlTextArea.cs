/*
 * Renders a multi-line text field as a textarea element whose content is the item's value. Draw
 * hands Password-type items to the TextBox component, sends items whose loading mode is None to
 * DrawNone, and builds every other item in DrawWeb. DrawWeb passes the finished tag through
 * DrawAppend. Editor behaviour is attached only when the item is not read-only, and the value is
 * escaped just enough to keep it inside the element.
 */
using System;
/// <summary>
/// html输入框控件
/// </summary>
public class HtmlTextArea : ComponentElement
{
    /// <summary>
    /// html输入框控件
    /// </summary>
    public HtmlTextArea()
    {
        _Id = (int)ComponentType.TextArea;
        _Name = ComponentType.TextArea.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/TextArea.png";
        // Style is not in this list; DrawWeb sets the style on the tag directly instead.
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.MinLength, ComponentAttribute.Maxlength };
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A Text item of Password kind (the admin password page) is the text box's password input.
        if (Item.GetAttribute(ItemAttribute.Type).Equals(HtmlTextType.Password.ToString(), StringComparison.OrdinalIgnoreCase))
            return SmartPlatform.Elements.getById((int)ComponentType.TextBox).Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        if (Item.ItemLoading == DrawLoading.None)
        {
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {

        using (HtmlTag area = new HtmlTag(Item.Id.ToString(), "textarea", ""))
        {
            area.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            area.Class.Append("sp-f-input");
            area.Class.Append("sp-f-textarea");

            if (!Item.Class.IsNullOrEmpty())
            {
                area.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            area.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);//添加样式
            // Only editable items get the Ultra editor behaviour, while read-only ones still
            // receive the attribute list below.
            if (Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail) == false)
            {
                //可编辑
                string sUltra = "";
                if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) { sUltra = Item.Ultra.ToString(); }
                area.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), sUltra, DataRow, BaseDetail);
            }
            area.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            area.AddAttribute("data-Type", "textarea");
            area.AddAttribute("data-name", Item.GetDataName(User, RunOption, DataRow, BaseDetail));
            // The raw value goes in first and is escaped in place below. For example, "x &
            // </TEXTAREA>" ends up as "x &amp; &lt;/TEXTAREA>".
            area.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
            // '&' is replaced first; doing it after the next step would turn the "&lt;" written
            // there into "&amp;lt;".
            if (area.InnerHtml.Contains("&"))
            {
                area.InnerHtml.Replace("&", "&amp;");
            }
            // A stored "</textarea" in any letter case would end the element early, so its '<' is
            // escaped to keep the remaining text inside the field.
            if (area.InnerHtml.Contains("</textarea", StringComparison.OrdinalIgnoreCase))
            {
                // The lookahead replaces only the '<', so the rest of the closing-tag text keeps
                // the letter case it was stored with.
                area.InnerHtml = new ActionResult(System.Text.RegularExpressions.Regex.Replace(area.InnerHtml.ToString(), "<(?=/textarea)", "&lt;", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
            }
            return DrawAppend(User, RunOption, area.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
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
