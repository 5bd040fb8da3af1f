/*
 * Builds and normalizes link strings for the platform. Create stores URLs longer than 256
 * characters as a user note and returns a short run link. Combine joins a base and a path,
 * replacing each "//" with "/" outside the scheme. ParentUrl trims a path to its parent folder,
 * and the QueryParams overload builds an encoded query string. The methods share no state.
 */
using System;
using System.Text;
using System.Web;

public static class UltraUrl
{
    public static string Create(AdvUser User, RunOption RunOption, string Url)
    {
        if (!string.IsNullOrEmpty(Url))
        {
            // A URL over 256 characters is saved under a new 32-character key, and /user/run/key/
            // is returned in its place; a failed save returns /user/error/ instead.
            if (Url.Length > 256)
            {
                string newRunKey = Code.GetGuid(32);
                SqlResult Result = UserHandler.SaveNote(User, RunOption, UserNoteType.Unknown, string.Empty, newRunKey, Url.Replace("//", "/"), string.Empty);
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
        if (!string.IsNullOrEmpty(BaseUrl) && (!string.IsNullOrEmpty(Url)))
        {
            if (BaseUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                BaseUrl = BaseUrl.Substring("http://".Length) + Url;
                BaseUrl = BaseUrl.Replace("//", "/");

                Uri uri = new Uri("http://" + BaseUrl);
                return uri.ToString();
            }
            else if (BaseUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                BaseUrl = BaseUrl.Substring("https://".Length) + Url;
                BaseUrl = BaseUrl.Replace("//", "/");

                Uri uri = new Uri("https://" + BaseUrl);
                return uri.ToString();
            }
            else
            {
                return (BaseUrl + Url).Replace("//", "/");
            }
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
        return ((BaseUrl + Url) + Param).Replace("//", "/");
    }

    public static string ParentUrl(string baseUrl)
    {
        // The trailing slash is dropped first, so "a/b/" becomes "a/b" and then "a/", not "a/b/".
        // A value with no slash left is returned as it is.
        if (baseUrl.EndsWith("/"))
        {
            baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf("/"));
        }

        if (baseUrl.Contains("/"))
        {
            return baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf("/") + 1);
        }
        else
        {
            return baseUrl;
        }
    }

    public static string Create(QueryParams paramlist, string StartKey)
    {
        StringBuilder stringBuilder = new StringBuilder();


        foreach (QueryParam item in paramlist)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append("&");
            }
            // A null value gives an empty text after "=".
            stringBuilder.Append(HttpUtility.UrlEncode(item.Key) + "=" + HttpUtility.UrlEncode(item.Value?.ToString()));
        }

        // StartKey is prefixed even for an empty list, which then returns StartKey alone.
        return StartKey + stringBuilder.ToString();
    }
}
