/*
 * Sends a request body to a remote web service and turns the reply into a WebServiceResult. Run is
 * the only public entry point. It checks the address with AntiSsrf, may expand short codes in
 * Data, and then picks a transport by Type: AdvWeb, HttpClient with the HttpRequestMessage
 * overload of CreateWebRequest, or HttpWebRequest with the other overload. Each transport passes
 * its WebResult to ParserJson or ParserSoap. These pull the ResultTag entry out of the parsed
 * reply and fill Content and Headers from the raw reply. ContentType, Method and Header come from
 * WebBase and are shared by every transport.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml;

#nullable disable
public class WebService : WebBase
{
	public long gziplen { get; set; }

	public WebServiceType Type { get; set; } = WebServiceType.SOAP;

	/// <summary>
	/// Chooses the parser for the reply: JSON goes to ParserJson, XML goes to ParserSoap, and any
	/// other value returns the raw content as Success. Only the JSON branch of the constructor
	/// changes it from XML.
	/// </summary>
	public WebServiceOutput OutPut { get; set; } = WebServiceOutput.XML;

	public string WebSite { get; set; } = "";

	public string Action { get; set; } = "";

	/// <summary>
	/// When true, Run passes Data through ShortCodes.Compile, but only if Data contains both '['
	/// and ']'.
	/// </summary>
	public bool IsCompile { get; set; } = true;

	public string Data { get; set; } = "";

	/// <summary>
	/// Key of the entry to return from the parsed reply. When empty, the whole parsed JSON document
	/// or the whole SOAP body is returned.
	/// </summary>
	public string ResultTag { get; set; } = "";

	private int TryOpen { get; set; } = 2;

	/// <summary>
	/// Milliseconds, so 120000 is two minutes. Only the AdvWeb paths read it; the HttpClient paths
	/// use a fixed 120 second client timeout.
	/// </summary>
	public int TimeOut { get; set; } = 120000;

	/// <summary>
	/// JSON selects application/json, UTF-8 and JSON output. Every other type, JSON2 included, gets
	/// text/xml and keeps XML output, so a JSON2 instance parses replies as SOAP unless OutPut is
	/// changed after construction. Method is always POST.
	/// </summary>
	public WebService(WebServiceType Type, string WebSite, string Action, string Data)
	{
		this.Type = Type;
		if (Type == WebServiceType.JSON)
		{
			this.ContentType = "application/json";
			this.Encoding = Encoding.UTF8;
			this.OutPut = WebServiceOutput.JSON;
		}
		else
		{
			this.ContentType = "text/xml";
		}
		this.WebSite = WebSite;
		this.Action = Action;
		this.Data = Data;
		this.Method = HttpMethod.Post;
	}

	/// <summary>
	/// Builds the HttpClient request used by RunXml and RunJson2. The caller sets the body and its
	/// Content-Type afterwards, because Content-Type is a content header and cannot be added to
	/// request Headers.
	/// </summary>
	private HttpRequestMessage CreateWebRequest(Uri WebSite, string Action, string ContentType, string SecurityProtocol)
	{
		HttpRequestMessage httpRequestMessage = new HttpRequestMessage(Method, WebSite);
		httpRequestMessage.Method = Method;
		// SOAPAction is sent only when ContentType mentions xml and Action is non-empty. For
		// example, text/xml with an Action adds it, while application/json never does.
		if (ContentType.Contains("xml") && !string.IsNullOrEmpty(Action))
		{
			httpRequestMessage.Headers.Add("SOAPAction", Action);
		}
		// Asks for compressed replies. The callers undo this with Decompression, based on the
		// reply's Content-Encoding.
		httpRequestMessage.Headers.Add("Accept-Encoding", "gzip,deflate");
		// Every entry in Header is added here.
		for (int i = 0; i < base.Header.Count; i++)
		{
			httpRequestMessage.Headers.Add(base.Header[i].Name, base.Header[i].ToString());
		}
		httpRequestMessage.Headers.Add("To", WebSite.ToString());
		// ServicePointManager settings are static, so these apply to the whole process and not
		// just this request.
		ServicePointManager.Expect100Continue = true;
		ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
		// Only https addresses get ConfigHttps. It receives the SecurityProtocol text read from
		// BaseDetail, which may be empty.
		if (string.Equals(WebSite.Scheme, "https", StringComparison.OrdinalIgnoreCase))
		{
			base.ConfigHttps(WebSite, SecurityProtocol, false);
		}
		return httpRequestMessage;
	}

	/// <summary>
	/// Builds the HttpWebRequest used by RunSoap. A Length of 0 leaves ContentLength unset; RunSoap
	/// passes the UTF-8 byte count of Data. Unlike the other overload, this one sets ContentType
	/// itself and lets the framework decompress gzip and deflate replies.
	/// </summary>
	private HttpWebRequest CreateWebRequest(Uri WebSite, string Action, string ContentType, long Length = 0L)
	{
		HttpWebRequest httpWebRequest = WebRequest.CreateHttp(WebSite);
		httpWebRequest.Method = Method.ToString();
		httpWebRequest.KeepAlive = true;
		if (Length != 0L)
		{
			httpWebRequest.ContentLength = Length;
		}
		httpWebRequest.ContentType = ContentType;
		// Accept is narrowed to XML only for text/xml bodies. For example, application/soap+xml
		// contains xml but not text/xml, so it gets SOAPAction but not this Accept.
		if (ContentType.Contains("text/xml"))
		{
			httpWebRequest.Accept = "text/xml;";
		}
		if (ContentType.Contains("xml") && !string.IsNullOrEmpty(Action))
		{
			httpWebRequest.Headers.Add("SOAPAction", Action);
		}
		httpWebRequest.Headers.Add("Accept-Encoding", "gzip,deflate");
		for (int i = 0; i < base.Header.Count; i++)
		{
			httpWebRequest.Headers.Add(base.Header[i].Name, base.Header[i].ToString());
		}
		httpWebRequest.AutomaticDecompression = (DecompressionMethods.GZip | DecompressionMethods.Deflate);
		httpWebRequest.Headers.Add("To", WebSite.ToString());
		ServicePointManager.Expect100Continue = true;
		ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
		return httpWebRequest;
	}

	/// <summary>
	/// Returns a WebServiceResult in every case. An SSRF rejection carries the checker's result
	/// type and note, and an exception from any transport is logged and becomes an Error result.
	/// The console item is created and saved only in debug mode.
	/// </summary>
	public WebServiceResult Run(AdvUser User, RunOption RunOption, JsonList BaseDetail)
	{
		AdvConsoleItem advConsoleItem = null;
		if (RunOption.IsDebugMode())
		{
			advConsoleItem = Application.CreateConsole(User, RunOption, DebugType.Function, "Run" + this.Type.ToString(), RunOption.SaveToJson(User, BaseDetail), " Content_Type->" + this.ContentType + " WebSite->" + WebSite + " Action->" + Action + " Data->" + Data);
		}
		Uri URL;
		ActionMessage Message;
		// URL is the checked address that every transport sends to; the WebSite text is used only
		// in log messages after this point.
		if (!AntiSsrf.Check(WebSite, out URL, out Message))
		{
			return new WebServiceResult(Message.ResultType, null, Message.Note.ToString());
		}
		try
		{
			// Data is replaced by the compiled text, so the instance keeps the compiled body for
			// later calls. A JSON body with an array, such as {"ids":[1,2]}, contains both
			// brackets and is compiled too, while {"a":1} is sent unchanged.
			if (IsCompile && Data.Contains('[') && Data.Contains(']'))
			{
				Data = ShortCodes.Compile(User, RunOption, Data, null, BaseDetail);
			}
			WebServiceResult webServiceResult;
			switch (this.Type)
			{
			case WebServiceType.XML:
				webServiceResult = RunXml(User, RunOption, URL, BaseDetail);
				break;
			case WebServiceType.SOAP:
				webServiceResult = RunSoap(User, RunOption, URL, BaseDetail);
				break;
			// SOAP2 takes the same HttpWebRequest path as SOAP.
			case WebServiceType.SOAP2:
				webServiceResult = RunSoap(User, RunOption, URL, BaseDetail);
				break;
			case WebServiceType.JSON:
				webServiceResult = RunJson(User, RunOption, URL, BaseDetail);
				break;
			case WebServiceType.JSON2:
				webServiceResult = RunJson2(User, RunOption, URL, BaseDetail);
				break;
			// Get, Post, Soap and any other value fall back to RunJson.
			default:
				webServiceResult = RunJson(User, RunOption, URL, BaseDetail);
				break;
			}
			if (advConsoleItem != null)
			{
				Application.SaveConsole(User, RunOption, advConsoleItem, ResultType.Success, RunOption.SaveToJson(User, BaseDetail), webServiceResult.Note);
			}
			return webServiceResult;
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Error " + this.Type.ToString(), "Error->" + ex.Message, " Content_Type->" + this.ContentType + " WebSite->" + WebSite + " Action->" + Action + " Data->" + Data);
			if (advConsoleItem != null)
			{
				Application.SaveConsole(User, RunOption, advConsoleItem, ResultType.Error, RunOption.SaveToJson(User, BaseDetail), ex.Message);
			}
			// The note names only the type, for example "ERROR:Web Service JSON"; the exception
			// text goes to the log and the console.
			return new WebServiceResult(ResultType.Error, null, "ERROR:Web Service " + this.Type);
		}
	}

	/// <summary>
	/// Parses the reply as JSON using the user's number format. An empty reply gives
	/// ERROR:EMPTY:&lt;TYPE&gt; and an unparsable one gives ERROR:PARSER:&lt;TYPE&gt;. A missing
	/// tag gives ERROR:FINDRESULT:&lt;tag&gt;, and a tag with no child items gives NotExist with a
	/// warning. With ResultTag "data" and the reply {"data":{...}}, Result holds the entries under
	/// data and DetailType comes from that item. In every branch, Content and Headers are filled
	/// from ResultData.
	/// </summary>
	private WebServiceResult ParserJson(AdvUser User, RunOption RunOption, WebResult ResultData, JsonList BaseDetail)
	{
		WebServiceResult webServiceResult;
		if (!ResultData.IsNullOrEmpty())
		{
			JsonList jsonList = JsonParser.Parser(ResultData.Content.ToString(), User.NumberFormat(RunOption), out var _);
			if (jsonList != null)
			{
				if (!string.IsNullOrEmpty(this.ResultTag))
				{
					JsonItem jsonItem = jsonList[this.ResultTag];
					if (jsonItem != null)
					{
						if (jsonItem.Items != null)
						{
							webServiceResult = new WebServiceResult(ResultType.Success, jsonItem.Items);
							webServiceResult.DetailType = jsonItem.Type;
						}
						else
						{
							Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "EmptyResult", ResultData.ToString());
							webServiceResult = new WebServiceResult(ResultType.NotExist, null, "WARNING:" + User.Message(Messages.ErrorEmptyData));
						}
					}
					else
					{
						Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "Cannot find Result Tag", ResultData.ToString());
						webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:FINDRESULT:" + this.ResultTag);
					}
				}
				else
				{
					webServiceResult = new WebServiceResult(ResultType.Success, jsonList);
				}
			}
			else
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "Parser result has Error", ResultData.ToString());
				webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:PARSER:" + this.Type.ToString().ToUpper());
			}
		}
		else
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "Error PARSER JSON", "Result Is empty");
			webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:EMPTY:" + this.Type.ToString().ToUpper());
		}
		webServiceResult.Content = ResultData.Content;
		webServiceResult.Headers = new JsonObject(ResultData.Headers);
		return webServiceResult;
	}

	/// <summary>
	/// Sends through AdvWeb with ContentType as both Content-Type and Accept, the shared Header
	/// list, and a wait of up to TimeOut milliseconds. The whole reply is logged at Information
	/// level and then parsed according to OutPut. An OutPut other than JSON or XML returns Success
	/// with the raw content, whatever result AdvWeb reported.
	/// </summary>
	private WebServiceResult RunJson(AdvUser User, RunOption RunOption, Uri URL, JsonList BaseDetail)
	{
		using (AdvWeb advWeb = new AdvWeb())
		{
			advWeb.ContentType = this.ContentType;
			advWeb.Accept = this.ContentType;
			advWeb.Header = base.Header;
			advWeb.Method = Method;
			WebResult webResult = advWeb.Load(User, RunOption, URL, Data, TimeSpan.FromMilliseconds(TimeOut), BaseDetail);
			Application.Savelog(User, RunOption, LogType.Information, ResultType.None, "", "RunJson", webResult.ToString());
			if (this.OutPut == WebServiceOutput.JSON)
			{
				return ParserJson(User, RunOption, webResult, BaseDetail);
			}
			if (this.OutPut == WebServiceOutput.XML)
			{
				return ParserSoap(User, RunOption, webResult, BaseDetail);
			}
			return new WebServiceResult(ResultType.Success, null, string.Empty)
			{
				Content = webResult.Content,
				Headers = new JsonObject(webResult.Headers)
			};
		}
	}

	/// <summary>
	/// HttpClient path whose reply is parsed according to OutPut, like RunJson. Only status 200
	/// counts as a reply; any other status, even 201 or 204, returns early with a result type from
	/// Code.GetResultType.
	/// </summary>
	private WebServiceResult RunJson2(AdvUser User, RunOption RunOption, Uri WebSite, JsonList BaseDetail)
	{
		WebResult webResult = null;
		try
		{
			string SecurityProtocol = string.Empty;
			// SecurityProtocol stays empty unless BaseDetail holds a non-empty SecurityProtocol
			// entry. It only has an effect for https addresses.
			if (!BaseDetail.IsNullOrEmpty("SecurityProtocol"))
			{
				SecurityProtocol = BaseDetail["SecurityProtocol"].ToString();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(Data);
			using HttpClient httpClient = CreateClient(TimeSpan.FromSeconds(120.0));
			using HttpRequestMessage httpRequestMessage = CreateWebRequest(WebSite, Action, ContentType, SecurityProtocol);
			httpRequestMessage.Method = Method;
			httpRequestMessage.Content = new ByteArrayContent(bytes, 0, bytes.Length);
			// TryAddWithoutValidation puts the ContentType text on the body without header
			// validation.
			httpRequestMessage.Content.Headers.TryAddWithoutValidation("Content-Type", ContentType);
			using HttpResponseMessage httpResponseMessage = httpClient.SendAsync(httpRequestMessage).Result;
			if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
			{
				using Stream stream = httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
				using StreamReader streamReader = new StreamReader(Decompression(httpResponseMessage.Content.Headers.ContentEncoding.ToString(), stream));
				webResult = new WebResult(ResultType.Success, streamReader.ReadToEnd(), "");
				webResult.StatusCode = httpResponseMessage.StatusCode;
			}
			else
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), "Cannot Open Web site " + WebSite);
				return new WebServiceResult(Code.GetResultType(httpResponseMessage.StatusCode), null, "ERROR:Web Service " + Type);
			}
		}
		catch (WebException ex)
		{
			string message = ex.Message;
			// When the exception carries a response, its body becomes an Error WebResult, so it
			// still reaches the parser and its text appears in Content.
			if (ex.Response != null)
			{
				WebResponse response = ex.Response;
				using Stream stream2 = response.GetResponseStream();
				StreamReader streamReader2 = new StreamReader(stream2);
				webResult = new WebResult(ResultType.Error, streamReader2.ReadToEnd(), response.Headers);
			}
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), message);
		}
		if (OutPut == WebServiceOutput.JSON)
		{
			return ParserJson(User, RunOption, webResult, BaseDetail);
		}
		if (OutPut == WebServiceOutput.XML)
		{
			return ParserSoap(User, RunOption, webResult, BaseDetail);
		}
		return new WebServiceResult(ResultType.Success, null, string.Empty)
		{
			Content = webResult.Content,
			Headers = new JsonObject(webResult.Headers)
		};
	}

	/// <summary>
	/// Converts the reply to JSON, ignoring case, and looks for the envelope body under soap:body
	/// and then soap-env:body. ResultTag is searched only among the body's direct children; for
	/// example, "GetUserResponse" matches &lt;soap:Body&gt;&lt;GetUserResponse&gt;. A missing body,
	/// a body with no items or a missing tag gives ERROR:&lt;TYPE&gt;. Unlike ParserJson, a tag
	/// with no items is an Error rather than NotExist. An empty reply gives "ERROR:EMPTY SOAP",
	/// with a space after EMPTY.
	/// </summary>
	private WebServiceResult ParserSoap(AdvUser User, RunOption RunOption, WebResult ResultData, JsonList BaseDetail)
	{
		WebServiceResult webServiceResult;
		if (!ResultData.IsNullOrEmpty())
		{
			JsonObject jsonObject = DetailCompiler.LoadFromXml(ResultData.ToString(), IgnoreCase: true, IgnoreMarkSigh: true);
			JsonItem jsonItem = jsonObject.Lookup("soap:body");
			if (jsonItem is null)
			{
				jsonItem = jsonObject.Lookup("soap-env:body");
			}
			if (jsonItem != null && jsonItem.Items != null)
			{
				if (!string.IsNullOrEmpty(this.ResultTag))
				{
					JsonItem jsonItem2 = jsonItem.Items[this.ResultTag];
					if (jsonItem2 != null)
					{
						if (jsonItem2.Items != null)
						{
							webServiceResult = new WebServiceResult(ResultType.Success, jsonItem2.Items);
							webServiceResult.DetailType = jsonItem2.Type;
						}
						else
						{
							Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "EmptyResult", ResultData.ToString());
							webServiceResult = new WebServiceResult(ResultType.Error, null, "WARNING:EmptyResult");
						}
					}
					else
					{
						Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString() + "Error " + this.Type.ToString(), "Cannot find Result Tag", ResultData.ToString());
						webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:" + this.Type.ToString().ToUpper());
					}
				}
				else
				{
					webServiceResult = new WebServiceResult(ResultType.Success, jsonItem.Items);
				}
			}
			else
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "Parser result has Error", ResultData.ToString());
				webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:" + this.Type.ToString().ToUpper());
			}
		}
		else
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Parser" + this.Type.ToString(), "Parser result has Error", ResultData.ToString());
			webServiceResult = new WebServiceResult(ResultType.Error, null, "ERROR:EMPTY " + this.Type.ToString().ToUpper());
		}
		webServiceResult.Content = ResultData.Content;
		webServiceResult.Headers = new JsonObject(ResultData.Headers);
		return webServiceResult;
	}

	/// <summary>
	/// Serialises an XmlDocument to a string. Flush must run before the builder is read, or output
	/// still buffered in the writer is lost.
	/// </summary>
	private string toString(XmlDocument xmlDoc)
	{
		using StringWriter w = new StringWriter();
		using XmlWriter xmlWriter = XmlWriter.Create(w);
		xmlDoc.WriteTo(xmlWriter);
		xmlWriter.Flush();
		return w.GetStringBuilder().ToString();
	}

	/// <summary>
	/// HttpClient path that always parses the reply as SOAP, whatever OutPut is. Response headers
	/// come from the message rather than from its content headers. The WebResult is disposed only
	/// after ParserSoap has filled Content and Headers from it.
	/// </summary>
	private WebServiceResult RunXml(AdvUser User, RunOption RunOption, Uri URL, JsonList BaseDetail)
	{
		try
		{
			string SecurityProtocol = string.Empty;
			if (!BaseDetail.IsNullOrEmpty("SecurityProtocol"))
			{
				SecurityProtocol = BaseDetail["SecurityProtocol"].ToString();
			}
			using HttpClient httpClient = CreateClient(TimeSpan.FromSeconds(120.0));
			using HttpRequestMessage httpRequestMessage = CreateWebRequest(URL, Action, ContentType, SecurityProtocol);
			httpRequestMessage.Method = Method;
			httpRequestMessage.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(Data));
			httpRequestMessage.Content.Headers.TryAddWithoutValidation("Content-Type", ContentType);
			using HttpResponseMessage httpResponseMessage = httpClient.SendAsync(httpRequestMessage).Result;
			if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
			{
				using Stream stream = httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
				using StreamReader streamReader = new StreamReader(Decompression(httpResponseMessage.Content.Headers.ContentEncoding.ToString(), stream));
				using WebResult ResultData = new WebResult(ResultType.Success, streamReader.ReadToEnd(), httpResponseMessage.Headers);
				return ParserSoap(User, RunOption, ResultData, BaseDetail);
			}
			// The log includes the status code, and the result type is mapped from it through
			// Code.GetResultType.
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), "Cannot Open Web site " + WebSite + "StatusCode:" + httpResponseMessage.StatusCode);
			return new WebServiceResult(Code.GetResultType(httpResponseMessage.StatusCode), null, "ERROR:Web Service " + Type);
		}
		catch (WebException ex)
		{
			string errorText = ex.Message;
			if (ex.Response != null)
			{
				using Stream stream2 = ex.Response.GetResponseStream();
				errorText = new StreamReader(stream2).ReadToEnd();
			}
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), errorText);
			// The note carries the server's error body when there is one, for example "ERROR:Web
			// Service XML:" followed by the body text; otherwise it carries the exception message.
			return new WebServiceResult(ResultType.Error, null, "ERROR:Web Service " + Type + ":" + errorText);
		}
	}

	/// <summary>
	/// HttpWebRequest path used for SOAP and SOAP2, and it always parses the reply as SOAP.
	/// ContentLength is the UTF-8 byte count, so a five-character body containing é is six bytes.
	/// HttpWebRequest throws WebException for error statuses such as 500, so the catch reads the
	/// fault body from ex.Response. The non-200 branch therefore sees only other statuses, such as
	/// 202.
	/// </summary>
	private WebServiceResult RunSoap(AdvUser User, RunOption RunOption, Uri URL, JsonList BaseDetail)
	{
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(Data);
			WebRequest webRequest = CreateWebRequest(URL, Action, ContentType, bytes.Length);
			using Stream stream = webRequest.GetRequestStream();
			webRequest.Method = Method.ToString();
			stream.Write(bytes, 0, bytes.Length);
			stream.Close();
			using HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
			if (httpWebResponse.StatusCode == HttpStatusCode.OK)
			{
				using StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
				using WebResult ResultData = new WebResult(ResultType.Success, streamReader.ReadToEnd(), httpWebResponse.Headers);
				ResultData.StatusCode = httpWebResponse.StatusCode;
				return ParserSoap(User, RunOption, ResultData, BaseDetail);
			}
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), "Cannot Open Web site " + WebSite + "StatusCode:" + httpWebResponse.StatusCode);
			// Unlike RunXml, a non-200 status here always maps to Error instead of going through
			// Code.GetResultType.
			return new WebServiceResult(ResultType.Error, null, "ERROR:Web Service " + Type);
		}
		catch (WebException ex)
		{
			string errorText = ex.Message;
			if (ex.Response != null)
			{
				using Stream stream2 = ex.Response.GetResponseStream();
				errorText = new StreamReader(stream2).ReadToEnd();
			}
			Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "Run Service", "Error " + Type.ToString(), errorText);
			return new WebServiceResult(ResultType.Error, null, "ERROR:Web Service " + Type + ":" + errorText);
		}
	}

	/// <summary>
	/// AdvWeb path that matches RunJson, including the log entry labelled RunJson and the parsing
	/// by OutPut.
	/// </summary>
	private WebServiceResult RunSoap2(AdvUser User, RunOption RunOption, Uri URL, JsonList BaseDetail)
	{
		string SecurityProtocol = string.Empty;
		if (!BaseDetail.IsNullOrEmpty("SecurityProtocol"))
		{
			SecurityProtocol = BaseDetail["SecurityProtocol"].ToString();
		}
		using AdvWeb advWeb = new AdvWeb();
		advWeb.ContentType = ContentType;
		advWeb.Accept = ContentType;
		advWeb.Header = base.Header;
		advWeb.Method = Method;
		WebResult webResult = advWeb.Load(User, RunOption, URL, Data, TimeSpan.FromMilliseconds(TimeOut), BaseDetail);
		Application.Savelog(User, RunOption, LogType.Information, ResultType.None, "", "RunJson", webResult.ToString());
		if (OutPut == WebServiceOutput.JSON)
		{
			return ParserJson(User, RunOption, webResult, BaseDetail);
		}
		if (OutPut == WebServiceOutput.XML)
		{
			return ParserSoap(User, RunOption, webResult, BaseDetail);
		}
		return new WebServiceResult(ResultType.Success, null, string.Empty)
		{
			Content = webResult.Content,
			Headers = new JsonObject(webResult.Headers)
		};
	}

	/// <summary>
	/// Clears and drops the shared Header list only on the first explicit dispose. The base call
	/// always receives disposing true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!base.disposed && disposing && base.Header is not null)
		{
			base.Header.Clear();
			base.Header = null;
		}
		base.disposed = true;
		base.Dispose(disposing: true);
	}
}
