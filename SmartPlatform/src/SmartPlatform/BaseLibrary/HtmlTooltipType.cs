/*
 * Names two hint styles: Tooltip at zero, the default, and PopOver.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTooltipType
    {
        Tooltip,

        PopOver
    }
}
