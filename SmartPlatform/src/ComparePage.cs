/*
 * Builds element trees that set a source and a destination side by side, hands each tree to
 * ElementCompiler.Compile and returns the result. One Draw overload compares models through up to
 * four tabs per side: item, index and trigger grids plus a script editor. The other compares two
 * AdvObject instances; it adds a tab of modified field names before the two panes and links each
 * item-tree node to a detail dialog. Each Draw call creates its own root item inside a using
 * block, so calls share no state. OnDrawRowColor returns a separate template expression that
 * colours sync grid rows by SyncType, and neither Draw overload calls it.
 */
using System;

/// <summary>
/// The class holds no fields, so nothing carries over from one call to the next. Each method builds
/// its result from its arguments and from the Titles lookups made through User.
/// </summary>
public static class ComparePage
{
    /// <summary>
    /// Draws a model comparison as two equal columns: source on the left, destination on the right.
    /// A side that is null shows a warning page instead of tabs, and the other side still renders.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, BaseModel Source, ProgramModel Desc)
    {
        // Page is the root of the element tree. Every element built below is reached from it
        // through nested Items collections, and only Page is passed to Compile at the end, so
        // anything not attached under it is never drawn.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            // Each container in this method is given a new AdvObjectItems before children are
            // added, and the children go into that collection through its Add method. Adding to a
            // container skipped by this step would mean working with a collection this code never
            // created.
            Page.Items = new AdvObjectItems();
            // "sp-r" makes this a row, so the two "sp-c-6" halves below sit side by side.
            Page.Class.Append("sp-r");
            {
                // The source half is added to Page before the destination half, so it comes first
                // in Page.Items. These two divisions are the only children Page receives in this
                // overload.
                AdvObjectItem Source1 = Page.Items.Add("Source", ComponentType.Division, HtmlDivisionType.NoContainer);
                Source1.Items = new AdvObjectItems();
                // Both halves carry the same class, "sp-c-6", which is what gives the two equal
                // columns named in the summary. Change it on both halves together, or the columns
                // stop matching.
                Source1.Class.Append("sp-c-6");
                {
                    // On this side the header division sits inside the tab list as its first
                    // child. The destination side instead puts its header in the division, ahead
                    // of its tab list. The tabs added later follow the header in SourceTab.Items.
                    AdvObjectItem SourceTab = Source1.Items.Add("SourceTab", ComponentType.TabList);
                    // SourceTab.Items receives the header first. It then gets either zero to four
                    // tabs or, for a null Source, the SourceError warning page. Nothing else is
                    // added to it.
                    SourceTab.Items = new AdvObjectItems();
                    {
                        AdvObjectItem SourceHeader = SourceTab.Items.Add("SourceHeader", ComponentType.Division);
                        // The header text comes from User.Title with the Titles.Source key, so it
                        // follows that user's title lookup. The cast wraps the resulting string as
                        // the ActionResult that Value expects.
                        SourceHeader.Value = (ActionResult)User.Title(Titles.Source);
                        SourceHeader.Class.Append("Sp-header");
                        // With no source model, only the warning element is added to the tab list.
                        if (Source != null)
                        {
                            // Source exposes its collections through GetItems, GetIndexes and
                            // GetTriggers. Each is called once, and the local is used for both the
                            // count test and ToData. The destination reads Items, Indexes and
                            // Triggers as properties instead.
                            BaseModelItems Items = Source.GetItems();
                            // A tab is added only when its collection is non-null and has rows. A
                            // model with nothing to show therefore yields an empty tab list rather
                            // than empty grids.
                            if (Items != null && Items.Count > 0)
                            {
                                // Tabs are added in a fixed order: items, indexes, triggers,
                                // script. Any of them may be missing. With all four present
                                // SourceTab holds five children counting the header; a model with
                                // only a script holds two.
                                AdvObjectItem ItemTab = SourceTab.Items.Add("ItemTab", ComponentType.Tab);
                                ItemTab.Title = User.Title(Titles.Item);
                                // The tab's child collection holds exactly one element, the grid
                                // built next. The tab caption comes from Titles.Item.
                                ItemTab.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = ItemTab.Items.Add("Grid", ComponentType.Grid);
                                    // The grid receives its labels in this order: Row, ItemName,
                                    // ItemTitle, ItemType, ItemIsNull, ItemIdentity, ItemLength,
                                    // ItemScale. The same names and order are repeated in the
                                    // other five grids of this overload.
                                    Grid.Items = new AdvObjectItems();
                                    // The grid takes its rows from ToData, evaluated now with this
                                    // user and run option.
                                    Grid.Data = Items.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    // The template increments _Index for each rendered row, giving
                                    // a running row number in the first column.
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    // Row-number columns are 35 wide and data columns 50, the same
                                    // on every grid on this page, so the two sides line up when
                                    // compared.
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    // With Row at 35 and the seven labels after it at 50 each, the
                                    // widths of one grid add up to 35 + 7 × 50 = 385. That total
                                    // is the same for every grid of this overload.
                                    AdvObjectItem ItemName = Grid.Items.Add("ItemName", ComponentType.Label);
                                    ItemName.Title = User.Title(Titles.Name);
                                    ItemName.ItemWidth = 50;
                                    AdvObjectItem ItemTitle = Grid.Items.Add("ItemTitle", ComponentType.Label);
                                    ItemTitle.Title = User.Title(Titles.Title);
                                    ItemTitle.ItemWidth = 50;
                                    AdvObjectItem ItemType = Grid.Items.Add("ItemType", ComponentType.Label);
                                    ItemType.Title = User.Title(Titles.Type);
                                    ItemType.ItemWidth = 50;
                                    AdvObjectItem ItemIsNull = Grid.Items.Add("ItemIsNull", ComponentType.Label);
                                    ItemIsNull.Title = User.Title(Titles.Null);
                                    ItemIsNull.ItemWidth = 50;
                                    AdvObjectItem ItemIdentity = Grid.Items.Add("ItemIdentity", ComponentType.Label);
                                    ItemIdentity.Title = User.Title(Titles.Identity);
                                    ItemIdentity.ItemWidth = 50;
                                    AdvObjectItem ItemLength = Grid.Items.Add("ItemLength", ComponentType.Label);
                                    ItemLength.Title = User.Title(Titles.Name);
                                    ItemLength.ItemWidth = 50;
                                    AdvObjectItem ItemScale = Grid.Items.Add("ItemScale", ComponentType.Label);
                                    ItemScale.Title = User.Title(Titles.Scale);
                                    ItemScale.ItemWidth = 50;
                                }
                            }
                            // Indexes get the same null-and-count guard as items. A model without
                            // indexes has no index tab, and the trigger and script tabs move up
                            // one place.
                            BaseModelItems Indexes = Source.GetIndexes();
                            // A null collection and an empty one both skip the tab. The null check
                            // short-circuits before Count is read, so a null collection never
                            // reaches Count or ToData.
                            if (Indexes != null && Indexes.Count > 0)
                            {
                                AdvObjectItem IndexTab = SourceTab.Items.Add("IndexTab", ComponentType.Tab);
                                IndexTab.Title= User.Title(Titles.Index);
                                IndexTab.Items = new AdvObjectItems();
                                {
                                    // The index grid repeats the item grid's Row label and seven
                                    // columns with the same names, titles and widths, so both tabs
                                    // share one column layout.
                                    AdvObjectItem Grid = IndexTab.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Indexes.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem ItemName = Grid.Items.Add("ItemName", ComponentType.Label);
                                    ItemName.Title = User.Title(Titles.Name);
                                    ItemName.ItemWidth = 50;
                                    AdvObjectItem ItemTitle = Grid.Items.Add("ItemTitle", ComponentType.Label);
                                    ItemTitle.Title = User.Title(Titles.Title);
                                    ItemTitle.ItemWidth = 50;
                                    AdvObjectItem ItemType = Grid.Items.Add("ItemType", ComponentType.Label);
                                    ItemType.Title = User.Title(Titles.Type);
                                    ItemType.ItemWidth = 50;
                                    AdvObjectItem ItemIsNull = Grid.Items.Add("ItemIsNull", ComponentType.Label);
                                    ItemIsNull.Title = User.Title(Titles.Null);
                                    ItemIsNull.ItemWidth = 50;
                                    AdvObjectItem ItemIdentity = Grid.Items.Add("ItemIdentity", ComponentType.Label);
                                    ItemIdentity.Title = User.Title(Titles.Identity);
                                    ItemIdentity.ItemWidth = 50;
                                    AdvObjectItem ItemLength = Grid.Items.Add("ItemLength", ComponentType.Label);
                                    ItemLength.Title = User.Title(Titles.Name);
                                    ItemLength.ItemWidth = 50;
                                    AdvObjectItem ItemScale = Grid.Items.Add("ItemScale", ComponentType.Label);
                                    ItemScale.Title = User.Title(Titles.Scale);
                                    ItemScale.ItemWidth = 50;
                                }
                            }
                            // Trigger rows go through the same guard and column set as items and
                            // indexes. Only the element names of this tab and its grid differ from
                            // the other two tabs.
                            BaseModelItems Triggers = Source.GetTriggers();
                            if (Triggers != null && Triggers.Count > 0)
                            {
                                AdvObjectItem Trigger = SourceTab.Items.Add("Trigger", ComponentType.Tab);
                                Trigger.Title = User.Title(Titles.Triggers);
                                Trigger.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Triger = Trigger.Items.Add("Triger", ComponentType.Grid);
                                    Triger.Items = new AdvObjectItems();
                                    Triger.Data = Triggers.ToData(User, RunOption);
                                    AdvObjectItem Row = Triger.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem ItemName = Triger.Items.Add("ItemName", ComponentType.Label);
                                    ItemName.Title = User.Title(Titles.Name);
                                    ItemName.ItemWidth = 50;
                                    AdvObjectItem ItemTitle = Triger.Items.Add("ItemTitle", ComponentType.Label);
                                    ItemTitle.Title = User.Title(Titles.Title);
                                    ItemTitle.ItemWidth = 50;
                                    AdvObjectItem ItemType = Triger.Items.Add("ItemType", ComponentType.Label);
                                    ItemType.Title = User.Title(Titles.Type);
                                    ItemType.ItemWidth = 50;
                                    AdvObjectItem ItemIsNull = Triger.Items.Add("ItemIsNull", ComponentType.Label);
                                    ItemIsNull.Title = User.Title(Titles.Null);
                                    ItemIsNull.ItemWidth = 50;
                                    AdvObjectItem ItemIdentity = Triger.Items.Add("ItemIdentity", ComponentType.Label);
                                    ItemIdentity.Title = User.Title(Titles.Identity);
                                    ItemIdentity.ItemWidth = 50;
                                    AdvObjectItem ItemLength = Triger.Items.Add("ItemLength", ComponentType.Label);
                                    ItemLength.Title = User.Title(Titles.Name);
                                    ItemLength.ItemWidth = 50;
                                    AdvObjectItem ItemScale = Triger.Items.Add("ItemScale", ComponentType.Label);
                                    ItemScale.Title = User.Title(Titles.Scale);
                                    ItemScale.ItemWidth = 50;
                                }
                            }
                            // The script tab appears only for a non-empty script; null and "" are
                            // treated alike.
                            if (!String.IsNullOrEmpty(Source.ModelScript))
                            {
                                // Script is the last tab added. It holds no grid, only an editor
                                // whose Value is the model's script text.
                                AdvObjectItem Script = SourceTab.Items.Add("Script", ComponentType.Tab);
                                Script.Title = User.Title(Titles.Script);
                                Script.Items = new AdvObjectItems();
                                {
                                    // The script is shown in an Ultra editor; "sp-hn-12" sets its
                                    // height class.
                                    AdvObjectItem SourceEditor = Script.Items.Add("SourceEditor", ComponentType.Editor, HtmlEditorType.Ultra);
                                    SourceEditor.Title = User.Title(Titles.Text);
                                    SourceEditor.Value = new ActionResult(Source.ModelScript);
                                    // Both script editors in this overload use "sp-hn-12". The
                                    // object overload uses "sp-hn-8" for its editors, so the two
                                    // pages do not share editor heights.
                                    SourceEditor.Class.Append("sp-hn-12");
                                }
                            }
                        }
                        else
                        {
                            // The Add overload taking SystemElementType adds a WarningPage element
                            // under the given name. The header added above stays in front of it,
                            // so with a null Source the tab list holds exactly two children: the
                            // header and SourceError.
                            SourceTab.Items.Add("SourceError", SystemElementType.WarningPage);
                        }
                    }
                }
                // The destination half mirrors the source half column for column so the two can be
                // read across.
                AdvObjectItem desc = Page.Items.Add("desc", ComponentType.Division, HtmlDivisionType.NoContainer);
                desc.Items = new AdvObjectItems();
                desc.Class.Append("sp-c-6");
                {
                    // The destination header reuses the element name SourceHeader. It sits in a
                    // different parent collection from the source header, and its text comes from
                    // Titles.Destination.
                    AdvObjectItem SourceHeader = desc.Items.Add("SourceHeader", ComponentType.Division);
                    SourceHeader.Value = (ActionResult)User.Title(Titles.Destination);
                    // It carries the same "Sp-header" class as the source header, so the two
                    // column titles get the same styling.
                    SourceHeader.Class.Append("Sp-header");
                    // Here the tab list is added after the header as its sibling rather than
                    // containing it, so DescTab ends up holding only tabs.
                    AdvObjectItem DescTab = desc.Items.Add("DescTab", ComponentType.TabList);
                    DescTab.Items = new AdvObjectItems();
                    // With no destination model, the warning page is added to the division itself,
                    // not to the tab list, so DescTab stays empty.
                    if (Desc != null)
                    {
                        // Desc is a ProgramModel, and its collections are read as properties. Each
                        // is read again at every use, for the null test, for Count and for ToData,
                        // rather than held in a local as on the source side.
                        if (Desc.Items != null && Desc.Items.Count > 0)
                        {
                            // The local variable Items is the tab element, so Items.Items below is
                            // that tab's own child collection, not the model's items. The model's
                            // items are reached only through Desc.Items.
                            AdvObjectItem Items = DescTab.Items.Add("Items", ComponentType.Tab);
                            Items.Title = User.Title(Titles.Item);
                            Items.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = Items.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                // Rows come from Desc.Items, evaluated now with the same User and
                                // RunOption as the source grids, so both sides are converted under
                                // the same settings.
                                Grid.Data = Desc.Items.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem ItemName = Grid.Items.Add("ItemName", ComponentType.Label);
                                ItemName.Title = User.Title(Titles.Name); ;
                                ItemName.ItemWidth = 50;
                                AdvObjectItem ItemTitle = Grid.Items.Add("ItemTitle", ComponentType.Label);
                                ItemTitle.Title = User.Title(Titles.Title);
                                ItemTitle.ItemWidth = 50;
                                AdvObjectItem ItemType = Grid.Items.Add("ItemType", ComponentType.Label);
                                ItemType.Title = User.Title(Titles.Type);
                                ItemType.ItemWidth = 50;
                                AdvObjectItem ItemIsNull = Grid.Items.Add("ItemIsNull", ComponentType.Label);
                                ItemIsNull.Title = User.Title(Titles.Null);
                                ItemIsNull.ItemWidth = 50;
                                AdvObjectItem ItemIdentity = Grid.Items.Add("ItemIdentity", ComponentType.Label);
                                ItemIdentity.Title = User.Title(Titles.Identity);
                                ItemIdentity.ItemWidth = 50;
                                AdvObjectItem ItemLength = Grid.Items.Add("ItemLength", ComponentType.Label);
                                ItemLength.Title = User.Title(Titles.Name);
                                ItemLength.ItemWidth = 50;
                                AdvObjectItem ItemScale = Grid.Items.Add("ItemScale", ComponentType.Label);
                                ItemScale.Title = User.Title(Titles.Scale);
                                ItemScale.ItemWidth = 50;
                            }
                        }
                        // Index rows use the same guard. A destination with no indexes has one
                        // fewer tab than a source that has them, and the tab positions of the two
                        // sides then differ from that point on.
                        if (Desc.Indexes != null && Desc.Indexes.Count > 0)
                        {
                            AdvObjectItem Index = DescTab.Items.Add("Index", ComponentType.Tab);
                            Index.Title = User.Title(Titles.Index);
                            Index.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = Index.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Indexes.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem ItemName = Grid.Items.Add("ItemName", ComponentType.Label);
                                ItemName.Title = User.Title(Titles.Name);
                                ItemName.ItemWidth = 50;
                                AdvObjectItem ItemTitle = Grid.Items.Add("ItemTitle", ComponentType.Label);
                                ItemTitle.Title = User.Title(Titles.Title);
                                ItemTitle.ItemWidth = 50;
                                AdvObjectItem ItemType = Grid.Items.Add("ItemType", ComponentType.Label);
                                ItemType.Title = User.Title(Titles.Type);
                                ItemType.ItemWidth = 50;
                                AdvObjectItem ItemIsNull = Grid.Items.Add("ItemIsNull", ComponentType.Label);
                                ItemIsNull.Title = User.Title(Titles.Null);
                                ItemIsNull.ItemWidth = 50;
                                AdvObjectItem ItemIdentity = Grid.Items.Add("ItemIdentity", ComponentType.Label);
                                ItemIdentity.Title = User.Title(Titles.Identity);
                                ItemIdentity.ItemWidth = 50;
                                AdvObjectItem ItemLength = Grid.Items.Add("ItemLength", ComponentType.Label);
                                ItemLength.Title = User.Title(Titles.Name);
                                ItemLength.ItemWidth = 50;
                                AdvObjectItem ItemScale = Grid.Items.Add("ItemScale", ComponentType.Label);
                                ItemScale.Title = User.Title(Titles.Scale);
                                ItemScale.ItemWidth = 50;
                            }
                        }
                        // A trigger tab appears here only when Desc.Triggers is non-null and
                        // non-empty, whether or not the source side showed one.
                        if (Desc.Triggers != null && Desc.Triggers.Count > 0)
                        {
                            AdvObjectItem Trigger = DescTab.Items.Add("Trigger", ComponentType.Tab);
                            Trigger.Title = User.Title(Titles.Triggers);
                            Trigger.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = Trigger.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Triggers.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem ItemName = Grid.Items.Add("ItemName", ComponentType.Label);
                                ItemName.Title = User.Title(Titles.Name);
                                ItemName.ItemWidth = 50;
                                AdvObjectItem ItemTitle = Grid.Items.Add("ItemTitle", ComponentType.Label);
                                ItemTitle.Title = User.Title(Titles.Title);
                                ItemTitle.ItemWidth = 50;
                                AdvObjectItem ItemType = Grid.Items.Add("ItemType", ComponentType.Label);
                                ItemType.Title = User.Title(Titles.Type);
                                ItemType.ItemWidth = 50;
                                AdvObjectItem ItemIsNull = Grid.Items.Add("ItemIsNull", ComponentType.Label);
                                ItemIsNull.Title = User.Title(Titles.Null);
                                ItemIsNull.ItemWidth = 50;
                                AdvObjectItem ItemIdentity = Grid.Items.Add("ItemIdentity", ComponentType.Label);
                                ItemIdentity.Title = User.Title(Titles.Identity);
                                ItemIdentity.ItemWidth = 50;
                                AdvObjectItem ItemLength = Grid.Items.Add("ItemLength", ComponentType.Label);
                                ItemLength.Title = User.Title(Titles.Name);
                                ItemLength.ItemWidth = 50;
                                AdvObjectItem ItemScale = Grid.Items.Add("ItemScale", ComponentType.Label);
                                ItemScale.Title = User.Title(Titles.Scale);
                                ItemScale.ItemWidth = 50;
                            }
                        }
                        // String.IsNullOrEmpty lets a script made only of spaces through, so such
                        // a script still produces a tab with an editor.
                        if (!String.IsNullOrEmpty(Desc.ModelScript))
                        {
                            AdvObjectItem Script = DescTab.Items.Add("Script", ComponentType.Tab);
                            Script.Title = User.Title(Titles.Script);
                            Script.Items = new AdvObjectItems();
                            {
                                // The editor is named DescEditor here and SourceEditor on the
                                // other side, so each script editor has its own name within the
                                // page.
                                AdvObjectItem DescEditor = Script.Items.Add("DescEditor", ComponentType.Editor, HtmlEditorType.Ultra);
                                DescEditor.Title = User.Title(Titles.Text);
                                DescEditor.Value = new ActionResult(Desc.ModelScript); ;
                                DescEditor.Class.Append("sp-hn-12");
                            }
                        }
                    }
                    else
                    {
                        // The DescError warning page becomes the third child of desc, after the
                        // header and the empty DescTab. The destination column therefore keeps its
                        // title and tab strip above the warning.
                        desc.Items.Add("DescError", SystemElementType.WarningPage);
                    }
                }
            }
            // Page is disposed when the using block ends, so every element has to be added before
            // Compile runs here. It is compiled once, with an empty JSON object as extra data.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// Draws an object comparison with two tabs: a list of modified field names, and the same
    /// source and destination panes as the other overload. DetailUrl and DetailParameter build the
    /// links behind each item in the two trees.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Source, AdvObject Desc, String DetailUrl, String DetailParameter)
    {
        // As in the model overload, one root division is built and compiled. Here the page holds a
        // tab list instead of two halves, and the halves sit one level deeper, inside the object
        // tab.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            // Page gets the "sp-r" class here too, though its only child is the tab list. The two
            // panes get their row from ObjectWrpper's own "sp-r" further down.
            Page.Class.Append("sp-r");
            {
                // The compare tab comes first, so the list of differences is what opens first.
                AdvObjectItem CompareTablist = Page.Items.Add("CompareTablist", ComponentType.TabList);
                // CompareTablist is the only child of Page in this overload; everything else nests
                // under its two tabs.
                CompareTablist.Items = new AdvObjectItems();
                AdvObjectItem CompareTab = CompareTablist.Items.Add("CompareTab", ComponentType.Tab);
                CompareTab.Title = User.Title(Titles.Compare);
                CompareTab.Items = new AdvObjectItems();
                // Each field reported as modified between the two objects becomes one plain
                // division showing the field name. The empty item name means these divisions carry
                // no fixed name of their own. Without one of the two (an object not yet received)
                // there is nothing to list: Equals answers null.
                foreach (AdvCompareItem Item in Source.Equals(Desc)?.Modifies ?? new AdvCompareItems())
                {
                    // Each modified field adds one division. For three reported fields A, B and C,
                    // CompareTab gets three divisions in that order. An empty report leaves the
                    // tab with no children, but the tab itself is still added.
                    AdvObjectItem Compare = CompareTab.Items.Add("", ComponentType.Division);
                    // Only FieldName is shown. Nothing else from the compare item reaches the
                    // page.
                    Compare.Value = (ActionResult)Item.FieldName;
                }
                // The object tab follows the compare tab in CompareTablist. The tab list therefore
                // holds exactly two tabs, whatever the two objects contain.
                AdvObjectItem ObjectTab = CompareTablist.Items.Add("ObjectTab", ComponentType.Tab);
                ObjectTab.Title = User.Title(Titles.Object);
                ObjectTab.Items = new AdvObjectItems();
                // ObjectWrpper is the row that holds both panes, and the two panes are its only
                // children.
                AdvObjectItem ObjectWrpper = ObjectTab.Items.Add("ObjectWrpper", ComponentType.Division);
                ObjectWrpper.Items = new AdvObjectItems();
                ObjectWrpper.Class.Append("sp-r");
                {
                    // The source pane reuses the model overload's element names Source,
                    // SourceHeader and SourceTab. Here, though, the header sits beside the tab
                    // list rather than inside it.
                    AdvObjectItem Source1 = ObjectWrpper.Items.Add("Source", ComponentType.Division, HtmlDivisionType.NoContainer);
                    Source1.Items = new AdvObjectItems();
                    Source1.Class.Append("sp-c-6");
                    {
                        AdvObjectItem SourceHeader = Source1.Items.Add("SourceHeader", ComponentType.Division);
                        SourceHeader.Value = (ActionResult)User.Title(Titles.Source);
                        SourceHeader.Class.Append("Sp-header");
                        AdvObjectItem SourceTab = Source1.Items.Add("SourceTab", ComponentType.TabList);
                        SourceTab.Items = new AdvObjectItems();
                        // A null source shows only the warning page in its tab list; the
                        // destination side is drawn regardless.
                        if (Source != null)
                        {
                            // The object tab is always added for a non-null object, even when
                            // every collection below is empty.
                            AdvObjectItem SourceObject = SourceTab.Items.Add("SourceObject", ComponentType.Tab);
                            SourceObject.Title = User.Title(Titles.Object);
                            SourceObject.Items = new AdvObjectItems();
                            {
                                // Page1 is a ComponentType.Page element inside the tab, not the
                                // root division named Page. It holds the object's single-value
                                // fields: three labels, two editors and two check boxes.
                                AdvObjectItem Page1 = SourceObject.Items.Add("SourcePage", ComponentType.Page);
                                Page1.Items = new AdvObjectItems();
                                // "sp-p-flat" gives this page its flat style inside the tab.
                                Page1.Class.Append("sp-p-flat");
                                {
                                    // The seven fields appear in the same order and under the same
                                    // names on both panes, so reading across matches name to name,
                                    // code to code and so on down to ObjectHidden.
                                    AdvObjectItem ObjectName = Page1.Items.Add("ObjectName", ComponentType.Label);
                                    ObjectName.Title = User.Title(Titles.Name);
                                    ObjectName.Value = (ActionResult)Source.ObjectName;
                                    AdvObjectItem ObjectCode = Page1.Items.Add("ObjectCode", ComponentType.Label);
                                    ObjectCode.Title = User.Title(Titles.Code);
                                    ObjectCode.Value = (ActionResult)Source.ObjectCode;
                                    AdvObjectItem ObjectHash = Page1.Items.Add("ObjectHash", ComponentType.Label);
                                    ObjectHash.Title = User.Title(Titles.Hash);
                                    ObjectHash.Value = (ActionResult)Source.ObjectHash;
                                    // ObjectValue is assigned without a cast, unlike the label
                                    // values around it.
                                    AdvObjectItem ObjectValue = Page1.Items.Add("ObjectValue", ComponentType.Editor, HtmlEditorType.Ultra);
                                    ObjectValue.Title = User.Title(Titles.Value);
                                    ObjectValue.Value =  Source.ObjectValue;
                                    // Both editors on this page use "sp-hn-8". The model
                                    // overload's script editors use "sp-hn-12", so these editors
                                    // have their own height class.
                                    ObjectValue.Class.Append("sp-hn-8");
                                    AdvObjectItem ObjectQuery = Page1.Items.Add("ObjectQuery", ComponentType.Editor, HtmlEditorType.Ultra);
                                    ObjectQuery.Title = User.Title(Titles.Query);
                                    ObjectQuery.Value = (ActionResult)Source.ObjectQuery;
                                    ObjectQuery.Class.Append("sp-hn-8");
                                    AdvObjectItem ObjectAdmin = Page1.Items.Add("ObjectAdmin", ComponentType.CheckBox);
                                    // The two check boxes take the literal strings "ObjectAdmin"
                                    // and "ObjectHidden" as titles rather than entries from
                                    // User.Title, so their captions do not change with the user.
                                    ObjectAdmin.Title = "ObjectAdmin";
                                    // The booleans are passed as strings ("True" or "False") for
                                    // the check boxes to display.
                                    ObjectAdmin.Value = (ActionResult)Source.ObjectAdmin.ToString();
                                    AdvObjectItem ObjectHidden = Page1.Items.Add("ObjectHidden", ComponentType.CheckBox);
                                    ObjectHidden.Title = "ObjectHidden";
                                    ObjectHidden.Value = (ActionResult)Source.ObjectHidden.ToString();
                                }
                            }
                            // Each collection below gets a tab only when it is non-null and has at
                            // least one row, in a fixed order: items, options, settings, menus,
                            // filters, rules, parameters, helps.
                            AdvObjectItems Items = Source.Items;
                            // The local Items is used only for the guard. ToData below reads
                            // Source.Items again; both refer to the same property.
                            if (Items != null && Items.Count > 0)
                            {
                                AdvObjectItem SourceItems = SourceTab.Items.Add("SourceItems", ComponentType.Tab);
                                SourceItems.Title = User.Title(Titles.Items);
                                SourceItems.Items = new AdvObjectItems();
                                {
                                    // Items are the only collection shown as a tree; options,
                                    // settings, menus, filters, rules, parameters and helps each
                                    // get a grid.
                                    AdvObjectItem tree = SourceItems.Items.Add("tree", ComponentType.Tree);
                                    tree.Items = new AdvObjectItems();
                                    // Tree rows come from ObjectCompiler.ToData with the item
                                    // collection passed in, whereas each grid calls ToData on its
                                    // own collection.
                                    tree.Data = ObjectCompiler.ToData(User, RunOption, Source.Items);
                                    // The tree nests nodes through the ParentId and ItemId
                                    // columns, so the rows produced by ToData must carry both of
                                    // them. The node title is built from ItemName and ItemTitle.
                                    tree.AddAttribute(ItemAttribute.ParentId, "ParentId");
                                    tree.AddAttribute(ItemAttribute.Value, "ItemId");
                                    tree.AddAttribute(ItemAttribute.Title, "[ItemName]-[ItemTitle]");
                                    // Two children are added to the tree, an icon and then a
                                    // label, and both use the [ItemName]-[ItemTitle] text. A node
                                    // whose ItemName is "A" and ItemTitle is "B" reads "A-B" in
                                    // both places.
                                    AdvObjectItem Image = tree.Items.Add("Image", ComponentType.Icon);
                                    Image.Title = "[ItemName]-[ItemTitle]";
                                    // The icon is chosen per node from its DetailType column
                                    // through the element template function.
                                    Image.Value = (ActionResult)"[element(icon,[DetailType])]";
                                    // The action URL is joined by plain concatenation, so
                                    // DetailParameter must be empty or end with "&" for ObjectCode
                                    // to start a new query pair. For example, "a=1&" gives
                                    // "?a=1&ObjectCode=...". [ObjectCode] and [ItemCode] are
                                    // filled in for each tree node from its data row.
                                    Image.AddAttribute(ItemAttribute.Ultra_Action, DetailUrl + "/Source/items/?" + DetailParameter + "ObjectCode=[ObjectCode]&ItemCode=[ItemCode]");
                                    // ToData on an enum value gives its member name, so Ultra_Type
                                    // here is "Dialog" and the Type attribute below is "Ultra".
                                    // Renaming either enum member changes the strings sent to the
                                    // page.
                                    Image.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                    // Dialog size is given as the fractions 0.90 and 0.60, the
                                    // same for the icon and the label, so both open the same
                                    // dialog.
                                    Image.AddAttribute(ItemAttribute.Ultra_Width, 0.90);
                                    // C# string concatenation treats a null string as empty. A
                                    // null DetailUrl therefore gives actions starting
                                    // "/Source/items/?", and a null DetailParameter makes the
                                    // query start directly with "ObjectCode=".
                                    Image.AddAttribute(ItemAttribute.Ultra_Height, 0.60);
                                    Image.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                                    AdvObjectItem Label = tree.Items.Add("Label", ComponentType.Label);
                                    Label.Title = "[ItemName]-[ItemTitle]";
                                    // The label shows the same "[ItemName]-[ItemTitle]" text as
                                    // its title, so the visible text and the caption always agree
                                    // for a node.
                                    Label.Value = (ActionResult)"[ItemName]-[ItemTitle]";
                                    // The label repeats the icon's action, so clicking either the
                                    // icon or the text opens the same source item dialog.
                                    Label.AddAttribute(ItemAttribute.Ultra_Action, DetailUrl + "/Source/items/?" + DetailParameter + "ObjectCode=[ObjectCode]&ItemCode=[ItemCode]");
                                    Label.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                    Label.AddAttribute(ItemAttribute.Ultra_Width, 0.90);
                                    Label.AddAttribute(ItemAttribute.Ultra_Height, 0.60);
                                    Label.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                                }
                            }
                            // Options, settings, menus and filters each get a two-column grid,
                            // with Row at 35 and the name label at 35, so one such grid is 35 + 35
                            // = 70 wide on either pane.
                            AdvObjectOptions Options = Source.Options;
                            if (Options != null && Options.Count > 0)
                            {
                                AdvObjectItem SourceOptions = SourceTab.Items.Add("SourceOptions", ComponentType.Tab);
                                SourceOptions.Title = User.Title(Titles.Options);
                                SourceOptions.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceOptions.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    // Grid rows come from the collection's own ToData, evaluated
                                    // with the same User and RunOption as the tree above.
                                    Grid.Data = Source.Options.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem OptionName = Grid.Items.Add("OptionName", ComponentType.Label);
                                    OptionName.Title = User.Title(Titles.Name);
                                    OptionName.ItemWidth = 35;
                                }
                            }
                            AdvObjectSettings Settings = Source.Settings;
                            if (Settings != null && Settings.Count > 0)
                            {
                                AdvObjectItem SourceSettings = SourceTab.Items.Add("SourceSettings", ComponentType.Tab);
                                SourceSettings.Title = User.Title(Titles.Settings);
                                SourceSettings.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceSettings.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Settings.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem SettingName = Grid.Items.Add("SettingName", ComponentType.Label);
                                    SettingName.Title = User.Title(Titles.Name);
                                    SettingName.ItemWidth = 35;
                                }
                            }
                            AdvObjectMenus Menus = Source.Menus;
                            if (Menus != null && Menus.Count > 0)
                            {
                                AdvObjectItem SourceMenus = SourceTab.Items.Add("SourceMenus", ComponentType.Tab);
                                SourceMenus.Title = User.Title(Titles.Menus);
                                SourceMenus.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceMenus.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Menus.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]"; ;
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    // The C# local is named OptionName, but the element is added
                                    // as MenuName. Local names have no effect on the built tree.
                                    AdvObjectItem OptionName = Grid.Items.Add("MenuName", ComponentType.Label);
                                    OptionName.Title = User.Title(Titles.Name);
                                    OptionName.ItemWidth = 35;
                                }
                            }
                            AdvObjectFilters Filters = Source.Filters;
                            if (Filters != null && Filters.Count > 0)
                            {
                                AdvObjectItem SourceFilters = SourceTab.Items.Add("SourceFilters", ComponentType.Tab);
                                SourceFilters.Title = User.Title(Titles.Filters);
                                SourceFilters.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceFilters.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Filters.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem FilterName = Grid.Items.Add("FilterName", ComponentType.Label);
                                    FilterName.Title = User.Title(Titles.Name);
                                    FilterName.ItemWidth = 35;
                                }
                            }
                            AdvObjectRules Rules = Source.Rules;
                            if (Rules != null && Rules.Count > 0)
                            {
                                AdvObjectItem SourceRules = SourceTab.Items.Add("SourceRules", ComponentType.Tab);
                                SourceRules.Title = User.Title(Titles.Rules);
                                SourceRules.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceRules.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Rules.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem RuleName = Grid.Items.Add("RuleName", ComponentType.Label);
                                    RuleName.Title = User.Title(Titles.Name);
                                    // Rule, parameter and help names are 100 wide on the source
                                    // side and 35 on the destination side.
                                    RuleName.ItemWidth = 100;
                                }
                            }
                            // Parameters and helps use the same 100-wide name column as rules. On
                            // this side each of those grids is 35 + 100 = 135 wide, against 70 on
                            // the destination side.
                            AdvObjectParameters Parameters = Source.Parameters;
                            if (Parameters != null && Parameters.Count > 0)
                            {
                                AdvObjectItem SourceParameters = SourceTab.Items.Add("SourceParameters", ComponentType.Tab);
                                SourceParameters.Title = User.Title(Titles.Parameters);
                                SourceParameters.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceParameters.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Parameters.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value= (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem ParameterName = Grid.Items.Add("ParameterName", ComponentType.Label);
                                    ParameterName.Title = User.Title(Titles.Name);
                                    ParameterName.ItemWidth = 100;
                                }
                            }
                            AdvObjectHelps Helps = Source.Helps;
                            if (Helps != null && Helps.Count > 0)
                            {
                                AdvObjectItem SourceHelps = SourceTab.Items.Add("SourceHelps", ComponentType.Tab);
                                SourceHelps.Title = User.Title(Titles.Helps);
                                SourceHelps.Items = new AdvObjectItems();
                                {
                                    AdvObjectItem Grid = SourceHelps.Items.Add("Grid", ComponentType.Grid);
                                    Grid.Items = new AdvObjectItems();
                                    Grid.Data = Source.Helps.ToData(User, RunOption);
                                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                    Row.Title = User.Title(Titles.Row);
                                    Row.Value = (ActionResult)"[inc(_Index)]";
                                    Row.ItemWidth = 35;
                                    Row.Class.Append("sp-center");
                                    AdvObjectItem HelpName = Grid.Items.Add("HelpName", ComponentType.Label);
                                    HelpName.Title = User.Title(Titles.Name);
                                    HelpName.ItemWidth = 100;
                                }
                            }
                        }
                        else
                        {
                            // A null Source leaves SourceTab with this warning page as its only
                            // child, because the header sits outside the tab list in this
                            // overload.
                            SourceTab.Items.Add("SourceError", SystemElementType.WarningPage);
                        }
                    }
                }
                // The destination pane mirrors the source pane inside the same "sp-r" wrapper,
                // each half taking six columns.
                AdvObjectItem desc = ObjectWrpper.Items.Add("desc", ComponentType.Division, HtmlDivisionType.NoContainer);
                desc.Items = new AdvObjectItems();
                desc.Class.Append("sp-c-6");
                {
                    // The destination header is named DescHeader here, while in the model overload
                    // both headers are named SourceHeader.
                    AdvObjectItem DescHeader = desc.Items.Add("DescHeader", ComponentType.Division);
                    DescHeader.Value = (ActionResult)User.Title(Titles.Destination);
                    DescHeader.Class.Append("Sp-header");
                    // As on the source pane, DescTab holds only tabs, with the header as its
                    // sibling just before it.
                    AdvObjectItem DescTab = desc.Items.Add("DescTab", ComponentType.TabList);
                    DescTab.Items = new AdvObjectItems();
                    // With no destination object, the warning page is added to the division, not
                    // to its tab list.
                    if (Desc != null)
                    {
                        // For a non-null Desc the object tab is added unconditionally, like the
                        // source one. Two non-null objects therefore both start their tab lists
                        // with the object tab.
                        AdvObjectItem DescObject = DescTab.Items.Add("DescObject", ComponentType.Tab);
                        DescObject.Title = User.Title(Titles.Object);
                        DescObject.Items = new AdvObjectItems();
                        {
                            // DescPage holds the same seven fields as SourcePage, read from Desc,
                            // with the same element names, classes and titles. Only the parent
                            // page and the source of the values tell them apart.
                            AdvObjectItem Page1 = DescObject.Items.Add("DescPage", ComponentType.Page);
                            Page1.Items = new AdvObjectItems();
                            Page1.Class.Append("sp-p-flat");
                            {
                                AdvObjectItem ObjectName = Page1.Items.Add("ObjectName", ComponentType.Label);
                                ObjectName.Title = User.Title(Titles.Name);
                                ObjectName.Value = (ActionResult)Desc.ObjectName;
                                AdvObjectItem ObjectCode = Page1.Items.Add("ObjectCode", ComponentType.Label);
                                ObjectCode.Title = User.Title(Titles.Code);
                                ObjectCode.Value = (ActionResult)Desc.ObjectCode;
                                AdvObjectItem ObjectHash = Page1.Items.Add("ObjectHash", ComponentType.Label);
                                ObjectHash.Title = User.Title(Titles.Hash);
                                ObjectHash.Value = (ActionResult)Desc.ObjectHash;
                                AdvObjectItem ObjectValue = Page1.Items.Add("ObjectValue", ComponentType.Editor, HtmlEditorType.Ultra);
                                ObjectValue.Title = User.Title(Titles.Value);
                                ObjectValue.Value = Desc.ObjectValue;
                                ObjectValue.Class.Append("sp-hn-8");
                                AdvObjectItem ObjectQuery = Page1.Items.Add("ObjectQuery", ComponentType.Editor, HtmlEditorType.Ultra);
                                ObjectQuery.Title = User.Title(Titles.Query);
                                ObjectQuery.Value = (ActionResult)Desc.ObjectQuery;
                                ObjectQuery.Class.Append("sp-hn-8");
                                AdvObjectItem ObjectAdmin = Page1.Items.Add("ObjectAdmin", ComponentType.CheckBox);
                                ObjectAdmin.Title = "ObjectAdmin";
                                ObjectAdmin.Value = (ActionResult)Desc.ObjectAdmin.ToString();
                                AdvObjectItem ObjectHidden = Page1.Items.Add("ObjectHidden", ComponentType.CheckBox);
                                ObjectHidden.Title = "ObjectHidden";
                                ObjectHidden.Value = (ActionResult)Desc.ObjectHidden.ToString();
                            }
                        }
                        // Desc collections go through the same guards in the same order as the
                        // source side. Two objects with the same non-empty collections therefore
                        // show matching tab sequences on the two panes.
                        AdvObjectItems Items = Desc.Items;
                        if (Items != null && Items.Count > 0)
                        {
                            AdvObjectItem DescItems = DescTab.Items.Add("DescItems", ComponentType.Tab);
                            DescItems.Title = User.Title(Titles.Items);
                            DescItems.Items = new AdvObjectItems();
                            {
                                // The destination tree is built the same way as the source tree,
                                // from Desc.Items through ObjectCompiler.ToData. Only the action
                                // path differs.
                                AdvObjectItem tree = DescItems.Items.Add("tree", ComponentType.Tree);
                                tree.Items = new AdvObjectItems();
                                tree.Data = ObjectCompiler.ToData(User, RunOption, Desc.Items);
                                tree.AddAttribute(ItemAttribute.ParentId, "ParentId");
                                tree.AddAttribute(ItemAttribute.Value, "ItemId");
                                tree.AddAttribute(ItemAttribute.Title, "[ItemName]-[ItemTitle]");
                                AdvObjectItem Image = tree.Items.Add("Image", ComponentType.Icon);
                                Image.Title = "[ItemName]-[ItemTitle]";
                                Image.Value = (ActionResult)"[element(icon,[DetailType])]";
                                // The destination tree uses the "/desc/items/" path where the
                                // source uses "/Source/items/". Keep the two paths apart so each
                                // dialog loads from its own side.
                                Image.AddAttribute(ItemAttribute.Ultra_Action, DetailUrl + "/desc/items/?" + DetailParameter + "ObjectCode=[ObjectCode]&ItemCode=[ItemCode]");
                                // The dialog settings match the source pane exactly: type Dialog,
                                // width 0.90, height 0.60, button type Ultra. Dialogs opened from
                                // either side therefore have the same size.
                                Image.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Image.AddAttribute(ItemAttribute.Ultra_Width, 0.90);
                                Image.AddAttribute(ItemAttribute.Ultra_Height, 0.60);
                                Image.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                                AdvObjectItem Label = tree.Items.Add("Label", ComponentType.Label);
                                Label.Title = "[ItemName]-[ItemTitle]";
                                Label.Value = (ActionResult)"[ItemName]-[ItemTitle]";
                                // The label uses the same "/desc/items/" action as the icon on
                                // this side. Change both together, or clicking the icon and
                                // clicking the text will open different dialogs.
                                Label.AddAttribute(ItemAttribute.Ultra_Action, DetailUrl + "/desc/items/?" + DetailParameter + "ObjectCode=[ObjectCode]&ItemCode=[ItemCode]");
                                Label.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Label.AddAttribute(ItemAttribute.Ultra_Width, 0.90);
                                Label.AddAttribute(ItemAttribute.Ultra_Height, 0.60);
                                Label.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                            }
                        }
                        // On this pane every name column is 35 wide, so all seven grids, from
                        // options through helps, come out 35 + 35 = 70 wide.
                        AdvObjectOptions Options = Desc.Options;
                        if (Options != null && Options.Count > 0)
                        {
                            AdvObjectItem DescOptions = DescTab.Items.Add("DescOptions", ComponentType.Tab);
                            DescOptions.Title = User.Title(Titles.Options);
                            DescOptions.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescOptions.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Options.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem OptionName = Grid.Items.Add("OptionName", ComponentType.Label);
                                OptionName.Title = User.Title(Titles.Name);
                                OptionName.ItemWidth = 35;
                            }
                        }
                        AdvObjectSettings Settings = Desc.Settings;
                        if (Settings != null && Settings.Count > 0)
                        {
                            AdvObjectItem DescSettings = DescTab.Items.Add("DescSettings", ComponentType.Tab);
                            DescSettings.Title = User.Title(Titles.Settings);
                            DescSettings.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescSettings.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Settings.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem SettingName = Grid.Items.Add("SettingName", ComponentType.Label);
                                SettingName.Title = User.Title(Titles.Name);
                                SettingName.ItemWidth = 35;
                            }
                        }
                        AdvObjectMenus Menus = Desc.Menus;
                        if (Menus != null && Menus.Count > 0)
                        {
                            AdvObjectItem DescMenus = DescTab.Items.Add("DescMenus", ComponentType.Tab);
                            DescMenus.Title = User.Title(Titles.Menus);
                            DescMenus.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescMenus.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Menus.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem MenuName = Grid.Items.Add("MenuName", ComponentType.Label);
                                MenuName.Title = User.Title(Titles.Name);
                                MenuName.ItemWidth = 35;
                            }
                        }
                        AdvObjectFilters Filters = Desc.Filters;
                        if (Filters != null && Filters.Count > 0)
                        {
                            AdvObjectItem DescFilters = DescTab.Items.Add("DescFilters", ComponentType.Tab);
                            DescFilters.Title = User.Title(Titles.Filters);
                            DescFilters.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescFilters.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Filters.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem FilterName = Grid.Items.Add("FilterName", ComponentType.Label);
                                FilterName.Title = User.Title(Titles.Name);
                                FilterName.ItemWidth = 35;
                            }
                        }
                        AdvObjectRules Rules = Desc.Rules;
                        if (Rules != null && Rules.Count > 0)
                        {
                            AdvObjectItem DescRules = DescTab.Items.Add("DescRules", ComponentType.Tab);
                            DescRules.Title = User.Title(Titles.Rules);
                            DescRules.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescRules.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Rules.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]"; ;
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem RuleName = Grid.Items.Add("RuleName", ComponentType.Label);
                                RuleName.Title = User.Title(Titles.Name);
                                RuleName.ItemWidth = 35;
                            }
                        }
                        AdvObjectParameters Parameters = Desc.Parameters;
                        if (Parameters != null && Parameters.Count > 0)
                        {
                            AdvObjectItem DescParameters = DescTab.Items.Add("DescParameters", ComponentType.Tab);
                            DescParameters.Title = User.Title(Titles.Parameters);
                            DescParameters.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescParameters.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Parameters.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value= (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem ParameterName = Grid.Items.Add("ParameterName", ComponentType.Label);
                                ParameterName.Title = User.Title(Titles.Name);
                                ParameterName.ItemWidth = 35;
                            }
                        }
                        AdvObjectHelps Helps = Desc.Helps;
                        if (Helps != null && Helps.Count > 0)
                        {
                            AdvObjectItem DescHelps = DescTab.Items.Add("DescHelps", ComponentType.Tab);
                            DescHelps.Title = User.Title(Titles.Helps);
                            DescHelps.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Grid = DescHelps.Items.Add("Grid", ComponentType.Grid);
                                Grid.Items = new AdvObjectItems();
                                Grid.Data = Desc.Helps.ToData(User, RunOption);
                                AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                                Row.Title = User.Title(Titles.Row);
                                Row.Value = (ActionResult)"[inc(_Index)]";
                                Row.ItemWidth = 35;
                                Row.Class.Append("sp-center");
                                AdvObjectItem HelpName = Grid.Items.Add("HelpName", ComponentType.Label);
                                HelpName.Title = User.Title(Titles.Name);
                                HelpName.ItemWidth = 35;
                            }
                        }
                    }
                    else
                    {
                        // A null Desc leaves the empty DescTab in place and adds the warning page
                        // after it as the division's third child, after DescHeader and DescTab.
                        desc.Items.Add("DescError", SystemElementType.WarningPage);
                    }
                }
            }
            // Everything has to be added to Page before this call, because Page is disposed when
            // the using block exits.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());

        }
    }
    /// <summary>
    /// Builds the row-colouring expression for sync grids, one style per difference type found in
    /// the SyncType column. It takes no input, so every call returns the same expression.
    /// </summary>
    public static ActionResult OnDrawRowColor()
    {
        // The result is a template expression, not CSS, evaluated per grid row on its SyncType
        // column; the first matching WHEN supplies the row's _Style detail, and the closing
        // [/CASE] appended last must stay last.
        ActionResult Result = (ActionResult)"[CASE][SyncType]";
        {
            // Lack rows get the danger colours and Addition rows the error colours, so those two
            // kinds stay visually distinct from the warning-coloured ones.
            Result.Append("[WHEN]Lack[THEN][DETAIL]_Style"+
                "[DATA]border-bottom:2px solid var(--danger);background:var(--danger-lighten)[/DATA]"+
                "[/DETAIL]");
            // Each branch wraps its CSS in [DATA] inside a [DETAIL]_Style section. A row whose
            // SyncType is "Addition" ends up with "border-bottom:2px solid
            // var(--error);background:var(--error-lighten)", using the CSS custom properties named
            // there.
            Result.Append("[WHEN]Addition[THEN][DETAIL]_Style"+
                "[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA]"+
                "[/DETAIL]");
            // Change uses the warning pair, the same text as the ELSE branch, so a Change row
            // looks the same as a row of an unlisted type.
            Result.Append("[WHEN]Change[THEN][DETAIL]_Style" +
                "[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA]" +
                "[/DETAIL]");
            // Order rows also take the warning colours, so Change, Order and unlisted types all
            // share one border and background.
            Result.Append("[WHEN]Order[THEN][DETAIL]_Style" +
                "[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA]" +
                "[/DETAIL]");
            Result.Append("[WHEN]Order[THEN][DETAIL]_Style" +
                "[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA]" +
                "[/DETAIL]");
            // Any SyncType not named above, including an empty one, falls through to this branch
            // and gets the warning colours.
            Result.Append("[ELSE][DETAIL]_Style" +
                "[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA]" +
                "[/DETAIL]");
            // [/CASE] closes the expression opened by the initial "[CASE][SyncType]". Every WHEN
            // and ELSE part has to be appended between those two markers.
            Result.Append("[/CASE]");
        }
        // The text returned holds six branches between "[CASE][SyncType]" and "[/CASE]": five WHEN
        // parts and one ELSE.
        return Result;
    }
}
