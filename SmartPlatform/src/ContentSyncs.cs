/*
 * Collects ContentSync records and flattens them into an AdvData table. Add appends to the
 * inherited Items list and hands the same record back, so callers can set fields after adding.
 * ToData writes one row per record in list order. If conversion throws, it logs the error and
 * returns the data with an error SqlResult instead of throwing.
 */
using System;

using Smart;

/// <summary>
/// ContentSyncs
/// </summary>
public class ContentSyncs : Syncs
{
    /// <summary>
    /// ContentCount
    /// </summary>
    public int ContentCount { get; set; }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="Base">Base</param>
    /// <returns>ContentSync</returns>
    public ContentSync Add(ContentSync Base)
    {
        Items.Add(Base);
        return Base;
    }
    /// <summary>
    /// ToData
    /// </summary>
    /// <param name="User">AdvUser</param>
    /// <param name="RunOption">RunOption</param>
    /// <returns>AdvData</returns>
    public override AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData val = new AdvData();
        int tIndex = 0;
        try
        {
            // If an exception occurs mid-loop, the rows already added stay in val.Table; only
            // SqlResult marks the failure.
            foreach (ContentSync sItem in Items)
            {
                AdvDataRow tRow = new AdvDataRow();
                // Index counts from zero in list order, so three records get rows 0, 1 and 2.
                tRow.Add("Index", tIndex++);
                tRow.Add("ContentCode", sItem.ContentCode);
                tRow.Add("ContentName", sItem.ContentName);
                tRow.Add("ContentHash", sItem.ContentHash);
                tRow.Add("ContentJson", sItem.ContentJson);
                tRow.Add("SyncStatus", sItem.SyncStatus);
                tRow.Add("SyncType", sItem.SyncType);
                tRow.Add("SaveDate", sItem.SaveDate);
                val.Table.Add(tRow);
            }
            val.SqlResult.ResultType = ResultType.True;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.DataBase, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData, null), e.Message);
            val.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return val;
    }
    /// <summary>
    /// void Dispose
    /// </summary>
    /// <param name="disposing">bool</param>
    protected override void Dispose(bool disposing)
    {
        // The disposed flag makes clearing happen once, and only when disposing is true. The base
        // call always passes true, whatever disposing was.
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                Items.Clear();
            }
            disposed = true;
        }
        base.Dispose(disposing: true);
    }
}
