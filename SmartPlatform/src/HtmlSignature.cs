
/// <summary>
/// Smart Platform-HtmlSignature (P2020T01)
/// </summary>
public class HtmlSignature : ComponentElement
{
    /// <summary>
    /// Registers the signature component's id, name, category, icon and attribute list; unlike the
    /// search box, it sets no type names.
    /// </summary>
    public HtmlSignature()
        : base()
    {
        _Id = (int)ComponentType.Signature;
        _Name = ComponentType.Signature.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Signature.png";

        _Attributes = new ComponentAttribute[] {
            ComponentAttribute.Class,
            ComponentAttribute.Readonly ,
            ComponentAttribute.Disable ,
            ComponentAttribute.Required , 
            ComponentAttribute.TabIndex,
            ComponentAttribute.DataIndex,
            ComponentAttribute.Placeholder
        };
    }

    /// <summary>
    /// Draw emits a signature element whose id is the item's resolved name. Class and style are
    /// compiled through ShortCodes, so they can depend on the user, data row and base detail.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag vTag = new HtmlTag(Item.Id.ToString(), "signature", ""))
        {
            vTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            vTag.Class.Append("sp-signature");
            if (!Item.Class.IsNullOrEmpty()) { vTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            if (!Item.Style.IsNullOrEmpty()) { vTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }
            // Apart from id, class and style, this fixed ultra-role value is the only attribute
            // written to the element.
            vTag.AddAttribute("ultra-role", "signature");

            return DrawAppend(User, RunOption, vTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Returns null instead of a JsonList of settings, so callers get no option entries for this
    /// component.
    /// </summary>
    public override JsonList Options()
    {
        return null;
    }

    #region Constructors

    /// <summary>
    /// Dispose marks the instance as disposed and then delegates to the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Check to see if Dispose has already been called.
        if (!this.disposed) { 
            this.disposed = true; 
        }

        // Call base class implementation.
        base.Dispose(true);
    }

    #endregion

}
