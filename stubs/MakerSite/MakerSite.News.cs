// The maker's site stand-in, its news feed (see MakerSite.cs): the messages page's News button
// (SendMessage.GetDataMessage) reads the RSS 2.0 feed http://<AppSupportSite>/platform/rss/?CmsNews=<name>
// and takes each item's title, link, description, pubDate and author. The items are MakerSite.json's
// "News" whose CmsNews is the name asked for; another name gets a feed without items.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace MakerSiteStandIn
{
    public sealed partial class MakerSite
    {
        partial void AddNews()
        {
            Route("/platform/rss/", Feed);
        }

        private XElement Feed(SiteRequest Request)
        {
            string Name = Request.Query["CmsNews"] ?? "";
            XElement Channel = new XElement("channel", new XElement("title", Name), new XElement("link", Address), new XElement("description", "News of " + Name));
            foreach (JsonNode Item in Data["News"]?.AsArray() ?? new JsonArray())
                if (string.Equals((string)Item["CmsNews"], Name, StringComparison.OrdinalIgnoreCase))
                    Channel.Add(new XElement("item", new[] { "title", "link", "description", "pubDate", "author" }.Select(Field => new XElement(Field, (string)Item[Field]))));
            return new XElement("rss", new XAttribute("version", "2.0"), Channel);
        }
    }
}
