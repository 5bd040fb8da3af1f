/*
 * Holds a result status together with text built up in the inherited Result builder, and offers
 * chainable calls that append, overwrite, replace or drop that text. The builder is created by the
 * first append or overwrite, and Clear sets it back to null, so each text method checks for a
 * missing builder first. Every text method returns the same instance, so calls can be chained.
 */
using System;
using System.Text;

public class FunctionResult : BaseResult
{
    public ResultType ResultType { get; protected set; }
    public FunctionResult()
    {
        // A parameterless result starts as None, while the object constructor below marks the
        // result Success.
        ResultType = ResultType.None;
    }
    public FunctionResult(ResultType ResultType)
    {
        this.ResultType = ResultType;
    }
    public FunctionResult(ResultType ResultType, string Text) : base(Text)
    {
        this.ResultType = ResultType;
    }
    public FunctionResult(object Text) : base(Text)
    {
        this.ResultType = ResultType.Success;
    }
    /// <summary>
    /// アクションリザルトオブジェクトに文字列を追加します。
    /// </summary>
    /// <param name="Value">追加する文字列。</param>
    public FunctionResult Append(char Value)
    {
        if (Result == null)
        {
            Result = new StringBuilder();
        }
        Result.Append(Value);
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトに文字列を追加します。
    /// </summary>
    /// <param name="Value">追加する文字列。</param>
    public FunctionResult Append(FunctionResult Value)
    {
        if (Result == null)
        {
            Result = new StringBuilder();
        }
        // Value is read through ToString, so Value must not be null.
        Result.Append(Value.ToString());
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトに文字列を追加します。
    /// </summary>
    /// <param name="Value">追加する文字列。</param>
    public virtual FunctionResult Append(ActionResult Value)
    {
        if (Result == null)
        {
            Result = new StringBuilder();
        }
        Result.Append(Value.ToString());
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトに文字列をクリアして上書きします。
    /// </summary>
    /// <param name="NewValue">追加する文字列。</param>
    public FunctionResult ClearAndAppend(ActionResult NewValue)
    {
        if (Result == null)
        {
            Result = new StringBuilder();
        }
        else
        {
            // Clearing the builder keeps the existing instance instead of allocating a new one.
            Result.Clear();
        }
        Result.Append(NewValue);
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトに文字列をクリアして上書きします。
    /// </summary>
    /// <param name="NewValue">追加する文字列。</param>
    public FunctionResult ClearAndAppend(string NewValue)
    {
        if (Result == null)
        {
            Result = new StringBuilder();
        }
        else
        {
            Result.Clear();
        }
        Result.Append(NewValue);
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトの文字列を置換します。
    /// </summary>
    /// <param name="OldValue">検索する文字列。</param>
    /// <param name="NewValue">置換する文字列。</param>
    public FunctionResult Replace(string OldValue, ActionResult NewValue)
    {
        if (Result != null)
        {
            // StringBuilder.Replace throws on a null or empty search string, so that case, a null
            // NewValue or a missing builder leaves the text unchanged.
            if (!String.IsNullOrEmpty(OldValue) && NewValue != null)
            {
                Result.Replace(OldValue, NewValue.ToString());
            }
        }
        return this;
    }
    /// <summary>
    /// アクションリザルトオブジェクトの文字列をクリアします。
    /// </summary>
    public FunctionResult Clear()
    {
        if (Result != null)
        {
            Result.Clear();
            // With the builder dropped, the next Append or ClearAndAppend starts a fresh one.
            Result = null;
        }
        return this;
    }
}
