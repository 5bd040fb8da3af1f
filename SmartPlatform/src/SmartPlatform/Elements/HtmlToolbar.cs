/*
 * Renders an item as a toolbar tag in which each visible child item is compiled by ElementCompiler
 * into its own sp-toolbar-item div. Draw reads the Type attribute and adds the vertical class
 * unless the type is Horizontal. It then applies class, style and the configured attributes, and
 * calls DrawItem for each visible child. Reports produce no toolbar.
 */
using System;

namespace SmartPlatform
{
    /// <summary>
    /// Html Toolbar
    /// </summary>
    public class HtmlToolbar : ComponentElement
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HtmlToolbar()
        {
            // Identity and configuration: the id, the Toolbar name, the Page category, the two
            // selectable types, the attributes the designer may set, and disabled as the HTML
            // attribute used for read-only.
            _Id = 63;
            _Name = ComponentType.Toolbar.ToString();
            _Category = ComponentCategory.Page;
            _Icon = "/themes/base/images/elements/Toolbar.png";
            _Types = new string[] { HtmlToolbarType.Horizontal.ToString(), HtmlToolbarType.Vertical.ToString() };
            _Attributes = (new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable });
            _ReadOnlyAttribute = "disabled";
        }
        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>

        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Vertical is the default, so a missing or unrecognised Type attribute gives a
            // vertical toolbar. Only Horizontal omits sp-toolbar-vertical.
            HtmlToolbarType T = HtmlToolbarType.Vertical;
            if (Item.CheckAttribute(ItemAttribute.Type))
                T = Code.ToEnum<HtmlToolbarType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlToolbarType.Vertical);
            using (HtmlTag Div = new HtmlTag(Item.Id.ToString(), "toolbar", ""))
            {
                Div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Div.Class.Append("sp-toolbar");
                if (T == HtmlToolbarType.Vertical)
                    Div.Class.Append("sp-toolbar-vertical");
                if (!Item.Class.IsNullOrEmpty())
                    Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                if (!Item.Style.IsNullOrEmpty())
                    Div.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                // The attribute list set in the constructor is applied to the toolbar tag itself,
                // with disabled as the read-only attribute name.
                Div.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false);
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    foreach (ObjectItem Child in Item.GetItems())
                    {
                        // Hidden children add nothing, so a toolbar with no visible children
                        // renders as an empty sp-toolbar tag.
                        if (Child.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            Div.Add(DrawItem(User, RunOption, Child, DrawOption, DataRow, BaseDetail));
                    }
                }
                return new ActionResult(Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        private HtmlTag DrawItem(AdvUser User, RunOption RunOption, ObjectItem Child, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlTag Div = new HtmlTag(Child.Id.ToString(), "div", "");
            Div.Class.Append("sp-toolbar-item");
            // A child's ClassContainer value goes on its wrapping div, not on the child's own
            // markup.
            if (Child.CheckAttribute(ItemAttribute.ClassContainer))
                Div.Class.Append(Child.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
            // The child is rendered through ElementCompiler with the same row and detail as the
            // toolbar itself.
            Div.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, Child, DrawOption, DataRow, BaseDetail));
            return Div;
        }
        /// <summary>
        /// DrawReport
        /// </summary>
        /// <param name="User"></param>
        /// <param name="Item"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Toolbars yield null in report output rather than an empty result.
            return null;

        }
        /// <summary>
        /// Options
        /// </summary>
        public override JsonList Options()
        {
            JsonArray O = new JsonArray();
            O.Add("ClassContainer", "ClassContainer:=;");
            return O;
        }



        /// <summary>
        /// Sets the disposed flag on the first call. Every call passes true to the base class,
        /// whatever the disposing argument.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
