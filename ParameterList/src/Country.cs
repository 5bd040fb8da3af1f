/// <summary>
/// Holds one country: Id, ISO name, display name, text direction and calendar, which is Gregorian
/// by default. The parameterless constructor gives the blank Id 0 entry that Countries returns for
/// an unknown code. ToString shows DisplayName, and disposal only sets the flag.
/// </summary>
public class Country : Disposable
{

    public int Id { get; set; }

    public string DisplayName { get; set; }

    public string IsoName { get; set; }

    public bool IsRightToLeft { get; set; }

    public CalendarType CalendarType { get; set; } = CalendarType.Gregorian;

    public Country()
    {

        Id = 0;
        DisplayName = "";
        IsoName = "";
        IsRightToLeft = false;

    }

    public Country(int Id, string IsoName, string DisplayName)
    {

        this.Id = Id;
        this.DisplayName = DisplayName;
        this.IsoName = IsoName;

    }

    public override string ToString()
    {
        return DisplayName;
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
