/*
 * Names three data set renderings; NoTag, not DataSet, is zero and the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDataSetType
    {
        NoTag,

        DataSet,

        NoContainer
    }
}
