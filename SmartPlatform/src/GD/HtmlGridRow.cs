/*
 * Renders a grid row component as HTML for pages, lists, reports and loading placeholders. Draw
 * sends items in a loading state to the inherited loading handlers and everything else to DrawWeb,
 * which reads the item's Type attribute and picks a plain div (Division), no output (NoContainer)
 * or a grid row (GridRow). GridRow calculates column widths once per item, then dispatches on the
 * draw position to Main for a data row, Header for column titles with sort and filter hooks,
 * Filter for the filter form, or Footer. Each of these walks the item's children in list order and
 * skips hidden ones. Each remaining child becomes a cell whose width, classes and data attributes
 * come from that child, while its content comes from ElementCompiler. Header and Filter are
 * linked: header filter icons target the id that Filter gives its section, and Header writes
 * OnOrder and OnFilter events onto the children.
 */
#pragma warning disable CS8600, CS8602
using System;
using System.Linq;
using System.Web;
using System.Data;

namespace GD {
    namespace Base {

        /// <summary>
        /// Component element for one row of a grid; the overrides are the entry points for each
        /// rendering mode, and the other public methods are reached from Draw through DrawWeb and
        /// GridRow.
        /// </summary>
        public class HtmlGridRow : ComponentElement {

            /// <summary>
            /// Prefix for section-level classes: Header appends "-header" to give "sp-g-header",
            /// Filter "-filter", and the skeleton adds "-row", "-header", "-footer" and "-body".
            /// Footer declares its own local GridClass of "sp-grid", so its row class is
            /// "sp-grid-row".
            /// </summary>
            private string GridClass = "sp-g";
            /// <summary>
            /// Class put first on every data row drawn by Main, before the item's own class and any
            /// _Class taken from BaseDetail.
            /// </summary>
            private string RowClass = "sp-g-row";
            /// <summary>
            /// Base class for every cell. Main and Filter declare a local HtmlClass with the same
            /// name, so inside those loops this.CellClass is needed to reach this field.
            /// </summary>
            private string CellClass = "sp-g-cell";

            /// <summary>
            /// Fills the metadata the base class exposes: the name from ComponentType.GridRow, the
            /// Page category, the icon path, the layout types DrawWeb understands and the
            /// attributes an item may set.
            /// </summary>
            public HtmlGridRow() {
                _Id = 43;
                _Name = ComponentType.GridRow.ToString();
                _Category = ComponentCategory.Page;
                _Icon = "/themes/base/images/elements/GridRow.png";
                // Allowed layout types; each one has a matching case in DrawWeb, and any other
                // value falls back to GridRow there.
                _Types = new string[] { HtmlGridRowType.GridRow.ToString(), HtmlGridRowType.NoContainer.ToString(), HtmlGridRowType.Division.ToString() };
                _Attributes = new ComponentAttribute[] {
                    ComponentAttribute.Class,
                    ComponentAttribute.Style,
                    ComponentAttribute.Readonly,
                    ComponentAttribute.Disable
                };
                _ReadOnlyAttribute = "disabled";
            }

            public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // IsLoading decides whether this draw is deferred; only then does ItemLoading
                // choose After, Continuous or Manual, all inherited from ComponentElement. An
                // unknown loading mode, or no loading at all, draws immediately through DrawWeb.
                if (Item.IsLoading(DrawOption)) {
                    switch (Item.ItemLoading) {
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

            public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                HtmlGridRowType HtmlGridRowType = HtmlGridRowType.GridRow;
                if (Item.CheckAttribute(ItemAttribute.Type)) {
                    // The Type attribute is resolved against the user, run option, data row and
                    // BaseDetail, so it can differ from row to row; ToEnum receives GridRow as its
                    // default.
                    HtmlGridRowType = Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail).ToEnum(HtmlGridRowType.GridRow);
                }

                // Parent falls back to the item itself, so the helpers always receive a non-null
                // item; Header calls Paging on it.
                ObjectItem Parent = Item;
                if (Item.Parent != null) {
                    Parent = Item.Parent;
                }

                // GridRow shares its case with default, so any value outside the three listed
                // types renders as a normal grid row.
                switch (HtmlGridRowType) {
                    case HtmlGridRowType.GridRow:
                    default:
                        return GridRow(User, RunOption, Item, Parent, DrawOption, DataRow, BaseDetail);
                    case HtmlGridRowType.Division:
                        return Division(User, RunOption, Item, Parent, DrawOption, DataRow, BaseDetail);
                    case HtmlGridRowType.NoContainer:
                        return NoContainer(User, RunOption, Item, Parent, DrawOption, DataRow, BaseDetail);
                }
            }

            public ActionResult Division(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItem Parent, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div")) {
                    // Plain div layout: the id is the item's resolved name and the classes are
                    // "sp-g-row" plus the item's class after ShortCodes.Compile. Parent is passed
                    // in but not read here.
                    Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    Tag.Class.Append("sp-g-row");
                    if (!Item.Class.IsNullOrEmpty()) {
                        Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                    }
                    // A non-empty Value wins over children: when both exist, only Value is
                    // written, as raw HTML, and the children are not parsed. With neither, the div
                    // is empty.
                    if (Item.Value != null && !Item.Value.IsNullOrEmpty()) {
                        Tag.InnerHtml.Append(Item.Value.ToString());
                    } else if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                        Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                    }
                    // The tag is drawn into the result before the using block disposes it.
                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            public ActionResult GridRow(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItem Parent, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // Widths are calculated only once per item: the _CalculateWidth flag is added
                // after the first call, so later draws of the same item skip
                // ElementCompiler.CalculateWidth. These later draws include one per data row, or
                // the header followed by the main rows. Without the flag, the calculation would
                // run on every draw.
                if (!Item.CheckAttribute(ItemAttribute._CalculateWidth)) {
                    ElementCompiler.CalculateWidth(User, RunOption, Item.GetItems(), DataRow, BaseDetail);
                    Item.AddAttribute(ItemAttribute._CalculateWidth, true);
                }
                // Only Header takes Parent, because it needs the paging object. Any position other
                // than Header, Footer or Filter, Cell included, falls through to Main.
                switch (DrawOption.Position) {
                    case DrawPosition.Header:
                        return Header(User, RunOption, Item, Parent, DrawOption, DataRow, BaseDetail);
                    case DrawPosition.Footer:
                        return Footer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawPosition.Filter:
                        return Filter(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawPosition.Main:
                    default:
                        return Main(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }

            public ActionResult Main(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // RowTag and CellTag let the item replace the default tag names "grid-row" and
                // "grid-cell" through its attributes.
                string RowTag = "grid-row";
                if (Item.CheckAttribute(ItemAttribute.RowTag)) {
                    RowTag = Item.GetAttribute(ItemAttribute.RowTag);
                }
                string CellTag = "grid-cell";
                if (Item.CheckAttribute(ItemAttribute.CellTag)) {
                    CellTag = Item.GetAttribute(ItemAttribute.CellTag);
                }

                // Wrapper whose only child is the row built below; the final Tag.Draw renders it
                // together with everything added to the row.
                HtmlTagMeta Tag = new HtmlTagMeta(string.Empty);
                HtmlTag Row;
                // An item with any input mode other than None draws its row as an "ultra-form"
                // element carrying a form-action attribute; otherwise the row uses RowTag.
                if (Item.ItemMode != InputMode.None) {
                    // Form action precedence: the item's Form_Action attribute, then the URL of
                    // the running object, else an empty string.
                    string FormAction = "";
                    if (Item.CheckAttribute(ItemAttribute.Form_Action)) {
                        FormAction = Item.GetAttribute(ItemAttribute.Form_Action);
                    } else if (RunOption.Object != null) {
                        FormAction = RunOption.Object.GetObjectUrl(RunOption);
                    }

                    Row = Tag.Add(Item.Id.ToString(), "ultra-form");
                    // Row ids are 1-based: ItemName "Orders" with DataRow.Index 0 gives "Orders1".
                    // Input-mode rows need a DataRow here, unlike the branch below, which leaves
                    // the id unset when DataRow is null.
                    Row.Id = Item.ItemName + (DataRow.Index + 1);
                    Row.AddAttribute("form-action", FormAction);

                } else {
                    Row = Tag.Add(Item.Id.ToString(), RowTag);
                    if (DataRow != null) {
                        Row.Id = Item.ItemName + (DataRow.Index + 1);
                    }
                }

                // When the item defines Ultra behaviour, HtmlUltra builds it from the row's
                // context. The result is stored on Row.Ultra, and the helper is disposed right
                // after.
                if (Item.HasUltra()) {
                    using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, string.Empty)) {
                        Row.Ultra = Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                    }
                }

                // Classes stack in this order: RowClass, the item's class after
                // ShortCodes.Compile, then any _Class carried in BaseDetail. A _Style value from
                // BaseDetail becomes the row's inline style.
                Row.Class.Append(RowClass);
                if (!Item.Class.IsNullOrEmpty()) {
                    Row.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                if (!BaseDetail.IsNullOrEmpty("_Class")) {
                    Row.Class.Append(BaseDetail["_Class"].ToString());
                }
                if (!BaseDetail.IsNullOrEmpty("_Style")) {
                    Row.Style.Append(BaseDetail["_Style"].ToString());
                }
                // Children draw with a copy of the caller's DrawOption whose position is Cell, so
                // they render as cell content rather than going back into the row logic; the copy
                // is disposed once the loops end.
                using (DrawOption ChildDrawOption = new DrawOption(DrawOption, DrawPosition.Cell)) {
                    if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                        int Col = 0;
                        // In input mode, Hidden elements are written first, straight into the row
                        // without a cell around them, so they sit inside the form ahead of the
                        // visible cells. Outside input mode, Hidden elements are not drawn at all.
                        if (Item.ItemMode != InputMode.None) {
                            foreach (ObjectItem SubItem in Item.GetItems()) {
                                if (SubItem.ElementId == (int)ComponentType.Hidden) {
                                    Row.AddText(ElementCompiler.ParserWebList(User, RunOption, SubItem, ChildDrawOption, DataRow, BaseDetail));
                                }
                            }
                        }

                        // Each child that is neither flagged ItemIsHidden nor a Hidden element
                        // becomes one cell, in list order.
                        foreach (ObjectItem SubItem in Item.GetItems()) {
                            if (!SubItem.ItemIsHidden) {
                                if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                    // Local class list that shadows the CellClass field. It starts
                                    // from the field's value and gathers the child's compiled
                                    // class, its ClassBody attribute and, for Frame elements,
                                    // "sp-d-frame".
                                    HtmlClass CellClass = new HtmlClass(this.CellClass);
                                    if (!SubItem.Class.IsNullOrEmpty()) {
                                        CellClass.Append(ShortCodes.Compile(User, RunOption, SubItem.Class.ToString(), DataRow, BaseDetail));
                                    }
                                    if (SubItem.CheckAttribute(ItemAttribute.ClassBody)) {
                                        CellClass.Append(SubItem.GetAttribute(User, RunOption, ItemAttribute.ClassBody, DataRow, BaseDetail));
                                    }
                                    if (SubItem.ElementId == (int)ComponentType.Frame) {
                                        CellClass.Append("sp-d-frame");
                                    }

                                    // Optional size limits are empty strings when zero. With
                                    // ItemMinWidth 80 and RealWidth 25, the style becomes
                                    // "width:25%;min-width:80px;max-width:25%;", with the numbers
                                    // written in the user's number format. RealWidth 0 still
                                    // writes "width:0%;" but no max-width.
                                    string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                    string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                                    // Cells in the data row are keyed by the row item's Id, not
                                    // the child's.
                                    HtmlTag Cell = Row.Add(Item.Id.ToString(), CellTag);
                                    // Custom elements get no data-name attribute; every other
                                    // child carries its resolved name.
                                    if (SubItem.ElementId != (int)ComponentType.Custom) {
                                        Cell.AddAttribute("data-name", SubItem.GetName(User, RunOption, DataRow, BaseDetail));
                                    }
                                    Cell.Class.Append(CellClass.ToString());
                                    // data-parent, data-col and data-row locate the cell in the
                                    // grid; data-row is the 1-based row index and is left out when
                                    // there is no DataRow.
                                    Cell.AddAttribute("data-parent", SubItem.ParentId.ToString());
                                    Cell.AddAttribute("data-col", Col.ToString());

                                    if (DataRow != null) {
                                        Cell.AddAttribute("data-row", (DataRow.Index + 1).ToString());
                                    }
                                    if (!SubItem.Style.IsNullOrEmpty()) {
                                        Cell.Style.Append(SubItem.Style.ToString() + ";");
                                    }
                                    // The child's own Style goes first, closed with a semicolon,
                                    // and the computed width, min-width and max-width follow.
                                    // Where both set a width, CSS applies the later, computed one.
                                    Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);
                                    Cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, SubItem, ChildDrawOption, DataRow, BaseDetail));
                                }
                            }
                            // Col advances for every child, skipped ones included, so data-col is
                            // the child's position in the item list rather than a count of drawn
                            // cells; Header numbers its cells the same way.
                            Col++;
                        }
                    }
                }
                return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }

            public ActionResult Header(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItem Parent, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // The header is one SectionTag element holding its cells directly, with defaults
                // "grid-section" and "grid-cell".
                string SectionTag = "grid-section";
                if (Item.CheckAttribute(ItemAttribute.SectionTag)) {
                    SectionTag = Item.GetAttribute(ItemAttribute.SectionTag);
                }
                string RowTag = "grid-row";
                if (Item.CheckAttribute(ItemAttribute.RowTag)) {
                    RowTag = Item.GetAttribute(ItemAttribute.RowTag);
                }
                string CellTag = "grid-cell";
                if (Item.CheckAttribute(ItemAttribute.CellTag)) {
                    CellTag = Item.GetAttribute(ItemAttribute.CellTag);
                }
                // FilterUrl(true) and FilterUrl(false) build the two referer strings handed to the
                // paging object; both stay empty when there is no running object or no condition.
                string Referer = "";
                string UltraReferer = "";
                if (RunOption.Object != null && RunOption.Object.Condition != null) {
                    Referer = RunOption.Object.Condition.FilterUrl(true);
                    UltraReferer = RunOption.Object.Condition.FilterUrl(false);
                }
                // The paging object comes from Parent, which is the item itself when it has no
                // parent. Its OrderUrl, PagingUrl and PagingDivName feed the sort and filter Ultra
                // calls below, and it is disposed after the section is drawn.
                using (UltraPaging Paging = Parent.Paging(User, RunOption, DrawOption, DataRow, BaseDetail, Referer, UltraReferer)) {

                    using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), SectionTag)) {
                        Tag.Class.Append(GridClass + "-header");

                        if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                            int Col = 0;
                            foreach (ObjectItem SubItem in Item.GetItems()) {
                                if (!SubItem.ItemIsHidden) {
                                    if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                        // Unlike Main, header cells are keyed by the child's Id.
                                        HtmlTag Cell = Tag.Add(SubItem.Id.ToString(), CellTag);
                                        Cell.Class.Append(CellClass);
                                        if (!SubItem.Class.IsNullOrEmpty()) {
                                            Cell.Class.Append(ShortCodes.Compile(User, RunOption, SubItem.Class.ToString(), DataRow, BaseDetail));
                                        }
                                        if (SubItem.CheckAttribute(ItemAttribute.ClassHeader)) {
                                            Cell.Class.Append(SubItem.GetAttribute(User, RunOption, ItemAttribute.ClassHeader, DataRow, BaseDetail));
                                        }
                                        // A child whose Location contains "orderby", compared
                                        // case-insensitively, is sortable; its sort class compares
                                        // BaseDetail["orderby"] with the child's ItemName. For
                                        // ItemName "Price", the value "Price" gives
                                        // "sp-g-sorting-asc" and "-Price" gives
                                        // "sp-g-sorting-desc". Any other value, or no value, gives
                                        // "sp-g-sorting".
                                        if (SubItem.GetAttribute(ItemAttribute.Location).Contains("orderby", StringComparison.OrdinalIgnoreCase)) {
                                            if (BaseDetail["orderby"] != null) {
                                                if (string.Equals(BaseDetail["orderby"].ToString(), SubItem.ItemName, StringComparison.OrdinalIgnoreCase)) {
                                                    Cell.Class.Append("sp-g-sorting-asc");
                                                } else if (string.Equals(BaseDetail["orderby"].ToString(), "-" + SubItem.ItemName, StringComparison.OrdinalIgnoreCase)) {
                                                    Cell.Class.Append("sp-g-sorting-desc");
                                                } else {
                                                    Cell.Class.Append("sp-g-sorting");
                                                }
                                            } else {
                                                Cell.Class.Append("sp-g-sorting");
                                            }
                                        }
                                        string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                        string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                                        if (SubItem.ElementId != (int)ComponentType.Custom) {
                                            Cell.AddAttribute("data-name", SubItem.GetName(User, RunOption, DataRow, BaseDetail));
                                        }

                                        Cell.AddAttribute("data-parent", SubItem.ParentId.ToString());
                                        Cell.AddAttribute("data-col", Col.ToString());
                                        // Header cells always carry data-row "0", below the data
                                        // rows, which start at 1.
                                        Cell.AddAttribute("data-row", "0");
                                        if (!SubItem.Style.IsNullOrEmpty()) {
                                            Cell.Style.Append(SubItem.Style.ToString() + ";");
                                        }
                                        Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);

                                        // A fresh HTML draw option with position Header is used
                                        // for the children rather than a copy of the caller's. The
                                        // caller's DrawOption is only used to draw the finished
                                        // tags.
                                        using (DrawOption HeaderDrawOption = new DrawOption(DrawType.Html)) {
                                            HeaderDrawOption.Position = DrawPosition.Header;
                                            if (SubItem.GetAttribute(ItemAttribute.Location).Contains("orderby", StringComparison.OrdinalIgnoreCase)) {
                                                string OrderUrl;
                                                // An OnOrder event on the row item overrides the
                                                // sort URL from the paging object.
                                                if (Item.CheckEvent(ObjectEvent.OnOrder)) {
                                                    OrderUrl = Item.GetEvent(ItemEvent.OnOrder).ToString();
                                                } else {
                                                    OrderUrl = Paging.OrderUrl;
                                                }

                                                // The sort field is the child's field name, which
                                                // can differ from the ItemName used for the sort
                                                // class above. If BaseDetail["OrderBy"] already
                                                // equals it, the link asks for reverse order: while
                                                // sorted by "Price" the link sends "-Price", and
                                                // while sorted by "-Price" it sends "Price" again.
                                                string OrderField = SubItem.GetFieldName(User, RunOption, DataRow, BaseDetail);
                                                if (BaseDetail["OrderBy"] != null && string.Equals(BaseDetail["OrderBy"].ToString(), OrderField, StringComparison.OrdinalIgnoreCase)) {
                                                    OrderField = "-" + OrderField;
                                                }
                                                // The parameter is joined with "&" when the URL
                                                // already has a query string and with "?" otherwise.
                                                // For example, "/list?page=2" becomes
                                                // "/list?page=2&OrderBy=-Price", and "/list" becomes
                                                // "/list?OrderBy=Price".
                                                if (OrderUrl.Contains('?')) {
                                                    OrderUrl = OrderUrl + "&OrderBy=" + OrderField;
                                                } else {
                                                    OrderUrl = OrderUrl + "?OrderBy=" + OrderField;
                                                }
                                                // The sort link is an Ultra call aimed at the paging
                                                // container. It uses Refresh unless the child sets
                                                // its own Ultra_Type, and it is stored as the
                                                // child's OnOrder event through AddReplaceEvent.
                                                using (HtmlUltra Ultra = new HtmlUltra(RunOption, SubItem, OrderUrl)) {
                                                    Ultra.UltraModel = Ultra_Model.Ultra;
                                                    if (!SubItem.CheckAttribute(ItemAttribute.Ultra_Type)) {
                                                        Ultra.UltraType = Ultra_Type.Refresh;
                                                    }

                                                    Ultra.Target = Paging.PagingDivName;
                                                    SubItem.AddReplaceEvent(ItemEvent.OnOrder, Ultra.Create(User, RunOption, HeaderDrawOption, DataRow, BaseDetail, true));
                                                }
                                            }
                                            // OnFilter is only added when the child has none. An
                                            // event defined on the child, or one added by an
                                            // earlier draw of this header, is kept, and this block
                                            // is skipped.
                                            if (SubItem.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase)) {
                                                if (!SubItem.CheckEvent(ObjectEvent.OnFilter)) {
                                                    using (HtmlUltra Ultra = new HtmlUltra(RunOption, SubItem, Paging.PagingUrl)) {
                                                        // Select and CheckBox elements trigger on "change". Every
                                                        // other type triggers on "search". Param carries the
                                                        // column name so the paging URL knows which field is
                                                        // being filtered.
                                                        if (SubItem.ElementId == (int)ComponentType.Select || SubItem.ElementId == (int)ComponentType.CheckBox) {
                                                            Ultra.BaseAction = "change";
                                                        } else {
                                                            Ultra.BaseAction = "search";
                                                        }
                                                        Ultra.UltraModel = Ultra_Model.Ultra;
                                                        if (!SubItem.CheckAttribute(ItemAttribute.Ultra_Type)) {
                                                            Ultra.UltraType = Ultra_Type.Refresh;
                                                        }
                                                        Ultra.Target = Paging.PagingDivName;
                                                        Ultra.Param = SubItem.ItemName;
                                                        SubItem.AddEvent(ItemEvent.OnFilter.ToString(), Ultra.Create(User, RunOption, HeaderDrawOption, DataRow, BaseDetail, false));
                                                    }
                                                }
                                            }
                                            // Filterable cells wrap the child's header output in
                                            // an "sp-g-title" div followed by a filter icon. The
                                            // icon's toggle targets "Filter" plus the row's
                                            // ItemName, the same prefix Filter uses for its
                                            // section id.
                                            if (SubItem.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase)) {
                                                Cell.Class.Append("sp-g-hasfilter");
                                                using (HtmlTag TextTag = new HtmlTag(SubItem.Id.ToString(), "div")) {
                                                    TextTag.AddText(ElementCompiler.ParserWebList(User, RunOption, SubItem, HeaderDrawOption, DataRow, BaseDetail));
                                                    TextTag.Class.Append("sp-g-title");

                                                    HtmlTag Image = TextTag.Add(SubItem.Id.ToString(), "div");
                                                    Image.Class.Append("sp-g-icon");
                                                    Image.AddAttribute("ultra-role", "toggle");
                                                    Image.AddAttribute("ultra-target", "Filter" + Item.ItemName);
                                                    HtmlTagImg FilterImg = Image.AddImage(SubItem.Id.ToString());
                                                    FilterImg.Source = User.GetIcon(RunOption, "/object/filter.png");
                                                    FilterImg.Title = User.Title(Titles.Filter);
                                                    Cell.InnerHtml.Append(TextTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                                                }
                                            } else {
                                                // Cells without a filter hold the child's header
                                                // output directly.
                                                Cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, SubItem, HeaderDrawOption, DataRow, BaseDetail));
                                            }
                                        }
                                    }
                                }
                                Col++;
                            }
                        }

                        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
            }

            public ActionResult Filter(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                string SectionTag = "grid-section";
                if (Item.CheckAttribute(ItemAttribute.SectionTag)) {
                    SectionTag = Item.GetAttribute(ItemAttribute.SectionTag);
                }
                string RowTag = "grid-row";
                if (Item.CheckAttribute(ItemAttribute.RowTag)) {
                    RowTag = Item.GetAttribute(ItemAttribute.RowTag);
                }
                string CellTag = "grid-cell";
                if (Item.CheckAttribute(ItemAttribute.CellTag)) {
                    CellTag = Item.GetAttribute(ItemAttribute.CellTag);
                }
                // The filter row draws its children with a fresh HTML draw option at position
                // Filter, created before the section tag and disposed after it.
                using (DrawOption HeaderDrawOption = new DrawOption(DrawType.Html)) {
                    using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), SectionTag)) {
                        // The section id is "Filter" plus the item's resolved name; this is the id
                        // the filter icons in Header point to.
                        Tag.Id = "Filter" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                        HeaderDrawOption.Position = DrawPosition.Filter;

                        // All filter cells sit inside one "ultra-form" with class "sp-g-filter"
                        // and an empty form-action.
                        HtmlTag Form = Tag.Add(Item.Id.ToString(), "ultra-form");
                        Form.Class.Append(GridClass + "-filter");
                        Form.AddAttribute("form-action", "");

                        bool HasFilter = false;
                        if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                            // Here Col advances only for drawn cells, through the post-increment
                            // in the data-col call. After a skipped child, data-col can therefore
                            // differ from the value Main and Header give the same column.
                            int Col = 0;
                            foreach (ObjectItem SubItem in Item.GetItems()) {
                                if (!SubItem.ItemIsHidden) {
                                    if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                        string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                        string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                                        // Local class list starting from the CellClass field. The
                                        // child's Class is appended without ShortCodes.Compile,
                                        // followed by its ClassFilter attribute.
                                        HtmlClass CellClass = new HtmlClass(this.CellClass);
                                        if (!SubItem.Class.IsNullOrEmpty()) {
                                            CellClass.Append(SubItem.Class);
                                        }
                                        if (SubItem.CheckAttribute(ItemAttribute.ClassFilter)) {
                                            CellClass.Append(SubItem.GetAttribute(User, RunOption, ItemAttribute.ClassFilter, DataRow, BaseDetail));
                                        }

                                        HtmlTag Cell = Form.Add(SubItem.Id.ToString(), CellTag);
                                        if (SubItem.ElementId != (int)ComponentType.Custom) {
                                            Cell.AddAttribute("data-name", SubItem.GetName(User, RunOption, DataRow, BaseDetail));
                                        }
                                        Cell.AddAttribute("data-parent", SubItem.ParentId.ToString());
                                        Cell.AddAttribute("data-col", Col++.ToString());
                                        Cell.AddAttribute("data-row", "0");
                                        Cell.Class.Append(CellClass.ToString());
                                        if (!SubItem.Style.IsNullOrEmpty()) {
                                            Cell.Style.Append(SubItem.Style.ToString() + ";");
                                        }
                                        Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);
                                        Cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, SubItem, HeaderDrawOption, DataRow, BaseDetail));
                                        // HasFilter becomes true at the first filterable child
                                        // whose current value, read with the filter draw option,
                                        // is non-empty; once it is set, later children skip the
                                        // check.
                                        if (!HasFilter && SubItem.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase)) {
                                            if (!string.IsNullOrEmpty(SubItem.GetValue(User, RunOption, HeaderDrawOption, DataRow, BaseDetail))) {
                                                HasFilter = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The section class records whether any filter holds a value. If a Name
                        // filter holds "smith", the section gets "sp-block"; with every filter
                        // value empty, it gets "sp-none".
                        if (!HasFilter) {
                            Tag.Class.Append("sp-none");
                        } else {
                            Tag.Class.Append("sp-block");
                        }
                        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
            }

            public ActionResult Footer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                string RowTag = "grid-row";
                if (Item.CheckAttribute(ItemAttribute.RowTag)) {
                    RowTag = Item.GetAttribute(ItemAttribute.RowTag);
                }

                string CellTag = "grid-cell";
                if (Item.CheckAttribute(ItemAttribute.CellTag)) {
                    CellTag = Item.GetAttribute(ItemAttribute.CellTag);
                }

                // Local GridClass shadows the "sp-g" field, so the footer row class is
                // "sp-grid-row".
                string GridClass = "sp-grid";
                using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), RowTag)) {
                    Tag.Class.Append(GridClass + "-row");

                    // When the item defines footer items, they are rendered together as one block
                    // in place of per-column cells, and the children are not drawn here.
                    if (Item.Footer.Items != null) {
                        Tag.AddText(ElementCompiler.ParserObjects(User, RunOption, Item.Footer.Items, DrawOption, DataRow, BaseDetail));
                    } else {
                        string CellClass = "sp-g-cell";
                        if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                            foreach (ObjectItem SubItem in Item.GetItems()) {
                                if (!SubItem.ItemIsHidden) {
                                    if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                        // Each cell gets its own HTML draw option at position
                                        // Footer, disposed once the cell is filled. Footer cells
                                        // set only the width, without min-width, max-width, the
                                        // child's Style or data attributes.
                                        using (DrawOption Footer = new DrawOption(DrawType.Html)) {
                                            Footer.Position = DrawPosition.Footer;
                                            HtmlTag Cell = Tag.Add(Item.Id.ToString(), CellTag);
                                            Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;");
                                            Cell.Class.Append(CellClass);
                                            if (!SubItem.Class.IsNullOrEmpty()) {
                                                Cell.Class.Append(ShortCodes.Compile(User, RunOption, SubItem.Class.ToString(), DataRow, BaseDetail));
                                            }
                                            if (SubItem.CheckAttribute(ItemAttribute.ClassFooter)) {
                                                Cell.Class.Append(SubItem.GetAttribute(User, RunOption, ItemAttribute.ClassFooter, DataRow, BaseDetail));
                                            }
                                            Cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, SubItem, Footer, DataRow, BaseDetail));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            /// <summary>
            /// Returns a Void result, so neither the row nor its children produce markup on this
            /// path.
            /// </summary>
            public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItem Parent, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // Do Nothing
                return new ActionResult(ResultType.Void);
            }

            /// <summary>
            /// Form drawing is handed to ElementCompiler.ParserObject for the whole item instead of
            /// going through Draw.
            /// </summary>
            public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                return ElementCompiler.ParserObject(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }

            /// <summary>
            /// List drawing goes through Draw, so loading modes, the Type attribute and the draw
            /// position all apply.
            /// </summary>
            public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }

            /// <summary>
            /// Report output follows Division except that the class is "sp-page-row" and the item's
            /// own Class is not added; a non-empty Value again wins over the children.
            /// </summary>
            public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div")) {
                    Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    Tag.Class.Append("sp-page-row");
                    if (Item.Value != null && !Item.Value.IsNullOrEmpty()) {
                        Tag.InnerHtml.Append(Item.Value.ToString());
                    } else if (Item.GetItems() != null && Item.GetItems().Count > 0) {
                        Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                    }
                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            public override ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
                // Placeholder markup built with the same width calculation and the same
                // _CalculateWidth guard as GridRow, so a later GridRow draw of this item skips the
                // calculation.
                if (!Item.CheckAttribute(ItemAttribute._CalculateWidth)) {
                    ElementCompiler.CalculateWidth(User, RunOption, Item.GetItems(), DataRow, BaseDetail);
                    Item.AddAttribute(ItemAttribute._CalculateWidth, true);
                }

                // Parent falls back to the item itself; in the body case it supplies the
                // placeholder row count and the skeleton type.
                ObjectItem Parent = Item;
                if (Item.Parent != null) {
                    Parent = Item.Parent;
                }

                if (Item.CheckAttribute(ItemAttribute.GridTag)) {
                    Item.GetAttribute(ItemAttribute.GridTag);
                }
                string RowTag = "grid-row";
                if (Item.CheckAttribute(ItemAttribute.RowTag)) {
                    RowTag = Item.GetAttribute(ItemAttribute.RowTag);
                }
                string CellTag = "grid-cell";
                if (Item.CheckAttribute(ItemAttribute.CellTag)) {
                    CellTag = Item.GetAttribute(ItemAttribute.CellTag);
                }
                // Header and footer positions render the children as real cells; any other
                // position draws blank placeholder rows.
                switch (DrawOption.Position) {
                    case DrawPosition.Header: {
                            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), RowTag)) {
                                // The copied option keeps the caller's position, Header here, but
                                // forces HTML output for the children.
                                using (DrawOption ChildDrawOption = new DrawOption(DrawOption)) {
                                    ChildDrawOption.Type = DrawType.Html;
                                    Tag.Class.Append(GridClass + "-row");
                                    Tag.Class.Append(GridClass + "-header");

                                    // GetItems() is enumerated without a null check in every
                                    // skeleton branch, so the item needs a child list here.
                                    foreach (ObjectItem SubItem in Item.GetItems()) {
                                        if (!SubItem.ItemIsHidden) {
                                            if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                                HtmlTag Cell = Tag.Add(SubItem.Id.ToString(), CellTag);
                                                string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                                string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";
                                                if (!SubItem.Style.IsNullOrEmpty()) {
                                                    Cell.Style.Append(SubItem.Style.ToString() + ";");
                                                }
                                                Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);

                                                Cell.Class.Append(CellClass);
                                                // InnerHtml is assigned rather than appended, so
                                                // each cell holds only the child's output.
                                                Cell.InnerHtml = ElementCompiler.ParserWebList(User, RunOption, SubItem, ChildDrawOption, DataRow, BaseDetail);
                                            }
                                        }
                                    }
                                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                                }
                            }
                        }
                    case DrawPosition.Footer: {
                            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), RowTag)) {
                                using (DrawOption ChildDrawOption = new DrawOption(DrawOption)) {
                                    ChildDrawOption.Type = DrawType.Html;
                                    Tag.Class.Append(GridClass + "-row");
                                    // The footer skeleton uses the field prefix and so gets
                                    // "sp-g-footer"; Footer itself uses the local "sp-grid"
                                    // prefix.
                                    Tag.Class.Append(GridClass + "-footer");
                                    foreach (ObjectItem SubItem in Item.GetItems()) {
                                        if (!SubItem.ItemIsHidden) {
                                            if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                                HtmlTag Cell = Tag.Add(SubItem.Id.ToString(), CellTag);
                                                string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                                string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";
                                                if (!SubItem.Style.IsNullOrEmpty()) {
                                                    Cell.Style.Append(SubItem.Style.ToString() + ";");
                                                }
                                                Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);

                                                Cell.Class.Append(CellClass);
                                                Cell.InnerHtml = ElementCompiler.ParserWebList(User, RunOption, SubItem, ChildDrawOption, DataRow, BaseDetail);
                                            }
                                        }
                                    }
                                    return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                                }
                            }
                        }
                    default: {
                            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), RowTag)) {
                                Tag.Class.Append(GridClass + "-row");
                                Tag.Class.Append(GridClass + "-body");

                                // Placeholder row count: _EmptyCount on Parent when it parses as
                                // an int, otherwise _MinimumRow when that parses, otherwise 10.
                                // For example, _EmptyCount "abc" with _MinimumRow "5" gives 5
                                // rows, and a zero or negative count draws none.
                                int EmptyCount = 10;
                                if (Parent.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Parent.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int Count)) {
                                    EmptyCount = Count;
                                } else if (Parent.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Parent.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int MinimumRow)) {
                                    EmptyCount = MinimumRow;
                                }
                                // Cell mode draws one placeholder cell per visible column at that
                                // column's width. Any other SkeletonType draws a single full-width
                                // "sp-skeleton-row" cell per row. ToEnum receives Cell as its
                                // default.
                                SkeletonType SkeletonType = SkeletonType.Cell;
                                if (Parent.CheckAttribute(ItemAttribute.SkeletonType)) {
                                    SkeletonType = Parent.GetAttribute(ItemAttribute.SkeletonType).ToEnum(SkeletonType.Cell);
                                }
                                for (int i = 0; i < EmptyCount; i++) {
                                    // Each placeholder row is nested inside the outer body
                                    // element, and both use RowTag.
                                    HtmlTag Row = Tag.Add(Item.Id.ToString(), RowTag);
                                    Row.Class.Append(GridClass + "-row");
                                    if (SkeletonType == SkeletonType.Cell) {
                                        foreach (ObjectItem SubItem in Item.GetItems()) {
                                            if (!SubItem.ItemIsHidden) {
                                                if (SubItem.ElementId != (int)ComponentType.Hidden) {
                                                    HtmlTag Cell = Row.Add(SubItem.Id.ToString(), CellTag);
                                                    string MinWidth = SubItem.ItemMinWidth == 0 ? "" : "min-width:" + SubItem.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                                                    string MaxWidth = SubItem.RealWidth == 0 ? "" : "max-width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";
                                                    if (!SubItem.Style.IsNullOrEmpty()) {
                                                        Cell.Style.Append(SubItem.Style.ToString() + ";");
                                                    }
                                                    Cell.Style.Append("width:" + SubItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + MaxWidth);

                                                    Cell.Class.Append(CellClass);
                                                    Cell.Class.Append("sp-skeleton-cell");
                                                }
                                            }
                                        }
                                    } else {
                                        HtmlTag Cell = Row.Add(Item.Id.ToString(), CellTag);
                                        Cell.Style.Append("width:100%");
                                        Cell.Class.Append(CellClass);
                                        Cell.Class.Append("sp-skeleton-row");
                                    }
                                }
                                return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                }
            }

            /// <summary>
            /// Returns four option entries, GridTag, SectionTag, RowTag and CellTag, each paired
            /// with a template string of the form "Name:=;". SectionTag, RowTag and CellTag match
            /// the item attributes the drawing methods read.
            /// </summary>
            public override JsonList Options() {
                JsonArray JsonArray = new JsonArray();
                JsonArray.Add("GridTag", "GridTag:=;");
                JsonArray.Add("SectionTag", "SectionTag:=;");
                JsonArray.Add("RowTag", "RowTag:=;");
                JsonArray.Add("CellTag", "CellTag:=;");
                return JsonArray;
            }

            /// <summary>
            /// Sets the disposed flag on the first call and passes to the base class with true on
            /// every call. The class itself holds only strings, so it releases nothing of its own.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if (!disposed) {
                    disposed = true;
                }
                base.Dispose(true);
            }
        }
    }
}
