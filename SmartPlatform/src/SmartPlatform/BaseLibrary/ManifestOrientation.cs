/*
 * Names nine orientations; any is zero and the default, while None sits last at eight.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum ManifestOrientation
    {
        any,

        natural,

        landscape,

        landscape_primary,

        landscape_secondary,

        portrait,

        portrait_primary,

        portrait_secondary,
        None
    }
}
