/// <summary>
/// HTML Division Element
/// </summary>
public partial class HtmlDivision : ComponentElement
{
    /// <summary>
    /// HTML Division Attribute Constructor
    /// </summary>
    public HtmlDivision()
    {
        // Element id 10 registers the division as a global container usable in any category.
        _Id = (int)ComponentType.Division;
        _Name = ComponentType.Division.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/division.png";

        _Types = new string[] { HtmlDivisionType.Division.ToString(), HtmlDivisionType.NoContainer.ToString(), HtmlDivisionType.NoTag.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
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
        // Deferred loading only applies when the item reports loading for this draw option; a
        // non-default mode fills a missing loading url once and reuses it after.
        if (Item.IsLoading(DrawOption))
        {
            if (Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl)) Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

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

    /// <summary>
    /// DrawWeb Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Division is the default shape, so an absent or unparsable Type draws the full container
        // path.
        HtmlDivisionType vType = HtmlDivisionType.Division;
        if (Item.CheckAttribute(ItemAttribute.Type)) vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDivisionType.Division);

        switch (vType)
        {
            case HtmlDivisionType.NoContainer: return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // NoTag renders the children directly with no element of its own, so class, style and
            // attributes on the item are not emitted.
            case HtmlDivisionType.NoTag: return DrawNoTag(User, RunOption, Item, Item.GetItems(), DrawOption, DataRow, BaseDetail);
            default: return DrawDivision(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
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
    public ActionResult DrawDivision(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // In a container context the division gets an outer app-div with id "div" plus the item
        // name and class "sp-d-division", around the inner div.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag vDivElement = new HtmlTag(Item.Id.ToString(), "app-div", "");
            try
            {
                vDivElement.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                vDivElement.Class.Append("sp-d-division");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) vDivElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                vDivElement.InnerHtml.Append(DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                vDivElement.AddAttribute("data-parent", "0");
                return new ActionResult(vDivElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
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
        HtmlTag vTagElement = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            vTagElement.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (!Item.Class.IsNullOrEmpty()) vTagElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            else vTagElement.Class.Append("sp-r");
            if (!Item.Style.IsNullOrEmpty()) vTagElement.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            // Ultra behaviour is attached only when the item declares it; the helper is disposed
            // as soon as its markup string is created.
            if (Item.HasUltra()) using (HtmlUltra vUltraAttribute = new HtmlUltra(RunOption, Item, string.Empty))
                vTagElement.Ultra = vUltraAttribute.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
            // Declared attributes are applied with "disabled" standing in for read-only, then any
            // remaining item attributes are copied onto the tag.
            vTagElement.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _Attributes, _ReadOnlyAttribute, false, "");
            vTagElement.CopyAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            ObjectItems vItems = Item.GetItems();
            // Children with element id 39 are held back from the main body so they can be drawn
            // afterwards in their own nested div.
            if (vItems != null && vItems.Count > 0) vItems = vItems.Except(new int[] { 39 });
            vTagElement.InnerHtml.Append(DrawNoTag(User, RunOption, Item, vItems, DrawOption, DataRow, BaseDetail));
            // As in DrawApp, a division without child items shows its Value (compiled unless the item is marked not compiled).
            if ((Item.GetItems() == null || Item.GetItems().Count == 0) && Item.Value != null) vTagElement.InnerHtml.Append(Item.ItemIsCompiled ? ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail) : Item.Value);
            // The item list is reread because the first filter replaced the local variable with
            // the excluded set.
            vItems = Item.GetItems();
            if (Item.GetItems() != null)
            {
                // Only children with element id 39 are kept here; if there are none, no extra div
                // is added.
                if (vItems != null && vItems.Count > 0) vItems = Item.GetItems().Where(new int[] { 39 });
                if (vItems != null && vItems.Count > 0)
                {
                    HtmlTag vTag = vTagElement.Add(Item.Id.ToString(), "div");
                    // Each held-back child is checked for visibility and compiled through the
                    // design path, in their stored order.
                    foreach (ObjectItem vItem in vItems)
                        if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            vTag.InnerHtml.Append(ElementCompiler.CompileByDesign(User, RunOption, vItem, DrawOption, DataRow, BaseDetail));
                }
            }
            return new ActionResult(vTagElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTagElement?.Dispose();
        }
    }

    /// <summary>
    /// DrawForm Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Runing Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Forms and pages share the web rendering, including the Type switch and container
        // handling.
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// DrawPage Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// DrawSkeleton Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public override ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The skeleton is an empty placeholder div; no children or data are rendered while
        // loading.
        HtmlTag vTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            vTag.Class.Append("sp-skeleton");
            vTag.Class.Append("sp-skeleton-division");
            return new ActionResult(vTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTag?.Dispose();
        }
    }

    /// <summary>
    /// Draw Component Designer
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public override ActionResult DrawDesign(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A copy of the draw option is used for the outer wrapper so the caller's option is left
        // unchanged; the inner body still draws with the original.
        using (DrawOption vDrawOption = new DrawOption(DrawOption))
        {
            HtmlTag vTag = new HtmlTag(Item.Id.ToString(), "div", "");
            try
            {
                vTag.Class.Append("sp-design");
                // Hover layer and edit button are added only for saved items with a positive id;
                // new items show just the body.
                if (Item.Id > 0)
                {
                    vTag.Add(Item.Id.ToString(), "div").Class.Append("sp-design-hover");
                    HtmlTagA vAreturn = vTag.AddTagA(Item.Id.ToString(), "button");
                    vAreturn.Class.Append("sp-design-button");
                    vAreturn.Ultra = "click(dialog('',''));";
                }
                HtmlTag vTagDiv = vTag.Add(Item.Id.ToString(), "div");
                vTagDiv.Class.Append("sp-design-body");
                // The body is the live web rendering, so the designer preview follows the same
                // Type rules as the page.
                vTagDiv.InnerHtml = DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                return new ActionResult(vTag.Draw(User, RunOption, vDrawOption, DataRow, BaseDetail));
            }
            finally
            {
                vTag?.Dispose();
            }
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
    public override ActionResult DrawApp(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag vTagElement = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            // The app rendering always emits name and parent id data attributes, used to rebuild
            // the hierarchy; unlike the web path there is no "sp-r" fallback class.
            vTagElement.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (!Item.Class.IsNullOrEmpty()) vTagElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) vTagElement.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            vTagElement.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
            vTagElement.AddAttribute("data-parent", Item.ParentId.ToString());
            // Children take precedence; Value is compiled only when the division has no child
            // items.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
                vTagElement.InnerHtml.Append(ElementCompiler.ParserWebApps(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            else vTagElement.InnerHtml.Append(ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail));
            return new ActionResult(vTagElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTagElement?.Dispose();
        }
    }

    /// <summary>
    /// Item Design Compiler
    /// </summary>
    /// <param name="User">Session information</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Result</returns>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Inside a form position a list renders as the web division; elsewhere the base list
        // rendering applies.
        if (DrawOption.Position == DrawPosition.Form) return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// DrawReport Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Runing Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Reports only distinguish NoTag; NoContainer and Division both produce the wrapped div.
        HtmlDivisionType vType = HtmlDivisionType.Division;
        if (Item.CheckAttribute(ItemAttribute.Type)) vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDivisionType.Division);
        if (vType == HtmlDivisionType.NoTag) return DrawReportNoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else return DrawReportDivision(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// DrawReport Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Runing Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public ActionResult DrawReportDivision(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag vTagElement = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            vTagElement.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (Item.Class.IsNullOrEmpty()) vTagElement.Class.Append("sp-r");
            else vTagElement.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            vTagElement.InnerHtml.Append(DrawReportNoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            return new ActionResult(vTagElement.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTagElement?.Dispose();
        }
    }

    /// <summary>
    /// DrawReport Component
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Runing Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ActionResult</returns>
    public ActionResult DrawReportNoTag(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Children take precedence over Value; invisible children are skipped, and an item with
        // neither yields an empty OK result.
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            ActionResult vActionResult = new ActionResult(ResultType.OK);
            foreach (ObjectItem vItem in Item.GetItems())
                if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    vActionResult.Append(ElementCompiler.Compile(User, RunOption, vItem, DrawOption, DataRow, BaseDetail).ToString());
            return vActionResult;
        }
        else if (Item.Value != null) return UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail);
        else return new ActionResult(ResultType.OK);
    }

    /// <summary>
    /// Write Column on Report
    /// </summary>
    /// <param name="User">Sesstion Information</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Report">Linked Report</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>ReportRows</returns>
    public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The parsed Type is discarded, so report rows are built the same way for every type.
        if (Item.CheckAttribute(ItemAttribute.Type)) _ = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDivisionType.Division);
        // Child items are handed to the report parser and no page is added here; only a leaf
        // division adds its own page.
        if (Item.GetItems() != null && Item.GetItems().Count > 0) return ElementCompiler.ParserReports(User, RunOption, Report, Item.GetItems(), DrawOption, DataRow, BaseDetail);
        ReportRows Rows = new ReportRows();
        if (Item.Value != null) Rows.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail).ToString());
        // The new page index is the current page count, so pages are numbered in the order they
        // are appended.
        ReportPage vGroup = new ReportPage(Report, Report.Pages.Count, Rows);
        Report.Pages.Append(vGroup);
        return Rows;
    }

    /// <summary>
    /// Structure Item
    /// </summary>
    /// <param name="User">Sesstion Information</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Items">Linked Elements</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Json</returns>
    private JsonList NestedItems(AdvUser User, RunOption RunOption, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Builds the JSON tree recursively; children whose element id does not resolve to a
        // component are skipped.
        JsonList vJson = new JsonArray();
        foreach (ObjectItem vItem in Items)
        {
            ComponentElement vComponent = (ComponentElement)Elements.getById(vItem.ElementId);
            if (vComponent != null)
                if (vItem.GetItems() != null)
                    (vJson.Append("", "").Items = base.ToJson(User, RunOption, vItem, DrawOption, DataRow, BaseDetail)).Append("Items", "").Items =
                    NestedItems(User, RunOption, vItem.GetItems(), DrawOption, DataRow, BaseDetail);
                else vJson.Append("", "").Items = vComponent.ToJson(User, RunOption, vItem, DrawOption, DataRow, BaseDetail);
        }
        return vJson;
    }

    /// <summary>
    /// Draws the given child items one after another with no wrapping tag, once per row of the
    /// item's data when it holds data (a container bound to data), else once with the caller's row.
    /// </summary>
    private ActionResult DrawNoTag(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.Data == null)
            return ElementCompiler.Compiles(User, RunOption, Items, DrawOption, DataRow, BaseDetail);
        ActionResult vResult = new ActionResult(ResultType.Success);
        foreach (AdvDataRow vRow in Item.Data)
            vResult.Append(ElementCompiler.Compiles(User, RunOption, Items, DrawOption, vRow, BaseDetail));
        return vResult;
    }

    /// <summary>
    /// All criteria that this element encapsulates
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    /// <returns>Condition</returns>
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A division contributes no query condition of its own.
        return null;
    }

    /// <summary>
    /// Json Control
    /// </summary>
    /// <param name="User">User Infomation</param>
    /// <param name="RunOption">Running Option</param>
    /// <param name="Item">Linked Element</param>
    /// <param name="DrawOption">Drawing Option</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Json: Base Detail</param>
    public override JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only a division with children gets the nested "Items" structure; otherwise the base JSON
        // is returned unchanged.
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            using (JsonList vJsonList = new JsonArray())
            {
                // The returned object is the inner copy, not the wrapping array, which is disposed
                // when the using block ends.
                JsonList vJson = new JsonArray(base.ToJson(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                vJsonList.Append("", "").Items = vJson;
                vJson.Append("Items", "").Items = NestedItems(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
                return vJson;
            }
        }
        else return base.ToJson(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Options Data
    /// </summary>
    public override JsonList Options()
    {
        // ClassContainer is the one designer option, read by the container path to add classes to
        // the outer app-div.
        JsonArray vJsonOptions = new JsonArray
        {
            { "ClassContainer", "ClassContainer:=;" }
        };

        return vJsonOptions;
    }

    /// <summary>
    /// Disposal always forwards to the base with true regardless of the disposing argument.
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
