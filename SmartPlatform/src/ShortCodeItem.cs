/// <summary>
/// Reads properties of RunOption.DrawOption.Item, the item currently being drawn, with the same
/// aliases as the component short codes except for the placeholder keys. The action is lowercased,
/// so matching ignores case. A null item makes every action return InvalidShortCode.
/// </summary>
internal static class ShortCodeItem
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // This reads the draw option's item, not RunOption.ItemRoot, so inside a nested item the
        // values can differ from the component short codes.
        var Item = RunOption.DrawOption.Item;
        if (Item is not null)
        {
            switch (Action.ToLower())
            {
                case "help":
                    return new FunctionResult();
                case "id":
                case "itemid":
                    return new FunctionResult(Item.Id.ToString());
                case "name":
                case "itemname":
                    return new FunctionResult(Item.ItemName);
                case "code":
                case "itemcode":
                    return new FunctionResult(Item.ItemCode);
                case "fieldname":
                    return new FunctionResult(Item.FieldName);
                case "title":
                case "itemtitle":
                    return new FunctionResult(Item.Title.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                case "image":
                case "itemimage":
                    return new FunctionResult(Item.Image.ToString());
                case "ultra":
                case "itemultra":
                    return new FunctionResult(Item.Ultra.ToString());
                case "action":
                case "itemaction":
                    return new FunctionResult(ShortCodes.Compile(User, RunOption, Item.Action, DataRow, BaseDetail, 0, false));
                default:
                    return new FunctionResult(ResultType.InvalidShortCode, Action);
            }
        }
        else
        {
            return new FunctionResult(ResultType.InvalidShortCode, Action);
        }
    }
}
