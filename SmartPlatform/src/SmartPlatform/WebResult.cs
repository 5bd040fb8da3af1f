/*
 * Carries the outcome of a web call: a result type, the body text or bytes as an ActionResult, the
 * response headers as JSON, and the HTTP status.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Collections.Generic;

namespace SmartPlatform;
public class WebResult : AdvResult
{
	public ActionResult Content { get; set; }

	public JsonObject Headers { get; set; }

	public long gziplen { get; set; }

	public HttpStatusCode StatusCode { get; set; }

	public WebResult(ResultType ResultType)
		: base(ResultType)
	{
	}

	public WebResult(ResultType ResultType, string Content, string Note)
		: base(ResultType)
	{
		this.Content = new ActionResult(Content);
		base.Note = Note;
	}

	public WebResult(ResultType ResultType, byte[] Content)
		: base(ResultType)
	{
		this.Content = new ActionResult(ResultType, Content);
	}

	/// <summary>
	/// Headers is still null in a constructor, so the guard always creates it before every response
	/// header is copied in.
	/// </summary>
	public WebResult(ResultType ResultType, string Content, HttpResponseHeaders Headers)
		: base(ResultType)
	{
		this.Content = new ActionResult(Content);
		if (this.Headers == null)
		{
			this.Headers = new JsonObject();
		}
		foreach (KeyValuePair<string, IEnumerable<string>> header in Headers)
		{
			this.Headers.Add(header.Key, header.Value);
		}
	}

	/// <summary>
	/// A null collection leaves an empty Headers object.
	/// </summary>
	public WebResult(ResultType ResultType, string Content, WebHeaderCollection Headers)
		: base(ResultType)
	{
		this.Content = new ActionResult(Content);
		if (this.Headers == null)
		{
			this.Headers = new JsonObject();
		}
		for (int i = 0; i < (Headers?.Count ?? 0); i++)
		{
			this.Headers.Add(Headers.Keys[i], Headers[i]);
		}
	}

	/// <summary>
	/// A result with no Content counts as empty.
	/// </summary>
	internal bool IsNullOrEmpty()
	{
		if (Content != null)
		{
			return Content.IsNullOrEmpty();
		}
		return true;
	}

	/// <summary>
	/// Gives the content text, or an empty string when there is no Content.
	/// </summary>
	public override string ToString()
	{
		if (Content != null)
		{
			return Content.ToString();
		}
		return string.Empty;
	}
}
