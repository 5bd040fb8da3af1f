using System;

/// <summary>
/// One entry of a comparison between this copy and the repository: the name, code and hash of the
/// thing compared, what differs (SyncType), whether it is equal (SyncStatus) and a note.
/// </summary>
public class Sync : Disposable
{
    public string SyncCode { get; set; }

    public string SyncName { get; set; }

    public string SyncHash { get; set; }

    public SyncType SyncType { get; set; }

    public SyncStatus SyncStatus { get; set; }

    public string SyncNote { get; set; } = "";

    /// <summary>
    /// When the entry was made.
    /// </summary>
    public DateTime SaveDate { get; set; } = DateTime.Now;

    public Sync()
    {
    }

    public Sync(string SyncName, string SyncCode)
    {
        this.SyncName = SyncName;
        this.SyncCode = SyncCode;
    }

    public Sync(string SyncName, SyncType SyncType, SyncStatus SyncStatus)
    {
        this.SyncName = SyncName;
        this.SyncType = SyncType;
        this.SyncStatus = SyncStatus;
    }

    public override string ToString()
    {
        return SyncName;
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
