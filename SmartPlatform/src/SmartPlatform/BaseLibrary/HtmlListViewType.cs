/*
 * Names eight list view layouts; Text_Image is zero and so the default layout.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlListViewType
    {
        Text_Image,

        Image_Text,

        Big_Image,

        Medias_List,

        NoContainer,
        Icon,
        ListViewInlineBasicLinks,
        ThumbnailLink
    }
}
