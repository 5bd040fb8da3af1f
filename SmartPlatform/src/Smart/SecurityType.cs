/*
 * Security levels from 1 to 9. There is no zero, so default(SecurityType) is unnamed.
 */
namespace Smart;

/// <summary>
/// شاخص امنیت 
/// </summary>
public enum SecurityType
{
    High = 1,
    Normal = 2,
    Base = 3,
    Login = 4,
    None = 5,
    Write = 6,
    PageOpen = 7,
    Service = 8,
    NoCheckin = 9,
}
