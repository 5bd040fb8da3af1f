/*
 * Renders text as a label or heading tag, optionally wrapped in a link. Draw returns DrawNone when
 * the loading mode is Load and otherwise goes through DrawWeb, which takes the tag name from the
 * Type attribute and passes Label's markup to DrawAppend. Label builds the tag with classes, style
 * and data attributes, and nests it inside an anchor when the item has an Ultra setting or an
 * action. DrawList uses a bare label tag for list heads and the base drawing elsewhere.
 */
using System;
using System.Data;

public class HtmlLabel : ComponentElement
{
    public HtmlLabel()
    {
        _Id = (int)ComponentType.Label;
        _Name = ComponentType.Label.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Label.png";
        // Each type name is used lowercased as the HTML tag, so H2 renders an h2 element.
        _Types = new string[] { "Label", "H1", "H2", "H3", "H4", "H5", "H6", "p", "Strong", "Span" };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Required };
    }

    #region Draw

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.ItemLoading == DrawLoading.Load) return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string _Type = "label";
        // The Type attribute is read as stored, without shortcode compilation; with none, label is
        // used.
        if (Item.CheckAttribute(ItemAttribute.Type)) { _Type = Item.GetAttribute(ItemAttribute.Type); }
        return DrawAppend(User, RunOption, Label(User, RunOption, Item, DrawOption, _Type, DataRow, BaseDetail).ToString(), Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult Label(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, string Type, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag R = new HtmlTag(Item.Id.ToString(), Type.ToLower()))
        {
            R.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            // Inside a form the tag gets sp-f-label; elsewhere the class comes from the type, e.g.
            // sp-h2 for H2.
            if (DrawOption.Type == DrawType.Form) { R.Class.Append("sp-f-label"); }
            else { R.Class.Append("sp-" + Type.ToLower()); }
            if (!Item.Class.IsNullOrEmpty()) { R.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            R.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            R.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            R.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
            R.AddAttribute("data-type", Type.ToLower());
            // data-order carries the tab index, which HtmlForm sets in list order when
            // AutoTabIndex is on.
            R.AddAttribute("data-order", Item.ItemTabIndex.ToString());
            R.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
            // With an Ultra setting or a non-empty action the label is drawn inside an anchor and
            // the anchor's markup is returned; the title goes on the anchor, not on the label.
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA A = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    A.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink)) { A.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail)); }
                    A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    A.InnerHtml.Append(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    return new ActionResult(A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.Position != DrawPosition.Head) { return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail); }
        else
        {
            string Value;
            // An item with no visibility rule is drawn without calling CheckVisible; otherwise a
            // failed check returns Code.Empty().
            if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                // The head label carries only the value, with no id, class or data attributes.
                using (HtmlTag R = new HtmlTag(Item.Id.ToString(), "label"))
                {
                    R.InnerHtml = new ActionResult(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
                    if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                    {
                        using (HtmlTagA A = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                        {
                            A.Class.Append("sp-link");
                            if (Item.CheckAttribute(ItemAttribute.ClassLink)) { A.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail)); }
                            A.InnerHtml.Append(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            // An empty but non-null action together with Ultra_Role makes the
                            // anchor carry the Ultra_Value attribute, compiled only when it
                            // contains an opening bracket.
                            if (Item.Action != null && Item.Action.Length == 0 && Item.CheckAttribute(ItemAttribute.Ultra_Role))
                            {
                                A.UltraValue = Item.GetAttribute(ItemAttribute.Ultra_Value);
                                if (A.UltraValue.Contains('[')) { A.UltraValue = ShortCodes.Compile(User, RunOption, A.UltraValue, DataRow, BaseDetail); }
                            }
                            Value = A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    else { Value = R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail); }
                    return DrawAppend(User, RunOption, Value, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            else
            {
                return new ActionResult(Code.Empty());
            }
        }
    }

    #endregion

    public override JsonList Options()
    {
        // Starts from the shared base options and adds an Ultra_Role hint.
        JsonList LattributeId = ObjectHandler.BaseOptions();
        LattributeId.Add("Ultra_Role", "Ultra_Role:=;");
        return LattributeId;
    }

    #region Dispose

    /// <summary>
    /// Sets the disposed flag once and always calls the base Dispose with true.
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
