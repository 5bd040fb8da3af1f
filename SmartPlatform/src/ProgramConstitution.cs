using Smart;

/// <summary>
/// ProgramConstitution
/// </summary>
public class ProgramConstitution : Disposable
{
    /// <summary>
    /// ProgramConstitutionId
    /// </summary>
    public int ProgramConstitutionId { get; set; }
    /// <summary>
    /// ApplicationPermissionId
    /// </summary>
    public int ApplicationPermissionId { get; set; }
    /// <summary>
    /// ObjectId
    /// </summary>
    public int ObjectId { get; set; }
    /// <summary>
    /// ConstitutionCode
    /// </summary>
    public string ConstitutionCode { get; set; }
    /// <summary>
    /// CanView
    /// </summary>
    public bool CanView { get; set; }
    /// <summary>
    /// CanInsert
    /// </summary>
    public bool CanInsert { get; set; }
    /// <summary>
    /// CanEdit
    /// </summary>
    public bool CanEdit { get; set; }
    /// <summary>
    /// CanDelete
    /// </summary>
    public bool CanDelete { get; set; }

    /// <summary>
    /// A null Base leaves every field at its default: ids 0, code null, and all permission flags
    /// false.
    /// </summary>
    public ProgramConstitution(JsonList Base)
    {
        if (Base != null)
        {
            this.Load(Base);
        }
    }

    /// <summary>
    /// User and RunOption are accepted but unused; this behaves the same as the single-argument
    /// constructor.
    /// </summary>
    public ProgramConstitution(AdvUser User, RunOption RunOption, JsonList Base)
    {
        if (Base != null)
        {
            this.Load(Base);
        }
    }
}
