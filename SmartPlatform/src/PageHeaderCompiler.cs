/*
 * Builds the HTML head markup for a page from the user's begin settings and the page header. Draw
 * appends meta, base, canonical, title, description, keyword, robots, manifest, icon and
 * social-preview tags into one ActionResult. Each group is switched on by a flag on the BaseBegin
 * from User.Begin. GetTitle merges the page title into the begin template. SelectIcons and
 * SelectManifest prefer the business's settings over the application-wide ones. When User.Begin
 * returns null, Draw returns a successful result with nothing appended.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Channels;

public static class PageHeaderCompiler
{
    public static string GetTitle(AdvUser User,RunOption RunOption)
    {
        string title=RunOption.Page.Header.GetTitle();
        BaseBegin begin=User.Begin(RunOption);
        // The page title fills the template's [Title] marker: template "[Title] - Shop" with page
        // title "Home" gives "Home - Shop", and an empty page title gives " - Shop". A template
        // without the marker is ignored and the plain page title stays.
        if(begin!=null && !string.IsNullOrEmpty(begin.BeginTitle) && begin.BeginTitle.Contains("[Title]"))
        {
            if (!string.IsNullOrEmpty(RunOption.Page.Header.GetTitle()))
            {
                title=begin.BeginTitle.Replace("[Title]",RunOption.Page.Header.GetTitle());
            }
            else
            {
                title=begin.BeginTitle.Replace("[Title]",string.Empty);
            }
        }
        // A title that Code.IsLanguageTitle accepts is treated as a key and looked up in the
        // user's language.
        if(Code.IsLanguageTitle(title))
        {
            return User.Language.GetString(title);
        }

        // A null title comes back as an empty string, so callers can concatenate the result into
        // markup without a check.
        if(!string.IsNullOrEmpty(title))
        {
             return title;
        }
        
        return string.Empty;
    }

    public static BaseIcons SelectIcons(AdvUser User,RunOption RunOption)
    {
        // Business icons win only when the business has at least one. An empty business list falls
        // back to the application icons, and null means Draw writes no icon links.
        if(User.Business(RunOption)!=null && User.Business(RunOption).Icons!=null && User.Business(RunOption).Icons.Count>0)
        {
            return User.Business(RunOption).Icons;
        }
        else if(Application.Icons!=null && Application.Icons.Count>0)
        {
            return Application.Icons;
        }

        return null;
    }


    public static BaseManifest SelectManifest(AdvUser User,RunOption RunOption)
    {
        
        DeviceMode deviceMode=DeviceMode.Web;
        // Web users always get the Web manifest whatever their browser; other platforms get Tablet
        // or Mobile from the browser check.
        if(User.PlatformType==PlatformType.Web)
        {
            deviceMode=DeviceMode.Web;
        }
        else if(RunOption.Page.Browser.IsTablet())
        {
            deviceMode=DeviceMode.Tablet;
        }
        else
        {
            deviceMode=DeviceMode.Mobile;
        }



        // Unlike icons, a non-null business manifest collection is used without checking its
        // contents. The application collection is consulted only when the business has none.
        if(User.Business(RunOption)!=null && User.Business(RunOption).Manifests!=null)
        {
            return User.Business(RunOption).Manifests[deviceMode];
        }
        else if(Application.Manifests!=null)
        {
            return Application.Manifests[deviceMode];
        }

        return null;
    }

    public static ActionResult Draw(AdvUser User,RunOption RunOption)
    {
        ActionResult Result=new ActionResult(ResultType.Success);
        BaseBegin begin=User.Begin(RunOption);
        
        if(begin!=null)
        {
            // newLine is empty, so tags are concatenated back to back. Setting it to a line break
            // would put each tag that adds newLine on its own line; some appends below do not add
            // it.
            string newLine="";
            if(begin.IsViewPortTag)
            {
                using MetaTag viewPortMeta=new MetaTag("viewport","","width=device-width, initial-scale=1","");
                Result.Append(viewPortMeta.ToString()+newLine);
                
            }

            if(begin.IsCompatibleEdge)
            {
                using MetaTag ieMeta=new MetaTag("","X-UA-Compatible","IE=edge","");
                Result.Append(ieMeta.ToString()+newLine);
            }

            using (MetaTag contentTypeMeta=new MetaTag("","content-type","text/html; charset=UTF-8",""))
            {
                Result.Append(contentTypeMeta.ToString()+newLine);
            }

            // The scheme defaults to http when the page has no HTTP context, and it is reused for
            // the base, canonical, shortlink, image and og/twitter URLs.
            string Protocol="http";
            if(RunOption.Page.Context!=null)
            {
                Protocol=RunOption.Page.Context.Request.Scheme;
            }
            string pageHost=RunOption.Page.Host;
            // The base tag is skipped for an empty host and for "localhost".
            if(begin.IsBaseTag && !string.IsNullOrEmpty(pageHost) && pageHost!="localhost")
            {
                // The port stays 80 when there is no context or the request host carries no port.
                int port=80;
                if(RunOption.Page.Context!=null)
                {
                    if(RunOption.Page.Context.Request.Host.Port!=null)
                    {
                        port=RunOption.Page.Context.Request.Host.Port.Value;
                    }
                }
                if(port==80 || port==443)
                {
                    Result.Append("<base href=\""+Protocol+"://"+pageHost+"\"/>"+newLine);
                }
                else
                {
                    Result.Append("<base href=\""+Protocol+"://"+pageHost+":"+port.ToString()+"\"/>"+newLine);
                }
            }
            
            if(begin.IsCanonicalTag && RunOption.Page.Header.Url!=null && !string.IsNullOrEmpty(RunOption.Page.Header.Url))
            {
                Result.Append("<link rel=\"canonical\" href=\""+Protocol+"://"+(pageHost+"/"+RunOption.Page.Header.Url.ToLower()).Replace("//","/")+"\"/>"+newLine);
            }

            // A shortlink to the application host is written only when that host is fixed.
            if(Application.AppHostFixed && begin.IsShortLinkTag)
            {
                using HtmlLink shortLnk=new HtmlLink(Protocol+"://"+Application.AppHost,"shortlink","");
                Result.Append(shortLnk.ToString()+newLine);
            }

            

            // The description starts from the begin template and is reused later by the itemprop,
            // og and twitter tags.
            string pageDescription=begin.BeginDescription;
            if(RunOption.Page!=null)
            {
                // Default themes use GetTitle with the begin template applied; other themes take
                // the header's own PageTitle.
                if(RunOption.ThemesType==ThemesType.DefaultThemes)
                {
                    Result.Append("<title>"+GetTitle(User,RunOption)+"</title>"+newLine);
                }
                else
                {
                    Result.Append("<title>"+RunOption.Page.Header.PageTitle(User)+"</title>"+newLine);
                }

                if(RunOption.Page.Header.Description!=null)
                {
                    // A begin template gets the header description at its [Description] marker; a
                    // template without the marker stays unchanged. A null header description
                    // leaves the template untouched.
                    if(!string.IsNullOrEmpty(pageDescription))
                    {
                        pageDescription=pageDescription.Replace("[Description]",RunOption.Page.Header.Description).Trim();
                    }
                    else
                    {
                        pageDescription=RunOption.Page.Header.Description.Trim();
                    }
                }
                if(!string.IsNullOrEmpty(pageDescription))
                {
                    using MetaTag descriptionMeta=new MetaTag("description","",pageDescription,"");
                    Result.Append(descriptionMeta.ToString()+newLine);
                }

                if(begin.IsKeywordTag)
                {
                    // Keywords follow the same template rule as the description, with a [Keywords]
                    // marker.
                    string Keywords=begin.BeginKeywords;
                    if(RunOption.Page.Header.Keywords!=null)
                    {
                        if(!string.IsNullOrEmpty(Keywords))
                        {
                            Keywords=Keywords.Replace("[Keywords]",RunOption.Page.Header.Keywords);
                        }
                        else
                        {
                            Keywords=RunOption.Page.Header.Keywords;
                        }
                    }

                    if(!string.IsNullOrEmpty(Keywords))
                    {
                        // Line breaks, Arabic commas and '#' become commas, spaced commas are
                        // tightened, then every comma gets one space. "red shoes\nblue # sale"
                        // becomes "red shoes,blue , sale", then "red shoes,blue,sale", then "red
                        // shoes, blue, sale".
                        Keywords=Keywords.
                        Replace("\n",",").
                        Replace("\r",string.Empty).
                        Replace("،",",").
                        Replace("#",",").
                        Replace(" , ",",").Replace(" ,",",").Replace(",",", ");


                        
                        using MetaTag keyWordMeta=new MetaTag("keyword","",Keywords,"");
                        // The tag is named "keywords" only when the text holds a comma; a single
                        // keyword is written under "keyword".
                        if(Keywords.Contains(','))
                        {
                            keyWordMeta.Name="keywords";
                        }
                        Result.Append(keyWordMeta.ToString()+newLine);
                    }
                }
                using MetaTag robotMeta=new MetaTag("robots","","","");
                // A begin robots template gets the header value at [Robots]; without a template,
                // the header value is used directly.
                if(string.IsNullOrEmpty(begin.BeginRobots))
                {
                    robotMeta.Content=RunOption.Page.Header.Robots;
                }
                else
                {
                    robotMeta.Content=begin.BeginRobots.Replace("[Robots]",RunOption.Page.Header.Robots).Trim();
                }
                Result.Append(robotMeta.ToString()+newLine);

                if(RunOption.Page.Header.MetaTags!=null && RunOption.Page.Header.MetaTags.Count>0)
                {
                    // Extra header meta tags are appended as they are, without newLine.
                    foreach (MetaTag Tag in RunOption.Page.Header.MetaTags)
                    {
                        Result.Append(Tag.ToString());
                    }
                }
            }
            
            if(begin.IsLanguageTag)
            {
                using MetaTag languageMeta=new MetaTag("","content-language",User.Language.LanguageCode.ToUpper(),"");
                Result.Append(languageMeta.ToString()+newLine);
            }

            

            // The application name is the page host; it is skipped when the host is empty.
            if(!string.IsNullOrEmpty(pageHost))
            {
                using MetaTag applicationNameMeta=new MetaTag("application-name","",pageHost,"");
                Result.Append(applicationNameMeta.ToString()+newLine);
            }
            using MetaTag genMeta=new MetaTag("generator","",begin.BeginGenerator,"");
            // An empty begin generator is replaced by a fixed default name.
            if(string.IsNullOrEmpty(begin.BeginGenerator))
            {
                genMeta.Content="SmartPortal";
            }
            Result.Append(genMeta.ToString()+newLine);

            if(begin.IsRssTag)
            {
                Result.Append("<link href=\"/cms/rss/\" rel=\"alternate\" type=\"application/rss+xml\" title=\"RSS 2.0\"/>"+newLine);
                Result.Append("<link href=\"/cms/rss/atom/\" rel=\"alternate\" type=\"application/atom+xml\" title=\"Atom 1.0\"/>"+newLine);
            }

            // This title always goes through GetTitle, whatever the theme. The itemprop, og and
            // twitter tags therefore use the template-merged title even where the title element
            // used PageTitle.
            string pageTitle=GetTitle(User,RunOption);

            if(RunOption.Page!=null)
            {
                if(begin.IsCompatibleHTML5)
                {
                    Result.Append("<meta itemprop=\"isFamilyFriendly\" content=\"true\">"+newLine);

                    // Title and description are HTML-encoded here and in the og tags, because they
                    // are placed straight inside attribute quotes.
                    Result.Append("<meta itemprop=\"name\" content=\""+WebUtility.HtmlEncode(pageTitle)+"\">"+newLine);
                
                
                
                    Result.Append("<meta itemprop=\"description\" content=\""+WebUtility.HtmlEncode(pageDescription)+"\">"+newLine);

                    if(!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                    {
                        // The result of CheckImageUrl is joined to the host with no separator in
                        // between.
                        Result.Append("<meta itemprop=\"image\" content=\""+Protocol+"://"+pageHost+Application.CheckImageUrl(User,RunOption,RunOption.Page.Header.Image)+"\">"+newLine);
                    }
                    
                }
                if(RunOption.Page.Header.CacheControl!=CacheControl.NotSet)
                {
                    // The enum name becomes the content: underscores turn into hyphens and the
                    // whole name is lowercased. A member named No_Cache would give "no-cache".
                    Result.Append("<meta http-equiv=\"cache-control\" content=\""+RunOption.Page.Header.CacheControl.ToString().Replace("_","-").ToLower()+"\">");
                }
            }


            // The selected manifest is only checked for existence; the link always points at
            // manifest.json under the application's virtual host.
            if(SelectManifest(User,RunOption)!=null)
            {
                using HtmlLink manifest=new HtmlLink(Application.AppVirtualHost+"manifest.json","manifest","");
                Result.Append(manifest.ToString()+newLine);
            }
            
            BaseIcons icons=SelectIcons(User,RunOption);
            if(icons!=null)
            {
                Result.Append("<!-- for apple mobile devices -->");
                // Every icon is written twice: once here as a precomposed touch icon and once
                // below as a plain icon. Root-relative sources are combined with the application's
                // virtual host; other sources are used as given.
                foreach (BaseIcon icon in icons)
                {
                    string iSrc=icon.IconSource;
                    if (iSrc.StartsWith('/'))
                    {
                        iSrc = UltraUrl.Combine(Application.AppVirtualHost, iSrc);
                    }


                    Result.Append("<link rel=\"apple-touch-icon-precomposed\" href=\"" + iSrc + "\" sizes=\"" + icon.IconSize+"\" type=\""+icon.IconType + "\">"+newLine);
                }

                Result.Append("<!-- google tv favicon -->");
                foreach (BaseIcon icon in icons)
                {
                    string iSrc=icon.IconSource;
                    if (iSrc.StartsWith('/'))
                    {
                        iSrc = UltraUrl.Combine(Application.AppVirtualHost, iSrc);
                    }

                    Result.Append("<link rel=\"icon\" href=\"" + iSrc + "\" sizes=\"" + icon.IconSize+"\" type=\""+icon.IconType + "\">"+newLine);
                }
            }
            
            if(begin.IsSearchTag)
            {
                // The search link's title is the host, and its href is a fixed root path.
                Result.Append("<link rel=\"search\" type=\"application/opensearchdescription+xml\" href=\"/opensearch.xml\" title=\""+pageHost+"\"/>"+newLine);
            }
            if(begin.IsShowOtherLanguage)
            {
                Result.Append("<link href=\""+Protocol+"://"+pageHost+"/user/language/\" rel=\"alternate\" hreflang=\"fa-ir\"/>");
            }

            string pageUrl="";
            // The page URL is built like the canonical link but regardless of IsCanonicalTag, and
            // is shared by the og:url and twitter:url tags.
            if(!string.IsNullOrEmpty(RunOption.Page.Header.Url))
            {
                pageUrl=Protocol+"://"+(pageHost+"/"+RunOption.Page.Header.Url.ToLower()).Replace("//","/");
            }
            if(begin.IsOpenGraphTag)
            {
                Result.Append("<meta property=\"og:type\" content=\"website\">"+newLine);
                if(!string.IsNullOrEmpty(pageTitle))
                {
                    Result.Append("<meta property=\"og:title\" content=\""+WebUtility.HtmlEncode(pageTitle)+"\">"+newLine);
                }
                if(!string.IsNullOrEmpty(pageUrl))
                {
                    Result.Append("<meta property=\"og:url\" content=\""+pageUrl+"\">"+newLine);
                }
                if(!string.IsNullOrEmpty(pageDescription))
                {
                    Result.Append("<meta property=\"og:description\" content=\""+WebUtility.HtmlEncode(pageDescription)+"\">"+newLine);
                }
                if(!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                {
                    Result.Append("<meta property=\"og:image\" content=\""+Protocol+"://"+pageHost+Application.CheckImageUrl(User,RunOption,RunOption.Page.Header.Image)+"\">"+newLine);
                }
            }


            if(begin.IsTwitterTag)
            {
                if(!string.IsNullOrEmpty(RunOption.Page.Header.Twitter))
                {
                    using MetaTag twitterSite=new MetaTag("twitter:site","",RunOption.Page.Header.Twitter,"");
                    Result.Append(twitterSite.ToString()+newLine);
                }
                if(!string.IsNullOrEmpty(pageTitle))
                {
                    using MetaTag twitterTitle=new MetaTag("twitter:title","",pageTitle,"");
                    Result.Append(twitterTitle.ToString()+newLine);
                }
                if(!string.IsNullOrEmpty(pageUrl))
                {
                    using MetaTag twitterUrl=new MetaTag("twitter:url","",pageUrl,"");
                    Result.Append(twitterUrl.ToString()+newLine);
                }
                if(!string.IsNullOrEmpty(pageDescription))
                {
                    using MetaTag twitterDescription=new MetaTag("twitter:description","",pageDescription,"");
                    Result.Append(twitterDescription.ToString()+newLine);
                }
                if(!string.IsNullOrEmpty(RunOption.Page.Header.Image))
                {
                    // A header image selects the large-image card and adds the image URL; without
                    // one, the plain summary card is written.
                    Result.Append("<meta name=\"twitter:card\" content=\"summary_large_image\"/>"+newLine);
                    Result.Append("<meta name=\"twitter:image\" content=\""+Protocol+"://"+pageHost+Application.CheckImageUrl(User,RunOption,RunOption.Page.Header.Image)+"\">"+newLine);
                }
                else
                {
                    Result.Append("<meta name=\"twitter:card\" content=\"summary\">"+newLine);
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Resolves the title like GetTitle but ignores the begin template, so only the header title
    /// and the language lookup apply.
    /// </summary>
    public static string PageTitle(AdvUser User, AdvPage Page)
    {
        string title = Page.Header.GetTitle();
        if (Code.IsLanguageTitle(title))
        {
            return User.Language.GetString(title);
        }
        else if (!string.IsNullOrEmpty(title))
        {
            return title;
        }
        return string.Empty;
    }

}
