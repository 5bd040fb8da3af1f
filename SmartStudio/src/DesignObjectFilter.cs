/// <summary>
/// Registers the Filter design type with no structures and an icon path, and routes every structure
/// value, including an unknown one, to ShowFilter.
/// </summary>
internal class DesignObjectFilter : DesignObject
{
    public DesignObjectFilter()
    {
        DesignItem i = DesignObjects.Add(UltraObjectType.Filter, Draw, "E9B6498C-6346-497F-A7BF-988D71C71E26", 6);
        // Among the design types shown, only Filter sets ObjectIcon; the others leave it null.
        i.ObjectIcon = "/themes/base/svg/filter.svg";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        ///Draw
        switch (Object.ObjectStructure.ToLower())
        {
            case "showfilter": return ShowFilter(User, RunOption, Object, BaseDetail);
            default: return ShowFilter(User, RunOption, Object, BaseDetail);
        }
    }

    private ActionResult ShowFilter(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        return new ActionResult("Filter functionality is not implemented yet.");
    }
}
