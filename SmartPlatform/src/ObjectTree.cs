/// <summary>
/// Draws an object as a tree. After the shared base-action and LoadAndAction step, it runs the
/// object's query with short codes compiled and binds the rows to a Tree item. It then copies
/// options, events and display attributes from the object onto that item. The tree markup is used
/// as the object's template only when no ObjectValue is set. Fewer than two items or an empty
/// result returns an error note instead of the page.
/// </summary>
public static class ObjectTree
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, DetailList BaseDetail)
    {
        ActionResult TmpResult;
        string Action;

        Object.BaseActions.Add("search", true);
        Object.BaseActions.Add("export", true);
        Object.BaseActions.Add("print", true);
        // Unlike report objects, the filter action is registered as disabled for trees.
        Object.BaseActions.Add("filter", false);

        TmpResult = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail, out Action);
        if (TmpResult != null)
            return TmpResult;

        using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail))
        {
            // At least two items are required; with fewer, an error note titled by ObjectTitle is
            // returned instead of the page.
            if (RunOption.Object.Items.Count < 2)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

            // The query runs with a Program-sourced SqlOption, and the option, the tree item and
            // its data are all released together when the block ends.
            using (SqlOption NoDebug = new SqlOption(SqlSource.Program))
            using (AdvObjectItem TreeItem = new AdvObjectItem("Tree", ComponentType.Tree))
            using (AdvData TreeData = TreeItem.Data = User.Query(RunOption).ExecSQL(User, RunOption, NoDebug, ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail)))
            {
                // The option keys "Title", "value" and "ParentId" map to the tree's Title, Value
                // and ParentId attributes, and each is copied only when present.
                if (RunOption.Object.Options["Title"] != null)
                    TreeItem.AddAttribute(ItemAttribute.Title, RunOption.Object.Options["Title"].ToString());
                if (RunOption.Object.Options["value"] != null)
                    TreeItem.AddAttribute(ItemAttribute.Value, RunOption.Object.Options["value"].ToString());
                if (RunOption.Object.Options["ParentId"] != null)
                    TreeItem.AddAttribute(ItemAttribute.ParentId, RunOption.Object.Options["ParentId"].ToString());

                // No rows means nothing to draw, so an empty-data note is returned.
                if (TreeItem.Data.Empty())
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail), User.Message(Messages.ErrorEmptyData), "", "", "");

                if (RunOption.CheckEvent(ObjectEvent.OnDrawRow))
                    TreeItem.AddEvent(ItemEvent.OnDrawRow, RunOption.GetEvent(ObjectEvent.OnDrawRow).ToString());

                if (RunOption.CheckEvent(ObjectEvent.OnNoSection))
                    TreeItem.AddEvent(new AdvObjectItemEvent(RunOption.Object.Options[ObjectEvent.OnNoSection.ToString()]));

                if (RunOption.CheckEvent(ObjectEvent.OnClick))
                    TreeItem.AddEvent(ItemEvent.OnClick, RunOption.GetEvent(ObjectEvent.OnClick));

                if (RunOption.CheckAttribute(ObjectAttribute._IsMultiLine))
                    TreeItem.AddAttribute(ItemAttribute._IsMultiLine, RunOption.GetAttribute(ObjectAttribute._IsMultiLine));
                if (RunOption.CheckAttribute(ObjectAttribute._ResponsiveType))
                    TreeItem.AddAttribute(ItemAttribute._ResponsiveType, RunOption.GetAttribute(ObjectAttribute._ResponsiveType));
                // _EmptyCount is copied only when _IsEmptyRow is present.
                if (RunOption.CheckAttribute(ObjectAttribute._IsEmptyRow))
                {
                    TreeItem.AddAttribute(ItemAttribute._IsEmptyRow, RunOption.GetAttribute(ObjectAttribute._IsEmptyRow));
                    if (RunOption.CheckAttribute(ObjectAttribute._EmptyCount))
                        TreeItem.AddAttribute(ItemAttribute._EmptyCount, RunOption.GetAttribute(ObjectAttribute._EmptyCount));
                }
                if (RunOption.CheckAttribute(ObjectAttribute._MinimumRow))
                    TreeItem.AddAttribute(ItemAttribute._MinimumRow, RunOption.GetAttribute(ObjectAttribute._MinimumRow));
                if (RunOption.CheckAttribute(ObjectAttribute.IsShowHeader))
                    TreeItem.AddAttribute(ItemAttribute.IsShowHeader, RunOption.GetAttribute(ObjectAttribute.IsShowHeader));
                if (RunOption.CheckAttribute(ObjectAttribute.IsShowFooter))
                    TreeItem.AddAttribute(ItemAttribute.IsShowFooter, RunOption.GetAttribute(ObjectAttribute.IsShowFooter));
                else
                    TreeItem.AddAttribute(ItemAttribute.IsShowFooter, TreeItem.CheckEvent(ObjectEvent.OnPaging));
                if (RunOption.CheckAttribute(ObjectAttribute.IsSelectColumn))
                    TreeItem.AddAttribute(ItemAttribute.IsSelectColumn, RunOption.GetAttribute(ObjectAttribute.IsSelectColumn));

                // When ObjectValue is empty, the compiled tree becomes the object's ObjectValue,
                // which the next step compiles as its template. A non-empty ObjectValue is used as
                // it is, and the tree item is never compiled.
                if (RunOption.Object.ObjectValue.Length == 0)
                    RunOption.Object.ObjectValue = ElementCompiler.Compile(User, RunOption, TreeItem, RunOption.DrawOption, BaseDetail);

                Result.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
            }

            return UltraPage.Show(User, RunOption, Object, Result, BaseDetail);
        }
    }
}
