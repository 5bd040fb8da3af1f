/// <summary>
/// Ways a request action is carried out; none is the default.
/// </summary>
public enum ActType
{
    none = 0,
    Inline = 1,
    Page = 2,
    Refresh = 3,
    Action = 4,
    Dialog = 5,
    Quick = 6,
    ShortCode = 7,
    Themes = 8
}
