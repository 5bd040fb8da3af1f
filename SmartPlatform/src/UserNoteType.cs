/// <summary>
/// Kind of a user note; None is 0.
/// </summary>
public enum UserNoteType
{
    None,
    ClipBoard,
    NA,
    Null,
    ObjectDetail,
    StickyNote,
    Unknown
}
