/*
 * Renders a panel as a custom panel tag with an optional header and a body, optionally wrapped in
 * an app-panel container. Draw sends the NoContainer type to NoContainer and every other type to
 * Platform. Platform wraps NoContainer's output only when DrawOption.IsContainer agrees, so the
 * inner panel markup always comes from NoContainer. The body shows the item's children, or its
 * value when it has none. It also carries an Ultra string, built when the item has Ultra settings
 * or an Action.
 */
using System;

using Smart;

using System.Data;
using SmartPortal.Model;

namespace SmartPortal.SystemElements
{
    internal class HtmlPanel : SystemElement
    {
        public HtmlPanel() : base()
        {
            this._Id = 120;
            this._Name = SystemElementType.Panel.ToString();
            this._Category = ComponentCategory.Global;
            this._Icon = "/themes/base/images/elements/NotePage.png";
            this._Types = new string[] { HtmlPanelType.Panel.ToString() };
            this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
            this._ReadOnlyAttribute = "disabled";
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            var Type = HtmlPanelType.Panel;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                Type = Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail).ToEnum(HtmlPanelType.Panel);
            }
            if (Type == HtmlPanelType.NoContainer)
            {
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "panel", ""))
            {
                // The tag id is the item's resolved name; Platform's wrapper uses the same name
                // prefixed with div.
                Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Tag.Class.Append("sp-panel");
                // The item's Class and Style are compiled through ShortCodes before they are
                // appended after the built-in classes.
                if (!Item.Class.IsNullOrEmpty())
                {
                    Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                if (!Item.Style.IsNullOrEmpty())
                {
                    Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                }
                if (Item.HasTitle())
                {
                    HtmlTag Title = Tag.Add(Item.Id.ToString(), "panel-header");
                    Title.Class.Append("sp-panel-header");
                    // A title with child items is parsed as elements; otherwise the plain title
                    // text is used.
                    if (Item.Title.Items != null)
                    {
                        Title.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DrawOption, DataRow, BaseDetail));
                    }
                    else
                    {
                        Title.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
                string Ultra = string.Empty;
                // The Ultra string is built only when the item has Ultra settings or a non-empty
                // Action, using the Ultra model; otherwise it stays empty.
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                {
                    using (HtmlUltra Result = new HtmlUltra(RunOption, Item, string.Empty))
                    {
                        Result.UltraModel = Ultra_Model.Ultra;
                        Ultra = Result.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                    }
                }
                // Children are narrowed through Except with a fixed id list. The count is then
                // checked again, because the filtered list can be empty.
                ObjectItems Items = Item.GetItems();
                if (Items != null && Items.Count > 0)
                {
                    Items = Item.GetItems().Except(new int[] { 39 });
                }
                // Children take precedence over Value. With neither, the panel has no body, and
                // the Ultra string is not attached anywhere.
                if (Items != null && Items.Count > 0)
                {
                    HtmlTag Body = Tag.Add(Item.Id.ToString(), "panel-body");
                    Body.Class.Append("sp-panel-body");
                    Body.Ultra = Ultra;
                    Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Items, DrawOption, DataRow, BaseDetail));
                }
                else if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    HtmlTag Body = Tag.Add(Item.Id.ToString(), "panel-body");
                    Body.Class.Append("sp-panel-body");
                    Body.Ultra = Ultra;
                    Body.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Wrapping is decided by DrawOption.IsContainer for this item; when it returns false,
            // the plain panel is returned.
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                var Id = Item.Id;
                using (HtmlTag Tag = new HtmlTag(Id.ToString(), "app-panel", ""))
                {
                    Tag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    Tag.Class.Append("sp-d-panel");
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    }
                    // ColCount becomes a column class; for example, a ColCount of 4 gives sp-c-4.
                    if (Item.CheckAttribute(ItemAttribute.ColCount))
                    {
                        Tag.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                    }
                    // The inner panel is drawn first and embedded as HTML inside the wrapper.
                    Tag.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                    // data-parent is always set to 0 on the wrapper.
                    Tag.AddAttribute("data-parent", "0");
                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        public override JsonList Options()
        {
            return new JsonObject();
        }
    }
}
