
/*
 * Registers the location form component (id 18) with the usual form attributes and no type list.
 * Draw hands the text of an empty OK result to DrawAppend, so any markup for this component comes
 * from DrawAppend alone. Options returns an empty JSON array.
 */
namespace SmartPlatform.Controls.Content
{
    public class HtmlLocation : ComponentElement
    {
        public HtmlLocation()
        {
            _Id = 18;
            _Name = ComponentType.Location.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/Location.png";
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
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            var Result = new ActionResult(ResultType.OK);

            return DrawAppend(User, RunOption, Result.ToString(), Item, DrawOption, DataRow, BaseDetail);
        }

        public override JsonList Options()
        {
            return new JsonArray();
        }
        /// <summary>
        /// Sets the disposed flag on the first call and always passes true to the base Dispose.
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
