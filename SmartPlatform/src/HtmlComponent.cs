/*
 * Wraps a stored element definition (AdvObjectElement) as a drawable component. The constructor
 * copies the definition's name, icon and category and offsets its id. Draw optionally runs the
 * definition's OnDraw script, then builds a div and takes the definition's child items. It pushes
 * the base item's id, flags and opted-in attributes, properties, hints and events into those
 * children with AttachItem, and compiles them as sub-items. While they compile, RunOption.ItemRoot
 * points at the base item. AttachItem recurses so nested children inherit from the same base item.
 */
using System;
using SmartPlatform;

public class HtmlComponent : ComponentElement
{
    #region -> Constructors <-

    /// <summary>
    /// Set once by the constructor and read by Draw; Draw dereferences it without a null check, so
    /// a component needs a real element.
    /// </summary>
    private AdvObjectElement Component = null;
    public HtmlComponent(AdvUser User, RunOption RunOption, AdvObjectElement Element)
        : base()
    {
        Component = Element;
        // Offsets the stored element id, e.g. ObjectElementId 25 gives component id 1025.
        _Id = 1000 + Component.ObjectElementId;
        _Name = Component.ElementName;
        _Icon = Component.ElementIcon;
        // Only the Form and Page category numbers are mapped; any other value leaves _Category as
        // the base constructor set it.
        switch (Component.ElementCategory)
        {
            case (int)ComponentCategory.Form: _Category = ComponentCategory.Form; break;
            case (int)ComponentCategory.Page: _Category = ComponentCategory.Page; break;
        }
        _Attributes = new ComponentAttribute[] {  ComponentAttribute.Class
                                                 , ComponentAttribute.Disable
                                                 , ComponentAttribute.Required
                                                 , ComponentAttribute.TabIndex
                                                 };
    }
    #endregion

    #region -> Methods <-

    #region Dispose
    #region IDispose
    /// <summary>
    /// As an object, the system is discarded
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
            }

            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
    #endregion

    #region Draw
    /// <summary>
    /// create object
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (!string.IsNullOrEmpty(Component.ElementOnDraw))
        {
            // The OnDraw script is parsed once and cached on the item; later draws of the same
            // item reuse the parsed form, but it is compiled again against each DataRow.
            if (Item.UltraItems == null) Item.UltraItems = UltraCompiler.ParserFunction(User, RunOption, Component.ElementOnDraw);
            UltraCompiler.CompileFunction(User, RunOption, null, null, Item.UltraItems, DataRow, BaseDetail);
        }

        // With no ElementClass the wrapper div gets the default class sp-r; otherwise the compiled
        // ElementClass replaces it.
        using (HtmlTag Html = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            // Create tag
            if (!string.IsNullOrEmpty(Component.ElementClass)) Html.Class.Append(ShortCodes.Compile(User, RunOption, Component.ElementClass, DataRow, BaseDetail));
            else Html.Class.Append("sp-r");
            Html.AddAttribute("Base", Component.ElementName);
            // Call each element
            using (AdvObjectItems Items = new AdvObjectItems(Component.Items))
            {
                // Children must receive the base item's id and flags before compiling, or they
                // render with their own stored values.
                AttachItem(User, RunOption, Item, Items);
                // ItemRoot points at this item only while the children compile and is reset to
                // null right after.
                RunOption.ItemRoot = Item;
                // A new DrawOption built from the caller's carries the Sub type for the children,
                // while the outer Html.Draw below still receives the caller's DrawOption.
                using (DrawOption Option = new DrawOption(DrawOption))
                {
                    Option.Type = DrawType.Sub;
                    Html.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, Option, DataRow, BaseDetail));
                }
                RunOption.ItemRoot = null;
            }

            return DrawAppend(User, RunOption, Html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }
    #endregion

    #region Attaches
    /// <summary>
    /// Every item, at every depth, gets the base item's Id and its read-only, disabled and required
    /// flags. Attributes, properties, hints and events are copied only into items that opt in with
    /// their Base marker.
    /// </summary>
    public static void AttachItem(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems ObjectItems)
    {
        foreach (ObjectItem Item in ObjectItems)
        {
            Item.Id = BaseItem.Id;
            Item.ItemIsReadOnly = BaseItem.ItemIsReadOnly;
            Item.ItemIsDisabled = BaseItem.ItemIsDisabled;
            Item.ItemIsRequired = BaseItem.ItemIsRequired;

            if (Code.CheckShortCode(Item.ItemName)) Item.ItemName = Item.ItemName;
            if (Code.CheckShortCode(Item.FieldName)) Item.FieldName = Item.FieldName;
            // Title and Class are rebuilt from their string form when that form holds a short
            // code.
            if (Code.CheckShortCode(Item.Title.ToString())) Item.Title = new AdvObjectPart(Item.Title.ToString());
            if (Code.CheckShortCode(Item.Class.ToString())) Item.Class = new HtmlClass(Item.Class.ToString());
            if (Code.CheckShortCode(Item.Value.ToString())) Item.Value = Item.Value;
            if (Code.CheckShortCode(Item.Action.ToString())) Item.Action = Item.Action;
            if (Code.CheckShortCode(Item.ItemPlaceHolder.ToString())) Item.ItemPlaceHolder = Item.ItemPlaceHolder;
            if (Code.CheckShortCode(Item.ItemValidate.ToString())) Item.ItemValidate = Item.ItemValidate;
            if (Code.CheckShortCode(Item.ItemVisible.ToString())) Item.ItemVisible = Item.ItemVisible;
            if (Code.CheckShortCode(Item.ItemShow.ToString())) Item.ItemShow = Item.ItemShow;
            if (Code.CheckShortCode(Item.ItemReadOnly.ToString())) Item.ItemReadOnly = Item.ItemReadOnly;
            if (Code.CheckShortCode(Item.ItemExist.ToString())) Item.ItemExist = Item.ItemExist;

            if (Item.CheckAttribute(ItemAttribute.Base) && BaseItem.Attributes != null)
            {
                foreach (JsonItem Property in BaseItem.Attributes)
                {
                    // ColCount is never inherited, compared case-insensitively, so "colcount" is
                    // skipped too; other names overwrite any value the child already has.
                    if (!string.Equals(Property.Name, ItemAttribute.ColCount.ToString(), StringComparison.OrdinalIgnoreCase)) 
                    {
                        Item.Attributes.AddReplace(Property.Name, BaseItem.Attributes[Property.Name]);
                    }
                }
                // Data index and tab index come along only when the attribute opt-in is present.
                Item.ItemDataIndex = BaseItem.ItemDataIndex;
                Item.ItemTabIndex = BaseItem.ItemTabIndex;
            }

            if (Item.CheckProperty(ItemAttribute.Base) && BaseItem.Properties != null)
            {
                foreach (string Property in BaseItem.Properties)
                {
                    if (!string.Equals(Property, ItemAttribute.ColCount.ToString(), StringComparison.OrdinalIgnoreCase)) 
                    {
                        Item.Properties.AddReplace(Property, BaseItem.Properties[Property]);
                    }
                }
            }

            if (Item.CheckHint("Base") && BaseItem.Hint != null)
            {
                foreach (string Property in BaseItem.Hint) Item.Hint.AddReplace(Property, BaseItem.Hint[Property]);
            }

            if (Item.CheckEvent(ObjectEvent.Base) && BaseItem.GetEvents() != null)
            {
                foreach (AdvObjectEvent E in BaseItem.GetEvents()) Item.AddReplaceEvent(E);
            }

            if (Item.Ultra != null && Code.CheckShortCode(Item.Ultra.ToString())) Item.Ultra = new HtmlUltra(Item.Ultra.ToString());

            // Recursion passes the same BaseItem, so grandchildren inherit from the top item
            // rather than from their parent.
            if (Item.GetItems() != null) AttachItem(User, RunOption, BaseItem, Item.GetItems());
        }
    }
    #endregion

    #region Options
    public override JsonList Options()
    {
        // This component contributes no options.
        return new JsonArray();
    }
    #endregion

    #endregion
}
