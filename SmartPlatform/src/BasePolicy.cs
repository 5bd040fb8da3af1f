
/// <summary>
/// Policy base holding a permission id, a permission code and a CanUse flag; the two-argument
/// constructor leaves PermissionCode unset.
/// </summary>
public abstract class BasePolicy : Disposable
{
    public int ProgramPermissionId { get; set; }

    public string PermissionCode { get; set; }

    public bool CanUse { get; set; }

    public BasePolicy()
    {
    }

    public BasePolicy(int ProgramPermissionId, bool CanUse)
    {
        this.ProgramPermissionId = ProgramPermissionId;
        this.CanUse = CanUse;
    }
}
