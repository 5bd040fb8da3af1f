/*
 * Renders a boolean form field either as a radio input or as a checked or unchecked icon, and
 * turns its value into a query condition. Draw sends items whose loading mode is None to DrawNone;
 * otherwise DrawWeb reads the Type attribute, sends Icon to RadioIcon and every other type to
 * Normal, and passes the result through DrawAppend. DrawForm wraps Draw in a row of title, editor,
 * note and message containers. DrawList and DrawReport use the base list output for grid, list and
 * Excel positions, return nothing for API, and otherwise choose between Draw and RadioIcon by edit
 * mode.
 */
using System;
using System.Drawing;
using System.Reflection.Emit;
using System.Web;

/// <summary>
/// html单选控件
/// </summary>
public class HtmlRadio : ComponentElement
{

    /// <summary>
    /// html单选控件
    /// </summary>
    public HtmlRadio()
    {
        _Id = (int)ComponentType.Radio;
        _Name = ComponentType.Radio.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Radio.png";
        // NoTitle drops the label in Normal, and Icon swaps the input for an image drawn by
        // RadioIcon.
        _Types = new string[] { HtmlRadioType.Normal.ToString(), HtmlRadioType.NoTitle.ToString(), HtmlRadioType.Icon.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
        _ReadOnlyAttribute = "disabled";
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
        HtmlRadioType RadioType = HtmlRadioType.Normal;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // A Type value that does not parse falls back to Normal, just as an item with no Type
            // attribute does.
            RadioType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlRadioType.Normal);
        }

        ActionResult ar = new ActionResult();
        if (RadioType == HtmlRadioType.Icon)
        {
            ar.Append(RadioIcon(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
        }
        else
        {
            ar.Append(Normal(User, RunOption, Item, RadioType, DrawOption, DataRow, BaseDetail));
        }
        return DrawAppend(User, RunOption, ar.ToString(), Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Builds a flex div holding the radio input and, unless the type is NoTitle, a label bound to
    /// it. The checked state comes from the value, or from the default when the value is empty.
    /// </summary>
    private ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, HtmlRadioType RadioType, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {

        string textname = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string textvalue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        using (HtmlTag div = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            div.Class.Append("sp-d-flex");

            HtmlTagSingle checkbox = div.AddSingle(Item.Id.ToString(), "input", "radio");
            checkbox.Id = textname;
            checkbox.Class.Append("sp-f-radio");
            if (!Item.Class.IsNullOrEmpty())
            {
                checkbox.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            // Radios that share a Group value get the same name attribute, so the browser lets
            // only one of them be checked at a time.
            if (Item.CheckAttribute(ItemAttribute.Group) == true)
            {
                //设置分组名称
                checkbox.AddAttribute("name", Item.GetAttribute(ItemAttribute.Group));
            }
            checkbox.AddAttribute("data-name", textname);//添加一个data-name
            checkbox.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);//添加样式
            checkbox.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
            // A non-empty value alone decides the checked state and the default is not consulted.
            // A value that CheckBoolean rejects leaves the radio unchecked.
            if (!string.IsNullOrEmpty(textvalue))
            {

                if (Code.CheckBoolean(textvalue) == true)
                {
                    checkbox.AddAttribute("checked", "true");

                }
            }
            else if (!string.IsNullOrEmpty(Item.ItemDefault))
            {
                string defvalue = Item.ItemDefault;
                // The default may hold short codes, which are compiled against the current row
                // before the boolean test.
                if (Code.CheckShortCode(defvalue))
                {
                    defvalue = ShortCodes.Compile(User, RunOption, defvalue, DataRow, BaseDetail);
                }
                if (Code.CheckBoolean(defvalue) == true)
                {
                    checkbox.AddAttribute("checked", "true");
                    
                }
            }


            // A NoTitle radio, or one whose title is empty, gets no label at all.
            if (RadioType != HtmlRadioType.NoTitle)
            {
                if (!Item.Title.IsNullOrEmpty())
                {
                    HtmlTag label = div.Add(Item.Id.ToString(), "Label");
                    label.Class.Append("sp-f-append");
                    // Pointing for at the radio's id makes a click on the label check the input.
                    label.AddAttribute("for", checkbox.Id);
                    label.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            ActionResult Result = new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            // When EmptyOption is set and the value is blank, a script marks the input
            // indeterminate, so it shows that no choice has been made rather than plain false.
            if (Item.CheckAttribute(ItemAttribute.EmptyOption) == true && string.IsNullOrWhiteSpace(textvalue))
            {
                Result.Append(JavaScript.ShowScript("_(\"" + textname + "\").indeterminate=true;"));
            }
            
            return Result;
        }
    }
    /// <summary>
    /// Lays out a row with title and editor divs plus optional note and message divs, tagged with
    /// the item name through data-container. The editor div embeds Draw, so the Type and loading
    /// rules still apply inside the row.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string textname = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag divcontainer = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            //添加外层容器class
            divcontainer.Class.Append("sp-f-row");
            divcontainer.Class.Append("sp-d-radio");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer) == true)
            {
                //添加Item的容器样式
                divcontainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            }
            divcontainer.AddAttribute("data-container", textname);
            //添加名称容器
            HtmlTag divtitle = divcontainer.Add(Item.Id.ToString(), "div");
            divtitle.Class.Append("sp-f-title");
            divtitle.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassTitle), DataRow, BaseDetail));
            //添加控件容器
            HtmlTag diveditor = divcontainer.Add(Item.Id.ToString(), "div");
            diveditor.Id = "div" + textname;
            diveditor.Class.Append("sp-f-editor");
            diveditor.InnerHtml.Append(Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            //添加备注信息容器
            if (Item.Note != null && !Item.Note.IsNullOrEmpty())
            {
                HtmlTag divnote = divcontainer.Add(Item.Id.ToString(), "div");
                divnote.Class.Append("sp-f-note");
                divnote.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));
                string note = Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
                // A note with equal counts of '<' and '>' is inserted as HTML, and any other note
                // is encoded. For example, "a < b" has one '<' and no '>' and shows as text, while
                // "<b>x</b>" has two of each and is kept as markup.
                if (Code.CountOccurrences(note, '<') == Code.CountOccurrences(note, '>'))
                {
                    //属于html
                    divnote.InnerHtml.Append(note);
                }
                else
                {
                    //原文形式现实
                    divnote.InnerHtml.Append(HttpUtility.HtmlEncode(note));
                }
            }

            //添加效验信息容器
            if (Item.ItemIsRequired)
            {
                // The default message is the title followed by the localized IsRequired text. An
                // IsRequired entry in Hint replaces that whole message.
                string message = Item.Title?.ToString() + " " + User.Message(Messages.IsRequired);
                if (Item.Hint != null && Item.Hint["IsRequired"] != null)
                {
                    message = Item.Hint["IsRequired"].ToString();
                }
                HtmlTag divmesssage = divcontainer.Add(Item.Id.ToString(), "div");
                divmesssage.Class.Append("sp-f-message");
                divmesssage.Class.Append(Item.GetAttribute(ItemAttribute.ClassMessage));
                divmesssage.InnerHtml.Append(message);
            }
            return DrawAppend(User, RunOption, divcontainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Renders a static view: an image of CheckedRadio or unCheckedRadio depending on whether the
    /// value passes CheckBoolean. The image is wrapped in a link only when the item has Ultra or a
    /// non-empty Action.
    /// </summary>
    public ActionResult RadioIcon(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTagImg img = new HtmlTagImg(Item.Id.ToString()))
        {
            img.Class.Append("sp-icon-small");
            if (Code.CheckBoolean(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)))
            {

                img.Source = User.GetIcon(RunOption, "/images/CheckedRadio.png");
            }
            else
            {
                img.Source = User.GetIcon(RunOption, "/images/unCheckedRadio.png");
            }
            img.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
            // data-value holds the field name in square brackets; for example, field Active gives
            // "[Active]".
            img.AddAttribute("data-value", "[" + Item.GetFieldName(User, RunOption, DataRow, BaseDetail) + "]");

            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA links = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    links.InnerHtml.Append(img.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    return new ActionResult(links.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(img.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

    }
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Grid, list and Excel cells use the base list rendering, and an API position yields an
        // empty result.
        switch (DrawOption.Position)
        {
            case DrawPosition.WEB_GRID_TDCONTENT:
            case DrawPosition.WEB_LIST_TDCONTENT:
            case DrawPosition.EXCEL:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.API:
                return new ActionResult();
            default:
                // Items with no visibility rule are always shown; otherwise CheckVisible decides,
                // and hidden items yield Code.Empty().
                if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) == true)
                {
                    // Editable items render the full control through Draw, and all others get the
                    // static icon.
                    if (Item.ItemMode == InputMode.Editable)
                    {
                        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }
                    else
                    {
                        return RadioIcon(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    }
                }
                else
                {
                    return new ActionResult(Code.Empty());
                }

        }

    }
    /// <summary>
    /// Reports reuse the list rendering, so the same position rules apply to them.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Builds a filter from the current value. The field name goes into the test, the item name
    /// into a name=value pair, and the title together with the matched Titles word into a readable
    /// label.
    /// </summary>
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {

        string name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string title = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
        string condition = "";
        Titles conditiontitle = Titles.Null;
        // Matching ignores case; for example, "True" on field Active gives "(Active=1)" with
        // Titles.True. Any value outside the listed cases leaves the condition empty and the title
        // at Titles.Null.
        switch (value.ToLower())
        {
            case "true":
            case "1":
                condition = "(" + title + "=1)";
                conditiontitle = Titles.True;
                break;
            case "false":
            case "0":
                condition = "(" + title + "=0)";
                conditiontitle = Titles.False;
                break;
            case "null":
                condition = "(" + title + " is null)";
                conditiontitle = Titles.Null;
                break;
        }
        string tt = string.Empty;
        if (Item.Title != null)
        {
            tt = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
        }
        // The condition is joined with "and". The label joins the item title, the text for "=" and
        // the Titles word; for example, title Active with value 0 reads as Active, the equals
        // text, then the False title.
        return new AdvObjectCondition(Item, condition, name + "=" + value, tt + " " + Code.ConditionTitle(User, "=") + " " + User.Title(conditiontitle), value, "and");
    }
    /// <summary>
    /// Adds EmptyOption, EmptyTitle, EmptyValue and Group to the base options, each with an empty
    /// default, plus location with a default of search.
    /// </summary>
    public override JsonList Options()
    {
        JsonList base_Option = ObjectHandler.BaseOptions();
        base_Option.Add("EmptyOption", "EmptyOption:=;");
        base_Option.Add("EmptyTitle", "EmptyTitle:=;");
        base_Option.Add("EmptyValue", "EmptyValue:=;");
        base_Option.Add("Group", "Group:=;");
        base_Option.Add("location", "location:=search");

        return base_Option;
    }

    /// <summary>
    /// This only sets the disposed flag. base.Dispose(true) runs on every call, whatever disposing
    /// holds.
    /// </summary>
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
