/// <summary>
/// Tags where a value came from; Parameters checks items against Input and Temp.
/// </summary>
public enum DataSource
{
    Normal = 0,
    Variable = 1,
    Input = 2,
    Temp = 3,
    Action = 4,
    Application = 5,
    Argument = 6,
    Client = 7,
    Command = 8,
    Json = 9,
    Local = 10,
    Medium = 11,
    Program = 12,
    QueryString = 13,
    Static = 14,
    Web = 15
}
