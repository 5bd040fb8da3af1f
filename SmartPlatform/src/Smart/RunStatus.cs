namespace Smart;

public enum RunStatus
{
    /// <summary>
    /// The explicit values 0, 1 and 2 rise with severity, so OK is the default; None, the
    /// status a run starts with (RunOption), is that default.
    /// </summary>
    OK = 0, Warning = 1, Error = 2,
    None = OK, Ok = 4, Success = 5,
    Cancelled = 6,
}
