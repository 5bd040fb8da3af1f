/// <summary>
/// Sign-in state of a user, kept in the token by name; None is 0.
/// </summary>
public enum UserStatus
{
    None,
    NotLogin,
    Login,
    Verification
}
