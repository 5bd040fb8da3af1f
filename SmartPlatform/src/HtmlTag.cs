/*
 * Models one HTML element as a tree node and serializes it to markup. The Add methods create the
 * Items list on first use, append a child and return it so callers can set its class, style,
 * attributes or inner HTML. Attributes are stored by key, and a later value for the same key
 * replaces the earlier one. Draw writes the opening tag with its attributes in a fixed order, then
 * each child's markup in insertion order, then InnerHtml and the closing tag. Disposing a tag
 * disposes its children, attributes, class, style and inner HTML.
 */
using System;

/// <summary>
/// Class HtmlTag
/// </summary>
/// <seealso cref="Disposable" />
public class HtmlTag : Disposable
{

    /// <summary>
    /// Gets the child tags.
    /// </summary>
    /// <value>The child tags.</value>
    protected DisposableList<HtmlTag> Items { get; set; }

    /// <summary>
    /// Gets the attributes.
    /// </summary>
    /// <value>The attributes.</value>
    protected HtmlAttributes Attributes { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="HtmlTag" /> is disabled.
    /// </summary>
    /// <value><c>true</c> if disabled; otherwise, <c>false</c>.</value>
    public bool Disabled { get; set; }

    /// <summary>
    /// Gets the tag identifier.
    /// </summary>
    /// <value>The tag identifier.</value>
    public string TagId { get; private set; } = string.Empty;

    /// <summary>
    /// Gets the name of the tag.
    /// </summary>
    /// <value>The name of the tag.</value>
    public string TagName { get; private set; } = "div";

    /// <summary>
    /// Gets the tag type.
    /// </summary>
    /// <value>The tag type.</value>
    public string TagType { get; private set; } = string.Empty;

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the class.
    /// </summary>
    /// <value>The class.</value>
    public HtmlClass Class { get; set; } = new HtmlClass();

    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    /// <value>The style.</value>
    public HtmlStyle Style { get; set; } = new HtmlStyle();

    /// <summary>
    /// Gets or sets the inner HTML.
    /// </summary>
    /// <value>The inner HTML.</value>
    public ActionResult InnerHtml { get; set; } = new ActionResult(ResultType.Success);

    /// <summary>
    /// Gets the ultra.
    /// </summary>
    /// <value>The ultra.</value>
    public string Ultra { get; set; } = string.Empty;


    /// <summary>
    /// Gets the attribute.
    /// </summary>
    /// <value>The attribute.</value>
    public string Attribute { get; set; } = string.Empty;

    private ItemAttribute[] BaseAttribute = new ItemAttribute[] { ItemAttribute.ClassContainer, ItemAttribute.Ultra_Language, ItemAttribute.Ultra_Title, ItemAttribute.Ultra_Value, ItemAttribute.Ultra_Result, ItemAttribute.Ultra_Param, ItemAttribute.Ultra_Before, ItemAttribute.Ultra_Success, ItemAttribute.Ultra_Error, ItemAttribute.Ultra_Shift, ItemAttribute.Ultra_Next, ItemAttribute.InputMode };

    /// <summary>
    /// Initializes a new instance of the <see cref="HtmlTag" /> class.
    /// </summary>
    /// <param name="TagId">The Tag Id.</param>
    /// <param name="TagName">The name.</param>
    /// <param name="TagType">The Tag Type.</param>
    public HtmlTag(string TagId, string TagName, string TagType = "")
    {
        // TagId, not Id, is the value written as ultra-id. TagType is written as ultra-element
        // only when non-empty, so with the default empty argument it is left out.
        this.TagId = TagId;
        this.TagName = TagName;
        this.TagType = TagType;
    }

    /// <summary>
    /// Draws the specified user.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The Run Option.</param>
    /// <param name="DrawOption">The Draw Option.</param>
    /// <param name="DataRow">The Data Row.</param>
    /// <param name="BaseDetail">The Base Detail.</param>
    /// <returns>HTML Tag</returns>
    public virtual string Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow = null, JsonList BaseDetail = null)
    {
        // TagName is put into the markup as given, with no check or escaping.
        var Result = new System.Text.StringBuilder("<" + TagName);

        // The html id comes from the Id property, which starts empty, so it is written only when a
        // caller sets Id.
        if (!string.IsNullOrEmpty(Id))
        {
            Result.Append(" id=" + Code.Quote(Id, "\""));
        }

        if (!string.IsNullOrEmpty(TagType))
        {
            Result.Append(" ultra-element=" + Code.Quote(TagType, "\""));
        }

        // A TagId of "0" is treated like an empty one and produces no ultra-id.
        if (!string.IsNullOrEmpty(TagId) && TagId != "0")
        {
            Result.Append(" ultra-id=" + Code.Quote(TagId, "\""));
            if (RunOption.DevelopMode != DevelopMode.None)
            {
                // In any mode other than DevelopMode.None, a second attribute is added, named
                // ultra- plus the lowercased mode name, carrying the same TagId.
                Result.Append(" ultra-" + RunOption.DevelopMode.ToString().ToLower() + "=" + Code.Quote(TagId, "\""));
            }
        }

        if (Disabled)
        {
            // The Disabled flag writes its own disabled and aria-disabled pair, separately from
            // any attribute entries with those names.
            Result.Append(" disabled=\"true\" aria-disabled=\"true\" ");
        }

        // Class and Style are checked for null because Dispose sets them to null.
        if (Class != null && !Class.IsNullOrEmpty())
        {
            Result.Append(" class=" + Code.Quote(Class.ToString(), "\""));
        }

        if (Style != null && !Style.IsNullOrEmpty())
        {
            Result.Append(" style=" + Code.Quote(Style.ToString(), "\""));
        }

        // Ultra and, further down, Attribute are appended as raw text after a space, with no
        // quoting or escaping, so their content must already be valid attribute markup.
        if (!string.IsNullOrEmpty(Ultra))
        {
            Result.Append(" " + Ultra.Trim());
        }

        if (Attributes != null && Attributes.Count > 0)
        {
            foreach (HtmlAttribute ItemAttribute in Attributes)
            {
                // For a keyed entry with a value, e.g. a"b&c is written as a&quot;b&amp;c.
                // Escaping & first keeps the &quot; produced afterwards from turning into
                // &amp;quot;.
                if (!string.IsNullOrEmpty(ItemAttribute.Key))
                {
                    // An attribute with a null or empty value is still written, as an empty quoted
                    // value.
                    if (string.IsNullOrEmpty(ItemAttribute.Value))
                    {
                        Result.Append(" " + ItemAttribute.Key + "=" + Code.Quote("", "\""));
                    }
                    else
                    {
                        // & is escaped first, then double quotes; other characters in the value
                        // are written unchanged.
                        Result.Append(" " + ItemAttribute.Key + "=" + Code.Quote(ItemAttribute.Value.Replace("&", "&amp;").Replace("\"", "&quot;"), "\""));
                    }
                }
                else
                {
                    // An entry with an empty key contributes only its value, unquoted and
                    // unescaped.
                    Result.Append(" " + ItemAttribute.Value);
                }
            }
        }

        if (!string.IsNullOrEmpty(Attribute))
        {
            Result.Append(" " + Attribute);
        }

        Result.Append(">");

        // Children are drawn before InnerHtml, so inner HTML always follows the child tags in the
        // output, whatever order the two were filled in.
        if (Items != null && Items.Count > 0)
        {
            foreach (HtmlTag ItemHtmlTag in Items)
            {
                Result.Append(ItemHtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        // StringBuilder.Append(object) uses the ActionResult's ToString. A null InnerHtml, as left
        // by Dispose, appends nothing.
        Result.Append(InnerHtml);

        // A closing tag is written for every TagName.
        Result.Append("</" + TagName + ">");

        return Result.ToString();
    }

    /// <summary>
    /// Adds the specified tag identifier.
    /// </summary>
    /// <param name="TagId">The tag identifier.</param>
    /// <param name="TagName">The name of the tag.</param>
    public HtmlTag Add(string TagId, string TagName)
    {
        // The list is created lazily, and each Add method repeats this step. A tag with no
        // children keeps Items null, and Draw then skips the child loop.
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // The new child belongs to this tag's Items list, which this tag's Dispose disposes.
        var Result = new HtmlTag(TagId, TagName);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the specified Item.
    /// </summary>
    /// <param name="Item">The Item.</param>
    public HtmlTag Add(HtmlTag Item)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // Null and this tag itself are not added. The argument is returned in every case, so the
        // return value does not show whether it was added.
        if (Item != null && Item != this) //avoid recursive
        {
            Items.Add(Item);
        }

        return Item;
    }

    /// <summary>
    /// Adds the Tag a.
    /// </summary>
    /// <param name="RunOption">the RUn Option.</param><param name="Item">The Item.</param><param name="TagId">The Tag Identifier.</param>
    /// <param name="TagAction">The Tag Action.</param>
    public HtmlTagA AddTagA(RunOption RunOption, ObjectItem Item, string TagId, string TagAction)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // This follows the same lazy-list pattern as Add, but the child is an HtmlTagA, and it is
        // returned typed as such so its own members can be reached without a cast.
        HtmlTagA Result = new HtmlTagA(RunOption, Item, TagId, TagAction);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Add Tag A using this Action.
    /// </summary>
    /// <param name="Action">The Action.</param>
    /// <param name="TagId">Tag Identifier.</param>
    public HtmlTagA AddTagA(string TagId, string Action)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // This overload builds the HtmlTagA from only an id and an action string.
        HtmlTagA Result = new HtmlTagA(TagId, Action);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the input.
    /// </summary>
    /// <param name="TagId">The Tag Id.</param>
    /// <param name="TagName">The Tag Name.</param>
    /// <param name="Type">The Type.</param>
    public HtmlTagSingle AddSingle(string TagId, string TagName, string Type)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // Appends an HtmlTagSingle built from id, name and type, and returns it for further setup.
        HtmlTagSingle Result = new HtmlTagSingle(TagId, TagName, Type);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the input.
    /// </summary>
    /// <param name="TagId">The Tag Id.</param>
    public HtmlTagImg AddImage(string TagId)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // Appends an image child. WarningFrame in HtmlWarningPage sets Source on the returned
        // HtmlTagImg.
        HtmlTagImg Result = new HtmlTagImg(TagId);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the Text.
    /// </summary>
    /// <param name="TagText">The TagText.</param>
    public HtmlTagMeta AddText(ActionResult TagText)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // Text is stored as an HtmlTagMeta child, so it takes its place among the children in
        // insertion order, ahead of this tag's InnerHtml.
        HtmlTagMeta Result = new HtmlTagMeta(TagText);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the Text.
    /// </summary>
    /// <param name="TagText">The TagText.</param>
    public HtmlTagMeta AddText(string TagText)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // This is the string overload of AddText, with the same placement.
        HtmlTagMeta Result = new HtmlTagMeta(TagText);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the Ultra.
    /// </summary>
    /// <param name="TagName">The Tag Name.</param>
    public HtmlTagUltra AddUltra(string TagName)
    {
        if (Items == null)
        {
            Items = new DisposableList<HtmlTag>();
        }

        // Appends an HtmlTagUltra built from a tag name alone.
        HtmlTagUltra Result = new HtmlTagUltra(TagName);
        Items.Add(Result);
        return Result;
    }

    /// <summary>
    /// Adds the attribute.
    /// </summary>
    /// <param name="Key">The Key.</param>
    /// <param name="Value">The Value.</param>
    public void AddAttribute(string Key, string Value)
    {
        // Attributes is created on first use; Draw skips it while it is null.
        if (Attributes == null)
        {
            Attributes = new HtmlAttributes();
        }

        // A repeated key updates the existing entry's value in place. The entry keeps its original
        // position in the output, and the last value wins.
        if (!Attributes.Contains(Key))
        {
            Attributes.Add(Key, Value);
        }
        else
        {
            Attributes[Key].Value = Value;
        }
    }

    /// <summary>
    /// Adds the attribute.
    /// </summary>
    /// <param name="Key">The Key.</param>
    /// <param name="Value">The Value.</param>
    public void AddAttribute(string Key, Enum Value)
    {
        if (Attributes == null)
        {
            Attributes = new HtmlAttributes();
        }

        if (!Attributes.Contains(Key))
        {
            // Enum values are turned into text by Code.AttributeToString, then the same
            // insert-or-replace rule applies.
            Attributes.Add(Key, Code.AttributeToString(Value));
        }
        else
        {
            Attributes[Key].Value = Code.AttributeToString(Value);
        }
    }

    /// <summary>
    /// Adds the attribute.
    /// </summary>
    /// <param name="User">The User.</param>
    /// <param name="RunOption">The Run Option.</param>
    /// <param name="DrawOption">The DrawOption.</param>
    /// <param name="Item">The Item.</param>
    /// <param name="DataRow">The DataRow.</param>
    /// <param name="BaseDetail">The BaseDetail.</param>
    /// <param name="ComponentAttributes">The ComponentAttributes.</param>
    /// <param name="ReadOnlyAttribute">The ReadOnlyAttribute.</param>
    /// <param name="AutoComplete">The AutoComplete.</param>
    /// <param name="Format">The Format.</param>
    public void AddAttribute(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, ComponentAttribute[] ComponentAttributes, string ReadOnlyAttribute, bool AutoComplete = false, string Format = "")
    {
        // Maps an object item's settings onto this tag. Most blocks run only when
        // ComponentAttributes lists the matching ComponentAttribute, but the ultra-disabled block
        // and the closing ultra-* and inputmode blocks depend only on the item. Values taken from
        // item attributes are compiled through ShortCodes.Compile with the user, run option, row
        // and base detail. A null ComponentAttributes skips every component-gated block.
        bool IsReadOnly = false;

        // Disabled is overwritten from the item here, replacing any value the caller set earlier.
        Disabled = Item.ItemIsDisabled;

        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Readonly) != -1)
        {
            IsReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
            if (IsReadOnly)
            {
                // ReadOnlyAttribute, compared case-insensitively, picks the style. With
                // "disabled", a read-only item is rendered as disabled, and the Disabled flag is
                // set, which also suppresses tabindex below. Any other value gives readonly
                // markup.
                if (String.Equals(ReadOnlyAttribute, "disabled", StringComparison.OrdinalIgnoreCase))
                {
                    Disabled = true;
                    AddAttribute("disabled", "true");
                    AddAttribute("aria-disabled", "true");
                    Class.Append("sp-f-disabled");
                }
                else
                {
                    AddAttribute("readonly", "readonly");
                    AddAttribute("aria-readonly", "true");
                    Class.Append("sp-f-readonly");
                }
            }
            else
            {
                // Editable items still get an explicit aria-disabled or aria-readonly set to
                // false, matching the chosen style.
                if (String.Equals(ReadOnlyAttribute, "disabled", StringComparison.OrdinalIgnoreCase))
                {
                    AddAttribute("aria-disabled", "false");
                }
                else
                {
                    AddAttribute("aria-readonly", "false");
                }
            }
        }

        // Item-level disabling is written as attributes only for components that list Disable.
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Disable) != -1 && Disabled)
        {
            AddAttribute("disabled", "true");
            AddAttribute("aria-disabled", "true");
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Disabled))
        {
            AddAttribute("ultra-disabled", Item.GetAttribute(ItemAttribute.Ultra_Disabled));
        }

        //TabIndex
        if (!Disabled && IsReadOnly == false)
        {
            if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.TabIndex) != -1)
            {
                // Tab order is grouped by page level. PageLevel -1 counts as 0, any other level as
                // level + 1, and that is multiplied by 100 and added to the item's index. E.g.
                // level 2 and index 5 give 3*100+5 = 305; level -1 and index 7 give 7.
                var TabIndex = Item.ItemTabIndex;
                var PageLevel = 0;
                if (RunOption.Page.PageLevel != -1)
                {
                    PageLevel = RunOption.Page.PageLevel + 1;
                }
                AddAttribute("tabindex", (PageLevel * 100 + TabIndex).ToString());
            }

            // An ItemDataIndex of -1 means no data-index is written.
            if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.DataIndex) != -1 && Item.ItemDataIndex != -1)
            {
                AddAttribute("data-index", Item.ItemDataIndex.ToString());
            }
        }

        //Required
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Required) != -1 && Item.ItemIsRequired)
        {
            // Required items get both data-required and the native required attribute.
            AddAttribute("data-required", "true");
            AddAttribute("required", "true");
        }

        //MaxLength
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Maxlength) != -1)
        {
            // An explicit MaxLength item attribute, compiled, wins over ItemMaxLength. An
            // ItemMaxLength of 0 writes no maxlength.
            if (Item.CheckAttribute(ItemAttribute.MaxLength))
            {
                AddAttribute("maxlength", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.MaxLength), DataRow, BaseDetail));
            }
            else if (Item.ItemMaxLength != 0)
            {
                AddAttribute("maxlength", Item.ItemMaxLength.ToString());
            }
        }

        //MinLength
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Maxlength) != -1)
        {
            // Minlength uses the same precedence: the compiled MinLength attribute first, then
            // ItemMinLength when it is non-zero.
            if (Item.CheckAttribute(ItemAttribute.MinLength))
            {
                AddAttribute("minlength", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.MinLength), DataRow, BaseDetail));
            }
            else if (Item.ItemMinLength != 0)
            {
                AddAttribute("minlength", Item.ItemMinLength.ToString());
            }
        }

        //MaxValue
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.MaxValue) != -1)
        {
            // maxvalue comes from the MaxValue attribute, or else from ItemMaxValue, and both are
            // compiled. An empty ItemMaxValue adds nothing.
            if (Item.CheckAttribute(ItemAttribute.MaxValue))
            {
                AddAttribute("maxvalue", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.MaxValue), DataRow, BaseDetail));
            }
            else if (!string.IsNullOrEmpty(Item.ItemMaxValue))
            {
                AddAttribute("maxvalue", ShortCodes.Compile(User, RunOption, Item.ItemMaxValue, DataRow, BaseDetail));
            }
        }

        //MinValue
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.MinValue) != -1)
        {
            // minvalue follows the same rule as maxvalue.
            if (Item.CheckAttribute(ItemAttribute.MinValue))
            {
                AddAttribute("minvalue", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.MinValue), DataRow, BaseDetail));
            }
            else if (!string.IsNullOrEmpty(Item.ItemMinValue))
            {
                AddAttribute("minvalue", ShortCodes.Compile(User, RunOption, Item.ItemMinValue, DataRow, BaseDetail));
            }
        }

        //Format
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Format) != -1 && !string.IsNullOrEmpty(Item.ItemFormat))
        {
            // The item's format replaces the caller's Format argument only when the component
            // lists Format and the item has a non-empty format.
            Format = Item.ItemFormat;
        }
        if (!string.IsNullOrEmpty(Format))
        {
            // Only data-format is compiled; the placeholder fallback below uses the raw Format
            // text.
            AddAttribute("data-format", ShortCodes.Compile(User, RunOption, Format, DataRow, BaseDetail));
        }

        //PlaceHolder
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Placeholder) != -1 && !string.IsNullOrEmpty(Item.ItemPlaceHolder))
        {
            AddAttribute("placeholder", ShortCodes.Compile(User, RunOption, Item.ItemPlaceHolder, DataRow, BaseDetail));
        }
        else if (!string.IsNullOrEmpty(Format))
        {
            // Without an item placeholder, one is derived from the format by turning each 9, 0 and
            // S into '-', e.g. "99/99" becomes "--/--".
            AddAttribute("placeholder", Format.Replace("9", "-").Replace("0", "-").Replace("S", "-"));
        }

        //AutoComplete
        if (ComponentAttributes != null && Array.IndexOf(ComponentAttributes, ComponentAttribute.Autocomplete) != -1 && Item.CheckAttribute(ItemAttribute.AutoComplete))
        {
            // An item AutoComplete attribute wins. Otherwise autocomplete="off" is added, unless
            // the caller passed AutoComplete = true, in which case no autocomplete attribute is
            // written.
            AddAttribute("autocomplete", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.AutoComplete), DataRow, BaseDetail));
        }
        else if (!AutoComplete)
        {
            AddAttribute("autocomplete", "off");
        }

        // This and the following ultra-* blocks, and inputmode, apply to every component whenever
        // the item defines the attribute.
        if (Item.CheckAttribute(ItemAttribute.Ultra_Language))
        {
            AddAttribute("ultra-language", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Language), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Title))
        {
            AddAttribute("ultra-title", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Title), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Value))
        {
            AddAttribute("ultra-value", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Value), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Result))
        {
            AddAttribute("ultra-result", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Result), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Param))
        {
            AddAttribute("ultra-param", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Param), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Before))
        {
            AddAttribute("ultra-before", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Before), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Success))
        {
            AddAttribute("ultra-success", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Success), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Error))
        {
            AddAttribute("ultra-error", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Error), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Shift))
        {
            AddAttribute("ultra-shift", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Shift), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.Ultra_Next))
        {
            AddAttribute(" ultra-next", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.Ultra_Next), DataRow, BaseDetail));
        }

        if (Item.CheckAttribute(ItemAttribute.InputMode))
        {
            AddAttribute("inputmode", ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.InputMode), DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Copies the attribute.
    /// </summary>
    /// <param name="User">The User.</param>
    /// <param name="RunOption">The Run Option.</param>
    /// <param name="DrawOption">The Draw Option.</param>
    /// <param name="Item">The Item.</param>
    /// <param name="DataRow">The Data Row.</param>
    /// <param name="BaseDetail">The Base Detail.</param>
    public void CopyAttribute(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Copies all of the item's JSON attributes onto this tag except ClassContainer, whose name
        // is compared case-insensitively. Values are compiled through ShortCodes only when
        // ItemIsCompiled is set; otherwise their ToString text is used as it is. Keys that already
        // exist are overwritten through AddAttribute.
        if (Item.Attributes != null)
        {
            foreach (JsonItem ItemObjectItemAttribute in Item.Attributes)
            {
                if (!string.Equals(ItemObjectItemAttribute.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    if (Item.ItemIsCompiled)
                    {
                        AddAttribute(ItemObjectItemAttribute.Name, ShortCodes.Compile(User, RunOption, ItemObjectItemAttribute.Value.ToString(), DataRow, BaseDetail));
                    }
                    else
                    {
                        AddAttribute(ItemObjectItemAttribute.Name, ItemObjectItemAttribute.Value.ToString());
                    }
                }
            }
        }
    }
    /// <summary>
    /// Releases children, attributes, class, style and inner HTML once, and sets each to null so
    /// Draw's null checks skip them. base.Dispose is always passed true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }

                if (Attributes != null)
                {
                    Attributes.Dispose();
                    Attributes = null;
                }

                if (Class != null)
                {
                    Class.Dispose();
                    Class = null;
                }

                if (Style != null)
                {
                    Style.Dispose();
                    Style = null;
                }

                if (InnerHtml != null)
                {
                    InnerHtml.Dispose();
                    InnerHtml = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
} // End Class
