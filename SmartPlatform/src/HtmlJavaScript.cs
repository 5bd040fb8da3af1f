/// <summary>
/// Emits script for a script component: the item's Value is compiled by UltraCompiler against the
/// user, run options, row and detail, then wrapped by JavaScript.ShowScript when drawn. In list
/// position the compiled result is returned without that wrapper, and a null Value yields a plain
/// OK result on both paths.
/// </summary>
public class HtmlJavaScript : ComponentElement
{
    public HtmlJavaScript()
    {
        _Id = (int)ComponentType.JavaScript;
        _Name = ComponentType.JavaScript.ToString();
        _Category = ComponentCategory.Script;
        _Icon = "/themes/base/images/elements/JavaScript.png";

        _Types = new string[] { HtmlJavaScriptType.Header.ToString(), HtmlJavaScriptType.Footer.ToString() };

        // Attributes
        _Attributes = new ComponentAttribute[]
    {
        ComponentAttribute.Disable
    };

        _ReadOnlyAttribute = "disabled";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.Value != null)
        {
            return JavaScript.ShowScript(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail).ToString());
        }
        else
        {
            return new ActionResult(ResultType.OK);
        }
    }
    /// <summary>
    /// Only DrawPosition.List is handled here; every other position uses the base list drawing.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.List:
                if (Item.Value != null)
                {
                    return UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail);
                }
                else
                {
                    return new ActionResult(ResultType.OK);
                }
            default:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Returns null rather than an empty list.
    /// </summary>
    public override JsonList Options()
    {
        return null;
    }
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }

        base.Dispose(true);
    }
}
