/*
 * Renders a search text input for a page component and can add search and reset icon child items
 * to the item. The constructor registers the component's id, name, category, icon, three type
 * names and the attributes it accepts. Draw resolves the name, action, target and value first,
 * because the icons and the input share them. The search icon posts to the same action and target
 * as the input, and the reset icon's script clears the field by that name. The finished tag output
 * goes to DrawAppend, and Options lists the editable settings with their template text.
 */
using System;

/// <summary>
/// Smart Platform-HtmlSearchBox (B960T93)
/// </summary>
public class HtmlSearchBox : ComponentElement
{
    public HtmlSearchBox()
        : base()
    {
        _Id = (int)ComponentType.SearchBox;
        _Name = ComponentType.SearchBox.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Search.png";
        // Type names come from the HtmlSearchBoxType values Ultra, Form and Submit, in that order.
        _Types = new string[] { HtmlSearchBoxType.Ultra.ToString(), HtmlSearchBoxType.Form.ToString(), HtmlSearchBoxType.Submit.ToString() };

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

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string vName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        // An explicit Ultra_Action attribute overrides the action the item computes. The resolved
        // action is used by both the search icon and the input's ultra-action attribute.
        string vAction = ""; if (Item.CheckAttribute(ItemAttribute.Ultra_Action)) { vAction = Item.GetAttribute(ItemAttribute.Ultra_Action); } else { vAction = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail); }
        // Without an Ultra_Target attribute, results go to an element named divResult plus the
        // item name; for example, the name q gives divResultq.
        string vTarget = "divResult" + vName; if (Item.CheckAttribute(ItemAttribute.Ultra_Target)) { vTarget = Item.GetAttribute(ItemAttribute.Ultra_Target); }
        string vValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string vUltra = "";
        // vUltra stays empty unless the item has its own script. It is appended to the reset
        // icon's clear script and also passed to ActionEditor for the input.
        if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) { vUltra = Item.Ultra.ToString(); }

        // Child icons are built only when the item has no child list yet, and never for a disabled
        // or read-only item. Because SetItems creates the list, a later Draw of the same item
        // skips this block.
        if (Item.GetItems() == null && !Item.ItemIsDisabled && !Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            Item.SetItems(new AdvObjectItems());

            // By default the search icon shows everywhere except in grid cells; an IsShowSearch
            // attribute overrides this either way.
            bool vShowSearch = (DrawOption.Position != DrawPosition.Grid);
            if (Item.CheckAttribute(ItemAttribute.IsShowSearch)) { vShowSearch = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowSearch)); }
            
            if (vShowSearch)
            {
                using (AdvObjectItem vItemClear = new AdvObjectItem("Search", ComponentType.Icon))
                {
                    vItemClear.Title = new AdvObjectPart(User.Title(Titles.Search));
                    vItemClear.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/search.png"));
                    vItemClear.Action = new ActionResult(vAction);
                    vItemClear.Class.Append("sp-icon-search");

                    // The icon writes to the same target as the input, so both update one result
                    // area.
                    vItemClear.AddAttribute(ItemAttribute.Ultra_Target, vTarget);

                    if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
                        vItemClear.AddAttribute(ItemAttribute.Ultra_Type, Item.GetAttribute(ItemAttribute.Ultra_Type));

                    // With no model of its own the icon sends the form's fields (the query) as Form does.
                    vItemClear.AddAttribute(ItemAttribute.Ultra_Model, Item.CheckAttribute(ItemAttribute.Ultra_Model) ? Item.GetAttribute(ItemAttribute.Ultra_Model) : Ultra_Model.Form.ToString());

                    // An Ultra_Param attribute is copied to the icon only when the item has one.
                    if (Item.CheckAttribute(ItemAttribute.Ultra_Param))
                        vItemClear.AddAttribute(ItemAttribute.Ultra_Param, Item.GetAttribute(ItemAttribute.Ultra_Param));

                    Item.GetItems().Add(vItemClear);
                }
            }

            // The reset icon follows the same default, hidden in grids, with IsShowReset as the
            // override.
            bool vShowReset = (DrawOption.Position != DrawPosition.Grid);
            if (Item.CheckAttribute(ItemAttribute.IsShowReset)) { vShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset)); }

            if (vShowReset)
            {
                using (AdvObjectItem vItemClear = new AdvObjectItem("Reset", ComponentType.Icon))
                {
                    vItemClear.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    vItemClear.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
                    vItemClear.Class.Append("sp-icon-clear");
                    // Clicking calls clear with the input's name and then runs the item's own
                    // script; for example, the name q with no script gives click(clear('q'));.
                    vItemClear.Ultra = new HtmlUltra("click(clear('" + vName + "'));" + vUltra);
                    vItemClear.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra);
                    vItemClear.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.None.ToString());

                    Item.GetItems().Add(vItemClear);
                }
            }
        }

        // The field is a single text input whose id is the resolved name, so the reset script and
        // data-name refer to this element.
        using (HtmlTagSingle vTag = new HtmlTagSingle(Item.Id.ToString(), "input", "text"))
        {
            vTag.Id = vName;

            vTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false);

            vTag.Class.Append("sp-f-input");
            vTag.Class.Append("sp-f-search");
            if (!Item.Class.IsNullOrEmpty()) { vTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            vTag.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            vTag.AddAttribute("data-type", "text");
            vTag.AddAttribute("data-name", vName);
            vTag.AddAttribute("value", vValue);
            vTag.AddAttribute("ultra-action", vAction);
            vTag.AddAttribute("ultra-target", vTarget);

            // The input's script comes from ActionEditor, fed with the search role built by
            // UltraRole and the item's own script.
            vTag.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "search", true), vUltra, DataRow, BaseDetail);

            return DrawAppend(User, RunOption, vTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public override JsonList Options()
    {
        var vItem = ObjectHandler.BaseOptions();
        // Each entry pairs a setting name with its template text. The templates show false for
        // both icon switches, while Draw shows both icons outside grids when the attribute is
        // absent.
        vItem.Add("IsShowReset", "IsShowReset:=false");
        vItem.Add("IsShowSearch", "IsShowSearch:=false");
        vItem.Add("Ultra-Action", "Ultra-Action:=");

        return vItem;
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
