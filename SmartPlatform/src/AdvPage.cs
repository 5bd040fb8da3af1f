/*
 * Gathers what one run knows about its request and what it will answer with. The AdvPage
 * constructor reads cookies, referrer, path and user agent from the HttpContext. Its Path, Query
 * and Anchor helpers rebuild the address of the current run, and fall back to the run's own
 * details when there is no request. AdvBrowser classifies the User-Agent once when it is built,
 * and AdvPageHeader holds the page's head texts and meta tags. Dispose releases the answer Stream
 * that the run set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Http;

/// <summary>
/// The page of one request: wraps the HttpContext (null for a run without a web request) and
/// carries what the run sets for the answer: header, cookies, status, content type, cache type.
/// </summary>
public class AdvPage : Disposable
{
    /// <summary>
    /// Null for a run without a web request; every member here that reads it checks for that first.
    /// </summary>
    public HttpContext Context { get; set; }
    public AdvPageHeader Header { get; set; } = new AdvPageHeader();
    /// <summary>
    /// Request cookies without their "Cookie." prefix; UserHandler.AddCookie writes new ones here.
    /// </summary>
    public JsonList Cookies { get; set; }
    public AdvBrowser Browser { get; set; }
    public bool ShowThemes { get; set; } = true;
    public CacheType CacheType { get; set; }
    public ResultType PageStatus { get; set; } = ResultType.None;
    public ActType PageType { get; set; }
    public DrawLoading PageLoading { get; set; }
    public int PageLevel { get; set; } = -1;
    public string PageRoot { get; set; }
    public string PageTarget { get; set; }
    public string PageElement { get; set; }
    public string PageReferrer { get; set; }
    public string PageVersion { get; set; }
    public string PageWidth { get; set; }
    public string PageHeight { get; set; }
    public string PageName { get; set; }
    public string PageUrl { get; set; }
    public JsonList State { get; set; }
    public Stream Stream { get; set; }
    public string ContentType { get; set; }
    public bool IsMinify { get; set; }
    public bool IsJavaScript { get; set; }
    public bool IsCss { get; set; }

    public AdvPage(HttpContext Context)
    {
        this.Context = Context;
        // Created before the request is read, so Cookies is set even when there is no request.
        Cookies = new JsonArray();
        if (Context != null)
        {
            foreach (var Cookie in Context.Request.Cookies)
            {
                string Name = Cookie.Key;
                // Example: cookies "Cookie.token" and "lang" are stored as "token" and "lang". A
                // cookie named "token" and one named "Cookie.token" share one entry, and
                // AddReplace lets the one read later win.
                if (Name.StartsWith("Cookie.", StringComparison.OrdinalIgnoreCase))
                {
                    Name = Name.Substring("Cookie.".Length);
                }
                Cookies.AddReplace(Name, Cookie.Value);
            }
            // A missing header gives an empty string here.
            PageReferrer = Context.Request.Headers["Referer"].ToString();
            PageUrl = Context.Request.Path.Value;
        }
        // Built even without a request, from an empty agent, so Browser is set either way.
        Browser = new AdvBrowser(Context != null ? Context.Request.Headers["User-Agent"].ToString() : string.Empty);
    }

    public string Host
    {
        get
        {
            // The host without its port; without a request, the configured AppHost.
            if (Context != null && Context.Request.Host.HasValue)
            {
                return Context.Request.Host.Host;
            }
            return Application.AppHost;
        }
    }

    public int Port
    {
        get
        {
            // 0 when the request names no port, as on a default port, or when there is no request.
            if (Context != null && Context.Request.Host.Port.HasValue)
            {
                return Context.Request.Host.Port.Value;
            }
            return 0;
        }
    }

    /// <summary>
    /// The run's base path: the request path that Middleware gives it, or the address that a run
    /// of another page within the request names (RunOption's constructors, Page_load); without
    /// one, the request path ("/" for the root).
    /// </summary>
    public string Path(BaseOption RunOption)
    {
        if (RunOption != null && !string.IsNullOrEmpty(RunOption.BasePath))
        {
            return RunOption.BasePath;
        }
        if (Context != null)
        {
            // Example: PathBase "/app" and Path "/admin/" give "/app/admin/".
            string Value = Context.Request.PathBase.Value + Context.Request.Path.Value;
            return string.IsNullOrEmpty(Value) ? "/" : Value;
        }
        // With neither a BasePath nor a request the path is empty, not "/".
        return string.Empty;
    }

    /// <summary>
    /// The request's query string, led by Prefix ("?" or "&amp;"); empty when there is none.
    /// Without a request, the details that are no system keys make the query.
    /// </summary>
    public string Query(JsonList BaseDetail, string Prefix = "?")
    {
        if (Context != null)
        {
            // QueryString.Value starts with "?", and Substring(1) drops it before Prefix is put in
            // front. A Prefix of "&" lets the query follow an address that already has one. A lone
            // "?" counts as no query.
            if (Context.Request.QueryString.HasValue && Context.Request.QueryString.Value.Length > 1)
            {
                return Prefix + Context.Request.QueryString.Value.Substring(1);
            }
            return string.Empty;
        }
        StringBuilder Result = new StringBuilder();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                // Empty names, and names starting with "_" (the system keys), are left out of the
                // query.
                if (string.IsNullOrEmpty(Item.Name) || Item.Name.StartsWith("_"))
                {
                    continue;
                }
                // Example: details Id=5, _Url=/x and Name="a b" give "?Id=5&Name=a%20b".
                Result.Append(Result.Length == 0 ? Prefix : "&");
                Result.Append(Uri.EscapeDataString(Item.Name) + "=" + Uri.EscapeDataString(Item.ToString() ?? string.Empty));
            }
        }
        return Result.ToString();
    }

    public string Query(Parameters BaseDetail, string Prefix = "?")
    {
        return Query(BaseDetail != null ? BaseDetail.GetList() : null, Prefix);
    }

    public string Query(DetailList BaseDetail, string Prefix = "?")
    {
        return Query(ToList(BaseDetail), Prefix);
    }

    private static JsonList ToList(DetailList BaseDetail)
    {
        JsonList Result = new JsonArray();
        if (BaseDetail != null)
        {
            foreach (DetailItem Item in BaseDetail)
            {
                // AddReplace keeps one entry per name, so the last detail of a name wins.
                Result.AddReplace(Item.DetailName, Item.DetailValue);
            }
        }
        return Result;
    }

    public string PathAndQuery(BaseOption RunOption, JsonList BaseDetail)
    {
        return Path(RunOption) + Query(BaseDetail, "?");
    }

    public string PathAndQuery(BaseOption RunOption, Parameters BaseDetail)
    {
        return Path(RunOption) + Query(BaseDetail, "?");
    }

    public string PathAndQuery(BaseOption RunOption, DetailList BaseDetail)
    {
        return Path(RunOption) + Query(BaseDetail, "?");
    }

    /// <summary>
    /// The part of the page the request asks to open (a tab name), sent as Anchor.
    /// </summary>
    public string Anchor(JsonList BaseDetail)
    {
        if (BaseDetail != null)
        {
            // Anchor is preferred; _Anchor is used only when Anchor is empty.
            if (!BaseDetail.IsNullOrEmpty("Anchor"))
            {
                return BaseDetail["Anchor"].ToString();
            }
            if (!BaseDetail.IsNullOrEmpty("_Anchor"))
            {
                return BaseDetail["_Anchor"].ToString();
            }
        }
        return string.Empty;
    }

    public string Anchor(Parameters BaseDetail)
    {
        return Anchor(BaseDetail != null ? BaseDetail.GetList() : null);
    }

    public string Anchor(DetailList BaseDetail)
    {
        return Anchor(ToList(BaseDetail));
    }

    /// <summary>
    /// The page's own style and script links.
    /// </summary>
    public string ShowHeader()
    {
        return ThemesCompiler.ShowHeader(this);
    }

    public override string ToString()
    {
        // Without a RunOption, any BasePath is ignored: the text is the request path, or empty
        // without a request.
        return Path(null);
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // The answer stream that Application.WriteBody sets is released together with the
            // page.
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
}

/// <summary>
/// What the User-Agent header tells of the browser.
/// </summary>
public class AdvBrowser
{
    public string UserAgent { get; }
    public string Name { get; }
    public string Version { get; }
    public string Platform { get; }
    public bool IsCrawler { get; }
    /// <summary>
    /// The only fact of the browser that can be changed after it is built.
    /// </summary>
    public bool IsSearchEngine { get; set; }
    private readonly bool Mobile;
    private readonly bool Tablet;
    public bool IsHuman => !IsCrawler;

    public bool IsMobile()
    {
        return Mobile;
    }

    public bool IsTablet()
    {
        return Tablet;
    }

    public AdvBrowser(string UserAgent)
    {
        this.UserAgent = UserAgent ?? string.Empty;
        // The tests use the lowercased agent. The version search below works on the original text,
        // searching without case, so the version keeps its own case.
        string Agent = this.UserAgent.ToLower();
        // Any agent that contains one of these words is a crawler. "slurp" appears in both lists,
        // so such an agent is both a crawler and a search engine.
        IsCrawler = Agent.Contains("bot") || Agent.Contains("crawl") || Agent.Contains("spider") || Agent.Contains("slurp");
        IsSearchEngine = Agent.Contains("googlebot") || Agent.Contains("bingbot") || Agent.Contains("yandex") || Agent.Contains("baiduspider") || Agent.Contains("duckduckbot") || Agent.Contains("slurp");
        // An Android agent without "mobile" counts as a tablet, and one with it as a phone; an
        // iPad is a tablet.
        Tablet = Agent.Contains("ipad") || Agent.Contains("tablet") || (Agent.Contains("android") && !Agent.Contains("mobile"));
        // Tablets are never mobile; "mobi" also matches "mobile".
        Mobile = !Tablet && (Agent.Contains("mobi") || Agent.Contains("iphone") || Agent.Contains("android"));
        // Order matters here. Android agents also contain "linux", and iPhone agents contain "mac
        // os", so those two are tested first.
        if (Agent.Contains("windows")) Platform = "Windows";
        else if (Agent.Contains("android")) Platform = "Android";
        else if (Agent.Contains("iphone") || Agent.Contains("ipad")) Platform = "iOS";
        else if (Agent.Contains("mac os")) Platform = "MacOS";
        else if (Agent.Contains("linux")) Platform = "Linux";
        else Platform = string.Empty;
        // Edge and Opera agents also carry "Chrome/", so their tokens are tried first. The first
        // token found decides the name and the version.
        foreach (string Item in new[] { "Edg/", "OPR/", "Firefox/", "Chrome/", "Version/", "MSIE " })
        {
            int Index = this.UserAgent.IndexOf(Item, StringComparison.OrdinalIgnoreCase);
            if (Index >= 0)
            {
                // TrimEnd removes the "/" or the trailing space. For example, "MSIE " becomes
                // "MSIE" and then "IE", while "Firefox" and "Chrome" keep their names.
                Name = Item.TrimEnd('/', ' ') switch { "Edg" => "Edge", "OPR" => "Opera", "Version" => "Safari", "MSIE" => "IE", var N => N };
                string Rest = this.UserAgent.Substring(Index + Item.Length);
                // The version runs up to the next space, ";" or ")". For example, "Firefox/x.y ("
                // gives "x.y"; with no such mark it runs to the end of the agent.
                int End = Rest.IndexOfAny(new[] { ' ', ';', ')' });
                Version = End >= 0 ? Rest.Substring(0, End) : Rest;
                break;
            }
        }
        // When no token is found, both Name and Version stay empty rather than null.
        Name ??= string.Empty;
        Version ??= string.Empty;
    }

    /// <summary>
    /// One fact of the browser by name: name, version, platform, useragent, ismobile, istablet,
    /// iscrawler, issearchengine, ishuman.
    /// </summary>
    public FunctionResult GetOption(string Option)
    {
        // Names are compared trimmed and ignoring case. Booleans come back as "True" or "False",
        // and unknown names as empty text.
        switch ((Option ?? string.Empty).Trim().ToLower())
        {
            case "name": return new FunctionResult(Name);
            case "version": return new FunctionResult(Version);
            case "platform": return new FunctionResult(Platform);
            case "useragent": return new FunctionResult(UserAgent);
            case "ismobile": return new FunctionResult(Mobile.ToString());
            case "istablet": return new FunctionResult(Tablet.ToString());
            case "iscrawler": return new FunctionResult(IsCrawler.ToString());
            case "issearchengine": return new FunctionResult(IsSearchEngine.ToString());
            case "ishuman": return new FunctionResult(IsHuman.ToString());
        }
        return new FunctionResult(string.Empty);
    }
}

/// <summary>
/// The head of the page the run builds: title, url, meta data and the parts the themes place.
/// </summary>
public class AdvPageHeader : Disposable
{
    /// <summary>
    /// Reached only through SetTitle, Copy and the title getters, and SetTitle turns null into
    /// empty, so the field never holds null.
    /// </summary>
    private string _Title = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Image { get; set; } = string.Empty;
    public string Keywords { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Twitter { get; set; } = string.Empty;
    public string GooglePlus { get; set; } = string.Empty;
    public string Robots { get; set; } = string.Empty;
    public string Alert { get; set; } = string.Empty;
    public string Setting { get; set; } = string.Empty;
    public string Note { get; set; } = string.Empty;
    public string Append { get; set; } = string.Empty;
    public string Container { get; set; } = string.Empty;
    public string ContainerClass { get; set; } = string.Empty;
    public CacheControl CacheControl { get; set; }
    public List<MetaTag> MetaTags { get; set; } = new List<MetaTag>();

    public AdvPageHeader() { }

    public AdvPageHeader(AdvPageHeader Base)
    {
        Copy(Base);
    }

    public void Copy(AdvPageHeader Base)
    {
        if (Base == null)
        {
            return;
        }
        _Title = Base._Title;
        Url = Base.Url;
        Image = Base.Image;
        Keywords = Base.Keywords;
        Description = Base.Description;
        Twitter = Base.Twitter;
        GooglePlus = Base.GooglePlus;
        Robots = Base.Robots;
        Alert = Base.Alert;
        Setting = Base.Setting;
        Note = Base.Note;
        Append = Base.Append;
        Container = Base.Container;
        ContainerClass = Base.ContainerClass;
        CacheControl = Base.CacheControl;
        // The copy gets a new list, so tags added to it do not appear in Base's list; the MetaTag
        // objects themselves are shared.
        MetaTags = Base.MetaTags != null ? new List<MetaTag>(Base.MetaTags) : new List<MetaTag>();
    }

    public void SetTitle(string Title)
    {
        _Title = Title ?? string.Empty;
    }

    public string GetTitle()
    {
        return _Title;
    }

    public bool EmptyTitle()
    {
        return string.IsNullOrEmpty(_Title);
    }

    /// <summary>
    /// The page's title, or the application's title when the page has none.
    /// </summary>
    public string Title(AdvUser User, RunOption RunOption)
    {
        if (!string.IsNullOrEmpty(_Title))
        {
            return _Title;
        }
        return Application.ApplicationTitle ?? string.Empty;
    }

    /// <summary>
    /// The title of the browser window: the page's title and the application's title.
    /// </summary>
    public string PageTitle(AdvUser User)
    {
        string ApplicationTitle = Application.ApplicationTitle;
        if (string.IsNullOrEmpty(_Title))
        {
            return ApplicationTitle ?? string.Empty;
        }
        // Example: title "Orders" with application title "Portal" gives "Orders - Portal". A title
        // equal to the application title, ignoring case, is not shown twice.
        if (string.IsNullOrEmpty(ApplicationTitle) || string.Equals(_Title, ApplicationTitle, StringComparison.OrdinalIgnoreCase))
        {
            return _Title;
        }
        return _Title + " - " + ApplicationTitle;
    }

    /// <summary>
    /// Adds meta tags written one a line as name:content.
    /// </summary>
    public void AppendTag(string Tags)
    {
        if (string.IsNullOrEmpty(Tags))
        {
            return;
        }
        // Empty lines, including the gap inside a "\r\n" pair, are dropped by RemoveEmptyEntries.
        foreach (string Line in Tags.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int Index = Line.IndexOf(':');
            // The line is split at its first colon, so the content may itself hold colons:
            // "description:a:b" gives the name "description" and the content "a:b". Lines without
            // a colon, or starting with one, are skipped.
            if (Index > 0)
            {
                MetaTags.Add(new MetaTag(Line.Substring(0, Index).Trim(), "", Line.Substring(Index + 1).Trim(), ""));
            }
        }
    }
}
