/// <summary>
/// User log kinds written by the user manager; the number is stored as LogTypeId, from 1.
/// </summary>
public enum ActUserLogType
{
    DeactiveMe = 1,
    DeleteMe,
    InsertUser,
    NewUser,
    UpdateUser,
    UpdateUserLoginType
}
