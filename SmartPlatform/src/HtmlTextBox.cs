/*
 * Renders a single-line input for a form item and supplies its property editor and search options.
 * Draw sends items whose loading mode is None to DrawNone and everything else to DrawWeb. DrawWeb
 * picks the input type in up to three passes: first the Type attribute, then the validation rule,
 * then the field type when the result is still Text. It also rewrites numeric values into the
 * user's number format, then builds the input with editor actions, attributes and value and passes
 * the markup through DrawAppend. GetProperty adds default, length, alignment and placeholder
 * inputs to the base property list.
 */
using System;
using System.CodeDom;
/// <summary>
/// html输入框控件
/// </summary>
public class HtmlTextBox : ComponentElement
{
    /// <summary>
    /// html输入框控件
    /// </summary>
    public HtmlTextBox()
    {
        // Other controls find this control by this id: HtmlTextArea hands Password-type items to
        // it, and HtmlTextField draws its editor with it, so the id has to stay unique and
        // unchanged.
        _Id = (int)ComponentType.TextBox;
        _Name = ComponentType.TextBox.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/TextBox.png";
        _Types = new string[] { HtmlTextType.Text.ToString(), HtmlTextType.Password.ToString(), HtmlTextType.Number.ToString(), HtmlTextType.Tel.ToString(), HtmlTextType.Email.ToString(), HtmlTextType.Url.ToString(), HtmlTextType.Color.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.Autocomplete, ComponentAttribute.Readonly, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Format, ComponentAttribute.Placeholder, ComponentAttribute.MinLength, ComponentAttribute.Maxlength, ComponentAttribute.MinValue, ComponentAttribute.MaxValue };
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.ItemLoading == DrawLoading.None)
        {
            return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Raw attribute text for the step hint; it stays empty for non-numeric fields, so
        // assigning it at the end then adds nothing.
        string addtibute = "";
        string value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

        // Value type passed to UltraRole for the editor actions: "number", "money" or empty.
        string ultratype = "";
        HtmlTextType TextType = HtmlTextType.Text;
        //获取属性
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Unknown type names, text included, leave the Text type in place.
            string type = Item.GetAttribute(ItemAttribute.Type).ToLower();
            // Matching is done on the lowercased attribute, so "Email" and "EMAIL" both select
            // Email.
            switch (type)
            {
                case "password":
                    TextType = HtmlTextType.Password;
                    break;
                case "number":
                    TextType = HtmlTextType.Number;
                    break;
                case "email":
                    TextType = HtmlTextType.Email;
                    break;
                case "url":
                    TextType = HtmlTextType.Url;
                    break;
                case "tel":
                    TextType = HtmlTextType.Tel;
                    break;
                case "color":
                    TextType = HtmlTextType.Color;
                    break;
            }
        }
        // The validation rule overrides the Type attribute; for example Confirm Email makes the
        // input an email input even when Type is number.
        ConfirmType confirmtype = Item.ItemConfirm;
        // Any other rule leaves the type from the Type attribute as it was; for example Mobile
        // turns the input into Tel.
        switch (confirmtype)
        {
            case ConfirmType.Number:
                TextType = HtmlTextType.Number;
                break;
            case ConfirmType.Mobile:
                TextType = HtmlTextType.Tel;
                break;
            case ConfirmType.Email:
                TextType = HtmlTextType.Email;
                break;
            case ConfirmType.Url:
                TextType = HtmlTextType.Url;
                break;
        }
        // Field-type inference runs only when nothing chose a type. Numeric fields stay type text,
        // with a step hint and a number or money value type given to the editor.
        if (TextType == HtmlTextType.Text)
        {
            // Field types not listed here, such as text fields, keep Text with no step hint and an
            // empty value type.
            switch (Item.FieldType)
            {
                case FieldType.Int:
                case FieldType.Short:
                case FieldType.Long:
                case FieldType.TinyInt:
                    TextType = HtmlTextType.Text;
                    addtibute = "step=\"1\"";
                    ultratype = "number";
                    if (!string.IsNullOrEmpty(value))
                    {
                        decimal val;
                        // Parsing uses the user's number format, so a value written with that
                        // user's decimal separator is read correctly.
                        if (AdvNumber.TryParse(User.NumberFormat(RunOption), value, out val) == true)
                        {
                            // Integer fields are shown rounded, for example 3.6 becomes 4; a value
                            // that does not parse becomes "0", and an empty value stays empty.
                            decimal val_round = decimal.Round(val);
                            // decimal.Round uses banker's rounding, so a midpoint goes to the even
                            // integer: 2.5 becomes 2 and 3.5 becomes 4.
                            value = val_round.ToString("G", User.NumberFormat(RunOption).Format);
                        }
                        else
                        {
                            // Only the shown value changes; unreadable text such as "abc" is
                            // displayed as 0 instead of being echoed back.
                            value = "0";
                        }

                    }

                    break;
                case FieldType.Decimal:
                case FieldType.Float:
                case FieldType.Double:
                case FieldType.HalfFloat:
                    TextType = HtmlTextType.Text;
                    addtibute = "step=\"any\"";
                    ultratype = "number";
                    if (!string.IsNullOrEmpty(value))
                    {
                        decimal val;
                        // Unlike integer fields, no rounding is done, so every parsed digit is
                        // kept.
                        if (AdvNumber.TryParse(User.NumberFormat(RunOption), value, out val) == true)
                        {
                            // The "G" format writes the number without trailing padding, using the
                            // user's number format.
                            value = val.ToString("G", User.NumberFormat(RunOption).Format);
                        }
                        else
                        {
                            value = "0";
                        }

                    }

                    break;
                case FieldType.Money:
                    TextType = HtmlTextType.Text;
                    addtibute = "step=\"any\"";
                    // Money differs from Decimal only in its value type and in the group
                    // separators added when the value attribute is written.
                    ultratype = "money";
                    if (!string.IsNullOrEmpty(value))
                    {
                        decimal val;
                        if (AdvNumber.TryParse(User.NumberFormat(RunOption), value, out val) == true)
                        {
                            //精度检测
                            value = val.ToString("G", User.NumberFormat(RunOption).Format);
                        }
                        else
                        {
                            value = "0";
                        }

                    }
                    break;
            }
        }


        // The enum name becomes the type attribute, for example "Email"; HTML treats type values
        // without regard to case.
        using (HtmlTagSingle text = new HtmlTagSingle(Item.Id.ToString(), "input", TextType.ToString()))
        {
            // The item name serves as the id, so any script or label that refers to the field uses
            // the same name.
            text.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            text.Class.Append("sp-f-input");
            // Each non-text type gets a class from its name, for example sp-f-email; plain text
            // gets only sp-f-input.
            if (TextType != HtmlTextType.Text)
            {
                text.Class.Append("sp-f-" + TextType.ToString().ToLower());
            }
            if (!Item.Class.IsNullOrEmpty())
            {
                text.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            text.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);//添加样式
            // A read-only input gets no editor actions; otherwise the numeric value type chosen
            // above goes into UltraRole with the flag on.
            if (Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail) == false)
            {
                //可编辑
                string sUltra = "";
                if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) { sUltra = Item.Ultra.ToString(); }
                text.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ultratype, true), sUltra, DataRow, BaseDetail);
            }
            text.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            // For an Int field with no Type attribute or rule, this gives "text"; the numeric
            // handling then comes only from the value type and the step hint.
            text.AddAttribute("data-type", TextType.ToString().ToLower());
            text.AddAttribute("data-name", Item.GetDataName(User, RunOption, DataRow, BaseDetail));
            // Only money values are shown with group separators; other numbers keep the plain G
            // form.
            if (Item.FieldType == FieldType.Money)
            {
                //处理千分位显示，目前只有money类型
                text.AddAttribute("value", User.NumberFormat(RunOption).ShowSeparator(value));
            }
            else
            {
                // Non-money values keep the form produced above, such as the rounded integer, with
                // no separators.
                text.AddAttribute("value", value);
            }
            text.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));//名称值
            // The raw step attribute is set last, after all the other attributes have been added.
            text.Attribute = addtibute;
            return DrawAppend(User, RunOption, text.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);

        }
    }
    public override AdvObjectItems GetProperty(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObject Object, JsonList BaseDetail)
    {
        // The base property list comes first, and the inputs below are appended after it in this
        // order.
        AdvObjectItems returnlist = new AdvObjectItems(base.GetProperty(User, RunOption, Item, Object, BaseDetail));
        //添加默认值
        returnlist.AddInput(ComponentType.TextBox, "Default", Item.ItemDefault, "Default");
        //添加最小长度
        returnlist.AddInput(ComponentType.TextBox, "MinLength", Item.ItemMinLength.ToString(), "MinLength");
        //添加最大长度
        returnlist.AddInput(ComponentType.TextBox, "MaxLength", Item.ItemMaxLength.ToString(), "MaxLength");
        //添加对齐方式
        string alignment = "0=Inherited,1=Left,2=Right,3=Center";
        // Maps the alignment enum to select keys 0 to 3, matching the option list above; values
        // not listed fall back to "0", Inherited.
        string selected = "0";
        switch (Item.ItemAlignment)
        {
            case HtmlAlignment.Inherited: selected = "0"; break;
            case HtmlAlignment.Left: selected = "1"; break;
            case HtmlAlignment.Right: selected = "2"; break;
            case HtmlAlignment.Center: selected = "3"; break;

        }
        // The option string and the selected key must use the same numbering, so a new alignment
        // needs both an entry in the string and a case in the switch.
        returnlist.AddSelect("Alignment", "Alignment", "", "Alignment", alignment, selected);
        //添加 placeholder 提示
        returnlist.AddInput(ComponentType.TextBox, "PlaceHolder", Item.ItemPlaceHolder, "PlaceHolder");
        return returnlist;

    }
    public override JsonList Options()
    {
        JsonList base_Option = ObjectHandler.BaseOptions();
        // Adds the location option, set to search, on top of the base options.
        base_Option.Add("location", "location:=search");
        return base_Option;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Indicate that the instance has been disposed.
            disposed = true;
        }
        base.Dispose(true);
    }
}
