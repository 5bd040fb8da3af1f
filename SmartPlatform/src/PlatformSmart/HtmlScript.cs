/*
 * Describes script tags by source and type and holds a list of them. AdvHtml reads the list to add
 * script elements to a page head, and HtmlScripts.Create renders the list as one HTML-code result.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PlatformSmart
{
    public class HtmlScript : Disposable
    {
        public string Source { get; internal set; }
        public string Type { get; internal set; }

        public HtmlScript(string Source, string Type)
        {
            this.Source = Source;
            this.Type = Type;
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

    public class HtmlScripts : Disposable
    {
        public IEnumerator<HtmlScript> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            return Enumerable.Empty<HtmlScript>().GetEnumerator();
        }

        public void Add(string Source, string Type)
        {
            Items.Add(new HtmlScript(Source, Type));
        }

        /// <summary>
        /// Both attributes are written for every script, even when empty, and each value goes
        /// through Code.Quote. Scripts appear in list order.
        /// </summary>
        public ActionResult Create()
        {
            ActionResult Result = new ActionResult(ResultType.HTMLCode);
            foreach (HtmlScript Script in Items)
            {
                Result.Append("<script src=" + Code.Quote(Script.Source) + " type=" + Code.Quote(Script.Type) + "></script>");
            }
            return Result;
        }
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

        DisposableList<HtmlScript> Items = new DisposableList<HtmlScript>();
    }
}
