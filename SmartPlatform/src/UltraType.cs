/// <summary>
/// Block tags of the ultra code ([IF]...[/IF] and so on). The names are the tag words, so they
/// stay upper case. UltraCodes.Items is sorted by this enum, so the order below is the order in
/// which tags are registered and searched; NONE is 0 and has no markers. CATCH, DO and FINALLY are
/// parts inside other blocks and have no entry of their own.
/// </summary>
public enum UltraType
{
    NONE,
    IF,
    SECTION,
    FUNCTION,
    FOR,
    WHILE,
    DETAIL,
    CASE,
    GRAPH,
    NOTE,
    RAW,
    TRY,
    PAGE,
    PLATFORM,
    MATH,
    DATABASE,
    ELEMENT,
    CATCH,
    DO,
    FINALLY
}
