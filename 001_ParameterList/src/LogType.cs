/// <summary>
/// Log severity; the values are not consecutive.
/// </summary>
public enum LogType
{
    CriticalError = 0,
    Error = 1,
    Warning = 2,
    Information = 3,
    Debug = 5,
    Success = 8
}
