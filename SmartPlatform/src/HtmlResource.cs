/*
 * Emits one tag that loads the item's value as a resource, chosen by file extension. A .css value
 * gives a stylesheet link, .js gives a script tag with src, and anything else gives a prefetch
 * link marked as an image. The value is computed once for the extension test and computed again,
 * trimmed by Code.Trim, for the URL.
 */
using System.IO;
internal class HtmlResource : SystemElement
{
    public HtmlResource()
    {
        _Id = (int)SystemElementType.Resource;
        _Name = SystemElementType.Resource.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Resource.png";
        _Types = new string[] { HtmlResourceType.Platform.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var t = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        ActionResult result;
        // Path.GetExtension returns the last extension with its dot, and the comparison ignores
        // case, so "site.CSS" takes this branch. A value with no extension yields an empty string
        // and reaches the final branch.
        if (string.Equals(Path.GetExtension(t), ".css", StringComparison.OrdinalIgnoreCase))
        {
            using (var r = new HtmlTagSingle(Item.Id.ToString(), "link", ""))
            {
                r.AddAttribute("rel", "stylesheet");
                // The href is a fresh GetValue call passed through Code.Trim, not the variable t
                // tested above.
                r.AddAttribute("href", Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)));
                result = new ActionResult(r.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else if (string.Equals(Path.GetExtension(t).ToLower(), ".js", StringComparison.OrdinalIgnoreCase))
        {
            using (var r1 = new HtmlTag(Item.Id.ToString(), "script"))
            {
                // The script tag is a paired HtmlTag with no inner content, while both link
                // branches use HtmlTagSingle.
                r1.AddAttribute("src", Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)));
                result = new ActionResult(r1.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            using (var r2 = new HtmlTagSingle(Item.Id.ToString(), "link", ""))
            {
                // Every other extension, including none at all, produces a prefetch link with
                // as="image".
                r2.AddAttribute("rel", "prefetch");
                r2.AddAttribute("href", Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)));
                r2.AddAttribute("as", "image");
                result = new ActionResult(r2.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        // Exactly one branch assigns result, and each branch draws its tag before that tag's using
        // block disposes it.
        return result;
    }
    public override JsonList Options()
    {
        return null;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
            disposed = true;
        base.Dispose(true);
    }
}
