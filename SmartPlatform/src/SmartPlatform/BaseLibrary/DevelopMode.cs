/*
 * Names seven development modes; None is first, so an unset value reads as None.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DevelopMode
    {
        None,
        Develop,
        Debug,
        Design,
        AllowAll,
        Browser,
        View
    }
}
