/*
 * Builds the markup for a chart component. Draw either hands off to a deferred-loading path or
 * calls DrawWeb, which reads display options from item attributes, falling back to fixed defaults,
 * and writes them as ultra-* attributes on a chart element. It then fills a data section: first a
 * header with one value entry per series, then, for data-bound items, a row template with
 * bracketed field references that Compile repeats for each data row. A canvas sized from the
 * item's width and height follows. The chart is placed in a meta tag and, when a container is
 * wanted, inside an app-chart element. DrawSkeleton gives the loading placeholder, and Options
 * lists the chart settings.
 */
using System.Linq;

namespace TaldeVio.Core.App.Platform.Ultra;

/// <summary>
/// Renders a chart component as a chart element carrying display options as ultra-* attributes, a
/// hidden data section and a canvas.
/// </summary>
public class HtmlChart : ComponentElement
{
    /// <summary>
    /// Registers the chart as component 27 in the Page category with six chart types. The read-only
    /// attribute name "disabled" is what DrawWeb passes to the shared attribute writer for the
    /// chart element.
    /// </summary>
    public HtmlChart() : base()
    {
        _Id = 27;
        _Name = ComponentType.Chart.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Chart.png";
        _Types = [HtmlChartType.Line.ToString(), HtmlChartType.Bar.ToString(), HtmlChartType.Radar.ToString(), HtmlChartType.Polar.ToString(), HtmlChartType.Pie.ToString(), HtmlChartType.Doughnut.ToString()];
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable];
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Deferred loading is used only when IsLoading reports it for this draw. The loading URL is
    /// computed only for a non-default loading mode and only when the item has none yet. Any
    /// loading value outside the four listed cases falls through to the inline DrawWeb rendering.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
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
    /// Produces the chart element, its data section and canvas, then returns them inside a meta
    /// tag, with an optional app-chart wrapper. For a data-bound item whose data is missing, failed
    /// or empty, it returns early with the OnNoSection output or a no-data message, and no chart
    /// markup at all.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        // Ultra
        var vUltraWidth = "1000";
        // Each display option starts from a fixed default: width 1000, height 768, start off,
        // legend, tooltips and grid on, align left, hover and point empty. An option is replaced
        // only when its attribute is present. Text options are used exactly as returned, while
        // flags go through Code.CheckBoolean.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Width))
        {
            vUltraWidth = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Width, DataRow, BaseDetail);
        }
        var vUltraHeight = "768";
        if (Item.CheckAttribute(ItemAttribute.Ultra_Height))
        {
            vUltraHeight = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Height, DataRow, BaseDetail);
        }
        // When neither _ChartType nor Type is set, the chart type is "line". The value is
        // lowercased but not checked against the six listed chart types.
        var vChartType = "line";
        // Type is read after _ChartType, so Type wins when both are set; both are lowercased for
        // the ultra-type attribute.
        if (Item.CheckAttribute(ItemAttribute._ChartType))
        {
            // Both type attributes are read through the short GetAttribute overload, without the
            // user, row and detail arguments that the other options pass.
            vChartType = Item.GetAttribute(ItemAttribute._ChartType).ToLower();
        }
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            vChartType = Item.GetAttribute(ItemAttribute.Type).ToLower();
        }
        var vUltraStart = false;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Start))
        {
            vUltraStart = Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Start, DataRow, BaseDetail));
        }
        var vUltraLegend = true;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Legend))
        {
            vUltraLegend = Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Legend, DataRow, BaseDetail));
        }
        var vUltraAlign = "left";
        if (Item.CheckAttribute(ItemAttribute.Ultra_Align))
        {
            vUltraAlign = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Align, DataRow, BaseDetail);
        }
        var vUltraTooltips = true;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Tooltips))
        {
            vUltraTooltips = Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Tooltips, DataRow, BaseDetail));
        }
        var vUltraHover = "";
        if (Item.CheckAttribute(ItemAttribute.Ultra_Hover))
        {
            vUltraHover = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Hover, DataRow, BaseDetail);
        }
        var vUltraPoint = "";
        if (Item.CheckAttribute(ItemAttribute.Ultra_Point))
        {
            vUltraPoint = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Point, DataRow, BaseDetail);
        }
        var vUltraGrid = true;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Grid))
        {
            vUltraGrid = Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Grid, DataRow, BaseDetail));
        }
        // Meta
        using var oMeta = new HtmlTagMeta("");

        // Canvas
        using var oObject = new HtmlTag(Item.Id.ToString(), "chart", "");
        oObject.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
        oObject.Class.Append("sp-chart");
        if (!Item.Class.IsNullOrEmpty())
        {
            oObject.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        }
        if (!Item.Style.IsNullOrEmpty())
        {
            oObject.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        }
        oObject.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, this._ReadOnlyAttribute, false, "");
        // The ultra-width and ultra-height attributes carry the raw option strings. They are
        // separate from the canvas style that is set from ItemWidth and ItemHeight further down.
        oObject.AddAttribute("ultra-role", "chart");
        oObject.AddAttribute("ultra-type", vChartType);
        oObject.AddAttribute("ultra-width", vUltraWidth);
        oObject.AddAttribute("ultra-height", vUltraHeight);
        // These flags render through bool.ToString() as "True" or "False"; only ultra-grid is
        // lowercased to "true" or "false".
        oObject.AddAttribute("ultra-start", vUltraStart.ToString());
        oObject.AddAttribute("ultra-legend", vUltraLegend.ToString());
        oObject.AddAttribute("ultra-align", vUltraAlign);
        oObject.AddAttribute("ultra-tooltips", vUltraTooltips.ToString());
        oObject.AddAttribute("ultra-hover", vUltraHover);
        oObject.AddAttribute("ultra-point", vUltraPoint);
        oObject.AddAttribute("ultra-grid", vUltraGrid.ToString().ToLower());

        // Content Component Start
        HtmlTag vComponent = oObject.Add(Item.Id.ToString(), "div");
        // The data section holds a header block and, for data-bound items, the compiled rows. Each
        // part is marked by an empty ultra-header, ultra-title, ultra-value or ultra-data
        // attribute.
        vComponent.Class.Append("sp-chart-data");

        var vSChartD = vComponent.Add(Item.Id.ToString(), "div");
        vSChartD.Class.Append("sp-chart-header");
        vSChartD.AddAttribute("ultra-header", "");

        var vSChartV = vSChartD.Add(Item.Id.ToString(), "div");
        vSChartV.Class.Append("sp-chart-title");
        // The header's title slot is always left empty. Only the row template below puts text into
        // a title.
        vSChartV.AddAttribute("ultra-title", "");
        // Display value
        if (Item.GetItems() != null && Item.GetItems()!.Count > 0)
        {
            // With child items, each child is one series. Its title labels the header entry, and
            // its colour is read with the full user and row context.
            foreach (ObjectItem oItem in Item.GetItems()!)
            {
                var vColor = "blue";
                if (oItem.CheckAttribute(ItemAttribute.Color))
                {
                    var vStyle = oItem.GetAttribute(User, RunOption, ItemAttribute.Color, DataRow, BaseDetail);
                    // In the header, a child's colour is used only when it starts with "#"; any
                    // other value falls back to blue.
                    if (vStyle.StartsWith("#"))
                    {
                        vColor = vStyle;
                    }
                }
                var vValueTag = vSChartD.Add(oItem.ToString(), "div");
                vValueTag.Class.Append("sp-chart-value");
                vValueTag.AddAttribute("ultra-value", "");
                vValueTag.AddAttribute("ultra-color", vColor);
                vValueTag.InnerHtml.Append(oItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            // With no children, the item itself is the single series. Here its Color attribute is
            // used as returned, without the "#" check that the header applies to child colours.
            var vColor = "blue";
            if (Item.CheckAttribute(ItemAttribute.Color))
            {
                vColor = Item.GetAttribute(User, RunOption, ItemAttribute.Color, DataRow, BaseDetail);
            }
            var vSChartL = vSChartD.Add(Item.Id.ToString(), "div");
            vSChartL.Class.Append("sp-chart-value");
            vSChartL.AddAttribute("ultra-value", "");
            vSChartL.AddAttribute("ultra-color", vColor);
            vSChartL.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        // Display Data
        var vTitle = "Title";
        // Title and Value default to the column names "Title" and "Value". Each is later wrapped
        // in brackets as a field reference, for example "[Title]".
        if (Item.CheckAttribute(ItemAttribute.Title))
        {
            vTitle = Item.GetAttribute(ItemAttribute.Title);
        }
        var vValue = "Value";
        if (Item.CheckAttribute(ItemAttribute.Value))
        {
            vValue = Item.GetAttribute(ItemAttribute.Value);
        }
        if (Item.HasData())
        {
            // The data set is disposed at the end of this block, after Compile has read it.
            using var vData = Item.GetData(User, RunOption, DataRow, BaseDetail);
            // An empty, failed or missing data result ends the draw early: the OnNoSection event
            // output or a no-data message is returned instead of the chart.
            if (vData != null && Code.IsSuccess(vData.SqlResult) && !vData.Empty())
            {
                // vSection collects the drawn single-row template as text. Compile repeats that
                // text per row, so vSection is not the final output.
                var vSection = new ActionResult(ResultType.Success);
                var vWrap = new HtmlTag(Item.Id.ToString(), "div", "");
                vWrap.Class.Append("sp-chart-row");
                vWrap.AddAttribute("ultra-data", "");
                var vSChartTitle = vWrap.Add(Item.Id.ToString(), "div");
                vSChartTitle.Class.Append("sp-chart-title");
                vSChartTitle.AddAttribute("ultra-title", "");
                // The row title references the Title column, so a Title attribute of Month gives
                // "[Month]".
                vSChartTitle.InnerHtml.Append("[" + vTitle + "]");
                if (Item.GetItems() != null && Item.GetItems()!.Count > 0)
                {
                    foreach (ObjectItem oItem in Item.GetItems()!)
                    {
                        var vColor = "blue";
                        if (oItem.CheckAttribute(ItemAttribute.Color))
                        {
                            // In the row template, a child's colour is read through the short
                            // overload, without the user and row context that the header pass
                            // uses.
                            var vStyle = oItem.GetAttribute(ItemAttribute.Color);
                            // A colour already holding a bracketed field, or a "#" hex value, is
                            // kept; any other text is taken as a column name, so "Tone" becomes
                            // "[Tone]".
                            if (vStyle.Contains('[') && vStyle.Contains(']'))
                            {
                                vColor = vStyle;
                            }
                            else if (vStyle.StartsWith("#"))
                            {
                                vColor = vStyle;
                            }
                            else
                            {
                                vColor = "[" + vStyle + "]";
                            }
                        }
                        var vSChartValue = vWrap.Add(oItem.Id.ToString(), "div");
                        vSChartValue.Class.Append("sp-chart-value");
                        vSChartValue.AddAttribute("ultra-value", "");
                        vSChartValue.AddAttribute("ultra-color", vColor);
                        // Each child series reads its row value from the column named by the
                        // child's Value, so a child whose Value is Sales yields "[Sales]".
                        vSChartValue.InnerHtml.Append("[" + oItem.Value.ToString() + "]");
                    }
                }
                else
                {
                    var vColor = "blue";
                    if (Item.CheckAttribute(ItemAttribute.Color))
                    {
                        // The single-series colour follows the same three rules as a child colour.
                        // A value of "#ff0000" is kept, and a value of Shade becomes "[Shade]".
                        var vStyle = Item.GetAttribute(ItemAttribute.Color);
                        if (vStyle.Contains('[') && vStyle.Contains(']'))
                        {
                            vColor = vStyle;
                        }
                        else if (vStyle.StartsWith("#"))
                        {
                            vColor = vStyle;
                        }
                        else
                        {
                            vColor = "[" + vStyle + "]";
                        }
                    }
                    var vSChartValue = vWrap.Add(Item.Id.ToString(), "div");
                    vSChartValue.Class.Append("sp-chart-value");
                    vSChartValue.AddAttribute("ultra-value", "");
                    vSChartValue.AddAttribute("ultra-color", vColor);
                    // Without children, the single value cell references the Value attribute's
                    // column, which is "[Value]" by default.
                    vSChartValue.InnerHtml.Append("[" + vValue + "]");
                }
                vSection.Append(vWrap.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                // The row template is compiled against the data, repeating it once per row; the
                // no-data message is passed for the case where no rows are produced.
                vComponent.InnerHtml.Append(Compile(User, RunOption, Item, vData, vSection.ToString(), new ActionResult(User.Message(Messages.NoDataFound)), DataRow, BaseDetail));
            }
            else
            {
                // The event output replaces the whole chart, container included. GetEvents is
                // checked for null first, so CheckEvent runs only when the item has events.
                if (Item.GetEvents() != null && Item.CheckEvent(ObjectEvent.OnNoSection))
                {
                    return UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString(), DataRow, BaseDetail);
                }
                else
                {
                    return new ActionResult(User.Message(Messages.NoDataFound));
                }
            }
        }

        // The canvas is added after the data section, so it comes after the header and rows in the
        // output.
        HtmlTag oCanvas = oObject.Add(Item.Id.ToString(), "canvas");
        // Every chart canvas gets the same id "canvas", so it is not unique when a page holds more
        // than one chart.
        oCanvas.Id = "canvas";
        // ItemWidth and ItemHeight up to 1 are fractions shown as percent, larger values as
        // pixels; 0.5 gives "width:50%;" and 300 gives "width:300px;". A zero value falls back to
        // the raw Width or Height attribute.
        if (Item.ItemWidth != 0)
        {
            // A value of exactly 1 still counts as a fraction and gives "width:100%;". For
            // example, 1.5 gives "width:1.5px;".
            if (Item.ItemWidth <= 1)
            {
                oCanvas.Style.Append("width:" + (Item.ItemWidth * 100).ToString() + "%;");
            }
            else
            {
                oCanvas.Style.Append("width:" + Item.ItemWidth.ToString() + "px;");
            }
        }
        else if (Item.CheckAttribute(ItemAttribute.Width))
        {
            // The Width attribute is appended with a semicolon but no unit, so any unit has to be
            // part of the attribute value, such as "80%" or "200px".
            oCanvas.Style.Append("width:" + Item.GetAttribute(User, RunOption, ItemAttribute.Width, DataRow, BaseDetail) + ";");
        }
        // Height follows the same rules as width: 0.75 gives "height:75%;" and 400 gives
        // "height:400px;".
        if (Item.ItemHeight != 0)
        {
            if (Item.ItemHeight <= 1)
            {
                oCanvas.Style.Append("height:" + (Item.ItemHeight * 100).ToString() + "%;");
            }
            else
            {
                oCanvas.Style.Append("height:" + Item.ItemHeight.ToString() + "px;");
            }
        }
        else if (Item.CheckAttribute(ItemAttribute.Height))
        {
            oCanvas.Style.Append("height:" + Item.GetAttribute(User, RunOption, ItemAttribute.Height, DataRow, BaseDetail) + ";");
        }
        // Behaviour attributes from HtmlUltra go on the chart element itself, not on the meta tag
        // or the wrapper.
        if (Item.HasUltra())
        {
            using var oHtmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
            oObject.Ultra = oHtmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
        }
        // The chart is rendered inside a meta tag, which is drawn either bare or inside the
        // app-chart wrapper.
        oMeta.InnerHtml.Append(oObject.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

        // The wrapper's id is the item name prefixed with "div", which keeps it apart from the
        // chart element's id. Any ClassContainer classes are compiled and go only on this wrapper.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using var oTag = new HtmlTag(Item.Id.ToString(), "app-chart", "");
            oTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            oTag.Class.Append("sp-d-chart");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
            {
                oTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            }
            oTag.InnerHtml.Append(oMeta.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            oTag.AddAttribute("data-parent", "0");
            return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        // Without a container, the meta tag is returned as it is.
        return new ActionResult(oMeta.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// Form and page rendering go through Draw rather than DrawWeb, so deferred loading applies to
    /// them as well.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// The placeholder shown while loading carries the chart type as a class, for example
    /// sp-skeleton-bar, using the same Type over _ChartType order as DrawWeb.
    /// </summary>
    public override ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        using var oDiv = new HtmlTag(Item.Id.ToString(), "div", "");
        oDiv.Class.Append("sp-skeleton");
        oDiv.Class.Append("sp-skeleton-chart");
        // As in DrawWeb, the type defaults to line, so an item with neither attribute gets the
        // class sp-skeleton-line, and a Type of "Pie" gives sp-skeleton-pie.
        var vChartType = "line";
        if (Item.CheckAttribute(ItemAttribute._ChartType))
        {
            vChartType = Item.GetAttribute(ItemAttribute._ChartType).ToLower();
        }
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            vChartType = Item.GetAttribute(ItemAttribute.Type).ToLower();
        }
        oDiv.Class.Append("sp-skeleton-" + vChartType.ToLower());
        return new ActionResult(oDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// Offers ten chart settings, each as a name and a "Name:=" template. Only ChartType carries a
    /// description.
    /// </summary>
    public override JsonList Options()
    {
        var vReturn = new JsonArray();
        vReturn.Add("ChartType", "ChartType:=", "Type of Chart");
        vReturn.Add("ChartWidth", "ChartWidth:=");
        vReturn.Add("ChartHeight", "ChartHeight:=");
        vReturn.Add("ChartTarget", "ChartTarget:=");
        vReturn.Add("ChartStart", "ChartStart:=");
        vReturn.Add("ChartLegend", "ChartLegend:=");
        vReturn.Add("ChartAlign", "ChartAlign:=");
        vReturn.Add("ChartTooltips", "ChartTooltips:=");
        vReturn.Add("ChartHover", "ChartHover:=");
        vReturn.Add("ChartPoint", "ChartPoint:=");
        return vReturn;
    }

    /// <summary>
    /// Marks the instance as disposed and always passes true to the base Dispose, whatever value of
    /// disposing was given.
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
