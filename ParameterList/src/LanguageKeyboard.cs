/// <summary>
/// The keys of one language's keyboard, row by row, each row in key order from the left (the
/// digit row, then the rows that start at Q, A and Z on a US keyboard), with the shifted key of
/// each. The same place in a row is the same physical key in every language.
/// </summary>
public class LanguageKeyboard
{
    public int LanguageId { get; }

    public string[] Number { get; }
    public string[] ShiftNumber { get; }
    public string[] Line1 { get; }
    public string[] Shift1 { get; }
    public string[] Line2 { get; }
    public string[] Shift2 { get; }
    public string[] Line3 { get; }
    public string[] Shift3 { get; }

    public LanguageKeyboard(int LanguageId, string[] Number, string[] ShiftNumber, string[] Line1, string[] Shift1,
        string[] Line2, string[] Shift2, string[] Line3, string[] Shift3)
    {
        this.LanguageId = LanguageId;
        this.Number = Number;
        this.ShiftNumber = ShiftNumber;
        this.Line1 = Line1;
        this.Shift1 = Shift1;
        this.Line2 = Line2;
        this.Shift2 = Shift2;
        this.Line3 = Line3;
        this.Shift3 = Shift3;
    }

    /// <summary>
    /// The rows, unshifted then shifted, in the same order for every language.
    /// </summary>
    internal string[][] Rows => new[] { Number, Line1, Line2, Line3, ShiftNumber, Shift1, Shift2, Shift3 };
}
