/// <summary>
/// Renders an object through an HTML template chosen by its ObjectStructure value: after
/// LoadAndAction, it looks for that name with ".htm" under the platform's DataShow pages path. When
/// the file exists, it compiles the file against ObjectQuery; otherwise it appends a
/// template-not-found message. In both cases the result goes to UltraPage.Show.
/// </summary>
internal static class ObjectTheme
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, DetailList BaseDetail)
    {
        ActionResult TmpResult;
        string Action;

        TmpResult = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail, out Action);
        if (TmpResult != null)
            return TmpResult;

        using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail))
        {
            string TfTemplate = Application.DefaultPlatformUrl + "Pages/Object/DataShow/" + RunOption.Object.ObjectStructure + ".htm";
            if (Application.Files.Exists(User, RunOption, TfTemplate))
                Result.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.ObjectQuery, new ActionResult(Application.Files.ReadText(User, RunOption, TfTemplate))));
            else
                Result.Append(new ActionResult(User.Message(Messages.ErrorFindTemplete)));

            return UltraPage.Show(User, RunOption, Object, Result, BaseDetail);
        }
    }
}
