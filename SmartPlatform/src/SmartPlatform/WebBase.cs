/*
 * Holds the request settings shared by web clients, namely method, encoding, content type, accept
 * value, extra headers, proxy and decompression. It turns these into HttpClient instances and
 * request messages. Subclasses create a client per operation with CreateClient and build each
 * request with CreateRequest; both read the properties at call time. With AutoDecompression on,
 * the handler decompresses responses and Decompression passes streams through unchanged; with it
 * off, Decompression wraps the stream according to Content-Encoding.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;
using System.Net.Http;

namespace SmartPlatform;
public abstract class WebBase : Disposable
{
	public HttpMethod Method { get; set; } = HttpMethod.Get;

	public bool AutoDecompression { get; set; } = true;

	public string ProxyServer { get; set; }

	public int ProxyPort { get; set; }

	public string ProxyUser { get; set; }

	public string ProxyPass { get; set; }

	public Encoding Encoding { get; set; } = Encoding.UTF8;

	public string ContentType { get; set; } = "application/x-www-form-urlencoded";

	public string Accept { get; set; } = "text/html, application/xhtml+xml, */*";

	public JsonObject Header { get; set; } = new JsonObject();

	/// <summary>
	/// Sets process-wide ServicePointManager state. An empty SecurityProtocol allows TLS 1.0, 1.1
	/// and 1.2, a recognised name selects one version, and "tls13" selects TLS 1.2; any other name
	/// leaves the setting as it was. With Validation false, it installs AcceptAllCertifications as
	/// the global callback. URL is not read.
	/// </summary>
	protected void ConfigHttps(Uri URL, string SecurityProtocol, bool Validation)
	{
		ServicePointManager.Expect100Continue = true;
		if (string.IsNullOrEmpty(SecurityProtocol))
		{
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
		}
		else
		{
			switch (SecurityProtocol.ToString().ToLower())
			{
			case "tls":
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
				break;
			case "tls11":
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
				break;
			case "tls12":
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				break;
			case "tls13":
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				break;
			}
		}
		if (!Validation)
		{
			ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
		}
	}

	protected HttpClient CreateClient(TimeSpan timeout)
	{
		// Redirects are off, so callers can follow and vet each hop themselves. Pooled connections
		// are recycled after 10 minutes, whether idle or in total.
		SocketsHttpHandler socketsHttpHandler = new SocketsHttpHandler
		{
			PooledConnectionIdleTimeout = TimeSpan.FromMinutes(10.0),
			PooledConnectionLifetime = TimeSpan.FromMinutes(10.0),
			Proxy = WebRequest.DefaultWebProxy,
			Credentials = CredentialCache.DefaultCredentials,
			PreAuthenticate = true,
			AllowAutoRedirect = false
		};
		if (AutoDecompression)
		{
			socketsHttpHandler.AutomaticDecompression = DecompressionMethods.All;
		}
		// A configured ProxyServer replaces the system default proxy, and local addresses bypass
		// it. Credentials are set only when both user and password are given.
		if (!string.IsNullOrEmpty(ProxyServer))
		{
			WebProxy webProxy = new WebProxy(ProxyServer, ProxyPort);
			webProxy.BypassProxyOnLocal = true;
			if (!string.IsNullOrEmpty(ProxyUser) && !string.IsNullOrEmpty(ProxyPass))
			{
				webProxy.Credentials = new NetworkCredential(ProxyUser, ProxyPass);
			}
			socketsHttpHandler.Proxy = webProxy;
		}
		return new HttpClient(socketsHttpHandler)
		{
			Timeout = timeout
		};
	}

	/// <summary>
	/// Builds a request from Method and URL and adds fixed browser-like headers, every named entry
	/// in Header, and Accept. It adds a Referer from Application.AppHost, using https only when the
	/// current page request is https. For https targets it also calls ConfigHttps with validation
	/// off, passing SecurityProtocol through.
	/// </summary>
	protected HttpRequestMessage CreateRequest(AdvUser User, RunOption RunOption, Uri URL, string SecurityProtocol)
	{
		HttpRequestMessage httpRequestMessage = new HttpRequestMessage(Method, URL);
		httpRequestMessage.Headers.Add("UA-CPU", "x86");
		if (AutoDecompression)
		{
			httpRequestMessage.Headers.AcceptEncoding.Clear();
			httpRequestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
			httpRequestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
			httpRequestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("br"));
		}
		foreach (JsonItem item in Header)
		{
			if (!string.IsNullOrEmpty(item.Name))
			{
				httpRequestMessage.Headers.Add(item.Name, item.Value.ToString());
			}
		}
		httpRequestMessage.Headers.Add("Accept", Accept);
		if (!string.IsNullOrEmpty(Application.AppHost))
		{
			if (RunOption.Page != null && RunOption.Page.Context != null && string.Equals(RunOption.Page.Context.Request.Scheme, "https", StringComparison.OrdinalIgnoreCase))
			{
				httpRequestMessage.Headers.Add("Referer", "https://" + Application.AppHost);
			}
			else
			{
				httpRequestMessage.Headers.Add("Referer", "http://" + Application.AppHost);
			}
		}
		httpRequestMessage.Headers.Add("User-Agent", "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)");
		if (string.Equals(URL.Scheme, "https", StringComparison.OrdinalIgnoreCase))
		{
			ConfigHttps(URL, SecurityProtocol, Validation: false);
		}
		return httpRequestMessage;
	}

	/// <summary>
	/// Accepts a server certificate only when SslPolicyErrors is None; any chain or name error
	/// rejects it.
	/// </summary>
	public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPermissionErrors)
	{
		return sslPermissionErrors == SslPolicyErrors.None;
	}

	/// <summary>
	/// Wraps resp in a GZip, Deflate or Brotli stream, chosen by the first case-insensitive match
	/// in ContentEncoding in that order. It returns resp unchanged when AutoDecompression is on or
	/// no name matches. Reading resp.Length first requires a stream that reports its length.
	/// </summary>
	public Stream Decompression(string ContentEncoding, Stream resp)
	{
		_ = resp.Length;
		if (AutoDecompression)
		{
			return resp;
		}
		if (ContentEncoding.Contains("gzip", StringComparison.OrdinalIgnoreCase))
		{
			return new GZipStream(resp, CompressionMode.Decompress);
		}
		if (ContentEncoding.Contains("deflate", StringComparison.OrdinalIgnoreCase))
		{
			return new DeflateStream(resp, CompressionMode.Decompress);
		}
		if (ContentEncoding.Contains("br", StringComparison.OrdinalIgnoreCase))
		{
			return new BrotliStream(resp, CompressionMode.Decompress);
		}
		return resp;
	}
}
