/// <summary>
/// User log kinds written by the user screens; the number is stored as LogTypeId, from 1.
/// </summary>
public enum LogTypes
{
    Account = 1,
    Delete,
    Edit,
    Insert
}
