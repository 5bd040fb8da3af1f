/*
 * Renders a barcode form element as an image whose source is a platform barcode endpoint, with the
 * item's value escaped into the query string. Draw sends items that are loading for this draw to
 * After, Continuous or Manual, according to their loading mode. Every other case, and DrawReport,
 * goes to DrawWeb. DrawWeb picks the endpoint from the item's type and puts the image in a barcode
 * tag. It wraps that tag in a link when the item has an ultra or an action, then passes the markup
 * through DrawAppend.
 */
using System;
using System.Data;

public class HtmlBarcode : ComponentElement
{
    /// <summary>
    /// Registers the element as Barcode in the Form category, offering nine attributes. The three
    /// type names come from the BarcodeType enum, and DrawWeb matches them after lowercasing, so
    /// QR_Code is compared as qr_code.
    /// </summary>
    public HtmlBarcode()
    {
        _Id = (int)ComponentType.Barcode;
        _Name = ComponentType.Barcode.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Barcode.png";
        _Types = new string[] { BarcodeType.Code39.ToString(), BarcodeType.Code128.ToString(), BarcodeType.QR_Code.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.Required, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
    }
    #region Public Override
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only items in loading state for this DrawOption go through the loading modes. A loading
        // item with any other mode, like every item that is not loading, is drawn directly by
        // DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.After:
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "barcode"))
        {
            Tag.Class.Append("sp-f-barcode");
            if (!Item.Class.IsNullOrEmpty())
                Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            // A null or empty Type leaves this empty, which falls to the default case and the
            // one-dimensional endpoint.
            string BarcodeType = "";
            if (!string.IsNullOrEmpty(Item.Type))
                BarcodeType = Item.Type;
            string BarcodeValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            string WebUrl;
            // Code39, Code128 and any unknown type all use /platform/barcode/, and only qr_code
            // uses /platform/barcode2d/. A null value yields an empty d parameter, and a value
            // such as A B is sent as A%20B.
            switch (BarcodeType.ToLower())
            {
                case "code39":
                    // The value is escaped before it is appended to the URL, so characters such as
                    // "&" or "#" stay part of the value.
                    WebUrl = "/platform/barcode/?d=" + Uri.EscapeDataString(BarcodeValue ?? "");
                    break;
                case "code128":
                    WebUrl = "/platform/barcode/?d=" + Uri.EscapeDataString(BarcodeValue ?? "");
                    break;
                case "qr_code":
                    WebUrl = "/platform/barcode2d/?d=" + Uri.EscapeDataString(BarcodeValue ?? "");
                    break;
                default:
                    WebUrl = "/platform/barcode/?d=" + Uri.EscapeDataString(BarcodeValue ?? "");
                    break;
            }
            int _Id = Item.Id;
            using (HtmlTagImg Img = new HtmlTagImg(_Id.ToString()))
            {
                Img.Source = WebUrl;
                Img.Class.Append("sp-barcode");
                // The tooltip shows the raw value, not the escaped one in the URL.
                Img.Title = BarcodeValue;
                Tag.Add(Img);

                // With an ultra or a non-empty action, the drawn barcode tag becomes the inner
                // HTML of an sp-link anchor, plus any ClassLink classes, and DrawAppend receives
                // the anchor. Otherwise it receives the tag itself.
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                {
                    using (HtmlTagA _A = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Code.Empty()))
                    {
                        _A.Class.Append("sp-link");
                        if (Item.CheckAttribute(ItemAttribute.ClassLink))
                            _A.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                        _A.InnerHtml.Append(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        return DrawAppend(User, RunOption, _A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
                    }
                }
                return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
            }
        }
    }
    #endregion
    #region Web
    /// <summary>
    /// Reports get the same image markup as the web view.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    #endregion
    /// <summary>
    /// The barcode offers no extra settings of its own.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }
    #region Dispose...
    /// <summary>
    /// Sets the disposed flag on the first call only. base.Dispose is called with true on every
    /// call, whatever disposing holds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }// end Dispose()
    #endregion
}
