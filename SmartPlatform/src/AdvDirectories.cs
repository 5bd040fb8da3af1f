/*
 * Turns a flat list of AdvDirectory entries into an AdvData table with one row per directory. Each
 * row carries the directory's own subdirectories, converted the same way and attached as the row's
 * Detail table, so the result mirrors the directory tree. Entries are added through the internal
 * Add. After disposal the collection reads as empty.
 */
using System;
using System.Collections.Generic;

public class AdvDirectories : Disposable {
    public int Count {
        get {
            if (Items != null) {
                return Items.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// Becomes null on disposal, so Count and GetEnumerator check for null and act as an empty
    /// collection afterwards.
    /// </summary>
    private DisposableList<AdvDirectory> Items = new DisposableList<AdvDirectory>();
    /// <summary>
    /// Keeps insertion order and does no duplicate or null check.
    /// </summary>
    internal void Add(AdvDirectory directory) {
        Items.Add(directory);
    }
    /// <summary>
    /// Lets foreach run over the collection directly; yields nothing once the list has been
    /// disposed.
    /// </summary>
    public IEnumerator<AdvDirectory> GetEnumerator() {
        if (Items != null) {
            return Items.GetEnumerator();
        }
        return System.Linq.Enumerable.Empty<AdvDirectory>().GetEnumerator();
    }
    /// <summary>
    /// Builds one row per directory and reports Success, or logs the exception and returns
    /// SqlResult Error with -1 and the exception message.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption) {
        AdvData Result = new AdvData();
        try {
            if (Items != null && Items.Count > 0) {
                foreach (AdvDirectory item in Items) {
                    AdvDataRow erow = new AdvDataRow();
                    // The fixed Type value "Directory" marks these rows as folders, as opposed to
                    // the "File" rows AdvFiles produces.
                    erow.Add("Type", "Directory");
                    erow.Add("Name", item.Name);
                    erow.Add("Address", item.Address);
                    erow.Add("Icon", item.Icon);
                    // Recurses into the child collection; a directory without children gets no
                    // Detail table at all.
                    if (item.Items != null && item.Items.Count > 0) { erow.Detail = item.Items.ToData(User, RunOption).Table; }
                    Result.Table.Add(erow);
                }
            }
            Result.SqlResult.ResultType = ResultType.Success;
        } catch (Exception ex) {
            // Any failure, including one inside a nested ToData call, ends up here and leaves
            // Result holding the rows built so far.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData, null), ex.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Result;
    }
    /// <summary>
    /// Disposing releases every contained AdvDirectory through the list and nulls it, so later
    /// reads fall back to the empty cases.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (Items != null) { Items.Dispose(); Items = null; }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
