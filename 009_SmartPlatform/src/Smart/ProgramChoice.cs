namespace Smart;

/// <summary>
/// All = 0 is the default, so an unset choice includes both systemic and non-systemic programs.
/// </summary>
public enum ProgramChoice
{
    All,
    Systemic,
    Program
}
