/*
 * Wraps a StringBuilder that is created lazily, so a result can be empty in two ways: it has no
 * builder at all, or it has an empty one. Every query and edit checks for a missing builder first
 * and then returns false, an empty string or the unchanged instance. Append and Replace return the
 * instance so that calls can be chained.
 */
using System;
using System.Text;

public abstract class BaseResult : IDisposable
{
    private bool _disposed;
    public bool IsCompile { get; set; } = false;
    /// <summary>
    /// Stays null until the constructor gets a non-empty value or Append gets a non-null string.
    /// </summary>
    protected StringBuilder Result { get; set; }
    public BaseResult(string Value)
    {
        if (string.IsNullOrEmpty(Value) == false)
        {
            Result = new StringBuilder(Value);
        }
    }
    public bool Contains(string Value)
    {
        if (Value != null)
        {
            if (Result != null)
            {
                if (Result.Length > 0)
                {
                    return Result.ToString().Contains(Value);
                }
            }
        }
        return false;
    }
    public bool Contains(string Value, StringComparison comparisonType)
    {
        if (Value != null)
        {
            if (Result != null)
            {
                if (Result.Length > 0)
                {
                    return Result.ToString().Contains(Value, comparisonType);
                }
            }
        }
        return false;
    }
    public bool Contains(char Value)
    {
        if (Result != null)
        {
            if (Result.Length > 0)
            {
                return Result.ToString().Contains(Value);
            }
        }
        return false;
    }
    /// <summary>
    /// Creates the builder on first use, so appending "" leaves Result non-null but empty.
    /// </summary>
    public virtual BaseResult Append(string Value)
    {
        if (Value != null)
        {
            if (Result == null)
            {
                Result = new StringBuilder();
            }
            Result.Append(Value);
        }
        return this;
    }
    /// <summary>
    /// Edits the builder in place with ordinal matching; a null or empty OldValue is ignored.
    /// </summary>
    public BaseResult Replace(string OldValue, string NewValue)
    {
        if (Result != null)
        {
            if (string.IsNullOrEmpty(OldValue) == false)
            {
                Result.Replace(OldValue, NewValue);
            }
        }
        return this;
    }
    /// <summary>
    /// Rebuilds the builder from a replaced string because StringBuilder has no Replace that takes
    /// a StringComparison. Unlike the overload above, this one also needs a non-null NewValue.
    /// </summary>
    public BaseResult Replace(string OldValue, string NewValue, StringComparison comparisonType)
    {
        if ((Result != null) && (string.IsNullOrEmpty(OldValue) == false) && (NewValue != null))
        {
            Result = new StringBuilder(Result.ToString().Replace(OldValue, NewValue, comparisonType));
        }
        return this;
    }
    public override string ToString()
    {
        if (Result != null)
        {
            return Result.ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// True both before any content is added and after replacements have removed all of it.
    /// </summary>
    public bool IsNullOrEmpty()
    {
        return Result == null || Result.Length == 0;
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only sets the flag; derived classes can override this to add their own cleanup.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
    }

    ~BaseResult()
    {
        Dispose(false);
    }
}
