/// <summary>
/// Pivot element: draws an unnamed chart item and ignores the item's own settings.
/// </summary>
public class HtmlObjectPivot : OrganismElement
{
    public HtmlObjectPivot()
    {
        _Id = (int)OrganismType.ObjectPivot;
        _Name = OrganismType.ObjectPivot.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        // The same four action names are listed as for the form element, though this Draw never
        // reads DrawOption.Event itself; any event handling depends on what ParserObject does with
        // the passed DrawOption.
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using AdvObjectItem xItem = new("Chart", ComponentType.Chart);
        // The chart item lives only for this call; the using declaration disposes it after
        // ParserObject has returned its result.
        return ElementCompiler.ParserObject(User, RunOption, xItem, DrawOption, DataRow, BaseDetail);
    }

    public override JsonList Options()
    {
        // No option list is built, and null is returned rather than an empty list.
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        // True is passed even when disposing is false.
        base.Dispose(true);
    }

    /// <summary>
    /// Always returns the localized error title.
    /// </summary>
    internal ActionResult Setting(AdvUser user, RunOption runOption, UltraObjectAdvance ultraObjectAdvance, Parameters baseDetail)
    {
        return new ActionResult(user.Title(Titles.Error));
    }
}
