/// <summary>
/// Origin of an entry; Parameters treats Input and Temp entries specially when copying.
/// </summary>
public enum DataSource
{
    Normal = 0,
    Variable = 1,
    Input = 2,
    Temp = 3
}
