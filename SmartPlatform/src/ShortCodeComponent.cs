/// <summary>
/// Reads properties of RunOption.ItemRoot for a component short code, with the action lowercased so
/// matching ignores case. When ItemRoot is null, every action, including help, gives an
/// InvalidShortCode result.
/// </summary>
internal static class ShortCodeComponent
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var Item = RunOption.ItemRoot;
        if (Item is not null)
        {
            switch (Action.ToLower())
            {
                case "help":
                    // Help returns an empty result here instead of a list of keys.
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
                    // The item's own Action text is run back through ShortCodes.Compile with the
                    // current data row, so short codes nested inside it are expanded before the
                    // result is returned.
                    return new FunctionResult(ShortCodes.Compile(User, RunOption, Item.Action, DataRow, BaseDetail, 0, false));
                case "itemplaceholder":
                case "placeholder":
                    return new FunctionResult(Item.ItemPlaceHolder.ToString());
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
