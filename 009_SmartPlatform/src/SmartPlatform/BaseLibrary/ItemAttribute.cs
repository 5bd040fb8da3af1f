namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Explicit values 0 to 143 run without gaps; add new ones after 143.
    /// </summary>
    public enum ItemAttribute : int
    {
        Type = 0,

        /// <summary>
        /// Underscore-prefixed attributes are grouped from 1 to 27, then again at 137 to 139.
        /// </summary>
        _CalculateWidth = 1,
        _RowStart = 2,
        _ResponsiveType = 3,

        _IsMultiLine = 4,

        _IsEmptyRow = 5,
        _EmptyCount = 6,
        _MinimumRow = 7,

        _Active = 8,

        _Target = 9,

        _CalendarType = 10,
        _CalendarMode = 11,

        _Source = 12,
        _Directory = 13,

        _Column = 14,
        _Language = 15,

        _Camera = 16,

        _Multi = 17,

        _ChartType = 18,
        _Sorting = 19,

        _TagType = 20,

        _IsPreview = 21,
        _IsPrint = 22,
        _IsExport = 23,
        _IsSearch = 24,

        _SelectThemes = 25,
        _ReportTheme = 26,

        _IsReportWaterMark = 27,

        /// <summary>
        /// The Ultra_ attributes take 28 to 63 in one block.
        /// </summary>
        Ultra_Action = 28,
        Ultra_Type = 29,
        Ultra_Target = 30,
        Ultra_Width = 31,
        Ultra_Height = 32,
        Ultra_Role = 33,
        Ultra_Title = 34,
        Ultra_Drag = 35,
        Ultra_Drop = 36,
        Ultra_Close = 37,
        Ultra_Success = 38,
        Ultra_Error = 39,
        Ultra_Change = 40,
        Ultra_Param = 41,
        Ultra_Submit = 42,
        Ultra_Popup = 43,
        Ultra_Start = 44,
        Ultra_Blur = 45,
        Ultra_Value = 46,
        Ultra_Modal = 47,
        Ultra_Field = 48,
        Ultra_Model = 49,
        Ultra_Legend = 50,
        Ultra_Align = 51,
        Ultra_Tooltips = 52,
        Ultra_Hover = 53,
        Ultra_Point = 54,
        Ultra_Grid = 55,
        Ultra_Map = 56,
        Ultra_Shift = 57,
        Ultra_Result = 58,
        Ultra_Language = 59,
        Ultra_Disabled = 60,
        Ultra_Before = 61,
        Ultra_Extend = 62,
        Ultra_Next = 63,

        Form_Action = 64,

        Directory = 65,
        Accept = 66,
        InputMode = 67,

        ColCount = 68,
        RowCount = 69,
        IsPaging = 70,
        PagingCount = 71,
        PagingUrl = 72,
        IsShowFooter = 73,

        GridTag = 74,
        RowTag = 75,
        CellTag = 76,

        EmptyOption = 77,
        EmptyTitle = 78,
        EmptyValue = 79,

        Title = 80,
        Value = 81,
        Icon = 82,
        Location = 83,
        Ultra = 84,
        Footer = 85,
        Attributes = 86,
        Condition = 87,
        SelectIndex = 88,
        AutoComplete = 89,
        IsShowSearch = 90,
        IsShowReset = 91,
        ResetTitle = 92,
        UltraSelect = 93,
        Modal = 94,
        ParentId = 95,
        IsSelectColumn = 96,
        IsShowHeader = 97,
        PagingTarget = 98,

        /// <summary>
        /// The Class attributes take 99 to 108 in one block.
        /// </summary>
        ClassContainer = 99,
        ClassLink = 100,
        ClassTitle = 101,
        ClassNote = 102,
        ClassMessage = 103,
        ClassHeader = 104,
        ClassFilter = 105,
        ClassGroup = 106,
        ClassBody = 107,
        ClassFooter = 108,

        Color = 109,
        SectionTag = 110,
        HasSecond = 111,
        Parent = 112,
        Active = 113,
        Selectable = 114,
        IsParent = 115,

        Data_Index = 116,

        Naming = 117,
        Width = 118,
        Height = 119,
        Group = 120,
        IsSelectParent = 121,

        Download = 122,
        MaxLength = 123,
        MinLength = 124,
        MaxValue = 125,
        MinValue = 126,
        AutoTabIndex = 127,

        Focus_Visible = 128,

        SelectMode = 129,
        DropMode = 130,
        SuggestMode = 131,

        MaxSize = 132,
        GroupTag = 133,
        SuggestLoad = 134,
        Base = 135,

        SkeletonType = 136,

        /// <summary>
        /// These values continue after 136 rather than joining the first underscore block.
        /// </summary>
        _DataSet = 137,
        _TableIndex = 138,
        _TimeMode = 139,
        Data_Select = 140,

        Rel = 141,

        FromValue = 142,
        ToValue = 143
    }
}
