
/// <summary>
/// Imports setting pages together with their items. Each page and each item is matched by its code
/// to a stored record, and when a match is found its id is reused before saving. Page and item
/// results go into one combined result, keyed by setting name and item code.
/// </summary>
internal static class TransferSettingPages
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults Results = new SqlResults();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                using (ProgramSettingPage Records = ProgramSettingPageHandler.LoadFromJson(User, RunOption, Item.Items, out _))
                {
                    // When a page with the same SettingCode is already stored, its id is copied
                    // onto the loaded page before the save.
                    ProgramSettingPage Find = ProgramSettingPageHandler.GetByCode(User, RunOption, Records.SettingCode);
                    if (Find != null)
                    {
                        Records.ProgramSettingPageId = Find.ProgramSettingPageId;
                    }
                    Results.Add(Records.SettingName, ProgramSettingPageHandler.Save(User, RunOption, Records));
                    // Items are handled only after the page has been saved, so each item takes the
                    // page's id as it stands after that save.
                    if (Records.Items != null)
                    {
                        foreach (ProgramSettingPageItem Item1 in Records.Items)
                        {
                            // An item is matched by ItemCode alone, not by ItemCode within its
                            // page.
                            ProgramSettingPageItem Find1 = ProgramSettingPageItemHandler.GetByCode(User, RunOption, Item1.ItemCode);
                            if (Find1 != null)
                            {
                                Item1.ProgramSettingPageItemId = Find1.ProgramSettingPageItemId;
                            }
                            Item1.ProgramSettingPageId = Records.ProgramSettingPageId;
                            // Item save results are added to the reported results.
                            Results.Add(Item1.ItemCode, ProgramSettingPageItemHandler.Save(User, RunOption, Item1));
                        }
                    }
                }
            }
        }
        return new SqlResult(Results.ResultType, Results.Note);
    }
}
