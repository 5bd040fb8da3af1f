/*
 * Renders a data-bound grid as nested HTML tags: a container, an optional header and filter, a
 * body section with one row per data row plus padding rows, and an optional footer that can hold a
 * pager. Draw checks the data, keeps the child items whose show conditions pass, and splits off
 * the items selected by 43 as extra content drawn after each row. It also calculates column widths
 * once per item, marking the item with an attribute so later draws skip that step. Each data row
 * goes through ShowMain, which builds a row, or a form wrapper when the item has an input mode,
 * with one cell per visible item. UltraEmpty builds the padding rows, and DrawSkeleton resolves
 * the same placeholder row count as the empty-data branch before handing off to the shared base
 * helper.
 */
using System.Text;
using System.Data;
namespace Smartstore
{
    internal static class HtmlGridNormal
    {
        /// <summary>
        /// Attribute kinds copied from the item onto the grid container by HtmlTag.AddAttribute,
        /// passed together with ReadOnlyAttribute.
        /// </summary>
        private static ComponentAttribute[] Attributes =
        {
            ComponentAttribute.Class, ComponentAttribute.Style
            , ComponentAttribute.Readonly, ComponentAttribute.Disable
        };
        private static string ReadOnlyAttribute = "disabled";
        /// <summary>
        /// Base CSS class of the container; it is also the prefix for the "-rtl", "-body" and
        /// "-footer" classes.
        /// </summary>
        private static string GridClass = "sp-g";
        private static string RowClass = "sp-g-row";
        private static string CellClass = "sp-g-cell";
        /// <summary>
        /// Returns an error page when Data is null or its SqlResult failed, and a message result
        /// when no child item survives filtering. With empty data it may return the OnNoSection
        /// output or an empty placeholder grid. In every other case it returns the full grid HTML.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, AdvData Data, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, UltraPaging ItemPaging)
        {
            string ElementName = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (Data == null || !Code.IsSuccess(Data.SqlResult))
            {
                Application.Savelog(User, RunOption, LogType.System, ResultType.Bad, "Draw Grid", "Data is Error", ElementName);
                // The result type is Bad when Data is null; otherwise it is taken from the failed
                // SQL result.
                using (ActionMessage Ac = new ActionMessage(Data == null ? ResultType.Bad : Data.SqlResult.ResultType))
                {
                    Ac.Title = Titles.Error;
                    Ac.Note = User.Message(Messages.ErrorBadData) + ":" + ElementName;
                    // Users in the admin group see the SQL result's own note in place of the
                    // generic bad-data message.
                    if (Data != null && User.IsAdminGroup)
                        Ac.Note = Data.SqlResult.Note;
                    Ac.Page_Type = PageType.Main;
                    return UltraPage.ShowError(User, RunOption, Ac);
                }
            }
            ObjectItems Items = new AdvObjectItems();
            ObjectItems GridRows = null;
            if (Item.GetItems() != null)
            {
                foreach (ObjectItem subItem in Item.GetItems())
                {
                    // An item with an ItemShow condition is kept only when the condition evaluates
                    // true against the current row and detail list. An item without a condition is
                    // always kept.
                    if (!string.IsNullOrEmpty(subItem.ItemShow))
                    {
                        if (ConditionCompiler.Parser(User, RunOption, Code.Trim(subItem.ItemShow), DataRow, BaseDetail))
                            Items.Add(subItem);
                    }
                    else
                    {
                        Items.Add(subItem);
                    }

                }
                // Items matched by 43 are not drawn as cells; ShowMain renders them after each
                // row's cells, using that row's data.
                GridRows = Items.Where(new int[] { 43 });
                if (GridRows != null && GridRows.Count > 0)
                {
                    // The column list shrinks only when something matched; otherwise Items stays
                    // as it is.
                    Items = Items.Except(new int[] { 43 });
                }
            }

            // This also covers an item with no children, because Items then stays an empty
            // collection.
            if (Items == null || Items.Count == 0) { return new ActionResult(User.Message(Messages.ErrorNotFindItem)); }
            // Widths are computed once per item and marked with _CalculateWidth. Cells later read
            // RealWidth and ItemMinWidth from these results.
            if (!Item.CheckAttribute(ItemAttribute._CalculateWidth))
            {
                ElementCompiler.CalculateWidth(User, RunOption, Items, DataRow, BaseDetail);
                Item.AddAttribute(ItemAttribute._CalculateWidth, true);
            }
            // With no data rows, the OnNoSection event takes priority, then an _IsEmptyRow
            // placeholder grid. If neither applies, execution falls through and draws the normal
            // grid with an empty body.
            if (Data == null || Data.Empty())
            {
                if (Item.CheckEvent(ItemEvent.OnNoSection))
                {
                    return UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString(), DataRow, BaseDetail);
                }
                if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute._IsEmptyRow, DataRow, BaseDetail)))
                {
                    // The default count is 10. A numeric _EmptyCount wins over _MinimumRow, and
                    // non-numeric values are ignored. For example, _EmptyCount "abc" with
                    // _MinimumRow "5" gives 5 rows.
                    int count = 10;
                    if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int value))
                    {
                        count = value;
                    }
                    else
                    {
                        if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int minvalue))
                        {
                            count = minvalue;
                        }
                    }
                    return HtmlGridBase.UltraClear(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, count, ItemPaging);
                }
            }
            // Tag names default to grid, grid-section, grid-row and grid-cell unless the item
            // overrides them. They are passed on to the header, filter, rows and footer so all
            // parts use the same markup.
            string _GridTag = "grid";
            if (Item.CheckAttribute(ItemAttribute.GridTag))
                _GridTag = Item.GetAttribute(ItemAttribute.GridTag);
            string _SectionTag = "grid-section";
            if (Item.CheckAttribute(ItemAttribute.SectionTag))
                _SectionTag = Item.GetAttribute(ItemAttribute.SectionTag);
            string _RowTag = "grid-row";
            if (Item.CheckAttribute(ItemAttribute.RowTag))
                _RowTag = Item.GetAttribute(ItemAttribute.RowTag);
            string _CellTag = "grid-cell";
            if (Item.CheckAttribute(ItemAttribute.CellTag))
                _CellTag = Item.GetAttribute(ItemAttribute.CellTag);
            using (var MainHtml = new HtmlTag(Item.Id.ToString(), _GridTag))
            {
                // The tag's id is replaced by the element name, so scripts can address the grid by
                // that name.
                MainHtml.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                MainHtml.Class.Append(GridClass);
                if (User.Language.IsRightToLeft)
                    MainHtml.Class.Append(GridClass + "-rtl");
                // A _ResponsiveType of "x" adds the class "sp-g-x".
                if (Item.CheckAttribute(ItemAttribute._ResponsiveType) && !string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute._ResponsiveType)))
                    MainHtml.Class.Append("sp-g-" + Item.GetAttribute(ItemAttribute._ResponsiveType));
                if (Item.CheckAttribute(ItemAttribute._IsMultiLine) && Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsMultiLine)))
                    MainHtml.Class.Append("sp-g-multi");

                if (!Item.Style.IsNullOrEmpty())
                    MainHtml.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                MainHtml.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, ReadOnlyAttribute, false);
                if (Items != null)
                {
                    bool IsShowHeader = true;
                    // The header is shown by default and hidden only when IsShowHeader is present
                    // and evaluates false.
                    if (Item.CheckAttribute(ItemAttribute.IsShowHeader))
                        IsShowHeader = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowHeader));
                    if (IsShowHeader)
                    {
                        MainHtml.AddText(HtmlGridBase.ShowHeader(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, _SectionTag, _RowTag, _CellTag, ItemPaging));
                    }

                    if (HtmlGridBase.IsShowFilter(Items))
                    {
                        MainHtml.AddText(HtmlGridBase.ShowFilter(User, RunOption, Item, Items, DataRow, BaseDetail, _SectionTag, _CellTag));
                    }
                }

                using (var SectionHtml = new HtmlTag(Item.Id.ToString(), _SectionTag))
                {
                    SectionHtml.Class.Append(GridClass + "-body");
                    if (Data != null && Data.Count > 0)
                    {
                        // Details starts from BaseDetail, extended with the outer DataRow's detail
                        // list when there is one. It is shared by every row drawn below.
                        using (JsonArray Details = new JsonArray(BaseDetail))
                        {
                            if (DataRow != null && DataRow.Count > 0)
                                Details.Append(DataRow.ToDetailList());
                            foreach (AdvDataRow dr in Data)
                            {
                                // With an OnDrawRow event, each row gets its own detail list built
                                // from the row and the shared Details, and that list is disposed
                                // after the row is drawn. Without the event, all rows read the
                                // shared Details.
                                if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                                {

                                    using (JsonList RowDetail = ElementCompiler.OnDrawRow(User, RunOption, Item, dr, Details))
                                    {
                                        SectionHtml.InnerHtml.Append(ShowMain(User, RunOption, Item, Items, GridRows, DrawOption, dr, RowDetail, _RowTag, _CellTag));
                                    }
                                }
                                else
                                {
                                    SectionHtml.InnerHtml.Append(ShowMain(User, RunOption, Item, Items, GridRows, DrawOption, dr, Details, _RowTag, _CellTag));
                                }
                            }
                        }
                    }
                    // Pads the body up to _MinimumRow rows, using 10 when the value is not
                    // numeric. For example, 3 data rows and a minimum of 8 add 5 empty rows, for i
                    // from 3 to 7. Nothing is added when Data is null.
                    if (Item.CheckAttribute(ItemAttribute._MinimumRow))
                    {
                        if (!int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int count))
                            count = 10;
                        if (Data != null && count > Data.Count)
                        {
                            for (int i = Data.Count; i < count; i++)
                            {
                                // UltraEmpty resolves its own row and cell tags, which default to
                                // div rather than to the grid tag defaults.
                                SectionHtml.InnerHtml.Append(UltraEmpty(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail).ToString());
                            }
                        }
                    }
                    MainHtml.InnerHtml.Append(SectionHtml.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

                // An explicit IsShowFooter attribute decides. Without it, the footer is shown when
                // the item has footer content or any column carries a Footer attribute.
                bool IsShowFooter = true;
                if (Item.CheckAttribute(ItemAttribute.IsShowFooter))
                    IsShowFooter = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowFooter));
                else
                {
                    IsShowFooter = !Item.Footer.IsNullOrEmpty() || Item.Footer.Items != null;
                    if (!IsShowFooter && Items != null && Items.Count > 0)
                    {
                        foreach (ObjectItem itm in Items)
                        {
                            if (itm.CheckAttribute(ItemAttribute.Footer))
                                IsShowFooter = true;
                        }
                    }
                }
                // The footer section is also built for paging alone, so a pager appears even when
                // the footer is turned off.
                if (IsShowFooter || ItemPaging.IsPaging)
                {
                    int h = Item.Id;
                    using (var FooterHtml = new HtmlTag(h.ToString(), _SectionTag))
                    {
                        FooterHtml.Class.Append(GridClass + "-footer");
                        // Footer content is checked again, apart from IsShowFooter. A section
                        // built only for paging, or forced on with no content, therefore holds
                        // just the pager or nothing.
                        bool Is_IsShowFooter = !Item.Footer.IsNullOrEmpty() || Item.Footer.Items != null;
                        if (Items != null && Items.Count > 0)
                        {
                            foreach (ObjectItem itm in Items)
                            {
                                if (itm.CheckAttribute(ItemAttribute.Footer))
                                    Is_IsShowFooter = true;
                            }
                        }
                        if (Is_IsShowFooter)
                            FooterHtml.AddText(HtmlGridBase.ShowFooter(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, GridClass, _SectionTag, _RowTag, _CellTag));
                        if (ItemPaging.IsPaging)
                        {
                            // The pager is a temporary object item. It gets a copy built from
                            // Data, the current page index read from BaseDetail, the paging URL,
                            // and a refresh aimed at PagingDivName.
                            using (AdvObjectItem PagerNexts = new AdvObjectItem("Pager", ComponentType.Pager))
                            {
                                PagerNexts.Data = new AdvData(Data);
                                PagerNexts.Value = new ActionResult(Code.GetPageIndex(BaseDetail).ToString());
                                PagerNexts.Action = User.CreateUrl(RunOption, ItemPaging.PagingUrl);
                                PagerNexts.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Refresh.ToString());
                                PagerNexts.AddAttribute(ItemAttribute.Ultra_Target, ItemPaging.PagingDivName);
                                // PagingCount is taken from the grid item first, then from
                                // RunOption, and last from ItemPaging.
                                if (Item.CheckAttribute(ItemAttribute.PagingCount))
                                {
                                    PagerNexts.AddAttribute(ItemAttribute.PagingCount, Item.GetAttribute(ItemAttribute.PagingCount));
                                }
                                else if (RunOption.CheckAttribute(ItemAttribute.PagingCount))
                                {
                                    PagerNexts.AddAttribute(ItemAttribute.PagingCount, RunOption.GetAttribute(ItemAttribute.PagingCount));
                                }
                                else
                                {
                                    PagerNexts.AddAttribute(ItemAttribute.PagingCount, ItemPaging.PagingCount);
                                }

                                FooterHtml.AddText(ElementCompiler.ParserObject(User, RunOption, PagerNexts, DrawOption, DataRow, BaseDetail));
                            }
                        }
                        MainHtml.InnerHtml.Append(FooterHtml.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
                // The header, filter, body and footer have all been appended to MainHtml's content
                // by this point.
                return new ActionResult(MainHtml.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Builds one placeholder row from the visible items, or returns the not-found message when
        /// there are no items.
        /// </summary>
        private static ActionResult UltraEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string _RowTag = "div";
            if (BaseItem.CheckAttribute(ItemAttribute.RowTag))
                _RowTag = BaseItem.GetAttribute(ItemAttribute.RowTag);
            string _CellTag = "div";
            if (BaseItem.CheckAttribute(ItemAttribute.CellTag))
                _CellTag = BaseItem.GetAttribute(ItemAttribute.CellTag);
            if (Items != null && Items.Count > 0)
            {
                return HtmlGridBase.ShowEmpty(User, RunOption, BaseItem, Items, DrawOption, DataRow, BaseDetail, _RowTag, _CellTag);
            }
            return new ActionResult(User.Message(Messages.ErrorNotFindItem));
        }
        /// <summary>
        /// Draws one data row and returns its HTML. The row and any GridRows output share a
        /// tag-less HtmlTagMeta wrapper, so both come back as one string.
        /// </summary>
        private static ActionResult ShowMain(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, ObjectItems GridRows, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string RowTag, string CellTag)
        {
            HtmlTagMeta MainHtml = new HtmlTagMeta("");
            HtmlTag RowTr;
            // In form mode the row becomes an "ultra-form" tag. Its form-action comes from the
            // Form_Action attribute, or else from the running object's URL, or stays empty.
            if (BaseItem.ItemMode != InputMode.None)
            {
                string ActionUrl = "";
                if (BaseItem.CheckAttribute(ItemAttribute.Form_Action))
                    ActionUrl = BaseItem.GetAttribute(ItemAttribute.Form_Action);
                else if (RunOption.Object != null)
                    ActionUrl = RunOption.Object.GetObjectUrl(RunOption, false);
                RowTr = MainHtml.Add(BaseItem.Id.ToString(), "ultra-form");
                // The row id is the item name plus the one-based row index; for example, item
                // "list" at Index 0 gives "list1".
                RowTr.Id = BaseItem.ItemName + (DataRow.Index + 1).ToString();
                RowTr.AddAttribute("form-action", ActionUrl);
            }
            else
            {
                RowTr = MainHtml.Add(BaseItem.Id.ToString(), RowTag);
                RowTr.Id = BaseItem.ItemName + (DataRow.Index + 1).ToString();
            }
            RowTr.Class.Append(RowClass);
            // Per-row _Class and _Style values come from the detail list, for example one built by
            // OnDrawRow.
            if (!BaseDetail.IsNullOrEmpty("_Class"))
                RowTr.Class.Append(BaseDetail["_Class"].ToString());
            if (!BaseDetail.IsNullOrEmpty("_Style"))
                RowTr.Style.Append(BaseDetail["_Style"].ToString());
            // Collects the context-menu and click handlers, each used as is when it contains "(".
            // A bare name is wrapped instead: "menu(name)" for the context menu and
            // "click(quick('name'));" for a click. When both exist they are concatenated.
            StringBuilder OnClick = new StringBuilder();
            if (Items != null && Items.Count > 0)
            {
                if (BaseItem.CheckEvent(ObjectEvent.OnContextMenu))
                {
                    string ClickText = BaseItem.GetEvent(ItemEvent.OnContextMenu).ToString();
                    if (!ClickText.Contains('('))
                        OnClick.Append("menu(" + ClickText + ")");
                    else
                        OnClick.Append(ClickText);
                }
                if (BaseItem.CheckEvent(ObjectEvent.OnClick))
                {
                    string ClickText = BaseItem.GetEvent(ItemEvent.OnClick).ToString();
                    if (!ClickText.Contains('('))
                        OnClick.Append("click(quick('" + ClickText + "'));");
                    else
                        OnClick.Append(ClickText);
                }
                // The collected handlers become ready-made ultra="..." attribute text, which cells
                // without their own OnClick reuse.
                if (!string.IsNullOrEmpty(OnClick.ToString()))
                    OnClick = new StringBuilder(" ultra=\"" + OnClick + "\"");
            }

            using (var OtherDrawOption = new DrawOption(DrawOption, DrawPosition.GridCell))
            {
                if (Items != null && Items.Count > 0)
                {
                    // index counts every item, hidden ones included, so data-col is the item's
                    // position in Items. For example, with a hidden item first, the first visible
                    // cell gets data-col 1.
                    int index = 0;
                    if (BaseItem.ItemMode != InputMode.None)
                    {
                        // In form mode, Hidden items are written directly into the row
                        // before the cells. They are never drawn as cells in either mode.
                        foreach (ObjectItem item in Items)
                        {
                            if (item.ElementId == (int)ComponentType.Hidden)
                                RowTr.AddText(ElementCompiler.ParserWebList(User, RunOption, item, OtherDrawOption, DataRow, BaseDetail));
                        }
                    }
                    foreach (ObjectItem Item in Items)
                    {
                        if (!Item.ItemIsHidden && Item.ElementId != (int)ComponentType.Hidden)
                        {
                            // An item's own Class is compiled through ShortCodes. Without one,
                            // buttons, images and pictures are centred.
                            HtmlClass SpanClass = new HtmlClass(CellClass);
                            if (!Item.Class.IsNullOrEmpty())
                            {
                                SpanClass.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                            }
                            else if (Item.ElementId == (int)ComponentType.Button || Item.ElementId == (int)ComponentType.Image || Item.ElementId == (int)ComponentType.Picture)
                            {
                                SpanClass.Append("sp-center");
                            }
                            if (Item.CheckAttribute(ItemAttribute.ClassBody))
                            {
                                SpanClass.Append(Item.GetAttribute(ItemAttribute.ClassBody));
                            }
                            if (Item.ElementId == (int)ComponentType.Frame)
                                SpanClass.Append("sp-d-frame");
                            // min-width in px and max-width in percent are omitted when their
                            // value is zero, and width is always written. For example, a RealWidth
                            // of 25 gives "width:25%;max-width:25%;", formatted with the user's
                            // number format.
                            string minW = Item.ItemMinWidth == 0 ? "" : "min-width:" + Item.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                            string maxW = Item.RealWidth == 0 ? "" : "max-width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";
                            var ItemDiv = RowTr.Add(BaseItem.Id.ToString(), CellTag);
                            if (Item.ElementId != (int)ComponentType.Custom)
                            {
                                // Custom items get no data-name attribute.
                                ItemDiv.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
                            }
                            ItemDiv.Class.Append(SpanClass.ToString());
                            ItemDiv.AddAttribute("data-parent", Item.ParentId.ToString());
                            ItemDiv.AddAttribute("data-col", index.ToString());
                            ItemDiv.AddAttribute("data-row", (DataRow.Index + 1).ToString());
                            if (!Item.Style.IsNullOrEmpty())
                                ItemDiv.Style.Append(Item.Style + ";");
                            ItemDiv.Style.Append("width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + minW + maxW);
                            // Button, Buttons and Link items get no click handler. The others
                            // take their own OnClick, or else the row-level handler.
                            if (Item.ElementId != (int)ComponentType.Button && Item.ElementId != (int)ComponentType.Buttons && Item.ElementId != (int)ComponentType.Link)
                            {
                                if (Item.CheckEvent(ObjectEvent.OnClick))
                                {
                                    ItemDiv.AddAttribute("", ShortCodes.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnClick).ToString(), DataRow, BaseDetail));
                                }
                                else if (!string.IsNullOrEmpty(OnClick.ToString()))
                                {
                                    ItemDiv.AddAttribute("", ShortCodes.Compile(User, RunOption, OnClick.ToString(), DataRow, BaseDetail));
                                }
                            }
                            // The cell content is rendered with the caller's DrawOption, while
                            // hidden items above use OtherDrawOption.
                            ItemDiv.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                        }
                        index++;
                    }

                }
            }
            // Items split off by 43 in Draw are rendered after the row, inside the same wrapper
            // and with the same row data.
            if (GridRows != null && GridRows.Count > 0)
            {
                MainHtml.AddText(ElementCompiler.ParserObjects(User, RunOption, GridRows, DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(MainHtml.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        /// <summary>
        /// Resolves the placeholder row count the same way as Draw's empty-data branch: 10 by
        /// default, then a numeric _EmptyCount, otherwise a numeric _MinimumRow.
        /// </summary>
        internal static ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            int count = 10;
            if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int value))
            {
                count = value;
            }
            else
            {
                if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int minvalue))
                {
                    count = minvalue;
                }
            }
            return HtmlGridBase.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail, count);
        }
    }
}
