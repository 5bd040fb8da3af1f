/*
 * Registers the custom component (id 20, global category) and draws it as the item's value
 * followed by the output of its child items. Draw appends Item.Value as given, with no escaping.
 * When the item has children, it parses them through ElementCompiler.ParserObjects with the same
 * context and appends that result. Condition always returns null, and Options returns an empty
 * JSON array.
 */
using System.Linq;

namespace SmartPlatform.Controls.Content
{
    public class HtmlCustom : ComponentElement
    {
        public HtmlCustom()
        {
            _Id = 20;
            _Name = ComponentType.Custom.ToString();
            _Category = ComponentCategory.Global;
            _Icon = "/themes/base/images/elements/Custom.png";
        }
        public override ActionResult Draw(
            AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            ActionResult Result = new ActionResult(ResultType.OK);
            if (Item.Value != null)
            {
                Result.Append(Item.Value.ToString());
            }
            // Children are compiled only when GetItems returns a non-empty list. An item with
            // neither a value nor children draws an empty OK result.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                return Result.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            }
            return Result;
        }
        public override AdvObjectCondition Condition(
            AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            return null;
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
