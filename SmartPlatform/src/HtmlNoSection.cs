/// <summary>
/// No-section container (element id 83): draws its children with no tag of its own.
/// </summary>
public class HtmlNoSection : ComponentElement
{
    public HtmlNoSection()
    {
        _Id = (int)ComponentType.NoSection;
        _Name = ComponentType.NoSection.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Section.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Children are compiled with the caller's row and detail, and their output is returned as
        // is, with no wrapper tag, title or attributes.
        return ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Form and page drawing take the same path as Draw, with no loading modes.
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override JsonList Options()
    {
        return new JsonArray();
    }
}
