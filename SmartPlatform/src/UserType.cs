/// <summary>
/// Model of a user account. User is 1, the value that the user counts select (UserModel=1).
/// </summary>
public enum UserType
{
    User = 1
}
