/// <summary>
/// One page of a query: AdvQuery reads PageIndex (the page asked for, counted from 1; 0 or less is
/// the first page) and PagingCount (rows per page), wraps the SELECT so that only that page comes
/// back, and keeps the number of rows of the whole query in DataCount.
/// </summary>
public class SqlPaging : Disposable
{
    /// <summary>
    /// The page asked for, counted from 1. AdvQuery turns it into a zero-based index while it runs.
    /// </summary>
    public int PageIndex { get; set; }

    /// <summary>
    /// Rows per page; 0 turns paging off.
    /// </summary>
    public int PagingCount { get; set; }

    /// <summary>
    /// Rows of the whole query, filled in by AdvQuery; 0 while unknown.
    /// </summary>
    public int DataCount { get; set; }

    public SqlPaging(int Skip, int Page_Row)
    {
        PageIndex = Skip;
        PagingCount = Page_Row;
    }

    /// <summary>
    /// The rows per page, as written after "top" in a SELECT.
    /// </summary>
    public override string ToString()
    {
        return PagingCount.ToString();
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
