/*
 * Renders a set of rows as a nested tree of list items, with optional expand toggles and per-node
 * actions. DrawWeb gets its rows from one of three sources: the item's own data, a SQL query from
 * its action, or a comma- or line-separated list of value=title pairs. It attaches ultra
 * attributes to each row, then LoadData turns the rows into JSON nodes carrying value, title,
 * parent id, icon and every column. DetailCompiler.ToTree reshapes those nodes. ShowTreeItem or
 * ShowTreeDetail then recursively turns them into li and ul markup, the first through the item's
 * child templates and the second through a default icon and label.
 */
using System;

namespace SmartPlatform
{
    /// <summary>
    /// Html Tree
    /// </summary>
    public class HtmlTree : ComponentElement
    {
        /// <summary>
        /// Constructor
        /// </summary>

        public HtmlTree()
        {
            // Identity and configuration: the id, the Tree name, the Page category, the three
            // selectable types, the designer attributes, and disabled as the read-only HTML
            // attribute.
            _Id = 21;
            _Name = ComponentType.Tree.ToString();
            _Category = ComponentCategory.Page;
            _Icon = "/themes/base/images/elements/Tree.png";
            _Types = new string[] { HtmlTreeType.Tree.ToString(), HtmlTreeType.Level.ToString(), HtmlTreeType.Hierarchy.ToString() };
            _Attributes = (new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable });
            _ReadOnlyAttribute = "disabled";
        }

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>

        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The loading mode is consulted only when loading is enabled for this draw; a URL is
            // computed once unless the mode is NoLoading.
            if (Item.IsLoading(DrawOption))
            {
                if (Item.ItemLoading != DrawLoading.NoLoading && String.IsNullOrEmpty(Item.ItemLoadingUrl))
                    Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                switch (Item.ItemLoading)
                {
                    // SelfLoading goes to the inherited None, and After, Continuous and Manual go
                    // to their inherited counterparts. Any other mode draws the tree at once.
                    case DrawLoading.SelfLoading: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.AfterLoading: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.ContinuousLoading: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.ManualLoading: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            else
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// DrawWeb
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>

        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // A missing or unrecognised Type leaves Tree, which gives the plain sp-tree class.
            HtmlTreeType T = HtmlTreeType.Tree;
            if (Item.CheckAttribute(ItemAttribute.Type))
                T = Code.ToEnum<HtmlTreeType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTreeType.Tree);
            // Each field setting either names a row column to read or holds a shortcode compiled
            // per row. The defaults are Value, Title, Icon and ParentId.
            String ValueField = "Value";
            if (Item.CheckAttribute(ItemAttribute.Value))
                ValueField = Item.GetAttribute(ItemAttribute.Value);

            String TitleField = "Title";
            if (Item.CheckAttribute(ItemAttribute.Title))
                TitleField = Item.GetAttribute(ItemAttribute.Title);

            String IconField = "Icon";
            if (Item.CheckAttribute(ItemAttribute.Icon))
                IconField = Item.GetAttribute(ItemAttribute.Icon);

            // Parent takes precedence over ParentId when both attributes are set.
            String ParentField = "ParentId";
            if (Item.CheckAttribute(ItemAttribute.Parent))
                ParentField = Item.GetAttribute(ItemAttribute.Parent);
            else if (Item.CheckAttribute(ItemAttribute.ParentId))
                ParentField = Item.GetAttribute(ItemAttribute.ParentId);

            AdvData Data = null;
            // Data attached to the item is wrapped in a new AdvData. When there is none, or it has
            // no rows, the item's action supplies the rows instead.
            if (Item.Data != null)
                Data = new AdvData(Item.Data);
            JsonList JD = new JsonArray();
            try
            {
                if (Data == null || Data.Count == 0)
                {
                    String Action = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
                    // An action that CheckQuery accepts is run as SQL with a program-source
                    // option. Any other action is read as a literal list of pairs.
                    if (Code.CheckQuery(Action))
                    {
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                            Data = User.Query(RunOption).ExecSQL(User, RunOption, SqlOption, Action);

                    }
                    else
                    {
                        Data = new AdvData();
                        // Line breaks become separators; for example, "1=Root\r\n2=Leaf" becomes
                        // "1=Root,2=Leaf".
                        if (Action.Contains("\n"))
                            Action = Action.Replace("\n", ",").Replace("\r", "");
                        foreach (String KeyValue in Action.Split(','))
                        {
                            // Only entries with exactly one equals sign become rows. "1=Root"
                            // gives Value 1 and Title Root under the configured field names, while
                            // "x" or "a=b=c" is dropped.
                            String[] Splits = KeyValue.Split('=');
                            if (Splits.Length == 2)
                            {
                                AdvDataRow DR = new AdvDataRow();
                                DR.Add(ValueField, Splits[0]);
                                DR.Add(TitleField, Splits[1]);
                                Data.Table.Add(DR);
                            }
                        }
                        // The built list is marked successful, the same as a query result.
                        Data.SqlResult.ResultType = ResultType.Successfull;
                    }
                }
                // Each row's ultra-action is compiled against that row, so per-row values can
                // appear in it. Target, type, width and height are added only when an action is
                // set.
                if (Item.CheckAttribute(ItemAttribute.Ultra_Action))
                {
                    foreach (AdvDataRow Row in Data)
                    {
                        if (Row.Attributes == null)
                            Row.Attributes = new JsonObject();
                        Row.Attributes.Add("ultra-action", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Action), Row, BaseDetail));
                        if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
                            Row.Attributes.Add("ultra-target", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Target), Row, BaseDetail));
                        if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
                            Row.Attributes.Add("ultra-type", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Type), Row, BaseDetail));
                        if (Item.CheckAttribute(ItemAttribute.Ultra_Width))
                            Row.Attributes.Add("ultra-width", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Width), Row, BaseDetail));
                        if (Item.CheckAttribute(ItemAttribute.Ultra_Height))
                            Row.Attributes.Add("ultra-height", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Height), Row, BaseDetail));
                    }
                }
                // Ultra_Popup does not depend on Ultra_Action and is compiled per row the same
                // way.
                if (Item.CheckAttribute(ItemAttribute.Ultra_Popup))
                {
                    foreach (AdvDataRow Row in Data)
                    {
                        if (Row.Attributes == null)
                            Row.Attributes = new JsonObject();
                        Row.Attributes.Add("ultra-popup", UltraCompiler.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Popup), Row, BaseDetail));
                    }
                }
                using (HtmlTag Div = new HtmlTag(Item.Id.ToString(), "tree", ""))
                {
                    Div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    // Level and Hierarchy each get their own class; Tree and any other type get
                    // sp-tree.
                    if (T == HtmlTreeType.Level)
                        Div.Class.Append("sp-tree-level");
                    else if (T == HtmlTreeType.Hierarchy)
                        Div.Class.Append("sp-tree-hierarchy");
                    else
                        Div.Class.Append("sp-tree");
                    // The right-to-left class is added for an explicit RightToLeft direction, or
                    // for Default when the user's language is right-to-left.
                    if ((Item.Direction == HtmlDirection.Default && User.Language.IsRightToLeft) ||
                        Item.Direction == HtmlDirection.RightToLeft)
                        Div.Class.Append("sp-tree-right");
                    if (!Item.Class.IsNullOrEmpty())
                        Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                    if (!Item.Style.IsNullOrEmpty())
                        Div.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                    Div.AddAttribute("ultra-role", "tree");
                    // With no rows, or with an empty field name, the tree tag is drawn without a
                    // list and no error is shown.
                    if (Data != null && Data.Count > 0 && !String.IsNullOrEmpty(TitleField) && !String.IsNullOrEmpty(ValueField) && !String.IsNullOrEmpty(ParentField))
                    {
                        // Value and title must each be an existing column or a shortcode. The
                        // parent field is not checked here; LoadData simply omits _ParentId when
                        // it is neither.
                        if ((Data.Columns.Contains(ValueField) || Code.CheckShortCode(ValueField)) &&
                            (Data.Columns.Contains(TitleField) || Code.CheckShortCode(TitleField)))
                        {
                            // Every column of each row is copied onto its node, so templates and
                            // actions can read any of them.
                            Boolean LoadOtherColumn = true;
                            JD = LoadData(User, RunOption, Data.Table, TitleField, ValueField, IconField, ParentField, LoadOtherColumn, BaseDetail);
                            // The nodes returned by ToTree replace the flat list, and rendering
                            // uses their Items as children.
                            JD = DetailCompiler.ToTree(JD);
                            if (JD != null && JD.Count > 0)
                            {
                                using (HtmlTag UL = new HtmlTag(Item.Id.ToString(), "ul", ""))
                                {
                                    UL.Class.Append("sp-tree-folder");
                                    // Items with child elements draw each node through those
                                    // templates. Items without them use the default icon-and-label
                                    // layout.
                                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                                        UL.InnerHtml.Append(ShowTreeItem(User, RunOption, Item, DrawOption, JD, DataRow, BaseDetail));
                                    else
                                        UL.InnerHtml.Append(ShowTreeDetail(User, RunOption, Item, DrawOption, JD, DataRow));
                                    Div.InnerHtml.Append(UL.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                                }
                            }
                        }
                        else
                        {
                            // The log detail joins the three field names with bars, e.g.
                            // Value|Title|ParentId.
                            Application.Savelog(User, RunOption, LogType.System, ResultType.None, Titles.Tree, Messages.ErrorNotEnoughParam, ValueField + "|" + TitleField + "|" + ParentField);
                            Div.InnerHtml.Append(User.Message(Messages.ErrorNotEnoughParam));
                        }
                    }
                    // The wrapper works as in the other elements: its id is div plus the item
                    // name, ClassContainer classes are added, and data-parent is set to 0.
                    if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
                    {
                        using (HtmlTag _Div = new HtmlTag(Item.Id.ToString(), "app-tree", ""))
                        {
                            _Div.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                            _Div.Class.Append("sp-d-tree");
                            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                                _Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                            _Div.InnerHtml.Append(Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            _Div.AddAttribute("data-parent", "0");
                            return new ActionResult(_Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }
                    else
                        return new ActionResult(Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            finally
            {
                // Runs after the markup has been drawn into the return value, releasing the row
                // set and the final node list.
                Data.Dispose();
                JD.Dispose();
            }
        }
        /// <summary>
        /// Turns each row into a node appended with its value and title. Attributes are added in
        /// this order: _ParentId, the icon under the icon field's name, every non-null column, then
        /// the row's ultra attributes. Detail rows are loaded recursively into the node's Items
        /// with the same field settings.
        /// </summary>
        private JsonList LoadData(AdvUser User, RunOption RunOption, AdvDataTable Data, String TitleField, String ValueField, String IconField, String ParentField, Boolean LoadOtherColumn, JsonList BaseDetail)
        {
            JsonList Results = new JsonArray();
            foreach (AdvDataRow Row in Data)
            {
                String Value = String.Empty;
                // A shortcode field is compiled against the row, so a title can combine several
                // columns. A plain name reads that column, and a null value leaves an empty
                // string.
                if (Code.CheckShortCode(ValueField))
                    Value = ShortCodes.Compile(User, RunOption, ValueField, Row, BaseDetail);
                else if (Row[ValueField] != null)
                    Value = Row[ValueField].ToString();
                String Title = String.Empty;
                if (Code.CheckShortCode(TitleField))
                    Title = ShortCodes.Compile(User, RunOption, TitleField, Row, BaseDetail);
                else if (Row[TitleField] != null)
                    Title = Row[TitleField].ToString();

                JsonItem JI = Results.Append(Value, Title);
                // _ParentId is added only when the parent field is a column of this table or a
                // shortcode.
                if (Data.Columns.Contains(ParentField) || Code.CheckShortCode(ParentField))
                {
                    if (Code.CheckShortCode(ParentField))
                        JI.AddAttribute("_ParentId", ShortCodes.Compile(User, RunOption, ParentField, Row, BaseDetail));
                    else if (Row[ParentField] != null)
                        JI.AddAttribute("_ParentId", Row[ParentField].ToString());
                }
                // With the default field name the icon attribute is always present, and it is
                // empty when the row has no icon value.
                if (!String.IsNullOrEmpty(IconField))
                {
                    String Icon = String.Empty;
                    if (Code.CheckShortCode(IconField))
                        Icon = ShortCodes.Compile(User, RunOption, IconField, Row, BaseDetail);
                    else if (Row[IconField] != null)
                        Icon = Row[IconField].ToString();
                    JI.AddAttribute(IconField, Icon);
                }
                if (LoadOtherColumn)
                {
                    // Columns are copied under their own names, and null values are skipped.
                    foreach (String ColumnName in Row.Columns)
                    {
                        if (Row[ColumnName] != null)
                            JI.AddAttribute(ColumnName, Row[ColumnName].ToString());
                    }
                }
                // The ultra-action, ultra-popup and related values that DrawWeb attached to the
                // row are carried onto the node here.
                if (Row.Attributes != null)
                {
                    foreach (JsonItem JIS in Row.Attributes)
                        JI.AddAttribute(JIS.Name, JIS.Value);
                }
                // Nested detail rows become child nodes, so a row set that is already hierarchical
                // keeps its nesting.
                if (Row.Detail != null)
                    JI.Items = LoadData(User, RunOption, Row.Detail, TitleField, ValueField, IconField, ParentField, LoadOtherColumn, BaseDetail);
            }
            return Results;
        }
        /// <summary>
        /// Builds one li per node at this level and recurses into child nodes. Inside each li it
        /// draws the item's child elements with that node's attributes as the detail context, so
        /// templates can read the node's columns.
        /// </summary>
        private ActionResult ShowTreeItem(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, AdvDataRow DataRow, JsonList BaseDetail)
        {
            ActionResult R = new ActionResult();
            foreach (JsonItem Row in Data)
            {
                // The node's attribute list is disposed once its li has been drawn.
                using (JsonList JL = Row.Attributes)
                {
                    using (HtmlTag LI = new HtmlTag(Item.Id.ToString(), "li", ""))
                    {
                        LI.Class.Append("sp-tree-item");
                        HtmlTag Div = LI.Add(Item.Id.ToString(), "div");
                        Div.Class.Append("sp-tree-level");
                        // A node with children gets a + toggle with ultra-role tree-collection. A
                        // childless node gets a tree-load toggle only when Ultra_Extend is set,
                        // and no toggle otherwise.
                        if (Row.Items != null)
                        {
                            LI.Class.Append("sp-tree-collection");
                            HtmlTag i = Div.Add(Item.Id.ToString(), "i");
                            i.Class.Append("sp-tree-collect");
                            i.AddAttribute("ultra-role", "tree-collection");
                            i.InnerHtml.Append("+");
                        }
                        else if (Item.CheckAttribute(ItemAttribute.Ultra_Extend))
                        {
                            LI.Class.Append("sp-tree-collection");
                            HtmlTag i = Div.Add(Item.Id.ToString(), "i");
                            i.Class.Append("sp-tree-collect");
                            i.AddAttribute("ultra-role", "tree-load");
                            // The extend action is written raw, not compiled, and its target ~~ul
                            // points at the empty nested list added below for the loaded content.
                            i.AddAttribute("ultra-action", Item.GetAttribute(ItemAttribute.Ultra_Extend));
                            i.AddAttribute("ultra-target", "~~ul");
                            i.InnerHtml.Append("+");
                        }
                        // Child templates get the node's attributes as detail, while DataRow stays
                        // the outer row.
                        Div.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, JL));
                        if (Row.Items != null)
                        {
                            HtmlTag UI = LI.Add(Item.Id.ToString(), "ul");
                            UI.Class.Append("sp-tree-folder sp-tree-nested");
                            // Recursion stops at nodes whose Items is null.
                            UI.InnerHtml.Append(ShowTreeItem(User, RunOption, Item, DrawOption, Row.Items, DataRow, BaseDetail));
                        }
                        else if (Item.CheckAttribute(ItemAttribute.Ultra_Extend))
                        {
                            HtmlTag UI = LI.Add(Item.Id.ToString(), "ul");
                            UI.Class.Append("sp-tree-folder sp-tree-nested");
                        }
                        R.Append(LI.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            return R;
        }
        /// <summary>
        /// Default node layout: an optional icon, a toggle, and a label with the node's text. The
        /// icon and label carry the same ultra markup, and recursion works as in ShowTreeItem.
        /// </summary>
        private ActionResult ShowTreeDetail(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, AdvDataRow DataRow)
        {
            ActionResult R = new ActionResult();
            foreach (JsonItem Row in Data)
            {
                using (JsonList JL = Row.Attributes)
                {
                    using (HtmlTag LI = new HtmlTag(Item.Id.ToString(), "li", ""))
                    {
                        LI.Class.Append("sp-tree-item");
                        String _UltraAction = Row.Attribute("ultra-action");
                        if (Code.CheckShortCode(_UltraAction))
                            _UltraAction = ShortCodes.Compile(User, RunOption, _UltraAction, DataRow, Data);
                        String Ultra = "";
                        // The item's own Ultra settings are used when they hold anything or have
                        // an action. Otherwise a fresh HtmlUltra for the item builds the markup;
                        // both are built against this node's attributes.
                        if (Item.Ultra != null && (!Item.Ultra.IsNullOrEmpty() || !String.IsNullOrEmpty(Item.Ultra.Action)))
                            Ultra = Item.Ultra.Create(User, RunOption, DrawOption, DataRow, JL, true);
                        else
                        {
                            using (HtmlUltra Ul = new HtmlUltra(RunOption, Item, ""))
                                Ultra = Ul.Create(User, RunOption, DrawOption, DataRow, JL, true);
                        }
                        // The icon comes from the attribute literally named Icon. It is drawn as a
                        // 24 px image titled with the Select title and carries the node's ultra
                        // markup.
                        if (!String.IsNullOrEmpty(Row.Attribute("Icon")))
                        {
                            HtmlTagImg Img = new HtmlTagImg(Item.Id.ToString());
                            Img.Source = Row.Attribute("Icon");
                            Img.AddAttribute("width", "24");
                            Img.Style.Append("width:24px");
                            Img.Title = User.Title(Titles.Select);
                            Img.Class.Append("sp-tree-icon");
                            Img.Ultra = Ultra;
                            LI.Add(Img);
                        }
                        HtmlTag Div = LI.Add(Item.Id.ToString(), "div");
                        Div.Class.Append("sp-tree-level");
                        if (Row.Items != null)
                        {
                            LI.Class.Append("sp-tree-collection");
                            HtmlTag i = Div.Add(Item.Id.ToString(), "i");
                            i.Class.Append("sp-tree-collect");
                            i.AddAttribute("ultra-role", "tree-collection");
                            i.InnerHtml.Append("+");
                        }
                        else if (Item.CheckAttribute(ItemAttribute.Ultra_Extend))
                        {
                            LI.Class.Append("sp-tree-collection");
                            HtmlTag i = Div.Add(Item.Id.ToString(), "i");
                            i.Class.Append("sp-tree-collect");
                            i.AddAttribute("ultra-role", "tree-load");
                            i.AddAttribute("ultra-action", Item.GetAttribute(ItemAttribute.Ultra_Extend));
                            i.AddAttribute("ultra-target", "~~ul");
                            i.InnerHtml.Append("+");
                        }
                        // The label text comes from the node's ToString. Empty text is replaced by
                        // the Unknown title wrapped in -( and )-.
                        String Name = Row.ToString();
                        if (String.IsNullOrEmpty(Name))
                            Name = "-(" + User.Title(Titles.Unknown) + ")-";
                        HtmlTag Label = Div.Add(Item.Id.ToString(), "label");
                        Label.InnerHtml.Append(Name);
                        Label.Ultra = Ultra;
                        if (Row.Items != null)
                        {
                            HtmlTag UI = LI.Add(Item.Id.ToString(), "ul");
                            UI.Class.Append("sp-tree-folder sp-tree-nested");
                            UI.InnerHtml.Append(ShowTreeDetail(User, RunOption, Item, DrawOption, Row.Items, DataRow));
                        }
                        else if (Item.CheckAttribute(ItemAttribute.Ultra_Extend))
                        {
                            HtmlTag UI = LI.Add(Item.Id.ToString(), "ul");
                            UI.Class.Append("sp-tree-folder sp-tree-nested");
                        }
                        // The li is drawn with the node's attributes as its detail context.
                        R.Append(LI.Draw(User, RunOption, DrawOption, DataRow, JL));
                    }
                }
            }
            return R;
        }



        /// <summary>
        /// DrawList
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Box and List positions use the base list rendering. Popup and Report give an empty
            // result, and every other position draws the full tree.
            switch (DrawOption.Position)
            {
                case DrawPosition.Box:
                case DrawPosition.List: return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawPosition.Popup:
                case DrawPosition.Report: return new ActionResult();
                default: return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// DrawReport
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Reports get the same markup as the web view, including the container decision.
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// DrawReportList
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Report"></param>
        /// <param name="Item"></param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail"></param>
        public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The whole tree becomes one report part on a new page whose index is the current page
            // count; for example, a report with two pages gets page index 2. The page is appended
            // to the report, and the rows are returned.
            ReportRows Rows = new ReportRows();
            Rows.Append(new ReportPart(DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail).ToString()));
            ReportPage Page = new ReportPage(Report, Report.Pages.Count, Rows);
            Report.Pages.Append(Page);
            return Rows;

        }

        /// <summary>
        /// Options
        /// </summary>
        public override JsonList Options()
        {
            // Advertises the four field-name attributes that DrawWeb reads to map columns to
            // nodes.
            JsonArray O = new JsonArray();
            O.Add("Value", "Value:=");
            O.Add("Title", "Title:=");
            O.Add("Icon", "Icon:=");
            O.Add("ParentId", "ParentId:=");
            return O;
        }


        
        /// <summary>
        /// Sets the disposed flag on the first call. Every call passes true to the base class,
        /// whatever the disposing argument.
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
}
