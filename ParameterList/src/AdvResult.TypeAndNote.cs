/*
 * Pairs a ResultType with an optional Note, which the one-argument constructor leaves null.
 * Dispose only sets the disposed flag and then hands on to the base class.
 */
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;

public partial class AdvResult : Disposable
{
    public ResultType ResultType { get; set; }
    public string Note { get; set; }
    public AdvResult(ResultType ResultType)
    {
        this.ResultType = ResultType;
    }

    public AdvResult(ResultType ResultType, string Note)
    {
        this.ResultType = ResultType;
        this.Note = Note;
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
