/*
 * Defines an empty internal chat element type whose constructor does nothing.
 */
namespace SmartPlatform.Objects.Element.Collection;

internal class HtmlChat
{
    public HtmlChat()
    {
    }
}
