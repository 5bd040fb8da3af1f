// ReSharper disable once CheckNamespace
#pragma warning disable IDE1006

#pragma warning disable CS8618

// ReSharper disable TooWideLocalVariableScope
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable ArrangeObjectCreationWhenTypeEvident
// ReSharper disable MemberHidesStaticFromOuterClass
internal static class ManageRepositoryHistory
{
    private static string BaseUrl = "/admin/repository/history/";

    /// <summary>
    /// ارائه سابقه مخزن
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Each known action goes to its own view, and the result of that view is returned
        // unchanged.
        var action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (action)
        {
            // -----------------------------------
            case "business":
                // کسب و کار
                return Business(User, RunOption, BaseDetail);


            case "platform":
                // پلتفرم
                return Platform(User, RunOption, BaseDetail);


            case "plugin":
                // افزونه
                return Plugin(User, RunOption, BaseDetail);


            case "program":
                // برنامه
                return Program(User, RunOption, BaseDetail);
        }


        // Unknown or empty actions get a bare success result with no page.
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// کسب و کار
    /// </summary>
    public static ActionResult Business(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Returns a bare success result with no content.
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// پلتفرم
    /// </summary>
    public static ActionResult Platform(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Returns a bare success result with no content.
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// افزونه ها
    /// </summary>
    public static ActionResult Plugin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Returns a bare success result with no content.
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// برنامه ها
    /// </summary>
    public static ActionResult Program(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Returns a bare success result with no content.
        return new ActionResult(ResultType.Success);
    }
}
