/*
 * Renders a form select component in several HTML shapes and also turns its value into a filter
 * condition. Draw either takes a lazy-loading route or falls through to DrawWeb. DrawWeb compiles
 * the option list, reads the type from the Type attribute and checks the current value against the
 * options, falling back to SelectIndex when the value is empty. For tree types it reshapes the
 * list and can add breadcrumb titles, then hands everything to one renderer per type. Each
 * renderer wraps the value either in a native select or in a hidden input beside a visible button
 * or text box and an item list. Condition repeats the same value resolution to produce a query
 * plus a readable title.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;

// Infrastructure



public class HtmlSelect : HtmlSelectBase
{
    /// <summary>
    /// Sets the component's registration data: the numeric id and the name both follow
    /// ComponentType.Select. The arrays below declare the type names, attribute kinds and events
    /// that belong to this element.
    /// </summary>
    public HtmlSelect()
        : base()
    {
        _Id = (int)ComponentType.Select;
        _Name = ComponentType.Select.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Select.png";

        // Eleven type names, each the enum member's own name. GetType matches the Type attribute
        // case-insensitively against the lowercase forms of most of these, and also accepts the
        // short aliases tree and multi.
        _Types = new string[] {
            HtmlSelectType.Normal.ToString(),
            HtmlSelectType.NormalTree.ToString(),
            HtmlSelectType.NormalMulti.ToString(),
            HtmlSelectType.DropDown.ToString(),
            HtmlSelectType.DropMulti.ToString(),
            HtmlSelectType.DropMultiTree.ToString(),
            HtmlSelectType.DropTree.ToString(),
            
            HtmlSelectType.Select.ToString(),
            HtmlSelectType.SelectMulti.ToString(),
            HtmlSelectType.SelectMultiTree.ToString(),
            HtmlSelectType.SelectTree.ToString()

        };

        // Attribute kinds declared for this element as a whole. The native select, the drop
        // button, the select text box and the multi search box all receive this full set through
        // AddAttribute. The outer divs and the hidden inputs of the custom variants get smaller
        // sets.
        _Attributes = new ComponentAttribute[]
        {
            ComponentAttribute.Class,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly,
            ComponentAttribute.Disable,
            ComponentAttribute.Required,
            ComponentAttribute.TabIndex,
            ComponentAttribute.DataIndex
        };

        // Only focus, blur and change are declared as events for this element.
        _Events = new ComponentEvent[]{
            
            ComponentEvent.Focus,
            ComponentEvent.Blur,
            ComponentEvent.Change
        };


        // HTML attribute name handed to every AddAttribute call below as the read-only marker. A
        // native select has no readonly attribute in HTML, so disabled is used.
        _ReadOnlyAttribute = "disabled";
    }

    #region Draw
    /// <summary>
    /// Redner Html Code For ObjectItem
    /// </summary>
    /// <param name="RunOption"></param>
    /// <param name="Item"></param>
    /// <param name="DrawOption"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns>String Value of Html Code For ObjectItem in RunOption</returns>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A list (ComponentType.List) of items with no data to choose from (the media manager's
        // button bar, a theme's detail) is a list of those items, each drawn with its action.
        if (Item.ElementId == (int)ComponentType.List && Item.GetItems() != null && Item.GetItems().Count > 0 && !Item.HasData())
            return SmartPlatform.Elements.getById((int)ComponentType.Division).Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        // Items that are loading under this DrawOption take the route named by ItemLoading.
        // Normal, or any value not listed, draws immediately through DrawWeb, as does every item
        // that is not loading.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.None:
                    return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After:
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Normal:
                default:
                    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Renders the select in full and owns Source. Source is disposed in the finally block after
    /// the chosen renderer and DrawAppend have used it, and also when one of them throws, so no
    /// renderer may keep a reference to it past this call. IsWaning is set by CompileCollection and
    /// is only forwarded; each renderer adds the sp-f-warning class when it is true.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        bool IsWaning = false;
        JsonList Source = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out IsWaning);
        try
        {
            // The type is resolved once here for value checking and for choosing the renderer. The
            // default branch below resolves it again before calling Normal.
            HtmlSelectType Type = GetType(User, RunOption, Item, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            string Title = "";
            // Only the three flat multi types are checked with CheckMultiValue. Every other type,
            // the tree multi types included, goes through CheckValue. Both also yield the Title
            // that the drop and select renderers show as visible text.
            if (Array.IndexOf(new HtmlSelectType[] { HtmlSelectType.NormalMulti, HtmlSelectType.DropMulti, HtmlSelectType.SelectMulti }, Type) == -1)
            {
                Value = CheckValue(Source, Value, out Title);
            }
            else
            {
                Value = CheckMultiValue(Source, Value, out Title);
            }


            // SelectIndex
            if (string.IsNullOrEmpty(Value) && Item.CheckAttribute(ItemAttribute.SelectIndex))
            {
                // Runs only when the stored value is empty and the item asks for a preselected
                // index. SelectIndex picks a value from Source, and that value is checked with
                // CheckValue even for multi types, which also replaces Title.
                string SIValue = SelectIndex(User, RunOption, Item, DataRow, BaseDetail, Source);
                if (!string.IsNullOrEmpty(SIValue))
                {
                    Value = CheckValue(Source, SIValue, out Title);
                }
            }

            // A resolved value is published into BaseDetail under the item's field name, and the
            // renderers and DrawAppend all receive that BaseDetail. An existing entry is never
            // overwritten, so a value already placed there by the caller or an earlier item wins.
            if (!string.IsNullOrEmpty(Value))
            {
                string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                if (BaseDetail == null)
                {
                    // The new JsonObject exists only for the rest of this call. Reassigning the
                    // parameter leaves the caller's variable null.
                    BaseDetail = new JsonObject();
                }

                if (BaseDetail[FieldName] == null)
                {
                    BaseDetail.Add(FieldName, Value);
                }
            }

            // Extra option attribute names come from the Attributes item attribute as a
            // pipe-separated list; for example color|price gives two names. With no such attribute
            // the array stays empty. The array is passed on to CreateAttribute and CreateLi.
            string[] Attributes = new string[] { };
            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Attributes = Item.GetAttribute(ItemAttribute.Attributes).Split("|");
            }

            // A non-empty Ultra_Map attribute switches on Breadcrumbs for the tree types and for
            // the default branch. Its text is only tested for emptiness and is not used otherwise.
            string Location = string.Empty;
            if (Item.CheckAttribute(ItemAttribute.Ultra_Map))
            {
                Location = Item.GetAttribute(ItemAttribute.Ultra_Map);
            }

            // Res collects the renderer's markup and is disposed when this block ends, after its
            // text has been handed to DrawAppend.
            using (ActionResult Res = new ActionResult())
            {
                switch (Type)
                {
                    case HtmlSelectType.DropDown:
                        Res.Append(DropDown(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    case HtmlSelectType.DropMulti:
                        Res.Append(DropMulti(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    // Tree types call DetailCompiler.ToTree on Source before breadcrumbs and
                    // rendering, so both of those steps see the list after ToTree has run.
                    case HtmlSelectType.DropTree:
                        DetailCompiler.ToTree(Source);
                        if (!string.IsNullOrEmpty(Location))
                        {
                            Breadcrumbs(Source, "");
                        }

                        Res.Append(DropTree(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    // DropMultiTree shares the DropTree renderer after the same tree preparation.
                    case HtmlSelectType.DropMultiTree:
                        DetailCompiler.ToTree(Source);
                        if (!string.IsNullOrEmpty(Location))
                        {
                            Breadcrumbs(Source, "");
                        }

                        Res.Append(DropTree(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    case HtmlSelectType.Select:
                        Res.Append(Select(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    case HtmlSelectType.SelectMulti:
                        Res.Append(SelectMulti(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    case HtmlSelectType.SelectTree:
                        DetailCompiler.ToTree(Source);
                        if (!string.IsNullOrEmpty(Location))
                        {
                            Breadcrumbs(Source, "");
                        }

                        Res.Append(SelectTree(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    // SelectMultiTree likewise shares the SelectTree renderer after the same tree
                    // preparation.
                    case HtmlSelectType.SelectMultiTree:
                        DetailCompiler.ToTree(Source);
                        if (!string.IsNullOrEmpty(Location))
                        {
                            Breadcrumbs(Source, "");
                        }

                        Res.Append(SelectTree(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, Value, Title, IsWaning));
                        break;
                    // Normal, NormalTree and NormalMulti land here. Only NormalTree goes through
                    // ToTree, but Breadcrumbs may run for all three when Ultra_Map is set. Normal
                    // tells NormalMulti apart through its Type argument.
                    default:
                        if (GetType(User, RunOption, Item, DataRow, BaseDetail) == HtmlSelectType.NormalTree)
                        {
                            DetailCompiler.ToTree(Source);
                        }

                        if (!string.IsNullOrEmpty(Location))
                        {
                            Breadcrumbs(Source, "");
                        }

                        Res.Append(Normal(User, RunOption, Item, DrawOption, Source, Attributes, DataRow, BaseDetail, GetType(User, RunOption, Item, DataRow, BaseDetail), Value, IsWaning));
                        break;
                }

                // DrawAppend receives the finished markup as one string, and its result is what
                // Draw returns.
                return DrawAppend(User, RunOption, Res.ToString(), Item, DrawOption, DataRow, BaseDetail);
            }
        }
        finally
        {
            Source?.Dispose();
        }
    }


    /// <summary>
    /// Get Type of Select 
    /// Normal or Tree Or Multi or Drop
    /// </summary>
    /// <param name="RunOption"></param>
    /// <param name="Item"></param>
    /// <param name="DataRow"></param>
    /// <returns></returns>
    private HtmlSelectType GetType(AdvUser User, RunOption RunOption, ObjectItem Item, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Without a Type attribute the element is always a plain Normal select.
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            string Check = Item.GetAttribute(ItemAttribute.Type);
            // A Type value that holds a short code is compiled first against the row and
            // BaseDetail, so the type can differ from row to row.
            if (Code.CheckShortCode(Check))
            {
                Check = ShortCodes.Compile(User, RunOption, Check, DataRow, BaseDetail);
            }

            // Matching lowercases the text first, so DropDown and dropdown are the same. Unknown
            // text such as list falls back to Normal rather than failing.
            switch (Check.ToLower())
            {
                case "tree":
                case "normaltree":
                    return HtmlSelectType.NormalTree;
                case "multi":
                case "normalmulti":
                    return HtmlSelectType.NormalMulti;
                // Drop Typr
                case "dropdown":
                    return HtmlSelectType.DropDown;
                case "dropmulti":
                    return HtmlSelectType.DropMulti;
                // Select Type
                case "select":
                    return HtmlSelectType.Select;
                case "selectmulti":
                    return HtmlSelectType.SelectMulti;

                case "droptree":
                    return HtmlSelectType.DropTree;
                case "selecttree":
                    return HtmlSelectType.SelectTree;
                case "normal":
                default:
                    return HtmlSelectType.Normal;
            }
        }
        else
        {
            return HtmlSelectType.Normal;
        }
    }

    /// <summary>
    /// Writes a _Title attribute on every item of the list, recursing into Items. A top-level item,
    /// reached with an empty BaseTitle, gets its own ToString text. A child gets the parent's
    /// Title, then " &gt; ", then its own Value; for example, a parent with Title Fruit and a child
    /// with Value Apple give the child "Fruit &gt; Apple". The prefix passed down is the parent's
    /// Title property, not the _Title just written, so a grandchild's _Title starts with its own
    /// parent's Title only.
    /// </summary>
    private void Breadcrumbs(JsonList Source, string BaseTitle)
    {
        if (Source != null && Source.Count > 0)
        {
            foreach (JsonItem Item in Source)
            {
                // If Value is null, the null-conditional keeps the concatenation from throwing,
                // and the title ends with the prefix and separator, as in "Fruit > ".
                if (!string.IsNullOrEmpty(BaseTitle))
                {
                    Item.AddAttribute("_Title", BaseTitle + " > " + Item.Value?.ToString());
                }
                else
                {
                    Item.AddAttribute("_Title", Item.ToString());
                }

                // Recursion stops at items whose Items is null. An empty but non-null Items list
                // is visited and simply adds nothing.
                if (Item.Items != null)
                {
                    Breadcrumbs(Item.Items, Item.Title);
                }
            }
        }
    }


    #region Element Sub Render

    /// <summary>
    /// Builds one option element for a leaf item. Its visible text is the item's ToString, while
    /// value and ultra-value both carry its Name, so the submitted value is the Name and not the
    /// displayed text. Base is the resolved value of the whole select, which may hold several
    /// comma-separated entries.
    /// </summary>
    private ActionResult CreateOption(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonItem Detail, string Base, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Li = new HtmlTag(Item.Id.ToString(), "option", ""))
        {
            string Title = Detail.ToString();
            string Value = Detail.Name;

            // Kind of Attribute
            Li.Attribute = CreateAttribute(User, RunOption, Attributes, Detail, DataRow, BaseDetail);

            // Icon
            string Icon = Detail.Attribute("Icon");
            // data-icon is written only when the item defines an Icon attribute.
            if (!string.IsNullOrEmpty(Icon))
            {
                Li.AddAttribute("data-icon", Icon);
            }

            // ultra-title is written only when the item has a Title. value and ultra-value are
            // always written, even when Name is null.
            if (!string.IsNullOrEmpty(Detail.Title))
            {
                Li.AddAttribute("ultra-title", Detail.Title);
            }

            Li.AddAttribute("ultra-value", Value);

            Li.AddAttribute("value", Value);

            // Preselection compares case-insensitively against the whole value and each of its
            // comma-separated entries, so an option whose Name is null is never marked selected.
            if (Value != null && (string.Equals(Value, Base, StringComparison.OrdinalIgnoreCase) || (Base != null && Base.Split(',').Any(Part => string.Equals(Value, Part.Trim(), StringComparison.OrdinalIgnoreCase)))))
            {
                // For example, Base "2, 5" marks the option named 5, because " 5" is trimmed
                // before comparing. Base "a" also marks an option named A. When Base is null no
                // option is marked.
                Li.AddAttribute("selected", "selected");
            }

            Li.InnerHtml.Append(Title);

            return new ActionResult(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Wraps an item that has children in an optgroup labelled with its ToString text. Each child
    /// is drawn recursively: a child with Items becomes a nested group, and any other child becomes
    /// an option checked against the same Value.
    /// </summary>
    private ActionResult CreateGroup(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonItem Parent, JsonList Options, string Value, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Li = new HtmlTag(Item.Id.ToString(), "optgroup", ""))
        {
            Li.AddAttribute("label", Parent.ToString());
            // Null or empty Options still produce an optgroup that carries only its label.
            if (Options != null && Options.Count > 0)
            {
                foreach (JsonItem Child in Options)
                {
                    if (Child.Items != null)
                    {
                        Li.InnerHtml.Append(CreateGroup(User, RunOption, Item, DrawOption, Child, Child.Items, Value, Attributes, DataRow, BaseDetail));
                    }
                    else
                    {
                        Li.InnerHtml.Append(CreateOption(User, RunOption, Item, DrawOption, Child, Value, Attributes, DataRow, BaseDetail));
                    }
                }
            }

            return new ActionResult(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion


    /// <summary>
    /// Create Condition
    /// </summary>
    /// <param name="RunOption"></param>
    /// <param name="Item"></param>
    /// <param name="DrawOption"></param>
    /// <returns></returns>
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Builds the filter condition for this item, or returns null. The option list is compiled
        // only when a stored value exists or SelectIndex may supply one, and it is disposed before
        // returning. The warning flag from CompileCollection is not used here.
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

        if (!string.IsNullOrEmpty(Value) || Item.CheckAttribute(ItemAttribute.SelectIndex))
        {
            using (JsonList Source = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out bool IsWaning))
            {
                // Same fallback as in DrawWeb: an empty value is replaced by the SelectIndex
                // choice after it passes CheckValue. The title that CheckValue yields is discarded
                // here.
                if (string.IsNullOrEmpty(Value) && Item.CheckAttribute(ItemAttribute.SelectIndex))
                {
                    string SIValue = SelectIndex(User, RunOption, Item, DataRow, BaseDetail, Source);
                    if (!string.IsNullOrEmpty(SIValue))
                    {
                        Value = CheckValue(Source, SIValue, out string Title2);
                    }
                }

                if (!string.IsNullOrEmpty(Value))
                {
                    // The readable text joins this item label, the word Code.ConditionTitle
                    // returns for "in", and the option titles.
                    string Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    string RealValue, Query;
                    JsonItem Selected;
                    HtmlSelectType Type = GetType(User, RunOption, Item, DataRow, BaseDetail);
                    switch (Type)
                    {
                        // The flat multi types filter with an IN clause over the comma-separated
                        // value, which SafeInList builds. The readable value lists each option
                        // found, each followed by " - ". For example, Value 3,7 with field Color,
                        // where Lookup finds Red and Blue, gives the query (Color in (3,7)) and
                        // the readable value "Red - Blue - ". Ids that Lookup cannot find are left
                        // out of the readable text but stay in the query.
                        case HtmlSelectType.NormalMulti:
                        case HtmlSelectType.DropMulti:
                        case HtmlSelectType.SelectMulti:
                            Query = "(" + Item.GetFieldName(User, RunOption, DataRow, BaseDetail) + " in (" + SafeInList(Value) + "))";
                            RealValue = "";
                            if (!string.IsNullOrEmpty(Value))
                            {
                                foreach (string ID in Value.Split(','))
                                {
                                    Selected = Source.Lookup(ID);
                                    if (Selected != null)
                                    {
                                        RealValue = RealValue + Selected.ToString() + " - ";
                                    }
                                }
                            }

                            break;
                        // All other types take their query text from ConditionQuery. The readable
                        // value is the matching option's title, or the raw value when Lookup finds
                        // no option.
                        default:
                            Query = ConditionQuery(User, RunOption, Item, Value, DataRow, BaseDetail);
                            RealValue = Value;
                            Selected = Source.Lookup(Value);
                            if (Selected != null)
                            {
                                RealValue = Selected.ToString();
                            }

                            break;
                    }

                    // The condition carries the query, a name=value pair such as Color=3,7, the
                    // readable text, the raw value and the string "and".
                    return new AdvObjectCondition(Item, Query, Name + "=" + Value, Title + " " + Code.ConditionTitle(User, "in") + " " + RealValue, Value, "and");
                }
                else
                {
                    // Reached when SelectIndex was requested but yielded no usable value.
                    return null;
                }
            }
        }
        else
        {
            // There is neither a stored value nor a SelectIndex request, so there is nothing to
            // filter on.
            return null;
        }
    }

    /// <summary>
    /// Build a safe list for an "in" clause: numbers stay as they are, other values are quoted
    /// </summary>
    private static string SafeInList(string Value)
    {
        // Each comma-separated part is trimmed first. A part that parses as an invariant-culture
        // decimal, with optional sign and decimal point, is emitted bare. Any other part is
        // wrapped in single quotes with its inner quotes doubled. For example, "12, abc, it's"
        // gives 12,'abc','it''s', and the empty middle part of "1,,2" gives 1,'',2.
        List<string> Parts = new List<string>();
        foreach (string Part in Value.Split(','))
        {
            string Trimmed = Part.Trim();
            if (decimal.TryParse(Trimmed, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal Number))
            {
                // The trimmed text is emitted, not the parsed number, so 1.50 stays 1.50 instead
                // of being reformatted.
                Parts.Add(Trimmed);
            }
            else
            {
                Parts.Add("'" + Trimmed.Replace("'", "''") + "'");
            }
        }
        return string.Join(",", Parts);
    }

    /// <summary>
    /// Returns the ultra-select attribute text, leading space included, that each renderer places
    /// at the start of its Attribute string. The value is HTML-encoded, so a"b becomes
    /// a&amp;quot;b. Drawing in a row never gets this attribute. An explicit UltraSelect attribute
    /// decides through its boolean value. Without it, the attribute is emitted only for editable
    /// items outside Edit form mode.
    /// </summary>
    private string SelectUltra(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        if (DrawOption.Position == DrawPosition.Row)
        {
            return string.Empty;
        }
        else
        {
            if (Item.CheckAttribute(ItemAttribute.UltraSelect))
            {
                if (Code.CheckBoolean(Item.GetAttribute(ItemAttribute.UltraSelect)))
                {
                    return " ultra-select=\"" + WebUtility.HtmlEncode(Value) + "\"";
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                if (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    if (RunOption.FormMode != FormMode.Edit)
                    {
                        return " ultra-select=\"" + WebUtility.HtmlEncode(Value) + "\"";
                    }
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Normal Html Select
    /// </summary>
    /// <param name="RunOption"></param>
    /// <param name="Item"></param>
    /// <param name="Data"></param>
    /// <param name="DataRow"></param>
    /// <param name="Type"></param>
    /// <param name="Value"></param>
    /// <returns></returns>
    private ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, HtmlSelectType Type, string Value, bool Warning)
    {
        // Renders a native select whose id and data-name are the item name and whose data-default
        // repeats the value resolved in DrawWeb, including any SelectIndex fallback. Options come
        // straight from Data: items with children become optgroups through CreateGroup, and the
        // rest become options through CreateOption, each checked against Value. Unlike the custom
        // variants, options are listed even for read-only items, and the editor data is set
        // whatever the read-only state.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        using (HtmlTag Select = new HtmlTag(Item.Id.ToString(), "select", ""))
        {
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Select.Id = Name;

            // Class
            Select.Class.Append("sp-f-select");

            // Item classes may contain short codes, so they are compiled against the row before
            // being appended.
            if (!Item.Class.IsNullOrEmpty())
            {
                Select.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            if (Warning)
            {
                Select.Class.Append("sp-f-warning");
            }

            Select.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            
            Select.AddAttribute("data-Type", "select");
            Select.AddAttribute("data-name", Name);
            Select.AddAttribute("data-default", Value);
            Select.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            // data-role comes from UltraRole only for editable items; a read-only select gets no
            // role.
            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    Select.AddAttribute("data-role", UltraRole);
                }
            }

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Select.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            // Assignment rather than append: the ultra-select text opens Attribute, and
            // CreateAttribute's output for the extra attribute names is appended after it.
            Select.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Select.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            // Only NormalMulti becomes a multiple select. NormalTree stays single-choice and shows
            // its nesting through optgroups for items that have children.
            if (Type == HtmlSelectType.NormalMulti)
            {
                Select.AddAttribute("multiple", "multiple");
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Select.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            // The onchange handler is written as one preformatted attribute string under an empty
            // attribute name.
            if (Item.CheckEvent(ObjectEvent.OnChange))
            {
                Select.AddAttribute("", "onchange=\"" + Item.GetEvent(ItemEvent.OnChange)?.ToString() + "\"");
            }

            // ultra-data
            string Ultra = string.Empty;
            if (Item.Ultra != null)
            {
                Ultra = Item.Ultra.ToString();
            }
            // ActionEditor receives the item's Ultra text, which is empty when Ultra is null, and
            // the same role string used for data-role, computed again here.
            Select.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);

            // Null or empty Data leaves the select with no options at all.
            if (Data != null && Data.Count > 0)
            {
                foreach (JsonItem Detail in Data)
                {
                    if (Detail.Items != null)
                    {
                        Select.InnerHtml.Append(CreateGroup(User, RunOption, Item, DrawOption, Detail, Detail.Items, Value, Attributes, DataRow, BaseDetail));
                    }
                    else
                    {
                        Select.InnerHtml.Append(CreateOption(User, RunOption, Item, DrawOption, Detail, Value, Attributes, DataRow, BaseDetail));
                    }
                }
            }

            return new ActionResult(Select.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult DropDown(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Renders a custom dropdown inside a div.sp-drop with three parts. A hidden input carries
        // the value under the item name. A span button with id "_" plus the name shows Title. A
        // div.sp-drop-items holds a ul whose ultra-data points back at the name. The button's
        // data-target and the outer div's ultra-target both name the hidden input, which ties the
        // parts together by id. Read-only items keep the value and title but get no editor data,
        // no role and an empty list.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        // The outer div takes only class, style and read-only attributes. The hidden input below
        // takes read-only, disable and required, and the button takes the element's full attribute
        // set.
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Drop.Class.Append("sp-drop sp-f-drop");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "dropdown");

            // DropMode wins over SelectMode when both are set. Either one is compiled against the
            // row and ends up in the same drop-mode attribute.
            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }

            Drop.AddAttribute("ultra-target", Name);

            // Focus_Visible is copied as written, without the row-aware overload that DropMode and
            // SelectMode use.
            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            // The hidden input holds the value that is submitted. Its id is the item name, which
            // is how the button, the list and the outer div refer to it.
            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            // ultra-data
            if (!IsReadOnly)
            {
                // Editor data is attached only to editable items. A read-only dropdown carries its
                // value without it.
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }
                
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);


            // As in Normal, the ultra-select text starts Attribute, and CreateAttribute's output
            // is appended after it.
            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            HtmlTag Button = Drop.Add(Item.Id.ToString(), "span");
            Button.Id = "_" + Name;
            Button.Class.Append("sp-drop-button");
            Button.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            Button.AddAttribute("data-target", Name);
            // Title, from CheckValue in DrawWeb, is the visible text of the closed dropdown.
            Button.InnerHtml.Append(Title);


            // UltraRole
            if (!IsReadOnly)
            {
                // DropDown stores the role in data-role, while the tree, multi and select variants
                // store it in ultra-role.
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    Button.AddAttribute("data-role", UltraRole);
                }
            }

            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-drop-items");

            // The ul's ultra-data repeats the hidden input's id.
            HtmlTag OptionList = DroDropItems.Add(Item.Id.ToString(), "ul");
            OptionList.AddAttribute("ultra-data", Name);

            if (!IsReadOnly)
            {
                // Each top-level item becomes an li through CreateLi, with a running index that
                // starts at 0 and the sp-drop prefix. false is passed here where the multi
                // variants pass true.
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-drop", false, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult DropTree(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Same structure as DropDown, with two differences: the list ul is marked sp-tree, and the
        // button's role goes into ultra-role. Data has already gone through ToTree in DrawWeb, and
        // this loop passes only its top-level entries to CreateLi.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Drop.Class.Append("sp-drop sp-f-drop");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "dropdown");

            Drop.AddAttribute("ultra-target", Name);

            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            // ultra-data
            if (!IsReadOnly)
            {
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }
            
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);

            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            HtmlTag Button = Drop.Add(Item.Id.ToString(), "span");
            Button.Id = "_" + Name;
            Button.Class.Append("sp-drop-button");
            Button.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            Button.AddAttribute("data-target", Name);


            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    Button.AddAttribute("ultra-role", UltraRole);
                }
            }

            Button.InnerHtml.Append(Title);

            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-drop-items");

            HtmlTag OptionList = DroDropItems.Add(Item.Id.ToString(), "ul");
            // sp-tree is the only class difference from DropDown's list.
            OptionList.Class.Append("sp-tree");
            OptionList.AddAttribute("ultra-data", Name);

            if (!IsReadOnly)
            {
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-drop", false, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult DropMulti(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Multi-choice dropdown, built like DropDown with these differences. The outer div's
        // ultra-role is dropmulti, and the button has no id. Editable items get a search text box
        // inside the item panel, and the list sits in an extra div.sp-drop-list. CreateLi receives
        // true here.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Drop.Class.Append("sp-drop sp-f-drop");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "dropmulti");

            Drop.AddAttribute("ultra-target", Name);

            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("drop-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            // ultra-data
            if (!IsReadOnly)
            {
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }
                
         
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);


            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            HtmlTag Button = Drop.Add(Item.Id.ToString(), "span");
            Button.Class.Append("sp-drop-button");
            Button.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            Button.AddAttribute("data-target", Name);
            Button.InnerHtml.Append(Title);

            // UltraRole
            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    Button.AddAttribute("ultra-role", UltraRole);
                }
            }


            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-drop-items");

            if (!IsReadOnly)
            {
                // The search box takes the "_" plus name id that DropDown gives to its button. Its
                // ultra-data attribute is present but empty, and the whole box is left out for
                // read-only items.
                HtmlTag Search = DroDropItems.Add(Item.Id.ToString(), "div");
                Search.Class.Append("sp-drop-search");

                HtmlTagSingle SearchText = Search.AddSingle(Item.Id.ToString(), "input", "textbox");
                SearchText.Id = "_" + Name;
                SearchText.Class.Append("sp-drop-text");
                SearchText.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
                SearchText.AddAttribute("data-target", Name);
                SearchText.AddAttribute("ultra-data", "");
            }

            HtmlTag DropList = DroDropItems.Add(Item.Id.ToString(), "div");
            DropList.Class.Append("sp-drop-list");
            HtmlTag OptionList = DropList.Add(Item.Id.ToString(), "ul");
            OptionList.AddAttribute("ultra-data", Name);

            if (!IsReadOnly)
            {
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-drop", true, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult Select(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Combobox-style renderer inside a div.sp-select. It holds a hidden value input, a visible
        // text input with id "_" plus the name, an icon i with id "icon-" plus the name, and a
        // div.sp-select-items list. It mirrors DropDown but writes select-mode instead of
        // drop-mode, and it can add data-select from the Data_Select attribute.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            // Two Append calls give the same classes that the other select variants add in one
            // string.
            Drop.Class.Append("sp-select");
            Drop.Class.Append("sp-f-select");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "select");

            Drop.AddAttribute("ultra-target", Name);

            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }


            // Data_Select is read only by the three select-style renderers; the drop variants
            // ignore it.
            if (Item.CheckAttribute(ItemAttribute.Data_Select))
            {
                Drop.AddAttribute("data-select", Item.GetAttribute(User, RunOption, ItemAttribute.Data_Select, DataRow, BaseDetail));
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            // ultra-data
            if (!IsReadOnly)
            {
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }

            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);


            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            // The visible text input shows Title as its value, while the hidden input beside it
            // carries the real value. Their ids differ only by the leading underscore.
            HtmlTagSingle SLInput = Drop.AddSingle(Item.Id.ToString(), "input", "text");
            SLInput.Id = "_" + Name;
            SLInput.Class.Append("sp-select-input");
            SLInput.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            SLInput.AddAttribute("data-target", Name);
            SLInput.AddAttribute("value", Title);
            SLInput.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));


            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    SLInput.AddAttribute("ultra-role", UltraRole);
                }
            }

            HtmlTag Icon = Drop.Add(Item.Id.ToString(), "i");
            Icon.Class.Append("sp-select-icon");
            Icon.Id = "icon-" + Name;

            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-select-items");

            HtmlTag OptionList = DroDropItems.Add(Item.Id.ToString(), "ul");
            OptionList.Class.Append("sp-select-list");
            OptionList.AddAttribute("ultra-data", Name);

            // Read-only items get an empty list. Editable ones get one li per top-level item with
            // the sp-select prefix and false.
            if (!IsReadOnly)
            {
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-select", false, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult SelectMulti(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Same layout as Select with two differences. The outer div's ultra-role is selectmulti,
        // and the ul lacks the sp-select-list class. Like DropMulti, CreateLi receives true, but
        // no separate search box is added.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Drop.Class.Append("sp-select sp-f-select");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "selectmulti");

            Drop.AddAttribute("ultra-target", Name);

            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }

            if (Item.CheckAttribute(ItemAttribute.Data_Select))
            {
                Drop.AddAttribute("data-select", Item.GetAttribute(User, RunOption, ItemAttribute.Data_Select, DataRow, BaseDetail));
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            // ultra-data
            if (!IsReadOnly)
            {
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }
               
          
            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);
            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            HtmlTagSingle SLInput = Drop.AddSingle(Item.Id.ToString(), "input", "text");
            SLInput.Id = "_" + Name;
            SLInput.Class.Append("sp-select-input");
            SLInput.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            SLInput.AddAttribute("data-target", Name);
            SLInput.AddAttribute("value", Title);
            SLInput.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    SLInput.AddAttribute("ultra-role", UltraRole);
                }
            }

            HtmlTag Icon = Drop.Add(Item.Id.ToString(), "i");
            Icon.Class.Append("sp-select-icon");
            Icon.Id = "icon-" + Name;

            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-select-items");
            // Only the ultra-data link to the hidden input is set on this list; no class is added.
            HtmlTag OptionList = DroDropItems.Add(Item.Id.ToString(), "ul");
            OptionList.AddAttribute("ultra-data", Name);

            if (!IsReadOnly)
            {
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-select", true, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private ActionResult SelectTree(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Title, bool Warning)
    {
        // Select layout for tree data. The outer div keeps ultra-role select, and the list ul
        // carries both sp-tree and sp-select-list. SelectMultiTree is drawn by this same method,
        // and CreateLi still receives false.
        bool IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        ComponentAttribute[] DropAttributes = new ComponentAttribute[] {
            ComponentAttribute.Class ,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly
        };
        using (HtmlTag Drop = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            Drop.Class.Append("sp-select sp-f-select");

            if (!Item.Class.IsNullOrEmpty())
            {
                Drop.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Warning)
            {
                Drop.Class.Append("sp-f-warning");
            }
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Drop.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, DropAttributes, _ReadOnlyAttribute);
            Drop.AddAttribute("ultra-role", "select");

            Drop.AddAttribute("ultra-target", Name);

            if (Item.CheckAttribute(ItemAttribute.DropMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.DropMode, DataRow, BaseDetail));
            }
            else if (Item.CheckAttribute(ItemAttribute.SelectMode))
            {
                Drop.AddAttribute("select-mode", Item.GetAttribute(User, RunOption, ItemAttribute.SelectMode, DataRow, BaseDetail));
            }


            if (Item.CheckAttribute(ItemAttribute.Data_Select))
            {
                Drop.AddAttribute("data-select", Item.GetAttribute(User, RunOption, ItemAttribute.Data_Select, DataRow, BaseDetail));
            }

            if (!string.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.Focus_Visible)))
            {
                Drop.AddAttribute("focus-visible", Item.GetAttribute(ItemAttribute.Focus_Visible));
            }

            ComponentAttribute[] ReadonlyAttributes = new ComponentAttribute[] {
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required
            };

            HtmlTagSingle Input = Drop.AddSingle(Item.Id.ToString(), "input", "hidden");
            Input.Id = Name;

            if (!IsReadOnly)
            {
                string Ultra = string.Empty;
                if (Item.Ultra != null)
                {
                    Ultra = Item.Ultra.ToString();
                }
                Input.Ultra = ActionEditor(User, RunOption, Item, "", Ultra, DataRow, BaseDetail);
            }
                

            Input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ReadonlyAttributes, _ReadOnlyAttribute);
            Input.AddAttribute("data-name", Name);
            Input.AddAttribute("value", Value);
            Input.AddAttribute("data-default", Value);

            Input.Attribute = SelectUltra(User, RunOption, Item, DrawOption, Data, DataRow, BaseDetail, Value);

            // Kind of Attribute
            Input.Attribute += CreateAttribute(User, RunOption, Attributes, DataRow, BaseDetail);

            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                Input.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            HtmlTagSingle SLInput = Drop.AddSingle(Item.Id.ToString(), "input", "text");
            SLInput.Id = "_" + Name;
            SLInput.Class.Append("sp-select-input");
            SLInput.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            SLInput.AddAttribute("data-target", Name);
            SLInput.AddAttribute("value", Title);
            SLInput.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            if (!IsReadOnly)
            {
                string UltraRole = this.UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", false);
                if (!string.IsNullOrEmpty(UltraRole))
                {
                    SLInput.AddAttribute("ultra-role", UltraRole);
                }
            }

            HtmlTag Icon = Drop.Add(Item.Id.ToString(), "i");
            Icon.Class.Append("sp-select-icon");
            Icon.Id = "icon-" + Name;

            // Drop Items
            HtmlTag DroDropItems = Drop.Add(Item.Id.ToString(), "div");
            DroDropItems.Class.Append("sp-select-items");

            HtmlTag OptionList = DroDropItems.Add(Item.Id.ToString(), "ul");
            // Both classes are appended in one string, combining the tree marker with the select
            // list style.
            OptionList.Class.Append("sp-tree sp-select-list");
            OptionList.AddAttribute("ultra-data", Name);

            if (!IsReadOnly)
            {
                int Index = 0;
                foreach (JsonItem Detail in Data)
                {
                    OptionList.InnerHtml.Append(CreateLi(User, RunOption, Item, DrawOption, Detail, Item.ItemName, Index++, Value, Attributes, "sp-select", false, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Drop.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion

    /// <summary>
    /// Render And Show Options For rParameter
    /// </summary>
    public override JsonList Options()
    {
        // Extends the shared base option list with five select-specific entries. Each entry pairs
        // an option name with a hint or a template such as EmptyTitle:=;.
        JsonList Result = ObjectHandler.BaseOptions();
        Result.Add("EmptyOption", "Show three Step checkbox");
        Result.Add("EmptyTitle", "EmptyTitle:=;");
        Result.Add("EmptyValue", "EmptyValue:=;");
        Result.Add("SelectIndex", "Select Index of List when Value Is empty");
        Result.Add("location", "location:=search");
        return Result;
    }

    #region  IDisposable Support

    protected override void Dispose(bool disposing)
    {
        // Sets the disposed flag on the first call; the base Dispose is invoked on every call.
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
