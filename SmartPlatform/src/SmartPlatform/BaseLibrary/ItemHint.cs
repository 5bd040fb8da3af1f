/*
 * Names three item hints; Global is zero and so the default hint.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum ItemHint
    {
        Global,

        IsRequired,
        DEFAULT
    }
}
