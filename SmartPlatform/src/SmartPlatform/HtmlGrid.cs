/*
 * Renders a grid component as HTML. Draw picks a loading mode for the item, and DrawWeb and
 * DrawSkeleton pick a grid kind from the item's Type attribute, with Grid as the fallback. Drawing
 * is then handed to the tree, pro, card or normal grid renderers. DrawNoContainer gathers filter
 * conditions from the running object, merges them into the item's query, loads one page of rows
 * unless the item already carries data, and emits script values for the filter and order. DrawGrid
 * and DrawContainer optionally wrap that output in an app-grid element, and report drawing
 * computes child widths once before deferring to the report renderer. A grid group component
 * repeats the dispatch, but its drawing methods return empty results.
 */
using System;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    /// <summary>
    /// Grid component: holds its registration metadata and routes each draw call to a renderer
    /// chosen by loading mode, grid kind and whether a container is wanted.
    /// </summary>
    public class HtmlGrid : ComponentElement
    {
        /// <summary>
        ///  div object list
        /// </summary>
        public HtmlGrid()
        {
            // Registers the component's identity, palette category and icon, the eight grid kinds
            // it offers, and the attributes it supports.
            _Id = (int)ComponentType.Grid;
            _Name = nameof(ComponentType.Grid);
            _Category = ComponentCategory.Page;
            _Icon = "/themes/base/images/elements/Grid.png";
            // The kind names are built from the same enum that DrawWeb, DrawSkeleton and
            // DrawNoContainer convert the Type attribute back into, so renaming an enum member
            // changes both the offered name and what parses.
            _Types = new string[] { HtmlGridType.Grid.ToString(), HtmlGridType.Tree.ToString(), HtmlGridType.Pro.ToString(), HtmlGridType.Card.ToString(), HtmlGridType.NoContainer.ToString(), HtmlGridType.TreeNoContainer.ToString(), HtmlGridType.ProNoContainer.ToString(), HtmlGridType.CardNoContainer.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
            // Read-only state is expressed through the disabled attribute name.
            _ReadOnlyAttribute = "disabled";
        }

        #region "Action"

        /// <summary>
        /// Only an item that reports loading for this draw option takes the deferred-loading
        /// routes; any other item is drawn at once through DrawWeb.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Item.IsLoading(DrawOption))
            {
                // A loading URL is built only when a non-default loading mode is set and none is
                // stored yet, so later draws of the same item reuse the stored URL.
                if (Item.ItemLoading != default(DrawLoading) && string.IsNullOrEmpty(Item.ItemLoadingUrl))
                {
                    Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
                switch (Item.ItemLoading)
                {
                    case DrawLoading.None:
                        return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    case DrawLoading.After:
                        return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    case DrawLoading.Continuous:
                        return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    case DrawLoading.Manual:
                        return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    // Loading modes not listed here fall back to drawing immediately.
                    default:
                        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Chooses between bare output and output that may be wrapped in a container; the markup
        /// itself always comes from DrawNoContainer.
        /// </summary>
        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Without a Type attribute the kind stays Grid, which reaches DrawGrid through the
            // default branch.
            HtmlGridType VType = HtmlGridType.Grid;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                VType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGridType.Grid);
            }
            // The four NoContainer types skip the container check entirely. Every other type,
            // including any type not listed, goes through DrawGrid, where the draw option decides
            // whether to wrap the result.
            switch (VType)
            {
                case HtmlGridType.NoContainer:
                    return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.TreeNoContainer:
                    return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.ProNoContainer:
                    return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.CardNoContainer:
                    return DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.Tree:
                    return DrawGrid(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.Pro:
                    return DrawGrid(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.Card:
                    return DrawGrid(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                default:
                    return DrawGrid(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// Draws the placeholder shape of the grid. Its kind mapping differs from DrawWeb: Card,
        /// CardNoContainer and NoContainer all fall to the default branch, giving the normal
        /// skeleton with no container.
        /// </summary>
        public override ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlGridType VType = HtmlGridType.Grid;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                VType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGridType.Grid);
            }
            // Child widths are computed once per item; the _CalculateWidth flag set right after
            // stops later draws from recomputing them.
            if (!Item.CheckAttribute(ItemAttribute._CalculateWidth))
            {
                ElementCompiler.CalculateWidth(User, RunOption, Item.GetItems(), DataRow, BaseDetail);
                Item.AddAttribute(ItemAttribute._CalculateWidth, true);
            }
            switch (VType)
            {
                case HtmlGridType.Tree:
                    // Tree, Pro and Grid kinds get their skeleton wrapped in the same container as
                    // the full draw, so both markups share the outer element.
                    return DrawContainer(User, RunOption, Item, HtmlGridTree.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail), DrawOption, DataRow, BaseDetail);

                case HtmlGridType.TreeNoContainer:
                    return HtmlGridTree.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.Pro:
                    return DrawContainer(User, RunOption, Item, HtmlGridPro.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail), DrawOption, DataRow, BaseDetail);

                case HtmlGridType.ProNoContainer:
                    return HtmlGridPro.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                case HtmlGridType.Grid:
                    return DrawContainer(User, RunOption, Item, HtmlGridNormal.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail), DrawOption, DataRow, BaseDetail);

                // Every kind without its own case, including Card, is drawn as the normal skeleton
                // without a wrapper.
                default:
                    return HtmlGridNormal.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// Wraps already drawn content in an app-grid element with the grid class, an optional
        /// responsive class, an optional compiled container class, an id of its own and a
        /// data-parent marker of "0".
        /// </summary>
        public ActionResult DrawContainer(AdvUser User, RunOption RunOption, ObjectItem Item, ActionResult Value, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The tag is created from the item's id but disposed when this block ends, so its
            // output is captured by Draw before returning.
            using (HtmlTag VData = new HtmlTag(Item.Id.ToString(), "app-grid"))
            {
                VData.Class.Append("sp-d-grid");
                // The responsive class is added only when the item has a non-empty responsive
                // type, and its suffix is that type.
                if (Item.CheckAttribute(ItemAttribute._ResponsiveType) && !string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute._ResponsiveType)))
                {
                    VData.Class.Append("sp-g-" + Item.GetAttribute(ItemAttribute._ResponsiveType));
                }

                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    // The container class is compiled against the current row and base detail
                    // before being appended, so it can differ from row to row.
                    VData.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                // The element id is replaced here: an item named "Orders" ends up with id
                // "divOrders".
                VData.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                VData.InnerHtml.Append(Value);
                VData.AddAttribute("data-parent", "0");
                return new ActionResult(VData.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Always draws the content first; the draw option then decides, per item and row, whether
        /// it is returned as is or wrapped by DrawContainer.
        /// </summary>
        public ActionResult DrawGrid(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            ActionResult VData = DrawNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                return DrawContainer(User, RunOption, Item, VData, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                return VData;
            }
        }

        /// <summary>
        /// Builds the grid markup without a wrapper. It first derives filter conditions, then
        /// merges them into the item's query, then draws the rows with the renderer for the grid
        /// kind, preceded by script values for the current filter and order.
        /// </summary>
        public ActionResult DrawNoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Starts from an empty set so that, with no object or no items, the condition choice
            // below falls through to the object's own condition or an empty one.
            AdvObjectItems VItems = new AdvObjectItems();
            if (RunOption.Object != null && RunOption.Object.Items != null)
            {
                // Only the object's items placed at the filter and page positions take part in
                // building the conditions.
                VItems = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Filter, DrawPosition.Page }, true, true);
            }

            // Conditions are built under a copy of the draw option set to the filter position.
            using (DrawOption NewDrawOption = new DrawOption(DrawOption, DrawPosition.Filter))
            {
                // Condition source, in priority order: conditions built from the filter and page
                // items when there is at least one; else the object's existing Condition; else an
                // empty condition set built with the original draw option.
                using (AdvObjectConditions VCondition = (VItems != null && VItems.Count > 0) ?
                    new AdvObjectConditions(User, RunOption, VItems, NewDrawOption, DataRow, BaseDetail) :
                    RunOption.Object != null && RunOption.Object.Condition != null ?
                    RunOption.Object.Condition :
                    new AdvObjectConditions(User, RunOption, new AdvObjectItems(), DrawOption, DataRow, BaseDetail))
                {
                    var VQuery = new StringBuilder();
                    if (Item.Action != null)
                    {
                        VQuery.Append(Item.Action.ToString());
                        // The filter is merged only when the query is non-empty, has no [DATABASE]
                        // marker, contains no "exec " in any letter case, and the filter is
                        // non-empty; "EXEC dbo.Report" is left unchanged.
                        if (VQuery.Length > 0 && !VQuery.ToString().Contains("[DATABASE]") && VQuery.ToString().IndexOf("exec ", StringComparison.OrdinalIgnoreCase) == -1 && !string.IsNullOrEmpty(VCondition.FilterQuery))
                        {
                            // The filter joins the query's own where clause, not a subquery's:
                            // "select * from T where A=1" with filter "B=2" becomes "select * from
                            // T  where B=2 and A=1", and "select * from T" ends with " where B=2".
                            VQuery = new StringBuilder(ObjectControl.AddFilter(VQuery.ToString(), VCondition.FilterQuery));
                        }
                    }

                    #region "Grid"

                    // The kind is read again here because DrawGrid calls this method for every
                    // kind, so the renderer choice below cannot rely on DrawWeb's earlier reading.
                    HtmlGridType VType = HtmlGridType.Grid;
                    if (Item.CheckAttribute(ItemAttribute.Type))
                    {
                        VType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGridType.Grid);
                    }
                    // This filter-typed draw option is passed only to the normal grid renderer;
                    // the tree, pro and card renderers get the original draw option.
                    using (DrawOption VFilterOption = new DrawOption(DrawOption, DrawType.Filter))
                    {
                        // Paging is built from the item together with the two filter URLs of the
                        // current conditions, and its PagingCount later sets the page size for the
                        // query.
                        using (UltraPaging VPaging = Item.Paging(User, RunOption, DrawOption, DataRow, BaseDetail, VCondition.FilterUrl(true), VCondition.FilterUrl(false)))
                        {
                            var VData = new ActionResult();
                            // The _FilterQuery script value is emitted only when the condition set
                            // gives a non-null non-empty filter; otherwise no value is set.
                            if (VCondition.FilterNotEmpty() != null)
                            {
                                VData.Append(JavaScript.SetValue("_FilterQuery", VCondition.FilterNotEmpty()));
                            }
                            if (VCondition.FilterOrderBy != null)
                            {
                                VData.Append(JavaScript.SetValue("_FilterOrder", VCondition.FilterOrderBy));
                            }

                            // Data already attached to the item takes precedence: when present the
                            // query is not run at all, even if one exists.
                            if (Item.Data != null)
                            {
                                switch (VType)
                                {
                                    // Each container kind and its NoContainer counterpart share
                                    // one renderer; the wrapper is decided by the caller, not
                                    // here.
                                    case HtmlGridType.Tree:
                                        VData.Append(HtmlGridTree.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.TreeNoContainer:
                                        VData.Append(HtmlGridTree.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.Pro:
                                        VData.Append(HtmlGridPro.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.ProNoContainer:
                                        VData.Append(HtmlGridPro.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.Card:
                                        VData.Append(HtmlGridCard.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.CardNoContainer:
                                        VData.Append(HtmlGridCard.Draw(User, RunOption, Item, Item.Data, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    default:
                                        VData.Append(HtmlGridNormal.Draw(User, RunOption, Item, Item.Data, VFilterOption, DataRow, BaseDetail, VPaging));
                                        break;
                                }
                            }
                            else if (VQuery.Length > 0)
                            {
                                using (SqlOption VOption = new SqlOption(SqlSource.Program))
                                {
                                    // The page index comes from the base detail and the page size
                                    // from the paging object, so the query returns only the
                                    // current page.
                                    using (SqlPaging VSqlPaging = new SqlPaging(Code.GetPageIndex(BaseDetail), VPaging.PagingCount))
                                    {
                                        // The loaded rows are disposed when this block ends, after
                                        // the renderer has returned its markup.
                                        using (var VDatas = UltraData.Compile(User, RunOption, VOption, VSqlPaging, VQuery.ToString(), DataRow, BaseDetail))
                                        {
                                            switch (VType)
                                            {
                                                case HtmlGridType.Tree:
                                                    VData.Append(HtmlGridTree.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                case HtmlGridType.TreeNoContainer:
                                                    VData.Append(HtmlGridTree.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                case HtmlGridType.Pro:
                                                    VData.Append(HtmlGridPro.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                case HtmlGridType.ProNoContainer:
                                                    VData.Append(HtmlGridPro.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                case HtmlGridType.Card:
                                                    VData.Append(HtmlGridCard.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                case HtmlGridType.CardNoContainer:
                                                    VData.Append(HtmlGridCard.Draw(User, RunOption, Item, VDatas, DrawOption, DataRow, BaseDetail, VPaging));
                                                    break;

                                                default:
                                                    // As with attached data, only the normal grid
                                                    // renderer receives the filter-typed draw option.
                                                    VData.Append(HtmlGridNormal.Draw(User, RunOption, Item, VDatas, VFilterOption, DataRow, BaseDetail, VPaging));
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With neither attached data nor a query, each renderer but the
                                // normal grid's is called with null data.
                                switch (VType)
                                {
                                    case HtmlGridType.Tree:
                                        VData.Append(HtmlGridTree.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.TreeNoContainer:
                                        VData.Append(HtmlGridTree.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.Pro:
                                        VData.Append(HtmlGridPro.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.ProNoContainer:
                                        VData.Append(HtmlGridPro.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.Card:
                                        VData.Append(HtmlGridCard.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    case HtmlGridType.CardNoContainer:
                                        VData.Append(HtmlGridCard.Draw(User, RunOption, Item, null, DrawOption, DataRow, BaseDetail, VPaging));
                                        break;

                                    default:
                                        // The normal grid draws its items as one row where they carry
                                        // texts of their own (the IranTax check's messages), not a row's
                                        // placeholders; else no rows.
                                        using (AdvData VRow = new AdvData())
                                        {
                                            // At most one empty row is added however many items
                                            // qualify; an item counts only if its value is
                                            // non-null, non-empty and not a short code.
                                            if (Item.GetItems() != null && Item.GetItems().Cast<ObjectItem>().Any(VItem => VItem.Value != null && !VItem.Value.IsNullOrEmpty() && !Code.CheckShortCode(VItem.Value.ToString())))
                                                VRow.Table.Add(new AdvDataRow());
                                            // The result is marked as a success even when the
                                            // table has no rows, so the renderer gets a completed
                                            // load rather than a failed one.
                                            VRow.SqlResult.ResultType = ResultType.Success;
                                            VData.Append(HtmlGridNormal.Draw(User, RunOption, Item, VRow, VFilterOption, DataRow, BaseDetail, VPaging));
                                        }
                                        break;
                                }
                            }
                            // Holds the optional filter and order script values followed by the
                            // rendered grid.
                            return VData;
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Form drawing goes through the same loading and kind dispatch as a page draw.
        /// </summary>
        public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Popup, meta and script children are excluded before widths are calculated, so they
            // take no share of the report width.
            var VItems = Item.GetItems().Except(new int[] { (int)ComponentType.Popup, (int)ComponentType.Meta, (int)ComponentType.Js });
            // Unlike DrawSkeleton, widths are calculated here only when at least one child remains
            // after the exclusion; the flag is then set so later report draws skip the step.
            if (!Item.CheckAttribute(ItemAttribute._CalculateWidth) && VItems != null && VItems.Count > 0)
            {
                ElementCompiler.CalculateWidth(User, RunOption, VItems, DataRow, BaseDetail);
                Item.AddAttribute(ItemAttribute._CalculateWidth, true);
            }
            // The report renderer receives the item itself, not the filtered child list.
            return HtmlGridReport.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Same one-time width step as DrawReport, for the list form of a report that returns rows
        /// instead of markup.
        /// </summary>
        public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            var VItems = Item.GetItems().Except(new int[] { (int)ComponentType.Popup, (int)ComponentType.Meta, (int)ComponentType.Js });
            if (!Item.CheckAttribute(ItemAttribute._CalculateWidth) && VItems != null && VItems.Count > 0)
            {
                ElementCompiler.CalculateWidth(User, RunOption, VItems, DataRow, BaseDetail);
                Item.AddAttribute(ItemAttribute._CalculateWidth, true);
            }
            return HtmlGridReport.DrawList(User, RunOption, Report, Item, DrawOption, DataRow, BaseDetail);
        }

        #endregion "Action"

        #region "Config"

        /// <summary>
        /// Lists the configurable option names; each key maps to a template of the form "Key:=;"
        /// with an empty value to be filled in.
        /// </summary>
        public override JsonList Options()
        {
            JsonObject VData = new JsonObject();
            VData.Add("_EmptyCount", "_EmptyCount:=;");
            VData.Add("_MinimumRow", "_MinimumRow:=;");
            VData.Add("_IsMultiLine", "_IsMultiLine:=;");
            VData.Add("_ResponsiveType", "_ResponsiveType:=;");
            VData.Add("ClassContainer", "ClassContainer:=;");
            VData.Add("GridTag", "GridTag:=;");
            VData.Add("SectionTag", "SectionTag:=;");
            VData.Add("RowTag", "RowTag:=;");
            VData.Add("CellTag", "CellTag:=;");
            return VData;
        }

        #endregion "Config"

        #region "Utils"

        /// <summary>
        /// Sets the disposed flag on the first call only; the base disposal runs on every call and
        /// is always passed true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion "Utils"
    }

    /// <summary>
    /// Grid group component: registered like the grid with its own id, name and icon, and with the
    /// same routing shape, but both of its drawing paths return an empty result.
    /// </summary>
    public class HtmlGridGroup : ComponentElement
    {
        /// <summary>
        ///  div object list
        /// </summary>
        public HtmlGridGroup()
        {
            // Unlike the grid, no kind list is registered here, though DrawWeb still reads a Type
            // attribute.
            _Id = (int)ComponentType.GridGroup;
            _Name = nameof(ComponentType.GridGroup);
            _Category = ComponentCategory.Page;
            _Icon = "/themes/base/images/elements/GridRow.png";
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
            _ReadOnlyAttribute = "disabled";
        }

        #region "Action"

        /// <summary>
        /// Unlike the grid's Draw, no loading URL is prepared and there is no case for the None
        /// mode, so None and any unlisted mode reach DrawWeb.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Item.IsLoading(DrawOption))
            {
                switch (Item.ItemLoading)
                {
                    case DrawLoading.After:
                        return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    case DrawLoading.Continuous:
                        return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    case DrawLoading.Manual:
                        return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    default:
                        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Only the NoContainer kind takes its own path; every other value, including the Group
        /// fallback, goes to DrawGroup.
        /// </summary>
        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlGridGroupType VType = HtmlGridGroupType.Group;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                VType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGridGroupType.Group);
            }
            if (VType == HtmlGridGroupType.NoContainer)
            {
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            return DrawGroup(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Returns an empty result whatever the item holds.
        /// </summary>
        public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return new ActionResult();
        }

        /// <summary>
        /// Returns an empty result whatever the item holds, so a group draws nothing on either
        /// path.
        /// </summary>
        public ActionResult DrawGroup(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return new ActionResult();
        }

        #endregion "Action"

        #region "Config"

        /// <summary>
        /// A grid group offers no configurable options: the list is an empty array.
        /// </summary>
        public override JsonList Options()
        {
            return new JsonArray();
        }

        #endregion "Config"

        #region "Utils"

        /// <summary>
        /// Same pattern as the grid: the flag is set once and the base disposal runs on every call
        /// with true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion "Utils"
    }
}
