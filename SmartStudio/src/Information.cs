// Source Version F012D882D5B896404E19280B7933CDCC
public class Information
{
    /// <summary>
    /// Hands the call straight to ProgramManager.Request and returns its result unchanged; User is
    /// declared nullable.
    /// </summary>
    public static ProgramBase Request(AdvUser? User, RunOption RunOption, Parameters BaseDetail)
    {
        ProgramBase SelectProgram = ProgramManager.Request(User, RunOption, BaseDetail);
        return SelectProgram;
    }
}
