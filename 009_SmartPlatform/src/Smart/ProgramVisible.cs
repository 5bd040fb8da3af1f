namespace Smart;

/// <summary>
/// All = 0 is the default, so an unset filter covers both visible and hidden programs.
/// </summary>
public enum ProgramVisible
{
    All,
    Visible,
    Hidden,
    AllPrograms,
    Both,
    Hide,
    InSystem,
    Invisible,
    Messages,
    NoErrors,
    NoMatter,
    NoVisible,
    Normal,
    Password,
    Public,
    Result,
    Show,
    design,
    rev,
    Everything
}
