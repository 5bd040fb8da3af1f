using SmartPlatform;

/// <summary>
/// کدهای کوتاه کاربر
/// </summary>
public class ShortUser
{
}
