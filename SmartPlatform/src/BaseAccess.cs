
/// <summary>
/// Holds one access record for a program object: its ids, where the access came from and at what
/// level, nullable permission flags that all start false, and optional advanced rules. Clear resets
/// the view, insert, edit and delete flags, the source, the platform marker, and the rules when
/// they are present. Print, export, IsRead, AccessLevel and SourceGroup keep their values after
/// Clear.
/// </summary>
public abstract class BaseAccess : Disposable
{
    public int ProgramAccessId { get; set; }
    public string AccessCode { get; set; }
    public int ObjectId { get; set; }
    public int ProgramId { get; set; }
    public bool IsRead { get; set; }
    public int SourceGroup { get; set; } = -1;
    public AccessSource Source { get; set; }
    public AccessLevel AccessLevel { get; set; }
    public bool SourcePlatform { get; set; }
    public bool? CanView { get; set; } = false;
    public bool? CanInsert { get; set; } = false;
    public bool? CanEdit { get; set; } = false;
    public bool? CanDelete { get; set; } = false;
    public bool? CanPrint { get; set; } = false;
    public bool? CanExport { get; set; } = false;
    public AdvRules Rules { get; set; }

    public void Clear()
    {
        CanView = false;
        Source = AccessSource.None;
        SourcePlatform = false;
        CanInsert = false;
        CanEdit = false;
        CanDelete = false;
        if (Rules != null)
        {
            Rules.Clear();
        }
    }
}
