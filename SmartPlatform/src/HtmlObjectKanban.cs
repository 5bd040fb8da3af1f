/*
 * Builds a kanban board as an HTML tag tree. When the item has data, the board wraps a [SECTION]
 * and [DATA] block describing one status card. The card's header is bordered and titled from
 * [StatusColor] and [StatusTitle], its body is a drop target keyed by [StatusType], and its footer
 * holds the item's compiled child elements. These bracketed placeholders and markers are written
 * into the markup as text. Without data only the empty board div is drawn.
 */
using System;

public class HtmlObjectKanban : OrganismElement
{
    public HtmlObjectKanban()
    {
        _Id = (int)OrganismType.ObjectKanban;
        _Name = OrganismType.ObjectKanban.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using HtmlTag xList = new(Item.Id.ToString(), "div", "");
        xList.Class.Append("sp-board sp-mt-2");
        xList.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);

        HtmlTag xContent = new(Item.Id.ToString(), "div", "");
        xContent.Class.Append("sp-c-12");

        // Everything inside this block depends on HasData; without it the result is just the outer
        // board div.
        if (Item.HasData())
        {
            xList.AddText("[SECTION]");

            HtmlTag xData = xList.Add(Item.Id.ToString(), "div");
            xList.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);

            xData.Class.Append("sp-board");
            xData.AddText("[DATA]");

            HtmlTag xDataItem = xData.Add(Item.Id.ToString(), "div");
            xDataItem.Class.Append("sp-ct-2");

            HtmlTag xBox = xDataItem.Add(Item.Id.ToString(), "div");
            xBox.Class.Append("sp-card sp-bg-white");

            HtmlTag xHeader = xBox.Add(Item.Id.ToString(), "div");
            xHeader.Class.Append("sp-card-header sp-nobackground sp-black");
            xHeader.Style.Append("border-left:3px solid [StatusColor]");
            xHeader.InnerHtml.Append("[StatusTitle]");

            HtmlTag xbody = xBox.Add(Item.Id.ToString(), "div");
            // The body's id and its ultra-target share the divStatus[StatusType] placeholder, so a
            // drop handled by the item action targets that same body.
            xbody.Id = "divStatus[StatusType]";
            xbody.Class.Append("sp-card-body");
            xbody.AddAttribute("ultra-target", "divStatus[StatusType]");
            xbody.AddAttribute("ultra-drop", Item.Action.ToString());
            xbody.AddAttribute("ultra-type", "run");

            HtmlTag xfooter = xBox.Add(Item.Id.ToString(), "div");
            xfooter.Class.Append("sp-r");

            // Draw Kanban Content Here //
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Child elements are compiled to HTML and appended to the footer's inner HTML, not
                // added as child tags.
                xfooter.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            }

            // The closing markers are written in reverse order of the opening ones, so DATA stays
            // nested inside SECTION.
            xData.AddText("[/DATA]");
            xList.AddText("[/SECTION]");
        }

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
