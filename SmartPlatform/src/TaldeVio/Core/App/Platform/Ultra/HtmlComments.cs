/*
 * Renders a single comment as a comments element whose children always appear in a fixed order: an
 * avatar wrapper with an optional image, a name span from the item title, an empty menu span, a
 * date span from the footer, and a message block from the value. Draw either takes a
 * deferred-loading path or calls DrawWeb, which builds the element in one pass. The item's class
 * and style go through the shortcode compiler before they are added, and behaviour attributes are
 * attached last.
 */
using System.Linq;

namespace TaldeVio.Core.App.Platform.Ultra;

/// <summary>
/// Renders one comment: an avatar, the title as the author name, a menu slot, the footer as the
/// date, and the value as the message.
/// </summary>
internal class HtmlComments : ComponentElement
{
    /// <summary>
    /// Registers the component as number 49 in the Page category. No Types list is set here, and
    /// the read-only attribute name is "disabled".
    /// </summary>
    public HtmlComments() : base()
    {
        _Id = 49;
        _Name = ComponentType.Comments.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Comments.png";
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable];
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Loading is deferred only when IsLoading reports it. The loading URL is built once, only for
    /// a non-default mode, and any other loading value falls through to DrawWeb.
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
    /// Children are added in the order they appear in the output. The title and the footer are both
    /// resolved with the user, row and detail context.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList? BaseDetail)
    {
        using var oObject = new HtmlTag(Item.Id.ToString(), "comments", "");
        oObject.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
        oObject.Class.Append("sp-comments");
        if (!Item.Class.IsNullOrEmpty())
        {
            oObject.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        }
        if (!Item.Style.IsNullOrEmpty())
        {
            oObject.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        }
        var vPhotoWrap = oObject.Add(Item.Id.ToString(), "div");
        vPhotoWrap.Class.Append("sp-comments-avatar");
        var vPhoto = vPhotoWrap.Add(Item.Id.ToString(), "div");
        vPhoto.Class.Append("sp-comments-avatar-image");
        // The avatar image element is added only when an image is set; the avatar wrapper is
        // always present.
        if (Item.Image != null)
        {
            var vPhotoImg = vPhoto.AddImage(Item.Id.ToString());
            vPhotoImg.Class.Append("sp-comments-photo");
            // The image source is the image's string form, used without shortcode compilation.
            vPhotoImg.Source = Item.Image.ToString();
        }
        var vNameWrap = oObject.Add(Item.Id.ToString(), "span");
        vNameWrap.Class.Append("sp-comments-name");
        vNameWrap.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        // The menu span is always emitted empty by this method.
        var vMenu = oObject.Add(Item.Id.ToString(), "span");
        vMenu.Class.Append("sp-comments-menu");
        var vDate = oObject.Add(Item.Id.ToString(), "span");
        vDate.Class.Append("sp-comments-date");
        // The footer is rendered with the full draw context, and its text becomes the date.
        vDate.InnerHtml.Append(Item.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
        var vComment = oObject.Add(Item.Id.ToString(), "div");
        vComment.Class.Append("sp-comments-message");
        // The message is appended as stored and is not passed through the shortcode compiler,
        // unlike the class and style values.
        if (Item.Value != null)
        {
            vComment.InnerHtml.Append(Item.Value.ToString());
        }
        // Behaviour attributes are attached only when the item defines them.
        if (Item.HasUltra())
        {
            using var oHtmlUltra = new HtmlUltra(RunOption, Item, string.Empty);
            oObject.Ultra = oHtmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
        }

        // The comment is returned as one drawn string. There is no container branch, so no wrapper
        // is ever added around it.
        return new ActionResult(oObject.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// No options are offered, so the list is empty.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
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
