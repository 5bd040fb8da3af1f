/// <summary>
/// Six file kinds numbered one to six; JavaScript and Javascript are separate values.
/// </summary>
public enum AdvFileType
{
    Platform = 1,
    Themes = 2,
    JavaScript = 3,
    User = 4,
    File = 5,
    Javascript = 6
}
