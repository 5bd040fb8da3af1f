/*
 * Registration states; None is 0, the default.
 */
namespace Smart;

public enum RegisterType
{
    None,
    unKnown,
    Registered,
    UnRegistered,
    Expired
}
