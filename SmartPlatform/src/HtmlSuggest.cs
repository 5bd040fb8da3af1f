/// <summary>
/// Three suggest form components render the same two-input widget inside a div. A visible text
/// input with id "_" plus the item name carries the suggest action and its configuration
/// attributes. A hidden input whose id is the name itself carries the value and the compiled ultra
/// JSON. Each class builds a temporary inner item from the item's children, action and data, and
/// renders it through ElementCompiler.ParserObject. HtmlDataSuggest builds a Section and returns
/// the widget directly, while HtmlGridSuggest and HtmlMultiSuggest build a Grid and pass the widget
/// HTML through DrawAppend. Every Draw sends DrawLoading.None to DrawNone and every other loading
/// mode to DrawWeb.
/// </summary>
public class HtmlDataSuggest:HtmlSelectBase {
    /// <summary>
    /// Registers the id, name, form category, icon, the Platform and Suggestion types, and the
    /// attribute list that DrawWeb applies to the visible input. _ReadOnlyAttribute is not assigned
    /// here, so DrawWeb passes the value held by HtmlSelectBase.
    /// </summary>
    public HtmlDataSuggest() {
        _Id = (int)ComponentType.DataSuggest;
        _Name = ComponentType.DataSuggest.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/DataSuggest.png";
        _Types = new string[] { HtmlDataSuggestType.Platform.ToString(),
            HtmlDataSuggestType.Suggestion.ToString() };
        _Attributes = new ComponentAttribute[] 
            { 
                ComponentAttribute.Class,ComponentAttribute.Readonly,
                ComponentAttribute.Disable,ComponentAttribute.Required,
                ComponentAttribute.TabIndex,ComponentAttribute.DataIndex,
                ComponentAttribute.Placeholder
            };
    }

    /// <summary>
    /// Only DrawLoading.None takes the base DrawNone path; any other loading mode builds the full
    /// widget in DrawWeb.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption,
        AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.ItemLoading == DrawLoading.None)
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, 
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            Code.ToEnum<HtmlSuggestType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type,
                 DataRow, BaseDetail), HtmlSuggestType.Platform);
        }
        // The widget is disposed when the using block ends, after its Draw string has been
        // produced for the result.
        using (HtmlTag Widget = new HtmlTag(Item.Id.ToString(), "div")) {
            Widget.Class.Append("sp-suggest");
            Widget.Class.Append("sp-widget");
            Widget.Class.Append("sp-f-widget");
            HtmlClass TextClass = new HtmlClass("sp-f-text");
            if (!Item.Class.IsNullOrEmpty())
                TextClass.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, 
                    BaseDetail));
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            // ultra-target and ultra-field both default to the resolved name. The overrides are
            // read with the one-argument GetAttribute, whereas SuggestMode and SuggestLoad are
            // read with the row-aware overload that takes User, DataRow and BaseDetail.
            string Ultrattarget = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
                Ultrattarget = Item.GetAttribute(ItemAttribute.Ultra_Target);
            string UltraField = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
                UltraField = Item.GetAttribute(ItemAttribute.Ultra_Field);
            // The underscore prefix keeps the visible input's id distinct from the hidden input's.
            // For example, the name "City" gives a visible input "_City" and a hidden input
            // "City".
            HtmlTagSingle TextCode = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextCode.Id = "_" + Name;
            TextCode.Class.Append("sp-f-suggest");
            TextCode.Class.Append("sp-suggest-input");
            if (!Item.Class.IsNullOrEmpty())
                TextCode.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, 
                    BaseDetail));
            // The ultra data of the visible input comes from UltraRole with the "suggest" role,
            // passed through ActionEditor.
            TextCode.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item,
                DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
            // The component attribute list (class, readonly, disable, required, tab index, data
            // index, placeholder) is applied only to the visible input. The hidden input gets just
            // the fixed attributes set below.
            TextCode.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, 
                Attributes, _ReadOnlyAttribute, false);
            TextCode.AddAttribute("ultra-target", Ultrattarget);
            TextCode.AddAttribute("ultra-field", UltraField);
            // Both inputs start with the same Value, resolved once above.
            TextCode.AddAttribute("value", Value);
            // ultra-attributes, suggest-mode and suggest-load are emitted only when the item
            // defines the matching attribute, so an unset option adds nothing to the markup.
            if (Item.CheckAttribute(ItemAttribute.Attributes)) {
                TextCode.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestMode)) {
                TextCode.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, 
                    ItemAttribute.SuggestMode, DataRow, BaseDetail));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestLoad)) {
                TextCode.AddAttribute("suggest-load", Item.GetAttribute(User, RunOption,
                    ItemAttribute.SuggestLoad, DataRow, BaseDetail));
            }

            // The hidden input owns the plain name as its id and data-name. The sp-none class and
            // the inline display:none both keep it out of view.
            HtmlTagSingle TextValue = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextValue.Id = Name;
            TextValue.Class.Append("sp-none");
            // A null Item.Ultra compiles as an empty string, so the hidden input still gets an
            // ultra attribute.
            string UltraJson = string.Empty;
            if (Item.Ultra != null)
                UltraJson = Item.Ultra.ToString();
            TextValue.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, UltraJson,
                DataRow, BaseDetail));
            TextValue.Style.Append("display:none");
            TextValue.AddAttribute("data-name", Name);
            TextValue.AddAttribute("value", Value);
            TextValue.AddAttribute("data-type", "text");
            HtmlTag Sections = Widget.Add(Item.Id.ToString(), "div");
            Sections.Class.Append("sp-widget-items");
            // The inner item, named Name plus "Section", shares the outer item's children, action
            // and data. It is disposed as soon as its HTML has been appended.
            using (AdvObjectItem InsideItem = new AdvObjectItem(Name + "Section", ComponentType.Section))
            {
                InsideItem.Items = new AdvObjectItems(Item.GetItems());
                InsideItem.Action = Item.Action;
                InsideItem.Data = Item.Data;
                Sections.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, InsideItem, 
                    DrawOption, DataRow, BaseDetail));
            }
            // Unlike the grid and multi variants, the widget HTML is returned without going
            // through DrawAppend.
            return new ActionResult(Widget.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Starts from the base options and adds a location entry set to search.
    /// </summary>
    public override JsonList Options() {
        JsonList BaseParams = ObjectHandler.BaseOptions();
        BaseParams.Add("location", "location:=search");
        return BaseParams;
    }

    /// <summary>
    /// The disposed flag is set on the first call, and the base Dispose is called with true on
    /// every call.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            // Note disposing has been done.
            disposed = true;
        }
        // Call base class implementation.
        base.Dispose(true);
    }
}

/// <summary>
/// Builds the same two-input layout as HtmlDataSuggest, with three differences: the inner item is a
/// Grid, the visible input also gets a data-name, and the finished HTML passes through DrawAppend.
/// </summary>
public class HtmlGridSuggest:HtmlSelectBase {
    public HtmlGridSuggest() {
        _Id = (int)ComponentType.GridSuggest;
        _Name = ComponentType.GridSuggest.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/GridSuggest.png";
        _Types = new string[] { HtmlGridSuggestType.Platform.ToString(),
            HtmlGridSuggestType.Suggestion.ToString() };
        _Attributes = new ComponentAttribute[] 
            { 
                ComponentAttribute.Class,ComponentAttribute.Readonly,
                ComponentAttribute.Disable,ComponentAttribute.Required,
                ComponentAttribute.TabIndex,ComponentAttribute.DataIndex,
                ComponentAttribute.Placeholder
            };
    }

    /// <summary>
    /// DrawLoading.None goes to DrawNone, and any other loading mode goes to DrawWeb.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption,
        AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.ItemLoading == DrawLoading.None)
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, 
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            Code.ToEnum<HtmlSuggestType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type,
                 DataRow, BaseDetail), HtmlSuggestType.Platform);
        }
        using (HtmlTag Widget = new HtmlTag(Item.Id.ToString(), "div")) {
            // Both class names are appended as one space-separated string, and the sp-suggest
            // class that the data variant adds is absent.
            Widget.Class.Append("sp-widget sp-f-widget");
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            string Ultrattarget = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
                Ultrattarget = Item.GetAttribute(ItemAttribute.Ultra_Target);
            string UltraField = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
                UltraField = Item.GetAttribute(ItemAttribute.Ultra_Field);
            HtmlTagSingle TextCode = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextCode.Id = "_" + Name;
            TextCode.Class.Append("sp-f-suggest");
            if (!Item.Class.IsNullOrEmpty())
                TextCode.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, 
                    BaseDetail));
            TextCode.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item,
                DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
            TextCode.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, 
                Attributes, _ReadOnlyAttribute, false);
            // data-name is set on both inputs here, so both carry the same name, while their ids
            // differ by the leading underscore.
            TextCode.AddAttribute("data-name", Name);
            TextCode.AddAttribute("ultra-target", Ultrattarget);
            TextCode.AddAttribute("ultra-field", UltraField);
            TextCode.AddAttribute("value", Value);
            if (Item.CheckAttribute(ItemAttribute.Attributes)) {
                TextCode.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestMode)) {
                TextCode.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption,
                    ItemAttribute.SuggestMode, DataRow, BaseDetail));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestLoad)) {
                TextCode.AddAttribute("suggest-load", Item.GetAttribute(User, RunOption, 
                    ItemAttribute.SuggestLoad, DataRow, BaseDetail));
            }
            HtmlTagSingle TextValue = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextValue.Id = Name;
            TextValue.Class.Append("sp-none");
            string UltraJson = string.Empty;
            if (Item.Ultra != null)
                UltraJson = Item.Ultra.ToString();
            TextValue.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, UltraJson,
                DataRow, BaseDetail));
            TextValue.Style.Append("display:none");
            TextValue.AddAttribute("data-name", Name);
            TextValue.AddAttribute("value", Value);
            TextValue.AddAttribute("data-type", "text");
            HtmlTag Grids = Widget.Add(Item.Id.ToString(), "div");
            Grids.Class.Append("sp-widget-items");
            // The inner Grid, named Name plus "Grid", is given the outer item's children, action
            // and data. The HTML it parses to is appended to the widget's inner HTML.
            using (AdvObjectItem InsideItem = new AdvObjectItem(Name + "Grid", ComponentType.Grid))
            {
                InsideItem.Items = new AdvObjectItems(Item.GetItems());
                InsideItem.Action = Item.Action;
                InsideItem.Data = Item.Data;
                Widget.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, InsideItem, DrawOption,
                    DataRow, BaseDetail));
            }
            // DrawAppend receives the drawn widget HTML along with the item and row context, and
            // its result is what gets returned.
            return DrawAppend(User, RunOption, Widget.Draw(User, RunOption, DrawOption, DataRow,
                BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Same options as the other suggest components: the base options plus a location entry set to
    /// search.
    /// </summary>
    public override JsonList Options() {
        JsonList BaseParams = ObjectHandler.BaseOptions();
        BaseParams.Add("location", "location:=search");
        return BaseParams;
    }

    protected override void Dispose(bool disposing) {
        if (!disposed) {
            // Note disposing has been done.
            disposed = true;
        }
        // Call base class implementation.
        base.Dispose(true);
    }
}

/// <summary>
/// Renders the grid-backed suggest widget like HtmlGridSuggest. This class also declares the Input
/// model, and DrawWeb does not read the Type attribute first.
/// </summary>
public class HtmlMultiSuggest:HtmlSelectBase
{
    public HtmlMultiSuggest() {
        _Id = (int)ComponentType.MultiSuggest;
        _Name = ComponentType.MultiSuggest.ToString();
        _Category = ComponentCategory.Form;
        // Only this suggest component sets _Model, declaring itself an input component.
        _Model = ComponentModel.Input;
        _Icon = "/themes/base/images/elements/MultiSuggest.png";
        _Types = new string[] { HtmlMultiSuggestType.Platform.ToString(),
            HtmlMultiSuggestType.Suggestion.ToString() };
        _Attributes = new ComponentAttribute[] 
            { 
                ComponentAttribute.Class,ComponentAttribute.Readonly,
                ComponentAttribute.Disable,ComponentAttribute.Required,
                ComponentAttribute.TabIndex,ComponentAttribute.DataIndex,
                ComponentAttribute.Placeholder
            };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption,
        AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.ItemLoading == DrawLoading.None)
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Markup follows HtmlGridSuggest step by step: a visible input with the suggest action, a
    /// hidden input holding the value, and an inner Grid built from the item's children.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, 
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        using (HtmlTag Widget = new HtmlTag(Item.Id.ToString(), "div")) {
            Widget.Class.Append("sp-widget sp-f-widget");
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            string Ultrattarget = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
                Ultrattarget = Item.GetAttribute(ItemAttribute.Ultra_Target);
            string UltraField = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Field))
                UltraField = Item.GetAttribute(ItemAttribute.Ultra_Field);
            HtmlTagSingle TextCode = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextCode.Id = "_" + Name;
            TextCode.Class.Append("sp-f-suggest");
            if (!Item.Class.IsNullOrEmpty())
                TextCode.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, 
                    BaseDetail));
            TextCode.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item,
                DrawOption, DataRow, BaseDetail, "suggest", true), "", DataRow, BaseDetail);
            TextCode.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, 
                Attributes, _ReadOnlyAttribute, false);
            TextCode.AddAttribute("data-name", Name);
            TextCode.AddAttribute("ultra-target", Ultrattarget);
            TextCode.AddAttribute("ultra-field", UltraField);
            TextCode.AddAttribute("value", Value);
            if (Item.CheckAttribute(ItemAttribute.Attributes)) {
                TextCode.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestMode)) {
                TextCode.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption,
                    ItemAttribute.SuggestMode, DataRow, BaseDetail));
            }
            if (Item.CheckAttribute(ItemAttribute.SuggestLoad)) {
                TextCode.AddAttribute("suggest-load", Item.GetAttribute(User, RunOption, 
                    ItemAttribute.SuggestLoad, DataRow, BaseDetail));
            }
            // The hidden input keeps the plain name as id and data-name, so any code that finds
            // the field by name reaches this input rather than the "_" prefixed one.
            HtmlTagSingle TextValue = Widget.AddSingle(Item.Id.ToString(), "input", "text");
            TextValue.Id = Name;
            TextValue.Class.Append("sp-none");
            string UltraJson = string.Empty;
            if (Item.Ultra != null)
                UltraJson = Item.Ultra.ToString();
            TextValue.Ultra = Attribute("ultra", ShortCodes.Compile(User, RunOption, UltraJson,
                DataRow, BaseDetail));
            TextValue.Style.Append("display:none");
            TextValue.AddAttribute("data-name", Name);
            TextValue.AddAttribute("value", Value);
            TextValue.AddAttribute("data-type", "text");
            HtmlTag Grids = Widget.Add(Item.Id.ToString(), "div");
            Grids.Class.Append("sp-widget-items");
            using (AdvObjectItem InsideItem = new AdvObjectItem(Name + "Grid", ComponentType.Grid))
            {
                InsideItem.Items = new AdvObjectItems(Item.GetItems());
                InsideItem.Action = Item.Action;
                InsideItem.Data = Item.Data;
                Widget.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, InsideItem, DrawOption,
                    DataRow, BaseDetail));
            }
            // As in the grid variant, the widget HTML is passed to DrawAppend with the item and
            // row context.
            return DrawAppend(User, RunOption, Widget.Draw(User, RunOption, DrawOption, DataRow,
                BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public override JsonList Options()
    {
        JsonList BaseParams = ObjectHandler.BaseOptions();
        BaseParams.Add("location", "location:=search");
        return BaseParams;
    }

    /// <summary>
    /// The disposed flag is set on the first call, and the base Dispose is called with true every
    /// time.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
            // Note disposing has been done.
            disposed = true;
        // Call base class implementation.
        base.Dispose(true);
    }
}
