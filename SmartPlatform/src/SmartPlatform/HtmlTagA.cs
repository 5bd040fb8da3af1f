/*
 * Builds the HTML for an anchor element. Both constructors create an HtmlUltra that carries the
 * link's action and click behaviour: one from an action alone, the other from an ObjectItem's
 * attributes, which also fill the class, download and rel. Draw writes the opening tag, the href
 * and the attributes tied to it, the behaviour attributes, the title and any extra attributes,
 * then the content. A disabled link gets no href, download, media, type or behaviour script. An
 * explicit Ultra string takes the place of the script that UltraLink.Create generates.
 */
using System.Text;
using System.Web;
using System.IO;


namespace SmartPlatform
{
    /// <summary>
    /// Create Html Tag Link:
    /// </summary>
    public class HtmlTagA : HtmlTag
    {
        public HtmlUltra UltraLink;

        public string Title { get; set; }
        /// <summary>
        /// hreflang
        /// </summary>
        public string hreflang { get; set; }
        /// <summary>
        /// Rel
        /// </summary>
        public HtmlRelation Rel { get; set; }
        public string UltraValue { get; set; }
        public string Download { get; set; }
        public string Media { get; set; }
        public string MediaType { get; set; }

        public bool ShowTitle = true;

        /// <summary>
        /// The link gets a Run-type HtmlUltra with an empty target and param and zero sizes, and
        /// only then is its Action set. So a link built here carries no target unless one is set
        /// later.
        /// </summary>
        public HtmlTagA(string TagId, string Action) : base(TagId, "a", "")
        {
            UltraLink = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Run, "", "", 0, 0);
            UltraLink.Action = Action;
        }

        /// <summary>
        /// The class, download and rel are set only when the item carries those attributes. A rel
        /// value that does not parse passes HtmlRelation.None as ToEnum's fallback, and Draw writes
        /// no rel for that value.
        /// </summary>
        public HtmlTagA(RunOption RunOption, ObjectItem Item, string TagId, string Action) : base(TagId, "a", "")
        {
            UltraLink = new HtmlUltra(RunOption, Item, Action);
            //
            if (Item.CheckAttribute(ItemAttribute.ClassLink))
                Class = new HtmlClass(Item.GetAttribute(ItemAttribute.ClassLink));
            //
            if (Item.CheckAttribute(ItemAttribute.Download))
                Download = Item.GetAttribute(ItemAttribute.Download);

            if (Item.CheckAttribute(ItemAttribute.Rel))
                Rel = Code.ToEnum(Item.GetAttribute(ItemAttribute.Rel), HtmlRelation.None);
        }

        public override string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The Title property itself is overwritten with the user's language string. The swap
            // therefore lasts, and later draws start from the translated text.
            if (Code.IsLanguageTitle(Title))
                Title = User.Language.GetString(Title);

            StringBuilder sb = new StringBuilder("<a");

            if (!string.IsNullOrEmpty(Id))
                sb.Append(" id=" + Code.Quote(Id, "\""));
            //Ultra tag
            if (!string.IsNullOrEmpty(TagId) && TagId != "0")
            {
                // A TagId of "0" counts as none. When DevelopMode is not None, a second attribute
                // named after the lowercased mode repeats the same TagId.
                sb.Append(" ultra-id=" + Code.Quote(TagId, "\""));
                if (RunOption.DevelopMode != DevelopMode.None)
                    sb.Append(" ultra-" + RunOption.DevelopMode.ToString().ToLower() + "=" + Code.Quote(TagId, "\""));
            }

            //Disabled
            if (Disabled)
            {
                // Disabled links keep their id, title, extra attributes and content, but their
                // class gets sp-disabled added to it.
                sb.Append(" disabled=\"true\" aria-disabled=\"true\" ");
                sb.Append(" class=" + Code.Quote(Class.ToString() + " sp-disabled", "'"));
            }
            else
            {
                if (!Class.IsNullOrEmpty())
                    sb.Append(" class=" + Code.Quote(Class.ToString(), "\""));

                // DownloadName also decides whether the generated script is written:
                // UltraLink.Create runs only when Ultra is empty and DownloadName ends up empty.
                // With Download set and no Action, the name stays non-empty, so the link gets
                // neither a download attribute nor a script.
                string DownloadName = Download;

                if (!string.IsNullOrEmpty(UltraLink.Action))
                {
                    string Link_Action = UltraLink.Action;
                    // Shortcodes are compiled only when the action has both brackets. For example,
                    // "/item?id=[Id]" is filled from DataRow, while "/home" is written unchanged.
                    if (Link_Action.Contains('[') && Link_Action.Contains(']'))
                        Link_Action = ShortCodes.Compile(User, RunOption, Link_Action, DataRow, BaseDetail);

                    // Only the _Blank and _Self types add a target attribute; Blank and Self do
                    // not.
                    sb.Append(" href=" + Code.Quote(Link_Action, "\""));
                    //Insert target
                    if (UltraLink.UltraType == Ultra_Type._Blank)
                        sb.Append(" target=\"_blank\" ");
                    else if (UltraLink.UltraType == Ultra_Type._Self)
                        sb.Append(" target=\"_self\" ");

                    if (Rel != HtmlRelation.None)
                        sb.Append(" rel=\"" + Rel.ToString() + "\" ");

                    if (!string.IsNullOrEmpty(DownloadName))
                    {
                        if (DownloadName.Equals("download", StringComparison.OrdinalIgnoreCase))
                        {
                            string Name = "";
                            // Check URL file
                            Uri uriResult = Code.TryUri(Link_Action);

                            if (uriResult != null && uriResult.IsFile)
                                Name = Path.GetFileName(uriResult.LocalPath);

                            // Only the local copy is replaced, so later draws still see the literal
                            // "download"; an empty name lets the generated ultra attribute be
                            // written below.
                            DownloadName = Name;
                        }

                        sb.Append(" download=\"" + HttpUtility.HtmlAttributeEncode(DownloadName) + "\" ");
                    }

                    if (!string.IsNullOrEmpty(Media))
                        sb.Append(" media=\"" + HttpUtility.HtmlAttributeEncode(Media) + "\" ");

                    if (!string.IsNullOrEmpty(MediaType))
                        sb.Append(" type=\"" + HttpUtility.HtmlAttributeEncode(MediaType) + "\" ");
                }

                //Ultra attribute
                if (!string.IsNullOrEmpty(Ultra))
                    sb.Append(" " + Ultra.Trim());
                else if (string.IsNullOrEmpty(DownloadName))
                    sb.Append(UltraLink.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true));

                // Ultra framework ==============================
                if (!string.IsNullOrEmpty(UltraLink.Role))
                {
                    sb.Append(" ultra-role=" + Code.Quote(UltraLink.Role, "\""));

                    if (!string.IsNullOrEmpty(UltraValue))
                        sb.Append(" ultra-value=" + Code.Quote(UltraValue, "\""));
                }
            }

            //Title
            if (Code.ValidTitle(Title))
                sb.Append(" title=" + Code.Quote(Title, "\""));

            //
            if (Attributes != null && Attributes.Count > 0)
            {
                // An attribute with no key has its value appended verbatim, which allows bare
                // flags or ready-made fragments.
                foreach (HtmlAttribute HA in Attributes)
                {
                    if (!string.IsNullOrEmpty(HA.Key))
                        sb.Append(" " + HA.Key + "=" + Code.Quote(HA.Value, "\""));
                    else
                        sb.Append(" " + HA.Value);
                }
            }
            //
            sb.Append(">");

            // Child items replace all other content. Without items, ShowTitle = false leaves the
            // anchor empty.
            if ((Items != null) && (Items.Count > 0))
            {
                foreach (HtmlTag HT in Items)
                    sb.Append(HT.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

            }
            else if (ShowTitle)
            {
                // InnerHtml containing '<' is treated as markup and written raw. Other text is
                // wrapped in a span without encoding, unlike Title, which is HTML-encoded.
                if (!InnerHtml.IsNullOrEmpty())
                {
                    if (InnerHtml.ToString().Contains("<"))
                        sb.Append(InnerHtml);
                    else
                        sb.Append("<span>" + InnerHtml.ToString() + "</span>");
                }
                else if (!string.IsNullOrEmpty(Title))
                    sb.Append("<span>" + HttpUtility.HtmlEncode(Title) + "</span>");
            }

            sb.Append("</a>");
            return sb.ToString();
        }
    }
}
