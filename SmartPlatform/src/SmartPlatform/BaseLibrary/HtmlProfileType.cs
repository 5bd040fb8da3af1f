/*
 * Names two profile layouts; WithOutPicture is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlProfileType
    {
        WithOutPicture,

        WithInPicture
    }
}
