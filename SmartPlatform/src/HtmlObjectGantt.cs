/// <summary>
/// Renders a fixed gantt layout: a gantt tag named after the item, holding a row division, an item
/// division showing 1, and a bar list with a single Planning entry. Before building it, Draw looks
/// up the user's calendar type and any CalendarType in the detail. The tag tree is then drawn into
/// the result. Options returns null and Setting always returns OK.
/// </summary>
public class HtmlObjectGantt : OrganismElement
{
    public HtmlObjectGantt()
    {
        _Id = (int)OrganismType.ObjectGantt;
        _Name = OrganismType.ObjectGantt.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Grid.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        User.CalendarType(RunOption);
        if (BaseDetail["CalendarType"] != null)
        {
            Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }
        using HtmlTag xList = new(Item.Id.ToString(), "gantt", "");
        // Every child tag reuses the item's Id string. The outer tag's Id is then replaced with
        // the item's resolved name.
        xList.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);

        xList.Add(Item.Id.ToString(), "div").Class.Append("sp-gantt-row");

        HtmlTag xIndex = xList.Add(Item.Id.ToString(), "div");
        xIndex.Class.Append("sp-gantt-item");
        xIndex.InnerHtml.Append("1");

        HtmlTag xChild = xList.Add(Item.Id.ToString(), "ul");
        xChild.Class.Append("sp-gantt-bars");

        HtmlTag xCell = xChild.Add(Item.Id.ToString(), "li");
        xCell.Class.Append("chart-li-one");
        xCell.InnerHtml.Append("Planning");

        return new ActionResult(xList.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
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
        base.Dispose(true);
    }

    internal ActionResult Setting(AdvUser user, RunOption runOption, UltraObjectAdvance ultraObjectAdvance, Parameters baseDetail)
    {
        return new ActionResult(ResultType.OK);
    }
}
