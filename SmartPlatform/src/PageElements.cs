/*
 * Renders three page components, a table, a table row and a tab, as HTML tags, JSON exports and
 * report rows. Each is a ComponentElement whose constructor sets its id, category, icon, type
 * names and attributes, and whose Draw picks a rendering path from some mix of the item's Type
 * attribute, loading mode and child items. Child items are rendered recursively through
 * ElementCompiler, so cells, rows and tab bodies can hold any other component. Much of the item
 * text, such as Class and Style, is passed through ShortCodes.Compile against the current DataRow
 * and BaseDetail before it reaches the markup.
 */
using System;
using Smart;
using System.Text;

/// <summary>
/// 
/// ***  Components  ***
/// 
/// -------------------------------------------------------------------
/// 
/// - Page Elements :
/// 
///	    - Table
///	    - Table Row
///	    - Tab
/// 
/// </summary>

#region Table

public class HtmlTable : ComponentElement
{

    public HtmlTable() : base()
    {
        _Id = 48;
        _Name = ComponentType.Table.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Table.png";
        // _Types lists only Table and NoContainer; the DataBase path is reached either by naming
        // it in the Type attribute or by binding Data to an item that has no Type attribute.
        _Types = [HtmlTableType.Table.ToString(), HtmlTableType.NoContainer.ToString()];
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable];
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// The deferred loading modes After, Continuous and Manual are handed to the inherited helpers
    /// of the same name. Any other loading value, or an item that is not loading for this
    /// DrawOption, is drawn at once by DrawWeb.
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
    /// Chooses the layout. An explicit Type attribute wins, and text that doesn't parse falls back
    /// to Table. Without a Type attribute, an item with Data goes to DataBase, and everything else
    /// goes to Platform. For example, Type "NoContainer" draws a bare table even when Data is set.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTableType _Type = HtmlTableType.Table;
        if (Item.CheckAttribute(ItemAttribute.Type)) _Type = Code.ToEnum<HtmlTableType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTableType.Table);
        // A table bound to rows (the pages' lists, e.g. the business defaults) draws a row for each.
        else if (Item.Data != null) _Type = HtmlTableType.DataBase;
        switch (_Type)
        {
            case HtmlTableType.NoContainer:
                return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlTableType.DataBase:
                return DataBase(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            default:
                return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Draws a bare table tag whose id is the item name and whose classes are sp-table plus the
    /// compiled Class. Child items are compiled in order straight into the table, with no cell
    /// wrapping, so the children themselves must produce the rows.
    /// </summary>
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag _MainTag = new(Item.Id.ToString(), "table", ""))
        {
            _MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            _MainTag.Class.Append("sp-table");
            if (!Item.Class.IsNullOrEmpty()) _MainTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem _ChildItem in Item.GetItems())
                {
                    // Each child is compiled with the same DrawOption, DataRow and BaseDetail as
                    // the table itself.
                    _MainTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, _ChildItem, DrawOption, DataRow, BaseDetail));
                }
            }
            return new ActionResult(_MainTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Draws a data-bound table in three passes over the same child columns: a header row of column
    /// titles, one row per record returned by GetData, and a footer row of column footers. With no
    /// child columns nothing is queried and an empty table tag is returned. Unlike NoContainer, no
    /// sp-table or Class classes are added here.
    /// </summary>
    public ActionResult DataBase(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag _MainTag = new(Item.Id.ToString(), "table", ""))
        {
            _MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // The header row is drawn inside a Header-position DrawOption scope; the records
                // and the footer use Rows and Footer scopes in the same way.
                using (new DrawOption(DrawOption, DrawPosition.Header))
                {
                    using (HtmlTag _RowTag = new(Item.Id.ToString(), "tr", ""))
                    {
                        foreach (ObjectItem _ChildItem in Item.GetItems())
                        {
                            using (HtmlTag _ColumnTag = new(Item.Id.ToString(), "th"))
                            {
                                _ColumnTag.InnerHtml.Append(_ChildItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                                _RowTag.InnerHtml.Append(_ColumnTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                        _MainTag.InnerHtml.Append(_RowTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }

                using (new DrawOption(DrawOption, DrawPosition.Rows))
                {
                    // The data set is disposed once every record is drawn. A null or empty result
                    // leaves the table with only its header and footer rows.
                    using (AdvData _Data = Item.GetData(User, RunOption, DataRow, BaseDetail))
                    {
                        if (_Data != null && _Data.Count > 0)
                        {
                            foreach (AdvDataRow _Row in _Data)
                            {
                                // Each record gets its own detail list, seeded from BaseDetail
                                // plus the outer DataRow's details when that row has any, so
                                // nested items can read both the parent record and the current
                                // one. The list is disposed after the row is drawn.
                                using (JsonArray _MasterRow = new(BaseDetail))
                                {
                                    if (DataRow != null && DataRow.Count > 0)
                                        _MasterRow.Append(DataRow.ToDetailList());
                                    // The OnDrawRow script runs once per record, against that
                                    // record and its detail list, ahead of the record's cells.
                                    if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                                        UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnDrawRow).ToString(), _Row, _MasterRow, 0);
                                    _MainTag.InnerHtml.Append(ShowMain(User, RunOption, Item, DrawOption, _Row, _MasterRow));
                                }
                            }
                        }
                    }
                }

                using (new DrawOption(DrawOption, DrawPosition.Footer))
                {
                    using (HtmlTag _RowTag = new(Item.Id.ToString(), "tr", ""))
                    {
                        foreach (ObjectItem _ChildItem in Item.GetItems())
                        {
                            using (HtmlTag _ColumnTag = new(Item.Id.ToString(), "th"))
                            {
                                // Footer cells use th like the header. Each column's Footer text
                                // is resolved against the outer DataRow, not against any record
                                // from the data set.
                                _ColumnTag.InnerHtml.Append(_ChildItem.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                                _RowTag.InnerHtml.Append(_ColumnTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                        _MainTag.InnerHtml.Append(_RowTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            return new ActionResult(_MainTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// When DrawOption reports a container, the bare table from NoContainer is wrapped in an
    /// app-table tag with class sp-d-table plus the compiled ClassContainer. The wrapper's id is
    /// "div" plus the item name, so an item named Grid1 gives a wrapper divGrid1 around table
    /// Grid1. Otherwise the bare table is returned as is.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag _MainTag = new(Item.Id.ToString(), "app-table"))
            {
                _MainTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                _MainTag.Class.Append("sp-d-table");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    _MainTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                _MainTag.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                return new ActionResult(_MainTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Draws one record as a tr with one td per child column, in column order. A column that has
    /// its own child items renders all of them through ParserWebLists, and a column without
    /// children renders itself through ParserWebList. It is only called from DataBase, after that
    /// method has checked that the item has columns.
    /// </summary>
    private static ActionResult ShowMain(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag _RowTag = new(Item.Id.ToString(), "tr", ""))
        {
            foreach (ObjectItem _ChildItem in Item.GetItems())
            {
                using (HtmlTag _ColumnTag = new(Item.Id.ToString(), "td"))
                {
                    if (_ChildItem.GetItems() != null)
                    {
                        _ColumnTag.InnerHtml.Append(ElementCompiler.ParserWebLists(User, RunOption, _ChildItem.GetItems(), DrawOption, DataRow, BaseDetail));
                    }
                    else
                    {
                        _ColumnTag.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, _ChildItem, DrawOption, DataRow, BaseDetail));
                    }
                    _RowTag.InnerHtml.Append(_ColumnTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            return new ActionResult(_RowTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }


    /// <summary>
    /// Forms and lists render the same as a page, through Draw and its loading rules.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Exports the table as a JSON cell with its type, title, width, style and class. It adds a
    /// DataHeader holding one GridData entry per exportable column and, when the action is a query,
    /// a Data array. GetItems() is iterated without a null test, so the table needs a child list
    /// here.
    /// </summary>
    public override JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonList _Cell = new JsonArray();
        _Cell.Add("Type", Item.ElementId.ToString());
        _Cell.Add("Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        _Cell.Add("Width", Item.ItemWidth.ToString());
        _Cell.Add("Style", Item.Style.ToString());
        _Cell.Add("Class", Item.Class.ToString());
        using (JsonObject _Detail = new())
        {
            foreach (ObjectItem _Item in Item.GetItems())
            {
                // Column element ids are rewritten on the child items themselves, not on copies,
                // so anything reading these items after the export sees the new ids and values.
                // Text box, select, text area, date picker and time picker columns become labels;
                // columns are skipped whenever no element is registered for the resulting id.
                switch (_Item.ElementId)
                {
                    case (int)ComponentType.TextBox:
                    case (int)ComponentType.Select:
                    case (int)ComponentType.TextArea:
                    case (int)ComponentType.DatePicker:
                    case (int)ComponentType.TimePicker:
                        _Item.ElementId = (int)ComponentType.Label;
                        break;
                    // Check box and radio columns are exported as an image column. Its value is a
                    // short code that picks the Checked or unChecked icon from the column's field.
                    case (int)ComponentType.CheckBox:
                        _Item.ElementId = (int)ComponentType.Image;
                        // For a column named IsActive the value reads
                        // /themes/base/images/[if(IsActive,Checked,unChecked)].png.
                        _Item.Value = new ActionResult("/themes/base/images/[if(" + _Item.ItemName + ",Checked,unChecked)].png");
                        _Item.Class.Append("sp-icon-small");
                        break;
                    case (int)ComponentType.Radio:
                        _Item.ElementId = (int)ComponentType.Image;
                        _Item.Value = new ActionResult("/themes/base/images/[if(" + _Item.ItemName + ",Checked,unChecked)].png");
                        _Item.Class.Append("sp-icon-small");
                        break;
                    // Image columns keep their id and get an image short code on their own field,
                    // so a column named Photo exports the value [image(Photo)].
                    case (int)ComponentType.Image:
                        _Item.Value = new ActionResult("[image(" + _Item.ItemName + ")]");
                        _Item.Class.Append("sp-icon-small");
                        break;
                }
                // The element registered for the possibly rewritten id fills this column's
                // GridData entry from its own ToJson and is disposed right after.
                using (ComponentElement _ItemControl = (ComponentElement)Elements.getById(_Item.ElementId))
                {
                    if (_ItemControl != null)
                    {
                        _Detail.Append("GridData", "").Items = _ItemControl.ToJson(User, RunOption, _Item, DrawOption, DataRow, BaseDetail);
                    }
                }
            }
            // All column entries share one object, which is wrapped in a one-element array under
            // DataHeader.
            _Cell.Append("DataHeader", "").Items = new JsonArray(_Detail);
        }

        // Any action text that contains "select" in any letter case, anywhere in it, is run as SQL
        // with a Program source, and the result rows are exported under Data. Other actions add no
        // Data entry.
        string _Action = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
        if (_Action.Contains("select", StringComparison.OrdinalIgnoreCase))
        {
            using (SqlOption _Option = new(SqlSource.Program))
            {
                using (var _Data = User.Query(RunOption).ExecSQL(User, RunOption, _Option, _Action))
                {
                    Item.GetItems().ToDetail();
                    _Cell.Append("Data", "").Items = new JsonArray(_Data.ToDetail());
                }
            }
        }
        return _Cell;
    }

    /// <summary>
    /// Builds a full-width HTML grid from a detail list, laying Row entries side by side in each
    /// row. The title band repeats the first entry's value, its name and the Row title, Row times.
    /// Entries from index 1 then fill rows of Row groups of value, name and index, alternating the
    /// ReportRow and ReportOther classes. Row must be at least one, since only the inner loop
    /// advances j.
    /// </summary>
    private string Draw(AdvUser User, JsonObject Detail, int Row)
    {
        string TableStyle = "width:100%;";
        string TableWidth = "100%";
        ActionResult Content = new ActionResult("<Table cellpadding=\"0\" Width=\"" + TableWidth + "\" style=\"" + TableStyle + "\">");
        ActionResult Item = new ActionResult(ResultType.Success);
        bool backSwitch = false;

        // The first entry only feeds the title band; a null value gives an empty cell.
        Item.Append("<td>" + Detail[0].Value?.ToString() + "</td>");
        Item.Append("<td>" + Detail[0].Name + "</td>");
        Item.Append("<td>" + User.Title(Titles.Row) + "</td>");

        Content.Append("<tr class=\"TitleBand\">");
        for (int i = 0; i < Row; i++) Content.Append(Item);
        Content.Append("</tr>");

        // Traced with six entries and Row 2: the first row takes entries 1 and 2, the second takes
        // 3 and 4, and the third takes 5 followed by three empty cells, because j reaches 6, which
        // is past the last index.
        for (int j = 1; j < Detail.Count;)
        {
            if (backSwitch) { Content.Append("<tr class=\"ReportRow\">"); }
            else { Content.Append("<tr class=\"ReportOther\">"); }
            string SubContent = "";
            Item.Clear();
            for (int k = 0; k < Row; k++)
            {
                Item.Append("<td>");
                if (j < Detail.Count) Item.Append(Detail[j].ToString());
                Item.Append("</td>");

                Item.Append("<td>");
                if (j < Detail.Count) Item.Append(Detail[j].Name);
                Item.Append("</td>");

                Item.Append("<td>");
                if (j < Detail.Count) Item.Append(Convert.ToString(j));
                Item.Append("</td>");

                // Each group is put in front of the ones before it, so within a row the groups
                // appear in reverse index order; for example, entry 2's cells come before entry
                // 1's.
                SubContent = Item + SubContent;
                Item.Clear();
                j += 1;
            }
            Content.Append(SubContent);
            Content.Append("</tr>");
            backSwitch = !backSwitch;
        }
        Content.Append("</Table>");
        return Content.ToString();
    }

    /// <summary>
    /// Reports draw straight through DrawWeb, skipping the loading modes that Draw honours.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Draws the whole table as one HTML string and stores it as the only row of a new ReportRows.
    /// A page holding those rows is then appended to the report. The page's index is the page count
    /// before appending, so in a report with two pages the new page gets index 2.
    /// </summary>
    public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ReportRows _RepRows = new();
        _RepRows.Append(DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail).ToString());

        ReportPage _Pages = new(Report, Report.Pages.Count, _RepRows);
        Report.Pages.Append(_Pages);

        return _RepRows;
    }

    /// <summary>
    /// Declares ClassContainer as the extra attribute of this component; Platform reads it for the
    /// wrapper's classes.
    /// </summary>
    public override JsonObject Options()
    {
        JsonObject _Attributes = new();
        _Attributes.Add("ClassContainer", "ClassContainer:=;");
        return _Attributes;
    }

    /// <summary>
    /// Marks the instance disposed on the first call only, then always hands disposal to the base
    /// class with true, whatever value disposing has.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}

#endregion


#region Table Row

public class HtmlTableRow : ComponentElement
{

    public HtmlTableRow() : base()
    {
        _Id = 76;
        _Name = ComponentType.TableRow.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/TableRow.png";
        // These three names are the Type attribute values that Draw, DrawForm and DrawReport
        // understand; any other text falls back to Body.
        _Types = [HtmlTableRowType.Header.ToString(), HtmlTableRowType.Body.ToString(), HtmlTableRowType.Footer.ToString()];
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable];
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Draws a tr whose class follows the Type attribute: sp-table-header, sp-table-row or
    /// sp-table-footer, with Body used when the attribute is absent or unparseable. Each child
    /// becomes one td of class sp-table-cell plus the child's ClassContainer, which is appended as
    /// read and not passed through ShortCodes.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTableRowType _Type = HtmlTableRowType.Body;
        if (Item.CheckAttribute(ItemAttribute.Type)) _Type = Code.ToEnum<HtmlTableRowType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTableRowType.Body);
        using (HtmlTag _MainTag = new(Item.Id.ToString(), "tr", ""))
        {
            _MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            switch (_Type)
            {
                case HtmlTableRowType.Header:
                    _MainTag.Class.Append("sp-table-header");
                    break;
                case HtmlTableRowType.Body:
                    _MainTag.Class.Append("sp-table-row");
                    break;
                case HtmlTableRowType.Footer:
                    _MainTag.Class.Append("sp-table-footer");
                    break;
            }

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem _ChildItem in Item.GetItems())
                {
                    // The cell tag comes from the row tag's Add rather than being drawn and
                    // appended, so the cell is drawn as part of the row tag.
                    HtmlTag _ItemTag = _MainTag.Add(Item.Id.ToString(), "td");
                    _ItemTag.Class.Append("sp-table-cell");
                    if (_ChildItem.CheckAttribute(ItemAttribute.ClassContainer)) 
                        _ItemTag.Class.Append(_ChildItem.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
                    _ItemTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, _ChildItem, DrawOption, DataRow, BaseDetail));
                }
            }
            return new ActionResult(_MainTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Builds a new DrawOption from the caller's and sets it to Form type, with the position
    /// matching the row kind: Header, Rows for Body, or Footer. It then draws through Draw with
    /// that option, which is disposed once the row is drawn.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTableRowType _Type = HtmlTableRowType.Body;
        if (Item.CheckAttribute(ItemAttribute.Type)) _Type = Code.ToEnum<HtmlTableRowType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTableRowType.Body);
        using (DrawOption _DrawOption = new(DrawOption))
        {
            _DrawOption.Type = DrawType.Form;
            switch (_Type)
            {
                case HtmlTableRowType.Header:
                    _DrawOption.Position = DrawPosition.Header;
                    break;
                case HtmlTableRowType.Body:
                    _DrawOption.Position = DrawPosition.Rows;
                    break;
                case HtmlTableRowType.Footer:
                    _DrawOption.Position = DrawPosition.Footer;
                    break;
            }
            return Draw(User, RunOption, Item, _DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Works the same as DrawForm but with Report type, so report rows carry the same Header, Rows
    /// and Footer positions.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTableRowType _Type = HtmlTableRowType.Body;
        if (Item.CheckAttribute(ItemAttribute.Type)) _Type = Code.ToEnum<HtmlTableRowType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTableRowType.Body);
        using (DrawOption _DrawOption = new(DrawOption))
        {
            _DrawOption.Type = DrawType.Report;
            switch (_Type)
            {
                case HtmlTableRowType.Header:
                    _DrawOption.Position = DrawPosition.Header;
                    break;
                case HtmlTableRowType.Body:
                    _DrawOption.Position = DrawPosition.Rows;
                    break;
                case HtmlTableRowType.Footer:
                    _DrawOption.Position = DrawPosition.Footer;
                    break;
            }
            return Draw(User, RunOption, Item, _DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Table rows expose no extra attributes.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }
}
#endregion


#region Tab

public class HtmlTab : ComponentElement
{
    public HtmlTab() : base()
    {
        _Id = 26;
        _Name = ComponentType.Tab.ToString();
        _Category = ComponentCategory.Page;
        _Types = ["Ultra", "Form"];
        _Icon = "/themes/base/images/elements/Tab.png";
        // Normal and Form are the tab types. DrawWeb treats a Type of form, in any letter case, as
        // an action relative to the enclosing form.
        _Types = [HtmlTabType.Normal.ToString(), HtmlTabType.Form.ToString()];
        _Attributes = [ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable];
        _ReadOnlyAttribute = "disabled";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A tab that holds tabs (the pages' "TabList" and "FormTab" of this type, with TabPage items, or
        // titled Page or Section items: the IranTax console, the web log summary) is their tab list.
        if (Item.GetItems() != null && System.Linq.Enumerable.Any(System.Linq.Enumerable.Cast<ObjectItem>(Item.GetItems()), x => SmartPlatform.HtmlTabList.IsTab(x)))
            return SmartPlatform.Elements.getById((int)ComponentType.TabList).Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        // Before dispatching on the loading mode, a tab that loads at all but has no loading URL
        // gets one from UltraObjectHandler.GetItemUrl and keeps it on the item, so later draws
        // reuse it. Unlike the table, None has its own path here, and any mode not listed is drawn
        // at once.
        if (Item.IsLoading(DrawOption))
        {
            if (Item.ItemLoading != DrawLoading.Off && string.IsNullOrEmpty(Item.ItemLoadingUrl))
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
                default:
                    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

    }

    /// <summary>
    /// Draws the tab body as a tab-body tag whose visibility class follows the _Active attribute:
    /// sp-block when it reads as true, sp-none otherwise. Content comes from the first source
    /// present: the item's Value, then its child items, then, for an active tab only, the output of
    /// running its action URL. An inactive tab with no Value and no children draws as an empty,
    /// hidden body.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag _MainTag = new(Item.Id.ToString(), "tab-body"))
        {
            _MainTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            _MainTag.Class.Append("sp-tab-content");
            if (!Item.Class.IsNullOrEmpty()) _MainTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            // ClassBody is appended as stored, without short-code compiling, unlike Class and
            // Style.
            if (Item.CheckAttribute(ItemAttribute.ClassBody)) _MainTag.Class.Append(Item.GetAttribute(ItemAttribute.ClassBody));
            if (!Code.CheckBoolean(Item.GetAttribute(ItemAttribute._Active)))
                _MainTag.Class.Append("sp-none");
            else
                _MainTag.Class.Append("sp-block");
            if (!Item.Style.IsNullOrEmpty()) _MainTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            _MainTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false);
            if (Item.HasUltra())
            {
                using (HtmlUltra _Ultra = new(RunOption, Item, string.Empty))
                {
                    _MainTag.Ultra = _Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
            }
            // The parent's item name goes out as ultra-parent, or an empty string for a top-level
            // tab, so the attribute is always present.
            string _Parent = "";
            if (Item.Parent != null) _Parent = Item.Parent.ItemName;
            _MainTag.AddAttribute("ultra-parent", _Parent);

            bool _Active = Code.CheckBoolean(Item.GetAttribute(ItemAttribute._Active));
            ActionResult _Result = Item.Value;
            if (!_Result.IsNullOrEmpty())
            {
                // The value is compiled only when the item is marked compiled and the text
                // contains both brackets. For example, "Total: [x]" on a compiled item is
                // expanded, while the same text on an uncompiled item is written as is.
                if (Item.ItemIsCompiled && _Result.Contains('[') && _Result.Contains(']'))
                    _MainTag.InnerHtml.Append(ShortCodes.Compile(User, RunOption, _Result, DataRow, BaseDetail));
                else
                    _MainTag.InnerHtml.Append(_Result);
            }
            else if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Children are drawn when the tab is active or has no action, so an inactive tab
                // with an action is left empty.
                if (_Active || Item.Action.IsNullOrEmpty())
                    _MainTag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            }
            else if (_Active)
            {
                // For a form-type tab, the action is combined with the enclosing form's action
                // before GetUrl resolves it; with no form, or for any other type, the action is
                // resolved alone. The URL is then executed with the BaseDetail parameters and its
                // output becomes the body, while an empty URL adds nothing.
                string _Url = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
                if (Item.CheckAttribute(ItemAttribute.Type) && string.Equals(Item.GetAttribute(ItemAttribute.Type), "form", StringComparison.OrdinalIgnoreCase))
                {
                    ObjectItem _Form = Item.GetForm();
                    if (_Form != null) _Url = User.GetUrl(RunOption, UltraUrl.Combine(_Form.Action.ToString(), _Url));
                    else _Url = User.GetUrl(RunOption, _Url);
                }
                else
                {
                    _Url = User.GetUrl(RunOption, _Url);
                }
                if (!String.IsNullOrEmpty(_Url))
                    _MainTag.InnerHtml.Append(Application.Execute(User, RunOption, _Url, new Parameters(BaseDetail)));
            }
            return new ActionResult(_MainTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }


    /// <summary>
    /// Reports draw straight through DrawWeb, while forms and pages go through Draw, so the
    /// tab-list redirect and the loading modes apply only to them.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// ClassBody is the extra attribute of this component; DrawWeb appends it to the body's
    /// classes.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray _Attributes = new();
        _Attributes.Add("ClassBody", "ClassBody:=;");
        return _Attributes;
    }

    /// <summary>
    /// As in HtmlTable, this marks the instance disposed once and always forwards to the base class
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
}
#endregion
