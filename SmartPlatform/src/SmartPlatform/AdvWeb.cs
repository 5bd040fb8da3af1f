/*
 * Performs outbound HTTP work for the platform: form posts, raw loads, downloads to the file
 * system or to memory, and multipart uploads, each reported as a WebResult. Every method that
 * sends a request first passes the target through AntiSsrf.Check. Each request is then sent
 * through SendFollowingRedirects, which follows 3xx Location headers by hand and re-checks every
 * hop, because CreateClient turns automatic redirects off. Requests are built by the inherited
 * CreateRequest from the WebBase settings, so those properties must be set before calling. Most
 * failures inside the send are caught, logged through Application.Savelog and returned as
 * Exception results.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Linq;

namespace SmartPlatform;
public class AdvWeb : WebBase
{
	public JsonList Cookie { get; set; } = new JsonArray();

	/// <summary>
	/// Builds a URL-encoded form body from Detail as name=value pairs and hands it to Load, passing
	/// Detail along too, since Load also reads an optional SecurityProtocol entry from it. Example:
	/// items a=1 and b="x y" give "a=1&amp;b=x+y", because UrlEncode turns a space into '+'. An
	/// item with a null value gives "b=".
	/// </summary>
	public WebResult SendPost(AdvUser User, RunOption RunOption, Uri URL, TimeSpan timeout, JsonList Detail)
	{
		ActionResult actionResult = new ActionResult(ResultType.Successful);
		foreach (JsonItem item in Detail)
		{
			// Adds '&' only once something has been appended, so the first pair has no leading
			// ampersand.
			if (!actionResult.IsNullOrEmpty())
			{
				actionResult.Append("&");
			}
			actionResult.Append(item.Name + "=" + HttpUtility.UrlEncode(item.Value?.ToString()));
		}
		return Load(User, RunOption, URL, actionResult.ToString(), timeout, Detail);
	}

	/// <summary>
	/// Sends one request to URL and returns the decoded body, status code and headers. A non-empty
	/// Parameter is sent as a POST body; otherwise the configured Method is used with no body.
	/// BaseDetail may supply a SecurityProtocol name, which is handed to CreateRequest for https
	/// targets.
	/// </summary>
	public WebResult Load(AdvUser User, RunOption RunOption, Uri URL, string Parameter, TimeSpan timeout, JsonList BaseDetail)
	{
		try
		{
			// A refusal is returned with the checker's result type and note instead of being
			// thrown.
			if (!AntiSsrf.Check(URL, out var Message))
			{
				return new WebResult(Message.ResultType, "", Message.Note.ToString());
			}
			string securityProtocol = string.Empty;
			if (!BaseDetail.IsNullOrEmpty("SecurityProtocol"))
			{
				securityProtocol = BaseDetail["SecurityProtocol"].ToString();
			}
			using HttpClient httpClient = CreateClient(timeout);
			using HttpResponseMessage httpResponseMessage = SendFollowingRedirects(Target =>
			{
				// Runs once per redirect hop, so a fresh request and body are built for each
				// target; HttpClient does not send the same request message twice.
				HttpRequestMessage httpRequestMessage = CreateRequest(User, RunOption, Target, securityProtocol);
				if (!string.IsNullOrEmpty(Parameter))
				{
					// Reduces ContentType to its bare media type. For example,
					// "application/x-www-form-urlencoded; charset=utf-8" becomes
					// "application/x-www-form-urlencoded". StringContent then adds the charset
					// from the Encoding property.
					string mediaType = ContentType.ToLower();
					if (mediaType.Contains(";"))
					{
						mediaType = mediaType.Substring(0, mediaType.IndexOf(";"));
					}
					if (mediaType.Contains("charset=utf-8", StringComparison.OrdinalIgnoreCase))
					{
						mediaType = mediaType.Replace("charset=utf-8", string.Empty, StringComparison.OrdinalIgnoreCase);
					}
					// A body forces POST whatever Method is set to.
					httpRequestMessage.Method = HttpMethod.Post;
					httpRequestMessage.Content = new StringContent(Parameter, Encoding, mediaType);
				}
				// Blocks on the async send, because the whole class works synchronously.
				return httpClient.SendAsync(httpRequestMessage).Result;
			}, URL, out var Refused);
			// Null means a redirect hop was refused, and Refused already holds the result to
			// return.
			if (httpResponseMessage == null)
			{
				return Refused;
			}
			// A 3xx can still arrive here when it had no Location header or the 50-hop limit was
			// reached. In that case the call retries through Content-Location, which repeats the
			// SSRF check at the top. A null Content-Location lands in the general catch. A
			// Content-Location equal to the current URL is not retried, and the 3xx is returned.
			if ((int)httpResponseMessage.StatusCode >= 300 && (int)httpResponseMessage.StatusCode <= 399 && httpResponseMessage.Content.Headers.ContentLocation != URL)
			{
				return Load(User, RunOption, httpResponseMessage.Content.Headers.ContentLocation, Parameter, timeout, BaseDetail);
			}
			using Stream resp = httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
			using StreamReader streamReader = new StreamReader(Decompression(httpResponseMessage.Content.Headers.ContentEncoding.ToString(), resp));
			// Non-success codes are mapped to a ResultType by Code.ToEnum, falling back to
			// Exception, and keep the body as content. Successful results start with the response
			// headers.
			WebResult webResult = ((!httpResponseMessage.IsSuccessStatusCode) ? new WebResult(Code.ToEnum((int)httpResponseMessage.StatusCode, ResultType.Exception), streamReader.ReadToEnd(), "") : new WebResult(ResultType.Successful, streamReader.ReadToEnd(), httpResponseMessage.Headers));
			webResult.StatusCode = httpResponseMessage.StatusCode;
			// Content headers such as Content-Type are held on the content rather than on the
			// response, so they are merged in separately. Error results start with no Headers
			// object, so it is created on first use.
			foreach (KeyValuePair<string, IEnumerable<string>> item in httpResponseMessage.Content.Headers.ToDictionary((KeyValuePair<string, IEnumerable<string>> kvp) => kvp.Key, (KeyValuePair<string, IEnumerable<string>> kvp) => kvp.Value))
			{
				if (webResult.Headers == null)
				{
					webResult.Headers = new JsonObject();
				}
				webResult.Headers.Add(item.Key, item.Value);
			}
			return webResult;
		}
		catch (WebException ex)
		{
			using JsonList jsonList = new JsonArray();
			// Gathers the URL, the message and the current process-wide protocol setting as the
			// log detail.
			jsonList.Add("Url", URL.ToString());
			jsonList.Add("Message", ex.Message);
			jsonList.Add("SecurityProtocol", ServicePointManager.SecurityProtocol.ToString());
			// When the exception carries a server response, its body, status and headers are
			// logged and returned instead of only the message.
			if (ex.Response != null)
			{
				using WebResponse webResponse = ex.Response;
				using Stream resp = Decompression(webResponse.Headers[HttpRequestHeader.ContentEncoding].ToString(), webResponse.GetResponseStream());
				using StreamReader streamReader = new StreamReader(resp);
				string responseBody = streamReader.ReadToEnd();
				jsonList.Add("Result", responseBody);
				using HttpWebResponse httpWebResponse = (HttpWebResponse)webResponse;
				jsonList.Add("StatusCode", httpWebResponse.StatusCode.ToString());
				Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.LoadWeb), Application.Message(Messages.ErrorInLoadWeb), DetailCompiler.SaveToJson(jsonList));
				WebResult webResult = new WebResult(ResultType.Exception, responseBody, "");
				webResult.StatusCode = httpWebResponse.StatusCode;
				// Copies every response header by index, creating Headers on first use.
				for (int i = 0; i < httpWebResponse.Headers.Count; i++)
				{
					if (webResult.Headers == null)
					{
						webResult.Headers = new JsonObject();
					}
					webResult.Headers.Add(httpWebResponse.Headers.Keys[i], httpWebResponse.Headers[i]);
				}
				return webResult;
			}
			// Without a response, only the message can be logged and returned.
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.LoadWeb), Application.Message(Messages.ErrorInLoadWeb), DetailCompiler.SaveToJson(jsonList));
			return new WebResult(ResultType.Exception, "", ex.Message);
		}
		catch (Exception ex)
		{
			// Any other failure is logged as plain text and reported as status 500.
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.LoadWeb), Application.Message(Messages.ErrorInLoadWeb), "Url:" + URL?.ToString() + " \nError:" + ex.Message);
			return new WebResult(ResultType.Exception, "", ex.Message)
			{
				StatusCode = HttpStatusCode.InternalServerError
			};
		}
	}

	/// <summary>
	/// Writes bytes already held in memory to DescPath under the file system root, creating the
	/// parent folder first, and returns the stored path as content. No network call is made, and an
	/// existing file is overwritten by File.WriteAllBytes.
	/// </summary>
	public WebResult DownloadAndSaveFromDb(AdvUser User, RunOption RunOption, FileSystem FileSystem, string DescPath, byte[] fileData)
	{
		string filePath = DescPath;
		// Prefixes RootDirectory unless the path already contains it anywhere. For example, root
		// "/data" and "/img/a.png" give "/data/img/a.png".
		if (!string.IsNullOrEmpty(FileSystem.RootDirectory) && !filePath.Contains(FileSystem.RootDirectory))
		{
			filePath = FileSystem.RootDirectory + filePath;
		}
		try
		{
			// Null or empty data counts as a failed download, not as an empty file.
			if (fileData == null || fileData.Length == 0)
			{
				return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
			}
			// The folder is everything before the last '/'. A path with no '/' makes Substring
			// throw, and the catch below reports that as a download error.
			string path = filePath.Substring(0, filePath.LastIndexOf('/'));
			if (!Directory.Exists(FileSystem.MapPath(User, path)))
			{
				Directory.CreateDirectory(FileSystem.MapPath(User, path));
			}
			File.WriteAllBytes(FileSystem.MapPath(User, filePath), fileData);
			return new WebResult(ResultType.Successful, filePath, "");
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.Download) + ":" + Application.Message(Messages.ErrorInDownload), Application.Title(Titles.Url) + ":From Database", ex.Message);
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
	}

	/// <summary>
	/// Fetches SourceUrl and stores the body at DescPath under the root, returning the stored path
	/// as content. If the file is already there, it logs and returns ResultType.Exists before any
	/// request is made. A non-success status logs the response body and returns it with the
	/// download-error note.
	/// </summary>
	public WebResult DownloadAndSave(AdvUser User, RunOption RunOption, string SourceUrl, FileSystem FileSystem, string DescPath)
	{
		string requestUrl = SourceUrl;
		string filePath = DescPath;
		if (!string.IsNullOrEmpty(FileSystem.RootDirectory) && !filePath.Contains(FileSystem.RootDirectory))
		{
			filePath = FileSystem.RootDirectory + filePath;
		}
		if (FileSystem.Exists(User, RunOption, filePath))
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Application.Title(Titles.Download), Application.Message(Messages.ErrorExistFile) + Application.Title(Titles.FileName) + ":" + filePath, Application.Title(Titles.Url) + ":" + SourceUrl);
			return new WebResult(ResultType.Exists, "", Application.Message(Messages.ErrorExistFile));
		}
		// Appends a _rndval value taken from the current file time, so repeated downloads of one
		// URL use distinct request URLs. It uses '?' when the URL has no '?' yet and '&'
		// otherwise.
		requestUrl = ((!requestUrl.Contains("?")) ? UltraUrl.Combine(requestUrl, "?_rndval=" + DateTime.Now.ToFileTime()) : UltraUrl.Combine(requestUrl, "&_rndval=" + DateTime.Now.ToFileTime()));
		// This overload also yields the parsed Uri, fulluri, which is what is actually requested.
		if (!AntiSsrf.Check(requestUrl, out var fulluri, out var Message))
		{
			return new WebResult(Message.ResultType, "", Message.Note.ToString());
		}
		try
		{
			using HttpClient httpClient = CreateClient(TimeSpan.FromSeconds(120.0));
			using HttpResponseMessage httpResponseMessage = SendFollowingRedirects(Target => httpClient.Send(CreateRequest(User, RunOption, Target, string.Empty)), fulluri, out var Refused);
			if (httpResponseMessage == null)
			{
				return Refused;
			}
			string contentEncoding = httpResponseMessage.Content.Headers.ContentEncoding.ToString();
			using Stream stream = Decompression(contentEncoding, httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult());
			if (!httpResponseMessage.IsSuccessStatusCode)
			{
				using StreamReader streamReader = new StreamReader(stream);
				string responseBody = streamReader.ReadToEnd();
				Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.Download) + ":" + Application.Message(Messages.ErrorInDownload), Application.Title(Titles.Url) + ":" + requestUrl, responseBody);
				return new WebResult(ResultType.Exception, responseBody, Application.Message(Messages.ErrorInDownload));
			}
			// Reads the whole body into one buffer sized from stream.Length. A read that returns
			// zero bytes is treated as a failed download.
			byte[] buffer = new byte[stream.Length];
			if (stream.Read(buffer, 0, (int)stream.Length) > 0)
			{
				string path = filePath.Substring(0, filePath.LastIndexOf('/'));
				if (!Directory.Exists(FileSystem.MapPath(User, path)))
				{
					Directory.CreateDirectory(FileSystem.MapPath(User, path));
				}
				using Stream fileStream = File.OpenWrite(FileSystem.MapPath(User, filePath));
				fileStream.Write(buffer, 0, (int)stream.Length);
				return new WebResult(ResultType.Successful, filePath, "");
			}
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.Download) + ":" + Application.Message(Messages.ErrorInDownload), Application.Title(Titles.Url) + ":" + requestUrl, ex.Message);
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
	}

	/// <summary>
	/// Posts the bytes as a single multipart part named "file" with the given FileName and returns
	/// the response text. The SSRF check runs before the try, so a refusal is returned without
	/// logging.
	/// </summary>
	public WebResult Upload(AdvUser User, RunOption RunOption, string SourceUrl, byte[] File, string FileName)
	{
		if (!AntiSsrf.Check(SourceUrl, out var fulluri, out var Message))
		{
			return new WebResult(Message.ResultType, "", Message.Note.ToString());
		}
		try
		{
			using HttpClient httpClient = CreateClient(TimeSpan.FromSeconds(120.0));
			using HttpResponseMessage httpResponseMessage = SendFollowingRedirects(Target =>
			{
				HttpRequestMessage httpRequestMessage = CreateRequest(User, RunOption, Target, string.Empty);
				httpRequestMessage.Method = HttpMethod.Post;
				MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent();
				// Each hop wraps the same array in a new MemoryStream, so a redirect resends the
				// whole file.
				multipartFormDataContent.Add(new StreamContent(new MemoryStream(File)), "file", FileName);
				httpRequestMessage.Content = multipartFormDataContent;
				return httpClient.SendAsync(httpRequestMessage).Result;
			}, fulluri, out var Refused);
			if (httpResponseMessage == null)
			{
				return Refused;
			}
			// A 3xx remaining after the redirect loop makes the call retry through Upload again
			// with its Content-Location, when that is present and differs from the current URL.
			Uri contentLocation = httpResponseMessage.Content.Headers.ContentLocation == null ? null : new Uri(fulluri, httpResponseMessage.Content.Headers.ContentLocation);
			// contentLocation has already been resolved against fulluri, so a relative header is
			// compared as an absolute URI.
			if ((int)httpResponseMessage.StatusCode >= 300 && (int)httpResponseMessage.StatusCode <= 399 && contentLocation != null && contentLocation != fulluri)
			{
				// The retry re-enters Upload, so the new target passes the SSRF check again.
				return Upload(User, RunOption, contentLocation.ToString(), File, ContentType);
			}
			string result = httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			// Non-success responses keep their body and get the generic process-error note.
			WebResult webResult = ((!httpResponseMessage.IsSuccessStatusCode) ? new WebResult(Code.ToEnum((int)httpResponseMessage.StatusCode, ResultType.Exception), result, Application.Message(Messages.ErrorInProcess)) : new WebResult(ResultType.Successful, result, ""));
			webResult.StatusCode = httpResponseMessage.StatusCode;
			foreach (KeyValuePair<string, IEnumerable<string>> item in httpResponseMessage.Content.Headers.ToDictionary((KeyValuePair<string, IEnumerable<string>> kvp) => kvp.Key, (KeyValuePair<string, IEnumerable<string>> kvp) => kvp.Value))
			{
				if (webResult.Headers == null)
				{
					webResult.Headers = new JsonObject();
				}
				webResult.Headers.Add(item.Key, item.Value);
			}
			return webResult;
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.Download) + ":" + Application.Message(Messages.ErrorInDownload), Application.Title(Titles.Url) + ":" + SourceUrl, ex.Message);
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
	}

	/// <summary>
	/// Fetches SourceUrl into memory and returns the bytes as binary content. A non-success status
	/// returns only the download-error note, without logging or returning the body.
	/// </summary>
	public WebResult Download(AdvUser User, RunOption RunOption, string SourceUrl)
	{
		if (!AntiSsrf.Check(SourceUrl, out var fulluri, out var Message))
		{
			return new WebResult(Message.ResultType, "", Message.Note.ToString());
		}
		try
		{
			using HttpClient httpClient = CreateClient(TimeSpan.FromSeconds(120.0));
			using HttpResponseMessage httpResponseMessage = SendFollowingRedirects(Target => httpClient.Send(CreateRequest(User, RunOption, Target, string.Empty)), fulluri, out var Refused);
			if (httpResponseMessage == null)
			{
				return Refused;
			}
			string contentEncoding = httpResponseMessage.Content.Headers.ContentEncoding.ToString();
			using Stream stream = Decompression(contentEncoding, httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult());
			if (!httpResponseMessage.IsSuccessStatusCode)
			{
				return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
			}
			byte[] buffer = new byte[stream.Length];
			if (stream.Read(buffer, 0, (int)stream.Length) > 0)
			{
				return new WebResult(ResultType.Successful, buffer);
			}
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Exception, ResultType.Error, Application.Title(Titles.Download) + ":" + Application.Message(Messages.ErrorInDownload), Application.Title(Titles.Url) + ":" + SourceUrl, ex.Message);
			return new WebResult(ResultType.Exception, "", Application.Message(Messages.ErrorInDownload));
		}
	}

	private HttpResponseMessage SendFollowingRedirects(Func<Uri, HttpResponseMessage> Send, Uri URL, out WebResult Refused)
	{
		Refused = null;
		Uri current = URL;
		HttpResponseMessage httpResponseMessage = Send(current);
		for (int i = 0; i < 50 && (int)httpResponseMessage.StatusCode >= 300 && (int)httpResponseMessage.StatusCode <= 399 && httpResponseMessage.Headers.Location != null; i++)
		{
			Uri location = httpResponseMessage.Headers.Location;
			Uri next = location.IsAbsoluteUri ? location : new Uri(current, location);
			// Each intermediate response is disposed before the next send, so only the final one
			// reaches the caller.
			httpResponseMessage.Dispose();
			if (!AntiSsrf.Check(next, out var Message))
			{
				Refused = new WebResult(Message.ResultType, "", Message.Note.ToString());
				return null;
			}
			current = next;
			httpResponseMessage = Send(current);
		}
		return httpResponseMessage;
	}

	/// <summary>
	/// On the first dispose with disposing true, clears and drops Header. disposed is set either
	/// way, and the base always receives disposing: true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!disposed && disposing && Header != null)
		{
			Header.Clear();
			Header = null;
		}
		disposed = true;
		base.Dispose(disposing: true);
	}
}
