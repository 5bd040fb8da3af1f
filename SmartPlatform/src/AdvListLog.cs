/*
 * Keeps log entries in memory. AdvLogItem is one entry with its type, texts and time; AdvListLog
 * is a bounded list of entries guarded by a lock; AdvStackLog is the same list shown newest first.
 * Append adds an entry at the end and drops the oldest ones once MaxCount is passed. Every read
 * takes the same lock, and enumeration hands out a snapshot, so callers can loop while other
 * threads append. ToData turns the entries into rows through AdvLogItem.ToDataRow.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One log entry: the application's logs in memory and the program log of the database.
/// </summary>
public class AdvLogItem : Disposable
{
    /// <summary>
    /// Stays -1 until Savelog writes the entry to the program log and stores the id it got back.
    /// </summary>
    public long LogId { get; set; } = -1;
    public LogType LogType { get; set; }
    public string LogTitle { get; set; } = string.Empty;
    public string LogText { get; set; } = string.Empty;
    public string LogNote { get; set; } = string.Empty;
    public string ActionType { get; set; } = string.Empty;
    /// <summary>
    /// Taken when the entry is built, in local time.
    /// </summary>
    public DateTime LogDate { get; set; } = DateTime.Now;

    public AdvLogItem(LogType LogType, string LogTitle, string LogText)
    {
        this.LogType = LogType;
        // Null texts become empty, so neither ToString nor the rows ever hold null.
        this.LogTitle = LogTitle ?? string.Empty;
        this.LogText = LogText ?? string.Empty;
    }

    public AdvLogItem(LogType LogType, string LogTitle, string LogText, string LogNote) : this(LogType, LogTitle, LogText)
    {
        this.LogNote = LogNote ?? string.Empty;
    }

    public AdvDataRow ToDataRow()
    {
        // LogId and ActionType are not part of the row, and LogType is written by its name.
        AdvDataRow Row = new AdvDataRow();
        Row.Add("LogDate", LogDate);
        Row.Add("LogType", LogType.ToString());
        Row.Add("LogTitle", LogTitle);
        Row.Add("LogText", LogText);
        Row.Add("LogNote", LogNote);
        return Row;
    }

    public override string ToString()
    {
        return LogTitle + ":" + LogText;
    }
}

/// <summary>
/// A log kept in memory, oldest first; the oldest entries go once MaxCount is passed.
/// </summary>
public class AdvListLog : Disposable
{
    /// <summary>
    /// The list is also the lock object: every member that reads or changes it locks it.
    /// </summary>
    protected readonly List<AdvLogItem> Items = new List<AdvLogItem>();
    /// <summary>
    /// A value of 0 or less turns the limit off.
    /// </summary>
    public int MaxCount { get; set; } = 1000;

    public int Count
    {
        get { lock (Items) { return Items.Count; } }
    }

    public AdvLogItem this[int Index]
    {
        // An index outside the list gives null instead of throwing.
        get { lock (Items) { return Index >= 0 && Index < Items.Count ? Items[Index] : null; } }
    }

    public virtual AdvLogItem Append(LogType LogType, string LogTitle, string LogText)
    {
        AdvLogItem Item = new AdvLogItem(LogType, LogTitle, LogText);
        lock (Items)
        {
            Items.Add(Item);
            // Example: with MaxCount 3 and three entries, a fourth Append removes the oldest one
            // at index 0. If MaxCount was lowered since the last call, this loop removes several
            // entries to catch up.
            while (MaxCount > 0 && Items.Count > MaxCount)
            {
                Items.RemoveAt(0);
            }
        }
        return Item;
    }

    public void Clear()
    {
        lock (Items) { Items.Clear(); }
    }

    public IEnumerator<AdvLogItem> GetEnumerator()
    {
        List<AdvLogItem> Copy;
        // Iteration runs over a copy taken under the lock, so an Append during a foreach neither
        // blocks it nor breaks it. Entries added after the copy are not seen.
        lock (Items) { Copy = new List<AdvLogItem>(Items); }
        return Copy.GetEnumerator();
    }

    /// <summary>
    /// The entries as rows (LogDate, LogType, LogTitle, LogText, LogNote).
    /// </summary>
    public virtual AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        // Uses the snapshot enumerator, so the lock is not held while the rows are built.
        foreach (AdvLogItem Item in this)
        {
            Data.Table.Add(Item.ToDataRow());
        }
        Data.SqlResult.ResultType = ResultType.Success;
        return Data;
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            Clear();
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
}

/// <summary>
/// A log kept in memory that shows the newest entry first.
/// </summary>
public class AdvStackLog : AdvListLog
{
    public override AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        List<AdvLogItem> List = new List<AdvLogItem>();
        foreach (AdvLogItem Item in this)
        {
            // Inserting each entry at the front reverses the order: entries a, b, c are written as
            // c, b, a.
            List.Insert(0, Item);
        }
        foreach (AdvLogItem Item in List)
        {
            Data.Table.Add(Item.ToDataRow());
        }
        Data.SqlResult.ResultType = ResultType.Success;
        return Data;
    }
}
