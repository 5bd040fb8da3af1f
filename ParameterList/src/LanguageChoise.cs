/// <summary>
/// Three filter choices, All, Active and DisActive, numbered zero to two.
/// </summary>
public enum LanguageChoise
{
    All = 0,
    Active = 1,
    DisActive = 2
}
