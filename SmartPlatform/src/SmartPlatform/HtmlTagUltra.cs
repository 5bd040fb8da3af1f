/*
 * Writes a shortcode in bracket form rather than HTML. The output is the tag name and its
 * attributes inside '[' and ']', then the children's output, then InnerHtml, then the closing
 * "[/name]". The empty id means no ultra-id is involved.
 */
using System.Text;
using System.Web;


namespace SmartPlatform
{
    /// <summary>
    /// Ultra Short Code
    /// </summary>
    public class HtmlTagUltra : HtmlTag
    {
        public HtmlTagUltra(string Name) : base("", Name, "")
        {
        }

        public override string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            StringBuilder sb = new StringBuilder("[" + TagName);

            if ((Attributes != null) && (Attributes.Count > 0))
            {
                foreach (HtmlAttribute HA in Attributes)
                {
                    if (!string.IsNullOrEmpty(HA.Key))
                        sb.Append(" " + HA.Key + "=" + Code.Quote(HA.Value, "\""));
                    else
                        sb.Append(" " + HA.Value);
                }
            }

            sb.Append("]");

            if ((Items != null) && (Items.Count > 0))
            {
                foreach (HtmlTag HT in Items)
                    sb.Append(HT.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }

            // InnerHtml follows the child output, so both are written when both are present.
            sb.Append(InnerHtml);
            sb.Append("[/" + TagName + "]");

            return sb.ToString();
        }
    }
}
