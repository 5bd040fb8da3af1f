using System;

/// <summary>
/// One cached page or file: its text, the page header it was drawn with (restored when the cached
/// copy is shown) and when it was stored.
/// </summary>
public class CacheItem : Disposable
{
    private string Text;

    /// <summary>
    /// A copy of the page header, or null when there was none.
    /// </summary>
    public AdvPageHeader Header { get; private set; }

    public DateTime Date { get; private set; } = DateTime.Now;

    public CacheItem(RunOption RunOption, AdvPageHeader Header, ActionResult Value)
    {
        this.Header = Header != null ? new AdvPageHeader(Header) : null;
        Text = Value?.ToString() ?? "";
    }

    public bool IsNullOrEmpty()
    {
        return string.IsNullOrEmpty(Text);
    }

    public override string ToString()
    {
        return Text;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Header?.Dispose();
                Header = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
