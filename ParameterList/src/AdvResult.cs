/// <summary>
/// Result text holder with a ResultType, which is Success unless the caller passes another type.
/// </summary>
public class AdvResult: BaseResult
{

    public ResultType ResultType { get; protected set; }

    public AdvResult(ResultType ResultType = ResultType.Success) : base(string.Empty)
    {
        this.ResultType = ResultType;
    }

    public AdvResult(string Base) : base(Base)
    {
        this.ResultType = ResultType.Success;
    }

}
