/*
 * Holds a function's outcome as a ResultType plus text in the base class's Result builder. The
 * Append overloads create the builder on demand and return this for chaining.
 */
using System;
using System.Linq;
using System.Text;

/// <summary>
/// สำหรับอธิบาย ผลการทำงาน และการส่ง Link Response
/// </summary>
public class FunctionResult : BaseResult
{

    public ResultType ResultType { get; protected set; }

    public FunctionResult() : base(string.Empty)
    {
        // Starts at None, unlike the text constructors, which assume Success.
        this.ResultType = ResultType.None;
    }

    /// <summary>
    /// ตรวจสอบผลของ Function
    /// </summary>
    /// <param name="ResultType"></param>
    public FunctionResult(ResultType ResultType) : base(string.Empty)
    {
        this.ResultType = ResultType;
    }

    public FunctionResult(ResultType ResultType, string Text) : base(Text)
    {
        this.ResultType = ResultType;
    }

    public FunctionResult(string Text) : base(Text)
    {
        this.ResultType = ResultType.Success;
    }

    public FunctionResult(ActionResult Text) : base(Text.ToString())
    {
        this.ResultType= Text.ResultType;
    }

    public FunctionResult Append(FunctionResult Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        // Only the text of Value is appended; its ResultType is not taken over.
        Result.Append(Value.ToString());
        return this;
    }

    public virtual FunctionResult Append(ActionResult Value)
    {
        if (Result is null)
        {
            Result = new StringBuilder();
        }
        Result.Append(Value.ToString());
        return this;
    }

    public FunctionResult Replace(string OldValue, object NewValue)
    {
        // An empty OldValue is skipped because StringBuilder.Replace throws on it. Null text or a
        // null NewValue also leaves the result as it is.
        if (Result is not null && !string.IsNullOrEmpty(OldValue) && NewValue is not null)
        {
            Result.Replace(OldValue, NewValue.ToString());
        }
        return this;
    }

    public FunctionResult Clear()
    {
        if (Result is not null)
        {
            Result.Clear();
            // Unlike ActionResult.Clear, this drops the builder; the next Append builds a new one.
            Result = null;
        }
        return this;
    }

}
