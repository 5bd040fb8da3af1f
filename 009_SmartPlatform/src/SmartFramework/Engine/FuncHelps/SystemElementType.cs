namespace SmartFramework.Engine.FuncHelps
{
    /// <summary>
    /// Numbering starts at 101, so default(SystemElementType), which is 0, is not a named member.
    /// 111 is unused, so LinkIcon (110) is followed by LabelError (112).
    /// </summary>
    public enum SystemElementType
    {
        Directory = 101,
        Toggle = 102,
        Sidebar = 103,
        SideMenu = 104,
        PropertySheet = 105,
        Profile = 106,
        ErrorPage = 107,
        WarningPage = 108,
        NotePage = 109,
        LinkIcon = 110,
        /// <summary>
        /// 111 is skipped. A cast of 111 gives an unnamed value, and Enum.IsDefined returns false
        /// for it.
        /// </summary>
        LabelError = 112,
        Resource = 113,
        Design = 114,
        EmptyState = 115,
        StepPage = 116,
        Notification = 117,
        Kanban = 118,
        KanbanColumn = 119,
        Panel = 120,
        Timeline = 121
    }
}
