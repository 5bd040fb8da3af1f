/// <summary>
/// 
/// </summary>
public class UserPermission : AdvBase
{
    /// <summary>
    /// 
    /// </summary>
    public readonly int PermissionId;
    /// <summary>
    /// 
    /// </summary>
    public string PermissionCode;
    /// <summary>
    /// 
    /// </summary>
    public int UserId { get; set; }
    /// <summary>
    /// 
    /// </summary>
    public bool CanUse { get; set; }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="PermissionId"></param>
    public UserPermission(int PermissionId)
    {
        // Only the id is set here; PermissionCode stays null, UserId stays 0 and CanUse stays
        // false.
        this.PermissionId = PermissionId;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Base"></param>
    public UserPermission(DetailList Base)
    {

        // A missing key or unparsable text leaves PermissionId at 0.
        if (Base["PermissionId"] != null)
            int.TryParse(Base["PermissionId"].ToString(), out this.PermissionId);

        if (Base["PermissionCode"] != null)
            PermissionCode = Base["PermissionCode"].ToString();

        // A UserId value that fails to parse is skipped, so UserId keeps its earlier value.
        if (Base["UserId"] != null)
        {
            if (int.TryParse(Base["UserId"].ToString(), out int UserId))
                this.UserId = UserId;
        }
        // GroupId is stored in UserId too and is read after it, so with UserId "5" and GroupId "9"
        // the result is 9.
        if (Base["GroupId"] != null)
        {
            if (int.TryParse(Base["GroupId"].ToString(), out int GroupId))
                this.UserId = GroupId;
        }
        // A missing CanUse key leaves CanUse false.
        if (Base["CanUse"] != null)
            CanUse = Code.CheckBoolean(Base["CanUse"].ToString());

    }
}
