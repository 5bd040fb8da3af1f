/// <summary>
/// The business's e-mail themes, beside its ReportThemes. The theme of a mail is applied by
/// UltraPage.ShowEmailThemes from the program's EmailThemes setting; this holds no state of its own.
/// </summary>
public class EmailThemes : Disposable
{
    public EmailThemes()
    {

    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
