using System.Linq;
#if !NETCOREAPP3_0_OR_GREATER
using System.Web.UI.HtmlControls;
#endif

namespace SmartPlatform.Controls.Content
{
    internal class HtmlCounter : ComponentElement
    {
        public HtmlCounter()
        {
            _Id = 55;
            _Name = ComponentType.Counter.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/Counter.png";
            _Attributes = new ComponentAttribute[] {
                ComponentAttribute.Class,
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required,
                ComponentAttribute.TabIndex,
                ComponentAttribute.DataIndex,
                ComponentAttribute.Placeholder
            };
        }

        public override ActionResult Draw(AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            HtmlTag Element = new HtmlTag(Item.Id.ToString(), "counter", string.Empty);
            try
            {
                Element.Class.Append("sp-counter");
                Element.AddAttribute("ultra-role", "counter");

                var PrevButton = Element.Add(Item.Id.ToString(), "button");
                PrevButton.AddAttribute("type", "button");
                PrevButton.Class.Append("sp-counter-prev");
                PrevButton.AddAttribute("tabindex", "-1");
                PrevButton.AddAttribute("aria-label", "Decrease value");
                PrevButton.InnerHtml.Append("-");

                HtmlTagSingle InputCount = Element.AddSingle(Item.Id.ToString(), "input", "text");
                InputCount.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                InputCount.Class.Append("sp-counter-value");
                InputCount.AddAttribute("value", Value);


                var NextButton = Element.Add(Item.Id.ToString(), "button");
                NextButton.AddAttribute("type", "button");
                NextButton.Class.Append("sp-counter-next");
                NextButton.AddAttribute("tabindex", "-1");
                NextButton.AddAttribute("aria-label", "Increase value");
                NextButton.InnerHtml.Append("+");
                return DrawAppend(User, RunOption, Element.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
            }
            finally
            {
                if (Element != null)
                {
                    Element.Dispose();
                }
            }
        }
        public override JsonList Options()
        {
            return new JsonArray();
        }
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
