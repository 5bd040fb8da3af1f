/// <summary>
/// Kinds of user log entries. The number is stored as LogTypeId, and the UserLogTypes table is
/// filled from this enum (id = value, name = member name), so values must stay fixed. Login = 1
/// and Logout = 2 are the ids SpInsertUserLogs reacts to; ConfirmEmail = 8 and UpdateUser = 14 are
/// the ids that the account code writes as numbers. The ids in between (13 is the one-time
/// password login) have no member here; the other members count on from 15.
/// </summary>
public enum UserLogType
{
    Unknown = 0,
    Login = 1,
    Logout = 2,
    ConfirmEmail = 8,
    UpdateUser = 14,
    Account = 15,
    Active = 16,
    AddUser = 17,
    ChangePassword = 18,
    DeactiveMe = 19,
    Delete = 20,
    DeleteData = 21,
    DeleteMe = 22,
    Edit = 23,
    EditUser = 24,
    Insert = 25,
    InsertData = 26,
    InsertUser = 27,
    NewUser = 28,
    Register = 29,
    RequestPassword = 30,
    RequestRecoveryMobile = 31,
    UpdateData = 32,
    UpdateUserLoginType = 33,
    WrongLogin = 34
}
