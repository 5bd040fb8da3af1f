/*
 * Collects report rows in an owned list and disposes them with itself. The list can be filled from
 * text, report parts, single rows or another collection, and can be enumerated or joined into one
 * text result. Each Append recreates the list if it is null, so appending after disposal starts a
 * fresh list.
 */
using System.Collections.Generic;
using System.Linq;

public class ReportRows : Disposable
{
    /// <summary>
    /// Owned list; Dispose disposes it and sets it to null, which each Append checks for before
    /// adding.
    /// </summary>
    private DisposableList<ReportRow> Items = new DisposableList<ReportRow>();
    public ReportRows()
    {

    }

    public void Append(string Text)
    {
        if (Items == null)
            Items = new DisposableList<ReportRow>();
        Items.Add(new ReportRow(Text));
    }
    public void Append(ReportPart Part)
    {
        if (Part != null)
        {
            if (Items == null)
                Items = new DisposableList<ReportRow>();
            // The part is stored as its rendered text plus its RowCount, not as the part object
            // itself.
            Items.Add(new ReportRow(Part.ToString(), Part.RowCount));
        }

    }
    public void Append(ReportRow Base)
    {
        if (Base != null)
        {
            if (Items == null)
                Items = new DisposableList<ReportRow>();
            Items.Add(Base);
        }

    }
    public void Append(ReportRows Base)
    {
        if (Base != null)
        {
            if (Items == null)
                Items = new DisposableList<ReportRow>();
            // The same row objects are added, so both collections then hold them.
            foreach (ReportRow ReportRow in Base)
                Items.Add(ReportRow);
        }
    }
    public new IEnumerator<ReportRow> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();

        // After disposal Items is null, so enumeration yields nothing instead of failing.
        return Enumerable.Empty<ReportRow>().GetEnumerator();
    }
    public override string ToString()
    {
        ActionResult Result = new ActionResult();
        foreach (ReportRow ReportRow in Items)
            Result.Append(ReportRow.ToString());
        return Result.ToString();
    }
    public bool IsNullOrEmpty()
    {
        return ((Items == null) || (Items.Count == 0));
    }
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
