/*
 * Renders a data-bound grid as a tree of HTML tags, and also provides a day-grid component with
 * one row per hour. HtmlGridTree.Draw first checks the data and keeps only the items whose
 * show-condition passes. It sizes their widths once, then handles empty data by running an event
 * or drawing placeholder rows. Otherwise it builds a main tag holding header, filter, body and
 * footer sections, with a pager in the footer when paging is on. The body calls ShowMain once per
 * data row. ShowMain draws the row's cells and recurses into the row's Detail rows, placing them
 * in a hidden collapsible group. HtmlDayGrid.Draw picks a loading mode and otherwise draws a fixed
 * 24-row time grid.
 */
using System;
using System.Xml.Schema;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Data.Common;
using System.Management;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Net.Sockets;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Http;

internal static class HtmlGridTree
{
    /// <summary>
    /// Component attributes passed to MainTag.AddAttribute together with ReadOnlyAttribute, so the
    /// grid's class, style, read-only and disabled settings are written onto the outer tag.
    /// </summary>
    private static ComponentAttribute[] Attributes = new ComponentAttribute[]{ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Readonly,ComponentAttribute.Disable};
    private static string ReadOnlyAttribute="disabled";
    private static string GridClass= "sp-g";
    private static string RowClass = "sp-g-row";
    private static string CellClass = "sp-g-cell";
    /// <summary>
    /// Builds the grid's HTML and returns it as an ActionResult. Bad data, no visible items and
    /// empty data each return early with a different result. Otherwise the grid is drawn from
    /// Items, with ShowMain producing each body row.
    /// </summary>
    public static ActionResult Draw(AdvUser User,RunOption RunOption, ObjectItem Item, AdvData Data, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail,UltraPaging ItemPaging)
    {
        string name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // A null data set or a failed SqlResult yields a logged error page rendered through
        // ElementCompiler instead of a grid.
        if (Data == null || !Code.IsSuccess(Data.SqlResult))
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.Failed, "Draw Grid", "Data is Error", name);
            using (DrawOption _DrawOption = new DrawOption(DrawType.Html))
            {
                using (AdvObjectItem errorItem = new AdvObjectItem("Error", SystemElementType.ErrorPage, HtmlErrorPageType.ErrorPage))
                {
                    // The title uses the generic bad-data message when there is no data, and
                    // otherwise the message for the SQL result type.
                    errorItem.Title = Data == null ? new AdvObjectPart(User.Message(Messages.ErrorBadData)) : new AdvObjectPart(User.Message(Code.Message(Data.SqlResult.ResultType)));
                    errorItem.Footer = new AdvObjectPart(User.Message(Messages.ErrorBadData) + ":" + name);
                    // Only users in the admin group see the raw SQL note as the error page's
                    // value.
                    if (User.IsAdminGroup && Data != null) errorItem.Value = new ActionResult(Data.SqlResult.Note);
                    return ElementCompiler.Compile(User, RunOption, errorItem, _DrawOption, DataRow, BaseDetail);
                }
        }
        }
        ObjectItems Items = new AdvObjectItems();
        ObjectItems Detail = null;
        if (Item.GetItems() != null)
        {
            foreach (ObjectItem mItem in Item.GetItems())
            {
                // An item with a non-empty ItemShow condition is kept only when
                // ConditionCompiler.Parser accepts it for the current row. Items without a
                // condition are always kept.
                if (!string.IsNullOrEmpty(mItem.ItemShow))
                {
                    if (ConditionCompiler.Parser(User, RunOption, Code.Trim(mItem.ItemShow), DataRow, BaseDetail)) Items.Add(mItem);
                }
                else Items.Add(mItem);
            }
            // Items matched by Where with the value 43 are split off into Detail and removed from
            // Items, so they are not drawn as ordinary columns.
            Detail = Items.Where(new int[] { 43 });
            if (Detail != null && Detail.Count > 0)
            {
                Items = Items.Except(new int[] { 43 });
            }
        }
        // When every item was filtered out, the result is a not-found message instead of an empty
        // grid.
        if (Items == null || Items.Count == 0) return new ActionResult(User.Message(Messages.ErrorNotFindItem));
        // Widths are calculated once per item. The _CalculateWidth attribute marks the item so
        // later draws of the same item skip the calculation.
        if (!Item.CheckAttribute(ItemAttribute._CalculateWidth))
        {
            ElementCompiler.CalculateWidth(User, RunOption, Items, DataRow, BaseDetail);
            Item.AddAttribute(ItemAttribute._CalculateWidth, true);
        }
        // Data cannot be null at this point because of the check above, so only Empty() decides
        // this branch. An OnNoSection event takes precedence over placeholder rows. If neither
        // applies, drawing continues with an empty body.
        if (Data == null || Data.Empty())
        {
           if (Item.CheckEvent(ItemEvent.OnNoSection))
            {
                return UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString(), DataRow, BaseDetail, 0, false);
            }
            if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute._IsEmptyRow, DataRow, BaseDetail)))
            {
                // Placeholder count: a parsable _EmptyCount wins, then a parsable _MinimumRow,
                // else 10. For example, _EmptyCount "abc" with _MinimumRow "5" gives 5 rows.
                int intTotal = 10;
                if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int count)) intTotal = count;
                else if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int totalRows)) intTotal = totalRows;
                return HtmlGridBase.UltraClear(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, intTotal, ItemPaging);
            }
        }
        // Each structural tag name has a default and can be replaced through the matching item
        // attribute.
        string StrGridTag = "grid";
        if (Item.CheckAttribute(ItemAttribute.GridTag))StrGridTag=Item.GetAttribute(ItemAttribute.GridTag);
        string StrSectionTag = "grid-section";
        if (Item.CheckAttribute(ItemAttribute.SectionTag)) StrSectionTag = Item.GetAttribute(ItemAttribute.SectionTag);
        string StrRowTag = "grid-row";
        if (Item.CheckAttribute(ItemAttribute.RowTag)) StrRowTag = Item.GetAttribute(ItemAttribute.RowTag);
        string StrGroupTag = "grid-group";
        if (Item.CheckAttribute(ItemAttribute.GroupTag)) StrGroupTag = Item.GetAttribute(ItemAttribute.GroupTag);
        string StrCellTag = "grid-cell";
        if (Item.CheckAttribute(ItemAttribute.CellTag)) StrCellTag = Item.GetAttribute(ItemAttribute.CellTag);
        // MainTag is created before the try so that the finally block can dispose it. The drawn
        // HTML is captured in the returned ActionResult before disposal runs.
        HtmlTag MainTag = new HtmlTag(Item.Id.ToString(), StrGridTag, "");    
        try
        {
             MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            MainTag.Class.Append(HtmlGridTree.GridClass);
            if (User.Language.IsRightToLeft) MainTag.Class.Append(HtmlGridTree.GridClass +"-rtl");
            if (Item.CheckAttribute(ItemAttribute._ResponsiveType) && !string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute._ResponsiveType))) MainTag.Class.Append("sp-g-" + RunOption.GetAttribute(ObjectAttribute._ResponsiveType));
            if (Item.CheckAttribute(ItemAttribute._IsMultiLine) && Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsMultiLine))) MainTag.Class.Append("sp-g-multi");
            if(!Item.Style.IsNullOrEmpty()) MainTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            MainTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, ReadOnlyAttribute);
            
            if (Items != null)
            {
                bool IsShowHeader = true;
                // The header is shown unless the IsShowHeader attribute is present and evaluates
                // to false.
                if (Item.CheckAttribute(ItemAttribute.IsShowHeader)) IsShowHeader = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowHeader));
                if (IsShowHeader) MainTag.AddText(HtmlGridBase.ShowHeader(User,RunOption, Item, Items, DrawOption, DataRow, BaseDetail, StrSectionTag, StrRowTag,StrCellTag,ItemPaging));
                // The filter section is added only when HtmlGridBase.IsShowFilter reports that one
                // of the items needs it.
                if (HtmlGridBase.IsShowFilter(Items)) MainTag.AddText(HtmlGridBase.ShowFilter(User,RunOption, Item, Items,  DataRow, BaseDetail, StrSectionTag,StrCellTag));
            }          
            using (HtmlTag BodyTag = new HtmlTag(Item.Id.ToString(), StrSectionTag, ""))
            {
                BodyTag.Class.Append(HtmlGridTree.GridClass + "-body");
                if (Data != null && Data.Count > 0)
                {
                    // A copy of BaseDetail, extended with the outer DataRow's values, is shared by
                    // all body rows and disposed after the loop.
                    using (JsonList _BaseDetail = new JsonArray(BaseDetail))
                    {
                        if (DataRow != null && DataRow.Count > 0) _BaseDetail.Append(DataRow.ToDetailList());
                        foreach (AdvDataRow _Row in Data)
                        {
                            // Rows are numbered from 1, so Index 2 gives "-3". ShowMain appends
                            // the index again, so that top-level row's path becomes "-3-3".
                            String StrRowNumber = "-" + (_Row.Index + 1).ToString();
                            // With an OnDrawRow event, each row gets its own detail list from the
                            // event. That list is used instead of the shared one and is disposed
                            // after the row.
                            if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                            {
                                using (JsonList dr=ElementCompiler.OnDrawRow(User, RunOption, Item, _Row, _BaseDetail))
                                {
                                    BodyTag.InnerHtml.Append(ShowMain(User, RunOption, Item, Items, Detail, DrawOption, _Row, dr, StrGroupTag, StrRowTag, StrCellTag, StrRowNumber, 0));
                                }
                            }
                            else
                            {
                                BodyTag.InnerHtml.Append(ShowMain(User, RunOption, Item, Items, Detail, DrawOption, _Row, _BaseDetail, StrGroupTag, StrRowTag, StrCellTag, StrRowNumber, 0));
                            }
                        }
                    }
                }
                // Pads the body up to the minimum row count, falling back to 10 when the value
                // does not parse. For example, 3 data rows with _MinimumRow 5 appends 2 UltraEmpty
                // rows.
                if (Item.CheckAttribute(ItemAttribute._MinimumRow))
                {
                    if (!int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int totalRows)) totalRows = 10;
                    if (Data != null && totalRows> Data.Count)
                    {
                        for (int i = Data.Count; i < totalRows; i++)
                        {
                            BodyTag.InnerHtml.Append(HtmlGridBase.UltraEmpty(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail));
                        }
                    }
                }
                MainTag.InnerHtml.Append(BodyTag.Draw(User,RunOption, DrawOption, DataRow, BaseDetail));
            }
            // An explicit IsShowFooter attribute decides on its own. Without it, the footer
            // appears when the item has footer content or footer items, or when any column carries
            // the Footer attribute.
            bool blnShowFooter = true;
            if (Item.CheckAttribute(ItemAttribute.IsShowFooter))
            {
                blnShowFooter = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowFooter));
            }
            else
            {
                blnShowFooter = !Item.Footer.IsNullOrEmpty() || (Item.Footer.Items != null);
                if (!blnShowFooter && Items != null && Items.Count > 0)
                {
                    foreach (ObjectItem mItem in Items)
                    {
                        if (mItem.CheckAttribute(ItemAttribute.Footer)) blnShowFooter = true;
                    }
                }
            }            
            // A footer section is also created when paging is on, even if no footer content was
            // requested.
            if (blnShowFooter || ItemPaging.IsPaging)
            {
                using (HtmlTag FooterTag = new HtmlTag(Item.Id.ToString(), StrSectionTag, ""))
                {
                    FooterTag.Class.Append(HtmlGridTree.GridClass + "-footer");
                    // Footer cells depend only on footer content, not on IsShowFooter. A footer
                    // created only for paging therefore holds just the pager.
                    bool blnIsFooterCell = !Item.Footer.IsNullOrEmpty() || (Item.Footer.Items != null);
                    if (Items != null && Items.Count > 0)
                    {
                        foreach (ObjectItem mItem in Items)
                        {
                            if (mItem.CheckAttribute(ItemAttribute.Footer)) blnIsFooterCell = true;
                        }
                    }
                    if (blnIsFooterCell) FooterTag.AddText(HtmlGridBase.ShowFooter(User,RunOption, Item, Items, DrawOption, DataRow, BaseDetail, GridClass, StrSectionTag,StrRowTag,StrCellTag));
                    if (ItemPaging.IsPaging)
                    {
                        // The pager is a temporary item refreshed into ItemPaging.PagingDivName
                        // from the paging URL. Its value is the current page index read from
                        // BaseDetail.
                        using (AdvObjectItem mItem = new AdvObjectItem("Pager", ComponentType.Pager))
                        {
                            mItem.Data = new AdvData(Data);
                            mItem.Value = new ActionResult(Code.GetPageIndex(BaseDetail).ToString());
                            mItem.Action = User.CreateUrl(RunOption, ItemPaging.PagingUrl);
                            mItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Refresh.ToString());
                            mItem.AddAttribute(ItemAttribute.Ultra_Target, ItemPaging.PagingDivName);
                            // PagingCount precedence: the grid item's attribute, then RunOption's
                            // attribute, then the ItemPaging default.
                            if (Item.CheckAttribute(ItemAttribute.PagingCount))
                                mItem.AddAttribute(ItemAttribute.PagingCount, Item.GetAttribute(ItemAttribute.PagingCount));
                            else if (RunOption.CheckAttribute(ItemAttribute.PagingCount))
                                mItem.AddAttribute(ItemAttribute.PagingCount, RunOption.GetAttribute(ItemAttribute.PagingCount));
                            else
                                mItem.AddAttribute(ItemAttribute.PagingCount, ItemPaging.PagingCount);
                            FooterTag.AddText(ElementCompiler.ParserObject(User, RunOption, mItem, DrawOption, DataRow, BaseDetail));
                        }
                    }
                    MainTag.InnerHtml.Append(FooterTag.Draw(User,RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            return new ActionResult(MainTag.Draw(User,RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (MainTag != null) MainTag.Dispose();
        }
    }
    /// <summary>
    /// Draws one data row into a TagMeta, then draws any Detail rows of that row into a sibling
    /// group tag by calling itself. Nesting therefore goes as deep as the Detail data does. Parent
    /// carries the row path and ParentIndex carries the 1-based index of the enclosing row.
    /// </summary>
    private static ActionResult ShowMain(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, ObjectItems GridRows, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, String GroupTag, String RowTag, String CellTag, String Parent,int ParentIndex)
    {
        HtmlTagMeta TagMeta = new HtmlTagMeta(string.Empty);
        HtmlTag RowTag_ = TagMeta.Add(BaseItem.Id.ToString(), RowTag);
        // Row id is the item name plus the 1-based row index.
        RowTag_.Id = BaseItem.ItemName + (DataRow.Index + 1).ToString();
        RowTag_.Class.Append(HtmlGridTree.RowClass);
        // Per-row _Class and _Style values in BaseDetail, for example from an OnDrawRow event, are
        // applied to the row tag.
        if (!BaseDetail.IsNullOrEmpty("_Class")) RowTag_.Class.Append(BaseDetail["_Class"].ToString());
        if (!BaseDetail.IsNullOrEmpty("_Style")) RowTag_.Style.Append(BaseDetail["_Style"].ToString());

        // StrParent extends the path with this row's number, and StrGroupId names the detail
        // group. For example, name "g", ParentIndex 0, Parent "-3" and Index 2 give "-3-3" and
        // "g-row-0-3-3".
        String StrParent = Parent + "-" + (DataRow.Index + 1).ToString();
        String StrGroupId = BaseItem.ItemName + "-row-" + ParentIndex.ToString() + StrParent;
        bool blnFirstTd = true;
        String StrUTarget = "";        
        int ii = 0;
        foreach (ObjectItem rItem in Items)
        {
            // Hidden items and Hidden elements get no cell.
            if (!rItem.ItemIsHidden && rItem.ElementId != (int)ComponentType.Hidden)
            {
                HtmlClass CellClasses = new HtmlClass(HtmlGridTree.CellClass);
                // An explicit item class is compiled with shortcodes. Without one, checkbox, radio
                // and picture cells are centered.
                if (!rItem.Class.IsNullOrEmpty())
                {
                    CellClasses.Append(ShortCodes.Compile(User, RunOption, rItem.Class.ToString(), DataRow, BaseDetail));
                }
                else if (rItem.ElementId == (int)HtmlElementType.CheckBox || rItem.ElementId == (int)HtmlElementType.RadioButton || rItem.ElementId == (int)ComponentType.Picture)
                {
                    CellClasses.Append("sp-center");
                }
                if (rItem.CheckAttribute(ItemAttribute.ClassBody)) CellClasses.Append(rItem.GetAttribute(ItemAttribute.ClassBody));
                if (rItem.ElementId == (int)HtmlElementType.Line) CellClasses.Append("sp-d-frame");
                // Min-width (px) and max-width (%) are emitted only for non-zero values, formatted
                // with the user's number format.
                string StrItemMinWidth = rItem.ItemMinWidth == 0 ? "" : "min-width:" + rItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                string StrRealWidth = rItem.RealWidth == 0 ? "" : "max-width:" + rItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";
                HtmlTag CellTag_ = RowTag_.Add(BaseItem.Id.ToString(), CellTag);
                // Label cells get no data-name attribute.
                if (rItem.ElementId != (int)HtmlElementType.Label) CellTag_.AddAttribute("data-name", rItem.GetName(User, RunOption, DataRow, BaseDetail));
                CellTag_.Class.Append(CellClasses.ToString());
                CellTag_.AddAttribute("data-parent", rItem.ParentId.ToString());
                CellTag_.AddAttribute("data-col", ii.ToString());
                CellTag_.AddAttribute("data-row", (DataRow.Index + 1).ToString());

                if (!rItem.Style.IsNullOrEmpty()) CellTag_.Style.Append(rItem.Style + ";");
                CellTag_.Style.Append("width:" + rItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + StrItemMinWidth + StrRealWidth);
 
                // Checkbox, button and toggle cells get no cell-level click attribute.
                if (rItem.ElementId != (int)HtmlElementType.CheckBox && rItem.ElementId != (int)HtmlElementType.Button  && rItem.ElementId != (int)HtmlElementType.Toggle)
                {
                    if (rItem.CheckEvent(ObjectEvent.OnClick))
                        CellTag_.AddAttribute("", ShortCodes.Compile(User, RunOption, rItem.GetEvent(ItemEvent.OnClick).ToString(), DataRow, BaseDetail));
                    else if (!string.IsNullOrEmpty(StrUTarget.ToString()))
                        CellTag_.AddAttribute("", ShortCodes.Compile(User, RunOption, StrUTarget.ToString(), DataRow, BaseDetail));
                }

                // Only the first visible cell per row, skipping an item named "Row", gets the
                // nested wrapper. Its side follows the reading direction, and blnFirstTd then
                // stops later cells from getting it.
                if (blnFirstTd && !string.Equals(rItem.GetName(User, RunOption, DataRow, BaseDetail), "Row"))
                {
                        HtmlTag NestedTag = CellTag_.Add(BaseItem.Id.ToString(), CellTag);
                        NestedTag.Class.Append("sp-g-nested");
                        if (User.Language.IsRightToLeft) NestedTag.Class.Append("sp-right" );
                        else NestedTag.Class.Append("sp-left");

                        // Rows that have Detail rows get a toggle icon whose ultra-target is
                        // StrGroupId, linking it to the group drawn below. The chevron points in
                        // the reading direction.
                        if (DataRow.Detail != null)
                        {
                            HtmlTag LinkTag = NestedTag.Add("", "i");
                            LinkTag.AddAttribute("ultra-role", "toggle");
                            LinkTag.AddAttribute("ultra-target", StrGroupId);
                            LinkTag.Class.Append("fas sp-d-flex sp-center sp-ml-1 sp-pb-1 sp-font-xxsmall");
                            if (User.Language.IsRightToLeft) LinkTag.Class.Append("fa-chevron-left");
                            else LinkTag.Class.Append("fa-chevron-right");
                        }      
                        NestedTag.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, rItem, DrawOption, DataRow, BaseDetail));                    
                        blnFirstTd = false;
                }
                else
                {
                    CellTag_.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, rItem, DrawOption, DataRow, BaseDetail));
                }
            }
        }
        // The detail group starts collapsed via sp-none. It holds each Detail row, drawn with the
        // same columns and the same OnDrawRow handling as top-level rows.
        if (DataRow.Detail != null)
        {
            HtmlTag GroupTag_ = TagMeta.Add(BaseItem.Id.ToString(), GroupTag);
            GroupTag_.Id = StrGroupId;
            GroupTag_.Class.Append("sp-g-collapse");
            GroupTag_.Class.Append("sp-none");
            foreach (AdvDataRow mRow in DataRow.Detail)
            {
                if (BaseItem.CheckEvent(ObjectEvent.OnDrawRow))
                {
                    using (JsonList dr = ElementCompiler.OnDrawRow(User, RunOption, BaseItem, mRow, BaseDetail))
                    {
                        // Passing StrParent and this row's 1-based index makes child row paths and
                        // group ids extend the parent's.
                        GroupTag_.InnerHtml.Append(ShowMain(User, RunOption, BaseItem, Items, GridRows, DrawOption, mRow, dr, GroupTag, RowTag, CellTag, StrParent, DataRow.Index + 1));
                    }
                }
                else
                {
                    GroupTag_.InnerHtml.Append(ShowMain(User, RunOption, BaseItem, Items, GridRows, DrawOption, mRow, BaseDetail, GroupTag, RowTag, CellTag, StrParent, DataRow.Index + 1));
                }
            }
        }
        return new ActionResult(TagMeta.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    /// <summary>
    /// Draws a skeleton placeholder with the same row-count rule as the empty-data branch of Draw:
    /// parsable _EmptyCount, then parsable _MinimumRow, else 10.
    /// </summary>
    internal static ActionResult DrawSkeleton(AdvUser User,RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        int intTotal = 10;
        if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int count)) intTotal = count;
        else if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int totalRows)) intTotal = totalRows;
        return HtmlGridBase.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail, intTotal);
    }


}
internal class HtmlDayGrid : ComponentElement
{
    /// <summary>
    /// Registers the day grid's component id, name, category, icon, allowed types, attributes and
    /// read-only attribute name.
    /// </summary>
    public HtmlDayGrid()
    {
        _Id = (int)ComponentType.DayGrid;
        _Name = ComponentType.DayGrid.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Grid.png";
         _Types = new[] { HtmlDayGridType.Month.ToString(), HtmlDayGridType.Day.ToString(), HtmlDayGridType.MonthNoContainer.ToString(),HtmlDayGridType.DayNoContainer.ToString() };
        _Attributes = new ComponentAttribute[]{ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Readonly,ComponentAttribute.Disable};
        _ReadOnlyAttribute = "disabled";
    }
    /// <summary>
    /// While loading, modes other than Normal need a URL, so one is filled in from
    /// UltraObjectHandler when it is empty. The switch then picks the loader. Normal and
    /// non-loading draws go straight to DrawWeb.
    /// </summary>
    public override ActionResult Draw(AdvUser User,RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            if(Item.ItemLoading != DrawLoading.Normal && string.IsNullOrEmpty(Item.ItemLoadingUrl)) Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            switch (Item.ItemLoading)
            {
                case DrawLoading.LazyLoad: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.AfterLoaded: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.ManualLoad: return Manual(User,RunOption,Item,DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else return DrawWeb(User,RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Builds 24 rows, one per hour. Each row has a left label and a right side holding four slots.
    /// Hours are not zero-padded: ii 9 gives the label "9:00:00", and slot jj 2 gets data-time
    /// "9:2:00".
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string StrGridClass = "sp-dg";
        HtmlTag MainTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
             MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            MainTag.Class.Append(StrGridClass);
            if (User.Language.IsRightToLeft) MainTag.Class.Append(StrGridClass + "-rtl");
            if (!Item.Style.IsNullOrEmpty()) MainTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            MainTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

            for(int ii = 0; ii < 24;ii++)
            {
                HtmlTag RowTag = MainTag.Add("", "div");
                RowTag.Class.Append(StrGridClass + "-row");
                HtmlTag LeftTag = RowTag.Add("", "div");
                LeftTag.Class.Append(StrGridClass + "-left");
                LeftTag.InnerHtml = new ActionResult(ii.ToString() + ":00:00");
                HtmlTag RightTag = RowTag.Add("", "div");
                RightTag.Class.Append(StrGridClass + "-right");
                for (int jj =0; jj < 4;jj++)
                {
                    HtmlTag TimeTag = RightTag.Add("", "div");
                    TimeTag.AddAttribute("data-time", ii.ToString() + ":" + jj.ToString() + ":00");
                }
            }
            // The drawn HTML is returned before the finally block disposes MainTag.
            return new ActionResult(MainTag.Draw(User,RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (MainTag != null) MainTag.Dispose();
        }
    }
    /// <summary>
    /// The day grid exposes no options and returns an empty JsonObject.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonObject();
    }    
}
