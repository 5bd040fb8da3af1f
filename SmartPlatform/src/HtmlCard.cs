/*
 * Renders a card component as HTML, with an optional header, image, body, footer and menu section
 * inside one tag. Draw either hands the item to a deferred-loading renderer, setting
 * ItemLoadingUrl first when it is empty, or calls DrawWeb. DrawWeb dispatches on the Type
 * attribute to one of four renderers. Platform and Custom wrap NoContainer and CustomNoContainer
 * in an outer container tag when DrawOption.IsContainer allows. The list, report, form and page
 * entry points reuse DrawList or DrawWeb, and ToJson describes the card as a JSON object instead
 * of markup.
 */
using System;
using System.Linq;
using System.Resources;


public class HtmlCard : ComponentElement
{
    #region Constructor

    /// <summary>
    /// Registers the card as a Page-category component with four type names, which DrawWeb parses
    /// the Type attribute against.
    /// </summary>
    public HtmlCard()
    {
        _Id = (int)ComponentType.Card;
        _Name = ComponentType.Card.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Card.png";

        _Types = new[] { HtmlCardType.Card.ToString(), HtmlCardType.NoContainer.ToString(), HtmlCardType.Custom.ToString(), HtmlCardType.CustomNoContainer.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    #endregion

    #region Methods

    /// <summary>
    /// Deferred modes need a URL to load the item from, so it is resolved before the switch hands
    /// the item to the base-class renderer.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // The URL is computed only for non-default loading modes and only when it is empty. A
            // value already stored on the item is kept, so later draws of the same item reuse it.
            if (Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }

            // Modes other than the four listed fall back to rendering the card in place.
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
                    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlCardType pType = HtmlCardType.Card;
        // ToEnum is given Card as its fallback, so a missing or unparseable Type ends in the
        // default branch and goes to Platform. Only the Custom types skip the header, image,
        // footer and menu sections.
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            pType = Code.ToEnum<HtmlCardType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlCardType.Card);
        }

        switch (pType)
        {
            case HtmlCardType.CustomNoContainer:
                return CustomNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlCardType.Custom:
                return Custom(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlCardType.NoContainer:
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            default:
                return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Appends the sections in a fixed order: header, image, body, footer, menu. The markup follows
    /// that order, and each section is added only when its source is present.
    /// </summary>
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag div = new HtmlTag(Item.Id.ToString(), "card", "");
        try
        {
            div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            div.Class.Append("sp-card");

            if (!Item.Class.IsNullOrEmpty()) div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) div.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));


            #region Card Title

            if (Item.HasTitle())
            {
                HtmlTag title = div.Add(Item.Id.ToString(), "card-header");
                title.Class.Append("sp-card-header");
                // Title children, when set, are rendered as objects. Otherwise the compiled title
                // text is used.
                if (Item.Title.Items != null)
                {
                    title.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    title.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            #endregion


            #region Ultra

            // url stays empty unless the item has an ultra setting or a non-empty action. It is
            // reused by both the image link and the body's Ultra value, so this block must run
            // before both of them.
            string url = string.Empty;
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                // HtmlUltra is built from the item's compiled action and disposed right after
                // Create returns the url string.
                using (HtmlUltra pUltra = new HtmlUltra(RunOption, Item, Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    pUltra.UltraModel = Ultra_Model.Ultra;
                    url = pUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
            }

            #endregion


            #region Card Image

            // The image section needs a non-null, non-empty Image. Its tag is added to the card
            // before the image itself is resolved.
            if (Item.Image != null && !Item.Image.IsNullOrEmpty())
            {
                HtmlTag image = div.Add(Item.Id.ToString(), "card-image");
                image.Class.Append("sp-card-image");
                string pSource = Item.Image.ToString();

                // Shortcodes are compiled only when the source contains both '[' and ']'. For
                // example, a plain path like /img/a.png is used exactly as written.
                if (pSource.ToString().Contains('[') && pSource.ToString().Contains(']'))
                {
                    pSource = ShortCodes.Compile(User, RunOption, pSource, DataRow, BaseDetail);
                }

                HtmlTagImg img = new HtmlTagImg(Item.Id.ToString());

                // A source that passes IsValidImage is used directly. Otherwise the user's
                // show.png icon is shown instead, and the original source is kept in an HTML
                // comment beside the image.
                if (ValidationCompiler.IsValidImage(User, RunOption, pSource))
                {
                    img.Source = pSource;

                    // The item title is used as the image title only when it is plain text,
                    // meaning a non-empty title with no children. Otherwise the user's generic
                    // image title is used.
                    if (Item.Title.Items == null && !Item.Title.IsNullOrEmpty())
                    {
                        img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }
                    else
                    {
                        img.Title = User.Title(Titles.Image);
                    }
                }
                else
                {
                    img.Source = User.GetIcon(RunOption, "/object/show.png");

                    if (Item.Title.Items == null && !Item.Title.IsNullOrEmpty())
                    {
                        img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }
                    else
                    {
                        img.Title = User.Title(Titles.Image);
                    }

                    img.Comment = "<!--source:" + pSource.ToString() + "-->";
                }

                // With a url, the image is placed inside a link that carries the url as its Ultra
                // value and a title chosen by the same rule as the image. Without a url, the image
                // is added directly to the image section.
                if (!string.IsNullOrEmpty(url))
                {
                    HtmlTagA media = image.AddTagA(Item.Id.ToString(), "");
                    media.Class.Append("sp-link");

                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        media.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }

                    media.Ultra = url;

                    if (Item.Title.Items == null && !Item.Title.IsNullOrEmpty())
                    {
                        media.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }
                    else
                    {
                        media.Title = User.Title(Titles.Image);
                    }
                    // An icon, as a link of an icon alone: its title shows (the placeholder art is blank).
                    img.Class.Append("sp-icon");
                    media.Add(img);
                }
                else
                {
                    image.Add(img);
                }
            }

            #endregion


            #region Card Body

            // Children are filtered with Except over the set {39} before the body is built. The
            // count is checked again because the filter can leave nothing. In that case the item's
            // own value becomes the body if it has one.
            var tItems = Item.GetItems();
            if (tItems != null && tItems.Count > 0) tItems = Item.GetItems().Except(new int[] { 39 });
            if (tItems != null && tItems.Count > 0)
            {
                HtmlTag divBody = div.Add(Item.Id.ToString(), "card-body");
                divBody.Class.Append("sp-card-body");
                // The body gets the same url as the image link. With no action or ultra setting
                // this is the empty string.
                divBody.Ultra = url;
                divBody.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, tItems, DrawOption, DataRow, BaseDetail));
            }
            else if (Item.Value != null && !Item.Value.IsNullOrEmpty())
            {
                HtmlTag divBody = div.Add(Item.Id.ToString(), "card-body");
                divBody.Class.Append("sp-card-body");
                divBody.Ultra = url;
                divBody.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
            }

            #endregion


            #region Footer

            // Footer children, when set, are rendered as objects. Otherwise the footer's own
            // string form is compiled with the current row and detail.
            if (Item.HasFooter())
            {
                HtmlTag footer = div.Add(Item.Id.ToString(), "card-body");
                footer.Class.Append("sp-card-footer");

                if (Item.Footer.Items != null)
                {
                    footer.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Footer.Items, DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    footer.InnerHtml.Append(Item.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            #endregion

            #region Content Menu

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Only the first Menu child is looked up. Without it no menu
                // section is drawn.
                var tMenuItem = Item.GetItems().GetByElementId((int)ComponentType.Menu);
                if (tMenuItem != null)
                {
                    // A menu child without a parseable Type is treated as PopDownButton. Only
                    // HoverMenu gives the section the sp-card-hover class; every other type gets
                    // sp-card-menu. In both cases the menu's children become the section's whole
                    // content.
                    HtmlMenuType pMenu = HtmlMenuType.PopDownButton;
                    if (tMenuItem.CheckAttribute(ItemAttribute.Type))
                    {
                        pMenu = Code.ToEnum<HtmlMenuType>(tMenuItem.GetAttribute(ItemAttribute.Type), HtmlMenuType.PopDownButton);
                    }

                    HtmlTag divMenu = div.Add(Item.Id.ToString(), "card-body");
                    if (pMenu == HtmlMenuType.HoverMenu)
                    {
                        divMenu.Class.Append("sp-card-hover");
                        divMenu.InnerHtml = ElementCompiler.ParserObjects(User, RunOption, tMenuItem.GetItems(), DrawOption, DataRow, BaseDetail);
                    }
                    else
                    {
                        divMenu.Class.Append("sp-card-menu");
                        divMenu.InnerHtml = ElementCompiler.ParserObjects(User, RunOption, tMenuItem.GetItems(), DrawOption, DataRow, BaseDetail);
                    }
                }
            }

            #endregion


            // The card is drawn inside the try so the markup is produced before the finally
            // disposes the tag.
            return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (div != null) div.Dispose();
        }
    }

    /// <summary>
    /// Wraps the full card in an app-card tag when IsContainer holds. ClassContainer is compiled
    /// through shortcodes, but ColCount is appended raw: ColCount 3 gives class sp-c-3, and the
    /// Options default of 6 gives sp-c-6.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag div;
            div = new HtmlTag(Item.Id.ToString(), "app-card", "");
            try
            {
                // The "div" prefix keeps the wrapper's id distinct from the inner card, which uses
                // the bare name.
                div.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                div.Class.Append("sp-d-card");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }

                if (Item.CheckAttribute(ItemAttribute.ColCount))
                {
                    div.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                }

                div.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                div.AddAttribute("data-parent", "0");
                return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (div != null) div.Dispose();
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// A lighter card: only the sp-card tag with the item's class and style, and all children as
    /// its content, with no header, image, body filtering, footer or menu handling.
    /// </summary>
    public ActionResult CustomNoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag div = new HtmlTag(Item.Id.ToString(), "card", "");
        try
        {
            div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            div.Class.Append("sp-card");

            if (!Item.Class.IsNullOrEmpty()) div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) div.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));


            #region Ultra

            string url = string.Empty;
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlUltra pUltra = new HtmlUltra(RunOption, Item, string.Empty))
                {
                    pUltra.UltraModel = Ultra_Model.Ultra;
                    url = pUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
            }

            #endregion

            #region Card Body

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // The children replace the tag's content. With no children the card is drawn with
                // empty content.
                div.InnerHtml = ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
            }

            #endregion


            return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (div != null) div.Dispose();
        }
    }

    /// <summary>
    /// Uses the same wrapping as Platform (app-card, sp-d-card, compiled ClassContainer,
    /// sp-c-ColCount, data-parent="0") around CustomNoContainer instead of NoContainer.
    /// </summary>
    public ActionResult Custom(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag div;
            div = new HtmlTag(Item.Id.ToString(), "app-card", "");
            try
            {
                div.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                div.Class.Append("sp-d-card");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }

                if (Item.CheckAttribute(ItemAttribute.ColCount))
                {
                    div.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                }

                div.InnerHtml.Append(CustomNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                div.AddAttribute("data-parent", "0");
                return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (div != null) div.Dispose();
            }
        }
        else
        {
            return CustomNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // An item with no visibility expression is always drawn; otherwise CheckVisible decides. A
        // hidden item yields Code.Empty() instead of markup, and the list form is a bare card tag
        // holding only the item's value.
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag div;
            div = new HtmlTag(Item.Id.ToString(), "card", "");
            try
            {
                div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                div.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
                return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (div != null) div.Dispose();
            }
        }
        else
        {
            return new ActionResult(Code.Empty());
        }
    }

    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Report drawing reuses the list markup, including its visibility check.
        return this.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Renders the list form once into a new row set and appends it as a new page. The page
        // number is the current page count, so a report with 2 pages gets page 2. The same rows
        // are also returned.
        ReportRows pRows = new ReportRows();
        pRows.Append(this.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail).ToString());

        ReportPage pPage = new ReportPage(Report, Report.Pages.Count, pRows);
        Report.Pages.Append(pPage);
        return pRows;
    }

    /// <summary>
    /// Forms and pages use the full type-dispatched rendering, the same path as an in-place Draw.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Builds a OneCard wrapper with width 100 and height -1. It holds one data entry whose item
    /// list contains a single card with title, value when set, fixed colour 008080, compiled action
    /// and the same size. The value is the raw ToString of Item.Value, not compiled through
    /// GetValue as the other renderers do.
    /// </summary>
    public override JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        int tWidth = 100;
        int tHeight = -1;

        JsonObject pWrapper = new JsonObject();
        pWrapper.Add("Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        pWrapper.Add("Type", "OneCard");
        pWrapper.Add("Width", tWidth.ToString(), FieldType.fNumber);
        pWrapper.Add("Height", tHeight.ToString(), FieldType.fNumber);

        using (JsonList pData = new JsonArray())
        {
            using (JsonObject pCard = new JsonObject())
            {
                pCard.Add("Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                if (Item.Value != null) pCard.Add("Value", Item.Value.ToString());
                pCard.Add("Color", "008080");
                pCard.Add("Action", Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));
                pCard.Add("Width", "100", FieldType.fNumber);
                pCard.Add("Height", "-1", FieldType.fNumber);
                pData.Append("", "").Items = new JsonArray(pCard);
            }
            pWrapper.Add("Data", "").Items = new JsonArray(pData);
        }

        return pWrapper;
    }

    /// <summary>
    /// Defaults for ClassContainer (empty) and ColCount (6), which are read by Platform and Custom.
    /// </summary>
    public override JsonObject Options()
    {
        JsonObject tObject = new JsonObject();
        tObject.Add("ClassContainer", "ClassContainer:=;");
        tObject.Add("ColCount", "ColCount:=6");
        return tObject;
    }

    /// <summary>
    /// Sets the disposed flag once, then calls the base class with true on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }

    #endregion
}
