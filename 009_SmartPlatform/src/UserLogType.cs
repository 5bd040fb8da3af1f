/// <summary>
/// User log kinds; the number is stored as LogTypeId. Unknown is 0.
/// </summary>
public enum UserLogType
{
    Unknown = 0,
    Active,
    AddUser,
    ChangePassword,
    DeleteData,
    EditUser,
    InsertData,
    Login,
    Logout,
    Register,
    UpdateData
}
