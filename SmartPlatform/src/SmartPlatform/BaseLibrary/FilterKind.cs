/*
 * Names two filter kinds with explicit values one and five; zero matches neither.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FilterKind
    {
        Button = 1,
        Custom = 5
    }
}
