/*
 * Names two label-value layouts: Horizontal at zero, the default, and Vertical.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlLabelValueType
    {
        Horizontal,

        Vertical
    }
}
