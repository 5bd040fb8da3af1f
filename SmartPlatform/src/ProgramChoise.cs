/// <summary>
/// A three-way choice of All, Systemic or Program, numbered 0 to 2.
/// </summary>
public enum ProgramChoise
{
    All = 0
    , Systemic = 1
    , Program = 2
}
