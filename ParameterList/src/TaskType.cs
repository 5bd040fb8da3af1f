/// <summary>
/// Eleven numbered task kinds, from None at zero to Command at ten.
/// </summary>
public enum TaskType
{
    None = 0,
    Application = 1,
    Business = 2,
    Platform = 3,
    Plugin = 4,
    Static = 5,
    DataBase = 6,
    Object = 7,
    Program = 8,
    ActionButton = 9,
    Command = 10
}
