/*
 * Filters for choosing which programs apply; All is 0.
 */
namespace Smart;

public enum ProgramChoice
{
    All,
    Systemic,
    Program,
    ActiveOnly,
    App,
    Browse,
    Default,
    DisableAsNone,
    IncludeProgram,
    Member,
    Multi,
    MultiSite,
    NoChoice,
    NoMatter,
    None,
    OnlyProgram,
    Possible,
    Relative,
    /// <summary>
    /// Select is an alias with Program's value, 2. User is pinned to 19, so Yes is 20 and
    /// Everything is 23.
    /// </summary>
    Select = Program,
    User = 19,
    Yes,
    accept,
    user_source,
    Everything
}
