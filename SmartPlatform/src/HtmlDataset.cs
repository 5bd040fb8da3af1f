/*
 * Renders a data set component: a data query runs, its rows are stored in RunOption, and then the
 * item's child items or value are drawn. Draw either applies the item's loading mode or falls
 * through to DrawWeb. DrawWeb reads the Type attribute and chooses how many wrappers to draw.
 * DrawDataSet can add an outer app-div container around DrawNoContainer, and DrawNoContainer wraps
 * DrawNoTag in a named div. Every path ends in DrawNoTag, so the query result is stored before any
 * child item is compiled.
 */
using Microsoft.Data.SqlClient;

/// <summary>
/// HTML Dataset Element
/// </summary>
public class HtmlDataset : HtmlSelectBase
{
    /// <summary>
    /// HTML Dataset Attribute Constructor
    /// </summary>
    public HtmlDataset()
    {
        // Id and Name both come from ComponentType.DataSet, one as its numeric value and one as
        // its text, so they always match.
        _Id = (int)ComponentType.DataSet;
        _Name = ComponentType.DataSet.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Select.png";

        // These names are the accepted values of the Type attribute, and DrawWeb parses the
        // attribute back into HtmlDataSetType.
        _Types = new string[] { HtmlDataSetType.NoTag.ToString(), HtmlDataSetType.DataSet.ToString(), HtmlDataSetType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
        _Events = new ComponentEvent[] { ComponentEvent.Focus, ComponentEvent.Blur, ComponentEvent.Change };
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Draw Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The loading mode is used only when IsLoading is true for this DrawOption; otherwise the
        // component renders inline through DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            // For any mode other than Default, the item URL is built once and kept on the item,
            // and a URL that is already set is left unchanged.
            if (Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl)) Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

            // Default, or any mode not listed here, renders inline through DrawWeb.
            switch (Item.ItemLoading)
            {
                case DrawLoading.None: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // NoTag is used when the item has no Type attribute and also when Code.ToEnum falls back
        // because the value does not parse.
        HtmlDataSetType vType = HtmlDataSetType.NoTag;
        if (Item.CheckAttribute(ItemAttribute.Type)) vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDataSetType.NoTag);

        switch (vType)
        {
            case HtmlDataSetType.NoTag: return DrawNoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlDataSetType.NoContainer: return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // DataSet, and any value not matched above, gets the fullest rendering, which may
            // include a container.
            default: return DrawDataSet(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Component Compiler
    /// </summary>
    /// <param name="User">Session information</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public ActionResult DrawNoTag(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The compiled collection detail stays alive through the query and compile steps, and the
        // finally block disposes it even if one of them throws.
        JsonList vDetail = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out bool vIsCompileCollection);
        try
        {
            Item.GetData(User, RunOption, DataRow, BaseDetail);

            // The query window always starts at row 0. Its size is Application.MaxRowCount, unless
            // RunOption.Object exists, in which case that object's MaxDataCount replaces it
            // whether larger or smaller.
            int vStart = 0;
            int vLimit = Application.MaxRowCount;
            if (RunOption.Object != null) vLimit = RunOption.Object.MaxDataCount;
            string vName = Item.GetName(User, RunOption, DataRow, BaseDetail);
            // The query uses Item.Action as its text with SqlSource.Program. The SqlOption and
            // SqlPaging objects are disposed right after the call, and the result is added to
            // RunOption under the item's rendered name.
            using (SqlOption vOption = new SqlOption(SqlSource.Program))
            {
                using (SqlPaging vPaging = new SqlPaging(vStart, vLimit))
                    RunOption.AddData(vName, UltraData.Compile(User, RunOption, vOption, vPaging, Item.Action.ToString(), DataRow, BaseDetail));
            }

            // Output is chosen in this order: child items compiled together, then the Value passed
            // through ShortCodes when ItemIsCompiled is set, then the raw Value.
            if (Item.GetItems() != null && Item.GetItems().Count > 0) return ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, BaseDetail);
            else if (Item.ItemIsCompiled) return ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail, 0, false);
            else return Item.Value;
        }
        finally
        {
            vDetail?.Dispose();
        }
    }

    /// <summary>
    /// Draw Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public ActionResult DrawDataSet(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // DrawOption.IsContainer decides whether the outer wrapper is drawn; when it is false, the
        // output is identical to the NoContainer type.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag vDivElement = new HtmlTag(Item.Id.ToString(), "app-div", "");
            try
            {
                // The container id is the item name with "div" in front, so an item named Orders
                // gives divOrders, while the inner div keeps the id Orders.
                vDivElement.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                vDivElement.Class.Append("sp-d-dataset");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) vDivElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                vDivElement.InnerHtml.Append(DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                // The container always reports data-parent as "0", whatever the item's real parent
                // is.
                vDivElement.AddAttribute("data-parent", "0");
                return new ActionResult(vDivElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                // The tag is disposed only after Draw has produced its output, and the finally
                // block also disposes it when rendering throws.
                vDivElement?.Dispose();
            }
        }
        else return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Draw Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public ActionResult DrawNoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The inner div carries the item's own id, class and style around the data set output.
        HtmlTag vTagElement = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            vTagElement.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            // When the item has no class, sp-r is used, so the div always carries a class.
            if (!Item.Class.IsNullOrEmpty()) vTagElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            else vTagElement.Class.Append("sp-r");
            if (!Item.Style.IsNullOrEmpty()) vTagElement.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            // DrawNoTag runs the data query here, so each call of this method queries once.
            vTagElement.InnerHtml.Append(DrawNoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            return new ActionResult(vTagElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTagElement?.Dispose();
        }
    }

    /// <summary>
    /// Options Data
    /// </summary>
    public override JsonList Options()
    {
        // This component offers no designer options, so an empty array is returned.
        JsonArray vJsonOptions = new JsonArray
        {
        };

        return vJsonOptions;
    }

    /// <summary>
    /// The disposed flag is set only on the first call, but base.Dispose(true) runs on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
