/*
 * Parses raw HTTP request text into a JsonList of key/value entries, and builds and writes HTTP
 * responses over a TcpClient. Parser takes the method, URL, query values, form-encoded POST body
 * pairs and header lines from one request string. ParserCookie then splits that result's Cookie
 * entry into name/value pairs. For a reply, CreateHttp builds only the header text, and SendData
 * writes it and then one body to the client stream before closing it, so the Content-Length that
 * CreateHttp picks has to describe the body that SendData chooses.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Web;

public class AdvHttpBase : Disposable
{
    /// <summary>
    /// Keys added by the parser itself start with an underscore (_Handle, _RequestType, _Url),
    /// while query, form and header entries use their own names. The request line is parsed only
    /// when the text contains "HTTP/1.1", but header lines are scanned either way.
    /// </summary>
    public JsonList Parser(TcpClient Client, string data)
    {
        JsonList _Result = new JsonArray();
        if (data.IndexOf("HTTP/1.1") > -1)
        {
            if (Client != null)
            {
                // Added only when a client is given; the value is the socket handle as text.
                _Result.Add("_Handle", Client.Client.Handle.ToString());
            }
            bool IsAppend = false;
            // Everything before "HTTP/1.1" is the request line without the protocol: "GET /a/b?x=1
            // HTTP/1.1" gives "GET /a/b?x=1" after Trim, and the branches below strip the method
            // word.
            string header = data.Substring(0, data.IndexOf("HTTP/1.1")).Trim();
            // An unlisted method adds no _RequestType and leaves its word in header, so for
            // example "PUT /x" ends up whole in _Url.
            if (data.StartsWith("GET"))
            {
                _Result.Add("_RequestType", "GET");
                // When the request line is only "GET", header keeps that word and _Url becomes
                // "GET"; the same holds for the other methods below.
                if (header.Length > 3)
                {
                    header = header.Substring(3).Trim();
                }
            }
            else if (data.StartsWith("POST"))
            {
                _Result.Add("_RequestType", "POST");
                if (header.Length > 4)
                {
                    header = header.Substring(4).Trim();
                }
                // Only POST requests get their body read as form pairs further down.
                IsAppend = true;
            }
            else if (data.StartsWith("OPTIONS"))
            {
                _Result.Add("_RequestType", "OPTIONS");
                if (header.Length > 7)
                {
                    header = header.Substring(7).Trim();
                }
            }
            else if (data.StartsWith("HEAD"))
            {
                _Result.Add("_RequestType", "HEAD");
                if (header.Length > 4)
                {
                    header = header.Substring(4).Trim();
                }
            }
            if (header.Contains('?'))
            {
                // Pairs after the first '?' are split on '&', pieces without '=' are dropped, and
                // values are trimmed and percent-decoded, so "?a=1&b=x%20y&c" adds a = "1" and b =
                // "x y". Uri.UnescapeDataString leaves '+' as is.
                string[] RequestArray = header.Substring(header.IndexOf('?') + 1).Split('&');
                for (int i = 0; i < RequestArray.Length; i++)
                {
                    if (RequestArray[i].Contains('='))
                    {
                        string Key = RequestArray[i].Substring(0, RequestArray[i].IndexOf('=')).Trim();
                        string Value = RequestArray[i].Substring(RequestArray[i].IndexOf('=') + 1).Trim();
                        _Result.Add(Key, Uri.UnescapeDataString(Value));
                    }
                }
                // Cutting off the query leaves only the path for _Url.
                header = header.Substring(0, header.IndexOf('?'));
            }
            if (IsAppend && data.Contains("\r\n\r\n"))
            {
                // The body slice still begins with the blank-line break, which Trim removes from
                // the first key. NUL characters are stripped from each value, so "a=1&b=2\0\0"
                // yields a = "1" and b = "2".
                string[] RequestArray = data.Substring(data.IndexOf("\r\n\r\n")).Split('&');
                for (int i = 0; i < RequestArray.Length; i++)
                {
                    if (RequestArray[i].Contains('='))
                    {
                        string Key = RequestArray[i].Substring(0, RequestArray[i].IndexOf('=')).Trim();
                        string Value = RequestArray[i].Substring(RequestArray[i].IndexOf('=') + 1).Trim().Replace("\0", "");
                        _Result.Add(Key, Uri.UnescapeDataString(Value));
                    }
                }
            }
            _Result.Add("_Url", header);
        }
        // Each line with a colon becomes an entry keyed by the text before its first colon, and
        // the value keeps any later colons: "Host: h:8080" gives Host = "h:8080". The request line
        // and body lines are scanned too.
        string[] Headers = data.Split('\n');
        for (int i = 0; i < Headers.Length; i++)
        {
            if (Headers[i].Contains(':'))
            {
                string Key = Headers[i].Substring(0, Headers[i].IndexOf(':')).Trim();
                string Value = Headers[i].Substring(Headers[i].IndexOf(':') + 1).Trim();
                _Result.Add(Key, Uri.UnescapeDataString(Value));
            }
        }
        // This pass decodes again any entry that still contains '%', so doubly escaped text is
        // fully decoded: "%2541" became "%41" above and becomes "A" here.
        foreach (JsonItem Item in _Result)
        {
            if ((!string.IsNullOrEmpty(Item.ToString())) && Item.ToString().Contains("%"))
            {
                Item.Value = Uri.UnescapeDataString(Item.ToString());
            }
        }
        return _Result;
    }
    /// <summary>
    /// Splits the Cookie entry on ';' and only at the first '=' of each piece, so "a=1; b=x=y"
    /// gives a = "1" and b = "x=y". Pieces without '=' are skipped, and with no Cookie entry the
    /// result is empty.
    /// </summary>
    public JsonList ParserCookie(JsonList Data)
    {
        JsonList _Result = new JsonArray();
        if (Data["Cookie"] != null)
        {
            string[] cookies = Data["Cookie"].ToString().Split(';');
            foreach (string cookie in cookies)
            {
                string cookiePairArray = cookie.ToString().Trim();
                if (cookiePairArray.Contains('='))
                {
                    _Result.Add(cookiePairArray.Substring(0, cookiePairArray.IndexOf('=')), cookiePairArray.Substring(cookiePairArray.IndexOf('=') + 1));
                }
            }
        }
        return _Result;
    }
    /// <summary>
    /// Builds only the status line and headers, ending with a blank line. SendData writes the body.
    /// Content-Length starts as the page stream length or the UTF-8 byte count of Html and is
    /// replaced by the file size in bytes when a served file can be read.
    /// </summary>
    public virtual string CreateHttp(AdvPage Page, NumberFormat NumberFormat, string FileName, string Html, JsonList Cookie, int PageStatus = 200)
    {
        StringBuilder Builder = new StringBuilder();
        // This is a byte count, not a character count: an Html of "é" gives 2. Html must be
        // non-null whenever no page stream is used, because GetByteCount is called on it.
        long contentLength = (Page != null && !string.IsNullOrEmpty(Page.ContentType) && Page.Stream != null) ? Page.Stream.Length : Encoding.UTF8.GetByteCount(Html);
        Builder.AppendLine("HTTP/1.0 " + PageStatus.ToString() + " OK");
        // CORS and keep-alive headers are sent only with status 200.
        if (PageStatus == 200)
        {
            Builder.AppendLine("Access-Control-Allow-Origin: *");
            Builder.AppendLine("Access-Control-Allow-Methods: *");
            Builder.AppendLine("Access-Control-Max-Age: 1728000");
            Builder.AppendLine("Access-Control-Allow-Headers: *");
            Builder.AppendLine("Connection: Keep-Alive");
        }
        // The extension is lower-cased before matching, so "site.JPEG" gives image/jpeg, and any
        // unlisted extension is sent as text/plain.
        if (!string.IsNullOrEmpty(FileName))
        {
            string contentType = "";
            switch (Path.GetExtension(FileName).ToLower())
            {
                case ".css":
                    contentType = "text/css";
                    break;
                case ".js":
                    contentType = "application/javascript";
                    break;
                case ".gif":
                    contentType = "image/gif";
                    break;
                case ".jpg":
                case ".jpeg":
                    contentType = "image/jpeg";
                    break;
                case ".png":
                    contentType = "image/png";
                    break;
                case ".svg":
                    contentType = "image/svg+xml";
                    break;
                case ".woff":
                case ".woff2":
                    contentType = "application/font-Woff";
                    break;
                default:
                    contentType = "text/plain";
                    break;
            }
            Builder.AppendLine("Content-Type:" + contentType);
            // Accept-Ranges is advertised only for image types.
            if (contentType.Contains("image"))
            {
                Builder.AppendLine("Accept-Ranges:bytes");
            }
            if (PageStatus == 200)
            {
                if (File.Exists(FileName))
                {
                    try
                    {
                        // If reading file info fails, contentLength keeps its starting value and
                        // Last-Modified is left out.
                        FileInfo fileInfo = new FileInfo(FileName);
                        contentLength = fileInfo.Length;
                        Builder.AppendLine("Last-Modified:" + fileInfo.LastWriteTime.ToString("R", NumberFormat.Format));
                    }
                    catch (Exception)
                    {

                    }
                }
                // Static files sent with 200 are cached for 30 days: 2592000 seconds is 30 ×
                // 86400, which matches the Expires date 30 days ahead.
                Builder.AppendLine("Cache-Control: max-age=2592000");
                Builder.AppendLine("Date:" + DateTime.Now.ToString("R", NumberFormat.Format));
                Builder.AppendLine("Expires:" + DateTime.Now.AddDays(30).ToString("R", NumberFormat.Format));
                Builder.AppendLine("Vary: User-Agent,Accept-Encoding");
            }
            else
            {
                Builder.AppendLine("Content-type:text/html; charset=utf-8");
            }
        }
        else if (Page != null && (!string.IsNullOrEmpty(Page.ContentType)))
        {
            // Page output with its own content type gets no cookie and no Vary header.
            Builder.AppendLine("Content-Type:" + Page.ContentType);
        }
        else
        {
            Builder.AppendLine("Content-type:text/html; charset=utf-8");
            // Only the plain HTML path sets the UserKey cookie; it is HttpOnly and scoped to the
            // whole site by path=/.
            if ((Cookie != null) && (Cookie["UserKey"] != null))
            {
                Builder.AppendLine("Set-Cookie: UserKey=" + Cookie["UserKey"].ToString() + "; path=/; HttpOnly");
            }
            Builder.AppendLine("Vary: User-Agent,Accept-Encoding");
        }
        Builder.AppendLine("Content-Length:" + contentLength.ToString());
        // The blank line closes the header block so the body can follow directly.
        Builder.AppendLine("");
        return Builder.ToString();
    }
    /// <summary>
    /// Writes the header text, then exactly one body, chosen in this order: the page stream, the
    /// whole file read from disk, or data as UTF-8. Page must not be null because its ContentType
    /// is read first, and a page stream is cast to MemoryStream to copy its bytes.
    /// </summary>
    public void SendData(TcpClient Client, AdvPage Page, string Http, string FileName, string data)
    {
        byte[] Bytestream = System.Text.Encoding.UTF8.GetBytes(Http);
        NetworkStream Stream = Client.GetStream();
        Stream.Write(Bytestream, 0, Bytestream.Length);
        if (Stream.CanWrite)
        {
            if ((!string.IsNullOrEmpty(Page.ContentType)) && Page.Stream != null)
            {
                byte[] buffer = ((MemoryStream)Page.Stream).ToArray();
                Stream.Write(buffer, 0, buffer.Length);
            }
            else if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
            {
                byte[] buffer = File.ReadAllBytes(FileName);
                Stream.Write(buffer, 0, buffer.Length);
            }
            else
            {
                Bytestream = System.Text.Encoding.UTF8.GetBytes(data);
                Stream.Write(Bytestream, 0, Bytestream.Length);
            }
        }
        // Close(10000) lets queued data be sent for up to 10000 ms (10 seconds) before the stream
        // closes.
        Stream.Close(10000);
    }
}
