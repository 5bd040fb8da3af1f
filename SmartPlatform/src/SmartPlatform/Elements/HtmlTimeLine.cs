/*
 * Renders an item and its visible child items as a timeline of stacked entries. Each entry holds
 * empty date and image slots and the child's value. Draw picks between the deferred-loading paths
 * and DrawWeb. DrawWeb reads the Type attribute to choose a bare timeline (NoContainer) or
 * Platform, which wraps that same markup in an outer container when the draw options call for one.
 * DrawList and DrawReport send list, box, popup and report positions through these same paths or
 * return an empty result.
 */
using System;
using System.Dynamic;

namespace SmartPlatform
{
    /// <summary>
    /// Html Timeline
    /// </summary>
    public class HtmlTimeLine : ComponentElement
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HtmlTimeLine()
        {
            // Identity values for this element: a numeric id, a name taken from the TimeLine enum
            // member, the Global category and the toolbox icon path.
            _Id = 64;
            _Name = ComponentType.TimeLine.ToString();
            _Category = ComponentCategory.Global;
            _Icon = "/themes/base/images/elements/TimeLine.png";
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
            // The loading mode is consulted only when the item is drawn with loading enabled;
            // otherwise the markup is built at once.
            if (Item.IsLoading(DrawOption))
            {
                // A loading URL is computed only once and kept on the item. An item that already
                // has one, or whose mode is NoLoading, keeps its current value.
                if (Item.ItemLoading != DrawLoading.NoLoading && String.IsNullOrEmpty(Item.ItemLoadingUrl))
                    Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                // After, Continuous and Manual modes hand off to the matching inherited methods.
                // NoLoading and any other mode fall through to an immediate DrawWeb.
                switch (Item.ItemLoading)
                {
                    case DrawLoading.AfterLoading: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.ContinuousLoading: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.ManualLoading: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            else
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// DrawWeb
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>

        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // With no Type attribute, or a value ToEnum cannot map, the type stays TimeLine and
            // leads to Platform. Only an explicit NoContainer skips the container check.
            HtmlTimeLineType T = HtmlTimeLineType.TimeLine;
            if (Item.CheckAttribute(ItemAttribute.Type))
                T = Code.ToEnum<HtmlTimeLineType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTimeLineType.TimeLine);
            if (T == HtmlTimeLineType.NoContainer)
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            else
                return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// NoContainer
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Every tag built here, including the inner items div, takes the item's id as its
            // first argument.
            using (HtmlTag T = new HtmlTag(Item.Id.ToString(), "timeline", ""))
            {
                // The fixed sp-timeline class comes first. The item's own class and style follow,
                // after shortcode compilation against the current row and detail.
                T.Class.Append("sp-timeline");
                if (!Item.Class.IsNullOrEmpty())
                    T.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                if (!Item.Style.IsNullOrEmpty())
                    T.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                HtmlTag Divs = T.Add(Item.Id.ToString(), "div");
                Divs.Class.Append("sp-timeline-items");
                // Children that CheckVisible hides for this user and row are skipped, so an item
                // with no visible children yields an empty sp-timeline-items div.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    foreach (ObjectItem Child in Item.GetItems())
                    {
                        if (Child.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            Divs.Add(DrawItem(User, RunOption, Child, DrawOption, BaseDetail));
                    }
                }
                // The markup is drawn into the result inside the using block, before the tag is
                // disposed.
                return new ActionResult(T.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Draw Container
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // When IsContainer is false this returns the bare timeline, the same output as
            // NoContainer.
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                using (HtmlTag _Div = new HtmlTag(Item.Id.ToString(), "app-timeline", ""))
                {
                    // The wrapper id is the item name prefixed with div; for example, an item
                    // named events gets id divevents.
                    _Div.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    _Div.Class.Append("sp-d-timeline");
                    // ClassContainer classes go on the wrapper only, never on the inner
                    // sp-timeline tag.
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                        _Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    _Div.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                    _Div.AddAttribute("data-parent", "0");
                    return new ActionResult(_Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        /// <summary>
        /// Builds one entry: a sp-timeline-item div holding a date div and an image div with no
        /// content, then a value div with the child's raw Value. The row argument is not used here,
        /// so values are not compiled.
        /// </summary>
        private HtmlTag DrawItem(AdvUser User, RunOption RunOption, ObjectItem Child, DrawOption DrawOption, JsonList BaseDetail)
        {
            HtmlTag Div = new HtmlTag(Child.Id.ToString(), "div", "");
            Div.Class.Append("sp-timeline-item");
            Div.Add(Child.Id.ToString(), "div").Class.Append("sp-timeline-date");
            Div.Add(Child.Id.ToString(), "div").Class.Append("sp-timeline-image");
            HtmlTag Value = Div.Add(Child.Id.ToString(), "div");
            Value.Class.Append("sp-timeline-value");
            Value.InnerHtml.Append(Child.Value);
            return Div;
        }

        /// <summary>
        /// DrawList
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Box and List positions use the base list rendering. Popup and Report give an empty
            // result, and every other position draws the full timeline.
            switch (DrawOption.Position)
            {
                case DrawPosition.Box:
                case DrawPosition.List: return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawPosition.Popup:
                case DrawPosition.Report: return new ActionResult();
                default: return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// DrawReport
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>

        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Reports get the same markup as the web view, including the container decision.
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Options
        /// </summary>
        public override JsonList Options()
        {
            // The only option advertised is ClassContainer, the attribute Platform reads for
            // wrapper classes.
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
