// Stand-in for the maker's site (the program's WebSiteApp setting), written from the program's calls
// to it: the repository pages' JSON posts under /Services/Repository/, the licence check
// /services/apps/?RegKey=, the support sign-in /Services/Support/Login/ and the news feed
// /platform/rss/ (RSS, the one answer that is not JSON). It is not the maker's site rebuilt: it
// answers each call from its data file (MakerSite.json: a business, the platform, programs, an
// application, plugins, releases, database models, objects, tasks, support users, news),
// taking the codes that the program matches to its own (BusinessGuid, a local ProgramCode) from the
// request. The licence check always refuses.
//
// It listens on 127.0.0.2 (a loopback address too): the program's web service call refuses the
// names 127.0.0.1 and localhost, and other addresses of this machine unless a setting (here
// WebSiteApp) names them (AntiSsrf).
// Start: dotnet run --project stubs/MakerSite -- --port 5130
// and set WebSiteApp to http://127.0.0.2:5130/
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace MakerSiteStandIn
{
    /// <summary>
    /// One call: its path (slashes collapsed, without the trailing one, lower case), query and JSON body.
    /// </summary>
    public sealed class SiteRequest
    {
        public string Path;
        public NameValueCollection Query;
        public JsonNode Body;
    }

    public sealed partial class MakerSite : IDisposable
    {
        private readonly HttpListener Listener = new HttpListener();
        private readonly Dictionary<string, Func<SiteRequest, JsonNode>> Routes = new Dictionary<string, Func<SiteRequest, JsonNode>>();
        private readonly Dictionary<string, Func<SiteRequest, XElement>> Feeds = new Dictionary<string, Func<SiteRequest, XElement>>();

        /// <summary>
        /// The shipped data (MakerSite.json).
        /// </summary>
        public JsonObject Data { get; private set; }

        /// <summary>
        /// The address to put in WebSiteApp.
        /// </summary>
        public string Address { get; private set; }

        public static void Main(string[] Args)
        {
            int Port = 5130;
            string Host = "127.0.0.2", DataFile = Path.Combine(AppContext.BaseDirectory, "MakerSite.json");
            for (int i = 0; i + 1 < Args.Length; i += 2)
            {
                if (Args[i] == "--port")
                    Port = int.Parse(Args[i + 1], CultureInfo.InvariantCulture);
                else if (Args[i] == "--host")
                    Host = Args[i + 1];
                else if (Args[i] == "--data")
                    DataFile = Args[i + 1];
            }
            using (MakerSite Site = Start(Host, Port, DataFile))
            {
                Console.WriteLine("maker's site stand-in on " + Site.Address + " (data " + Path.GetFullPath(DataFile) + ")");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static MakerSite Start(string Host, int Port, string DataFile)
        {
            return new MakerSite(Host, Port, DataFile);
        }

        private MakerSite(string Host, int Port, string DataFile)
        {
            Data = JsonNode.Parse(File.ReadAllText(DataFile)).AsObject();
            AddRepository();
            AddPrograms();
            AddSupport();
            AddNews();
            Address = "http://" + Host + ":" + Port + "/";
            Listener.Prefixes.Add(Address);
            Listener.Start();
            Task.Run(Serve);
        }

        // The calls of the repository pages (MakerSite.Repository.cs: business, platform, application,
        // plugins; MakerSite.Programs.cs: programs and tasks) and of the licence and the support
        // sign-in (MakerSite.Support.cs) and the news feed (MakerSite.News.cs) add their routes here.
        partial void AddRepository();
        partial void AddPrograms();
        partial void AddSupport();
        partial void AddNews();

        /// <summary>
        /// Answers a path (as the program writes it, any case, slashes doubled or not) with Answer.
        /// </summary>
        private void Route(string Path, Func<SiteRequest, JsonNode> Answer)
        {
            Routes[Normalize(Path)] = Answer;
        }

        /// <summary>
        /// Answers a path with an XML document (a feed) in place of JSON.
        /// </summary>
        private void Route(string Path, Func<SiteRequest, XElement> Answer)
        {
            Feeds[Normalize(Path)] = Answer;
        }

        private static string Normalize(string Path)
        {
            return "/" + string.Join("/", Path.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToLowerInvariant();
        }

        public void Dispose()
        {
            Listener.Close();
        }

        private async Task Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext Context;
                try
                {
                    Context = await Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(Context));
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            JsonNode Reply;
            // The program's addresses may double a slash (//Services/...), which the listener keeps in RawUrl.
            string Raw = Context.Request.RawUrl ?? "/";
            int Mark = Raw.IndexOf('?');
            SiteRequest Request = new SiteRequest
            {
                Path = Normalize(Mark < 0 ? Raw : Raw.Substring(0, Mark)),
                Query = System.Web.HttpUtility.ParseQueryString(Mark < 0 ? "" : Raw.Substring(Mark + 1))
            };
            if (Feeds.TryGetValue(Request.Path, out Func<SiteRequest, XElement> FoundFeed))
            {
                // An element's text is indented, one element a line, as feeds are written.
                byte[] Xml = Encoding.UTF8.GetBytes(FoundFeed(Request).ToString());
                Context.Response.ContentType = "application/rss+xml; charset=utf-8";
                Context.Response.OutputStream.Write(Xml, 0, Xml.Length);
                Context.Response.Close();
                return;
            }
            try
            {
                string Text = new StreamReader(Context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Request.Body = string.IsNullOrWhiteSpace(Text) ? null : JsonNode.Parse(Text);
                Reply = Routes.TryGetValue(Request.Path, out Func<SiteRequest, JsonNode> Found) ? Found(Request) : null;
                if (Reply == null)
                    Context.Response.StatusCode = 404;
            }
            catch (JsonException)
            {
                Context.Response.StatusCode = 400;
                Reply = null;
            }
            byte[] Bytes = Encoding.UTF8.GetBytes(Reply == null ? "{\"Message\":\"Not found\"}" : Reply.ToJsonString());
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
            Context.Response.Close();
        }
    }
}
