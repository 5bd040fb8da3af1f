/*
 * Declares label kinds as implicit values from 0; H1 through i take 1 to 10.
 */
namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Mixed-case names are kept as they are; Label is 0.
    /// </summary>
    public enum HtmlLabelType
    {
        Label,

        H1,

        h2,

        h3,

        h4,

        h5,

        h6,

        p,

        Strong,

        Span,

        i,
        BUTTON,
        Button,
        Comment,
        Default,
        Div,
        /// <summary>
        /// H3 is 16, a separate member from h3 at 3; BUTTON and Button are likewise 11 and 12.
        /// </summary>
        H3,
        Header,
        HtmlLabel,
        Image,
        None,
        Normal,
        Option,
        Select,
        Small,
        SpanText,
        Text,
        right,
        Bold,
        Phrases
    }
}
