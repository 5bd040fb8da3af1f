/// <summary>
/// Extends AdvResult's status and note with a Result value of any type and an ErrorId. ResultId
/// reads Result as a number by parsing its text, so 42 or "42" give 42, while null or "abc" give
/// -1. The copy constructor copies status, note, Result and ErrorId, with Result referring to the
/// same object. ToString gives Result's text, or an empty string when Result is null.
/// </summary>
public class SqlResult : AdvResult
{
	public object? Result { get; set; }

	public long ErrorId { get; set; }

	public long ResultId
	{
		get
		{
			long result = 0L;
			if (Result != null && long.TryParse(Result.ToString(), out result))
			{
				return result;
			}
			return -1L;
		}
	}

	public SqlResult()
		: base(ResultType.None, string.Empty)
	{
	}

	public SqlResult(ResultType ResultType, string? Note)
		: base(ResultType, Note)
	{
	}

	public SqlResult(ResultType ResultType, object? Result, string Note)
		: base(ResultType, Note)
	{
		this.Result = Result;
	}

	/// <summary>
	/// The form the data layer calls with the id first, e.g. new SqlResult(-1, ResultType.Error, Note).
	/// </summary>
	public SqlResult(long Result, ResultType ResultType, string? Note = null)
		: base(ResultType, Note)
	{
		this.Result = Result;
	}

	public SqlResult(ResultType ResultType, object? Result, long ErrorId, string? Note)
		: base(ResultType, Note)
	{
		this.Result = Result;
		this.ErrorId = ErrorId;
	}

	public SqlResult(SqlResult Base)
		: base(Base.ResultType, Base.Note)
	{
		Result = Base.Result;
		ErrorId = Base.ErrorId;
	}

    public override string ToString()
    {
		if (Result != null)
		{
			return Result.ToString() ?? string.Empty;
		}
		return string.Empty;
    }

    protected override void Dispose(bool disposing)
    {
		if (!disposed)
		{
			disposed = true;
		}
		base.Dispose(true);
    }

}
