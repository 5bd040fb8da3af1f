
/// <summary>
/// Attribute taking one string argument, held in a private field.
/// </summary>
internal class NoteAttribute : Attribute
{
    private string v;

    public NoteAttribute(string v)
    {
        this.v = v;
    }
}
