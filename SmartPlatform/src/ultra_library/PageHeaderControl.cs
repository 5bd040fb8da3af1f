/*
 * Builds the HTML head markup for a page from the user's default settings, the page header and the
 * current request, appending tags to one ActionResult in a fixed order. Draw is the entry point.
 * It calls SelectManifest to decide whether to write the manifest link and SelectIcons to get the
 * favicon list; both prefer values from the user's business and fall back to application-wide
 * ones. The scheme and host are read once and reused in the base, canonical, image and social
 * URLs. Description and Title are worked out in the main tags section and reused by the itemprop,
 * Open Graph and Twitter sections, so that section has to come first.
 */
using System;
using System.Net;

namespace ultra_library;
internal static class PageHeaderControl
{
    
    #region Methods 

    /// <summary>
    /// Business icons win only when the list is non-empty; otherwise the application icons, and
    /// null when neither has any.
    /// </summary>
    internal static BusinessIcons SelectIcons(AdvUser User, RunOption RunOption)
    {
        if (User.Business(RunOption) != null && User.Business(RunOption).Icons != null &&
            User.Business(RunOption).Icons.Count > 0)
            return User.Business(RunOption).Icons;
        // The application icons get the same non-empty test, so an empty application list also
        // yields null and Draw writes no favicon block.
        if (Application.Icons != null && Application.Icons.Count > 0)
            return Application.Icons;
        return null;
    }

    /// <summary>
    /// The web platform always uses the Web manifest; other platforms choose Tablet or Mobile from
    /// the browser.
    /// </summary>
    internal static BusinessManifest SelectManifest(AdvUser User, RunOption RunOption)
    {
        // Web is both the starting value and the result for the web platform; only other platforms
        // look at the browser.
        var Mode = DeviceMode.Web;
        if (User.PlatformType == PlatformType.Web)
            Mode = DeviceMode.Web;
        else
        {
            // The tablet test is the only browser check, so any non-web device that is not a
            // tablet is treated as Mobile.
            if (RunOption.Page.Browser.IsTablet())
                Mode = DeviceMode.Tablet;
            else
                Mode = DeviceMode.Mobile;
        }

        // A business with a manifest collection is used even if it has no entry for this mode,
        // without falling back to the application.
        if (User.Business(RunOption) != null && User.Business(RunOption).Manifests != null)
            return User.Business(RunOption).Manifests[Mode];
        // Reached only when there is no business or its Manifests collection is null.
        if (Application.Manifests != null)
            return Application.Manifests[Mode];
        return null;
    }

    /// <summary>
    /// Builds the head markup from the user's defaults; with no defaults an empty Success result is
    /// returned.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption)
    {
        // The result starts as Success, and no step below changes its type; every section only
        // appends markup to it.
        var ResultType = new ActionResult(global::ResultType.Success);
        // Default holds the per-user switches (the Is... flags) and the Description, Keywords,
        // Robots and Generator templates that drive every section below.
        var Default = User.Default(RunOption);
        if (Default != null)
        {
            // Tags are joined without separators because NewLine is empty.
            var NewLine = "";
            #region Compatible HTML

            // The viewport and X-UA-Compatible tags are the first output, ahead of all other head
            // content.
            if (Default.IsViewPortTag)
                ResultType.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">" + NewLine);

            if (Default.IsCompatibleEdge)
                ResultType.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">" + NewLine);

            #endregion

            #region reply and host name

            // Host goes into some tags as is and into others HTML-encoded; an empty host
            // suppresses the base and application-name tags but is still used in the canonical and
            // social URLs.
            var Host = RunOption.Page.Host;
            var Reply = "http";
            // Without an HTTP context the scheme defaults to http.
            if (RunOption.Page.Context != null) Reply = RunOption.Page.Context.Request.Scheme;
            // No base tag is written for localhost or an empty host.
            if (Default.IsBaseTag && !string.IsNullOrEmpty(Host) && Host != "localhost")
            {
                // 80 is kept when there is no context or the request has no explicit port, so such
                // requests produce a base URL without a port.
                var Port = 80;
                if (RunOption.Page.Context != null)
                    if (RunOption.Page.Context.Request.Host.Port.HasValue)
                        Port = RunOption.Page.Context.Request.Host.Port.Value;

                // Ports 80 and 443 are omitted from the base URL; any other port is kept, e.g.
                // host:8080.
                if (Port == 80 || Port == 443)
                    ResultType.Append("<base href=\"" + WebUtility.HtmlEncode(Reply + "://" + Host) + "\"/>" + NewLine);
                else
                    ResultType.Append("<base href=\"" + WebUtility.HtmlEncode(Reply + "://" + Host + ":" + Port) + "\"/>" + NewLine);
            }

            if (Default.IsCanonicalTag && RunOption.Page.Header.Url != null &&
                !string.IsNullOrEmpty(RunOption.Page.Header.Url))
                ResultType.Append("<link rel=\"canonical\" href=\"" + WebUtility.HtmlEncode(Reply + "://" +
                                  (Host + "/" + RunOption.Page.Header.Url.ToLower()).Replace("//", "/")) + "\"/>" +
                                  NewLine);

            // The shortlink uses the application's configured host instead of the request host and
            // is written only when AppHostFixed is set.
            if (Application.AppHostFixed && Default.IsShortLinkTag)
                ResultType.Append("<link rel=\"shortlink\" href=\"" + Reply + "://" + Application.AppHost + "\">" +
                                  NewLine);

            #endregion

            #region main tags

            // The content-type meta is written whenever the user has defaults, with no switch to
            // turn it off.
            ResultType.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">" + NewLine);

            // Description starts as the default template; a page description either fills its
            // [Description] placeholder or replaces it when the template is empty.
            var Description = Default.Description;
            if (RunOption.Page != null)
            {
                // DefaultThemes reads Header.Title with the run options, while other themes read
                // PageTitle with only the user.
                if (RunOption.ThemesType == ThemesType.DefaultThemes)
                    ResultType.Append("<title>" + WebUtility.HtmlEncode(RunOption.Page.Header.Title(User, RunOption)) + "</title>" + NewLine);
                else
                    ResultType.Append("<title>" + WebUtility.HtmlEncode(RunOption.Page.Header.PageTitle(User)) + "</title>" + NewLine);

                // With a null page description the default template is used unchanged, including
                // any literal [Description] placeholder it holds.
                if (RunOption.Page.Header.Description != null)
                {
                    if (!string.IsNullOrEmpty(Description))
                        Description = Description.Replace("[Description]", RunOption.Page.Header.Description).Trim();
                    else
                        Description = RunOption.Page.Header.Description.Trim();
                }

                if (!string.IsNullOrEmpty(Description))
                    ResultType.Append("<meta name=\"description\" content=\"" + WebUtility.HtmlEncode(Description) + "\">" + NewLine);

                if (Default.IsKeywordTag)
                {
                    // Keywords follow the same template rule as Description, with [Keywords] as
                    // the placeholder, but the result is not trimmed before cleanup.
                    var Keywords = Default.Keywords;
                    if (RunOption.Page.Header.Keywords != null)
                    {
                        if (!string.IsNullOrEmpty(Keywords))
                            Keywords = Keywords.Replace("[Keywords]", RunOption.Page.Header.Keywords);
                        else
                            Keywords = RunOption.Page.Header.Keywords;
                    }

                    //بازسازی علامت ها

                    if (!string.IsNullOrEmpty(Keywords))
                    {
                        // Line breaks, Persian commas and hashes all become commas, spaces around
                        // commas are removed, then each comma gets one following space; e.g. "a
                        // #b\nc" becomes "a , b, c".
                        Keywords = Keywords
                            .Replace("\n", ",")
                            .Replace("\r", string.Empty)
                            .Replace("،", ",")
                            .Replace("#", ",")
                            .Replace(" , ", ",")
                            .Replace(" ,", ",")
                            .Replace(",", ", ");
                        // A list with a comma is written as "keywords", a single term as
                        // "keyword".
                        if (Keywords.Contains(','))
                            ResultType.Append("<meta name=\"keywords\" content=\"" + WebUtility.HtmlEncode(Keywords) + "\">" + NewLine);
                        else
                            ResultType.Append("<meta name=\"keyword\" content=\"" + WebUtility.HtmlEncode(Keywords) + "\">" + NewLine);
                    }
                }

                // Robots comes from the default template with [Robots] replaced by the page value.
                ResultType.Append("<meta name=\"robots\" content=\"" +
                                  WebUtility.HtmlEncode(Default.Robots.Replace("[Robots]", RunOption.Page.Header.Robots).Trim()) + "\">" +
                                  NewLine);

                // Custom meta tags supply their own markup through ToString and are appended
                // without the NewLine suffix.
                if (RunOption.Page.Header.MetaTags != null && RunOption.Page.Header.MetaTags.Count > 0)
                    foreach (MetaTag MetaTag in RunOption.Page.Header.MetaTags)
                        ResultType.Append(MetaTag.ToString());
            }

            // The ISO code is upper-cased, e.g. fa becomes FA.
            if (Default.IsLanguageTag)
                ResultType.Append("<meta http-equiv=\"content-language\" content=\"" + User.Language.IsoCode.ToUpper() +
                                  "\">" + NewLine);

            // application-name comes from the request host, so it is omitted when the host is
            // empty.
            if (!string.IsNullOrEmpty(Host))
                ResultType.Append("<meta name=\"application-name\" content=\"" + WebUtility.HtmlEncode(Host) + "\">" + NewLine);

            // A null or empty Generator falls back to the built-in generator name; otherwise the
            // configured value is written.
            if (string.IsNullOrEmpty(Default.Generator))
                ResultType.Append("<meta name=\"generator\" content=\"SmartPortal\">" + NewLine);
            else
                ResultType.Append("<meta name=\"generator\" content=\"" + Default.Generator + "\">" + NewLine);

            // Both feed links are fixed root-relative paths and do not depend on host or scheme.
            if (Default.IsRssTag)
            {
                ResultType.Append("<link href=\"/cms/rss/\" rel=\"alternate\" type=\"application/rss+xml\" title=\"RSS 2.0\"/>" +
                                  NewLine);
                ResultType.Append("<link href=\"/cms/rss/atom/\" rel=\"alternate\" type=\"application/atom+xml\" title=\"Atom 1.0\"/>" +
                                  NewLine);
            }

            // The page title is read outside the null check on Page, so Page is expected to be
            // non-null here.
            var Title = RunOption.Page.Header.Title(User, RunOption);
            // Description is the value worked out above; when it is null, HtmlEncode returns null
            // and the description itemprop is written with empty content.
            if (RunOption.Page != null && Default.IsCompatibleHTML5)
            {
                ResultType.Append("<meta itemprop=\"isFamilyFriendly\" content=\"true\">" + NewLine);
                ResultType.Append("<meta itemprop=\"name\" content=\"" + WebUtility.HtmlEncode(Title) + "\">" + NewLine);
                ResultType.Append("<meta itemprop=\"description\" content=\"" + WebUtility.HtmlEncode(Description) + "\">" + NewLine);
                // Image URLs join scheme, host and the path from Application.CheckImageUrl
                // directly, with no separator added between host and path; the og and twitter
                // images are built the same way.
                if (!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                    ResultType.Append("<meta itemprop=\"image\" content=\"" + WebUtility.HtmlEncode(Reply + "://" + Host +
                                      Application.CheckImageUrl(User, RunOption, RunOption.Page.Header.Image)) + "\">" +
                                      NewLine);
            }

            #endregion


            // The manifest link appears only when SelectManifest finds a collection, and points to
            // manifest.json under the virtual host.
            if (SelectManifest(User, RunOption) != null)
                ResultType.Append("<link rel=\"manifest\" href=\"" + Application.AppVirtualHost + "manifest.json\">" +
                                  NewLine);


            #region favicon

            // Icons are resolved once and iterated twice, so the apple-touch and generic lists
            // hold the same entries in the same order.
            var BusinesIcons = SelectIcons(User, RunOption);
            if (BusinesIcons != null)
            {
                // The HTML comments are plain markers in the output and carry no NewLine.
                ResultType.Append("<!-- for apple mobile devices -->");
                // Each icon is written twice, once as an Apple touch icon and once as a generic
                // icon.
                foreach (var Item in BusinesIcons)
                    ResultType.Append("<link rel=\"apple-touch-icon-precomposed\" href=\"" +
                                      UltraUrl.Combine(Application.AppVirtualHost, Item.Source) + "\" sizes=\"" + Item.sizes +
                                      "\" type=\"" + Item.type + "\">" + NewLine);

                ResultType.Append("<!-- google tv favicon -->");
                foreach (var Item in BusinesIcons)
                    ResultType.Append("<link rel=\"icon\" href=\"" + UltraUrl.Combine(Application.AppVirtualHost, Item.Source) +
                                      "\" sizes=\"" + Item.sizes + "\" type=\"" + Item.type + "\">" + NewLine);
            }
            #endregion
            
            #region search

            if (Default.IsSearchTag)
                ResultType.Append("<link rel=\"search\" type=\"application/opensearchdescription+xml\" href=\"/opensearch.xml\" title=\"" +
                                  WebUtility.HtmlEncode(Host) + "\"/>" + NewLine);

            #endregion

            #region languages

            // The alternate link always names fa-ir and points to /user/language/ under the
            // current scheme and host.
            if (Default.IsShowOtherLanguage)
                ResultType.Append("<link href=\"" + WebUtility.HtmlEncode(Reply + "://" + Host) +
                                  "/user/language/\" rel=\"alternate\" hreflang=\"fa-ir\"/>");

            #endregion

            #region Open graph tags

            // Url uses the same slash collapsing and lower-casing as the canonical link and stays
            // empty without a page URL.
            var Url = "";
            if (!string.IsNullOrEmpty(RunOption.Page.Header.Url))
                Url = Reply + "://" + (Host + "/" + RunOption.Page.Header.Url.ToLower()).Replace("//", "/");

            // og:type is always website; the other og tags are written only when their value is
            // non-empty.
            if (Default.IsOpenGraphTag)
            {
                ResultType.Append("<meta property=\"og:type\" content=\"website\">" + NewLine);
                if (!string.IsNullOrEmpty(Title))
                    ResultType.Append("<meta property=\"og:title\" content=\"" + WebUtility.HtmlEncode(Title) + "\">" + NewLine);
                if (!string.IsNullOrEmpty(Url))
                    ResultType.Append("<meta property=\"og:url\" content=\"" + WebUtility.HtmlEncode(Url) + "\">" + NewLine);
                if (!string.IsNullOrEmpty(Description))
                    ResultType.Append("<meta property=\"og:description\" content=\"" + WebUtility.HtmlEncode(Description) + "\">" +
                                      NewLine);
                if (!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                    ResultType.Append("<meta property=\"og:image\" content=\"" + WebUtility.HtmlEncode(Reply + "://" + Host +
                                      Application.CheckImageUrl(User, RunOption, RunOption.Page.Header.Image)) + "\">" +
                                      NewLine);
            }

            // twitter:site comes from the page header rather than from defaults and is left out
            // when empty.
            if (Default.IsTwitterTag)
            {
                if (!string.IsNullOrEmpty(RunOption.Page.Header.Twitter))
                    ResultType.Append("<meta name=\"twitter:site\" content =\"" + WebUtility.HtmlEncode(RunOption.Page.Header.Twitter) +
                                      "\">" + NewLine);
                if (!string.IsNullOrEmpty(Title))
                    ResultType.Append("<meta name=\"twitter:title\" content=\"" + WebUtility.HtmlEncode(Title) + "\">" + NewLine);
                if (!string.IsNullOrEmpty(Url))
                    ResultType.Append("<meta name=\"twitter:url\" content =\"" + WebUtility.HtmlEncode(Url) + "\">" + NewLine);
                if (!string.IsNullOrEmpty(Description))
                    ResultType.Append("<meta name=\"twitter:description\" content=\"" + WebUtility.HtmlEncode(Description) + "\">" +
                                      NewLine);
                // A page image selects the large-image card; otherwise the plain summary card is
                // used.
                if (!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                {
                    ResultType.Append("<meta name=\"twitter:card\" content=\"summary_large_image\"/>" + NewLine);
                    ResultType.Append("<meta name=\"twitter:image\" content=\"" + WebUtility.HtmlEncode(Reply + "://" + Host +
                                      Application.CheckImageUrl(User, RunOption, RunOption.Page.Header.Image)) + "\">" +
                                      NewLine);
                }
                else
                {
                    ResultType.Append("<meta name=\"twitter:card\" content=\"summary\">" + NewLine);
                }
            }

            #endregion
        }

        // Holds every appended tag, or no markup at all when the user has no defaults.
        return ResultType;
    }
    #endregion
    
}
