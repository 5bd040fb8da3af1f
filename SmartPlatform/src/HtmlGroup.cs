/*
 * Builds the HTML for a group element, which lays its child items out together or shows its own
 * compiled value when it has no children. Draw picks a deferred-loading path or DrawWeb, and
 * DrawWeb reads the Type attribute to choose between a bare group tag (NoContainer) and the same
 * tag wrapped in an app-group container (Platform). DrawList renders the group as a row of cells
 * whose content depends on DrawOption.Position, and DrawReport reuses that path. DrawForm wraps
 * the normal drawing in a form row with a title, an optional note and an optional required-field
 * message.
 */
using System;

/// <summary>
/// Group
/// </summary>
public class HtmlGroup : ComponentElement
{
    /// <summary>
    /// Registers the component as a global Group with two selectable types and the Class, Style and
    /// Disable attributes; a read-only item is marked with the disabled attribute.
    /// </summary>
    public HtmlGroup()
    {
        _Id = (int)ComponentType.Group;
        _Name = ComponentType.Group.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/group.png";
        _Types = new string[] { HtmlGroupType.Group.ToString(), HtmlGroupType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// When the item loads lazily, After, Continuous and Manual hand off to the inherited loaders,
    /// and any other loading value falls back to DrawWeb. When IsLoading is false, DrawWeb is
    /// always used.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.After:
                    return this.After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return this.Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return this.Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// The Type attribute is compiled against the row and parsed with Code.ToEnum, falling back to
    /// Group. For example, "NoContainer" draws the bare tag, while "Group", a missing attribute or
    /// an unparseable value all go to Platform.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlGroupType htmlGroupType = HtmlGroupType.Group;
        if (Item.CheckAttribute(ItemAttribute.Type))
            htmlGroupType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlGroupType.Group);
        switch (htmlGroupType)
        {
            case HtmlGroupType.NoContainer:
                return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            default:
                return this.Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    #region Type

    /// <summary>
    /// Emits a group tag whose id is the item name and whose class is sp-group plus the item's
    /// compiled Class and Style. With children, each visible child gets its own div.sp-group-item
    /// holding that child's compiled Class and its ParserObject output. Without children,
    /// Item.Value is compiled instead, and a null value leaves the tag empty.
    /// </summary>
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag objTag = new HtmlTag(Item.Id.ToString(), "group"))
        {
            objTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            objTag.Class.Append("sp-group");
            if (!Item.Class.IsNullOrEmpty())
                objTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty())
                objTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem myItemChild in Item.GetItems())
                {
                    // Hidden children get no wrapper div at all, so the group only holds cells for
                    // visible children.
                    if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        HtmlTag Div = objTag.Add(myItemChild.Id.ToString(), "div");
                        Div.Class.Append("sp-group-item");
                        if (!myItemChild.Class.IsNullOrEmpty())
                            Div.Class.Append(ShortCodes.Compile(User, RunOption, myItemChild.Class.ToString(), DataRow, BaseDetail));

                        Div.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            else
            {
                if (Item.Value != null)
                    objTag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail, 0, false));
            }

            return new(objTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// The container is added only when DrawOption.IsContainer says so; otherwise the result is the
    /// same as NoContainer.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag objDiv = new HtmlTag(Item.Id.ToString(), "app-group"))
            {
                // The wrapper id is "div" plus the item name, so an item named "Main" yields
                // divMain around the inner group tag with id Main.
                objDiv.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                objDiv.Class.Append("sp-d-group");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    objDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                objDiv.InnerHtml.Append(this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                // The outer app-group is marked with data-parent "0".
                objDiv.AddAttribute("data-parent", "0");

                return new(objDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    #endregion

    #region List

    /// <summary>
    /// With children, one sp-g-cell is drawn per visible child, and DrawOption.Position decides
    /// what fills it. Without children, a DataList position yields an empty OK result, and every
    /// other position defers to the base list drawing.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            HtmlClass objClass = new HtmlClass("sp-g-group");
            if (!Item.Class.IsNullOrEmpty())
                objClass.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

            //Body
            if (DrawOption.Position == DrawPosition.Header || DrawOption.Position == DrawPosition.Body)
            {
                using (HtmlTag objTag = new HtmlTag(Item.Id.ToString(), "group"))
                {
                    objTag.Class.Append(objClass.ToString());
                    foreach (ObjectItem myItemChild in Item.GetItems())
                    {
                        if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                        {
                            // Each cell tag is created with the parent group's Id, not the
                            // child's.
                            HtmlTag Div = objTag.Add(Item.Id.ToString(), "div");
                            Div.Class.Append("sp-g-cell");
                            if (myItemChild.CheckAttribute(ItemAttribute.ClassContainer))
                                Div.Class.Append(myItemChild.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));

                            Div.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                        }
                    }
                    return new(objTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            //Sum
            else if (DrawOption.Position == DrawPosition.Sum)
            {
                // In the Sum position each visible child still yields a cell with its
                // ClassContainer, but the cell content is empty. A group of three visible children
                // therefore gives three blank sp-g-cell divs in the totals row.
                using (HtmlTag objTag = new HtmlTag(Item.Id.ToString(), "group"))
                {
                    objTag.Class.Append(objClass.ToString());
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        foreach (ObjectItem myItemChild in Item.GetItems())
                        {
                            if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            {
                                HtmlTag Div = objTag.Add(Item.Id.ToString(), "div");
                                Div.Class.Append("sp-g-cell");
                                if (myItemChild.CheckAttribute(ItemAttribute.ClassContainer))
                                    Div.Class.Append(myItemChild.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
                                Div.InnerHtml.Append("");
                            }
                        }
                    }

                    return new(objTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            //Other
            else
            {
                // Other positions use the child's own Class, compiled by ShortCodes, for the cell
                // instead of ClassContainer, and still render the child through ParserWebList.
                using (HtmlTag objTag = new HtmlTag(Item.Id.ToString(), "group"))
                {
                    objTag.Class.Append(objClass.ToString());
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        foreach (ObjectItem myItemChild in Item.GetItems())
                        {
                            if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            {
                                HtmlTag Div = objTag.Add(Item.Id.ToString(), "div");
                                Div.Class.Append("sp-g-cell");
                                if (!myItemChild.Class.IsNullOrEmpty())
                                    Div.Class.Append(ShortCodes.Compile(User, RunOption, myItemChild.Class.ToString(), DataRow, BaseDetail));
                                Div.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }

                    return new(objTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
        }
        else if (DrawOption.Position == DrawPosition.DataList)
        {
            return new(ResultType.OK);
        }

        return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    #endregion

    #region Form

    /// <summary>
    /// The form row is classed sp-d- plus the lower-cased item name; for example, an item named
    /// "Address" gets sp-d-address. The row is also tagged with data-container and holds a title
    /// div, an editor div and optional note and message divs, in that order. The editor div gets
    /// its content from Draw, so the Type attribute and the loading mode still apply inside forms.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string TitleCurent = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag divContainer = new HtmlTag(Item.Id.ToString(), "div"))
        {
            divContainer.Class.Append("sp-f-row");
            divContainer.Class.Append("sp-d-" + TitleCurent.ToLower());
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                divContainer.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
            divContainer.AddAttribute("data-container", Item.GetName(User, RunOption, DataRow, BaseDetail));

            HtmlTag divTitle = divContainer.Add(Item.Id.ToString(), "div");
            divTitle.Class.Append("sp-f-title");
            // The title div itself carries only the data-title attribute and its classes; the
            // ClassTitle attribute is passed through ShortCodes before it is appended.
            divTitle.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassTitle), DataRow, BaseDetail));
            divTitle.AddAttribute("data-title", TitleCurent);

            HtmlTag divField = divContainer.Add(Item.Id.ToString(), "div");
            divField.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            divField.Class.Append("sp-f-editor");
            divField.InnerHtml.Append(this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));

            if (Item.Note != null && !Item.Note.IsNullOrEmpty())
            {
                HtmlTag divNote = divContainer.Add(Item.Id.ToString(), "div");
                divNote.Class.Append("sp-f-note");
                divNote.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));
                string Note = Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
                // The note is inserted raw only when its '<' and '>' counts match; otherwise it is
                // HTML-encoded. For example, "a < b" has one '<' and no '>', so it becomes "a &lt;
                // b", while "<b>x</b>" has two of each and stays markup.
                if (Code.CountOccurrences(Note, '<') == Code.CountOccurrences(Note, '>'))
                    divNote.InnerHtml.Append(Note);
                else
                    divNote.InnerHtml.Append(System.Web.HttpUtility.HtmlEncode(Note));
            }

            if (Item.ItemIsRequired)
            {
                // The default message is the item title followed by the user's localized
                // IsRequired text. An IsRequired entry in Item.Hint replaces it entirely.
                string hintisrequired = Item.Title + " " + User.Message(Messages.IsRequired);

                if (Item.Hint != null && Item.Hint["IsRequired"] != null)
                    hintisrequired = Item.Hint["IsRequired"].ToString();

                HtmlTag divMessage = divContainer.Add(Item.Id.ToString(), "div");
                divMessage.Class.Append("sp-f-message");
                divMessage.Class.Append(Item.GetAttribute(ItemAttribute.ClassMessage));
                divMessage.InnerHtml.Append(hintisrequired);
            }

            return new(divContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion

    #region Report
    /// <summary>
    /// Reports reuse the list rendering with the same DrawOption, so the report position chooses
    /// the cell layout exactly as in DrawList.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return this.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    #endregion

    #region Code

    /// <summary>
    /// Declares one option key, ClassContainer, which is the attribute Platform and the list cells
    /// read.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray opts = new JsonArray();
        opts.Add("ClassContainer", "ClassContainer:=;");
        return opts;
    }
    #endregion

    /// <summary>
    /// Sets the disposed flag on the first call, and base.Dispose runs on every call.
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
