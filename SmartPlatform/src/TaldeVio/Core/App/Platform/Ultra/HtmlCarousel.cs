/*
 * Renders a carousel component as HTML markup. Draw first checks whether the item loads in a
 * deferred mode and hands off to the matching loading handler; otherwise DrawWeb reads the item's
 * Type attribute and either emits the bare carousel from NoContainer or goes through Platform,
 * which can wrap it in a container tag. NoContainer builds the markup in a fixed order: next
 * control, body with slides and indicators, insert slot, and previous control. Data-bound items
 * compile a single division template with "[_Index]" placeholders, while other items turn each
 * visible child into a slide. DrawForm and DrawPage share DrawWeb, and DrawList filters by list
 * position and visibility before drawing.
 */
using System.Linq;

namespace TaldeVio.Core.App.Platform.Ultra;

public class HtmlCarousel : ComponentElement
{
    /// <summary>
    /// Registers the component metadata, including id 62, the Form category and the two carousel
    /// type names that DrawWeb can choose between.
    /// </summary>
    public HtmlCarousel() : base()
    {
        _Id = 62;
        _Name = ComponentType.Carousel.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Carousel.png";
        _Types = [HtmlCarouselType.Carousel.ToString(), HtmlCarouselType.NoContainer.ToString()];
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex];
    }

    /// <summary>
    /// Deferred loading only applies when Item.IsLoading is true for this draw. Any loading value
    /// not matched by the switch falls through to the normal DrawWeb rendering.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // The URL is computed only when a non-default loading mode is set and no URL is stored
            // yet, so a URL that is already present is kept.
            if (Item.ItemLoading != default(DrawLoading) && string.IsNullOrEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.None:
                    return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After:
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default:
                    break;
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// The type defaults to Carousel when the Type attribute is absent. The attribute is evaluated
    /// against the current row and detail, so different rows can choose different types.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        var vType = HtmlCarouselType.Carousel;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlCarouselType.Carousel);
        }
        if (vType == HtmlCarouselType.NoContainer)
        {
            return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        // The element uses the tag name "carousel", and its id comes from the item's resolved
        // name, so it may vary per row.
        using var oObject = new HtmlTag(Item.Id.ToString(), "carousel", "");
        oObject.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // The fixed "sp-carousel" class comes first, and any shortcode-compiled item classes are
        // appended after it.
        oObject.Class.Append("sp-carousel");
        if (!Item.Class.IsNullOrEmpty())
        {
            oObject.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        }
        if (!Item.Style.IsNullOrEmpty())
        {
            oObject.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        }
        oObject.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, this._ReadOnlyAttribute, false, "");
        oObject.AddAttribute("ultra-role", "carousel");
        // The next control is added before the body, and the insert and previous controls are
        // added after it, so the markup order is next, body, insert, prev.
        var vNext = oObject.Add(Item.Id.ToString(), "carousel-next");
        vNext.Class.Append("sp-carousel-next");
        // In the data-bound branch, the body is built as a separate tag. The slide and indicator
        // areas are each produced by compiling a throwaway item list that holds one Division
        // wrapper.
        if (Item.HasData())
        {
            using var vContent = new HtmlTag(Item.Id.ToString(), "carousel-body", "");
            vContent.Class.Append("sp-carousel-body");
            var vSlide = vContent.Add(Item.Id.ToString(), "div");
            vSlide.Class.Append("sp-carousel-slide");
            using (var vContainer = new AdvObjectItems())
            {
                var vLi = vContainer.Add(Item.Id.ToString(), ComponentType.Division);
                vLi.Class.Append("sp-carousel-item");
                // The carousel's child items become the wrapper's children, so every slide renders
                // the same child layout.
                vLi.Items = new AdvObjectItems(Item.GetItems());
                // The NoContainer division type makes the wrapper render without its own container
                // tag.
                vLi.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                vSlide.InnerHtml.Append(Compile(User, RunOption, Item, vContainer, null, "", DrawOption, DataRow, BaseDetail));
            }
            var vIndicators = vContent.Add(Item.Id.ToString(), "div");
            vIndicators.Class.Append("sp-carousel-indicators");
            using (var vContainer = new AdvObjectItems())
            {
                var vLi = vContainer.Add(Item.Id.ToString(), ComponentType.Division);
                vLi.Class.Append("sp-carousel-item");
                // "[_Index]" is used both as the data-index value and as the indicator's displayed
                // value, so both carry the same token.
                vLi.AddAttribute(ItemAttribute.Data_Index, "[_Index]");
                vLi.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                vLi.Value = new ActionResult("[_Index]");
                vIndicators.InnerHtml.Append(Compile(User, RunOption, Item, vContainer, null, "", DrawOption, DataRow, BaseDetail));
            }
            // The body is drawn to text here and appended to the outer element. The using
            // declaration disposes vContent when the method returns.
            oObject.AddText(vContent.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        else
        {
            // In the static branch the body element is always emitted, even with no children. The
            // slide and indicator areas are added only when there is at least one child.
            var vContent = oObject.Add(Item.Id.ToString(), "carousel-body");
            vContent.Class.Append("sp-carousel-body");
            if (Item.GetItems() != null && Item.GetItems()!.Count > 0)
            {
                var vSlide = vContent.Add(Item.Id.ToString(), "carousel-slide");
                vSlide.Class.Append("sp-carousel-slide");
                foreach (ObjectItem vItem in Item.GetItems()!)
                {
                    // Hidden children are skipped here, and the indicator loop below skips them
                    // too, so there is one indicator per slide.
                    if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        var vCarousel = vSlide.Add(Item.Id.ToString(), "carousel-item");
                        vCarousel.Class.Append("sp-carousel-item");
                        vCarousel.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, vItem, DrawOption, DataRow, BaseDetail));
                    }
                }
                var vIndicators = vContent.Add(Item.Id.ToString(), "carousel-indicators");
                vIndicators.Class.Append("sp-carousel-indicators");
                // vIndex counts only visible children, which keeps indicators aligned with slides.
                // For example, children A visible, B hidden and C visible give two slides and
                // indicators numbered 0 and 1.
                var vIndex = 0;
                foreach (ObjectItem vItem in Item.GetItems()!)
                {
                    if (!vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        continue;
                    }
                    var vIndicator = vIndicators.Add(Item.Id.ToString(), "carousel-item");
                    vIndicator.Class.Append("sp-carousel-item");
                    vIndicator.AddAttribute("data-index", vIndex.ToString());
                    vIndicator.InnerHtml.Append(vIndex.ToString());
                    vIndex++;
                }
            }
        }
        // The insert slot and previous control are added in both branches, so they always follow
        // the body.
        var vInsert = oObject.Add(Item.Id.ToString(), "carousel-insert");
        vInsert.Class.Append("sp-carousel-insert");
        var vPrev = oObject.Add(Item.Id.ToString(), "carousel-prev");
        vPrev.Class.Append("sp-carousel-prev");
        return new ActionResult(oObject.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// When DrawOption reports a container context, the NoContainer markup is wrapped in an
    /// app-carousel tag whose id is "div" plus the item name. Otherwise the bare carousel is
    /// returned unchanged.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using var oObject = new HtmlTag(Item.Id.ToString(), "app-carousel", "");
            oObject.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            oObject.Class.Append("sp-d-carousel");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
            {
                 // The ClassContainer attribute is shortcode-compiled, and it is the same option
                 // that Options declares.
                 oObject.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            }
            oObject.InnerHtml.Append(this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            oObject.AddAttribute("data-parent", "0");
            return new ActionResult(oObject.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        else
        {
            return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        
    }

    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Header and footer positions defer to the base implementation. Filter and summary positions
    /// return success with no markup, and every other position draws the carousel subject to
    /// visibility.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Header:
            case DrawPosition.Footer:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Filter:
            case DrawPosition.Summary:
                return new ActionResult(ResultType.Success);
            default:
                break;
        }
        // An empty ItemVisible means no visibility rule applies, so CheckVisible is not called. If
        // a rule exists and fails, an empty result is returned.
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return new ActionResult(Code.Empty());
    }

    /// <summary>
    /// Declares the single configurable option, ClassContainer, which Platform reads when wrapping
    /// the carousel.
    /// </summary>
    public override JsonList Options()
    {
        var vReturn = new JsonArray();
        vReturn.Add("ClassContainer", "ClassContainer:=;");
        return vReturn;
    }

    /// <summary>
    /// The disposed flag is set on the first call. The base Dispose runs on every call, with true.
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
