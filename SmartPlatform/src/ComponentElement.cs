/*
 * Renders a configured item as a form row, page row, list cell, report cell or bare block, and
 * also validates a submitted value, turns a filter value into a query condition, describes the
 * item's properties and builds option lists. Every method takes the same context (user, run
 * options, item, draw options, current data row, base detail list) and passes it on to ShortCodes,
 * UltraCompiler or ElementCompiler, so templates resolve against the current row. The HTML drawers
 * build an HtmlTag tree and draw it once at the end. The list and report drawers build bracketed
 * templates such as "[Price]" and compile them. Apart from the parsed functions DrawList caches on
 * an item, nothing is kept between calls.
 */
using System;
using System.Text;
using System.Web;

/// <summary>
/// Base for components. Each virtual method is a default that a derived component can override, and
/// ConditionTitle, ConditionQuery, UltraRole, ActionEditor and CompileCollection are shared
/// helpers. Name and Attributes come from Element, because this class does not declare them.
/// </summary>
public abstract class ComponentElement : Element
{
    /// <summary>
    /// Builds a form row as a container div. Its children are added in this order: a title div, an
    /// editor div, an optional note div and, for required items, a message div. The output keeps
    /// that order. The tree is drawn only once, at the return, so a class or attribute added to any
    /// child before that point still appears in the HTML.
    /// </summary>
    public virtual ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag ComponentContainer = new HtmlTag(Item.Id.ToString(), "div"))
        {
            ComponentContainer.Class.Append("sp-f-row");
            // Gives each component its own class from its lower-cased name, so a component named
            // TextBox adds "sp-d-textbox".
            ComponentContainer.Class.Append("sp-d-" + Name.ToLower());
            // The ClassContainer value may hold short codes, so it is compiled against the row
            // before it is appended. The editor div below gets the same compiled class.
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                ComponentContainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            // The read-only check uses the full context, so one item can be read-only for one row
            // or form mode and editable for another.
            if (Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
                ComponentContainer.Class.Append("sp-f-readonly");
            if (Item.ItemIsRequired)
                ComponentContainer.Class.Append("sp-f-required");
            // The resolved item name ties the row together. data-container, data-title, data-note
            // and data-message all carry it, and the label's for attribute is built from it.
            string ID = Item.GetName(User, RunOption, DataRow, BaseDetail);
            ComponentContainer.AddAttribute("data-container", ID);

            HtmlTag ComponentTitle = ComponentContainer.Add(Item.Id.ToString(), "div");
            ComponentTitle.Class.Append("sp-f-title");
            if (Item.ItemIsRequired)
                ComponentTitle.Class.Append("sp-f-important");
            ComponentTitle.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassTitle), DataRow, BaseDetail));
            ComponentTitle.AddAttribute("data-title", ID);
            StringBuilder LabelTitle = new StringBuilder();
            ObjectItems ItemSubDetail = Item.GetItems();
            // A division takes its label from the title of its first child item. A button gets no
            // label at all. Every other element uses its own title. An empty result falls to the
            // non-breaking space below.
            if (Item.ElementId == (int)ComponentType.Division && ItemSubDetail != null && ItemSubDetail.Count > 0)
            {
                LabelTitle = new StringBuilder(ItemSubDetail.GetByIndex(0).GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            else if (Item.ElementId != (int)ComponentType.Button)
            {
                LabelTitle = new StringBuilder(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            string LabelID = ID;
            // A select's label points to "_" plus the name instead of the name, so a select named
            // City gets for="_City".
            if (Item.ElementId == (int)ComponentType.Select)
                LabelID = "_" + ID;
            if (LabelTitle.Length > 0)
            {
                if (Item.ItemIsRequired)
                {
                    // For a right-to-left language the star span is placed before the label in the
                    // markup, and otherwise after it. In both cases the label gets the same for,
                    // text and class.
                    if (User.Language.IsRightToLeft)
                    {
                        HtmlTag ComponentStar = ComponentTitle.Add(string.Empty, "span");
                        ComponentStar.Class.Append("sp-important");
                        ComponentStar.InnerHtml.Append("*");
                        HtmlTag ComponentLabel = ComponentTitle.Add(string.Empty, "label");
                        ComponentLabel.AddAttribute("for", LabelID);
                        ComponentLabel.InnerHtml.Append(LabelTitle.ToString());
                        ComponentLabel.Class.Append("sp-f-label");
                    }
                    else
                    {
                        HtmlTag ComponentLabel = ComponentTitle.Add(string.Empty, "label");
                        ComponentLabel.AddAttribute("for", LabelID);
                        ComponentLabel.InnerHtml.Append(LabelTitle.ToString());
                        ComponentLabel.Class.Append("sp-f-label");
                        HtmlTag ComponentStar = ComponentTitle.Add(string.Empty, "span");
                        ComponentStar.Class.Append("sp-important");
                        ComponentStar.InnerHtml.Append("*");
                    }
                }
                else
                {
                    HtmlTag ComponentLabel = ComponentTitle.Add(string.Empty, "label");
                    ComponentLabel.AddAttribute("for", LabelID);
                    ComponentLabel.InnerHtml.Append(LabelTitle.ToString());
                    ComponentLabel.Class.Append("sp-f-label");
                }
            }
            else
            {
                // A title with no text still gets a non-breaking space, so the title div is never
                // empty.
                ComponentTitle.InnerHtml.Append("&nbsp;");
            }

            HtmlTag ComponentEditor = ComponentContainer.Add(Item.Id.ToString(), "div");
            // The editor id is "div" plus the name, for example "divCity". GetName is called again
            // here with the same arguments as for ID.
            ComponentEditor.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            ComponentEditor.Class.Append("sp-f-editor");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                ComponentEditor.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));

            // Only a visible item gets editor content. A hidden item still produces the container,
            // the title and an empty editor div.
            if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                ComponentEditor.AddText(ElementCompiler.ParserObject(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            }
            // A note is shown only when the item has one that is not empty. It is resolved against
            // the row before the markup check below.
            if (Item.Note != null && !Item.Note.IsNullOrEmpty())
            {
                HtmlTag ComponentHint = ComponentContainer.Add(Item.Id.ToString(), "div");
                ComponentHint.Class.Append("sp-f-note");
                ComponentHint.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));
                ComponentHint.AddAttribute("data-note", ID);
                string Value_Hint = Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
                // The note is inserted as raw markup only when its '<' and '>' counts match, and
                // is HTML-encoded otherwise. For example, "a <b>x</b>" has two of each and stays
                // raw, while "x < 5" has one '<' and no '>' and is encoded.
                if (Code.CountOccurrences(Value_Hint, '<') == Code.CountOccurrences(Value_Hint, '>'))
                    ComponentHint.InnerHtml.Append(Value_Hint);
                else
                    ComponentHint.InnerHtml.Append(HttpUtility.HtmlEncode(Value_Hint));
            }
            if (Item.ItemIsRequired)
            {
                // The default required message is the label text, a space and the user's
                // IsRequired message. An "IsRequired" entry in the item's Hint replaces the whole
                // string. For a button, LabelTitle is empty, so the default starts with a space.
                string Hint = LabelTitle.ToString() + " " + User.Message(Messages.IsRequired);
                if (Item.Hint != null && Item.Hint["IsRequired"] != null)
                    Hint = Item.Hint["IsRequired"].ToString();

                HtmlTag ValidateMessage = ComponentContainer.Add(Item.Id.ToString(), "div");
                ValidateMessage.Class.Append("sp-f-message");
                ValidateMessage.Class.Append(Item.GetAttribute(ItemAttribute.ClassMessage));
                ValidateMessage.AddAttribute("data-message", ID);
                ValidateMessage.InnerHtml.Append(Hint);
            }
            return new ActionResult(ComponentContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Builds a page row. It has the same container, title and editor structure as DrawForm, but
    /// uses the sp-p classes, adds no read-only or required styling, and has no validation message.
    /// The editor is filled by the element found from the item's ElementId, and a note is placed
    /// inside the editor div instead of beside it.
    /// </summary>
    public virtual ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag ComponentContainer = new HtmlTag(Item.Id.ToString(), "div"))
        {
            ComponentContainer.Class.Append("sp-p-row");
            ComponentContainer.Class.Append("sp-d-" + Name.ToLower());
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                ComponentContainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));

            string ID = Item.GetName(User, RunOption, DataRow, BaseDetail);
            ComponentContainer.AddAttribute("data-container", ID);

            HtmlTag ComponentTitle = ComponentContainer.Add(Item.Id.ToString(), "div");
            ComponentTitle.Class.Append("sp-p-title");
            ComponentTitle.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassTitle), DataRow, BaseDetail));
            StringBuilder LabelTitle = new StringBuilder();
            if (Item.ElementId == (int)ComponentType.Division && Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                LabelTitle = new StringBuilder(Item.GetItems().GetByIndex(0).GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            else if (Item.ElementId != (int)ComponentType.Button)
            {
                LabelTitle = new StringBuilder(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            // As in DrawForm, a select's label targets "_" plus the name.
            string LabelID = ID;
            if (Item.ElementId == (int)ComponentType.Select)
                LabelID = "_" + ID;
            if (LabelTitle.Length > 0)
            {
                HtmlTag ComponentLabel = ComponentTitle.Add(string.Empty, "label");
                ComponentLabel.AddAttribute("for", LabelID);
                ComponentLabel.InnerHtml.Append(LabelTitle.ToString());
                ComponentLabel.Class.Append("sp-p-label");
            }
            else
            {
                ComponentTitle.InnerHtml.Append("&nbsp;");
            }

            HtmlTag ComponentEditor = ComponentContainer.Add(Item.Id.ToString(), "div");
            ComponentEditor.Id = "div" + ID;
            ComponentEditor.Class.Append("sp-p-editor");

            // The element is looked up by ElementId and disposed after it draws. If no element
            // matches, the editor div stays empty. Visibility is not checked here before drawing.
            using (Element Element = Elements.getById(Item.ElementId))
            {
                if (Element != null)
                {
                    ComponentEditor.AddText(Element.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                }
            }

            if (Item.Note != null && !Item.Note.IsNullOrEmpty())
            {
                // Unlike in DrawForm, the note is a child of the editor div, so it is drawn inside
                // the editor's markup.
                HtmlTag ComponentHint = ComponentEditor.Add(Item.Id.ToString(), "div");
                ComponentHint.Class.Append("sp-p-note");
                ComponentHint.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));
                ComponentHint.AddAttribute("data-note", ID);
                string Value_Hint = Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
                if (Code.CountOccurrences(Value_Hint, '<') == Code.CountOccurrences(Value_Hint, '>'))
                    ComponentHint.InnerHtml.Append(Value_Hint);
                else
                    ComponentHint.InnerHtml.Append(HttpUtility.HtmlEncode(Value_Hint));
            }
            return new ActionResult(ComponentContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// App views use the element's ordinary Draw with the unchanged context.
    /// </summary>
    public virtual ActionResult DrawApp(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Returns one piece of a list view, chosen by DrawOption.Position: a column heading, a filter
    /// input, a column footer, nothing for a group footer, or otherwise the cell for the current
    /// row.
    /// </summary>
    public virtual ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Title:
                // A title made of child items is parsed as those items, and the plain title span
                // below is skipped.
                if (Item.Title != null && Item.Title.Items != null)
                {
                    return ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DrawOption, DataRow, BaseDetail);
                }
                using (HtmlTag ComponentTitle = new HtmlTag(Item.Id.ToString(), "span"))
                {
                    string Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    ComponentTitle.InnerHtml.Append(Title);
                    // When the item's Location attribute contains "orderby" (any case), the title
                    // span is wrapped in a link. The link carries the OnOrder event when the item
                    // has one. Otherwise only the span is returned.
                    if (Item.GetAttribute(ItemAttribute.Location).Contains("orderby", StringComparison.OrdinalIgnoreCase))
                    {
                        using (HtmlTagA ComponentOrder = new HtmlTagA(Item.Id.ToString(), ""))
                        {
                            ComponentOrder.Class.Append("sp-link");
                            if (Item.CheckAttribute(ItemAttribute.ClassLink))
                                ComponentOrder.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                            if (Item.CheckEvent(ItemEvent.OnOrder))
                            {
                                ComponentOrder.Ultra = Item.GetEvent(ItemEvent.OnOrder).ToString();
                            }
                            // The span is drawn first and its HTML is put inside the link. The
                            // link's HTML is what the method returns.
                            ComponentOrder.InnerHtml.Append(ComponentTitle.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            return new ActionResult(ComponentOrder.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }

                    return new ActionResult(ComponentTitle.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

            case DrawPosition.Filters:
                // A column gets a filter input only when its Location attribute contains "filter"
                // (any case). Every other column returns an empty result for this position.
                if (Item.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase))
                {
                    // The filter is drawn from an AdvObjectItem built from the column's item. The
                    // OnFilter event becomes its Ultra and its width is set to 0, and these
                    // settings are made on the new object, not on the column's item.
                    using (AdvObjectItem ItemFilter = new AdvObjectItem(Item))
                    {
                        string FilterItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
                        ItemFilter.Ultra = new HtmlUltra(Item.GetEvent(ItemEvent.OnFilter).ToString());
                        ItemFilter.ItemWidth = 0;
                        return ElementCompiler.ParserObject(User, RunOption, ItemFilter, DrawOption, DataRow, BaseDetail);
                    }
                }
                return new ActionResult(Code.Empty());
            case DrawPosition.Footer:
                // The footer is chosen in this order: Footer text, then Footer child items, then
                // the Footer attribute. With none of them the result is empty.
                if (Item.Footer != null && !Item.Footer.IsNullOrEmpty())
                {
                    return new ActionResult(Item.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                else if (Item.Footer != null && Item.Footer.Items != null)
                {
                    return ElementCompiler.ParserObjects(User, RunOption, Item.Footer.Items, DrawOption, DataRow, BaseDetail);
                }
                else if (Item.CheckAttribute(ItemAttribute.Footer))
                {
                    // Builds an aggregate template from the Footer attribute and the trimmed item
                    // name. A Footer of "sum" on an item named "Price" gives
                    // "[comma(clean([sumPrice]))]".
                    return new ActionResult("[comma(clean([" + Item.GetAttribute(ItemAttribute.Footer) + Code.Trim(Item.ItemName) + "]))]");
                }
                return new ActionResult(Code.Empty());
            case DrawPosition.GroupFooter:
                return new ActionResult(Code.Empty());
            default:
                if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    // An item in InputMode.None shows a text value built below. Any other mode
                    // draws its normal editor inside the cell.
                    if (Item.ItemMode == InputMode.None)
                    {
                        string Value = string.Empty;
                        if (Item.Value != null)
                            Value = Item.Value.ToString();
                        // When Value is empty, the template comes from the field name, or from the
                        // item name when there is no field name. A plain name is wrapped in
                        // brackets, so "Price" becomes "[Price]". A name that already holds '<' or
                        // '[' is used as it is, so "<b>[Price]</b>" is not wrapped again.
                        if (string.IsNullOrEmpty(Value))
                        {
                            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                            if (!string.IsNullOrEmpty(FieldName))
                            {
                                if (FieldName.Contains("<") || FieldName.Contains('['))
                                    Value = FieldName;
                                else
                                    Value = "[" + FieldName + "]";
                            }
                            else
                            {
                                string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
                                if (ItemName.Contains("<") || ItemName.Contains('['))
                                    Value = ItemName;
                                else
                                    Value = "[" + ItemName + "]";
                            }
                        }
                        // With a Footer attribute, a value that is not already an ultra expression
                        // is wrapped in the footer function. For Footer "sum", value "[Price]" and
                        // item "Price" this gives "[sum([Price],sumPrice)]". A value that contains
                        // "comma(" gets an extra comma( wrapper outside.
                        if (Item.CheckAttribute(ItemAttribute.Footer))
                        {
                            if (!UltraCodes.ContainsUltraType(Value))
                            {
                                if (Value.Contains("comma("))
                                    Value = "[comma(" + Item.GetAttribute(ItemAttribute.Footer) + "(" + Value + "," + Item.GetAttribute(ItemAttribute.Footer) + Code.Trim(Item.ItemName) + "))]";
                                else
                                    Value = "[" + Item.GetAttribute(ItemAttribute.Footer) + "(" + Value + "," + Item.GetAttribute(ItemAttribute.Footer) + Code.Trim(Item.ItemName) + ")]";
                            }
                        }
                        if (Item.ItemIsCompiled)
                        {
                            if (UltraCodes.ContainsUltraType(Value))
                            {
                                // Ultra functions are parsed only the first time and stored on
                                // Item.UltraItems. Later rows reuse that parse with their own
                                // DataRow. A change to Value after the first row therefore is not
                                // parsed again.
                                if (Item.UltraItems == null)
                                {
                                    Item.UltraItems = UltraCompiler.ParserFunction(User, RunOption, Value);
                                }
                                Value = UltraCompiler.CompileFunction(User, RunOption, null, null, Item.UltraItems, DataRow, BaseDetail).ToString();
                            }
                            else
                            {
                                // A compiled value without ultra functions is compiled as a
                                // template against the row, so "[Price]" becomes that row's Price
                                // text.
                                Value = UltraCompiler.Compile(User, RunOption, Value, DataRow, BaseDetail).ToString();
                            }
                        }
                        // An item that is not compiled shows its row's value as it is, not its placeholder.
                        else if (Item.Value == null || Item.Value.IsNullOrEmpty())
                            Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
                        // A column whose field its row does not hold is blank, not its placeholder.
                        if ((Item.Value == null || Item.Value.IsNullOrEmpty()) && Value == "[" + Item.GetFieldName(User, RunOption, DataRow, BaseDetail) + "]")
                            Value = string.Empty;
                        // The finished text goes to DrawAppend with no second value, together with
                        // the same item and context.
                        return DrawAppend(User, RunOption, Value, null, Item, DrawOption, DataRow, BaseDetail);
                    }
                    else
                        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
                return new ActionResult(Code.Empty());
        }
    }
    /// <summary>
    /// Returns one piece of a report, chosen by DrawOption.Position, in the same way as DrawList.
    /// The differences: headings have no order or filter links, footers check child items before
    /// footer text, and a compiled cell returns UltraCompiler's result directly.
    /// </summary>
    public virtual ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Title:
                if (Item.Title != null && Item.Title.Items != null)
                {
                    // Title items are drawn with a new DrawOption built from the caller's, with
                    // Type set to 0. The caller's own DrawOption is not changed.
                    using (DrawOption DO = new DrawOption(DrawOption)) { DO.Type = 0; return ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DO, DataRow, BaseDetail); }

                }
                else
                {
                    if (Item.Title != null && !Item.Title.IsNullOrEmpty())
                    {
                        // A plain title is returned as text with no wrapping span.
                        return new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                    else
                    {
                        return new ActionResult(Code.Empty());
                    }
                }
            case DrawPosition.Footer:
                if (Item.Footer != null && Item.Footer.Items != null)
                {
                    // Footer items are parsed with a new DrawOption whose Type is 0, the same as
                    // the title items above.
                    using (DrawOption DO = new DrawOption(DrawOption)) { DO.Type = 0; return ElementCompiler.ParserObjects(User, RunOption, Item.Footer.Items, DO, DataRow, BaseDetail); }
                }
                else if (Item.Footer != null && !Item.Footer.IsNullOrEmpty())
                {
                    return new ActionResult(Item.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                else if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Footer)))
                {
                    // Gives the same aggregate template as in DrawList, for example
                    // "[comma(clean([sumPrice]))]" for Footer "sum" on item "Price".
                    return new ActionResult("[comma(clean([" + Item.GetAttribute(ItemAttribute.Footer) + Code.Trim(Item.ItemName) + "]))]");
                }
                return new ActionResult(Code.Empty());
            case DrawPosition.GroupFooter:
                return new ActionResult(Code.Empty());
            default:
                if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    string compiled_value = string.Empty;
                    if (Item.Value != null)
                        compiled_value = Item.Value.ToString();
                    // FieldName is read before the fallback because it is needed twice: as the
                    // template source, and as the test that gates the footer wrap below.
                    string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                    if (string.IsNullOrEmpty(compiled_value))
                    {
                        if (!string.IsNullOrEmpty(FieldName))
                        {
                            // A plain field name becomes "[Name]", and a name that already holds
                            // markup or brackets is used as it is. With no field name, the raw
                            // ItemName is used instead of the resolved name that DrawList uses.
                            if (FieldName.Contains("<") || FieldName.Contains('['))
                                compiled_value = FieldName;
                            else
                                compiled_value = "[" + FieldName + "]";
                        }
                        else
                        {
                            if (Item.ItemName.Contains("<") || Item.ItemName.Contains('['))
                                compiled_value = Item.ItemName;
                            else
                                compiled_value = "[" + Item.ItemName + "]";
                        }
                    }
                    // A field name that holds '<' is treated as markup, and the footer wrap is
                    // skipped for it. Otherwise Footer "sum" turns "[Price]" on item "Price" into
                    // "[sum([Price],sumPrice)]".
                    if (!FieldName.Contains("<"))
                    {
                        if (Item.CheckAttribute(ItemAttribute.Footer))
                        {
                            string Footer = Item.GetAttribute(ItemAttribute.Footer);
                            if (compiled_value.Contains("comma("))
                                compiled_value = "[comma(" + Footer + "(" + compiled_value + "," + Footer + Code.Trim(Item.ItemName) + "))]";
                            else
                                compiled_value = "[" + Footer + "(" + compiled_value + "," + Footer + Code.Trim(Item.ItemName) + ")]";
                        }
                    }
                    if (Item.ItemIsCompiled)
                    {
                        // A compiled cell returns UltraCompiler's ActionResult directly. An
                        // uncompiled cell returns the template text itself.
                        return UltraCompiler.Compile(User, RunOption, compiled_value, DataRow, BaseDetail);
                    }
                    return new ActionResult(compiled_value);
                }
                return new ActionResult(Code.Empty());
        }
    }
    /// <summary>
    /// Flattens an item tree into report parts. An item with children adds nothing of its own and
    /// recurses into each child in order. A leaf adds exactly one part, which is empty when the
    /// leaf is hidden. As a result, the number and order of parts always match the leaves.
    /// </summary>
    public virtual ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ReportRows Ret = new ReportRows();
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            foreach (ObjectItem NextItem in Item.GetItems())
            {
                Ret.Append(DrawReportList(User, RunOption, Report, NextItem, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                string compiled_value = string.Empty;
                if (Item.Value != null)
                    compiled_value = Item.Value.ToString();
                // Each leaf builds its template with the same steps as DrawReport's default case:
                // field name or item name in brackets, then the optional footer wrap.
                string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                if (string.IsNullOrEmpty(compiled_value))
                {
                    if (!string.IsNullOrEmpty(FieldName))
                    {
                        if (FieldName.Contains("<") || FieldName.Contains('['))
                            compiled_value = FieldName;
                        else
                            compiled_value = "[" + FieldName + "]";
                    }
                    else
                    {
                        if (Item.ItemName.Contains("<") || Item.ItemName.Contains('['))
                            compiled_value = Item.ItemName;
                        else
                            compiled_value = "[" + Item.ItemName + "]";
                    }
                }
                if (!FieldName.Contains("<"))
                {
                    if (Item.CheckAttribute(ItemAttribute.Footer))
                    {
                        string Footer = Item.GetAttribute(ItemAttribute.Footer);
                        if (compiled_value.Contains("comma("))
                            compiled_value = "[comma(" + Footer + "(" + compiled_value + "," + Footer + Code.Trim(Item.ItemName) + "))]";
                        else
                            compiled_value = "[" + Footer + "(" + compiled_value + "," + Footer + Code.Trim(Item.ItemName) + ")]";
                    }
                }
                // A compiled leaf stores the compiled text. Otherwise the raw template string,
                // such as "[Price]", goes into the part.
                if (Item.ItemIsCompiled)
                    Ret.Append(new ReportPart(UltraCompiler.Compile(User, RunOption, compiled_value.ToString(), DataRow, BaseDetail).ToString()));
                else
                    Ret.Append(new ReportPart(compiled_value));
            }
            else
            {
                // A hidden leaf still adds an empty part so the parts stay aligned with the
                // leaves.
                Ret.Append(new ReportPart(Code.Empty()));
            }
        }
        return Ret;
    }
    /// <summary>
    /// Draws only an empty div that carries the item's class and style. The class may hold short
    /// codes and is compiled against the row. No title, value or editor is drawn.
    /// </summary>
    public virtual ActionResult DrawNone(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag ComponentContainer = new HtmlTag(Item.Id.ToString(), "div"))
        {
            if (!Item.Class.IsNullOrEmpty())
            {
                ComponentContainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            ComponentContainer.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(ComponentContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// A visible item is parsed as an object. A hidden one yields a plain success result, so the
    /// caller sees success either way.
    /// </summary>
    public virtual ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return ElementCompiler.ParserObject(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            return new ActionResult(ResultType.Success);
        }
    }
    /// <summary>
    /// Turns the item's current value into a filter condition. It carries the query fragment, a
    /// "Name=Value" pair and a readable text made of the title, the condition word and the value.
    /// An empty value gives null, meaning no condition for this item.
    /// </summary>
    public virtual AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        if (!string.IsNullOrEmpty(Value))
        {
            string Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            // For title "Price", condition ">" and value "10", the readable part is "Price", then
            // ConditionTitle's word for ">", then "10". The pair is "Price=10" when the item's
            // name is Price.
            return new AdvObjectCondition(Item, ConditionQuery(User, RunOption, Item, Value, DataRow, BaseDetail),
            Name + "=" + Value,
            Title + " " + ConditionTitle(User, Item) + " " + Value, Value);
        }
        return null;
    }

    /// <summary>
    /// Validates the submitted detail for the item. The detail is found under the item's resolved
    /// name. A ValidateItem is returned only on a path that passes. A missing detail, a failed
    /// check and any path that leaves the confirm switch all return null.
    /// </summary>
    public virtual ValidateItem Validate(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string key = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // The detail is looked up by the item's resolved name through RunOption, using the row and
        // the base detail list. If nothing is found, the method returns null at once.
        JsonItem Detail = RunOption.SelectDetail(key, DataRow, BaseDetail);
        if (Detail != null)
        {
            // The result is created before any check, with the field name, the raw detail text and
            // the field type. Later steps may replace Value with a cleaned string or set Items.
            ValidateItem ret = new ValidateItem(Item.GetFieldName(User, RunOption, DataRow, BaseDetail), Detail.ToString(), Item.FieldType);
            if (Item.ItemIsRequired)
            {
                // && binds tighter than ||, so a required item fails when its trimmed text is
                // empty and it has no child Items. A blank value that has Items passes on to the
                // confirm check.
                if (Detail == null || string.IsNullOrEmpty(Code.Trim(Detail.ToString())) && Detail.Items == null)
                {
                    ret.IsValidate = false;
                    ret.Hint = User.Message(Messages.PleaseComplete) + Item.Title?.ToString();
                    return null;
                }
                else
                {
                    // A required item is then checked by its confirm type. A type with no case
                    // here leaves the switch and reaches the null return at the end.
                    switch (Item.ItemConfirm)
                    {
                        case ConfirmType.Captcha:
                            // The entered captcha must equal the user's stored "Captcha" setting,
                            // ignoring case. A user with no such setting always fails.
                            if (User.HasSettings("Captcha") && string.Equals(User.GetSettings("Captcha"), Detail.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                            }
                            else
                            {
                                // The failure hint has a warning notice script appended to the
                                // CheckCaptcha message.
                                ret.Hint = User.Message(Messages.CheckCaptcha) + JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.CheckCaptcha));
                                ret.IsValidate = false;
                                return null;
                            }
                            break;
                        case ConfirmType.Text:
                            // Text checks go to ValidationCompiler.IsValidItem, whose ErrorString
                            // becomes the hint when the check fails.
                            if (ValidationCompiler.IsValidItem(User, Item, Detail.ToString(), out var ErrorString))
                            {
                                ret.IsValidate = true;
                                return ret;
                            }
                            else
                            {
                                ret.Hint = ErrorString;
                                ret.IsValidate = false;
                                return null;
                            }
                        case ConfirmType.Mobile:
                            // Separators are removed with the user's number format before the
                            // phone check, and the cleaned string replaces Value on success. With
                            // ',' as the separator, "0912,345" is stored as "0912345".
                            string RetPhone = User.NumberFormat(RunOption).ClearSeparator(Code.Trim(Detail.ToString()));
                            if (!Item.ItemIsRequired && string.IsNullOrEmpty(RetPhone))
                            {
                                ret.IsValidate = true;
                            }
                            if (ValidationCompiler.IsValidPhone(User, RunOption, RetPhone))
                            {
                                ret.IsValidate = true;
                                ret.Value = RetPhone;
                                return ret;
                            }
                            else
                            {
                                ret.Hint = User.Message(Messages.CheckMobile) + " " + User.Title(Titles.Row) + " " + Item.Title?.ToString();
                                ret.IsValidate = false;
                                return null;
                            }
                        case ConfirmType.Number:
                            // Numbers are cleaned the same way, so "1,250" is checked and stored
                            // as "1250" when ',' is the separator.
                            string RetNumber = User.NumberFormat(RunOption).ClearSeparator(Code.Trim(Detail.ToString()));
                            if (!Item.ItemIsRequired && string.IsNullOrEmpty(RetNumber))
                            {
                                ret.IsValidate = true;
                            }
                            else
                            {
                                if (ValidationCompiler.IsValidNumber(User, RunOption, RetNumber))
                                {
                                    ret.IsValidate = true;
                                    ret.Value = RetNumber;
                                    return ret;
                                }
                                else
                                {
                                    ret.Hint = User.Message(Messages.CheckNumber) + " " + User.Title(Titles.Row) + " " + Item.Title?.ToString();
                                    ret.IsValidate = false;
                                    return null;
                                }
                            }
                            break;
                        case ConfirmType.Email:
                            // The email text is checked as entered, with no trimming.
                            if (!Item.ItemIsRequired && string.IsNullOrEmpty(Detail.ToString()))
                            {
                                ret.IsValidate = true;
                            }
                            if (ValidationCompiler.IsValidEmail(Detail.ToString()))
                            {
                                ret.IsValidate = true;
                                return ret;
                            }
                            else
                            {
                                ret.Hint = User.Message(Messages.CheckEmail) + " " + User.Title(Titles.Row) + " " + Item.Title?.ToString();
                                ret.IsValidate = false;
                                return null;
                            }
                        case ConfirmType.Url:
                            // A URL that passes IsValidUrl returns at once, and a failing one
                            // builds a CheckUrl hint that includes the item title.
                            if (!Item.ItemIsRequired && string.IsNullOrEmpty(Detail.ToString()))
                            {
                                ret.IsValidate = true;
                            }
                            else
                            {
                                if (ValidationCompiler.IsValidUrl(Detail.ToString()))
                                {
                                    ret.IsValidate = true;
                                    return ret;
                                }
                                else
                                {
                                    ret.Hint = User.Message(Messages.CheckUrl) + " " + User.Title(Titles.Row) + " " + Item.Title?.ToString();
                                    ret.IsValidate = false;
                                    return null;
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                // An optional item is not checked by its confirm type. A numeric field with
                // non-blank text returns its separator-free value. A numeric field with blank text
                // falls to the end and gives null. Any other field type is always accepted, and
                // its child Items are kept when present.
                if (Detail != null)
                {
                    if (Code.IsNumber(Item.FieldType))
                    {
                        if (!string.IsNullOrWhiteSpace(Detail.ToString()))
                        {
                            ret.Value = User.NumberFormat(RunOption).ClearSeparator(Code.Trim(Detail.ToString()));
                            ret.IsValidate = true;
                            return ret;
                        }
                    }
                    else
                    {
                        if (Detail.Items != null)
                        {
                            ret.Items = Detail.Items;
                            ret.IsValidate = true;
                            return ret;
                        }
                        else
                        {
                            ret.IsValidate = true;
                            return ret;
                        }
                    }
                }
            }
            // Reached by any case that breaks out of the confirm switch and by an optional numeric
            // field with blank text. Each of these ends with a null result.
            ret.IsValidate = false;
        }
        return null;
    }
    /// <summary>
    /// Returns the readable word for the item's Condition attribute, with "=" when the attribute is
    /// absent. Code.ConditionTitle translates it for the user.
    /// </summary>
    public string ConditionTitle(AdvUser User, ObjectItem Item)
    {
        string Condition = "=";
        if (Item.CheckAttribute(ItemAttribute.Condition))
            Condition = Item.GetAttribute(ItemAttribute.Condition);
        return Code.ConditionTitle(User, Condition);
    }
    /// <summary>
    /// Builds a parenthesised SQL condition on the item's field. Numeric field types compare a
    /// parsed number, and other types compare an N'' string or a LIKE pattern. The condition is "="
    /// unless the Condition attribute is set. A null return means no condition.
    /// </summary>
    public string ConditionQuery(AdvUser User, RunOption RunOption, ObjectItem Item, string Value, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Condition = "=";
        if (Item.CheckAttribute(ItemAttribute.Condition))
            Condition = Item.GetAttribute(ItemAttribute.Condition);
        string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
        ActionResult Ret = new ActionResult();
        switch (Item.FieldType)
        {
            case FieldType.Long:
            case FieldType.Int:
            case FieldType.Float:
            case FieldType.MediumInt:
            case FieldType.SmallInt:
            case FieldType.TinyInt:
            case FieldType.Money:
                // The word "null" (any case) on a numeric field gives "(Field is null)". The value
                // "-1" and any text that does not parse as a number return null.
                if (string.Equals(Value, "null", StringComparison.OrdinalIgnoreCase))
                {
                    Ret.Append("(" + FieldName + " is null)");
                }
                else if (Value != "-1")
                {
                    // Separators are cleared before parsing with the user's number format, and the
                    // number is written back with that format, so "1,500" with '>' becomes
                    // "(Price>1500)".
                    if (AdvNumber.TryParse(User.NumberFormat(RunOption), User.NumberFormat(RunOption).ClearSeparator(Value), out decimal Result))
                    {
                        Ret.Append("(" + FieldName + Condition + Result.ToString("R", User.NumberFormat(RunOption).Format) + ")");
                    }
                    else
                        return null;
                }
                else
                    return null;
                break;

            default:
                // With an explicit Condition attribute, the value is compared as one literal with
                // its quotes doubled. Condition ">" and value "O'Neil" give "(Name>N'O''Neil')".
                if (Item.CheckAttribute(ItemAttribute.Condition))
                    Ret.Append("(" + FieldName + Condition + "N'" + Value.Replace("'", "''") + "')");
                else
                {
                    // Without a Condition attribute, '+' splits the value into alternatives that
                    // are each matched with LIKE.
                    string[] Filter = Value.Split('+');
                    for (int i = 0; i < Filter.Length; i++)
                    {
                        // "or" is added only before the second and later terms, so "a+b" on Name
                        // gives "(Name like N'%a%')or(Name like N'%b%')".
                        if (!Ret.IsNullOrEmpty())
                            Ret.Append("or");
                        // Quotes are doubled, and '[', '%' and '_' are bracketed, so they match
                        // literally in a SQL Server LIKE pattern. "10%" becomes the pattern
                        // "%10[%]%".
                        Ret.Append("(" + FieldName + " like N'%" + Filter[i].Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
                    }
                }
                break;
        }
        return Ret.ToString();
    }

    /// <summary>
    /// Builds the comma-separated ultra-role list for an editable item and returns an empty string
    /// for a read-only one. Entries are added in a fixed order: the given Role, "next", "format",
    /// then the Ultra_Role attribute. Each one after the first is preceded by a comma.
    /// </summary>
    public string UltraRole(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Role, bool NextInput = true)
    {
        // An Ultra_Next attribute replaces the NextInput argument, so an item can turn the "next"
        // role on or off whatever the caller passed.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Next))
        {
            NextInput = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.Ultra_Next));
        }
        if (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            StringBuilder stringBuilderUltraRole = new StringBuilder(Role);
            // "next" is added only for an item whose ItemDataIndex is not -1.
            if (NextInput && Item.ItemDataIndex != -1)
            {
                if (stringBuilderUltraRole.Length == 0)
                    stringBuilderUltraRole.Append("next");
                else
                    stringBuilderUltraRole.Append(",next");
            }
            // "format" is added only when this component lists Format among its attributes and the
            // item has a format. For example, Role "" with ItemDataIndex 2, format "n2" and
            // Ultra_Role "upper" gives "next,format,upper".
            if (this.Attributes != null && Array.IndexOf(Attributes, ComponentAttribute.Format) != -1 && !string.IsNullOrEmpty(Item.ItemFormat))
            {
                if (stringBuilderUltraRole.Length == 0)
                    stringBuilderUltraRole.Append("format");
                else
                    stringBuilderUltraRole.Append(",format");
            }
            // The Ultra_Role attribute is resolved against the row, and an empty result adds
            // nothing.
            if (Item.CheckAttribute(ItemAttribute.Ultra_Role))
            {
                string RoleAttribute = Item.GetAttribute(User, RunOption, ItemAttribute.Ultra_Role, DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(RoleAttribute))
                {
                    if (stringBuilderUltraRole.Length == 0)
                        stringBuilderUltraRole.Append(RoleAttribute);
                    else
                        stringBuilderUltraRole.Append("," + RoleAttribute);
                }
            }
            return stringBuilderUltraRole.ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns a string of HTML attributes (ultra-start, ultra, ultra-action, ultra-role,
    /// ultra-target, ultra-param, ultra-type), each starting with a space, to be written inside an
    /// editor's opening tag. An attribute is present only when its source is set, so an item with
    /// none of them gives an empty string.
    /// </summary>
    public string ActionEditor(AdvUser User, RunOption RunOption, ObjectItem Item, string UltraRole, string BaseUltra, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult ComponentAction = new ActionResult();
        if (Item.CheckAttribute(ItemAttribute.Ultra_Start))
        {
            ComponentAction.Append(" ultra-start=\"" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Start), DataRow, BaseDetail) + "\"");
        }
        StringBuilder Ultra = new StringBuilder();
        // BaseUltra is compiled first. A ';' is added after it only when the item's own Ultra is
        // non-blank and does not already end with ';'.
        if (!string.IsNullOrWhiteSpace(BaseUltra))
        {
            Ultra.Append(ShortCodes.Compile(User, RunOption, BaseUltra, DataRow, BaseDetail));
            if (Item.Ultra != null && !Item.Ultra.IsNullOrWhiteSpace() && !Item.Ultra.ToString().EndsWith(";"))
                Ultra.Append(";");
        }
        // An Ultra_Change attribute adds "change(run(" followed by the quoted value, then the
        // quoted target and param when present, and closes with "));". A change of "save" with no
        // target gives change(run(…)); with "save" quoted by Code.Quote.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Change))
        {
            StringBuilder Change = new StringBuilder("change(");
            if (Item.GetAttribute(ItemAttribute.Ultra_Type).ToLower() == "run")
            {
                Change.Append("run(" + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Change), "'"));
            }
            else
            {
                Change.Append("run(" + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Change), "'"));
            }
            // Ultra_Param is added only when a target is also set, so the argument order stays
            // value, target, param.
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
            {
                Change.Append("," + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Target), "'"));
                if (Item.CheckAttribute(ItemAttribute.Ultra_Param))
                    Change.Append("," + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Param), "'"));
            }
            Change.Append("));");
            Ultra.Append(Change);
        }
        // An Ultra_Blur attribute builds the same run(...) text inside blur( ... ); and appends it
        // after any change handler.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Blur))
        {
            StringBuilder Blur = new StringBuilder("blur(");

            if (Item.GetAttribute(ItemAttribute.Ultra_Type).ToLower() == "run")
            {
                Blur.Append("run(" + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Blur), "'"));
            }
            else
            {
                Blur.Append("run(" + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Blur), "'"));
            }
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
            {
                Blur.Append("," + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Target), "'"));
                if (Item.CheckAttribute(ItemAttribute.Ultra_Param))
                    Blur.Append("," + Code.Quote(Item.GetAttribute(ItemAttribute.Ultra_Param), "'"));
            }
            Blur.Append("));");
            Ultra.Append(Blur);
        }

        // The ultra attribute is written only when the combined text is not blank.
        if (!string.IsNullOrWhiteSpace(Ultra.ToString()))
        {
            ComponentAction.Append(" ultra=\"" + Ultra.ToString() + "\"");
        }
        if (Item.CheckAttribute(ItemAttribute.Ultra_Action))
        {
            ComponentAction.Append(" ultra-action=\"" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Action), DataRow, BaseDetail) + "\"");
        }
        if (!string.IsNullOrEmpty(UltraRole))
        {
            ComponentAction.Append(" ultra-role=\"" + UltraRole + "\"");
        }
        // ultra-target, ultra-param and ultra-type are also written as separate attributes,
        // compiled against the row, even when they were already used inside the change or blur
        // text.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
        {
            ComponentAction.Append(" ultra-target=\"" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Target), DataRow, BaseDetail) + "\"");
        }
        if (Item.CheckAttribute(ItemAttribute.Ultra_Param))
        {
            ComponentAction.Append(" ultra-param=\"" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Param), DataRow, BaseDetail) + "\"");
        }
        if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
        {
            ComponentAction.Append(" ultra-type=\"" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Type), DataRow, BaseDetail) + "\"");
        }
        return ComponentAction.ToString();
    }
    /// <summary>
    /// Builds the property editor items for this item: a hidden Type, a disabled Name, text boxes
    /// and check boxes for the stored settings, and a FieldName editor. FieldName is a select of
    /// columns when a query can supply them, and a plain text box otherwise.
    /// </summary>
    public virtual AdvObjectItems GetProperty(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObject advobject, JsonList BaseDetail)
    {
        AdvObjectItems Properties = new AdvObjectItems();
        // The hidden Type input holds the ElementId as text.
        Properties.AddInput(ComponentType.Hidden, "Type", Item.ElementId.ToString(), "Type");
        var itemname = Properties.Add("Name", ComponentType.TextBox);
        itemname.Title = new AdvObjectPart("Name");
        itemname.Value = new ActionResult(Item.ItemName);
        itemname.ItemIsDisabled = true;
        Properties.AddInput(ComponentType.TextBox, "Title", Item.Title.ToString(), "Title");
        Properties.AddInput(ComponentType.TextBox, "Width", Item.ItemWidth.ToString(), "Width");
        Properties.AddInput(ComponentType.TextBox, "Height", Item.ItemHeight.ToString(), "Height");
        Properties.AddInput(ComponentType.TextBox, "Style", Item.Style.ToString(), "Style");
        Properties.AddInput(ComponentType.TextBox, "Class", Item.Class.ToString(), "Class");

        Properties.AddInput(ComponentType.TextBox, "TabIndex", Item.ItemTabIndex.ToString(), "TabIndex");
        // Hint is written as JSON with double quotes, and only when the item has one.
        if (Item.Hint != null)
            Properties.AddInput(ComponentType.TextBox, "Hint", DictionaryCompiler.SaveToJson(Item.Hint, '\"'), "Hint");
        Properties.AddInput(ComponentType.TextBox, "Matter", Item.ItemMatter.ToString(), "Matter");
        Properties.AddInput(ComponentType.TextBox, "Format", Item.ItemFormat.ToString(), "Format");
        Properties.AddInput(ComponentType.TextBox, "Default", Item.ItemDefault.ToString(), "Default");
        Properties.AddInput(ComponentType.CheckBox, "Required", Item.ItemIsRequired.ToString(), "Required");
        Properties.AddInput(ComponentType.CheckBox, "Hidden", Item.ItemIsHidden.ToString(), "Hidden");
        Properties.AddInput(ComponentType.CheckBox, "ReadOnly", Item.ItemIsReadOnly.ToString(), "ReadOnly");
        Properties.AddInput(ComponentType.TextArea, "ItemAction", Item.Action.ToString(), "Action");
        if (Item.Attributes != null)
            Properties.AddInput(ComponentType.TextArea, "Option", Item.Attributes.ToString(), "Option");
        else
            Properties.AddInput(ComponentType.TextArea, "Option", "", "Option");
        if (Item.Value != null)
            Properties.AddInput(ComponentType.TextArea, "Value", Item.Value.ToString(), "Value");
        ActionResult Fields = new ActionResult();
        string Sql = "";
        // An item with a parent whose Action contains "select" (any case) takes that Action as its
        // own column query.
        if (Item.ParentId != 0)
        {
            ObjectItem ParentItem = advobject.Items.GetById(Item.ParentId);
            if (ParentItem != null && ParentItem.Action.ToString().Contains("select", StringComparison.OrdinalIgnoreCase))
            {
                Sql = ParentItem.Action.ToString();
            }
        }
        // With neither an object query nor a parent select, FieldName stays a plain text box that
        // shows the current field name.
        if (!string.IsNullOrEmpty(advobject.ObjectQuery) || !string.IsNullOrEmpty(Sql))
        {
            // When Sql does not pass Code.CheckQuery, ObjectQuery is used as a table name to list
            // the model's field names and titles, skipping rows marked Deleted. Quotes in the name
            // are doubled.
            if (!Code.CheckQuery(Sql))
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                        @"select tbld.FieldName,tbld.FieldTitle,tbld.FieldType  from Tables tbl
                            join DataModelItems tbld on tbl.TableId = tbld.TableId  where tbl.TableName = '" + advobject.ObjectQuery?.Replace("'", "''") + @"'
                            and (tbl.Deleted=0) and (tbld.Deleted=0)"))
                    {
                        while (Data.Read())
                        {
                            // Each field becomes "Name=Title," and the last comma is cut off
                            // below. Fields Id and Code titled "No" and "Code" give
                            // "Id=No,Code=Code".
                            Fields.Append(Data["FieldName"].ToString() + "=" + Data["FieldTitle"].ToString() + ",");
                        }
                    }
                }
                if (Fields.Length > 0)
                    Fields = new ActionResult(Fields.ToString().Substring(0, Fields.Length - 1));
                // The FieldName select lists these pairs as its options, and the item's current
                // field name is kept in its Action.
                var itemfieldname = Properties.Add("FieldName", ComponentType.Select);
                itemfieldname.FieldName = "FieldName";
                itemfieldname.Title = new AdvObjectPart("FieldName");
                itemfieldname.ItemDefault = "FieldName";
                itemfieldname.Value = new ActionResult(Fields.ToString());
                itemfieldname.Action = new ActionResult(Item.FieldName);

            }
            else
            {
                // Otherwise the column names come from running the parent select, or the object
                // query when there is no parent select. Each non-"deleted" column becomes
                // "col=col", so the name and title are the same.
                if (!string.IsNullOrEmpty(Sql))
                {
                    using (SqlOption Option = new SqlOption(SqlSource.Platform))
                    {
                        using (AdvData Data = User.Query(RunOption).ExecSQL(User, RunOption, Option, Sql))
                        {
                            if (Data != null && Data.Columns != null)
                            {
                                for (int i = 0; i < Data.Columns.Count; i++)
                                {
                                    if (!string.Equals(Data.Columns[i], "deleted", StringComparison.OrdinalIgnoreCase))
                                        Fields.Append(Data.Columns[i] + "=" + Data.Columns[i] + ",");
                                }
                            }
                        }
                    }
                }
                else
                {
                    using (SqlOption Option = new SqlOption(SqlSource.Platform))
                    {
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, advobject.ObjectQuery))
                        {
                            if (Data != null && Data.Columns != null)
                            {
                                for (int i = 0; i < Data.Columns.Count; i++)
                                {
                                    if (!string.Equals(Data.Columns[i], "deleted", StringComparison.OrdinalIgnoreCase))
                                        Fields.Append(Data.Columns[i] + "=" + Data.Columns[i] + ",");
                                }
                            }
                        }
                    }
                }
                // The trailing comma is removed only when at least one column was found.
                if (!Fields.IsNullOrEmpty())
                    Fields = new ActionResult(Fields.ToString().Substring(0, Fields.Length - 1));
                var itemfieldname = Properties.Add("FieldName", ComponentType.Select);
                itemfieldname.FieldName = "FieldName";
                itemfieldname.Title = new AdvObjectPart("FieldName");
                itemfieldname.ItemDefault = "FieldName";
                itemfieldname.Value = new ActionResult(Fields.ToString());
                itemfieldname.Action = new ActionResult(Item.FieldName);

                // This branch also adds a hidden FieldType input set to "string".
                Properties.AddInput(ComponentType.Hidden, "FieldType", "string", "string");
            }
        }
        else
        {
            Properties.AddInput(ComponentType.TextBox, "FieldName", Item.FieldName, "FieldName");
        }
        return Properties;
    }

    /// <summary>
    /// Builds the option list for a select-like item as a JsonArray. Each entry holds a pair read
    /// from a data source, plus optional parent, icon, active, selectable and extra attributes.
    /// Warning is set when the configured columns are missing from the data. The data is always
    /// disposed, including on the early return.
    /// </summary>
    public JsonList CompileCollection(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, out bool Warning)
    {
        Warning = false;
        JsonArray Objects = new JsonArray();
        bool IsColumnSource = false;
        // FieldTitle holds the column read for each entry's first part, and FieldValue the column
        // for its second part. The Value attribute and its aliases set FieldTitle, and the Title
        // attribute and its aliases set FieldValue. The defaults are the columns "Value" and
        // "Title".
        string FieldValue = "Title";
        string FieldTitle = "Value";
        string FieldIcon = string.Empty;
        string FieldParent = string.Empty;
        string FieldActive = string.Empty;
        string FieldSelectable = string.Empty;
        string FieldIsParent = string.Empty;
        string FieldIsSelectParent = string.Empty;
        // IsColumnSource is true only when the Value or Title attribute names a column and not a
        // short code. When both are set, the Title attribute decides.
        if (Item.CheckAttribute(ItemAttribute.Value))
        {
            FieldTitle = Item.GetAttribute(ItemAttribute.Value);
            IsColumnSource = !Code.CheckShortCode(FieldTitle);
        }

        if (Item.CheckAttribute(ItemAttribute.Title))
        {
            FieldValue = Item.GetAttribute(ItemAttribute.Title);
            IsColumnSource = !Code.CheckShortCode(FieldValue);
        }
        // The pages name the option's value and text columns DataValueField and DataTextField (or
        // DataValue and DataText: the business defaults and start pages), the text's also Text;
        // the studio's forms ValueField, and TitleField or TextField; the group form ComboValue and ComboTitle.
        if (Item.CheckAttribute(ItemAttribute.DataValueField))
            FieldTitle = Item.GetAttribute(ItemAttribute.DataValueField);
        else if (Item.CheckAttribute(ItemAttribute.DataValue))
            FieldTitle = Item.GetAttribute(ItemAttribute.DataValue);
        else if (Item.CheckAttribute(ItemAttribute.ValueField))
            FieldTitle = Item.GetAttribute(ItemAttribute.ValueField);
        else if (Item.CheckAttribute(ItemAttribute.ComboValue))
            FieldTitle = Item.GetAttribute(ItemAttribute.ComboValue);
        // The first alias found wins. TitleField is checked before TextField when both are set.
        if (Item.CheckAttribute(ItemAttribute.DataTextField))
            FieldValue = Item.GetAttribute(ItemAttribute.DataTextField);
        else if (Item.CheckAttribute(ItemAttribute.DataText))
            FieldValue = Item.GetAttribute(ItemAttribute.DataText);
        else if (Item.CheckAttribute(ItemAttribute.Text))
            FieldValue = Item.GetAttribute(ItemAttribute.Text);
        else if (Item.CheckAttribute(ItemAttribute.TitleField) || Item.CheckAttribute(ItemAttribute.TextField))
            FieldValue = Item.GetAttribute(Item.CheckAttribute(ItemAttribute.TitleField) ? ItemAttribute.TitleField : ItemAttribute.TextField);
        else if (Item.CheckAttribute(ItemAttribute.ComboTitle))
            FieldValue = Item.GetAttribute(ItemAttribute.ComboTitle);
        if (Item.CheckAttribute(ItemAttribute.Icon))
        {
            FieldIcon = Item.GetAttribute(ItemAttribute.Icon);
        }
        // The parent, active, selectable and is-parent settings are resolved against the row.
        // Parent is used first, with ParentId as the fallback.
        if (Item.CheckAttribute(ItemAttribute.Parent))
        {
            FieldParent = Item.GetAttribute(User, RunOption, ItemAttribute.Parent, DataRow, BaseDetail);
        }
        else if (Item.CheckAttribute(ItemAttribute.ParentId))
        {
            FieldParent = Item.GetAttribute(User, RunOption, ItemAttribute.ParentId, DataRow, BaseDetail);
        }
        if (Item.CheckAttribute(ItemAttribute.Active))
        {
            FieldActive = Item.GetAttribute(User, RunOption, ItemAttribute.Active, DataRow, BaseDetail);
        }
        if (Item.CheckAttribute(ItemAttribute.Selectable))
        {
            FieldSelectable = Item.GetAttribute(User, RunOption, ItemAttribute.Selectable, DataRow, BaseDetail);
        }
        if (Item.CheckAttribute(ItemAttribute.IsParent))
        {
            FieldIsParent = Item.GetAttribute(User, RunOption, ItemAttribute.IsParent, DataRow, BaseDetail);
        }
        if (Item.CheckAttribute(ItemAttribute.IsSelectParent))
        {
            FieldIsSelectParent = Item.GetAttribute(User, RunOption, ItemAttribute.IsSelectParent, DataRow, BaseDetail);
        }
        AdvData Data = null;
        // Data carried on the item takes priority, and the Action source below is read only when
        // the item has none.
        if (Item.Data != null)
            Data = new AdvData(Item.Data);
        try
        {
            string Source = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
            if (Data == null && !string.IsNullOrEmpty(Source))
            {
                using (SqlOption Option = new SqlOption(SqlSource.Program))
                {
                    Option.MaxCount = -1;
                    // The source can be an ultra code, a block between [SQL] and [/SQL], or a
                    // query. Anything else is read as a static list of pairs.
                    if (Code.CheckUltraCode(Source))
                    {
                        Data = UltraData.Compile(User, RunOption, Option, Source, DataRow, BaseDetail);
                    }
                    else if (Source.Contains("[SQL]"))
                    {
                        Data = UltraData.Compile(User, RunOption, Option, Code.GetTagBetween(Source, "[SQL]", "[/SQL]"), DataRow, BaseDetail);
                    }
                    else if (Code.CheckQuery(Source))
                    {
                        Data = User.Query(RunOption).ExecSQL(User, RunOption, Option, Source);
                    }
                    else
                    {
                        Data = new AdvData();
                        // In a static list, newlines act as commas and carriage returns are
                        // dropped, so "1=Red\r\n2=Blue" is read as "1=Red,2=Blue".
                        if (Source.Contains('\n'))
                        {
                            Source = Source.Replace('\n', ',').Replace("\r", "");
                        }
                        foreach (var part in Source.Split(','))
                        {
                            var values = part.Split('=');
                            // Only a part with exactly one '=' becomes a row. With the default
                            // columns, "1=Red" gives Value "1" and Title "Red". "x" and "a=b=c"
                            // are skipped.
                            if (values.Length == 2)
                            {
                                AdvDataRow row = new AdvDataRow();
                                row.Add(FieldTitle, values[0]);
                                row.Add(FieldValue, values[1]);
                                Data.Table.Add(row);
                            }
                        }
                        Data.SqlResult.ResultType = ResultType.Success;
                    }
                }
            }
            // The empty option is inserted at index 0 before any data rows are added, so it always
            // comes first. EmptyOption uses the placeholder as its title and an empty value unless
            // EmptyTitle or EmptyValue is set. AllowEmpty is checked only when EmptyOption is
            // absent.
            if (Item.CheckAttribute(ItemAttribute.EmptyOption))
            {
                if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.EmptyOption, DataRow, BaseDetail)))
                {
                    string emptyTitle = Item.ItemPlaceHolder;
                    string emptyValue = string.Empty;
                    if (Item.CheckAttribute(ItemAttribute.EmptyTitle))
                    {
                        emptyTitle = Item.GetAttribute(User, RunOption, ItemAttribute.EmptyTitle, DataRow, BaseDetail);
                    }
                    if (Item.CheckAttribute(ItemAttribute.EmptyValue))
                    {
                        emptyValue = Item.GetAttribute(User, RunOption, ItemAttribute.EmptyValue, DataRow, BaseDetail);
                    }
                    Objects.Insert(0, emptyValue, emptyTitle);
                }
            }
            // The group form names its empty option AllowEmpty, its title ComboEmpty and its value ComboCode.
            else if (Item.CheckAttribute(ItemAttribute.AllowEmpty) && Code.CheckBoolean(Item.GetAttribute(ItemAttribute.AllowEmpty)))
                Objects.Insert(0, Item.GetAttribute(ItemAttribute.ComboCode), Item.GetAttribute(ItemAttribute.ComboEmpty));
            if (Data != null && !Data.Empty())
            {
                // For a column source, both columns must exist in the data. Otherwise the error is
                // logged, Warning is set and the list is returned with only what was inserted so
                // far, such as the empty option.
                if (IsColumnSource && Data.Columns != null)
                {
                    if (!Code.Contains(Data.Columns, FieldTitle) || !Code.Contains(Data.Columns, FieldValue))
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Parameters, Titles.Parameter, Messages.ErrorNotEnoughParam, "ValueField:" + FieldTitle + " and TitleField:" + FieldValue);
                        Warning = true;
                        return Objects;
                    }
                }
                // The per-row short codes see the base details together with the current row's
                // details.
                using (JsonArray _Details = new JsonArray(BaseDetail))
                {
                    if (DataRow != null)
                        _Details.Append(DataRow.ToDetailList());
                    foreach (AdvDataRow Row in Data)
                    {
                        string Value = "";
                        string Title = "";
                        // A short code is compiled per row. A named column is read from the row. A
                        // column missing from a row with at least two columns falls back to column
                        // 0 for the first part and column 1 for the second.
                        if (!string.IsNullOrEmpty(FieldTitle))
                        {
                            if (Code.CheckShortCode(FieldTitle))
                                Title = ShortCodes.Compile(User, RunOption, FieldTitle, Row, _Details);
                            else if (Row[FieldTitle] != null)
                                Title = Row[FieldTitle].ToString();
                            else if (Row.Columns != null && Row.Columns.Count >= 2)
                                Title = Row[0].ToString();
                        }
                        if (!string.IsNullOrEmpty(FieldValue))
                        {
                            if (Code.CheckShortCode(FieldValue))
                                Value = ShortCodes.Compile(User, RunOption, FieldValue, Row, _Details);
                            else if (Row[FieldValue] != null)
                                Value = Row[FieldValue].ToString();
                            else if (Row.Columns != null && Row.Columns.Count >= 2)
                                Value = Row[1].ToString();
                        }
                        // The entry is appended as (first part, second part), with the first part
                        // read from FieldTitle's column.
                        JsonItem ret = Objects.Append(Title, Value);
                        // _ParentId is set only when the row has the parent column, so the entries
                        // can form a tree.
                        if (!string.IsNullOrEmpty(FieldParent) && Row[FieldParent] != null)
                        {
                            ret.AddAttribute("_ParentId", Row[FieldParent].ToString());
                        }
                        // Icon, Active, Selectable, IsParent and IsSelectParent are read from a
                        // column of that name when the row has one. Otherwise the setting is
                        // compiled as a short code for the row.
                        if (!string.IsNullOrEmpty(FieldIcon))
                        {
                            if (Row[FieldIcon] != null)
                                ret.AddAttribute("Icon", Row[FieldIcon].ToString());
                            else
                                ret.AddAttribute("Icon", ShortCodes.Compile(User, RunOption, FieldIcon, Row, _Details));
                        }
                        if (!string.IsNullOrEmpty(FieldActive))
                        {
                            if (Row[FieldActive] != null)
                                ret.AddAttribute("Active", Row[FieldActive].ToString());
                            else
                                ret.AddAttribute("Active", ShortCodes.Compile(User, RunOption, FieldActive, Row, _Details));
                        }
                        if (!string.IsNullOrEmpty(FieldSelectable))
                        {
                            if (Row[FieldSelectable] != null)
                                ret.AddAttribute("Selectable", Row[FieldSelectable].ToString());
                            else
                                ret.AddAttribute("Selectable", ShortCodes.Compile(User, RunOption, FieldSelectable, Row, _Details));
                        }
                        if (!string.IsNullOrEmpty(FieldIsParent))
                        {
                            if (Row[FieldIsParent] != null)
                                ret.AddAttribute("IsParent", Row[FieldIsParent].ToString());
                            else
                                ret.AddAttribute("IsParent", ShortCodes.Compile(User, RunOption, FieldIsParent, Row, _Details));
                        }
                        if (!string.IsNullOrEmpty(FieldIsSelectParent))
                        {
                            if (Row[FieldIsSelectParent] != null)
                                ret.AddAttribute("IsSelectParent", Row[FieldIsSelectParent].ToString());
                            else
                                ret.AddAttribute("IsSelectParent", ShortCodes.Compile(User, RunOption, FieldIsSelectParent, Row, _Details));
                        }
                        string[] attributes = new string[] { };
                        if (Item.CheckAttribute(ItemAttribute.Attributes))
                        {
                            // The Attributes setting is split on '|'. Each name is copied from the
                            // row column of that name, or else compiled as a short code, so
                            // "Code|Color" adds both attributes to every entry.
                            attributes = Item.GetAttribute(ItemAttribute.Attributes).Split("|");
                        }
                        if (ret != null && attributes.Length > 0)
                        {
                            foreach (string attribute in attributes)
                            {
                                if (Row[attribute] != null)
                                    ret.AddAttribute(attribute, Row[attribute].ToString());
                                else
                                    ret.AddAttribute(attribute, ShortCodes.Compile(User, RunOption, attribute, Row, _Details));
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            // Disposal happens here, so the data is released on the early return as well as after
            // the loop.
            Data?.Dispose();
        }

        return Objects;

    }
    /// <summary>
    /// Describes the item as JSON: a type name, the settings, the current value and, for select and
    /// choice items, their option data. The value is chosen in several passes, and each later pass
    /// can replace the earlier one.
    /// </summary>
    public virtual JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonArray Ret = new JsonArray();
        ActionResult InValue = new ActionResult();
        // The first candidate value is the base detail stored under the item's field name.
        if (BaseDetail[ObjectItem.FieldName] != null)
            InValue = new ActionResult(BaseDetail[ObjectItem.FieldName].ToString());
        JsonArray Data;
        string Type = GetDetailType(User, RunOption, ObjectItem.ElementId, ObjectItem.FieldType, ObjectItem.Action.ToString(), ObjectItem.Attributes, out Data, DataRow, BaseDetail);
        if (ObjectItem.ItemIsHidden)
            Type = "hidden";
        ActionResult value = new ActionResult();
        // A hidden text box falls back to its own Value. When no value was found at all, the
        // trimmed ItemDefault is used instead.
        if (ObjectItem.ItemIsHidden && ObjectItem.ElementId == (int)ComponentType.TextBox)
        {
            value = ObjectItem.Value;
        }
        if (value.IsNullOrEmpty() && InValue.IsNullOrEmpty())
            value = new ActionResult(Code.Trim(ObjectItem.ItemDefault));
        if (ObjectItem.ItemMaxLength != 0)
            Ret.Add("maxlength", ObjectItem.ItemMaxLength.ToString());
        if (ObjectItem.ItemMinLength != 0)
            Ret.Add("minlength", ObjectItem.ItemMinLength);
        // A Value made of short codes always replaces the stored detail. Otherwise the default is
        // compiled only when no detail value was found.
        if (ObjectItem.Value != null && Code.CheckShortCode(ObjectItem.Value.ToString()))
            InValue = new ActionResult(ShortCodes.Compile(User, RunOption, ObjectItem.Value.ToString(), DataRow, BaseDetail));
        else if (value.Length > 0 && InValue.IsNullOrEmpty())
            InValue = new ActionResult(ShortCodes.Compile(User, RunOption, value.ToString(), DataRow, BaseDetail));
        // In edit mode the stored detail wins again. A calculate item recompiles its Value in any
        // case, so a stored result is not shown.
        if (RunOption.FormMode == FormMode.Edit)
        {
            if (BaseDetail[ObjectItem.FieldName] != null)
                InValue = new ActionResult(BaseDetail[ObjectItem.FieldName].ToString());
            if (ObjectItem.ElementId == (int)ComponentType.Calculate)
                InValue = new ActionResult(ShortCodes.Compile(User, RunOption, ObjectItem.Value.ToString(), DataRow, BaseDetail));
        }

        Ret.Add("Class", ObjectItem.Class.ToString());
        Ret.Add("Style", ObjectItem.Style.ToString());
        Ret.Add("Title", ObjectItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        Ret.Add("Name", ObjectItem.ItemName);
        Ret.Add("Default", ObjectItem.ItemDefault);
        Ret.Add("Hint", ObjectItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
        Ret.Add("Required", ObjectItem.ItemIsRequired.ToString());
        // Only these confirm types add a Confirm key. Any other type leaves the key out.
        switch (ObjectItem.ItemConfirm)
        {
            case ConfirmType.Text:
                Ret.Add("Confirm", "text");
                break;
            case ConfirmType.Number:
                Ret.Add("Confirm", "number");
                break;
            case ConfirmType.Mobile:
                Ret.Add("Confirm", "mobile");
                break;
            case ConfirmType.Email:
                Ret.Add("Confirm", "email");
                break;
            case ConfirmType.Url:
                Ret.Add("Confirm", "url");
                break;
        }

        // Each element kind adds its own extra setting when it is present, such as the source for
        // date and time pickers and the directory for images. The values are lower-cased.
        if (ObjectItem.ElementId == (int)ComponentType.DatePicker || ObjectItem.ElementId == (int)ComponentType.TimePicker)
        {
            if (ObjectItem.CheckAttribute(ItemAttribute._Source))
                Ret.Add("Source", ObjectItem.GetAttribute(ItemAttribute._Source).ToLower());
        }
        else if (ObjectItem.ElementId == (int)ComponentType.Picture || ObjectItem.ElementId == (int)ComponentType.Image)
        {
            if (ObjectItem.CheckAttribute(ItemAttribute.Directory))
                Ret.Add("directory", ObjectItem.GetAttribute(ItemAttribute.Directory).ToString().ToLower());
        }
        else if (ObjectItem.ElementId == (int)ComponentType.Choice)
        {
            if (ObjectItem.CheckAttribute(ItemAttribute.ColCount))
                Ret.Add("Column", ObjectItem.GetAttribute(ItemAttribute.ColCount).ToString().ToLower());
        }
        else if (ObjectItem.ElementId == (int)ComponentType.TextBox)
        {
            if (ObjectItem.CheckAttribute(ItemAttribute._Language))
                Ret.Add("Language", ObjectItem.GetAttribute(ItemAttribute._Language).ToLower());
        }
        else if (ObjectItem.ElementId == (int)ComponentType.Suggest)
        {
            Ret.Add("Action", ObjectItem.Action.ToString());
        }
        Ret.Add("Value", InValue.ToString());
        Ret.Add("Type", Type);
        // Option data from GetDetailType is attached as an array only when it has entries.
        if (Data.Count > 0)
        {
            JsonItem Json = Ret.Add("Data", "");
            Json.Type = DataType.Array;
            Json.Items = new JsonArray(Data);
        }
        return Ret;
    }

    /// <summary>
    /// Maps an ElementId to the type name used in the JSON. Data is filled only for select and
    /// choice items and is an empty array for every other type.
    /// </summary>
    private string GetDetailType(AdvUser User, RunOption RunOption, int ElementId, FieldType FieldType, string Action, JsonObject DetailOption, out JsonArray Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        Data = new JsonArray();
        switch (ElementId)
        {
            case (int)ComponentType.None:
            case (int)ComponentType.SubDetail: return "SubDetail";
            case (int)ComponentType.Label: return "label";
            // A text box is "Number" only for Int, Decimal and Double fields. All other field
            // types give "Text".
            case (int)ComponentType.TextBox: return (FieldType == FieldType.Int || FieldType == FieldType.Decimal || FieldType == FieldType.Double) ? "Number" : "Text";
            case (int)ComponentType.Select: Data = GetSelectData(User, RunOption, Action, DataRow, BaseDetail); return "select";
            case (int)ComponentType.CheckBox: return "checkbox";
            case (int)ComponentType.Radio: return "radio";
            case (int)ComponentType.TextArea: return "Textarea";
            case (int)ComponentType.Barcode: return "Barcode";
            case (int)ComponentType.Button: return "Button";
            case (int)ComponentType.DatePicker: return "DateBox";
            case (int)ComponentType.TimePicker: return "TimeBox";
            case (int)ComponentType.Division: return "Div";
            case (int)ComponentType.Text: return "Text";
            case (int)ComponentType.Image:
                // An image or picture becomes "Camera" whenever its options have a "camera" key,
                // whatever that key's value is.
                if (DetailOption != null && DetailOption["camera"] != null)
                    return "Camera";
                else
                    return "Image";
            case (int)ComponentType.Picture:
                if (DetailOption != null && DetailOption["camera"] != null)
                    return "Camera";
                else
                    return "Picture";
            case (int)ComponentType.File: return "File";
            case (int)ComponentType.Editor: return "Editor";
            case (int)ComponentType.Code: return "Text";
            case (int)ComponentType.Choice:
                Data = GetSelectData(User, RunOption, Action, DataRow, BaseDetail);
                // A choice becomes "ChoiceList" whenever its options have a "multi" key.
                if (DetailOption != null && DetailOption["multi"] != null)
                    return "ChoiceList";
                else
                    return "Choice";
            case (int)ComponentType.Location: return "Location";
            case (int)ComponentType.Suggest: return "AutoComplete";
            case (int)ComponentType.Section: return "Section";
            case (int)ComponentType.Grid: return "Grid";
            default: return "Text";
        }
    }
    /// <summary>
    /// Turns an Action into a list of Value and Title objects. A query supplies them from each
    /// row's first and second columns, and anything else is read as a list of pairs. An empty
    /// Action gives an empty list.
    /// </summary>
    private JsonArray GetSelectData(AdvUser User, RunOption RunOption, string Action, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonArray JsonArray = new JsonArray();
        if (!string.IsNullOrEmpty(Action))
        {
            // Short codes are compiled first, so the resulting text decides whether it is run as a
            // query.
            if (Code.CheckShortCode(Action))
                Action = ShortCodes.Compile(User, RunOption, Action, DataRow, BaseDetail);
            if (Code.CheckQuery(Action))
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    using (AdvData Data = User.Query(RunOption).ExecSQL(User, RunOption, Option, Action))
                    {
                        // Every row must have at least two columns, because column 0 becomes the
                        // Value and column 1 the Title.
                        while (Data.Read())
                        {
                            JsonItem JsonItem = JsonArray.Append("", "");
                            JsonItem.Type = DataType.Objects;
                            JsonItem.Items = new JsonArray();
                            JsonItem.Items.Append("Value", Data[0].ToString());
                            JsonItem.Items.Append("Title", Data[1].ToString());
                        }
                    }
                }
            }
            else
            {
                // Newlines act as commas and carriage returns are dropped, so "1=Yes\r\n2=No"
                // gives two entries.
                if (Action.IndexOf("\n") > -1)
                {
                    Action = Action.Replace("\n", ",").Replace("\r", "");
                }
                string[] Values = Action.Split(',');
                foreach (var Value in Values)
                {
                    // Every comma-separated part becomes an entry, including empty ones. "a,"
                    // yields a second entry whose Value and Title are both empty.
                    string[] pair = Value.Split('=');
                    JsonItem JsonItem = JsonArray.Append("", "");
                    JsonItem.Type = DataType.Objects;
                    JsonItem.Items = new JsonArray();
                    JsonItem.Items.Append("Value", pair[0].ToString());
                    // A part without '=' uses itself as the title too, so "Red" gives Value "Red"
                    // and Title "Red". With more than one '=', the title is also the first piece.
                    if (pair.Length == 2)
                        JsonItem.Items.Append("Title", pair[1].ToString());
                    else
                        JsonItem.Items.Append("Title", pair[0].ToString());
                }
            }
        }
        return JsonArray;
    }
}
