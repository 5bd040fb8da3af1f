/// <summary>
/// One console entry. StartDate is set when the entry is constructed, and most fields can only be
/// set from inside this assembly.
/// </summary>
public class AdvConsoleItem : Disposable {
    /// <summary>
    /// ConsoleIndex
    /// </summary>
    public int ConsoleIndex { get; set; }

    /// <summary>
    /// DebugType
    /// </summary>
    public DebugType DebugType { get; internal set; }

    /// <summary>
    /// StartDate
    /// </summary>
    public System.DateTime StartDate { get; internal set; }
    /// <summary>
    /// EndDate
    /// </summary>
    public System.DateTime EndDate { get; internal set; }
    /// <summary>
    /// WebLogId
    /// </summary>
    public string WebLogId { get; internal set; }

    /// <summary>
    /// ProgramId
    /// </summary>
    public int ProgramId { get; internal set; }

    /// <summary>
    /// UserId
    /// </summary>
    public long UserId { get; internal set; }

    /// <summary>
    /// ObjectName
    /// </summary>
    public string ObjectName { get; internal set; }

    /// <summary>
    /// ObjectAction
    /// </summary>
    public string ObjectAction { get; internal set; }

    /// <summary>
    /// ConsoleText
    /// </summary>
    public string ConsoleText { get; internal set; }

    /// <summary>
    /// ResultType
    /// </summary>
    public ResultType ResultType { get; internal set; }

    /// <summary>
    /// Input
    /// </summary>
    public Json Input { get; internal set; }

    /// <summary>
    /// Variable
    /// </summary>
    public Json Variable { get; internal set; }

    /// <summary>
    /// Result
    /// </summary>
    public Json Result { get; internal set; }

    /// <summary>
    /// Message
    /// </summary>
    public string Message { get; internal set; }

    public AdvConsoleItem() {
        this.StartDate = System.DateTime.Now;
    }
    /// <summary>
    /// Index is the row number inside the produced table. It is not ConsoleIndex.
    /// </summary>
    internal AdvDataRow ToDataRow(int Index) {
        return new AdvDataRow(this, Index);
    }
    /// <summary>
    /// Only sets the disposed flag. The Json fields are not disposed here.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!this.disposed) {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
