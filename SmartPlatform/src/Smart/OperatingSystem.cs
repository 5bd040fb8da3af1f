/*
 * Operating systems the platform can tell apart; Web is 0.
 */
namespace Smart;

public enum OperatingSystem
{
    Web, Windows, iOS, Android, Linux, None
}
