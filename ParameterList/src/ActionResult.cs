/*
 * Holds the outcome of an action as a ResultType plus either text, kept in the base class's Result
 * builder, or a byte payload. The Append and Insert overloads create the builder on first use and
 * return the same instance, so calls can be chained. The overloads that take a ResultType set it
 * before appending. A byte payload wins over text in Length, and when it comes from another result
 * it replaces the current payload rather than joining it.
 */
using System;
using System.Linq;
using System.Text;

public class ActionResult : BaseResult
{

    public ResultType ResultType { get; protected set; }

    public string? ContentType { get; set; }

    public string? etag { get; set; }

    /// <summary>
    /// Set only by the byte constructor and by Append(ActionResult); outside code reads it through
    /// Bytes.
    /// </summary>
    private byte[]? bytes { get; set; }

    public byte[]? Bytes
    {
        get
        {
            return bytes;
        }
    }

    /// <summary>
    /// Bytes come first. A result with a 10-byte payload and 40 characters of text reports 10, and
    /// one with neither reports 0.
    /// </summary>
    public int Length
    {
        get
        {
            if (bytes is not null)
                return bytes.Length;
            if (Result is not null)
                return Result.Length;
            return 0;
        }
    }

    public ActionResult(ResultType ResultType = ResultType.Success) : base(string.Empty)
    {
        this.ResultType = ResultType;
    }

    public ActionResult(string Base) : base(Base)
    {
        this.ResultType = ResultType.Success;
    }

    public ActionResult(ResultType ResultType, byte[] Bytes) : base(string.Empty)
    {
        this.ResultType = ResultType;
        bytes = Bytes;
    }

    public ActionResult(ResultType ResultType, string Base) : base(Base)
    {
        this.ResultType = ResultType;
    }

    // The same with the text first, as many pages write it.
    public ActionResult(string Base, ResultType ResultType) : this(ResultType, Base)
    {
    }

    /// <summary>
    /// A null FunctionResult gives empty text and leaves ResultType at its enum default.
    /// </summary>
    public ActionResult(FunctionResult Base) : base(Base?.ToString() ?? string.Empty)
    {
        if (Base is not null)
            ResultType= Base.ResultType;
    }

    public static explicit operator ActionResult(string Base) => new ActionResult(Base);

    public ActionResult Insert(int Index, string Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        // A null Value still leaves an empty builder behind. An Index outside 0 to the current
        // length makes StringBuilder.Insert throw.
        if (Result is not null && Value is not null)
            Result.Insert(Index, Value);
        return this;
    }

    public ActionResult Append(char Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        Result.Append(Value);
        return this;
    }

    public override ActionResult Append(string? Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        if (!string.IsNullOrEmpty(Value))
        {
            Result.Append(Value);
        }
        return this;
    }

    public ActionResult Append(ResultType ResultType, string Value)
    {
        this.ResultType = ResultType;
        return Append(Value);
    }

    public ActionResult Append(ResultType ResultType, ActionResult Value)
    {
        this.ResultType = ResultType;
        // Goes to Append(ActionResult), not the string overload, so a byte payload in Value is
        // taken over.
        return Append(Value);
    }

    public ActionResult Append(ActionResult Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        if (Value is not null)
        {
            if (Value.Bytes is not null)
            {
                // ToArray gives this result its own copy of the payload; any text in Value is not
                // appended in this case.
                bytes = Value.Bytes.ToArray();
            }
            else if (Result is not null && Value.Length > 0)
            {
                Result.Append(Value.ToString());
            }
        }
        return this;

    }

    public void AppendLine(string Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        Result.AppendLine(Value);
    }

    public override string ToString()
    {
        if (Result is not null)
            return Result.ToString();
        else
            return string.Empty;
    }

    public ActionResult ChangeType(ResultType ResultType)
    {
        this.ResultType = ResultType;
        return this;
    }

    /// <summary>
    /// Empties the text but keeps the builder, the ResultType and any byte payload.
    /// </summary>
    public void Clear()
    {
        if (Result is not null)
            Result.Clear();
    }

    /// <summary>
    /// Drops the byte payload before handing over to the base class's disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (bytes is not null)
        {
            bytes = null;
        }
        base.Dispose(true);
    }

}
