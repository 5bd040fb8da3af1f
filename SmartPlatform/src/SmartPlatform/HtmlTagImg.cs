/*
 * Renders an image as one self-closing img tag. The Comment and Map strings are then appended
 * verbatim after it. The source is written as given unless it is a root-relative path, which is
 * prefixed with Application.AppVirtualHost. Title becomes alt, and MapName becomes a usemap
 * reference. Role and Value become ultra-role and ultra-value.
 */
using System.Text;
using System.Web;

namespace SmartPlatform
{
    public class HtmlTagImg : HtmlTag
    {
        /// <summary>
        /// Source is used as is. For "data:" URIs, shortcodes and relative paths, only a value
        /// starting with '/', such as "/img/a.png", is combined with the virtual host. The
        /// shortcode check runs first, so a shortcode is never prefixed.
        /// </summary>
        public string Source { get; set; }
        public string Value { get; set; }
        public string Title { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string MapName { get; set; }
        public string Map { get; set; }
        public string Role { get; set; }
        public string Comment { get; set; }

        public HtmlTagImg(string TagId) : base(TagId, "img", "") { }

        public override string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<img");

            //Source
            if (Source.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                sb.Append(" src=" + Code.Quote(Source, "\""));
            else if (Code.CheckShortCode(Source))
                sb.Append(" src=" + Code.Quote(Source, "\""));
            else if (Source.StartsWith('/'))
                sb.Append(" src=" + Code.Quote(UltraUrl.Combine(Application.AppVirtualHost, Source), "\""));
            else
                sb.Append(" src=" + Code.Quote(Source, "\""));
            
            //Title
            if (Code.ValidTitle(Title))
                sb.Append(" alt=" + Code.Quote(Title, "\""));

            //ID
            if (!string.IsNullOrEmpty(Id))
                sb.Append(" id=" + Code.Quote(Id, "\""));

            //Ultra tag
            if (!string.IsNullOrEmpty(TagId) && TagId != "0")
            {
                // As with links, a TagId of "0" writes no ultra-id. A DevelopMode other than None
                // repeats the TagId under the lowercased mode name.
                sb.Append(" ultra-id=" + Code.Quote(TagId, "\""));
                if (RunOption.DevelopMode != DevelopMode.None)
                    sb.Append(" ultra-" + RunOption.DevelopMode.ToString().ToLower() + "=" + Code.Quote(TagId, "\""));
            }

            if (!Class.IsNullOrEmpty())
                sb.Append(" class=" + Code.Quote(Class.ToString(), "\""));
            
            if (!Style.IsNullOrEmpty())
                sb.Append(" style=" + Code.Quote(Style.ToString(), "\""));

            if (!string.IsNullOrEmpty(Width))
                sb.Append(" width=" + Code.Quote(Width, "\""));

            // Height is trimmed before quoting; Width is written untrimmed.
            if (!string.IsNullOrEmpty(Height))
                sb.Append(" height=" + Code.Quote(Height.Trim(), "\""));

            // MapName is encoded and given a '#' prefix, so "floor" yields usemap="#floor", which
            // points at the map markup in Map.
            if (!string.IsNullOrEmpty(MapName))
                sb.Append(" usemap=\"#" + HttpUtility.HtmlAttributeEncode(MapName) + "\"");

            //Ultra attribute
            if (!string.IsNullOrEmpty(Ultra))
                sb.Append(" " + Ultra);

            // Ultra framework ==============================
            if (!string.IsNullOrEmpty(Role))
                sb.Append(" ultra-role=" + Code.Quote(Role, "\""));

            if (!string.IsNullOrEmpty(Value))
                sb.Append(" ultra-value=" + Code.Quote(Value, "\""));

            if (Attributes != null && Attributes.Count > 0)
            {
                foreach (HtmlAttribute HA in Attributes)
                {
                    if (!string.IsNullOrEmpty(HA.Key))
                        sb.Append(" " + HA.Key + "=" + Code.Quote(HA.Value, "\""));
                    else
                        sb.Append(" " + HA.Value);
                }
            }
            //
            sb.Append("/>");
            //
            if (!string.IsNullOrEmpty(Comment))
                sb.Append(Comment);
            //
            if (!string.IsNullOrEmpty(Map))
                sb.Append(Map);
            //
            return sb.ToString();
        }
    }
}
