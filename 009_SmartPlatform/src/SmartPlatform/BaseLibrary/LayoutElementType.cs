namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values start at 201, so low numbers match no member.
    /// </summary>
    public enum LayoutElementType
    {
        VerticalLayout = 201,

        HorizontalLayout = 202,

        NoteLayout = 203
    }
}
