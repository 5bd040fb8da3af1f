using System;

/// <summary>
/// Ties one table to a repository release, together with a script and its active and deleted flags.
/// </summary>
public class TableRelationalItem : Disposable
{
    /// <summary>
    /// TableRelationalId
    /// </summary>
    public int TableRelationalId { get; set; }

    /// <summary>
    /// TableId
    /// </summary>
    public int TableId { get; set; }

    /// <summary>
    /// RepoReleaseId
    /// </summary>
    public int RepoReleaseId { get; set; }

    /// <summary>
    /// TableRelationalName
    /// </summary>
    public String TableRelationalName { get; set; }

    /// <summary>
    /// TableRelationalScript
    /// </summary>
    public String TableRelationalScript { get; set; }

    /// <summary>
    /// Active
    /// </summary>
    public bool TableRelationalActive { get; set; }

    /// <summary>
    /// Type
    /// </summary>
    public TableRelationalType TableRelationalType { get; set; }

    /// <summary>
    /// Deleted
    /// </summary>
    public bool Deleted { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public TableRelationalItem()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Base"></param>
    public TableRelationalItem(TableRelationalItem Base)
    {
        // Copies every value, so a copy matches the original value for value.
        if (Base != null)
        {
            TableRelationalId = Base.TableRelationalId;
            TableId = Base.TableId;
            RepoReleaseId = Base.RepoReleaseId;
            TableRelationalName = Base.TableRelationalName;
            TableRelationalScript = Base.TableRelationalScript;
            TableRelationalActive = Base.TableRelationalActive;
            TableRelationalType = Base.TableRelationalType;
            Deleted = Base.Deleted;
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="TableRelationalId"></param>
    /// <param name="TableId"></param>
    /// <param name="RepoReleaseId"></param>
    /// <param name="Deleted"></param>
    /// <param name="TableRelationalName"></param>
    /// <param name="TableRelationalScript"></param>
    /// <param name="TableRelationalActive"></param>
    /// <param name="TableRelationalType"></param>
    public TableRelationalItem(int TableRelationalId, int TableId, int RepoReleaseId, bool Deleted, string TableRelationalName, string TableRelationalScript, bool TableRelationalActive, TableRelationalType TableRelationalType)
    {
        this.TableRelationalId = TableRelationalId;
        this.TableId = TableId;
        this.RepoReleaseId = RepoReleaseId;
        this.TableRelationalName = TableRelationalName;
        this.TableRelationalScript = TableRelationalScript;
        this.TableRelationalActive = TableRelationalActive;
        this.TableRelationalType = TableRelationalType;
        this.Deleted = Deleted;
    }

    /// <summary>
    /// Convert To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return this.TableRelationalName;
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // Only the name is cleared, so a disposed item no longer matches a name lookup.
            TableRelationalName = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}
