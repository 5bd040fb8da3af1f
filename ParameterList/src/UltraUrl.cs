/*
 * Builds and rewrites URL text. Query strings are made by joining key=value pairs with '&' after a
 * start key, and long URLs are stored as a user note and replaced by a short run link. The Combine
 * methods join parts and collapse doubled slashes, ParentUrl trims the last path segment, and
 * ParserUrl splits a query into an HttpUrl.
 */
using System;
using System.Text;      // <<<< FOR STRINGBUILDER

public static class UltraUrl
{
    /// <summary>
    /// Values are written without encoding, and a null value leaves "key="; with StartKey "?" and
    /// the pairs a=1 and b=2 the result is "?a=1&amp;b=2".
    /// </summary>
    public static string Create(QueryParams paramlist, string StartKey)
    {
        var url = new StringBuilder();

        foreach (QueryParam p in paramlist)
        {
            if (url.Length > 0)
                url.Append("&");

            url.Append(p.Key + "=" + p.Value?.ToString());
        }
        return StartKey + url.ToString();
    }

    /// <summary>
    /// Works the same way using each JsonItem's Name and Value.
    /// </summary>
    public static string Create(JsonList paramlist, string StartKey)
    {
        var url = new StringBuilder();

        foreach (JsonItem p in paramlist)
        {
            if (url.Length > 0)
                url.Append("&");

            url.Append(p.Name + "=" + p.Value?.ToString());
        }
        return StartKey + url.ToString();
    }

    /// <summary>
    /// A null or empty Url is returned as given. A Url longer than 256 characters is saved through
    /// UserNoteHandler under a new 32-character key, and the caller gets "/user/run/&lt;key&gt;/",
    /// or "/user/error/" if saving fails; a shorter Url only has "//" collapsed.
    /// </summary>
    public static string Create(AdvUser User, RunOption RunOption, string Url)
    {
        if (!string.IsNullOrEmpty(Url))
        {
            if (Url.Length > 256)
            {
                string newRunKey = Code.GetGuid(32);
                SqlResult Result = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.Unknown, string.Empty, newRunKey, Url.Replace("//", "/"), string.Empty);
                if (Result.ResultType == ResultType.Success)
                {
                    return @"/user/run/" + newRunKey + "/";
                }
                else
                {
                    return @"/user/error/";
                }
            }
            else
            {
                return Url.Replace("//", "/");
            }
        }
        else
        {
            return Url;
        }
    }

    public static string Combine(string BaseUrl, string Url)
    {
        if (!string.IsNullOrEmpty(BaseUrl) && !string.IsNullOrEmpty(Url))
        {
            if (BaseUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                BaseUrl = BaseUrl.Substring("http://".Length) + Url;
                BaseUrl = BaseUrl.Replace("//", "/");
                return new Uri("http://" + BaseUrl).ToString();
            }
            else if (BaseUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                BaseUrl = BaseUrl.Substring("https://".Length) + Url;
                BaseUrl = BaseUrl.Replace("//", "/");
                return new Uri("https://" + BaseUrl).ToString();
            }
            return (BaseUrl + Url).Replace("//", "/");
        }
        else if (!string.IsNullOrEmpty(BaseUrl))
        {
            return BaseUrl;
        }
        else
        {
            return Url;
        }
    }

    public static string Combine(string BaseUrl, string Url, string Param)
    {
        return (BaseUrl + Url + Param).Replace("//", "/");
    }

    /// <summary>
    /// Drops one trailing slash and then cuts after the last remaining slash, so "/a/b/" and "/a/b"
    /// both give "/a/"; text without a slash comes back unchanged.
    /// </summary>
    public static string ParentUrl(string baseUrl)
    {
        // اگر به اسلش اونزدیم
        if (baseUrl.EndsWith('/'))
        {
            // حذف آخرین کاراکتر
            baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf('/'));
        }

        if (baseUrl.Contains('/'))
        {
            return baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf('/') + 1);
        }
        else
            return baseUrl;
    }


    /// <summary>
    /// Collapses each pair of backslashes into one, e.g. "dir\\file" becomes "dir\file".
    /// </summary>
    public static string CombinePath(string basePath, string relativePath)
    {
        return (basePath + relativePath).Replace(@"\\", "\\");
    }

    /// <summary>
    /// Only text containing '?' or '&amp;' is parsed; Framework.ParserUrl returns the address part
    /// and the parameters, which are added one by one.
    /// </summary>
    public static HttpUrl ParserUrl(string baseUrl)
    {
        var url = new HttpUrl("");
        if (baseUrl.Contains('?') || baseUrl.Contains('&'))
        {
            url.Url = Framework.ParserUrl(baseUrl, out JsonList Param);
            if (Param != null)
            {
                foreach (JsonItem p in Param)
                {
                    url.Add(p);
                }
            }
        }

        return url;
    }
}
