
/*
 * Renders the form designer. It first lets UltraObjectHandler.LoadAndAction load the object and
 * run any requested action. Otherwise it builds a page division holding a toggle with left and
 * right panels and compiles that tree.
 */
namespace SmartPlatform;

static class UltraObjectDesignForm
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail)
    {
        var r = UltraObjectHandler.LoadAndAction(User, RunOption, BaseObject, BaseDetail.GetList(), out _);
        // A non-null result from the handler ends drawing here, and no page is built.
        if (r != null)
        {
            return r;
        }

        // The element tree is disposed once Compile has produced its result.
        using (AdvObjectItem p = new AdvObjectItem("Page", ComponentType.Division))
        {
            p.Items = new AdvObjectItems();
            p.Class.Append(PlatformClass.sp_page);
            AdvObjectItem t = p.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.NoContainer);
            t.Items = new AdvObjectItems();
            // Each panel gets its own empty Items collection.
            t.Items.Add("ToggleLeft", ComponentType.Division).Items = new AdvObjectItems();
            t.Items.Add("ToggleRight", ComponentType.Division).Items = new AdvObjectItems();
            return ElementCompiler.Compile(User, RunOption, p, RunOption.DrawOption, BaseDetail.ToDetail());
        }
    }
}
