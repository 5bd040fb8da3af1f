/*
 * Renders a bullet component as a fixed-size 598×80 element carrying the sp-bullet class. Draw
 * first checks whether the item is set to load in a deferred mode and hands off to the matching
 * loader; otherwise, or for an unlisted mode, it renders directly through DrawWeb. Options
 * supplies an empty option list, and Dispose follows the same flag-guarded pattern as the other
 * components.
 */
using System.Web;
using TaldeVio.Core;
using SmartPlatform;

internal class HtmlBullet : ComponentElement
{
    #region -> Constructors <-
    public HtmlBullet()
        : base()
    {
        _Icon = "/themes/base/images/elements/Bullet.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class
                                               , ComponentAttribute.Style
                                               , ComponentAttribute.Disable
                                               };
        // The disabled attribute is the one used to express read-only state for this element.
        _ReadOnlyAttribute = "disabled";
    }
    #endregion

    #region -> Methods <-

    #region Draw
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Deferred loading applies only when the item reports it is loading for this DrawOption;
        // any ItemLoading value outside After, Continuous and Manual falls through to an immediate
        // DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Html = new HtmlTag(Item.Id.ToString(), "bullet", ""))
        {
            Html.Class.Append("sp-bullet");
            // The item's class text can hold short codes, so it is compiled against the current
            // DataRow and BaseDetail before being appended after sp-bullet.
            if (!Item.Class.IsNullOrEmpty()) Html.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            // The inline size matches the 598×80 viewBox and width/height set on the svg tag
            // below.
            Html.Style.Append("border-width: 1px; margin-left: 0px; margin-top: -1px; width: 598px; height: 80px;");

            HtmlTag SVG = new HtmlTag(Item.Id.ToString(), "svg", "");
            SVG.Class.Append("sp-bullet-svg");
            SVG.AddAttribute("viewBox", "0 0 598 80");
            SVG.AddAttribute("height", "80");
            SVG.AddAttribute("width", "598");

            return new ActionResult(Html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    #endregion

    #region Options
    public override JsonList Options()
    {
        JsonList Options = new JsonArray();
        {
            // The list is returned without being disposed, so callers get a usable
            // object.
            return Options;
        }
    }
    #endregion

    #region IDispose
    protected override void Dispose(bool disposing)
    {
        // The disposed flag lets the local block run at most once; base disposal is then invoked
        // on every call.
        if (!disposed)
        {
            if (disposing)
            {

            }

            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion

    #endregion
}
