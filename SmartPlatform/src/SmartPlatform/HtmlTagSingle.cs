/*
 * Writes a single void element, such as an input, under the given tag name with a lowercased type.
 * Attributes are written in this order: type, id, ultra ids, extra attributes, class, style, the
 * raw Ultra string, the raw Attribute string, then " />". Keyed extra attributes are escaped
 * inline here rather than through Code.Quote.
 */
using System.Text;
using System.Web;


namespace SmartPlatform
{
    /// <summary>
    /// Create Html Tag Input of Select
    /// </summary>
    public class HtmlTagSingle : HtmlTag
    {
        public string Type = "text";

        public HtmlTagSingle(string TagId, string TagName, string Type) : base(TagId, TagName, "")
        {
            // The type is lowercased once, at construction, so "Text" is written as type="text".
            this.Type = Type.ToLower();
        }

        public override string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<" + TagName);

            if (!string.IsNullOrEmpty(Type))
                sb.Append(" type=" + Code.Quote(Type, "\""));

            if (!string.IsNullOrEmpty(Id))
                sb.Append(" id=" + Code.Quote(Id, "\""));

            //Ultra tag
            if (!string.IsNullOrEmpty(TagId) && TagId != "0")
            {
                sb.Append(" ultra-id=" + Code.Quote(TagId, "\""));
                if (RunOption.DevelopMode != DevelopMode.None)
                    sb.Append(" ultra-" + RunOption.DevelopMode.ToString().ToLower() + "=" + Code.Quote(TagId, "\""));
            }

            // Extra attributes come before class and style in the output, unlike in the anchor and
            // image tags.
            if (Attributes != null && Attributes.Count > 0)
            {
                foreach (HtmlAttribute HA in Attributes)
                {
                    // The value's & is written as &amp; (first) and its quotes as &quot;, so the
                    // browser reads it whole and as it is.
                    if (!string.IsNullOrEmpty(HA.Key))
                        sb.Append(" " + HA.Key + "=\"" + HA.Value?.Replace("&", "&amp;").Replace("\"", "&quot;") + "\"");
                    else
                        sb.Append(" " + HA.Value);
                }
            }

            if (!Class.IsNullOrEmpty())
                sb.Append(" class=" + Code.Quote(Class.ToString(), "\""));

            if (!Style.IsNullOrEmpty())
                sb.Append(" style=" + Code.Quote(Style.ToString(), "\""));

            //Ultra attribute
            if (!string.IsNullOrEmpty(Ultra))
                sb.Append(" " + Ultra);

            // Attribute is appended raw after Ultra, with no quoting or encoding.
            if (!string.IsNullOrEmpty(Attribute))
                sb.Append(" " + Attribute);

            sb.Append(" />");

            return sb.ToString();
        }
    }
}
