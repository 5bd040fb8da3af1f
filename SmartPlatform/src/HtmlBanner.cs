/// <summary>
/// Row of column blocks: each visible child becomes a column whose width class is built from its
/// ColCount attribute.
/// </summary>
public class HtmlBanner : ComponentElement
{
    /// <summary>
    /// Registers the banner as a page component. Its two type names are the only Type values
    /// DrawWeb tells apart, and read-only is rendered through the "disabled" attribute.
    /// </summary>
    public HtmlBanner()
    {
        _Id = (int)ComponentType.Banner;
        _Name = ComponentType.Banner.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/banner.png";

        _Types = new string[] { HtmlBannerType.Banner.ToString(), HtmlBannerType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        // NoContainer passes this name to Tag.AddAttribute along with the allowed attributes, so a
        // read-only banner is drawn with "disabled".
        _ReadOnlyAttribute = "disabled";
    }
    /// <summary>
    /// When Item.IsLoading(DrawOption) holds, the banner may be deferred. The ItemLoading mode
    /// picks a loading helper from the base class instead of markup. Otherwise it is drawn straight
    /// away through DrawWeb.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // The loading URL is built only once, when it is still empty and a loading mode is
            // set. It is stored on the Item, so later calls reuse it.
            if (Item.ItemLoading != DrawLoading.None && Code.IsEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.Dynamic: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                // An unrecognised loading mode draws the banner at once, the same as when no
                // loading applies.
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Picks the layout: Type NoContainer draws only the bare banner, and any other result goes
    /// through DrawBanner, which may add a wrapper.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlBannerType HtmlType = HtmlBannerType.Banner;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Type is compiled per row; unknown values fall back to Banner.
            HtmlType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlBannerType.Banner);
        }

        if (HtmlType == HtmlBannerType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return DrawBanner(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// The wrapper is added only when DrawOption.IsContainer allows it. The output is then an
    /// app-banner tag with class sp-d-banner and data-parent "0" around the full NoContainer
    /// markup.
    /// </summary>
    public ActionResult DrawBanner(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The wrapper id is "div" plus the item name, so the inner banner element keeps the plain
        // name.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag HtmlConainer = new HtmlTag(Item.Id.ToString(), "app-banner", ""))
            {
                HtmlConainer.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                HtmlConainer.Class.Append("sp-d-banner");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    // The container classes are compiled through short codes against the current
                    // row, so they can differ from row to row.
                    HtmlConainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                // The bare banner is drawn completely first and then appended as the wrapper's
                // inner HTML, so both keep their own ids and classes.
                HtmlConainer.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                HtmlConainer.AddAttribute("data-parent", "0");
                return new ActionResult(HtmlConainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the banner element with its compiled name as id, the sp-banner class and the item's
    /// compiled Class and Style. Below it sits one row element that holds a column per visible
    /// child.
    /// </summary>
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "banner", ""))
        {
            Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Tag.Class.Append("sp-banner");
            if (!Code.IsEmpty(Item.Class))
            {
                Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (!Code.IsEmpty(Item.Style))
            {
                Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }
            // The allowed attributes and the read-only name set in the constructor decide which
            // extra attributes reach the tag.
            Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

            // Columns sit inside a row element (sp-r).
            HtmlTag BoardTag = Tag.Add(Item.Id.ToString(), "div");
            BoardTag.Class.Append("sp-r");
            // A null or empty child list leaves the sp-r row in place but with no columns.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem e in Item.GetItems())
                {
                    // Hidden children leave no empty column behind.
                    if (e.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        // Each column is added under the row element and keyed by the child's Id,
                        // so the column order follows GetItems.
                        HtmlTag TagItem = BoardTag.Add(e.Id.ToString(), "div");
                        // A child's id is "div" plus its raw ItemName, not the compiled name used
                        // for the banner itself.
                        TagItem.Id = "div" + e.ItemName;
                        if (e.CheckAttribute(ItemAttribute.ColCount))
                        {
                            // ColCount is placed into the class name as written, e.g. ColCount 4
                            // gives "sp-c-4"; it is not checked to be a number.
                            TagItem.Class.Append("sp-c-" + e.GetAttribute(ItemAttribute.ColCount));
                        }
                        // A child without ClassContainer gets only its sp-c- class, or no class at
                        // all if ColCount is also missing.
                        if (e.CheckAttribute(ItemAttribute.ClassContainer))
                        {
                            // A child's ClassContainer is added as written, without short-code
                            // compilation, unlike the banner's own classes.
                            TagItem.Class.Append(e.GetAttribute(ItemAttribute.ClassContainer));
                        }
                        // The child's own markup is produced by ElementCompiler.ParserObject with
                        // the same options, row and details as the banner.
                        TagItem.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, e, DrawOption, DataRow, BaseDetail));
                    }
                }
            }

            // Client-side behaviour is attached only when the item defines any.
            if (Item.HasUltra())
            {
                // The HtmlUltra helper is disposed as soon as Create returns. Only its result is
                // kept on Tag.Ultra, to be output by Tag.Draw.
                using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, string.Empty))
                {
                    Tag.Ultra = Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
            }

            return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

        }
    }
    /// <summary>
    /// Form output calls DrawWeb directly, so the deferred-loading check in Draw is skipped.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Page output goes through Draw, so deferred loading can apply.
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Table and Page positions use the base list drawing. Toolbar and None positions return a bare
    /// Success result with no markup. Every other position draws the banner normally through Draw.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        DrawPosition DrawPosition = DrawOption.Position;
        if (DrawPosition == DrawPosition.Table || DrawPosition == DrawPosition.Page)
        {
            return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else if (DrawPosition == DrawPosition.Toolbar || DrawPosition == DrawPosition.None)
        {
            return new ActionResult(ResultType.Success);
        }

        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Reports reuse the list rules, so a toolbar or no-position report draws nothing.
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ReportRows ReportRows = new ReportRows();
        // The whole banner becomes one row on a new report page, numbered by the current page
        // count.
        ReportRows.Append(DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail).ToString());
        // The new page's index is the page count before the append, e.g. with 2 existing pages it
        // gets 2.
        ReportPage ReportPage = new ReportPage(Report, Report.Pages.Count, ReportRows);
        Report.Pages.Append(ReportPage);
        return ReportRows;
    }
    /// <summary>
    /// Offers only ClassContainer as an editable option. It is the attribute DrawBanner and the
    /// columns read for extra classes.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray Result = new JsonArray();
        Result.Add(ItemAttribute.ClassContainer.ToString(), "ClassContainer:=;");
        return Result;
    }
    /// <summary>
    /// The flag is set only once. The base class is always called with true, whatever disposing
    /// holds.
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
