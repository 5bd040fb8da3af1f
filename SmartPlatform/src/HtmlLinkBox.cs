/*
 * Renders a form button paired with a hidden input that carries the item's value. Draw sends items
 * whose loading mode is None to DrawNone and all others to DrawWeb. DrawWeb writes the hidden
 * input and then the button into one buffer, and passes the combined markup to DrawAppend. Both
 * tags are keyed to the same resolved item name: the input uses it as its id and data-name, and
 * the button uses it with a "button" prefix, so script can find one tag from the other.
 */
using Microsoft.AspNetCore.Http;
using System.Reflection.Emit;

/// <summary>
/// html连接按钮控件
/// </summary>
class HtmlLinkBox : ComponentElement
{
    /// <summary>
    /// html连接按钮控件
    /// </summary>
    public HtmlLinkBox()
    {
        _Id = (int)ComponentType.LinkBox;
        _Name = ComponentType.LinkBox.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/LinkBox.png";
        // Offers link and Button as type choices under their enum names, but DrawWeb does not
        // branch on the item's type.
        _Types = new string[] { HtmlLinkBoxType.link.ToString(), HtmlLinkBoxType.Button.ToString() };
        // Both tags in DrawWeb pass this list to AddAttribute, so the same attribute kinds land on
        // the hidden input and on the button.
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Format, ComponentAttribute.Placeholder, ComponentAttribute.MinLength, ComponentAttribute.Maxlength, ComponentAttribute.MinValue, ComponentAttribute.MaxValue };
        _Events = new ComponentEvent[] { ComponentEvent.Focus, ComponentEvent.Blur, ComponentEvent.Change };
        // The read-only state is rendered through the disabled attribute, which is handed to
        // AddAttribute with the attribute list.
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.ItemLoading == DrawLoading.None)
        {
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (
            ActionResult ar = new ActionResult())
        {
            // The name is resolved once so that the hidden input and the button stay keyed to the
            // same value.
            string itemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
            using (HtmlTagSingle hidden = new HtmlTagSingle(Item.Id.ToString(), "input", "hidden"))
            {
                hidden.Id = itemName;
                string sUltra = "";
                if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) { sUltra = Item.Ultra.ToString(); }
                // The editor behaviour goes on the hidden input, not on the button. An item
                // without Ultra contributes an empty string here.
                hidden.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false), sUltra, DataRow, BaseDetail);
                hidden.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
                hidden.AddAttribute("data-name", itemName);
                // The current value lives on the hidden input, while the button only displays
                // text.
                hidden.AddAttribute("value", Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
                ar.Append(hidden.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            using (HtmlTag button = new HtmlTag(Item.Id.ToString(), "button", ""))
            {
                button.Id = "button" + itemName;
                button.Class.Append("sp-f-button");
                if (!Item.Class.IsNullOrEmpty())
                {
                    button.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(),DataRow,BaseDetail));
                }
                button.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);//添加样式
                button.AddAttribute("type", "button");
                button.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                button.AddAttribute("data-parent", Item.ParentId.ToString());
                // The button's behaviour is built from the item's action through HtmlUltra, and
                // the helper is disposed once its markup is taken.
                using (HtmlUltra da = new HtmlUltra(RunOption, Item, Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    button.Ultra = da.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
                button.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
                // The caption is the item's Value when one is set, and otherwise its title. For
                // example, a Value of "Save" shows Save, while an empty Value shows the title.
                if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    button.InnerHtml.Append(Item.Value.ToString());
                }
                else
                {

                    button.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                ar.Append(button.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }

            return DrawAppend(User, RunOption, ar.ToString(), Item, DrawOption, DataRow, BaseDetail);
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
