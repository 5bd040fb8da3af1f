/*
 * Generates a data grid as hand-built HTML with template markers and compiles it through Ultra.
 * UltraCode emits a style block and a [SECTION] that wraps the grid. An optional header row gives
 * each item a sized cell holding either a sort link or its title. Then comes a single [DATA] row
 * template whose cells carry edit metadata and a compiled element per item. Draw passes that
 * string with the column and row counts to Ultra, which compiles it against the item's data. The
 * private fields below set the tags, classes and event hooks used throughout.
 */
using System;

public class HtmlObjectSheet : OrganismElement
{
    /// <summary>
    /// When true, UltraCode inserts a boolean Select checkbox column of width 50 at index 0 of the
    /// items it receives.
    /// </summary>
    private bool IsSelectColumn = false;
    public string style = "";
    public int DataCount = -1;

    private int ColCount = 1;
    private int RowCount = 1;

    private bool IsShowHeader = true;
    private bool IsSelectRow = true;
    private bool IsMouseEvent = true;

    private string ParentId = "0";

    /// <summary>
    /// Tag and class names for the grid, row and cell elements. The header row uses RowTag but its
    /// own sp-g-header class.
    /// </summary>
    private string GridTag = "div";
    private string RowTag = "div";
    private string CellTag = "div";

    private string GridClass = "sp-g";
    private string RowClass = "sp-g-row";
    private string CellClass = "sp-g-cell";

    private string DivName = "divData";
    private string breakLine = "\n";


    /// <summary>
    /// Client hooks. An empty string leaves out the matching attribute or, for OnOrder, the sort
    /// links.
    /// </summary>
    private string OnMouseover = "";
    private string OnMouseout = "";
    private string OnClick = "";
    private string OnContextmenu = "";
    private string OnOrder = "";

    public HtmlObjectSheet()
    {
        _Id = (int)OrganismType.ObjectSheet;
        _Name = OrganismType.ObjectSheet.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Grid.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using Ultra ultra = new(UltraCode(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail), null, ColCount, RowCount);
        return ultra.Compile(User, RunOption, Item.Data, DataRow, BaseDetail);
    }

    public string UltraCode(AdvUser User, RunOption RunOption, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (IsSelectColumn)
        {
            ObjectItem objectItem = Items.Insert(0, new AdvObjectItem("Select", ComponentType.CheckBox));
            objectItem.FieldType = FieldType.Boolean;
            objectItem.ItemWidth = 50;
        }
        int Increment = 1;
        int I;

        ActionResult xResult = new ActionResult(ResultType.OK);
        xResult.Append("<style>" + breakLine);
        xResult.Append(".sp-g-rtl .selected{\r\n"
                     + "                        border: 1px solid #2196f3!important;\r\n"
                     + "                        border-color: var(--ag-range-selection-border-color,#2196f3)!important;\r\n"
                     + "                        outline: initial;\r\n"
                     + "                        }" + breakLine);
        xResult.Append(".sp-g-rtl .selected:not(:first-child) {\r\n"
                     + "                            border-right: 1px solid #2196f3!important;\r\n"
                     + "                          }" + breakLine);
        xResult.Append(".unselectable {\r\n"
                     + "                            -webkit-user-select: none;\r\n"
                     + "                            -webkit-touch-callout: none;\r\n"
                     + "                            -moz-user-select: none;\r\n"
                     + "                            -ms-user-select: none;\r\n"
                     + "                            user-select: none;\r\n"
                     + "                         }");
        xResult.Append("</style>" + breakLine);

        xResult.Append("[SECTION]<section id=\"" + DivName + "\" data-parent='" + ParentId + "'>" + breakLine);

        if (IsShowHeader)
        {
            // A non-empty style is rewritten in place into an attribute with a leading space, e.g.
            // color:red becomes style="color:red".
            if (!String.IsNullOrEmpty(style))
            {
                style = " style=\"" + style + "\"";
            }
            // Right-to-left languages add sp-g-rtl, which the .sp-g-rtl .selected rules above
            // depend on.
            if (User.Language.IsRightToLeft)
            {
                GridClass += " sp-g-rtl";
            }
            xResult.Append("<" + GridTag + " data-parent=\"" + ParentId + "\" class=\"" + GridClass + "\"" + style + ">" + breakLine);
            xResult.Append("<" + RowTag + " class=\"sp-g-header\">" + breakLine);

            for (I = 0; I != Items.Count; I += Increment)
            {
                // Min-width in px and max-width in percent are emitted only for non-zero values.
                // For example, ItemWidth 20 and ItemMinWidth 80 give a 20% width, an 80px
                // min-width and a 20% max-width.
                string min = Items.GetByIndex(I).ItemMinWidth == 0 ? "" : "min-width:" + Items.GetByIndex(I).ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                string max = Items.GetByIndex(I).ItemWidth == 0 ? "" : "max-width:" + Items.GetByIndex(I).ItemWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                xResult.Append("<" + CellTag + "  data-parent='" + Items.GetByIndex(I).ParentId.ToString() + "' data-name=\"" + Items.GetByIndex(I).ItemName + "\" data-col=\"" + I + "\" data-row=\"0\" class=\"" + Items.GetByIndex(I).Class + CellClass + " \" style=\"" + Items.GetByIndex(I).Style + "  width:" + Items.GetByIndex(I).ItemWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + min + max + "\">" + breakLine);
                // A header becomes a sort link only when OnOrder is set and the item name is
                // non-empty, has no line break, '[' or '<', and is not ROW. Every other header
                // uses the item's title.
                if (!String.IsNullOrEmpty(OnOrder) && !String.IsNullOrEmpty(Items.GetByIndex(I).ItemName) && !Items.GetByIndex(I).ItemName.Contains(breakLine) && !Items.GetByIndex(I).ItemName.Contains('[')
                            && !Items.GetByIndex(I).ItemName.Contains("<") && Items.GetByIndex(I).ItemName != "ROW")
                {
                    string amp = "&";
                    // The separator is '?' only for an OnOrder path that starts with '/' and has
                    // no query yet; otherwise it is '&'.
                    if (OnOrder.StartsWith('/') && !OnOrder.Contains('?')) { amp = "?"; }
                    string col = Items.GetByIndex(I).ItemName;
                    // The column already in OrderBy gets a leading '-', so its link alternates
                    // between OrderBy=Name and OrderBy=-Name.
                    if (BaseDetail["OrderBy"] != null && BaseDetail["OrderBy"].ToString() == col)
                    {
                        col = "-" + col;
                    }
                    xResult.Append("<a ultra-action=\"" + OnOrder + amp + "OrderBy=" + col + "\" href=\"javascript:void(0);\" >" + Items.GetByIndex(I).Title + "</a>" + breakLine);
                }
                else
                {
                    xResult.Append(Items.GetByIndex(I).GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                xResult.Append("</" + CellTag + ">" + breakLine);
            }
            xResult.Append("</" + RowTag + ">" + breakLine);
        }
        xResult.Append("[DATA]" + breakLine);
        xResult.Append("<" + RowTag + " class=\"" + RowClass + "\" ");
        if (!String.IsNullOrEmpty(OnContextmenu))
        {
            xResult.Append(" oncontextmenu=\"javascript:" + OnContextmenu + ";return false;\"");
        }
        if (IsMouseEvent)
        {
            if (!String.IsNullOrEmpty(OnMouseover))
            {
                xResult.Append(" onmouseover=" + OnMouseover);
            }
            if (!String.IsNullOrEmpty(OnMouseout))
            {
                xResult.Append(" onmouseout=" + OnMouseout);
            }
        }
        // Row clicks are wired only when row selection is on, there is at least one column, and
        // OnClick is set.
        if (IsSelectRow && Items.Count > 0 && !String.IsNullOrEmpty(OnClick))
        {
            xResult.Append(" ultra-action=\"" + OnClick + "\" ultra-type=\"quick\" ");
        }
        xResult.Append(" >" + breakLine);
        for (I = 0; I != Items.Count; I += Increment)
        {
            string min = Items.GetByIndex(I).ItemMinWidth == 0 ? "" : "min-width:" + Items.GetByIndex(I).ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
            string max = Items.GetByIndex(I).ItemWidth == 0 ? "" : "max-width:" + Items.GetByIndex(I).ItemWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

            // Each cell records its column index and data-max-col as Items.Count - 1. It also
            // carries the confirm and field types as integers, and data-ismodify as the inverse of
            // ItemIsReadOnly. The data-row and data-max-row values are left as [inc(_Index)] and
            // [_DataCount].
            xResult.Append($"<{CellTag} data-name=\"{Items.GetByIndex(I).FieldName}\" data-parent=\"{Items.GetByIndex(I).ParentId.ToString()}\"\r\n                           class=\"{Items.GetByIndex(I).Class + CellClass} unselectable\" data-col=\"{I}\" data-row=\"[inc(_Index)]\"\r\n"
                         + $"                          ultra-role=\"modify\" data-confirm=\"{((int)Items.GetByIndex(I).ItemConfirm).ToString()}\" data-field-type=\"{((int)Items.GetByIndex(I).FieldType).ToString()}\" data-max-col=\"{Items.Count - 1}\" data-max-row=\"[_DataCount]\" \r\n"
                         + $"                                        data-ismodify=\"{(!Items.GetByIndex(I).ItemIsReadOnly).ToString()}\" data-type=\"{Items.GetByIndex(I).ElementId.ToString()}\" style=\"{Items.GetByIndex(I).Style} width:{Items.GetByIndex(I).ItemWidth.ToString(User.NumberFormat(RunOption).Format)}%;{min + max}\"");
            xResult.Append(">" + breakLine);
            using DrawOption xDrawOption = new(DrawOption, DrawPosition.On);
            xResult.Append(ElementCompiler.ParserWebList(User, RunOption, Items.GetByIndex(I), xDrawOption, DataRow, BaseDetail));
            xResult.Append("</" + CellTag + ">" + breakLine);
        }
        xResult.Append("</" + RowTag + ">[/DATA]" + breakLine);
        // Closing the grid tag, then the section and the [/SECTION] marker, completes the string
        // that Draw hands to Ultra.
        return xResult.ToString() + "</" + GridTag + "></section>[/SECTION]";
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
