
/// <summary>
/// Imports the permissions section: each child item is loaded into a ProgramPermission, saved
/// through its handler, and its save result is recorded under the permission name. A null section
/// returns an empty combined result.
/// </summary>
internal static class TransferPermissions
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults Results = new SqlResults();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                using (ProgramPermission Records = ProgramPermissionHandler.LoadFromJson(User, RunOption, Item.Items, out _))
                {
                    Results.Add(Records.PermissionName, ProgramPermissionHandler.Save(User, RunOption, Records));
                }
            }
        }
        return new SqlResult(Results.ResultType, Results.Note);
    }
}
