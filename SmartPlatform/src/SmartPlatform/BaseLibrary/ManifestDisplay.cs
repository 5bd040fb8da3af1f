/*
 * Names four display modes; fullscreen is zero and so the default value.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum ManifestDisplay
    {
        fullscreen,

        standalone,

        minimal_ui,

        browser
    }
}
