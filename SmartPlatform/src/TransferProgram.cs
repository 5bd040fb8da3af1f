
/// <summary>
/// Imports the programs section: each child item is loaded into a ProgramInfo, saved, and its save
/// result is recorded under the program name. The combined result type and note are returned, and a
/// null section gives an empty result.
/// </summary>
internal static class TransferProgram
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults Results = new SqlResults();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                using (ProgramInfo Records = ProgramHandler.LoadFromJson(User, RunOption, Item.Items, out _))
                {
                    Results.Add(Records.ProgramName, ProgramHandler.Save(User, RunOption, Records));
                }
            }
        }
        return new SqlResult(Results.ResultType, Results.Note);
    }
}
