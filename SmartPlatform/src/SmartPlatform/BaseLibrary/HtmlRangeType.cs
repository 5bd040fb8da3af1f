/*
 * Names two range input styles: Normal at zero, the default, and Star.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlRangeType
    {
        Normal,

        Star
    }
}
