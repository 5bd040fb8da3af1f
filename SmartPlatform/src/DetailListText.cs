/// <summary>
/// The .ini and XML forms of a DetailList that pages load and save in place:
/// Info.LoadFromText(User, RunOption, Text), List.LoadFromXml(Text, IgnoreCase, IgnoreMarkSigh) and
/// List.SaveToText(User, RunOption). The reading and writing is DetailCompiler's; a "[Section]" or
/// an XML element with children becomes an item whose Detail holds its entries.
/// </summary>
public static class DetailListText
{
    public static void LoadFromText(this DetailList List, AdvUser User, RunOption RunOption, string Text)
    {
        using (DetailCompiler Result = DetailCompiler.LoadFromText(User, RunOption, Text))
            Fill(List, Result);
    }

    public static void LoadFromXml(this DetailList List, string Text, bool IgnoreCase, bool IgnoreMarkSigh)
    {
        using (DetailCompiler Result = DetailCompiler.LoadFromXml(Text, IgnoreCase, IgnoreMarkSigh))
            Fill(List, Result);
    }

    public static ActionResult SaveToText(this DetailList List, AdvUser User, RunOption RunOption)
    {
        return DetailCompiler.SaveToText(User, RunOption, List);
    }

    /// <summary>
    /// A name read again replaces the earlier value, as in the text itself.
    /// </summary>
    private static void Fill(DetailList List, JsonList Source)
    {
        if (List == null || Source == null)
            return;

        foreach (JsonItem Item in Source)
        {
            if (Item == null)
                continue;

            DetailItem Detail = List.AddReplace(Item.Name, Item.Value);
            if (Item.Items != null)
            {
                Detail.Detail = new DetailList();
                Fill(Detail.Detail, Item.Items);
            }
        }
    }
}
