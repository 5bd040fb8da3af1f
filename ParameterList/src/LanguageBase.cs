/// <summary>
/// The words of one interface language (from its .ini word file) and their lookup.
/// </summary>
public class LanguageBase : Disposable
{
    /// <summary>
    /// Word → text in this language; keys ignore case.
    /// </summary>
    public Dictionary Words { get; set; } = new Dictionary();

    /// <summary>
    /// The text of Text in this language; a word with no (or an empty) entry comes back as given,
    /// null as "".
    /// </summary>
    public string GetString(string Text)
    {
        if (string.IsNullOrEmpty(Text))
        {
            return "";
        }
        if (Words != null && !Words.IsNullOrEmpty(Text))
        {
            return Words[Text]?.ToString() ?? Text;
        }
        return Text;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Words?.Dispose();
                Words = null;
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
