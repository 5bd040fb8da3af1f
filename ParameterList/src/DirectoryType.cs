/// <summary>
/// Three directory kinds, Files, Themes and Secure, numbered zero to two.
/// </summary>
public enum DirectoryType
{
    Files = 0,
    Themes = 1,
    Secure = 2
}
