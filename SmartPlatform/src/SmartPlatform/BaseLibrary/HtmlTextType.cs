/*
 * Names eleven text input kinds; Password at one and PASSWORD at ten are separate case-sensitive
 * members.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTextType
    {
        Text,

        Password,

        Number,

        Email,

        Url,

        Tel,

        Color,
        Int,
        Integer,
        MultiLine,
        PASSWORD
    }
}
