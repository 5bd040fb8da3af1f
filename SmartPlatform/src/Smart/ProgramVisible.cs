/*
 * Program visibility filters that include several aliases.
 */
namespace Smart;

public enum ProgramVisible
{
    All,
    Visible,
    Hidden,
    AllPrograms,
    Both,
    /// <summary>
    /// Hide, InSystem and Show reuse the values 2, 0 and 1. Invisible restarts the numbering at 7,
    /// and design jumps to 17.
    /// </summary>
    Hide = Hidden,
    InSystem = All,
    Invisible = 7,
    Messages,
    NoErrors,
    NoMatter,
    NoVisible,
    Normal,
    Password,
    Public,
    Result,
    Show = Visible,
    design = 17,
    rev,
    Everything
}
