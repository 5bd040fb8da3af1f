/// <summary>
/// One interface language (LanguagePlatform lists them): its id, which is the language part of a
/// Windows LCID (9 English, 41 Persian...), names, ISO code, writing direction, calendar and words.
/// </summary>
public class Language : LanguageBase
{
    public int LanguageId { get; set; }

    /// <summary>
    /// English name, also the name of the word file (&lt;LanguageName&gt;.ini).
    /// </summary>
    public string LanguageName { get; set; } = "";

    /// <summary>
    /// The name in the language itself.
    /// </summary>
    public string LanguageTitle { get; set; } = "";

    /// <summary>
    /// ISO 639-1 code, e.g. "en", "fa".
    /// </summary>
    public string LanguageCode { get; set; } = "";

    public bool IsRightToLeft { get; set; }

    public CalendarType CalendarType { get; set; }

    /// <summary>
    /// Whether the language is offered (Languages picks Active/DisActive by it).
    /// </summary>
    public bool Status { get; set; } = true;

    public string Name => LanguageName;

    public string DisplayName => LanguageTitle;

    public string IsoCode => LanguageCode;

    /// <summary>
    /// The language id, used as the key of per-language defaults.
    /// </summary>
    public int LCID => LanguageId;

    public Language(int LanguageId, string LanguageName, string LanguageTitle, string LanguageCode, bool IsRightToLeft, CalendarType CalendarType)
    {
        this.LanguageId = LanguageId;
        this.LanguageName = LanguageName ?? "";
        this.LanguageTitle = LanguageTitle ?? "";
        this.LanguageCode = LanguageCode ?? "";
        this.IsRightToLeft = IsRightToLeft;
        this.CalendarType = CalendarType;
    }

    /// <summary>
    /// One row for a language list, with the columns LanguagePlatform.ToData gives.
    /// </summary>
    public AdvDataRow ToData(int Index)
    {
        AdvDataRow Row = new AdvDataRow();
        Row.Add("index", Index);
        Row.Add("Id", LanguageId);
        Row.Add("Name", LanguageName);
        // The pages' lists name these two columns LanguageId and LanguageName.
        Row.Add("LanguageId", LanguageId);
        Row.Add("LanguageName", LanguageName);
        Row.Add("Title", LanguageTitle);
        Row.Add("Iso", LanguageCode);
        Row.Add("Code", LanguageCode);
        Row.Add("IsRightToLeft", IsRightToLeft);
        Row.Add("CalendarType", CalendarType.ToString());
        return Row;
    }

    public override string ToString()
    {
        return LanguageName;
    }
}
