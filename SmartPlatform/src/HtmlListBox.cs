/*
 * Renders a list-box form component as HTML in one of eight layouts, and turns its selected value
 * into a filter condition. Draw routes by the item's loading mode, and its immediate path,
 * DrawWeb, does the rest of the drawing work. DrawWeb compiles the option collection and resolves
 * the selected value, falling back to a configured select index when the value is empty. It then
 * reads the Type attribute and hands everything to one layout builder. Each collection entry's
 * Name is the option value and its string form is the visible text; single-select layouts compare
 * the value exactly, while multi-select layouts split it on commas.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

/// <summary>
/// List-box component. Every layout builder below follows the same pattern: a "list" wrapper tag
/// whose id is "div" plus the item name, a hidden input (the IconList, IconLabel and multi layouts
/// also add a hidden input) whose id is the item name and whose value attribute carries the
/// selection, and a ul with one li per entry.
/// </summary>
public class HtmlListBox : HtmlSelectBase
{
    /// <summary>
    /// Fills the descriptive fields for this component. The numeric id and the name both come from
    /// ComponentType.ListBox, so they stay in step with that enum member.
    /// </summary>
    public HtmlListBox()
    {
        _Id = (int)ComponentType.ListBox;
        _Name = ComponentType.ListBox.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/ListBox.png";
        // The eight layout names are written as enum strings, the same form the Type attribute is
        // parsed from in DrawWeb, so each listed name maps back to one HtmlListBoxType member.
        _Types = (new string[] { HtmlListBoxType.List.ToString(), HtmlListBoxType.Multi.ToString(), HtmlListBoxType.Choice.ToString(), HtmlListBoxType.MultiChoice.ToString(), HtmlListBoxType.Icon.ToString(), HtmlListBoxType.MultiIcon.ToString(), HtmlListBoxType.IconLabel.ToString(), HtmlListBoxType.MultiIconLabel.ToString() });
        _Attributes = (new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Disable, ComponentAttribute.Required });
        _Events = (new ComponentEvent[] { ComponentEvent.Focus, ComponentEvent.Blur, ComponentEvent.Change });
        // This value is handed to every hidden input's AddAttribute call below, alongside the
        // component's attribute list.
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// When Item.IsLoading(DrawOption) is true, the item's ItemLoading mode picks After, Continuous
    /// or Manual, and each receives the same arguments unchanged. Any other mode, or an item that
    /// is not loading, renders at once through DrawWeb.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.After:
                    {
                        return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }

                case DrawLoading.Continuous:
                    {
                        return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }

                case DrawLoading.Manual:
                    {
                        return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }

                default:
                    {
                        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }
            }
        }
        else
        {
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the markup in four steps: compile the option collection, settle the selected value,
    /// choose the layout from the Type attribute, and pass the chosen builder's output through
    /// DrawAppend.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // CompileCollection sets this flag through its out parameter, and every builder then adds
        // the sp-f-warning class to its wrapper when it is true.
        bool Warning = false;
        // Data is disposed when this using block ends, and every builder is called inside it, so
        // no builder may keep the list after it returns.
        using (JsonList Data = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out Warning))
        {
            string CheckMessage;
            // The item's raw value is passed through CheckValue against the compiled entries. Only
            // an empty result triggers the index fallback below.
            string SelectValue = CheckValue(Data, Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail), out CheckMessage);
            if (string.IsNullOrEmpty(SelectValue))
            {
                // The fallback runs only when the SelectIndex attribute exists. The value it picks
                // is checked through CheckValue again, so it follows the same rules as a directly
                // stored value.
                if (Item.CheckAttribute(ItemAttribute.SelectIndex))
                {
                    string indexvalue = SelectIndex(User, RunOption, Item, DataRow, BaseDetail, Data);
                    if (!string.IsNullOrEmpty(indexvalue))
                        SelectValue = CheckValue(Data, indexvalue, out CheckMessage);
                }
            }
            // List is both the starting value and the fallback given to ToEnum. For example, a
            // Type of "MultiIcon" selects MultiIcon, while a missing attribute leaves List in
            // place.
            HtmlListBoxType Type = HtmlListBoxType.List;
            if (Item.CheckAttribute(ItemAttribute.Type))
                Type = Code.ToEnum<HtmlListBoxType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlListBoxType.List);
            // Without the Attributes attribute this stays an empty array. With it, a value such as
            // "a|b" becomes the two elements "a" and "b".
            string[] Attributes = new string[] { };
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                Attributes = Item.GetAttribute(ItemAttribute.Attributes).Split("|");
            // The result collects one builder's output. Its string form, not the result object
            // itself, goes to DrawAppend together with the item context.
            using (ActionResult result = new ActionResult(ResultType.success))
            {
                switch (Type)
                {
                    case HtmlListBoxType.Multi:
                        {
                            result.Append(MultiList(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.Choice:
                        {
                            result.Append(Choice(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.MultiChoice:
                        {
                            result.Append(MultiChoise(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.Icon:
                        {
                            result.Append(IconList(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.MultiIcon:
                        {
                            result.Append(MultiIcon(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.IconLabel:
                        {
                            result.Append(IconLabel(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    case HtmlListBoxType.MultiIconLabel:
                        {
                            result.Append(MultiIconLabel(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }

                    default:
                        {
                            // List is reached both for HtmlListBoxType.List and for any enum value
                            // not named above.
                            result.Append(List(User, RunOption, Item, DrawOption, Data, Attributes, DataRow, BaseDetail, SelectValue, Warning));
                            break;
                        }
                }

                // The return happens inside both using blocks, so result and Data are disposed
                // only after DrawAppend has produced the returned ActionResult.
                return DrawAppend(User, RunOption, result.ToString(), Item, DrawOption, DataRow, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Single-select plain list. Unlike the other layouts, the role and target attributes are added
    /// whether or not the item is read-only.
    /// </summary>
    ActionResult List(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        // The name is computed once and reused. For example, the name "Status" gives a wrapper id
        // of "divStatus", an ultra-target of "Status" and a hidden input id of "Status", which
        // ties the wrapper to its input.
        string name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + name;
            tag.Class.Append("sp-d-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty())
                tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            tag.AddAttribute("ultra-role", "list");
            tag.AddAttribute("ultra-target", name);
            // The hidden input is the element that carries the submitted value. The li elements
            // only show the choices.
            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = name;
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            // Item.Ultra is read as a string, or as empty when it is null. That string is then
            // combined by ActionEditor with the role markup from UltraRole.
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            // this.Attributes refers to the component's member, not the pipe-split Attributes
            // parameter of this method, which shares the name.
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-name", name);
            // The raw, unsplit Attributes string is written here, not the array passed into the
            // method.
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-list");
            ul.AddAttribute("data-Type", "list");
            // Each entry yields one li whose ultra-value is the entry Name. This layout adds no
            // selected marker to any li; the current choice exists only in the hidden input's
            // value.
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-list-item");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.AddAttribute("ultra-value", AttrValue);
                // The Icon attribute names which entry attribute holds the image path. For
                // example, an Icon of "Image" reads Dr.Attribute("Image") for every entry. The
                // icon layouts further down always read the attribute named "Icon" instead.
                if ((Item.CheckAttribute(ItemAttribute.Icon)))
                {
                    var img = li.AddImage(Item.Id.ToString());
                    img.Source = Dr.Attribute(Item.GetAttribute(ItemAttribute.Icon));
                    img.Title = AttrText;
                }

                // The label is appended after the optional image, so in each li the icon comes
                // before the text.
                li.Add(Item.Id.ToString(), "label").InnerHtml.Append(AttrText);
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Multi layout. Its wrapper gets the sp-f-list class rather than the sp-d-list class used by
    /// List.
    /// </summary>
    ActionResult MultiList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            // The role attribute is added only when the item is editable.
            if ((ReadOnly == false))
                tag.AddAttribute("ultra-role", "list");
            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Single-select layout rendered as radio buttons. It has one hidden input plus one radio per
    /// entry, and all of them share the item name.
    /// </summary>
    ActionResult Choice(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            // Read-only items get no role attribute. Their radios are still rendered, with their
            // checked state.
            if ((ReadOnly == false))
                tag.AddAttribute("ultra-role", "choice");
            // The hidden input shares data-group with the radios, which gives it the same group
            // key.
            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = Name;
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-group", Name);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                // Each li holds the label text first and its radio second.
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-c-2");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.Add(Item.Id.ToString(), "label").InnerHtml.Append(AttrText);
                var radio = li.AddSingle(Item.Id.ToString(), "input", "radio");
                radio.Class.Append("sp-f-radio");
                // Every radio gets the same name attribute, so the browser treats them as one
                // group and allows at most one of them to be checked.
                radio.AddAttribute("name", Name);
                radio.AddAttribute("data-group", Name);
                radio.AddAttribute("value", AttrValue);
                // Each option is checked when its entry name equals the whole selected value. The
                // option's own value attribute is set to the entry name as well.
                if (SelectValue == AttrValue)
                    radio.AddAttribute("checked", "true");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Multi-select layout rendered as checkboxes. Its structure matches Choice, except that the
    /// selection is matched against a comma-separated value.
    /// </summary>
    ActionResult MultiChoise(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            // Read-only items get no role attribute.
            if ((ReadOnly == false))
                tag.AddAttribute("ultra-role", "list");
            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            // The hidden input's id comes from a second GetName call, while data-group and
            // data-name use the Name computed above.
            single.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-group", Name);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-c-2");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.Add(Item.Id.ToString(), "label").InnerHtml.Append(AttrText);
                // Each checkbox carries the entry Name as its value and shares name and data-group
                // with the others. Checking several boxes therefore posts several values under one
                // name.
                var check = li.AddSingle(Item.Id.ToString(), "input", "checkbox");
                check.Class.Append("sp-f-check");
                check.AddAttribute("name", Name);
                check.AddAttribute("data-group", Name);
                check.AddAttribute("value", AttrValue);
                // The value is split on commas, as in MultiIcon, so each listed name checks its
                // box.
                if (SelectValue != null && Array.IndexOf(SelectValue.Split(','), AttrValue) != -1)
                    check.AddAttribute("checked", "true");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Single-select layout of icon tiles. The selected tile is shown by the sp-list-select class,
    /// not by a form control.
    /// </summary>
    public ActionResult IconList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-list");
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            // For read-only items the wrapper gets neither role nor target. The tiles below also
            // get no ultra-value, so nothing identifies a tile as a choice.
            if ((ReadOnly == false))
            {
                tag.AddAttribute("ultra-role", "list");
                tag.AddAttribute("ultra-target", Name);
            }

            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-list-icon");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                // The title attribute carries the entry text, because this layout shows only the
                // image.
                li.AddAttribute("title", AttrText);
                if ((ReadOnly == false))
                    li.AddAttribute("ultra-value", AttrValue);
                // Matching is exact equality on the whole value. A value of "a" marks only the
                // entry named "a", and a value of "a,b" marks no tile.
                if (SelectValue == AttrValue)
                    li.Class.Append("sp-list-select");
                var img = li.AddImage("");
                // The image path always comes from the entry attribute named "Icon", whatever the
                // item's Icon attribute says.
                img.Source = Dr.Attribute("Icon");
                img.Class.Append("sp-icon");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Multi-select version of IconList. Any tile whose entry Name appears among the
    /// comma-separated values is marked.
    /// </summary>
    public ActionResult MultiIcon(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        // Splitting does not trim, so matching is exact per piece. For example, "red,blue" marks
        // the tiles named red and blue, while "red, blue" yields " blue", which matches no entry
        // named "blue".
        string[] SelectValues = SelectValue.Split(',');
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-list");
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            if ((ReadOnly == false))
            {
                // The role is "listmulti" here, where the single-select icon layouts use "list".
                // This is the attribute that tells the two behaviours apart in the markup.
                tag.AddAttribute("ultra-role", "listmulti");
                tag.AddAttribute("ultra-target", Name);
            }

            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-list-icon");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.AddAttribute("title", AttrText);
                if ((ReadOnly == false))
                    li.AddAttribute("ultra-value", AttrValue);
                // A tile is marked when its Name equals any piece of the split value. A Name that
                // appears more than once in the value is still marked only once.
                if (Array.IndexOf(SelectValues, AttrValue) != -1)
                    li.Class.Append("sp-list-select");
                var img = li.AddImage("");
                img.Source = Dr.Attribute("Icon");
                img.Class.Append("sp-icon");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Single-select icon tiles that also show their text. This layout is the same as IconList,
    /// except that each li uses sp-list-item and appends a titled span after the image.
    /// </summary>
    public ActionResult IconLabel(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-list");
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            if ((ReadOnly == false))
            {
                tag.AddAttribute("ultra-role", "list");
                tag.AddAttribute("ultra-target", Name);
            }

            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-list-item");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.AddAttribute("title", AttrText);
                if ((ReadOnly == false))
                    li.AddAttribute("ultra-value", AttrValue);
                // Exact whole-value equality, as in IconList, decides which tile is marked.
                if (SelectValue == AttrValue)
                    li.Class.Append("sp-list-select");
                var img = li.AddImage("");
                img.Source = Dr.Attribute("Icon");
                img.Class.Append("sp-icon");
                // The span repeats the entry text that is already in the title attribute, so it is
                // both visible and shown on hover.
                var span = li.Add(Item.Id.ToString(), "span");
                span.InnerHtml.Append(AttrText);
                span.Class.Append("sp-list-title");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Multi-select icon tiles with text. Selection works as in MultiIcon, and each li gains a span
    /// as in IconLabel.
    /// </summary>
    public ActionResult MultiIconLabel(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, JsonList Data, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail, string SelectValue, bool Warning)
    {
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        // A null value gives an empty array, so no tile is marked. Otherwise "x,y" gives the two
        // pieces "x" and "y", compared without trimming.
        string[] SelectValues = SelectValue == null ? new string[] { } : SelectValue.Split(',');
        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag tag = new HtmlTag(Item.Id.ToString(), "list", ""))
        {
            tag.Id = "div" + Name;
            tag.Class.Append("sp-list");
            tag.Class.Append("sp-f-list");
            if (!Item.Class.IsNullOrEmpty())
                tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (Warning)
                tag.Class.Append("sp-f-warning");
            if ((ReadOnly == false))
            {
                // The role is "listmulti", the same as in MultiIcon, and the target is the item
                // name.
                tag.AddAttribute("ultra-role", "listmulti");
                tag.AddAttribute("ultra-target", Name);
            }

            var single = tag.AddSingle(Item.Id.ToString(), "input", "hidden");
            single.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Ultra = "";
            if ((Item.Ultra != null))
                Ultra = Item.Ultra.ToString();
            single.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), Ultra, DataRow, BaseDetail);
            single.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute, false, "");
            single.AddAttribute("value", SelectValue);
            single.AddAttribute("data-name", Name);
            if (Item.CheckAttribute(ItemAttribute.Attributes))
                single.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            var ul = tag.Add(Item.Id.ToString(), "ul");
            ul.Class.Append("sp-r");
            ul.AddAttribute("data-Type", "list");
            foreach (JsonItem Dr in Data)
            {
                string AttrText = Dr.ToString();
                string AttrValue = Dr.Name;
                var li = ul.Add(Item.Id.ToString(), "li");
                li.Class.Append("sp-list-item");
                li.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
                li.AddAttribute("title", AttrText);
                if ((ReadOnly == false))
                    li.AddAttribute("ultra-value", AttrValue);
                if (Array.IndexOf(SelectValues, AttrValue) != -1)
                    li.Class.Append("sp-list-select");
                var img = li.AddImage("");
                img.Source = Dr.Attribute("Icon");
                img.Class.Append("sp-icon");
                var span = li.Add(Item.Id.ToString(), "span");
                span.InnerHtml.Append(AttrText);
                span.Class.Append("sp-list-title");
            }

            return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    // Condition
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Key is the item name. It is joined to the raw value as "Key=value" in the returned
        // condition.
        var Key = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string SelectValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Condition;
        // An empty or null value yields no condition at all.
        if ((string.IsNullOrEmpty(SelectValue) == false))
        {
            bool Warning = false;
            // The collection is compiled again here, independently of DrawWeb. It is disposed
            // before the clause text is built.
            using (JsonList Data = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out Warning))
            {
                // If any comma part of the value is not an entry Name, the method returns null.
                // Only names from the collection reach the clause text.
                if (!IsListValue(Data, SelectValue))
                    return null;
            }

            string Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
            // A value containing a comma becomes an in-list. For example, the field "status" with
            // "A,B" gives "(status in(a,b))", and "A" alone gives "(status=a)". The clause uses
            // the lower-cased value, while the title and key pair keep the original casing.
            if (SelectValue.Contains(','))
            {
                Condition = "(" + FieldName + " in(" + SelectValue.ToLower() + "))";
                Title = Title + " " + Code.ConditionTitle(User, "in") + " " + SelectValue;
            }
            else
            {
                Condition = "(" + FieldName + "=" + SelectValue.ToLower() + ")";
                Title = Title + " " + Code.ConditionTitle(User, "=") + " " + SelectValue;
            }

            // The arguments are the item, the clause, the key pair, the title, the raw value and
            // the joiner "and".
            return new AdvObjectCondition(Item, Condition, Key + "=" + SelectValue, Title, SelectValue, "and");
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns true only when every comma part, after trimming, equals the trimmed Name of some
    /// entry, compared ordinally and so case-sensitively. For example, with entries "A" and "B",
    /// "A, B" passes and "a" fails. An empty value splits to one empty part, which passes only if
    /// some entry's trimmed Name is empty. Entries whose Name is null are skipped.
    /// </summary>
    private static bool IsListValue(JsonList Data, string Value)
    {
        foreach (string part in Value.Split(','))
        {
            string v = part.Trim();
            bool found = false;
            foreach (JsonItem Dr in Data)
            {
                if (Dr.Name != null && string.Equals(Dr.Name.Trim(), v, StringComparison.Ordinal))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns a one-entry list whose key matches the Attributes attribute that DrawWeb splits on
    /// "|" and that the builders write out raw.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray Attributes = new JsonArray();
        Attributes.Add("Attributes", "Attributes:=");
        return Attributes;
    }

    /// <summary>
    /// Sets the disposed flag on the first call only. The base Dispose runs on every call, and it
    /// is always given true, whatever disposing holds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }
}
