/*
 * Declares section kinds as implicit values from 0, each one above the previous, ending with
 * Setting at 29.
 */
namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Section is 0 and the default variant.
    /// </summary>
    public enum HtmlSectionType
    {
        Section,

        NoTag,

        NoContainer,

        Condition,

        Dataset,
        AppBar,
        Child,
        Content,
        Default,
        Division,
        FlexRow,
        Frame,
        Header,
        If,
        LeftAndRignt,
        List,
        Normal,
        Repeater,
        Replace,
        TableList,
        TitleRow,
        VisibleArray,
        Wrapper,
        Zone1,
        /// <summary>
        /// section at 24 is a separate member from Section at 0, differing only in case.
        /// </summary>
        section,
        subSection,
        ul,
        x3,
        Ncondition,
        Setting
    }
}
