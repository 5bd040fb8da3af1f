/// <summary>
/// Renders a profile block whose header shows the business title and whose title line greets the
/// user by the FirstName option. The item supplies only the element id. Its value, data and
/// children do not affect the output, and Draw does not branch on the two registered types.
/// </summary>
internal class HtmlProfile : SystemElement
{
    public HtmlProfile()
    {
        _Id = (int)SystemElementType.Profile;
        _Name = SystemElementType.Profile.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Profile.png";
        _Types = new[] { HtmlProfileType.WithOutPicture.ToString(), HtmlProfileType.WithInPicture.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var r = new HtmlTag(Item.Id.ToString(), "profile"))
        {
            r.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            r.Class.Append("sp-profile");
            var h = r.Add(Item.Id.ToString(), "div");
            h.Class.Append("sp-profile-header");
            var t = h.Add(Item.Id.ToString(), "h1");
            // The header's font size is fixed inline and is not taken from the item's Style.
            t.Style.Append("font-size:30px;");
            t.Class.Append("sm-center");
            // The business title is appended exactly as User.Business returns it for this run
            // option.
            t.InnerHtml.Append(User.Business(RunOption).BusinessTitle);
            var o = r.Add(Item.Id.ToString(), "div");
            o.Class.Append("sp-profile-title");
            var n = o.Add(Item.Id.ToString(), "h2");
            n.Class.Append("sm-center");
            // The first name is HTML-encoded. Convert.ToString turns a null option into an empty
            // string, so the greeting still renders and ends in " , !".
            n.InnerHtml.Append(User.Title(Titles.Welcome) + " , " + System.Net.WebUtility.HtmlEncode(Convert.ToString(User.GetOption("FirstName"))) + "!");
            var e = r.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(e);
        }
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
