/*
 * Emits markup with no element of its own: the base gets an empty id and tag name. Draw returns
 * the concatenated output of the child items, or InnerHtml's text unchanged when there are none.
 */
using System.Text;

namespace SmartPlatform
{
    public class HtmlTagMeta : HtmlTag
    {
        public HtmlTagMeta(string InnerHTML) : base(string.Empty, string.Empty, "")
        {
            InnerHtml.Append(InnerHTML);
        }

        public HtmlTagMeta(ActionResult InnerHTML) : base(string.Empty, string.Empty, "")
        {
            InnerHtml.Append(InnerHTML);
        }

        public override string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Child items take precedence; InnerHtml is then ignored even if it was filled.
            if (Items != null && Items.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (HtmlTag HT in Items)
                    sb.Append(HT.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                return sb.ToString();
            }
            else
                return InnerHtml.ToString();
        }
    }
}
