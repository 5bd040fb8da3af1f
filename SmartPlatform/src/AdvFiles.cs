/*
 * Collects AdvFile entries, finds one by its address, and turns the set into an AdvData table.
 * Each file becomes a row marked "File" with its name, address, extension, read-only flag and
 * three timestamps. The rows take the same shape as the "Directory" rows from AdvDirectories, so
 * both can be shown in one listing. After disposal the collection reads as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class AdvFiles : Disposable {
    public int Count {
        get {
            if ( Items != null ) {
                return Items.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// Set to null by Dispose; Count and GetEnumerator guard against that, but the address indexer
    /// and Add do not check it.
    /// </summary>
    private DisposableList<AdvFile> Items = new DisposableList<AdvFile>();

    /// <summary>
    /// Matches the address with string ==, which is ordinal and case-sensitive, and returns the
    /// first file that matches.
    /// </summary>
    public AdvFile this[string Address]
    {
        get
        {
            return Items.Find(x => x.FileAddress == Address);
        }
    }

    /// <summary>
    /// Null files are silently ignored, so Count counts only real entries.
    /// </summary>
    public void Add(AdvFile File) {
        if (File != null) {
            Items.Add(File);
        }
    }

    /// <summary>
    /// Gives foreach support; yields nothing after disposal.
    /// </summary>
    public IEnumerator<AdvFile> GetEnumerator() {
        if ( Items != null ) {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<AdvFile>().GetEnumerator();
    }

    /// <summary>
    /// Fills one row per file and marks the result Success; on an exception it logs the error and
    /// returns SqlResult Error with code -1 and the message.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Result = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvFile Row in Items)
                {
                    AdvDataRow erow = new AdvDataRow();
                    // The Type value "File" tells these rows apart from the "Directory" rows built
                    // by AdvDirectories.
                    erow.Add("Type", "File");
                    erow.Add("Name", Row.FileName);
                    erow.Add("Address", Row.FileAddress);
                    erow.Add("Extension", Row.Extension);
                    erow.Add("CreationTime", Row.CreationTime);
                    erow.Add("IsReadOnly", Row.IsReadOnly);
                    erow.Add("LastAccessTime", Row.LastAccessTime);
                    erow.Add("LastWriteTime", Row.LastWriteTime);
                    Result.Table.Add(erow);
                }
            }
            // An empty collection still counts as Success, with an empty table.
            Result.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            // Rows added before the failure stay in Result.Table while SqlResult is replaced with
            // the error.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.File, Messages.ErrorInCreateData, ex.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Result;
    }
    /// <summary>
    /// Disposes the contained files through the list and nulls it.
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
