using System.Net;
using System.Text;

/// <summary>
/// One &lt;meta&gt; tag of the page head: name or http-equiv, content and scheme. ToString writes
/// the tag with its values encoded for an attribute; empty name, http-equiv and scheme are left out.
/// </summary>
public class MetaTag : Disposable
{
    public string Name { get; set; }

    public string HttpEquiv { get; set; }

    public string Content { get; set; }

    public string Scheme { get; set; }

    public MetaTag(string Name, string HttpEquiv, string Content, string Scheme)
    {
        this.Name = Name;
        this.HttpEquiv = HttpEquiv;
        this.Content = Content;
        this.Scheme = Scheme;
    }

    public override string ToString()
    {
        StringBuilder Tag = new StringBuilder("<meta");
        if (!string.IsNullOrEmpty(Name))
        {
            Tag.Append(" name=\"" + WebUtility.HtmlEncode(Name) + "\"");
        }
        if (!string.IsNullOrEmpty(HttpEquiv))
        {
            Tag.Append(" http-equiv=\"" + WebUtility.HtmlEncode(HttpEquiv) + "\"");
        }
        Tag.Append(" content=\"" + WebUtility.HtmlEncode(Content ?? "") + "\"");
        if (!string.IsNullOrEmpty(Scheme))
        {
            Tag.Append(" scheme=\"" + WebUtility.HtmlEncode(Scheme) + "\"");
        }
        Tag.Append(">");
        return Tag.ToString();
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
