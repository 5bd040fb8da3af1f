/*
 * Renders a fieldset component as HTML. Draw either hands off to a deferred loading path (After,
 * Continuous, Manual) or calls DrawWeb, which picks the Fieldset or NoContainer type from the
 * item's Type attribute. DrawFieldset nests the NoContainer output inside an app-fieldset element
 * when the draw options call for a container. NoContainer builds the fieldset tag itself, with an
 * optional legend, and hands the children to ElementCompiler.Parser. DrawForm is a separate form
 * layout that puts each visible child in its own column div and can add a note block.
 */
using System;
using System.Data.SqlTypes;
using System.Data;

public class HtmlFieldset : ComponentElement
{
    public HtmlFieldset()
    {
        _Id = (int)ComponentType.Fieldset;
        _Name = ComponentType.Fieldset.ToString();
        _Category = ComponentCategory.Global;
        _Icon = Application.DefaultThemesBaseUrl + "/components/Fieldset.png";
        // DrawWeb parses the Type attribute against these names, passing Fieldset to ToEnum as the
        // fallback value.
        _Types = new string[] { HtmlFieldsetType.Fieldset.ToString(), HtmlFieldsetType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        // Passed with the Attributes list to each AddAttribute call in this class as the attribute
        // name for the read-only case.
        _ReadOnlyAttribute = "disabled";
    }

    #region Draw

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Deferred drawing is used only when IsLoading reports true for these options; a loading
        // mode other than After, Continuous and Manual still falls through to DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlFieldsetType _Type = HtmlFieldsetType.Fieldset;
        // Type is read through the overload that takes the user, row and base detail, so its value
        // can depend on runtime data; without a Type attribute the Fieldset type is kept.
        if (Item.CheckAttribute(ItemAttribute.Type)) { _Type = Code.ToEnum<HtmlFieldsetType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlFieldsetType.Fieldset); }
        if (_Type == HtmlFieldsetType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            return DrawFieldset(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult DrawFieldset(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // When the draw options ask for a container, the fieldset from NoContainer is nested
        // inside an app-fieldset element; otherwise the bare fieldset is returned.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag R = new HtmlTag(Item.Id.ToString(), "app-fieldset"))
            {
                // The div prefix keeps the wrapper id distinct from the inner fieldset's id, which
                // is the plain item name: an item named Address yields divAddress here and Address
                // on the fieldset.
                R.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                R.Class.Append("sp-d-set");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    R.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                R.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                R.AddAttribute("data-parent", "0");
                return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag R = new HtmlTag(Item.Id.ToString(), "fieldset"))
        {
            R.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            R.Class.Append("sp-f-set");
            // Class and Style may hold shortcodes, so both are compiled against the current row
            // before they are appended.
            if (!Item.Class.IsNullOrEmpty()){ R.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            if (!Item.Style.IsNullOrEmpty()) { R.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }
            R.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            // The legend is added only when a title is set; a fieldset without a title has no
            // legend child.
            if (Item.Title != null && !Item.Title.IsNullOrEmpty())
            {
                R.Add(Item.Id.ToString(), "legend").InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            // Children are parsed with a copy of the draw options whose Container is this item;
            // the copy is disposed once Parser has returned the children's markup.
            using (DrawOption NewDrawOption = new DrawOption(DrawOption)) { NewDrawOption.Container = Item; R.InnerHtml.Append(ElementCompiler.Parser(User, RunOption, Item, NewDrawOption, true, DataRow, BaseDetail)); }
            return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Form layout: children sit in an inner div, each in its own column wrapper, and the item name
    /// is exposed through data-container and, when a note exists, data-note.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag R = new HtmlTag(Item.Id.ToString(), "fieldset"))
        {
            R.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            R.Class.Append("sp-f-set");
            if (!Item.Class.IsNullOrEmpty()) { R.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            R.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
            R.AddAttribute("data-container", ItemName);
            if (Item.Title != null && !Item.Title.IsNullOrEmpty())
            {
                R.Add(Item.Id.ToString(), "legend").InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            HtmlTag Div = R.Add(Item.Id.ToString(), "div");
            // The compiled item class goes on both the fieldset and this inner div; when the item
            // has no class the div also gets sp-r.
            Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Item.Class.IsNullOrEmpty()) { Div.Class.Append("sp-r"); }
            if (Item != null && Item.GetItems() != null)
            {
                // Children here are compiled with the caller's draw options, unlike NoContainer,
                // which hands them a copy naming this item as Container. Hidden children get no
                // column div at all.
                foreach (ObjectItem Control in Item.GetItems())
                {
                    if (Control.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        HtmlTag CTag = Div.Add(Item.Id.ToString(), "div");
                        // ColCount becomes a column class suffix, so a ColCount of 6 gives sp-c-6.
                        // ClassContainer is appended as stored, without shortcode compilation.
                        if (Control.CheckAttribute(ItemAttribute.ColCount)) { CTag.Class.Append("sp-c-" + Control.GetAttribute(ItemAttribute.ColCount)); }
                        if (Control.CheckAttribute(ItemAttribute.ClassContainer)) { CTag.Class.Append(Control.GetAttribute(ItemAttribute.ClassContainer)); }
                        CTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Control, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            else
            {
                // An item without a child list renders its Value through UltraCompiler instead.
                if (Item.Value != null) { Div.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail)); }
            }
            if (Item.Note != null && !Item.Note.IsNullOrEmpty())
            {
                // The note block is appended to the fieldset after the inner div and carries
                // sp-f-note, the ClassNote attribute and the item name in data-note.
                HtmlTag Span = R.Add(Item.Id.ToString(), "div");
                Span.Class.Append("sp-f-note");
                Span.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));
                Span.AddAttribute("data-note", ItemName);
                Span.InnerHtml.Append(Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion

    public override JsonList Options()
    {
        // The fieldset exposes no option entries.
        return new JsonArray();
    }

    #region Dispose

    /// <summary>
    /// Marks the instance disposed once and always passes true to the base Dispose, whatever
    /// Disposing holds.
    /// </summary>
    protected override void Dispose(bool Disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }

    #endregion
}
