/*
 * Names fifteen frame renderings; IFrame, Embed and Object each have a NoContainer variant, and
 * Platform is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlFrameType
    {
        Platform,

        PlatformToTag,

        NoContainer,

        NoTag,

        IFrame,

        IFrameNoContainer,

        Embed,

        EmbedNoContainer,

        Object,

        ObjectNoContainer,
        Child4,
        ContainerFluid,
        Main,
        Normal,
        Page
    }
}
