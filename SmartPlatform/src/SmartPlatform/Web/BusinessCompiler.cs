/*
 * Applies a business's rewriting rules to an incoming request. CheckRewrite looks up the rule for
 * the full address or, failing that, for the path. It then either produces a redirect target or
 * rewrites the request in place. ParserRewrite calls it with the encoded request address and turns
 * a redirect target into a redirect page. On any exception, ParserRewrite logs the error and sends
 * the request to AppVirtualHost.
 */
using System;
using Microsoft.AspNetCore.Http;
namespace SmartPlatform.Web
{
    public static class BusinessCompiler
    {
        public static bool CheckRewrite(AdvUser User, RunOption RunOption, Business SelectBusiness, HttpContext Context, Uri Url, out string RedirectUrl)
        {
            string relativePath = Url.AbsolutePath;
            RedirectUrl = relativePath;
            if (SelectBusiness != null && SelectBusiness.Rewriting != null)
            {
                // Matching is tried against the full address first and then against the path, and
                // Select follows the same order.
                if (SelectBusiness.Rewriting.StartsWith(Url.AbsoluteUri) || SelectBusiness.Rewriting.StartsWith(Url.AbsolutePath))
                {
                    BusinessRewriting Rewrite = SelectBusiness.Rewriting.Select(Url.AbsoluteUri);
                    if (Rewrite == null)
                        Rewrite = SelectBusiness.Rewriting.Select(Url.AbsolutePath);
                    if (Rewrite != null)
                    {
                        string requestPath = Rewrite.RewritingUrl;
                        string rewriteValue = Rewrite.RewritingValue;
                        if (rewriteValue.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || rewriteValue.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        {
                            // RedirectUrl still holds the path here, so a key that is a full
                            // address is cut by its own length from the full address, not from
                            // the path.
                            if (requestPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || requestPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                                RedirectUrl = Rewrite.RewritingValue + Url.AbsoluteUri.Substring(requestPath.Length);
                            else
                                RedirectUrl = Rewrite.RewritingValue + relativePath.Substring(requestPath.Length);
                            return RedirectUrl != relativePath;
                        }
                        else if (rewriteValue.StartsWith('/'))
                        {
                            if (requestPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || requestPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                                RedirectUrl = Rewrite.RewritingValue + Url.AbsoluteUri.Substring(requestPath.Length);
                            else
                                RedirectUrl = Rewrite.RewritingValue + relativePath.Substring(requestPath.Length);
                            return RedirectUrl != relativePath;
                        }
                        else
                        {
                            // For example, key "/app", value "Page", path "/app/list" and query
                            // "?a=1" give DefaultPlatformUrl + "Page&path=/list&a=1".
                            relativePath = relativePath.Substring(requestPath.Length);
                            if (!string.IsNullOrEmpty(relativePath))
                                relativePath = "&path=" + relativePath;
                            // The original query string drops its leading "?" and is appended
                            // after "&", so the rewritten address carries it along.
                            string queryString = Context.Request.QueryString.ToString() == string.Empty ? string.Empty : "&" + Context.Request.QueryString.ToString().Substring(1);
                            Application.RewriteContext(User, RunOption, Context, Application.DefaultPlatformUrl + Rewrite.RewritingValue + relativePath + queryString);
                            // An empty RedirectUrl means ParserRewrite shows no redirect page,
                            // since the context has already been rewritten.
                            RedirectUrl = string.Empty;
                            return true;
                        }
                    }
                }
                else
                    return false;
            }
            // No rules, or a match for which Select returns no rule, leaves RedirectUrl as the
            // path and returns false.
            return false;
        }

        /// <summary>
        /// Redirects only when CheckRewrite gives a non-empty target and Application.Redirect
        /// accepts it. An internal rewrite comes back with an empty target and so yields
        /// ResultType.Error, and no matching rule yields ResultType.Empty.
        /// </summary>
        public static ActionResult ParserRewrite(AdvUser User, RunOption RunOption, Business SelectBusiness, HttpContext Context, Parameters BaseDetail)
        {
            string actionUrl = Microsoft.AspNetCore.Http.Extensions.UriHelper.GetEncodedUrl(Context.Request);
            try
            {
                if (CheckRewrite(User, RunOption, SelectBusiness, Context, new Uri(actionUrl), out string redirectPath))
                {
                    if (!string.IsNullOrEmpty(redirectPath) && Application.Redirect(User, RunOption, redirectPath, true, true))
                        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, redirectPath, BaseDetail);
                    else
                        return new ActionResult(ResultType.Error);
                }
                else
                    return new ActionResult(ResultType.Empty);
            }
            catch (Exception ex)
            {
                // Reached, among other cases, when Uri cannot parse the address or a rule key is
                // longer than the text it is cut from. When the failing address already is
                // AppVirtualHost, no further rewrite is tried and an error title is returned
                // instead.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Exception, "BeginRequest", Application.Title(Titles.Url) + ":" + Context.Request.Scheme + Context.Request.Host.ToString() + actionUrl, ex.Message);
                if (actionUrl != Application.AppVirtualHost)
                {
                    Application.RewriteContext(User, RunOption, Context, Application.AppVirtualHost);
                    return new ActionResult(ResultType.Error);
                }
                else
                    return new ActionResult(ResultType.Error, User.Title(Titles.Error));
            }
        }
    }
}
