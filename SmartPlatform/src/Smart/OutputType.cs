/*
 * Output formats; Text is 0 and so the default.
 */
namespace Smart;

public enum OutputType
{
    Text,
    Json
}
