/// <summary>
/// Account events logged for a user; the number is stored as LogTypeId, from 1.
/// </summary>
public enum UserLogEventType
{
    ChangePassword = 1,
    RequestPassword,
    RequestRecoveryMobile
}
