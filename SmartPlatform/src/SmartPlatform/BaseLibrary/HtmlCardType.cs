/*
 * Names sixteen card layouts numbered zero to fifteen in declaration order; Card, not the Default
 * member at six, is zero and so the default value.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlCardType
    {
        Card,

        NoContainer,

        Custom,

        CustomNoContainer,
        Badge,
        Container,
        Default,
        Description,
        Fielset,
        Float,
        Genre,
        Medium,
        Normal,
        Replace,
        Shadow,
        card
    }
}
