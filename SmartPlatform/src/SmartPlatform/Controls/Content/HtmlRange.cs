using System;
using System.Linq;
#if !NETCOREAPP3_0_OR_GREATER
using System.Web.UI.HtmlControls;
#endif

namespace SmartPlatform.Controls.Content
{
    public class HtmlRange : ComponentElement
    {
        public HtmlRange()
        {
            _Id = 15;
            _Name = ComponentType.Range.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/Range.png";
            _Types = new string[] { HtmlRangeType.Normal.ToString(), HtmlRangeType.Star.ToString() };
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

        public override ActionResult Draw(
              AdvUser User,
              RunOption RunOption,
              ObjectItem Item,
              DrawOption DrawOption,
              AdvDataRow DataRow,
              JsonList BaseDetail)
        {
            HtmlRangeType Type = HtmlRangeType.Normal;
            if (Item.CheckAttribute(ItemAttribute.Type))
                Type = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlRangeType.Normal);
            if (Type == HtmlRangeType.Star)
                return Star(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            return Normal(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        private ActionResult Normal(
                AdvUser User,
                RunOption RunOption,
                ObjectItem Item,
                DrawOption DrawOption,
                AdvDataRow DataRow,
                JsonList BaseDetail)
        {
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            if (string.IsNullOrEmpty(Value))
                Value = "0";
            HtmlTag Element = new HtmlTag(Item.Id.ToString(), "range", string.Empty);
            try
            {
                Element.Class.Append("sp-range");
                Element.Class.Append("sp-f-range");
                if (!Item.Class.IsNullOrEmpty())
                {
                    Element.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                if (!Item.Style.IsNullOrEmpty())
                {
                    Element.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                }
                HtmlTagSingle InputRange = Element.AddSingle(Item.Id.ToString(), "input", "range");
                InputRange.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
                InputRange.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                InputRange.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                InputRange.AddAttribute("value", Value);
                if (!string.IsNullOrEmpty(Item.ItemMinValue))
                    InputRange.AddAttribute("min", Item.ItemMinValue);
                else
                    InputRange.AddAttribute("min", "0");
                if (!string.IsNullOrEmpty(Item.ItemMaxValue))
                    InputRange.AddAttribute("max", Item.ItemMaxValue);
                else
                    InputRange.AddAttribute("max", "10");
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
        private ActionResult Star(
            AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            return new ActionResult(ResultType.OK);
        }
        public override JsonList Options()
        {
            return ObjectHandler.BaseOptions();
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
