/*
 * Kinds of program content, from ReleaseNote (0) to WebPage.
 */
namespace Smart;

public enum ProgramContentType
{
    ReleaseNote,
    TipsAndTrikes,
    Text,
    WebPage,
}
