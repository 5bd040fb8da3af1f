/*
 * Wraps an already rendered body in a full HTML page. ShowHtml builds a tag tree with a doctype,
 * an html element carrying the user's language code, a head holding the title, the application
 * header output, the queued links and scripts, and a body element holding Body. It then draws the
 * tree and returns the text with Body's result type. Links and Scripts must be filled before
 * ShowHtml is called, and they are released in Dispose.
 */
using System;


namespace PlatformSmart
{
    public class AdvHtml : Disposable
    {
        public ActionResult Body { get; set; }
        public string Title = "";
        public HtmlLinks Links = new HtmlLinks();
        public HtmlScripts Scripts = new HtmlScripts();

        public AdvHtml(ActionResult Body)
        {
            this.Body = Body;
        }

        /// <summary>
        /// The header text from Application.OnShowHeader is added before the links and scripts, so
        /// it comes first in the head. The drawn string is produced inside the using block, before
        /// the tag tree is disposed.
        /// </summary>
        public ActionResult ShowHtml(AdvUser User, RunOption RunOption) 
        {
            using (HtmlTagMeta Result = new HtmlTagMeta(string.Empty))
            {
                Result.AddText("<!DOCTYPE html>");
                HtmlTag Html = Result.Add("", "html");
                Html.AddAttribute("lang", User.Language.LanguageCode);
                HtmlTag Head = Html.Add("", "head");
                Head.Add("", "title").InnerHtml.Append(this.Title);
                Head.AddText(Application.OnShowHeader.Invoke(User, RunOption, String.Empty).ToString());
                foreach (HtmlLink Link in Links)
                {
                    HtmlTagSingle Tag = Head.AddSingle("", "link", "");
                    Tag.AddAttribute("href", Link.Href);
                    Tag.AddAttribute("rel", Link.Rel);
                    // Here the link's Type is written as the as attribute, while HtmlLink.ToString
                    // writes it as type.
                    Tag.AddAttribute("as", Link.Type);
                }
                foreach (HtmlScript Script in Scripts)
                {
                    HtmlTag Javascript = Head.Add("", "script");
                    Javascript.AddAttribute("src", Code.Trim(Script.Source));
                    Javascript.AddAttribute("type", Script.Type);
                }
                HtmlTag Body = Html.Add("", "body");
                Body.AddAttribute("id", JavaScript.SectionMain);
                Body.InnerHtml = this.Body;
                // ChangeType gives the page the same result type as the wrapped Body.
                return new ActionResult(Result.Draw(User, RunOption, RunOption.DrawOption, null, null)).ChangeType(this.Body.ResultType);
            }
        }
        /// <summary>
        /// Only Links and Scripts are disposed here; Body is not.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing == true)
                {
                    if (Links != null)
                    {
                        Links.Dispose();
                        Links = null;
                    }
                    if (Scripts != null)
                    {
                        Scripts.Dispose();
                        Scripts = null;
                    }
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
