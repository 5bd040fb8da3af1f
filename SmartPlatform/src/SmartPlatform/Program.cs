/*
 * Holds a list of content syncs and turns it into a tabular AdvData result with one row per sync.
 * Dispose only empties the list.
 */
using System;

namespace SmartPlatform;

internal class ProgramSyncs : Syncs
{
  public Sync Add(ContentSync Base)
  {
    Items.Add(Base);
    return Base;
  }

  /// <summary>
  /// Rows carry a zero-based Index, so three syncs give rows 0, 1 and 2. Any exception stops the
  /// whole table: it is logged, and the result is replaced with an UnknownError carrying -1 and the
  /// message.
  /// </summary>
  public override AdvData ToData(AdvUser User, RunOption RunOption)
  {
    AdvData Result = new AdvData();
    int Index = 0;
    try
    {
      foreach (Sync Sync in Items)
      {
        AdvDataRow DataRow = new AdvDataRow();
        DataRow.Add("Index", Index++);
        DataRow.Add("SyncStatus", Sync.SyncStatus);
        DataRow.Add("SyncType", Sync.SyncType);
        DataRow.Add("SaveDate", Sync.SaveDate);
        Result.Table.Add(DataRow);
      }

      Result.SqlResult.ResultType = ResultType.Successful;
    }
    catch (Exception e)
    {
      Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "", Application.Message(Messages.ErrorConvertData), e.Message);
      Result.SqlResult = new SqlResult(ResultType.UnknownError, -1, e.Message);
    }

    return Result;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
        if (Items != null)
          Items.Clear();

      disposed = true;
    }

    base.Dispose(true);
  }
}
