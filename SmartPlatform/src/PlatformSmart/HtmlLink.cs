/*
 * Describes link tags and holds a list of them. A page can render the list through
 * HtmlLinks.Create, which joins each link's ToString output into one HTML-code result. It can also
 * go through AdvHtml, which reads Href, Rel and Type and builds its own tags.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace PlatformSmart
{
    public class HtmlLink : Disposable
    {
        public string Href { get; internal set; } 
        public string Rel { get; internal set; } 
        public string Type { get; internal set; } 
        
        public HtmlLink(string Href, string Rel, string Type)
        {
            this.Href = Href;
            this.Rel = Rel;
            this.Type = Type;
        }
        
        /// <summary>
        /// Attributes with null or empty values are left out, and each written value goes through
        /// Code.Quote. With only Href and Rel set, the output has no type attribute. The tag is
        /// closed with "/&gt;".
        /// </summary>
        public override string ToString()
        {
            StringBuilder Result = new StringBuilder("<link");
            if (string.IsNullOrEmpty(Href) == false)
            {
                Result.Append(" href=" + Code.Quote(this.Href));
            }
            if (string.IsNullOrEmpty(Rel) == false)
            {
                Result.Append(" rel=" + Code.Quote(this.Rel));
            }
            if (string.IsNullOrEmpty(Type) == false)
            {
                Result.Append(" type=" + Code.Quote(this.Type));
            }
            Result.Append("/>");
            return Result.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }

    public class HtmlLinks : Disposable
    {
        public IEnumerator<HtmlLink> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            return Enumerable.Empty<HtmlLink>().GetEnumerator();
        }

        public void Add(string Href, string Rel, string Type)
        {
            Items.Add(new HtmlLink(Href, Rel, Type));
        }

        /// <summary>
        /// Links are emitted in list order with no separator between them.
        /// </summary>
        public ActionResult Create()
        {
            ActionResult Result = new ActionResult(ResultType.HTMLCode);
            foreach (HtmlLink Link in Items)
            {
                Result.Append(Link.ToString());
            }
            return Result;
        }
        /// <summary>
        /// After disposal Items is null, so enumeration yields nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing == true)
                {
                    if (Items != null)
                    {
                        Items.Dispose();
                        Items = null;
                    }
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }

        DisposableList<HtmlLink> Items = new DisposableList<HtmlLink>();
    }
}
