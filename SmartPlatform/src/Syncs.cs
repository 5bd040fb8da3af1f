using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The entries of one comparison part (release, database, objects...), with the result of getting
/// them. Check tells whether anything differs.
/// </summary>
public class Syncs : Disposable, IEnumerable<Sync>
{
    protected DisposableList<Sync> Items = new DisposableList<Sync>();

    public ResultType ResultType { get; set; } = ResultType.Success;

    public string Note { get; set; } = "";

    public int Count => Items != null ? Items.Count : 0;

    public Syncs()
    {
    }

    /// <summary>
    /// A part that could not be compared: the result and note of Message.
    /// </summary>
    public Syncs(ActionMessage Message)
    {
        if (Message != null)
        {
            ResultType = Message.ResultType;
            Note = Message.Note ?? (Message.Message != null ? Message.Message.ToString() : "");
        }
    }

    public Sync Add(Sync Base)
    {
        Items.Add(Base);
        return Base;
    }

    /// <summary>
    /// True when an entry differs (a status other than Equal or a change other than Equal).
    /// </summary>
    public bool Check()
    {
        if (Items != null)
        {
            foreach (Sync Item in Items)
            {
                if (Item != null && (Item.SyncStatus != SyncStatus.Equal || Item.SyncType != SyncType.Equal))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public IEnumerator<Sync> GetEnumerator()
    {
        return Items != null ? Items.GetEnumerator() : ((IEnumerable<Sync>)Array.Empty<Sync>()).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// One row per entry: Index, SyncName, SyncCode, SyncHash, SyncStatus, SyncType, SyncNote, SaveDate.
    /// </summary>
    public virtual AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Result = new AdvData();
        int Index = 0;
        foreach (Sync Item in this)
        {
            AdvDataRow Row = new AdvDataRow();
            Row.Add("Index", Index++);
            Row.Add("SyncName", Item.SyncName);
            Row.Add("SyncCode", Item.SyncCode);
            Row.Add("SyncHash", Item.SyncHash);
            Row.Add("SyncStatus", Item.SyncStatus);
            Row.Add("SyncType", Item.SyncType);
            Row.Add("SyncNote", Item.SyncNote);
            Row.Add("SaveDate", Item.SaveDate);
            Result.Table.Add(Row);
        }
        Result.SqlResult.ResultType = ResultType.Success;
        return Result;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                Items.Dispose();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
