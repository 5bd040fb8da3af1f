/*
 * Declares layout element kinds with explicit values that run one by one from 201 (VerticalLayout)
 * to 243 (Columns), with no gaps or repeats.
 */
namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values start at 201, so low numbers match no member.
    /// </summary>
    public enum LayoutElementType
    {
        VerticalLayout = 201,

        HorizontalLayout = 202,

        NoteLayout = 203,
        Action = 204,
        ActionBar = 205,
        ActionLayout = 206,
        /// <summary>
        /// Actionlayout at 207 and ActionLayout at 206 differ only in case but are distinct values.
        /// </summary>
        Actionlayout = 207,
        Block = 208,
        Board = 209,
        BoxPanel = 210,
        Card = 211,
        Cell = 212,
        Column = 213,
        Columns2 = 214,
        Container = 215,
        ContentBox = 216,
        ContentPane = 217,
        DashboardBoard = 218,
        Frame = 219,
        Group = 220,
        Label = 221,
        Layout = 222,
        Layout101 = 223,
        Layout4x8 = 224,
        NavigateList = 225,
        NormalLayout = 226,
        Page = 227,
        PageSplit = 228,
        PlatformWeblog = 229,
        Row = 230,
        SPLIT = 231,
        Section = 232,
        SectionRowButton = 233,
        Sequence = 234,
        Split = 235,
        Split12 = 236,
        StackedComponent = 237,
        SystemLog = 238,
        Table = 239,
        TitleEmptyButtons = 240,
        Transparent = 241,
        VerticalFlexLayout = 242,
        /// <summary>
        /// A new member needs the next free explicit value, 244; reusing one would make two names
        /// share a number.
        /// </summary>
        Columns = 243,
    }
}
