/// <summary>
/// Where the ultra compiler reads its values from; DataBase is 0 and the default.
/// </summary>
public enum UltraSourceData
{
    DataBase,
    Detail,
    Function
}
