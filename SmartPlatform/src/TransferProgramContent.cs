
/// <summary>
/// Imports the program contents section: each child item is loaded into a ProgramContent, saved,
/// and its save result is recorded under the content name. The combined result is returned, and a
/// null section gives an empty result.
/// </summary>
internal static class TransferProgramContent
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults Results = new SqlResults();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                using (ProgramContent Records = ProgramContentHandler.LoadFromJson(User, RunOption, Item.Items, out _))
                {
                    Results.Add(Records.ContentName, ProgramContentHandler.Save(User, RunOption, Records));
                }
            }
        }
        return new SqlResult(Results.ResultType, Results.Note);
    }
}
