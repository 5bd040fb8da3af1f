/// <summary>
/// Search element: draws an unnamed chart item, like the pivot element.
/// </summary>
public class HtmlObjectSearch : OrganismElement
{
    public HtmlObjectSearch()
    {
        _Id = (int)OrganismType.ObjectSearch;
        _Name = OrganismType.ObjectSearch.ToString();
        _Category = ComponentCategory.Global;
        // Unlike the pivot element, no _Actions list is assigned here.
        _Icon = "/themes/base/images/elements/Custom.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using AdvObjectItem xItem = new("Chart", ComponentType.Chart);
        // The item's children, value and action are never read; only the run and draw options,
        // data row and detail reach the parser.
        return ElementCompiler.ParserObject(User, RunOption, xItem, DrawOption, DataRow, BaseDetail);
    }

    public override JsonList Options()
    {
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        // True is passed whatever disposing holds.
        base.Dispose(true);
    }
}
