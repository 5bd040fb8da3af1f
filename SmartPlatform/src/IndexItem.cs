using System;

/// <summary>
/// Describes one index of a table by name, type and script, plus the fields it covers.
/// </summary>
public class IndexItem : Disposable
{
    /// <summary>
    /// Index Name
    /// </summary>
    public String IndexName { get; set; }

    /// <summary>
    /// Index Type
    /// </summary>
    public String IndexType { get; set; }

    /// <summary>
    /// Index Script
    /// </summary>
    public String IndexScript { get; set; }

    /// <summary>
    /// Fields
    /// </summary>
    public FieldList Fields { get; set; }

    /// <summary>
    /// Convert Data Row
    /// </summary>
    /// <returns></returns>
    public AdvDataRow ToDataRow()
    {
        // Fields is left out of the row and is only exported through the JSON form.
        AdvDataRow row = new AdvDataRow();
        row.Add("IndexName", this.IndexName);
        row.Add("IndexType", this.IndexType);
        row.Add("IndexScript", this.IndexScript);
        return row;
    }

    /// <summary>
    /// Convert To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return this.IndexName;
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Fields is not disposed here, so the owner stays responsible for it.
        if (!this.disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
