/*
 * Renders a text input with suggestion behaviour, in one of two layouts chosen from the item's
 * Type attribute. Platform emits an input whose ultra-* and suggest-* attributes carry target,
 * field, action and mode settings, plus an empty items container. Suggestion emits a similar input
 * and, when its own Type parse gives Suggestion, pre-renders the compiled collection as a list.
 * Draw then adds a reset icon as a child item when the field is editable. It passes the markup
 * through DrawAppend. Options extends the base options with a location entry.
 */
using System;
using System.Text;
using System.Web;
using TaldeVio.Core;
using SmartPlatform;

class HtmlTextSuggest : HtmlSelectBase
{
    public HtmlTextSuggest() : base()
    {
        _Id = (int)ComponentType.TextSuggest;
        _Name = ComponentType.TextSuggest.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/TextSuggest.png";
        // Platform and Suggestion are the two type names this component offers.
        _Types = new string[] { HtmlTextSuggestType.Platform.ToString(), HtmlTextSuggestType.Suggestion.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class
                    , ComponentAttribute.Readonly
                    , ComponentAttribute.Disable
                    , ComponentAttribute.Required
                    , ComponentAttribute.TabIndex
                    , ComponentAttribute.DataIndex
                    , ComponentAttribute.Placeholder
                    };
    }

    #region • Members •

    #region Draw
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlSuggestType Type = HtmlSuggestType.Platform;
        // Without a Type attribute, or with a value ToEnum cannot read, the Platform layout is
        // used, since Platform is passed as the fallback.
        if (Item.CheckAttribute(ItemAttribute.Type)) Type = Code.ToEnum<HtmlSuggestType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlSuggestType.Platform);

        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        ActionResult Result = new ActionResult(ResultType.Success);
        if (Type == HtmlSuggestType.Suggestion) Result.Append(Suggestion(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Name, Value));
        else Result.Append(Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Name, Value));

        bool IsShowReset = true;
        // The reset icon is shown by default; an IsShowReset attribute overrides this through
        // CheckBoolean.
        if (Item.CheckAttribute(ItemAttribute.IsShowReset)) IsShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));
        // The icon is added only when the item has no child items yet, and the field is neither
        // disabled nor read-only. Once added, GetItems is non-null, so redrawing the same item
        // does not add a second icon.
        if (Item.GetItems() == null & IsShowReset && !Item.ItemIsDisabled && !Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            Item.SetItems(new AdvObjectItems());
            using (AdvObjectItem Reset = new AdvObjectItem("Reset", ComponentType.Icon))
            {
                // The user's Reset title is the default label; a ResetTitle attribute replaces it.
                string ResetTitle = User.Title(Titles.Reset);
                if (Item.CheckAttribute(ItemAttribute.ResetTitle)) ResetTitle = Item.GetAttribute(ItemAttribute.ResetTitle);
                Reset.Title = new AdvObjectPart(ResetTitle);
                Reset.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
                Reset.Class.Append("sp-icon-clear");
                // The clear call names both the underscored and the plain input name, e.g. Name
                // "City" gives click(clear('_City|City')).
                Reset.Ultra = new HtmlUltra("click(clear('_" + Name + "|" + Name + "'))");
                Item.GetItems().Add(Reset);
            }
        }

        return DrawAppend(User, RunOption, Result.ToString(), Item, DrawOption, DataRow, BaseDetail);
    }

    private ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Name, string Value)
    {
        // The item's action is resolved against the current row and emitted below as ultra-action.
        StringBuilder Action = new StringBuilder(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));

        // Target and Field both default to the input name unless Ultra_Target or Ultra_Field
        // attributes override them.
        string Target = Name;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Target)) Target = Item.GetAttribute(ItemAttribute.Ultra_Target);

        string Field = Name;
        if (Item.CheckAttribute(ItemAttribute.Ultra_Field)) Field = Item.GetAttribute(ItemAttribute.Ultra_Field);

        // Read-only state decides below whether the input gets its editor ultra binding at all.
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);

        StringBuilder Functions = new StringBuilder();
        if (Item.Ultra != null) Functions.Append(Item.Ultra.ToString());
        if (Item.CheckAttribute(ItemAttribute.Ultra_Change))
        {
            if (!Functions.ToString().EndsWith(";")) Functions.Append(";");
            Functions.Append("change(run(" + Item.GetAttribute(ItemAttribute.Ultra_Change) + "));");
        }

        using (HtmlTag Html = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Html.Class.Append("sp-suggest");
            Html.Class.Append("sp-widget");
            Html.Class.Append("sp-f-widget");

            HtmlTagSingle Input = Html.AddSingle(Item.Id.ToString(), "input", "text");
            Input.Id = Name;
            Input.Class.Append("sp-suggest-input");
            Input.Class.Append("sp-f-suggest");
            if (!Item.Class.IsNullOrEmpty()) Input.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");
            // data-name is emitted only when Field differs from Name ignoring case.
            if (!string.Equals(Field, Name, StringComparison.OrdinalIgnoreCase)) Input.AddAttribute("data-name", Field);
            // Read-only inputs get no editor ultra binding, so they keep only their static
            // attributes.
            if (!ReadOnly) Input.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "textsuggest", true), "", DataRow, BaseDetail);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("ultra-action", Action.ToString());
            Input.AddAttribute("ultra-target", Target);
            Input.AddAttribute("ultra-field", Field);
            // The IsParent value is lowercased before being emitted as ultra-parent.
            if (Item.CheckAttribute(ItemAttribute.IsParent)) Input.AddAttribute("ultra-parent", Item.GetAttribute(User, RunOption, ItemAttribute.IsParent, DataRow, BaseDetail).ToLower());
            if (Item.CheckAttribute(ItemAttribute.IsSelectParent))
            {
                // A true IsSelectParent emits suggest-select="parent"; any other value emits
                // "note".
                if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute.IsSelectParent, DataRow, BaseDetail))) Input.AddAttribute("suggest-select", "parent");
                else Input.AddAttribute("suggest-select", "note");
            }
            if (Item.CheckAttribute(ItemAttribute.Attributes)) Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            // suggest-mode comes from the first present of SuggestMode, SelectMode and DropMode,
            // lowercased; e.g. SelectMode "Tree" with no SuggestMode gives suggest-mode="tree".
            if (Item.CheckAttribute(ItemAttribute.SuggestMode)) Input.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestMode, DataRow, BaseDetail).ToLower());
            else if (Item.CheckAttribute(ItemAttribute.SelectMode)) Input.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail).ToLower());
            else if (Item.CheckAttribute(ItemAttribute.DropMode)) Input.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail).ToLower());

            // This method puts no items in the container div it adds.
            HtmlTag Coll = Html.Add(Item.Id.ToString(), "div");
            Coll.Class.Append("sp-suggest-items");
            Coll.Class.Append("sp-widget-items");
            string SuggestLoad = "";
            if (Item.CheckAttribute(ItemAttribute.SuggestLoad))
            {
                SuggestLoad = Item.GetAttribute(User, RunOption, ItemAttribute.SuggestLoad, DataRow, BaseDetail);
                // suggest-load is added only when the SuggestLoad attribute exists.
                Input.AddAttribute("suggest-load", SuggestLoad);
            }
            return new ActionResult(Html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult Suggestion(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Name, string Value)
    {
        HtmlTextSuggestType Type = HtmlTextSuggestType.Platform;
        // This layout reads Type again as HtmlTextSuggestType; only a Suggestion result makes it
        // pre-render the list below.
        if (Item.CheckAttribute(ItemAttribute.Type)) Type = Code.ToEnum<HtmlTextSuggestType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTextSuggestType.Platform);

        using (HtmlTag Html = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Html.Class.Append("sp-d-suggest");
            Html.Class.Append("sp-widget");
            Html.Class.Append("sp-f-widget");

            string Target = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Target)) Target = Item.GetAttribute(ItemAttribute.Ultra_Target);

            string Field = Name;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Field)) Field = Item.GetAttribute(ItemAttribute.Ultra_Field);

            HtmlTagSingle Input = Html.AddSingle(Item.Id.ToString(), "input", "text");
            Input.Id = Name;
            Input.Class.Append("sp-f-suggest");
            if (!Item.Class.IsNullOrEmpty()) Input.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            string Ultra = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) Ultra = Item.Ultra.ToString();
            // Unlike Platform, the editor binding is attached whatever the read-only state, and it
            // is combined with the item's own Ultra text when present.
            Input.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "textsuggest", true), Ultra, DataRow, BaseDetail);
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");
            // Here Field and Name are compared case-sensitively, so "city" against "City" still
            // emits data-name.
            if (Field != Name) Input.AddAttribute("data-name", Field);
            Input.AddAttribute("ultra-target", Target);
            Input.AddAttribute("ultra-field", Field);
            Input.AddAttribute("value", Value);
            if (Item.CheckAttribute(ItemAttribute.Attributes)) Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            // Only SuggestMode is honoured here, and its value is emitted without lowercasing.
            if (Item.CheckAttribute(ItemAttribute.SuggestMode)) Input.AddAttribute("suggest-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SuggestMode, DataRow, BaseDetail));

            HtmlTag Coll = Html.Add(Item.Id.ToString(), "div");
            Coll.Class.Append("sp-widget-items");
            if (Type == HtmlTextSuggestType.Suggestion)
            {
                // CompileCollection also reports OnlyOne; when it is set, no list is rendered and
                // the wrapper gets the sp-f-warning class instead.
                using (JsonList Items = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out bool OnlyOne))
                {
                    if (OnlyOne)
                    {
                        Html.Class.Append("sp-f-warning");
                    }
                    else
                    {
                        // This local array, not the component's Attributes used above, holds the
                        // split attribute names, e.g. "code|label" gives ["code","label"]; it is
                        // empty without the attribute.
                        string[] Attributes = new string[0];
                        if (Item.CheckAttribute(ItemAttribute.Attributes)) Attributes = Item.GetAttribute(ItemAttribute.Attributes).Split("|");
                        HtmlTag Ul = Coll.Add(Item.Id.ToString(), "ul");
                        Ul.Class.Append("sp-list");
                        Ul.AddAttribute("ultra-role", "list");
                        Ul.AddAttribute("ultra-target", Name);
                        int i = 0;
                        // Each collection entry becomes one list item, numbered from 0 in order,
                        // and is given the current input value and the split attribute names.
                        foreach (JsonItem Value1 in Items) Ul.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Value1, Item.ItemName, i++, Value, Attributes, "sp-list", false, DataRow, BaseDetail));
                    }
                }
            }

            return new ActionResult(Html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    #endregion

    #region Options
    public override JsonList Options()
    {
        // The base options are extended with a location entry.
        JsonList Options = ObjectHandler.BaseOptions();
        Options.Add("location", "location:=search");
        return Options;
    }
    #endregion

    #region IDispose
    protected override void Dispose(bool disposing)
    {
        // The disposed flag lets the local block run at most once; base disposal is then invoked
        // on every call.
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
}
