/*
 * Carries the outcome of a web service call: the WebResult status, note, content and headers, the
 * parsed JSON in Result, and whether that JSON is an array or an object.
 */
using System.Security.Claims;

#nullable disable
public class WebServiceResult : WebResult
{
	public JsonList Result { get; set; }

	public DataType DetailType { get; set; }

	/// <summary>
	/// Wraps Data in a new JsonArray or JsonObject according to its runtime type. A null Data, or a
	/// JsonList of neither kind, leaves Result null, and Note is not set.
	/// </summary>
	public WebServiceResult(ResultType ResultType, JsonList Data)
		: base(ResultType)
	{
		if (Data is null)
		{
			return;
		}
		if (Data is JsonArray)
		{
			this.DetailType = DataType.Array;
			this.Result = new JsonArray(Data);
		}
		else if (Data is JsonObject)
		{
			this.DetailType = DataType.Object;
			this.Result = new JsonObject(Data);
		}
	}

	/// <summary>
	/// Here anything that is not a JsonArray is wrapped as a JsonObject, and Note is always
	/// assigned, even when Data is null.
	/// </summary>
	public WebServiceResult(ResultType ResultType, JsonList Data, string Note)
		: base(ResultType)
	{
		if (Data is not null)
		{
			if (Data is JsonArray)
			{
				this.DetailType = DataType.Array;
				this.Result = new JsonArray(Data);
			}
			else
			{
				this.DetailType = DataType.Object;
				this.Result = new JsonObject(Data);
			}
		}
		base.Note = Note;
	}

	/// <summary>
	/// Result is cleared only on an explicit dispose and set to null only once. The base always
	/// receives disposing true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!base.disposed)
		{
			if (disposing && this.Result is not null)
			{
				this.Result.Clear();
			}
			this.Result = null;
			base.disposed = true;
		}
		base.Dispose(disposing: true);
	}
}
