
/// <summary>
/// Imports the program defaults section: each child item is loaded into a ProgramDefault, saved,
/// and its save result is recorded under the default code. The combined result is returned, and a
/// null section gives an empty result.
/// </summary>
internal static class TransferProgramDefault
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults Results = new SqlResults();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                using (ProgramDefault Records = ProgramDefaultHandler.LoadFromJson(User, RunOption, Item.Items, out _))
                {
                    Results.Add(Records.DefaultCode, ProgramDefaultHandler.Save(User, RunOption, Records));
                }
            }
        }
        return new SqlResult(Results.ResultType, Results.Note);
    }
}
